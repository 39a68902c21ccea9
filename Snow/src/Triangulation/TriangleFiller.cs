/*
 * Fills a 3D polygon outline with OpenGL triangles by ear clipping on a closed ring of nodes,
 * taking the lowest vertex by Z, then Y, then X. The inside test is barycentric with a small
 * tolerance. Triangulate can first derive one unit normal from the edges at the lowest vertex and
 * send it once for all triangles. A corner that holds another vertex is split along a diagonal by
 * relinking the same nodes for each half in turn, and each half is entered at the diagonal's end
 * point.
 */
using System;
using GlInteropWrappers;
using Grand;
using System.Collections.Generic;

namespace Triangulation
{

    class TriangleFiller
    {
        private class VertexNode3D
        {
            public VertexNode3D Prev;
            public VertexNode3D Next;
            public Point3d Position;
            public int Index;

            private static double Epsilon = 1E-10;

            // Methods

            public void Init(int z, Point3d p, VertexNode3D prev, VertexNode3D next)
            {
                Position = p;
                Prev = prev;
                Next = next;
                Index = z;
            }

            public VertexNode3D FindLowestVertex()
            {
                VertexNode3D lowest = this;
                for (VertexNode3D next = Next; !next.Equals(this); next = next.Next)
                {
                    lowest = LowerOf(lowest, next);
                }
                return lowest;
            }

            /// <summary>
            /// On a full tie the first argument r wins.
            /// </summary>
            private VertexNode3D LowerOf(VertexNode3D r, VertexNode3D q)
            {
                if (r.Position.Z < q.Position.Z) return r;
                else if (q.Position.Z < r.Position.Z) return q;
                else if (r.Position.Y < q.Position.Y) return r;
                else if (q.Position.Y < r.Position.Y) return q;
                else if (r.Position.X <= q.Position.X) return r;
                else return q;
            }

            public bool IsTriangle()
            {
                return Prev.Equals(Next.Next);
            }

            public VertexNode3D FindClosestDiagonal()
            {
                VertexNode3D result = null;

                for (VertexNode3D r = Next.Next;
                    !r.Equals(Prev); r = r.Next)
                {
                    if (IsInsideTriangle(r))
                    {
                        if (result == null) result = r;
                        else
                        {
                            // The one farthest from the line Prev-Next is kept, so no edge
                            // crosses the diagonal to it.
                            Vector3d db1 = Next.Position - Prev.Position;
                            // Squared lengths rank the same as lengths and need no square root.
                            if (((r.Position - Prev.Position) % db1).LengthSqrd() > ((result.Position - Prev.Position) % db1).LengthSqrd())
                                result = r;
                        }
                    }
                }

                return result;
            }

            private bool IsInsideTriangle(VertexNode3D r)
            {
                // this is passed as P, Next as Q and Prev as R, so u measures the step towards
                // Prev and v the step towards Next.
                return (PointInTriangle(Position, Next.Position,
                    Prev.Position, r.Position));
            }

            private bool PointInTriangle(Point3d P, Point3d Q, Point3d R, Point3d S)
            {
                //Порядок точек: A B C. Проверяется, находится ли D внутри ABС.
            
	            Vector3d v0	= R - P;
	            Vector3d v1 = Q - P;
	            Vector3d v2 = S - P;

	            // These products feed the barycentric solve, and a point S off the triangle's
	            // plane is judged by its projection onto that plane.
	            double dot00 = v0 * v0;
	            double dot01 = v0 * v1;
	            double dot02 = v0 * v2;
	            double dot11 = v1 * v1;
	            double dot12 = v1 * v2;

	            // Compute barycentric coordinates
	            double invDenom = 1.0 / (dot00 * dot11 - dot01 * dot01);
	            // S is inside when u ≥ 0, v ≥ 0 and u + v ≤ 1, each loosened by Epsilon, so points
	            // on an edge or corner pass. Example: S equal to R gives u 1, v 0 and true.
	            double u = (dot11 * dot02 - dot01 * dot12) * invDenom;
	            double v = (dot00 * dot12 - dot01 * dot02) * invDenom;

	            // Check if point is in triangle
                if (u < -Epsilon || u > 1 + Epsilon) return false;
                if (v < -Epsilon || v > 1 + Epsilon) return false;
                return ((u + v) <= 1 + Epsilon);
            }

            public VertexNode3D RemoveVertex()
            {
                Prev.Next = Next;
                Next.Prev = Prev;
                return Next;
            }
        }

        // Methods

        internal void Triangulate(IList<Point3d> pts, bool saveNormal = false)
        {
            VertexNode3D ring = BuildRing(pts);
            if (ring == null) return;

            //Direction
            Vector3d normal = Vector3d.ZERO;

            if (saveNormal)
            {
                //Три последовательных точки имеют правильный порядок, и за счет окаймления массива, поиск не будет заходить в нелегальную память.
                VertexNode3D corner = ring.FindLowestVertex();
                Vector3d db1 = corner.Prev.Position - corner.Position;
                // The normal comes from the two edges that meet at the ring's lowest vertex, which is convex.
                Vector3d db2 = corner.Next.Position - corner.Position;
                normal = db1 % db2;

                // Rounding happens after normalizing, so it acts on unit-length components
                // regardless of edge length.
                normal = normal.Normal();
                // Example: a component of 0.70710678 becomes 0.707. The second Normal call
                // restores unit length after rounding.
                normal.X = Math.Round(normal.X, 3);
                normal.Y = Math.Round(normal.Y, 3);
                normal.Z = Math.Round(normal.Z, 3);

                normal = normal.Normal();
            }

            OpenGlInterop.GlBegin(OpenGlInterop.GL_TRIANGLES);

            // This is sent after GlBegin and before any vertex, so every triangle in this call
            // shares it; without saveNormal the current GL normal is left unchanged.
            if (saveNormal) OpenGlInterop.GlNormal3d(normal.X, normal.Y, normal.Z);

            TriangulateRing(ring, true);

            OpenGlInterop.GlEnd();
        }

        private VertexNode3D BuildRing(IList<Point3d> pts)
        {
            if (pts == null || pts.Count < 3) return null;

            //Контур может оканчиваться точкой идентичной первой и это ок
            //Но нет смысла делать треугольники с тремя идентичными точками
            //Поэтому отбрасываем такие идентичные пвра точек
            int num = pts.Count - 1;
            while (num > 0 && pts[num] == pts[0]) num--;
            while (num > 0 && pts[num] == pts[num - 1]) num--;

            if (num < 2) return null;

            List<VertexNode3D> nodes = new List<VertexNode3D>(num + 1);
            for (int i = 0; i <= num; i++) nodes.Add(new VertexNode3D());
            
            nodes[0].Init(0, pts[0], nodes[num], nodes[1]);
            nodes[num].Init(num, pts[num], nodes[num - 1], nodes[0]);

            for (int i = num - 1; i >= 1; i--)
                nodes[i].Init(i, pts[i], nodes[i - 1], nodes[i + 1]);

            return nodes[0];
        }

        private void EmitTriangle(VertexNode3D q)
        {
            OpenGlInterop.GlVertex3d(q.Prev.Position.X, q.Prev.Position.Y, q.Prev.Position.Z);
            OpenGlInterop.GlVertex3d(q.Position.X, q.Position.Y, q.Position.Z);
            OpenGlInterop.GlVertex3d(q.Next.Position.X, q.Next.Position.Y, q.Next.Position.Z);
        }

        private void TriangulateRing(VertexNode3D q, bool byZ)
        {
            if (q.IsTriangle())
            {
                EmitTriangle(q);
                return;
            }

            // byZ false enters at q itself, which after a split is the diagonal's end point, with
            // no search. After an ear is cut, the lowest vertex is searched again.
            VertexNode3D lowest = byZ ? q.FindLowestVertex() : q;
            VertexNode3D diagonal = lowest.FindClosestDiagonal();
            if (diagonal == null)
            {
                EmitTriangle(lowest);
                TriangulateRing(lowest.RemoveVertex(), true);
                return;
            }

            SplitByDiagonal(lowest, diagonal);
        }

        /// <summary>
        /// Splits without copying nodes. Example: ring 0-1-2-3-4-5 with q 0 and qop 3 first
        /// triangulates 0-3-4-5, then is relinked as 0-1-2-3 and triangulated again.
        /// </summary>
        private void SplitByDiagonal(VertexNode3D q, VertexNode3D qop)
        {
            //Соединим линиями прямые точек
            VertexNode3D tmp1 = q.Next;
            VertexNode3D tmp2 = qop.Prev;

            q.Next = qop;
            qop.Prev = q;
            // The first pass relinks only nodes of its own ring, so the chain from tmp1 to tmp2 is
            // untouched and the saved links are enough to rebuild the second ring.
            TriangulateRing(q, false);

            //Восстановим
            q.Next = tmp1;
            qop.Prev = tmp2;

            //Обратные линии
            q.Prev = qop;
            // q.Prev and qop.Next are overwritten to close the second ring q, tmp1 … tmp2, qop.
            qop.Next = q;
            TriangulateRing(q, false);
        }
    }
}
