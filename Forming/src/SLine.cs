/*
 * Straight segment for intersection tests; line crossings use signed side tests with a 1e-5 dead
 * band, and arcs are handed to SArc.Intersect.
 */
using System.Linq;
using Grand;

namespace Forming
{
    public class SLine : Linear
    {
        Pointf mStart;
        Pointf mEnd;
        public SLine(Pointf spt, Pointf ept)
        {
            mStart = spt;
            mEnd = ept;
        }
        public Pointf Start { get { return mStart; } set { mStart = value; } }
        public Pointf End { get { return mEnd; } set { mEnd = value; } }
        public Boundf Bound { get { return new Boundf(mStart, mEnd); } }
        /// <summary>
        /// Values within 1e-5 of zero count as lying on the line.
        /// </summary>
        int Dist(float v)
        {
            if (v < 0.00001 && v > -0.00001)
            {
                return 0;
            }
            return v > 0 ? 1 : -1;
        }
        
        public Pointf[] Intersect(Linear s)
        {
            if (0 == Bound.Intersect(s.Bound))
            {
                return null;
            }
            if (s is SLine)
            {
                var l2 = (SLine)s;
                var v = l2.mEnd - l2.mStart;
                var v1 = v.Normal();
                var nm = v1.R90;
                float d1 = nm * (mStart - l2.mStart);
                float d2 = nm * (mEnd - l2.mStart);
                int a1, a2;
                a1 = Dist(d1);
                a2 = Dist(d2);
                // Both ends on the same side, or both on the line when collinear, give no hit; one
                // end on the line with the other off it still counts as a crossing.
                if (a1 == a2)
                {
                    return null;
                }

                v = mEnd - mStart;
                nm = v.Normal().R90;
                d1 = nm * (l2.mStart - mStart);
                d2 = nm * (l2.mEnd - mStart);
                a1 = Dist(d1);
                a2 = Dist(d2);
                if (a1 == a2)
                {
                    return null;
                }

                // d1 and d2 are l2's signed distances from this line, so d1 / (d1 - d2) is where
                // l2 crosses it; e.g. this (0,0)-(10,0) with l2 (5,-2)-(5,6) gives p = 0.25 and
                // the point (5,0).
                var p = d1 / (d1 - d2);
                var p1 = l2.mStart + ((l2.mEnd - l2.mStart) * p);
                return new Pointf[] { p1 };
            }
            else if (s is SArc)
            {
                return (s as SArc).Intersect(this);
            }
            return null;
        }
    }
}
