/*
 * A small dialog that shows the shared setting WallData.xtSetting.num_gdgu in a masked box when
 * built, then writes the parsed value back to that same field and closes when OK is clicked.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using WallColumn;

namespace WallColumn.输出料表
{
	public class Form固定箍 : System.Windows.Forms.Form
	{
		System.ComponentModel.IContainer components;
		System.Windows.Forms.MaskedTextBox textBox_gdgu;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Form固定箍()
		{
			components = null;
			InitializeComponent();
			// This runs after InitializeComponent so the stored count replaces the text the
			// designer set.
			textBox_gdgu.Text = WallData.xtSetting.num_gdgu + "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void buttonOK_Click(object sender, EventArgs e)
		{

			// If parsing fails, TryParse writes 0 into num_gdgu, so an empty box sets the count to
			// zero instead of keeping the old value.
			int.TryParse(textBox_gdgu.Text, out WallData.xtSetting.num_gdgu);

			Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Nothing in this class assigns components after the constructor sets it to null, so
			// only the base disposal runs.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void InitializeComponent()
		{
			textBox_gdgu = new System.Windows.Forms.MaskedTextBox();
			buttonOK = new System.Windows.Forms.Button();
			label3 = new System.Windows.Forms.Label();

			this.SuspendLayout();
			// 
			// textBox_gdgu
			// 
			this.textBox_gdgu.Location = new System.Drawing.Point(55, 59);
			this.textBox_gdgu.Mask = Resources.StringTable.GetString(4352);
			this.textBox_gdgu.Name = Resources.StringTable.GetString(4360);
			this.textBox_gdgu.PromptChar = ' ';
			this.textBox_gdgu.Size = new System.Drawing.Size(50, 21);
			this.textBox_gdgu.TabIndex = 110;
			this.textBox_gdgu.Text = Resources.StringTable.GetString(4388);
			this.textBox_gdgu.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(46, 104);
			this.buttonOK.Name = Resources.StringTable.GetString(4394);
			this.buttonOK.Size = new System.Drawing.Size(76, 27);
			this.buttonOK.TabIndex = 111;
			this.buttonOK.Text = Resources.StringTable.GetString(4414);
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(buttonOK_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(53, 34);
			this.label3.Name = Resources.StringTable.GetString(4422);
			this.label3.Size = new System.Drawing.Size(65, 12);
			this.label3.TabIndex = 112;
			this.label3.Text = Resources.StringTable.GetString(4438);
			// 
			// Form固定箍
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(168, 158);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBox_gdgu);
			this.Name = Resources.StringTable.GetString(4452);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Resources.StringTable.GetString(4470);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Label label3;
	}
}
