using System.Runtime.InteropServices;
using App.Recording;
using Grand;

namespace Snow
{
	/// <summary>
	/// 多行文字
	/// </summary>
	public class DbMText : Entity
	{
		/// <summary>
		/// 左下角点
		/// </summary>
		public Point3d Pt;
		/// <summary>
		/// 文字
		/// </summary>
		public string text;
		/// <summary>
		/// 高度
		/// </summary>
		public double height;
		/// <summary>
		/// 旋转角度
		/// </summary>
		public double oblique;
		/// <summary>
		/// 单位
		/// </summary>
		public double xscale;
		/// <summary>
		/// 对齐方式
		/// </summary>
		public int alignment;
		/// <summary>
		/// 构造
		/// </summary>
		public DbMText(Point3d sp, string t, double h, int ment, double ob, double xs)
			: base()
		{
			Pt = sp;
			text = t;
			height = h;
			oblique = ob;
			xscale = xs;
			alignment = ment;
		}//end constructor

		public DbMText()
			: base()
		{
			Point3d pt = new Point3d(0d, 0d, 0d);
			Pt = pt;
			text = "";
			xscale = 0d;
			oblique = 0d;
			height = 0d;
			alignment = 0;
		}//end constructor
		/// <summary>
		/// 绘制
		/// </summary>
		public override void Draw(Geometry e)
		{
			// The string-table entry is passed to the geometry before drawing, and Explode runs
			// the same Draw into a recorder, so the order here also sets what an exploded entity
			// receives.
			e.EditText(Resources.StringTable.GetString(4396));
			e.DrawMString(text, Pt, height, oblique, xscale, alignment);
		}//end method
		/// <summary>
		/// 获取特征点
		/// </summary>
		public override void GetGripPoints(System.Collections.Generic.List<Grip> grips)
		{
			grips.Add(new Grip(this, Pt, null));
		}//end method
		/// <summary>
		/// 移动特征点
		/// </summary>
		public override void MoveGripPoints(Grip g, Vector3d offset)
		{
			Pt = Pt + offset;
		}//end method
		/// <summary>
		/// 写入文件
		/// </summary>
		public override void WriteFiele(SnowFile f)
		{
			base.WriteFiele(f);
			f.WritePoint3d(Pt);
			f.WriteString(text);
			f.WriteDouble(height);
			f.WriteDouble(oblique);
			f.WriteDouble(xscale);
			f.WriteInt16((short)alignment);
		}
		/// <summary>
		/// 读取文件
		/// </summary>
		public override void ReadFiele(SnowFile f)
		{
			base.ReadFiele(f);
			Pt = f.ReadPoint3d();
			text = f.ReadString();
			height = f.ReadDouble();
			oblique = f.ReadDouble();
			xscale = f.ReadDouble();
			// alignment is saved as Int16, so values outside the short range do not round-trip.
			alignment = f.ReadInt16();
		}//end method
		/// <summary>
		/// 接收用户输入
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool ReceiveInput(string txt, object data)
		{
			text = txt;
			return true;
		}
		/// <summary>
		/// 变换
		/// </summary>
		public override void Transform(Matrax3d m)
		{
			Pt = Pt.Transform(m);
			// The rotation follows the transform's angle mapping, and the height is scaled by the
			// transform's zoom factor; the x-scale is left unchanged.
			oblique = m.TAngle(oblique);
			height = height * m.Zoom();
		}//end method
		/// <summary>
		/// 设置文字
		/// </summary>
		public void GetText(string txt)
		{
			text = txt;
			this.Created();
		}
		/// <summary>
		/// 返回文字
		/// </summary>
		public string GetText()
		{
			return text;
		}
		/// <summary>
		/// 炸开
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Explode(System.Collections.Generic.List<Entity> es)
		{
			// Empty or null text yields nothing and returns false.
			if (string.IsNullOrEmpty(text))
			{
				return false;
			}

			// Exploding replays Draw into an EntityRecorder and returns the recorded shapes. It
			// reports success only when at least one was produced.
			EntityRecorder ge = new EntityRecorder(null);
			Draw(ge);
			es.AddRange(ge.Entities);
			return ge.Entities.Count > 0;
		}//end method
	}//end class
}
