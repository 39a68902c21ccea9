/*
 * Stores a circle as a center point plus a radius, with the radius held in the radius field behind
 * the Radius property. Grip indexes tie GetGripPoints to MoveGripPoints: 0 is the center and 1 to
 * 4 are the quadrant points. The file layout is the base data, a zero Int16, the center and then
 * the radius.
 */
using System;
using Grand;

namespace Snow
{
	/// <summary>
	/// 圆
	/// </summary>
	[Obsolete("改用 AcCircle2D")]
	public class DbCircle : Entity
	{
		/// <summary>
		/// 圆心位置
		/// </summary>
		public Point3d Circle;
		/// <summary>
		/// 半径
		/// </summary>
		public double radius;

		public DbCircle(Point3d pt, double r)
			: base()
		{
			Circle = pt;
			Radius = r;
		}//end constructor

		public DbCircle()
			: base()
		{ }
		/// <summary>
		/// 绘制
		/// </summary>
		public override void Draw(Geometry e)
		{
			e.DrawCircle(Circle, Radius);
		}//end method
		/// <summary>
		/// 获取特征点
		/// </summary>
		public override void GetGripPoints(System.Collections.Generic.List<Grip> grips)
		{
			grips.Add(new Grip(this, Circle, 0));
			// Grips 1 to 4 are the left, right, bottom and top quadrants, and their index is the
			// Data that MoveGripPoints reads back.
			Point3d p = new Point3d(Circle.X - Radius, Circle.Y, Circle.Z);
			grips.Add(new Grip(this, p, 1));
			p = new Point3d(Circle.X + Radius, Circle.Y, Circle.Z);
			grips.Add(new Grip(this, p, 2));
			p = new Point3d(Circle.X, Circle.Y - Radius, Circle.Z);
			grips.Add(new Grip(this, p, 3));
			p = new Point3d(Circle.X, Circle.Y + Radius, Circle.Z);
			grips.Add(new Grip(this, p, 4));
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
				// The quadrant point is rebuilt from the index and then offset, so the new radius
				// is its distance from the center. For example, with center (0,0) and radius 5,
				// moving grip 2 by (1,0) gives (6,0) and a radius of 6.
				pm = Circle;
				if (i == 1)
				{
					pm.X = pm.X - Radius;
				}
				if (i == 2)
				{
					pm.X = pm.X + Radius;
				}
				if (i == 3)
				{
					pm.Y = pm.Y - Radius;
				}
				if (i == 4)
				{
					pm.Y = pm.Y + Radius;
				}
				pm = pm + offset;
				Radius = (pm - Circle).Length();
			}
		}
		/// <summary>
		/// 写入文件
		/// </summary>
		public override void WriteFiele(SnowFile f)
		{
			base.WriteFiele(f);
			// ReadFiele reads this Int16 and discards it, so the write and read order must stay in
			// step.
			f.WriteInt16(0);
			f.WritePoint3d(Circle);
			f.WriteDouble(Radius);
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
		}//end method
		/// <summary>
		/// 变换
		/// </summary>
		public override void Transform(Matrax3d m)
		{
			Circle = Circle.Transform(m);
			// The new radius is the length of the transformed X-direction radius vector, so a
			// transform that scales by 2 doubles the radius.
			Vector3d v = new Vector3d(Radius, 0d, 0d);
			v = v.Transform(m);
			Radius = v.Length();
		}//end method

		//注解属性 //////
		[System.ComponentModel.Category("圆")]
		[EntityAttribute(Matching = true)]
		[System.ComponentModel.DisplayName("半径")]
		public double Radius
		{
			get
			{
				return radius;
			}
			set
			{
				this.radius = value;
			}
		}
	}//end class
}
