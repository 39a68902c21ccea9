using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Enchor;
using Cherry;
using Bamboo;

namespace WallColumn
{
    public partial class FormDaYanEdit : Form
    {
        #region 组建代码

        /// <summary>
        /// Holds the designer-created components that Dispose releases.
        /// </summary>
        private IContainer components = null;
        private ToolStrip toolStrip1;
        private ToolStripButton button_kuangxuan;
        private ToolStripButton button_fang;
        /// <summary>
        /// Canvas holding every entity being edited; Back reads the bars, stirrups and labelings
        /// from it and then clears it.
        /// </summary>
        private Drawing drawing;
        private ToolStripButton button_dianhui_gujin;
        private ToolStripButton button_jiaojin;
        private ToolStripButton button_juxing_gujin;
        private ToolStripButton button_changduan;
        private ToolStripButton button_biaozhu;
        /// <summary>
        /// Its text is read as the bar spec by the place, spread, box-select and corner handlers,
        /// which refuse a zero diameter.
        /// </summary>
        private ToolStripComboBox textBox_jbzj;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton button_junfen;
        private ToolStripButton button_duiqi;
        private ToolStripTextBox textBox_gujin;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton button_line;
        private ToolStripButton button_pianyi;
        private ToolStripDropDownButton toolStripDropDownButton2;
        /// <summary>
        /// These menu items share one click handler, which reads each item's Tag, "0" to "3", as
        /// the hook mode.
        /// </summary>
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem 无ToolStripMenuItem;
        private ToolStripLabel toolStripLabel1;
        private ToolStripTextBox textBox_hexingu;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel toolStripLabel2;
        private ToolStripButton button_Back;
        private ToolStripSeparator toolStripSeparator5;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose; the base class is always
            // called.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDaYanEdit));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.button_Back = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.textBox_jbzj = new System.Windows.Forms.ToolStripComboBox();
            this.button_fang = new System.Windows.Forms.ToolStripButton();
            this.button_junfen = new System.Windows.Forms.ToolStripButton();
            this.button_kuangxuan = new System.Windows.Forms.ToolStripButton();
            this.button_jiaojin = new System.Windows.Forms.ToolStripButton();
            this.button_duiqi = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.button_dianhui_gujin = new System.Windows.Forms.ToolStripButton();
            this.button_juxing_gujin = new System.Windows.Forms.ToolStripButton();
            this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.无ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.button_changduan = new System.Windows.Forms.ToolStripButton();
            this.button_biaozhu = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.textBox_gujin = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.textBox_hexingu = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.button_line = new System.Windows.Forms.ToolStripButton();
            this.button_pianyi = new System.Windows.Forms.ToolStripButton();
            this.drawing = new Cherry.Drawing();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.button_Back,
            this.toolStripSeparator5,
            this.textBox_jbzj,
            this.button_fang,
            this.button_junfen,
            this.button_kuangxuan,
            this.button_jiaojin,
            this.button_duiqi,
            this.toolStripSeparator3,
            this.button_dianhui_gujin,
            this.button_juxing_gujin,
            this.toolStripDropDownButton2,
            this.toolStripSeparator4,
            this.button_changduan,
            this.button_biaozhu,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.textBox_gujin,
            this.toolStripLabel1,
            this.textBox_hexingu,
            this.toolStripSeparator1,
            this.button_line,
            this.button_pianyi});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1100, 31);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // button_Back
            // 
            this.button_Back.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.button_Back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_Back.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_Back.ForeColor = System.Drawing.Color.White;
            this.button_Back.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_Back.Margin = new System.Windows.Forms.Padding(2, 1, 5, 2);
            this.button_Back.Name = "button_Back";
            this.button_Back.Size = new System.Drawing.Size(52, 28);
            this.button_Back.Text = "退出";
            this.button_Back.ToolTipText = "退出大样编辑";
            this.button_Back.Click += new System.EventHandler(this.button_Back_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            // 
            // textBox_jbzj
            // 
            this.textBox_jbzj.AutoSize = false;
            this.textBox_jbzj.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.textBox_jbzj.Font = new System.Drawing.Font("宋体", 10F);
            this.textBox_jbzj.Items.AddRange(new object[] {
            "2，※×",
            "3，※×",
            "4，※×",
            "5，※×",
            "6，※×",
            "7，※×",
            "8，※×",
            "10，※×",
            "12，※×",
            "14，※×",
            "16，※×",
            "18，※×"});
            this.textBox_jbzj.Margin = new System.Windows.Forms.Padding(5, 0, 1, 0);
            this.textBox_jbzj.Name = "textBox_jbzj";
            this.textBox_jbzj.Size = new System.Drawing.Size(50, 27);
            this.textBox_jbzj.Text = "2，※×";
            this.textBox_jbzj.ToolTipText = "请选择箍筋配筋规格";
            // 
            // button_fang
            // 
            this.button_fang.Image = ((System.Drawing.Image)(resources.GetObject("button_fang.Image")));
            this.button_fang.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_fang.Name = "button_fang";
            this.button_fang.Size = new System.Drawing.Size(60, 28);
            this.button_fang.Text = "放置";
            this.button_fang.ToolTipText = "放置柱筋";
            this.button_fang.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // button_junfen
            // 
            this.button_junfen.Image = ((System.Drawing.Image)(resources.GetObject("button_junfen.Image")));
            this.button_junfen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_junfen.Name = "button_junfen";
            this.button_junfen.Size = new System.Drawing.Size(60, 28);
            this.button_junfen.Text = "均分";
            this.button_junfen.ToolTipText = "按上选配筋规格均匀放置柱筋";
            this.button_junfen.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // button_kuangxuan
            // 
            this.button_kuangxuan.Image = ((System.Drawing.Image)(resources.GetObject("button_kuangxuan.Image")));
            this.button_kuangxuan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_kuangxuan.Name = "button_kuangxuan";
            this.button_kuangxuan.Size = new System.Drawing.Size(60, 28);
            this.button_kuangxuan.Text = "框选";
            this.button_kuangxuan.ToolTipText = "框选放置柱筋";
            this.button_kuangxuan.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // button_jiaojin
            // 
            this.button_jiaojin.Image = ((System.Drawing.Image)(resources.GetObject("button_jiaojin.Image")));
            this.button_jiaojin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_jiaojin.Name = "button_jiaojin";
            this.button_jiaojin.Size = new System.Drawing.Size(60, 28);
            this.button_jiaojin.Text = "角筋";
            this.button_jiaojin.ToolTipText = "放置角筋";
            this.button_jiaojin.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // button_duiqi
            // 
            this.button_duiqi.Image = ((System.Drawing.Image)(resources.GetObject("button_duiqi.Image")));
            this.button_duiqi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_duiqi.Name = "button_duiqi";
            this.button_duiqi.Size = new System.Drawing.Size(60, 28);
            this.button_duiqi.Text = "对齐";
            this.button_duiqi.ToolTipText = "将柱筋对齐到轮廓线";
            this.button_duiqi.Click += new System.EventHandler(this.toolStripButton12_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // button_dianhui_gujin
            // 
            this.button_dianhui_gujin.Image = ((System.Drawing.Image)(resources.GetObject("button_dianhui_gujin.Image")));
            this.button_dianhui_gujin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_dianhui_gujin.Name = "button_dianhui_gujin";
            this.button_dianhui_gujin.Size = new System.Drawing.Size(48, 28);
            this.button_dianhui_gujin.Text = "点绘";
            this.button_dianhui_gujin.ToolTipText = "点绘箍筋";
            this.button_dianhui_gujin.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // button_juxing_gujin
            // 
            this.button_juxing_gujin.Image = ((System.Drawing.Image)(resources.GetObject("button_juxing_gujin.Image")));
            this.button_juxing_gujin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_juxing_gujin.Name = "button_juxing_gujin";
            this.button_juxing_gujin.Size = new System.Drawing.Size(48, 28);
            this.button_juxing_gujin.Text = "框绘";
            this.button_juxing_gujin.ToolTipText = "框绘箍筋";
            this.button_juxing_gujin.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripMenuItem4,
            this.无ToolStripMenuItem});
            this.toolStripDropDownButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new System.Drawing.Size(37, 28);
            this.toolStripDropDownButton2.Text = "l";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(121, 22);
            this.toolStripMenuItem2.Tag = "0";
            this.toolStripMenuItem2.Text = "左弯钩";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(121, 22);
            this.toolStripMenuItem3.Tag = "1";
            this.toolStripMenuItem3.Text = "右弯钩";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(121, 22);
            this.toolStripMenuItem4.Tag = "2";
            this.toolStripMenuItem4.Text = "两端弯钩";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // 无ToolStripMenuItem
            // 
            this.无ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("无ToolStripMenuItem.Image")));
            this.无ToolStripMenuItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.无ToolStripMenuItem.Name = "无ToolStripMenuItem";
            this.无ToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.无ToolStripMenuItem.Tag = "3";
            this.无ToolStripMenuItem.Text = "无";
            this.无ToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // button_changduan
            // 
            this.button_changduan.Image = ((System.Drawing.Image)(resources.GetObject("button_changduan.Image")));
            this.button_changduan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_changduan.Name = "button_changduan";
            this.button_changduan.Size = new System.Drawing.Size(60, 28);
            this.button_changduan.Text = "长短筋";
            this.button_changduan.ToolTipText = "为柱筋设置长短筋";
            this.button_changduan.Visible = false;
            this.button_changduan.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // button_biaozhu
            // 
            this.button_biaozhu.Image = ((System.Drawing.Image)(resources.GetObject("button_biaozhu.Image")));
            this.button_biaozhu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_biaozhu.Name = "button_biaozhu";
            this.button_biaozhu.Size = new System.Drawing.Size(60, 28);
            this.button_biaozhu.Text = "标注";
            this.button_biaozhu.ToolTipText = "放置箍筋原位标注";
            this.button_biaozhu.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(32, 28);
            this.toolStripLabel2.Text = "箍筋";
            // 
            // textBox_gujin
            // 
            this.textBox_gujin.ForeColor = System.Drawing.Color.Blue;
            this.textBox_gujin.Name = "textBox_gujin";
            this.textBox_gujin.Size = new System.Drawing.Size(105, 31);
            this.textBox_gujin.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox_gujin.Leave += new System.EventHandler(this.toolStripTextBox2_Leave);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Margin = new System.Windows.Forms.Padding(3, 1, 0, 2);
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(44, 28);
            this.toolStripLabel1.Text = "核心箍";
            // 
            // textBox_hexingu
            // 
            this.textBox_hexingu.ForeColor = System.Drawing.Color.Blue;
            this.textBox_hexingu.Name = "textBox_hexingu";
            this.textBox_hexingu.Size = new System.Drawing.Size(70, 31);
            this.textBox_hexingu.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // button_line
            // 
            this.button_line.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_line.Image = ((System.Drawing.Image)(resources.GetObject("button_line.Image")));
            this.button_line.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_line.Name = "button_line";
            this.button_line.Size = new System.Drawing.Size(28, 28);
            this.button_line.Text = "线";
            this.button_line.Click += new System.EventHandler(this.toolStripButton16_Click);
            // 
            // button_pianyi
            // 
            this.button_pianyi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.button_pianyi.Image = ((System.Drawing.Image)(resources.GetObject("button_pianyi.Image")));
            this.button_pianyi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_pianyi.Name = "button_pianyi";
            this.button_pianyi.Size = new System.Drawing.Size(28, 28);
            this.button_pianyi.Text = "撇";
            this.button_pianyi.Click += new System.EventHandler(this.toolStripButton17_Click);
            // 
            // drawing
            // 
            this.drawing.BackColor = System.Drawing.Color.Black;
            this.drawing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drawing.Location = new System.Drawing.Point(0, 31);
            this.drawing.Margin = new System.Windows.Forms.Padding(4);
            this.drawing.MousePoint2 = new System.Drawing.Point(0, 0);
            this.drawing.Name = "drawing";
            this.drawing.Ortho3D_Angle_X = 0;
            this.drawing.Ortho3D_Angle_Y = 0;
            this.drawing.Ortho3D_Angle_Z = 0;
            this.drawing.Record_Allow = false;
            this.drawing.ShowType = false;
            this.drawing.Size = new System.Drawing.Size(1100, 631);
            this.drawing.TabIndex = 0;
            // 
            // DaYanForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1100, 662);
            this.Controls.Add(this.drawing);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DaYanForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "柱大样编辑";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DaYanForm_FormClosing);
            this.Load += new System.EventHandler(this.DaYanForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormDaYanEdit_KeyDown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
