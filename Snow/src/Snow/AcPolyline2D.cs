/*
 * Models a 2D polyline whose vertices each carry X, Y and a bulge, with editing, drawing, grips,
 * transforms, persistence and geometric queries. The vertex array pts is the shared state and may
 * be null; Count then reports zero, and several methods return early for an empty polyline.
 * WrapIndex, AddPoint and InsertPoint change vertices, Write/Read handle XML nodes, and
 * WriteFiele/ReadFiele handle a binary stream whose field order must match. Explode, Lately and
 * FindNearestSegment add the closing segment only when colsed is set, and two editor commands
 * build new polylines interactively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Grand;

namespace Snow
{
    public partial class AcPolyline2D : Entity, IPolyline2D, IXmlFileObject
    {
        PolyPoint[] pts;
        /// <summary>
        /// Raw stored width; the Width property clamps it on both read and write, while Write,
        /// WriteFiele and ReadFiele use this raw value directly.
        /// </summary>
        float radius;
        bool colsed;

        public AcPolyline2D()
        {
        }

        public AcPolyline2D(IList<Point2d> pts, double w = 1, bool cols = false)
        {
            // Each plain point becomes a vertex through the PolyPoint(Point2d) constructor; the
            // width passes through the Width setter, so it ends up within 1 to 100.
            this.pts = pts.Select(a => new PolyPoint(a)).ToArray();
            Width = w;
            colsed = cols;
        }

        public AcPolyline2D(IList<PolyPoint> pts, double w = 1, bool cols = false)
        {
            this.pts = pts.ToArray();
            Width = w;
            colsed = cols;
        }

        public void AddPoint(PolyPoint pt)
        {
            // A null or empty array is replaced by a one-element array instead of being resized.
            if (pts == null || pts.Length == 0)
            {
                pts = new PolyPoint[] { pt };
                return;
            }

            int len = pts.Length;
            // Grows the array by exactly one slot on every call, so adding n points this way
            // copies the array n times.
            Array.Resize(ref pts, len + 1);
            pts[len] = pt;
        }

        public void AddPoint(Point2d pt)
        {
            AddPoint(new PolyPoint(pt));
        }

        public void InsertPoint(PolyPoint pt, int i)
        {
            if (pts == null || pts.Length == 0)
            {
                pts = new PolyPoint[] { pt };
                return;
            }

            int len = pts.Length;
            // The index is clamped into 0..len rather than rejected; for example, with 3 points, i
            // = -2 inserts at the front and i = 7 appends at the end.
            if (i < 0)
                i = 0;
            if (i >= len)
                i = len;
            Array.Resize(ref pts, len + 1);
            // Shifts elements from the end down to i one place right, so the slot at i is free
            // without overwriting anything.
            for (int n = len; n > i; n--)
                pts[n] = pts[n - 1];
            pts[i] = pt;
        }

        public XmlWriteNode Write()
        {
            XmlWriteNode node = new XmlWriteNode("Snow.AcPolyline2D");
            node.Adds("Visible", Visible, "Color", Color, "Layer", Layer);
            // Stores the raw radius rather than the clamped Width, so a stored 0 stays 0 in the
            // node.
            node["Width"] = radius;
            node["Closed"] = colsed;
            if (pts != null)
                node["Points"] = Grand.Text.Join(";", pts);
            return node;
        }

        public void Read(XmlReadNode f)
        {
            Visible = f.Read<bool>("Visible", false);
            Color = f.Read<System.Drawing.Color>("Color", default(System.Drawing.Color));
            Layer = f.Read<string>("Layer", null);
            radius = f.Read<float>("Width", 0f);
            colsed = f.Read<bool>("Closed", false);
            List<PolyPoint> pps = new List<PolyPoint>();
            // Collects the vertices into pps; when none are read, pts becomes null rather than an
            // empty array, which Count treats as zero.
            f.Reads<PolyPoint>("Points", ',', 3, pps);
            this.pts = pps.Count > 0 ? pps.ToArray() : null;
        }

        public override void Draw(Geometry e)
        {
            if (Count == 0)
                return;
            e.DrawPolyline(pts, Width, colsed);
        }

        public override void GetGripPoints(List<Grip> grips)
        {
            if (Count == 0)
                return;

            // Each grip carries its vertex index as Data, which MoveGripPoints casts back to int
            // to find the vertex.
            for (int n = 0; n < Count; n++)
                grips.Add(new Grip(this[n].To3d(), n));
        }

        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            // Reads the vertex, shifts only X and Y by the offset and stores it back, so the bulge
            // of the moved vertex is kept.
            int index = (int)g.Data;
            PolyPoint p = pts[index];
            Point2d pt = p.Point() + offset;
            p.X = pt.X;
            p.Y = pt.Y;
            pts[index] = p;
        }

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // The binary layout is: base data, one zero byte, float width, bool closed, int count,
            // then, if count is non-zero, a bulge flag and the vertex doubles; ReadFiele reads in
            // this exact order.
            f.WriteByte(0);
            f.WriteFloat(radius);
            f.WriteBool(Colsed);
            if (Count == 0)
            {
                f.WriteInt32(0);
                return;
            }

            f.WriteInt32(Count);
            // Bulges are written only when at least one vertex has a non-zero bulge, so a
            // straight-only polyline stores 16 bytes per vertex instead of 24.
            bool uBulge = false;
            foreach (var v in pts)
            {
                if (v.Bulge != 0)
                {
                    uBulge = true;
                    break;
                }
            }

            f.WriteBool(uBulge);
            foreach (var v in pts)
            {
                f.WriteDouble(v.X);
                f.WriteDouble(v.Y);
                if (uBulge)
                    f.WriteDouble(v.Bulge);
            }
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            // Reads past the single byte that WriteFiele writes after the base data.
            f.ReadByte();
            radius = f.ReadFloat();
            colsed = f.ReadBool();
            int count = f.ReadInt32();
            if (count == 0)
            {
                pts = null;
                return;
            }

            this.pts = new PolyPoint[count];
            // With the flag false, no bulge values follow in the stream and every vertex gets
            // bulge 0.
            bool uBuble = f.ReadBool();
            for (int i = 0; i < count; i++)
            {
                double x = f.ReadDouble();
                double y = f.ReadDouble();
                double c = uBuble ? f.ReadDouble() : 0;
                this.pts[i] = new PolyPoint(x, y, c);
            }
        }

        public override void Transform(Matrax3d m)
        {
            int n;
            for (n = 0; n < Count; n++)
            {
                PolyPoint p = pts[n];
                Point2d pt = p.Point().Transform(m);
                p.X = pt.X;
                p.Y = pt.Y;
                // A mirror reverses the turning direction of each arc, so the bulge sign is
                // flipped to keep arcs bulging the same side geometrically.
                if (m.IsMirror()) p.Bulge = -p.Bulge;
                pts[n] = p;
            }

            // The scaled width passes through the Width setter, which clamps it to 1..100.
            double w = Width * m.Zoom();
            Width = w;
        }

        public override bool Explode(List<Entity> es)
        {
            if (Count < 2)
                return false;
            PolyPoint p1 = pts[0];
            PolyPoint p2;
            // The loop runs one step past the last vertex; that extra step yields the closing
            // segment back to pts[0] only when the polyline is closed.
            for (int i = 1; i <= Count; i++)
            {
                if (i == Count)
                {
                    if (!Colsed)
                        break;
                    p2 = pts[0];
                }
                else
                {
                    p2 = pts[i];
                }

                // Segments whose endpoints differ by at most 1 unit in both X and Y produce no
                // entity, but p1 still advances so the next segment starts at the skipped vertex.
                if (Math.Abs(p1.X - p2.X) > 1 || Math.Abs(p1.Y - p2.Y) > 1)
                {
                    // Bulges with magnitude up to 0.00873 are exploded as straight lines; larger
                    // ones become arcs carrying the polyline's layer and color.
                    if (Math.Abs(p1.Bulge) > 0.00873)
                    {
                        Point2d pt = p2.Point();
                        Entity e1 = DbArc.Creator(p1.Point(), pt, p1.Bulge);
                        e1.Layer = Layer;
                        e1.Color = Color;
                        es.Add(e1);
                    }
                    else
                    {
                        Entity e1 = new DbLine(p1.Point().To3d(), p2.Point().To3d()) { Layer = Layer, Color = Color };
                        es.Add(e1);
                    }
                }

                p1 = p2;
            }
            // Returns true once the polyline has at least two vertices, even if every segment was
            // too short to produce an entity.
            return true;
        }

        [DisplayName("顶点数量"), Category("多段线")]
        public int Count { get { if (pts != null) return pts.Length; return 0; } }
        [DisplayName("线宽"), Category("多段线"), EntityAttribute(Matching = true)]
        public double Width { get { return radius < 1 ? 1 : radius; } set { if (value < 1) value = 1; if (value > 100) value = 100; radius = (float)value; } }
        [Category("多段线"), DisplayName("闭合")]
        public bool Colsed { get { return colsed; } set { colsed = value; } }

        public Point2d this[int i]
        {
            get
            {
                // Out-of-range indices wrap around, so this[-1] is the last vertex.
                WrapIndex(ref i);
                return pts[i].Point();
            }
            set
            {
                WrapIndex(ref i);
                PolyPoint p = pts[i];
                p.X = value.X;
                p.Y = value.Y;
                pts[i] = p;
            }
        }

        public double GetBulge(int index)
        {
            WrapIndex(ref index);
            return pts[index].Bulge;
        }

        public void SetBulge(int index, double value)
        {
            WrapIndex(ref index);
            PolyPoint p = pts[index];
            p.Bulge = value;
            pts[index] = p;
        }

        /// <summary>
        /// Folds an index into 0..Count-1 by repeated adding or subtracting Count; for example,
        /// with Count 4, -1 becomes 3 and 5 becomes 1. With no points the index is left unchanged.
        /// </summary>
        void WrapIndex(ref int a)
        {
            if (Count == 0)
                return;
            while (a < 0)
                a += Count;
            while (a >= Count)
                a -= Count;
        }

        public void Collinear()
        {
            if (Count < 3)
                return;
            List<PolyPoint> l = this.pts.ToList();
            // Walks backward from the second-last vertex to index 1, so removing entry i does not
            // shift the entries still to be checked.
            for (int i = l.Count - 2; i > 0; i--)
            {
                // Only a vertex between two straight segments (its own bulge and the previous
                // vertex's bulge both zero) can be removed.
                if (l[i].Bulge == 0 && l[i - 1].Bulge == 0)
                {
                    Point2d p1 = l[i].Point();
                    Vector2d v1 = (l[i + 1].Point() - p1).Normal();
                    Point2d p2 = l[i - 1].Point();
                    Vector2d v2 = (l[i].Point() - p2).Normal();
                    // Unit directions of the incoming and outgoing segments with a dot product
                    // above 0.9998 point the same way, so the middle vertex adds nothing and is
                    // dropped; a reversal (dot near -1) is kept.
                    if (v1 * v2 > 0.9998)
                        l.RemoveAt(i);
                }
            }
            // The array is replaced only when at least one vertex was removed.
            if (Count == l.Count)
                return;
            pts = l.ToArray();
        }

        /// <summary>
        /// Returns the two vertices of the segment closest to pt; if no segment qualifies, both
        /// outputs stay pts[0].
        /// </summary>
        void FindNearestSegment(Point2d pt, out PolyPoint a, out PolyPoint b)
        {
            int k1 = 0;
            int k2 = Count - 1;
            a = pts[0];
            b = pts[0];
            double f = double.MaxValue;
            // Open polylines start at segment (0,1); closed ones start with k2 = Count-1 and k1 =
            // 0, so the closing segment is checked first.
            if (!colsed)
            {
                k1 = 1;
                k2 = 0;
            }

            for (; k1 < Count; k2 = k1++)
            {
                PolyPoint pp1 = pts[k2];
                PolyPoint pp2 = pts[k1];
                if (pp1.Bulge == 0)
                {
                    Vector2d v3 = (pp2 - pp1).Normal();
                    double L = v3 * (pp2 - pp1);
                    // D is the projection of pt onto the segment direction; a value before 0 or
                    // beyond the segment length L is replaced by the distance to the nearer
                    // endpoint, otherwise by the perpendicular distance.
                    double D = v3 * (pt - pp1.To2d());
                    if (D < 0)
                    {
                        D = (pt - pp1.To2d()).Length();
                    }
                    else if (D > L)
                    {
                        D = (pt - pp2.To2d()).Length();
                    }
                    else
                    {
                        D = (pp1.To2d() + v3 * D - pt).Length();
                    }

                    if (D < f)
                    {
                        f = D;
                        a = pp1;
                        b = pp2;
                    }
                }
                else
                {
                    var arc = Arc2d.CreatorArc(pp1.To2d(), pp2.To2d(), pp1.Bulge);
                    // When no arc can be built from the two vertices and the bulge, the segment is
                    // not considered at all.
                    if (arc.HasValue)
                    {
                        Point2d p = arc.Value.DistLatelyPoint(pt);
                        double L = (p - pt).Length();
                        if (L < f)
                        {
                            f = L;
                            a = pp1;
                            b = pp2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the closest point on any segment to pt, and k receives the start index of that
        /// segment; with fewer than two vertices on an open polyline, the default point is returned
        /// and k is left unchanged.
        /// </summary>
        public Point2d Lately(Point2d pt, ref int k)
        {
            double d = 0;
            Point2d p = new Point2d();
            int len = colsed ? Count : Count - 1;
            for (int i = 0; i < len; i++)
            {
                PolyPoint p1 = pts[i];
                // For a closed polyline, the last segment wraps to pts[0].
                PolyPoint p2 = i != Count - 1 ? pts[i + 1] : pts[0];
                Point2d npt = new Point2d();
                if (p1.Bulge == 0)
                {
                    Point2d ip1 = p2.Point();
                    Point2d ip2 = p1.Point();
                    SegmentLine2d sg = new SegmentLine2d(ip2, ip1);
                    npt = sg.DistLatelyPoint(pt);
                }
                else
                {
                    Point2d ip1 = p2.Point();
                    var obj = Arc2d.CreatorArc(p1.Point(), ip1, p1.Bulge);
                    // If no arc can be built from this bulge, the straight chord between the
                    // vertices is used instead.
                    if (obj != null)
                        npt = obj.Value.DistLatelyPoint(pt);
                    else
                    {
                        Point2d pp1 = p2.Point();
                        Point2d pp2 = p1.Point();
                        SegmentLine2d sg = new SegmentLine2d(pp2, pp1);
                        npt = sg.DistLatelyPoint(pt);
                    }
                }

                // Squared distances are enough for comparing, and the first segment always sets
                // the initial best.
                double ss = (npt - pt).LengthSqrd();
                if (i == 0 || ss < d)
                {
                    d = ss;
                    p = npt; k = i;
                }
            }

            return p;
        }

        public Point2d Lately(Point2d pt)
        {
            int i = 0;
            return Lately(pt, ref i);
        }

        /// <summary>
        /// Builds a copy offset by off toward the side of the nearest segment that p2 lies on; p1
        /// picks that segment. The result is made from plain points, so all its bulges are zero,
        /// and at least two vertices are required.
        /// </summary>
        public AcPolyline2D OffSet(Point2d p1, Point2d p2, double off)
        {
            PolyPoint pp1, pp2;
            FindNearestSegment(p1, out pp1, out pp2);
            // The sign of the % product of the segment direction and the vector from its start to
            // p2 chooses left (+1) or right (-1) of the segment.
            int offd = (pp2.To2d() - pp1.To2d()) % (p2 - pp1.To2d()) < 0 ? -1 : 1;
            if (pp1.Bulge != 0)
            {
                var arc = Arc2d.CreatorArc(pp1.To2d(), pp2.To2d(), pp1.Bulge);
                // For an arc, the side is corrected with the circle: with a positive bulge and
                // side -1, a p2 outside the radius flips the side, and with a negative bulge and
                // side +1, a p2 inside the radius flips it.
                if (pp1.Bulge > 0 && offd < 0)
                {
                    if ((p2 - arc.Value.Circle).Length() > arc.Value.Radius)
                    {
                        offd = -offd;
                    }
                }
                else if (pp1.Bulge < 0 && offd > 0)
                {
                    if ((p2 - arc.Value.Circle).Length() < arc.Value.Radius)
                    {
                        offd = -offd;
                    }
                }
            }

            off *= offd;
            List<Point2d> lpp = new List<Point2d>();
            Vector2d vn2 = (pts[1].To2d() - pts[0].To2d()).Normal(), vn1 = vn2;
            // Each offset point lies off * the segment direction rotated by 90 degrees away from
            // its vertex.
            lpp.Add(pts[0].To2d() + vn1.Rotate90() * off);
            for (int i = 1; i < Count - 1; i++)
            {
                var vn = (pts[i + 1].To2d() - pts[i].To2d()).Normal();
                // At a real corner the new vertex is where the two offset lines meet; for nearly
                // parallel segments (|dot| at or above 0.9998) the intersection is unstable, so
                // the vertex is simply shifted.
                if (Math.Abs(vn1 * vn) < 0.9998)
                {
                    Point2d np = (new Line2d(vn1, pts[i].To2d() + vn1.Rotate90() * off)).IntersectPoint(new Line2d(vn, pts[i].To2d() + vn.Rotate90() * off));
                    lpp.Add(np);
                }
                else
                {
                    lpp.Add(pts[i].To2d() + vn1.Rotate90() * off);
                }

                vn1 = vn;
            }

            lpp.Add(pts[Count - 1].To2d() + vn1.Rotate90() * off);
            // For a closed polyline, the first and last offset points are moved to where their
            // offset lines meet the offset closing segment.
            if (colsed)
            {
                var vn = (pts[0].To2d() - pts[Count - 1].To2d()).Normal();
                var pt1 = pts[0].To2d() + vn.Rotate90() * off;
                if (Math.Abs(vn2 * vn) < 0.9998)
                {
                    Point2d np = (new Line2d(vn2, lpp[0])).IntersectPoint(new Line2d(vn, pt1));
                    lpp[0] = np;
                }

                if (Math.Abs(vn1 * vn) < 0.9998)
                {
                    Point2d np = (new Line2d(vn1, lpp[lpp.Count - 1])).IntersectPoint(new Line2d(vn, pt1));
                    lpp[lpp.Count - 1] = np;
                }
            }

            return new AcPolyline2D(lpp, Width, Colsed) { Color = Color, Layer = Layer };
        }

        private partial class PolylinePreviewJig : DrawJig
        {
            internal PolyPoint[] previewPoints;
            internal PolylinePreviewJig(Point3d basePoint, PolyPoint[] points) : base(basePoint)
            {
                previewPoints = points;
            }
            public override void WorldDraw(Point3d pt, Geometry e)
            {
                e.SetColor(System.Drawing.Color.White);
                // The last array element is the rubber-band vertex and is overwritten with the
                // cursor point on each draw.
                previewPoints[previewPoints.Length - 1] = new PolyPoint(pt.To2d());
                e.DrawPolyline(previewPoints, 1, false);
            }
        }

        internal static void RunDrawPolyline(Editor edit)
        {
            PromptPointResult p1 = edit.GetPoint("输入起点: ");
            if (p1.Status != PromptStatus.OK)
                return;
            edit.StartRecord();
            Point3d ss1 = p1.Value;
            PolyPoint p12 = new PolyPoint(p1.Value.To2d());
            // The start point is added twice: the second copy is the moving placeholder that the
            // preview jig replaces with the cursor.
            List<PolyPoint> pp = new List<PolyPoint>() { p12, p12 };
            PromptPointResult p2 = null;
            while (true)
            {
                p2 = edit.GetPoint("下一点: ", new PolylinePreviewJig(ss1, pp.ToArray()));
                // Cancel ends the command without adding an entity; any other non-OK status
                // finishes input normally.
                if (p2.Status == PromptStatus.Cancel)
                {
                    edit.EndRecord();
                    return;
                }
                if (p2.Status != PromptStatus.OK)
                    break;
                ss1 = p2.Value;
                p12 = new PolyPoint(p2.Value.To2d());
                // An accepted point replaces the placeholder, and a fresh placeholder is appended;
                // for example, start A then click B gives [A, B, B].
                pp[pp.Count - 1] = p12;
                pp.Add(p12);
            }
            // More than two entries means at least two real points; the trailing placeholder is
            // dropped before the polyline is added, so [A, B, B] becomes [A, B].
            if (pp.Count > 2)
            {
                pp.RemoveAt(pp.Count - 1);
                edit.AddEntity(new AcPolyline2D(pp, 1, false), true);
            }
            edit.EndRecord();
        }

        internal static void RunRectangleCommand(Editor edit)//按对角线画矩形
        {
            PromptPointResult p1 = edit.GetPoint("输入起点: ");
            if (p1.Status != PromptStatus.OK)
                return;
            PromptPointResult p2 = edit.GetPoint("输入另一个角点: ", new Rectang2DJig(p1.Value.To2d(), System.Drawing.Color.White, 1));
            Grand.Point2d ot = p2.Value.To2d();
            if (p2.Status == PromptStatus.Keyword)//键盘输入
            {
                // Typed input such as "30,20" or "(30,20" is read as width and height; both are
                // truncated to whole numbers.
                if (Regex.IsMatch(p2.StringResult, @"^\(?(-?\d+(\.\d+)?),"))
                {
                    var re = Regex.Match(p2.StringResult, @"^\s*\(?(-?\d+(\.\d+)?),(-?\d+(\.\d+)?)");
                    int wi = (int)Grand.Text.Val(re.Groups[1].Value), hei = (int)Grand.Text.Val(re.Groups[3].Value);
                    // The typed sizes take their sign from where p2's point lies relative to the
                    // start point, so the corner follows the cursor side.
                    if (p2.Point.X < p1.Point.X) wi = -wi;
                    if (p2.Point.Y > p1.Point.Y) hei = -hei;
                    ot.X = p1.Value.X + wi; ot.Y = p1.Value.Y + hei;
                }
                else return;
            }
            else if (p2.Status != PromptStatus.OK)
                return;

            Bound2d bb = new Bound2d(p1.Value.To2d(), ot);
            // Rectangles that are 10 units or less in either width or height are discarded.
            if (bb.Width > 10 && bb.Height > 10)
            {
                // Corners run X1Y1, X2Y1, X2Y2, X1Y2 around the bounding box and are joined as a
                // closed polyline.
                Grand.Point2d[] pp = new Grand.Point2d[4];
                pp[0] = new Grand.Point2d(bb.X1, bb.Y1);
                pp[1] = new Grand.Point2d(bb.X2, bb.Y1);
                pp[2] = new Grand.Point2d(bb.X2, bb.Y2);
                pp[3] = new Grand.Point2d(bb.X1, bb.Y2);
                edit.StartRecord();
                edit.AddEntity(new AcPolyline2D(pp, 1, true), true);
                edit.EndRecord();
            }
        }
    }
}

namespace Support
{
    internal class TextHolder
    {
        public string Text;
    }
}
