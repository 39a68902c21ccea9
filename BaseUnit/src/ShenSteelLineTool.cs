/*
 * Turns selected line entities into reinforcing-bar entities (SteelLine) by gathering parallel
 * lines that overlap across one another and reducing each run of evenly aligned lines to one
 * distributed bar. Both tool classes follow the same path: wrap each entity in an mLine snapshot,
 * take the first remaining line, collect the others that KuaYue accepts, sort them by their Len
 * offset, and pass the group to FenXI. FenXI splits each group into runs whose start and end
 * points stay within 10 units of a straight row, and AddE builds and configures the bars. Static
 * fields hold settings shared by every bar the tools create, so they must be set before a command
 * runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Snow;
using BaseLib;
using Grand;

namespace BaseUnit
{
    public static class ShenSteelLineTool
    {
        /// <summary>
        /// Joint, JointText and YuanCai are read by AddE for every bar the raft command creates.
        /// </summary>
        public static JointType Joint = JointType.搭接;
        public static string JointText = "";
        public static int YuanCai = 9000;
        /// <summary>
        /// Loops until the selection prompt returns anything other than a value, so several batches
        /// can be converted in one command.
        /// </summary>
        public static void FaBanShenChenGangJin(object ob)
        {
            Editor Editor = (Editor)ob;
            while (true)
            {
                PromptEntitySResult r = Editor.SelectEntityS("选择钢筋网", e =>
                    e is FaBanLine);
                if (r.Status != PromptStatus.ES_Value)
                {
                    break;
                }
                // Geometry is copied into mLine wrappers before the entities are removed, so
                // grouping does not depend on the removed objects' positions.
                List<mLine> AllLines = r.Value.Select(e => new mLine((FaBanLine)e)).ToList();
                Editor.StartRecord();
                Editor.Remove(r.Value);
                while (AllLines.Count > 0)
                {
                    // Setting Len to 0 makes lx the zero point for the offsets KuaYue writes into
                    // each matching line. A line that goes back into AllLines gets a new Len when
                    // it is compared again.
                    mLine lx = AllLines[0]; AllLines.RemoveAt(0); lx.Len = 0;
                    // ToList runs KuaYue exactly once per line. That matters because KuaYue writes
                    // Len and may reverse the candidate as it tests it.
                    List<mLine> Buffer = AllLines.Where(d => d.KuaYue(lx)).ToList();
                    foreach (var a in Buffer)
                    {
                        AllLines.Remove(a);
                    }
                    Buffer.Add(lx);
                    Buffer = Buffer.OrderBy(d => d.Len).ToList();
                    // FenXI removes the lines it turns into bars from Buffer. Any lines left over
                    // go back into AllLines and are grouped again from scratch.
                    FenXI(Editor, Buffer);
                    if (Buffer.Count > 0)
                    {
                        AllLines.AddRange(Buffer);
                    }
                }
                // Closes the undo record that began before the source lines were removed, so the
                // removal and the new bars form one step.
                Editor.EndRecord();
                Editor.ClearSeleEntityS();
                Editor.Created(null);
                Editor.Draw();
                Editor.Commit();
            }
        }
        static void FenXI(Editor t, List<mLine> SS)
        {
            // One or two lines become separate bars in AddE, and clearing SS stops the caller from
            // queueing them again.
            if (SS.Count < 3)
            {
                AddE(t, SS);
                SS.Clear();
                return;
            }
            List<mLine> Steels = new List<mLine>();
            // ToL counts the seed lines still needed: the first sets reference points SPm and EPm,
            // and the second sets the row directions.
            int ToL = 2; Point2d SPm = new Point2d(), EPm = new Point2d();
            Vector2d oSV = new Vector2d(), oEV = new Vector2d();
            for (int i = 0; i < SS.Count; i++)
            {
                if (ToL > 0)
                {
                    if (ToL == 2)
                    {
                        Steels.Add(SS[i]);
                        SPm = SS[i].SP; EPm = SS[i].EP;
                    }
                    else if (ToL == 1)
                    {
                        Steels.Add(SS[i]);
                        var n = (SS[i].SP - SPm).Normal();
                        oSV = n.Rotate90();
                        var n1 = (SS[i].EP - EPm).Normal();
                        oEV = n1.Rotate90();
                    }
                    ToL--;
                    SS.RemoveAt(i);
                    i--;
                }
                else
                {
                    var lenS = oSV * (SS[i].SP - SPm);
                    var lenE = oEV * (SS[i].EP - EPm);
                    // Rejects a line whose start or end point lies more than 10 units off the row.
                    // Example: start points (0,0) and (0,200) give a vertical row, so (5,400)
                    // gives |lenS| = 5 and is kept, while (20,400) gives 20 and ends the run.
                    if (Math.Abs(lenS) > 10 || Math.Abs(lenE) > 10)
                    {
                        // If only two lines were gathered, the second is put back at the front of
                        // SS so it can start the next run, and the first is emitted alone. Lines
                        // after the break remain in SS for the caller.
                        if (Steels.Count == 2)
                        {
                            SS.Insert(0, Steels[1]); Steels.RemoveAt(1);
                        }
                        AddE(t, Steels);
                        return;
                    }
                    // The row direction is measured again from the first line to the newest
                    // accepted one, so each later line is checked against that chord.
                    var n = (SS[i].SP - Steels[0].SP).Normal();
                    oSV = n.Rotate90();
                    var n1 = (SS[i].EP - Steels[0].EP).Normal();
                    oEV = n1.Rotate90();
                    Steels.Add(SS[i]);
                    SS.RemoveAt(i);
                    i--;
                }
            }
            if (Steels.Count > 0)
            {
                AddE(t, Steels);
            }
        }
        private static void AddE(Editor t, List<mLine> SS)
        {
            if (SS.Count == 0)
            {
                return;
            }
            // The bar count is the number of lines, and the two values taken from JB come from the
            // first line only.
            SL_2JB_2ZJ jb = new SL_2JB_2ZJ(SS.Count, SS[0].Line.JB.JB, SS[0].Line.JB.ZJ, JB.NONE, ZJ.NONE);
            if (SS.Count == 1)
            {
                AddE(t, SS[0], new SteelLine(jb, SS[0].SP, SS[0].EP, 0.5));
                return;
            }
            else if (SS.Count == 2)
            {
                // With two lines, each becomes its own bar at its own position, and the same jb
                // object with SL set to 1 is passed to both.
                jb.SL = 1;
                AddE(t, SS[0], new SteelLine(jb, SS[0].SP, SS[0].EP, 0.5));
                AddE(t, SS[1], new SteelLine(jb, SS[1].SP, SS[1].EP, 0.5));
                return;
            }
            // With three or more lines, one bar runs between the midpoints of the outer lines'
            // ends. Example: first (0,0)-(1000,0) and last (0,400)-(1200,400) give
            // (0,200)-(1100,200). SetCustomLen receives both outer lengths.
            Point2d sp = new SegmentLine2d(SS[0].SP, SS.Last().SP).MidPoint;
            Point2d ep = new SegmentLine2d(SS[0].EP, SS.Last().EP).MidPoint;
            SteelLine jj = new SteelLine(jb, sp, ep, 0.5);
            jj.SetCustomLen(SS[0].Length, SS.Last().Length);
            AddE(t, SS[0], jj);
        }
        private static void AddE(Editor t, mLine L, SteelLine jj)
        {
            // The end shapes come from the source line, its Layer is used as the number string,
            // and the new layer name is that Layer with a fixed prefix.
            jj.LEnd = L.Line.LEnd;
            jj.REnd = L.Line.REnd;
            jj.BZstring = "";
            jj.NumString = L.Line.Layer;
            jj.Layer = "筏板" + L.Line.Layer;
            jj.YuanCai = YuanCai;
            jj.JeTouJiShuan(Joint, JointText);
            t.AddEntity(jj, true);
        }
        class mLine
        {
            /// <summary>
            /// Snapshot of a raft line: SP and EP may be swapped by KuaYue, N is the direction from
            /// SP to EP, and Len is the sort key set during grouping.
            /// </summary>
            public FaBanLine Line;
            public Point2d SP;
            public Point2d EP;
            public Point2d MP;
            public Point2d IP;
            public Vector2d N;
            public Double Len;
            public mLine(FaBanLine L)
            {
                Line = L;
                SP = L.StartPoint().To2d(); EP = L.EndPoint().To2d();
                N = (EP - SP).Normal();
                MP = IP = new SegmentLine2d(SP, EP).MidPoint;
            }
            public Boolean PinXing(mLine k)
            {
                // The 10 is passed to isParallel as its tolerance.
                return new SegmentLine2d(SP, EP).isParallel(new SegmentLine2d(k.SP, k.EP), 10);
            }
            /// <summary>
            /// Accepts this line into lx's group and orients it to match lx, writing lx.IP, this
            /// line's Len and possibly its direction.
            /// </summary>
            public Boolean KuaYue(mLine lx)
            {//筛选是否靠近的线
                // Lines whose JB values differ never share a group.
                if (Line.JB != lx.Line.JB)
                {
                    return false;
                }
                if (!PinXing(lx))
                {
                    return false;
                }
                //获取lx的IP
                Vector2d n = N.Rotate90();
                // The two % products must have opposite signs for lx.SP and lx.EP relative to this
                // line's midpoint, otherwise the line is rejected.
                Double kkk1 = n % (lx.SP - MP);
                Double kkk2 = n % (lx.EP - MP);
                if (kkk1 > 0 && kkk2 < 0)
                {
                    ;
                }
                else if (kkk1 < 0 && kkk2 > 0)
                {
                    ;
                }
                else
                {
                    return false;
                }
                kkk1 = n * (lx.SP - MP);
                kkk2 = n * (lx.EP - MP);
                // BL is the fraction along lx found by linear interpolation between the two dot
                // products, and lx.IP is placed at that fraction from lx.SP.
                double BL = kkk1 / (kkk1 - kkk2);
                lx.IP = lx.SP + (lx.EP - lx.SP) * BL;
                // This stores on the candidate, not on lx, its offset from lx measured across lx's
                // direction. The caller sorts the group by this value and sets lx's own Len to
                // zero.
                Len = lx.N.Rotate90() * (SP - lx.SP);
                // This flips this line so it runs the same way as lx. FenXI and AddE pair up start
                // points with start points, so a reversed line would skew the distributed bar. The
                // flip changes the shared object and remains in effect for later tests.
                if (lx.N * N < 0)
                {
                    Point2d sp = SP;
                    SP = EP; EP = sp; N = N.R();
                }
                return true;
            }
            /// <summary>
            /// Passes the straight SP-to-EP distance through UtilityB.GetLen_1. AddE feeds this
            /// value to SetCustomLen for the outer lines of a run.
            /// </summary>
            public int Length { get { return UtilityB.GetLen_1(((EP - SP).Length()), true); } }

        }
    }
    /// <summary>
    /// Same grouping as the raft command, but for any segment entity: bar settings come from static
    /// fields instead of the source line, ends can be shifted, and all bars are added in one batch.
    /// </summary>
    internal static class LineToSteelLineTool
    {
        #region 从直线生成钢筋
        /// <summary>
        /// GetHao, when set, supplies each bar's number string. JBZJ, LEnd and REnd are applied to
        /// every bar, and BF1 and BF2 shift the bar's start and end along its direction.
        /// </summary>
        internal static Func<String> GetHao = null;
        internal static JB_ZJ JBZJ;
        internal static JointType Joint = JointType.搭接;
        internal static string JointText = "";
        internal static int YuanCai = 9000;
        internal static int BF1 = 0, BF2 = 0;
        internal static SteelEnd LEnd = null, REnd = null;
        /// <summary>
        /// Sets the joint type, joint text and YuanCai used by the next Draw call.
        /// </summary>
        public static void SetValue(JointType jt, string jext, int yc)
        {
            Joint = jt; YuanCai = yc; JointText = jext;
        }
        /// <summary>
        /// Whether Draw removes the source lines, kept across calls.
        /// </summary>
        public static Boolean _DELLINE = true;
        public static void Draw(Editor t)
        {
            while (true)
            {
                // The prompt shows the current delete mode and the keyword that switches it.
                string pr = string.Format("选择直线\r\n{0}<输入{1}{2}>", _DELLINE ? "删除" : "不删除", _DELLINE ? "N" : "Y", _DELLINE ? "不删除" : "删除");
                PromptEntitySResult r = t.SelectEntityS(pr, e => e is ISegment2D);
                // A keyword starting with Y or N sets the delete mode and prompts again. Any other
                // keyword leaves the loop without creating bars.
                if (r.Status == PromptStatus.ES_Keyword)
                {
                    if (r.StringResult.StartsWith("Y") || r.StringResult.StartsWith("y"))
                    {
                        _DELLINE = true; continue;
                    }
                    else if (r.StringResult.StartsWith("N") || r.StringResult.StartsWith("n"))
                    {
                        _DELLINE = false; continue;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (r.Status != PromptStatus.ES_Value)
                {
                    // A cancelled or empty prompt leaves the command without changes.
                    return;
                }
                List<Entity> Steels = new List<Entity>();
                List<mLine> AllLines = r.Value.Select(e => new mLine(e)).ToList();
                while (AllLines.Count > 0)
                {
                    // lx keeps the Len of 0 from construction, because KuaYue writes Len only when
                    // it returns true, and such a line is removed at once.
                    mLine lx = AllLines[0]; AllLines.RemoveAt(0);
                    List<mLine> Buffer = AllLines.Where(d => d.KuaYue(lx)).ToList();
                    foreach (var a in Buffer)
                    {
                        AllLines.Remove(a);
                    }
                    Buffer.Add(lx);
                    Buffer = Buffer.OrderBy(d => d.Len).ToList();
                    // In this class FenXI consumes every line in Buffer, so nothing goes back into
                    // AllLines.
                    FenXI(Buffer, Steels);
                }
                // Without any bars, no undo record is opened and the source lines stay.
                if (Steels.Count == 0)
                {
                    return;
                }
                // Removal and addition share one undo record, and the break means each Draw call
                // converts a single batch.
                t.StartRecord();
                if (_DELLINE)
                {
                    t.Remove(r.Value);
                }
                t.AddEntitys(Steels);
                t.EndRecord();
                break;
            }
        }
        class mLine
        {
            public Entity Line;
            public Point2d SP;
            public Point2d EP;
            public Point2d MP;
            public Point2d IP;
            public Vector2d N;
            public Double Len;
            public mLine(Entity Lx)
            {
                // SP and EP stay at their defaults for other entity types, but Draw lets the user
                // select only ISegment2D.
                if (Lx is ISegment2D)
                {
                    var j = Lx as ISegment2D;
                    SP = j.Start; EP = j.End;
                }
                Line = Lx;
                N = (EP - SP).Normal();
                MP = IP = new SegmentLine2d(SP, EP).MidPoint;
            }
            public Boolean PinXing(mLine k)
            {
                return new SegmentLine2d(SP, EP).isParallel(new SegmentLine2d(k.SP, k.EP), 10);
            }
            /// <summary>
            /// Works as in the raft version, but with no check on bar properties, so any parallel
            /// overlapping segments can be grouped.
            /// </summary>
            public Boolean KuaYue(mLine lx)
            {
                if (!PinXing(lx))
                {
                    return false;
                }
                //获取lx的IP
                Vector2d n = N.Rotate90();
                Double kkk1 = n % (lx.SP - MP);
                Double kkk2 = n % (lx.EP - MP);
                if (kkk1 > 0 && kkk2 < 0)
                {
                    ;
                }
                else if (kkk1 < 0 && kkk2 > 0)
                {
                    ;
                }
                else
                {
                    return false;
                }
                kkk1 = n * (lx.SP - MP);
                kkk2 = n * (lx.EP - MP);
                double BL = kkk1 / (kkk1 - kkk2);
                lx.IP = lx.SP + (lx.EP - lx.SP) * BL;
                Len = lx.N.Rotate90() * (SP - lx.SP);
                if (lx.N * N < 0)
                {
                    Point2d sp = SP;
                    SP = EP; EP = sp; N = N.R();
                }
                return true;
            }
            public int Length { get { return UtilityB.GetLen_1(((EP - SP).Length()), true); } }

        }
        /// <summary>
        /// Unlike the raft version, a line that breaks the row ends the current run and starts the
        /// next one. Every line in SS therefore becomes part of a bar.
        /// </summary>
        static void FenXI(List<mLine> SS, List<Entity> Steels)
        {
            List<mLine> Liness = new List<mLine>();
            int ToL = 2; Point2d SPm = new Point2d(), EPm = new Point2d();
            Vector2d oSV = new Vector2d(), oEV = new Vector2d();
            for (int i = 0; i < SS.Count; i++)
            {
                var lx = SS[i];
                if (ToL > 0)
                {
                    if (ToL == 2)
                    {
                        Liness.Add(lx);
                        SPm = lx.SP; EPm = lx.EP;
                    }
                    else if (ToL == 1)
                    {
                        Liness.Add(lx);
                        var n = (lx.SP - Liness[0].SP).Normal();
                        oSV = n.Rotate90();
                        var n1 = (lx.EP - Liness[0].EP).Normal();
                        oEV = n1.Rotate90();
                    }
                    ToL--;
                    SS.RemoveAt(i--);
                }
                else
                {
                    var lenS = oSV * (lx.SP - SPm);
                    var lenE = oEV * (lx.EP - EPm);
                    // The same 10-unit tolerance on start and end points as the raft version.
                    if (Math.Abs(lenS) > 10 || Math.Abs(lenE) > 10)
                    {
                        AddE(Liness, Steels);
                        Liness = new List<mLine>();
                        ToL = 2;
                        // i-- together with continue makes the loop look at the same line again,
                        // now as the first seed of a new run with ToL reset to 2.
                        i--;
                        continue;
                    }
                    var n = (lx.SP - Liness[0].SP).Normal();
                    oSV = n.Rotate90();
                    var n1 = (lx.EP - Liness[0].EP).Normal();
                    oEV = n1.Rotate90();
                    Liness.Add(lx);
                    SS.RemoveAt(i--);
                }
            }
            if (Liness.Count > 0)
            {
                AddE(Liness, Steels);
            }
        }
        /// <summary>
        /// Builds one SteelLine per run. Two lines give one distributed bar here, not two separate
        /// bars as in the raft version.
        /// </summary>
        private static void AddE(List<mLine> SS, List<Entity> Steels)
        {
            if (SS.Count == 0)
            {
                return;
            }
            SL_2JB_2ZJ jb = new SL_2JB_2ZJ(SS.Count, JBZJ.JB, JBZJ.ZJ, JB.NONE, ZJ.NONE);
            SteelLine jj = null;
            if (SS.Count == 1)
            {
                // BF1 moves the start forward along N and BF2 moves the end back along N. Example:
                // (0,0)-(1000,0) with N (1,0), BF1 50 and BF2 30 gives a bar from (50,0) to
                // (970,0).
                jj = new SteelLine(jb, SS[0].SP + SS[0].N * BF1, SS[0].EP - SS[0].N * BF2, 0.5);
            }
            else
            {
                Point2d sp = new SegmentLine2d(SS[0].SP, SS.Last().SP).MidPoint + SS[0].N * BF1;
                Point2d ep = new SegmentLine2d(SS[0].EP, SS.Last().EP).MidPoint - SS[0].N * BF2;
                jj = new SteelLine(jb, sp, ep, 0.5);
                jj.SetCustomLen(SS[0].Length, SS.Last().Length);
            }
            // If GetHao is null, NumString is left as SteelLine sets it.
            if (GetHao != null)
            {
                jj.NumString = GetHao();
            }
            jj.LEnd = LEnd;
            jj.REnd = REnd;
            jj.BZstring = "";
            jj.YuanCai = YuanCai;
            // JointType.NONE skips the joint calculation entirely.
            if (Joint != JointType.NONE)
            {
                jj.JeTouJiShuan(Joint, JointText);
            }
            Steels.Add(jj);
        }
        #endregion
    }
}
