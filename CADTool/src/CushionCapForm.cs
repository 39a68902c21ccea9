/*
 * Builds reinforcement schedule rows for five kinds of pile cap and a pile core from the text
 * fields on the matching tab, then hands them to Common.写入料表2020. On load the field values are
 * restored from CushionCap.ini, and they are saved back to it on close. The generate button runs
 * the input checks, copies name, quantity and cover into the mc, sl and bhc fields, and then calls
 * one generator chosen by the selected tab's Name. Each generator appends seven-slot string arrays
 * to the shared Common.arrL list: name, shape code, length text, spec key, count, spacing or mark,
 * and a last slot the code never fills. The two pick buttons read texts and dimensions chosen in
 * the drawing, summing the dimensions, and fill the tab's fields so a later generate can use them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ToCAD;
using Microsoft.VisualBasic;

namespace CADTool
{
    /// <summary>
    /// Holds one tab page per cap kind. Its generators read their own tab's boxes plus the shared
    /// name, quantity and cover boxes below the tab control.
    /// </summary>
    public class CushionCapForm : Form
    {
        /// <summary>
        /// Schedule name. It is written into slot 0 of the first row of each generator only, so the
        /// follow-on rows of that cap carry no name.
        /// </summary>
        private string mc;
        /// <summary>
        /// Quantity of identical caps. When above 1, every count slot becomes "count*sl", for
        /// example "16*3". Otherwise the bare count is written.
        /// </summary>
        private int sl;
        /// <summary>
        /// Cover. It is subtracted once or twice from spans and heights, depending on the cap kind
        /// and the row.
        /// </summary>
        private int bhc;
        private System.ComponentModel.IContainer components;
        private TabControl tabControl1;
        /// <summary>
        /// TabPage fields. Their Name values are compared as literal strings in the generate
        /// handler, jiaoyan and the tab-change handler. If a page's Name matches none of those
        /// strings, generate does nothing for that tab.
        /// </summary>
        private TabPage 矩形承台;
        private TabPage 三桩承台;
        private TabPage 单桩承台;
        private TextBox textBox1;
        private TextBox textBox_sl;
        private Label label2;
        private TextBox textBox_mc;
        private Label label1;
        private Button 生成料表;
        /// <summary>
        /// Spec text for the bars counted across jx_xcc, parsed by GangJinS. Its Count, Spacing1,
        /// Diameter, Grade and Key are read.
        /// </summary>
        private TextBox jx_ypj;
        private TextBox jx_xpj;
        private Label label3;
        private TextBox textBox_bhc;
        /// <summary>
        /// Hook entry for the rectangular cap. When non-empty it overrides the stagger choice in
        /// jx_jd for both directions.
        /// </summary>
        private TextBox jx_wg;
        private TextBox jx_xcc;
        private TextBox jx_ycc;
        private TextBox sz_pj1;
        private TextBox sz_wg;
        private TextBox sz_y1cc;
        private TextBox sz_acc;
        private TextBox sz_ycc;
        private TextBox sz_xcc;
        private TextBox sz_pj4;
        private TextBox sz_pj3;
        private TextBox sz_pj2;
        private TextBox dz_ztcc;
        private TextBox dz_gcc;
        private TextBox dz_xcc;
        private TextBox dz_ycc;
        /// <summary>
        /// Layout switch for the single-pile cap. Load sets it to checked after the saved settings
        /// are restored.
        /// </summary>
        private CheckBox checkBox1;
        private TextBox dz_ypj;
        private TextBox dz_spj;
        private TextBox dz_xpj;
        /// <summary>
        /// Stagger choice. Only entries containing '-' can stagger, and the number in front of the
        /// '-' is taken as the threshold.
        /// </summary>
        private ComboBox jx_jd;
        private Button 拾取矩形承台数据;
        /// <summary>
        /// Edge distance. It is used only when a rectangular spec gives no count, and it is then
        /// taken off both ends of the span.
        /// </summary>
        private TextBox jx_bjqd;
        private TabPage 二桩承台;
        private TextBox ez_gd;
        private TextBox ez_cd;
        private TextBox ez_kd;
        /// <summary>
        /// This box and checkBox_dxg are kept opposite each other by their CheckedChanged handlers.
        /// The designer starts this one checked.
        /// </summary>
        private CheckBox checkBox_fhg;
        private CheckBox checkBox_dxg;
        /// <summary>
        /// Inner-stirrup bar count. It is either one number or "a/b" when the diagonal option is in
        /// use.
        /// </summary>
        private TextBox ez_ngtgs;
        private Label label14;
        /// <summary>
        /// Bend entry for waist bars. Below 100 it is taken as a multiple of the waist-bar
        /// Diameter, otherwise as a length.
        /// </summary>
        private TextBox ez_yjwz;
        /// <summary>
        /// Bend entry for top bars. It follows the same below-100 rule using the top-bar Diameter.
        /// </summary>
        private TextBox ez_swz;
        private Label label13;
        private Label label12;
        /// <summary>
        /// Height deduction. It is taken off the cap height for stirrup heights and for the
        /// straight extra row.
        /// </summary>
        private TextBox ez_gkj;
        /// <summary>
        /// Width deduction. It is taken off the cap width for stirrup widths and for the top and
        /// bottom bar counts.
        /// </summary>
        private TextBox ez_kkj;
        /// <summary>
        /// Length deduction. It is taken off the cap length for every longitudinal bar and for the
        /// stirrup and tie counts.
        /// </summary>
        private TextBox ez_ckj;
        private Label label11;
        private Label label10;
        private Label label9;
        /// <summary>
        /// Tie spec for the two-pile cap. Its spacing drives the tie count only when it is above 10
        /// and the waist-bar spec is set.
        /// </summary>
        private TextBox ez_lg;
        private Label label8;
        private TextBox ez_guj;
        private Label label7;
        private TextBox ez_dj;
        private Label label6;
        private TextBox ez_yj;
        private Label label5;
        private TextBox ez_mj;
        private Label label4;
        private Button 拾取二桩承台数据;
        private Label label15;
        /// <summary>
        /// Bend entry for bottom bars. It follows the same below-100 rule using the bottom-bar
        /// Diameter.
        /// </summary>
        private TextBox ez_xwz;
        private TabPage 桩芯;
        /// <summary>
        /// Main-bar spec for the pile core, parsed by SimpleRecord. Its Count and Key go straight
        /// into the first row.
        /// </summary>
        private TextBox zx_pj;
        private TextBox zx_hc;
        private TextBox zx_guj;
        private TextBox zx_nj;
        private TextBox zx_cd;
        /// <summary>
        /// Anchorage entry for the pile core. The listed values are multiples of the main-bar
        /// Diameter, because entries below 100 are scaled by it.
        /// </summary>
        private ComboBox zx_la;
        private Label label16;
        /// <summary>
        /// Tie deduction. It is taken off the cap width to give the tie length.
        /// </summary>
        private TextBox ez_lgkj;
        /// <summary>
        /// Defaults are set before InitializeComponent builds the controls. The generate handler
        /// replaces mc, sl and bhc before any generator runs.
        /// </summary>
        public CushionCapForm()
        {
            this.mc = "样板墩台";
            this.sl = 1;
            this.bhc = 50;
            this.components = null;
            this.InitializeComponent();
        }
        private void CushionCapForm_Load(object sender, System.EventArgs e)
        {
            // The window opens pinned to the top-right corner of the primary monitor and stays
            // above other windows.
            MaximizeBox = false;
            MinimizeBox = false;
            this.Text = "承台料表  ";
            // The icon is replaced only when the file exists beside the executable. Otherwise the
            // designer's icon stays.
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\OpenDocument.ico")) Icon = new System.Drawing.Icon(System.Windows.Forms.Application.StartupPath + "\\OpenDocument.ico");
            base.Location = new System.Drawing.Point(System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - base.Width, 30);
            TopMost = true;
            // Saved field values are restored from CushionCap.ini next to the executable before
            // anything else runs. checkBox1 is set after this, so it always starts checked
            // whatever was saved.
            Common.ReadSetup(this.Controls, System.Windows.Forms.Application.StartupPath + "\\CushionCap.ini");
            this.ControlSetEvent(this.Controls);
            // Called with no argument here, unlike the pick methods, which pass a prompt string.
            Common.VoicePlayback();
            this.checkBox1.Checked = true;
            // Tooltips are attached to the two-pile pick button and to the two fields whose text
            // formats are not obvious.
            ToolTip toolTip1 = new ToolTip();
            toolTip1.SetToolTip(this.拾取二桩承台数据, "只能拾取二桩承台");
            toolTip1.SetToolTip(this.ez_swz, "没有时填0，有两个时用/隔开，如16.25/13.75");
            toolTip1.SetToolTip(this.ez_ngtgs, "支数/个数。地下结构未定时可为空。");
        }
        /// <summary>
        /// Walks nested tab controls, group boxes and tab pages recursively. Text boxes are reached
        /// but nothing is attached to them here.
        /// </summary>
        private void ControlSetEvent(Control.ControlCollection Controls)
        {
            foreach (Control control in Controls)
            {
                // Recursion goes only into containers, so controls placed directly on the form are
                // visited without any descent.
                if (control is TabControl || control is GroupBox || control is TabPage) ControlSetEvent(control.Controls);
                else if (control is TextBox) { }
            }
        }
        /// <summary>
        /// Saves the current field values on close, so the next Load restores them.
        /// </summary>
        private void CushionCapForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Uses the same path string as ReadSetup in Load. Changing one path without the other
            // stops values carrying over between sessions.
            Common.SaveSetup(this.Controls, System.Windows.Forms.Application.StartupPath + "\\CushionCap.ini");
        }
        /// <summary>
        /// The selected tab's Name picks which cap type is scheduled. The names compared below must
        /// match the TabPage Name values set in InitializeComponent.
        /// </summary>
        private void 生成料表_Click(object sender, System.EventArgs e)
        {
            DataTable dataTable = new DataTable();
            for (int i = 0; i < 7; i++)
            {
                dataTable.Columns.Add("F" + i);
            }
            // Validation only shows message boxes. The schedule is still generated after they are
            // dismissed.
            this.jiaoyan(tabControl1.SelectedTab.Name);
            // Name, quantity and cover are read fresh on every click. The generators below use
            // these fields rather than the text boxes.
            this.mc = this.textBox_mc.Text;
            // Common.TextToInt returns an int here, because sl is an int. Any value of 1 or less
            // leaves counts without the "*quantity" suffix.
            this.sl = Common.TextToInt(this.textBox_sl.Text);
            // The cover is read even when its box is hidden on the single-pile tab.
            this.bhc = Common.TextToInt(this.textBox_bhc.Text);
            // Tabs whose Name is not listed below fall through every branch, and nothing is
            // written.
            if (tabControl1.SelectedTab.Name == "矩形承台")
            {
                this.juxingchengtai();
            }
            else if (tabControl1.SelectedTab.Name == "单桩承台")
            {
                this.danzhuangchengtai();
            }
            else if (tabControl1.SelectedTab.Name == "三桩承台")
            {
                this.sanzhuangchengtai();
            }
            else if (tabControl1.SelectedTab.Name == "二桩承台")
            {
                this.erzhuangchengtai();
            }
            else if (tabControl1.SelectedTab.Name == "桩芯")
            {
                this.zhuangxin();
            }
        }
        /// <summary>
        /// Pattern text matches an integer, optionally followed by '*' or '.' and more digits.
        /// Pattern text2 matches one or two digits, an optional '-' or ',' with a digit, and an
        /// optional 上. Pattern text3 matches a positive integer.
        /// </summary>
        private void jiaoyan(string xm)
        {
            // Regex.IsMatch is unanchored, so a field passes when any part of it matches. For
            // example "C12@150" passes pattern text because it contains "12".
            string text = "\\d+([\\*\\.]\\d+)?";
            string text2 = "[1-9]\\d?([-,]?[0-9]?)上?";
            string text3 = "[1-9]\\d*";
            // Pattern text4 passes any text containing at least one digit.
            string text4 = "[0-9]";
            string input = "[\\d\\/]*";
            // The rectangular checks cover the two dimensions and the two spec strings, and then
            // leave the method.
            if (xm == "矩形承台")
            {
                if (!Regex.IsMatch(this.jx_xcc.Text, text)) MessageBox.Show("横断距离必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (!Regex.IsMatch(this.jx_ycc.Text, text)) MessageBox.Show("竖直距离必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (!Regex.IsMatch(this.jx_xpj.Text, text)) MessageBox.Show("先平间距必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (!Regex.IsMatch(this.jx_ypj.Text, text)) MessageBox.Show("另一个平间距必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (xm == "三桩承台")
            {
                string[] array = new string[]
                {
                    this.sz_pj1.Text,
                    this.sz_pj2.Text,
                    this.sz_pj3.Text,
                    this.sz_pj4.Text
                };
                // Messages are numbered 1 to 4 in the order sz_pj1 to sz_pj4.
                for (int i = 0; i < array.Length; i++)
                {
                    if (!Regex.IsMatch(array[i], text2)) MessageBox.Show((i + 1).ToString() + " 号钢筋间距必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                return;
            }
            if (xm == "二桩承台")
            {
                // The first three entries are the values to check and the last three are their
                // captions. Entry i is reported with caption i + 3.
                string[] array = new string[]
                {
                    this.ez_mj.Text,
                    this.ez_yj.Text,
                    this.ez_dj.Text,
                    "直间距",
                    "斜间距",
                    "连结间距"
                };
                // Top, waist and bottom bar specs are checked against pattern text3, so each must
                // contain a digit from 1 to 9.
                for (int i = 0; i < 3; i++)
                {
                    if (!Regex.IsMatch(array[i], text3))
                    {
                        string msg = array[i + 3] + "必须数字！";
                        // The waist-bar field gets its own wording in place of its caption.
                        if (array[i] == this.ez_yj.Text) msg = "一桩垂直间距必须数字！";
                        MessageBox.Show(msg, "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
                // The array is refilled for the three cap dimensions, with their captions in the
                // last three entries.
                array = new string[]
                {
                    this.ez_kd.Text,
                    this.ez_cd.Text,
                    this.ez_gd.Text,
                    "宽度",
                    "承台长度",
                    "承台高度"
                };
                // array2 refers to the same array, so the loop below reads the dimension values
                // and captions.
                string[] array2 = array;
                for (int i = 0; i < 3; i++)
                {
                    if (!Regex.IsMatch(array2[i], text3)) MessageBox.Show(array2[i + 3] + "必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // The bend fields are checked only when they hold text, so an empty bend passes.
                if (this.ez_swz.TextLength > 0 && !Regex.IsMatch(this.ez_swz.Text, input)) MessageBox.Show("垂直方向需要斜短柱，输入格式：有两个时两个数字用/隔开！\n如16.25/13.75", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                if (this.ez_xwz.TextLength > 0 && !Regex.IsMatch(this.ez_xwz.Text, input)) MessageBox.Show("横向方向需要斜短柱，输入格式：有两个时两个数字用/隔开！\n如16.25/13.75", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Spaces are removed from the stirrup spec before matching and the field keeps the
                // trimmed text.
                this.ez_guj.Text = this.ez_guj.Text.Replace(" ", "");
                if (!Regex.IsMatch(this.ez_guj.Text, text2)) MessageBox.Show("钢筋规格格式错误！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The first run of digits in the trimmed stirrup spec is picked, for example 4
                // from "4C12@150".
                Match match = Regex.Match(this.ez_guj.Text, "\\d+");
                // The extra inner-stirrup check applies only when the first number in the stirrup
                // spec is above 3.
                if (Common.TextToInt(match.Value) > 3)
                {
                    // The diagonal option decides which format ez_ngtgs must match. When it is
                    // unchecked, a slash-separated pair is required.
                    if (this.checkBox_dxg.Checked)
                    {
                        if (!Regex.IsMatch(this.ez_ngtgs.Text, text2)) MessageBox.Show("对角线方向时根据支数或根数用斜杠分开。如果支数未定时可为空！每侧端外第几根切1/2。", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (!Regex.IsMatch(this.ez_ngtgs.Text, "\\d+\\/\\d+[\\*(0-9]?.")) MessageBox.Show("如果分两侧(端)时，MS号/(SK号)对折钢筋(端外第*根放正1/2)!（花括号内可以省略），", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                // The tie spec is checked against the same pattern as the rectangular dimensions.
                if (!Regex.IsMatch(this.ez_lg.Text, text)) MessageBox.Show("另一个钢筋钩长度必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else if (xm == "单桩承台")
            {
                string[] array = new string[]
                {
                    this.dz_xpj.Text,
                    this.dz_spj.Text,
                    this.dz_ypj.Text,
                    "横向间距",
                    "竖向间距",
                    "圆弧间距"
                };
                // The single-pile checks only ask that each spec field contains a digit.
                for (int i = 0; i < 3; i++)
                {
                    if (!Regex.IsMatch(array[i], text4)) MessageBox.Show(array[i + 3] + "必须数字！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }
        /// <summary>
        /// Rectangular cap: one row set for the bars along each direction. Bars across jx_ycc are
        /// spaced by jx_xpj, and bars across jx_xcc by jx_ypj.
        /// </summary>
        private void juxingchengtai()
        {
            // num and num2 are the hook lengths for the two directions, and num3 and num4 are the
            // stagger offsets. A value of 0 means none.
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            // num5 is the jx_xcc span used for the first group's bar length, and num6 is the
            // jx_ycc span used for the second group's.
            float num5 = (float)Common.TextToInt(this.jx_xcc.Text);
            float num6 = (float)Common.TextToInt(this.jx_ycc.Text);
            float num7 = (float)Common.TextToInt(this.jx_bjqd.Text);
            // num10 holds the count written for the current main row.
            int num10;
            GangJinS gangJinS = new GangJinS(this.jx_xpj.Text);
            GangJinS gangJinS2 = new GangJinS(this.jx_ypj.Text);
            // A count of 0 means it is derived from the span less twice jx_bjqd. Example: 3000
            // span, 50 edge, spacing 200 gives (3000 - 100) / 200 + 1.3 = 15.8, which rounds to 16
            // bars.
            if (gangJinS.Count == 0) gangJinS.Count = (int)Math.Round((double)(num6 - num7 * 2f) / (double)gangJinS.Spacing1 + 1.3);
            if (gangJinS2.Count == 0) gangJinS2.Count = (int)Math.Round((double)(num5 - num7 * 2f) / (double)gangJinS2.Spacing1 + 1.3);
            // A hook entry takes priority over the stagger option. Staggering is only considered
            // when jx_wg is empty.
            if (this.jx_wg.Text != "")
            {
                // Conversion.Val reads the leading number of the text, so "10d" gives 10.
                num = (int)Conversion.Val(this.jx_wg.Text);
                // Entries below 80 are taken as a multiple of the bar's Diameter and rounded to 5.
                // Example: 10 with Diameter 25 gives 250. Entries of 80 or more are used as a length.
                if (num < 80) num = Common.Round(gangJinS.Diameter * (float)num, 5);
                // The same entry is reused for the second direction and scaled by that spec's
                // Diameter. For example, 10 with Diameter 20 gives 200 there, while the first
                // direction may give 250.
                num2 = (int)Conversion.Val(this.jx_wg.Text);
                if (num2 < 80) num2 = Common.Round(gangJinS2.Diameter * (float)num2, 5);
            }
            else if (this.jx_jd.Text.Contains("-"))
            {
                // Picks the first one- or two-digit number out of the combo text, so "8-错开" gives
                // 8. Only entries containing '-' reach this point, so "不错开" never staggers.
                Match match = Regex.Match(this.jx_jd.Text, "[1-9]\\d?");
                int num8 = Common.TextToInt(match.Value);
                // Staggering applies only if the dimension is at least that number. The offset is
                // 10% of the dimension, rounded to 5. Example: 3000 gives 300.
                if (num5 >= (float)num8) num3 = Common.Round((double)num5 * 0.1, 5);
                if (num6 >= (float)num8) num4 = Common.Round((double)num6 * 0.1, 5);
            }
            // Slot 0 is the name, 1 the shape code, 2 the length text, 3 the spec key, 4 the
            // count, 5 the spacing or mark, and 6 stays empty.
            string[] array2 = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            array2[0] = this.mc;
            // With hooks the length field becomes "h*(L-h". Example: h 250, span 3000, cover 50
            // gives "250*(2900-250".
            if (num > 0)
            {
                // Whether Grade equals "890" picks one of two shape codes. The hooked and straight
                // rows each have their own pair.
                array2[1] = ((gangJinS.Grade == "890") ? 32424 : 30202).ToString();
                array2[2] = string.Concat(new object[]
                {
                    num,
                    "*(",
                    Common.Round(num5 - (float)(this.bhc * 2), 10),
                    "-",
                    num
                });
            }
            else
            {
                // A staggered main row is shortened by the offset instead of by twice the cover.
                if (num3 > 0) array2[2] = Common.Round(num5 - (float)num3, 10).ToString();
                else array2[2] = Common.Round(num5 - (float)(this.bhc * 2), 10).ToString();
                array2[1] = ((gangJinS.Grade == "890") ? 12222 : 10000).ToString();
            }
            // The Key from the spec parser fills the spec slot unchanged.
            array2[3] = gangJinS.Key;
            // When staggered, two bars move out of the main row into the extra "A" row below at
            // full length, so the total bar count is unchanged.
            if (num3 > 0) num10 = gangJinS.Count - 2;
            else num10 = gangJinS.Count;
            // A quantity above 1 is written as "count*quantity", for example "16*3". Otherwise
            // only the count is written.
            if (this.sl > 1) array2[4] = string.Concat(new object[]
            {
                num10,
                "*",
                this.sl
            });
            else array2[4] = num10.ToString();
            // The main row's mark is "@" followed by Spacing1, for example "@200".
            array2[5] = "@" + gangJinS.Spacing1;
            // Rows are appended to the shared Common.arrL list. 写入料表2020 at the end of the method
            // writes them.
            Common.arrL.Add(array2);
            // The extra row carries no name and no spacing, only the mark "A" and a count of 2 per
            // cap.
            if (num3 > 0)
            {
                array2 = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                array2[1] = ((gangJinS.Grade == "890") ? 12222 : 10000).ToString();
                // The moved bars keep the full span less twice the cover, for example 3000 - 100 =
                // 2900.
                array2[2] = Common.Round(num5 - (float)(this.bhc * 2), 10).ToString();
                array2[3] = gangJinS.Key;
                if (this.sl > 1) array2[4] = string.Concat(new object[]
                {
                    2,
                    "*",
                    this.sl
                });
                else array2[4] = "2";
                array2[5] = "A";
                Common.arrL.Add(array2);
            }
            // A fresh array is needed for every row, because Common.arrL keeps the reference.
            // Refilling array2 would also change the rows already added.
            array2 = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            // Second direction: same rules as above, using jx_ycc for length and the second spec.
            if (num2 > 0)
            {
                // The second-direction hook length is built from jx_ycc, for example
                // "250*(2900-250" for a 3000 span.
                array2[1] = ((gangJinS2.Grade == "890") ? 32424 : 30202).ToString();
                array2[2] = string.Concat(new object[]
                {
                    num2,
                    "*(",
                    Common.Round(num6 - (float)(this.bhc * 2), 10),
                    "-",
                    num2
                });
            }
            else
            {
                array2[1] = ((gangJinS2.Grade == "890") ? 12222 : 10000).ToString();
                // A staggered second row is shortened by num4, for example 3000 - 300 = 2700.
                if (num4 > 0) array2[2] = Common.Round(num6 - (float)num4, 10).ToString();
                else array2[2] = Common.Round(num6 - (float)(this.bhc * 2), 10).ToString();
            }
            array2[3] = gangJinS2.Key;
            // Staggering in this direction depends on num4, which is set from jx_ycc independently
            // of num3.
            if (num4 > 0) num10 = gangJinS2.Count - 2;
            else num10 = gangJinS2.Count;
            if (this.sl > 1) array2[4] = string.Concat(new object[]
            {
                num10,
                "*",
                this.sl
            });
            else array2[4] = num10.ToString();
            array2[5] = "@" + gangJinS2.Spacing1;
            // Rows are added in the order first main row, first extra row, second main row, second
            // extra row. The written schedule keeps that order.
            Common.arrL.Add(array2);
            if (num4 > 0)
            {
                array2 = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                array2[1] = ((gangJinS2.Grade == "890") ? 12222 : 10000).ToString();
                array2[2] = Common.Round(num6 - (float)(this.bhc * 2), 10).ToString();
                array2[3] = gangJinS2.Key;
                if (this.sl > 1) array2[4] = string.Concat(new object[]
                {
                    2,
                    "*",
                    this.sl
                });
                else array2[4] = "2";
                array2[5] = "A";
                Common.arrL.Add(array2);
            }
            // Written once after all rows of this cap have been added.
            Common.写入料表2020();
        }
        //单桩承台
        private void danzhuangchengtai()
        {
            // num is the dz_xcc plan size and num2 the dz_ycc plan size. num3 is the dz_gcc height
            // and num4 the dz_ztcc amount taken off the height.
            float num = (float)Common.TextToInt(this.dz_xcc.Text);
            float num2 = (float)Common.TextToInt(this.dz_ycc.Text);
            float num3 = (float)Common.TextToInt(this.dz_gcc.Text);
            float num4 = (float)Common.TextToInt(this.dz_ztcc.Text);
            // Three groups: guJin from dz_xpj, guJin2 from dz_ypj and guJin3 from dz_spj. A Count
            // of 0 is derived below.
            ExtendedRecord guJin = new ExtendedRecord(this.dz_xpj.Text);
            ExtendedRecord guJin2 = new ExtendedRecord(this.dz_ypj.Text);
            ExtendedRecord guJin3 = new ExtendedRecord(this.dz_spj.Text);
            // Horizontal counts are span less twice the cover over spacing, plus 1, rounded to
            // whole bars. Example: 1500 span, cover 50, spacing 150 gives 1400 / 150 + 1 = 10.3,
            // so 10 bars.
            if (guJin.Count == 0) guJin.Count = Common.Round((num2 - (float)(this.bhc * 2)) / (float)guJin.Spacing1 + 1f, 1);
            if (guJin2.Count == 0) guJin2.Count = Common.Round((num - (float)(this.bhc * 2)) / (float)guJin2.Spacing1 + 1f, 1);
            // The vertical group spans height less dz_ztcc less one cover, with no +1. Example:
            // 1200 - 100 - 50 = 1050 at 150 gives 7.
            if (guJin3.Count == 0) guJin3.Count = Common.Round((num3 - num4 - (float)this.bhc) / (float)guJin3.Spacing1, 1);
            // Every row of this cap carries "对" in the shape slot instead of a numeric code.
            string[] array = new string[]
            {
                "",
                "对",
                "",
                "",
                "",
                "",
                ""
            };
            // Checked: the first group has the full leg; the second group's leg is reduced by two
            // of the first group's Diameter; the third group's plan dimensions are reduced by the
            // other groups' Diameter on each side.
            if (this.checkBox1.Checked)
            {
                array[0] = this.mc;
                // The first length text is "leg*(plan". Example: height 1200, dz_ztcc 100, cover
                // 50 and dz_xcc 1500 give "1050*(1400".
                array[2] = string.Concat(new object[]
                {
                    Common.Round(num3 - num4 - (float)this.bhc, 10),
                    "*(",
                    Common.Round(num - (float)(this.bhc * 2), 10)
                });
                array[3] = guJin.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    guJin.Count,
                    "*",
                    this.sl
                });
                else array[4] = guJin.Count.ToString();
                array[5] = "@" + guJin.Spacing1;
                Common.arrL.Add(array);
                array = new string[]
                {
                    "",
                    "对",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                // In both layouts the second leg is the first leg less two of the first group's
                // Diameter. For example, 1050 - 32 = 1018 before rounding with Diameter 16.
                array[2] = string.Concat(new object[]
                {
                    Common.Round((num3 - num4 - (float)this.bhc) - guJin.Diameter * 2f, 10),
                    "*(",
                    Common.Round(num2 - (float)(this.bhc * 2), 10)
                });
                array[3] = guJin2.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    guJin2.Count,
                    "*",
                    this.sl
                });
                else array[4] = guJin2.Count.ToString();
                array[5] = "@" + guJin2.Spacing1;
                Common.arrL.Add(array);
                array = new string[]
                {
                    "",
                    "对",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                // Cover and Diameter are added before doubling. For example, 1500 - (50 + 16) * 2
                // = 1368.
                array[2] = string.Concat(new object[]
                {
                    Common.Round(num2 - (float)(this.bhc + guJin.Diameter) * 2f, 10),
                    "*(",
                    Common.Round(num - (float)(this.bhc + guJin2.Diameter) * 2f, 10)
                });
                array[3] = guJin3.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    guJin3.Count,
                    "*",
                    this.sl
                });
                else array[4] = guJin3.Count.ToString();
                array[5] = "@" + guJin3.Spacing1;
                Common.arrL.Add(array);
            }
            else
            {
                // Unchecked: the first two groups are reduced by the third group's Diameter on each
                // side, and the third group takes the full plan size less cover.
                array[0] = this.mc;
                // The first group's plan part here loses the third group's Diameter on both sides.
                // For example, 1500 - (50 + 12) * 2 = 1376.
                array[2] = string.Concat(new object[]
                {
                    Common.Round(num3 - num4 - (float)this.bhc, 10),
                    "*(",
                    Common.Round(num - (float)(this.bhc + guJin3.Diameter) * 2f, 10)
                });
                array[3] = guJin.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    guJin.Count,
                    "*",
                    this.sl
                });
                else array[4] = guJin.Count.ToString();
                array[5] = "@" + guJin.Spacing1;
                Common.arrL.Add(array);
                array = new string[]
                {
                    "",
                    "对",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                array[2] = string.Concat(new object[]
                {
                    Common.Round((num3 - num4 - (float)this.bhc) - guJin.Diameter * 2f, 10),
                    "*(",
                    Common.Round(num2 - (float)(this.bhc + guJin3.Diameter) * 2f, 10)
                });
                array[3] = guJin2.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    guJin2.Count,
                    "*",
                    this.sl
                });
                else array[4] = guJin2.Count.ToString();
                array[5] = "@" + guJin2.Spacing1;
                Common.arrL.Add(array);
                array = new string[]
                {
                    "",
                    "对",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                // The third group keeps the plain plan sizes less twice the cover, for example
                // "1400*(1400".
                array[2] = string.Concat(new object[]
                {
                    Common.Round(num2 - (float)(this.bhc * 2), 10),
                    "*(",
                    Common.Round(num - (float)(this.bhc * 2), 10)
                });
                array[3] = guJin3.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    guJin3.Count,
                    "*",
                    this.sl
                });
                else array[4] = guJin3.Count.ToString();
                array[5] = "@" + guJin3.Spacing1;
                Common.arrL.Add(array);
            }
            // Written once with the three rows of whichever layout ran.
            Common.写入料表2020();
        }
        //三桩承台
        private void sanzhuangchengtai()
        {
            // num is sz_xcc, num2 is sz_ycc, num3 is sz_acc and num4 is sz_y1cc, all taken through
            // TextToInt.
            float num = (float)Common.TextToInt(this.sz_xcc.Text);
            float num2 = (float)Common.TextToInt(this.sz_ycc.Text);
            float num3 = (float)Common.TextToInt(this.sz_acc.Text);
            float num4 = (float)Common.TextToInt(this.sz_y1cc.Text);
            GangJinS gangJinS = new GangJinS(this.sz_pj1.Text);
            GangJinS gangJinS2 = new GangJinS(this.sz_pj2.Text);
            // The third and fourth specs are parsed together, and only when sz_pj3 has text.
            // Otherwise both stay null.
            GangJinS gangJinS3 = null;
            GangJinS gangJinS4 = null;
            if (this.sz_pj3.Text != "")
            {
                gangJinS3 = new GangJinS(this.sz_pj3.Text);
                gangJinS4 = new GangJinS(this.sz_pj4.Text);
            }
            // num5 is the slope factor, side length over height. Example: x 2000, y 1732 gives
            // sqrt(1000² + 1732²) / 1732 ≈ 1.155. num6 = x / y is the length lost per unit of
            // spacing.
            double num5 = Math.Sqrt((double)(num / 2f * (num / 2f) + num2 * num2)) / (double)num2;
            double num6 = (double)(num / num2);
            // num7 is the number of bars in the middle row of the first group: 1 for an odd Count
            // and 2 for an even Count.
            int num7 = 1;
            // Both base lengths are stretched by the slope factor so that sz_y1cc less cover is
            // measured along the sloped edge, rounded to 5.
            int num8 = Common.Round(num + (num4 - (float)this.bhc) * (float)num5 * 2f, 5);
            // Example: y 1732, sz_acc 500 and sz_y1cc 300 give 2532 × 1.155 less 50 × 1.155 × 2,
            // which is about 2808 before rounding.
            int num9 = Common.Round((num2 + num3 + num4) * (float)num5 - (float)this.bhc * (float)num5 * 2f, 5);
            // With an even bar count there is no single middle bar. The middle row holds 2 bars,
            // each 50 shorter.
            if (gangJinS.Count % 2 == 0)
            {
                num8 -= 50;
                num9 -= 50;
                num7 = 2;
            }
            // num10 is the hook length. It stays 0 when sz_wg is empty, and every row of both
            // groups is then straight.
            int num10 = 0;
            if (!string.IsNullOrEmpty(this.sz_wg.Text))
            {
                num10 = (int)Conversion.Val(this.sz_wg.Text);
                // Same hook rule as the rectangular cap: below 80 means a multiple of Diameter. The
                // length string takes the form "h*(2*L-2*h".
                if (num10 < 80) num10 = Common.Round(gangJinS.Diameter * (float)num10, 5);
            }
            string[] array = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            array[0] = this.mc;
            // Hooked rows use the fixed shape code "32422" and straight rows use "12220", whatever
            // the Grade.
            if (num10 > 0)
            {
                array[1] = "32422";
                array[2] = string.Concat(new object[]
                {
                    num10,
                    "*(2*",
                    num8,
                    "-2*",
                    num10
                });
            }
            else
            {
                array[1] = "12220";
                array[2] = num8.ToString();
            }
            array[3] = gangJinS.Key;
            // The middle row count is num7 per cap, so 1 or 2 before the quantity suffix.
            if (this.sl > 1) array[4] = string.Concat(new object[]
            {
                num7,
                "*",
                this.sl
            });
            else array[4] = num7.ToString();
            array[5] = "@" + gangJinS.Spacing1;
            Common.arrL.Add(array);
            // Remaining bars come in pairs, one on each side. Example: 7 bars with a 1-bar middle
            // give (7 - 1) / 2 = 3 pair rows, A1 to A3. Each row is shorter by Spacing1 * num6 *
            // i.
            for (int i = 1; i < (gangJinS.Count - num7) / 2 + 1; i++)
            {
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                if (num10 > 0)
                {
                    array[1] = "32422";
                    array[2] = string.Concat(new object[]
                    {
                        num10,
                        "*(2*",
                        Common.Round((float)num8 - gangJinS.Spacing1 * (float)num6 * (float)i, 10),
                        "-2*",
                        num10
                    });
                }
                else
                {
                    array[1] = "12220";
                    array[2] = Common.Round((float)num8 - gangJinS.Spacing1 * (float)num6 * (float)i, 10).ToString();
                }
                array[3] = gangJinS.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    2,
                    "*",
                    this.sl
                });
                else array[4] = "2";
                // Pair rows are marked A1, A2 and so on, followed by the spacing, for example
                // "A2@150".
                array[5] = string.Concat(new object[]
                {
                    "A",
                    i,
                    "@",
                    gangJinS.Spacing1
                });
                Common.arrL.Add(array);
            }
            // num11 is the middle bar count for the second group, found with the same odd or even
            // rule as num7.
            int num11 = 1;
            // The second group follows the same middle and pair split. Its middle row lists twice
            // num11 and each pair row lists 4, covering two sides.
            if (gangJinS2.Count % 2 == 0) num11 = 2;
            array = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            // The hook is recomputed with the second group's Diameter, but only if the first group
            // had one.
            if (num10 > 0)
            {
                // If the first group's hook was 0, this block is skipped and the second group is
                // straight even though sz_wg is reread nowhere else.
                num10 = (int)Conversion.Val(this.sz_wg.Text);
                if (num10 < 80) num10 = Common.Round(gangJinS2.Diameter * (float)num10, 5);
                array[1] = "32422";
                array[2] = string.Concat(new object[]
                {
                    num10,
                    "*(2*",
                    num9,
                    "-2*",
                    num10
                });
            }
            else
            {
                array[1] = "12220";
                array[2] = num9.ToString();
            }
            array[3] = gangJinS2.Key;
            if (this.sl > 1) array[4] = string.Concat(new object[]
            {
                num11 * 2,
                "*",
                this.sl
            });
            else array[4] = (num11 * 2).ToString();
            array[5] = "@" + gangJinS2.Spacing1;
            Common.arrL.Add(array);
            // The loop bound is (Count - num11) / 2 in integer division. For example, Count 8 with
            // num11 2 gives three pair rows.
            for (int i = 1; i < (gangJinS2.Count - num11) / 2 + 1; i++)
            {
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                if (num10 > 0)
                {
                    array[1] = "32422";
                    array[2] = string.Concat(new object[]
                    {
                        num10,
                        "*(2*",
                        Common.Round((float)num9 - gangJinS2.Spacing1 * (float)num6 * (float)i, 10),
                        "-2*",
                        num10
                    });
                }
                else
                {
                    array[1] = "12220";
                    // Each second-group pair row is shortened by Spacing1 × num6 × i from num9,
                    // the same slope rule as the first group.
                    array[2] = Common.Round((float)num9 - gangJinS2.Spacing1 * (float)num6 * (float)i, 10).ToString();
                }
                array[3] = gangJinS2.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    4,
                    "*",
                    this.sl
                });
                else array[4] = "4";
                array[5] = string.Concat(new object[]
                {
                    "A",
                    i,
                    "@",
                    gangJinS2.Spacing1
                });
                Common.arrL.Add(array);
            }
            if (this.sz_pj3.Text != "")
            {
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                array[1] = "12220";
                // The sz_pj3 bars run across the first group, spanning (count - 1) gaps plus 100.
                // Example: 7 bars at 150 give 1000.
                array[2] = Common.Round((float)(gangJinS.Count - 1) * gangJinS.Spacing1 + 100f, 10).ToString();
                array[3] = gangJinS3.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    gangJinS3.Count,
                    "*",
                    this.sl
                });
                else array[4] = gangJinS3.Count.ToString();
                array[5] = "@" + gangJinS3.Spacing1;
                Common.arrL.Add(array);
            }
            if (this.sz_pj4.Text != "")
            {
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                array[1] = "12220";
                // The fourth spec's length comes from the second group, for example 6 bars at 200
                // give 5 × 200 + 100 = 1100.
                array[2] = Common.Round((float)(gangJinS2.Count - 1) * gangJinS2.Spacing1 + 100f, 10).ToString();
                array[3] = gangJinS4.Key;
                // sz_pj4 bars are listed twice over, one set per side.
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    gangJinS4.Count * 2,
                    "*",
                    this.sl
                });
                else array[4] = (gangJinS4.Count * 2).ToString();
                array[5] = "@" + gangJinS4.Spacing1;
                Common.arrL.Add(array);
            }
            // Written once after both groups and any cross rows have been added.
            Common.写入料表2020();
        }
        /// <summary>
        /// Two-pile cap: top, optional waist and bottom longitudinal bars, then stirrups, optional
        /// inner stirrups, an extra straight row and ties. Any exception shows a message, and the
        /// rows added so far are still written at the end.
        /// </summary>
        private void erzhuangchengtai()
        {
            int num;
            int num2;
            int num3;
            int num4;
            int num5;
            int num6;
            int num7;
            int num8;
            int num9;
            int num10;
            GangJinS gangJinS;
            GangJinS gangJinS2;
            GangJinS gangJinS3;
            GangJinS gangJinS4;
            GangJinS gangJinS5;
            string[] array;
            int num11;
            float num12;
            int num13;
            try
            {
                // num is the cap length, num2 the width and num3 the height. num4 to num7 are the
                // tie, length, width and height deductions, and num8 to num10 are the top, bottom
                // and waist bends.
                num = Common.TextToInt(this.ez_cd.Text);
                num2 = Common.TextToInt(this.ez_kd.Text);
                num3 = Common.TextToInt(this.ez_gd.Text);
                num4 = Common.TextToInt(this.ez_lgkj.Text);
                num5 = Common.TextToInt(this.ez_ckj.Text);
                num6 = Common.TextToInt(this.ez_kkj.Text);
                num7 = Common.TextToInt(this.ez_gkj.Text);
                num8 = Common.TextToInt(this.ez_swz.Text);
                num9 = Common.TextToInt(this.ez_xwz.Text);
                num10 = Common.TextToInt(this.ez_yjwz.Text);
                // Specs: gangJinS top bars, gangJinS2 waist bars, gangJinS3 bottom bars, gangJinS4
                // stirrups and gangJinS5 ties.
                gangJinS = new GangJinS(this.ez_mj.Text);
                gangJinS2 = null;
                // The waist-bar spec is parsed only when it has more than two characters.
                // Otherwise no waist row is written.
                if (this.ez_yj.TextLength > 2) gangJinS2 = new GangJinS(this.ez_yj.Text);
                gangJinS3 = new GangJinS(this.ez_dj.Text);
                gangJinS4 = new GangJinS(this.ez_guj.Text);
                gangJinS5 = new GangJinS(this.ez_lg.Text);
                // The stirrup count is always derived: (length - length deduction - 100) / spacing
                // + 1.3, rounded. Example: 3000, 100, 200 gives 14.8, so 15.
                gangJinS4.Count = Common.Round((num - num5 - 100) / gangJinS4.Spacing1 + 1.3, 1);
                // Ties get their own count only when waist bars and a tie spec are given and the
                // tie spacing is above 10.
                if (this.ez_yj.TextLength > 2 && this.ez_lg.TextLength > 2 && gangJinS5.Spacing1 > 10) gangJinS5.Count = Common.Round((num - num5 - 100) / gangJinS5.Spacing1 + 0.3, 1);
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                array[0] = this.mc;
                // Bends below 100 are multiples of Diameter, rounded to 5. 0 leaves a straight bar,
                // so the length string is just "length - deduction". Example: 3000 and 100 give
                // "2900"; with bend 200, "200*(2900-2*200".
                num8 = ((num8 < 100) ? Common.Round(gangJinS.Diameter * (float)num8, 5) : num8);
                // Bent top bars take shape code "30101", and straight ones take "10000".
                array[1] = ((num8 > 0) ? "30101" : "10000");
                array[2] = ((num8 > 0) ? (num8 + "*(") : "") + (num - num5) + ((num8 > 0) ? ("-2*" + num8) : "");
                array[3] = gangJinS.Key;
                // An unset count with spacing above 50 is derived from the width less deduction,
                // less two stirrup Diameters and one bar Diameter.
                if (gangJinS.Count == 0 && gangJinS.Spacing1 > 50) gangJinS.Count = Common.Round(((float)(num2 - num6) - (float)gangJinS4.Diameter * 2f - (float)gangJinS.Diameter) / (float)gangJinS.Spacing1 + 1.3, 1);
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    gangJinS.Count,
                    "*",
                    this.sl
                });
                else array[4] = gangJinS.Count.ToString();
                // Top and bottom rows are marked only "A", with no spacing.
                array[5] = "A";
                Common.arrL.Add(array);
                // A waist row is written when the spec was parsed and either its count is above 1
                // or it has no count and its spacing is above 50. An explicit count of 1 writes
                // nothing.
                if (gangJinS2 != null && (gangJinS2.Count > 1 || (gangJinS2.Count == 0 && gangJinS2.Spacing1 > 50)))
                {
                    array = new string[]
                    {
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        ""
                    };
                    // num11 is the waist-bar bend, scaled by the waist Diameter when below 100.
                    num11 = ((num10 < 100) ? Common.Round(gangJinS2.Diameter * (float)num10, 5) : num10);
                    array[1] = ((num11 > 0) ? "30101" : "10000");
                    array[2] = ((num11 > 0) ? (num11 + "*(") : "") + (num - num5) + ((num11 > 0) ? ("-2*" + num11) : "");
                    array[3] = gangJinS2.Key;
                    // Waist bars are counted per side and doubled for both faces.
                    if (gangJinS2.Count == 0 && gangJinS2.Spacing1 > 50) gangJinS2.Count = Common.Round(((float)(num3 - num7) - (float)gangJinS4.Diameter * 2f - (float)gangJinS2.Diameter) / (float)gangJinS2.Spacing1 - 0.7, 1) * 2;
                    if (this.sl > 1) array[4] = string.Concat(new object[]
                    {
                        gangJinS2.Count,
                        "*",
                        this.sl
                    });
                    else array[4] = gangJinS2.Count.ToString();
                    // The spacing is added to the mark only when it is above 50, for example
                    // "A@200". Otherwise the mark is plain "A".
                    array[5] = "A" + ((gangJinS2.Spacing1 > 50) ? ("@" + gangJinS2.Spacing1) : "");
                    Common.arrL.Add(array);
                }
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                num9 = ((num9 < 100) ? Common.Round(gangJinS3.Diameter * (float)num9, 5) : num9);
                // Bent bottom bars take shape code "30202", and straight ones take "10000".
                array[1] = ((num9 > 0) ? "30202" : "10000");
                array[2] = ((num9 > 0) ? (num9 + "*(") : "") + (num - num5) + ((num9 > 0) ? ("-2*" + num9) : "");
                array[3] = gangJinS3.Key;
                // The bottom count uses the same width rule as the top count, but with the bottom
                // bar Diameter.
                if (gangJinS3.Count == 0 && gangJinS3.Spacing1 > 50) gangJinS3.Count = Common.Round(((float)(num2 - num6) - (float)gangJinS4.Diameter * 2f - (float)gangJinS3.Diameter) / (float)gangJinS3.Spacing1 + 1.3, 1);
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    gangJinS3.Count,
                    "*",
                    this.sl
                });
                else array[4] = gangJinS3.Count.ToString();
                array[5] = "A";
                Common.arrL.Add(array);
                array = new string[]
                {
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""
                };
                // The stirrup row has no shape code. Its length text is "width*(height" after
                // deductions, for example "900*(1100".
                array[2] = (num2 - num6).ToString() + "*(" + (num3 - num7);
                array[3] = gangJinS4.Key;
                if (this.sl > 1) array[4] = string.Concat(new object[]
                {
                    gangJinS4.Count,
                    "*",
                    this.sl
                });
                else array[4] = gangJinS4.Count.ToString();
                array[5] = "@" + gangJinS4.Spacing1;
                Common.arrL.Add(array);
                // Inner stirrup rows are added only when the stirrup Index is above 3.
                if (gangJinS4.Index > 3)
                {
                    // num12 is the pitch between top bars inside the stirrups. Inner stirrup
                    // widths are built from whole multiples of it.
                    num12 = ((float)(num2 - num6) - (float)gangJinS4.Diameter * 2f - (float)gangJinS.Diameter) / (float)(gangJinS.Count - 1);
                    // The single-width branch runs unless the diagonal option is checked, the text
                    // holds '/', and Index is 6 or 10. Any other case uses the plain number in
                    // ez_ngtgs.
                    if (!this.checkBox_dxg.Checked || !this.ez_ngtgs.Text.Contains("/") || (this.checkBox_dxg.Checked && gangJinS4.Index != 6 && gangJinS4.Index != 10))
                    {
                        num13 = Common.TextToInt(this.ez_ngtgs.Text);
                        // Fewer than 2 bars enclosed is raised to 2, so the width spans at least
                        // one pitch.
                        if (num13 < 2) num13 = 2;
                        array = new string[]
                        {
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            ""
                        };
                        array[1] = "12420";
                        // Width = pitch × (enclosed bars - 1) + one bar Diameter + two stirrup Diameters
                        // + 10. Example: pitch 150, 4 bars, Diameters 25 and 12: 450 + 25 + 24 + 10 =
                        // 509, rounded to 10.
                        array[2] = Common.Round(num12 * (float)(num13 - 1) + (float)gangJinS.Diameter + (float)gangJinS4.Diameter * 2f + 10f, 10) + "*(" + (num3 - num7);
                        array[3] = gangJinS4.Key;
                        // The count is the stirrup Count times Common.Round(Index / 2 - 1.1).
                        // Index 4 gives 0.9, so 1 per stirrup position, and Index 6 gives 1.9, so
                        // 2.
                        if (this.sl > 1) array[4] = string.Concat(new object[]
                        {
                            gangJinS4.Count * Common.Round(gangJinS4.Index / 2 - 1.1, 1),
                            "*",
                            this.sl
                        });
                        else array[4] = (gangJinS4.Count * Common.Round(gangJinS4.Index / 2 - 1.1, 1)).ToString();
                        // The mark carries the enclosed bar count, for example "A@4" followed by
                        // the fixed note.
                        array[5] = "A@" + num13 + "(柱侧5-9#)";
                        Common.arrL.Add(array);
                    }
                    else if (this.checkBox_dxg.Checked && this.ez_ngtgs.Text.Contains("/"))
                    {
                        string text = this.ez_ngtgs.Text;
                        char[] separator = new char[]
                        {
                            '/'
                        };
                        // The first part of "a/b" sizes one inner-stirrup row and the second part
                        // the other. Both rows take the same count.
                        string[] array2 = text.Split(separator);
                        array = new string[]
                        {
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            ""
                        };
                        // Both diagonal rows use shape code "22420", while the single-width row
                        // uses "12420".
                        array[1] = "22420";
                        array[2] = Common.Round(num12 * (float)(Common.TextToInt(array2[0]) - 1) + (float)gangJinS.Diameter + (float)gangJinS4.Diameter * 2f + 10f, 10) + "*(" + (num3 - num7);
                        array[3] = gangJinS4.Key;
                        // Index 10 doubles the count, and the doubled value is written back into
                        // gangJinS4.Count.
                        gangJinS4.Count = ((gangJinS4.Index == 10) ? (gangJinS4.Count * 2) : gangJinS4.Count);
                        if (this.sl > 1) array[4] = string.Concat(new object[]
                        {
                            gangJinS4.Count,
                            "*",
                            this.sl
                        });
                        else array[4] = gangJinS4.Count.ToString();
                        array[5] = "A@" + array2[0] + "(垂直方向9#)";
                        Common.arrL.Add(array);
                        array = new string[]
                        {
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            ""
                        };
                        array[1] = "22420";
                        // The second width uses the second number, so "4/3" gives widths from
                        // pitches of 3 and 2.
                        array[2] = Common.Round(num12 * (float)(Common.TextToInt(array2[1]) - 1) + (float)gangJinS.Diameter + (float)gangJinS4.Diameter * 2f + 10f, 10) + "*(" + (num3 - num7);
                        array[3] = gangJinS4.Key;
                        if (this.sl > 1) array[4] = string.Concat(new object[]
                        {
                            gangJinS4.Count,
                            "*",
                            this.sl
                        });
                        else array[4] = gangJinS4.Count.ToString();
                        array[5] = "A@" + array2[1] + "(水平方向斜短柱) ";
                        Common.arrL.Add(array);
                    }
                }
                // Odd Index values above 2 add one straight row of height less deduction.
                if (gangJinS4.Index > 2 && gangJinS4.Index % 2 > 0)
                {
                    array = new string[]
                    {
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        ""
                    };
                    array[1] = "12220";
                    // The straight row length is the height less the height deduction, for example
                    // 1100. It has no spacing mark.
                    array[2] = (num3 - num7).ToString();
                    array[3] = gangJinS4.Key;
                    if (this.sl > 1) array[4] = string.Concat(new object[]
                    {
                        gangJinS4.Count,
                        "*",
                        this.sl
                    });
                    else array[4] = gangJinS4.Count.ToString();
                    Common.arrL.Add(array);
                }
                // The tie count is tie bars per row times half the waist bar count, using integer
                // division. Example: 15 × (4 / 2) = 30.
                if (gangJinS2 != null && gangJinS2.Count > 0 && gangJinS5.Count > 0)
                {
                    array = new string[]
                    {
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        ""
                    };
                    array[1] = "12220";
                    // The tie length is the width less ez_lgkj, for example 1000 - 60 = 940.
                    array[2] = (num2 - num4).ToString();
                    array[3] = gangJinS5.Key;
                    if (this.sl > 1) array[4] = string.Concat(new object[]
                    {
                        gangJinS5.Count * (gangJinS2.Count / 2),
                        "*",
                        this.sl
                    });
                    else array[4] = (gangJinS5.Count * (gangJinS2.Count / 2)).ToString();
                    array[5] = "A@" + gangJinS5.Spacing1;
                    Common.arrL.Add(array);
                }
            }
            catch (Exception ex)
            {
                // The message names the failing exception together with this method's class and
                // name.
                MessageBox.Show("出错：" + ex.Message + "\n" + MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + MethodBase.GetCurrentMethod().Name);
            }
            // Any rows added before an exception are written here too.
            Common.写入料表2020();
        }
	
	    /// <summary>
	    /// Pile core: main bars, a hoop row and a spiral stirrup row.
	    /// </summary>
	    private void zhuangxin()
        {
            // zhuJin is the main bars from zx_pj, zhuJin2 the hoop from zx_hc, and guJin the
            // spiral from zx_guj.
            SimpleRecord zhuJin = new SimpleRecord(this.zx_pj.Text);
            SimpleRecord zhuJin2 = new SimpleRecord(this.zx_hc.Text);
            ExtendedRecord guJin = new ExtendedRecord(this.zx_guj.Text);
            // The combo text is converted with TextToInt, so a typed value such as 900 is used
            // directly as a length.
            float num = (float)Common.TextToInt(this.zx_la.Text);
            // An anchorage below 100 is a multiple of the main bar Diameter. Example: 35 × 25 = 875,
            // added to the core length.
            if (num < 100f) num = zhuJin.Diameter * num;
            string[] array = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            array[0] = this.mc;
            // Example: core length 3000 plus 875 anchorage gives 3875 before rounding to 10.
            array[2] = Common.Round((float)Common.TextToInt(this.zx_cd.Text) + num, 10).ToString();
            array[3] = zhuJin.Key;
            if (this.sl > 1) array[4] = string.Concat(new object[]
            {
                zhuJin.Count,
                "*",
                this.sl
            });
            else array[4] = zhuJin.Count.ToString();
            // The main-bar row has no shape code and no spacing mark.
            Common.arrL.Add(array);
            array = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            // The hoop length is the zx_nj entry plus 150.
            array[2] = (Common.TextToInt(this.zx_nj.Text) + 150).ToString();
            // The hoop row takes its count from the zx_hc spec itself and is marked "箍筋".
            array[3] = zhuJin2.Key;
            if (this.sl > 1) array[4] = string.Concat(new object[]
            {
                zhuJin2.Count,
                "*",
                this.sl
            });
            else array[4] = zhuJin2.Count.ToString();
            array[5] = "箍筋";
            Common.arrL.Add(array);
            array = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            // The spiral turn count is (length - 150) / spacing + 1.3, rounded. The length string
            // carries pitch × (turns + 2).
            int num2 = Common.Round((Common.TextToNum(this.zx_cd.Text, 0) - 150f) / guJin.Spacing1 + 1.3, 1);
            // Example: zx_nj 800, cover 50, length 3000 and 30 turns give "700*(98*32". The pitch
            // 2850 / 29 is integer division, so it gives 98.
            array[2] = string.Concat(new object[]
            {
                Common.TextToInt(this.zx_nj.Text) - this.bhc * 2,
                "*(",
                Common.Round((Common.TextToInt(this.zx_cd.Text) - 150) / (num2 - 1), 1),
                "*",
                num2 + 2
            });
            array[3] = guJin.Key;
            // The spiral is counted as one piece per cap.
            if (this.sl > 1) array[4] = string.Concat(new object[]
            {
                1,
                "*",
                this.sl
            });
            else array[4] = "1";
            // The mark joins "A" directly to the spacing, without "@".
            array[5] = "A" + guJin.Spacing1;
            Common.arrL.Add(array);
            Common.写入料表2020();
        }
	
        private void 拾取矩形承台数据_Click(object sender, System.EventArgs e)
        {
            // Nothing happens when Apption.Connect1 returns false. The fields and colour stay as
            // they were.
            if (!Apption.Connect1(true, true)) return;
            // The lime background marks the form as busy picking until the fields are filled.
            this.BackColor = System.Drawing.Color.Lime;
            string[] array = this.shiquchengtaishuju();
            // Keeps only the part of the first text that ends in 墩台, for example a pier label with
            // a number before 墩台.
            Match match = Regex.Match(array[0], "\\S+\\d*墩台");
            // When the text has no 墩台, Match.Value is empty and the name box is cleared.
            this.textBox_mc.Text = match.Value;
            // Slots 1 and 2 are the picked spec texts, and slots 3 and 4 are the summed
            // dimensions.
            this.jx_xpj.Text = array[1];
            this.jx_ypj.Text = array[2];
            this.jx_xcc.Text = array[3];
            this.jx_ycc.Text = array[4];
            this.BackColor = System.Drawing.SystemColors.Control;
        }
        private void 拾取二桩承台数据_Click(object sender, System.EventArgs e)
        {
            if (!Apption.Connect1(true, true)) return;
            this.BackColor = System.Drawing.Color.Lime;
            string[] array = this.shiquerzhuangchengtaishuju();
            // Slots 0 to 5 are the name and the top, waist, bottom, stirrup and tie specs. Slots 6
            // to 8 are length, width and height.
            this.textBox_mc.Text = array[0];
            this.ez_mj.Text = array[1];
            this.ez_yj.Text = array[2];
            this.ez_dj.Text = array[3];
            this.ez_guj.Text = array[4];
            this.ez_lg.Text = array[5];
            this.ez_cd.Text = array[6];
            this.ez_kd.Text = array[7];
            this.ez_gd.Text = array[8];
            this.BackColor = System.Drawing.SystemColors.Control;
        }


        /// <summary>
        /// Prompts by voice, then takes the texts and two dimension selections in a fixed order. It
        /// returns name, two specs and two summed lengths as strings.
        /// </summary>
        private string[] shiquchengtaishuju()
        {
            string[] array = new string[]
            {
                "",
                "",
                "",
                "",
                ""
            };
            Common.VoicePlayback("开始选择墩台名称");
            // Only text and multiline text objects are offered for this first pick, so dimensions
            // cannot be chosen here.
            SelectionSet selectionSet = Common.mySelectionSets("TEXT,MTEXT", "");

            int count = selectionSet.Count;
            // Up to five texts are read, but slots 3 and 4 are then replaced by the dimension
            // sums. Only the first three picks reach the result.
            for (int i = 0; i < Math.Min(count, array.Length); i++)
            {
                string text = "";
                // From MText only the part after the last ';' is kept, so inline format codes
                // before it are dropped.
                if (selectionSet[i].ObjectName == "AcDbMText")
                {
                    Entity entity = selectionSet[i];
                    string[] array3 = entity.TextString.Split(new char[]
                    {
                    ';'
                    });
                    text = array3[array3.Length - 1];
                }
                else
                {
                    Entity entity2 = selectionSet[i];
                    // Plain text is trimmed, while the tail taken from multiline text is kept as
                    // it is.
                    text = entity2.TextString.Trim();
                }
                // Item 0 is the name and is left as picked. The other items are converted to spec
                // strings.
                if (i > 0)
                {
                    // Spec texts pass through Common.ReplaceGJFH and then Common.BuildSpecString
                    // before they are stored.
                    text = Common.ReplaceGJFH(text);
                    text = Common.BuildSpecString(text);
                }
                array[i] = text;
            }
            Common.VoicePlayback("开始选择墩台间距");
            selectionSet = Common.mySelectionSets("DIMENSION", "");
            int num = 0;
            for (int j = 0; j < selectionSet.Count; j++)
            {
                // Every picked dimension is rounded and summed, so a length made of several
                // chained dimensions can be picked in one go.
                num += (int)Math.Round(Common.GetNumeric(selectionSet[j]));
            }
            // The sum is written as decimal text. An empty selection gives "0".
            array[3] = string.Concat(num);
            Common.VoicePlayback("开始选择墩台高度");
            selectionSet = Common.mySelectionSets("DIMENSION", "");
            num = 0;
            for (int j = 0; j < selectionSet.Count; j++)
            {
                num += (int)Math.Round(Common.GetNumeric(selectionSet[j]));
            }
            array[4] = string.Concat(num);
            return array;
        }
        /// <summary>
        /// Same pick sequence as the rectangular version, with three dimension selections. The nine
        /// result slots match the order the two-pile pick handler assigns them.
        /// </summary>
        public string[] shiquerzhuangchengtaishuju()
        {
            string[] array = new string[]
            {
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                ""
            };
            Common.VoicePlayback("开始选择二桩承台的标注");
            // The order in which texts are picked decides which field each lands in, so the name
            // must be picked first.
            SelectionSet selectionSet = Common.mySelectionSets("TEXT,MTEXT", "");
            int num = selectionSet.Count;
            // At most six texts are used: name, then five specs. Extra picks are ignored.
            for (int i = 0; i < Math.Min(num, 6); i++)
            {
                string text = "";
                if (selectionSet[i].ObjectName == "AcDbMText")
                {
                    Entity entity = selectionSet[i];
                    string[] array3 = entity.TextString.Split(new char[]
                    {
                    ';'
                    });
                    text = array3[array3.Length - 1];
                }
                else
                {
                    Entity entity2 = selectionSet[i];
                    text = entity2.TextString.Trim();
                }
                if (i > 0)
                {
                    text = Common.ReplaceGJFH(text);
                    text = Common.BuildSpecString(text);
                }
                array[i] = text;
            }
            Common.VoicePlayback("开始选择承台长度尺寸");
            selectionSet = Common.mySelectionSets("DIMENSION", "");
            int num2 = 0;
            for (int j = 0; j < selectionSet.Count; j++)
            {
                num2 += (int)Math.Round(Common.GetNumeric(selectionSet[j]));
            }
            // Length, width and height are picked in that order and stored in slots 6, 7 and 8.
            array[6] = string.Concat(num2);
            Common.VoicePlayback("开始选择承台宽度尺寸");
            selectionSet = Common.mySelectionSets("DIMENSION", "");
            num2 = 0;
            for (int j = 0; j < selectionSet.Count; j++)
            {
                num2 += (int)Math.Round(Common.GetNumeric(selectionSet[j]));
            }
            array[7] = string.Concat(num2);
            Common.VoicePlayback("开始选择承台高度尺寸");
            selectionSet = Common.mySelectionSets("DIMENSION", "");
            num2 = 0;
            for (int j = 0; j < selectionSet.Count; j++)
            {
                num2 += (int)Math.Round(Common.GetNumeric(selectionSet[j]));
            }
            array[8] = string.Concat(num2);
            return array;
        }
        /// <summary>
        /// The two checkboxes are kept opposite. Setting one fires the other's handler, which
        /// leaves the first unchanged, so the calls stop after one round.
        /// </summary>
        private void checkBox_dxg_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.checkBox_dxg.Checked) this.checkBox_fhg.Checked = false;
            else this.checkBox_fhg.Checked = true;
        }

        /// <summary>
        /// Mirror of the handler above, so a click on either box always leaves exactly one of them
        /// checked.
        /// </summary>
        private void checkBox_fhg_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.checkBox_fhg.Checked) this.checkBox_dxg.Checked = false;
            else this.checkBox_dxg.Checked = true;
        }

        /// <summary>
        /// The cover field is hidden on the single-pile tab. The stored cover value is still read
        /// on generate.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (tabControl1.SelectedTab.Name == "单桩承台")
            {
                label3.Visible = false;
                textBox_bhc.Visible = false;
            }
            else
            {
                label3.Visible = true;
                textBox_bhc.Visible = true;
            }
        }

        /// <summary>
        /// Standard dispose pattern. The designer container is released only on an explicit
        /// dispose, and then the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tab pages, fields, labels and buttons, and wires the click, checkbox,
        /// tab-change, load and closing handlers. The tab Name strings set here are the ones the
        /// handlers compare against.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CushionCapForm));
            this.tabControl1 = new TabControl();
            this.矩形承台 = new TabPage();
            this.jx_bjqd = new TextBox();
            this.拾取矩形承台数据 = new Button();
            this.jx_jd = new ComboBox();
            this.jx_wg = new TextBox();
            this.jx_xcc = new TextBox();
            this.jx_ycc = new TextBox();
            this.jx_ypj = new TextBox();
            this.jx_xpj = new TextBox();
            this.textBox1 = new TextBox();
            this.三桩承台 = new TabPage();
            this.sz_wg = new TextBox();
            this.sz_y1cc = new TextBox();
            this.sz_acc = new TextBox();
            this.sz_ycc = new TextBox();
            this.sz_xcc = new TextBox();
            this.sz_pj4 = new TextBox();
            this.sz_pj3 = new TextBox();
            this.sz_pj2 = new TextBox();
            this.sz_pj1 = new TextBox();
            this.二桩承台 = new TabPage();
            this.ez_lgkj = new TextBox();
            this.label16 = new Label();
            this.label15 = new Label();
            this.ez_xwz = new TextBox();
            this.拾取二桩承台数据 = new Button();
            this.label8 = new Label();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label14 = new Label();
            this.label13 = new Label();
            this.label12 = new Label();
            this.label11 = new Label();
            this.label10 = new Label();
            this.label9 = new Label();
            this.ez_ngtgs = new TextBox();
            this.ez_yjwz = new TextBox();
            this.ez_swz = new TextBox();
            this.ez_gkj = new TextBox();
            this.ez_kkj = new TextBox();
            this.ez_ckj = new TextBox();
            this.ez_lg = new TextBox();
            this.ez_guj = new TextBox();
            this.ez_dj = new TextBox();
            this.ez_yj = new TextBox();
            this.ez_mj = new TextBox();
            this.checkBox_fhg = new CheckBox();
            this.checkBox_dxg = new CheckBox();
            this.ez_gd = new TextBox();
            this.ez_cd = new TextBox();
            this.ez_kd = new TextBox();
            this.单桩承台 = new TabPage();
            this.checkBox1 = new CheckBox();
            this.dz_ypj = new TextBox();
            this.dz_spj = new TextBox();
            this.dz_xpj = new TextBox();
            this.dz_ztcc = new TextBox();
            this.dz_gcc = new TextBox();
            this.dz_xcc = new TextBox();
            this.dz_ycc = new TextBox();
            this.桩芯 = new TabPage();
            this.zx_la = new ComboBox();
            this.zx_pj = new TextBox();
            this.zx_hc = new TextBox();
            this.zx_guj = new TextBox();
            this.zx_nj = new TextBox();
            this.zx_cd = new TextBox();
            this.textBox_sl = new TextBox();
            this.label2 = new Label();
            this.textBox_mc = new TextBox();
            this.label1 = new Label();
            this.生成料表 = new Button();
            this.label3 = new Label();
            this.textBox_bhc = new TextBox();
            this.tabControl1.SuspendLayout();
            this.矩形承台.SuspendLayout();
            this.三桩承台.SuspendLayout();
            this.二桩承台.SuspendLayout();
            this.单桩承台.SuspendLayout();
            this.桩芯.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.矩形承台);
            this.tabControl1.Controls.Add(this.三桩承台);
            this.tabControl1.Controls.Add(this.二桩承台);
            this.tabControl1.Controls.Add(this.单桩承台);
            this.tabControl1.Controls.Add(this.桩芯);
            this.tabControl1.Location = new Point(29, 16);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(311, 430);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // 矩形承台
            // 
            this.矩形承台.BackColor = Color.White;
            this.矩形承台.BackgroundImage = (Image)resources.GetObject("矩形承台.BackgroundImage");
            this.矩形承台.BackgroundImageLayout = ImageLayout.Stretch;
            this.矩形承台.Controls.Add(this.jx_bjqd);
            this.矩形承台.Controls.Add(this.拾取矩形承台数据);
            this.矩形承台.Controls.Add(this.jx_jd);
            this.矩形承台.Controls.Add(this.jx_wg);
            this.矩形承台.Controls.Add(this.jx_xcc);
            this.矩形承台.Controls.Add(this.jx_ycc);
            this.矩形承台.Controls.Add(this.jx_ypj);
            this.矩形承台.Controls.Add(this.jx_xpj);
            this.矩形承台.Controls.Add(this.textBox1);
            this.矩形承台.Location = new Point(4, 22);
            this.矩形承台.Name = "矩形承台";
            this.矩形承台.Padding = new Padding(3, 3, 3, 3);
            this.矩形承台.Size = new Size(303, 404);
            this.矩形承台.TabIndex = 0;
            this.矩形承台.Text = "矩形承台";
            // 
            // jx_bjqd
            // 
            this.jx_bjqd.BackColor = Color.White;
            this.jx_bjqd.BorderStyle = BorderStyle.None;
            this.jx_bjqd.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.jx_bjqd.ForeColor = Color.Magenta;
            this.jx_bjqd.Location = new Point(2, 328);
            this.jx_bjqd.Name = "jx_bjqd";
            this.jx_bjqd.Size = new Size(27, 19);
            this.jx_bjqd.TabIndex = 19;
            this.jx_bjqd.TextAlign = HorizontalAlignment.Center;
            // 
            // 拾取矩形承台数据
            // 
            this.拾取矩形承台数据.Location = new Point(12, 381);
            this.拾取矩形承台数据.Name = "拾取矩形承台数据";
            this.拾取矩形承台数据.Size = new Size(82, 23);
            this.拾取矩形承台数据.TabIndex = 15;
            this.拾取矩形承台数据.Text = "拾取数据";
            this.拾取矩形承台数据.UseVisualStyleBackColor = true;
            this.拾取矩形承台数据.Click += new System.EventHandler(this.拾取矩形承台数据_Click);
            // 
            // jx_jd
            // 
            this.jx_jd.BackColor = Color.White;
            this.jx_jd.FormattingEnabled = true;
            this.jx_jd.Items.AddRange(new object[]
            {
                "不错开",
                "8-错开",
                "9-错开"
            });
            this.jx_jd.Location = new Point(196, 384);
            this.jx_jd.Name = "jx_jd";
            this.jx_jd.Size = new Size(104, 20);
            this.jx_jd.TabIndex = 18;
            this.jx_jd.Text = "不错开";
            // 
            // jx_wg
            // 
            this.jx_wg.BackColor = Color.White;
            this.jx_wg.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.jx_wg.ForeColor = Color.Magenta;
            this.jx_wg.Location = new Point(253, 98);
            this.jx_wg.Name = "jx_wg";
            this.jx_wg.Size = new Size(38, 26);
            this.jx_wg.TabIndex = 17;
            this.jx_wg.TextAlign = HorizontalAlignment.Center;
            // 
            // jx_xcc
            // 
            this.jx_xcc.BackColor = Color.White;
            this.jx_xcc.BorderStyle = BorderStyle.None;
            this.jx_xcc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.jx_xcc.ForeColor = Color.Magenta;
            this.jx_xcc.Location = new Point(118, 375);
            this.jx_xcc.Name = "jx_xcc";
            this.jx_xcc.Size = new Size(45, 19);
            this.jx_xcc.TabIndex = 16;
            this.jx_xcc.TextAlign = HorizontalAlignment.Center;
            // 
            // jx_ycc
            // 
            this.jx_ycc.BackColor = Color.White;
            this.jx_ycc.BorderStyle = BorderStyle.None;
            this.jx_ycc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.jx_ycc.ForeColor = Color.Magenta;
            this.jx_ycc.Location = new Point(250, 239);
            this.jx_ycc.Name = "jx_ycc";
            this.jx_ycc.Size = new Size(45, 19);
            this.jx_ycc.TabIndex = 15;
            this.jx_ycc.TextAlign = HorizontalAlignment.Center;
            // 
            // jx_ypj
            // 
            this.jx_ypj.BackColor = Color.Gainsboro;
            this.jx_ypj.BorderStyle = BorderStyle.None;
            this.jx_ypj.CharacterCasing = CharacterCasing.Upper;
            this.jx_ypj.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.jx_ypj.ForeColor = Color.Magenta;
            this.jx_ypj.Location = new Point(142, 286);
            this.jx_ypj.Name = "jx_ypj";
            this.jx_ypj.Size = new Size(75, 19);
            this.jx_ypj.TabIndex = 14;
            this.jx_ypj.TextAlign = HorizontalAlignment.Center;
            // 
            // jx_xpj
            // 
            this.jx_xpj.BackColor = Color.White;
            this.jx_xpj.BorderStyle = BorderStyle.None;
            this.jx_xpj.CharacterCasing = CharacterCasing.Upper;
            this.jx_xpj.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.jx_xpj.ForeColor = Color.Magenta;
            this.jx_xpj.Location = new Point(129, 347);
            this.jx_xpj.Name = "jx_xpj";
            this.jx_xpj.Size = new Size(75, 19);
            this.jx_xpj.TabIndex = 13;
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(305, 51);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(65, 21);
            this.textBox1.TabIndex = 0;
            // 
            // 三桩承台
            // 
            this.三桩承台.BackColor = Color.White;
            this.三桩承台.BackgroundImage = (Image)resources.GetObject("三桩承台.BackgroundImage");
            this.三桩承台.BackgroundImageLayout = ImageLayout.Stretch;
            this.三桩承台.Controls.Add(this.sz_wg);
            this.三桩承台.Controls.Add(this.sz_y1cc);
            this.三桩承台.Controls.Add(this.sz_acc);
            this.三桩承台.Controls.Add(this.sz_ycc);
            this.三桩承台.Controls.Add(this.sz_xcc);
            this.三桩承台.Controls.Add(this.sz_pj4);
            this.三桩承台.Controls.Add(this.sz_pj3);
            this.三桩承台.Controls.Add(this.sz_pj2);
            this.三桩承台.Controls.Add(this.sz_pj1);
            this.三桩承台.Location = new Point(4, 22);
            this.三桩承台.Name = "三桩承台";
            this.三桩承台.Padding = new Padding(3, 3, 3, 3);
            this.三桩承台.Size = new Size(303, 404);
            this.三桩承台.TabIndex = 1;
            this.三桩承台.Text = "三桩承台";
            // 
            // sz_wg
            // 
            this.sz_wg.BackColor = Color.White;
            this.sz_wg.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.sz_wg.ForeColor = Color.Magenta;
            this.sz_wg.Location = new Point(250, 64);
            this.sz_wg.Name = "sz_wg";
            this.sz_wg.Size = new Size(41, 26);
            this.sz_wg.TabIndex = 22;
            this.sz_wg.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_y1cc
            // 
            this.sz_y1cc.BackColor = Color.White;
            this.sz_y1cc.BorderStyle = BorderStyle.None;
            this.sz_y1cc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.sz_y1cc.ForeColor = Color.Magenta;
            this.sz_y1cc.Location = new Point(255, 291);
            this.sz_y1cc.Name = "sz_y1cc";
            this.sz_y1cc.Size = new Size(40, 19);
            this.sz_y1cc.TabIndex = 21;
            this.sz_y1cc.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_acc
            // 
            this.sz_acc.BackColor = Color.White;
            this.sz_acc.BorderStyle = BorderStyle.None;
            this.sz_acc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.sz_acc.ForeColor = Color.Magenta;
            this.sz_acc.Location = new Point(255, 150);
            this.sz_acc.Name = "sz_acc";
            this.sz_acc.Size = new Size(40, 19);
            this.sz_acc.TabIndex = 20;
            this.sz_acc.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_ycc
            // 
            this.sz_ycc.BackColor = Color.White;
            this.sz_ycc.BorderStyle = BorderStyle.None;
            this.sz_ycc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.sz_ycc.ForeColor = Color.Magenta;
            this.sz_ycc.Location = new Point(256, 218);
            this.sz_ycc.Name = "sz_ycc";
            this.sz_ycc.Size = new Size(45, 19);
            this.sz_ycc.TabIndex = 19;
            this.sz_ycc.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_xcc
            // 
            this.sz_xcc.BackColor = Color.White;
            this.sz_xcc.BorderStyle = BorderStyle.None;
            this.sz_xcc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.sz_xcc.ForeColor = Color.Magenta;
            this.sz_xcc.Location = new Point(115, 344);
            this.sz_xcc.Name = "sz_xcc";
            this.sz_xcc.Size = new Size(45, 19);
            this.sz_xcc.TabIndex = 18;
            this.sz_xcc.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_pj4
            // 
            this.sz_pj4.BackColor = Color.White;
            this.sz_pj4.BorderStyle = BorderStyle.None;
            this.sz_pj4.CharacterCasing = CharacterCasing.Upper;
            this.sz_pj4.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.sz_pj4.ForeColor = Color.Magenta;
            this.sz_pj4.Location = new Point(224, 386);
            this.sz_pj4.Name = "sz_pj4";
            this.sz_pj4.Size = new Size(70, 17);
            this.sz_pj4.TabIndex = 17;
            this.sz_pj4.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_pj3
            // 
            this.sz_pj3.BackColor = Color.White;
            this.sz_pj3.BorderStyle = BorderStyle.None;
            this.sz_pj3.CharacterCasing = CharacterCasing.Upper;
            this.sz_pj3.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.sz_pj3.ForeColor = Color.Magenta;
            this.sz_pj3.Location = new Point(224, 355);
            this.sz_pj3.Name = "sz_pj3";
            this.sz_pj3.Size = new Size(70, 17);
            this.sz_pj3.TabIndex = 16;
            this.sz_pj3.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_pj2
            // 
            this.sz_pj2.BackColor = Color.White;
            this.sz_pj2.BorderStyle = BorderStyle.None;
            this.sz_pj2.CharacterCasing = CharacterCasing.Upper;
            this.sz_pj2.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.sz_pj2.ForeColor = Color.Magenta;
            this.sz_pj2.Location = new Point(137, 370);
            this.sz_pj2.Name = "sz_pj2";
            this.sz_pj2.Size = new Size(70, 17);
            this.sz_pj2.TabIndex = 15;
            this.sz_pj2.TextAlign = HorizontalAlignment.Center;
            // 
            // sz_pj1
            // 
            this.sz_pj1.BackColor = Color.White;
            this.sz_pj1.BorderStyle = BorderStyle.None;
            this.sz_pj1.CharacterCasing = CharacterCasing.Upper;
            this.sz_pj1.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.sz_pj1.ForeColor = Color.Magenta;
            this.sz_pj1.Location = new Point(43, 370);
            this.sz_pj1.Name = "sz_pj1";
            this.sz_pj1.Size = new Size(70, 17);
            this.sz_pj1.TabIndex = 14;
            this.sz_pj1.TextAlign = HorizontalAlignment.Center;
            // 
            // 二桩承台
            // 
            this.二桩承台.BackgroundImage = (Image)resources.GetObject("二桩承台.BackgroundImage");
            this.二桩承台.BackgroundImageLayout = ImageLayout.Stretch;
            this.二桩承台.Controls.Add(this.ez_lgkj);
            this.二桩承台.Controls.Add(this.label16);
            this.二桩承台.Controls.Add(this.label15);
            this.二桩承台.Controls.Add(this.ez_xwz);
            this.二桩承台.Controls.Add(this.拾取二桩承台数据);
            this.二桩承台.Controls.Add(this.label8);
            this.二桩承台.Controls.Add(this.label7);
            this.二桩承台.Controls.Add(this.label6);
            this.二桩承台.Controls.Add(this.label5);
            this.二桩承台.Controls.Add(this.label4);
            this.二桩承台.Controls.Add(this.label14);
            this.二桩承台.Controls.Add(this.label13);
            this.二桩承台.Controls.Add(this.label12);
            this.二桩承台.Controls.Add(this.label11);
            this.二桩承台.Controls.Add(this.label10);
            this.二桩承台.Controls.Add(this.label9);
            this.二桩承台.Controls.Add(this.ez_ngtgs);
            this.二桩承台.Controls.Add(this.ez_yjwz);
            this.二桩承台.Controls.Add(this.ez_swz);
            this.二桩承台.Controls.Add(this.ez_gkj);
            this.二桩承台.Controls.Add(this.ez_kkj);
            this.二桩承台.Controls.Add(this.ez_ckj);
            this.二桩承台.Controls.Add(this.ez_lg);
            this.二桩承台.Controls.Add(this.ez_guj);
            this.二桩承台.Controls.Add(this.ez_dj);
            this.二桩承台.Controls.Add(this.ez_yj);
            this.二桩承台.Controls.Add(this.ez_mj);
            this.二桩承台.Controls.Add(this.checkBox_fhg);
            this.二桩承台.Controls.Add(this.checkBox_dxg);
            this.二桩承台.Controls.Add(this.ez_gd);
            this.二桩承台.Controls.Add(this.ez_cd);
            this.二桩承台.Controls.Add(this.ez_kd);
            this.二桩承台.Location = new Point(4, 22);
            this.二桩承台.Name = "二桩承台";
            this.二桩承台.Size = new Size(303, 404);
            this.二桩承台.TabIndex = 3;
            this.二桩承台.Text = "二桩承台";
            this.二桩承台.UseVisualStyleBackColor = true;
            // 
            // ez_lgkj
            // 
            this.ez_lgkj.BackColor = Color.White;
            this.ez_lgkj.BorderStyle = BorderStyle.None;
            this.ez_lgkj.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_lgkj.ForeColor = Color.Magenta;
            this.ez_lgkj.Location = new Point(251, 358);
            this.ez_lgkj.Name = "ez_lgkj";
            this.ez_lgkj.Size = new Size(30, 19);
            this.ez_lgkj.TabIndex = 51;
            this.ez_lgkj.TextAlign = HorizontalAlignment.Center;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(198, 362);
            this.label16.Name = "label16";
            this.label16.Size = new Size(53, 12);
            this.label16.TabIndex = 50;
            this.label16.Text = "拉钩扣减";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new Point(129, 342);
            this.label15.Name = "label15";
            this.label15.Size = new Size(41, 12);
            this.label15.TabIndex = 49;
            this.label15.Text = "下弯折";
            // 
            // ez_xwz
            // 
            this.ez_xwz.BackColor = Color.White;
            this.ez_xwz.BorderStyle = BorderStyle.None;
            this.ez_xwz.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_xwz.ForeColor = Color.Magenta;
            this.ez_xwz.Location = new Point(166, 339);
            this.ez_xwz.Name = "ez_xwz";
            this.ez_xwz.Size = new Size(30, 19);
            this.ez_xwz.TabIndex = 12;
            this.ez_xwz.TextAlign = HorizontalAlignment.Center;
            // 
            // 拾取二桩承台数据
            // 
            this.拾取二桩承台数据.Location = new Point(200, 378);
            this.拾取二桩承台数据.Name = "拾取二桩承台数据";
            this.拾取二桩承台数据.Size = new Size(72, 22);
            this.拾取二桩承台数据.TabIndex = 47;
            this.拾取二桩承台数据.Text = "拾取数据";
            this.拾取二桩承台数据.UseVisualStyleBackColor = true;
            this.拾取二桩承台数据.Click += new System.EventHandler(this.拾取二桩承台数据_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(198, 342);
            this.label8.Name = "label8";
            this.label8.Size = new Size(29, 12);
            this.label8.TabIndex = 34;
            this.label8.Text = "拉钩";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(198, 323);
            this.label7.Name = "label7";
            this.label7.Size = new Size(29, 12);
            this.label7.TabIndex = 32;
            this.label7.Text = "箍筋";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(198, 305);
            this.label6.Name = "label6";
            this.label6.Size = new Size(29, 12);
            this.label6.TabIndex = 30;
            this.label6.Text = "底筋";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(198, 285);
            this.label5.Name = "label5";
            this.label5.Size = new Size(29, 12);
            this.label5.TabIndex = 28;
            this.label5.Text = "腰筋";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(198, 266);
            this.label4.Name = "label4";
            this.label4.Size = new Size(29, 12);
            this.label4.TabIndex = 26;
            this.label4.Text = "面筋";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(104, 380);
            this.label14.Name = "label14";
            this.label14.Size = new Size(65, 12);
            this.label14.TabIndex = 46;
            this.label14.Text = "内箍筋根数";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(116, 362);
            this.label13.Name = "label13";
            this.label13.Size = new Size(53, 12);
            this.label13.TabIndex = 43;
            this.label13.Text = "腰筋弯折";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(128, 323);
            this.label12.Name = "label12";
            this.label12.Size = new Size(41, 12);
            this.label12.TabIndex = 42;
            this.label12.Text = "上弯折";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(129, 305);
            this.label11.Name = "label11";
            this.label11.Size = new Size(41, 12);
            this.label11.TabIndex = 38;
            this.label11.Text = "高扣减";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(128, 285);
            this.label10.Name = "label10";
            this.label10.Size = new Size(41, 12);
            this.label10.TabIndex = 37;
            this.label10.Text = "宽扣减";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(128, 266);
            this.label9.Name = "label9";
            this.label9.Size = new Size(41, 12);
            this.label9.TabIndex = 36;
            this.label9.Text = "长扣减";
            // 
            // ez_ngtgs
            // 
            this.ez_ngtgs.BackColor = Color.White;
            this.ez_ngtgs.BorderStyle = BorderStyle.None;
            this.ez_ngtgs.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_ngtgs.ForeColor = Color.Magenta;
            this.ez_ngtgs.Location = new Point(166, 378);
            this.ez_ngtgs.Name = "ez_ngtgs";
            this.ez_ngtgs.Size = new Size(30, 19);
            this.ez_ngtgs.TabIndex = 14;
            this.ez_ngtgs.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_yjwz
            // 
            this.ez_yjwz.BackColor = Color.White;
            this.ez_yjwz.BorderStyle = BorderStyle.None;
            this.ez_yjwz.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_yjwz.ForeColor = Color.Magenta;
            this.ez_yjwz.Location = new Point(166, 358);
            this.ez_yjwz.Name = "ez_yjwz";
            this.ez_yjwz.Size = new Size(30, 19);
            this.ez_yjwz.TabIndex = 13;
            this.ez_yjwz.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_swz
            // 
            this.ez_swz.BackColor = Color.White;
            this.ez_swz.BorderStyle = BorderStyle.None;
            this.ez_swz.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_swz.ForeColor = Color.Magenta;
            this.ez_swz.Location = new Point(166, 320);
            this.ez_swz.Name = "ez_swz";
            this.ez_swz.Size = new Size(30, 19);
            this.ez_swz.TabIndex = 11;
            this.ez_swz.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_gkj
            // 
            this.ez_gkj.BackColor = Color.White;
            this.ez_gkj.BorderStyle = BorderStyle.None;
            this.ez_gkj.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_gkj.ForeColor = Color.Magenta;
            this.ez_gkj.Location = new Point(166, 302);
            this.ez_gkj.Name = "ez_gkj";
            this.ez_gkj.Size = new Size(30, 19);
            this.ez_gkj.TabIndex = 10;
            this.ez_gkj.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_kkj
            // 
            this.ez_kkj.BackColor = Color.White;
            this.ez_kkj.BorderStyle = BorderStyle.None;
            this.ez_kkj.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_kkj.ForeColor = Color.Magenta;
            this.ez_kkj.Location = new Point(166, 282);
            this.ez_kkj.Name = "ez_kkj";
            this.ez_kkj.Size = new Size(30, 19);
            this.ez_kkj.TabIndex = 9;
            this.ez_kkj.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_ckj
            // 
            this.ez_ckj.BackColor = Color.White;
            this.ez_ckj.BorderStyle = BorderStyle.None;
            this.ez_ckj.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_ckj.ForeColor = Color.Magenta;
            this.ez_ckj.Location = new Point(166, 263);
            this.ez_ckj.Name = "ez_ckj";
            this.ez_ckj.Size = new Size(30, 19);
            this.ez_ckj.TabIndex = 8;
            this.ez_ckj.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_lg
            // 
            this.ez_lg.BackColor = Color.White;
            this.ez_lg.BorderStyle = BorderStyle.None;
            this.ez_lg.CharacterCasing = CharacterCasing.Upper;
            this.ez_lg.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ez_lg.ForeColor = Color.Magenta;
            this.ez_lg.Location = new Point(224, 341);
            this.ez_lg.Name = "ez_lg";
            this.ez_lg.Size = new Size(60, 17);
            this.ez_lg.TabIndex = 7;
            this.ez_lg.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_guj
            // 
            this.ez_guj.BackColor = Color.White;
            this.ez_guj.BorderStyle = BorderStyle.None;
            this.ez_guj.CharacterCasing = CharacterCasing.Upper;
            this.ez_guj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ez_guj.ForeColor = Color.Magenta;
            this.ez_guj.Location = new Point(224, 321);
            this.ez_guj.Name = "ez_guj";
            this.ez_guj.Size = new Size(80, 17);
            this.ez_guj.TabIndex = 6;
            this.ez_guj.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_dj
            // 
            this.ez_dj.BackColor = Color.White;
            this.ez_dj.BorderStyle = BorderStyle.None;
            this.ez_dj.CharacterCasing = CharacterCasing.Upper;
            this.ez_dj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ez_dj.ForeColor = Color.Magenta;
            this.ez_dj.Location = new Point(224, 302);
            this.ez_dj.Name = "ez_dj";
            this.ez_dj.Size = new Size(60, 17);
            this.ez_dj.TabIndex = 5;
            this.ez_dj.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_yj
            // 
            this.ez_yj.BackColor = Color.White;
            this.ez_yj.BorderStyle = BorderStyle.None;
            this.ez_yj.CharacterCasing = CharacterCasing.Upper;
            this.ez_yj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ez_yj.ForeColor = Color.Magenta;
            this.ez_yj.Location = new Point(224, 283);
            this.ez_yj.Name = "ez_yj";
            this.ez_yj.Size = new Size(60, 17);
            this.ez_yj.TabIndex = 4;
            this.ez_yj.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_mj
            // 
            this.ez_mj.BackColor = Color.White;
            this.ez_mj.BorderStyle = BorderStyle.None;
            this.ez_mj.CharacterCasing = CharacterCasing.Upper;
            this.ez_mj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.ez_mj.ForeColor = Color.Magenta;
            this.ez_mj.Location = new Point(224, 264);
            this.ez_mj.Name = "ez_mj";
            this.ez_mj.Size = new Size(60, 17);
            this.ez_mj.TabIndex = 3;
            this.ez_mj.TextAlign = HorizontalAlignment.Center;
            // 
            // checkBox_fhg
            // 
            this.checkBox_fhg.AutoSize = true;
            this.checkBox_fhg.Checked = true;
            this.checkBox_fhg.CheckState = CheckState.Checked;
            this.checkBox_fhg.Location = new Point(33, 235);
            this.checkBox_fhg.Name = "checkBox_fhg";
            this.checkBox_fhg.Size = new Size(15, 14);
            this.checkBox_fhg.TabIndex = 25;
            this.checkBox_fhg.UseVisualStyleBackColor = true;
            this.checkBox_fhg.CheckedChanged += new System.EventHandler(this.checkBox_fhg_CheckedChanged);
            // 
            // checkBox_dxg
            // 
            this.checkBox_dxg.AutoSize = true;
            this.checkBox_dxg.Location = new Point(33, 164);
            this.checkBox_dxg.Name = "checkBox_dxg";
            this.checkBox_dxg.Size = new Size(15, 14);
            this.checkBox_dxg.TabIndex = 24;
            this.checkBox_dxg.UseVisualStyleBackColor = true;
            this.checkBox_dxg.CheckedChanged += new System.EventHandler(this.checkBox_dxg_CheckedChanged);
            // 
            // ez_gd
            // 
            this.ez_gd.BackColor = Color.White;
            this.ez_gd.BorderStyle = BorderStyle.None;
            this.ez_gd.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_gd.ForeColor = Color.Magenta;
            this.ez_gd.Location = new Point(91, 284);
            this.ez_gd.Name = "ez_gd";
            this.ez_gd.Size = new Size(35, 19);
            this.ez_gd.TabIndex = 2;
            this.ez_gd.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_cd
            // 
            this.ez_cd.BackColor = Color.White;
            this.ez_cd.BorderStyle = BorderStyle.None;
            this.ez_cd.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_cd.ForeColor = Color.Magenta;
            this.ez_cd.Location = new Point(147, 117);
            this.ez_cd.Name = "ez_cd";
            this.ez_cd.Size = new Size(50, 19);
            this.ez_cd.TabIndex = 0;
            this.ez_cd.TextAlign = HorizontalAlignment.Center;
            // 
            // ez_kd
            // 
            this.ez_kd.BackColor = Color.White;
            this.ez_kd.BorderStyle = BorderStyle.None;
            this.ez_kd.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.ez_kd.ForeColor = Color.Magenta;
            this.ez_kd.Location = new Point(16, 54);
            this.ez_kd.Name = "ez_kd";
            this.ez_kd.Size = new Size(40, 19);
            this.ez_kd.TabIndex = 1;
            this.ez_kd.TextAlign = HorizontalAlignment.Center;
            // 
            // 单桩承台
            // 
            this.单桩承台.BackColor = Color.White;
            this.单桩承台.BackgroundImage = (Image)resources.GetObject("单桩承台.BackgroundImage");
            this.单桩承台.BackgroundImageLayout = ImageLayout.Stretch;
            this.单桩承台.Controls.Add(this.checkBox1);
            this.单桩承台.Controls.Add(this.dz_ypj);
            this.单桩承台.Controls.Add(this.dz_spj);
            this.单桩承台.Controls.Add(this.dz_xpj);
            this.单桩承台.Controls.Add(this.dz_ztcc);
            this.单桩承台.Controls.Add(this.dz_gcc);
            this.单桩承台.Controls.Add(this.dz_xcc);
            this.单桩承台.Controls.Add(this.dz_ycc);
            this.单桩承台.Location = new Point(4, 22);
            this.单桩承台.Name = "单桩承台";
            this.单桩承台.Padding = new Padding(3, 3, 3, 3);
            this.单桩承台.Size = new Size(303, 404);
            this.单桩承台.TabIndex = 2;
            this.单桩承台.Text = "单桩承台";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(106, 249);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(84, 16);
            this.checkBox1.TabIndex = 27;
            this.checkBox1.Text = "竖筋在外侧";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // dz_ypj
            // 
            this.dz_ypj.BackColor = Color.White;
            this.dz_ypj.BorderStyle = BorderStyle.None;
            this.dz_ypj.CharacterCasing = CharacterCasing.Upper;
            this.dz_ypj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.dz_ypj.ForeColor = Color.Magenta;
            this.dz_ypj.Location = new Point(218, 326);
            this.dz_ypj.Name = "dz_ypj";
            this.dz_ypj.Size = new Size(70, 17);
            this.dz_ypj.TabIndex = 26;
            this.dz_ypj.TextAlign = HorizontalAlignment.Center;
            // 
            // dz_spj
            // 
            this.dz_spj.BackColor = Color.White;
            this.dz_spj.BorderStyle = BorderStyle.None;
            this.dz_spj.CharacterCasing = CharacterCasing.Upper;
            this.dz_spj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.dz_spj.ForeColor = Color.Magenta;
            this.dz_spj.Location = new Point(218, 281);
            this.dz_spj.Name = "dz_spj";
            this.dz_spj.Size = new Size(70, 17);
            this.dz_spj.TabIndex = 25;
            this.dz_spj.TextAlign = HorizontalAlignment.Center;
            // 
            // dz_xpj
            // 
            this.dz_xpj.BackColor = Color.White;
            this.dz_xpj.BorderStyle = BorderStyle.None;
            this.dz_xpj.CharacterCasing = CharacterCasing.Upper;
            this.dz_xpj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.dz_xpj.ForeColor = Color.Magenta;
            this.dz_xpj.Location = new Point(218, 230);
            this.dz_xpj.Name = "dz_xpj";
            this.dz_xpj.Size = new Size(70, 17);
            this.dz_xpj.TabIndex = 24;
            this.dz_xpj.TextAlign = HorizontalAlignment.Center;
            // 
            // dz_ztcc
            // 
            this.dz_ztcc.BackColor = Color.White;
            this.dz_ztcc.BorderStyle = BorderStyle.None;
            this.dz_ztcc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.dz_ztcc.ForeColor = Color.Magenta;
            this.dz_ztcc.Location = new Point(41, 328);
            this.dz_ztcc.Name = "dz_ztcc";
            this.dz_ztcc.Size = new Size(35, 19);
            this.dz_ztcc.TabIndex = 23;
            this.dz_ztcc.TextAlign = HorizontalAlignment.Center;
            // 
            // dz_gcc
            // 
            this.dz_gcc.BackColor = Color.White;
            this.dz_gcc.BorderStyle = BorderStyle.None;
            this.dz_gcc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.dz_gcc.ForeColor = Color.Magenta;
            this.dz_gcc.Location = new Point(25, 270);
            this.dz_gcc.Name = "dz_gcc";
            this.dz_gcc.Size = new Size(40, 19);
            this.dz_gcc.TabIndex = 22;
            this.dz_gcc.TextAlign = HorizontalAlignment.Center;
            // 
            // dz_xcc
            // 
            this.dz_xcc.BackColor = Color.White;
            this.dz_xcc.BorderStyle = BorderStyle.None;
            this.dz_xcc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.dz_xcc.ForeColor = Color.Magenta;
            this.dz_xcc.Location = new Point(124, 162);
            this.dz_xcc.Name = "dz_xcc";
            this.dz_xcc.Size = new Size(40, 19);
            this.dz_xcc.TabIndex = 21;
            this.dz_xcc.TextAlign = HorizontalAlignment.Center;
            // 
            // dz_ycc
            // 
            this.dz_ycc.BackColor = Color.White;
            this.dz_ycc.BorderStyle = BorderStyle.None;
            this.dz_ycc.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.dz_ycc.ForeColor = Color.Magenta;
            this.dz_ycc.Location = new Point(25, 72);
            this.dz_ycc.Name = "dz_ycc";
            this.dz_ycc.Size = new Size(40, 19);
            this.dz_ycc.TabIndex = 20;
            this.dz_ycc.TextAlign = HorizontalAlignment.Center;
            // 
            // 桩芯
            // 
            this.桩芯.BackgroundImage = (Image)resources.GetObject("桩芯.BackgroundImage");
            this.桩芯.BackgroundImageLayout = ImageLayout.Stretch;
            this.桩芯.Controls.Add(this.zx_la);
            this.桩芯.Controls.Add(this.zx_pj);
            this.桩芯.Controls.Add(this.zx_hc);
            this.桩芯.Controls.Add(this.zx_guj);
            this.桩芯.Controls.Add(this.zx_nj);
            this.桩芯.Controls.Add(this.zx_cd);
            this.桩芯.Location = new Point(4, 22);
            this.桩芯.Name = "桩芯";
            this.桩芯.Padding = new Padding(3, 3, 3, 3);
            this.桩芯.Size = new Size(303, 404);
            this.桩芯.TabIndex = 4;
            this.桩芯.Text = "桩芯";
            this.桩芯.UseVisualStyleBackColor = true;
            // 
            // zx_la
            // 
            this.zx_la.FormattingEnabled = true;
            this.zx_la.Items.AddRange(new object[]
            {
                "35",
                "40"
            });
            this.zx_la.Location = new Point(158, 46);
            this.zx_la.Name = "zx_la";
            this.zx_la.Size = new Size(50, 20);
            this.zx_la.TabIndex = 11;
            this.zx_la.Text = "35";
            // 
            // zx_pj
            // 
            this.zx_pj.BackColor = Color.White;
            this.zx_pj.BorderStyle = BorderStyle.None;
            this.zx_pj.CharacterCasing = CharacterCasing.Upper;
            this.zx_pj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.zx_pj.ForeColor = Color.Magenta;
            this.zx_pj.Location = new Point(9, 46);
            this.zx_pj.Name = "zx_pj";
            this.zx_pj.Size = new Size(60, 17);
            this.zx_pj.TabIndex = 10;
            this.zx_pj.TextAlign = HorizontalAlignment.Center;
            // 
            // zx_hc
            // 
            this.zx_hc.BackColor = Color.White;
            this.zx_hc.BorderStyle = BorderStyle.None;
            this.zx_hc.CharacterCasing = CharacterCasing.Upper;
            this.zx_hc.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.zx_hc.ForeColor = Color.Magenta;
            this.zx_hc.Location = new Point(9, 69);
            this.zx_hc.Name = "zx_hc";
            this.zx_hc.Size = new Size(60, 17);
            this.zx_hc.TabIndex = 9;
            this.zx_hc.TextAlign = HorizontalAlignment.Center;
            // 
            // zx_guj
            // 
            this.zx_guj.BackColor = Color.White;
            this.zx_guj.BorderStyle = BorderStyle.None;
            this.zx_guj.CharacterCasing = CharacterCasing.Upper;
            this.zx_guj.Font = new Font("Arial", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.zx_guj.ForeColor = Color.Magenta;
            this.zx_guj.Location = new Point(9, 93);
            this.zx_guj.Name = "zx_guj";
            this.zx_guj.Size = new Size(60, 17);
            this.zx_guj.TabIndex = 8;
            this.zx_guj.TextAlign = HorizontalAlignment.Center;
            // 
            // zx_nj
            // 
            this.zx_nj.BackColor = Color.White;
            this.zx_nj.BorderStyle = BorderStyle.None;
            this.zx_nj.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.zx_nj.ForeColor = Color.Magenta;
            this.zx_nj.Location = new Point(138, 363);
            this.zx_nj.Name = "zx_nj";
            this.zx_nj.Size = new Size(35, 19);
            this.zx_nj.TabIndex = 3;
            this.zx_nj.TextAlign = HorizontalAlignment.Center;
            // 
            // zx_cd
            // 
            this.zx_cd.BackColor = Color.White;
            this.zx_cd.BorderStyle = BorderStyle.None;
            this.zx_cd.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.zx_cd.ForeColor = Color.Magenta;
            this.zx_cd.Location = new Point(243, 174);
            this.zx_cd.Name = "zx_cd";
            this.zx_cd.Size = new Size(50, 19);
            this.zx_cd.TabIndex = 1;
            this.zx_cd.TextAlign = HorizontalAlignment.Center;
            // 
            // textBox_sl
            // 
            this.textBox_sl.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.textBox_sl.ForeColor = SystemColors.WindowText;
            this.textBox_sl.Location = new Point(148, 454);
            this.textBox_sl.Name = "textBox_sl";
            this.textBox_sl.Size = new Size(30, 23);
            this.textBox_sl.TabIndex = 9;
            this.textBox_sl.Text = "1";
            this.textBox_sl.TextAlign = HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(117, 459);
            this.label2.Name = "label2";
            this.label2.Size = new Size(29, 12);
            this.label2.TabIndex = 11;
            this.label2.Text = "数量";
            // 
            // textBox_mc
            // 
            this.textBox_mc.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.textBox_mc.ForeColor = SystemColors.WindowText;
            this.textBox_mc.Location = new Point(52, 454);
            this.textBox_mc.Name = "textBox_mc";
            this.textBox_mc.Size = new Size(60, 23);
            this.textBox_mc.TabIndex = 8;
            this.textBox_mc.TextAlign = HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 459);
            this.label1.Name = "label1";
            this.label1.Size = new Size(29, 12);
            this.label1.TabIndex = 10;
            this.label1.Text = "名称";
            // 
            // 生成料表
            // 
            this.生成料表.Location = new Point(268, 450);
            this.生成料表.Name = "生成料表";
            this.生成料表.Size = new Size(70, 30);
            this.生成料表.TabIndex = 12;
            this.生成料表.Text = "生成料表";
            this.生成料表.UseVisualStyleBackColor = true;
            this.生成料表.Click += new System.EventHandler(this.生成料表_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(184, 459);
            this.label3.Name = "label3";
            this.label3.Size = new Size(41, 12);
            this.label3.TabIndex = 13;
            this.label3.Text = "保护层";
            // 
            // textBox_bhc
            // 
            this.textBox_bhc.Font = new Font("宋体", 10.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.textBox_bhc.ForeColor = SystemColors.WindowText;
            this.textBox_bhc.Location = new Point(228, 454);
            this.textBox_bhc.Name = "textBox_bhc";
            this.textBox_bhc.Size = new Size(30, 23);
            this.textBox_bhc.TabIndex = 14;
            this.textBox_bhc.Text = "50";
            this.textBox_bhc.TextAlign = HorizontalAlignment.Center;
            // 
            // CushionCapForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 492);
            this.Controls.Add(this.textBox_bhc);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.生成料表);
            this.Controls.Add(this.textBox_sl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_mc);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tabControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CushionCapForm";
            this.Text = "承台料表";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.CushionCapForm_FormClosing);
            this.Load += new System.EventHandler(this.CushionCapForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.矩形承台.ResumeLayout(false);
            this.矩形承台.PerformLayout();
            this.三桩承台.ResumeLayout(false);
            this.三桩承台.PerformLayout();
            this.二桩承台.ResumeLayout(false);
            this.二桩承台.PerformLayout();
            this.单桩承台.ResumeLayout(false);
            this.单桩承台.PerformLayout();
            this.桩芯.ResumeLayout(false);
            this.桩芯.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
