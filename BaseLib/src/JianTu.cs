/*
 * Collects rebar schedule rows from selected drawing entities, merges rows that describe the same
 * bar, and passes the result to a receiving process. JianTu holds one row: its code, note, grade,
 * counts, hook and length arrays, and join types. isTong decides whether two rows are the same
 * bar, read either forwards or end-to-end reversed. WriteList groups rows by BH, folds their
 * counts together and converts each survivor with Data. WriteArrayList serializes the rows and
 * hands them over through a shared memory mapping and window messages, or through a named pipe on
 * a background thread. OutLiaoBiaoTool.Draw prompts for entities, and RMouseDown routes each
 * entity to one of these outputs by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Grand;

namespace BaseLib
{
    public partial class JianTu
    {
        /// <summary>
        /// Rows are grouped by an exact match on this value in WriteList and isTong, and sorted
        /// through UtilityB.MCompare.
        /// </summary>
        public string BH;   //编号
        public string BZ;   //注释
        public string Hao;  //钢筋型号

        /// <summary>
        /// Rows with SL below 1 are skipped by WriteList's merge, which sets a merged-away row to
        /// 0.
        /// </summary>
        public int SL;      //剪力墙根数
        /// <summary>
        /// This counter is raised instead of SL when isSuoCi rows merge. getSL appends it only
        /// above 1: SL 4 with jSL 3 gives "4(3", while jSL 1 gives just "4".
        /// </summary>
        public int jSL; //筋套的根数

        public JB_ZJ JB;    //级别/直径
        /// <summary>
        /// Copy carries this over, but isTong does not compare it.
        /// </summary>
        public int Cang;
        /// <summary>
        /// FanXiang swaps LWG and RWG, and it reverses LEN, JSLEN and JTY, so these arrays are read
        /// from the left end.
        /// </summary>
        public string[] LWG;    //左弯勾
        public string[] RWG;    //右弯勾
        public string[] LEN;    //长度
        public int[] JSLEN;  //箍筋长度
        public JointType[] JTY; //连接方式

        /// <summary>
        /// When this is false on either row, isTong returns false, so the row is never merged. It
        /// defaults to true.
        /// </summary>
        public bool isHeBing = true;
        /// <summary>
        /// When this is set, two rows must also have equal SL to match, and merging raises jSL
        /// instead of summing SL.
        /// </summary>
        public bool isSuoCi;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private String getSL()
        {
            if (jSL > 1)
            {
                return SL + "(" + jSL;
            }

            return SL.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FanXiang()
        {
            // Turns the bar end-for-end in place. The hook arrays swap even when they are null.
            // Each non-null array is replaced by a new reversed copy, so other holders of the old
            // array don't see the change.
            string[] t;

            t = LWG;
            LWG = RWG;
            RWG = t;

            if (LEN != null)
            {
                LEN = LEN.Reverse().ToArray();
            }

            if (JSLEN != null)
            {
                JSLEN = JSLEN.Reverse().ToArray();
            }

            if (JTY != null)
            {
                JTY = JTY.Reverse().ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JianTu()
        {
            // Empty strings keep the StartsWith calls in PickBZ and the string comparisons in
            // isTong from getting null on default rows. Both counts start at 1 so a new row counts
            // as one bar.
            BH = "";
            BZ = "";
            Hao = "";
            SL = 1;
            jSL = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int MCompareNode(JianTu t1, JianTu t2)
        {
            // Used as the Sort comparer in WriteList, which orders rows by BH before grouping
            // them.
            return UtilityB.MCompare(t1.BH, t2.BH);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JianTu Copy()
        {
            // The arrays are cloned with ToArray, so changing the copy's arrays leaves this row
            // alone. JB and the strings are assigned, not cloned.
            JianTu jt = new JianTu();
            jt.BH = this.BH;
            jt.BZ = this.BZ;
            jt.SL = this.SL;
            jt.JB = this.JB;
            jt.Cang = this.Cang;
            jt.jSL = this.jSL;

            if (this.LWG != null)
            {
                jt.LWG = this.LWG.ToArray();
            }

            if (this.RWG != null)
            {
                jt.RWG = this.RWG.ToArray();
            }

            if (this.LEN != null)
            {
                jt.LEN = this.LEN.ToArray();
            }

            if (this.JSLEN != null)
            {
                jt.JSLEN = this.JSLEN.ToArray();
            }

            if (this.JTY != null)
            {
                jt.JTY = this.JTY.ToArray();
            }

            jt.isHeBing = this.isHeBing;
            jt.isSuoCi = this.isSuoCi;
            jt.Hao = this.Hao;
            return jt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PickBZ(String b1, String b2)
        {
            // Both notes must agree on carrying the "[TdJ2]" prefix. A tagged note is cut at its
            // first '>', searched from index 2, and the '>' is kept. For example, "[TdJ2]<a>x" and
            // "[TdJ2]<b>x" both become ">x" and match. A tagged note with no '>' becomes empty.
            bool a1 = b1.StartsWith("[TdJ2]");
            bool a2 = b2.StartsWith("[TdJ2]");
            if (a1 != a2)
            {
                return false;
            }

            if (a1)
            {
                int i;

                for (i = 2; i < b1.Length; i++)
                {
                    if (b1[i] == '>')
                    {
                        break;
                    }
                }

                b1 = b1.Substring(i);
            }

            if (a2)
            {
                int i;

                for (i = 2; i < b2.Length; i++)
                {
                    if (b2[i] == '>')
                    {
                        break;
                    }
                }

                b2 = b2.Substring(i);
            }

            return b1 == b2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool isTong(JianTu j2)
        {
            // Tests run cheapest first: a null argument, the merge flags, then code, grade and
            // isSuoCi, then the notes, then SL for isSuoCi rows, and last the arrays.
            if (j2 == null)
            {
                return false;
            }

            if (!isHeBing || !j2.isHeBing)
            {
                return false;
            }

            if (this.BH != j2.BH || this.JB != j2.JB || this.isSuoCi != j2.isSuoCi)
            {
                return false;
            }

            if (!PickBZ(BZ, j2.BZ))
            {
                return false;
            }

            if (this.isSuoCi && this.SL != j2.SL)
            {
                return false;
            }

            // Same orientation: each field pair goes through PickArr.
            if (PickArr(this.LWG, j2.LWG) && PickArr(this.RWG, j2.RWG)
                && PickArr(this.LEN, j2.LEN) && PickArr(this.JSLEN, j2.JSLEN) && PickArr(this.JTY, j2.JTY))
            {
                return true;
            }

            // Reversed orientation: j2 is compared as FanXiang would leave it, using reversed
            // copies, so j2 itself is not changed.
            if (PickArr(this.LWG, j2.RWG) && PickArr(this.RWG, j2.LWG) && PickArr(this.LEN, j2.LEN == null ? null : j2.LEN.Reverse().ToArray())
                && PickArr(this.JSLEN, j2.JSLEN == null ? null : j2.JSLEN.Reverse().ToArray()) && PickArr(this.JTY, j2.JTY == null ? null : j2.JTY.Reverse().ToArray()))
            {
                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteList(List<object> data)
        {
            // Moves every JianTu out of the caller's list, which is changed in place. Other
            // objects stay there for the caller's later outputs.
            List<JianTu> jts = new List<JianTu>();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] is JianTu)
                {
                    jts.Add((JianTu)data[i]);
                    // Stepping i back after RemoveAt keeps the loop from skipping the element that
                    // moves into slot i.
                    data.RemoveAt(i--);
                }
            }

            jts.Sort(delegate(JianTu t1, JianTu t2) { return MCompareNode(t1, t2); });
            List<object> ns = new List<object>();
            // Each pass takes the lowest remaining BH and pulls every row with the same BH out of
            // jts, so the loop ends when all groups are used.
            while (jts.Count > 0)
            {
                JianTu f = jts[0];
                jts.RemoveAt(0);
                List<JianTu> jtL = new List<JianTu>();
                jtL.Add(f);
                for (int i = 0; i < jts.Count; i++)
                {
                    if (jts[i].BH == f.BH)
                    {
                        jtL.Add(jts[i]);
                        jts.RemoveAt(i--);
                    }
                }

                // Each live row absorbs every later matching row, and the absorbed row gets SL 0
                // so it is skipped afterwards. Example: three matching plain rows with SL 2, 3 and
                // 1 become one row with SL 6. Three matching isSuoCi rows with SL 2 each keep SL 2
                // and reach jSL 3. The original objects are changed.
                List<JianTu> jtQ = new List<JianTu>();
                for (int i = 0; i < jtL.Count; i++)
                {
                    JianTu j = jtL[i];
                    if (j.SL < 1)
                    {
                        continue;
                    }

                    for (int i2 = i + 1; i2 < jtL.Count; i2++)
                    {
                        JianTu j2 = jtL[i2];
                        if (j2.SL < 1)
                        {
                            continue;
                        }

                        if (j.isTong(j2))
                        {
                            if (j.isSuoCi)
                            {
                                j.jSL++;
                            }
                            else
                            {
                                j.SL += j2.SL;
                            }

                            j2.SL = 0;
                        }
                    }

                    jtQ.Add(j);
                }

                for (int i = 0; i < jtQ.Count; i++)
                {
                    // The argument is true only for the first row of each BH group.
                    ns.Add(jtQ[i].Data(i == 0));
                }
            }

            // With no JianTu input nothing is sent. This means the memory-mapping path is not used
            // for an empty set.
            if (ns.Count > 0)
            {
                WriteArrayList(ns);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJianTuList(List<Object> jts)
        {
            // Non-JianTu items pass through unchanged. JianTu items are replaced by Data(true) in
            // list order, with no grouping or merging.
            if (jts.Count == 0)
            {
                return;
            }

            List<Object> ns = jts.Select(delegate(Object a) { return (a is JianTu) ? ((JianTu)a).Data(true) : a; }).ToList();
            WriteArrayList(ns);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Object> MergeJianTu(List<Object> jts)
        {
            // Overt.Merge gets two delegates: a test for whether two items match, and a combiner
            // for the pair. Items of different runtime types never match.
            return Overt.Merge(jts, delegate(Object a, Object b)
            {
                if (a.GetType() != b.GetType())
                {
                    return false;
                }

                if (a is JianTu)
                {
                    return ((JianTu)a).isTong((JianTu)b);
                }
                else if (a is String[])
                {
                    String[] s1 = (String[])a;
                    String[] s2 = (String[])b;
                    // Text rows match when they have the same length of at least 6 and every cell
                    // except index 4 is equal. Index 4 holds the count, and GetF uses the same
                    // layout.
                    if (s1.Length != s2.Length || s1.Length < 6)
                    {
                        return false;
                    }

                    for (int i = 0; i < s1.Length; i++)
                    {
                        if (i == 4)
                        {
                            continue;
                        }

                        if (s1[i] != s2[i])
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return false;
            }, delegate(Object a, Object b)
            {
                // JianTu counts add jSL for isSuoCi rows and SL otherwise. Unlike WriteList, this
                // adds b's jSL, not 1.
                if (a is JianTu)
                {
                    if (((JianTu)a).isSuoCi)
                    {
                        ((JianTu)a).jSL += ((JianTu)b).jSL;
                    }
                    else
                    {
                        ((JianTu)a).SL += ((JianTu)b).SL;
                    }
                }
                else if (a is String[])
                {
                    String[] s1 = (String[])a;
                    String[] s2 = (String[])b;
                    // The two counts are parsed with Val and summed into a's array, for example
                    // "3" and "2" give "5". a is returned, so b's values are folded into a.
                    int n1 = (int)s1[4].Val();
                    int n2 = (int)s2[4].Val();
                    n1 += n2;
                    s1[4] = n1.ToString();
                }

                return a;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteArrayList(List<Object> data)
        {
            // The first message, with wParam 0, goes to this process's main window. A non-zero
            // reply is used as the window that receives the data.
            IntPtr hwn = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            if (hwn != IntPtr.Zero)
            {
                hwn = API.SendMessage(hwn, 1030, 0, 0);
                if (hwn != IntPtr.Zero)
                {
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        //加入要存储的对象。
                        formatter.Serialize(ms, data);
                        //创建内存映射文件
                        using (System.IO.MemoryMappedFiles.MemoryMappedFile mmf = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen("JianTu", ms.Length, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.ReadWrite))
                        {
                            using (System.IO.MemoryMappedFiles.MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor(0, ms.Length))
                            {
                                // Only the first ms.Length bytes are written, because GetBuffer
                                // can return a buffer longer than the data.
                                accessor.WriteArray(0, ms.GetBuffer(), 0, (int)ms.Length);
                            }

                            // The second message, with wParam 1, carries the byte count, so the
                            // receiver knows how much of the "JianTu" mapping to read. The mapping
                            // is disposed as soon as this call returns.
                            API.SendMessage(hwn, 1030, 1, (int)ms.Length);
                        }
                    }

                    // Once the window path is taken, the pipe is not used, even for an empty list.
                    return;
                }
            }

            // The pipe fallback runs only when there is no main window or the first message
            // returned zero. Empty data is then dropped.
            if (data.Count == 0)
            {
                return;
            }

            System.Threading.Thread th;
            // Because the thread is a background thread, it does not block the caller and does not
            // keep the process alive on exit.
            th = new System.Threading.Thread(WriteRoes);
            th.IsBackground = true;
            th.Start(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteRoes(Object data)
        {
            try
            {
                // Connects to the local pipe "JianTuP" for writing and waits up to 5000 ms.
                // WaitForPipeDrain waits until the server has read the bytes before the client is
                // disposed.
                System.IO.Pipes.NamedPipeClientStream pipeClient = new System.IO.Pipes.NamedPipeClientStream(".", "JianTuP", System.IO.Pipes.PipeDirection.Out, System.IO.Pipes.PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation);
                pipeClient.Connect(5000);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                //加入要存储的对象。
                formatter.Serialize(pipeClient, data);
                pipeClient.WaitForPipeDrain();
                pipeClient.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one seven-cell text row from a count, a grade, a note, a two-part number, a
        /// length and hook lists.
        /// </summary>
        public class BookFormat
        {
            private int[] _lwg;
            private int[] _rwg;
            private int[] _len;
            private String _bz;
            private int[] _name;
            private JB_ZJ _jb;
            private int _sl;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BookFormat()
            {
                _bz = "";
                // _name always has two slots, so SetLname and SetRname can index it directly.
                _name = new int[2];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BookFormat(BookFormat f)
            {
                _bz = "";
                _name = new int[2];
                if (f._lwg != null)
                {
                    _lwg = f._lwg.ToArray();
                }

                if (f._rwg != null)
                {
                    _rwg = f._rwg.ToArray();
                }

                if (f._len != null)
                {
                    _len = f._len.ToArray();
                }

                if (f._name != null)
                {
                    _name = f._name.ToArray();
                }

                _bz = f._bz;
                _jb = f._jb;
                _sl = f._sl;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public String[] GetF()
            {
                // Until SetLen receives a positive value, no row can be produced.
                if (_len == null)
                {
                    return null;
                }

                // Cell layout: 0 empty, 1 the code, 2 the shape, 3 the grade, 4 the count, 5 the
                // note, 6 empty. Names 3 and 12 give "#0312". A name of 100 or more is not padded
                // or cut, so 123 and 4 give "#12304".
                String[] s0 = new String[6 + 1];
                s0[0] = "";
                s0[1] = "#" + (_name[0] < 10 ? "0" : "") + _name[0] + (_name[1] < 10 ? "0" : "") + _name[1];
                s0[3] = _jb.ToString();
                s0[4] = _sl.ToString();
                s0[5] = _bz.ToString();
                s0[6] = "";

                // Left hooks are written from last to first. Right hooks are written in order, and
                // only _len[0] is used. Example: _lwg {100, 200}, _len {3000}, _rwg {150} give
                // "200+100-3000-150".
                String l = "";
                if (_lwg != null)
                {
                    l = _lwg[_lwg.Length - 1].ToString();
                    for (int i = _lwg.Length - 2; i >= 0; i--)
                    {
                        l += "+" + _lwg[i];
                    }

                    l += "-";
                }

                String r = "";
                if (_rwg != null)
                {
                    r = "-" + String.Join("+", _rwg);
                }

                s0[2] = l + _len[0] + r;

                return s0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetLname(int n)
            {
                // Math.Abs throws OverflowException for int.MinValue. The same applies to
                // SetRname, SetSL and the hook setters.
                _name[0] = Math.Abs(n);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetRname(int n)
            {
                _name[1] = Math.Abs(n);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetBz(String n)
            {
                _bz = n;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetJB(JB_ZJ n)
            {
                _jb = n;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetSL(int n)
            {
                _sl = Math.Abs(n);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetLen(int n)
            {
                // A length that is zero or negative is ignored, so an earlier length stays.
                if (n <= 0)
                {
                    return;
                }

                _len = new int[] { n };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetLwg(int i, int len)
            {
                // Negative indexes and hook lengths that are zero after Abs are ignored. The first
                // hook creates a one-element array, whatever i is. Later hooks go through
                // Overt.ArrayInsertAdd at i.
                if (i < 0)
                {
                    return;
                }

                len = Math.Abs(len);
                if (len < 1)
                {
                    return;
                }

                if (_lwg == null)
                {
                    _lwg = new int[] { len };
                    return;
                }

                Overt.ArrayInsertAdd(ref _lwg, i, len);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetRwg(int i, int len)
            {
                if (i < 0)
                {
                    return;
                }

                len = Math.Abs(len);
                if (len < 1)
                {
                    return;
                }

                if (_rwg == null)
                {
                    _rwg = new int[] { len };
                    return;
                }

                Overt.ArrayInsertAdd(ref _rwg, i, len);
            }
        }
    }

    public static class OutLiaoBiaoTool
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Draw(Snow.Editor t)
        {
            // The filter runs on each candidate entity. A cancelled or failed prompt returns
            // without recording or changing anything.
            Snow.PromptEntitySResult s = t.SelectEntityS("容许选择钢筋直线、异形钢筋线、分布钢筋线", delegate(Snow.Entity e)
            {
                // The filter accepts the built-in bar types, types with a static
                // OutBook(Editor, BookOutput, List<object>), and types with a public
                // WriteSheet returning List<object>. RMouseDown handles these same three cases.
                if (e is SteelLine || e is SpecialLine || e is SteelMLine || e is SteelFenBu || e is BaseUnit.WallGrap || e is BaseUnit.WallGrapPoint)
                {
                    return true;
                }

                {
                    System.Reflection.MethodInfo A = FindAction(e);
                    if (A != null)
                    {
                        return true;
                    }
                }

                {
                    Type typ = e.GetType();
                    System.Reflection.MethodInfo M = typ.GetMethod("WriteSheet");
                    if (M != null && M.ReturnType == typeof(List<object>))
                    {
                        return true;
                    }
                }

                return false;
            });

            if (s.Status != Snow.PromptStatus.OK)
            {
                return;
            }

            // Any exception from processing is shown to the user as a message box instead of
            // propagating.
            try
            {
                RMouseDown(t, s.Value);
            }
            catch (System.Exception ER)
            {
                t.MsgBox(ER.Message, "提示");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Reflection.MethodInfo FindAction(Object e)
        {
            // GetMethod needs these exact parameter types, and the method must return void.
            // Instance methods and other overloads are not matched.
            System.Reflection.MethodInfo M = e.GetType().GetMethod("OutBook", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, new Type[] { typeof(Snow.Editor), typeof(BookOutput), typeof(List<object>) }, null);
            if (M != null && M.ReturnType == typeof(void))
            {
                return M;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Reflection.MethodInfo FindActionB(Object e)
        {
            // Same lookup as FindAction, for a public static void SendOutBookA(BookOutput,
            // Object).
            System.Reflection.MethodInfo M = e.GetType().GetMethod("SendOutBookA", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, new Type[] { typeof(BookOutput), typeof(Object) }, null);
            if (M != null && M.ReturnType == typeof(void))
            {
                return M;
            }

            return null;
        }

        /// <summary>
        /// Holds one group of selected entities that share a single runtime type, so that type's
        /// OutBook is called once with all of them.
        /// </summary>
        private class NodeP
        {
            public Type Tp;
            public List<Object> Entitys;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public NodeP()
            {
                Entitys = new List<object>();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public NodeP(Snow.Entity e)
            {
                Entitys = new List<object>();
                Entitys.Add(e);
                Tp = e.GetType();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Add(Snow.Entity e)
            {
                // Each group holds entities of exactly one runtime type, so that type's
                // OutBook receives one list of its own kind.
                if (e.GetType() != Tp)
                {
                    return false;
                }

                Entitys.Add(e);
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OutBook(Snow.Editor t, BookOutput book)
            {
                // The method is looked up from the first entity, which is valid for the whole
                // group because Add admits only that type. It is invoked as static with a null
                // target.
                System.Reflection.MethodInfo A = FindAction(Entitys[0]);
                if (A != null)
                {
                    A.Invoke(null, new object[] { t, book, Entitys });
                }
            }
        }

        private class NodePs
        {
            public List<NodeP> NS;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Add(Snow.Entity e)
            {
                // Groups are searched in creation order, and an entity of a new type starts a new
                // group. Output order therefore follows the order in which each type was first
                // selected.
                foreach (NodeP n in this.NS)
                {
                    if (n.Add(e))
                    {
                        return;
                    }
                }

                NS.Add(new NodeP(e));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void OutBook(Snow.Editor t, BookOutput book)
            {
                foreach (NodeP n in this.NS)
                {
                    n.OutBook(t, book);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public NodePs()
            {
                NS = new List<NodeP>();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RMouseDown(Snow.Editor t, Snow.Entity[] ES)
        {
            // Only entities handled here are recorded for undo and recoloured white. Wall and
            // OutBook entities set c = false and are left unchanged.
            t.StartRecord();
            // ODatas holds one list per WriteSheet entity. Datas collects everything the built-in
            // bar types add through GetLiaoBiao.
            List<List<Object>> ODatas = new List<List<object>>();
            List<Object> Datas = new List<object>();
            NodePs gap = new NodePs();
            bool c;

            List<BaseUnit.WallGrap> wg = new List<BaseUnit.WallGrap>();
            List<BaseUnit.WallGrapPoint> wgp = new List<BaseUnit.WallGrapPoint>();
            foreach (Snow.Entity e in ES)
            {
                c = true;
                if (e is SteelLine)
                {
                    ((SteelLine)e).GetLiaoBiao(Datas);
                }
                else if (e is SteelMLine)
                {
                    ((SteelMLine)e).GetLiaoBiao(Datas);
                }
                else if (e is SpecialLine)
                {
                    ((SpecialLine)e).GetLiaoBiao(Datas);
                }
                else if (e is SteelFenBu)
                {
                    ((SteelFenBu)e).GetLiaoBiao(Datas);
                }
                else if (e is BaseUnit.WallGrap)
                {
                    wg.Add(e as BaseUnit.WallGrap);
                    c = false;
                }
                else if (e is BaseUnit.WallGrapPoint)
                {
                    wgp.Add(e as BaseUnit.WallGrapPoint);
                    c = false;
                }
                else
                {
                    System.Reflection.MethodInfo A = FindAction(e);
                    if (A != null)
                    {
                        gap.Add(e);
                        c = false;
                    }
                    else
                    {
                        Type typ = e.GetType();
                        // GetMethod by name alone throws AmbiguousMatchException when the type has
                        // more than one public WriteSheet overload. Invoke passes no arguments, so
                        // a WriteSheet that takes parameters throws here.
                        System.Reflection.MethodInfo M = typ.GetMethod("WriteSheet");
                        if (M != null && M.ReturnType == typeof(List<object>))
                        {
                            Object o;
                            o = M.Invoke(e, null);
                            // Null results are skipped. The entity still has c set, so it is
                            // recoloured.
                            if (o != null)
                            {
                                ODatas.Add((List<object>)o);
                            }
                        }
                    }
                }

                if (c)
                {
                    t.AddRecord(new Snow.RevokeModify(e));
                    e.Color = System.Drawing.Color.White;
                }
            }

            // The record group is closed before any output, so a failure while sending does not
            // leave it open.
            t.EndRecord();
            // This call sends the merged bar rows and removes the JianTu items from Datas.
            JianTu.WriteList(Datas);
            if (ODatas.Count > 0)
            {
                for (int i = 0; i < ODatas.Count; i++)
                {
                    // Each WriteSheet list is sent in its own WriteArrayList call, so each one
                    // makes a separate hand-over.
                    JianTu.WriteArrayList(ODatas[i]);
                }
            }

            // Only the JianTu rows are cleared; other rows stay and go out with the wall output.
            Datas.RemoveAll(delegate(Object o) { return o is JianTu; });
            if (wg.Count > 0 || wgp.Count > 0)
            {
                // The wall entities are output together with whatever non-JianTu rows remain in
                // Datas.
                BaseUnit.WallGrap.OutBook(Datas, wg, wgp, t);
            }
            // Nothing is sent if Datas is empty at this point.
            JianTu.WriteJianTuList(Datas);

            if (gap.NS.Count > 0)
            {
                // All OutBook groups write into one BookOutput, which is sent once after every
                // group has added to it.
                BookOutput book = new BookOutput();
                gap.OutBook(t, book);
                book.SendOut();
            }
        }
    }
}
