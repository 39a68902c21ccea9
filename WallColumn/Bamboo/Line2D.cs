using System;
using System.Collections.Generic;
using System.Linq;

namespace Bamboo
{
    /// <summary>
    /// 平面线段
    /// </summary>
    public class Line2D
    {
        public Point2D StartPoint;
        public Point2D EndPoint;
        public Line2D() { }
        public Line2D(Point2D s, Point2D e) { StartPoint = s; EndPoint = e; }
        public Line2D(double x1, double y1, double x2, double y2) { StartPoint = new Point2D(x1, y1); EndPoint = new Point2D(x2, y2); }
        public double X1 { get { return StartPoint.X; } }
        public double Y1 { get { return StartPoint.Y; } }
        public double X2 { get { return EndPoint.X; } }
        public double Y2 { get { return EndPoint.Y; } }
        public double Length { get { return StartPoint | EndPoint; } }
        /// <summary>方向角（弧度）</summary>
        public double Angle { get { return Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X); } }
        public Point2D Center { get { return new Point2D((X1 + X2) / 2, (Y1 + Y2) / 2); } }

        /// <summary>{sin, cos} 方向</summary>
        public double[] SinCos()
        {
            double l = Length;
            // A zero-length segment takes the +X direction, so Offset and the extension methods
            // still give finite points.
            if (l == 0) return new double[] { 0, 1 };
            return new double[] { (Y2 - Y1) / l, (X2 - X1) / l };
        }
        /// <summary>向右侧（Position 为 -1 的一侧）平移 d</summary>
        public Line2D Offset(double d)
        {
            double[] sc = SinCos();
            // (sin, -cos) is the direction turned 90° clockwise. For (0,0)-(10,0) with d 2, v is
            // (0,-2) and the line moves to y = -2, where Position gives -1.
            Point2D v = new Point2D(sc[0] * d, -sc[1] * d);
            // v converts to a vector with Z 0, so the endpoints keep their Z.
            return new Line2D(StartPoint + v, EndPoint + v);
        }
        /// <summary>起点向外延长 d 的点</summary>
        public Point2D YanSpt(double d)
        {
            double[] sc = SinCos();
            // Steps backwards along the direction: (0,0)-(10,0) with d 2 gives (-2,0).
            return new Point2D(X1 - sc[1] * d, Y1 - sc[0] * d);
        }
        /// <summary>终点向外延长 d 的点</summary>
        public Point2D YanEpt(double d)
        {
            double[] sc = SinCos();
            return new Point2D(X2 + sc[1] * d, Y2 + sc[0] * d);
        }
        /// <summary>点在线左侧 1，右侧 -1，线上 0</summary>
        public int Position(Point2D p)
        {
            double c = (X2 - X1) * (p.Y - Y1) - (Y2 - Y1) * (p.X - X1);
            // The tolerance applies to the raw cross product, which grows with segment length, so
            // it is not a fixed distance.
            if (Math.Abs(c) < 1e-9) return 0;
            return c > 0 ? 1 : -1;
        }
        /// <summary>p 到所在直线的垂足</summary>
        public Point2D RecentlyPt(Point2D p)
        {
            double dx = X2 - X1, dy = Y2 - Y1, l2 = dx * dx + dy * dy;
            if (l2 == 0) return StartPoint;
            // t is not clamped, so the foot can lie beyond either end; Distance clamps instead.
            double t = ((p.X - X1) * dx + (p.Y - Y1) * dy) / l2;
            return new Point2D(X1 + t * dx, Y1 + t * dy);
        }
        /// <summary>两直线交点（平行时返回起点）</summary>
        public Point2D IntersectPt(Line2D l)
        {
            double d = (X2 - X1) * (l.Y2 - l.Y1) - (Y2 - Y1) * (l.X2 - l.X1);
            // Parallel or coincident lines return StartPoint, which looks the same as a real hit
            // at the start.
            if (Math.Abs(d) < 1e-12) return StartPoint;
            // Intersects the infinite lines; a t outside [0,1] falls off this segment.
            double t = ((l.X1 - X1) * (l.Y2 - l.Y1) - (l.Y1 - Y1) * (l.X2 - l.X1)) / d;
            return new Point2D(X1 + t * (X2 - X1), Y1 + t * (Y2 - Y1));
        }
        /// <summary>两线段关系：0 不相交，1 平行，2 相交（见 Cherry.InterType）</summary>
        public int Intersect(Line2D l)
        {
            // Parallelism is tested first, with a 1e-6 degree tolerance, so collinear overlapping
            // segments give 1, not 2.
            if (Parallel(l, 1e-6)) return 1;
            return Crosses(l) ? 2 : 0;
        }
        internal bool Crosses(Line2D l)
        {
            double d1 = Cross(l.StartPoint), d2 = Cross(l.EndPoint), d3 = l.Cross(StartPoint), d4 = l.Cross(EndPoint);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            // The touching cases use an exact zero, so a near-touch caught by rounding counts as a
            // miss. An end on the other line counts only inside that segment's bounding box.
            return (d1 == 0 && OnSeg(l.StartPoint)) || (d2 == 0 && OnSeg(l.EndPoint)) || (d3 == 0 && l.OnSeg(StartPoint)) || (d4 == 0 && l.OnSeg(EndPoint));
        }
        /// <summary>点到线段的距离不超过 d</summary>
        public bool Intersect(Point2D p, double d) { return Distance(p) <= d; }
        /// <summary>点在线段范围内（投影落在两端之间，容差 d）</summary>
        public bool Contains(Point2D p, double d)
        {
            double l = Length;
            if (l == 0) return (p | StartPoint) <= d;
            // Dividing by l, not l², makes t a distance along the line, so d is measured in
            // drawing units. For (0,0)-(10,0), p (11,5) and d 1, t is 11, which passes; the
            // perpendicular offset is ignored.
            double t = ((p.X - X1) * (X2 - X1) + (p.Y - Y1) * (Y2 - Y1)) / l;
            return t >= -d && t <= l + d;
        }
        /// <summary>直线方程 Ax+By+C=0 的系数</summary>
        public double A { get { return Y2 - Y1; } }
        public double B { get { return X1 - X2; } }
        public VECTOR2D Vector { get { return new VECTOR2D(X2 - X1, Y2 - Y1); } }
        public Point2D MidPoint { get { return Center; } }
        /// <summary>长度的平方</summary>
        public double Length2 { get { return StartPoint & EndPoint; } }
        /// <summary>向两侧各平移 d 的两条线</summary>
        public Line2D[] Offset2L(double d) { return new[] { Offset(d), Offset(-d) }; }
        public static Line2D operator +(Line2D l, Point2D p) { return new Line2D(l.StartPoint + p, l.EndPoint + p); }
        double Cross(Point2D p) { return (X2 - X1) * (p.Y - Y1) - (Y2 - Y1) * (p.X - X1); }
        bool OnSeg(Point2D p) { return p.X >= Math.Min(X1, X2) && p.X <= Math.Max(X1, X2) && p.Y >= Math.Min(Y1, Y2) && p.Y <= Math.Max(Y1, Y2); }
        /// <summary>是否平行（角度容差，单位：度）</summary>
        public bool Parallel(Line2D l, double tol = 0.5)
        {
            // The difference is folded into [0,180) so that opposite directions count as parallel.
            // 0° against 179.8° gives a = 179.8 and 180 - a = 0.2, which is under 0.5.
            double a = Math.Abs(Angle - l.Angle) * 180 / Math.PI % 180;
            return a < tol || 180 - a < tol;
        }
        /// <summary>点到线段的距离</summary>
        public double Distance(Point2D p)
        {
            double dx = X2 - X1, dy = Y2 - Y1, l2 = dx * dx + dy * dy;
            // Clamping to [0,1] measures to the nearest end beyond the segment. Zero length
            // measures to the start.
            double t = l2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - X1) * dx + (p.Y - Y1) * dy) / l2));
            return p | new Point2D(X1 + t * dx, Y1 + t * dy);
        }
        public Line2D Rotation(Point2D o, double angle) { return new Line2D(StartPoint.Rotation(o, angle), EndPoint.Rotation(o, angle)); }
        public Line2D Rotation(Point2D o, double sin, double cos) { return new Line2D(StartPoint.Rotation(o, sin, cos), EndPoint.Rotation(o, sin, cos)); }
        public override string ToString() { return StartPoint + "," + EndPoint; }
    }

    /// <summary>
    /// 平面矩形范围
    /// </summary>
    public class Box2D
    {
        public double X1, Y1, X2, Y2;
        public Box2D() { }
        public Box2D(double x1, double y1, double x2, double y2)
        {
            // Only this constructor orders the corners; the default constructor and the public
            // fields do not enforce X1 ≤ X2 or Y1 ≤ Y2.
            X1 = Math.Min(x1, x2); X2 = Math.Max(x1, x2); Y1 = Math.Min(y1, y2); Y2 = Math.Max(y1, y2);
        }
        public Box2D(Point2D a, Point2D b) : this(a.X, a.Y, b.X, b.Y) { }
        public double Width { get { return X2 - X1; } }
        public double Height { get { return Y2 - Y1; } }
        public Point2D Center { get { return new Point2D((X1 + X2) / 2, (Y1 + Y2) / 2); } }
        /// <summary>
        /// A zero-size box at the origin also counts as empty, and ShowAll skips it.
        /// </summary>
        public bool IsEmpty { get { return X1 == 0 && X2 == 0 && Y1 == 0 && Y2 == 0; } }
        public bool Contains(Point2D p) { return p.X >= X1 && p.X <= X2 && p.Y >= Y1 && p.Y <= Y2; }
        public bool Contains(Box2D b) { return b != null && b.X1 >= X1 && b.X2 <= X2 && b.Y1 >= Y1 && b.Y2 <= Y2; }
        public bool Intersection(Point2D p) { return Contains(p); }
        /// <summary>
        /// Touching edges count as intersecting.
        /// </summary>
        public bool Intersection(Box2D b) { return b != null && !(b.X1 > X2 || b.X2 < X1 || b.Y1 > Y2 || b.Y2 < Y1); }
        public bool Intersection(Line2D l)
        {
            // One end inside is enough; otherwise the line must cross one of the four edges.
            if (Contains(l.StartPoint) || Contains(l.EndPoint)) return true;
            Point2D a = new Point2D(X1, Y1), b = new Point2D(X2, Y1), c = new Point2D(X2, Y2), d = new Point2D(X1, Y2);
            return l.Crosses(new Line2D(a, b)) || l.Crosses(new Line2D(b, c)) || l.Crosses(new Line2D(c, d)) || l.Crosses(new Line2D(d, a));
        }
        /// <summary>两范围合并</summary>
        public static Box2D operator +(Box2D a, Box2D b)
        {
            // null acts as the identity, which lets ShowAll start its union from null.
            if (a == null) return b; if (b == null) return a;
            return new Box2D(Math.Min(a.X1, b.X1), Math.Min(a.Y1, b.Y1), Math.Max(a.X2, b.X2), Math.Max(a.Y2, b.Y2));
        }
        public static Box2D operator -(Box2D a, Point2D p) { return a == null ? null : new Box2D(a.X1 - p.X, a.Y1 - p.Y, a.X2 - p.X, a.Y2 - p.Y); }
        public static Box2D operator +(Box2D a, Point2D p) { return a == null ? null : new Box2D(a.X1 + p.X, a.Y1 + p.Y, a.X2 + p.X, a.Y2 + p.Y); }
        public override string ToString() { return X1 + "," + Y1 + "," + X2 + "," + Y2; }
    }
}
