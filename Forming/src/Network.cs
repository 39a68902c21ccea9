/*
 * Builds a planar network from line segments and answers point placements against it. Add snaps
 * nearly axis-aligned segments, merges endpoints that lie within one unit of an existing point,
 * and splits the new segment and existing edges wherever it detects that they overlap, touch or
 * cross. Points keep symmetric neighbor lists that the edges maintain. Query first strips dangling
 * chains with Delsolitary, then cuts the plane into alternating vertical cells and strips at the
 * points' distinct X values, sorts each strip's edges from bottom to top, and lets Place walk to a
 * point's cell and mark the edges directly below and above it.
 */
using Grand;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Forming
{
    public class Network
    {
        /// <summary>
        /// Each location has one POINT object shared by every edge that ends there, so merging and
        /// splitting act on that shared object.
        /// </summary>
        List<POINT> mPoints = new List<POINT>();
        List<LINE> mEdges = new List<LINE>();

        /// <summary>
        /// Linear search for a point within one unit (see POINT.Equality); the first match is
        /// returned and nothing is added, so (10.3, 5) reuses an existing (10, 5).
        /// </summary>
        private POINT AddPoint(Pointf pt)
        {
            POINT np;

            foreach (var p in mPoints)
            {
                if (p.Equality(pt))
                {
                    return p;
                }
            }

            np = new POINT(pt);
            mPoints.Add(np);
            return np;
        }

        /// <summary>
        /// When the two ends differ by at most one unit in X (or in Y), both get the smaller of the
        /// two values, making the segment exactly vertical (or horizontal); (10.4, 0) to (10.9,
        /// 500) becomes x = 10.4 at both ends. The segment is then checked against every edge from
        /// index 0.
        /// </summary>
        public void Add(Pointf sp, Pointf ep)
        {
            Vectorf nv = ep - sp;
            float f;

            if (Math.Abs(nv.X) <= 1)
            {
                f = Math.Min(sp.X, ep.X);
                sp.X = ep.X = f;
            }

            if (Math.Abs(nv.Y) <= 1)
            {
                f = Math.Min(sp.Y, ep.Y);
                sp.Y = ep.Y = f;
            }

            POINT nsp = AddPoint(sp);
            POINT nep = AddPoint(ep);

            AddLine(nsp, nep, 0);
        }

        /// <summary>
        /// Sign with a dead zone: values within one unit of zero (the distance within which points
        /// are one point) count as zero, so points on a line test as collinear despite rounding.
        /// </summary>
        private static int Three(float v)
        {
            if (v > -1 && v < 1)
            {
                return 0;
            }

            if (v > 0)
            {
                return 1;
            }

            return -1;
        }

        private void Swap<T>(ref T a, ref T b)
        {
            T tm;

            tm = a;
            a = b;
            b = tm;
        }

        /// <summary>
        /// Adds the segment spt to ept, checking only edges from index start on; recursive calls
        /// for split pieces pass i + 1, since edges before i were already compared with the whole
        /// segment. Equal ends or an existing edge between the same points add nothing. Edges
        /// appended during the loop are also reached, because the bound is re-read each time.
        /// </summary>
        void AddLine(POINT spt, POINT ept, int start)
        {
            if (spt.Equals(ept))
            {
                return;
            }

            Boundf nb = new Boundf((Pointf)spt, (Pointf)ept);
            LINE nl;
            int i;

            for (i = start; i < mEdges.Count; i++)
            {
                nl = mEdges[i];
                if ((nl.Start.Equality(spt) && nl.End.Equality(ept)) || (nl.Start.Equality(ept) && nl.End.Equality(spt)))
                {
                    return;
                }

                // Only edges whose bounding box meets the new segment's box are examined; v1 and
                // v2 are the signed distances of the new ends from nl's line, taken as zero within
                // one unit.
                if (nb.Intersect(new Boundf((Pointf)nl.Start, (Pointf)nl.End)) != 0)
                {
                    int 状态1, 状态2;
                    float tspt, tept;

                    float v1, v2;

                    v1 = nl.N.R90 * ((Pointf)spt - (Pointf)nl.Start);
                    v2 = nl.N.R90 * ((Pointf)ept - (Pointf)nl.Start);

                    状态1 = Three(v1);
                    状态2 = Three(v2);

                    // Both ends on nl's line: they are projected onto nl and ordered so tspt <=
                    // tept, and 状态3 and 状态4 mark each end as before nl's start (-1), within it (0)
                    // or past its end (1).
                    if (状态1 == 0 && 状态2 == 0)
                    {
                        tspt = nl.N * ((Pointf)spt - (Pointf)nl.Start);
                        tept = nl.N * ((Pointf)ept - (Pointf)nl.Start);
                        if (tspt > tept)
                        {
                            this.Swap(ref tspt, ref tept);
                            this.Swap(ref spt, ref ept);
                        }

                        double nlt = nl.Length;
                        var 状态3 = tspt < 0 ? -1 : tspt > nlt ? 1 : 0;
                        var 状态4 = tept < 0 ? -1 : tept > nlt ? 1 : 0;

                        // Entirely inside nl: already covered.
                        if (状态3 == 0 && 状态4 == 0)
                        {
                            return;
                        }

                        // Only the start inside nl: an end equal to nl.End adds nothing; if the
                        // end runs past nl, the segment is trimmed to start at nl.End and the
                        // remainder goes on to later edges.
                        if (状态3 == 0)
                        {
                            if (ept.Equality(nl.End))
                            {
                                return;
                            }
                            if (状态4 == 1)
                            {
                                spt = nl.End;
                            }
                        }
                        else if (状态4 == 0)
                        {
                            if (spt.Equality(nl.Start))
                            {
                                return;
                            }
                            if (状态3 == -1)
                            {
                                ept = nl.Start;
                            }
                        }
                        else
                        {
                            // Spanning nl: the two outer pieces are added separately, so nl from
                            // (0,0) to (100,0) and a new (-50,0) to (150,0) give (-50,0) to (0,0)
                            // and (100,0) to (150,0). Both ends beyond the same side of nl fall
                            // through and the loop moves on.
                            if (状态3 == -1 && 状态4 == 1)
                            {
                                AddLine(spt, nl.Start, i + 1);
                                AddLine(nl.End, ept, i + 1);
                                return;
                            }
                        }
                    }
                    else if (状态1 != 状态2)
                    {
                        // Only the start lies on nl's line: if it falls strictly inside nl and is
                        // not one of its ends, nl is split there, the far half becoming a new
                        // edge.
                        if (状态1 == 0)
                        {
                            if (!spt.Equality(nl.Start) && !spt.Equality(nl.End))
                            {
                                tspt = nl.N * ((Pointf)spt - (Pointf)nl.Start);
                                if (tspt > 0 && tspt < nl.Length)
                                {
                                    mEdges.Add(new LINE(spt, nl.End));
                                    nl.End = spt;
                                }
                            }
                        }
                        else if (状态2 == 0)
                        {
                            if (!ept.Equality(nl.Start) && !ept.Equality(nl.End))
                            {
                                tspt = nl.N * ((Pointf)ept - (Pointf)nl.Start);
                                if (tspt > 0 && tspt < nl.Length)
                                {
                                    mEdges.Add(new LINE(ept, nl.End));
                                    nl.End = ept;
                                }
                            }
                        }
                        else
                        {
                            // Ends on opposite sides: nl's own ends are tested against the new
                            // segment's line the same way, using its unit direction tv.
                            Vectorf tv = ((Pointf)ept - (Pointf)spt).Normal();
                            float ts1, ts2;

                            ts1 = tv.R90 * ((Pointf)nl.Start - (Pointf)spt);
                            ts2 = tv.R90 * ((Pointf)nl.End - (Pointf)spt);
                            状态1 = Three(ts1);
                            状态2 = Three(ts2);

                            // nl's start lies on the new segment's line and is not one of its
                            // ends: the new segment is added as two pieces meeting there instead
                            // of whole.
                            if (状态1 == 0)
                            {
                                if (!nl.Start.Equality(spt) && !nl.Start.Equality(ept))
                                {
                                    AddLine(spt, nl.Start, i + 1);
                                    AddLine(ept, nl.Start, i + 1);
                                    return;
                                }
                            }
                            else if (状态2 == 0)
                            {
                                if (!nl.End.Equality(spt) && !nl.End.Equality(ept))
                                {
                                    AddLine(spt, nl.End, i + 1);
                                    AddLine(ept, nl.End, i + 1);
                                    return;
                                }
                            }
                            else if (状态1 != 状态2)
                            {
                                float tf = v1 / (v1 - v2);

                                POINT np = AddPoint((Pointf)spt + ((Pointf)ept - (Pointf)spt) * tf);

                                AddLine(spt, np, i + 1);
                                AddLine(np, ept, i + 1);

                                mEdges.Add(new LINE(np, nl.End));
                                nl.End = np;
                                return;
                            }
                        }
                    }
                }
            }

            // No edge absorbed or split the segment, so it is stored, possibly trimmed above.
            mEdges.Add(new LINE(spt, ept));
        }

        /// <summary>
        /// Peels off dangling chains: each point with exactly one neighbor is marked, unlinked and
        /// its neighbor checked the same way, so a tail T to U hanging from a triangle corner U
        /// loses T and its edge, while U, still with two neighbors, stays. Marked points and every
        /// edge touching one are then removed.
        /// </summary>
        void Delsolitary()
        {
            foreach (POINT p in mPoints)
            {
                p.Relieve();
            }

            mEdges.RemoveAll(e => e.Start.Sign > 0 || e.End.Sign > 0);

            mPoints.RemoveAll(e => e.Sign > 0);
        }

        public void Place(Pointf pt)
        {
        }

        /// <summary>
        /// A network vertex; Sign is 0 normally and 1 once Relieve marks it for removal, and
        /// mPoints holds its neighbors, kept symmetric by Join and JoinDel.
        /// </summary>
        class POINT
        {
            public int Sign;
            private float mX, mY;
            private List<POINT> mPoints = new List<POINT>(4);

            public POINT(float x, float y)
            {
                X = x;
                Y = y;
                Sign = 0;
            }

            public POINT(Pointf pt)
            {
                X = pt.X;
                Y = pt.Y;
            }

            /// <summary>
            /// NaN coordinates are stored as 0.
            /// </summary>
            public float X { get { return mX; } set { mX = float.IsNaN(value) ? 0 : value; } }

            public float Y { get { return mY; } set { mY = float.IsNaN(value) ? 0 : value; } }

            /// <summary>
            /// Two points count as equal when each axis differs by less than one and the squared
            /// distance is at most one: an offset of (0.6, 0.8) is equal (0.36 + 0.64 = 1), (0.8,
            /// 0.8) is not (1.28).
            /// </summary>
            public bool Equality(Pointf pt)
            {
                float df, df2;

                df = Math.Abs(pt.X - X);
                df2 = Math.Abs(pt.Y - Y);

                if (df >= 1 || df2 >= 1)
                {
                    return false;
                }
                if (df * df + df2 * df2 > 1)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Same tolerance against another POINT.
            /// </summary>
            public bool Equality(POINT pt)
            {
                float df, df2;

                df = Math.Abs(pt.X - X);
                df2 = Math.Abs(pt.Y - Y);

                if (df >= 1 || df2 >= 1)
                {
                    return false;
                }
                if (df * df + df2 * df2 > 1)
                {
                    return false;
                }

                return true;
            }

            public static explicit operator Pointf(POINT pt)
            {
                return new Pointf(pt.mX, pt.mY);
            }

            /// <summary>
            /// Links both ways without duplicates.
            /// </summary>
            public void Join(POINT pt)
            {
                if (!mPoints.Contains(pt))
                {
                    mPoints.Add(pt);
                }

                if (!pt.mPoints.Contains(this))
                {
                    pt.mPoints.Add(this);
                }
            }

            public void JoinDel(POINT pt)
            {
                mPoints.Remove(pt);
                pt.mPoints.Remove(this);
            }

            /// <summary>
            /// Does nothing for a point already marked or with other than one neighbor, which also
            /// ends the recursion along a chain.
            /// </summary>
            public void Relieve()
            {
                if (Sign > 0 || Count != 1)
                {
                    return;
                }

                Sign = 1;
                POINT np = mPoints[0];
                JoinDel(np);
                np.Relieve();
            }

            public int Count { get { return mPoints.Count; } }
        }

        /// <summary>
        /// An edge between two shared points, oriented so Start has the smaller X, or the smaller Y
        /// when X is equal; mN is tv.Normal() of the Start-to-End vector, which Length and the side
        /// tests use as a unit direction. Construction joins the two points as neighbors.
        /// </summary>
        class LINE
        {
            public int Sign;
            POINT mSp, mEp;
            Vectorf mN;

            public LINE(POINT sp, POINT ep)
            {
                mSp = sp;
                mEp = ep;
                Vectorf tv = new Vectorf(ep.X - sp.X, ep.Y - sp.Y);

                if (tv.X < 0 || (tv.X == 0 && tv.Y < 0))
                {
                    mSp = ep;
                    mEp = sp;
                    tv = -tv;
                }

                tv = tv.Normal();
                mN = tv;

                mSp.Join(mEp);
            }

            /// <summary>
            /// Replacing an end moves the neighbor link: the old pair is unlinked and the new one
            /// linked. N and the orientation are kept, which fits the splits in AddLine since they
            /// put the new end on the edge between its old ends.
            /// </summary>
            public POINT Start
            {
                get { return mSp; }
                set
                {
                    mSp.JoinDel(mEp);
                    mSp = value;
                    mSp.Join(mEp);
                }
            }

            public POINT End
            {
                get { return mEp; }
                set
                {
                    mSp.JoinDel(mEp);
                    mEp = value;
                    mSp.Join(mEp);
                }
            }

            public Vectorf N { get { return mN; } }

            /// <summary>
            /// Projection of End minus Start onto N, which equals the distance between the ends
            /// when N has unit length.
            /// </summary>
            public float Length { get { return mN.X * (mEp.X - mSp.X) + mN.Y * (mEp.Y - mSp.Y); } }

            /// <summary>
            /// Y on the edge's line at the given x; strips only pass lines that reach into them
            /// from both sides, and such a line cannot be vertical because every strip boundary is
            /// a point's X.
            /// </summary>
            public float High(float x)
            {
                float f = (x - mSp.X) / mN.X;
                return mSp.Y + mN.Y * f;
            }
        }

        /// <summary>
        /// An edge's extent inside one cell: in a strip X and Y are the line's heights at the left
        /// and right boundaries, in a vertical cell they are the segment's start and end Y.
        /// </summary>
        class EDGE
        {
            public float X, Y;

            public LINE Line;

            public EDGE(float x, float y, LINE l)
            {
                X = x;
                Y = y;
                Line = l;
            }

            /// <summary>
            /// -1 when pt is below both heights, 1 when above both, 0 when both heights and pt.Y
            /// match; otherwise the side of the line, with a band of one unit counting as on it.
            /// </summary>
            public int Position(Pointf pt)
            {
                if (pt.Y < X && pt.Y < Y)
                {
                    return -1;
                }
                if (pt.Y > X && pt.Y > Y)
                {
                    return 1;
                }
                if (X == Y && pt.Y == X)
                {
                    return 0;
                }

                float f = Line.N.R90 * (pt - (Pointf)Line.Start);

                return Three(f);
            }
        }

        /// <summary>
        /// A cell at a single X, linked to the strip before it (Fist) and after it (Last); Edges
        /// holds the vertical lines lying at that X.
        /// </summary>
        class VERTICAL : CELL
        {
            public STRIP Fist, Last;

            public float mX;

#pragma warning disable
            private List<EDGE> Edges = new List<EDGE>();
#pragma warning restore

            public VERTICAL(float x)
            {
                mX = x;
            }

            /// <summary>
            /// Appends a strip after this cell and a new vertical cell at x after the strip,
            /// returning the new vertical cell so the chain can keep growing.
            /// </summary>
            public CELL Add(float x)
            {
                STRIP ns = new STRIP();

                ns.Fist = this;

                this.Last = ns;

                return ns.Add(x);
            }

            /// <summary>
            /// A vertical line at this X is stored here and goes no further; any other line is
            /// passed on to the right.
            /// </summary>
            public void AddLine(LINE l)
            {
                if (l.Start.X == l.End.X && l.Start.X == mX)
                {
                    Edges.Add(new EDGE(l.Start.Y, l.End.Y, l));
                    return;
                }

                if (Last != null)
                {
                    Last.AddLine(l);
                }
            }

            /// <summary>
            /// Sorts vertical edges by their start Y, then sorts the rest of the chain.
            /// </summary>
            public void Sort()
            {
                Edges.Sort((a, b) => a.X.CompareTo(b.X));

                if (Last != null)
                {
                    Last.Sort();
                }
            }

            /// <summary>
            /// Points left of this X belong to earlier cells; a point exactly at this X stops here
            /// when it lies on one of the vertical edges, and otherwise continues right.
            /// </summary>
            public void Place(Pointf pt)
            {
                if (pt.X < mX)
                {
                    return;
                }

                if (pt.X == mX)
                {
                    for (int i = 0; i < Edges.Count; i++)
                    {
                        if (pt.Y >= Edges[i].X && pt.Y <= Edges[i].Y)
                        {
                            return;
                        }
                    }
                }

                if (Last != null)
                {
                    Last.Place(pt);
                }
            }

            public void Query()
            {
            }
        }

        /// <summary>
        /// The open band between two vertical cells, holding the non-vertical edges that cross it.
        /// </summary>
        class STRIP : CELL
        {
            public VERTICAL Fist, Last;

            List<EDGE> Edges = new List<EDGE>();

            public STRIP()
            {
            }

            public CELL Add(float x)
            {
                VERTICAL nv = new VERTICAL(x);

                nv.Fist = this;

                Last = nv;

                return nv;
            }

            public float Left { get { return Fist.mX; } }

            public float Right { get { return Last.mX; } }

            /// <summary>
            /// Lines ending at or before Left cannot reach any later cell, so the hand-off stops;
            /// lines spanning into the band are recorded with their heights at both boundaries, and
            /// all others move right.
            /// </summary>
            public void AddLine(LINE l)
            {
                if (l.End.X <= Left)
                {
                    return;
                }

                if (l.Start.X < Right && l.End.X > Left)
                {
                    Edges.Add(new EDGE(l.High(Left), l.High(Right), l));
                }

                Last.AddLine(l);
            }

            public void Sort()
            {
                Edges.Sort((a, b) => Comparer(a, b));

                Last.Sort();
            }

            /// <summary>
            /// Orders edges bottom to top: one lower at both boundaries comes first, edges sharing
            /// a height at one boundary compare by the other, and edges that cross within the strip
            /// compare equal. For a = (0, 10) and b = (5, 20), a sorts first.
            /// </summary>
            private int Comparer(EDGE a, EDGE b)
            {
                if (a.X > b.X && a.Y > b.Y)
                {
                    return 1;
                }
                if (a.X < b.X && a.Y < b.Y)
                {
                    return -1;
                }
                if (a.X == b.X)
                {
                    return a.Y.CompareTo(b.Y);
                }
                if (a.Y == b.Y)
                {
                    return a.X.CompareTo(b.X);
                }

                return 0;
            }

            /// <summary>
            /// A point left of Right belongs to this strip. It is ignored unless there are at least
            /// two edges and it lies above the lowest; scanning upward, landing on an edge stops,
            /// and at the first edge above it the edge below gets bit 2 and the one above bit 1.
            /// With edges at heights 0 and 100 and pt.Y = 50, edge 0 gets 2 and edge 1 gets 1. A
            /// pair already carrying those bits is left unchanged.
            /// </summary>
            public void Place(Pointf pt)
            {
                if (pt.X < Right)
                {
                    if (Edges.Count > 1)
                    {
                        int i1, i2;

                        i1 = Edges[0].Position(pt);

                        if (i1 < 1)
                        {
                            return;
                        }

                        for (int i = 1; i < Edges.Count; i++)
                        {
                            i2 = Edges[i].Position(pt);
                            if (i2 == 0)
                            {
                                return;
                            }
                            if (i2 == -1)
                            {
                                if ((Edges[i - 1].Line.Sign & 2) != 0 && (Edges[i].Line.Sign & 1) != 0)
                                {
                                    break;
                                }

                                Edges[i - 1].Line.Sign |= 2;
                                Edges[i].Line.Sign |= 1;
                                return;
                            }
                        }
                    }

                    return;
                }

                Last.Place(pt);
            }

            public void Query()
            {
            }
        }

        /// <summary>
        /// Builds the cell chain for a network; the constructor first removes dangling chains from
        /// the network itself.
        /// </summary>
        public class Query
        {
            CELL mCell;

            public Query(Network n)
            {
                n.Delsolitary();

                List<float> sl = new List<float>();

                for (int i = 0; i < n.mPoints.Count; i++)
                {
                    sl.Add(n.mPoints[i].X);
                }
                // Distinct X values are sorted and become vertical cells with strips between; X
                // values {0, 50, 100} give V(0), S(0 to 50), V(50), S(50 to 100), V(100). Fewer
                // than two leave mCell null, and Place then does nothing.
                sl = sl.Distinct().ToList();

                if (sl.Count < 2)
                {
                    return;
                }

                sl.Sort();

                mCell = new VERTICAL(sl[0]);

                CELL cc = mCell;

                for (int i = 1; i < sl.Count; i++)
                {
                    cc = cc.Add(sl[i]);
                }

                for (int i = 0; i < n.mEdges.Count; i++)
                {
                    // Marks left by earlier placements are cleared before the edges are
                    // distributed from the leftmost cell.
                    n.mEdges[i].Sign = 0;
                    mCell.AddLine(n.mEdges[i]);
                }

                mCell.Sort();
            }

            /// <summary>
            /// Walks the chain from the left to pt's cell; the result is left in the edges' Sign
            /// bits.
            /// </summary>
            public void Place(Pointf pt)
            {
                if (mCell == null)
                {
                    return;
                }
                mCell.Place(pt);
            }
        }

        /// <summary>
        /// The shared shape of vertical cells and strips, so the chain can be built, filled, sorted
        /// and walked without knowing which kind each link is.
        /// </summary>
        interface CELL
        {
            CELL Add(float x);

            void AddLine(LINE l);

            void Sort();

            void Place(Pointf pt);

            void Query();
        }
    }
}
