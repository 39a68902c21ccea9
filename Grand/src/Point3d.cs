/*
 * Defines a 3D point value with arithmetic against Vector3d, tolerance-based equality, a
 * Z-then-X-then-Y ordering and a string converter. Point minus point yields a Vector3d, while
 * point plus or minus a vector yields a point, so Distance and other geometry chain through these
 * operators. Division by a near-zero divisor gives 0 for that component. The static TOL field is
 * shared state read by == and !=, so changing it changes equality for every caller.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.CodeDom;
using System.Collections.Generic;

namespace Grand
{
    /// <summary>
    /// The attribute makes TypeDescriptor-based tools parse text into a Point3d through
    /// Point3dConverter.
    /// </summary>
    [TypeConverterAttribute(typeof(Point3dConverter))]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto, Pack = 1)]
    public struct Point3d
    {

        /// <summary>
        /// Sequential layout with Pack=1 places X, Y, Z as 24 consecutive bytes in this order, so
        /// field order matters to unmanaged callers.
        /// </summary>
        public double X;
        public double Y;
        public double Z;

        //-----------------------------------------
        public static double TOL = 1e-10;
        public static Point3d ZERO = new Point3d(0, 0, 0);
        public static Point3d XAxis = new Point3d(1, 0, 0);
        public static Point3d YAxis = new Point3d(0, 1, 0);
        public static Point3d ZAxis = new Point3d(0, 0, 1);


        //------------------------------------------

        public Point3d(double x, double y) : this(x, y, 0)
        {
        }//method

        public Point3d(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;


        }//method

        //------------------------------------------


        public static Point3d operator +(Point3d p, Vector3d v)
        {
            return new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }//method

        public static Vector3d operator -(Point3d p1, Point3d p2)
        {
            return new Vector3d(p1.X - p2.X, p1.Y - p2.Y, p1.Z - p2.Z);
        }//method

        public static Point3d operator -(Point3d p, Vector3d v)
        {
            return new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        }//method

        public static Point3d operator *(Point3d p, Vector3d v)
        {
            // Scales each component separately, e.g. (2,3,4)*(1,0,2) gives (2,0,8); it is not a
            // dot or cross product.
            return new Point3d(p.X * v.X, p.Y * v.Y, p.Z * v.Z);
        }//method

        public static Point3d operator *(Point3d p, double z)
        {
            return new Point3d(p.X * z, p.Y * z, p.Z * z);
        }//method

        public static Point3d operator /(Point3d p, Vector3d v)
        {
            // A divisor component within 1e-16 of zero yields 0 for that component, e.g.
            // (4,6,8)/(2,0,4) gives (2,0,2).
            double z = (Math.Abs(v.Z) <= 1e-16) ? 0 : p.Z / v.Z;
            double y = (Math.Abs(v.Y) <= 1e-16) ? 0 : p.Y / v.Y;
            double x = (Math.Abs(v.X) <= 1e-16) ? 0 : p.X / v.X;

            return new Point3d(x, y, z);
        }//method

        public static Point3d operator /(Point3d p, double z)
        {

            // A near-zero scalar yields the origin instead of infinities.
            double pz = (Math.Abs(z) <= 1e-16) ? 0 : p.Z / z;
            double py = (Math.Abs(z) <= 1e-16) ? 0 : p.Y / z;
            double px = (Math.Abs(z) <= 1e-16) ? 0 : p.X / z;

            return new Point3d(px, py, pz);
        }//method

        public static bool operator ==(Point3d p, Point3d v)
        {

            // Each coordinate must differ by less than TOL (1e-10 as initialized), so (0,0,0)
            // equals (5e-11,0,0); != is simply the negation of this test.
            return (Math.Abs(p.X - v.X) < TOL &&
                    Math.Abs(p.Y - v.Y) < TOL &&
                    Math.Abs(p.Z - v.Z) < TOL) ? true : false;

        }//method
        public static bool operator !=(Point3d p, Point3d v)
        {

            return p == v ? false : true;
        }//method
        //------------------------------------------
        public bool Equals(Point3d pt)
        {
            return false;
        }//method

        public static bool operator <(Point3d p1, Point3d p2)
        {

            // Exact ordering by Z, then X, then Y, ignoring TOL; e.g. (0,5,1) < (1,0,1) because Z
            // ties and X decides.
            if (p1.Z < p2.Z) return true;
            if (p1.Z > p2.Z) return false;

            if (p1.X < p2.X) return true;
            if (p1.X > p2.X) return false;

            if (p1.Y < p2.Y) return true;
            if (p1.Y > p2.Y) return false;

            return false;
        }//method
        /// <summary>
        /// When all three coordinates are equal this returns false, as &lt; does for the
        /// same pair.
        /// </summary>
        public static bool operator >(Point3d p1, Point3d p2)
        {

            // Uses the same Z, X, Y precedence as <, so for unequal points without NaN exactly one
            // of < and > holds.
            if (p1.Z < p2.Z) return false;
            if (p1.Z > p2.Z) return true;

            if (p1.X < p2.X) return false;
            if (p1.X > p2.X) return true;

            if (p1.Y < p2.Y) return false;
            if (p1.Y > p2.Y) return true;

            return false;
        }//method

        public double Distance(Point3d pt)
        {
            return (pt - this).Length();
        }//method

        public Point3d Transform(Matrax3d m)
        {
            return m * this;
        }//method

        //-------------------------------------------

        public Point2d To2d()
        {

            return new Point2d(X, Y);

        }//method

        public Vector3d ToVector()
        {
            return new Vector3d(X, Y, Z);
        }//method

        public override string ToString()
        {
            return X + ", Y=" + Y + ", Z=" + Z;
        }//method

    }//class

    //------------------------------------------

    public class Point3dConverter : TypeConverter
    {
        public Point3dConverter()
        {
        }//constructor

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value)
        {
            if (value is string)
            {
                // With three or more parsed numbers the first three become X, Y, Z and the rest
                // are ignored; with exactly two, Z is 0.
                List<double> f = Text.ToDoubleS((String)value);
                if (f.Count > 2)
                {
                    return new Point3d(f[0], f[1], f[2]);

                }
                else if (f.Count > 1)
                {
                    return new Point3d(f[0], f[1], 0);
                }
            }
            // Non-string input or fewer than two numbers yields the origin rather than an
            // exception.
            return new Point3d(0, 0, 0);
        }//ConvertFrom


    }
}//namespace
