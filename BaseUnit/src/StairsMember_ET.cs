/*
 * Models a two-flight plate stair with end supports: it computes the outline, reinforcing bars and
 * bar lengths from step, support and cover settings, draws them with editable dimensions and
 * labels, and exports a bar schedule. Jishan is the single place that derives geometry. It fills
 * m_ps, the bar polylines, text points and lengths from _BU, _LW, _TB, _GJ, _BF, Lae and
 * is_zhimao. ReceiveInput and the checkbox grip change those settings and then call Jishan again.
 * Draw calls Jishan lazily, and WriteSheet and GetGripPoints read its arrays without recomputing
 * them, so those arrays must already be filled. WriteFiele and ReadFiele persist the settings in
 * the same fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Grand;
using Snow;
using BaseLib;
using System.Windows.Forms;
using System.Drawing;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;

namespace BaseUnit
{
    /// <summary>
    /// 板式楼梯 ET节点
    /// </summary>
    public class StairsMember_ET: Entity
    {
        /// <summary>
        /// DrawString alignment (horizontal, on the baseline)
        /// </summary>
        enum TextAlignm
        {
            /// <summary>
            /// Values are cast to int and passed as the alignment argument of g.DrawString.
            /// </summary>
            LEFT = 0,
            CENTER = 1,
            RIGHT = 2
        }
        /// <summary>
        /// Nesting ARROW inside Dim lets Draw write Dim.ARROW.ARROW when it sets ddt.ArrowType.
        /// </summary>
        static class Dim
        {
            /// <summary>
            /// DimType.ArrowType: 1 draws arrowheads
            /// </summary>
            public enum ARROW
            {
                ARROW = 1
            }
        }
        /// <summary>
        /// Drawn as the title under the stair, and it prefixes the first schedule row in
        /// WriteSheet.
        /// </summary>
        string _name = "ET";
        /// <summary>
        /// Insertion point; Draw translates by it, so every point in m_ps and the bar arrays is
        /// relative to it.
        /// </summary>
        Point2d _point;
        /// <summary>
        /// Expression in d that Exp.Eval evaluates with d bound to a bar's ZJ value; the result is
        /// the required extension ss used in Jishan.
        /// </summary>
        string Lae = "35*d";
        /// <summary>
        /// Offset of every bar from the concrete faces; ReceiveInput keeps it between 10 and 50 and
        /// at most _TB[0] / 2.
        /// </summary>
        int _BF = 20;
        /// <summary>
        /// Multiplier appended as "*n" to schedule counts when greater than 1, and as "&lt;n&gt;"
        /// to the name.
        /// </summary>
        int _jansl = 1;
        /// <summary>
        /// Toggled by the checkbox grip; it selects how the top bar m_jps4 ends at the upper
        /// support in Jishan.
        /// </summary>
        bool is_zhimao =false;
        /// <summary>
        /// 0 单阶级长,1 单阶级高,2 梯级数,3 单阶踏步长,4单阶踏步高,5 梯级数,6 梯板长
        /// </summary>
        float[] _BU = new float[]{280,150,3, 280,150,4,1200};
        /// <summary>
        /// 底层栏板上下,中间折板左右长
        /// </summary>
        int[] _LW = new int[]{200, 400,200,400};
        /// <summary>
        /// With the defaults, m_ps[1] lies about 136 below m_ps[11], because Jishan turns _TB[0]
        /// into a vertical drop with the slope factor.
        /// </summary>
        int[] _TB = new int[] { 120,120,120,1500}; //底筋,盖筋,分布筋位置0,下筋离端1,上筋离端 2,板高度3
        /// <summary>
        /// Index 0 feeds the 底筋 bars m_jps1 and m_jps2, index 1 feeds the 盖筋 bars m_jps3 and
        /// m_jps4, and index 2 feeds the 分布筋 count in WriteSheet.
        /// </summary>
        JB_ZJ_JJ[] _GJ = new JB_ZJ_JJ[] { "C10@150", "C10@150", "C8@200" };


        /// <summary>
        /// Writes format version 1 after the base data; ReadFiele must read the fields back in
        /// exactly this order.
        /// </summary>
        public override void WriteFiele(Snow.SnowFile f)
        {
            base.WriteFiele(f);
            f.WriteInt16(1);
            f.WritePoint2d(_point);
            f.WriteString(_name);
            f.WriteString(Lae);
            f.WriteBool(is_zhimao);
            f.WriteInt32(_jansl);
            f.WriteInt32(_BF);
            f.WriteInt32(_LW[0]);
            f.WriteInt32(_LW[1]);
            f.WriteInt32(_LW[2]);
            f.WriteInt32(_LW[3]);
            f.WriteInt32(_TB[0]);
            f.WriteInt32(_TB[1]);
            f.WriteInt32(_TB[2]);
            f.WriteInt32(_TB[3]);
            f.WriteFloat(_BU[0]);
            f.WriteFloat(_BU[1]);
            f.WriteFloat(_BU[2]);
            f.WriteFloat(_BU[3]);
            f.WriteFloat(_BU[4]);
            f.WriteFloat(_BU[5]);
            f.WriteFloat(_BU[6]);
            _GJ[0].Write(f);
            _GJ[1].Write(f);
            _GJ[2].Write(f);

        }

        public override void ReadFiele(Snow.SnowFile f)
        {
            base.ReadFiele(f);
            // A version newer than 1 stops reading and leaves the defaults. Version 0 data has no
            // is_zhimao flag, so the check below skips that read.
            int ver = f.ReadInt16();
            if (ver > 1)
                return;
            _point = f.ReadPoint2d();
            _name = f.ReadString();
            Lae = f.ReadString();
            if (ver > 0)
                is_zhimao = f.ReadBool();
            _jansl = f.ReadInt32();
            _BF = f.ReadInt32();
            _LW[0] = f.ReadInt32();
            _LW[1] = f.ReadInt32();
            _LW[2] = f.ReadInt32();
            _LW[3] = f.ReadInt32();
            _TB[0] = f.ReadInt32();
            _TB[1] = f.ReadInt32();
            _TB[2] = f.ReadInt32();
            _TB[3] = f.ReadInt32();
            _BU[0] = f.ReadFloat();
            _BU[1] = f.ReadFloat();
            _BU[2] = f.ReadFloat();
            _BU[3] = f.ReadFloat();
            _BU[4] = f.ReadFloat();
            _BU[5] = f.ReadFloat();
            _BU[6] = f.ReadFloat();
            _GJ[0] = JB_ZJ_JJ.Read(f);
            _GJ[1] = JB_ZJ_JJ.Read(f);
            _GJ[2] = JB_ZJ_JJ.Read(f);
        }


        /// <summary>
        /// Horizontal run of the lower flight: tread times tread count, 280 * 3 = 840 with the
        /// defaults.
        /// </summary>
        private float X_1
        {
            get { return _BU[0] * _BU[2]; }
        }
        private float X_2
        {
            // Adds the middle plate length _BU[6]: 840 + 1200 = 2040, the x where the upper flight
            // starts.
            get { return X_1 + _BU[6]; }
        }
        private float X_3
        {
            // End of the upper flight: 2040 + 280 * 4 = 3160.
            get { return X_2 + _BU[3] * _BU[5]; }
        }
        private float Y_1
        {
            // The lower flight has one more riser than treads, so its rise is 150 * (3 + 1) = 600
            // above the support height _LW[1]; with the defaults Y_1 = 1000.
            get { return _LW[1] + _BU[1] * (_BU[2] + 1); }
        }
        private float Y_2
        {
            // Upper flight rise, likewise risers = treads + 1: 1000 + 150 * 5 = 1750.
            get { return Y_1 + _BU[4] * (_BU[5] + 1); }
        }
        private Vector2d Vector1
        {
            // Unit direction of the lower flight's pitch line, from one tread and one riser;
            // Jishan uses it and its normal for the slab underside and bar offsets.
            get { return new Vector2d(_BU[0], _BU[1]).Normal(); }
        }
        private Vector2d Vector2
        {
            get { return new Vector2d(_BU[3], _BU[4]).Normal(); }
        }


        /// <summary>
        /// Draws in local coordinates inside PushMatrix/PopMatrix. Exceptions are swallowed by the
        /// empty catch, so PopMatrix still runs after a failure. Each g.EditText(n) call precedes
        /// an item whose number matches a case handled in ReceiveInput.
        /// </summary>
        public override void Draw(Snow.Geometry g)
        {
            if (m_ps == null)
                Jishan();
            DimType ddt = new DimType();
            ddt.ArrowType = (int)Dim.ARROW.ARROW;
            ddt.TextHeight = 100;
            ddt.ArrowSize = 50;
            double ha = Math.PI / 2;
            g.PushMatrix();
            try
            {
                g.Translated(_point.To3d());
                //阶级踏步图形
                double x = m_ps[11].X;
                double y = m_ps[11].Y;
                // Each pass draws a riser then a tread, and one more riser follows the loop. This
                // gives _BU[2] treads and _BU[2] + 1 risers, matching Y_1.
                for (int i = 0; i < _BU[2]; i++)
                {
                    g.DrawLine(x, y, x, y + _BU[1]);
                    y += _BU[1];
                    g.DrawLine(x, y, x + _BU[0], y);
                    x += _BU[0];
                }
                g.DrawLine(x, y, x, y + _BU[1]);
                x = m_ps[8].X;
                y = m_ps[8].Y;
                for (int i = 0; i < _BU[5]; i++)
                {
                    g.DrawLine(x, y, x, y + _BU[4]);
                    y += _BU[4];
                    g.DrawLine(x, y, x + _BU[3], y);
                    x += _BU[3];
                }
                g.DrawLine(x, y, x, y + _BU[4]);
                g.DrawLine(m_ps[10], m_ps[8]);
                g.DrawLine(m_ps[0], m_ps[1]);
                g.DrawLine(m_ps[1], m_ps[2]);
                g.DrawLine(m_ps[2], m_ps[3]);
                g.DrawLine(m_ps[3], m_ps[4]);
                g.DrawLine(m_ps[4], m_ps[5]);
                // Outlines the supports beyond both ends: _LW[2] wide at the upper end and _LW[0]
                // wide at the lower end, each stepped down by 100.
                Point2d p = m_ps[6] + Vector2d.XAxis * _LW[2];
                g.DrawLine(m_ps[6], p + Vector2d.XAxis * _LW[2]);
                p -= Vector2d.YAxis * 100;
                g.DrawLine(p, p + Vector2d.XAxis * _LW[2]);
                g.DrawLine(p, m_ps[5] + Vector2d.XAxis * _LW[2]);
                g.DrawLine(m_ps[5], m_ps[5] + Vector2d.XAxis * _LW[2]);
                p = m_ps[11] - Vector2d.XAxis * _LW[0];
                g.DrawLine(m_ps[11], p - Vector2d.XAxis * _LW[0]);
                p -= Vector2d.YAxis * 100;
                g.DrawLine(p, p - Vector2d.XAxis * _LW[0]);
                g.DrawLine(p, m_ps[0] - Vector2d.XAxis * _LW[0]);
                g.DrawLine(m_ps[0], m_ps[0] - Vector2d.XAxis*_LW[0]);
                #region 尺寸标注
                g.EditText(1);
                // The horizontal dimension chain runs along y = -100 with its dimension line at
                // -300. The two flight dimensions override the text with "tread x count = total",
                // e.g. "280x3=840".
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(-_LW[0], -100), new Point2d(m_ps[0].X, -100), new Point2d(m_ps[0].X, -300));
                g.EditText(12);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(m_ps[0].X, -100), new Point2d(m_ps[10].X, -100), new Point2d(m_ps[10].X, -300), _BU[0] + "x" + _BU[2] + "=" + (_BU[0] * _BU[2]));
                g.EditText(9);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(m_ps[10].X, -100), new Point2d(m_ps[8].X, -100), new Point2d(m_ps[8].X, -300));
                g.EditText(13);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(m_ps[8].X, -100), new Point2d(m_ps[6].X, -100), new Point2d(m_ps[6].X, -300), _BU[3] + "x" + _BU[5] + "=" + (_BU[3] * _BU[5]));
                g.EditText(3);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(m_ps[6].X, -100), new Point2d(m_ps[6].X + _LW[2], -100), new Point2d(m_ps[6].X + _LW[2], -300));
                // The vertical dimensions sit 100 left of the lower support. They are rotated by
                // ha (90°), and their text uses the riser count, count + 1.
                x = m_ps[0].X - _LW[0] - 100;
                g.EditText(2);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(x, m_ps[0].Y), new Point2d(x, m_ps[11].Y), new Point2d(x - 300, m_ps[11].Y), null, ha);
                g.EditText(14);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(x, m_ps[11].Y), new Point2d(x, m_ps[9].Y), new Point2d(x - 300, m_ps[9].Y), _BU[1] + "x" + (_BU[2] + 1) + "=" + (_BU[1] * (_BU[2] + 1)), ha);
                g.EditText(15);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(x, m_ps[8].Y), new Point2d(x, m_ps[6].Y), new Point2d(x - 300, m_ps[6].Y), _BU[4] + "x" + (_BU[5] + 1) + "=" + (_BU[4] * (_BU[5] + 1)), ha);
                x = m_ps[5].X + _LW[2] + 100;
                g.EditText(4);
                Snow.Geometry.DrawRotatedDim(g, ddt, new Point2d(x, m_ps[5].Y), new Point2d(x, m_ps[6].Y), new Point2d(x + 300, m_ps[6].Y), null, ha);
                #endregion
                #region 绘制钢筋直观图
                Color bak_c = g.GetColor();
                g.SetColor(255, 0, 0);
                // Bars are drawn in red, and the previous colour is restored afterwards. The
                // length labels come from _len, which Jishan computes; labels 0 and 2 are rotated
                // to the flight angles.
                g.DrawPolyline(m_jps1, 10, false);
                g.DrawPolyline(m_jps2, 10, false);
                g.DrawPolyline(m_jps3, 10, false);
                g.DrawPolyline(m_jps4, 10, false);
                g.DrawString(_len[0].ToString(), m_txtps[0].To3d(), 100, _angle1, 0.7);
                g.DrawString(_len[1].ToString(), m_txtps[1].To3d(), 100, 0, 0.7);
                g.DrawString(_len[2].ToString(), m_txtps[2].To3d(), 100, _angle2, 0.7);

                g.DrawString(_len[3].ToString(), m_txtps[3].To3d(), 100, _angle1, 0.7,(int)TextAlignm.LEFT);
                g.DrawString(_len[4].ToString(), m_txtps[4].To3d(), 100, 0, 0.7, (int)TextAlignm.LEFT);
                g.DrawString(_len[5].ToString(), m_txtps[5].To3d(), 100, _angle2, 0.7, (int)TextAlignm.LEFT);
                g.SetColor(bak_c);
                ddt.ArrowSize = ddt.BorderLen = ddt.LineLen = 20;
                Vector2d v1 = Vector1;
                Vector2d v1n = v1.Rotate90();
                Vector2d v2 = Vector2;
                Vector2d v2n = v2.Rotate90();
                g.EditText(5);
                // Small dimensions show the cover values _TB[0..2]: perpendicular to the lower
                // flight, vertically at the middle plate, and perpendicular to the upper flight.
                Snow.Geometry.DrawRotatedDim(g, ddt, m_ps[1] + v1n * _TB[0], m_ps[1], m_ps[1] + v1 * 200, null, _angle1 + ha);
                g.EditText(6);
                Snow.Geometry.DrawRotatedDim(g, ddt, m_ps[2] + Vector2d.YAxis * _TB[1], m_ps[2], m_ps[2] + Vector2d.XAxis * 200, null, ha);
                g.EditText(7);
                Snow.Geometry.DrawRotatedDim(g, ddt, m_ps[3] + v2n * _TB[2], m_ps[3], m_ps[3] + v2 * 200, null, _angle1 + ha);

                // Labels are drawn right-aligned and values left-aligned at the same point, so
                // each caption ends where its editable value begins. Rows step down by 180 from
                // 150 below the top.
                p =new Point2d(150, m_ps[6].Y - 150);
                g.DrawString("板宽:",p.To3d(),150,0,0.9,(int)TextAlignm.RIGHT);
                g.EditText(8);
                g.DrawString(_TB[3].ToString(), p.To3d(), 150, 0, 0.7, (int)TextAlignm.LEFT);
                p.Y -= 180;
                g.DrawString("底筋:", p.To3d(), 150, 0, 0.9, (int)TextAlignm.RIGHT);
                g.EditText(16);
                g.DrawString(_GJ[0].RepString, p.To3d(), 150, 0, 0.7, (int)TextAlignm.LEFT);
                p.Y -= 180;
                g.DrawString("盖筋:", p.To3d(), 150, 0, 0.9, (int)TextAlignm.RIGHT);
                g.EditText(17);
                g.DrawString(_GJ[1].RepString, p.To3d(), 150, 0, 0.7, (int)TextAlignm.LEFT);
                p.Y -= 180;
                g.DrawString("分布筋:", p.To3d(), 150, 0, 0.9, (int)TextAlignm.RIGHT);
                g.EditText(18);
                g.DrawString(_GJ[2].RepString, p.To3d(), 150, 0, 0.7, (int)TextAlignm.LEFT);
                // The title block is centred under the whole stair at x = X_3 / 2, with 1580 for
                // the defaults.
                x = X_3 / 2;
                y = -600;
                g.EditText(19);
                g.DrawString(_name, new Point3d(x, y), 200, 0, 1, (int)TextAlignm.CENTER);
                y -=150;
                g.DrawString("构件数量：", new Point3d(x-500, y), 100, 0, 1, (int)TextAlignm.RIGHT);
                g.EditText(10);
                g.DrawString(_jansl.ToString(), new Point3d(x - 500, y), 100, 0, 1, (int)TextAlignm.LEFT);

                g.DrawString("保护层：", new Point3d(x , y), 100, 0, 1, (int)TextAlignm.RIGHT);
                g.EditText(11);
                g.DrawString(_BF.ToString(), new Point3d(x, y), 100, 0, 1, (int)TextAlignm.LEFT);

                g.DrawString("锚固长度：", new Point3d(x + 700, y), 100, 0, 1, (int)TextAlignm.RIGHT);
                g.EditText(20);
                g.DrawString(Lae.ToString(), new Point3d(x+700, y), 100, 0, 1, (int)TextAlignm.LEFT);
                #endregion
            }
            catch { }
            g.PopMatrix();
        }

        /// <summary>
        /// data carries the edit number from g.EditText in Draw. Values 1–4 set _LW (at least 100).
        /// Values 5–8 set _TB (at least 50, and at most 500 except for the board width at 8). Value
        /// 9 sets the plate length, 10 the count and 11 the cover. Values 12–15 take "A x B" step
        /// text, 16–18 take bar specs, 19 the name and 20 the Lae expression. Any accepted value
        /// triggers Jishan; a rejected one returns false and changes nothing.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            int n = (int)data;
            if (n > 0 && n < 12)
            {
                // Numeric inputs take the absolute value truncated to int, so "-250.7" is stored
                // as 250.
                int v = (int)Math.Abs(Text.Val(txt));
                if (n < 5)
                {
                    if (v < 100)
                        return false;
                    else
                        _LW[n - 1] = v;
                }
                else if (n < 9)
                {
                    if (v < 50 || (n != 8 && v > 500))
                        return false;
                    else
                        _TB[n - 5] = v;
                }
                else if (n == 9)
                {
                    if (v < 200)
                        return false;
                    else
                        _BU[6] = v;
                }
                else if (n == 10)
                {
                    if (v < 1)
                        return false;
                    _jansl = v;
                }
                else if (n == 11)
                {
                    // With _TB[0] = 120 the cap is 50; if _TB[0] were 60, covers above 30 would be
                    // rejected.
                    if (v < 10 || v > 50 || v > _TB[0] / 2)
                        return false;
                    _BF = v;
                }

            }
            else if (n < 16)
            {
                // Accepts a decimal A and an integer B separated by x, X or *, e.g. "150x4". A
                // must be 100–400 and B 2–50.
                string pattern = @"(?<A>\d+(\.\d+)?)\s*[xX*]\s*(?<B>\d+)";
                if (!System.Text.RegularExpressions.Regex.IsMatch(txt, pattern))
                    return false;
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(txt, pattern);
                float A = (float)Text.Val(m.Groups["A"].Value);
                int B = (int)Text.Val(m.Groups["B"].Value);
                if (A > 400 || A < 100 || B > 50 || B < 2)
                    return false;
                if (n == 12)
                {
                    _BU[0] = A;
                    _BU[2] = B;
                }
                else if (n == 13)
                {
                    _BU[3] = A;
                    _BU[5] = B;
                }
                else if (n == 14)
                {
                    _BU[1] = A;
                    // Height dimensions show the riser count, which is one more than the tread
                    // count. So "150x4" stores riser 150 with 3 treads.
                    _BU[2] = B - 1;
                }
                else if (n == 15)
                {
                    _BU[4] = A;
                    _BU[5] = B - 1;
                }
            }
            else if (n < 19)
            {
                txt = JB.Replace(txt,true);
                JB_ZJ_JJ? jj = JB_ZJ_JJ.Extract(ref txt, false);
                if (!jj.HasValue)
                    return false;
                else
                    _GJ[n - 16] = jj.Value;
            }
            else if (n == 19)
            {
                if (string.IsNullOrWhiteSpace(txt))
                    return false;
                _name = txt.Trim();
            }
            else if (n == 20)
            {
                // The expression is test-evaluated with d = 10, and one that yields 0 is rejected.
                // The trimmed text itself is kept, so it is re-evaluated against the real bar
                // values in Jishan.
                int v = (int)Exp.Eval(txt, false, "d", 10);
                if (v == 0)
                    return false;
                Lae = txt.Trim();
            }
            else
                return false;
            Jishan();
            return true;
        }
        public override void GetGripPoints(List<Grip> grips)
        {
            // The grip position adds _point because m_ps is local. Data 1 identifies it in
            // MoveGripPoints. This reads m_ps, so Jishan must already have run.
            CheckBoxGrip g = new CheckBoxGrip(new Point2d(m_ps[6].X + _point.X, m_ps[6].Y + _point.Y +100), "盖筋直锚", 100, is_zhimao, (int)1, false);
            grips.Add(g);
        }

        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            if (g is CheckBoxGrip)
            {
                CheckBoxGrip cg = g as CheckBoxGrip;
                // Only the grip tagged 1 flips is_zhimao, and it rebuilds the bars so the top
                // bar's end shape follows.
                if ((int)cg.Data == 1)
                {
                    is_zhimao = cg.Checked;
                    Jishan();
                }
            }
        }
        /// <summary>
        /// Outline points from Jishan. Index 0 is the origin. Index 11 (0, _LW[1]) is where the
        /// lower steps start; 10 and 9 lie on Y_1; 8 (X_2, Y_1) starts the upper steps; 6 (X_3,
        /// Y_2) is the top; 7 is one riser below 6; 5 is _LW[3] below 6. Indices 1, 2, 3 and 4 are
        /// the slab underside corners.
        /// </summary>
        Point2d[] m_ps;
        Point2d[] m_jps1;
        Point2d[] m_jps2;
        Point2d[] m_jps3;
        Point2d[] m_jps4;
        double _angle1;
        double _angle2;
        Point2d[] m_txtps;
        int[] _len;
        /// <summary>
        /// Rebuilds every derived array from the settings. Bars 1 and 2 use ss from _GJ[0], and
        /// bars 3 and 4 use ss from _GJ[1]. At each bend it measures the bar length already inside
        /// the crossing part and extends the tail by max(ss - that length, 50). For example, ss =
        /// 350 with 200 already inside gives 150, and 400 inside gives only 50.
        /// </summary>
        void Jishan()
        {
            m_ps = new Point2d[12];
            Vector2d v1 = Vector1;
            Vector2d v1n = v1.Rotate90();
            Vector2d v2 = Vector2;
            Vector2d v2n = v2.Rotate90();
            _angle1 = v1.Angle();
            _angle2 = v2.Angle();
            // Dividing by the vertical component of the unit normal turns a thickness measured
            // perpendicular to the flight into a vertical drop. For 280×150 steps the factor is
            // about 1.134 in magnitude, so 120 becomes about 136.
            double v1l = 1 / (v1n * Vector2d.YAxis);
            double v2l = 1 / (v2n * Vector2d.YAxis);
     
            m_ps[0] = new Point2d();
            m_ps[8] = new Point2d(X_2, Y_1);
            m_ps[6] = new Point2d(X_3, Y_2);
            m_ps[7] = new Point2d(X_3, Y_2 - _BU[4]);
            m_ps[4] = new Point2d(X_3, m_ps[7].Y - v2l * _TB[2]);
            m_ps[5] = new Point2d(X_3, m_ps[6].Y - _LW[3]);
            m_ps[1] = new Point2d(0, _LW[1] - v1l * _TB[0]);
            // The underside of the middle plate lies _TB[1] below Y_1. Corners 2 and 3 are where
            // that horizontal meets the lower and upper flight undersides.
            m_ps[2] = new Line2d(new Point2d(0, Y_1 - _TB[1]), Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[1],v1));
            m_ps[3] = new Line2d(m_ps[2], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[4], v2));
            m_ps[10] = new Point2d(X_1, Y_1);
            m_ps[9] = new Point2d(X_1 + _BU[0], Y_1);
            m_ps[11] = new Point2d(0, _LW[1]);

            //---下筋-----
            int ss = (int)Exp.Eval(Lae,false,"d",_GJ[0].ZJ);
            m_jps1 = new Point2d[3];
            m_jps1[0] = m_ps[1] + v1n * _BF;
            // Moves the first bottom-bar point along the flight line until it reaches the vertical
            // at x = -_LW[0], the far face of the lower support.
            m_jps1[0] = new Line2d(new Point2d(-_LW[0], 0), Vector2d.YAxis).IntersectPoint(new Line2d(m_jps1[0], v1));//节点竖直方向
            m_jps1[1] = new Line2d(m_jps1[0], v1).IntersectPoint(new Line2d(m_ps[2], Vector2d.XAxis));
            m_jps1[2] = new Line2d(m_jps1[0], v1).IntersectPoint(new Line2d(new Point2d(0, Y_1 -_BF-10), Vector2d.XAxis));
            Vector2d vx = m_jps1[2] - m_jps1[1];
            int len = (int)vx.Length();
            // The bend is moved to where the bar reaches Y_1 - _BF - 10, and a horizontal tail of
            // max(ss - len, 50) is added. Here len is the part between the plate-underside
            // crossing and that level.
            m_jps1[1] = m_jps1[2];
            m_jps1[2] = m_jps1[1] + Vector2d.XAxis * Math.Max(ss- len, 50);
            //-----
            Vector2d v2x = Vector2d.OffSet(new Vector2d(-1, 0), v2) * _BF;
            m_jps2 = new Point2d[4];
            m_jps2[1] = m_ps[3] + v2x;
            m_jps2[2] = new Line2d(m_jps2[1], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[2], v1));
            m_jps2[3] = new Line2d(m_jps2[1], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[9]-v1n *(_BF+10), v1));
            Vector2d vx2 = m_jps2[2] - m_jps2[3];
            len = (int)vx2.Length();
            m_jps2[2] = m_jps2[3];
            m_jps2[3] = m_jps2[2] - v1*Math.Max(ss - len, 50);
            // The start of m_jps2 is extended down the upper flight line to x = X_3 + _LW[2] / 2 +
            // 25, just past the middle of the upper support.
            m_jps2[0] = new Line2d(m_jps2[1], v2).IntersectPoint(new Line2d(new Point2d(X_3 +_LW[2]/2+25,0),Vector2d.YAxis));

            //-----盖筋-----
           ss = (int)Exp.Eval(Lae, false, "d", _GJ[1].ZJ);
           v2x = Vector2d.OffSet(new Vector2d(-1, 0), v1) * _BF;
           m_jps3 = new Point2d[5];
           m_jps3[2] = m_ps[9] - v2x;
           m_jps3[1] = new Line2d(new Point2d(-_LW[0]+_BF, 0), Vector2d.YAxis).IntersectPoint(new Line2d(m_jps3[2], v1));
           // Hooks down by 15 times the ZJ value, clamped at y = 0 so the hook never goes below
           // the base line.
           m_jps3[0] = m_jps3[1] - Vector2d.YAxis * (_GJ[1].ZJ * 15);
           if (m_jps3[0].Y < 0)
               m_jps3[0].Y = 0;//锚固长度不够退而其次
           m_jps3[3] = new Line2d(m_jps3[2], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[8], v2));
           m_jps3[4] = new Line2d(m_jps3[2], Vector2d.XAxis).IntersectPoint(new Line2d(m_ps[3]+v2n*(_BF+10), v2));
           Vector2d vx3 = m_jps3[3] - m_jps3[4];
           len = (int)vx3.Length();
           m_jps3[3] = m_jps3[4];
           m_jps3[4] = m_jps3[3] + v2 * Math.Max(ss - len, 50);
           m_jps4 = new Point2d[4];
           m_jps4[1] = m_ps[8] - v2n * _BF;
           m_jps4[1] = new Line2d(m_ps[8], Vector2d.XAxis).IntersectPoint(new Line2d(m_jps4[1], v2));
           m_jps4[0] = new Line2d(new Point2d(0, m_ps[3].Y+_BF+10), Vector2d.XAxis).IntersectPoint(new Line2d(m_jps4[1], v2));
           Vector2d vx4 = m_jps4[0] - m_jps4[1];
           len = (int)vx4.Length();
           m_jps4[1] = m_jps4[0];
           m_jps4[0] = m_jps4[1] - Vector2d.XAxis * Math.Max(ss - len, 50);
           m_jps4[2] = new Line2d(new Point2d(m_ps[6].X + _LW[2]-_BF, 0), Vector2d.YAxis).IntersectPoint(new Line2d(m_jps4[1],v2));
           // Without is_zhimao, the top bar ends at the upper support's far face (minus cover) and
           // hooks down by 15 times ZJ. With it set, the bar runs straight by ss along the upper
           // flight if that stays at least 10 below the top. Otherwise it bends horizontally under
           // the top at cover depth and gets the usual max(ss - len, 50) tail.
           if (!is_zhimao)
               m_jps4[3] = m_jps4[2] - Vector2d.YAxis * (_GJ[1].ZJ * 15);
           else
           {
               Point2d pt = new Line2d(new Point2d(m_ps[6].X, 0), Vector2d.YAxis).IntersectPoint(new Line2d(m_jps4[1], v2));
               Point2d pt1 = pt + v2 * ss;
               if (pt1.Y > m_ps[6].Y - 10)
               {
                   m_jps4[2] = pt;
                   m_jps4[3] = new Line2d(new Point2d(0, m_ps[6].Y - _BF), Vector2d.XAxis).IntersectPoint(new Line2d(m_jps4[1], v2));
                   Vector2d vx5 = m_jps4[2] - m_jps4[3];
                   len = (int)vx5.Length();
                   m_jps4[2] = m_jps4[3];
                   m_jps4[3] = m_jps4[2] + Vector2d.XAxis*Math.Max(ss- len, 50);
               }
               else
                   m_jps4 = new Point2d[] { m_jps4[0], m_jps4[1], pt1 };
           }
           //计算文字中点
           m_txtps = new Point2d[6];
           m_txtps[0] = m_jps1[0].Mid(m_jps1[1]);
           m_txtps[1] = m_jps2[1].Mid(m_jps2[2]);
           m_txtps[2] = m_jps2[0].Mid(m_jps2[1]);
           m_txtps[3] = m_jps3[1].Mid(m_jps3[2]);
           m_txtps[4] = m_jps3[2].Mid(m_jps3[3]);
           m_txtps[5] = m_jps4[1].Mid(m_jps4[2]);
           // Each label point is pushed _BF + 10 off its bar, to opposite sides for the bottom
           // bars (0–2) and the top bars (3–5), so the text clears the line.
           m_txtps[0] -= v1n * (_BF + 10);
           m_txtps[1] -= Vector2d.YAxis * (_BF + 10);
           m_txtps[2] -= v2n * (_BF + 10);
           m_txtps[3] += v1n * (_BF + 10);
           m_txtps[4] += Vector2d.YAxis * (_BF + 10);
           m_txtps[5] += v2n * (_BF + 10);
           _len = new int[6];
           _len[0] =UtilityB.GetLen_1((m_jps1[0] - m_jps1[1]).Length(),true);
           _len[1] =UtilityB.GetLen_1((m_jps2[1] - m_jps2[2]).Length(),true);
           _len[2] =UtilityB.GetLen_1((m_jps2[0] - m_jps2[1]).Length(),true);
           _len[3] =UtilityB.GetLen_1((m_jps3[1] - m_jps3[2]).Length(),true);
           _len[4] =UtilityB.GetLen_1((m_jps3[2] - m_jps3[3]).Length(),true);
           _len[5] =UtilityB.GetLen_1((m_jps4[1] - m_jps4[2]).Length(),true);

        }
 
        /// <summary>
        /// Turns one bar polyline into a schedule entry. Coordinates are made relative to the
        /// bounding box's minimum corner and Y is negated, and each segment length goes through
        /// UtilityB.GetLen_1. The count gets "*_jansl" when more than one member is built.
        /// </summary>
        ArrayList getJing(Point2d[]ps,JB_ZJ_JJ jb,int sl ,string bz)
        {
            Bound2d bd = new Bound2d(ps);            
            int[] xy = new int[ps.Length * 2];
            string[] lens = new string[ps.Length - 1];
            int n = 0;
            for (int i = 0; i < ps.Length; i++)
            {
                xy[n++] = (int)(ps[i].X - bd.X1);
                xy[n++] =-(int)(ps[i].Y - bd.Y1);
                if (i > 0)
                    lens[i - 1] = UtilityB.GetLen_1((ps[i] - ps[i - 1]).Length(), true).ToString();
            }
            return new ArrayList() { 
                new string[]{
                    "","CAD","",jb.JBZJ.ToString(),sl+ (_jansl >1? "*"+_jansl:""),bz,""},
                    xy,lens,new string[]{"0"}
                };
        }

        /// <summary>
        /// 输出明白图
        /// </summary>
        /// <returns></returns>
        public List<object> WriteSheet()
        {
            // Reads m_jps1..m_jps4 and m_ps without calling Jishan, so geometry must already
            // exist. The bar count spans the board width minus cover on both sides: 1500 - 2 * 20
            // = 1460 with the defaults.
            List<object> lit = new List<object>();
            int len = _TB[3] - _BF * 2;
           int  sl = UtilityB.GetSL(len, (int)_GJ[0].JJ, 0.3);//总数
           var jing = getJing(m_jps1,_GJ[0],sl,"底筋@"+_GJ[0].JJ.ToString());
           ((string[])jing[0])[0] = _name + (_jansl > 1 ? "<" + _jansl + ">" : "");
           lit.Add(jing);
           lit.Add(getJing(m_jps2, _GJ[0], sl, "底筋@" + _GJ[0].JJ.ToString()));
            //上下盖筋
            sl = UtilityB.GetSL(len, (int)_GJ[1].JJ, 0.3);//总数           
            lit.Add(getJing(m_jps3, _GJ[1], sl, "下盖筋@" + _GJ[1].JJ.ToString()));
            lit.Add(getJing(m_jps4, _GJ[1], sl, "上盖筋@" + _GJ[1].JJ.ToString()));
            //分布筋
            int lenPer;
            // The distribution bar count sums GetSL over six outline segments, each shortened by
            // 50, then subtracts 4 when the total exceeds 4. Each bar's length is the same 1460
            // span used above.
            Vector2d v = m_ps[1] - m_ps[2];
            lenPer = (int)v.Length();
            sl = UtilityB.GetSL(lenPer-50, (int)_GJ[2].JJ, 0.3);//总数
            v= m_ps[2] - m_ps[3];
            lenPer = (int)v.Length();
            sl += UtilityB.GetSL(lenPer-50, (int)_GJ[2].JJ, 0.3);//总数
            v = m_ps[3] - m_ps[4];
            lenPer = (int)v.Length();
            sl += UtilityB.GetSL(lenPer-50, (int)_GJ[2].JJ, 0.3);//总数
            v = m_ps[11] - m_ps[9];
            lenPer = (int)v.Length();
            sl += UtilityB.GetSL(lenPer-50, (int)_GJ[2].JJ, 0.3);//总数
            v = m_ps[9] - m_ps[8];
            lenPer = (int)v.Length();
            sl += UtilityB.GetSL(lenPer-50, (int)_GJ[2].JJ, 0.3);//总数
            v = m_ps[8] - m_ps[7];
            lenPer = (int)v.Length();
            sl += UtilityB.GetSL(lenPer-50, (int)_GJ[2].JJ, 0.3);//总数
            if (sl > 4)
                sl -= 4;
            lit.Add(new string[]{
                "","10000",len.ToString(),_GJ[2].JBZJ.ToString(),sl+ (_jansl >1? "*"+_jansl:""),"分布筋@"+_GJ[2].JJ.ToString(),""
            });
            return lit;
        }

        public override void Transform(Matrax3d m)
        {
            // Only the insertion point is transformed. The local geometry is not rotated or
            // scaled, since Draw just translates by _point.
            _point = _point.Transform(m);
        }

        /// <summary>
        /// Places a new member with default settings. The jig previews it while picking the
        /// insertion point, and a cancelled pick adds nothing. The addition is wrapped in
        /// StartRecord/EndRecord.
        /// </summary>
        public static void __DrawStairsMember_ET(Editor e)
        {
            StairsMember_ET lr = new StairsMember_ET();
            PromptPointResult r = e.GetPoint("指插入点", new PlaceEntityJig(lr));
            if (r.Status != PromptStatus.OK)
                return;
            lr._point = r.Value.To2d();

            e.StartRecord();
            e.AddEntity(lr, true);
            e.EndRecord();
        }

    }
}
