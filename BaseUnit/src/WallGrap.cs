/*
 * Models a wall as a rectangle around a centerline from start point to end point, with a label and
 * an ordered list of SteelLine children. Draw outlines it, places the label, and draws each child
 * under a pick name equal to its list index; the Pick methods map those names back into the list.
 * Grips carry int Data for the wall's own handles and Tuple<int, object> for wrapped child grips,
 * and MoveGripPoints branches on that type. WriteFiele and ReadFiele must keep the same field
 * order. GetLiaoBiao_1 and GetLiaoBiao_2 emit material-list rows, the second from the tie spec
 * parsed by LaGouFormat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Snow;
using Grand;
using System.Text.RegularExpressions;
using System.ComponentModel;
using BaseUnit;
using BaseLib;
using System.Windows.Forms;

namespace BaseUnit
{
    public class WallGrap : Entity
    {

        /// <summary>
        /// Centerline ends; Draw offsets each long edge by half of Width on either side of this
        /// line.
        /// </summary>
        Point2d startPoint, endPoint;
        /// <summary>
        /// Width reads and writes only the low 16 bits of width; Height enforces a minimum of 100,
        /// but the constructor and ReadFiele assign both fields directly.
        /// </summary>
        uint width, height;
        string name = "Que";
        /// <summary>
        /// name_X is the label position as a fraction of wall length (kept in 0..1 by SetName_X and
        /// the label grip); name_Y is a perpendicular offset in drawing units, e.g. width 200 gives
        /// 140 in the constructor.
        /// </summary>
        internal double name_X, name_Y;
        /// <summary>
        /// Tie spec text, normalized through LaGouFormat by the LaGou setter; an empty value makes
        /// GetLiaoBiao_2 return without rows.
        /// </summary>
        string laGou = "";
        /// <summary>
        /// Label is drawn and gets a grip only when this is greater than 1.
        /// </summary>
        int textHeight = 200;

        /// <summary>
        /// List index is the identity of a child: pick names, grip Data tuples, Identical and file
        /// order all rely on it.
        /// </summary>
        private List<BaseLib.SteelLine> steels = new List<BaseLib.SteelLine>();

        public WallGrap()
        {
        }
        public WallGrap(Point2d sp, Point2d ep, UInt32 w, UInt32 h)
        {
            startPoint = sp; endPoint = ep; width = w; height = h;
            name_X = 0.5;
            name_Y = w * 0.7;
            Layer = "墙水平筋";
        }
        /// <summary>
        /// Compares width, height and the children pairwise in list order; points, label and tie
        /// spec are not compared, so walls at different positions can match.
        /// </summary>
        public bool Identical(object e)
        {
            if (!(e is WallGrap)) return false;
            WallGrap et = (WallGrap)e;
            if (width != et.width || height != et.height || steels.Count != et.steels.Count) return false;
            for (int i = 0; i < steels.Count; i++)
            {
                if (!steels[i].Identical(et.steels[i])) return false;
            }
            return true;
        }

        public void AddSteelLine(SteelLine j)
        {
            steels.Add(j);
        }
        /// <summary>
        /// Removing shifts the indices of later children, so grips built earlier by GetGripPoints
        /// then point at different children.
        /// </summary>
        public void RemoveSteelLine(SteelLine j)
        {
            steels.Remove(j);
        }



        public override void Draw(Geometry g)
        {
            // normal is the unit direction along the wall: MoveGripPoints divides a dot product
            // with it by the wall length to get a 0..1 fraction.
            Vector2d d2 = endPoint - startPoint;
            Vector2d normal = d2.Normal();
            // The result of comparing Geometry.Reading against 1 is passed on to DrawLineString.
            bool isOK = Geometry.Reading(normal) == 1;

            Vector2d nn = normal.Rotate90();
            // Dividing by 2.0 keeps odd widths exact, e.g. 250 gives 125 on each side.
            double w = Width / 2.0; //墙宽
            Point2d p2 = startPoint + nn * w;
            Point2d p3 = startPoint - nn * w;
            Point2d p4 = endPoint + nn * w;
            Point2d p5 = endPoint - nn * w;
            // Two long edges first, then the two end caps.
            g.DrawLine(p2, p4);
            g.DrawLine(p3, p5);
            g.DrawLine(p2, p3);
            g.DrawLine(p4, p5);

            if (!string.IsNullOrWhiteSpace(name) && textHeight > 1)
            {

                // Label anchor: len * name_X along the wall, then name_Y across it; a 6000-long
                // wall with name_X 0.5 puts it 3000 from the start.
                double len = (endPoint - startPoint).Length();
                Point2d swp = startPoint + normal * (len * name_X);
                swp += nn * name_Y;
                g.EditText(1);
                // The baseline runs from swp - normal to swp + normal, a two-unit segment that
                // sets the text direction along the wall.
                Geometry.DrawLineString(g, name, swp - normal, swp + normal, textHeight, isOK, 0, 0.7);
            }
            for (int i = 0; i < steels.Count; i++)
            {
                // Wrapping each child in StartName(i)/EndName is what lets Editor.PickName report
                // i for the Pick methods.
                g.StartName(i);
                this.steels[i].Draw(g);
                g.EndName();
            }
        }

        /// <summary>
        /// Takes only the first name reported by the pick and uses it as a list index.
        /// </summary>
        internal SteelLine PickSteelLine(Editor sd, Bound2d box)
        {
            List<object> obj = sd.PickName(this, box);
            if (obj == null) return null;
            int index = (int)obj[0];
            return steels[index];
        }
        /// <summary>
        /// Returns every picked child in the order PickName reports them, or null when nothing was
        /// hit.
        /// </summary>
        internal SteelLine[] PickSteelLines(Editor sd, Bound2d box)
        {
            List<object> obj = sd.PickName(this, box);
            if (obj == null || obj.Count == 0) return null;
            SteelLine[] sls = new SteelLine[obj.Count];
            for (int i = 0; i < obj.Count; i++)
            {
                int index = (int)obj[i];
                sls[i] = steels[index];
            }
            return sls;
        }
        internal SteelLine PickSteelLine(Editor sd, Point3d pt)
        {
            List<Object> obj = sd.PickName(this, pt);
            if (obj == null) return null;
            int index = (int)obj[0];
            return steels[index];
        }
        internal int SteelLineCount { get { return this.steels.Count; } }
        /// <summary>
        /// i must be within 0..SteelLineCount-1.
        /// </summary>
        internal SteelLine PickSteelLine(int i)
        {
            return ((SteelLine)(this.steels[i]));
        }
        //如果输入成功 返回真

        public override bool ReceiveInput(string txt, object data)
        {
            // Child-directed input arrives as a tuple whose Item3 is the SteelLine; the same data
            // object is passed on. Any other data is unboxed as an int, and only code 1 is
            // handled: the text becomes the label through NumString, which trims it.
            if (data is Tuple<int, int, Object>)
            {
                Tuple<int, int, Object> t = (Tuple<int, int, Object>)data;
                BaseLib.SteelLine sl = (BaseLib.SteelLine)(t.Item3);
                return sl.ReceiveInput(txt, data);
            }
            int dType = (int)data;
            if (dType == 1) { NumString = txt; return true; }


            return false;
        }


        public override void WriteFiele(Snow.SnowFile f)
        {
            // Leading Int16 tag; ReadFiele consumes it before calling the base reader, so both
            // sides must keep it.
            f.WriteInt16((Int16)0);
            base.WriteFiele(f);
            f.WritePoint2d(startPoint);
            f.WritePoint2d(endPoint);
            f.WriteUInt32(width);
            f.WriteUInt32(height);
            f.WriteString(name);
            f.WriteString(laGou);
            f.WriteDouble(name_X);
            f.WriteDouble(name_Y);
            f.WriteInt32(textHeight);
            // Child count precedes the children so ReadFiele knows how many SteelLine records
            // follow.
            f.WriteInt32(steels.Count);
            for (int i = 0; i < steels.Count; i++)
            {
                steels[i].WriteFiele(f);
            }
        }
        public override void ReadFiele(SnowFile f)
        {
            // A new list is made first so reading into an existing wall does not append to its old
            // children.
            steels = new List<BaseLib.SteelLine>();

            Int16 v = f.ReadInt16();
            base.ReadFiele(f);

            startPoint = f.ReadPoint2d();
            endPoint = f.ReadPoint2d();
            width = f.ReadUInt32();
            height = f.ReadUInt32();
            name = f.ReadString();
            laGou = f.ReadString();
            name_X = f.ReadDouble();
            name_Y = f.ReadDouble();
            textHeight = f.ReadInt32();
            int count = f.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                BaseLib.SteelLine s = new BaseLib.SteelLine();
                s.ReadFiele(f);
                steels.Add(s);
            }
        }
        /// <summary>
        /// Only the points and children are transformed; width stays as is, so a scaling matrix
        /// changes length but not thickness. The label follows because it is stored relative to the
        /// centerline.
        /// </summary>
        public override void Transform(Matrax3d m)
        {

            startPoint = startPoint.Transform(m);
            endPoint = endPoint.Transform(m);
            for (int i = 0; i < steels.Count; i++)
            {
                steels[i].Transform(m);
            }
        }

        public override bool Extend(ExtendEntity e)
        {
            // Works only in keyword mode and tries every picked child, returning true when at
            // least one of them extended.
            if (!e.IsKeyword) return false;
            SteelLine[] sls = this.PickSteelLines(e.Editor, e.Bound);
            bool ok = false;
            if (sls != null)
            {
                foreach (SteelLine sl in sls)
                    if (sl.Extend(e)) ok = true;
            }
            return ok;


        }

        /// <summary>
        /// Grip Data: -1 is the label, 1 and 2 are the start corners on the + and - sides, 3 and 4
        /// the end corners; child grips follow.
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {
            Vector2d d2 = endPoint - startPoint;
            Vector2d normal = d2.Normal();
            Vector2d nn = normal.Rotate90();


            // Same condition as Draw, so a hidden label has no grip.
            if (!string.IsNullOrWhiteSpace(name) && textHeight > 1)
            {

                double len = (endPoint - startPoint).Length();
                Point2d swp = startPoint + normal * (len * name_X);
                swp += nn * name_Y;
                grips.Add(new Grip(this, swp.To3d(), -1));
            }


            double r = Width; r /= 2;

            grips.Add(new Grip(this, (startPoint + nn * r).To3d(), 1));
            grips.Add(new Grip(this, (startPoint - nn * r).To3d(), 2));
            grips.Add(new Grip(this, (endPoint + nn * r).To3d(), 3));
            grips.Add(new Grip(this, (endPoint - nn * r).To3d(), 4));


            for (int i = 0; i < steels.Count; i++)
            {

                // Child grips are collected separately so they can be rewired before being added.
                List<Grip> gs2 = new List<Grip>();

                steels[i].GetGripPoints(gs2);
                // Expects each child to return at least two grips, the first two being its start
                // and end.
                gs2[0].InputString = StartGripInput;
                gs2[1].InputString = EndGripInput;
                for (int j = 0; j < gs2.Count; j++)
                {
                    // Each child grip is retargeted to this wall and its Data wrapped as (child
                    // index, original Data); StartGripInput, EndGripInput and MoveGripPoints
                    // unwrap that index.
                    gs2[j].MoveGripPoints = MoveGripPoints_End;
                    gs2[j].entity = this;
                    gs2[j].Data = new Tuple<int, object>(i, gs2[j].Data);
                }
                grips.AddRange(gs2);
            }

        }
        /// <summary>
        /// Looks up the child from the wrapped index and hands off to SteelLine's own start handler
        /// with that child.
        /// </summary>
        static bool StartGripInput(Entity e, Grip g, string txt, Point3d pf)
        {
            WallGrap wall = (WallGrap)e;
            Tuple<int, object> t = (Tuple<int, object>)g.Data;
            BaseLib.SteelLine sl = wall.steels[t.Item1];
            return BaseLib.SteelLine.StartGripInput(sl, g, txt, pf);
        }
        static bool EndGripInput(Entity e, Grip g, string txt, Point3d pf)
        {
            WallGrap wall = (WallGrap)e;
            Tuple<int, object> t = (Tuple<int, object>)g.Data;
            BaseLib.SteelLine sl = wall.steels[t.Item1];
            return BaseLib.SteelLine.EndGripInput(sl, g, txt, pf);
        }


        public override void MoveGripPoints(Grip g, Vector3d offset)
        {

            if (g.Data is int)
            {

                int i = (int)g.Data;
                Vector2d d2 = endPoint - startPoint;
                Vector2d normal = d2.Normal();

                // Label grip: the along-wall component of the drop point divided by the length
                // gives name_X, clamped to 0..1; the across component becomes name_Y unclamped. On
                // a wall from (0,0) to (6000,0), a drop at (4500,300) gives name_X 0.75 and a
                // name_Y of magnitude 300.
                if (i == -1)
                {
                    Point2d ps = (g.Point + offset).To2d();
                    double y1 = normal * (ps - startPoint);
                    name_X = y1 / (endPoint - startPoint).Length();
                    if (name_X < 0) name_X = 0;
                    if (name_X > 1) name_X = 1;



                    name_Y = normal.Rotate90() * (ps - startPoint);
                    return;

                }


                // Corner grips: the dragged corner moves while the corner on the same side at the
                // other end (e0) stays fixed. That side line is rebuilt from e0 to the moved
                // corner, and the centerline is offset back by half the width, so thickness is
                // kept while the wall may rotate and change length.
                if (i > 0 && i < 5)
                {
                    double r = Width; r /= 2;
                    Vector2d n90 = normal.Rotate90();

                    Point2d s0 = new Point2d(); Point2d e0 = new Point2d();
                    Vector2d wj1 = normal; Vector2d wj2 = normal;
                    // In cases 1 and 2 wj2 runs from the end-side corner toward the start, and wj1
                    // is normal.R(); cases 3 and 4 keep wj1 as normal and measure wj2 from the
                    // start-side corner.
                    if (i == 1)
                    {
                        s0 = startPoint + n90 * r;
                        e0 = endPoint + n90 * r;
                        s0 = s0 + offset.To2d();
                        wj2 = (s0 - e0).Normal();

                        wj1 = normal.R();

                        startPoint = s0 + wj2.Rotate90() * r;
                        endPoint = e0 + wj2.Rotate90() * r;
                    }
                    if (i == 3)
                    {
                        e0 = startPoint + n90 * r;
                        s0 = endPoint + n90 * r;
                        s0 = s0 + offset.To2d();
                        wj2 = (s0 - e0).Normal();

                        startPoint = e0 - wj2.Rotate90() * r;
                        endPoint = s0 - wj2.Rotate90() * r;
                    }
                    if (i == 2)
                    {
                        s0 = startPoint - n90 * r;
                        e0 = endPoint - n90 * r;
                        s0 = s0 + offset.To2d();
                        wj2 = (s0 - e0).Normal();
                        wj1 = normal.R();
                        startPoint = s0 - wj2.Rotate90() * r;
                        endPoint = e0 - wj2.Rotate90() * r;
                    }
                    if (i == 4)
                    {
                        e0 = startPoint - n90 * r;
                        s0 = endPoint - n90 * r;
                        s0 = s0 + offset.To2d();
                        wj2 = (s0 - e0).Normal();

                        startPoint = e0 + wj2.Rotate90() * r;
                        endPoint = s0 + wj2.Rotate90() * r;
                    }
                    // Angle between the old and new directions; clamping the dot product to [-1,
                    // 1] keeps rounding from producing NaN in Acos.
                    double d = Math.Acos(Math.Max(-1.0, Math.Min(1.0, wj1 * wj2)));
                    // Children are moved so e0 is at the origin, rotated by d about the axis wj1 %
                    // wj2 (its sign picks the turning direction), then moved back, turning them
                    // with the wall about the fixed corner.
                    Matrax3d m = Matrax3d.CreateTranslated(new Vector3d(e0.X, e0.Y, 0));
                    Matrax3d m0 = Matrax3d.CreateTranslated(new Vector3d(-e0.X, -e0.Y, 0));
                    Matrax3d r0 = Matrax3d.CreateRotate(new Vector3d(0, 0, wj1 % wj2), d);
                    // When d is 0 (a pure stretch along the wall) the children are left in place.
                    for (int j = 0; j < steels.Count && d > 0; j++)
                    {
                        steels[j].Transform(m0);
                        steels[j].Transform(r0);
                        steels[j].Transform(m);
                    }


                    return;
                }
            }
            else if (g.Data is Tuple<int, object>)
            {
                // Data is swapped to the child's own value so the child sees the grip it produced,
                // then the wrapper is restored so later moves still find the index.
                Tuple<int, object> t = (Tuple<int, object>)g.Data;
                g.Data = t.Item2;
                steels[t.Item1].MoveGripPoints(g, offset);
                g.Data = t;
            }
        }

        bool MoveGripPoints_End(Entity e, Grip g, Vector3d offset)
        {

            // Item1 0 with Item2 0 or 1 is a child end grip, moved only along the child's own
            // direction with the other end fixed and accepted only if the new length is at least
            // 100. A child from (0,0) to (1000,0) with its end dragged by (50,80) ends at
            // (1050,0); a drag of (-950,0) gives 50 and is ignored.
            if (g.Data is Tuple<int, int>)
            {
                Tuple<int, int> da = (Tuple<int, int>)g.Data;
                if (da.Item1 == 0 && (da.Item2 == 0 || da.Item2 == 1))
                {
                    BaseLib.SteelLine s = (BaseLib.SteelLine)e;
                    Vector2d d2 = s.EndPoint - s.StartPoint;
                    Vector2d nn = d2.Normal();
                    if (da.Item2 == 0)
                    {
                        nn = nn.R();
                        Point2d p = s.StartPoint + offset;
                        double d = nn * (p - s.EndPoint);
                        if (d >= 100)
                            s.StartPoint = s.EndPoint + nn * d;
                    }
                    else
                    {
                        Point2d p = s.EndPoint + offset;
                        double d = nn * (p - s.StartPoint);
                        if (d >= 100)
                            s.EndPoint = s.StartPoint + nn * d;
                    }
                    return true;
                }
                if (da.Item1 == 2)
                {
                    BaseLib.SteelLine s = (BaseLib.SteelLine)e;
                    // Virtual key 17 is Ctrl: while held, the child moves freely by the offset.
                    if (UtilityB.GetAsyncKeyState(17) != 0)
                    {
                        Matrax3d m = Matrax3d.CreateTranslated(offset);
                        s.Transform(m);
                    }
                    else
                    {
                        Vector2d d2 = endPoint - startPoint;
                        Vector2d nn = d2.Normal();

                        Vector2d n90 = nn.Rotate90();
                        Point2d center = s.StartPoint + s.Vector / 2;

                        // Without Ctrl, only the offset component across the wall is applied; on a
                        // wall along x, an offset of (300,40) moves the child by (0,40).
                        double dis = n90 * (offset.To2d());
                        Matrax3d m = Matrax3d.CreateTranslated((n90 * dis).To3d());
                        s.Transform(m);

                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Same 0..1 clamp as the label grip, e.g. 1.3 is stored as 1.
        /// </summary>
        public void SetName_X(double x)
        {
            if (x < 0) x = 0;
            if (x > 1) x = 1;
            this.name_X = x;

        }


        [DisplayName("编号")]
        [EntityAttribute(Matching = true)]
        [Category("墙水平筋")]
        public string NumString { get { return name; } set { name = value.Trim(); } }

        [EntityAttribute(Matching = true)]
        [DisplayName("墙宽")]
        [Category("墙水平筋")]
        public UInt32 Width
        {
            // Only the low 16 bits count, e.g. 70000 becomes 4464.
            get { return width & 0xffff; }
            set
            {
                value &= 0xffff;
                width = value;
            }
        }

        [DisplayName("层高")]
        [Category("墙水平筋")]
        [EntityAttribute(Matching = true)]
        public UInt32 Height { get { return height; } set { height = Math.Max(100, value); } }

        [DisplayName("拉钩")]
        [EntityAttribute(Matching = true)]
        [Category("墙水平筋")]
        public string LaGou
        {
            get { return this.laGou; }
            // Keeps only the part matching the tie pattern, or an empty string when nothing
            // matches, which turns off tie rows.
            set { this.laGou = LaGouFormat(value); }

        }

        [EntityAttribute(Matching = true)]
        [DisplayName("原材长度")]
        [Category("墙水平筋")]
        public UInt32 YCLeng
        {
            get
            {
                // Reports the first child's YuanCai, or 9000 when there are no children; the
                // setter writes every child and does nothing on an empty list.
                if (this.steels == null || steels.Count == 0) return 9000;
                return (uint)(this.steels[0].YuanCai);

            }
            set
            {
                if (steels == null || steels.Count == 0) return;
                for (int i = 0; i < steels.Count; i++)
                {
                    steels[i].YuanCai = (int)value;
                }
            }

        }


        [DisplayName("线宽")]
        [EntityAttribute(Matching = true)]
        [Category("图形")]
        public UInt32 LineWidth
        {
            get
            {
                // First child's value stands for the wall, 0 when empty; the setter applies to all
                // children.
                if (this.steels == null || steels.Count == 0) return 0;
                return (uint)(this.steels[0].LineWidth);

            }
            set
            {
                if (steels == null || steels.Count == 0) return;

                foreach (BaseLib.SteelLine s in steels)
                {
                    s.LineWidth = value;
                }

            }

        }



        [DisplayName("编号字高")]
        [Category("图形")]
        [EntityAttribute(Matching = true)]
        public int TextHeight
        {
            get { return textHeight; }
            // Negative input is stored as its absolute value; 0 or 1 hides the label.
            set { textHeight = Math.Abs(value); }
        }


        [DisplayName("钢筋字高")]
        [Category("图形")]
        [EntityAttribute(Matching = true)]
        public UInt32 TextHeight2
        {
            get
            {
                // Reads the first child's TextHeight2 (200 when empty), while the setter writes
                // all three text heights of every child.
                if (this.steels == null || steels.Count == 0) return 200;
                return (uint)(this.steels[0].TextHeight2);

            }
            set
            {
                if (steels == null || steels.Count == 0) return;
                for (int i = 0; i < steels.Count; i++)
                {
                    steels[i].TextHeight1 = (int)value;
                    steels[i].TextHeight2 = (int)value;
                    steels[i].TextHeight3 = (int)value;
                }

            }

        }




        [Browsable(false)]
        public Point2d SPoint { get { return startPoint; } }
        [Browsable(false)]
        public Point2d EPoint { get { return endPoint; } }







        /// <summary>
        /// Classifies v by its component across direction n: within ±2 is 0 (on the line), 2 or
        /// more is 1, -2 or less is -1. For example 5 gives 1, -5 gives -1 and 1.5 gives 0.
        /// </summary>
        private int Fang(Vector2d n, Vector2d v)
        {
            double dis = n.Rotate90() * v;
            if (dis > -2 && dis < 2)
            {
                return 0;
            }
            if (dis > -2.0) return 1;
            return -1;
        }


        public bool Intersect(WallGrapPoint wpt, List<SegmentLine2d> outLs)
        {


            Vector2d d2 = endPoint - startPoint;
            Vector2d normal = d2.Normal();
            Vector2d nn = normal.Rotate90();
            // The extra 2 widens the rectangle so segments lying on a face still count.
            double w = Width / 2.0 + 2; //墙宽
            Point2d p2 = startPoint + nn * w;
            Point2d p3 = startPoint - nn * w;
            Point2d p4 = endPoint + nn * w;
            Point2d p5 = endPoint - nn * w;


            // Both ends must fall in the same class relative to each long edge (no crossing), and
            // the classes must differ between the edges, so the segment lies in the strip between
            // the faces.
            int i1 = Fang(normal, wpt.StartPoint - p2);
            int i2 = Fang(normal, wpt.EndPoint - p2);
            if (i1 != i2) return false;
            int i3 = Fang(normal, wpt.StartPoint - p3);
            int i4 = Fang(normal, wpt.EndPoint - p3);
            if (i3 != i4) return false;


            if (i1 == i3) return false;

            // Closed ring around the widened rectangle; only the first piece returned by Division
            // is added to outLs.
            BaseLib.Polygon po = new BaseLib.Polygon(new Point2d[] { p2, p3, p5, p4, p2 }, 0);
            SegmentLine2d s = new SegmentLine2d(wpt.StartPoint, wpt.EndPoint);

            List<SegmentLine2d> tss = po.Division(s, 3);
            if (tss.Count == 0) return false;


            outLs.Add(tss[0]);


            return true;





        }

        public bool Intersect(WallGrapPoint.LIJIN_DATA pf)
        {
            Vector2d d2 = endPoint - startPoint;
            Vector2d normal = d2.Normal();
            Vector2d nn = normal.Rotate90();
            double w = Width / 2.0 + 2; //墙宽
            Point2d p2 = startPoint + nn * w;
            Point2d p3 = startPoint - nn * w;
            Point2d p5 = endPoint - nn * w;


            // The point must sit between the two long edges and between the two end lines; a point
            // within 2 of an edge gets class 0, which differs from ±1 and so counts as inside.
            if (Fang(normal, pf.PT - p2) == Fang(normal, pf.PT - p3)) return false;
            if (Fang(nn, pf.PT - p3) == Fang(nn, pf.PT - p5)) return false;

            return true;
        }

        public void GetLiaoBiao_1(List<object> outS, bool isT, int sL)
        {
            for (int i = 0; i < steels.Count; i++)
            {
                if (isT)
                {
                    // With isT, an sL greater than 0 temporarily replaces SL for this child's
                    // rows, and the saved JBZJ is assigned back afterwards.
                    BaseLib.SL_2JB_2ZJ jzz = steels[i].JBZJ;
                    if (sL > 0)
                    {
                        BaseLib.SL_2JB_2ZJ jzz2 = steels[i].JBZJ;
                        jzz2.SL = sL;
                        steels[i].JBZJ = jzz2;
                    }
                    steels[i].GetLiaoBiao(outS);
                    if (sL > 0) steels[i].JBZJ = jzz;

                }
                else
                {
                    // Without isT, only children with SL2 greater than 0, or any child when sL is
                    // greater than 0, emit rows, using SL2 (or sL) in place of SL.
                    if (steels[i].JBZJ.SL2 > 0 || sL > 0)
                    {
                        BaseLib.SL_2JB_2ZJ jzz = steels[i].JBZJ;
                        BaseLib.SL_2JB_2ZJ jzz2 = steels[i].JBZJ;
                        if (!isT)
                        {
                            if (sL > 0) jzz2.SL2 = sL;
                            jzz2.SL = jzz2.SL2;
                        }

                        steels[i].JBZJ = jzz2;
                        steels[i].GetLiaoBiao(outS);
                        steels[i].JBZJ = jzz;
                    }
                }
            }

        }

        public void GetLiaoBiao_2(List<object> outS, List<SegmentLine2d> ls, bool isT)
        {
            // Needs at least one segment and a tie spec.
            if (ls.Count == 0 || laGou == "") return;

            JB_ZJ jz;
            jz = new JB_ZJ();
            int jj1 = 0; int jj2 = 0; int fh = 0;
            char fh2 = 'x';


            WallGrap.LaGouFormat(laGou, ref jz, ref jj1, ref jj2, ref fh2, ref fh);
            // Rows are skipped when the diameter or spacing parses to 0 or the first spacing
            // exceeds height - 100. A missing second spacing falls back to the first.
            if (jz.ZJ == 0 || jj1 == 0 || height - 100 < jj1) return;
            if (jj2 == 0) jj2 = jj1;
            // Tie length is the wall width minus the bracketed value; e.g. width 200 with "(20)"
            // gives 180, and anything under 50 yields no row.
            int changDu = (int)this.Width - fh;
            if (changDu < 50) return;

            List<Point2d> tts = new List<Point2d>();

            Vector2d d2 = endPoint - startPoint;
            Vector2d normal = d2.Normal();

            for (int i = 0; i < ls.Count; i++)
            {
                // Each segment becomes an interval along the wall, stored as (min, max) in a
                // Point2d's X and Y.
                double t1 = normal * (ls[i].StartPoint - startPoint);
                double t2 = normal * (ls[i].EndPoint - startPoint);
                if (t1 > t2) tts.Add(new Point2d(t2, t1));
                else tts.Add(new Point2d(t1, t2));
            }

            tts = Grand.Overt.Merge(tts, (a, b) =>
            {
                // Intervals overlapping or within 50 of each other are combined, e.g. [0,1000] and
                // [1040,2000] become [0,2000] while [0,1000] and [1100,2000] stay apart.
                return Math.Max(a.X, b.X) <= Math.Min(a.Y, b.Y) + 50;

            }
            , (a, b) =>
            {
                return new Point2d(Math.Min(a.X, b.X), Math.Max(a.Y, b.Y));
            });

            int shuL = 0;
            int ss2 = BaseLib.UtilityB.GetSL((int)this.height - 100, jj2, 0.6) - 1;
            // With isT, a vertical count below 1 produces no rows.
            if (ss2 < 1)
            {
                if (isT) return;
            }
            for (int i = 0; i < tts.Count; i++)
            {
                int lin = (int)(tts[i].Y - tts[i].X);
                // Intervals shorter than the first spacing add nothing; with isT the count is
                // horizontal times vertical, plus (ss + 1) * ss2 more for the '*' layout,
                // otherwise ss * 2.
                if (lin >= jj1)
                {
                    int ss = BaseLib.UtilityB.GetSL(lin, jj1, 0.5) - 2;
                    if (ss >= 1)
                    {

                        if (isT)
                        {

                            shuL += ss * ss2;
                            if (fh2 == '*') shuL += (ss + 1) * ss2;

                        }
                        else
                            shuL += ss * 2;
                    }
                }
            }
            if (shuL < 1) return;
            // Layout text from the separator and both spacings, e.g. spec "A6@600*400" gives
            // "梅@600x400".
            string nss = "" + (fh2 == '*' ? "梅" : "矩") + "@" + jj1 + "x" + jj2;


            outS.Add(new string[] { "", "74230", changDu + "", jz.ToString(), shuL + "", nss, "" });


        }

        public static bool LaGouFormat(string txt, ref JB_ZJ jz, ref int j1, ref int j2, ref char fh, ref int bf)
        {
            string pat = @"(?<A>[ABCDEFGHIabcdefghi])(?<B>\d{1,2}(\.\d)?)[@-](?<C>\d{3})((?<D>[*xX])(?<E>\d{3}))?(\s*[(（](?<F>\d\d)[)）])?";
            if (Regex.IsMatch(txt, pat))
            {
                Match mt = Regex.Match(txt, pat);
                JB jb = (JB)mt.Groups["A"].Value;
                ZJ zj = (ZJ)float.Parse(mt.Groups["B"].Value);
                jz = new JB_ZJ(jb, zj);
                j1 = (int)Text.Val(mt.Groups["C"].Value);
                j2 = (int)Text.Val(mt.Groups["E"].Value);
                if (j2 == 0) j2 = j1;
                // fh keeps the caller's value when D is absent and becomes 'x' only if that value
                // was '\0'; 'X' is folded to 'x'.
                if (mt.Groups["D"].Value != "") fh = mt.Groups["D"].Value[0];
                if (fh == '\0') fh = 'x';
                if (fh == 'X') fh = 'x';
                bf = 0;
                if (mt.Groups["F"].Value != "") bf = (int)Text.Val(mt.Groups["F"].Value);
                return true;
            }
            return false;
        }
        public static string LaGouFormat(string txt)
        {
            // The pattern is unanchored, so surrounding text is dropped, e.g. "  A6@600x450 extra"
            // returns "A6@600x450".
            string pat = @"(?<A>[ABCDEFGHIabcdefghi])(?<B>\d{1,2}(\.\d)?)[@-](?<C>\d{3})((?<D>[*xX])(?<E>\d{3}))?(\s*[(（](?<F>\d\d)[)）])?";
            if (Regex.IsMatch(txt, pat))
            {
                Match mt = Regex.Match(txt, pat);
                return mt.Value;

            }
            return "";
        }


        public bool Modify(int? sl, int? sl2, JB_2ZJ? zj, int? tsl, JB_2ZJ? tzj)
        {
            bool mod = false;


            foreach (BaseLib.SteelLine s in steels)
            {
                // tsl and tzj pick which children are affected; a null filter matches all.
                if (tsl != null && s.SL != tsl.Value) continue;
                if (tzj != null && !tzj.Value.Equals((JB_2ZJ)s.JBZJ.ToString())) continue;

                // Each requested change is applied only when it differs from the current value, so
                // the result is true only when something changed.
                if (sl != null && s.SL != sl.Value)
                {
                    mod = true;
                    s.SL = sl.Value;
                }
                if (sl2 != null && s.JBZJ.SL2 != sl2.Value)
                {
                    mod = true;
                    BaseLib.SL_2JB_2ZJ f = s.JBZJ;
                    f.SL2 = sl2.Value;
                    s.JBZJ = f;
                }

                if (zj != null && !zj.Value.Equals((JB_2ZJ)s.JBZJ.ToString()))
                {
                    mod = true;
                    // A new grade/diameter is written by rebuilding JBZJ from the current SL
                    // followed by zj's text.
                    s.JBZJ = new BaseLib.SL_2JB_2ZJ(s.JBZJ.SL + zj.Value.ToString());
                }
            }

            return mod;

        }



        public static void OutBook(List<object> OS, List<WallGrap> WS, List<WallGrapPoint> PS, Editor t)
        {
            WallOutForm f = new WallOutForm();
            // The lists are analysed only when the dialog returns Yes, using the form's IsT and SL
            // choices.
            if (t.ShowDialog(f) == System.Windows.Forms.DialogResult.Yes)
            {
                OutLiaoBiaoWallTool.FenXi2(OS, WS, PS, f.IsT, f.SL);
            }

        }


    }






}
