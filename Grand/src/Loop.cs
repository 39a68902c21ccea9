/*
 * Holds a closed outline as an array of 3D points, with indices that wrap so that -1 and Count
 * reach the last and first point. The point-list constructor drops repeated points within distance
 * 1.0, including a closing copy of the first point. It keeps the loop only if at least three
 * points remain; otherwise Count is 0. Normal gives Face its orientation, and Slice appends the
 * points where a plane cuts the outline. ToClipper and the Polygon constructor convert between
 * these 3D points and a 2D Polygon through an origin and a matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Grand
{
    public class Loop
    {
        private Point3d[] mPoints;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Loop()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool EqualsPoint(Point3d a, Point3d b)
        {
            Vector3d v = a - b;
            // Returns false early when the X components differ by more than 1.0. Otherwise it
            // accepts points whose squared distance is at most 1.0.
            if (Math.Abs(v.X) > 1.0 || Math.Abs(v.X) > 1.0 || Math.Abs(v.X) > 1.0)
            {
                return false;
            }
            return v.X * v.X + v.Y * v.Y + v.Z * v.Z <= 1.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool SlopesEqual(Point3d a, Point3d b, Point3d c)
        {
            // Returns false for every input, so the steps below that call it never skip a point.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Loop(IList<Point3d> pts)
        {
            if (pts == null || pts.Count < 3)
            {
                return;
            }
            int e1 = pts.Count - 1;
            // Walks e1 back past trailing points equal to the first point, which drops a closing
            // duplicate, and then past trailing repeats of the same point.
            while (e1 > 0 && EqualsPoint(pts[0], pts[e1]))
            {
                --e1;
            }
            while (e1 > 0 && EqualsPoint(pts[e1], pts[e1 - 1]))
            {
                --e1;
            }
            if (e1 < 2)
            {
                return;
            }
            int e2 = 0;
            // Skips leading points that repeat their successor, keeping the last copy.
            while (e2 < e1 && EqualsPoint(pts[e2], pts[e2 + 1]))
            {
                ++e2;
            }
            if (e1 - e2 < 2)
            {
                return;
            }
            while (e2 < e1 - 1 && SlopesEqual(pts[e1 - 0], pts[e2 + 0], pts[e2 + 1]))
            {
                ++e2;
            }
            if (e1 - e2 < 2)
            {
                return;
            }
            List<Point3d> ps = new List<Point3d>(pts.Count);
            ps.Add(pts[e2]);
            // e takes the old e2, the point just added, and e2 moves on to the next point. A point
            // is skipped when it equals its successor. For A, B, B, C, A the closing A and one B
            // are dropped, so ps becomes A, B, C.
            for (int e = e2++; e2 < e1; ++e2)
            {
                if (EqualsPoint(pts[e2], pts[e2 + 1]) || SlopesEqual(pts[e + 0], pts[e2 + 0], pts[e2 + 1]))
                {
                    continue;
                }
                ps.Add(pts[e2]);
                e = e2;
            }
            // pts[e1] is added after the loop, because the loop stops before reaching it.
            ps.Add(pts[e1]);
            if (ps.Count < 3)
            {
                return;
            }
            this.mPoints = ps.ToArray();
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                if (mPoints != null)
                {
                    return mPoints.Length;
                }
                return 0;  
            }
        }

        public Point3d this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Wraps only once, so valid indices run from -Count to 2*Count - 1. Normal relies
                // on this for idx - 1 and idx + 1.
                if (i < 0)
                {
                    i = i + Count;
                }
                if (i >= Count)
                {
                    i = i - Count;
                }
                return this.mPoints[i];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bound3d GetBounds()
        {
            // Adds each point to a Bound3d.Infinity start value; an empty loop returns that start
            // value.
            Bound3d b = Bound3d.Infinity;
            for (int i = 0; i < Count; ++i)
            {
                b.Add(this.mPoints[i]);
            }
            return b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Loop Clone()
        {
            Loop p = new Loop();
            if (Count > 0)
            {
                // ToArray gives the clone its own array; an empty loop clones to another empty
                // loop.
                p.mPoints = this.mPoints.ToArray(); 
            }
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Vector3d Normal() 
        {
            // Finds the vertex that is smallest under Point3d's < operator, then combines the edge
            // vectors to its neighbours with %. Face calls this only on loops that have points.
            int idx = 0;
            for (int i = 1; i < Count; ++i)
            {
                if (this[i] < this[idx])
                {
                    idx = i;
                }
            }
            Vector3d v1 = this[idx - 1] - this[idx];
            Vector3d v2 = this[idx + 1] - this[idx];
            Vector3d f = v1 % v2;
            return f.Normal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Loop(Polygon pth, Point3d pt, Matrax3d m)
        {
            if (pth.Count < 3)
            {
                return;
            }
            this.mPoints = new Point3d[pth.Count];
            for (int i = 0; i < pth.Count; ++i)
            {
                // Each 2D point is placed at z = 0, transformed by m and offset from pt.
                Vector3d v = m * new Vector3d(pth[i].X, pth[i].Y, 0.0);
                this.mPoints[i] = pt + v;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ToClipper(Polygons polygons, Point3d pt, Matrax3d m)
        {
            if (Count < 3)
            {
                return;
            }
            Polygon pth = new Polygon();
            pth.mPoints = new Point2d[Count];
            for (int i = 0; i < Count; ++i)
            {
                // Mirrors the Polygon constructor: offset from pt, transform by m, then drop Z.
                Vector3d v = this.mPoints[i] - pt;
                v = m * v;
                pth.mPoints[i] = new Point2d(v.X, v.Y);
            }
            polygons.Add(pth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ThreeStates(double d)
        {
            // Classifies a projection onto the plane normal: 0 within 1e-6 of the plane, 1 on the
            // positive side, 2 on the negative side. The codes index cts in Slice.
            const double p = 1e-6;
            if (-p < d && d < p)
            {
                return 0;
            }
            if (d < 0.0)
            {
                return 2;
            }
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int CIndex(int t)
        {
            // Same single wrap as the indexer, but returns the index instead of the point.
            if (t < 0)
            {
                t = t + Count;
            }
            if (t >= Count)
            {
                t = t - Count;
            }
            return t;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Slice(Point3d pt, Vector3d n, List<Point3d> pts)
        {
            if (Count < 3)
            {
                return;
            }

            // cts counts the vertices in each state; ds and stas keep each vertex's projection and
            // state for the edge pass below.
            int[] cts = new int[3];
            double[] ds = new double[Count];
            int[] stas = new int[Count];
            for (int i = 0; i < Count; ++i)
            {
                ds[i] = n * (this.mPoints[i] - pt);
                stas[i] = ThreeStates(ds[i]);
                ++cts[stas[i]];
            }
            // With no vertex strictly off the plane, the loop lies in the plane and nothing is
            // added.
            if (cts[1] == 0 && cts[2] == 0)
            {
                return;
            }
            // Vertices only on the positive side or on the plane mean the loop only touches the
            // plane.
            if (cts[1] > 0 && cts[2] == 0)//交界
            {
                return;
            }
            // With no vertex on the positive side, fewer than two on-plane vertices add nothing.
            if (cts[1] == 0 && cts[0] < 2)//交界
            {
                return;
            }

            for (int e = 0, s = Count - 1; e < Count; s = e++)
            {
                // An on-plane vertex is added when its predecessor and successor are in different
                // states. Examples are passing from side 1 to side 2 through the vertex, or either
                // end of an edge that lies in the plane.
                if (stas[e] == 0)
                {
                    if (stas[s] != stas[e == Count - 1 ? 0 : e + 1])//接前
                    {
                        pts.Add(this[e]);
                    }
                }
                else if (stas[s] != 0 && ((stas[s] > 1) != (stas[e] > 1)))//两侧
                {
                    // Endpoints on opposite sides give an interpolated crossing at t = ds[s] /
                    // (ds[s] - ds[e]) from s. For example, projections 2 and -1 give t = 2/3 along
                    // the edge.
                    pts.Add(this[s] + (this[e] - this[s]) * (ds[s] / (ds[s] - ds[e])));
                }
            }
            return;

            // This second pass would append crossings again using a different rule; it is not
            // reached, since the first pass already appends every crossing.
            double d0 = n * (this[-1] - pt);
            int s0 = ThreeStates(d0);
            for (int e = 0, s = Count - 1; e < Count; s = e++)
            {
                double d1 = n * (this[e] - pt);
                int s1 = ThreeStates(d1);
                if (s0 != s1)
                {
                    if (s1 == 0)
                    {
                        pts.Add(this[e]);
                    }
                    else if (s0 != 0)
                    {
                        pts.Add(this[s] + (this[e] - this[s]) * (d0 / (d0 - d1)));
                    }
                }
                d0 = d1;
                s0 = s1;
            }
        }
    }
}
