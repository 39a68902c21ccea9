/*
 * Builds a left-right symmetric outline from the inherited mLength values plus an extra height
 * mLen, and draws four stacked vertical dimensions for it. ReceiveInput handles edit index 9 for
 * mLen, rebuilds mData and passes every other index to the base class. The file format appends a
 * marker byte and mLen after the base data. A static command places a new entity at a picked
 * point.
 */
using System;
using Grand;
using Snow;

namespace BaseUnit
{
    public class Equilateral_D : Equilateral_C
    {
        /// <summary>
        /// Extra height above mLength[0]. ReceiveInput keeps it within 50 to 1000, and it is stored
        /// as a UInt16.
        /// </summary>
        ushort mLen = 500;

        protected override void DrawDim(Geometry g)
        {
            double x = mData.Points_2[2].X;
            double y = mData.Points_2[1].Y;
            // The four dimensions stack upward from Y=0 and span mLength[0], mLen, mLength[1] and
            // mLength[2]. Their EditText indices are 0, 9, 1 and 2. The angle 1.5708 rad makes
            // them vertical, and they sit 600 units to the right of x.
            g.EditText(0);
            Geometry.DrawRotatedDim(g, "", new Point2d(x, mData.Points_2[1].Y),
                new Point2d(x, mData.Points_1[1].Y), new Point2d(x + 600, y), "", 1.57079632679);
            g.EditText(9);
            Geometry.DrawRotatedDim(g, "", new Point2d(x, mData.Points_1[1].Y),
                new Point2d(x, mData.Points_2[2].Y), new Point2d(x + 600, y), "", 1.57079632679);
            g.EditText(1);
            Geometry.DrawRotatedDim(g, "", new Point2d(x, mData.Points_2[2].Y),
                new Point2d(x, mData.Points_1[2].Y), new Point2d(x + 600, y), "", 1.57079632679);
            g.EditText(2);
            Geometry.DrawRotatedDim(g, "", new Point2d(x, mData.Points_1[2].Y),
                new Point2d(x, mData.Points_2[3].Y), new Point2d(x + 600, y), "", 1.57079632679);

        }

        protected override void CalcData(Grand.Point2d[] Points_1, Grand.Point2d[] Points_2, Vector2d[] Vector_1, Point2d[] Points_3)
        {
            // w is half of mLength[3]. For example, mLength[3]=400 puts Points_1[0] and
            // Points_1[1] at x=-200 and x=200.
            double w = mLength[3] * 0.5;

            Points_1[0] = new Point2d(-w, mLength[0]);
            Points_1[1] = new Point2d(w, mLength[0]);
            Points_1[2] = new Point2d(0, Points_1[0].Y + mLength[1] + mLen);

            Vector_1[0] = new Vector2d(1, 0);
            // The unit direction from the apex Points_1[2] toward Points_1[1] gives the slope of
            // the right side.
            Vector_1[1] = (Points_1[1] - Points_1[2]).Normal();
            Vector_1[2] = new Vector2d(-Vector_1[1].X, Vector_1[1].Y);

            double R2 = mLength[0];

            Points_2[0] = new Point2d(-w - R2, 0);
            Points_2[1] = new Point2d(w + R2, 0);
            Points_2[2] = new Point2d(w + R2, R2 + mLen);
            // The right sloped edge through Points_2[2] is extended until it meets the horizontal
            // top line, mLength[2] above the apex.
            Points_2[3] = new Line2d(Vector2d.XAxis, new Point2d(0, Points_1[2].Y + (double)mLength[2])).IntersectPoint(new Line2d(Vector_1[1], Points_2[2]));
            Points_2[4] = new Point2d(-Points_2[3].X, Points_2[3].Y);
            Points_2[5] = new Point2d(-w - R2, R2 + mLen);

            Points_3[0] = new Point2d(-w - R2 + BF, BF);
            Points_3[1] = new Point2d(w + R2 - BF, BF);
            // The inner outline is inset by BF. The sloped edge is shifted by BF along its rotated
            // normal and then intersected with the vertical through Points_3[1].
            Points_3[2] = new Line2d(Vector2d.YAxis, Points_3[1]).IntersectPoint(new Line2d(Vector_1[1], Points_2[2] - Vector_1[1].Rotate90() * BF));
            Points_3[3] = new Line2d(Vector2d.XAxis, new Point2d(0, Points_1[2].Y + (double)mLength[2] - BF)).IntersectPoint(new Line2d(Vector_1[1], Points_3[2]));
            Points_3[4] = new Point2d(-Points_3[3].X, Points_3[3].Y);
            Points_3[5] = new Point2d(-Points_3[2].X, Points_3[2].Y);
        }

        public override bool ReceiveInput(string txt, object data)
        {
            int ind = (int)data;

            if (ind == 9)
            {
                // Text.Val is taken as an absolute value and truncated. Out-of-range input returns
                // false and leaves mLen unchanged.
                int l = (int)Math.Abs(Text.Val(txt));
                if (l < 50 || l > 1000) return false;
                mLen = (ushort)l;
                mData = new M_Data(this);
                return true;
            }
            return base.ReceiveInput(txt, data);
        }


        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // The marker byte is read back and discarded by ReadFiele, so the write and read
            // orders must match.
            f.WriteByte(1);
            f.WriteUInt16(mLen);
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadByte();
            mLen = f.ReadUInt16();
        }

        public static void __DrawEquilateral_D(Editor e)
        {
            Equilateral_D entity = new Equilateral_D();
            PromptPointResult p = e.GetPoint("指插入点", new PlaceEntityJig(entity));
            // If the point prompt is cancelled, nothing is added. Otherwise the add is wrapped in
            // a Start/EndRecord pair.
            if (p.Status != PromptStatus.OK) return;
            entity.Point = p.Value.To2d();

            e.StartRecord();
            e.AddEntity(entity, true);
            e.EndRecord();
        }
    }
}
