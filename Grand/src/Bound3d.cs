/*
 * Keeps an axis-aligned 3D box as a minimum corner (X1, Y1, Z1) and a maximum corner (X2, Y2, Z2),
 * and grows it one point at a time. Each point constructor seeds both corners from the first point
 * and passes any further points to Add, which only ever widens the box. Merge reuses Add on
 * another box's two corners. A box with any minimum above its maximum counts as empty, as Infinity
 * does; the size, overlap and containment queries then return 0 or false. Intersect and Contain
 * widen their tests by the shared TOL, while IsUnion compares strictly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Grand
{
    public struct Bound3d
    {  
        public double X1;

        public double Y1;

        public double Z1;

        public double X2;

        public double Y2;

        public double Z2;

        /// <summary>
        /// Shared slack for every box's Intersect and Contain tests, so changing it changes all of
        /// them at once.
        /// </summary>
        public static double TOL = 1e-10;

        /// <summary>
        /// Reads ps[0] with no check, so the list needs at least one point; a single point gives a
        /// zero-size box at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bound3d(IList<Point3d> ps)
        {
            X1 = X2 = ps[0].X;
            Y1 = Y2 = ps[0].Y;
            Z1 = Z2 = ps[0].Z;
            for (int i = 1; i < ps.Count; i++)
            {
                Add(ps[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bound3d(Point3d pt1, Point3d pt2, Point3d pt3)
        {
            X1 = X2 = pt1.X;
            Y1 = Y2 = pt1.Y;
            Z1 = Z2 = pt1.Z;
            Add(pt2);
            Add(pt3);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bound3d(Point3d pt1, Point3d pt2)
        {
            X1 = X2 = pt1.X;
            Y1 = Y2 = pt1.Y;
            Z1 = Z2 = pt1.Z;
            Add(pt2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bound3d(Point3d pt)
        {
            X1 = X2 = pt.X;
            Y1 = Y2 = pt.Y;
            Z1 = Z2 = pt.Z;
        }

        /// <summary>
        /// Each minimum is double.MaxValue and each maximum is double.MinValue, so IsEmpty is true.
        /// On the first Add every comparison succeeds, which sets both corners to that point, so
        /// points can be gathered starting from no points.
        /// </summary>
        public static Bound3d Infinity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Bound3d bd = new Bound3d();
                bd.Z1 = double.MaxValue;
                bd.Y1 = double.MaxValue;
                bd.X1 = double.MaxValue;
                bd.Z2 = double.MinValue;
                bd.Y2 = double.MinValue;
                bd.X2 = double.MinValue;
                return bd;
            }
        }
        /// <summary>
        /// A degenerate box at the origin. It is not empty and IsZero is true for it; any box grown
        /// from it by Add keeps the origin inside.
        /// </summary>
        public static Bound3d Zero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Bound3d bd = new Bound3d();
                bd.Z1 = 0.0;
                bd.Y1 = 0.0;
                bd.X1 = 0.0;
                bd.Z2 = 0.0;
                bd.Y2 = 0.0;
                bd.X2 = 0.0;
                return bd;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Point3d pt)
        {
            if (this.X1 > pt.X) { this.X1 = pt.X; }
            if (this.X2 < pt.X) { this.X2 = pt.X; }
            if (this.Y1 > pt.Y) { this.Y1 = pt.Y; }
            if (this.Y2 < pt.Y) { this.Y2 = pt.Y; }
            if (this.Z1 > pt.Z) { this.Z1 = pt.Z; }
            if (this.Z2 < pt.Z) { this.Z2 = pt.Z; }
        }

        /// <summary>
        /// Treats the 2D point as lying at z = 0, so the Z range is stretched to include 0. For
        /// example, Z1 = 2 and Z2 = 3 become Z1 = 0 and Z2 = 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(Point2d pt)
        {
            if (this.X1 > pt.X) { this.X1 = pt.X; }
            if (this.X2 < pt.X) { this.X2 = pt.X; }
            if (this.Y1 > pt.Y) { this.Y1 = pt.Y; }
            if (this.Y2 < pt.Y) { this.Y2 = pt.Y; }
            if (this.Z1 > 0.0) { this.Z1 = 0.0; }
            if (this.Z2 < 0.0) { this.Z2 = 0.0; }
        }

        public Point3d LBPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Point3d(this.X1, this.Y1, this.Z1); }
        }

        public Point3d RTPoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Point3d(this.X2, this.Y2, this.Z2); }
        }

        /// <summary>
        /// An empty box reports 0 rather than a negative span; YSize and ZSize follow the same
        /// rule.
        /// </summary>
        public double XSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (this.IsEmpty)
                {
                    return 0.0;
                }
                return this.X2 - this.X1; 
            }
        }

        public double YSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (this.IsEmpty)
                {
                    return 0.0;
                }
                return this.Y2 - this.Y1;
            }
        }
        public double ZSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (this.IsEmpty)
                {
                    return 0.0;
                }
                return this.Z2 - this.Z1; 
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Merge(Bound3d m)
        {
            // An empty box is skipped, because adding Infinity's corners would push this box's
            // bounds out to MaxValue and MinValue.
            if (!m.IsEmpty)
            {
                this.Add(new Point3d(m.X1, m.Y1, m.Z1));
                this.Add(new Point3d(m.X2, m.Y2, m.Z2));
            }
        }

        /// <summary>
        /// 这两个的包围盒是否相交（二维）
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Intersect(Bound2d m)
        {
            if (m.Err() || this.IsEmpty)
            {
                return false;
            }

            // Checks overlap on X and Y only and ignores Z. Edges within TOL count as touching: on
            // X, [0, 1] and [1+5e-11, 2] overlap because 1 >= 1+5e-11-1e-10.
            return this.X1 <= m.X2 + TOL && this.X2 >= m.X1 - TOL && this.Y1 <= m.Y2 + TOL &&  this.Y2 >= m.Y1 - TOL;
        }

        /// <summary>
        /// 这两个的包围盒是否相交(三维)
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Intersect(Bound3d m)
        {
            if (m.IsEmpty || this.IsEmpty)
            {
                return false;
            }

            // Uses the same per-axis test with Z added; all six comparisons must hold.
            return this.X1 <= m.X2 + TOL && this.X2 >= m.X1 - TOL && this.Y1 <= m.Y2 + TOL && this.Y2 >= m.Y1 - TOL && this.Z1 <= m.Z2 + TOL && this.Z2 >= m.Z1 - TOL;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsUnion(Bound3d m)
        {
            if (m.IsEmpty || this.IsEmpty)
            {
                return false;
            }

            // Compares strictly with no TOL, so boxes that only share a face, such as [0, 1] and
            // [1, 2] on X, give false here while Intersect gives true.
            return this.X1 < m.X2 && this.X2 > m.X1 && this.Y1 < m.Y2 && this.Y2 > m.Y1 && this.Z1 < m.Z2 && this.Z2 > m.Z1;
        }

        /// <summary>
        /// 是否包含某个点
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contain(Point3d pt)
        {
            // Uses strict comparisons against bounds widened by TOL, so a point less than TOL
            // outside a face still counts as contained.
            return this.IsEmpty ? false : (pt.X > this.X1 - TOL && pt.X < this.X2 + TOL && pt.Y > this.Y1 - TOL && pt.Y < this.Y2 + TOL && pt.Z > this.Z1 - TOL && pt.Z < this.Z2 + TOL);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [System.Obsolete("改用IsEmpty")]
        public bool Err()
        {
            // Negates "every minimum <= its maximum". Unlike IsEmpty, it also reports true when a
            // bound is NaN, because every comparison with NaN is false.
            return !(this.X1 <= this.X2 && this.Y1 <= this.Y2 && this.Z1 <= this.Z2);
        }

        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.X1 > this.X2 || this.Y1 > this.Y2 || this.Z1 > this.Z2;
            }
        }

        public bool IsZero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Tests exact equality, so a default-constructed Bound3d also satisfies it.
                return this.X1 == 0.0 && this.X2 == 0.0 && this.Y1 == 0.0 && this.Y2 == 0.0 && this.Z1 == 0.0 && this.Z2 == 0.0;
            }
        }

        /// <summary>
        /// 求包围盒中心点
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point3d CorePoint()
        {
            // Summing halves keeps the result finite even for extreme bounds; with no IsEmpty
            // check, Infinity yields (0, 0, 0).
            Point3d pt = new Point3d(this.X1 * 0.5 + this.X2 * 0.5, this.Y1 * 0.5 + this.Y2 * 0.5, this.Z1 * 0.5 + this.Z2 * 0.5);
            return pt;
        }
    }
}
