/*
 * Edits column detail drawings. A tree lists the details in the project library, a property grid
 * shows the selected one, and a canvas holds its outline, bars, stirrups and labels while it is
 * open. Selecting another node or leaving the form first moves the canvas to the origin and stores
 * its entities back into the open detail's Blocks, so Quavero and the canvas contents must change
 * together. Picking through Execution or Tables fills the canvas, with fallback outlines when no
 * outline is found. On each repaint StartDraw rebuilds the editable dimension texts that
 * thisGetTextBox and the leave handlers use to stretch the outline, and EndDraw overlays bar and
 * stirrup summaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using Cherry;
using Bamboo;
using Enchor;
using Post;
using WallColumn.Distinguish;
using WallColumn.柱大样;

namespace WallColumn
{
    public class DaYanForm : Form
    {
        /// <summary>
        /// The detail currently open on the canvas, or null when none is. While it is open, its
        /// Blocks are only updated when the canvas is stored back by node switching, Back or a
        /// pick, so edits on the canvas are not in Blocks until one of those runs.
        /// </summary>
        QuaveroE Quavero;

        /// <summary>
        /// Reading this property has a side effect: a count greater than 1 in the text box is
        /// written into JUSL. The returned text always combines JUSL with the grade and diameter
        /// parsed from the box, so a box showing "E16" while JUSL is 4 yields an SL_JB_ZJ of count
        /// 4, grade E and size 16.
        /// </summary>
        public string JBZJString
        {
            // Parses the bar text. If it yields no count, the text is parsed again with a leading
            // "1" so a bare grade and size such as "E16" still counts as one. A count above 1 is
            // kept in JUSL, and JUSL never drops below 1.
            get { SL_JB_ZJ see = new SL_JB_ZJ(textBox_jbzj.Text); if (see.SL == 0) see = new SL_JB_ZJ(1 + textBox_jbzj.Text); if (see.SL > 1) JUSL = see.SL; if (JUSL < 1) JUSL = 1; return new SL_JB_ZJ(JUSL, see.JB, see.ZJ).ToString(); }
            // Tries the count-grade-size form first, then grade-size alone, and finally treats the
            // text as a plain count. Only a positive diameter changes the text box, and only a
            // positive count changes JUSL.
            set { SL_JB_ZJ see = new SL_JB_ZJ(value); if (see.ZJ > 0) { textBox_jbzj.Text = (string)see.JB + see.ZJ; if (see.SL > 0) JUSL = see.SL; } else { JB_ZJ jbzj = new JB_ZJ(value); if (jbzj.ZJ > 0) { textBox_jbzj.Text = (string)jbzj.JB + jbzj.ZJ; } else { int cs = (int)ZAN.CDbl(value); if (cs > 0) JUSL = cs; } } }
        }

        /// <summary>
        /// Gives outside callers the first ColumnLine on the canvas. It uses the same lookup as the
        /// dimension, stretch and origin methods below, which all work on that one outline.
        /// </summary>
        public ColumnLine BianKuang
        {
            get { return (ColumnLine)drawing.First(m => m is ColumnLine); }
        }
        /// <summary>
        /// 列表
        /// </summary>
        List<SHXBox> SHXBoxS;
        /// <summary>
        /// 箍筋数量
        /// </summary>
        int JUSL;
        /// <summary>
        /// 选择新的大样
        /// </summary>
        bool boNewQuavero;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DaYanForm(FormMain formMain1)
        {
            // No detail is open until a tree node is selected, and most buttons return early until
            // then.
            Quavero = null;

            // Starts empty so a click before the first repaint finds no dimension text instead of
            // failing on a null list.
            SHXBoxS = new List<SHXBox>();

            // One bar is the starting count. Only JBZJString changes it after this.
            JUSL = 1;

            // Starts on, so the first pick makes a new detail through AutoNewQuavero.
            // button_new_Click toggles it.
            boNewQuavero = true;
            // The host window is set to Normal here and set back to Maximized in Back. SetValue
            // also sizes and pins it.
            formMain = formMain1;
            if (formMain != null)
            {
                formMain.WindowState = FormWindowState.Normal;
            }
            // The designer controls must exist before the canvas lines below can set its tools and
            // events.
            InitializeComponent();
            drawing.UpTool = new 常规操作();
            drawing.Tool = new 常规操作();
            // Both handlers read the canvas on every repaint. StartDraw works from the outline and
            // EndDraw works from the bars and stirrups.
            drawing.StartDraw += new Action<Cherry.Drawing>(StartDraw);
            drawing.EndDraw += new Action<Cherry.Drawing>(EndDraw);
            // The canvas asks this callback for an editor when a point is clicked. Points with no
            // dimension text get null.
            drawing.GetTextBox = new Func<Bamboo.Point2D, TextBox>(thisGetTextBox);
        }

        /// <summary>
        /// 得到节点
        /// </summary>
        /// <param name="dy">大样对象</param>
        /// <returns>TreeNode对象</returns>
        public TreeNode TreeNode(QuaveroE dy)
        {
            // Searches only two levels. Top-level nodes with a null Tag are groups, and only their
            // direct children are compared. A top-level node with a Tag is compared directly. A
            // detail not found at either level returns null.
            if (dy == null) return null;
            foreach (TreeNode fNode in treeView1.Nodes)
            {
                if (fNode.Tag == null)
                {
                    foreach (TreeNode node in fNode.Nodes)
                        if (dy.Equals(node.Tag)) return node;
                    continue;
                }
                if (dy.Equals(fNode.Tag)) return fNode;
            }
            return null;
        }


        private void DaYanForm_Load(object sender, EventArgs e)
        {
            // KeyPreview routes key events to the form before the focused control, so
            // DaYanForm_KeyDown sees them.
            KeyPreview = true;
            SetValue();
        }

        /// <summary>
        /// 初始化显示值
        /// </summary>
        public void SetValue()
        {
            // Clears the canvas and forgets the open detail without storing it. Anything drawn
            // since the last store is dropped when the form loads again.
            drawing.Clear();
            Quavero = null;
            // The tree is rebuilt from the library each time, so nodes added earlier come back
            // from the library's own contents.
            WallData.Engineering.QuaveroKu.FillTreeView(treeView1);
            // Adds one menu item per valid line of the frame library, plus the custom round
            // outline.
            OpenBian();
            // Keeps the host window above others while the form is in use. The pick and scale
            // handlers drop this flag while they work in the other program and set it again
            // afterwards.
            formMain.TopMost = true;
            // Scale and bar size are restored from the saved settings every time the form loads.
            textBox_bili.Text = WallData.xtSetting.zoom;
            textBox_jbzj.Text = WallData.xtSetting.zj;
            // The host window is restored to its saved size, but never smaller than 600×400.
            formMain.Width = System.Math.Max(600, WallData.xtSetting.DYForm_w);
            formMain.Height = System.Math.Max(400, WallData.xtSetting.DYForm_h);
            // No detail is selected yet, so the grid and the floor list start empty before being
            // refilled.
            propertyGrid1.SelectedObject = null;
            comboBox1.Items.Clear();
            // Null and empty floor names are skipped, so only named floors appear in the combo.
            List<string> fName = WallData.Engineering.GetAllFloorName();
            for (int i = 0; i < fName.Count; i++)
            {
                if (fName[i] != null && fName[i] != "")
                    comboBox1.Items.Add(fName[i]);
            }
            if (comboBox1.Items.Count > 0)
            {
                // A stored floor index beyond the list resets to the first floor.
                if (WallData.Engineering.FloorInt >= comboBox1.Items.Count)
                    WallData.Engineering.FloorInt = 0;
                // Setting SelectedIndex here happens before the change handler is attached, so
                // FloorInt is not written back during load.
                comboBox1.SelectedIndex = WallData.Engineering.FloorInt;
            }
            // The handler is attached after the initial selection so loading does not write the
            // index back.
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            // Bar length has a floor of 40 before it is handed to Execution.
            if (WallData.xtSetting.zjLen < 40)
            {
                WallData.xtSetting.zjLen = 40;
            }
            // A stored length of 30, for example, becomes 40 before it reaches Execution.VLIN.
            Execution.VLIN = WallData.xtSetting.zjLen;
            // The label shows "作废" when ZuoChang is true and "正确" otherwise. button_zuoChang_Click
            // keeps the label and tooltip in the same form.
            button_zuoChang.Text = WallData.xtSetting.ZuoChang ? "作废" : "正确";
            button_zuoChang.ToolTipText = "本状态下，拾取柱大样栏的图纸：" + button_zuoChang.Text;
        }



        /// <summary>
        /// 设置默认标高
        /// </summary>
        /// <param name="dy">大样对象</param>
        private void SetBaoGao(QuaveroE dy)
        {
            // Runs only when both elevations are 0. EGao is set to 3 first, so an early return
            // still leaves a 0 to 3 range.
            if (dy.SGao != 0 || dy.EGao != 0) return;
            // Sets a default end elevation of 3 for a detail that has no range.
            dy.EGao = 3;
            if (comboBox1.Items.Count == 0) return;
            // SelectedIndex is -1 when no floor is chosen, and that leaves the 0 to 3 default in
            // place.
            int i = comboBox1.SelectedIndex;
            if (i < 0) return;
            // Guards GetNY against a floor index with no matching row.
            if (comboBox1.SelectedIndex >= WallData.Engineering.dgv1.Rows.Count) return;
            // GetNY returns the floor's start elevation at index 0 and its end at index 1. For
            // example {3, 5.998} gives SGao 3 and EGao 6.
            float[] ga = WallData.Engineering.GetNY(i);
            dy.SGao = ga[0];
            // The end elevation is rounded to two decimals. The start is taken as is.
            dy.EGao = (float)Math.Round(ga[1], 2);

        }

        TextBox thisGetTextBox(Bamboo.Point2D mp)
        {
            // Only dimension texts built by StartDraw can be edited. Clicks anywhere else get no
            // text box.
            SHXBox b = SHXBoxS.FirstOrDefault(m => m.Selection(mp));
            if (b != null)
            {
                TextBox tb = null;
                // A is set in StartDraw: 0 means a horizontal dimension and anything else means a
                // vertical one. The matching leave handler receives the box and the typed text
                // when editing ends.
                if (b.A == 0)
                    tb = b.CreateTextBox(drawing, textBox_LeaveX, false);
                else
                    tb = b.CreateTextBox(drawing, textBox_LeaveY, false);
                return tb;
            }
            return null;
        }

        private void StartDraw(Cherry.Drawing f)
        {
            // Rebuilt on every repaint so hit testing in thisGetTextBox only sees dimensions of
            // the current outline.
            SHXBoxS = new List<SHXBox>();  //每次画之前清除显示字符

            // Only the first outline found is dimensioned, and with no outline the list stays
            // empty so no text box can be opened.
            List<ColumnLine> bianS = drawing.OfType<ColumnLine>();
            if (bianS.Count == 0) return;

            List<double> x1 = new List<double>();
            List<double> y1 = new List<double>();
            // Every outline vertex contributes its X and Y. Duplicates are removed in the next
            // step.
            x1.AddRange(bianS[0].GetX());
            y1.AddRange(bianS[0].GetY());
            // Distinct sorted vertex coordinates, so each gap between neighbours is one dimension
            // segment. Outline x values 0, 200, 500 give segments of 200 and 300.
            x1 = x1.Distinct().OrderBy(x => x).ToList();
            y1 = y1.Distinct().OrderBy(y => y).ToList();
            if (x1.Count == 0 || y1.Count == 0) return;
            // The horizontal chain sits below the lowest Y. The baseline is 200 under it and runs
            // 50 past each end. Each vertex gets an extension line from 100 to 250 below and a
            // short slanted tick centred on the baseline.
            if (x1.Count > 1)
            {
                ZAN.DrawLine(Color3ub.Lime, x1[0] - 50, y1[0] - 200, x1.Last() + 50, y1[0] - 200, 0, 0);
                for (int i = 0; i < x1.Count; i++)
                {
                    ZAN.DrawLine(Color3ub.Lime, x1[i], y1[0] - 100, x1[i], y1[0] - 250, 0, 0);
                    // The tick runs from 13 left and 13 below the baseline point to 13 right and
                    // 13 above it, giving a 26 by 26 diagonal.
                    ZAN.DrawLineS(Color3ub.Lime, new double[] { x1[i] - 13, y1[0] - 213, x1[i] + 13, y1[0] - 187 }, 10, false);
                    if (i > 0)
                    {
                        int dd = (int)Math.Round(x1[i] - x1[i - 1]);
                        // Gaps that round to 0 get no dimension text and so cannot be edited.
                        if (dd <= 0) continue;
                        // The text sits midway between the two vertices and 190 below the lowest
                        // Y, just above the baseline, with height 80.
                        SHXBox ms = new SHXBox(Color3ub.Lime, dd.ToString(), new Point2D((x1[i] + x1[i - 1]) / 2, y1[0] - 190, 0), 80, 0, 1, 0.7);
                        // A selects the edit handler in thisGetTextBox: 0 means a horizontal
                        // dimension edited through textBox_LeaveX, 1 means a vertical one edited
                        // through textBox_LeaveY.
                        ms.A = 0;
                        // Tag holds the segment's far coordinate and its current length.
                        // textBox_LeaveX and textBox_LeaveY read exactly these two values.
                        ms.Tag = new double[] { x1[i], x1[i] - x1[i - 1] };
                        SHXBoxS.Add(ms);
                    }

                }
            }
            // The vertical chain mirrors the horizontal one. Its baseline is 150 left of the
            // smallest X, its extension lines run from 100 to 200 left, and the texts are rotated
            // 90 degrees at 160 left.
            if (y1.Count > 1)
            {
                ZAN.DrawLine(Color3ub.Lime, x1[0] - 150, y1[0] - 50, x1[0] - 150, y1.Last() + 50, 0, 0);
                for (int i = 0; i < y1.Count; i++)
                {
                    ZAN.DrawLine(Color3ub.Lime, x1[0] - 100, y1[i], x1[0] - 200, y1[i], 0, 0);
                    ZAN.DrawLineS(Color3ub.Lime, new double[] { x1[0] - 163, y1[i] + 13, x1[0] - 137, y1[i] - 13 }, 10, false);
                    if (i > 0)
                    {
                        int dd = (int)Math.Round(y1[i] - y1[i - 1]);
                        if (dd <= 0) continue;
                        SHXBox ms = new SHXBox(Color3ub.Lime, dd.ToString(), new Point2D(x1[0] - 160, (y1[i] + y1[i - 1]) / 2, 0), 80, 90, 1, 0.7);
                        ms.A = 1;
                        // Same Tag layout as the horizontal case: the segment's upper coordinate
                        // and its current length, read by textBox_LeaveY.
                        ms.Tag = new double[] { y1[i], y1[i] - y1[i - 1] };
                        SHXBoxS.Add(ms);
                    }

                }
            }

        }

        private void EndDraw(Cherry.Drawing f)
        {
            // With no detail open, no summary is drawn even if the canvas holds entities.
            if (Quavero == null) return;
            List<Z_Bar> sj = drawing.OfType<Z_Bar>();
            // Only the grade and diameter of each bar take part in the summary. Positions are
            // ignored.
            List<JB_ZJ> jbzj = sj.Select(a => a.JBZJ).ToList();
            // Sorts by descending diameter so bars of the same size sit next to each other. The
            // loop then counts runs of equal RepString, so runs A, A, B give "2A+1B".
            Func<JB_ZJ, JB_ZJ, int> xrz = delegate (JB_ZJ aa, JB_ZJ b)
            {
                if (aa.ZJ > b.ZJ) { return -1; }
                else if (aa.ZJ < b.ZJ) { return 1; }
                return 0;
            };
            // The comparer returns -1 when the first diameter is larger, so the list ends up in
            // descending diameter order.
            ZAN.OrderBy(jbzj, xrz);
            string size = "";
            string 表达 = "";
            int 数量 = 0;
            foreach (JB_ZJ c in jbzj)
            {

                string bd = c.RepString;
                // Flushes the previous run only when the text changes and the run is not empty, so
                // the first bar never emits "0".
                if (bd != 表达 && 数量 > 0)
                {
                    // Runs are joined with "+". Three bars whose RepString is A, A, B produce "2A"
                    // and then "+1B".
                    size += (size == "" ? "" : "+") + 数量.ToString() + 表达;
                    表达 = bd;
                    数量 = 0;
                }
                表达 = bd;
                数量++;


            }
            if (数量 > 0)
                size += (size == "" ? "" : "+") + 数量.ToString() + 表达;
            // With no bars, the method stops here. The stirrup texts and the bottom-row marker
            // below are then not drawn either.
            if (size == "") return;
            // The offsets and text height are multiplied by f.ZoomNum, so these two lines are
            // placed relative to the view corner DrawBox.X1, Y1 rather than to drawing
            // coordinates.
            ZAN.DrawString(Color3ub.White, size, new Point2D(f.DrawBox.X1 + 5 * f.ZoomNum, f.DrawBox.Y1 + 5 * f.ZoomNum, 0),
               30 * f.ZoomNum, 0, 0);
            // The second line shows the detail's stirrup spec, 32 zoom units below the bar
            // summary.
            ZAN.DrawString(Color3ub.White, ZAN.CR(Quavero.GuJin.ToString()), new Point2D(f.DrawBox.X1 + 5 * f.ZoomNum, f.DrawBox.Y1 + 37 * f.ZoomNum, 0),
                30 * f.ZoomNum, 0, 0);
            ColumnBox o = (ColumnBox)drawing.First(t => t is ColumnBox);
            if (o != null)
            {
                // One text per stirrup entity, in canvas order. The selected stirrup is drawn in
                // red.
                List<ColumnGuJin> giS = drawing.OfType<ColumnGuJin>();
                var B = o.DBox();
                // Stirrup texts are stacked 100 apart, starting 300 to the right of the outline.
                // The extra right margin in ShowDraw leaves room for them.
                double a = B.X2 + 300;
                double b = B.Y2 - 100;
                foreach (ColumnGuJin k in giS)
                {
                    float ZJ = GujinZJ(k);
                    // GetText receives the two project settings, the outline, the bar list and the
                    // diameter from GujinZJ. How the text is built is left to ColumnGuJin.
                    ZAN.DrawString(k.isSelected ? Color3ub.Red : Color3ub.White, k.GetText(WallData.Engineering.Setting.Bf1, WallData.Engineering.Setting.Bf2, o, sj, ZJ), new Point2D(a, b, 0), 80);
                    b -= 100;
                }

            }
            // This is the same set of bars as sj above, fetched again.
            List<Z_Bar> sls = drawing.OfType<Z_Bar>();
            if (sls.Count > 0)
            {
                // The bottom row is found on Y truncated to an integer, and its leftmost bar gets
                // the marker text.
                int minY = sls.Min(e => (int)e.Point.Y);
                List<Z_Bar> xsl = sls.Where(e => (int)e.Point.Y == minY).ToList();
                Z_Bar a = xsl.OrderBy(e => e.Point.X).First();
                // The marker sits 10 right and 10 above the chosen bar, and its text depends on
                // that bar's isC flag.
                ZAN.DrawString(Color3ub.Yellow, a.isC ? "有C" : "F", (a.Point + new Point2D(10, 10, 0)), 40, 0, 0, 1);
            }
        }

        /// <summary>
        /// Called from EndDraw, which has already returned when Quavero is null. Quavero.GuJin is
        /// therefore read only while a detail is open.
        /// </summary>
        public float GujinZJ(ColumnGuJin G)
        {

            // A label that intersects the stirrup wins. Otherwise the detail's stirrup diameter is
            // used, and if that is 0 the value falls back to 8.
            Labeling a = drawing.OfType<Labeling>().ToList().FirstOrDefault(e => e.Intersect(G));
            if (a != null)
                return a.BiaoZhu.ZJ;
            else if (Quavero.GuJin.ZJ > 0)
                return Quavero.GuJin.ZJ;
            else
                return 8;
        }


        /// <summary>
        /// 标注框选
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Like the other placement tools, box selection needs an open detail.
            if (Quavero == null) return;
            // Bar placement tools need a diameter in the bar text. A grade with no size is
            // rejected.
            if (((JB_ZJ)textBox_jbzj.Text).ZJ == 0)
            {
                MessageBox.Show("请输入筋线!\n例如：E16\n不能输入：E\n \n使用方法是：\n第一步：单据插查询标注并找到目标。\n第二步：绘制柱大样图形。\n第三步：在柱大样中输入标注值进行框选。", "提示:");
                return;
            }
            // Cleared before switching, as in the other bar and stirrup placement tools, so no
            // callback set by an earlier tool stays attached.
            drawing.FindPointFunc = null;
            // The tool receives this form, which gives it access to public members such as
            // JBZJString and BianKuang.
            drawing.Tool = new 框选柱筋(this);
        }

        /// <summary>
        /// 放置柱筋
        /// </summary>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            if (((JB_ZJ)textBox_jbzj.Text).ZJ == 0)
            {
                MessageBox.Show("请输入筋线!\n例如：E16\n不能输入：E\n \n使用方法是：\n第一步：单据插查询标注。\n第二步：绘制柱大样图形。\n第三步：在柱大样中输入标注值并放置。", "提示:");
                return;
            }
            drawing.FindPointFunc = null;
            // Single placement uses the same precondition as box placement: an open detail and a
            // bar diameter.
            drawing.Tool = new 放置柱筋(this);
        }

        /// <summary>
        /// 放置箍筋
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            // Unlike the neighbouring tools, this one starts without checking for an open detail
            // and leaves FindPointFunc as it is.
            drawing.Tool = new 绘制箍筋();
        }

        /// <summary>
        /// 交筋
        /// </summary>
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            JB_ZJ jbzj = (JB_ZJ)textBox_jbzj.Text;
            if (jbzj.ZJ == 0)
            {
                MessageBox.Show("请输入筋线!\n例如：E16\n不能输入：E\n\n使用方法是：\n第一步：单击交筋按钮。\n第二步：输入筋线。", "提示:");
                return;
            }
            ColumnLine bq = (ColumnLine)drawing.First(m => m is ColumnLine);
            // AddZ_Bar receives the bar text in count-free grade-size form.
            if (bq == null)
            {
                MessageBox.Show("请先绘制柱边线！", "提示！");
                return;
            }
            // Bars are added by the outline object itself. This handler only supplies the grade
            // and size text.
            bq.AddZ_Bar(jbzj.ToString());
        }

        /// <summary>
        /// Copy and delete need an open detail. Paste depends only on the clipboard holding data in
        /// this form's format.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            // Indices follow the designer order: 1 is copy, 2 is paste, 3 is the separator, 4 is
            // delete. Reordering the menu shifts these.
            contextMenuStrip1.Items[4].Enabled = Quavero == null ? false : true;
            contextMenuStrip1.Items[1].Enabled = Quavero == null ? false : true;
            contextMenuStrip1.Items[2].Enabled = Clipboard.ContainsData("WallColumn.QuaveroE");
        }

        private void Tool1_Click(object sender, EventArgs e)
        {
            // "WJL-新建" is the default name that toolStripButton13_Click checks before taking a
            // table name.
            QuaveroE dy = new QuaveroE("WJL-新建");
            SetBaoGao(dy);
            // Every new detail starts with a 500 by 200 rectangle at the origin.
            dy.Blocks.Add(new ColumnBox(new Bamboo.Point2D[] { new Point2D(0, 0, 0), new Point2D(0, 200, 0), new Point2D(500, 200, 0), new Point2D(500, 0, 0) }));
            WallData.Engineering.QuaveroKu.Add(dy);
            // Node text is "name", a tab, then "start-end". For example "WJL-新建\t0-3".
            // propertyGrid1_PropertyValueChanged, 拾取柱大样 and toolStripButton13_Click build the same
            // text, so a format change must be made in all of them.
            TreeNode A = new TreeNode(dy.Name + "\t" + dy.SGao.ToString() + "-" + dy.EGao.ToString());
            A.Tag = dy;
            A.SelectedImageIndex = 1;
            A.ImageIndex = 0;
            treeView1.Nodes.Add(A);
            // Selecting the node raises treeView1_AfterSelect. That stores the previous detail's
            // canvas and loads this new detail before the selection and pinch state below are
            // reset.
            treeView1.SelectedNode = A;
            drawing.Selections = null;
            drawing.Pinchs.Clear();
            drawing.DPaint();
        }

        private void Tool2_Click(object sender, EventArgs e)
        {
            // The detail is copied as text. Tool3_Click reads it back as XML, so Quavero.ToString
            // must produce a root element named after this format.
            if (Quavero == null) return;
            // The format name must match the one checked in Tool3_Click and in
            // contextMenuStrip1_Opening.
            Clipboard.SetData("WallColumn.QuaveroE", Quavero.ToString());
        }

        private void Tool3_Click(object sender, EventArgs e)
        {
            object obj = Clipboard.GetData("WallColumn.QuaveroE");
            if (obj == null) return;
            XmlNode xn = ZAN.XmlNode(obj.ToString());
            if (xn == null) return;
            // Only XML whose root has this exact name is accepted as a pasted detail.
            if (xn.Name != "WallColumn.QuaveroE") return;
            // The pasted detail is rebuilt from the XML and added as a new top-level node. It is
            // not selected, and its elevations are kept as pasted.
            QuaveroE dy = new QuaveroE(xn);
            WallData.Engineering.QuaveroKu.Add(dy);
            TreeNode A = new TreeNode(dy.Name + "\t" + dy.SGao.ToString() + "-" + dy.EGao.ToString());
            A.Tag = dy;
            A.SelectedImageIndex = 1;
            A.ImageIndex = 0;
            treeView1.Nodes.Add(A);
        }

        private void Tool5_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            if (MessageBox.Show("确实要删除 " + Quavero.Name, "提示",
                MessageBoxButtons.YesNo) == DialogResult.No) return;
            // The canvas is cleared without storing, since the detail is being removed.
            drawing.Clear();
            drawing.Tool = null;
            propertyGrid1.SelectedObject = null;
            // The detail leaves the library before its node is removed. Both must happen, or the
            // tree and the library disagree.
            WallData.Engineering.QuaveroKu.Remove(Quavero);
            // The node is looked up before Quavero is cleared, because TreeNode(null) returns null.
            TreeNode A = TreeNode(Quavero);
            Quavero = null;
            A.Remove();
            drawing.DPaint();
        }
        /// <summary>
        /// 矩形箍筋
        /// </summary>
        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            drawing.FindPointFunc = null;
            // The rectangle stirrup tool needs an open detail, but unlike the bar tools it needs
            // no bar diameter.
            drawing.Tool = new 画矩形箍筋();
        }

        /// <summary>
        /// 设定长度
        /// </summary>
        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            // Length editing runs on whatever is selected on the canvas.
            drawing.Tool = new 设置长短();
        }

        /// <summary>
        /// 放置原位标注
        /// </summary>
        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            drawing.FindPointFunc = null;
            // The new label starts from the open detail's stirrup spec text.
            drawing.Tool = new 放置原位标注(Quavero.GuJin.ToString());
        }

        /// <summary>
        /// 放置
        /// </summary>
        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            // May create and select a fresh detail first. In that case the previous one has
            // already been stored by the node switch.
            AutoNewQuavero();
            if (Quavero == null) return;
            // Dropped so the picking program can come to the front during the pick. It is restored
            // after the pick returns.
            formMain.TopMost = false;
            drawing.Clear();
            // Old blocks are dropped before picking, so the picked entities replace rather than
            // add to the detail.
            Quavero.Blocks.Clear();
            // Execution reads the picked drawing with this scale.
            Execution.Zom = (float)ZAN.CDbl(textBox_bili.Text);
            // 38 matches the outline margin used when building a fallback box in 拾取柱大样.
            Execution.Distance = 38;
            // Differs from toolStripButton10_Click only in this call: Surround here and AllChoice
            // there select how Execution collects the picked entities.
            Execution.Surround();
            拾取柱大样();
            formMain.TopMost = true;

        }
        /// <summary>
        /// 拾取
        /// </summary>
        private void toolStripButton10_Click(object sender, EventArgs e)
        {
            AutoNewQuavero();
            if (Quavero == null) return;
            formMain.TopMost = false;
            drawing.Clear();
            Quavero.Blocks.Clear();
            Execution.Zom = (float)ZAN.CDbl(textBox_bili.Text);
            Execution.Distance = 38;
            Execution.AllChoice();
            // Builds the canvas entities from the results Execution holds after AllChoice.
            拾取柱大样();
            formMain.TopMost = true;
        }
        /// <summary>
        /// 节点选择
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Group nodes have a null Tag. Selecting one leaves the open detail and the canvas
            // unchanged and only refreshes the highlight and the view.
            if (e.Node.Tag != null)
            {
                // Before switching details, the canvas is moved to the origin and stored back into
                // the previously open detail. Otherwise unsaved edits would be lost with
                // drawing.Clear.
                if (Quavero != null)
                {
                    MoveToO();
                    Quavero.Blocks = drawing.ToList();
                    drawing.Clear();
                    drawing.Tool = null;
                }
                // The grid edits the detail object itself. Name and elevation changes are copied
                // to the node text by propertyGrid1_PropertyValueChanged.
                propertyGrid1.SelectedObject = e.Node.Tag;
                Quavero = (QuaveroE)e.Node.Tag;
                // The canvas is loaded from the stored blocks. Later edits change the canvas until
                // the next store writes them back.
                drawing.InFile(Quavero.Blocks);
                drawing.Pinchs.Clear();
                drawing.DPaint();
            }

            // Nodes with a null Tag are groups. A child that matches the open detail highlights
            // both itself and its group.
            foreach (TreeNode ALL in treeView1.Nodes)
            {
                ALL.BackColor = Color.White;

                if (ALL.Nodes.Count > 0)
                {
                    foreach (TreeNode B in ALL.Nodes)
                    {
                        B.BackColor = Color.White;

                        if (Quavero != null && Quavero.Equals(B.Tag))
                        {
                            // Both the matching child and its group get the same blue, so a
                            // collapsed group still shows where the open detail is.
                            B.BackColor = Color.FromArgb(51, 153, 255);
                            ALL.BackColor = Color.FromArgb(51, 153, 255);
                        }
                    }
                    continue;
                }
                // Top-level details without children are compared directly.
                if (Quavero != null && Quavero.Equals(ALL.Tag)) ALL.BackColor = Color.FromArgb(51, 153, 255);
            }

            // Runs for group nodes too, so the view is refitted even when no detail changed.
            ShowDraw();
        }

        private void propertyGrid1_Click(object sender, EventArgs e)
        {
        }

        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // These strings must equal the property display names of QuaveroE, or tree node text
            // stops refreshing.
            if (e.ChangedItem.Label == "名称" || e.ChangedItem.Label == "标高(起始)" || e.ChangedItem.Label == "标高(终止)")
            {
                // The grid's object is the detail shown, so its node is found by TreeNode and its
                // text rebuilt in the usual name-tab-range form.
                QuaveroE dy = (QuaveroE)propertyGrid1.SelectedObject;
                TreeNode tn = TreeNode(dy);
                if (tn != null)
                {
                    tn.Text = dy.Name + "\t" + dy.SGao.ToString() + "-" + dy.EGao.ToString();
                }
            }
        }
        /// <summary>
        /// 把图纸移动到坐标原点
        /// </summary>
        private void MoveToO()
        {
            // Every stored detail passes through here before being saved, so saved polygon
            // outlines start at 0,0.
            ColumnLine colun = (ColumnLine)drawing.First(m => m is ColumnLine);
            if (colun == null) return;
            // Round outlines are left where they are. Only polygon outlines are shifted so their
            // box starts at 0,0.
            if (colun is ColumnArc) return;
            Box2D bb = colun.DBox();
            if (drawing.Count == 0) return;
            // An outline box starting at (120, -40) moves every canvas entity, bars and stirrups
            // included, by (-120, 40). Relative positions are kept.
            if (bb.X1 != 0 || bb.Y1 != 0)
            {
                for (int i = 0; i < drawing.Count; i++)
                {
                    drawing[i].Move(-bb.X1, -bb.Y1, 0);
                }
            }
        }

        private void ShowDraw()
        {
            // A box from (0,0) to (500,200) is shown as the region (-300,-300) to (1100,500).
            ColumnLine colun = (ColumnLine)drawing.First(m => m is ColumnLine);
            if (colun != null)
            {
                Box2D bb = colun.DBox();
                // The margin is 300 on three sides but 600 on the right, so the stirrup text
                // column stays in view.
                drawing.ShowAll(new Box2D(bb.X1 - 300, bb.Y1 - 300, bb.X2 + 600, bb.Y2 + 300));
            }
            else drawing.DPaint();
        }



        private void OpenBian()
        {
            // The frame library lives next to the program. When it is missing, only the custom
            // round item is added.
            string path = Engineering.StartupPath + @"\边框库.txt";
            if (!System.IO.File.Exists(path)) return;
            // The frame library file is read as GB2312. A different encoding would garble the
            // Chinese titles.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(path, Encoding.GetEncoding("GB2312")))
            {
                string str;
                while (!sr.EndOfStream)
                {
                    str = sr.ReadLine();
                    // Each line is trimmed before parsing, so leading spaces do not stop the
                    // Rect=" prefix check in RedRow.
                    RedRow(str.Trim());
                }
            }
            // The custom item is added after the library shapes, so it is always last in the
            // dropdown.
            ToolStripMenuItem tsmi = new ToolStripMenuItem("自定义");
            Bitmap b = new Bitmap(24, 24);
            // The icon is drawn as two nested circles on the tool strip's background colour.
            Graphics g = Graphics.FromImage(b);
            g.FillRectangle(new SolidBrush(toolStrip1.BackColor), 0, 0, 24, 24);
            g.DrawEllipse(Pens.White, 2, 2, 20, 20);
            g.DrawEllipse(Pens.Red, 3, 3, 18, 18);
            g.Dispose();
            tsmi.Image = b;
            tsmi.Click += new EventHandler(bToolStripMenuItem_Click2);
            button_zhu_bordor.DropDownItems.Add(tsmi);


        }

        private void RedRow(string s)
        {
            if (!s.StartsWith("Rect=\"")) return;
            // A usable line starts with Rect=" and holds a PolylineLink tag with a name. Every
            // following key="x,y" pair is an offset from the previous point, starting at 0,0.
            // Pairs "100,0" then "0,50" give (0,0), (100,0), (100,50).
            if (!Regex.IsMatch(s, "<PolylineLink Name=\".+?\"(\\s\\w+=\"\\S+?\")+>")) return;
            // The Name value becomes the menu title. \S+ stops at whitespace, so a name containing
            // a space is cut short.
            Match match = Regex.Match(s, "<PolylineLink Name=\"(\\S+)?\"");
            string title = match.Groups["1"].Value;
            // The Name attribute is removed first so the coordinate loop below never reads it as a
            // pair.
            s = (new Regex("<PolylineLink Name=\"\\S+\"")).Replace(s, "", 1);
            List<Point> points = new List<Point>();
            Point p1 = new Point();
            points.Add(p1);
            // Each pass reads the first key="x,y" pair and then deletes it. The loop ends when no
            // such pair remains.
            while (Regex.IsMatch(s, "(^|\\s)\\S+?=\"-?\\d+,-?\\d+\"(\\s|$)"))
            {
                match = Regex.Match(s, "(^|\\s)(\\S+?=)\"(-?\\d+),(-?\\d+)\"(\\s|$)");
                string sx = match.Groups["3"].Value;
                string sy = match.Groups["4"].Value;
                s = (new Regex("(^|\\s)\\S+?=\"(-?\\d+),(-?\\d+)\"(\\s|$)")).Replace(s, "", 1);
                int x1 = 0;
                int y1 = 0;
                // An unparsable coordinate counts as 0, which repeats the previous point.
                Int32.TryParse(sx, out x1);
                Int32.TryParse(sy, out y1);
                x1 += p1.X;
                y1 += p1.Y;
                // p1 carries the running position, so each pair is relative to the point added
                // just before it.
                points.Add(new Point(x1, y1));
                p1 = new Point(x1, y1);
            }
            // Fewer than three points cannot form an outline, so the line is skipped.
            if (points.Count < 3) return;
            // The smallest X and Y over all points become the shift. Points (-50,0), (100,0) and
            // (100,50) shift by 50 to (0,0), (150,0) and (150,50).
            int x = points.Min(n => n.X);
            int y = points.Min(n => n.Y);
            // Shifted so the smallest X and Y are 0. The icon and the placed outline both rely on
            // this.
            Point[] ps = points.Select(n => new Point(n.X - x, n.Y - y)).ToArray();
            ToolStripMenuItem item = new ToolStripMenuItem(title);
            item.Image = GetImage(ps);
            if (item.Image == null) return;
            // The click handler reads these origin-based points back from Tag to build the
            // outline.
            item.Tag = ps;
            item.Click += new EventHandler(bToolStripMenuItem_Click);
            button_zhu_bordor.DropDownItems.Add(item);
        }

        private Image GetImage(Point[] PS)
        {
            // Width and height come from the maxima alone because RedRow has already moved the
            // minimum X and Y to 0.
            int w = PS.Max(n => n.X);
            int v = PS.Max(n => n.Y);
            // Shapes with zero width or height return no image, and RedRow then skips the item.
            if (w <= 0 || v <= 0) return null;
            // Fits the larger side into 20 px and centres the shape in the 24 px icon. Width 500
            // and height 200 give zoom 0.04, a drawn size of 20×8, and offsets 1 and 7. Y is
            // flipped so up in the drawing is up in the icon.
            float zoom1 = 20f / w;
            float zoom2 = 20f / v;
            float zoom = Math.Min(zoom1, zoom2);
            // Y is flipped by subtracting from v, since bitmap Y grows downward.
            PointF[] PS1 = PS.Select(n => new PointF(n.X * zoom, (v - n.Y) * zoom)).ToArray();
            float x1 = (20f - w * zoom) / 2f + 1f;
            float y1 = (20f - v * zoom) / 2f + 1f;
            Bitmap b = new Bitmap(24, 24);
            Graphics g = Graphics.FromImage(b);
            g.FillRectangle(new SolidBrush(toolStrip1.BackColor), 0, 0, 24, 24);
            g.TranslateTransform(x1, y1);
            g.DrawLines(Pens.Red, PS1);
            // DrawLines leaves the polygon open, so the last edge is drawn separately.
            g.DrawLine(Pens.Red, PS1[0], PS1.Last());
            g.Dispose();
            return b;
        }


        /// <summary>
        /// The outline is replaced on the canvas only. Quavero.Blocks keeps the old entities until
        /// the next store.
        /// </summary>
        private void bToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            drawing.Tool = null;
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            Point[] ps = (Point[])item.Tag;
            // The stored integer points become canvas points with a Z argument of 0.
            Point2D[] pt = ps.Select(n => new Point2D(n.X, n.Y, 0)).ToArray();
            ColumnBox box = new ColumnBox(pt);
            // Choosing a frame shape replaces everything on the canvas with that single outline.
            drawing.Clear();
            drawing.AddEntity(box);
            // The points from RedRow already start at 0, so MoveToO changes nothing unless
            // ColumnBox reports a different box.
            MoveToO();
            ShowDraw();
        }

        /// <summary>
        /// MoveToO skips ColumnArc outlines, so the round outline stays where ColumnArc places it.
        /// </summary>
        private void bToolStripMenuItem_Click2(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            drawing.Tool = null;
            // The custom shape is a round outline with radius 250.
            var jiaoji = new ColumnArc(250);
            drawing.Clear();
            drawing.AddEntity(jiaoji);
            ShowDraw();
        }

        private void 拾取柱大样()
        {
            // The scale used for the pick is saved so SetValue restores it next time.
            WallData.xtSetting.zoom = textBox_bili.Text;
            Quavero.Name = Execution.Name;
            // The stirrup spec is parsed from the picked stirrup text.
            Quavero.GuJin = new JB_ZJ_2_2JJ(Execution.GetGuJin.Text);
            // If the picked stirrup text has no diameter, the general picked text is tried
            // instead.
            if (Quavero.GuJin.ZJ == 0) Quavero.GuJin = new JB_ZJ_2_2JJ(Execution.Text);
            double x = Execution.Elevation.X;
            double y = Execution.Elevation.Y;
            // An elevation of 0,0 means none was picked. SetBaoGao then fills in the default or
            // the floor's range.
            if (x != 0 || y != 0)
            {
                Quavero.SGao = (float)x;
                Quavero.EGao = (float)y;
            }
            // Runs after any picked elevations are applied. SetBaoGao only acts when both
            // elevations are still 0.
            SetBaoGao(Quavero);
            ColumnBox closBox = null;
            // Picked lines are converted to flat DBLine segments so LineToPolyline can join them
            // into polylines.
            List<DBLine> lines = Execution.GLineS.Select(l => new DBLine(new Point3D(l.SPoint.X, l.SPoint.Y, 0), new Point3D(l.EPoint.X, l.EPoint.Y, 0))).ToList();
            List<Polyline> plyS = ZAN.LineToPolyline(lines);
            if (plyS.Count > 0)
            {
                int i = 0;
                // Of the first two polylines built from the picked lines, the one with more
                // vertices becomes the outline.
                if (plyS.Count > 1)
                    if (plyS[1].Count > plyS[0].Count) i = 1;
                if (plyS[i].Count > 2)
                {
                    // When & applied to the first and last vertex gives less than 5, the last
                    // vertex is dropped. The outline is then kept only if more than two vertices
                    // remain.
                    if ((plyS[i][0] & plyS[i].Last) < 5)
                    {
                        plyS[i].Coordinates.RemoveAt(plyS[i].Count - 1);
                    }
                    if (plyS[i].Count > 2)
                    {
                        closBox = new ColumnBox(plyS[i].Coordinates.Select(p => new Point2D(p.X, p.Y, 4)).ToArray());
                    }
                }

            }
            for (int i = 0; i < Execution.GPointS.Count; i++)
            {
                Execution.VPoint Z = Execution.GPointS[i];
                // Bar positions are rounded to whole units with ceiling, modulus 1.
                var pos = new Point2D(ceiling(Z.Pt.X, 1), ceiling(Z.Pt.Y, 1), 4);
                // Each picked point becomes one bar carrying its picked text.
                Z_Bar zb = new Z_Bar(Z.Text, pos);
                drawing.AddEntity(zb);
            }
            for (int i = 0; i < Execution.BoxS.Count; i++)
            {
                Execution.VBox B = Execution.BoxS[i];
                // A picked box becomes a closed five-point stirrup: lower left, upper left, upper
                // right, lower right and back to lower left.
                Point2D[] pt = new Point2D[5];
                pt[0] = new Point2D(B.LBpt.Pt.X, B.LBpt.Pt.Y, 4);
                pt[1] = new Point2D(B.LTpt.Pt.X, B.LTpt.Pt.Y, 0);
                pt[2] = new Point2D(B.RTpt.Pt.X, B.RTpt.Pt.Y, 0);
                pt[3] = new Point2D(B.RBpt.Pt.X, B.RBpt.Pt.Y, 0);
                pt[4] = new Point2D(B.LBpt.Pt.X, B.LBpt.Pt.Y, 0);
                var box = new ColumnGuJin(pt);
                drawing.AddEntity(box);

            }

            for (int i = 0; i < Execution.HokS.Count; i++)
            {
                Execution.VHook H = Execution.HokS[i];
                // A picked hook becomes a two-point ColumnGuJin from its left point to its right
                // point.
                Point2D[] pt = new Point2D[2];
                pt[0] = new Point2D(H.Lpt.Pt.X, H.Lpt.Pt.Y, 4);
                pt[1] = new Point2D(H.Rpt.Pt.X, H.Rpt.Pt.Y, 0);
                var box = new ColumnGuJin(pt);
                drawing.AddEntity(box);
            }

            // Without a picked outline there are three fallbacks: an empty detail gets a 500×200
            // box; entities spanning less than 100 both ways get a 500×300 box from their
            // lower-left corner, 38 outside it; anything larger gets its bounding box grown by 38
            // on every side.
            if (closBox == null)
            {
                if (drawing.Count == 0)
                {
                    Point2D[] p1 = new Point2D[4];
                    p1[0] = new Point2D();
                    p1[1] = new Point2D(0, 200, 0);
                    p1[2] = new Point2D(500, 200, 0);
                    p1[3] = new Point2D(500, 0, 0);
                    closBox = new ColumnBox(p1);
                }
                else
                {
                    // Bounding boxes of every entity added above are merged into one extent.
                    List<Box2D> bottomList = drawing.ToList().Select(w => w.DBox()).ToList();
                    double left = bottomList.Min(b => b.X1);
                    double right = bottomList.Max(b => b.X2);
                    double bottom = bottomList.Min(b => b.Y1);
                    double top = bottomList.Max(b => b.Y2);
                    // Bars spanning 0 to 60 in X and 0 to 40 in Y fall in this case and get the
                    // box (-38,-38) to (462,262).
                    if (right - left < 100 && top - bottom < 100)
                    {
                        Point2D[] p1 = new Point2D[4];
                        p1[0] = new Point2D(left - 38, bottom - 38, 0);
                        p1[1] = new Point2D(left - 38, bottom + 262, 0);
                        p1[2] = new Point2D(left + 462, bottom + 262, 0);
                        p1[3] = new Point2D(left + 462, bottom - 38, 0);
                        closBox = new ColumnBox(p1);
                    }
                    else
                    {
                        // Entities spanning 0 to 400 in X and 0 to 150 in Y get the box (-38,-38)
                        // to (438,188).
                        Point2D[] p1 = new Point2D[4];
                        p1[0] = new Point2D(left - 38, bottom - 38, 0);
                        p1[1] = new Point2D(left - 38, top + 38, 0);
                        p1[2] = new Point2D(right + 38, top + 38, 0);
                        p1[3] = new Point2D(right + 38, bottom - 38, 0);
                        closBox = new ColumnBox(p1);
                    }

                }

            }
            drawing.AddEntity(closBox);
            // Arc insertion runs on the new outline after it is on the canvas.
            closBox.InsertArc();
            // Checked, moved to the origin, and only then stored, so the saved blocks share the
            // origin that MoveToO gives on every switch.
            QuaveroE.JianCuo(drawing.ToList(), false, false);
            MoveToO();
            // The picked entities become the detail's blocks, replacing those cleared by the
            // calling handler.
            Quavero.Blocks = drawing.ToList();
            propertyGrid1.SelectedObject = Quavero;
            // The node text is refreshed because the pick may have changed the name and
            // elevations.
            TreeNode node = TreeNode(Quavero);
            if (node != null)
            {
                node.Text = Quavero.Name + "\t" + Quavero.SGao.ToString() + "-" + Quavero.EGao.ToString();
            }
            // Returns focus to this form after the pick worked in the other window.
            ZAN.SetForegroundWindow(this.Handle);
            ShowDraw();
        }

        /// <summary>
        /// 按模数取整（加0.05后四舍五入）
        /// </summary>
        /// <param name="num">需要转换的数</param>
        /// <param name="intr">取整模数 =10 表示取整到最近的10， =100 表示取整到最近的100</param>
        /// <returns>取整到intr模数后的值</returns>
        public int ceiling(double num, int intr)
        {
            // Adds 0.05 before rounding to the nearest multiple of intr. Math.Round rounds halves
            // to even, so the offset only partly pushes ties upward. For example, 123.46 with intr
            // 1 becomes 124, 123 with intr 10 becomes 120, and 2.45 with intr 1 gives 2.5, which
            // rounds to 2.
            return (int)(Math.Round((num / intr) + 0.05) * intr);
        }

        /// <summary>
        /// 插入弧
        /// </summary>
        public void InsertArc()
        {
            // Forwards to the outline's own InsertArc. With no outline nothing happens.
            ColumnLine columnLine = (ColumnLine)drawing.First(m => m is ColumnLine);
            if (columnLine != null)
                columnLine.InsertArc();
        }
        /// <summary>
        /// Passed to RectSelTool in toolStripButton15_Click as the action run once a box selection
        /// is made.
        /// </summary>
        private void 框选删除()
        {
            if (drawing.Selections.Count == 0) return;
            // Removes every entity in the selection, then clears the selection so it holds no
            // removed entities.
            for (int i = 0; i < drawing.Selections.Count; i++)
            {
                Entity delete = drawing.Selections[i];
                drawing.Remove(delete);
            }
            drawing.Selections = null;
        }

        private void button_zuoChang_Click(object sender, EventArgs e)
        {
            // The flag lives in WallData.xtSetting, so SetValue shows the same state the next time
            // the form loads.
            WallData.xtSetting.ZuoChang = !WallData.xtSetting.ZuoChang;
            button_zuoChang.Text = WallData.xtSetting.ZuoChang ? "作废" : "正确";
            button_zuoChang.ToolTipText = "本状态下，拾取柱大样栏的图纸：" + button_zuoChang.Text;
        }

        private void button_new_Click(object sender, EventArgs e)
        {
            // While off, AutoNewQuavero never creates a detail and picks go into the open one.
            boNewQuavero = !boNewQuavero;
            // Image index 5 shows the on state and index 4 the off state. These indices follow
            // imageList1's order.
            button_new.Image = boNewQuavero ? imageList1.Images[5] : imageList1.Images[4];
        }

        /// <summary>
        /// 需要时自动新建大样
        /// </summary>
        public void AutoNewQuavero()
        {
            if (!boNewQuavero) return;
            // && binds tighter than ||. A new detail is made when none is open, or when the open
            // one already has both bars and stirrups, so a half-filled detail is reused.
            if (Quavero == null || drawing.OfType<Z_Bar>().Count > 0 && drawing.OfType<ColumnGuJin>().Count > 0)
                Tool1_Click(null, null);
        }

        /// <summary>
        /// The scale is read from a picked entity's LinearScaleFactor through ConnectCAD.
        /// </summary>
        private void 比例标注探测ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ConnectCAD.Connect())
            {
                formMain.TopMost = false;
                dynamic entity = ConnectCAD.GetEntity("");
                if (entity != null)
                {
                    if (entity.ObjectName == "" || entity.ObjectName == "")
                    {
                        double scale = entity.LinearScaleFactor;
                        textBox_bili.Text = scale.ToString();
                    }
                }
                // The text box value is saved even if no entity was picked, so an unchanged scale
                // is written back as well.
                WallData.xtSetting.zoom = textBox_bili.Text;
            }
            // Runs whether or not the connection succeeded, so the form is pinned again either
            // way.
            formMain.TopMost = true;
        }

        private void 比例两点测量ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            formMain.TopMost = false;
            if (ConnectCAD.Connect())
            {
                dynamic first = ConnectCAD.GetPoint("");
                if (first == null) return;
                dynamic second = ConnectCAD.GetPoint(first, "");
                if (second == null) return;
                // The picked points arrive as arrays whose first two items are X and Y.
                Point2D start = new Point2D((double)first[0], (double)first[1], 4);
                // The | operator on two Point2D values gives the value used here as their
                // distance.
                double distance = start | new Point2D((double)second[0], (double)second[1], 4);
                // Picks closer than 50 are ignored. The scale is the typed real length over the
                // measured distance, so 3000 over 100 gives 30.
                if (distance <= 50) return;
                InputBox box = new InputBox();
                if (box.ShowDialog() != DialogResult.OK) return;
                double value = box.Value;
                double scale = value / distance;
                textBox_bili.Text = scale.ToString();
                WallData.xtSetting.zoom = textBox_bili.Text;
                formMain.TopMost = true;
            }
        }

        private void toolStripTextBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a selection from the list is saved. Typed text reaches the settings only when
            // SetValue's counterpart reads the box elsewhere.
            WallData.xtSetting.zj = textBox_jbzj.Text;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The stored index is what SetValue restores and what SetBaoGao reads as the floor for
            // default elevations.
            WallData.Engineering.FloorInt = comboBox1.SelectedIndex;
        }


        /// <summary>
        /// 对齐柱筋
        /// </summary>
        private void toolStripButton12_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            ColumnLine colun = (ColumnLine)drawing.First(m => m is ColumnLine);
            if (colun != null && colun is ColumnArc)
            {
                ((ColumnArc)colun).Radius = ((ColumnArc)colun).Radius;
                drawing.UpdatePinch();
            }
            else
            {
                drawing.FindPointFunc = null;
                drawing.Tool = new 对齐柱筋();
            }
        }

        /// <summary>
        /// 纵向标注及下部标注
        /// </summary>
        private void toolStripButton13_Click(object sender, EventArgs e)
        {
            AutoNewQuavero();
            if (Quavero == null) return;
            formMain.TopMost = false;
            // Execute returns a detail built from the table, or null when none was found. In the
            // null case the header values come from Tables.ZD.
            QuaveroE a = WallColumn.Distinguish.Tables.Execute();
            if (a == null)
            {
                // With no detail drawing found, only the name and elevations read from the table
                // are applied.
                if (WallColumn.Distinguish.Tables.ZD.Name != "")
                    Quavero.Name = WallColumn.Distinguish.Tables.ZD.Name;
                // Equal table elevations are treated as missing, as in the branch below.
                if (WallColumn.Distinguish.Tables.ZD.SBG != WallColumn.Distinguish.Tables.ZD.EBG)
                {
                    Quavero.SGao = (float)WallColumn.Distinguish.Tables.ZD.SBG;
                    Quavero.EGao = (float)WallColumn.Distinguish.Tables.ZD.EBG;
                }
            }
            else
            {
                // "WJL-新建" is the default name given by Tool1_Click. Only a real name from the
                // table replaces the current one.
                if (a.Name != "WJL-新建")
                    Quavero.Name = a.Name;
                // Equal start and end elevations mean the table gave none, so the current ones are
                // kept.
                if (a.SGao != a.EGao)
                {
                    Quavero.SGao = a.SGao;
                    Quavero.EGao = a.EGao;
                }
                // An empty stirrup text from the table leaves the current spec in place.
                if (a.GuJin.ToString() != "")
                    Quavero.GuJin = a.GuJin;
                drawing.Clear();
                // The table's blocks replace the detail's blocks directly, and each is put on the
                // cleared canvas.
                Quavero.Blocks = a.Blocks;
                for (int i = 0; i < Quavero.Blocks.Count; i++)
                    drawing.AddEntity(Quavero.Blocks[i]);
                // Arcs are inserted on the loaded outline as after a pick.
                InsertArc();
            }
            // The grid and the node text are refreshed in both branches, since either may have
            // changed the name and elevations.
            propertyGrid1.SelectedObject = Quavero;
            TreeNode node = TreeNode(Quavero);
            if (node != null)
            {
                node.Text = Quavero.Name + "\t" + Quavero.SGao.ToString() + "-" + Quavero.EGao.ToString();
            }
            formMain.TopMost = true;
            ShowDraw();
        }

        /// <summary>
        /// 框选删除
        /// </summary>
        private void toolStripButton15_Click(object sender, EventArgs e)
        {
            // Box delete only removes bars, stirrups and labels. The outline is never selected by
            // it.
            drawing.Tool = new RectSelTool(框选删除, m => m is Z_Bar || m is ColumnGuJin || m is Labeling);

        }

        private void 设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a separate settings window without blocking. Each click opens another.
            WallColumn.柱大样绘制.Form1 form = new WallColumn.柱大样绘制.Form1();
            form.Show();
        }

        /// <summary>
        /// 弯钩设置
        /// </summary>
        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // The designer sets each hook menu item's Tag to a digit string, so the cast to string
            // holds for these items.
            string tag = (string)item.Tag;
            // Menu tags "0" to "3" select the hook type: none, end 135, one end 135, both ends
            // 135.
            uint type = (uint)ZAN.CDbl(tag);
            // The hook tool receives the parsed type and applies it on the canvas.
            drawing.Tool = new WallColumn.柱大样绘制.弯钩设置(type);
        }

        private void toolStripButton16_Click(object sender, EventArgs e)
        {
            // Starts the edge-to-edge outline tool, with no check for an open detail.
            drawing.Tool = new ToolLine2();
        }

        private void toolStripButton17_Click(object sender, EventArgs e)
        {
            // Starts the offset tool for parallel outline edges, also without a detail check.
            drawing.Tool = new ToolLine3();
        }

        
        /// <summary>
        /// 柱筋均布
        /// </summary>
        private void toolStripButton11_Click(object sender, EventArgs e)
        {
            if (Quavero == null) return;
            if (((JB_ZJ)textBox_jbzj.Text).ZJ == 0)
            {
                MessageBox.Show("请输入筋线!\n例如：E16\n不能输入：E\n \n使用方法是：\n第一步：单据插查询标注并找到目标\n第二步：绘制柱大样图形\n第三步：在柱大样中输入标注值并放置。", "提示:");
                return;
            }
            drawing.FindPointFunc = null;
            // The even-spacing tool receives this form, like the single and box placement tools.
            drawing.Tool = new 柱筋均布(this);
        }
       
        private void textBox_LeaveX(SHXBox b, string s)
        {
            if (s.Trim() == "") return;
            double dd = s.ToDouble();
            // Only the first outline is edited, matching the one StartDraw dimensioned.
            ColumnLine c = (ColumnLine)drawing.First(m => m is ColumnLine);
            if (c == null) return;
            if (c is ColumnArc)
            {
                // For a round column the typed dimension is taken as the diameter, so the radius
                // becomes half of it. Values below 100 are ignored.
                if (dd < 100) return;
                ((ColumnArc)c).Radius = dd / 2;
            }
            else
            {
                double[] zb1 = (double[])b.Tag;
                // ds is the old segment length minus the typed one. Every vertex at or beyond the
                // segment's far coordinate moves by -ds, which stretches or shrinks only that
                // segment. For example, a 200 segment typed as 250 gives ds = -50, so everything
                // from the far end onward moves 50 to the right.
                double ds = zb1[1] - dd;
                if (ds == 0) return;
                ColumnBox ss = (ColumnBox)c;
                for (int i = 0; i < ss.Count; i++)
                {
                    if (ss[i].X >= zb1[0])
                        ss[i] -= new VECTOR2D(ds, 0);
                }
                // Called after all vertex moves so the box is rebuilt from its changed points
                // once.
                ss.Created();
            }

        }
        private void textBox_LeaveY(SHXBox b, string s)
        {
            if (s.Trim() == "") return;
            double dd = s.ToDouble();
            ColumnLine c = (ColumnLine)drawing.First(m => m is ColumnLine);
            if (c == null) return;
            if (c is ColumnArc)
            {
                // As in the horizontal case, a round outline takes the typed value as its
                // diameter, and values under 100 are ignored.
                if (dd < 100) return;
                ((ColumnArc)c).Radius = dd / 2;
            }
            else
            {
                double[] zb1 = (double[])b.Tag;
                // Same rule as the horizontal case, applied to Y. Vertices at or above the
                // segment's top coordinate move by -ds.
                double ds = zb1[1] - dd;
                if (ds == 0) return;
                // Outlines that are neither ColumnArc nor ColumnBox are left unchanged.
                if (!(c is ColumnBox)) return;
                ColumnBox ss = (ColumnBox)c;
                for (int i = 0; i < ss.Count; i++)
                {
                    if (ss[i].Y >= zb1[0])
                        ss[i] -= new VECTOR2D(0, ds);
                }
                // The outline is rebuilt once after all vertical moves.
                ss.Created();
            }

        }




        /// <summary>
        /// 返回按钮
        /// </summary>
        private void button_Back_Click(object sender, EventArgs e)
        {
            // The back button only forwards to Back, which the host may also call directly.
            Back();
        }

        public void Back()
        {
            // The edited canvas is saved into the open detail, moved to the origin, before the
            // window returns.
            if (Quavero != null)
            {
                // Moved to the origin before storing, as on every switch, so saved blocks always
                // share that origin.
                MoveToO();
                Quavero.Blocks = drawing.ToList();
            }
            // The canvas and selection are cleared after storing, so nothing stale remains the
            // next time the form is shown.
            drawing.Clear();
            drawing.Selections = null;
            if (formMain != null)
            {
                // The form size is saved here and reapplied, with its minimum, by SetValue.
                WallData.xtSetting.DYForm_w = formMain.Width;
                WallData.xtSetting.DYForm_h = formMain.Height;
                formMain.TopMost = false;
                formMain.WindowState = FormWindowState.Maximized;
                // Hands this form back to the host window, which has been restored to Maximized.
                formMain.FormMin(this);
            }

        }

        private void DaYanForm_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The host window. It may be null, so the constructor and Back check it before use.
        /// </summary>
        FormMain formMain;

        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Standard designer disposal: components holds the context menu and image list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. The context menu order Tool1, Tool2, Tool3, separator, Tool5 fixes the
        /// indices used in contextMenuStrip1_Opening, and the hook items' Tags "0" to "3" feed
        /// toolStripMenuItem2_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DaYanForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.button_Back = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.button_zhu_bordor = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.button_zhiqu_bili = new System.Windows.Forms.ToolStripDropDownButton();
            this.比例标注探测ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.比例两点测量ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox_bili = new System.Windows.Forms.ToolStripTextBox();
            this.button_new = new System.Windows.Forms.ToolStripButton();
            this.button_shiqu = new System.Windows.Forms.ToolStripButton();
            this.button_dianxuan = new System.Windows.Forms.ToolStripButton();
            this.button_zuoChang = new System.Windows.Forms.ToolStripButton();
            this.button_zhu_table = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.textBox_jbzj = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.button_jiaojin = new System.Windows.Forms.ToolStripButton();
            this.button_junfen = new System.Windows.Forms.ToolStripButton();
            this.button_fang = new System.Windows.Forms.ToolStripButton();
            this.button_duiqi = new System.Windows.Forms.ToolStripButton();
            this.button_kuangxuan = new System.Windows.Forms.ToolStripButton();
            this.button_changduan = new System.Windows.Forms.ToolStripButton();
            this.button_delete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.button_wangou = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.无ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.button_dian_gujin = new System.Windows.Forms.ToolStripButton();
            this.button_rect_gujin = new System.Windows.Forms.ToolStripButton();
            this.button_biaozhu = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.button_line = new System.Windows.Forms.ToolStripButton();
            this.button_pianyi = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Tool1 = new System.Windows.Forms.ToolStripMenuItem();
            this.Tool2 = new System.Windows.Forms.ToolStripMenuItem();
            this.Tool3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.Tool5 = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.drawing = new Cherry.Drawing();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.button_Back,
            this.toolStripSeparator7,
            this.button_zhu_bordor,
            this.toolStripSeparator2,
            this.button_zhiqu_bili,
            this.textBox_bili,
            this.button_new,
            this.button_shiqu,
            this.button_dianxuan,
            this.button_zuoChang,
            this.button_zhu_table,
            this.toolStripSeparator3,
            this.textBox_jbzj,
            this.toolStripSeparator5,
            this.button_kuangxuan,
            this.button_jiaojin,
            this.button_junfen,
            this.button_fang,
            this.button_duiqi,
            this.button_changduan,
            this.button_delete,
            this.toolStripSeparator4,
            this.button_wangou,
            this.button_dian_gujin,
            this.button_rect_gujin,
            this.button_biaozhu,
            this.toolStripSeparator6,
            this.button_line,
            this.button_pianyi});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1150, 31);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // button_Back
            // 
            this.button_Back.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.button_Back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_Back.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_Back.ForeColor = System.Drawing.Color.White;
            this.button_Back.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_Back.Margin = new System.Windows.Forms.Padding(3, 1, 2, 2);
            this.button_Back.Name = "button_Back";
            this.button_Back.Size = new System.Drawing.Size(52, 23);
            this.button_Back.Text = "返回";
            this.button_Back.ToolTipText = "刷新配筋单和配筋图";
            this.button_Back.Click += new System.EventHandler(this.button_Back_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 23);
            // 
            // button_zhu_bordor
            // 
            this.button_zhu_bordor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_zhu_bordor.Image = ((System.Drawing.Image)(resources.GetObject("button_zhu_bordor.Image")));
            this.button_zhu_bordor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_zhu_bordor.Margin = new System.Windows.Forms.Padding(2, 1, 0, 2);
            this.button_zhu_bordor.Name = "button_zhu_bordor";
            this.button_zhu_bordor.Size = new System.Drawing.Size(37, 28);
            this.button_zhu_bordor.Text = "选择柱边框形状";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
            // 
            // button_zhiqu_bili
            // 
            this.button_zhiqu_bili.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_zhiqu_bili.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.比例标注探测ToolStripMenuItem,
            this.比例两点测量ToolStripMenuItem,
            this.设置ToolStripMenuItem});
            this.button_zhiqu_bili.Image = ((System.Drawing.Image)(resources.GetObject("button_zhiqu_bili.Image")));
            this.button_zhiqu_bili.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_zhiqu_bili.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.button_zhiqu_bili.Name = "button_zhiqu_bili";
            this.button_zhiqu_bili.Size = new System.Drawing.Size(37, 28);
            this.button_zhiqu_bili.Text = "选择比例";
            // 
            // 比例标注探测ToolStripMenuItem
            // 
            this.比例标注探测ToolStripMenuItem.Name = "比例标注探测ToolStripMenuItem";
            this.比例标注探测ToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.比例标注探测ToolStripMenuItem.Text = "比例标注探测";
            this.比例标注探测ToolStripMenuItem.Click += new System.EventHandler(this.比例标注探测ToolStripMenuItem_Click);
            // 
            // 比例两点测量ToolStripMenuItem
            // 
            this.比例两点测量ToolStripMenuItem.Name = "比例两点测量ToolStripMenuItem";
            this.比例两点测量ToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.比例两点测量ToolStripMenuItem.Text = "比例两点测量";
            this.比例两点测量ToolStripMenuItem.Click += new System.EventHandler(this.比例两点测量ToolStripMenuItem_Click);
            // 
            // 设置ToolStripMenuItem
            // 
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.设置ToolStripMenuItem.Text = "设置";
            this.设置ToolStripMenuItem.Click += new System.EventHandler(this.设置ToolStripMenuItem_Click);
            // 
            // textBox_bili
            // 
            this.textBox_bili.Name = "textBox_bili";
            this.textBox_bili.Size = new System.Drawing.Size(40, 23);
            this.textBox_bili.Text = "30";
            this.textBox_bili.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox_bili.ToolTipText = "这是柱大样比例";
            // 
            // button_new
            // 
            this.button_new.Image = ((System.Drawing.Image)(resources.GetObject("button_new.Image")));
            this.button_new.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_new.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_new.Name = "button_new";
            this.button_new.Size = new System.Drawing.Size(51, 21);
            this.button_new.Text = "文件";
            this.button_new.ToolTipText = "每次关闭图框都会创建新的大样文件";
            this.button_new.Click += new System.EventHandler(this.button_new_Click);
            // 
            // button_shiqu
            // 
            this.button_shiqu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_shiqu.Image = ((System.Drawing.Image)(resources.GetObject("button_shiqu.Image")));
            this.button_shiqu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_shiqu.Name = "button_shiqu";
            this.button_shiqu.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.button_shiqu.Size = new System.Drawing.Size(34, 28);
            this.button_shiqu.Text = "拾取柱大样";
            this.button_shiqu.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // button_dianxuan
            // 
            this.button_dianxuan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_dianxuan.Image = ((System.Drawing.Image)(resources.GetObject("button_dianxuan.Image")));
            this.button_dianxuan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_dianxuan.Name = "button_dianxuan";
            this.button_dianxuan.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.button_dianxuan.Size = new System.Drawing.Size(34, 28);
            this.button_dianxuan.Text = "放置柱大样";
            this.button_dianxuan.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // button_zuoChang
            // 
            this.button_zuoChang.Image = ((System.Drawing.Image)(resources.GetObject("button_zuoChang.Image")));
            this.button_zuoChang.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_zuoChang.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_zuoChang.Name = "button_zuoChang";
            this.button_zuoChang.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.button_zuoChang.Size = new System.Drawing.Size(77, 21);
            this.button_zuoChang.Text = "拾取作废";
            this.button_zuoChang.ToolTipText = "本拾取状态下：拾取柱大样栏的图纸为正确。";
            this.button_zuoChang.Click += new System.EventHandler(this.button_zuoChang_Click);
            // 
            // button_zhu_table
            // 
            this.button_zhu_table.Image = ((System.Drawing.Image)(resources.GetObject("button_zhu_table.Image")));
            this.button_zhu_table.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_zhu_table.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_zhu_table.Name = "button_zhu_table";
            this.button_zhu_table.Size = new System.Drawing.Size(58, 26);
            this.button_zhu_table.Text = "标注插查";
            this.button_zhu_table.ToolTipText = "插查按钮：\r\n1、将配筋图单据插查到柱大样。\r\n2、将单据上的标注插查到柱大样。";
            this.button_zhu_table.Click += new System.EventHandler(this.toolStripButton13_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 23);
            // 
            // textBox_jbzj
            // 
            this.textBox_jbzj.AutoSize = false;
            this.textBox_jbzj.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.textBox_jbzj.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_jbzj.Items.AddRange(new object[] {
            "E8",
            "E10",
            "E12",
            "E14",
            "E16",
            "E18",
            "E20",
            "E22",
            "E25",
            "E28",
            "E30",
            "E32",
            "E36"});
            this.textBox_jbzj.Name = "textBox_jbzj";
            this.textBox_jbzj.Size = new System.Drawing.Size(52, 25);
            this.textBox_jbzj.Text = "E16";
            this.textBox_jbzj.ToolTipText = "在这里选择或输入筋线。";
            this.textBox_jbzj.SelectedIndexChanged += new System.EventHandler(this.toolStripTextBox1_SelectedIndexChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
            // 
            // button_jiaojin
            // 
            this.button_jiaojin.Image = ((System.Drawing.Image)(resources.GetObject("button_jiaojin.Image")));
            this.button_jiaojin.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_jiaojin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_jiaojin.Name = "button_jiaojin";
            this.button_jiaojin.Size = new System.Drawing.Size(56, 24);
            this.button_jiaojin.Text = "交筋(尖)";
            this.button_jiaojin.ToolTipText = "为墙线增加交筋,\r\n只要墙线满16米，\r\n交筋就15个。";
            this.button_jiaojin.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // button_junfen
            // 
            this.button_junfen.Image = ((System.Drawing.Image)(resources.GetObject("button_junfen.Image")));
            this.button_junfen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_junfen.Name = "button_junfen";
            this.button_junfen.Size = new System.Drawing.Size(48, 28);
            this.button_junfen.Text = "均筋";
            this.button_junfen.ToolTipText = "沿墙线布置筋线\r\n从选中的柱边形上的点。";
            this.button_junfen.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // button_fang
            // 
            this.button_fang.Image = ((System.Drawing.Image)(resources.GetObject("button_fang.Image")));
            this.button_fang.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_fang.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_fang.Name = "button_fang";
            this.button_fang.Size = new System.Drawing.Size(56, 24);
            this.button_fang.Text = "角筋(方)";
            this.button_fang.ToolTipText = "在选中的柱边线上放置筋线。";
            this.button_fang.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // button_duiqi
            // 
            this.button_duiqi.Image = ((System.Drawing.Image)(resources.GetObject("button_duiqi.Image")));
            this.button_duiqi.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_duiqi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_duiqi.Name = "button_duiqi";
            this.button_duiqi.Size = new System.Drawing.Size(56, 24);
            this.button_duiqi.Text = "对齐筋线";
            this.button_duiqi.ToolTipText = "选中柱边线，即可将筋线对齐到柱边线上。";
            this.button_duiqi.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // button_kuangxuan
            // 
            this.button_kuangxuan.Image = ((System.Drawing.Image)(resources.GetObject("button_kuangxuan.Image")));
            this.button_kuangxuan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_kuangxuan.Name = "button_kuangxuan";
            this.button_kuangxuan.Size = new System.Drawing.Size(60, 28);
            this.button_kuangxuan.Text = "角筋(框选)";
            this.button_kuangxuan.ToolTipText = "按照矩形框选标注线来\r\n自动查找线上的筋，\r\n然后放在柱边线上。";
            this.button_kuangxuan.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // button_changduan
            // 
            this.button_changduan.Image = ((System.Drawing.Image)(resources.GetObject("button_changduan.Image")));
            this.button_changduan.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_changduan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_changduan.Name = "button_changduan";
            this.button_changduan.Size = new System.Drawing.Size(58, 26);
            this.button_changduan.Text = "设定长短";
            this.button_changduan.ToolTipText = "设置选中的图形的位置和大小。";
            this.button_changduan.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // button_delete
            // 
            this.button_delete.Image = ((System.Drawing.Image)(resources.GetObject("button_delete.Image")));
            this.button_delete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_delete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_delete.Name = "button_delete";
            this.button_delete.Size = new System.Drawing.Size(40, 21);
            this.button_delete.Text = "删除";
            this.button_delete.Click += new System.EventHandler(this.toolStripButton15_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 23);
            // 
            // button_wangou
            // 
            this.button_wangou.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_wangou.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.无ToolStripMenuItem});
            this.button_wangou.Image = ((System.Drawing.Image)(resources.GetObject("button_wangou.Image")));
            this.button_wangou.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_wangou.Name = "button_wangou";
            this.button_wangou.Size = new System.Drawing.Size(37, 28);
            this.button_wangou.Text = "钩筋";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(121, 22);
            this.toolStripMenuItem2.Tag = "1";
            this.toolStripMenuItem2.Text = "端部135";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(121, 22);
            this.toolStripMenuItem3.Tag = "2";
            this.toolStripMenuItem3.Text = "设一端135";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(121, 22);
            this.toolStripMenuItem4.Tag = "3";
            this.toolStripMenuItem4.Text = "双端135";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // 无ToolStripMenuItem
            // 
            this.无ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("无ToolStripMenuItem.Image")));
            this.无ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.无ToolStripMenuItem.Name = "无ToolStripMenuItem";
            this.无ToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.无ToolStripMenuItem.Tag = "0";
            this.无ToolStripMenuItem.Text = "无";
            this.无ToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // button_dian_gujin
            // 
            this.button_dian_gujin.Image = ((System.Drawing.Image)(resources.GetObject("button_dian_gujin.Image")));
            this.button_dian_gujin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_dian_gujin.Name = "button_dian_gujin";
            this.button_dian_gujin.Size = new System.Drawing.Size(48, 28);
            this.button_dian_gujin.Text = "放箍筋";
            this.button_dian_gujin.ToolTipText = "放1个箍筋";
            this.button_dian_gujin.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // button_rect_gujin
            // 
            this.button_rect_gujin.Image = ((System.Drawing.Image)(resources.GetObject("button_rect_gujin.Image")));
            this.button_rect_gujin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_rect_gujin.Name = "button_rect_gujin";
            this.button_rect_gujin.Size = new System.Drawing.Size(48, 28);
            this.button_rect_gujin.Text = "放箍筋";
            this.button_rect_gujin.ToolTipText = "放1个箍筋";
            this.button_rect_gujin.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // button_biaozhu
            // 
            this.button_biaozhu.Image = ((System.Drawing.Image)(resources.GetObject("button_biaozhu.Image")));
            this.button_biaozhu.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_biaozhu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_biaozhu.Name = "button_biaozhu";
            this.button_biaozhu.Size = new System.Drawing.Size(56, 24);
            this.button_biaozhu.Text = "放标注";
            this.button_biaozhu.ToolTipText = "在点的位置放置一个标注";
            this.button_biaozhu.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 23);
            // 
            // button_line
            // 
            this.button_line.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_line.Image = ((System.Drawing.Image)(resources.GetObject("button_line.Image")));
            this.button_line.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_line.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_line.Name = "button_line";
            this.button_line.Size = new System.Drawing.Size(24, 24);
            this.button_line.Text = "边线🠂边线";
            this.button_line.ToolTipText = "连续矩形边线的两条边";
            this.button_line.Click += new System.EventHandler(this.toolStripButton16_Click);
            // 
            // button_pianyi
            // 
            this.button_pianyi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_pianyi.Image = ((System.Drawing.Image)(resources.GetObject("button_pianyi.Image")));
            this.button_pianyi.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.button_pianyi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_pianyi.Name = "button_pianyi";
            this.button_pianyi.Size = new System.Drawing.Size(24, 24);
            this.button_pianyi.Text = "偏移距离";
            this.button_pianyi.ToolTipText = "偏移平行边线间的距离";
            this.button_pianyi.Click += new System.EventHandler(this.toolStripButton17_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 31);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.drawing);
            this.splitContainer1.Size = new System.Drawing.Size(1150, 605);
            this.splitContainer1.SplitterDistance = 291;
            this.splitContainer1.TabIndex = 1;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.treeView1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.comboBox1);
            this.splitContainer2.Panel2.Controls.Add(this.propertyGrid1);
            this.splitContainer2.Panel2MinSize = 165;
            this.splitContainer2.Size = new System.Drawing.Size(291, 605);
            this.splitContainer2.SplitterDistance = 428;
            this.splitContainer2.TabIndex = 0;
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Font = new System.Drawing.Font("宋体", 12F);
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.ItemHeight = 23;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(291, 428);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Tool1,
            this.Tool2,
            this.Tool3,
            this.toolStripSeparator1,
            this.Tool5});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(101, 98);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // Tool1
            // 
            this.Tool1.Image = ((System.Drawing.Image)(resources.GetObject("Tool1.Image")));
            this.Tool1.Name = "Tool1";
            this.Tool1.Size = new System.Drawing.Size(100, 22);
            this.Tool1.Text = "增加";
            this.Tool1.Click += new System.EventHandler(this.Tool1_Click);
            // 
            // Tool2
            // 
            this.Tool2.Name = "Tool2";
            this.Tool2.Size = new System.Drawing.Size(100, 22);
            this.Tool2.Text = "复制";
            this.Tool2.Click += new System.EventHandler(this.Tool2_Click);
            // 
            // Tool3
            // 
            this.Tool3.Name = "Tool3";
            this.Tool3.Size = new System.Drawing.Size(100, 22);
            this.Tool3.Text = "粘贴";
            this.Tool3.Click += new System.EventHandler(this.Tool3_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(97, 6);
            // 
            // Tool5
            // 
            this.Tool5.Name = "Tool5";
            this.Tool5.Size = new System.Drawing.Size(100, 22);
            this.Tool5.Text = "删除";
            this.Tool5.Click += new System.EventHandler(this.Tool5_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "工程.png");
            this.imageList1.Images.SetKeyName(1, "page_ccc.png");
            this.imageList1.Images.SetKeyName(2, "水平墙线.PNG");
            this.imageList1.Images.SetKeyName(3, "鼠标2.PNG");
            this.imageList1.Images.SetKeyName(4, "关.png");
            this.imageList1.Images.SetKeyName(5, "启.png");
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(3, 3);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(288, 20);
            this.comboBox1.TabIndex = 1;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.Font = new System.Drawing.Font("宋体", 12F);
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(3, 26);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(288, 147);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            this.propertyGrid1.Click += new System.EventHandler(this.propertyGrid1_Click);
            // 
            // drawing
            // 
            this.drawing.BackColor = System.Drawing.Color.Black;
            this.drawing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drawing.Location = new System.Drawing.Point(0, 0);
            this.drawing.Margin = new System.Windows.Forms.Padding(4);
            this.drawing.MousePoint2 = new System.Drawing.Point(0, 0);
            this.drawing.Name = "drawing";
            this.drawing.Ortho3D_Angle_X = 0D;
            this.drawing.Ortho3D_Angle_Y = 0D;
            this.drawing.Ortho3D_Angle_Z = 0D;
            this.drawing.Record_Allow = false;
            this.drawing.ShowType = false;
            this.drawing.Size = new System.Drawing.Size(855, 605);
            this.drawing.TabIndex = 0;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 636);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1150, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // DaYanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1150, 658);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DaYanForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "墙柱大样";
            this.Load += new System.EventHandler(this.DaYanForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DaYanForm_KeyDown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }



        private ToolStrip toolStrip1;
        private ToolStripButton button_kuangxuan;
        private ToolStripButton button_fang;
        private SplitContainer splitContainer1;
        /// <summary>
        /// The canvas holding the open detail's entities. Every handler reads and edits the detail
        /// through it rather than through Quavero.Blocks.
        /// </summary>
        private Cherry.Drawing drawing;
        private ToolStripButton button_dian_gujin;
        private ToolStripButton button_jiaojin;
        /// <summary>
        /// Top-level nodes are either details or groups whose Tag is null. TreeNode and
        /// treeView1_AfterSelect rely on that two-level layout.
        /// </summary>
        private TreeView treeView1;
        /// <summary>
        /// Indices 0 and 1 are the node images set in Tool1_Click and Tool3_Click. Indices 4 and 5
        /// are the button_new states.
        /// </summary>
        private ImageList imageList1;
        private SplitContainer splitContainer2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem Tool1;
        private ToolStripMenuItem Tool2;
        private ToolStripMenuItem Tool3;
        /// <summary>
        /// Sits at context menu index 3, which contextMenuStrip1_Opening skips.
        /// </summary>
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem Tool5;
        private PropertyGrid propertyGrid1;
        private ToolStripButton button_rect_gujin;
        private ToolStripButton button_changduan;
        private ToolStripButton button_biaozhu;
        private ToolStripDropDownButton button_zhu_bordor;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Holds the bar grade and size text. The placement tools convert it to JB_ZJ and refuse to
        /// start when no diameter is found.
        /// </summary>
        private ToolStripComboBox textBox_jbzj;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton button_dianxuan;
        private ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// Holds the drawing scale handed to Execution and saved to the zoom setting.
        /// </summary>
        private ToolStripTextBox textBox_bili;
        private ToolStripButton button_shiqu;
        private ToolStripDropDownButton button_zhiqu_bili;
        private ToolStripMenuItem 比例标注探测ToolStripMenuItem;
        private ToolStripMenuItem 比例两点测量ToolStripMenuItem;
        /// <summary>
        /// Lists the named floors. Its index is saved as FloorInt and used by SetBaoGao.
        /// </summary>
        private ComboBox comboBox1;
        private ToolStripButton button_junfen;
        private ToolStripButton button_duiqi;
        private ToolStripButton button_zhu_table;
        private StatusStrip statusStrip1;
        private ToolStripButton button_delete;
        private ToolStripMenuItem 设置ToolStripMenuItem;
        private ToolStripDropDownButton button_wangou;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem 无ToolStripMenuItem;
        private ToolStripButton button_line;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton button_pianyi;
        private ToolStripButton button_zuoChang;
        /// <summary>
        /// Its image mirrors boNewQuavero.
        /// </summary>
        private ToolStripButton button_new;
        private ToolStripButton button_Back;
        private ToolStripSeparator toolStripSeparator7;

        #endregion



    }

}
