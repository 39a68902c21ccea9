/*
 * Parses one beam annotation string into named parts and stores them, with binary write and read
 * in a matching order. The text constructor passes a single string by ref through a chain of
 * extractors. Each extractor removes what it matched, so later steps only see what earlier ones
 * left, and the order of the calls decides which piece each one gets. Static regex patterns built
 * from smaller pieces recognise bar descriptions. ExtType classifies a beam from the letters
 * around the first 'L' in its name, and the stored type holds only an override that BType falls
 * back from.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Grand
{
    public class BeamFocus : IFileObject
    {
        #region string property

        private string mName;
        /// <summary>
        /// Holds BeamType.Other unless BType was set to something other than what ExtType derives
        /// from mName; it is written and read as this raw value, not as BType.
        /// </summary>
        private BeamType mType;
        private string mTopMain;
        private string mButMain;
        private string mYeJin;
        private string mBianHao;
        #endregion

        #region property
        // 构件名
        public string Name
        {
            get => mName;
            set
            {
                // Null, empty or whitespace-only input is stored as an empty string, so the getter
                // does not return null after a set; other input is trimmed.
                if(string.IsNullOrWhiteSpace(value))
                {
                    value = "";
                }
                mName = value.Trim();
            }
        }

        // 上排主筋
        public string TopMain
        {
            get => mTopMain;
            set
            {
                // Keeps only the first Exp4 match from the value, upper-cased, and drops any
                // surrounding text; with no match the field becomes empty.
                if(ExpRegex.IsMatch(value))
                {
                    var mat = ExpRegex.Match(value);
                    mTopMain = mat.Value.ToUpper();
                }
                else
                {
                    mTopMain = "";
                }
            }
        }


        // 下排主筋
        public string ButMain
        {
            get => mButMain;
            set
            {
                // Same rule as TopMain: first Exp4 match, upper-cased, or empty.
                if(ExpRegex.IsMatch(value))
                {
                    var mat = ExpRegex.Match(value);
                    mButMain = mat.Value.ToUpper();
                }
                else
                {
                    mButMain = "";
                }
            }
        }


        // 腋筋
        public string YeJin
        {
            get => mYeJin;
            set
            {
                // Copied to a local because Extract takes its argument by ref; the text left after
                // removing the match is discarded, and only the first X/C-plus-digits match is
                // kept, upper-cased, so "x200" is stored as "X200".
                string txt = value;
                mYeJin = Extract(ref txt);
            }
        }

        // 编号
        public string BianHao
        {
            get => mBianHao;
            set
            {
                // Only the token ending at the first '#' is kept, as found by ExtBianHao; input
                // without '#' stores an empty string.
                string txt = value;
                mBianHao = ExtBianHao(ref txt);
            }
        }

        // 类型
        public BeamType BType
        {
            get
            {
                // Other means no override, so the type is recomputed from the current name on each
                // read and follows later Name changes.
                if(mType == BeamType.Other)
                {
                    return ExtType(mName);
                }
                return mType;
            }
            set
            {
                // A value equal to what the current name yields is stored as Other, so Name should
                // be set first. Example: with name KL1, ExtType gives KL; setting KL stores Other
                // and reads back KL, while setting WKL stores WKL.
                var t = ExtType(mName);
                if(value == t)
                {
                    value = BeamType.Other;
                }
                mType = value;
            }
        }

        // 尺寸
        BeamSize mSize;
        public BeamSize Size { get => mSize; set => mSize = value; }


        // 腋高
        BeamYeSize mYe;
        public BeamYeSize YeSize { get => mYe; set => mYe = value; }


        // 集中标注
        BeamRachel mRachel;
        public BeamRachel Rachel { get => mRachel; set => mRachel = value; }

        // 圈数
        BeamRing mRing;
        public BeamRing Ring { get => mRing; set => mRing = value; }


        // 加腋
        BeamTwist mTwist;
        public BeamTwist Twist { get => mTwist; set => mTwist = value; }

        #endregion





        /// <summary>
        /// Leaves every field at its default, strings null, until set through the properties or
        /// filled by Read.
        /// </summary>
        public BeamFocus() { }

        /// <summary>
        /// 提取梁聚焦信息
        /// </summary>
        /// <param name="txt"></param>
        public BeamFocus(string txt)
        {
            // 顶部（左）纵筋
            var rachel = BeamRachel.Extract(ref txt, true);

            // The name is taken after the Rachel part has been removed, and ExtName deletes every
            // occurrence of the found token from txt.
            mName = ExtName(ref txt);

            // 腋高信息
            var ye = BeamYeSize.Extract(ref txt, true);


            // 构件尺寸
            var siz = BeamSize.Extract(ref txt, true);

            // 箍筋被加密区
            var ring = BeamRing.Extract(ref txt, true);

            // 加腋信息
            var twist = BeamTwist.Extract(ref txt, true);

            // 上纵筋，下纵筋
            string j1 = Extract(ref txt, true);
            // Each call removes the match it returns, so j2 is the second bar description in the
            // text, not a repeat of j1.
            string j2 = Extract(ref txt, true);
            // The one-argument call binds to the overload without optional parameters, the
            // X/C-plus-digits pattern, which removes its match when one is found.
            mYeJin = Extract(ref txt);
            // Runs after the bar descriptions are gone, so a '#' that belonged to a matched bar
            // suffix such as B# is no longer in txt.
            mBianHao = ExtBianHao(ref txt);

            mTopMain = "";
            mButMain = "";

            // An extractor that found nothing gives a null Nullable, and the field falls back to
            // the type's default value.
            mSize = siz.HasValue ? siz.Value : default(BeamSize);
            mYe = ye.HasValue ? ye.Value : default(BeamYeSize);
            mRachel = rachel.HasValue ? rachel.Value : default(BeamRachel);
            mRing = ring.HasValue ? ring.Value : default(BeamRing);
            mTwist = twist.HasValue ? twist.Value : default(BeamTwist);

            // With two bars, Pick1 decides which is top from their leading B/T letters; when
            // neither is marked, the first one found is top.
            if(j1 != ""  &&  j2 != "")
            {
                if(Pick1(j1, j2))
                {
                    mTopMain = j1;
                    mButMain = j2;
                }
                else
                {
                    mButMain = j1;
                    mTopMain = j2;
                }
            }
            else if(j1 != "")  // 偕执一方 与 主筋 判断方向
            {
                // A single bar is bottom only when it starts with B or b; anything else goes to
                // top. With no bar, both fields stay empty.
                if(j1[0] == 'B' || j1[0] == 'b')
                {
                    mButMain = j1;
                }
                else
                {
                    mTopMain = j1;
                }
            }

            // Other makes BType derive the type from mName on each read.
            mType = BeamType.Other;
        }

        /// <summary>
        /// Returns true when t1 should be the top bar: a leading B on t1 means bottom and a leading
        /// T means top; otherwise t1 is bottom only if t2 starts with T. Examples: ("T..", any)
        /// true; ("B..", any) false; ("4..", "T..") false; ("4..", "5..") true. Both strings need
        /// at least one character, since index 0 is read.
        /// </summary>
        internal static bool Pick1(string t1, string t2)
        {
            if(t1[0] == 'B' || t1[0] == 'b')
            {
                return false;
            }
            if(t1[0] == 'T' || t1[0] == 't')
            {
                return true;
            }
            if(t2[0] == 'T' || t2[0] == 't')
            {
                return false;
            }
            return true;
        }


        #region 连接字符串
        // 类型
        static string Exp1 = $"((({JB.Exp}[xX*]{JB.Exp})|({ZJ.Exp2}))[xX*](\\d{{2,4}}))";

        // 截面
        static string Exp2 = $"(({Exp1})|\\d{{2,4}})";

        // 腋截面
        static string Exp3 = $"({Exp2}((/|,|，)({Exp2}))?)";

        // 总体
        static string Exp4 = $"({Exp3}(([#＃][BbTt])|([BbTt]#))?)";

        // 提取腋筋
        static string Exp5 = @"[xXcC](\d{1,4})";

        /// <summary>
        /// 腋筋表达式
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string Extract(ref string txt)
        {
            // Null text gives an empty result and leaves txt null.
            if(txt == null)
            {
                return "";
            }
            // The case-insensitive pattern is built on first use and reused afterwards.
            if(ExpRegexJY == null)
            {
                ExpRegexJY = new Regex(Exp5, RegexOptions.IgnoreCase);
            }

            if(ExpRegexJY.IsMatch(txt))
            {
                var mat = ExpRegexJY.Match(txt);
                // Only the first occurrence is removed, the same one Match returned, so a second
                // X/C token stays for a later call.
                txt = ExpRegexJY.Replace(txt, "", 1);  // 替换掉
                return mat.Value.ToUpper();
            }
            return "";
        }
        // 描述表达式
        static Regex ExpRegex = new Regex(Exp4);
        /// <summary>
        /// Set on the first call of the one-argument Extract.
        /// </summary>
        static Regex ExpRegexJY = null;
        static Regex ExpRegexBH = null;


        /// <summary>
        /// 从txt 中提取表示一个梁信息
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="del"></param>
        /// <returns></returns>
        public static string Extract(ref string txt, bool del=false)
        {
            if(txt == null)
            {
                return "";
            }
            if(ExpRegex == null)
            {
                ExpRegex = new Regex(Exp4);
            }

            // Returns the first match of the combined bar pattern as written, without
            // upper-casing; when del is true that same first match is cut from txt, and with del
            // false txt is left as it was.
            if(ExpRegex.IsMatch(txt))
            {
                var mat = ExpRegex.Match(txt);
                if(del)
                {
                    txt = ExpRegex.Replace(txt, "", 1);  // 替换掉
                }
                return mat.Value;
            }
            return "";
        }

        /// <summary>
        /// 名称检查
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ExtName(ref string txt)
        {
            // 简化拆分
            int pos = -1;
            int len = 0;
            bool has = false;
            // Splits on spaces, line breaks, ASCII and full-width parentheses, angle brackets and
            // '#', and returns the first token containing L or l. pos and len track the current
            // token and are reset at each delimiter until such a token closes. Example: "2-2
            // KL1(2)" skips "2-2", stops at '(' after "KL1" and returns "KL1". A matching token at
            // the very end is accepted when the loop runs out.
            for(int i = 0; i < txt.Length; ++i)
            {
                if(txt[i] == ' ' || txt[i] == '\n' || txt[i] == '\r'
                    || txt[i] == '(' || txt[i] == ')'
                    || txt[i] == '（' || txt[i] == '）' || txt[i] == '<' || txt[i] == '>' || txt[i] == '#')
                {
                    if(has)
                    {
                        break;
                    }
                    else
                    {
                        pos = -1;
                        len = 0;
                    }
                }
                else
                {
                    if(txt[i]=='L' || txt[i]=='l')
                    {
                        has = true;
                    }
                    if(pos < 0)
                    {
                        pos = i;
                    }
                    ++len;
                }
            }
            // No token, or no token with an L, returns an empty name and leaves txt untouched.
            if(pos < 0  ||  !has)
            {
                return "";
            }

            var name = txt.Substring(pos, len);
            // Replace removes every occurrence of the name, not just the scanned one, so "KL1 KL1"
            // becomes " ".
            txt = txt.Replace(name, "");
            return name;
        }

        /// <summary>
        /// 查找 梁编号
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string ExtBianHao(ref string txt)
        {
            // Only the first '#' is considered; the result is the token that ends with it, '#'
            // included.
            int pos = txt.IndexOf('#');
            if(pos == -1)
            {
                return "";
            }

            int st = pos;

            // 前面一个子块的开始
            for(int i = pos; i >= 0; --i)
            {
                // Walks left from '#' until whitespace or a bracket of either width, so st is the
                // first character of the token. Example: in "2-2 A3#" st stops at 'A' and bh is
                // "A3#".
                if(char.IsWhiteSpace(txt[i]) || txt[i]=='(' || txt[i]==')' || txt[i]=='（' || txt[i]=='）'
                    || txt[i]=='[' || txt[i]==']' || txt[i]=='<' || txt[i]=='>')
                {
                    break;
                }
                st = i;
            }

            string bh = txt.Substring(st, pos - st + 1);

            // 变字符串
            if(st == 0)
            {
                // txt is shortened only when the token starts at index 0: the text after '#' is
                // kept, and a token that is the whole text leaves txt empty; a token further in
                // leaves txt unchanged.
                if(pos + 1 < txt.Length)
                {
                    txt = txt.Substring(pos + 1);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(txt.Substring(0, st));
                    if(pos + 1 < txt.Length)
                    {
                        sb.Append('\n');
                        sb.Append(txt.Substring(pos + 1));
                    }
                    txt = sb.ToString();
                }
            }

            return bh;
        }
        #endregion


        #region 分析梁类型
        /// <summary>
        /// Letters allowed around the first L when ExtType widens the name fragment; 'g' is
        /// lower-case and the rest are upper-case.
        /// </summary>
        private static string TT1 = "ABCJKLTWXZg";
        /// <summary>
        /// Checked in order with Contains on the fragment, so a longer code must come before any
        /// shorter code it contains, as JZLg does before JZL and Lg; entries pair by index with
        /// _BeamTypes.
        /// </summary>
        static string[] _Names = new[]
        {
            "JZLg", "KBL", "WKL", "BKL",
            "KZL", "JZL", "TZL", "JCL",
            "JLL", "LLK", "LLK", "CTL",
            "TJL", "KL", "LL", "JL",
            "Lg", "XL", "TL", "AL"
        };

        /// <summary>
        /// Must keep the same length and order as _Names, since ExtType returns the entry at the
        /// index of the first matching name.
        /// </summary>
        static BeamType[] _BeamTypes = new[]
        {
            BeamType.JZLg, BeamType.KBL, BeamType.WKL, BeamType.BKL,
            BeamType.KZL, BeamType.JZL, BeamType.TZL, BeamType.JCL,
            BeamType.JLL, BeamType.LLK, BeamType.LLK, BeamType.CTL,
            BeamType.TJL, BeamType.KL, BeamType.LL, BeamType.JL,
            BeamType.Lg, BeamType.XL, BeamType.TL, BeamType.AL
        };

        public static BeamType ExtType(string name)
        {
            if(string.IsNullOrWhiteSpace(name))
            {
                return BeamType.Unknown;
            }

            // 先确定L 位置
            int lp = -1;
            // Only an upper-case L is searched, so a name whose only L is a lower-case l yields
            // Unknown.
            for(int i = 0; i < name.Length; ++i)
            {
                if(name[i] == 'L')
                {
                    lp = i;
                    break;
                }
            }
            if(lp == -1)
            {
                return BeamType.Unknown;
            }

            // 确定字母范围
            int c = lp;
            int n = 1;
            // Extends left over any run of TT1 letters and right over at most two, giving the
            // fragment sub. Example: "WKL2" widens left over K and W and stops at '2', so sub is
            // "WKL" and the lookup returns WKL.
            for(int i = lp - 1; i >= 0; --i)
            {
                if(!TT1.Contains(name[i]))
                {
                    break;
                }
                c--;
                n++;
            }
            for(int i = lp + 1; i <= lp + 2 && i < name.Length; ++i)
            {
                if(!TT1.Contains(name[i]))
                {
                    break;
                }
                n++;
            }
            var sub = name.Substring(c, n);

            for(int k = 0; k < _Names.Length; ++k)
            {
                if(sub.Contains(_Names[k]))
                {
                    return _BeamTypes[k];
                }
            }
            // A fragment with an L that holds none of the listed codes, such as "L" from "L3", is
            // a plain L.
            return BeamType.L;
        }
        #endregion


        #region 读写文件
        /// <summary>
        /// Writes the five strings, then the raw type byte, then the five parts; Read has to
        /// consume them in exactly this order.
        /// </summary>
        public void Write(IWriteObject f)
        {
            f.WriteText(mButMain, Encoding.Unicode);
            f.WriteText(mTopMain, Encoding.Unicode);
            f.WriteText(mName, Encoding.Unicode);
            f.WriteText(mYeJin, Encoding.Unicode);
            f.WriteText(mBianHao, Encoding.Unicode);
            // The stored override is written, not BType, and the byte cast keeps only the low
            // eight bits of the enum value.
            f.WriteByte((byte)mType);

            mSize.Write(f);
            mYe.Write(f);
            mRachel.Write(f);
            mRing.Write(f);
            mTwist.Write(f);
        }

        /// <summary>
        /// Mirrors Write field for field; changing the order on one side breaks data written by the
        /// other.
        /// </summary>
        public void Read(IReadObject f)
        {
            mButMain = f.ReadText(Encoding.Unicode);
            mTopMain = f.ReadText(Encoding.Unicode);
            mName = f.ReadText(Encoding.Unicode);
            mYeJin = f.ReadText(Encoding.Unicode);
            mBianHao = f.ReadText(Encoding.Unicode);
            mType = (BeamType)f.ReadByte();

            mSize = f.ReadObject<BeamSize>();
            mYe = f.ReadObject<BeamYeSize>();
            mRachel = f.ReadObject<BeamRachel>();
            mRing = f.ReadObject<BeamRing>();
            mTwist = f.ReadObject<BeamTwist>();
        }
        #endregion
    }


}
