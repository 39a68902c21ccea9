/*
 * Polyline holds an ordered list of PolyPoint vertices, its end points SP/EP, its first and last
 * segments SL/EL, a Bound and text entries in TxtData keyed by segment index. It grows through the
 * Merge overloads, which keep joining BaseLines or other Polylines whose end point lies within 5
 * units of SP or EP, marking each absorbed piece unused. The Discern methods build a BaseLine for
 * each segment and attach the texts it returns through AddExtraData, so an entry with P refers to
 * the segment from Points[P] to Points[P+1]. MergeGuJin later removes vertices and shifts those P
 * values so they stay aligned with the segments.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bridge
{
    class Polyline
    {
        /// <summary>
        /// Each point's C belongs to the segment that starts at it; the code treats segments whose
        /// start has C != 0 differently from straight ones with C == 0.
        /// </summary>
        internal List<PolyPoint> Points;

        internal Point2d SP;
        internal Point2d EP;

        /// <summary>
        /// End segments used by the BaseLine merge: SL is the segment at SP and EL the one at EP;
        /// both start as the single SP–EP segment.
        /// </summary>
        internal BaseLine SL;
        internal BaseLine EL;

        /// <summary>
        /// Starts as SL.Bound and is grown by each merge.
        /// </summary>
        internal Bound2d Bound;

        internal int MaxHeigth
        {
            get
            {
                // With no text entries the height is 0; otherwise it is the largest MaxHeigth over
                // all entries.
                if (TxtData == null || TxtData.Count == 0) return 0;
                return TxtData.Max(F => F.Txt.MaxHeigth);
            }
        }

        internal bool IsUnUsed
        {
            get { return Points == null || Points.Count == 0; }
            // The setter ignores the value it is given: assigning true or false both clear Points,
            // which makes the getter report true.
            set { Points = null; }
        }

        internal bool IsChongHe
        {
            get
            {
                // Needs at least 3 points, and the first and last must lie within 10 units of each
                // other.
                if (Points == null || Points.Count < 3) return false;
                return UntilClass.PtSame(Points[0].Point(), Points.Last().To2d(), 10);
            }
        }

        internal AcPolyline2D AcPolyline
        {
            get
            {
                // A new AcPolyline2D is built from the current Points on every read.
                return new AcPolyline2D(Points, 1, false);
            }
        }

        internal List<ExtraData> TxtData;

        internal bool IsGuJin = false;

        internal Polyline(Point2d sp, Point2d ep, double c)
        {
            IsGuJin = false;
            SP = sp;
            EP = ep;
            // c becomes the C of the first point, i.e. of the only segment.
            baseInit(c);
        }

        internal Polyline( BaseLine L)
        {
            IsGuJin = false;
            SP = L.SP;
            EP = L.EP;
            baseInit();
        }

        void baseInit(double c = 0)
        {
            Points = new List<PolyPoint>();
            Points.Add(new PolyPoint(SP, c));
            Points.Add(new PolyPoint(EP));
            SL = new BaseLine(SP, EP);
            EL = new BaseLine(SP, EP);
            Bound = SL.Bound;
        }


        /// <summary>
        /// Returns false when Points is null and true for an empty list; otherwise every vertex
        /// must lie inside box.
        /// </summary>
        internal bool Box(Bound2d box)
        {
            if (Points == null)
                return false;
            for (int i = 0; i < Points.Count; i++)
            {
                if (!box.Contain(Points[i].Point()))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Only segments with C == 0 are searched; segments where |N·XAxis| &gt; 0.997 go into L2
        /// and are searched before the rest in L1.
        /// </summary>
        internal void DiscernTxt(List<BaseTxt> txts, List<BaseLine> fjLine)
        {
            if (txts == null || txts.Count == 0) return;

            List<Tuple<BaseLine, int>> L1 = new List<Tuple<BaseLine, int>>();
            List<Tuple<BaseLine, int>> L2 = new List<Tuple<BaseLine, int>>();

            Action<List<Tuple<BaseLine, int>>> mTry = a =>
            {
                foreach (var item in a)
                {
                    AddExtraData(item.Item2, item.Item1.DiscernTxt(txts, fjLine));
                }
            };

            for (int i = 0; i < Points.Count - 1; i++)
            {
                // Segments with C != 0 get no text here.
                if (Points[i].C != 0) continue;
                var t = new Tuple<BaseLine, int>(new BaseLine(Points[i].Point(), Points[i + 1].Point()), i);
                if (Math.Abs(t.Item1.N * Vector2d.XAxis) > 0.997)
                    L2.Add(t);
                else
                    L1.Add(t);
            }

            mTry(L2);
            mTry(L1);
        }

        /// <summary>
        /// Each pass tries the start end, then the end end. The loop stops when no line contains SL
        /// or EL, or when both merge calls return true, meaning nothing was joined at either end.
        /// </summary>
        internal void Merge(IList<BaseLine> Lines)
        {
            while (true)
            {
                var Pls = Lines.Where(F => F.Contains(SL, false)).ToList();
                bool B = Pls.Count > 0;
                var C = merge(Pls, true);
                Pls = Lines.Where(F => F.Contains(EL, false)).ToList();
                if (Pls.Count == 0 && !B)
                {
                    break;
                }
                if (C && merge(Pls, false)) break;
            }
        }

        internal void MergeGuJin()
        {
            if (Points.Count == 2) return;

            // mDelArc and mDelArc1 both do nothing when there are no text entries or when their
            // count equals the number of segments.
            mDelArc();
            mDelArc1();

            if (Points.Count < 4) return;

            int i = 0;

            Vector2d A = new Vector2d();
            Vector2d B = new Vector2d();

            // Returns at the first interior vertex whose two edge directions are nearly
            // perpendicular (|A·B| < 0.01).
            for (i = 1; i < Points.Count - 1; i++)
            {
                A = (Points[i - 1].To2d() - Points[i].To2d()).Normal();
                B = (Points[i + 1].To2d() - Points[i].To2d()).Normal();
                if (Math.Abs(A * B) < 0.01) return;
            }
        }

        /// <summary>
        /// Removes the start point of each segment with C != 0 unless exactly one text entry sits
        /// on it. For an interior point with two points after it, Points[t+1] is first moved to
        /// where the line PrePt–CurrentPt meets the line NextPt–AfterPt. D1 and D2 are signed
        /// distances from that first line, so Ratio gives the zero crossing. Example: Pre (0,0),
        /// Cur (10,0), Next (12,2), After (12,10) give D1 = ±2, D2 = ±10, Ratio = -0.25, Pt1 =
        /// (12,0).
        /// </summary>
        private void mDelArc()
        {
            if (TxtData == null || TxtData.Count == 0) return;
            if (Points.Count - 1 == TxtData.Count) return;
            for (int t = 0; t < Points.Count-1; t++)
            {
                if (Points[t].C == 0) continue;
                var Pt = Points[t];
                if(TxtData.Count(F=>F.P==t) ==1)continue;
                if (t != 0 && t < Points.Count - 2)
                {
                    var PrePt = Points[t-1].Point();
                    var NextPt = Points[t+1].Point();
                    var AfterPt = Points[t+2].Point();
                    var CurrentPt = Pt.Point();
                    var V1 = (PrePt - CurrentPt).Normal();
                    var V2 = V1.Rotate90();
                    var D1 = V2 * (NextPt - CurrentPt);
                    var D2 = V2 * (AfterPt - CurrentPt);
                    var Ratio = D1 / (D1 - D2);
                    var Pt1 = NextPt + (AfterPt - NextPt) * Ratio;
                    Points[t + 1] = new PolyPoint(Pt1);
                }
                // Indexes at or above t move down by one to follow the removal, and t-- makes the
                // loop look again at the point that has shifted into slot t.
                Points.RemoveAt(t);
                foreach (var item in TxtData)
                {
                    if (item.P < t) continue;
                    item.P--;
                }
                t--;
            }
        }

        /// <summary>
        /// Starting from a segment t with no text, K walks forward while each segment it passes is
        /// at most 10 units long and carries no text. It stops before a long segment or at an index
        /// that has text. When at least 3 such short steps are found and points exist before t and
        /// after K, the run is replaced by one vertex.
        /// </summary>
        private void mDelArc1()
        {
            if (TxtData == null || TxtData.Count == 0) return;
            if (Points.Count - 1 == TxtData.Count) return;
            for (int t = 0; t < Points.Count-1; t++)
            {
                var CurrentPt = Points[t];
                if(TxtData.Count(F=>F.P==t)>0)continue;
                int K = t;
                while (K < Points.Count-1)
                {
                    K++;
                    if (TxtData.Count(F => F.P == K) > 0)
                    {
                        break;
                    }
                    // A segment longer than 10 ends the run, and K steps back so that this segment
                    // stays.
                    if (K > 0 && K <= Points.Count -1 && (Points[K].To2d() - Points[K - 1].To2d()).Length() > 10)
                    {
                        K--;
                        break;
                    }
                }
                int num = K - t;

                if (num < 3) continue;

                if (t > 0 && K < Points.Count - 1)
                {
                    var PrePt = Points[t-1].Point();
                    var CurPt = CurrentPt.Point();
                    var NextPt = Points[K].Point();
                    var AfterPt = Points[K+1].Point();
                    var V1 = (PrePt - CurPt).Normal();
                    var V2 = V1.Rotate90();
                    var D1 = V2 * (NextPt - CurPt);
                    var D2 = V2 * (AfterPt - CurPt);
                    var Ratio = D1 / (D1 - D2);
                    var Pt1 = NextPt + (AfterPt - NextPt) * Ratio;
                    // Points[t] becomes the meeting point of the line PrePt–CurPt with the line
                    // Points[K]–Points[K+1], worked out in the same way as in mDelArc. Points
                    // t+1..K are then removed from the highest index down.
                    Points[t ] = new PolyPoint(Pt1);
                    while (K - t > 0)
                    {
                        Points.RemoveAt(K--);
                    }
                    foreach (var item in TxtData)
                    {
                        // num points were removed after t, so later text indexes shift by num.
                        if (item.P >t) item.P -= num;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when nothing was joined. Candidates are unused lines with an end within 5
        /// units of SP or EP, and the longest one wins. Its far end becomes the new SP or EP and a
        /// new point is inserted there.
        /// </summary>
        bool merge(List<BaseLine> Lines, bool isStart)
        {
            if (Lines.Count == 0) return true;
            var Pt = isStart ? SP : EP;
            var L = new List<Tuple<BaseLine, double, bool>>();
            foreach (var L1 in Lines)
            {
                if (L1.IsUnUsed) continue;
                if (UntilClass.PtSame(L1.SP, Pt, 5))
                    L.Add(new Tuple<BaseLine, double, bool>(L1, L1.Len, true));
                else if (UntilClass.PtSame(L1.EP, Pt, 5))
                {
                    L.Add(new Tuple<BaseLine, double, bool>(L1, L1.Len, false));
                }
            }
            if (L.Count == 0) return true;

            if (L.Count > 1)
            {
                L.Sort((a, b) => b.Item2.CompareTo(a.Item2));
            }
            Pt = L[0].Item1.EP;
            if (!L[0].Item3) Pt = L[0].Item1.SP;
            if (isStart)
            {
                var P = SL.BingPoint(L[0].Item1);
                // PolyPoint is a value type (it is used as PolyPoint?), so the copy is edited and
                // written back; without the write-back the move would be lost.
                var PP = Points[0];
                PP.X = P.X;
                PP.Y = P.Y;
                Points[0] = PP;
                SL = L[0].Item1.Copy();
                SP = Pt;
                Points.Insert(0, new PolyPoint(SP));
            }
            else
            {
                var P = EL.BingPoint(L[0].Item1);
                var PP = Points[Points.Count - 1];
                PP.X = P.X;
                PP.Y = P.Y;
                Points[Points.Count - 1] = PP;
                EL = L[0].Item1.Copy();
                EP = Pt;
                Points.Add(new PolyPoint(EP));
            }
            Bound.Add(Pt);
            // Marking the line unused keeps later passes of Merge from picking it again.
            L[0].Item1.IsUnUsed = true;
            return false;
        }

        /// <summary>
        /// Same loop as the BaseLine overload: the start end uses polylines whose bound this one
        /// contains, and the end end uses polylines whose bound contains this one.
        /// </summary>
        internal void Merge(IList<Polyline> PolyLines)
        {
            while (true)
            {
                var Pls = PolyLines.Where(F => Contains(F)).ToList();
                bool B = Pls.Count > 0;
                var C = merge(Pls, true);
                Pls = PolyLines.Where(F => F.Contains(this)).ToList();
                if (Pls.Count == 0 && !B)
                {
                    break;
                }
                if (C && merge(Pls, false)) break;
            }
        }

        /// <summary>
        /// The candidate with the most points wins. It is reversed when needed so that it runs into
        /// SP or out of EP. Then one of the two coincident junction points is dropped, keeping the
        /// one whose C is nonzero, and the lists are joined.
        /// </summary>
        bool merge(IList<Polyline> Lines, bool isStart)
        {
            if (Lines.Count == 0) return true;
            var Pt = isStart ? SP : EP;
            var L = new List<Tuple<Polyline, bool>>();
            foreach (var L1 in Lines)
            {
                if (L1.IsUnUsed) continue;
                if (UntilClass.PtSame(L1.SP, Pt, 5))
                    L.Add(new Tuple<Polyline, bool>(L1, true));
                else if (UntilClass.PtSame(L1.EP, Pt, 5))
                {
                    L.Add(new Tuple<Polyline, bool>(L1, false));
                }
            }
            if (L.Count == 0) return true;

            if (L.Count > 1)
            {
                L.Sort((a, b) => b.Item1.Points.Count.CompareTo(a.Item1.Points.Count));
            }
            Pt = L[0].Item1.EP;
            if (!L[0].Item2) Pt = L[0].Item1.SP;
            if (isStart)
            {
                SP= Pt;
                var L1 = L[0].Item1;
                if (L[0].Item2)
                    L1.reversalPoints();
                if (Points[0].C == 0)
                    Points.RemoveAt(0);
                else
                    L1.Points.RemoveAt(L1.Points.Count - 1);
                // This appends to the other polyline's own list, which is cleared once it is
                // marked unused.
                L1.Points.AddRange(Points);
                Points = L1.Points.ToList();
            }
            else
            {
                EP = Pt;
                if (!L[0].Item2)
                    L[0].Item1.reversalPoints();
                if (Points.Last().C != 0)
                    L[0].Item1.Points.RemoveAt(0);
                else
                    Points.RemoveAt(Points.Count - 1);
                Points.AddRange(L[0].Item1.Points.ToList());
            }
            // SL and EL are not updated here; only the points, end points and Bound change.
            Bound.Merge(L[0].Item1.Bound);
            L[0].Item1.IsUnUsed = true;
            return false;
        }

        /// <summary>
        /// Reverses the order of the points and moves each nonzero C from a segment's old start
        /// point to its new start point with the sign flipped. Example: P0(C=0.5), P1(0), P2
        /// becomes P2(0), P1(-0.5), P0(0).
        /// </summary>
        private void reversalPoints()
        {
            List<PolyPoint> L = new List<PolyPoint>();

            for (int i = Points.Count - 1; i > -1; i--)
            {
                var PosPt = Points[i];
                PolyPoint? PrePt = null;
                if (i > 0)
                    PrePt = Points[i - 1];
                var tempc = PosPt.C;
                if (PrePt != null && PrePt.Value.C != 0)
                {
                    PosPt.C = -PrePt.Value.C;
                    var PP = PrePt.Value;
                    PP.C = tempc;
                    Points[i - 1] = PP;
                }
                L.Add(PosPt);
            }
            Points = L.ToList();
        }

        internal bool Contains(Polyline Line)
        {
            if (Line.IsUnUsed) return false;
            // A polyline never contains itself, and unused ones are never matched.
            if (Equals(Line)) return false;
            return UntilClass.TContains(Bound, Line.Bound, 5);
        }

        internal void DiscernTxt(List<BaseTxt> txts)
        {
            for (int i = 0; i < Points.Count -1; i++)
            {
                var L = new BaseLine(Points[i].Point(), Points[i + 1].Point());
                AddExtraData(i, L.DiscernTxt(txts, false));
            }
        }

        internal void DiscernSingleTxt(List<BaseTxt> txts)
        {
            for (int i = 0; i < Points.Count - 1; i++)
            {
                var L = new BaseLine(Points[i].Point(), Points[i + 1].Point());
                AddExtraData(i, L.DiscernTxtSingle(txts, false));
            }
        }

        /// <summary>
        /// DiscernYinXianTxt returns up to two candidates for each segment. For each of the two
        /// slots, the candidate with the smallest |Item3| over all segments is kept. It is marked
        /// used, tagged with this polyline and attached at the segment index in its Item2.
        /// </summary>
        internal void DiscernYiXianTxt(List<BaseTxt> txts)
        {
            List<Tuple<BaseTxt, int, double>>[] Datas = new List<Tuple<BaseTxt, int, double>>[2];
            for (int i = 0; i < Points.Count - 1; i++)
            {
                var L = new BaseLine(Points[i].Point(), Points[i + 1].Point());
                var TV = L.DiscernYinXianTxt(txts);
                if (TV == null) continue;
                if (TV[0] != null)
                {
                    if (Datas[0] != null)
                        Datas[0].Add(TV[0]);
                    else
                    {
                        Datas[0] = new List<Tuple<BaseTxt, int, double>> { TV[0] };
                    }
                }
                if (TV[1] != null)
                {
                    if (Datas[1] != null)
                        Datas[1].Add(TV[1]);
                    else
                    {
                        Datas[1] = new List<Tuple<BaseTxt, int, double>> { TV[1] };
                    }
                }
            }
            foreach (var item in Datas)
            {
                if (item == null || item.Count == 0)
                {
                    continue;
                }
                if (item.Count > 1)
                {
                    item.Sort((a, b) => Math.Abs(a.Item3).CompareTo(Math.Abs(b.Item3)));
                    while (item.Count > 1) item.RemoveAt(item.Count - 1);
                }
                item[0].Item1.IsUsed = true;
                item[0].Item1.Tag = this;
                AddExtraData(item[0].Item2, item[0].Item1);
            }
        }

        /// <summary>
        /// Returns the first polyline whose SL or EL a segment intersects within 10 units, scanning
        /// segments in order. That polyline's text entries are added to this one with the same
        /// objects and unchanged P values.
        /// </summary>
        internal Polyline DiscernYiXian(List<Polyline> Lines)
        {
            for (int i = 0; i < Points.Count - 1; i++)
            {
                var L = new BaseLine(Points[i].Point(), Points[i + 1].Point());
                Polyline P = null;
                foreach (var item in Lines)
                {
                    if (L.IsIntersect(item.SL, 10) || L.IsIntersect(item.EL, 10))
                    {
                        P = item;
                        break;
                    }
                }
                if (P != null)
                {
                    if (P.TxtData != null)
                    {
                        if (TxtData == null) TxtData = new List<ExtraData>();
                        TxtData.AddRange(P.TxtData);
                    }
                    return P;
                }
            }
            return null;
        }

        internal void AddExtraData(int p, List<BaseTxt> txt)
        {
            // Null or empty lists and negative indexes are ignored; texts for an index that
            // already has an entry are appended to that entry, so there is at most one entry per
            // index.
            if (!(txt != null && txt.Count != 0) || p < 0) return;
            if (TxtData == null) TxtData = new List<ExtraData>();
            if(TxtData.Count(F=>F.P==p) ==0)
            {
                TxtData.Add(new ExtraData(p,txt));
            }
            else
            {
                foreach (var item in TxtData)
                {
                    if (item.P == p)
                    {
                        item.Txt.AddRange(txt);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the list overload, this one does not reject negative indexes.
        /// </summary>
        internal void AddExtraData(int p, BaseTxt txt)
        {
            if (txt == null) return;
            if (TxtData == null) TxtData = new List<ExtraData>();
            if (TxtData.Count(F => F.P == p) == 0)
            {
                TxtData.Add(new ExtraData(p, txt));
            }
            else
            {
                foreach (var item in TxtData)
                {
                    if (item.P == p)
                    {
                        item.Txt.Add(txt);
                        return;
                    }
                }
            }
        }

        internal ExtraData GetExtraData(int P)
        {
            if (TxtData == null || TxtData.Count == 0) return null;
            foreach (var item in TxtData)
            {
                if (P == item.P)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Starts from Bound and merges in the bound of every non-empty text entry.
        /// </summary>
        internal Bound2d GetAllBound()
        {
            var B = Bound;
            if (TxtData == null) return B;
            foreach (var item in TxtData)
            {
                if (item.Txt == null || item.Txt.Count == 0) continue;
                B.Merge(item.Txt.Bound);
            }
            return B;
        }



    }
}
