/*
 * Models a planar face as an array of Loop outlines plus a normal taken from its loop. The public
 * constructor leaves the face with no loops. The internal one builds a single loop from points and
 * keeps it only if Loop accepted them. ShareFace tests whether two faces lie on nearly the same
 * plane with the same orientation. Slice collects the points where a cutting plane crosses the
 * loops, merging near-identical points into a caller's list through AddPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Grand
{
    public class Face
    {
        private Loop[] mLoops;

        private Vector3d mN;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Face()
        { }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Face(IList<Point3d> pts)
        {
            Loop lp = new Loop(pts);
            if (lp.Count > 0)
            {
                this.mLoops = new Loop[] { lp };
                // mN is set only here; a face without loops keeps the default vector.
                this.mN = lp.Normal();
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (mLoops != null)
                {
                    return mLoops.Length;
                }
                return 0;
            }
        }

        public Loop this[int i]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mLoops[i];
            }
        }

        public Point3d BasicPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns the first point of the first loop that has any points, or Point3d.ZERO
                // if no loop does.
                if (Count == 0)
                {
                    return Point3d.ZERO;
                }
                for (int i = 0; i < Count; ++i)
                {
                    if (this[i].Count > 0)
                    {
                        return this[i][0];
                    }
                }
                return Point3d.ZERO;
            }
        }

        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Count == 0)
                {
                    return true;
                }
                // A face counts as empty unless some loop has more than two points.
                for (int i = 0; i < Count; ++i)
                {
                    if (this[i].Count > 2)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ShareFace(Face face)
        {
            // The normals must point almost the same way. For unit normals, a dot product above
            // 0.99996 allows about half a degree between them, and opposite normals fail.
            if (IsEmpty || face.IsEmpty || !(this.mN * face.mN > 0.99996))
            {
                return false;
            }
            // Distance of the other face's base point from this face's plane, measured along mN.
            // More than 1.0 means the planes are parallel but apart.
            double dis = Math.Abs(this.mN * (face.BasicPoint - BasicPoint));
            if (dis > 1.0)
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int AddPoint(List<Point3d> list, Point3d pt)
        {
            // Linear search with Loop.EqualsPoint: a point within distance 1.0 of an existing
            // entry reuses that entry's index instead of being added.
            for (int i = 0; i < list.Count; ++i)
            {
                if (Loop.EqualsPoint(list[i], pt))
                {
                    return i;
                }
            }
            list.Add(pt);
            return list.Count - 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Slice(Point3d pt, Vector3d n, List<Point3d> list)
        {
            if (IsEmpty)
            {
                return;
            }
            // Every loop adds its plane crossings to this one list; fewer than two crossings ends
            // the slice.
            List<Point3d> pts = new List<Point3d>();
            for (int i = 0; i < Count; ++i)
            {
                this[i].Slice(pt, n, pts);
            }
            if (pts.Count < 2)
            {
                return;
            }
            // ax is the normalized % product of the face normal and the cutting normal. Crossings
            // are ordered by their projection on ax, measured from the first crossing.
            Vector3d an = this.mN % n;
            Vector3d ax = an.Normal();
            List<Tuple<double, int>> idxs = new List<Tuple<double, int>>(pts.Count);
            Point3d basic = pts[0];
            for (int i = 0; i < pts.Count; ++i)
            {
                // Each entry pairs a point's signed offset along ax with its index in the caller's
                // list.
                idxs.Add(new Tuple<double, int>(ax * (pts[i] - basic), AddPoint(list, pts[i])));
            }
            // Orders the entries by ascending offset along ax.
            idxs.Sort((Tuple<double, int> a, Tuple<double, int> b) => { return a.Item1.CompareTo(b.Item1); });
        }
    }
}
