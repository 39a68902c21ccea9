/*
 * Holds an ordered list of vertices, a width and a closed flag. Each vertex carries a bulge that
 * bends the segment from it to the next vertex, and the closed flag decides whether a
 * last-to-first segment exists. Constructors and AddPoint fill the list. Drawing, grips,
 * transforms, offsetting, exploding and nearest-point queries all read that same list, and editing
 * methods write vertices back by index. Grip data carries the vertex index, so moving a grip
 * depends on the numbering made when grips are listed. Writing and reading a file share one field
 * order, so the two must change together.
 */
using System;
using System.Collections.Generic;
using Grand;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Snow;

namespace Snow
{
    /// <summary>
    /// 多段线
    /// </summary>
    [Obsolete("改用 AcPolyline2D")]
    public class DbPolyline : Entity, IPolyline2D
    {
        /// <summary>
        /// Entry i holds the vertex and the bulge of the segment from i to i+1; when closed, the
        /// last entry's bulge applies to the segment back to vertex 0.
        /// </summary>
        List<PolyPoint> _pts;
        /// <summary>
        /// Constructors store the width as given, including 0 or negative values; only the Width
        /// and LineWidth setters clamp it.
        /// </summary>
        double w;
        bool cols;
        [MethodImpl(MethodImplOptions.NoInlining)] public DbPolyline(IList<PolyPoint> ps, double w, bool cols)
        {
            _pts = new List<PolyPoint>(ps);
            this.w = w;
            this.cols = cols;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public DbPolyline(double[] ps, double w, bool cols) 
        {
            _pts = new List<PolyPoint>();
            // Reads the array as flat X,Y pairs: {0,0, 10,0, 10,5} gives three vertices. A
            // trailing odd value is ignored, because i only lands on the index of each Y.
            for (int i = 1; i < ps.Length; i += 2)
            {
                Point2d pt = new Point2d(ps[i-1], ps[i]);
                this.AddPoint(pt);
            }
            this.w = w;
            this.cols = cols;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public DbPolyline(IList<Point2d> ps, double w, bool cols)
        {
            this._pts = new List<PolyPoint>();
            this.w = w;
            this.cols = cols;
            for (int i = 0; i < ps.Count; i++)
            {
                Point2d pt = ps[i];
                this.AddPoint(pt);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public DbPolyline() 
        {
            this._pts = new List<PolyPoint>();
            this.w = 0;
            this.cols = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void AddPoint(PolyPoint pt) { _pts.Add(pt); }
        [MethodImpl(MethodImplOptions.NoInlining)] public void AddPoint(Point2d pt)
        { PolyPoint p = new PolyPoint(pt); _pts.Add(p); }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void Draw(Geometry e)
        {
            e.DrawPolyline(this._pts, w, cols);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void GetGripPoints(List<Grip> grips)
        {
            if (this._pts == null || this._pts.Count == 0) return;
            for (int i = 0; i < this._pts.Count; i++)
            {
                Point3d p = this._pts[i].To3d();
                grips.Add(new Grip(this, p, i));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            // Data is the vertex index given to the grip in GetGripPoints. Only X and Y are
            // replaced, so the vertex keeps its bulge.
            int i = (int)g.Data;
            PolyPoint p = this._pts[i];
            Point2d p2 = p.Point() + offset;
            p.X = p2.X; p.Y = p2.Y;
            this._pts[i] = p;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void WriteFiele(SnowFile f)
        {
            // Field order after the base data: width, closed flag, vertex count, then point and
            // bulge for each vertex; ReadFiele reads back in exactly this order.
            base.WriteFiele(f);
            f.WriteDouble(this.w);
            f.WriteBool(this.cols);
            if (_pts == null || _pts.Count == 0) f.WriteInt32(0);
            else
            {
                f.WriteInt32(_pts.Count);
                foreach (PolyPoint pt in _pts)
                {
                    Point2d p = pt.Point();
                    f.WritePoint2d(p);
                    f.WriteDouble(pt.Bulge);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            this.w = f.ReadDouble();
            this.cols = f.ReadBool();
            int x = f.ReadInt32();
            // The list is always rebuilt, so earlier vertices are dropped. A count of 0 leaves an
            // empty list, not null.
            this._pts = new List<PolyPoint>();
            if (x != 0)
            {
                for (int i = 0; i < x; i++)
                {
                    Point2d pt = f.ReadPoint2d();
                    PolyPoint p = new PolyPoint(pt);
                    p.Bulge = f.ReadDouble();
                    this._pts.Add(p);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void Transform(Matrax3d m)
        {
            for (int i = 0; i < _pts.Count; i++)
            {
                PolyPoint ckp = this._pts[i];
                Point2d ptt = ckp.Point().Transform(m);
                ckp.X = ptt.X;
                ckp.Y = ptt.Y;
                if (m.IsMirror()) ckp.Bulge = -ckp.Bulge;
                this._pts[i] = ckp;
            }
            // A mirror turns each bulge's sign, and the width is scaled by the matrix zoom.
            w *= m.Zoom();
        }
        /// <summary>
        /// Turns each segment into a line or an arc that carries this entity's layer and color. It
        /// returns false only when there are fewer than two vertices, and true otherwise, even if
        /// no entity was added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public override bool Explode(List<Entity> es)
        {
            if (this._pts.Count < 2) return false;
            PolyPoint ps, pe;
            ps = default(PolyPoint); pe = default(PolyPoint);
            ps = _pts[0];
            // Letting i reach Count adds the closing step, which is taken only when the polyline
            // is closed; an open polyline breaks out at that point.
            for (int i = 1; i <= _pts.Count; i++)
            {
                if (i == _pts.Count)
                {
                    if (cols)
                        pe = _pts[0];
                    else break;
                }
                else pe = _pts[i];
                // A segment whose ends differ by at most 1 in both X and Y is skipped, but ps
                // still advances. With (0,0), (0.5,0), (10,0), only a line from (0.5,0) to (10,0)
                // is produced.
                if (Math.Abs(ps.X - pe.X) > 1 || Math.Abs(ps.Y - pe.Y) > 1)
                {
                    // A bulge up to 0.00873 in magnitude counts as straight and gives a line. A
                    // larger one gives an arc built from the start vertex's bulge.
                    if (Math.Abs(ps.Bulge) > 0.00873)
                    {
                        Point2d psd = pe.Point();
                        Entity arc = DbArc.Creator(ps.Point(), psd, ps.Bulge);
                        arc.Layer = this.Layer;
                        arc.Color = this.Color;
                        es.Add(arc);
                    }
                    else
                    {
                        Point2d pep = pe.Point(); Point3d e = pep.To3d();
                        es.Add(new DbLine(ps.Point().To3d(), e) { Layer = this.Layer, Color = this.Color });
                    }
                }
                ps = pe;
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public DbPolyline[] Offset(double v)
        {
            // Only vertex positions go into the polygon, so bulges are dropped. Each result
            // becomes a closed polyline of width 1, and null is returned when the offset yields
            // nothing.
            Polygon p = new Polygon();
            for(int i=0;i<this._pts.Count;i++)
            {
                Point2d ph = this._pts[i].Point();
                p.AddPoint(ph);
            }
            PolygonList pl = p.Offset(v);
            if (pl == null || pl.Count == 0) return null;
            DbPolyline[] dps = new DbPolyline[pl.Count];
            for (int i = 0; i < pl.Count; i++)
                dps[i] = new DbPolyline(pl[i].ToArray(),1,true);
            return dps;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public PolyPoint GetVertex(int i) 
        { return _pts[i]; }
        [MethodImpl(MethodImplOptions.NoInlining)] public void SetVertex(int i, PolyPoint pt) 
        { _pts[i] = pt; }
        public Point2d this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Out-of-range indices wrap around, so this[-1] is the last vertex. GetVertex and
                // SetVertex do not wrap.
                this.WrapIndex(ref i);
                PolyPoint ph = this._pts[i];
                return ph.Point();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.WrapIndex(ref i);
                PolyPoint ph = this._pts[i];
                ph.X = value.X; ph.Y = value.Y;
                this._pts[i] = ph;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] private void WrapIndex(ref int index)
        {
            // Adds or subtracts Count until the index lies in 0..Count-1: with 4 vertices, -1
            // becomes 3 and 9 becomes 1. On an empty list the index is left unchanged, and the
            // list access that follows fails.
            if (Count == 0) return;
            while (index < 0) index += Count;
            while (index >= Count) index -= Count;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void AddVertex(PolyPoint pt, int i) { _pts.Insert(i, pt); }
        [MethodImpl(MethodImplOptions.NoInlining)] public void AddVertex(PolyPoint pt) { _pts.Add(pt); }
        /// <summary>
        /// 反方向
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Reversal()
        {
            // A bulge belongs to the segment leaving its vertex. After the order is reversed, old
            // segment i-1→i runs from vertex i, so vertex i takes that bulge negated, and vertex 0
            // takes the negated last bulge for the closing segment. This needs at least one
            // vertex.
            double f = this._pts[this._pts.Count - 1].Bulge;
            PolyPoint p = new PolyPoint();
            for(int i=this._pts.Count-1;i>0;i--)
            {
                p = this._pts[i];
                p.Bulge = -this._pts[i - 1].Bulge;
                this._pts[i] = p;
            }
            p = this._pts[0];
            p.Bulge = -f;
            this._pts[0] = p;
            this._pts.Reverse();
        }
        /// <summary>
        /// 共线化简
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void Collinear()
        {
            // Walks backward from the second-last vertex to vertex 1, so a removal does not shift
            // indices still to be checked. A vertex is removed when both adjoining segments are
            // straight and their unit directions have a dot product above 0.9998. The first and
            // last vertices are never removed.
            for (int i = this._pts.Count - 2; i > 0; i--)
            {
                if (this._pts[i].Bulge == 0 && this._pts[i - 1].Bulge == 0)
                {
                    PolyPoint pt = this._pts[i];   Point2d v0 = pt.Point();
                    PolyPoint pt1 = this._pts[i + 1]; Vector2d v01 = (pt1.Point() - v0).Normal();
                    PolyPoint pt2 = this._pts[i - 1]; Point2d v02 = pt2.Point();
                    Vector2d v03 = (this._pts[i].Point() - v02).Normal();
                    if (v01 * v03 > 0.9998) this._pts.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Returns the point on the polyline nearest to pt and sets k to the index of that segment.
        /// The closing segment is tried only when closed. If there are no segments to try, it
        /// returns the default point and leaves k unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public Point2d Lately(Point2d pt, ref int k)
        {
            double dist = 0.0;
            Point2d r = default(Point2d);
            int len = this.cols ? this._pts.Count : this._pts.Count - 1;
            for (int i = 0; i < len; i++)
            {
                PolyPoint p1 = this._pts[i];
                PolyPoint p2 = i == this._pts.Count - 1 ? this._pts[0] : this._pts[i + 1];
                Point2d pr = default(Point2d);
                if (p1.Bulge == 0)
                {
                    Point2d v2 = p2.Point();
                    Point2d v1 = p1.Point();
                    SegmentLine2d sl = new SegmentLine2d(v1, v2);
                    pr = sl.DistLatelyPoint(pt);
                }
                else
                {
                    Point2d v2 = p2.Point();
                    object a = Arc2d.CreatorArc(p1.Point(), v2, p1.Bulge);
                    // If no arc can be built from the two points and the bulge, the straight chord
                    // is used instead.
                    if (a != null) pr = ((Arc2d)a).DistLatelyPoint(pt);
                    else
                    {
                        Point2d end = p2.Point();
                        Point2d start = p1.Point();
                        SegmentLine2d sl = new SegmentLine2d(start, end);
                        pr = sl.DistLatelyPoint(pt);
                    }
                }
                double d1 = (pr - pt).LengthSqrd();
                // i == 0 seeds the best result, because dist starts at 0 and a later squared
                // distance could otherwise never beat it.
                if (i == 0 || d1 < dist)
                {
                    dist = d1;
                    r = pr;
                    k = i;
                }
            }
            return r;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public Point2d Lately(Point2d pt)
        { int k = 0; return Lately(pt, ref k); }
        [MethodImpl(MethodImplOptions.NoInlining)] public Point2d[] GetPoints()
        {
            // An empty polyline gives null rather than an empty array.
            if (this._pts.Count == 0) return null;
            Point2d[] ps = new Point2d[this._pts.Count];
            for (int i = 0; i < this._pts.Count; i++)
            {
                Point2d p = this._pts[i].To2d();
                ps[i] = p;
            }
            return ps;
        }
        [DisplayName("顶点数量")]
        [Category("多段线")]
        public int Count { [MethodImpl(MethodImplOptions.NoInlining)]get { return this._pts.Count; } }
        [Browsable(false)]
        public int PointCount { [MethodImpl(MethodImplOptions.NoInlining)]get { return this._pts.Count; } }
        [MethodImpl(MethodImplOptions.NoInlining)] public Point2d Point(int i){
            return this._pts[i].To2d(); }
        [MethodImpl(MethodImplOptions.NoInlining)] public PolyPoint P_Point(int i) { 
            return this._pts[i]; }
        [MethodImpl(MethodImplOptions.NoInlining)] public void SetPoint(int i, Point2d pt)
        {
            PolyPoint p = this._pts[i];
            p.X = pt.X; p.Y = pt.Y;
            this._pts[i] = p;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void RemoveAt(int i) { this._pts.RemoveAt(i); }
        [MethodImpl(MethodImplOptions.NoInlining)] public SegmentLine2d Line(int i)
        {
            // The last index yields the last-to-first segment whether or not the polyline is
            // closed; bulges are ignored.
            if (i == this._pts.Count - 1)
            {
                PolyPoint pt = this._pts[0];
                Point2d p1 = pt.To2d();
                PolyPoint ph = this._pts[this._pts.Count - 1];
                Point2d p2 = ph.To2d();
                return new SegmentLine2d(p2, p1);
            }
            else
            {
                PolyPoint pt = this._pts[i + 1];
                Point2d p1 = pt.To2d();
                Point2d p2 = this._pts[i].To2d();
                return new SegmentLine2d(p2, p1);
            }
        }
        [DisplayName("闭合")]
        [Category("多段线")]
        public Boolean Colsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return this.cols; }
            [MethodImpl(MethodImplOptions.NoInlining)]set { this.cols = value; }
        }
        [Browsable(false)]
        public double LineWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return w; }
            // Keeps the magnitude and raises anything below 1 to 1: -3 gives 3, and 0.2 gives 1.
            // Width below uses the same rule.
            [MethodImpl(MethodImplOptions.NoInlining)]set { w = 1 > Math.Abs(value) ? 1 : Math.Abs(value); }
        }
        [DisplayName("线宽")]
        [Entity(Matching = true)]
        [Category("多段线")]
        public double Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return w; }
            [MethodImpl(MethodImplOptions.NoInlining)]set { w = 1 > Math.Abs(value) ? 1 : Math.Abs(value); }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void SetTudu(int i, double v) {
            // Out-of-range indices are silently ignored here, while SetBulge wraps them.
            if (i >= 0 && i < _pts.Count) {
                PolyPoint p1 = this._pts[i];
                p1.Bulge = v; this._pts[i] = p1; 
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetBulge(int index) { this.WrapIndex(ref index); return this._pts[index].Bulge; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBulge(int index, double value) {
            this.WrapIndex(ref index);
            PolyPoint ph = this._pts[index]; ph.Bulge = value; this._pts[index] = ph;
        }
    }
}
