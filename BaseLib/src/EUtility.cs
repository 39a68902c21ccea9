/*
 * Gathers shared helpers: creating objects from type names, lenient number parsing, piece-count
 * and rounding arithmetic, regex extraction that removes what it finds from a ref string, list
 * filtering, natural-order string comparison and joining segments into point chains.
 * OptionDocument keeps settings as XML in bconfig.cng beside the executable; the static Option
 * field loads it once, and Save writes it back only after the indexer setter has changed
 * something. BVal carries the indexer's text and converts it to and from strings, numbers and
 * colors, so typed settings are read and assigned through the same indexer.
 */
using Grand;
using Snow;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace BaseLib
{
    public static class UtilityB
    {
        /// <summary>
        /// Built when UtilityB is first touched, so the config file is read at that moment; changes
        /// reach disk only through Option.Save.
        /// </summary>
        public static OptionDocument Option = new OptionDocument();

        /// <summary>
        /// Searched in list order by Newobject after the other lookups fail; an assembly must be
        /// added here before its types can be created by name.
        /// </summary>
        public static List<Assembly> AssemblyS = new List<Assembly>();

        #region 引用外部动态库
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Win32 key-state query exposed for callers; vKey is a virtual-key code.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetAsyncKeyState(int vKey);
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Newobject(string n)
        {
            Type ot = Type.GetType(n, false, true);
            if (ot != null)
            {
                return Activator.CreateInstance(ot, true);
            }

            object o = typeof(SnowDraw).Assembly.CreateInstance(n);
            if (o != null)
            {
                return o;
            }

            foreach (Assembly a in AssemblyS)
            {
                o = a.CreateInstance(n);
                if (o != null)
                {
                    return o;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Val(string v)
        {
            // Null, empty, blank and unparsable text all yield 0, because TryParse leaves o at 0
            // on failure; parsing follows the current culture.
            if (string.IsNullOrWhiteSpace(v))
            {
                return 0;
            }

            double o = 0;
            double.TryParse(v, out o);
            return o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetSL(int len, int JJ, double bu = 0.3)
        {
            if (len <= 0)
            {
                return 0;
            }

            int y = len % JJ;
            int fs = (len - y) / JJ + 1;

            if (((float)y / (float)JJ) >= bu)
            {
                fs++;
            }
            return fs;
        }

        //判断小数位是否大于等于5，是的话+1返回
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetLen_1(double len, bool sr = true)
        {
            // Works in tens. For 1235: ag=123.5, per=123, fraction 0.5 gives 124, result 1240;
            // 1234 gives 1230; with sr false both give 1230. Truncate moves toward zero, so a
            // negative value never rounds up in size.
            double ag = len * 0.1;
            int per = (int)Math.Truncate(ag);
            if (sr && (ag - per) >= 0.5)
            {
                per += 1;
            }
            return per * 10;
        }

        //string扩展------------------------------------------------
        //是否数字返回true反则false-----------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isInteger(this string txt)
        {
            if (string.IsNullOrEmpty(txt) || !Regex.IsMatch(txt.TrimStart(), "^(-|\\+)?\\d+(.\\d+)?$"))
            {
                return false;
            }
            return Regex.Match(txt, "(-|\\+)?\\d+(.\\d+)?").Length == txt.Length;
        }

        //提取第一个匹配num的值 (如12.6)或(12)并返回，del不为空时用del替换txt中的该匹配 如txt="针织5火纹布12.6" num=@"(-|\+)?(\d+(.\d+)?)"------
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string Extract(ref string txt, string num, string del = "")
        {
            if (string.IsNullOrEmpty(txt) || string.IsNullOrEmpty(num))
            {
                return "";
            }

            if (Regex.IsMatch(txt, num))
            {
                Match m = Regex.Match(txt, num);
                if (del != "")
                {
                    txt = new Regex(num).Replace(txt, del, 1);
                }
                return m.Value;
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint[] GetUInt(ref string txt)
        {
            if (string.IsNullOrEmpty(txt)) return null;
            uint[] o = new uint[1];
            int ayk = 0;
            while (Regex.IsMatch(txt, @"(\d+)"))
            {
                Match m = Regex.Match(txt, @"(\d+)");
                if (o.Length < ayk + 1)
                {
                    Array.Resize(ref o, ayk + 1);
                }
                o[ayk++] = uint.Parse(m.Value);
                txt = new Regex(@"\d+").Replace(txt, "", 1);
            }
            if (ayk == 0)
            {
                return null;
            }
            return o;
        }

        //如txt="250mm"返回250，会截取250mm
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetLen_2(ref string txt)
        {
            if (string.IsNullOrEmpty(txt))
            {
                return 0;
            }

            // "mm" is listed before "m" so that "250mm" consumes both letters.
            string fhpattern = @"(?<=^|[^\d.])(?<N>\d+(\.\d+)?)(mm|cm|m|米|厘米|毫米)?";
            if (Regex.IsMatch(txt, fhpattern))
            {
                Match m = Regex.Match(txt, fhpattern);
                double len = 0;
                double.TryParse(m.Groups["N"].Value, out len);
                if (len < 20)
                {
                    len *= 1000;
                }
                txt = new Regex(fhpattern).Replace(txt, "", 1);
                return (int)len;
            }
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetLen_4(ref string txt)
        {
            string fhpattern = @"(?<=^|[^.])(?<A>\d+)\s*x\s*\d+(x\d+)?";
            if (Regex.IsMatch(txt, fhpattern))
            {
                Match m = Regex.Match(txt, fhpattern);
                int len = 0;
                int.TryParse(m.Groups["A"].Value, out len);
                txt = new Regex(fhpattern).Replace(txt, "", 1);
                return len;
            }
            return 0;
        }

        //List扩展
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> WhereAndRemove<T>(this List<T> OS, Func<T, bool> f)
        {
            List<T> osl = new List<T>();
            for (int i = 0; i < OS.Count; i++)
            {
                if (f(OS[i]))
                {
                    osl.Add(OS[i]);
                    OS.RemoveAt(i--);
                }
            }
            return osl;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetFirst<T>(this List<T> OS, Func<T, bool> f, ref T outv)
        {
            for (int i = 0; i < OS.Count; i++)
            {
                if (f(OS[i]))
                {
                    outv = OS[i];
                    return true;
                }
            }
            return false;
        }

        //---------------------------------------------------------
        //返回1，0，-1; 是数字时转换成uint对比
        //如果a>b返回1 a=b返回0 a<b返回-1 返回1是1在前
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int MCompare(string a, string b)
        {
            if ((a == null || a.Length == 0) && (b == null || b.Length == 0)) return 0;
            if (a == null || a.Length == 0) return 1;
            if (b == null || b.Length == 0) return -1;

            uint va;
            uint vb;
            int iTextMarker = 0;
            int iNumMarker = 0;
            do
            {
                char ca = a[iTextMarker];
                char cb = b[iNumMarker];
                va = ca;
                vb = cb;
                if (Char.IsNumber(ca))
                {
                    va = (uint)(ca - 48);
                    // Accumulation stops once the value reaches 32767 or more; the remaining
                    // digits are read as a new number on the next pass. Leading zeros vanish, so
                    // "007" and "7" compare equal at this step.
                    for (int i = iTextMarker + 1; i < a.Length && va < 32767 && Char.IsNumber(a[i]); ++i)
                    {
                        va = (uint)(va * 10 + (a[i] - 48));
                        ++iTextMarker;
                    }
                }
                if (Char.IsNumber(cb))
                {
                    vb = (uint)(cb - 48);
                    for (int i = iNumMarker + 1; i < b.Length && vb < 32767 && Char.IsNumber(b[i]); ++i)
                    {
                        vb = (uint)(vb * 10 + (b[i] - 48));
                        ++iNumMarker;
                    }
                }
                if (va < vb) return -1;
                if (va > vb) return 1;

                ++iTextMarker;
                ++iNumMarker;
                if (iTextMarker == a.Length)
                {
                    // a is used up; a result of equal needs b to be used up at the same position,
                    // otherwise b is longer.
                    return iNumMarker == b.Length ? 0 : -1;
                }
            }
            while (iNumMarker != b.Length);
            if (iTextMarker != a.Length) return 1;
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Point2d[]> SLineToMLine<T>(IList<T> ls, Func<T, Point2d> SPF, Func<T, Point2d> EPF)
        {
            List<Point2d[]> el = new List<Point2d[]>();
            List<T> els = ls.ToList();
            while (els.Count > 0)
            {
                List<Point2d> lw = new List<Point2d>();

                lw.Add(SPF(els[0]));
                lw.Add(EPF(els[0]));
                Point2d sp = lw[0];
                Point2d ep = lw[1];
                els.RemoveAt(0);
                bool isok;
                do
                {
                    isok = true;
                    for (int i = 0; i < els.Count; i++)
                    {
                        // The else-if order tests the start before the end, so a segment touching
                        // both ends is attached at the start only.
                        if (SPF(els[i]) == sp)
                        {
                            sp = EPF(els[i]);
                            isok = false;
                            lw.Insert(0, sp);
                        }
                        else if (EPF(els[i]) == sp)
                        {
                            sp = SPF(els[i]);
                            isok = false;
                            lw.Insert(0, sp);
                        }
                        else if (SPF(els[i]) == ep)
                        {
                            ep = EPF(els[i]);
                            isok = false;
                            lw.Add(ep);
                        }
                        else if (EPF(els[i]) == ep)
                        {
                            ep = SPF(els[i]);
                            isok = false;
                            lw.Add(ep);
                        }
                        if (!isok)
                        {
                            els.RemoveAt(i);
                            break;
                        }
                    }
                } while (!isok);
                el.Add(lw.ToArray());
            }
            return el;
        }
    }

    /// <summary>
    /// In-memory XML of the form bconfig/section/key holding text, read from and saved to the
    /// startup folder.
    /// </summary>
    public class OptionDocument
    {
        XmlDocument Doc;
        //是否修改过了
        bool isEdit;

        /// <summary>
        /// XmlResolver is set to null so that loading resolves no external DTDs or entities. An
        /// unreadable or malformed file is replaced by an empty document in memory only. Because
        /// isEdit starts false, Save will not overwrite that file until a value is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OptionDocument()
        {
            Doc = new XmlDocument();
            Doc.XmlResolver = null;
            bool isLoad = false;
            if (File.Exists(Application.StartupPath + @"\bconfig.cng"))
            {
                try
                {
                    Doc.Load(Application.StartupPath + @"\bconfig.cng");
                    isLoad = true;
                }
                catch
                {
                    Doc = new XmlDocument();
                    Doc.XmlResolver = null;
                }
            }
            if (!isLoad)
            {
                XmlNode node = Doc.CreateXmlDeclaration("1.0", "", "");
                Doc.AppendChild(node);
                Doc.AppendChild(Doc.CreateElement("bconfig"));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save()
        {
            if (isEdit)
            {
                Doc.Save(Application.StartupPath + @"\bconfig.cng");
            }
        }

        /// <summary>
        /// The getter returns "" for a missing root, section or key, which BVal then reads as 0 or
        /// white, so callers never see null. The setter creates any missing elements. It uses the
        /// first child with a matching name, and the names must be valid XML element names.
        /// </summary>
        public BVal this[string pname, string vname]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                XmlNode PName = Doc["bconfig"];
                if (PName == null) return "";

                XmlNode VName = PName[pname];
                if (VName == null) return "";

                XmlNode VValue = VName[vname];
                if (VValue == null) return "";

                return VValue.InnerText;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                XmlNode PName = Doc["bconfig"];
                if (PName == null)
                {
                    PName = Doc.CreateElement("bconfig");
                    Doc.AppendChild(PName);
                }

                XmlNode VName = PName[pname];
                if (VName == null)
                {
                    VName = Doc.CreateElement(pname);
                    PName.AppendChild(VName);
                }

                XmlNode VValue = VName[vname];
                if (VValue == null)
                {
                    VValue = Doc.CreateElement(vname);
                    VName.AppendChild(VValue);
                }

                // Goes through BVal's string conversion, so BVal text that is null is stored as
                // "".
                VValue.InnerText = value;
                isEdit = true;
            }
        }
    }

    /// <summary>
    /// Numeric conversions from BVal are explicit and parse the raw text with Text.Val; int and
    /// uint casts truncate the double that is returned. Conversions into BVal are implicit and
    /// store ToString output.
    /// </summary>
    public class BVal
    {
        string myText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BVal(string v)
        {
            myText = v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator string(BVal v)
        {
            return v.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BVal(string v)
        {
            return new BVal(v);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator int(BVal v)
        {
            return (int)Text.Val(v.myText);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BVal(int v)
        {
            return new BVal(v.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator uint(BVal v)
        {
            return (uint)Text.Val(v.myText);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BVal(uint v)
        {
            return new BVal(v.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator double(BVal v)
        {
            return Text.Val(v.myText);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BVal(double v)
        {
            // double.ToString follows the current culture, so the stored decimal separator can
            // differ between machines.
            return new BVal(v.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator Color(BVal v)
        {
            string T = v.ToString();
            if (T == "")
            {
                return Color.FromArgb(255, 255, 255);
            }
            string[] Ts = T.Split(',');
            if (Ts.Length < 3)
            {
                return Color.FromArgb(255, 255, 255);
            }
            int r = (int)Text.Val(Ts[0]);
            int g = (int)Text.Val(Ts[1]);
            int b = (int)Text.Val(Ts[2]);
            return Color.FromArgb(r, g, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator BVal(Color v)
        {
            // Only the red, green and blue channels are stored, so a color read back is always
            // opaque.
            return new BVal(string.Format("{0},{1},{2}", v.R, v.G, v.B));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            if (myText == null)
            {
                return "";
            }
            return myText;
        }
    }
}
