using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Forming
{
    partial class Forming
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

            SuspendLayout();
            // 
            // Forming
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "Forming";
            Load += new EventHandler(Forming_Load);
            ResumeLayout(false);
        }
    }
}
