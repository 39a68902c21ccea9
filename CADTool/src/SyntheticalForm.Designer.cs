namespace CADTool
{
	partial class SyntheticalForm
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.Button 替换钢筋符号;
		private System.Windows.Forms.TextBox textBox_gjfh;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.TextBox textBox_fbj;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.Button 拾取钢筋数据;
		private System.Windows.Forms.Button 计算钢筋数量;
		private System.Windows.Forms.Button 标注钢筋尺寸;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox textBox_pj;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox textBox_qbj;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBox_zg;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox textBox_qsh;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.ComboBox comboBox_jd;
		private System.Windows.Forms.TextBox textBox_qz;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox textBox_bcjs;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox textBox_dzl;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox textBox_hz;
		private System.Windows.Forms.Button 逐个编号;
		private System.Windows.Forms.Button 柱编号;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.ComboBox comboBox_bhsx;
		private System.Windows.Forms.ComboBox comboBox_xdzf;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button 梁编号;
		private System.Windows.Forms.TabPage tabPage2;
		internal System.Windows.Forms.CheckBox checkBox4;
		internal System.Windows.Forms.Button 拉勾马凳;
		internal System.Windows.Forms.CheckBox CheckBox3;
		internal System.Windows.Forms.CheckBox CheckBox2;
		internal System.Windows.Forms.CheckBox CheckBox1;
		internal System.Windows.Forms.TextBox TextBox_d3;
		internal System.Windows.Forms.TextBox TextBox_d2;
		internal System.Windows.Forms.TextBox TextBox_d5;
		internal System.Windows.Forms.TextBox TextBox_d4;
		internal System.Windows.Forms.TextBox TextBox_d1;
		internal System.Windows.Forms.TextBox TextBox_m4;
		internal System.Windows.Forms.TextBox TextBox_m3;
		internal System.Windows.Forms.TextBox TextBox_m2;
		internal System.Windows.Forms.TextBox TextBox_m1;
		internal System.Windows.Forms.TextBox TextBox_lgcd;
		internal System.Windows.Forms.TextBox TextBox1;
		internal System.Windows.Forms.PictureBox PictureBox1;
		internal System.Windows.Forms.Label Label7;
		internal System.Windows.Forms.ComboBox ComboBox4;
		internal System.Windows.Forms.Label Label6;
		internal System.Windows.Forms.ComboBox ComboBox5;
		internal System.Windows.Forms.ComboBox ComboBox3;
		internal System.Windows.Forms.ComboBox ComboBox2;
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.ComboBox ComboBox1;
		internal System.Windows.Forms.Label label5;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label label_hbts;
		private System.Windows.Forms.ProgressBar progressBar2;
		private System.Windows.Forms.Button 两行合并;
		private System.Windows.Forms.Button 前后合并;
		private System.Windows.Forms.Button 根数和规格合并;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Button 数量统计;
		private System.Windows.Forms.Button 删除重叠文字;
		private System.Windows.Forms.Button 梁标注分层;
		private System.Windows.Forms.Button 柱筋根数核对;
		private System.Windows.Forms.Button 梁支座布筋;
		private System.Windows.Forms.Button 拾取表数据;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button 拾取数据综合;
		private System.Windows.Forms.Button 拾取长度数据;
		private System.Windows.Forms.Button 标注跨数三分线;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox textBox_mc;
		private System.Windows.Forms.ComboBox comboBox_tjzf;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label22;
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyntheticalForm));
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.comboBox_tjzf = new System.Windows.Forms.ComboBox();
			this.删除重叠文字 = new System.Windows.Forms.Button();
			this.梁标注分层 = new System.Windows.Forms.Button();
			this.数量统计 = new System.Windows.Forms.Button();
			this.替换钢筋符号 = new System.Windows.Forms.Button();
			this.label20 = new System.Windows.Forms.Label();
			this.textBox_gjfh = new System.Windows.Forms.TextBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label19 = new System.Windows.Forms.Label();
			this.textBox_mc = new System.Windows.Forms.TextBox();
			this.textBox_fbj = new System.Windows.Forms.TextBox();
			this.label25 = new System.Windows.Forms.Label();
			this.拾取钢筋数据 = new System.Windows.Forms.Button();
			this.计算钢筋数量 = new System.Windows.Forms.Button();
			this.标注钢筋尺寸 = new System.Windows.Forms.Button();
			this.label16 = new System.Windows.Forms.Label();
			this.textBox_pj = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.textBox_qbj = new System.Windows.Forms.TextBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.textBox_zg = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.textBox_qsh = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label14 = new System.Windows.Forms.Label();
			this.comboBox_jd = new System.Windows.Forms.ComboBox();
			this.textBox_qz = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.textBox_bcjs = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.textBox_dzl = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.textBox_hz = new System.Windows.Forms.TextBox();
			this.逐个编号 = new System.Windows.Forms.Button();
			this.柱编号 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label15 = new System.Windows.Forms.Label();
			this.comboBox_bhsx = new System.Windows.Forms.ComboBox();
			this.comboBox_xdzf = new System.Windows.Forms.ComboBox();
			this.label18 = new System.Windows.Forms.Label();
			this.梁编号 = new System.Windows.Forms.Button();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.拉勾马凳 = new System.Windows.Forms.Button();
			this.CheckBox3 = new System.Windows.Forms.CheckBox();
			this.CheckBox2 = new System.Windows.Forms.CheckBox();
			this.CheckBox1 = new System.Windows.Forms.CheckBox();
			this.TextBox_d3 = new System.Windows.Forms.TextBox();
			this.TextBox_d2 = new System.Windows.Forms.TextBox();
			this.TextBox_d5 = new System.Windows.Forms.TextBox();
			this.TextBox_d4 = new System.Windows.Forms.TextBox();
			this.TextBox_d1 = new System.Windows.Forms.TextBox();
			this.TextBox_m4 = new System.Windows.Forms.TextBox();
			this.TextBox_m3 = new System.Windows.Forms.TextBox();
			this.TextBox_m2 = new System.Windows.Forms.TextBox();
			this.TextBox_m1 = new System.Windows.Forms.TextBox();
			this.TextBox_lgcd = new System.Windows.Forms.TextBox();
			this.TextBox1 = new System.Windows.Forms.TextBox();
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			this.Label7 = new System.Windows.Forms.Label();
			this.ComboBox4 = new System.Windows.Forms.ComboBox();
			this.Label6 = new System.Windows.Forms.Label();
			this.ComboBox5 = new System.Windows.Forms.ComboBox();
			this.ComboBox3 = new System.Windows.Forms.ComboBox();
			this.ComboBox2 = new System.Windows.Forms.ComboBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.ComboBox1 = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label_hbts = new System.Windows.Forms.Label();
			this.progressBar2 = new System.Windows.Forms.ProgressBar();
			this.两行合并 = new System.Windows.Forms.Button();
			this.前后合并 = new System.Windows.Forms.Button();
			this.根数和规格合并 = new System.Windows.Forms.Button();
			this.label26 = new System.Windows.Forms.Label();
			this.柱筋根数核对 = new System.Windows.Forms.Button();
			this.梁支座布筋 = new System.Windows.Forms.Button();
			this.拾取表数据 = new System.Windows.Forms.Button();
			this.拾取数据综合 = new System.Windows.Forms.Button();
			this.拾取长度数据 = new System.Windows.Forms.Button();
			this.标注跨数三分线 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.label21 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.tabPage5.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
			this.tabPage1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPage5
			// 
			this.tabPage5.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage5.Controls.Add(this.label22);
			this.tabPage5.Controls.Add(this.label21);
			this.tabPage5.Controls.Add(this.comboBox_tjzf);
			this.tabPage5.Controls.Add(this.删除重叠文字);
			this.tabPage5.Controls.Add(this.梁标注分层);
			this.tabPage5.Controls.Add(this.数量统计);
			this.tabPage5.Controls.Add(this.替换钢筋符号);
			this.tabPage5.Controls.Add(this.label20);
			this.tabPage5.Controls.Add(this.textBox_gjfh);
			this.tabPage5.Controls.Add(this.groupBox5);
			this.tabPage5.Location = new System.Drawing.Point(4, 22);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size(348, 223);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "钢筋统计/翻新";
			// 
			// comboBox_tjzf
			// 
			this.comboBox_tjzf.FormattingEnabled = true;
			this.comboBox_tjzf.Items.AddRange(new object[] {
									"",
									"任意文字",
									"钢筋根数",
									"梁跨数",
									"梁名+跨数",
									"板名+跨数",
									"名称"});
			this.comboBox_tjzf.Location = new System.Drawing.Point(264, 86);
			this.comboBox_tjzf.Name = "comboBox_tjzf";
			this.comboBox_tjzf.Size = new System.Drawing.Size(45, 20);
			this.comboBox_tjzf.TabIndex = 42;
			// 
			// 删除重叠文字
			// 
			this.删除重叠文字.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.删除重叠文字.ForeColor = System.Drawing.SystemColors.ControlText;
			this.删除重叠文字.Location = new System.Drawing.Point(209, 179);
			this.删除重叠文字.Name = "删除重叠文字";
			this.删除重叠文字.Size = new System.Drawing.Size(100, 26);
			this.删除重叠文字.TabIndex = 21;
			this.删除重叠文字.Text = "删除重叠文字";
			this.删除重叠文字.UseVisualStyleBackColor = false;
			this.删除重叠文字.Click += new System.EventHandler(this.删除重叠文字_Click);
			// 
			// 梁标注分层
			// 
			this.梁标注分层.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.梁标注分层.ForeColor = System.Drawing.SystemColors.ControlText;
			this.梁标注分层.Location = new System.Drawing.Point(209, 149);
			this.梁标注分层.Name = "梁标注分层";
			this.梁标注分层.Size = new System.Drawing.Size(100, 26);
			this.梁标注分层.TabIndex = 20;
			this.梁标注分层.Text = "梁标注分层(邵)";
			this.梁标注分层.UseVisualStyleBackColor = false;
			this.梁标注分层.Click += new System.EventHandler(this.梁标注分层_Click);
			// 
			// 数量统计
			// 
			this.数量统计.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.数量统计.ForeColor = System.Drawing.SystemColors.ControlText;
			this.数量统计.Location = new System.Drawing.Point(209, 110);
			this.数量统计.Name = "数量统计";
			this.数量统计.Size = new System.Drawing.Size(100, 26);
			this.数量统计.TabIndex = 22;
			this.数量统计.Text = "数量统计";
			this.数量统计.UseVisualStyleBackColor = false;
			this.数量统计.Click += new System.EventHandler(this.数量统计_Click);
			// 
			// 替换钢筋符号
			// 
			this.替换钢筋符号.BackColor = System.Drawing.Color.WhiteSmoke;
			this.替换钢筋符号.Location = new System.Drawing.Point(209, 44);
			this.替换钢筋符号.Name = "替换钢筋符号";
			this.替换钢筋符号.Size = new System.Drawing.Size(103, 26);
			this.替换钢筋符号.TabIndex = 19;
			this.替换钢筋符号.Text = "替换铅笔符号→";
			this.替换钢筋符号.UseVisualStyleBackColor = false;
			this.替换钢筋符号.Click += new System.EventHandler(this.替换钢筋符号_Click);
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(205, 89);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(53, 12);
			this.label20.TabIndex = 41;
			this.label20.Text = "统计方式:";
			// 
			// textBox_gjfh
			// 
			this.textBox_gjfh.Font = new System.Drawing.Font("Consolas", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox_gjfh.Location = new System.Drawing.Point(209, 17);
			this.textBox_gjfh.Name = "textBox_gjfh";
			this.textBox_gjfh.Size = new System.Drawing.Size(103, 24);
			this.textBox_gjfh.TabIndex = 15;
			this.textBox_gjfh.Text = "\u022C\u022A%%131.D.=\u022C\u00C6.D";
			this.textBox_gjfh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label19);
			this.groupBox5.Controls.Add(this.textBox_mc);
			this.groupBox5.Controls.Add(this.textBox_fbj);
			this.groupBox5.Controls.Add(this.label25);
			this.groupBox5.Controls.Add(this.拾取钢筋数据);
			this.groupBox5.Controls.Add(this.计算钢筋数量);
			this.groupBox5.Controls.Add(this.标注钢筋尺寸);
			this.groupBox5.Controls.Add(this.label16);
			this.groupBox5.Controls.Add(this.textBox_pj);
			this.groupBox5.Controls.Add(this.label17);
			this.groupBox5.Controls.Add(this.textBox_qbj);
			this.groupBox5.Location = new System.Drawing.Point(19, 3);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(149, 212);
			this.groupBox5.TabIndex = 14;
			this.groupBox5.TabStop = false;
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(12, 19);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(41, 12);
			this.label19.TabIndex = 19;
			this.label19.Text = "名称:";
			// 
			// textBox_mc
			// 
			this.textBox_mc.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_mc.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox_mc.Location = new System.Drawing.Point(59, 15);
			this.textBox_mc.Name = "textBox_mc";
			this.textBox_mc.Size = new System.Drawing.Size(70, 21);
			this.textBox_mc.TabIndex = 20;
			this.textBox_mc.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// textBox_fbj
			// 
			this.textBox_fbj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_fbj.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox_fbj.Location = new System.Drawing.Point(59, 93);
			this.textBox_fbj.Name = "textBox_fbj";
			this.textBox_fbj.Size = new System.Drawing.Size(70, 21);
			this.textBox_fbj.TabIndex = 18;
			this.textBox_fbj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(12, 96);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(41, 12);
			this.label25.TabIndex = 17;
			this.label25.Text = "分布筋:";
			// 
			// 拾取钢筋数据
			// 
			this.拾取钢筋数据.BackColor = System.Drawing.Color.WhiteSmoke;
			this.拾取钢筋数据.Location = new System.Drawing.Point(23, 178);
			this.拾取钢筋数据.Name = "拾取钢筋数据";
			this.拾取钢筋数据.Size = new System.Drawing.Size(105, 26);
			this.拾取钢筋数据.TabIndex = 16;
			this.拾取钢筋数据.Text = "拾取钢筋数据";
			this.拾取钢筋数据.UseVisualStyleBackColor = false;
			this.拾取钢筋数据.Click += new System.EventHandler(this.拾取钢筋数据_Click);
			// 
			// 计算钢筋数量
			// 
			this.计算钢筋数量.BackColor = System.Drawing.Color.WhiteSmoke;
			this.计算钢筋数量.Location = new System.Drawing.Point(23, 120);
			this.计算钢筋数量.Name = "计算钢筋数量";
			this.计算钢筋数量.Size = new System.Drawing.Size(105, 26);
			this.计算钢筋数量.TabIndex = 8;
			this.计算钢筋数量.Text = "↑输入钢筋规格";
			this.计算钢筋数量.UseVisualStyleBackColor = false;
			this.计算钢筋数量.Click += new System.EventHandler(this.计算钢筋数量_Click);
			// 
			// 标注钢筋尺寸
			// 
			this.标注钢筋尺寸.BackColor = System.Drawing.Color.WhiteSmoke;
			this.标注钢筋尺寸.Location = new System.Drawing.Point(23, 149);
			this.标注钢筋尺寸.Name = "标注钢筋尺寸";
			this.标注钢筋尺寸.Size = new System.Drawing.Size(105, 26);
			this.标注钢筋尺寸.TabIndex = 15;
			this.标注钢筋尺寸.Text = "标注钢筋尺寸";
			this.标注钢筋尺寸.UseVisualStyleBackColor = false;
			this.标注钢筋尺寸.Click += new System.EventHandler(this.标注钢筋尺寸_Click);
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(12, 45);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(41, 12);
			this.label16.TabIndex = 8;
			this.label16.Text = "图纸号:";
			// 
			// textBox_pj
			// 
			this.textBox_pj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_pj.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBox_pj.Location = new System.Drawing.Point(59, 41);
			this.textBox_pj.Name = "textBox_pj";
			this.textBox_pj.Size = new System.Drawing.Size(70, 21);
			this.textBox_pj.TabIndex = 9;
			this.textBox_pj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(12, 70);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(41, 12);
			this.label17.TabIndex = 11;
			this.label17.Text = "板下筋:";
			// 
			// textBox_qbj
			// 
			this.textBox_qbj.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.textBox_qbj.Location = new System.Drawing.Point(59, 67);
			this.textBox_qbj.Name = "textBox_qbj";
			this.textBox_qbj.Size = new System.Drawing.Size(70, 21);
			this.textBox_qbj.TabIndex = 10;
			this.textBox_qbj.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// tabPage3
			// 
			this.tabPage3.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage3.Controls.Add(this.groupBox3);
			this.tabPage3.Controls.Add(this.groupBox2);
			this.tabPage3.Controls.Add(this.逐个编号);
			this.tabPage3.Controls.Add(this.柱编号);
			this.tabPage3.Controls.Add(this.groupBox1);
			this.tabPage3.Controls.Add(this.梁编号);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(348, 223);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "钢筋编号";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Controls.Add(this.textBox_zg);
			this.groupBox3.Controls.Add(this.label11);
			this.groupBox3.Controls.Add(this.textBox_qsh);
			this.groupBox3.Location = new System.Drawing.Point(25, 13);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(141, 75);
			this.groupBox3.TabIndex = 35;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "序号标注";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(19, 19);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(41, 12);
			this.label8.TabIndex = 29;
			this.label8.Text = "标注高:";
			// 
			// textBox_zg
			// 
			this.textBox_zg.Location = new System.Drawing.Point(66, 16);
			this.textBox_zg.Name = "textBox_zg";
			this.textBox_zg.Size = new System.Drawing.Size(53, 21);
			this.textBox_zg.TabIndex = 28;
			this.textBox_zg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(19, 47);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(41, 12);
			this.label11.TabIndex = 21;
			this.label11.Text = "起始号:";
			// 
			// textBox_qsh
			// 
			this.textBox_qsh.Location = new System.Drawing.Point(66, 44);
			this.textBox_qsh.Name = "textBox_qsh";
			this.textBox_qsh.Size = new System.Drawing.Size(53, 21);
			this.textBox_qsh.TabIndex = 25;
			this.textBox_qsh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label14);
			this.groupBox2.Controls.Add(this.comboBox_jd);
			this.groupBox2.Controls.Add(this.textBox_qz);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.label12);
			this.groupBox2.Controls.Add(this.textBox_bcjs);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.textBox_dzl);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.textBox_hz);
			this.groupBox2.Location = new System.Drawing.Point(185, 13);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(139, 166);
			this.groupBox2.TabIndex = 34;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "逐个编号专用";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(9, 25);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(53, 12);
			this.label14.TabIndex = 16;
			this.label14.Text = "旋转角度:";
			// 
			// comboBox_jd
			// 
			this.comboBox_jd.FormattingEnabled = true;
			this.comboBox_jd.Items.AddRange(new object[] {
									"45",
									"90",
									"120"});
			this.comboBox_jd.Location = new System.Drawing.Point(68, 21);
			this.comboBox_jd.Name = "comboBox_jd";
			this.comboBox_jd.Size = new System.Drawing.Size(53, 20);
			this.comboBox_jd.TabIndex = 17;
			// 
			// textBox_qz
			// 
			this.textBox_qz.Location = new System.Drawing.Point(68, 48);
			this.textBox_qz.Name = "textBox_qz";
			this.textBox_qz.Size = new System.Drawing.Size(53, 21);
			this.textBox_qz.TabIndex = 18;
			this.textBox_qz.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(9, 53);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(53, 12);
			this.label13.TabIndex = 19;
			this.label13.Text = "文字前缀:";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(9, 81);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(53, 12);
			this.label12.TabIndex = 20;
			this.label12.Text = "文字后缀:";
			// 
			// textBox_bcjs
			// 
			this.textBox_bcjs.Location = new System.Drawing.Point(68, 132);
			this.textBox_bcjs.Name = "textBox_bcjs";
			this.textBox_bcjs.Size = new System.Drawing.Size(53, 21);
			this.textBox_bcjs.TabIndex = 27;
			this.textBox_bcjs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(16, 109);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(41, 12);
			this.label10.TabIndex = 22;
			this.label10.Text = "递增量:";
			// 
			// textBox_dzl
			// 
			this.textBox_dzl.Location = new System.Drawing.Point(68, 104);
			this.textBox_dzl.Name = "textBox_dzl";
			this.textBox_dzl.Size = new System.Drawing.Size(53, 21);
			this.textBox_dzl.TabIndex = 26;
			this.textBox_dzl.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(9, 137);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(53, 12);
			this.label9.TabIndex = 23;
			this.label9.Text = "本次数量:";
			// 
			// textBox_hz
			// 
			this.textBox_hz.Location = new System.Drawing.Point(68, 76);
			this.textBox_hz.Name = "textBox_hz";
			this.textBox_hz.Size = new System.Drawing.Size(53, 21);
			this.textBox_hz.TabIndex = 24;
			this.textBox_hz.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// 逐个编号
			// 
			this.逐个编号.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.逐个编号.Location = new System.Drawing.Point(214, 185);
			this.逐个编号.Name = "逐个编号";
			this.逐个编号.Size = new System.Drawing.Size(80, 26);
			this.逐个编号.TabIndex = 15;
			this.逐个编号.Text = "逐个编号";
			this.逐个编号.UseVisualStyleBackColor = false;
			this.逐个编号.Click += new System.EventHandler(this.逐个编号_Click);
			// 
			// 柱编号
			// 
			this.柱编号.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.柱编号.Location = new System.Drawing.Point(94, 185);
			this.柱编号.Name = "柱编号";
			this.柱编号.Size = new System.Drawing.Size(70, 26);
			this.柱编号.TabIndex = 33;
			this.柱编号.Text = "柱编号";
			this.柱编号.UseVisualStyleBackColor = false;
			this.柱编号.Click += new System.EventHandler(this.柱编号_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label15);
			this.groupBox1.Controls.Add(this.comboBox_bhsx);
			this.groupBox1.Controls.Add(this.comboBox_xdzf);
			this.groupBox1.Controls.Add(this.label18);
			this.groupBox1.Location = new System.Drawing.Point(25, 97);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(141, 82);
			this.groupBox1.TabIndex = 30;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "梁柱编号";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(10, 52);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(53, 12);
			this.label15.TabIndex = 40;
			this.label15.Text = "编号筋向:";
			// 
			// comboBox_bhsx
			// 
			this.comboBox_bhsx.FormattingEnabled = true;
			this.comboBox_bhsx.Items.AddRange(new object[] {
									"全",
									"上",
									"下"});
			this.comboBox_bhsx.Location = new System.Drawing.Point(69, 49);
			this.comboBox_bhsx.Name = "comboBox_bhsx";
			this.comboBox_bhsx.Size = new System.Drawing.Size(53, 20);
			this.comboBox_bhsx.TabIndex = 39;
			// 
			// comboBox_xdzf
			// 
			this.comboBox_xdzf.FormattingEnabled = true;
			this.comboBox_xdzf.Items.AddRange(new object[] {
									"＃",
									"＠",
									"准",
									"JL",
									"剪",
									"短"});
			this.comboBox_xdzf.Location = new System.Drawing.Point(69, 23);
			this.comboBox_xdzf.Name = "comboBox_xdzf";
			this.comboBox_xdzf.Size = new System.Drawing.Size(53, 20);
			this.comboBox_xdzf.TabIndex = 34;
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(10, 26);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(53, 12);
			this.label18.TabIndex = 33;
			this.label18.Text = "编号符号:";
			// 
			// 梁编号
			// 
			this.梁编号.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.梁编号.Location = new System.Drawing.Point(27, 185);
			this.梁编号.Name = "梁编号";
			this.梁编号.Size = new System.Drawing.Size(60, 26);
			this.梁编号.TabIndex = 32;
			this.梁编号.Text = "梁编号";
			this.梁编号.UseVisualStyleBackColor = false;
			this.梁编号.Click += new System.EventHandler(this.梁编号_Click);
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage2.Controls.Add(this.checkBox4);
			this.tabPage2.Controls.Add(this.拉勾马凳);
			this.tabPage2.Controls.Add(this.CheckBox3);
			this.tabPage2.Controls.Add(this.CheckBox2);
			this.tabPage2.Controls.Add(this.CheckBox1);
			this.tabPage2.Controls.Add(this.TextBox_d3);
			this.tabPage2.Controls.Add(this.TextBox_d2);
			this.tabPage2.Controls.Add(this.TextBox_d5);
			this.tabPage2.Controls.Add(this.TextBox_d4);
			this.tabPage2.Controls.Add(this.TextBox_d1);
			this.tabPage2.Controls.Add(this.TextBox_m4);
			this.tabPage2.Controls.Add(this.TextBox_m3);
			this.tabPage2.Controls.Add(this.TextBox_m2);
			this.tabPage2.Controls.Add(this.TextBox_m1);
			this.tabPage2.Controls.Add(this.TextBox_lgcd);
			this.tabPage2.Controls.Add(this.TextBox1);
			this.tabPage2.Controls.Add(this.PictureBox1);
			this.tabPage2.Controls.Add(this.Label7);
			this.tabPage2.Controls.Add(this.ComboBox4);
			this.tabPage2.Controls.Add(this.Label6);
			this.tabPage2.Controls.Add(this.ComboBox5);
			this.tabPage2.Controls.Add(this.ComboBox3);
			this.tabPage2.Controls.Add(this.ComboBox2);
			this.tabPage2.Controls.Add(this.Label4);
			this.tabPage2.Controls.Add(this.Label3);
			this.tabPage2.Controls.Add(this.Label2);
			this.tabPage2.Controls.Add(this.ComboBox1);
			this.tabPage2.Controls.Add(this.label5);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(348, 223);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "拉钩马凳";
			// 
			// checkBox4
			// 
			this.checkBox4.AutoSize = true;
			this.checkBox4.Location = new System.Drawing.Point(78, 192);
			this.checkBox4.Name = "checkBox4";
			this.checkBox4.Size = new System.Drawing.Size(72, 16);
			this.checkBox4.TabIndex = 80;
			this.checkBox4.Text = "绘制圆心";
			this.checkBox4.UseVisualStyleBackColor = true;
			// 
			// 拉勾马凳
			// 
			this.拉勾马凳.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.拉勾马凳.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.拉勾马凳.Location = new System.Drawing.Point(204, 183);
			this.拉勾马凳.Name = "拉勾马凳";
			this.拉勾马凳.Size = new System.Drawing.Size(85, 28);
			this.拉勾马凳.TabIndex = 79;
			this.拉勾马凳.Text = "绘制 / 写入";
			this.拉勾马凳.UseVisualStyleBackColor = false;
			this.拉勾马凳.Click += new System.EventHandler(this.拉勾马凳_Click);
			// 
			// CheckBox3
			// 
			this.CheckBox3.AutoSize = true;
			this.CheckBox3.Location = new System.Drawing.Point(180, 123);
			this.CheckBox3.Name = "CheckBox3";
			this.CheckBox3.Size = new System.Drawing.Size(15, 14);
			this.CheckBox3.TabIndex = 78;
			this.CheckBox3.UseVisualStyleBackColor = true;
			// 
			// CheckBox2
			// 
			this.CheckBox2.AutoSize = true;
			this.CheckBox2.Location = new System.Drawing.Point(180, 79);
			this.CheckBox2.Name = "CheckBox2";
			this.CheckBox2.Size = new System.Drawing.Size(15, 14);
			this.CheckBox2.TabIndex = 77;
			this.CheckBox2.UseVisualStyleBackColor = true;
			// 
			// CheckBox1
			// 
			this.CheckBox1.AutoSize = true;
			this.CheckBox1.Location = new System.Drawing.Point(180, 35);
			this.CheckBox1.Name = "CheckBox1";
			this.CheckBox1.Size = new System.Drawing.Size(15, 14);
			this.CheckBox1.TabIndex = 75;
			this.CheckBox1.UseVisualStyleBackColor = true;
			// 
			// TextBox_d3
			// 
			this.TextBox_d3.BackColor = System.Drawing.Color.White;
			this.TextBox_d3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_d3.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_d3.Location = new System.Drawing.Point(237, 117);
			this.TextBox_d3.Name = "TextBox_d3";
			this.TextBox_d3.Size = new System.Drawing.Size(30, 16);
			this.TextBox_d3.TabIndex = 72;
			this.TextBox_d3.Text = "1000";
			this.TextBox_d3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// TextBox_d2
			// 
			this.TextBox_d2.BackColor = System.Drawing.Color.White;
			this.TextBox_d2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_d2.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_d2.Location = new System.Drawing.Point(230, 153);
			this.TextBox_d2.Name = "TextBox_d2";
			this.TextBox_d2.Size = new System.Drawing.Size(30, 16);
			this.TextBox_d2.TabIndex = 71;
			this.TextBox_d2.Text = "2000";
			// 
			// TextBox_d5
			// 
			this.TextBox_d5.BackColor = System.Drawing.Color.White;
			this.TextBox_d5.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_d5.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_d5.Location = new System.Drawing.Point(292, 153);
			this.TextBox_d5.Name = "TextBox_d5";
			this.TextBox_d5.Size = new System.Drawing.Size(30, 16);
			this.TextBox_d5.TabIndex = 74;
			this.TextBox_d5.Text = "2000";
			// 
			// TextBox_d4
			// 
			this.TextBox_d4.BackColor = System.Drawing.Color.White;
			this.TextBox_d4.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_d4.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_d4.Location = new System.Drawing.Point(248, 139);
			this.TextBox_d4.Name = "TextBox_d4";
			this.TextBox_d4.Size = new System.Drawing.Size(30, 16);
			this.TextBox_d4.TabIndex = 73;
			this.TextBox_d4.Text = "1000";
			this.TextBox_d4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// TextBox_d1
			// 
			this.TextBox_d1.BackColor = System.Drawing.Color.White;
			this.TextBox_d1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_d1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_d1.Location = new System.Drawing.Point(186, 139);
			this.TextBox_d1.Name = "TextBox_d1";
			this.TextBox_d1.Size = new System.Drawing.Size(30, 16);
			this.TextBox_d1.TabIndex = 70;
			this.TextBox_d1.Text = "1000";
			this.TextBox_d1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// TextBox_m4
			// 
			this.TextBox_m4.BackColor = System.Drawing.Color.White;
			this.TextBox_m4.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_m4.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_m4.Location = new System.Drawing.Point(279, 95);
			this.TextBox_m4.Name = "TextBox_m4";
			this.TextBox_m4.Size = new System.Drawing.Size(30, 16);
			this.TextBox_m4.TabIndex = 69;
			this.TextBox_m4.Text = "1500";
			// 
			// TextBox_m3
			// 
			this.TextBox_m3.BackColor = System.Drawing.Color.White;
			this.TextBox_m3.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_m3.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_m3.Location = new System.Drawing.Point(267, 79);
			this.TextBox_m3.Name = "TextBox_m3";
			this.TextBox_m3.Size = new System.Drawing.Size(30, 16);
			this.TextBox_m3.TabIndex = 68;
			this.TextBox_m3.Text = "9";
			// 
			// TextBox_m2
			// 
			this.TextBox_m2.BackColor = System.Drawing.Color.White;
			this.TextBox_m2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_m2.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_m2.Location = new System.Drawing.Point(236, 60);
			this.TextBox_m2.Name = "TextBox_m2";
			this.TextBox_m2.Size = new System.Drawing.Size(30, 16);
			this.TextBox_m2.TabIndex = 67;
			this.TextBox_m2.Text = "18";
			this.TextBox_m2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// TextBox_m1
			// 
			this.TextBox_m1.BackColor = System.Drawing.Color.White;
			this.TextBox_m1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_m1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_m1.Location = new System.Drawing.Point(200, 89);
			this.TextBox_m1.Name = "TextBox_m1";
			this.TextBox_m1.Size = new System.Drawing.Size(30, 16);
			this.TextBox_m1.TabIndex = 66;
			this.TextBox_m1.Text = "12";
			this.TextBox_m1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// TextBox_lgcd
			// 
			this.TextBox_lgcd.BackColor = System.Drawing.Color.White;
			this.TextBox_lgcd.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.TextBox_lgcd.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox_lgcd.Location = new System.Drawing.Point(237, 38);
			this.TextBox_lgcd.Name = "TextBox_lgcd";
			this.TextBox_lgcd.Size = new System.Drawing.Size(30, 16);
			this.TextBox_lgcd.TabIndex = 65;
			this.TextBox_lgcd.Text = "150+d";
			this.TextBox_lgcd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// TextBox1
			// 
			this.TextBox1.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.TextBox1.Location = new System.Drawing.Point(72, 14);
			this.TextBox1.Name = "TextBox1";
			this.TextBox1.Size = new System.Drawing.Size(90, 21);
			this.TextBox1.TabIndex = 53;
			this.TextBox1.Text = "4#木工加工厂";
			this.TextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// PictureBox1
			// 
			this.PictureBox1.BackColor = System.Drawing.Color.White;
			this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
			this.PictureBox1.Location = new System.Drawing.Point(171, 14);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new System.Drawing.Size(160, 160);
			this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.PictureBox1.TabIndex = 76;
			this.PictureBox1.TabStop = false;
			// 
			// Label7
			// 
			this.Label7.AutoSize = true;
			this.Label7.Location = new System.Drawing.Point(15, 133);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(53, 12);
			this.Label7.TabIndex = 63;
			this.Label7.Text = "马凳布置:";
			// 
			// ComboBox4
			// 
			this.ComboBox4.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.ComboBox4.FormattingEnabled = true;
			this.ComboBox4.Items.AddRange(new object[] {
									"1.25×箍直径",
									"1.5×箍直径",
									"1.75×箍直径",
									"2×箍直径",
									"2.25×箍直径",
									"2.5×箍直径",
									"2.75×箍直径",
									"3×箍直径",
									"3.25×箍直径"});
			this.ComboBox4.Location = new System.Drawing.Point(72, 128);
			this.ComboBox4.Name = "ComboBox4";
			this.ComboBox4.Size = new System.Drawing.Size(90, 20);
			this.ComboBox4.TabIndex = 57;
			this.ComboBox4.Text = "1.25×箍直径";
			// 
			// Label6
			// 
			this.Label6.AutoSize = true;
			this.Label6.Location = new System.Drawing.Point(15, 161);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(53, 12);
			this.Label6.TabIndex = 64;
			this.Label6.Text = "钢筋间距:";
			// 
			// ComboBox5
			// 
			this.ComboBox5.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.ComboBox5.FormattingEnabled = true;
			this.ComboBox5.Items.AddRange(new object[] {
									"不弥补",
									"多弥补",
									"弥补到85毫米"});
			this.ComboBox5.Location = new System.Drawing.Point(72, 156);
			this.ComboBox5.Name = "ComboBox5";
			this.ComboBox5.Size = new System.Drawing.Size(90, 20);
			this.ComboBox5.TabIndex = 58;
			this.ComboBox5.Text = "弥补到85毫米";
			// 
			// ComboBox3
			// 
			this.ComboBox3.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.ComboBox3.FormattingEnabled = true;
			this.ComboBox3.Items.AddRange(new object[] {
									"1.25×箍直径",
									"1.5×箍直径",
									"1.75×箍直径",
									"2×箍直径",
									"2.25×箍直径",
									"2.5×箍直径",
									"2.75×箍直径",
									"3×箍直径",
									"3.25×箍直径"});
			this.ComboBox3.Location = new System.Drawing.Point(72, 100);
			this.ComboBox3.Name = "ComboBox3";
			this.ComboBox3.Size = new System.Drawing.Size(90, 20);
			this.ComboBox3.TabIndex = 56;
			this.ComboBox3.Text = "1.25×箍直径";
			// 
			// ComboBox2
			// 
			this.ComboBox2.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.ComboBox2.FormattingEnabled = true;
			this.ComboBox2.Items.AddRange(new object[] {
									"予留间距",
									"归中布置"});
			this.ComboBox2.Location = new System.Drawing.Point(72, 72);
			this.ComboBox2.Name = "ComboBox2";
			this.ComboBox2.Size = new System.Drawing.Size(90, 20);
			this.ComboBox2.TabIndex = 55;
			this.ComboBox2.Text = "予留间距";
			// 
			// Label4
			// 
			this.Label4.AutoSize = true;
			this.Label4.Location = new System.Drawing.Point(15, 105);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(53, 12);
			this.Label4.TabIndex = 62;
			this.Label4.Text = "排距双向:";
			// 
			// Label3
			// 
			this.Label3.AutoSize = true;
			this.Label3.Location = new System.Drawing.Point(15, 77);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(53, 12);
			this.Label3.TabIndex = 61;
			this.Label3.Text = "排距单向:";
			// 
			// Label2
			// 
			this.Label2.AutoSize = true;
			this.Label2.Location = new System.Drawing.Point(15, 48);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(53, 12);
			this.Label2.TabIndex = 60;
			this.Label2.Text = "钢筋类型:";
			// 
			// ComboBox1
			// 
			this.ComboBox1.Font = new System.Drawing.Font("ISOCP", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ComboBox1.FormattingEnabled = true;
			this.ComboBox1.Items.AddRange(new object[] {
									"C16",
									"C18",
									"C20",
									"C20@200",
									"B20@200"});
			this.ComboBox1.Location = new System.Drawing.Point(72, 43);
			this.ComboBox1.Name = "ComboBox1";
			this.ComboBox1.Size = new System.Drawing.Size(90, 22);
			this.ComboBox1.TabIndex = 54;
			this.ComboBox1.Text = "C18";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(15, 19);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(53, 12);
			this.label5.TabIndex = 59;
			this.label5.Text = "序号系统:";
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.groupBox4);
			this.tabPage1.Controls.Add(this.label26);
			this.tabPage1.Controls.Add(this.柱筋根数核对);
			this.tabPage1.Controls.Add(this.梁支座布筋);
			this.tabPage1.Controls.Add(this.拾取表数据);
			this.tabPage1.Controls.Add(this.拾取数据综合);
			this.tabPage1.Controls.Add(this.拾取长度数据);
			this.tabPage1.Controls.Add(this.标注跨数三分线);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(348, 223);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "图面统计/处理";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label_hbts);
			this.groupBox4.Controls.Add(this.progressBar2);
			this.groupBox4.Controls.Add(this.两行合并);
			this.groupBox4.Controls.Add(this.前后合并);
			this.groupBox4.Controls.Add(this.根数和规格合并);
			this.groupBox4.Location = new System.Drawing.Point(9, 6);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(325, 100);
			this.groupBox4.TabIndex = 30;
			this.groupBox4.TabStop = false;
			// 
			// label_hbts
			// 
			this.label_hbts.AutoSize = true;
			this.label_hbts.ForeColor = System.Drawing.Color.Gray;
			this.label_hbts.Location = new System.Drawing.Point(59, 42);
			this.label_hbts.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label_hbts.Name = "label_hbts";
			this.label_hbts.Size = new System.Drawing.Size(233, 12);
			this.label_hbts.TabIndex = 28;
			this.label_hbts.Text = "钢筋文字是两行格式的先进行文字编辑";
			// 
			// progressBar2
			// 
			this.progressBar2.Location = new System.Drawing.Point(7, 21);
			this.progressBar2.Name = "progressBar2";
			this.progressBar2.Size = new System.Drawing.Size(309, 18);
			this.progressBar2.TabIndex = 23;
			// 
			// 两行合并
			// 
			this.两行合并.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.两行合并.Location = new System.Drawing.Point(218, 57);
			this.两行合并.Name = "两行合并";
			this.两行合并.Size = new System.Drawing.Size(100, 26);
			this.两行合并.TabIndex = 27;
			this.两行合并.Text = "两行变单行";
			this.两行合并.UseVisualStyleBackColor = false;
			this.两行合并.Click += new System.EventHandler(this.两行合并_Click);
			// 
			// 前后合并
			// 
			this.前后合并.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.前后合并.Location = new System.Drawing.Point(6, 58);
			this.前后合并.Name = "前后合并";
			this.前后合并.Size = new System.Drawing.Size(100, 26);
			this.前后合并.TabIndex = 24;
			this.前后合并.Text = "上下数据合并";
			this.前后合并.UseVisualStyleBackColor = false;
			this.前后合并.Click += new System.EventHandler(this.前后合并_Click);
			// 
			// 根数和规格合并
			// 
			this.根数和规格合并.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.根数和规格合并.Location = new System.Drawing.Point(112, 58);
			this.根数和规格合并.Name = "根数和规格合并";
			this.根数和规格合并.Size = new System.Drawing.Size(100, 26);
			this.根数和规格合并.TabIndex = 26;
			this.根数和规格合并.Text = "根数和规格合并";
			this.根数和规格合并.UseVisualStyleBackColor = false;
			this.根数和规格合并.Click += new System.EventHandler(this.根数和规格合并_Click);
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(12, 27);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(0, 12);
			this.label26.TabIndex = 25;
			// 
			// 柱筋根数核对
			// 
			this.柱筋根数核对.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.柱筋根数核对.ForeColor = System.Drawing.SystemColors.ControlText;
			this.柱筋根数核对.Location = new System.Drawing.Point(15, 131);
			this.柱筋根数核对.Name = "柱筋根数核对";
			this.柱筋根数核对.Size = new System.Drawing.Size(100, 28);
			this.柱筋根数核对.TabIndex = 11;
			this.柱筋根数核对.Text = "柱筋根数核对";
			this.柱筋根数核对.UseVisualStyleBackColor = false;
			this.柱筋根数核对.Click += new System.EventHandler(this.柱筋根数核对_Click);
			// 
			// 梁支座布筋
			// 
			this.梁支座布筋.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.梁支座布筋.ForeColor = System.Drawing.SystemColors.ControlText;
			this.梁支座布筋.Location = new System.Drawing.Point(15, 165);
			this.梁支座布筋.Name = "梁支座布筋";
			this.梁支座布筋.Size = new System.Drawing.Size(100, 28);
			this.梁支座布筋.TabIndex = 19;
			this.梁支座布筋.Text = "梁支座布筋";
			this.梁支座布筋.UseVisualStyleBackColor = false;
			this.梁支座布筋.Click += new System.EventHandler(this.梁支座布筋_Click);
			// 
			// 拾取表数据
			// 
			this.拾取表数据.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.拾取表数据.ForeColor = System.Drawing.SystemColors.ControlText;
			this.拾取表数据.Location = new System.Drawing.Point(121, 131);
			this.拾取表数据.Name = "拾取表数据";
			this.拾取表数据.Size = new System.Drawing.Size(100, 28);
			this.拾取表数据.TabIndex = 12;
			this.拾取表数据.Text = "拾取表数据";
			this.拾取表数据.UseVisualStyleBackColor = false;
			this.拾取表数据.Click += new System.EventHandler(this.拾取表数据_Click);
			// 
			// 拾取数据综合
			// 
			this.拾取数据综合.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.拾取数据综合.ForeColor = System.Drawing.SystemColors.ControlText;
			this.拾取数据综合.Location = new System.Drawing.Point(227, 131);
			this.拾取数据综合.Name = "拾取数据综合";
			this.拾取数据综合.Size = new System.Drawing.Size(100, 28);
			this.拾取数据综合.TabIndex = 13;
			this.拾取数据综合.Text = "拾取数据综合";
			this.拾取数据综合.UseVisualStyleBackColor = false;
			this.拾取数据综合.Click += new System.EventHandler(this.拾取数据综合_Click);
			// 
			// 拾取长度数据
			// 
			this.拾取长度数据.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.拾取长度数据.ForeColor = System.Drawing.SystemColors.ControlText;
			this.拾取长度数据.Location = new System.Drawing.Point(227, 165);
			this.拾取长度数据.Name = "拾取长度数据";
			this.拾取长度数据.Size = new System.Drawing.Size(100, 28);
			this.拾取长度数据.TabIndex = 16;
			this.拾取长度数据.Text = "拾取长度数据";
			this.拾取长度数据.UseVisualStyleBackColor = false;
			this.拾取长度数据.Click += new System.EventHandler(this.拾取长度数据_Click);
			// 
			// 标注跨数三分线
			// 
			this.标注跨数三分线.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.标注跨数三分线.ForeColor = System.Drawing.SystemColors.ControlText;
			this.标注跨数三分线.Location = new System.Drawing.Point(121, 165);
			this.标注跨数三分线.Name = "标注跨数三分线";
			this.标注跨数三分线.Size = new System.Drawing.Size(100, 28);
			this.标注跨数三分线.TabIndex = 15;
			this.标注跨数三分线.Text = "标注跨数三分线";
			this.标注跨数三分线.UseVisualStyleBackColor = false;
			this.标注跨数三分线.Click += new System.EventHandler(this.标注跨数三分线_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Gray;
			this.label1.Location = new System.Drawing.Point(34, 264);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(23, 12);
			this.label1.TabIndex = 17;
			this.label1.Text = "共0";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(356, 249);
			this.tabControl1.TabIndex = 20;
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.ForeColor = System.Drawing.Color.Gray;
			this.label21.Location = new System.Drawing.Point(207, 207);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(23, 12);
			this.label21.TabIndex = 21;
			this.label21.Text = "共0";
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.ForeColor = System.Drawing.Color.Gray;
			this.label22.Location = new System.Drawing.Point(207, 72);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(23, 12);
			this.label22.TabIndex = 43;
			this.label22.Text = "共0";
			// 
			// SyntheticalForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(381, 284);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.label1);
			this.Name = "SyntheticalForm";
			this.Text = "Form1";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SyntheticalForm_FormClosing);
			this.Load += new System.EventHandler(this.SyntheticalForm_Load);
			this.tabPage5.ResumeLayout(false);
			this.tabPage5.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
	}
}
