using System;
using System.Drawing;

namespace Grand
{
    /// <summary>
    /// Single-precision 2D point, the float twin of Point2d used by Arcf, Boundf, EImage and the
    /// Forming canvas.
    /// </summary>
    [Serializable]
    public struct Pointf
    {
        public float X, Y;

        public Pointf(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vectorf operator -(Pointf p1, Pointf p2)
        {
            return new Vectorf(p1.X - p2.X, p1.Y - p2.Y);
        }

        public static Pointf operator +(Pointf p, Vectorf v)
        {
            return new Pointf(p.X + v.X, p.Y + v.Y);
        }

        public static Pointf operator -(Pointf p, Vectorf v)
        {
            return new Pointf(p.X - v.X, p.Y - v.Y);
        }

        public static explicit operator PointF(Pointf p)
        {
            return new PointF(p.X, p.Y);
        }

        public static explicit operator Pointf(PointF p)
        {
            return new Pointf(p.X, p.Y);
        }
    }
}
