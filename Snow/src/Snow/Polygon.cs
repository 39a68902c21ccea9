/*
 * Keeps a polygon as a list of points together with a running bounding box. Area, point
 * containment, offsetting, cleanup and boolean operations are handed to PolygonClipper and
 * PolygonOffsetter, and each result ring is wrapped back in a new Polygon inside a PolygonList.
 * The box is seeded by the first point and widened by each later point that goes through the
 * constructor, AddPoint or SetAt; Bound and Intersect read it, and points added with the inherited
 * List methods are not tracked. Two nested ring types back the static helpers: Vertex rings drive
 * collinear-point removal and recursive ear triangulation, and EdgeNode rings drive Lonely, which
 * cuts a polygon apart where two of its edges run back over each other.
 */
using System;
using System.Collections.Generic;
using Grand;
using System.Runtime.CompilerServices;

namespace Snow
{
    public class Polygon : List<Point2d>
    {
        /// <summary>
        /// Bounding box of the tracked points; the default constructor leaves it at zero, so an
        /// empty polygon's Bound is the zero box until AddPoint sees a first point.
        /// </summary>
        private double minx;
        private double miny;
        private double maxx;
        private double maxy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Polygon(IList<Point2d> ps)
        {
            // The first point seeds all four extents, and ps must hold at least one point because
            // ps[0] is read unconditionally.
            maxx = ps[0].X;
            minx = maxx;
            maxy = ps[0].Y;
            miny = maxy;
            Add(ps[0]);
            for (int i = 1; i < ps.Count; i++)
            {
                pMinmax((ps[i]));
                Add(ps[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Polygon()
        {
            miny = 0.0;
            maxx = 0.0;
            minx = 0.0;
            maxy = 0.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPoint(Point2d pt)
        {
            // The first point seeds the box instead of being merged into it, so the zeros from the
            // default constructor do not stretch the box toward the origin.
            if (Count == 0)
            {
                maxx = pt.X;
                minx = maxx;
                maxy = pt.Y;
                miny = maxy;
            }
            else
                pMinmax(pt);
            Add(pt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d At(int index)
        {
            // Wraps the index by whole turns so that indices address the ring cyclically: with 5
            // points, -1 gives 4 and 7 gives 2.
            while (index < 0)
                index += Count;
            while (index >= Count)
                index -= Count;
            return (this[index]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAt(int index, Point2d value)
        {
            while (index < 0)
                index += Count;
            while (index >= Count)
                index -= Count;
            this[index] = value;
            // The box is only widened by the new value and is not recomputed, so the replaced
            // point's extent stays in it.
            pMinmax((value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Lists the count, the area and the coordinates of each point; an empty polygon prints
            // only the type name.
            string ret = "Snow.Polygon";
            if (Count == 0)
                return (ret);
            ret += ("[size]:" + Count);
            ret += ("[area]:" + Area());
            for (int i = 0; i < Count; i++)
            {
                Point2d vt0 = (this[i]);
                Point2d vt1 = (this[i]);
                ret += ("pt" + i + "." + "x" + vt1.X + "." + "y" + vt0.Y);
            }
            return (ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Area()
        {
            // Fewer than three points enclose no area, so 0 is returned without calling the
            // clipper.
            if (Count < 3)
                return 0.0;
            return PolygonClipper.Calculate2dPolygonArea(this);
        }

        // 矫正
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolygonList Correction()
        {
            // Runs Regulation with 2.0 and then Correction under the even-odd rule, and wraps each
            // resulting ring. The result is null, never an empty list, for fewer than three points
            // or when either step yields nothing.
            if (Count < 3)
                return null;
            var ps = PolygonClipper.Regulation(this, 2.0);
            if (ps == null || ps.Count < 1)
                return (null);
            var ptSets = PolygonClipper.Correction(ps, PolyFillType.EvenOdd);
            if (ptSets == null || ptSets.Count < 1)
                return (null);
            PolygonList ret = new PolygonList();
            for (int i = 0; i < ptSets.Count; i++)
                ret.Add(new Polygon(ptSets[i]));
            return (ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PolygonList operator -(Polygon a, Polygon b)
        {
            // Each operator passes an integer that gTool casts to ClipType: minus uses 2, plus 1,
            // & 0 and | 3.
            return (a.gTool(2, b));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PolygonList operator +(Polygon a, Polygon b)
        {
            return (a.gTool(1, b));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PolygonList operator &(Polygon a, Polygon b)
        {
            return (a.gTool(0, b));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PolygonList operator |(Polygon a, Polygon b)
        {
            return (a.gTool(3, b));
        }

        // 点是否在多边形内
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PointInPolygon(Point2d pt)
        {
            // Fewer than two points return 0 without calling the clipper; otherwise the clipper's
            // integer result is returned unchanged.
            if (Count < 2)
                return (0);
            return (PolygonClipper.Calculate2dPointInPolygon(pt, this));
        }

        public Bound2d Bound {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { 
                Point2d vt0 = new Point2d(minx, miny);
                Point2d vt1 = new Point2d(maxx, maxy);
                Bound2d bd = new Bound2d(vt0, vt1);
                return (bd);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Intersect(Polygon b)
        {
            // Only the two bounding boxes are compared, so 1 means Bound2d.Intersect reports the
            // boxes meeting, not that the shapes themselves do.
            Bound2d bb = b.Bound;
            Bound2d ba = Bound;
            bool ret = ba.Intersect((bb));
            if (!ret)
                return (0);
            return (1);
        }

        // 偏移
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolygonList Offset(double v)
        {
            // The offsetter gets fixed parameters 2.0 and 0.25 and loads this polygon as a closed
            // ring with mitred joins. v is the offset distance, and null is returned when no ring
            // results.
            PolygonOffsetter wl = new PolygonOffsetter(2.0, 0.25);
            //  计算
            wl.LoadData(this, JoinType.Miter, EndType.ClosedPolygon);

            List<List<Point2d>> newObj = new List<List<Point2d>>();
            wl.Offset(ref newObj, v);
            int cnt = newObj.Count;
            if (cnt == 0)
                return null;
            PolygonList ret = new PolygonList();
            for (int i = 0; i < cnt; i++)
                ret.Add(new Polygon(newObj[i]));
            return (ret);
        }

        //  多边形布尔
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PolygonList gTool(int type, Polygon other)
        {
            // This polygon is added with the flag true and other with false, and the ClipType is
            // executed with the non-zero fill rule on both. Each output ring becomes a Polygon,
            // and an empty result gives null.
            PolygonClipper gb = new PolygonClipper(0);

            gb.DoPerfetion(this, true);
            gb.DoPerfetion(other, false);

            List<List<Point2d>> newObj = new List<List<Point2d>>();
            gb.Execute((ClipType)type, newObj, PolyFillType.NonZero, PolyFillType.NonZero);

            if (newObj.Count == 0)
                return null;
            PolygonList ret = new PolygonList();
            for (int i = 0; i < newObj.Count; i++)
                ret.Add(new Polygon(newObj[i]));
            return ret;
        }

        // 按值设置最大边界
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void pMinmax(Point2d pt)
        {
            // Each extent only moves outward to include pt.
            minx = minx < pt.X ? minx : pt.X;
            maxx = maxx > pt.X ? maxx : pt.X;
            miny = miny < pt.Y ? miny : pt.Y;
            maxy = maxy > pt.Y ? maxy : pt.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2d[] Correction(IList<Point2d> pts, double dist, double slopes)
        {
            if (pts == null)
                return null;

            //  去除多余重复的线
            int n = pts.Count - 1;
            // Trailing points within dist of the first point are dropped as a repeated closing
            // point, then trailing points within dist of their predecessor are dropped. For
            // (0,0),(5,0),(5,5),(0,5),(0,0) n ends at 3.
            for (; n > 0; n--)
            {
                Point2d p = pts[n];
                if (p.Equals(pts[0], dist))
                    continue;
                break;
            }
            while (n > 0)
            {
                if (pts[n].Equals(pts[n - 1], dist))
                {
                    n--;
                    continue;
                }
                break;
            }
            // With n below 2, fewer than three points remain and no polygon is possible.
            if (n < 2)
                return null;

            List<Vertex> vt = new List<Vertex>(n + 1);
            for (int i = 0; i <= n; i++)
                vt.Add(new Vertex(pts[i]));
            // Vertices 0..n are linked into a closed doubly linked ring; Link takes next before
            // prev.
            vt[0].Link(vt[1], vt[n]);
            vt[n].Link(vt[0], vt[n - 1]);
            for (int i = n - 1; i > 0; i--)
                vt[i].Link(vt[i + 1], vt[i - 1]);

            // st is kept on a vertex that is still in the ring, for the output walk. n0 marks
            // where the walk stood after the last removal, so the loop ends only after a full lap
            // with no removal.
            Vertex st = vt[0];
            Vertex p0 = st;
            Vertex n0 = p0;
            while (true)
            {
                // A vertex within dist of its successor is removed and the check repeats at the
                // successor; a ring shrunk to one vertex stops the loop.
                if (p0.Point.Equals(p0.Next.Point, dist))
                {
                    if (p0 == p0.Next)
                        break;
                    if (p0 == st)
                        st = p0.Next;
                    p0 = p0.Remove();
                    n0 = p0;
                    continue;
                }
                if (p0.Prev == p0.Next)
                    break;
                // When Point2d.SlopesEquals matches the vertex with its neighbours within slopes,
                // the vertex is removed. The walk then steps back one vertex, because that
                // vertex's neighbours just changed and must be tested again.
                if (Point2d.SlopesEquals(p0.Prev.Point, p0.Point, p0.Next.Point, slopes))
                {
                    if (p0 == st)
                        st = p0.Next;
                    p0 = p0.Remove();
                    p0 = p0.Prev;
                    n0 = p0;
                    continue;
                }
                p0 = p0.Next;
                if (p0 == n0)
                    break;
            }
            // A ring of one or two vertices is no polygon, so null is returned.
            if (p0.Prev == p0.Next)
                return null;
            // Output starts at st and follows Next once round the surviving ring.
            List<Point2d> lis = new List<Point2d>(pts.Count);
            p0 = st;
            do
            {
                lis.Add(p0.Point);
                p0 = p0.Next;
            } while (p0 != st);
            return (lis.ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] TriangleDiv(IList<Point2d> pts)
        {
            // Returns indices into pts, three per triangle, by ear clipping a ring of Vertex nodes
            // that carry each point's original index; null comes back for fewer than three points.
            if (pts == null || pts.Count < 3)
                return null;
            // 数据点
            List<int> datas = new List<int>();

            List<Vertex> points = new List<Vertex>(pts.Count);
            for (int i = 0; i < pts.Count; i++)
                points.Add(new Vertex(pts[i], i));

            // The ring is closed by linking the first and last vertices before the inner ones are
            // linked.
            points[0].Link(points[1], points[pts.Count - 1]);
            points[pts.Count - 1].Link(points[0], points[pts.Count - 2]);
            for (int j = pts.Count - 2; j >= 1; j--)
                points[j].Link(points[j + 1], points[j - 1]);
            // 划分
            Divide(datas, points[0]);
            return (datas.ToArray());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static private void Divide(List<int> datas, Vertex start)
        {
            // A ring with 3 vertices, where Next.Next and Prev coincide, is output as a single
            // triangle.
            if (start.Next.Next == start.Prev)
            {
                datas.Add(start.Index);
                datas.Add(start.Next.Index);
                datas.Add(start.Prev.Index);
                return;
            }

            // The lowest vertex, with the smallest X breaking ties, is the ear candidate. No ring
            // point lies below it, so for a simple ring its corner is convex.
            Vertex ptMin = start.FindLowest();
            Vertex other = ptMin.FindInnerVertex();
            // When no other vertex lies inside the triangle the candidate forms with its
            // neighbours, that triangle is an ear. It is emitted, its tip is removed, and
            // triangulation continues on the smaller ring.
            if (other == null)
            {
                // 三角划分出来
                datas.Add(ptMin.Index);
                datas.Add(ptMin.Next.Index);
                datas.Add(ptMin.Prev.Index);
                // 切割
                ptMin = ptMin.Remove();
                Divide(datas, ptMin);
                return;
            }

            // Otherwise the ring is split along the diagonal from ptMin to the vertex inside that
            // triangle farthest from the line between its neighbours. The links of the first half
            // are temporarily rewired and then restored to build the second half, so the order of
            // the relinks matters.
            Vertex ptPreFir = ptMin.Prev;
            // The first half never changes ptPreFir.Next or pstSastFir.Prev, so afterwards they
            // still point at ptMin and other. The two saved nodes are therefore enough to close
            // the second ring ptMin, other, pstSastFir and on round to ptPreFir.
            Vertex pstSastFir = other.Next;
            ptMin.Prev = other;
            other.Next = ptMin;
            Divide(datas, ptMin);
            ptMin.Prev = ptPreFir;
            ptMin.Next = other;
            other.Prev = ptMin;
            other.Next = pstSastFir;
            Divide(datas, ptMin);
        }
        /// <summary>
        /// Node of a circular doubly linked ring. Index is the point's position in the caller's
        /// list when it is given, and 0 otherwise.
        /// </summary>
        private class Vertex
        {
            public Point2d Point;
            public Vertex Prev;
            public Vertex Next;
            public int Index;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Vertex(Point2d point, int index = 0)
            {
                Point = point;
                Prev = null;
                Next = null;
                Index = index;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Vertex(Point2d point, Vertex prev, Vertex next)
            {
                Point = point;
                Prev = prev;
                Next = next;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Link(Vertex next, Vertex prev)
            {
                Next = next;
                Prev = prev;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public double GetX()
            {
                return (Point.X);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public double GetY()
            {
                return (Point.Y);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Vertex Remove()
            {
                // Unlinks this vertex and returns its successor; only Prev is cleared, so Next
                // still points into the ring.
                Prev.Next = Next;
                Next.Prev = Prev;
                Prev = null;
                return (Next);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Vertex FindLowest()
            {
                // Walks once round the ring, keeping the smallest Y and, on equal Y, the smallest
                // X. Because the comparisons are strict, the first of two exact duplicates met is
                // kept.
                Vertex t0 = Next;
                Vertex vt = this;
                while (t0 != this)
                {
                    if (t0.GetY() < vt.GetY() || t0.GetY() == vt.GetY() && t0.GetX() < vt.GetX())
                        vt = t0;
                    t0 = t0.Next;
                }
                return vt;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static bool InTriangle(Point2d a, Point2d b, Point2d c, Point2d d)
            {
                // d counts as inside when it lies left of or on each directed edge a-b, b-c and
                // c-a, so only a counterclockwise a, b, c can enclose it, and points on an edge
                // are included.
                if (Cross(a, b, d) < 0)
                    return (false);
                if (Cross(b, c, d) < 0)
                    return (false);
                if (Cross(c, a, d) < 0)
                    return (false);
                return (true);
            }

            private static double Cross(Point2d o, Point2d p, Point2d q)
            {
                // Cross product of o-p and o-q, positive when q lies left of the direction from o
                // to p; for example o (0,0), p (1,0) and q (0,1) give 1.
                return ((p.X - o.X) * (q.Y - o.Y) - (p.Y - o.Y) * (q.X - o.X));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Vertex FindInnerVertex()
            {
                Vertex vt = null;
                // The candidates are all ring vertices except this one and its two neighbours.
                Vertex t0 = Next.Next;
                while (t0 != Prev)
                {
                    if (InTriangle(this.Point, this.Next.Point, Prev.Point, t0.Point))
                    {
                        if (vt == null)
                            vt = t0;
                        else
                        {
                            // The one farthest from the line Prev-Next is kept: no edge crosses
                            // the diagonal to it, while one can cross the diagonal to the nearest.
                            Vector2d a = Next.Point - Prev.Point;
                            if (Math.Abs(a % (t0.Point - Prev.Point)) > Math.Abs(a % (vt.Point - Prev.Point)))
                                vt = t0;
                        }
                    }
                    t0 = t0.Next;
                }
                return (vt);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolygonList Lonely()
        {
            //  先建立初始连接
            var st = new EdgeNode(this[0]);
            var p0 = st;
            for (int i = 1; i < Count; i++)
                p0 = p0.Connect(new EdgeNode(this[i]));
            p0.Connect(st);
            //  分解
            PolygonList ret = new PolygonList();
            Split(ret, st, p0);
            return (ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Split(PolygonList lis, EdgeNode start, EdgeNode end)
        {
            // end only serves to detect a ring that has already collapsed onto its start.
            if (start == end)
                return;

            var st = start;
            do
            {
                // Each edge st is compared with every other edge of the ring. At the first
                // overlapping pair the ring is cut in two and each part is split recursively.
                EdgeNode n = st.Next;
                for (; n != st; n = n.Next)
                {
                    if (st.Overlaps(n))
                    {
                        // Cutting drops both overlapping edges: st is joined to the node after n
                        // to form one ring, and n to the node after st to form the other. p0 is
                        // read here, before st.Connect rewires st.Next.
                        EdgeNode t0 = n.Next, t1 = st;
                        EdgeNode p0 = st.Next, p1 = n;
                        if (t0 != t1)
                        {
                            Vector2d t = t1.Point - t0.Point;
                            // If the new joining edge would be at most 2 long (squared length 4),
                            // the target moves one node further so that no tiny stub edge is
                            // created.
                            if (t.LengthSqrd() <= 2 * 2)
                                t0 = t0.Next;
                            t1.Connect(t0);
                            Split(lis, t1, t0);
                        }
                        if (p0 != p1)
                        {
                            Vector2d t = p1.Point - p0.Point;
                            if (t.LengthSqrd() <= 2 * 2)
                                p0 = p0.Next;
                            p1.Connect(p0);
                            Split(lis, p1, p0);
                        }
                        return;
                    }
                }
                // The scan stops after testing the edge that closes back to start.
                if (start.Prev == st)
                    break;
                st = st.Next;
            } while (true);
            // 完成一个
            var imp = new List<Point2d>();
            st = start;
            do
            {
                imp.Add(st.Point);
                st = st.Next;
            } while (st != start);
            // A ring with no overlapping edges is final. With more than two points it goes through
            // Correction with tolerance 1 for both distance and slope, and it is kept only if more
            // than two points survive.
            if (imp.Count > 2)
            {
                var ps = Correction(imp, 1, 1);
                if (ps != null && ps.Length > 2)
                    lis.Add(new Polygon(ps));
            }
        }

        /// <summary>
        /// Ring node for the edge from Point to Next.Point. Connect sets Direction from Normal() of
        /// that vector, and sets Length to Direction times the vector, the far end's position along
        /// Direction.
        /// </summary>
        class EdgeNode
        {
            public Point2d Point;
            public EdgeNode Prev;
            public EdgeNode Next;
            public Vector2d Direction;
            public double Length;
            [MethodImpl(MethodImplOptions.NoInlining)]
            public EdgeNode(Point2d point)
            {
                Point = point;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EdgeNode Connect(EdgeNode next)
            {
                next.Prev = this;
                Next = next;
                Direction = (next.Point - this.Point).Normal();
                Length = Direction * (next.Point - this.Point);
                return (next);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Overlaps(EdgeNode other)
            {
                // 相对则有结果
                if (Direction * (other.Direction) >= -0.9999)
                    return (false);
                // 同线 垂直的距离2
                if (Math.Abs(Direction.Rotate90() * (other.Point - this.Point)) >= 2)
                    return (false);
                // 投影 --->
                double n1 = Direction * (other.Next.Point - this.Point);
                // Because other runs backwards, n0 is its start and n1 its end along this edge.
                // With Direction (1,0), Length 10 and other running from (8,1) to (3,1): the
                // offset is 1, n0 is 8, n1 is 3, and the shared length min(10,8) - max(0,3) = 5
                // exceeds 2, giving true.
                double n0 = Direction * (other.Point - this.Point);
                if (n1 >= this.Length || n0 <= 0)
                    return (false);
                return (Math.Min(this.Length, n0) - Math.Max(0, n1) > 2);
            }
        }
    }
}
