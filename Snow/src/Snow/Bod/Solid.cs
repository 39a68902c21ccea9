/*
 * Stores a triangle mesh as a point array plus an index array of triples, and builds the union of
 * two such meshes by splitting triangles. Union hands both solids to a private BooleanOperation,
 * which loads every triangle into one shared VertexList and cuts each solid's triangles with the
 * other solid's unsplit triangles. It then renumbers the vertices still in use and writes both
 * piece lists out as a new Solid. Each cut is classed by where its two ends fall on the triangle
 * being cut (vertex, edge or interior) and sent to a routine that replaces that triangle with two
 * to five pieces carrying its Normal2().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow.Cutting;
using Snow.Triangles;
using Snow.VertexCollections;
using Snow.Vertices;

namespace Snow.Bod
{
    /// <summary>
    /// Triangle k is vts[iis[3k]], vts[iis[3k+1]], vts[iis[3k+2]]; Draw and Combine step i from 2
    /// by 3, so indices after the last full triple are never read.
    /// </summary>
    public class Solid
    {
        Point3d[] vts;
        int[] iis;
        
        /// <summary>
        /// Moves each point in place and leaves iis alone, so the triangle layout is kept; a solid
        /// with no point array is left as it is.
        /// </summary>
        public void Transform(Matrax3d m)
        {
            if (vts == null) return;
            for (int i=0;i<vts.Length;i++)
            {
                vts[i] = vts[i].Transform(m);
            }
        }

        public Bound3d Bound {
            get
            {
                // An empty mesh, or one with fewer than three indices, reports Bound3d.Infinity
                // rather than a box built from no points.
                if (vts == null || iis == null || vts.Length == 0 || iis.Length < 3) return Bound3d.Infinity;
                return new Bound3d(vts);

            }
        }

        public void Draw(Geometry g)
        {
            // Starting at 2 and stepping by 3 visits the last index of each triple, with i-2 and
            // i-1 giving its other two corners.
            for (int i=2;i<iis.Length;i+=3)
            {
                g.DrawPolyline(new Point3d[] { vts[iis[i-2]], vts[iis[i-1]], vts[iis[i]] }, true);
            }
        }

        public static Solid Union(Solid a, Solid b)
        {
            // A fresh BooleanOperation per call matters because cuttersA and cuttersB start empty
            // only once, when the instance is built, and Combine never clears them.
            var bw = new BooleanOperation();
            return bw.Combine(a, b);
        }

        private class BooleanOperation
        {
            /// <summary>
            /// cuttersA and cuttersB hold unsplit copies of each solid's triangles, while fs and ts
            /// hold the triangles of a and b that get replaced by their pieces.
            /// </summary>
            List<Triangle> cuttersA = new List<Triangle>(), cuttersB = new List<Triangle>();
            VertexList vertices;
            List<Triangle> fs, ts;
            /// <summary>
            /// Matches vertices whose Index is still -1; Combine sets every vertex used by a
            /// surviving triangle to 0 first, so only unused ones match.
            /// </summary>
            Predicate<Vertex2> purge = delegate (Vertex2 a) {return a.Index==-1;};

            public Solid Combine(Solid a, Solid b)
            {
                // Solids whose bounds do not overlap cut nothing, so both are kept whole.
                if (cuttersA == null || cuttersB == null) return null;
                // vertices, fs and ts are rebuilt at the start of each call, so pieces from an
                // earlier call are not mixed in.
                this.vertices = new VertexList();
                fs = new List<Triangle>();
                ts = new List<Triangle>();

                for (int i = 2; i < a.iis.Length;i+=3)
                {
                    // Both solids go through the one VertexList, so a point that FindOrAdd matches
                    // in a and b becomes one shared vertex object.
                    var v0 = vertices.FindOrAdd(a.vts[a.iis[i - 2]]);
                    var v1 = vertices.FindOrAdd(a.vts[a.iis[i - 1]]);
                    var v2 = vertices.FindOrAdd(a.vts[a.iis[i]]);
                    var f = new Triangle(v0, v1, v2);
                    fs.Add(f);
                    // The cutter gets the Normal2() of the triangle just built from the same three
                    // vertices, so it keeps that orientation even after f is replaced by its
                    // pieces.
                    cuttersA.Add(new Triangle(v0, v1, v2, f.Normal2()));
                }

                for (int i = 2; i < b.iis.Length; i += 3)
                {
                    var v0 = vertices.FindOrAdd(b.vts[b.iis[i - 2]]);
                    var v1 = vertices.FindOrAdd(b.vts[b.iis[i - 1]]);
                    var v2 = vertices.FindOrAdd(b.vts[b.iis[i]]);
                    var f = new Triangle(v0, v1, v2);
                    ts.Add(f);
                    cuttersB.Add(new Triangle(v0, v1, v2, f.Normal2()));
                }

                // Each solid's original triangles cut the other solid's output list. cuttersA and cuttersB
                // hold copies made before any splitting, so the cutting triangles stay whole while
                // fs and ts are replaced by their pieces.
                Split(cuttersA, ts);
                Split(cuttersB, fs);


                // Marking every corner of every surviving piece with 0 keeps it from matching
                // purge; vertices referenced by no piece keep their old Index.
                for (int i = 0; i < fs.Count; i++)
                {
                    var f = fs[i];
                    f[0].Index = f[1].Index = f[2].Index = 0;
                }
                for (int i = 0; i < ts.Count; i++)
                {
                    var f = ts[i];
                    f[0].Index = f[1].Index = f[2].Index = 0;
                }

                vertices.RemoveMatching(purge);

                // Indices are reassigned only after the purge, so they run from 0 to Count-1 with
                // no gaps and match the positions in the ToPoints() array.
                for (int i = 0; i < vertices.Count(); i++)
                {
                    vertices[i].Index = i;
                }
                
                var ret = new Solid();
                ret.vts = vertices.ToPoints();
                // Three slots per piece; fs pieces are written first and ts pieces after, so p
                // ends exactly at the array length.
                ret.iis = new int[(fs.Count + ts.Count) * 3];

                int p = 0;
                for (int i = 0; i < fs.Count; i++)
                {
                    var f = fs[i];
                    ret.iis[p++] = f[0].Index;
                    ret.iis[p++] = f[1].Index;
                    ret.iis[p++] = f[2].Index;
                }
                for (int i = 0; i < ts.Count; i++)
                {
                    var f = ts[i];
                    ret.iis[p++] = f[0].Index;
                    ret.iis[p++] = f[1].Index;
                    ret.iis[p++] = f[2].Index;
                }

                return ret;
            }

            /// <summary>
            /// Each triangle of ta is tested against every triangle in tb. A piece replaces tb[j]
            /// in place and the other pieces are appended, so later cutters in ta also cut those
            /// pieces.
            /// </summary>
            void Split(List<Triangle> ta, List<Triangle> tb)
            {
                for (int i = 0; i < ta.Count; i++)
                {
                    // The count is read before the inner loop, so pieces appended while one cutter
                    // runs are not cut again by that same cutter.
                    int cnt = tb.Count;
                    for (int j = 0; j < cnt; j++)
                    {
                        var fs = Split(ta[i], tb[j]);
                        if (fs != null)
                        {
                            tb[j] = fs[0];
                            for (int d = 1; d < fs.Length; d++)
                            {
                                tb.Add(fs[d]);
                            }
                        }
                    }
                }
            }

            Triangle[] Split(Triangle a, Triangle b)
            {
                // A quick bounds test lets most pairs skip TryIntersect; null means b is left as
                // it is.
                if (!a.Bounds().Intersect(b.Bounds())) return null;
                TriangleCut b0, b1;
                if (!a.TryIntersect(b, out b0, out b1)) return null;
                // A cut needs at least two entries in b0; anything less leaves b whole.
                if (b0.Count()<2 || b0.Count() == 0) return null;
                return SplitByCuts(a, b, b0, b1);
            }

            Triangle[] SplitByCuts(Triangle a, Triangle b, TriangleCut b0, TriangleCut b1)
            {
                Point3d p0, p3;
                IntersectionKind i0;
                // The cut kept is the overlap of the two spans: the start with the larger
                // FirstDistance and, below, the end with the smaller SecondDistance. When b0's
                // start is taken, its kind comes from b1.ResultKind.
                if (b1.FirstDistance >= b0.FirstDistance)
                {
                    i0 = b1.FirstKind;
                    p0 = b1.FirstPoint;
                }
                else
                {
                    i0 = b1.ResultKind;
                    p0 = b0.FirstPoint;
                }

                IntersectionKind i2;
                if (b1.SecondDistance <= b0.SecondDistance)
                {
                    i2 = b1.SecondKind;
                    p3 = b1.SecondPoint;
                }
                else
                {
                    i2 = b1.ResultKind;
                    p3 = b0.SecondPoint;
                }

                // Each pair of end kinds selects one split routine. A cut from vertex to vertex
                // needs no new point, so b is left unchanged, and any pair not listed also returns
                // null.
                if (i0 == IntersectionKind.Vertex && i2 == IntersectionKind.Vertex) return null;
                if (i0 == IntersectionKind.Vertex && i2 == IntersectionKind.Edge) return SplitInTwo(b, p3, b1.SecondSource);
                if (i0 == IntersectionKind.Edge && i2 == IntersectionKind.Vertex) return SplitInTwo(b, p0, b1.FirstSource);
                if (i0 == IntersectionKind.Vertex && i2 == IntersectionKind.Interior) return SplitInThree(b, p3, b1.FirstSource);
                if (i0 == IntersectionKind.Interior && i2 == IntersectionKind.Vertex) return SplitInThree(b, p0, b1.SecondSource);
                if (i0 == IntersectionKind.Edge && i2 == IntersectionKind.Edge) return SplitEdgeToEdge(b, p0, p3, b1.FirstSource, b1.SecondSource);
                if (i0 == IntersectionKind.Edge && i2 == IntersectionKind.Interior) return SplitEdgeToInterior(b, p0, p3, b1.FirstSource);
                if (i0 == IntersectionKind.Interior && i2 == IntersectionKind.Edge) return SplitEdgeToInterior(b, p3, p0, b1.SecondSource);
                if (i0 == IntersectionKind.Interior && i2 == IntersectionKind.Interior)
                {
                    // Each corner of b is scored by the absolute product of n with (p3 minus that
                    // corner).Normal(); the highest score picks m, and j is its 1-based index.
                    // Ties fall to j = 3: with m2v = m1v = 0.9 and m0v = 0.2, neither strict test
                    // passes, so b[2] is chosen.
                    var n = (p0 - p3).Normal();
                    var m2v = Math.Abs(n * (p3 - b[0].Point()).Normal());
                    var m1v = Math.Abs(n * (p3 - b[1].Point()).Normal());
                    var m0v = Math.Abs(n * (p3 - b[2].Point()).Normal());
                    byte j;
                    Point3d m;
                    if (m2v>m1v && m2v > m0v)
                    {
                        j = 1;
                        m = b[0].Point();
                    }
                    else if (m1v > m0v && m1v > m2v)
                    {
                        j = 2;
                        m = b[1].Point();
                    }
                    else
                    {
                        j = 3;
                        m = b[2].Point();
                    }
                    // The cut end farther from the chosen vertex goes to SplitInteriorToInterior first. For example,
                    // with m at (0,0,0), p0 at (3,0,0) and p3 at (1,0,0), t0 is 3 and t1 is 1, so
                    // p0 is passed as b0.
                    var t0 = (m - p0).Length();
                    var t1 = (m - p3).Length();
                    if (t0 > t1)
                    {
                        return SplitInteriorToInterior(b, p0, p3, j);
                    }
                    else
                    {
                        return SplitInteriorToInterior(b, p3, p0, j);
                    }
                }
                return null;
            }

            /// <summary>
            /// c names the edge from c to the next corner in a[0], a[1], a[2] order, and v1 lies on
            /// it. For c = a[0], the pieces (a0, v1, a2) and (v1, a1, a2) share the line from v1 to
            /// the opposite corner and keep a's corner order. Any c other than a[0] or a[1] is
            /// treated as a[2].
            /// </summary>
            Triangle[] SplitInTwo(Triangle a, Point3d b0, Vertex2 c)
            {
                var v1 = vertices.FindOrAdd(b0);
                var fs = new Triangle[2];
                if (c.Equals(a[0]))
                {
                    fs[0] = new Triangle(a[0], v1, a[2], a.Normal2());
                    fs[1] = new Triangle(v1, a[1], a[2], a.Normal2());
                }
                else if (c.Equals(a[1]))
                {
                    fs[0] = new Triangle(a[1], v1, a[0], a.Normal2());
                    fs[1] = new Triangle(v1, a[2], a[0], a.Normal2());
                }
                else
                {
                    fs[0] = new Triangle(a[2], v1, a[1], a.Normal2());
                    fs[1] = new Triangle(v1, a[0], a[1], a.Normal2());
                }
                return fs;
            }

            /// <summary>
            /// v1 is inside a, so a becomes a fan of three triangles, one per edge, each meeting at
            /// v1. Every c gives the same three pieces; c only chooses which one comes first and so
            /// takes a's place in the list.
            /// </summary>
            Triangle[] SplitInThree(Triangle a, Point3d b0, Vertex2 c)
            {
                var v1 = vertices.FindOrAdd(b0);
                var fs = new Triangle[3];
                if (c.Equals(a[0]))
                {
                    fs[0] = new Triangle(a[0], a[1], v1, a.Normal2());
                    fs[1] = new Triangle(a[1], a[2], v1, a.Normal2());
                    fs[2] = new Triangle(a[2], a[0], v1, a.Normal2());
                }
                else if (c.Equals(a[1]))
                {
                    fs[0] = new Triangle(a[1], a[2], v1, a.Normal2());
                    fs[1] = new Triangle(a[2], a[0], v1, a.Normal2());
                    fs[2] = new Triangle(a[0], a[1], v1, a.Normal2());
                }
                else
                {
                    fs[0] = new Triangle(a[2], a[0], v1, a.Normal2());
                    fs[1] = new Triangle(a[0], a[1], v1, a.Normal2());
                    fs[2] = new Triangle(a[1], a[2], v1, a.Normal2());
                }
                return fs;
            }

            /// <summary>
            /// d0 and d1 name the edges holding v1 and v2, each given by its first corner in a[0],
            /// a[1], a[2] order. For d0 = a[0] and d1 = a[1], v1 lies on a0-a1 and v2 on a1-a2, so
            /// (v1, a1, v2) cuts off corner a1 and the four-sided rest is split along a0-v2.
            /// </summary>
            Triangle[] SplitEdgeToEdge(Triangle a, Point3d b0, Point3d b1, Vertex2 d0, Vertex2 d1)
            {
                var fs = new Triangle[3];
                var v1 = vertices.FindOrAdd(b0);
                var v2 = vertices.FindOrAdd(b1);
                if (d0.Equals(a[0]) && d1.Equals(a[1]))
                {
                    fs[0] = new Triangle(a[0], v1, v2, a.Normal2());
                    fs[1] = new Triangle(a[0], v2, a[2], a.Normal2());
                    fs[2] = new Triangle(v1, a[1], v2, a.Normal2());
                }
                else if (d0.Equals(a[1]) && d1.Equals(a[0]))
                {
                    fs[0] = new Triangle(a[0], v2, v1, a.Normal2());
                    fs[1] = new Triangle(a[0], v1, a[2], a.Normal2());
                    fs[2] = new Triangle(v2, a[1], v1, a.Normal2());
                }
                else if (d0.Equals(a[1]) && d1.Equals(a[2]))
                {
                    fs[0] = new Triangle(a[1], v1, v2, a.Normal2());
                    fs[1] = new Triangle(a[1], v2, a[0], a.Normal2());
                    fs[2] = new Triangle(v1, a[2], v2, a.Normal2());
                }
                else if (d0.Equals(a[2]) && d1.Equals(a[1]))
                {
                    fs[0] = new Triangle(a[1], v2, v1, a.Normal2());
                    fs[1] = new Triangle(a[1], v1, a[0], a.Normal2());
                    fs[2] = new Triangle(v2, a[2], v1, a.Normal2());
                }
                else if (d0.Equals(a[2]) && d1.Equals(a[0]))
                {
                    fs[0] = new Triangle(a[2], v1, v2, a.Normal2());
                    fs[1] = new Triangle(a[2], v2, a[1], a.Normal2());
                    fs[2] = new Triangle(v1, a[0], v2, a.Normal2());
                }
                else
                {
                    // Reached for d0 = a[0] with d1 = a[2]: v2 lies on a2-a0 and v1 on a0-a1, so
                    // corner a0 is cut off. Any other pair of d0 and d1 also ends here.
                    fs[0] = new Triangle(a[2], v2, v1, a.Normal2());
                    fs[1] = new Triangle(a[2], v1, a[1], a.Normal2());
                    fs[2] = new Triangle(v2, a[0], v1, a.Normal2());
                }
                return fs;
            }

            /// <summary>
            /// v1 lies on the edge starting at d and v2 inside a. The two pieces on that edge meet
            /// at v2, and the other two edges each form a triangle with v2, so all four pieces fan
            /// around v2.
            /// </summary>
            Triangle[] SplitEdgeToInterior(Triangle a, Point3d b0, Point3d b1, Vertex2 d)
            {
                var fs = new Triangle[4];
                var v1 = vertices.FindOrAdd(b0);
                var v2 = vertices.FindOrAdd(b1);
                if (d.Equals(a[0]))
                {
                    fs[0] = new Triangle(a[0], v1, v2, a.Normal2());
                    fs[1] = new Triangle(v1, a[1], v2, a.Normal2());
                    fs[2] = new Triangle(a[1], a[2], v2, a.Normal2());
                    fs[3] = new Triangle(a[2], a[0], v2, a.Normal2());
                }
                else if (d.Equals(a[1]))
                {
                    fs[0] = new Triangle(a[1], v1, v2, a.Normal2());
                    fs[1] = new Triangle(v1, a[2], v2, a.Normal2());
                    fs[2] = new Triangle(a[2], a[0], v2, a.Normal2());
                    fs[3] = new Triangle(a[0], a[1], v2, a.Normal2());
                }
                else
                {
                    fs[0] = new Triangle(a[2], v1, v2, a.Normal2());
                    fs[1] = new Triangle(v1, a[0], v2, a.Normal2());
                    fs[2] = new Triangle(a[0], a[1], v2, a.Normal2());
                    fs[3] = new Triangle(a[1], a[2], v2, a.Normal2());
                }
                return fs;
            }

            /// <summary>
            /// b0 (v1) is the cut end farther from corner a[i-1], and b1 (v2) the nearer one. For i
            /// = 1, v1 joins the opposite edge a1-a2 and v2 joins a0 through two pieces, and the
            /// middle pieces (a1, v1, v2) and (a2, v2, v1) hold the cut line v1-v2 as a shared
            /// edge.
            /// </summary>
            Triangle[] SplitInteriorToInterior(Triangle a, Point3d b0, Point3d b1, int i)
            {
                var fs = new Triangle[5];
                var v1 = vertices.FindOrAdd(b0);
                var v2 = vertices.FindOrAdd(b1);

                if (i == 1)
                {
                    fs[0] = new Triangle(a[1], a[2], v1, a.Normal2());
                    fs[1] = new Triangle(a[1], v1, v2, a.Normal2());
                    fs[2] = new Triangle(a[2], v2, v1, a.Normal2());
                    fs[3] = new Triangle(a[1], v2, a[0], a.Normal2());
                    fs[4] = new Triangle(a[2], a[0], v2, a.Normal2());
                }
                else if (i == 2)
                {
                    fs[0] = new Triangle(a[2], a[0], v1, a.Normal2());
                    fs[1] = new Triangle(a[2], v1, v2, a.Normal2());
                    fs[2] = new Triangle(a[0], v2, v1, a.Normal2());
                    fs[3] = new Triangle(a[2], v2, a[1], a.Normal2());
                    fs[4] = new Triangle(a[0], a[1], v2, a.Normal2());
                }
                else
                {
                    fs[0] = new Triangle(a[0], a[1], v1, a.Normal2());
                    fs[1] = new Triangle(a[0], v1, v2, a.Normal2());
                    fs[2] = new Triangle(a[1], v2, v1, a.Normal2());
                    fs[3] = new Triangle(a[0], v2, a[2], a.Normal2());
                    fs[4] = new Triangle(a[1], a[2], v2, a.Normal2());
                }

                return fs;
            }
        }

        /// <summary>
        /// Builds an axis-aligned box from the origin to (x, y, z) as 8 corners and 12 triangles,
        /// two per face. For positive sizes, each triple's right-hand normal points out of the box:
        /// (0, 1, 5) gives (x,0,0) × (x,0,z) = (0, -xz, 0), which faces out of the y = 0 side.
        /// </summary>
        public static Solid Cuboid(double x,double y,double z)
        {
            return new Solid
            {
                vts = new Point3d[]
                {
                    new Point3d(0,0,0),
                    new Point3d(x,0,0),
                    new Point3d(x,y,0),
                    new Point3d(0,y,0),
                    new Point3d(0,0,z),
                    new Point3d(x,0,z),
                    new Point3d(x,y,z),
                    new Point3d(0,y,z)
                },
                iis = new int[]
                {
                    0,1,5,
                    0,5,4,
                    1,2,6,
                    1,6,5,
                    2,3,7,
                    2,7,6,
                    3,0,4,
                    3,4,7,
                    3,2,1,
                    3,1,0,
                    6,7,4,
                    6,4,5
                }
            };
        }
    }
}
