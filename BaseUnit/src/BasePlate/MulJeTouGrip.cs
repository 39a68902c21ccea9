/*
 * Draws a filled circle at the grip point and labels it with Left, and with Right when set, offset
 * 100 units along N and its perpendicular.
 */
using Grand;
using Snow;
namespace BasePlate
{
    class MulJeTouGrip : Grip
    {
        Vector2d N;
        public int ID1, ID2;
        public SLength Left;
        public SLength? Right = null;
        double Angle;
        int isFan;
        public MulJeTouGrip(Entity e, Point3d pt,Vector2d v,int id1,int id2,SLength l) : base(e, pt, null)
        {
            N = v;
            ID1 = id1;
            ID2 = id2;
            Left = l;
            isFan = Snow.Geometry.Reading(v);
            // N and Angle follow the sign chosen by Reading.
            N *= isFan;
            Angle = N.Angle();
        }
        public override void Draw(Geometry g, double z)
        {
            double s = 6 * z;
            g.SetColor(0, (byte)127, (byte)255);
            g.DrawCircle(Point, s);
            g.FillCircle(Point, s);
            // Left is offset opposite Right along N; the last argument swaps 0 and 2 when isFan is
            // -1.
            g.DrawString(Left.ToString(), Point + (N.Rotate90() * 100).To3d() - (N * 100).To3d() * isFan, 100, Angle, 0.7, isFan == -1 ? 0 : 2);
            if (Right.HasValue)
            {
                g.DrawString(Right.Value.ToString(), Point + (N.Rotate90() * 100).To3d() + (N * 100).To3d() * isFan, 100, Angle, 0.7, isFan == -1 ? 2 : 0);
            }
        }
    }
}
