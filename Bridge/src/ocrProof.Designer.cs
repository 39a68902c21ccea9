namespace Bridge
{
    partial class OcrProof
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.BtnAll = new System.Windows.Forms.Button();
            this.BtnOne = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.TxtHeight = new System.Windows.Forms.TextBox();
            this.TxtLayer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_shiqu_color = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.OcrList = new OCREditListBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(240, 240);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.textBox1.Font = new System.Drawing.Font("", 12F);
            this.textBox1.Location = new System.Drawing.Point(1, 329);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(240, 81);
            this.textBox1.TabIndex = 2;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // BtnAll
            // 
            this.BtnAll.Location = new System.Drawing.Point(154, 277);
            this.BtnAll.Name = "BtnAll";
            this.BtnAll.Size = new System.Drawing.Size(84, 25);
            this.BtnAll.TabIndex = 3;
            this.BtnAll.Text = "";
            this.BtnAll.UseVisualStyleBackColor = true;
            this.BtnAll.Click += new System.EventHandler(this.BtnAll_Click);
            // 
            // BtnOne
            // 
            this.BtnOne.Location = new System.Drawing.Point(154, 249);
            this.BtnOne.Name = "BtnOne";
            this.BtnOne.Size = new System.Drawing.Size(84, 25);
            this.BtnOne.TabIndex = 4;
            this.BtnOne.Text = "";
            this.BtnOne.UseVisualStyleBackColor = true;
            this.BtnOne.Click += new System.EventHandler(this.BtnOne_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 255);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "";
            // 
            // TxtHeight
            // 
            this.TxtHeight.Location = new System.Drawing.Point(61, 251);
            this.TxtHeight.Name = "TxtHeight";
            this.TxtHeight.Size = new System.Drawing.Size(86, 21);
            this.TxtHeight.TabIndex = 9;
            this.TxtHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtHeight.Validated += new System.EventHandler(this.TxtHeight_Validated);
            // 
            // TxtLayer
            // 
            this.TxtLayer.Location = new System.Drawing.Point(61, 279);
            this.TxtLayer.Name = "TxtLayer";
            this.TxtLayer.Size = new System.Drawing.Size(86, 21);
            this.TxtLayer.TabIndex = 11;
            this.TxtLayer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TxtLayer.Validated += new System.EventHandler(this.TxtLayer_Validated);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 283);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "";
            // 
            // comboBox_shiqu_color
            // 
            this.comboBox_shiqu_color.BackColor = System.Drawing.Color.White;
            this.comboBox_shiqu_color.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBox_shiqu_color.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_shiqu_color.FormattingEnabled = true;
            this.comboBox_shiqu_color.Items.AddRange(new object[] {
            "",
            "",
            "",
            "",
            "",
            "",
            ""});
            this.comboBox_shiqu_color.Location = new System.Drawing.Point(61, 305);
            this.comboBox_shiqu_color.Name = "comboBox_shiqu_color";
            this.comboBox_shiqu_color.Size = new System.Drawing.Size(86, 22);
            this.comboBox_shiqu_color.TabIndex = 12;
            this.comboBox_shiqu_color.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox_shiqu_color_DrawItem);
            this.comboBox_shiqu_color.SelectedIndexChanged += new System.EventHandler(this.comboBox_shiqu_color_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 310);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 13;
            this.label3.Text = "";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Location = new System.Drawing.Point(156, 308);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(84, 16);
            this.checkBox1.TabIndex = 14;
            this.checkBox1.Text = "";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // OcrList
            // 
            this.OcrList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.OcrList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.OcrList.FormattingEnabled = true;
            this.OcrList.ItemHeight = 25;
            this.OcrList.Location = new System.Drawing.Point(247, 6);
            this.OcrList.Name = "OcrList";
            this.OcrList.Size = new System.Drawing.Size(469, 404);
            this.OcrList.TabIndex = 7;
            this.OcrList.SelectedIndexChanged += new System.EventHandler(this.OcrList_SelectedIndexChanged);
            // 
            // OcrProof
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBox_shiqu_color);
            this.Controls.Add(this.TxtLayer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TxtHeight);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BtnOne);
            this.Controls.Add(this.BtnAll);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.OcrList);
            this.Name = "OcrProof";
            this.Size = new System.Drawing.Size(719, 414);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button BtnAll;
        private System.Windows.Forms.Button BtnOne;
        private OCREditListBox OcrList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TxtHeight;
        private System.Windows.Forms.TextBox TxtLayer;
        private System.Windows.Forms.Label label2;
        internal System.Windows.Forms.ComboBox comboBox_shiqu_color;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
