/*
 * Holds a list of polygons read as one region in which nesting alternates filled and empty, and
 * implements union and difference of two such lists. The nested Division class copies each polygon
 * into a ring of Edge objects, finds the points where edges of the two sets cross or touch, and
 * splits edges there, linking coincident points of the two sets through Spouse. Each edge is then
 * classified by whether its midpoint lies inside the other set, and the edges to keep are traced
 * into new polygons, switching between rings at the linked points. Difference reverses a copy of
 * the second set first and keeps those of its edges that lie inside the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grand
{
    /// <summary>
    /// 多边形列表
    /// </summary>
    public class Polygons
    {
        /// <summary>
        /// 多边形列表
        /// </summary>
        private List<Polygon> mList;

        /// <summary>
        /// 构造
        /// </summary>
        public Polygons()
        {
            mList = new List<Polygon>();
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get
            {
                if (mList != null)
                    return mList.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 访问其中的多边形
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public Polygon this[int i]
        {
            get
            {
                return mList[i];
            }
        }

        /// <summary>
        /// 添加一个多边形
        /// </summary>
        /// <param name="pol"></param>
        public void Add(Polygon pol)
        {
            // Null or degenerate polygons are ignored; the polygon is stored by reference, not
            // copied.
            if (pol != null && pol.Count > 2)
            {
                mList.Add(pol);
            }
        }
        /// <summary>
        /// 添加一组点
        /// </summary>
        /// <param name="pts"></param>
        public void Add(IList<Point2d> pts)
        {
            // Create removes duplicate and collinear points and returns null when fewer than three
            // remain, so such input adds nothing.
            var pol = Polygon.Create(pts);
            if (pol != null && pol.Count > 2)
                mList.Add(pol);
        }

        /// <summary>
        /// 改变点的顺序(顺序/逆序)
        /// </summary>
        public void Reverse()
        {
            if (mList == null)
                return;
            // Reverses each polygon in place, which also affects any caller holding those
            // polygons.
            foreach (var item in mList)
            {
                item.Reverse();
            }
        }
        /// <summary>
        /// 克隆副本
        /// </summary>
        /// <returns></returns>
        public Polygons Clone()
        {
            Polygons polss = new Polygons();
            // Deep copy: each polygon's point array is copied, so Difference can reverse the clone
            // without touching its input.
            polss.mList = new List<Polygon>(this.mList.Count);
            foreach (var pol in this.mList)
            {
                polss.mList.Add(pol.Clone());
            }
            return polss;
        }

        /// <summary>
        /// 判断点是否在多边形内
        /// </summary>
        /// <param name="pt">点</param>
        /// <returns>-1:在多边形的边上, 0:在多边形外,1:在多边形内</returns>
        public int PointInPolygon(Point2d pt)
        {
            // state toggles between 0 and 1 for each polygon containing pt, so a point inside an
            // outer polygon and also inside a polygon nested in it goes 0->1->0 and is reported as
            // outside.
            int state = 0;

            int rs = 0;
            for (int i = 0; i < this.Count; i++)
            {
                rs = this[i].PointInPolygon(pt);
                // A point on any one polygon's boundary counts as on the edge, whatever the other
                // polygons say.
                if (rs == -1)
                    return -1;
                else if (rs != 0)
                {
                    state = rs - state;
                }
            }
            if (state != 0)
                return 1;

            return 0;
        }

        /// <summary>
        /// 多边形布尔运算: 并集
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static Polygons operator +(Polygons p1, Polygons p2)
        {
            // Null or empty operands are accepted; Union then returns a copy of the other operand
            // or an empty list.
            return Division.Union(p1, p2);
        }
        /// <summary>
        /// 多边形布尔运算: 差集
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static Polygons operator -(Polygons p1, Polygons p2)
        {
            // Keeps the parts of p1 not covered by p2; a null or empty p2 yields a copy of p1.
            return Division.Difference(p1, p2);
        }


        #region 类实现

        /// <summary>
        /// 多边形点状态
        /// </summary>
        enum State
        {
            /// <summary>
            /// Unknown is the enum's default value, so new edges and points start unclassified;
            /// Extract reuses Inside as a visited marker on edges.
            /// </summary>
            Unknown,
            Inside,
            Outside,
            Edge
        }

        /// <summary>
        /// 多边形拓扑点
        /// </summary>
        class EPoint
        {
            public double X;
            public double Y;
            /// <summary>
            /// Set to Edge on points found on the other set's boundary; Intersec checks it so the
            /// same vertex is recorded only once.
            /// </summary>
            public State State;
            /// <summary>
            /// Edge of the other set whose start point coincides with this point; set only at
            /// meeting points, and Extract follows it to switch rings.
            /// </summary>
            public Edge Spouse;

            public EPoint(Point2d pt)
            {
                X = pt.X;
                Y = pt.Y;
            }

            public static explicit operator Point2d(EPoint p)
            {
                return new Point2d(p.X, p.Y);
            }

            public override string ToString()
            {
                return X + ", " + Y;
            }
        }

        /// <summary>
        /// 多边形拓扑边
        /// </summary>
        class Edge
        {
            public Edge Prev;                  // 前一个边
            public Edge Next;                  // 下一个边
            public EPoint Point;               // 起点
            /// <summary>
            /// Holds (Ep - Sp).Normal() of the edge as first built; split pieces copy it from the
            /// edge they came from instead of recomputing it.
            /// </summary>
            public Vector2d V;
            public Bound2d Bound;              // 边界
            /// <summary>
            /// Filled by SetEdgeState; Extract then sets it to Inside to mark the edge as already
            /// traced.
            /// </summary>
            public State State;                // 连接状态

            /// <summary>
            /// 构造
            /// </summary>
            public Edge()
            {
            }
            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="pt"></param>
            public Edge(Point2d pt)
            {
                // Each edge owns the point it starts at; its end point is the next edge's start
                // point.
                Point = new EPoint(pt);
            }

            /// <summary>
            /// 设置边关系
            /// </summary>
            public void SetNext(Edge next, bool js)
            {
                // Keeps the ring doubly linked; with js false the bound and V are left to the
                // caller, since a split piece must keep the original direction.
                Next = next;
                next.Prev = this;
                if (js)
                {
                    Bound = new Bound2d((Point2d)this.Point, (Point2d)this.Next.Point);
                    V = ((Point2d)Next.Point - (Point2d)Point).Normal();
                }
            }

            /// <summary>
            /// 起点
            /// </summary>
            public Point2d Sp
            {
                get
                {
                    return (Point2d)Point;
                }
            }
            /// <summary>
            /// 结束点
            /// </summary>
            public Point2d Ep
            {
                get
                {
                    return (Point2d)Next.Point;
                }
            }

            /// <summary>
            /// 获取或设置起点的状态
            /// </summary>
            public State StartState
            {
                get
                {
                    return this.Point.State;
                }
                set
                {
                    // Changes the shared point object, so the previous edge sees the same value as
                    // its EndState.
                    this.Point.State = value;
                }
            }

            /// <summary>
            /// 获取或设置终点的状态
            /// </summary>
            public State EndState
            {
                get
                {
                    // Reads the next edge's start point, since an edge stores no end point of its
                    // own.
                    return this.Next.Point.State;
                }
                set
                {
                    this.Next.Point.State = value;
                }
            }

            public override string ToString()
            {
                return Sp.ToString() + " -> " + Ep.ToString() + " |" + this.State;
            }
        }

        /// <summary>
        /// 多边形布尔运算: 并集和差集
        /// </summary>
        class Division
        {
            private Polygons polyA;      // 多边形集1
            private Polygons polyB;      // 多边形集2
            private List<Edge> edgesA;   // 边集1
            private List<Edge> edgesB;   // 边集2
            private Bound2d boundA;      // 边界
            private Bound2d boundB;      // 边界

            private Division(Polygons pa, Polygons pb)
            {
                edgesA = new List<Edge>();
                edgesB = new List<Edge>();
                // Add feeds every vertex of the set into these bounds, starting from
                // Bound2d.Infinity.
                boundA = Bound2d.Infinity;
                boundB = Bound2d.Infinity;

                this.polyA = pa;
                this.polyB = pb;
                for (int i = 0; i < polyA.Count; i++)
                    Add(edgesA, ref boundA, polyA[i]);
                for (int i = 0; i < polyB.Count; i++)
                    Add(edgesB, ref boundB, polyB[i]);
            }

            /// <summary>
            /// 添加多边形的边
            /// </summary>
            /// <param name="edges"></param>
            /// <param name="bound"></param>
            /// <param name="polygon"></param>
            private void Add(List<Edge> edges, ref Bound2d bound, Polygon polygon)
            {
                if (polygon.Count < 3)
                    return;

                // 第一个边
                Edge startEdge = new Edge(polygon[0]);
                // Builds a closed ring: each vertex becomes the start of one edge, and the last
                // edge links back to the first, with bound and V computed for each.
                edges.Add(startEdge);
                bound.Add(polygon[0]);
                var lastEdge = startEdge;

                // 添加从第2点开始的边
                for (int i = 1; i < polygon.Count; i++)
                {
                    Edge e = new Edge(polygon[i]);
                    bound.Add(polygon[i]);
                    lastEdge.SetNext(e, true);
                    edges.Add(e);
                    lastEdge = e;
                }

                // 链接第一点
                lastEdge.SetNext(startEdge, true);
            }

            /// <summary>
            /// 计算布尔运算结果
            /// </summary>
            private void Compute()
            {
                // No overlap of the two overall bounds means no edges can meet.
                if (!boundA.Intersect(boundB))
                    return;

                // 求交点
                int count = edgesB.Count;
                for (int i = 0; i < count; i++)
                {
                    Edge edgeB = this.edgesB[i];

                    // 求多边形1里每条边和这条边的交点
                    List<IntPoint> ipts = new List<IntPoint>();
                    // All intersections with this B edge are gathered before any split, since a
                    // split changes edgeB.Ep, which Intersec reads.
                    foreach (var edgeA in edgesA)
                    {
                        // 包围盒判断
                        if (edgeB.Bound.Intersect(edgeA.Bound))
                        {
                            var pt = Intersec(edgeA, edgeB);
                            if (pt != null) ipts.Add(pt);
                        }
                    }

                    // 按交点坐标值排序
                    ipts.Sort((a, b) => -a.D.CompareTo(b.D));

                    // 处理交点
                    foreach (var ipt in ipts)
                    {
                        CalcIntersect(ipt);
                    }
                }
            }

            /// <summary>
            /// 计算交点
            /// </summary>
            /// <param name="ipt"></param>
            private void CalcIntersect(IntPoint ipt)
            {
                Edge se, ee;

                // Codes: 0 is an edge's start, 1 its end and 2 a point inside the other edge; a
                // (0,0) record comes from a proper crossing and splits both edges at two new
                // coincident points linked as spouses.
                if (ipt.StateA == 0 && ipt.StateB == 0)
                {
                    se = new Edge(ipt.Pt);
                    ee = new Edge(ipt.Pt);
                    se.StartState = State.Edge;
                    ee.StartState = State.Edge;

                    se.Point.Spouse = ee;
                    ee.Point.Spouse = se;

                    // se takes over the rest of Ea and ee the rest of Eb; both keep the V of the
                    // edge they split.
                    se.SetNext(ipt.Ea.Next, false);
                    se.V = ipt.Ea.V;
                    // Only the A piece gets a bound, because later B edges may still test it,
                    // while ee is appended to edgesB beyond the count Compute iterates.
                    se.Bound = new Bound2d(se.Sp, se.Ep);
                    ee.SetNext(ipt.Eb.Next, false);
                    ee.V = ipt.Eb.V;

                    // Ea and Eb now end at the crossing point.
                    ipt.Ea.SetNext(se, false);
                    ipt.Eb.SetNext(ee, false);

                    edgesA.Add(se);
                    edgesB.Add(ee);
                }
                else if (ipt.StateA == 0)
                {
                    if (ipt.StateB == 0)
                    {
                        ipt.Ea.Point.Spouse = ipt.Eb;
                        ipt.Eb.Point.Spouse = ipt.Ea;
                    }
                    else if (ipt.StateB == 1)
                    {
                        ipt.Ea.Point.Spouse = ipt.Eb.Next;
                        ipt.Eb.Next.Point.Spouse = ipt.Ea;
                    }
                    else
                    {
                        // A's start vertex lies inside Eb: split Eb there and link the new B point
                        // with Ea's start.
                        se = new Edge(ipt.Ea.Sp);
                        se.SetNext(ipt.Eb.Next, false);
                        se.V = ipt.Eb.V;
                        ipt.Eb.SetNext(se, false);
                        se.StartState = State.Edge;
                        se.Point.Spouse = ipt.Ea;
                        ipt.Ea.Point.Spouse = se;

                        edgesB.Add(se);
                    }
                }
                else if (ipt.StateA == 1)
                {
                    if (ipt.StateB == 0)
                    {
                        ipt.Ea.Next.Point.Spouse = ipt.Eb;
                        ipt.Eb.Point.Spouse = ipt.Ea.Next;
                    }
                    else if (ipt.StateB == 1)
                    {
                        ipt.Ea.Next.Point.Spouse = ipt.Eb.Next;
                        ipt.Eb.Next.Point.Spouse = ipt.Ea.Next;
                    }
                    else
                    {
                        // A's end vertex lies inside Eb: split Eb there and link the new B point
                        // with the start of Ea.Next.
                        se = new Edge(ipt.Ea.Ep);
                        se.SetNext(ipt.Eb.Next, false);
                        se.V = ipt.Eb.V;
                        ipt.Eb.SetNext(se, false);
                        se.StartState = State.Edge;
                        se.Point.Spouse = ipt.Ea.Next;
                        ipt.Ea.Next.Point.Spouse = se;

                        edgesB.Add(se);
                    }
                }
                else
                {
                    // B's vertex lies inside Ea: split Ea at that vertex and link it with the B
                    // edge starting there, Eb for its start or Eb.Next for its end.
                    ee = ipt.StateB == 0 ? ipt.Eb : ipt.Eb.Next;
                    se = new Edge(ee.Sp);
                    se.SetNext(ipt.Ea.Next, false);
                    se.V = ipt.Ea.V;
                    // The new A piece gets a bound because later B edges may still intersect it.
                    se.Bound = new Bound2d(se.Sp, se.Ep);
                    ipt.Ea.SetNext(se, false);
                    se.StartState = State.Edge;
                    se.Point.Spouse = ee;
                    ee.Point.Spouse = se;

                    edgesA.Add(se);
                }
            }

            /// <summary>
            /// 设置边的状态: 是否在多边形的边上或者多边形内
            /// </summary>
            /// <param name="edges"></param>
            /// <param name="poly"></param>
            private static void SetEdgeState(List<Edge> edges, Polygons poly, bool fan)
            {
                // Classifies each edge by its midpoint inside the other set, relying on the splits
                // made in Compute so that a piece does not cross that set's boundary; fan swaps
                // Inside and Outside.
                foreach (var edge in edges)
                {
                    if (edge.State != State.Unknown)
                        continue;

                    // 先求边的中点
                    Point2d mpt = edge.Sp.Mid(edge.Ep);
                    
                    // 求这个点在另一个多边集中的位置
                    var rs = poly.PointInPolygon(mpt);
                    if (rs == 1)
                        edge.State = fan ? State.Outside : State.Inside;
                    else if (rs == -1)
                        edge.State = State.Edge;
                    else
                        edge.State = fan ? State.Inside : State.Outside;
                }
            }

            /// <summary>
            /// 求两边的交点
            /// </summary>
            /// <param name="e1"></param>
            /// <param name="e2"></param>
            /// <returns></returns>
            private IntPoint Intersec(Edge e1, Edge e2)
            {
                // n1 and n2 are e1.V and e2.V turned 90 degrees; multiplying an offset by them
                // gives a signed value telling which side of the other edge's line a point lies
                // on.
                Vector2d n1 = e1.V.Rotate90();
                Vector2d n2 = e2.V.Rotate90();

                double v1 = n2 * (e1.Sp - e2.Sp); // 求e1.Sp到e2的垂直向量
                double v2 = n2 * (e1.Ep - e2.Sp); // 求e1.Ep到e2的垂直向量
                int s1 = Three(v1);
                int s2 = Three(v2);

                // Equal signs for both ends of e1, including both near zero when collinear, mean
                // e1 does not cross e2's line.
                if (s1 == s2)
                    return null;

                double v3 = n1 * (e2.Sp - e1.Sp);
                double v4 = n1 * (e2.Ep - e1.Sp);
                int s3 = Three(v3);
                int s4 = Three(v4);

                if (s3 == s4)
                    return null;

                // 判断线段是否相交
                if ((s1 == 0 || s2 == 0) && (s3 == 0 || s4 == 0))
                    return null;

                // e1.Sp lies on e2; marking its point Edge makes a later test of the same point
                // return null.
                if (s1 == 0)
                {
                    if (e1.StartState != State.Unknown)
                        return null;

                    e1.StartState = State.Edge;

                    if (s3 == 0)
                    {
                        e2.StartState = State.Edge;
                        return new IntPoint(e1, e2, e1.Sp, 0, 0, 0);
                    }
                    else if (s4 == 0)
                    {
                        e2.EndState = State.Edge;
                        return new IntPoint(e1, e2, e1.Sp, 0, 1, e2.V * (e2.Ep - e2.Sp));
                    }
                    else
                    {
                        return new IntPoint(e1, e2, e1.Sp, 0, 2, e2.V * (e1.Sp - e2.Sp));
                    }
                }
                else if (s2 == 0)
                {
                    // e1.Ep lies on e2; the same once-only marking applies to the end point.
                    if (e1.EndState != State.Unknown)
                        return null;

                    e1.EndState = State.Edge;
                    if (s3 == 0)
                    {
                        e2.StartState = State.Edge;
                        return new IntPoint(e1, e2, e1.Ep, 1, 0, 0);
                    }
                    else if (s4 == 0)
                    {
                        e2.EndState = State.Edge;
                        return new IntPoint(e1, e2, e1.Ep, 1, 1, e2.V * (e2.Ep - e2.Sp));
                    }
                    else
                    {
                        return new IntPoint(e1, e2, e1.Ep, 1, 2, e2.V * (e1.Ep - e2.Sp));
                    }
                }
                else if (s3 == 0)
                {
                    // e2's start lies inside e1; StateA 2 tells CalcIntersect to split the A edge.
                    if (e2.StartState != State.Unknown)
                        return null;

                    e2.StartState = State.Edge;
                    return new IntPoint(e1, e2, e2.Sp, 2, 0, 0);
                }
                else if (s4 == 0)
                {
                    if (e2.EndState != State.Unknown)
                        return null;

                    e2.EndState = State.Edge;
                    return new IntPoint(e1, e2, e2.Ep, 2, 1, e2.V * (e2.Ep - e2.Sp));
                }
                else
                {
                    // Proper crossing: t is where the signed value along e1 reaches zero, e.g. v1
                    // = 3 and v2 = -1 give t = 0.75, three quarters of the way from e1.Sp.
                    double t = v1 / (v1 - v2);
                    Point2d pt = e1.Sp + (e1.Ep - e1.Sp) * t;

                    return new IntPoint(e1, e2, pt, 0, 0, e2.V * (pt - e2.Sp));
                }
            }

            /// <summary>
            /// 判断一个数在0的左右
            /// </summary>
            /// <param name="v"></param>
            /// <returns>-1:小于-Epsilon; 0: 在0附近; 1: 大于Epsilon</returns>
            private int Three(double v)
            {
                // Same 1e-6 tolerance as SlopesEqual in Polygon.
                if (v < -1e-6)
                    return -1;
                else if (v > 1e-6)
                    return 1;
                else
                    return 0;
            }

            /// <summary>
            /// 追踪法析出多边形
            /// </summary>
            /// <param name="e"></param>
            /// <returns></returns>
            private static Polygon Extract(Edge e)
            {
                // Follows Next while edges are Outside, recording start points and marking each
                // edge Inside as visited; where the next edge is not kept it switches to the
                // spouse edge of the other set if that one is kept, and otherwise stops.
                List<Point2d> pts = new List<Point2d>();
                Edge cur = e;

                while (cur.State == State.Outside)
                {       
                    pts.Add(cur.Sp);
                    cur.State = State.Inside;
                    if (cur.Next.State != State.Outside)
                    {
                        if (cur.Next.Point.Spouse != null && cur.Next.Point.Spouse.State == State.Outside)
                            cur = cur.Next.Point.Spouse;
                        else
                            break;
                    }
                    else
                        cur = cur.Next;
                }

                // The ring is closed implicitly; the first point is not repeated at the end.
                return new Polygon(pts);
            }

            /// <summary>
            /// 布尔运算: 并集
            /// </summary>
            /// <param name="pa"></param>
            /// <param name="pb"></param>
            /// <returns></returns>
            public static Polygons Union(Polygons pa, Polygons pb)
            {
                // Null or empty operands: returns a copy of the other list, or an empty list when
                // both are empty.
                if ((pa == null || pa.Count == 0) && (pb == null || pb.Count == 0))
                    return new Polygons();
                if (pa == null || pa.Count == 0)
                    return pb.Clone();
                if (pb == null || pb.Count == 0)
                    return pa.Clone();

                Division psdv = new Division(pa, pb);
                // 如果2个多边形没有相交
                if (!psdv.boundA.Intersect(psdv.boundB))
                {
                    var pols = new Polygons();
                    for (int i = 0; i < pa.Count; i++)
                        pols.mList.Add(pa[i].Clone());
                    for (int i = 0; i < pb.Count; i++)
                        pols.mList.Add(pb[i].Clone());
                    return pols;
                }

                psdv.Compute();

                // 计算边的状态
                SetEdgeState(psdv.edgesA, psdv.polyB, false);
                SetEdgeState(psdv.edgesB, psdv.polyA, false);

                Polygons pd = new Polygons();
                // Tracing starts from each kept edge not yet visited, and Extract marks what it
                // walks, so each output ring is produced once.
                foreach (var edge in psdv.edgesA)
                {
                    if (edge.State == State.Outside)
                    {
                        var pol = Extract(edge);
                        if (pol != null)
                            pd.mList.Add(pol);
                    }
                }
                foreach (var edge in psdv.edgesB)
                {
                    if (edge.State == State.Outside)
                    {
                        var pol = Extract(edge);
                        if (pol != null)
                            pd.mList.Add(pol);
                    }
                }

                return pd;
            }
            /// <summary>
            /// 布尔运算: 差集
            /// </summary>
            /// <param name="pa"></param>
            /// <param name="pb"></param>
            /// <returns></returns>
            public static Polygons Difference(Polygons pa, Polygons pb)
            {
                if (pa == null || pa.Count == 0)
                    return new Polygons();
                if (pb == null || pb.Count == 0)
                    return pa.Clone();

                // Reverses a copy of B so its kept edges run the opposite way around the removed
                // area; the caller's pb stays unchanged.
                Polygons polb = pb.Clone();
                polb.Reverse();
                
                Division psdv = new Division(pa, polb);
                // 如果2个多边形没有相交
                if (!psdv.boundA.Intersect(psdv.boundB))
                {
                    // No bound overlap, so nothing is removed.
                    return pa.Clone();
                }

                psdv.Compute();

                // 计算边的状态
                SetEdgeState(psdv.edgesA, psdv.polyB, false);
                // With fan true, B edges inside A are marked Outside and traced along with A edges
                // lying outside B.
                SetEdgeState(psdv.edgesB, psdv.polyA, true);  // 凸出

                Polygons pd = new Polygons();

                // Tracing starts from A's edges. B's edges not reached through Spouse jumps are
                // traced afterwards.
                foreach (var edge in psdv.edgesA)
                {
                    if (edge.State == State.Outside)
                    {
                        var pol = Extract(edge);
                        if (pol != null)
                            pd.mList.Add(pol);
                    }
                }
                foreach (var edge in psdv.edgesB)
                {
                    if (edge.State == State.Outside)
                    {
                        var pol = Extract(edge);
                        if (pol != null)
                            pd.mList.Add(pol);
                    }
                }

                return pd;
            }

            /// <summary>
            /// 交点类
            /// </summary>
            class IntPoint
            {
                /// <summary>
                /// StateA and StateB hold the codes CalcIntersect branches on, and D orders points
                /// along Eb.
                /// </summary>
                public Edge Ea;
                public Edge Eb;
                public int StateA;
                public int StateB;
                public Point2d Pt;
                public double D;

                public IntPoint(Edge e1, Edge e2, Point2d pt, int stateA, int stateB, double d)
                {
                    Ea = e1;
                    Eb = e2;
                    StateA = stateA;
                    StateB = stateB;
                    Pt = pt;
                    D = d;
                }
            }
        }
        #endregion
    }
}
