/*
 * Represents one column detail as a drawing entity. It holds an outline (Boxs, a ColumnBox
 * polyline or a ColumnArc circle), bars (Arcs), tie lines (GuJins), labels (Labelings) and
 * per-spacing tie data (GuJinDataS), all stored relative to iPoint. Of the three constructors, the
 * one from a QuaveroE and the one from an XML node both finish by calling InsertArc, which fixes
 * the bar order; the XML node has the same shape that ToString writes. Editing members move,
 * rotate or mirror the parts and call Created when a Document is attached. GetData_T, GetData_B,
 * LispText and the reinforcement checks read Floor and WallData settings, so Floor must be
 * assigned before they run.
 */
using Bamboo;
using Cherry;
using Enchor;
using Polygon = Snow.Polygon;
using Point2d = Grand.Point2d;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using WallColumn.柱大样;

namespace WallColumn
{
    /// <summary>
    /// Parts keep coordinates relative to iPoint, and drawing, hit-testing, snapping and export add
    /// iPoint back. Moving the whole detail therefore only changes iPoint, while SetInPoint and the
    /// Transform overloads change the parts themselves.
    /// </summary>
    public class QuaveroT : Entity
    {
        /// <summary>
        /// No constructor assigns a real floor (the XML one sets it to null) and Mirro only copies
        /// it. GetSBGAO, GetEBGAO, GetLH, GetGuJinText, AddYuao, YuaoLae and the reinforcement
        /// checks all dereference it, so the owner must set it first.
        /// </summary>
        public Floor Floor;

        /// <summary>
        /// Backing field for Name, empty after every constructor until a name is read. GetData_T
        /// and GetData_B return null while it is null or empty, so an unnamed detail yields no
        /// schedule rows.
        /// </summary>
        string name;

        /// <summary>
        /// 夹持孔或型钢孔的钢筋构件锚固配筋信息
        /// </summary>
        public WallColumn.柱大样.JB_ZJ_2_2JJ gujinZJ;

        /// <summary>
        /// 夹持孔或型钢孔的钢筋构件连接配筋信息
        /// </summary>
        public JB_ZJ_JJ hexingu;

        /// <summary>
        /// 插入点坐标
        /// </summary>
        public Point2D iPoint;

        /// <summary>
        /// 文字插入点坐标
        /// </summary>
        Point2D textPoint;

        /// <summary>
        /// Highlight flag: DrawShow circles the detail in red while it is true. Cal_Dajie_Jiagu and
        /// SetJG set it, and leaving the name text box clears it.
        /// </summary>
        bool isfind;

        /// <summary>
        /// 柱大样轮廓线
        /// </summary>
        public ColumnLine Boxs;
        /// <summary>
        /// 构件的筋线集合
        /// </summary>
        public List<Z_Bar> Arcs;

        /// <summary>
        /// 拉筋
        /// </summary>
        public List<ColumnGuJin> GuJins;

        /// <summary>
        /// 标注
        /// </summary>
        public List<Labeling> Labelings;

        /// <summary>
        /// 钢筋数据集合
        /// </summary>
        public List<GuJinData> GuJinDataS;

        /// <summary>
        /// 箍筋的本构件标高
        /// </summary>
        public float BGaoX;

        /// <summary>
        /// 箍筋的顶构件标高
        /// </summary>
        public float TBGaoX;

        /// <summary>
        /// 箍筋顶点高度
        /// </summary>
        public int LH;

        /// <summary>
        /// 用户备注
        /// </summary>
        public string CR;

        /// <summary>
        /// Empty detail with no outline, used by Mirro, which then fills each field itself. LH
        /// starts at -1; GetLH treats a negative LH as "use the floor value", and DrawShow draws no
        /// H= note while LH is -1.
        /// </summary>
        public QuaveroT()
        {
            name = "";
            iPoint = new Point2D();
            textPoint = new Point2D();
            isfind = false;
            Boxs = null;
            Arcs = new List<Z_Bar>();
            GuJins = new List<ColumnGuJin>();
            Labelings = new List<Labeling>();
            GuJinDataS = new List<GuJinData>();
            BGaoX = 0;
            TBGaoX = 0;
            LH = -1;
            CR = "";

            // Cyan is the default colour; the XML constructor also falls back to it when the
            // stored colour is pure black.
            Color = Color3ub.Cyan;
        }

        /// <summary>
        /// Builds the detail from a QuaveroE by taking its outline and picking bars, ties and
        /// labels out of its mixed Blocks list by runtime type.
        /// </summary>
        public QuaveroT(QuaveroE d)
        {
            name = "";
            iPoint = new Point2D();
            textPoint = new Point2D();
            isfind = false;
            Boxs = null;
            Arcs = new List<Z_Bar>();
            GuJins = new List<ColumnGuJin>();
            Labelings = new List<Labeling>();
            GuJinDataS = new List<GuJinData>();
            BGaoX = 0;
            TBGaoX = 0;
            LH = -1;
            CR = "";

            Color = Color3ub.Cyan;

            // Direct casts: d.GuJin and d.Hexingu must already be a JB_ZJ_2_2JJ and a JB_ZJ_JJ, or
            // the constructor throws before anything else is copied.
            gujinZJ = (JB_ZJ_2_2JJ)d.GuJin;
            hexingu = (JB_ZJ_JJ)d.Hexingu;

            Boxs = d.Boxs;
            // The list made above is replaced by a new list holding the same Z_Bar objects that
            // d.Blocks holds, so the loop below repoints those shared objects at this detail.
            Arcs = d.Blocks.OfType<Z_Bar>().ToList();
            for (int i = 0; i < Arcs.Count; i++)
            {
                // Each bar keeps a back reference to its detail. CalRange reads
                // barB[j].QuaveroT.iPoint through it to place lower-floor bars in absolute
                // coordinates.
                Arcs[i].QuaveroT = this;
            }
            name = d.Name;

            GuJins = d.Blocks.OfType<ColumnGuJin>().ToList();
            // Only ties whose HeFa flag is set are kept here; the XML constructor applies no such
            // filter to the ties it reads.
            GuJins.RemoveAll(g => !g.HeFa);
            Labelings = d.Blocks.OfType<Labeling>().ToList();

            // The name position depends on the outline kind. For a circle it sits at (Radius,
            // Radius) from the insertion point; for a polyline it sits at the minimum corner (X1,
            // Y1) of the outline's box. Without an outline textPoint stays at the origin.
            if (Boxs != null)
            {
                if (Boxs is ColumnArc)
                {
                    textPoint = new Point2D((Boxs as ColumnArc).Radius, (Boxs as ColumnArc).Radius);
                }
                else
                {
                    Box2D b = Boxs.DBox();
                    textPoint = new Point2D(b.X1, b.Y1);
                }
            }

            // Must run after Arcs and Boxs are set, because it reorders Arcs against the outline;
            // DrawShow numbers bars by this order.
            InsertArc();
        }

        /// <summary>
        /// Reads a detail from the element that ToString writes. Attributes give the name, the two
        /// spec objects, the two points and the colour. The 本高箍, 顶高箍, 箍高度 and 备注 attributes are
        /// read only when present, so elements without them keep the defaults set above. Child
        /// elements become the parts.
        /// </summary>
        public QuaveroT(XmlNode Node)
        {
            name = "";
            iPoint = new Point2D();
            textPoint = new Point2D();
            isfind = false;
            Boxs = null;
            Arcs = new List<Z_Bar>();
            GuJins = new List<ColumnGuJin>();
            Labelings = new List<Labeling>();
            GuJinDataS = new List<GuJinData>();
            BGaoX = 0;
            TBGaoX = 0;
            LH = -1;
            CR = "";

            // A null node returns at once with the defaults above, before Color is assigned.
            if (Node == null) return;
            this.Floor = null;
            // An '&' or '?' anywhere in the inner XML shows a message and aborts the load, leaving
            // the defaults. The same check is repeated for the insertion point and for each bar's
            // point.
            if (Node.InnerXml != null && (Node.InnerXml.Contains("&") || Node.InnerXml.Contains("?")))
            {
                System.Windows.Forms.MessageBox.Show("构件：" + name + "    名称含有系统暂时不能识别的特殊字符，请转换成中文字符！");

                return;
            }
            name = Node.AttrVal<string>("名称");
            gujinZJ = new JB_ZJ_2_2JJ(Node.AttrVal<string>("箍筋锚固"));
            hexingu = new JB_ZJ_JJ(Node.AttrVal<string>("拉结钩"));
            string s = Node.AttrVal<string>("插入点");
            if (s != null && (s.Contains("&") || s.Contains("?")))
            {
                System.Windows.Forms.MessageBox.Show("构件：" + name + "    插入点坐标值非法,建议删除图纸中的柱表格上出现的 “？”");
                return;
            }

            // AttrVal<string> results are assigned straight to Point2D fields here and on the next
            // line, and to the colour below, so these types take an implicit conversion from
            // string.
            iPoint = Node.AttrVal<string>("插入点");
            textPoint = Node.AttrVal<string>("文字点");
            base.Color = Node.AttrVal<string>("颜色");
            // Pure black (0, 0, 0) counts as no colour and becomes cyan, so a detail cannot be
            // stored as black.
            if (Color.R == 0 && Color.G == 0 && Color.B == 0) Color = Color3ub.Cyan;
            if (Node.Attributes["本高箍"] != null) BGaoX = Node.AttrVal<float>("本高箍");
            if (Node.Attributes["顶高箍"] != null) TBGaoX = Node.AttrVal<float>("顶高箍");
            if (Node.Attributes["箍高度"] != null) LH = Node.AttrVal<int>("箍高度");
            if (Node.Attributes["备注"] != null) CR = Node.AttrVal<string>("备注");
            // Without child elements there is no outline or bar; skipping InsertArc changes
            // nothing, since it returns at once on a null outline.
            if (!Node.HasChildNodes) return;

            XmlNodeList nl = Node.ChildNodes;
            // Each child is dispatched on its element name. Cherry.Polyline and
            // WallColumn.ColumnArc are mapped explicitly. Any other name is resolved as a type
            // name (case-insensitive, returning null instead of throwing) and created only if
            // IsPartType accepts it, so unknown names are skipped. A later outline element
            // replaces an earlier one.
            for (int i = 0; i < nl.Count; i++)
            {
                if (nl[i].Name == "Cherry.Polyline")
                {
                    Boxs = new ColumnBox(nl[i]);
                }
                else if (nl[i].Name == "WallColumn.ColumnArc")
                {
                    Boxs = new ColumnArc(nl[i]);
                }
                else
                {
                    Type type = Type.GetType(nl[i].Name, false, true);
                    if (type != null && IsPartType(type))
                    {
                        // Activator needs a public constructor on the named type taking a single
                        // XmlNode. The created object is then routed by runtime type, tested in
                        // the order shown.
                        object newobj = Activator.CreateInstance(type, new object[] { nl[i] });
                        if (newobj is ColumnBox)
                        {
                            Boxs = (ColumnBox)newobj;
                        }
                        else if (newobj is ColumnArc)
                        {
                            Boxs = (ColumnArc)newobj;
                        }
                        else if (newobj is Z_Bar)
                        {
                            Z_Bar z = (Z_Bar)newobj;

                            // A bar whose point text contains '&' or '?' stops the load at this
                            // child. Parts read so far stay, while later children and the
                            // InsertArc call are skipped.
                            if (z.Point.ToString().Contains("&") || z.Point.ToString().Contains("?"))
                            {
                                System.Windows.Forms.MessageBox.Show("构件：" + name + "    钢筋坐标值非法,建议删除图纸中的柱表格上出现的 “？”");

                                return;
                            }
                            // Bars and tie data get back references to this detail, as in the
                            // QuaveroE constructor; CalRange and the tie data rely on them.
                            z.QuaveroT = this;
                            Arcs.Add(z);
                        }
                        else if (newobj is ColumnGuJin)
                        {
                            ColumnGuJin z = (ColumnGuJin)newobj;
                            GuJins.Add(z);
                        }
                        else if (newobj is GuJinData)
                        {
                            GuJinData gs = (GuJinData)newobj;
                            gs.Quavero = this;
                            GuJinDataS.Add(gs);
                        }
                        else if (newobj is Labeling)
                        {
                            Labelings.Add((Labeling)newobj);
                        }
                    }
                }
            }
            // Bars are ordered only after every child is read, so their order in the XML does not
            // decide their final order.
            InsertArc();
        }

        /// <summary>
        /// 柱大样可包含的子构件类型
        /// </summary>
        private static bool IsPartType(Type type)
        {
            // Type whitelist for the Activator call above: only these six part types or their
            // subclasses are created from a node name, and any other resolvable type in the XML is
            // ignored.
            return typeof(ColumnBox).IsAssignableFrom(type)
                || typeof(ColumnArc).IsAssignableFrom(type)
                || typeof(Z_Bar).IsAssignableFrom(type)
                || typeof(ColumnGuJin).IsAssignableFrom(type)
                || typeof(GuJinData).IsAssignableFrom(type)
                || typeof(Labeling).IsAssignableFrom(type);
        }

        /// <summary>
        /// Serialises the detail in the form the XmlNode constructor reads. Placeholders {0} to {9}
        /// fill the attributes. Each part's own ToString, joined by newlines into {10}, becomes a
        /// child element, in the order outline, bars, ties, tie data, labels.
        /// </summary>
        public override string ToString()
        {
            try
            {

                string str = @"<WallColumn.QuaveroT 名称=""{0}"" 箍筋锚固=""{1}"" 拉结钩=""{2}"" 插入点=""{3}"" 文字点=""{4}"" 颜色=""{5}"" 本高箍=""{6}"" 顶高箍=""{7}"" 箍高度=""{8}"" 备注=""{9}"">
{10}
</WallColumn.QuaveroT>";
                List<Entity> es = new List<Entity>();
                if (Boxs != null) es.Add(Boxs);
                if (Arcs != null) es.AddRange(Arcs);
                if (GuJins != null) es.AddRange(GuJins);
                if (GuJinDataS != null) es.AddRange(GuJinDataS);
                if (Labelings != null) es.AddRange(Labelings);
                string[] zb = es.Select(p => p.ToString()).ToArray();
                string zt = string.Join("\n", zb);
                // Argument order must match the placeholders: the ten attribute values, then the
                // joined children. Only the name passes through Cherry.ZAN.Xtxt; the other values
                // use their own ToString.
                return string.Format(str, Cherry.ZAN.Xtxt(name), gujinZJ, hexingu, iPoint, textPoint, Color, BGaoX, TBGaoX, LH, CR, zt);
            }
            catch (Exception x)
            {
                // On any exception the message is shown and a fixed fragment ending in </柱大样> is
                // returned instead of a full element.
                System.Windows.Forms.MessageBox.Show(x.Message);

                return @"
</柱大样>";
            }
        }


        public string Name
        {
            get
            {
                // Null is reported as an empty string, so callers never see null.
                if (name == null || name == "") return "";
                else return name; 
            }
            set
            { 
                // The value must not be null, because Trim is called on it; the trimmed name then
                // triggers Created when a Document is attached.
                name = value.Trim();
                if (Document != null) Created();
            }
        }

        public bool isFind
        {
            get { return isfind; }
            set
            {
                // Setting the same value returns early, so no Created call is made for an
                // unchanged flag.
                if (isfind == value) return;
                isfind = value;
                    if (Document != null) Created();
            }
        }

        public Point2D InsertionPoint
        {
            get { return iPoint; }
            set
            {
                // Moves the whole detail by replacing its origin; the parts are relative to it and
                // need no change.
                iPoint = value;
                if (Document != null) Created();

            }
        }

        public Point2D TextPoint
        {
            get { return textPoint; }
            set
            {
                // Relative to iPoint; GetPinch, GetTextBox, DrawShow and LispText add iPoint to
                // it.
                textPoint = value;
                if (Document != null) Created();
            }
        }

        public WallColumn.柱大样.JB_ZJ_2_2JJ GuJinZJ
        {
            get { return gujinZJ; }
            set { gujinZJ = value;}
        }

        /// <summary>
        /// Width returned by the last DrawString of the name in DrawShow. DBox and GetTextBox use
        /// it, so both see a width of 0 until the detail has been drawn once.
        /// </summary>
        double textLenth;
        private double TextLenth
        {
            get { return textLenth; }
            set { textLenth = value; }
        }

        /// <summary>
        /// 本构件_垛高箍
        /// </summary>
        public float GetSBGAO
        {
            // Floor.SBGAO plus the BGaoX offset, times 1000; for example, SBGAO 3.0 and BGaoX 0.5
            // give 3500.
            get { return (Floor.SBGAO + BGaoX) * 1000; }
        }
        /// <summary>
        /// 顶构件_垛高箍
        /// </summary>
        public float GetEBGAO
        {
            // Adds Floor.CENGAO to the same base, with TBGaoX as the offset; for example, SBGAO
            // 3.0, CENGAO 3.6 and TBGaoX -0.2 give 6400.
            get { return (Floor.SBGAO + Floor.CENGAO + TBGaoX) * 1000; }
        }

        public float GetLH
        {
            get
            {
                // A negative LH, such as the default -1, defers to the floor's LH; 0 or more
                // overrides it.
                if (LH < 0) return Floor.LH;
                else return LH;
            }
        }

        public double GetLongB
        {
            get
            {
                // For a polyline outline with ties, takes the largest tie GetLongB. If the result
                // is below 100 (no ties, a circle, or only short ties), the larger side of the
                // outline's box is used instead. The result then goes through ceiling to a
                // multiple of 10. Boxs must not be null on that fallback path.
                double num = 0;
                if (Boxs is ColumnBox && GuJins.Count > 0)
                {
                    for (int i = 0; i < GuJins.Count; i++)
                    {
                        num = Math.Max(num, GuJins[i].GetLongB());
                    }
                }
                if (num < 100)
                {
                    Box2D b = Boxs.DBox();
                    num = Math.Max(b.Width, b.Height);
                }
                return ceiling(num, 10);
            }
        }

        /// <summary>
        /// 进位
        /// </summary>
        public int ceiling(double num, int intr)
        {
            // Adds 0.05 to num / intr, rounds to the nearest integer and scales back. With intr
            // 10, 434 gives 43.45, which rounds to 43 for 430, and 435 gives 43.55, which rounds
            // to 44 for 440.
            return (int)(Math.Round(num / intr + 0.05) * intr);
        }

        public double Area()
        {
            // Returns the outline area divided by 1,000,000 and rounded to two decimals, made
            // positive whatever the polygon's winding. For example, a 600 by 400 rectangle gives
            // 240000 / 1000000 = 0.24.
            if (Boxs == null) return 0;
            if (Boxs is ColumnBox)
            {
                ColumnBox box = (Boxs as ColumnBox);
                List<Point2D> ps = box.PLine.Coordinates;
                if (ps == null || ps.Count == 0) return 0;
                // The outline vertices are copied into Snow's Point2d type so that Snow.Polygon
                // can compute the area.
                Point2d[] ss = new Point2d[ps.Count];
                for (int j = 0; j < ps.Count; j++) ss[j] = new Point2d(ps[j].X, ps[j].Y);
                Polygon polygon = new Polygon(ss);
                double num = Math.Round(polygon.Area() / 1000000, 2);
                return Math.Abs(num);
            }
            else if (Boxs is ColumnArc)
            {
                ColumnArc box = (Boxs as ColumnArc);
                // A circle uses π r²; for example, radius 500 gives about 785398, which becomes
                // 0.79.
                double num = Math.Round((Math.PI) * box.Radius * box.Radius / 1000000, 2);
                return Math.Abs(num);
            }
            return 0;
        }


        public override void DrawShow(bool boo = true)
        {
            // Has two modes. Without a Document only the outline is drawn, in red. With one, each
            // bar is drawn as a dot (white when isC is set, slate grey otherwise) with its size
            // and its 1-based position in Arcs, then the BGaoX, LH and CR notes when set, then the
            // outline in the detail's own colour.
            if (Boxs == null) return;
            if (Document == null)
            {
                
                if (Boxs is ColumnBox)
                    Cherry.ZAN.DrawLineS(Color3ub.Red, (Boxs as ColumnBox).PLine.Coordinates.Select(c => iPoint + c).ToList(), 10, true);
                else if (Boxs is ColumnArc)
                    Cherry.ZAN.DrawArc(Color3ub.Red, iPoint, (Boxs as ColumnArc).Radius);
            }
            else
            {
                int i = 0;
                foreach (Z_Bar b in Arcs)
                {
                    Point2D p = b.Point + iPoint;
                    Cherry.ZAN.DrawCake(b.isC ? Color3ub.White : Color3ub.SlateGray, p, 12);
                    string jbzj = b.JBZJ.ZJ.ToString();
                    // bl is 18 divided by the width of the size text at height 16.97 and is passed
                    // as the last DrawString argument for both texts of this bar.
                    double wy = Cherry.SHX.GetWidth(jbzj, 16.97);
                    double bl = 18 / wy;
                    Cherry.ZAN.DrawString(Color3ub.Blue, jbzj, new Point2D(p.X-8.45, p.Y - 8.45,0), 16.97, 0, 0, bl);
                    Cherry.ZAN.DrawString(Color3ub.DodgerBlue, (i + 1) + "", new Point2D(p.X , p.Y - 30, 0), 16, 0, 1, bl);
                    i++;
                }
                if (BGaoX != 0)
                {
                    // The offset is shown with one decimal and a '+' when positive; 0.5 becomes
                    // "+0.5", -0.3 stays "-0.3", and zero is not drawn.
                    Cherry.ZAN.DrawString(Color3ub.Orange, (BGaoX > 0 ? "+" : "") + BGaoX.ToString("f1"), iPoint + new Point2D(100, 120, 0), 130, 0, 0, 1);
                }
                if (LH != -1)
                {
                    Cherry.ZAN.DrawString(Color3ub.Green, "H=" + LH.ToString(), iPoint + new Point2D(150, 0, 0), 100, 0, 0, 1);
                }
                if (CR != null && CR != "")
                {
                    Cherry.ZAN.DrawString(Color3ub.Orange, "备=" + CR, iPoint + new Point2D(150, 150, 0), 100, 0, 0, 1);
                }

                if (Boxs is ColumnBox)
                    Cherry.ZAN.DrawWidthLineS(Color, (Boxs as ColumnBox).PLine.Coordinates.Select(c => c + iPoint).ToList(), 20, true);
                else if (Boxs is ColumnArc)
                    Cherry.ZAN.DrawWidthArc(Color, iPoint, (Boxs as ColumnArc).Radius,10);
            }
            // The name is drawn in both modes at textPoint plus iPoint; the returned width is kept
            // for DBox and GetTextBox.
            TextLenth = Cherry.ZAN.DrawString(Color, Name, textPoint + iPoint, 250, 0, 0, 0.7);

            // Boxs is never null here because of the early return at the top, so the red circle is
            // centred on the outline box's centre with a radius equal to its larger side.
            if (isfind)
            {
                double r = 200;
                Point2D p1 = new Point2D();
                if (Boxs != null)
                {
                    Box2D b = Boxs.DBox();
                    p1 = b.Center;
                    r = Math.Max(b.Width, b.Height);
                }
                Cherry.ZAN.DrawArc(Color3ub.Red, p1 + iPoint, r);
            }
        }

        /// <summary>
        /// 设置插入点
        /// </summary>
        private uint upt;
        /// <summary>
        /// Writing a vertex index makes that outline vertex the new origin. The vertex offset is
        /// subtracted from the outline, bars, ties and labels, and the name point goes 50 right of
        /// the outline's largest X at its largest Y. iPoint and tie data are not changed, so the
        /// drawn parts shift by the vertex offset. For a circle only the name point is reset, and
        /// the getter always reads 0.
        /// </summary>
        public uint SetInPoint
        {
            get
            {
                if (Boxs is ColumnArc) return 0;
                else return upt;
            }
            set
            {
                if (Boxs != null && Boxs is ColumnArc)
                {
                    textPoint = new Point2D((Boxs as ColumnArc).Radius, (Boxs as ColumnArc).Radius);
                }
                else
                {
                    upt = value;
                    if (Boxs == null) return;
                    // Indices past the vertex count select vertex 0, and the stored index is reset
                    // too; with 4 vertices, a value of 4 or more reads back as 0.
                    if (upt >= (Boxs as ColumnBox).Count) upt = 0;
                    Point2D p = (Boxs as ColumnBox).PLine[(int)upt];
                    // A vertex already at (0, 0) needs no shift; otherwise a vertex at (200, -100)
                    // moves every part by (-200, 100).
                    if (p.X != 0 || p.Y != 0)
                    {
                        Boxs.Move(-p.X, -p.Y, 0);
                        for (int i = 0; i < Arcs.Count; i++) Arcs[i].Move(-p.X, -p.Y, 0);
                        for (int i = 0; i < GuJins.Count; i++) GuJins[i].Move(-p.X, -p.Y, 0);
                        for (int i = 0; i < Labelings.Count; i++) Labelings[i].Move(-p.X, -p.Y, 0);
                    }
                    if (Boxs != null)
                    {
                        double xmax = (Boxs as ColumnBox).PLine.Coordinates.Max(p1 => p1.X);
                        double ymax = (Boxs as ColumnBox).PLine.Coordinates.Max(p1 => p1.Y);
                        textPoint = new Point2D(xmax + 50, ymax);
                    }
                }
            }
        }

        public void Transform(bool f)
        {
            // Mirrors every part about an axis through the detail's origin: true negates X, false
            // negates Y. Circular outlines return at once. Two-point ties also have their
            // endpoints swapped after the flip. Finally the name point moves to the outline's
            // largest X and Y. iPoint, tie data and the bar order are left as they were.
            if (Boxs is ColumnArc) return;
            if (f)
            {
                if (Boxs != null)
                {
                    (Boxs as ColumnBox).PLine.Coordinates = (Boxs as ColumnBox).PLine.Coordinates.Select(p => new Point2D(-p.X, p.Y)).ToList();
                }
                for (int i = 0; i < Arcs.Count; i++)
                {
                    // BPoint is flipped along with Point so that both bar positions stay in the
                    // same mirrored frame.
                    Arcs[i].Point = new Point2D(-Arcs[i].Point.X, Arcs[i].Point.Y);
                    Arcs[i].BPoint = new Point2D(-Arcs[i].BPoint.X, Arcs[i].BPoint.Y);
                }
                for (int i = 0; i < GuJins.Count; i++)
                {
                    GuJins[i].Coordinates = GuJins[i].Coordinates.Select(p => new Point2D(-p.X, p.Y)).ToList();
                    // Only ties with exactly two coordinates get their endpoints swapped; longer
                    // ties keep their point order.
                    if (GuJins[i].Count == 2)
                    {
                        Point2D p1 = GuJins[i].Coordinates[0];
                        GuJins[i].Coordinates[0] = GuJins[i].Coordinates[1];
                        GuJins[i].Coordinates[1] = p1;
                    }
                }
                for (int i = 0; i < Labelings.Count; i++)
                {
                    Labelings[i].StartPoint = new Point2D(-Labelings[i].StartPoint.X, Labelings[i].StartPoint.Y);
                    Labelings[i].EndPoint = new Point2D(-Labelings[i].EndPoint.X, Labelings[i].EndPoint.Y);
                }

            }
            else
            {
                if (Boxs != null)
                {
                    (Boxs as ColumnBox).PLine.Coordinates = (Boxs as ColumnBox).PLine.Coordinates.Select(p => new Point2D(p.X, -p.Y)).ToList();
                }
                for (int i = 0; i < Arcs.Count; i++)
                {
                    Arcs[i].Point = new Point2D(Arcs[i].Point.X, -Arcs[i].Point.Y);
                    Arcs[i].BPoint = new Point2D(Arcs[i].BPoint.X, -Arcs[i].BPoint.Y);
                }
                for (int i = 0; i < GuJins.Count; i++)
                {
                    GuJins[i].Coordinates = GuJins[i].Coordinates.Select(p => new Point2D(p.X, -p.Y)).ToList();
                    if (GuJins[i].Count == 2)
                    {
                        Point2D p1 = GuJins[i].Coordinates[0];
                        GuJins[i].Coordinates[0] = GuJins[i].Coordinates[1];
                        GuJins[i].Coordinates[1] = p1;
                    }
                }
                for (int i = 0; i < Labelings.Count; i++)
                {
                    Labelings[i].StartPoint = new Point2D(Labelings[i].StartPoint.X, -Labelings[i].StartPoint.Y);
                    Labelings[i].EndPoint = new Point2D(Labelings[i].EndPoint.X, -Labelings[i].EndPoint.Y);
                }
            }
            if (Boxs != null)
            {
                double xmax = (Boxs as ColumnBox).PLine.Coordinates.Max(p1 => p1.X);
                double ymax = (Boxs as ColumnBox).PLine.Coordinates.Max(p1 => p1.Y);
                textPoint = new Point2D(xmax, ymax);
            }
        }

        public void Transform(double si, double co)
        {
            // Rotates every part about the detail's origin using the given sine and cosine pair,
            // then moves the name point to the outline's largest X and Y. Circular outlines are
            // left unchanged, and the caller must pass a matching sine and cosine.
            if (Boxs is ColumnArc) return;
            if (Boxs != null)
            {
                (Boxs as ColumnBox).PLine.Coordinates = (Boxs as ColumnBox).PLine.Coordinates.Select(p => p.Rotation(new Point2D(), si, co)).ToList();
            }
            for (int i = 0; i < Arcs.Count; i++)
            {
                Arcs[i].Point = Arcs[i].Point.Rotation(new Point2D(), si, co);
                Arcs[i].BPoint = Arcs[i].BPoint.Rotation(new Point2D(), si, co);
            }
            for (int i = 0; i < GuJins.Count; i++)
            {
                GuJins[i].Coordinates = GuJins[i].Coordinates.Select(p => p.Rotation(new Point2D(), si, co)).ToList();
            }
            for (int i = 0; i < Labelings.Count; i++)
            {
                Labelings[i].StartPoint = Labelings[i].StartPoint.Rotation(new Point2D(), si, co);
                Labelings[i].EndPoint = Labelings[i].EndPoint.Rotation(new Point2D(), si, co);
            }
            if (Boxs != null)
            {
                double xmax = (Boxs as ColumnBox).PLine.Coordinates.Max(p1 => p1.X);
                double ymax = (Boxs as ColumnBox).PLine.Coordinates.Max(p1 => p1.Y);
                textPoint = new Point2D(xmax, ymax);
            }
        }
        
        public override void Move(double x, double y, double z)
        {
            // Only the insertion point shifts and z is ignored; parts follow because they are
            // relative to iPoint.
            iPoint = new Point2D(iPoint.X + x, iPoint.Y + y);
            if (Document != null) Created();

        }

        public override System.Windows.Forms.TextBox GetTextBox()
        {
            // Opens an editor for the name only when the mouse lies inside the name box. The box
            // starts at iPoint + textPoint, is TextLenth wide and 250 high, matching the text
            // height DrawShow uses. Returns null otherwise; Document must be set.
            Point2D p = iPoint + textPoint;
            Box2D box = new Box2D(p.X, p.Y, p.X + TextLenth, p.Y + 250);
            if (box.Intersection(Document.MousePoint))
            {
                double db = 250 / Document.ZoomNum;
                System.Windows.Forms.TextBox textbox = Document.CreateTextBox(box, 290, Name);
                if (textbox != null)
                {
                    // The edit is applied when the box loses focus, through textBox_Leave.
                    textbox.Leave += textBox_Leave;
                    textbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                }
                return textbox;
            }
            else return null;
        }
        private void textBox_Leave(object sender, EventArgs e)
        {
            // Clears the highlight first, then renames only when the trimmed text is non-empty, so
            // emptying the box keeps the old name.
            isFind = false;
            System.Windows.Forms.TextBox textbox = (System.Windows.Forms.TextBox)sender;
            string tex = textbox.Text.Trim();
            if (tex == "") return;
            Name = tex;
        }

        public override void GetPinch(List<Pinch> Pinchs)
        {
            // The name grip is given in absolute coordinates, and MovePinch2 turns the dropped
            // position back into an offset from iPoint.
            Pinchs.Add(new Pinch(this, new Point2D(iPoint + textPoint), 0, MovePinch2));//写字点
            Pinchs.Add(new Pinch(this, iPoint, 0, MovePinch));
        }

        private void MovePinch(Pinch p, Entity E)
        {
            // Dragging the insertion grip moves the whole detail; the name keeps its offset and
            // follows.
            iPoint = p.Point;
            if (Document != null) Created();
        }
        private void MovePinch2(Pinch p, Entity E)
        {
            // For example, a grip dropped at (1300, 800) with iPoint (1000, 500) gives textPoint
            // (300, 300).
            textPoint = new Point2D(p.Point.X - iPoint.X, p.Point.Y - iPoint.Y);
            if (Document != null) Created();
        }

        void InsertArc()
        {
            // Puts Arcs into a perimeter order, rotates it to a fixed start bar and may reverse
            // its direction. Bars that no outline rule claims are kept but moved after the claimed
            // ones.
            if (Boxs == null) return;
            if (Boxs is ColumnBox)
            {
                ColumnBox box = (ColumnBox)Boxs;
                // When box.Count is under 3 the method returns at once, skipping the rotation and
                // reversal below as well.
                if (box.Count < 3) return;//少于3根筋
                List<Z_Bar> NewArc = new List<Z_Bar>();
                Point2D[] ps = box.ZhuTrack(38);
                // Walks the ZhuTrack(38) points as closed edges, wrapping from the last point back
                // to the first.
                for (int i = 0; i < ps.Length; i++)
                {
                    Point2D p1 = i < ps.Length - 1 ? ps[i + 1] : ps[0];
                    Line2D l = new Line2D(ps[i], p1);
                    double[] sincos = l.SinCos();
                    OrderLine ol = new OrderLine(l.YanSpt(40), l.YanEpt(40));
                    // Each edge claims the bars that OrderLine.isAbove accepts, sorted by
                    // Z_Bar.OrderBy from the edge start. Claimed bars are removed from Arcs, so a
                    // later edge cannot list a bar twice. Leftover bars are appended after the
                    // edge loop.
                    List<Z_Bar> zs = Arcs.Where(p => ol.isAbove(p)).ToList();
                    Z_Bar.OrderBy(zs, ps[i], sincos);
                    for (int j = 0; j < zs.Count; j++)
                    {
                        NewArc.Add(zs[j]);
                        Arcs.Remove(zs[j]);
                    }
                }
                NewArc.AddRange(Arcs);
                Arcs = NewArc;
            }
            else if (Boxs is ColumnArc)
            {
                ColumnArc box = (ColumnArc)Boxs;
                List<Z_Bar> zs = Arcs.ToList();
                // For a circle, only bars for which FidArc holds are sorted with ColumnArc.PaiXu
                // and put first, and the rest follow in their old order.
                List<Z_Bar> NewArc = zs.Where(p => p.FidArc(box)).ToList();
                // With fewer than two bars on the circle the method returns, keeping the original
                // order and skipping the rotation below.
                if (NewArc.Count < 2) return;
                Cherry.ZAN.OrderBy(NewArc, ColumnArc.PaiXu);
                for (int i = 0; i < NewArc.Count; i++)
                {
                    zs.Remove(NewArc[i]);
                }
                NewArc.AddRange(zs);
                Arcs = NewArc;
            }

            if (Arcs.Count > 1)
            {

                // Rotates the list so it starts at the bar with the smallest Y, truncated to an
                // integer, choosing the smallest X among equals, while keeping the cyclic order.
                // For example, Ys 50, 10, 10.7 with Xs 0, 300, 100 truncate to 50, 10, 10. The bar
                // at X 100 wins, its index is 2, and the first two bars move to the end.
                double minY = Arcs.Min(e => (int)e.Point.Y);//找大礅Y坐标最小的钢筋
                List<Z_Bar> zsmins = Arcs.Where(e => (int)e.Point.Y == minY).ToList();//取礅首Y相同的钢筋 X坐标最小的出来
                Z_Bar zmin = zsmins.OrderBy(e => e.Point.X).First();
                int index = Arcs.IndexOf(zmin);
                if (index < 0) index = 0;
                if (index != 0)
                {
                    for (int i = 0; i < index; i++)
                    {
                        Z_Bar ffb = Arcs[0];
                        Arcs.Remove(ffb);
                        Arcs.Add(ffb);
                    }
                }
            }
            // With more than three bars, if the second bar lies right of the first while the last
            // does not, the order is reversed and the start bar moved back to the front. For
            // example, A B C D becomes D C B A, then A D C B.
            if (Arcs.Count > 3)
            {
                Z_Bar firstArc = Arcs[0];
                Z_Bar secondArc = Arcs[1];
                Z_Bar lastArc = Arcs[Arcs.Count - 1];
                if (secondArc.X > firstArc.X && lastArc.X <= firstArc.X)
                {
                    Arcs.Reverse();
                    Z_Bar h = Arcs[Arcs.Count - 1];
                    Arcs.Remove(h);
                    Arcs.Insert(0, h);
                }
            }
        }

        public QuaveroT Mirro(Line2D L)
        {
            // Builds a new detail mirrored about L. Only the insertion point is mirrored about L
            // itself. The name point, outline, bars, ties and labels are relative, so they are
            // mirrored about L1, a line from the origin built from L's SinCos values. Tie data is
            // copied with Copy, and the copies and mirrored bars point back at the new detail.
            // InsertArc is not run on the result.
            QuaveroT newdy = new QuaveroT();
            newdy.name = name;
            newdy.gujinZJ = gujinZJ;
            newdy.hexingu = hexingu;
            newdy.Color = Color;
            newdy.BGaoX = BGaoX;
            newdy.TBGaoX = TBGaoX;
            newdy.LH = LH;
            newdy.CR = CR;
            newdy.iPoint = RLibrary.Mirror(iPoint, L);
            double[] sincos = L.SinCos();
            Line2D L1 = new Line2D(0, 0, 10 * sincos[1], 10 * sincos[0]);
            newdy.textPoint = RLibrary.Mirror(textPoint, L1);
            if (Boxs != null)
            {
                newdy.Boxs = Boxs.Mirro(L1);
            }
            for (int i = 0; i < Arcs.Count; i++)
            {
                Z_Bar zb = Arcs[i].Mirro(L1);
                zb.QuaveroT = newdy;
                newdy.Arcs.Add(zb);
            }
            for (int i = 0; i < GuJins.Count; i++) newdy.GuJins.Add(GuJins[i].Mirro(L1));
            for (int i = 0; i < Labelings.Count; i++) newdy.Labelings.Add(Labelings[i].Mirro(L1));
            for (int i = 0; i < GuJinDataS.Count; i++)
            {
                GuJinData gs = (GuJinData)GuJinDataS[i].Copy();
                gs.Quavero = newdy;
                newdy.GuJinDataS.Add(gs);
            }
            newdy.Floor = this.Floor;
            return newdy;
        }

        public override bool Intersect(Entity e)
        {
            if (!(e is QuaveroT)) return false;
            QuaveroT b = (QuaveroT)e;
            if (Boxs == null || b.Boxs == null) return false;
            // A cheap test on the full boxes, which include the name, comes first. The final test
            // compares the outline boxes alone, with the other box shifted into this detail's
            // frame by the difference of the insertion points.
            if (!DBox().Intersection(b.DBox())) return false;
            VECTOR2D differ = b.iPoint - this.iPoint;
            return (Boxs.DBox().Intersection((b.Boxs.DBox() + differ.Point)));
        }

        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Snapping works in the detail's local frame: the search box and point are shifted by
            // -iPoint, the outline polyline is queried, and any hit is moved back by +iPoint.
            if (Boxs == null) return null;
            else if (Boxs is ColumnBox && (Boxs as ColumnBox).PLine != null)
            {
                e -= iPoint; p -= new VECTOR2D(iPoint.X, iPoint.Y);
                CatchPt p1 = (Boxs as ColumnBox).PLine.FindEndCatch(e, p);
                if (p1 != null) p1.Move(iPoint);
                return p1;
            }
            else
            {
                if (Boxs is ColumnArc)
                {
                    // A circular outline offers only its centre, the insertion point, as an end
                    // point, and only when that point lies in the search box.
                    if (e.Intersection(iPoint))
                    {
                        return new CatchEndPoint(iPoint);
                    }
                }

            }
            return null;
        }

        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            // Same local-frame shift as FindEndCatch; circular outlines offer no nearest point
            // here.
            if (Boxs == null) return null;
            else if (Boxs is ColumnBox && (Boxs as ColumnBox).PLine != null)
            {
                e -= iPoint; p -= new VECTOR2D(iPoint.X, iPoint.Y);
                CatchPt p1 = (Boxs as ColumnBox).PLine.FindLatelyCatch(e, p);
                if (p1 != null) p1.Move(iPoint);
                return p1;
            }
            return null;

        }

        public override void FindInterCatch(Box2D e, List<Line2D> es)
        {
            if (Boxs == null) return;
            if (Boxs is ColumnBox && (Boxs as ColumnBox).PLine != null)
            {
                e -= iPoint;
                // Lines are gathered into a separate list and shifted by iPoint before being
                // appended, so lines already in es are not shifted a second time.
                List<Line2D> es1 = new List<Line2D>();
                (Boxs as ColumnBox).PLine.FindInterCatch(e, es1);
                for (int i = 0; i < es1.Count; i++) es1[i] += iPoint;
                es.AddRange(es1);
            }

        }

        public override string LispText(double x, double y, string layer)
        {
            // Emits Lisp command strings for CAD. The outline and each bar come first, at iPoint
            // plus the given x and y. Then comes a TEXT command for the name at the name point,
            // followed by the tie text lines. Text heights come from WallData.xtSetting, and
            // commands are separated by CRLF.
            string Text = "";
            double tx = iPoint.X + x;
            double ty = iPoint.Y + y;
            if (Boxs != null) Text += Boxs.LispText(tx, ty, layer);
            foreach (Z_Bar z in Arcs)
            {
                Text += z.LispText(tx, ty, layer);
            }

            tx = tx + textPoint.X;
            ty = ty + textPoint.Y;
            string lstr = "(command \"TEXT\"  \"S\" \"\" \"AL\" (list {1},{2}) ({3}) \"{0}\")\r\n";
            Text += string.Format(lstr, Name == null ? "" : Name, tx.ToString(), ty.ToString(), WallData.xtSetting.CADfs1);

            List<string> ZT = GetGuJinText() ?? new List<string>();
            // The first line below the name is the main tie spec, followed by the grouped tie
            // texts; it is written even when there are none, as closed hoops rely on it.
            ZT.Insert(0, gujinZJ.RepString);

            // Tie lines start one CADfs2 step below the name, and each further line steps down
            // again; with the name at y 1000 and CADfs2 300, lines land at 700, 400 and 100.
            ty = ty - WallData.xtSetting.CADfs2;
            lstr = "(command \"TEXT\"  \"S\" \"\" \"AL\" (list {1},{2}) ({3}) \"{0}\")\r\n";
            for (int i = 0; i < ZT.Count; i++)
            {
                Text += string.Format(lstr, ZT[i], tx.ToString(), ty.ToString(), WallData.xtSetting.CADfs2);
                ty = ty - WallData.xtSetting.CADfs2;
            }
            return Text;
        }

        /// <summary>
        /// 拉结钩、合筋按规格汇总文本
        /// </summary>
        private List<string> GetGuJinText()
        {
            // Builds one row per tie whose spec has a non-zero size. The spec comes from the
            // covering label or the default, through GujinType, and the tie fills in its shape.
            // OutBookData.HeBing merges equal rows, and each row is formatted by its Name. Returns
            // null instead of an empty list.
            List<OutBookData> DataS = new List<OutBookData>();
            foreach (ColumnGuJin g in GuJins)
            {
                WallColumn.柱大样.JB_ZJ_2_2JJ JB = GujinType(g);
                // A zero size means no spec applies to the tie, so it is left out of the text.
                if (JB.ZJ == 0) continue;

                OutBookData Data = new OutBookData();
                Data.ZJ = (string)JB.JB + JB.ZJ.ToString();
                Data.SL = 1;
                Data.XS = 1;
                Data.BZ = "";
                g.GetData(Data, Floor.Bf1, Floor.Bf2, Boxs, Arcs, JB.ZJ);
                DataS.Add(Data);
            }
            if (DataS.Count == 0) return null;

            OutBookData.HeBing(DataS);
            List<string> strS = new List<string>();
            for (int i = 0; i < DataS.Count; i++)
            {
                // 箍筋 rows and any unlisted name produce no text line.
                if (DataS[i].Name == "箍筋")
                {

                }
                else if (DataS[i].Name == "拉筋")
                {
                    // The count prefix appears only when the merged count is above 1; a single tie
                    // shows just size, marker and length.
                    strS.Add((DataS[i].SL > 1 ? DataS[i].SL.ToString() : "") + Cherry.ZAN.CR(DataS[i].ZJ) + "#%%d" + DataS[i].L.ToString());
                }
                else if (DataS[i].Name == "U形")
                {
                    strS.Add((DataS[i].SL > 1 ? DataS[i].SL.ToString() : "") + Cherry.ZAN.CR(DataS[i].ZJ) + "#U" + DataS[i].W.ToString() + "×" + DataS[i].H.ToString());
                }
                else if (DataS[i].Name == "同向合筋" || DataS[i].Name == "反向合筋")
                {
                    strS.Add(Cherry.ZAN.CR(DataS[i].ZJ) + "%%d" + DataS[i].L.ToString());
                }
            }
            if (strS.Count == 0) return null;
            return strS;
        }


        public Z_Bar First(Func<Z_Bar, bool> F)
        {
            // Returns null when no bar matches.
            return Arcs.FirstOrDefault(F);
        }




        /// <summary>
        /// 即上柱帽的箍筋
        /// </summary>
        public void JiShanGujin()
        {
            // Rebuilds GuJinDataS from scratch, so earlier tie data and its strengthening counts
            // are dropped. It makes one entry per distinct (JJ, JJ2) pair: the default spec first
            // when its JJ is positive, then each unseen label pair in label order. For example,
            // default (100, 200) with labels (100, 200), (150, 300) and (150, 300) gives two
            // entries. Label pairs are added even when JJ is 0.
            GuJinDataS = new List<GuJinData>();
            List<int[]> JJ = new List<int[]>();
            if (gujinZJ.JJ > 0)
                JJ.Add(new int[2] { gujinZJ.JJ, gujinZJ.JJ2 });
            for (int i = 0; i < Labelings.Count; i++)
            {
                WallColumn.柱大样.JB_ZJ_2_2JJ bz = Labelings[i].BiaoZhu;
                bool IisR1 = true;
                for (int j = 0; j < JJ.Count; j++)
                {
                    if (JJ[j][0] == bz.JJ && JJ[j][1] == bz.JJ2)
                    {
                        IisR1 = false;
                        break;
                    }
                }
                if (IisR1)
                {
                    JJ.Add(new int[2] { bz.JJ, bz.JJ2 });
                }
            }
            for (int i = 0; i < JJ.Count; i++)
            {
                // Each entry gets hexingu.JJ1 and a back reference before JiShan runs on it.
                GuJinData g = new GuJinData(JJ[i][0], JJ[i][1], (int)hexingu.JJ1);
                g.Quavero = this;
                g.JiShan();
                GuJinDataS.Add(g);
            }
        }


        /// <summary>
        /// 拉结钩、合筋、简箍类型
        /// </summary>
        public WallColumn.柱大样.JB_ZJ_2_2JJ GujinType(ColumnGuJin G)
        {
            // The first label that intersects the tie decides its spec, so label order matters
            // when several labels touch one tie; unlabelled ties use the default spec.
            Labeling Labe = Labelings.FirstOrDefault(e => e.Intersect(G));
            if (Labe != null)
                return Labe.BiaoZhu;
            return GuJinZJ;
        }


        /// <summary>
        /// 柱大样圆的箍筋类型
        /// </summary>
        public WallColumn.柱大样.JB_ZJ_2_2JJ YuanGujinType(ColumnArc G)
        {
            // Same rule for a circular outline; AddYuao uses it for the circular tie's size.
            Labeling Labe = Labelings.FirstOrDefault(e => e.Intersect(G));
            if (Labe != null)
                return Labe.BiaoZhu;
            return GuJinZJ;
        }

        /// <summary>
        /// 计算上柱帽的箍筋长
        /// </summary>
        private int YuaoLae(JB_ZJ JB)
        {
            // The floor's own Jdajie setting wins, and an empty one falls back to the project-wide
            // value.
            string jdaj = Floor.Setting.Jdajie == "" ? WallData.Engineering.Setting.Jdajie : Floor.Setting.Jdajie;
            int lae = Script.CalLae(jdaj, JB, Floor);
            // The result from Script.CalLae is raised to at least 300, so 240 becomes 300 and 420
            // stays 420.
            lae = Math.Max(lae, 300);
            return lae;
        }

        /// <summary>
        /// 当竖筋尖端出现▷▷▷▷▷▷▷▷▷▷▷▷▷▷▷▷▷▷▷△▷▷▷以致出现不规则拉筋
        /// </summary>
        public void JianCuo()
        {
            // Snaps bars and tie vertices onto the outline. Each point searches a 40 by 40 box
            // around itself for an outline end point, or failing that a nearest point, and moves
            // there. Bars with a NaN coordinate are dropped, as are ties with fewer than two
            // points. Only polyline outlines are handled.
            if (Boxs == null) return;
            if (!(Boxs is ColumnBox)) return;
            ColumnBox Box = (ColumnBox)Boxs;
            if (Box != null)
            {
                Point2D[] ZTS = Box.ZhuTrack(38);

                // Both loops run from the end, so removing an item does not skip the one after it.
                for (int i = Arcs.Count - 1; i >= 0; i--)
                {

                    Z_Bar Arc = Arcs[i];
                    if (double.IsNaN(Arc.X) || double.IsNaN(Arc.Y))
                    {
                        Arcs.Remove(Arc); continue;
                    }
                    Box2D Zsearch = new Box2D(Arc.X - 20, Arc.Y - 20, Arc.X + 20, Arc.Y + 20);
                    CatchPt L = Box.FindEndCatch(Zsearch, Arc.Point);
                    if (L == null) L = Box.FindLatelyCatch(Zsearch, Arc.Point);
                    if (L != null && Arc.Point != L.Point)
                    {
                        Arc.Point = L.Point;
                    }
                }

                for (int i = GuJins.Count - 1; i >= 0; i--)
                {
                    ColumnGuJin Arc = GuJins[i];
                    if (Arc.Count < 2)
                    {
                        GuJins.Remove(Arc);
                        continue;
                    }
                    for (int j = 0; j < Arc.Count; j++)
                    {
                        if (double.IsNaN(Arc[j].X) || double.IsNaN(Arc[j].Y))
                        {
                            GuJins.Remove(Arc); continue;
                        }
                        Box2D Zsearch = new Box2D(Arc[j].X - 20, Arc[j].Y - 20, Arc[j].X + 20, Arc[j].Y + 20);
                        CatchPt L = Box.FindEndCatch(Zsearch, Arc[j]);
                        if (L == null) L = Box.FindLatelyCatch(Zsearch, Arc[j]);
                        if (L != null && Arc[j] != L.Point)
                        {
                            Arc[j] = L.Point;
                        }
                    }
                }
            }
        }


        /* 构件转柱表项数据
         *
         */
        public List<OutBookData> GetData_T(Floor FB, Floor FT)
        {
            // Produces schedule rows between FB and FT. Bar rows are added only in output modes 0
            // and 1, and AddYuao adds the circular tie. For each sized tie with matching tie data,
            // the mode decides the count: mode 1 subtracts gs4, mode 2 keeps only gs4 or SL2 rows,
            // mode 3 uses a fixed count, and mode 0 adds the WallData adjustment. Rows are merged
            // with HeBing, and null is returned when none remain.
            if (name == null || name == "") return null;
            List<OutBookData> DataS = new List<OutBookData>();
            if (WallData.xtSetting.type_shuchu == 0 || WallData.xtSetting.type_shuchu == 1)
            {
                for (int i = 0; i < Arcs.Count; i++)
                {
                    OutBookData outData = Arcs[i].GetData_T(this, FB, Floor, FT);
                    if (outData != null) DataS.Add(outData);
                }
            }

            AddYuao(DataS);
            for (int i = 0; i < GuJins.Count; i++)
            {
                WallColumn.柱大样.JB_ZJ_2_2JJ JB = GujinType(GuJins[i]);
                if (JB.ZJ == 0) continue;

                // Ties with no tie data for their spacing pair are skipped, so GuJinDataS must
                // already hold entries for the same pairs, as JiShanGujin or the XML builds them.
                GuJinData gjData = GuJinDataS.FirstOrDefault(d => d.JJ1 == JB.JJ && d.JJ2 == JB.JJ2);
                if (gjData == null) continue;

                OutBookData outData = new OutBookData();
                outData.ZJ = JB.ToStrJBZJ();
                // When WallData.GuJinTaoZengData exists it supplies the count; otherwise gjData.SL
                // is used. The gs4 and SL2 counts below follow the same pattern.
                outData.SL = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.GetSL(gjData) : gjData.SL;
                outData.XS = 1;
                outData.BZ = gjData.Text;
                if (outData.BZ == null || outData.BZ == "") outData.BZ = gjData.GetBZ();
                GuJins[i].GetData(outData, Floor.Bf1, Floor.Bf2, Boxs, Arcs, JB.ZJ);
                if (WallData.xtSetting.type_shuchu == 3)
                {
                    // Mode 3 replaces whatever count was found with the fixed num_gdgu.
                    outData.SL = WallData.xtSetting.num_gdgu;
                }
                // When gs4 is set and SL2 is 0, mode 1 lists SL minus gs4 with the first note, and
                // mode 2 lists only the gs4 count with the second note. Without the WallData
                // adjustment, SL 20 and gs4 6 give 14 in mode 1 and 6 in mode 2.
                if (gjData.gs4 > 0 && gjData.SL2 == 0 && (WallData.xtSetting.type_shuchu == 1 || WallData.xtSetting.type_shuchu == 2))
                {
                    if (WallData.xtSetting.type_shuchu == 1)
                    {
                        outData.SL -= gjData.gs4;
                        outData.BZ = gjData.BZ_gujin[0];
                    }
                    else if (WallData.xtSetting.type_shuchu == 2)
                    {
                        outData.SL = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.Get_hxg_SL(gjData.gs4) : gjData.gs4;
                        outData.BZ = gjData.BZ_gujin[1];
                    }
                    DataS.Add(outData);
                }
                else if (outData.SL > 0 && WallData.xtSetting.type_shuchu != 2)
                {
                    if (gjData.SL2 > 0) outData.BZ = gjData.BZ_gujin[0];
                    if (gjData.SL2 == 0 && WallData.xtSetting.type_shuchu == 0)
                    {
                        int tzsl = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.Get_hxg_SL(gjData.gs4) : gjData.gs4;
                        outData.SL += (tzsl - gjData.gs4);
                    }
                    DataS.Add(outData);
                }
                // A second row for SL2 takes its size from hexingu.JBZJ1 and its note from Text2,
                // with the same tie shape; it is added in modes 0 and 2 next to any first row.
                if (gjData.SL2 > 0 && (WallData.xtSetting.type_shuchu == 0 || WallData.xtSetting.type_shuchu == 2))
                {
                    OutBookData outData2 = new OutBookData();
                    outData2.ZJ = hexingu.JBZJ1.ToString();
                    outData2.SL = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.Get_hxg_SL(gjData.SL2) : gjData.SL2;
                    outData2.XS = 1;
                    outData2.BZ = gjData.Text2;
                    GuJins[i].GetData(outData2, Floor.Bf1, Floor.Bf2, Boxs, Arcs, JB.ZJ);
                    DataS.Add(outData2);
                }
            }
            OutBookData.HeBing(DataS);
            
            if (DataS.Count > 0) return DataS;
            return null;
        }

        // GSL 表示柱箍种类
        public List<OutBookData> GetData_B(Floor FB, Floor FT, int[] GSL)
        {
            // Produces the rows for the lower side. Each bar's GetData_B receives GetSBGAO. When
            // no bar yields a row, null is returned before any tie is looked at.
            if (name == null || name == "") return null;
            List<OutBookData> DataS = new List<OutBookData>();
            for (int i = 0; i < Arcs.Count; i++)
            {
                OutBookData outData = Arcs[i].GetData_B(FB, Floor, FT, GetSBGAO);
                if (outData != null) DataS.Add(outData);
            }
            if (DataS.Count == 0) return null;

            AddYuao(DataS, GSL);
            // Without GSL only bar rows and the AddYuao row are listed, and ties add nothing.
            if (GSL != null)
            {
                for (int i = 0; i < GuJins.Count; i++)
                {
                    WallColumn.柱大样.JB_ZJ_2_2JJ JB = GujinType(GuJins[i]);
                    if (JB.ZJ == 0) continue;
                    GuJinData gjData = GuJinDataS.FirstOrDefault(d => d.JJ1 == JB.JJ && d.JJ2 == JB.JJ2);
                    if (gjData == null) continue;

                    OutBookData outData = new OutBookData();
                    outData.ZJ = JB.ToStrJBZJ();
                    GuJins[i].GetData(outData, Floor.Bf1, Floor.Bf2, Boxs, Arcs, JB.ZJ);
                    // isNG rows and 异型拉筋 count GSL[0] alone, and other ties count GSL[0] + GSL[1];
                    // GSL {3, 2} gives 3 or 5.
                    if (outData.isNG || outData.Name == "异型拉筋") outData.SL = GSL[0];
                    else outData.SL = GSL[0] + GSL[1];
                    outData.BZ = "";
                    outData.XS = 1;
                    outData.BZ = "";
                    DataS.Add(outData);
                    
                }
            }
            OutBookData.HeBing(DataS);
            return DataS;
        }


        /// <summary>
        /// 添加上柱帽箍筋到数据集合中
        /// </summary>
        private void AddYuao(List<OutBookData> DataS, int[] GSL = null)
        {
            // Adds rows only for a circular outline whose default spec has a non-zero size. L is
            // the diameter less twice Floor.Bf1, so radius 400 with Bf1 25 gives 750. H comes from
            // YuaoLae of the default spec. With GSL the row becomes 插筋箍 with count GSL[0] +
            // GSL[1]. Without GSL the counts follow the same output-mode rules as GetData_T.
            if (Boxs != null && Boxs is ColumnArc)
            {
                int mw = (int)((Boxs as ColumnArc).Radius * 2);
                mw = mw - Floor.Bf1 * 2;
                if (gujinZJ.ZJ == 0) return;
                OutBookData outData = new OutBookData();
                outData.Name = "D箍";
                if ((Boxs as ColumnArc).isLuo) outData.Name = "螺旋箍";
                WallColumn.柱大样.JB_ZJ_2_2JJ gujinzj = YuanGujinType(Boxs as ColumnArc);
                outData.ZJ = gujinzj.JB + "" + gujinzj.ZJ;
                outData.L = mw;
                outData.XS = 1;

                if (GSL != null)
                {
                    outData.SL = GSL[0] + GSL[1];
                    outData.BZ = "";
                    outData.Name = "插筋箍";
                }
                else
                {
                    // Without tie data for the default spacing pair nothing is added at all.
                    GuJinData gjData = GuJinDataS.FirstOrDefault(d => d.JJ1 == gujinZJ.JJ && d.JJ2 == gujinZJ.JJ2);
                    if (gjData == null) return;
                    outData.SL = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.GetSL(gjData) : gjData.SL;
                    outData.BZ = gjData.Text;
                    // A spiral becomes a single row: W keeps the original count and BWG gets (TY -
                    // BY) / (count - 1). With TY 3000, BY 100 and a count of 30, that is 2900 / 29
                    // = 100.
                    if ((Boxs as ColumnArc).isLuo)
                    {
                        outData.W = outData.SL;
                        outData.BWG = (int)((gjData.TY - gjData.BY) / (outData.SL - 1));
                        outData.SL = 1;
                        outData.BZ = "";
                    }
                    if (WallData.xtSetting.type_shuchu == 3)
                    {
                        outData.SL = WallData.xtSetting.num_gdgu;
                    }

                    if (gjData.gs4 > 0 && gjData.SL2 == 0 && (WallData.xtSetting.type_shuchu == 1 || WallData.xtSetting.type_shuchu == 2))
                    {
                        if (WallData.xtSetting.type_shuchu == 1)
                        {
                            outData.SL -= gjData.gs4;
                            outData.BZ = gjData.BZ_gujin[0];
                        }
                        else if (WallData.xtSetting.type_shuchu == 2)
                        {
                            outData.SL = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.Get_hxg_SL(gjData.gs4) : gjData.gs4;
                            outData.BZ = gjData.BZ_gujin[1];
                        }
                        // Mode 2 adds the row only here, because the final add at the end of the
                        // method is skipped for mode 2.
                        if (WallData.xtSetting.type_shuchu == 2) DataS.Add(outData);
                    }
                    else if (gjData.SL2 > 0) outData.BZ = gjData.BZ_gujin[0];
                    else if (gjData.SL2 == 0 && WallData.xtSetting.type_shuchu == 0)
                    {
                        int tzsl = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.Get_hxg_SL(gjData.gs4) : gjData.gs4;
                        outData.SL += (tzsl - gjData.gs4);
                    }
                    // The SL2 row copies the name, length and XS of the first row and takes its
                    // size from hexingu.JBZJ1; its H is left unset.
                    if (gjData.SL2 > 0 && (WallData.xtSetting.type_shuchu == 0 || WallData.xtSetting.type_shuchu == 2))
                    {
                        OutBookData outData2 = new OutBookData();
                        outData2.XS = outData.XS;
                        outData2.Name = outData.Name;
                        outData2.L = outData.L;
                        outData2.ZJ = hexingu.JBZJ1.ToString();
                        outData2.SL = WallData.GuJinTaoZengData != null ? WallData.GuJinTaoZengData.Get_hxg_SL(gjData.SL2) : gjData.SL2;
                        outData2.BZ = gjData.Text2;
                        DataS.Add(outData2);
                    }
                }
                // H is set after the mode 2 add above, on the same row object.
                outData.H = YuaoLae(new JB_ZJ(gujinZJ.JB, gujinZJ.ZJ));
                if (!(WallData.xtSetting.type_shuchu == 2))
                    DataS.Add(outData);
            }
        }

        #region 计算大样锚固和加密加固判断

        /// <summary>
        /// 计算大样锚固和加密加固判断
        /// </summary>
        public bool Cal_Dajie_Jiagu()
        {
            // Checks whether overlap strengthening applies to this detail's ties and highlights
            // the detail when it does. Overlap ranges come from CalRange on the bars that
            // FindBar_B2 returns. The tie data entries then count their strengthening ties with
            // lda as the spacing value.
            bool isCal = false;

            List<Z_Bar> barB = Floor.Engineering.FindBar_B2(Floor, this);//取本大样所在层下一层的本大样名称的钢筋
            List<double> range = CalRange(barB);
            // Arcs cannot be empty past this point, since no bars means no ranges, so the Arcs.Min
            // call below never meets an empty list.
            if (range.Count == 0) return isCal;
            string dj_jiagu = Floor.Engineering.Setting.jiagu;
            float minandB_ZJ = Arcs.Min(u => u.JBZJ.ZJ); //当大样钢筋居中时，小于锚固计算值时应弯锚；
            if (barB.Count > 0)
            {
                minandB_ZJ = Math.Min(minandB_ZJ, barB.Min(u => u.JBZJ.ZJ)); 
            }
            // An empty jiagu or 搭接范围内加密箍筋 gives the smaller of 100 and five times the smallest bar
            // size: sizes 20 and 18 give min(100, 90) = 90. A value containing 'd' gives the
            // number left after removing it, so "8d" gives 8. A plain number over 20 is used as
            // is, and anything else leaves 100.
            int lda = 100;
            if (dj_jiagu == "" || dj_jiagu == "搭接范围内加密箍筋")
                lda = Math.Min(100, (int)(5 * minandB_ZJ));
            else if (dj_jiagu.Contains("d"))
                lda = Enchor.EString.ToInt(dj_jiagu.Replace("d", ""));
            else if (Enchor.EString.ToInt(dj_jiagu) > 20)
                lda = Enchor.EString.ToInt(dj_jiagu);
            if (GuJinDataS != null)
            {
                for (int i = 0; i < GuJinDataS.Count; i++)
                {
                    GuJinData gu = GuJinDataS[i];
                    gu.Cal_Jiagu_SL(range, lda);
                    // Any entry with a positive strengthening count highlights the detail and
                    // makes the method return true.
                    if (gu.gsJG > 0)
                    {
                        isFind = true;
                        isCal = true;
                    }
                }
            }
            return isCal;

        }
        
        public bool SetJG(int num)
        {
            bool isInit = false;
            // A positive num requires at least one overlap range; without one nothing changes and
            // false is returned.
            if (num > 0)
            {
                List<Z_Bar> barB = Floor.Engineering.FindBar_B2(Floor, this);//取本大样所在层下一层的本大样名称的钢筋
                List<double> range = CalRange(barB);
                if (range.Count == 0) return isInit;
            }
            if (GuJinDataS != null)
            {
                for (int i = 0; i < GuJinDataS.Count; i++)
                {
                    GuJinData gu = GuJinDataS[i];
                    // Zero clears the highlight only when some entry had a count, and a positive
                    // num highlights. A negative num is stored without changing the highlight and
                    // returns false. Each entry's cached results are cleared so that they are
                    // computed again.
                    if (num == 0 && gu.gsJG > 0)
                    {
                        isFind = false;
                        isInit = true;
                    }
                    else if (num > 0)
                    {
                        isFind = true;
                        isInit = true;
                    }
                    gu.gsJG = num;
                    gu.arr_jiage = null;
                    gu.lisY_jiagu = null;
                }
            }
            return isInit;
        }
        /// <summary>
        /// 计算构件上下筋重合段区域
        /// </summary>
        public List<double> CalRange(List<Z_Bar> barB)
        {
            // Collects height ranges where bars overlap, as a flat list of start and end pairs,
            // then merges them with UnionR1.
            List<double> x = new List<double>();
            for (int i = 0; i < Arcs.Count; i++)
            {
                Z_Bar z = Arcs[i];
                double al = z.SY;
                double bl = z.CY;
                int l = z.Joint.Length;
                // When SY lies below CY less the joint length, only a 套筒 joint of length 200 or
                // more adds [CY - length, CY]. For example, CY 5000, joint 300 and SY 4000 give
                // [4700, 5000].
                if (al < bl - l)
                {
                    if (z.Joint.Type != JointType.套筒 || l < 200) continue;
                    AddR1(ref x, bl - l, bl);
                }
                else if (z.BWG == 0 && barB.Count > 0)
                {
                    // Otherwise a bar with BWG 0 is paired with the first bar in barB for which
                    // the & of the two absolute points, each offset by its own detail's iPoint, is
                    // at most 900. The search stops at that bar whether or not a range is added.
                    for (int j = 0; j < barB.Count; j++)
                    {
                        if ((z.SBPoint+ iPoint & barB[j].Point + barB[j].QuaveroT.iPoint) <= 900)
                        {
                            // The range [SY, EY] is added only when the paired bar has TWG 0 and
                            // its EY is more than 200 above SY.
                            if (barB[j].TWG == 0 && barB[j].EY - al > 200)
                            {
                                AddR1(ref x, al, barB[j].EY);
                            }
                            break;
                        }
                    }
                }
            }
            if (x.Count == 0) return x;
            x = UnionR1(x);//重合区域
            return x;
        }
        /// <summary>
        /// 各区域中间距离小于 100 mm 按前面位置和后面位置计算为一个区域
        /// </summary>
        public void AddR1(ref List<double> arr, double x1, double x2)
        {
            // Keeps arr as start and end pairs ordered by start. A range is appended when arr is
            // empty or when it starts after the last pair's start.
            if (arr.Count == 0)
            {
                arr.Add(x1); arr.Add(x2);
            }
            else if (x1 > arr[arr.Count - 2])
            {
                arr.Add(x1); arr.Add(x2);
            }
            else
            {
                // Otherwise the range is inserted before the first pair whose start is not below
                // its own, unless both its ends lie within 10 of that pair's ends. With [100, 300,
                // 500, 700], adding (480, 690) inserts it before (500, 700), while (495, 705) is
                // dropped. When no pair qualifies the range is dropped.
                for (int i = 0; i < arr.Count / 2; i++)
                {
                    double y1 = arr[i * 2];
                    double y2 = arr[i * 2 + 1];
                    if (x1 <= y1)
                    {
                        if (Math.Abs(y1 - x1) > 10 || Math.Abs(y2 - x2) > 10)
                        {   
                            arr.Insert(i * 2, x2);
                            arr.Insert(i * 2, x1);
                        }
                        return;
                    }
                }

            }
        }
        /// <summary>
        /// 重合区域合并同类项
        /// </summary>
        public List<double> UnionR1(List<double> arr)
        {
            // Walks the pairs in order and merges a pair into the last kept one when it starts
            // less than 100 after that one's end, keeping the larger end. For example, [100, 300,
            // 350, 500, 700, 800] becomes [100, 500, 700, 800]. The input pairs must be sorted by
            // start, as AddR1 keeps them.
            List<double> newarr = new List<double>();
            if (arr == null || arr.Count == 0) return newarr;
            newarr.Add(arr[0]);
            newarr.Add(arr[1]);
            for (int i = 1; i < arr.Count / 2; i++)
            {
                double x1 = newarr[newarr.Count - 2];
                double x2 = newarr[newarr.Count - 1];

                double y1 = arr[i * 2];
                double y2 = arr[i * 2 + 1];

                if (y1 < x2 + 100)
                    newarr[newarr.Count - 1] = Math.Max(x2, y2);
                else
                {
                    newarr.Add(y1);
                    newarr.Add(y2);
                }
            }
            return newarr;
        }

        #endregion

        public override bool GridPick(Box2D e)
        {
            // Picks on the full DBox, so touching only the name text also selects the detail.
            if (e.Intersection(DBox())) return true;
            return false;
        }
        public override Box2D DBox()
        {
            // Without an outline a zero-size box at iPoint + (1, 1) is returned.
            if (Boxs == null) return new Box2D(iPoint.X + 1, iPoint.Y + 1, iPoint.X + 1, iPoint.Y + 1);
            Box2D B = Boxs.DBox();
            // Joins the outline box with the name box (TextLenth wide, 250 high, from textPoint),
            // then shifts the result by iPoint. An outline spanning 0..600 × 0..400 with a
            // 500-wide name at (650, 400) gives 0..1150 × 0..650 before the shift.
            B.X1 = Math.Min(B.X1, textPoint.X);
            B.Y1 = Math.Min(B.Y1, textPoint.Y);
            B.X2 = Math.Max(B.X2, textPoint.X + TextLenth);
            B.Y2 = Math.Max(B.Y2, textPoint.Y + 250);
            return new Box2D(iPoint.X + B.X1, iPoint.Y + B.Y1, iPoint.X + B.X2, iPoint.Y + B.Y2);
        }
    }
}
