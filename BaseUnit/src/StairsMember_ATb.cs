/*
 * Models a stair-flight entity that draws its own section: the step profile, the top strip and
 * block outline, the sloped soffit, the bottom and top bars with optional end legs, a
 * cross-section of the distribution bars, dimensions and labels. Draw rebuilds the cached outline
 * m_ps and the bar paths through Jishan whenever m_ps is null. Every edit that ReceiveInput
 * accepts clears m_ps, so the next Draw recomputes them. WriteSheet turns the same geometry into
 * schedule rows and reads the m_ps and bar fields left by an earlier Draw. WriteFiele and
 * ReadFiele must keep the same field order.
 */
using System;
using Grand;
using Snow;
using BaseLib;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;



namespace BaseUnit
{
    /// <summary>
    /// All geometry is in a local frame that Draw translates to _point: the flight runs from its
    /// foot at (XLen, 0) up to (0, YLen), and the block under the top edge spans x from -_tlw to 0.
    /// </summary>
    public class StairsMember_ATb:Entity
    {
        /// <summary>
        /// Text tags for EditText/ReceiveInput, one per editable value
        /// </summary>
        enum DrawText
        {
            /// <summary>
            /// Numbering starts at 1, so ReceiveInput's range check tp &gt; 0 &amp;&amp; tp &lt; 4
            /// covers exactly ZiYuan, SiYuan and ZongDuan.
            /// </summary>
            ZiYuan = 1, SiYuan, ZongDuan, Dijin, Mianjin, FenBu, FenBuH, FenBuW, AddJin, BaoHu,
            BiaoTi, MaoGu, ShuLiang, ZhongGao, ZhouJu
        }
        private string _name = "ATb";
        /// <summary>
        /// Expression text that Jishan evaluates through Exp.Eval, with d bound to a bar's ZJ
        /// value, to get the anchorage length; ReceiveInput keeps it as typed.
        /// </summary>
        private string Lae = "35*d";

        private int _jansl = 1;
        private int _busl = 13;
        private float _buw = 280;
        /// <summary>
        /// Holds either one uniform riser height or {first riser, all later risers}; the code reads
        /// the later height through Last(), so both layouts work.
        /// </summary>
        private float[] _buh = new float[] { 235.6f, 155.6f };
        /// <summary>
        /// Cover used as the inset for every bar line and for the distribution-bar shape;
        /// ReceiveInput accepts only 10 to 30.
        /// </summary>
        private int _BF = 20;
        private int _tlw = 200;
        /// <summary>
        /// _tlw and _tlh are the width and depth of the block below the top edge, and _tbh is the
        /// thickness of the strip drawn above it, which extends 500 further left.
        /// </summary>
        private int _tlh = 360;
        private int _tbh = 140;
        private int _bh = 140;
        private int _bw = 1500;
        private JB_ZJ_JJ B_jj = "C14@150";
        private JB_ZJ_JJ T_jj = "C14@150";
        private JB_ZJ J_jj = "C16";
        private JB_ZJ_JJ F_jj = "C8@200";
        public StairsMember_ATb() : base() { }

        /// <summary>
        /// Insertion point; it is the only state that Transform changes.
        /// </summary>
        Point2d _point;

        /// <summary>
        /// Two ends of the bottom bar; _BJ_TG and _BJ_BG are null or {dx, dy, length} legs added
        /// before the first end and after the second.
        /// </summary>
        Point2d[] _BJ_PT;
        double[] _BJ_TG;
        double[] _BJ_BG;
        Point2d[] _TJ_PT;
        double[] _TJ_TG;
        double[] _TJ_BG;
        /// <summary>
        /// Cached outline points, in the order set by Jishan_pt; null means the geometry and bar
        /// paths must be rebuilt.
        /// </summary>
        Point2d[] m_ps;

       
        /// <summary>
        /// With the defaults this is 280 * 13 = 3640.
        /// </summary>
        private float XLen
        {
            get { return _buw * _busl; }
        }
        /// <summary>
        /// The first riser plus _busl later risers, so there are _busl + 1 risers: 235.6 + 155.6 *
        /// 13 = 2258.4 with the defaults, or h * (_busl + 1) when _buh has one value.
        /// </summary>
        private float YLen
        {
            get { return _buh[0] + _buh.Last() * _busl; }
        }
        /// <summary>
        /// Down-slope direction (one tread forward, one later riser down) after Normal(); the code
        /// scales it by lengths, so Jishan uses it as a unit vector.
        /// </summary>
        private Vector2d Vector
        {
            get { return new Vector2d(_buw, -_buh.Last()).Normal(); }
        }
        public override void Draw(Geometry g)
        {
            // Rebuilds the cached geometry only after a construction or an accepted edit has
            // cleared m_ps.
            if (m_ps == null)
            {
                Jishan();
            }

            g.PushMatrix();
            try
            {

                // Everything after this is drawn in local coordinates; PopMatrix below undoes the
                // translation.
                g.Translated(_point.To3d());

                //绘制线条
                double x = XLen, y = 0;
                // Walks up from the foot: the first riser, then _busl - 1 pairs of tread and later
                // riser, then the final riser at 93, ending at x = XLen - _busl * _buw = 0 and y =
                // YLen.
                g.DrawLine(x, y, x, y + _buh[0]); y = y + _buh[0];
                g.DrawLine(x, y, x - _buw, y); x = x - _buw;

                for (int i = 1; i < _busl; i++)
                {
                    g.DrawLine(x, y, x, y + _buh.Last()); y = y + _buh.Last();
                    g.DrawLine(x, y, x - _buw, y); x = x - _buw;
                }

                g.DrawLine(x, y, x, y + _buh.Last()); y = y + _buh.Last();
                // Top strip and the block under it, drawn as an open outline back to the top of
                // the flight.
                g.DrawLine(x, y, x - _tlw - 500, y);
                g.DrawLine(x - _tlw - 500, y - _tbh, x - _tlw, y - _tbh);
                g.DrawLine(x - _tlw, y - _tbh, x - _tlw, y - _tbh - _tlh);
                g.DrawLine(x - _tlw, y - _tbh - _tlh, x, y - _tbh - _tlh);

                // Soffit from the block's lower corner to m_ps[2], then down the slope to m_ps[3];
                // when Jishan_pt placed m_ps[3] above m_ps[4] the soffit turns down to the ground
                // line, otherwise it meets the ground directly.
                g.DrawLine(m_ps[2].X, m_ps[2].Y, x, y - _tbh - _tlh);
                g.DrawLine(m_ps[2], m_ps[3]);
                if (m_ps[3].X == m_ps[4].X)
                {
                    g.DrawLine(m_ps[3], m_ps[4]);
                    g.DrawLine(m_ps[4], m_ps[0]);
                }
                else
                {
                    g.DrawLine(m_ps[3], m_ps[0]);
                }


                // Saved so that dimensions and leaders return to the caller's colour after the
                // bars are drawn in red.
                System.Drawing.Color color = g.GetColor();
                g.SetColor(255, 0, 0);

                // A null leg array means no leg at that end, so each polyline has two to four
                // points.
                List<Point2d> pp = new List<Point2d>();
                if (_BJ_TG != null)
                {
                    pp.Add(_BJ_PT[0] + new Vector2d(_BJ_TG[0], _BJ_TG[1]) * _BJ_TG[2]);
                }
                pp.Add(_BJ_PT[0]);
                pp.Add(_BJ_PT[1]);
                if (_BJ_BG != null)
                {
                    pp.Add(_BJ_PT[1] + new Vector2d(_BJ_BG[0], _BJ_BG[1]) * _BJ_BG[2]);
                }
                g.DrawPolyline(pp, 10);

                pp = new List<Point2d>();
                if (_TJ_TG != null)
                {
                    pp.Add(_TJ_PT[0] + new Vector2d(_TJ_TG[0], _TJ_TG[1]) * _TJ_TG[2]);
                }
                pp.Add(_TJ_PT[0]);
                pp.Add(_TJ_PT[1]);
                if (_TJ_BG != null)
                {
                    pp.Add(_TJ_PT[1] + new Vector2d(_TJ_BG[0], _TJ_BG[1]) * _TJ_BG[2]);
                }
                g.DrawPolyline(pp, 10);


                //绘制标注
                DimType dimType = new DimType();
                dimType.ArrowType = 1;
                dimType.TextHeight = 100;
                dimType.ArrowSize = 50;

                g.EditText((int)DrawText.ZiYuan);
                double a = Math.PI / 2;
                // Dimensions sit 200 to the left of the block's left face, measured down from the
                // top at y = YLen.
                x = m_ps[5].X - _tlw - 200;
                y = m_ps[5].Y;

                g.SetColor(color);
                g.EditText((int)DrawText.ZiYuan);
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x, y), new Point2d(x, y - _tbh), new Point2d(x - 300, y - _tbh), null, a);

                g.EditText((int)DrawText.SiYuan);
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x, y - _tbh), new Point2d(x, y - _tbh - _tlh), new Point2d(x - 300, y - _tbh - _tlh), null, a);


                x = x - 200;

                // For the defaults this builds "235.6+155.6x13=2258.4"; with one height h it gives
                // "hx14=..." because all _busl + 1 risers are equal.
                string s1 = _buh[0].ToString();
                s1 += _buh.Length == 1 ? string.Concat("x", (_busl + 1)) : ("+" + _buh[1] + 'x' + _busl);
                s1 = s1 + '=' + YLen;

                g.EditText((int)DrawText.ZhongGao);
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x, y), new Point2d(x, 0), new Point2d(x - 300, 0), s1, a);

                x = m_ps[5].X;
                y = 0;

                g.EditText((int)DrawText.ZongDuan);
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x - _tlw, y), new Point2d(x, y), new Point2d(x, y - 300), null, 0);

                g.EditText((int)DrawText.ZhouJu);
                // Overall run from x = 0 to the foot, labelled for example "280x13=3640".
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x, y), new Point2d(m_ps[0].X, y), new Point2d(m_ps[0].X, y - 300), _buw + "x" + _busl + "=" + XLen, 0);




                //底筋
                {
                    // Leader starts 30% of the bar length back up the slope from the bar's lower
                    // end, steps 200 off the bar, then runs 700 left to the label; the top-bar
                    // leader below mirrors it to the other side and to the right.
                    Vector2d g_a = Vector;
                    Point2d pt = _BJ_PT[1];
                    Vector2d v = g_a;
                    Vector2d v1 = _BJ_PT[1] - _BJ_PT[0];
                    Point2d pt1 = pt - v * v1.Length() * 0.3;
                    g.DrawLine(pt1, pt1 - g_a.Rotate90() * 200);
                    pt1 = pt1 - g_a.Rotate90() * 200;
                    g.DrawLine(pt1, pt1 - Vector2d.XAxis * 700);
                    pt1 = pt1 - Vector2d.XAxis * 700;

                    g.EditText((int)DrawText.Dijin);
                    g.DrawString(B_jj.RepString, pt1.To3d(), 150, 0, 0.7);
                }

                {
                    Vector2d g_a = Vector;
                    Point2d pt = _TJ_PT[1];
                    Vector2d v = g_a;
                    Vector2d v1 = _TJ_PT[1] - _TJ_PT[0];
                    Point2d pt1 = pt - v * v1.Length() * 0.3;
                    g.DrawLine(pt1, pt1 + g_a.Rotate90() * 200);
                    pt1 = pt1 + g_a.Rotate90() * 200;
                    g.DrawLine(pt1, pt1 + Vector2d.XAxis * 700);
                    pt1 = pt1 + Vector2d.XAxis * 700;

                    g.EditText((int)DrawText.Mianjin);
                    g.DrawString(T_jj.RepString, pt1.To3d(), 150, 0, 0.7, 2);
                }

                // Cross-section box, _bw by _bh, hung from the top level at the middle of the run.
                x = m_ps[5].X + (m_ps[0].X - m_ps[5].X) / 2;
                y = m_ps[5].Y;
                double x2 = x + _bw;
                double y2 = y - _bh;
                g.DrawLine(x, y, x2, y);
                g.DrawLine(x, y2, x2, y2);
                g.DrawLine(x, y, x, y2);
                g.DrawLine(x2, y, x2, y2);

                g.EditText((int)DrawText.FenBuW);
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x, y2), new Point2d(x2, y2), new Point2d(x2, y2 - 200), null, 0);

                g.EditText((int)DrawText.FenBuH);
                Geometry.DrawRotatedDim(g, dimType, new Point2d(x2, y), new Point2d(x2, y2), new Point2d(x2 + 300, y2), null, a);




                g.SetColor(255, 0, 0);
                // The red loop and corner dots use fixed 20 and 40 insets, not _BF.
                g.DrawPolyline(new Point2d[] { new Point2d(x + 20, y - 20), new Point2d(x2 - 20, y - 20), new Point2d(x2 - 20, y2 + 20), new Point2d(x + 20, y2 + 20) }, 10, true);

                g.FillCircle(new Point3d(x + 40, y - 40, 0), 10);
                g.FillCircle(new Point3d(x2 - 40, y - 40, 0), 10);
                g.FillCircle(new Point3d(x2 - 40, y2 + 40, 0), 10);
                g.FillCircle(new Point3d(x + 40, y2 + 40, 0), 10);

                // Moves above the box so the bent distribution-bar shape is drawn separately: legs
                // of _bh - 2*_BF and a width of _bw - 2*_BF, matching the "10202" row in
                // WriteSheet.
                y = y + 150 + _bh;

                g.DrawPolyline(new Point2d[] { new Point2d(x + _BF, y - _bh + _BF * 2), new Point2d(x + _BF, y), new Point2d(x2 - _BF, y), new Point2d(x2 - _BF, y - _bh + _BF * 2) }, 10);

                g.SetColor(color);
                g.DrawLine(x + 40, y2 + 40, x + 40, y - 200);
                g.DrawLine(x + 40, y - 200, x + 40 + 210, y - 200);
                g.EditText((int)DrawText.AddJin);
                g.DrawString("2" + J_jj.RepString, new Point3d(x + 150, y - 200, 0), 100, 0, 0.7, 1);
                g.DrawString("两端附加", new Point3d(x + 150, y - 210, 0), 50, 0, 1, 9);

                g.DrawString("分步筋：", new Point3d(x + _BF + _bw / 2, y + 20, 0), 150, 0, 1, 2);
                g.EditText((int)DrawText.FenBu);
                g.DrawString(F_jj.RepString, new Point3d(x + _BF + _bw / 2, y + 20, 0), 150, 0, 0.7);


                // Title and the line of values below it are centred under the run, 600 and 750
                // below the ground line.
                x = XLen / 2;
                y = -600;

                g.EditText((int)DrawText.BiaoTi);
                g.DrawString(_name, new Point3d(x - 400, y, 0), 200, 0, 1, 1);



                y = y - 150;

                g.DrawString("构件数量：", new Point3d(x - 1000, y, 0), 100, 0, 1, 2);
                g.EditText((int)DrawText.ShuLiang);
                g.DrawString(_jansl.ToString(), new Point3d(x - 1000, y, 0), 100, 0, 1);


                g.DrawString("保护层：", new Point3d(x - 500, y, 0), 100, 0, 1, 2);
                g.EditText((int)DrawText.BaoHu);
                g.DrawString(_BF.ToString(), new Point3d(x - 500, y, 0), 100, 0, 1);


                g.DrawString("锚固长度：", new Point3d(x + 150, y, 0), 100, 0, 1, 2);
                g.EditText((int)DrawText.MaoGu);
                g.DrawString(Lae, new Point3d(x + 150, y, 0), 100, 0, 1);
            }
            catch { }


            // The empty catch above swallows any drawing exception, so this pop always runs and
            // any output after the failing call is skipped.
            g.PopMatrix();

        }
        /// <summary>
        /// Validates one edited value by its DrawText tag, stores it and clears m_ps on success; it
        /// returns false for blank text, out-of-range values, unparsable text and unknown tags,
        /// leaving the state unchanged.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            if (txt.Trim() == "") { return false; }
            // The tag is the int passed to EditText in Draw.
            int tp = (int)data;

            if (tp == (int)DrawText.ZhongGao)
            {
                // Matches "first+rest" or a single number anywhere in the text; for example
                // "150+160" gives h1 150 and h2 160.
                var pp = @"((?<A>\d+(\.\d+)?)\s*[+]\s*)?(?<B>\d+(\.\d+)?)";
                if (Regex.IsMatch(txt, pp))
                {
                    var m = Regex.Match(txt, pp);
                    float h1 = (float)Text.Val(m.Groups["A"].Value);
                    float h2 = (float)Text.Val(m.Groups["B"].Value);

                    // Later risers must be 100 to 400 and the first riser at most 400; a first
                    // value below 100 stores only h2 as the single uniform height.
                    if (h1 > 400 || h2 < 100 || h2 > 400)
                    { return false; }
                    _buh = h1 < 100 ? new float[] { h2 } : new float[] { h1, h2 };
                    m_ps = null;
                    return true;
                }
            }
            else if (tp == (int)DrawText.ZhouJu)
            {
                // Accepts forms such as "280x13" or "280*13", with tread width as A and tread
                // count as B.
                var pp = @"(?<A>\d+(\.\d+)?)\s*[xX*]\s*(?<B>\d+)";
                if (Regex.IsMatch(txt, pp))
                {
                    var m = Regex.Match(txt, pp);
                    float w = (float)Text.Val(m.Groups["A"].Value);
                    int n = (int)Text.Val(m.Groups["B"].Value);

                    // Accepts 2 to 30 treads and widths of 100 to 400.
                    if (n < 2 || n > 30 || w < 100 || w > 400)
                    { return false; }
                    _busl = n;
                    _buw = w;
                    m_ps = null;
                    return true;
                }
            }
            else if (tp > 0 && tp < 4)
            {
                // The absolute value truncated to int; each of these three sizes must be at least
                // 50.
                int n = (int)Math.Abs(Text.Val(txt));
                if (n < 50) return false;
                if (tp == (int)DrawText.ZiYuan)
                {
                    _tbh = n;
                }
                else if (tp == (int)DrawText.SiYuan)
                {
                    _tlh = n;
                }
                else if (tp == (int)DrawText.ZongDuan)
                {
                    _tlw = n;
                }
                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.FenBuW)
            {
                int n = (int)Math.Abs(Text.Val(txt));
                // Box width must be at least 500, so the bar length _bw - 2*_BF stays positive for
                // any cover that is allowed.
                if (n < 500) return false;

                _bw = n;
                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.FenBuH)
            {
                int n = (int)Math.Abs(Text.Val(txt));
                // Keeps each leg _bh - 2*_BF at least 50; with a cover of 20 the minimum is 90.
                if (n < _BF * 2 + 50) return false;
                _bh = n;

                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.ShuLiang)
            {
                int n = (int)Math.Abs(Text.Val(txt));
                if (n < 1) return false;

                _jansl = n;
                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.BaoHu)
            {
                int n = (int)Math.Abs(Text.Val(txt));
                // Cover limits; a new cover is not checked against the current _bh.
                if (n < 10 || n > 30) return false;
                _BF = n;

                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.MaoGu)
            {
                // Test-evaluates the expression with d = 10 and rejects it unless the result is
                // positive.
                int n = (int)Exp.Eval(txt, false, new object[] { "d", 10 });
                if (n <= 0) return false;
                Lae = txt.Trim();
                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.BiaoTi)
            {
                if (string.IsNullOrWhiteSpace(txt)) { return false; }
                _name = txt.Trim();
                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.Dijin || tp == (int)DrawText.Mianjin)
            {
                //XLB18@160/C14@150
                txt = JB.Replace(txt);
                // Extract returns null when no bar spec can be read, which rejects the edit.
                var r = JB_ZJ_JJ.Extract(ref txt, false);
                if (r == null)
                {
                    return false;
                }
                else
                {
                    if (tp == (int)DrawText.Dijin)
                    {
                        B_jj = r.Value;
                    }
                    else
                    {
                        T_jj = r.Value;
                    }
                    m_ps = null;
                    return true;
                }
            }
            else if (tp == (int)DrawText.AddJin)
            {
                txt = JB.Replace(txt);
                var r = JB_ZJ.Extract(ref txt, false);
                if (r == null)
                { return false; }
                J_jj = r.Value;
                m_ps = null;
                return true;
            }
            else if (tp == (int)DrawText.FenBu)
            {
                //XLB18@160/C14@150
                txt = JB.Replace(txt);
                var r = JB_ZJ_JJ.Extract(ref txt, false);
                if (r == null)
                {
                    return false;
                }
                else
                {
                    F_jj = r.Value;
                    m_ps = null;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Rebuilds the outline first, because the bar routine intersects lines built from m_ps;
        /// the results go into the _TJ_ and _BJ_ fields.
        /// </summary>
        private void Jishan()
        {
            Jishan_pt();
            Jishan(ref _TJ_PT, ref _TJ_TG, ref _TJ_BG, ref _BJ_PT, ref _BJ_TG, ref _BJ_BG, T_jj.ZJ, B_jj.ZJ);
        }
        /// <summary>
        /// Builds m_ps as {foot, bottom of last riser, soffit start under it, soffit end, bottom of
        /// second riser, top}.
        /// </summary>
        private void Jishan_pt()
        {
            Vector2d g_A = Vector;
            Vector2d g_B = g_A.Rotate90();
            Point2d pt0 = new Point2d(XLen, 0);
            Point2d pt1 = new Point2d(0, YLen - _buh.Last());
            Point2d pt2 = new Point2d(0, YLen);

            // The thickness _bh is measured across the slope, so dividing by the vertical
            // component of the cross-slope direction g_B gives the vertical depth to drop from
            // pt1.
            double _bh2 = _bh / (g_B * Vector2d.YAxis);
            Point2d pt3 = new Point2d(pt1.X, pt1.Y - (_bh2));

            Point2d pt5 = new Point2d(pt0.X - _buw, pt0.Y);
            // The soffit runs down the slope to the vertical through pt5; if it would pass below
            // the ground there, it stops at the ground line instead, which is the case Draw
            // detects by comparing X values.
            Point2d pt4 = new Line2d(pt3, g_A).IntersectPoint(new Line2d(pt5, Vector2d.YAxis));
            if (pt4.Y < 0)
            {
                pt4 = new Line2d(pt3, g_A).IntersectPoint(new Line2d(pt0, Vector2d.XAxis));
            }
            m_ps = new Point2d[] { pt0, pt1, pt3, pt4, pt5, pt2 };
        }
        /// <summary>
        /// Computes both bar paths from m_ps and writes them through the ref parameters, so
        /// WriteSheet can reuse it with other bar sizes without touching the fields; tzj and bzj
        /// are the values bound to d when Lae is evaluated.
        /// </summary>
        private void Jishan(
            ref Point2d[] tps, ref double[] ttg, ref double[] tbg,
            ref Point2d[] bps, ref double[] btg, ref double[] bbg,
            float tzj, float bzj)
        {

            // Legs are only set where a case below needs them, so they start null on every run.
            ttg = null;
            tbg = null;
            btg = null;
            bbg = null;

            Vector2d g_A = Vector;
            Vector2d g_B = g_A.Rotate90();
            Point2d pt0;
            Point2d pt1;
            {
                // Bottom bar runs parallel to the soffit, offset _BF along g_B, from x = 0 down to
                // the ground line raised by the cover.
                pt0 = new Line2d(m_ps[2] + g_B * _BF, g_A).IntersectPoint(new Line2d(m_ps[2], Vector2d.YAxis));
                pt1 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[0].X, m_ps[0].Y + _BF), Vector2d.XAxis));

                // If the bar meets that line at least 70 before the foot, a horizontal leg runs to
                // the foot less the cover; for example an end at x = 3500 with XLen 3640 gives a
                // leg of 140 - 20 = 120. Otherwise the bar is cut at the vertical face inset by
                // the cover.
                if (pt1.X <= m_ps[0].X)
                {
                    if ((m_ps[0].X - pt1.X) >= 70)
                    {
                        bbg = new double[] { 1, 0, m_ps[0].X - pt1.X - _BF };
                    }
                }
                else
                {
                    pt1 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[0].X - _BF, m_ps[0].Y), Vector2d.YAxis));
                }

            }

            // Anchorage length for the bottom bar, truncated to int.
            int an = (int)Exp.Eval(Lae, false, new object[] { "d", bzj });

            {
                // Room available up the slope before the far face of the block, inset by the
                // cover.
                Point2d pt1_0 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[1].X - _tlw + _BF, m_ps[1].Y), Vector2d.YAxis));
                Vector2d v = pt0 - pt1_0;
                int an0 = (int)v.Length();
                // Enough room: the bar extends straight up the slope by the full anchorage.
                if (an0 >= an)
                {
                    pt0 = pt0 - g_A * an;
                }
                else
                {
                    // The straight run would end inside the top strip, so the end is clipped under
                    // the top cover and any remainder of at least 50 becomes a leftward leg.
                    if (pt1_0.Y > m_ps[5].Y - _tbh)
                    {
                        pt1_0 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[5].X, m_ps[5].Y - _BF), Vector2d.XAxis));

                        Vector2d vv = pt0 - pt1_0;
                        int an00 = (int)vv.Length();
                        if (an00 >= an)
                        {
                            pt0 = pt0 - g_A * an;
                        }
                        else
                        {
                            pt0 = pt1_0;
                            an = an - an00;
                            if (an >= 50) { btg = new double[] { -1, 0, an }; }
                        }
                    }
                    else
                    {
                        pt0 = pt1_0;
                        // The run ends within the block's depth, so the remainder turns down, but
                        // never further than the block's bottom face less the cover; legs shorter
                        // than 50 are dropped.
                        int an1 = (int)Math.Min(an - an0, pt1_0.Y - m_ps[5].Y + _tbh + _tlh - _BF);
                        if (an1 >= 50) { btg = new double[] { 0, -1, an1 }; }
                    }
                }
            }
            bps = new Point2d[] { pt0, pt1 };

            {
                // Top bar runs parallel to the step line through m_ps[1], offset _BF the other way
                // along g_B; its lower end is handled like the bottom bar's.
                pt0 = new Line2d(m_ps[1] - g_B * _BF, g_A).IntersectPoint(new Line2d(m_ps[1], Vector2d.YAxis));
                pt1 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[0].X, m_ps[0].Y + _BF), Vector2d.XAxis));

                if (pt1.X <= m_ps[0].X)
                {
                    if ((m_ps[0].X - pt1.X) >= 70)
                    {
                        tbg = new double[] { 1, 0, m_ps[0].X - pt1.X - _BF };
                    }
                }
                else
                {
                    pt1 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[0].X - _BF, m_ps[0].Y), Vector2d.YAxis));
                }

            }

            an = (int)Exp.Eval(Lae, false, new object[] { "d", tzj });


            {
                // The top bar anchors only against the underside of the top cover: a straight
                // extension if the room allows, otherwise a leftward leg for a remainder of at
                // least 50.
                Point2d pt1_0 = new Line2d(pt0, g_A).IntersectPoint(new Line2d(new Point2d(m_ps[5].X, m_ps[5].Y - _BF), Vector2d.XAxis));
                Vector2d v = pt0 - pt1_0;
                int an0 = (int)v.Length();
                if (an0 >= an)
                {
                    pt0 = pt0 - g_A * an;
                }
                else
                {
                    pt0 = pt1_0;
                    an = an - an0;
                    if (an >= 50) { ttg = new double[] { -1, 0, an }; }
                }
            }
            tps = new Point2d[] { pt0, pt1 };
        }
        /// <summary>
        /// Builds one schedule entry for a bar: the header row, the flattened shape coordinates,
        /// one length label per segment from UtilityB.GetLen_1, and a trailing {"0"}.
        /// </summary>
        private ArrayList getJing(Point2d[] bps, double[] tg, double[] bg, int sl, JB_ZJ jb, string bz, bool ist)
        {
            List<string> name = new List<string>();

            List<Point2d> pp = new List<Point2d>();

            double minx = bps[0].X;
            double miny = bps[0].Y;
            if (tg != null)
            {
                pp.Add(bps[0] + new Vector2d(tg[0], tg[1]) * tg[2]);
                name.Add(UtilityB.GetLen_1((int)tg[2]).ToString());
                minx = Math.Min(minx, pp[0].X);
                miny = Math.Min(miny, pp[0].Y);
            }

            pp.Add(bps[0]);
            pp.Add(bps[1]);
            minx = Math.Min(minx, bps[1].X);
            miny = Math.Min(miny, bps[1].Y);

            name.Add(UtilityB.GetLen_1((int)(bps[0] - bps[1]).Length()).ToString());

            if (bg != null)
            {
                pp.Add(bps[1] + new Vector2d(bg[0], bg[1]) * bg[2]);
                name.Add(UtilityB.GetLen_1((int)bg[2]).ToString());

                minx = Math.Min(minx, pp.Last().X);
                miny = Math.Min(miny, pp.Last().Y);
            }

            // Points are shifted so the smallest x and y become 0, and y is negated, giving pairs
            // {x0, -y0, x1, -y1, ...}.
            int[] zc = new int[pp.Count * 2];
            int n = 0;
            Vector2d v = new Vector2d(minx, miny);
            for (int ii = 0; ii < pp.Count; ii++)
            {
                pp[ii] = pp[ii] - v;

                zc[n++] = (int)pp[ii].X;
                zc[n++] = -(int)pp[ii].Y;
            }

            // Slot 0 of the header is left empty for WriteSheet to fill, and slot 4 holds the
            // count as text.
            return new ArrayList() { new string[] { "", 
                        "CAD",  "", jb.ToString(), sl.ToString(), bz, "" }, zc, name.ToArray(), new string[]{
                        "0"}
                };

        }
        /// <summary>
        /// Produces schedule rows for the bottom and top bars, the added bars and the distribution
        /// bars; it reads m_ps and the _BJ_/_TJ_ fields, so Draw must have built the geometry
        /// first.
        /// </summary>
        public List<object> WriteSheet()
        {
            List<object> buf = new List<object>();

            // Width across the box less cover on both sides; with the defaults 1500 - 40 = 1460.
            int len = _bw - _BF * 2;
            int sl0 = UtilityB.GetSL(len, (int)B_jj.JJ);
            Point2d[] tps = null; double[] ttg = null, tbg = null; Point2d[] bps = null; double[] btg = null, bbg = null;
            // Recomputes both bar paths with the added bar's J_jj.ZJ as d, so their anchorage
            // suits that bar; the fields used for the main bars stay unchanged.
            Jishan(ref tps, ref ttg, ref tbg, ref bps, ref btg, ref bbg, (float)J_jj.ZJ, (float)J_jj.ZJ);

            // When the added bar differs from the main bar's JBZJ, two of the main bars are
            // counted as added bars in a separate row.
            if (J_jj != B_jj.JBZJ)
            { sl0 = sl0 - 2; }

            if (sl0 > 0)
            {
                buf.Add(getJing(_BJ_PT, _BJ_TG, _BJ_BG, sl0, B_jj.JBZJ, "底筋@" + B_jj.JJ, false));
            }
            if (J_jj != B_jj.JBZJ)
            { buf.Add(getJing(bps, btg, bbg, 2, J_jj, "底加筋", false)); }
            sl0 = UtilityB.GetSL(len, (int)T_jj.JJ);

            if (J_jj != T_jj.JBZJ)
            { sl0 = sl0 - 2; }
            if (sl0 > 0)
            {
                buf.Add(getJing(_TJ_PT, _TJ_TG, _TJ_BG, sl0, T_jj.JBZJ, "面筋@" + T_jj.JJ, false));
            }
            if (J_jj != T_jj.JBZJ)
            { buf.Add(getJing(tps, ttg, tbg, 2, J_jj, "面加筋", true)); }



            // Distribution count from the soffit length and spacing, doubled.
            int sl = UtilityB.GetSL((int)(m_ps[2] - m_ps[3]).Length(), (int)F_jj.JJ) * 2;

            int len2 = _bh - _BF * 2;
            // Uses the bent shape "len2;len;len2" when the legs exceed 30, for example
            // "100;1460;100" with the defaults, and otherwise a straight bar of length len.
            if (len2 > 30)
            {
                buf.Add(new string[] { "", "10202", len2 + ";" + len + ";" + len2, F_jj.JBZJ.ToString(), sl.ToString(), "分步筋@" + F_jj.JJ, "" });
            }
            else
            {
                buf.Add(new string[] { "", "10000", len.ToString(), F_jj.JBZJ.ToString(), sl.ToString(), "分步筋@" + F_jj.JJ, "" });
            }

            if (buf.Count == 0) { return null; }
            // Rows are either a plain string[] or an ArrayList from getJing whose first item is
            // the header, so both layouts are handled; only the first row is named, for example
            // "ATb<3>" when _jansl is 3.
            if (buf[0] is string[])
            {
                ((string[])buf[0])[0] = _name + (_jansl > 1 ? ("<" + _jansl + ">") : "");
            }
            else
            {
                ((string[])((ArrayList)buf[0])[0])[0] = _name + (_jansl > 1 ? ("<" + _jansl + ">") : "");
            }


            // Multiplies each row's count text, for example "5" becomes "5*3".
            if (_jansl > 1)
            {
                for (int i = 0; i < buf.Count; i++)
                {
                    if (buf[i] is string[])
                    {
                        var pp = ((string[])buf[i]); pp[4] = pp[4] + "*" + _jansl;
                    }
                    else
                    {
                        var pp = (string[])((ArrayList)buf[i])[0]; pp[4] = pp[4] + "*" + _jansl;
                    }
                }
            }

            return buf;
        }

        #region IO
        /// <summary>
        /// Writes a version Int16 of 0, then the fields in a fixed order that ReadFiele must
        /// mirror; the riser array is prefixed by its length byte.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            f.WriteInt16(0);
            f.WritePoint2d(_point);
            f.WriteString(_name);
            f.WriteString(Lae);
            f.WriteInt32(_jansl);
            f.WriteInt32(_busl);
            f.WriteInt32(_BF);
            f.WriteInt32(_tlw);
            f.WriteInt32(_tlh);
            f.WriteInt32(_tbh);
            f.WriteInt32(_bh);
            f.WriteInt32(_bw);
            f.WriteFloat(_buw);
            f.WriteByte((byte)_buh.Length);
            f.WriteFloat(_buh[0]);
            if (_buh.Length > 1)
            {
                f.WriteFloat(_buh[1]);
            }
            B_jj.Write(f);
            T_jj.Write(f);
            J_jj.Write(f);
            F_jj.Write(f);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            _point = f.ReadPoint2d();
            _name = f.ReadString();
            Lae = f.ReadString();
            _jansl = f.ReadInt32();
            _busl = f.ReadInt32();
            _BF = f.ReadInt32();
            _tlw = f.ReadInt32();
            _tlh = f.ReadInt32();
            _tbh = f.ReadInt32();
            _bh = f.ReadInt32();
            _bw = f.ReadInt32();
            _buw = f.ReadFloat();
            // Only lengths 1 and 2 read floats; any other value keeps the current _buh and reads
            // none.
            int len = f.ReadByte();
            if (len == 1)
            {
                _buh = new float[] { f.ReadFloat() };
            }
            else if (len == 2)
            {
                _buh = new float[] { f.ReadFloat(), f.ReadFloat() };
            }
            B_jj = JB_ZJ_JJ.Read(f);
            T_jj = JB_ZJ_JJ.Read(f);
            J_jj = f.ReadObject<JB_ZJ>();
            F_jj = JB_ZJ_JJ.Read(f);
        }
        /// <summary>
        /// Only the insertion point is transformed; all other geometry is relative to it through
        /// the translation in Draw.
        /// </summary>
        public override void Transform(Matrax3d m)
        { _point = _point.Transform(m); }
        #endregion

        #region 菜单命令
        /// <summary>
        /// Creates an entity with default values, lets the user place it with a jig, cancels on any
        /// status other than OK, and adds it between StartRecord and EndRecord.
        /// </summary>
        public static void __DrawStairsMember_ATb(Editor e)
        {
            StairsMember_ATb rect = new StairsMember_ATb();
            var ret = e.GetPoint("指插入点", new PlaceEntityJig(rect));
            if (ret.Status != PromptStatus.OK) return;
            rect._point = ret.Value.To2d();
            e.StartRecord();
            e.AddEntity(rect);
            e.EndRecord();

        }
        #endregion

    }
}
