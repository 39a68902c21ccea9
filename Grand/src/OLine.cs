/*
 * Holds a directed segment between two points and expresses other points in the segment's own
 * frame. That frame gives a distance along the segment from its start and an offset across it.
 * Contains can also reject points that fall outside a box stretched around the segment.
 */
using System.Drawing.Design;
using System.Windows.Forms;

namespace Grand
{
    public struct OLine
    {
        Pointf mStart;
        Pointf mEnd;
        Vectorf mVector;
        Vectorf mNormal;
        float mLength;
        public OLine(Pointf sp, Pointf ep)
        {
            mStart = sp;
            mEnd = ep;
            // mNormal briefly holds the raw difference ep - sp. mLength is taken from it before
            // the last step overwrites it with mVector.R90, so these steps can't be reordered.
            mNormal = ep - sp;
            mVector = mNormal.Normal();
            mLength = mVector * mNormal;//水平長さになっている
            mNormal = mVector.R90;
        }
        public float Length
        {
            get { return mLength; }
        }
        public Pointf Start
        {
            get { return mStart; }
        }
        public Pointf End
        {
            get { return mEnd; }
        }
        Vectorf Vector
        {
            get { return mVector; }
        }
        Vectorf Normal
        {
            get { return mNormal; }
        }
        public float Sorts(Pointf pt)
        {
            // Projects pt - mStart onto mVector; Vertical does the same onto mNormal.
            return mVector * (pt - mStart);
        }
        public float Vertical(Pointf pt)
        {
            return mNormal * (pt - mStart);
        }
        public Vectorf? Contains(Pointf pt, float left, float right, float top, float bottom)
        {
            Vectorf v = pt - mStart;
            float sorts = mVector * v;
            float vertical;
            // Accepts sorts from -left to mLength + right, e.g. length 10, left 2, right 3 allows
            // -2..13. Vertical must then lie in -bottom..top, and it is only computed once the
            // first test passes.
            if (sorts < -left) return null;
            if (sorts > mLength + right) return null;
            vertical = mNormal * v;
            if (vertical < -bottom) return null;
            if (vertical > top) return null;
            return new Vectorf(sorts, vertical);
        }
    }
}
