using System;
using System.Drawing;

namespace Grand
{
    /// <summary>
    /// 2D affine matrix in row-vector form: a point maps to
    /// (x*M11 + y*M21 + M31, x*M12 + y*M22 + M32), and A*B applies A first, then B.
    /// </summary>
    [Serializable]
    public struct MatrixF
    {
        public float M11, M12, M21, M22, M31, M32;

        public MatrixF(float m11, float m12, float m21, float m22, float m31, float m32)
        {
            M11 = m11; M12 = m12;
            M21 = m21; M22 = m22;
            M31 = m31; M32 = m32;
        }

        public static MatrixF Identity
        {
            get { return new MatrixF(1, 0, 0, 1, 0, 0); }
        }

        public static MatrixF Translation(float dx, float dy)
        {
            return new MatrixF(1, 0, 0, 1, dx, dy);
        }

        public static MatrixF Scale(float sx, float sy)
        {
            return new MatrixF(sx, 0, 0, sy, 0, 0);
        }

        /// <summary>Scale about the fixed point center.</summary>
        public static MatrixF Scale(float sx, float sy, PointF center)
        {
            return new MatrixF(sx, 0, 0, sy, center.X - sx * center.X, center.Y - sy * center.Y);
        }

        /// <summary>Counter-clockwise rotation by angle radians about the origin.</summary>
        public static MatrixF Rotation(float angle)
        {
            float co = (float)Math.Cos(angle);
            float si = (float)Math.Sin(angle);
            return new MatrixF(co, si, -si, co, 0, 0);
        }

        public static MatrixF operator *(MatrixF a, MatrixF b)
        {
            return new MatrixF(
                a.M11 * b.M11 + a.M12 * b.M21,
                a.M11 * b.M12 + a.M12 * b.M22,
                a.M21 * b.M11 + a.M22 * b.M21,
                a.M21 * b.M12 + a.M22 * b.M22,
                a.M31 * b.M11 + a.M32 * b.M21 + b.M31,
                a.M31 * b.M12 + a.M32 * b.M22 + b.M32);
        }

        public static Pointf operator *(MatrixF m, Pointf p)
        {
            return new Pointf(p.X * m.M11 + p.Y * m.M21 + m.M31, p.X * m.M12 + p.Y * m.M22 + m.M32);
        }
    }
}
