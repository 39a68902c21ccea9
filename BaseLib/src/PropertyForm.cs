/*
 * Modal dialog for editing a list of (label, property name, type, value) tuples: the constructor
 * fills a ParameterControl with one row per tuple, and OK writes the edited values back into the
 * caller's list, while Cancel leaves it as it was.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BaseLib
{
    public class PropertyForm : Form
    {
        private ParameterControl parameterControl1;
        private Button button1;
        private Button button2;

        /// <summary>
        /// The caller's own list, not a copy; OK rewrites its entries in place.
        /// </summary>
        private List<Tuple<string, string, Type, Object>> tups;

        public PropertyForm(List<Tuple<string, string, Type, Object>> ss)
        {
            this.InitializeComponent();
            tups = ss;
            var names = new List<ParameterControl.ParameterItem>(tups.Count);
            for (int i = 0; i < tups.Count; i++)
            {
                names.Add(new ParameterControl.ParameterItem(tups[i].Item1, null, tups[i].Item3, tups[i].Item4));
            }
            this.parameterControl1.Fill(names);
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog once this handler returns.
            this.DialogResult = DialogResult.OK;
            // vals[i] is paired with tups[i], so values must come back in the order the rows were
            // filled.
            var vals = this.parameterControl1.GetValue(true);
            for (int i = 0; i < tups.Count; i++)
            {
                // Tuples are immutable, so each entry is replaced, keeping the first three items.
                tups[i] = new Tuple<string, string, Type, Object>(tups[i].Item1, tups[i].Item2, tups[i].Item3, vals[i]);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        #region 窗体设计器生成的代码
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.parameterControl1 = new BaseLib.ParameterControl();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // parameterControl1
            // 
            this.parameterControl1.AutoScroll = true;
            this.parameterControl1.Location = new System.Drawing.Point(19, 12);
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.Size = new System.Drawing.Size(258, 192);
            this.parameterControl1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(108, 226);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(202, 226);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // PropertyForm
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 268);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.parameterControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择性匹配";
            this.ResumeLayout(false);

        }

        #endregion
        #endregion


    }
}
