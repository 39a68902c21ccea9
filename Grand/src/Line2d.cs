/*
 * Holds an infinite 2D line as a base Point and a direction Vector, and answers intersection,
 * projection and side tests. Three constructors normalize the direction; the (Vector2d, Point2d)
 * constructor stores it as given, so the distance-based results assume the caller passed a unit
 * vector. Vector * Vector yields a double and is used as a dot product.
 */
using System;
using System.Runtime.CompilerServices;
namespace Grand
{
    public struct Line2d
    {
        public Point2d Point;

        public Vector2d Vector;

        public static double TOL = 1e-10;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line2d(SegmentLine2d L)
        {
            this.Point = L.StartPoint;
            this.Vector = L.Vector().Normal();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line2d(Point2d sp, Point2d ep)
        {
            this.Point = sp;
            this.Vector = (ep - sp).Normal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line2d(Point2d pt, Vector2d v)
        {
            this.Point = pt;
            this.Vector = v.Normal();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Line2d(Vector2d v, Point2d pt)
        {
            this.Point = pt;
            this.Vector = v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isIntersect(Line2d L)
        {
            // With unit directions the dot product is ±1 only for parallel lines. The test is
            // exact, so nearly parallel lines still count as intersecting.
            double d = this.Vector * L.Vector;

            return (Math.Abs(d) != 1.0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d IntersectPoint(Line2d L)
        {
            double d = Vector % L.Vector;
            // Parallel lines return the point (0, 0) here, whereas Intersect below returns null.
            if (d == 0.0)
            {
                Point2d pt = new Point2d(0.0,0.0);
                return pt;
            }
            // d1 is the parameter along this line, so the hit is Point + Vector·d1.
            double d1 = ((L.Point - Point) % L.Vector) / d;
            Vector2d v = Vector * d1;
            return Point + v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d? Intersect(Line2d L)
        {
            double d = Vector % L.Vector;
            if (d == 0.0)
            {
                return null;
            }
            double d1 = ((L.Point - Point) % L.Vector) / d;
            Vector2d v = Vector * d1;
            return Point + v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d[] IntersectCircle(Point2d op, double r)
        {
            // Projects op onto the line: tpt is the offset along the line from Point, pt is the
            // foot, and d is the distance from pt to op.
            var tpt = this.Vector * (this.Vector * (op - this.Point));
            Point2d pt = this.Point + tpt;
            var d = (pt - op).Length();
            if (d > r)
            {
                return null;
            }
            else if (Math.Abs(d - r) < 0.01)
            {
                return new Point2d[] { pt };
            }
            
            var r2 = r * r;
            var d2 = d;
            // Gets the half chord by Pythagoras: r = 5 and d = 3 give h = 4.
            var h = Math.Sqrt(r2 - d2 * d2);
            var Pts = new Point2d[2];
            Pts[0] = pt - this.Vector * h;
            Pts[1] = pt + this.Vector * h;
            return Pts;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d LatelyPoint(Point2d pt)
        {
            var A = pt - Point;
            // kl is the projection length of pt onto the line, which assumes Vector has unit
            // length.
            double kl = Vector * A;
            var OB = Vector * kl;
            return this.Point + OB;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Position(Point2d pt)
        {
            Vector2d pt1 = pt - this.Point;
            // Returns the sign of the offset along Vector.Rotate90(): 1 on that side, -1 on the
            // other, and 0 within TOL of the line.
            double d1 = this.Vector.Rotate90() * pt1;
            if (Math.Abs(d1) < TOL)
            {
                return 0;
            }
            if (d1 <= 0.0)
            {
                return -1;
            }
            return 1;
        }

    }
}
