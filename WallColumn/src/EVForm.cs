/*
 * Shows one column section for rebar editing in two linked views: drawing1 is a plan of the
 * current section with the lower and upper sections beside it, and drawing2 is an elevation where
 * each vertical bar gets its own column of X positions 500 apart. SetValue resets the shared state
 * and calls EVForm_Load, which finds the neighbouring floors and their bars and then lets
 * AddEntity build every entity in both views. The bar lists, the four reference lines and the
 * offset VY are shared by the paint callbacks, the snap finder and the toolbar handlers. Handlers
 * that change bars call LiJinWei_B or LiJinWei_T afterwards, so that lower and upper bars move
 * back into the column of the current bar they join, and then repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bamboo;
using Cherry;

namespace WallColumn
{
    /// <summary>
    /// One instance is reused for each column: SetValue must run before any view or handler is
    /// used, because most members dereference QuaveroT and Floor without checks.
    /// </summary>
    public class EVForm : Form
    {
        /// <summary>
        /// May be null; every use below checks it first.
        /// </summary>
        private FormMain formMain = null;
        /// <summary>
        /// Passed in by the constructor and replaced in button_3d_Click when it is null or has been
        /// disposed.
        /// </summary>
        private Form3D form3D = null;
        public double LH_c 
        { 
            get
            {
                // Returns 0 when the section has no stirrup data.
                if (QuaveroT.GuJinDataS.Count == 0)
                    return 0;
                else
                    return QuaveroT.GuJinDataS[0].LH;
            }
        }
        /// <summary>
        /// Reads the first lower section that FindQuavero_B returns for this section's floor, the
        /// same lookup AddEntity uses to draw the lower outline.
        /// </summary>
        public double LH_b 
        {
            get
            {
                QuaveroT[] ds = Floor.Engineering.FindQuavero_B(QuaveroT.Floor, QuaveroT);
                if (ds != null && ds.Length > 0)
                {
                    if (ds[0].GuJinDataS.Count == 0)
                        return 0;
                    else
                        return ds[0].GuJinDataS[0].LH;
                }
                else
                    return 0;
            }
        }
        /// <summary>
        /// The section being edited, set by SetValue; the plan outline, stirrups, bars and stirrup
        /// data entries all come from it.
        /// </summary>
        public QuaveroT QuaveroT = null;
        /// <summary>
        /// FloorT and FloorB are looked up in EVForm_Load; EndDraw2 takes an upper bar's joint type
        /// from FloorT, while Floor is the current floor passed to SetValue.
        /// </summary>
        public Floor FloorT = null;
        public Floor FloorB = null;
        public Floor Floor = null;
        /// <summary>
        /// T_ArcS and B_ArcS are the plan items of the upper and lower bars, taken from the
        /// engineering lookups and shifted in AddEntity; ArcS holds one item per current bar, built
        /// in AddEntity.
        /// </summary>
        public List<V_ArcT> T_ArcS = new List<V_ArcT>();
        public List<V_ArcB> B_ArcS = new List<V_ArcB>();
        public List<V_Arc> ArcS = new List<V_Arc>();
        /// <summary>
        /// These three lists of elevation bars are filled at the end of AddEntity by reading
        /// drawing2 back, and the lookups by column X in EndDraw2 and GetLianVJIN search them.
        /// </summary>
        public List<V_BarT> T_JinS = new List<V_BarT>();
        public List<V_BarB> B_JinS = new List<V_BarB>();
        public List<V_Bar> JinS = new List<V_Bar>();
        /// <summary>
        /// The vertical offset in drawing1 at which the upper section and its bars are drawn; it
        /// stays 0 when there are no upper bars.
        /// </summary>
        public double VY = 0;
        /// <summary>
        /// PLine1 is built from the section's GetEBGAO and PLine2 from GetSBGAO; PLine3 sits at the
        /// lower floor's base height and PLine4 at the top of the upper floor, and each of these
        /// two stays null unless the matching lower or upper bars exist.
        /// </summary>
        public ParLine PLine1 = null;
        public ParLine PLine2 = null;
        public ParLine PLine3 = null;
        public ParLine PLine4 = null;
        /// <summary>
        /// The setter also stores the trimmed text in the saved settings, so setting it in
        /// EVForm_Load just rewrites the stored value.
        /// </summary>
        public string WangouText
        {
            get
            {
                return textBox_wangou.Text.Trim();
            }
            set
            {
                textBox_wangou.Text = value.Trim();
                WallData.xtSetting.EVForm_wangou = value.Trim();
            }
        }
        /// <summary>
        /// Static, so every instance shares it; it scales the 900 matching threshold by its square,
        /// the Lian1 search radius by itself and the gold marker radius of 15.
        /// </summary>
        public static int xishu = 1;
        
        public Cherry.Color3ub green = Cherry.Color3ub.LimeGreen;
        public Cherry.Color3ub red = Cherry.Color3ub.Chocolate;

        /// <summary>
        /// TonName restricts copying to sections with the same name, TonZiji to bars with the same
        /// JBZJ, and ZiShen to the current section; all three are read only by the copy handler.
        /// </summary>
        bool TonName = false;
        bool TonZiji = false;
        bool ZiShen = false;
        /// <summary>
        /// Visibility flags for the upper, current and lower bars in the elevation, toggled by the
        /// three floor buttons.
        /// </summary>
        bool Visible_T = false;
        bool Visible_C = false;
        bool Visible_B = false;
        /// <summary>
        /// Linked editing flag, loaded from and saved to the settings; when it is false GetLianVJIN
        /// returns null.
        /// </summary>
        bool liandong = false;
        /// <summary>
        /// The same V_Tool1 type is set as both UpTool and Tool on each drawing; the tool buttons
        /// later replace only drawing2's Tool, so the UpTool stays in place. KeyPreview lets the
        /// form see key presses before the focused drawing does.
        /// </summary>
        public EVForm(FormMain formMain1,Form3D form3D1)
        {
            // Must run first, since it creates drawing1, drawing2 and every toolbar item used
            // below.
            InitializeComponent();
            KeyPreview = true;
            form3D = form3D1;
            drawing1.UpTool = new V_Tool1(this);
            drawing1.Tool = new V_Tool1(this);
            drawing2.UpTool = new V_Tool1(this);
            drawing2.Tool = new V_Tool1(this);
            formMain = formMain1;
        }

        /// <summary>
        /// Resets all state of the previous column before the new one is built. The reference lines
        /// must be cleared because the drawing and snap callbacks test them for null.
        /// </summary>
        public void SetValue(QuaveroT dy, Floor h)
        {
            // VJIN.evform is static on VJIN, so bar objects see the form most recently passed to
            // SetValue.
            QuaveroT = dy;
            Floor = h;
            VJIN.evform = this;
            drawing1.Clear();
            drawing2.Clear();
            FloorT = null;
            FloorB = null;
            T_ArcS.Clear();
            B_ArcS.Clear();
            ArcS.Clear();
            T_JinS.Clear();
            B_JinS.Clear();
            JinS.Clear();
            VY = 0;
            PLine1 = null;
            PLine2 = null;
            PLine3 = null;
            PLine4 = null;
            // Runs the full build again for the new section, including the settings restore and
            // the callback wiring.
            EVForm_Load();
        }

        /// <summary>
        /// The neighbour lookups must come before AddEntity, which reads B_ArcS and T_ArcS, and
        /// SetLineX must come after it, because it measures the bar entities AddEntity placed in
        /// drawing2.
        /// </summary>
        private void EVForm_Load()
        {
            WangouText = WallData.xtSetting.EVForm_wangou;
            // The floor toggles show image 0 when their flag is true, so image 1 here matches the
            // initial false values of Visible_T, Visible_C and Visible_B.
            button_topFloor.Image = imageList1.Images[1];
            button_curFloor.Image = imageList1.Images[1];
            button_botFloor.Image = imageList1.Images[1];
            button_zishen.Image = imageList1.Images[1];
            liandong = WallData.xtSetting.liandong;
            button_liandong.Image = imageList1.Images[liandong ? 1 : 0];
            // Snap points in drawing2 come from the ends of the four reference lines, which are
            // tried in the order 1, 2, 3, 4.
            drawing2.FindPointFunc = new   System.Func<Bamboo.Box2D, Bamboo.Point2D, CatchPt>(FindEndCatch);//设置封闭端点捕捉特征点的方法
            // This text is the connection length expression that button_reconnect_Click evaluates.
            comboBox_lianjie.Text = WallData.xtSetting.lianjie;
            FloorT = Floor.Engineering.FindFloor_T(Floor);
            FloorB = Floor.Engineering.FindFloor_B(Floor);
            // These lists replace the ones the fields were created with and may come back null,
            // which later code checks for in some places.
            B_ArcS = Floor.Engineering.FindBar_B(Floor, QuaveroT);
            T_ArcS = Floor.Engineering.FindBar_T(Floor, QuaveroT);
            // StaDraw1 draws the lower bar shading and the gold markers, StaDraw2 the reference
            // lines, and EndDraw2 the joint marks and the dimensions of the selected bar.
            drawing1.StartDraw = StaDraw1;
            drawing2.StartDraw = StaDraw2;
            drawing2.EndDraw = EndDraw2;
            AddEntity();
            SetLineX();
            drawing1.ShowAll();
            drawing2.ShowAll();
        }
        /// <summary>
        /// Builds every entity of both views in one pass: plan outline and size label, lower
        /// outline, stirrups, floor labels, current bars, reference lines, lower bars, upper bars
        /// and outline, and stirrup data entries. B_ArcS and T_ArcS must already hold the lookup
        /// results.
        /// </summary>
        public void AddEntity()
        {
            ColumnBounV COLUMN = new ColumnBounV(QuaveroT.Boxs);
            // BOX is taken before the outline is moved, so dx1 and dy1 are computed from unshifted
            // coordinates.
            Box2D BOX = COLUMN.DBox();
            // Shifts the section so its right edge sits at x = -1500 and its centre sits at the
            // floor's mid-height in millimetres. The same shift is applied to every lower, current
            // and upper item, so they all line up.
            double dx1 = -1500.0 - BOX.X2;
            double dy1 = (Floor.SBGAO + Floor.CENGAO / 2f) * 1000f - (BOX.Y1 + BOX.Y2) / 2.0;
            COLUMN.Move(dx1, dy1, 0);
            // Starts as the section height; it only grows, and VY is later taken as 1.3 times it.
            double gaodu = BOX.Height;
            // Both sides go through ceiling with step 10; for example a width of 455 gives 460, so
            // the label reads like "460X600".
            int KW1 = ceiling(BOX.Width, 10);
            int KN1 = ceiling(BOX.Height, 10);
            string message = KW1 + "X" + KN1;
            // The label sits 15 right of the shifted outline's left edge and 10 above its top.
            DBText textBox11 = new DBText(message, new Point2D(COLUMN.DBox().X1 + 15, COLUMN.DBox().Y2 + 10, 0), 20, 0, 1);
            textBox11.Color = Color3ub.DarkGray;
            drawing1.AddEntity(textBox11);

            //大样图
            QuaveroT[] dys2 = Floor.Engineering.FindQuavero_B(QuaveroT.Floor, QuaveroT);
            if (dys2 != null && dys2.Length > 0)
            {
                Box2D BOX2 = dys2[0].Boxs.DBox();
                int KW2 = ceiling(BOX2.Width, 10);
                int KN2 = ceiling(BOX2.Height, 10);
                ColumnBounV COLUMN2 = new ColumnBounV(dys2[0].Boxs);
                // The difference of the two insertion points keeps the lower section's plan
                // position relative to this one, on top of the shared shift.
                Point2D  oldP2 = (dys2[0].InsertionPoint - QuaveroT.InsertionPoint).Point;
                COLUMN2.Move(dx1 + oldP2.X, dy1 + oldP2.Y, 0);
                COLUMN2.Color = new Color3ub(11, 38, 85);
                COLUMN2.draw = false;
                drawing1.AddEntity(COLUMN2);
                
                // The upper section's vertical offset VY is taken from gaodu, so gaodu grows when
                // the lower section reaches higher than this one.
                if (COLUMN2.DBox().Y2 > COLUMN.DBox().Y2)
                    gaodu += Math.Abs(COLUMN2.DBox().Y2 - COLUMN.DBox().Y2);

                // The size label of the lower section appears only when its rounded size differs
                // from this one's. The text scale grows with a width over 600, with a minimum of
                // 1.
                if (KW1 != KW2 || KN1 != KN2)
                {
                    string message2 = "下段层大样图：";
                    // For example, a widest outline of 900 gives hs2 = 1.5, so the two labels are
                    // 45 and 30 high and are placed 270 and 150 left of the rightmost edge.
                    double hs2 = Math.Max(COLUMN.DBox().Width, COLUMN2.DBox().Width) / 600;
                    if (hs2 < 1) hs2 = 1;
                    DBText textBox12 = new DBText(message2, new Point2D(Math.Max(COLUMN.DBox().X2, COLUMN2.DBox().X2) - 180 * hs2, Math.Max(COLUMN.DBox().Y2, COLUMN2.DBox().Y2) + 10 * hs2, 0), 30 * hs2, 0, 1);
                    textBox12.Color = Color3ub.DimGray;
                    drawing1.AddEntity(textBox12);
                    string message3 = KW2 + "X" + KN2;
                    DBText textBox13 = new DBText(message3, new Point2D(Math.Max(COLUMN.DBox().X2, COLUMN2.DBox().X2) - 100 * hs2, Math.Max(COLUMN.DBox().Y2, COLUMN2.DBox().Y2) + 10 * hs2, 0), 20 * hs2, 0, 1);
                    textBox13.Color = Color3ub.DimGray;
                    drawing1.AddEntity(textBox13);
                }
            }
            drawing1.AddEntity(COLUMN);

            //箍筋
            if (QuaveroT.GuJins == null)
                System.Windows.Forms.MessageBox.Show("错误！箍筋信息为空！");
            for (int i = 0; QuaveroT.GuJins != null && i < QuaveroT.GuJins.Count; i++)
            {
                ColumnGuJinV guan = new ColumnGuJinV(QuaveroT.GuJins[i]);
                guan.Move(dx1, dy1, 0);
                drawing1.AddEntity(guan);
            }

            // X of the first current bar column in the elevation; after the bar loop it holds the
            // next free column.
            double dy = 300;
            #region 绘制参照线
            double hh = Floor.SBGAO * 1000;
            // The floor name moves 200 to the right when there is more than one stirrup data
            // entry.
            int sw = (QuaveroT.GuJinDataS != null && QuaveroT.GuJinDataS.Count >1)? 200 : 0;
            // The angle is a quarter turn, so the floor name is written vertically, centred 200
            // below the middle of the floor.
            DBText tt = new DBText(Floor.Name, new Point2D(-80 + sw, hh + Floor.CENGAO * 1000 / 2 - 200, 0), 180, 1.5707963267948966, 1);
            tt.Color = Color3ub.Silver;
            drawing2.AddEntity(tt);

            // Placed 600 left of the origin and 20 above the top of the floor, with the value
            // rounded to two decimals.
            DBText tt2 = new DBText("层厚：" + Math.Round(Floor.nEY, 2), new Point2D(-600, hh + Floor.CENGAO * 1000 + 20, 0), 100, 0, 1);
            tt2.Color = Color3ub.Gray;
            drawing2.AddEntity(tt2);
            // Each current bar gets a plan item shifted like the outline and an elevation bar
            // built from that same item, which is how the two views stay tied together.
            for (int i = 0; i < QuaveroT.Arcs.Count; i++)
            {
                V_Arc arc = new V_Arc(QuaveroT.Arcs[i],this);
                arc.Move(dx1, dy1, 0);
                drawing1.AddEntity(arc);
                this.ArcS.Add(arc);
                V_Bar jin = new V_Bar(dy, arc);
                drawing2.AddEntity(jin);
                // Each current bar gets its own column in the elevation, 500 apart starting at x =
                // 300.
                dy += 500;
            }
            // Floor height in millimetres.
            double houdu = Floor.CENGAO * 1000;
            hh = Floor.SBGAO * 1000;
            // Both lines start with RX at the next free column, for example 1800 after three bars
            // at 300, 800 and 1300; SetLineX later widens them to fit every bar type.
            this.PLine2 = new ParLine(QuaveroT.GetSBGAO, houdu,houdu);//本层下参线
            this.PLine2.RX = dy;
            hh += houdu;
            this.PLine1 = new ParLine(QuaveroT.GetEBGAO, houdu,0);//本层上参线
            this.PLine1.RX = dy;
            if (B_ArcS != null && B_ArcS.Count > 0)
            {
                #region 本层箍筋
                // The lower plan items get the same shift as the current ones, so the distance
                // tests against ArcS below compare points in one frame.
                for (int i = 0; i < B_ArcS.Count; i++)
                {
                    B_ArcS[i].Move(dx1, dy1, 0);
                }
                #endregion
                #region 底部钢筋
                // When lower bars exist, B on the bottom reference line of this floor is set to 0.
                PLine2.B = 0;
                // This repeats the FindFloor_B lookup stored in FloorB, and its result is used
                // without a null check once lower bars exist.
                Floor fh = Floor.Engineering.FindFloor_B(Floor);
                double houdu2 = fh.CENGAO * 1000;
                hh = fh.SBGAO * 1000;
                DBText tt3 = new DBText(fh.Name, new Point2D(-100, hh + houdu2 / 2 - 200, 0), 180, 1.5707963267948966, 1);
                tt3.Color = Color3ub.DimGray;
                drawing2.AddEntity(tt3);
                // PLine3 is built from the lower floor's base height hh and its height.
                this.PLine3 = new ParLine(hh, houdu2, houdu2);//下层上参线
                this.PLine3.RX = dy;
                // Unmatched lower bars continue after the current bar columns, starting at the
                // same free X.
                double dy2 = dy;
                for (int i = 0; i < B_ArcS.Count; i++)
                {
                    bool jd = false;
                    // A lower bar with a top hook never shares a column and always gets a new one.
                    if (B_ArcS[i].TWG == 0)
                    {
                        for (int j = 0; j < ArcS.Count; j++)
                        {
                            // The & operator on two points is compared against 900 * xishu *
                            // xishu, so a lower-floor bar counts as matching a current bar when
                            // the two lie within this threshold; with xishu 1 the threshold is
                            // 900. The first match stops the search even if it cannot be joined.
                            if ((ArcS[j].BPoint & B_ArcS[i].Point) <= (900 * xishu * xishu))
                            {
                                // A lower bar is placed in the same column as the current bar only
                                // when the current bar has no bottom hook and its start is at or
                                // above its joint point; otherwise it gets a new column to the
                                // right.
                                if (ArcS[j].BWG == 0 && ArcS[j].SY >= ArcS[j].CY)
                                {
                                    // The lower bar takes the exact X of the matched current bar's
                                    // elevation column, which the X-equality lookups later rely
                                    // on.
                                    V_BarB h = new V_BarB(ArcS[j].Vjin.X, B_ArcS[i]);
                                    drawing2.AddEntity(h);
                                    jd = true;
                                }
                                break;
                            }
                        }
                    }
                    if (jd)
                    { }
                    else
                    {
                        // An unmatched lower bar takes the next free column, 500 to the right of
                        // the previous one.
                        V_BarB ne = new V_BarB(dy2, B_ArcS[i]);
                        drawing2.AddEntity(ne);
                        dy2 += 500;
                    }
                }
                #endregion
            }
            if (T_ArcS != null && T_ArcS.Count > 0)
            {
                #region 顶部参照线及柱名
                Floor fTop = Floor.Engineering.FindFloor_T(Floor);
                double ht = fTop.CENGAO * 1000;
                hh = fTop.SBGAO * 1000;
                // (ht + floor height) / 2 only lives until the reassignment a few lines below.
                VY = (ht + Floor.CENGAO * 1000) / 2;
                DBText tt3 = new DBText(fTop.Name, new Point2D(-100, hh + ht / 2 - 200, 0), 180, 1.5707963267948966, 1);
                tt3.Color = Color3ub.DimGray;
                drawing2.AddEntity(tt3);//顶部柱名
                // This replaces the value set just above, so VY = 1.3 * gaodu is the offset the
                // rest of the code uses.
                VY = gaodu * 1.3;
                // PLine4 is built from the top of the upper floor, its base height plus its
                // height.
                this.PLine4 = new ParLine(hh + ht, ht,0);//顶部参照线
                this.PLine4.RX = dy;
                #endregion
                #region 顶部钢筋图
                foreach (V_ArcT arc in T_ArcS)//箍筋
                {
                    // The upper plan items are shifted by the same dx1 and dy1 plus VY, so they
                    // sit over the copy of the outline drawn at VY.
                    arc.Move(dx1, dy1 + VY, 0);
                    arc.EVForm = this;
                    drawing1.AddEntity(arc);
                }
                for (int i = 0; i < T_ArcS.Count; i++)
                {
                    // Every upper bar starts at X 0; LiJinWei_T at the end of this region moves
                    // each one into its column.
                    V_BarT wlj = new V_BarT(0, T_ArcS[i]); ;
                    drawing2.AddEntity(wlj);
                }
                #endregion
                #region 顶部柱子
                // Built from the already shifted current outline and VY; its box is compared with
                // the upper section's box for the label below.
                ColumnBounV COLUMN3 = new ColumnBounV(COLUMN, VY);
                COLUMN3.Color = new Color3ub(55, 52, 0);
                COLUMN3.draw = false;
                drawing1.AddEntity(COLUMN3);
                // Only the first upper section found is drawn.
                QuaveroT[] dys3 = Floor.Engineering.FindQuavero_T(QuaveroT.Floor, QuaveroT);
                if (dys3 != null && dys3.Length > 0)
                {
                    Box2D BOX2 = dys3[0].Boxs.DBox();
                    int KW2 = ceiling(BOX2.Width, 10);
                    int KN2 = ceiling(BOX2.Height, 10);
                    Point2D  oldP2 = (dys3[0].InsertionPoint - QuaveroT.InsertionPoint).Point;
                    ColumnBounV COLUMN2 = new ColumnBounV(dys3[0].Boxs);
                    COLUMN2.Move(dx1 + oldP2.X, dy1 + oldP2.Y + VY, 0);
                    COLUMN2.Color = Color3ub.Pink;
                    drawing1.AddEntity(COLUMN2);
                    if (KW1 != KW2 || KN1 != KN2)
                    {
                        string message2 = "上段层大样图：";
                        double hs = Math.Max(COLUMN2.DBox().Width, COLUMN3.DBox().Width) / 600;
                        if (hs < 1) hs = 1;
                        // Unlike the lower section's label, this one is placed below the lower of
                        // the two outlines, 40 * hs under it.
                        DBText textBox12 = new DBText(message2, new Point2D(Math.Max(COLUMN2.DBox().X2, COLUMN3.DBox().X2) - 180 * hs, Math.Min(COLUMN2.DBox().Y1, COLUMN3.DBox().Y1) - 40 * hs, 0), 30 * hs, 0, 1);
                        textBox12.Color = Color3ub.DimGray;
                        drawing1.AddEntity(textBox12);
                        string message3 = KW2 + "X" + KN2;
                        DBText textBox13 = new DBText(message3, new Point2D(Math.Max(COLUMN2.DBox().X2, COLUMN3.DBox().X2) - 100 * hs, Math.Min(COLUMN2.DBox().Y1, COLUMN3.DBox().Y1) - 40 * hs, 0), 20 * hs, 0, 1);
                        textBox13.Color = Color3ub.DimGray;
                        drawing1.AddEntity(textBox13);
                    }
                }
                #endregion
                // Runs after the upper items are shifted by VY, because its distance test adds VY
                // to the current bar points.
                LiJinWei_T();
            }
            #endregion
            #region 添加钢筋下料信息
            // Entries are laid out to the left of the bars from x = -1000 in steps of 500, for
            // example -1000, -500, 0; an entry with a nonzero gsJG also gets an extra item 300 to
            // its right.
            double x = -1000;
            if (QuaveroT.GuJinDataS != null)
            for (int i = 0; i < QuaveroT.GuJinDataS.Count;i++)
            {
                GuJinData gj = QuaveroT.GuJinDataS[i];
                gj.X = x;
                drawing2.AddEntity(gj);
                if(gj.gsJG != 0)
                {
                    WallColumn.柱大样.Jiagu j = new WallColumn.柱大样.Jiagu(QuaveroT, gj);
                    j.X = x+300;
                    drawing2.AddEntity(j);
                }
                x += 500;
            }
            #endregion
            // The bar lists are read back from drawing2 so that the lookups by X use the entities
            // actually drawn.
            T_JinS = drawing2.OfType<V_BarT>();
            JinS = drawing2.OfType<V_Bar>();
            B_JinS = drawing2.OfType<V_BarB>();
            // ZiShen is set here, but the button image was already set to "on" in EVForm_Load.
            ZiShen = true;
            
        }
        /// <summary>
        /// Any exception while drawing is shown in a message box, so painting continues instead of
        /// stopping.
        /// </summary>
        void StaDraw1(Drawing draw)
        {
            try
            {
                // Lower bar items are drawn as shading in the plan through DrawShow(true).
                if (B_ArcS != null && B_ArcS.Count > 0)//箍筋阴影
                {
                    foreach (V_ArcB arc in B_ArcS)
                        arc.DrawShow(true);
                }
                if (T_ArcS != null && T_ArcS.Count > 0)//柱角筋阴影
                {
                    foreach (V_Arc JIN in ArcS)
                    {
                        // Marks the current bars' positions on the upper section, shifted up by
                        // VY.
                        ZAN.DrawArc(Color3ub.Gold, new Point2D(JIN.Point.X, JIN.Point.Y + VY, 0), xishu * 15);
                    }
                }
            }
            catch (Exception ec)
            {
                System.Windows.Forms.MessageBox.Show(ec.Message);
            }
        }
        /// <summary>
        /// Each reference line is drawn from x = -1400 to its RX, so its length follows the last
        /// SetLineX call.
        /// </summary>
        void StaDraw2(Drawing draw)
        {
            if (QuaveroT == null || Floor == null)
                return;
            double X = draw.DrawBox.X2;
            Color3ub Color = Color3ub.DarkGray;
            if (this.PLine1 != null)
                ZAN.DrawLine(Color, -1400, this.PLine1.Y, this.PLine1.RX, this.PLine1.Y);
            if (this.PLine2 != null)
                ZAN.DrawLine(Color, -1400, this.PLine2.Y, this.PLine2.RX, this.PLine2.Y);
            Color3ub Color2 = new Color3ub(0, 50, 50);
            // Floor-level lines are drawn only when the section has a level offset.
            if (QuaveroT.BGaoX != 0f && this.PLine1 != null)
                ZAN.DrawLine(Color2, -1400, Floor.SBGAO * 1000, this.PLine1.RX, Floor.SBGAO * 1000);
            if (QuaveroT.TBGaoX != 0f && this.PLine2 != null)
                ZAN.DrawLine(Color2, -1400, (Floor.SBGAO + Floor.CENGAO) * 1000, this.PLine2.RX, (Floor.SBGAO + Floor.CENGAO) * 1000);
            if (this.PLine3 != null)
                ZAN.DrawLine(Color, -1400, this.PLine3.Y, this.PLine3.RX, this.PLine3.Y);
            if (this.PLine4 != null)
                ZAN.DrawLine(Color, -1400, this.PLine4.Y, this.PLine4.RX, this.PLine4.Y);

        }
        /// <summary>
        /// Does two things after drawing2 paints: joint marks for every current bar, then
        /// dimensions for the first selected bar. Both look up the partner bar by exact equality of
        /// column X, so marks and overlap dimensions appear only for bars that the layout put in
        /// the same column.
        /// </summary>
        void EndDraw2(Drawing f)
        {
            try
            {
                if (JinS != null && JinS.Count > 0)//参照线标记
                {
                    for (int i = 0; i < JinS.Count; i++)
                    {
                        // Draws a joint mark at the top of a current bar when an upper bar in the
                        // same column has no bottom hook and its joint point lies within 11 of
                        // this bar's top. A sleeve joint is drawn as a short red line and a butt
                        // weld as a red disc.
                        if (T_JinS.Count > 0 && JinS[i].TWG == 0)
                        {
                            // Takes the first upper bar in the same column; a later one with the
                            // same X is not checked.
                            V_BarT u = T_JinS.FirstOrDefault(c => (c.X == JinS[i].X));
                            if (u != null && u.BWG == 0 && u.SY >= u.CY && Math.Abs(u.CY - JinS[i].EY) < 11)
                            {
                                JointType juh = FloorT.GetJointType(u.JBZJ);
                                if (juh == JointType.套筒)
                                    ZAN.DrawLineS(Color3ub.Red, new double[] { JinS[i].X, JinS[i].EY - 50, JinS[i].X, JinS[i].EY + 50 }, 80, false);
                                else if (juh == JointType.对焊)
                                    ZAN.DrawCake(Color3ub.Red, new Point2D(JinS[i].X, JinS[i].EY, 0), 50);
                            }
                        }
                        // Does the same at the bottom: a current bar with no bottom hook is
                        // checked against a lower bar in the same column, and that lower bar's top
                        // must lie within 11 of this bar's joint point. The joint type comes from
                        // the current floor, while the top check uses FloorT.
                        if (B_JinS != null && B_JinS.Count > 0 && JinS[i].SY >= JinS[i].CY && JinS[i].BWG == 0)
                        {
                            V_BarB u = B_JinS.FirstOrDefault(c => (c.X == JinS[i].X));
                            if (u != null  && u.TWG == 0 && Math.Abs(u.EY - JinS[i].CY) < 11)
                            {
                                JointType juh = Floor.GetJointType(JinS[i].JBZJ);
                                if (juh == JointType.套筒)
                                    ZAN.DrawLineS(Color3ub.Red, new double[] { JinS[i].X, JinS[i].CY - 50, JinS[i].X, JinS[i].CY + 50 }, 80, false);
                                else if (juh == JointType.对焊)
                                    ZAN.DrawCake(Color3ub.Red, new Point2D(JinS[i].X, JinS[i].CY, 0), 50);
                            }
                        }
                    }
                }
                // Only the joint marks are drawn when nothing is selected.
                if (drawing2.Selections == null || drawing2.Selections.Count == 0)
                    return;
                // For the first selected bar, dimensions are drawn from the reference lines of the
                // floor that bar belongs to. The overlap with the neighbouring floor's bar is
                // drawn without leader lines.
                if (drawing2.FistSelect is V_Bar)
                {
                    V_Bar ZJ = (V_Bar)drawing2.FistSelect;
                    // Measures the bar's top EY from PLine1 and its joint point CY from PLine2,
                    // and its start SY from PLine2 too when it lies below both the joint point and
                    // the line.
                    DrawChi(ZJ.X - 100, PLine1.Y, ZJ.EY);
                    DrawChi(ZJ.X - 100, PLine2.Y, ZJ.CY);
                    if (ZJ.SY < ZJ.CY && ZJ.SY < PLine2.Y)
                        DrawChi(ZJ.X - 100, PLine2.Y, ZJ.SY);
                    if (ZJ.SY >= ZJ.CY)
                    {
                        if (B_JinS.Count > 0)
                        {
                            V_BarB b = B_JinS.FirstOrDefault(u => u.X == ZJ.X);
                            if (b != null)
                            {
                                // The overlap with the lower bar is drawn at X + 250 only when the
                                // lower bar's top lies above this bar's joint point.
                                if (b.EY > ZJ.CY)
                                {
                                    DrawChi(b.X + 250, b.EY, ZJ.CY, false);
                                }
                            }
                        }
                    }
                }
                else if (drawing2.FistSelect is V_BarB)
                {
                    V_BarB ZJ = drawing2.FistSelect as V_BarB;
                    // A lower bar is measured from PLine2 for its top and from PLine3 for its
                    // joint point and start.
                    DrawChi(ZJ.X - 100, PLine2.Y, ZJ.EY);
                    DrawChi(ZJ.X - 100, PLine3.Y, ZJ.CY);
                    if (ZJ.SY < ZJ.CY && ZJ.SY < PLine2.Y)
                        DrawChi(ZJ.X - 100, PLine3.Y, ZJ.SY);
                    if (JinS.Count > 0)
                    {
                        V_Bar z = JinS.FirstOrDefault(u => u.X == ZJ.X);
                        if (z != null)
                        {
                            if (z.SY >= z.CY && z.CY < ZJ.EY)
                            {
                                DrawChi(ZJ.X + 250, z.CY, ZJ.EY, false);
                            }
                        }
                    }
                }
                else if (drawing2.FistSelect is V_BarT)
                {
                    V_BarT ZJ = drawing2.FistSelect as V_BarT;
                    // An upper bar is measured from PLine4 for its top and from PLine1 for its
                    // joint point and start; PLine4 is set whenever upper bars exist.
                    DrawChi(ZJ.X - 100, PLine4.Y, ZJ.EY);
                    DrawChi(ZJ.X - 100, PLine1.Y, ZJ.CY);
                    if (ZJ.SY < PLine1.Y)
                        DrawChi(ZJ.X - 100, PLine1.Y, ZJ.SY);
                    if (ZJ.SY >= ZJ.CY)
                    {
                        if (JinS.Count > 0)
                        {
                            V_Bar b = JinS.FirstOrDefault(u => u.X == ZJ.X);
                            if (b != null)
                            {
                                if (b.EY > ZJ.SY)
                                {
                                    DrawChi(ZJ.X + 250, b.EY, ZJ.SY, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ec)
            {
                System.Windows.Forms.MessageBox.Show(ec.Message);
            }
        }
        /// <summary>
        /// When drawing2 has no blocks, RX keeps its earlier value; every non-null reference line
        /// gets the same RX.
        /// </summary>
        public void SetLineX()
        {
            if (drawing2.Blocks == null || drawing2.Blocks.Count == 0)
                return;
            // The reference lines extend 500 past the rightmost bar column in any of the three bar
            // types. Other blocks count as X 0.
            double zuiyou = drawing2.Blocks.Blocks.Max(e => e is V_Bar ? (e as V_Bar).X : (e is V_BarB ? (e as V_BarB).X : (e is V_BarT ? (e as V_BarT).X : 0))) + 500;
            if (this.PLine1 != null)
                this.PLine1.RX = zuiyou;
            if (this.PLine2 != null)
                this.PLine2.RX = zuiyou;
            if (this.PLine3 != null)
                this.PLine3.RX = zuiyou;
            if (this.PLine4 != null)
                this.PLine4.RX = zuiyou;
        }
        /// <summary>
        /// AddEntity calls it with step 10 for the size labels and for the comparisons that decide
        /// whether a neighbour's size label is drawn.
        /// </summary>
        public int ceiling(double num, int intr)
        {
            // Rounds num to the nearest multiple of intr, nudged up by 0.05 of a step first; for
            // example num 454, intr 10 gives Round(45.45) = 45, which is 450, while num 455 gives
            // Round(45.55) = 46, which is 460.
            return (int)(Math.Round(num / intr + 0.05) * intr);
        }

        /// <summary>
        /// Repaints both drawing controls whenever the form paints.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            drawing1.DPaint();
            drawing2.DPaint();
        }

        /// <summary>
        /// Repeats the ShowAll calls made at load on both drawings.
        /// </summary>
        private void EVForm_Resize(object sender, EventArgs e)//尺寸改变响应
        {

            drawing1.ShowAll();
            drawing2.ShowAll();
        }
        /// <summary>
        /// The three toggles use image 1 when their flag is true.
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            TonName = !TonName;
            button_tongming.Image = imageList1.Images[TonName ? 1 : 0];
        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            TonZiji = !TonZiji;
            button_tongjing.Image = imageList1.Images[TonZiji ? 1 : 0];
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ZiShen = !ZiShen;
            button_zishen.Image = imageList1.Images[ZiShen ? 1 : 0];
        }

        /// <summary>
        /// Copies SY, CY, EY, BWG, TWG and Joint from the first selected current bar to other bars,
        /// then rebuilds the elevation. Nothing happens unless the first selection is a V_Bar.
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            if (drawing2.Selections == null || drawing2.Selections.Count == 0)
                return;
            if (!(drawing2.Selections[0] is V_Bar))
                return;
            // z1 is the bar data behind the selected bar; every target is compared with it by
            // Equals so the source is never written onto itself.
            Z_Bar z1 = (drawing2.Selections[0] as V_Bar).Varc.Z_Bar;
            // When "include self" is on, the selected bar's settings are copied only to the other
            // bars of this column section. Otherwise they are copied across every section on the
            // floor except the red ones, limited to the same name when TonName is set. Only bars
            // with the same isC as the selected bar are changed, and with TonZiji on only bars of
            // the same diameter.
            if (ZiShen == true)//自身
            {
                for (int i = 0; i < this.QuaveroT.Arcs.Count; i++)
                {
                    if (this.QuaveroT.Arcs[i].Equals(z1))
                        continue;
                    if (this.QuaveroT.Arcs[i].isC != z1.isC)
                        continue;
                    if (TonZiji && this.QuaveroT.Arcs[i].JBZJ != z1.JBZJ) continue;
                    this.QuaveroT.Arcs[i].SY = z1.SY;
                    this.QuaveroT.Arcs[i].CY = z1.CY;
                    this.QuaveroT.Arcs[i].EY = z1.EY;
                    this.QuaveroT.Arcs[i].BWG = z1.BWG;
                    this.QuaveroT.Arcs[i].TWG = z1.TWG;
                    this.QuaveroT.Arcs[i].Joint = z1.Joint;
                }
            }
            else
            {
                // Lists every section on the floor, which includes the current one, so the current
                // section's bars are also changed here unless it is drawn red.
                List<QuaveroT> dys = Floor.Blocks.OfType<QuaveroT>().ToList();
                for (int i = 0; i < dys.Count; i++)
                {
                    // Sections drawn in red are skipped when settings are copied.
                    if (dys[i].Color.ToString() == Color3ub.Red.ToString())
                        continue;
                    if (TonName && dys[i].Name != QuaveroT.Name)//统名的话
                        continue;
                    for (int j = 0; j < dys[i].Arcs.Count; j++)
                    {
                        if (dys[i].Arcs[j].Equals(z1))
                            continue;
                        if (dys[i].Arcs[j].isC != z1.isC)
                            continue;
                        if (TonZiji && dys[i].Arcs[j].JBZJ != z1.JBZJ) continue;
                        dys[i].Arcs[j].SY = z1.SY;
                        dys[i].Arcs[j].CY = z1.CY;
                        dys[i].Arcs[j].EY = z1.EY;
                        dys[i].Arcs[j].BWG = z1.BWG;
                        dys[i].Arcs[j].TWG = z1.TWG;
                        dys[i].Arcs[j].Joint = z1.Joint;
                    }
                }
            }


            //更新 相关的
            for (int i = 0; i < this.drawing2.Count; i++)
            {
                if (this.drawing2[i] is V_Bar)
                    this.drawing2[i].Created();
            }
            // Hook and joint values may have changed, so both neighbour layouts run again, each on
            // the rebuilt bars.
            LiJinWei_B();
            LiJinWei_T();
            drawing2.DPaint();
        }
        /// <summary>
        /// Moves the existing lower elevation bars by the same matching rule AddEntity uses,
        /// changing Vjin.X and rebuilding each bar instead of adding new entities. Callers run it
        /// after any change that can alter which lower bar joins which current bar.
        /// </summary>
        public void LiJinWei_B()
        {
            try
            {
                if (B_ArcS.Count == 0)
                    return;
                // New columns for unmatched bars start 500 to the right of the rightmost current
                // bar. This throws if ArcS is empty, and the catch shows the message.
                double zuiyou = ArcS.Max(Z => Z.Vjin.X) + 500;
                // Unmatched bars are placed one after another; for example, with the rightmost
                // current bar at 1300, they go to 1800, 2300 and so on.
                for (int i = 0; i < B_ArcS.Count; i++)
                {
                    bool jd = false;
                    if (B_ArcS[i].TWG == 0)
                    {
                        for (int j = 0; j < ArcS.Count; j++)
                        {
                            if ((ArcS[j].BPoint & B_ArcS[i].Point) <= (900 * xishu * xishu))
                            {
                                if (ArcS[j].BWG == 0 && ArcS[j].SY >= ArcS[j].CY)
                                {
                                    // The matched lower bar takes the exact X of the current bar's
                                    // column.
                                    B_ArcS[i].Vjin.X = ArcS[j].Vjin.X;
                                    B_ArcS[i].Vjin.Created();
                                    jd = true;
                                }
                                break;
                            }
                        }
                    }
                    
                    
                    if (jd)
                    { }
                    else
                    {
                        B_ArcS[i].Vjin.X = zuiyou;
                        B_ArcS[i].Vjin.Created();
                        zuiyou += 500;
                    }
                }
                drawing2.UpdatePinch();
                drawing2.DPaint();
                SetLineX();
            }
            catch (Exception El)
            {
                System.Windows.Forms.MessageBox.Show(El.Message);
            }
        }
        /// <summary>
        /// The same re-layout for upper bars; it returns at once when there are none and, like
        /// LiJinWei_B, starts new columns 500 right of the rightmost current bar.
        /// </summary>
        public void LiJinWei_T()
        {
            try
            {
                if (T_ArcS == null || T_ArcS.Count == 0)
                    return;
                // This throws when ArcS is empty, and the catch shows the message.
                double zuiyou = ArcS.Max(Z => Z.Vjin.X) + 500;
                for (int i = 0; i < T_ArcS.Count; i++)
                {
                    bool jd = false;
                    // Only upper bars with no bottom hook and a start at or above their joint
                    // point can share a column with a current bar. The current bar's plan point is
                    // shifted by VY because the upper section is drawn VY higher in drawing1.
                    if (T_ArcS[i].BWG == 0 && T_ArcS[i].SY >= T_ArcS[i].CY)
                    {
                        for (int j = 0; j < ArcS.Count; j++)
                        {
                            Point2D poin = new Point2D(ArcS[j].Point.X, ArcS[j].Point.Y + VY, 0);
                            if ((poin & T_ArcS[i].BPoint) <= (900 * xishu * xishu))
                            {
                                // The first current bar in range ends the search; the upper bar
                                // shares its column only if that current bar has no top hook.
                                if (ArcS[j].TWG == 0)
                                {
                                    T_ArcS[i].Vjin.X = ArcS[j].Vjin.X;
                                    T_ArcS[i].Vjin.Created();
                                    jd = true;
                                }
                                break;
                            }
                        }
                    }


                    if (jd)
                    { }
                    else
                    {
                        // An upper bar that does not join is given the next free column and drawn
                        // apart from the current bars.
                        T_ArcS[i].Vjin.X = zuiyou;
                        T_ArcS[i].Vjin.Created();
                        zuiyou += 500;
                    }
                }
                SetLineX();
                drawing2.UpdatePinch();
                drawing2.DPaint();
            }
            catch (Exception El)
            {
                System.Windows.Forms.MessageBox.Show(El.Message);
            }
        }
        
        /// <summary>
        /// With DL true it draws 40-wide end ticks and a vertical line at x, then writes the length
        /// vertically 20 to the left, at mid height. For example, y1 3000 and y2 3480.6 give the
        /// text 481.
        /// </summary>
        private void DrawChi(double x, double y1, double y2, bool DL = true)
        {
            try
            {
                // Dimensions shorter than 40 are not drawn at all.
                int chi = (int)Math.Abs(Math.Round(y2 - y1));
                if (chi < 40) return;
                if (DL)
                {
                    ZAN.DrawLine(Color3ub.Orchid, x - 20, y1, x + 20, y1);
                    ZAN.DrawLine(Color3ub.Orchid, x - 20, y2, x + 20, y2);
                    ZAN.DrawLine(Color3ub.Orchid, x, y1, x, y2);
                }
                // Text height 150 with the same quarter-turn angle used for the floor names.
                ZAN.DrawString(Color3ub.Orchid, chi.ToString(), new Point2D(x - 20, (y1 + y2) / 2, 0), 150, 1.5707963267948966, 1, 0.7);
            }
            catch (Exception E)
            {
                System.Windows.Forms.MessageBox.Show(E.Message);
            }
        }
        public VJIN GetLianVJIN(VJIN vjin, bool findTop = true, bool check = true)
        {
            // Returns null whenever linked editing is off, so callers get no partner bar. Partners
            // are matched by exact equality of the column X; for a lower or upper bar, the partner
            // is always a current bar.
            if (!liandong) return null;
            double x = vjin.X;
            // A current bar looks up when findTop is set and down otherwise; a lower bar looking
            // up or an upper bar looking down finds the current bar. Any other pairing falls
            // through to null, as does a column with no partner.
            if (vjin is V_Bar && findTop)//找上面的
            {
                for (int i = 0; i < T_JinS.Count; i++)
                {
                    if (T_JinS[i].X == x)
                    {
                        return T_JinS[i];
                    }
                }
            }
            else if (vjin is V_Bar && !findTop)//找下面的
            {
                for (int i = 0; i < B_JinS.Count; i++)
                {
                    if (B_JinS[i].X == x)
                    {
                        return B_JinS[i];
                    }
                }
            }
            else if ((vjin is V_BarB && findTop) || (vjin is V_BarT && !findTop))//找中间的
            {
                for (int i = 0; i < JinS.Count; i++)
                {
                    if (JinS[i].X == x)
                    {
                        return JinS[i];
                    }
                }
            }
            return null;
        }
        #region 按钮
        /// <summary>
        /// The flag is written back to the settings only in Back.
        /// </summary>
        private void button_liandong_Click(object sender, EventArgs e)
        {
            liandong = !liandong;
            button_liandong.Image = imageList1.Images[liandong ? 1 : 0];
        }

        

        /// <summary>
        /// Clears the selection so that a bar being hidden does not stay selected, then repaints
        /// drawing2.
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            Visible_T = !Visible_T;
            button_topFloor.Image = imageList1.Images[Visible_T ? 0 : 1];
            foreach (V_ArcT jin in T_ArcS)
            {
                jin.Vjin.Visible = Visible_T;
            }
            drawing2.Selections = null;
            drawing2.UpdatePinch();
            drawing2.DPaint();
        }

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            Visible_C = !Visible_C;
            button_curFloor.Image = imageList1.Images[Visible_C ? 0 : 1];
            foreach (V_Arc jin in ArcS)
            {
                jin.Vjin.Visible = Visible_C;
            }
            drawing2.Selections = null;
            drawing2.UpdatePinch();
            drawing2.DPaint();
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            Visible_B = !Visible_B;
            button_botFloor.Image = imageList1.Images[Visible_B ? 0 : 1];
            foreach (V_ArcB jin in B_ArcS)
            {
                jin.Vjin.Visible = Visible_B;
            }
            drawing2.Selections = null;
            drawing2.UpdatePinch();
            drawing2.DPaint();
        }

        /// <summary>
        /// These buttons replace only drawing2's active tool; each tool except the one for
        /// extending bars is given this form.
        /// </summary>
        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            drawing2.Tool = new V_Tool2(this);
        }

        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            drawing2.Tool = new 设置封头(this);
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            drawing2.Tool = new 设置弯钩(this);
        }

        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            drawing2.Tool = new 延伸钢筋();
        }

        private void toolStripButton12_Click(object sender, EventArgs e)
        {
            drawing2.Tool = new 设置插筋(this);
        }

        private void EVForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// The 3D form is built from WallData.CurrentFloor rather than the Floor field, and this
        /// form is hidden while the 3D form is shown. A new 3D form is registered with formMain,
        /// while a reused one only copies its caption to formMain.
        /// </summary>
        private void button_3d_Click(object sender, EventArgs e)
        {
            if (form3D == null || form3D.IsDisposed)
            {
                form3D = new Form3D(formMain);
                form3D.SetValue(this.QuaveroT, WallData.CurrentFloor, this);
                if (formMain != null)
                    formMain.AddForm(form3D);
                this.Visible = false;
                form3D.Show();
            }
            else
            {
                form3D.SetValue(this.QuaveroT, WallData.CurrentFloor, this);
                if (formMain != null)
                    formMain.Text = form3D.Text;
                this.Visible = false;
                form3D.Visible = true;
            }
        }

        private void button_changduan_Click(object sender, EventArgs e)
        {
            drawing2.Tool = new 长短对换(this);
        }

        private void button_reconnect_Click(object sender, EventArgs e)
        {
            // Copies are passed because Lian1 removes matched items, which would otherwise empty
            // JinS and B_ArcS.
            var bars = JinS.ToList();
            var arcs = B_ArcS.ToList();
            // The first pass at radius 30 also clears every bar's stored lower point (reset)
            // before any matching is done.
            Lian1(bars, arcs, 30, true);
            double len = 100;
            // The 100 above is replaced by the expression evaluated with H bound to the section's
            // GetLH.
            len = Enchor.EString.Eval(comboBox_lianjie.Text, "H", QuaveroT.GetLH);
            // A connection length under 30 stops after the first pass, so the wider passes and the
            // column re-layout never run.
            if (len < 30)
                return;
            // Widens the search radius in steps of 30 (60, 90, ...) while the next step stays
            // under len - 10, then makes a final pass at len. Each pass joins only bars and lower
            // bars left unmatched by earlier passes, so the nearest pairs are joined first. For
            // example, len 100 gives passes at 30, 60, 90 and then 100.
            for (int i = 1; (i + 1) * 30 < len - 10; i++)
            {
                Lian1(bars, arcs, (i + 1) * 30, false);
            }
            Lian1(bars, arcs, len, false);
            // The joins change which lower bar lies near which current bar point, so the lower
            // columns are laid out again and the plan is repainted.
            LiJinWei_B();
            drawing1.DPaint();
        }


        /// <summary>
        /// Joins each bar in lis1 to the nearest unmatched lower bar within the radius, and removes
        /// both from their lists on a match. Calling it with growing radii joins the closest pairs
        /// first.
        /// </summary>
        public void Lian1(List<V_Bar> lis1, List<V_ArcB> lisB, double len, bool reset = false)
        {
            // Runs backwards because matched bars are removed from lis1 inside the loop. Matched
            // lower bars are removed from lisB, so each lower bar is joined to at most one bar.
            for (int i = lis1.Count - 1; i >= 0; i--)
            {
                V_Bar bar = lis1[i];
                if (reset)
                    bar.Varc.Z_Bar.BPoint = new Point2D(0, 0, 0);
                // Takes the nearest lower bar within len * xishu of this bar's plan position; a
                // tie in distance goes to the first one in list order.
                V_ArcB arcb = lisB.Where(u => (u.Point - bar.Varc.Point).Length <= len * xishu).OrderBy(u => (u.Point - bar.Varc.Point).Length).FirstOrDefault();
                if (arcb != null)
                {
                    // Clearing the bottom hook and storing the lower bar's point makes this pair
                    // pass the matching test in LiJinWei_B, so both bars end up in one column.
                    bar.BWG = 0;
                    bar.Varc.BPoint = arcb.Point;
                    // When the joint point is above the start, the joint point is lowered by the
                    // joint length and the start is set equal to it, so the bar now starts at its
                    // joint.
                    if (bar.CY > bar.SY)
                    {
                        // For example, SY 2900, CY 3000 and a joint length of 500 give CY = SY =
                        // 2500.
                        bar.CY -= bar.Joint.Length;
                        bar.SY = bar.CY;
                    }
                    bar.Created();
                    bar.Varc.Created();
                    // The lower bar's top hook is cleared so that LiJinWei_B will try to match it.
                    arcb.TWG = 0;
                    Joint joint = Floor.GetJoint(bar.JBZJ);
                    // The lower bar's top is set to this bar's start plus the joint length of this
                    // bar's diameter, so the two bars overlap by one joint length.
                    arcb.EY = bar.SY + joint.Length;
                    lisB.Remove(arcb);
                    lis1.Remove(bar);
                }
                else
                {
                    // Only the reset pass rebuilds unmatched bars, since only that pass changed
                    // their stored point.
                    if (reset)
                    {
                        bar.Created();
                        bar.Varc.Created();
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Returns the first catch found, trying the reference lines in order, and null when no
        /// line gives one or all are null.
        /// </summary>
        private CatchPt FindEndCatch(Bamboo.Box2D e, Bamboo.Point2D p)
        {
            CatchPt c = null;
            if (PLine1 != null)
                c = PLine1.FindEndCatch(e, p);
            if (c != null)
                return c;
            if (PLine2 != null)
                c = PLine2.FindEndCatch(e, p);
            if (c != null)
                return c;
            if (PLine3 != null)
                c = PLine3.FindEndCatch(e, p);
            if (c != null)
                return c;
            if (PLine4 != null)
                c = PLine4.FindEndCatch(e, p);
            if (c != null)
                return c;
            return null;
        }

        /// <summary>
        /// Focusing the drawing under the mouse sends key input to that view.
        /// </summary>
        private void drawing1_MouseEnter_1(object sender, EventArgs e)
        {
            drawing1.Focus();
        }

        private void drawing2_MouseEnter_1(object sender, EventArgs e)
        {
            drawing2.Focus();
        }

        /// <summary>
        /// Both drawings get the same dimension tool.
        /// </summary>
        private void button_biaochi_Click(object sender, EventArgs e)
        {
            drawing1.Tool = new ToolDimlinear(false);
            drawing2.Tool = new ToolDimlinear(false);
        }

        private void button_jiaojin_zhimao_Click(object sender, EventArgs e)
        {
            Jiaojin_zhimao(QuaveroT);
        }
        /// <summary>
        /// Changes hidden current bars of the given section: each corner bar gets its start set
        /// from the anchor length returned by zhimaoLen, its bottom hook cleared and its joint set
        /// from the floor. Only SY, CY, BWG and Joint are written; the top EY is left as it was.
        /// </summary>
        public void Jiaojin_zhimao(QuaveroT dy1)
        {
            List<Point2D> dps = null;
            if (dy1.Boxs is ColumnBox)
                dps = (dy1.Boxs as ColumnBox).GetPointS();
            // zhuchen 1 means a bar is treated as a corner bar and 2 means it is not; when the
            // outline yields an empty point list it stays 0, so no bar is changed.
            int zhuchen = 0;
            if (dps == null)
                zhuchen = 1;
            
            foreach (V_Bar u in JinS)
            {
                if (dps != null && dps.Count > 0)
                {
                    zhuchen = 2;
                    foreach (Point2D dp in dps)
                    {
                        // A bar counts as a corner bar when the & value between it and any corner
                        // point of the outline is under 100. Outlines that are not ColumnBox treat
                        // every bar as a corner bar.
                        if ((dp & u.Point) < 100)
                        {
                            zhuchen = 1;
                            break;
                        }
                    }
                }
                // Only hidden bars are changed here.
                if(u.Visible)
                    continue;
                string wangougou1 = WangouText;
                Enchor.JB_ZJ jBZJ = u.JBZJ;
                double hch1 = u.SY;
                double hc1 = u.CY;
                double hcy1 = u.EY;
                if (zhuchen == 1)
                {
                    // For example, a base height of 3000 and an anchor length of 350: a joint
                    // point at 2600 is under 2650 and gives a start of 2500, while one at 2700
                    // gives a start of 2650.
                    double cd1 = dy1.GetSBGAO;
                    int cdw1 = zhimaoLen(jBZJ);
                    // The start is placed 100 below the joint point when that still clears the
                    // anchor length below the floor base; otherwise it is placed at the floor base
                    // minus the anchor length.
                    if (hc1 <= cd1 - cdw1)
                        hch1 = hc1 - 100;
                    else
                        hch1 = cd1 - cdw1;
                    u.BWG = 0;
                    u.Joint = Floor.GetJoint(jBZJ);
                    u.SY = hch1;
                    u.CY = hc1;
                    u.Created();
                }
            }
        }

        /// <summary>
        /// Jiaojin_zhimao uses the result as the anchor length below the floor base, for the given
        /// diameter.
        /// </summary>
        public int zhimaoLen(Enchor.JB_ZJ jbzj)
        {
            string ljm1 = Floor.Engineering.Setting.zm_Cr;
            // An empty setting falls back to this built-in formula, which is passed to
            // Script.CalLae_zm as it stands.
            if (ljm1 == "") ljm1 = "H/3*2-C+bzj>d?MAX(BZJ,D,15*D+C)-(H/3*2-C);(bzj<=d&bzj>C)?BZJ+(H/6-C):0";
            int bzHH = Script.CalLae_zm(ljm1, jbzj);
            if (bzHH > 0)
            {
                // Rounds a positive length to the nearest 10, with halves going up; for example
                // 347 becomes 350 and 344 becomes 340. Zero and negative results are returned
                // unrounded.
                int yu = bzHH % 10;
                bzHH -= yu;
                if (yu >= 5)
                    bzHH += 10;
            }
            return bzHH;
        }

        /// <summary>
        /// The settings dialog is modal and its result is not read here.
        /// </summary>
        private void button_jiaojin_setting_Click(object sender, EventArgs e)
        {
            竖向编辑.FormJiaojin formJiaojin = new 竖向编辑.FormJiaojin();
            formJiaojin.ShowDialog();
        }

        /// <summary>
        /// The bar is kept in the menu's Tag for cMenuStrip_dj_ItemClicked, and the length box is
        /// filled with txt before the menu opens at x, y over drawing2.
        /// </summary>
        public void SetMenuStrip_dj(int x,int y,object obj,string txt)
        {
            cMenuStrip_dj.Tag = obj;
            textBox_len.Text = txt;
            cMenuStrip_dj.Show(drawing2, x, y);
        }
        public void SetMenuStrip_canzhao(int x,int y)
        {
            cMenuStrip_canzhao.Show(drawing2, x, y);
        }
        /// <summary>
        /// Only a current bar or a stirrup data entry opens the dialog; on OK its Data is added to
        /// the floor's PipeiS list.
        /// </summary>
        private void 设为参照ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (drawing2.Selections[0] is V_Bar || drawing2.Selections[0] is GuJinData)
            {
                PPForm fom = new PPForm(drawing2.Selections[0]);
                if (fom.ShowDialog() == DialogResult.OK)
                {
                    Floor.PipeiS.Add(fom.Data);
                }
            }
            cMenuStrip_canzhao.Visible = false;
        }

        /// <summary>
        /// The clicked item's text picks the joint type; the strings compared are the menu item
        /// texts set up in InitializeComponent.
        /// </summary>
        private void cMenuStrip_dj_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (cMenuStrip_dj.Tag == null || !(cMenuStrip_dj.Tag is V_Bar))
                return;
            V_Bar vb = (cMenuStrip_dj.Tag as V_Bar);
            string jhfs = e.ClickedItem.Text;
            // Sleeve and butt-weld joints carry length 0. Lap and weld joints take the first run
            // of digits typed in the box; if that number is outside the range (lap 250 to 3000,
            // weld 50 to 1000), the floor's own joint length for the diameter is used.
            if (jhfs == "套筒")
                vb.Joint = new Joint(JointType.套筒, 0);
            else if (jhfs == "对焊")
                vb.Joint = new Joint(JointType.对焊, 0);
            else
            {
                string txt = textBox_len.Text;
                int X = 0;
                // For example, "L=560" yields 560.
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(txt, @"[0-9]\d*");
                if (m != null)
                    X = Enchor.EString.ToInt(m.Value);
                if (jhfs == "搭接")
                {
                    vb.Joint = new Joint(JointType.搭接, X);
                    if (X < 250 || X > 3000)
                        Floor.JointLen(vb.JBZJ, ref vb.Varc.Z_Bar.Joint);
                }
                else
                {
                    if (jhfs == "单焊")
                        vb.Joint = new Joint(JointType.单焊, X);
                    else if (jhfs == "双焊")
                        vb.Joint = new Joint(JointType.双焊, X);
                    if (X < 50 || X > 1000)
                        Floor.JointLen(vb.JBZJ, ref vb.Varc.Z_Bar.Joint);
                }
            }
            // The bar is rebuilt so that the new joint shows at once.
            vb.Created();
            drawing2.DPaint();
        }

        private void button_Back_Click(object sender, EventArgs e)
        {
            Back();
        }
        /// <summary>
        /// The settings are saved back before the drawings are cleared, so the next open of this
        /// form restores them.
        /// </summary>
        public void Back()
        {
            WallData.xtSetting.EVForm_wangou = WangouText;
            WallData.xtSetting.liandong = liandong;
            WallData.xtSetting.lianjie = comboBox_lianjie.Text.Trim();
            drawing2.Clear();
            drawing1.Clear();
            drawing1.Selections = null;
            drawing2.Selections = null;
            if (formMain != null)
                formMain.FormMin(this);
            
        }

        private void EVForm_KeyDown(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Repaints only the plan view and leaves the selection alone.
        /// </summary>
        public void RefreshDrawing1()
        {
            drawing1.UpdatePinch();
            drawing1.DPaint();
        }
        /// <summary>
        /// Clears both selections and repaints both views.
        /// </summary>
        public void Refresh2()
        {
            drawing1.Selections = null;
            drawing1.UpdatePinch();
            drawing1.DPaint();

            drawing2.Selections = null;
            drawing2.UpdatePinch();
            drawing2.DPaint();
        }
        #region 界面
        /// <summary>
        /// Disposes the designer container, which owns the image list and both context menus.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        

        #region Windows 窗体设计器生成的代码
private System.ComponentModel.IContainer components = null;
private System.Windows.Forms.ToolStrip toolStrip1;
/// <summary>
/// drawing1, the plan, fills the left panel of splitContainer1 and drawing2, the elevation, fills
/// the right panel.
/// </summary>
private Cherry.Drawing drawing2;
		private System.Windows.Forms.ToolStripButton button_wangou;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
private System.Windows.Forms.ToolStripButton button_tongming;
private System.Windows.Forms.ToolStripButton button_tongjing;
private System.Windows.Forms.ToolStripButton button_pipei;
private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
private System.Windows.Forms.ImageList imageList1;
private System.Windows.Forms.ToolStripButton button_zishen;
private System.Windows.Forms.ToolStripButton button_topFloor;
private System.Windows.Forms.ToolStripButton button_curFloor;
private System.Windows.Forms.ToolStripButton button_botFloor;
private System.Windows.Forms.ToolStripButton button_xuanze;
private System.Windows.Forms.ToolStripButton button_fengding;
private System.Windows.Forms.ToolStripButton button_yanshen;
private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
private System.Windows.Forms.ToolStripButton button_chajin;
        private System.Windows.Forms.ContextMenuStrip cMenuStrip_canzhao;
        private System.Windows.Forms.ToolStripMenuItem 设为参照ToolStripMenuItem;
private System.Windows.Forms.ToolStripButton button_3d;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Cherry.Drawing drawing1;
        private System.Windows.Forms.ToolStripButton button_jiaojin_zhimao;
        private System.Windows.Forms.ToolStripButton button_biaochi;
        private System.Windows.Forms.ContextMenuStrip cMenuStrip_dj;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_tt;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_dj;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_dm;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_sm;
        private System.Windows.Forms.ToolStripMenuItem MenuItem_dh;
        private System.Windows.Forms.ToolStripTextBox textBox_len;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton button_Back;
        private System.Windows.Forms.ToolStripButton button_liandong;
        private System.Windows.Forms.ToolStripButton button_changduan;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton button_reconnect;
        private System.Windows.Forms.ToolStripComboBox comboBox_lianjie;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton button_jiaojin_setting;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// Despite its name this is a combo box with three preset entries; WangouText reads and
        /// writes its text.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox textBox_wangou;
        #endregion

        /// <summary>
        /// Builds the toolbar, the two drawings in the split panels and the two context menus. The
        /// image list keys 0 and 1 are the images the toggles switch between, the joint menu item
        /// texts are the strings cMenuStrip_dj_ItemClicked compares, and the length box starts at
        /// 100. The back button is created hidden, so Back runs only when other code calls it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EVForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.button_Back = new System.Windows.Forms.ToolStripButton();
            this.button_botFloor = new System.Windows.Forms.ToolStripButton();
            this.button_curFloor = new System.Windows.Forms.ToolStripButton();
            this.button_topFloor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.button_tongming = new System.Windows.Forms.ToolStripButton();
            this.button_tongjing = new System.Windows.Forms.ToolStripButton();
            this.button_zishen = new System.Windows.Forms.ToolStripButton();
            this.button_pipei = new System.Windows.Forms.ToolStripButton();
            this.button_xuanze = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.button_wangou = new System.Windows.Forms.ToolStripButton();
            this.textBox_wangou = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.button_fengding = new System.Windows.Forms.ToolStripButton();
            this.button_chajin = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.comboBox_lianjie = new System.Windows.Forms.ToolStripComboBox();
            this.button_reconnect = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.button_liandong = new System.Windows.Forms.ToolStripButton();
            this.button_changduan = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.button_jiaojin_zhimao = new System.Windows.Forms.ToolStripButton();
            this.button_jiaojin_setting = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.button_yanshen = new System.Windows.Forms.ToolStripButton();
            this.button_biaochi = new System.Windows.Forms.ToolStripButton();
            this.button_3d = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.drawing2 = new Cherry.Drawing();
            this.cMenuStrip_canzhao = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.设为参照ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.drawing1 = new Cherry.Drawing();
            this.MenuItem_tt = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_dj = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_dm = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_sm = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_dh = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox_len = new System.Windows.Forms.ToolStripTextBox();
            this.cMenuStrip_dj = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip1.SuspendLayout();
            this.cMenuStrip_canzhao.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.cMenuStrip_dj.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.button_Back,
            this.button_botFloor,
            this.button_curFloor,
            this.button_topFloor,
            this.toolStripSeparator2,
            this.button_tongming,
            this.button_tongjing,
            this.button_zishen,
            this.button_pipei,
            this.button_xuanze,
            this.toolStripSeparator3,
            this.button_wangou,
            this.textBox_wangou,
            this.toolStripSeparator4,
            this.button_fengding,
            this.button_chajin,
            this.toolStripSeparator6,
            this.comboBox_lianjie,
            this.button_reconnect,
            this.toolStripSeparator1,
            this.button_liandong,
            this.button_changduan,
            this.toolStripSeparator7,
            this.button_jiaojin_zhimao,
            this.button_jiaojin_setting,
            this.toolStripSeparator5,
            this.button_yanshen,
            this.button_biaochi,
            this.button_3d});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1200, 28);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // button_Back
            // 
            this.button_Back.AutoSize = false;
            this.button_Back.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.button_Back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_Back.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_Back.ForeColor = System.Drawing.Color.White;
            this.button_Back.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_Back.Margin = new System.Windows.Forms.Padding(0, 1, 2, 2);
            this.button_Back.Name = "button_wangou";
            this.button_Back.Size = new System.Drawing.Size(40, 25);
            this.button_Back.Text = "返回";
            this.button_Back.ToolTipText = "返回主界面";
            this.button_Back.Visible = false;
            this.button_Back.Click += new System.EventHandler(this.button_Back_Click);
            // 
            // button_botFloor
            // 
            this.button_botFloor.Image = ((System.Drawing.Image)(resources.GetObject("button_botFloor.Image")));
            this.button_botFloor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_botFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_botFloor.Name = "button_botFloor";
            this.button_botFloor.Size = new System.Drawing.Size(54, 25);
            this.button_botFloor.Text = "下层筋";
            this.button_botFloor.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // button_curFloor
            // 
            this.button_curFloor.Image = ((System.Drawing.Image)(resources.GetObject("button_curFloor.Image")));
            this.button_curFloor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_curFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_curFloor.Margin = new System.Windows.Forms.Padding(-3, 1, 0, 2);
            this.button_curFloor.Name = "button_curFloor";
            this.button_curFloor.Size = new System.Drawing.Size(54, 25);
            this.button_curFloor.Text = "本层筋";
            this.button_curFloor.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // button_topFloor
            // 
            this.button_topFloor.Image = ((System.Drawing.Image)(resources.GetObject("button_topFloor.Image")));
            this.button_topFloor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_topFloor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_topFloor.Margin = new System.Windows.Forms.Padding(-3, 1, 0, 2);
            this.button_topFloor.Name = "button_topFloor";
            this.button_topFloor.Size = new System.Drawing.Size(54, 25);
            this.button_topFloor.Text = "上层筋";
            this.button_topFloor.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 28);
            // 
            // button_tongming
            // 
            this.button_tongming.Image = ((System.Drawing.Image)(resources.GetObject("button_tongming.Image")));
            this.button_tongming.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_tongming.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_tongming.Name = "button_tongming";
            this.button_tongming.Size = new System.Drawing.Size(54, 25);
            this.button_tongming.Text = "统名称";
            this.button_tongming.ToolTipText = "统名称";
            this.button_tongming.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // button_tongjing
            // 
            this.button_tongjing.Image = ((System.Drawing.Image)(resources.GetObject("button_tongjing.Image")));
            this.button_tongjing.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_tongjing.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_tongjing.Margin = new System.Windows.Forms.Padding(-3, 1, 0, 2);
            this.button_tongjing.Name = "button_tongjing";
            this.button_tongjing.Size = new System.Drawing.Size(54, 25);
            this.button_tongjing.Text = "统径通";
            this.button_tongjing.ToolTipText = "统径通长筋配筋";
            this.button_tongjing.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // button_zishen
            // 
            this.button_zishen.Image = ((System.Drawing.Image)(resources.GetObject("button_zishen.Image")));
            this.button_zishen.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_zishen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_zishen.Margin = new System.Windows.Forms.Padding(-3, 1, 0, 2);
            this.button_zishen.Name = "button_zishen";
            this.button_zishen.Size = new System.Drawing.Size(54, 25);
            this.button_zishen.Text = "包括自身";
            this.button_zishen.ToolTipText = "匹配时是否作用于自身柱";
            this.button_zishen.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // button_pipei
            // 
            this.button_pipei.Image = ((System.Drawing.Image)(resources.GetObject("button_pipei.Image")));
            this.button_pipei.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_pipei.Name = "button_pipei";
            this.button_pipei.Size = new System.Drawing.Size(55, 25);
            this.button_pipei.Text = "匹配";
            this.button_pipei.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // button_xuanze
            // 
            this.button_xuanze.Image = ((System.Drawing.Image)(resources.GetObject("button_xuanze.Image")));
            this.button_xuanze.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_xuanze.Name = "button_xuanze";
            this.button_xuanze.Size = new System.Drawing.Size(81, 25);
            this.button_xuanze.Text = "选择钢筋";
            this.button_xuanze.Click += new System.EventHandler(this.toolStripButton9_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 28);
            // 
            // button_wangou
            // 
            this.button_wangou.Image = ((System.Drawing.Image)(resources.GetObject("button_wangou.Image")));
            this.button_wangou.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_wangou.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_wangou.Name = "button_wangou";
            this.button_wangou.Size = new System.Drawing.Size(51, 25);
            this.button_wangou.Text = "弯钩";
            this.button_wangou.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // textBox_wangou
            // 
            this.textBox_wangou.AutoSize = false;
            this.textBox_wangou.Items.AddRange(new object[] {
            "无弯钩",
            "旧规范",
            "规范"});
            this.textBox_wangou.Name = "textBox_wangou";
            this.textBox_wangou.Size = new System.Drawing.Size(50, 27);
            this.textBox_wangou.Text = "无弯钩";
            this.textBox_wangou.ToolTipText = "选择弯钩";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 28);
            // 
            // button_fengding
            // 
            this.button_fengding.Image = ((System.Drawing.Image)(resources.GetObject("button_fengding.Image")));
            this.button_fengding.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_fengding.Name = "button_fengding";
            this.button_fengding.Size = new System.Drawing.Size(55, 25);
            this.button_fengding.Text = "封顶";
            this.button_fengding.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // button_chajin
            // 
            this.button_chajin.Image = ((System.Drawing.Image)(resources.GetObject("button_chajin.Image")));
            this.button_chajin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_chajin.Name = "button_chajin";
            this.button_chajin.Size = new System.Drawing.Size(55, 25);
            this.button_chajin.Text = "插筋";
            this.button_chajin.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 28);
            // 
            // comboBox_lianjie
            // 
            this.comboBox_lianjie.AutoSize = false;
            this.comboBox_lianjie.Items.AddRange(new object[] {
            "0",
            "1/3*H+",
            "H/3"});
            this.comboBox_lianjie.Name = "comboBox_lianjie";
            this.comboBox_lianjie.Size = new System.Drawing.Size(50, 27);
            this.comboBox_lianjie.ToolTipText = "连接长度";
            // 
            // button_reconnect
            // 
            this.button_reconnect.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_reconnect.ForeColor = System.Drawing.Color.Black;
            this.button_reconnect.Image = ((System.Drawing.Image)(resources.GetObject("button_reconnect.Image")));
            this.button_reconnect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_reconnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_reconnect.Name = "button_reconnect";
            this.button_reconnect.Size = new System.Drawing.Size(52, 25);
            this.button_reconnect.Text = "重连";
            this.button_reconnect.ToolTipText = "重新连接";
            this.button_reconnect.Click += new System.EventHandler(this.button_reconnect_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 28);
            // 
            // button_liandong
            // 
            this.button_liandong.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_liandong.ForeColor = System.Drawing.Color.Black;
            this.button_liandong.Image = ((System.Drawing.Image)(resources.GetObject("button_liandong.Image")));
            this.button_liandong.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_liandong.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.button_liandong.Name = "button_liandong";
            this.button_liandong.Size = new System.Drawing.Size(76, 25);
            this.button_liandong.Text = "联动编辑";
            this.button_liandong.ToolTipText = "打开联动编辑";
            this.button_liandong.Click += new System.EventHandler(this.button_liandong_Click);
            // 
            // button_changduan
            // 
            this.button_changduan.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_changduan.ForeColor = System.Drawing.Color.Black;
            this.button_changduan.Image = ((System.Drawing.Image)(resources.GetObject("button_changduan.Image")));
            this.button_changduan.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_changduan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_changduan.Name = "button_changduan";
            this.button_changduan.Size = new System.Drawing.Size(58, 25);
            this.button_changduan.Text = "长短换";
            this.button_changduan.ToolTipText = "长短筋互换";
            this.button_changduan.Click += new System.EventHandler(this.button_changduan_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 28);
            // 
            // button_jiaojin_zhimao
            // 
            this.button_jiaojin_zhimao.Image = ((System.Drawing.Image)(resources.GetObject("button_jiaojin_zhimao.Image")));
            this.button_jiaojin_zhimao.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_jiaojin_zhimao.Name = "button_jiaojin_zhimao";
            this.button_jiaojin_zhimao.Size = new System.Drawing.Size(81, 25);
            this.button_jiaojin_zhimao.Text = "角筋直锚";
            this.button_jiaojin_zhimao.ToolTipText = "角筋直锚：103";
            this.button_jiaojin_zhimao.Click += new System.EventHandler(this.button_jiaojin_zhimao_Click);
            // 
            // button_jiaojin_setting
            // 
            this.button_jiaojin_setting.AutoSize = false;
            this.button_jiaojin_setting.BackColor = System.Drawing.Color.Gainsboro;
            this.button_jiaojin_setting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_jiaojin_setting.Image = ((System.Drawing.Image)(resources.GetObject("button_jiaojin_setting.Image")));
            this.button_jiaojin_setting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_jiaojin_setting.Margin = new System.Windows.Forms.Padding(-2, 1, 0, 2);
            this.button_jiaojin_setting.Name = "button_jiaojin_setting";
            this.button_jiaojin_setting.Size = new System.Drawing.Size(32, 20);
            this.button_jiaojin_setting.Text = "角筋";
            this.button_jiaojin_setting.ToolTipText = "角筋直锚设置";
            this.button_jiaojin_setting.Click += new System.EventHandler(this.button_jiaojin_setting_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 28);
            // 
            // button_yanshen
            // 
            this.button_yanshen.Image = ((System.Drawing.Image)(resources.GetObject("button_yanshen.Image")));
            this.button_yanshen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_yanshen.Name = "button_yanshen";
            this.button_yanshen.Size = new System.Drawing.Size(55, 25);
            this.button_yanshen.Text = "延伸";
            this.button_yanshen.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // button_biaochi
            // 
            this.button_biaochi.Image = ((System.Drawing.Image)(resources.GetObject("button_biaochi.Image")));
            this.button_biaochi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_biaochi.Name = "button_biaochi";
            this.button_biaochi.Size = new System.Drawing.Size(55, 25);
            this.button_biaochi.Text = "尺寸线";
            this.button_biaochi.Click += new System.EventHandler(this.button_biaochi_Click);
            // 
            // button_3d
            // 
            this.button_3d.Image = ((System.Drawing.Image)(resources.GetObject("button_3d.Image")));
            this.button_3d.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_3d.Name = "button_3d";
            this.button_3d.Size = new System.Drawing.Size(47, 23);
            this.button_3d.Text = "3D";
            this.button_3d.Click += new System.EventHandler(this.button_3d_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "OFF.png");
            this.imageList1.Images.SetKeyName(1, "ON.png");
            // 
            // drawing2
            // 
            this.drawing2.BackColor = System.Drawing.Color.Black;
            this.drawing2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drawing2.Location = new System.Drawing.Point(0, 0);
            this.drawing2.MousePoint2 = new System.Drawing.Point(0, 0);
            this.drawing2.Name = "drawing2";
            this.drawing2.Ortho3D_Angle_X = 0D;
            this.drawing2.Ortho3D_Angle_Y = 0D;
            this.drawing2.Ortho3D_Angle_Z = 0D;
            this.drawing2.Record_Allow = false;
            this.drawing2.ShowType = false;
            this.drawing2.Size = new System.Drawing.Size(816, 572);
            this.drawing2.TabIndex = 1;
            this.drawing2.MouseEnter += new System.EventHandler(this.drawing2_MouseEnter_1);
            // 
            // cMenuStrip_canzhao
            // 
            this.cMenuStrip_canzhao.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设为参照ToolStripMenuItem});
            this.cMenuStrip_canzhao.Name = "cMenuStrip_canzhao";
            this.cMenuStrip_canzhao.Size = new System.Drawing.Size(131, 28);
            // 
            // 设为参照ToolStripMenuItem
            // 
            this.设为参照ToolStripMenuItem.Name = "设为参照ToolStripMenuItem";
            this.设为参照ToolStripMenuItem.Size = new System.Drawing.Size(130, 24);
            this.设为参照ToolStripMenuItem.Text = "设为参照";
            this.设为参照ToolStripMenuItem.Click += new System.EventHandler(this.设为参照ToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 28);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.drawing1);
            this.splitContainer1.Panel1MinSize = 100;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.drawing2);
            this.splitContainer1.Panel2MinSize = 100;
            this.splitContainer1.Size = new System.Drawing.Size(1200, 572);
            this.splitContainer1.SplitterDistance = 380;
            this.splitContainer1.TabIndex = 2;
            // 
            // drawing1
            // 
            this.drawing1.BackColor = System.Drawing.Color.Black;
            this.drawing1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drawing1.Location = new System.Drawing.Point(0, 0);
            this.drawing1.MousePoint2 = new System.Drawing.Point(0, 0);
            this.drawing1.Name = "drawing1";
            this.drawing1.Ortho3D_Angle_X = 0D;
            this.drawing1.Ortho3D_Angle_Y = 0D;
            this.drawing1.Ortho3D_Angle_Z = 0D;
            this.drawing1.Record_Allow = false;
            this.drawing1.ShowType = false;
            this.drawing1.Size = new System.Drawing.Size(380, 572);
            this.drawing1.TabIndex = 2;
            this.drawing1.MouseEnter += new System.EventHandler(this.drawing1_MouseEnter_1);
            // 
            // MenuItem_tt
            // 
            this.MenuItem_tt.Name = "MenuItem_tt";
            this.MenuItem_tt.Size = new System.Drawing.Size(117, 24);
            this.MenuItem_tt.Text = "套筒";
            // 
            // MenuItem_dj
            // 
            this.MenuItem_dj.Name = "MenuItem_dj";
            this.MenuItem_dj.Size = new System.Drawing.Size(117, 24);
            this.MenuItem_dj.Text = "单焊";
            // 
            // MenuItem_dm
            // 
            this.MenuItem_dm.Name = "MenuItem_dm";
            this.MenuItem_dm.Size = new System.Drawing.Size(117, 24);
            this.MenuItem_dm.Text = "搭接";
            // 
            // MenuItem_sm
            // 
            this.MenuItem_sm.Name = "MenuItem_sm";
            this.MenuItem_sm.Size = new System.Drawing.Size(117, 24);
            this.MenuItem_sm.Text = "双焊";
            // 
            // MenuItem_dh
            // 
            this.MenuItem_dh.Name = "MenuItem_dh";
            this.MenuItem_dh.Size = new System.Drawing.Size(117, 24);
            this.MenuItem_dh.Text = "对焊";
            // 
            // textBox_len
            // 
            this.textBox_len.BackColor = System.Drawing.Color.Moccasin;
            this.textBox_len.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_len.MaxLength = 10;
            this.textBox_len.Name = "textBox_len";
            this.textBox_len.Size = new System.Drawing.Size(45, 17);
            this.textBox_len.Text = "100";
            this.textBox_len.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // cMenuStrip_dj
            // 
            this.cMenuStrip_dj.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItem_tt,
            this.MenuItem_dj,
            this.MenuItem_dh,
            this.MenuItem_dm,
            this.MenuItem_sm,
            this.textBox_len});
            this.cMenuStrip_dj.Name = "cMenuStrip_dj";
            this.cMenuStrip_dj.Size = new System.Drawing.Size(118, 143);
            this.cMenuStrip_dj.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cMenuStrip_dj_ItemClicked);
            // 
            // EVForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1200, 600);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EVForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormEVW";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EVForm_FormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EVForm_KeyDown);
            this.Resize += new System.EventHandler(this.EVForm_Resize);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.cMenuStrip_canzhao.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.cMenuStrip_dj.ResumeLayout(false);
            this.cMenuStrip_dj.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
