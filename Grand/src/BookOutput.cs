/*
 * Builds output records block by block, for two receivers. BookOutputF keeps finished BlockF
 * objects, and ToList renders each one as a seven-column string row. BookOutput keeps a list that
 * starts with a title string and then takes a hashtable for each finished Block or image. SendOut
 * hands that list on, either through shared memory and window messages or over the named pipe
 * "Roes" on a background thread. Per-block setters write to the current block, so they need Start
 * first and stop working after End; a pending Name or ExtraData is attached to the next block or
 * image and then cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Diagnostics;

using System.Runtime.InteropServices;

using System.IO.Pipes;
using System.Security.Principal;

namespace Grand
{
    /// <summary>
    /// Holds one block for BookOutputF: lengths and end pieces build up in lists, and GetBefore
    /// turns them into a row.
    /// </summary>
    internal class BlockF
    {
        /// <summary>
        /// Only the number of these entries is read in this file, by GetBefore, where any entry at
        /// all suppresses the row.
        /// </summary>
        struct JTOU
        {
            public string TYPE;

            public int LEN;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public JTOU(string t, int len)
            {
                TYPE = t;

                LEN = len;
            }
        }

        /// <summary>
        /// The number feeds N, and LEN is written into the joined length text by GetBefore.
        /// </summary>
        struct HOOT
        {
            public ushort ID;
            public string LEN;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public HOOT(ushort id, string len)
            {
                ID = id;

                LEN = len;
            }

            /// <summary>
            /// Pads ID to two digits: 7 gives "07", 12 stays "12" and 123 stays "123"; an unset
            /// HOOT gives "00".
            /// </summary>
            public string N
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    string idr = ID.ToString();

                    if (idr.Length == 1)
                        return "0" + idr;

                    return idr;
                }
            }
        }

        internal string GJM;
        internal string BZ;

        internal JB_2ZJ JBZJ;

        internal int SL;
        internal int JSL;


        /// <summary>
        /// Kept in insertion order; GetBefore needs at least one entry to produce a row.
        /// </summary>
        List<SLength> Lengths;

        List<JTOU> Jtous;

        /// <summary>
        /// SetLwg and SetRwg replace these; until then each has ID 0 and a null LEN, which
        /// StringBuilder.Append skips.
        /// </summary>
        HOOT LWG;
        HOOT RWG;

        private string LenTexe
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return string.Join(";", Lengths.Select(tt => tt.ToString()).ToArray()); }
        }

        /// <summary>
        /// Shows SL alone while JSL is below 2, otherwise both values: SL 3 and JSL 4 give
        /// "3&gt;4".
        /// </summary>
        private string SLTexe
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (JSL < 2) return SL.ToString();

                return SL + ">" + JSL;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddLength(SLength len)
        {
            Lengths.Add(len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddLength(int len1, int len2)
        {
            Lengths.Add(new SLength(len1, len2));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddJentou(string typ, int len)
        {
            Jtous.Add(new JTOU(typ, len));
        }

        /// <summary>
        /// Returns null when there are no lengths or when any end piece was added; otherwise it
        /// returns a new seven-element string array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object GetBefore()
        {
            if (Lengths.Count == 0) return null;

            if (Jtous.Count == 0)
            {
                // The fixed text is followed by both padded IDs, so IDs 3 and 12 give "左右钩0312".
                string gg = "左右钩" + LWG.N + RWG.N;

                StringBuilder sb = new StringBuilder();

                sb.Append(LWG.LEN);

                // A ';' is added only once the builder holds text, so an empty left LEN leaves no
                // leading separator; with LEN "5", lengths printing as 100 and 200 and right LEN
                // "7", the text is "5;100;200;7".
                if (sb.Length > 0) sb.Append(';');

                sb.Append(LenTexe);

                if (sb.Length > 0) sb.Append(';');

                sb.Append(RWG.LEN);

                // The last column is always empty; GJM is the block's own value, which ToList may
                // overwrite for the first row.
                return new string[] { GJM, gg, sb.ToString(), JBZJ.ToString(), this.SLTexe, BZ, "" };
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetLwg(ushort id, string len)
        {
            LWG = new HOOT(id, len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetRwg(ushort id, string len)
        {
            RWG = new HOOT(id, len);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockF()
        {
            GJM = "";

            BZ = "";

            Lengths = new List<SLength>(8);

            Jtous = new List<JTOU>(8);
        }
    }

    public class BookOutputF
    {

        /// <summary>
        /// Finished blocks, in the order End added them; ToList renders them in that order.
        /// </summary>
        List<BlockF> Blocks;

        /// <summary>
        /// Null before the first Start and after each End; every per-block setter below
        /// dereferences it.
        /// </summary>
        BlockF TU;

        /// <summary>
        /// Set through Name; ToList writes it only into the first row.
        /// </summary>
        string GJM;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BookOutputF()
        {
            Blocks = new List<BlockF>();

            GJM = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<object> ToList()
        {
            List<object> rs = new List<object>();

            for (int i = 0; i < Blocks.Count; ++i)
            {
                // Blocks whose GetBefore returns null are skipped, so row indexes need not match
                // block indexes.
                object o1 = Blocks[i].GetBefore();

                if (o1 != null) rs.Add(o1);
            }

            // Only the first row gets the name; GetBefore builds a new array on each call, so this
            // overwrite does not change the block.
            if (rs.Count > 0 && rs[0] is string[])
            {
                string[] ss = (string[])rs[0];

                ss[0] = GJM;
            }

            return rs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            // Calling Start again before End drops the unfinished block.
            TU = new BlockF();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void End()
        {
            // End without a Start adds nothing.
            if (TU == null) return;

            Blocks.Add(TU);

            TU = null;
        }



        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

                GJM = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetJBZJ(int jb, float zj)
        {
            TU.JBZJ = new JB_2ZJ((JB)jb, (ZJ)zj);
        }

        public JB_2ZJ JBZJ
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.JBZJ = value;
            }
        }

        public SL_JB_ZJ SLJBZJ
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Sets the pair and SL from one value, replacing any SL set earlier.
                TU.JBZJ = new JB_2ZJ(value.JB, value.ZJ);

                TU.SL = value.SL;
            }
        }

        public int SL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.SL = value;
            }
        }

        public int JSL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.JSL = value;
            }
        }

        public string BeiZhu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Each value replaces the remark, whereas BookOutput.BeiZhu appends later values.
                TU.BZ = value.Trim();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLwg(int id, string len)
        {
            TU.SetLwg((ushort)id, len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRwg(int id, string len)
        {
            TU.SetRwg((ushort)id, len);
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLength(SLength len)
        {
            TU.AddLength(len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLength(int len1, int len2)
        {
            TU.AddLength(len1, len2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddJentou(string typ, int len = 0)
        {
            // A leading uppercase 'T', 'S' or 'F' is passed to Text.Replace at index 0 with 套, 丝
            // or 反; null, empty and other strings go through unchanged, and any end piece makes
            // GetBefore skip this block.
            if (typ != null && typ.Length > 0)
            {
                if (typ[0] == 'T')
                    typ = Text.Replace(typ, 0, '套');
                else if (typ[0] == 'S')
                    typ = Text.Replace(typ, 0, '丝');
                else if (typ[0] == 'F')
                    typ = Text.Replace(typ, 0, '反');
            }
            TU.AddJentou(typ, len);
        }


    }

    public class BookOutput
    {
        /// <summary>
        /// Index 0 holds the title from the constructor; later items are hashtables from images and
        /// finished blocks, and SendOut sends them all as one object.
        /// </summary>
        List<object> arrL;

        Block TU;

        /// <summary>
        /// Pending name, trimmed by Name; Start, End, AddImage or InsertImage take it over and
        /// clear it.
        /// </summary>
        string GJM;

        /// <summary>
        /// Pending extra data, handed to the block by Start or End and then cleared.
        /// </summary>
        string Extra_Data;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BookOutput()
        {
            arrL = new List<object>();

            GJM = "";

            Extra_Data = "";

            arrL.Add("排单明细");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BookOutput(string id)
        {
            arrL = new List<object>();

            GJM = "";

            Extra_Data = "";

            arrL.Add(id);
        }

        /// <summary>
        /// Counts entries including the title, so it is the index the next entry will take; pass it
        /// to InsertImage to put an image there later, which moves every later entry up by one.
        /// </summary>
        public int Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return arrL.Count;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddImage(EImage image)
        {
            // A null image or null data adds nothing, and the pending name then stays pending.
            byte[] im = image == null ? null : image.GetData();

            if (im == null) return;

            Hashtable arr = new Hashtable();

            // A pending name moves onto the image entry under "#AddImage", so it no longer reaches
            // the next block.
            if (!string.IsNullOrWhiteSpace(GJM))
            {
                arr.Add("#AddImage", GJM);

                GJM = "";
            }

            arr.Add("#PictureFile_Data", im);
            
            arrL.Add(arr);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertImage(EImage image,int p)
        {
            byte[] im = image == null ? null : image.GetData();

            if (im == null) return;

            Hashtable arr = new Hashtable();

            if (!string.IsNullOrWhiteSpace(GJM))
            {

                arr.Add("#InsertImage", GJM);

                GJM ="";
            }

            arr.Add("#PictureFile_Data", im);

            // p must be from 0 to Count or List.Insert throws, and p 0 places the image before the
            // title.
            arrL.Insert(p, arr);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            // Name and extra data set before Start attach here; values set between Start and End
            // are attached in End instead.
            TU = new Block();

            if (!string.IsNullOrWhiteSpace(GJM))
            {
                TU.GJM = GJM;

                GJM ="";
            }

            if (Extra_Data != "")
            {
                TU.ExtraData = Extra_Data;

                Extra_Data = "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void End()
        {
            if (TU == null) return;

            if (! string.IsNullOrWhiteSpace(GJM))
            {
                TU.GJM = GJM;

                GJM ="";
            }

            if (Extra_Data != "")
            {
                TU.ExtraData = Extra_Data;

                Extra_Data = "";
            }

            // When Block.GetData returns null, the block is dropped; TU is cleared either way.
            Hashtable arr = TU.GetData();

            if (arr != null)
            {
                arrL.Add(arr);

                GJM = "";
            }

            TU = null;
        }



        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                GJM = value.Trim();
            }
        }


        public string ExtraData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Extra_Data = value;
            }
        }

        public JB_2ZJ JBZJ
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.JBZJ = value;
            }
        }

        public SL_JB_ZJ SLJBZJ
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.JBZJ = new JB_2ZJ(value.JB, value.ZJ);

                TU.SL = value.SL;
            }
        }

        public int SL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.SL = value;
            }
        }

        public int JSL
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.JSL = value;
            }
        }

        public string BeiZhu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The first value is trimmed on both ends, and later values lose only trailing
                // space, so " a " then " b " gives "a b".
                if (TU.BZ == "")
                {
                    TU.BZ = value.Trim();
                }
                else
                {
                    TU.BZ += value.TrimEnd();
                }
            }
        }

        public string TypeString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                TU.TypeString = value.Trim();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLwg(string t, params int[] ls)
        {
            TU.SPoint = new TypePoint(t, ls);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRwg(string t, params int[] ls)
        {
            TU.EPoint = new TypePoint(t, ls);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] [Obsolete]
        public void AddLength(SLength len)
        {
            // Reads the two values through the SLength indexer at 0 and 1 and stores them as a
            // tuple.
            TU.AddLength(new Tuple<int, int>(len[0], len[1]));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBH(string t)
        {
            TU.BH = t;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLength(int len1, int len2 = 0)
        {
            TU.AddLength(len1, len2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddJentou(string typ, int len = 0)
        {
            if (typ != null && typ.Length > 0)
            {
                // Uses the same letter mapping as BookOutputF.AddJentou; null and empty strings go
                // through unchanged.
                if (typ[0] == 'T')
                    typ = Text.Replace(typ, 0, '套');
                else if (typ[0] == 'S')
                    typ = Text.Replace(typ, 0, '丝');
                else if (typ[0] == 'F')
                    typ = Text.Replace(typ, 0, '反');
            }
            TU.AddJentou(typ, len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPoint(double x, double y, double t)
        {
            TU.Points.AddPoint(x, y, t);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddText(params string[] ts)
        {
            // Adds each string in argument order; a call with no arguments adds nothing.
            foreach (string t in ts)
                TU.AddText(t);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendOut()
        {
            // A process without a main window goes straight to the pipe path.
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

            if (handle != IntPtr.Zero)
            {
                // A non-zero reply to the first message, sent with wParam 0, selects the
                // shared-memory path; zero falls through to the pipe.
                handle = API.SendMessage(handle, 0x406, 0, 0);

                if (handle != IntPtr.Zero)
                {
                    MemoryStream ms = new MemoryStream();

                    try
                    {
                        BinaryFormatter f = new BinaryFormatter();

                        f.Serialize(ms, arrL);

                        // The mapping is opened by this fixed name and sized to the serialized
                        // byte count, so the receiver must open the same name.
                        MemoryMappedFile mmf = MemoryMappedFile.CreateOrOpen("{745F4D06-69E7-4CCC-992F-72081DCB2D37}", ms.Length, MemoryMappedFileAccess.ReadWrite);

                        try
                        {
                            MemoryMappedViewAccessor v = mmf.CreateViewAccessor(0, ms.Length);
                            try
                            {
                                // GetBuffer can return an array longer than the data, so only
                                // ms.Length bytes are copied.
                                v.WriteArray(0, ms.GetBuffer(), 0, (int)ms.Length);
                            }
                            finally
                            {
                                if (v != null) v.Dispose();
                            }

                            // The second message, with wParam 1, carries the byte count, and it is
                            // sent before mmf is disposed.
                            API.SendMessage(handle, 0x406, 1, (int)ms.Length);
                        }
                        finally
                        {
                            if (mmf != null) mmf.Dispose();
                        }
                    }
                    finally
                    {
                        if (ms != null) ms.Dispose();
                    }
                    // After the shared-memory path the pipe is not used, even when the list holds
                    // only the title.
                    return;
                }
            }
            // On the pipe path, a list holding only the title is not sent.
            if (arrL.Count < 2) return;
            
            Thread t = new Thread(new ParameterizedThreadStart(WriteRoes));
        
            // A background thread does not keep the process alive, so a send still running when
            // the process exits is cut off.
            t.IsBackground = true;
        
            t.Start(arrL);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void WriteRoes(object data)
        {
            try
            {
                // Connects to the pipe on the local machine, allowing the server to impersonate
                // this client.
                NamedPipeClientStream pipeStream = new NamedPipeClientStream(".", "Roes", PipeDirection.Out, PipeOptions.None, TokenImpersonationLevel.Impersonation);
            
                // Waits at most 5000 ms for a server; a timeout or any later failure ends in the
                // empty catch, so the data is dropped without notice.
                pipeStream.Connect(5000);

                BinaryFormatter f = new BinaryFormatter();

                f.Serialize(pipeStream, data);

                // Waits until the server has read every byte before the stream is disposed.
                pipeStream.WaitForPipeDrain();


                pipeStream.Dispose();
            }
            catch {
            
            }
        }
    }
}
