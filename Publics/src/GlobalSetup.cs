/*
 * Holds the program's settings as static fields, keeps them in an XML file and loads a few lookup
 * tables from text files and JSON. SaveSetup writes most of the fields to a file as one element
 * each, and ReadSetup reads the same element names back into the fields, so the two must stay in
 * step. The stock-length JSON in jxh_yccd (its default rows come from yuancaichangdu) is turned
 * into the has_yccd and has_flcd tables by SteYuanCaiChangDu, which must run after jxh_yccd is
 * set. donghao_xiangmu and shezhiguanlian each rebuild one key-value table from a text file whose
 * lines are split on '》'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Management;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Text;
using System.IO;
using ToCAD;

using System.Xml;
using System.Web.Script.Serialization;

namespace Publics
{
    /// <summary>
    /// Static holder shared by the whole program; the fields have no locking, so the load and save
    /// methods and any reader work on the same values.
    /// </summary>
    public class GlobalSetup
    {
        /// <summary>
        /// These two tables and jxh_dlzt are not written by SaveSetup or read by ReadSetup, so they
        /// keep their values only while the program runs.
        /// </summary>
        public static DataTable jiantu0;
        public static DataTable jiantu1;
        public static bool jxh_dlzt = false;

        public static string xitongbiaoshi = "华衍图成CAD机械工程软件";
        public static bool bool_UpSetup = false;

        public static string strClient = "";
        public static string tjbb = "";

        /// <summary>
        /// From here the fields start at their defaults and keep them until ReadSetup finds a
        /// matching element; SaveSetup writes their current values back.
        /// </summary>
        public static float gssrsz = 0.350f;
        public static string gjbbfbl = "";
        public static string dszdbc = "";
        public static bool ygdbwg = false;
        public static string yytsbz = "";
        public static bool kqyyts = true;
        public static bool xtyyts = false;
        public static bool xsjbbl = false;
        public static bool xsjbfb = false;
        public static bool xsswjk = false;
        public static bool xstmjs = false;
        public static string liang_xx = "";//菜单项梁
        public static string ban_xx = "";//菜单项板
        public static string jichu_xx = "";//菜单项基础
        public static string zhu_xx = "";//菜单项柱
        public static string CAD_xx = "";//菜单项CAD
        public static string yjgfh = "";
        public static string ejgfh = "";
        public static string sjgfh = "";
        public static string sijgfh = "";
        public static string bzys = "";
        /// <summary>
        /// Floats are written with their default string form and read with float.Parse, both using
        /// the current culture, so a file stays readable only under a culture with the same decimal
        /// separator.
        /// </summary>
        public static float bzzg = 300.0f;
        public static float bzzk = 0.7f;
        public static float hxxk = 40.0f;
        public static int sqhwzys = 0;
        public static int gldydx = 100;
        public static string tcgl = "";
        public static int toolStrip_location = 1;//工具栏按钮的布局：1为纵向，2为横向
        public static int fgkkd = 260;//方框柱开孔宽度

        /// <summary>
        /// First window bounds (x, y, width, height), defaulting to 1366 by 720 at the origin; the
        /// M_*1 group below is a second set defaulting to 800 by 600.
        /// </summary>
        public static int M_x = 0;
        public static int M_y = 0;
        public static int M_w = 1366;
        public static int M_h = 720;

        public static int M_x1 = 0;
        public static int M_y1 = 0;
        public static int M_w1 = 800;
        public static int M_h1 = 600;

        public static string jxh_lpys = "";
        public static string jxh_yccd = "";
        public static string jxh_cdqz = "";

        /// <summary>
        /// Saved as JSON under the element name "LB", not under its own name; ReadSetup replaces it
        /// only when that text is longer than 100 characters.
        /// </summary>
        public static List<string> Lb_lmpl = new List<string>();
        /// <summary>
        /// Saved as a JSON array of integers; ReadSetup replaces it only when the text is longer
        /// than 40 characters.
        /// </summary>
        public static List<int> Lb_lk = new List<int>();

        /// <summary>
        /// Rows of strings saved as JSON under "mgbddfxx"; ReadSetup calls Methods.LabTable when
        /// the list has fewer than 10 rows or its first row has fewer than 7 entries.
        /// </summary>
        public static List<string[]> maogubiao = new List<string[]>();

        /// <summary>
        /// Only has_fmsj is created here; the other tables stay null until donghao_xiangmu,
        /// shezhiguanlian or SteYuanCaiChangDu assigns them.
        /// </summary>
        public static Hashtable has_fmsj = new Hashtable();
        public static Hashtable has_dh_xm;
        public static Hashtable has_szgl;
        public static Hashtable has_yccd;//原材长度
        public static Hashtable has_flcd;//分梁长度

        /// <summary>
        /// Builds the default stock-length table as 11 rows of [index, length, empty], for example
        /// ["0","3100",""], and returns it as a JSON array of arrays in the form SteYuanCaiChangDu
        /// reads from jxh_yccd.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static string yuancaichangdu()
        {
            List<string[]> Lb_yccd = new List<string[]>();
            Lb_yccd.Add(new string[] { "0", "3100", "" });
            Lb_yccd.Add(new string[] { "1", "4170", "" });
            Lb_yccd.Add(new string[] { "2", "5000", "" });
            Lb_yccd.Add(new string[] { "3", "5100", "" });
            Lb_yccd.Add(new string[] { "4", "6000", "" });
            Lb_yccd.Add(new string[] { "5", "6600", "" });
            Lb_yccd.Add(new string[] { "6", "6500", "" });
            Lb_yccd.Add(new string[] { "7", "7000", "" });
            Lb_yccd.Add(new string[] { "8", "7600", "" });
            Lb_yccd.Add(new string[] { "9", "8000", "" });
            Lb_yccd.Add(new string[] { "10", "8620", "" });
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = int.MaxValue;//json的最大支持格式
            return js.Serialize(Lb_yccd);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void donghao_xiangmu()
        {
            // The table is replaced before the file check, so a missing file leaves an empty table
            // rather than null or the previous contents.
            has_dh_xm = new Hashtable();
            string path = EssInfo.gjbPath + @"\mlist.txt";
            List<string> templist = new List<string>();
            if (File.Exists(path))
            {
                using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line != "")
                        {
                            // Only the first two fields are used: "A》B》C" gives key "A" and value
                            // "B"; a line without '》' gives one field and is skipped.
                            string[] temp = line.Split('》');
                            if (temp.Length > 1)
                            {
                                // Hashtable.Add throws on a key it already holds, and nothing here
                                // catches it, so a repeated first field ends the load with an
                                // exception and the table keeps the lines read before it.
                                has_dh_xm.Add(temp[0], temp[1]);
                            }
                        }
                    }
                    sr.Close();
                    sr.Dispose();
                }
            }
        }

        /// <summary>
        /// Same line format and rules as donghao_xiangmu, but reads szgl.txt under EssInfo.szPath
        /// into has_szgl.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void shezhiguanlian()
        {
            has_szgl = new Hashtable();
            string path = EssInfo.szPath + @"\szgl.txt";
            List<string> templist = new List<string>();
            if (File.Exists(path))
            {
                using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line != "")
                        {
                            string[] temp = line.Split('》');
                            if (temp.Length > 1)
                            {
                                has_szgl.Add(temp[0], temp[1]);
                            }
                        }
                    }
                    sr.Close();
                    sr.Dispose();
                }
            }
        }
        //转为缓存
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void SteYuanCaiChangDu(string yccd)
        {
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = int.MaxValue;
                // Reads the JSON from the jxh_yccd field, not from the argument; each row must
                // hold at least three entries.
                List<string[]> Lb_yccd = js.Deserialize<List<string[]>>(jxh_yccd);
                // Both tables are replaced before the loop fills them, so a failure partway leaves
                // them holding only the rows added so far.
                has_yccd = new Hashtable();
                has_flcd =new Hashtable();
                for (int i = 0; i < Lb_yccd.Count; i++)
                {
                    // Column 0 is the key for both tables; with the default JSON, has_yccd["0"] is
                    // "3100" and has_flcd["0"] is "".
                    has_yccd.Add(Lb_yccd[i][0], Lb_yccd[i][1]);
                    has_flcd.Add(Lb_yccd[i][0], Lb_yccd[i][2]);
                }
            }
            catch
            {
                // Any failure (bad JSON, a short row, a repeated key) clears the JSON text, so a
                // later SaveSetup writes an empty jxh_yccd.
                jxh_yccd = "";
            }
        }

        //保存设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void SaveSetup(string path)
        {
            List<string> Ltxt_mhwz = new List<string>();
            // (char)34 is the double-quote character, used to build the declaration and attribute
            // quotes.
            Ltxt_mhwz.Add("<?xml version=" + (char)34 + "1.0" + (char)34 + " encoding=" + (char)34 + "utf-8" + (char)34 + " ?>");
            // tjbb is stored only as the soft_name attribute of the root element, and ReadSetup
            // reads it back from there.
            Ltxt_mhwz.Add("<config  soft_name=" + (char)34 + System.Security.SecurityElement.Escape(tjbb) + (char)34 + ">");
            // Every value is placed between its tags as text, with text values escaped. The element names must match
            // the names ReadSetup tests for, or that value is dropped on reading.
            Ltxt_mhwz.Add("<gssrsz>" + gssrsz + "</gssrsz>");
            Ltxt_mhwz.Add("<gjbbfbl>" + System.Security.SecurityElement.Escape(gjbbfbl) + "</gjbbfbl>");
            Ltxt_mhwz.Add("<dszdbc>" + System.Security.SecurityElement.Escape(dszdbc) + "</dszdbc>");
            // Booleans are written as "True" or "False", which bool.Parse accepts on reading.
            Ltxt_mhwz.Add("<ygdbwg>" + ygdbwg + "</ygdbwg>");
            Ltxt_mhwz.Add("<yytsbz>" + System.Security.SecurityElement.Escape(yytsbz) + "</yytsbz>");
            Ltxt_mhwz.Add("<kqyyts>" + kqyyts + "</kqyyts>");
            Ltxt_mhwz.Add("<xtyyts>" + xtyyts + "</xtyyts>");
            Ltxt_mhwz.Add("<xsjbbl>" + xsjbbl + "</xsjbbl>");
            Ltxt_mhwz.Add("<xsjbfb>" + xsjbfb + "</xsjbfb>");
            Ltxt_mhwz.Add("<xsswjk>" + xsswjk + "</xsswjk>");
            Ltxt_mhwz.Add("<xstmjs>" + xstmjs + "</xstmjs>");
            Ltxt_mhwz.Add("<yjgfh>" + System.Security.SecurityElement.Escape(yjgfh) + "</yjgfh>");
            Ltxt_mhwz.Add("<ejgfh>" + System.Security.SecurityElement.Escape(ejgfh) + "</ejgfh>");
            Ltxt_mhwz.Add("<sjgfh>" + System.Security.SecurityElement.Escape(sjgfh) + "</sjgfh>");
            Ltxt_mhwz.Add("<sijgfh>" + System.Security.SecurityElement.Escape(sijgfh) + "</sijgfh>");
            Ltxt_mhwz.Add("<bzys>" + System.Security.SecurityElement.Escape(bzys) + "</bzys>");
            Ltxt_mhwz.Add("<bzzg>" + bzzg + "</bzzg>");
            Ltxt_mhwz.Add("<bzzk>" + bzzk + "</bzzk>");
            Ltxt_mhwz.Add("<hxxk>" + hxxk + "</hxxk>");
            Ltxt_mhwz.Add("<sqhwzys>" + sqhwzys + "</sqhwzys>");
            Ltxt_mhwz.Add("<gldydx>" + gldydx + "</gldydx>");
            Ltxt_mhwz.Add("<tcgl>" + System.Security.SecurityElement.Escape(tcgl) + "</tcgl>");
            Ltxt_mhwz.Add("<toolStrip_location>" + toolStrip_location + "</toolStrip_location>");
            Ltxt_mhwz.Add("<fgkkd>" + fgkkd + "</fgkkd>");
            Ltxt_mhwz.Add("<M_x>" + M_x + "</M_x>");
            Ltxt_mhwz.Add("<M_y>" + M_y + "</M_y>");
            Ltxt_mhwz.Add("<M_w>" + M_w + "</M_w>");
            Ltxt_mhwz.Add("<M_h>" + M_h + "</M_h>");
            Ltxt_mhwz.Add("<M_x1>" + M_x1 + "</M_x1>");
            Ltxt_mhwz.Add("<M_y1>" + M_y1 + "</M_y1>");
            Ltxt_mhwz.Add("<M_w1>" + M_w1 + "</M_w1>");
            Ltxt_mhwz.Add("<M_h1>" + M_h1 + "</M_h1>");
            Ltxt_mhwz.Add("<jxh_lpys>" + System.Security.SecurityElement.Escape(jxh_lpys) + "</jxh_lpys>");
            Ltxt_mhwz.Add("<jxh_yccd>" + System.Security.SecurityElement.Escape(jxh_yccd) + "</jxh_yccd>");
            Ltxt_mhwz.Add("<jxh_cdqz>" + System.Security.SecurityElement.Escape(jxh_cdqz) + "</jxh_cdqz>");
            Ltxt_mhwz.Add("<liang_xx>" + System.Security.SecurityElement.Escape(liang_xx) + "</liang_xx>");
            Ltxt_mhwz.Add("<ban_xx>" + System.Security.SecurityElement.Escape(ban_xx) + "</ban_xx>");
            Ltxt_mhwz.Add("<zhu_xx>" + System.Security.SecurityElement.Escape(zhu_xx) + "</zhu_xx>");
            Ltxt_mhwz.Add("<CAD_xx>" + System.Security.SecurityElement.Escape(CAD_xx) + "</CAD_xx>");
            Ltxt_mhwz.Add("<jichu_xx>" + System.Security.SecurityElement.Escape(jichu_xx) + "</jichu_xx>");

            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = int.MaxValue;//json的最大支持格式
            // The lists go in as JSON text that the serializer produces, without XML escaping.
            Ltxt_mhwz.Add("<LB>" + js.Serialize(Lb_lmpl) + "</LB>");
            Ltxt_mhwz.Add("<Lb_lk>" + js.Serialize(Lb_lk) + "</Lb_lk>");
            Ltxt_mhwz.Add("<mgbddfxx>" + js.Serialize(maogubiao) + "</mgbddfxx>");

            Ltxt_mhwz.Add("</config>");
            // The file is overwritten, not appended to, and written as UTF-8.
            StreamWriter FS = new StreamWriter(path, false, Encoding.UTF8);
            foreach (string S in Ltxt_mhwz) FS.WriteLine(S);
            FS.Close();
        }

        //读取设置
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void ReadSetup(string path)
        {
            try
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = int.MaxValue;
                if (File.Exists(path))
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(path);
                    // The root element must be named config; without it the cast yields null, the
                    // next line throws, and the catch shows the message.
                    XmlElement xmlE = (XmlElement)xdoc.SelectNodes("config")[0];
                    tjbb = xmlE.GetAttribute("soft_name");
                    // Child nodes are matched by exact, case-sensitive name; unknown names are
                    // ignored and a repeated name leaves the last value read.
                    foreach (XmlNode X in xmlE)
                    {
                        // A tjbb element, if present, overrides the soft_name attribute read just
                        // above; SaveSetup writes none.
                        if (X.Name == "tjbb") tjbb = X.InnerText;
                        else if (X.Name == "gssrsz") gssrsz = float.Parse(X.InnerText);
                        else if (X.Name == "gjbbfbl") gjbbfbl = X.InnerText;
                        else if (X.Name == "dszdbc") dszdbc = X.InnerText;
                        else if (X.Name == "ygdbwg") ygdbwg = bool.Parse(X.InnerText);
                        else if (X.Name == "yytsbz") yytsbz = X.InnerText;
                        else if (X.Name == "kqyyts") kqyyts = bool.Parse(X.InnerText);
                        else if (X.Name == "xtyyts") xtyyts = bool.Parse(X.InnerText);
                        else if (X.Name == "xsjbbl") xsjbbl = bool.Parse(X.InnerText);
                        else if (X.Name == "xsjbfb") xsjbfb = bool.Parse(X.InnerText);
                        else if (X.Name == "xsswjk") xsswjk = bool.Parse(X.InnerText);
                        else if (X.Name == "xstmjs") xstmjs = bool.Parse(X.InnerText);
                        else if (X.Name == "yjgfh") yjgfh = X.InnerText;
                        else if (X.Name == "ejgfh") ejgfh = X.InnerText;
                        else if (X.Name == "sjgfh") sjgfh = X.InnerText;
                        else if (X.Name == "sijgfh") sijgfh = X.InnerText;
                        else if (X.Name == "bzys") bzys = X.InnerText;
                        else if (X.Name == "bzzg") bzzg = float.Parse(X.InnerText);
                        else if (X.Name == "bzzk") bzzk = float.Parse(X.InnerText);
                        else if (X.Name == "hxxk") hxxk = float.Parse(X.InnerText);
                        else if (X.Name == "sqhwzys") sqhwzys = int.Parse(X.InnerText);
                        else if (X.Name == "gldydx") gldydx = int.Parse(X.InnerText);
                        else if (X.Name == "tcgl") tcgl = X.InnerText;
                        else if (X.Name == "toolStrip_location") toolStrip_location = int.Parse(X.InnerText);
                        else if (X.Name == "fgkkd") fgkkd =int.Parse(X.InnerText);
                        else if (X.Name == "M_x") M_x = int.Parse(X.InnerText);
                        else if (X.Name == "M_y") M_y = int.Parse(X.InnerText);
                        else if (X.Name == "M_w") M_w = int.Parse(X.InnerText);
                        else if (X.Name == "M_h") M_h = int.Parse(X.InnerText);
                        else if (X.Name == "M_x1") M_x1 = int.Parse(X.InnerText);
                        else if (X.Name == "M_y1") M_y1 = int.Parse(X.InnerText);
                        else if (X.Name == "M_w1") M_w1 = int.Parse(X.InnerText);
                        else if (X.Name == "M_h1") M_h1 = int.Parse(X.InnerText);

                        else if (X.Name == "jxh_lpys") jxh_lpys = X.InnerText;
                        else if (X.Name == "jxh_yccd") jxh_yccd = X.InnerText;
                        else if (X.Name == "jxh_cdqz") jxh_cdqz = X.InnerText;

                        else if (X.Name == "liang_xx") liang_xx = X.InnerText;
                        else if (X.Name == "ban_xx") ban_xx = X.InnerText;
                        else if (X.Name == "zhu_xx") zhu_xx = X.InnerText;
                        else if (X.Name == "CAD_xx") CAD_xx = X.InnerText;
                        else if (X.Name == "jichu_xx") jichu_xx = X.InnerText;
                        else if (X.Name == "LB" && X.InnerText.Length>100) Lb_lmpl = js.Deserialize<List<string>>(X.InnerText);
                        else if (X.Name == "Lb_lk" && X.InnerText.Length>40) Lb_lk = js.Deserialize<List<int>>(X.InnerText);
                        else if (X.Name == "mgbddfxx" && X.InnerText.Length>80) maogubiao = js.Deserialize<List<string[]>>(X.InnerText);
                    }
                }
                // When the list is empty the Count test is already true, so maogubiao[0] is not
                // reached; a file that leaves fewer than 10 rows or a first row shorter than 7
                // entries leads to the call below.
                if (maogubiao.Count < 10|| maogubiao[0].Length<7) 
                {
                    Methods.LabTable();//帽沟表排序表情况
                }
            }
            catch (Exception e)
            {
                // One try covers the whole read, so the first bad value stops it: the fields read
                // before it keep their new values, the rest keep their old ones, and the check on
                // maogubiao is skipped.
                MessageBox.Show(e.Message, "设置", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
