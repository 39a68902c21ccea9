/*
 * Builds box-shaped triangle meshes, draws meshes as wireframes, and merges two meshes into their
 * union. Union clones the second mesh, cuts each mesh along the other's faces, drops faces whose
 * centroids lie inside the other, and re-indexes the clone's surviving faces into the first mesh.
 * Cutting runs from SplitBy to SplitFaces to Subdivide, which picks the cut segment inside one
 * triangle and passes it to one of five split helpers. Every new vertex goes through
 * FindOrAddPoint, so points closer than one unit share an index, and every piece keeps the normal
 * of the triangle it came from.
 */
using Grand;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Snow
{
    public partial class Tnetwork
    {
        /// <summary>
        /// Rebuilds every face with the copy as its Owner, keeping indices and normals. Faces must
        /// not be shared, because GetPoint reads coordinates through Owner.points.
        /// </summary>
        Tnetwork Clone()
        {
            Tnetwork t = new Tnetwork();

            t.points = points.ToList();
            t.faces = new LinkedList<TriangleFace>();
            for (LinkedListNode<TriangleFace> p = faces.First; p != null; p = p.Next)
            {
                t.faces.AddLast(new TriangleFace(t, p.Value.VertexA, p.Value.VertexB, p.Value.VertexC, p.Value.Normal4));
            }
            t.bounds = bounds;

            return t;
        }

        /// <summary>
        /// The per-axis checks only reject far points early; the squared-length test decides. A
        /// difference of (0.8, 0.8, 0) passes every axis, but its squared length is 1.28, so the
        /// result is false.
        /// </summary>
        bool IsNear(Point3d a, Point3d b)
        {
            Vector3d c = a - b;
            if (Math.Abs(c.X) > 1.0)
                return false;
            if (Math.Abs(c.Y) > 1.0)
                return false;
            if (Math.Abs(c.Z) > 1.0)
                return false;

            if (c.LengthSqrd() > 1.0)
                return false;

            return true;
        }

        /// <summary>
        /// Linear scan that returns the first point within distance 1.0 of a, or appends a. Seam
        /// points made while splitting both meshes therefore collapse onto one shared index.
        /// </summary>
        int FindOrAddPoint(Point3d a)
        {
            for (int i = 0; i < points.Count; i++)
            {
                if (IsNear(points[i], a))
                    return i;
            }
            points.Add(a);
            return points.Count - 1;
        }

        /// <summary>
        /// Box of size x by y by z, rotated so its local Z follows n and moved by pt. Corners 0 to
        /// 3 form the z = 0 side and corners 4 to 7 the top, in the same order. n is used as a unit
        /// vector because its dot product with Z feeds straight into Math.Acos.
        /// </summary>
        public static Tnetwork Cube(Point3d pt, Vector3d n, double x, double y, double z)
        {
            // When n is parallel to Z the cross product is zero, so the X axis is used instead.
            Vector3d v = n % Vector3d.ZAxis;
            v = v.LengthSqrd() == 0 ? Vector3d.XAxis : v.Normal();
            double angle = Math.Acos(n * Vector3d.ZAxis);
            Matrax3d ma = Matrax3d.CreateRotate(v, angle);
            ma.Move(pt.X, pt.Y, pt.Z);

            Tnetwork t = new Tnetwork();
            t.points = new List<Point3d>()
            {
                ma * new Point3d(0,0,0),
                ma * new Point3d(x,0,0),
                ma * new Point3d(x,y,0),
                ma * new Point3d(0,y,0),
                ma * new Point3d(0,0,z),
                ma * new Point3d(x,0,z),
                ma * new Point3d(x,y,z),
                ma * new Point3d(0,y,z)
            };

            t.faces = new LinkedList<TriangleFace>();

            // Each side is two triangles whose winding, for positive sizes in local coordinates,
            // matches the outward normal. For the bottom, (x,y,0) × (x,0,0) = (0,0,−xy), which
            // matches −Z.
            v = ma * -Vector3d.ZAxis;
            t.faces.AddLast(new TriangleFace(t, 0, 2, 1, v));
            t.faces.AddLast(new TriangleFace(t, 0, 3, 2, v));

            v = -v;
            t.faces.AddLast(new TriangleFace(t, 4, 5, 6, v));
            t.faces.AddLast(new TriangleFace(t, 4, 6, 7, v));

            v = ma * -Vector3d.YAxis;
            t.faces.AddLast(new TriangleFace(t, 0, 5, 4, v));
            t.faces.AddLast(new TriangleFace(t, 0, 1, 5, v));

            v = ma * Vector3d.XAxis;
            t.faces.AddLast(new TriangleFace(t, 1, 6, 5, v));
            t.faces.AddLast(new TriangleFace(t, 1, 2, 6, v));

            v = ma * Vector3d.YAxis;
            t.faces.AddLast(new TriangleFace(t, 2, 7, 6, v));
            t.faces.AddLast(new TriangleFace(t, 2, 3, 7, v));

            v = ma * -Vector3d.XAxis;
            t.faces.AddLast(new TriangleFace(t, 3, 4, 7, v));
            t.faces.AddLast(new TriangleFace(t, 3, 0, 4, v));

            t.bounds = new Bound3d(t.points);

            return t;
        }

        public void GetSurface()
        {
            for (LinkedListNode<TriangleFace> p = faces.First; p != null; p = p.Next)
            {
            }
        }

        /// <summary>
        /// An edge shared by two faces is drawn once for each face.
        /// </summary>
        public void Draw(Geometry g)
        {
            for (LinkedListNode<TriangleFace> p = faces.First; p != null; p = p.Next)
            {
                g.SetColor(Color.White);

                g.DrawLine(p.Value.GetPoint(0), p.Value.GetPoint(1));
                g.DrawLine(p.Value.GetPoint(1), p.Value.GetPoint(2));
                g.DrawLine(p.Value.GetPoint(2), p.Value.GetPoint(0));

            }
        }

        void Resolve()
        {
        }

        /// <summary>
        /// Splits a clone of t2 along t1 and t1 along t2, drops the faces of each whose centroids
        /// lie inside the other, then adds the clone's faces to t1; t2 is left as it was.
        /// </summary>
        public static void Union(ref Tnetwork t1, ref Tnetwork t2)
        {
            // The clone is cut and trimmed against t1 while t1 is still unsplit, and t1 is then
            // cut against the untouched t2. Each mesh is therefore split only by the other's
            // original faces.
            Tnetwork b = t2.Clone();
            b.SplitBy(t1);
            b.RemoveInside(t1);
            t1.SplitBy(t2);
            t1.RemoveInside(t2);
            // Re-indexing through FindOrAddPoint lets clone vertices within 1.0 of t1 points reuse
            // them, joining the two surfaces at the seam.
            foreach (TriangleFace f in b.faces)
                t1.faces.AddLast(new TriangleFace(t1, t1.FindOrAddPoint(f.GetPoint(0)), t1.FindOrAddPoint(f.GetPoint(1)), t1.FindOrAddPoint(f.GetPoint(2)), f.Normal4));
            // Bounds are refreshed only at the end, since SplitBy filters against the bounds as
            // they stood on entry.
            t1.bounds = new Bound3d(t1.points);
        }

        /// <summary>
        /// For each face of a, the centroid's distance along that face's normal is taken and the
        /// centroid is projected onto that plane. The smallest-magnitude distance whose projection
        /// falls inside a face wins. A centroid 3 units behind gives −3 and is removed, 0.5 in
        /// front is removed, and 2 in front is kept. If no projection hits any face of a, the
        /// distance stays double.MaxValue and the face is kept.
        /// </summary>
        void RemoveInside(Tnetwork a)
        {
            LinkedListNode<TriangleFace> p = faces.First;
            while (true)
            {
                if (p == null) break;

                Point3d n = p.Value.Centroid();
                double dist = double.MaxValue;
                for (LinkedListNode<TriangleFace> q = a.faces.First; q != null; q = q.Next)
                {
                    double dst = q.Value.Normal4 * (n - q.Value.GetPoint(0));

                    if (Math.Abs(dst) < Math.Abs(dist))
                    {
                        Point3d hit = n - q.Value.Normal4 * dst;

                        if (q.Value.ContainsPoint(hit))
                        {
                            dist = dst;
                        }
                    }
                }

                if (dist < 1.0)
                {
                    // the point is inside object
                    var m = p;
                    // The next node is fetched before Remove, which detaches m from the list.
                    p = p.Next;
                    faces.Remove(m);
                    continue;
                }
                p = p.Next;
            }
        }

        /// <summary>
        /// Each SplitFaces call walks the current face list, so pieces made by one face of a are
        /// cut again by later faces of a.
        /// </summary>
        void SplitBy(Tnetwork a)
        {
            for (LinkedListNode<TriangleFace> p = a.faces.First; p != null; p = p.Next)
            {
                // Only faces of a touching this mesh's bounds are used. These bounds are the ones
                // set at creation and by Union, and are not grown by splitting.
                if (p.Value.GetBounds().IsUnion(bounds))
                {
                    SplitFaces(p.Value);
                }
            }
        }

        /// <summary>
        /// TryIntersect is called on b, so w is b's span on the shared cut line and g is a's span.
        /// b stays whole when its span has fewer than two distinct points, or when a meets the line
        /// at a single vertex.
        /// </summary>
        void SplitFaces(TriangleFace a)
        {
            for (LinkedListNode<TriangleFace> p = faces.First; p != null; p = p.Next)
            {
                TriangleFace b = p.Value;

                if (b.TryIntersect(a, out LineCut w, out LineCut g))
                {
                    if (w.PointCount() < 2)
                        continue;
                    if(g.PointCount() == 0 )
                        continue;

                    var t = Subdivide(b, w, g);
                    if (t != null)
                    {
                        // The first piece takes b's node and the rest follow it. p ends on the
                        // last piece, so the loop does not test the new pieces against a again.
                        p.Value = t[0];
                        for (int i = 1; i < t.Length; i++)
                            p = faces.AddAfter(p, t[i]);
                    }
                }
            }
        }

        /// <summary>
        /// The segment kept is the overlap of both spans: from the larger DistanceA to the smaller
        /// DistanceB. An end taken from A1 lies within a and is marked Inner. An end taken from A0
        /// keeps its kind and index. Returns null when no split applies, and SplitFaces then leaves
        /// the face alone.
        /// </summary>
        TriangleFace[] Subdivide(TriangleFace a, LineCut A0, LineCut A1)
        {
            Point3d pA;
            IntersectionKind xzA;
            if (A1.DistanceA > A0.DistanceA)
            {
                pA = A1.PointA;
                xzA = IntersectionKind.Inner;
            }
            else
            {
                pA = A0.PointA;
                xzA = A0.KindA;
            }

            Point3d pB;
            IntersectionKind xzB;
            if (A1.DistanceB < A0.DistanceB)
            {
                pB = A1.PointB;
                xzB = IntersectionKind.Inner;
            }
            else
            {
                pB = A0.PointB;
                xzB = A0.KindB;
            }

            // Both ends at distinct vertices of a mean the segment runs along an existing edge.
            if (xzA == IntersectionKind.Vertex && xzB == IntersectionKind.Vertex)
                return null;

            // Edge indices name the mesh vertex where the edge starts, in the order A–B, B–C, C–A.
            if (xzA == IntersectionKind.Vertex && xzB == IntersectionKind.Edge)
                return SplitAtEdge(a, pB, A0.EdgeB);
            if (xzA == IntersectionKind.Edge && xzB == IntersectionKind.Vertex)
                return SplitAtEdge(a, pA, A0.EdgeA);
            if (xzA == IntersectionKind.Vertex && xzB == IntersectionKind.Inner)
                return SplitAtInner(a, pB, A0.EdgeA);
            if (xzA == IntersectionKind.Inner && xzB == IntersectionKind.Vertex)
                return SplitAtInner(a, pA, A0.EdgeB);

            if (xzA == IntersectionKind.Edge && xzB == IntersectionKind.Edge)
                return SplitTwoEdges(a, pA, pB, A0.EdgeA, A0.EdgeB);

            if (xzA == IntersectionKind.Edge && xzB == IntersectionKind.Inner)
                return SplitEdgeInner(a, pA, pB, A0.EdgeA);
            if (xzA == IntersectionKind.Inner && xzB == IntersectionKind.Edge)
                return SplitEdgeInner(a, pB, pA, A0.EdgeB);

            if (xzA == IntersectionKind.Inner && xzB == IntersectionKind.Inner)
            {

                // Chooses the vertex whose unit direction to pB has the largest absolute cosine
                // with the segment direction. With the segment along X and pB at the origin, a
                // vertex at (−2,0,0) scores 1 and one at (0,3,0) scores 0. ix is 1, 2 or 3 for
                // VertexA, VertexB or VertexC. The endpoint nearer that vertex is then passed as
                // SplitTwoInner's second point.
                Vector3d q = pA - pB;
                Vector3d n = q.Normal();

                int ix;
                Point3d po;


                double t0 = Math.Abs(n * (pB - a.GetPoint(0)).Normal());
                double t1 = Math.Abs(n * (pB - a.GetPoint(1)).Normal());
                double t2 = Math.Abs(n * (pB - a.GetPoint(2)).Normal());

                if (t0 > t1 && t0 > t2)
                {
                    ix = 1;
                    po = a.GetPoint(0);
                }
                else if (t1 > t2 && t1 > t0)
                {
                    ix = 2;
                    po = a.GetPoint(1);
                }
                else
                {
                    ix = 3;
                    po = a.GetPoint(2);
                }

                Vector3d u = po - pA;

                if (u.Length() > (po - pB).Length())
                {
                    return SplitTwoInner(a, pA, pB, ix);
                }
                return SplitTwoInner(a, pB, pA, ix);

            }

            return null;
        }

        /// <summary>
        /// ix == VertexA means edge A–B, and the cut runs from C to b, giving (A, b, C) and (B, C,
        /// b). Both pieces keep a's winding.
        /// </summary>
        TriangleFace[] SplitAtEdge(TriangleFace a, Point3d b, int ix)
        {

            int ixB = FindOrAddPoint(b);

            TriangleFace[] out0 = new TriangleFace[2];

            if (ix == a.VertexA)
            {
                out0[0] = new TriangleFace(this, a.VertexA, ixB, a.VertexC, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexB, a.VertexC, ixB, a.Normal4);
            }
            else if (ix == a.VertexB)
            {
                out0[0] = new TriangleFace(this, a.VertexB, ixB, a.VertexA, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexC, a.VertexA, ixB, a.Normal4);
            }
            else
            {
                out0[0] = new TriangleFace(this, a.VertexC, ixB, a.VertexB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexA, a.VertexB, ixB, a.Normal4);
            }

            return out0;
        }


        /// <summary>
        /// Fans a around b into one triangle per edge. ix only rotates which piece is first, and so
        /// which one replaces a in its node.
        /// </summary>
        TriangleFace[] SplitAtInner(TriangleFace a, Point3d b, int ix)
        {

            int ixB = FindOrAddPoint(b);


            TriangleFace[] out0 = new TriangleFace[3];

            if (ix == a.VertexA)
            {
                out0[0] = new TriangleFace(this, a.VertexA, a.VertexB, ixB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexB, a.VertexC, ixB, a.Normal4);
                out0[2] = new TriangleFace(this, a.VertexC, a.VertexA, ixB, a.Normal4);
            }
            else if (ix == a.VertexB)
            {
                out0[0] = new TriangleFace(this, a.VertexB, a.VertexC, ixB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexC, a.VertexA, ixB, a.Normal4);
                out0[2] = new TriangleFace(this, a.VertexA, a.VertexB, ixB, a.Normal4);
            }
            else
            {
                out0[0] = new TriangleFace(this, a.VertexC, a.VertexA, ixB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexA, a.VertexB, ixB, a.Normal4);
                out0[2] = new TriangleFace(this, a.VertexB, a.VertexC, ixB, a.Normal4);
            }

            return out0;
        }


        /// <summary>
        /// d and e name two edges by their start vertex. The corner where they meet is cut off and
        /// the remaining quadrilateral is split by a diagonal. For d = A and e = B, b lies on A–B
        /// and c on B–C, giving (b, B, c), (A, b, c) and (A, c, C).
        /// </summary>
        TriangleFace[] SplitTwoEdges(TriangleFace a, Point3d b, Point3d c, int d, int e)
        {

            TriangleFace[] out0 = new TriangleFace[3];

            int ixB = FindOrAddPoint(b);
            int ixC = FindOrAddPoint(c);

            if (d == a.VertexA && e == a.VertexB)
            {
                out0[0] = new TriangleFace(this, a.VertexA, ixB, ixC, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexA, ixC, a.VertexC, a.Normal4);
                out0[2] = new TriangleFace(this, ixB, a.VertexB, ixC, a.Normal4);
            }
            else if (d == a.VertexB && e == a.VertexA)
            {
                out0[0] = new TriangleFace(this, a.VertexA, ixC, ixB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexA, ixB, a.VertexC, a.Normal4);
                out0[2] = new TriangleFace(this, ixC, a.VertexB, ixB, a.Normal4);
            }
            else if (d == a.VertexB && e == a.VertexC)
            {
                out0[0] = new TriangleFace(this, a.VertexB, ixB, ixC, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexB, ixC, a.VertexA, a.Normal4);
                out0[2] = new TriangleFace(this, ixB, a.VertexC, ixC, a.Normal4);
            }
            else if (d == a.VertexC && e == a.VertexB)
            {
                out0[0] = new TriangleFace(this, a.VertexB, ixC, ixB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexB, ixB, a.VertexA, a.Normal4);
                out0[2] = new TriangleFace(this, ixC, a.VertexC, ixB, a.Normal4);
            }
            else if (d == a.VertexC && e == a.VertexA)
            {
                out0[0] = new TriangleFace(this, a.VertexC, ixB, ixC, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexC, ixC, a.VertexB, a.Normal4);
                out0[2] = new TriangleFace(this, ixB, a.VertexA, ixC, a.Normal4);
            }
            else
            {
                out0[0] = new TriangleFace(this, a.VertexC, ixC, ixB, a.Normal4);
                out0[1] = new TriangleFace(this, a.VertexC, ixB, a.VertexB, a.Normal4);
                out0[2] = new TriangleFace(this, ixC, a.VertexA, ixB, a.Normal4);
            }



            return out0;
        }


        /// <summary>
        /// Fans a around inner point c, with b splitting edge d. For d = A the pieces are (A, b,
        /// c), (b, B, c), (B, C, c) and (C, A, c), so b–c is an edge of the first two.
        /// </summary>
        TriangleFace[] SplitEdgeInner(TriangleFace a, Point3d b, Point3d c, int d)
        {

            TriangleFace[] out0 = new TriangleFace[4];

            int ixB = FindOrAddPoint(b);
            int ixC = FindOrAddPoint(c);

            if (d == a.VertexA)
            {
                out0[0] = new TriangleFace(this, a.VertexA, ixB, ixC, a.Normal4);
                out0[1] = new TriangleFace(this, ixB, a.VertexB, ixC, a.Normal4);
                out0[2] = new TriangleFace(this, a.VertexB, a.VertexC, ixC, a.Normal4);
                out0[3] = new TriangleFace(this, a.VertexC, a.VertexA, ixC, a.Normal4);
            }
            else if (d == a.VertexB)
            {
                out0[0] = new TriangleFace(this, a.VertexB, ixB, ixC, a.Normal4);
                out0[1] = new TriangleFace(this, ixB, a.VertexC, ixC, a.Normal4);
                out0[2] = new TriangleFace(this, a.VertexC, a.VertexA, ixC, a.Normal4);
                out0[3] = new TriangleFace(this, a.VertexA, a.VertexB, ixC, a.Normal4);
            }
            else
            {
                out0[0] = new TriangleFace(this, a.VertexC, ixB, ixC, a.Normal4);
                out0[1] = new TriangleFace(this, ixB, a.VertexA, ixC, a.Normal4);
                out0[2] = new TriangleFace(this, a.VertexA, a.VertexB, ixC, a.Normal4);
                out0[3] = new TriangleFace(this, a.VertexB, a.VertexC, ixC, a.Normal4);
            }



            return out0;
        }

        /// <summary>
        /// c is nearer vertex d (1, 2 or 3 for A, B or C). For d = 1, B and C are joined to b, c
        /// and A, giving (B, C, b), (B, b, c), (C, c, b), (B, c, A) and (C, A, c). The segment b–c
        /// is the shared edge of the second and third pieces.
        /// </summary>
        TriangleFace[] SplitTwoInner(TriangleFace a, Point3d b, Point3d c, int d)
        {
            int ixB = FindOrAddPoint(b);
            int ixC = FindOrAddPoint(c);

            var t = new TriangleFace[5];

            if (d == 1)
            {
                t[0] = new TriangleFace(this, a.VertexB, a.VertexC, ixB, a.Normal4);
                t[1] = new TriangleFace(this, a.VertexB, ixB, ixC, a.Normal4);
                t[2] = new TriangleFace(this, a.VertexC, ixC, ixB, a.Normal4);
                t[3] = new TriangleFace(this, a.VertexB, ixC, a.VertexA, a.Normal4);
                t[4] = new TriangleFace(this, a.VertexC, a.VertexA, ixC, a.Normal4);
            }
            else
                if (d == 2)
            {
                t[0] = new TriangleFace(this, a.VertexC, a.VertexA, ixB, a.Normal4);
                t[1] = new TriangleFace(this, a.VertexC, ixB, ixC, a.Normal4);
                t[2] = new TriangleFace(this, a.VertexA, ixC, ixB, a.Normal4);
                t[3] = new TriangleFace(this, a.VertexC, ixC, a.VertexB, a.Normal4);
                t[4] = new TriangleFace(this, a.VertexA, a.VertexB, ixC, a.Normal4);
            }
            else
            {
                t[0] = new TriangleFace(this, a.VertexA, a.VertexB, ixB, a.Normal4);
                t[1] = new TriangleFace(this, a.VertexA, ixB, ixC, a.Normal4);
                t[2] = new TriangleFace(this, a.VertexB, ixC, ixB, a.Normal4);
                t[3] = new TriangleFace(this, a.VertexA, ixC, a.VertexC, a.Normal4);
                t[4] = new TriangleFace(this, a.VertexB, a.VertexC, ixC, a.Normal4);
            }

            return t;
        }
    }
}
