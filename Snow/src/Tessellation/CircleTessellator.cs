using System;

namespace Tessellation
{
    /// <summary>
    /// Emits the vertices of a circle of radius r around the origin through begin/vertex/end
    /// callbacks (the GL immediate-mode calls, or a painter's own).
    /// </summary>
    internal static class CircleTessellator
    {
        internal delegate void BeginHandler(uint mode);

        internal delegate void VertexHandler(double x, double y);

        internal delegate void EndHandler();

        /// <summary>
        /// The outline as a line loop (mode 2) of segs vertices.
        /// </summary>
        internal static void EmitCircleStrip(double r, uint segs, BeginHandler begin, VertexHandler vertex, EndHandler end)
        {
            begin(2u);
            for (uint i = 0; i < segs; i++)
            {
                double a = Math.PI * 2.0 * i / segs;
                vertex(r * Math.Cos(a), r * Math.Sin(a));
            }
            end();
        }

        /// <summary>
        /// The filled disc as a triangle fan (mode 6): the centre, then the closed outline.
        /// </summary>
        internal static void EmitDiscFan(double r, uint segs, BeginHandler begin, VertexHandler vertex, EndHandler end)
        {
            begin(6u);
            vertex(0.0, 0.0);
            for (uint i = 0; i <= segs; i++)
            {
                double a = Math.PI * 2.0 * i / segs;
                vertex(r * Math.Cos(a), r * Math.Sin(a));
            }
            end();
        }
    }
}
