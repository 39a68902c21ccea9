/*
 * Stores a length as one or two 16-bit values, the second 0 when there is only one, with parsing,
 * formatting, arithmetic, comparison and binary persistence. Extract reads "a" or "a-b" through
 * Text.GetGroups and multiplies by 10 when unit is nonzero. The + and - operators first fill a
 * zero half with the other half, then combine the halves pairwise, then collapse equal halves to a
 * single value. For example, (5,0)+(3,4) becomes (8,9). Write and Read use the same order, mLen1
 * then mLen2.
 */
using System;
using System.Linq;

namespace Grand
{
    // 縫製長さ
    public struct SLength : IFileObject
    {
        ushort mLen1;// 1番長い長さ(下襟長さ)
        /// <summary>
        /// IsOne, Min, ToString and the + and - operators treat a zero half as absent.
        /// </summary>
        ushort mLen2;// 2番目長い長さ(上襟長さ) 0なら一枚

        /// <summary>
        /// ゼロ長さ
        /// </summary>
        public static SLength ZERO = new SLength();

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        public SLength(int v1, int v2)
        {
            mLen1 = (ushort)v1;
            mLen2 = (ushort)v2;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="v"></param>
        public SLength(int v)
        {
            mLen1 = (ushort)v;
            mLen2 = 0;
        }

        /// <summary>
        /// 長さは0
        /// </summary>
        public bool IsZero { get { return mLen1 == 0 && mLen2 == 0; } }

        /// <summary>
        /// 長さは1の0  
        /// </summary>
        public bool IsOne
        {
            get
            {
                // True when the halves are equal or either is zero, so (0,0) also counts as one.
                if (mLen1 == mLen2)
                    return true;

                if (mLen1 == 0)
                    return true;

                return mLen2 == 0;
            }
        }

        /// <summary>
        /// 文章中に含まれる長さを抜き出し
        /// </summary>
        /// <param name="v"></param>
        /// <param name="unit">単位 0=cm 1=mm</param>
        /// <returns></returns>
        public static SLength? Extract(ref string v, int unit = 0, bool del = false)
        {
            if (string.IsNullOrEmpty(v))
                return null;
            // Matches a first number with an optional decimal part, optionally followed by "-" and
            // a second number.
            string exp = "(?<len1>\\d+(\\.\\d+)?)(-(?<len2>\\d+(\\.\\d+)?))?";
            var gr = Text.GetGroups(ref v, exp, del);
            if (gr == null)
                return null;
            double len1 = Text.Val(gr["len1"].Value);
            double len2 = Text.Val(gr["len2"].Value);

            // 単位 0=cm 1=mm
            double scale = unit != 0 ? 10.0 : 1.0;
            // For "12.5-13" with unit 1, this gives 125 and 130. With unit 0, Math.Round's default
            // to-even rounding turns 12.5 into 12.
            int nlen1 = (int)Math.Round(len1 * scale);
            int nlen2 = (int)Math.Round(len2 * scale);
            var len = new SLength(nlen1, nlen2);
            // A match that rounds to (0,0) is reported as no length.
            if (len.IsZero) return null;
            return len;
        }

        /// <summary>
        /// インデックスアクセス
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public int this[int i]
        {
            // Any index other than 0 returns the second value; there is no range check.
            get { return i == 0 ? mLen1 : mLen2; }
        }

        /// <summary>
        /// 最大
        /// </summary>
        public int Max { get { return Math.Max(mLen1, mLen2); } }
        /// <summary>
        /// 最小
        /// </summary>
        public int Min
        {
            get
            {
                // A zero half makes Min return Max, so (30,0).Min is 30, not 0.
                if (mLen1 == 0 || mLen2 == 0)
                    return Max;
                else
                    return Math.Min(mLen1, mLen2);
            }
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            int v1 = (int)(mLen1 < 0 ? 0 : mLen1);
            int v2 = (int)(mLen2 < 0 ? 0 : mLen2);
            if (v1 == 0 && v2 == 0)
                return "";

            // (30,30) and (30,0) print "30", (0,25) prints "25", and (30,25) prints "30/25".
            if (v1 == v2 || v2 == 0)
                return v1.ToString();
            else if (v1 == 0)
                return v2.ToString();
            else
                return string.Format("{0}/{1}", v1, v2);
        }

        /// <summary>
        /// 単位分母を欠けた数値にして返す。
        /// </summary>
        /// <param name="unit">1=mm 10=cm 100=m</param>
        /// <returns></returns>
        public string ToString(int unit)
        {
            int v1 = (int)(mLen1 < 0 ? 0 : mLen1);
            int v2 = (int)(mLen2 < 0 ? 0 : mLen2);
            if (v1 == 0 && v2 == 0)
                return "";

            // Same cases as ToString(), with each half passed through Text.ToUnitString.
            if (v1 == v2 || v2 == 0)
                return Text.ToUnitString(v1.ToString(), unit);
            else if (v1 == 0)
                return Text.ToUnitString(v2.ToString(), unit);
            else
                return Text.ToUnitString(v1.ToString(), unit) + "/" +
                    Text.ToUnitString(v2.ToString(), unit);
        }

        /// <summary>
        /// キャスト
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static implicit operator SLength(int v)
        { return new SLength(v); }

        /// <summary>
        /// Only mLen1 is returned, so (0,25) converts to 0.
        /// </summary>
        public static explicit operator int(SLength v)
        {
            return v.mLen1;
        }

        public static implicit operator SLength(double v)
        {
            // The cast truncates toward zero, so 12.9 becomes a single length of 12.
            return new SLength((int)v);
        }

        public static explicit operator double(SLength v)
        {
            return (double)v.mLen1;
        }

        public static bool operator ==(SLength j1, SLength j2)
        {
            // Compares the fields directly, so (30,0) and (30,30) are unequal even though both
            // print "30".
            if (j1.mLen1 != j2.mLen1)
                return false;

            return j1.mLen2 == j2.mLen2;
        }

        public static bool operator !=(SLength j1, SLength j2)
        {
            if (j1.mLen1 != j2.mLen1)
                return true;
            return !(j1.mLen2 == j2.mLen2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is SLength))
                return false;

            SLength v = (SLength)obj;
            return v == this;
        }

        public override int GetHashCode()
        {
            return this.mLen1.GetHashCode() ^ this.mLen2.GetHashCode();
        }

        /// <summary>
        /// 加算
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static SLength operator +(SLength a, SLength b)
        {
            // Filling a zero half with the other half lets a single length add to both halves.
            int a1 = a.mLen1 != 0 ? a.mLen1 : a.mLen2;
            int a2 = a.mLen2 != 0 ? a.mLen2 : a.mLen1;
            int b1 = b.mLen1 != 0 ? b.mLen1 : b.mLen2;
            int b2 = b.mLen2 != 0 ? b.mLen2 : b.mLen1;
            a1 += b1;
            a2 += b2;
            // Equal halves collapse to a single length: (5,0)+(3,0) gives (8,8), which is stored
            // as (8,0).
            if (a1 == a2)
                a2 = 0;
            return new SLength(a1, a2);
        }

        public static SLength operator -(SLength a, SLength b)
        {
            int a1 = a.mLen1 != 0 ? a.mLen1 : a.mLen2;
            int a2 = a.mLen2 != 0 ? a.mLen2 : a.mLen1;
            int b1 = b.mLen1 != 0 ? b.mLen1 : b.mLen2;
            int b2 = b.mLen2 != 0 ? b.mLen2 : b.mLen1;
            // A result below zero is clamped to zero: (3,0)-(5,0)
            // gives 0.
            a1 = Math.Max(0, a1 - b1);
            a2 = Math.Max(0, a2 - b2);
            // The same collapse as in +: (9,7)-(2,0) gives (7,5), while (7,7)-(2,0) gives (5,0).
            if (a1 == a2)
                a2 = 0;
            return new SLength(a1, a2);
        }

        /// <summary>
        /// 加算：数値
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static SLength operator +(SLength a, int b)
        {
            // The int becomes a single length through the implicit conversion, so it is added to
            // both halves.
            return a + (SLength)b;
        }

        public static SLength operator -(SLength a, int b)
        {
            return a - (SLength)b;
        }

        public static SLength operator *(SLength a, double b)
        {
            // Scales each half without the zero-fill and truncates: (30,25)*0.5 gives (15,12), and
            // a zero half stays zero.
            return new SLength((int)(a.mLen1 * b), (int)(a.mLen2 * b));
        }

        public static SLength operator /(SLength a, double b)
        {
            // Divides each half the same way, truncating: (30,25)/2 gives (15,12).
            return new SLength((int)(a.mLen1 / b), (int)(a.mLen2 / b));
        }


        #region  ファイルアクセス
        public void Write(IWriteObject f)
        {
            // Read expects mLen1 and then mLen2, in this order.
            f.WriteUInt16(mLen1);
            f.WriteUInt16(mLen2);
        }

        public void Read(IReadObject f)
        {
            mLen1 = f.ReadUInt16();
            mLen2 = f.ReadUInt16();
        } 
        #endregion
    }
}
