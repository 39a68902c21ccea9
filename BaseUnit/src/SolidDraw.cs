/*
 * Draws a solid's edges as lines, and lays out evenly spaced segments across a planar outline.
 * PuddlePlane moves a tilted plane into a local frame where the plane lies flat, using PTrans, and
 * moves points back with NTrans. Scan lines are clipped against the outline in that frame. The
 * resulting spans are stored in world coordinates in Segments. Buzi fills Segments after
 * construction, and GetFang later adjusts a segment's ends against another plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Snow;
using Grand;

namespace BaseUnit
{
	public class Solid3dDraw : Entity
	{
		public Solid3d Solid;
		public Solid3dDraw(Solid3d s)
		{
			Solid = new Solid3d(s);
		}
		public override void Draw(Geometry g)
		{
			// GetLines yields index pairs into Solid.Points, and each pair is drawn as one edge.
			var lines = Solid3d.FaceLink.GetLines(Solid.Faces);
			for (int i = 0; i < lines.Count; i++)
			{
				var line = lines[i];
				var pt1 = Solid.Points[line.Item1].Point;
				var pt2 = Solid.Points[line.Item2].Point;
				g.DrawLine(pt1, pt2);
			}
		}
		public override void Transform(Matrax3d m)
		{
			Solid.Transform(m);
		}
	}

	public class PuddlePlane
	{
		public Vector3d N = default(Vector3d);
		private Point3d Point = default(Point3d);
		private SegmentLine3d[] Lines;
		private Matrax3d Pmatr_1;
		private Matrax3d Pmatr_2;
		private Matrax3d Nmatr_1;
		private Matrax3d Nmatr_2;
		private int Angle;
		bool Fang = true;

		public List<PuddleLineData> Segments = new List<PuddleLineData>();

		public PuddlePlane(SolidPlane p)
		{
			N = p.Vector;
			// If the normal's dot product with the Z axis exceeds 0.9999 in size, the plane is
			// treated as already flat. All four matrices are then Matrax3d.Normal and Angle is 0.
			const double EsPhi = 0.9999;
			if (Math.Abs(N * new Vector3d(0, 0, 1)) > EsPhi)
			{
				Pmatr_1 = Matrax3d.Normal;
				Pmatr_2 = Matrax3d.Normal;
				Nmatr_1 = Matrax3d.Normal;
				Nmatr_2 = Matrax3d.Normal;
				Angle = 0;
				Point = p.Point;
				Lines = p.GetLines();
				return;
			}
			else
			{
				// A tilted plane is turned twice: about Z by the angle of the normal's XY
				// projection plus a quarter turn, then about X by x_ang. Point and Lines are taken
				// after both turns.
				SolidPlane x = new SolidPlane(p);
				var n = N;
				var n2 = N * 1000;
				var ps = x.Point;
				var z_ang = new Vector2d(n2.X, n2.Y).Angle();
				// Fang is true when the normal's XY projection lies within about 2.6 degrees of
				// the X axis.
				Fang = Math.Abs(Math.Cos(z_ang)) > 0.999;
				z_ang += Math.PI / 2;
				Pmatr_1 = Matrax3d.CreateTranslated(ps.ToVector().R());
				Pmatr_1 *= Matrax3d.CreateRotate(Vector3d.ZAxis, -z_ang);
				n = Pmatr_1 * n;
				x.Transform(Pmatr_1);
				var ps2 = x.Point;
				n *= 1000;
				var x_ang = new Vector2d(n.Z, -n.Y).Angle();
				Pmatr_2 = Matrax3d.CreateTranslated(ps2.ToVector().R());
				Pmatr_2 *= Matrax3d.CreateRotate(Vector3d.XAxis, -x_ang);
				x.Transform(Pmatr_2);

				// These matrices use the opposite rotation angles, applied in reverse order, so
				// NTrans can carry points back out of the local frame.
				Nmatr_1 = Matrax3d.CreateRotate(Vector3d.XAxis, x_ang);
				Nmatr_1 *= Matrax3d.CreateTranslated(ps2.ToVector());
				Nmatr_2 = Matrax3d.CreateRotate(Vector3d.ZAxis, z_ang);
				Nmatr_2 *= Matrax3d.CreateTranslated(ps.ToVector());

				// Angle is x_ang truncated to whole degrees, so 89.7 becomes 89.
				Angle = (int)(x_ang * 180 / Math.PI);
				Point = x.Point;
				Lines = x.GetLines();
			}
		}

		public Point3d PTrans(Point3d pt)
		{
			pt = Pmatr_1 * pt;
			return Pmatr_2 * pt;
		}
		public Point3d NTrans(Point3d pt)
		{
			pt = Nmatr_1 * pt;
			return Nmatr_2 * pt;
		}

		/// <summary>
		/// A point counts as inside when it lies within 1 unit of the plane's height and within 1
		/// unit of some outline edge, measured along and across that edge in XY.
		/// </summary>
		public bool Inside(Point3d pt)
		{
			if (Math.Abs(Point.Z - pt.Z) > 1)
				return false;
			foreach (var l in Lines)
			{
				var n = l.Vector().To2d().Normal();
				var v = pt - l.StartPoint;
				var v2 = v.To2d();
				var a = n * v2;
				if (a <= -1)
					continue;
				var b = n * l.Vector().To2d() + 1;
				if (a >= b)
					continue;
				a = n.Rotate90() * v2;
				if (Math.Abs(a) < 1)
					return true;
			}
			return false;
		}

		void Fission(Point2d sp, Point2d ep, Action<SegmentLine2d, int> addline)
		{
			Line2d lx = new Line2d(sp, ep);
			Fission(lx, addline);
		}
		/// <summary>
		/// The XY hits of lx with the outline edges are collected, ignoring any more than 1 unit
		/// behind lx.Point. Hits within 1 unit of each other are merged, and the rest are sorted
		/// along the line. Hits are then paired (1st with 2nd, 3rd with 4th) as spans. For example,
		/// hits at 0, 40, 60 and 100 give the spans 0–40 and 60–100, and an unpaired last hit is
		/// dropped.
		/// </summary>
		void Fission(Line2d lx, Action<SegmentLine2d, int> addline)
		{
			var pts = new List<Point2d>();
			foreach (var l in Lines)
			{
				var ml = new SegmentLine2d(l.StartPoint.To2d(), l.EndPoint.To2d());
				var ps = ml.IntersectPoint(lx);
				if (ps != null && (ps[0] - lx.Point) * lx.Vector > -1)
					pts.Add(ps[0]);
			}
			if (pts.Count < 2)
				return;
			var xs = pts.Distinct((p1, p2) => Math.Abs((p1 - lx.Point) * lx.Vector - (p2 - lx.Point) * lx.Vector) < 1);
			if (xs.Count < 2)
				return;
			xs.Sort((k1, k2) => ((k1 - lx.Point) * lx.Vector).CompareTo((k2 - lx.Point) * lx.Vector));
			int n = 0;
			for (int i = 1; i < xs.Count; i += 2)
			{
				addline(new SegmentLine2d(xs[i - 1], xs[i]), n++);
			}
		}

		public void Buzi(BaseLib.JB_2ZJ_JJ xj, BaseLib.JB_2ZJ_JJ yj)
		{
			if (Lines.Length == 0)
				return;
			var box = new Bound2d(Lines[0].StartPoint.To2d(), Lines[0].EndPoint.To2d());
			foreach (var l in Lines)
			{
				box.Add(l.StartPoint.To2d());
				box.Add(l.EndPoint.To2d());
			}
			int hao = 0;
			// When Angle is below 2, both sweep directions are laid out and hao keeps the
			// numbering running across them. Otherwise only the X sweep runs, using yj when Fang
			// is true.
			if (Angle < 2)
			{
				Buzi_X(box, xj, ref hao, "集水坑-X");
				Buzi_Y(box, yj, ref hao, "集水坑-Y");
				return;
			}
			if (Fang)
				Buzi_X(box, yj, ref hao, "集水坑-Y");
			else
				Buzi_X(box, xj, ref hao, "集水坑-X");

		}
		void Buzi_X(Bound2d b, BaseLib.JB_2ZJ_JJ jb, ref int bh, string txt)
		{
			bool a = true;
			int hao = bh;
			// Spans shorter than 100 are dropped. Each kept span is set to the plane's height,
			// mapped to world coordinates, given JBZJ1 and JBZJ2 in turn, and numbered
			// consecutively.
			Action<SegmentLine2d, int> addline = (ml, n) =>
				{
					var p1 = ml.StartPoint.To3d();
					var p2 = ml.EndPoint.To3d();
					if ((p2 - p1).LengthSqrd() < 10000)
						return;
					p1.Z = p2.Z = Point.Z;
					Segments.Add(new PuddleLineData(NTrans(p1), NTrans(p2),
						a ? jb.JBZJ1 : jb.JBZJ2, hao, n, true, txt));
					a = !a;
					hao++;
				};
			double y = (Angle < 2 ? b.Y1 + 10 : (b.Y1 + jb.JJ * 0.70));
			while (y < b.Y2 - 10)
			{
				Fission(new Point2d(b.X1, y), new Point2d(b.X2, y), addline);
				y += jb.JJ;
			}
			// With Y1=0, JJ=200 and Y2=1000, the sweep ends at y=1010. Since (1010-1000)/200 =
			// 0.05 is below 0.5, an extra line is added at 990.
			if (Angle < 2 && (y - b.Y2) / jb.JJ < 0.5)
			{
				var offset = Angle < 2 ? 10 : 50;
				Fission(new Point2d(b.X1, b.Y2 - offset), new Point2d(b.X2, b.Y2 - offset), addline);
			}

			bh = hao;
		}
		void Buzi_Y(Bound2d b, BaseLib.JB_2ZJ_JJ jb, ref int bh, string txt)
		{
			bool a = true;
			int hao = bh;
			Action<SegmentLine2d, int> addline = (ml, n) =>
				{
					var p1 = ml.StartPoint.To3d();
					var p2 = ml.EndPoint.To3d();
					if ((p2 - p1).LengthSqrd() < 10000)
						return;
					p1.Z = p2.Z = Point.Z;
					Segments.Add(new PuddleLineData(NTrans(p1), NTrans(p2),
						a ? jb.JBZJ1 : jb.JBZJ2, hao, n, false, txt));
					a = !a;
					hao++;
				};
			double x = b.X1 + 10;
			while (x < b.X2 - 10)
			{
				Fission(new Point2d(x, b.Y1), new Point2d(x, b.Y2), addline);
				x += jb.JJ;
			}
			if ((x - b.X2) / jb.JJ < 0.5)
			{
				Fission(new Point2d(b.X2 - 10, b.Y1), new Point2d(b.X2 - 10, b.Y2), addline);
			}

			bh = hao;
		}

		public bool GetFang(PuddleLineData j, bool isStart, PuddlePlane flat, PuddleSolid solid)
		{
			// The method returns false without changes if this end is already finished, if this
			// plane is already listed, if the end point is outside the plane, or if the end line
			// is nearly level in Z.
			bool k = isStart ? j.Sstatus : j.Estatus;
			if (k)
				return false;
			foreach (var f in j.Flats)
			{
				if (this.Equals(f))
					return false;
			}
			var line = isStart ? j.StartLine : j.EndLine;
			// Inside works in the local frame, so the end point is moved into it first.
			if (Angle != 0)
				line.EndPoint = PTrans(line.EndPoint);
			if (!Inside(line.EndPoint))
				return false;
			if (Angle != 0)
				line.StartPoint = PTrans(line.StartPoint);
			var v = line.Vector();
			if (Math.Abs(v.Z) < 1)
				return false;
			// A rising end line only records the plane and adds the MaoGu part.
			if (v.Z > 0)
			{
				j.Flats.Add(this);
				j.AddMaoGu(isStart, Angle < 3, solid.MaoLong, (int)solid.MaoHeight);
				return false;
			}
			else if (flat.Angle > 87 && flat.Angle < 93)
			{
				j.Flats.Add(this);
				line = isStart ? j.StartLine : j.EndLine;
				// vn is the flat plane's local Z direction, passed through its N matrices. The end
				// is pulled back 20 along the line, and a 250-long leg is added along vn.
				var vn = flat.Nmatr_1 * new Vector3d(0, 0, 1);
				vn = flat.Nmatr_2 * vn;
				if (isStart)
				{
					j.StartPoint -= line.Vector().Normal() * 20;
					j.AddStartPoint(j.StartPoint + vn * 250);
					j.Sstatus = true;
				}
				else
				{
					j.EndPoint -= line.Vector().Normal() * 20;
					j.AddEndPoint(j.EndPoint + vn * 250);
					j.Estatus = true;
				}
				return false;
			}

			Action<Point2d> a = null;
			a = (pt) =>
				{
					var p = new Point3d(pt.X, pt.Y, this.Point.Z);
					if(isStart)
						j.AddStartPoint(NTrans(p));
					else
						j.AddEndPoint(NTrans(p));
				};

		    var ss = new List<SegmentLine2d>();
			Action<SegmentLine2d, int> b = (u, ty) =>
				{
					if (u.StartPoint == u.EndPoint)
						return;
					ss.Add(u);
				};
            j.Flats.Add(this);
			{
				// Otherwise a line along local Y through the end point is clipped, and the first
				// span's end becomes the new point, mapped back to world coordinates.
				Line2d lx = new Line2d(line.EndPoint.To2d(), new Vector2d(0, 1));
				Fission(lx, b);
				if (ss.Count > 0)
				{
					a(ss[0].EndPoint);
				}
			}

			return true;
		}


		public void Draw(Geometry g)
		{
			// Outlines with exactly 3 or 8 edges are not drawn.
			if (Lines.Length == 3 || Lines.Length == 8)
				return;
			foreach (var l in Lines)
			{
				g.DrawLine(NTrans(l.StartPoint), NTrans(l.EndPoint));
			}
		}

	}


}
