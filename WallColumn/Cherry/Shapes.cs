using System;
using System.Collections.Generic;
using System.Linq;
using Bamboo;

namespace Cherry
{
    /// <summary>
    /// 多段线（下标可取负值或越界，按首尾循环）
    /// </summary>
    public class Polyline : Entity
    {
        public List<Point2D> Coordinates = new List<Point2D>();
        public bool Closed = false;
        public string Name = "";
        /// <summary>全局线宽</summary>
        public double Width = 0;
        public Polyline() { }
        public Polyline(params Point2D[] ps) { Coordinates = ps.ToList(); }
        public Polyline(IEnumerable<Point2D> ps) { Coordinates = ps.ToList(); }
        /// <summary>xy 交替的坐标</summary>
        public Polyline(double[] xy) { for (int i = 0; i + 1 < xy.Length; i += 2) Coordinates.Add(new Point2D(xy[i], xy[i + 1])); }
        public int Count { get { return Coordinates.Count; } }
        /// <summary>
        /// Maps any index into 0..n-1, so with 5 points -1 becomes 4 and 5 becomes 0. An empty list
        /// raises DivideByZeroException.
        /// </summary>
        int Wrap(int i) { int n = Coordinates.Count; return ((i % n) + n) % n; }
        public Point2D this[int i]
        {
            get { return Coordinates[Wrap(i)]; }
            set { Coordinates[Wrap(i)] = value; }
        }
        /// <summary>
        /// Last does not wrap and throws on an empty list.
        /// </summary>
        public Point2D Last { get { return Coordinates[Coordinates.Count - 1]; } set { Coordinates[Coordinates.Count - 1] = value; } }
        public void AddPoint(Point2D p) { Coordinates.Add(p); }
        public void Insert(int i, Point2D p) { Coordinates.Insert(i, p); }
        /// <summary>第 i 段（i 到 i+1）</summary>
        public Line2D Line(int i) { return new Line2D(this[i], this[i + 1]); }
        /// <summary>各段（闭合时含末段）</summary>
        public List<Line2D> Lines()
        {
            // Open, n points give n-1 segments; closed adds the segment from the last point back
            // to the first. Max keeps an empty polyline at zero segments.
            int n = Closed ? Count : Count - 1;
            return Enumerable.Range(0, Math.Max(n, 0)).Select(i => Line(i)).ToList();
        }
        /// <summary>整体平移后的折线偏移：各段向右平移 d，相邻段求交</summary>
        public Point2D[] Offset(double d)
        {
            List<Line2D> ls = Lines().Select(l => l.Offset(d)).ToList();
            List<Point2D> r = new List<Point2D>();
            if (ls.Count == 0) return r.ToArray();
            // There is one output point per vertex, so the result has Count points.
            for (int i = 0; i < Count; i++)
            {
                // An open end has only one neighbouring segment, so it takes that segment's offset
                // end.
                if (!Closed && i == 0) { r.Add(ls[0].StartPoint); continue; }
                if (!Closed && i == Count - 1) { r.Add(ls[ls.Count - 1].EndPoint); continue; }
                // Vertex i joins segment i-1 and segment i. On a closed polyline vertex 0 pairs
                // the last segment with the first.
                Line2D a = ls[(i - 1 + ls.Count) % ls.Count], b = ls[i % ls.Count];
                // Nearly parallel neighbours (tolerance 0.01) have no usable intersection, so the
                // next segment's start is used instead.
                r.Add(a.Parallel(b, 0.01) ? b.StartPoint : a.IntersectPt(b));
            }
            return r.ToArray();
        }
        public override void DrawShow(bool boo = true) { ZAN.DrawLineS(boo ? Color3ub.Red : Color, Coordinates, 0, Closed); }
        public override Box2D DBox()
        {
            if (Count == 0) return new Box2D();
            return new Box2D(Coordinates.Min(p => p.X), Coordinates.Min(p => p.Y), Coordinates.Max(p => p.X), Coordinates.Max(p => p.Y));
        }
        public override void Move(double x, double y, double z)
        {
            // This builds a new list, so a caller holding the old Coordinates list does not see
            // the move.
            Coordinates = Coordinates.Select(p => new Point2D(p.X + x, p.Y + y, p.Z + z)).ToList();
        }
        public override bool GridPick(Box2D e) { return Lines().Any(l => e.Intersection(l)); }
        public override bool Select(Box2D e) { return GridPick(e); }
        public override bool Intersect(Line2D L) { return Lines().Any(l => l.Intersect(L) == InterType.相交); }
        /// <summary>点在围成的区域内</summary>
        public override bool isAbove(Point2D p) { return Enumerable.Range(0, Count).Count(i => (this[i].Y > p.Y) != (this[i + 1].Y > p.Y) && p.X < this[i].X + (this[i + 1].X - this[i].X) * (p.Y - this[i].Y) / (this[i + 1].Y - this[i].Y)) % 2 == 1; }
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Only vertices are offered as end points, and the first one in list order wins.
            foreach (Point2D c in Coordinates) if (e.Intersection(c)) return new CatchEndPoint(c);
            return null;
        }
        /// <summary>保存为 XML 元素（Floor 读回）</summary>
        public override string ToString()
        {
            return string.Format("<Cherry.Polyline Points=\"{0}\" Width=\"{1}\" Closed=\"{2}\" Color=\"{3}\" Layer=\"{4}\" />",
                string.Join(",", Coordinates.Select(c => c.ToString())), Width, Closed, Color, ZAN.Xtxt(Layer));
        }
        public override Entity Copy()
        {
            // MemberwiseClone shares the point list, so a fresh list is made. Adding or removing
            // points on the copy leaves the original alone.
            Polyline p = (Polyline)MemberwiseClone();
            p.Coordinates = Coordinates.ToList();
            // The copy starts detached from any document.
            p.Document = null;
            return p;
        }
    }

    /// <summary>直线图元</summary>
    public class DBLine : Entity
    {
        public Point2D StartPoint;
        public Point2D EndPoint;
        public DBLine() { }
        public DBLine(Point2D s, Point2D e) { StartPoint = s; EndPoint = e; }
        public DBLine(double x1, double y1, double x2, double y2) { StartPoint = new Point2D(x1, y1); EndPoint = new Point2D(x2, y2); }
        public Line2D Line { get { return new Line2D(StartPoint, EndPoint); } }
        /// <summary>
        /// A null DBLine converts to a null Line2D instead of throwing.
        /// </summary>
        public static implicit operator Line2D(DBLine l) { return l == null ? null : l.Line; }
        /// <summary>保存为 XML 元素（Floor 读回为直线）</summary>
        public override string ToString()
        {
            // This uses the Line3D element name, the same form Line3D.ToString writes.
            return string.Format("<Cherry.Line3D FromPoint=\"{0}\" ToPoint=\"{1}\" Color=\"{2}\" Layer=\"{3}\" />", StartPoint, EndPoint, Color, ZAN.Xtxt(Layer));
        }
        public override void DrawShow(bool boo = true) { ZAN.DrawLine(boo ? Color3ub.Red : Color, StartPoint.X, StartPoint.Y, EndPoint.X, EndPoint.Y, LineStipple); }
        public override Box2D DBox() { return new Box2D(StartPoint, EndPoint); }
        public override void Move(double x, double y, double z) { var d = new Point2D(x, y, z); StartPoint += d; EndPoint += d; }
        public override bool GridPick(Box2D e) { return e.Intersection(Line); }
        public override bool Select(Box2D e) { return e.Intersection(Line); }
        public override bool Intersect(Line2D L) { return Line.Intersect(L) == InterType.相交; }
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            if (e.Intersection(StartPoint)) return new CatchEndPoint(StartPoint);
            if (e.Intersection(EndPoint)) return new CatchEndPoint(EndPoint);
            return null;
        }
        public override string LispText(double x, double y, string layer)
        {
            // Coordinates are shifted by x and y, and Z is always 0.
            return string.Format("(entmake (list '(0 . \"LINE\") '(8 . \"{0}\") '(10 {1} {2} 0) '(11 {3} {4} 0)))", layer, StartPoint.X + x, StartPoint.Y + y, EndPoint.X + x, EndPoint.Y + y);
        }
    }

    /// <summary>文字图元：Oblique 为文字方向（弧度），WidthFactor 为宽度系数</summary>
    public class DBText : Entity
    {
        public string TextString = "";
        public Point2D Position;
        public double Height = 100;
        public double Oblique = 0;
        public double WidthFactor = 1;
        public DBText() { }
        public DBText(string text, Point2D p, double h, double oblique = 0, double widthFactor = 1)
        { TextString = text; Position = p; Height = h; Oblique = oblique; WidthFactor = widthFactor; }
        /// <summary>
        /// Oblique is stored in radians and drawn in degrees. WidthFactor 1 is passed as 0.7, which
        /// DrawString scales back to 1 (0.7/0.7).
        /// </summary>
        public override void DrawShow(bool boo = true) { ZAN.DrawString(boo ? Color3ub.Red : Color, TextString, Position, Height, Oblique * 180 / Math.PI, WidthFactor * 0.7, 0); }
        /// <summary>保存为 XML 元素（Floor 读回；宽度系数记在 Align）</summary>
        public override string ToString()
        {
            return string.Format("<Cherry.DBText TextString=\"{0}\" InsertionPoint2D=\"{1}\" Height=\"{2}\" Oblique=\"{3}\" Align=\"{4}\" Color=\"{5}\" Layer=\"{6}\" />",
                ZAN.Xtxt(TextString), Position, Height, Oblique, WidthFactor, Color, ZAN.Xtxt(Layer));
        }
        public override Box2D DBox()
        {
            // For example, "AB" at height 100 with WidthFactor 1 is 2 × 70 × 0.7 = 98 wide.
            double w = SHX.GetWidth(TextString, Height, WidthFactor * 0.7);
            Point2D[] c = { new Point2D(0, 0), new Point2D(w, 0), new Point2D(w, Height), new Point2D(0, Height) };
            // Corners are turned about the origin by Oblique before moving to Position, so the box
            // bounds the rotated text.
            c = c.Select(p => p.Rotation(new Point2D(), Oblique) + Position).ToArray();
            return new Box2D(c.Min(p => p.X), c.Min(p => p.Y), c.Max(p => p.X), c.Max(p => p.Y));
        }
        public override void Move(double x, double y, double z) { Position += new Point2D(x, y, z); }
    }

    /// <summary>圆</summary>
    public class Circle : Entity
    {
        public Point2D Center;
        public double Radius;
        public Circle() { }
        public Circle(Point2D c, double r) { Center = c; Radius = r; }
        public override void DrawShow(bool boo = true) { ZAN.DrawArc(boo ? Color3ub.Red : Color, Center, Radius); }
        public override string ToString()
        {
            return string.Format("<Cherry.Circle Center=\"{0}\" Radius=\"{1}\" Color=\"{2}\" Layer=\"{3}\" />", Center, Radius, Color, ZAN.Xtxt(Layer));
        }
        public override Box2D DBox() { return new Box2D(Center.X - Radius, Center.Y - Radius, Center.X + Radius, Center.Y + Radius); }
        public override void Move(double x, double y, double z) { Center += new Point2D(x, y, z); }
    }

    /// <summary>圆弧（角度为弧度）</summary>
    public class Arc : Entity
    {
        public Point2D Center;
        public double Radius;
        public double StartAngle;
        public double EndAngle = Math.PI * 2;
        public Arc() { }
        public Arc(Point2D c, double r, double sa, double ea) { Center = c; Radius = r; StartAngle = sa; EndAngle = ea; }
        public override void DrawShow(bool boo = true) { ZAN.DrawArc(boo ? Color3ub.Red : Color, Center, Radius, StartAngle, EndAngle); }
        public override string ToString()
        {
            return string.Format("<Cherry.Arc Center=\"{0}\" Radius=\"{1}\" StartAngle=\"{2}\" EndAngle=\"{3}\" Color=\"{4}\" Layer=\"{5}\" />", Center, Radius, StartAngle, EndAngle, Color, ZAN.Xtxt(Layer));
        }
        /// <summary>
        /// The box covers the whole circle, so it contains the arc whatever its angles.
        /// </summary>
        public override Box2D DBox() { return new Box2D(Center.X - Radius, Center.Y - Radius, Center.X + Radius, Center.Y + Radius); }
        public override void Move(double x, double y, double z) { Center += new Point2D(x, y, z); }
    }

    /// <summary>空间直线</summary>
    public class Line3D : Entity
    {
        public Point3D StartPoint;
        public Point3D EndPoint;
        public Line3D() { }
        public Line3D(Point3D s, Point3D e) { StartPoint = s; EndPoint = e; }
        /// <summary>
        /// Drawn as its XY projection.
        /// </summary>
        public override void DrawShow(bool boo = true) { ZAN.DrawLineS3D(boo ? Color3ub.Red : Color, new List<Point3D> { StartPoint, EndPoint }); }
        public override string ToString()
        {
            // Z is dropped, so the element stores only the XY projection.
            return string.Format("<Cherry.Line3D FromPoint=\"{0}\" ToPoint=\"{1}\" Color=\"{2}\" Layer=\"{3}\" />", (Point2D)StartPoint, (Point2D)EndPoint, Color, ZAN.Xtxt(Layer));
        }
        public Line3D(double x1, double y1, double z1, double x2, double y2, double z2) { StartPoint = new Point3D(x1, y1, z1); EndPoint = new Point3D(x2, y2, z2); }
        public override Box2D DBox() { return new Box2D(StartPoint, EndPoint); }
        public override void Move(double x, double y, double z) { var d = new Point3D(x, y, z); StartPoint = StartPoint + d; EndPoint = EndPoint + d; }
    }

    /// <summary>矩形（框选时的橡皮框）</summary>
    public class Rectangular : Entity
    {
        public Point2D StartPoint;
        public Point2D EndPoint;
        public Rectangular() { }
        public Rectangular(Point2D s, Point2D e) { StartPoint = s; EndPoint = e; }
        public override void DrawShow(bool boo = true)
        {
            Box2D b = DBox();
            ZAN.DrawLineS(Color, new double[] { b.X1, b.Y1, b.X2, b.Y1, b.X2, b.Y2, b.X1, b.Y2 }, 0, true);
        }
        public override Box2D DBox() { return new Box2D(StartPoint, EndPoint); }
        public override void Move(double x, double y, double z) { var d = new Point2D(x, y, z); StartPoint += d; EndPoint += d; }
    }
}
