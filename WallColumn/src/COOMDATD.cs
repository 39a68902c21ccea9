/*
 * Parses a command string into a numeric mode (COOM), up to three integer values and an optional
 * list of bar codes, then applies that command to a QuaveroT. The constructor uppercases the text,
 * picks a branch by prefix and pulls values out with regexes. For some modes it passes the
 * leftover text to FindZJ, which builds an include or exclude list. SetDayan then runs SetZJin on
 * each of the item's Arcs, with isSet deciding which bars qualify, and for mode 1 it also shifts
 * the item's GuJinData heights. SetBianHao instead rewrites the numeric prefix of the item's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cherry;

namespace WallColumn
{
    public class COOMDATD
    {
        /// <summary>
        /// Stays 0 when the text is empty or no pattern matches; SetZJin's switch then has no
        /// matching case and changes nothing.
        /// </summary>
        public int COOM;            //1 钢筋伸长 2 柱折断 3/33 修订柱底 4 柱间加密 5 修订柱顶高差 6 共梁钢筋 8 编号
        public string COOMTEXT;     //识别内容
        public int V1;               //修订值
        public int V2;
        public int V3;
        /// <summary>
        /// Set only when a C or N suffix is parsed: true for C, false for N. For modes 3 and 4,
        /// isSet compares it with each bar's isC.
        /// </summary>
        private bool isC;
        /// <summary>
        /// Include list built by FindZJ: when not null, only bars whose JBZJ is in it pass isSet.
        /// </summary>
        private Enchor.JB_ZJ[] ZS_T;
        /// <summary>
        /// Exclude list, filled instead of ZS_T when the leftover text contains 不; bars whose JBZJ
        /// is in it fail isSet.
        /// </summary>
        private Enchor.JB_ZJ[] ZS_F;
        public COOMDATD(string v)
        {
            COOM = 0;
            COOMTEXT = "";
            V1 = 0;
            V2 = 0;
            V3 = 0;
            isC = false;
            ZS_T = null;
            ZS_F = null;
            // Null or empty text leaves COOM at 0 and both lists null.
            if (v == null || v == "") return;
            // Uppercasing makes the prefixes and the C/N suffix case-insensitive.
            v = v.ToUpper();
            string cs;
            System.Text.RegularExpressions.Match m;
            string iscs;
            if (v.StartsWith("XDZD"))
            {
                // Example: XDZD-500,200C gives V1 -500, V2 200 and suffix C, so COOM 3 with isC
                // true; with no suffix COOM is 33 and isC stays false.
                cs = @"(?<=XDZD)(?<v1>(\+|-|_)\d+)(,(?<v2>\d+))?(?<iscs>C|N)?";
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {
                    m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    V1 = Convert.ToInt32(m.Groups["v1"].Value);
                    if (m.Groups["v2"].Value != "") V2 = Convert.ToInt32(m.Groups["v2"].Value);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    // Only the first match is removed, and the lookbehind keeps the prefix, so the
                    // rest of the text is left for FindZJ at the end of the constructor.
                    v = regex.Replace(v, "", 1);
                    iscs = m.Groups["iscs"].Value.ToUpper();
                    if (iscs != "")
                    {
                        isC = iscs == "C";
                        COOM = 3;
                    }
                    else
                    {
                        COOM = 33;
                    }
                    COOMTEXT = "修订柱底" + V1.ToString() + (V2 > 0 ? $",{ V2}" : "");
                }
            }
            else if (v.StartsWith("ZJL"))
            {
                // Accepts a number with an optional C before or after it, plus an optional ,1 or
                // ,2 that sets V2; e.g. ZJL12,1 gives V1 12, V2 1, COOM 8.
                cs = @"(?<=ZJL)((.1(C|c)(?<v1>\d+))|((?<v1>\d+)(C|c))|(?<v1>\d+))(,(?<v2>1|2))?";
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {
                    m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    V1 = Convert.ToInt32(m.Groups["v1"].Value);
                    string a = m.Groups["v2"].Value;
                    if (a == "1") V2 = 1;
                    else if (a == "2") V2 = 2;
                    else V2 = 0;
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    v = regex.Replace(v, "", 1);
                    COOM = 8;
                    COOMTEXT = "当前编号" + V1.ToString()+ a;
                }
                // Numbering commands return here, so no bar filter list is built.
                return;
            }
            else if (v.StartsWith("JMLL"))
            {
                // A sign is required but GetLen ignores it; a C or N suffix is also required, so
                // any match reaches COOM 4.
                cs = @"(?<=JMLL)((\+|-|_)((\d+(x|X|\*)\d+)|\d+)(,((\d+(x|X|\*)\d+)|\d+))?)(?<iscs>C|c|N|n)";
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {
                    m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    // Because of the lookbehind, m.Value does not include the JMLL prefix, so
                    // GetLen reads only the length numbers.
                    string g = m.Value;
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    v = regex.Replace(v, "", 1);
                    iscs = m.Groups["iscs"].Value.ToUpper();
                    if (iscs != "")
                    {
                        // Example: +500,600X700C gives V1 500, V2 600, V3 700; +500C gives 500, 0,
                        // 0.
                        GetLen(g);
                        isC = iscs == "C";
                        COOM = 4;
                        COOMTEXT = "柱间加密长度" + V1.ToString();
                        if (V2 > 0)
                        {
                            COOMTEXT += "_" + V2.ToString();
                            if (V3 > 0) COOMTEXT += "_" + V3.ToString();
                        }
                    }
                }
            }
            else if (v.StartsWith("XDZD"))
            {
                cs = @"(?<=XDZD)(?<v1>(\+|-|_)\d+)";
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {                    
                    m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    V1 = Convert.ToInt32(m.Groups["v1"].Value);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    v = regex.Replace(v, "", 1);
                    COOM = 5;
                    COOMTEXT = "修订柱顶" + V1.ToString();
                }
            }
            else if (v.StartsWith("GJGZ"))
            {
                // Mode 6 differs from mode 5 only in which bars isSet lets through.
                cs = @"(?<=GJGZ)(?<V1>(\+|-|_)\d+)";
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {
                    m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    V1 = Convert.ToInt32(m.Groups["V1"].Value);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    v = regex.Replace(v, "", 1);
                    COOM = 6;
                    COOMTEXT = "修订柱顶" + V1.ToString();
                }
            }
            else if (v.StartsWith("GJSC"))
            {
                cs =   @"(?<=GJSC)(?<V1>(\+|-|_)\d+)";
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {
                    m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    V1 = Convert.ToInt32(m.Groups["V1"].Value);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    v = regex.Replace(v, "", 1);
                    COOM = 1;
                    COOMTEXT = "钢筋伸长" + V1.ToString();
                }
                // Bar-extension commands return before FindZJ; isSet passes every bar for mode 1
                // in any case.
                return;
            }
            else
            {
                return;
            }
            // Reached only after the XDZD, JMLL and GJGZ branches, even when their pattern did not
            // match.
            FindZJ(ref v);
        }
        /// <summary>
        /// Reads up to three digit runs, in order, into V1 to V3 and removes each one so the next
        /// search finds the following run; any slot not found stays 0.
        /// </summary>
        private void GetLen(string v)
        {            
            string cs = @"\d+";
            int[] dd = new int[3];
            for(int i = 0; i < 3; i++)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
                {
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(v, cs);
                    dd[i] = Convert.ToInt32(m.Value);
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                    v = regex.Replace(v, "", 1);
                }
                else
                {
                    break;
                }
            }
            V1 = dd[0];
            V2 = dd[1];
            V3 = dd[2];
        }
        /// <summary>
        /// Collects each distinct code made of C followed by digits, N, B or J, removing one per
        /// pass so the loop ends; e.g. C25C25CB yields C25 and CB.
        /// </summary>
        private void FindZJ(ref string v)
        {
            List<string> zj = new List<string>();
            string cs = @"C(\d+|N|B|J)";
            while (System.Text.RegularExpressions.Regex.IsMatch(v, cs))
            {
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(v, cs);
                string s = m.Value.ToUpper();
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(cs);
                v = regex.Replace(v, "", 1);
                if (!zj.Contains(s)) zj.Add(s);
            }
            if(zj.Count>0)
            {
                // A 不 anywhere in the remaining text turns the codes into exclusions rather than
                // the only allowed codes.
                if (v.Contains("不"))
                {
                    ZS_F = zj.Select(n => new Enchor.JB_ZJ(n)).ToArray();
                }
                else
                    ZS_T = zj.Select(n => new Enchor.JB_ZJ(n)).ToArray();
            }                        
        }
        /// <summary>
        /// When COOM is 7, only JiShan(V1) is called on each GuJinData and the bars are skipped;
        /// every other mode runs SetZJin on every Arc, and SetZJin filters through isSet.
        /// </summary>
        public void SetDayan(QuaveroT dy)
        {
            if(COOM==7)
            {
                for (int j = 0; j < dy.GuJinDataS.Count; j++)
                {
                    dy.GuJinDataS[j].JiShan(V1);
                }
                return;
            }
            for (int j = 0; j < dy.Arcs.Count; j++) SetZJin(dy.Arcs[j], dy.Floor);
            if (COOM == 1)
            {
                for (int j = 0; j < dy.GuJinDataS.Count; j++)
                {
                    GuJinData GJ = dy.GuJinDataS[j];
                    // Example with V1 -300, BY 0, TY 1000, LY 200: TY becomes 700 and LY becomes
                    // -100, which is clamped to 0. The clamps that follow keep BY <= TY <= Jm1Y <=
                    // Jm2Y and LY >= BY.
                    GJ.TY += V1;
                    GJ.LY += V1;
                    GJ.Jm1Y += V1;
                    if (GJ.TY < GJ.BY) GJ.TY = GJ.BY;
                    if (GJ.Jm1Y < GJ.TY) GJ.Jm1Y = GJ.TY;
                    if (GJ.LY < GJ.BY) GJ.LY = GJ.BY;
                    if (GJ.Jm2Y < GJ.Jm1Y) GJ.Jm2Y = GJ.Jm1Y;
                    double tyg = GJ.TY - GJ.BY;
                    // The TY-LY gap is truncated to int; JiShan runs only when TY ends above BY.
                    int gjshu = (int)(GJ.TY - GJ.LY);
                    if (tyg > 0) GJ.JiShan(tyg, gjshu);
                }
            }
        }
        private void SetZJin(Z_Bar z,Floor f)
        {
            if (!isSet(z)) return;
            switch (COOM)
            {
                case 1://修改伸长
                    // The extension is skipped if it would put EY at or below CY; e.g. EY 3500, CY
                    // 3000, V1 -600 leaves EY unchanged.
                    if (z.EY + V1 > z.CY) z.EY += V1;
                    break;
                case 2://柱折断
                    break;
                case 3://修改底部锚长度
                    // Example: CY 3000, V1 800, Joint.Length 600 gives EY 3200; a V1 no longer
                    // than the joint leaves EY as it is. TWG takes V2 either way, which is 0 when
                    // none was given.
                    if (V1 > z.Joint.Length)
                    {
                        z.EY = z.CY + V1 - z.Joint.Length;
                    }
                    z.TWG = V2;
                    break;
                case 33://修改底部锚长度
                    if (V1 > z.Joint.Length)
                    {
                        z.EY = z.CY + V1 - z.Joint.Length;
                    }
                    z.TWG = V2;
                    break;
                case 4://柱间加密
                    // V3 takes precedence over V2, and V2 over V1. Example: EY 3000 with
                    // 500/600/700 sets CY and SY to 2400, BWG 500 and TWG 700.
                    if (V3 > 0)
                    {
                        z.CY = z.EY - V2;
                        z.SY = z.CY;
                        z.BWG = V1;
                        z.TWG = V3;
                    }
                    else if (V2 > 0)
                    {
                        z.SY = z.CY - V2;
                        z.BWG = V1;
                    }
                    else if (V1 > 0)
                    {
                        z.SY = z.CY - V1;
                        z.BWG = 0;
                    }
                    break;
                case 5://修订柱顶高差
                    // Example: SBGAO 3.6 and V1 -50 give 3550. SY moves with CY only if the two
                    // were equal, and EY is pushed up to stay at least 100 above CY.
                    double d = f.SBGAO * 1000 + V1;
                    if (z.SY == z.CY) z.SY = (long)d;
                    z.CY = (long)d;
                    if (z.EY - 100 < z.CY) z.EY = z.CY + 100;
                    break;
                case 6://共梁钢筋
                    double d2 = f.SBGAO * 1000 + V1;
                    if (z.SY == z.CY) z.SY = (long)d2;
                    z.CY = (long)d2;
                    if (z.EY - 100 < z.CY) z.EY = z.CY + 100;
                    break;
            }
        }
        /// <summary>
        /// Modes 1 and 33 accept every bar and ignore both lists. Mode 3 or 4 needs a bar whose isC
        /// matches, mode 5 needs isC bars and mode 6 needs non-isC bars. A bar that gets past these
        /// checks must then be in ZS_T when that list is set, and not in ZS_F when that list is
        /// set.
        /// </summary>
        private bool isSet(Z_Bar z)
        {
            if (COOM == 1 || COOM == 33) return true;
            else if (COOM == 3 && z.isC != isC) return false;
            else if (COOM == 4 && z.isC != isC) return false;
            else if (COOM == 5 && !z.isC) return false;
            else if (COOM == 6 && z.isC) return false;
            else if (ZS_T != null && !ZS_T.Contains(z.JBZJ)) return false;
            else if (ZS_F != null && ZS_F.Contains(z.JBZJ)) return false;
            else
                return true;
        }
        public void SetBianHao(QuaveroT dy, int i)
        {
            if(i==0)
            {
                if (dy.Name == null || dy.Name == "") dy.Name = "";
                else
                {
                    string s = @"(\d+|\d+A)\.";
                    if (System.Text.RegularExpressions.Regex.IsMatch(dy.Name, s))
                    {
                        dy.Name = new System.Text.RegularExpressions.Regex(s).Replace(dy.Name, "", 1);
                    }
                }
            }
            else if(dy.Name == null || dy.Name == "") dy.Name = i.ToString() + '.';
            else
            {
                string s = @"(\d+|\d+A)\.";
                if (System.Text.RegularExpressions.Regex.IsMatch(dy.Name, s))
                {
                    dy.Name = new System.Text.RegularExpressions.Regex(s).Replace(dy.Name, i.ToString() + ".", 1);
                }
                else dy.Name = i.ToString() + ".@@@" + dy.Name;
            }
        }
    }
}
