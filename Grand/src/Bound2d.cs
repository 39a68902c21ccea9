/*
 * Provides an axis-aligned rectangle stored as minimum corner (X1, Y1) and maximum corner (X2,
 * Y2), grown point by point through Add, plus overlap, containment and segment-crossing tests,
 * translation and scaling. Every point constructor seeds both corners with the first point and
 * then calls Add for the rest. A box counts as empty when a minimum exceeds its maximum, so the
 * inverted Infinity box acts as the neutral start that the first Add collapses onto a point.
 * Bound2dConverter turns four numbers in a string into a box.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Grand
{
	[System.ComponentModel.TypeConverter(typeof(Bound2dConverter))]
	public struct Bound2d
	{
		public double X1;
		public double Y1;
		public double X2;
		public double Y2;

		/// <summary>
		/// X1 and Y1 are double.MaxValue and X2 and Y2 are double.MinValue, so this box is empty
		/// and any Add replaces all four bounds.
		/// </summary>
		public static Bound2d Infinity = newBound2d();
		/// <summary>
		/// An empty list fails at ps[0]. The loop adds ps[0] again, which changes nothing.
		/// </summary>
		public Bound2d(IList<Point2d> ps)
		{
			this.X2 = ps[0].X;
			this.X1 = X2;
			this.Y2 = ps[0].Y;
			this.Y1 = Y2;
			for (int i = 0; i < ps.Count; i++)
			{
				Point2d p = ps[i];
				Add(p);
			}
		}
		public Bound2d(Point2d pt1, Point2d pt2, Point2d pt3)
		{
			this.X2 = pt1.X;
			this.X1 = X2;
			this.Y2 = pt1.Y;
			this.Y1 = Y2;
			Add(pt2);
			Add(pt3);
		}
		public Bound2d(Point2d pt1, Point2d pt2)
		{
			this.X2 = pt1.X;
			this.X1 = X2;
			this.Y2 = pt1.Y;
			this.Y1 = Y2;
			Add(pt2);
		}
		public Bound2d(Point2d pt)
		{
			this.X2 = pt.X;
			this.X1 = X2;
			this.Y2 = pt.Y;
			this.Y1 = Y2;
		}

		public bool IsEmpty
		{
			get
			{
				return (X1 > X2 || Y1 > Y2);
			}
		}

		public Point2d MPoint
		{
			get
			{
				return IsEmpty ? new Point2d() : new Point2d(X1 + (X2 - X1) * 0.5, Y1 + (Y2 - Y1) * 0.5);
			}
		}
		/// <summary>
		/// Same as IsEmpty except for NaN bounds: a NaN makes Err true, while IsEmpty stays false.
		/// </summary>
		public bool Err()
		{
			return !(X1 <= X2 && Y1 <= Y2) ? true : false;
		}
		public void Add(Point2d pt)
		{
			if (X1 > pt.X)
			{
				X1 = pt.X;
			}
			if (X2 < pt.X)
			{
				X2 = pt.X;
			}
			if (Y1 > pt.Y)
			{
				Y1 = pt.Y;
			}
			if (Y2 < pt.Y)
			{
				Y2 = pt.Y;
			}
		}
		public void Merge(Bound2d m)
		{
			if (!(m.Err()))
			{
				Add(new Point2d(m.X1, m.Y1));
				Add(new Point2d(m.X2, m.Y2));
			}
		}
		/// <summary>
		/// The index wraps modulo 4, so -1 gives 3, (X1, Y2), and 5 gives 1, (X2, Y1). Corners run
		/// (X1,Y1), (X2,Y1), (X2,Y2), (X1,Y2).
		/// </summary>
		public Point2d this[int i]
		{
			get
			{
				while (i < 0)
				{
					i += 4;
				}
				while (i > 3)
				{
					i -= 4;
				}
				switch (i)
				{
					case 0:
						return new Point2d(X1, Y1);
					case 1:
						return new Point2d(X2, Y1);
					case 2:
						return new Point2d(X2, Y2);
					case 3:
						return new Point2d(X1, Y2);
					default:
						throw new System.Exception("");
				}
			}
		}
		/// <summary>
		/// The test is closed, so boxes that only touch at an edge or corner still intersect.
		/// </summary>
		public bool Intersect(Bound2d m)
		{
			if (IsEmpty || m.IsEmpty)
			{
				return false;
			}
			if (X1 > m.X2 || X2 < m.X1)
			{
				return false;
			}
			if (Y1 > m.Y2 || Y2 < m.Y1)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Unlike Intersect, this uses strict comparisons, so boxes sharing only an edge, such as
		/// [0,1] and [1,2] in X, return false.
		/// </summary>
		public bool IsUnion(Bound2d m)
		{
			if (IsEmpty || m.IsEmpty)
			{
				return false;
			}

			if (!(X1 < m.X2 && X2 > m.X1))
			{
				return false;
			}

			if (!(Y1 < m.Y2 && Y2 > m.Y1))
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// A segment that is horizontal or vertical needs only the box-overlap test. Otherwise sp
		/// is made the lower endpoint. Two corners on the box diagonal that crosses the segment's
		/// direction are then tested, and the segment misses only when both ThreeState results are
		/// nonzero and equal.
		/// </summary>
		public bool Intersect(Point2d sp, Point2d ep)
		{
			Bound2d m = new Bound2d(sp, ep);
			if (!(this.Intersect(m)))
			{
				return false;
			}

			if (sp.X == ep.X || sp.Y == ep.Y)
			{
				return true;
			}

			if (sp.Y > ep.Y)
			{
				Overt.Swap(ref sp, ref ep);
			}

			Vector2d v = ep - sp;
			if (sp.X < ep.X)
			{
				int a0 = Overt.ThreeState(v % (new Point2d(X2, Y1) - sp), 0);
				int a1 = Overt.ThreeState(v % (new Point2d(X1, Y2) - sp), 0);

				if (a0 != 0 && a1 != 0)
				{
					return a0 != a1;
				}
				return true;
			}
			else
			{
				int a0 = Overt.ThreeState(v % (new Point2d(X1, Y1) - sp), 0);
				int a1 = Overt.ThreeState(v % (new Point2d(X2, Y2) - sp), 0);

				if (a0 != 0 && a1 != 0)
				{
					return a0 != a1;
				}
				return true;
			}
		}
		public override string ToString()
		{
			return X1 + ",  " + Y1 + ",  " + X2 + ",  " + Y2;
		}
		public bool Contain(Point2d pt)
		{
			if (IsEmpty)
			{
				return false;
			}
			if (pt.X < X1 || pt.X > X2 || pt.Y < Y1 || pt.Y > Y2)
			{
				return false;
			}
			return true;
		}
		public Vector2d Vector()
		{
			Vector2d v = new Vector2d(X2 - X1, Y2 - Y1);
			return v;
		}

		/// <summary>
		/// Returns 0 rather than a negative size for an empty or NaN box.
		/// </summary>
		public double Width
		{
			get
			{
				return !(Err()) ? (X2 - X1) : 0;
			}
		}
		public double Height
		{
			get
			{
				return !(Err()) ? (Y2 - Y1) : 0;
			}
		}
		public Point2d Start
		{
			get
			{
				return new Point2d(X1, Y1);
			}
		}
		public Point2d End
		{
			get
			{
				return new Point2d(X2, Y2);
			}
		}
		private static Bound2d newBound2d()
		{
			Bound2d b = new Bound2d();
			b.Y1 = Double.MaxValue;
			b.X1 = Double.MaxValue;
			b.Y2 = Double.MinValue;
			b.X2 = Double.MinValue;
			return b;
		}

		public Point2d Core
		{
			get
			{
				if (IsEmpty)
				{
					return new Point2d(0, 0);
				}
				return new Point2d(X1 + Width * 0.5, Y1 + Height * 0.5);
			}
		}
		/// <summary>
		/// An empty box yields the default box with all zeros, a non-empty point at the origin. A
		/// negative w or h can produce an empty result.
		/// </summary>
		public Bound2d Expand(double w, double h)
		{
			Bound2d bound = new Bound2d();
			if (!this.IsEmpty)
			{
				bound.X1 = X1 - w;
				bound.Y1 = Y1 - h;
				bound.X2 = X2 + w;
				bound.Y2 = Y2 + h;
			}
			return bound;
		}
		public static Bound2d operator +(Bound2d b, Vector2d v)
		{
			Bound2d bound = new Bound2d();
			bound.X1 = b.X1 + v.X;
			bound.Y1 = b.Y1 + v.Y;
			bound.X2 = b.X2 + v.X;
			bound.Y2 = b.Y2 + v.Y;

			return bound;
		}
		public static Bound2d operator -(Bound2d b, Vector2d v)
		{
			Bound2d bound = new Bound2d();
			bound.X1 = b.X1 - v.X;
			bound.Y1 = b.Y1 - v.Y;
			bound.X2 = b.X2 - v.X;
			bound.Y2 = b.Y2 - v.Y;
			return bound;
		}
		/// <summary>
		/// Each bound is scaled separately, so a negative z swaps the order. For example, (1,1,2,2)
		/// * -1 gives (-1,-1,-2,-2), which is empty.
		/// </summary>
		public static Bound2d operator *(Bound2d b, double z)
		{
			Bound2d bound = new Bound2d();
			bound.X1 = b.X1 * z;
			bound.Y1 = b.Y1 * z;
			bound.X2 = b.X2 * z;
			bound.Y2 = b.Y2 * z;

			return bound;
		}
	}

	public class Bound2dConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Reads numbers in ToString's order X1, Y1, X2, Y2 and ignores any beyond the fourth.
		/// Fewer than four numbers, or a value that is not a string, returns the empty Infinity
		/// box.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				// 解析字符串中的数字
				List<double> rets = Text.ToDoubleS((string)value);
				if (rets.Count > 3)
				{
					Bound2d bound = new Bound2d();
					bound.X1 = rets[0];
					bound.Y1 = rets[1];
					bound.X2 = rets[2];
					bound.Y2 = rets[3];

					return bound;
				}
			}

			return Bound2d.Infinity;
		}
	}
}
