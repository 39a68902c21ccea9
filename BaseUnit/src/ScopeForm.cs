/*
 * Shows a small fixed tool window with a two-column grid of text pairs, which SetString loads from
 * tab-separated strings and DataString reads back the same way. When the user finishes editing a
 * cell, the caller's delegate for that column rewrites its text; the static Fun methods all share
 * that string-to-string shape. A context menu deletes a row or swaps it with a neighbour, and
 * IsEdit records that any of this happened. Closing the form first commits any edit still open, so
 * the caller reads final values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Grand;
using System.Text.RegularExpressions;

namespace BaseUnit
{
    public class ScopeForm : Form
    {
        /// <summary>
        /// Set by cell edits, deletes and moves; nothing in this class sets it back to false, so it
        /// means "changed since construction".
        /// </summary>
        public bool IsEdit = false;
        /// <summary>
        /// Normalizer for the first column; its return value replaces the cell text after each
        /// edit. ValidatingB does the same for the second column.
        /// </summary>
        Func<string, string> ValidatingA;
        Func<string, string> ValidatingB;

        private IContainer components = null;
        private DataGridView dataGridView1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 删除行ToolStripMenuItem;
        private ToolStripMenuItem 上移ToolStripMenuItem;
        private ToolStripMenuItem 下移ToolStripMenuItem;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;

        public ScopeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// pt is applied with Manual start position, so it is the form's screen position. The first
        /// column is asked for 40% of the grid width. Rows from data are added before the edit
        /// handler is attached.
        /// </summary>
        public ScopeForm(string text, string col1text, string col2text, Point pt, string[] data, Func<string, string> fA, Func<string, string> fB)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
            this.Location = pt;
            this.Text = text;
            dataGridView1.Columns[0].HeaderText = col1text;
            dataGridView1.Columns[1].HeaderText = col2text;
            dataGridView1.Columns[0].Width = (int)(dataGridView1.Width * 0.4);
            SetString(data);
            dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(dataGridView1_CellEndEdit);
            ValidatingA = fA;
            ValidatingB = fB;
        }

        /// <summary>
        /// Any column other than 0 is sent to the second normalizer, since the grid has only two
        /// columns.
        /// </summary>
        void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            IsEdit = true;
            if(e.ColumnIndex==0)
                Column_1_CellValidating(e.RowIndex);
            else
                Column_2_CellValidating(e.RowIndex);
        }

        private void Column_1_CellValidating(int row)
        {
            // A negative row means the header, and a null value means an empty cell; both are left
            // as they are.
            if (row < 0) return;
            DataGridViewCell cell = dataGridView1[0, row];
            if (cell.Value == null)
                return;
            cell.Value=ValidatingA(cell.Value.ToString());
        }

        private void Column_2_CellValidating(int row)
        {
            if (row < 0) return;
            DataGridViewCell cell = dataGridView1[1, row];
            if (cell.Value == null)
                return;
            cell.Value = ValidatingB(cell.Value.ToString());
        }

        /// <summary>
        /// Takes the leftmost match of three alternatives, trying them in order at each position.
        /// An operator with a number is kept, as in "&gt;=5" to "&gt;=5". Two numbers with
        /// non-digits between them become an ordered range, as in "10-3" to "3～10" and "5&gt;=3" to
        /// "3～5", or "=7" when both are equal. A lone number such as "12" stays as it is. Text with
        /// no digits gives "".
        /// </summary>
        public static string FunA0(string txt)
        {
            string ret = "";
            string pt0 = @"((?<A>>=|<=|>|<|=)(?<B>\d+))|((?<C>\d+)\D+(?<D>\d+))|(?<E>\d+)";
            if (Regex.IsMatch(txt, pt0))
            {
                Match m0 = Regex.Match(txt, pt0);
                if (m0.Groups["A"].Value != "")
                {
                    ret = m0.Groups["A"].Value + m0.Groups["B"].Value;
                }
                else if (m0.Groups["C"].Value != "")
                {
                    int a = int.Parse(m0.Groups["C"].Value);
                    int b = int.Parse(m0.Groups["D"].Value);
                    if (a == b)
                    {
                        ret = "=" + b;
                    }
                    else if (a > b)
                    {
                        ret = b + "～" + a;
                    }
                    else
                    {
                        ret = a + "～" + b;
                    }
                }
                else if (m0.Groups["E"].Value != "")
                {
                    ret = m0.Groups["E"].Value;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the string of the value Extract finds, or "" when it finds none.
        /// </summary>
        public static string FunB0(string txt)
        {
            string ret = "";
            JB_ZJ_JJ? zj = JB_ZJ_JJ.Extract(ref txt, false);
            if (zj != null)
                ret = zj.Value.ToString();
            return ret;
        }

        public static string FunA1(string txt)
        {
            return txt.Trim();
        }

        /// <summary>
        /// Starts with the string of the value Extract finds, if any. It then takes up to two runs
        /// of 3 or 4 digits from the text Extract leaves behind. The first run is added after a
        /// space and the second after a comma, so "1200 and 1500" alone gives "1200,1500".
        /// </summary>
        public static string FunB1(string txt)
        {
            StringBuilder sb = new StringBuilder();
            JB_2ZJ_JJ? zj = JB_2ZJ_JJ.Extract(ref txt, true);
            if (zj != null)
                sb.Append(zj.Value.ToString());

            string pt = @"\d{3,4}";
            Match m;
            if (Regex.IsMatch(txt, pt))
            {
                m = Regex.Match(txt, pt);
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(m.Value);
                // Only the first run is replaced, and with "\n" rather than "", so the next search
                // finds a different run and the text on either side cannot join into a new one.
                txt = new Regex(pt).Replace(txt, "\n", 1);
                if (Regex.IsMatch(txt, pt))
                {
                    m = Regex.Match(txt, pt);
                    sb.Append(',');
                    sb.Append(m.Value);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The first Extract call uses true and the second uses false on the text that remains.
        /// Equal values collapse to one. Two different values are joined with a space, and no first
        /// value gives "".
        /// </summary>
        public static string FunB2(string txt)
        {
            string ret = "";
            JB_2ZJ_JJ? zj = JB_2ZJ_JJ.Extract(ref txt, true);
            if (zj == null)
                return ret;
            JB_2ZJ_JJ? zj2 = JB_2ZJ_JJ.Extract(ref txt, false);
            if (zj2 == null || zj.Value == zj2.Value)
                return zj.Value.ToString();
            return zj.Value.ToString()+" "+zj2.Value.ToString();
        }

      

        public string[] DataString()
        {
            List<string> lis = new List<string>(); 
            // RowCount - 1 skips the trailing new-entry row. A null cell becomes "", and rows
            // missing either side are dropped.
            for (int i = 0; i < dataGridView1.RowCount - 1; i++)
            {
                string txtA = "" + dataGridView1[0, i].Value;
                string txtB = "" + dataGridView1[1, i].Value;
                if (!string.IsNullOrEmpty(txtA) && !string.IsNullOrEmpty(txtB))
                {
                    lis.Add(txtA + "\t" + txtB);
                }
            }
            // Returns null rather than an empty array when no complete pair exists.
            if (lis.Count == 0)
                return null;
            return lis.ToArray();
        }

        public void SetString(string[] text)
        {
            // Rows are added after any that already exist. Lines without exactly one tab are
            // skipped.
            if(text==null ||text.Length==0 )
                return;

            for (int i = 0; i < text.Length; i++)
            {
                string[] strs = text[i].Split('\t');
                if (strs.Length == 2)
                {
                    int n = dataGridView1.Rows.Add();
                    DataGridViewRow row = dataGridView1.Rows[n];
                    row.Cells[0].Value = strs[0];
                    row.Cells[1].Value = strs[1];
                }
            }
        }
        
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            Point pt = Cursor.Position;
            pt = dataGridView1.PointToClient(pt);
            DataGridView.HitTestInfo hit = dataGridView1.HitTest(pt.X, pt.Y);
            // Opens the menu only over a data cell of a committed row; headers (row -1) and the
            // new-entry row are excluded.
            e.Cancel = 0 > hit.ColumnIndex || hit.ColumnIndex >= 2
                || 0 > hit.RowIndex || hit.RowIndex >= dataGridView1.RowCount - 1;

        }

        private void 删除行ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the current cell's row, which can differ from the row under the pointer.
            DataGridViewCell tcell=dataGridView1.CurrentCell;
            if (tcell == null) 
                return;
            DataGridViewRow tw = dataGridView1.Rows[tcell.RowIndex];
            if (tw.IsNewRow)
                return;
            dataGridView1.Rows.Remove(tw);
            IsEdit = true;
        }

        private void 上移ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataGridViewCell tcell = dataGridView1.CurrentCell;
            if (tcell == null || tcell.RowIndex < 1) 
                return;
            DataGridViewRow tw = dataGridView1.Rows[tcell.RowIndex];
            if (tw.IsNewRow)
                return;

            // Cell values are swapped instead of row objects, and the current cell then moves up
            // so the selection follows the data.
            DataGridViewRow toprow=dataGridView1.Rows[tcell.RowIndex-1];
            object temp0 = tw.Cells[0].Value;
            object temp1 = tw.Cells[1].Value;
            tw.Cells[0].Value = toprow.Cells[0].Value;
            tw.Cells[1].Value = toprow.Cells[1].Value;
            toprow.Cells[0].Value = temp0;
            toprow.Cells[1].Value = temp1;
            dataGridView1.CurrentCell = dataGridView1[tcell.ColumnIndex, tcell.RowIndex - 1];
            IsEdit = true; 
        }

        private void 下移ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataGridViewCell tcell = dataGridView1.CurrentCell;
            // RowCount - 2 is the last committed row. For example, with 3 data rows RowCount is 4,
            // so row 2 and the new-entry row cannot move down.
            if (tcell == null || tcell.RowIndex >= dataGridView1.RowCount - 2) 
                return;
            DataGridViewRow tw = dataGridView1.Rows[tcell.RowIndex];
            if (tw.IsNewRow)
                return;

            DataGridViewRow btmrow = dataGridView1.Rows[tcell.RowIndex + 1];
            object temp0 = tw.Cells[0].Value;
            object temp1 = tw.Cells[1].Value;
            tw.Cells[0].Value = btmrow.Cells[0].Value;
            tw.Cells[1].Value = btmrow.Cells[1].Value;
            btmrow.Cells[0].Value = temp0;
            btmrow.Cells[1].Value = temp1;
            dataGridView1.CurrentCell = dataGridView1[tcell.ColumnIndex, tcell.RowIndex + 1];
            IsEdit = true;
        }

        private void ScopeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Commits text still in the cell editor, which raises CellEndEdit so normalizing and
            // IsEdit apply before the caller reads DataString.
            dataGridView1.EndEdit();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, which is created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a grid that fills the form, with two centred, non-sortable columns limited to 20
        /// characters each. It attaches the context menu's Opening check and the three item
        /// handlers, and makes the form a fixed tool window that is kept out of the taskbar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle column1Style = new DataGridViewCellStyle();
            DataGridViewCellStyle column2Style = new DataGridViewCellStyle();
            this.dataGridView1 = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.删除行ToolStripMenuItem = new ToolStripMenuItem();
            this.上移ToolStripMenuItem = new ToolStripMenuItem();
            this.下移ToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.DefaultCellStyle.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dataGridView1.Size = new Size(248, 247);
            this.dataGridView1.TabIndex = 0;
            // 
            // Column1
            // 
            column1Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column1Style.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Column1.DefaultCellStyle = column1Style;
            this.Column1.FillWeight = 101.5228F;
            this.Column1.HeaderText = "第1列";
            this.Column1.MaxInputLength = 20;
            this.Column1.Name = "Column1";
            this.Column1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column2
            // 
            column2Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            column2Style.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.Column2.DefaultCellStyle = column2Style;
            this.Column2.FillWeight = 98.47716F;
            this.Column2.HeaderText = "第二列";
            this.Column2.MaxInputLength = 20;
            this.Column2.Name = "Column2";
            this.Column2.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.删除行ToolStripMenuItem,
            this.上移ToolStripMenuItem,
            this.下移ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(113, 70);
            this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // 删除行ToolStripMenuItem
            // 
            this.删除行ToolStripMenuItem.Name = "删除行ToolStripMenuItem";
            this.删除行ToolStripMenuItem.Size = new Size(112, 22);
            this.删除行ToolStripMenuItem.Text = "删除行";
            this.删除行ToolStripMenuItem.Click += new EventHandler(this.删除行ToolStripMenuItem_Click);
            // 
            // 上移ToolStripMenuItem
            // 
            this.上移ToolStripMenuItem.Name = "上移ToolStripMenuItem";
            this.上移ToolStripMenuItem.Size = new Size(112, 22);
            this.上移ToolStripMenuItem.Text = "上移";
            this.上移ToolStripMenuItem.Click += new EventHandler(this.上移ToolStripMenuItem_Click);
            // 
            // 下移ToolStripMenuItem
            // 
            this.下移ToolStripMenuItem.Name = "下移ToolStripMenuItem";
            this.下移ToolStripMenuItem.Size = new Size(112, 22);
            this.下移ToolStripMenuItem.Text = "下移";
            this.下移ToolStripMenuItem.Click += new EventHandler(this.下移ToolStripMenuItem_Click);
            // 
            // ScopeForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(248, 247);
            this.Controls.Add(this.dataGridView1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScopeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ScopeForm";
            this.FormClosing += new FormClosingEventHandler(this.ScopeForm_FormClosing);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
