/*
 * Edits one column detail (a QuaveroT) on a Drawing canvas. The constructor hooks Draw, EndDraw
 * and thisGetTextBox into the canvas as callbacks, and Load pushes the detail's entities onto it.
 * The toolbar handlers only swap the canvas's active Tool, and each of them checks the current bar
 * or stirrup spec first. Draw dimensions the outline and stores clickable labels; editing one
 * moves outline vertices through textBox_LeaveX or textBox_LeaveY. Back copies the canvas entities
 * into the detail, rebuilds its stirrup data in SetGuJin, clears the canvas and hands control back
 * to formMain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Enchor;
using Cherry;
using Bamboo;
using WallColumn.柱大样;
using WallColumn.柱大样绘制;

namespace WallColumn
{
    public partial class FormDaYanEdit : Form
    {
        /// <summary>
        /// The detail being edited. Every tool handler returns early while it is null.
        /// </summary>
        QuaveroT Quavero = null;
        FormMain formMain;
        /// <summary>
        /// Dimension labels rebuilt on each Draw pass. thisGetTextBox hit-tests the mouse point
        /// against this list.
        /// </summary>
        List<SHXBox> SHXBoxS = new List<SHXBox>();
        /// <summary>
        /// Bar count remembered by JBZJString for when the combo text carries none. The getter
        /// keeps it at 1 or more.
        /// </summary>
        int JUSL = 1;

        public FormDaYanEdit(QuaveroT dy,FormMain formMain1)
        {
            InitializeComponent();

            // KeyPreview lets the form's KeyDown handler see keys before the focused child control
            // does.
            this.KeyPreview = true;

            Quavero = dy;

            formMain = formMain1;

            // The canvas starts with a 常规操作 instance as both Tool and UpTool. The toolbar handlers
            // later replace only Tool.
            drawing.UpTool = new 常规操作();
            drawing.Tool = new 常规操作();

            // The canvas receives Draw and EndDraw as its StartDraw and EndDraw callbacks, and
            // passes itself to each.
            drawing.StartDraw = Draw;
            drawing.EndDraw = EndDraw;

            // Lets the canvas ask for an inline editor at a point. thisGetTextBox answers null
            // when no dimension label is hit.
            drawing.GetTextBox = thisGetTextBox;
        }

        private void DaYanForm_Load(object sender, EventArgs e)
        {
            SetValue(Quavero);
        }

        public void SetValue(QuaveroT dy1)
        {
            // Only Boxs is null-checked here; Arcs, GuJins and Labelings must already be lists.
            Quavero = dy1;
            
            if (Quavero.Boxs != null) drawing.AddEntity(Quavero.Boxs);

            for (int i = 0; i < Quavero.Arcs.Count; i++) drawing.AddEntity(Quavero.Arcs[i]);

            for (int i = 0; i < Quavero.GuJins.Count; i++) drawing.AddEntity(Quavero.GuJins[i]);

            for (int i = 0; i < Quavero.Labelings.Count; i++) drawing.AddEntity(Quavero.Labelings[i]);

            // Both text boxes are parsed back into the detail by SetGuJin when the user leaves
            // with Back.
            textBox_gujin.Text = Quavero.GuJinZJ.ToString();

            textBox_hexingu.Text = Quavero.hexingu.ToString();

            drawing.Focus();

            // ShowAll fits everything first, and ShowDraw then re-zooms to the outline with
            // margins when an outline exists.
            drawing.ShowAll();

            ShowDraw();
        }


        private void DaYanForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void Draw(Drawing f)
        {
            // Cleared first so labels from the previous frame can never be hit-tested.
            SHXBoxS.Clear();

            // Only the first ColumnLine is dimensioned. Its distinct vertex X and Y values, sorted
            // ascending, define the dimension chains.
            List<ColumnLine> LS = drawing.OfType<ColumnLine>();
            if (LS.Count == 0) return;

            List<double> X = new List<double>();
            List<double> Y = new List<double>();

            X.AddRange(LS[0].GetX());
            Y.AddRange(LS[0].GetY());

            X = X.Distinct().OrderBy(x => x).ToList();
            Y = Y.Distinct().OrderBy(y => y).ToList();

            if (X.Count == 0 || Y.Count == 0) return;

            // Horizontal chain: a baseline 200 below the lowest Y, an extension line at each X, a
            // tick at each crossing, and a label midway between neighbours. For X = 0, 400, 1000
            // the labels read "400" at x=200 and "600" at x=700.
            if (X.Count > 1)
            {
                ZAN.DrawLine(Color3ub.Lime, X[0] - 50, Y[0] - 200, X.Last() + 50, Y[0] - 200, 0);

                for (int i = 0; i < X.Count; i++)
                {
                    ZAN.DrawLine(Color3ub.Lime, X[i], Y[0] - 100, X[i], Y[0] - 250, 0);

                    ZAN.DrawLineS(Color3ub.Lime, new double[] { X[i] - 13, Y[0] - 213, X[i] + 13, Y[0] - 187 }, 10, false);

                    if (i > 0)
                    {
                        // Gaps that round to 0 get no label and so cannot be edited.
                        int z = (int)Math.Round(X[i] - X[i - 1]);
                        if (z > 0)
                        {
                            SHXBox R = new SHXBox(Color3ub.Lime,
                                 z.ToString(),
                                 new Point2D((X[i] + X[i - 1]) / 2, Y[0] - 190, 0),
                                 80, 0, 1, 0.7);
                            // A tells thisGetTextBox which handler to use (0 horizontal, 1
                            // vertical). Tag keeps the right-hand coordinate and the unrounded gap
                            // for textBox_LeaveX.
                            R.A = 0;
                            R.Tag = new double[] { X[i], X[i] - X[i - 1] };
                            SHXBoxS.Add(R);
                        }
                    }
                }
            }
            if (Y.Count > 1)
            {
                ZAN.DrawLine(Color3ub.Lime, X[0] - 150, Y[0] - 50, X[0] - 150, Y.Last() + 50, 0);

                for (int i = 0; i < Y.Count; i++)
                {
                    ZAN.DrawLine(Color3ub.Lime, X[0] - 100, Y[i], X[0] - 200, Y[i], 0);

                    ZAN.DrawLineS(Color3ub.Lime, new double[] { X[0] - 163, Y[i] + 13, X[0] - 137, Y[i] - 13 }, 10, false);

                    if (i > 0)
                    {
                        int z = (int)Math.Round(Y[i] - Y[i - 1]);
                        if (z > 0)
                        {
                            SHXBox R = new SHXBox(Color3ub.Lime,
                              z.ToString(),
                              new Point2D(X[0] - 160, (Y[i] + Y[i - 1]) / 2, 0),
                              80, 90, 1, 0.7);
                            R.A = 1;
                            // Tag keeps the upper coordinate and the gap, which textBox_LeaveY
                            // reads.
                            R.Tag = new double[] { Y[i], Y[i] - Y[i - 1] };
                            SHXBoxS.Add(R);
                        }
                    }
                }
            }
        }

        private void EndDraw(Drawing f)
        {
            // Builds a bar summary. The specs are sorted by diameter, largest first, and adjacent
            // equal RepStrings are counted as runs joined by ┿. For example, specs A, A, B give
            // "2A┿1B". Specs with equal diameter but different strings can form separate runs.
            List<Z_Bar> LJ = drawing.OfType<Z_Bar>();

            List<JB_ZJ> LS = LJ.Select(a => a.JBZJ).ToList();

            Func<JB_ZJ, JB_ZJ, int> sortFun = new Func<JB_ZJ, JB_ZJ, int>(delegate (JB_ZJ a, JB_ZJ b)
            {
                if (a.ZJ > b.ZJ) return -1;
                else if (a.ZJ < b.ZJ) return 1;
                else return 0;
            });

            ZAN.OrderBy(LS, sortFun);

            string str = "";
            string repStr = "";
            int n = 0;

            foreach (JB_ZJ zj in LS)
            {
                string repStr1 = zj.RepString;
                if (repStr1 != repStr && n > 0)
                {
                    str += (str == "" ? "" : "┿") + n.ToString() + repStr;

                    repStr = repStr1;
                    n = 0;
                }
                repStr = repStr1;
                n++;
            }

            // Flushes the last run, which the loop only counts.
            if (n > 0) str += (str == "" ? "" : "┿") + n.ToString() + repStr;

            if (str == "") return;

            // Both summary lines sit near the DrawBox X1/Y1 corner. Offsets and height are scaled
            // by ZoomNum so they keep a constant on-screen size. The second line shows the
            // detail's stirrup spec.
            ZAN.DrawString(Color3ub.White,
                str,
                new Point2D(f.DrawBox.X1 + 5 * f.ZoomNum,
                 f.DrawBox.Y1 + 5 * f.ZoomNum, 0),
                30 * f.ZoomNum, 0,0,0.7);

            ZAN.DrawString(Color3ub.White,
               Quavero.GuJinZJ.RepString,
               new Point2D(f.DrawBox.X1 + 5 * f.ZoomNum,
                f.DrawBox.Y1 + 37 * f.ZoomNum, 0),
               30 * f.ZoomNum, 0,0,0.7);

            // Stirrup descriptions are listed starting 300 right of and 100 below the box's X2/Y2
            // corner, moving down 100 per stirrup. The selected stirrup is drawn red.
            ColumnBox Box = (ColumnBox)(dynamic)drawing.First(t => t is ColumnBox);
            if (Box != null)
            {
                List<ColumnGuJin> GS = drawing.OfType<ColumnGuJin>();

                Box2D box = Box.DBox();
                double X1 = box.X2 + 300;
                double Y1 = box.Y2 - 100;

                foreach (ColumnGuJin G in GS)
                {
                    float gjZJ = GujinZJ(G);

                    ZAN.DrawString(G.isSelected ? Color3ub.Red : Color3ub.White,
                        G.GetText(Quavero.Floor.Bf1,Quavero.Floor.Bf2,Box,LJ,gjZJ),
                        new Point2D(X1, Y1, 0),
                        80, 0,0,0.7);

                    Y1 -= 100;
                }
            }
        }

        /// <summary>
        /// Diameter lookup order: a Labeling intersecting the stirrup wins, then a positive
        /// diameter parsed from textBox_gujin, and otherwise 8.
        /// </summary>
        public float GujinZJ(ColumnGuJin G)
        {
            Labeling L = drawing.OfType<Labeling>().ToList().
                                FirstOrDefault(e => e.Intersect(G));
            if (L != null) return L.BiaoZhu.ZJ;

            JB_ZJ_2JJ YJ = new JB_ZJ_2JJ(textBox_gujin.Text);
            if (YJ.ZJ > 0) return YJ.ZJ;
            return 8;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            // The combo text converts implicitly to JB_ZJ. A zero diameter blocks the tool.
            if (((JB_ZJ)textBox_jbzj.Text).ZJ == 0f)
            {
                MessageBox.Show("请选择合适的箍筋直径", "注意");
            }
            else
            {
                drawing.Tool = new 框选柱筋(this);
            }
        }

        /// <summary>
        /// Spec string (count, JB, ZJ) that the tools constructed with this form can read and
        /// write.
        /// </summary>
        public string JBZJString
        {
            get
            {
                // A spec with no count is parsed again with the remembered count in front, so a
                // bare diameter keeps the last count seen.
                SL_JB_ZJ slJBZJ = new SL_JB_ZJ(textBox_jbzj.Text);
                if (slJBZJ.SL == 0)
                    slJBZJ = new SL_JB_ZJ(JUSL + textBox_jbzj.Text);

                if (slJBZJ.SL > 0) JUSL = slJBZJ.SL;

                // Keeps the count at 1 or more even when the parsed count is negative.
                if (JUSL < 1) JUSL = 1;

                return new SL_JB_ZJ(JUSL,slJBZJ.JB,slJBZJ.ZJ).ToString();
            }
            set
            {
                // When the value has a positive diameter, only JB and ZJ go back into the combo
                // and the count goes to JUSL. Otherwise the whole value is read as a number and,
                // if positive, becomes the count.
                SL_JB_ZJ slJBZJ = new SL_JB_ZJ(value);

                if (slJBZJ.ZJ > 0)
                {
                    textBox_jbzj.Text = slJBZJ.JB + slJBZJ.ZJ.ToString();
                    if (slJBZJ.SL > 0) JUSL = slJBZJ.SL;
                }
                else
                {
                    int n = (int)ZAN.CDbl(value);
                    if (n > 0)
                        JUSL = n;
                }
            }
        }



        //放置柱筋

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            // The combo text is converted implicitly; a zero diameter stops the tool from
            // starting.
            JB_ZJ zj = textBox_jbzj.Text;

            zj = textBox_jbzj.Text;
            if (zj.ZJ == 0f)
            {
                MessageBox.Show("请选择合适的柱筋直径", "注意");
            }
            else
            {
                drawing.Tool = new 放置柱筋(this);
            }        
        }



        //绘制箍筋

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            drawing.Tool = new 绘制箍筋();
        }


        //设置角筋

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            JB_ZJ zj = textBox_jbzj.Text;

            if (zj.ZJ == 0f)
            {
                MessageBox.Show("请选择合适的柱筋直径", "注意");
            }
            else
            {
                // Corner bars need a box outline with at least 3 vertices. The combo spec string
                // is passed to AddZ_Bar.
                ColumnBox Box = (ColumnBox)(dynamic)drawing.First(m => m is ColumnBox);

                if (Box == null) return;

                if (Box.Count < 3)
                {
                    MessageBox.Show("注意", "无有效角筋识别");
                }
                else
                {
                    Box.AddZ_Bar(zj.ToString());
                }
            }
        }

        private void ShowDraw()
        {
            // The extra 500 on the right leaves room for the stirrup texts that EndDraw places 300
            // right of the box.
            ColumnLine line = (ColumnLine)(dynamic)drawing.First(m => m is ColumnLine);

            if (line != null)
            {
                Box2D B = line.DBox();
                drawing.ShowAll(new Box2D(B.X1 - 300, B.Y1 - 300, B.X2 + 500, B.Y2+300));
            }
            else
                drawing.ShowAll();
        }

        //长方箍筋

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            drawing.Tool = new 画矩形箍筋();
        }


        //设置长短

        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            drawing.Tool = new 设置长短();
        }

        //放置原位标注

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            // The labelling tool starts with the detail's current stirrup spec.
            drawing.Tool = new 放置原位标注(Quavero.GuJinZJ.ToString());
        }

        //柱筋均布

        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            JB_ZJ zj = textBox_jbzj.Text;

            if (zj.ZJ == 0f)
            {
                MessageBox.Show("请选择合适的柱筋直径","注意");
            }
            else
            {
                drawing.Tool = new 柱筋均布(this);
            }
        }

        /// <summary>
        /// First ColumnLine on the canvas, that is, the outline that Draw dimensions and the Leave
        /// handlers edit.
        /// </summary>
        public ColumnLine BianKuang
        {
            get
            {
                return (ColumnLine)(dynamic)drawing.First(m => m is ColumnLine);
            }
        }

        public void InsertArc()
        {
            ColumnLine BianKuang = this.BianKuang;

            if (BianKuang != null) BianKuang.InsertArc();
        }

        //相切、垂直

        private void toolStripButton12_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;

            ColumnLine BianKuang = this.BianKuang;

            // For an arc outline, the radius is assigned to itself and the pinch points are
            // refreshed; other outlines get the bar-alignment tool instead.
            if (BianKuang != null && BianKuang is ColumnArc)
            {
                (BianKuang as ColumnArc).Radius = (BianKuang as ColumnArc).Radius;
                drawing.UpdatePinch();
            }
            else
                drawing.Tool = new 对齐柱筋();
        }


        //设置箍筋

        private void SetGuJin()
        {
            //旧箍筋

            GuJinData OldGj = Quavero.GuJinDataS.FirstOrDefault(d =>
                                   d.JJ1 == Quavero.GuJinZJ.JJ &&
                                   d.JJ2 == Quavero.GuJinZJ.JJ2);

            //新箍筋

            JB_ZJ_2_2JJ YJ = new JB_ZJ_2_2JJ(textBox_gujin.Text);

            // An empty ToString means the text did not parse, and the old GuJinZJ is kept. OldGj
            // was looked up before this overwrite, so it reflects the spacing pair from before the
            // edit.
            string str = YJ.ToString();

            if (str != "") Quavero.GuJinZJ = new JB_ZJ_2_2JJ(str); ;

            //核心箍筋

            JB_ZJ_JJ hxg = textBox_hexingu.Text;

            // A core hoop is accepted only with a positive ZJ1 and a nonzero JJ1. Its spacing is
            // then copied to JJ3 of every existing entry.
            if (hxg.ZJ1 > 0 && hxg.JJ1 != 0)
            {
                Quavero.hexingu = hxg;

                foreach (GuJinData d in Quavero.GuJinDataS)
                {
                    d.JJ3 = (int)hxg.JJ1;
                }
            }

            //所有箍筋

            JB_ZJ_2_2JJ gjYJ = Quavero.GuJinZJ;

            // Collects the distinct (JJ, JJ2) spacing pairs needed: the main spec's pair when JJ >
            // 0, plus the pair of each label's spec.
            List<int[]> NewGjS = new List<int[]>();

            if (gjYJ.JJ > 0) NewGjS.Add(new int[] { gjYJ.JJ,gjYJ.JJ2 });

            for (int i = 0; i < Quavero.Labelings.Count; i++)
            {
                YJ = Quavero.Labelings[i].BiaoZhu;

                bool isAdd = true;

                for (int j = 0; j < NewGjS.Count; j++)
                {
                    if (NewGjS[j][0] == YJ.JJ && NewGjS[j][1] == YJ.JJ2)
                    {
                        isAdd = false;
                        break;
                    }
                }

                if(isAdd)NewGjS.Add(new int[] { YJ.JJ,YJ.JJ2 });
            }

            //筛选出箍筋

            for (int i = Quavero.GuJinDataS.Count - 1; i >= 0; --i)
            {
                // Walking backwards keeps RemoveAt indices valid. An entry whose pair is needed is
                // kept and its pair consumed; other entries are removed. For example, existing
                // (100,200),(150,0) with needs (100,200),(100,0) keeps the first, removes the
                // second and leaves (100,0) to be added.
                GuJinData gujin=Quavero.GuJinDataS[i];
                
                int[] ints = NewGjS.FirstOrDefault(d => d[0] == gujin.JJ1 && d[1] == gujin.JJ2);

                if (ints == null)
                {
                    Quavero.GuJinDataS.RemoveAt(i);
                }
                else
                {
                    NewGjS.Remove(ints);
                }
            }

            for (int i = 0; i < NewGjS.Count; i++)
            {
                // New entries take JJ3 from hexingu, which the step above has already updated when
                // the core text parsed.
                GuJinData gj = new GuJinData(NewGjS[i][0],NewGjS[i][1],(int)Quavero.hexingu.JJ1);
                gj.Quavero = Quavero;

                // New entries inherit TY, LY and BY from the pre-edit entry. Jm1Y and Jm2Y are
                // copied only when both entries have a second spacing or neither does. Otherwise
                // JiShan gets CD = TY − BY and GS = (int)(TY − LY); for example, TY 3000, LY 2500
                // and BY 0 give 3000 and 500.
                if (OldGj != null)
                {
                    gj.TY = OldGj.TY;
                    gj.LY = OldGj.LY;
                    gj.BY = OldGj.BY;

                    if ((OldGj.JJ2 > 0 && gj.JJ2 > 0) ||
                        (OldGj.JJ2 == 0 && gj.JJ2 == 0))
                    {
                        gj.Jm1Y = OldGj.Jm1Y;
                        gj.Jm2Y = OldGj.Jm2Y;
                    }
                    else
                    {
                        double CD = OldGj.TY - OldGj.BY;
                        int GS = (int)(OldGj.TY - OldGj.LY);
                        gj.JiShan(CD, GS);
                    }
                }
                else
                    gj.JiShan();

                Quavero.GuJinDataS.Add(gj);
            }
        }


        /// <summary>
        /// Normalises the typed spec on leave. Text that does not parse reverts to the detail's
        /// current spec.
        /// </summary>
        private void toolStripTextBox2_Leave(object sender, EventArgs e)
        {
            JB_ZJ_2_2JJ YJ = new JB_ZJ_2_2JJ(textBox_gujin.Text);

            string str = YJ.ToString();

            if (str != "") textBox_gujin.Text = str;
            else
                textBox_gujin.Text = Quavero.GuJinZJ.ToString();
        }


        //画直线

        private void toolStripButton16_Click(object sender, EventArgs e)
        {
            drawing.Tool = new ToolLine2();
        }


        private void toolStripButton17_Click(object sender, EventArgs e)
        {
            drawing.Tool = new ToolLine3();
        }
        

        //弯钩设置

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem TSMI = (ToolStripMenuItem)sender;
            string str = (string)TSMI.Tag;
            // Each hook menu item stores "0" to "3" in Tag, and that number is passed to 弯钩设置 as
            // its mode.
            uint jj = (uint)ZAN.CDbl(str);

            drawing.Tool = new 弯钩设置(jj);
        }

        private TextBox thisGetTextBox(Point2D mp)
        {
            SHXBox B = SHXBoxS.FirstOrDefault(b => b.Selection(mp));

            if (B != null)
            {
                TextBox wtextbox = null;
                // A, set in Draw, picks the handler that interprets the edited value along X or Y.
                if (B.A == 0)
                    wtextbox = B.CreateTextBox(drawing, textBox_LeaveX, false);
                else
                    wtextbox = B.CreateTextBox(drawing, textBox_LeaveY, false);

                return wtextbox;
            }
            else
                return null;
        }

        private void textBox_LeaveX(SHXBox b, string s)
        {
            // Blank input leaves the outline unchanged.
            if (s.Trim() == "") return;

            double cd = EString.ToDouble(s);

            ColumnLine Bian = (ColumnLine)(dynamic)drawing.First(m => m is ColumnLine);

            if (Bian == null) return;

            if (Bian is ColumnArc)
            {
                // For an arc outline the entered value is a diameter. Values below 100 are
                // ignored, and the radius becomes half the value.
                if (cd < 100) return;
                (Bian as ColumnArc).Radius = cd / 2;
            }
            else
            {
                double[] ss = (double[])b.Tag;
                // Shift = old gap − new gap. Every vertex at or right of the label's right
                // coordinate moves left by it. For example, a gap of 400 ending at X=400 edited to
                // 500 gives −100, so those vertices move right 100. Created then rebuilds the box.
                double X = ss[1] - cd;

                if (X == 0) return;

                ColumnBox Box = (ColumnBox)Bian;

                for (int i = 0; i < Box.Count; i++)
                {
                    if(Box[i].X>=ss[0])
                    {
                        Box[i] -= new VECTOR2D(X, 0);
                    }
                }

                Box.Created();
            }
        }

        private void textBox_LeaveY(SHXBox b, string s)
        {
            if (s.Trim() == "") return;

            double cd = EString.ToDouble(s);

            ColumnLine Bian = (ColumnLine)(dynamic)drawing.First(m => m is ColumnLine);

            if (Bian == null) return;

            if (Bian is ColumnArc)
            {
                if (cd < 100) return;
                ((ColumnArc)Bian).Radius = cd / 2;
            }
            else        
            {
                double[] ss = (double[])b.Tag;
                // Same rule as textBox_LeaveX along Y: vertices at or above the label's upper
                // coordinate move down by old gap − new gap.
                double X = ss[1] - cd;

                if (X == 0) return;

                // Outlines that are neither an arc nor a box are left unchanged.
                if (!(Bian is ColumnBox)) return;

                ColumnBox Box = (ColumnBox)Bian;

                for (int i = 0; i < Box.Count; i++)
                {
                    if (Box[i].Y >= ss[0])
                    {
                        Box[i] -= new VECTOR2D(0,X);
                    }
                }

                Box.Created();
            }
        }


        private void button_Back_Click(object sender, EventArgs e)
        {
            Back();
        }

        /// <summary>
        /// Order matters: the entities are read back from the canvas before SetGuJin, which reads
        /// Quavero.Labelings, and the canvas is cleared only after both steps.
        /// </summary>
        public void Back()
        {
            if (Quavero != null)
            {
                // Arcs receives the canvas's Z_Bar entities, the same list SetValue put on the
                // canvas from Arcs.
                Quavero.Arcs = drawing.OfType<Z_Bar>().ToList();
                Quavero.GuJins = drawing.OfType<ColumnGuJin>().ToList();
                Quavero.Labelings = drawing.OfType<Labeling>().ToList();

                SetGuJin();

                drawing.Clear();
                // Clearing the selection together with the entities leaves nothing pointing at
                // removed objects when the canvas is reused.
                drawing.Selections = null;

                // Without a formMain the detail is still saved and the canvas still cleared; only
                // the hand-back is skipped.
                if (formMain != null)
                    formMain.FormMin(this);
            }
        }

        private void FormDaYanEdit_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
