#region Using directives

using System;
using System.Drawing;

#endregion

namespace Grand
{
	public struct Arcf
	{
		public Pointf Center;
		public float Radius;
		public float SAngle;
		public float EAngle;

		private static float WC = 0.0000000000000008881784F;

		public Arcf(Pointf cpt, float r, float sa, float ea)
		{
			Center = cpt;
			Radius = r;
			SAngle = sa;
			EAngle = ea;
		}

		/// <summary>
		///     根据两点和弦高确定一个圆弧
		/// </summary>
		/// <param name="sp"></param>
		/// <param name="ep"></param>
		/// <param name="bulge"></param>
		public Arcf(Pointf sp, Pointf ep, float bulge)
		{
			Pointf pt;
			if (bulge < 0)
			{
				pt = sp;
				sp = ep;
				ep = pt;
				bulge = -bulge;
			}

			// A negative bulge swaps the endpoints and flips the sign, so the rest of the
			// constructor only handles a positive bulge. The bulge must not be zero, because v2
			// divides by it.
			Vectorf v = (ep - sp)*0.5F;
			Vectorf h = -v.R90*bulge;
			Vectorf v1 = (v + h)*0.5F;
			Vectorf v2 = v1.R90/bulge;
			Vectorf v0 = v1 + v2;
			Center = sp + v0;
			Radius = v0.Length();
			SAngle = (sp - Center).Angle();
			EAngle = (ep - Center).Angle();
		}

		/// <summary>
		/// This is the counterclockwise sweep from SAngle to EAngle, in the range [0, 2π). For
		/// example, SAngle 3π/2 and EAngle π/2 give 5π/2 − 3π/2 = π. Equal angles give 0, not a
		/// full circle.
		/// </summary>
		public float TotalAngle
		{
			get
			{
				var ea = EAngle;
				while (ea < SAngle)
				{
					ea += (float) (Math.PI*2);
				}
				ea -= SAngle;
				return ea;
			}
		}

		public static float SweepAngle(float start, float end)
		{
			var ea = end;
			while (ea < start)
			{
				ea = ea + (float) (Math.PI*2);
			}
			ea -= start;
			return ea;
		}

		/// <summary>
		/// The ends are widened by WC so that angles computed from endpoints still count as inside.
		/// When sa &gt; ea the arc wraps through 0, so the angle is tested against two ranges.
		/// </summary>
		public bool ContainsAngle(double angle)
		{
			angle = Arc2d.NormalizeAngle(angle);
			double sa = Arc2d.NormalizeAngle(SAngle);
			double ea = Arc2d.NormalizeAngle(EAngle);
			if (sa <= ea)
			{
				return (angle >= (sa - WC)) && (angle <= (ea + WC));
			}
			if ((angle >= 0) && (angle <= (ea + WC)))
			{
				return true;
			}
			return (angle >= (sa - WC)) && (angle <= Math.PI*2);
		}

		public Pointf GetPointAtAngle(float angle)
		{
			var pt = new Pointf((float) (Center.X + (Radius*Math.Cos(angle))), (float) (Center.Y + (Radius*Math.Sin(angle))));
			return pt;
		}

		public Pointf StartPoint
		{
			get { return GetPointAtAngle(SAngle); }
		}

		public Pointf EndPoint
		{
			get { return GetPointAtAngle(EAngle); }
		}

		public Pointf MidPoint
		{
			get { return GetPointAtAngle(MidAngle); }
		}

		public float MidAngle
		{
			get
			{
				float v = EAngle;
				while (v < SAngle)
				{
					v += (float) (Math.PI*2);
				}
				v = (v - SAngle)/2;
				return SAngle + v;
			}
		}

		/// <summary>
		/// A bulge is the tangent of a quarter of the sweep. A half circle (sweep π) gives tan(π/4)
		/// = 1.
		/// </summary>
		public double GetBulge()
		{
			return Math.Tan((TotalAngle)/4);
		}

		/// <summary>
		/// The box starts at Center and then takes points at the quadrant boundaries 0, π/2, π, …
		/// that fall inside the sweep, plus the arc's start and end. Extreme X and Y can only occur
		/// at those angles.
		/// </summary>
		public Boundf GetBound()
		{
			var bound = new Boundf(Center);

			float sa = SAngle;
			float ea = EAngle;
			// SAngle is shifted into non-negative range, and EAngle with it so the sweep is kept.
			// The quadrant walk starts at a = 0.
			while (sa < 0)
			{
				sa = (float) (sa + (Math.PI*2));
				ea = (float) (ea + (Math.PI*2));
			}
			while (ea < sa)
			{
				ea = (float) (ea + (Math.PI*2));
			}
			const float d = (float) (Math.PI/2);
			float a = 0;
			while (a < ea)
			{
				if ((a < ea) && (a + d > sa))
				{
					bound.Add(GetPointAtAngle(Math.Max(a, sa)));
					if (ea <= (a + d))
					{
						bound.Add(GetPointAtAngle(ea));
					}
				}
				a += d;
			}

			return bound;
		}

		/// <summary>
		/// This returns 1 when the whole circle lies inside the box, 0 when there is no contact,
		/// and 2 when the arc crosses the box edges.
		/// </summary>
		public int Intersect(Boundf box)
		{
			//外接矩形是否相交
			if (Center.X - Radius <= box.X2 && box.X1 <= Center.X + Radius && Center.Y - Radius <= box.Y2 && box.Y1 <= Center.Y + Radius)
			{
				//判断圆是否完全在矩形中
				if (Center.X - Radius >= box.X1 && box.X2 >= Center.X + Radius && Center.Y - Radius >= box.Y1 && box.Y2 >= Center.Y + Radius)
				{
					return 1;
				}

				//判断矩形是否完全在圆内
				var v = (float) (Radius*Math.Sin(Math.PI/4));
				if (Center.X - v < box.X1 && box.X2 < Center.X + v && Center.Y - v < box.Y1 && box.Y2 < Center.Y + v)
				{
					return 0;
				}

				float sa = SAngle;
				float ea = EAngle;
				while (sa < 0)
				{
					sa = (float) (sa + (Math.PI*2));
					ea = (float) (ea + (Math.PI*2));
				}
				while (ea < sa)
				{
					ea = (float) (ea + (Math.PI*2));
				}
				const float d = (float) (Math.PI/2);
				float a = 0;
				// u is the quadrant index of a (0 to 3). Intersect2 uses it to pick which box
				// diagonal to test against the arc piece in that quadrant.
				int u = 0;
				while (a < ea)
				{
					if ((a < ea) && (a + d > sa) && Intersect2(box, Math.Max(a, sa), Math.Min(a + d, ea), u))
					{
						return 2;
					}
					a += d;
					u = (u >= 3) ? 0 : (u + 1);
				}
			}

			return 0;
		}

		/// <summary>
		/// Inside one quadrant the arc is monotone in X and Y, so the box around its two end points
		/// bounds it. On partial overlap, the box crosses the arc if the diagonal corner chosen by
		/// u lies within the radius and the opposite corner lies on or beyond it.
		/// </summary>
		private bool Intersect2(Boundf box, float sa, float ea, int u)
		{
			Pointf sp = GetPointAtAngle(sa);
			Pointf ep = GetPointAtAngle(ea);
			var bound = new Boundf(sp, ep);
			switch (box.Intersect(bound))
			{
				case 0:

					break;
				case 1:
					return true;
				case 2:
					if (u == 0)
					{
						sp = new Pointf(box.X1, box.Y1);
						ep = new Pointf(box.X2, box.Y2);
					}
					else if (u == 1)
					{
						sp = new Pointf(box.X2, box.Y1);
						ep = new Pointf(box.X1, box.Y2);
					}
					else if (u == 2)
					{
						sp = new Pointf(box.X2, box.Y2);
						ep = new Pointf(box.X1, box.Y1);
					}
					else
					{
						sp = new Pointf(box.X1, box.Y2);
						ep = new Pointf(box.X2, box.Y1);
					}
					var v = sp - Center;
					if (v.Length() <= Radius)
					{
						v = ep - Center;
						if (v.Length() >= Radius)
						{
							return true;
						}
					}
					break;
			}
			return false;
		}

		public Pointf[] Intersections(Pointf sp, Vectorf v)
		{
			var arc = new Arc2d(new Point2d(Center.X, Center.Y), SAngle, EAngle, Radius);
			Point2d[] ps = arc.IntersectPoint(new Line2d(new Point2d(sp.X, sp.Y), new Vector2d(v.X, v.Y)));
			if (ps == null)
			{
				return null;
			}
			var fs = new Pointf[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				fs[i] = new Pointf((float) ps[i].X, (float) ps[i].Y);
			}
			return fs;
		}

		public Pointf[] Bezier()
		{
			Pointf[] pts = null;
			using (var gp = new System.Drawing.Drawing2D.GraphicsPath())
			{
				// GraphicsPath.AddArc takes degrees, so the sweep is converted. The arc is built
				// at the origin starting from angle 0, then rotated by SAngle and moved to Center.
				gp.AddArc(new RectangleF(-Radius, -Radius, Radius*2, Radius*2), 0, (float) (TotalAngle/Math.PI*180));
				PointF[] pfs = gp.PathData.Points;
				MatrixF m = MatrixF.Rotation(SAngle);
				m.M31 = Center.X;
				m.M32 = Center.Y;
				pts = new Pointf[pfs.Length];
				for (int i = 0; i < pfs.Length; i++)
				{
					pts[i] = m*new Pointf(pfs[i].X, pfs[i].Y);
				}
			}
			return pts;
		}
	}

	public struct Boundf
	{
		public float X1, Y1, X2, Y2;

		/// <summary>
		/// The box is inverted (min &gt; max), so IsEmpty is true and the first Add sets all four
		/// sides.
		/// </summary>
		public static Boundf Infinity()
		{
			var box = new Boundf();
			box.X1 = box.Y1 = float.MaxValue;
			box.X2 = box.Y2 = float.MinValue;
			return box;
		}

		public Boundf(Pointf pt)
		{
			X1 = X2 = pt.X;
			Y1 = Y2 = pt.Y;
		}

		public Boundf(Pointf spt, Pointf ept)
		{
			X1 = X2 = spt.X;
			Y1 = Y2 = spt.Y;
			Add(ept);
		}

		internal Boundf(float x1, float y1, float x2, float y2)
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		/// <summary>
		/// Needs at least one point; pts[0] is read without a check.
		/// </summary>
		public Boundf(System.Collections.Generic.IList<Pointf> pts)
		{
			X1 = X2 = pts[0].X;
			Y1 = Y2 = pts[0].Y;
			for (int i = 1; i < pts.Count; i++)
			{
				Add(pts[i]);
			}
		}

		public Boundf(Pointf pt, float r)
		{
			X1 = pt.X - r;
			Y1 = pt.Y - r;
			X2 = pt.X + r;
			Y2 = pt.Y + r;
		}

		public Pointf CorePoint
		{
			get
			{
				var pt = new Pointf(X1 + Width*0.5F, Y1 + Height*0.5F);
				return pt;
			}
		}

		public bool IsEmpty
		{
			get { return (X1 > X2) || (Y1 > Y2); }
		}

		public Boundf Expand(float xlen, float ylen)
		{
			Boundf newb;
			newb.X1 = X1 - xlen;
			newb.Y1 = Y1 - ylen;
			newb.X2 = X2 + xlen;
			newb.Y2 = Y2 + ylen;
			return newb;
		}

		public bool Contains(Pointf pt)
		{
			return (pt.X >= X1) && (pt.X <= X2) && (pt.Y >= Y1) && (pt.Y <= Y2);
		}

		public void Add(Pointf pt)
		{
			if (X1 > pt.X)
			{
				X1 = pt.X;
			}
			if (Y1 > pt.Y)
			{
				Y1 = pt.Y;
			}

			if (X2 < pt.X)
			{
				X2 = pt.X;
			}
			if (Y2 < pt.Y)
			{
				Y2 = pt.Y;
			}
		}

		public void Update(Boundf box)
		{
			if (X1 > box.X1)
			{
				X1 = box.X1;
			}
			if (X2 < box.X2)
			{
				X2 = box.X2;
			}

			if (Y1 > box.Y1)
			{
				Y1 = box.Y1;
			}
			if (Y2 < box.Y2)
			{
				Y2 = box.Y2;
			}
		}

		public static Boundf operator +(Boundf b, Vectorf v)
		{
			return new Boundf(b.X1 + v.X, b.Y1 + v.Y, b.X2 + v.X, b.Y2 + v.Y);
		}

		public static Boundf operator -(Boundf b, Vectorf v)
		{
			return new Boundf(b.X1 - v.X, b.Y1 - v.Y, b.X2 - v.X, b.Y2 - v.Y);
		}

		public static explicit operator RectangleF(Boundf b)
		{
			return new RectangleF(new PointF(b.X1, b.Y1), new SizeF(b.Width, b.Height));
		}

		public static explicit operator Boundf(RectangleF b)
		{
			Boundf nb;
			nb.X1 = b.X;
			nb.Y1 = b.Y;
			nb.X2 = b.Right;
			nb.Y2 = b.Bottom;
			return nb;
		}

		public float Left
		{
			get { return X1; }
		}

		public float Bottom
		{
			get { return Y1; }
		}

		public float Right
		{
			get { return X2; }
		}

		public float Top
		{
			get { return Y2; }
		}

		public float Width
		{
			get { return X2 - X1; }
		}

		public float Height
		{
			get { return Y2 - Y1; }
		}

		public Pointf Point1
		{
			get { return new Pointf(X1, Y1); }
		}

		public Pointf Point2
		{
			get { return new Pointf(X2, Y2); }
		}

		public PointF[] GetPoints()
		{
			var pts = new PointF[4] {new PointF(X1, Y1), new PointF(X1, Y2), new PointF(X2, Y2), new PointF(X2, Y1)};
			return pts;
		}

		/// <summary>
		/// This returns 0 when the boxes are disjoint, 1 when box lies inside this box, and 2 for
		/// any other overlap. Boxes that only touch at an edge count as overlapping.
		/// </summary>
		public int Intersect(Boundf box)
		{
			if ((Math.Max(X1, box.X1) > Math.Min(X2, box.X2)) ||
			    (Math.Max(Y1, box.Y1) > Math.Min(Y2, box.Y2)))
			{
				return 0;
			}
			if ((box.X1 >= X1) && (box.X2 <= X2) && (box.Y1 >= Y1) && (box.Y2 <= Y2))
			{
				return 1;
			}
			return 2;
		}

		/// <summary>
		///     线条与矩形的相交状态（0：不相交，1：矩形完全包含线条，2：相交）
		/// </summary>
		public int Intersect(Segment l)
		{
			Boundf b = l.Bound;
			int t = Intersect(b);
			if (t != 2)
			{
				return t;
			}

			//根据'矩形任意两个对角线的方向与线条的方向一致'条件判断
			if ((l.Start.X == l.End.X) || (l.Start.Y == l.End.Y))
			{
				return 2;
			}
			if (l.Start.X < l.End.X)
			{
				if (l.Start.Y < l.End.Y)
				{
					//做矩形的左下点到右上点的方向与线条的方向一致判断
					if (l.Position(new Pointf(Left, Top)) == l.Position(new Pointf(Right, Bottom)))
					{
						return 0; //不相交
					}
					return 2;
				}
				//做矩形的左上点到右下点的方向与线条的方向一致判断
				if (l.Position(new Pointf(Left, Bottom)) == l.Position(new Pointf(Right, Top)))
				{
					return 0; //不相交
				}
				return 2;
			}
			if (l.Start.Y < l.End.Y)
			{
				//做矩形的左上点到右下点的方向与线条的方向一致判断
				if (l.Position(new Pointf(Left, Bottom)) == l.Position(new Pointf(Right, Top)))
				{
					return 0; //不相交
				}
				return 2;
			}
			//做矩形的左下点到右上点的方向与线条的方向一致判断
			if (l.Position(new Pointf(Left, Top)) == l.Position(new Pointf(Right, Bottom)))
			{
				return 0; //不相交
			}
			return 2;
		}

		public int Intersect(Arcf arc)
		{
			return arc.Intersect(this);
		}

		/// <summary>
		///     移动
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Move(float x, float y)
		{
			X1 = X1 + x;
			X2 = X2 + x;
			Y1 = Y1 + y;
			Y2 = Y2 + y;
		}

		/// <summary>
		/// This uses the same 0/1/2 codes as Intersect, with the disc first reduced to its bounding
		/// square.
		/// </summary>
		public int IntersectDisc(Pointf pt, float r)
		{
			int r0 = Intersect(new Boundf(pt, r));
			if (r0 != 2)
			{
				return r0;
			}

			if (Contains(pt))
			{
				return 2;
			}

			// A centre level with the box, vertically or horizontally, means the square overlap
			// already implies contact with the disc.
			if ((Y1 <= pt.Y) && (Y2 >= pt.Y) || //圆心在矩形的左右边内侧，
			    (X1 <= pt.X) && (X2 >= pt.X)) //圆心在矩形的上下边内侧
			{
				return 2;
			}

			Pointf pt0;
			// Otherwise the centre lies off a corner, so only the nearest corner decides.
			if (X1 > pt.X)
			{
				pt0 = (Y1 > pt.Y) ? new Pointf(X1, Y1) : new Pointf(X1, Y2);
			}
			else
			{
				pt0 = (Y1 > pt.Y) ? new Pointf(X2, Y1) : new Pointf(X2, Y2);
			}

			Vectorf v = pt0 - pt;
			// Squares are formed in double to keep precision for large coordinates.
			double v1 = v.X*(double) v.X + v.Y*(double) v.Y;
			double r1 = r*(double) r;
			if (v1 <= r1)
			{
				return 2;
			}

			return 0;
		}

		public override string ToString()
		{
			return String.Format("({0},{1}),({2},{3})", X1, Y1, X2, Y2);
		}

		public Pointf[] Intersect(Pointf pt, Vectorf v)
		{
			var pts = new Pointf[4] {new Pointf(X1, Y1), new Pointf(X2, Y1), new Pointf(X2, Y2), new Pointf(X1, Y2)};

			// k holds the side of the line (−1, 0 or 1) for each corner, from the cross product of
			// v with the corner offset.
			var k = new[] {Overt.ThreeState((v%(pts[0] - pt)), 0.0),
			               Overt.ThreeState((v%(pts[1] - pt)), 0.0),
			               Overt.ThreeState((v%(pts[2] - pt)), 0.0),
			               Overt.ThreeState((v%(pts[3] - pt)), 0.0)};

			// No crossing is reported when all corners lie on one side, when the line only touches
			// a single corner, or when it runs along an edge.
			if ((k[0] == 0) && (k[1] == 0) && (k[2] == 0) && (k[3] == 0))
			{
				return null;
			}
			if ((k[0] == k[1]) && (k[1] == k[2]) && (k[2] == k[3]))
			{
				return null;
			}
			if ((k[0] == 0) && (k[1] == k[2]) && (k[2] == k[3]))
			{
				return null;
			}
			if ((k[1] == 0) && (k[2] == k[3]) && (k[3] == k[0]))
			{
				return null;
			}
			if ((k[2] == 0) && (k[0] == k[1]) && (k[1] == k[3]))
			{
				return null;
			}
			if ((k[3] == 0) && (k[0] == k[1]) && (k[1] == k[2]))
			{
				return null;
			}

			if (k[0] == 0)
			{
				if ((k[1] == 0) || (k[3] == 0))
				{
					return null;
				}
			}
			if (k[1] == 0)
			{
				if ((k[0] == 0) || (k[2] == 0))
				{
					return null;
				}
			}
			if (k[2] == 0)
			{
				if ((k[1] == 0) || (k[3] == 0))
				{
					return null;
				}
			}
			if (k[3] == 0)
			{
				if ((k[0] == 0) || (k[2] == 0))
				{
					return null;
				}
			}

			int u = 0;
			var pfs = new Pointf[2];

			// Each edge whose end signs differ contributes one crossing. A corner lying on the
			// line is taken as is. Walking stops after two points.
			Func<int, int, bool> bb = (s, e) =>
				{
					if (k[s] != k[e])
					{
						if (k[s] == 0)
						{
							pfs[u] = pts[s];
						}
						else if (k[e] == 0)
						{
							pfs[u] = pts[e];
						}
						else
						{
							var sg = new Segment(pts[s], pts[e]);
							Pointf? p = sg.IntersectsWith(pt, v);
							pfs[u] = p.Value;
						}
						u = u + 1;
					}
					return (u == 2);
				};

			for (int i = 0; i < 4; i++)
			{
				int j = ((i != 3) ? (i + 1) : 0);
				if (bb(i, j))
				{
					break;
				}
			}
			return (u == 2) ? pfs : null;
		}
	}

	public struct Circlef
	{
		public Pointf Center;
		public float Radius;
		private static float m_precision = 0.0000000000000008881784F;

		public Circlef(Pointf cp, float r)
		{
			Center = cp;
			Radius = r;
		}

		public Pointf[] Intersections(Circlef A)
		{
			var D = A.Center - Center;
			float dc = D.Length();
			// Concentric circles give null, whether they coincide or not.
			if (dc <= m_precision)
			{
				return null;
			}
			// Tangency, outer or inner, yields a single point along the centre line at this
			// circle's radius.
			if ((Math.Abs(dc - A.Radius - Radius) < m_precision)
			    || (Math.Abs(dc - Math.Abs(A.Radius - Radius)) < m_precision))
			{
				var pt = ((A.Radius > Radius) && (Math.Abs(dc - (A.Radius - Radius)) < m_precision))
					         ? Center - (D/dc*Radius)
					         : Center + (D/dc*Radius);
				return new Pointf[] {pt};
			}
			if (dc > (A.Radius + Radius) || dc < Math.Abs(A.Radius - Radius))
			{
				return null;
			}
			float r1 = Radius*Radius;
			// t places the chord foot along D. For r = 5, A.r = 5 and dc = 6: t = 0.5, |m| = 3, h
			// = 4.
			float t = ((r1 - A.Radius*A.Radius)/(dc*dc) + 1)/2;
			Vectorf m = D*t;
			float p = m.Length();
			var h = (float) Math.Sqrt(r1 - p*p);
			Vectorf s = (D/dc).R90*h;
			return new Pointf[] {Center + (m - s), Center + (s + m)};
		}

		/// <summary>
		///     经过一点求切线
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		public Pointf[] Tangent(Pointf pt)
		{
			// A zero or negative radius has no tangent points.
			if (Radius <= 0)
			{
				return null;
			}
			Vectorf v = pt - Center;
			float d = v.Length();
			if (d < Radius)
			{
				return null;
			}
			if (d == Radius)
			{
				return new Pointf[] {Center + v};
			}
			var C = new Circlef(Center + v/2, d/2);
			return Intersections(C);
		}

		public Pointf[] IntersectPoint(Pointf sp, Vectorf v)
		{
			var circle = new Circle2d((Point2d) Center, Radius);
			Point2d[] ps = circle.IntersectPoint(new Line2d((Vector2d) v, (Point2d) sp));
			if (ps == null)
			{
				return null;
			}
			var fs = new Pointf[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				fs[i] = (Pointf) ps[i];
			}
			return fs;
		}
	}
}
