using System;

namespace Grand
{
    /// <summary>
    /// 4x4 transform kept in OpenGL order: V0..V15 run down the columns, so V12, V13, V14 hold the
    /// translation and a point maps as x' = x*V0 + y*V4 + z*V8 + V12. The 16-number constructor
    /// takes the rows as written on paper. (A*B) applied to a point is A applied after B.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct Matrax3d
    {
        public double V0, V1, V2, V3, V4, V5, V6, V7, V8, V9, V10, V11, V12, V13, V14, V15;

        public Matrax3d(double m00, double m01, double m02, double m03,
                        double m10, double m11, double m12, double m13,
                        double m20, double m21, double m22, double m23,
                        double m30, double m31, double m32, double m33)
        {
            V0 = m00; V4 = m01; V8 = m02; V12 = m03;
            V1 = m10; V5 = m11; V9 = m12; V13 = m13;
            V2 = m20; V6 = m21; V10 = m22; V14 = m23;
            V3 = m30; V7 = m31; V11 = m32; V15 = m33;
        }//method

        /// <summary>
        /// The identity matrix.
        /// </summary>
        public static Matrax3d Normal
        {
            get { return new Matrax3d(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); }
        }

        public static Matrax3d CreateTranslated(Vector3d v)
        {
            return new Matrax3d(1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1);
        }//method

        public static Matrax3d CreateScaled(double x, double y, double z)
        {
            return new Matrax3d(x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1);
        }//method

        public static Matrax3d CreateRotateX(double a)
        {
            double c = Math.Cos(a), s = Math.Sin(a);
            return new Matrax3d(1, 0, 0, 0, 0, c, -s, 0, 0, s, c, 0, 0, 0, 0, 1);
        }//method

        public static Matrax3d CreateRotateZ(double a)
        {
            double c = Math.Cos(a), s = Math.Sin(a);
            return new Matrax3d(c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        }//method

        /// <summary>
        /// Counter-clockwise turn by angle about the axis (through the origin). A zero axis gives
        /// the identity.
        /// </summary>
        public static Matrax3d CreateRotate(Vector3d axis, double angle)
        {
            double len = Math.Sqrt(axis.X * axis.X + axis.Y * axis.Y + axis.Z * axis.Z);
            if (len == 0) return Normal;
            double x = axis.X / len, y = axis.Y / len, z = axis.Z / len;
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            return new Matrax3d(
                t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0,
                t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0,
                0, 0, 0, 1);
        }//method

        public double[] ToArray()
        {
            return new double[] { V0, V1, V2, V3, V4, V5, V6, V7, V8, V9, V10, V11, V12, V13, V14, V15 };
        }//method

        /// <summary>
        /// The scale the matrix gives to lengths: the length of the image of the X axis.
        /// </summary>
        public double Zoom()
        {
            return Math.Sqrt(V0 * V0 + V1 * V1 + V2 * V2);
        }//method

        /// <summary>
        /// Whether the transform mirrors the XY plane (its determinant there is negative), which
        /// turns the sense of arcs and bulges.
        /// </summary>
        public bool IsMirror()
        {
            return V0 * V5 < V1 * V4;
        }//method

        /// <summary>
        /// The direction angle a (in the XY plane) after the transform.
        /// </summary>
        public double TAngle(double a)
        {
            double x = Math.Cos(a), y = Math.Sin(a);
            return Math.Atan2(x * V1 + y * V5, x * V0 + y * V4);
        }//method

        /// <summary>
        /// Moves after the present transform.
        /// </summary>
        public void Move(double dx, double dy, double dz)
        {
            V12 += dx * V15;
            V13 += dy * V15;
            V14 += dz * V15;
            V0 += dx * V3; V4 += dx * V7; V8 += dx * V11;
            V1 += dy * V3; V5 += dy * V7; V9 += dy * V11;
            V2 += dz * V3; V6 += dz * V7; V10 += dz * V11;
        }//method

        /// <summary>
        /// Turns by a about the result's own X axis (applied after the present transform).
        /// </summary>
        public void RotatedMyX(double a)
        {
            this = CreateRotateX(a) * this;
        }//method

        public static Matrax3d operator *(Matrax3d a, Matrax3d b)
        {
            double[] x = a.ToArray(), y = b.ToArray(), r = new double[16];
            for (int c = 0; c < 4; c++)
                for (int w = 0; w < 4; w++)
                    r[c * 4 + w] = x[w] * y[c * 4] + x[4 + w] * y[c * 4 + 1] + x[8 + w] * y[c * 4 + 2] + x[12 + w] * y[c * 4 + 3];
            return new Matrax3d(r[0], r[4], r[8], r[12], r[1], r[5], r[9], r[13], r[2], r[6], r[10], r[14], r[3], r[7], r[11], r[15]);
        }//method

        public static Point3d operator *(Matrax3d m, Point3d p)
        {
            return new Point3d(p.X * m.V0 + p.Y * m.V4 + p.Z * m.V8 + m.V12,
                               p.X * m.V1 + p.Y * m.V5 + p.Z * m.V9 + m.V13,
                               p.X * m.V2 + p.Y * m.V6 + p.Z * m.V10 + m.V14);
        }//method

        public static Vector3d operator *(Matrax3d m, Vector3d v)
        {
            return new Vector3d(v.X * m.V0 + v.Y * m.V4 + v.Z * m.V8,
                                v.X * m.V1 + v.Y * m.V5 + v.Z * m.V9,
                                v.X * m.V2 + v.Y * m.V6 + v.Z * m.V10);
        }//method

        public static Point2d operator *(Matrax3d m, Point2d p)
        {
            return new Point2d(p.X * m.V0 + p.Y * m.V4 + m.V12, p.X * m.V1 + p.Y * m.V5 + m.V13);
        }//method

        public static Vector2d operator *(Matrax3d m, Vector2d v)
        {
            return v.Transform(m);
        }//method

        public override string ToString()
        {
            return string.Join(",", ToArray());
        }//method
    }//class
}//namespace
