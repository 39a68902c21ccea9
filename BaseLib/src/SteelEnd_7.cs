/*
 * Represents an end with no stored data, drawn as three slanted strokes. Its constructors and
 * ReadFiele ignore their input, WriteFiele writes only the tag 7, Identical checks the type alone
 * and GetLine adds no points.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;

namespace BaseLib
{
    public class SteelEnd_7 : SteelEnd
    {
        public SteelEnd_7(SnowFile f) { }
        public SteelEnd_7() { }
        public SteelEnd_7(string v) { }
        internal override bool Identical(SteelEnd e)
        {
            return e is SteelEnd_7;
        }

        public override int GetNumber() { return 0; }

        internal override string[] LiaoBiao()
        {
            return new string[] { "三" };
        }

        public override string GetString() { return "M曲"; }

        public override void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<PolyPoint> ps, bool isL,int lw)
        {

        }

        public override void DrawWg(Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL,int lw, object obj = null)
        {
            if (isL) n = n.R();
            // lw is at least 20 and then doubled, so each stroke spans lw on both sides along nn.
            lw = Math.Max(20, lw) * 2;
            Point2d p0 = pt + nn * lw, p1 = pt - nn * lw;
            // The two ends are moved unequally, 60 forward and 100 back along n, which slants each
            // stroke by 160. The next two strokes are each moved 80 further back.
            p0 += n * 60; p1 -= n * 100;
            g.DrawLine(p0, p1, 10, 10);

            p0 -= n * 80; p1 -= n * 80;
            g.DrawLine(p0, p1, 10, 10);

            p0 -= n * 80; p1 -= n * 80;
            g.DrawLine(p0, p1, 10, 10);

        }

        public override void WriteFiele(SnowFile f)
        {
            f.WriteByte(7);
        }

        public override void ReadFiele(SnowFile f) { }

        public override SteelEnd ReceiveInput(string txt, int f)
        {
            return this;
        }

        public override string ToString()
        {
            return "M曲";
        }
    }
}
