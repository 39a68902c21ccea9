/*
 * Models a symmetric plate outline (a base with vertical walls, two sloping sides and a flat cap),
 * lays out its main and distribution bars, draws it with dimensions and labels, applies edited
 * values, saves and loads it, and exports a bar schedule. Inputs live in mLength, mJb, FBJ, the
 * packed m_SL word and isCore. M_Data turns them into point arrays and bar segments by calling
 * CalcData and then BuJing. Draw and WriteSheet only read the cached mData, building it when null,
 * so changes to bar inputs must rebuild it, as mCore, mFen and ReceiveInput do. Geometry is built
 * about x = 0 in local coordinates, and Point only translates it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Linq;

using Grand;
using Snow;
using BaseLib;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;

namespace BaseUnit
{
    /// <summary>
    /// 等边加强筋C
    /// </summary>
    public class Equilateral_C : Entity
    {
        #region 字段
        /// <summary>
        /// 加强筋名字
        /// </summary>
        private string mName = "CT-1";
        /// <summary>
        /// 边长，腰长，宽度，腰外长，底外长
        /// </summary>
        protected UInt16[] mLength = new UInt16[] { 500, 1500, 500, 1750, 50 };
        /// <summary>
        /// 主筋参数
        /// </summary>
        private SL_JB_ZJ_JJ mJb = (SL_JB_ZJ_JJ)"6C18@150";
        /// <summary>
        /// 分布筋参数
        /// </summary>
        private JB_ZJ_JJ? FBJ = (JB_ZJ_JJ)"C10@200";
        /// <summary>
        /// 放置点
        /// </summary>
        protected Point2d Point;
        /// <summary>
        /// 数量和（主筋是否从中心上下布）
        /// </summary>
        private UInt16 m_SL = 1;
        /// <summary>
        /// 弯钩
        /// </summary>
        private SteelEnd mLend = new SteelEnd_1(180, 90, true, 0);
        /// <summary>
        /// 布筋方向是否从中心往两边
        /// </summary>
        private bool isCore;
        #endregion

        #region 属性
        /// <summary>
        /// 加强板数量
        /// </summary>
        [DisplayName("构件数量")]
        [Category("设置")]
        public int SL
        {
            // m_SL packs two values: bits 0-11 hold the member count read here, and bits 13-15
            // hold the 分布筋方式 read by mFen. Example: m_SL = 0x4003 gives SL 3 and mFen 2 (双向满布).
            get { return (int)(m_SL & 0x0FFF); }
            // Only the low 12 bits of value are kept and the top four bits are preserved, so 4097
            // is stored as 1. M_Data does not read this count, so no rebuild is done here.
            set { m_SL = (UInt16)((m_SL & 0xF000) | (value & 0x0FFF)); }
        }
        /// <summary>
        /// 主筋排布方式
        /// </summary>
        [DisplayName("布筋方式")]
        [Category("设置")]
        public 布置方式 mCore
        {
            get { return this.isCore ? 布置方式.从桩心往两边 : 布置方式.从边往内; }
            set
            {
                // Switching between edge-first and centre-out spacing moves every main bar, so the
                // cached geometry is rebuilt at once.
                this.isCore = value == 布置方式.从桩心往两边;
                this.mData = new M_Data(this);
            }
        }
        /// <summary>
        /// 分布筋方式
        /// </summary>
        [Category("设置")]
        [DisplayName("分布筋")]
        public 分布筋方式 mFen
        {
            // Shifting right by 13 leaves only bits 13-15, so the count bits never reach the mode.
            get { return (分布筋方式)(this.m_SL >> 13); }
            set
            {
                // Clears bits 12-15 and stores the mode there, keeping the count in bits 0-11. The
                // distribution bars depend on the mode, so mData is rebuilt.
                this.m_SL = (UInt16)((this.m_SL & 0x0FFF) | ((int)value << 13));
                this.mData = new M_Data(this);
            }
        }
        /// <summary>
        /// 腰外长，底外长，保护尺寸
        /// </summary>
        [DisplayName("弯钩")]
        [Editor(typeof(WanGouEditorUI), typeof(UITypeEditor))]
        [Category("设置")]
        [EntityAttribute(Matching = true)]
        public SteelEnd Lend
        {
            get { return this.mLend; }
            set
            {
                // The hook feeds only the hook columns in WriteSheet, not M_Data, so mData is left
                // as it is.
                this.mLend = SteelEnd.Copy(value);
            }
        }
        /// <summary>
        /// 保护层厚度
        /// </summary>
        [Browsable(false)]
        protected UInt16 BF
        {
            // BF is mLength[4], and CalcData insets the cover outline by it. By use, the mLength
            // entries are: [0] the height of the base markers above the bottom edge and the offset
            // of the slopes from the marker lines; [1] the rise from the base markers to the apex
            // marker; [2] the extra bottom width on each side and the cap height above the apex;
            // [3] the distance between the two base markers; [4] this cover.
            get { return this.mLength[4]; }
            set { this.mLength[4] = value; }
        }

        #endregion

        #region 数据
        /// <summary>
        /// Derived drawing data for one Equilateral_C: the outline points, the cover outline, the
        /// main bar segments (Jins_1 across the bottom, Jins_2 along one slope), and distribution
        /// bars in Jins_3 to Jins_6, whose meaning depends on 分布筋方式. Any of these arrays may stay
        /// null when the constructor returns early.
        /// </summary>
        protected class M_Data
        {
            // 尺寸线点：左下，右下，上，
            public Point2d[] Points_1;
            // 加强筋点：左下，右下，右中，右上，左上，左中
            public Point2d[] Points_2;

            // 主筋线
            public SegmentLine2d[] Jins_1;
            // 边筋线
            public SegmentLine2d[] Jins_2;
            // 分布筋线（顶部，左侧，验收左侧，横向全部，左侧全部，右侧全部）
            public SegmentLine2d[] Jins_3;
            /// <summary>
            /// In 轴向 mode, Jins_3 holds vertical bars across the full width and Jins_4 holds bars
            /// running across one slope. In the two full modes, Jins_3 to Jins_6 split horizontal,
            /// sloped or vertical bars by region, as set in the constructor.
            /// </summary>
            public SegmentLine2d[] Jins_4;
            public SegmentLine2d[] Jins_5;
            public SegmentLine2d[] Jins_6;
            /// <summary>
            /// 创建数据
            /// </summary>
            /// <param name="e">树型成员</param>
            public M_Data(Equilateral_C e)
            {
                this.Points_1 = new Point2d[3];
                this.Points_2 = new Point2d[6];

                UInt16[] bL = e.mLength;
                int sl = (int)e.mJb.SL;
                int JJ = (int)e.mJb.JJ;

                Vector2d[] biao = new Vector2d[3];

                Points_2 = new Point2d[6];
                Point2d[] bra_Point = new Point2d[6];
                // Fills Points_1, Points_2, biao and bra_Point in place. It must run before
                // BuJing, which reads Points_1[0].Y and Points_1[2].Y. bra_Point is the outline
                // drawn in by the cover, and bar ends are taken on its edges.
                e.CalcData(Points_1, Points_2, biao, bra_Point);
                // 需要筛选上侧折弯的点
                Point2d[] bra_PointGX = new Point2d[] { bra_Point[0], bra_Point[1], bra_Point[3] };
                // Pairs the selected cover points with line directions: vertical through
                // bra_Point[1] (right wall) and horizontal through bra_Point[3] (cap). The ends of
                // Jins_2 are clipped to these lines.
                Vector2d[] biaoTX = new Vector2d[] { Vector2d.YAxis, Vector2d.YAxis, Vector2d.XAxis };
                // 布筋实例
                List<double> yss = BuJing(bL[4], sl, JJ, bra_Point[0].Y, e.isCore);
                // With no main bar positions (for example a count of 0), every bar array stays
                // null, and Draw and WriteSheet skip them.
                if (yss.Count == 0) { return; }

                double biao_y = 0;
                // 底部主筋线
                this.Jins_1 = new SegmentLine2d[yss.Count];
                // MidY is the top of the right cover wall. Bottom bars above it no longer reach
                // the walls, so they are cut at the sloping cover lines instead.
                double MidY = bra_Point[2].Y;               // 这里与折弯还有垂直线的交点要在主筋内部
                for (int i = 0; i < yss.Count; i++)
                {
                    biao_y = yss[i];

                    Point2d pl = new Point2d(bra_Point[0].X, biao_y);
                    Point2d pr = new Point2d(bra_Point[1].X, biao_y);

                    if (biao_y > MidY)
                    {
                        // biao[2] and biao[1] are the slope directions from CalcData, so these
                        // lines follow the left and right cover slopes through bra_Point[5] and
                        // bra_Point[2].
                        pl = new Line2d(biao[0], pl).IntersectPoint(new Line2d(biao[2], bra_Point[5]));
                        pr = new Line2d(biao[0], pr).IntersectPoint(new Line2d(biao[1], bra_Point[2]));
                    }
                    this.Jins_1[i] = new SegmentLine2d(pl, pr);
                }

                // 两侧主筋
                Vector2d vxjtx = -biao[1].Rotate90();
                // jxjt is the offset of the bottom-right cover corner: side bars offset no more
                // than this end on the right cover wall, and deeper ones end on the bottom cover
                // line. jxjt2 does the same at the cap-left cover corner bra_Point[4], choosing
                // between the cap line and the left slope cover line.
                double jxjt = vxjtx * (bra_Point[1] - Points_2[2]);
                double jxjt2 = vxjtx * (bra_Point[4] - Points_2[3]);

                Point2d cd2 = bra_Point[2];
                this.Jins_2 = new SegmentLine2d[yss.Count];
                // In centre-out mode yss is centred on the height Points_1[0].Y = mLength[0], so
                // adding BSC centres the side bars on the perpendicular offset of Points_1[1]
                // instead. In edge-first mode yss starts at bra_Point[0].Y, which this CalcData
                // makes equal to mLength[4], the cover.
                double BSC = e.isCore ? Math.Abs(vxjtx * (Points_2[2] - Points_1[1])) - bL[0] : 0;
                for (int i = 0; i < yss.Count; i++)
                {
                    biao_y = yss[i] + BSC;
                    cd2 = Points_2[2] + vxjtx * biao_y;
                    // Each side bar lies on the line along the slope through cd2. Its two ends are
                    // the intersections with the boundaries chosen by jxjt and jxjt2.
                    var p2L = biao_y <= jxjt ? new Line2d(biao[1], cd2).IntersectPoint(new Line2d(biaoTX[1], bra_PointGX[1]))
                        : new Line2d(biao[1], cd2).IntersectPoint(new Line2d(biao[0], bra_Point[1]));
                    var p2R = biao_y <= jxjt2 ? new Line2d(biao[1], cd2).IntersectPoint(new Line2d(biaoTX[2], bra_PointGX[2]))
                        : new Line2d(biao[1], cd2).IntersectPoint(new Line2d(biao[2], bra_Point[4]));
                    this.Jins_2[i] = new SegmentLine2d(p2L, p2R);
                }

                if (e.FBJ == null) { return; }
                // Because && binds tighter than ||, this returns when Jins_1 is null, when Jins_2
                // has fewer than two bars, or when Jins_1 has fewer than two and Jins_2 is null.
                if (this.Jins_1 == null || (this.Jins_1.Length < 2 && this.Jins_2 == null || this.Jins_2.Length < 2))
                { return; }

                // 分布筋试算
                Point2d[] pp = Jins_1.Last().IntersectPoint(Jins_2.Last());
                if (pp == null) { return; }

                // fj_jj is the distribution spacing. 轴向 lays vertical bars plus bars across the
                // slope, while the two full modes mesh horizontal bars with sloped or vertical
                // ones.
                int fj_jj = (int)e.FBJ.Value.JJ;
                if (e.mFen == 分布筋方式.轴向)
                {
                    // jlx is the width between pp[0] and its mirror at -pp[0].X. The bar count
                    // rounds down unless the remainder exceeds 0.3 of a spacing. Example: pp[0].X
                    // = 650 and fj_jj = 200 give 1300 / 200 = 6.5, so jjs = 7.
                    double jlx = (double)pp[0].X * 2;
                    double jjh = jlx / fj_jj;
                    double xd = Math.Truncate(jjh); jjh -= xd;
                    if (jjh > 0.3) { xd++; }
                    int jjs = (int)xd;
                    if (jjs < 0) { return; }

                    double mbfx = Jins_1[0].MidPoint.X;
                    // The vertical bars run 25 past the lowest and highest bottom bars.
                    double ddyxb = Jins_1[0].StartPoint.Y - 25;
                    double ddyxt = Jins_1.Last().StartPoint.Y + 25;
                    // The first bar starts jjs / 2 spacings (integer division), plus half a
                    // spacing when jjs is odd, left of the bottom bars' midpoint, so the jjs + 1
                    // bars are symmetric. Example: jjs = 7, fj_jj = 200 and midpoint 0 give bars
                    // at -700, -500, up to 700.
                    if (jjs % 2 > 0) { mbfx -= fj_jj / 2.0; }
                    mbfx -= (double)fj_jj * (jjs / 2);
                    this.Jins_3 = new SegmentLine2d[jjs + 1];
                    this.Jins_3[0] = new SegmentLine2d(new Point2d(mbfx, ddyxb), new Point2d(mbfx, ddyxt));
                    for (int i = 0; i < jjs; i++)
                    {
                        mbfx += fj_jj;
                        this.Jins_3[i + 1] = new SegmentLine2d(new Point2d(mbfx, ddyxb), new Point2d(mbfx, ddyxt));
                    }

                    Point2d p2l = Jins_2.Last().StartPoint, p2r = Jins_2.Last().EndPoint;
                    // jtt mirrors the last side bar across x = 0. Its crossing with the original,
                    // zdbc, is the far end of the sloped run measured from pp[0].
                    SegmentLine2d jtt = new SegmentLine2d(new Point2d(-p2l.X, p2l.Y), new Point2d(-p2r.X, p2r.Y));
                    Point2d[] zdbc = Jins_2.Last().IntersectPoint(jtt);
                    if (zdbc == null) { return; }
                    jlx = (pp[0] - zdbc[0]).Length();
                    jjh = jlx / fj_jj;
                    xd = Math.Truncate(jjh); jjh -= xd;
                    // When the count is rounded up, jjh becomes the shortfall of the last spacing;
                    // otherwise it keeps the leftover fraction. In either case, half of this slack
                    // shifts the first bar's position pp[0] along cd.
                    if (jjh > 0.3) { xd++; jjh = 1 - jjh; }
                    jjs = (int)xd;
                    if (jjs < 0) { return; }
                    // yjBC is the offset from the last side bar to the end of the first side bar
                    // along vxjtx, less 25. Starting 25 from pp[0], these bars stop 25 short at
                    // both ends.
                    double yjBC = vxjtx * (Jins_2[0].EndPoint - p2l) - 25;
                    var cd = biao[1].R();
                    pp[0] -= cd * (jjh * fj_jj * 0.5);
                    p2l = pp[0] + vxjtx * 25;
                    p2r = pp[0] + vxjtx * yjBC;

                    // There are jjs + 1 bars parallel to vxjtx, stepped fj_jj apart along cd. Draw
                    // mirrors them onto the left slope.
                    this.Jins_4 = new SegmentLine2d[jjs + 1];
                    this.Jins_4[0] = new SegmentLine2d(p2l, p2r);
                    for (int i = 0; i < jjs; i++)
                    {
                        p2l += cd * fj_jj;
                        p2r += cd * fj_jj;
                        this.Jins_4[i + 1] = new SegmentLine2d(p2l, p2r);
                    }
                }
                else if (e.mFen == 分布筋方式.三向满布)
                {
                    // Mirrors the last side bar across x = 0. The crossing dcc bounds the
                    // horizontal bars laid above pp[0].
                    double dl1 = -Jins_2.Last().X1, dl2 = Jins_2.Last().Y1;
                    double dr1 = -Jins_2.Last().X2, dr2 = Jins_2.Last().Y2;

                    var dkkk = new SegmentLine2d(dl1, dl2, dr1, dr2);
                    Point2d[] dcc = dkkk.IntersectPoint(Jins_2.Last());
                    if (dcc == null) { return; }

                    List<SegmentLine2d> bars = new List<SegmentLine2d>();

                    // jl is the gap from the bottom cover line up to the first bottom bar. A gap
                    // shorter than one spacing gets a single bar 30 above the cover, but only if
                    // the gap is at least 0.4 of a spacing; otherwise round(jl / fj_jj) bars start
                    // 30 above the cover. Example with fj_jj = 200: jl = 75 gives none, 100 gives
                    // one, and 450 gives round(2.25) = 2 bars at +30 and +230.
                    double jl = this.Jins_1[0].Y1 - bra_Point[0].Y;
                    if (jl < fj_jj)
                    {
                        if (jl >= fj_jj * 0.4)
                        {
                            bars.Add(new SegmentLine2d(bra_Point[0].X, bra_Point[0].Y + 30, bra_Point[1].X, bra_Point[0].Y + 30));
                        }
                    }
                    else
                    {
                        // Math.Round rounds halves to even, so a gap of 2.5 spacings gives 2 bars,
                        // not 3.
                        int cds = (int)Math.Round(jl / fj_jj);
                        for (int i = 0; i < cds; i++)
                        {
                            double biaogao = bra_Point[0].Y + 30 + fj_jj * i;
                            bars.Add(new SegmentLine2d(bra_Point[0].X, biaogao, bra_Point[1].X, biaogao));
                        }
                    }
                    if (bars.Count > 0) { this.Jins_5 = bars.ToArray(); bars.Clear(); }

                    // Horizontal bars start one spacing above pp[0], and the count is the rounded
                    // spacings to dcc minus one. Bars below bra_Point[5].Y (the wall top) span
                    // wall to wall and go into Jins_5 through Overt.ArrayLastAdd; higher ones are
                    // cut at both slopes and collected for Jins_3. Example: dcc 1600 above pp[0]
                    // with fj_jj = 200 gives 8 - 1 = 7 bars.
                    int jtz = (int)Math.Round((dcc[0].Y - pp[0].Y) / fj_jj) - 1;
                    Point2d p2ljt = new Point2d(dcc[0].X, pp[0].Y + fj_jj);
                    for (int i = 0; i < jtz; i++)
                    {
                        if (p2ljt.Y < bra_Point[5].Y)
                        {
                            Overt.ArrayLastAdd(ref this.Jins_5, new SegmentLine2d(bra_Point[5].X, p2ljt.Y, bra_Point[2].X, p2ljt.Y));
                        }
                        else
                        {
                            Point2d dcp1 = new Line2d(biao[0], p2ljt).IntersectPoint(new Line2d(biao[2], bra_Point[5]));
                            Point2d dcp2 = new Line2d(biao[0], p2ljt).IntersectPoint(new Line2d(biao[1], bra_Point[2]));
                            bars.Add(new SegmentLine2d(dcp1, dcp2));
                        }
                        p2ljt.Y += fj_jj;
                    }
                    if (bars.Count > 0) { this.Jins_3 = bars.ToArray(); bars.Clear(); }

                    // cnm equals vxjtx, so offsets are again measured perpendicular to the right
                    // slope.
                    Vector2d cnm = -biao[1].Rotate90(); //轴向
                    // jl is the offset from the wall-top cover corner to the first side bar.
                    // Jins_6 fills this gap with bars parallel to the slope, using the same 0.4
                    // rule and rounding as the bottom strip, each cut between the vertical through
                    // bra_Point[2] and the cap line through bra_Point[3].
                    jl = cnm * (Jins_2[0].StartPoint - bra_Point[2]);
                    if (jl < fj_jj)
                    {
                        if (jl >= fj_jj * 0.4)
                        {
                            Point2d pdl = new Line2d(bra_Point[2] + cnm * 30, biao[1]).IntersectPoint(new Line2d(Vector2d.YAxis, bra_Point[2]));
                            Point2d pdr = new Line2d(bra_Point[2] + cnm * 30, biao[1]).IntersectPoint(new Line2d(Vector2d.XAxis, bra_Point[3]));
                            bars.Add(new SegmentLine2d(pdl, pdr));
                        }
                    }
                    else
                    {
                        int cds = (int)Math.Round(jl / fj_jj);
                        for (int i = 0; i < cds; i++)
                        {
                            Point2d pdc = bra_Point[2] + cnm * (30 + fj_jj * i);
                            Point2d pdl = new Line2d(pdc, biao[1]).IntersectPoint(new Line2d(Vector2d.YAxis, bra_Point[2]));
                            Point2d pdr = new Line2d(pdc, biao[1]).IntersectPoint(new Line2d(Vector2d.XAxis, bra_Point[3]));
                            bars.Add(new SegmentLine2d(pdl, pdr));
                        }
                    }
                    if (bars.Count > 0) { this.Jins_6 = bars.ToArray(); bars.Clear(); }

                    // Projecting the full width between pp[0] and its mirror onto cnm gives the
                    // run. That many spacings minus one sloped bars start one spacing from pp[0],
                    // each cut by the bottom cover line and the left slope cover line, forming
                    // Jins_4.
                    jtz = (int)Math.Round(cnm * new Vector2d(-pp[0].X * 2, 0) / fj_jj) - 1;
                    p2ljt = pp[0] + cnm * fj_jj;
                    for (int i = 0; i < jtz; i++)
                    {
                        Point2d dcp1 = new Line2d(biao[1], p2ljt).IntersectPoint(new Line2d(biao[0], bra_Point[0]));
                        Point2d dcp2 = new Line2d(biao[1], p2ljt).IntersectPoint(new Line2d(biao[2], bra_Point[4]));
                        bars.Add(new SegmentLine2d(dcp1, dcp2));
                        p2ljt += cnm * fj_jj;
                    }
                    if (bars.Count > 0) { this.Jins_4 = bars.ToArray(); return; }
                }
                else if (e.mFen == 分布筋方式.双向满布)
                {
                    List<SegmentLine2d> bars = new List<SegmentLine2d>();

                    // This bottom strip follows the same rule as in 三向满布.
                    double jl = this.Jins_1[0].Y1 - bra_Point[0].Y;
                    if (jl < fj_jj)
                    {
                        if (jl >= fj_jj * 0.4)
                        {
                            bars.Add(new SegmentLine2d(bra_Point[0].X, bra_Point[0].Y + 30, bra_Point[1].X, bra_Point[0].Y + 30));
                        }
                    }
                    else
                    {
                        int cds = (int)Math.Round(jl / fj_jj);
                        for (int i = 0; i < cds; i++)
                        {
                            double biaogao = bra_Point[0].Y + 30 + fj_jj * i;
                            bars.Add(new SegmentLine2d(bra_Point[0].X, biaogao, bra_Point[1].X, biaogao));
                        }
                    }
                    if (bars.Count > 0) { this.Jins_5 = bars.ToArray(); bars.Clear(); }

                    // Here the horizontal run ends 50 below the cap cover line rather than at a
                    // slope crossing, and the count truncates instead of rounding. Example: 1250
                    // of height over a spacing of 200 gives 6 bars.
                    int jtz = (int)((bra_Point[3].Y - 50 - pp[0].Y) / fj_jj);
                    Point2d p2ljt = new Point2d(pp[0].X, pp[0].Y + fj_jj);
                    for (int i = 0; i < jtz; i++)
                    {
                        if (p2ljt.Y < bra_Point[5].Y)
                        {
                            Overt.ArrayLastAdd(ref this.Jins_5, new SegmentLine2d(bra_Point[5].X, p2ljt.Y, bra_Point[2].X, p2ljt.Y));
                        }
                        else
                        {
                            Point2d dcp1 = new Line2d(biao[0], p2ljt).IntersectPoint(new Line2d(biao[2], bra_Point[5]));
                            Point2d dcp2 = new Line2d(biao[0], p2ljt).IntersectPoint(new Line2d(biao[1], bra_Point[2]));
                            bars.Add(new SegmentLine2d(dcp1, dcp2));
                        }
                        p2ljt.Y += fj_jj;
                    }
                    if (bars.Count > 0) { this.Jins_3 = bars.ToArray(); bars.Clear(); }

                    // Vertical bars on the right half start at x = fj_jj / 2 (integer division)
                    // and step fj_jj apart. Example: bra_Point[1].X = 1325 and fj_jj = 200 give
                    // round(6.125) = 6 bars at x = 100 to 1100.
                    jtz = (int)Math.Round((bra_Point[1].X - fj_jj / 2) / fj_jj);
                    p2ljt = new Point2d(fj_jj / 2, 0);
                    for (int i = 0; i < jtz; i++)
                    {
                        Point2d pdl = new Line2d(Vector2d.YAxis, p2ljt).IntersectPoint(new Line2d(biao[0], bra_Point[0]));
                        Point2d pdr = new Line2d(Vector2d.YAxis, p2ljt).IntersectPoint(new Line2d(biao[1], bra_Point[2]));
                        // Each vertical bar runs from the bottom cover line to the right slope
                        // cover line. If it would pass the cap, it is cut at the cap height and
                        // goes to Jins_6; otherwise it goes to Jins_4. Draw mirrors both sets to
                        // the left half.
                        if (pdr.Y >= bra_Point[3].Y)
                        {
                            pdr.Y = bra_Point[3].Y;
                            Overt.ArrayLastAdd(ref this.Jins_6, new SegmentLine2d(pdl, pdr));
                        }
                        else
                        {
                            bars.Add(new SegmentLine2d(pdl, pdr));
                        }
                        p2ljt.X += fj_jj;
                    }
                    if (bars.Count > 0) { this.Jins_4 = bars.ToArray(); }
                }
            }
            /// <summary>
            /// 主筋排步
            /// </summary>
            private List<double> BuJing(UInt16 bf, int sl, int mJJ, double bty, bool isCore)
            {
                // Returns the main bar heights in ascending order. Centre-out mode places them
                // around Points_1[0].Y, while edge-first mode starts at bty and climbs. Both stop
                // above the apex height Points_1[2].Y, so fewer than sl values may come back.
                List<double> yss = new List<double>();
                if (isCore)
                {
                    // An odd count puts one bar on the centre line and steps whole spacings; an
                    // even count starts half a spacing off it. Each side gets at most sl / 2 bars.
                    int jjj = sl % 2;
                    int klj = sl / 2;
                    // 底部主筋线
                    double biao_y = this.Points_1[0].Y;
                    if (jjj > 0) { yss.Add(biao_y); biao_y -= mJJ; }
                    else { biao_y -= mJJ * 0.5; }
                    for (int i = 0; i < klj; i++)
                    {
                        // Below the cover bf the downward run stops. If the overshoot is under
                        // half a spacing, the last bar is placed at bf instead of being dropped.
                        // Example: sl = 8, mJJ = 150 and centre 500 give 425, 275, 125; then -25
                        // overshoots 50 by exactly 0.5 spacing, so it is dropped and 7 values
                        // result.
                        if (biao_y < bf)
                        {
                            double ccc = bf - biao_y;
                            if (!(ccc / mJJ < 0.5)) { break; }
                            yss.Add(bf); break;
                        }
                        yss.Add(biao_y);
                        biao_y -= mJJ;
                    }
                    // Reversing puts the lower half in bottom-to-top order before the upper half
                    // is appended.
                    yss.Reverse();
                    biao_y = this.Points_1[0].Y + (jjj > 0 ? mJJ : mJJ * 0.5);
                    for (int i = 0; i < klj; i++)
                    {
                        if (biao_y > this.Points_1[2].Y) { break; }
                        yss.Add(biao_y);
                        biao_y += mJJ;
                    }
                }
                else
                {
                    // Example: bty = 50, sl = 6 and mJJ = 150 give 50, 200, 350, 500, 650, 800.
                    // The break tests the next height, so each value after the first is at or
                    // below the apex.
                    double BJ = bty;
                    for (int i = 0; i < sl; i++)
                    {
                        yss.Add(BJ);
                        BJ += mJJ;
                        if (BJ > this.Points_1[2].Y) { break; }
                    }
                }
                return yss;
            }
        }
        #endregion

        #region 数据
        /// <summary>
        /// 显示用数据
        /// </summary>
        protected M_Data mData;
        #endregion

        #region 方法
        /// <summary>
        /// 计算数据
        /// </summary>
        /// <param name="Points_1">标记用三个点</param>
        /// <param name="Points_2">加强板点</param>
        /// <param name="Vector_1">标记用三个向量</param>
        /// <param name="Points_3">保护层加强板点</param>
        protected virtual void CalcData(Point2d[] Points_1, Point2d[] Points_2, Vector2d[] Vector_1, Point2d[] Points_3)
        {
            // Builds the markers about x = 0, then each outline twice: Points_2 with offset
            // mLength[0], and Points_3 with mLength[0] - mLength[4] and widths reduced by
            // mLength[4]. With the default lengths the markers are (-875, 500), (875, 500) and (0,
            // 2000), Points_2[0] and [1] land at (∓1375, 0), Points_3[0] and [1] at (∓1325, 50),
            // and the cap sits at y = 2500.
            double x = mLength[3] * 0.5;
            Points_1[0] = new Point2d(-x, (double)mLength[0]);
            Points_1[1] = new Point2d(x, (double)mLength[0]);
            Points_1[2] = new Point2d(0, Points_1[0].Y + mLength[1]);

            Vector_1[0] = new Vector2d(1, 0);
            // Vector_1[1] points from the apex marker toward the right base marker, and
            // Vector_1[2] is its mirror. M_Data uses these two as the slope directions and
            // Vector_1[0] as the horizontal.
            Vector_1[1] = (Points_1[1] - Points_1[2]).Normal();
            Vector_1[2] = new Vector2d(-Vector_1[1].X, Vector_1[1].Y);

            double h = mLength[0];
            Vector2d fxd = new Vector2d(0, -1);
            // fxt is Vector_1[1] turned a quarter turn, and fxt2 is its mirror. The slope edges
            // are the marker lines moved along these directions by h.
            Vector2d fxt = Vector_1[1].Rotate90();
            Vector2d fxt2 = new Vector2d(-fxt.X, fxt.Y);

            Points_2[0] = Points_1[0] + fxd * h;
            Points_2[1] = Points_1[1] + fxd * h;
            Points_2[2] = Points_1[1] + fxt * h;
            Points_2[3] = Points_1[2] + fxt * h;
            Points_2[4] = Points_1[2] + fxt2 * h;
            Points_2[5] = Points_1[0] + fxt2 * h;

            h = mLength[0] - mLength[4];
            Points_3[0] = Points_1[0] + fxd * h;
            Points_3[1] = Points_1[1] + fxd * h;
            Points_3[2] = Points_1[1] + fxt * h;
            Points_3[3] = Points_1[2] + fxt * h;
            Points_3[4] = Points_1[2] + fxt2 * h;
            Points_3[5] = Points_1[0] + fxt2 * h;

            Points_2[0] += new Vector2d(-mLength[2], 0);
            Points_3[0] += new Vector2d(-mLength[2] + mLength[4], 0);

            Points_2[1] += new Vector2d(mLength[2], 0);
            Points_3[1] += new Vector2d(mLength[2] - mLength[4], 0);

            // The wall tops are where the shifted slopes meet the verticals through the bottom
            // corners. The cap corners are where the slopes meet the horizontal line mLength[2]
            // above the apex marker, or mLength[2] - BF above it for the cover outline.
            Points_2[2] = new Line2d(Vector_1[1], Points_2[2]).IntersectPoint(new Line2d(new Vector2d(0, 1), Points_2[1]));
            Points_3[2] = new Line2d(Vector_1[1], Points_3[2]).IntersectPoint(new Line2d(new Vector2d(0, 1), Points_3[1]));

            Points_2[3] = new Line2d(Vector_1[1], Points_2[3]).IntersectPoint(new Line2d(new Vector2d(1, 0), Points_1[2] + new Vector2d(0, (double)mLength[2])));
            Points_3[3] = new Line2d(Vector_1[1], Points_3[3]).IntersectPoint(new Line2d(new Vector2d(1, 0), Points_1[2] + new Vector2d(0, (double)(mLength[2] - BF))));

            // The left side is the mirror of the right across x = 0, which M_Data and DrawLines
            // rely on.
            Points_2[4] = new Point2d(-Points_2[3].X, Points_2[3].Y);
            Points_3[4] = new Point2d(-Points_3[3].X, Points_3[3].Y);

            Points_2[5] = new Point2d(-Points_2[2].X, Points_2[2].Y);
            Points_3[5] = new Point2d(-Points_3[2].X, Points_3[2].Y);
        }

        #endregion
        #region 枚举
        /// <summary>
        /// 主筋排列方式
        /// </summary>
        public enum 布置方式
        {
            从边往内,
            从桩心往两边
        }
        /// <summary>
        /// 分布筋布置方式
        /// </summary>
        public enum 分布筋方式
        {
            /// <summary>
            /// These values are stored in bits 13-15 of m_SL.
            /// </summary>
            轴向,
            三向满布, 双向满布
        }
        #endregion
        #region 方法
        /// <summary>
        /// Draws each segment at width w. With du set, it also draws the mirror across x = 0, so a
        /// bar set computed for one side shows on both. A null array draws nothing.
        /// </summary>
        private void DrawLines(Geometry g, SegmentLine2d[] ls, double w, bool du = false)
        {
            if (ls == null) { return; }
            for (int i = 0; i < ls.Length; i++)
            {
                Point2d p1 = ls[i].StartPoint;
                Point2d p2 = ls[i].EndPoint;
                g.DrawLine(p1, p2, w, w);
                if (du)
                {
                    g.DrawLine(new Point2d(-p1.X, p1.Y), new Point2d(-p2.X, p2.Y), w, w);
                }
            }
        }
        /// <summary>
        /// 绘制图形标记
        /// </summary>
        protected virtual void DrawDim(Snow.Geometry g)
        {
            // BJ is the horizontal distance from the wall to the dimension lines.
            const int BJ = 600;

            // The EditText ids 0, 1 and 2, and 3 to 8 in Draw, match the ids ReceiveInput handles.
            // These three dimensions measure mLength[0], mLength[1] and mLength[2] in turn, from
            // the bottom edge upward.
            g.EditText(0);
            // 1.57079632679 is π/2, which turns the dimension vertical.
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_2[2].X, mData.Points_2[1].Y),
                new Point2d(mData.Points_2[2].X, mData.Points_1[1].Y),
                new Point2d(mData.Points_2[2].X + BJ, mData.Points_2[1].Y), "", 1.57079632679);
            g.EditText(1);
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_2[2].X, mData.Points_1[1].Y),
                new Point2d(mData.Points_2[2].X, mData.Points_1[2].Y),
                new Point2d(mData.Points_2[2].X + BJ, mData.Points_2[1].Y), "", 1.57079632679);
            g.EditText(2);
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_2[2].X, mData.Points_1[2].Y),
                new Point2d(mData.Points_2[2].X, mData.Points_2[3].Y),
                new Point2d(mData.Points_2[2].X + BJ, mData.Points_2[1].Y), "", 1.57079632679);
        }
        #endregion
        #region
        /// <summary>
        /// 绘制加强板
        /// </summary>
        public override void Draw(Geometry g)
        {
            // mData is built lazily. Everything between PushMatrix and PopMatrix is drawn in local
            // coordinates translated by Point.
            if (this.mData == null) { this.mData = new M_Data(this); }
            const int bj_y = -400;
            const int bj_ly = -800;
            const int bj_y2 = -1100;
            const int bj_y3 = -1400;
            const int bj_x = 800;
            const int bj_xx = -800;
            const double blswb = 0.7;
            Point3d p1 = mData.Points_1[0].To3d();
            Point3d p2 = mData.Points_1[1].To3d();
            Point3d p3 = mData.Points_1[2].To3d();
            Point3d p4 = mData.Points_2[0].To3d();

            g.PushMatrix();
            g.Translated(this.Point.To3d());
            g.DrawPolyline(mData.Points_2, true);

            // The marker circles use a quarter of the cap width as their radius.
            double aaa = (mData.Points_2[3].X - mData.Points_2[4].X) / 4;
            g.DrawCircle(p1, aaa);
            g.DrawCircle(p2, aaa);
            g.DrawCircle(p3, aaa);

            this.DrawDim(g);
            g.EditText(3);
            // Dimension 3 spans the two base markers, which is mLength[3], and sits 400 below the
            // bottom edge.
            Geometry.DrawRotatedDim(g, "", new Point2d(p1.X, p4.Y), new Point2d(p2.X, p4.Y), new Point2d(p1.X, p4.Y + bj_y), "", 0);

            // Main bars are drawn in red at width 20 and distribution bars in fuchsia at width 5.
            // Only the sets computed for one side (Jins_2, Jins_4, Jins_6) are mirrored.
            g.SetColor(Color.Red);
            this.DrawLines(g, mData.Jins_1, 20);
            this.DrawLines(g, mData.Jins_2, 20, true);
            g.SetColor(Color.Fuchsia);
            this.DrawLines(g, mData.Jins_3, 5);
            this.DrawLines(g, mData.Jins_4, 5, true);
            this.DrawLines(g, mData.Jins_5, 5);
            this.DrawLines(g, mData.Jins_6, 5, true);
            g.SetColor(base.Color);
            g.SetColor(base.Color);

            // Each label is followed by an editable value whose EditText id matches ReceiveInput:
            // 6 for the name, 7 for the main bar spec, 4 for the cover, 8 for the distribution
            // spec and 5 for the count.
            g.EditText(6);
            g.DrawString(mName, new Point3d(0, bj_ly, 0), 300, 0, blswb, 1);

            g.DrawString("主筋：", new Point3d(bj_xx, bj_y2, 0), 200, 0, blswb, 2);
            g.EditText(7);
            g.DrawString(mJb.ToString(), new Point3d(bj_xx, bj_y2, 0), 200, 0, blswb, 0);

            g.DrawString("保护层：", new Point3d(bj_x, bj_y2, 0), 200, 0, blswb, 2);
            g.EditText(4);
            g.DrawString(BF.ToString(), new Point3d(bj_x, bj_y2, 0), 200, 0, blswb, 0);

            g.DrawString("分布筋：", new Point3d(bj_xx, bj_y3, 0), 200, 0, blswb, 2);
            // 无 is shown when no distribution bars are set.
            string fbjText = FBJ == null ? "无" : FBJ.Value.ToString();
            g.EditText(8);
            g.DrawString(fbjText, new Point3d(bj_xx, bj_y3, 0), 200, 0, blswb, 0);

            g.DrawString("构件数量：", new Point3d(bj_x, bj_y3, 0), 200, 0, blswb, 2);
            g.EditText(5);
            g.DrawString(SL.ToString(), new Point3d(bj_x, bj_y3, 0), 200, 0, blswb, 0);

            g.PopMatrix();
        }
        /// <summary>
        /// 接收同类输入
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            // data carries the EditText id: 0-3 are mLength entries, 4 the cover, 5 the count, 6
            // the name, 7 the main bar spec and 8 the distribution spec. Any other id changes
            // nothing but still rebuilds mData and returns true.
            int id = (int)data;
            if (id < 6)
            {
                // Numeric ids take the absolute value, truncated to int. Lengths outside 100 to
                // 9000 are rejected, the cover is capped at 100, and the count passes through SL's
                // 12-bit mask.
                int vv = (int)Math.Abs(Text.Val(txt));
                if (id < 4)
                {
                    if (vv < 100 || vv > 9000) { return false; }
                }
                if (id == 4 && vv > 100) { vv = 100; }
                if (id == 5) { this.SL = vv; } else { this.mLength[id] = (UInt16)vv; }
            }
            else if (id == 6)
            {
                txt = txt.Trim();
                if (txt == "") { return false; }
                this.mName = txt;
            }
            else if (id == 7)
            {
                // A spec that does not parse, or that has a zero count or spacing, is rejected.
                // The count is capped at 20 and the spacing at ConstParam.MaxJJ.
                SL_JB_ZJ_JJ? aaa = SL_JB_ZJ_JJ.Create(ref txt);
                if (aaa == null) { return false; }
                if (aaa.Value.SL == 0) { return false; }
                if (aaa.Value.JJ == 0) { return false; }
                SL_JB_ZJ_JJ aaa2 = aaa.Value;
                if (aaa2.SL > 20) { aaa2.SL = 20; }
                if (aaa2.JJ > ConstParam.MaxJJ) { aaa2.JJ = ConstParam.MaxJJ; }
                this.mJb = aaa2;
            }
            else if (id == 8)
            {
                JB_ZJ_JJ? bbb = JB_ZJ_JJ.Extract(ref txt);
                // Text that does not parse clears FBJ, which removes all distribution bars. A zero
                // spacing is rejected, and larger spacings are capped at ConstParam.MaxJJ_2.
                if (bbb == null)
                {
                    this.FBJ = null;
                }
                else
                {
                    JB_ZJ_JJ bbb2 = bbb.Value;
                    if (bbb2.JJ == 0) { return false; }
                    if (bbb2.JJ > ConstParam.MaxJJ_2) { bbb2.JJ = ConstParam.MaxJJ_2; }
                    this.FBJ = bbb2;
                }
            }
            // Every accepted edit rebuilds the cached geometry.
            this.mData = new M_Data(this);
            return true;
        }
        /// <summary>
        /// 坐标变换
        /// </summary>
        public override void Transform(Matrax3d m)
        {
            // Only the insertion point moves. mData is in local coordinates, so it stays valid.
            this.Point = Point.Transform(m);
        }
        /// <summary>
        /// 写入文件
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // This is format version 2. ReadFiele branches on this byte, so the field order below
            // must match it.
            f.WriteByte(2);
            f.WritePoint2d(this.Point);
            f.WriteText(this.mName, Encoding.UTF8);
            for (int i = 0; i < 5; i++)
            {
                f.WriteUInt16(this.mLength[i]);
            }
            this.mJb.Write(f);
            // m_SL carries both the count and the distribution mode.
            f.WriteUInt16(this.m_SL);
            f.WriteBool(this.isCore);
            // Optional values are written as a 0/1 flag byte, followed by the value when the flag
            // is 1.
            if (this.FBJ == null) { f.WriteByte(0); } else { f.WriteByte(1); this.FBJ.Value.Write(f); }

            if (this.mLend == null)
            {
                f.WriteByte(0);
            }
            else
            {
                f.WriteByte(1);
                this.mLend.WriteFiele(f);
            }
        }
        /// <summary>
        /// 读取文件
        /// </summary>
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            // v is the format version written by WriteFiele. mData is not rebuilt here, and Draw
            // and WriteSheet build it only when it is null.
            byte v = (byte)f.ReadByte();
            Point = f.ReadPoint2d();
            // Versions below 2 read the name with ReadText's default encoding.
            this.mName = v < 2 ? f.ReadText() : f.ReadText(Encoding.UTF8);
            for (int i = 0; i < 5; i++) { this.mLength[i] = f.ReadUInt16(); }
            this.mJb = SL_JB_ZJ_JJ.Read(f);

            this.m_SL = f.ReadUInt16();
            this.isCore = f.ReadBool();
            byte vvv = (byte)f.ReadByte();
            if (vvv != 0)
            {
                this.FBJ = JB_ZJ_JJ.Read(f);
            }
            else
            {
                this.FBJ = null;
            }
            // Version 0 has no hook record, so a SteelEnd_1 built from ten times the main bar's ZJ
            // is used instead. In later versions, a zero flag leaves mLend unchanged.
            if (v > 0)
            {
                vvv = (byte)f.ReadByte();
                if (vvv != 0)
                {
                    this.mLend = SteelEnd.InFiele(f);
                }
            }
            else
            {
                this.mLend = new SteelEnd_1(10 * (int)this.mJb.ZJ, 90, true, 0);
            }
        }

        /// <summary>
        /// 创建输出
        /// </summary>
        public List<object> WriteSheet()
        {
            ///尺寸线点：左下，右下，上，
            ///
            ///加强筋点：左下，右下，右中，右上，左上，左中
            ///
            ///主筋线
            ///
            ///边筋线
            ///
            ///分布筋线（顶部，左侧，验收左侧，横向全部，左侧全部，右侧全部）
            if (this.mData == null) { this.mData = new M_Data(this); }
            // Fills a BookOutputF with one Start/End block per schedule row: bottom bars first,
            // then side bars, then distribution bars by mode. Lengths are rounded to the nearest
            // 10.
            BookOutputF book = new BookOutputF();
            // The count suffix appears only when there is more than one member, for example
            // CT-1<3>.
            book.Name = mName + (this.SL > 1 ? "<" + SL + ">" : "");
            int qd = mLend == null ? 0 : mLend.GetNumber();
            string q_BZ = mLend == null ? "" : mLend.GetLens(false);
            string R_BZ = mLend == null ? "" : mLend.GetLens(true);
            ///底主筋
            if (this.mData.Jins_1 != null)
            {
                // The leading run of bottom bars whose rounded length equals the first bar's
                // becomes one row with count jff, and each bar after it gets its own row. Example:
                // rounded lengths 2650, 2650, 2650, 2400 give a row 底侧 1 至 3 and a row 底侧 4.
                double yy = Math.Round((mData.Jins_1[0].EndPoint.X - mData.Jins_1[0].StartPoint.X) / 10);   //10
                int jff = 1;
                for (; jff < this.mData.Jins_1.Length; jff++)
                {
                    double jj = Math.Round((mData.Jins_1[jff].EndPoint.X - mData.Jins_1[jff].StartPoint.X) / 10);
                    if (yy != jj) { break; }
                }
                book.Start();
                book.SetLwg(qd, q_BZ);
                book.SetRwg(qd, R_BZ);
                book.AddLength((int)yy * 10);
                book.SetJBZJ((int)this.mJb.JB.ToByte(), this.mJb.ZJ);
                book.SL = jff;
                book.JSL = this.SL;
                book.BeiZhu = "底侧" + (jff == 1 ? "1" : " 1 至 " + jff) + " @" + this.mJb.JJ;
                book.End();
                for (; jff < this.mData.Jins_1.Length; jff++)
                {
                    book.Start();
                    book.SetLwg(qd, q_BZ);
                    book.SetRwg(qd, R_BZ);
                    book.AddLength((int)Math.Round((mData.Jins_1[jff].EndPoint.X - mData.Jins_1[jff].StartPoint.X) / 10) * 10);
                    book.SetJBZJ((int)this.mJb.JB.ToByte(), this.mJb.ZJ);
                    book.SL = 1;
                    book.JSL = this.SL;
                    book.BeiZhu = "底侧" + (jff + 1) + " @" + this.mJb.JJ;
                    book.End();
                }
            }
            ///边主筋
            if (this.mData.Jins_2 != null)
            {
                for (int i = 0; i < this.mData.Jins_2.Length; i++)
                {
                    book.Start();
                    book.SetLwg(qd, q_BZ);
                    book.SetRwg(qd, R_BZ);
                    book.AddLength((int)Math.Round((mData.Jins_2[i].EndPoint - mData.Jins_2[i].StartPoint).Length() / 10) * 10);
                    book.SetJBZJ((int)this.mJb.JB.ToByte(), this.mJb.ZJ);
                    // A count of 2 covers each side bar and its mirror.
                    book.SL = 2;
                    book.JSL = this.SL;
                    book.BeiZhu = "腰侧" + (i + 1) + " @" + this.mJb.JJ;
                    book.End();
                }
            }

            // Distribution rows need both Jins_3 and Jins_4; M_Data leaves them unset when FBJ is
            // null.
            if (this.mData.Jins_3 != null && this.mData.Jins_4 != null)
            {
                if (this.mFen == 分布筋方式.轴向)
                {
                    book.Start();
                    book.AddLength((int)Math.Round((mData.Jins_3[0].EndPoint.Y - mData.Jins_3[0].StartPoint.Y) / 10) * 10);
                    book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                    // Vertical bars are counted once and slope bars twice for their mirror. All
                    // share the length of the first vertical bar.
                    book.SL = this.mData.Jins_3.Length + this.mData.Jins_4.Length * 2;
                    book.JSL = this.SL;
                    book.BeiZhu = "分布筋" + " @" + this.FBJ.Value.JJ;
                    book.End();
                }
                else if (this.mFen == 分布筋方式.三向满布)
                {
                    if (this.mData.Jins_5 != null)
                    {
                        book.Start();
                        book.AddLength((int)Math.Round(mData.Jins_5[0].Length() / 10) * 10);
                        book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                        book.SL = this.mData.Jins_5.Length;
                        book.JSL = this.SL;
                        book.BeiZhu = "分布筋(X外)" + " @" + this.FBJ.Value.JJ;
                        book.End();
                    }
                    book.Start();
                    // For sets with varying lengths, the first and last bar lengths are given.
                    book.AddLength((int)Math.Round(mData.Jins_3[0].Length() / 10) * 10, (int)Math.Round(mData.Jins_3.Last().Length() / 10) * 10);
                    book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                    book.SL = this.mData.Jins_3.Length;
                    book.JSL = this.SL;
                    book.BeiZhu = "分布筋(X内)" + " @" + this.FBJ.Value.JJ;
                    book.End();

                    if (this.mData.Jins_6 != null)
                    {
                        book.Start();
                        book.AddLength((int)Math.Round(mData.Jins_6[0].Length() / 10) * 10, (int)Math.Round(mData.Jins_6.Last().Length() / 10) * 10);
                        book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                        book.SL = this.mData.Jins_6.Length;
                        // Mirrored sets are doubled here through JSL; the 双向满布 branch doubles
                        // Jins_6 through SL instead.
                        book.JSL = this.SL * 2;
                        book.BeiZhu = "分布筋(Y外)" + " @" + this.FBJ.Value.JJ;
                        book.End();
                    }
                    book.Start();
                    book.AddLength((int)Math.Round(mData.Jins_4[0].Length() / 10) * 10, (int)Math.Round(mData.Jins_4.Last().Length() / 10) * 10);
                    book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                    book.SL = this.mData.Jins_4.Length;
                    book.JSL = this.SL * 2;
                    book.BeiZhu = "分布筋(Y内)" + " @" + this.FBJ.Value.JJ;
                    book.End();
                }
                else if (this.mFen == 分布筋方式.双向满布)
                {
                    if (this.mData.Jins_5 != null)
                    {
                        book.Start();
                        book.AddLength((int)Math.Round(mData.Jins_5[0].Length() / 10) * 10);
                        book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                        book.SL = this.mData.Jins_5.Length;
                        book.JSL = this.SL;
                        book.BeiZhu = "分布筋(X下)" + " @" + this.FBJ.Value.JJ;
                        book.End();
                    }
                    book.Start();
                    book.AddLength((int)Math.Round(mData.Jins_3[0].Length() / 10) * 10, (int)Math.Round(mData.Jins_3.Last().Length() / 10) * 10);
                    book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                    book.SL = this.mData.Jins_3.Length;
                    book.JSL = this.SL;
                    book.BeiZhu = "分布筋(X上)" + " @" + this.FBJ.Value.JJ;
                    book.End();

                    if (this.mData.Jins_6 != null)
                    {
                        book.Start();
                        book.AddLength((int)Math.Round(mData.Jins_6[0].Length() / 10) * 10, (int)Math.Round(mData.Jins_6.Last().Length() / 10) * 10);
                        book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                        book.SL = this.mData.Jins_6.Length * 2;
                        book.JSL = this.SL;
                        book.BeiZhu = "分布筋(Y中)" + " @" + this.FBJ.Value.JJ;
                        book.End();
                    }
                    book.Start();
                    book.AddLength((int)Math.Round(mData.Jins_4[0].Length() / 10) * 10, (int)Math.Round(mData.Jins_4.Last().Length() / 10) * 10);
                    book.SetJBZJ(this.FBJ.Value.JB, this.FBJ.Value.ZJ);
                    book.SL = this.mData.Jins_4.Length;
                    book.JSL = this.SL * 2;
                    book.BeiZhu = "分布筋(Y边)" + " @" + this.FBJ.Value.JJ;
                    book.End();
                }
            }
            return book.ToList();

        }

        #endregion

        #region
        public static void __DrawEquilateral_C(Editor e)
        {
            // 输入点
            Equilateral_C mLoaId = new Equilateral_C();
            // The jig previews the default entity while the insertion point is picked. A cancelled
            // prompt adds nothing.
            PromptPointResult p1 = e.GetPoint("指插入点", new PlaceEntityJig(mLoaId));
            if (p1.Status != PromptStatus.OK) { return; }
            // Point is set before the entity is added, so its first draw lands at the picked
            // point.
            mLoaId.Point = p1.Value.To2d();
            // 图元
            e.StartRecord();
            e.AddEntity(mLoaId);
            e.EndRecord();
        }
        #endregion

    }
}
