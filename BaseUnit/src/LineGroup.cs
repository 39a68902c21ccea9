/*
 * Gathers closely matching PuddleLine items into runs and turns each run into one SteelLine, which
 * is passed to the AddSteel delegate. Add admits a line only if it matches the first line's
 * direction, JB, layer and second number, lies within two of the last line's first number, and has
 * the same end types. From the third line on, add2 also requires that the lengths change at a
 * steady rate. When that rate breaks but the new line is close to the last one, add2 flushes the
 * run through NewSteel and restarts it, so one group can emit several steels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseLib;
using Grand;
namespace BaseUnit
{
    /// <summary>
    /// 多个LineGroup构成
    /// </summary>
    public class LineGroup
    {
        /// <summary>
        /// 用于添加的委托
        /// </summary>
        public Action<SteelLine> AddSteel;

        /// <summary>
        /// 存储水坑钢筋的列表
        /// </summary>
        public List<PuddleLine> PS = new List<PuddleLine>();

        /// <summary>
        /// 所需钢筋根数
        /// </summary>
        public int SL = 1;

        public LineGroup(Action<SteelLine> ad)
        {
            AddSteel = ad;
        }

        /// <summary>
        /// 向钢筋组添加线条
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Add(PuddleLine p)
        {
            if (PS.Count == 0)
            {
                PS.Add(p);
                return true;
            }
            // 必须方向一致，位置一致 
            if (p.isX != PS[0].isX || p.JB != PS[0].JB || p.Layer != PS[0].Layer) return false;

            // 编号必须一致，距离必须一定范围内
            if (p.Number[1] != PS[0].Number[1] || p.Number[0] > PS[PS.Count - 1].Number[0] + 2) return false;

            // 两端都封口
            if (p.LWgType[0] != PS.Last().LWgType[0] || p.RWgType[0] != PS.Last().RWgType[0]) return false;

            // A second line is taken without a trend check, because add2 needs two earlier lines
            // to compare. The number test above has no lower bound: after a last first number of
            // 5, 7 passes and 8 fails.
            if (PS.Count < 2)
            {
                PS.Add(p);
                return true;
            }

            if (add2(p))
                return true;

            return false;
        }

        /// <summary>
        /// 通过损坏
        /// </summary>
        /// <param name="p"></param>
        bool add2(PuddleLine p)
        {
            // 如果p的所有端点都处于同样的方向                         
            int[] lens1 = PS[PS.Count - 2].Lens(); // 前面最后一个
            int[] lens2 = PS[PS.Count - 1].Lens(); // 前面结尾那个
            int[] lens3 = p.Lens(); // 当前的

            // For each index, the step from the second-last line to the last line is compared with
            // the step from the last line to p. Lengths 100, 110, 120 give steps of 10 and 10 and
            // pass; 100, 110, 95 reverse direction and fail.
            for (int i = 0; i < lens1.Length; i++)
            {
                int dis1 = lens2[i] - lens1[i];
                int dis2 = lens3[i] - lens2[i];
                if (Math.Abs(dis2 - dis1) > 11 || (dis1 > 0 && dis2 < 0) || (dis1 < 0 && dis2 > 0))
                {
                    // On a broken trend, p can still start a new run if every length is within 10
                    // of the last line's. With 100, 110, 105 the difference is 5, so the run is
                    // split.
                    bool isHz = true;
                    for (int j = 0; j < lens1.Length; j++)
                    {
                        if (Math.Abs(lens3[j] - lens2[j]) > 10)
                        {
                            isHz = false;
                            break;
                        }
                    }
                    if (isHz)
                    {
                        // 如果组长度至少是2，去掉组的最末节点，结束当前组
                        // 从一节开始，单节的情况并不复杂
                        PuddleLine pt = PS[PS.Count - 1];
                        // The last line is removed before NewSteel so that it is not part of the
                        // emitted steel; it then opens the new run together with p.
                        PS.RemoveAt(PS.Count - 1);
                        NewSteel();
                        PS.Clear();
                        PS.Add(pt);
                        PS.Add(p);
                        return true;
                    }
                    return false;
                }
            }

            PS.Add(p);
            return true;
        }

        /// <summary>
        /// 添加钢筋
        /// </summary>
        public void NewSteel()
        {
            if (PS.Count == 0) return;

            SteelLine sl = null;
            // PS.Count is passed first, together with the first line's JB and ZJ; the other lines'
            // JB values are not read.
            SL_2JB_2ZJ Sx = new SL_2JB_2ZJ(PS.Count, PS[0].JB.JB, PS[0].JB.ZJ, default(JB), default(ZJ));

            if (PS.Count == 1)
                sl = new SteelLine(Sx, PS[0].SPt.To2d(), PS[0].EPt.To2d(), 0.5);
            else
            {
                // With several lines, the steel runs between the midpoint of the first and last
                // lines' starts and the midpoint of their ends.
                SegmentLine2d line1 = new SegmentLine2d(PS[0].SPt.To2d(), PS[PS.Count - 1].SPt.To2d());
                SegmentLine2d line2 = new SegmentLine2d(PS[0].EPt.To2d(), PS[PS.Count - 1].EPt.To2d());
                Point2d p1 = line1.MidPoint;
                Point2d p2 = line2.MidPoint;
                sl = new SteelLine(Sx, p1, p2, 0.5);

                // 这里是端点
                int len1 = PS[0].Len;
                int len2 = PS[PS.Count - 1].Len;
                // Custom end lengths are set only when the first and last lengths differ by more
                // than 20: 1500 and 1530 set both, while 1500 and 1515 leave them unset.
                if (Math.Abs(len1 - len2) > 20)
                {
                    sl.CustomLen_1 = (uint)len1;
                    sl.CustomLen_2 = (uint)len2;
                }
            }

            sl.LEnd = WgEnd(true);
            sl.REnd = WgEnd(false);

            sl.Layer = PS[0].Layer;
            // Layers whose name contains X are drawn red; all others are drawn magenta.
            sl.Color = sl.Layer.Contains("X") ? System.Drawing.Color.Red : System.Drawing.Color.Magenta;

            AddSteel(sl);
        }

        /// <summary>
        /// 根据偏移获取封头数据
        /// </summary>
        /// <param name="isL">true，取左端，false取右端</param>
        /// <returns></returns>
        public SteelEnd WgEnd(bool isL)
        {
            if (PS.Count == 0) return null;

            int[] wgtype = isL ? PS[0].LWgType : PS[0].RWgType;
            // End types come from the first line only; type 0, and any type not matched below,
            // yields null.
            if (wgtype[0] == 0) return null;

            int[] StartLens = isL ? PS[0].SLens() : PS[0].ELens();
            int[] EndLens = isL ? PS[PS.Count - 1].SLens() : PS[PS.Count - 1].ELens();

            if (wgtype[0] == 2 || wgtype[0] == 4)
            {
                // Each offset is the last line's length when it differs from the first line's by
                // more than 25, and 0 otherwise. A start of 200 with an end of 260 gives 260; with
                // an end of 210 it gives 0.
                int dv = Math.Abs(StartLens[0] - EndLens[0]) > 25 ? EndLens[0] : 0;
                // 单槽U型筋
                return SteelEnd.NewEnd(string.Format("1,1,{0},{1},{2}",
                    wgtype[1], StartLens[0], dv));
            }

            if (wgtype[0] == 8 || wgtype[0] == 12)
            {
                int dv1 = Math.Abs(StartLens[0] - EndLens[0]) > 25 ? EndLens[0] : 0;
                int dv2 = Math.Abs(StartLens[1] - EndLens[1]) > 25 ? EndLens[1] : 0;
                return SteelEnd.NewEnd(string.Format("2,1,90,{0},{1},{2},{3}",
                    StartLens[0], dv1, StartLens[1], dv2));
            }

            if (wgtype[0] == 6)
            {
                int dv1 = Math.Abs(StartLens[0] - EndLens[0]) > 25 ? EndLens[0] : 0;
                int dv2 = Math.Abs(StartLens[1] - EndLens[1]) > 25 ? EndLens[1] : 0;
                return SteelEnd.NewEnd(string.Format("2,1,{0},{1},{2},{3},{4}",
                    wgtype[1], StartLens[0], dv1, StartLens[1], dv2));
            }

            if (wgtype[0] == 14)
            {
                int dv1 = Math.Abs(StartLens[0] - EndLens[0]) > 25 ? EndLens[0] : 0;
                int dv2 = Math.Abs(StartLens[1] - EndLens[1]) > 25 ? EndLens[1] : 0;
                return SteelEnd.NewEnd(string.Format("3,1,{0},{1},{2},{3},{4}",
                    wgtype[1], StartLens[0], dv1, StartLens[1], dv2));
            }

            if (wgtype[0] == 61)
            {
                int dv1 = Math.Abs(StartLens[0] - EndLens[0]) > 25 ? EndLens[0] : 0;
                int dv2 = Math.Abs(StartLens[1] - EndLens[1]) > 25 ? EndLens[1] : 0;
                int dv3 = Math.Abs(StartLens[2] - EndLens[2]) > 25 ? EndLens[2] : 0;
                // Unlike type 16, type 61 writes its third start length negated.
                return SteelEnd.NewEnd(string.Format("4,1,{0},{1},{2},{3},{4},{5},{6}",
                    wgtype[1], StartLens[0], dv1, StartLens[1], dv2, -StartLens[2], dv3));
            }

            if (wgtype[0] == 16)
            {
                int dv1 = Math.Abs(StartLens[0] - EndLens[0]) > 25 ? EndLens[0] : 0;
                int dv2 = Math.Abs(StartLens[1] - EndLens[1]) > 25 ? EndLens[1] : 0;
                int dv3 = Math.Abs(StartLens[2] - EndLens[2]) > 25 ? EndLens[2] : 0;
                return SteelEnd.NewEnd(string.Format("4,1,{0},{1},{2},{3},{4},{5},{6}",
                    wgtype[1], StartLens[0], dv1, StartLens[1], dv2, StartLens[2], dv3));
            }

            return null;
        }
    }
}
