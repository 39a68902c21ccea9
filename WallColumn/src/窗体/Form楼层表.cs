/*
 * Builds a floor table in a WinForms grid from text the user picks in a CAD drawing, lets the user
 * edit it, and hands it back through the onMaxForm event when the form closes. shiqu has the user
 * select text entities through mySelectionSets, groups them into floors by their Y positions and
 * fills dgv1 with one row per floor. CheckBGAO then normalises the grid and marks the cells it
 * cannot parse; it runs after each pick and after every cell change. The shared check flag stops
 * CheckBGAO from reacting to its own writes and to those of shiqu. A save copies the grid
 * reference into dgv0, and the closing handler passes it on with the two combo box choices.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using ToCAD;
using WallColumn.操作;

namespace WallColumn.窗体
{
    /// <summary>
    /// 一个可视化表格，用来创建用户建筑楼层表
    /// </summary>
    /// <remarks>
    /// 类Form楼层表是一个公开类，
    /// 类Form楼层表继承类Form，楼层表的参数都可以从类Form楼层表上指定，
    /// 具体保存就是用datagridview保存，
    /// </remarks>
    public class Form楼层表 : Form
    {
        //构造函数
        public Form楼层表()
        {
            this.check = true;
            this.dgv0 = null;
            this.components = null;
            this.InitializeComponent();
        }

        /// <summary>
        /// 操作图形，识取楼层表
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Connect连接CAD
        /// mySelectionSets()查图形中指定的文本
        /// Sort() 排序，用上下关系计算是同一层还是另一层
        /// 加到DataGridView上
        /// </remarks>
        public string shiqu()
        {
            string s8 = "";
            // Returns an empty string when no CAD connection is made, and the grid is left
            // untouched.
            if (!Apption.Connect(true, true)) return s8;
            // Lets the user pick on screen, keeping only entities of type Text on any layer.
            SelectionSet sl = this.mySelectionSets("Text", "");
            int nn = sl.Count;
            if (nn > 0)
            {
                Player.Play(@"BGM Collection VOL.4/BGM-007_高揚手模索.mp3");

                double h = 0; //// 字的大小
                DataTable Dtable = new DataTable();
                Dtable.Columns.Add("文本", typeof(string));
                Dtable.Columns.Add("l2", typeof(double));
                Dtable.Columns.Add("l3", typeof(double));

                for (int n = 0; n < nn; n++)
                {
                    // Selected entities whose ObjectName differs from Apption.TextStr are skipped.
                    if (sl[n].ObjectName == Apption.TextStr)
                    {
                        var e = sl[n];

                        // The first text's height becomes the tolerance h used by both
                        // floor-grouping passes.
                        if (h == 0) h = e.Height;

                        var dtr = Dtable.NewRow();
                        dtr["文本"] = e.TextString;
                        double[] dd = e.InsertionPoint;
                        // X and Y are rounded to whole drawing units before grouping.
                        dtr["l2"] = Math.Round(dd[0]);
                        dtr["l3"] = Math.Round(dd[1]);

                        Dtable.Rows.Add(dtr);
                    }
                }
                Dtable.DefaultView.Sort = "l3 DESC"; /// 从高到底
                // After the descending sort, row i+1 is always the next lower text below row i.
                DataTable dataTable1 = Dtable.DefaultView.ToTable();

                // Walks from the second-lowest text up to the highest. A text whose Y is within
                // one text height above the text below it takes that Y. The merged value carries
                // upward, so a chain of close texts all land on the lowest Y. Example: h=300,
                // Ys 10000, 9900, 9800 all become 9800.
                for (int i = dataTable1.Rows.Count - 2; i >= 0; i--)//倒排序再正序一遍，处理高度折叠
                {
                    double bg = (double)dataTable1.Rows[i]["l3"];
                    double bg1 = (double)dataTable1.Rows[i + 1]["l3"];

                    if (bg - bg1 < h)
                    {
                        dataTable1.Rows[i]["l3"] = bg1;
                    }
                }

                dataTable1.DefaultView.Sort = "l3 ASC"; /// 从底到高
                DataTable dataTable2 = dataTable1.DefaultView.ToTable();
                // s8 starts with the text of the highest row; the loop below appends the rest,
                // with "\r" before each new floor and a space within one floor.
                s8 = dataTable2.Rows[dataTable2.Rows.Count - 1]["文本"].ToString();

                //初始化DataGridView1
                this.check = false;//保证中途不触发任何事件

                // With check off, the row clears and adds below do not rerun CheckBGAO through
                // CellValueChanged.
                this.dgv1.RowCount = 0;
                DataGridViewRow str0 = new DataGridViewRow();
                str0.CreateCells(this.dgv1);
                // The topmost text fills column 0 of the first row, and the loop then walks
                // downward through the ascending rows.
                str0.Cells[0].Value = dataTable2.Rows[dataTable2.Rows.Count - 1]["文本"].ToString();
                int nc = 1;
                for (int i = dataTable2.Rows.Count - 2; i >= 0; i--)
                {
                    double bg = (double)dataTable2.Rows[i]["l3"];
                    double bg1 = (double)dataTable2.Rows[i + 1]["l3"];

                    string s66 = dataTable2.Rows[i]["文本"].ToString();

                    // A gap greater than h starts a new floor row, while merged rows share one Y
                    // and so have a gap of 0. Example with h=300: Ys 9800 and 6800 differ by 3000,
                    // so a new row starts.
                    if (Math.Abs(bg1 - bg) > h)
                    {
                        // A finished row is kept only if its column 2 holds text; rows with an
                        // empty column 2 are dropped here.
                        if ((string.Concat(str0.Cells[2].Value).Trim() != ""))
                        {
                            this.dgv1.Rows.Add(str0);
                        }

                        str0 = new DataGridViewRow();
                        str0.CreateCells(this.dgv1);
                        nc = 0;

                        str0.Cells[nc].Value = s66;

                        s8 += "\r" + s66;
                    }
                    else
                    {
                        // Up to four texts fill columns 0 to 3 in order; any further texts on the
                        // same floor go only into s8.
                        if (nc >= 0 && nc < 4)
                            str0.Cells[nc].Value = s66;

                        s8 += " " + s66;
                    }

                    nc++;

                    // The last row is added whatever its column 2 holds. With a single text the
                    // loop never runs, so the grid stays empty and s8 holds only that text.
                    if (i == 0) this.dgv1.Rows.Add(str0);
                }

                this.check = true;//恢复事件处理
            }
            return s8;
        }



        #region CAD数据获取（mySelectionSet, SetWindow）
        /// <summary>
        /// 选择集
        /// 选择图形上的一些实体，方便处理实体
        /// </summary>
        /// <param name="entity">键入实体名（字符串）</param>
        /// <param name="layer">键入图层名</param>
        /// <returns>ToCAD.SelectionSet()被选择的实体</returns>
        /// <remarks>
        /// SetWindow(-1)
        /// 最大化CAD编辑窗口
        /// SelectionSet sset = new SelectionSet();
        /// 选择集建立
        /// short[] sCode = new short[iCount]; //// 过滤条件
        /// object[] objAttr = new object[iCount]; ///值
        /// sset.SelectOnScreen(sCode, objAttr);
        /// 键入实体名entity， 可以是"Circle" "Text" "Hatch"类似的实体名
        /// 键入图层名layer，可以是空字符串""，代表任意图层，也可是CAD图形中的图层名
        /// </remarks>
        private SelectionSet mySelectionSets(string entity, string layer)
        {
            //最大化CAD编辑窗口
            SetWindow(-1);
            SelectionSet sset = new SelectionSet();
            //并开始挑取操作
            int iCount = 1;    //一个过滤条件
            // With an empty layer only the entity type filter is used, so any layer matches.
            if (layer != "")
                iCount += 1; //### 两个过滤条件
            short[] sCode = new short[iCount]; //// 过滤条件
            object[] objAttr = new object[iCount]; ///值

            // The filter codes are DXF group codes: 0 for the entity type and 8 for the layer
            // name.
            sCode[0] = 0; //实体类型
            ////过滤实体对象值，可以是文字，线，多段线，实心字，属性，矩形等等
            objAttr[0] = entity;
            if (layer != "")
            {
                sCode[1] = 8; //图层
                objAttr[1] = layer;  ////可以指定任意图层
            }
            // The user picks entities on screen, and only those matching every code and value pair
            // end up in the set.
            sset.SelectOnScreen(sCode, objAttr);
            return sset;
        }
        /// <summary>
        /// 设置autocad轮廓窗口大小
        /// </summary>
        /// <param name="s">s为1是最小化，s为-1是最大化</param>
        public void SetWindow(int s)
        {
            try
            {
                // Values other than 1 and -1 do nothing, and any exception from the window calls
                // is swallowed.
                if (s == 1)
                    Apption.MinWindow();
                else if (s == -1)
                    Apption.MaxWindow();
            }
            catch
            {
            }
        }
        #endregion






        /// <summary>
        /// Returns true when some cell could not be parsed, and also when check is off; returns
        /// false for an empty grid. Rows are walked from the last one, which shiqu fills with the
        /// lowest floor, up to the first, carrying a running elevation c1 upward.
        /// </summary>
        private bool CheckBGAO()
        {
            // While check is false, another fill or check is writing cells, so the call does
            // nothing and returns true, which buttonYes treats as an error.
            if (!this.check) return true;

            if (this.dgv1.RowCount == 0) return false;

            //梳理DataGridView的数据
            this.check = false;//保证中途不触发任何事件
            float c1 = 0;

            bool k = false;
            bool k1 = false;

            for (int r = this.dgv1.RowCount - 1; r >= 0; r--)
            {
                if (string.Concat(this.dgv1[0, r].Value).Trim() == "")
                    this.dgv1[0, r].Value = "屋顶标高#+###.###";

                string ca = string.Concat(this.dgv1[3, r].Value).Trim().ToUpper();

                // Column 3 keeps only uppercased text that contains "ZD"; anything else is
                // cleared.
                if (ca.Contains("ZD"))
                    this.dgv1[3, r].Value = ca;
                else
                    this.dgv1[3, r].Value = "";

                // Until one column 1 cell parses with Engineering.GetSetBG, each non-null column 1
                // cell is tried and coloured green yellow on success or misty rose on failure.
                if (!k)
                {
                    if (this.dgv1[1, r].Value != null)
                    {
                        string s66 = this.dgv1[1, r].Value + "";

                        if (Engineering.GetSetBG(ref s66, ref c1))
                        {
                            this.dgv1[1, r].Value = s66;
                            k = true;//只要有一个成为可变字符，本程序就不执行梳理
                            this.dgv1[1, r].Style.BackColor = Color.GreenYellow;
                        }
                        else
                        {
                            this.dgv1[1, r].Style.BackColor = Color.MistyRose;
                            k1 = true;
                        }
                    }
                }
                else
                {
                    // After that first success, every row above gets the running value c1 in place
                    // of its own entry.
                    this.dgv1[1, r].Value = c1.ToString();
                    this.dgv1[1, r].Style.BackColor = Color.White;
                }

                // c2 and c3 start at 3 and 1 and are passed by reference to GetSetCG, and their
                // product is added to c1 whether or not the parse succeeds.
                float c2 = 3;
                float c3 = 1;
                string s7 = this.dgv1[2, r].Value + "";
                if (Engineering.GetSetCG(ref s7, ref c2, ref c3))
                {
                    this.dgv1[2, r].Style.BackColor = Color.White;
                    this.dgv1[2, r].Value = s7;
                }
                else
                {
                    this.dgv1[2, r].Style.BackColor = Color.MistyRose;
                    k1 = true;
                }

                // Example: if c1 is 0 after the base row's GetSetBG and GetSetCG gives c2=3.3 and
                // c3=1 on each row, the two rows above show 3.3 and 6.6. The sum is rounded to two
                // decimals.
                c1 = c1 + c2 * c3;
                c1 = (float)Math.Round(c1, 2);
            }

            this.check = true;

            return k1;
        }

        private void dgv1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Every change reruns the check, and CheckBGAO ignores its own writes because it turns
            // check off while writing.
            this.CheckBGAO();
        }


        private void buttonCAD_Click(object sender, EventArgs e)
        {
            this.shiqu();
            // Normalises and colours the rows that were just picked.
            this.CheckBGAO();
        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            if(this.dgv1.Rows.Count == 0)
            {
                MessageBox.Show("没有处理楼层表");
                return;
            }    

            // Both a layer count in ComboBox_kz and a pattern in ComboBox_tong must be chosen
            // before saving.
            if(this.ComboBox_kz.SelectedIndex == -1 || this.ComboBox_tong.SelectedIndex == -1)
            {
                MessageBox.Show("没有选择填充图案");
                return;
            }

            // Only a false result, meaning no parse failed, saves and closes; dgv0 then refers to
            // dgv1 itself, not to a copy.
            if (this.CheckBGAO() == false)
            {
                this.dgv0 = this.dgv1;
                this.Close();
            }
            else
            {
                MessageBox.Show("楼层标高有错误！请改正后再提交。");
            }
        }

        public delegate void onMaxFormEventHandler(DataGridView dgv1, string[] kzt);

        public event onMaxFormEventHandler onMaxForm;

        private void Form楼层表_FormClosing(object sender, FormClosingEventArgs e)
        {
            string[] ss = new string[2] { "", "" };
            if (this.dgv0 != null)
            {
                // ss[0] is the 1-based position chosen in ComboBox_kz, and ss[1] is the selected
                // pattern name.
                ss[0] = (this.ComboBox_kz.SelectedIndex + 1).ToString();
                ss[1] = this.ComboBox_tong.SelectedItem.ToString();
            }
            // Raised on every close; without a prior save it passes null and two empty strings.
            this.onMaxForm(dgv0, ss);
        }

        private void dgv1_RowHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right click on a row header opens the insert and delete menu at the cursor.
                this.contextMenuStrip1.Show(Control.MousePosition);
            }
        }

        //插入行，处理的是DataGridView
        private void 插入行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<int> selectedIndexes = new System.Collections.Generic.List<int>();
            for (int i = 0; i < this.dgv1.SelectedRows.Count; i++)
            {
                selectedIndexes.Add(this.dgv1.SelectedRows[i].Index);
            }

            if (selectedIndexes.Count == 0) return;

            selectedIndexes.Sort();
            // Inserts as many blank rows as are selected, at the smallest selected index, which
            // places them above the topmost selected row.
            this.dgv1.Rows.Insert(selectedIndexes[0], this.dgv1.SelectedRows.Count);
            selectedIndexes.Clear();
        }

        //删除行，处理的是DataGridView
        private void 删除行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Each selected row is removed, and any exception is shown in a message box
                // instead of being thrown.
                foreach (DataGridViewRow dc in this.dgv1.SelectedRows)
                {
                    this.dgv1.Rows.Remove(dc);
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
            }
        }
        #region 窗体自动设计的方法和变量

        /// <summary>
        /// True lets CheckBGAO run; shiqu and CheckBGAO set it false while they write cells.
        /// </summary>
        private bool check;
        private IContainer components;
        internal Label Label56;
        internal Label Label58;
        internal ComboBox ComboBox_tong;
        internal ComboBox ComboBox_kz;
        /// <summary>
        /// Set to dgv1 only by a successful save; null tells the closing handler that nothing was
        /// saved.
        /// </summary>
        private DataGridView dgv0;
        private DataGridView dgv1;
        private Button buttonCAD;
        private Button buttonYes;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column4;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 插入行ToolStripMenuItem;
        private ToolStripMenuItem 删除行ToolStripMenuItem;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form楼层表));
            this.dgv1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCAD = new System.Windows.Forms.Button();
            this.buttonYes = new System.Windows.Forms.Button();
            this.Label56 = new System.Windows.Forms.Label();
            this.Label58 = new System.Windows.Forms.Label();
            this.ComboBox_tong = new System.Windows.Forms.ComboBox();
            this.ComboBox_kz = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.插入行ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除行ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgv1
            // 
            this.dgv1.AllowUserToAddRows = false;
            this.dgv1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv1.BackgroundColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Cambria", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4});
            this.dgv1.Location = new System.Drawing.Point(12, 53);
            this.dgv1.Name = "dgv1";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv1.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dgv1.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv1.RowTemplate.Height = 23;
            this.dgv1.Size = new System.Drawing.Size(382, 497);
            this.dgv1.TabIndex = 0;
            this.dgv1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv1_CellValueChanged);
            this.dgv1.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv1_RowHeaderMouseClick);
            // 
            // Column1
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Column1.DefaultCellStyle = dataGridViewCellStyle4;
            this.Column1.HeaderText = "标高";
            this.Column1.Name = "Column1";
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Column2
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Column2.DefaultCellStyle = dataGridViewCellStyle5;
            this.Column2.HeaderText = "净高";
            this.Column2.Name = "Column2";
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column2.Width = 80;
            // 
            // Column3
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Column3.DefaultCellStyle = dataGridViewCellStyle6;
            this.Column3.HeaderText = "层高";
            this.Column3.Name = "Column3";
            this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column3.Width = 80;
            // 
            // Column4
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.Column4.DefaultCellStyle = dataGridViewCellStyle7;
            this.Column4.HeaderText = "备注";
            this.Column4.Name = "Column4";
            this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column4.Width = 60;
            // 
            // buttonCAD
            // 
            this.buttonCAD.BackColor = System.Drawing.Color.LemonChiffon;
            this.buttonCAD.Location = new System.Drawing.Point(36, 12);
            this.buttonCAD.Name = "buttonCAD";
            this.buttonCAD.Size = new System.Drawing.Size(68, 30);
            this.buttonCAD.TabIndex = 2;
            this.buttonCAD.Text = "从CAD拾取";
            this.buttonCAD.UseVisualStyleBackColor = false;
            this.buttonCAD.Click += new System.EventHandler(this.buttonCAD_Click);
            // 
            // buttonYes
            // 
            this.buttonYes.BackColor = System.Drawing.Color.White;
            this.buttonYes.Location = new System.Drawing.Point(304, 12);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new System.Drawing.Size(68, 30);
            this.buttonYes.TabIndex = 4;
            this.buttonYes.Text = "保存修改";
            this.buttonYes.UseVisualStyleBackColor = false;
            this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
            // 
            // Label56
            // 
            this.Label56.AutoSize = true;
            this.Label56.ForeColor = System.Drawing.Color.Blue;
            this.Label56.Location = new System.Drawing.Point(212, 21);
            this.Label56.Name = "Label56";
            this.Label56.Size = new System.Drawing.Size(17, 12);
            this.Label56.TabIndex = 9;
            this.Label56.Text = "层";
            // 
            // Label58
            // 
            this.Label58.AutoSize = true;
            this.Label58.ForeColor = System.Drawing.Color.MediumBlue;
            this.Label58.Location = new System.Drawing.Point(119, 21);
            this.Label58.Name = "Label58";
            this.Label58.Size = new System.Drawing.Size(29, 12);
            this.Label58.TabIndex = 8;
            this.Label58.Text = "填充";
            // 
            // ComboBox_tong
            // 
            this.ComboBox_tong.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_tong.FormattingEnabled = true;
            this.ComboBox_tong.Items.AddRange(new object[] {
            "JL-SOLID",
            "JL-ANSI31",
            "JL-AR-RROOF",
            "JL-BENZHI",
            "JL-EARTH",
            "JL-HERRING",
            "JL-NET",
            "JL-PLAST",
            "JL-STONE"});
            this.ComboBox_tong.Location = new System.Drawing.Point(229, 18);
            this.ComboBox_tong.Name = "ComboBox_tong";
            this.ComboBox_tong.Size = new System.Drawing.Size(55, 20);
            this.ComboBox_tong.TabIndex = 7;
            // 
            // ComboBox_kz
            // 
            this.ComboBox_kz.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_kz.FormattingEnabled = true;
            this.ComboBox_kz.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4"});
            this.ComboBox_kz.Location = new System.Drawing.Point(148, 18);
            this.ComboBox_kz.Name = "ComboBox_kz";
            this.ComboBox_kz.Size = new System.Drawing.Size(55, 20);
            this.ComboBox_kz.TabIndex = 6;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.插入行ToolStripMenuItem,
            this.删除行ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(113, 48);
            // 
            // 插入行ToolStripMenuItem
            // 
            this.插入行ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("插入行ToolStripMenuItem.Image")));
            this.插入行ToolStripMenuItem.Name = "插入行ToolStripMenuItem";
            this.插入行ToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.插入行ToolStripMenuItem.Text = "插入行";
            this.插入行ToolStripMenuItem.Click += new System.EventHandler(this.插入行ToolStripMenuItem_Click);
            // 
            // 删除行ToolStripMenuItem
            // 
            this.删除行ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("删除行ToolStripMenuItem.Image")));
            this.删除行ToolStripMenuItem.Name = "删除行ToolStripMenuItem";
            this.删除行ToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.删除行ToolStripMenuItem.Text = "删除行";
            this.删除行ToolStripMenuItem.Click += new System.EventHandler(this.删除行ToolStripMenuItem_Click);
            // 
            // Form楼层表
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(406, 562);
            this.Controls.Add(this.Label56);
            this.Controls.Add(this.Label58);
            this.Controls.Add(this.ComboBox_tong);
            this.Controls.Add(this.ComboBox_kz);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonCAD);
            this.Controls.Add(this.dgv1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form楼层表";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "楼层表控件";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form楼层表_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dgv1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
