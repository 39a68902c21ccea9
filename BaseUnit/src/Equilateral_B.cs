/*
 * Models a slab with three centre points: it stores a few editable lengths, a main-bar spec, an
 * optional distribution-bar spec, a packed count/mode word and an end hook, and derives from them
 * a six-sided outline and bar layouts. The nested M_Data builds all derived geometry from the
 * owner's fields in its constructor. Setters and ReceiveInput rebuild it when layout changes, and
 * Draw and WriteSheet recreate it when it is null. Draw renders everything in local coordinates
 * translated by Point and tags editable items with indices that ReceiveInput maps back to fields.
 * WriteFiele and ReadFiele persist the fields in one versioned binary order, and WriteSheet turns
 * the derived bars into schedule rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Snow;
using Grand;
using BaseLib;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;

namespace BaseUnit
{
    /// <summary>
    /// 一类筏板
    /// </summary>
    public class Equilateral_B : Entity
    {
        /// <summary>
        /// The count lives in the low 12 bits of m_SL (0–4095). The setter keeps the top four bits,
        /// which hold the mFen mode, so setting 5 on 0x2001 gives 0x2005. The layout does not
        /// depend on the count, so mData is not rebuilt here.
        /// </summary>
        [DisplayName("构件数量"), Category("设置")]
        public int SL
        {
            get
            {
                return m_SL & 0xfff;
            }
            set
            {
                m_SL = (ushort)((m_SL & 0xf000) | (value & 0xfff));
            }
        }
        /// <summary>
        /// isCore selects the branch BuJing uses for main-bar positions: outward from the lower
        /// centre-point line in both directions, or stepping up from the cover line. The setter
        /// rebuilds mData so the next Draw shows the new layout.
        /// </summary>
        [DisplayName("布筋方式"), Category("设置")]
        public 布置方式 mCore
        {
            get
            {
                if (!isCore) return 布置方式.从边往内;
                return 布置方式.从桩心往两边;
            }
            set
            {
                isCore = value == 布置方式.从桩心往两边;
                mData = new M_Data(this);
            }
        }
        /// <summary>
        /// The mode is kept in bits 13–15 of m_SL and is read back by shifting right 13. The setter
        /// keeps only the low 12 count bits, overwrites the rest, and rebuilds mData because M_Data
        /// branches on this mode.
        /// </summary>
        [DisplayName("分布筋"), Category("设置")]
        public Equilateral_C.分布筋方式 mFen
        {
            get
            {
                return (Equilateral_C.分布筋方式)(m_SL >> 13);
            }
            set
            {
                m_SL = (ushort)((m_SL & 0xfff) | ((int)value << 13));
                mData = new M_Data(this);
            }
        }
        /// <summary>
        /// The setter stores SteelEnd.Copy(value) rather than the caller's object. The hook only
        /// feeds WriteSheet, so mData is left as is.
        /// </summary>
        [DisplayName("弯钩"), Category("设置"), Snow.EntityAttribute(Matching = true)]
        [Editor(typeof(WanGouEditorUI), typeof(UITypeEditor))]
        public SteelEnd Lend
        {
            get
            {
                return mLend;
            }
            set
            {
                mLend = SteelEnd.Copy(value);
            }
        }
        /// <summary>
        /// Cover value held in slot 4 of mLength. Draw shows it under edit index 4, and M_Data
        /// subtracts it from the outward offsets to get the inner boundary Points_3.
        /// </summary>
        [Browsable(false)]
        private ushort BF
        {
            get
            {
                return mLength[4];
            }
            set
            {
                mLength[4] = value;
            }
        }
        private string mName = "CT-1";
        /// <summary>
        /// Slot 0 is the offset from the centre points to the three straight edges, and slot 1 is
        /// the vertical rise from the lower pair to the top point. Slot 2 is how far each corner
        /// cut sits beyond its centre point, slot 3 is the spacing of the lower pair, and slot 4 is
        /// the cover. ReceiveInput writes slot i for edit index i from 0 to 4.
        /// </summary>
        private ushort[] mLength = new ushort[] { 500, 1800, 500, 1500, 50 };
        /// <summary>
        /// Set from text through an implicit conversion. M_Data reads its SL as the bar count and
        /// its JJ as the spacing.
        /// </summary>
        private SL_JB_ZJ_JJ mJb = "6C18@150";
        /// <summary>
        /// Null means no distribution bars. M_Data then stops after the main bars, so FenBujin
        /// stays empty and WriteSheet's loop, which reads FBJ.Value, never runs.
        /// </summary>
        private JB_ZJ_JJ? FBJ = "C10@200";
        /// <summary>
        /// Insertion point. All M_Data geometry is local to it, and Draw translates by it.
        /// </summary>
        private Point2d Point;
        ushort m_SL = 1;
        /// <summary>
        /// The length 10 * 18 matches the 10 * mJb.ZJ fallback that ReadFiele builds for files
        /// saved without a hook record.
        /// </summary>
        SteelEnd mLend = new SteelEnd_1(10 * 18, 90, true, 0);
        bool isCore;

        /// <summary>
        /// Cached derived geometry. ReadFiele sets it to null until Draw or WriteSheet recreates
        /// it.
        /// </summary>
        M_Data mData;

        public Equilateral_B()
        {
            mData = new M_Data(this);
        }
       
        /// <summary>
        /// A group of bar segments that shares one schedule row. Sym means each segment also stands
        /// for its mirror across x = 0: DrawLines draws the mirror and WriteSheet doubles a count.
        /// Name becomes the row remark.
        /// </summary>
        class GangJin
        {
            public Grand.SegmentLine2d[] Jins;
            public bool Sym;
            public string Name = "";
            public GangJin() { }
            public GangJin(int t, bool sym, string name)
            {
                Jins = new SegmentLine2d[t];
                Sym = sym;
                Name = name;
            }
            public Grand.SegmentLine2d this[int i]
            {
                set
                {
                    Jins[i] = value;
                }
                get
                {
                    return Jins[i];
                }
            }
            public Grand.SegmentLine2d Last
            {
                get
                {
                    return Jins.Last();
                }
            }
            public int Length
            {
                get
                {
                    return Jins.Length;
                }
            }
        }

        void DrawLines(Snow.Geometry g, GangJin ls)
        {
            // A null group, left when M_Data returned early, draws nothing.
            if (ls == null) return;
            for (int i = 0; i < ls.Length; i++)
            {
                var a = ls[i].StartPoint;
                var b = ls[i].EndPoint;
                g.DrawLine(a, b, 10, 10);
                if (ls.Sym)
                {
                    // Mirrors by negating X, which matches the outline because every M_Data point
                    // is built symmetric about the local Y axis.
                    g.DrawLine(new Point2d(-a.X, a.Y), new Point2d(-b.X, b.Y), 10, 10);
                }
            }
        }
        public override void Draw(Geometry g)
        {
            // mData is null right after ReadFiele, so it is recreated before use. The drawing
            // happens between PushMatrix and PopMatrix so the translation to Point stays local to
            // this entity.
            if (mData == null)
            {
                mData = new M_Data(this);
            }
            g.PushMatrix();
            g.Translated(Point.To3d());
            g.DrawPolyline(mData.Points_2, true);

            // The circle radius is a quarter of the top edge width, Points_2[3].X − Points_2[4].X.
            var z = (mData.Points_2[3].X - mData.Points_2[4].X) / 4;
            g.DrawCircle(mData.Points_1[0].To3d(), z);
            g.DrawCircle(mData.Points_1[1].To3d(), z);
            g.DrawCircle(mData.Points_1[2].To3d(), z);

            // Each EditText(n) tags the following dimension or string with edit index n, which
            // comes back as the data argument of ReceiveInput.
            g.EditText(0);
            // 1.57079632679 is π/2, so the first three dimensions are vertical. They measure the
            // bottom edge to the lower centres (slot 0), the lower to the top centre (slot 1), and
            // the top centre to the top edge (slot 2). The fourth, at angle 0, measures the lower
            // pair's spacing (slot 3).
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_2[2].X, mData.Points_2[1].Y), new Point2d(mData.Points_2[2].X, mData.Points_1[1].Y), new Point2d(mData.Points_2[2].X + 600, mData.Points_2[1].Y), "", 1.57079632679);
            g.EditText(1);
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_2[2].X, mData.Points_1[1].Y), new Point2d(mData.Points_2[2].X, mData.Points_1[2].Y), new Point2d(mData.Points_2[2].X + 600, mData.Points_2[1].Y), "", 1.57079632679);
            g.EditText(2);
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_2[2].X, mData.Points_1[2].Y), new Point2d(mData.Points_2[2].X, mData.Points_2[3].Y), new Point2d(mData.Points_2[2].X + 600, mData.Points_2[1].Y), "", 1.57079632679);
            g.EditText(3);
            Geometry.DrawRotatedDim(g, "", new Point2d(mData.Points_1[0].X, mData.Points_2[0].Y), new Point2d(mData.Points_1[1].X, mData.Points_2[0].Y), new Point2d(mData.Points_1[0].X, mData.Points_2[0].Y - 400), "", 0);
            // Main bars are drawn in red and distribution groups in fuchsia; the colour then goes
            // back to the entity's Color for the labels.
            g.SetColor(Color.Red);

            DrawLines(g, mData.Jins_1);
            DrawLines(g, mData.Jins_2);
            g.SetColor(Color.Fuchsia);
            for (int i = 0; i < mData.FenBujin.Count; i++)
            {
                DrawLines(g, mData.FenBujin[i]);
            }
            g.SetColor(Color);
            g.SetColor(Color);
            // Label indices: 6 is the name, 7 the main-bar spec, 4 the cover, 8 the distribution
            // spec (shown as 无 when FBJ is null) and 5 the count.
            g.EditText(6);
            g.DrawString(mName, new Point3d(0, -800, 0), 300, 0, 0.7, 1);
            g.DrawString("主筋：", new Point3d(-800, -1100, 0), 200, 0, 0.7, 2);
            g.EditText(7);
            g.DrawString(mJb.ToString(), new Point3d(-800, -1100, 0), 200, 0, 0.7, 0);
            g.DrawString("保护层：", new Point3d(800, -1100, 0), 200, 0, 0.7, 2);
            g.EditText(4);
            g.DrawString(BF.ToString(), new Point3d(800, -1100, 0), 200, 0, 0.7, 0);
            g.DrawString("分布筋：", new Point3d(-800, -1400, 0), 200, 0, 0.7, 2);
            var str = FBJ == null ? "无" : FBJ.Value.ToString();
            g.EditText(8);
            g.DrawString(str, new Point3d(-800, -1400, 0), 200, 0, 0.7, 0);
            g.DrawString("构件数量：", new Point3d(800, -1400, 0), 200, 0, 0.7, 2);
            g.EditText(5);
            g.DrawString(SL.ToString(), new Point3d(800, -1400, 0), 200, 0, 0.7, 0);
            g.PopMatrix();
        }
        public override bool ReceiveInput(string txt, object data)
        {
            // data must be a boxed int edit index as set by Draw. A false return rejects the text
            // and leaves every field unchanged.
            int i = (int)data;
            if (i <6)
            {
                // The parsed number is made positive and truncated to int, so "-350" is taken as
                // 350.
                int v = (int)Math.Abs(Text.Val(txt));
                if (i < 4)
                {
                    // Slots 0–3 accept only 100..9000, so 50 or 9500 is rejected. The cover (index
                    // 4) is only capped at 100, so 0 is accepted.
                    if (v < 100 || v > 9000) return false;
                }
                if (i == 4 && v > 100) v = 100;
                // The count goes through the SL setter, which keeps only 12 bits: 5000 is stored
                // as 5000 & 0xfff = 904.
                if (i == 5) { SL = (ushort)v; }
                else
                    mLength[i] = (ushort)v;
            }
            else if (i == 6)//名称
            {
                txt = txt.Trim();
                if (txt == "") return false;
                mName = txt;
            }
            else if (i == 7)
            {
                var p = BaseLib.SL_JB_ZJ_JJ.Create(ref txt);
                // Rejects text that does not parse and any spec with a zero count or spacing. The
                // count is capped at 20 and the spacing at ConstParam.MaxJJ.
                if (p == null || p.Value.SL == 0 || p.Value.JJ == 0) return false;
                var k = p.Value;
                if (k.SL > 20) k.SL = 20;
                if (k.JJ > ConstParam.MaxJJ) k.JJ = ConstParam.MaxJJ;
                mJb = k;
            }
            else if (i == 8)
            {
                var p = BaseLib.JB_ZJ_JJ.Extract(ref txt);
                // Text for which Extract yields null clears FBJ instead of being rejected, which
                // removes the distribution bars. A zero spacing is rejected, and larger spacings
                // are capped at ConstParam.MaxJJ_2.
                if (p == null)
                {
                    FBJ = null;
                }
                else
                {
                    var k = p.Value;
                    if (k.JJ == 0) return false;
                    if (k.JJ > ConstParam.MaxJJ_2) k.JJ = ConstParam.MaxJJ_2;
                    FBJ = k;
                }
            }
            // Every accepted edit rebuilds the geometry, name changes included.
            mData = new M_Data(this);
            return true;
        }
        public override void Transform(Matrax3d m)
        {
            // Only the insertion point is transformed. M_Data geometry keeps its fixed local
            // orientation, so a rotation moves the entity without turning it.
            Point = Point.Transform(m);
        }

        public override void WriteFiele(SnowFile f)
        {
            // After the base data the version-2 layout is: version byte, Point, UTF-8 name, five
            // mLength values, main spec, packed m_SL, isCore, a presence byte plus FBJ, then a
            // presence byte plus the hook. ReadFiele reads the same order.
            base.WriteFiele(f);
            //version2
            f.WriteByte(2);
            f.WritePoint2d(Point);
            f.WriteText(mName, Encoding.UTF8);
            for (int i = 0; i < 5; i++)
            {
                f.WriteUInt16(mLength[i]);
            }
            mJb.Write(f);
            f.WriteUInt16(m_SL);
            f.WriteBool(isCore);
            if (FBJ == null)
            {
                f.WriteByte(0);
            }
            else
            {
                f.WriteByte(1);
                FBJ.Value.Write(f);
            }
            if (mLend == null)
            {
                f.WriteByte(0);
            }
            else
            {
                f.WriteByte(1);
                mLend.WriteFiele(f);
            }

        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            int v = f.ReadByte();
            Point = f.ReadPoint2d();
            // Versions below 2 stored the name with ReadText's default encoding.
            mName = v < 2 ? f.ReadText() : f.ReadText(Encoding.UTF8);
            for (int i = 0; i < 5; i++)
            {
                mLength[i] = f.ReadUInt16();
            }
            mJb = BaseLib.SL_JB_ZJ_JJ.Read(f);
            // One word restores both the count and the distribution mode.
            m_SL = f.ReadUInt16();
            isCore = f.ReadBool();
            int nvalue = f.ReadByte();
            if (nvalue != 0)
            {
                FBJ = BaseLib.JB_ZJ_JJ.Read(f);
            }
            else
            {
                FBJ = null;
            }
            // Version-0 files carry no hook record, so a 90° hook of length 10 × ZJ is built
            // instead. From version 1 on, a zero presence byte skips the hook read.
            if (v > 0)
            {
                nvalue = f.ReadByte();
                if (nvalue != 0)
                {
                    mLend = SteelEnd.InFiele(f);
                }
            }
            else
                mLend = new SteelEnd_1((int)(10 * mJb.ZJ), 90, true, 0);
            // Clears the cache so the next Draw or WriteSheet rebuilds it from the loaded fields.
            mData = null;
        }

        public List<object> WriteSheet()
        {
            // Rebuilds mData if needed, then writes one row per main bar and one per distribution
            // group through BookOutputF's Start/End pairs.
            if (mData == null)
            {
                mData = new M_Data(this);
            }
            var outPut = new BookOutputF();
            // The name gets the member count appended when it is above 1, e.g. "CT-1<3>".
            outPut.Name = mName + (SL > 1 ? ("<" + SL + ">") : "");
            // With no hook, the hook number is 0 and both length strings are empty.
            int have = (mLend == null) ? 0 : mLend.GetNumber();
            string lenStr_L = (mLend == null) ? "" : mLend.GetLens(false),
                lenStr_R = (mLend == null) ? "" : mLend.GetLens(true);
            #region 钢筋
            if (mData.Jins_1 != null)
            {
                for (int i = 0; i < mData.Jins_1.Length; i++)
                {
                    outPut.Start();
                    outPut.SetLwg(have, lenStr_L);
                    outPut.SetRwg(have, lenStr_R);
                    // An X bar's length is its horizontal span rounded to the nearest 10 with
                    // Math.Round's default even rounding: 2345 → 234.5 → 234 → 2340. SL is 1 bar
                    // per row, and JSL carries the member count.
                    outPut.AddLength((int)(Math.Round((mData.Jins_1[i].EndPoint.X - mData.Jins_1[i].StartPoint.X) / 10)) * 10, 0);
                    outPut.SetJBZJ((int)mJb.JB.ToByte(), mJb.ZJ);
                    outPut.SL = 1;
                    outPut.JSL = SL;
                    outPut.BeiZhu = "底侧" + (i + 1) + " @" + mJb.JJ;
                    outPut.End();
                }
            }
            if (mData.Jins_2 != null)
            {
                for (int i = 0; i < mData.Jins_2.Length; i++)
                {
                    outPut.Start();
                    outPut.SetLwg(have, lenStr_L);
                    outPut.SetRwg(have, lenStr_R);
                    // Slanted bars are measured by their full segment length. SL is 2 because each
                    // Jins_2 segment has a mirrored twin.
                    outPut.AddLength((int)(Math.Round((mData.Jins_2[i].EndPoint - mData.Jins_2[i].StartPoint).Length() / 10)) * 10, 0);
                    outPut.SetJBZJ((int)mJb.JB.ToByte(), mJb.ZJ);
                    outPut.SL = 2;
                    outPut.JSL = SL;
                    outPut.BeiZhu = "腰侧" + (i + 1) + " @" + mJb.JJ;
                    outPut.End();
                }
            }
            if (mData.FenBujin.Count > 0)
            {
                foreach (var item in mData.FenBujin)
                {
                    // l1 and l2 are the first and last bar lengths in the group, truncated to int,
                    // and are equal when the group has one bar.
                    var t1 = item[0];
                    int l1 = (int)t1.Length();

                    int l2 = (item.Length == 1 ? l1 : (int)item.Last.Length());
                    outPut.Start();
                    outPut.SetJBZJ(FBJ.Value.JB, FBJ.Value.ZJ);
                    outPut.BeiZhu = item.Name + " @" + FBJ.Value.JJ;
                    int slm = SL, sln = item.Length;
                    // For a symmetric group with equal lengths the mirror bars join the same row,
                    // doubling the bar count. With varying lengths the mirror set repeats the same
                    // range, so the member multiplier doubles instead. Example: 4 bars all 1500
                    // long with SL = 2 give bar count 8 and JSL 2.
                    if (item.Sym)
                    {
                        if (l1 == l2) sln *= 2;
                        else slm *= 2;
                    }

                    outPut.JSL = slm;
                    outPut.SL = sln;
                    // Outputs either a single length or a range l1..l2, each rounded to 10; for
                    // example 1234 and 2876 become 1230 and 2880.
                    if (l1 == l2)
                    {
                        outPut.AddLength((int)(Math.Round(l1 / 10.0)) * 10, 0);
                    }
                    else
                    {
                        l1 = (int)(Math.Round(l1 / 10.0)) * 10;
                        l2 = (int)(Math.Round(l2 / 10.0)) * 10;
                        outPut.AddLength(l1, l2);
                    }

                    outPut.End();
                }
            }
            #endregion
            return outPut.ToList();
        }
 
        public enum 布置方式
        {
            /// <summary>
            /// Values 0 and 1 correspond to isCore false and true in mCore.
            /// </summary>
            从边往内 = 0,
            从桩心往两边 = 1
        }
        /// <summary>
        /// 绘制筏板
        /// </summary>
        public static void __DrawEquilateral_B(Editor e)
        {
            // Builds an entity with default fields and shows it through a PlaceEntityJig while the
            // point is picked. It is added only when the prompt returns OK, so cancelling adds
            // nothing.
            Equilateral_B l_2 = new Equilateral_B();
            PromptPointResult ppr = e.GetPoint("指插入点", new PlaceEntityJig(l_2));
            if (ppr.Status != PromptStatus.OK) return;
            l_2.Point = ppr.Value.To2d();
            e.StartRecord();
            e.AddEntity(l_2, true);
            e.EndRecord();
        }
        #region Data_set
        /// <summary>
        /// Derives all geometry from the owner in one constructor pass: centre points Points_1,
        /// outline Points_2, horizontal bars Jins_1, mirrored slanted bars Jins_2 and the FenBujin
        /// groups. The constructor returns early at several points, leaving later members null or
        /// empty, which the callers check.
        /// </summary>
        class M_Data
        {
            public GangJin Jins_1, Jins_2;
            public Grand.Point2d[] Points_1 = new Point2d[3], Points_2 = new Point2d[6];
            public List<GangJin> FenBujin = new List<GangJin>();
            public M_Data(Equilateral_B e)
            {
                #region 吃吃啊
                var lens = e.mLength;
                var _JB = e.mJb;

                int sl = (int)_JB.SL;
                int mJJ = (int)_JB.JJ;
                // With the defaults the lower points sit at (±750, 500) and the top point at (0,
                // 2300). pillarCore is at (0, 500 + 1800/3) = (0, 1100), the centroid of those
                // three points.
                var dis = lens[3] * 0.5;//3桩间距
                Points_1[0] = new Grand.Point2d(-dis, lens[0]);//桩心
                Points_1[1] = new Grand.Point2d(dis, lens[0]);
                Points_1[2] = new Grand.Point2d(0, Points_1[0].Y + lens[1]);
                var pillarCore = new Grand.Point2d(0, Points_1[0].Y + lens[1] / 3.0);//桩心分布筋
                #endregion
                #region 方向集合[0]=x  ,[1]=斜1 ,[2]=斜2
                // vtPs[0] is horizontal, vtPs[1] is the unit direction from the top point to the
                // lower-right point (the right edge), and vtPs[2] mirrors it across the Y axis for
                // the left edge.
                Grand.Vector2d[] vtPs = new Grand.Vector2d[3];
                vtPs[0] = new Vector2d(1, 0);
                ref var vtX = ref vtPs[1];
                vtX = (this.Points_1[1] - this.Points_1[2]).Normal();
                vtPs[2] = new Vector2d(-vtX.X, vtX.Y);
                #endregion
                #region 边界线和保护层边界线与相应坐标
                double __Hu;
                __Hu = lens[0];
                var __lDir_1 = new Vector2d(0, -1);
                // __rt90_1 is the right edge's normal and __rt90_2 its mirror. Each provisional
                // outline point is a centre point offset by lens[0] along its edge's normal, or
                // straight down for the bottom edge.
                var __rt90_1 = vtPs[1].Rotate90();
                var __rt90_2 = new Vector2d(-__rt90_1.X, __rt90_1.Y);
                Points_2 = new Point2d[6]
                {
                    this.Points_1[0]+__lDir_1*__Hu,
                    this.Points_1[1]+__lDir_1*__Hu,
                    this.Points_1[1]+__rt90_1*__Hu,
                    this.Points_1[2]+__rt90_1*__Hu,
                    this.Points_1[2]+__rt90_2*__Hu,
                    this.Points_1[0]+__rt90_2*__Hu
                };
                // The same construction with lens[0] − lens[4] (500 − 50 = 450 by default) gives
                // the inner cover boundary Points_3.
                __Hu = lens[0] - lens[4];
                var Points_3 = new Point2d[6] {
                    this.Points_1[0]+__lDir_1*__Hu,
                    this.Points_1[1]+__lDir_1*__Hu,
                    this.Points_1[1]+__rt90_1*__Hu,
                    this.Points_1[2]+__rt90_1*__Hu,
                    this.Points_1[2]+__rt90_2*__Hu,
                    this.Points_1[0]+__rt90_2*__Hu
                };
                //扩边线方向
                Grand.Vector2d[] vt1 = new Grand.Vector2d[]
                {
                    (this.Points_1[0]-pillarCore).Normal(),
                    (this.Points_1[1]-pillarCore).Normal(),
                    new Vector2d(0,1)
                };
                //扩边线
                double ext = lens[2];
                // Corner cuts: each centre point is pushed away from pillarCore by lens[2], with
                // the top point pushed straight up. The cut line through that point runs
                // perpendicular to the push (exP1Vt).
                Point2d[] exLines = new Point2d[]
                {
                    this.Points_1[0]+vt1[0]*ext,
                    this.Points_1[1]+vt1[1]*ext,
                    this.Points_1[2]+vt1[2]*ext
                };
                // Inner cut points use lens[2] − lens[4], so the cover also applies across the
                // corner cuts.
                ext = lens[2] - lens[4];
                var exLines2 = new Point2d[]
                {
                    this.Points_1[0]+vt1[0]*ext,
                    this.Points_1[1]+vt1[1]*ext,
                    this.Points_1[2]+vt1[2]*ext
                };
                //垂直方向
                Vector2d[] exP1Vt = new Vector2d[] { vt1[0].Rotate90(), vt1[1].Rotate90(), vt1[2].Rotate90() };
                //边界线与边界线相交为所求点
                int[] exx = new int[] { 0, 1, 1, 2, 2, 0 };
                // Edge i/2 (bottom, right, left) is clipped by the cut of the corner it meets, as
                // paired by exx. The resulting order is bottom-left, bottom-right, right-lower,
                // top-right, top-left, left-lower, which Draw and later steps index by number.
                for (int i = 0; i < 6; i++)
                {
                    int ex = i / 2;
                    this.Points_2[i] = new Grand.Line2d(vtPs[ex], this.Points_2[i]).IntersectPoint(new Grand.Line2d(exP1Vt[exx[i]], exLines[exx[i]]));
                    Points_3[i] = new Grand.Line2d(vtPs[ex], Points_3[i]).IntersectPoint(new Grand.Line2d(exP1Vt[exx[i]], exLines2[exx[i]]));
                }
                #endregion
                #region 筏板筋Jins_1 X向
                //考虑左右保护层
                var lsx1 = BuJing(lens, sl, mJJ, Points_3[0].Y, e.isCore);
                // With no positions, Jins_1 and Jins_2 stay null and FenBujin stays empty.
                if (lsx1.Count == 0) return;
                //左右x点坐标
                double sx0 = 0;
                this.Jins_1 = new GangJin(lsx1.Count, false, "");
                var yx_p2_c = Points_3[2].Y;
                for (int i = 0; i < lsx1.Count; i++)
                {
                    sx0 = lsx1[i];
                    var sxl = new Grand.Point2d(Points_3[0].X, sx0);
                    var sxr = new Grand.Point2d(Points_3[1].X, sx0);
                    //判断是钢筋位于斜线还是直线
                    if (sx0 <= yx_p2_c)
                    {

                        // At or below Points_3[2].Y a bar ends on the two lower corner cuts; above
                        // that it ends on the slanted inner edges.
                        sxl = new Grand.Line2d(vtPs[0], sxl).IntersectPoint(new Grand.Line2d(exP1Vt[0], exLines2[0]));
                        sxr = new Grand.Line2d(vtPs[0], sxr).IntersectPoint(new Grand.Line2d(exP1Vt[1], exLines2[1]));
                    }
                    else
                    {
                        sxl = new Grand.Line2d(vtPs[0], sxl).IntersectPoint(new Grand.Line2d(vtPs[2], Points_3[5]));
                        sxr = new Grand.Line2d(vtPs[0], sxr).IntersectPoint(new Grand.Line2d(vtPs[1], Points_3[2]));
                    }
                    this.Jins_1[i] = new SegmentLine2d(sxl, sxr);
                }
                #endregion
                #region 筏板筋Jins_2 Y向
                // Slanted bars run along vtPs[1]. Each lsx1 value is reused as an offset along
                // xt900 (the R() of the right edge normal) from Points_2[2]. rightOF and ext_c11_1
                // are the projected offsets at which the bar's ends move from the lower-right cut
                // to the bottom edge, and from the top cut to the left inner edge.
                var xt900 = __rt90_1.R();
                var rightOF = xt900 * (Points_3[1] - this.Points_2[2]);
                var ext_c11_1 = xt900 * (Points_3[4] - this.Points_2[3]);
                var v_1 = exP1Vt[1];
                var v_2 = vtPs[0];
                var v_4 = exP1Vt[2];
                var v_5 = vtPs[2];
                this.Jins_2 = new GangJin(lsx1.Count, true, "");
                sx0 = 0;
                for (int i = 0; i < lsx1.Count; i++)
                {
                    sx0 = lsx1[i];
                    var __P = this.Points_2[2] + xt900 * sx0;
                    Grand.Point2d lt, rt;
                    if (sx0 <= rightOF)
                    {
                        //判断是否在斜线
                        lt = new Grand.Line2d(vtPs[1], __P).IntersectPoint(new Grand.Line2d(v_1, exLines2[1]));
                    }
                    else
                    {
                        lt = new Grand.Line2d(vtPs[1], __P).IntersectPoint(new Grand.Line2d(v_2, Points_3[1]));
                    }
                    if (sx0 <= ext_c11_1)
                    {

                        rt = new Grand.Line2d(vtPs[1], __P).IntersectPoint(new Grand.Line2d(v_4, exLines2[2]));
                    }
                    else
                    {
                        rt = new Grand.Line2d(vtPs[1], __P).IntersectPoint(new Grand.Line2d(v_5, Points_3[4]));
                    }
                    this.Jins_2[i] = new SegmentLine2d(lt, rt);
                }
                // Without a distribution spec the build ends here with FenBujin empty.
                if (e.FBJ == null) return;
                #endregion
                if (this.Jins_1 == null || (this.Jins_1.Length < 2 && this.Jins_2 == null || this.Jins_2.Length < 2)) return;
                int jj = (int)e.FBJ.Value.JJ;
                //X方向
                if (e.mFen == Equilateral_C.分布筋方式.轴向)
                {
                    // For the 轴向 mode, toP is where the last X bar meets the last slanted bar.
                    // Twice its X is the width to fill with vertical bars.
                    var toP = this.Jins_1.Last.IntersectPoint(this.Jins_2.Last);
                    if (toP == null) return;
                    double xl = toP[0].X * 2;
                    // Rounds the way Fen_SL does, giving v11 intervals and v11 + 1 bars centred on
                    // Jins_1[0]'s midpoint. With a width of 1000 and jj 200 that is 5 intervals:
                    // the start is mid − 100 − 400 and the end is mid + 500.
                    double assL = xl / jj;
                    double subss = Math.Truncate(assL);
                    assL -= subss;
                    if (assL > 0.3) subss += 1;
                    int v11 = (int)subss;
                    if (v11 < 0) return;
                    double v = this.Jins_1[0].MidPoint.X;
                    // The vertical bars reach 25 beyond the first and last X bars.
                    double v12 = this.Jins_1[0].StartPoint.Y - 25, v13 = this.Jins_1.Last.StartPoint.Y + 25;
                    if (v11 % 2 > 0)
                    {
                        v -= jj * 0.5;
                    }
                    v -= jj * (v11 / 2);
                    var outJins = new GangJin(v11 + 1, false, "分布筋1");
                    this.FenBujin.Add(outJins);
                    outJins[0] = new SegmentLine2d(new Point2d(v, v12), new Point2d(v, v13));
                    for (int i = 0; i < v11; i++)
                    {
                        v += jj;
                        outJins[i + 1] = new SegmentLine2d(new Point2d(v, v12), new Point2d(v, v13));
                    }
                    var jj2Left = this.Jins_2.Last.StartPoint;
                    var jj2Right = this.Jins_2.Last.EndPoint;
                    var dd = new SegmentLine2d(new Point2d(-jj2Left.X, jj2Left.Y), new Point2d(-jj2Right.X, jj2Right.Y));
                    // tp2 is where the last slanted bar meets its own mirror. The distance from
                    // toP to tp2, divided by jj, gives the count of bars along the edge. When that
                    // count is rounded up, half the shortfall (1 − fraction) × jj moves toP back
                    // so the set stays centred.
                    var tp2 = this.Jins_2.Last.IntersectPoint(dd);
                    if (tp2 == null) return;
                    var vt_sp = toP[0] - tp2[0];
                    xl = vt_sp.Length();
                    assL = xl / jj;
                    subss = Math.Truncate(assL);
                    assL -= subss;
                    if (assL > 0.3) { subss += 1;assL = 1-assL; }
                    v11 = (int)subss;
                    if (v11 < 0) return;
                    var vtt = this.Jins_2[0].EndPoint-jj2Left;
                    // lc is the projection of the first slanted bar's end relative to the last
                    // bar's start onto xt900, less 25. Each bar in this group spans from 25 to lc
                    // along xt900.
                    double lc = xt900 * vtt - 25;
                    var pt1 = vtPs[1].R();
                    toP[0] -= pt1 * (assL * jj * 0.5);
                    jj2Left = toP[0] + xt900 * 25;
                    jj2Right = toP[0] + xt900 * lc;
                    var jj2_2 = new GangJin(v11 + 1, true, "分布筋1");
                    this.FenBujin.Add(jj2_2);
                    jj2_2[0] = new SegmentLine2d(jj2Left, jj2Right);
                    for (int i = 0; i < v11; i++)
                    {
                        jj2Left += pt1 * jj;
                        jj2Right += pt1 * jj;
                        jj2_2[i + 1] = new SegmentLine2d(jj2Left, jj2Right);
                    }
                }
                else
                {
                    // In the other modes, outer X bars start 30 above the inner bottom and fill
                    // the gap below the first main X bar, clipped by the lower corner cuts.
                    var _y1_ = Points_3[0].Y + 30;
                    var _y2_ = this.Jins_1[0].Y1;
                    sl = Fen_SL(_y2_ - _y1_, jj);
                    if (sl > 0)
                    {
                        var out1 = new GangJin(sl, false, "X向分布筋外侧");
                        this.FenBujin.Add(out1);
                        for (int i = 0; i < sl; i++)
                        {
                            //点坐标
                            var p1 = new Point2d(Points_3[0].X, _y1_);
                            var p1_1 = new Grand.Line2d(vtPs[0], p1).IntersectPoint(new Grand.Line2d(exP1Vt[0], exLines2[0]));
                            var p1_2 = new Grand.Line2d(vtPs[0], p1).IntersectPoint(new Grand.Line2d(exP1Vt[1], exLines2[1]));
                            out1[i] = new SegmentLine2d(p1_1, p1_2);
                            _y1_ += jj;
                        }
                    }
                    //已知下端
                    _y1_ = this.Jins_1.Last.Y1 + jj;
                    _y2_ = this.Jins_2.Last.Y2;
                    sl = Fen_SL(_y2_ - _y1_, jj);
                    if (sl > 0)
                    {
                        var out2 = new GangJin(sl, false, "X向分布筋内侧");
                        this.FenBujin.Add(out2);
                        for (int i = 0; i < sl; i++)
                        {
                            //点坐标
                            var p1 = new Point2d(Points_3[0].X, _y1_);
                            var p1_1 = new Grand.Line2d(vtPs[0], p1).IntersectPoint(new Grand.Line2d(v_5, Points_3[5]));
                            var p1_2 = new Grand.Line2d(vtPs[0], p1).IntersectPoint(new Grand.Line2d(vtPs[1], Points_3[2]));
                            out2[i] = new SegmentLine2d(p1_1, p1_2);
                            _y1_ += jj;
                        }
                    }
                    //Y方向三向
                    if (e.mFen == Equilateral_C.分布筋方式.三向满布)
                    {
                        // For 三向满布, groups parallel to the right edge step along fahx, the negated
                        // edge normal. The outer group starts 30 inside the edge and runs toward
                        // the first slanted main bar; the inner group starts one spacing past the
                        // last one and runs toward Points_3[0]. Both groups are mirrored.
                        var fahx = -vtPs[1].Rotate90();
                        double xa1 = 30;
                        double a1 = (fahx * (this.Jins_2[0].StartPoint - Points_3[2]));
                        sl = Fen_SL(a1 - xa1, jj);
                        if (sl > 0)
                        {
                            var ar1 = new GangJin(sl, true, "Y向分布筋外侧");
                            this.FenBujin.Add(ar1);
                            for (int i = 0; i < sl; i++)
                            {
                                var p1 = Points_3[2] + fahx * xa1;
                                var p1_1 = new Grand.Line2d(vtPs[1], p1).IntersectPoint(new Grand.Line2d(v_1, Points_3[2]));
                                var p1_2 = new Grand.Line2d(vtPs[1], p1).IntersectPoint(new Grand.Line2d(exP1Vt[2], Points_3[3]));
                                ar1[i] = new SegmentLine2d(p1_1, p1_2);
                                xa1 += jj;
                            }
                        }
                        xa1 = jj;
                        a1 = (fahx * (Points_3[0] - this.Jins_2.Last.StartPoint));
                        sl = Fen_SL(a1 - xa1, jj);
                        if (sl > 0)
                        {
                            var ar1 = new GangJin(sl, true, "Y向分布筋内侧");
                            this.FenBujin.Add(ar1);
                            for (int i = 0; i < sl; i++)
                            {
                                var p1 = this.Jins_2.Last.StartPoint + fahx * xa1;
                                var p1_1 = new Grand.Line2d(vtPs[1], p1).IntersectPoint(new Grand.Line2d(v_2, Points_3[0]));
                                var p1_2 = new Grand.Line2d(vtPs[1], p1).IntersectPoint(new Grand.Line2d(v_5, Points_3[4]));
                                ar1[i] = new SegmentLine2d(p1_1, p1_2);
                                xa1 += jj;
                            }
                        }
                    }
                    else if (e.mFen == Equilateral_C.分布筋方式.双向满布)
                    {
                        // For 双向满布, vertical bars sit at x = jj/2, jj/2 + jj, … up to 50 short of
                        // Points_3[2].X, and are mirrored across x = 0. With jj 200 they fall at
                        // 100, 300, 500 and so on.
                        double y = jj / 2;
                        var vth = Points_3[2].X - 50;
                        sl = Fen_SL(vth - y, jj);
                        if (sl > 0)
                        {
                            var ar1 = new GangJin(sl, true, "Y向分布筋1");
                            // i indexes the current group, idx is the region (0, 1, 2), and len is
                            // the count still unplaced.
                            int i = 0; int idx = 0; int len = sl;
                            for (int rs = 0; rs < sl; rs++)
                            {
                                var ar1p = new Point2d(y, 0);
                                if (idx == 0)
                                {
                                    // When x passes the top cut's end (Points_3[3].X) and later
                                    // the bottom edge's end (Points_3[1].X), the clipping lines
                                    // change. The current group is trimmed to the bars written,
                                    // stored, and replaced by a new group sized to the remainder.
                                    if (y > Points_3[3].X)
                                    {
                                        if (i > 0)
                                        {
                                            Array.Resize(ref ar1.Jins, i);
                                          
                                            this.FenBujin.Add(ar1);
                                            len -= i;
                                            ar1 = new GangJin(len, true, "Y向分布筋2");
                                            i = 0;
                                        }
                                        idx = 1;
                                    }
                                }
                                else if (idx == 1)
                                    if (y > Points_3[1].X)
                                    {
                                        if (i > 0)
                                        {
                                            Array.Resize(ref ar1.Jins, i);
                                           
                                            this.FenBujin.Add(ar1);
                                            len -= i;
                                            ar1 = new GangJin(len, true, "Y向分布筋3");
                                            i = 0;
                                        }
                                        idx = 2;
                                    }
                                if (idx == 0)
                                {
                                    // Region 0 spans from the bottom edge to the top cut, region 1
                                    // from the bottom edge to the right inner edge, and region 2
                                    // from the lower-right cut to the right inner edge.
                                    var p1_1 = new Grand.Line2d(Vector2d.YAxis, ar1p).IntersectPoint(new Grand.Line2d(v_2, Points_3[0]));
                                    var p1_2 = new Grand.Line2d(Vector2d.YAxis, ar1p).IntersectPoint(new Grand.Line2d(exP1Vt[2], Points_3[3]));
                                    ar1[i] = new SegmentLine2d(p1_1, p1_2);
                                }
                                else if (idx == 1)
                                {
                                    var p1_1 = new Grand.Line2d(Vector2d.YAxis, ar1p).IntersectPoint(new Grand.Line2d(v_2, Points_3[0]));
                                    var p1_2 = new Grand.Line2d(Vector2d.YAxis, ar1p).IntersectPoint(new Grand.Line2d(vtPs[1], Points_3[2]));
                                    ar1[i] = new SegmentLine2d(p1_1, p1_2);
                                }
                                else
                                {
                                    var p1_1 = new Grand.Line2d(Vector2d.YAxis, ar1p).IntersectPoint(new Grand.Line2d(v_1, Points_3[2]));
                                    var p1_2 = new Grand.Line2d(Vector2d.YAxis, ar1p).IntersectPoint(new Grand.Line2d(vtPs[1], Points_3[2]));
                                    ar1[i] = new SegmentLine2d(p1_1, p1_2);
                                }

                                y += jj;
                                i++;
                            }
                            // The last group is added as is, since its size already equals the
                            // remaining count.
                            if (ar1.Length > 0)
                                this.FenBujin.Add(ar1);
                        }
                    }
                }
            }
            private int Fen_SL(double len, int jj)
            {
                // The count is the whole number of spacings in len, plus one when the remainder is
                // above 0.3. For len 730 and jj 200 that is 3.65 → 4, and for 650 it is 3.25 → 3.
                // A negative len yields 0 or less, which callers skip.
                double assL = len / jj;
                double subss = Math.Truncate(assL);
                assL -= subss;
                if (assL > 0.3) subss += 1;
                return (int)subss;
            }
            private List<double> BuJing(ushort[] mLength, int sl, int mJJ, double bty, bool isCore)
            {
                var list = new List<double>();
                // Centre mode: odd counts put a bar on the lower centre-point line, and even
                // counts start half a spacing below it. Up to sl/2 bars step down, then up to sl/2
                // step up. Example: sl 5, JJ 150, centre y 500, cover 50 gives 200, 350, 500, 650,
                // 800.
                if (isCore)
                {
                    int v10 = sl % 2;
                    int sl2 = sl / 2;
                    double jj_p1 = this.Points_1[0].Y;
                    if (v10 > 0)
                    {
                        list.Add(jj_p1);
                        jj_p1 -= mJJ;
                    }
                    else
                    {
                        jj_p1 -= mJJ * 0.5;
                    }
                    for (int i = 0; i < sl2; i++)
                    {
                        // When the next position drops below the cover line, a bar is placed on
                        // the cover line only if the overshoot is under half a spacing; either way
                        // the downward walk stops.
                        if (jj_p1 < mLength[4])
                        {
                            double ds = (mLength[4] - jj_p1);
                            if (!(ds / mJJ < 0.5)) break;
                            list.Add(mLength[4]);
                            break;
                        }
                        list.Add(jj_p1);
                        jj_p1 -= mJJ;
                    }
                    // Reversing makes the list ascend before the upward positions are appended.
                    list.Reverse();
                    jj_p1 = this.Points_1[0].Y + (v10 > 0 ? mJJ : mJJ * 0.5);
                    for (int i = 0; i < sl2; i++)
                    {
                        // Stops once a position would rise above the top centre point's Y.
                        if (jj_p1 > this.Points_1[2].Y)
                        {
                            break;
                        }
                        list.Add(jj_p1);
                        jj_p1 += mJJ;
                    }
                }
                else
                {
                    // Edge mode starts at bty, the inner bottom line, and steps up, stopping after
                    // sl bars or once the next position would pass the top centre point's Y.
                    double jj_p1 = bty;
                    for (int i = 0; i < sl; i++)
                    {
                        list.Add(jj_p1);
                        jj_p1 += mJJ;
                        if (jj_p1 > this.Points_1[2].Y)
                        {
                            break;
                        }
                    }
                }
                return list;
            }
        }
        #endregion
    }
}
