/*
 * Shows and edits one Setting object held by Doc, which is either the project document or a single
 * Floor. Load copies Doc's Setting into the boxes. On a floor, it then fills blank or zero fields
 * from the Setting reached through Doc.Floor, so the value that applies is visible. The Validating
 * handlers check each box when focus leaves it, and some of them rewrite the text into sorted
 * form. button1_Click builds a new Setting from the boxes, turns floor values that match the
 * fallback back into inherit markers, stores it with setSetting and closes with DialogResult.OK.
 * The Panel_mg picker sets the type/count pair shown in label_kzt and textBox_mg.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Etable;
using System.Text.RegularExpressions;
using Enchor;
using Cherry;

namespace WallColumn
{
	public class 楼层设置 : Form
	{
		/// <summary>
		/// Set once in the constructor and only read afterwards. Every access to getSetting,
		/// setSetting or Floor goes through dynamic, so a missing member fails only at run time.
		/// </summary>
		private object Doc;

		private IContainer components;

		private GroupBox groupBox1;

		private GroupBox groupBox2;

		private Label label8;

		private Label label7;

		private Label label6;

		private Label label5;

		private Button button_ok;

		private Button button_cancel;

		private GroupBox groupBox3;

		private Label label11;

		private Label label9;

		private Label label10;

		private Label label12;

		private Label label14;

		private TextBox textBox_zhu_shuangm;

		private TextBox textBox_zhu_danm;

		private TextBox textBox_zhu_duihan;

		private TextBox textBox_zhu_taotong;

		private TextBox textBox_shuangm;

		private TextBox textBox_danm;

		private TextBox textBox_dajie;

		private TextBox textBox_xwg;

		private TextBox textBox_swg;

		private Label label15;

		private Label label13;

		private MaskedTextBox textBox_bf_gujin;

		private MaskedTextBox textBox_bf_lg;

		private Label label16;

		private Label label17;

		private Label label18;

		private GroupBox groupBox6;

		private MaskedTextBox textBox_xjm;

		private MaskedTextBox textBox_sjm;

		private MaskedTextBox textBox_lh;

		private CheckBox checkBox_fansi;

		private Label label19;

		private Label label20;

		private MaskedTextBox textBox_mg;

		private Button button_mg;

		/// <summary>
		/// Hidden picker for the column type and count. button_mg_Click shows it, and
		/// Button_mg_ok_Click or a click on the form surface hides it.
		/// </summary>
		internal Panel Panel_mg;

		internal Button Button_mg_ok;

		internal Label Label56;

		internal Label Label58;

		internal ComboBox ComboBox_tong;

		internal ComboBox ComboBox_kz;

		/// <summary>
		/// Its text is what button1_Click saves as Kz. The picker writes it as type/count, for
		/// example "KZ/3", while Load copies a stored Kz into it unchanged.
		/// </summary>
		internal Label label_kzt;

		private GroupBox groupBox_xitong;

		private NumericUpDown numeric_Time;

		private Label label1;

		private Label label2;

		private MaskedTextBox textBox_neigu_quz;

		private Label label3;

		private MaskedTextBox textBox_neigu_width;

		private Label label21;

		private Label label22;

		private GroupBox groupBox4;

		private MaskedTextBox textBox_jiedian1;

		private MaskedTextBox textBox_jiedian2;

		private CheckBox checkBox_xuxian;

		private Label label4;

		private MaskedTextBox textBox_lagouZJ;

		private TextBox textBox_charu;

		private Label label23;

		private ComboBox comboBox_jiagu;

		private Label label24;

		private ComboBox comboBoxz_barLianjie;
		
		/// <summary>
		/// App is kept untyped; the rest of the form reads and writes it through dynamic calls.
		/// </summary>
		public 楼层设置(object App)
		{
			// Doc is assigned after InitializeComponent. This works because the Load handler that
			// reads Doc runs only when the form is first shown.
			components = null;
			InitializeComponent();
			Doc = App;
		}

		private void 楼层设置_Load(object sender, EventArgs e)
		{
			// Doc is either the project document or a Floor; both expose getSetting, so it is read
			// dynamically.
			dynamic dynamic = Doc;
			// Every box below is filled from this object first; the floor branch then overwrites
			// only the boxes that hold an inherit marker.
			Setting setting = dynamic.getSetting;
			// An empty Kz means no column type is stored at this level, so the label keeps its
			// designer text.
			if (setting.Kz != "")
			{
				// The first two entries of getKZT are read, so that array must have at least two.
				// They become the two arguments of GetLab, which rebuilds the text in textBox_mg.
				label_kzt.Text = setting.Kz;
				string[] kZT = setting.getKZT();
				textBox_mg.Text = Etable.Dgv.GetLab(kZT[0], kZT[1]);
			}
			// Numeric fields are shown with ToString, so a stored 0 appears as "0" unless the
			// floor branch below replaces it.
			textBox_bf_gujin.Text = setting.Bf1.ToString();
			textBox_bf_lg.Text = setting.Bf2.ToString();
			textBox_lh.Text = setting.LH.ToString();
			textBox_sjm.Text = setting.TJM.ToString();
			textBox_xjm.Text = setting.BJM.ToString();
			textBox_zhu_taotong.Text = setting.DA.ToString();
			textBox_zhu_duihan.Text = setting.DB.ToString();
			textBox_zhu_danm.Text = setting.DC.ToString();
			textBox_zhu_shuangm.Text = setting.DD.ToString();
			// String fields are copied as stored, so an empty string leaves the box empty, which
			// is what the floor branch below tests for.
			textBox_dajie.Text = setting.Jdajie;
			textBox_danm.Text = setting.Jdan;
			textBox_shuangm.Text = setting.Jsm;
			textBox_swg.Text = setting.TWG;
			textBox_xwg.Text = setting.BWG;
			textBox_charu.Text = setting.CRU;
			textBox_jiedian1.Text = setting.Jd1.ToString();
			textBox_jiedian2.Text = setting.Jd2.ToString();
			// A floor stores only its overrides: 0 for numbers and empty text for strings mean
			// "inherit". The fields below show the project value in those cases, so the user sees
			// what actually applies.
			if (Doc is Floor)
			{
				// Project-only options are hidden for a floor. The buttons and form move up by 80
				// px so no blank gap is left; keep these offsets in step with the group's layout.
				groupBox_xitong.Visible = false;
				button_ok.Top -= 80;
				button_cancel.Top -= 80;
				Height -= 80;
				dynamic dynamic2 = Doc;
				Setting setting2 = dynamic2.Floor.getSetting;
				if (setting.Kz == "")
				{
					label_kzt.Text = setting2.Kz;
					string[] kZT2 = setting2.getKZT();
					textBox_mg.Text = Etable.Dgv.GetLab(kZT2[0], kZT2[1]);
				}
				if (setting.Bf1 == 0)
				{
					textBox_bf_gujin.Text = setting2.Bf1.ToString();
				}
				if (setting.Bf2 == 0)
				{
					textBox_bf_lg.Text = setting2.Bf2.ToString();
				}
				if (setting.LH == 0)
				{
					textBox_lh.Text = setting2.LH.ToString();
				}
				if (setting.TJM == 0)
				{
					textBox_sjm.Text = setting2.TJM.ToString();
				}
				if (setting.BJM == 0)
				{
					textBox_xjm.Text = setting2.BJM.ToString();
				}
				// These Setting_F fields are tested through the box text, which is empty when the
				// floor holds no value of its own.
				if (textBox_zhu_taotong.Text.Trim() == "")
				{
					textBox_zhu_taotong.Text = setting2.DA.ToString();
				}
				if (textBox_zhu_duihan.Text.Trim() == "")
				{
					textBox_zhu_duihan.Text = setting2.DB.ToString();
				}
				if (textBox_zhu_danm.Text.Trim() == "")
				{
					textBox_zhu_danm.Text = setting2.DC.ToString();
				}
				if (textBox_zhu_shuangm.Text.Trim() == "")
				{
					textBox_zhu_shuangm.Text = setting2.DD.ToString();
				}
				if (textBox_dajie.Text.Trim() == "")
				{
					textBox_dajie.Text = setting2.Jdajie;
				}
				if (textBox_danm.Text.Trim() == "")
				{
					textBox_danm.Text = setting2.Jdan;
				}
				if (textBox_shuangm.Text.Trim() == "")
				{
					textBox_shuangm.Text = setting2.Jsm;
				}
				if (textBox_swg.Text.Trim() == "")
				{
					textBox_swg.Text = setting2.TWG;
				}
				if (textBox_xwg.Text.Trim() == "")
				{
					textBox_xwg.Text = setting2.BWG;
				}
				if (textBox_charu.Text.Trim() == "")
				{
					textBox_charu.Text = setting2.CRU;
				}
				if (setting.Jd1 == 0)
				{
					textBox_jiedian1.Text = setting2.Jd1.ToString();
				}
				if (setting.Jd2 == 0)
				{
					textBox_jiedian2.Text = setting2.Jd2.ToString();
				}
				// comboBox_jiagu and its label sit in groupBox6, which stays visible on a floor,
				// so they are hidden one by one rather than with groupBox_xitong.
				label23.Visible = false;
				comboBox_jiagu.Visible = false;
			}
			else
			{
				// numeric_Time has Minimum 2, and assigning a smaller Value throws, so a stored 0
				// or 1 is raised to 2 first.
				numeric_Time.Value = Math.Max(WallData.xtSetting.timerVal, 2);
				// isFan, Xuxian and the fields below are project-level options and are shown only
				// in this branch.
				checkBox_fansi.Checked = setting.isFan;
				checkBox_xuxian.Checked = setting.Xuxian;
				textBox_lagouZJ.Text = setting.lgZJ.ToString();
				textBox_neigu_quz.Text = setting.Ngqz;
				textBox_neigu_width.Text = setting.Ngkd.ToString();
				// An empty jiagu leaves the designer text 桩大于承台 in place, while barLJ is copied
				// even when empty.
				if (setting.jiagu!="") comboBox_jiagu.Text=setting.jiagu;
				comboBoxz_barLianjie.Text=setting.barLJ;
			}
		}
		/// <summary>
		/// Normalises hook and anchor text before it is stored. It swaps ∅ for Ø and reorders 墙梁柱
		/// to 墙柱梁, so equal inputs compare equal with the project values in button1_Click.
		/// </summary>
		private string XAO(string txt)
		{
			string text = txt.Trim();
			text = text.Replace("∅", "Ø");
			return text.Replace("墙梁柱", "墙柱梁");
		}

		/// <summary>
		/// Any click on the form body closes the open type/count picker without applying it.
		/// </summary>
		private void 楼层设置_MouseDown(object sender, MouseEventArgs e)
		{
			if (Panel_mg.Visible)
			{
				Panel_mg.Visible = false;
			}
		}

		/// <summary>
		/// Builds a fresh Setting from the form and hands it to Doc through setSetting. Nothing is
		/// written back until this point.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			Setting setting = new Setting(m: false);
			// The designer text 无配筋 is also non-empty. So when no Kz was loaded and the picker was
			// not used, that text is what gets stored.
			if (label_kzt.Text.Trim().Length > 0)
			{
				setting.Kz = label_kzt.Text.Trim();
			}
			// The (int) cast drops any fraction of the number CDbl returns, so a value read as
			// 15.8 is stored as 15.
			setting.Bf1 = (int)textBox_bf_gujin.Text.CDbl();
			setting.Bf2 = (int)textBox_bf_lg.Text.CDbl();
			setting.LH = (int)textBox_lh.Text.CDbl();
			setting.TJM = (int)textBox_sjm.Text.CDbl();
			setting.BJM = (int)textBox_xjm.Text.CDbl();
			// Setting_F values are built straight from the box text, which
			// textBox_jietou_Validating sorts into a+b+c form whenever focus leaves the box.
			setting.DA = new Setting_F(textBox_zhu_taotong.Text);
			setting.DB = new Setting_F(textBox_zhu_duihan.Text);
			setting.DC = new Setting_F(textBox_zhu_danm.Text);
			setting.DD = new Setting_F(textBox_zhu_shuangm.Text);
			setting.Jdajie = XAO(textBox_dajie.Text);
			setting.Jdan = XAO(textBox_danm.Text);
			setting.Jsm = XAO(textBox_shuangm.Text);
			setting.TWG = XAO(textBox_swg.Text);
			setting.BWG = XAO(textBox_xwg.Text);
			setting.CRU = XAO(textBox_charu.Text);
			int jd = (int)textBox_jiedian1.Text.CDbl();
			int jd2 = (int)textBox_jiedian2.Text.CDbl();
			setting.Jd1 = jd;
			setting.Jd2 = jd2;
			// Any floor value equal to the project value is reset to its "inherit" form: "", 0 or
			// an empty Setting_F. This keeps the floor following later project changes instead of
			// freezing a copy of them.
			if (Doc is Floor)
			{
				dynamic dynamic = Doc;
				// The fallback is read again here rather than kept from Load, so the comparison
				// uses the values Doc holds at save time.
				Setting setting2 = dynamic.Floor.getSetting;
				// Kz holds the project's Kz here when the label was filled from the project in
				// Load, so an untouched field stays inherited.
				if (setting.Kz == setting2.Kz)
				{
					setting.Kz = "";
				}
				// Setting_F is compared by its ToString text. A match is replaced by a Setting_F
				// built with no arguments, which is the inherit form.
				if (setting.DA.ToString() == setting2.DA.ToString())
				{
					setting.DA = new Setting_F();
				}
				if (setting.DB.ToString() == setting2.DB.ToString())
				{
					setting.DB = new Setting_F();
				}
				if (setting.DC.ToString() == setting2.DC.ToString())
				{
					setting.DC = new Setting_F();
				}
				if (setting.DD.ToString() == setting2.DD.ToString())
				{
					setting.DD = new Setting_F();
				}
				if (setting.Jdajie == setting2.Jdajie)
				{
					setting.Jdajie = "";
				}
				if (setting.Jdan == setting2.Jdan)
				{
					setting.Jdan = "";
				}
				if (setting.Jsm == setting2.Jsm)
				{
					setting.Jsm = "";
				}
				if (setting.TWG == setting2.TWG)
				{
					setting.TWG = "";
				}
				if (setting.BWG == setting2.BWG)
				{
					setting.BWG = "";
				}
				if (setting.CRU == setting2.CRU)
				{
					setting.CRU = "";
				}
				if (setting.Bf1 == setting2.Bf1)
				{
					setting.Bf1 = 0;
				}
				if (setting.Bf2 == setting2.Bf2)
				{
					setting.Bf2 = 0;
				}
				// Bf3 has no box on this form, so this compares the value new Setting gave it with
				// the fallback's Bf3.
				if (setting.Bf3 == setting2.Bf3)
				{
					setting.Bf3 = 0;
				}
				if (setting.LH == setting2.LH)
				{
					setting.LH = 0;
				}
				if (setting.BJM == setting2.BJM)
				{
					setting.BJM = 0;
				}
				if (setting.TJM == setting2.TJM)
				{
					setting.TJM = 0;
				}
				if (setting.Jd1 == setting2.Jd1)
				{
					setting.Jd1 = 0;
				}
				if (setting.Jd2 == setting2.Jd2)
				{
					setting.Jd2 = 0;
				}
			}
			else
			{
				setting.isFan = checkBox_fansi.Checked;
				setting.Xuxian = checkBox_xuxian.Checked;
				// The timer lives in WallData.xtSetting, not in the Setting passed to setSetting.
				// It is written here, before the diameter check below, so it stays changed even
				// when that check ends the method early.
				if (WallData.xtSetting.timerVal != numeric_Time.Value)
				{
					WallData.xtSetting.timerVal = (int)numeric_Time.Value;
				}
				// An empty box is reported as bad input; the "00" mask limits input to digits.
				int lgZJ;
				if (!int.TryParse(textBox_lagouZJ.Text, out lgZJ))
				{
					MessageBox.Show("输入有误，请输入拉勾钢筋直径如14", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Returning here skips setSetting and leaves the dialog open, so nothing from
					// the Setting built above is kept.
					return;
				}
				setting.lgZJ = lgZJ;
				// Ngqz is saved as typed. Once focus has left the box,
				// textBox_neigu_quz_Validating will already have rewritten it as sorted
				// comma-separated numbers.
				setting.Ngqz = textBox_neigu_quz.Text;
				setting.Ngkd = (int)textBox_neigu_width.Text.CDbl();
				setting.jiagu=comboBox_jiagu.Text;
				setting.barLJ=comboBoxz_barLianjie.Text;
				
				// zm_Kz and zm_Cr are not edited on this form. They are copied from the current
				// setting so that replacing the whole Setting does not drop them.
				dynamic dynamic2 = Doc;
				Setting setting3 = dynamic2.getSetting;
				setting.zm_Kz = setting3.zm_Kz;
				setting.zm_Cr = setting3.zm_Cr;
			}
			// The same dynamic member is used for the document and for a Floor, so Doc's runtime
			// type decides which setting is replaced.
			dynamic dynamic3 = Doc;
			dynamic3.setSetting = setting;
			// The list refresh runs only for project-level changes.
			if (!(Doc is Floor))
			{
				// This is called after the new project setting has been handed to Doc.
				输出料单.FenQUV();
			}
			// DialogResult is set before Close, so a caller of ShowDialog reads back OK.
			base.DialogResult = DialogResult.OK;
			Close();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			// Cancel reports DialogResult.No, not Cancel, so callers must test for OK.
			base.DialogResult = DialogResult.No;
			Close();
		}

		private void button_mg_Click(object sender, EventArgs e)
		{
			// Opens the small type/count picker just below textBox_mg. The +12/+33 offsets place
			// it relative to that box inside groupBox1.
			Panel_mg.Location = new Point(textBox_mg.Location.X + 12, textBox_mg.Location.Y + 33);
			// label_kzt holds "type/count", for example "KZ/3". Any other shape, such as the
			// default 无配筋, takes the else branch.
			string[] array = label_kzt.Text.Split(new string[1]
			{
				"/"
			}, StringSplitOptions.RemoveEmptyEntries);
			// RemoveEmptyEntries means "KZ/" yields one part, so it takes the else branch.
			if (array.Length == 2)
			{
				ComboBox_kz.SelectedItem = array[0];
				ComboBox_tong.SelectedItem = array[1];
			}
			else
			{
				ComboBox_kz.SelectedItem = 1;
				ComboBox_tong.SelectedItem = 1;
			}
			Panel_mg.Visible = true;
		}

		private void Button_mg_ok_Click(object sender, EventArgs e)
		{
			// Dgv.GetLab is given the 1-based type index plus the count, while the label stores
			// the type name. For example, KZ with 3 gives GetLab("2","3") and the label "KZ/3".
			Panel_mg.Visible = false;
			// The panel is hidden first. With either list unselected, the click just closes it and
			// leaves label_kzt and textBox_mg unchanged.
			if (ComboBox_kz.SelectedIndex != -1 && ComboBox_tong.SelectedIndex != -1)
			{
				string text = (ComboBox_kz.SelectedIndex + 1).ToString();
				string tong = ComboBox_tong.SelectedItem.ToString();
				string lab = Dgv.GetLab(text, tong);
				text = ComboBox_kz.SelectedItem.ToString();
				textBox_mg.Text = lab;
				label_kzt.Text = text + "/" + tong;
				textBox_mg.BackColor = SystemColors.Window;
			}
		}

		/// <summary>
		/// Shared by the hook, joint and anchor boxes. Empty text matches the pattern and means
		/// "inherit" on a floor. e.Cancel is never set, so a bad value only turns red and focus
		/// still moves on.
		/// </summary>
		private void textBox_wangou_jietou_Validating(object sender, CancelEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			// Each comma-separated item is a number with optional ∅, + and - prefixes. After the
			// items come an optional S tail (with optional 墙) and an optional final Ø. For
			// example, "∅10,20S5" matches as ∅10, then ,20, then S5.
			if (!Regex.IsMatch(textBox.Text, "^((∅)?\\+?-?\\d+\\.?\\d*)?(,(∅)?\\+?-?\\d+\\.?\\d*)*((墙)?S\\d+)?(Ø)?$"))
			{
				MessageBox.Show("输入有误，请输入列如ZK10=20+S20", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				textBox.ForeColor = Color.Red;
			}
			else
			{
				textBox.ForeColor = Color.Black;
			}
		}

		private void textBox_baohuceng_Validating(object sender, CancelEventArgs e)
		{
			// Used for both cover boxes, textBox_bf_gujin and textBox_bf_lg. A value such as 15
			// passes, while 15mm or 1.5 turns red.
			MaskedTextBox maskedTextBox = (MaskedTextBox)sender;
			// Empty or digits only. An empty box is read as 0 on save, which on a floor means
			// "inherit".
			if (!Regex.IsMatch(maskedTextBox.Text, "^$|^\\d+$"))
			{
				MessageBox.Show("输入有误，请输入保护层的厚度如10", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				maskedTextBox.ForeColor = Color.Red;
			}
			else
			{
				maskedTextBox.ForeColor = Color.Black;
			}
		}

		private void textBox_jiami_Validating(object sender, CancelEventArgs e)
		{
			// The first item needs ≯ but later items may omit it, so "≯200,150" passes while a
			// bare "200" does not.
			MaskedTextBox maskedTextBox = (MaskedTextBox)sender;
			// Accepts forms such as ≯200 or ≯200,≯150, and also empty text.
			if (!Regex.IsMatch(maskedTextBox.Text, "^(≯\\d+)?(,(≯)?\\d+)*$"))
			{
				MessageBox.Show("输入有误，请输入柱筋间距例如： ≯200", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				maskedTextBox.ForeColor = Color.Red;
			}
			else
			{
				maskedTextBox.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// The per-box handlers from here on only forward to the shared check for their group, so a
		/// rule change belongs in the shared method.
		/// </summary>
		private void textBox_swg_Validating(object sender, CancelEventArgs e)
		{
			textBox_wangou_jietou_Validating(sender, e);
		}

		private void textBox_xwg_Validating(object sender, CancelEventArgs e)
		{
			textBox_wangou_jietou_Validating(sender, e);
		}

		private void textBox_charu_Validating(object sender, CancelEventArgs e)
		{
			textBox_wangou_jietou_Validating(sender, e);
		}

		private void textBox_dajie_Validating(object sender, CancelEventArgs e)
		{
			textBox_wangou_jietou_Validating(sender, e);
		}

		private void textBox_danm_Validating(object sender, CancelEventArgs e)
		{
			textBox_wangou_jietou_Validating(sender, e);
		}

		private void textBox_shuangm_Validating(object sender, CancelEventArgs e)
		{
			textBox_wangou_jietou_Validating(sender, e);
		}

		private void textBox_bf_gujin_Validating(object sender, CancelEventArgs e)
		{
			textBox_baohuceng_Validating(sender, e);
		}

		private void textBox_bf_lg_Validating(object sender, CancelEventArgs e)
		{
			textBox_baohuceng_Validating(sender, e);
		}

		private void textBox_sjm_Validating(object sender, CancelEventArgs e)
		{
			textBox_jiami_Validating(sender, e);
		}

		private void textBox_xjm_Validating(object sender, CancelEventArgs e)
		{
			textBox_jiami_Validating(sender, e);
		}

		/// <summary>
		/// Pulls every integer out of the text, sorts it and rewrites the box. For example, "2000
		/// 1500" becomes "1500,2000". Text with no digits is flagged red and left as typed.
		/// </summary>
		private void textBox_neigu_quz_Validating(object sender, CancelEventArgs e)
		{
			MaskedTextBox maskedTextBox = (MaskedTextBox)sender;
			List<int> list = new List<int>();
			Regex regex = new Regex("\\d+");
			// Every run of digits counts as one number, whatever separates them, so "2000;1500a"
			// yields 2000 and 1500. A digit run too long for int makes int.Parse throw.
			for (Match match = regex.Match(maskedTextBox.Text); match.Success; match = match.NextMatch())
			{
				int item = int.Parse(match.Value);
				list.Add(item);
			}
			if (list.Count == 0)
			{
				MessageBox.Show("输入有误，请输入圈长如2000", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				maskedTextBox.ForeColor = Color.Red;
			}
			else
			{
				// Duplicates are kept, so "1500 1500" becomes "1500,1500".
				list.Sort();
				maskedTextBox.Text = string.Join(",", list);
				maskedTextBox.ForeColor = Color.Black;
			}
		}

		private void textBox_neigu_width_Validating(object sender, CancelEventArgs e)
		{
			MaskedTextBox maskedTextBox = (MaskedTextBox)sender;
			// Same rule as the cover boxes: empty or digits only. The result only sets the text
			// colour.
			if (!Regex.IsMatch(maskedTextBox.Text, "^$|^\\d+$"))
			{
				MessageBox.Show("输入有误，请输入圈宽如200", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				maskedTextBox.ForeColor = Color.Red;
			}
			else
			{
				maskedTextBox.ForeColor = Color.Black;
			}
		}

		private void comboBoxz_barLianjie_Validating(object sender, CancelEventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			// The whole text must be exactly one of these codes. The dropdown items are a subset,
			// and the user may type the other codes.
			if (!Regex.IsMatch(comboBox.Text, @"^(道|D|滚|G|推|T|CZ)$"))
			{
				// Empty text fails too, since the pattern requires exactly one code. On a floor
				// this box is hidden along with groupBox_xitong.
				MessageBox.Show("输入有误，间距只能是：道、D、滚、G、推、T、CZ等", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				comboBox.ForeColor = Color.Red;
			}
			else
			{
				comboBox.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// Empty text is allowed so a floor can inherit the value. Otherwise every number is kept
		/// and sorted ascending, joined by "+". For example, "2000+-40+3500" becomes
		/// "-40+2000+3500".
		/// </summary>
		private void textBox_jietou_Validating(object sender, CancelEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			// Trim is used only for this test. Text with content is rewritten in full below, which
			// also drops surrounding spaces.
			if (textBox.Text.Trim() == "")
			{
				return;
			}
			List<float> list = new List<float>();
			// The ∅ and + prefixes stay out of the match, but a leading minus is kept as part of
			// the number.
			Regex regex = new Regex("(?<=∅?\\+?)-?\\d+\\.?\\d*");
			for (Match match = regex.Match(textBox.Text); match.Success; match = match.NextMatch())
			{
				// Separators other than + are accepted, because only the numbers are collected;
				// "40,2000" becomes "40+2000".
				float item = float.Parse(match.Value);
				list.Add(item);
			}
			if (list.Count == 0)
			{
				MessageBox.Show("输入有误，请输入配筋网长如2000+2000+-40+3500", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				textBox.ForeColor = Color.Red;
			}
			else
			{
				// Duplicates are kept and the typed order is lost, so "2000+1500+2000" becomes
				// "1500+2000+2000".
				list.Sort();
				textBox.Text = string.Join("+", list);
				textBox.ForeColor = Color.Black;
			}
		}

		/// <summary>
		/// These four handlers all pass their box to textBox_jietou_Validating, which may rewrite
		/// the text.
		/// </summary>
		private void textBox_zhu_taotong_Validating(object sender, CancelEventArgs e)
		{
			textBox_jietou_Validating(sender, e);
		}

		private void textBox_zhu_duihan_Validating(object sender, CancelEventArgs e)
		{
			textBox_jietou_Validating(sender, e);
		}

		private void textBox_zhu_danm_Validating(object sender, CancelEventArgs e)
		{
			textBox_jietou_Validating(sender, e);
		}

		private void textBox_zhu_shuangm_Validating(object sender, CancelEventArgs e)
		{
			textBox_jietou_Validating(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			// components is set to null in the constructor and InitializeComponent never assigns
			// it, so only base.Dispose does any work here.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, gives them the starting values that Load overwrites for the boxes
		/// it fills, and wires the Click, Validating, Load and MouseDown handlers. textBox_lh,
		/// textBox_jiedian1, textBox_jiedian2 and textBox_lagouZJ get no Validating handler, so
		/// their masks are their only input limit. numeric_Time is limited to 2 through 60 and
		/// starts at 10.
		/// </summary>
		private void InitializeComponent()
		{
			groupBox1 = new System.Windows.Forms.GroupBox();
			textBox_charu = new System.Windows.Forms.TextBox();
			label1 = new System.Windows.Forms.Label();
			label19 = new System.Windows.Forms.Label();
			label_kzt = new System.Windows.Forms.Label();
			textBox_mg = new System.Windows.Forms.MaskedTextBox();
			textBox_xwg = new System.Windows.Forms.TextBox();
			button_mg = new System.Windows.Forms.Button();
			textBox_swg = new System.Windows.Forms.TextBox();
			label12 = new System.Windows.Forms.Label();
			label14 = new System.Windows.Forms.Label();
			groupBox2 = new System.Windows.Forms.GroupBox();
			textBox_zhu_shuangm = new System.Windows.Forms.TextBox();
			textBox_zhu_danm = new System.Windows.Forms.TextBox();
			textBox_zhu_duihan = new System.Windows.Forms.TextBox();
			textBox_zhu_taotong = new System.Windows.Forms.TextBox();
			label8 = new System.Windows.Forms.Label();
			label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			button_ok = new System.Windows.Forms.Button();
			button_cancel = new System.Windows.Forms.Button();
			groupBox3 = new System.Windows.Forms.GroupBox();
			textBox_shuangm = new System.Windows.Forms.TextBox();
			textBox_danm = new System.Windows.Forms.TextBox();
			textBox_dajie = new System.Windows.Forms.TextBox();
			label11 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			label10 = new System.Windows.Forms.Label();
			label15 = new System.Windows.Forms.Label();
			label13 = new System.Windows.Forms.Label();
			textBox_bf_gujin = new System.Windows.Forms.MaskedTextBox();
			textBox_bf_lg = new System.Windows.Forms.MaskedTextBox();
			label16 = new System.Windows.Forms.Label();
			label17 = new System.Windows.Forms.Label();
			label18 = new System.Windows.Forms.Label();
			groupBox6 = new System.Windows.Forms.GroupBox();
			label23 = new System.Windows.Forms.Label();
			comboBox_jiagu = new System.Windows.Forms.ComboBox();
			textBox_xjm = new System.Windows.Forms.MaskedTextBox();
			textBox_sjm = new System.Windows.Forms.MaskedTextBox();
			textBox_lh = new System.Windows.Forms.MaskedTextBox();
			checkBox_fansi = new System.Windows.Forms.CheckBox();
			label20 = new System.Windows.Forms.Label();
			Panel_mg = new System.Windows.Forms.Panel();
			Button_mg_ok = new System.Windows.Forms.Button();
			Label56 = new System.Windows.Forms.Label();
			Label58 = new System.Windows.Forms.Label();
			ComboBox_tong = new System.Windows.Forms.ComboBox();
			ComboBox_kz = new System.Windows.Forms.ComboBox();
			groupBox_xitong = new System.Windows.Forms.GroupBox();
			comboBoxz_barLianjie = new System.Windows.Forms.ComboBox();
			label24 = new System.Windows.Forms.Label();
			textBox_lagouZJ = new System.Windows.Forms.MaskedTextBox();
			label4 = new System.Windows.Forms.Label();
			checkBox_xuxian = new System.Windows.Forms.CheckBox();
			label2 = new System.Windows.Forms.Label();
			textBox_neigu_quz = new System.Windows.Forms.MaskedTextBox();
			label3 = new System.Windows.Forms.Label();
			textBox_neigu_width = new System.Windows.Forms.MaskedTextBox();
			numeric_Time = new System.Windows.Forms.NumericUpDown();
			label21 = new System.Windows.Forms.Label();
			label22 = new System.Windows.Forms.Label();
			groupBox4 = new System.Windows.Forms.GroupBox();
			textBox_jiedian2 = new System.Windows.Forms.MaskedTextBox();
			textBox_jiedian1 = new System.Windows.Forms.MaskedTextBox();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox3.SuspendLayout();
			groupBox6.SuspendLayout();
			Panel_mg.SuspendLayout();
			groupBox_xitong.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)numeric_Time).BeginInit();
			groupBox4.SuspendLayout();
			SuspendLayout();
			groupBox1.Controls.Add(textBox_charu);
			groupBox1.Controls.Add(label1);
			groupBox1.Controls.Add(label19);
			groupBox1.Controls.Add(label_kzt);
			groupBox1.Controls.Add(textBox_mg);
			groupBox1.Controls.Add(textBox_xwg);
			groupBox1.Controls.Add(button_mg);
			groupBox1.Controls.Add(textBox_swg);
			groupBox1.Controls.Add(label12);
			groupBox1.Controls.Add(label14);
			groupBox1.Location = new System.Drawing.Point(12, 12);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(155, 140);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			groupBox1.Text = "钢筋笼";
			textBox_charu.Location = new System.Drawing.Point(65, 112);
			textBox_charu.Name = "textBox_charu";
			textBox_charu.Size = new System.Drawing.Size(73, 21);
			textBox_charu.TabIndex = 102;
			textBox_charu.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_charu.Validating += new System.ComponentModel.CancelEventHandler(textBox_charu_Validating);
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(22, 19);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(29, 12);
			label1.TabIndex = 101;
			label1.Text = "但筋";
			label19.AutoSize = true;
			label19.Location = new System.Drawing.Point(13, 115);
			label19.Name = "label19";
			label19.Size = new System.Drawing.Size(53, 12);
			label19.TabIndex = 14;
			label19.Text = "插筋锚固";
			label_kzt.AutoSize = true;
			label_kzt.Font = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			label_kzt.ForeColor = System.Drawing.Color.RoyalBlue;
			label_kzt.Location = new System.Drawing.Point(54, 19);
			label_kzt.Name = "label_kzt";
			label_kzt.Size = new System.Drawing.Size(41, 12);
			label_kzt.TabIndex = 100;
			label_kzt.Text = "无配筋";
			textBox_mg.BackColor = System.Drawing.SystemColors.Window;
			textBox_mg.Enabled = false;
			textBox_mg.Location = new System.Drawing.Point(21, 34);
			textBox_mg.Mask = "B";
			textBox_mg.Name = "textBox_mg";
			textBox_mg.PromptChar = ' ';
			textBox_mg.Size = new System.Drawing.Size(102, 21);
			textBox_mg.TabIndex = 11;
			textBox_mg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_xwg.Location = new System.Drawing.Point(65, 87);
			textBox_xwg.Name = "textBox_xwg";
			textBox_xwg.Size = new System.Drawing.Size(74, 21);
			textBox_xwg.TabIndex = 13;
			textBox_xwg.Text = "520";
			textBox_xwg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_xwg.Validating += new System.ComponentModel.CancelEventHandler(textBox_xwg_Validating);
			button_mg.Location = new System.Drawing.Point(126, 34);
			button_mg.Name = "button_mg";
			button_mg.Size = new System.Drawing.Size(20, 22);
			button_mg.TabIndex = 12;
			button_mg.Text = ">";
			button_mg.UseVisualStyleBackColor = true;
			button_mg.Click += new System.EventHandler(button_mg_Click);
			textBox_swg.Location = new System.Drawing.Point(64, 62);
			textBox_swg.Name = "textBox_swg";
			textBox_swg.Size = new System.Drawing.Size(74, 21);
			textBox_swg.TabIndex = 12;
			textBox_swg.Text = "∅10+40";
			textBox_swg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_swg.Validating += new System.ComponentModel.CancelEventHandler(textBox_swg_Validating);
			label12.AutoSize = true;
			label12.Location = new System.Drawing.Point(17, 65);
			label12.Name = "label12";
			label12.Size = new System.Drawing.Size(41, 12);
			label12.TabIndex = 10;
			label12.Text = "竖外钩";
			label14.AutoSize = true;
			label14.Location = new System.Drawing.Point(17, 90);
			label14.Name = "label14";
			label14.Size = new System.Drawing.Size(41, 12);
			label14.TabIndex = 6;
			label14.Text = "横内钩";
			groupBox2.Controls.Add(textBox_zhu_shuangm);
			groupBox2.Controls.Add(textBox_zhu_danm);
			groupBox2.Controls.Add(textBox_zhu_duihan);
			groupBox2.Controls.Add(textBox_zhu_taotong);
			groupBox2.Controls.Add(label8);
			groupBox2.Controls.Add(label7);
			groupBox2.Controls.Add(label6);
			groupBox2.Controls.Add(label5);
			groupBox2.Location = new System.Drawing.Point(177, 12);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(190, 140);
			groupBox2.TabIndex = 1;
			groupBox2.TabStop = false;
			groupBox2.Text = "柱配筋";
			textBox_zhu_shuangm.Location = new System.Drawing.Point(58, 107);
			textBox_zhu_shuangm.Name = "textBox_zhu_shuangm";
			textBox_zhu_shuangm.Size = new System.Drawing.Size(121, 21);
			textBox_zhu_shuangm.TabIndex = 12;
			textBox_zhu_shuangm.Validating += new System.ComponentModel.CancelEventHandler(textBox_zhu_shuangm_Validating);
			textBox_zhu_danm.Location = new System.Drawing.Point(58, 79);
			textBox_zhu_danm.Name = "textBox_zhu_danm";
			textBox_zhu_danm.Size = new System.Drawing.Size(121, 21);
			textBox_zhu_danm.TabIndex = 11;
			textBox_zhu_danm.Validating += new System.ComponentModel.CancelEventHandler(textBox_zhu_danm_Validating);
			textBox_zhu_duihan.Location = new System.Drawing.Point(58, 53);
			textBox_zhu_duihan.Name = "textBox_zhu_duihan";
			textBox_zhu_duihan.Size = new System.Drawing.Size(121, 21);
			textBox_zhu_duihan.TabIndex = 10;
			textBox_zhu_duihan.Validating += new System.ComponentModel.CancelEventHandler(textBox_zhu_duihan_Validating);
			textBox_zhu_taotong.Location = new System.Drawing.Point(58, 26);
			textBox_zhu_taotong.Name = "textBox_zhu_taotong";
			textBox_zhu_taotong.Size = new System.Drawing.Size(121, 21);
			textBox_zhu_taotong.TabIndex = 9;
			textBox_zhu_taotong.Validating += new System.ComponentModel.CancelEventHandler(textBox_zhu_taotong_Validating);
			label8.AutoSize = true;
			label8.Location = new System.Drawing.Point(13, 112);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(41, 12);
			label8.TabIndex = 8;
			label8.Text = "中双筋";
			label7.AutoSize = true;
			label7.Location = new System.Drawing.Point(13, 84);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(41, 12);
			label7.TabIndex = 6;
			label7.Text = "中单筋";
			label6.AutoSize = true;
			label6.Location = new System.Drawing.Point(25, 57);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(29, 12);
			label6.TabIndex = 4;
			label6.Text = "对焊";
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(25, 30);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(29, 12);
			label5.TabIndex = 2;
			label5.Text = "套筒";
			button_ok.Location = new System.Drawing.Point(365, 345);
			button_ok.Name = "button_ok";
			button_ok.Size = new System.Drawing.Size(75, 23);
			button_ok.TabIndex = 2;
			button_ok.Text = "确定";
			button_ok.UseVisualStyleBackColor = true;
			button_ok.Click += new System.EventHandler(button1_Click);
			button_cancel.Location = new System.Drawing.Point(450, 345);
			button_cancel.Name = "button_cancel";
			button_cancel.Size = new System.Drawing.Size(75, 23);
			button_cancel.TabIndex = 3;
			button_cancel.Text = "放弃";
			button_cancel.UseVisualStyleBackColor = true;
			button_cancel.Click += new System.EventHandler(button2_Click);
			groupBox3.Controls.Add(textBox_shuangm);
			groupBox3.Controls.Add(textBox_danm);
			groupBox3.Controls.Add(textBox_dajie);
			groupBox3.Controls.Add(label11);
			groupBox3.Controls.Add(label9);
			groupBox3.Controls.Add(label10);
			groupBox3.Location = new System.Drawing.Point(380, 12);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(146, 141);
			groupBox3.TabIndex = 4;
			groupBox3.TabStop = false;
			groupBox3.Text = "拉钩";
			textBox_shuangm.Location = new System.Drawing.Point(54, 95);
			textBox_shuangm.Name = "textBox_shuangm";
			textBox_shuangm.Size = new System.Drawing.Size(80, 21);
			textBox_shuangm.TabIndex = 13;
			textBox_shuangm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_shuangm.Validating += new System.ComponentModel.CancelEventHandler(textBox_shuangm_Validating);
			textBox_danm.Location = new System.Drawing.Point(54, 63);
			textBox_danm.Name = "textBox_danm";
			textBox_danm.Size = new System.Drawing.Size(80, 21);
			textBox_danm.TabIndex = 12;
			textBox_danm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_danm.Validating += new System.ComponentModel.CancelEventHandler(textBox_danm_Validating);
			textBox_dajie.Location = new System.Drawing.Point(54, 32);
			textBox_dajie.Name = "textBox_dajie";
			textBox_dajie.Size = new System.Drawing.Size(80, 21);
			textBox_dajie.TabIndex = 11;
			textBox_dajie.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_dajie.Validating += new System.ComponentModel.CancelEventHandler(textBox_dajie_Validating);
			label11.AutoSize = true;
			label11.Location = new System.Drawing.Point(22, 37);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(29, 12);
			label11.TabIndex = 10;
			label11.Text = "大场";
			label9.AutoSize = true;
			label9.Location = new System.Drawing.Point(13, 98);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(41, 12);
			label9.TabIndex = 8;
			label9.Text = "双排筋";
			label10.AutoSize = true;
			label10.Location = new System.Drawing.Point(13, 68);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(41, 12);
			label10.TabIndex = 6;
			label10.Text = "单排筋";
			label15.AutoSize = true;
			label15.Location = new System.Drawing.Point(13, 58);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(65, 12);
			label15.TabIndex = 6;
			label15.Text = "应力焊接头";
			label13.AutoSize = true;
			label13.Location = new System.Drawing.Point(13, 28);
			label13.Name = "label13";
			label13.Size = new System.Drawing.Size(65, 12);
			label13.TabIndex = 10;
			label13.Text = "保 护 层 gj";
			textBox_bf_gujin.Location = new System.Drawing.Point(78, 25);
			textBox_bf_gujin.Mask = "";
			textBox_bf_gujin.Name = "textBox_bf_gujin";
			textBox_bf_gujin.PromptChar = ' ';
			textBox_bf_gujin.Size = new System.Drawing.Size(38, 21);
			textBox_bf_gujin.TabIndex = 11;
			textBox_bf_gujin.Text = "15";
			textBox_bf_gujin.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_bf_gujin.Validating += new System.ComponentModel.CancelEventHandler(textBox_bf_gujin_Validating);
			textBox_bf_lg.Location = new System.Drawing.Point(78, 55);
			textBox_bf_lg.Mask = "";
			textBox_bf_lg.Name = "textBox_bf_lg";
			textBox_bf_lg.PromptChar = ' ';
			textBox_bf_lg.Size = new System.Drawing.Size(38, 21);
			textBox_bf_lg.TabIndex = 12;
			textBox_bf_lg.Text = "15";
			textBox_bf_lg.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_bf_lg.Validating += new System.ComponentModel.CancelEventHandler(textBox_bf_lg_Validating);
			label16.AutoSize = true;
			label16.Location = new System.Drawing.Point(222, 28);
			label16.Name = "label16";
			label16.Size = new System.Drawing.Size(29, 12);
			label16.TabIndex = 13;
			label16.Text = "锚 筋";
			label17.AutoSize = true;
			label17.Location = new System.Drawing.Point(126, 28);
			label17.Name = "label17";
			label17.Size = new System.Drawing.Size(59, 12);
			label17.TabIndex = 14;
			label17.Text = "顶保护层mj";
			label18.AutoSize = true;
			label18.Location = new System.Drawing.Point(126, 58);
			label18.Name = "label18";
			label18.Size = new System.Drawing.Size(59, 12);
			label18.TabIndex = 15;
			label18.Text = "底保护层dj";
			groupBox6.Controls.Add(label23);
			groupBox6.Controls.Add(comboBox_jiagu);
			groupBox6.Controls.Add(textBox_xjm);
			groupBox6.Controls.Add(textBox_sjm);
			groupBox6.Controls.Add(textBox_lh);
			groupBox6.Controls.Add(label18);
			groupBox6.Controls.Add(label17);
			groupBox6.Controls.Add(label16);
			groupBox6.Controls.Add(textBox_bf_lg);
			groupBox6.Controls.Add(textBox_bf_gujin);
			groupBox6.Controls.Add(label13);
			groupBox6.Controls.Add(label15);
			groupBox6.Location = new System.Drawing.Point(177, 158);
			groupBox6.Name = "groupBox6";
			groupBox6.Size = new System.Drawing.Size(349, 90);
			groupBox6.TabIndex = 7;
			groupBox6.TabStop = false;
			groupBox6.Text = "基础配筋";
			label23.AutoSize = true;
			label23.Location = new System.Drawing.Point(222, 52);
			label23.Name = "label23";
			label23.Size = new System.Drawing.Size(29, 24);
			label23.TabIndex = 19;
			label23.Text = "墙下桩加固";
			comboBox_jiagu.FormattingEnabled = true;
			comboBox_jiagu.Items.AddRange(new object[] {
            "一侧加腋",
            "两侧加腋"});
			comboBox_jiagu.Location = new System.Drawing.Point(255, 54);
			comboBox_jiagu.Name = "comboBox_jiagu";
			comboBox_jiagu.Size = new System.Drawing.Size(88, 20);
			comboBox_jiagu.TabIndex = 18;
			comboBox_jiagu.Text = "桩大于承台";
			textBox_xjm.Location = new System.Drawing.Point(183, 54);
			textBox_xjm.Mask = "";
			textBox_xjm.Name = "textBox_xjm";
			textBox_xjm.PromptChar = ' ';
			textBox_xjm.Size = new System.Drawing.Size(23, 21);
			textBox_xjm.TabIndex = 12;
			textBox_xjm.Text = "≯200";
			textBox_xjm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_xjm.Validating += new System.ComponentModel.CancelEventHandler(textBox_xjm_Validating);
			textBox_sjm.Location = new System.Drawing.Point(183, 24);
			textBox_sjm.Mask = "";
			textBox_sjm.Name = "textBox_sjm";
			textBox_sjm.PromptChar = ' ';
			textBox_sjm.Size = new System.Drawing.Size(23, 21);
			textBox_sjm.TabIndex = 17;
			textBox_sjm.Text = "≯200";
			textBox_sjm.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_sjm.Validating += new System.ComponentModel.CancelEventHandler(textBox_sjm_Validating);
			textBox_lh.Location = new System.Drawing.Point(257, 24);
			textBox_lh.Mask = "99990";
			textBox_lh.Name = "textBox_lh";
			textBox_lh.PromptChar = ' ';
			textBox_lh.Size = new System.Drawing.Size(50, 21);
			textBox_lh.TabIndex = 16;
			textBox_lh.Text = "≮35D";
			textBox_lh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			checkBox_fansi.AutoSize = true;
			checkBox_fansi.Location = new System.Drawing.Point(149, 24);
			checkBox_fansi.Name = "checkBox_fansi";
			checkBox_fansi.Size = new System.Drawing.Size(84, 16);
			checkBox_fansi.TabIndex = 8;
			checkBox_fansi.Text = "S高吊筋3C";
			checkBox_fansi.UseVisualStyleBackColor = true;
			label20.AutoSize = true;
			label20.Location = new System.Drawing.Point(254, 54);
			label20.Name = "label20";
			label20.Size = new System.Drawing.Size(119, 12);
			label20.TabIndex = 9;
			label20.Text = "施工定时器间隔(分钟)";
			Panel_mg.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			Panel_mg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			Panel_mg.Controls.Add(Button_mg_ok);
			Panel_mg.Controls.Add(Label56);
			Panel_mg.Controls.Add(Label58);
			Panel_mg.Controls.Add(ComboBox_tong);
			Panel_mg.Controls.Add(ComboBox_kz);
			Panel_mg.Location = new System.Drawing.Point(48, 347);
			Panel_mg.Name = "Panel_mg";
			Panel_mg.Size = new System.Drawing.Size(102, 88);
			Panel_mg.TabIndex = 99;
			Panel_mg.Tag = "";
			Panel_mg.Visible = false;
			Button_mg_ok.Location = new System.Drawing.Point(17, 58);
			Button_mg_ok.Name = "Button_mg_ok";
			Button_mg_ok.Size = new System.Drawing.Size(66, 21);
			Button_mg_ok.TabIndex = 6;
			Button_mg_ok.Text = "确定";
			Button_mg_ok.UseVisualStyleBackColor = true;
			Button_mg_ok.Click += new System.EventHandler(Button_mg_ok_Click);
			Label56.AutoSize = true;
			Label56.Location = new System.Drawing.Point(13, 35);
			Label56.Name = "Label56";
			Label56.Size = new System.Drawing.Size(17, 12);
			Label56.TabIndex = 5;
			Label56.Text = "通";
			Label58.AutoSize = true;
			Label58.Location = new System.Drawing.Point(6, 12);
			Label58.Name = "Label58";
			Label58.Size = new System.Drawing.Size(29, 12);
			Label58.TabIndex = 4;
			Label58.Text = "框柱";
			ComboBox_tong.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ComboBox_tong.FormattingEnabled = true;
			ComboBox_tong.Items.AddRange(new object[9]
			{
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9"
			});
			ComboBox_tong.Location = new System.Drawing.Point(35, 32);
			ComboBox_tong.Name = "ComboBox_tong";
			ComboBox_tong.Size = new System.Drawing.Size(55, 20);
			ComboBox_tong.TabIndex = 2;
			ComboBox_kz.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			ComboBox_kz.FormattingEnabled = true;
			ComboBox_kz.Items.AddRange(new object[4]
			{
				"GJZ",
				"KZ",
				"KBZ",
				"LZ"
			});
			ComboBox_kz.Location = new System.Drawing.Point(35, 6);
			ComboBox_kz.Name = "ComboBox_kz";
			ComboBox_kz.Size = new System.Drawing.Size(55, 20);
			ComboBox_kz.TabIndex = 1;
			groupBox_xitong.Controls.Add(comboBoxz_barLianjie);
			groupBox_xitong.Controls.Add(label24);
			groupBox_xitong.Controls.Add(textBox_lagouZJ);
			groupBox_xitong.Controls.Add(label4);
			groupBox_xitong.Controls.Add(checkBox_xuxian);
			groupBox_xitong.Controls.Add(label2);
			groupBox_xitong.Controls.Add(textBox_neigu_quz);
			groupBox_xitong.Controls.Add(label3);
			groupBox_xitong.Controls.Add(textBox_neigu_width);
			groupBox_xitong.Controls.Add(numeric_Time);
			groupBox_xitong.Controls.Add(label20);
			groupBox_xitong.Controls.Add(checkBox_fansi);
			groupBox_xitong.Location = new System.Drawing.Point(12, 256);
			groupBox_xitong.Name = "groupBox_xitong";
			groupBox_xitong.Size = new System.Drawing.Size(514, 80);
			groupBox_xitong.TabIndex = 100;
			groupBox_xitong.TabStop = false;
			groupBox_xitong.Text = "参数设置";
			comboBoxz_barLianjie.FormattingEnabled = true;
			comboBoxz_barLianjie.Items.AddRange(new object[3]
			{
				"道",
				"滚",
				"CZ"
			});
			comboBoxz_barLianjie.Location = new System.Drawing.Point(418, 46);
			comboBoxz_barLianjie.Name = "comboBoxz_barLianjie";
			comboBoxz_barLianjie.Size = new System.Drawing.Size(66, 20);
			comboBoxz_barLianjie.TabIndex = 20;
			comboBoxz_barLianjie.Validating += new System.ComponentModel.CancelEventHandler(comboBoxz_barLianjie_Validating);
			label24.AutoSize = true;
			label24.Location = new System.Drawing.Point(416, 27);
			label24.Name = "label24";
			label24.Size = new System.Drawing.Size(77, 12);
			label24.TabIndex = 107;
			label24.Text = "竖壁筋钢筋类型";
			textBox_lagouZJ.Location = new System.Drawing.Point(313, 20);
			textBox_lagouZJ.Mask = "00";
			textBox_lagouZJ.Name = "textBox_lagouZJ";
			textBox_lagouZJ.PromptChar = ' ';
			textBox_lagouZJ.Size = new System.Drawing.Size(25, 21);
			textBox_lagouZJ.TabIndex = 18;
			textBox_lagouZJ.Text = "14";
			textBox_lagouZJ.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(254, 24);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(149, 12);
			label4.TabIndex = 106;
			label4.Text = "梁中劣质支座拉勾钢筋直径";
			checkBox_xuxian.AutoSize = true;
			checkBox_xuxian.Location = new System.Drawing.Point(149, 46);
			checkBox_xuxian.Name = "checkBox_xuxian";
			checkBox_xuxian.Size = new System.Drawing.Size(72, 28);
			checkBox_xuxian.TabIndex = 105;
			checkBox_xuxian.Text = "默认 虚线\r\n转换层";
			checkBox_xuxian.UseVisualStyleBackColor = true;
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(15, 24);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(53, 12);
			label2.TabIndex = 101;
			label2.Text = "围圈质量";
			textBox_neigu_quz.Location = new System.Drawing.Point(69, 20);
			textBox_neigu_quz.Name = "textBox_neigu_quz";
			textBox_neigu_quz.PromptChar = ' ';
			textBox_neigu_quz.Size = new System.Drawing.Size(50, 21);
			textBox_neigu_quz.TabIndex = 102;
			textBox_neigu_quz.Text = "15";
			textBox_neigu_quz.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_neigu_quz.Validating += new System.ComponentModel.CancelEventHandler(textBox_neigu_quz_Validating);
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(15, 54);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(59, 12);
			label3.TabIndex = 103;
			label3.Text = "围圈断面宽";
			textBox_neigu_width.Location = new System.Drawing.Point(80, 51);
			textBox_neigu_width.Mask = "0000";
			textBox_neigu_width.Name = "textBox_neigu_width";
			textBox_neigu_width.PromptChar = ' ';
			textBox_neigu_width.Size = new System.Drawing.Size(39, 21);
			textBox_neigu_width.TabIndex = 104;
			textBox_neigu_width.Text = "200";
			textBox_neigu_width.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_neigu_width.Validating += new System.ComponentModel.CancelEventHandler(textBox_neigu_width_Validating);
			numeric_Time.Location = new System.Drawing.Point(308, 50);
			NumericUpDown numeric_Time2 = numeric_Time;
			int[] bits = new int[4]
			{
				60,
				0,
				0,
				0
			};
			numeric_Time2.Maximum = new decimal(bits);
			NumericUpDown numeric_Time3 = numeric_Time;
			bits = new int[4]
			{
				2,
				0,
				0,
				0
			};
			numeric_Time3.Minimum = new decimal(bits);
			numeric_Time.Name = "numeric_Time";
			numeric_Time.Size = new System.Drawing.Size(35, 21);
			numeric_Time.TabIndex = 101;
			numeric_Time.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			NumericUpDown numeric_Time4 = numeric_Time;
			bits = new int[4]
			{
				10,
				0,
				0,
				0
			};
			numeric_Time4.Value = new decimal(bits);
			label21.AutoSize = true;
			label21.Location = new System.Drawing.Point(24, 28);
			label21.Name = "label21";
			label21.Size = new System.Drawing.Size(53, 12);
			label21.TabIndex = 101;
			label21.Text = "插入节点";
			label22.AutoSize = true;
			label22.Location = new System.Drawing.Point(24, 58);
			label22.Name = "label22";
			label22.Size = new System.Drawing.Size(53, 12);
			label22.TabIndex = 103;
			label22.Text = "拉钩节点";
			groupBox4.Controls.Add(textBox_jiedian2);
			groupBox4.Controls.Add(label21);
			groupBox4.Controls.Add(textBox_jiedian1);
			groupBox4.Controls.Add(label22);
			groupBox4.Location = new System.Drawing.Point(12, 158);
			groupBox4.Name = "groupBox4";
			groupBox4.Size = new System.Drawing.Size(155, 90);
			groupBox4.TabIndex = 105;
			groupBox4.TabStop = false;
			groupBox4.Text = "剪力墙构造(单位mm)";
			textBox_jiedian2.Location = new System.Drawing.Point(81, 55);
			textBox_jiedian2.Mask = "0999";
			textBox_jiedian2.Name = "textBox_jiedian2";
			textBox_jiedian2.PromptChar = ' ';
			textBox_jiedian2.Size = new System.Drawing.Size(53, 21);
			textBox_jiedian2.TabIndex = 107;
			textBox_jiedian2.Text = "238";
			textBox_jiedian2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			textBox_jiedian1.BackColor = System.Drawing.Color.LemonChiffon;
			textBox_jiedian1.Location = new System.Drawing.Point(81, 25);
			textBox_jiedian1.Mask = "0999";
			textBox_jiedian1.Name = "textBox_jiedian1";
			textBox_jiedian1.PromptChar = ' ';
			textBox_jiedian1.Size = new System.Drawing.Size(53, 21);
			textBox_jiedian1.TabIndex = 106;
			textBox_jiedian1.Text = "0";
			textBox_jiedian1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(544, 380);
			Controls.Add(groupBox4);
			Controls.Add(groupBox_xitong);
			Controls.Add(Panel_mg);
			Controls.Add(groupBox6);
			Controls.Add(groupBox3);
			Controls.Add(button_cancel);
			Controls.Add(button_ok);
			Controls.Add(groupBox2);
			Controls.Add(groupBox1);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "楼层设置";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "基本设置";
			Load += new System.EventHandler(楼层设置_Load);
			MouseDown += new System.Windows.Forms.MouseEventHandler(楼层设置_MouseDown);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			groupBox3.ResumeLayout(false);
			groupBox3.PerformLayout();
			groupBox6.ResumeLayout(false);
			groupBox6.PerformLayout();
			Panel_mg.ResumeLayout(false);
			Panel_mg.PerformLayout();
			groupBox_xitong.ResumeLayout(false);
			groupBox_xitong.PerformLayout();
			((System.ComponentModel.ISupportInitialize)numeric_Time).EndInit();
			groupBox4.ResumeLayout(false);
			groupBox4.PerformLayout();
			ResumeLayout(false);
		}
	}
}
