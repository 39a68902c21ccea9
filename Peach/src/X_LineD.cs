using System;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Peach
{
    /// <summary>
    /// A 2D segment from (X1,Y1) to (X2,Y2) with points as double[] {x, y}. A value type: copies are
    /// independent, and a default one is the zero segment at the origin.
    /// </summary>
    public struct X_LineD
    {
        public double X1;
        public double Y1;
        public double X2;
        public double Y2;

        public X_LineD(double x1, double y1, double x2, double y2)
        {
            X1 = x1; Y1 = y1; X2 = x2; Y2 = y2;
        }
        public X_LineD(Line line) : this(line.StartPoint.X, line.StartPoint.Y, line.EndPoint.X, line.EndPoint.Y) { }
        public X_LineD(Point3d p1, Point3d p2) : this(p1.X, p1.Y, p2.X, p2.Y) { }
        public X_LineD(Point2d p1, Point3d p2) : this(p1.X, p1.Y, p2.X, p2.Y) { }
        public X_LineD(Point3d p1, double[] p2) : this(p1.X, p1.Y, p2[0], p2[1]) { }
        public X_LineD(double[] p1, double[] p2) : this(p1[0], p1[1], p2[0], p2[1]) { }

        public double[] SPoint => new double[] { X1, Y1 };
        public double[] EPoint => new double[] { X2, Y2 };
        public double[] Middle => new double[] { (X1 + X2) / 2, (Y1 + Y2) / 2 };
        public double Length => Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2));
        public Line Line => new Line(new Point3d(X1, Y1, 0), new Point3d(X2, Y2, 0));

        /// <summary>Angle of start to end from the X axis, 0 to 2π.</summary>
        public double GetAngle()
        {
            double a = Math.Atan2(Y2 - Y1, X2 - X1);
            return a < 0 ? a + 2 * Math.PI : a;
        }

        /// <summary>
        /// The text direction: start to end, turned round when it points left or straight down;
        /// num becomes -1 when turned.
        /// </summary>
        public Vector3d GetVec(ref int num)
        {
            Vector3d v = new Vector3d(X2 - X1, Y2 - Y1, 0);
            num = 1;
            if (v.X < 0 || (v.X == 0 && v.Y <= 0))
            {
                v = new Vector3d(-v.X, -v.Y, 0);
                num = -1;
            }
            return v;
        }

        /// <summary>Moves the start back by s and the end on by e, along the segment.</summary>
        public void Extension(double s, double e)
        {
            double a = GetAngle();
            X1 -= s * Math.Cos(a); Y1 -= s * Math.Sin(a);
            X2 += e * Math.Cos(a); Y2 += e * Math.Sin(a);
        }

        /// <summary>This segment turned by angle about pt (a quarter turn when no angle is given).</summary>
        public X_LineD Rotation(Point3d pt, double angle = Math.PI / 2)
        {
            return Rotation(new double[] { pt.X, pt.Y }, angle);
        }
        public X_LineD Rotation(double[] pt, double angle = Math.PI / 2)
        {
            double[] s = Geometry.Rotation(X1, Y1, pt, angle);
            double[] e = Geometry.Rotation(X2, Y2, pt, angle);
            return new X_LineD(s, e);
        }

        /// <summary>Turns the segment a quarter turn clockwise about its start, in place.</summary>
        public void RotationS()
        {
            this = Rotation(SPoint, -Math.PI / 2);
        }

        /// <summary>Side of the line pt lies on: sign of (pt - P1) × (P2 - P1).</summary>
        public int CrossProduct(Point3d pt)
        {
            double r = (pt.X - X1) * (Y2 - Y1) - (pt.Y - Y1) * (X2 - X1);
            return r < 0 ? -1 : r > 0 ? 1 : 0;
        }

        /// <summary>Foot of the perpendicular from pt on the (unbounded) line.</summary>
        public double[] RecentlyPt(double[] pt)
        {
            double dx = X2 - X1, dy = Y2 - Y1;
            double l2 = dx * dx + dy * dy;
            if (l2 == 0) return SPoint;
            double t = ((pt[0] - X1) * dx + (pt[1] - Y1) * dy) / l2;
            return new double[] { X1 + t * dx, Y1 + t * dy };
        }
        public Point3d RecentlyPt(Point3d pt)
        {
            double[] r = RecentlyPt(new double[] { pt.X, pt.Y });
            return new Point3d(r[0], r[1], 0);
        }

        /// <summary>Whether pt lies within the segment's box (1 unit of slack).</summary>
        public bool Contains(Point3d pt)
        {
            return pt.X >= Math.Min(X1, X2) - 1 && pt.X <= Math.Max(X1, X2) + 1 && pt.Y >= Math.Min(Y1, Y2) - 1 && pt.Y <= Math.Max(Y1, Y2) + 1;
        }

        /// <summary>Crossing point of the two unbounded lines.</summary>
        public double[] IntersectPt(X_LineD line)
        {
            double dx1 = X2 - X1, dy1 = Y2 - Y1, dx2 = line.X2 - line.X1, dy2 = line.Y2 - line.Y1;
            double d = dx1 * dy2 - dy1 * dx2;
            double t = ((line.X1 - X1) * dy2 - (line.Y1 - Y1) * dx2) / d;
            return new double[] { X1 + t * dx1, Y1 + t * dy1 };
        }
    }

    /// <summary>A float segment for the wall editor's screen geometry.</summary>
    [Serializable]
    public class X_LineF
    {
        public float X1, Y1, X2, Y2;
        public X_LineF(float x1, float y1, float x2, float y2) { X1 = x1; Y1 = y1; X2 = x2; Y2 = y2; }
        public X_LineF(PointF p1, PointF p2) : this(p1.X, p1.Y, p2.X, p2.Y) { }

        public double Angle => new X_LineD(X1, Y1, X2, Y2).GetAngle();
        public PointF Middle => new PointF((X1 + X2) / 2, (Y1 + Y2) / 2);
        public double GetLength() => new X_LineD(X1, Y1, X2, Y2).Length;
        public int CrossProduct(PointF pt) => new X_LineD(X1, Y1, X2, Y2).CrossProduct(new Point3d(pt.X, pt.Y, 0));
        public PointF RecentlyPt(PointF pt)
        {
            double[] r = new X_LineD(X1, Y1, X2, Y2).RecentlyPt(new double[] { pt.X, pt.Y });
            return new PointF((float)r[0], (float)r[1]);
        }

        /// <summary>Whether the segment touches the rectangle: an end inside it or a crossing with one of its sides.</summary>
        public bool isIntersect(RectangleF rect)
        {
            if (rect.Contains(X1, Y1) || rect.Contains(X2, Y2)) return true;
            PointF[] c = { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
            for (int i = 0; i < 4; i++)
            {
                X_LineF side = new X_LineF(c[i], c[(i + 1) % 4]);
                if (CrossProduct(side.Start) * CrossProduct(side.End) < 0 && side.CrossProduct(Start) * side.CrossProduct(End) < 0) return true;
            }
            return false;
        }
        private PointF Start => new PointF(X1, Y1);
        private PointF End => new PointF(X2, Y2);
    }

    public static class Geometry
    {
        /// <summary>(x, y) turned by angle about center.</summary>
        public static double[] Rotation(double x, double y, double[] center, double angle)
        {
            double dx = x - center[0], dy = y - center[1];
            return new double[] { center[0] + dx * Math.Cos(angle) - dy * Math.Sin(angle), center[1] + dx * Math.Sin(angle) + dy * Math.Cos(angle) };
        }
        public static Point3d Rotation(Point3d p, Point3d center, double angle)
        {
            double[] r = Rotation(p.X, p.Y, new double[] { center.X, center.Y }, angle);
            return new Point3d(r[0], r[1], p.Z);
        }
    }
}
