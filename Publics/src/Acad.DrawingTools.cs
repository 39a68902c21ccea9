/*
 * Interactive drawing commands on the Acad class let the user select entities or pick points, read
 * their geometry or text, and then write labels, lines, layers or colors back into the drawing.
 * Several commands copy the selected data into a DataTable, sort it through DefaultView.ToTable,
 * and walk the sorted rows, often comparing each row with its neighbour. The instance fields
 * c_Arc, c_Text, c_Line and c_PLine are used as shared scratch slots, so each command overwrites
 * whatever an earlier one left there. Lengths are passed to the inherited ceiling helper with a
 * step of 5 or 10. BiaoZhuChiCun writes the rotated length label that PickTool uses for straight
 * spans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ToCAD;
using System.Data;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Publics
{
    public partial class Acad : Methods
    {
        #region 选取弧线，并选取加好10 数量
        /// <summary>
        /// 选取弧线，并选取加好10 数量.
        /// </summary>
        /// <param name="zdkj">字典块间距.</param>
        /// <param name="ydkj">移动块间距.</param>
        /// <param name="color">颜色.</param>
        /// <param name="bzzg">字符长.</param>
        /// <param name="bhq">编号前.</param>
        /// <param name="bhh">编号h.</param>
        /// <returns>返回块数形成的集合.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> PickArcLength(int zdkj, int ydkj, int color, int bzzg, string bhq, int bhh)
        {
            // Holds the ArcLenth value of each selected arc in the order the labels are written,
            // so entry i matches the label numbered bhh + i. An empty selection returns an empty
            // list.
            List<int> numblk = new List<int>();
            BoFang("PickArcLength");
            // 选择弧线
            SelectionSet c_Arcs = mySelectionSets("弧段", "");

            // 序数
            int i;

            // 统计数量
            int count = c_Arcs.Count;

            // 如果捡取的数量大于0 才进行设备条目编号
            if (count > 0)
            {
                BoFang("ShouJuDeng                    ");

                // 赋值给弧线对象
                this.c_Arc = c_Arcs[0];

                AddLayer("水箭袋", 5);

                // 弧线的起点
                double[] arc_start = this.c_Arc.StartPoint;

                // 弧线的终点
                double[] arc_end = this.c_Arc.EndPoint;

                // 弧线起终点连线和x轴之间的夹角
                double arc_ang = ToCAD.Utility.AngleFromXAxis(arc_start, arc_end);

                // hwdp is a folded copy of the chord angle of the first arc and is used only to
                // choose the sort direction. arc_ang itself stays unfolded until the quadrant
                // check below.
                double hwdp = arc_ang;

                // 将角度折算到 0 ～90° 之间
                if (hwdp > Math.PI) hwdp -= Math.PI;

                if (hwdp > Math.PI / 2) hwdp -= Math.PI / 2;

                // Sets the sort direction for the start-X column, with ascending as the default.
                string px = "Asc";

                if (hwdp > Math.PI / 2)
                {
                    px = "Desc";
                }

                // 对于第二、三象限的情况
                if (arc_ang > Math.PI / 2 && arc_ang < Math.PI * 1.5)
                {
                    // Angles strictly between 90° and 270° are turned by 180°, so a chord at 200°
                    // gives text at 20° and labels read left to right. This angle comes from the
                    // first arc and is reused for every label.
                    arc_ang -= Math.PI;
                }

                // 初始化表格对象
                DataTable myNewDataTable = new DataTable();

                // 向表格对象增加列
                myNewDataTable.Columns.Add("ArcStrtX", typeof(double));
                // Column order matters because the labeling loop reads these columns by index 0 to
                // 7. Inserting or reordering a column shifts every value that loop reads.
                myNewDataTable.Columns.Add("ArcStrtY", typeof(double));
                myNewDataTable.Columns.Add("ArcEndX", typeof(double));
                myNewDataTable.Columns.Add("ArcEndY", typeof(double));
                myNewDataTable.Columns.Add("ArcLenth", typeof(int));
                myNewDataTable.Columns.Add("R", typeof(double));
                myNewDataTable.Columns.Add("CenterX", typeof(double));
                myNewDataTable.Columns.Add("CenterY", typeof(double));

                // 遍历统计数量
                for (i = 0; i < count; i++)
                {
                    // 赋值给弧线对象
                    this.c_Arc = c_Arcs[i];

                    // 创建一个行对象，并把作为这一行
                    DataRow myLineData = myNewDataTable.NewRow();

                    myLineData["ArcStrtX"] = this.c_Arc.StartPoint[0];
                    myLineData["ArcStrtY"] = this.c_Arc.StartPoint[1];
                    myLineData["ArcEndX"] = this.c_Arc.EndPoint[0];
                    myLineData["ArcEndY"] = this.c_Arc.EndPoint[1];
                    // The usable length is the arc length minus both spacings, handed to ceiling
                    // with a step of 10. For an arc of 523.4 with zdkj 10 and ydkj 5, the value
                    // 508.4 is passed in. The int column stores whatever ceiling returns.
                    myLineData["ArcLenth"] = this.ceiling(this.c_Arc.ArcLength - zdkj - ydkj, 10);
                    myLineData["R"] = this.c_Arc.Radius;
                    myLineData["CenterX"] = this.c_Arc.Center[0];
                    myLineData["CenterY"] = this.c_Arc.Center[1];

                    // 增加这一行
                    myNewDataTable.Rows.Add(myLineData);

                    // Each selected arc receives the given color as it is read.
                    this.c_Arc.Color = color;
                }

                // 进行综合排序
                myNewDataTable.DefaultView.Sort = "ArcStrtX " + px + ", ArcStrtY Asc";

                // 排序后的表格
                DataTable newTable = myNewDataTable.DefaultView.ToTable();

                // 定义一个坐标
                double[] pointCenter = new double[3];

                // 插入文本
                for (i = 0; i < newTable.Rows.Count; i++)
                {
                    // Computes the midpoint of the chord between the arc's start and end, read
                    // from columns 0 to 3 of the sorted copy.
                    pointCenter[0] = (Convert.ToDouble(newTable.Rows[i][0]) + Convert.ToDouble(newTable.Rows[i][2])) / 2;
                    pointCenter[1] = (Convert.ToDouble(newTable.Rows[i][1]) + Convert.ToDouble(newTable.Rows[i][3])) / 2;

                    // 获得半径
                    double cr = Convert.ToDouble(newTable.Rows[i][5]);

                    // 声明一个圆心点
                    double[] centerPt = { Convert.ToDouble(newTable.Rows[i][6]), Convert.ToDouble(newTable.Rows[i][7]), 0 };

                    // 中点自圆心的弧度
                    double inangle = ToCAD.Utility.AngleFromXAxis(pointCenter, centerPt);

                    // 由圆心出发偏移后的坐标
                    double[] outpoint = { centerPt[0] - (Math.Cos(inangle) * cr), centerPt[1] - (Math.Sin(inangle) * cr), 0 };

                    string xuhao = "";

                    // The label goes at outpoint: one radius from the center toward the chord
                    // midpoint, which lands on the arc's midpoint when the arc is less than a half
                    // circle. The parentheses make bhh + i a numeric sum before concatenation, so
                    // with bhh 3 the second sorted arc is numbered 4. The length column follows
                    // the prefix text.
                    DimensionText(xuhao, bhq + (bhh + i) + "号块：由" + newTable.Rows[i][4].ToString(), outpoint, bzzg, arc_ang);

                    // 输出对应块数
                    numblk.Add(int.Parse(newTable.Rows[i][4].ToString()));
                }
            }

            return numblk;
        }
        #endregion
        #region 统计字符

        /// <summary>
        /// 统计字符 .
        /// </summary>
        /// <returns>返回表格对象.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable QuantityStatistics()
        {
            // The table is returned with these six columns even when nothing is selected or the
            // selection is null. In that case the caller gets an empty table.
            DataTable newTable = new DataTable();

            //规格
            newTable.Columns.Add("OBJ", typeof(string));
            //X坐标
            newTable.Columns.Add("X", typeof(double));
            //Y坐标
            newTable.Columns.Add("Y", typeof(double));
            //顺序编号
            newTable.Columns.Add("ID", typeof(string));
            //带有序号
            newTable.Columns.Add("CalOBJ", typeof(int));
            //单个数量
            newTable.Columns.Add("Num", typeof(int));

            // 统计字符串
            string cscb = "";
            BoFang("QuantityStatistics");
            // 选择字符标注
            SelectionSet seltextall = mySelectionSets("文字", "");

            if (seltextall != null)
            {
                // 统计标注数量
                int countall = seltextall.Count;

                // The filter string is requested only when text was selected. Left empty, it lets
                // every text pass the test below.
                if (countall > 0)
                {
                    // 输入初始字符串
                    cscb = PromptInputString("请输入统计标注字符串", "");
                }

                // 计数器
                int i;

                for (i = 0; i < countall; i++)
                {
                    // 赋值给文字对象
                    this.c_Text = seltextall[i];

                    // 获得文本字符串
                    string StrTxt = this.c_Text.TextString.Trim();

                    // 按空格拆分
                    string[] strSplit = StrTxt.Split(' ');

                    // Only the first space-separated token of the trimmed text is tested and
                    // stored, so a text like WL12 3m is counted as WL12.
                    if (strSplit[0].Contains(cscb) || cscb == "")
                    {
                        // 创建一个行对象，并把作为这一行
                        DataRow myLineData = newTable.NewRow();

                        // 保存原始字典
                        myLineData["OBJ"] = strSplit[0].Trim();

                        // 对象的坐标
                        double[] pointOBJ = this.c_Text.InsertionPoint;
                        myLineData["X"] = pointOBJ[0];
                        myLineData["Y"] = pointOBJ[1];

                        // 获得指定标号
                        string pat = @"([\u4e00-\u9fa5|\w+]*[^\d])+(\d*)";

                        // For a token such as WL12, the first group yields WL and the second 12.
                        // The CJK range in the pattern lets Chinese characters count as part of
                        // the prefix.
                        Match ma = Regex.Match(strSplit[0], pat);

                        myLineData["ID"] = ma.Groups[1].Value;

                        if (string.IsNullOrEmpty(ma.Groups[2].Value))
                        {
                            // A token with no trailing digits gets CalOBJ 0. Otherwise the digit
                            // string is converted to the int column when stored.
                            myLineData["CalOBJ"] = 0;
                        }
                        else
                        {
                            myLineData["CalOBJ"] = ma.Groups[2].Value;
                        }

                        // Each row starts as a count of one, and the merge below folds duplicate
                        // rows into it.
                        myLineData["Num"] = 1;

                        // 保存到新的一行
                        newTable.Rows.Add(myLineData);
                    }
                }

                newTable.DefaultView.Sort = "OBJ Asc,CalOBJ Asc";

                // 排序后的表格
                DataTable sortTable = newTable.DefaultView.ToTable();

                // 序号
                int ID = 0;

                // 遍历排序后的数据，合并相同规格
                for (i = sortTable.Rows.Count - 1; i > 0; i--)
                {
                    // 当规格相同的时候
                    if (string.Equals(sortTable.Rows[i]["OBJ"].ToString(), sortTable.Rows[i - 1]["OBJ"].ToString()))
                    {
                        // Walking from the bottom lets rows be removed without shifting unvisited
                        // indices. With three A1 rows, the last passes Num 2 to the middle row and
                        // is removed, and the middle row then passes 3 to the first.
                        ID = (int)sortTable.Rows[i]["Num"];

                        sortTable.Rows[i - 1]["Num"] = ID + 1;

                        sortTable.Rows.RemoveAt(i);
                    }
                }

                // Re-sorting by OBJ and copying gives the final table of distinct first tokens and
                // their counts. ID holds the prefix and CalOBJ the trailing number.
                sortTable.DefaultView.Sort = "OBJ Asc";

                newTable = sortTable.DefaultView.ToTable();
            }

            return newTable;
        }

        #endregion
        #region 批量删除重叠文字 for 字典类

        /// <summary>
        /// 批量删除重叠文字 for 字典类.
        /// </summary>
        /// <returns>返回删除条数.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ShanChuChongDieWenZi()
        {
            // 删除条数
            int area = 0;

            // 将信息批量打入表格
            DataTable newTable = new DataTable();

            // X and Y are int columns, so the double insertion coordinates are converted to whole
            // numbers when stored. The overlap test below works on those integers.
            newTable.Columns.Add("OBJ", typeof(string));
            newTable.Columns.Add("X", typeof(int));
            newTable.Columns.Add("Y", typeof(int));
            newTable.Columns.Add("ID", typeof(int));

            // 选择标注
            SelectionSet selText = mySelectionSets("文字", "");

            int count = selText.Count;

            // 循环赋值
            for (int i = 0; i < count; i++)
            {
                // 赋值给文字对象
                this.c_Text = selText[i];

                // 创建一个行对象，并把作为这一行
                DataRow myLineData = newTable.NewRow();
                myLineData["OBJ"] = this.c_Text.TextString.Trim();

                // 对象的坐标
                double[] ptDim = this.c_Text.InsertionPoint;
                myLineData["X"] = ptDim[0];
                myLineData["Y"] = ptDim[1];
                // ID keeps the selection index so that, after sorting, the duplicate can still be
                // found and deleted through selText.
                myLineData["ID"] = i;

                // 保存到新的一行
                newTable.Rows.Add(myLineData);
            }

            // The half-size of the search square comes from the last text read in the loop. The
            // cast binds before the division, so a height of 7.5 gives 7 / 2 = 3.
            int size = (int)this.c_Text.Height / 2;

            // 进行综合排序
            newTable.DefaultView.Sort = "OBJ Asc," + "ID" + " Asc";

            // 排序后的表格
            DataTable sortTable = newTable.DefaultView.ToTable();

            // 遍历排序后的数据
            for (int i = sortTable.Rows.Count - 1; i > 0; i--)
            {
                // 如果规格相同
                if (string.Equals(sortTable.Rows[i]["OBJ"].ToString(), sortTable.Rows[i - 1]["OBJ"].ToString()))
                {
                    // 当规格相同的时候，获得划定区域
                    Rectangle frame = new Rectangle(
                        (int)sortTable.Rows[i]["X"] - size,
                        (int)sortTable.Rows[i]["Y"] - size,
                        size * 2,
                        size * 2);

                    // 当重叠区域内有包含点的时候，判断为重复 删除后面一个
                    if (frame.Contains((int)sortTable.Rows[i - 1]["X"], (int)sortTable.Rows[i - 1]["Y"]))
                    {
                        // 根据ID删除重叠对象
                        selText[(int)sortTable.Rows[i]["ID"]].Delete();

                        // 完成一次删除
                        area = area + 1;
                    }
                }
            }

            // Counts texts whose identical neighbour in the sorted table lies inside the square of
            // side 2 × size starting at the text's point minus size. With size 3 and a text at
            // (100, 200), integer points from 97 to 102 on both axes are inside, so an identical
            // text at (101, 199) makes the later-selected one be deleted.
            return area;
        }
        #endregion

        #region 图层拆分

        /// <summary>
        /// 图层拆分.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LayerSplit()
        {
            // The loop repeats until a pick yields a non-empty layer name. Any exception during
            // the pick is swallowed, so the prompt simply appears again.
            string layername = "";

            do
            {
                // 选择一个对象获得其图层，直到选取成功
                try
                {
                    this.c_Text = ToCAD.Utility.GetEntity("请先点击图层为 【材料表】 中的任意一个字符 在 *【交叉展开】* 中的任意一个字符");
                    layername = this.c_Text.Layer.ToString();
                }
                catch
                {
                    // 选取失败时继续
                }
            }
            while (layername == string.Empty);

            BoFang("LayerSplit");

            // 选择所有的同等图层
            SelectionSet c_TextLayers = mySelectionSets("Layer", layername);

            if (c_TextLayers != null)
            {
                AddLayer("标题", 2);
                AddLayer("交叉系统图", 3);

                // 声明循环数
                for (int i = 0; i < c_TextLayers.Count; i++)
                {
                    // Rotation is in radians, and only text between 1.5 and 1.571, a band around
                    // π/2 ≈ 1.5708, counts as vertical and moves to 交叉系统图. Everything else goes to
                    // 标题, including text at 270°, which is about 4.712.
                    this.c_Text = c_TextLayers[i];

                    // 如果文字不是竖向的
                    if (this.c_Text.Rotation < 1.5 || this.c_Text.Rotation > 1.571)
                    {
                        this.c_Text.Layer = "标题";
                    }
                    else
                    {
                        this.c_Text.Layer = "交叉系统图";
                    }
                }
            }
        }
        #endregion
        #region 绘制零至左步进
        /// <summary>
        /// 绘制零至左步进.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LingZhiZuoBuJin()
        {
            // pt1 holds three x,y pairs for a three-vertex polyline: a start point, a point on the
            // picked coordinate, and an end point.
            double[] c_Point = new double[3];
            double[] c_Point1 = new double[3];
            double[] pt1 = new double[6];

            // 波段名称 缺省L1 PL
            string[] boduan = { "L1", "PL" };

            // 离字符串的距离
            int jlzfc;
            jlzfc = this.PromptInputNumber("请输入离字符串的距离（缺省为35mm）", 35);
            // Distances under 10 fall back to the default of 35.
            if (jlzfc < 10)
            {
                jlzfc = 35;
            }

            int i;
            // Runs up to 99 rounds, each drawing lines for both labels. Any exception inside a
            // round ends the whole command.
            for (i = 1; i < 100; i++)
            {
                try
                {
                    int j;

                    for (j = 0; j < 2; j++)
                    {
                        // 拾取电缆的起始点
                        c_Point = this.ClickSelectPoint("请选择【" + boduan[j] + "】表达式的起点");

                        // 拾取终点
                        c_Point1 = this.ClickSelectPoint(c_Point, string.Empty);

                        // 通过拾取起点终点获得X,Y方向移动的距离
                        double xlength = Math.Abs(c_Point1[0] - c_Point[0]);
                        double ylength = Math.Abs(c_Point1[1] - c_Point[1]);

                        // The longer of the two spans decides orientation. A wider-than-tall pick
                        // sets fangxiang to 1, and vertical lines are spread along X. Otherwise
                        // horizontal lines are stacked along Y.
                        double chang = 0; // 直零线的长度
                        int fangxiang = 0; // 水平还是垂直方向的长度

                        // 如果是横向.
                        if (xlength > ylength)
                        {
                            chang = xlength;
                            fangxiang = 1;
                        }
                        else
                        {
                            chang = ylength;
                        }

                        // 提示用户选取对应表达式
                        string lujing = this.PickText("请选择连接表达式在【" + boduan[j] + "】的软件上", GlobalSetup.sqhwzys);

                        // 如果输入为空
                        if (lujing == string.Empty)
                        {
                            // 手工输入字符串
                            lujing = this.PromptInputString("请输入字符串", "L14 3*LIIOA1 (2纤4色15色)+LYYOA1 (2纤4色12色) 03 2*FTTH 3*LIIPA1 (2纤4色12色)+LYYPA1 (2纤4色15色)");
                        }
                        else
                        {
                            // 替换各级符号
                            lujing = this.thgjfh(lujing, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                        }

                        // zhishu comes from gjzj and count from Lmj1pgs, both applied to the
                        // expression. zhishu serves both as the line width and as the space one
                        // line takes up.
                        float zhishu = gjzj(lujing);
                        int count = Lmj1pgs(lujing);
                        // The spacing spreads count lines over the span minus the margin jlzfc at
                        // each end and one line width. A span of 400 with jlzfc 35, zhishu 10 and
                        // count 5 gives (400 − 70 − 10) / 4 = 80, so the lines sit 40, 120, 200,
                        // 280 and 360 from the start point.
                        double jiange = (chang - (jlzfc * 2) - zhishu) / (count - 1);
                        int k;

                        // 绘制线缆
                        for (k = 0; k < count; k++)
                        {
                            // 两个坐标
                            if (fangxiang == 0)
                            {
                                // Each line runs 500 units to both sides of the start point's
                                // coordinate, across the picked span.
                                pt1[0] = c_Point[0] - 500;
                                pt1[1] = c_Point[1] + jlzfc + (zhishu / 2) + (jiange * k);
                                pt1[2] = c_Point[0];
                                pt1[3] = pt1[1];
                                pt1[4] = c_Point[0] + 500;
                                pt1[5] = pt1[1];
                            }
                            else
                            {
                                pt1[0] = c_Point[0] + jlzfc + (zhishu / 2) + (jiange * k);
                                pt1[1] = c_Point[1] - 500;
                                pt1[2] = pt1[0];
                                pt1[3] = c_Point[1];
                                pt1[4] = pt1[0];
                                pt1[5] = c_Point[1] + 500;
                            }

                            // The fourth argument is j + 5, so lines for the first label get 5 and
                            // those for the second get 6.
                            this.DrawPolyLine(string.Empty, pt1, zhishu, j + 5, -1);
                        }
                    }
                }
                catch
                {
                    break;
                }
            }
        }
        #endregion

        #region 标注离支点的位置
        /// <summary>
        /// Writes txt as a label beside the segment from ptSt to ptEd. The label starts at the
        /// segment midpoint, is shifted by CalTranslatedPoint by a quarter of the text height and
        /// by 0.3 of the height per character, then is added and rotated about that point to the
        /// segment's angle. With height 5 and the text 120, the two shifts are 1.25 and 4.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BiaoZhuChiCun(string txt, double[] ptSt, double[] ptEd, double bzzg)
        {
            // 声明标注文字的中心点
            double[] ptCen = new double[3];

            // 声明一个弧度值
            double ang = ToCAD.Utility.AngleFromXAxis(ptSt, ptEd);

            // 字符串的长度
            int strSize = txt.ToString().Length;

            // 计算出文字的位置
            ptCen[0] = (ptSt[0] + ptEd[0]) / 2;
            ptCen[1] = (ptSt[1] + ptEd[1]) / 2;

            // 根据文字的长度计算标注字符串的起点坐标位置
            ptCen = this.CalTranslatedPoint(ptCen, ang, (bzzg * 0.25d), (strSize * bzzg * 0.3d));
            // 插入一个文字
            this.c_Text = ToCAD.Document.AddText(txt, ptCen, bzzg);

            // 旋转文字
            this.c_Text.Rotate(ptCen, ang);
        }
        #endregion

        #region 各种捡取

        /// <summary>
        /// 各种捡取.
        /// </summary>
        /// <param name="hxxk">线宽.</param>
        /// <param name="bzzg">字母高.</param>
        /// <returns>返回捡取的列表.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> PickTool(double hxxk, double bzzg)
        {
            // Holds one string per measured or read item. If an exception occurs, the outer
            // handler shows its message and the items gathered so far are still returned.
            List<string> cc = new List<string>();
            try
            {
                double[] c_Point = new double[3];
                double[] c_Point1 = new double[3];
                double[] c_Point2 = new double[3];

                // 声明一个选择
                int pick = 1;

                // Menu entries are shown numbered from 0, and the +1 below maps them onto pick
                // values 1 to 6.
                string[] menu = { "字符串(#001)", "点选两个点", "画多线段长度", "捡取直线、多段线、圆弧长度", "捡取文字", "捡取多段线面积" };

                try
                {
                    // A non-integer or cancelled entry keeps the default, the first menu item.
                    pick = ToCAD.Utility.GetInteger("请选择选择命令:" + "\r\n" + "0:" + menu[0] + "\r\n" + "1:" + menu[1] + "\r\n" + "2:" + menu[2] + "\r\n" + "3:" + menu[3] + "\r\n" + "4:" + menu[4] + "\r\n" + "5:" + menu[5]) + 1;
                }
                catch
                {
                    // 输入无效时使用缺省选择
                }

                // 生成图层
                AddLayer("测量", 3);

                // Option 1 returns the trimmed string of every selected text entity.
                if (pick == 1)
                {
                    SelectionSet selText = mySelectionSets("文本", "");

                    if (selText.Count > 0)
                    {
                        BoFang("PickTool");
                    }

                    for (int i = 0; i < selText.Count; i++)
                    {
                        this.c_Text = selText[i];

                        // 返回字符串
                        cc.Add(this.c_Text.TextString.Trim());
                    }
                }
                else if (pick == 2)
                {
                    // 最多捡取100次
                    for (int i = 0; i < 100; i++)
                    {
                        // Option 2 repeats two-point measurements up to 100 times. The first
                        // exception from a point prompt ends only this loop, not the command.
                        try
                        {
                            // 输入一个点
                            c_Point = ToCAD.Utility.GetPoint("请输入起点");

                            // 输出第二个点
                            c_Point1 = ToCAD.Utility.GetPoint(c_Point, "");

                            // 计算X、Y方向的距离
                            double xlen = Math.Abs(c_Point[0] - c_Point1[0]);
                            double ylen = Math.Abs(c_Point[1] - c_Point1[1]);

                            // Computes the straight-line distance between the two points; for
                            // example, spans of 30 and 40 give 50, which goes to ceiling with a
                            // step of 5.
                            double hscs = Math.Sqrt((xlen * xlen) + (ylen * ylen));

                            // 距离向上取整成为5的倍数
                            int heshu = this.ceiling(hscs, 5);
                            cc.Add((heshu).ToString());

                            this.BiaoZhuChiCun(heshu.ToString(), c_Point, c_Point1, bzzg);

                            // A line is drawn along the measured span after its label has been
                            // written.
                            this.c_Line = ToCAD.Document.AddLine(c_Point, c_Point1);
                        }
                        catch
                        {
                            break; // 取消输入后结束
                        }
                    }
                }
                else if (pick == 3)
                {
                    // 对于用户捡取的过程中，逐渐保存坐标信息、增加一个列表用于保存坐标，用于后期多段线输出
                    List<double> pts = new List<double>();
                    // Option 3 chains points, so each new point becomes the start of the next
                    // segment. The labels therefore show segment lengths, not a running total.
                    try
                    {
                        // 输入一个点
                        c_Point = ToCAD.Utility.GetPoint("请起点");

                        pts.Add(c_Point[0]);
                        pts.Add(c_Point[1]);
                        BoFang("PickTool");

                        for (int i = 0; i < 100; i++)
                        {
                            // 输出第二个点
                            c_Point1 = ToCAD.Utility.GetPoint(c_Point, "\r\n下一点或退出");
                            BoFang("PickTool");

                            // 计算X、Y方向的距离
                            double xlen = Math.Abs(c_Point[0] - c_Point1[0]);
                            double ylen = Math.Abs(c_Point[1] - c_Point1[1]);

                            double hscs = Math.Sqrt((xlen * xlen) + (ylen * ylen));

                            // 距离向上取整成为5的倍数
                            int heshu = this.ceiling(hscs, 5);
                            cc.Add((heshu).ToString());

                            // 标注离起点的位置
                            this.BiaoZhuChiCun(heshu.ToString(), c_Point, c_Point1, bzzg);

                            c_Point = c_Point1;
                            pts.Add(c_Point[0]);
                            pts.Add(c_Point[1]);
                        }
                    }
                    catch
                    {
                        // 在循环结束后，后台自动创建一根多义线
                    }

                    // pts holds x,y pairs, so more than three values means at least two points,
                    // and a single point draws nothing. The values are copied into an array for
                    // the lightweight polyline, and its width is then set to hxxk.
                    if (pts.Count > 3)
                    {
                        // 创建一根多段线
                        double[] arrPts = new double[pts.Count];
                        pts.CopyTo(arrPts);
                        this.c_PLine = ToCAD.Document.AddLightWeightPolyline(arrPts);

                        // 设定线宽
                        this.c_PLine.ConstantWidth = hxxk;
                    }
                }
                else if (pick == 4)
                {
                    // Option 4 branches on ObjectName to handle lines, arcs and lightweight
                    // polylines, and skips other types. Arcs are labeled at a point the user
                    // picks, while lines and polylines get a label beside their start-to-end
                    // chord.
                    SelectionSet selArcsAndLines = this.mySelectionSets();

                    // 提示共捡取了几根线
                    BoFang("浪潮之上");

                    for (int i = 0; i < selArcsAndLines.Count; i++)
                    {
                        // 如果获得的是直线
                        if (selArcsAndLines[i].ObjectName == "AcDbLine")
                        {
                            // 获得直线对象
                            this.c_Line = selArcsAndLines[i];

                            // 计算长度
                            int heshu = this.ceiling(this.c_Line.Length, 5);

                            // 返回起终点的坐标
                            c_Point[0] = this.c_Line.StartPoint[0];
                            c_Point[1] = this.c_Line.StartPoint[1];
                            c_Point1[0] = this.c_Line.EndPoint[0];
                            c_Point1[1] = this.c_Line.EndPoint[1];

                            // 返回字符串
                            cc.Add(heshu.ToString());

                            // 标注离起点的位置
                            this.BiaoZhuChiCun(heshu.ToString(), c_Point, c_Point1, bzzg);
                        }
                        else if (selArcsAndLines[i].ObjectName == "AcDbArc")
                        {
                            // 获得圆弧对象
                            this.c_Arc = selArcsAndLines[i];

                            // 计算长度
                            int hushu = this.ceiling(this.c_Arc.ArcLength, 5);

                            // 返回起终点的坐标
                            c_Point[0] = this.c_Arc.StartPoint[0];
                            c_Point[1] = this.c_Arc.StartPoint[1];
                            c_Point1[0] = this.c_Arc.EndPoint[0];
                            c_Point1[1] = this.c_Arc.EndPoint[1];

                            // 返回字符串
                            cc.Add(hushu.ToString());

                            // 标注的位置
                            c_Point2 = ToCAD.Utility.GetPoint("请输入标注的位置：");

                            // 进行文字标注
                            ToCAD.Document.AddText("弧长=" + hushu, c_Point2, bzzg);
                        }
                        else if (selArcsAndLines[i].ObjectName == "AcDbPolyline")
                        {
                            // 获得多段线对象
                            this.c_PLine = selArcsAndLines[i];

                            // 多段线的起终点坐标
                            c_Point[0] = this.c_PLine.get_Coordinate(0)[0];
                            c_Point[1] = this.c_PLine.get_Coordinate(0)[1];

                            // Coordinates holds x,y pairs, so Length / 2 − 1 is the index of the
                            // last vertex; for example, 8 values give vertex 3.
                            c_Point1[0] = this.c_PLine.get_Coordinate((this.c_PLine.Coordinates.Length / 2) - 1)[0];
                            c_Point1[1] = this.c_PLine.get_Coordinate((this.c_PLine.Coordinates.Length / 2) - 1)[1];

                            // 计算长度
                            int heshu = this.ceiling(this.c_PLine.Length, 5);

                            // 返回字符串
                            cc.Add(heshu.ToString());

                            // 标注离起点的位置
                            this.BiaoZhuChiCun(heshu.ToString(), c_Point, c_Point1, bzzg);
                        }
                    }
                }
                else if (pick == 5)
                {
                    // Option 5 returns the string of single-line text and, for multiline text,
                    // only the part after its last semicolon, or the whole string when there is
                    // none. Any other entity contributes the value of Measurement().
                    SelectionSet selText = mySelectionSets("文,弧,线", "");
                    BoFang("捡取文字");

                    for (int i = 0; i < selText.Count; i++)
                    {
                        if (selText[i].ObjectName == "AcDbText")
                        {
                            this.c_Text = selText[i];

                            // 返回字符串
                            cc.Add(this.c_Text.TextString.Trim());
                        }
                        else if (selText[i].ObjectName == "AcDbMText")
                        {
                            Entity myMText = selText[i];

                            // 分割多行字符串
                            string[] splMText;
                            splMText = myMText.TextString.Split(';');
                            cc.Add(splMText[splMText.Length - 1]);
                        }
                        else
                        {
                            Entity myOBJ = selText[i];

                            // 输出计算结果
                            cc.Add(myOBJ.Measurement().ToString());
                        }
                    }
                }
                else if (pick == 6)
                {
                    // Option 6 labels each selected polyline at a picked point with its area
                    // divided by 1,000,000 and rounded to three decimals, so 2,500,000 becomes 2.5
                    // followed by 平方米. After the last area, the thread pauses two seconds before
                    // returning.
                    SelectionSet selText = mySelectionSets("图元", "");
                    BoFang("捡取多段线面积");

                    for (int i = 0; i < selText.Count; i++)
                    {
                        this.c_PLine = selText[i];

                        // 统计出面积出来的数值
                        string area = (Math.Round(this.c_PLine.Area / 1000000, 3)).ToString();

                        // 在CAD 上标注出来
                        c_Point = ToCAD.Utility.GetPoint("请捡取标注点");

                        this.c_Text = ToCAD.Document.AddText(area + "平方米", c_Point, bzzg);

                        cc.Add(area);
                    }

                    // 等待2s
                    Thread.Sleep(2000);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the chosen option lands here, and SetWindow(1) runs before
                // the message box is shown.
                this.SetWindow(1);
                MessageBox.Show(ex.Message, "捡取命名错误", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return cc;
        }
        #endregion
    }
}
