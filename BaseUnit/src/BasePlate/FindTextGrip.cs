/*
 * Draws this grip as a zoom-scaled circle centered on the current mouse point rather than the
 * grip's stored point.
 */
using Grand;
using Snow;
namespace BasePlate
{
    class FindTextGrip : Grip
    {
        public FindTextGrip(Entity e, Point3d pt, object t) : base(e, pt, t)
        {
        }
        public override void Draw(Geometry g, double z)
        {
            // Radius is 6 times z.
            double s = 6 * z;
            g.SetColor(0, (byte)127, (byte)255);
            Point3d p = g.MousePoint();
            g.DrawCircle(p, s);
        }
    }
}
