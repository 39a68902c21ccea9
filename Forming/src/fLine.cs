using System.Collections.Generic;
using Grand;

namespace Forming
{
    /// <summary>
    /// Straight line figure, drawn by the built-in "line" command.
    /// </summary>
    public class fLine : Figure
    {
        Pointf mStart, mEnd;
        public fLine() { }
        public fLine(Pointf sp, Pointf ep) { mStart = sp; mEnd = ep; }
        public Pointf Start { get { return mStart; } set { mStart = value; } }
        public Pointf End { get { return mEnd; } set { mEnd = value; } }
        protected override void Draw(Monitor g)
        {
            g.DrawLine(mStart, mEnd);
        }
        /// <summary>
        /// Grip 0 moves the start, 1 the end and 2 (the midpoint) the whole line.
        /// </summary>
        protected override void GetGrips(List<Grip> gs)
        {
            gs.Add(new Grip(mStart, 0));
            gs.Add(new Grip(mEnd, 1));
            gs.Add(new Grip(mStart + (mEnd - mStart) * 0.5f, 2));
        }
        protected override void MoveGrip(Grip gp, Vectorf v)
        {
            int i = (int)gp.Data;
            if (i != 1) mStart = mStart + v;
            if (i != 0) mEnd = mEnd + v;
        }
        public override void Transform(MatrixF m)
        {
            mStart = m * mStart;
            mEnd = m * mEnd;
        }
        protected override bool Drag(MatrixF m, Editor e)
        {
            Transform(m);
            return true;
        }
        public override void WriteFile(FStream f)
        {
            base.WriteFile(f);
            f.WritePointf(mStart);
            f.WritePointf(mEnd);
        }
        public override void ReadFile(FStream f)
        {
            base.ReadFile(f);
            mStart = f.ReadPointf();
            mEnd = f.ReadPointf();
        }
    }
}
