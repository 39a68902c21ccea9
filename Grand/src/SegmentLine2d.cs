/*
 * Models a 2D segment by its two endpoints and answers Linear2d queries: projection, offsets,
 * extension, box containment and intersection with lines, segments, arcs and circles. Most methods
 * form the direction EndPoint − StartPoint and take its Normal(), relying on that being the unit
 * direction, so parameters such as d, s and e are distances from StartPoint compared against the
 * segment length. Intersection methods return null when nothing is found, otherwise a one- or
 * two-element array. The static Union merges overlapping segments by sweeping their intervals
 * projected on one direction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Grand
{
    //---------------------------------------
    public struct SegmentLine2d : Linear2d{

        public Point2d StartPoint;
        public Point2d EndPoint;


       //-----------------------------------------
        private static double TOL = 1e-10;

        public SegmentLine2d(
            double x1, double y1,
            double x2, double y2)
        {

            this.StartPoint = new Point2d(x1, y1);
            this.EndPoint = new Point2d(x2, y2);

        }//method
        public SegmentLine2d(
            Point2d sp,
            Point2d ep)
        {
            this.StartPoint = sp;
            this.EndPoint = ep;

        }//method

        //++++++++++++++++++++++++++++++++++++++++++++
        public double X1{

            get{ return StartPoint.X;}
            set{ StartPoint.X = value;}

        }
        public double Y1
        {

            get { return StartPoint.Y; }
            set { StartPoint.Y = value; }

        }
        public double X2
        {

            get { return EndPoint.X; }
            set { EndPoint.X = value; }

        }
        public double Y2
        {

            get { return EndPoint.Y; }
            set { EndPoint.Y = value; }

        }
        //++++++++++++++++++++++++++++++++++++++++++++

        public Vector2d Vector()
        {

            return (EndPoint - StartPoint);

        }//method

        public Vector2d Normal()
        {
            // Rotating the unit direction by 90 degrees gives a perpendicular, used below for
            // signed offsets from this segment's line.
            return Vector().Normal().Rotate90();
        }//method


        public Bound2d Bound()
        {

            return new Bound2d(this.StartPoint, this.EndPoint);
        }//method
        /// <summary>
        /// Projects pt onto the infinite line without clamping, so the result may lie beyond either
        /// endpoint; DistLatelyPoint is the clamped form.
        /// </summary>
        public Point2d LatelyPoint(Point2d pt)
        {

            //the normal vector of this line
            Vector2d n = Vector().Normal();

            //the vector from the start point to the pt
            Vector2d tmp = pt - StartPoint;

            //the dot and the cross multiplication
            double dot = n * tmp;
            Vector2d cross = n * dot;

            return StartPoint + cross;

        }//method

        public Point2d MidPoint
        {
            get
            {
                return new Point2d(
                    StartPoint.X + (EndPoint.X - StartPoint.X) * 0.5,
                    StartPoint.Y + (EndPoint.Y - StartPoint.Y) * 0.5);

            }//get

        }//property

        public bool isParallel(Linear2d L, double tol)
        {

            //if not a kind of this class, false
            if (!(L is SegmentLine2d)) return false;

            SegmentLine2d lx = (SegmentLine2d)L;
            // Dots this perpendicular with lx's unnormalized vector, so the result grows with lx's
            // length; a negative tol is used by its magnitude.
            return Math.Abs(Normal() * lx.Vector()) <= Math.Abs(tol);
        }//method

        //this interface method assume no other case
        //may check the 1 more info, such as, the curve, line ..etc...
        //-so this method is for the segment only
        public Point2d[] IntersectPoint(Line2d Lx)
        {

            // s and e are signed offsets of this segment's endpoints from Lx; the perpendicular's
            // scale cancels in lambda.
            Vector2d N = Lx.Vector.Rotate90();

            double s = N * (StartPoint - Lx.Point);
            double e = N * (EndPoint - Lx.Point);

            if (Math.Abs(s) == 0.0 && Math.Abs(e) == 0.0) return null;
            if (((s > 0.0) && (e > 0.0)) ||
                ((s < 0.0) && (e < 0.0))) return null;	//2 be coll

            // lambda is where the offset crosses zero: s = 2 and e = -1 give lambda = 2/3, two
            // thirds of the way from StartPoint.
            double lambda = (s / (s - e));
            //intersection by 1 point - do not use parallel
            return new Point2d[1] { 
            StartPoint + (Vector() * lambda)};

        }//method

        public Point2d[] IntersectPoint(Linear2d Lx)
        {

            if (Lx is SegmentLine2d){

                SegmentLine2d lx = (SegmentLine2d)Lx;
            
                Vector2d n = Normal();
                double s = n * (lx.StartPoint - StartPoint);
                double e = n * (lx.EndPoint   - StartPoint);

                // lx's endpoints must straddle this segment's line; s == e means lx runs at a
                // constant offset, i.e. parallel.
                if ((Math.Abs(s) ==0.0 && Math.Abs(e) == 0.0) || s == e) return null;
                if ((s > 0.0 && e > 0.0) || (s < 0.0 && e < 0.0)) return null;

                // Roles swap: this segment's endpoints must straddle lx's line, and these offsets
                // give lambda along this segment.
                n = lx.Normal();
                s = n * (StartPoint - lx.StartPoint);
                e = n * (EndPoint - lx.StartPoint);
                if (Math.Abs(s) < 0.0 && Math.Abs(s) < 0.0) return null;
                if ((s > 0.0 && e > 0.0) || (s < 0.0 && e < 0.0)) return null;

                double lambda = (s / (s - e));
                //intersection by 1 point - do not use parallel
                return new Point2d[1]{
                    StartPoint + (Vector() * lambda)};

            }
            //---------------------------------------------
            else if (Lx is Arc2d){

                Arc2d arc = (Arc2d)Lx;

                Vector2d normal = Vector().Normal();
                // f is the unit direction dotted with the segment vector, i.e. the segment length,
                // so parameters in [0, f] lie on the segment.
                double f = normal * Vector();
                double d = normal * (arc.Circle - StartPoint); 
                // fpt is the foot of the perpendicular from arc.Circle onto the line, at parameter
                // d from StartPoint.
                Point2d fpt = StartPoint + (normal  * d);

                double len = (arc.Circle - fpt).Length();
                if (len > arc.Radius) return null;

                // A centre distance within TOL of the radius is a tangent; the touching point
                // counts only if it is on the segment and arc.Contain accepts it.
                if (Math.Abs(len - arc.Radius) < TOL)
                {
                    if (d >= 0.0 && d <= f && arc.Contain(fpt))
                    {

                        return new Point2d[1] { fpt };
                    }//if
                    else return null;

                }//if

                // Half-chord by Pythagoras: radius 5 and centre distance 3 give h = 4, so
                // crossings lie at d − 4 and d + 4, each kept only inside [0, f] and on the arc.
                double h = Math.Sqrt(arc.Radius * arc.Radius - len * len);
                
                double s = d - h;
                double e = d + h;

                Point2d spt = StartPoint + (normal * s);
                Point2d ept = StartPoint + (normal * e);

                bool s_c = (s >= 0.0 && s <= f) ? arc.Contain(spt) : false;
                bool e_c = (e >= 0.0 && e <= f) ? arc.Contain(ept) : false;

                if (s_c && e_c) return  new Point2d[2] { spt, ept};
                else if (s_c) return  new Point2d[1] { spt };
                else if (e_c) return  new Point2d[1] { ept };
                else return null;

            }
            //--------------------------------------------
            else if (Lx is Circle2d)
            {

                Circle2d cir = (Circle2d)Lx;
                Vector2d u = Vector();
                double f = u.Length();
                u = u.Normal();

                // Same construction as the arc branch without the arc.Contain filter; if neither
                // crossing is on the segment, control reaches the final return null.
                double d = u * (cir.Circle - StartPoint);
                Point2d fpt = StartPoint + (u * d);

                double len = (cir.Circle - fpt).Length(); //distance to the center
                if (len > cir.Radius) return null;

                //when the the fpt is 0 or f
                if (Math.Abs(len - cir.Radius) < TOL)
                {
                    if (d >= 0.0 && d <= f)
                    {
                        return new Point2d[1] { fpt };
                    }
                    else return null;
                }

                double h = Math.Sqrt(cir.Radius * cir.Radius - len * len);

                double s = d - h;
                double e = d + h;

                bool s_c = (s >= 0.0 && s <= f);
                bool e_c = (e >= 0.0 && e <= f);

                if (s_c && e_c)   return new Point2d[2] {
                    StartPoint + (u * s), StartPoint + (u * e) };
                else  if(s_c) return new Point2d[1]{StartPoint + (u * s)};
                else if (e_c) return new Point2d[1]{StartPoint + (u * e)};

            }//if

            return null;

        }//method

        public double Length()
        {
            return (EndPoint - StartPoint).Length();
        }//method

        public double LengthSqrd()
        {
            return (EndPoint - StartPoint).LengthSqrd();
        }//method

        public int Position(Point2d pt){
        
            // The sign of the % product of the direction with the offset to pt gives the side: 0
            // only for an exact zero, otherwise -1 or 1.
            double s = (EndPoint - StartPoint) % (pt - StartPoint);
            if (s == 0.0) return 0;
            else if (s < 0.0) return -1;
            else return 1;

        }//method

        public SegmentLine2d Offset(double w)
        {
            
            //if we use the simple vector, this may generate strange result

            Vector2d N = EndPoint - StartPoint;
            Vector2d Q = N.Normal();
            // V shifts both endpoints perpendicular to the segment by w; a negative w moves to the
            // opposite side.
            Vector2d V = Q.Rotate90() * w;
        
            return new SegmentLine2d(StartPoint + V, EndPoint + V);
        }//method

        public SegmentLine2d[] Offset2L(double w)
        {

            //if we use the simple vector, this may generate strange result

            Vector2d N = EndPoint - StartPoint;
            Vector2d Q = N.Normal();
            Vector2d V = Q.Rotate90() * w;

            SegmentLine2d p = new SegmentLine2d(StartPoint + V, EndPoint + V);
            SegmentLine2d m = new SegmentLine2d(StartPoint - V, EndPoint - V); 

            // Element 0 is shifted by +w, element 1 by −w.
            return new SegmentLine2d[2]{p, m};

        }//method

        public Point2d YanSpt(double d)
        {
            //yan means, to make the length longer by extend both heads.

            Vector2d N = EndPoint - StartPoint;
            Vector2d V = N.Normal();
            // Moves StartPoint back by d along the direction; YanEpt moves EndPoint forward, so
            // using both lengthens the segment by 2d.
            return StartPoint - V * d;
        
        }//method
        public Point2d YanEpt(double d)
        {

            //yan means, to make the length longer by extend both heads.

            Vector2d N = EndPoint - StartPoint;
            Vector2d V = N.Normal();
            return EndPoint + V * d;

        }//method

        public Point2d DistLatelyPoint(Point2d pt)
        { 
        
        
        Vector2d Dir = Vector();
        Vector2d normal = Dir.Normal();

        Vector2d t = pt - StartPoint;
        double d = normal * t;
        // Clamps the projection: a parameter at or below 0 gives StartPoint, at or past the length
        // gives EndPoint.
        if (d <= 0.0) return StartPoint;
        else if (d >= Dir.Length()) return EndPoint;

        Vector2d h = normal * d;
        return StartPoint + h;

        
        }//method

        public bool Contain(Point2d pt)
        {

            // Checks only the inclusive axis-aligned box spanned by the endpoints, computing each
            // bound after the previous test passes, so any point inside that box returns true.
            double xmin = StartPoint.X < EndPoint.X ? StartPoint.X : EndPoint.X;

            if (pt.X >= xmin)
            {

                double xmax = StartPoint.X > EndPoint.X ? StartPoint.X : EndPoint.X;

                if (pt.X <= xmax)
                {


                    double ymin = StartPoint.Y < EndPoint.Y ? StartPoint.Y : EndPoint.Y;

                    if (pt.Y >= ymin)
                    {

                        double ymax = StartPoint.Y > EndPoint.Y ? StartPoint.Y : EndPoint.Y;
                        if (pt.Y <= ymax) return true;
                    
                    }//if

                }//if

            }//if

        return false;

        }//method

        public int isIntersect(SegmentLine2d lx)
        { 
        
            //0: no, 1: collinear, 2: intersect;
    
            Bound2d Lb = lx.Bound();

            // Disjoint boxes rule out contact early; codes are 0 none, 1 collinear, 2
            // intersecting.
            if (!Bound().Intersect(Lb)) return 0;

            Vector2d u = this.Vector();
            Vector2d v = lx.Vector();
            Vector2d k = lx.StartPoint - this.StartPoint;
            // t1 and t2 are the sides of lx's endpoints relative to this segment, t3 and t4 the
            // sides of this segment's endpoints relative to lx.
            double t1 = u % k;
            Vector2d n = lx.EndPoint - this.StartPoint;
            double t2 = u % n;
    

            Vector2d m = this.StartPoint - lx.StartPoint;
            double t3 = v % m;
            Vector2d p = this.EndPoint - lx.StartPoint;
            double t4 = v % p;

            if ((t1 > 0.0 && t2 < 0.0) || (t1 < 0.0 && t2 > 0.0))
            {
                if ((t3 > 0.0 && t4 < 0.0) || (t3 < 0.0 && t4 > 0.0)) return 2;
            }


            // All four zero puts both segments on one line, and the box test already showed they
            // overlap.
            if (t1 == 0.0 && t2 == 0.0 && t3 == 0.0 && t4 == 0.0) return 1;
            else
            {
                // A zero product puts an endpoint on the other's line; it counts only if it also
                // lies in the other segment's box.
                if (t1 == 0.0) if (Bound().Contain(lx.StartPoint)) return 2;
                if (t2 == 0.0) if (Bound().Contain(lx.EndPoint)) return 2;
                if (t3 == 0.0) if (lx.Bound().Contain(this.StartPoint)) return 2;
                if (t4 == 0.0) if (lx.Bound().Contain(this.EndPoint)) return 2;

                return 0;

            }//if

        
        }//method}

        /// <summary>
        /// Same foot-of-perpendicular construction as the circle branch above, with centre op and
        /// radius r, but centre distances within 0.01 of r count as a tangent.
        /// </summary>
        public Point2d[] IntersectCircle(Point2d op, double r)
        { 
        
            Vector2d P = (EndPoint - StartPoint);
            double len = P.Length();
            P = P.Normal();

            Vector2d Q = op - StartPoint;
            double d = P * Q;
            Vector2d D = P * d;
            Point2d F = StartPoint + D;

            double k = (F - op).Length();
            if (k > r) return null;
            else if (Math.Abs(k - r) < 0.01)
            { 
            
                if (d >= 0.0 && d <= len) return new Point2d[1]{F};
                else return null;
            
            }//if


            double rr = r * r;
            double kk = k;

            // kk is the centre distance k itself, so h = sqrt(r² − k²); m and n are the two
            // crossing parameters, kept only within [0, len].
            double h = Math.Sqrt(rr - kk * kk);
            double m = d - h;
            double n = d + h;

            bool A = (m >= 0 && m <= len) ? true : false;
            bool B = (n >= 0 && n <= len) ? true : false;
            if (!A && !B) return null;
            else if (A && B)
            {

                Point2d[] pt = new Point2d[2];
                Vector2d H = P * h;

                // The smaller parameter F − P·h comes first, F + P·h second.
                pt[0] = F - H;
                Vector2d SS = P * h;
                Point2d KS = F + SS;
                pt[1] = KS;
                return pt;
            
            }//if
            else if (A)
            {

                Point2d[] pt = new Point2d[1];
                Vector2d P2 = P * h;
                Point2d KF = F - P2;
                pt[0] = KF;
                return pt;
            
            }//if
            else
            {

                Point2d[] pt = new Point2d[1];
                Vector2d P2 = P * h;
                Point2d KF = F + P2;
                pt[0] = KF;
                return pt;
            
            }//if


        }//method


        //-----------------------------------
        //STATIC for union 
        //-----------------------------------
        public static List<SegmentLine2d> Union(Vector2d n, IList<SegmentLine2d> lines)
        {

            // Null or empty input yields null, not an empty list.
            if (lines == null || lines.Count == 0) return null;

            //Get range list
            List<Point2d> ranges = new List<Point2d>();
            Point2d org = lines[0].StartPoint;
            for (int i = 0; i < lines.Count; i++)
            {

                // Each segment becomes an interval of its endpoint projections on n from org;
                // single-value intervals are dropped, and offsets perpendicular to n are lost.
                double XMin = n * (lines[i].StartPoint - org); // Distance form bottom point to start
                double XMax = n * (lines[i].EndPoint - org);   // Distance form bottom point to end

                if (XMin < XMax)
                {
                    ranges.Add(new Point2d(XMin, XMax));
                }//if
                else if (XMin > XMax)
                {
                    ranges.Add(new Point2d(XMax, XMin));
                }//if


            }//for



            // Sorting by start lets each interval absorb all later ones it reaches.
            ranges.Sort(
                 (a, b) =>
                 {
                     return (a.X.CompareTo(b.X));
                 });



            List<SegmentLine2d> cutLines = new List<SegmentLine2d>();

            for (int i = 0; i < ranges.Count; i++)
            {

                if (ranges[i].X <= ranges[i].Y)
                {

                    double XMin = ranges[i].X;
                    double XMax = ranges[i].Y;

                    for (int j = i + 1; j < ranges.Count; j++)
                    {

                        if (ranges[j].X <= ranges[j].Y)
                        {

                            // Intervals starting at most 1 unit past the current end merge: [0,3],
                            // [3.5,5], [7,8] give [0,5] and [7,8]. An absorbed interval becomes
                            // (1, −1), whose start exceeds its end, so both loops skip it.
                            if (XMax >= (ranges[j].X - 1))
                            {
                                XMax = Math.Max(ranges[j].Y, XMax);
                                ranges[j] = new Point2d(1.0, -1.0);
                            }//if

                        }//if

                    }//for

                    // Each surviving interval maps back to a segment on the line through org along
                    // n.
                    cutLines.Add(new SegmentLine2d(org + (n * XMin), org + (n * XMax)));

                }//if
            }//for

            return cutLines;

        }//static method


      
    }//class

}//namespace
