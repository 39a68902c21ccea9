/*
 * Groups text items under an integer key P and reads length values out of their strings with
 * ULength.Extract and a unit argument. IsAdd only takes a text whose key equals P, so a caller can
 * offer an item to several groups until one accepts it. The two GetULength overloads then either
 * reduce the lengths to one value or return them all, ordered along a direction. WenZiHeight adds
 * this group's text heights to a histogram list that the caller shares across groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace Bridge
{
    internal class ExtraData
    {
        internal int P;
        internal BaseTxtArray Txt;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ULength GetULength(int danwei)
        {
            if (Txt == null) return ULength.ZERO;
            var Lens = new List<ULength>();
            Txt.ForEach(F =>
            {
                string txt = F.Txt;
                var ULens = ULength.Extract(txt, danwei);
                if (ULens != null) Lens.Add(ULens.Value);
            });

            // Non-IsOne lengths take priority. When there are none, the Max values of all lengths
            // are summed and cast instead, so a group that yields no lengths returns zero.
            var List2 = Lens.Where(F => !F.IsOne).ToList();
            if (List2.Count == 0) return (ULength)Lens.Sum(F => F.Max);
            // Sorting descending by Max puts the largest non-IsOne length at index 0.
            if (List2.Count > 1)List2.Sort((a, b) => b.Max.CompareTo(a.Max));
            return List2[0];
        }

        #region 核心-刑间尺寸
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal List<ULength> GetULength(Point2d basePt, Vector2d vn, int danwei)
        {
            if (Txt == null) return null;
            // This sorts the stored Txt in place, so later reads see it ordered by the product of
            // each item's offset from basePt with vn.
            if (Txt.Count > 0) Txt.Sort((a, b) => ((a.Point - basePt) * vn).CompareTo((b.Point - basePt) * vn));
            var Lens = new List<ULength>();
            Txt.ForEach(F =>
            {
                string txt = F.Txt;
                var ULens = ULength.Extract(txt, danwei);
                if (ULens != null) Lens.Add(ULens.Value);
            });
            // The method gives null rather than an empty list when no string yields a length.
            return Lens.Count == 0 ? null : Lens;
        }
        #endregion

        #region 核心-刑间尺寸构造函数
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ExtraData(int p, IList<BaseTxt> txts)
        {
            P = p;
            Txt = new BaseTxtArray();
            Txt.AddRange(txts);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ExtraData(int p, BaseTxt txt)
        {
            P = p;
            Txt = new BaseTxtArray(txt);
        }
        #endregion

        #region 核心-刑间尺寸添加
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool IsAdd(int p, BaseTxt txt)
        {
            if (p != P) return false;
            if (Txt == null) Txt = new BaseTxtArray();
            // An empty text still counts as accepted for this key, but it is not stored.
            if (!string.IsNullOrEmpty(txt.Txt)) Txt.Add(txt);
            return true;
        }
        #endregion

        #region 核心-刑间尺寸字高
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void WenZiHeight(List<int[]> zigao)
        {
            if (Txt == null || Txt.Count == 0) return;
            foreach (BaseTxt item in Txt)
            {
                bool sw = false;
                foreach (int[] i in zigao)
                {
                    // A height within 5 of a bucket's first value counts toward that bucket. For
                    // example, 253 adds one to [250,3], making [250,4], while 260 opens a new
                    // bucket [260,1].
                    if (Math.Abs(i[0] - item.Height) < 5)
                    {
                        i[1]++;
                        sw = true;
                        break;
                    }
                }
                if (!sw) zigao.Add(new int[] { item.Height, 1 });
            }
        }
        #endregion
    }
}
