/*
 * Builds a closed polygon from a point list as a circular doubly linked ring of vertex nodes,
 * removing repeated and collinear vertices within the given tolerances. Creator trims trailing
 * duplicates, links the ring, then walks it removing nodes until a full lap passes with no
 * removal. It returns null rather than an empty polygon when fewer than three vertices remain. The
 * other members only read the ring starting from head.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Runtime.CompilerServices;
using Grand;

namespace Snow
{
    public class CalPolygon
    {
        private class VertexNode
        {
            public Point2d Point;
            public CalPolygon.VertexNode Previous;
            public CalPolygon.VertexNode Next;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal VertexNode(Point2d point)
            {
                this.Point = point;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void LinkTo(CalPolygon.VertexNode node)
            {
                this.Next = node;
                node.Previous = this;
            }
            /// <summary>
            /// Joins the neighbours and returns the old Next; this node keeps its own links, so
            /// callers must continue from the returned node.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal CalPolygon.VertexNode Remove()
            {
                if (this.Previous != null)
                {
                    this.Previous.Next = this.Next;
                }
                if (this.Next != null)
                {
                    this.Next.Previous = this.Previous;
                }
                return this.Next;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Update()
            {
            }
        }

        private CalPolygon.VertexNode head;
        private CalPolygon.VertexNode tail;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CalPolygon Creator(IList<Point2d> pts, double accEqual = 0.0, double accCollinear = 0.0)
        {
			if (pts == null || pts.Count < 2)
			{
				return null;
			}
			int last = pts.Count - 1;
			// Trailing copies of the first point would close the ring twice; for A,B,C,A, last
			// drops from 3 to 2.
			while (last > 0 && CalPolygon.PointsEqual(pts[last], pts[0], accEqual))
			{
				last--;
			}
			// Only duplicates at the end are trimmed here; inner duplicates are removed by the
			// ring walk below.
			while (last > 0 && CalPolygon.PointsEqual(pts[last], pts[last - 1], accEqual))
			{
				last--;
			}
			if (last < 1)
			{
				return null;
			}
			CalPolygon.VertexNode[] nodes = new CalPolygon.VertexNode[last + 1];
			for (int i = 0; i <= last; i++)
			{
				nodes[i] = new CalPolygon.VertexNode(pts[i]);
			}
			// Closing the ring first and then linking backward gives every node both Next and
			// Previous.
			nodes[last].LinkTo(nodes[0]);
			for (int i = last - 1; i >= 0; i--)
			{
				nodes[i].LinkTo(nodes[i + 1]);
			}
			CalPolygon.VertexNode first = nodes[0];
			CalPolygon.VertexNode current = first;
			// stop marks where a lap without removals ends; it is reset after each removal, so
			// every remaining node must be passed again.
			CalPolygon.VertexNode stop = first;
			while (true)
			{
				if (CalPolygon.PointsEqual(current.Point, current.Next.Point, accEqual))
				{
					if (current == current.Next)
					{
						break;
					}
					if (current == first)
					{
						first = current.Next;
					}
					current = current.Remove();
					stop = current;
				}
				else if (current.Previous == current.Next)
				{
					break;
				}
				else if (CalPolygon.AreCollinear(current.Previous.Point, current.Point, current.Next.Point, accCollinear))
				{
					if (current == first)
					{
						first = current.Next;
					}
					current = current.Remove();
					// Step back so the previous vertex is retested against its new neighbour,
					// which may now be collinear.
					current = current.Previous;
					stop = current;
				}
				else
				{
					current = current.Next;
					if (current == stop)
					{
						break;
					}
				}
			}
			// In a ring of one or two nodes Previous equals Next, so degenerate input yields null.
			if (current.Previous == current.Next)
			{
				return null;
			}
			current = first;
			do
			{
				current.Update();
				current = current.Next;
			}
			while (current != first);
			return new CalPolygon
			{
				head = first,
				tail = first.Previous
			};
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PointsEqual(Point2d a, Point2d b, double tolerance)
        {
			// Zero tolerance means exact equality; otherwise the box test rejects early, e.g.
			// delta (0.3, 0.4) with tolerance 0.5 passes because 0.25 ≤ 0.25.
			if (tolerance == 0.0)
			{
				return a.X == b.X && a.Y == b.Y;
			}
			Vector2d delta = a - b;
			if (Math.Abs(delta.X) > tolerance || Math.Abs(delta.Y) > tolerance)
			{
				return false;
			}
			return delta.X * delta.X + delta.Y * delta.Y <= tolerance * tolerance;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AreCollinear(Point2d a, Point2d b, Point2d c, double tolerance)
        {
			Vector2d normal;
			double distance;
			// With zero tolerance the exact cross product must vanish; otherwise c−a is projected
			// onto Rotate90().Normal() of a→b and its magnitude is compared to tolerance.
			if (tolerance == 0.0)
			{
				return (a.Y - b.Y) * (b.X - c.X) - (a.X - b.X) * (b.Y - c.Y) == 0.0;
			}
			Vector2d direction = b - a;
			normal = direction.Rotate90().Normal();
			distance = normal * (c - a);
			return Math.Abs(distance) <= tolerance;
        }


        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Creator returns null instead of an empty polygon, so only a polygon made with
                // the public constructor reports true.
                return this.head == null;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Point2d> ToList()
        {
			if (this.head == null)
			{
				throw new Exception(Resources.StringTable.GetString(3212));
			}
			List<Point2d> list = new List<Point2d>();
			CalPolygon.VertexNode node = this.head;
			do
			{
				list.Add(node.Point);
				node = node.Next;
			}
			while (node != this.head);
			return list;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d[] ToArray()
        {
            return this.ToList().ToArray();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Area()
        {
			CalPolygon.VertexNode node = this.head;
			if (node == null)
			{
				return 0.0;
			}
			double sum = 0.0;
			do
			{
				// Sums over each edge from Previous to the node; the counterclockwise unit square
				// (0,0),(1,0),(1,1),(0,1) totals -2, giving -1, so orientation sets the sign.
				sum += (node.Previous.Point.X + node.Point.X) * (node.Previous.Point.Y - node.Point.Y);
				node = node.Next;
			}
			while (node != this.head);
			return sum * 0.5;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Area(IList<Point2d> pts)
        {
			if (pts == null || pts.Count < 3)
			{
				return 0.0;
			}
			// Starts with the closing edge from the last point to the first, matching the ring
			// version.
			double sum = (pts[pts.Count - 1].X + pts[0].X) * (pts[pts.Count - 1].Y - pts[0].Y);
			for (int i = 1; i < pts.Count; i++)
			{
				sum += (pts[i - 1].X + pts[i].X) * (pts[i - 1].Y - pts[i].Y);
			}
			return sum * 0.5;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CalPolygon()
        {
        }
    }
}
