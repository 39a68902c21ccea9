using System;

namespace Grand
{
    /// <summary>
    /// Single-precision straight segment from Start to End.
    /// </summary>
    [Serializable]
    public partial struct Segment
    {
        public Pointf Start;
        public Pointf End;

        public Segment(Pointf sp, Pointf ep)
        {
            Start = sp;
            End = ep;
        }

        public Segment(float x1, float y1, float x2, float y2)
        {
            Start = new Pointf(x1, y1);
            End = new Pointf(x2, y2);
        }

        public Vectorf Vector
        {
            get { return End - Start; }
        }

        /// <summary>
        /// Side of the segment's line the point lies on: 1 left (counter-clockwise), -1 right,
        /// 0 on the line.
        /// </summary>
        public int Position(Pointf pt)
        {
            return Vector.Position(pt - Start);
        }

        /// <summary>
        /// Crossing of this segment with the infinite line through pt along v; null when they are
        /// parallel or the crossing lies outside the segment.
        /// </summary>
        public Pointf? IntersectsWith(Pointf pt, Vectorf v)
        {
            float s = v % (Start - pt);
            float e = v % (End - pt);
            if (s == e) return null;
            float f = s / (s - e);
            if (f < 0 || f > 1) return null;
            return Start + Vector * f;
        }
    }
}
