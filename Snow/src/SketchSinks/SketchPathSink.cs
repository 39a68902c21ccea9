/*
 * Draws glyph outlines directly as immediate-mode OpenGL line strips. Each point is scaled by
 * height in Y and by height times width factor in X, then shifted by the origin. MoveTo ends any
 * open strip and begins a new one, LineTo adds a vertex, curves are flattened by the base class,
 * and CloseFigure ends the strip. IsDrawing records whether a GlBegin is waiting for its GlEnd.
 */
using GlInteropWrappers;
using Grand;
using PathSinks;

namespace SketchSinks
{
    internal class SketchPathSink : GlyphPathSink
    {
        private Point2d currentPoint;

        private Vector2d offset;

        internal bool IsDrawing;

        private double yScale = 1;

        private double xScale = 1;

        internal SketchPathSink(Point2d origin, double height, double widthFactor)
        {
            yScale = height;
            offset = new Vector2d(origin.X, origin.Y);
            // For example, with height 2 and factor 0.7, a glyph X of 1 lands 1.4 units to the
            // right of the origin, and a glyph Y of 1 lands 2 units up.
            xScale = widthFactor * height;
        }

        internal override Point2d GetCurrentPoint()
        {
            return currentPoint;
        }

        internal override void MoveTo(Point2d point)
        {
            currentPoint = point;
            // Ending the previous strip first keeps GlBegin and GlEnd paired when a figure starts
            // without a close.
            if (IsDrawing)
            {
                OpenGlInterop.GlEnd();
                IsDrawing = false;
            }
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            IsDrawing = true;
            OpenGlInterop.GlVertex2d(offset.X + point.X * xScale, offset.Y + point.Y * yScale);
        }

        internal override void LineTo(Point2d point)
        {
            currentPoint = point;
            OpenGlInterop.GlVertex2d(offset.X + point.X * xScale, offset.Y + point.Y * yScale);
        }

        internal override void CurveTo(Point2d p1, Point2d p2, Point2d p3)
        {
            // The cubic Bezier from the current point is flattened into 8 straight segments.
            FlattenCurve(p1, p2, p3);
        }

        internal override void AppendGlyph(GlyphPathSink sink, bool flag)
        {
        }

        internal override void CloseFigure(Point2d point)
        {
            // Only ends the strip at the last vertex sent. No closing segment back to the figure's
            // start is drawn here.
            if (IsDrawing)
            {
                OpenGlInterop.GlEnd();
                IsDrawing = false;
            }
        }
    }
}
