#region
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace WallColumn.柱大样绘制
{
    partial class Form1 : global::System.Windows.Forms.Form
    {
        /// <summary>
        ///     必需的设计器变量。
        /// </summary>
        IContainer components = null;

        /// <summary>
        ///     清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">
        ///     如果应释放托管资源，为 true；否则为 false。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if ((disposing) && (this.components != null)) this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     设计器支持所需的方法 - 不要修改
        ///     使用代码编辑器修改此方法的内容。
        /// </summary>
        void InitializeComponent()
        {
            this.label1 = new global::System.Windows.Forms.Label();
            this.numericUpDown1 = new global::System.Windows.Forms.NumericUpDown();
            this.确定 = new global::System.Windows.Forms.Button();
            this.取消 = new global::System.Windows.Forms.Button();
            ((global::System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(45, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "直角转角长L";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(128, 29);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(63, 21);
            this.numericUpDown1.TabIndex = 1;
            this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numericUpDown1.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // 确定
            // 
            this.确定.Location = new System.Drawing.Point(47, 66);
            this.确定.Name = "确定";
            this.确定.Size = new System.Drawing.Size(66, 23);
            this.确定.TabIndex = 2;
            this.确定.Text = "确定(&E)";
            this.确定.UseVisualStyleBackColor = true;
            this.确定.Click += new global::System.EventHandler(this.确定_Click);
            // 
            // 取消
            // 
            this.取消.Location = new System.Drawing.Point(128, 66);
            this.取消.Name = "取消";
            this.取消.Size = new System.Drawing.Size(66, 23);
            this.取消.TabIndex = 3;
            this.取消.Text = "取消(&C)";
            this.取消.UseVisualStyleBackColor = true;
            this.取消.Click += new global::System.EventHandler(this.取消_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(236, 110);
            this.Controls.Add(this.取消);
            this.Controls.Add(this.确定);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "直角转角角";
            this.TopMost = true;
            ((global::System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        global::System.Windows.Forms.Label label1;
        global::System.Windows.Forms.NumericUpDown numericUpDown1;
        global::System.Windows.Forms.Button 确定;
        global::System.Windows.Forms.Button 取消;
    }
}
