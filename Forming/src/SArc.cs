/*
 * Circular arc for intersection tests, covering angles from startAngle to endAngle in increasing
 * direction around Center. Intersect first rejects by bounding boxes, then solves line-circle or
 * circle-circle geometry and keeps only hits that Contains accepts on each arc involved.
 */
using System;
using System.Linq;
using Grand;

namespace Forming
{
    public class SArc : Linear
    {
        public Pointf Center;
        public float Radius;
        public float startAngle;
        public float endAngle;
        public SArc(Pointf cpt, float r, float sa, float ea)
        {
            Center = cpt;
            Radius = r;
            // Angles given here or through the setters are normalized; the bulge constructor
            // copies Arcf's angles as they are.
            startAngle = (float)MathUtil.NormalizeAngleTwoPi(sa);
            endAngle = (float)MathUtil.NormalizeAngleTwoPi(ea);
        }
        public SArc(Pointf sp, Pointf ep, float bulge)
        {
            var arc = new Arcf(sp, ep, bulge);
            Center = arc.Center;
            Radius = arc.Radius;
            startAngle = arc.SAngle;
            endAngle = arc.EAngle;
        }
        
        public float StartAngle
        {
            get { return startAngle; }
            set
            {
                startAngle = (float)MathUtil.NormalizeAngleTwoPi(value);
            }
        }
        public float EndAngle
        {
            get { return endAngle; }
            set
            {
                endAngle = (float)MathUtil.NormalizeAngleTwoPi(value);
            }
        }
        public Pointf Start
        {
            // Setting a point changes only the angle, not Radius, so Start and End always read
            // back on the circle.
            set { startAngle = (value - Center).Angle(); }
            get { return GetPointAtAngle(startAngle); }
        }
        public Pointf End
        {
            set { endAngle = (value - Center).Angle(); }
            get { return GetPointAtAngle(endAngle); }
        }
        public Boundf Bound { get { return new Arcf(Center, Radius, startAngle, endAngle).GetBound(); } }
        
        public Pointf GetPointAtAngle(float angle)
        {
            return new Pointf((float)(Center.X + Radius * Math.Cos(angle)),
                (float)(Center.Y + Radius * Math.Sin(angle)));
        }

        /// <summary>
        /// Tests only the direction from Center, not the distance, so it is meant for points
        /// already on the circle. When startAngle exceeds endAngle the range wraps past zero: 5.5
        /// to 0.5 accepts 6.0 and 0.3 but not 3.0.
        /// </summary>
        public bool Contains(Pointf pt)
        {
            float ang = (pt - Center).Angle();
            const float tolAng = 1e-10f;
            float sa = this.startAngle;
            float ea = this.endAngle;
            if (sa > ea)
            {
                return ((ang >= 0.0 && ang <= ea + tolAng) || (ang >= sa - tolAng && ang <= Math.PI * 2));
            }
            return (ang >= sa - tolAng && ang <= ea + tolAng);
        }
        
        public Pointf[] Intersect(Linear se)
        {
            if (0 == Bound.Intersect(se.Bound))
            {
                return null;
            }
            if (se is SLine)
            {
                var l2 = (SLine)se;
                // nm is the line's unit direction, d the projection of Center onto it, and pSail
                // the foot of the perpendicular from Center.
                var v = l2.End - l2.Start;
                var nm = v.Normal();
                float d = nm * (Center - l2.Start);
                var pSail = l2.Start + nm * d;
                var v2 = pSail - Center;
                float pSailDist = v2.Length();

                if (pSailDist > Radius)
                {
                    return null;
                }
                // Positions measured along the line from Start: the segment spans 0 to lineLength
                // and the foot lies at sailDist. Example: centre (0,0), radius 5, line
                // (-10,3)-(10,3) give distance 3, sailDist 10, half-chord 4 and hits (-4,3) and
                // (4,3).
                float lineLength = nm * (l2.End - l2.Start);
                float sailDist = nm * (pSail - l2.Start);
                if (pSailDist == Radius)
                {
                    if (sailDist < 0 || sailDist > lineLength)
                    {
                        return null;
                    }
                    return new Pointf[] { pSail };
                }
                // Half-chord length. The hits lie at sailDist ± d along the line and are kept only
                // within 0 to lineLength and on the arc.
                d = (float)Math.Sqrt(Radius * Radius - pSailDist * pSailDist);
                pSailDist = sailDist - d;
                sailDist += d;
                bool b1 = pSailDist >= 0 && pSailDist <= lineLength && Contains(l2.Start + nm * pSailDist);
                bool b2 = sailDist >= 0 && sailDist <= lineLength && Contains(l2.Start + nm * sailDist);
                if (b1)
                {
                    if (b2)
                    {
                        return new Pointf[] { l2.Start + nm * pSailDist, l2.Start + nm * sailDist };
                    }
                }
                if (b1)
                {
                    return new Pointf[] { l2.Start + nm * pSailDist };
                }
                if (b2)
                {
                    return new Pointf[] { l2.Start + nm * sailDist };
                }
            }
            else if (se is SArc)
            {
                var se2 = (SArc)se;
                var v = se2.Center - Center;
                double d = v.Length();
                // Concentric circles give no hits; separate or nested ones are rejected next.
                if (d <= 1e-10)
                {
                    return null;
                }
                if (d > se2.Radius + Radius || d < Math.Abs(se2.Radius - Radius))
                {
                    return null;
                }
                // Circles touching within 1e-10 give one point on the centre line, taken on the
                // far side (-Radius) when this circle is the smaller one inside the other.
                if (Math.Abs(d - se2.Radius - Radius) < 1e-10 || Math.Abs(d - Math.Abs(se2.Radius - Radius)) < 1e-10)
                {
                    var pt = Center + ((v / (float)d) * (Radius < se2.Radius && d < se2.Radius ? -Radius : Radius));
                    if (Contains(pt) && se2.Contains(pt))
                    {
                        return new Pointf[] { pt };
                    }
                    return null;
                }
                // A becomes the fraction of v from Center to the chord through both hits, (d² +
                // R1² - R2²) / (2d²), and v1 is the half-chord across it; e.g. radii 5 and 5 with
                // d = 6 give A = 0.5, d2 = 3 and d1 = 4.
                double R12 = Radius * Radius;
                var A = (R12 - se2.Radius * se2.Radius) / (d * d);
                A = ((A + 1) / 2);
                var v2 = v * (float)A;
                double d2 = v2.Length();
                var d1 = Math.Sqrt(R12 - d2 * d2);
                var v1 = (v / (float)d).R90 * (float)d1;
                var p1 = Center + (v2 - v1);
                var p2 = Center + (v1 + v2);
                var b1 = Contains(p1) && se2.Contains(p1);
                var b2 = Contains(p2) && se2.Contains(p2);
                if (b1)
                {
                    if (b2)
                    {
                        return new Pointf[] { p1, p2 };
                    }
                }
                if (b1)
                {
                    return new Pointf[] { p1 };
                }
                if (b2)
                {
                    return new Pointf[] { p2 };
                }
            }
            return null;
        }
    }
}
