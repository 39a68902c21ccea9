/*
 * Computes the signed area of closed outlines and subtracts one outline from another. Each vertex
 * carries a bulge that can turn the edge to the next vertex into a circular arc. Difference turns
 * each outline into a circular, doubly linked ring of line and arc nodes and cuts both rings where
 * they cross with SplitWith. It then labels each node inside, outside or on the other ring with
 * ClassifyAgainst, collects A's outside pieces and B's inside pieces, and stitches them end to end
 * with HeBing. Each ring has its own CrossingCounter, shared by its nodes and their split pieces,
 * and every ring walk starts at the node flagged IsStart and stops on reaching it again, so the
 * ring methods must be called on a ring's head.
 */
namespace Snow {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using Grand;

    /// <summary>
    /// A vertex of an outline: X and Y place it, and Bulge shapes the edge from this vertex to the
    /// next, with zero meaning a straight edge. A nonzero value is turned into an arc by
    /// Arc2d.CreatorArc, and its sign sets which way the arc runs.
    /// </summary>
    [TypeConverter(typeof(Snow.PolyPointConverter))]
    public struct PolyPoint {
        public double X;
        public double Y;
        /// <summary>
        /// CollectSegments writes this as the tangent of a quarter of the arc's swept angle, so a
        /// half circle has a bulge of 1, and HeBing negates it when an edge is walked backwards.
        /// </summary>
        public double Bulge;

        /// <summary>
        /// The bulge under the name the other parts use.
        /// </summary>
        public double C { get { return Bulge; } set { Bulge = value; } }

        public PolyPoint(Point2d pt, double crown) {
            X = pt.X;
            Y = pt.Y;
            Bulge = crown;
        }
        /// <summary>
        /// Constructors without a crown give a straight edge to the next vertex.
        /// </summary>
        public PolyPoint(Point2d pt) {
            X = pt.X;
            Y = pt.Y;
            Bulge = 0;
        }
        public PolyPoint(double x, double y, double crown) {
            X = x;
            Y = y;
            Bulge = crown;
        }
        public PolyPoint(double x, double y) {
            X = x;
            Y = y;
            Bulge = 0;
        }
        public Point2d Point() {
            return new Point2d(X, Y);
        }

        public Point2d To2d() {
            return new Point2d(X, Y);
        }

        public Point3d To3d() {
            return new Point3d(X, Y, 0);
        }

        public override string ToString() {
            return string.Format("({0},{1}):{2}", X, Y, Bulge);
        }

        /// <summary>
        /// Only X and Y are subtracted; bulges play no part, which is how IsClose and HeBing
        /// compare positions.
        /// </summary>
        public static Vector2d operator -(PolyPoint p1, PolyPoint p2) {
            return new Vector2d(p1.X - p2.X, p1.Y - p2.Y);
        }
        /// <summary>
        /// Sums the shoelace term of each edge from pts[j] to pts[i], with j trailing i and
        /// starting at the last vertex, so the closing edge back to the first point is counted
        /// first. Bulged edges add the same kind of terms summed along a chord approximation of
        /// their arc instead. The final negation and halving make a counter-clockwise outline
        /// positive: for the unit square (0,0),(1,0),(1,1),(0,1) only the edge (1,0)→(1,1) is
        /// nonzero, giving (1+1)(0−1) = −2, which becomes 1.
        /// </summary>
        public static double GetArea(IList<PolyPoint> pts) {
            if (pts == null || pts.Count < 2) {
                return 0;
            }
            int n = pts.Count;
            double dArea = 0;
            int i, j = n - 1;
            for (i = 0; i < n; i++) {
                bool bLine = pts[j].Bulge == 0;
                if (bLine == false) {
                    var arc = Arc2d.CreatorArc(pts[j].To2d(), pts[i].To2d(), pts[j].Bulge);
                    if (arc != null) {
                        // A negative bulge gives the arc from i back to j, so its terms are negated.
                        dArea += pts[j].Bulge < 0 ? -GetArc2dArea(arc.Value) : GetArc2dArea(arc.Value);
                    } else {
                        // When CreatorArc can't build an arc from the bulge, the edge falls back
                        // to the straight-line term below.
                        bLine = true;
                    }
                }
                if (bLine) {
                    dArea += (pts[j].X + pts[i].X) * (pts[j].Y - pts[i].Y);
                }
                j = i;
            }
            return -dArea * 0.5f;
        }

        /// <summary>
        /// Replaces the arc by chords of equal angle from StartPoint and sums their terms in the
        /// same (x0+x1)(y0−y1) form GetArea uses, so the result adds straight into GetArea's sum.
        /// The arc's own direction, from StartAngle by TotalAngle, sets the order of the chord
        /// points.
        /// </summary>
        static double GetArc2dArea(Arc2d a) {
            double dArea = 0;
            // The chord count is length/10, truncated, and at least 1. For example, an arc 35 units
            // long uses 3 chords.
            int nCount = Math.Max(1, (int)(a.Length() / 10));
            // An arc shorter than 20 units gets a single chord, so its area term is that of one
            // straight chord from StartPoint.
            double angle = a.TotalAngle / nCount;
            var p0 = a.StartPoint;
            double angle0 = a.StartAngle;
            for (int i = 0; i < nCount; i++) {
                angle0 += angle;
                // Each new chord end is taken from the centre, Circle, along angle0 at distance
                // Radius.
                var p1 = a.Circle + new Vector2d(angle0) * a.Radius;
                dArea += (p0.X + p1.X) * (p0.Y - p1.Y);
                p0 = p1;
            }
            return dArea;
        }

        /// <summary>
        /// Subtracts ptsB from each outline of ptsA on its own and concatenates the results, so an
        /// empty ptsA gives an empty list and an outline that B doesn't change comes back as
        /// itself.
        /// </summary>
        public static List<List<PolyPoint>> Difference(List<List<PolyPoint>> ptsA, List<PolyPoint> ptsB) {
            var bPolys = new List<List<PolyPoint>>();
            for (int i = 0; i < ptsA.Count; i++) {
                var aPolys = PolyPoint.Difference(ptsA[i], ptsB);
                bPolys.AddRange(aPolys);
            }
            return bPolys;

        }
        /// <summary>
        /// Returns an empty list when either outline is null or has fewer than two points. In the
        /// other early returns it gives a list holding ptsA itself, not a copy: when a ring can't
        /// be built, when the cuts leave no new node in either ring, or when either ring has no
        /// node inside the other.
        /// </summary>
        public static List<List<PolyPoint>> Difference(List<PolyPoint> ptsA, List<PolyPoint> ptsB) {
            if (ptsA == null || ptsA.Count < 2 || ptsB == null || ptsB.Count < 2) {
                return new List<List<PolyPoint>>();
            }
            // Each ring gets its own counter, and nodes split from a node share its counter, so
            // NodeCount and InsideCount stay per ring.
            var segsA = new CrossingCounter();
            var segsB = new CrossingCounter();
            var sA = ClipNode.BuildRing(ptsA, segsA);
            var sB = ClipNode.BuildRing(ptsB, segsB);

            // BuildRing returns null when the outline has no usable edge or closing edge.
            if (sA == null || sB == null) {
                return new List<List<PolyPoint>> { ptsA };
            }
            // Cuts both rings where they meet. Each cut inserts a node into the ring whose edge is
            // cut and raises that ring's NodeCount. A proper line crossing cuts both edges, but a
            // touch cuts only one, so either count can stay zero on its own.
            sA.SplitWith(sB);
            if (segsA.NodeCount == 0 || segsB.NodeCount == 0) {
                return new List<List<PolyPoint>> { ptsA };
            }
            // Classifying runs on the cut rings, where each node's midpoint stands for the whole
            // node. Winding becomes 1 inside, 0 outside and −1 when the midpoint lies on a node of
            // the same kind in the other ring.
            sA.ClassifyAgainst(sB);
            sB.ClassifyAgainst(sA);
            if (segsA.InsideCount == 0 || segsB.InsideCount == 0) {
                return new List<List<PolyPoint>> { ptsA };
            }
            var ppPolys = new List<List<PolyPoint>>();
            // A keeps only its outside pieces (winding 0), dropping parts inside B and parts lying
            // on B's boundary. B gives every piece that isn't outside A, boundary ones included,
            // so a shared edge comes from B once. B's pieces keep B's direction here; HeBing
            // reverses them where needed when joining.
            sA.CollectSegments(ppPolys, v => v == 0);
            sB.CollectSegments(ppPolys, v => v != 0);
            List<List<PolyPoint>> polys = new List<List<PolyPoint>>();

            // Each unused piece starts a new outline. It is taken out of ppPolys first so HeBing
            // can't join it to itself, then grown until its ends meet within a distance of 1 or no
            // remaining piece touches either end. An outline that never closes is still returned,
            // open.
            for (int i = 0; i < ppPolys.Count; i++) {
                if (ppPolys[i] != null) {
                    var p = ppPolys[i];
                    ppPolys[i] = null;
                    while (!PolyPoint.IsClose(p)) {
                        if (!PolyPoint.HeBing(ppPolys, p)) {
                            break;
                        }
                    }
                    if (PolyPoint.IsClose(p)) {
                        // A closed outline repeats its first point at the end; dropping it leaves
                        // the implicit closing edge from last to first, the form GetArea and
                        // BuildRing read.
                        p.RemoveAt(p.Count - 1);
                    }
                    polys.Add(p);
                }
            }

            return polys;
        }

        /// <summary>
        /// An outline counts as closed when its last point is within distance 1 of its first
        /// (squared length under 1); the list must not be empty.
        /// </summary>
        public static bool IsClose(List<PolyPoint> ps) {
            var v = ps.Last() - ps[0];
            return v.LengthSqrd() < 1;
        }
        /// <summary>
        /// Joins ts with the first piece in es that has an end within distance 1 of one of ts's
        /// ends, sets that slot to null and returns true; returns false when no piece matches. The
        /// four cases are tried in order, and the piece's matching end point is left out so the
        /// shared point appears once. A vertex's bulge belongs to the edge leaving it, so a piece
        /// joined backwards has its bulges shifted and negated: walking from p[j] back to p[j−1]
        /// needs −p[j−1].Bulge.
        /// </summary>
        public static bool HeBing(List<List<PolyPoint>> es, List<PolyPoint> ts) {
            for (int i = 0; i < es.Count; i++) {
                if (es[i] != null) {
                    var p = es[i];
                    // Case where p ends where ts starts: p[0..Count−2] go in front of ts in p's
                    // order, inserted from the back at index 0, and p[Count−2]'s bulge then drives
                    // the edge into ts[0].
                    if ((p.Last().To2d() - ts[0].To2d()).LengthSqrd() < 1) {
                        for (int j = p.Count - 2; j >= 0; j--) {
                            ts.Insert(0, p[j]);
                        }
                        es[i] = null;
                        return true;
                    }
                    // Case where p starts where ts starts: p goes in front, reversed. For example,
                    // p = a,b,c with bulges ba,bb,0 yields c(−bb), b(−ba), then ts[0], which
                    // stands in for a.
                    if ((p[0].To2d() - ts[0].To2d()).LengthSqrd() < 1) {
                        for (int j = 1; j < p.Count; j++) {
                            var v = (p[j]);
                            v.Bulge = -p[j - 1].Bulge;
                            ts.Insert(0, v);
                        }
                        es[i] = null;
                        return true;
                    }
                    // Case where p starts where ts ends: ts's last point takes p[0]'s bulge, since
                    // it now leaves along p's first edge, and p[1..] follow in order.
                    if ((p[0].To2d() - ts.Last().To2d()).LengthSqrd() < 1) {
                        var ptc = ts.Last();
                        ptc.Bulge = p[0].Bulge;
                        ts[ts.Count - 1] = ptc;
                        for (int j = 1; j < p.Count; j++) {
                            ts.Add(p[j]);
                        }
                        es[i] = null;
                        return true;
                    }
                    // Case where p ends where ts ends: p is appended reversed, without its last
                    // point. ts's last point takes −p[Count−2].Bulge, each added p[j] takes
                    // −p[j−1].Bulge, and p[0], now the open end, gets 0.
                    if ((p.Last().To2d() - ts.Last().To2d()).LengthSqrd() < 1) {
                        var ptc = ts.Last();
                        var v = ptc;
                        v.Bulge = -p[p.Count - 2].Bulge;
                        ts[ts.Count - 1] = v;
                        for (int j = p.Count - 2; j >= 0; j--) {
                            v = (p[j]);
                            v.Bulge = (j == 0) ? 0 : -p[j - 1].Bulge;
                            ts.Add(v);
                        }
                        es[i] = null;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tallies shared by all nodes of one ring. NodeCount counts nodes added by InsertNext
        /// during cutting, not the ring's size, and InsideCount counts nodes that ClassifyAgainst
        /// put inside the other ring.
        /// </summary>
        class CrossingCounter {
            public int NodeCount;
            public int InsideCount;
        }

        /// <summary>
        /// One edge of a ring, linked both ways into a circle. The node with IsStart set is the
        /// head where every walk starts and stops. Winding holds the classification: 1 inside, 0
        /// outside, −1 on the other ring's boundary.
        /// </summary>
        class ClipNode {
            public ClipNode Previous;
            public ClipNode Next;
            public bool IsStart;
            protected int Winding;
            public CrossingCounter Counter;

            public ClipNode(CrossingCounter pStatus) {
                Counter = pStatus;
            }
            /// <summary>
            /// The tolerance for LineNode's side tests, far tighter than the squared-distance
            /// limits of 1 and 2 used for points elsewhere.
            /// </summary>
            protected static double Epsilon = 0.0000000001;

            /// <summary>
            /// The base versions return an empty point and false; LineNode and ArcNode, the only
            /// kinds created by CreatorPolySeg and the cuts, override them.
            /// </summary>
            public virtual Point2d GetMidPoint() {
                return new Point2d();
            }
            public virtual bool ContainsPoint(Point2d pt1) {
                return false;
            }
            /// <summary>
            /// Builds the node for the edge from ppt0 to ppt1 using ppt0's bulge. It returns null
            /// when the ends are closer than sqrt(2) (squared length under 2), so such edges drop
            /// out of the ring. A bulge that CreatorArc can't turn into an arc gives a straight
            /// line.
            /// </summary>
            static ClipNode CreatorPolySeg(PolyPoint ppt0, PolyPoint ppt1, CrossingCounter pStatus) {
                var p0 = ppt0.To2d();
                var p1 = ppt1.To2d();
                if ((p0 - p1).LengthSqrd() < 2) {
                    return null;
                }
                if (ppt0.Bulge == 0) {
                    return new LineNode(p0, p1, pStatus);
                } else {
                    var arc = Arc2d.CreatorArc(p0, p1, ppt0.Bulge);
                    if (arc == null) {
                        return new LineNode(p0, p1, pStatus);
                    } else {
                        // A negative bulge marks the arc as running against Arc2d's own direction.
                        // CollectSegments uses this to restore the outline's order.
                        return new ArcNode(arc.Value, ppt0.Bulge < 0, pStatus);
                    }
                }
            }
            /// <summary>
            /// Finds the head, the first non-degenerate edge from the front, then the last edge by
            /// walking back from the closing edge pts[n−1]→pts[0], then links the edges between
            /// them. For a four-point square of side 10, the head is pts[0]→pts[1] (i becomes 1),
            /// the last is pts[3]→pts[0], and k = 2..3 adds pts[1]→pts[2] and pts[2]→pts[3].
            /// Returns null when no usable head or last edge exists.
            /// </summary>
            public static ClipNode BuildRing(IList<PolyPoint> pts, CrossingCounter pStatus) {
                if (pts == null || pts.Count < 2) {
                    return null;
                }
                int i = 0;
                int end = pts.Count - 1;
                ClipNode pHead = null;
                ClipNode pLast = null;
                while (pHead == null) {
                    if (i == end) {
                        break;
                    }
                    pHead = CreatorPolySeg(pts[i], pts[i + 1], pStatus);
                    ++i;
                }
                if (pHead == null) {
                    return null;
                }
                int j = pts.Count - 1;
                int j1 = 0;
                // When the closing edge is degenerate, j1 takes the old j and j steps back, so the
                // next try is pts[j−1]→pts[j] and the short gap to pts[0] is left out. The walk
                // never goes below the head's end index i.
                while (j >= i) {
                    pLast = CreatorPolySeg(pts[j], pts[j1], pStatus);
                    if (pLast != null) {
                        break;
                    }
                    j1 = j--;
                }
                if (pLast == null) {
                    return null;
                }
                // Linking head and last first closes the circle even with no middle edges, as with
                // two points, where the ring is the edge there and the edge back.
                pHead.Previous = pLast;
                pLast.Next = pHead;

                ClipNode pNext = pHead;
                // The middle edges run up to the start of the last node; degenerate ones are skipped.
                for (int k = i + 1; k <= j; k++) {
                    var pp = CreatorPolySeg(pts[k - 1], pts[k], pStatus);
                    if (pp == null) {
                        continue;
                    }
                    pNext.Next = pp;
                    pp.Previous = pNext;
                    pNext = pp;
                }
                pLast.Previous = pNext;
                pNext.Next = pLast;
                // Only the head is flagged; nodes inserted later keep IsStart false, so the head
                // stays the single stop mark.
                pHead.IsStart = true;
                return pHead;
            }

            public virtual void SplitWith(ClipNode other) {

            }

            /// <summary>
            /// Splices pSeg right after this node and counts it in this node's counter, that is,
            /// the ring being cut. Because the new node becomes Next, the walk in SplitWith reaches
            /// it next and tests it against the same other node.
            /// </summary>
            public void InsertNext(ClipNode pSeg) {
                pSeg.Previous = this;
                pSeg.Next = Next;
                Next.Previous = pSeg;
                Next = pSeg;

                Counter.NodeCount++;
            }

            /// <summary>
            /// Classifies the midpoint of pOther against this ring, starting at its head, by
            /// casting a ray toward +X. Hits of the horizontal line through the midpoint at least 1
            /// unit to its right are kept in ascending xs, and a hit within 1 unit of a kept one is
            /// merged so a vertex shared by two edges counts once. An odd count means inside (1),
            /// even means outside (0). For a square spanning x 10..20 and y 0..10, a midpoint at
            /// (15,5) hits x=20 once and is inside; one at (0,5) hits 10 and 20 and is outside.
            /// </summary>
            public int GetWindingAt(ClipNode pOther) {
                ClipNode seg1 = this;
                var pt1 = pOther.GetMidPoint();
                List<double> xs = new List<double>();
                var line = new Line2d(Vector2d.XAxis, pt1);
                do {
                    // Only a line against a line, or an arc against an arc, can report −1 when the
                    // midpoint lies on that node; this marks shared boundary pieces.
                    if ((pOther is LineNode && seg1 is LineNode) || (pOther is ArcNode && seg1 is ArcNode)) {
                        if (seg1.ContainsPoint(pt1)) {
                            return -1;
                        }
                    }
                    Point2d[] pts = null;
                    if (seg1 is LineNode) {
                        var l2 = seg1 as LineNode;
                        pts = new SegmentLine2d(l2.Start, l2.End).IntersectPoint(line);
                    } else {
                        var l2 = seg1 as ArcNode;
                        pts = l2.Arc.IntersectPoint(line);
                    }
                    if (pts != null) {
                        foreach (var v in pts) {
                            if (Math.Abs(v.X - pt1.X) >= 1 && v.X > pt1.X) {
                                bool bIn = true;
                                // xs stays sorted, so the first entry near or past v decides: near
                                // means duplicate, past means v is inserted before it.
                                for (int i = 0; i < xs.Count; i++) {
                                    if (Math.Abs(v.X - xs[i]) < 1) {
                                        bIn = false;
                                        break;
                                    }
                                    else if (v.X < xs[i]) {
                                        xs.Insert(i, v.X);
                                        bIn = false;
                                        break;
                                    }
                                }
                                if (bIn) {
                                    xs.Add(v.X);
                                }
                            }
                        }
                    }
                    seg1 = seg1.Next;

                } while (seg1.IsStart == false);

                if (xs.Count == 0 || xs.Count % 2 == 0) {
                    return 0;
                } else {
                    return 1;
                }
            }
            /// <summary>
            /// Sets Winding on every node of this ring against pOther, the other ring's head, and
            /// counts the inside ones; Difference keeps A unchanged when either count is zero.
            /// </summary>
            public void ClassifyAgainst(ClipNode pOther) {
                ClipNode c1 = this;
                do {
                    c1.Winding = pOther.GetWindingAt(c1);
                    if (c1.Winding == 1) {
                        c1.Counter.InsideCount++;
                    }
                    c1 = c1.Next;
                } while (c1.IsStart == false);
            }

            /// <summary>
            /// Gathers runs of consecutive nodes whose Winding passes f into point lists in ring
            /// order, closing a list each time a node fails. A run crossing the head comes out as
            /// two lists, the tail's and the head's, which HeBing rejoins since one ends where the
            /// other starts. Each list's last point has bulge 0.
            /// </summary>
            public void CollectSegments(List<List<PolyPoint>> dRetPolys, Func<int, bool> f) {
                var sA = this;
                List<PolyPoint> pp = new List<PolyPoint>();
                do {
                    if (f(sA.Winding) == false) {
                        if (pp.Count > 0) {
                            dRetPolys.Add(pp);
                            pp = new List<PolyPoint>();
                        }
                    } else if (sA is LineNode) {
                        var l = sA as LineNode;
                        if (pp.Count == 0) {
                            pp.Add(new PolyPoint(l.Start));
                        }
                        pp.Add(new PolyPoint(l.End));
                    } else {
                        var l = sA as ArcNode;
                        var ps = l.Arc.StartPoint;
                        var pe = l.Arc.EndPoint;
                        // A half circle, swept angle π, gives tan(π/4) = 1.
                        double crown = Math.Tan(l.Arc.TotalAngle / 4);
                        // A reversed arc is emitted from its end to its start with the bulge
                        // negated, so it follows the outline's direction.
                        if (l.Reversed) {
                            crown = -crown;
                            Overt.Swap(ref ps, ref pe);
                        }
                        if (pp.Count == 0) {
                            pp.Add(new PolyPoint(ps.X, ps.Y, crown));
                        } else {
                            // Inside a run the arc starts at the previous node's end, so that
                            // point takes the bulge instead of a new point being added.
                            var v = pp[pp.Count - 1];
                            v.Bulge = crown;
                            pp[pp.Count - 1] = v;
                        }
                        pp.Add(new PolyPoint(pe));
                    }

                    sA = sA.Next;
                } while (sA.IsStart == false);

                if (pp.Count > 0) {
                    dRetPolys.Add(pp);
                }
            }
        }

        /// <summary>
        /// A straight edge from Start to End. Normal3 serves as the edge's direction: its dot
        /// product with (pt − Start) gives the position along the edge, and its 90° rotation gives
        /// the signed offset from the edge's line.
        /// </summary>
        class LineNode : ClipNode {
            public Point2d Start;
            public Point2d End;
            public Vector2d Normal3;

            public LineNode(Point2d pA, Point2d pB, CrossingCounter pStatus)
                : base(pStatus) {
                this.Start = pA;
                this.End = pB;
                this.Normal3 = (pB - pA).Normal();
            }

            /// <summary>
            /// Split pieces take the parent's Normal3 instead of recomputing it from their shorter
            /// span, so every piece of one edge measures along the same direction.
            /// </summary>
            public LineNode(Point2d pA, Point2d pB, Vector2d vN, CrossingCounter pStatus)
                : base(pStatus) {
                this.Start = pA;
                this.End = pB;
                this.Normal3 = vN;
            }

            public override Point2d GetMidPoint() {
                var l = new SegmentLine2d(Start, End);
                return l.MidPoint;
            }
            /// <summary>
            /// True when pt1 lies on the edge's line within Epsilon and its position along it falls
            /// between Start (0) and End.
            /// </summary>
            public override bool ContainsPoint(Point2d pt1) {
                var d = Normal3.Rotate90() * (pt1 - Start);
                if (d >= -ClipNode.Epsilon && d <= ClipNode.Epsilon) {
                    d = Normal3 * (pt1 - Start);
                    if (d >= 0 && d <= Normal3 * (End - Start)) {
                        return true;
                    }

                }
                return false;
            }

            /// <summary>
            /// Tells how other's ends lie relative to this edge's infinite line and returns their
            /// offsets in dA and dB. It gives 0 when both are on the same side or both on the line,
            /// 2 when only other.Start is on it, 3 when only other.End is, and 1 when they lie on
            /// opposite sides. Since it looks at the line, not the segment, SplitWith calls it both
            /// ways.
            /// </summary>
            int IsSegmentCross(LineNode other, out double dA, out double dB) {
                dA = Normal3.Rotate90() * (other.Start - Start);
                dB = Normal3.Rotate90() * (other.End - Start);
                if ((dA >= ClipNode.Epsilon && dB >= ClipNode.Epsilon) || (dA <= -ClipNode.Epsilon && dB <= -ClipNode.Epsilon)) {
                    return 0;
                }
                if (-ClipNode.Epsilon < dA && dA < ClipNode.Epsilon && -ClipNode.Epsilon < dB && dB < ClipNode.Epsilon) {
                    return 0;
                }
                if (-ClipNode.Epsilon < dA && dA < ClipNode.Epsilon) {
                    return 2;
                }
                if (-ClipNode.Epsilon < dB && dB < ClipNode.Epsilon) {
                    return 3;
                }
                return 1;
            }
            public override void SplitWith(ClipNode other) {
                double dA, dB;
                if (other is LineNode) {
                    var p = other as LineNode;
                    int relA = IsSegmentCross(p, out dA, out dB);
                    if (relA > 0) {
                        // This call overwrites dA and dB with the offsets of this edge's ends from
                        // p's line, which the crossing fraction below uses.
                        var relB = p.IsSegmentCross(this, out dA, out dB);
                        if (relB > 0) {
                            if (relA == 1 && relB == 1) {
                                // The fraction along this edge where the offset reaches zero:
                                // offsets 2 and −6 give 2/8 = 0.25, a quarter of the way from
                                // Start.
                                var v = dA / (dA - dB);
                                var p1 = this.Start + (this.End - this.Start) * v;
                                // Both edges are cut at p1; each keeps its first part and gets the
                                // rest inserted after it.
                                var ls = new LineNode(p1, p.End, p.Normal3, p.Counter);
                                p.End = p1;
                                p.InsertNext(ls);
                                var ls1 = new LineNode(p1, End, Normal3, Counter);
                                this.End = p1;
                                this.InsertNext(ls1);
                            } else if (relA == 1) {
                                if (relB == 2) {
                                    var ls1 = new LineNode(Start, p.End, p.Normal3, p.Counter);
                                    p.End = Start;
                                    p.InsertNext(ls1);
                                } else {
                                    var ls1 = new LineNode(End, p.End, p.Normal3, p.Counter);
                                    p.End = End;
                                    p.InsertNext(ls1);
                                }
                            } else if (relB == 1) {
                                if (relA == 2) {
                                    var ls1 = new LineNode(p.Start, End, Normal3, Counter);
                                    End = p.Start;
                                    this.InsertNext(ls1);
                                } else {
                                    var ls1 = new LineNode(p.End, End, Normal3, Counter);
                                    End = p.End;
                                    this.InsertNext(ls1);
                                }
                            }
                        }
                    }

                } else {
                    var p = other as ArcNode;
                    // Hits within sqrt(2) of any end of either edge are dropped, so meetings at
                    // vertices cause no cut.
                    var pts = new SegmentLine2d(Start, End).IntersectPoint(p.Arc);
                    if (pts != null) {
                        var pts1 = new List<Point2d>();
                        foreach (var v in pts) {
                            var vz0 = v - Start;
                            if (vz0.LengthSqrd() < 2) {
                                continue;
                            }
                            var vz1 = v - End;
                            if (vz1.LengthSqrd() < 2) {
                                continue;
                            }
                            var vz2 = v - p.Arc.StartPoint;
                            if (vz2.LengthSqrd() < 2) {
                                continue;
                            }
                            var vz3 = v - p.Arc.EndPoint;
                            if (vz3.LengthSqrd() < 2) {
                                continue;
                            }
                            pts1.Add(v);
                        }
                        if (pts1.Count > 0) {
                            // Sorting by position along the line makes the pieces Start–hit0,
                            // hit0–hit1 and so on follow in ring order.
                            pts1.Sort((x, y) => (Normal3 * (x - Start)).CompareTo(Normal3 * (y - Start)));
                            var s1 = new LineNode(pts1[0], End, Normal3, Counter);
                            End = pts1[0];
                            this.InsertNext(s1);
                            if (pts1.Count > 1) {
                                var s2 = new LineNode(pts1[1], s1.End, Normal3, Counter);
                                s1.End = pts1[1];
                                s1.InsertNext(s2);
                            }
                            // With two hits, the angles are ordered by sweep from the arc's start,
                            // not by raw angle. The arc is then cut into start–c0, c0–c1 and
                            // c1–end in ring order; a reversed arc's ring runs from its end, so its
                            // first and last pieces swap.
                            if (pts1.Count == 2) {
                                var p0 = pts1[0] - p.Arc.Circle;
                                var c0 = p0.Angle();
                                var p1 = pts1[1] - p.Arc.Circle;
                                var c1 = p1.Angle();
                                var a0 = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c0, p.Arc.Radius).TotalAngle;
                                var a1 = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c1, p.Arc.Radius).TotalAngle;
                                if (a0 > a1) {
                                    Overt.Swap(ref c0, ref c1);
                                }
                                var s7 = new ArcNode(new Arc2d(p.Arc.Circle, c0, c1, p.Arc.Radius), p.Reversed, p.Counter);
                                var s8 = new ArcNode(new Arc2d(p.Arc.Circle, c1, p.Arc.EndAngle, p.Arc.Radius), p.Reversed, p.Counter);
                                p.Arc = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c0, p.Arc.Radius);
                                if (p.Reversed) Overt.Swap(ref p.Arc, ref s8.Arc);
                                p.InsertNext(s7);
                                s7.InsertNext(s8);
                            } else if (pts1.Count == 1) {
                                // With one hit the arc becomes start–c0 and c0–end; for a reversed
                                // arc the two swap so p keeps the piece that comes first in the
                                // ring.
                                var p0 = pts1[0] - p.Arc.Circle;
                                var c0 = p0.Angle();
                                var s3 = new ArcNode(new Arc2d(p.Arc.Circle, c0, p.Arc.EndAngle, p.Arc.Radius), p.Reversed, p.Counter);
                                p.Arc = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c0, p.Arc.Radius);
                                if (p.Reversed) Overt.Swap(ref p.Arc, ref s3.Arc);
                                p.InsertNext(s3);
                            }
                        }
                    }
                }

                // Pairs are walked with this ring inner and the other outer: at this ring's last
                // node, other moves on and the walk restarts at this ring's head, ending when
                // other wraps to its head. Each step is a recursive call, so the depth grows with
                // the product of both rings' node counts. The walk must start with both heads, as
                // Difference does.
                if (Next.IsStart) {
                    other = other.Next;
                    if (other.IsStart) {
                        return;
                    }
                }
                Next.SplitWith(other);
            }
        }

        /// <summary>
        /// An arc edge. Reversed means the outline runs the arc from Arc's end to its start; every
        /// piece cut from it inherits the flag.
        /// </summary>
        class ArcNode : ClipNode {
            public Arc2d Arc;
            public bool Reversed;

            public ArcNode(Arc2d arc, bool bRevert, CrossingCounter pStatus)
                : base(pStatus) {
                this.Arc = arc;
                this.Reversed = bRevert;
            }

            public override Point2d GetMidPoint() {
                return this.Arc.MidPoint;
            }

            public override bool ContainsPoint(Point2d pt1) {
                return this.Arc.Contain(pt1);
            }
            /// <summary>
            /// Mirrors LineNode.SplitWith with the roles swapped. Against a line it cuts the line
            /// and this arc at the same filtered hits; against an arc it cuts each arc at the hits
            /// away from its own ends. It then moves on through the pairs the same way.
            /// </summary>
            public override void SplitWith(ClipNode other) {
                if (other is LineNode) {
                    var p = other as LineNode;
                    var pts = new SegmentLine2d(p.Start, p.End).IntersectPoint(this.Arc);
                    if (pts != null) {
                        var pts1 = new List<Point2d>();
                        foreach (var v in pts) {
                            var vz0 = v - p.Start;
                            if (vz0.LengthSqrd() < 2) {
                                continue;
                            }
                            var vz1 = v - p.End;
                            if (vz1.LengthSqrd() < 2) {
                                continue;
                            }
                            var vz2 = v - this.Arc.StartPoint;
                            if (vz2.LengthSqrd() < 2) {
                                continue;
                            }
                            var vz3 = v - this.Arc.EndPoint;
                            if (vz3.LengthSqrd() < 2) {
                                continue;
                            }
                            pts1.Add(v);
                        }
                        if (pts1.Count > 0) {
                            pts1.Sort((x, y) => (p.Normal3 * (x - p.Start)).CompareTo(p.Normal3 * (y - p.Start)));
                            var s1 = new LineNode(pts1[0], p.End, p.Normal3, p.Counter);
                            p.End = pts1[0];
                            p.InsertNext(s1);
                            if (pts1.Count > 1) {
                                var s2 = new LineNode(pts1[1], s1.End, p.Normal3, p.Counter);
                                s1.End = pts1[1];
                                s1.InsertNext(s2);
                            }
                            if (pts1.Count == 2) {
                                var p0 = pts1[0] - this.Arc.Circle;
                                var c0 = p0.Angle();
                                var p1 = pts1[1] - this.Arc.Circle;
                                var c1 = p1.Angle();
                                var a0 = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c0, this.Arc.Radius).TotalAngle;
                                var a1 = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c1, this.Arc.Radius).TotalAngle;
                                if (a0 > a1) {
                                    Overt.Swap(ref c0, ref c1);
                                }
                                var s7 = new ArcNode(new Arc2d(this.Arc.Circle, c0, c1, this.Arc.Radius), this.Reversed, this.Counter);
                                var s8 = new ArcNode(new Arc2d(this.Arc.Circle, c1, this.Arc.EndAngle, this.Arc.Radius), this.Reversed, this.Counter);
                                this.Arc = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c0, this.Arc.Radius);
                                if (this.Reversed) Overt.Swap(ref this.Arc, ref s8.Arc);
                                this.InsertNext(s7);
                                s7.InsertNext(s8);
                            } else if (pts1.Count == 1) {
                                var p0 = pts1[0] - this.Arc.Circle;
                                var c0 = p0.Angle();
                                var s3 = new ArcNode(new Arc2d(this.Arc.Circle, c0, this.Arc.EndAngle, this.Arc.Radius), this.Reversed, this.Counter);
                                this.Arc = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c0, this.Arc.Radius);
                                if (this.Reversed) Overt.Swap(ref this.Arc, ref s3.Arc);
                                this.InsertNext(s3);
                            }
                        }
                    }
                } else {
                    var p = other as ArcNode;
                    // Unlike the line cases, a hit is kept for one arc even when it lies at the
                    // other arc's end, so pp1 (for p) and pp2 (for this) can differ.
                    var pts = p.Arc.IntersectPoint(this.Arc);
                    if (pts != null) {
                        var pp1 = new List<Point2d>();
                        var pp2 = new List<Point2d>();
                        foreach (var v in pts) {
                            {
                                var vz0 = v - p.Arc.StartPoint;
                                if (vz0.LengthSqrd() >= 2) {
                                    var vz1 = v - p.Arc.EndPoint;
                                    if (vz1.LengthSqrd() >= 2) {
                                        pp1.Add(v);
                                    }
                                }
                            }
                            {
                                var vz0 = v - this.Arc.StartPoint;
                                if (vz0.LengthSqrd() >= 2) {
                                    var vz1 = v - this.Arc.EndPoint;
                                    if (vz1.LengthSqrd() >= 2) {
                                        pp2.Add(v);
                                    }
                                }
                            }
                        }
                        if (pp1.Count > 0) {
                            if (pp1.Count == 2) {
                                // The same sweep ordering and reversed-arc swap as the two-hit cut
                                // in LineNode.SplitWith.
                                var p0 = pp1[0] - p.Arc.Circle;
                                var c0 = p0.Angle();
                                var p1 = pp1[1] - p.Arc.Circle;
                                var c1 = p1.Angle();
                                var a0 = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c0, p.Arc.Radius).TotalAngle;
                                var a1 = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c1, p.Arc.Radius).TotalAngle;
                                if (a0 > a1) {
                                    Overt.Swap(ref c0, ref c1);
                                }
                                var s7 = new ArcNode(new Arc2d(p.Arc.Circle, c0, c1, p.Arc.Radius), p.Reversed, p.Counter);
                                var s8 = new ArcNode(new Arc2d(p.Arc.Circle, c1, p.Arc.EndAngle, p.Arc.Radius), p.Reversed, p.Counter);
                                p.Arc = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c0, p.Arc.Radius);
                                if (p.Reversed) Overt.Swap(ref p.Arc, ref s8.Arc);
                                p.InsertNext(s7);
                                s7.InsertNext(s8);
                            } else if (pp1.Count == 1) {
                                var p0 = pp1[0] - p.Arc.Circle;
                                var c0 = p0.Angle();
                                var s3 = new ArcNode(new Arc2d(p.Arc.Circle, c0, p.Arc.EndAngle, p.Arc.Radius), p.Reversed, p.Counter);
                                p.Arc = new Arc2d(p.Arc.Circle, p.Arc.StartAngle, c0, p.Arc.Radius);
                                if (p.Reversed) Overt.Swap(ref p.Arc, ref s3.Arc);
                                p.InsertNext(s3);
                            }
                        }
                        if (pp2.Count > 0) {
                            if (pp2.Count == 2) {
                                var p0 = pp2[0] - this.Arc.Circle;
                                var c0 = p0.Angle();
                                var p1 = pp2[1] - this.Arc.Circle;
                                var c1 = p1.Angle();
                                var a0 = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c0, this.Arc.Radius).TotalAngle;
                                var a1 = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c1, this.Arc.Radius).TotalAngle;
                                if (a0 > a1) {
                                    Overt.Swap(ref c0, ref c1);
                                }
                                var s7 = new ArcNode(new Arc2d(this.Arc.Circle, c0, c1, this.Arc.Radius), this.Reversed, this.Counter);
                                var s8 = new ArcNode(new Arc2d(this.Arc.Circle, c1, this.Arc.EndAngle, this.Arc.Radius), this.Reversed, this.Counter);
                                this.Arc = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c0, this.Arc.Radius);
                                if (this.Reversed) Overt.Swap(ref this.Arc, ref s8.Arc);
                                this.InsertNext(s7);
                                s7.InsertNext(s8);
                            } else if (pp2.Count == 1) {
                                var p0 = pp2[0] - this.Arc.Circle;
                                var c0 = p0.Angle();
                                var s3 = new ArcNode(new Arc2d(this.Arc.Circle, c0, this.Arc.EndAngle, this.Arc.Radius), this.Reversed, this.Counter);
                                this.Arc = new Arc2d(this.Arc.Circle, this.Arc.StartAngle, c0, this.Arc.Radius);
                                if (this.Reversed) Overt.Swap(ref this.Arc, ref s3.Arc);
                                this.InsertNext(s3);
                            }
                        }
                    }
                }
                // The same pair walk and stop rule as in LineNode.SplitWith.
                if (Next.IsStart) {
                    other = other.Next;
                    if (other.IsStart) {
                        return;
                    }
                }
                Next.SplitWith(other);
            }
        }
    }
}
