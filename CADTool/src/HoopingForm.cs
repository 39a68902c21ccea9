/*
 * A floating, always-on-top window drives an open CAD drawing to measure reinforcement and write
 * bar schedules. Each command button first connects through Apption.Connect1, then steps the user
 * through point and text picks in the drawing, and writes the results back as text or polylines.
 * 量取尺寸_Click reads a beam grid, a wall spec and a wall outline, counts stirrups (using LiangGuJin
 * when end zones are densified) and writes schedule text. The 尺寸与标高 command needs its calls in
 * order: PickEachSpanSize fills p_list, PickPoint_Text fills bg_list, bg_min and bg_max, and
 * DrawLine reads all of them. 拾取箍筋数据_Click parses fence-selected labels into rows of Common.arrL,
 * and DimensionLineSize writes a length label on each picked line or polyline segment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

using ToCAD;

namespace CADTool
{
    // CAD工具
    public class HoopingForm : Form
    {
    	#region 控件对象，句柄
    	private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button 尺寸与标高;
        private System.Windows.Forms.Button 标注钢筋尺寸;
        private System.Windows.Forms.Button 拾取主筋数据;
        private System.Windows.Forms.Button 拾取箍筋数据;
        internal System.Windows.Forms.Label label9;
        internal System.Windows.Forms.TextBox textBox_lgpj;
        internal System.Windows.Forms.Label label8;
        internal System.Windows.Forms.TextBox textBox_wmbh;
        internal System.Windows.Forms.Label label7;
        internal System.Windows.Forms.TextBox StirrupSideCoverBox;
        internal System.Windows.Forms.TextBox StirrupTopCoverBox;
        internal System.Windows.Forms.Label label6;
        internal System.Windows.Forms.Label Label5;
        internal System.Windows.Forms.ComboBox comboBox_lgsl;
        internal System.Windows.Forms.TextBox textBox_wmpd;
        internal System.Windows.Forms.Label Label4;
        internal System.Windows.Forms.TextBox textBox_fjguj;
        internal System.Windows.Forms.Label label10;
        internal System.Windows.Forms.ComboBox comboBox_jmgd;
        internal System.Windows.Forms.Label label11;
        internal System.Windows.Forms.ComboBox comboBox_gjxz;
        internal System.Windows.Forms.Button 量取尺寸;
        internal System.Windows.Forms.Label label12;
        private System.Windows.Forms.GroupBox groupBox2;
    	#endregion
    	
    	/// <summary>
    	/// Hold the entity most recently handled or created by DimensionLineSize and
    	/// DimensionLineSize1; each new entity overwrites the previous one.
    	/// </summary>
    	private Entity c_Text = null;
        private Entity c_PLine = null;
        private Entity c_Line = null;
        private Entity c_Arc = null;
        
    	#region 全局变量
    	
        /// <summary>
        /// Last beam-grid token picked in 量取尺寸_Click. It lives on between clicks, so pressing Enter
        /// at the next grid pick reuses it.
        /// </summary>
        string jm = "";
        /// <summary>
        /// Wall-grid spec text, kept between clicks. Once set, an empty pick in the spec loop ends
        /// that loop at once and the old spec is used again.
        /// </summary>
        string pj = "";
        
        /// <summary>
        /// Span points from PickEachSpanSize: the start point, then endpoints alternating between
        /// upward and rightward runs.
        /// </summary>
        List<double[]> p_list = new List<double[]>();
        /// <summary>
        /// Elevation points from PickPoint_Text, in pick order. The third coordinate of each is
        /// overwritten with the elevation read for it.
        /// </summary>
        List<double[]> bg_list = new List<double[]>();
        /// <summary>
        /// Smallest and largest elevation from the last PickPoint_Text run. DrawLine uses them to
        /// scale heights.
        /// </summary>
        float bg_min;
        float bg_max;
        
    	#endregion
        
        #region 构造函数、加载函数
        
        public HoopingForm()
        {
            InitializeComponent();
        }

        private void HoopingForm_Load(object sender, EventArgs e)
        {
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "钢筋平法详图-v1.0 - 青禾工作室";
            if (File.Exists(Application.StartupPath + @"\ico.ico"))
                Icon = new Icon(Application.StartupPath + @"\ico.ico");
            // Places the window against the right edge of the primary screen: x is the screen
            // width minus the form width, and y is 30.
            Location = new Point(System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width - this.Width, 30);
            TopMost = true;

            // Control values are loaded from config.ini before anything else runs. FormClosing
            // writes them back to the same path.
            Common.ReadSetup(Controls, Application.StartupPath + @"\config.ini");
            ControlSetEvent(Controls);
			Common.VoicePlayback();
        }

        
        // 控件函数：文本框-获得焦点-选中文本,鼠标进入-获得焦点
        private void ControlSetEvent(Control.ControlCollection Controls)
        {
            foreach (Control item in Controls)
            {
                // Recurses into tab controls, group boxes and tab pages, so controls nested inside
                // them are visited too.
                if (item is TabControl | item is GroupBox | item is TabPage)
                    ControlSetEvent(item.Controls);
                else if (item is TextBox)
                {
                }
            }
        }

        private void HoopingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Persists the current control values to the same config.ini that the Load handler
            // reads.
            Common.SaveSetup(Controls, Application.StartupPath + @"\config.ini");
        }
        #endregion


        #region 钢筋料表

        private void 量取尺寸_Click(object sender, EventArgs e)
        {
            // For the 连墙柱 type, the offset box must contain a minus sign (its default is "-25"),
            // because its number is later used as the percentage pd.
            if (comboBox_gjxz.Text == "连墙柱" && !textBox_wmpd.Text.Contains("-"))
            {
                MessageBox.Show("请先输入-XX(约占墙体打点宽的XX%)", "消息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            //判断CAD是否启动
            if (!Apption.Connect1(true, true)) return;
            // Lime marks the form as busy while the user picks in the drawing. The colour is set
            // back to normal at the end of the method.
            this.BackColor = Color.Lime;
            Common.VoicePlayback("拾取梁网格及文字，按回车录入结构类型");
            //选择网格
            #region location
            string str = Common.拾取文字("\n点选主梁钢筋区，(如无钢筋框请回车录入部位)", 0);
            // A null pick cancels the command. An empty pick keeps the previous grid name in jm.
            // Otherwise the last space-separated token of the text becomes the new grid name.
            if (str == null) return;
            if (str == "")
            {
                str = jm;
            }
            else
            {
                string[] z = str.Split(' ');
                jm = z[z.Length - 1];
            }
            // wh holds width and height parsed from the grid name. If either is 0, the user is
            // asked to type the name, and it is parsed a second time.
            int[] wh = Common.Width_Height(jm);
            if (wh[0] == 0 || wh[1] == 0)
            {
                jm = Common.PromptInputString("请输入与OK一致的梁网格尺寸，形如(wmZZ400(h=240)", "");
                wh = Common.Width_Height(jm);
            }
            #endregion

            // B and H are the inner sizes after subtracting cover on both sides. For example,
            // width 400 with cover 20 gives B = 400 - 40 = 360. int.Parse throws if a cover box is
            // not an integer.
            var B = wh[0] - int.Parse(StirrupSideCoverBox.Text) * 2;
            var H = wh[1] - int.Parse(StirrupTopCoverBox.Text) * 2;

            do
            {
                Common.VoicePlayback("再点墙体网格名称文本，必须点X，如：wmZZ200");
                str = Common.拾取文字("\n点选墙体网格文本(如无,回车)", 0);

                //如果test里面没有东西
                if (str != "")
                {
                    pj = Common.ReplaceGJFH(str);
                }
            }
            while (str == "" && pj == "");

            // GangJinS is built from the spec text pj and supplies Spacing1 and Spacing2 for the
            // counts below.
            GangJinS jisuan = new GangJinS(pj);



            //获取赋值给钢筋数量的钢筋料表,,,墙体尺寸
            double x = 0;
            double y = 0;
            int ql_length = 0;
            // The wall length adds up to four segments, each starting at the previous pick. Each
            // segment is rounded before it is added. Picks (0,0) and (300,400) give
            // sqrt(90000+160000) = 500. An exception from a pick ends the loop and keeps the
            // length so far.
            double[] xy0 = Common.获取坐标("墙的左端点");

            for (int moshi = 0; moshi < 4; moshi++)
            {
                try
                {
                    double[] xy1 = Common.获取坐标(xy0, "墙的第" + (moshi + 1) + "个端点");
                    x = Math.Abs(xy1[0] - xy0[0]);
                    y = Math.Abs(xy1[1] - xy0[1]);

                    ql_length += Common.Round(Math.Sqrt(x * x + y * y), 1);

                    xy0 = xy1;
                }
                catch
                {
                    break;
                }
            }

            //两个墙端距离框线的尺寸
            int[] ql_1 = new int[2];
            // End-zone lengths are needed only when Spacing2 is greater than Spacing1. Otherwise
            // ql_1 stays {0, 0}.
            if (jisuan.Spacing2 > jisuan.Spacing1)
            {
                if (comboBox_jmgd.Text == "不计算")
                {
                    // With "不计算" the user measures each end directly, picking two points per end.
                    // Each distance is rounded into ql_1.
                    var obj = new string[] { "墙的左侧阳线", "墙的右侧阳线" };
                    for (int moshi = 0; moshi < 2; moshi++)
                    {
                        double[] xy11 = Common.获取坐标(obj[moshi]);
                        double[] xy21 = Common.获取坐标(xy11, "");

                        x = Math.Abs(xy21[0] - xy11[0]);
                        y = Math.Abs(xy21[1] - xy11[1]);
                        ql_1[moshi] = Common.Round(Math.Sqrt(x * x + y * y), 1);
                        xy11 = xy21;
                    }
                }
                else
                {
                    // Any other choice sets the left end to the grid height multiplied by the
                    // number read from the combo text, and copies it to the right end.
                    ql_1[0] = Common.Round(wh[1] * Common.TextToNum(comboBox_jmgd.Text, 0), 5);
                    ql_1[1] = ql_1[0];
                }
            }

            //几根钢筋
            int num = 0;
            // Count at one spacing. With ql_length 3100 and Spacing1 200, the value before
            // rounding is 3000/200 + 1 + 0.3 = 16.3.
            int gjsl1 = Common.Round((ql_length - 100) / jisuan.Spacing1 + 1 + 0.3, 1);

            // Spacing2 is made equal to Spacing1, so later code sees a single spacing whenever
            // densification does not apply.
            if (jisuan.Spacing1 >= jisuan.Spacing2)
            {
                jisuan.Spacing2 = jisuan.Spacing1;
                num = gjsl1;
            }
            else num = LiangGuJin(ql_length, ql_1[0], ql_1[1], jisuan.Spacing1, jisuan.Spacing2, 0.3f);

            string fjgj = "";
            // When the densified count is not below the plain count, the spec text is used alone.
            // Otherwise both end lengths are appended to it, joined by Λ separators.
            if (num >= gjsl1)
                fjgj = pj;
            else
                fjgj = pj + "Λ≤" + ql_1[0] + "Λ≈" + ql_1[1] + "Λ≤";
            //标注的文本
            string wenzi = B + " * " + H;

            //绘图，两个起绘点
            Common.创建图层("计算料表", 4);

            // The picked lower-left corner is reused as the anchor. It is moved right, and later
            // down, for each written item.
            double[] p = Common.获取坐标("料表左下角");

            //当为连墙柱时，绘制墙的示意图
            #region 绘制墙的示意图
            if (comboBox_gjxz.Text == "连墙柱")
            {
                // pd is the offset box's number divided by 100. The five vertices run
                // bottom-right, bottom-left, left top, right top, then back to bottom-right. With
                // B 360, H 560, cover 20 and pd -0.25, the left top is at p[1]+555 and the right
                // top at 555 - 90 = 465.
                var pd = Common.TextToNum(textBox_wmpd.Text, 0) / 100f;
                var points = new double[10];
                points[0] = p[0] + B;
                points[1] = p[1];
                points[2] = p[0];
                points[3] = p[1];


                points[4] = p[0];
                points[5] = p[1] + H + int.Parse(StirrupSideCoverBox.Text) * pd;
                points[6] = points[0];
                points[7] = points[5] + B * pd;
                points[8] = points[0];
                points[9] = points[1];
                Common.画多段线(points, 15, -1);

                // For a wall column, the size label lists the width and two heights: H plus twice
                // the cover times pd, and that value plus B times pd.
                wenzi = B + " * " + Common.Round(H + int.Parse(StirrupSideCoverBox.Text) * 2 * pd, 5)
                         + " - " + Common.Round(H + int.Parse(StirrupSideCoverBox.Text) * 2 * pd + B * pd, 5);
            }
            #endregion


            //绘制料表
            p[0] += B + 50;

            // Label format: count plus the extra count from textBox_fjguj, then Φ, the size text,
            // Λ and the spec. For example, 16 counted and 23 extra gives 39.
            string content = (num + Common.TextToInt(textBox_fjguj.Text)) + "Φ" + wenzi + "Λ" + fjgj;
            Common.标注文字("", content, p, 200, 0);

            //当为框架梁、框架柱，腰筋时，绘制
            if (
                (comboBox_lgsl.Text == "默认" && wh[1] - int.Parse(textBox_wmbh.Text) >= 450)
                || Common.TextToNum(comboBox_lgsl.Text, 0) > 0
               )
            {
                // n is the number of rows of side bars. The default rule applies only when the
                // grid height minus textBox_wmbh is at least 450.
                int n = 1;
                //默认
                if (comboBox_lgsl.Text == "默认")
                {
                    // Default row count: grid height 800 with 250 in textBox_wmbh gives
                    // (800-250-50)/200 - 0.7 = 1.8 before rounding.
                    n = Common.Round((wh[1] - int.Parse(textBox_wmbh.Text) - 50) / 200f - 0.7, 1);
                }
                else n = (int)Common.TextToNum(comboBox_lgsl.Text, 0);

                // Integer division, so the count is truncated. A spacing of 0 from textBox_lgpj
                // throws DivideByZeroException.
                int count = ql_length / Common.ParseSpacing(textBox_lgpj.Text);

                // Side-bar label: total count (count times rows), then Φ, then the inner width
                // plus twice the diameter parsed from textBox_lgpj.
                string gjsl = (count * n) + "Φ" + Common.Round(B + Common.ExtractDiameter(textBox_lgpj.Text) * 2, 5) + "Λ" + textBox_lgpj.Text;

                // Writes the second label 250 units below the first.
                p[1] = p[1] - 250;
                Common.标注文字("", gjsl, p, 200, 0);
            }

            this.BackColor = SystemColors.Control;
        }




        /// <summary>
        /// 【梁箍筋根数计算函数】
        /// </summary>
        /// <param name="jk">梁框跨度(总长)</param>
        /// <param name="zjmcd">左柱埋长度</param>
        /// <param name="yjmcd">右柱埋长度</param>
        /// <param name="jj">梁主筋间距</param>
        /// <param name="fjmjj">非加密间距</param>
        /// <param name="gssrsz">根数上入深值系数(小数)</param>
        /// <returns></returns>
        int LiangGuJin(int jk, int zjmcd, int yjmcd, float jj, float fjmjj, float gssrsz)
        {
            // Densified ends: each end count is taken from its length minus 50. That end length is
            // then replaced by (count-1)*jj, the length the bars actually occupy, before the
            // middle zone is counted. With jk 3100, both ends 500, jj 100, fjmjj 200 and factor
            // 0.3, each end is 5.8 before rounding. If that rounds to 6, the middle is
            // (3100-100-1000)/200 - 0.7 = 9.3 before rounding.
            int gjsl = 0;

            // With no densification this is the same formula as the single-spacing count in
            // 量取尺寸_Click.
            if (jj >= fjmjj)
            {
                gjsl = Common.Round((jk - 100) / jj + 1 + gssrsz, 1);
            }
            else //(jj < fjmjj)
            {
                //加密区
                int jmsl1 = 0;
                int jmsl2 = 0;
                //非加密区
                int fjmsl = 0;

                if (zjmcd > 0)
                {
                    jmsl1 = Common.Round((zjmcd - 50) / jj + 1 + gssrsz, 1);
                    zjmcd = Common.Round((jmsl1 - 1) * jj, 1);
                }
                if (yjmcd > 0)
                {
                    jmsl2 = Common.Round((yjmcd - 50) / jj + 1 + gssrsz, 1);
                    yjmcd = Common.Round((jmsl2 - 1) * jj, 1);
                }

                fjmsl = Common.Round((jk - 100 - zjmcd - yjmcd) / fjmjj - (1 - gssrsz), 1);
                gjsl = jmsl1 + jmsl2 + fjmsl;
            }

            return gjsl;
        }
        #endregion

        // 计算钢筋米长
        private void 尺寸与标高_Click(object sender, EventArgs e)
        {
            // The three calls must run in this order, because each fills state the next one reads.
            // An exception from picking or drawing, for example when no elevation was entered,
            // ends the command without a message.
            if (PickEachSpanSize())
            {
                try
                {
                    PickPoint_Text();
                    DrawLine();
                }
                catch
                {
                }
            }
        }
        
        
        #region 箍筋料表
        #region 逐段标注
        private void 标注钢筋尺寸_Click(object sender, EventArgs e)
        {
            if (!Apption.Connect1(true, true)) return;

            // 200 is passed as the text height of every length label.
            DimensionLineSize(200f);
        }
        #endregion

        private void 拾取主筋数据_Click(object sender, EventArgs e)
        {
            if (!Apption.Connect1(true, true)) return;

            this.BackColor = Color.Lime;

            // Picks shape information while the form shows the busy colour.
            Common.PickShape_Info();
            
            this.BackColor = SystemColors.Control;
        }


        // 智能提取钢筋计算表
        private void 拾取箍筋数据_Click(object sender, EventArgs e)
        {
            if (!Apption.Connect1(true, true)) return;

            // Up to 99 rounds of fence selection, and an empty selection ends them. In each text,
            // "|" is tested before "[", so a text containing both is parsed as a stirrup.
            for (int i = 1; i < 100; i++)
            {
                Common.VoicePlayback("拾取箍筋数据");
                string[] strs = Common.栏选文字(0);

                if (strs.Length > 0)
                {
                    for (int j = 0; j < strs.Length; j++)
                    {
                        if (strs[j].Contains("|"))
                        {
                            GuJinJiSuan(strs[j]);
                        }
                        else if (strs[j].Contains("["))
                        {
                            LaGouJiSuan(strs[j]);
                        }
                        else if (strs[j].Contains("("))
                        {

                        }
                    }

                }
                else
                {
                    break;
                }
            }

            // The schedule is written only when an entry has been collected.
            if (Common.arrL.Count > 0)
                Common.写入料表2020();
        }


        
        /// <summary>
        /// 箍筋的计算
        /// </summary>
        /// <param name="bz">标注</param>
        void GuJinJiSuan(string bz)
        {
            string str = bz;//单个标注字符串

            // The label must contain a comma: the text before it is matched against the pattern,
            // and the text after it is read as the grade.
            string[] arr = str.Split(',');

            // Group 1 is the shortest prefix; group 2 is the digits just before C or @; group 3 is
            // the spacing, optionally a range with ~. For "KL1|8@150~300", the groups are "KL1|",
            // "8" and "150~300".
            string pattern = @"^(.*?)(\d{1,555})(?:C|@)(\d*~*\d*)$";//匹配箍筋标注部分，就是末尾含有#%p|c这样的文字，同时输出构件名，分隔距离
            if (Regex.IsMatch(arr[0], pattern))  //输出单个构件名str
            {
                //控件名,分隔尺寸,g根数,直径,总长,简图,钢号
                string[] gjlb = new string[7] { "", "", "", "", "", "", "" };
                //正则表达式输出为匹配到的数据状态信息，其中子模式匹配到的值存储于组，gourps[1, 2, 3]..
                Match xm = Regex.Match(arr[0], pattern);
                string name = xm.Groups[1].Value;//钢筋名，包含#，如#6
                string zj = xm.Groups[2].Value;//钢筋直径值25
                string fgz = xm.Groups[3].Value;//箍筋分隔值

                string gjpj = arr[1];//钢筋牌号值
                // Ranged spacing: both sides of ~ must be digits, or int.Parse throws. For 150~300
                // with diameter 8, the difference is 150 and the diagonal is sqrt(64 + 22500),
                // about 150.2, before rounding. The row then stores "150~8~300~" followed by that
                // diagonal.
                if (fgz.Contains("~"))
                {
                    string[] arr2 = fgz.Split('~');
                    int fg1 = int.Parse(arr2[0]);
                    int fg2 = int.Parse(arr2[1]);
                    int fgsl = Math.Abs(fg2 - fg1);
                    int zjNum = int.Parse(zj);
                    int gjg = Common.Round(Math.Sqrt(zjNum * zjNum + fgsl * fgsl), 5);
                    gjlb[1] = "尺寸与标高";
                    gjlb[2] = fg1 + "~" + zjNum + "~" + fg2 + "~" + gjg;
                }
                else
                {
                    // Plain spacing is stored as diameter Λ spacing, for example "8Λ200".
                    gjlb[1] = "尺寸的计算2";
                    gjlb[2] = zj + "Λ" + fgz;
                }

                // Columns 0 and 6 stay empty. The grade text fills the spec, name and raw-grade
                // columns.
                gjlb[3] = Common.ExtractSpec(gjpj);
                gjlb[4] = name;
                gjlb[5] = gjpj;
                Common.arrL.Add(gjlb);
            }
        }


        /// <summary>
        /// 拉钩类钢筋，形如[8A@200
        /// </summary>
        /// <param name="bz"></param>
        void LaGouJiSuan(string bz)
        {
            // Inside the character class, | is a literal, so the class matches A, | or a Φ form.
            // The label must end with one of them followed only by digits. "[LG1A8" gives the
            // groups "[LG1", "A" and "8".
            string pattern = @"^(.*?)([A|Φ|Φ|Φ])(\d*)$";//模式 -以数字(\d{1,5555})结尾
            if (Regex.IsMatch(bz, pattern))  //输出
            {
                //控件名,分隔尺寸,g根数,直径,总长,简图,钢号
                string[] gjlb = new string[7] { "", "", "", "", "", "", "" };
                //正则表达式输出为匹配到的数据状态信息，其中子模式匹配到的值存储于组，gourps[1, 2, 3]..
                Match xm = Regex.Match(bz, pattern);
                string name = xm.Groups[1].Value;
                string cc = xm.Groups[2].Value;
                string tjz = xm.Groups[3].Value;

                gjlb[1] = "尺寸的计算2";//写入控件名
                gjlb[2] = cc;
                gjlb[3] = Common.ExtractSpec(tjz);
                gjlb[4] = name;
                gjlb[5] = tjz;
                Common.arrL.Add(gjlb);
            }
        }


            #region 逐段计算线段长度
        /// <summary>
        /// 选择每一跨的步骤，存储起点。返回是否计算
        /// </summary>
        /// <returns></returns>
        public bool PickEachSpanSize()
        {
            // Clears the previous spans and records the start point, then up to 39 more points.
            // Odd steps ask for an upward endpoint and even steps for a rightward one: step 1 asks
            // for the 1st upward endpoint and step 2 for the 1st rightward one.
            if (!Apption.Connect1(true, true)) return false;
            try
            {
                double[] xy = Common.获取坐标("点选网梁起点，以便绘制各点线");
                p_list.Clear();
                p_list.Add(xy);
                for (int i = 1; i < 40; i++)
                {
                    double[] xy2 = Common.获取坐标(xy, i % 2 > 0 ? ("第" + (i + 1) / 2 + "个向上的端点") : ("第" + (i + 1) / 2 + "个向右的端点"));
                    // A null pick ends the collection and the method returns true, even if only
                    // the start point was taken. Only an exception with fewer than two points
                    // returns false.
                    if (xy2 == null)
                    {
                        break;
                    }
                    p_list.Add(xy2);
                    xy = xy2;
                }
            }
            catch
            {
                if (p_list.Count < 2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 拾取各点及标高，便于绘图. 需先确保至少有两个点在列表中
        /// </summary>
        public void PickPoint_Text()
        {
            // Elevations are also collected in a local float list, so that the min and max can be
            // found without reordering bg_list.
            List<float> bg_list2 = new List<float>();

            try
            {
                bg_list.Clear();
                for (int i = 0; i < 40; i++)
                {
                    double[] xy = Common.获取坐标("请点选标高点");
                    if (xy == null)
                    {
                        break;
                    }

                    string str = Common.拾取文字("请点选标高文本", 0);
                    // Text without any digit is treated as missing and asked for again. An empty
                    // answer ends the picking.
                    while (!Regex.IsMatch(str ?? "", @"\d"))
                    {
                        str = Common.PromptInputString("请输入标高", "");
                        if (string.IsNullOrEmpty(str)) break;
                    }
                    if (string.IsNullOrEmpty(str)) break;

                    bg_list2.Add(Common.TextToNum(str, 0));

                    // Assumes the picked point has at least three coordinates, because z is
                    // overwritten with the elevation.
                    xy[2] = bg_list2[bg_list2.Count - 1];//为了图元的统一性
                    bg_list.Add(xy);
                }
            }
            catch { }

            // If no elevation was entered, reading element 0 throws ArgumentOutOfRangeException,
            // which the calling button handler catches.
            bg_list2.Sort();
            bg_min = bg_list2[0];
            bg_max = bg_list2[bg_list2.Count - 1];
        }

        /// <summary>
        /// 得到点和标高，绘图
        /// </summary>
        public void DrawLine()
        {
            //点选绘图基点
            double[] xy0 = Common.获取坐标("绘图的参考左上角点");
            //确定图层
            Common.创建图层("线段长度", 4);//青色
            // Height of the end lines: elevations 1.2 and 3.5 give 2.3*1000 + 2000 = 4300.
            Common.创建图层("下台阶", 3);//绿色

            //竖向板肋长度
            float sxbjcd = (bg_max - bg_min) * 1000 + 2000f;

            //绘制端头线
            //确定x y到底是哪个
            double[] points = new double[4];

            //向上非向右
            int xy = 0;
            // The axis that changes less along the first (upward) segment, the axis of the
            // rightward runs, becomes the horizontal axis of the diagram.
            if (System.Math.Abs(p_list[1][0] - p_list[0][0]) > System.Math.Abs(p_list[1][1] - p_list[0][1]))
                xy = 1;

            // Each span point gets a vertical end line at its distance from the first point along
            // the horizontal axis. After each rightward run (even i), hsfx draws break marks
            // inside that run.
            for (int i = 0; i < p_list.Count; i++)
            {
                points[0] = xy0[0] + System.Math.Abs(p_list[i][xy] - p_list[0][xy]);
                points[1] = xy0[1];
                points[2] = points[0];
                points[3] = points[1] + sxbjcd;

                if (i > 0 && i % 2 == 0)
                {
                    hsfx(i, xy, sxbjcd, xy0);
                }
                Common.画多段线("端头线", points, 0.25f, 4);
            }


            //绘制台阶剖面线
            double[] line = new double[4];
            // Section-line height is 1500 plus the elevation above bg_min times 1000. For example,
            // 3.5 against a minimum of 1.2 gives 3800. The top of each section line is joined to
            // the previous one, forming the slope polyline.
            for (int i = 0; i < bg_list.Count; i++)
            {
                points[0] = xy0[0] + System.Math.Abs(bg_list[i][xy] - p_list[0][xy]);
                points[1] = xy0[1];
                points[2] = points[0];
                points[3] = points[1] + 1500 + (bg_list[i][2] - bg_min) * 1000;

                Common.画多段线("剖面线", points, 0.25f, 1);

                //每个坐标物理和高程因素绘制线段
                if (i == 0)
                {
                    line[0] = points[2];
                    line[1] = points[3];
                }
                else
                {
                    line[2] = points[2];
                    line[3] = points[3];
                    Common.画多段线("折线", line, 0.25f, 4);

                    line[0] = points[2];
                    line[1] = points[3];
                }
            }
        }


        /// <summary>
        /// 绘制横向折线，默认四段线
        /// </summary>
        /// <param name="i">各点坐标数值的第几个</param>
        /// <param name="xy">选择第xy保持不变</param>
        /// <param name="xtcd">向上连续的SX斜坡线段长度值</param>
        /// <param name="p0">点1宽高度持平点坐标</param>
        void hsfx(int i, int xy, float xtcd, double[] p0)
        {
            // Draws four vertical marks inside the run from point i-1 to point i, at 0.25, 0.333,
            // 0.667 and 0.75 of its length. Each spans from 1000 above the base to 400 below the
            // top of the end lines. A run 3000 long gets marks at 750, 999, 2001 and 2250. The
            // outer two are drawn in one style and the inner two in another.
            double[] points = new double[4];

            //选择折线的x位置
            double[] fx = new double[] { 0.25, 0.333, 0.667, 0.75 };

            double wz = Math.Abs(p_list[i][xy] - p_list[i - 1][xy]);
            for (int j = 0; j < 4; j++)
            {
                points[0] = p0[0] + Math.Abs(p_list[i - 1][xy] - p_list[0][xy]) + wz * fx[j];
                points[1] = p0[1] + 1000;

                points[2] = points[0];
                points[3] = p0[1] + xtcd - 400;
                if (j == 0 || j == 3)
                    Common.画多段线("下台阶", points, 0.25f, 3);
                else
                    Common.画多段线("折线", points, 0.25f, 2);
            }
        }
        #endregion

            #region 逐段标注
        /// <summary>
        /// 逐段标记
        /// </summary>
        /// <param name="bzzg">标注字高</param>
        public void DimensionLineSize(float bzzg)
        {
            Common.VoicePlayback("选择要标注的多段线");
            // Takes the user's selection of lines and lightweight polylines. An error on one
            // entity is shown in a message box and the loop moves on to the next.
            SelectionSet HoopingSSet = Common.mySelectionSets("LINE,LWPOLYLINE", "");

            for (int i = 0; i < HoopingSSet.Count; i++)
            {
                try
                {
                    if (HoopingSSet[i].ObjectName == "AcDbLine")
                    {
                        c_Line = HoopingSSet[i];

                        // A line gets one unrotated label at its midpoint, with z left at 0.
                        double[] p = new double[3];
                        p[0] = (c_Line.StartPoint[0] + c_Line.EndPoint[0]) / 2;
                        p[1] = (c_Line.StartPoint[1] + c_Line.EndPoint[1]) / 2;

                        c_Text = Document.AddText(Common.Round(c_Line.Length, 5) + "", p, bzzg);
                    }
                    else if (HoopingSSet[i].ObjectName == "AcDbPolyline")
                    {
                        c_PLine = HoopingSSet[i];
                        DimensionLineSize1(c_PLine, bzzg);
                    }
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message, "料表计算", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }


        void DimensionLineSize1(Entity c_PLine, float bzzg)
        {
            double[] p = new double[3];
            double[] jisuan = null;

            // Coordinates are flat x,y pairs. A closed polyline gets its first vertex appended, so
            // the closing segment is labelled too.
            if (c_PLine.Closed)
            {
                var expoints = c_PLine.Coordinates;
                jisuan = new double[expoints.Length + 2];
                expoints.CopyTo(jisuan, 0);
                jisuan[expoints.Length] = expoints[0];
                jisuan[expoints.Length + 1] = expoints[1];
            }
            else
                jisuan = c_PLine.Coordinates;

            double[] xs = new double[jisuan.Length / 2];
            double[] ys = new double[jisuan.Length / 2];

            for (int i = 0; i < jisuan.Length / 2; i++)
            {
                xs[i] = jisuan[i * 2];
                ys[i] = jisuan[i * 2 + 1];
            }
            Array.Sort(xs);
            Array.Sort(ys);

            double ZX_Point = (xs[0] + xs[xs.Length - 1]) / 2;
            double ZY_Point = (ys[0] + ys[ys.Length - 1]) / 2;

            
            //轮廓的逐段标注
            double dx = 0;
            double dy = 0;
            // One label per consecutive vertex pair. Three vertices (six values) give i = 0 and 2,
            // which is two segments, or three segments when the polyline is closed.
            for (int i = 0; i < jisuan.Length - 3; i += 2)
            {
                dx = Math.Abs(jisuan[i + 2] - jisuan[i]);
                dy = Math.Abs(jisuan[i + 3] - jisuan[i + 1]);
                double jcd = Math.Sqrt(dx * dx + dy * dy);

                string str = Common.Round(jcd, 5) + "";
                double botwz = str.Length * bzzg * 0.7;

                p[0] = (jisuan[i] + jisuan[i + 2]) / 2;
                p[1] = (jisuan[i + 1] + jisuan[i + 3]) / 2;

                double[] p1 = new double[] { jisuan[i], jisuan[i + 1], 0 };
                double[] p2 = new double[] { jisuan[i + 2], jisuan[i + 3], 0 };

                double hudu = Utility.AngleFromXAxis(p1, p2);

                int num = str.Length;

                p[0] = (p1[0] + p2[0]) / 2;
                p[1] = (p1[1] + p2[1]) / 2;
                // Moves the midpoint by amounts scaled from the text height: 0.25 of it, and 0.3
                // of it per digit. A "1500" label at height 200 gets 50 and 240. The text is then
                // rotated about that point to the segment's angle.
                p = Common.CalTranslatedPoint(p, hudu, bzzg * 0.25, num * bzzg * 0.3);

                c_Text = Document.AddText(str, p, bzzg);
                c_Text.Rotate(p, hudu);
            }
        }
        #endregion
        #endregion


        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when disposing is true and the container
            // exists, then lets the base Form dispose itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the buttons, and a group box holding the schedule inputs, with their default
        /// values. The two cover boxes get the control names textBox_gjlcbhc and textBox_gjsxbhc,
        /// which differ from their field names, so code that looks controls up by name sees those
        /// names.
        /// </summary>
        private void InitializeComponent()
        {
            this.尺寸与标高 = new System.Windows.Forms.Button();
            this.标注钢筋尺寸 = new System.Windows.Forms.Button();
            this.拾取主筋数据 = new System.Windows.Forms.Button();
            this.拾取箍筋数据 = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.textBox_lgpj = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox_wmbh = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.StirrupSideCoverBox = new System.Windows.Forms.TextBox();
            this.StirrupTopCoverBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.Label5 = new System.Windows.Forms.Label();
            this.comboBox_lgsl = new System.Windows.Forms.ComboBox();
            this.textBox_wmpd = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.textBox_fjguj = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.comboBox_jmgd = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.comboBox_gjxz = new System.Windows.Forms.ComboBox();
            this.量取尺寸 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // 尺寸与标高
            // 
            this.尺寸与标高.BackColor = System.Drawing.Color.WhiteSmoke;
            this.尺寸与标高.Location = new System.Drawing.Point(55, 9);
            this.尺寸与标高.Name = "尺寸与标高";
            this.尺寸与标高.Size = new System.Drawing.Size(124, 28);
            this.尺寸与标高.TabIndex = 0;
            this.尺寸与标高.Text = "计算钢筋米长";
            this.尺寸与标高.UseVisualStyleBackColor = false;
            this.尺寸与标高.Click += new System.EventHandler(this.尺寸与标高_Click);
            // 
            // 标注钢筋尺寸
            // 
            this.标注钢筋尺寸.BackColor = System.Drawing.Color.WhiteSmoke;
            this.标注钢筋尺寸.Location = new System.Drawing.Point(55, 40);
            this.标注钢筋尺寸.Name = "标注钢筋尺寸";
            this.标注钢筋尺寸.Size = new System.Drawing.Size(124, 28);
            this.标注钢筋尺寸.TabIndex = 3;
            this.标注钢筋尺寸.Text = "连线长度标注";
            this.标注钢筋尺寸.UseVisualStyleBackColor = false;
            this.标注钢筋尺寸.Click += new System.EventHandler(this.标注钢筋尺寸_Click);
            // 
            // 拾取主筋数据
            // 
            this.拾取主筋数据.BackColor = System.Drawing.Color.WhiteSmoke;
            this.拾取主筋数据.Location = new System.Drawing.Point(55, 71);
            this.拾取主筋数据.Name = "拾取主筋数据";
            this.拾取主筋数据.Size = new System.Drawing.Size(124, 28);
            this.拾取主筋数据.TabIndex = 4;
            this.拾取主筋数据.Text = "主筋加工详图";
            this.拾取主筋数据.UseVisualStyleBackColor = false;
            this.拾取主筋数据.Click += new System.EventHandler(this.拾取主筋数据_Click);
            // 
            // 拾取箍筋数据
            // 
            this.拾取箍筋数据.BackColor = System.Drawing.Color.WhiteSmoke;
            this.拾取箍筋数据.Location = new System.Drawing.Point(55, 102);
            this.拾取箍筋数据.Name = "拾取箍筋数据";
            this.拾取箍筋数据.Size = new System.Drawing.Size(124, 28);
            this.拾取箍筋数据.TabIndex = 5;
            this.拾取箍筋数据.Text = "拾取箍筋数据";
            this.拾取箍筋数据.UseVisualStyleBackColor = false;
            this.拾取箍筋数据.Click += new System.EventHandler(this.拾取箍筋数据_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(22, 104);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(53, 12);
            this.label9.TabIndex = 50;
            this.label9.Text = "梁筋间距";
            // 
            // textBox_lgpj
            // 
            this.textBox_lgpj.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_lgpj.ForeColor = System.Drawing.Color.Blue;
            this.textBox_lgpj.Location = new System.Drawing.Point(81, 99);
            this.textBox_lgpj.Name = "textBox_lgpj";
            this.textBox_lgpj.Size = new System.Drawing.Size(75, 23);
            this.textBox_lgpj.TabIndex = 49;
            this.textBox_lgpj.Text = "25";
            this.textBox_lgpj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(22, 131);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(41, 12);
            this.label8.TabIndex = 48;
            this.label8.Text = "外边宽";
            // 
            // textBox_wmbh
            // 
            this.textBox_wmbh.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_wmbh.ForeColor = System.Drawing.Color.Blue;
            this.textBox_wmbh.Location = new System.Drawing.Point(81, 126);
            this.textBox_wmbh.Name = "textBox_wmbh";
            this.textBox_wmbh.Size = new System.Drawing.Size(75, 23);
            this.textBox_wmbh.TabIndex = 47;
            this.textBox_wmbh.Text = "250";
            this.textBox_wmbh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(22, 233);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 24);
            this.label7.TabIndex = 46;
            this.label7.Text = "梁高保护层";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StirrupSideCoverBox
            // 
            this.StirrupSideCoverBox.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.StirrupSideCoverBox.ForeColor = System.Drawing.Color.Blue;
            this.StirrupSideCoverBox.Location = new System.Drawing.Point(81, 234);
            this.StirrupSideCoverBox.Name = "textBox_gjlcbhc";
            this.StirrupSideCoverBox.Size = new System.Drawing.Size(75, 23);
            this.StirrupSideCoverBox.TabIndex = 45;
            this.StirrupSideCoverBox.Text = "20";
            this.StirrupSideCoverBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // StirrupTopCoverBox
            // 
            this.StirrupTopCoverBox.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.StirrupTopCoverBox.ForeColor = System.Drawing.Color.Blue;
            this.StirrupTopCoverBox.Location = new System.Drawing.Point(81, 207);
            this.StirrupTopCoverBox.Name = "textBox_gjsxbhc";
            this.StirrupTopCoverBox.Size = new System.Drawing.Size(75, 23);
            this.StirrupTopCoverBox.TabIndex = 44;
            this.StirrupTopCoverBox.Text = "20";
            this.StirrupTopCoverBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(22, 207);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 24);
            this.label6.TabIndex = 43;
            this.label6.Text = "梁宽保护层";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Label5
            // 
            this.Label5.AutoSize = true;
            this.Label5.Location = new System.Drawing.Point(22, 78);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(53, 12);
            this.Label5.TabIndex = 42;
            this.Label5.Text = "实配数量";
            // 
            // comboBox_lgsl
            // 
            this.comboBox_lgsl.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBox_lgsl.ForeColor = System.Drawing.Color.Blue;
            this.comboBox_lgsl.FormattingEnabled = true;
            this.comboBox_lgsl.Items.AddRange(new object[] {
            "默认",
            "2排",
            "3排",
            "4排",
            "5排"});
            this.comboBox_lgsl.Location = new System.Drawing.Point(81, 73);
            this.comboBox_lgsl.Name = "comboBox_lgsl";
            this.comboBox_lgsl.Size = new System.Drawing.Size(75, 22);
            this.comboBox_lgsl.TabIndex = 41;
            this.comboBox_lgsl.Text = "默认";
            // 
            // textBox_wmpd
            // 
            this.textBox_wmpd.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_wmpd.ForeColor = System.Drawing.Color.Blue;
            this.textBox_wmpd.Location = new System.Drawing.Point(81, 180);
            this.textBox_wmpd.Name = "textBox_wmpd";
            this.textBox_wmpd.Size = new System.Drawing.Size(75, 23);
            this.textBox_wmpd.TabIndex = 40;
            this.textBox_wmpd.Text = "-25";
            this.textBox_wmpd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // Label4
            // 
            this.Label4.AutoSize = true;
            this.Label4.Location = new System.Drawing.Point(22, 185);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(53, 12);
            this.Label4.TabIndex = 39;
            this.Label4.Text = "图片偏移";
            // 
            // textBox_fjguj
            // 
            this.textBox_fjguj.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_fjguj.ForeColor = System.Drawing.Color.Blue;
            this.textBox_fjguj.Location = new System.Drawing.Point(81, 153);
            this.textBox_fjguj.Name = "textBox_fjguj";
            this.textBox_fjguj.Size = new System.Drawing.Size(75, 23);
            this.textBox_fjguj.TabIndex = 38;
            this.textBox_fjguj.Text = "23";
            this.textBox_fjguj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(22, 158);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(53, 12);
            this.label10.TabIndex = 37;
            this.label10.Text = "附加根数";
            // 
            // comboBox_jmgd
            // 
            this.comboBox_jmgd.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBox_jmgd.ForeColor = System.Drawing.Color.Blue;
            this.comboBox_jmgd.FormattingEnabled = true;
            this.comboBox_jmgd.Items.AddRange(new object[] {
            "不计算",
            "墙框",
            "500"});
            this.comboBox_jmgd.Location = new System.Drawing.Point(81, 47);
            this.comboBox_jmgd.Name = "comboBox_jmgd";
            this.comboBox_jmgd.Size = new System.Drawing.Size(75, 22);
            this.comboBox_jmgd.TabIndex = 36;
            this.comboBox_jmgd.Text = "不计算";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(22, 52);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 35;
            this.label11.Text = "加密高度";
            // 
            // comboBox_gjxz
            // 
            this.comboBox_gjxz.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBox_gjxz.ForeColor = System.Drawing.Color.Blue;
            this.comboBox_gjxz.FormattingEnabled = true;
            this.comboBox_gjxz.Items.AddRange(new object[] {
            "标准构件",
            "连墙柱"});
            this.comboBox_gjxz.Location = new System.Drawing.Point(81, 21);
            this.comboBox_gjxz.Name = "comboBox_gjxz";
            this.comboBox_gjxz.Size = new System.Drawing.Size(75, 22);
            this.comboBox_gjxz.TabIndex = 34;
            this.comboBox_gjxz.Text = "标准构件";
            // 
            // 量取尺寸
            // 
            this.量取尺寸.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.量取尺寸.ForeColor = System.Drawing.Color.Blue;
            this.量取尺寸.Location = new System.Drawing.Point(38, 265);
            this.量取尺寸.Name = "量取尺寸";
            this.量取尺寸.Size = new System.Drawing.Size(110, 28);
            this.量取尺寸.TabIndex = 33;
            this.量取尺寸.Text = "量取尺寸计算";
            this.量取尺寸.UseVisualStyleBackColor = false;
            this.量取尺寸.Click += new System.EventHandler(this.量取尺寸_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(22, 26);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(53, 12);
            this.label12.TabIndex = 32;
            this.label12.Text = "构件类型";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.textBox_lgpj);
            this.groupBox2.Controls.Add(this.量取尺寸);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.comboBox_gjxz);
            this.groupBox2.Controls.Add(this.textBox_wmbh);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.comboBox_jmgd);
            this.groupBox2.Controls.Add(this.StirrupSideCoverBox);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.StirrupTopCoverBox);
            this.groupBox2.Controls.Add(this.textBox_fjguj);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.Label4);
            this.groupBox2.Controls.Add(this.Label5);
            this.groupBox2.Controls.Add(this.textBox_wmpd);
            this.groupBox2.Controls.Add(this.comboBox_lgsl);
            this.groupBox2.Location = new System.Drawing.Point(21, 138);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(179, 309);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "计算钢筋料表";
            // 
            // HoopingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(225, 461);
            this.Controls.Add(this.尺寸与标高);
            this.Controls.Add(this.标注钢筋尺寸);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.拾取主筋数据);
            this.Controls.Add(this.拾取箍筋数据);
            this.Name = "HoopingForm";
            this.Text = "计算钢筋米长";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HoopingForm_FormClosing);
            this.Load += new System.EventHandler(this.HoopingForm_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
