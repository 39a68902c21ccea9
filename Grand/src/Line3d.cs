/*
 * Holds an infinite 3D line as a Point and a direction Vector, and finds where it meets planes and
 * other lines. A plane is passed either as a normal and a point, or in the two-line constructor as
 * a Line3d whose Vector is the normal and whose Point lies on the plane. That constructor builds
 * the line where two such planes meet. Every constructor except (Vector3d, Point3d) normalizes the
 * direction. TOL decides when a direction component or denominator counts as zero.
 */
using System;
using System.Runtime.CompilerServices;
namespace Grand
{
    public struct Line3d
    {
        public Point3d Point;

        public Vector3d Vector;

        public static double TOL = 1e-10;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line3d(Line3d p1, Line3d p2)
        {
            this.Point= new Point3d();
            Vector3d vec1 = p1.Vector;
            Vector3d vec2 = p2.Vector;
            // vec1 % vec2 gives the direction of the meeting line. If it is shorter than TOL, the
            // planes are treated as parallel and Point stays at the origin.
            Vector = vec1 % vec2;
            if (Vector.Length() < TOL)
            {
                Vector = Vector.Normal();
                return;
            }
            // d and d1 are the plane constants, so each plane satisfies n·x + d = 0.
            double d = -(vec1.X * p1.Point.X + vec1.Y * p1.Point.Y + vec1.Z * p1.Point.Z);
            double d1 = -(vec2.X * p2.Point.X + vec2.Y * p2.Point.Y + vec2.Z * p2.Point.Z);

            // Finds a point by zeroing one coordinate and solving for the other two by Cramer's
            // rule, using the matching component of Vector as the 2x2 determinant. The first
            // component above TOL, checked in the order X, Y, Z, is the one used.
            if (Math.Abs(Vector.X) > TOL)
            {
                Point.X = 0.0;
                Point.Y = (d1 * vec1.Z - d * vec2.Z) / Vector.X;
                Point.Z = (d * vec2.Y - d1 * vec1.Y) / Vector.X;
            }
            else if (Math.Abs(Vector.Y) > TOL)
            {
                Point.X = (d * vec2.Z - d1 * vec1.Z) / Vector.Y;
                Point.Y = 0.0;
                Point.Z = (d1 * vec1.X - d * vec2.X) / Vector.Y;
            }
            else
            {
                Point.X = (d1 * vec1.Y - d * vec2.Y) / Vector.Z;
                Point.Y = (d * vec2.X - d1 * vec1.X) / Vector.Z;
                Point.Z = 0.0;
            }

            Vector = Vector.Normal();
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line3d(Point3d sp, Point3d ep)
        {
            Point = sp;
            Vector = (ep - sp).Normal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line3d(Point3d pt, Vector3d v)
        {
            Point = pt;
            Vector = v.Normal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line3d(Vector3d v, Point3d pt)
        {
            this.Point = pt;
            this.Vector = v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Distance(Point3d pt)
        {
            // Returns the component of pt - Point along Vector, not the perpendicular distance to
            // the line. When Vector has unit length, this is the signed distance to the plane
            // through Point with normal Vector.
            return Vector * (pt - Point);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point3d? Intersection(Vector3d normal, Point3d planePoint)
        {
            // The plane is normal·x = d. v measures Point's offset from the plane in units of the
            // normal, and v1 is how fast the line moves toward it.
            double d = normal * planePoint.ToVector();

            double v = normal * Point.ToVector() - d;

            double v1 = normal * Vector;

            // 平行
            if (Math.Abs(v1) < TOL)
            {
                // A parallel line lying in the plane returns its own Point.
                if (Math.Abs(v) < TOL)
                {
                    return Point;
                }
                return null;
            }

            // Example: a plane with normal (0, 0, 1) through (0, 0, 5), and a line from the origin
            // along (0, 0, 1), give d = 5, v = -5, v1 = 1 and t = 5, so the hit is (0, 0, 5).
            double t = -v / v1;

            return Point + Vector * t;
        }

        /// <summary>
        ///  求两条三维直线的交点
        /// </summary>
        /// <param name="otherLine"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point3d Intersection(Line3d otherLine)
        {
            double t = 0.0;
            // Solves for t on this line by projecting both lines onto the XY, then XZ, then YZ
            // plane, taking the first projection whose 2D direction cross term exceeds TOL. The
            // remaining coordinate is never compared, so for skew lines the result is the point on
            // this line above the projected crossing.
            if (Math.Abs(this.Vector.Y * otherLine.Vector.X - this.Vector.X * otherLine.Vector.Y) > TOL)
            {
                t = (-this.Point.Y * otherLine.Vector.X + otherLine.Point.Y * otherLine.Vector.X + otherLine.Vector.Y * this.Point.X - otherLine.Vector.Y * otherLine.Point.X) / (this.Vector.Y * otherLine.Vector.X - this.Vector.X * otherLine.Vector.Y);
            }
            else if (Math.Abs(-this.Vector.X * otherLine.Vector.Z + this.Vector.Z * otherLine.Vector.X) > TOL)
            {
                t = -(-otherLine.Vector.Z * this.Point.X + otherLine.Vector.Z * otherLine.Point.X + otherLine.Vector.X * this.Point.Z - otherLine.Vector.X * otherLine.Point.Z) / (-this.Vector.X * otherLine.Vector.Z + this.Vector.Z * otherLine.Vector.X);
            }
            else if (Math.Abs(-this.Vector.Z * otherLine.Vector.Y + this.Vector.Y * otherLine.Vector.Z) > TOL)
            {
                t = (this.Point.Z * otherLine.Vector.Y - otherLine.Point.Z * otherLine.Vector.Y - otherLine.Vector.Z * this.Point.Y + otherLine.Vector.Z * otherLine.Point.Y) / (-this.Vector.Z * otherLine.Vector.Y + this.Vector.Y * otherLine.Vector.Z);
            }
            else
            {
                // The directions are parallel in every projection, so the origin is returned.
                return new Point3d();
            }

            Vector3d vec3 = this.Vector * t;
            return this.Point + vec3;
        }
    }
}
