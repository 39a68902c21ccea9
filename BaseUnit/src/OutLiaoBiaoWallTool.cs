/*
 * Turns a user's selection of WallGrap and WallGrapPoint entities into an ordered list of
 * BaseLib.JianTu objects and string rows, then hands that list to BaseLib.JianTu.WriteJianTuList.
 * Draw whitens the selection inside one undo record and calls FenXi2. FenXi2 sorts the walls by
 * NumString and builds one Wall per wall. It then collapses runs of neighbouring walls whose
 * results are identical into one output block with a count. FenXi groups walls by equal NumString
 * instead. Both share the rule that each LIJIN_DATA entry belongs to the first wall, in sorted
 * order, that intersects it.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BaseUnit
{
    internal static class OutLiaoBiaoWallTool
    {
        public static void Draw(Editor t)
        {
            // The selection filter admits only WallGrap and WallGrapPoint, so every returned
            // entity lands in exactly one of the two lists below.
            var res = t.SelectEntityS("选择要输出的对象", (e) =>
            {
                return e is WallGrapPoint || e is WallGrap;
            });

            // A cancelled or failed prompt returns before any record is opened or any colour is
            // changed.
            if (res.Status != PromptStatus.OK)
            {
                return;
            }
            List<WallGrap> WS = new List<WallGrap>();
            List<WallGrapPoint> PS = new List<WallGrapPoint>();
            // The whole recolouring is bracketed by StartRecord and EndRecord, so it forms one
            // record however many entities are selected.
            t.StartRecord();
            for (int i = 0; i < res.Value.Length; i++)
            {
                if (res.Value[i] is WallGrap)
                {
                    WS.Add(res.Value[i] as WallGrap);
                }
                else if (res.Value[i] is WallGrapPoint)
                {
                    PS.Add(res.Value[i] as WallGrapPoint);
                }
                // Each RevokeModify is added before that entity's Color is set to white.
                t.AddRecord(new RevokeModify(res.Value[i]));
                res.Value[i].Color = System.Drawing.Color.White;
            }
            t.EndRecord();

            List<object> OS = new List<object>();
            // Draw always passes isT as true and sL as 0, and uses FenXi2 rather than FenXi.
            FenXi2(OS, WS, PS, true, 0);
            BaseLib.JianTu.WriteJianTuList(OS);
        }

        /// <summary>
        /// Groups walls by identical NumString and emits one block per group, with all of the
        /// group's results merged together. It empties the caller's WS list as it goes. It returns
        /// without output when WS is empty.
        /// </summary>
        internal static void FenXi(List<object> OS, List<WallGrap> WS, List<WallGrapPoint> PS, bool isT, int sL)
        {
            if (WS.Count == 0)
            {
                return;
            }
            // JIN is index-aligned with PS: JIN[i] holds the entries PS[i] produced. Entries are
            // removed as walls claim them, so later walls cannot claim the same entry.
            List<List<WallGrapPoint.LIJIN_DATA>> JIN = new List<List<WallGrapPoint.LIJIN_DATA>>();
            for (int i = 0; i < PS.Count; i++)
            {
                JIN.Add(new List<WallGrapPoint.LIJIN_DATA>());
                PS[i].GetJinData(JIN[i], isT);
            }

            // Sorting happens in place, so the caller's list order changes. Groups are then
            // emitted in MCompare order.
            WS.Sort((t1, t2) =>
            {
                return BaseLib.UtilityB.MCompare(t1.NumString, t2.NumString);
            });

            while (WS.Count > 0)
            {
                string name = WS[0].NumString;
                var S = WS.Where(q => q.NumString == name).ToList();
                // Removing every wall with this name guarantees that the loop ends and that each
                // name is handled once.
                WS.RemoveAll(q => q.NumString == name);
                if (S.Count > 1)
                {
                    // A group of 3 walls named "Q1" is labelled "Q1<3>"; a single wall keeps its
                    // plain name.
                    name += $"<{S.Count}>";
                }

                List<object> B1 = new List<object>();
                List<object> B2 = new List<object>();
                List<object> B3 = new List<object>();
                for (int i = 0; i < S.Count; i++)
                {
                    var LS = new List<SegmentLine2d>();
                    for (int j = 0; j < PS.Count; j++)
                    {
                        // Intersect adds segments to LS, which is shared across all points for
                        // this wall and later passed to GetLiaoBiao_2.
                        if (S[i].Intersect(PS[j], LS))
                        {
                            for (int k = 0; k < JIN[j].Count; k++)
                            {
                                if (S[i].Intersect(JIN[j][k]))
                                {
                                    var jtu = JIN[j][k].JTU;
                                    // Trace of the rearrangement: with LWG ["1", a], RWG r (null
                                    // or one item) and LEN [e], the result is RWG ["1", e], LWG r
                                    // and LEN [a]. The JTU object is changed in place.
                                    if (isT && jtu.LEN.Length == 1 && jtu.LWG != null)
                                    {
                                        if (jtu.RWG == null || jtu.RWG.Length == 1)
                                        {
                                            if (jtu.LWG.Length == 2 && jtu.LWG[0] == "1")
                                            {
                                                var ts1 = jtu.RWG;
                                                var ts2 = jtu.LWG[1];
                                                jtu.RWG = jtu.LWG;
                                                jtu.LWG = ts1;
                                                jtu.RWG[1] = jtu.LEN[0];
                                                jtu.LEN[0] = ts2;
                                            }
                                        }
                                    }
                                    B2.Add(jtu);
                                    // The post-decrement keeps k on the next entry after the
                                    // removal, so no entry is skipped.
                                    JIN[j].RemoveAt(k--);
                                }
                            }
                        }
                    }
                    S[i].GetLiaoBiao_1(B1, isT, sL);
                    S[i].GetLiaoBiao_2(B3, LS, isT);
                }
                B1 = BaseLib.JianTu.MergeJianTu(B1);
                B2 = BaseLib.JianTu.MergeJianTu(B2);
                // The B3 rows go through MergeJianTu only when at least one of the other two
                // results is non-null; otherwise they are output as collected.
                if (B1 != null || B2 != null)
                {
                    B3 = BaseLib.JianTu.MergeJianTu(B3);
                }

                // The group label is written once, onto the first item of the first non-empty
                // result in B1, B2, B3 order. Clearing name stops it being written again.
                if (B1 != null && name != "" && B1.Count > 0)
                {
                    (B1[0] as BaseLib.JianTu).BH = name;
                    name = "";
                }
                if (B2 != null && name != "" && B2.Count > 0)
                {
                    (B2[0] as BaseLib.JianTu).BH = name;
                    name = "";
                }
                if (B3 != null && name != "" && B3.Count > 0)
                {
                    (B3[0] as string[])[0] = name;
                    name = "";
                }
                if (B1 != null)
                {
                    OS.AddRange(B1);
                }
                if (B2 != null)
                {
                    OS.AddRange(B2);
                }
                if (B3 != null)
                {
                    OS.AddRange(B3);
                }
            }
        }

        /// <summary>
        /// Builds a Wall for each sorted wall, then emits consecutive walls that Merge accepts as
        /// one block with their count. Like FenXi, it sorts the caller's WS in place and returns
        /// with no output when WS is empty.
        /// </summary>
        internal static void FenXi2(List<object> OS, List<WallGrap> WS, List<WallGrapPoint> PS, bool isT, int sL)
        {
            if (WS.Count == 0)
            {
                return;
            }
            List<List<WallGrapPoint.LIJIN_DATA>> JS = new List<List<WallGrapPoint.LIJIN_DATA>>();
            for (int i = 0; i < PS.Count; i++)
            {
                JS.Add(new List<WallGrapPoint.LIJIN_DATA>());
                PS[i].GetJinData(JS[i], isT);
            }

            WS.Sort((t1, t2) =>
            {
                return BaseLib.UtilityB.MCompare(t1.NumString, t2.NumString);
            });

            // The walls are constructed in sorted order because each constructor removes the JS
            // entries it claims; a later wall never sees them.
            Wall[] WALLS = new Wall[WS.Count];
            for (int i = 0; i < WS.Count; i++)
            {
                WALLS[i] = new Wall(WS[i], PS, JS, isT, sL);
            }
            for (int i = 0; i < WALLS.Length; i++)
            {
                var wl = WALLS[i];
                int count = 1;
                // A wall is compared only with the walls right after it, and the first mismatch
                // ends the run. Identical walls therefore merge only when the sort leaves them
                // adjacent.
                for (int k = i + 1; k < WALLS.Length; k++)
                {
                    if (!wl.Merge(WALLS[k]))
                    {
                        break;
                    }
                    count++;
                    // Advancing i past each absorbed wall stops it from being emitted again on its
                    // own.
                    i++;
                }
                wl.GetData(OS, count);
            }
        }

        /// <summary>
        /// Holds one wall's three result lists: BS1 from GetLiaoBiao_1, BS2 from claimed JTU
        /// entries, and BS3 string rows from GetLiaoBiao_2. A null list means MergeJianTu produced
        /// nothing.
        /// </summary>
        class Wall
        {
            private string Name;
            private List<object> BS1 = new List<object>();
            private List<object> BS2 = new List<object>();
            private List<object> BS3 = new List<object>();
            /// <summary>
            /// Claims every JS entry the wall intersects from points it crosses, applying the same
            /// JTU rearrangement as FenXi. It collects intersection segments into LS for
            /// GetLiaoBiao_2, then merges each list.
            /// </summary>
            public Wall(WallGrap wall, List<WallGrapPoint> PS, List<List<WallGrapPoint.LIJIN_DATA>> JS, bool isT, int sL)
            {
                Name = wall.NumString;
                var LS = new List<SegmentLine2d>();
                for (int j = 0; j < PS.Count; j++)
                {
                    if (wall.Intersect(PS[j], LS))
                    {
                        for (int k = 0; k < JS[j].Count; k++)
                        {
                            if (wall.Intersect(JS[j][k]))
                            {
                                var jtu = JS[j][k].JTU;
                                if (isT && jtu.LEN.Length == 1 && jtu.LWG != null)
                                {
                                    if (jtu.RWG == null || jtu.RWG.Length == 1)
                                    {
                                        if (jtu.LWG.Length == 2 && jtu.LWG[0] == "1")
                                        {
                                            var ts1 = jtu.RWG;
                                            var ts2 = jtu.LWG[1];
                                            jtu.RWG = jtu.LWG;
                                            jtu.LWG = ts1;
                                            jtu.RWG[1] = jtu.LEN[0];
                                            jtu.LEN[0] = ts2;
                                        }
                                    }
                                }
                                BS2.Add(jtu);
                                JS[j].RemoveAt(k--);
                            }
                        }
                    }
                }
                wall.GetLiaoBiao_1(BS1, isT, sL);
                wall.GetLiaoBiao_2(BS3, LS, isT);

                BS1 = BaseLib.JianTu.MergeJianTu(BS1);
                BS2 = BaseLib.JianTu.MergeJianTu(BS2);
                // When both merged lists are null the constructor stops here, so BS3 keeps its
                // unmerged rows.
                if (BS1 == null && BS2 == null)
                {
                    return;
                }
                BS3 = BaseLib.JianTu.MergeJianTu(BS3);
            }

            /// <summary>
            /// Emits this wall's lists into OS with jsl as the repeat count. With jsl 3 and Name
            /// "Q1", the label is "Q1&lt;3&gt;", every JianTu gets jSL 3 and every row's element 4
            /// gains "*3".
            /// </summary>
            public void GetData(List<object> OS, int jsl)
            {
                string name = Name;
                if (jsl > 1)
                {
                    name += $"<{jsl}>";
                }
                if (BS1 != null && BS1.Count > 0)
                {
                    if (jsl > 1)
                    {
                        for (int i = 0; i < BS1.Count; i++)
                        {
                            var jtu = BS1[i] as BaseLib.JianTu;
                            // These JianTu objects are changed in place; they are not copied.
                            jtu.jSL = jsl;
                        }
                    }
                    if (name != "")
                    {
                        (BS1[0] as BaseLib.JianTu).BH = name;
                        name = "";
                    }
                    OS.AddRange(BS1);
                }
                if (BS2 != null && BS2.Count > 0)
                {
                    if (jsl > 1)
                    {
                        for (int i = 0; i < BS2.Count; i++)
                        {
                            var jtu = BS2[i] as BaseLib.JianTu;
                            jtu.jSL = jsl;
                        }
                    }
                    if (name != "")
                    {
                        (BS2[0] as BaseLib.JianTu).BH = name;
                        name = "";
                    }
                    OS.AddRange(BS2);
                }
                if (BS3 != null && BS3.Count > 0)
                {
                    if (jsl > 1)
                    {
                        for (int i = 0; i < BS3.Count; i++)
                        {
                            var s3 = BS3[i] as string[];
                            // Every BS3 row must have at least five elements for this append.
                            s3[4] += "*" + jsl;
                        }
                    }
                    if (name != "")
                    {
                        (BS3[0] as string[])[0] = name;
                    }
                    OS.AddRange(BS3);
                }
            }

            /// <summary>
            /// Two walls match only if their names are equal and each of the three lists is
            /// non-empty on both sides or empty on both sides. Non-empty lists must have equal
            /// length and match element by element in order. The method has no side effects.
            /// </summary>
            public bool Merge(Wall wall)
            {
                if (Name != wall.Name)
                {
                    return false;
                }
                if ((BS1 != null && BS1.Count > 0) != (wall.BS1 != null && wall.BS1.Count > 0))
                {
                    return false;
                }
                if ((BS2 != null && BS2.Count > 0) != (wall.BS2 != null && wall.BS2.Count > 0))
                {
                    return false;
                }
                if ((BS3 != null && BS3.Count > 0) != (wall.BS3 != null && wall.BS3.Count > 0))
                {
                    return false;
                }
                if (BS1 != null && BS1.Count > 0)
                {
                    if (BS1.Count != wall.BS1.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < BS1.Count; i++)
                    {
                        // JianTu entries are compared with isTong, position by position.
                        if (!(BS1[i] as BaseLib.JianTu).isTong(wall.BS1[i] as BaseLib.JianTu))
                        {
                            return false;
                        }
                    }
                }
                if (BS2 != null && BS2.Count > 0)
                {
                    if (BS2.Count != wall.BS2.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < BS2.Count; i++)
                    {
                        if (!(BS2[i] as BaseLib.JianTu).isTong(wall.BS2[i] as BaseLib.JianTu))
                        {
                            return false;
                        }
                    }
                }
                if (BS3 != null && BS3.Count > 0)
                {
                    if (BS3.Count != wall.BS3.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < BS3.Count; i++)
                    {
                        // String rows must have the same length and equal strings at every index.
                        string[] S1 = BS3[i] as string[];
                        string[] S2 = wall.BS3[i] as string[];
                        if (S1.Length != S2.Length)
                        {
                            return false;
                        }
                        for (int j = 0; j < S1.Length; j++)
                        {
                            if (S1[j] != S2[j])
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
        }
    }
}
