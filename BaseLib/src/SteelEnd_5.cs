/*
 * Represents an end with no stored data. Its constructors and ReadFiele ignore their input,
 * WriteFiele writes only the tag 5, Identical checks the type alone, ReceiveInput returns this and
 * GetLine adds no points.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;

namespace BaseLib
{
    public class SteelEnd_5 : SteelEnd
    {
        public SteelEnd_5(SnowFile f) { }
        public SteelEnd_5() { }
        public SteelEnd_5(string v) { }
        internal override bool Identical(SteelEnd e)
        {
            return e is SteelEnd_5;
        }

        public override int GetNumber() { return 0; }

        internal override string[] LiaoBiao()
        {
            return new string[] { "一" };
        }

        public override string GetString() { return "火曲"; }

        public override void GetLine(Point2d pt, Vector2d n, Vector2d nn, List<PolyPoint> ps, bool isL,int lw)
        {

        }

        public override void DrawWg(Geometry g, Point2d pt, Vector2d n, Vector2d nn, bool isL,int lw,object obj=null)
        {
            if (isL) n = n.R();
            // lw is at least 20 and then tripled, so 10 becomes 60. The mark runs from pt toward
            // -n for twice that, 120.
            lw = Math.Max(20, lw) * 3;
            g.DrawLine(pt, pt - n * lw * 2, lw, lw);
        }

        public override void WriteFiele(SnowFile f)
        {
            f.WriteByte(5);
        }

        public override void ReadFiele(SnowFile f) { }

        public override SteelEnd ReceiveInput(string txt, int f)
        {
            return this;
        }

        public override string ToString()
        {
            return "火曲";
        }


    }
}
