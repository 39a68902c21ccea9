/*
 * Base receiver for glyph path commands. Every virtual method does nothing and the current point
 * defaults to the origin, so a subclass overrides only what it needs. FlattenCurve turns a cubic
 * curve into LineTo calls, and it relies on the subclass's GetCurrentPoint for the start point.
 */
using Grand;

namespace PathSinks
{
    internal class GlyphPathSink
    {
        internal virtual Point2d GetCurrentPoint()
        {
            return default(Point2d);
        }

        internal virtual void MoveTo(Point2d point)
        {
        }

        internal virtual void LineTo(Point2d point)
        {
        }

        internal virtual void CurveTo(Point2d p1, Point2d p2, Point2d p3)
        {
        }

        /// <summary>
        /// Flattens the cubic Bezier from the current point into 8 straight segments, each sent to LineTo.
        /// </summary>
        internal void FlattenCurve(Point2d p1, Point2d p2, Point2d p3)
        {
            // The start point is read once, before the loop, because each LineTo may move the
            // current point.
            Point2d p0 = GetCurrentPoint();
            for (int i = 1; i <= 8; i++)
            {
                // t runs 1/8, 2/8 … 1. At t = 1, u is 0, so the last vertex is exactly p3.
                double t = i / 8.0, u = 1 - t;
                LineTo(new Point2d(u * u * u * p0.X + 3 * u * u * t * p1.X + 3 * u * t * t * p2.X + t * t * t * p3.X,
                    u * u * u * p0.Y + 3 * u * u * t * p1.Y + 3 * u * t * t * p2.Y + t * t * t * p3.Y));
            }
        }

        internal virtual void CloseFigure(Point2d point)
        {
        }

        internal virtual void AppendGlyph(GlyphPathSink sink, bool flag)
        {
        }
    }
}
