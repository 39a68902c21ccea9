using System;
using System.Globalization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Grand
{
    [TypeConverterAttribute(typeof(Point2dConverter))]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto, Pack = 1)]
    public struct Point2d
    {

        public double X;
        public double Y;

        //-----------------------------------------
        public static double TOL = 1e-10;
        public static Point2d ZERO = new Point2d(0, 0);
        public static Point2d Zero = ZERO;

        static Regex ExpRegex;

        //------------------------------------------

        public Point2d(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }//method

        //------------------------------------------

        /// <summary>
        /// "x,y" with optional spaces and brackets; the groups "x" and "y" hold the numbers.
        /// </summary>
        public static Regex GetExpRegex()
        {
            if (ExpRegex == null)
                ExpRegex = new Regex(@"[(（]?\s*(?<x>[-+]?\d*\.?\d+(?:[eE][-+]?\d+)?)\s*[,，]\s*(?<y>[-+]?\d*\.?\d+(?:[eE][-+]?\d+)?)\s*[)）]?");
            return ExpRegex;
        }//method

        public static Point2d operator +(Point2d p, Vector2d v)
        {
            return new Point2d(p.X + v.X, p.Y + v.Y);
        }//method

        public static Point2d operator +(Point2d p, Vector3d v)
        {
            return new Point2d(p.X + v.X, p.Y + v.Y);
        }//method

        public static Vector2d operator -(Point2d p1, Point2d p2)
        {
            return new Vector2d(p1.X - p2.X, p1.Y - p2.Y);
        }//method

        public static Point2d operator -(Point2d p, Vector2d v)
        {
            return new Point2d(p.X - v.X, p.Y - v.Y);
        }//method

        public static Point2d operator -(Point2d p, Vector3d v)
        {
            return new Point2d(p.X - v.X, p.Y - v.Y);
        }//method

        /// <summary>
        /// Per-axis product like Point3d's: (2,3)*(1,0) gives (2,0).
        /// </summary>
        public static Point2d operator *(Point2d p, Vector2d v)
        {
            return new Point2d(p.X * v.X, p.Y * v.Y);
        }//method

        public static Point2d operator *(Point2d p, double z)
        {
            return new Point2d(p.X * z, p.Y * z);
        }//method

        public static Point2d operator /(Point2d p, double z)
        {
            if (Math.Abs(z) <= 1e-16) return new Point2d(0, 0);
            return new Point2d(p.X / z, p.Y / z);
        }//method

        public static bool operator ==(Point2d p, Point2d v)
        {
            return Math.Abs(p.X - v.X) < TOL && Math.Abs(p.Y - v.Y) < TOL;
        }//method

        public static bool operator !=(Point2d p, Point2d v)
        {
            return !(p == v);
        }//method

        /// <summary>
        /// Ordering compares X first, then Y.
        /// </summary>
        public static bool operator <(Point2d p1, Point2d p2)
        {
            if (p1.X < p2.X) return true;
            if (p1.X > p2.X) return false;
            return p1.Y < p2.Y;
        }//method

        public static bool operator >(Point2d p1, Point2d p2)
        {
            if (p1.X > p2.X) return true;
            if (p1.X < p2.X) return false;
            return p1.Y > p2.Y;
        }//method

        //------------------------------------------
        public bool Equals(Point2d pt, double tol)
        {
            return Math.Abs(X - pt.X) <= tol && Math.Abs(Y - pt.Y) <= tol;
        }//method

        public override bool Equals(object obj)
        {
            return obj is Point2d && (Point2d)obj == this;
        }//method

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }//method

        /// <summary>
        /// True when p2 lies within dist of the straight line p1-p3 (of p1 when p1 and p3 meet).
        /// </summary>
        public static bool SlopesEquals(Point2d p1, Point2d p2, Point2d p3, double dist)
        {
            Vector2d v = p3 - p1;
            double len = v.Length();
            if (len <= TOL) return (p2 - p1).Length() <= dist;
            return Math.Abs(v % (p2 - p1)) / len <= dist;
        }//method

        public double Distance(Point2d pt)
        {
            return (pt - this).Length();
        }//method

        public Point2d Mid(Point2d pt)
        {
            return new Point2d((X + pt.X) * 0.5, (Y + pt.Y) * 0.5);
        }//method

        public Point2d Transform(Matrax3d m)
        {
            return m * this;
        }//method

        //-------------------------------------------

        public Point3d To3d()
        {
            return new Point3d(X, Y, 0);
        }//method

        public Vector2d ToVector()
        {
            return new Vector2d(X, Y);
        }//method

        /// <summary>
        /// Text that holds no "x,y" pair (or null) gives the origin.
        /// </summary>
        public static explicit operator Point2d(string txt)
        {
            if (txt == null) return new Point2d();
            Match match = GetExpRegex().Match(txt);
            if (!match.Success) return new Point2d();
            return new Point2d(double.Parse(match.Groups["x"].Value, CultureInfo.InvariantCulture),
                double.Parse(match.Groups["y"].Value, CultureInfo.InvariantCulture));
        }//method

        public static explicit operator Point2d(Pointf p)
        {
            return new Point2d(p.X, p.Y);
        }//method

        public static explicit operator Pointf(Point2d p)
        {
            return new Pointf((float)p.X, (float)p.Y);
        }//method

        public override string ToString()
        {
            return X + "," + Y;
        }//method

    }//class

    //------------------------------------------

    public class Point2dConverter : TypeConverter
    {
        public Point2dConverter()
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
                List<double> f = Text.ToDoubleS((String)value);
                if (f.Count > 1)
                    return new Point2d(f[0], f[1]);
            }
            return new Point2d(0, 0);
        }//ConvertFrom
    }
}//namespace
