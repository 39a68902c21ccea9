/*
 * Groups text entities from a drawing into rows and columns by their bounding boxes. Discern and
 * DiscernRows wrap each entity in a BaseTxt, and In widens a group's vertical range Y1..Y2 as
 * overlapping texts join it. GetRowAndCol, GetTitle and GetColums then cut groups into columns,
 * either by horizontal overlap or by given X boundaries. The IsUsed flag on each BaseTxt is shared
 * state: GetTitle and GetRowAndCol skip texts that are already flagged and flag the ones they
 * take, so a later call does not return a text an earlier call claimed. ToString reads a group out
 * as one string, top line first.
 */
using Grand;
using Snow;
using static Snow.Geometry;
using Lorvinia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridge
{
    internal class BaseTxtArray : List<BaseTxt>
    {
        //y范围
        internal double Y1 = 0d, Y2 = 0d;

        //字符最大高度
        internal int MaxHeigth { get { return this.Max(F => F.Height); } }
        //字符最小高度
        internal int MinHeigth { get { return this.Min(F => F.Height); } }

        //取字符范围
        Grand.Bound2d box = Grand.Bound2d.Infinity;
        //取字符范围
        internal Grand.Bound2d Bound
        {
            get
            {
                // The texts are merged in only while the cache reports empty, so texts added after
                // the first fill are not folded in by this getter.
                if (box.IsEmpty)
                {
                    this.ForEach(F => box.Merge(F.Bound));
                }
                return box;
            }
        }

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        internal BaseTxtArray()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        internal BaseTxtArray(BaseTxt text)
        {
            // A new row takes its vertical range from its first text.
            Y1 = text.Bound.Y1;
            Y2 = text.Bound.Y2;
            this.Add(text);
        }
        #endregion

        /// <summary>
        /// Picks the unused texts whose left point lies between the first and last X boundary and
        /// sits from -1 up to 2.5 times the tallest text above point. It then makes one group per
        /// pair of neighbouring boundaries and puts a text in a group only when it lies fully
        /// between those two boundaries, flagging it used. A text that straddles a boundary goes
        /// into no group. For Xs {0, 50, 100} the result has two groups, one for 0..50 and one for
        /// 50..100.
        /// </summary>
        internal BaseTxtArray[] GetTitle(Grand.Point2d point, List<double> Xs)
        {
            var a = new BaseTxtArray();
            var x0 = Xs[0];
            var xEnd = Xs.Last();

            var maxHeigth = this.Max(F => F.Height) * 2.5;

            for (int i = 0; i < this.Count; i++)
            {
                var text = this[i];
                if (text.IsUsed) continue;
                if (text.MinPoint.X < x0) continue;
                if (text.MinPoint.X > xEnd) continue;
                var v0 = text.MinPoint - point;
                // The dot product with the Y axis gives the text's vertical offset above point.
                var y = v0 * Grand.Vector2d.YAxis;
                if (y < -1) continue;
                if (y > maxHeigth) continue;
                a.Add(text);
            }

            var txtXs = new List<BaseTxtArray>();
            for (int i = 1; i < Xs.Count; i++)
            {
                var x1 = Xs[i - 1];
                var x2 = Xs[i];
                var t = new BaseTxtArray();
                for (int j = 0; j < a.Count; j++)
                {
                    var txt = a[j];
                    if (txt.IsUsed) continue;
                    if (x1 > txt.Bound.X1) continue;
                    if (x2 < txt.Bound.X2) continue;
                    t.Add(txt);
                    txt.IsUsed = true;
                }
                txtXs.Add(t);
            }

            return txtXs.ToArray();
        }

        /// <summary>
        /// Adds the text when its vertical span overlaps the open range Y1..Y2, and widens the
        /// range to cover it. Touching does not count: with Y1 10 and Y2 20, a text from 18 to 25
        /// joins and Y2 becomes 25, but a text from 20 to 30 does not join.
        /// </summary>
        internal bool In(BaseTxt text)
        {
            if (text.Bound.Y1 < Y2 && text.Bound.Y2 > Y1)
            {
                this.Add(text);
                if (Y1 > text.Bound.Y1) Y1 = text.Bound.Y1;
                if (Y2 < text.Bound.Y2) Y2 = text.Bound.Y2;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Absorbs a whole group whose range overlaps this one. The other group is then emptied and
        /// its range set to double.MaxValue, so it no longer overlaps any finite range.
        /// </summary>
        internal bool In(BaseTxtArray TxtArr)
        {
            if (TxtArr.Y1 < Y2 && TxtArr.Y2 > Y1)
            {
                this.AddRange(TxtArr);
                if (Y1 > TxtArr.Y1) Y1 = TxtArr.Y1;
                if (Y2 < TxtArr.Y2) Y2 = TxtArr.Y2;
                TxtArr.Clear();
                TxtArr.Y1 = TxtArr.Y2 = double.MaxValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the unused texts that overlap the band Y1..Y2, flags them used and splits them
        /// into columns. In widens the band as texts join, so a text can be taken because it
        /// overlaps an earlier text rather than the original band. maxHeigth is 10 when the cached
        /// box height is above -1 and below 5, and 0 otherwise. Only a band thinner than that is
        /// widened by the tallest character height on each side.
        /// </summary>
        internal BaseTxtArray[] GetRowAndCol(double Y1, double Y2)
        {
            int maxHeigth = box.Height > -1 && box.Height < 5 ? 10 : 0;
            var txts = new BaseTxtArray() { Y2 = Y2, Y1 = Y1 };
            if (Y2 - Y1 < maxHeigth)
            {
                txts.Y2 += MaxHeigth;
                txts.Y1 -= MaxHeigth;
            }
            foreach (var text in this)
            {
                if (text.IsUsed) continue;
                if (txts.In(text)) text.IsUsed = true;
            }
            return txts.GetColums();
        }

        /// <summary>
        /// Puts each text into the first column it overlaps horizontally, or starts a new column
        /// for it, then orders the columns left to right by their left edge. Each text is compared
        /// with the columns, but the columns are never compared with one another.
        /// </summary>
        internal BaseTxtArray[] GetColums()
        {
            var txts = new List<BaseTxtArray>();
            foreach (var text in this)
            {
                var box = text.Bound;

                var isadd = true;
                foreach (var txt in txts)
                {
                    if (txt.Bound.X1 < box.X2 && txt.Bound.X2 > box.X1)
                    {
                        txt.Add(text);
                        // Merges the text's bound into the column's cached box, which Bound
                        // returns.
                        txt.box.Merge(box);
                        isadd = false;
                        break;
                    }
                }
                if (isadd) txts.Add(new BaseTxtArray() { text });
            }
            txts.Sort((a, b) => { var c = a.Bound; return c.X1.CompareTo(b.Bound.X1); });
            return txts.ToArray();
        }

        /// <summary>
        /// Merges each text's horizontal extent into XS, a list of [left, right] intervals, by
        /// widening the first interval it overlaps or by appending a new one. For XS [[0, 10]], a
        /// text from 8 to 15 widens the interval to [0, 15], and a text from 20 to 25 then adds
        /// [20, 25].
        /// </summary>
        internal void SortAsc(List<double[]> XS)
        {
            for (int i = 0; i < this.Count; i++)
            {
                var X1 = this[i].Bound.X1;
                var Y2 = this[i].Bound.X2;
                int j = 0;
                for (; j < XS.Count; j++)
                {
                    if (XS[j][0] < Y2 && XS[j][1] > X1)
                    {
                        if (XS[j][0] > X1) XS[j][0] = X1;
                        if (XS[j][1] < Y2) XS[j][1] = Y2;
                        // -2 marks that an interval absorbed the text, so the check after the loop
                        // skips the append.
                        j = -2;
                        break;
                    }
                }
                if (j > -1) XS.Add(new double[] { X1, Y2 });
            }
        }

        /// <summary>
        /// Returns the first of the given groups whose horizontal span overlaps this group's bound,
        /// or null when none does.
        /// </summary>
        internal BaseTxtArray GetColumTxt(BaseTxtArray[] Txt)
        {
            var box = Bound;
            foreach (var q in Txt)
            {
                if (q.Bound.X1 < box.X2 && q.Bound.X2 > box.X1)
                {
                    return q;
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps each entity as a BaseTxt, skipping repeats of the same entity and texts whose
        /// string is null or empty. Every entity must be an IText, or the cast throws
        /// InvalidCastException.
        /// </summary>
        internal static BaseTxtArray Discern(IList<Snow.Entity> ents)
        {
            var txtArray = new BaseTxtArray();
            var txts1 = new List<Snow.Entity>();

            foreach (var ent in ents)
            {

                if (txts1.Contains(ent)) continue;
                var textEnt = new BaseTxt((Snow.IText)ent);
                if (string.IsNullOrEmpty(textEnt.Txt)) { continue; }
                txtArray.Add(textEnt);
                txts1.Add(ent);
            }
            return txtArray;
        }
        /// <summary>
        /// Each text joins the first row whose vertical range overlaps it, or else starts a row of
        /// its own. Rows are not merged with each other here, and unlike Discern, this method keeps
        /// empty texts.
        /// </summary>
        internal static List<BaseTxtArray> DiscernRows(IList<Snow.Entity> ents)
        {
            var txtArray = new List<BaseTxtArray>();
            Action<BaseTxt> add = (t) => 
            {
                foreach (var txt in txtArray)
                {
                    if (txt.In(t)) return;
                }
                txtArray.Add(new BaseTxtArray(t));
            };

            foreach (var ent in ents)
            {
                add.Invoke(new BaseTxt((Snow.IText)ent));
            }

            txtArray.RemoveAll(F => F.Count == 0);
            return txtArray;
        }

        /// <summary>
        /// Merges into group i every later group that overlaps it. After a merge, j is reset so the
        /// scan restarts at i + 1, because the widened range may now overlap groups it had already
        /// passed. Groups emptied by a merge are skipped.
        /// </summary>
        static void heBing(List<BaseTxtArray> txtArray)
        {
            for (int i = 0; i < txtArray.Count; i++)
            {
                var txtI = txtArray[i];
                for (int j = i + 1; j < txtArray.Count; j++)
                {
                    if (txtArray[j].Count == 0) continue;
                    if (txtI.Equals(txtArray[j])) continue;
                    if (txtI.In(txtArray[j])) j = i;
                }
            }
        }

        public override string ToString()
        {
            string str = "";
            // Sorts the list in place by top edge, descending, so the text reads from the highest
            // line down.
            if (this.Count > 1) this.Sort((a, b) => { return b.Bound.Y2.CompareTo(a.Bound.Y2); });
            this.ForEach(F => str += F.Txt.Replace(" ", ""));
            return str;
        }
    }
}
