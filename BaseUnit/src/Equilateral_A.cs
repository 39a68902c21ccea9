/*
 * Draws a three-fold symmetric hexagonal outline whose sides alternate long and short, and lays
 * main bars parallel to its long sides. GetPoints builds the outline, inset by the cover BF when
 * asked. Paile picks the bar heights, and GetJin cuts one horizontal bar at each height to the
 * inset outline and adds optional distribution bar groups. Draw renders the bars for the bottom
 * side and repeats them rotated ±120° onto the other two long sides, while WriteSheet turns the
 * same bars into schedule rows. ReceiveInput edits fields by the ids passed to EditText in Draw,
 * and WriteFiele and ReadFiele must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Snow;
using BaseLib;
using Grand;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace BaseUnit
{
    /// <summary>
    /// 单筋布置在三条边
    /// </summary>
    public class Equilateral_A : Snow.Entity
    {
        /// <summary>
        /// Equals 2/√3, that is 1/sin 60°; for example, a cover of 50 shifts each side vertex
        /// inward by about 57.7.
        /// </summary>
        static double ASin60 = 1.1547005383792515;
        /// <summary>
        /// Holds tan 30° ≈ 0.577, the horizontal run per unit of rise along the 60° sides.
        /// </summary>
        static double ATan60 = Math.Tan(Math.PI / 6);
        /// <summary>
        /// 120° in radians, the turn that carries the bottom side's bars onto each of the other two
        /// long sides in Draw.
        /// </summary>
        static double Angle120 = Math.PI * 2.0 / 3.0;

        #region as
        private string mName = "CT-1";
        /// <summary>
        /// [0] is the height of the side vertices above the bottom edge, [1] the further rise to
        /// the top edge, and [2] the cover BF; as ushort values they are range-checked in
        /// ReceiveInput before storing.
        /// </summary>
        private ushort[] mLength = new ushort[] { 500, 1800, 50 };
        private Grand.Point2d Point;

        private BaseLib.SL_JB_ZJ_JJ mJb = (BaseLib.SL_JB_ZJ_JJ)"6C18@150";
        /// <summary>
        /// 分布筋直径间距
        /// </summary>
        private BaseLib.JB_ZJ_JJ? FBJ = (BaseLib.JB_ZJ_JJ)"2C10@200";
        /// <summary>
        /// Packs two values: bits 0–11 hold the member count exposed by SL, and bits 13–15 hold the
        /// mFen mode.
        /// </summary>
        private ushort m_SL = 1;
        private bool isCore;

        [DisplayName("构件数量"), Category("设置")]
        public int SL
        {
            get { return (int)(m_SL & 0x0FFF); }
            // Keeps the high four bits, so setting SL leaves mFen unchanged; counts above 4095
            // wrap, e.g. 4097 is stored as 1.
            set { m_SL = (ushort)((m_SL & 0xF000) | (value & 0x0FFF)); }
        }

        #endregion

        #region has
        [Category("设置"), DisplayName("布筋方式")]
        public 布置方式 mCore
        {
            // Only the isCore flag is stored, and the enum value is rebuilt from it.
            get { return isCore ? 布置方式.从桩心往两边 : 布置方式.从边往内; }
            set { isCore = value == 布置方式.从桩心往两边; }
        }
        [Category("设置"), DisplayName("分布筋")]
        public Equilateral_C.分布筋方式 mFen
        {
            get { return (Equilateral_C.分布筋方式)(m_SL >> 13); }
            // Rebuilds m_SL from the mode shifted to bit 13 plus the low 12 count bits, e.g. count
            // 5 with mode 2 gives 0x4005.
            set { m_SL = (ushort)(((int)value << 13) | (int)(m_SL & 0x0FFF)); }
        }
        /// <summary>
        /// 两端弯钩
        /// </summary>
        [DisplayName("弯钩"), Snow.EntityAttribute(Matching = true), Editor(typeof(WanGouEditorUI), typeof(UITypeEditor)), Category("设置")]
        public BaseLib.SteelEnd Lend
        {
            get { return mLend; }
            set
            {
                mLend = BaseLib.SteelEnd.Copy(value);
            }
        }
        #endregion

        /// <summary>
        /// ReadFiele keeps this default only when a stream of version 1 or later carries a zero
        /// hook flag.
        /// </summary>
        private BaseLib.SteelEnd mLend = new SteelEnd_1(180, 90, true, 0); //默认


        [Browsable(false)]
        private ushort BF
        {
            // Cover distance; it insets the outline and is also the lowest main bar height in
            // Paile.
            get { return mLength[2]; }
            set { mLength[2] = value; }
        }

        /// <summary>
        /// Returns the six vertices counter-clockwise from bottom-left, with the bottom edge
        /// centred on the origin; bf &gt; 0 moves every side bf inward. With lengths 500 and 1800
        /// and bf 0: a ≈ 577.35 and dy1 ≈ 1039.23, giving (±1039.23, 0), (±1327.91, 500) and
        /// (±288.68, 2300), so the long sides are about 2078.5 and the short sides 577.35.
        /// </summary>
        private Point2d[] GetPoints(int bf)
        {
            double a = ASin60 * this.mLength[0];
            // dy6 is the height of the uncut equilateral triangle, whose side dy6·ASin60 equals
            // one long side plus two short ones; dy1 is half that side less a.
            double dy6 = mLength[0] * 2 + mLength[1];
            double dy1 = dy6 * ASin60 * 0.5 - a;



            Point2d[] va = new Point2d[6];
            va[0] = new Point2d(-dy1, 0);
            va[1] = new Point2d(dy1, 0);
            
            
            va[2] = new Point2d(va[1].X + ATan60 * this.mLength[0], mLength[0]);

            va[3] = new Point2d(a * 0.5, mLength[0] + mLength[1]);
            va[4] = new Point2d(a * -0.5, mLength[0] + mLength[1]);
            va[5] = new Point2d(va[0].X - ATan60 * this.mLength[0], mLength[0]);

            // Bottom and top vertices move tan30·bf sideways and bf vertically, and the two side
            // vertices move bf/sin60 horizontally, which offsets all six sides by bf.
            if (bf > 0)
            {
                double a0 = ATan60 * bf;
                double a1 = ASin60 * bf;
                va[0].X += a0;
                va[0].Y += bf;
                va[1].X -= a0;
                va[1].Y += bf;

                va[2].X -= a1;

                va[3].X -= a0;
                va[3].Y -= bf;
                va[4].X += a0;
                va[4].Y -= bf;

                va[5].X += a1;
            }

            return va;
        }

        /// <summary>
        /// Returns ascending heights of the main bars above the outer bottom edge, at most mJb.SL
        /// of them.
        /// </summary>
        private List<double> Paile()
        {
            List<double> la = new List<double>();
            int n = (int)mJb.SL;
            if (isCore)
            {
                // Centred mode: an odd count puts one bar at y = mLength[0] and spreads the rest
                // both ways, while an even count straddles it by half a spacing. E.g. 6 bars @150
                // with mLength[0] 500 and cover 50 give 125, 275, 425, 575, 725, 875.
                int n1 = n % 2;
                int n2 = n / 2;

                double h = mLength[0];
                if (n1 > 0)
                {
                    la.Add(h); //桩心
                    h -= mJb.JJ;
                }
                else
                    h -= mJb.JJ * 0.5; //桩心

                for (int h0 = 0; h0 < n2; h0++)
                {
                    // A downward bar that falls under the cover moves up onto BF if it is less
                    // than half a spacing below it; otherwise it is dropped. In both cases no
                    // lower bars follow.
                    if (h < BF)
                    {
                        double t = BF - h;
                        if (t / mJb.JJ >= 0.5) break;
                        la.Add(BF);
                        break;
                    }

                    la.Add(h);
                    h -= mJb.JJ;
                }
                // The lower bars were collected top-down; reversing them keeps the list ascending
                // once the upper bars are appended.
                la.Reverse();

                h = mLength[0] + (n1 > 0 ? mJb.JJ : mJb.JJ * 0.5);
                for (int h0 = 0; h0 < n2; h0++)
                {
                    // Upper bars stop at the top edge, so fewer bars than requested may come back.
                    if (h > (mLength[0] + mLength[1]))
                        break;
                    la.Add(h);
                    h += mJb.JJ;
                }

            }
            else
            {
                // Edge mode steps up from the cover. The top check comes after adding, so the bar
                // at BF is always kept when the count is positive.
                double ndy = BF;
                for (int h3 = 0; h3 < n; h3++)
                {
                    la.Add(ndy);
                    ndy +=mJb.JJ;
                    if (ndy > mLength[0] + mLength[1]) break;
                }
            }
            return la;
        }

        /// <summary>
        /// A named group of bar segments. Sym 0 is drawn on all three sides and counted three
        /// times, Sym 2 is mirrored about x = 0 and counted twice, and Sym 1 is drawn and counted
        /// once.
        /// </summary>
        private class GangJin
        {
            public SegmentLine2d[] Jins;
            public string Name = "";
            public int Sym;
            public GangJin() { }
            public GangJin(int t, int sym, string name)
            {
                Jins = new SegmentLine2d[t];
                Sym = sym;
                Name = name;
            }
            public SegmentLine2d this[int i] { get { return Jins[i]; } set { Jins[i] = value; } }
            public SegmentLine2d Last { get { return Jins.Last(); } }
            public int Length { get { return Jins.Length; } }
        }

        /// <summary>
        /// Fills zjs with one main bar per Paile height, clipped to the outline inset by BF, and
        /// appends distribution groups to fjs. Draw and WriteSheet both call it, so the drawing and
        /// the schedule share the same bars.
        /// </summary>
        private void GetJin(out SegmentLine2d[] zjs, List<GangJin> fjs)
        {
            Point2d[] Points = GetPoints(BF);
            List<double> pl = Paile();
            zjs = new SegmentLine2d[pl.Count];
            for (int i = 0; i < pl.Count; i++)
            {
                double dx = 0;
                // Above the side vertices the outline narrows by tan30 per unit of height; below
                // them it widens from the inset bottom edge. E.g. y 125 with cover 50 gives ends
                // at ±(1010.36 + 0.577·75) ≈ ±1053.7.
                if (pl[i] > Points[2].Y)
                {
                    dx = ATan60 *(pl[i] - Points[2].Y);
                    zjs[i] = new SegmentLine2d(new Point2d(Points[5].X + dx, pl[i]), new Point2d(Points[2].X - dx, pl[i]));
                }
                else
                {
                    dx = ATan60 *(pl[i] - Points[0].Y);
                    zjs[i] = new SegmentLine2d(new Point2d(Points[0].X - dx, pl[i]), new Point2d(Points[1].X + dx, pl[i]));
                }
            }

            //分布筋
            if (!FBJ.HasValue || zjs.Length < 2) return;
            double fjj = FBJ.Value.JJ;
            // Reached only with a distribution spec and at least two main bars. The default mode
            // lays vertical bars reaching 25 past the first and last main bars, as one Sym 0 group
            // repeated on every side.
            if (this.mFen == default(Equilateral_C.分布筋方式))
            {
                double y1 = zjs[0].StartPoint.Y - 25;
                double y2 = zjs[zjs.Length - 1].StartPoint.Y + 25;
                // The width to cover is twice |x| of p0, where the last main bar's line meets a
                // 60° line shifted off the left side vertex by that bar's height above BF.
                Point2d p = Points[5] + new Vector2d(0.8660254, -0.5) * (zjs.Last().EndPoint.Y - BF);
                Point2d p0 = new Line2d(new Vector2d(1,0),zjs.Last().EndPoint).IntersectPoint(new Line2d(new Vector2d(0.5,0.8660254), p));

                double x = p0.X;
                double dioa = Math.Abs(x) * 2;
                double dfj = dioa / fjj;
                double dx = Math.Truncate(dfj);
                dfj -= dx;
                // The count rounds up when the remainder exceeds 0.3 of a spacing, as in Fen_SL,
                // and dfj keeps the fraction used to shift the first bar; e.g. width 1000 @200
                // gives 5 spaces and so 6 bars.
                if (dfj > 0.3) { dx++;dfj =1- dfj; }
                int jj = (int)dx;
                if (jj < 0) return;

                x -= dfj * fjj *0.5;
                GangJin hf = new GangJin(jj + 1, 0, "分布筋");
                hf[0] = new SegmentLine2d(new Point2d(x, y1), new Point2d(x, y2));
                for (int i = 0; i < jj; i++)
                {
                    x += fjj;
                    hf[i + 1] = new SegmentLine2d(new Point2d(x, y1), new Point2d(x, y2));
                }
                fjs.Add(hf);
            }
            else
            {
                // In the other modes, horizontal bars are placed below the first main bar,
                // starting 30 above the inset bottom, and above the last main bar. They are Sym 0
                // under 三向满布 so they repeat on every side, and Sym 1 otherwise so they are drawn
                // and counted once.
                double y = Points[0].Y + 30; //上边保留
                //左
                double y0 = zjs[0].Y1;
                // The count comes from the gap up to the first main bar, rounded as in Fen_SL, and
                // each bar is clipped to the two inset sides rising from the bottom corners.
                int n = Fen_SL(y0 - y, (int)fjj);
                if (n > 0)
                {
                    GangJin hf = new GangJin(n, mFen == Equilateral_C.分布筋方式.三向满布 ? 0 : 1, mFen == Equilateral_C.分布筋方式.三向满布 ? "外侧分布筋" : "X向外侧分布筋");
                    fjs.Add(hf);
                    for (int i = 0; i < n; i++)
                    {
                        Point2d p1 = new Point2d(0, y);
                        Point2d p2 = new Line2d(Vector2d.XAxis, p1).IntersectPoint(new Line2d(new Vector2d(-0.5, 0.8660254), Points[0]));
                        Point2d p3 = new Line2d(Vector2d.XAxis, p1).IntersectPoint(new Line2d(new Vector2d(0.5, 0.8660254), Points[1]));
                        hf[i] = new SegmentLine2d(p2, p3);
                        y += fjj;
                    }
                }
                //右
                var zj0 = zjs.Last();
                // The upper set starts one spacing above the last main bar and runs up to the
                // first bar's height plus the last bar's length times sin 60°, clipped to the two
                // upper long sides.
                y = zj0.Y1 + fjj;
                y0 = zjs[0].Y1 + (zj0.X2 - zj0.X1) * 0.8660254;

                n = Fen_SL(y0 - y, (int)fjj);
                if (n > 0)
                {
                    GangJin hf = new GangJin(n, mFen == Equilateral_C.分布筋方式.三向满布 ? 0 : 1, mFen == Equilateral_C.分布筋方式.三向满布 ? "内侧分布筋" : "X向内侧分布筋");
                    fjs.Add(hf);
                    for (int i = 0; i < n; i++)
                    {
                        Point2d p1 = new Point2d(0, y);
                        Point2d p2 = new Line2d(Vector2d.XAxis, p1).IntersectPoint(new Line2d(new Vector2d(0.5, 0.8660254), Points[5]));
                        Point2d p3 = new Line2d(Vector2d.XAxis, p1).IntersectPoint(new Line2d(new Vector2d(-0.5, 0.8660254), Points[2]));
                        hf[i] = new SegmentLine2d(p2, p3);
                        y += fjj;
                    }
                }
            }

            // 双向满布 also adds vertical bars on the right half, from half a spacing right of x = 0
            // to 50 short of the right side vertex; as Sym 2 they are mirrored onto the left half.
            if (mFen == Equilateral_C.分布筋方式.双向满布)
            {
                double len3L = fjj / 2;
                double lenq = Points[2].X - 50;
                int n = Fen_SL(lenq - len3L, (int)fjj);
                if (n > 0)
                {
                    GangJin hf = new GangJin(n, 2, "Y向分布筋1");
                    // hinxs tracks the zone: 0 while x is within the top edge (full inset height),
                    // 1 up to the bottom-right vertex (bottom to the upper-right side), and 2
                    // beyond (between the two sides meeting at Points[2]). hfj counts bars in the
                    // current group, and nn counts the bars not yet closed off.
                    int hfj = 0, hinxs = 0, nn = n;
                    for (int i = 0; i < n; i++)
                    {
                        Point2d p = new Point2d(len3L, 0);
                        if (hinxs == 0)
                        {
                            if (len3L > Points[3].X)
                            {
                                if (hfj > 0)
                                {
                                    // Leaving a zone trims the group to its filled length and
                                    // starts a new group sized for all remaining bars, so each
                                    // zone becomes its own group and the last one ends full.
                                    Array.Resize(ref hf.Jins, hfj);
                                    fjs.Add(hf);
                                    nn -= hfj;
                                    hf = new GangJin(nn, 2, "Y向分布筋2");
                                    hfj = 0;
                                }
                                hinxs = 1;
                            }

                        }
                        else if (hinxs == 1 && len3L > Points[1].X)
                        {
                            if (hfj > 0)
                            {
                                Array.Resize(ref hf.Jins, hfj);
                                fjs.Add(hf);
                                nn -= hfj;
                                hf = new GangJin(nn, 2, "Y向分布筋3");
                                hfj = 0;
                            }
                            hinxs = 2;
                        }
                        if (hinxs == 0)
                        {
                            hf[hfj] = new SegmentLine2d(new Point2d(p.X, Points[0].Y), new Point2d(p.X, Points[3].Y));
                        }
                        else if (hinxs == 1)
                        {
                            Point2d p1 = new Point2d(p.X, Points[0].Y);
                            Point2d p2 = new Line2d(Vector2d.YAxis, p).IntersectPoint(new Line2d(new Vector2d(-0.5, 0.8660254), Points[2]));
                            hf[hfj] = new SegmentLine2d(p1, p2);
                        }
                        else
                        {
                            Point2d p1 = new Line2d(Vector2d.YAxis, p).IntersectPoint(new Line2d(new Vector2d(0.5, 0.8660254), Points[2]));
                            Point2d p2 = new Line2d(Vector2d.YAxis, p).IntersectPoint(new Line2d(new Vector2d(-0.5, 0.8660254), Points[2]));
                            hf[hfj] = new SegmentLine2d(p1, p2);
                        }

                        len3L += fjj;
                        hfj++;
                    }
                    if (hf.Length > 0)
                        fjs.Add(hf);
                }
            }
        }

        private int Fen_SL(double len, int jj)
        {
            double a = len / jj;
            double n = Math.Truncate(a);
            a -= n;
            if (a > 0.3)
                n++;
            return (int)n;
        }

        /// <summary>
        /// 从边往内 steps up from the cover, while 从桩心往两边 spreads bars both ways from y = mLength[0];
        /// only the isCore flag is saved.
        /// </summary>
        public enum 布置方式 { 从边往内 = 0, 从桩心往两边 = 1, }

        /// <summary>
        /// Draws one copy of the bars in a frame moved to mpt and turned by a radians. Distribution
        /// groups are drawn here, on every side, when the first group's Sym is 0.
        /// </summary>
        private void Draw1(Geometry g, SegmentLine2d[] lines, List<GangJin> Flines, Point2d mpt, double a)
        {
            g.PushMatrix();
            g.Translated(mpt.To3d());
            g.Rotated(new Vector3d(0, 0, 1), a);

            if (Flines.Count > 0 && Flines[0].Sym == 0)
            {
                g.SetColor(Color.Fuchsia);
                foreach (var fj in Flines)
                {
                    for (int i = 0; i < fj.Length; i++)
                    {
                        g.DrawLine(fj[i].StartPoint, fj[i].EndPoint, 10.0, 10.0);
                    }
                }
            }

            g.SetColor(Color.Red);
            for (int i = 0; i < lines.Length; i++)
            {
                g.DrawLine(lines[i].StartPoint, lines[i].EndPoint, 10.0, 10.0);
            }

            // Only the unrotated copy gets labels, so each length shows once: a 2107.3 bar prints
            // Math.Round(210.73) + "0" = "2110", with text height half the main spacing.
            if (a == 0)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    g.DrawString(Math.Round((lines[i].EndPoint.X - lines[i].StartPoint.X) / 10) + "0",
                        new Point3d(lines[i].StartPoint.X + (lines[i].EndPoint.X - lines[i].StartPoint.X) * 0.5, lines[i].StartPoint.Y +10, 0),
                        mJb.JJ*0.5, 0, 0.7, 1);
                }
            }

            g.PopMatrix();
        }

        /// <summary>
        /// Draws at Point the outer outline without cover, vertical dimensions for mLength[0] and
        /// mLength[1], the bars three times, and then the texts.
        /// </summary>
        public override void Draw(Geometry g)
        {
            g.PushMatrix();
            g.Translated(Point.To3d());

            Point2d[] Points = this.GetPoints(0);

            g.DrawPolyline(Points, true);
            Vector2d dv = new Vector2d((Points[2].X-Points[1].X)*2 , 0);
            g.EditText(1);
            Geometry.DrawRotatedDim(g, "", new Point2d(Points[2].X, Points[1].Y), Points[2], Points[2] + dv, "", 1.57079632679);
            
            g.EditText(2);
            Geometry.DrawRotatedDim(g, "", Points[2], new Point2d(Points[2].X, Points[3].Y), Points[2] + dv, "", 1.57079632679);
            SegmentLine2d[] lines;
            List<GangJin> FLines = new List<GangJin>();
            GetJin(out lines, FLines);

            // These are the midpoints of the two upper long sides; rotating the bottom-side bars
            // ±120° about the origin and moving them there lays them along those sides.
            Point2d mid0 = new SegmentLine2d(Points[2], Points[3]).MidPoint;
            Point2d mid1 = new SegmentLine2d(Points[4], Points[5]).MidPoint;

            Draw1(g, lines, FLines, new Point2d(), 0);
            Draw1(g, lines, FLines, mid0, Angle120);
            Draw1(g, lines, FLines, mid1, -Angle120);

            // Sym 1 and Sym 2 groups are drawn once in the member frame, and Sym 2 groups are also
            // mirrored about x = 0.
            if (FLines.Count > 0 && FLines[0].Sym != 0)
            {
                g.SetColor(Color.Fuchsia);
                foreach (var fj in FLines)
                {
                    for (int i = 0; i < fj.Length; i++)
                    {
                        g.DrawLine(fj[i].StartPoint, fj[i].EndPoint, 10.0, 10.0);
                        if (fj.Sym == 2)
                        {
                            g.DrawLine(new Point2d(-fj[i].StartPoint.X, fj[i].StartPoint.Y), new Point2d(-fj[i].EndPoint.X, fj[i].EndPoint.Y), 10.0, 10.0);
                        }
                    }
                }
            }

            // The EditText ids tie each value to its ReceiveInput case: 3 cover, 5 name, 6 count,
            // 7 main bars, 8 distribution bars.
            g.SetColor(this.Color);
            g.EditText(5);
            g.DrawString(mName, new Point3d(0, -500, 0), 300, 0, 0.7, 1);
            g.DrawString("主筋：", new Point3d(-800, -800, 0), 200, 0, 0.7, 2);
            g.EditText(7);
            g.DrawString(this.mJb.ToString(), new Point3d(-800, -800, 0), 200, 0, 0.7, 0);
            g.DrawString("保护层：", new Point3d(800, -800, 0), 200, 0, 0.7, 2);
            g.EditText(3);
            g.DrawString(((int)BF).ToString(), new Point3d(800, -800, 0), 200, 0, 0.7, 0);

            g.DrawString("分布筋：", new Point3d(-800, -1100, 0), 200, 0, 0.7, 2);
            var fen = FBJ.HasValue ? FBJ.Value.ToString() : "无";
            g.EditText(8);
            g.DrawString(fen, new Point3d(-800, -1100, 0), 200, 0, 0.7, 0);

            g.DrawString("构件数量：", new Point3d(800, -1100, 0), 200, 0, 0.7, 2);
            g.EditText(6);
            g.DrawString(SL.ToString(), new Point3d(800, -1100, 0), 200, 0, 0.7, 0);


            g.PopMatrix();
        }


        #region 文件交互

        public override void WriteFiele(Snow.SnowFile f)
        {
            base.WriteFiele(f);
            // Format version 2. ReadFiele reads the same fields in the same order, and each flag
            // byte says whether FBJ or the hook ends follow.
            f.WriteByte(2);
            f.WritePoint2d(Point);
            f.WriteText(mName, Encoding.UTF8);
            for (int i = 0; i < 3; i++)
                f.WriteUInt16(mLength[i]);

            mJb.Write(f);

            f.WriteUInt16(m_SL);
            f.WriteBool(isCore);

            if (!FBJ.HasValue)
                f.WriteByte(0);
            else
            {
                f.WriteByte(1);
                FBJ.Value.Write(f);
            }

            if (mLend == null)
                f.WriteByte(0);
            else
            {
                f.WriteByte(1);
                mLend.WriteFiele(f);
            }
        }

        public override void ReadFiele(Snow.SnowFile f)
        {
            base.ReadFiele(f);
            var n = f.ReadByte();
            Point = f.ReadPoint2d();
            // Versions below 2 read the name with ReadText's default encoding; version 2 reads it
            // as UTF-8.
            this.mName = n < 2 ? f.ReadText() : f.ReadText(UTF8Encoding.UTF8);
            for (int i = 0; i < 3; i++)
                mLength[i] = f.ReadUInt16();

            mJb = BaseLib.SL_JB_ZJ_JJ.Read(f);

            m_SL = f.ReadUInt16();
            isCore = f.ReadBool();

            var ifHav = f.ReadByte();
            if (ifHav != 0)
                FBJ = BaseLib.JB_ZJ_JJ.Read(f);
            else
                FBJ = null;

            // Version 0 streams carry no hook data, so the hooks are built from the main bar
            // diameter (10 × ZJ). In later versions a zero flag leaves mLend as it was.
            if (n > 0)
            {
                ifHav = f.ReadByte();
                if (ifHav != 0)
                    mLend = BaseLib.SteelEnd.InFiele(f);
            }
            else
                this.mLend = new BaseLib.SteelEnd_1(10 * (int)this.mJb.ZJ, 90, true, 0);
        }
        /// <summary>
        /// The entity stores no orientation, so only the insertion point follows m; the bars are
        /// rebuilt from the lengths on every draw.
        /// </summary>
        public override void Transform(Grand.Matrax3d m)
        {
            Point = Point.Transform(m);
        }
        #endregion
        #region 输入反馈

        public override bool ReceiveInput(string txt, object data)
        {
            // data is the EditText id. Ids 1 and 2 need values from 100 to 9000, and the cover (id
            // 3) is capped at 100; ids outside the handled cases return true with no change.
            int n = (int)data;
            if (n > 0 && n < 5)
            {
                int x = (int)Math.Abs(txt.Val());
                if (n < 3)
                {
                    if (x < 100 || x > 9000)
                        return false;
                }
                if (n == 3 && x > 100)
                    x = 100;
                mLength[n - 1] = (ushort)x;
            }
            else if (n == 5)
            {
                txt = txt.Trim();
                if (txt == "") return false;
                this.mName = txt;
            }
            else if (n == 6)//数量
            {
                // The value is made positive, anything under 1 becomes 1, and the SL setter keeps
                // only 12 bits.
                this.SL = (ushort)Math.Abs(txt.Val());
                if (SL < 1)
                    SL = 1;
            }
            else if (n == 7)//主筋3个参数
            {
                // The spec is rejected if it fails to parse or has a zero count or spacing. The
                // count is capped at 20 and the spacing at ConstParam.MaxJJ.
                var t = BaseLib.SL_JB_ZJ_JJ.Create(ref txt, " ");
                if (!t.HasValue || t.Value.SL == 0 || t.Value.JJ == 0)
                    return false;
                var v = t.Value;
                if (v.SL > 20) v.SL = 20;
                if (v.JJ > ConstParam.MaxJJ) v.JJ = ConstParam.MaxJJ;
                mJb = v;
            }
            else if (n == 8)
            {
                // Text that yields no spec removes the distribution bars. A zero spacing is
                // rejected, and a larger one is capped at ConstParam.MaxJJ_2.
                var v = BaseLib.JB_ZJ_JJ.Extract(ref txt, false);
                if (!v.HasValue)
                    FBJ = null;
                else
                {
                    var i = v.Value;
                    if (i.JJ == 0) return false;
                    if (i.JJ > ConstParam.MaxJJ_2) i.JJ = ConstParam.MaxJJ_2;
                    this.FBJ = i;
                }
            }
            return true;
        }

        #endregion

        #region 出料

        public List<object> WriteSheet()
        {
            SegmentLine2d[] are;
            List<GangJin> FLines = new List<GangJin>();
            GetJin(out are, FLines);

            BookOutputF o = new BookOutputF();
            // The schedule name gets "<n>" appended when more than one member is made.
            o.Name = mName + (this.SL > 1 ? "<" + SL + ">" : "");
            if (are != null)
            {
                int wg = mLend == null ? 0 : mLend.GetNumber();
                var lwg = mLend == null ? "" : mLend.GetLens(false);
                var rwg = mLend == null ? "" : mLend.GetLens(true);
                for (int i = 0; i < are.Length; i++)
                {
                    o.Start();
                    o.SetLwg(wg, lwg);
                    o.SetRwg(wg, rwg);
                    // Lengths are rounded to tens, e.g. 2107.3 → 2110. SL 3 counts the bar once
                    // per long side, and JSL applies the member count.
                    o.AddLength((int)Math.Round((are[i].EndPoint.X - are[i].StartPoint.X) / 10) * 10, 0);
                    o.SetJBZJ(mJb.JB.ToByte(), mJb.ZJ);
                    o.SL = 3;
                    o.JSL = SL;
                    // The remark numbers bars from the lowest up and adds the spacing, e.g. "1
                    // @150".
                    o.BeiZhu = (i + 1) + " @" + mJb.JJ;
                    o.End();
                }

            }

            if (FLines.Count > 0)
            {
                foreach (var fj in FLines)
                {
                    var l = fj[0];
                    int zj = (int)l.Length();
                    // A group's first and last bars give its length range. Equal truncated lengths
                    // give one length; otherwise both lengths are rounded to tens.
                    int zj1 = fj.Length == 1 ? zj : (int)fj.Last.Length();
                    o.Start();
                    // Groups exist only when FBJ has a value, because GetJin returns before adding
                    // any groups otherwise.
                    o.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                    o.BeiZhu = fj.Name + " @" + this.FBJ.Value.JJ;
                    int jsl = SL;
                    int glen = fj.Length;
                    // Sym 0 groups lie on all three sides, so their bar count triples; Sym 2
                    // groups are mirrored, so the member multiplier doubles.
                    if (fj.Sym == 0)
                        glen *= 3;
                    else if (fj.Sym == 2)
                        jsl *= 2;
                    o.JSL = jsl;
                    o.SL = glen;
                    if (zj == zj1)
                    {
                        o.AddLength((int)Math.Round(zj / 10.0) * 10, 0);
                    }
                    else
                    {
                        zj = (int)Math.Round(zj / 10.0) * 10;
                        zj1 = (int)Math.Round(zj1 / 10.0) * 10;
                        o.AddLength(zj, zj1);
                    }
                    o.End();
                }
            }

            return o.ToList();
        }
        #endregion

        /// <summary>
        /// Creates a member with default values at a picked point. A cancelled prompt adds nothing,
        /// and the add is wrapped in StartRecord and EndRecord.
        /// </summary>
        public static void __DrawEquilateral_A(Editor e)
        {

            Equilateral_A gong = new Equilateral_A();
            var pr = e.GetPoint("指插入点", new Snow.PlaceEntityJig(gong));
            if (pr.Status != PromptStatus.OK) return;

            gong.Point = pr.Value.To2d();
            e.StartRecord();
            e.AddEntity(gong, true);
            e.EndRecord();
        }
    }
}
