using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Peach
{
    /// <summary>
    /// A bar specification read from a note such as "C12@200" or "8C12/14@150": grade letter,
    /// diameter ZJ1 (and an alternate ZJ2), spacing JJ and the counts SL1/SL2 the calculation fills in.
    /// </summary>
    public struct NumericParser
    {
        private static readonly Regex Spec = new Regex(@"(?<n>\d+)?(?<g>[A-F])(?<d1>\d{1,2})(/(?<d2>\d{1,2}))?(@(?<s>\d+))?");
        public string Grade;
        public int ZJ1;
        public int ZJ2;
        public int JJ;
        public int SL1;
        public int SL2;

        /// <summary>Reads the first specification in text; with del it is taken out of text.</summary>
        public NumericParser(ref string text, bool del)
        {
            this = default(NumericParser);
            Match m = Spec.Match(text ?? "");
            if (!m.Success) return;
            Grade = m.Groups["g"].Value;
            ZJ1 = int.Parse(m.Groups["d1"].Value);
            if (m.Groups["d2"].Success) ZJ2 = int.Parse(m.Groups["d2"].Value);
            if (m.Groups["s"].Success) JJ = int.Parse(m.Groups["s"].Value);
            if (m.Groups["n"].Success) SL1 = int.Parse(m.Groups["n"].Value);
            if (del) text = text.Remove(m.Index, m.Length);
        }

        /// <summary>Grade and diameter(s), e.g. "C12" or "C12/14".</summary>
        public string Text => Grade + ZJ1 + (ZJ2 > 0 ? "/" + ZJ2 : "");
        /// <summary>The whole specification, e.g. "C12@200".</summary>
        public string Text2 => Text + (JJ > 0 ? "@" + JJ : "");
        /// <summary>Count and the alternate diameter, e.g. "4C14"; empty when there is no second count.</summary>
        public string Text3 => SL2 > 0 ? SL2 + Grade + (ZJ2 > 0 ? ZJ2 : ZJ1) : "";
        /// <summary>Count and the first diameter, e.g. "8C12".</summary>
        public string Text4 => SL1 + Grade + ZJ1;
    }

    /// <summary>
    /// The notes a bar line carries in its XData text: "spec;key=value;key=value", e.g.
    /// "C12@200;角=250;W=500;J=6000,6000,".
    /// </summary>
    public static class Expression
    {
        private const string JointKey = "J";

        public static string GetValue(ref string expression, string key, bool del)
        {
            string[] parts = (expression ?? "").Split(';');
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].StartsWith(key + "="))
                {
                    string value = parts[i].Substring(key.Length + 1);
                    if (del)
                    {
                        List<string> rest = new List<string>(parts);
                        rest.RemoveAt(i);
                        expression = string.Join(";", rest);
                    }
                    return value;
                }
            }
            return "";
        }

        public static void SetValue(ref string expression, string key, string value)
        {
            GetValue(ref expression, key, true);
            expression = (string.IsNullOrEmpty(expression) ? "" : expression + ";") + key + "=" + value;
        }

        /// <summary>The joint spacings, or null when the text holds none.</summary>
        public static List<int> GetJtouS(ref string expression)
        {
            List<int> list = new List<int>();
            foreach (string s in GetValue(ref expression, JointKey, false).Split(','))
            {
                if (int.TryParse(s, out int n)) list.Add(n);
            }
            return list.Count == 0 ? null : list;
        }

        /// <summary>Hands back the mark and advances its trailing number: "GJ1" gives "GJ1" and leaves "GJ2".</summary>
        public static string RaiseNO(ref string no)
        {
            string current = no ?? "";
            Match m = Regex.Match(current, @"(\d+)$");
            no = m.Success ? current.Substring(0, m.Index) + (long.Parse(m.Value) + 1) : current + "1";
            return current;
        }

        /// <summary>Turns the grade letters A-D before a diameter into the drawing font's bar symbols %%130-%%133.</summary>
        public static void RaiseA(ref string text)
        {
            text = Regex.Replace(text ?? "", @"([A-D])(?=\d)", m => "%%13" + (m.Value[0] - 'A'));
        }
    }
}
