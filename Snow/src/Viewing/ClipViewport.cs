using System;
using System.Drawing;

namespace Viewing
{
    /// <summary>
    /// A rectangle of screen pixels (picking window or bounds of projected points); corners may be
    /// given in any order.
    /// </summary>
    internal struct ClipViewport
    {
        private int minX, minY, maxX, maxY;
        private bool isEmpty;

        /// <summary>
        /// An empty viewport has all bounds at zero, so its flag, not its bounds, marks it as
        /// empty.
        /// </summary>
        internal static ClipViewport Empty => new ClipViewport { isEmpty = true };

        internal ClipViewport(Point a, Point b)
        {
            minX = Math.Min(a.X, b.X);
            minY = Math.Min(a.Y, b.Y);
            maxX = Math.Max(a.X, b.X);
            maxY = Math.Max(a.Y, b.Y);
            isEmpty = false;
        }

        internal ClipViewport(Point a) : this(a, a)
        {
        }

        internal void Extend(Point p)
        {
            if (isEmpty)
            {
                // The first point replaces an empty viewport; growing from zero bounds would
                // wrongly take in the origin.
                this = new ClipViewport(p);
                return;
            }
            minX = Math.Min(minX, p.X);
            minY = Math.Min(minY, p.Y);
            maxX = Math.Max(maxX, p.X);
            maxY = Math.Max(maxY, p.Y);
        }

        internal int GetX() => minX;

        internal int GetY() => minY;

        /// <summary>
        /// Edges are inclusive, so a single point has width 0 yet Contains it. Corners (2,3) and
        /// (5,7) give width 3 and height 4.
        /// </summary>
        internal int GetWidth() => maxX - minX;

        internal int GetHeight() => maxY - minY;

        internal bool Contains(Point p)
        {
            return !isEmpty && p.X >= minX && p.X <= maxX && p.Y >= minY && p.Y <= maxY;
        }

        internal Point GetCenter()
        {
            // Integer division truncates: minX 1 and maxX 4 give 2.
            return new Point((minX + maxX) / 2, (minY + maxY) / 2);
        }

        /// <summary>
        /// 1 when the segment ab lies inside, 2 when it cuts an edge, 0 when it misses.
        /// </summary>
        internal int GetClip(Point a, Point b)
        {
            if (Contains(a) && Contains(b))
            {
                return 1;
            }
            // A cheap bounds test rejects segments that are wholly off to one side before the edge
            // tests run.
            if (Math.Max(a.X, b.X) < minX || Math.Min(a.X, b.X) > maxX || Math.Max(a.Y, b.Y) < minY || Math.Min(a.Y, b.Y) > maxY)
            {
                return 0;
            }
            Point p1 = new Point(minX, minY), p2 = new Point(maxX, minY), p3 = new Point(maxX, maxY), p4 = new Point(minX, maxY);
            // Reached only when at least one end lies outside and the segment's bounds overlap the
            // rectangle.
            if (Snow.Utility.SegmentsIntersect(p1, p2, a, b) || Snow.Utility.SegmentsIntersect(p2, p3, a, b)
                || Snow.Utility.SegmentsIntersect(p3, p4, a, b) || Snow.Utility.SegmentsIntersect(p4, p1, a, b))
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// 0 when other lies outside, 1 when it lies fully inside, 2 when they overlap in part.
        /// </summary>
        internal int CheckIntersection(ClipViewport other)
        {
            // An empty side never overlaps, even though its zero bounds might fall inside the
            // other.
            if (isEmpty || other.isEmpty || other.maxX < minX || other.minX > maxX || other.maxY < minY || other.minY > maxY)
            {
                return 0;
            }
            // Comparisons include the edges, so a box that shares a border counts as inside, and
            // one that only touches counts as overlapping.
            if (other.minX >= minX && other.maxX <= maxX && other.minY >= minY && other.maxY <= maxY)
            {
                return 1;
            }
            return 2;
        }
    }
}
