/*
 * Edits a list of stock-bar settings in a four-column grid. On load, the List<YCModel> from
 * Setup.Read is copied into grid rows by loadData. CellEndEdit then normalises each edited cell
 * according to its column, and a right-click context menu offers either row actions or joint-type
 * names. curRow and curCol are set on the right mouse-down and carry the clicked cell to the menu
 * handler. The form writes nothing back to Setup itself; the edited grid is reached through Data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Grand;

namespace Bridge
{
    /// <summary>
    /// Grid of stock-bar settings. Its columns hold the bar state (JZ), length, joint type and
    /// joint length, in that order.
    /// </summary>
    public class setting : System.Windows.Forms.Form
    {
        #region Code
        /// <summary>
        /// Gives outside code the grid itself, so the rows it reads are the live, already
        /// normalised cells rather than a copy.
        /// </summary>
        internal DataGridView Data
        {
            get { return this.dgv_yuancai; }
        }

        /// <summary>
        /// One ToolTip is reused for every header hover. It is hidden as soon as the pointer moves
        /// over a data row, so only one tip is visible at a time.
        /// </summary>
        private ToolTip toTip = new ToolTip();

        private void setting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every way of closing, including the title-bar close box, reports OK to the caller.
            DialogResult = DialogResult.OK;
        }

        private void setting_Load(object sender, EventArgs e)
        {
            loadData(Setup.Read());
        }

        /// <summary>
        /// Cell order follows the column order set in InitializeComponent: JZ, then Length, then
        /// JieTou as its ToString text, then JTLength.
        /// </summary>
        private void loadData(List<YCModel> List)
        {
            // Rows are cleared first, so a null or empty list leaves an empty grid.
            dgv_yuancai.Rows.Clear();
            if (List == null || List.Count == 0) return;
            List.ForEach((F) =>
            {
                // CreateCells gives the row one cell per grid column, so indexes 0 to 3 exist
                // before the values are assigned.
                DataGridViewRow item = new DataGridViewRow();
                item.CreateCells(dgv_yuancai);
                item.Cells[0].Value = F.JZ;
                item.Cells[1].Value = F.Length;
                item.Cells[2].Value = F.JieTou.ToString();
                item.Cells[3].Value = F.JTLength;
                dgv_yuancai.Rows.Add(item);
            });
        }

        private void dgv_yuancai_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                toTip.Hide(this);
            }
            else
            {
                // Only header cells (row -1) show a tip, offset 100 pixels per column. The
                // top-left corner, column -1, gets an empty tip.
                string tip = "";
                if (e.ColumnIndex == 0) tip = "尺寸格式有 \t号|字母 \t|\t字母|号\n\\符号表示分割\n 举例：(A125\b\nA,125,2字母+号|2号\nAB与10\\20";
                else if (e.ColumnIndex == 1) tip = "格式：#号数字,支架长度 \n#可有可无,\n尺寸可以为空,可以填小于300的负数 \n例如：#1050,2000";
                else if (e.ColumnIndex == 2) tip = "格式区分大小写，例如 \n对焊,搭接,单面焊,双面焊,反丝套筒,套筒,";
                else if (e.ColumnIndex == 3) tip = "格式为#数量x长度,数量最大99,长度最大2000 \n例如: 2X300";
                // The tip is placed relative to the form, so column 2 shows its tip at x 200, y
                // 60.
                toTip.Show(tip, this, e.ColumnIndex * 100, 60);
            }
        }

        private int curRow, curCol;
        private void dgv_yuancai_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            // Kept for the menu click handler. The row is -1 when a column header was clicked, and
            // that handler checks for it.
            curRow = e.RowIndex;
            curCol = e.ColumnIndex;
            String HeaderText = curCol >= 0 ? dgv_yuancai.Columns[curCol].HeaderText as String : "";
            contextMenuStrip1.Items.Clear();
            // Row-header click gives row actions, column 2 gives joint types, any other column
            // gives no menu.
            if (curCol == -1)
            {
                contextMenuStrip1.Items.Add(@"删除当前行");
                contextMenuStrip1.Items.Add(@"插入新行");
                contextMenuStrip1.Items.Add(@"重设为默认值");
            }
            else if (curCol == 2)
            {
                contextMenuStrip1.Items.Add(JieTouEnum.套筒.ToString());
                contextMenuStrip1.Items.Add(JieTouEnum.搭接.ToString());
                contextMenuStrip1.Items.Add(JieTouEnum.反丝套筒.ToString());
                contextMenuStrip1.Items.Add(JieTouEnum.对焊.ToString());
                contextMenuStrip1.Items.Add(JieTouEnum.单面焊.ToString());
                contextMenuStrip1.Items.Add(JieTouEnum.双面焊.ToString());
            }
            // Only the row header and column 2 add items, so right-clicking column 1 or 3 shows
            // nothing.
            if (contextMenuStrip1.Items.Count > 0)
                contextMenuStrip1.Show(Control.MousePosition.X, Control.MousePosition.Y);
        }

        private void dgv_yuancai_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // A null value means the cell was left or made empty, and it returns before any column
            // rule runs.
            if (dgv_yuancai.Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null) return;
            string text = dgv_yuancai.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Trim();
            if (e.ColumnIndex == 0)
            {
                // Anything JB_ZJ.Extract rejects must be a number or a range such as "20-10",
                // which is stored as "10~20". A second value of 0 is dropped, so "5与0" becomes
                // "5".
                var tf = JB_ZJ.Extract(ref text);
                if (!tf.HasValue)
                {
                    bool valid = false;
                    // linea is required and lineb is optional, and int.MinValue marks a missing
                    // group. A single number such as "15" therefore keeps lineb missing and is
                    // stored as "15".
                    var reg = new System.Text.RegularExpressions.Regex(@"^(?<linea>\d+)(?<mark>[与-])?(?<lineb>\d+)?$");
                    if (reg.IsMatch(text))
                    {
                        var Gps = reg.Match(text);
                        var linea = int.MinValue;
                        var lineb = int.MinValue;
                        if (!String.IsNullOrEmpty(Gps.Groups["linea"].Value)) linea = int.Parse(Gps.Groups["linea"].Value);
                        if (!String.IsNullOrEmpty(Gps.Groups["lineb"].Value)) lineb = int.Parse(Gps.Groups["lineb"].Value);
                        text = null;
                        // The swap needs both numbers present, so a lone first number is never
                        // compared with the int.MinValue marker.
                        if (linea > lineb && lineb != int.MinValue)
                        {
                            var temp = linea;
                            linea = lineb;
                            lineb = temp;
                        }
                        if (linea != int.MinValue)
                        {
                            text = linea.ToString() ?? "";
                            if (lineb != int.MinValue && lineb != 0)
                                text += "~" + lineb;
                            if (text == "TO JZ")
                                text = null;
                        }
                        valid = text != null;
                    }
                    // Unparseable input empties the cell.
                    if (!valid)
                    {
                        dgv_yuancai.Rows[e.RowIndex].Cells[0].Value = null;
                        return;
                    }
                }
                else
                    text = tf.ToString().ToUpper();
                // The duplicate scan below runs on the normalised text, so "10-20" and "20-10"
                // clash because both become "10~20".
                var row = dgv_yuancai.Rows[e.RowIndex];
                // The check ignores case, against the other rows. A duplicate returns here, so
                // neither the normalised text nor the defaults are written.
                foreach (DataGridViewRow item in dgv_yuancai.Rows)
                {
                    // Skips the edited row so that it does not match its own old value.
                    if (row.Equals(item)) continue;
                    if (item.Cells[0].Value == null)
                    {
                        continue;
                    }
                    if (item.Cells[0].Value.ToString().ToUpper() == text)
                    {
                        text = null;
                        return;
                    }
                }
                // Column 0 is only written after the duplicate check passes. This is also where
                // the normalised form replaces what was typed.
                row.Cells[0].Value = text;

                // A newly named row gets defaults for any empty cell.
                if (row.Cells[1].Value == null) row.Cells[1].Value = SetGlobal.DefYCLen;
                if (row.Cells[2].Value == null) row.Cells[2].Value = @"对焊";
                if (row.Cells[3].Value == null) row.Cells[3].Value = @"8X300";
            }
            else if (e.ColumnIndex == 1)
            {
                var i = (int)Grand.Text.Val(text);
                // Only an upper cap applies here: 45000 is stored as 30000.
                if (i > 30000)
                    i = 30000;
                dgv_yuancai.Rows[e.RowIndex].Cells[1].Value = i;
            }
            else if (e.ColumnIndex == 2)
            {
                // Text not found in jtTxt is replaced by an empty string.
                if (!jtTxt.Contains(text))
                {
                    dgv_yuancai.Rows[e.RowIndex].Cells[2].Value = "";
                }
            }
            else if (e.ColumnIndex == 3)
            {
                // Optional count prefix ending in X, x or *, capped at 99.
                var reg = new System.Text.RegularExpressions.Regex(@"^(?<count>\d+)[Xx*]");
                String newText = null;
                if (reg.IsMatch(text))
                {
                    var m = reg.Match(text);
                    // For "120x300" the count 120 is capped to 99, so newText starts as "99X".
                    var count = int.Parse(m.Groups["count"].Value);
                    if (count > 99)
                        count = 99;
                    newText = count + "X";
                    // The replace count of 1 strips only the leading count and its X, leaving
                    // "300" for the length pattern.
                    text = reg.Replace(text, "", 1);

                }
                // The rest must hold exactly one run of digits, capped at 2000. Without a count
                // prefix, "2500" becomes "2000".
                reg = new Regex(@"^(?<mark>\D*)(?<Length>\d+)\D*$");
                // Leading non-digits are kept as mark only when a count came first, so "2X#300"
                // stays "2X#300". "#300" on its own becomes "300", and trailing non-digits such as
                // "300mm" are dropped.
                if (reg.IsMatch(text))
                {
                    var m = reg.Match(text);
                    var Length = int.Parse(m.Groups["Length"].Value);
                    if (Length > 2000)
                        Length = 2000;
                    if (newText != null)
                    {
                        newText += m.Groups["mark"].Value;
                        newText += Length;
                    }
                    else if (newText == null)
                        newText += Length;
                }
                // If neither pattern matches, the cell becomes null.
                dgv_yuancai.Rows[e.RowIndex].Cells[3].Value = newText;
            }
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The menu is closed before the grid changes, so it does not stay open over rows that
            // have moved.
            contextMenuStrip1.Close();
            String text = e.ClickedItem.Text;
            if (text == @"删除当前行")
            {
                // The grid's uncommitted new row cannot be removed, and a header click leaves
                // curRow at -1. Both cases are skipped.
                if (curRow >= 0 && !dgv_yuancai.Rows[curRow].IsNewRow)
                    dgv_yuancai.Rows.RemoveAt(curRow);
            }
            else if (text == @"插入新行")
            {
                // Inserts a blank row above the clicked one.
                if (curRow >= 0)
                    dgv_yuancai.Rows.Insert(curRow);
            }
            else if (text == @"重设为默认值")
            {
                // Replaces every row with the defaults and drops all edits.
                loadData(YCModel.DefaultList());
            }
            else if (jtTxt.Contains(text))
            {
                // Requires that a data cell, not a column header, was right-clicked. The write
                // below still goes to the current selection, not just to the clicked cell.
                if (curRow >= 0)
                {
                    // The joint type is written into every selected cell, whatever its column.
                    for (int i = 0; i < dgv_yuancai.SelectedCells.Count; i++)
                    {
                        var head = dgv_yuancai.Columns[dgv_yuancai.SelectedCells[i].ColumnIndex].HeaderText;

                        dgv_yuancai.SelectedCells[i].Value = text;

                    }
                }
            }
        }

        #endregion
        #region Desinger
        /// <summary> 
        /// 设计必需的变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DataGridView dgv_yuancai;
        private ContextMenuStrip contextMenuStrip1;
        private DataGridViewTextBoxColumn Column_zj;
        private DataGridViewTextBoxColumn Column_yc;
        private DataGridViewTextBoxColumn Column_sbj;
        private DataGridViewTextBoxColumn ColumnLen;

        /// <summary>
        /// InitializeComponent builds the grid, columns and menu and wires the handlers. The rows
        /// are only filled later, when the Load event calls loadData.
        /// </summary>
        public setting()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // contextMenuStrip1 was created with components as its container, so disposing
            // components also frees the menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Z A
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
            this.dgv_yuancai = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Column_zj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_yc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_sbj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLen = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_yuancai)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_yuancai
            // 
            this.dgv_yuancai.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_yuancai.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_yuancai.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_yuancai.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_zj,
            this.Column_yc,
            this.Column_sbj,
            this.ColumnLen});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_yuancai.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_yuancai.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_yuancai.Location = new System.Drawing.Point(0, 0);
            this.dgv_yuancai.Name = "dgv_yuancai";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_yuancai.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgv_yuancai.RowHeadersWidth = 25;
            this.dgv_yuancai.RowTemplate.Height = 23;
            this.dgv_yuancai.Size = new System.Drawing.Size(353, 386);
            this.dgv_yuancai.TabIndex = 2;
            this.dgv_yuancai.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_yuancai_CellEndEdit);
            this.dgv_yuancai.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_yuancai_CellMouseDown);
            this.dgv_yuancai.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_yuancai_CellMouseMove);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // Column_zj
            // 
            this.Column_zj.HeaderText = "角钢状态";
            this.Column_zj.Name = "Column_zj";
            this.Column_zj.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_zj.Width = 60;
            // 
            // Column_yc
            // 
            this.Column_yc.HeaderText = "长度(不包括#支架)";
            this.Column_yc.Name = "Column_yc";
            this.Column_yc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_yc.Width = 90;
            // 
            // Column_sbj
            // 
            this.Column_sbj.HeaderText = "焊缝与套筒";
            this.Column_sbj.Name = "Column_sbj";
            this.Column_sbj.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_sbj.Width = 90;
            // 
            // ColumnLen
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnLen.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnLen.HeaderText = "长度";
            this.ColumnLen.Name = "ColumnLen";
            this.ColumnLen.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnLen.Width = 80;
            // 
            // setting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 386);
            this.Controls.Add(this.dgv_yuancai);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "setting";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "参数设置";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.setting_FormClosing);
            this.Load += new System.EventHandler(this.setting_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_yuancai)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region Static
        /// <summary>
        /// The six joint names are joined with no separator. The Contains checks in CellEndEdit and
        /// in the menu handler are therefore substring tests against this one string.
        /// </summary>
        static private readonly String jtTxt = String.Format("{0}{1}{2}{3}{4}{5}", JieTouEnum.套筒, JieTouEnum.对焊, JieTouEnum.搭接, JieTouEnum.反丝套筒, JieTouEnum.单面焊, JieTouEnum.双面焊);
        #endregion
    }
}
