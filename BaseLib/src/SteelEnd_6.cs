/*
 * Represents an end with no stored data, drawn as three parallel strokes. Its constructors and
 * ReadFiele ignore their input, WriteFiele writes only the tag 6, Identical checks the type alone
 * and GetLine adds no points.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;

namespace BaseLib
{
    public class SteelEnd_6 : SteelEnd
    {
        public SteelEnd_6(SnowFile f) { }
        public SteelEnd_6() { }
        public SteelEnd_6(string v) { }
        internal override bool Identical(SteelEnd e)
        {
            return e is SteelEnd_6;
        }

        public override int GetNumber() { return 0; }

        internal override string[] LiaoBiao()
        {
            return new string[] { "二" };
        }

        public override string GetString() { return "卷曲"; }

        public override void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<PolyPoint> ps, bool isL,int lw)
        {

        }

        public override void DrawWg(Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL,int lw,object obj = null)
        {
            if (isL) n = n.R();
            // lw is at least 20 and then doubled, and each stroke spans lw on both sides along nn.
            // For example, 30 gives 60 and a stroke 120 long.
            lw = Math.Max(20, lw) * 2;
            Point2d p0 = pt + nn * lw, p1 = pt - nn * lw;
            // The strokes are set back from pt toward -n by 20, 100 and 180.
            p0 -= n * 20; p1 -= n * 20;
            g.DrawLine(p0, p1, 10, 10);

            p0 -= n * 80; p1 -= n * 80;
            g.DrawLine(p0, p1, 10, 10);


            p0 -= n * 80; p1 -= n * 80;
            g.DrawLine(p0, p1, 10, 10);

        }

        public override void WriteFiele(SnowFile f)
        {
            f.WriteByte(6);
        }

        public override void ReadFiele(SnowFile f) { }

        public override SteelEnd ReceiveInput(string txt, int f)
        {
            return this;
        }

        public override string ToString()
        {
            return "卷曲";
        }


    }
}
