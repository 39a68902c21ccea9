using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Enchor
{
    /// <summary>
    /// 文本取数与公式计算
    /// </summary>
    public static class EString
    {
        /// <summary>
        /// Accepts an optional sign and a decimal fraction, but no exponent or digit grouping:
        /// "1e5" reads as 1 and "1,200" as 1.
        /// </summary>
        static readonly Regex Num = new Regex(@"[-+]?\d+(?:\.\d+)?");
        /// <summary>文本中的第一个数，没有时为 0</summary>
        public static double ToDouble(this string s)
        {
            if (s == null) return 0;
            Match m = Num.Match(s);
            // Invariant culture keeps "2.5" meaning two and a half on systems whose decimal
            // separator is a comma.
            return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
        }
        /// <summary>
        /// Math.Round rounds halves to even: "2.5" gives 2 and "3.5" gives 4.
        /// </summary>
        public static int ToInt(this string s) { return (int)Math.Round(ToDouble(s)); }
        public static float ToSingle(this string s) { return (float)ToDouble(s); }
        /// <summary>取整到 10 的倍数</summary>
        public static long goLong10(double v) { return (long)(Math.Round(v / 10) * 10); }
        /// <summary>
        /// Rounds to the nearest ten, with halves going to the even ten: 25 gives 20, 35 gives 40
        /// and 124 gives 120.
        /// </summary>
        public static int goInt10(this double v) { return (int)goLong10(v); }
        public static int goInt10(this float v) { return (int)goLong10(v); }
        public static int goInt10(this int v) { return (int)goLong10(v); }
        /// <summary>取整后的文本，不带小数，如 89.9999 为 "90"</summary>
        public static string ToStringNF(this double v) { return ((long)Math.Round(v)).ToString(); }
        /// <summary>取出第一个匹配（del 时从原文中删去），没有时为 null</summary>
        public static Match GetMatch(ref string s, string pattern, bool del)
        {
            Regex r = new Regex(pattern);
            // Null text is matched as empty, so the result is null. The pattern is compiled again
            // on every call.
            Match m = r.Match(s ?? "");
            // Removing the match lets a repeated call on the same string find the next occurrence.
            if (m.Success && del) s = s.Remove(m.Index, m.Length);
            return m.Success ? m : null;
        }
        /// <summary>逗号、分号或空格分隔的数组</summary>
        public static T[] StrToArr<T>(this string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return new T[0];
            // Doubled separators leave no empty elements, so "1,,2" gives two. A piece that does
            // not convert to T throws.
            return s.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => (T)Convert.ChangeType(v.Trim(), typeof(T), CultureInfo.InvariantCulture)).ToArray();
        }
        /// <summary>计算公式：m 为成对的 变量名、值</summary>
        public static double Eval(string txt, params object[] m)
        {
            double d;
            // If parsing fails, d stays 0. A bad formula therefore cannot be told apart from a
            // real zero.
            double.TryParse(Formula.Eval(txt, m), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
            return d;
        }
    }

    /// <summary>
    /// 四则运算公式
    /// </summary>
    public static class Formula
    {
        /// <summary>把变量（成对的名、值）代入后计算，出错时返回空串</summary>
        public static string Eval(string txt, params object[] m)
        {
            if (string.IsNullOrWhiteSpace(txt)) return "";
            string s = txt;
            // Pairs are read as name then value, and a trailing odd element is ignored. Only
            // letters and underscore stop a match, so "35d" with d=25 becomes "35(25)", then
            // "35*(25)", which is 875.
            for (int i = 0; i + 1 < m.Length; i += 2)
            {
                string v = Convert.ToString(m[i + 1], CultureInfo.InvariantCulture);
                s = Regex.Replace(s, @"(?<=^|[^A-Za-z_])" + Regex.Escape(m[i].ToString()) + @"(?=$|[^A-Za-z_])", "(" + v + ")");
            }
            s = s.Replace("×", "*").Replace("÷", "/");
            // 数字紧跟括号或变量时补乘号，如 35(25) 或 2(d)
            s = Regex.Replace(s, @"(\d)\s*\(", "$1*(");
            try
            {
                // Any error gives an empty string. This includes a name left without a value.
                object r = new DataTable().Compute(s, "");
                return Convert.ToString(r, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return ""; }
        }
    }
}
