using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WallColumn
{
    //平法->连接示图
    public partial class ConnectForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            // Frees components only on an explicit dispose, because the image list is registered
            // in that container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.button_fang_gj = new System.Windows.Forms.ToolStripButton();
            this.comboBox_jbzj = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.button_jietou = new System.Windows.Forms.ToolStripButton();
            this.comboBox_Jt_type = new System.Windows.Forms.ToolStripComboBox();
            this.Label1 = new System.Windows.Forms.ToolStripLabel();
            this.textBox_jt_len = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.button_wangou = new System.Windows.Forms.ToolStripButton();
            this.textBox_wangou_len = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.button_toCAD = new System.Windows.Forms.ToolStripButton();
            this.Button_copy = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.button_yingyong = new System.Windows.Forms.ToolStripButton();
            this.drawing1 = new Cherry.Drawing();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.button_fang_gj,
            this.comboBox_jbzj,
            this.toolStripSeparator1,
            this.button_jietou,
            this.comboBox_Jt_type,
            this.Label1,
            this.textBox_jt_len,
            this.toolStripSeparator2,
            this.button_wangou,
            this.textBox_wangou_len,
            this.toolStripSeparator3,
            this.button_toCAD,
            this.Button_copy,
            this.toolStripSeparator5,
            this.button_yingyong});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(759, 27);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            //
            // button_fang_gj
            //
            this.button_fang_gj.ForeColor = System.Drawing.Color.MediumBlue;
            this.button_fang_gj.Image = ((System.Drawing.Image)(resources.GetObject("button_fang_gj.Image")));
            this.button_fang_gj.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_fang_gj.Name = "button_fang_gj";
            this.button_fang_gj.Size = new System.Drawing.Size(55, 24);
            this.button_fang_gj.Text = "放钢筋";
            this.button_fang_gj.ToolTipText = "放连接筋";
            this.button_fang_gj.Click += new System.EventHandler(this.toolStripButton1_Click);
            //
            // comboBox_jbzj
            //
            this.comboBox_jbzj.AutoSize = false;
            this.comboBox_jbzj.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox_jbzj.Items.AddRange(new object[] {
            "14",
            "18",
            "20",
            "25",
            "28",
            "32",
            "36",
            "40",
            "45",
            "50"});
            this.comboBox_jbzj.Name = "comboBox_jbzj";
            this.comboBox_jbzj.Size = new System.Drawing.Size(45, 27);
            this.comboBox_jbzj.Text = "14";
            this.comboBox_jbzj.ToolTipText = "连接筋直径";
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            //
            // button_jietou
            //
            this.button_jietou.ForeColor = System.Drawing.Color.MediumBlue;
            this.button_jietou.Image = ((System.Drawing.Image)(resources.GetObject("button_jietou.Image")));
            this.button_jietou.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_jietou.Name = "button_jietou";
            this.button_jietou.Size = new System.Drawing.Size(55, 24);
            this.button_jietou.Text = "节点";
            this.button_jietou.ToolTipText = "节点设计";
            this.button_jietou.Click += new System.EventHandler(this.toolStripButton2_Click);
            //
            // comboBox_Jt_type
            //
            this.comboBox_Jt_type.AutoSize = false;
            this.comboBox_Jt_type.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Jt_type.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox_Jt_type.Items.AddRange(new object[] {
            "1号节点",
            "2号节点",
            "3号节点",
            "4号节点",
            "5号节点"});
            this.comboBox_Jt_type.Name = "comboBox_Jt_type";
            this.comboBox_Jt_type.Size = new System.Drawing.Size(55, 27);
            this.comboBox_Jt_type.ToolTipText = "选择节点类型";
            //
            // Label1
            //
            this.Label1.ForeColor = System.Drawing.Color.Gray;
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(35, 24);
            this.Label1.Text = "长度:";
            this.Label1.ToolTipText = "输入延伸长度";
            //
            // textBox_jt_len
            //
            this.textBox_jt_len.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_jt_len.Name = "textBox_jt_len";
            this.textBox_jt_len.Size = new System.Drawing.Size(90, 27);
            this.textBox_jt_len.Text = "1500";
            this.textBox_jt_len.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox_jt_len.ToolTipText = "意外长度";
            this.textBox_jt_len.Visible = false;
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            //
            // button_wangou
            //
            this.button_wangou.ForeColor = System.Drawing.Color.MediumBlue;
            this.button_wangou.Image = ((System.Drawing.Image)(resources.GetObject("button_wangou.Image")));
            this.button_wangou.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_wangou.Name = "button_wangou";
            this.button_wangou.Size = new System.Drawing.Size(55, 24);
            this.button_wangou.Text = "忘沟";
            this.button_wangou.ToolTipText = "绘制忘沟加强配筋";
            this.button_wangou.Click += new System.EventHandler(this.toolStripButton3_Click);
            //
            // textBox_wangou_len
            //
            this.textBox_wangou_len.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox_wangou_len.Name = "textBox_wangou_len";
            this.textBox_wangou_len.Size = new System.Drawing.Size(90, 27);
            this.textBox_wangou_len.Text = "2100";
            this.textBox_wangou_len.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox_wangou_len.ToolTipText = "两端延伸";
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 27);
            //
            // button_toCAD
            //
            this.button_toCAD.Image = ((System.Drawing.Image)(resources.GetObject("button_toCAD.Image")));
            this.button_toCAD.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_toCAD.Name = "button_toCAD";
            this.button_toCAD.Size = new System.Drawing.Size(57, 24);
            this.button_toCAD.Text = "图纸";
            this.button_toCAD.ToolTipText = "绘制CAD图纸";
            this.button_toCAD.Click += new System.EventHandler(this.toolStripButton4_Click);
            //
            // Button_copy
            //
            this.Button_copy.Image = ((System.Drawing.Image)(resources.GetObject("Button_copy.Image")));
            this.Button_copy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Button_copy.Name = "Button_copy";
            this.Button_copy.Size = new System.Drawing.Size(55, 24);
            this.Button_copy.Text = "替换";
            this.Button_copy.Click += new System.EventHandler(this.toolStripButton5_Click);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 27);
            //
            // button_yingyong
            //
            this.button_yingyong.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_yingyong.Image = ((System.Drawing.Image)(resources.GetObject("button_yingyong.Image")));
            this.button_yingyong.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_yingyong.Name = "button_yingyong";
            this.button_yingyong.Size = new System.Drawing.Size(76, 24);
            this.button_yingyong.Text = "应用修改";
            this.button_yingyong.Click += new System.EventHandler(this.toolStripButton8_Click);
            //
            // drawing1
            //
            this.drawing1.BackColor = System.Drawing.Color.Black;
            this.drawing1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drawing1.Location = new System.Drawing.Point(0, 27);
            this.drawing1.MousePoint2 = new System.Drawing.Point(0, 0);
            this.drawing1.Name = "drawing1";
            this.drawing1.Ortho3D_Angle_X = 0;
            this.drawing1.Ortho3D_Angle_Y = 0;
            this.drawing1.Ortho3D_Angle_Z = 0;
            this.drawing1.Record_Allow = false;
            this.drawing1.ShowType = false;
            this.drawing1.Size = new System.Drawing.Size(759, 411);
            this.drawing1.TabIndex = 1;
            //
            // statusStrip1
            //
            this.statusStrip1.Location = new System.Drawing.Point(0, 438);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(759, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            //
            // imageList1
            //
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "not_apply.ico");
            this.imageList1.Images.SetKeyName(1, "JiYing.ico");
            //
            // ConnectForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(759, 460);
            this.Controls.Add(this.drawing1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ConnectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "墙柱施工图-选择构件";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConnectForm_FormClosing);
            this.Load += new System.EventHandler(this.连接示图_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// The order of imageList1 images matters: index 0 shows the off state and index 1 the on
        /// state of applyLJ.
        /// </summary>
        private ToolStrip toolStrip1;
        private ToolStripButton button_fang_gj;
        private Cherry.Drawing drawing1;
        private StatusStrip statusStrip1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripComboBox comboBox_Jt_type;
        private ToolStripTextBox textBox_jt_len;
        private ToolStripButton button_jietou;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripComboBox comboBox_jbzj;
        private ToolStripTextBox textBox_wangou_len;
        private ToolStripButton button_wangou;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton button_toCAD;
        private ToolStripButton button_yingyong;
        private ImageList imageList1;
        private ToolStripButton Button_copy;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripLabel Label1;
    }
}
