/*
 * Draws a filled polygon from a list of 2D points by running it through the GLU tessellator, whose
 * begin, vertex and end callbacks emit immediate-mode geometry. Each vertex is tagged with its
 * list index, and OnVertex looks the point up again by that index when the tessellator emits it.
 * The point list is shared between both methods and has to stay the same for the whole Draw call.
 */
using System;
using System.Collections.Generic;
using Grand;

namespace App.Drawing.Polygons
{
    internal class PolygonPainter
    {
        private readonly IList<Point2d> points;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PolygonPainter(IList<Point2d> pts)
        {
            this.points = pts;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Draw()
        {
            // A null list or one with under three points has no area to fill, so the method
            // returns without touching GL.
            if (this.points == null || this.points.Count < 3)
                return;

            var pline = GlInteropWrappers.OpenGlInterop.GluNewTess();
            // A zero handle means no tessellator exists, so nothing is registered or drawn.
            if (pline == IntPtr.Zero)
                return;

            // All three delegates are stored in locals first so the KeepAlive calls at the end can
            // hold them past GluDeleteTess.
            var beginCallback = new GlInteropWrappers.OpenGlInterop.TessBeginIdCallback(GlInteropWrappers.OpenGlInterop.GlBegin);
            var vertexCallback = new GlInteropWrappers.OpenGlInterop.TessVertexDataCallback(this.OnVertex);
            var endCallback = new GlInteropWrappers.OpenGlInterop.TessEndCallback(GlInteropWrappers.OpenGlInterop.GlEnd);

            GlInteropWrappers.OpenGlInterop.GluTessCallback(pline,
                GlInteropWrappers.OpenGlInterop.TessBeginCallbackId,
                beginCallback);

            GlInteropWrappers.OpenGlInterop.GluTessCallback(pline,
                GlInteropWrappers.OpenGlInterop.TessVertexCallbackId,
                vertexCallback);

            GlInteropWrappers.OpenGlInterop.GluTessCallback(pline,
                GlInteropWrappers.OpenGlInterop.TessEndCallbackId,
                endCallback);

            GlInteropWrappers.OpenGlInterop.GluTessBeginPolygon(pline, IntPtr.Zero);

            GlInteropWrappers.OpenGlInterop.GluTessBeginContour(pline);
            for (int i = 0; i < this.points.Count; i++)
            {
                var p = this.points[i];
                // The third argument carries the index i, e.g. 2 becomes new IntPtr(2) and comes
                // back to OnVertex, which then draws points[2].
                GlInteropWrappers.OpenGlInterop.GluTessVertex(
                    pline,
                    new[] { p.X, p.Y, 0.0 },
                    new IntPtr(i));
            }
            GlInteropWrappers.OpenGlInterop.GluTessEndContour(pline);

            GlInteropWrappers.OpenGlInterop.GluTessEndPolygon(pline);
            // The tessellator is freed after the polygon ends; the callbacks are not needed after
            // this point.
            GlInteropWrappers.OpenGlInterop.GluDeleteTess(pline);
            GC.KeepAlive(beginCallback);
            GC.KeepAlive(vertexCallback);
            GC.KeepAlive(endCallback);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnVertex(IntPtr a)
        {
            // Converts the data pointer back into the list index assigned in Draw.
            int num = a.ToInt32();
            Point2d point2d = this.points[num];
            GlInteropWrappers.OpenGlInterop.GlVertex2d(point2d.X, point2d.Y);
        }
    }
}
