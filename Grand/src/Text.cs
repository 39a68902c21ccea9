using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.ComponentModel;

namespace Grand
{
    public static class Text
    {
        /// <summary>
        /// Text placement as the drawing calls take it: bits 0-1 horizontal (0 left, 1 centre,
        /// 2 right), bits 2-3 vertical (0 baseline, 1 middle, 2 top).
        /// </summary>
        public enum AlignmentPoints
        {
            /// <summary>
            /// Value 6: horizontal code 2 (right) in bits 0-1 and vertical code 1 (middle) in bits
            /// 2-3, following the layout above.
            /// </summary>
            中间靠右 = 2 | 1 << 2,
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string EnumDescription(Enum e)
        {
            // The text of the DescriptionAttribute on the enum field that matches the value is
            // returned when present; otherwise the member name itself is returned.
            Type type = e.GetType();
            string name = Enum.GetName(type, e);
            FieldInfo fieldInfo = type.GetField(name);
            DescriptionAttribute att = (DescriptionAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(System.ComponentModel.DescriptionAttribute));
            if (att != null)
            {
                return att.Description;
            }
            return name;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double Val(this string v)
        {
            // Uses VB rules: leading digits are parsed and the rest is ignored, so "12ab" gives
            // 12.
            return Microsoft.VisualBasic.Conversion.Val(v);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static uint HexVal(this string v)
        {
            // Parses leading hex digits into a uint: leading whitespace and an optional 0x or 0X
            // prefix are skipped, and reading stops at the first non-hex character, so "  0x1FZ"
            // gives 31 and "0x" alone gives 0.
            if (v == null || v.Length == 0)
            {
                return 0;
            }

            int start = 0;

            for (int i = 0; i < v.Length; ++i)
            {
                if (Char.IsWhiteSpace(v[i]))
                {
                    ++start;
                    continue;
                }
                break;
            }

            // The prefix test needs at least two characters left, so a lone "0" is read as the
            // digit zero.
            if (start < v.Length - 1 && v[start] == '0')
            {
                if (v[start + 1] == 'x' || v[start + 1] == 'X')
                {
                    start += 2;
                }
            }

            uint num = 0;
            for (int j = start; j < v.Length; ++j)
            {
                char c = v[j];
                if ('0' <= c && c <= '9')
                {
                    // Each digit shifts the total left by four bits in uint arithmetic, so with
                    // more than eight digits only the last eight remain in the result.
                    num = (uint)((num << 4) | (uint)(c - '0'));
                    continue;
                }
                else if ('a' <= c && c <= 'f')
                {
                    num = (uint)((num << 4) | (uint)(c - 'a' + 10));
                    continue;
                }
                else if ('A' <= c && c <= 'F')
                {
                    num = (uint)((num << 4) | (uint)(c - 'A' + 10));
                    continue;
                }
                break;
            }
            return num;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static GroupCollection GetGroups(ref string v, string num, bool del = false)
        {
            if (v == null || v.Length == 0)
            {
                return null;
            }

            // Null or empty input and a failed match both give null; otherwise the groups of the
            // first match are returned.
            if (Regex.IsMatch(v, num))
            {
                Match t = Regex.Match(v, num);
                if (del)
                {
                    // Replace with a count of 1 removes only the leftmost match, the same one
                    // returned, and the shortened text goes back to the caller through v.
                    v = new Regex(num).Replace(v, "", 1);
                }
                return t.Groups;
            }
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Match GetMatch(ref string v, string num, bool del = false)
        {
            if (v == null || v.Length == 0)
            {
                return null;
            }

            // Same as GetGroups but returns the whole Match, so the caller also gets its Index and
            // Length.
            if (Regex.IsMatch(v, num))
            {
                Match t = Regex.Match(v, num);
                if (del)
                {
                    v = new Regex(num).Replace(v, "", 1);
                }
                return t;
            }
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<int> ToIntS(this string s)
        {
            List<int> l = new List<int>();

            if (s == null || s.Trim() == "")
            {
                return l;
            }

            // Takes each run of digits left to right and removes it, so "a12b3" gives [12, 3]. A
            // minus sign is ignored.
            while (Regex.IsMatch(s, @"\d+"))
            {
                Match si = Regex.Match(s, @"\d+");
                l.Add((int)Val(si.Value));
                s = new Regex(@"\d+").Replace(s, "", 1);
            }
            return l;
        }

        private static Regex Paraphrase_Regex;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string Paraphrase(string text)
        {
            // The pattern is compiled once on first use and kept in the static field for every
            // later call.
            if (Paraphrase_Regex == null)
            {
                Paraphrase_Regex = new Regex(@"(\\(?<Group>(([0-9]{1,3})|([\\\-nrd])))");
            }

            if (!Paraphrase_Regex.IsMatch(text))
            {
                return text;
            }

            // Each backslash followed by one to three decimal digits becomes the character with
            // that code, so "\65" gives "A". Digits are taken greedily, so "\1234" gives "{4".
            return Paraphrase_Regex.Replace(text,
                m =>
                {
                    int i = (int)Val(m.Groups["Group"].Value);

                    // Val returns 0 both for "\0" and for the letter and sign escapes (n, r, d,
                    // backslash, minus), so those matches are put back exactly as written.
                    if (i == 0)
                    {
                        return "\\" + m.Groups["Group"].Value;
                    }
                    else
                    {
                        return ((char)i).ToString();
                    }
                },
                int.MaxValue);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<double> ToDoubleS(this string s)
        {
            List<double> l = new List<double>();

            if (s == null || s.Trim() == "")
            {
                return l;
            }

            // The shared pattern accepts an optional minus, digits and an optional fraction;
            // "x-1.5y2" yields [-1.5, 2].
            if (Double_Regex == null)
            {
                Double_Regex = new Regex(@"-?[0-9]+(\.[0-9]+)?");
            }
            while (Double_Regex.IsMatch(s))
            {
                Match t = Double_Regex.Match(s);

                // Continues after the match so each number is taken once; a minus sign in front
                // makes it negative.
                int LastIndex = t.Index + t.Length;
                s = s.Substring(LastIndex);

                l.Add(Val(t.Value));
            }

            return l;
        }

        internal static Regex Double_Regex;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static double Read_Text_Val(string txt, ref int start)
        {
            char r;
            // Reads an unsigned decimal starting at start and leaves start just after it. The
            // first character is taken as a digit without a check, so the caller must make sure it
            // is one. Example: "12.5x" from 0 gives 12.5 and leaves start at 4.
            int t2 = txt[start++] - '0';
            int t3 = 0;
            bool point = false;
            int pow = 0;
            while (start < txt.Length)
            {
                r = txt[start];
                if (r == '.')
                {
                    point = true;
                    break;
                }
                if (!char.IsNumber(r))
                {
                    break;
                }

                t2 = (t2 * 10) + (txt[start] - '0');
                ++start;
            }

            if (point)
            {
                ++start;

                while (start < txt.Length)
                {
                    r = txt[start];
                    if (!char.IsNumber(r))
                    {
                        break;
                    }
                    t3 = (t3 * 10) + (txt[start] - '0');
                    ++pow;
                    ++start;
                }
                // A point with no digits after it is handed back: start returns to the point, so
                // "12.x" gives 12 and leaves start on the '.'.
                if (pow == 0)
                {
                    --start;
                }
            }

            // A zero fractional part returns the integer alone; "3.00" gives 3.
            if (pow == 0 || t3 == 0)
            {
                return t2;
            }
            return t2 + t3 * Math.Pow(10, -pow);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string Join<T>(string separator, IList<T> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // A null first element yields an empty result even if later elements are not null;
            // later nulls leave an empty slot between separators.
            if (values.Count == 0 || values[0] == null)
            {
                return "";
            }

            if (separator == null)
            {
                separator = "";
            }

            StringBuilder b = new StringBuilder();
            string t = values[0].ToString();
            if (t != null)
            {
                b.Append(t);
            }

            for (int i = 1; i < values.Count; i++)
            {
                b.Append(separator);
                if (values[i] != null)
                {
                    t = values[i].ToString();
                    if (t != null)
                    {
                        b.Append(t);
                    }
                }
            }
            return b.ToString();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string[] Split(string text, char separator, int step = 1)
        {
            // A step below one is raised to one, so each separator ends a part.
            if (step < 1)
            {
                step = 1;
            }

            // The array is sized by the text length, which is enough because each part except the
            // last ends at its own separator; it is trimmed to the real count at the end.
            string[] V = new string[text.Length];
            int i = 0, v = 0, n = 0, s = step;

            for (; i < text.Length && n < text.Length; i++)
            {
                if (text[i] == separator)
                {
                    --s;
                }

                // Only every step-th separator cuts; the others stay in the part. Split("a,b,c,d",
                // ',', 2) gives ["a,b", "c,d"].
                if (s == 0)
                {
                    s = step;
                    V[n++] = text.Substring(v, i - v);
                    v = i + 1;
                }
            }

            // Text after the last cut forms the final part, so a trailing separator adds no empty
            // part, while a leading one gives an empty first part.
            if (i > v)
            {
                V[n++] = text.Substring(v, i - v);
            }


            // Empty text produces no part, and null is returned instead of an empty array.
            if (n == 0)
            {
                return null;
            }
            Array.Resize(ref V, n);

            return V;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static List<uint> NewBuilder(string t)
        {
            // Turns text into tokens: each run of digits becomes one number holding its value, and
            // every other character becomes its character code, so "a10" gives [97, 10].
            List<uint> v = new List<uint>(t.Length);
            for (int i = 0; i < t.Length; i++)
            {
                if (Char.IsNumber(t[i]))
                {
                    uint n = (uint)(t[i] - '0');
                    for (int j = i + 1; j < t.Length; j++)
                    {
                        // Stops at 9 digits so the value fits in uint; longer runs start a new
                        // token.
                        if (j - i > 8)//int - 9 length 
                        {
                            break;
                        }
                        if (!Char.IsNumber(t[j]))
                        {
                            break;
                        }
                        n = (uint)((n * 10) + (t[j] - '0'));
                        ++i;
                    }
                    v.Add(n);
                }
                else
                {
                    v.Add(t[i]);
                }
            }
            return v;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int SortText(string t1, string t2)
        {
            // Natural-order comparison: "a2" becomes [97, 2] and "a10" becomes [97, 10], so "a2"
            // sorts first because 2 < 10, whereas plain ordinal order would put "a10" first.
            List<uint> v1 = NewBuilder(t1);
            List<uint> v2 = NewBuilder(t2);


            int min = Math.Min(v1.Count, v2.Count);

            for (int i = 0; i < min; ++i)
            {
                if (v1[i] != v2[i])
                {
                    return v1[i].CompareTo(v2[i]);
                }
            }
            // When all shared tokens are equal, the text with fewer tokens sorts first.
            return v1.Count.CompareTo(v2.Count);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ToUnitString(string v, int un)
        {
            // Inserts a decimal point un digits from the right and drops trailing zeros: "12345"
            // with 2 gives "123.45", "5" with 3 gives "0.005" and "1200" with 2 gives "12".
            if (un == 0 || v == "" || v == "0")
            {
                return v;
            }

            // The buffer must hold either "0." plus un digits or the whole of v plus the point,
            // whichever is longer.
            int ln = un + 2;
            if (ln <= v.Length)
            {
                ln = v.Length + 1;
            }

            Char[] ch = new char[ln];
            int i = 0;
            for (; i < v.Length - un; ++i)
            {
                ch[i] = v[i];
            }
            // When v has no more digits than un, nothing is left of the point, so a single "0" is
            // written there.
            if (i == 0)
            {
                ch[0] = '0';
                i = 1;
            }
            un = i;
            ch[i++] = '.';
            // Zeros are padded after the point when v is shorter than un; for "5" with 3 this
            // writes the two zeros of "0.005".
            for (int j = i; j < ln - v.Length; j++)
            {
                ch[i++] = '0';
            }

            // t is the index in v of the first digit that belongs after the point.
            int t = v.Length - (ln - i);
            for (int j = t; j < v.Length; j++)
            {
                ch[i++] = v[j];

                if (v[j] != '0')
                {
                    un = i;
                }
            }

            // un points past the last nonzero digit, or just before the point when all decimals
            // are zero, so the point itself is dropped.
            return new string(ch, 0, un);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        /// <summary>
        /// The bar grade symbols of txt as JB.Replace turns them (true: drawn symbols to letters).
        /// </summary>
        public static string Replace(this string txt, bool toText)
        {
            return JB.Replace(txt, toText);
        }

        public static string Replace(string txt, int i, char v)
        {
            // Null or empty text and an index outside the text return txt as given; otherwise a
            // copy with the character at i set to v is returned, so Replace("abc", 1, 'x') gives
            // "axc".
            if (txt == null || txt.Length == 0 || i >= txt.Length || i < 0)
            {
                return txt;
            }
            StringBuilder t = new StringBuilder(txt);
            t[i] = v;
            return t.ToString();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetFileName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return "";
            }

            // Returns the text before the last dot, so "a.b.txt" gives "a.b". With no dot, or only
            // a dot at index 0 such as ".txt", the result is empty.
            int i = name.Length - 1;
            for (; i >= 0; --i)
            {
                if (name[i] == '.')
                {
                    break;
                }
            }
            if (i > 0)
            {
                return name.Substring(0, i);
            }
            return "";
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string Escape(string C)
        {
            if (C == null)
            {
                return "";
            }

            // Replaces the XML special characters <, >, &, " and ' with their entity forms.
            return System.Security.SecurityElement.Escape(C);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string ExtractName(ref string v, string ns, bool del = false)
        {
            StringBuilder SBwebPath = new StringBuilder();
            bool find = false;

            int i = 0;
            // Words are split at whitespace, parentheses and angle brackets. The first word that
            // contains any character of ns is returned, so "go to a.b now" with ns "." gives
            // "a.b".
            for (; i < v.Length; ++i)
            {
                if (Char.IsWhiteSpace(v[i]) || v[i] == '(' || v[i] == ')' || v[i] == '<' || v[i] == '>')
                {
                    // On reaching a separator, a finished word without a matching character is
                    // discarded, while a word with a match stops the scan, leaving i on that
                    // separator.
                    if (SBwebPath.Length != 0)
                    {
                        if (find)
                        {
                            break;
                        }
                        SBwebPath.Clear();
                        find = false;
                    }
                }
                else
                {
                    foreach (char n in ns)
                    {
                        if (v[i] == n)
                        {
                            find = true;
                        }
                    }
                    SBwebPath.Append(v[i]);
                }
            }

            // When no word matches, the result is empty and v is left unchanged.
            if (!find || SBwebPath.Length == 0)
            {
                return "";
            }

            if (del)
            {
                StringBuilder n = new StringBuilder();
                // i minus the word length is where the found word starts. With del, that word is
                // replaced by a single space, so the example above leaves "go to   now".
                for (int u = 0; u < i - SBwebPath.Length; u++)
                {
                    n.Append(v[u]);
                }
                n.Append(' ');
                for (int u = i; u < v.Length; u++)
                {
                    n.Append(v[u]);
                }
                v = n.ToString();
            }
            return SBwebPath.ToString();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string RaiseNO(ref string txt)
        {
            Func<Match, string> ms = delegate (Match m)
            {
                // With several numbers, the group holds its last capture: "1.2.abc" sets txt to
                // "3.abc".
                return (int.Parse(m.Groups["number"].Value) + 1) + "." + m.Groups["data"].Value;
            };

            Func<Match, string> mr = delegate (Match m)
            {
                return m.Groups["data"].Value;
            };
            // Any non-digit text before the number is part of the match and is dropped from both
            // results: "x3.abc" returns "abc" and sets txt to "4.abc". Text with no numbering is
            // returned unchanged, and txt stays the same.
            Regex m_rx = new Regex(@"(^|(\D)*)((?<number>\d+)(\.))+(?<data>.*)");

            // f is the text with the leading numbering removed, and txt gets that number raised by
            // one. Example: "3.abc" returns "abc" and sets txt to "4.abc".
            string f = m_rx.Replace(txt, new MatchEvaluator(mr.Invoke));
            txt = m_rx.Replace(txt, new MatchEvaluator(ms.Invoke));


            return f;
        }
    }
}
