/*
 * Holds settings as public fields, gives them defaults in the constructor, and stores a subset as
 * attributes of one XML element in a file under Engineering.StartupPath. Open loads that file if
 * it exists and passes the first element with the expected tag to Read, which overwrites fields
 * from its attributes. Save writes the text built by ToStr over the file. Create the object first,
 * then call Open so stored values replace the defaults. Errors while loading or saving appear in a
 * message box and are not thrown.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.CompilerServices;
using System.IO;
using Cherry;
using Bamboo;

namespace WallColumn.设置
{
	public class XTsetting
	{
		public int timerVal;
		public int select;
		public int zjLen;
		public int EVForm_w;
		public int EVForm_h;
		public int DYForm_w;
		public int DYForm_h;
		public string EVForm_wangou;
		public string zoom;
		public string zj;
		public string yanshen;
		public string shuchu_gao;
		public string shuchu_di;
		public string shuchu_tiaojian;
		public string shuchu_dwGu;
		public string lis;
		public bool applyLJ;
		public bool ZuoChang;
		public bool liandong;
		public string lianjie;
		public int chalen;
		public int CADfs1;
		public int CADfs2;
		/// <summary>
		/// Read and ToStr never touch the fields from type_shuchu down to isBook1, so Open and Save
		/// leave them at their constructor values.
		/// </summary>
		public int type_shuchu;
		public int num_gdgu;

		public bool isT1;
		public bool Mos1;
		public bool isSel1;

		public bool isTU1;

		public bool isBook1;

		/// <summary>
		/// These are joined by plain concatenation, so any separator must already be part of the
		/// strings.
		/// </summary>
		string path;
		string file;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Open()
		{
			// A missing file is not an error, and the constructor defaults stay in place.
			if (!System.IO.File.Exists(path + file))
				return;
			try {
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.Load(path + file);
				// A document whose XML text is 10 characters or shorter is ignored.
				if (doc.InnerXml.Length > 10) {
					XmlNodeList nodes = doc.GetElementsByTagName(Resources.StringTable.GetString(2980));
					if (nodes != null && nodes.Count > 0)
						Read(nodes[0]);
				}
			} catch (System.Exception ex) {
				// Read assigns fields one by one, so a failure partway through leaves the earlier
				// fields updated and the rest unchanged.
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Integer and boolean attributes are assigned straight from ZAN.AttrVal, while string
		/// attributes go through GetStr.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Read(System.Xml.XmlNode Node)
		{
			timerVal = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3002));
			select = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3022));
			zjLen = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3038));
			EVForm_w = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3052));
			EVForm_h = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3072));
			DYForm_w = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3092));
			DYForm_h = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3112));
			GetStr(Node, Resources.StringTable.GetString(3132), ref EVForm_wangou);
			GetStr(Node, Resources.StringTable.GetString(3162), ref zoom);
			GetStr(Node, Resources.StringTable.GetString(3174), ref zj);
			GetStr(Node, Resources.StringTable.GetString(3182), ref lis);
			GetStr(Node, Resources.StringTable.GetString(3192), ref yanshen);
			GetStr(Node, Resources.StringTable.GetString(3210), ref shuchu_gao);
			GetStr(Node, Resources.StringTable.GetString(3234), ref shuchu_di);
			GetStr(Node, Resources.StringTable.GetString(3256), ref shuchu_tiaojian);
			GetStr(Node, Resources.StringTable.GetString(3290), ref shuchu_dwGu);
			GetStr(Node, Resources.StringTable.GetString(3316), ref lianjie);
			applyLJ = ZAN.AttrVal<bool>(Node, Resources.StringTable.GetString(3334));
			ZuoChang = ZAN.AttrVal<bool>(Node, Resources.StringTable.GetString(3352));
			liandong = ZAN.AttrVal<bool>(Node, Resources.StringTable.GetString(3372));

			chalen = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3392));

			CADfs1 = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3408));

			CADfs2 = ZAN.AttrVal<int>(Node, Resources.StringTable.GetString(3424));
			// The two values are repaired together: if either one is 0, both become 400 and 200.
			// For example, CADfs1=500 with CADfs2=0 ends as 400 and 200, and the 500 is dropped.
			if (CADfs1 == 0 || CADfs2 == 0) {
				CADfs1 = 400;
				CADfs2 = 200;
			}
		}
		/// <summary>
		/// Overwrites str only on a non-null result, so the caller's current value, such as a
		/// constructor default, survives otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetStr(System.Xml.XmlNode Node, string name, ref string str)
		{
			string val = ZAN.AttrVal<string>(Node, name);
			if (val != null)
				str = val;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save()
		{
			// Creates the folder first so the writer below can open the file on the first save.
			if (!System.IO.Directory.Exists(path))
				System.IO.Directory.CreateDirectory(path);
			try {
				// This StreamWriter constructor replaces any existing file instead of appending to
				// it.
				System.IO.StreamWriter sw = new System.IO.StreamWriter(path + file);
				sw.Write(ToStr());
				sw.Close();
			} catch (System.Exception ex) {
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Wraps each value in an opening and a closing table string. Integers and booleans use
		/// their default ToString, so booleans are written as True or False.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		string ToStr()
		{
			string str = "";
			str = str + Resources.StringTable.GetString(3440) + timerVal + Resources.StringTable.GetString(3466);
			str = str + Resources.StringTable.GetString(3472) + select + Resources.StringTable.GetString(3494);
			str = str + Resources.StringTable.GetString(3500) + zjLen + Resources.StringTable.GetString(3520);
			str = str + Resources.StringTable.GetString(3526) + EVForm_w + Resources.StringTable.GetString(3552);
			str = str + Resources.StringTable.GetString(3558) + EVForm_h + Resources.StringTable.GetString(3584);
			str = str + Resources.StringTable.GetString(3590) + DYForm_w + Resources.StringTable.GetString(3616);
			str = str + Resources.StringTable.GetString(3622) + DYForm_h + Resources.StringTable.GetString(3648);

			str = str + Resources.StringTable.GetString(3654) + EVForm_wangou + Resources.StringTable.GetString(3690);
			str = str + Resources.StringTable.GetString(3696) + zoom + Resources.StringTable.GetString(3714);
			str = str + Resources.StringTable.GetString(3720) + zj + Resources.StringTable.GetString(3734);
			str = str + Resources.StringTable.GetString(3740) + yanshen + Resources.StringTable.GetString(3764);
			str = str + Resources.StringTable.GetString(3770) + shuchu_gao + Resources.StringTable.GetString(3800);
			str = str + Resources.StringTable.GetString(3806) + shuchu_di + Resources.StringTable.GetString(3834);
			str = str + Resources.StringTable.GetString(3840) + shuchu_tiaojian + Resources.StringTable.GetString(3880);
			str = str + Resources.StringTable.GetString(3886) + shuchu_dwGu + Resources.StringTable.GetString(3918);
			str = str + Resources.StringTable.GetString(3924) + lianjie + Resources.StringTable.GetString(3948);
			str = str + Resources.StringTable.GetString(3954) + applyLJ + Resources.StringTable.GetString(3978);
			str = str + Resources.StringTable.GetString(3984) + ZuoChang + Resources.StringTable.GetString(4010);
			str = str + Resources.StringTable.GetString(4016) + liandong + Resources.StringTable.GetString(4042);

			str = str + Resources.StringTable.GetString(4048) + lis + Resources.StringTable.GetString(4064);
			str = str + Resources.StringTable.GetString(4070) + chalen + Resources.StringTable.GetString(4092);

			str = str + Resources.StringTable.GetString(4098) + CADfs1 + Resources.StringTable.GetString(4120);
			str = str + Resources.StringTable.GetString(4126) + CADfs2 + Resources.StringTable.GetString(4148);

			// StartupPath is written to the file, but Read never loads it back.
			str = str + Resources.StringTable.GetString(4154) + Engineering.StartupPath + Resources.StringTable.GetString(4186);
			// The collected attribute text is the argument, not the template, so braces inside
			// field values are copied as they are.
			return string.Format(Resources.StringTable.GetString(4192), str);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public XTsetting()
		{
			timerVal = 10;
			select = 0;
			zjLen = 60;
			EVForm_w = 897;
			EVForm_h = 595;
			DYForm_w = 1100;
			DYForm_h = 688;
			EVForm_wangou = Resources.StringTable.GetString(4226);
			zoom = Resources.StringTable.GetString(4236);
			zj = Resources.StringTable.GetString(4246);
			yanshen = Resources.StringTable.GetString(4256);
			shuchu_gao = Resources.StringTable.GetString(4262);
			shuchu_di = Resources.StringTable.GetString(4274);
			shuchu_tiaojian = "";
			shuchu_dwGu = Resources.StringTable.GetString(4286);
			lis = "";
			applyLJ = false;
			ZuoChang = true;//做偿
			liandong = true;//联动
			lianjie = Resources.StringTable.GetString(4292);//联接方式
			chalen = 100;
			// Same pair that Read falls back to when either stored value is 0.
			CADfs1 = 400;
			CADfs2 = 200;
			type_shuchu = 0;
			num_gdgu = 2;
			isT1 = false;
			Mos1 = false;
			isSel1 = false;
			isTU1 = false;
			isBook1 = true;
			path = Engineering.StartupPath + Resources.StringTable.GetString(4304);
			file = Resources.StringTable.GetString(4316);
		}
	}
}
