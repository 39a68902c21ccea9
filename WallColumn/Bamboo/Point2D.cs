using System;
using System.Collections.Generic;
using System.Linq;

namespace Bamboo
{
    /// <summary>
    /// 平面点（Z 仅随带，不参与平面运算）
    /// </summary>
    public struct Point2D
    {
        public double X;
        public double Y;
        public double Z;
        public Point2D(double x, double y) { X = x; Y = y; Z = 0; }
        public Point2D(double x, double y, double z) { X = x; Y = y; Z = z; }

        /// <summary>两点之差为向量</summary>
        public static VECTOR2D operator -(Point2D a, Point2D b) { return new VECTOR2D(a.X - b.X, a.Y - b.Y); }
        /// <summary>
        /// Adds v.Z as well, while subtraction keeps a.Z.
        /// </summary>
        public static Point2D operator +(Point2D p, VECTOR2D v) { return new Point2D(p.X + v.X, p.Y + v.Y, p.Z + v.Z); }
        public static Point2D operator -(Point2D a, VECTOR2D v) { return new Point2D(a.X - v.X, a.Y - v.Y, a.Z); }
        /// <summary>
        /// Adds d to both X and Y; d is not a distance.
        /// </summary>
        public static Point2D operator +(Point2D a, double d) { return new Point2D(a.X + d, a.Y + d, a.Z); }
        public static Point2D operator -(Point2D a, double d) { return new Point2D(a.X - d, a.Y - d, a.Z); }
        /// <summary>
        /// An empty array throws, and missing Y or Z become 0.
        /// </summary>
        public Point2D(double[] xy) { X = xy[0]; Y = xy.Length > 1 ? xy[1] : 0; Z = xy.Length > 2 ? xy[2] : 0; }
        public Point2D(VECTOR2D v) { X = v.X; Y = v.Y; Z = 0; }
        public Point2D(Point2D p) { X = p.X; Y = p.Y; Z = p.Z; }
        /// <summary>先比 X 再比 Y</summary>
        public static bool operator <(Point2D a, Point2D b) { return a.X < b.X || (a.X == b.X && a.Y < b.Y); }
        public static bool operator >(Point2D a, Point2D b) { return b < a; }
        public static implicit operator System.Drawing.PointF(Point2D p) { return new System.Drawing.PointF((float)p.X, (float)p.Y); }
        public static implicit operator Point2D(System.Drawing.PointF p) { return new Point2D(p.X, p.Y); }
        public static Point2D operator -(Point2D a) { return new Point2D(-a.X, -a.Y, -a.Z); }
        public static Point2D operator *(Point2D a, double k) { return new Point2D(a.X * k, a.Y * k, a.Z * k); }
        public static Point2D operator *(double k, Point2D a) { return a * k; }
        public static Point2D operator /(Point2D a, double k) { return new Point2D(a.X / k, a.Y / k, a.Z / k); }
        /// <summary>距离的平方</summary>
        public static double operator &(Point2D a, Point2D b) { double dx = a.X - b.X, dy = a.Y - b.Y; return dx * dx + dy * dy; }
        /// <summary>距离</summary>
        public static double operator |(Point2D a, Point2D b) { return Math.Sqrt(a & b); }
        /// <summary>
        /// Equality is exact on X and Y and ignores Z; GetHashCode follows the same rule.
        /// </summary>
        public static bool operator ==(Point2D a, Point2D b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point2D a, Point2D b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Point2D && this == (Point2D)obj; }
        /// <summary>
        /// Keeps Z, unlike VECTOR2D's own constructors, which set it to 0.
        /// </summary>
        public static implicit operator VECTOR2D(Point2D p) { return new VECTOR2D(p.X, p.Y) { Z = p.Z }; }
        /// <summary>
        /// The XOR hash makes (1,2) and (2,1) collide.
        /// </summary>
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }

        /// <summary>与文本相连</summary>
        public static string operator +(string s, Point2D p) { return s + p.ToString(); }
        public static string operator +(Point2D p, string s) { return p.ToString() + s; }
        /// <summary>"x,y" 或 "x,y,z"</summary>
        public static implicit operator Point2D(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return new Point2D();
            // Brackets and spaces are trimmed from the ends, then the text is split on commas or
            // spaces: "(1, 2)" gives (1,2,0). A non-number throws.
            string[] v = s.Trim('(', ')', '{', '}', ' ').Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            double x = v.Length > 0 ? double.Parse(v[0]) : 0, y = v.Length > 1 ? double.Parse(v[1]) : 0, z = v.Length > 2 ? double.Parse(v[2]) : 0;
            return new Point2D(x, y, z);
        }
        public static implicit operator Point3D(Point2D p) { return new Point3D(p.X, p.Y, p.Z); }

        public double Length { get { return Math.Sqrt(X * X + Y * Y); } }
        public double Angle { get { return Math.Atan2(Y, X); } }

        /// <summary>绕 o 旋转（给定正弦、余弦）</summary>
        public Point2D Rotation(Point2D o, double sin, double cos)
        {
            double dx = X - o.X, dy = Y - o.Y;
            // A positive angle turns counter-clockwise: (1,0) about the origin with sin 1 and cos
            // 0 gives (0,1). Z is kept.
            return new Point2D(o.X + dx * cos - dy * sin, o.Y + dx * sin + dy * cos, Z);
        }
        /// <summary>绕 o 旋转 angle 弧度</summary>
        public Point2D Rotation(Point2D o, double angle) { return Rotation(o, Math.Sin(angle), Math.Cos(angle)); }
        /// <summary>关于直线镜像</summary>
        public Point2D Mirror(Line2D L)
        {
            Point2D f = L.RecentlyPt(this);
            // The foot is the midpoint of the point and its image. A zero-length line reflects
            // through its start point.
            return new Point2D(2 * f.X - X, 2 * f.Y - Y, Z);
        }
        /// <summary>
        /// Drops Z, so a round trip through the string conversion loses it.
        /// </summary>
        public override string ToString() { return X + "," + Y; }
    }

    /// <summary>
    /// 空间点
    /// </summary>
    public class Point3D
    {
        public double X;
        public double Y;
        public double Z;
        public Point3D() { }
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3D(double x, double y) { X = x; Y = y; Z = 0; }
        public Point3D(double[] p) { X = p[0]; Y = p.Length > 1 ? p[1] : 0; Z = p.Length > 2 ? p[2] : 0; }
        public static bool operator ==(Point3D a, Point3D b)
        {
            if (ReferenceEquals(a, b)) return true;
            // The casts to object prevent this operator from calling itself.
            if ((object)a == null || (object)b == null) return false;
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }
        public static bool operator !=(Point3D a, Point3D b) { return !(a == b); }
        public override bool Equals(object o) { return o is Point3D && (Point3D)o == this; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode(); }
        public static Point3D operator +(Point3D a, Point3D b) { return new Point3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point3D operator -(Point3D a, Point3D b) { return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Point3D operator *(Point3D a, double k) { return new Point3D(a.X * k, a.Y * k, a.Z * k); }
        public static double operator |(Point3D a, Point3D b) { double dx = a.X - b.X, dy = a.Y - b.Y, dz = a.Z - b.Z; return Math.Sqrt(dx * dx + dy * dy + dz * dz); }
        /// <summary>
        /// null becomes the origin rather than throwing.
        /// </summary>
        public static implicit operator Point2D(Point3D p) { return p == null ? new Point2D() : new Point2D(p.X, p.Y, p.Z); }
        public override string ToString() { return X + "," + Y + "," + Z; }
    }

    /// <summary>
    /// 平面向量
    /// </summary>
    public struct VECTOR2D
    {
        public double X;
        public double Y;
        /// <summary>由点转来时带上的 Z</summary>
        public double Z;
        public VECTOR2D(double x, double y) { X = x; Y = y; Z = 0; }
        public VECTOR2D(Point2D a, Point2D b) { X = b.X - a.X; Y = b.Y - a.Y; Z = 0; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y); } }
        /// <summary>
        /// Scaling and negation produce Z 0.
        /// </summary>
        public static VECTOR2D operator *(VECTOR2D v, double k) { return new VECTOR2D(v.X * k, v.Y * k); }
        public static VECTOR2D operator -(VECTOR2D v) { return new VECTOR2D(-v.X, -v.Y); }
        /// <summary>点积</summary>
        public static double operator *(VECTOR2D a, VECTOR2D b) { return a.X * b.X + a.Y * b.Y; }
        /// <summary>
        /// Drops Z.
        /// </summary>
        public static implicit operator Point2D(VECTOR2D v) { return new Point2D(v.X, v.Y); }
        /// <summary>终点（由原点出发）</summary>
        public Point2D Point { get { return new Point2D(X, Y); } }
        /// <summary>单位向量</summary>
        public VECTOR2D Normal { get { double l = Length; return l == 0 ? this : new VECTOR2D(X / l, Y / l); } }
        /// <summary>反向</summary>
        public VECTOR2D Reverse { get { return new VECTOR2D(-X, -Y); } }
    }

    /// <summary>
    /// 空间向量
    /// </summary>
    public struct VECTOR3D
    {
        public double X;
        public double Y;
        public double Z;
        public VECTOR3D(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        /// <summary>两向量夹角（弧度）</summary>
        public double Angle(VECTOR3D v)
        {
            double l = Length * v.Length;
            // Rounding can push the cosine just past ±1, where Acos returns NaN, so it is clamped.
            // A zero-length side gives angle 0.
            return l == 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, (X * v.X + Y * v.Y + Z * v.Z) / l)));
        }
        /// <summary>叉积</summary>
        public static VECTOR3D operator &(VECTOR3D a, VECTOR3D b) { return new VECTOR3D(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X); }
    }
}
