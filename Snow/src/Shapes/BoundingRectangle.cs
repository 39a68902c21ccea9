/*
 * Draws a translucent filled rectangle spanned by two corner points, then its white outline, and
 * reports the normalized corners. The constructor sets both corners and SetSecondCorner moves only
 * the second, so each Draw recomputes minimum and maximum from the pair. The fill color and
 * whether the outline is stippled depend on whether the first corner's X is greater than the
 * second's.
 */
namespace Shapes
{
    class BoundingRectangle : Snow.Entity
    {
        Grand.Point3d Point, Point4;
        public BoundingRectangle(Grand.Point3d a, Grand.Point3d b)
        {
            Point = a;
            Point4 = b;
        }
        public override void Draw(Snow.Geometry g)
        {
            // Normalizes the corners so the quad and outline use x,y as minimum and x2,y2 as
            // maximum, whatever order the points were given; e.g. corners (5,1) and (2,4) give
            // x=2, y=1, x2=5, y2=4.
            double x = Point.X < Point4.X ? Point.X : Point4.X;
            double y = Point.Y < Point4.Y ? Point.Y : Point4.Y;
            double x2 = Point.X > Point4.X ? Point.X : Point4.X;
            double y2 = Point.Y > Point4.Y ? Point.Y : Point4.Y;
            // Blending is on only for the filled quad, which uses alpha 0.3, and is turned off
            // before the outline is drawn.
            GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_BLEND);
            if (Point.X > Point4.X)
            GlInteropWrappers.OpenGlInterop.GlColor4d(0, 255, 0, 0.3);
            else GlInteropWrappers.OpenGlInterop.GlColor4d(0, 0, 255, 0.3);
            GlInteropWrappers.OpenGlInterop.GlBegin(GlInteropWrappers.OpenGlInterop.GL_QUADS);
            GlInteropWrappers.OpenGlInterop.GlVertex2d(x, y);
            GlInteropWrappers.OpenGlInterop.GlVertex2d(x, y2);
            GlInteropWrappers.OpenGlInterop.GlVertex2d(x2, y2);
            GlInteropWrappers.OpenGlInterop.GlVertex2d(x2, y);
            GlInteropWrappers.OpenGlInterop.GlEnd();
            GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_BLEND);
            // Stipple is enabled only in the same case that picked the green fill, and it is
            // disabled again at the end of Draw so later drawing is not left stippled.
            if (Point.X > Point4.X)
            {
                GlInteropWrappers.OpenGlInterop.GlLineStipple(3, 43690);
                GlInteropWrappers.OpenGlInterop.GlEnable(GlInteropWrappers.OpenGlInterop.GL_LINE_STIPPLE);
            }
            GlInteropWrappers.OpenGlInterop.GlColor3d(255, 255, 255);
            g.DrawLine(x, y, x, y2);
            g.DrawLine(x, y2, x2, y2);
            g.DrawLine(x2, y2, x2, y);
            g.DrawLine(x, y, x2, y);
            if (Point.X > Point4.X) GlInteropWrappers.OpenGlInterop.GlDisable(GlInteropWrappers.OpenGlInterop.GL_LINE_STIPPLE);
        }
        public void SetSecondCorner(Grand.Point3d a)
        {
            Point4 = a;
        }
        public void GetBounds(Grand.Point3d a, Grand.Point3d b)
        {
            a.X = Point.X < Point4.X ? Point.X : Point4.X;
            a.Y = Point.Y < Point4.Y ? Point.Y : Point4.Y;
            b.X = Point.X > Point4.X ? Point.X : Point4.X;
            b.Y = Point.Y > Point4.Y ? Point.Y : Point4.Y;
        }
        /// <summary>
        /// Only X and Y are compared; Z of the returned corner is always 0.
        /// </summary>
        public Grand.Point3d GetMinCorner()
        {
            return new Grand.Point3d(Point.X < Point4.X ? Point.X : Point4.X, Point.Y < Point4.Y ? Point.Y : Point4.Y, 0);
        }
        public Grand.Point3d GetMaxCorner()
        {
            return new Grand.Point3d(Point.X > Point4.X ? Point.X : Point4.X, Point.Y > Point4.Y ? Point.Y : Point4.Y, 0);
        }
        /// <summary>
        /// True when the first corner's X is at most the second's, which is the opposite of the
        /// case Draw uses for the green fill and the stipple.
        /// </summary>
        public bool IsFirstXNotGreater()
        {
            return Point.X <= Point4.X;
        }
    }
}
