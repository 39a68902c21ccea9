using Grand;

namespace PathSinks
{
    /// <summary>
    /// Receives glyph outline commands; every method does nothing by default, so subclasses
    /// override only what they use.
    /// </summary>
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

        internal virtual void CloseFigure(Point2d point)
        {
        }

        internal virtual void AppendGlyph(GlyphPathSink sink, bool flag)
        {
        }
    }
}
