/*
 * Holds a sewing length with one or two JB_ZJ values, and parses, formats, compares and persists
 * them. The first JB_ZJ is stored as is. The second is packed into the 16-bit Value2 by setJBZJ2
 * and unpacked by getJBZJ2, with 0 meaning no distinct second value. The two-pair constructor,
 * Extract and the indexer's setter route the second value through setJBZJ2, so IsTwoType, equality
 * and formatting all depend on that packing. Write and Read use the same field order: Value1, mSL,
 * Value2.
 */
using System;
using System.Text.RegularExpressions;

namespace Grand
{
    /// <summary>
    /// 縫製長さ ２Length
    /// </summary>
    public struct SL_JB_2ZJ : IFileObject
    {
        /// <summary>
        /// The pattern is digits for sl, then a JB and a ZJ, then optionally ';' followed by an
        /// optional JB and a required ZJ for the second pair.
        /// </summary>
        internal static readonly string Exp;
        /// <summary>
        /// Built lazily on the first Extract call; the static constructor leaves it null.
        /// </summary>
        internal static Regex ExpRegex;
        internal ushort mSL;// 縫製長さ
        internal JB_ZJ Value1;//文字上で示ししている長さ
        /// <summary>
        /// Packs JB.V into the high byte and ZJ.V into the low byte. For example, JB.V 3 and ZJ.V
        /// 20 give 3*256+20 = 788.
        /// </summary>
        internal ushort Value2;//0なら４枚のところ・２枚として計算する長さ

        /// <summary>
        /// 静的コンストラクター
        /// </summary>
        static SL_JB_2ZJ()
        {
            Exp = string.Format("(?<sl>\\d+)(?<jb>{0})(?<zj>{1})(;(?<jb2>{0})?(?<zj2>{1}))?", JB.Exp, ZJ.Exp);
            ExpRegex = null;
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="sl"></param>
        /// <param name="jb"></param>
        /// <param name="zj"></param>
        public SL_JB_2ZJ(int sl, JB jb, ZJ zj)
        {
            // Every field must be assigned before the SL setter can run on this struct, so the
            // fields are zeroed first.
            mSL = 0;
            Value1 = new JB_ZJ(jb, zj);
            Value2 = 0;
            this.SL = sl;
        }

        /// <summary>
        /// ２つのＪＢＺＪを指定してコンストラクター
        /// </summary>
        /// <param name="sl"></param>
        /// <param name="jb"></param>
        /// <param name="zj"></param>
        /// <param name="jb2"></param>
        /// <param name="zj2"></param>
        public SL_JB_2ZJ(int sl, JB jb, ZJ zj, JB jb2, ZJ zj2)
        {
            mSL = 0;
            Value1 = new JB_ZJ(jb, zj);
            Value2 = 0;
            // Must follow the Value1 assignment, because setJBZJ2 compares the new pair with
            // Value1.
            this.setJBZJ2(new JB_ZJ(jb2, zj2));
            this.SL = sl;
        }

        /// <summary>
        /// 縫製長さ
        /// </summary>
        public int SL
        {
            get { return mSL; }
            set
            {
                // Negative lengths are clamped to 0 before narrowing to ushort.
                if (value < 0)
                    value = 0;
                mSL = (ushort)value;
            }
        }

        /// <summary>
        /// 文章中に含まれていて２つの長さを抜き出し
        /// </summary>
        /// <param name="txt">文章</param>
        /// <param name="del">maCHの文字合致部分を削除する。</param>
        /// <returns></returns>
        public static SL_JB_2ZJ? Extract(ref string txt, bool del = false)
        {
            if (txt == null)
                return null;

            if (ExpRegex == null)
                ExpRegex = new Regex(Exp);

            if (ExpRegex.IsMatch(txt))
            {
                Match m = ExpRegex.Match(txt);
                int sl = int.Parse(m.Groups["sl"].Value);
                JB jb = (JB)m.Groups["jb"].Value;
                ZJ zj = (ZJ)float.Parse(m.Groups["zj"].Value);
                // A missing jb2 or zj2 falls back to the first pair's part, so "…;zj" reuses the
                // first JB. If both fall back, setJBZJ2 sees a pair equal to Value1 and the result
                // has one pair.
                JB jb2 = jb;
                if (m.Groups["jb2"].Value != "")
                    jb2 = (JB)m.Groups["jb2"].Value;
                ZJ zj2 = zj;
                if (m.Groups["zj2"].Value != "")
                    zj2 = (ZJ)float.Parse(m.Groups["zj2"].Value);

                if (del)
                    txt = ExpRegex.Replace(txt, "", 1);
                return new SL_JB_2ZJ(sl, jb, zj, jb2, zj2);
            }
            return null;
        }

        /// <summary>
        /// １つ目のJBZＪを返す subSLなし
        /// インデックスアクセス　２つの対応
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public JB_ZJ this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return Value1;
                    // With no second pair stored, this returns Value1.
                    case 1: return this.getJBZJ2();
                    // Any index other than 0 or 1 throws.
                    default: throw new IndexOutOfRangeException("インデックスは０か１の指定です");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: Value1 = value; break;
                    case 1: this.setJBZJ2(value); break;
                    default: throw new IndexOutOfRangeException("インデックスは０か１の指定です");
                }
            }
        }

        /// <summary>
        /// ２つに定しているか？
        /// Value2に値があるか?
        /// </summary>
        public bool IsTwoType { get { return Value2 > 0; } }

        /// <summary>
        /// C言語の制御コードを置き換える ２つに対応してます 
        /// [0];[1] = [0];[1];SL  (';'=='%'と交換する)
        /// </summary>
        public string RepString
        {
            get
            {
                if (IsTwoType)
                {
                    JB_ZJ jb2 = this[1];
                    // When the second pair shares the first pair's JB, only its ZJ is written
                    // after ";%".
                    if (jb2.JB == Value1.JB)
                    {
                        return SL.ToString() + Value1.RepString + ";%" + jb2.ZJ;
                    }
                    else
                    {
                        return SL.ToString() + Value1.RepString + ";%" + jb2.RepString;
                    }
                }
                else
                    return SL.ToString() + Value1.RepString;
            }
        }

        public override string ToString()
        {
            if (IsTwoType)
            {
                JB_ZJ jb2 = this[1];
                // Same shortening as RepString, but with a plain ";" separator, matching the
                // optional jb2 group in Exp.
                if (jb2.JB == Value1.JB)
                {
                    return SL.ToString() + Value1 + ";" + jb2.ZJ;
                }
                else
                {
                    return SL.ToString() + Value1 + ";" + jb2;
                }
            }
            else
                return SL.ToString() + Value1.ToString();
        }

        public static bool operator ==(SL_JB_2ZJ j1, SL_JB_2ZJ j2)
        {
            // Equality compares SL, Value1 and the packed Value2, so two one-pair values differ
            // only by SL or Value1.
            if (j1.SL != j2.SL)
                return false;
            if (j1.Value1 != j2.Value1)
                return false;
            return j1.Value2 == j2.Value2;
        }

        public static bool operator !=(SL_JB_2ZJ j1, SL_JB_2ZJ j2)
        {
            if (j1.SL != j2.SL)
                return true;
            if (j1.Value1 != j2.Value1)
                return true;
            return j1.Value2 != j2.Value2;
        }

        public override bool Equals(object obj)
        {
            //---値型の場合
            if (obj is SL_JB_2ZJ)
                return (SL_JB_2ZJ)obj == this;
            return false;
        }

        public override int GetHashCode()
        {
            // XORs the same three fields that == compares, keeping the hash consistent with
            // equality.
            return this.SL.GetHashCode() ^ Value1.GetHashCode() ^ Value2.GetHashCode();
        }

        /// <summary>
        /// 文字列から変換
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static implicit operator SL_JB_2ZJ(string v)
        {
            var j = Extract(ref v);
            if (j.HasValue)
                return j.Value;
            // Text that does not match yields the all-zero default instead of throwing.
            return new SL_JB_2ZJ();
        }

        /// <summary>
        /// JB_2ZＪ型へのキャストダウン　SLは取り出せません
        /// </summary>
        /// <param name="v"></param>
        public static implicit operator JB_2ZJ(SL_JB_2ZJ v)
        {
            // SL is dropped, and the packed Value2 is copied without being unpacked.
            JB_2ZJ rr = new JB_2ZJ();
            rr.Value1 = v.Value1;
            rr.Value2 = v.Value2;
            return rr;
        }

        /// <summary>
        /// JB_ZJへのキャストダウン 2番目(無ければ1番目)
        /// </summary>
        /// <param name="v"></param>
        public static implicit operator JB_ZJ(SL_JB_2ZJ v)
        {
            // Returns the second pair, or the first when no second pair is stored.
            return v.getJBZJ2();
        }

        /// <summary>
        /// JBZJ2型で返す
        /// </summary>
        /// <returns></returns>
        JB_ZJ getJBZJ2()
        {
            if (Value2 == 0)
                return Value1;
            JB jb = new JB();
            ZJ zj = new ZJ();
            // Reverses the packing in setJBZJ2: the high byte is JB.V and the low byte is ZJ.V.
            jb.V = (byte)(Value2 >> 8);
            zj.V = (byte)(Value2 & 0xff);
            return new JB_ZJ(jb, zj);
        }

        /// <summary>
        /// JB_ZJ型の値をValue2に設定する
        /// </summary>
        /// <param name="v"></param>
        void setJBZJ2(JB_ZJ v)
        {
            // A second pair equal to the first, or one with a zero JB.V or ZJ.V, is stored as 0
            // and so counts as no second pair.
            if (v == Value1 || v.JB.V == 0 || v.ZJ.V == 0)
            {
                Value2 = 0;
            }
            else
            {
                ushort jb = v.JB.V, zj = v.ZJ.V;
                Value2 = (ushort)(jb << 8 | zj);
            }
        }

        #region ファイルアクセス
        /// <summary>
        /// ファイルに書き込む
        /// </summary>
        /// <param name="f"></param>
        public void Write(IWriteObject f)
        {
            // Read expects exactly this order.
            Value1.Write(f);
            f.WriteUInt16(mSL);
            f.WriteUInt16(Value2);
        }

        /// <summary>
        /// ファイルから読み込む
        /// </summary>
        /// <param name="f"></param>
        public void Read(IReadObject f)
        {
            Value1 = f.ReadObject<JB_ZJ>();
            mSL = f.ReadUInt16();
            Value2 = f.ReadUInt16();
        } 
        #endregion
    }
}
