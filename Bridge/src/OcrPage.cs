/*
 * Finds table-like groups of lines in a set of drawing entities and recognizes the text inside
 * each group. Start filters the entities to pick the most common line length as the reference set.
 * It then runs groupOcrPage twice. The first pass groups lines around each reference line, and the
 * second pass groups around parallel segments that findOtherBaseEntity derives from the first
 * pass's bases. Grouping claims entities through the shared IsUsed flag, so call order matters: a
 * line taken by one group is skipped by later groups unless trimming releases it.
 */
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Tesseract;
using System.Runtime.CompilerServices;

namespace Bridge
{
    class OcrPage
    {
        /// <summary>
        /// Every wrapped entity. guoLvTuXing removes overlong lines from it and findOtherBaseEntity
        /// removes lines already grouped, so each later step sees a smaller set.
        /// </summary>
        List<PageEntity> AllData;
        /// <summary>
        /// Reference lines: the largest same-length group picked by guoLvTuXing, which leaves it
        /// empty until that method succeeds.
        /// </summary>
        List<PageEntity> baseCanZhaoEntity;//找寻表格的
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal OcrPage(List<Entity> ents)
        {
            AllData = new List<PageEntity>();
            baseCanZhaoEntity = new List<PageEntity>();
            AllData = ents.Select(F => new PageEntity(F)).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<Entity> Start()
        {
            // Filtering must run first, because it fills baseCanZhaoEntity and strips long frame
            // lines from AllData before any grouping reads them.
            if (!guoLvTuXing())
            {
                XEOCR.ShowInfoFun("未找到表格！", 2000);
                return null;
            }
            List<PageEntity> groupBaseEnt = new List<PageEntity>();
            List<Entity> TextEntity = null;
            // Pass one fills groupBaseEnt with at most one recognized base line per direction.
            // Pass two needs these bases to derive its own bases.
            TextEntity = groupOcrPage(baseCanZhaoEntity, "当前为第一步:", groupBaseEnt, null);
            List<PageEntity> pgList = findOtherBaseEntity(groupBaseEnt);
            // Pass two runs over synthesized segments and receives pass-one text, so each group
            // can take the angle of nearby recognized text instead of its own perpendicular.
            List<Entity> textList = groupOcrPage(pgList, "当前为第二步:", null, TextEntity);
            if (textList != null && textList.Count > 0) TextEntity.AddRange(textList);
            XEOCR.ShowInfoFun("表格识别完毕", 1000);
            return TextEntity;
        }

        /// <summary>
        /// 根据识别到的框值,找出平行且与已有直线相交的所有示线
        /// </summary>
        /// <param name="groupBaseEnt">表格框</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<PageEntity> findOtherBaseEntity(List<PageEntity> groupBaseEnt)
        {
            // Lines claimed by pass one are dropped so they cannot yield candidates again.
            AllData.RemoveAll(F => F.IsUsed);
            List<PageEntity> otherBase = new List<PageEntity>();
            if (groupBaseEnt.Count == 0) return otherBase;
            foreach (var baseEnt in groupBaseEnt)
            {
                List<PageEntity> fuJin = new List<PageEntity>();
                foreach (var pg in AllData)
                {
                    // FindOther gives a segment parallel to the base for any line whose extent
                    // along the base direction is 0.85 to 1.25 times the base length.
                    var tempEnt = baseEnt.FindOther(pg);
                    if (tempEnt != null) fuJin.Add(tempEnt);
                }

                // The window spans 0.7 base length either side of the candidate's expected
                // midpoint. For a base of 40, a candidate starting at 100 has a midpoint of 120
                // and a window of 92 to 148.
                double halfLen = baseEnt.Lines[0].Len * 0.7;
                foreach (var pg in fuJin)
                {
                    if (pg.IsUsed) continue;
                    // Candidates shorter than 10 never anchor a window, but they can still be
                    // dropped by one.
                    if (pg.Lines[0].Len < 10) continue;
                    double midJL = pg.JuLi[0] + baseEnt.Lines[0].Len * 0.5;

                    List<PageEntity> temp = fuJin.Where(F =>
                    {
                        if (F.IsUsed) return false;
                        if (F.JuLi[0] < midJL - halfLen) return false;
                        if (F.JuLi[1] > midJL + halfLen) return false;
                        return true;
                    }).ToList();

                    // Within one window, candidates are sorted by perpendicular offset, and each
                    // one closer than 1.5 base lengths to its predecessor is marked used. With a
                    // base of 40 and offsets 0, 30 and 100, only 30 is dropped, since 30 < 60 but
                    // 100 - 30 = 70.
                    temp.Sort((a, b) => a.JuLi[2].CompareTo(b.JuLi[2]));
                    for (int i = 1; i < temp.Count; i++)
                    {
                        if (temp[i].JuLi[2] - temp[i - 1].JuLi[2] < baseEnt.Lines[0].Len * 1.5)
                        {
                            temp[i].IsUsed=true;
                        }
                    }

                }


                fuJin.RemoveAll(F=>F.IsUsed);
                otherBase.AddRange(fuJin);
            }
            return otherBase;
        }


        /// <summary>
        /// 根据框值，进行成组，并获取文字
        /// </summary>
        /// <param name="baseEntity"></param>
        /// <param name="tipMsg"></param>
        /// <param name="pages"></param>
        /// <param name="TextEntity"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Entity> groupOcrPage(List<PageEntity> baseEntity, string tipMsg, List<PageEntity> pages, List<Entity> TextEntity)
        {
            List<Entity> entities = new List<Entity>();
            int i = 0;
            int len = baseEntity.Count;
            // Empty input gives null rather than an empty list, and Start checks for null before
            // appending.
            if (len == 0) return null;
            foreach (PageEntity pg in baseEntity)
            {
                // The counter also advances for skipped items, so the progress text counts input
                // positions, not recognized groups.
                i++;
                // Any exception discards only the current item, and the loop goes on.
                try
                {
                    if (pg.IsUsed) continue;

                    List<PageEntity> newgrp = findFuJinEntity(pg);
                    if (newgrp == null || newgrp.Count == 1) continue;
                    XEOCR.ShowInfoFun(tipMsg + "共" + len.ToString() + "个,正在识别第" + i.ToString()
                        + "个", 1);


                    // The default text direction is the perpendicular of the base's longest
                    // segment.
                    Vector2d vn = pg.vAngle;
                    if (TextEntity != null && TextEntity.Count != 0)
                    {
                        Bound2d box = pg.Bound;
                        // The base box is enlarged by half its larger side. The first pass-one
                        // text whose SelBound contains it, within tolerance 5, supplies the angle.
                        box = UntilClass.FangDa(box, Math.Max(box.Width, box.Height) * 0.5);
                        var nms = TextEntity.Where(F => UntilClass.TContains(((OcrEditEntity)F).SelBound, box, 5)).ToList();
                        if (nms.Count != 0) vn = ((OcrEditEntity)nms[0]).TAngle;
                    }


                    XEOCR oc = new XEOCR(newgrp.Select(F => F.Entity.EntModel).ToList(), vn);
                    OcrEntityArray arr = oc.ShiBie(OcrControl.IsShuJu, true);
                    // Disposed once ToString and CalcInPt have been read.

                    string str = arr.ToString();
                    // Groups whose recognized text is blank produce no entity.
                    if (string.IsNullOrWhiteSpace(str.Trim())) { arr.Dispose(); continue; }

                    arr.CalcInPt();
                    entities.Add(new OcrEditEntity(arr.Bound, str, arr.InPt, arr.Angle, arr.TextHeight));
                    arr.Dispose();

                    if (pages != null)
                    {
                        bool wuChongFu = true;
                        foreach (var tk in pages)
                        {
                            // Bases whose longest segments are nearly parallel (absolute dot above
                            // 0.99) count as one direction, so pages keeps only the first base per
                            // direction.
                            if (Math.Abs(tk.Lines[0].Vn * pg.Lines[0].Vn) > 0.99)
                            {
                                wuChongFu = false;
                                break;
                            }
                        }
                        if (wuChongFu) pages.Add(pg);
                    }

                }
                catch (Exception)
                {
                }


            }
            return entities;
        }
        /// <summary>
        /// 查找附近可能示表格的示线
        /// </summary>
        /// <param name="baseEntity"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<PageEntity> findFuJinEntity(PageEntity baseEntity)
        {
            List<PageEntity> grp = new List<PageEntity>();
            Bound2d bound = baseEntity.Bound;

            // The search area is the base bound enlarged by 20 base lengths, and each entity
            // inside it must still pass BaoHan.
            bound = UntilClass.FangDa(bound, baseEntity.Lines[0].Len * 20);

            foreach (PageEntity model in AllData)
            {
                if (model.IsUsed || model.Entity == null) continue;
                if (!bound.Intersect(model.Bound)) continue;
                // BaoHan marks the accepted line as used and stores its perpendicular extent in
                // JuLi.
                if (baseEntity.BaoHan(model)) grp.Add(model);
            }

            if (grp.Count < 2) return grp;

            // The base gets offset 0 so it can be placed in the sorted order. It is removed again
            // before returning.
            baseEntity.IsUsed = true;
            baseEntity.JuLi = new double[2];
            grp.Add(baseEntity);


            grp.Sort((a, b) => a.JuLi[0].CompareTo(b.JuLi[0]));
            double[] jls=new double[grp.Count-1];

            double sumL = 0;
            double maxLen = baseEntity.Lines[0].Len * 0.6;
            double minLen = baseEntity.Lines[0].Len * 0.25;
            int normalCount = 0;
            for(int i = 0; i < grp.Count; i++)
            {
                // jls[i-1] is the gap between the starts of neighbours i-1 and i. Only extents
                // between 0.25 and 0.6 base lengths count toward the typical row height.
                if(i>0)jls[i-1] = grp[i].JuLi[0] - grp[i - 1].JuLi[0];
                double len = grp[i].JuLi[1] - grp[i].JuLi[0];
                if(len>=minLen&&len <= maxLen)
                {
                    sumL += len;
                    normalCount++;
                }
            }

            // The sum is divided by normalCount. With fewer than two in-range
            // extents the fallback is a third of the base length.
            double avgLen = normalCount < 2 ? baseEntity.Lines[0].Len * 0.3333 : sumL/normalCount;
            // A gap of 3.5 typical heights ends the table. For example, extents of about 20 give a
            // cut at 70.
            double cha = avgLen * 3.5;


            int index = grp.IndexOf(baseEntity);
            // Walking outward from the base, the first large gap after it releases every line
            // beyond that gap and resets IsUsed so other groups can claim them.
            for (int i = index;i< jls.Length;i++)
            {
                if(jls[i]>=cha)
                {
                    int startLen = grp.Count - 1;
                    while (startLen > i)
                    {
                            grp[startLen].IsUsed=false;
                            grp.RemoveAt(startLen);
                        startLen--;
                    }
                    break;
                }
            }

            // The first large gap before the base releases everything from the front up to that
            // gap. Indices stay valid because the trailing cut only removed items after the base.
            for (int i = index - 1; i > -1; i--)
            {
                if (jls[i] >= cha)
                {
                    while (i>-1)
                    {
                        grp[0].IsUsed = false;
                        grp.RemoveAt(0);
                        i--;
                    }
                    break;
                }
            }

            grp.Remove(baseEntity);
            return grp;
        }

        /// <summary>
        /// 过滤图形,去除掉不可能是表格的线
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool guoLvTuXing()
        {
            List<List<PageEntity>> lineEntity = new List<List<PageEntity>>();

            AllData.ForEach(F =>
            {
                // Lines are bucketed by the length of their longest segment. A line joins the
                // first bucket whose first member is within 20 of it, otherwise it starts a new
                // bucket.
                if (F.Entity.EntEnum == EntType.Line || F.Entity.EntEnum == EntType.Line1)
                {
                    bool isExis = true;
                    foreach (var j in lineEntity)
                    {
                        if (Math.Abs(j[0].Lines[0].Len - F.Lines[0].Len) < 20)
                        {
                            isExis = false;
                            j.Add(F);
                            break;
                        }
                    }
                    if (isExis) lineEntity.Add(new List<PageEntity> { F });
                }
            });

            // The most populous bucket becomes the reference set.
            lineEntity.Sort((a, b) => b.Count.CompareTo(a.Count));
            if (lineEntity.Count == 0) return false;
            // Lines and polylines longer than twice the reference length are removed as non-cell
            // lines. A reference of 50 removes anything over 100, and a reference under 10 fails
            // the filter.
            double czLen = lineEntity[0][0].Lines[0].Len * 2;
            if (czLen < 20) return false;
            AllData.RemoveAll(F => (F.Entity.EntEnum == EntType.Line
            || F.Entity.EntEnum == EntType.Line1 || F.Entity.EntEnum == EntType.Polyline)
            && F.Lines[0].Len > czLen);
            baseCanZhaoEntity = lineEntity[0];
            return true;
        }
    }
}
