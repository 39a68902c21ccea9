/*
 * Measures a glyph outline by receiving its path commands and recording each point it is given.
 * Width is the largest X reached, and height is the span between the lowest and highest Y. Moves,
 * lines, closes and every curve point all go through Track. Appending a glyph does nothing.
 */
using System;
using Grand;
using PathSinks;

namespace MeasureSinks
{
    internal class ExtentsMeasureSink : GlyphPathSink
    {
        private Point2d currentPoint;

        /// <summary>
        /// Starts at 0 and only grows, so points with negative X never lower it. Width is therefore
        /// measured from X = 0, not from the leftmost point.
        /// </summary>
        private float width;

        private float minY;

        private float maxY;

        public ExtentsMeasureSink()
        {
            // The extremes start inverted so that the first tracked Y sets both of them. Until
            // then GetHeight sees minY >= maxY and returns 0.
            minY = float.MaxValue;
            maxY = float.MinValue;
        }

        internal override Point2d GetCurrentPoint()
        {
            return currentPoint;
        }

        internal float GetWidth()
        {
            return width;
        }

        internal float GetHeight()
        {
            // Covers the case of no tracked points and the case where every point has one Y. For
            // example, points only at Y = 2 give min = max = 2 and a height of 0.
            if (minY >= maxY)
            {
                return 0f;
            }
            return maxY - minY;
        }

        private void Track(Point2d point)
        {
            currentPoint = point;
            width = (float)Math.Max(point.X, (double)width);
            minY = (float)Math.Min(point.Y, (double)minY);
            maxY = (float)Math.Max(point.Y, (double)maxY);
        }

        internal override void MoveTo(Point2d point)
        {
            Track(point);
        }

        internal override void LineTo(Point2d point)
        {
            Track(point);
        }

        /// <summary>
        /// Curve control points and the end point are tracked, so they count toward the extents.
        /// </summary>
        internal override void CurveTo(Point2d p1, Point2d p2, Point2d p3)
        {
            Track(p1);
            Track(p2);
            Track(p3);
        }

        internal override void AppendGlyph(GlyphPathSink sink, bool flag)
        {
        }

        internal override void CloseFigure(Point2d point)
        {
            Track(point);
        }
    }
}
