/*
 * Holds one column detail (a name, a start and end elevation, a default stirrup spec, a
 * core-stirrup spec and a list of drawing entities) and turns it into XML text and schedule rows.
 * ToString writes the XML, and the XmlNode constructor reads it back, building child entities by
 * element name. GetData_C builds the rows in order: longitudinal bars from each Z_Bar, then a
 * circular hoop through AddYuao, then one row for each ColumnGuJin, typed by GujinType and counted
 * by GuJinSL. GuJinSL writes its note into BzText, so callers copy BzText straight after each
 * call, before the next call overwrites it. The static JianCuo method snaps bar and stirrup points
 * onto the outline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Cherry;
using Polygon = Snow.Polygon;
using Point2d = Grand.Point2d;
using Bamboo;
using Enchor;
using System.Windows.Forms;
using Post;

namespace WallColumn
{
    public class QuaveroE
    {
        string name;
        /// <summary>
        /// Start elevation. The SGao setter rounds it to two decimals and raises egao so that egao
        /// is never below it.
        /// </summary>
        float sgao;
        float egao;
        /// <summary>
        /// Default stirrup spec. The parameterless constructor parses a different default text from
        /// the other two constructors.
        /// </summary>
        柱大样.JB_ZJ_2_2JJ gujin;
        JB_ZJ_JJ hexingu;

        /// <summary>
        /// Entities of this detail: outline, bars, stirrups and labels. Boxs, Area, GujinType and
        /// GetData_C all search this list by type.
        /// </summary>
        public List<Entity> Blocks;

        public QuaveroE()
        {
            this.name = "";
            this.sgao = 0;
            this.egao = 0;
            gujin = new 柱大样.JB_ZJ_2_2JJ("6@150");
            hexingu = new JB_ZJ_JJ("");

            Blocks = new List<Entity>();
        }

        /// <summary>
        /// Assigns through the Name setter, so the name is trimmed, and a null argument leaves the
        /// name empty.
        /// </summary>
        public QuaveroE(string N)
        {
            this.name = "";
            this.sgao = 0;
            this.egao = 0;
            gujin = new 柱大样.JB_ZJ_2_2JJ("6@200");
            hexingu = new JB_ZJ_JJ("");

            Blocks = new List<Entity>();
            this.Name = N;
            this.Blocks = new List<Entity>();
        }
        [DisplayName("名称"), Category("设置")]
        public string Name
        {
            get
            {
                // A null or empty stored name reads back as a fixed default label, so this getter
                // never returns an empty string.
                if (name == null || name == "") return "柱大样";
                return name;
            }
            set { if (value != null) name = value.Trim(); }
        }
        [DisplayName("起标高"), Category("设置")]
        [TypeConverter(typeof(WuliliangConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public float SGao
        {
            get
            {
                return sgao;
            }
            set
            {
                // Example: egao is 3.0 and SGao is set to 4.567. sgao becomes 4.57, and egao is
                // raised to 4.57 to keep the range ordered.
                sgao = (float)Math.Round(value, 2);
                if (egao < sgao) egao = sgao;
            }
        }
        [DisplayName("止标高"), Category("设置")]
        [TypeConverter(typeof(WuliliangConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public float EGao
        {
            get
            {
                return egao;
            }
            set
            {
                // Unlike SGao, this value is not rounded. A lower end elevation pulls sgao down
                // with it.
                egao = value;
                if (egao < sgao) sgao = egao;
            }
        }
        /// <summary>
        /// Object form of the stirrup spec, hidden from the property grid. A null assignment is
        /// ignored and keeps the current spec.
        /// </summary>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public 柱大样.JB_ZJ_2_2JJ GuJin
        {
            get
            {
                return gujin;
            }
            set
            {
                if (value == null) return;
                gujin = value;
            }
        }

        /// <summary>
        /// Text form of the same stirrup spec for the property grid. Setting it parses a new spec
        /// object, and a null text is ignored.
        /// </summary>
        [DisplayName("箍筋"), Category("设置")]
        [Editor(typeof(WanGouEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string GuJin2
        {
            get
            {
                return gujin.ToString();
            }
            set
            {
                if (value == null) return;
                gujin = new 柱大样.JB_ZJ_2_2JJ(value);
            }
        }

        [DisplayName("核心箍"), Category("设置")]
        public string Hexingu
        {
            get
            {
                return hexingu;
            }

            set
            {

                hexingu = value;
            }
        }


        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ColumnLine Boxs
        {
            get
            {
                // Returns the first ColumnLine in Blocks, or null when there is none. Area and
                // AddYuao accept only its ColumnBox or ColumnArc forms.
                return Blocks.FirstOrDefault(m => m is ColumnLine) as ColumnLine;
            }
        }
        /// <summary>
        /// Backing field for the note that GuJinSL rebuilds on each counting call.
        /// </summary>
        string ty;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), Bindable(false)]
        public string BzText
        {
            get => ty;
            set => ty = value;
        }

        /// <summary>
        /// Returns the outline area divided by 1,000,000 and rounded to two decimals. It returns 0
        /// with no outline, with an empty polyline or with another ColumnLine type.
        /// </summary>
        public double Area()
        {
            if (Boxs == null) return 0;
            if (Boxs is ColumnBox)
            {
                ColumnBox i = Boxs as ColumnBox;
                var A = i.PLine.Coordinates;
                if (A == null || A.Count == 0) return 0;
                var B = new Point2d[A.Count];
                // Copies the polyline vertices into Point2d values, because the Polygon type used
                // for the area takes those.
                for (int j = 0; j < A.Count; j++) B[j] = new Point2d(A[j].X, A[j].Y);
                var P = new Polygon(B);
                double R = Math.Round(P.Area() / 1000000, 2);
                // The polygon area can come out negative depending on vertex order, so the
                // absolute value is returned. Example: a 600 by 600 box gives 360000 / 1,000,000 =
                // 0.36.
                return Math.Abs(R);
            }
            else if (Boxs is ColumnArc)
            {
                ColumnArc i = Boxs as ColumnArc;
                // Example: a radius of 400 gives π·160000/1,000,000 ≈ 0.5027, which rounds to
                // 0.50.
                double R = Math.Round(Math.PI * i.Radius * i.Radius / 1000000, 2);
                return Math.Abs(R);
            }
            return 0;
        }
        public override string ToString()
        {
            try
            {
                // Element layout written here is what the XmlNode constructor reads back: five
                // attributes, then each block's own text on its own line.
                var temp = "<WallColumn.QuaveroE Name=\"{0}\" GuJin=\"{1}\" Hexingu=\"{2}\" SGao=\"{3}\" EGao=\"{4}\">\r\n{5}\r\n</WallColumn.QuaveroE>";
                var b = this.Blocks.Select(p => p.ToString()).ToArray();
                string c = string.Join("\r\n", b);
                // Uses the raw name field rather than Name, so an empty name is written as empty,
                // not as the default label.
                return string.Format(temp, ZAN.Xtxt(name), gujin, hexingu, sgao.ToString(), egao.ToString(), c);
            }
            catch (Exception ex)
            {
                // On any formatting failure, the user sees the message and an empty string is
                // returned instead of an exception.
                MessageBox.Show(ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Reads the attributes straight into the fields, bypassing the setters, so the elevations
        /// are neither rounded nor reordered, and the name is not trimmed.
        /// </summary>
        public QuaveroE(XmlNode Node)
        {
            this.name = "";
            this.sgao = 0;
            this.egao = 0;
            gujin = new 柱大样.JB_ZJ_2_2JJ("6@200");
            hexingu = new JB_ZJ_JJ("");
            Blocks = new List<Entity>();
            name = ZAN.AttrVal<string>(Node, "Name");
            gujin = new 柱大样.JB_ZJ_2_2JJ(ZAN.AttrVal<string>(Node, "GuJin"));
            hexingu = new JB_ZJ_JJ(ZAN.AttrVal<string>(Node, "Hexingu"));
            sgao = ZAN.AttrVal<float>(Node, "SGao");
            egao = ZAN.AttrVal<float>(Node, "EGao");


            if (Node.HasChildNodes)
            {
                // When the inner XML contains either marker text, a notice is shown and no child
                // entities are loaded. The object keeps only its attribute values.
                if (Node.InnerXml != null && (Node.InnerXml.Contains("{mit}") || Node.InnerXml.Contains("<?xml")))
                {
                    MessageBox.Show("失败：\r\n名称：" + name + "\r\n起标高：" + sgao.ToString() + "\r\n止标高：" + egao.ToString() + "\r\n此柱大样只为CAD实例的信息标识，\r\n不能导入模型。", "确认", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    var nodes = Node.ChildNodes;
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        // ColumnBox children are matched by element name directly. Any other
                        // element name is looked up as a type, case-insensitively.
                        if (nodes[i].Name == "ColumnBox")
                        {
                            this.Blocks.Add(new ColumnBox(nodes[i]));
                            continue;
                        }
                        var type = Type.GetType(nodes[i].Name, false, true);
                        // Only Entity types are built, through a constructor that takes the
                        // XmlNode. Unknown element names are skipped silently.
                        if (type != null && typeof(Entity).IsAssignableFrom(type))
                        {
                            var temp = Activator.CreateInstance(type, nodes[i]);
                            if (temp is Z_Bar)
                            {
                                var tmp = temp as Z_Bar;
                                var pos = tmp.Point.ToString();
                                // A bar whose point text carries a marker stops loading. The
                                // notice is shown, and the blocks already added stay in the list.
                                if (pos != null && (pos.Contains("{mit}") || pos.Contains("<?xml")))
                                {
                                    MessageBox.Show("失败：\r\n名称：" + name + "\r\n起标高：" + sgao.ToString() + "\r\n止标高：" + egao.ToString() + "\r\n此柱大样只为CAD实例的信息标识，\r\n不能导入模型。", "确认", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return;
                                }
                            }
                            this.Blocks.Add((Entity)temp);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Comparison delegate suitable for List.Sort. Details with equal names are ordered by
        /// start elevation, and others by ZAN.CompareName.
        /// </summary>
        public static int Compare(QuaveroE A, QuaveroE B)
        {
            if (A.Name == B.Name)
            {
                if (A.SGao < B.SGao) return -1;
                else if (A.SGao > B.SGao) return 1;
                else return 0;
            }
            else return ZAN.CompareName(A.Name, B.Name);
        }

        /// <summary>
        /// Uses the spec of the first Labeling that intersects stirrup G. Without one, it falls
        /// back to the detail's default GuJin.
        /// </summary>
        public 柱大样.JB_ZJ_2_2JJ GujinType(ColumnGuJin G)
        {
            var l = Blocks.OfType<Labeling>().ToList();
            var n = l.FirstOrDefault(e => e.Intersect(G));
            if (n != null) return n.BiaoZhu;
            return GuJin;
        }


        /// <summary>
        /// Hoop length for a circular outline. The lap is LAE(JB), with a floor of 300, and the
        /// hoop diameter is twice the radius minus Bf1.
        /// </summary>
        int YuaoLae(JB_ZJ JB, int Bf1, Func<JB_ZJ, int> LAE)
        {
            int fo = LAE(JB);
            fo = Math.Max(fo, 300);
            var circle = Boxs as ColumnArc;
            // Counts the bars that lie on the circle. With fewer than three, the length is half
            // the circumference plus 40.
            int b = Blocks.Sum(z => z is Z_Bar && (z as Z_Bar).FidArc(circle) ? 1 : 0);
            var yuaology = (circle.Radius - Bf1) * 2;
            double cco = Math.PI * yuaology;
            // Example: radius 400 and Bf1 30 give a diameter of 740 and a circumference of about
            // 2324.8. With two bars the result is 1162 + 40 = 1202.
            if (b < 3) return (int)(cco / 2) + 40;
            cco /= b;
            // The per-bar arc is doubled until it reaches the lap. Example: with 8 bars, 2324.8/8
            // = 290.6 is below 300, so it doubles to 581.2 and the method returns 621.
            while (cco < fo)
            {
                cco *= 2;
            }
            return (int)cco + 40;

        }

        /// <summary>
        /// Counts the stirrups over height CH, placed upward from y = 50, and writes a note into
        /// BzText. A table entry for JB with a positive second element replaces the calculation
        /// entirely.
        /// </summary>
        int GuJinSL(int CH, int LH, JB_ZJ_2JJ JB, int jmb, int jmt)
        {
            var gjzt = WallData.GuJinTaoZengData;


            // The first element of the table entry is added to the counted total at the end, and
            // the second is a fixed count.
            var gjtz = default(int[]);
            if (gjzt != null)
                gjtz = gjzt[JB];

            if (gjtz != null && gjtz[1] > 0)
            {
                BzText = JB.ToString() + " 层高:" + CH.ToString() + (LH > 0 ? " 洞高:" + LH.ToString() : "");
                return gjtz[1];
            }

            // TY is the full height and LY is the height below the LH band. fy tracks the last
            // stirrup position at or below LY.
            int TY = CH;
            int LY = CH - LH;
            int sl_Num = 1;
            int a = 1;
            if (JB.JJ <= 0) return 0;
            double y = 50;
            var fy = (double)LY;
            int xbjJjTop = (int)TY;
            int dingbuTop = (int)TY;
            // With a second spacing JJ2, JJ is used in the bottom and top end zones and JJ2 in the
            // middle zone. Each end-zone length is the largest of height/jmb or height/jmt, 500
            // and the outline box sides, and LH is added to the top zone.
            if (JB.JJ2 > 0)
            {
                int xbjJjLit = LY / jmb;
                int dbJjLit = LY / jmt;
                dbJjLit = Math.Max(dbJjLit, 500);
                xbjJjLit = Math.Max(xbjJjLit, 500);
                var box = Blocks.FirstOrDefault(m => m is ColumnLine) as ColumnLine;
                if (box != null)
                {
                    var db = box.DBox();
                    xbjJjLit = Math.Max(xbjJjLit, (int)db.Width);
                    xbjJjLit = Math.Max(xbjJjLit, (int)db.Height);
                    dbJjLit = Math.Max(dbJjLit, (int)db.Width);
                    dbJjLit = Math.Max(dbJjLit, (int)db.Height);
                }
                dbJjLit += LH;
                // Example: CH 3000, LH 0, jmb = jmt = 6, a 600 by 400 box and JJ 100. Both zones
                // are 600, and 3000 − 1200 exceeds 100, so the bottom zone ends at 600 and the top
                // zone starts at 2400.
                if (CH - dbJjLit - xbjJjLit > JB.JJ)
                {
                    xbjJjTop = TY - dbJjLit;
                    dingbuTop = xbjJjLit;
                }
                else
                {
                    // When the zones leave no middle room, the height is split near mid-height:
                    // the bottom zone ends at TY/2 − 25 and the top zone starts at TY/2 + 25.
                    xbjJjTop = TY / 2 + 25;
                    dingbuTop = xbjJjTop - 50;
                }
            }


            // Uniform placement at step j. A final step past TY is counted unless the gap left
            // below TY is at most 60 and at most half of j. Example: TY 3000 and j 200 step from
            // 50 to 2850. The last gap of 150 is kept, so the total is 16.
            Action<int> JX = (j) =>
             {
                 while (y <= TY)
                 {
                     y += j;

                     if (fy == LY && y > fy)
                         fy = y - j;
                     if (y > TY)
                     {
                         double k = j - (y - TY);
                         if (k <= 60 && k <= j * 0.5)
                         {
                             break;
                         }
                     }
                     sl_Num++;
                 }
             };
            BzText = "";
            string uly = "";
            // Uses JJ alone when there is no second spacing or the span above the bottom zone does
            // not exceed JJ2.
            if (JB.JJ2 <= 0 || TY - dingbuTop <= JB.JJ2)
            {
                JX(JB.JJ);
                BzText = "均@" + JB.JJ.ToString();
            }
            else if (dingbuTop <= JB.JJ + 50 && TY - xbjJjTop <= JB.JJ + 50)
            {
                JX(JB.JJ2);
                BzText = "均@" + JB.JJ2.ToString();
            }
            else
            {
                // Mixed case. The bottom zone is filled at JJ up to 20 short of its end, and uly
                // collects the count for each zone, comma-separated.
                BzText = "均@" + JB.JJ.ToString() + "/@" + JB.JJ2.ToString();
                if (dingbuTop > JB.JJ + 50)
                {
                    while (y < dingbuTop - 20)
                    {
                        y += JB.JJ;
                        sl_Num++;
                        a++;
                        if (fy == LY && y > fy)
                            fy = y - JB.JJ;
                    }
                    if (a > 1)
                    {
                        uly = a.ToString();
                        a = 0;
                    }
                }

                // gg records the count before the middle zone, so sl_Num − gg later gives the
                // stirrups added after it.
                int gg = sl_Num;
                if (TY - xbjJjTop > JB.JJ + 50)
                {

                    while (y < xbjJjTop)
                    {
                        y += JB.JJ2;


                        if (fy == LY && y > fy)
                            fy = y - JB.JJ;

                        // On overshooting the middle-zone end, y steps back. A remaining gap wider
                        // than JJ snaps y to the boundary. Otherwise one JJ step is placed and the
                        // middle loop stops.
                        if (y > xbjJjTop)
                        {
                            y -= JB.JJ2;
                            double g = xbjJjTop - y;

                            if (g > JB.JJ)
                            {
                                y = xbjJjTop;
                                a--;
                                gg--;
                            }
                            else
                            {
                                y += JB.JJ;
                                sl_Num++;
                                a--;
                                gg--;
                                break;
                            }
                        }
                        else if (y == xbjJjTop)
                        {
                            a--;
                            gg--;
                        }


                        sl_Num++;
                        a++;
                        gg++;
                    }
                    if (a > 0)
                    {
                        uly += (uly != "" ? "," : "") + a.ToString();
                        a = 0;
                    }
                    // The top zone is filled at JJ. A final overshoot is clamped to TY when the
                    // gap is over 60 and over half of JJ; otherwise it is dropped.
                    while (y <= TY)
                    {
                        y += JB.JJ;

                        if (fy == LY && y > fy)
                            fy = y - JB.JJ;
                        if (y > TY)
                        {
                            var g = JB.JJ - (y - TY);
                            if ((g > 60 && g > JB.JJ * 0.5))
                            {
                                y = TY;
                            }
                            else
                            {
                                break;
                            }
                        }
                        sl_Num++;
                    }
                    if (sl_Num - gg > 0)
                    {
                        uly += (uly != "" ? "," : "") + (sl_Num - gg).ToString();
                        a = 0;
                    }
                }
                else
                {

                    // The top zone is too short for JJ, so the rest of the height is filled at JJ2
                    // with the same end rule.
                    while (y < TY)
                    {
                        y += JB.JJ2;

                        if (fy == LY && y > fy)
                            fy = y - JB.JJ;
                        if (y > TY)
                        {
                            var g = JB.JJ2 - (y - TY);
                            if ((g > 60 && g > JB.JJ2 * 0.5))
                            {
                                y = TY;
                            }
                            else
                            {
                                break;
                            }
                        }

                        sl_Num++;
                        a++;
                    }
                    if (a > 0)
                    {
                        uly += (uly != "" ? "," : "") + a.ToString();
                        a = 0;
                    }
                }



            }
            // With an LH band over 100, the distance from fy to the top is reported. When it
            // exceeds 100, the note shows the reduced height. The local CH changes here, not the
            // caller's value.
            if (TY - LY > 100)
            {
                int jo = (int)(TY - fy);
                if (jo > 100)
                {
                    CH -= jo;
                    BzText += "，高:" + CH + "，l:" + jo;
                }
            }
            else BzText += "，高:" + CH;
            if (uly != "")
                BzText += "，(" + uly + "个HPB)";

            // The table adjustment may be negative, so the total is floored at zero.
            if (gjtz != null && gjtz[0] != 0) sl_Num += gjtz[0];
            if (sl_Num < 0) sl_Num = 0;
            return sl_Num;
        }


        /// <summary>
        /// 删除错点
        /// </summary>
        public static void JianCuo(List<Entity> ES, bool isCr = false,bool isms=false)
        {
            // lk counts points that moved, and lj counts entities removed as invalid. Both feed
            // the summary message.
            int lk = 0;
            int lj = 0;
            // Snapping needs a ColumnBox. Without one, ES is left unchanged, and the summary
            // reports no errors when isms is set.
            var bok = ES.FirstOrDefault(m => m is ColumnBox) as ColumnBox;
            if (bok != null)
            {
                var zhu = ES.OfType<Z_Bar>().ToList();
                var gujin = ES.OfType<ColumnGuJin>().ToList();
                var zhuTrack = bok.ZhuTrack(38);

                foreach (var item in zhu)
                {
                    if (double.IsNaN(item.X) || double.IsNaN(item.Y))
                    {
                        lj++;
                        ES.Remove(item);
                        continue;
                    }
                    // The search window is 40 by 40 around the bar. End catches are tried before
                    // the nearest catch.
                    var b = new Box2D(item.X - 20, item.Y - 20, item.X + 20, item.Y + 20);

                    var f = bok.FindEndCatch(b, item.Point);
                    if (f == null) f = bok.FindLatelyCatch(b, item.Point);
                    if (f != null)
                    {
                        if (item.Point != f.Point)
                        {
                            item.Point = f.Point;
                            lk++;
                        }
                    }
                    // With isCr, Created runs on every bar that stays in ES, whether or not it
                    // moved.
                    if (isCr) item.Created();
                }


                foreach (var item2 in gujin)
                {
                    // A stirrup with fewer than two points is removed as invalid.
                    if (item2.Count < 2)
                    {
                        lj++;
                        ES.Remove(item2);
                        continue;
                    }
                    for (int i = 0; i < item2.Count; i++)
                    {
                        if (double.IsNaN(item2[i].X) || double.IsNaN(item2[i].Y))
                        {
                            lj++;
                            ES.Remove(item2);
                            continue;
                        }
                        // Each stirrup vertex is snapped the same way as the bars, and only
                        // vertices whose catch differs count as corrections.
                        var row = new Box2D(item2[i].X - 20, item2[i].Y - 20, item2[i].X + 20, item2[i].Y + 20);
                        var res = bok.FindEndCatch(row, item2[i]);
                        if (res == null) res = bok.FindLatelyCatch(row, item2[i]);
                        if (res != null)
                        {
                            if (item2[i] != res.Point)
                            {
                                lk++;
                                item2[i] = res.Point;
                            }
                        }
                    }
                    if (isCr) item2.Created();
                }
            }
            if (isms)
            {


                // The message lists invalid entities and correction counts on separate lines, or a
                // fixed text when both counts are zero.
                var res3 = lj == 0 ? "" : $"{lj}个无效数据";
                if (lk > 0)
                {
                    if (res3 != "") res3 += "，\r\n";
                    res3 += $"修正{lk}处错误。";
                }
                if (res3 == "") res3 = "已修正钢筋无错误";
                MessageBox.Show(res3, "柱大样检错");
            }
        }

        /// <summary>
        /// Adds one row for a circular outline only. A GSL array turns it into an extra row with
        /// count GSL[0] + GSL[1] and no note.
        /// </summary>
        void AddYuao(List<OutBookData> DataS, int Bf1, int CH, int LH, int jmb, int jmt, Func<JB_ZJ, int> Lae, int[] GSL = null)
        {

            if (Boxs != null && Boxs is ColumnArc)
            {
                var box = Boxs as ColumnArc;

                // Hoop length is the diameter minus twice Bf1. Example: radius 400 and Bf1 30 give
                // 740.
                int yuaocd = (int)(box.Radius * 2);
                yuaocd -= (Bf1) * 2;

                // A zero diameter in the stirrup spec means no hoop row is added.
                if (gujin.ZJ == 0) return;
                var newcol = new OutBookData();
                newcol.Name = "圆箍";
                if (box.isLuo) newcol.Name = "螺旋箍";
                newcol.ZJ = gujin.ToStrJBZJ();
                newcol.L = yuaocd;
                newcol.XS = 1;
                newcol.BZ = "";
                if (GSL == null)
                {
                    newcol.SL = GuJinSL(CH, LH, gujin.ToJBZJ(), jmb, jmt);
                    newcol.BZ = BzText;
                    // A spiral becomes one row: W holds the counted turns and BWG the pitch.
                    // Example: 16 turns over CH 3000 give 3000/15 = 200.
                    if (box.isLuo)
                    {
                        newcol.W = newcol.SL;
                        newcol.BWG = CH / (newcol.SL - 1);
                        newcol.SL = 1;
                        newcol.BZ = "";
                    }
                }
                else
                {
                    newcol.Name = "附加籍";
                    newcol.SL = GSL[0] + GSL[1];
                    newcol.BZ = "";
                }
                newcol.H = YuaoLae(new JB_ZJ(gujin.JB, gujin.ZJ), Bf1, Lae);
                // Rows with a zero count are not added.
                if (newcol.SL > 0) DataS.Add(newcol);
            }
        }

        /// <summary>
        /// Returns null when no bar produces a row, so no stirrup rows are built either. Stirrup
        /// rows are built only when GSL is given or CH is positive.
        /// </summary>
        public List<OutBookData> GetData_C(
            SortedList<string, int[]> LS,
            int[] GSL,
            int CH,
            int LH,
            int jmb,
            int jmt,
            int Bf1,
            int Bf2,
            bool isB,
            Func<JB_ZJ, JointType> JTOU,
            Func<JB_ZJ, int> Lae
            )
        {
            var zhu = Blocks.OfType<Z_Bar>().ToList();
            var datalist = new List<OutBookData>();
            for (int i = 0; i < zhu.Count; i++)
            {
                OutBookData newcol = (OutBookData)zhu[i].GetData_C(LS, isB, JTOU);
                if (newcol != null)
                    datalist.Add(newcol);
            }
            if (datalist.Count == 0) return null;

            // AddYuao prefers GSL whenever it is given, while the stirrup loop below prefers CH >
            // 0 over GSL.
            if (GSL != null || CH > 0)
            {
                AddYuao(datalist, Bf1, CH, LH, jmb, jmt, Lae, GSL);

                var guJin = Blocks.OfType<ColumnGuJin>().ToList();

                for (int i = 0; i < guJin.Count; i++)
                {
                    ColumnGuJin item = guJin[i];
                    var bg = GujinType(item);
                    if (bg.ZJ == 0) continue;
                    var newcol = new OutBookData();
                    newcol.XS = 1;
                    // GetData fills the row from the outline, the bars and the stirrup's own
                    // diameter before the spec text and count are set.
                    item.GetData(newcol, Bf1, Bf2, Boxs, zhu, bg.ZJ);
                    newcol.ZJ = bg.ToStrJBZJ();
                    if (CH > 0)
                    {
                        newcol.SL = GuJinSL(CH, LH, bg.ToJBZJ(), jmb, jmt);
                        // BzText must be read right after GuJinSL, because the next call replaces
                        // it.
                        newcol.BZ = BzText;
                    }
                    else if (GSL != null)
                    {
                        // Rows flagged isNG, or with the one name tested here, get only GSL[0].
                        // The others get GSL[0] + GSL[1].
                        if (newcol.isNG || newcol.Name == "端头籍（A）")
                            newcol.SL = GSL[0];
                        else
                            newcol.SL = GSL[0] + GSL[1];
                        newcol.BZ = "";
                    }
                    if (newcol.SL > 0) datalist.Add(newcol);
                }
            }

            // The finished list, with bar, hoop and stirrup rows, is passed to OutBookData.HeBing
            // before it is returned.
            OutBookData.HeBing(datalist);
            return datalist;
        }
    }
}
