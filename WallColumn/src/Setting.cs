/*
 * Holds the settings of one wall column and converts them to and from a single XML element. The
 * parameterless constructor gives empty defaults, or a filled sample when m is true. ToString
 * writes the fields as attributes of a WallColumn.Setting element, and the XmlNode constructor
 * reads the same attribute names back. The four entries DA to DD are Setting_F lists: sorted,
 * distinct positive numbers parsed from free text and written back joined by '/', which the parser
 * accepts again.
 */
using Cherry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace WallColumn
{
    public class Setting
    {

        //矩形截面柱的截面尺寸b×h &#10004;
        public string Kz;
        /// <summary>
        /// Returns the section type and first dimension taken from Kz, or the placeholders "X" and
        /// "Y" when Kz is too short to hold them. For "Q 300 900" the result is "Q" and "300".
        /// </summary>
        public string[] getKZT()
        {
            string b = "X";
            string h = "Y";
            // Kz must not be null here. Text longer than five characters must contain a space,
            // otherwise Split(' ')[1] is out of range. A short value like "300" keeps "X" and "Y".
            if (Kz.Trim().Length > 5)
            {
                b = Kz.Substring(0, 1);//第一个是Q，为墙柱
                h = Kz.Split(' ')[1];
            }
            return new string[] { b, h };
        }
        //矩形截面柱的截面尺寸b墙×h柱 &#10004;
        public int Bf1;

        //矩形截面柱的截面尺寸b墙×h墙 &#10004;
        public int Bf2;
        //矩形截面柱的截面尺寸b柱×h墙
        public int Bf3;
        //方/圆角 #✘
        public bool isFan;

        //净长度regN2875-1
        public int Jd1;

        //净深度L mm
        public int Jd2;
        //箍筋强度等级 #✘
        public string Ngqz;
        //箍筋直径 #✘
        public int Ngkd;
        //纵筋等级CRU
        public string CRU;
        //墙纵筋直径 
        public string barLJ;


        //#加密
        public string jiagu;




        //需要
        public bool Xuxian;
        //#加密
        public int lgZJ;

        //柱端增加节点加强筋
        public string Jdajie;
        public string Jdan;
        //对拉筋
        public string Jsm;


        //梁跨或侧墙的翼墙信息
        public Setting_F DA;
        public Setting_F DB;
        public Setting_F DC;
        public Setting_F DD;
        //屋檐上方和下方腰墙 #✘
        public string TWG;
        public string BWG;


        //Z墙端柱墙为Z墙 #✘ 按照默认输出就满足配筋要求
        public string zm_Kz;
        /// <summary>
        /// Same parsing as getKZT, applied to zm_Kz. zm_Kz must not be null, and text longer than
        /// five characters needs a space.
        /// </summary>
        public string[] get_zm_KZT()
        {
            string b = "X";
            string h = "Y";
            if (zm_Kz.Trim().Length > 5)
            {
                b = zm_Kz.Substring(0, 1);//第一个是Q，为墙柱
                h = zm_Kz.Split(' ')[1];
            }
            return new string[] { b, h };
        }
        public string zm_Cr;   //#✘ 按照默认输出就满足配筋要求
        //墙宽/墙厚（水平投影宽度，侧墙，边侧翼缘等）
        public int LH;
        //墙宽一侧配筋 #✘
        public int BJM;
        //墙厚竖向配筋 #✘
        public int TJM;

        //用于数据库文件的保存和读取
        public Setting(bool m = false)
        {
            // Strings start as "" and numbers as 0, except lgZJ, which starts at 10. The four
            // lists start empty, so ToString and the checks against "" never meet null.
            Kz = "";
            Bf1 = Bf2 = Bf3 = 0;
            isFan = false;
            Jd1 = Jd2 = 0;
            Ngqz = "";
            Ngkd = 0;
            CRU = "";
            barLJ = "";
            jiagu = "";
            Xuxian = false;
            lgZJ = 10;



            Jdajie = "";Jdan = "";
            //这个输入是不好判断的，不一定带有****非MM***的非法文本
            //这部分字符串是不受文本侧墙处理影响的
            Jsm = "";


            DA = new Setting_F();
            DB = new Setting_F();
            DC = new Setting_F();
            DD = new Setting_F();

            TWG = "";
            BWG = "";

            zm_Kz = "";
            zm_Cr = "";

            LH = 0;
            BJM = TJM = 0;
            // With m set, the defaults are replaced by a complete sample column of section "Q 300
            // 900".
            if (m)
            {
                Kz = "Q 300 900";
                Bf1 = 25;
                Bf2 = 15;
                Jdajie = "C********MM2C18";
                Jdan = "C***MMLCC101.25VC25C15sa";
                Jsm = "C***MM2C25";
                TWG = "MM500";
                BWG = "MM500";
                CRU = "2D16";
                zm_Cr = "2D16(1)";
                LH = 500;
                TJM = BJM= 6;
                // Because ToString writes Bf3 only when it is positive, this negative sample value
                // is not written out.
                Bf3 = -100;//CZW随柱一起
                Jd1 = 1500;
                Jd2 = 750;
                Ngqz = "C6HPB300";
                Xuxian = false;
                lgZJ = 10;
                jiagu = "";
            }
        }

        /// <summary>
        /// Builds the attribute list for the XML element that the XmlNode constructor reads.
        /// Numeric fields are written only when positive, and text fields only when not empty. Most
        /// text goes through ZAN.Xtxt, but Kz, zm_Kz and jiagu are written as they are.
        /// </summary>
        public override string ToString()
        {
            string r = "";
            if (Bf1 >0) r += string.Format("Bf1=\"{0}\" ", Bf1.ToString());
            if (Bf2 > 0) r += string.Format("Bf2=\"{0}\" ", Bf2.ToString());
            if (Bf3 > 0) r += string.Format("Bf3=\"{0}\" ", Bf3.ToString());
            if (LH > 0) r += string.Format("LH=\"{0}\" ", LH.ToString());
            if (BJM > 0) r += string.Format("BJM=\"{0}\" ", BJM.ToString());
            if (TJM > 0) r += string.Format("TJM=\"{0}\" ", TJM.ToString());

            // An empty Setting_F returns "", so a direction with no numbers adds no attribute.
            string rp = DA.ToString();
            if (rp != "") r += string.Format("DA=\"{0}\" ", rp);
            rp = DB.ToString();
            if (rp != "") r += string.Format("DB=\"{0}\" ", rp);
            rp = DC.ToString();
            if (rp != "") r += string.Format("DC=\"{0}\" ", rp);
            rp = DD.ToString();
            if (rp != "") r += string.Format("DD=\"{0}\" ", rp);


            if (Jdajie != "") r += string.Format("Jdajie=\"{0}\" ", ZAN.Xtxt(Jdajie));
            if (Jdan != "") r += string.Format("Jdan=\"{0}\" ", ZAN.Xtxt(Jdan));
            if (Jsm != "") r += string.Format("Jsm=\"{0}\" ", ZAN.Xtxt(Jsm));
            if (TWG != "") r += string.Format("TWG=\"{0}\" ", ZAN.Xtxt(TWG));
            if (BWG != "") r += string.Format("BWG=\"{0}\" ",ZAN.Xtxt(BWG));
            if (CRU != "") r += string.Format("CRU=\"{0}\" ", ZAN.Xtxt(CRU));
            if (barLJ != "") r += string.Format("barLJ=\"{0}\" ", ZAN.Xtxt(barLJ));
            // isFan, Xuxian and lgZJ are written every time, whatever their value.
            r += string.Format("isFan=\"{0}\" ",isFan.ToString());
            r += string.Format("Xuxian=\"{0}\" ",Xuxian.ToString());
            r += string.Format("lgZJ=\"{0}\" ", lgZJ.ToString());
            if (Ngqz != "") r += string.Format("Ngqz=\"{0}\" ", ZAN.Xtxt(Ngqz));
            // Ngkd is tested against 0 rather than against > 0, so a negative value is still
            // written.
            if (Ngkd != 0) r += string.Format("Ngkd=\"{0}\" ",Ngkd.ToString());
            if (Jd1 > 0) r += string.Format("Jd1=\"{0}\" ", Jd1.ToString());
            if (Jd2 > 0) r += string.Format("Jd2=\"{0}\" ", Jd2.ToString());
            if (Kz != "") r += string.Format("Kz=\"{0}\" ", Kz);
            if (zm_Cr != "") r += string.Format("zm_Cr=\"{0}\" ", ZAN.Xtxt(zm_Cr));
            if (zm_Kz != "") r += string.Format("zm_Kz=\"{0}\" ", zm_Kz);
            if (jiagu != "") r += string.Format("jiagu=\"{0}\" ", jiagu);
            if (r == "") return "";
            else return string.Format("<WallColumn.Setting {0}/>", r);
        }

        /// <summary>
        /// Rebuilds a Setting from an element written by ToString. Every field first gets the same
        /// defaults as the parameterless constructor, and then the values are read from the
        /// attributes.
        /// </summary>
        public Setting(XmlNode Node)
        {
            Kz = "";
            Bf1 = Bf2 = Bf3 = 0;
            isFan = false;
            Jd1 = Jd2 = 0;
            Ngqz = "";
            Ngkd = 0;
            CRU = "";
            barLJ = "";
            jiagu = "";
            Xuxian = false;
            lgZJ = 10;
            Jdajie = "";Jdan = "";Jsm = "";//这个输入是不好判断的，不一定带有*非MM非法文本 

            DA = new Setting_F();
            DB = new Setting_F();
            DC = new Setting_F();
            DD = new Setting_F();

            TWG = "";//屋檐上方和下方腰墙
            BWG = "";

            zm_Kz = "";
            zm_Cr = "";

            LH = 0;
            BJM = TJM = 0;





            Bf1 = ZAN.AttrVal<int>(Node, "Bf1");
            Bf2 = ZAN.AttrVal<int>(Node, "Bf2");
            Bf3 = ZAN.AttrVal<int>(Node, "Bf3");
            LH = ZAN.AttrVal<int>(Node, "LH");
            BJM = ZAN.AttrVal<int>(Node, "BJM");
            TJM = ZAN.AttrVal<int>(Node, "TJM");
            // A missing attribute gives null text, which Setting_F turns into an empty list.
            DA = new Setting_F(ZAN.AttrVal<string>(Node, "DA"));
            DB = new Setting_F(ZAN.AttrVal<string>(Node, "DB"));
            DC = new Setting_F(ZAN.AttrVal<string>(Node, "DC"));
            DD = new Setting_F(ZAN.AttrVal<string>(Node, "DD"));
            Jdajie = ZAN.AttrVal<string>(Node, "Jdajie");
            // Each string read that returns null is reset to "", so the later checks against ""
            // and Kz.Trim() keep working.
            if (Jdajie == null) Jdajie = "";
            Jdan = ZAN.AttrVal<string>(Node, "Jdan");
            if (Jdan == null) Jdan = "";
            Jsm = ZAN.AttrVal<string>(Node, "Jsm");
            if (Jsm == null) Jsm = "";
            TWG = ZAN.AttrVal<string>(Node, "TWG");
            if (TWG == null) TWG = "";
            BWG = ZAN.AttrVal<string>(Node, "BWG");
            if (BWG == null) BWG = "";
            CRU = ZAN.AttrVal<string>(Node, "CRU");
            if (CRU == null) CRU = "";
            else if (CRU.Contains("HRBF")) CRU = CRU.Replace("HRBF", "HRB");//修正来自低版本的自定义
            barLJ = ZAN.AttrVal<string>(Node, "barLJ");
            if (barLJ == null) barLJ = "";
            zm_Cr = ZAN.AttrVal<string>(Node, "zm_Cr");
            if (zm_Cr == null) zm_Cr = "";
            zm_Kz = ZAN.AttrVal<string>(Node, "zm_Kz");
            if (zm_Kz == null) zm_Kz = "";
            Kz = ZAN.AttrVal<string>(Node, "Kz");
            if (Kz == null) Kz = "";
            isFan = ZAN.AttrVal<bool>(Node, "isFan"); 
            Xuxian = ZAN.AttrVal<bool>(Node, "Xuxian");
            lgZJ = ZAN.AttrVal<int>(Node, "lgZJ");
            Jd1 = ZAN.AttrVal<int>(Node, "Jd1");
            Jd2 = ZAN.AttrVal<int>(Node, "Jd2");
            Ngqz = ZAN.AttrVal<string>(Node, "Ngqz");
            if (Ngqz == null) Ngqz = "";
            Ngkd = ZAN.AttrVal<int>(Node, "Ngkd");
            jiagu = ZAN.AttrVal<string>(Node, "jiagu");
            if (jiagu == null) jiagu = "";
        }
    }

    /// <summary>
    /// A list of distinct positive floats, kept in ascending order, built from free text and
    /// written back as values joined by '/'.
    /// </summary>
    public class Setting_F : List<float>
    {
        public Setting_F() { }
        public Setting_F(string Txt)
        {
            // Null or blank text leaves the list empty.
            if (Txt != null && Txt.Trim() != "")
            {
                // A number counts only at the start or after a letter, ';', ',', '/' or space, with
                // an optional '+' and decimal part. For "200 150,150" the list ends as 150, 200.
                string rule = @"(?<=^|[A-Za-z;,/ ])\+?\d+(\.\d+)?";
                // Each pass takes the first number that still matches and adds it through uAdd. A
                // digit run that follows a character outside the lookbehind set, such as the "5"
                // in "-5", is never matched.
                while (System.Text.RegularExpressions.Regex.IsMatch(Txt, rule))
                {
                    System.Text.RegularExpressions.Match md = System.Text.RegularExpressions.Regex.Match(Txt, rule);
                    uAdd(md.Value);
                    // Only the first match is replaced with a space. This removes the number just
                    // read, so the loop ends. The space also lets the next number count as
                    // separated: "200/150" becomes " /150".
                    Txt = new System.Text.RegularExpressions.Regex(rule).Replace(Txt, " ", 1);
                }
            }
        }

        /// <summary>
        /// Inserts one parsed value while keeping the list sorted and free of duplicates. Text that
        /// fails to parse gives 0 and is dropped, as are zero and repeated values.
        /// </summary>
        private void uAdd(string v)
        {
            float f = 0;
            float.TryParse(v, out f);
            if (f > 0 && !Contains(f))
            {
                // A value at or above the current maximum is appended. Otherwise it goes before
                // the first element that is not smaller. For [100, 300] and 200: 200 is below 300,
                // 200 <= 100 is false, 200 <= 300 is true, so it is inserted at index 1, giving
                // [100, 200, 300].
                if (Count == 0 || f >= this.Last()) Add(f);
                else
                {
                    for (int i = 0; i < Count; i++)
                    {
                        if (f <= this[i])
                        {
                            Insert(i, f);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" for an empty list. Otherwise it returns the values in ascending order joined
        /// by '/', such as "150/200", which the string constructor parses back because '/' is an
        /// accepted separator.
        /// </summary>
        public override string ToString()
        {
            if (Count == 0) return "";
            else
            {
                string[] ls = this.Select(J => J.ToString()).ToArray();
                return string.Join("/", ls);
            }
        }
    }
}
