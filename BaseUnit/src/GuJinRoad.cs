/*
 * Models a straight stirrup run between two points. It works out a bar count from the run length,
 * the spacings in mSpec and an optional dense zone at each end, then draws the bars and labels and
 * turns its data lines into schedule rows. The constructor copies the current settings from the
 * static HuaGuJingForm values, and later edits arrive through property setters, grips and
 * ReceiveInput. getSL and Draw apply the same spacing rules, so the scheduled count matches the
 * bars drawn. OutBook merges rows from many runs through TUDTLists and TUDTList, grouped by name,
 * before writing them to a BookOutput.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BaseUnit;

public class GuJinRoad : Entity
{
    private Point2d Start;
    private Point2d End;
    private string mName;
    private BeamRing mSpec;
    private ushort mWidth;
    private ushort mHeight;
    private string mJami;
    /// <summary>
    /// Data lines that OutBook parses into schedule rows. This is null when ReadFiele read none,
    /// and the End grip shows these lines.
    /// </summary>
    private string[] mData;
    /// <summary>
    /// Unit direction from Start to End. Draw and getSL take the run length as N dotted with End -
    /// Start, so every change to Start or End must recompute N, as the constructor, MoveGripPoints,
    /// ReadFiele and Transform do.
    /// </summary>
    private Vector2d N;
    /// <summary>
    /// Gap between each end point and its nearest bar, applied at both ends by getSL and Draw.
    /// </summary>
    private int startD = 50;

    public GuJinRoad()
    {
    }

    public GuJinRoad(Point2d sp, Point2d ep)
    {
        startD = 50;
        Start = sp;
        End = ep;
        string hao = HuaGuJingForm.Hao;
        // Text.RaiseNO takes hao by ref, and the value it leaves is stored back in
        // HuaGuJingForm.Hao, so the next run created starts from that value.
        mName = Text.RaiseNO(ref hao);
        HuaGuJingForm.Hao = hao;
        mSpec = HuaGuJingForm.Spec;
        BeamSize size = HuaGuJingForm.Size;
        mWidth = (ushort)size.Width;
        mHeight = (ushort)size.Height1;
        mJami = HuaGuJingForm.Jami;
        mData = HuaGuJingForm.Data;
        N = (End - Start).Normal();
    }

    [Snow.EntityAttribute(Matching = true)]
    [DisplayName("编号")]
    [Category("箍筋")]
    public string NumString
    {
        get
        {
            return mName;
        }
        set
        {
            // Null is stored as an empty string, so Draw's check against "" leaves the name prefix
            // off the label.
            if (value == null)
            {
                mName = "";
            }
            else
            {
                mName = value.Trim();
            }
        }
    }

    [DisplayName("直径")]
    [EntityAttribute(Matching = true)]
    [Category("箍筋")]
    public string JBZJString
    {
        get
        {
            return mSpec.ToString();
        }
        set
        {
            // Text that BeamRing.Extract cannot parse leaves the current spec unchanged.
            BeamRing? o = BeamRing.Extract(ref value, false);
            if (o.HasValue)
            {
                mSpec = o.Value;
            }
        }
    }
    [Category("箍筋")]
    [EntityAttribute(Matching = true)]
    [DisplayName("截面")]
    public string JamiString
    {
        get
        {
            // Written as width x height, the same text Draw puts in the second label.
            return mWidth + "x" + mHeight;
        }
        set
        {
            // Only Width and Height1 are kept, narrowed to ushort. Unparseable text changes
            // nothing.
            BeamSize? o = BeamSize.Extract(ref value, false);
            if (o.HasValue)
            {
                mWidth = (ushort)o.Value.Width;
                mHeight = (ushort)o.Value.Height1;
            }
        }
    }

    [Category("箍筋")]
    [DisplayName("加密长度")]
    [EntityAttribute(Matching = true)]
    public string JaaString
    {
        get
        {
            // getSL and Draw pass mJami to Exp.Eval, together with the name "H" and mHeight, to
            // get the dense-zone length.
            return mJami;
        }
        set
        {
            if (value == null)
            {
                mJami = "";
            }
            else
            {
                mJami = value.Trim();
            }
        }
    }

    [Category("箍筋")]
    [DisplayName("备注")]
    public string BZstring
    {
        get
        {
            return mSpec.BZString();
        }
    }

    /// <summary>
    /// Joins the lines with newlines for the End grip's text. ReceiveInput case 3 sets this
    /// property, handing the text to HuaGuJingForm.GetData to split.
    /// </summary>
    private string DataString
    {
        get
        {
            if (mData == null)
            {
                return "";
            }
            return string.Join("\n", mData);
        }
        set
        {
            mData = HuaGuJingForm.GetData(value);
        }
    }

    /// <summary>
    /// Counts bars at spacing j across len, including both ends of the whole-spacing part; ja
    /// reports whether the leftover is at least 30% of j. Example: len 1100, j 200 gives rest 100,
    /// 1000/200 + 1 = 6 bars, and 1000 &gt;= 600 sets ja.
    /// </summary>
    private static int GetSL(int len, int j, ref bool ja)
    {
        int rest = len % j;
        len -= rest;
        int count = 0;
        if (len > 0)
        {
            count = len / j + 1;
        }
        ja = rest * 10 >= j * 3;
        return count;
    }

    /// <summary>
    /// Gives the same count as the ref overload, but a leftover of at least 30% of j adds one more
    /// bar instead of being reported. Example: len 5900, j 200 gives rest 100, 5800/200 + 1 = 30,
    /// then 1000 &gt;= 600 makes 31.
    /// </summary>
    private static int GetSL(int len, int j)
    {
        int rest = len % j;
        len -= rest;
        int count = 0;
        if (len > 0)
        {
            count = len / j + 1;
        }
        if (rest * 10 >= j * 3)
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Counts only the bars strictly between the ends of a span, because the dense zones already
    /// place the end bars: len/j - 1, plus one when the leftover is at least 30% of j. Example: len
    /// 3900, j 200 gives rest 100, 3800/200 - 1 = 18, then 19.
    /// </summary>
    private static int GetSL2(int len, int j)
    {
        int rest = len % j;
        len -= rest;
        int count = 0;
        if (len > 0)
        {
            count = len / j - 1;
            if (rest * 10 >= j * 3)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the number of bars Draw places, for use by OutBook, and a spacing below 50 yields 0.
    /// The dense branch applies only when JJ2 is set, the evaluated dense length exceeds JJ1, and
    /// two dense zones plus one JJ2 gap fit in the run. Otherwise bars run at JJ1 with startD cut
    /// from both ends.
    /// </summary>
    private int getSL()
    {
        int length = (int)(N * (End - Start));
        int spacing = mSpec.JJ1;
        if (spacing < 50)
        {
            return 0;
        }
        bool plain = true;
        if (mSpec.JJ2 != 0)
        {
            int dense = (int)Exp.Eval(mJami, false, "H", (int)mHeight);
            if (dense > spacing && dense * 2 + mSpec.JJ2 < length)
            {
                plain = false;
                // The dense length is snapped to whole JJ1 steps from startD. Example: length
                // 6000, JJ1 100, JJ2 200, dense 1000: GetSL(950, 100) gives 11 bars, dense becomes
                // 10*100 + 50 = 1050, 6000 - 2100 = 3900 remain, GetSL2 gives 19, so the total is
                // 22 + 19 = 41.
                int denseCount = GetSL(dense - startD, spacing);
                dense = (denseCount - 1) * spacing + startD;
                length -= dense * 2;
                denseCount *= 2;
                return denseCount + GetSL2(length, mSpec.JJ2);
            }
        }
        if (plain)
        {
            length -= startD * 2;
            return GetSL(length, spacing);
        }
        return 0;
    }

    public override void Draw(Geometry g)
    {
        g.DrawLine(Start, End);
        int length = (int)(N * (End - Start));
        // Each bar is drawn from point2d + v to point2d - v, so its length is twice halfWidth,
        // centred on the run line.
        int halfWidth = mWidth / 2;
        Vector2d v = N.Rotate90() * halfWidth;
        Point2d point2d = Start + N * startD;
        int spacing = mSpec.JJ1;
        // The run line is already drawn at this point, so with a spacing under 50 only the line
        // appears, with no bars or labels; this matches getSL returning 0.
        if (spacing < 50)
        {
            return;
        }
        bool plain = true;
        if (mSpec.JJ2 != 0)
        {
            int dense = (int)Exp.Eval(mJami, false, "H", (int)mHeight);
            if (dense > spacing && dense * 2 + mSpec.JJ2 < length)
            {
                plain = false;
                int count = GetSL(dense - startD, spacing);
                dense = (count - 1) * spacing + startD;
                // Dense bars are laid inward from each end, count at each end, the same count that
                // getSL doubles.
                point2d = End - N * startD;
                for (int i = 0; i < count; i++)
                {
                    g.DrawLine(point2d + v, point2d - v);
                    point2d -= N * spacing;
                }

                point2d = Start + N * startD;
                for (int j = 0; j < count; j++)
                {
                    g.DrawLine(point2d + v, point2d - v);
                    point2d += N * spacing;
                }

                // The start loop leaves point2d one step past its last bar. Stepping back puts it
                // on that bar, so the middle loop, which advances before drawing, starts JJ2
                // beyond it.
                point2d -= N * spacing;
                length -= dense * 2;
                spacing = mSpec.JJ2;
                count = GetSL2(length, spacing);
                for (int k = 0; k < count; k++)
                {
                    point2d += N * spacing;
                    g.DrawLine(point2d + v, point2d - v);
                }
            }
        }

        if (plain)
        {
            length -= startD * 2;
            bool extra = false;
            // Bars are placed from the start at JJ1. When the leftover is at least 30% of the
            // spacing, extra adds one bar at startD from End, matching the extra bar that
            // GetSL(len, j) counts.
            int count = GetSL(length, spacing, ref extra);
            for (int l = 0; l < count; l++)
            {
                g.DrawLine(point2d + v, point2d - v);
                point2d += N * spacing;
            }

            if (extra)
            {
                point2d = End - N * startD;
                g.DrawLine(point2d + v, point2d - v);
            }
        }

        point2d = Start + (End - Start) * 0.5;
        // Labels sit at the midpoint, angled along N scaled by Vector2d.Reading(N);
        // GripGuJing.Draw uses the same angle for the data text.
        int reading = Vector2d.Reading(N);
        Vector2d direction = N * reading;
        double angle = direction.Angle();
        Point3d point = point2d.To3d();
        string text = mSpec.RepString;
        if (mName != "")
        {
            text = mName + "-" + text;
        }
        // The ids passed to EditText, 1 here and 2 for the size label, match the data values that
        // ReceiveInput switches on.
        g.EditText(1);
        g.DrawString(text, point, 100.0, angle, 0.7, 1);
        g.EditText(2);
        g.DrawString(mWidth + "x" + mHeight, point, 100.0, angle, 0.7, 9);
    }

    public override void GetGripPoints(List<Grip> grips)
    {
        // Grip data 0 marks Start and 1 marks End. MoveGripPoints tests only for 0. The End grip
        // is a GripGuJing, so it also shows the data lines.
        grips.Add(new Grip(Start, 0));
        grips.Add(new GripGuJing(End, 1));
    }

    public override void MoveGripPoints(Grip g, Vector3d offset)
    {
        int num = (int)g.Data;
        if (num == 0)
        {
            Start += offset;
        }
        else
        {
            End += offset;
        }
        // Recomputed so later drawing and counting use the new direction.
        N = (End - Start).Normal();
    }

    /// <summary>
    /// data selects what txt sets: 1 sets the spec and name, 2 the section size, 3 the data lines.
    /// Returns false, leaving fields unchanged, when parsing fails for 1 or 2 or when data is any
    /// other value.
    /// </summary>
    public override bool ReceiveInput(string txt, object data)
    {
        int num = (int)data;
        switch (num)
        {
            case 1:
                txt = JB.Replace(txt, true);
                BeamRing? o = BeamRing.Extract(ref txt, true);
                if (o.HasValue)
                {
                    mSpec = o.Value;
                    int i;
                    // Takes the name from the text before the first newline, dropping trailing '-'
                    // and spaces. Without a newline, IndexOf gives -1, i starts at -2 and the name
                    // becomes empty.
                    for (i = txt.IndexOf('\n') - 1; i >= 0 &&
                        (txt[i] == '-' || txt[i] == ' '); i--)
                    {
                    }

                    if (i >= 0)
                    {
                        mName = txt.Substring(0, i + 1).Trim();
                    }
                    else
                    {
                        mName = "";
                    }

                    return true;
                }
                break;
            case 2:
                {
                    BeamSize? o2 = BeamSize.Extract(ref txt, false);
                    if (o2.HasValue)
                    {
                        mWidth = (ushort)o2.Value.Width;
                        mHeight = (ushort)o2.Value.Height1;
                        return true;
                    }

                    break;
                }
            case 3:
                DataString = txt;
                return true;
        }

        return false;
    }

    /// <summary>
    /// The field order here must match ReadFiele exactly. ReadFiele reads the leading 0 byte and
    /// discards it.
    /// </summary>
    public override void WriteFiele(SnowFile f)
    {
        base.WriteFiele(f);
        f.WriteByte(0);
        f.WritePoint2d(Start);
        f.WritePoint2d(End);
        f.WriteText(mName, Encoding.UTF8);
        f.WriteText(mJami, Encoding.UTF8);
        f.WriteObject(mSpec);
        f.WriteUInt16(mWidth);
        f.WriteUInt16(mHeight);
        // The line count is stored as one byte, so at most 100 lines are written and any beyond
        // that are dropped.
        int num = mData == null ? 0 : mData.Length;
        if (num > 100)
        {
            num = 100;
        }

        f.WriteByte((byte)num);
        for (int i = 0; i < num; i++)
        {
            f.WriteText(mData[i], Encoding.UTF8);
        }
    }

    public override void ReadFiele(SnowFile f)
    {
        base.ReadFiele(f);
        f.ReadByte();
        Start = f.ReadPoint2d();
        End = f.ReadPoint2d();
        mName = f.ReadText(Encoding.UTF8);
        mJami = f.ReadText(Encoding.UTF8);
        mSpec = f.ReadObject<BeamRing>();
        mWidth = f.ReadUInt16();
        mHeight = f.ReadUInt16();
        // A count of 0 restores mData as null, so an empty array that was written out reads back
        // as null; OutBook skips both cases alike.
        int num = f.ReadByte();
        if (num == 0)
        {
            mData = null;
        }
        else
        {
            mData = new string[num];
            for (int i = 0; i < num; i++)
            {
                mData[i] = f.ReadText(Encoding.UTF8);
            }
        }

        N = (End - Start).Normal();
    }

    /// <summary>
    /// N is rebuilt from the transformed endpoints.
    /// </summary>
    public override void Transform(Matrax3d m)
    {
        Start = Start.Transform(m);
        End = End.Transform(m);
        N = (End - Start).Normal();
    }

    /// <summary>
    /// 画箍筋: a stirrup run from its start to its end point, with the settings of HuaGuJingForm.
    /// Cancelling either pick adds nothing.
    /// </summary>
    public static void __DrawGuJinRoad(Snow.Editor e)
    {
        PromptPointResult p1 = e.GetPoint("指定起点");
        if (p1.Status != PromptStatus.OK) return;
        PromptPointResult p2 = e.GetPoint("指定终点", p1.Value);
        if (p2.Status != PromptStatus.OK) return;
        // Picks under 10 units apart add nothing.
        if ((p2.Value - p1.Value).Length() < 10) return;
        e.StartRecord();
        e.AddEntity(new GuJinRoad(p1.Value.To2d(), p2.Value.To2d()), true);
        e.EndRecord();
    }

    /// <summary>
    /// Every element of es is cast to GuJinRoad. Runs with no data lines or a bar count of 0 are
    /// skipped. Each remaining data line becomes one or two rows carrying the run's count, merged
    /// through TUDTLists and written grouped by name.
    /// </summary>
    public static void OutBook(Snow.Editor t, BookOutput book, List<object> es)
    {
        TUDTLists tUDTLists = new TUDTLists();
        for (int i = 0; i < es.Count; i++)
        {
            GuJinRoad gujingroad = (GuJinRoad)es[i];
            if (gujingroad.mData == null || gujingroad.mData.Length == 0)
            {
                continue;
            }
            int count = gujingroad.getSL();
            if (count == 0)
            {
                continue;
            }
            JB_2ZJ jbZj = gujingroad.mSpec.JbZj;
            for (int j = 0; j < gujingroad.mData.Length; j++)
            {
                string text = gujingroad.mData[j];
                // A line starting with B: the digits after the first B become the row ID, that
                // match is cut out, and every run of 2 to 4 digits in the rest becomes a length.
                // Example: "B12 300 450" gives ID "12" and lengths 300 and 450. A line without any
                // length adds no row.
                if (text[0] == 'B')
                {
                    if (!Regex.IsMatch(text, "[B](?<A>\\d+)"))
                    {
                        continue;
                    }
                    Match match = Regex.Match(text, "[B](?<A>\\d+)");
                    text = new Regex("[B](?<A>\\d+)").Replace(text, "\n", 1);
                    List<int> list = new List<int>();
                    while (true)
                    {
                        Regex regex = new Regex("\\d{2,4}");
                        if (!regex.IsMatch(text))
                        {
                            break;
                        }
                        Match match2 = regex.Match(text);
                        list.Add((int)Text.Val(match2.Value));
                        text = regex.Replace(text, "\n", 1);
                    }
                    if (list.Count <= 0)
                    {
                        continue;
                    }
                    // With two bar types the count is split: the first type gets count/2 and the
                    // second gets the rest, so 41 gives 20 and 21. The count > 1 check keeps both
                    // halves above zero.
                    if (jbZj.IsTwoType && count > 1)
                    {
                        int half = count / 2;
                        tUDTLists.Add(new TUDT(match.Groups["A"].Value, gujingroad.mName, new JB_ZJ(jbZj.JB1, jbZj.ZJ1), half, list.ToArray(), gujingroad.mSpec.BZString()));
                        tUDTLists.Add(new TUDT(match.Groups["A"].Value, gujingroad.mName, new JB_ZJ(jbZj.JB2, jbZj.ZJ2), count - half, list.ToArray(), gujingroad.mSpec.BZString()));
                    }
                    else
                    {
                        tUDTLists.Add(new TUDT(match.Groups["A"].Value, gujingroad.mName, new JB_ZJ(jbZj.JB1, jbZj.ZJ1), count, list.ToArray(), gujingroad.mSpec.BZString()));
                    }
                }
                else if (text[0] == 'L')
                {
                    // A line starting with L holds one length after the L, written under a fixed
                    // ID.
                    int length = (int)Text.Val(text.Substring(1));
                    if (jbZj.IsTwoType && count > 1)
                    {
                        int half = count / 2;
                        tUDTLists.Add(new TUDT("74220", gujingroad.mName, new JB_ZJ(jbZj.JB1, jbZj.ZJ1), half, new int[1] { length }, gujingroad.mSpec.BZString()));
                        tUDTLists.Add(new TUDT("74220", gujingroad.mName, new JB_ZJ(jbZj.JB2, jbZj.ZJ2), count - half, new int[1] { length }, gujingroad.mSpec.BZString()));
                    }
                    else
                    {
                        tUDTLists.Add(new TUDT("74220", gujingroad.mName, new JB_ZJ(jbZj.JB1, jbZj.ZJ1), count, new int[1] { length }, gujingroad.mSpec.BZString()));
                    }
                }
                else
                {
                    // Any other line is read as a section size and gives a row whose two lengths
                    // are the width and Height1. Lines that don't parse are skipped.
                    BeamSize? o = BeamSize.Extract(ref text, false);
                    if (!o.HasValue)
                    {
                        continue;
                    }
                    if (jbZj.IsTwoType && count > 1)
                    {
                        int half = count / 2;
                        tUDTLists.Add(new TUDT("74203", gujingroad.mName, new JB_ZJ(
                            jbZj.JB1, jbZj.ZJ1), half, new int[2]
                        {
                            o.Value.Width, o.Value.Height1
                        }, gujingroad.mSpec.BZString()));
                        tUDTLists.Add(new TUDT("74203", gujingroad.mName, new JB_ZJ(jbZj.JB2, jbZj.ZJ2), count - half, new int[2]
                        {
                            o.Value.Width, o.Value.Height1
                        }, gujingroad.mSpec.BZString()));
                    }
                    else
                    {
                        tUDTLists.Add(new TUDT("74203", gujingroad.mName, new JB_ZJ(jbZj.JB1, jbZj.ZJ1), count, new int[2]
                        {
                            o.Value.Width, o.Value.Height1
                        }, gujingroad.mSpec.BZString()));
                    }
                }
            }
        }
        tUDTLists.OutData(book);
    }

    /// <summary>
    /// End grip that also draws the run's data lines beside the midpoint.
    /// </summary>
    private class GripGuJing : Grip
    {
        public GripGuJing(Point2d pt, object obj) : base(pt, obj)
        {
        }

        public override void Draw(Geometry g, double z)
        {
            base.Draw(g, z);
            GuJinRoad guJinRoad = (GuJinRoad)entity;
            Point2d point2d = guJinRoad.Start.Mid(guJinRoad.End);
            Vector2d v = guJinRoad.N * Vector2d.Reading(guJinRoad.N);
            double rad = v.Angle();
            v = v.Rotate90();
            // Shifts the text 100 units across the run from the midpoint, on the side set by the
            // reading direction.
            point2d -= v * 100.0;
            g.EditText(3);
            g.DrawMString(guJinRoad.DataString, point2d.To3d(), 50.0, rad, 0.7, 9);
        }
    }

    /// <summary>
    /// One schedule row. SL is a quantity that merging adds up, so Equals does not compare it.
    /// </summary>
    private class TUDT
    {
        public string ID;

        public string Name;

        public JB_ZJ Zj;

        public int SL;

        public int[] Lens;

        public string Bz;

        public TUDT(string id, string name, JB_ZJ zj, int sl, int[] lens, string bz)
        {
            ID = id;
            Name = name;
            Zj = zj;
            SL = sl;
            Lens = lens;
            Bz = bz;
        }

        /// <summary>
        /// Rows are equal when ID, Zj, Bz and every length match. Name is left to TUDTList, whose
        /// rows all share one name, and SL is left out so that equal rows merge by adding their
        /// quantities.
        /// </summary>
        public override bool Equals(object obj)
        {
            TUDT tUDT = (TUDT)obj;
            if (Count != tUDT.Count)
            {
                return false;
            }
            if (!(tUDT.ID == ID) || !(tUDT.Zj == Zj) || !(tUDT.Bz == Bz))
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                if (Lens[i] != tUDT.Lens[i])
                {
                    return false;
                }
            }
            return true;
        }

        public int Count
        {
            get
            {
                if (Lens != null)
                {
                    return Lens.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Rows without lengths write nothing. n is true only for the first row of a group, so the
        /// name is set once per group.
        /// </summary>
        public void OutData(BookOutput book, bool n)
        {
            if (Count == 0)
            {
                return;
            }
            book.Start();
            if (n)
            {
                book.Name = Name;
            }
            book.AddBH(ID);
            book.SLJBZJ = new SL_JB_ZJ(SL, Zj.JB, Zj.ZJ);
            for (int i = 0; i < Lens.Length; i++)
            {
                book.AddLength(Lens[i], 0);
            }
            book.BeiZhu = Bz;
            book.End();
        }

        /// <summary>
        /// Orders rows with more lengths first, then by ascending ZJ as an integer. Rows that tie
        /// on both compare as 0.
        /// </summary>
        public int CompareTo(TUDT value)
        {
            if (Count != value.Count)
            {
                return -Count.CompareTo(value.Count);
            }
            if (Zj.ZJ != value.Zj.ZJ)
            {
                return Zj.ZJ.ToInt32().CompareTo(value.Zj.ZJ.ToInt32());
            }
            return 0;
        }
    }

    /// <summary>
    /// Rows that share one name. Dts holds at least the constructor's row, which the Name property
    /// reads.
    /// </summary>
    private class TUDTList
    {
        public List<TUDT> Dts = new List<TUDT>();

        public TUDTList(TUDT t)
        {
            Dts.Add(t);
        }

        public string Name
        {
            get
            {
                return Dts[0].Name;
            }
        }

        /// <summary>
        /// Returns false for a different name, so TUDTLists tries the next group. An equal row
        /// absorbs t's SL; otherwise t is appended.
        /// </summary>
        public bool Add(TUDT t)
        {
            if (t.Name != Dts[0].Name)
            {
                return false;
            }
            foreach (TUDT dt in Dts)
            {
                if (t.Equals(dt))
                {
                    dt.SL += t.SL;
                    return true;
                }
            }
            Dts.Add(t);
            return true;
        }

        public void OutData(BookOutput book)
        {
            Dts.Sort(delegate (TUDT a, TUDT b)
            {
                return a.CompareTo(b);
            });
            Dts[0].OutData(book, true);
            for (int i = 1; i < Dts.Count; i++)
            {
                Dts[i].OutData(book, false);
            }
        }
    }

    private class TUDTLists
    {
        public List<TUDTList> Dts = new List<TUDTList>();

        /// <summary>
        /// Tries each group in turn and starts a new group when none accepts the row's name.
        /// </summary>
        public void Add(TUDT t)
        {
            foreach (TUDTList dt in Dts)
            {
                if (dt.Add(t))
                {
                    return;
                }
            }
            Dts.Add(new TUDTList(t));
        }

        public void OutData(BookOutput book)
        {
            // Groups are written in the order Text.SortText gives their names, and each group's
            // rows are sorted by TUDT.CompareTo.
            Dts.Sort(delegate (TUDTList a, TUDTList b)
            {
                return Text.SortText(a.Name, b.Name);
            });
            foreach (TUDTList dt in Dts)
            {
                dt.OutData(book);
            }
        }
    }
}
