/*
 * Wraps a mutable point with an integer Index and a tolerant equality against points, which
 * VertexList uses to merge near-identical positions.
 */
using System;

namespace Snow.Vertices
{
    class Vertex2
    {
        Grand.Point3d point;

        internal int Index;

        public Vertex2(Grand.Point3d point)
        {
            Index = -1;
            this.point = point;
        }

        public Grand.Point3d Point()
        {
            return point;
        }
        public double X()
        {
            return point.X;
        }
        public double Y()
        {
            return point.Y;
        }
        public double Z()
        {
            return point.Z;
        }

        public static Grand.Vector3d operator -(Vertex2 left, Vertex2 right)
        {
            return left.Point() - right.Point();
        }

        /// <summary>
        /// Against a Point3d, the vertex counts as equal unless |dx| &gt; 1, |dy| &gt; 1 or the
        /// squared difference length exceeds 1. (0,0,0) against (0.5,0.5,0.5) gives 0.75, so they
        /// are equal; against (0.8,0.8,0) it gives 1.28, so they are not. Any other argument,
        /// including another Vertex2, uses the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool ret = true;

            if (obj is Grand.Point3d)
            {
                Grand.Vector3d diff = Point() - (Grand.Point3d)obj;
                if (Math.Abs(diff.X) > 1)
                {
                    ret = false;
                }
                else if (Math.Abs(diff.Y) > 1)
                {
                    ret = false;
                }
                else if (diff.LengthSqrd() > 1)
                {
                    ret = false;
                }
            }
            else
            {
                ret = base.Equals(obj);
            }
            return ret;
        }

        public override int GetHashCode()
        {
            // Hashes the current point, so the value changes after Transform.
            return point.GetHashCode();
        }

        public void Transform(Grand.Matrax3d matrix)
        {
            // Replaces the stored point in place, so every triangle and list holding this vertex
            // sees the change.
            point = matrix * point;
        }
    }
}
