using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace BaseLib
{
    public partial class JianTu
    {
        /// <summary>
        /// 料表行: mark (first row of a mark only), hook numbers, lengths, grade/diameter, count,
        /// note and type, in the column order of the other schedule rows.
        /// </summary>
        public object Data(bool isFirst)
        {
            string name = "";
            string len = "";
            if (LWG != null && LWG.Length > 0)
            {
                name += LWG[0].Length == 1 ? "0" + LWG[0] : LWG[0];
                for (int i = LWG.Length - 1; i > 0; i--) { len += LWG[i] + ";"; }
            }
            else { name += "00"; }
            if (RWG != null && RWG.Length > 0)
            {
                name += RWG[0].Length == 1 ? "0" + RWG[0] : RWG[0];
            }
            else { name += "00"; }
            if (LEN != null)
            {
                len += string.Join(";", LEN);
            }
            if (RWG != null)
            {
                for (int i = 1; i < RWG.Length; i++) { len += ";" + RWG[i]; }
            }
            return new string[] { isFirst ? BH : "", name, len, JB.ToString(), getSL(), BZ, Hao };
        }

        /// <summary>
        /// 数组相同: both null, or the same items in the same order
        /// </summary>
        static bool PickArr<T>(T[] a1, T[] a2)
        {
            if (a1 == null || a2 == null) { return a1 == null && a2 == null; }
            if (a1.Length != a2.Length) { return false; }
            for (int i = 0; i < a1.Length; i++)
            {
                if (!EqualityComparer<T>.Default.Equals(a1[i], a2[i])) { return false; }
            }
            return true;
        }
    }
}
