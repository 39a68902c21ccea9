/*
 * Models a two-point segment with a direction vector N and a bounding box, and provides geometric
 * tests that group segments and attach text objects to them. Most tests work with dot products
 * against N, the X or Y axis, or N rotated 90 degrees, using fixed tolerances: 0.997 for nearly
 * parallel and a few drawing units for distances. Several methods change their inputs. FindFJLine
 * and the list-based DiscernTxt remove what they match from the list passed in. Contains,
 * IsCoincide and SetSameLen may reverse a segment, and Merge collapses the absorbed segment so
 * that its IsUnUsed becomes true. N changes only through reversal, and Bound changes only through
 * Merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace Bridge
{
    class BaseLine
    {
        
        /// <summary>
        /// Start point. Assigning it directly does not update N or Bound.
        /// </summary>
        internal Point2d SP;

        internal Point2d EP;

        /// <summary>
        /// Midpoint of SP and EP, recomputed on every read.
        /// </summary>
        internal Point2d MP { get { return SP.Mid(EP); } }

        /// <summary>
        /// Box around both endpoints. It is widened only by Merge, so after SetSameLen or a Merge
        /// that returns early it can disagree with SP and EP.
        /// </summary>
        internal Bound2d Bound;

        /// <summary>
        /// Direction taken from EP - SP at construction. Every projection in this class measures
        /// along it, so it must point from SP towards EP; reversal keeps that true.
        /// </summary>
        internal Vector2d N;

        /// <summary>
        /// Projection of EP - SP onto N, used as the segment's length; Merge and SetSameLen rely on
        /// it growing from SP towards EP.
        /// </summary>
        internal double Len { get{ return N * (EP - SP); } }

        /// <summary>
        /// A segment counts as unused once its ends coincide within the tolerance passed to
        /// UntilClass.PtSame. The setter ignores the value: any assignment, even false, moves EP
        /// onto SP.
        /// </summary>
        internal bool IsUnUsed 
        { 
            get{ return UntilClass.PtSame(SP, EP, 2);}
            set{ this.EP = this.SP;}
        }

        private BaseLine()
        {

        }

        /// <summary>
        /// Derives N and Bound from the two points, so sp and ep must differ for N to have a
        /// direction.
        /// </summary>
        internal BaseLine( Point2d sp, Point2d ep)
        {
            this.SP = sp;
            this.EP = ep;
            this.N = (ep - sp).Normal();
            this.Bound = new Bound2d(sp, ep);
        }

        /// <summary>
        /// 判断是否这个线段和X轴平行,且x轴坐标范围内相符
        /// 要求 x1 >= x2
        /// </summary>
        internal bool IsMergeX(Point2d point)
        {
            // This segment must be within about 4.4 degrees of horizontal (cosine 0.997). The
            // point may lie no more than 10 units below SP, and there is no limit above.
            if (Math.Abs(Vector2d.XAxis * N) < 0.997)
                return false;
            Vector2d vKey = SP - point;
            if (Vector2d.YAxis * vKey > 10)//点与线的y轴距离约束
                return false;
            // Overt.ThreeState classifies the X offsets of SP and EP from the point. A match needs
            // two different non-zero results, i.e. the ends must fall on different sides of the
            // point.
            int i1 = Overt.ThreeState(vKey * Vector2d.XAxis, 3);
            int i2 = Overt.ThreeState((EP - point) * Vector2d.XAxis, 3);
            if (i1 == i2 || i1 == 0 || i2 == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Checks that this nearly vertical segment crosses sLine's X range, with 1 unit of slack,
        /// and spans from at or below sLine.SP.Y to at or above eLine.SP.Y.
        /// </summary>
        internal bool IsMergeY(BaseLine sLine,BaseLine eLine)
        {
            Point2d SPP = sLine.SP;
            Point2d EPP = sLine.EP;
            if (Math.Abs(Vector2d.YAxis * N) < 0.997)
                return false;
            // Orders only the local copies by X; sLine itself is left unchanged.
            if (SPP.X > EPP.X)
            {
                Point2d ff = SPP;
                SPP = EPP;
                EPP = ff;
            }
            if (this.SP.X < SPP.X - 1)
                return false;
            if (this.SP.X > EPP.X + 1)
                return false;
            if (Math.Min(this.SP.Y, this.EP.Y) > sLine.SP.Y)
                return false;
            if (Math.Max(this.SP.Y, this.EP.Y) < eLine.SP.Y)
                return false;
            return true;
        }

        /// <summary>
        /// Makes sLine a copy of this segment's extent along N: it is first reversed if it points
        /// the other way, then its SP is shifted along N to the projection of this.SP, and EP is
        /// set Len further on. Its perpendicular offset is kept, but its N and Bound are not
        /// recomputed.
        /// </summary>
        internal void SetSameLen(BaseLine sLine)
        { 
            if(this.N * sLine.N < 0)
                sLine.reversal();

            sLine.SP += (this.SP - sLine.SP) *this.N * this.N;
            sLine.EP = sLine.SP + this.N * this.Len; 
        }

        /// <summary>
        /// For a nearly horizontal segment, moves out of lines every nearly vertical line whose
        /// SP.X lies more than 1 unit inside this segment's X range and whose Y range contains
        /// this.SP.Y by the same margin. Returns an empty list on null, empty or non-horizontal
        /// input.
        /// </summary>
        internal List<BaseLine> FindFJLine(List<BaseLine> lines)
        {
            List<BaseLine> result = new List<BaseLine>();
            if (lines == null || lines.Count == 0||
                Math.Abs(Vector2d.XAxis * N) < 0.997) return result;
             double maxX = Math.Max(this.SP.X, this.EP.X);
             double minX = Math.Min(this.EP.X, this.SP.X);
             for (int i = 0; i < lines.Count; i++)
             {
                 BaseLine l = lines[i];
                 if(Math.Abs(Vector2d.YAxis * l.N) < 0.997) continue;
                 if (l.SP.X > maxX - 1) continue;
                 if (l.SP.X < minX + 1) continue;
                 double maxY = Math.Max(l.SP.Y, l.EP.Y);
                 double minY = Math.Min(l.EP.Y, l.SP.Y);
                 //两端也应在范围内
                 if (this.SP.Y > maxY - 1) continue;
                 if (this.SP.Y < minY + 1) continue;

                 result.Add(l);
                 // Stepping i back after RemoveAt keeps the next element from being skipped.
                 lines.RemoveAt(i--);
             }
             return result;
        }

        internal List<BaseTxt> DiscernTxt(List<BaseTxt> Txts, List<BaseLine> lines)
        {
            List<BaseTxt> Fis = new List<BaseTxt>();
            if (Txts == null || Txts.Count == 0)
                return Fis;

            // Selects the overlap fraction below: 0.75/0.7 of the text size for axis-aligned
            // lines, 0.18 otherwise.
            bool is1 = Math.Abs(N * Vector2d.XAxis) > 0.997 || Math.Abs(Vector2d.YAxis * N) > 0.9997;
            for (int i = 0; i < Txts.Count; i++)
            {
                BaseTxt t = Txts[i];
                if (!UntilClass.TContains(this.Bound, t.Bound, t.Height))
                    continue;
                // The four values start as this line's box and are clipped to the intersection
                // with the text's box.
                double MaxX = this.Bound.X2;
                double MinX = this.Bound.X1;
                double MaxY = this.Bound.Y2;
                double MinY = this.Bound.Y1;
                if (t.Bound.X2 < MaxX)
                    MaxX = t.Bound.X2;
                if (t.Bound.X1 > MinX)
                    MinX = t.Bound.X1;
                if (t.Bound.Y2 < MaxY)
                    MaxY = t.Bound.Y2;
                if (t.Bound.Y1 > MinY)
                    MinY = t.Bound.Y1;
                // Ss is set to 3 when the text lies fully inside the line's range on an axis,
                // which skips the Y test; otherwise each axis with enough overlap adds 1. For
                // example, text 10 wide on a horizontal line overlapping by 8 exceeds 7.5, so Ss
                // becomes 1 and the text is taken.
                int Ss = 0;
                if (MinX < MaxX)
                {
                    //确定另一个在范围内
                    if (t.Bound.X1 >= this.Bound.X1 && t.Bound.X2 <= this.Bound.X2)
                        Ss = 3;
                    //超出边界0.75一个汉字
                    else if (this.Bound.Width > 0 && MaxX - MinX > t.Bound.Width * (is1 ? 0.75 : 0.18))
                        Ss++;
                }
                if (Ss != 3 && MinY < MaxY)
                {
                    if (t.Bound.Y1 >= this.Bound.Y1 && t.Bound.Y2 <= this.Bound.Y2)
                        Ss = 3;
                    //超出边界0.7一个汉字
                    else if (this.Bound.Height > 0 && MaxY - MinY > t.Bound.Height * (is1 ? 0.7 : 0.18))
                        Ss++;
                }
                if (Ss == 0)
                    continue;
                // Matched text is moved from Txts into the result, so a later call does not see it
                // again.
                Txts.RemoveAt(i--);
                Fis.Add(t);
            }
            return Fis;
        }

        /// <summary>
        /// True when L lies within this box (tolerance 5) and, if IsParall, is parallel within
        /// 0.9997 and at most 2 units off this segment's line. A match pointing the other way
        /// reverses this segment, not L.
        /// </summary>
        internal bool Contains(BaseLine L, bool IsParall = true)
        {
            if (this.IsUnUsed)
                return false;
            if (!UntilClass.TContains(Bound, L.Bound, 5))
                return false;
            // BaseLine does not override Equals, so this rejects only the same instance.
            if (this.Equals(L))
                return false;
            if(!IsParall)
                return true;
            double dh = this.N * L.N;
            if (Math.Abs(dh) < 0.9997)
                return false;
            if (Math.Abs(L.N.Rotate90() * (this.SP - L.SP)) > 2)
                return false;
            if (dh < 0)
                reversal();
            return true;
        }

        private void reversal()
        {
            this.N = this.N.R();
            Point2d sp = this.SP;
            this.SP = this.EP;
            this.EP = sp;
        }

        /// <summary>
        /// Merges each line in turn; each absorbed line is collapsed via IsUnUsed.
        /// </summary>
        internal void Merge(IList<BaseLine> Lines)
        {
            foreach (BaseLine l in Lines)
            {
                this.Merge(l);
            }
        }

        /// <summary>
        /// 合并两条同向量线段
        /// 无线处理方法删除其中一跳
        /// </summary>
        internal void Merge(BaseLine Line)
        {
            // ds and de are the positions of Line's ends along N, measured from this.SP; del is
            // this segment's own extent. Line is assumed to run the same way, so ds is its start.
            Vector2d sVector = Line.SP - this.SP;
            Vector2d eVector = Line.EP - this.SP;
            double del = (this.EP - this.SP) * this.N; 
            double ds = this.N * sVector;
            double de = this.N * eVector;
            double min = Math.Max(0, ds);//min < max 求交集
            double max = Math.Min(del, de);

            // Merging is refused only when the gap between the two intervals exceeds 10. Example:
            // this covers 0..100 and Line covers 105..150; the overlap test gives 105 > 110 false,
            // so the result covers 0..150.
            if (min > max +10)
                return;

            // The variables are reused with swapped roles: min becomes the far end of the union
            // and max the near end, which is 0 or less.
            min = Math.Max(del, de);
            max = Math.Min(0, ds);

            Point2d Po = this.SP;
            if(max != 0)
                this.SP = Po + this.N * max;
            if(min != del)
                this.EP = Po + this.N * min;

            this.Bound.Merge(Line.Bound);
            // Collapses the absorbed line so that IsUnUsed reports it from now on.
            Line.IsUnUsed = true;
        }

        /// <summary>
        /// Uses the private constructor so that N and Bound are copied as they are instead of being
        /// recomputed.
        /// </summary>
        internal BaseLine Copy()
        {
            return new BaseLine()
            {
                Bound = this.Bound,
                SP = this.SP,
                EP = this.EP,
                N = this.N
            };
        }

        /// <summary>
        /// Reverses L if needed, then tests whether the projections of the two segments onto N
        /// overlap with positive length; touching ends do not count.
        /// </summary>
        private bool IsCoincide(BaseLine L)
        {
            if(L.N * this.N < 0)
                L.reversal();

            Vector2d sVector = L.SP - this.SP;
            Vector2d eVector = L.EP - this.SP;
            double del = (this.EP - this.SP) * this.N;
            double ds = this.N * sVector;
            double de = this.N * eVector;
            double min = Math.Max(0, ds);//min < max 求交集
            double max = Math.Min(del, de);

            return (min < max);
        }

        /// <summary>
        /// Flags, without removing, every non-empty text near this line that is nearly
        /// perpendicular or parallel and whose extent, from Point to GongNeng, overlaps this
        /// segment along N.
        /// </summary>
        internal List<BaseTxt> DiscernTxt(List<BaseTxt> Txts, bool IsHaveC)
        {
            List<BaseTxt> zt = new List<BaseTxt>();
            foreach (BaseTxt t in Txts)
            {
                if (string.IsNullOrEmpty(t.Txt))
                    continue;
                if (!UntilClass.TContains(this.Bound, t.Bound, t.Height))
                    continue;
                double dh = Math.Abs(this.N * t.N);
                //弯曲正交,平行
                if (dh > 0.003 && dh < 0.997)
                    continue;

                if (dh <= 0.003)
                {
                    if (!this.IsCoincide(new BaseLine(t.Point, t.GongNeng(false))))
                        continue;
                }
                else
                {
                    if (!this.IsCoincide(new BaseLine(t.Point, t.GongNeng(true))))
                        continue;
                }
                zt.Add(t);
                t.IsUsed = true;
            }
            return zt;
        }

        /// <summary>
        /// Filters like DiscernTxt, then keeps the text closest to the line by perpendicular offset
        /// of MinPoint, plus others whose signed offset is within 6 of it. Returns null rather than
        /// an empty list when nothing qualifies.
        /// </summary>
        internal List<BaseTxt> DiscernTxtSingle(List<BaseTxt> Txts, bool IsHaveC)
        {
            List<Tuple<BaseTxt, double>> ds = new List<Tuple<BaseTxt, double>>();
            Vector2d vv = this.N.Rotate90();

            foreach (BaseTxt t in Txts)
            {
                if (string.IsNullOrEmpty(t.Txt))
                    continue;
                if (!UntilClass.TContains(this.Bound, t.Bound, t.Height))
                    continue;
                double dh = Math.Abs(this.N * t.N);
                //弯曲正交,平行
                if (dh > 0.003 && dh < 0.997)
                    continue;

                if (dh <= 0.003)
                {
                    if (!this.IsCoincide(new BaseLine(t.Point, t.GongNeng(false))))
                        continue;
                }
                else
                {
                    if (!this.IsCoincide(new BaseLine(t.Point, t.GongNeng(true))))
                        continue;
                }
                double l = vv * (t.MinPoint - this.SP);
                ds.Add(new Tuple<BaseTxt, double>(t, l));
            }
            if (ds.Count == 0) return null;

            ds.Sort((a, b) => Math.Abs(a.Item2).CompareTo(Math.Abs(b.Item2)));
            List<BaseTxt> zt = new List<BaseTxt> { ds[0].Item1 };
            ds[0].Item1.IsUsed = true;
            for (int i = 1; i < ds.Count; i++)
            {
                // Signed difference: with offsets -3, 4 and 8, the nearest is -3, and 4 and 8
                // differ from it by 7 and 11, so only the first text is kept.
                if (Math.Abs(ds[i].Item2 - ds[0].Item2) < 6)
                {
                    zt.Add(ds[i].Item1);
                    ds[i].Item1.IsUsed = true;
                }
            }
            return zt;
        }

        /// <summary>
        /// Returns two slots, or null if nothing matched. Slot 0 holds the parallel text accepted
        /// by JB_ZJ.Extract nearest to the line; slot 1 holds the text straddling a horizontal line
        /// nearest to SP along N. Either slot may be null.
        /// </summary>
        internal Tuple<BaseTxt, int, double>[] DiscernYinXianTxt(List<BaseTxt> Txts)
        {
            List<Tuple<BaseTxt, int, double>> ds = new List<Tuple<BaseTxt, int, double>>();
            Vector2d vv = this.N.Rotate90();
            Line2d l2d = new Line2d(this.SP, this.N);
            foreach (BaseTxt t in Txts)
            {
                if (string.IsNullOrEmpty(t.Txt))
                    continue;
                //专用,影线范围只在横
                if (!UntilClass.TContains(this.Bound, t.Bound, 200))
                    continue;
                // Different Position results for a text's base point and a point one text height
                // above it mean the text straddles the line.
                int k1 = l2d.Position(t.Point), k2 = l2d.Position(t.Point + t.N.Rotate90() * t.Height);
                if (Math.Abs(Vector2d.XAxis * this.N) > 0.997 && k1 != k2)
                {
                    ds.Add(new Tuple<BaseTxt, int, double>(t, -1, (t.Point - SP) * N));
                    continue;
                }
                //专用,楼层标高平行,且没有其他字母
                if (Math.Abs(this.N * t.N) < 0.997)
                    continue;
                if (!this.IsCoincide(new BaseLine(t.Point, t.GongNeng(true))))
                    continue;
                // Extract receives the text by ref and may rewrite t.Txt.
                if (!JB_ZJ.Extract(ref t.Txt, false).HasValue)
                    continue;

                double l = vv * (t.MinPoint - this.SP);
                ds.Add(new Tuple<BaseTxt, int, double>(t, -2, l));
            }

            if (ds.Count == 0) return null;
            Tuple<BaseTxt, int, double>[] VSS = new Tuple<BaseTxt, int, double>[2];

            for (int t = 0; t < 2; t++)
            {
                // The loop index maps to tags: t = 0 selects -2 entries and t = 1 selects -1
                // entries.
                List<Tuple<BaseTxt, int, double>> dsT = ds.Where(F => F.Item2 == t - 2).ToList();
                if (dsT.Count == 0)
                    continue;

                if (dsT.Count > 1)
                {
                    dsT.Sort((a, b) => Math.Abs(a.Item3).CompareTo(Math.Abs(b.Item3)));
                    while (dsT.Count > 1) dsT.RemoveAt(dsT.Count - 1);
                }
                VSS[t] = dsT[0];
            }
            return VSS;
        }

        /// <summary>
        /// 线头连另一个线头
        /// </summary>
        internal bool IsIntersect(BaseLine Line, int wcJL = 10)
        {
            // Extends Line by wcJL at both ends and takes the signed distances l and M of those
            // ends from this line. d = l/(l-M) interpolates the crossing; for example, l = 5 and M
            // = -15 give d = 0.25.
            double l = N.Rotate90() * (Line.SP - Line.N * wcJL - SP),
                M = N.Rotate90() * (Line.EP + Line.N * wcJL - SP);
            if (l == M) return false;
            double d = l / (l - M);
            Point2d Ps = Line.SP - Line.N * wcJL;
            Point2d Po = Ps + (Line.EP + Line.N * wcJL - Ps) * d;
            double dT = (Po - SP) * this.N;
            // The crossing counts if its position along this.N from SP falls between -wcJL and
            // Len + wcJL.
            return (dT >= wcJL * -1 && dT < this.Len + wcJL);//误差
        }

        /// <summary>
        /// Intersects the infinite lines through the two segments. s and e are the signed distances
        /// of this segment's ends from Line, so s = 4 and e = -6 give the point 40% of the way from
        /// SP to EP.
        /// </summary>
        internal Point2d BingPoint(BaseLine Line)
        {
            Point2d ToSp = Line.EP;
            Point2d ToEp = Line.SP;
            Point2d sp = this.SP;
            Point2d ep = this.EP;

            Vector2d v = (ToSp - ToEp).Normal(),
                v2 = v.Rotate90();
            double
                s = v2 * (sp - ToEp),
                e = v2 * (ep - ToEp),


                d = s / (s - e);
            return sp + (ep - sp) * d;
        }
    }
}
