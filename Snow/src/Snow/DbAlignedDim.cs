using System;
using Grand;

namespace Snow
{
	/// <summary>
	/// 对齐标注
	/// </summary>
	[Obsolete("改用 AcDimAligned")]
	public class DbAlignedDim : Entity
	{
		/// <summary>
		/// 起点
		/// </summary>
		public Point2d StartPoint;
		/// <summary>
		/// 终点
		/// </summary>
		public Point2d EndPoint;
		/// <summary>
		/// 类型名称（ASM, BSM_UP, BSM_DOWN, PBM）
		/// </summary>
		public string TypeName;
		/// <summary>
		/// 文本
		/// </summary>
		public string Text;
		/// <summary>
		/// 线偏距离
		/// </summary>
		public double LineOff;
		/// <summary>
		/// 构造对齐标注
		/// </summary>
		/// <param name="sp">起点</param>
		/// <param name="ep">终点</param>
		public DbAlignedDim(Point2d sp, Point2d ep)
			: base()
		{
			StartPoint = sp;
			EndPoint = ep;
			Text = null;
			LineOff = 400.0;
			TypeName = null;
		}

		public DbAlignedDim()
			: base()
		{ }

		/// <summary>
		/// 绘制
		/// </summary>
		public override void Draw(Geometry e)
		{
			// Text is drawn with its first "<>" pair replaced by Length, the distance rounded to a
			// whole number; a text of "L=<>" with ends 1234.6 apart draws "L=1235". Later pairs
			// stay literal.
			string t = Text;
			if (!string.IsNullOrEmpty(Text))
			{
				// The bound stops at Length - 1 so that Text[i + 1] stays in range; a
				// one-character text never matches.
				for (int i = 0; i < Text.Length - 1; i++)
				{
					if (Text[i] == '<' && Text[i + 1] == '>')
					{
						double l = this.Length;
						t = Text.Remove(i, 2).Insert(i, l.ToString());
						break;
					}
				}//end for
			}
			Point2d sp = StartPoint;
			Vector2d v = EndPoint - StartPoint;
			Geometry.DrawAlignedDim(e, ref sp, ref v, TypeName, t, LineOff);
		}
		/// <summary>
		/// 获取节点
		/// </summary>
		public override void GetGripPoints(System.Collections.Generic.List<Grip> grips)
		{
			Point3d g = StartPoint.To3d();
			grips.Add(new Grip(this, g, 0));
			g = EndPoint.To3d();
			grips.Add(new Grip(this, g, 1));
			Vector2d vn = (EndPoint - StartPoint).Normal();
			Vector2d v = (EndPoint - StartPoint) * 0.5;
			Point2d tg = StartPoint + v;
			// The third grip sits LineOff along the perpendicular from the chord midpoint, and
			// Geometry.Reading(vn) sets which side that is, so the same factor must be used in
			// MoveGripPoints.
			v = vn.Rotate90() * LineOff * Geometry.Reading(vn);
			g = (tg + v).To3d();
			grips.Add(new Grip(this, g, 2));
		}//end method
		/// <summary>
		/// 移动节点
		/// </summary>
		public override void MoveGripPoints(Grip g, Vector3d offset)
		{
			int i = (int)g.Data;
			if (i == 0)
			{
				StartPoint = StartPoint + offset;
			}
			else if (i == 1)
			{
				EndPoint = EndPoint + offset;
			}
			else if (i == 2)
			{
				// This rebuilds the third grip exactly as GetGripPoints places it, adds the drag
				// offset, and then projects onto the perpendicular to get the new LineOff. Only
				// the perpendicular part of the drag counts.
				Vector2d vn = (EndPoint - StartPoint).Normal();
				Vector2d vn2 = vn.Rotate90();
				Vector2d v = (EndPoint - StartPoint) * 0.5;
				Point2d tg = StartPoint + v;
				v = vn2 * LineOff * Geometry.Reading(vn);
				tg = tg + v;
				tg = tg + offset;
				Vector2d off = tg - StartPoint;
				LineOff = vn2 * off * Geometry.Reading(vn);
			}
		}
		/// <summary>
		/// 写入文件
		/// </summary>
		public override void WriteFiele(SnowFile f)
		{
			base.WriteFiele(f);
			// The leading Int16 is a record version slot: ReadFiele reads it and discards it, so
			// the two methods must keep the same field order.
			f.WriteInt16(0);
			f.WriteDouble(LineOff);
			f.WritePoint2d(StartPoint);
			f.WritePoint2d(EndPoint);
			f.WriteString(Text);
			f.WriteString(TypeName);
		}//end WriteFiele
		/// <summary>
		/// 读取文件
		/// </summary>
		public override void ReadFiele(SnowFile f)
		{
			base.ReadFiele(f);
			f.ReadInt16();
			LineOff = f.ReadDouble();
			StartPoint = f.ReadPoint2d();
			EndPoint = f.ReadPoint2d();
			Text = f.ReadString();
			TypeName = f.ReadString();
		}//end method
		/// <summary>
		/// 变换
		/// </summary>
		public override void Transform(Matrax3d m)
		{
			// Only the two end points are transformed; LineOff keeps its value under scaling, and
			// a mirror turns the side it gives (with Geometry.Reading's factor before and after).
			Vector2d vn = (EndPoint - StartPoint).Normal();
			StartPoint = StartPoint.Transform(m);
			EndPoint = EndPoint.Transform(m);
			if (m.IsMirror()) LineOff *= -Geometry.Reading(vn) * Geometry.Reading((EndPoint - StartPoint).Normal());
		}//end method
		/// <summary>
		/// 标注数值
		/// </summary>
		[System.ComponentModel.Category("对齐标注")]
		[System.ComponentModel.DisplayName("值")]
		public double Length
		{
			get
			{
				return Math.Round((EndPoint - StartPoint).Length(), 0);
			}
		}
		/// <summary>
		/// 文字替代
		/// 关键字[缺省]
		/// </summary>
		[System.ComponentModel.Category("对齐标注")]
		[System.ComponentModel.DisplayName("文字替代")]
		public string TextString
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}
	}//end class
}
