/*
 * A drop-down editor control for a JB_ZJ_2_2JJ value. Three list boxes offer the choices, and a
 * double click on any of them closes the drop-down through the editor service. Val then reads the
 * selections back into the value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WallColumn.柱大样;

namespace WallColumn.编辑器
{
    public class EControl1 : UserControl
    {
        private JB_ZJ_2_2JJ jb = new JB_ZJ_2_2JJ();
        /// <summary>
        /// Reading Val writes into jb in order. The first list sets JB by casting its text, and the
        /// second sets ZJ from ZAN.CDbl. A third-list choice replaces jb with a new instance parsed
        /// from JB, ZJ and that text joined together. Lists without a selection keep the
        /// constructor's values.
        /// </summary>
        public JB_ZJ_2_2JJ Val
        {
            get
            {
                string text;
                {
                    if (this.listBox1.SelectedIndex > -1)
                    {
                        text = this.listBox1.SelectedItem.ToString();
                        if (text != "")
                        {
                            this.jb.JB = (Enchor.JB)text;
                        }
                    }
                    if (this.listBox2.SelectedIndex > -1)
                    {
                        text = this.listBox2.SelectedItem.ToString();
                        if (text != "")
                        {
                            this.jb.ZJ = (float)Cherry.ZAN.CDbl(text);
                        }
                    }
                    if (this.listBox3.SelectedIndex > -1)
                    {
                        text = this.listBox3.SelectedItem.ToString();
                        if (text != "")
                        {
                            this.jb = new JB_ZJ_2_2JJ((string)this.jb.JB + this.jb.ZJ + text);
                        }
                    }
                    return this.jb;
                }
            }
        }

        /// <summary>
        /// Supplied by the constructor; every double-click handler calls CloseDropDown on it.
        /// </summary>
        private IWindowsFormsEditorService edSvc = null;

        private IContainer components = null;

        private ListBox listBox1;

        private ListBox listBox2;

        private ListBox listBox3;

        public EControl1(IWindowsFormsEditorService e, JB_ZJ_2_2JJ j)
        {
            InitializeComponent();
            this.edSvc = e;
            this.jb = j;
        }

        private void listBox3_DoubleClick(object sender, EventArgs e)
        {
            this.edSvc.CloseDropDown();
        }

        private void listBox2_DoubleClick(object sender, EventArgs e)
        {
            this.edSvc.CloseDropDown();
        }

        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            this.edSvc.CloseDropDown();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The three lists sit side by side at x 0, 23 and 53, all 116 high, filling the 146-wide
        /// control.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new ListBox();
            this.listBox2 = new ListBox();
            this.listBox3 = new ListBox();
            base.SuspendLayout();
            this.listBox1.Font = new Font("宋体", 12f);
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 16;
            this.listBox1.Items.AddRange(new object[]
            {
                "九",
                "六",
                "改造(壳体柱子)",
                "改造(实体柱子)"
            });
            this.listBox1.Location = new Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(20, 116);
            this.listBox1.TabIndex = 1;
            this.listBox1.DoubleClick += this.listBox1_DoubleClick;
            this.listBox2.Font = new Font("宋体", 12f);
            this.listBox2.FormattingEnabled = true;
            this.listBox2.ItemHeight = 16;
            this.listBox2.Items.AddRange(new object[]
            {
                "5",
                "6",
                "7",
                "8",
                "9",
                "10",
                "12"
            });
            this.listBox2.Location = new Point(23, 0);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new Size(26, 116);
            this.listBox2.TabIndex = 2;
            this.listBox2.DoubleClick += this.listBox2_DoubleClick;
            this.listBox3.Font = new Font("宋体", 12f);
            this.listBox3.FormattingEnabled = true;
            this.listBox3.ItemHeight = 16;
            this.listBox3.Items.AddRange(new object[]
            {
                "(b1*h1+2b2h2)",
                "(b2*h2+2b1h1)",
                "(b1*h1+2b1h2+4b2h2)",
                "(b2*h2+2b1h1+4b2h1)",
                "定向(b1*h1+2b1h2)",
                "定向(b2*h2+2b2h1)",
                "定向(b1*h1+4b1h2+4b2h2)"
            });
            this.listBox3.Location = new Point(53, 0);
            this.listBox3.Name = "listBox3";
            this.listBox3.Size = new Size(93, 116);
            this.listBox3.TabIndex = 3;
            this.listBox3.DoubleClick += this.listBox3_DoubleClick;
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.listBox3);
            base.Controls.Add(this.listBox2);
            base.Controls.Add(this.listBox1);
            base.Name = "EControl1";
            base.Size = new Size(146, 116);
            base.ResumeLayout(false);
        }
    }
}
