/*
 * Keeps named, typed settings in memory and stores them in a UTF-16 text file made of
 * parenthesized groups. The public constructor hands the file text to Analysis.Read, which splits
 * it into numbers, quoted text and bare words using an LBuilder cursor. Each closed group goes to
 * Add, which turns it into a SettingsValue under its name or into the version number. GetValue and
 * SetValue read and change the dictionary, counting changes in m_modify. Save rewrites the whole
 * file when something changed or the version differs, and any exception during loading discards
 * the loaded settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Grand
{
    public class PropertyValue
    {
        /// <summary>
        /// Settings by name, with case-sensitive names under the default string comparer; when a
        /// name repeats in the file, the first occurrence wins because Add skips duplicates.
        /// </summary>
        private Dictionary<string, SettingsValue> m_sett;
        private string m_Path;
        /// <summary>
        /// Number of changes since the last completed Save; any nonzero value makes Save write even
        /// when the version is unchanged.
        /// </summary>
        private int m_modify;
        /// <summary>
        /// Set from a two-item (version N) group while loading, and by each Save that gets past its
        /// early return.
        /// </summary>
        private int m_version;

        /// <summary>
        /// Indexed by System.TypeCode value, so Types[9] is int and Types[18] is string; slot 17,
        /// for which TypeCode defines no member, holds object. Add uses the type number read from
        /// the file as the index here.
        /// </summary>
        internal static readonly Type[] Types =
        {
            null, typeof(object), typeof(DBNull),
                typeof(bool), typeof(char),
                typeof(sbyte), typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong),
                typeof(float), typeof(double), typeof(decimal), typeof(DateTime), typeof(object), typeof(string)
        };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private object Create(Type t)
        {
            int TypeCode = (int)Type.GetTypeCode(t);

            // Codes strictly between DBNull and Decimal are bool through double, so Activator
            // gives their zero value, such as 0 for int or false for bool; decimal, DateTime and
            // Object-coded types get null.
            if (TypeCode > (int)System.TypeCode.DBNull && TypeCode < (int)System.TypeCode.Decimal)
            {
                return Activator.CreateInstance(t);
            }
            else if (TypeCode == (int)System.TypeCode.String)
            {
                return "";
            }
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Add(List<object> dt)
        {
            if (dt == null)
            {
                return;
            }
            // Save starts each setting with its kind (isv, ist or isl), which the type number
            // repeats, so the word is dropped before the name.
            if (dt.Count > 0 && (dt[0] as string == "isv" || dt[0] as string == "ist" || dt[0] as string == "isl"))
            {
                dt.RemoveAt(0);
            }
            // A two-item group is the version record that Save writes first, such as (version 3),
            // with the word matched case-insensitively; any other two-item group is ignored.
            if (dt.Count == 2)
            {
                if (dt[0] is string && dt[1] is int && ((string)dt[0]).ToLower() == "version")
                {
                    m_version = (int)dt[1];
                }
                return;
            }
            else if (dt.Count < 3)
            {
                return;
            }
            // The name must be text and the type must have been read as an int; a name already
            // present keeps its first value.
            if (!(dt[0] is string) || !(dt[1] is int) || m_sett.ContainsKey((string)dt[0]))
            {
                return;
            }
            int tp = (int)dt[1];
            // Type 25 makes an array of Types[5]. A number over 20 plus the Types length throws
            // IndexOutOfRange. ReadNumber yields int or double and words come back as text, so
            // each item is converted to the element type.
            if (tp > 20)
            {
                // The array length is the number of items after the name and type, so (a 29 1 2 3)
                // becomes an int[] holding 1, 2 and 3.
                Array ar = Array.CreateInstance(Types[tp - 20], dt.Count - 2);
                for (int i = 2; i < dt.Count; i++)
                {
                    ar.SetValue(Convert.ChangeType(dt[i], Types[tp - 20]), i - 2);
                }
				m_sett.Add((string)dt[0], new SettingsValue (ar.GetType (), ar));
            }
            else
            {
				// Only dt[2] is kept, stored as parsed rather than converted: (x 14 3) stores an
				// int 3 under PType double, which GetValue<double> later turns into 3.0. Items
				// after the third are dropped.
				m_sett.Add((string)dt[0], new SettingsValue(Types[tp], dt[2]));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Save(int version)
        {
            // When nothing changed and the version matches, no write happens; a store whose file
            // did not exist, saved with version 0, therefore creates no file.
            if (m_modify == 0 && version == m_version)
            {
                return;
            }
            m_version = version;
            System.Text.StringBuilder Document = new System.Text.StringBuilder(50);

            // The version record goes first and has two items, so Add reads it back as the version
            // rather than as a setting.
            Document.Append(string.Format("(version {0})", version));
            foreach (KeyValuePair<string, SettingsValue> kv in m_sett)
            {
                // Each setting appends its own group text to the shared buffer.
                kv.Value.InString(kv.Key, Document);
            }
            if (Document.Length == 0)
            {
                return;
            }
            // The file is overwritten using the same Unicode encoding the constructor reads with.
            using (System.IO.StreamWriter doc = new System.IO.StreamWriter(m_Path, false, System.Text.Encoding.Unicode))
            {
                doc.Write(Document.ToString());
            }
            // Cleared only after the write returns, so a write that throws leaves the store marked
            // as changed.
            m_modify = 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal PropertyValue()
        {
            // Builds an empty store without reading any file.
            m_sett = new Dictionary<string, SettingsValue>();
            m_Path = "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PropertyValue(string path)
        {
            m_sett = new Dictionary<string, SettingsValue>();
            m_Path = "";
            m_Path = path;
            // A missing file leaves an empty store with version 0 and no recorded changes.
            if (!System.IO.File.Exists(path))
            {
                return;
            }
            string txt = "";
            using (System.IO.StreamReader sr = new System.IO.StreamReader(path, System.Text.Encoding.Unicode))
            {
                txt = sr.ReadToEnd();
            }
            try
            {
                Analysis.Read(this, txt);
            }
            catch
            {
                // Settings added by earlier groups are dropped as well, but a version read before
                // the error stays; setting m_modify to 1 makes the next Save rewrite the file.
                m_sett = new Dictionary<string, SettingsValue>();
                m_modify = 1;
            }
        }
        
        /// <summary>
        /// Получить значение
        /// </summary>
        /// <param name="n">имя переменной</param>
        /// <param name="defaultValue">значение если переменая не будет найдена</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public T GetValue<T>(string n, T defaultValue = default(T))
        {
            if (!m_sett.ContainsKey(n))
            {
                return defaultValue;
            }
            object Value = m_sett[n].Value;

            // The stored type must equal T exactly, so a value stored as int is not returned by
            // GetValue<long>, which gets defaultValue instead.
            if (Value == null || m_sett[n].PType != typeof(T))
            {
                return defaultValue;
            }
            // ChangeType bridges the number kinds the parser produces, such as an int read from
            // the file under PType double.
            return (T)Convert.ChangeType(Value, typeof(T));
        }

        /// <summary>
        /// Запись значения
        /// </summary>
        /// <param name="key">имя переменойй</param>
        /// <param name="value">значение переменой</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetValue<T>(string key, T value)
        {
            if (m_sett.ContainsKey(key))
            {
                // A null value deletes the setting; when T is a value type this test is never
                // true.
                if (value == null)
                {
                    m_sett.Remove(key);
                    m_modify++;
                    return;
                }
                else if(m_sett[key].Alike(typeof(T), value))
                {
                    return; // значение не изменилось
                }
                // The replacement may carry a different T than before, and later reads must then
                // ask for the new type.
                m_sett[key] = new SettingsValue(typeof(T), value);
                m_modify++;
            }
            // добавить новую переменную
            else if (value != null)
            {
                int TypeCode = (int)Type.GetTypeCode(typeof(T));
                // Lists and arrays have TypeCode Object; they are kept only when they are
                // non-empty and their first element is bool through double, string or an
                // Object-coded type.
                if (TypeCode == (int)System.TypeCode.Object && value is IList)
                {
                    IList li = (IList)value;
                    if (li.Count == 0)
                    {
                        return;
                    }
                    int TypeCodeE = (int)Type.GetTypeCode(li[0].GetType());
                    if (TypeCodeE < (int)System.TypeCode.Boolean || TypeCodeE > (int)System.TypeCode.Double)
                    {
                        if (TypeCodeE != (int)System.TypeCode.String && TypeCodeE != (int)System.TypeCode.Object)
                        {
                            return;
                        }
                    }
                }

                // T itself must be bool through double, string or Object-coded, so decimal,
                // DateTime and DBNull values are dropped silently: SetValue("p", 1.5m) leaves the
                // store unchanged.
                if (TypeCode < (int)System.TypeCode.Boolean || TypeCode > (int)System.TypeCode.Double)
                {
                    if (TypeCode != (int)System.TypeCode.String && TypeCode != (int)System.TypeCode.Object)
                    {
                        return;
                    }
                }
                m_sett.Add(key, new SettingsValue(typeof(T), value));
                m_modify++;
            }
        }

        /// <summary>
        /// The last version read from the file or passed to a Save that got past its early return.
        /// </summary>
        public int Version
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_version;
            }
        }
    }

    static class Analysis
    {
        /// <summary>
        /// Collects the tokens between each ( and ) into a list and passes it to PropertyValue.Add
        /// when the group closes. Groups cannot nest, and tokens outside a group are errors; each
        /// error is an ArithmeticException carrying the cursor position, which the constructor
        /// catches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Read(PropertyValue sett, string txt)
        {
            LBuilder lb = new LBuilder(txt);
            List<object> data = null;
            bool start = false;
            while (lb.GetChar() > '\0')
            {
                // Only space, CR and LF are skipped here, so a tab starts a word.
                if (lb.GetChar() == ' ' || lb.GetChar() == '\r' || lb.GetChar() == '\n')
                {
                    lb.ReadChar();
                    continue;
                }
                else if (lb.GetChar() == '(')
                {
                    if (start)
                    {
                        throw new ArithmeticException("start not end " + lb.Ptr);
                    }
                    start = true;
                    lb.ReadChar();
                    data = new List<object>(3);
                }
                else if (lb.GetChar() == ')')
                {
                    if (!start)
                    {
                        throw new ArithmeticException("end not start" + lb.Ptr);
                    }
                    start = false;
                    lb.ReadChar();
                    // Add receives the group as parsed, so (isv count 9 5) arrives as "isv",
                    // "count", 9, 5.
                    sett.Add(data);
                    data = null;
                }
                else
                {
                    object ob = Read(lb);
                    if (ob != null)
                    {
                        if (data == null)
                        {
                            throw new ArithmeticException("data null" + lb.Ptr);
                        }
                        data.Add(ob);
                    }
                }
            }
        }

        /// <summary>
        /// Picks the token kind from its first character: a digit or sign means a number, a quote
        /// means text, and anything else a bare word.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object Read(LBuilder n)
        {
            char ch = n.GetChar();

            if (char.IsNumber(ch) || ch == '+' || ch == '-')
            {
                return ReadNumber(n);
            }
            else if (ch == ' ')
            {
                return null;
            }
            else if (ch == '\"')
            {
                return ReadString(n);
            }
            return ReadAlpha(n);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object ReadNumber(LBuilder n)
        {
            long Integer = 0;
            double Fractional = 0;
            int pow = 0;
            bool flag = false;
            bool No = false;
            // A sign that is not followed by a digit makes the token a word, so "-" and "-.5" come
            // back as text.
            if (n.GetChar() == '+' || n.GetChar() == '-')
            {
                if (n.GetChar() == '-')
                {
                    No = true;
                }

                if (!char.IsNumber(n.GetChar(1)))
                {
                    return ReadAlpha(n);
                }
                n.ReadChar();
            }

            // Digits and points are consumed, and any other character ends the number without an
            // error, so 12ab yields 12 followed by the word ab.
            while (n.GetChar() > '\0' && (char.IsNumber(n.GetChar()) || n.GetChar() == '.'))
            {
                if (n.GetChar() == '.')
                {
                    if (flag)
                    {
                        throw new ArithmeticException("point number" + n.Ptr);
                    }
                    flag = true;
                }
                else
                {
                    int t = n.GetChar() - '0';
                    if (flag)
                    {
                        Fractional = (Fractional * 10) + t;
                        pow++;
                    }
                    else
                    {
                        Integer = (Integer * 10) + t;
                    }
                }
                n.ReadChar();
            }

            // No fraction digits means a whole number, which also covers 5. with a bare point; it
            // comes back as int when it fits and as long otherwise, so 3000000000 is a long.
            if (pow == 0)
            {
                long r = No ? -Integer : Integer;
                if (r >= int.MinValue && r <= int.MaxValue)
                {
                    return (int)r;
                }
                return r;
            }

            // For -12.25, Integer is 12, Fractional is 25 and pow is 2, so 12 + 25 × 0.01 gives
            // 12.25, which is then negated; this path always returns a double.
            double val = Integer;
            double fr = Fractional;
            val += fr * Math.Pow(10, -pow);


            return No ? -val : val;
        }

        /// <summary>
        /// Takes the first character whatever it is, then runs until a space, a parenthesis or the
        /// end, so CR, LF, tabs and quotes met on the way become part of the word.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object ReadAlpha(LBuilder n)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(5);
            sb.Append(n.ReadChar());

            while (n.GetChar() > '\0' && n.GetChar() != ' ' && n.GetChar() != '(' && n.GetChar() != ')')
            {
                sb.Append(n.ReadChar());
            }
            return sb.ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object ReadString(LBuilder n)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(5);

            // Skips the opening quote.
            n.ReadChar();
            while (n.GetChar() > '\0')
            {
                if (n.GetChar() == '\"')
                {
                    // The backslashes right before a quote are halved: an even run ends the text,
                    // and an odd run leaves its last one as the escape of a literal quote, so \"
                    // becomes a quote and \\" a backslash at the end. No other escape is decoded.
                    int k = 0;
                    while (k < sb.Length && sb[sb.Length - 1 - k] == '\\')
                    {
                        k++;
                    }
                    sb.Length -= (k + 1) / 2;
                    if (k % 2 == 0)
                    {
                        break;
                    }
                    sb.Append(n.ReadChar());
                }
                else
                {
                    sb.Append(n.ReadChar());
                }
            }
            // The loop only stops on a closing quote or at the end of the text, so reaching the
            // end without a closing quote throws.
            if (n.GetChar() != '\"')
            {
                throw new ArithmeticException("end ." + n.Ptr);
            }
            n.ReadChar();
            return sb.ToString();
        }
    }

    /// <summary>
    /// Forward-only cursor over the text, where Ptr is the next unread position. Past the end every
    /// read yields '\0', which all parsing loops treat as the end, so a NUL character inside the
    /// text also stops them.
    /// </summary>
    class LBuilder
    {
        System.Text.StringBuilder Text;
        internal int Ptr;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LBuilder(string txt)
        {
            Text = new System.Text.StringBuilder(txt);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public char GetChar()
        {
            if (Ptr >= Text.Length)
            {
                return '\x0';
            }
            return Text[Ptr];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public char GetChar(int i)
        {
            // Looks i places ahead without moving Ptr; ReadNumber uses this to see the character
            // after a sign.
            i += Ptr;
            if (i >= Text.Length)
            {
                return '\x0';
            }
            return Text[i];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public char ReadChar()
        {
            // At the end Ptr no longer advances, so repeated reads keep returning '\0'.
            if (Ptr >= Text.Length)
            {
                return '\x0';
            }
            return Text[Ptr++];
        }
    }
}
