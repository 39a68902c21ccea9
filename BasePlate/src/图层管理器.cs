/*
 * Modal dialog that asks for a layer name. OK stores the trimmed text, cut to at most 10
 * characters, in Layer and closes with DialogResult.OK; Cancel closes with DialogResult.Cancel and
 * leaves Layer as it was, the empty string if OK was never pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BasePlate
{
    public class 图层管理器 : Form
    {
        public string Layer;

        private IContainer components;
        private Label label1;
        internal TableLayoutPanel TableLayoutPanel1;
        internal Button OK_Button;
        internal Button Cancel_Button;
        private TextBox textBox1;

        public 图层管理器()
        {
            
            Layer = "";
            InitializeComponent();
            
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // "  wall  " becomes "wall", and a 12-character name keeps only its first 10
            // characters.
            Layer = textBox1.Text.Trim();
            if (Layer.Length > 10)
            {
                Layer = Layer.Substring(0, 10);
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            TableLayoutPanel1 = new TableLayoutPanel();
            OK_Button = new Button();
            Cancel_Button = new Button();
            textBox1 = new TextBox();
            TableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(29, 28);
            label1.Name = "label1";
            label1.Size = new Size(53, 12);
            label1.TabIndex = 0;
            label1.Text = "图层名:";
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TableLayoutPanel1.ColumnCount = 2;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            TableLayoutPanel1.Controls.Add(OK_Button, 0, 0);
            TableLayoutPanel1.Controls.Add(Cancel_Button, 1, 0);
            TableLayoutPanel1.Location = new Point(167, 70);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 1;
            TableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            TableLayoutPanel1.Size = new Size(161, 27);
            TableLayoutPanel1.TabIndex = 2;
            // 
            // OK_Button
            // 
            OK_Button.Anchor = AnchorStyles.None;
            OK_Button.Location = new Point(6, 3);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(67, 21);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "确定";
            OK_Button.Click += new EventHandler(OK_Button_Click);
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.None;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(87, 3);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(67, 21);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "取消";
            Cancel_Button.Click += new EventHandler(Cancel_Button_Click);
            // 
            // textBox1
            // 
            textBox1.Font = new Font("宋体", 12F);
            textBox1.Location = new Point(88, 21);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(240, 26);
            textBox1.TabIndex = 3;
            // 
            // 图层管理器
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(361, 109);
            Controls.Add(textBox1);
            Controls.Add(TableLayoutPanel1);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "图层管理器";
            StartPosition = FormStartPosition.CenterParent;
            Text = "新建图层";
            TableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
