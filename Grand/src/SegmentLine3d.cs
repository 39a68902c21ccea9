/*
 * Holds a 3D segment as two Point3d endpoints and offers projection onto its line, the midpoint,
 * and intersection with another segment's line. Projection and intersection treat the segment as
 * an infinite line through StartPoint along its normalized direction.
 */
using System;

namespace Grand
{
    //---------------------------------------
    public struct SegmentLine3d{


        public Point3d StartPoint;
        public Point3d EndPoint;


        public SegmentLine3d(
            Point3d sp,
            Point3d ep)
        {
            this.StartPoint = sp;
            this.EndPoint = ep;

        }//method

        public Vector3d Vector()
        {

            return (EndPoint - StartPoint);

        }//method
        /// <summary>
        /// The projection is not clamped, so the result can lie beyond either endpoint.
        /// </summary>
        public Point3d LatelyPoint(Point3d pt)
        {

            //the normal vector of this line
            Vector3d n = Vector().Normal();

            //the vector from the start point to the pt
            Vector3d tmp = pt - StartPoint;

            //the dot and the cross multiplication
            double dot = n * tmp;
            Vector3d cross = n * dot;

            return StartPoint + cross;

        }//method

        public Point3d MidPoint()
        {
            return new Point3d(
                StartPoint.X + (EndPoint.X - StartPoint.X) * 0.5,
                StartPoint.Y + (EndPoint.Y - StartPoint.Y) * 0.5,
                StartPoint.Z + (EndPoint.Z - StartPoint.Z) * 0.5);

        }//method

        /// <summary>
        /// MarshalAs U1 makes the bool cross an interop boundary as one byte.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IntersectPoint(SegmentLine3d L, ref Point3d outpt)
        {


            Point3d sp = L.StartPoint;
            Vector3d n = this.Vector().Normal();
            Vector3d ln = L.Vector().Normal();

            double x;

            // Solves StartPoint + n·x = sp + ln·t in the first coordinate plane, XY, then XZ, then
            // YZ, whose 2×2 determinant exceeds 1e-5; if none does, the lines are parallel and
            // false returns with outpt unchanged.
            if (Math.Abs(n.Y * ln.X - n.X * ln.Y) > 1e-5)
                x = (-this.StartPoint.Y * ln.X + sp.Y * ln.X + ln.Y * this.StartPoint.X - ln.Y * sp.X) / (n.Y * ln.X - n.X * ln.Y);
            else if (Math.Abs((-(n.X * ln.Z) + n.Z * ln.X)) > 1e-5)
                x = -(-ln.Z * this.StartPoint.X + ln.Z * sp.X + ln.X * this.StartPoint.Z - ln.X * sp.Z) / (-(n.X * ln.Z) + n.Z * ln.X);
            else if (Math.Abs((-(n.Z * ln.Y) + n.Y * ln.Z)) > 1e-5)
                x = (this.StartPoint.Z * ln.Y - sp.Z * ln.Y - ln.Z * this.StartPoint.Y + ln.Z * sp.Y) / (-(n.Z * ln.Y) + n.Y * ln.Z);
            else
                return false;


            // x is a distance from StartPoint along this line, not limited to the segment length,
            // and the coordinate outside the chosen plane is not compared with L.
            Vector3d p = n * x;
            Point3d k = this.StartPoint + p;

            outpt = k;

            return true;
        }//method

    }//class

}//namespace
