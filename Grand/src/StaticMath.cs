using System;

namespace Grand
{
    /// <summary>
    /// Math shorthands the drawing parts call as StaticMath.X(v) or as extensions on numbers.
    /// </summary>
    public static class StaticMath
    {
        public static double Tan(double a)
        {
            return Math.Tan(a);
        }

        public static double Sqrt(double v)
        {
            return Math.Sqrt(v);
        }

        /// <summary>
        /// Degrees to radians.
        /// </summary>
        public static double d2r(this double degrees)
        {
            return degrees * Math.PI / 180;
        }

        public static double Abs(this double v)
        {
            return Math.Abs(v);
        }

        /// <summary>
        /// Nearest whole number (halves away from zero).
        /// </summary>
        public static int Round(this double v)
        {
            return (int)Math.Round(v, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Nearest whole number, as Round.
        /// </summary>
        public static int ConvertTo(this double v)
        {
            return Round(v);
        }

        /// <summary>
        /// Whole part (towards zero).
        /// </summary>
        public static int ToInt32(this float v)
        {
            return (int)v;
        }
    }
}
