/*
 * Models a circular arc as a centre, a radius and start and end angles, with the arc running
 * counterclockwise from start to end. The angle setters pass every value through NormalizeAngle.
 * CreatorArc builds an arc from two endpoints and a bulge, and the AnalysisArc overloads turn arc
 * data into point arrays. Intersections are found on the full circle through Circle2d and then
 * filtered by the angle test in Contain. Length, area, height, chord length and midpoint are
 * derived from TotalAngle.
 */
using System;

namespace Grand
{
// 圆园类
	public struct Arc2d : Linear2d
	{
		public Point2d Circle;// 圆心平面点
		private double mStartAngle;
		private double mEndAngle;

		public double Radius;// 圆半径

		/// <summary>
		/// Quadrant boundary angles 0, π/2, π, 3π/2 and 2π. GetBounds splits an arc at these
		/// angles.
		/// </summary>
		private static double[] ANGLES_1 = new double[] { 0, Math.PI * 0.5, Math.PI, Math.PI * 1.5, Math.PI * 2 };

		public Arc2d(Point2d pt, double sa, double ea, double r)
		{
			this.Circle = pt;
			// A struct constructor must assign every field before it can call the StartAngle and
			// EndAngle setters, so the backing fields are zeroed first.
			this.mStartAngle = this.mEndAngle = 0;
			this.Radius = r;
			StartAngle = sa;
			EndAngle = ea;
		}

		public double StartAngle
		{
			get
			{
				return mStartAngle;
			}
			set
			{
				mStartAngle = NormalizeAngle(value);
			}
		}
		public double EndAngle
		{
			get
			{
				return mEndAngle;
			}
			set
			{
				mEndAngle = NormalizeAngle(value);
			}
		}
		public Point2d GetPoint(double angle)
		{
			return new Point2d(Circle.X + Radius * Math.Cos(angle), Circle.Y + Radius * Math.Sin(angle));
		}
		// 创建圆弧，sp起点，ep终点，最终得到的圆弧路径是逆时针的。
		public static Arc2d? CreatorArc(Point2d sp, Point2d ep, double bulge)
		{
			// Equal endpoints or a near-zero bulge give no arc, so null is returned.
			if (sp == ep || System.Math.Abs(bulge) < 1e-10)
			{
				return null;
			}

			// A negative bulge is handled by swapping the endpoints and flipping the sign, so the
			// arc that is built always runs counterclockwise from the new sp.
			if (bulge < 0)
			{
				Point2d temp = sp;
				sp = ep;
				ep = temp;
				bulge = -bulge;
			}

			// 交换后的起点终点向量
			Vector2d v0 = (ep - sp) * 0.5;
			Vector2d v1 = (v0.Rotate90()) * bulge;
			Vector2d v2 = v1.R();
			Vector2d v3 = (v0 + v2) * 0.5;
			Vector2d v4 = v3.Rotate90() / bulge;
			Vector2d v5 = (v3 + v4);
			double radius = v5.Length();

			// A degenerate vector result shows up here as a NaN radius, and null is returned
			// instead of an arc.
			if (double.IsNaN(radius))
			{
				return null;
			}

			Point2d center = sp + v5;
			return new Arc2d(center, (sp - center).Angle(), (ep - center).Angle(), radius);
		}
		public bool isParallel(Linear2d L, double tol)
		{
			return false;
		}
		// 与直线交点
		public Point2d[] IntersectPoint(Line2d L)
		{
			Point2d[] ps = (new Circle2d(Circle, Radius)).IntersectPoint(L);
			if (ps == null)
			{
				return null;
			}

			// The circle gives one touching point or two crossing points. Only those whose angle
			// from the centre lies inside the arc's span are kept.
			if (ps.Length == 1)
			{
				if (Contain(ps[0]))
				{
					return ps;
				}
			}
			else if (ps.Length == 2)
			{
				bool p0 = Contain(ps[0]);
				bool p1 = Contain(ps[1]);
				if (p0 && p1)
				{
					return ps;
				}
				else if (p0)
				{
					return new Point2d[] { ps[0] };
				}
				else if (p1)
				{
					return new Point2d[] { ps[1] };
				}
			}
			return null;
		}
		// 与线段或者圆弧的交点
		public Point2d[] IntersectPoint(Linear2d L)
		{
			if (L is Arc2d)
			{
				Arc2d l = (Arc2d)L;
				Circle2d ca = new Circle2d(Circle, Radius);
				Circle2d cb = new Circle2d(l.Circle, l.Radius);
				Point2d[] ps = ca.IntersectPoint(cb);

				if (ps == null)
				{
					return null;
				}

				if (ps.Length == 1)
				{
					if (Contain(ps[0]) && l.Contain(ps[0]))
					{
						return ps;
					}
				}
				else
				{
					// A point counts only if it lies inside the angular span of both arcs.
					bool p0 = (Contain(ps[0]) && l.Contain(ps[0]));
					bool p1 = (Contain(ps[1]) && l.Contain(ps[1]));

					if (p0 && p1)
					{
						return ps;
					}
					else if (p0)
					{
						return new Point2d[] { ps[0] };
					}
					else if (p1)
					{
						return new Point2d[] { ps[1] };
					}
				}
				return null;
			}
			else if (L is Circle2d)
			{
				Circle2d ca2 = new Circle2d(Circle, Radius);
				Circle2d cb2 = (Circle2d)L;
				Point2d[] ret = ca2.IntersectPoint(cb2);
				if (ret == null)
				{
					return null;
				}

				// The circle intersection gives one or two points. A single touching point has no
				// ret[1].
				bool p0 = Contain(ret[0]);
				bool p1 = ret.Length > 1 && Contain(ret[1]);

				if (p0 && p1)
				{
					return ret;
				}
				else if (p0)
				{
					return new Point2d[] { ret[0] };
				}
				else if (p1)
				{
					return new Point2d[] { ret[1] };
				}
				return null;
			}
			else if (L is SegmentLine2d)
			{
				SegmentLine2d sg = (SegmentLine2d)L;
				// Segment cases are delegated to the segment's own arc test. Any other Linear2d
				// type gives null.
				return sg.IntersectPoint(this);
			}
			return null;
		}

		public double Length()
		{
			return Radius * TotalAngle;
		}

		public double Area()
		{
			// The segment area is the sector minus the triangle formed by the centre and the
			// chord. X = r·cos(θ/2) becomes negative for θ > π, so subtracting X·y then adds the
			// triangle. Example: r = 1, θ = π/2 gives sector 0.785, triangle 0.5 and result 0.285.
			double tmp = TotalAngle * Radius * Radius / 2.0; // 扇形
			double InAngle = TotalAngle;
			if (InAngle == Math.PI)
			{
				return tmp;
			}
			InAngle *= 0.5;
			double X = Radius * Math.Cos(InAngle);
			double y = Math.Sqrt(Radius * Radius - X * X);
			double area = y * X;
			return tmp - area;
		}
		// 高
		public double Height()
		{
			// Sagitta r − r·cos(θ/2). For r = 2, θ = π it is 2.
			double a = TotalAngle * 0.5;
			double x = Radius * Math.Cos(a);
			return Radius - x;
		}
		public double ChordLength()
		{
			double a = TotalAngle * 0.5;
			double x = Radius * Math.Cos(a);
			// y is the half chord r·sin(θ/2). For r = 2, θ = π/2 the chord is 2·√2 ≈ 2.83.
			double y = Math.Sqrt(Radius * Radius - x * x);
			return y * 2;
		}
		// 圆弧上距离指定点最近的点
		public Point2d DistLatelyPoint(Point2d pt)
		{
			// The nearest point on the full circle lies on the line through pt and the centre. If
			// the arc holds only one of the line's crossings, an endpoint may still be closer, so
			// both are compared.
			Line2d l = new Line2d(pt, Circle);
			Point2d[] ps = IntersectPoint(l);
			if (ps != null && ps.Length > 0)
			{
				if (ps.Length == 1)
				{
					Point2d e = (pt - StartPoint).LengthSqrd() > (pt - EndPoint).LengthSqrd() ? EndPoint : StartPoint;
					return (pt - e).LengthSqrd() < (pt - ps[0]).LengthSqrd() ? e : ps[0];
				}
				else
				{
					Vector2d v0 = pt - ps[0];
					Vector2d v1 = pt - ps[1];
					if (v0.LengthSqrd() > v1.LengthSqrd())
					{
						return ps[1];
					}
					return ps[0];
				}
			}
			else
			{
				Point2d a = StartPoint;
				Point2d b = EndPoint;
				Vector2d v0 = pt - a;
				Vector2d v1 = pt - b;
				if (v0.LengthSqrd() > v1.LengthSqrd())
				{
					return b;
				}
				return a;
			}
		}
		public Point2d StartPoint
		{
			get
			{
				Vector2d v = new Vector2d(Math.Cos(StartAngle), Math.Sin(StartAngle));
				Vector2d v2 = v * Radius;
				return Circle + v2;
			}
			set
			{
				// Only the angle of the given point is kept. The radius is unchanged, so a point
				// off the circle is projected radially onto it.
				Vector2d d = value - Circle;
				StartAngle = d.Angle();
			}
		}
		public Point2d EndPoint
		{
			get
			{
				Vector2d v = new Vector2d(Math.Cos(EndAngle), Math.Sin(EndAngle));
				Vector2d v2 = v * Radius;
				return Circle + v2;
			}
			set
			{
				Vector2d d = value - Circle;
				EndAngle = d.Angle();
			}
		}
		public Point2d MidPoint
		{
			get
			{
				double tmp = InAngle() * 0.5;

				// The unit vector at the start angle is rotated by half the sweep, giving the
				// point halfway along the arc.
				Vector2d v = new Vector2d(Math.Cos(StartAngle), Math.Sin(StartAngle));
				double x = Math.Cos(tmp);
				double y = Math.Sin(tmp);
				Vector2d v2 = new Vector2d(v.X * x - v.Y * y, v.X * y + v.Y * x);
				Vector2d v3 = v2 * Radius;
				return Circle + v3;
			}
		}
		public double InAngle()
		{
			return TotalAngle;
		}
		public double TotalAngle
		{
			get
			{
				// The end angle is raised by 2π until it is not below the start. Example: start
				// 3π/2 and end π/2 give 5π/2 − 3π/2 = π. Equal angles give 0.
				double ea = mEndAngle;
				while (ea < mStartAngle)
				{
					ea += 2 * Math.PI;
				}
				return ea - mStartAngle;
			}
		}
		public bool Contain(double angle)
		{
			double s = StartAngle;
			double e = EndAngle;
			// Equal start and end angles count every angle as inside.
			if (s == e)
			{
				return true;
			}
			angle = NormalizeAngle(angle);
			// When start > end the arc wraps past 0, so the span is [0, e] together with [s, 2π].
			if (s > e)
			{
				if ((angle >= 0 && angle <= e) || (angle >= s && angle <= Math.PI * 2))
				{
					return true;
				}
			}
			else if (angle >= s && angle <= e)
			{
				return true;
			}
			return false;
		}
		// 检测角度是否在角度内
		public bool Contain(double angle, double precision)
		{
			double s = StartAngle;
			double e = EndAngle;
			if (s == e)
			{
				return true;
			}
			angle = NormalizeAngle(angle);
			if (s > e)
			{
				// The tolerance widens only the outer ends of the span, e + precision and s −
				// precision.
				if ((angle >= 0 && angle <= e + precision) || (angle >= s - precision && angle <= Math.PI * 2))
				{
					return true;
				}
			}
			else if (angle >= s - precision && angle <= e + precision)
			{
				return true;
			}
			return false;
		}
		// 包含点，检测点相对圆心的角度是否在角度内
		public bool Contain(Point2d pt)
		{
			Vector2d v = pt - Circle;
			// Only the direction from the centre is tested, not the distance. Callers pass points
			// that already lie on the circle.
			double a = Math.Atan2(v.Y, v.X);
			return Contain(a);
		}
		public bool ClipPoint(Point2d pt)
		{
			return false;
		}
		public Point2d[] Subdivision(uint len)
		{
			return null;
		}
		/// <summary>
		/// Requires 0 ≤ sa ≤ ea ≤ 2π. Between consecutive quadrant boundaries the arc is monotone
		/// in x and y, so the box spanned by each piece's two endpoints bounds that piece. v is the
		/// direction used for boundary ANGLES_1[i] and is turned a quarter turn each step. Example:
		/// sa = π/4, ea = 3π/4 merges the piece from sa up to π/2, then the piece from π/2 to ea,
		/// and stops.
		/// </summary>
		private static Bound2d GetBounds(Point2d cpt, double r, double sa, double ea)
		{
			Bound2d ret = Bound2d.Infinity;
			Point2d pt0 = cpt + new Vector2d(sa) * r;
			Vector2d v = Vector2d.YAxis;
			for (int i = 1; i < ANGLES_1.Length; i++)
			{
				if (sa < ANGLES_1[i])
				{
					Point2d pt1 = cpt + (ea >= ANGLES_1[i] ? v : new Vector2d(ea)) * r;
					ret.Merge(new Bound2d(pt0, pt1));
					pt0 = pt1;
					if (ea <= ANGLES_1[i])
					{
						break;
					}
				}
				v = v.Rotate90();
			}
			return ret;
		}

		public Bound2d Bounds()
		{
			double sa = NormalizeAngle(StartAngle);
			double ea = NormalizeAngle(EndAngle);
			// A wrapped arc is split into [0, ea] and [sa, 2π] so that GetBounds sees increasing
			// angles.
			if (sa > ea)
			{
				Bound2d ret = GetBounds(Circle, Radius, 0, ea);
				ret.Merge(GetBounds(Circle, Radius, sa, (2 * Math.PI)));
				return ret;
			}
			return GetBounds(Circle, Radius, sa, ea);
		}

		public static double NormalizeAngle(double angle)
		{
			// Angles below 0 or above 2π are shifted by whole turns into [0, 2π]. A value of
			// exactly 2π is left as it is.
			double ret = (2 * Math.PI);
			if (angle < 0)
			{
				angle -= (ret * Math.Floor(angle / ret));
			}
			else if (angle > ret)
			{
				angle -= (ret * Math.Floor(angle / ret));
			}
			return angle;
		}

		public static Point2d[] AnalysisArc(Point2d spt, Point2d ept, double bulge, uint pointCount)
		{
			// limit min value to 3
			if (pointCount < 3)
			{
				pointCount = 3;
			}

			// decrease, get more precise result; 
			// power of 2, normalize arc; 
			int temppc = (int)pointCount - 1;
			int len = 0;
			for (; temppc > 1; temppc >>= 1, ++len)
			{
			}

			int rpc = 3;
			double[] rb = new double[len];
			rb[0] = bulge;
			for (int i = 1; i < len; ++i)
			{
				// Tangent half-angle identity: each level's bulge belongs to an arc half as wide.
				// Refinement stops once the bulge falls below 0.017 or becomes NaN. The point
				// count grows as 3, 5, 9, … (2^k + 1).
				bulge = (Math.Sqrt(1 + bulge * bulge) - 1) / bulge;
				if (Math.Abs(bulge) < 0.017 || double.IsNaN(bulge))
				{
					len = i + 1;
					break;
				}
				rpc = rpc * 2 - 1;
				rb[i] = bulge;
			}

			Point2d[] rps = new Point2d[rpc];
			rpc -= 1;
			rps[0] = spt;
			rps[rpc] = ept;
			// Midpoints are filled coarse to fine. For 9 points the levels fill index 4, then
			// indices 2 and 6, then indices 1, 3, 5 and 7.
			int step = rpc >> 1, ps = step;
			for (int fsi = 0; fsi < len; ++fsi)
			{
				for (int i = step; i < rpc; i += ps)
				{
					Vector2d v = (rps[i + step] - rps[i - step]) * 0.5;
					Point2d p = rps[i - step];
					// The new point is the chord midpoint pushed along (v.Y, −v.X), which is v
					// turned a quarter turn clockwise, by half-chord × bulge, the sagitta at that
					// level.
					rps[i] = new Point2d(p.X + v.X + v.Y * rb[fsi], p.Y + v.Y - v.X * rb[fsi]);
				}

				ps = step;
				step >>= 1;
			}
			return rps;
		}

		public static Point2d[] AnalysisArc(Point2d pt, double r, double sa, double ea, uint pointCount)
		{
			Arc2d tmp = new Arc2d(pt, sa, ea, r);
			double total_angle = tmp.TotalAngle;
			double step_angle = total_angle / (2 * Math.PI);
			// The point count is taken per full turn and scaled by the arc's share of a turn.
			// Example: 36 points and a sweep of π/2 give 9 steps of π/18 and 10 points.
			int step_count = (int)(pointCount * step_angle);

			// 将'360/pointCount'度拆分为'pointCount'份，每份的角度是step_angle
			if (step_count < 1)
			{
				step_count = 1;
			}
			step_angle = total_angle / step_count;

			// 加一是为了满足最后一个点，保证数组大小为step_count + 1
			step_count += 1;
			Point2d[] ps = new Point2d[step_count];
			for (int i = 0; i < step_count; ++i)
			{
				ps[i] = pt + (new Vector2d(sa) * r);
				sa += step_angle;
			}

			return ps;
		}

		public int Intersect(Bound2d box)
		{
			// The square around the full circle is tested first as a cheap rejection.
			Bound2d m = new Bound2d(
				new Point2d(Circle.X - Radius, Circle.Y - Radius),
				new Point2d(Circle.X + Radius, Circle.Y + Radius));

			if (!(box.IsUnion(m)))
			{
				return 0;
			}

			// If the box holds the whole circle's square, it also holds the arc, so 1 is returned.
			if (m.X1 >= box.X1 && m.X2 <= box.X2 && m.Y1 >= box.Y1 && m.Y2 <= box.Y2)
			{
				return 1;
			}

			m = this.Bounds();
			if (!box.IsUnion(m))
			{
				return 0;
			}

			return 0;
		}
	}
}
