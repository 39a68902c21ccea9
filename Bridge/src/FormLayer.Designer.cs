using Grand;

using Snow;

using Lorvinia;



namespace Bridge

{

    partial class FormLayer

    {

        private System.ComponentModel.IContainer components = null;

        private LayerListBox layerListBox1;

        private System.Windows.Forms.Label label1;

        private ColorPanel colorPanel1;

        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.Button BtnQueDing;

        private System.Windows.Forms.TextBox TxtLayer;

        private System.Windows.Forms.Label label3;

        private System.Windows.Forms.Button BtnQuXiao;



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

            this.label1 = new System.Windows.Forms.Label();

            this.label2 = new System.Windows.Forms.Label();

            this.BtnQueDing = new System.Windows.Forms.Button();

            this.TxtLayer = new System.Windows.Forms.TextBox();

            this.label3 = new System.Windows.Forms.Label();

            this.BtnQuXiao = new System.Windows.Forms.Button();

            this.colorPanel1 = new ColorPanel();

            this.layerListBox1 = new LayerListBox();

            this.SuspendLayout();

            this.label1.AutoSize = true;

            this.label1.Location = new System.Drawing.Point(39, 9);

            this.label1.Name = "";

            this.label1.Size = new System.Drawing.Size(53, 12);

            this.label1.TabIndex = 1;

            this.label1.Text = "";

            this.label2.AutoSize = true;

            this.label2.Location = new System.Drawing.Point(165, 9);

            this.label2.Name = "";

            this.label2.Size = new System.Drawing.Size(53, 12);

            this.label2.TabIndex = 3;

            this.label2.Text = "";

            this.BtnQueDing.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            this.BtnQueDing.Location = new System.Drawing.Point(68, 220);

            this.BtnQueDing.Name = "";

            this.BtnQueDing.Size = new System.Drawing.Size(75, 23);

            this.BtnQueDing.TabIndex = 4;

            this.BtnQueDing.Text = "";

            this.BtnQueDing.UseVisualStyleBackColor = true;

            this.BtnQueDing.Click += new System.EventHandler(this.BtnQueDing_Click);

            this.TxtLayer.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            this.TxtLayer.Location = new System.Drawing.Point(88, 186);

            this.TxtLayer.Name = "";

            this.TxtLayer.Size = new System.Drawing.Size(164, 21);

            this.TxtLayer.TabIndex = 5;

            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            this.label3.AutoSize = true;

            this.label3.Location = new System.Drawing.Point(34, 190);

            this.label3.Name = "";

            this.label3.Size = new System.Drawing.Size(53, 12);

            this.label3.TabIndex = 6;

            this.label3.Text = "";

            this.BtnQuXiao.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            this.BtnQuXiao.Location = new System.Drawing.Point(149, 220);

            this.BtnQuXiao.Name = "";

            this.BtnQuXiao.Size = new System.Drawing.Size(75, 23);

            this.BtnQuXiao.TabIndex = 7;

            this.BtnQuXiao.Text = "";

            this.BtnQuXiao.UseVisualStyleBackColor = true;

            this.BtnQuXiao.Click += new System.EventHandler(this.BtnQuXiao_Click);

            this.colorPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            this.colorPanel1.Location = new System.Drawing.Point(153, 26);

            this.colorPanel1.Name = "";

            this.colorPanel1.Size = new System.Drawing.Size(122, 144);

            this.colorPanel1.TabIndex = 2;

            this.layerListBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;

            this.layerListBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

            this.layerListBox1.FormattingEnabled = true;

            this.layerListBox1.ItemHeight = 20;

            this.layerListBox1.Location = new System.Drawing.Point(10, 26);

            this.layerListBox1.Name = "";

            this.layerListBox1.Size = new System.Drawing.Size(134, 144);

            this.layerListBox1.TabIndex = 0;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.ClientSize = new System.Drawing.Size(289, 255);

            this.Controls.Add(this.BtnQuXiao);

            this.Controls.Add(this.label3);

            this.Controls.Add(this.TxtLayer);

            this.Controls.Add(this.BtnQueDing);

            this.Controls.Add(this.label2);

            this.Controls.Add(this.colorPanel1);

            this.Controls.Add(this.label1);

            this.Controls.Add(this.layerListBox1);

            this.MaximizeBox = false;

            this.MaximumSize = new System.Drawing.Size(305, 1500);

            this.MinimizeBox = false;

            this.MinimumSize = new System.Drawing.Size(305, 200);

            this.Name = "";

            this.ShowIcon = false;

            this.ShowInTaskbar = false;

            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

            this.Text = "";

            this.TopMost = true;

            this.ResumeLayout(false);

            this.PerformLayout();

        }

    }

}
