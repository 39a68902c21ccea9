/*
 * Models a circle as the center Circle plus Radius and answers length, nearest-point and
 * intersection queries through Linear2d. A circle can be built from three points as the crossing
 * of two perpendicular bisectors. Line hits come from the signed distance of the center to the
 * line. Circle hits come from the chord shared by both circles. Arc and segment cases go back to
 * those types' own IntersectPoint, with this circle as the argument. The solvers here return null
 * for no hit, one point for tangency, otherwise two.
 */
using System;
using System.Runtime.CompilerServices;
namespace Grand
{
    public struct Circle2d : Linear2d
    {
        public Point2d Circle;

        public double Radius;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Circle2d(Point2d pt, double r)
        {
            this.Circle = pt;
            this.Radius = r;
        }
         
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Circle2d? CreatorCircle(Point2d p1, Point2d p2, Point2d p3)
        {
            // The center is equidistant from all three points, so it lies on the perpendicular
            // bisectors of p1p2 and p2p3. Each bisector passes through a chord midpoint along the
            // chord rotated 90 degrees. Null is returned when isIntersect reports the two
            // bisectors as parallel.
            var v1 = p2 - p1;
            var v2 = p3 - p2;
            var L12 = new Line2d(p1+v1*0.5,v1.Rotate90());
            var L23 = new Line2d(p2+v2*0.5,v2.Rotate90());
            if (L12.isIntersect(L23))
            {
                var oc = L12.IntersectPoint(L23);
                // Radius is measured to p1; p2 and p3 lie at the same distance up to rounding.
                var r = p1 - oc;
                return new Circle2d(oc,r.Length());
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isParallel(Linear2d L, double tol)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d[] IntersectPoint(Line2d L)
        {
            // v is normal to L, so when L.Vector has unit length, d is the signed distance from
            // the center to L.
            Vector2d v = L.Vector.Rotate90();
            double d = v * (L.Point - this.Circle);
            double d1 = Math.Abs(d);
            if (d1 > this.Radius)
            {
                return null;
            }
            else if (d1 == 0.0)
            {
                // The line passes through the center, so the two hits lie one radius either way
                // along L's direction.
                Point2d[] pts = new Point2d[2];
                pts[0] = this.Circle - L.Vector * this.Radius;
                pts[1] = this.Circle + L.Vector * this.Radius;
                return pts;
            }
            // pt is the foot of the perpendicular from the center to L.
            Point2d pt = this.Circle + v * d;
            // Tangency is detected only when the distance equals Radius exactly.
            if (d1 == this.Radius)
            {
                return new Point2d[] { pt }; 
            }
            // Gets the half chord by Pythagoras: r = 5 and d = 3 give 4, so the hits lie 4 either
            // way from the foot.
            d1 = Math.Sqrt(this.Radius * this.Radius - d * d);
            Point2d[] pts1 = new Point2d[2];
            pts1[0] = pt - L.Vector * d1;
            pts1[1] = pt + L.Vector * d1;
            return pts1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d[] IntersectPoint(Linear2d L)
        {
            if (L is Circle2d)
            {
                var pt2 = (Circle2d)L;
                var oc = pt2.Circle - this.Circle;
                var lOc = oc.Length();
                // Centers closer than 1e-14 are treated as the same center and give null.
                if (lOc <= 1e-14)
                {
                    return null;
                }
                // Returns null when the circles are too far apart or one lies strictly inside the
                // other.
                if (lOc > pt2.Radius + this.Radius || lOc < Math.Abs(pt2.Radius - this.Radius))
                {
                    return null;
                }
                // Handles external or internal tangency within 1e-14. The single point lies one
                // Radius from this center along oc, or against oc when this smaller circle sits
                // inside the other.
                if (Math.Abs(lOc - pt2.Radius - this.Radius) < 1e-14 || Math.Abs(lOc - Math.Abs(pt2.Radius - this.Radius)) < 1e-14)
                {
                    var pt = this.Circle + oc / lOc * (this.Radius < pt2.Radius && lOc < pt2.Radius ? -this.Radius : this.Radius);
                    return new Point2d[] { pt };
                }
                var R2 = this.Radius * this.Radius;
                var lOc2 = lOc * lOc;
                // t*lOc is the distance (lOc² + R1² - R2²) / (2·lOc) from this center to the
                // common chord, and h is the half chord. For radii 5 and 5 with lOc = 8: t = 0.5,
                // the chord is 4 away, and h = 3.
                var t = (((R2 - pt2.Radius * pt2.Radius) / lOc2) + 1) * 0.5;
                var vt = oc * t;
                var dt = vt.Length();
                var h = Math.Sqrt(R2 - dt * dt);
                var p = oc / lOc;
                var vh = p.Rotate90() * h;
                Point2d[] ptses = new Point2d[2];
                ptses[0] = this.Circle + (vt - vh);
                ptses[1] = this.Circle + (vh + vt);
                return ptses;
           
            }
            else if (L is Arc2d)
            {
                // Swaps the roles and boxes this struct as Linear2d to reuse the arc's solver.
                var pt2 = (Arc2d)L;
                return pt2.IntersectPoint((Linear2d)this);
            }
            else if (L is SegmentLine2d)
            {
                var pt2 = (SegmentLine2d)L;
                return pt2.IntersectPoint((Linear2d)this);

            }
            // Any other Linear2d type yields null.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Length()
        {
            return Math.PI * this.Radius * 2;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d DistLatelyPoint(Point2d pt)
        {
            // The nearest point on the circle lies on the line through pt and the center. Of the
            // hits, the one with the smaller squared distance to pt is chosen, and ties go to
            // ptes[0].
            Line2d Ldist = new Line2d(pt, this.Circle);

            var ptes = this.IntersectPoint(Ldist);

            Point2d ptDist;

            if (ptes.Length == 1)
            {
                ptDist = ptes[0];
            }
            else
            {
                Vector2d temp1 = pt - ptes[0];
                Vector2d temp2 = pt - ptes[1];
                if (temp1.LengthSqrd() > temp2.LengthSqrd())
                {
                    ptDist = ptes[1];
                }
                else
                {
                    ptDist = ptes[0];
                }
            }
            return ptDist;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2d[] Subdivision(uint len)
        {
            return null;
        }
    }
}
