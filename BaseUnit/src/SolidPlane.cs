/*
 * SolidPlane is one planar face of a solid, kept as corner points and the edges between them.
 * Points within one unit of each other are treated as one, and an edge added twice cancels, so
 * adding a face's triangles leaves only its outline. Merge joins collinear edges into single
 * edges. SetPointVector gathers, at each corner, the normals of the planes meeting there, and
 * OffBao then moves each corner along those normals. Edges hold indexes into the shared point
 * list, so moving a point moves every edge that ends there.
 */
using System.Collections.Generic;
using System.Linq;
using BaseLib;
using Grand;
using Snow;

namespace BaseUnit
{
    public class SolidPlane
    {
        /// <summary>
        /// An edge stored as two indexes into the owner's point list. Vector is its unit direction
        /// at creation and is not updated when SI, EI or the points change.
        /// </summary>
        private class pLine
        {
            private List<pPoint> PS;
            public int SI, EI;
            public Vector3d Vector;

            public pLine(List<pPoint> ps, int s, int e)
            {
                SI = s;
                EI = e;
                PS = ps;
                Vector = (EP - SP).Normal();
            }

            public Point3d SP
            {
                get { return PS[SI].Point; }
            }

            public Point3d EP
            {
                get { return PS[EI].Point; }
            }

            public bool Add(pLine lx)
            {
                // Joins only an edge that starts where this one ends, or ends where this one
                // starts, and only when both point the same way within about 0.8 degrees (dot
                // above 0.9999). The joined edge takes over the far end, and reversed edges are
                // never joined.
                if (lx.SI != EI && lx.EI != SI)
                {
                    return false;
                }
                double t = Vector*lx.Vector;
                if (!(t > 0.9999))
                {
                    return false;
                }
                if (lx.SI == EI)
                {
                    EI = lx.EI;
                }
                else
                {
                    SI = lx.SI;
                }
                return true;
            }
        }

        private class pPoint
        {
            public Point3d Point;

            public pPoint(Point3d pt)
            {
                Point = pt;
            }

            /// <summary>
            /// Distinct normals of the planes sharing this corner; SetN fills it, and Change uses
            /// and clears it.
            /// </summary>
            private List<Vector3d> VS = new List<Vector3d>();

            public void SetN(pPoint pt, Vector3d v)
            {
                // Only an exactly equal point counts, and a normal parallel or opposite to one
                // already stored is skipped.
                if (pt.Point != Point)
                {
                    return;
                }
                foreach (var a in VS)
                {
                    double dot = v*a;
                    if (dot.Abs() > 0.9999)
                    {
                        return;
                    }
                }
                VS.Add(v);
            }

            /// <summary>
            /// One normal moves the point along it by off. With two or more, lines are built from
            /// the offset points. With exactly two, the result is a point on l3, recomputed through
            /// Vector3d.ZAxis at height z when it lies above z. With three or more, l3 is
            /// intersected using the third normal, falling back to the two-normal point when that
            /// gives none. VS is cleared afterwards, so a second call without SetN changes nothing.
            /// </summary>
            public void Change(int off, double z)
            {
                if (VS.Count == 0)
                {
                    return;
                }
                if (VS.Count == 1)
                {
                    Point += VS[0]*off;
                    VS.Clear();
                    return;
                }
                Line3d l1 = new Line3d(Point + VS[0] * off, VS[0]);
                Line3d l2 = new Line3d(Point + VS[1] * off, VS[1]);
                Line3d l3 = new Line3d(l1, l2);
                if (VS.Count == 2)
                {
                    double d = l3.Distance(Point);
                    Point3d? pi = l3.Point + l3.Vector*d;
                    if (pi.Value.Z > z)
                    {
                        pi = l3.Intersection(Vector3d.ZAxis, new Point3d(pi.Value.X, pi.Value.Y, z));
                    }
                    Point = pi.Value;
                }
                else
                {
                    Point3d? pe = l3.Intersection(VS[2], Point + VS[2]*off);
                    if (pe != null)
                    {
                        Point = pe.Value;
                    }
                    else
                    {
                        double d = l3.Distance(Point);
                        Point = l3.Point + l3.Vector*d;
                    }
                }
                VS.Clear();
            }
        }

        private List<pPoint> Points = new List<pPoint>();
        private List<pLine> Lines = new List<pLine>();

        internal Vector3d Vector;

        internal SolidPlane(Point3d p1, Point3d p2, Point3d p3)
        {
            // The normal is the cross product of two edges, so its sign depends on the order of
            // p1, p2, p3.
            Vector = ((p2 - p1) % (p3 - p1)).Normal().R();
            AddFace(p1, p2, p3);
        }

        internal SolidPlane(SolidPlane p)
        {
            Vector = p.Vector;
            // The copy gets fresh points, without their gathered normals, and edges bound to the
            // new list, so moving the copy leaves the source alone.
            Points = p.Points.Select(o => new pPoint(o.Point)).ToList();
            Lines = p.Lines.Select(o => new pLine(Points, o.SI, o.EI)).ToList();
        }

        private SolidPlane() { }

        /// <summary>
        /// Each path is a closed loop of indexes into list: consecutive entries become edges, and
        /// the last entry joins back to the first. A one-entry path adds no edge.
        /// </summary>
        internal SolidPlane(Vector3d n, FacePointList list, List<List<int>> pths)
        {
            Vector = n.R();
            foreach (var pth in pths)
            {
                int s = 0, f = 0;
                for (int i = 0; i < pth.Count; i++)
                {
                    int cs = AddPoint(list[pth[i]].Point);
                    if (i == 0)
                    {
                        f = cs;
                    }
                    else
                    {
                        Lines.Add(new pLine(Points, s, cs));
                        if (i == pth.Count - 1)
                        {
                            Lines.Add(new pLine(Points, cs, f));
                        }
                    }
                    s = cs;
                }
            }
        }

        public Point3d Point
        {
            get { return Points[0].Point; }
        }

        private bool Pick(Point3d a, Point3d b)
        {
            // A per-axis check rejects distant points before the squared distance is computed; two
            // points count as one when they are at most 1 unit apart.
            if ((a.X - b.X).Abs() > 1 || (a.Y - b.Y).Abs() > 1 || (a.Z - b.Z).Abs() > 1)
            {
                return false;
            }
            return (a - b).LengthSqrd() <= 1;
        }

        private int AddPoint(Point3d pt)
        {
            // Returns the index of the first stored point within that tolerance, appending pt only
            // when none matches.
            int i = 0;
            for (; i < Points.Count; i++)
            {
                if (Pick(pt, Points[i].Point))
                {
                    break;
                }
            }
            if (i == Points.Count)
            {
                Points.Add(new pPoint(pt));
            }
            return i;
        }

        private void AddLine(int s, int e)
        {
            // An edge already present in either direction is removed instead of added. Two
            // triangles sharing a diagonal add it twice, so it cancels and only the four outer
            // edges remain.
            for (int i = 0; i < Lines.Count; i++)
            {
                if ((Lines[i].SI == s && Lines[i].EI == e) ||
                    (Lines[i].SI == e && Lines[i].EI == s))
                {
                    Lines.RemoveAt(i);
                    return;
                }
            }
            Lines.Add(new pLine(Points, s, e));
        }

        public void AddFace(Point3d p1, Point3d p2, Point3d p3)
        {
            int n1 = AddPoint(p1);
            int n2 = AddPoint(p2);
            int n3 = AddPoint(p3);
            AddLine(n1, n2);
            AddLine(n2, n3);
            AddLine(n3, n1);
        }

        /// <summary>
        /// Returns a new plane in which runs of collinear outline edges are joined into single
        /// edges. The source plane's edges are not changed, because new pLine objects are
        /// created here; Add mutates only these copies in place.
        /// </summary>
        public SolidPlane Merge()
        {
            SolidPlane p = new SolidPlane();
            p.Vector = Vector;
            List<pLine> ls = Lines.Select(o => new pLine(Points, o.SI, o.EI)).ToList();
            while (ls.Count > 0)
            {
                // Take the first remaining edge and keep absorbing any edge that continues it
                // until a full scan finds none. Only the ends of the joined edge reach p, so
                // corners in the middle of a straight run disappear.
                pLine l = ls[0];
                ls.RemoveAt(0);
                while (ls.Count > 0)
                {
                    bool quit = true;
                    for (int i = 0; i < ls.Count; i++)
                    {
                        if (l.Add(ls[i]))
                        {
                            ls.RemoveAt(i);
                            quit = false;
                            break;
                        }
                    }
                    if (quit)
                    {
                        break;
                    }
                }
                int s = p.AddPoint(l.SP);
                int e = p.AddPoint(l.EP);
                p.AddLine(s, e);
            }
            return p;
        }

        public void Transform(Matrax3d m)
        {
            // Edge directions are not recomputed here, but Merge builds fresh edges from the
            // current points.
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i].Point = Points[i].Point.Transform(m);
            }
        }

        public void SetPointVector(List<SolidPlane> ss)
        {
            // When ss holds this plane too, as in BuZhiJin, every corner also receives this
            // plane's own normal. This must run for all planes before any OffBao, since offsetting
            // breaks the exact point match.
            foreach (var s in ss)
            {
                foreach (var a in Points)
                {
                    foreach (var b in s.Points)
                    {
                        a.SetN(b, s.Vector);
                    }
                }
            }
        }

        public void OffBao(int off, double z)
        {
            foreach (var p in Points)
            {
                p.Change(off, z);
            }
        }

        public SegmentLine3d[] GetLines()
        {
            return Lines.Select(k => new SegmentLine3d(k.SP, k.EP)).ToArray();
        }

        public void Draw(Geometry g)
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                g.DrawLine(Lines[i].SP, Lines[i].EP);
            }
        }
    }
}
