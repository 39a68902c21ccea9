using System;
using System.Collections.Generic;
using GlInteropWrappers;
using Grand;

namespace Snow
{
    /// <summary>
    /// Draws a tube of radius r along a 3D polyline, each inner corner rounded by an arc of radius
    /// chamfer, as GL quad strips of the given number of sides (with normals and texture
    /// coordinates).
    /// </summary>
    internal static class PolylineRounder
    {
        internal static void BuildRoundedPath(double r, double chamfer, IList<Point3d> ps, int sides)
        {
            if (ps == null || ps.Count < 2)
                return;
            List<Point3d> path = new List<Point3d> { ps[0] };
            for (int i = 1; i < ps.Count - 1; i++)
            {
                Vector3d a = (ps[i - 1] - ps[i]).Normal(), b = (ps[i + 1] - ps[i]).Normal();
                double half = Math.Acos(Math.Max(-1.0, Math.Min(1.0, a * b))) / 2;
                if (chamfer <= 0 || half <= 0 || half >= Math.PI / 2 - 1e-9)
                {
                    path.Add(ps[i]);
                    continue;
                }
                // The fillet touches both legs at chamfer/tan(half) from the corner; its centre lies on the bisector.
                double t = chamfer / Math.Tan(half);
                Point3d p1 = ps[i] + a * t, p2 = ps[i] + b * t;
                Point3d c = ps[i] + (a + b).Normal() * (chamfer / Math.Sin(half));
                for (int k = 0; k <= sides; k++)
                {
                    double f = (double)k / sides;
                    Vector3d v = ((p1 - c) * (1 - f) + (p2 - c) * f).Normal();
                    path.Add(c + v * chamfer);
                }
            }
            path.Add(ps[ps.Count - 1]);
            for (int i = 1; i < path.Count; i++)
                Segment(path[i - 1], path[i], r, sides);
        }

        private static void Segment(Point3d from, Point3d to, double r, int sides)
        {
            Vector3d axis = to - from;
            if (axis.Length() == 0)
                return;
            axis = axis.Normal();
            Vector3d u = Math.Abs(axis.Z) < 0.9 ? (axis % new Vector3d(0, 0, 1)).Normal() : (axis % new Vector3d(1, 0, 0)).Normal();
            Vector3d w = axis % u;
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUAD_STRIP);
            for (int k = 0; k <= sides; k++)
            {
                double a = Math.PI * 2 * k / sides;
                Vector3d n = u * Math.Cos(a) + w * Math.Sin(a);
                OpenGlInterop.GlNormal3d(n.X, n.Y, n.Z);
                OpenGlInterop.GlTexCoord2d((double)k / sides, 0);
                OpenGlInterop.GlVertex3d(from.X + n.X * r, from.Y + n.Y * r, from.Z + n.Z * r);
                OpenGlInterop.GlTexCoord2d((double)k / sides, 1);
                OpenGlInterop.GlVertex3d(to.X + n.X * r, to.Y + n.Y * r, to.Z + n.Z * r);
            }
            OpenGlInterop.GlEnd();
        }
    }
}
