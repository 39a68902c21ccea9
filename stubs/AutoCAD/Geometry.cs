// Stand-in for Autodesk.AutoCAD.Geometry: the points, vectors, matrix and 2-D line that Peach calls.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Tolerance
    {
        public double EqualVector, EqualPoint;
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
    }

    public struct Point2d
    {
        public double X, Y;
        public Point2d(double x, double y) { X = x; Y = y; }
        public Vector2d GetVectorTo(Point2d p) => new Vector2d(p.X - X, p.Y - Y);
        public double GetDistanceTo(Point2d p) => GetVectorTo(p).Length;
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
        public static Point2d operator -(Point2d p, Vector2d v) => new Point2d(p.X - v.X, p.Y - v.Y);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public override string ToString() => $"({X:0.###},{Y:0.###})";
    }

    public struct Vector2d
    {
        public double X, Y;
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double Length => Math.Sqrt(X * X + Y * Y);
        /// <summary>Angle from the X axis, 0 to 2π.</summary>
        public double Angle { get { double a = Math.Atan2(Y, X); return a < 0 ? a + 2 * Math.PI : a; } }
        public Vector2d GetNormal() { double l = Length; return new Vector2d(X / l, Y / l); }
        public Vector2d RotateBy(double a) => new Vector2d(X * Math.Cos(a) - Y * Math.Sin(a), X * Math.Sin(a) + Y * Math.Cos(a));
        public double DotProduct(Vector2d v) => X * v.X + Y * v.Y;
        public Vector2d MultiplyBy(double d) => new Vector2d(X * d, Y * d);
        public static Vector2d operator *(Vector2d v, double d) => v.MultiplyBy(d);
        public static Vector2d operator *(double d, Vector2d v) => v.MultiplyBy(d);
        public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.X + b.X, a.Y + b.Y);
        public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static Vector2d operator -(Vector2d a) => new Vector2d(-a.X, -a.Y);
    }

    public struct Point3d
    {
        /// <summary>
        /// X, Y and Z are writable fields here, while AutoCAD's Point3d exposes them as read-only
        /// properties.
        /// </summary>
        public double X, Y, Z;
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public bool IsEqualTo(Point3d p, Tolerance t) => (p - this).Length <= t.EqualPoint;
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public override string ToString() => $"({X:0.###},{Y:0.###},{Z:0.###})";
    }

    public struct Vector3d
    {
        public double X, Y, Z;
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public static Vector3d operator *(Vector3d v, double d) => new Vector3d(v.X * d, v.Y * d, v.Z * d);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    }

    /// <summary>Only translations are needed: the matrix holds a displacement.</summary>
    public struct Matrix3d
    {
        private Vector3d move;
        public static Matrix3d Displacement(Vector3d v) => new Matrix3d { move = v };
        public static Point3d operator *(Matrix3d m, Point3d p) => p + m.move;
    }

    public class PointOnCurve2d
    {
        public Point2d Point { get; }
        public PointOnCurve2d(Point2d p) { Point = p; }
    }

    /// <summary>An unbounded 2-D line through two points.</summary>
    public class Line2d
    {
        private readonly Point2d p;
        private readonly Vector2d d;
        public Line2d(Point2d a, Point2d b) { p = a; d = (b - a).GetNormal(); }
        public bool IsParallelTo(Line2d l, Tolerance t) => Math.Abs(d.X * l.d.Y - d.Y * l.d.X) <= t.EqualVector;
        public bool IsPerpendicularTo(Line2d l, Tolerance t) => Math.Abs(d.DotProduct(l.d)) <= t.EqualVector;
        public PointOnCurve2d GetClosestPointTo(Point2d q) => new PointOnCurve2d(p + d * d.DotProduct(q - p));
        public double GetDistanceTo(Point2d q) => GetClosestPointTo(q).Point.GetDistanceTo(q);
    }
}
