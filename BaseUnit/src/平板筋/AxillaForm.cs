/*
 * Provides a property-grid panel whose options are persisted through ConfigKeeper under
 * "ZL/Axilla/..." keys, plus three buttons that start editor commands. Draw repeatedly takes a
 * selection of segments and texts and passes it to AxillaCompute. AxillaCompute groups the
 * segments into two perpendicular LINES groups of six points each, reads thickness and rebar specs
 * from the texts, and lets RECT build SteelMLine entities that are numbered and added to the
 * drawing. MergeA reads the "Axi" expression strings that RECT writes and joins facing pairs of
 * those lines into one V or U shaped line, chosen by the static IsV flag that the buttons set. The
 * constructor must run before any command, because it sets the static axillaForm that GetName
 * invokes and loads the shared static _Option.
 */
using System;
using System.Collections.Generic;
using BaseLib;
using Grand;
using Snow;
using JB_ZJ_JJ = Grand.JB_ZJ_JJ;

namespace BaseUnit.平板筋
{
    [global::Snow.SnowAttribute(ControlName = "加腋板底钢筋计算", ImageName = "")]
    public class AxillaForm : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Option object shown in the property grid. Each public setter normalizes its value and
        /// writes it to ConfigKeeper at once, while SetConfigure reads all keys back into the
        /// fields without going through the setters. The field initializers are the defaults used
        /// until SetConfigure runs, and they match the defaults SetConfigure passes to GetValue.
        /// </summary>
        internal class AxillaOption
        {
            private string _Name = "B1+";            
            private JB_ZJ_JJ[] _JJ = new JB_ZJ_JJ[] { "C12@200" };
            private JB_ZJ_JJ? _JJ2 = null;
            private int _Thick = 300;
            private int _Height = 250;
            private string _Lae = "30d";
            private string _La = "30d";
            /// <summary>
            /// Margin used by every bar-count and bar-length formula in RECT and comSL. It is a
            /// field, not a property, so the property grid does not show it and it is never
            /// persisted.
            /// </summary>
            internal int QB = 50;

            [System.ComponentModel.DisplayName("编号")]
            [System.ComponentModel.Category("加腋板")]
            public string Name 
            {
                get { return _Name; }
                set 
                {
                    _Name = value.Trim(); 
                    ConfigKeeper.SetValue<string>("ZL/Axilla/编号", _Name);
                }
            }

            /// <summary>
            /// Hidden from the grid but still persisted. AxillaCompute uses it as the thickness
            /// only when no "H=" text is among the picked entities.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            [System.ComponentModel.Category("加腋板")]
            [System.ComponentModel.DisplayName("板厚")]
            public int Thick 
            {
                get { return _Thick; }
                set {
                    // Negative input is stored as its absolute value, so -300 becomes 300. The
                    // same applies to Height below.
                    _Thick = Math.Abs(value); 
                    ConfigKeeper.SetValue<int>("ZL/Axilla/板厚", _Thick);
                }
            }


            [System.ComponentModel.Category("加腋板")]
            [System.ComponentModel.DisplayName("腋高")]
            public int Height
            {
                get { return _Height; }
                set 
                {
                    _Height = Math.Abs(value); 
                    ConfigKeeper.SetValue<int>("ZL/Axilla/腋高", _Height);
                }
            }

            /// <summary>
            /// Parses up to two specs from value. value is passed by ref, so the second Extract
            /// sees whatever the first call leaves in it. With no first spec, _JJ becomes null.
            /// With no second spec, or one equal to the first, _JJ holds one entry. Otherwise it
            /// holds two, and the stored string joins them with one space, the same format the JJ
            /// getter returns. st is false when loading from config, so nothing is written back.
            /// </summary>
            private void SetJJ(string value,bool st)
            {
                JB_ZJ_JJ? js_x, js_y;
                js_x = JB_ZJ_JJ.Extract(ref value, true);
                if (js_x == null)
                {
                    _JJ = null;
                    if (st)
                    {
                        ConfigKeeper.SetValue<string>("ZL/Axilla/主筋", "");
                    }
                }
                else
                {
                    js_y = JB_ZJ_JJ.Extract(ref value, false);
                    if (js_y == null || js_x.Value == js_y.Value)
                    {
                        _JJ = new JB_ZJ_JJ[] { js_x.Value };
                        if (st)
                        {
                            ConfigKeeper.SetValue<string>("ZL/Axilla/主筋", js_x.Value.ToString());
                        }
                    }
                    else
                    {
                        _JJ = new JB_ZJ_JJ[] { js_x.Value, js_y.Value };
                        if (st)
                        {
                            ConfigKeeper.SetValue<string>("ZL/Axilla/主筋", js_x.Value.ToString() + " " + js_y.Value.ToString());
                        }
                    }
                }
            }

            [System.ComponentModel.DisplayName("主筋")]
            [System.ComponentModel.Category("加腋板")]
            public string JJ
            {
                // Produces the same space-joined text that SetJJ stores, and "" when no spec is
                // set.
                get
                {
                    if (_JJ != null && _JJ.Length > 0)
                    {
                        if (_JJ.Length == 2)
                        {
                            return _JJ[0].ToString() + " " + _JJ[1].ToString();
                        }
                        else
                        {
                            return _JJ[0].ToString();
                        }
                    }
                    return "";
                }
                set
                {
                    SetJJ(value, true);
                }
            }
            [System.ComponentModel.Category("加腋板")]
            [System.ComponentModel.DisplayName("加腋筋")]
            public string JJ2
            {
                get
                {
                    if (_JJ2 != null)
                    {
                        return _JJ2.Value.ToString();
                    }
                    return "";
                }
                set
                {
                    // Holds at most one spec, and "" is stored when none is found. RECT tests this
                    // getter against "" to decide whether texts found in the drawing replace the
                    // sloped bars' spec.
                    _JJ2 = JB_ZJ_JJ.Extract(ref value, false);
                    ConfigKeeper.SetValue<string>("ZL/Axilla/加腋筋", _JJ2 == null ? "" : _JJ2.Value.ToString());
                }
            }

            [System.ComponentModel.DisplayName("支座锚固")]
            [System.ComponentModel.Category("加腋板")]
            public string Lae 
            {
                get { return _Lae; }
                set
                {
                    _Lae = value.Trim();
                    ConfigKeeper.SetValue<string>("ZL/Axilla/Lae", _Lae);
                }
            }
            [System.ComponentModel.Category("加腋板")]
            [System.ComponentModel.DisplayName("板中锚固")]
            public string La 
            {
                get { return _La; }
                set
                {
                    _La = value.Trim();
                    ConfigKeeper.SetValue<string>("ZL/Axilla/La", _La);
                }
            }

            /// <summary>
            /// Loads every option straight into the fields, so no setter runs and ConfigKeeper is
            /// not written during loading. 主筋 is parsed through SetJJ with st false, so a stored
            /// two-spec string yields a two-entry _JJ again.
            /// </summary>
            internal void SetConfigure()
            {
                _Name = ConfigKeeper.GetValue<string>("ZL/Axilla/编号", "B1+");
                _Thick = ConfigKeeper.GetValue<int>("ZL/Axilla/板厚", 300);
                _Height = ConfigKeeper.GetValue<int>("ZL/Axilla/腋高", 250);
                SetJJ(ConfigKeeper.GetValue<string>("ZL/Axilla/主筋", "C12@200"), false);
                string js = ConfigKeeper.GetValue<string>("ZL/Axilla/加腋筋","");
                _JJ2 = JB_ZJ_JJ.Extract(ref js, false);
                _Lae = ConfigKeeper.GetValue<string>("ZL/Axilla/Lae", "30d");
                _La = ConfigKeeper.GetValue<string>("ZL/Axilla/La", "30d");
            }


            /// <summary>
            /// Returns the first failing check's message, or "" when all pass. The spec check fails
            /// only when both JJ and JJ2 are empty, so either one alone is enough. Both anchorage
            /// expressions are evaluated with sample bindings (w = 300 and d = 10 for Lae, d = 10
            /// for La), and each result must be at least 10. button2_Click runs this check before
            /// Draw starts.
            /// </summary>
            internal string GetErr()
            {
                if (_JJ == null || _JJ.Length == 0)
                {
                    if (_JJ2 == null)
                    {
                        return "钢筋规格没有设置!";
                    }
                }
                if (_Thick < 50)
                {
                    return "板厚度太小!";
                }
                if (_Height < 50)
                {
                    return "腋高度太小!";
                }
                double len = Exp.Eval(_Lae, false, "w", 300, "d", 10);
                if (len < 10)
                {
                    return "支座锚固太小!";
                }
                len = Exp.Eval(_La, false, "d", 10);
                if (len < 10)
                {
                    return "板中锚固太小!";
                }
                return "";
            }

            /// <summary>
            /// True when JJ holds at least one spec. RECT uses it to choose the middle-panel specs,
            /// and Compute_BB draws nothing when it is false.
            /// </summary>
            internal bool IsBan()
            {
                return _JJ != null && _JJ.Length > 0;
            }

            /// <summary>
            /// Reads _JJ without a null check, so callers test IsBan first or rely on GetErr having
            /// found a spec.
            /// </summary>
            internal JB_ZJ_JJ JJx()
            {
                return _JJ[0];
            }

            /// <summary>
            /// Falls back to the first spec when only one was given, so a single spec serves both
            /// directions.
            /// </summary>
            internal JB_ZJ_JJ JJy()
            {
                if (_JJ.Length > 1)
                {
                    return _JJ[1];
                }
                return _JJ[0];
            }
            /// <summary>
            /// JJ2, when set, is used for the sloped bars in both directions. Otherwise the JJ
            /// specs for x and y are used.
            /// </summary>
            internal JB_ZJ_JJ JJYx()
            {
                if (_JJ2 != null)
                {
                    return _JJ2.Value;
                }
                return JJx();
            }

            internal JB_ZJ_JJ JJYy()
            {
                if (_JJ2 != null)
                {
                    return _JJ2.Value;
                }
                return JJy();
            }
        }


        #region 内部类
        /// <summary>
        /// Classifies one picked text. Type -1 carries an int thickness parsed from "H=" followed
        /// by two or three digits, so "H=120" gives 120. Type 1 carries one spec and a direction N
        /// taken from the text angle. Type 2 carries two specs. Any other text keeps Type 0, and
        /// AxillaCompute ignores it.
        /// </summary>
        class TEXT
        {
            public object Text;                //可能是纵筋 箍筋(JB_ZJ_JJ[])，板厚度 腋高
            public Vector2d N;
            public int Type;                 //-1:板厚度，1:纵筋，   2:箍筋
            public TEXT(IText lx)
            {
                string txt = JB.Replace(lx.Text, true);
                System.Text.RegularExpressions.Regex re;
                System.Text.RegularExpressions.Match first;

                // The thickness pattern is tested first, so a text that matches it is never parsed
                // as a spec.
                re = new System.Text.RegularExpressions.Regex(@"[Hh]\s*[=](?<A>\d{2,3})");
                if (re.IsMatch(txt))
                {
                    first = re.Match(txt);
                    Text = int.Parse(first.Groups["A"].Value);
                    Type = -1;
                    return;
                }

                // txt is passed by ref, so the second Extract below works on whatever this call
                // leaves in it.
                JB_ZJ_JJ? js = JB_ZJ_JJ.Extract(ref txt, true);
                if (js != null)
                {
                    JB_ZJ_JJ? js2 = JB_ZJ_JJ.Extract(ref txt, false);
                    if (js2 == null)
                    {
                        Type = 1;
                        Text = js.Value;
                        // N is set only for Type 1. AxillaCompute compares it with each line
                        // group's direction to decide whether the spec belongs to the x or the y
                        // bars.
                        N = new Vector2d(Math.Cos(lx.Angle), Math.Sin(lx.Angle));
                    }
                    else
                    {
                        Type = 2;
                        Text = new JB_ZJ_JJ[] { js.Value, js2.Value };
                    }
                }
            }
        }

        /// <summary>
        /// Collects segments parallel to the first segment's direction N and keeps one point per
        /// distinct line. The first point is the first segment's start. AxillaCompute keeps only
        /// groups that end with exactly six points, which gives the five spacings that Width reads.
        /// </summary>
        class LINES : List<Point2d>
        {
            public Vector2d N;
            public LINES(ISegment2D lx)
            {
                N = (lx.End - lx.Start).Normal();
                base.Add(lx.Start);
            }

            /// <summary>
            /// no is perpendicular to N, and a and b are the cross offsets of the candidate's two
            /// ends from this[0]. If the offsets differ by less than 2, the segment counts as
            /// parallel and true is returned. A point is added only when the offset is at least 50.
            /// A collinear or near segment, for example at offset 20, is therefore absorbed without
            /// adding a point. Only this[0] is compared, not the points added later.
            /// </summary>
            public bool Push(ISegment2D lx)
            {
                Vector2d no = N.Rotate90();
                double a = no * (lx.Start - this[0]);
                double b = no * (lx.End - this[0]);
                if (Math.Abs(a - b) < 2)
                {
                    if (Math.Abs(a) >= 50)
                    {
                        this.Add(lx.Start);
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Orders the points by their projection on n, measured from the point that was first
            /// before sorting. AxillaCompute passes the other group's direction, so the points run
            /// across the lines in order.
            /// </summary>
            public void Sort(Vector2d n)
            {
                if (Count == 0) { return; }
                Point2d pt = this[0];
                base.Sort((a, b) =>
                {
                    return (n * (a - pt)).CompareTo(n * (b - pt));
                });
            }

            /// <summary>
            /// Distance along n between sorted points i and i+1, so i may range from 0 to Count-2.
            /// Adding 0.1 before truncating keeps a positive spacing such as 299.95 at 300.
            /// </summary>
            public int Width(Vector2d n, int i)
            {
                return (int)Math.Abs(n * (this[i + 1] - this[i]) + 0.1);
            }
        }

        /// <summary>
        /// Builds all bars for one panel from the two sorted groups. Xds holds the five spacings
        /// along xV between the lines of the y group, and Yds holds the spacings along yV between
        /// the lines of the x group. Indices 0 and 4 are the outer bands, passed as w to Lae.
        /// Indices 1 and 3 are the sloped bands, whose slope length is the hypotenuse with Height.
        /// Index 2 is the middle band. The *YJ fields are the specs for the sloped bars and the *BJ
        /// fields are the specs for the middle-panel bars.
        /// </summary>
        class RECT
        {
            JB_ZJ_JJ xYJ;
            JB_ZJ_JJ xBJ;
            JB_ZJ_JJ yYJ;
            JB_ZJ_JJ yBJ;
            Point2d Pt;
            Vector2d xV;
            Vector2d yV;
            int[] Xds = new int[5];
            int[] Yds = new int[5];
            int[] Xsl = new int[3];
            int[] Ysl = new int[3];
            int Thick;
            int Height;
            string Name;

            /// <summary>
            /// Spec choice, traced case by case. Both spec kinds start as JJYx/JJYy. With no texts
            /// (js null) and JJ set, the middle-panel specs switch to JJ. With texts and JJ2 empty,
            /// js replaces both kinds. With texts and JJ2 set, JJ2 stays on the sloped bars and js
            /// applies only to the middle panel. js is always a two-entry array here, because
            /// AxillaCompute builds it that way.
            /// </summary>
            public RECT(LINES xls, LINES yls, int thick, int height, string name, JB_ZJ_JJ[] js)
            {
                Thick = thick; Height = height;
                Name = name;
                xYJ = xBJ = _Option.JJYx();
                yYJ = yBJ = _Option.JJYy();
                if (js == null)
                {
                    if (_Option.IsBan())
                    {
                        xBJ = _Option.JJx();
                        yBJ = _Option.JJy();
                    }
                }
                else
                {
                    if (_Option.JJ2 == "")
                    {
                        xYJ = xBJ = js[0];
                        yYJ = yBJ = js[1];
                    }
                    else
                    {
                        xBJ = js[0];
                        yBJ = js[1];
                    }

                }

                xV = xls.N;
                yV = yls.N;
                for (int i = 0; i < 5; i++)
                {
                    Xds[i] = yls.Width(xls.N, i);
                    Yds[i] = xls.Width(yls.N, i);
                }
                // Counts for the x bars, which are spaced along yV in bands 1, 2 and 3. comSL
                // counts the whole span, the side bands are counted directly, and the middle band
                // gets the remainder. Example: Yds = 600, 3000, 600 with JJ 200 and QB 50. The
                // total span 4200 gives comSL 22, each side gives (int)(550/200)+1 = 3, and Xsl[1]
                // becomes 22 - 6 = 16.
                Xsl[1] = comSL(Yds[1] + Yds[2] + Yds[3], xYJ.JJ, _Option.QB);
                Xsl[0] = (int)((Yds[1] - _Option.QB) / (double)(xYJ.JJ)) + 1;
                Xsl[2] = (int)((Yds[3] - _Option.QB) / (double)(xYJ.JJ)) + 1;
                Ysl[1] = comSL(Xds[1] + Xds[2] + Xds[3], yYJ.JJ, _Option.QB);
                Ysl[0] = (int)((Xds[1] - _Option.QB) / (double)(yYJ.JJ)) + 1;
                Ysl[2] = (int)((Xds[3] - _Option.QB) / (double)(yYJ.JJ)) + 1;
                Xsl[1] -= (Xsl[0] + Xsl[2]);
                Ysl[1] -= (Ysl[0] + Ysl[2]);
                // Projects yls[1] onto the line through xls[1] along xls.N. The result is the
                // corner where the second line of each group meet, and every Compute_* method
                // places its bars relative to this corner.
                Pt = xls[1] + xls.N * (xls.N * (yls[1] - xls[1]));
            }

            /// <summary>
            /// Each method appends to es, and the four sides each add four lines. Compute_BB adds
            /// two more only when IsBan is true.
            /// </summary>
            public void Compute(List<Entity> es)
            {
                Compute_L(es);
                Compute_R(es);
                Compute_B(es);
                Compute_T(es);
                Compute_BB(es);
            }

            /// <summary>
            /// Left side. The first bar runs along xV at the middle of band 2 and carries count
            /// Xsl[1]. The next two bars sit in bands 1 and 3 and have varying lengths. The last
            /// bar runs along yV near the sloped band and carries count Ysl[0].
            /// </summary>
            void Compute_L(List<Entity> es)
            {
                Point2d pt;
                pt = Pt + yV * (Yds[1] + Yds[2] / 2);

                Vector2d? n = null;
                // ang is the slope length across band 1. With Xds[1] 600 and Height 250 it is 650.
                double ang = Math.Sqrt(Xds[1] * Xds[1] + _Option.Height * _Option.Height);
                // dis scales the outer band by the slope ratio. With Xds[0] 300 it is 300/600*650
                // = 325. If Lae gives a smaller len, dis is cut to len. If len is larger, dis is
                // recomputed with 30 taken off the band, so (270)/600*650 = 292.5. Any remainder
                // above 40, for example 360 - 292.5 = 67.5, becomes the hook vector n. n is
                // (Height, Xds[1]) scaled by remainder/ang, so its length equals the remainder.
                // When dis equals len exactly, neither branch runs and no hook is made.
                double dis = Xds[0] / (double)Xds[1] * ang;
                double len = Exp.Eval(_Option.Lae, false, "w", Xds[0], "d", xYJ.ZJ);
                if (dis > len)
                {
                    dis = len;
                }
                else if (dis < len)
                {
                    dis = (Xds[0] - 30) / (double)Xds[1] * ang;
                    len -= dis;
                    if (len > 40)
                    {
                        double p = len / ang;
                        n = new Vector2d(p * _Option.Height, p * Xds[1]);
                    }
                }
                double yangs = Exp.Eval(_Option.La, false, "d", xYJ.ZJ);
                Point2d sp = pt - xV * (dis);
                Point2d ep = pt + xV * (ang + yangs);
                SteelMLine ml = null;
                if (n == null)
                {
                    ml = new SteelMLine(Xsl[1] + xYJ.ToString(), sp, ep);
                }
                else
                {
                    // The hook point is stepped back from sp along xV and across it by n's two
                    // components, which makes a three-point line. TextPot is then set to 1.
                    Point2d p = sp;
                    p -= xV * n.Value.X;
                    p -= xV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Xsl[1] + xYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                }
                ml.BZstring = "@" + xYJ.JJ;
                // The "Axia:" record holds the outer band, the sloped band, Height and one fixed
                // length. MLINE parses it, and the character 'a' at index 3 marks a single length.
                ml.SetExpString(0, "Axia:" + Xds[0] + "," + Xds[1] + "," + _Option.Height + "," + (int)(ang + yangs));
                es.Add(ml);

                // In the edge bands the sloped length changes linearly across the band at rate k =
                // ang/Yds[1]. l and m are the values for the first bar, at QB, and for the last
                // bar, at QB plus (Xsl[0]-1) spacings. With ang 650, Yds[1] 600, Xsl[0] 3 and JJ
                // 200, l is about 54 and m is about 488.
                double k = (ang / Yds[1]);
                double l = k * _Option.QB;
                double m = k * (_Option.QB + (Xsl[0] - 1) * xYJ.JJ);
                pt = Pt + yV * (Yds[1] / 2);
                sp = pt - xV * dis;
                ep = pt + xV * (k * (Yds[1] / 2) + yangs);
                // The fixed-length range is set on segment 0 of a two-point line, or on segment 1
                // (after the hook) of a three-point line.
                if (n == null)
                {
                    ml = new SteelMLine(Xsl[0] + xYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p -= xV * n.Value.X;
                    p -= xV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Xsl[0] + xYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + xYJ.JJ;
                // The "Axib:" record stores the range as "l~m", which MLINE splits on '~' into two
                // lengths.
                ml.SetExpString(0, "Axib:" + Xds[0] + "," + Xds[1] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                k = (ang / Yds[3]);
                l = k * _Option.QB;
                m = k * (_Option.QB + (Xsl[2] - 1) * xYJ.JJ);
                pt = Pt + yV * (Yds[1] + Yds[2] + Yds[3] / 2);
                sp = pt - xV * dis;
                ep = pt + xV * (k * (Yds[3] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Xsl[2] + xYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p -= xV * n.Value.X;
                    p -= xV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Xsl[2] + xYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + xYJ.JJ;
                ml.SetExpString(0, "Axib:" + Xds[0] + "," + Xds[1] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                // This perpendicular bar uses the y spec, and the La extension is doubled, one for
                // each end. jiao1 and jiao2 are the ratios of the side bands to the sloped band. u
                // and w are the lengths at the outer and inner ends of the count Ysl[0], and the
                // line is drawn at 0.8 of band 1.
                yangs = Exp.Eval(_Option.La, false, "d", yYJ.ZJ) * 2;
                double jiao1 = Yds[1] / (double)Xds[1];
                double jiao2 = Yds[3] / (double)Xds[1];
                int u = Yds[2] + (int)((jiao1 + jiao2) * (Xds[1] - _Option.QB) + yangs);
                int w = Yds[2] + (int)((jiao1 + jiao2) * (Xds[1] - (_Option.QB + (Ysl[0] - 1) * yYJ.JJ)) + yangs);
                pt = Pt + xV * (0.8 * Xds[1]);
                pt += yV * Yds[1];
                sp = pt - yV * (jiao1 * (0.2 * Xds[1]) - 50);
                ep = pt + yV * (Yds[2] + jiao2 * (0.2 * Xds[1]) - 50);
                SteelMLine ml2 = new SteelMLine(Ysl[0] + yYJ.ToString(), sp, ep);
                ml2.SetFixedLength(0, u, w);
                ml2.SetTextPot(0, 0.5);
                ml2.BZstring = "@" + yYJ.JJ;
                es.Add(ml2);
            }
            /// <summary>
            /// Mirror of Compute_L for the right side. The origin is shifted across bands 1 to 3,
            /// bands 3 and 4 replace 1 and 0, and every step along xV has the opposite sign,
            /// including the hook offset.
            /// </summary>
            void Compute_R(List<Entity> es)
            {
                Point2d pt;
                pt = Pt + yV * (Yds[1] + Yds[2] / 2);
                pt += xV * (Xds[1] + Xds[2] + Xds[3]);

                Vector2d? n = null;
                double ang = Math.Sqrt(Xds[3] * Xds[3] + _Option.Height * _Option.Height);
                double dis = Xds[4] / (double)Xds[3] * ang;
                double len = Exp.Eval(_Option.Lae, false, "w", Xds[4], "d", xYJ.ZJ);
                if (dis > len)
                {
                    dis = len;
                }
                else if (dis < len)
                {
                    dis = (Xds[4] - 30) / (double)Xds[3] * ang;
                    len -= dis;
                    if (len > 40)
                    {
                        double p = len / ang;
                        n = new Vector2d(p * _Option.Height, p * Xds[3]);
                    }
                }
                double yangs = Exp.Eval(_Option.La, false, "d", xYJ.ZJ);
                Point2d sp = pt + xV * (dis);
                Point2d ep = pt - xV * (ang + yangs);
                SteelMLine ml = null;
                if (n == null)
                {
                    ml = new SteelMLine(Xsl[1] + xYJ.ToString(), sp, ep);
                }
                else
                {
                    Point2d p = sp;
                    p += xV * n.Value.X;
                    p -= xV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Xsl[1] + xYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                }
                ml.BZstring = "@" + xYJ.JJ;
                ml.SetExpString(0, "Axia:" + Xds[4] + "," + Xds[3] + "," + _Option.Height + "," + (int)(ang + yangs));
                es.Add(ml);

                double k = (ang / Yds[1]);
                double l = k * _Option.QB;
                double m = k * (_Option.QB + (Xsl[0] - 1) * xYJ.JJ);
                pt = Pt + yV * (Yds[1] / 2) + xV * (Xds[1] + Xds[2] + Xds[3]);
                sp = pt + xV * dis;
                ep = pt - xV * (k * (Yds[1] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Xsl[0] + xYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p += xV * n.Value.X;
                    p -= xV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Xsl[0] + xYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + xYJ.JJ;
                ml.SetExpString(0, "Axib:" + Xds[4] + "," + Xds[3] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                k = (ang / Yds[3]);
                l = k * _Option.QB;
                m = k * (_Option.QB + (Xsl[2] - 1) * xYJ.JJ);
                pt = Pt + yV * (Yds[1] + Yds[2] + Yds[3] / 2) + xV * (Xds[1] + Xds[2] + Xds[3]);
                sp = pt + xV * dis;
                ep = pt - xV * (k * (Yds[3] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Xsl[2] + xYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p += xV * n.Value.X;
                    p -= xV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Xsl[2] + xYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + xYJ.JJ;
                ml.SetExpString(0, "Axib:" + Xds[4] + "," + Xds[3] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                yangs = Exp.Eval(_Option.La, false, "d", yYJ.ZJ) * 2;
                double jiao1 = Yds[1] / (double)Xds[3];
                double jiao2 = Yds[3] / (double)Xds[3];
                int u = Yds[2] + (int)((jiao1 + jiao2) * (Xds[3] - _Option.QB) + yangs);
                int w = Yds[2] + (int)((jiao1 + jiao2) * (Xds[3] - (_Option.QB + (Ysl[2] - 1) * yYJ.JJ)) + yangs);
                // The perpendicular bar sits at 0.2 of band 3 measured from the middle band, with
                // its length range built from Ysl[2]. The extension terms still use Xds[1].
                pt = Pt + xV * (Xds[1] + Xds[2] + 0.2 * Xds[3]);
                pt += yV * Yds[1];
                sp = pt - yV * (jiao1 * (0.2 * Xds[1]) - 50);
                ep = pt + yV * (Yds[2] + jiao2 * (0.2 * Xds[1]) - 50);
                SteelMLine ml2 = new SteelMLine(Ysl[2] + yYJ.ToString(), sp, ep);
                ml2.SetFixedLength(0, u, w);
                ml2.SetTextPot(0, 0.5);
                ml2.BZstring = "@" + yYJ.JJ;
                es.Add(ml2);
            }
            /// <summary>
            /// Mirror of Compute_L with the axes swapped. The bars run along yV and use Yds[0] and
            /// Yds[1], the y spec and the Ysl counts, and the perpendicular bar at the end runs
            /// along xV.
            /// </summary>
            void Compute_B(List<Entity> es)
            {   
                Point2d pt;
                pt = Pt + xV * (Xds[1] + Xds[2] / 2);

                Vector2d? n = null;
                double ang = Math.Sqrt(Yds[1] * Yds[1] + _Option.Height * _Option.Height);
                double dis = Yds[0] / (double)Yds[1] * ang;
                double len = Exp.Eval(_Option.Lae, false, "w", Yds[0], "d", yYJ.ZJ);
                if (dis > len)
                {
                    dis = len;
                }
                else if (dis < len)
                {
                    dis = (Yds[0] - 30) / (double)Yds[1] * ang;
                    len -= dis;
                    if (len > 40)
                    {
                        double p = len / ang;
                        n = new Vector2d(p * _Option.Height, p * Yds[1]);
                    }
                }
                double yangs = Exp.Eval(_Option.La, false, "d", yYJ.ZJ);
                Point2d sp = pt - yV * (dis);
                Point2d ep = pt + yV * (ang + yangs);
                SteelMLine ml = null;
                if (n == null)
                {
                    ml = new SteelMLine(Ysl[1] + yYJ.ToString(), sp, ep);
                }
                else
                {
                    Point2d p = sp;
                    p -= yV * n.Value.X;
                    p -= yV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Ysl[1] + yYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                }
                ml.BZstring = "@" + yYJ.JJ;
                ml.SetExpString(0, "Axia:" + Yds[0] + "," + Yds[1] + "," + _Option.Height + "," + (int)(ang + yangs));
                es.Add(ml);

                double k = (ang / Xds[1]);
                double l = k * _Option.QB;
                double m = k * (_Option.QB + (Ysl[0] - 1) * yYJ.JJ);
                pt = Pt + xV * (Xds[1] / 2);
                sp = pt - yV * dis;
                ep = pt + yV * (k * (Xds[1] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Ysl[0] + yYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p -= yV * n.Value.X;
                    p -= yV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Ysl[0] + yYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + yYJ.JJ;
                ml.SetExpString(0, "Axib:" + Yds[0] + "," + Yds[1] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                k = (ang / Xds[3]);
                l = k * _Option.QB;
                m = k * (_Option.QB + (Ysl[2] - 1) * yYJ.JJ);
                pt = Pt + xV * (Xds[1] + Xds[2] + Xds[3] / 2);
                sp = pt - yV * dis;
                ep = pt + yV * (k * (Xds[3] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Ysl[2] + yYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p -= yV * n.Value.X;
                    p -= yV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Ysl[2] + yYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + yYJ.JJ;
                ml.SetExpString(0, "Axib:" + Yds[0] + "," + Yds[1] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                // This perpendicular bar uses the x spec and the count Xsl[0], and SetTextPot
                // places its text on the -0.5 side.
                yangs = Exp.Eval(_Option.La, false, "d", xYJ.ZJ) * 2;
                double jiao1 = Xds[1] / (double)Yds[1];
                double jiao2 = Xds[3] / (double)Yds[1];
                int u = Xds[2] + (int)((jiao1 + jiao2) * (Yds[1] - _Option.QB) + yangs);
                int w = Xds[2] + (int)((jiao1 + jiao2) * (Yds[1] - (_Option.QB + (Xsl[0] - 1) * xYJ.JJ)) + yangs);
                pt = Pt + yV * (0.8 * Yds[1]);
                pt += xV * Xds[1];
                sp = pt - xV * (jiao1 * (0.2 * Yds[1]) - 50);
                ep = pt + xV * (Xds[2] + jiao2 * (0.2 * Yds[1]) - 50);
                SteelMLine ml2 = new SteelMLine(Xsl[0] + xYJ.ToString(), sp, ep);
                ml2.SetFixedLength(0, u, w);
                ml2.SetTextPot(0, -0.5);
                ml2.BZstring = "@" + xYJ.JJ;
                es.Add(ml2);
            }
            /// <summary>
            /// Mirror of Compute_B for the top side. The origin is shifted up across bands 1 to 3,
            /// bands 3 and 4 replace 1 and 0, and the signs along yV are reversed.
            /// </summary>
            void Compute_T(List<Entity> es)
            {
                Point2d pt;
                pt = Pt + xV * (Xds[1] + Xds[2] / 2) + yV * (Yds[1] + Yds[2] + Yds[3]);

                Vector2d? n = null;
                double ang = Math.Sqrt(Yds[3] * Yds[3] + _Option.Height * _Option.Height);
                double dis = Yds[4] / (double)Yds[3] * ang;
                double len = Exp.Eval(_Option.Lae, false, "w", Yds[4], "d", yYJ.ZJ);
                if (dis > len)
                {
                    dis = len;
                }
                else if (dis < len)
                {
                    dis = (Yds[4] - 30) / (double)Yds[3] * ang;
                    len -= dis;
                    if (len > 40)
                    {
                        double p = len / ang;
                        n = new Vector2d(p * _Option.Height, p * Yds[3]);
                    }
                }
                double yangs = Exp.Eval(_Option.La, false, "d", yYJ.ZJ);
                Point2d sp = pt + yV * (dis);
                Point2d ep = pt - yV * (ang + yangs);
                SteelMLine ml = null;
                if (n == null)
                {
                    ml = new SteelMLine(Ysl[1] + yYJ.ToString(), sp, ep);
                }
                else
                {
                    Point2d p = sp;
                    p += yV * n.Value.X;
                    p -= yV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Ysl[1] + yYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                }
                ml.BZstring = "@" + yYJ.JJ;
                ml.SetExpString(0, "Axia:" + Yds[4] + "," + Yds[3] + "," + _Option.Height + "," + (int)(ang + yangs));
                es.Add(ml);

                double k = (ang / Xds[1]);
                double l = k * _Option.QB;
                double m = k * (_Option.QB + (Ysl[0] - 1) * yYJ.JJ);
                pt = Pt + xV * (Xds[1] / 2) + yV * (Yds[1] + Yds[2] + Yds[3]);
                sp = pt + yV * dis;
                ep = pt - yV * (k * (Xds[1] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Ysl[0] + yYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p += yV * n.Value.X;
                    p -= yV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Ysl[0] + yYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + yYJ.JJ;
                ml.SetExpString(0, "Axib:" + Yds[4] + "," + Yds[3] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                k = (ang / Xds[3]);
                l = k * _Option.QB;
                m = k * (_Option.QB + (Ysl[2] - 1) * yYJ.JJ);
                pt = Pt + xV * (Xds[1] + Xds[2] + Xds[3] / 2) + yV * (Yds[1] + Yds[2] + Yds[3]);
                sp = pt + yV * dis;
                ep = pt - yV * (k * (Xds[3] / 2) + yangs);
                if (n == null)
                {
                    ml = new SteelMLine(Ysl[2] + yYJ.ToString(), sp, ep);
                    ml.SetFixedLength(0, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                else
                {
                    Point2d p = sp;
                    p += yV * n.Value.X;
                    p -= yV.Rotate90() * n.Value.Y;
                    ml = new SteelMLine(Ysl[2] + yYJ.ToString(), p, sp, ep);
                    ml.TextPot = 1;
                    ml.SetFixedLength(1, (int)(l + dis + yangs), (int)(m + dis + yangs));
                }
                ml.BZstring = "@" + yYJ.JJ;
                ml.SetExpString(0, "Axib:" + Yds[4] + "," + Yds[3] + "," + _Option.Height + "," + (int)(l + yangs) + "~" + (int)(m + yangs));
                es.Add(ml);

                yangs = Exp.Eval(_Option.La, false, "d", xYJ.ZJ) * 2;
                double jiao1 = Xds[1] / (double)Yds[3];
                double jiao2 = Xds[3] / (double)Yds[3];
                int u = Xds[2] + (int)((jiao1 + jiao2) * (Yds[3] - _Option.QB) + yangs);
                int w = Xds[2] + (int)((jiao1 + jiao2) * (Yds[3] - (_Option.QB + (Xsl[2] - 1) * xYJ.JJ)) + yangs);
                pt = Pt + yV * (Yds[1] + Yds[2] + 0.2 * Yds[3]);
                pt += xV * Xds[1];
                sp = pt - xV * (jiao1 * (0.2 * Yds[1]) - 50);
                ep = pt + xV * (Xds[2] + jiao2 * (0.2 * Yds[1]) - 50);
                SteelMLine ml2 = new SteelMLine(Xsl[2] + xYJ.ToString(), sp, ep);
                ml2.SetFixedLength(0, u, w);
                ml2.SetTextPot(0, -0.5);
                ml2.BZstring = "@" + xYJ.JJ;
                es.Add(ml2);
            }
            /// <summary>
            /// Two straight middle-panel bars with the *BJ specs. The x bar lies at a quarter of
            /// band 2 and the y bar at three quarters of band 2, and each is extended by its own La
            /// at both ends. No expression string is set on them.
            /// </summary>
            void Compute_BB(List<Entity> es)
            {
                if (!_Option.IsBan())
                {
                    return;
                }
                double yangs = Exp.Eval(_Option.La, false, "d", xBJ.ZJ);
                double yangs2 = Exp.Eval(_Option.La, false, "d", yBJ.ZJ);
                Point2d pt = Pt + xV * Xds[1] + yV * (Yds[1] + Yds[2] * 0.25);
                Point2d sp = pt - xV * (yangs);
                Point2d ep = pt + xV * (Xds[2] + yangs);
                SteelMLine ml = new SteelMLine(Xsl[1] + xBJ.ToString(), sp, ep);
                ml.BZstring = "@" + xBJ.JJ;
                ml.SetTextPot(0, -0.5);
                es.Add(ml);

                pt = Pt + yV * Yds[1] + xV * (Xds[1] + Xds[2] * 0.75);
                sp = pt - yV * (yangs2);
                ep = pt + yV * (Yds[2] + yangs2);
                ml = new SteelMLine(Ysl[1] + yBJ.ToString(), sp, ep);
                ml.BZstring = "@" + yBJ.JJ;
                ml.SetTextPot(0, 0.5);
                es.Add(ml);
            }
        }

        /// <summary>
        /// Wraps one SteelMLine for merging. ML stays null unless the line carries a parsable "Axi"
        /// record, so IsRelation then always returns false. W1 is the outer band, W2 the sloped
        /// band, H the height, and Len holds one or two lengths. nML and Relation are set only when
        /// a pair is found.
        /// </summary>
        class MLINE
        {
            BaseLib.SteelMLine ML;
            BaseLib.SteelMLine nML;
            Point2d Sp;
            Point2d Ep;
            Vector2d N;
            MLINE Relation;
            int W1, W2, H;
            int[] Len;

            public MLINE(BaseLib.SteelMLine m)
            {
                int k = 0;
                // For a three-point line the first point is the hook, so Sp and Ep are taken from
                // the straight run at points 1 and 2.
                if (m.Count == 3)
                {
                    k = 1;
                }
                this.Sp = m.GetPoint(k);
                this.Ep = m.GetPoint(k + 1);
                N = (Ep - Sp).Normal();
                try
                {
                    string str = m.GetExpString(0);
                    if (!str.StartsWith("Axi"))
                    {
                        return;
                    }
                    // Substring(5) skips the five characters "Axia:" or "Axib:". Any parse failure
                    // falls into the empty catch and leaves ML null.
                    bool fix = str[3] == 'a';
                    str = str.Substring(5);
                    string[] ls = str.Split(',');
                    this.W1 = (int)Grand.Text.Val(ls[0]);
                    this.W2 = (int)Grand.Text.Val(ls[1]);
                    this.H = (int)Grand.Text.Val(ls[2]);
                    if (fix)
                    {
                        Len = new int[] { (int)Grand.Text.Val(ls[3]) };
                    }
                    else
                    {
                        string[] t = ls[3].Split('~');
                        Len = new int[] { (int)Grand.Text.Val(t[0]), (int)Grand.Text.Val(t[1]) };
                    }

                    ML = m;
                }
                catch
                {
                }
            }

            /// <summary>
            /// Adds output only for a merged pair: the new line goes to ns, and both source lines
            /// go to ds for removal.
            /// </summary>
            public void GetData(List<Entity> ds, List<Entity> ns)
            {
                if (nML != null)
                {
                    ns.Add(nML);
                    ds.Add(ML);
                    ds.Add(Relation.ML);
                }
            }

            /// <summary>
            /// Pairs this line with m only when this one is still unpaired. Both must have the same
            /// GetJB value, equal W1, H and Len count, and opposite directions (dot at most
            /// -0.999). They must also lie within 1 of the same line, with m.Sp ahead of this.Sp
            /// along N and m.Ep behind it.
            /// </summary>
            public bool IsRelation(MLINE m)
            {
                if (this.ML != null && m.ML != null && this.Relation == null)
                {
                    if (this.ML.GetJB() != m.ML.GetJB())
                    {
                        return false;
                    }
                    if (this.W1 != m.W1 || this.H != m.H || this.Len.Length != m.Len.Length)
                    {
                        return false;
                    }
                    if (this.N * m.N > -0.999)
                    {
                        return false;
                    }
                    if (Math.Abs(N.Rotate90() * (m.Sp - this.Sp)) > 1)
                    {
                        return false;
                    }
                    double d1 = N * (m.Sp - this.Sp);
                    double d2 = N * (m.Ep - this.Sp);
                    if (d1 > 0 && d2 < 0)
                    {
                        // pm is midway between the two start points, and p1 and p2 bound a W1-wide
                        // flat centred on it. p3 and p4 are stepped out along the sloped bands and
                        // across by each line's H, using a side sign from Vector2d.Reading.
                        double d = d1 / 2;
                        Point2d pm = this.Sp + N * d;
                        Point2d p1 = pm - N * (W1 / 2);
                        Point2d p2 = p1 + N * W1;
                        int o = Vector2d.Reading(N);
                        Point2d p3 = p1 - N * m.W2;
                        p3 += N.Rotate90() * m.H * o;
                        Point2d p4 = p2 + N * W2;
                        p4 += N.Rotate90() * H * o;


                        // With fixed lengths, each leg is rescaled to its line's stored length.
                        // With IsV set, p1 is replaced by the intersection of the two legs, which
                        // gives a three-point V. Otherwise a four-point U with the flat p1-p2 is
                        // made.
                        if (Len.Length == 1)
                        {
                            Vector2d n = p3 - p1;
                            Vector2d m1 = n.Normal() * m.Len[0];
                            n = p4 - p2;
                            Vector2d m2 = n.Normal() * Len[0];
                            p3 = p1 + m1;
                            p4 = p2 + m2;

                            if (IsV)
                            {
                                p1 = new Line2d(p1, p3).IntersectPoint(new Line2d(p2, p4));
                                nML = new SteelMLine(ML.GetJB(), p3, p1, p4);
                            }
                            else
                            {
                                nML = new SteelMLine(ML.GetJB(), p3, p1, p2, p4);
                            }
                            nML.NumString = ML.NumString;
                            nML.BZstring = ML.BZstring;
                            nML.TextPot = 1;
                        }
                        else
                        {
                            // With length ranges, each leg is cut where the other line's end
                            // projects onto it. For the V shape, the dropped flat length ex is
                            // added to both ends of each range.
                            Vector2d v = p3 - p1;
                            Vector2d n1 = v.Normal();
                            v = p4 - p2;
                            Vector2d n2 = v.Normal();
                            n1 *= n1 * (m.Ep - p1);
                            n2 *= n2 * (this.Ep - p2);
                            p3 = p1 + n1;
                            p4 = p2 + n2;
                            if (IsV)
                            {
                                p1 = new Line2d(p1, p3).IntersectPoint(new Line2d(p2, p4));
                                nML = new SteelMLine(ML.GetJB(), p3, p1, p4);
                                int ex = (int)(p1 - p2).Length();
                                nML.SetFixedLength(0, m.Len[0] + ex, m.Len[1] + ex);
                                nML.SetFixedLength(1, Len[0] + ex, Len[1] + ex);
                            }
                            else
                            {
                                nML = new SteelMLine(ML.GetJB(), p3, p1, p2, p4);
                                nML.SetFixedLength(0, m.Len[0], m.Len[1]);
                                nML.SetFixedLength(2, Len[0], Len[1]);
                            }
                            nML.NumString = ML.NumString;
                            nML.BZstring = ML.BZstring;
                            nML.TextPot = 1;
                        }
                        // Only this entry records the pair. m itself was never added to the list,
                        // because the MergeA lambda returns as soon as a pair is found.
                        Relation = m;
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// The last constructed form, used by GetName to reach the UI. The static _Option below is
        /// shared by every instance.
        /// </summary>
        private static AxillaForm axillaForm;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        internal System.Windows.Forms.Button button2;
        internal System.Windows.Forms.Button button1;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        internal System.Windows.Forms.Button button3;

        /// <summary>
        /// The grid is bound before SetConfigure loads the stored values into the same object.
        /// </summary>
        public AxillaForm()
        {
            InitializeComponent();
            propertyGrid1.SelectedObject = _Option;
            axillaForm = this;
            _Option.SetConfigure();
        }
        static AxillaOption _Option = new AxillaOption();

        /// <summary>
        /// Draws bars. The editor comes from the "GetSnowDraw" command, and nothing runs if it is
        /// not available. Validation happens once, before Draw starts its loop.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = SnowAttribute.Command("GetSnowDraw", null) as Snow.SnowDraw;
            if (draw == null)
            {
                return;
            }
            string err = _Option.GetErr();
            if (err != "")
            {
                System.Windows.Forms.MessageBox.Show(err);
                return;
            }
            Snow.SnowDraw.CommandVoid cmd = new Snow.SnowDraw.CommandVoid(Draw);
            draw.Command(cmd, true);
        }

        /// <summary>
        /// Merges into V shapes: IsV is set before MergeA runs, and IsRelation reads it.
        /// button3_Click does the same with IsV false for U shapes.
        /// </summary>
        private  void button1_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = SnowAttribute.Command("GetSnowDraw", null) as Snow.SnowDraw;
            if (draw == null)
            {
                return;
            }
            IsV = true;
            Snow.SnowDraw.CommandVoid cmd = new Snow.SnowDraw.CommandVoid(MergeA);
            draw.Command(cmd, true);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = SnowAttribute.Command("GetSnowDraw", null) as Snow.SnowDraw;
            if (draw == null)
            {
                return;
            }
            IsV = false;
            Snow.SnowDraw.CommandVoid cmd = new Snow.SnowDraw.CommandVoid(MergeA);
            draw.Command(cmd, true);
        }
        
        
        static bool IsV = false;

        
        /// <summary>
        /// Takes the next number from the current Name through RaiseNO. It writes the updated Name
        /// back through its setter, so the value is persisted, and reassigns SelectedObject so the
        /// grid shows it.
        /// </summary>
        private string GetNUM()
        {
            string num = _Option.Name;
            string ns = Grand.Text.RaiseNO(ref num);
            _Option.Name = num;
            propertyGrid1.SelectedObject = _Option;
            return ns;
        }
        /// <summary>
        /// Control.Invoke runs GetNUM on the thread that owns the form, so the grid update happens
        /// there.
        /// </summary>
        static string GetName()
        {
            Func<string> f = () =>{
                return axillaForm.GetNUM();
            };
            return (string)axillaForm.Invoke(f, null);
        }
        /// <summary>
        /// Repeats selection until the status is anything other than ResultEnd. Only segments and
        /// texts can be picked.
        /// </summary>
        static void Draw(Editor t)
        {
            while (true)
            {
                PromptEntitySResult r = t.SelectEntityS("选择支座", f =>
                {
                    if (f is ISegment2D || f is IText)
                    {
                        return true;
                    }
                    return false;
                });
                if (r.Status != PromptStatus.ResultEnd)
                {
                    break;
                }
                AxillaCompute(t, r.Value);
            }
        }
        /// <summary>
        /// Texts override the defaults: the last "H=" text sets thickness, Type 1 texts are
        /// collected, and only the first Type 2 text is kept. Any group without exactly six points
        /// is dropped. Processing stops silently unless exactly two groups remain and they are
        /// perpendicular within 0.01.
        /// </summary>
        static void AxillaCompute(Editor t, Entity[] es)
        {
            int thick = _Option.Thick;

            List<LINES> lines = new List<LINES>();
            Action<ISegment2D> a = l =>
            {
                foreach (var v in lines)
                {
                    if (v.Push(l))
                    {
                        return;
                    }
                }
                lines.Add(new LINES(l));
            };

            List<TEXT> txts = new List<TEXT>();     //纵筋
            TEXT txt = null;           //箍筋
            TEXT tx;
            foreach (Entity e in es)
            {
                if (e is ISegment2D)
                {
                    a(e as ISegment2D);
                }
                else if (e is IText)
                {
                    tx = new TEXT(e as IText);
                    if (tx.Type == -1)
                    {
                        thick = (int)tx.Text;
                    }
                    else if (tx.Type == 1)
                    {
                        txts.Add(tx);
                    }
                    else if (tx.Type == 2 && txt == null)
                    {
                        txt = tx;
                    }
                }
            }
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                if (lines[i].Count != 6)
                {
                    lines.RemoveAt(i);
                }
            }
            if (lines.Count != 2 || Math.Abs(lines[0].N * lines[1].N) > 0.01)
            {
                return;
            }
            // The group running within about 45 degrees of the X axis (|cos| > 0.7) becomes
            // lines[0], turned to point toward +X. lines[1].N is then forced to its 90-degree
            // rotation, so both sorts use one consistent frame.
            double r = Vector2d.XAxis * lines[1].N;
            LINES ls;
            if (Math.Abs(r) > 0.7)
            {
                if (r < 0)
                {
                    lines[1].N = new Vector2d(-lines[1].N.X, -lines[1].N.Y);
                }
                ls = lines[1];
                lines[1] = lines[0];
                lines[0] = ls;
            }
            else
            {
                r = Vector2d.XAxis * lines[0].N;
                if (Math.Abs(r) > 0.7)
                {
                    if (r < 0)
                    {
                        lines[0].N = new Vector2d(-lines[0].N.X, -lines[0].N.Y);
                    }
                }
            }
            lines[1].N = lines[0].N.Rotate90();
            lines[0].Sort(lines[1].N);
            lines[1].Sort(lines[0].N);

            // Reassigning Name runs the setter, which trims the value and writes it to
            // ConfigKeeper.
            string name = _Option.Name;
            _Option.Name = name;
            // A two-spec text wins. Otherwise single-spec texts parallel to lines[0] give x and
            // those parallel to lines[1] give y, and the first match of each is used. If only one
            // is found it serves both, so a lone x "C10@150" gives {x, x}.
            JB_ZJ_JJ[] zj = null;
            if (txt != null)
            {
                zj = (JB_ZJ_JJ[])txt.Text;
            }
            else if (txts.Count > 0)
            {
                JB_ZJ_JJ? x = null;
                JB_ZJ_JJ? y = null;
                for (int i = 0; i < txts.Count; i++)
                {
                    if (x == null && Math.Abs(txts[i].N * lines[0].N) > 0.9999)
                    {
                        x = (JB_ZJ_JJ)txts[i].Text;
                    }
                    else if (y == null && Math.Abs(txts[i].N * lines[1].N) > 0.9999)
                    {
                        y = (JB_ZJ_JJ)txts[i].Text;
                    }
                }
                if (x != null || y != null)
                {
                   zj = new JB_ZJ_JJ[] { (x ?? y).Value, (y ?? x).Value };
                }
            }
            RECT rect = new RECT(lines[0], lines[1], thick, _Option.Height, name, zj);
            List<Entity> newes = new List<Entity>();
            rect.Compute(newes);

            
            {
                // All new lines get the layer "底筋" and one number from GetName. They are added
                // between StartRecord and EndRecord.
                if (newes.Count > 0)
                {
                    string num = GetName();
                    foreach (var v in newes)
                    {
                        v.Layer = "底筋";
                        (v as BaseLib.SteelMLine).NumString = num;
                    }

                    t.StartRecord();
                    t.AddEntitys(newes);
                    t.EndRecord();
                }
            }
        }
        /// <summary>
        /// Bar count over a span after removing qb at each end. The result is 0 when the remainder
        /// is negative, 1 when it is at most qb, and 2 when it is at most jj. Otherwise it is
        /// (int)(len/jj + 0.7) + 1, so a fractional part of 0.3 or more rounds up. Example: 4200
        /// with qb 50 and jj 200 leaves 4100, and 20.5 + 0.7 gives 21 + 1 = 22.
        /// </summary>
        static int comSL(double lenght, int jj, int qb)
        {
            lenght -= qb * 2;
            if (lenght < 0)
            {
                return 0;
            }
            if (lenght <= qb)
            {
                return 1;
            }
            if (lenght <= jj)
            {
                return 2;
            }
            double r = (lenght / (double)jj) + 0.7;
            return ((int)r) + 1;
        }
        /// <summary>
        /// Each selection is handled on its own. A line either pairs with an earlier unpaired
        /// entry, tested in selection order, or joins the list. The list is cleared after each
        /// round, so pairs never span two selections. Both originals are removed and the merged
        /// line added between StartRecord and EndRecord.
        /// </summary>
        static void MergeA(Editor t)
        {
            List<MLINE> list = new List<MLINE>();
            Action<BaseLib.SteelMLine> a = m =>
            {
                MLINE t1 = new MLINE(m);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].IsRelation(t1))
                    {
                        return;
                    }
                }
                list.Add(t1);
            };

            while (true)
            {
                PromptEntitySResult r = t.SelectEntityS("选择支座", f =>
                {
                    // Only SteelMLine entities whose ExpCount is 1 can be picked.
                    if (f is BaseLib.SteelMLine && (f as BaseLib.SteelMLine).ExpCount == 1)
                    {
                        return true;
                    }
                    return false;
                });
                if (r.Status != PromptStatus.ResultEnd)
                {
                    break;
                }
                for (int i = 0; i < r.Value.Length; i++)
                {
                    a(r.Value[i] as BaseLib.SteelMLine);
                }
                List<Entity> ds = new List<Entity>();
                List<Entity> ns = new List<Entity>();
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].GetData(ds, ns);
                }
                list.Clear();
                if (ns.Count > 0)
                {
                    t.StartRecord();
                    t.Remove(ds);
                    t.AddEntitys(ns);
                    t.EndRecord();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the property grid above a three-column row holding the draw button (button2)
        /// and the U and V merge buttons (button3 and button1).
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.button3 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.button3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.button1, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 139);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(213, 32);
            this.tableLayoutPanel1.TabIndex = 9;
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(3, 3);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(65, 25);
            this.button2.TabIndex = 0;
            this.button2.Text = "底筋";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(145, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(65, 25);
            this.button1.TabIndex = 2;
            this.button1.Text = "合并V";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.CommandsVisibleIfAvailable = false;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(1, 1);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.Size = new System.Drawing.Size(213, 132);
            this.propertyGrid1.TabIndex = 7;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // button3
            // 
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.button3.Location = new System.Drawing.Point(74, 3);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(65, 25);
            this.button3.TabIndex = 3;
            this.button3.Text = "合并U";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // AxillaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.propertyGrid1);
            this.Name = "AxillaForm";
            this.Size = new System.Drawing.Size(215, 178);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
