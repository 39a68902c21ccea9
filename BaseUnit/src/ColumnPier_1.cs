/*
 * Models a column pier as a drawable entity with three parts: a plan of an _xlen by _ylen core
 * with an optional sloped skirt _width wide, a section drawn below the plan, and the reinforcing
 * bars with their labels. Jisuan derives bar counts, lengths and end shapes from the geometry and
 * bar specs and stores them in _xjlen, _yjlen, _xySL, _end, X_end and Y_end. It runs from the
 * constructor and after most accepted edits in ReceiveInput, so Draw and WriteSheet see current
 * values. Each EditText id set in Draw is the id ReceiveInput later receives, so the two must
 * change together. WriteFiele and ReadFiele keep derived fields as well, in one fixed versioned
 * order.
 */
namespace BaseUnit
{
using System;
using System.Collections.Generic;
using Grand;
using BaseLib;
using Snow;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

    //柱墩
    public class ColumnPier_1 : Entity
    {
        /// <summary>
        /// Running Jisuan here gives a fresh pier bar data that fits the default sizes and specs
        /// before it is first drawn or exported.
        /// </summary>
        public ColumnPier_1()
        {
            Jisuan();
        }
        /// <summary>
        /// Insertion point; Draw translates everything by it, and Transform moves only this point.
        /// </summary>
        Point2d _point;
        /// <summary>
        /// _height[1] is the vertical rise of the sloped part (edit id 4) and _height[0] the part
        /// above it (id 5); both feed the slope direction and GaoCa.
        /// </summary>
        private int[] _height={200,400};
        /// <summary>
        /// Horizontal run of the slope beyond the core on each side; 0 removes the outer plan
        /// outline and makes Jisuan use straight end shapes.
        /// </summary>
        private int _width = 400;//底座款
        /// <summary>
        /// Concrete cover, shown under the 保护层 caption; ReceiveInput accepts only 10 to 70, and
        /// every bar is offset from the faces by it.
        /// </summary>
        private int _BF = 40;
        private int _xlen = 2000;
        private int _ylen = 2000;
        /// <summary>
        /// _end shapes the main mesh bars; Jisuan overwrites index 0 with the slope angle, and
        /// index 1 is tied to GaoCa. Jisuan rebuilds X_end and Y_end from _end, or replaces them in
        /// four-bar mode.
        /// </summary>
        private SteelEnd _end = SteelEnd.NewEnd("2,1,45,700,0,200,0");
        private SteelEnd X_end = SteelEnd.NewEnd("2,1,45,700,0,200,0");
        private SteelEnd Y_end = SteelEnd.NewEnd("2,1,45,700,0,200,0");
        /// <summary>
        /// Base spacing specs for the X and Y bars; the nullable _p fields override them for the
        /// sloped bars, null meaning the base spec is used.
        /// </summary>
        private JB_2ZJ_JJ X_jj = "C14@150";
        private JB_2ZJ_JJ Y_jj = "C14@150";
        private JB_2ZJ_JJ? X_jj_p = null;
        private JB_2ZJ_JJ? Y_jj_p = null;
        /// <summary>
        /// Set by Jisuan: [0] bar count, [1] shortest length, [2] longest length, or 0 when within
        /// 20 of [1]. _yjlen[0] = -1 marks four-bar mode, in which only the X entries are used.
        /// </summary>
        int[] _xjlen = { 3, 2180, 2620 };
        int[] _yjlen = { 3, 2180, 2620 };
        /// <summary>
        /// Main mesh bar counts in X and Y, from UtilityB.GetSL in Jisuan.
        /// </summary>
        int[] _xySL = { 14, 14 };
        string _name = "柱墩-1";
        /// <summary>
        /// Number of identical members; it multiplies schedule counts and appears in labels but
        /// leaves geometry unchanged.
        /// </summary>
        int _jansl = 1;
        /// <summary>
        /// [0] is the distance to the first sloped bar, 0 meaning one spacing; [1] is the clear
        /// distance at the far end. ReceiveInput keeps both within 31 to 200.
        /// </summary>
        ushort[] _Start = { 0, 50 };

        /// <summary>
        /// Draws in local coordinates after translating to _point: the plan from y = 0 to _ylen
        /// centered on x, its dimensions, a section 1000 below the lower dimension line, labels,
        /// then the bars in red, or OrangeRed where an override spec applies.
        /// </summary>
        public override void Draw(Geometry g)
        {
            // _xlen / 2 is integer division done before widening to double, so an odd length loses
            // half a unit: 2001 gives 1000.
            double xc = _xlen / 2;

            g.PushMatrix();
            g.Translated(_point.To3d());
            g.DrawLine(-xc, 0, xc, 0);
            g.DrawLine(xc, 0, xc, _ylen);
            g.DrawLine(xc, _ylen, -xc, _ylen);
            g.DrawLine(-xc, _ylen, -xc, 0);

            // Outer outline plus corner diagonals, each joining an outer corner to the matching
            // core corner.
            if (_width > 0)
            {
                g.DrawLine(-xc - _width, -_width, xc + _width, -_width);
                g.DrawLine(xc + _width, -_width, xc + _width, _ylen + _width);
                g.DrawLine(xc + _width, _ylen + _width, -xc - _width, _ylen + _width);
                g.DrawLine(-xc - _width, _ylen + _width, -xc - _width, -_width);

                g.DrawLine(-xc - _width, -_width, -xc, 0);
                g.DrawLine(xc + _width, -_width, xc, 0);
                g.DrawLine(xc + _width, _ylen + _width, xc, _ylen);
                g.DrawLine(-xc - _width, _ylen + _width, -xc, _ylen);
            }

            DimType dt = new DimType();
            dt.ArrowType = 1;
            dt.TextHeight = 100;
            dt.ArrowSize = 50;
            double angle = Math.PI / 2;
            // The X dimension line sits 200 below the plan, pushed down by a further _width when
            // the outer outline is drawn.
            double py = -200;
            if (_width > 0) py -= _width;
            ///////////////////////////////////X尺寸/////////////////////////////////////////////
            g.EditText(1);
            Geometry.DrawRotatedDim(g, dt, new Point2d(-xc - _width, py), new Point2d(-xc, py), new Point2d(-xc, py - 300), null, 0);
            g.EditText(2);
            Geometry.DrawRotatedDim(g, dt, new Point2d(-xc, py), new Point2d(xc, py), new Point2d(xc, py - 300), null, 0);
            g.EditText(1);
            Geometry.DrawRotatedDim(g, dt, new Point2d(xc, py), new Point2d(xc + _width, py), new Point2d(xc + _width, py - 300), null, 0);
            // Vertical dimensions sit 200 left of the outer left edge and are rotated by angle.
            double by = -xc - _width - 200;
            g.EditText(1);
            Geometry.DrawRotatedDim(g, dt, new Point2d(by, -_width), new Point2d(by, 0), new Point2d(by - 300, 0), null, angle);
            g.EditText(3);
            Geometry.DrawRotatedDim(g,dt,new Point2d(by,0),new Point2d(by,_ylen),new Point2d(by-300,_ylen),null,angle);
              g.EditText(1);   
            Geometry.DrawRotatedDim(g, dt, new Point2d(by, _ylen), new Point2d(by, _ylen + _width), new Point2d(by - 300, _ylen + _width), null, angle);

            //柱基本标注，高度
            py -= 1000;
            // Section levels: py is the top, g1 = py - _height[0] and g2 = g1 - _height[1]. With
            // the defaults 200 and 400, g1 lies 200 and g2 lies 600 below py.
            double g1 = py - _height[0];
            double g2 = g1 - _height[1];

            //绘制柱基部分轮廓线
            g.DrawLine(-xc-_width-_height[1],py,xc+_width+_height[1],py);
            g.DrawLine(-xc - _width - _height[1], g1, -xc-_width, g1);
            g.DrawLine(xc + _width + _height[1], g1, xc + _width, g1);
            g.DrawLine(-xc - _width, g1, -xc, g2);
            g.DrawLine(xc + _width, g1, xc, g2);
            g.DrawLine(-xc, g2, xc, g2);
            ///////////////////////////////////Y尺寸/////////////////////////////////////////////

      

            g.EditText(4);
            // Id 4 labels the sloped rise and id 5 the upper part, matching the _height[1] and
            // _height[0] branches in ReceiveInput.
            Geometry.DrawRotatedDim(g, dt, new Point2d(by, g2), new Point2d(by, g1),            new Point2d(by - 300, g1), null, angle);
            g.EditText(5);
            Geometry.DrawRotatedDim(g, dt, new Point2d(by, g1), new Point2d(by, py),            new Point2d(by - 300, py), null, angle);

            // Labels start 300 above the section top, and each later row moves down; a caption and
            // its editable value share one anchor point.
            py += 300;

            g.EditText(6);
            g.DrawString(_name, new Point3d(0, py, 0), 300, 0, 0.7, 1);
            py -= 200;
            g.DrawString("构件数量： ", new Point3d(-200, py, 0), 100, 0, 0.7, 2);
            g.EditText(7);	//构件数量
            g.DrawString(_jansl.ToString(), new Point3d(-200, py, 0), 100, 0, 0.7, 0);
            g.DrawString("保护层： ", new Point3d(300, py, 0), 100, 0, 0.7, 2);
            g.EditText(8);	//保护层
            g.DrawString(_BF.ToString(), new Point3d(300, py, 0), 100, 0, 0.7, 0);

            py -= 250;
            g.DrawString("X向钢筋：", new Point3d(0, py, 0), 100, 0, 0.7, 2);
            g.EditText(9);
            g.DrawString(X_jj.RepString, new Point3d(0, py, 0), 100, 0, 0.7, 0);
            py -= 130;
            g.DrawString("Y向钢筋：", new Point3d(0, py, 0), 100, 0, 0.7, 2);
            g.EditText(10);
            g.DrawString(Y_jj.RepString, new Point3d(0, py, 0), 100, 0, 0.7, 0);

            //-------------------------------------
            g.SetColor(System.Drawing.Color.Red);

            // v scaled by _BF moves bar points in from the section faces by the cover.
            Vector2d v = Vector2d.OffSet(new Vector2d(-_width, _height[1]).Normal(), Vector2d.XAxis);


            // Ends of the bottom bar in the section, mirrored about x = 0.
            Point2d m1 = new Point2d(-xc, g2) + v * _BF;
            Point2d m2 = new Point2d(-m1.X, m1.Y);

            DrawJin(g, _end, _end, m1, m2, 0, "");

            //////////////////////////////////////以下绘制钢筋－－－－－－－－－－－－－－－－－
            Vector2d l2 = new Vector2d(-_width, _height[1]).Normal();
            Point2d mp1 = new Point2d(0, g1);
            // len is the distance along l2 from m1 to level g1. For example, l2.Y = 0.707 and g1 -
            // m1.Y = 380 give a len of about 537, and mp1 is the point reached there.
            double len = (g1 - m1.Y) / l2.Y;
            mp1.X = m1.X + l2.X * len;
            int SL = 0;

            // Spacing for the sloped-bar dots. In four-bar mode the X override applies if set;
            // otherwise the Y override applies if set. Without an override, Y_jj's spacing is used
            // either way.
            double jjd = _yjlen[0] == -1 ? (X_jj_p != null ? X_jj_p.Value.JJ : Y_jj.JJ) : (Y_jj_p != null ? Y_jj_p.Value.JJ : Y_jj.JJ);

            // Distance from m1 to the first dot: _Start[0], or one spacing when it is 0.
            double jjlen = (_Start[0] == 0) ? jjd : _Start[0];

            // The projection of m1→mp1 on l2, less the first offset and the end clearance, is the
            // span that the remaining dots share.
            double jjvec = l2 * (mp1 - m1) - jjlen - _Start[1];

            // SL is span/spacing rounded so that only a fraction above 0.3 adds a bar.
            SL = GetSL(jjvec, l2, ref jjd);
            if (jjvec >= jjd * 0.3)
            {
                double t1 = jjvec / jjd;
                double t2 = Math.Truncate(t1);
                t1 = t1 - t2;
                if (t1 > 0.3)
                    t2 += 1;
                SL = (int)t2;

            }

            // The step is span divided by count, plus one: a span of 600 with 4 bars gives 151.
            jjd = jjvec / SL + 1;
            // sp1 is the first dot and the loop adds SL more, so SL + 1 dots in all, each shifted
            // 25 sideways off the slope line.
            Point2d sp1 = m1 + l2 * jjlen;
            Point2d jsp2 = sp1;
            g.FillCircle((jsp2 - l2.Rotate90() * 25).To3d(), 15);
            for (int i = 0; i < SL; i++)
            {

                jsp2 += l2 * jjd;
                g.FillCircle((jsp2 - l2.Rotate90() * 25).To3d(), 15);

            }

            g.EditText(20);
            // Ids 20 and 21 show the typed _Start values as text, or the Y spacing when _Start[0]
            // is 0, not the measured lengths.
            Geometry.DrawRotatedDim(g,dt,m1,sp1,m1-l2.Rotate90()*200,(_Start[0]==0 ? Y_jj.JJ:_Start[0] ).ToString(),l2.Angle());
            g.EditText(21);
            Geometry.DrawRotatedDim(g,dt,jsp2,mp1,jsp2-l2.Rotate90()*200,_Start[1].ToString(),l2.Angle());



            //绘制x向钢筋
            JB_2ZJ_JJ jj2z = X_jj_p ?? X_jj;
            if (X_jj_p != null) g.SetColor(System.Drawing.Color.OrangeRed);
            // Four-bar mode draws one X bar in plan, X_end[1] + 200 beyond the top-right corner,
            // labelled with twice the count. Otherwise an X bar crosses near the top edge. Both
            // labels are edit id 30.
            if (_yjlen[0] == -1)
            {
                m2 = new Point2d(xc + X_end[1] + 200, _ylen + X_end[1] + 200);
                m1 = new Point2d(m2.X - _xjlen[1], m2.Y);
                DrawJin(g, X_end, Y_end, m1, m2, 1, (_xjlen[0] * 2) + jj2z.RepString, _xjlen[1] + (_xjlen[0] == 1 || _xjlen[2] == 0 ? "" : "~" + _xjlen[2]), 30);

            }
            else
            {
                m1 = new Point2d(-xc, _ylen - Math.Max(300, _ylen * .1)) + v * _BF;
                m2 = new Point2d(-m1.X, m1.Y);
                DrawJin(g, X_end, X_end, m1, m2, null, _xjlen[0] + jj2z.RepString, _xjlen[1] + (_xjlen[0] == 1 || _xjlen[2] == 0 ? "" : "~" + _xjlen[2]), 30);
            }
            g.SetColor(System.Drawing.Color.Red);

            // The main X mesh bar lies max(300, 10% of _ylen) above y = 0: _ylen 2000 gives 300
            // and 5000 gives 500. Its label shows the drawn span.
            m1 = new Point2d(-xc, _ylen - Math.Max(300, _ylen * .1)) + v * _BF;
            m2 = new Point2d(-m1.X, m1.Y);
            m1.Y = m2.Y = Math.Max(300, _ylen * .1);

            DrawJin(g, _end, _end, m1, m2, null, _xySL[0] + X_jj.RepString, ((int)(m2.X - m1.X)).ToString());

            //绘制Y向钢筋
            JB_2ZJ_JJ jj2y = Y_jj_p ?? Y_jj;
            // Main Y mesh bar near the right edge; m2.Y mirrors m1.Y about mid-height.
            m1 = new Point2d(xc - Math.Max(300, _xlen * 0.1), 0) + v.Rotate90() * _BF;
            m2 = new Point2d(m1.X, _ylen - m1.Y);
            DrawJin(g, _end, _end, m1, m2, null, _xySL[1] + Y_jj.RepString, ((int)(m2.Y - m1.Y)).ToString());

            // The left Y bar carries the sloped-bar Y label (edit id 31) and is skipped in
            // four-bar mode.
            m1.X = m2.X = -xc + Math.Max(300, _xlen * 0.1);
            if (Y_jj_p != null) g.SetColor(System.Drawing.Color.OrangeRed);
            if (_yjlen[0] != -1)
                DrawJin(g, Y_end, Y_end, m1, m2, null, _yjlen[0] + jj2y.RepString, (_yjlen[1]+ (_yjlen[2] == 0 ? "" : "~" + _yjlen[2])), 31);
            g.PopMatrix();
        }

        /// <summary>
        /// Draws one bar as a width-20 polyline: end1's points, the straight run sp→ep, then end2's
        /// points, followed by DrawWg on both ends and optional texts. The length text sits at
        /// offset 20 and the spec label at offset -120, and edit, when given, tags only the spec
        /// label.
        /// </summary>
        void DrawJin(Geometry g, SteelEnd end1, SteelEnd end2, Point2d sp, Point2d ep, object dt, string jj, string len = "", object edit = null)
        {
            List<PolyPoint> pPts = new List<PolyPoint>();
            var n = (ep - sp).Normal();
            Vector2d v = n;

            // end1 gets true and end2 false, and points are added start, run, end, because the
            // polyline follows list order.
            end1.GetLine(sp, n, n.Rotate90().R(), pPts, true, 20);

            pPts.Add(new PolyPoint(sp));
            pPts.Add(new PolyPoint(ep));
            end2.GetLine(ep, n, n.Rotate90().R(), pPts, false, 20);
            g.DrawPolyline(pPts, 20);

            end1.DrawWg(g, sp, v, v.Rotate90().R(), true, 20, dt);
            end2.DrawWg(g, ep, v, v.Rotate90().R(), false, 20, dt);

            if (len != "")
            {
                Geometry.DrawLineString(g, len, sp, ep, 100, 20, 0.7);
            }

            if (jj != "")
            {
                if (edit != null)
                    g.EditText(edit);
                Geometry.DrawLineString(g, jj, sp, ep, 100, -120, 0.7);

            }
        }

        //获取钢筋数量
        int GetSL(double len, Vector2d v, ref double jj)
        {
            // The count is span/spacing truncated, plus one when the fraction exceeds 0.3, and
            // spans under 0.3 of a spacing give 0. jj is then rewritten to span / count + 1. For
            // example, 640/150 = 4.27 gives 4, 650/150 = 4.33 gives 5, and 40/150 gives 0.
            int sl = 0;

            if (len >= jj * 0.3)
            {
                double t1 = len / jj;
                double t2 = Math.Truncate(t1);
                t1 = t1 - t2;
                if (t1 > 0.3)
                    t2 += 1;
                sl = (int)t2;

            }

            jj = len / sl + 1;
            return sl;
        }

        //计算相应数据
        void Jisuan()
        {
            // Works in a section frame whose origin is the foot of the slope; p0 is that foot
            // shifted by the cover.
            double xc = _xlen / 2;

            Vector2d v = new Vector2d(_width, _height[1]).Normal();
            // _end[0] becomes the slope angle in whole degrees: width 400 and rise 400 give 45,
            // and width 400 and rise 200 give 27.
            _end[0] = (int)Math.Round(v.Angle() / Math.PI * 180);
            Vector2d vBf = Vector2d.OffSet(new Vector2d (-1, 0), v) * _BF;
            // Mesh counts use the core plus twice the cover offset's X part; X bars are counted
            // across _ylen and Y bars across _xlen.
            _xySL[0] = UtilityB.GetSL((int)(_ylen + vBf.X * 2), (int)X_jj.JJ);		// 计算钢筋根数
            _xySL[1] = UtilityB.GetSL((int)(_xlen + vBf.X * 2), (int)Y_jj.JJ);		// 计算钢筋根数
            Point2d p0 = new Point2d(vBf.X, vBf.Y);
            // p1 is where the offset slope line reaches the top of the sloped part, the
            // counterpart of mp1 in Draw.
            Point2d p1 = new Line2d(p0, v).IntersectPoint(new Line2d(new Point2d(0, _height[1]), Vector2d.XAxis));

            double jjd = Y_jj.JJ, jjlen = (_Start[0] == 0) ? jjd : _Start[0];
            double jjvec = v * (p1 - p0) - jjlen - _Start[1];
            JB_2ZJ_JJ jj2z = X_jj_p ?? X_jj;
            // XjjdSL is a scratch copy because GetSL rewrites its ref argument, while Xjjd keeps
            // the truncated X spacing for the four-bar test.
            double Xjjd = (int)jj2z.JJ, XjjdSL = Xjjd;
            int Xsl = GetSL(jjvec, v, ref XjjdSL);
            //计算X方向的尺寸标注
            _xjlen[0] = Xsl + 1;	//总数
            // The shortest X bar spans the core, both cover offsets and the first offset on both
            // sides, rounded to 10: 2457 becomes 2460. The longest uses the full slope run less
            // _Start[1]; when there are extra bars and the two lengths differ by 20 or more, a
            // range is kept.
            _xjlen[1] = _xjlen[2] = (int)Math.Round((vBf.X * 2 + _xlen + (v * jjlen).X * 2) / 10) * 10;
            if (Xsl > 0)
            {
                _xjlen[2] = (int)Math.Round((vBf.X * 2 + _xlen + ((p1.X - p0.X) - (v * _Start[1]).X) * 2) / 10) * 10;
            }
            if (Math.Abs(_xjlen[2] - _xjlen[1]) < 20)
                _xjlen[2] = 0;

            // Four-bar mode applies when the slope run is at most the X spacing + 50, for example
            // a _width of 200 with spacing 150. Only corner bars with straight ends remain, _yjlen
            // is marked -1, and the Y pass below is skipped.
            if ((_width <= Xjjd + 50))
            {
                Y_end = null;	//只绘制4条筋
                if (_width == 0)
                {
                    X_end = SteelEnd.NewEnd("1,0,90,700,0");
                    // With no slope, the ends use _ylen less twice the cover and twice ZJ1, and
                    // the X length is _xlen less the same amounts.
                    Y_end = SteelEnd.NewEnd(string.Format("1,0,90,{0},0", _ylen - _BF * 2 - jj2z.ZJ1 * 2));
                    _xjlen[1] = (int)(_xlen - _BF * 2 - jj2z.ZJ1 * 2);
                    _xjlen[2] = 0;
                }
                else
                {
                    int xxlen = _ylen - _xlen;
                    X_end = SteelEnd.NewEnd("1,0,90,700,0");
                    // Y_end lengths follow the X lengths shifted by _ylen - _xlen, and a missing
                    // long length stays 0.
                    Y_end = SteelEnd.NewEnd(string.Format("1,0,90,{0},{1}", _xjlen[1] + xxlen, _xjlen[2] == 0 ? 0 : _xjlen[2] + xxlen));
                }
                _yjlen[1] = _yjlen[2] = 0;
                _yjlen[0] = -1;//只绘制4条筋
            }
            else
            {
                // X_end copies _end with index 1 shortened by the first offset and index 2 by
                // offset plus span; index 2 is set to 0 for fewer than two bars.
                X_end = SteelEnd.Copy(_end);
                int xlen = X_end[1];
                X_end[1] = xlen - (int)jjlen;
                X_end[2] = xlen - (int)(jjlen + jjvec);
                if (_xjlen[0] < 2)
                {
                    X_end[2] = 0;
                }
            }

            if ((_width <= Xjjd + 50))
                return;




            // The Y pass repeats the X pass with the Y spec and _ylen, and builds Y_end from _end
            // the same way.
            JB_2ZJ_JJ jj2y = Y_jj_p ?? Y_jj;
            double Yjjd = jj2y.JJ;
            int Ysl = GetSL(jjvec, v, ref Yjjd);

            _yjlen[0] = Ysl + 1;	//总数
            _yjlen[1] = _yjlen[2] = (int)Math.Round((vBf.X * 2 + _ylen + (v * jjlen).X * 2) / 10) * 10;
            if (Xsl > 0)
            {
                _yjlen[2] = (int)Math.Round((vBf.X * 2 + _ylen + ((p1.X - p0.X) - (v * _Start[1]).X) * 2) / 10) * 10;
            }
            if (Math.Abs(_yjlen[2] - _yjlen[1]) < 20)
                _yjlen[2] = 0;

            Y_end = SteelEnd.Copy(_end);
            int len = Y_end[1];
            Y_end[1] = len - (int)jjlen;
            Y_end[2] = len - (int)(jjlen + jjvec);
            if (_yjlen[0] < 2)
            {
                Y_end[2] = 0;
            }
        }

        /// <summary>
        /// An int id matches an EditText tag from Draw, and a Tuple comes from a bar-end edit.
        /// Returns false to reject the text and true once the change is stored.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            if (data is int)
            {
                int id = (int)data;
                if (id == 6)
                {
                    if (string.IsNullOrWhiteSpace(txt)) return false;
                    _name = txt;
                    return true;
                }

                if (id == 9 || id == 10)
                {
                    // Text is normalized by Grand.JB.Replace before Extract parses a spec; if
                    // parsing fails, the edit is rejected.
                    txt = Grand.JB.Replace(txt, true);

                    JB_2ZJ_JJ? joint = JB_2ZJ_JJ.Extract(ref txt);
                    if (joint == null) return false;
                    // Setting a base spec clears an override equal to it, so overrides only hold
                    // specs that differ from their base.
                    if (id == 9)
                    {
                        X_jj = joint.Value;
                        if (X_jj_p != null)
                            if (X_jj_p.Value.ToString() == X_jj.ToString()) X_jj_p = null;
                    }
                    else
                    {
                        Y_jj = joint.Value;
                        if (Y_jj_p != null)
                            if (Y_jj_p.Value.ToString() == Y_jj.ToString()) Y_jj_p = null;
                    }
                    Jisuan();
                    return true;
                }


                // Later ids use the absolute integer of the parsed value, so a sign typed by the
                // user is dropped.
                int dData = (int)Math.Abs(Grand.Text.Val(txt));

                if (id == 20 || id == 21)
                {
                    id -= 20;
                    // Start values must exceed 30 and are capped at 200: 250 is stored as 200, and
                    // 30 is rejected.
                    if (dData > 30)
                    {
                        _Start[id] = (ushort)(dData > 200 ? 200 : dData);
                        Jisuan();
                        return true;
                    }
                    return false;
                }

                if (id == 30 || id == 31)
                {
                    string str = Grand.JB.Replace(txt, true);

                    var joint = Grand.JB_2ZJ_JJ.Extract(ref str);
                    if (joint == null) return false;
                    if (id == 30)
                    {

                        // An override is rebuilt from its text and stored as null when it equals
                        // the base spec.
                        X_jj_p = joint.Value.ToString() == X_jj.ToString() ? null
                            : new JB_2ZJ_JJ?((JB_2ZJ_JJ)joint.Value.ToString());
                    }
                    else if (id == 31)
                    {

                        Y_jj_p = joint.Value.ToString() == Y_jj.ToString() ? null
                            : new JB_2ZJ_JJ?((JB_2ZJ_JJ)joint.Value.ToString());
                    }

                    Jisuan();
                    return true;

                }

                // GaoCa is read before a size change and written back after it, so _end[1] is
                // recomputed and the derived level stays fixed while width, cover or sizes change.
                double Ga = GaoCa;
                if (id == 1)
                {
                    _width = dData;
                }
                else if (id == 7)
                {
                    // The member count returns without Jisuan because no derived data depends on
                    // it.
                    if (dData < 1) return false;
                    _jansl = dData;
                    return true;
                }
                else if (id == 8)
                {
                    if (dData < 10 || dData > 70 ) return false;
                    _BF = dData;
                }
                else
                {

                    // Sizes under 50 are rejected. An int id not handled above with a value of 50
                    // or more changes nothing, yet still reruns Jisuan and returns true.
                    if (dData < 50) return false;

                    if (id == 2)
                    {
                        _xlen = dData;
                    }
                    else if (id == 3)
                    {
                        _ylen = dData;
                    }
                    else if (id == 4)
                    {
                        _height[1] = dData;
                    }
                    else if (id == 5)
                    {
                        _height[0] = dData;
                    }
                }
                GaoCa = Ga;

                Jisuan();
                return true;

            }
            else if (data is Tuple<int, int, object>)
            {

                // Item3 picks the end: 0 is _end, followed by Jisuan; 1 is X_end when Item1 is 2,
                // or Y_end when Item1 is 3, without Jisuan, so the next Jisuan rebuilds both from
                // _end. A null from SteelEnd.ReceiveInput rejects the edit.
                Tuple<int, int, object> t = (Tuple<int, int, object>)data;
                if (t.Item3 == null) return false;
                if (!(t.Item3 is string))
                {
                    int id = (int)t.Item3;
                    if (id == 0)
                    {
                        SteelEnd e = _end.ReceiveInput(txt, t.Item2);
                        if (e == null) return false;
                        _end = e;
                        Jisuan();
                    }
                    else if (id == 1)
                    {
                        if (t.Item1 == 2)
                        {
                            SteelEnd e = X_end.ReceiveInput(txt, t.Item2);
                            if (e == null) return false;
                            X_end = e;
                        }
                        else if (t.Item1 == 3)
                        {
                            SteelEnd e = Y_end.ReceiveInput(txt, t.Item2);
                            if (e == null) return false;
                            Y_end = e;
                        }
                    }
                    return true;

                }

            }

            return false;
        }

        private double GaoCa
        {
            get
            {
                // The getter is _height[0] + _height[1] less the vertical reach of the cover
                // offset and of _end[1] along the slope. The setter solves the same relation for
                // _end[1] and truncates it to int.
                Vector2d v = new Vector2d(_width, _height[1]).Normal();			//亚墩方向向量
                Vector2d vBf = Vector2d.OffSet(new Vector2d(-1, 0), v) * _BF;
                //求出缀筋的尺寸
                return _height[0] + _height[1] - (vBf.Y + (v * _end[1]).Y);
            }
            set
            {
                Vector2d v = new Vector2d(_width, _height[1]).Normal();			//亚墩方向向量
                Vector2d vBf = Vector2d.OffSet(new Vector2d(-1, 0), v) * _BF;
                double h = _height[0] + _height[1] - vBf.Y - value;
                _end[1] = (int)(h / v.Y);
            }
        }

        //导出到DWG时的标注明细
        public List<object> WriteSheet()
        {
            // Builds schedule rows of seven strings: name slot, shape name, length text, bar spec,
            // count, note and an empty cell. Main X and Y rows come first. Then follows either one
            // four-bar row or sloped X and Y rows, two per direction when the spec is is2ZJ.
            Vector2d v = new Vector2d(_width, _height[1]);

            v = v.Normal();
            Vector2d vBf = Vector2d.OffSet(new Vector2d(-1, 0), v) * _BF;

            var list = new List<object>();

            string strDs = "", strDs2 = "";
            // Ends sloped under 88 degrees add angle and rise to the note: 45 degrees with _end[1]
            // = 700 gives a rise of 494.
            if (_end.GetAngle() < 88)
            {
                int t1 = (int)(Math.Sin(_end.GetAngle() / 180d * Math.PI) * _end[1]);
                strDs = string.Format("^<LA={0},LH={1},RA={0},RH={1}>", _end.GetAngle(), t1);
                strDs2 = string.Format("^<LA={0},RA={0}>", _end.GetAngle());
            }
            // 判断小弯钩
            string lvName = "";
            // ToLaoString returns a format string that receives the bar length, and it passes the
            // shape name back through lvName.
            string lenString = SteelEnd.ToLaoString(_end, _end, ref lvName);
            // The drawn main bar length is the core plus both cover offsets, using _xlen for the X
            // row and _ylen for the Y row.
            int drawLen = (int)(_xlen + vBf.X * 2);
            list.Add(new string[] {"",lvName,
                string.Format(lenString,drawLen),
                X_jj.JB2ZJ.ToString(),
                _xySL[0] + (_jansl > 1 ? ("*" + _jansl) : ""),
                strDs + "X向@" + X_jj.JJ,
                "" });
            drawLen = (int)(_ylen + vBf.X * 2);
            list.Add(new string[] {"",lvName,
                string.Format(lenString,drawLen),
                Y_jj.JB2ZJ.ToString(),
                _xySL[1] + (_jansl > 1 ? ("*" + _jansl) : ""),
                strDs + "Y向@" + Y_jj.JJ,
                "" });
            var jjz = X_jj_p ?? X_jj;
            var jjy = Y_jj_p ?? Y_jj;
            // Four-bar mode lists the corner bars in one row, with the count doubled.
            if (_yjlen[0] == -1)
            {
                string lvName2 = "";
                string len2 = SteelEnd.ToLaoString(X_end, Y_end, ref lvName2);
                list.Add(new string[] {"",lvName2,
                                    string.Format(len2,_xjlen[1]+(_xjlen[2]==0?"":"~" + _xjlen[2])),
                                    jjz.JBZJ1.ToString(),
                                    _xjlen[0] * 2 + (_jansl > 1 ? ("*" + _jansl) : ""),
                                    "水平筋",
                                    "" });

            }
            else
            {
                lenString = SteelEnd.ToLaoString(X_end, X_end, ref lvName);
                // Single-value specs write the count as bars*2, or bars*2n for n members: 3 bars
                // with 4 members read 3*8.
                if (jjz.is2ZJ == false)
                    list.Add(new string[] {"",lvName,   //直筋一个方向
                                    string.Format(lenString,_xjlen[1]+(_xjlen[2]==0?"":"~" + _xjlen[2])),
                                    jjz.JBZJ1.ToString(),
                                    _xjlen[0] + "*" + (_jansl > 1 ? _jansl * 2 : 2),
                                    strDs2 + "X向@" + jjz.JJ,
                                    "" });
                else
                {
                    list.Add(new string[] {"",lvName,   //直筋一个方向
                                    string.Format(lenString,_xjlen[1]+(_xjlen[2]==0?"":"~" + _xjlen[2])),
                                    jjz.JBZJ1.ToString(),
                                    _xjlen[0] + (_jansl > 1 ? ("*" + _jansl) : ""),
                                    strDs2 + "X向@" + jjz.JJ,
                                    "" });
                    //直筋另一个方向
                    list.Add(new string[] {"",lvName,
                                    string.Format(lenString,_xjlen[1]+(_xjlen[2]==0?"":"~" + _xjlen[2])),
                                    jjz.JBZJ2.ToString(),
                                    _xjlen[0] + (_jansl > 1 ? ("*" + _jansl) : ""),
                                    strDs2 + "X向@" + jjz.JJ,
                                    "" });
                }

                //y方向筋
                lenString = SteelEnd.ToLaoString(Y_end, Y_end, ref lvName);
                if(jjy.is2ZJ==false)
                list.Add(new string[] {"",lvName,
                                    string.Format(lenString,_yjlen[1]+(_yjlen[2]==0?"":"~" + _yjlen[2])),
                                    jjy.JBZJ1.ToString(),
                                    _yjlen[0] + "*" + (_jansl > 1 ? _jansl * 2 : 2),
                                    strDs2 + "Y向@" + jjy.JJ,
                                    "" });
                else
                {
                    list.Add(new string[] {"",lvName,
                                    string.Format(lenString,_yjlen[1]+(_yjlen[2]==0?"":"~" + _yjlen[2])),
                                    jjy.JBZJ1.ToString(),
                                    _yjlen[0] + (_jansl > 1 ? ("*" + _jansl) : ""),
                                    strDs2 + "Y向@" + jjy.JJ,
                                    "" });
                    list.Add(new string[] {"",lvName,
                                    string.Format(lenString,_yjlen[1]+(_yjlen[2]==0?"":"~" + _yjlen[2])),
                                    jjy.JBZJ2.ToString(),
                                    _yjlen[0] + (_jansl > 1 ? ("*" + _jansl) : ""),
                                    strDs2 + "Y向@" + jjy.JJ,
                                    "" });
                }
            }


            if (list.Count == 0) return null;
            ((string[])list[0])[0] = _name + (_jansl > 1 ? ("<" + _jansl + ">") : "");
            return list;
        }

        /// <summary>
        /// Writes format version 2 after the base data, in an order ReadFiele must follow exactly.
        /// Derived arrays and ends are stored too, so a loaded pier draws and exports without
        /// Jisuan.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);

            f.WriteInt16((short)2);
            f.WriteString(_name);
            f.WritePoint2d(_point);
            f.WriteInt32(_jansl);
            f.WriteInt32(_BF);
            f.WriteInt32(_xlen);
            f.WriteInt32(_ylen);
            f.WriteInt32(_width);
            f.WriteInt32(_height[0]);
            f.WriteInt32(_height[1]);
            f.WriteInt32(_xjlen[0]);
            f.WriteInt32(_xjlen[1]);
            f.WriteInt32(_xjlen[2]);

            f.WriteInt32(_yjlen[0]);
            f.WriteInt32(_yjlen[1]);
            f.WriteInt32(_yjlen[2]);

            f.WriteInt32(_xySL[0]);
            f.WriteInt32(_xySL[1]);

            X_jj.Write(f);
            Y_jj.Write(f);
            _end.WriteFiele(f);
            X_end.WriteFiele(f);
            Y_end.WriteFiele(f);
            f.WriteUInt16(_Start[0]);
            f.WriteUInt16(_Start[1]);
            // Each override is written as a presence flag, followed by its spec only when present.
            if (X_jj_p != null)
            {
                f.WriteBool(true);
                X_jj_p.Value.Write(f);
            }
            else
            {
                f.WriteBool(false);
            }
            if (Y_jj_p != null)
            {
                f.WriteBool(true);
                Y_jj_p.Value.Write(f);
            }
            else
            {
                f.WriteBool(false);
            }


        }
        /// <summary>
        /// Versions above 2 throw. _Start is read only from version 1 on and the overrides only
        /// from version 2 on; with older files those fields keep their current values.
        /// </summary>
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            int ver = f.ReadInt16();
            if (ver > 2) throw new Exception("低版本应用程序不能打开此版本的柱墩！");
            _name = f.ReadString();
            _point = f.ReadPoint2d();
            _jansl = f.ReadInt32();
            _BF = f.ReadInt32();
            _xlen = f.ReadInt32();
            _ylen = f.ReadInt32();
            _width = f.ReadInt32();
            _height[0] = f.ReadInt32();
            _height[1] = f.ReadInt32();
            _xjlen[0] = f.ReadInt32();
            _xjlen[1] = f.ReadInt32();
            _xjlen[2] = f.ReadInt32();
            _yjlen[0] = f.ReadInt32();
            _yjlen[1] = f.ReadInt32();
            _yjlen[2] = f.ReadInt32();
            _xySL[0] = f.ReadInt32();
            _xySL[1] = f.ReadInt32();

            X_jj = JB_2ZJ_JJ.Read(f);
            Y_jj = JB_2ZJ_JJ.Read(f);
            _end = SteelEnd.InFiele(f);
            X_end = SteelEnd.InFiele(f);
            Y_end = SteelEnd.InFiele(f);
            if (ver > 0)
            {
                _Start[0] = f.ReadUInt16();
                _Start[1] = f.ReadUInt16();
            }
            if (ver > 1)
            {
                bool status = f.ReadBool();
                if (status)
                {
                    X_jj_p = JB_2ZJ_JJ.Read(f);
                }
                else // 说明acb中没有此筋
                    X_jj_p = null;

                status = f.ReadBool();
                if (status)
                {
                    Y_jj_p = JB_2ZJ_JJ.Read(f);
                }
                else
                    Y_jj_p = null;
            }

        }


        public override void Transform(Matrax3d m)
        {
            // Only _point is transformed. Draw always lays out axis-aligned around it, so any
            // rotation or scale in m affects the position only.
            _point = _point.Transform(m);
        }


        /////////////////////////////////////////////////以下绘制柱墩////////////////////
        private static void __MoveColumnPier_1(Entity e, Point3d pt)
        {
            // Sets a pier's insertion point through an Entity reference; the cast throws for any
            // other entity type.
            ColumnPier_1 v = (ColumnPier_1)e;
            v._point = pt.To2d();
        }
        public static void __DrawColumnPier_1(Editor e)
        {
            // Creates a default pier and lets the user place it with PlaceEntityJig. Unless the
            // prompt status is OK nothing is added; otherwise the pier is added between
            // StartRecord and EndRecord.
            ColumnPier_1 a = new ColumnPier_1();
            PromptPointResult p = e.GetPoint("指插入点", new PlaceEntityJig(a));
            if (p.Status != PromptStatus.OK)
            {
                return;
            }
            a._point = p.Value.To2d();
            e.StartRecord();
            e.AddEntity(a);
            e.EndRecord();
        }
    }
}
