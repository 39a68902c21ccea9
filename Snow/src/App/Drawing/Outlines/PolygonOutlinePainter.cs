/*
 * Fills a polygon given as a list of 2D points by passing it through the GLU tessellator, which
 * breaks the shape into primitives and draws them with immediate-mode calls. Draw registers
 * callbacks and hands each point's list index in as its vertex data. OnVertex maps that index back
 * to the same list, so the list must stay unchanged while Draw runs.
 */
using System;
using System.Collections.Generic;
using Grand;

namespace App.Drawing.Outlines
{
    internal class PolygonOutlinePainter
    {
        private readonly IList<Point2d> points;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PolygonOutlinePainter(IList<Point2d> pts)
        {
            this.points = pts;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Draw()
        {
            // Fewer than three points cannot enclose an area, so nothing is drawn; a null list is
            // handled the same way.
            if (this.points == null || this.points.Count < 3)
                return;

            var pline = GlInteropWrappers.OpenGlInterop.GluNewTess();
            if (pline == IntPtr.Zero)
                return;

            var beginCallback = new GlInteropWrappers.OpenGlInterop.TessBeginIdCallback(GlInteropWrappers.OpenGlInterop.GlBegin);
            GlInteropWrappers.OpenGlInterop.GluTessCallback(pline,
                GlInteropWrappers.OpenGlInterop.TessBeginCallbackId,
                beginCallback);

            // The vertex callback receives the data pointer given to GluTessVertex rather than
            // coordinates, which is why an index is sent there.
            var vertexCallback = new GlInteropWrappers.OpenGlInterop.TessVertexDataCallback(this.OnVertex);
            GlInteropWrappers.OpenGlInterop.GluTessCallback(pline,
                GlInteropWrappers.OpenGlInterop.TessVertexCallbackId,
                vertexCallback);

            var endCallback = new GlInteropWrappers.OpenGlInterop.TessEndCallback(GlInteropWrappers.OpenGlInterop.GlEnd);
            GlInteropWrappers.OpenGlInterop.GluTessCallback(pline,
                GlInteropWrappers.OpenGlInterop.TessEndCallbackId,
                endCallback);

            GlInteropWrappers.OpenGlInterop.GluTessBeginPolygon(pline, IntPtr.Zero);

            GlInteropWrappers.OpenGlInterop.GluTessBeginContour(pline);
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                // z is fixed at 0 so every point lies in one plane; for i = 4 the data is new
                // IntPtr(4), and OnVertex later reads points[4].
                GlInteropWrappers.OpenGlInterop.GluTessVertex(
                    pline,
                    new[] { p.X, p.Y, 0.0 },
                    new IntPtr(i));
            }
            GlInteropWrappers.OpenGlInterop.GluTessEndContour(pline);

            GlInteropWrappers.OpenGlInterop.GluTessEndPolygon(pline);
            GlInteropWrappers.OpenGlInterop.GluDeleteTess(pline);
            // Native code holds function pointers to these delegates, so they must stay reachable
            // until the tessellator is deleted or the garbage collector could reclaim them
            // mid-tessellation.
            GC.KeepAlive(beginCallback);
            GC.KeepAlive(vertexCallback);
            GC.KeepAlive(endCallback);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnVertex(IntPtr a)
        {
            // The pointer value is the list index, not an address.
            int num = a.ToInt32();
            Point2d point2d = this.points[num];
            GlInteropWrappers.OpenGlInterop.GlVertex2d(point2d.X, point2d.Y);
        }
    }
}
