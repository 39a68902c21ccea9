/*
 * Classifies one drawn symbol into a text label by matching the geometry of its strokes against a
 * fixed catalogue of shapes. ConFeatures is called once per model: each call turns the model's
 * points into one FPoint entry, merges the model's CopyBound into Bound, then calls ConFeatures on
 * every earlier entry with the newest one. Distinguish then takes the points GetJiaoDianPoint(1)
 * returns for the entries, picks a group of matchers by how many there are, and stops at the first
 * matcher that sets Text. WriteValue and ReadValue store only Text and the entries. Many matchers
 * use literal 0, -Bound.Height, or fractions of Bound.Width and Bound.Y1 as coordinates, so those
 * thresholds line up with the bound only when its X1 and Y2 are 0.
 */
using System;
using System.Collections.Generic;
using Grand;
using Snow;
using System.Linq;

namespace Bridge {
    /// <summary>
    /// Each entry is one FPoint built from one model. Entries are kept in the order of the
    /// ConFeatures calls, and Last() in ConFeatures relies on that order.
    /// </summary>
    internal class FPointArray : List<FPoint> {

        /// <summary>
        /// Starts with no entries, Text empty and TxtHeight at int.MinValue. With that TxtHeight
        /// the size test in setFirst can never fire: int.MinValue × 0.15 is about -3.2e8, and no
        /// non-negative width is below it.
        /// </summary>
        internal FPointArray() {
            Bound = Bound2d.Infinity;
            TxtHeight = int.MinValue;
            Text = "";
        }

        /// <summary>
        /// Same start state, but TxtHeight comes from the caller, so setFirst can label very small
        /// shapes "?1". With txtHeight 100, a bound under 15 wide and under 20 high gets that
        /// label.
        /// </summary>
        internal FPointArray(int txtHeight) {
            Bound = Bound2d.Infinity;
            TxtHeight = int.MinValue;
            Text = "";
            TxtHeight = txtHeight;
        }

        /// <summary>
        /// Union of every merged CopyBound. Almost every matcher measures its thresholds from this
        /// box rather than from the individual entries.
        /// </summary>
        internal Bound2d Bound;
        /// <summary>
        /// Running total of points copied from all models. Nothing in this class reads it, and
        /// WriteValue does not write it.
        /// </summary>
        internal int PCount;
        /// <summary>
        /// Only setFirst reads this.
        /// </summary>
        internal int TxtHeight;
        /// <summary>
        /// Result label. Distinguish treats "" as not yet recognised, so Text must be "" before
        /// Distinguish runs; ReadValue overwrites it from the file.
        /// </summary>
        internal string Text;
        #region ConFeatures Distinguish
        /// <summary>
        /// Call this once per model, in drawing order. Each call appends one entry and then runs
        /// ConFeatures on every earlier entry against that newest one, so across all calls each
        /// pair i &lt; j is visited exactly once, with i receiving j. For example, the third call
        /// makes entries 0 and 1 each call ConFeatures(entry 2, true).
        /// </summary>
        internal void ConFeatures(OneLevelModel model) {
            createList(model);
            // A single entry has nothing earlier to pair with.
            if (Count == 1) {
                return;
            }
            FPoint last = this.Last();
            for (int i = 0; i < Count - 1; i++) {
                this[i].ConFeatures(last, true);
            }
        }

        /// <summary>
        /// count is 8 for arcs, 16 for circles and 0 for any other EntType, and it is passed to
        /// GetCopyEntPoint. The first returned point seeds a new FPoint and the rest are added in
        /// order. An empty list therefore throws at cps[0] before the entry is added or the bound
        /// merged.
        /// </summary>
        private void createList(OneLevelModel model) {
            int count = 0;
            if (model.EntEnum == EntType.Arc) {
                count = 8;
            }
            if (model.EntEnum == EntType.Cir) {
                count = 16;
            }
            List<SpacePoint> cps = model.GetCopyEntPoint(count);
            this.PCount += cps.Count;
            FPoint fp = new FPoint(cps[0].X, cps[0].Y);
            for (int i = 1; i < cps.Count; i++) {
                fp.Add(cps[i].X, cps[i].Y);
            }
            // Bound must include every model before Distinguish runs, since every threshold is
            // scaled from it.
            Bound.Merge(model.CopyBound);
            this.Add(fp);
        }

        /// <summary>
        /// Concatenates GetJiaoDianPoint(dianCount) over the entries in list order, so the
        /// slot-filling loops in the matchers see points in entry order. Distinguish passes 1;
        /// setA, setK, setM, setN, setV and setW ask for 2 as a second, separate set.
        /// </summary>
        private List<FPoint> countPoint(int dianCount) {
            List<FPoint> ret = new List<FPoint>();
            foreach (var item in this) {
                ret.AddRange(item.GetJiaoDianPoint(dianCount));
            }
            return ret;
        }

        /// <summary>
        /// Runs the whole-shape size and pairing checks in setFirst first, then branches on how
        /// many points GetJiaoDianPoint(1) gives. Within a branch the matchers run in the written
        /// order, and the first one that returns true has already set Text. An earlier matcher
        /// therefore wins whenever two could match, and moving a line changes results. Matchers
        /// write Text only on the path where they return true.
        /// </summary>
        internal void Distinguish() {
            if (setFirst()) {
                return;
            }
            List<FPoint> dgPoint = countPoint(1);
            // The two-point list is long because many letters, digits and brackets share that
            // count; the other counts have only a few candidates.
            switch (dgPoint.Count) {
            case 1:
                if (setG(dgPoint)) return;
                if (setP(dgPoint)) return;
                if (setQ(dgPoint)) return;
                if (setB()) return;
                break;
            case 2:
                if (setN(dgPoint)) return;
                if (setLeftKuoHao(dgPoint)) return;
                if (setRightKuoHao(dgPoint)) return;
                if (setXG()) return;//填充物黑色边线可能出现2个数据的情况,单条线段之前判断过就不会执行到这一步
                if (setJH()) return;//填充物白色边线可能出现2个数据的情况,单条线段之前判断过就不会执行到这一步

                // yiJiGang runs after the single-stroke and bracket checks and before any digit or
                // letter matcher.
                if (yiJiGang(dgPoint)) return;

                if (set1(dgPoint)) return;
                if (set2(dgPoint)) return;
                if (set3(dgPoint)) return;
                if (set4(dgPoint)) return;
                if (set5(dgPoint)) return;
                if (set7(dgPoint)) return;
                if (setL(dgPoint)) return;
                if (setA(dgPoint)) return;
                if (setW(dgPoint)) return;
                if (setZ(dgPoint)) return;
                if (setV(dgPoint)) return;
                if (setC(dgPoint)) return;
                if (setG(dgPoint)) return;
                if (setJ(dgPoint)) return;
                if (setM(dgPoint)) return;
                if (setR(dgPoint)) return;
                if (setU(dgPoint)) return;
                if (sethuaA(dgPoint)) return;
                if (sete(dgPoint)) return;

                // set6, set9, setg and setS come after every other two-point matcher, and setB is
                // the last two-point resort.
                if (set6(dgPoint)) return;
                if (set9(dgPoint)) return;
                if (setg(dgPoint)) return;
                if (setS(dgPoint)) return;
                if (setB()) return;
                break;
            // Three points try Y, T, E, F and then A; nothing else in the switch sees three
            // points.
            case 3:
                if (setY(dgPoint)) return;
                if (setT(dgPoint)) return;
                if (setE(dgPoint)) return;
                if (setF(dgPoint)) return;
                if (setA(dgPoint)) return;
                break;
            // Four points try the three bar-shape matchers before H, the four-point setJH, X, K, f
            // and sethuaA.
            case 4:
                if (erJiGang(dgPoint)) return;
                if (sanJiGang(dgPoint)) return;
                if (siJiGang(dgPoint)) return;
                if (setH(dgPoint)) return;
                if (setJH(dgPoint)) return;
                if (setX(dgPoint)) return;
                if (setK(dgPoint)) return;
                if (setf(dgPoint)) return;
                if (sethuaA(dgPoint)) return;
                break;
            case 5:
                if (setK(dgPoint)) return;
                break;
            // setXH returns true on every path, so eight points always end here with one of its θ
            // labels.
            case 8:
                if (setXH(dgPoint)) return;
                break;
            // Counts with no case (0, 6, 7 and above 8) only try setB.
            default:
                if (setB()) return;
                break;
            }

            // Reached when no branch matcher succeeded. sethuaA runs again here, this time for
            // every count. set8 and setD walk the entries themselves, so they work whatever the
            // point count.
            if (Text == "") {
                if (sethuaA(dgPoint)) return;
                if (set8()) return;
                // A single closed entry that is not matched by setD becomes "O".
                if (Count == 1 && this[0].IsClose) {
                    if (setD(null)) return;
                    Text = "O";
                    return;
                }
            }
            // "?" marks shapes nothing recognised; it is written only if Text is still empty.
            if (Text == "") Text = "?";
        }

        /// <summary>
        /// Needs P2 at exactly Y2 and P1 at exactly Y1, within 3 of each other in X, with
        /// P2.XiangLin equal to P1. At least one of them must carry a CrossList, and any CrossList
        /// present must hold exactly 2 entries.
        /// </summary>
        private bool yiJiGang(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            //如果有线段长度小于图的宽度的0.2，那就认为其不是一字缸
            double x = Bound.Width * 0.2;
            //图的左边X坐标+x值为图的基准点
            //从交点中找到2个点，分布在图的上方（Y大于 基准点）和下方（X小于 基准点）
            foreach (var item in dgPoint) {
                // A point closer than x to either side rejects. The test compares X with x itself,
                // not with Bound.X1 + x, so with width 100 and X2 100 the allowed band is 20 ≤ X ≤
                // 80.
                if (item.X < x) {
                    return false;
                }
                //基点
                if (item.X > Bound.X2 - x) {
                    return false;
                }
                // Y is compared with ==, so only points lying exactly on the bound's edges
                // qualify.
                if (P2 == null && item.Y == Bound.Y2)
                    P2 = item;
                if (P1 == null && item.Y == Bound.Y1)
                    P1 = item;
            }
            if (P1 == null || P2 == null) {
                return false;
            }
            // 3 is the tolerance this class uses throughout for "same X" or "same Y".
            if (Math.Abs(P1.X - P2.X) > 3) {
                return false;
            }
            //判断P1 P2是否为散落的线段点
            FPoint next = P2.XiangLin;
            if (next == null) {
                return false;
            }
            if (!next.Equals(P1)) {
                return false;
            }
            if (P1.CrossList == null && P2.CrossList == null) {
                return false;
            }
            if (P1.CrossList != null) {
                //一字钢有4个点，4个点分2组，同一组中第1个有2个交点，第2个点没有交点
                if (P1.CrossList.Count != 2) {
                    return false;
                }
            }
            if (P2.CrossList != null) {
                if (P2.CrossList.Count != 2) {
                    return false;
                }
            }

            Text = "一字钢";
            return true;
        }

        /// <summary>
        /// Splits the points into a pair near Y2 (within 3) on either side of X2 × 0.5 and a pair
        /// near Y1 (within 5) on either side of Width × 0.5. A point exactly on a split value fills
        /// no slot. The pair near Y2 needs CrossLists of exactly 2, and where a point's XiangLin is
        /// set it must be the point on the same side near Y1.
        /// </summary>
        private bool erJiGang(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P11 = null, P12 = null;
            double x = Bound.Width * 0.2;
            foreach (var item in dgPoint) {
                if ((P2 == null || P1 == null) && item.Y >= Bound.Y2 - 3) {
                    if (P2 == null && item.X < Bound.X2 * 0.5)
                        P2 = item;
                    if (P1 == null && item.X > Bound.X2 * 0.5)
                        P1 = item;
                }
                if ((P11 == null || P12 == null) && item.Y < Bound.Y1 + 5) {
                    if (P11 == null && item.X < Bound.Width * 0.5) {
                        P11 = item;
                    }
                    if (P12 == null && item.X > Bound.Width * 0.5) {
                        P12 = item;
                    }
                }
            }
            if (P2 == null || P1 == null || P11 == null || P12 == null) {
                return false;
            }
            // The left operand already rejects null, so this reads as "CrossList must exist and
            // hold exactly 2".
            if (P2.CrossList == null || P2.CrossList != null && P2.CrossList.Count != 2) {
                return false;
            }
            if (P1.CrossList == null || P1.CrossList != null && P1.CrossList.Count != 2) {
                return false;
            }
            if (P2.XiangLin != null && !P2.XiangLin.Equals(P11)) {
                return false;
            }
            if (P1.XiangLin != null && !P1.XiangLin.Equals(P12)) {
                return false;
            }
            // A P11 with no Next hands the final test to P12; that point's CrossList, if present,
            // must hold 2.
            if (P11.Next == null) P11 = P12;//如果相邻点为空，则是左钢右了
            if (P11.CrossList != null && P11.CrossList.Count != 2) {
                return false;
            }
            Text = "二极钢";
            return true;
        }

        /// <summary>
        /// Works like erJiGang, but else-if lets each point fill at most one slot, and the band at
        /// Y2 is 5 wide. Both points near Y2 need 3 CrossList entries each, and the two points near
        /// Y1 must be linked to each other through Pro or Next.
        /// </summary>
        private bool sanJiGang(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P11 = null, P12 = null;
            double x = Bound.Width * 0.2;
            foreach (var item in dgPoint) {
                if ((P2 == null || P1 == null) && item.Y > Bound.Y2 - 5) {
                    if (P2 == null && item.X < Bound.Width * 0.5)
                        P2 = item;
                    else if (P1 == null && item.X > Bound.Width * 0.5)
                        P1 = item;
                } else if ((P11 == null || P12 == null) && item.Y < Bound.Y1 + 5) {
                    if (P11 == null && item.X < Bound.Width * 0.5) {
                        P11 = item;
                    } else if (P12 == null && item.X > Bound.Width * 0.5) {
                        P12 = item;
                    }
                }
            }
            if (P2 == null || P1 == null || P11 == null || P12 == null) {
                return false;
            }
            if (P2.CrossList == null || P2.CrossList != null && P2.CrossList.Count != 3) {
                return false;
            }
            if (P1.CrossList == null || P1.CrossList != null && P1.CrossList.Count != 3) {
                return false;
            }
            //不知道是左钢还是右钢，相互匹配一下
            if (P11.Pro != null && !P11.Pro.Equals(P12)) {
                return false;
            }
            if (P11.Next != null && !P11.Next.Equals(P12)) {
                return false;
            }
            // The chosen point near Y1 must have a CrossList of exactly 2; unlike erJiGang, a
            // missing list rejects here.
            if (P11.Next == null) P11 = P12;//如果相邻点为空，则是左钢右了
            if (P11.CrossList == null || P11.CrossList.Count != 2) {
                return false;
            }
            Text = "三极钢";
            return true;
        }

        /// <summary>
        /// Uses the same slot rules as erJiGang, with a 5-wide band at both edges. Each pair must
        /// be linked through Pro or Next. From each pair, the member with a non-null Next (falling
        /// back to its partner) needs a CrossList of exactly 2, and a normalized Vector whose
        /// product with Vector2d.XAxis has magnitude at least 0.99.
        /// </summary>
        private bool siJiGang(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P11 = null, P12 = null;
            double x = Bound.Width * 0.2;
            foreach (var item in dgPoint) {
                if ((P2 == null || P1 == null) && item.Y > Bound.Y2 - 5) {
                    if (P2 == null && item.X < Bound.Width * 0.5)
                        P2 = item;
                    if (P1 == null && item.X > Bound.Width * 0.5)
                        P1 = item;
                }
                if ((P11 == null || P12 == null) && item.Y < Bound.Y1 + 5) {
                    if (P11 == null && item.X < Bound.Width * 0.5) {
                        P11 = item;
                    }
                    if (P12 == null && item.X > Bound.Width * 0.5) {
                        P12 = item;
                    }
                }
            }
            if (P2 == null || P1 == null || P11 == null || P12 == null) {
                return false;
            }
            if (P2.Pro != null && !P2.Pro.Equals(P1)) {
                return false;
            }
            if (P2.Next != null && !P2.Next.Equals(P1)) {
                return false;
            }
            if (P11.Pro != null && !P11.Pro.Equals(P12)) {
                return false;
            }
            if (P11.Next != null && !P11.Next.Equals(P12)) {
                return false;
            }
            if (P2.Next == null) P2 = P1;
            if (P2.CrossList == null || !(P2.CrossList.Count == 2)) {
                return false;
            }
            if (Math.Abs(Vector2d.XAxis * P2.Vector.Normal()) < 0.99) {
                return false;//用P2点作为基准且该点的相邻点恰巧是起点或终点
            }
            if (P11.Next == null) P11 = P12;
            if (P11.CrossList == null || !(P11.CrossList.Count == 2)) {
                return false;
            }
            if (Math.Abs(Vector2d.XAxis * P11.Vector.Normal()) < 0.99) {
                return false;//用P1点作为基准且该点的相邻点恰巧是起点或终点
            }
            Text = "四极钢";
            return true;
        }

        /// <summary>
        /// Handles two or three points, and flag selects the two-point rules. xjj means left of the
        /// bound's mid-X; yj means above its mid-Y.
        /// </summary>
        private bool set1(List<FPoint> dgPoint) {
            if (dgPoint == null || !(dgPoint.Count >= 2) || dgPoint.Count > 3) {
                return false;
            }
            FPoint[] P = new FPoint[dgPoint.Count];
            bool flag = dgPoint.Count == 2;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                bool xjj = point.X < Bound.X1 + Bound.Width * 0.5;
                bool yj = point.Y > Bound.Y1 + Bound.Height * 0.5;
                // P[0] is the first point in the upper-left quarter that is also within 0.35 ×
                // height of Y2. With height 100 and Y2 0 that means Y > -35.
                if (P[0] == null && xjj && yj && point.Y > Bound.Y2 - Bound.Height * 0.35) {
                    P[0] = point;
                } else if (yj) {
                    continue;
                } else {
                    // With two points, P[1] must sit at the X2 side near Y1. With three points,
                    // P[1] is a lower point left of mid-X and P[2] a lower point at the X2 side.
                    if (P[1] == null) {
                        if (flag && point.X >= Bound.X2 - 3 && point.Y < Bound.Y1 + 3) P[1] = point;
                        else if (!flag && xjj) P[1] = point;
                    }
                    if (!flag && P[2] == null && point.X > Bound.X2 - 3) {
                        P[2] = point;
                    }
                }
            }
            // Every slot must be filled. With two points P has length 2, so only P[0] and P[1] are
            // checked.
            if (P.Count(o => o == null) > 0) {
                return false;
            }
            // The stroke leaving P[1] (Pro first, else Next) must be vertical within 3 and at
            // least a tenth of the height long; height 100 needs 10 or more.
            FPoint xl = null;
            if (P[1].Pro != null) xl = P[1].Pro;
            else if (P[1].Next != null) xl = P[1].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - P[1].X) > 3) {
                return false;
            }
            if (Math.Abs(xl.Y - P[1].Y) < Bound.Height * 0.1) {
                return false;
            }
            Text = "1";
            return true;
        }

        /// <summary>
        /// Needs exactly two points. P[0] has X below a quarter of the width and Y between Y1 + 0.6
        /// × height and Y2 - 10. P[1] sits in the corner at Y1 and X2.
        /// </summary>
        private bool set2(List<FPoint> dgPoint) {
            if (dgPoint == null || !(dgPoint.Count == 2)) {
                return false;
            }
            FPoint[] P = new FPoint[2];
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                if (P[0] == null && point.X < Bound.Width * 0.25 && point.Y > Bound.Y1 + Bound.Height * 0.6 && point.Y < Bound.Y2 - 10) {
                    P[0] = point;
                }
                if (P[1] == null && point.Y < Bound.Y1 + 3 && point.X >= Bound.X2 - 5) {
                    P[1] = point;
                }
            }
            if (P.Count(o => o == null) > 0) {
                return false;
            }
            FPoint xl = null;
            if (P[1].Pro != null) xl = P[1].Pro;
            else if (P[1].Next != null) xl = P[1].Next;
            if (xl == null) {
                return false;
            }
            // The stroke from P[1] must run leftward, level within 3, almost the full width; width
            // 60 requires at least 50.
            if (xl.X > P[1].X) {
                return false;
            }
            if (Math.Abs(xl.X - P[1].X) < Bound.Width - 10) {
                return false;
            }
            if (Math.Abs(xl.Y - P[1].Y) >= 3) {
                return false;
            }
            Text = "2";
            return true;
        }

        /// <summary>
        /// Reads dgPoint[0] and dgPoint[1] directly, so it needs at least two points; Distinguish
        /// calls it only in the two-point branch. Either point right of 0.4 × width rejects at
        /// once.
        /// </summary>
        private bool set3(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint item = dgPoint[i];
                if (item.X > Bound.Width * 0.4) {
                    return false;
                }
                // P2 sits above Y -2, and P1 sits at the left edge between 0.55 and 0.9 of the
                // height below 0. Each point fills at most one slot.
                if (P2 == null && item.X >= 0 && item.Y > -2) {
                    P2 = item;
                } else if (P1 == null && item.X < 3 && item.Y > -Bound.Height * 0.9 && item.Y < -Bound.Height * 0.55) {
                    P1 = item;
                }
            }
            if (P2 == null || P1 == null) return false;
            // P2's stroke (Next first, else Pro) must be level within 3.
            FPoint next = P2.Next;
            if (next == null) next = P2.Pro;
            if (next == null) return false;
            if (Math.Abs(next.Y - P2.Y) > 3) {
                return false;
            }
            Text = "3";
            return true;
        }

        /// <summary>
        /// P[0] lies near Y1 and right of the middle. P[1] lies on the X2 edge, between 20% and 45%
        /// of the height above Y1.
        /// </summary>
        private bool set4(List<FPoint> dgPoint) {
            if (dgPoint == null || !(dgPoint.Count == 2)) {
                return false;
            }
            FPoint[] P = new FPoint[2];
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                if (P[0] == null && point.Y < Bound.Y1 + 3 && point.X > Bound.X1 + Bound.Width * 0.5 && point.X > Bound.X2 * 0.5) {
                    P[0] = point;
                }
                if (P[1] == null && point.X > Bound.X2 - 3 && point.Y > Bound.Y1 + Bound.Height * 0.2 && point.Y < Bound.Y1 + Bound.Height * 0.45) {
                    P[1] = point;
                }
            }
            if (P.Count(o => o == null) > 0) {
                return false;
            }
            // From P[0] there must be a vertical stroke spanning more than height - 5 (height 80
            // needs over 75). From P[1] there must be a horizontal stroke spanning more than width
            // - 5.
            FPoint xl = null;
            if (P[0].Pro != null) xl = P[0].Pro;
            else if (P[0].Next != null) xl = P[0].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - P[0].X) >= 3) {
                return false;
            }
            if (Math.Abs(xl.Y - P[0].Y) <= Bound.Height - 5) {
                return false;
            }
            xl = null;
            if (P[1].Pro != null) xl = P[1].Pro;
            else if (P[1].Next != null) xl = P[1].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.Y - P[1].Y) >= 3) {
                return false;
            }
            if (Math.Abs(xl.X - P[1].X) <= Bound.Width - 5) {
                return false;
            }
            Text = "4";
            return true;
        }

        /// <summary>
        /// Reads two points directly. P2 lies in the corner within 0.3 × width of X2 and 0.1 ×
        /// height of Y2. P1 lies at X below 0.15 × X2, between Y1 + 10 and Y1 + 0.3 × height.
        /// </summary>
        private bool set5(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint item = dgPoint[i];
                if (P2 == null && item.X > Bound.X2 - Bound.Width * 0.3 && item.Y > Bound.Y2 - Bound.Height * 0.1) {
                    P2 = item;
                } else if (P1 == null && item.X < Bound.X2 * 0.15 && item.Y > Bound.Y1 + 10 && item.Y < Bound.Y1 + Bound.Height * 0.3) {
                    P1 = item;
                }
            }
            if (P2 == null || P1 == null) return false;
            // P2's XiangLin must run left, level within 5, over at least half the width.
            FPoint xl = P2.XiangLin;
            if (xl == null) return false;
            if (xl.X > P2.X) {
                return false;
            }
            if (Math.Abs(xl.Y - P2.Y) > 5) {
                return false;
            }
            if (Math.Abs(xl.X - P2.X) < Bound.Width * 0.5) {
                return false;
            }
            Text = "5";
            return true;
        }

        /// <summary>
        /// Tests positions only. P2 lies right of 0.75 × X2 and above -0.4 × height; P1 lies at X
        /// below 5, between -0.75 and -0.35 of the height. No stroke links are checked.
        /// </summary>
        private bool set6(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                if (P2 == null && point.X > Bound.X2 * 0.75 && point.Y > -Bound.Height * 0.4) {
                    P2 = point;
                } else if (P1 == null && point.X < 5 && point.Y < -Bound.Height * 0.35 && point.Y > -Bound.Height * 0.75) {
                    P1 = point;
                }
            }
            if (P2 == null || P1 == null) return false;
            Text = "6";
            return true;
        }

        /// <summary>
        /// P[0] lies within 0.15 of the bound's size from both X1 and Y2. P[1] lies left of mid-X,
        /// within 2 of Y1.
        /// </summary>
        private bool set7(List<FPoint> dgPoint) {
            if (dgPoint == null || !(dgPoint.Count == 2)) {
                return false;
            }
            FPoint[] P = new FPoint[2];
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                if (P[0] == null && point.Y > Bound.Y2 - Bound.Height * 0.15 && point.X < Bound.X1 + Bound.Width * 0.15) {
                    P[0] = point; ;
                }
                if (P[1] == null && point.X < Bound.X1 + Bound.Width * 0.5 && point.Y < Bound.Y1 + 2) {
                    P[1] = point;
                }
            }
            if (P.Count(o => o == null) > 0) {
                return false;
            }
            // Each end's neighbour is taken Pro first, else Next, and the two must be equal by
            // Equals, so both ends meet at one shared vertex.
            FPoint xl = null;
            if (P[0].Pro != null) xl = P[0].Pro;
            else if (P[0].Next != null) xl = P[0].Next;
            if (xl == null) {
                return false;
            }
            FPoint next = null;
            if (P[1].Pro != null) next = P[1].Pro;
            else if (P[1].Next != null) next = P[1].Next;
            if (next == null) {
                return false;
            }
            if (!xl.Equals(next)) {
                return false;
            }
            Text = "7";
            return true;
        }

        /// <summary>
        /// Ignores the points and walks every vertex of at most two entries along Next. yMin holds
        /// -0.3 × height and yMax -0.65 × height, so with height 100 the test keeps -65 ≤ Y ≤ -30.
        /// With width 50 it keeps 7.5 ≤ X ≤ 42.5 and sorts each vertex left or right of 25. At
        /// least two vertices on each side make an 8.
        /// </summary>
        private bool set8() {
            if (this.Count > 2) {
                return false;
            }
            List<FPoint> Left = new List<FPoint>();
            List<FPoint> Right = new List<FPoint>();
            double yMin = -Bound.Height * 0.3;
            double yMax = -Bound.Height * 0.65;
            double xMin = Bound.Width * 0.15;
            double xMax = Bound.Width * 0.85;
            double xCentre = Bound.Width * 0.5;
            double xColor = Bound.Width * 0.2;
            double xColor2 = Bound.Width * 0.8;
            foreach (var item in this) {
                FPoint xl = item;
                // The walk ends only when a vertex has no Next, so each chain must end in null.
                while (true) {
                    if (yMin >= xl.Y && yMax <= xl.Y && xMin <= xl.X && xMax >= xl.X) {
                        if (xl.X > xCentre) {
                            Right.Add(xl);
                        } else if (xl.X < xCentre) {
                            Left.Add(xl);
                        }
                    }
                    if (xl.Next == null) {
                        break;
                    }
                    xl = xl.Next;
                }
            }
            if (Left.Count < 2 || Right.Count < 2) {
                return false;
            }
            Text = "8";
            return true;
        }

        /// <summary>
        /// Tests positions only. P2 lies left of 0.2 × width, between 0.7 and 0.9 of the height
        /// below 0. P1 lies within 10 of X2, between 0.25 and 0.7 of the height below 0.
        /// </summary>
        private bool set9(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                if (P2 == null && point.X < Bound.Width * 0.2 && point.Y < -Bound.Height * 0.7 && point.Y > -Bound.Height * 0.9) {
                    P2 = point;
                } else if (P1 == null && point.X > Bound.X2 - 10 && point.Y < -Bound.Height * 0.25 && point.Y > -Bound.Height * 0.7) {
                    P1 = point;
                }
            }
            if (P2 == null || P1 == null) return false;
            Text = "9";
            return true;
        }

        /// <summary>
        /// In the two-point case both points must have Y no higher than -height + 3; in the
        /// three-point case that check is skipped. P2 sits at the left edge near 0, and P1 at the
        /// X2 edge.
        /// </summary>
        private bool setA(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint point = dgPoint[i];
                if (point.Y > -Bound.Height + 3 && dgPoint.Count == 2) return false;
                if (P2 == null && point.X < 3 && point.Y < 3) {
                    P2 = point;
                } else if (P1 == null && point.X > Bound.X2 - 3) {
                    P1 = point;
                }
            }
            if (P2 == null || P1 == null) return false;
            // Among the GetJiaoDianPoint(2) points, one or two must lie within 10 of Y2 in the
            // middle fifth of the width; width 50 with X1 0 gives 20 ≤ X ≤ 30.
            var ps = countPoint(2);
            if (ps.Count == 0) {
                return false;
            }
            double y = Bound.Y2 - 10;
            double x1 = Bound.X1 + Bound.Width * 0.4;
            double x2 = Bound.X2 - Bound.Width * 0.4;
            int num = ps.Count(p => p.Y > y && p.X >= x1 && p.X <= x2);
            if (num == 0 || num > 2) {
                return false;
            }
            Text = "A";
            return true;
        }

        /// <summary>
        /// Walks every vertex of every entry along Next, looking only at the X &lt; 3 column. It
        /// wants one vertex near Y2, one near Y1 and one between 40% and 60% of the height. else-if
        /// lets each vertex fill one slot, and the outer loop stops after the entry where all three
        /// are found.
        /// </summary>
        private bool setB() {
            FPoint P2 = null, P1 = null, P3 = null;
            foreach (var item in this) {
                FPoint xl = item;
                while (true) {
                    if (xl.X < 3) {
                        if (P2 == null && xl.Y > Bound.Y2 - 3) {
                            P2 = xl;
                        } else if (P1 == null && xl.Y < Bound.Y1 + 3) {
                            P1 = xl;
                        } else if (P3 == null && xl.Y > Bound.Y1 + Bound.Height * 0.4 && xl.Y < Bound.Y1 + Bound.Height * 0.6) {
                            P3 = xl;
                        }
                    }
                    if (xl.Next == null) {
                        break;
                    }
                    xl = xl.Next;
                }
                if (P2 != null && P1 != null && P3 != null) {
                    break;
                }
            }
            if (P2 == null || P1 == null || P3 == null) {
                return false;
            }
            Text = "B";
            return true;
        }

        /// <summary>
        /// Reads two points, and both must lie within 3 of Width, which is the X2 edge when X1 is
        /// 0. They are split at Y1 + 0.58 × Width; a point exactly on that value fills neither
        /// slot.
        /// </summary>
        private bool setC(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint item = dgPoint[i];
                if (item.X < Bound.Width - 3) {
                    return false;
                }
                if (P2 == null && item.Y > Bound.Y1 + Bound.Width * 0.58) P2 = item;
                else if (P1 == null && item.Y < Bound.Y1 + Bound.Width * 0.58) P1 = item;
            }
            if (P2 == null || P1 == null) return false;
            // P2's neighbour (Pro first) must not be lower than P2 or further right. P1's
            // neighbour must not be higher than P1 or further right.
            FPoint next = P2.Pro;
            if (next == null) next = P2.Next;
            if (next == null) return false;
            FPoint next2 = P1.Pro;
            if (next2 == null) next2 = P1.Next;
            if (next2 == null) return false;
            if (next.Y < P2.Y) {
                return false;
            }
            if (next.X > P2.X) {
                return false;
            }
            if (next2.Y > P1.Y) {
                return false;
            }
            if (next2.X > P1.X) {
                return false;
            }
            Text = "C";
            return true;
        }

        /// <summary>
        /// Walks all vertices along Next for two on the X &lt; 3 edge: P2 above -5 and P1 below
        /// -height + 5. They must be vertical within 3 and nearly the full height apart; height 60
        /// needs at least 50.
        /// </summary>
        private bool setD(List<FPoint> dgPoint) {
            if (this.Count == 2) {//多台机器中将一个闭合图形分离成了2个，判断就不精准
                return false;
            }
            FPoint P2 = null, P1 = null;
            foreach (var item in this) {
                FPoint xl = item;
                while (true) {
                    if (xl.X < 3) {
                        if (P2 == null && xl.Y > -5) {
                            P2 = xl;
                        } else if (P1 == null && xl.Y < -Bound.Height + 5) {
                            P1 = xl;
                        }
                    }
                    // The inner walk stops early once both are found. Later entries are still
                    // walked but cannot change filled slots.
                    if (P2 != null && P1 != null) {
                        break;
                    }
                    if (xl.Next == null) {
                        break;
                    }
                    xl = xl.Next;
                }
            }
            if (P2 == null || P1 == null) return false;
            if (Math.Abs(P2.X - P1.X) > 3) {
                return false;
            }
            if (Math.Abs(P2.Y - P1.Y) < Bound.Height - 10) {
                return false;
            }
            Text = "D";
            return true;
        }

        /// <summary>
        /// Every point must be right of 0.55 × X2. P2 takes a point above -3, P1 a point in the
        /// middle band, and P3 any remaining point above Y1 - 1.
        /// </summary>
        private bool setE(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P3 = null;
            double x = Bound.X2 * 0.55;
            foreach (var P in dgPoint) {
                if (P.X < x) {
                    return false;
                }
                if (P2 == null && P.Y > -3) {
                    P2 = P;
                } else if (P1 == null && P.Y > Bound.Y1 * 0.6 && P.Y < Bound.Y2 * 0.4) {
                    P1 = P;
                } else if (P3 == null && P.Y > Bound.Y1 - 1) {
                    P3 = P;
                }
            }
            if (P2 == null || P1 == null || P3 == null) {
                return false;
            }
            // XiangLin is read without a null test for all three points. Each stroke must be level
            // within 3. P2's and P3's must span at least width - 5, and P1's at least a quarter of
            // the width.
            FPoint next = P2.XiangLin;
            if (Math.Abs(next.X - P2.X) < Bound.Width - 5) {
                return false;
            }
            if (Math.Abs(next.Y - P2.Y) > 3) {
                return false;
            }
            next = P1.XiangLin;
            if (Math.Abs(next.X - P1.X) < Bound.Width * 0.25) {
                return false;
            }
            if (Math.Abs(next.Y - P1.Y) > 3) {
                return false;
            }
            next = P3.XiangLin;
            if (Math.Abs(next.X - P3.X) < Bound.Width - 5) {
                return false;
            }
            if (Math.Abs(next.Y - P3.Y) > 3) {
                return false;
            }
            Text = "E";
            return true;
        }

        /// <summary>
        /// Right of 0.55 × X2, P2 takes a point above -3 and P1 one between 0.6 × Y1 and 0.4 × Y1;
        /// with Y1 at -100 that is -60 &lt; Y &lt; -40. P3 is a left-edge point.
        /// </summary>
        private bool setF(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P3 = null;
            double x = Bound.X2 * 0.55;
            foreach (var P in dgPoint) {
                if (P.X > x) {
                    if (P2 == null && P.Y > -3) {
                        P2 = P;
                    } else if (P1 == null && P.Y > Bound.Y1 * 0.6 && P.Y < Bound.Y1 * 0.4) {
                        P1 = P;
                    }
                } else if (P3 == null && P.X < 3 && P.Y > Bound.Y1 - 3) {
                    P3 = P;
                }
            }
            if (P2 == null || P1 == null || P3 == null) {
                return false;
            }
            // P2 and P1 follow the same level-stroke rules as in setE, and XiangLin is read
            // without a null test.
            FPoint next = P2.XiangLin;
            if (Math.Abs(next.X - P2.X) < Bound.Width - 5) {
                return false;
            }
            if (Math.Abs(next.Y - P2.Y) > 3) {
                return false;
            }
            next = P1.XiangLin;
            if (Math.Abs(next.X - P1.X) < Bound.Width * 0.25) {
                return false;
            }
            if (Math.Abs(next.Y - P1.Y) > 3) {
                return false;
            }
            // P3's stroke must be vertical within 3, and its far end may lie no more than height -
            // 3 from P2 in Y.
            next = P3.XiangLin;
            if (Math.Abs(next.X - P3.X) > 3) {
                return false;
            }
            if (Math.Abs(next.Y - P2.Y) > Bound.Height - 3) {
                return false;
            }
            Text = "F";
            return true;
        }

        /// <summary>
        /// P2 sits within 10 of X2, in the upper 45% of the height. P1 lies between 0.7 × Y1 and
        /// 0.5 × Y1 (for Y1 at -100, -70 &lt; Y &lt; -50) and between 0.5 and 0.8 of X2. Each point
        /// fills at most one slot.
        /// </summary>
        private bool setG(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            foreach (var item in dgPoint) {
                if (P2 == null && item.Y > Bound.Y2 - Bound.Height * 0.45 && item.X > Bound.X2 - 10) {
                    P2 = item;
                } else if (P1 == null && item.Y > Bound.Y1 * 0.7 && item.Y < Bound.Y1 * 0.5 && item.X > Bound.X2 * 0.5 && item.X < Bound.X2 * 0.8) {
                    P1 = item;
                }
            }
            if (P2 == null || P1 == null) return false;
            // P1's stroke (Next first) must run right by at least a fifth of the width and stay
            // level within 3.
            FPoint next = P1.Next;
            if (next == null) next = P1.Pro;
            if (next == null) {
                return false;
            }
            if (next.X - P1.X < Bound.Width * 0.2) {
                return false;
            }
            if (Math.Abs(next.Y - P1.Y) > 3) {
                return false;
            }
            Text = "G";
            return true;
        }

        /// <summary>
        /// On the right side (X above 0.7 × X2), P2 is a point near Y2 and P1 one between 0.4 and
        /// 0.6 of Y2, and one point can fill both. On the left edge, P11 is near 0 and P12 near Y2.
        /// </summary>
        private bool setH(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P11 = null, P12 = null;
            double x = Bound.X2 * 0.7;
            foreach (var item in dgPoint) {
                if (item.X > x) {
                    if (P2 == null && item.Y > Bound.Y2 - 3) {
                        P2 = item;
                    }
                    if (P1 == null && item.Y > Bound.Y2 * 0.4 && item.Y < Bound.Y2 * 0.6) {
                        P1 = item;
                    }
                }
                if (P11 == null && item.X < 3 && item.Y < 3) {
                    P11 = item;
                }
                if (P12 == null && item.X < 3 && item.Y > Bound.Y2 - 3) {
                    P12 = item;
                }
            }
            if (P2 == null || P1 == null || P11 == null || P12 == null) {
                return false;
            }
            // Each pair must also agree in Y within 3.
            if (Math.Abs(P1.Y - P2.Y) - 3 > Bound.Height) {
                return false;
            }
            if (Math.Abs(P1.Y - P2.Y) > 3) {
                return false;
            }
            if (Math.Abs(P11.Y - P12.Y) - 3 > Bound.Height) {
                return false;
            }
            if (Math.Abs(P11.Y - P12.Y) > 3) {
                return false;
            }
            Text = "H";
            return true;
        }

        private bool setI(List<FPoint> dgPoint) {
            return false;
        }

        /// <summary>
        /// Reads two points. P2 sits in the X2/Y2 corner; P1 sits on the left edge between 25% and
        /// 50% of the height above Y1. P2's stroke (Next first) must drop vertically by at least
        /// 0.6 × height; height 50 needs 30.
        /// </summary>
        private bool setJ(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint item = dgPoint[i];
                if (P2 == null && item.Y > Bound.Y2 - 3 && item.X > Bound.X2 - 3) {
                    P2 = item;
                } else if (P1 == null && item.X < 3 && item.Y < Bound.Y1 + Bound.Height * 0.5 && item.Y > Bound.Y1 + Bound.Height * 0.25) {
                    P1 = item;
                }
            }
            if (P2 == null || P1 == null) return false;
            FPoint next = P2.Next;
            if (next == null) next = P2.Pro;
            if (next == null) {
                return false;
            }
            if (Math.Abs(next.X - P2.X) > 3) {
                return false;
            }
            if (next.Y > P2.Y) {
                return false;
            }
            if (Math.Abs(next.Y - P2.Y) < Bound.Height * 0.6) {
                return false;
            }
            Text = "J";
            return true;
        }

        /// <summary>
        /// Fills four slots with else-if. For points inside the bound the Y2 tests always hold, so
        /// the first point at X ≥ 0.8 × width takes P[0] and a later one near Y1 takes P[1]. On the
        /// left (X &lt; 0.2 × width), the first point takes P[2] and a later one above Y1 + 0.2 ×
        /// height takes P[3].
        /// </summary>
        private bool setK(List<FPoint> dgPoint) {
            FPoint[] P = new FPoint[4];
            double x = Bound.Width * 0.2;
            double y = Bound.Height * 0.2;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint item = dgPoint[i];
                if (P[0] == null && item.Y < Bound.Y2 + y && item.X >= Bound.Width - x) {
                    P[0] = item;
                } else if (P[1] == null && item.Y < Bound.Y1 + y && item.X >= Bound.Width - x) {
                    P[1] = item;
                } else if (P[2] == null && item.Y < Bound.Y2 + y && item.X < x) {
                    P[2] = item;
                } else if (P[3] == null && item.Y > Bound.Y1 + y && item.X < x) {
                    P[3] = item;
                }
            }
            if (P.Count(o => o == null) != 0) {
                return false;
            }
            // Four points need exactly two GetJiaoDianPoint(2) points; five points need exactly
            // one.
            List<FPoint> ps = countPoint(2);
            if (ps.Count != 2 && dgPoint.Count == 4) {
                return false;
            } else if (ps.Count != 1 && dgPoint.Count == 5) {
                return false;
            }
            // P[2].XiangLin is read without a null test. It must be P[3], and the two must be
            // vertical within 3.
            if (!P[2].XiangLin.Equals(P[3])) {
                return false;
            }
            if (Math.Abs(P[2].X - P[3].X) > 3) {
                return false;
            }
            Text = "K";
            return true;
        }

        /// <summary>
        /// Bounds narrower than 3 are rejected first. p2 is the point near (0, 0); p1 sits at the
        /// X2/Y1 corner.
        /// </summary>
        private bool setL(List<FPoint> dgPoint) {
            if (this.Bound.Width < 3) {
                return false;
            }
            FPoint p2 = null, p1 = null;
            for (int i = 0; i < 2; i++) {
                if (p2 == null && dgPoint[i].X <= 3 && dgPoint[i].Y >= -3) {
                    p2 = dgPoint[i];
                } else if (p1 == null && dgPoint[i].X >= Bound.X2 - 3 && dgPoint[i].Y <= Bound.Y1 + 3) {
                    p1 = dgPoint[i];
                }
            }
            if (p2 == null || p1 == null) {
                return false;
            }
            // p2's stroke must be vertical and span at least height - 3.
            FPoint next = p2.XiangLin;
            if (next == null) {
                return false;
            }
            if (Math.Abs(next.X - p2.X) > 3) {
                return false;
            }
            if (Math.Abs(next.Y - p2.Y) < Bound.Height - 3) {
                return false;
            }
            Text = "L";
            return true;
        }

        /// <summary>
        /// Both points must be at or below Y 3, with p1 on the left edge and p2 on the X2 edge.
        /// </summary>
        private bool setM(List<FPoint> dgPoint) {
            FPoint p1 = null, p2 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (P.Y > 3) {
                    return false;
                }
                if (p1 == null && P.X < 3) {
                    p1 = P;
                }
                if (p2 == null && P.X > Bound.X2 - 3) {
                    p2 = P;
                }
            }
            if (p1 == null || p2 == null) {
                return false;
            }
            // Needs at least three GetJiaoDianPoint(2) points. Exactly one must lie at Y ≤ 10 in
            // the middle half between p1 and p2 (p1 at 0 and p2 at 40 give 10 < X < 30). Then
            // there must be exactly one lower point left of it and exactly one right of it. Both
            // side windows split at middle X - 3, so a point within 3 left of the middle counts on
            // the right side.
            var ps = countPoint(2);
            if (ps.Count < 3) {
                return false;
            }
            var dgPoint2 = ps.Where(P => P.Y <= 10 && P.X > p1.X + this.Bound.Width * 0.25 && P.X < p2.X - this.Bound.Width * 0.25).ToList();
            if (!(dgPoint2.Count == 1)) {
                return false;
            }
            if (!(ps.Count(P => P.Y <= this.Bound.Y2 - 3 && P.X >= p1.X && P.X < dgPoint2[0].X - 3) == 1)) {
                return false;
            }
            if (!(ps.Count(P => P.Y <= this.Bound.Y2 - 3 && P.X <= p2.X && P.X > dgPoint2[0].X - 3) == 1)) {
                return false;
            }
            Text = "M";
            return true;
        }

        /// <summary>
        /// p1 sits near (0, 0) and p2 in the X2/Y2 corner. Among the GetJiaoDianPoint(2) points,
        /// exactly one must lie within 2 of p1's X near Y2, and exactly one within 2 of p2's X at Y
        /// below 3.
        /// </summary>
        private bool setN(List<FPoint> dgPoint) {
            FPoint p1 = null, p2 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (p1 == null && P.X < 3 && P.Y < 3) {
                    p1 = P;
                }
                if (p2 == null && P.X > Bound.X2 - 3 && P.Y > Bound.Y2 - 3) {
                    p2 = P;
                }
            }
            if (p1 == null || p2 == null) {
                return false;
            }
            var ps = countPoint(2);
            if (ps.Count < 2) {
                return false;
            }
            var dgPoint2 = ps.Where(P => P.X < p1.X + 2 && P.Y > this.Bound.Y2 - 3).ToList();
            if (!(dgPoint2.Count == 1)) {
                return false;
            }
            var dgPoint3 = ps.Where(P => P.X > p2.X - 2 && P.Y < 3).ToList();
            if (!(dgPoint3.Count == 1)) {
                return false;
            }
            Text = "N";
            return true;
        }

        private bool setO(List<FPoint> dgPoint) {
            return false;
        }

        /// <summary>
        /// Reads dgPoint[0]. It must sit at the left edge no higher than -height + 3, carry a
        /// CrossList of exactly 2, and have a vertical XiangLin at least 0.8 × height long.
        /// </summary>
        private bool setP(List<FPoint> dgPoint) {
            if (dgPoint[0].X > 3) {
                return false;
            }
            if (dgPoint[0].Y > -Bound.Height + 3) {
                return false;
            }
            if (dgPoint[0].CrossList == null) {
                return false;
            }
            if (dgPoint[0].CrossList.Count != 2) {
                return false;
            }
            FPoint xl = dgPoint[0].XiangLin;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - dgPoint[0].X) > 3) {
                return false;
            }
            if (Math.Abs(xl.Y - dgPoint[0].Y) < 0.8 * Bound.Height) {
                return false;
            }
            Text = "P";
            return true;
        }

        private bool setQ(List<FPoint> dgPoint) {
            return false;
        }

        /// <summary>
        /// Neither point may be below -height + 3. p1 sits on the left edge and needs a vertical
        /// XiangLin at least 0.8 × height long. p2 lies right of 0.6 × X2, and its XiangLin must
        /// end at least 3 further right.
        /// </summary>
        private bool setR(List<FPoint> dgPoint) {
            FPoint p1 = null, p2 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (P.Y < -Bound.Height + 3) {
                    return false;
                }
                if (p1 == null && P.X < 3) {
                    p1 = P;
                }
                if (p2 == null && P.X > Bound.X2 * 0.6) {
                    p2 = P;
                }
            }
            if (p1 == null || p2 == null) {
                return false;
            }
            var xl = p1.XiangLin;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - p1.X) > 3) {
                return false;
            }
            if (Math.Abs(xl.Y - p1.Y) < 0.8 * Bound.Height) {
                return false;
            }
            xl = p2.XiangLin;
            if (xl == null) {
                return false;
            }
            if (xl.X < p2.X + 3) {
                return false;
            }
            Text = "R";
            return true;
        }

        private bool setS(List<FPoint> dgPoint) {
            return false;
        }

        /// <summary>
        /// Reads three points. Within 3 of Y2, p2 takes the left-edge point and p1 the X2-edge
        /// point. Any other point can become p3 if it lies near Y1 in the middle fifth of the
        /// width.
        /// </summary>
        private bool setT(List<FPoint> dgPoint) {
            FPoint p2 = null, p1 = null, p3 = null;
            for (int i = 0; i < 3; i++) {
                FPoint P = dgPoint[i];
                if (P.Y > Bound.Y2 - 3) {
                    if (p2 == null && P.X < 3 && P.Y < 3) {
                        p2 = P;
                    }
                    if (p1 == null && P.X > Bound.X2 - 3) {
                        p1 = P;
                    }
                } else if (p3 == null && P.Y < Bound.Y1 + 3 && P.X > Bound.Width * 0.4 && P.X < Bound.Width * 0.6) {
                    p3 = P;
                }
            }
            if (p2 == null || p1 == null || p3 == null) {
                return false;
            }
            // The stem from p3 must end level with p2, and p2's Pro and Next, where set, must be
            // p1.
            FPoint next = p3.XiangLin;
            if (next == null) {
                return false;
            }
            if (Math.Abs(next.Y - p2.Y) > 3) {
                return false;
            }
            if (p2.Pro != null && !p2.Pro.Equals(p1)) {
                return false;
            }
            if (p2.Next != null && !p2.Next.Equals(p1)) {
                return false;
            }
            Text = "T";
            return true;
        }

        /// <summary>
        /// Both points must be within 3 of Y2, with p2 on the left edge and p1 on the X2 edge; on a
        /// narrow bound one point can fill both.
        /// </summary>
        private bool setU(List<FPoint> dgPoint) {
            FPoint p2 = null, p1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (P.Y < Bound.Y2 - 3) {
                    return false;
                }
                if (p2 == null && P.X < 3 && P.Y < 3) {
                    p2 = P;
                }
                if (p1 == null && P.X > Bound.X2 - 3) {
                    p1 = P;
                }
            }
            if (p2 == null || p1 == null) {
                return false;
            }
            // Each side's stroke must be vertical within 3 and fall at least 0.55 × height below
            // its point; height 40 needs 22. p1's neighbour is taken Pro first and is not
            // null-tested.
            FPoint next = p2.Next;
            if (next == null) next = p2.Pro;
            if (next == null) {
                return false;
            }
            if (Math.Abs(next.X - p2.X) > 3) {
                return false;
            }
            if (p2.Y - next.Y < Bound.Height * 0.55) {
                return false;
            }
            next = p1.Pro;
            if (next == null) next = p1.Next;
            if (Math.Abs(next.X - p1.X) > 3) {
                return false;
            }
            if (p1.Y - next.Y < Bound.Height * 0.55) {
                return false;
            }
            Text = "U";
            return true;
        }

        /// <summary>
        /// Uses the same end points as setU. Instead of side strokes, it counts GetJiaoDianPoint(2)
        /// points below Y 10 in the middle fifth of the width and needs one or two.
        /// </summary>
        private bool setV(List<FPoint> dgPoint) {
            FPoint p2 = null, p1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (P.Y < Bound.Y2 - 3) {
                    return false;
                }
                if (p2 == null && P.X < 3 && P.Y < 3) {
                    p2 = P;
                }
                if (p1 == null && P.X > Bound.X2 - 3) {
                    p1 = P;
                }
            }
            if (p2 == null || p1 == null) {
                return false;
            }
            var ps = countPoint(2);
            if (ps.Count == 0) {
                return false;
            }
            double y = 10;
            double x1 = Bound.X1 + Bound.Width * 0.4;
            double x2 = Bound.X2 - Bound.Width * 0.4;
            int num = ps.Count(p => p.Y < y && p.X >= x1 && p.X <= x2);
            if (num == 0 || num > 2) {
                return false;
            }
            Text = "V";
            return true;
        }

        /// <summary>
        /// Uses the same end-point rules as setU, and the two XiangLin values must not be == to
        /// each other.
        /// </summary>
        private bool setW(List<FPoint> dgPoint) {
            FPoint p1 = null, p2 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (P.Y < Bound.Y2 - 3) {
                    return false;
                }
                if (p1 == null && P.X < 3) {
                    p1 = P;
                }
                if (p2 == null && P.X > Bound.X2 - 3) {
                    p2 = P;
                }
            }
            if (p1 == null || p2 == null) {
                return false;
            }
            if (p1.XiangLin == p2.XiangLin) {
                return false;
            }
            // Needs at least three GetJiaoDianPoint(2) points. Exactly one must lie at Y ≥ 0.6 ×
            // Y1 in the middle half between p1 and p2, and exactly one near Y1 on each side of it,
            // split at its X - 3 as in setM.
            var ps = countPoint(2);
            if (ps.Count < 3) {
                return false;
            }
            var dgPoint2 = ps.Where(P => P.Y >= this.Bound.Y1 * 0.6 && P.X > p1.X + this.Bound.Width * 0.25 && P.X < p2.X - this.Bound.Width * 0.25).ToList();
            if (!(dgPoint2.Count == 1)) {
                return false;
            }
            if (!(ps.Count(P => P.Y <= this.Bound.Y1 + 3 && P.X >= p1.X && P.X < dgPoint2[0].X - 3) == 1)) {
                return false;
            }
            if (!(ps.Count(P => P.Y <= this.Bound.Y1 + 3 && P.X <= p2.X && P.X > dgPoint2[0].X - 3) == 1)) {
                return false;
            }
            Text = "W";
            return true;
        }

        /// <summary>
        /// Reads four points. For points inside the bound both Y tests hold, so the first point at
        /// X ≥ 0.8 × width fills P[0] and the next fills P[1]. Likewise, points at X &lt; 0.2 ×
        /// width fill P[2] and P[3].
        /// </summary>
        private bool setX(List<FPoint> dgPoint) {
            FPoint[] P = new FPoint[4];
            double x = Bound.Width * 0.2;
            for (int i = 0; i < 4; i++) {
                FPoint item = dgPoint[i];
                if (P[0] == null && item.Y < Bound.Y2 + 3 && item.X >= Bound.Width - x) {
                    P[0] = item;
                } else if (P[1] == null && item.Y > Bound.Y1 - 3 && item.X >= Bound.Width - x) {
                    P[1] = item;
                } else if (P[2] == null && item.Y < Bound.Y2 + 3 && item.X < x) {
                    P[2] = item;
                } else if (P[3] == null && item.Y > Bound.Y1 - 3 && item.X < x) {
                    P[3] = item;
                }
            }
            if (P.Count(o => o == null) != 0) {
                return false;
            }
            // XiangLin is not null-tested. P[0] must link to P[2] and P[1] to P[3], giving two
            // strokes that each run from the right side to the left side.
            if (!P[0].XiangLin.Equals(P[2])) {
                return false;
            }
            if (!P[1].XiangLin.Equals(P[3])) {
                return false;
            }
            Text = "X";
            return true;
        }

        /// <summary>
        /// Reads three points: p2 and p1 are the Y2-row points at the left and X2 edges.
        /// </summary>
        private bool setY(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null, P3 = null;
            for (int i = 0; i < 3; i++) {
                FPoint P = dgPoint[i];
                if (P.Y > Bound.Y2 - 3) {
                    if (P2 == null && P.X < 3 && P.Y < 3) {
                        P2 = P;
                    }
                    if (P1 == null && P.X > Bound.X2 - 3) {
                        P1 = P;
                    }
                }
                // The foot is the first end near the middle of the bottom row.
                if (P3 == null && P.Y < Bound.Y1 + 3 && P.X > Bound.Width * 0.4 && P.X < Bound.Width * 0.6) {
                    P3 = P;
                }
            }
            if (P2 == null || P1 == null || P3 == null) {
                return false;
            }
            // The foot's stroke must not end level with the top row.
            FPoint next3 = P3.Next;
            if (next3 == null) next3 = P3.Pro;
            if (next3 == null) return false;
            if (Math.Abs(next3.Y - P2.Y) < 3) {
                return false;
            }
            // The values are compared in whatever units Angle returns. The two upper strokes must
            // differ by at least 40, and the difference must not fall in 160–200 or above 340.
            Vector2d p2p3 = P2.Vector.Normal();
            Vector2d p1p3 = P1.Vector.Normal();
            double angle1 = Math.Abs(p2p3.Angle(p1p3));
            if (angle1 < 40) {
                return false;
            }
            if (angle1 > 160 && angle1 < 200) {
                return false;
            }
            if (angle1 > 340) {
                return false;
            }
            // so and so2 are the angles from each upper stroke to P3's stroke. What remains of
            // angle1 after subtracting both must be at most 10.
            Vector2d p = P3.Vector.Normal();
            double so = Math.Abs(p2p3.Angle(p));
            double so2 = Math.Abs(p1p3.Angle(p));
            if (Math.Abs(so - so2) < 10) //P3线段与P2、P1线段的关系必须成一个“八”字，但不能交叉，且夹角相差
            {
                return false;
            }
            angle1 = angle1 - so - so2;
            if (angle1 > 10) {
                return false;
            }
            Text = "Y";
            return true;
        }

        /// <summary>
        /// Reads two points: P2 near (0, 0) and P1 at the X2/Y1 corner. Both strokes must be level
        /// within 3 and span at least width - 10 (width 50 needs 40), with P2's running right and
        /// P1's running left. P1.XiangLin is not null-tested.
        /// </summary>
        private bool setZ(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < 2; i++) {
                FPoint P = dgPoint[i];
                if (P2 == null && P.X < 3 && P.Y > -3) {
                    P2 = P;
                } else if (P1 == null && P.X > Bound.X2 - 3 && P.Y < Bound.Y1 + 3) {
                    P1 = P;
                }
            }
            if (P2 == null || P1 == null) {
                return false;
            }
            FPoint xl = P2.XiangLin;
            if (xl == null) {
                return false;
            }
            if (xl.X < P2.X) {
                return false;
            }
            if (Math.Abs(xl.Y - P2.Y) > 3) {
                return false;
            }
            if (Math.Abs(xl.X - P2.X) < Bound.Width - 10) {
                return false;
            }
            xl = P1.XiangLin;
            if (xl.X > P1.X) {
                return false;
            }
            if (Math.Abs(xl.Y - P1.Y) > 3) {
                return false;
            }
            if (Math.Abs(xl.X - P1.X) < Bound.Width - 10) {
                return false;
            }
            Text = "Z";
            return true;
        }

        /// <summary>
        /// setLeftKuoHao calls this with fps[0] near Y2 and fps[1] near Y1. fps[0].XiangLin is not
        /// null-tested and must equal fps[1]; the two must be within 3 in X, and the bound at least
        /// 5 wide.
        /// </summary>
        private bool seta(FPoint[] fps) {
            FPoint xl = fps[0].XiangLin;
            if (!xl.Equals(fps[1])) {
                return false;
            }
            if (Math.Abs(fps[0].X - fps[1].X) > 3) {
                return false;
            }
            if (Bound.Width < 5) {
                return false;
            }
            // this[1] is read, so this needs at least two entries. Entry heights more than 10
            // apart give "b"; otherwise the label is "д".
            if (Math.Abs(this[0].Bound.Height - this[1].Bound.Height) > 10) Text = "b";
            else Text = "д";
            return true;
        }

        /// <summary>
        /// Applies the same tests as seta to the right-bracket pair and sets a single label.
        /// </summary>
        private bool setb(FPoint[] fps) {
            FPoint xl = fps[0].XiangLin;
            if (!xl.Equals(fps[1])) {
                return false;
            }
            if (Math.Abs(fps[0].X - fps[1].X) > 3) {
                return false;
            }
            if (Bound.Width < 5) {
                return false;
            }
            Text = "幺";
            return true;
        }

        /// <summary>
        /// P2 sits on the left edge between 0.6 × Y1 and 0.25 × Y1. P1 lies right of 0.7 × width
        /// and below 0.7 × Y1. P2's XiangLin must be level within 3 and span at least width - 10.
        /// </summary>
        private bool sete(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            double x = Bound.Width * 0.2;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint P = dgPoint[i];
                if (P2 == null && P.X < 5 && P.Y > Bound.Y1 * 0.6 && P.Y < Bound.Y1 * 0.25) {
                    P2 = P;
                } else if (P1 == null && P.X > Bound.Width * 0.7 && P.Y < Bound.Y1 * 0.7) {
                    P1 = P;
                }
            }
            if (P2 == null || P1 == null) {
                return false;
            }
            FPoint xl = P2.XiangLin;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.Y - P2.Y) > 3) {
                return false;
            }
            if (Math.Abs(P2.X - xl.X) < Bound.Width - 10) {
                return false;
            }
            Text = "е";
            return true;
        }

        /// <summary>
        /// Reads four points. The X == 0 test and P11's Y == Y1 test are exact comparisons. P3
        /// needs a CrossList of exactly one entry, and its XiangLin, where set, must be P2.
        /// </summary>
        private bool setf(List<FPoint> dgPoint) {
            FPoint P3 = null, P2 = null, P1 = null, P11 = null;
            for (int i = 0; i < 4; i++) {
                FPoint P = dgPoint[i];
                if (P3 == null && P.X == 0 && P.Y > Bound.Y1 * 0.5 && P.Y < Bound.Y1 * 0.15) {
                    P3 = P;
                } else if (P1 == null && P.X > Bound.Width * 0.8 && P.Y > -5) {
                    P1 = P;
                } else if (P2 == null && P.X > Bound.Width * 0.8 && P.Y > Bound.Y1 * 0.5 && P.Y < Bound.Y1 * 0.15) {
                    P2 = P;
                } else if (P11 == null && P.Y == Bound.Y1 && P.X > Bound.X2 * 0.3 && P.X < Bound.X2 * 0.7) {
                    P11 = P;
                }
            }
            if (P3 == null || P2 == null || P1 == null || P11 == null) {
                return false;
            }
            if (P3.CrossList == null || P3.CrossList != null && P3.CrossList.Count != 1) {
                return false;
            }
            if (P3.XiangLin != null && !P3.XiangLin.Equals(P2)) {
                return false;
            }
            Text = "f";
            return true;
        }

        /// <summary>
        /// P2 lies right of 0.9 × width and above 0.1 × Y1. P1 lies in the middle 60% of X2, below
        /// -0.75 × height. P2.XiangLin is not null-tested and must be vertical within 3, spanning
        /// at least 0.6 × height.
        /// </summary>
        private bool setg(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint P = dgPoint[i];
                if (P2 == null && P.X > Bound.Width * 0.9 && P.Y > Bound.Y1 * 0.1) {
                    P2 = P;
                } else if (P1 == null && P.X > Bound.X2 * 0.2 && P.X < Bound.X2 * 0.8 && P.Y < -Bound.Height * 0.75) {
                    P1 = P;
                }
            }
            if (P2 == null || P1 == null) {
                return false;
            }
            FPoint xl = P2.XiangLin;
            if (Math.Abs(xl.Y - P2.Y) < Bound.Height * 0.6) {
                return false;
            }
            if (Math.Abs(P2.X - xl.X) > 3) {
                return false;
            }
            Text = "g";
            return true;
        }

        /// <summary>
        /// Any point left of 0.55 × width makes this return false at once. P2 lies between -0.5 and
        /// -0.2 of the height, left of 0.85 × width. P1 lies between -0.9 and -0.55 of the height,
        /// left of X2 - 3.
        /// </summary>
        private bool sethuaA(List<FPoint> dgPoint) {
            FPoint P2 = null, P1 = null;
            for (int i = 0; i < dgPoint.Count; i++) {
                FPoint P = dgPoint[i];
                if (P.X < Bound.Width * 0.55) {
                    return false;
                }
                if (P2 == null && P.X < Bound.Width * 0.85 && P.Y < -Bound.Height * 0.2 && P.Y > -Bound.Height * 0.5) {
                    P2 = P;
                } else if (P1 == null && P.X < Bound.X2 - 3 && P.Y > -Bound.Height * 0.9 && P.Y < -Bound.Height * 0.55) {
                    P1 = P;
                }
            }
            if (P2 == null || P1 == null) return false;
            // P2's stroke (Next first) must be vertical within 3.
            FPoint next = P2.Next;
            if (next == null) next = P2.Pro;
            if (next == null) return false;
            if (Math.Abs(next.X - P2.X) > 3) {
                return false;
            }
            Text = "а";
            return true;
        }

        /// <summary>
        /// TxtHeight scales the first test: with TxtHeight 100, a bound under 15 wide and 20 high
        /// is "?1". The remaining tests apply only to exactly two entries whose bounds do not
        /// intersect and whose widths are within 5.
        /// </summary>
        private bool setFirst() {
            if (Bound.Width < TxtHeight * 0.15 && Bound.Height < TxtHeight * 0.2) {
                Text = "?1";
                return true;
            }
            if (this.Count != 2) {
                return false;
            }
            Bound2d first = this[0].Bound;
            Bound2d second = this[1].Bound;
            if (first.Intersect(second)) {
                return false;
            }
            if (Math.Abs(first.Width - second.Width) > 5) {
                return false;
            }
            // After this swap, first is the entry at higher Y when the two are stacked along Y;
            // entries side by side keep their order.
            if (first.Y2 <= second.Y1) {
                var tmp = first;
                first = second;
                second = tmp;
            }
            double width1 = first.Width;
            double width2 = second.Width;
            double height1 = first.Height;
            double height2 = second.Height;
            // this[0] is the entry before any swap; its start and LastPoint must share X within 2.
            if (width2 <= width1 - 3 && Math.Abs(this[0].X - this[0].LastPoint.X) < 2) {
                Text = "?2";
                return true;
            }
            // The second entry must be at least 1.8 times as tall as the first; heights 10 and 18
            // pass.
            if (height2 - height1 >= height1 * 0.8) {
                Text = "?3";
                return true;
            }
            // Otherwise, the two entries must match in width and height within 5 to get "?4".
            if (Math.Abs(height2 - height1) > 5 || Math.Abs(width1 - width2) > 5) {
                return false;
            }
            Text = "?4";
            return true;
        }

        /// <summary>
        /// Needs one entry of at least two points whose bound is at most 3 high and at least 3
        /// wide. Its ends, ordered by X, must reach within 1 of each side.
        /// </summary>
        private bool setJH() {
            if (this.Count != 1) {
                return false;
            }
            if (!(Bound.Height <= 3 && this[0].Count >= 2) || Bound.Width < 3) {
                return false;
            }
            FPoint begin = this[0];
            FPoint end = begin.LastPoint;
            if (begin.X > end.X) {
                var tmp = begin;
                begin = end;
                end = tmp;
            }
            if (begin.X > Bound.X1 + 1) {
                return false;
            }
            if (end.X < Bound.X2 - 1) {
                return false;
            }
            Text = "-";
            return true;
        }

        /// <summary>
        /// Needs one entry of at least two points, in a bound at least 10 by 10. Its ends, ordered
        /// by X, must sit exactly on the X1/Y1 corner and the X2/Y2 corner. A stroke between the
        /// other two corners fails the Y tests.
        /// </summary>
        private bool setXG() {
            if (this.Count != 1) {
                return false;
            }
            if (!(Bound.Height >= 10 && this[0].Count >= 2) || Bound.Width < 10) {
                return false;
            }
            FPoint begin = this[0];
            FPoint end = begin.LastPoint;
            if (begin.X > end.X) {
                var tmp = begin;
                begin = end;
                end = tmp;
            }
            if (begin.X != Bound.X1) {
                return false;
            }
            if (begin.Y != Bound.Y1) {
                return false;
            }
            if (end.X != Bound.X2) {
                return false;
            }
            if (end.Y != Bound.Y2) {
                return false;
            }
            Text = "/";
            return true;
        }

        /// <summary>
        /// Four-point overload of setJH. Each slot needs a point exactly on one edge and within the
        /// middle 20% along that edge; width 50 gives 20 ≤ X ≤ 30 on the Y1 and Y2 edges.
        /// </summary>
        private bool setJH(List<FPoint> dgPoint) {
            FPoint[] P = new FPoint[4];
            double xcc = Bound.Width * 0.4;
            double ycc = Bound.Height * 0.4;
            for (int i = 0; i < 4; i++) {
                FPoint item = dgPoint[i];
                if (P[0] == null && item.Y == Bound.Y2 && item.X >= xcc && item.X <= Bound.Width - xcc) {
                    P[0] = item;
                } else if (P[1] == null && item.Y == Bound.Y1 && item.X >= xcc && item.X <= Bound.Width - xcc) {
                    P[1] = item;
                } else if (P[2] == null && item.X == Bound.X1 && item.Y >= Bound.Y1 + ycc && item.Y <= Bound.Y2 - ycc) {
                    P[2] = item;
                } else if (P[3] == null && item.X == Bound.X2 && item.Y >= Bound.Y1 + ycc && item.Y <= Bound.Y2 - ycc) {
                    P[3] = item;
                }
            }
            if (P.Count(o => o == null) != 0) {
                return false;
            }
            Text = "╬";
            return true;
        }

        /// <summary>
        /// Never returns false. "θ0" is chosen when exactly one point is within 5 of Y2, or exactly
        /// one within 5 of Y1, or exactly one below Y2 - 5; otherwise the label is "θ".
        /// </summary>
        private bool setXH(List<FPoint> dgPoint) {
            var tmp = dgPoint.Where(F => F.Y > Bound.Y2 - 5).ToList();
            if (tmp.Count == 1) {
                Text = "θ0";
                return true;
            }
            tmp = dgPoint.Where(F => F.Y < Bound.Y1 + 5).ToList();
            if (tmp.Count == 1) {
                Text = "θ0";
                return true;
            }
            tmp = dgPoint.Where(F => F.Y < Bound.Y2 - 5).ToList();
            if (tmp.Count == 1) {
                Text = "θ0";
                return true;
            }
            tmp = dgPoint.Where(F => F.Y < Bound.Y2 - 5).ToList();
            if (tmp.Count == 1) {
                Text = "θ0";
                return true;
            }
            Text = "θ";
            return true;
        }

        /// <summary>
        /// Needs exactly two points, neither IsSingle, both within 3 of X2.
        /// </summary>
        private bool setLeftKuoHao(List<FPoint> dgPoint) {
            if (dgPoint == null || !(dgPoint.Count == 2)) {
                return false;
            }
            #region 确定P1 P2的线段包 围必须是上下大小，上下大小可略有不同如（上短，下长）
            FPoint[] P = new FPoint[2];
            for (int i = 0; i < 2; i++) {
                if (dgPoint[i].IsSingle) {
                    return false;
                }
                if (Bound.X2 - 3 >= dgPoint[i].X) {
                    return false;
                }
                if (P[0] == null && dgPoint[i].Y >= Bound.Y2 - 3)
                    P[0] = dgPoint[i];
                // On a bound no more than about 6 high, one point can satisfy both tests, and the
                // two slots then share it.
                if (P[1] == null && dgPoint[i].Y <= Bound.Y1 + 3)
                    P[1] = dgPoint[i];
            }
            if (P[0] == null || P[1] == null) {
                return false;
            }
            #endregion
            // seta runs first, so a pair it accepts never reaches the bracket tests.
            if (seta(P)) return true;
            if (setLeftKH(P)) return true;
            if (setLeftZKH(P)) return true;
            if (setLeftJKH(P)) return true;
            return false;
        }

        /// <summary>
        /// XiangLin of both points is read without a null test. isKuanian is set when the upper
        /// stroke ends exactly on X1.
        /// </summary>
        private bool setLeftKH(FPoint[] fps) {
            FPoint xl = fps[0].XiangLin;
            FPoint next = fps[1].XiangLin;
            #region 判断左括号，包括矩形边框
            bool isKuanian = xl.X == Bound.X1;
            // The shape must be tall and narrow: width over height at most 0.26, so 20 by 100
            // gives 0.2 and passes. The stroke may not drop more than 0.4 × height from fps[0].
            if (isKuanian) {
                if (Bound.Height == 0) return false;
                double lv = Bound.Width / Bound.Height;
                if (lv > 0.26) return false;
                if (fps[0].Y - xl.Y > 0.4 * Bound.Height) return false;
            } else {
                if (Math.Abs(xl.X - fps[0].X) >= Bound.Width - 5) {//垂线距离不能过长
                    return false;
                }
                if (Math.Abs(xl.Y - fps[0].Y) <= 3) {//约束线段的倾斜度，不能像一条直线,倾斜数据不会超过3个单位
                    return false;
                }
            }
            // Height is non-zero here whenever isKuanian holds, because the branch above already
            // returned on zero.
            if (isKuanian && xl.X == Bound.X1) {//xl是出头的一个点
                double lv = Bound.Width / Bound.Height;
                if (lv > 0.26) return false;
                if (next.Y - fps[1].Y > 0.4 * Bound.Height) return false;
            } else {
                if (Math.Abs(next.X - fps[1].X) >= Bound.Width - 5) {//垂线距离不能过长
                    return false;
                }
                if (Math.Abs(next.Y - fps[1].Y) <= 3) {//约束线段的倾斜度，不能像一条直线,倾斜数据不会超过3个单位
                    return false;
                }
            }
            #endregion
            Text = "[";
            return true;
        }

        /// <summary>
        /// Both ends need a neighbour (Pro first) that forms a line level within 3 and longer than
        /// width - 5; width 40 needs over 35.
        /// </summary>
        private bool setLeftZKH(FPoint[] fps) {
            FPoint xl = null;
            if (fps[0].Pro != null) xl = fps[0].Pro;
            else if (fps[0].Next != null) xl = fps[0].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - fps[0].X) <= Bound.Width - 5) {//垂线距离必须较长
                return false;
            }
            if (Math.Abs(xl.Y - fps[0].Y) >= 3) {//约束线段必须像一条直线,倾斜数据不会超过3个单位
                return false;
            }

            xl = null;
            if (fps[1].Pro != null) xl = fps[1].Pro;
            else if (fps[1].Next != null) xl = fps[1].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - fps[1].X) <= Bound.Width - 5) {//垂线距离必须较长
                return false;
            }
            if (Math.Abs(xl.Y - fps[1].Y) >= 3) {//约束线段必须像一条直线,倾斜数据不会超过3个单位
                return false;
            }
            Text = "[v";
            return true;
        }

        /// <summary>
        /// Pro and Next are not null-checked here. The top arm must lead across to the left edge and
        /// then down to the bottom end.
        /// </summary>
        private bool setLeftJKH(FPoint[] fps) {
            FPoint xl = null;
            if (fps[0].Pro != null) xl = fps[0].Pro;
            else if (fps[0].Next != null) xl = fps[0].Next;
            if (xl.X > fps[0].X) {
                return false;
            }
            if (xl.IsSingle) {
                return false;
            }
            // The corner point must lie within 1 of X1, and its XiangLin must lead back to fps[1].
            if (xl.X > Bound.X1 + 1) {
                return false;
            }
            if (Math.Abs(xl.X - fps[0].X) <= Bound.Width - 5) {//垂线距离必须较长
                return false;
            }
            if (xl.XiangLin == null) {
                return false;
            }
            if (!xl.XiangLin.Equals(fps[1])) {
                return false;
            }
            Text = "[]";
            return true;
        }

        /// <summary>
        /// Mirror of setLeftKuoHao for points within 3 of X1. It tries setb, setRightKH,
        /// setRightZKH and setRightJKH in that order.
        /// </summary>
        private bool setRightKuoHao(List<FPoint> dgPoint) {
            if (dgPoint == null || !(dgPoint.Count == 2)) {
                return false;
            }
            #region 确定P1 P2的线段包 围必须是上下大小，上下大小可略有不同如（上短，下长）
            FPoint[] P = new FPoint[2];
            for (int i = 0; i < 2; i++) {
                if (dgPoint[i].IsSingle) {
                    return false;
                }
                if (Bound.X1 + 3 <= dgPoint[i].X) {
                    return false;
                }
                if (P[0] == null && dgPoint[i].Y >= Bound.Y2 - 3)
                    P[0] = dgPoint[i];
                if (P[1] == null && dgPoint[i].Y <= Bound.Y1 + 3)
                    P[1] = dgPoint[i];
            }
            if (P[0] == null || P[1] == null) {
                return false;
            }
            #endregion
            if (setb(P)) return true;
            if (setRightKH(P)) return true;
            if (setRightZKH(P)) return true;
            if (setRightJKH(P)) return true;
            return false;
        }

        /// <summary>
        /// Mirror of setLeftKH around X2, with null tests on both XiangLin points and a zero-height
        /// test in both isKuanian branches.
        /// </summary>
        private bool setRightKH(FPoint[] fps) {
            FPoint xl = fps[0].XiangLin;
            if (xl == null) {
                return false;
            }

            #region 判断右括号，包括矩形边框
            bool isKuanian = xl.X == Bound.X2;
            if (isKuanian) {
                if (Bound.Height == 0) return false;
                double lv = Bound.Width / Bound.Height;
                if (lv > 0.26) return false;
                if (fps[0].Y - xl.Y > 0.4 * Bound.Height) return false;
            } else {
                if (Math.Abs(xl.X - fps[0].X) >= Bound.Width - 5) {//垂线距离不能过长
                    return false;
                }
                if (Math.Abs(xl.Y - fps[0].Y) <= 3) {//约束线段的倾斜度，不能像一条直线,倾斜数据不会超过3个单位
                    return false;
                }
            }
            #endregion
            xl = fps[1].XiangLin;
            if (xl == null) {
                return false;
            }
            #region 判断右括号，包括矩形边框
            if (isKuanian && xl.X == Bound.X2) {//xl是出头的一个点
                if (Bound.Height == 0) return false;
                double lv = Bound.Width / Bound.Height;
                if (lv > 0.26) return false;
                if (fps[1].Y - xl.Y > 0.4 * Bound.Height) return false;
            } else {
                if (Math.Abs(xl.X - fps[1].X) >= Bound.Width - 5) {//垂线距离不能过长
                    return false;
                }
                if (Math.Abs(xl.Y - fps[1].Y) <= 3) {//约束线段的倾斜度，不能像一条直线,倾斜数据不会超过3个单位
                    return false;
                }
            }
            #endregion
            Text = "]";
            return true;
        }

        /// <summary>
        /// Mirror of setLeftZKH with a Y tolerance of 2 instead of 3; the second span test uses
        /// &lt; where the first uses &lt;=.
        /// </summary>
        private bool setRightZKH(FPoint[] fps) {
            FPoint xl = null;
            if (fps[0].Pro != null) xl = fps[0].Pro;
            else if (fps[0].Next != null) xl = fps[0].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - fps[0].X) <= Bound.Width - 5) {//垂线距离必须较长
                return false;
            }
            if (Math.Abs(xl.Y - fps[0].Y) >= 2) {//约束线段必须像一条直线,倾斜数据不会超过2个单位
                return false;
            }

            xl = null;
            if (fps[1].Pro != null) xl = fps[1].Pro;
            else if (fps[1].Next != null) xl = fps[1].Next;
            if (xl == null) {
                return false;
            }
            if (Math.Abs(xl.X - fps[1].X) < Bound.Width - 5) {//垂线距离必须较长
                return false;
            }
            if (Math.Abs(xl.Y - fps[1].Y) >= 2) {//约束线段必须像一条直线,倾斜数据不会超过2个单位
                return false;
            }
            Text = "v]";
            return true;
        }

        /// <summary>
        /// Mirror of setLeftJKH: the corner must lie within 1 of X2 and lead back to fps[1]. It
        /// shares the "[]" label, and Pro and Next are not null-tested here either.
        /// </summary>
        private bool setRightJKH(FPoint[] fps) {
            FPoint xl = null;
            if (fps[0].Pro != null) xl = fps[0].Pro;
            else if (fps[0].Next != null) xl = fps[0].Next;
            if (xl.X < fps[0].X) {
                return false;
            }
            if (xl.IsSingle) {
                return false;
            }
            if (xl.X < Bound.X2 - 1) {
                return false;
            }
            if (Math.Abs(xl.X - fps[0].X) <= Bound.Width - 5) {//垂线距离必须较长
                return false;
            }
            if (xl.XiangLin == null) {
                return false;
            }
            if (!xl.XiangLin.Equals(fps[1])) {
                return false;
            }
            Text = "[]";
            return true;
        }
        #endregion
        #region Write Read
        /// <summary>
        /// Writes one zero byte, then Text in VerClass.TxtEncoding, then the entry count as UInt16,
        /// then each entry. Bound, PCount and TxtHeight are not written. The cast keeps only the
        /// low 16 bits of the count, so 65,536 entries would be written as 0.
        /// </summary>
        internal void WriteValue(SnowFile file) {
            file.WriteByte(0);
            file.WriteText(this.Text.ToString(), VerClass.TxtEncoding);
            file.WriteUInt16((ushort)Count);
            foreach (var item in this) {
                item.WriteValue(file);
            }
        }

        /// <summary>
        /// Reads the layout WriteValue produces and ignores the leading byte. Entries are appended
        /// to any already present, and Bound keeps whatever value it had before.
        /// </summary>
        internal void ReadValue(SnowFile file) {
            file.ReadByte();
            this.Text = file.ReadText(VerClass.TxtEncoding);
            int count = file.ReadUInt16();
            for (int i = 0; i < count; i++) {
                this.Add(FPoint.ReadValue(file));
            }
        }
        #endregion
    }
}
