/*
 * A polyline figure that keeps its vertices in an array, with a closed flag and an indexer that
 * wraps once at either end. The nested OPOINT type builds a chain of offset points at width w.
 * Joint must link every consecutive pair first, because Ready reads each neighbour's cached
 * direction or arc. Ready, called on the first node, then walks forward through the chain, giving
 * each node a left and a right offset point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace Forming
{
    public class fPolyline : Figure
    {
        /// <summary>
        /// Set only by the list constructor, so it is null after the parameterless one.
        /// </summary>
        VertexF[] Vertexs;
        bool mClose;
        /// <summary>
        /// Figure.Clone creates copies through a constructor with no parameters, so this one is
        /// needed.
        /// </summary>
        public fPolyline()
        {

        }
        public fPolyline(IList<VertexF> vs)
        {
            // ToArray copies the vertices, so later changes to the caller's list do not reach this
            // figure.
            Vertexs = vs.ToArray();
        }
        public bool Close
        {
            set { mClose = value; }
            get { return mClose; }
        }
        public VertexF this[int i]
        {
            get
            {
                // Allows one wrap in either direction, so -1 gives the last vertex. Indexes
                // further out still throw.
                if (i < 0)
                {
                    i += Vertexs.Length;
                }
                else if (i >= Vertexs.Length)
                {
                    i -= Vertexs.Length;
                }
                return Vertexs[i];
            }
        }
        class OPOINT
        {
            /// <summary>
            /// Fist is the previous node and Last the next one, both set by Joint.
            /// </summary>
            OPOINT Fist;
            OPOINT Last;
            VertexF Point;
            Vectorf V;
            Arcf Arc;
            /// <summary>
            /// LPt and RPt are equal except at nearly straight joints, where each side is offset
            /// along its own segment.
            /// </summary>
            public VertexF LPt;
            public VertexF RPt;
            /// <summary>
            /// If Joint linked the chain into a ring, this flag stops the walk when it comes back
            /// to a node already visited.
            /// </summary>
            bool isReady = false;
            public OPOINT(VertexF pt)
            {
                Point = pt;
            }
            /// <summary>
            /// Links this node to the next one and caches the outgoing direction, or the arc when
            /// the bulge is non-zero.
            /// </summary>
            public void Joint(OPOINT p)
            {
                Last = p;
                p.Fist = this;
                
                if (Point.Bulge == 0)
                {
                    // Only one of V and Arc is set for a node, so V stays default after a bulged
                    // segment and Arc after a straight one.
                    V = (p.Point.Point - Point.Point).Normal();
                }
                else
                {
                    Arc = new Arcf(Point.Point, p.Point.Point, Point.Bulge);
                }
            }
            public void Ready(float w)
            {
                // Ready walks forward through Last and runs at most once per node.
                if (isReady)
                {
                    return;
                }
                isReady = true;
                if (Fist != null && Last != null)
                {
                    if (Point.Bulge == 0 && Fist.Point.Bulge == 0)
                    {
                        JoinLineToLine(w);
                    }
                    else if (Point.Bulge == 0)
                    {
                        JoinArcToLine(w);
                    }
                    else if (Fist.Point.Bulge == 0)
                    {
                        JoinLineToArc(w);
                    }
                }
                else
                {
                    // An end node has a single neighbour, so it is offset straight off that
                    // segment.
                    if (Last != null)
                    {
                        if (Point.Bulge == 0)
                        {
                            LPt = RPt = Point + V.R90 * w;
                        }
                        else
                        {
                            var A = Arc;
                            // The sign of the bulge picks the side: a negative bulge grows the
                            // radius by w and a positive one shrinks it.
                            if (Point.Bulge < 0)
                            {
                                A.Radius += w;
                                LPt = RPt = new VertexF(A.EndPoint, 0);
                            }
                            else
                            {
                                A.Radius -= w;
                                LPt = RPt = new VertexF(A.StartPoint, 0);
                            }
                        }
                    }
                    else if (Fist != null)
                    {
                        if (Fist.Point.Bulge == 0)
                        {
                            LPt = RPt = Point + Fist.V.R90 * w;
                        }
                        else
                        {
                            var A = Fist.Arc;
                            if (Fist.Point.Bulge < 0)
                            {
                                A.Radius += w;
                                LPt = RPt = new VertexF(A.StartPoint, 0);
                            }
                            else
                            {
                                A.Radius -= w;
                                LPt = RPt = new VertexF(A.EndPoint, 0);
                            }
                        }
                    }
                }
                if (Last != null)
                {
                    // The walk recurses once per node, so its depth equals the length of the
                    // chain.
                    Last.Ready(w);
                }
            }
            private void JoinLineToLine(float w)
            {
                // At nearly straight joints the left and right points are each offset separately,
                // because the miter below would blow up.
                if (Math.Abs(Fist.V * V) > 0.9998)
                {
                    LPt = Point + Fist.V.R90 * w;
                    RPt = Point + V.R90 * w;
                    return;
                }
                var A = V;
                var B = Fist.V;
                var C = A - B;
                // The miter is scaled so that its projection on the outgoing normal equals w.
                var D = new Vectorf(A.Y, -A.X) * C;
                // For example, V = (1, 0) and Fist.V = (0, 1) give C = (1, -1) and D = 1. The
                // joint point is then Point + (w, -w).
                D = w / D;
                C *= D;
                LPt = RPt = Point+ C;
            }
            private void JoinArcToLine(float w)
            {

            }
            private void JoinLineToArc(float w)
            {

            }
            
        }
    }
}
