using System;
using Grand;

namespace Snow
{
	/// <summary>
	/// Arc
	/// </summary>
	public class DbArc : Entity
	{
		/// <summary>
		/// 中心
		/// </summary>
		public Point3d Circle;
		/// <summary>
		/// 半径
		/// </summary>
		public double Radius;
		/// <summary>
		/// 起始角度
		/// </summary>
		public double StartAngle;
		/// <summary>
		/// 结束角度
		/// </summary>
		public double EndAngle;

		public DbArc(Point3d circle, double radius, double startangle, double endangle)
			: base()
		{
			Circle = circle;
			Radius = radius;
			StartAngle = startangle;
			EndAngle = endangle;
		}
		public DbArc()
			: base()
		{ }
		/// <summary>
		/// 由两点和凸度创建圆弧
		/// 凸度过小或弦长过短时创建直线
		/// </summary>
		public static Entity Creator(Point2d sp, Point2d ep, double tu)
		{
			Entity en;
			// A bulge at or below 0.00873 in magnitude, or a chord of 1 unit or less, gives a
			// straight AcLine2D instead of an arc, so callers get either type back.
			if (Math.Abs(tu) > 0.00873)
			{
				Vector2d v = ep - sp;
				double len = v.Length();
				if (len <= 1d)
				{
					en = new AcLine2D(sp, ep);
				}
				else
				{
					v *= 0.5;
					// The bulge sign is flipped before the centre is built. For a half-chord v,
					// the centre is sp + vm + vr / tu, where vm is the point halfway along the
					// chord toward the bulge offset.
					tu *= -1d;
					Vector2d vm = v.Rotate90() * tu;
					vm = (vm + v) * 0.5;
					Vector2d vr = vm.Rotate90();
					v = vr.R() / tu;
					v += vm;
					Point2d pc = sp + v;
					DbArc arc = new DbArc();
					arc.Circle = pc.To3d();
					arc.Radius = (sp - pc).Length();
					// The angles come from the end points: a positive bulge runs counterclockwise
					// from sp to ep, a negative one clockwise, so its arc runs from ep to sp.
					arc.StartAngle = ((tu > 0 ? ep : sp) - pc).Angle();
					arc.EndAngle = ((tu > 0 ? sp : ep) - pc).Angle();
					en = arc;
				}
			}
			else
			{
				en = new AcLine2D(sp, ep);
			}
			return en;
		}//end method
		/// <summary>
		/// 绘制
		/// </summary>
		public override void Draw(Geometry e)
		{
			e.DrawArc(Circle, Radius, StartAngle, EndAngle, 1d);
		}//end Draw
		/// <summary>
		/// 获取特征点
		/// </summary>
		public override void GetGripPoints(System.Collections.Generic.List<Grip> grips)
		{
			grips.Add(new Grip(Circle, 0));
			Point3d pStart = this.StartPoint;
			grips.Add(new Grip(pStart, 1));
			Point3d pEnd = this.EndPoint;
			grips.Add(new Grip(pEnd, 2));
			Point3d p = this.MidPoint;
			grips.Add(new Grip(p, 3));
		}//end method
		/// <summary>
		/// 移动特征点
		/// </summary>
		public override void MoveGripPoints(Grip g, Vector3d offset)
		{
			int i = (int)g.Data;
			Point3d pm;
			if (i == 0)
			{
				pm = Circle + offset;
				Circle = pm;
			}
			else
			{
				// The moved end or mid point and the other two rebuild the arc; three points in
				// a line leave it as it was.
				Point2d p = this.StartPoint.To2d();
				Point2d pMid = this.MidPoint.To2d();
				Point2d p2 = this.EndPoint.To2d();
				if (i == 1)
				{
					p = p + offset;
				}
				else if (i == 2)
				{
					p2 = p2 + offset;
				}
				else if (i == 3)
				{
					pMid = pMid + offset;
				}
				AcArc2D arc = AcArc2D.Creator(p, pMid, p2);
				if (arc != null)
				{
					Circle = arc.Center.To3d(); Radius = arc.Radius; StartAngle = arc.StartAngle; EndAngle = arc.EndAngle;
				}
			}
		}//end method
		/// <summary>
		/// 写入文件
		/// </summary>
		public override void WriteFiele(SnowFile f)
		{
			base.WriteFiele(f);
			f.WriteInt16(0);
			f.WritePoint3d(Circle);
			f.WriteDouble(Radius);
			f.WriteDouble(StartAngle);
			f.WriteDouble(EndAngle);
		}
		/// <summary>
		/// 读取文件
		/// </summary>
		public override void ReadFiele(SnowFile f)
		{
			base.ReadFiele(f);
			f.ReadInt16();
			Circle = f.ReadPoint3d();
			Radius = f.ReadDouble();
			StartAngle = f.ReadDouble();
			EndAngle = f.ReadDouble();
		}//end method
		/// <summary>
		/// 变换
		/// </summary>
		public override void Transform(Matrax3d m)
		{
			// The centre and both ends are mapped as 2D points, and radius and angles are rebuilt
			// from them. The radius is taken from the start point only, so a non-uniform scale
			// gives an end point that is off the new arc.
			Point2d pc = m * Circle.To2d();
			Point2d pstart = m * this.StartPoint.To2d();
			Point2d pend = m * this.EndPoint.To2d();
			if (m.IsMirror()) { Point2d t = pstart; pstart = pend; pend = t; }
			Circle = pc.To3d();
			Radius = (pstart - pc).Length();
			StartAngle = (pstart - pc).Angle();
			EndAngle = (pend - pc).Angle();
		}//end method

		public Point3d StartPoint
		{
			get
			{
				Vector2d v = Vector2d.XAxis.Rotate(StartAngle) * Radius;
				return Circle + v.To3d();
			}
		}
		public Point3d EndPoint
		{
			get
			{
				Vector2d v = Vector2d.XAxis.Rotate(EndAngle) * Radius;
				return Circle + v.To3d();
			}
		}
		public Point3d MidPoint
		{
			get
			{
				Point2d pc = Circle.To2d();
				Arc2d ar = new Arc2d(pc, StartAngle, EndAngle, Radius);
				return ar.MidPoint.To3d();
			}
		}
		//注解属性 //////
		[System.ComponentModel.Category("圆")]
		[System.ComponentModel.DisplayName("半径")]
		[Snow.EntityAttribute(Matching = true)]
		public double myRadius
		{
			get
			{
				return this.Radius;
			}
			set
			{
				Radius = value;
			}
		}
		/// <summary>
		/// 得到凸度
		/// </summary>
		public double GetBulge()
		{
			Point2d p1 = this.StartPoint.To2d();
			Point2d p2 = this.EndPoint.To2d();
			Point2d p3 = this.MidPoint.To2d();
			Vector2d v1 = p2 - p1;
			Vector2d v2 = p3 - p1;
			int i = -1;
			// The cross product sign of chord against mid-chord gives the bulge sign. The
			// magnitude is the tangent of the angle between the chord and the chord from the start
			// to the midpoint.
			if (v1 % v2 <= 0)
				i = 1;
			Vector2d vn = v2.Normal();
			return Math.Tan(Math.Acos(v1.Normal() * vn)) * i;
		}//end method
	}//end class
}
