/*
 * Fills a 2D polygon outline with OpenGL triangles by ear clipping. Triangulate links the points
 * into a closed ring of nodes, then, between GlBegin and GlEnd, TriangulateRing works from the
 * ring's lowest vertex. When no other vertex lies in the triangle that vertex makes with its
 * neighbours, the triangle is emitted and the vertex unlinked. Otherwise the ring is cut along a
 * diagonal into two rings, each handled the same way.
 */
using System;
using GlInteropWrappers;
using Grand;
using Snow;
using System.Collections.Generic;

namespace Polygons
{

    class PolygonFiller
    {
        private class VertexNode2D
        {
            public VertexNode2D Prev;
            public VertexNode2D Next;

            public Point2d Position;
            public int Index;

            // Methods

            public void Init(int z, Point2d p, VertexNode2D prev, VertexNode2D next)
            {
                Position = p;
                Prev = prev;
                Next = next;
                Index = z;
            }

            /// <summary>
            /// Keeps the minimum by Y, then X, over one full lap; in a simple polygon this
            /// lowest-left vertex is convex, so its corner is a fair first candidate.
            /// </summary>
            public VertexNode2D FindLowestVertex()
            {
                VertexNode2D lowest = this;
                for (VertexNode2D next = Next; !next.Equals(this); next = next.Next)
                {
                    lowest = LowerOf(lowest, next);
                }
                return lowest;
            }

            /// <summary>
            /// When both Y and X tie, the second argument q is returned.
            /// </summary>
            private VertexNode2D LowerOf(VertexNode2D r, VertexNode2D q)
            {
                if (r.Position.Y < q.Position.Y) return r;
                else if (q.Position.Y < r.Position.Y) return q;
                else if (r.Position.X < q.Position.X) return r;
                else return q;
            }

            /// <summary>
            /// Next.Next reaches Prev only on a three-node ring; Equals here compares references.
            /// </summary>
            public  bool IsTriangle()
            {
                return Prev.Equals(Next.Next);
            }

            /// <summary>
            /// Looks at every node except Prev, this and Next. It returns the one farthest from the
            /// line Prev-Next that lies in triangle Prev-this-Next. Null means the corner can be cut
            /// off whole.
            /// </summary>
            public VertexNode2D FindClosestDiagonal()
            {
                VertexNode2D result = null;

                // Skips the corner's own three nodes; a four-node ring tests only one.
                for (VertexNode2D r = Next.Next;
                    !r.Equals(Prev); r = r.Next)
                {
                    if (IsInsideTriangle(r))
                    {
                        if (result == null) result = r;
                        else
                        {
                            // The one farthest from the line Prev-Next is kept, so no edge
                            // crosses the diagonal to it.
                            Vector2d db1 = Next.Position - Prev.Position;
                            if (Math.Abs(db1 % (r.Position - Prev.Position)) > Math.Abs(db1 % (result.Position - Prev.Position)))
                                result = r;
                        }
                    }
                }

                return result;
            }

            private bool IsInsideTriangle(VertexNode2D r)
            {
                int cb1 = (Position - Prev.Position).Position(r.Position - Prev.Position);
                int cb2 = (Next.Position - Position).Position(r.Position - Position);
                int cb3 = (Prev.Position - Next.Position).Position(r.Position - Next.Position);

                // r counts as inside when all three values are nonzero and equal, or when exactly
                // one is zero and the other two are equal; two or three zeros give false.
                if (cb1 == 0 && cb2 == 0 && cb3 == 0) return false;

                //все в одну сторону и не вне стороны
                if (cb1 != 0 && cb1 == cb2 && cb2 == cb3) return true;
                else if (cb1 == 0 && cb2 == cb3) return true;
                else if (cb2 == 0 && cb1 == cb3) return true;
                else if (cb3 == 0 && cb1 == cb2) return true;
                else return false;
            }

            /// <summary>
            /// The removed node keeps its own links; Next is returned so the caller continues on
            /// the shortened ring.
            /// </summary>
            public VertexNode2D RemoveVertex()
            {
                Prev.Next = Next;
                Next.Prev = Prev;
                return Next;
            }
        }

        /// <summary>
        /// When no ring can be built nothing is drawn and GlBegin is not called.
        /// </summary>
        internal void Triangulate(IList<Point2d> pts)
        {
            VertexNode2D q = BuildRing(pts);
            if (q == null) return;

            OpenGlInterop.GlBegin(OpenGlInterop.GL_TRIANGLES);
            TriangulateRing(q);
            OpenGlInterop.GlEnd();

        }

        private VertexNode2D BuildRing(IList<Point2d> pts)
        {
            if (pts == null || pts.Count < 3) return null;

            //Контур может оканчиваться точкой идентичной первой и это ок
            //Но нет смысла делать треугольники с тремя идентичными точками
            //Поэтому отбрасываем такие идентичные пвра точек
            int num = pts.Count - 1;
            while (num > 0 && pts[num] == pts[0]) num--;
            while (num > 0 && pts[num] == pts[num - 1]) num--;

            // Only the tail is trimmed. Example: A,B,C,A gives num 2 and three nodes; A,B,B gives
            // num 1, which is too few, so null.
            if (num < 2) return null;

            // num + 1 nodes are made; node 0 and node num close the loop.
            List<VertexNode2D> nodes = new List<VertexNode2D>(num + 1);
            for (int i = 0; i <= num; i++) nodes.Add(new VertexNode2D());

            nodes[0].Init(0, pts[0], nodes[num], nodes[1]);
            nodes[num].Init(num, pts[num], nodes[num - 1], nodes[0]);

            for (int i = num - 1; i >= 1; i--)
                nodes[i].Init(i, pts[i], nodes[i - 1], nodes[i + 1]);

            return nodes[0];
        }

        private void EmitTriangle(VertexNode2D q)
        {
            OpenGlInterop.GlVertex2d(q.Prev.Position.X, q.Prev.Position.Y);
            OpenGlInterop.GlVertex2d(q.Position.X, q.Position.Y);
            OpenGlInterop.GlVertex2d(q.Next.Position.X, q.Next.Position.Y);
        }

        private void TriangulateRing(VertexNode2D q)
        {
            if (q.IsTriangle())
            {
                EmitTriangle(q);
                return;
            }

            VertexNode2D lowest = q.FindLowestVertex();
            VertexNode2D diagonal = lowest.FindClosestDiagonal();
            if (diagonal == null)
            {
                EmitTriangle(lowest);
                TriangulateRing(lowest.RemoveVertex());
                return;
            }

            SplitByDiagonal(lowest, diagonal);
        }

        /// <summary>
        /// a and b copy q and qop, Index and Position included, so each half has its own nodes.
        /// Example: ring 0-1-2-3-4-5 with q 0 and qop 3 becomes 0-3-4-5 on the original nodes and
        /// a-1-2-b on the copies.
        /// </summary>
        private void SplitByDiagonal(VertexNode2D q, VertexNode2D qop)
        {
            VertexNode2D a = new VertexNode2D();
            VertexNode2D b = new VertexNode2D();

            // Init reads q.Next and qop.Prev here, before they are overwritten below, splicing a
            // and b onto the side from q.Next to qop.Prev.
            a.Init(q.Index, q.Position, b, q.Next);
            b.Init(qop.Index, qop.Position, qop.Prev, a);

            a.Next.Prev = a;
            b.Prev.Next = b;

            q.Next = qop;
            qop.Prev = q;

            TriangulateRing(q);
            TriangulateRing(a);
        }


    }
}
