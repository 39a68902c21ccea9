namespace CADTool
{
    partial class CageForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CageForm));
            this.textBox_lxg2 = new System.Windows.Forms.TextBox();
            this.textBox_pzd = new System.Windows.Forms.TextBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.textBox_jmq = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.textBox_dwz = new System.Windows.Forms.TextBox();
            this.textBox_ftccc = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_ftcj = new System.Windows.Forms.TextBox();
            this.textBox_bhc = new System.Windows.Forms.TextBox();
            this.textBox_mcsl = new System.Windows.Forms.TextBox();
            this.生成料表 = new System.Windows.Forms.Button();
            this.textBox_Lae = new System.Windows.Forms.TextBox();
            this.textBox_zjc = new System.Windows.Forms.TextBox();
            this.textBox_zhuj = new System.Windows.Forms.TextBox();
            this.textBox_lxg1 = new System.Windows.Forms.TextBox();
            this.textBox_jjg = new System.Windows.Forms.TextBox();
            this.textBox_zzj = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.zx_la = new System.Windows.Forms.ComboBox();
            this.zx_pj = new System.Windows.Forms.TextBox();
            this.zx_hc = new System.Windows.Forms.TextBox();
            this.zx_guj = new System.Windows.Forms.TextBox();
            this.zx_nj = new System.Windows.Forms.TextBox();
            this.zx_cd = new System.Windows.Forms.TextBox();
            this.textBox_zxbhc = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.桩芯生成料表 = new System.Windows.Forms.Button();
            this.textBox_sl = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox_mc = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox_lxg2
            // 
            this.textBox_lxg2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_lxg2.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBox_lxg2.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2392), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_lxg2.ForeColor = System.Drawing.Color.Blue;
            this.textBox_lxg2.Location = new System.Drawing.Point(57, 184);
            this.textBox_lxg2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_lxg2.Name = StringResolver.Lookup.SoftInfo(2404);
            this.textBox_lxg2.Size = new System.Drawing.Size(125, 17);
            this.textBox_lxg2.TabIndex = 43;
            this.textBox_lxg2.Text = StringResolver.Lookup.SoftInfo(2432);
            this.textBox_lxg2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_pzd
            // 
            this.textBox_pzd.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2448), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_pzd.ForeColor = System.Drawing.Color.Blue;
            this.textBox_pzd.Location = new System.Drawing.Point(28, 395);
            this.textBox_pzd.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_pzd.Name = StringResolver.Lookup.SoftInfo(2460);
            this.textBox_pzd.Size = new System.Drawing.Size(40, 24);
            this.textBox_pzd.TabIndex = 38;
            this.textBox_pzd.Text = StringResolver.Lookup.SoftInfo(2486);
            this.textBox_pzd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.BackColor = System.Drawing.Color.Transparent;
            this.checkBox2.Location = new System.Drawing.Point(98, 400);
            this.checkBox2.Name = StringResolver.Lookup.SoftInfo(2496);
            this.checkBox2.Size = new System.Drawing.Size(48, 16);
            this.checkBox2.TabIndex = 42;
            this.checkBox2.Text = StringResolver.Lookup.SoftInfo(2518);
            this.checkBox2.UseVisualStyleBackColor = false;
            // 
            // textBox_jmq
            // 
            this.textBox_jmq.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2526), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_jmq.ForeColor = System.Drawing.Color.Blue;
            this.textBox_jmq.Location = new System.Drawing.Point(329, 99);
            this.textBox_jmq.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_jmq.Name = StringResolver.Lookup.SoftInfo(2538);
            this.textBox_jmq.Size = new System.Drawing.Size(60, 24);
            this.textBox_jmq.TabIndex = 41;
            this.textBox_jmq.Text = StringResolver.Lookup.SoftInfo(2564);
            this.textBox_jmq.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.BackColor = System.Drawing.Color.Transparent;
            this.checkBox1.Location = new System.Drawing.Point(73, 259);
            this.checkBox1.Name = StringResolver.Lookup.SoftInfo(2574);
            this.checkBox1.Size = new System.Drawing.Size(84, 16);
            this.checkBox1.TabIndex = 40;
            this.checkBox1.Text = StringResolver.Lookup.SoftInfo(2596);
            this.checkBox1.UseVisualStyleBackColor = false;
            // 
            // textBox_dwz
            // 
            this.textBox_dwz.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.textBox_dwz.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2610), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_dwz.ForeColor = System.Drawing.Color.Blue;
            this.textBox_dwz.Location = new System.Drawing.Point(142, 18);
            this.textBox_dwz.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_dwz.Name = StringResolver.Lookup.SoftInfo(2618);
            this.textBox_dwz.Size = new System.Drawing.Size(45, 24);
            this.textBox_dwz.TabIndex = 36;
            this.textBox_dwz.Text = StringResolver.Lookup.SoftInfo(2644);
            this.textBox_dwz.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_ftccc
            // 
            this.textBox_ftccc.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2654), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_ftccc.ForeColor = System.Drawing.Color.Blue;
            this.textBox_ftccc.Location = new System.Drawing.Point(299, 330);
            this.textBox_ftccc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_ftccc.Name = StringResolver.Lookup.SoftInfo(2666);
            this.textBox_ftccc.Size = new System.Drawing.Size(90, 24);
            this.textBox_ftccc.TabIndex = 32;
            this.textBox_ftccc.Text = StringResolver.Lookup.SoftInfo(2696);
            this.textBox_ftccc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2708), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(290, 29);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = StringResolver.Lookup.SoftInfo(2716);
            this.label3.Size = new System.Drawing.Size(23, 12);
            this.label3.TabIndex = 37;
            this.label3.Text = StringResolver.Lookup.SoftInfo(2732);
            // 
            // textBox_ftcj
            // 
            this.textBox_ftcj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBox_ftcj.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2742), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_ftcj.ForeColor = System.Drawing.Color.Blue;
            this.textBox_ftcj.Location = new System.Drawing.Point(299, 298);
            this.textBox_ftcj.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_ftcj.Name = StringResolver.Lookup.SoftInfo(2754);
            this.textBox_ftcj.Size = new System.Drawing.Size(90, 24);
            this.textBox_ftcj.TabIndex = 34;
            this.textBox_ftcj.Text = StringResolver.Lookup.SoftInfo(2782);
            this.textBox_ftcj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_bhc
            // 
            this.textBox_bhc.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2796), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_bhc.ForeColor = System.Drawing.Color.Blue;
            this.textBox_bhc.Location = new System.Drawing.Point(102, 491);
            this.textBox_bhc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_bhc.Name = StringResolver.Lookup.SoftInfo(2808);
            this.textBox_bhc.Size = new System.Drawing.Size(49, 24);
            this.textBox_bhc.TabIndex = 31;
            this.textBox_bhc.Text = StringResolver.Lookup.SoftInfo(2834);
            this.textBox_bhc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_mcsl
            // 
            this.textBox_mcsl.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2842), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_mcsl.ForeColor = System.Drawing.Color.Blue;
            this.textBox_mcsl.Location = new System.Drawing.Point(299, 188);
            this.textBox_mcsl.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_mcsl.Name = StringResolver.Lookup.SoftInfo(2850);
            this.textBox_mcsl.Size = new System.Drawing.Size(90, 24);
            this.textBox_mcsl.TabIndex = 23;
            this.textBox_mcsl.Text = StringResolver.Lookup.SoftInfo(2878);
            this.textBox_mcsl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // 生成料表
            // 
            this.生成料表.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.生成料表.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2894), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.生成料表.ForeColor = System.Drawing.Color.Blue;
            this.生成料表.Location = new System.Drawing.Point(299, 440);
            this.生成料表.Margin = new System.Windows.Forms.Padding(4);
            this.生成料表.Name = StringResolver.Lookup.SoftInfo(2902);
            this.生成料表.Size = new System.Drawing.Size(90, 33);
            this.生成料表.TabIndex = 24;
            this.生成料表.Text = StringResolver.Lookup.SoftInfo(2914);
            this.生成料表.UseVisualStyleBackColor = false;
            this.生成料表.Click += new System.EventHandler(this.生成料表_Click);
            // 
            // textBox_Lae
            // 
            this.textBox_Lae.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.textBox_Lae.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2926), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_Lae.ForeColor = System.Drawing.Color.Blue;
            this.textBox_Lae.Location = new System.Drawing.Point(326, 24);
            this.textBox_Lae.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_Lae.Name = StringResolver.Lookup.SoftInfo(2934);
            this.textBox_Lae.Size = new System.Drawing.Size(63, 24);
            this.textBox_Lae.TabIndex = 35;
            this.textBox_Lae.Text = StringResolver.Lookup.SoftInfo(2960);
            this.textBox_Lae.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_zjc
            // 
            this.textBox_zjc.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(2970), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_zjc.ForeColor = System.Drawing.Color.Blue;
            this.textBox_zjc.Location = new System.Drawing.Point(299, 241);
            this.textBox_zjc.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_zjc.Name = StringResolver.Lookup.SoftInfo(2982);
            this.textBox_zjc.Size = new System.Drawing.Size(90, 24);
            this.textBox_zjc.TabIndex = 25;
            this.textBox_zjc.Text = StringResolver.Lookup.SoftInfo(3008);
            this.textBox_zjc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_zhuj
            // 
            this.textBox_zhuj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBox_zhuj.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3020), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_zhuj.ForeColor = System.Drawing.Color.Blue;
            this.textBox_zhuj.Location = new System.Drawing.Point(299, 395);
            this.textBox_zhuj.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_zhuj.Name = StringResolver.Lookup.SoftInfo(3032);
            this.textBox_zhuj.Size = new System.Drawing.Size(90, 24);
            this.textBox_zhuj.TabIndex = 27;
            this.textBox_zhuj.Text = StringResolver.Lookup.SoftInfo(3060);
            this.textBox_zhuj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_lxg1
            // 
            this.textBox_lxg1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_lxg1.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBox_lxg1.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3074), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_lxg1.ForeColor = System.Drawing.Color.Blue;
            this.textBox_lxg1.Location = new System.Drawing.Point(57, 160);
            this.textBox_lxg1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_lxg1.Name = StringResolver.Lookup.SoftInfo(3086);
            this.textBox_lxg1.Size = new System.Drawing.Size(125, 17);
            this.textBox_lxg1.TabIndex = 28;
            this.textBox_lxg1.Text = StringResolver.Lookup.SoftInfo(3114);
            this.textBox_lxg1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_jjg
            // 
            this.textBox_jjg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_jjg.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBox_jjg.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3140), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_jjg.ForeColor = System.Drawing.Color.Blue;
            this.textBox_jjg.Location = new System.Drawing.Point(59, 233);
            this.textBox_jjg.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_jjg.Name = StringResolver.Lookup.SoftInfo(3152);
            this.textBox_jjg.Size = new System.Drawing.Size(100, 17);
            this.textBox_jjg.TabIndex = 29;
            this.textBox_jjg.Text = StringResolver.Lookup.SoftInfo(3178);
            this.textBox_jjg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_zzj
            // 
            this.textBox_zzj.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3198), 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox_zzj.ForeColor = System.Drawing.Color.Blue;
            this.textBox_zzj.Location = new System.Drawing.Point(204, 505);
            this.textBox_zzj.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.textBox_zzj.Name = StringResolver.Lookup.SoftInfo(3210);
            this.textBox_zzj.Size = new System.Drawing.Size(60, 24);
            this.textBox_zzj.TabIndex = 26;
            this.textBox_zzj.Text = StringResolver.Lookup.SoftInfo(3236);
            this.textBox_zzj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3248), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(296, 222);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = StringResolver.Lookup.SoftInfo(3256);
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 39;
            this.label4.Text = StringResolver.Lookup.SoftInfo(3272);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3286), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(296, 171);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = StringResolver.Lookup.SoftInfo(3294);
            this.label1.Size = new System.Drawing.Size(35, 12);
            this.label1.TabIndex = 30;
            this.label1.Text = StringResolver.Lookup.SoftInfo(3310);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3324), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(50, 496);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = StringResolver.Lookup.SoftInfo(3332);
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 33;
            this.label2.Text = StringResolver.Lookup.SoftInfo(3348);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(12, 12);
            this.tabControl1.Name = StringResolver.Lookup.SoftInfo(3358);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(420, 565);
            this.tabControl1.TabIndex = 44;
            // 
            // tabPage1
            // 
            this.tabPage1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.Lookup.SoftInfo(3384))));
            this.tabPage1.Controls.Add(this.textBox_dwz);
            this.tabPage1.Controls.Add(this.textBox_lxg2);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.textBox_pzd);
            this.tabPage1.Controls.Add(this.label1);
            this.tabPage1.Controls.Add(this.checkBox2);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.textBox_jmq);
            this.tabPage1.Controls.Add(this.textBox_zzj);
            this.tabPage1.Controls.Add(this.checkBox1);
            this.tabPage1.Controls.Add(this.textBox_jjg);
            this.tabPage1.Controls.Add(this.textBox_lxg1);
            this.tabPage1.Controls.Add(this.textBox_ftccc);
            this.tabPage1.Controls.Add(this.textBox_zhuj);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.textBox_zjc);
            this.tabPage1.Controls.Add(this.textBox_ftcj);
            this.tabPage1.Controls.Add(this.textBox_Lae);
            this.tabPage1.Controls.Add(this.textBox_bhc);
            this.tabPage1.Controls.Add(this.生成料表);
            this.tabPage1.Controls.Add(this.textBox_mcsl);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = StringResolver.Lookup.SoftInfo(3436);
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(412, 539);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = StringResolver.Lookup.SoftInfo(3456);
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(StringResolver.Lookup.SoftInfo(3466))));
            this.tabPage2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.tabPage2.Controls.Add(this.textBox_zxbhc);
            this.tabPage2.Controls.Add(this.label5);
            this.tabPage2.Controls.Add(this.桩芯生成料表);
            this.tabPage2.Controls.Add(this.textBox_sl);
            this.tabPage2.Controls.Add(this.label6);
            this.tabPage2.Controls.Add(this.textBox_mc);
            this.tabPage2.Controls.Add(this.label7);
            this.tabPage2.Controls.Add(this.zx_la);
            this.tabPage2.Controls.Add(this.zx_pj);
            this.tabPage2.Controls.Add(this.zx_hc);
            this.tabPage2.Controls.Add(this.zx_guj);
            this.tabPage2.Controls.Add(this.zx_nj);
            this.tabPage2.Controls.Add(this.zx_cd);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = StringResolver.Lookup.SoftInfo(3518);
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(412, 539);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = StringResolver.Lookup.SoftInfo(3538);
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // zx_la
            // 
            this.zx_la.ForeColor = System.Drawing.Color.Blue;
            this.zx_la.FormattingEnabled = true;
            this.zx_la.Items.AddRange(new object[] {
            StringResolver.Lookup.SoftInfo(3546),
            StringResolver.Lookup.SoftInfo(3556)});
            this.zx_la.Location = new System.Drawing.Point(212, 115);
            this.zx_la.Name = StringResolver.Lookup.SoftInfo(3566);
            this.zx_la.Size = new System.Drawing.Size(50, 20);
            this.zx_la.TabIndex = 17;
            this.zx_la.Text = StringResolver.Lookup.SoftInfo(3580);
            // 
            // zx_pj
            // 
            this.zx_pj.BackColor = System.Drawing.Color.White;
            this.zx_pj.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.zx_pj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.zx_pj.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3588), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zx_pj.ForeColor = System.Drawing.Color.Blue;
            this.zx_pj.Location = new System.Drawing.Point(63, 115);
            this.zx_pj.Name = StringResolver.Lookup.SoftInfo(3600);
            this.zx_pj.Size = new System.Drawing.Size(60, 17);
            this.zx_pj.TabIndex = 16;
            this.zx_pj.Text = StringResolver.Lookup.SoftInfo(3614);
            this.zx_pj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // zx_hc
            // 
            this.zx_hc.BackColor = System.Drawing.Color.White;
            this.zx_hc.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.zx_hc.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.zx_hc.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3626), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zx_hc.ForeColor = System.Drawing.Color.Blue;
            this.zx_hc.Location = new System.Drawing.Point(63, 138);
            this.zx_hc.Name = StringResolver.Lookup.SoftInfo(3638);
            this.zx_hc.Size = new System.Drawing.Size(60, 17);
            this.zx_hc.TabIndex = 15;
            this.zx_hc.Text = StringResolver.Lookup.SoftInfo(3652);
            this.zx_hc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // zx_guj
            // 
            this.zx_guj.BackColor = System.Drawing.Color.White;
            this.zx_guj.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.zx_guj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.zx_guj.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3664), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.zx_guj.ForeColor = System.Drawing.Color.Blue;
            this.zx_guj.Location = new System.Drawing.Point(63, 162);
            this.zx_guj.Name = StringResolver.Lookup.SoftInfo(3676);
            this.zx_guj.Size = new System.Drawing.Size(60, 17);
            this.zx_guj.TabIndex = 14;
            this.zx_guj.Text = StringResolver.Lookup.SoftInfo(3692);
            this.zx_guj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // zx_nj
            // 
            this.zx_nj.BackColor = System.Drawing.Color.White;
            this.zx_nj.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.zx_nj.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3708), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.zx_nj.ForeColor = System.Drawing.Color.Blue;
            this.zx_nj.Location = new System.Drawing.Point(192, 432);
            this.zx_nj.Name = StringResolver.Lookup.SoftInfo(3716);
            this.zx_nj.Size = new System.Drawing.Size(35, 19);
            this.zx_nj.TabIndex = 13;
            this.zx_nj.Text = StringResolver.Lookup.SoftInfo(3730);
            this.zx_nj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // zx_cd
            // 
            this.zx_cd.BackColor = System.Drawing.Color.White;
            this.zx_cd.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.zx_cd.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3740), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.zx_cd.ForeColor = System.Drawing.Color.Blue;
            this.zx_cd.Location = new System.Drawing.Point(297, 243);
            this.zx_cd.Name = StringResolver.Lookup.SoftInfo(3748);
            this.zx_cd.Size = new System.Drawing.Size(50, 19);
            this.zx_cd.TabIndex = 12;
            this.zx_cd.Text = StringResolver.Lookup.SoftInfo(3762);
            this.zx_cd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_zxbhc
            // 
            this.textBox_zxbhc.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3774), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_zxbhc.ForeColor = System.Drawing.Color.Blue;
            this.textBox_zxbhc.Location = new System.Drawing.Point(253, 477);
            this.textBox_zxbhc.Name = StringResolver.Lookup.SoftInfo(3782);
            this.textBox_zxbhc.Size = new System.Drawing.Size(30, 23);
            this.textBox_zxbhc.TabIndex = 24;
            this.textBox_zxbhc.Text = StringResolver.Lookup.SoftInfo(3812);
            this.textBox_zxbhc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(209, 482);
            this.label5.Name = StringResolver.Lookup.SoftInfo(3820);
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 23;
            this.label5.Text = StringResolver.Lookup.SoftInfo(3836);
            // 
            // 桩芯生成料表
            // 
            this.桩芯生成料表.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.桩芯生成料表.ForeColor = System.Drawing.Color.Blue;
            this.桩芯生成料表.Location = new System.Drawing.Point(293, 473);
            this.桩芯生成料表.Name = StringResolver.Lookup.SoftInfo(3846);
            this.桩芯生成料表.Size = new System.Drawing.Size(83, 30);
            this.桩芯生成料表.TabIndex = 22;
            this.桩芯生成料表.Text = StringResolver.Lookup.SoftInfo(3862);
            this.桩芯生成料表.UseVisualStyleBackColor = false;
            this.桩芯生成料表.Click += new System.EventHandler(this.桩芯生成料表_Click);
            // 
            // textBox_sl
            // 
            this.textBox_sl.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3874), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_sl.ForeColor = System.Drawing.Color.Blue;
            this.textBox_sl.Location = new System.Drawing.Point(173, 477);
            this.textBox_sl.Name = StringResolver.Lookup.SoftInfo(3882);
            this.textBox_sl.Size = new System.Drawing.Size(30, 23);
            this.textBox_sl.TabIndex = 19;
            this.textBox_sl.Text = StringResolver.Lookup.SoftInfo(3906);
            this.textBox_sl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(142, 482);
            this.label6.Name = StringResolver.Lookup.SoftInfo(3912);
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 21;
            this.label6.Text = StringResolver.Lookup.SoftInfo(3928);
            // 
            // textBox_mc
            // 
            this.textBox_mc.Font = new System.Drawing.Font(StringResolver.Lookup.SoftInfo(3936), 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox_mc.ForeColor = System.Drawing.Color.Blue;
            this.textBox_mc.Location = new System.Drawing.Point(77, 477);
            this.textBox_mc.Name = StringResolver.Lookup.SoftInfo(3944);
            this.textBox_mc.Size = new System.Drawing.Size(60, 23);
            this.textBox_mc.TabIndex = 18;
            this.textBox_mc.Text = StringResolver.Lookup.SoftInfo(3968);
            this.textBox_mc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(45, 482);
            this.label7.Name = StringResolver.Lookup.SoftInfo(3978);
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 20;
            this.label7.Text = StringResolver.Lookup.SoftInfo(3994);
            // 
            // CageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 588);
            this.Controls.Add(this.tabControl1);
            this.Name = StringResolver.Lookup.SoftInfo(4002);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = StringResolver.Lookup.SoftInfo(4022);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CageForm_FormClosing);
            this.Load += new System.EventHandler(this.CageForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox textBox_lxg2;
        private System.Windows.Forms.TextBox textBox_pzd;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.TextBox textBox_jmq;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.TextBox textBox_dwz;
        private System.Windows.Forms.TextBox textBox_ftccc;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox_ftcj;
        private System.Windows.Forms.TextBox textBox_bhc;
        private System.Windows.Forms.TextBox textBox_mcsl;
        private System.Windows.Forms.Button 生成料表;
        private System.Windows.Forms.TextBox textBox_Lae;
        private System.Windows.Forms.TextBox textBox_zjc;
        private System.Windows.Forms.TextBox textBox_zhuj;
        private System.Windows.Forms.TextBox textBox_lxg1;
        private System.Windows.Forms.TextBox textBox_jjg;
        private System.Windows.Forms.TextBox textBox_zzj;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ComboBox zx_la;
        private System.Windows.Forms.TextBox zx_pj;
        private System.Windows.Forms.TextBox zx_hc;
        private System.Windows.Forms.TextBox zx_guj;
        private System.Windows.Forms.TextBox zx_nj;
        private System.Windows.Forms.TextBox zx_cd;
        private System.Windows.Forms.TextBox textBox_zxbhc;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button 桩芯生成料表;
        private System.Windows.Forms.TextBox textBox_sl;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBox_mc;
        private System.Windows.Forms.Label label7;
    }
}
