/*
 * Draws a plate stair entity and lists its reinforcement. The drawing shows a run of steps, a flat
 * top part with a block at its left, a sloping slab under them, a slab cross-section, the bars,
 * dimensions and editable labels. All geometry comes from the size fields. Jishan_pt fills m_ps
 * with four outline points, and the parameterised Jishan turns these into the shapes of three
 * bars. Draw builds that cache when m_ps is null, and ReceiveInput changes one field and clears
 * m_ps so the next Draw rebuilds it. WriteSheet turns the cached bars into schedule rows, and
 * WriteFiele and ReadFiele store the fields in one fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using BaseLib;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static BaseLib.UtilityB;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;

namespace BaseUnit
{
    /// <summary>
    /// Every coordinate is local to _point: Draw translates by it before drawing, and Transform
    /// moves only the point, so the shape keeps its size and orientation.
    /// </summary>
    public class StairsMember_CTb : Entity
    {
        /// <summary>
        /// Text tags for EditText/ReceiveInput, one per editable value
        /// </summary>
        enum Enu
        {
            /// <summary>
            /// The tag values matter. ReceiveInput handles JJ_DZ1, JJ_DZ2 and JJ_WIDTH (1 to 3)
            /// through one range check, so inserting a member before JJ_LENGTH would change which
            /// fields that branch sets.
            /// </summary>
            JJ_DZ1 = 1, JJ_DZ2, JJ_WIDTH, JJ_LENGTH, JJ_TH, JJ_TW, JJ_STN, JJ_BG1, JJ_BG2,
            JJ_BHC, JJ_BJ, JJ_MGCD, JJ_TJ, JJ_JSBF, JJ_JSBJ, JJ_JSSL
        }
        /// <summary>
        /// DrawString alignment: low bits horizontal (0 left, 1 centre, 2 right), high bits vertical
        /// </summary>
        enum Pos : byte
        {
            LeftButtom = 0,
            RightBottom = 2,
            /// <summary>
            /// 5 combines horizontal value 1 (centre) in the low bits with 4 in the higher bits.
            /// </summary>
            Center = 5
        }
        /// <summary>
        /// The member name, drawn as the title and written into the first schedule row.
        /// </summary>
        string _name = "CTb";
        /// <summary>
        /// Anchorage length expression, evaluated with a bar diameter supplied for d. For example,
        /// "35*d" with diameter 14 evaluates to 490.
        /// </summary>
        string Lae = "35*d";
        /// <summary>
        /// Number of identical members. Above 1 it is appended to the name and to every count in
        /// WriteSheet.
        /// </summary>
        int _jansl = 1;
        /// <summary>
        /// Number of treads. There is one more riser than treads.
        /// </summary>
        int _busl = 13;
        /// <summary>
        /// Tread width. XLen is this times _busl.
        /// </summary>
        float _buw = 280;
        /// <summary>
        /// Riser heights, with one or two elements: the first riser, then the height used for every
        /// other riser. With a single element all risers are equal, because _buh[0] and _buh.Last()
        /// are the same value.
        /// </summary>
        float[] _buh = new float[] { 235.6f, 155.6f };
        /// <summary>
        /// Concrete cover. It offsets every bar line from the faces, and ReceiveInput keeps it
        /// between 10 and 30.
        /// </summary>
        int _BF = 20;
        /// <summary>
        /// Width, height and thickness of the block and flat part at the top left, and the flat
        /// length between the block and the first step.
        /// </summary>
        int _tlw = 200;
        int _tlh = 360;
        int _tbh = 140;
        int _tbw = 800;
        /// <summary>
        /// Slab thickness measured perpendicular to the slope (Jishan_pt offsets by it along the
        /// normal), and the section width used for bar counts.
        /// </summary>
        int _bh = 140;
        int _bw = 1500;
        JB_ZJ_JJ B_jj = "C14@150";
        JB_ZJ_JJ T_jj = "C14@150";
        JB_ZJ J_jj = "C16";
        JB_ZJ_JJ F_jj = "C8@200";
        Point2d _point;

        /// <summary>
        /// Worked example with the defaults: XLen = 280 × 13 = 3640 and YLen = 235.6 + 155.6 × 13 =
        /// 2258.4.
        /// </summary>
        float XLen => _buw * _busl;
        float YLen => _buh[0] + _buh.Last() * _busl;
        /// <summary>
        /// Unit vector along the slope, pointing right and down. Its Rotate90 is the slope normal
        /// used for all offsets.
        /// </summary>
        Vector2d Vector => new Vector2d(_buw, -_buh.Last()).Normal();

        /// <summary>
        /// Cached bar shapes filled by Jishan: the points of each bar, plus optional start (TG) and
        /// end (BG) extensions stored as {dirX, dirY, length}. The first set is the sloping bottom
        /// bar, the second set (suffix 2) the horizontal bottom bar in the flat part, and the TJ
        /// set the top bar.
        /// </summary>
        Point2d[] _BJ_PT;
        double[] _BJ_TG;
        double[] _BJ_BG;
        Point2d[] _BJ_PT2;
        double[] _BJ_TG2;
        double[] _BJ_BG2;
        Point2d[] _TJ_PT;
        double[] _TJ_TG;
        double[] _TJ_BG;
        /// <summary>
        /// Outline points from Jishan_pt: bottom-right corner, inner corner of the top riser, the
        /// slab soffit at y = 0, and the soffit at the underside of the flat part. A null value
        /// marks the cache as stale.
        /// </summary>
        Point2d[] m_ps;

        public override void Draw(Snow.Geometry g)
        {
            // The cache is rebuilt only here, so any field change must null m_ps for the drawing
            // and bars to follow it.
            if (m_ps == null)
                Jishan();
            g.PushMatrix();
            try
            {
                g.Translated(_point.To3d());
                do
                {
                    // The outline starts at the bottom-right corner (XLen + _tbw, 0) and climbs
                    // left: the first riser, then _busl − 1 pairs of tread and typical riser, then
                    // the last riser. This ends at x = _tbw, y = YLen.
                    var x = XLen + _tbw;
                    var y = 0.0;

                    g.DrawLine(x, y, x, y + _buh[0]);
                    y += _buh[0];
                    g.DrawLine(x, y, x - _buw, y);
                    x -= _buw;
                    for (int i = 1; i < _busl; i++)
                    {
                        g.DrawLine(x, y, x, y + _buh.Last());
                        y += _buh.Last();
                        g.DrawLine(x, y, x - _buw, y);
                        x -= _buw;
                    }

                    g.DrawLine(x, y, x, y + _buh.Last());
                    y += _buh.Last();
                    // Traces the top surface to x = −_tlw, down the block's left face by _tbh +
                    // _tlh, across its bottom by _tlw, up to the flat underside, and right to the
                    // soffit point m_ps[3].
                    g.DrawLine(x, y, x - _tlw - _tbw, y);
                    g.DrawLine(x - _tlw - _tbw, y, x - _tlw - _tbw, y - _tbh - _tlh);
                    g.DrawLine(x - _tlw - _tbw, y - _tbh - _tlh, x - _tbw, y - _tbh - _tlh);
                    g.DrawLine(x - _tbw, y - _tbh - _tlh, x - _tbw, y - _tbh);
                    g.DrawLine(x - _tbw, y - _tbh, m_ps[3].X, y - _tbh);

                    // Closes the outline along the slab soffit, down the slope to m_ps[2], then
                    // along y = 0 to the start corner.
                    g.DrawLine(m_ps[3], m_ps[2]);
                    g.DrawLine(m_ps[2], m_ps[0]);
                } while (false);

                // The current colour is saved so that labels after the red bars can return to it.
                var cc = g.GetColor();
                g.SetColor(255, 0, 0);
                do
                {
                    if (_BJ_PT != null)
                    {
                        var xx = new List<Point2d>();
                        if (_BJ_TG != null)
                            xx.Add(_BJ_PT[0] + new Vector2d(_BJ_TG[0], _BJ_TG[1]) * _BJ_TG[2]);
                        xx.Add(_BJ_PT[0]);
                        xx.Add(_BJ_PT[1]);
                        if (_BJ_BG != null)
                            xx.Add(_BJ_PT[1] + new Vector2d(_BJ_BG[0], _BJ_BG[1]) * _BJ_BG[2]);

                        g.DrawPolyline(xx, 10);
                    }

                    if (_BJ_PT2 != null)
                    {
                        var xx = new List<Point2d>();
                        if (_BJ_TG2 != null)
                            xx.Add(_BJ_PT2[0] + new Vector2d(_BJ_TG2[0], _BJ_TG2[1]) * _BJ_TG2[2]);
                        xx.Add(_BJ_PT2[0]);
                        xx.Add(_BJ_PT2[1]);
                        if (_BJ_BG2 != null)
                            xx.Add(_BJ_PT2[1] + new Vector2d(_BJ_BG2[0], _BJ_BG2[1]) * _BJ_BG2[2]);

                        g.DrawPolyline(xx, 10);
                    }

                    if (_TJ_PT != null)
                    {
                        var xx = new List<Point2d>();
                        if (_TJ_TG != null)
                            xx.Add(_TJ_PT[0] + new Vector2d(_TJ_TG[0], _TJ_TG[1]) * _TJ_TG[2]);
                        // The top bar has three points (start, bend, end), so all of them are
                        // added rather than just two.
                        xx.AddRange(_TJ_PT);
                        if (_TJ_BG != null)
                            xx.Add(_TJ_PT.Last() + new Vector2d(_TJ_BG[0], _TJ_BG[1]) * _TJ_BG[2]);

                        g.DrawPolyline(xx, 10);
                    }
                } while (false);

                var dim = new DimType();
                dim.ArrowType = 1;
                dim.TextHeight = 100;
                dim.ArrowSize = 50;
                do
                {
                    g.EditText((int)Enu.JJ_DZ1);
                    double a = -_tlw - 200;
                    var b = YLen;

                    var ag = Math.PI / 2;
                    g.SetColor(cc);
                    g.EditText((int)Enu.JJ_DZ1);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a, b),
                          new Point2d(a, b - _tbh), new Point2d(a - 300, b - _tbh),
                          null, ag);

                    g.EditText((int)Enu.JJ_DZ2);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a, b - _tbh),
                          new Point2d(a, b - _tbh - _tlh), new Point2d(a - 300, b - _tbh - _tlh),
                          null, ag);

                    a -= 200;
                    // Builds the rise label. With heights {235.6, 155.6} and 13 treads it is
                    // "235.6+155.6x13=2258.4", and with a single height of 160 it is
                    // "160x14=2240". ReceiveInput parses this same format back.
                    var cs = _buh[0] + ((_buh.Length == 1) ? ("x" + (_busl + 1)) : ("+" + _buh[1] + "x" + _busl));
                    cs += "=" + YLen;

                    g.EditText((int)Enu.JJ_BG1);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a, b),
                         new Point2d(a, 0), new Point2d(a - 300, 0),
                         cs, ag);

                    a = 0;
                    b = 0;
                    g.EditText((int)Enu.JJ_WIDTH);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a - _tlw, b),
                         new Point2d(a, b), new Point2d(a, b - 300),
                         null, 0);
                    g.EditText((int)Enu.JJ_LENGTH);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a, b),
                         new Point2d(a + _tbw, b), new Point2d(a, b - 300),
                         null, 0);
                    g.EditText((int)Enu.JJ_BG2);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a + _tbw, b),
                         new Point2d(a + _tbw + XLen, b), new Point2d(a + _tbw, b - 300),
                         _buw + "x" + _busl + "=" + XLen, 0);

                    var v = Vector;
                    if (_BJ_PT != null)
                    {
                        // The leader starts on the bottom bar at 30% of its length from the lower
                        // point. It runs 200 along the normal, then 700 horizontally, and the
                        // label sits at its end.
                        var p = _BJ_PT[1] - v * (_BJ_PT[1] - _BJ_PT[0]).Length() * 0.3;
                        g.DrawLine(p, p - v.Rotate90() * 200);

                        p -= v.Rotate90() * 200;
                        g.DrawLine(p, p - Vector2d.XAxis * 700);

                        p -= Vector2d.XAxis * 700;
                        g.EditText((int)Enu.JJ_BJ);
                        g.DrawString(B_jj.RepString, p.To3d(), 150, 0, 0.7);
                    }

                    if (_TJ_PT != null)
                    {
                        var p = _TJ_PT[2] - v * (_TJ_PT[2] - _TJ_PT[1]).Length() * 0.3;
                        g.DrawLine(p, p + v.Rotate90() * 200);

                        p += v.Rotate90() * 200;
                        g.DrawLine(p, p + Vector2d.XAxis * 700);

                        p += Vector2d.XAxis * 700;
                        g.EditText((int)Enu.JJ_TJ);
                        g.DrawString(T_jj.RepString, p.To3d(), 150, 0, 0.7, 2);
                    }

                    // m_ps[0].X − m_ps[1].X equals XLen, so the slab cross-section box starts
                    // above the middle of the run. It is _bw wide and _bh tall.
                    a = _tbw + (m_ps[0].X - m_ps[1].X) / 2;
                    b = YLen;
                    var c = a + _bw;
                    var d = b - _bh;

                    g.DrawLine(a, b, c, b);
                    g.DrawLine(a, d, c, d);
                    g.DrawLine(a, b, a, d);
                    g.DrawLine(c, b, c, d);

                    g.EditText((int)Enu.JJ_TH);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(a, d),
                        new Point2d(c, d), new Point2d(c, d - 200),
                        null, 0);

                    g.EditText((int)Enu.JJ_TW);
                    Snow.Geometry.DrawRotatedDim(g, dim, new Point2d(c, b),
                        new Point2d(c, d), new Point2d(c + 300, d),
                        null, ag);

                    g.SetColor(255, 0, 0);
                    // The red rectangle is the section's bar outline, 20 in from the box faces,
                    // with a dot at each corner.
                    g.DrawPolyline(new Point2d[] {
                        new Point2d(a + 20,b - 20),
                        new Point2d(c - 20,b - 20),
                        new Point2d(c - 20,d + 20),
                        new Point2d(a + 20,d + 20)}, 10, true);
                    g.FillCircle(new Point3d(a + 40, b - 40, 0), 10);
                    g.FillCircle(new Point3d(c - 40, b - 40, 0), 10);
                    g.FillCircle(new Point3d(c - 40, d + 40, 0), 10);
                    g.FillCircle(new Point3d(a + 40, d + 40, 0), 10);

                    // Moves above the box to draw the distribution bar shape, inset by the cover,
                    // with legs _bh − 2·_BF tall.
                    b += 150 + _bh;
                    g.DrawPolyline(new Point2d[] {
                        new Point2d(a + _BF,b-_bh+_BF*2),
                        new Point2d(a + _BF,b),
                        new Point2d(c - _BF,b),
                        new Point2d(c - _BF,b-_bh+_BF*2)}, 10);

                    g.SetColor(cc);
                    g.DrawLine(a + 40, d + 40, a + 40, b - 200);
                    g.DrawLine(a + 40, b - 200, a + 40 + 210, b - 200);
                    g.EditText((int)Enu.JJ_JSBJ);
                    // The "2" prefix matches WriteSheet, which schedules two extra bars of J_jj in
                    // each place where it is used.
                    g.DrawString("2" + J_jj.RepString, new Point3d(a + 150, b - 200, 0), 100, 0, 0.7, (byte)Pos.Center);
                    g.DrawString("两端附加", new Point3d(a + 150, b - 210, 0), 50, 0, 1, (byte)Pos.LeftButtom);

                    g.DrawString("分步筋：", new Point3d(a + _BF + _bw / 2, b + 20, 0), 150, 0, 1, (byte)Pos.RightBottom);
                    g.EditText((int)Enu.JJ_JSBF);
                    g.DrawString(F_jj.RepString, new Point3d(a + _BF + _bw / 2, b + 20, 0), 150, 0, 0.7);

                    // The title block is centred under the run, with the name, member count, cover
                    // and anchorage each on its own editable tag.
                    a = (_tbw + XLen) / 2;
                    b = -600;
                    g.EditText((int)Enu.JJ_STN);
                    g.DrawString(_name, new Point3d(a, b, 0), 200, 0, 1, (byte)Pos.Center);
                    b -= 150;
                    g.DrawString("构件数量：", new Point3d(a - 600, b, 0), 100, 0, 1, (byte)Pos.RightBottom);
                    g.EditText((int)Enu.JJ_JSSL);
                    g.DrawString(_jansl.ToString(), new Point3d(a - 600, b, 0), 100, 0, 1);
                    g.DrawString("保护层：", new Point3d(a - 100, b, 0), 100, 0, 1, (byte)Pos.RightBottom);
                    g.EditText((int)Enu.JJ_BHC);
                    g.DrawString(_BF.ToString(), new Point3d(a - 100, b, 0), 100, 0, 1);

                    g.DrawString("锚固长度：", new Point3d(a + 550, b, 0), 100, 0, 1, (byte)Pos.RightBottom);
                    g.EditText((int)Enu.JJ_MGCD);
                    g.DrawString(Lae, new Point3d(a + 550, b, 0), 100, 0, 1);
                } while (false);
            }
            catch { }
            g.PopMatrix();
        }

        public override bool ReceiveInput(string txt, object data)
        {
            // Blank input is rejected before the cast. data is the tag that Draw passed to
            // EditText for the label being edited, so it must be one of the Enu values.
            if (txt.Trim() == "") return false;
            var bh = (int)data;

            if (bh == (int)Enu.JJ_BG1)
            {
                // An optional "first +" prefix followed by the typical height. The match is not
                // anchored, so editing the full label "235.6+155.6x13=2258.4" parses only 235.6
                // and 155.6.
                var pattern = @"((?<A>\d+(\.\d+)?)\s*[+]\s*)?(?<B>\d+(\.\d+)?)";
                var str = txt;

                if (Regex.IsMatch(str, pattern))
                {
                    var Match = Regex.Match(str, pattern);
                    var a = (float)Text.Val(Match.Groups["A"].Value);
                    var b = (float)Text.Val(Match.Groups["B"].Value);
                    // The typical height must lie between 100 and 400, and the first height must
                    // be at most 400. A first value below 100 keeps a single height for every
                    // riser.
                    if (a > 400 || b < 100 || b > 400) return false;
                    _buh = a < 100 ? new float[] { b } : new float[] { a, b };
                    m_ps = null;
                    return true;
                }
            }
            else if (bh == (int)Enu.JJ_BG2)
            {
                // Matches width, separator and count, for example "280x13" or "280*13". The
                // separator class also accepts a space.
                var pattern = @"(?<A>\d+(\.\d+)?)\s*[x X*]\s*(?<B>\d+)";
                var str = txt;

                if (Regex.IsMatch(str, pattern))
                {
                    var Match = Regex.Match(str, pattern);
                    var a = (float)Text.Val(Match.Groups["A"].Value);
                    var b = (int)Text.Val(Match.Groups["B"].Value);
                    // Treads are limited to 2 to 30 and widths to 100 to 400. A rejected value
                    // returns false and leaves both fields unchanged.
                    if (b < 2 || b > 30 || a < 100 || a > 400) return false;
                    _busl = b;
                    _buw = a;
                    m_ps = null;
                    return true;
                }
            }
            else if (bh > 0 && bh < 4)
            {
                // The sign is dropped and the value truncated, so "-120.7" stores 120. Anything
                // under 50 is refused for these three sizes.
                var value = (int)Math.Abs(Text.Val(txt));
                if (value < 50) return false;

                if (bh == (int)Enu.JJ_DZ1) _tbh = value;
                else if (bh == (int)Enu.JJ_DZ2) _tlh = value;
                else if (bh == (int)Enu.JJ_WIDTH) _tlw = value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_TH)
            {
                var value = (int)Math.Abs(Text.Val(txt));
                // The JJ_TH label dimensions the section width, so this tag sets _bw, and the
                // JJ_TW branch below sets the section thickness _bh.
                if (value < 500) return false;
                _bw = value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_TW)
            {
                var value = (int)Math.Abs(Text.Val(txt));
                // The thickness must leave room for cover on both faces plus 50. With cover 20 the
                // minimum is 90.
                if (value < _BF * 2 + 50) return false;
                _bh = value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_JSSL)
            {
                var value = (int)Math.Abs(Text.Val(txt));
                if (value < 1) return false;
                _jansl = value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_BHC)
            {
                var value = (int)Math.Abs(Text.Val(txt));
                // The cover is held to 10 to 30, because it is subtracted twice from the section
                // sizes in WriteSheet and the section drawing.
                if (value < 10 || value > 30) return false;
                _BF = value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_MGCD)
            {
                // The expression is test-evaluated with a diameter of 10. Only positive results
                // are accepted, and the trimmed text is stored, not the number, so Jishan
                // re-evaluates it per bar diameter.
                var ms = (int)Exp.Eval(txt, false, "d", 10);
                if (ms <= 0) return false;

                Lae = txt.Trim();
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_STN)
            {
                if (string.IsNullOrWhiteSpace(txt)) return false;
                _name = txt.Trim();
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_BJ || bh == (int)Enu.JJ_TJ)
            {
                // The text is normalised by JB.Replace before extraction. Text from which no
                // spaced bar can be extracted is refused.
                txt = JB.Replace(txt, true);
                var jj = JB_ZJ_JJ.Extract(ref txt, false);
                if (!jj.HasValue) return false;
                if (bh == (int)Enu.JJ_BJ)
                    B_jj = jj.Value;
                else
                    T_jj = jj.Value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_JSBJ)
            {
                txt = JB.Replace(txt, true);
                // The extra bar is a diameter without spacing, so it uses JB_ZJ rather than
                // JB_ZJ_JJ.
                var jj = JB_ZJ.Extract(ref txt, false);
                if (!jj.HasValue) return false;
                J_jj = jj.Value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_JSBF)
            {
                txt = JB.Replace(txt, true);
                var jj = JB_ZJ_JJ.Extract(ref txt, false);
                if (!jj.HasValue) return false;
                F_jj = jj.Value;
                m_ps = null;
                return true;
            }
            else if (bh == (int)Enu.JJ_LENGTH)
            {
                var value = (int)Math.Abs(Text.Val(txt));
                if (value < 50) return false;

                _tbw = value;
                m_ps = null;
                return true;
            }
            return false;
        }

        void Jishan()
        {
            // The outline must come first, because the bar computation reads m_ps. The top bar is
            // sized with the top bar diameter and both bottom bars with the bottom bar diameter.
            Jishan_pt();
            Jishan(ref _TJ_PT, ref _TJ_TG, ref _TJ_BG, ref _BJ_PT, ref _BJ_TG, ref _BJ_BG, ref _BJ_PT2, ref _BJ_TG2, ref _BJ_BG2,
                T_jj.ZJ, B_jj.ZJ);
        }
        void Jishan_pt()
        {
            var v = Vector;
            var vv = v.Rotate90();

            // a is the bottom-right corner and b the foot of the top riser. Offsetting b by _bh
            // along the normal gives the soffit line l1, whose crossings with y = 0 and with the
            // flat underside at YLen − _tbh give d and e.
            var a = new Point2d(XLen + _tbw, 0);
            var b = new Point2d(_tbw, YLen - _buh.Last());
            var c = b - vv * _bh;
            var l1 = new Line2d(v, c);
            var d = l1.IntersectPoint(new Line2d(Vector2d.XAxis, a));
            var e = l1.IntersectPoint(new Line2d(Vector2d.XAxis, new Point2d(0, YLen - _tbh)));
            m_ps = new Point2d[] { a, b, d, e };
        }
        /// <summary>
        /// Computes three bars into the reference arguments, using m_ps, so Jishan_pt must already
        /// have run. Draw fills the fields with it, and WriteSheet fills locals with the extra bar
        /// diameter. The start extensions of both bottom bars are reset first, and their end
        /// extensions are set only when needed.
        /// </summary>
        void Jishan(ref Point2d[] tps, ref double[] ttg, ref double[] tbg,
            ref Point2d[] bps, ref double[] btg, ref double[] bbg,
            ref Point2d[] bps2, ref double[] btg2, ref double[] bbg2, float tzj, float bzj)
        {
            ttg = null;
            tbg = null;
            btg = null;
            bbg = null;

            var v = Vector;
            var vv = v.Rotate90();

            var c = new Point2d(_tbw, YLen);

            // Anchorage length for the bottom bars, from Lae with bzj as d.
            var a2 = (int)Exp.Eval(Lae, false, "d", bzj);

            //b
            var l1 = new Line2d(m_ps[2] + vv * _BF, v);
            var l2 = new List<Point2d>(2);
            var b = l1.IntersectPoint(new Line2d(Vector2d.XAxis, new Point2d(c.X, c.Y - _BF - 10)));
            var d = l1.IntersectPoint(new Line2d(Vector2d.XAxis, m_ps[3]));

            var len = (b - d).Length();
            // If the slope between the underside and the top face is shorter than the anchorage,
            // the bar runs to the top. It then gets a horizontal leftward leg of the shortfall,
            // but never less than 50. Otherwise it stops a full anchorage length up the slope past
            // the underside.
            if (a2 > len)
            {
                var add = Math.Max(50, (int)(a2 - len));
                btg = new double[] { -1, 0, add };
                l2.Add(b);
            }
            else
            {
                d -= v * a2;
                l2.Add(d);
            }

            d = l1.IntersectPoint(new Line2d(new Point2d(0, _BF), Vector2d.XAxis));
            // At the bottom the bar meets y = _BF. If that point lies beyond the right end, it is
            // clipped to the vertical through m_ps[0]. If it falls more than two covers short of
            // the end, a horizontal leg is added that reaches the end less the cover.
            if (d.X > m_ps[0].X)
            {
                d = l1.IntersectPoint(new Line2d(m_ps[0], Vector2d.YAxis));
                l2.Add(d);
            }
            else
            {
                l2.Add(d);
                var ls = m_ps[0].X - _BF * 2;
                if (d.X < ls)
                    bbg = new double[] { 1, 0, m_ps[0].X - d.X - _BF };
            }

            bps = l2.ToArray();

            //yi
            var ps = new Point2d(-_tlw / 2 + _BF, c.Y - _tbh + _BF);
            l1 = new Line2d(Vector2d.XAxis, ps);

            b = l1.IntersectPoint(new Line2d(v, m_ps[3]));
            d = l1.IntersectPoint(new Line2d(v, m_ps[1] - vv * (_BF + 10)));
            len = d.X - b.X;

            // It must run an anchorage length past the soffit crossing b. If the stair's top
            // surface (d, cover + 10 inside) comes first, the bar stops there and continues down
            // the slope by the shortfall, at least 50.
            if (a2 > len)
            {
                var add = Math.Max(50, (int)(a2 - len));
                bbg2 = new double[] { v.X, v.Y, add };
                b = d;
            }
            else
            {
                b.X += a2;
            }
            bps2 = new Point2d[] { ps, b };

            //t
            l1 = new Line2d(v, m_ps[1] - vv * _BF);
            ps = new Point2d(-_tlw + _BF, c.Y - _BF);
            b = l1.IntersectPoint(new Line2d(Vector2d.XAxis, ps));
            d = l1.IntersectPoint(new Line2d(Vector2d.XAxis, new Point2d(m_ps[0].X, m_ps[0].Y + _BF + 10)));

            // A horizontal end leg is added only when the gap to the right end is at least 50 plus
            // the cover. Otherwise the end is clipped to the vertical through m_ps[0] if it
            // overshoots.
            if (d.X < m_ps[0].X)
            {
                if (m_ps[0].X - d.X >= 50 + _BF)
                    tbg = new double[] { 1, 0, m_ps[0].X - d.X - _BF };
            }
            else
            {
                if (d.X > m_ps[0].X)
                    d = l1.IntersectPoint(new Line2d(Vector2d.YAxis, new Point2d(m_ps[0].X, m_ps[0].Y + _BF)));
            }
            // The top bar always starts with a downward leg of 15 diameters, for example 210 for a
            // 14 bar.
            ttg = new double[] { 0, -1, 15 * tzj };
            tps = new Point2d[] { ps, b, d };
        }
        /// <summary>
        /// Builds one schedule row for a bent bar. It holds a header of text columns, the points as
        /// integer pairs, the segment lengths through GetLen_1, and a closing "0" column. The
        /// points are shifted so that the lowest X and Y across every point, extensions included,
        /// become the origin, and Y is negated.
        /// </summary>
        ArrayList getJing(Point2d[] bps, double[] tg, double[] bg, int sl, JB_ZJ jb, string bz, bool ist)
        {
            var sl2 = new List<string>();
            var ps = new List<Point2d>();

            double ax = bps[0].X, ay = bps[0].Y;
            if (tg != null)
            {
                ps.Add(bps[0] + new Vector2d(tg[0], tg[1]) * tg[2]);
                sl2.Add(GetLen_1((int)tg[2], false).ToString());
                ax = Math.Min(ax, ps[0].X);
                ay = Math.Min(ay, ps[0].Y);
            }

            ps.AddRange(bps);
            // Every bar point is included in the minimum.
            foreach (var bp in bps)
            {
                ax = Math.Min(ax, bp.X);
                ay = Math.Min(ay, bp.Y);
            }
            // Lengths are taken for the first two segments only, which covers the two or three
            // points every bar here has, plus the extension lengths.
            sl2.Add(GetLen_1((int)(bps[0] - bps[1]).Length(), false).ToString());
            if (bps.Length > 2)
            {
                sl2.Add(GetLen_1((int)(bps[1] - bps[2]).Length(), false).ToString());
            }
            if (bg != null)
            {
                ps.Add(bps.Last() + new Vector2d(bg[0], bg[1]) * bg[2]);
                sl2.Add(GetLen_1((int)bg[2], false).ToString());

                ax = Math.Min(ax, ps.Last().X);
                ay = Math.Min(ay, ps.Last().Y);
            }

            var dd = new int[ps.Count * 2];
            var j = 0;
            var ooo = new Vector2d(ax, ay);
            for (int i = 0; i < ps.Count; i++)
            {
                ps[i] -= ooo;
                dd[j++] = (int)ps[i].X;
                dd[j++] = -(int)ps[i].Y;
            }
            return new ArrayList
            {
                new string[] { "", "CAD", "", jb.ToString(), sl.ToString(), bz, "" },
                dd,
                sl2.ToArray(),
                new string[] { "0" }
            };
        }
        public List<object> WriteSheet()
        {
            var fl = new List<object>();

            var len = _bw - _BF * 2;
            // Bars are counted across the section width less both covers.
            var sl = GetSL(len, (int)B_jj.JJ, 0.3);
            Point2d[] tps = null;
            double[] ttg = null;
            double[] tbg = null;
            Point2d[] bps = null;
            double[] btg = null;
            double[] bbg = null;
            Point2d[] blps = null;
            double[] bltg = null;
            double[] blbg = null;

            // Recomputes the bar shapes with the extra bar diameter as both sizes, into locals, so
            // the cached fields stay as drawn. The argument order puts the sloping bottom bar in
            // blps and the flat-part bar in bps. The computation reads m_ps, so Draw must have run
            // first.
            Jishan(ref tps, ref ttg, ref tbg, ref blps, ref bltg, ref blbg, ref bps, ref btg, ref bbg,
                   (int)J_jj.ZJ, (int)J_jj.ZJ);

            // When the extra bar differs from the bottom bar, two of the regular bottom bars are
            // replaced by two extra bars at each bottom position.
            if (J_jj != B_jj.JBZJ) sl -= 2;
            if (sl > 0)
            {
                fl.Add(getJing(_BJ_PT, _BJ_TG, _BJ_BG, sl, B_jj.JBZJ, "下底筋@" + B_jj.JJ.ToString(), false));
                fl.Add(getJing(_BJ_PT2, _BJ_TG2, _BJ_BG2, sl, B_jj.JBZJ, "上底筋@" + B_jj.JJ.ToString(), false));
            }
            if (J_jj != B_jj.JBZJ)
            {
                fl.Add(getJing(blps, bltg, blbg, 2, J_jj, "底加筋", false));
                fl.Add(getJing(bps, btg, bbg, 2, J_jj, "底加筋", false));
            }

            sl = GetSL(len, (int)T_jj.JJ, 0.3);
            if (J_jj != T_jj.JBZJ) sl -= 2;
            if (sl > 0)
            {
                fl.Add(getJing(_TJ_PT, _TJ_TG, _TJ_BG, sl, T_jj.JBZJ, "面筋@" + T_jj.JJ.ToString(), false));
            }

            if (J_jj != T_jj.JBZJ)
            {
                fl.Add(getJing(tps, ttg, tbg, 2, J_jj, "面加筋", true));
            }
            // Distribution bar count: those spaced along the slab soffit between the top-riser
            // foot and the bottom corner, plus those spaced along the flat part up to x =
            // m_ps[3].X, each doubled.
            sl = GetSL((int)(m_ps[0] - m_ps[1]).Length(), (int)F_jj.JJ, 0.3) * 2;
            sl += GetSL((int)m_ps[3].X, (int)F_jj.JJ, 0.3) * 2;
            var hlen = _bh - _BF * 2;
            // Above 30 the bar is listed as a bent shape with legs hlen and length len. Otherwise
            // it is a straight bar of length len.
            if (hlen > 30)
            {
                fl.Add(new string[] { "", "10202", hlen + ";" + len + ";" + hlen, F_jj.JBZJ.ToString(), sl.ToString(), "分步筋@" + F_jj.JJ.ToString(), "" });
            }
            else
            {
                fl.Add(new string[] { "", "10000", (len).ToString(), F_jj.JBZJ.ToString(), sl.ToString(), "分步筋@" + F_jj.JJ.ToString(), "" });
            }

            if (fl.Count == 0) return null;

            // The first row may be a plain string array or a getJing ArrayList whose first element
            // is the header. Either way its column 0 takes the name, for example "CTb<3>" for
            // three members.
            if (fl[0] is string[])
                ((string[])fl[0])[0] = _name + (_jansl > 1 ? ("<" + _jansl + ">") : "");
            else
                ((string[])((ArrayList)fl[0])[0])[0] = _name + (_jansl > 1 ? ("<" + _jansl + ">") : "");

            if (_jansl > 1)
            {
                // Each row's count column gets the member count appended, so "12" becomes "12*3".
                for (int i = 0; i < fl.Count; i++)
                {
                    if (fl[i] is string[])
                    {
                        var fr = (string[])fl[i];
                        fr[4] += "*" + _jansl;
                    }
                    else
                    {
                        var fr = ((string[])((ArrayList)fl[i])[0]);
                        fr[4] += "*" + _jansl;
                    }
                }
            }
            return fl;
        }

        public override void WriteFiele(Snow.SnowFile f)
        {
            base.WriteFiele(f);
            // The Int16 is a format marker. ReadFiele reads and ignores it, and the fields that
            // follow must be read back in exactly this order and with these types.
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
            f.WriteInt32(_tbw);
            f.WriteInt32(_bh);
            f.WriteInt32(_bw);
            f.WriteFloat(_buw);
            // A length byte precedes the riser heights, so one or two floats follow.
            f.WriteByte((byte)_buh.Length);
            f.WriteFloat(_buh[0]);
            if (_buh.Length > 1) f.WriteFloat(_buh[1]);
            B_jj.Write(f);
            T_jj.Write(f);
            J_jj.Write(f);
            F_jj.Write(f);
        }

        public override void ReadFiele(Snow.SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            _point = f.ReadPoint2d();
            _name = f.ReadString();
            Lae = f.ReadString();
            _jansl = (int)f.ReadInt32();
            _busl = (int)f.ReadInt32();
            _BF = (int)f.ReadInt32();
            _tlw = (int)f.ReadInt32();
            _tlh = (int)f.ReadInt32();
            _tbh = (int)f.ReadInt32();
            _tbw = (int)f.ReadInt32();
            _bh = (int)f.ReadInt32();
            _bw = (int)f.ReadInt32();

            _buw = f.ReadFloat();
            var len = f.ReadByte();
            // Only lengths 1 and 2 are read. For any other byte value _buh keeps its current
            // value.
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

        public override void Transform(Matrax3d m)
        {
            _point = _point.Transform(m);
        }

        public static void __DrawStairsMember_CTb(Editor e)
        {
            var entity = new StairsMember_CTb();
            // The jig previews the new entity while the user picks the insertion point. Any status
            // other than Ok cancels without adding anything.
            var p1 = e.GetPoint("指插入点", new PlaceEntityJig(entity));
            if (p1.Status != PromptStatus.Ok) return;
            entity._point = p1.Value.To2d();

            //Record Op
            e.StartRecord();
            e.AddEntity(entity, true);
            e.EndRecord();
        }
    }
}
