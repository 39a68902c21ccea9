using System;
using System.ComponentModel;

namespace Grand
{
    /// <summary>
    /// Single-precision 2D vector, the float twin of Vector2d.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(VectorfConverter))]
    public struct Vectorf
    {
        public float X, Y;

        public Vectorf(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Vectorf(double x, double y)
        {
            X = (float)x;
            Y = (float)y;
        }

        /// <summary>The vector turned 90° counter-clockwise.</summary>
        public Vectorf R90
        {
            get { return new Vectorf(-Y, X); }
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>Unit vector of the same direction; a zero vector stays zero.</summary>
        public Vectorf Normal()
        {
            float len = Length();
            if (len == 0) return new Vectorf(0f, 0f);
            return new Vectorf(X / len, Y / len);
        }

        public float Angle()
        {
            return (float)Math.Atan2(Y, X);
        }

        public Vectorf Rotate(double angle)
        {
            double co = Math.Cos(angle);
            double si = Math.Sin(angle);
            return new Vectorf(X * co - Y * si, X * si + Y * co);
        }

        /// <summary>
        /// Returns 1 if v lies counter-clockwise of this vector, -1 if clockwise, 0 if parallel.
        /// </summary>
        public int Position(Vectorf v)
        {
            float cross = X * v.Y - Y * v.X;
            if (cross == 0) return 0;
            return cross > 0 ? 1 : -1;
        }

        /// <summary>
        /// The sign that turns n to read left to right (or upwards when nearly vertical), as
        /// Vector2d.Reading: 1 when kept, -1 when it must be reversed.
        /// </summary>
        public static int Reading(Vectorf n)
        {
            if (n.X > 0)
            {
                if (n.Y < 0 && n.Y < -.9986) return -1;
                return 1;
            }
            if (n.Y > 0 && n.Y > .9986) return 1;
            return -1;
        }

        public static Vectorf operator +(Vectorf v1, Vectorf v2)
        {
            return new Vectorf(v1.X + v2.X, v1.Y + v2.Y);
        }

        public static Vectorf operator -(Vectorf v1, Vectorf v2)
        {
            return new Vectorf(v1.X - v2.X, v1.Y - v2.Y);
        }

        public static Vectorf operator -(Vectorf v)
        {
            return new Vectorf(-v.X, -v.Y);
        }

        public static Vectorf operator +(Vectorf v)
        {
            return v;
        }

        /// <summary>Dot product.</summary>
        public static float operator *(Vectorf v1, Vectorf v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y;
        }

        public static Vectorf operator *(Vectorf v, float f)
        {
            return new Vectorf(v.X * f, v.Y * f);
        }

        public static Vectorf operator /(Vectorf v, float f)
        {
            return new Vectorf(v.X / f, v.Y / f);
        }

        /// <summary>Cross product (z of the 3D cross).</summary>
        public static float operator %(Vectorf v1, Vectorf v2)
        {
            return v1.X * v2.Y - v1.Y * v2.X;
        }
    }
}
