/*
 * Models a column head on the Snow drawing surface: a column with up to four corner arms switched
 * by _show, sized by _xlen, _ylen, _height and _wglen and reinforced by the five bar specs jj_jj1
 * to jj_jj5. Draw paints a plan view above inPoint and a section view below it, and tags editable
 * values with ids that ReceiveInput maps back to fields. Grip drags toggle arms and create or drop
 * the nullable LLang, RLang, BLang and TLang regions that every geometry builder reads. Make_X,
 * Make_Y, Make_O, Make_S and Make_P1 build bar shapes for both WriteSheet's schedule rows and
 * DoubleClickEdit's 3D preview, and WriteFiele and ReadFiele share one field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Snow;
using Grand;

using BaseLib;
using JB_ZJ_JJ = BaseLib.JB_ZJ_JJ;

namespace BaseUnit
{
    /// <summary>
    /// All geometry is centred on the column: _xlen[1] by _ylen[1] is its section, and _xlen[0] and
    /// _ylen[0] are how far the arms reach beyond it. The _show and grip indexes run 0 lower-left,
    /// 1 lower-right, 2 upper-right, 3 upper-left, which is the quadrant each one clears in Make_P1
    /// and Make_S. Every method reads the fields directly and nothing is cached, so a size change
    /// shows up in the next Draw, schedule or preview.
    /// </summary>
    public class PillarHat_1 : Snow.Entity
    {
        #region 变量
        /// <summary>
        /// 插入点
        /// </summary>
        public Grand.Point2d inPoint;

        /// <summary>
        /// X向 跨长,宽度
        /// </summary>
        private int[] _xlen = { 1400, 600 };

        /// <summary>
        /// Y向 跨长,宽度
        /// </summary>
        private int[] _ylen = { 1400, 600 };

        /// <summary>
        /// 高度 整体,倾角,竖撑,倾斜
        /// </summary>
        private int[] _height = { 450, 300, 550, 550 };

        /// <summary>
        /// 出挑是否显示
        /// </summary>
        private bool[] _show = { true, true, true, true };

        /// <summary>
        /// 外放尺寸 X向,Y向,斜1,斜2,斜3,斜4
        /// </summary>
        private int[] _wglen = { 600, 200, 980, 300, 700, 300, 100, 0 };

        /// <summary>
        /// 箍筋
        /// </summary>
        private SL_JB_ZJ_JJ jj_jj1 = "5C8@100";

        /// <summary>
        /// X向筋
        /// </summary>
        private JB_ZJ_JJ jj_jj2 = "C14@150";

        /// <summary>
        /// Y向筋
        /// </summary>
        private JB_ZJ_JJ jj_jj3 = "C14@150";

        /// <summary>
        /// 斜撑钢筋
        /// </summary>
        private SL_JB_ZJ jj_jj4 = "10C12";

        /// <summary>
        /// 水平筋
        /// </summary>
        private SL_JB_ZJ jj_jj5 = "1C14";

        /// <summary>
        /// 柱帽名称
        /// </summary>
        private string _name = "柱帽1";

        /// <summary>
        /// 构件数量
        /// </summary>
        private uint _jansl = 1;
        #endregion

        #region  结构,枚举
        /// <summary>
        /// Pair of offsets for one side's region, measured from the column's lower or left face:
        /// move is where it starts and width is how far it runs, so Top is its far edge. Values
        /// live only in the nullable LLang, RLang, BLang and TLang fields, where null means that
        /// side has no region. They are replaced whole rather than changed in place, because a
        /// member of a nullable struct's Value cannot be assigned.
        /// </summary>
        struct MLang
        {
            /// <summary>
            /// width is saved first in each pair, and ReadFiele turns a saved width of 0 or less
            /// into null, so a region survives a save and reload only while its width is positive.
            /// </summary>
            public int width;
            public int move;

            /// <summary>
            /// Stores both values as given, without checks; ReadFiele and the copies made by
            /// setmove and setwidth use it.
            /// </summary>
            public MLang(int x, int y)
            {
                this.width = x;
                this.move = y;
            }

            /// <summary>
            /// MoveGripPoints uses this when a side first gains a region, passing the column width
            /// or depth as w. Integer division rounds down at each step, so 601 gives width 300 and
            /// move 150, and 7 gives width 3 and move 1.
            /// </summary>
            public MLang(int w)
            {
                // Splits a dimension into a centred strip: width is half the span and move is a
                // quarter, so a 600 span gives width 300, move 150, Top 450.
                this.width = w / 2;
                this.move = this.width / 2;
            }

            /// <summary>
            /// Far edge of the region; callers add it to the column's left face (xw, -x) or lower
            /// face (yw) to get an absolute coordinate.
            /// </summary>
            public int Top { get { return this.move + this.width; } }

            /// <summary>
            /// MLang is a struct, so the caller must store the returned copy; k tells the caller
            /// whether the value actually changed, and ReceiveInput returns it so an unchanged edit
            /// counts as rejected.
            /// </summary>
            public MLang setmove(int v, ref bool k)
            {
                k = (this.move != v);
                return new PillarHat_1.MLang(this.width, v);
            }

            /// <summary>
            /// Mirror of setmove: move is kept, width is replaced, and k reports whether the width
            /// differed. ReceiveInput refuses a width of 0 before calling this, so the result keeps
            /// a positive width.
            /// </summary>
            public MLang setwidth(int v, ref bool k)
            {
                k = (this.width != v);
                return new PillarHat_1.MLang(v, this.move);
            }

        }

        /// <summary>
        /// 栏杆钢筋
        /// </summary>
        private MLang? LLang = null, RLang = null, BLang = null, TLang = null;

        /// <summary>
        /// One straight top bar built by Make_X or Make_Y: X1 and X2 are its ends along the run,
        /// and Y is its fixed position across the run. swg and ewg choose the hook pair for each
        /// end: _wglen[0] and [1] when true, _wglen[6] and [7] when false. Because JLin is a class,
        /// the loops can trim each item in place through the list as they walk it.
        /// </summary>
        class JLin
        {
            public int X1, X2;
            public int Y;
            /// <summary>
            /// Both ends start hooked. The trimming loops in Make_X and Make_Y clear a flag
            /// whenever they pull that end back inside the column or a region, and a bar with both
            /// flags cleared is removed.
            /// </summary>
            public bool swg = true, ewg = true;

            public JLin(int x1, int x2, int y)
            {
                this.X1 = x1;
                this.X2 = x2;
                this.Y = y;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Every size and bar spec starts from the field initialisers; inPoint gets its value
        /// afterwards, from the picked point in __DrawPillarHat_1 or from ReadFiele.
        /// </summary>
        public PillarHat_1() : base() { }
        #endregion

        #region 实体
        /// <summary>
        /// 重绘实体
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Snow.Geometry g)
        {
            // Translating to inPoint inside a pushed matrix makes every coordinate below local to
            // the insertion point. The PopMatrix at the end must pair with this push, or later
            // entities would be drawn with the offset still applied.
            g.PushMatrix();
            g.Translated(this.inPoint.To3d());
            g.SetColor(255, 255, 255);
            // One DimType serves every dimension in this method. Its TextHeight is 100 for the
            // region dimensions and is raised to 200 before the main size dimensions, so any
            // dimension added after that point inherits the larger text.
            DimType dimtype = new DimType();
            dimtype.ArrowType = 1;
            dimtype.TextHeight = 100;
            dimtype.ArrowSize = 50;
            // Passing dimangle, a quarter turn, makes a dimension or text vertical; dimensions
            // drawn without it come out horizontal.
            double dimangle = Math.PI / 2;
            double sx, sy;
            // Plan view starts 650 above the insertion point and is raised by the Y arm when
            // bottom arms are shown; the section view is drawn from -650 down.
            double y = 650;
            if (this._show[0] || this._show[1])
                y += this._ylen[0];
            // Half the column width. _xlen[1] / 2 is integer division, so an odd 601 gives 300.
            // The column then spans -x to x in X and runs from y to y + _ylen[1] in Y.
            double x = this._xlen[1] / 2;
            // sy is the column's top edge here; it is then reused as scratch for each arm
            // outline's starting height.
            sy = y + this._ylen[1];

            //绘制牛腿
            Grand.Point2d[] pts = new Point2d[]{
                new Grand.Point2d(-x,y),
                new Grand.Point2d(x,y),
                new Grand.Point2d(x,sy),
                new Grand.Point2d(-x,sy),                
            };
            // Closed outline of the column in plan. With the defaults and lower arms shown, it
            // spans -300 to 300 in X and 2050 to 2650 in Y.
            g.DrawPolyline(pts, true);

            //绘制左橫出挑
            if (this._show[0])
            {
                // The lower-left arm is an open outline running from its outer side down to its
                // bottom edge and back toward the column. Its side starts at the LLang start, or
                // at mid-depth of the column when LLang is null. Its bottom stops at the BLang
                // start, or at x = 0 when BLang is null, where it meets the lower-right arm's
                // bottom line.
                sx = this.BLang == null ? 0 : -x + this.BLang.Value.move;
                sy = this.LLang == null ? y + this._ylen[1] / 2 : y + this.LLang.Value.move;

                pts = new Point2d[]{
                new Grand.Point2d(-x-this._xlen[0],sy),
                new Grand.Point2d(-x-this._xlen[0],y-this._ylen[0]),
                new Grand.Point2d(sx,y-this._ylen[0])
                };
                g.DrawPolyline(pts, false);
            }
            //绘制右橫出挑
            if (this._show[1])
            {
                // The lower-right arm's bottom edge ends at BLang's far edge (move + width), so
                // the gap left along the bottom between the two lower outlines is exactly the
                // BLang range.
                sx = this.BLang == null ? 0 : -x + this.BLang.Value.move + this.BLang.Value.width;
                sy = this.RLang == null ? y + this._ylen[1] / 2 : y + this.RLang.Value.move;
                pts = new Point2d[]{
                new Grand.Point2d(x+this._xlen[0],sy),
                new Grand.Point2d(x+this._xlen[0],y-this._ylen[0]),
                new Grand.Point2d(sx,y-this._ylen[0])
                };
                g.DrawPolyline(pts, false);
            }
            //绘制上橫出挑
            if (this._show[2])
            {
                // The upper arms take the starting heights of their sides from the far edges of
                // RLang and LLang, and the ends of their top edges from TLang. This mirrors the
                // lower pair, so each region shows as an opening between the shown arm and the
                // column.
                sx = this.TLang == null ? 0 : -x + this.TLang.Value.move + this.TLang.Value.width;
                sy = this.RLang == null ? y + this._ylen[1] / 2 : y + this.RLang.Value.move + this.RLang.Value.width;
                pts = new Point2d[]{
                new Grand.Point2d(x+this._xlen[0],sy),
                new Grand.Point2d(x+this._xlen[0],y+this._ylen[1]+this._ylen[0]),
                new Grand.Point2d(sx,y+this._ylen[1]+this._ylen[0])
                };
                g.DrawPolyline(pts, false);
            }
            //绘制下橫出挑
            if (this._show[3])
            {
                // Upper-left arm: its top edge stops at the TLang start and its side starts at
                // LLang's far edge, or at x = 0 and mid-depth when those regions are null.
                sx = this.TLang == null ? 0 : -x + this.TLang.Value.move;
                sy = this.LLang == null ? y + this._ylen[1] / 2 : y + this.LLang.Value.move + this.LLang.Value.width;
                pts = new Point2d[]{
                new Grand.Point2d(-x-this._xlen[0],sy),
                new Grand.Point2d(-x-this._xlen[0],y+this._ylen[1]+this._ylen[0]),
                new Grand.Point2d(sx,y+this._ylen[1]+this._ylen[0])
                };
                g.DrawPolyline(pts, false);
            }

            // Each region gets two guide lines reaching 100 beyond the arm outline and two chained
            // dimensions: column face to move, then move to Top. Their ids are 23 to 30, move
            // before width, in the order L, R, B, T.
            if (this.LLang != null)
            {
                g.DrawLine(new Point2d(-x - this._xlen[0] - 100, y + this.LLang.Value.move), new Point2d(-x, y + this.LLang.Value.move));
                g.DrawLine(new Point2d(-x - this._xlen[0] - 100, y + this.LLang.Value.Top), new Point2d(-x, y + this.LLang.Value.move + this.LLang.Value.width));
                // Each EditText(n) marks the next text or dimension as editable under id n in
                // ReceiveInput.
                g.EditText(23);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x, y), new Point2d(-x, y + this.LLang.Value.move), new Point2d(-x - 300, y + this.LLang.Value.move), null, dimangle);
                g.EditText(24);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x, y + this.LLang.Value.move), new Point2d(-x, y + this.LLang.Value.Top), new Point2d(-x - 300, y + this.LLang.Value.Top), null, dimangle);
            }
            if (this.RLang != null)
            {
                g.DrawLine(new Point2d(x + this._xlen[0] + 100, y + this.RLang.Value.move), new Point2d(x, y + this.RLang.Value.move));
                g.DrawLine(new Point2d(x + this._xlen[0] + 100, y + this.RLang.Value.move + this.RLang.Value.width), new Point2d(x, y + this.RLang.Value.move + this.RLang.Value.width));
                g.EditText(25);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(x, y), new Point2d(x, y + this.RLang.Value.move), new Point2d(x + 300, y + this.RLang.Value.move), null, dimangle);
                g.EditText(26);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(x, y + this.RLang.Value.move), new Point2d(x, y + this.RLang.Value.Top), new Point2d(x + 300, y + this.RLang.Value.Top), null, dimangle);
            }
            // BLang and TLang run along the bottom and top column faces, so their guide lines are
            // vertical and their dimensions horizontal, placed 300 below or above the column.
            if (this.BLang != null)
            {
                g.DrawLine(new Point2d(-x + this.BLang.Value.move, y - this._ylen[0] - 100), new Point2d(-x + this.BLang.Value.move, y));
                g.DrawLine(new Point2d(-x + this.BLang.Value.move + this.BLang.Value.width, y - this._ylen[0] - 100), new Point2d(-x + this.BLang.Value.move + this.BLang.Value.width, y));
                g.EditText(27);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x, y), new Point2d(-x + this.BLang.Value.move, y), new Point2d(-x + this.BLang.Value.move, y - 300));
                g.EditText(28);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x + this.BLang.Value.move, y), new Point2d(-x + this.BLang.Value.Top, y), new Point2d(-x + this.BLang.Value.Top, y - 300));
            }
            if (this.TLang != null)
            {
                g.DrawLine(new Point2d(-x + this.TLang.Value.move, y + this._ylen[1] + this._ylen[0] + 100), new Point2d(-x + this.TLang.Value.move, y + this._ylen[1]));
                g.DrawLine(new Point2d(-x + this.TLang.Value.Top, y + this._ylen[1] + this._ylen[0] + 100), new Point2d(-x + this.TLang.Value.Top, y + this._ylen[1]));
                g.EditText(29);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x, y + this._ylen[1]), new Point2d(-x + this.TLang.Value.move, y + this._ylen[1]), new Point2d(-x + this.TLang.Value.move, y + this._ylen[1] + 300));
                g.EditText(30);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x + this.TLang.Value.move, y + this._ylen[1]), new Point2d(-x + this.TLang.Value.Top, y + this._ylen[1]), new Point2d(-x + this.TLang.Value.Top, y + this._ylen[1] + 300));
            }
            //需要绘制的标注
            dimtype.TextHeight = 200;
            //绘制X
            double ty = y - this._ylen[0] - 200;
            // Without bottom arms the X dimensions move up to the column edge.
            if (!this._show[0] && !this._show[1]) ty += this._ylen[0];
            g.SetColor(System.Drawing.Color.Lime);
            // The X chain sits at ty. The left arm dimension (id 1) is drawn only when a left arm
            // exists, the column width (id 2) in every case, and the right arm dimension below
            // only when a right arm exists.
            if (this._show[0] || this._show[3])
            {
                g.EditText(1);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x - this._xlen[0], ty), new Point2d(-x, ty), new Point2d(-x, ty - 300));
            }

            g.EditText(2);
            Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x, ty), new Point2d(x, ty), new Point2d(x, ty - 300));

            // The left and right arm dimensions both carry id 1, because one _xlen[0] sizes the
            // arms on both sides; editing either one changes both.
            g.EditText(1);
            if (this._show[1] || this._show[2])
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(x, ty), new Point2d(x + this._xlen[0], ty), new Point2d(x + this._xlen[0], ty - 300));

            // tx is 200 outside where the left arm's end lies, whether or not that arm is shown,
            // so all Y and section height dimensions stack in one column at the far left.
            double tx = -x - _xlen[0] - 200;
            //绘制Y
            if (this._show[0] || this._show[1])
            {
                // Lower and upper arm depths share id 3 for the same reason the X arms share id 1:
                // both read _ylen[0].
                g.EditText(3);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(tx, y - this._ylen[0]), new Point2d(tx, y), new Point2d(tx - 300, y), null, dimangle);
            }
            g.EditText(4);
            Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(tx, y), new Point2d(tx, y + this._ylen[1]), new Point2d(tx - 300, y + this._ylen[1]), null, dimangle);
            if (this._show[2] || this._show[3])
            {
                g.EditText(3);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(tx, y + this._ylen[1]), new Point2d(tx, y + this._ylen[1] + _ylen[0]), new Point2d(tx - 300, y + this._ylen[1] + this._ylen[0]), null, dimangle);
            }

            // The section view hangs below -650. _height[0], _height[1] and _height[2] are
            // dimensioned in turn with ids 5, 6 and 7, moving y down after each, so with the
            // defaults the levels are -650, -1100, -1400 and -1950.
            y = -650;
            //绘制左标注
            g.EditText(5);
            Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(tx, y - this._height[0]), new Point2d(tx, y), new Point2d(tx - 300, y), null, dimangle);
            y -= this._height[0];
            g.EditText(6);
            Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(tx, y - this._height[1]), new Point2d(tx, y), new Point2d(tx - 300, y), null, dimangle);
            y -= this._height[1];
            g.EditText(7);
            Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(tx, y - this._height[2]), new Point2d(tx, y), new Point2d(tx - 300, y), null, dimangle);
            y -= this._height[2];
            // The slope dimension goes on the left when any left arm is shown, else on the right.
            if (this._show[0] || this._show[3])
            {
                // On the left, the arm length is split at _height[3] from the column face. This
                // outer piece has no id before it, so only the _height[3] piece after EditText(8)
                // can be edited.
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x - this._xlen[0], y), new Point2d(-x - this._height[3], y), new Point2d(-x - this._height[3], y - 200));
                g.EditText(8);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(-x - this._height[3], y), new Point2d(-x, y), new Point2d(-x, y - 200));
            }
            else
            {
                // On the right the order flips: the editable _height[3] piece comes first, and the
                // outer remainder after it has no id.
                g.EditText(8);
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(x, y), new Point2d(x + this._height[3], y), new Point2d(x + this._height[3], y - 200));
                Snow.Geometry.DrawRotatedDim(g, dimtype, new Point2d(x + this._height[3], y), new Point2d(x + this._xlen[0], y), new Point2d(x + this._xlen[0], y - 200));
            }

            //绘制左倾角
            y = -650;
            g.SetColor(255, 255, 255);
            if (this._show[0] || this._show[3])
            {
                // Left section outline. The top line at -650 and a line _height[0] lower both
                // start 600 beyond the arm end. From the lower line the arm end drops _height[1],
                // then the underside runs for _xlen[0] - _height[3] before the slope reaches the
                // column face _height[2] lower, and the column side continues for twice the column
                // width. With the defaults the flat underside is 1400 - 550 = 850 long.
                double lx = -x - this._xlen[0];
                // When a right arm exists, the right outline draws its own top line from 0, so
                // this one stops at the centre; otherwise it runs on to x so the column's top is
                // covered.
                double x1 = (this._show[1] || this._show[2]) ? 0 : x;
                g.DrawLine(new Point2d(lx - 600, y), new Point2d(x1, y));
                y -= _height[0];
                g.DrawLine(new Point2d(lx - 600, y), new Point2d(lx, y));
                g.DrawLine(new Point2d(lx, y), new Point2d(lx, y - _height[1]));
                y -= _height[1];
                g.DrawLine(new Point2d(lx, y), new Point2d(lx + _xlen[0] - _height[3], y));
                g.DrawLine(new Point2d(lx + _xlen[0] - _height[3], y), new Point2d(-x, y - _height[2]));
                g.DrawLine(new Point2d(-x, y - _height[2]), new Point2d(-x, y - _height[2] - _xlen[1] * 2));
            }
            else
                g.DrawLine(new Point2d(-x, y), new Point2d(-x, y - _height[0] - _height[1] - _height[2] - _xlen[1] * 2));

            //绘制右倾角
            y = -650;
            // Right section outline, a mirror of the left one; its top line ends at the centre or
            // at -x by the same rule.
            if (this._show[1] || this._show[2])
            {
                double rx = x + this._xlen[0];
                double x1 = (this._show[0] || this._show[3]) ? 0 : -x;
                g.DrawLine(new Point2d(rx + 600, y), new Point2d(x1, y));
                y -= _height[0];
                g.DrawLine(new Point2d(rx + 600, y), new Point2d(rx, y));
                g.DrawLine(new Point2d(rx, y), new Point2d(rx, y - _height[1]));
                y -= _height[1];
                g.DrawLine(new Point2d(rx, y), new Point2d(rx - _xlen[0] + _height[3], y));
                g.DrawLine(new Point2d(rx - _xlen[0] + _height[3], y), new Point2d(x, y - _height[2]));
                g.DrawLine(new Point2d(x, y - _height[2]), new Point2d(x, y - _height[2] - _xlen[1] * 2));
            }
            else
                g.DrawLine(new Point2d(x, y), new Point2d(x, y - _height[0] - _height[1] - _height[2] - _xlen[1] * 2));

            g.SetColor(255, 0, 0);
            //绘制外放虚线
            if (this._height[1] > 0)
            {
                // Dashed top bar line 25 inside the slab; ends on a bare column side use the
                // _wglen[6]/[7] ends instead of the arm hooks.
                y = -650 - _height[0] - _height[1] + 25;
                // x1 and x2 start 25 inside the column faces. On a side with arms they move out by
                // _xlen[0], so they end 25 inside the arm ends.
                double x1 = -x + 25;
                double x2 = x - 25;
                if (this._show[0] || this._show[3]) x1 -= this._xlen[0];
                if (this._show[1] || this._show[2]) x2 += this._xlen[0];
                // The polyline runs left to right: optional left tail, top of the left leg, down
                // to bar level, across, top of the right leg, optional right tail. The tail points
                // are therefore added first on the left and last on the right.
                List<Point2d> wgpl = new List<Point2d>();
                if (!this._show[0] && !this._show[3])
                {
                    // A side without arms uses leg _wglen[6] and tail _wglen[7]. The left tail is
                    // placed at x1 + _wglen[7], so a positive value points inward and a negative
                    // one outward.
                    if (Math.Abs(this._wglen[6]) > 0) wgpl.Add(new Point2d(x1 + this._wglen[7], y + this._wglen[6]));
                    wgpl.Add(new Point2d(x1, y + this._wglen[6]));
                }
                else
                {
                    // A side with arms uses leg _wglen[0] and tail _wglen[1], placed at x1 -
                    // _wglen[1]. With the defaults the left end points are (x1 - 200, y + 600)
                    // then (x1, y + 600); a negative _wglen[1] turns the tail inward.
                    if (Math.Abs(this._wglen[1]) > 0) wgpl.Add(new Point2d(x1 - this._wglen[1], y + this._wglen[0]));
                    wgpl.Add(new Point2d(x1, y + this._wglen[0]));
                }
                wgpl.Add(new Point2d(x1, y));
                wgpl.Add(new Point2d(x2, y));
                if (!this._show[1] && !this._show[2])
                {
                    wgpl.Add(new Point2d(x2, y + this._wglen[6]));
                    if (Math.Abs(this._wglen[1]) > 0) wgpl.Add(new Point2d(x2 - this._wglen[7], y + this._wglen[6]));
                }
                else
                {
                    wgpl.Add(new Point2d(x2, y + this._wglen[0]));
                    if (Math.Abs(this._wglen[1]) > 0) wgpl.Add(new Point2d(x2 + this._wglen[1], y + this._wglen[0]));
                }
                g.DrawPolyline(wgpl, 20, false);
                //绘制标注符号
                g.SetColor(System.Drawing.Color.Cyan);
                // The _wglen[0] and _wglen[1] labels (ids 14 and 15) go by the left leg when any
                // left arm exists, otherwise by the right leg. The tail label shows the magnitude,
                // while ReceiveInput id 15 keeps the sign.
                if (this._show[0] || this._show[3])
                {
                    g.EditText(14);
                    g.DrawString(this._wglen[0].ToString(), new Point3d(x1 + 10, y + this._wglen[0] / 2, 0), 100, dimangle, 0.7, 9);
                    if (Math.Abs(this._wglen[1]) > 0)
                    {
                        g.EditText(15);
                        g.DrawString(Math.Abs(this._wglen[1]).ToString(), new Point3d(x1 - this._wglen[1] / 2, y + this._wglen[0] - 10, 0), 100, 0, 0.7, 9);
                    }
                }
                else
                {
                    g.EditText(14);
                    g.DrawString(this._wglen[0].ToString(), new Point3d(x2 - 10, y + this._wglen[0] / 2, 0), 100, dimangle, 0.7, 1);
                    if (Math.Abs(this._wglen[1]) > 0)
                    {
                        g.EditText(15);
                        g.DrawString(Math.Abs(this._wglen[1]).ToString(), new Point3d(x2 + this._wglen[1] / 2, y + this._wglen[0] - 10, 0), 100, 0, 0.7, 9);
                    }
                }
                // The _wglen[6] and _wglen[7] labels (ids 20 and 21) go by whichever leg belongs
                // to a side without arms, checking the left first. With arms on both sides they
                // are not drawn, so those ids cannot be edited until an arm pair is hidden.
                if (!this._show[0] && !this._show[3])
                {
                    g.EditText(20);
                    g.DrawString(this._wglen[6].ToString(), new Point3d(x1 - 35, y + this._wglen[6] / 2, 0), 100, dimangle, 0.7, 1);
                    if (Math.Abs(this._wglen[7]) > 0)
                    {
                        g.EditText(21);
                        g.DrawString(Math.Abs(this._wglen[7]).ToString(), new Point3d(x1 + this._wglen[7] / 2, y + this._wglen[6] + 10, 0), 100, 0, 0.7, 1);
                    }
                }
                else if (!this._show[1] && !this._show[2])
                {
                    g.EditText(20);
                    g.DrawString(this._wglen[6].ToString(), new Point3d(x2 + 135, y + this._wglen[6] / 2, 0), 100, dimangle, 0.7, 1);
                    if (Math.Abs(this._wglen[7]) > 0)
                    {
                        g.EditText(21);
                        g.DrawString(Math.Abs(this._wglen[7]).ToString(), new Point3d(x2 - this._wglen[7] / 2, y + this._wglen[6] + 10, 0), 100, 0, 0.7, 1);
                    }
                }
                //绘制标注牛腿钢筋
                g.SetColor(System.Drawing.Color.Magenta);
                // The X and Y top bar specs (ids 9 and 10) hang from a leader that starts at bar
                // level, right of the column when no left arm exists and left of it otherwise. The
                // ':X' and ':Y' tags are written beside them with the opposite alignment.
                if (!this._show[0] && !this._show[3])
                {
                    // bx is half the column width plus _height[3] minus 200 from the centre, so
                    // the defaults give 300 + 550 - 200 = 650; from there the leader rises 200
                    // while turning back toward the column.
                    double bx = _xlen[1] / 2 + _height[3] - 200;
                    g.DrawPolyline(new Point2d[]{
                        new Point2d(bx,y),
                        new Point2d(bx-200,y+200),
                        new Point2d(bx-700,y+200)}, 0);
                    g.EditText(10);
                    g.DrawString(this.jj_jj3.RepString, new Point3d(bx - 300, y + 210, 0), 100, 0, 0.7, 2);
                    g.EditText(9);
                    g.DrawString(this.jj_jj2.RepString, new Point3d(bx - 300, y + 320, 0), 100, 0, 0.7, 2);
                    g.DrawString(":Y", new Point3d(bx - 300, y + 210, 0), 100, 0, 0.7, 0);
                    g.DrawString(":X", new Point3d(bx - 300, y + 320, 0), 100, 0, 0.7, 0);

                    if (_height[1] > 60)
                    {
                        // Same vertical spacing as Make_P, drawn as circles 45 inside the arm end.
                        double step = (double)(_height[1] - 60) / this.jj_jj5.SL;
                        // y already sits 25 above the slope layer's underside, so y + step + 25
                        // places the first dot step + 50 above it, as Make_P does. With _height[1]
                        // of 360 and SL of 3, step is 100 and the dots fall 150, 250 and 350 above
                        // the underside.
                        double cy = y + step + 25, cx = x + _xlen[0] - 45;
                        for (int i = 0; i < this.jj_jj5.SL; i++)
                        {
                            g.FillCircle(new Point3d(cx, cy, 0), 10); //绘制钢筋
                            cy += step;
                        }
                    }
                }
                else
                {
                    // Left-hand layout, a mirror of the right: the leader points away from the
                    // column on the left, and the dots sit 45 inside the left arm end.
                    double bx = -_xlen[1] / 2 - _height[3] + 200;
                    g.DrawPolyline(new Point2d[]{
                        new Point2d(bx,y),
                        new Point2d(bx+200,y+200),
                        new Point2d(bx+700,y+200)}, 0);
                    g.EditText(10);
                    g.DrawString(this.jj_jj3.RepString, new Point3d(bx + 300, y + 210, 0), 100, 0, 0.7, 0);
                    g.EditText(9);
                    g.DrawString(this.jj_jj2.RepString, new Point3d(bx + 300, y + 320, 0), 100, 0, 0.7, 0);
                    g.DrawString("Y:", new Point3d(bx + 300, y + 210, 0), 100, 0, 0.7, 2);
                    g.DrawString("X:", new Point3d(bx + 300, y + 320, 0), 100, 0, 0.7, 2);

                    if (_height[1] > 60)
                    {
                        double step = (double)(_height[1] - 60) / this.jj_jj5.SL;
                        double cy = y + step + 25, cx = -x - _xlen[0] + 45;
                        for (int i = 0; i < this.jj_jj5.SL; i++)
                        {
                            g.FillCircle(new Point3d(cx, cy, 0), 10); //绘制钢筋
                            cy += step;
                        }
                    }
                }

            }
            g.SetColor(255, 0, 0);
            //绘制标注斜筋
            if (this._height[2] > 10 && this._height[3] > 10)
            {
                // In section coordinates, sp is the brace foot on the right column face and zd is
                // its top at the slope layer's underside. xle spans the brace, with run _height[3]
                // and rise _height[2].
                Grand.Point2d sp = new Point2d(_xlen[1] / 2, -650 - this._height[0] - this._height[1] - this._height[2]);
                Grand.Point2d zd = new Point2d(_xlen[1] / 2, -650 - this._height[0] - this._height[1]);
                Grand.Vector2d xle = new Vector2d(_height[3], _height[2]);
                Grand.Line2d dkline = new Line2d(sp, xle);
                // Brace bar line is offset 25 from the brace face, then clipped to the column face
                // and slab underside.
                dkline.Point += dkline.Vector.Rotate90() * 25;
                sp = dkline.IntersectPoint(new Line2d(sp, new Vector2d(0, 1)));
                zd = dkline.IntersectPoint(new Line2d(zd, new Vector2d(1, 0)));
                xle = dkline.Vector;
                // sp1 extends the bar past its foot by _wglen[4], and zd1 extends it past its top
                // by _wglen[2], both along the bar. A positive _wglen[5] adds a vertical leg below
                // sp1, and a positive _wglen[3] adds a horizontal tail after zd1.
                Point2d sp1 = sp - xle * this._wglen[4];
                Point2d zd1 = zd + xle * this._wglen[2];
                List<Point2d> xpts = new List<Point2d>();
                if (this._wglen[5] > 0)
                    xpts.Add(sp1 - Vector2d.YAxis * _wglen[5]);
                xpts.Add(sp1);
                xpts.Add(zd1);
                if (this._wglen[3] > 0)
                    xpts.Add(zd1 + Vector2d.XAxis * _wglen[3]);

                // Right side is drawn as computed; the left side reuses the same points mirrored
                // in X.
                if (this._show[1] || this._show[2])
                    g.DrawPolyline(xpts, 20, false);

                //绘制右侧线段
                if (this._show[0] || this._show[3])
                {
                    for (int i = 0; i < xpts.Count; i++)
                        xpts[i] *= new Vector2d(-1, 1);
                    g.DrawPolyline(xpts, 20, false);
                }

                g.SetColor(System.Drawing.Color.Cyan);
                //绘制标注的距离
                if (this._show[1] || this._show[2])
                {
                    // Ids 16 to 19 label _wglen[2] to _wglen[5] beside the drawn bar, 20 off its
                    // line. When only the left bar exists, the same positions are mirrored in X
                    // and the text angle is negated, so the labels follow the left slope.
                    g.EditText(16);
                    g.DrawString(_wglen[2].ToString(), (zd + xle * _wglen[2] / 2 + xle.Rotate90() * 20).To3d(), 100, xle.Angle(), 0.7, 1);
                    if (_wglen[3] > 0)
                    {
                        g.EditText(17);
                        g.DrawString(_wglen[3].ToString(), (zd1 + Vector2d.XAxis * _wglen[3] / 2 + Vector2d.YAxis * 20).To3d(), 100, 0, 0.7, 1);
                    }
                    g.EditText(18);
                    g.DrawString(_wglen[4].ToString(), (sp - xle * _wglen[4] / 2 + xle.Rotate90() * 20).To3d(), 100, xle.Angle(), 0.7, 1);
                    if (_wglen[5] > 0)
                    {
                        g.EditText(19);
                        g.DrawString(_wglen[5].ToString(), (sp1 - Vector2d.YAxis * _wglen[5] / 2 - Vector2d.XAxis * 20).To3d(), 100, dimangle, 0.7, 1);
                    }
                }
                else
                {
                    g.EditText(16);
                    g.DrawString(_wglen[2].ToString(), ((zd + xle * _wglen[2] / 2 + xle.Rotate90() * 20) * new Vector2d(-1, 1)).To3d(), 100, -xle.Angle(), 0.7, 1);
                    if (_wglen[3] > 0)
                    {
                        g.EditText(17);
                        g.DrawString(_wglen[3].ToString(), ((zd1 + Vector2d.XAxis * _wglen[3] / 2 + Vector2d.YAxis * 20) * new Vector2d(-1, 1)).To3d(), 100, 0, 0.7, 1);
                    }
                    g.EditText(18);
                    g.DrawString(_wglen[4].ToString(), ((sp - xle * _wglen[4] / 2 + xle.Rotate90() * 20) * new Vector2d(-1, 1)).To3d(), 100, -xle.Angle(), 0.7, 1);
                    if (_wglen[5] > 0)
                    {
                        g.EditText(19);
                        g.DrawString(_wglen[5].ToString(), ((sp1 - Vector2d.YAxis * _wglen[5] / 2 + Vector2d.XAxis * 20) * new Vector2d(-1, 1)).To3d(), 100, dimangle, 0.7, 1);
                    }
                }
                //绘制标注斜筋
                g.SetColor(System.Drawing.Color.Magenta);
                // Id 11 labels the brace bar spec. The leader starts 150 along the bar from zd,
                // rises 400 and turns 250 back toward the column.
                g.EditText(11);
                if (this._show[1] || this._show[2])
                {
                    Point2d sp2 = zd + xle * 150;
                    g.DrawPolyline(new Point2d[]{
                        sp2, new Point2d(sp2.X,sp2.Y+400), new Point2d(sp2.X-250,sp2.Y+400)
                    }, 0);
                    g.DrawString(this.jj_jj4.RepString, new Point3d(sp2.X, sp2.Y + 420, 0), 100, 0, 0.7, 2);
                }
                else
                {
                    Point2d sp2 = zd + xle * 150; sp2.X = -sp2.X;
                    g.DrawPolyline(new Point2d[]{
                        sp2, new Point2d(sp2.X,sp2.Y+400), new Point2d(sp2.X+250,sp2.Y+400)
                    }, 0);
                    g.DrawString(this.jj_jj4.RepString, new Point3d(sp2.X, sp2.Y + 420, 0), 100, 0, 0.7, 0);
                }
                g.SetColor(255, 0, 0);
                if (this.jj_jj1.SL > 0 || this.jj_jj1.JJ > 0)
                {
                    // len is the brace height over which the missing spacing or count is worked
                    // out. sl and jj are local copies, so the derivation leaves the stored jj_jj1
                    // unchanged.
                    int len = this._height[2];
                    int sl = (int)this.jj_jj1.SL, jj = (int)this.jj_jj1.JJ;
                    // Spacing and count are derived from the brace height when one of them is 0.
                    // With height 550 and 5 stirrups the spacing is 550/6 = 91; with 20 stirrups
                    // 550/21 = 26 is under the 50 minimum, so spacing becomes 50 and the count
                    // 550/50 - 1 = 10.
                    if (jj == 0)
                    {
                        jj = len / (sl + 1);
                        if (jj < 50)
                        {
                            jj = 50;
                            sl = len / jj - 1;
                        }
                    }
                    else if (sl == 0)
                    {
                        // With jj greater than len this gives -1, and the loop below draws
                        // nothing. A spacing of 10 over 550 would give 54, over the cap, so the
                        // spacing becomes 50 and the count 10.
                        sl = len / jj - 1;
                        if (sl > 50)
                        {
                            jj = 50;
                            sl = len / jj - 1;
                        }
                    }
                    double wl = 1.0 / (double)xle.Y;
                    // The first stirrup sits three quarters of a spacing from the top of the
                    // brace; Make_O uses the same 0.75 offset so the drawing and the schedule
                    // agree.
                    sp = zd + xle.R() * (jj * wl * 0.75);
                    //绘制箍筋
                    while (sl > 0)
                    {
                        // Each stirrup is a horizontal line at the current level. It spans both
                        // braces when arms exist on both sides; otherwise it runs from the braced
                        // side to 30 inside the opposite column face. With no arm on either side
                        // nothing is drawn, a state MoveGripPoints refuses.
                        if (this._show[0] || this._show[3])
                        {
                            if (this._show[1] || this._show[2])
                            {
                                g.DrawPolyline(new Point2d[]{
                                    sp,sp*new Vector2d(-1,1)
                                },20, false);
                            }
                            else
                            {
                                g.DrawPolyline(new Point2d[]{
                                    sp*new Vector2d(-1,1),
                                    new Point2d(_xlen[1]/2-30,sp.Y)
                                },20, false);
                            }
                        }
                        else if (this._show[1] || this._show[2])
                        {
                            g.DrawPolyline(new Point2d[]{
                                new Point2d(-_xlen[1]/2+30,sp.Y),sp
                            },20, false);
                        }
                        sp += xle.R() * jj * wl;
                        sl--;
                    }
                }
                //绘制连接直线                
                g.SetColor(System.Drawing.Color.Magenta);
                // A vertical leader runs down the column centre over the brace height, and a
                // horizontal leader starting 20 above its midpoint carries the stirrup spec (id
                // 12).
                y = -650 - _height[0] - _height[1];
                Point2d xsp = new Point2d(0, y - _height[2] / 2 + 20);
                sp = new Point2d(0, y - _height[2]);
                g.DrawLine(new Point2d(0, y), sp);
                g.EditText(12);
                // With left arms the label goes right of the column, pushed a further _height[3] /
                // 3 + 200 when the right brace is also drawn so it sits beyond it; otherwise the
                // label goes to the left.
                if (this._show[0] || this._show[3])
                {
                    sp = new Point2d(_xlen[1] / 2, xsp.Y);
                    if (this._show[1] || this._show[2])
                    {
                        sp.X += this._height[3] / 3 + 200;
                    }
                    g.DrawLine(xsp, new Point2d(sp.X + 500, sp.Y));
                    sp.X += 100; sp.Y += 2;
                    g.DrawString(this.jj_jj1.RepString, sp.To3d(), 100, 0, 0.7, 0);
                }
                else
                {
                    g.DrawLine(xsp, new Point2d(-_xlen[1] / 2 - 500, xsp.Y));
                    g.DrawString(this.jj_jj1.RepString, new Point3d(-_xlen[1] / 2 - 100, xsp.Y + 2, 0), 100, 0, 0.7, 2);
                }
            }
            // The name (id 13), _jansl (id 22) and the jj_jj5 spec (id 31) sit in the band between
            // the plan and section views, at -50 and -500.
            g.SetColor(System.Drawing.Color.Yellow);
            g.EditText(13);
            g.DrawString(this._name, new Point3d(0, -50, 0), 300, 0, 0.9, 9);
            g.DrawString("构件数量：", new Point3d(-250, -500, 0), 100, 0, 0.9, 2);
            g.EditText(22);
            g.DrawString(this._jansl.ToString(), new Point3d(-250, -500, 0), 100, 0, 0.9, 0);
            g.DrawString("水平筋：", new Point3d(250, -500, 0), 100, 0, 0.9, 2);
            g.EditText(31);
            g.DrawString(this.jj_jj5.RepString, new Point3d(250, -500, 0), 100, 0, 0.9, 0);
            g.PopMatrix();
        }

        /// <summary>
        /// Passing an array slot by ref lets one helper update _xlen, _ylen or _height in place.
        /// Ids 1 to 5 use a floor of 100 and ids 6 to 8 a floor of 0, and the bool result becomes
        /// ReceiveInput's answer.
        /// </summary>
        private bool SetValue(string v, int minv, ref int inv)
        {
            // The entry is read as its absolute value and truncated, so "-250.7" stores 250;
            // anything below minv is rejected and the field is left unchanged.
            int nv = (int)Math.Abs(Grand.Text.Val(v));
            if (nv < minv) return false;
            inv = nv;
            return true;
        }

        /// <summary>
        /// 编辑时,文本输入
        /// </summary>
        /// <param name="txt">文本</param>
        /// <param name="data">编号</param>
        /// <returns>是否有效</returns>
        public override bool ReceiveInput(string txt, object data)
        {
            // Each id matches the number passed to g.EditText in Draw before the text or dimension
            // it makes editable.
            int index = (int)data;
            //X向跨长
            if (index == 1)
            {
                bool sp = SetValue(txt, 100, ref this._xlen[0]);
                // Keeps the slope run shorter than the new arm: when it would come within 50 of
                // the arm length it is reset to two thirds of it, integer-divided first, so an arm
                // of 500 gives 500/3*2 = 332.
                if (sp && _xlen[0] - 50 < _height[3]) _height[3] = this._xlen[0] / 3 * 2;
                return sp;
            }
            //X向宽度
            if (index == 2)
                return SetValue(txt, 100, ref this._xlen[1]);
            //Y向跨长
            if (index == 3)
                return SetValue(txt, 100, ref this._ylen[0]);
            //Y向宽度
            if (index == 4)
                return SetValue(txt, 100, ref this._ylen[1]);
            //高度
            if (index == 5)
                return SetValue(txt, 100, ref this._height[0]);
            //倾角高度
            if (index == 6)
                return SetValue(txt, 0, ref this._height[1]);
            //竖撑高度
            if (index == 7)
                return SetValue(txt, 0, ref this._height[2]);
            //倾斜高度
            if (index == 8)
            {
                // A run of 0 is accepted. Draw then skips the brace section, which needs
                // _height[3] above 10, and Make_O and Make_S return null. Id 1 applies its own
                // rule when the arm is later shortened below the run.
                bool sp = SetValue(txt, 0, ref this._height[3]);
                // The slope run may not exceed the arm length.
                if (sp && _xlen[0] < _height[3]) _height[3] = _xlen[0];
                return sp;
            }
            //绘制X向钢筋
            if (index == 9)
            {
                txt = JB.Replace(txt, true);
                JB_ZJ_JJ? iv = JB_ZJ_JJ.Extract(ref txt, false);
                // A string that does not parse leaves the old bar spec but still reports success.
                if (iv != null)
                    this.jj_jj2 = (JB_ZJ_JJ)iv;
                return true;
            }
            //绘制Y向钢筋
            if (index == 10)
            {
                txt = JB.Replace(txt, true);
                JB_ZJ_JJ? iv = JB_ZJ_JJ.Extract(ref txt, false);
                if (iv != null)
                    this.jj_jj3 = (JB_ZJ_JJ)iv;
                return true;
            }
            //斜撑钢筋
            if (index == 11)
            {
                txt = JB.Replace(txt, true);
                // The text is converted straight to SL_JB_ZJ and compared with the conversion of a
                // null string. Only a result that differs replaces jj_jj4, and the edit reports
                // success either way.
                SL_JB_ZJ iv = (SL_JB_ZJ)txt;
                if (iv != (SL_JB_ZJ)(string)null)
                    this.jj_jj4 = iv;
                return true;
            }
            //绘制箍筋
            if (index == 12)
            {
                txt = JB.Replace(txt, true);
                // Create receives the text by ref and a single space as its second argument. A
                // null result keeps the current jj_jj1 but still returns true.
                SL_JB_ZJ_JJ? iv = SL_JB_ZJ_JJ.Create(ref txt, " ");
                if (iv != null)
                    this.jj_jj1 = (SL_JB_ZJ_JJ)iv;
                return true;
            }
            //编辑构建名称
            if (index == 13)
            {
                // A blank entry is refused, so an edit cannot empty the name drawn in the plan and
                // written into WriteSheet's first row; surrounding spaces are trimmed.
                if (string.IsNullOrWhiteSpace(txt)) return false;
                this._name = txt.Trim();
                return true;
            }
            //外放Y向
            if (index == 15)
            {
                // Entry 15 maps to _wglen[1] and is handled before the 14-21 range below. Values
                // equal to the stored magnitude are rejected; a negative entry against a negative
                // stored value is stored as its positive, so the sign carries the hook direction
                // that WriteSheet reads.
                index -= 14;
                // With _wglen[1] at -200: typing 200 is refused, -200 stores 200, and -300 stores
                // 300. With _wglen[1] at 200, typing -300 stores -300.
                int wg = (int)Grand.Text.Val(txt);
                if (wg == Math.Abs(this._wglen[index])) return false;
                if (wg < 0 && this._wglen[index] < 0) wg = -wg;
                this._wglen[index] = wg;
                return true;
            }
            //斜筋外放
            if (index > 13 && index < 22)
            {
                index -= 14;
                // Even ids 14, 16, 18, 20 set _wglen[0], [2], [4], [6]. Two numbers set the pair
                // and its next slot; for slot 4 the order is reversed so the second number is the
                // main length. The main length must be at least 100.
                if (index % 2 == 0)
                {
                    // The edit is refused when GetUInt yields no values. A single value replaces
                    // the slot and is refused when unchanged or under 100. Two values are stored
                    // even when unchanged, so id 14 also sets the _wglen[1] tail and id 20 the
                    // _wglen[7] tail.
                    uint[] wg = UtilityB.GetUInt(ref txt);
                    if (wg.Length == 0) return false;
                    else if (wg.Length == 1)
                    {
                        if (wg[0] == this._wglen[index] || wg[0] < 100) return false;
                        this._wglen[index] = (int)wg[0];
                    }
                    else if (wg.Length > 1)
                    {
                        // For id 18 the pair is reversed: values 300 and 700 store _wglen[4] = 700
                        // and _wglen[5] = 300.
                        int lv = (int)(index == 4 ? wg[1] : wg[0]);
                        if (lv < 100) return false;
                        this._wglen[index] = lv;
                        this._wglen[index + 1] = (int)(index == 4 ? wg[0] : wg[1]);
                    }
                }
                else
                {
                    // Odd ids 17, 19, 21 set hook lengths _wglen[3], [5], [7]; 0 is allowed and
                    // means no hook, negatives are rejected.
                    int wg = (int)Grand.Text.Val(txt);
                    if (wg == _wglen[index]) return false;
                    if (wg < 0) return false;
                    this._wglen[index] = wg;
                }
                return true;
            }
            //构件数量
            if (index == 22)
            {
                // A count of zero, or the current count, is refused, so the caller sees no change.
                uint num = (uint)Grand.Text.Val(txt);
                if (num == 0 || num == this._jansl) return false;
                this._jansl = num;
                return true;
            }

            //栏杆尺寸
            if (index > 22 && index < 31)
            {
                // Ids 23-30 edit the side strips: odd ids set move (0 allowed), even ids set width
                // (0 rejected). These ids are only drawn while the matching strip exists.
                int wg = (int)Grand.Text.Val(txt);
                if (wg < 0) return false;
                if (wg == 0 && index % 2 == 0) return false;
                bool k = false;
                if (index == 23)
                {
                    this.LLang = this.LLang.Value.setmove(wg, ref k);
                }
                else if (index == 24)
                {
                    this.LLang = this.LLang.Value.setwidth(wg, ref k);
                }
                else if (index == 25)
                {
                    this.RLang = this.RLang.Value.setmove(wg, ref k);
                }
                else if (index == 26)
                {
                    this.RLang = this.RLang.Value.setwidth(wg, ref k);
                }
                else if (index == 27)
                {
                    this.BLang = this.BLang.Value.setmove(wg, ref k);
                }
                else if (index == 28)
                {
                    this.BLang = this.BLang.Value.setwidth(wg, ref k);
                }
                else if (index == 29)
                {
                    this.TLang = this.TLang.Value.setmove(wg, ref k);
                }
                else if (index == 30)
                {
                    this.TLang = this.TLang.Value.setwidth(wg, ref k);
                }
                return k;
            }
            //绘制水平筋
            if (index == 31)
            {
                txt = JB.Replace(txt, true);
                SL_JB_ZJ? iv = SL_JB_ZJ.Extract(ref txt, false);
                // Only a parsed bar spec is accepted; anything else falls to the final false.
                if (iv != null)
                {
                    this.jj_jj5 = (SL_JB_ZJ)iv;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取夹点几何类型
        /// </summary>
        /// <param name="grips"></param>
        public override void GetGripPoints(List<Grip> grips)
        {
            // Grip data 0-3 matches the _show index for each corner; a hidden arm's grip sits on
            // the column corner.
            double y = this.inPoint.Y + 650;
            // With the defaults and lower arms shown, y is inPoint.Y + 2050, and the lower-left
            // grip sits at inPoint + (-1700, 650), the corner Draw's arm outline reaches.
            if (this._show[0] || this._show[1]) y += this._ylen[0];
            double x = this._xlen[1] / 2;
            if (this._show[0])
                grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X - x - this._xlen[0], y - this._ylen[0], 0), 0));
            else grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X - x, y, 0), 0));
            if (this._show[1])
                grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X + x + this._xlen[0], y - this._ylen[0], 0), 1));
            else grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X + x, y, 0), 1));
            y += this._ylen[1];
            if (this._show[2])
                grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X + x + this._xlen[0], y + this._ylen[0], 0), 2));
            else grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X + x, y, 0), 2));
            if (this._show[3])
                grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X - x - this._xlen[0], y + this._ylen[0], 0), 3));
            else grips.Add(new Grip(this, new Grand.Point3d(this.inPoint.X - x, y, 0), 3));
        }

        /// <summary>
        /// 移动夹点
        /// </summary>
        /// <param name="g"></param>
        /// <param name="offset"></param>
        public override void MoveGripPoints(Grip g, Grand.Vector3d offset)
        {
            int index = (int)g.Data;
            // Dragging a grip further than the arm length (with 1 unit slack) in a direction
            // toggles that arm; each index reacts to the pair of directions pointing toward or
            // away from its corner.
            bool thw = offset.X >= this._xlen[0] - 1, blw = offset.X <= -this._xlen[0] + 1,
                tho = offset.Y >= this._ylen[0] - 1, blo = offset.Y <= -this._ylen[0] + 1;
            bool[] show = new bool[] { this._show[0], this._show[1], this._show[2], this._show[3] };

            //已经选择的处理
            if (index == 0)
            {
                // Grip 0 sits at the lower-left corner. A shown arm hides when dragged right or up
                // by at least the arm reach less 1; a hidden arm shows when dragged left or down
                // as far. With the defaults, a 1399 drag right hides it and a 1398 drag does not.
                if (_show[0])
                {
                    if (thw || tho)
                        _show[0] = false;
                }
                else if (blw || blo)
                    _show[0] = true;
            }
            if (index == 1)
            {
                if (_show[1])
                {
                    if (blw || tho)
                        _show[1] = false;
                }
                else if (thw || blo)
                    _show[1] = true;
            }
            if (index == 2)
            {
                if (_show[2])
                {
                    if (blw || blo)
                        _show[2] = false;
                }
                else if (thw || tho)
                    _show[2] = true;
            }
            if (index == 3)
            {
                if (_show[3])
                {
                    if (thw || blo)
                        _show[3] = false;
                }
                else if (blw || tho)
                    _show[3] = true;
            }
            // Refuses any drag that would hide all four arms by restoring the state from before
            // this drag.
            if (!_show[0] && !_show[1] && !_show[2] && !_show[3])
            {
                _show[0] = show[0];
                _show[1] = show[1];
                _show[2] = show[2];
                _show[3] = show[3];
            }


            // Only two diagonally opposite arms is not allowed; a third arm is switched on so the
            // shown arms always form a connected L or more.
            if (_show[0] && !_show[1] && _show[2] && !_show[3])
                _show[1] = true;
            if (!_show[0] && _show[1] && !_show[2] && _show[3])
                _show[0] = true;

            // A strip exists on a side only when exactly one of the two arms meeting there is
            // shown; both or neither means the edge is uniform and the strip is dropped. A new
            // strip starts centred on the column width via MLang(int).
            if ((_show[0] && _show[3]) || (!_show[0] && !_show[3]))
                this.LLang = null;
            else if (this.LLang == null)
                this.LLang = new MLang(this._ylen[1]);

            if ((_show[1] && _show[2]) || (!_show[1] && !_show[2]))
                this.RLang = null;
            else if (this.RLang == null)
                this.RLang = new MLang(this._ylen[1]);

            // With only arms 0 and 1 shown, LLang and RLang are created from _ylen[1] because each
            // of those sides has one arm. BLang is dropped because both lower arms show, and TLang
            // because neither upper arm does. An existing region keeps its edited move and width
            // while its side stays one-armed.
            if ((_show[0] && _show[1]) || (!_show[0] && !_show[1]))
                this.BLang = null;
            else if (this.BLang == null)
                this.BLang = new MLang(this._xlen[1]);

            if ((_show[2] && _show[3]) || (!_show[2] && !_show[3]))
                this.TLang = null;
            else if (this.TLang == null)
                this.TLang = new MLang(this._xlen[1]);
        }
        #endregion

        #region  配变比例
        /// <summary>
        /// 变换
        /// </summary>
        /// <param name="m"></param>
        public override void Transform(Grand.Matrax3d m)
        {
            // Only the insertion point moves; sizes are kept, so scaling leaves the part
            // dimensions unchanged.
            this.inPoint = this.inPoint.Transform(m);
        }
        #endregion

        #region  文件读写        
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="f"></param>
        public override void WriteFiele(SnowFile f)
        {
            // The base entity's data comes first, matching ReadFiele, which calls base.ReadFiele
            // before reading anything else.
            base.WriteFiele(f);
            // Format version; bump it and branch in ReadFiele whenever a field is added, since the
            // reader consumes fields strictly in this order.
            f.WriteInt16(1);
            f.WritePoint2d(this.inPoint);
            // ReadFiele assigns the arrays it reads straight to these fields, so their lengths
            // after loading come from the file. The rest of the class indexes up to _xlen[1],
            // _ylen[1], _height[3] and _wglen[7].
            f.WriteInt32Array(this._xlen);
            f.WriteInt32Array(this._ylen);
            f.WriteInt32Array(this._height);
            f.WriteInt32Array(this._wglen);
            f.WriteBool(this._show[0]);
            f.WriteBool(this._show[1]);
            f.WriteBool(this._show[2]);
            f.WriteBool(this._show[3]);
            f.WriteString(this._name);
            // _jansl is stored as a signed int and cast back to uint on reading.
            f.WriteInt32((int)this._jansl);
            this.jj_jj1.Write(f);
            this.jj_jj2.Write(f);
            this.jj_jj3.Write(f);
            this.jj_jj4.Write(f);
            this.jj_jj5.Write(f);
            //栏杆钢筋
            f.WriteInt32(LLang == null ? 0 : LLang.Value.width);
            // Regions are saved as width then move, in the order L, R, B, T, and a null region
            // writes 0 and 0. ReceiveInput refuses a width of 0 for ids 24 to 30, so a width
            // edited there cannot later load back as null.
            f.WriteInt32(LLang == null ? 0 : LLang.Value.move);
            f.WriteInt32(RLang == null ? 0 : RLang.Value.width);
            f.WriteInt32(RLang == null ? 0 : RLang.Value.move);
            f.WriteInt32(BLang == null ? 0 : BLang.Value.width);
            f.WriteInt32(BLang == null ? 0 : BLang.Value.move);
            f.WriteInt32(TLang == null ? 0 : TLang.Value.width);
            f.WriteInt32(TLang == null ? 0 : TLang.Value.move);
        }

        /// <summary>
        /// 从文件读取
        /// </summary>
        /// <param name="f"></param>
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            // version is 1 for everything WriteFiele produces; it is consulted only before jj_jj5.
            int version = f.ReadInt16();
            this.inPoint = f.ReadPoint2d();
            this._xlen = f.ReadInt32Array();
            this._ylen = f.ReadInt32Array();
            this._height = f.ReadInt32Array();
            this._wglen = f.ReadInt32Array();
            // _show is refilled element by element into the existing array, whereas the size
            // arrays above are replaced by the ones read.
            this._show[0] = f.ReadBool();
            this._show[1] = f.ReadBool();
            this._show[2] = f.ReadBool();
            this._show[3] = f.ReadBool();
            this._name = f.ReadString();
            this._jansl = (uint)f.ReadInt32();
            this.jj_jj1 = SL_JB_ZJ_JJ.Read(f);
            this.jj_jj2 = JB_ZJ_JJ.Read(f);
            this.jj_jj3 = JB_ZJ_JJ.Read(f);
            // jj_jj4 and jj_jj5 are read through ReadObject, while the other three specs use their
            // own type's static Read.
            this.jj_jj4 = f.ReadObject<Grand.SL_JB_ZJ>();
            // Files written with version 0 carry no horizontal bar, so jj_jj5 keeps its field
            // default for them; the read order must mirror WriteFiele field for field.
            if (version > 0)
                this.jj_jj5 = f.ReadObject<Grand.SL_JB_ZJ>();
            //栏杆钢筋
            int v1 = f.ReadInt32(), v2 = f.ReadInt32();
            // Each region is reset to null before its pair is checked, so loading into an entity
            // that already had regions drops any side the file does not carry.
            this.LLang = null; if (v1 > 0) this.LLang = new MLang(v1, v2);
            v1 = f.ReadInt32(); v2 = f.ReadInt32();
            this.RLang = null; if (v1 > 0) this.RLang = new MLang(v1, v2);
            v1 = f.ReadInt32(); v2 = f.ReadInt32();
            this.BLang = null; if (v1 > 0) this.BLang = new MLang(v1, v2);
            v1 = f.ReadInt32(); v2 = f.ReadInt32();
            this.TLang = null; if (v1 > 0) this.TLang = new MLang(v1, v2);
        }
        #endregion

        #region  输出算量表
        /// <summary>
        /// 写输出用的数组
        /// </summary>
        /// <returns></returns>
        public List<object> WriteSheet()
        {
            // book holds one row per schedule line: a BookFormat result for each top bar group and
            // a seven-string array for every other bar. The end of the method casts every row to
            // string[] to fill the name and count columns.
            List<object> book = new List<object>();
            // Shape codes for bar ends: 2 means no hook; a non-zero hook picks 8 or 12 by its
            // sign, and the opposite pair for _wglen[7].
            int n1 = 2, n2 = 2;
            // With _wglen[1] = 200, n1 is 8, and with -200 it is 12. With _wglen[7] = 100, n2 is
            // 12, the opposite mapping.
            if (this._wglen[1] != 0)
                n1 = this._wglen[1] > 0 ? 8 : 12;
            if (this._wglen[7] != 0)
                n2 = this._wglen[7] > 0 ? 12 : 8;

            // addtobook turns one JLin and its count into a row. Each end takes the code, leg and
            // tail values of its flag's pair, and the length is the straight distance from X1 to
            // X2 without the hooks.
            Action<JLin, int, Grand.JB_ZJ, string> addtobook = (j, sl, jb, bz) =>
            {
                BaseLib.JianTu.BookFormat xb = new BaseLib.JianTu.BookFormat();
                if (j.swg)
                {
                    xb.SetLname(n1);
                    xb.SetLwg(0, this._wglen[0]);
                    xb.SetLwg(1, this._wglen[1]);
                }
                else
                {
                    xb.SetLname(n2);
                    xb.SetLwg(0, this._wglen[6]);
                    xb.SetLwg(1, this._wglen[7]);
                }
                if (j.ewg)
                {
                    xb.SetRname(n1);
                    xb.SetRwg(0, this._wglen[0]);
                    xb.SetRwg(1, this._wglen[1]);
                }
                else
                {
                    xb.SetRname(n2);
                    xb.SetRwg(0, this._wglen[6]);
                    xb.SetRwg(1, this._wglen[7]);
                }
                xb.SetLen(Math.Abs(j.X2 - j.X1));
                xb.SetJB(jb);
                xb.SetSL(sl);
                xb.SetBz(bz);
                book.Add(xb.GetF());
                return;
            };

            //生成输出表X向钢筋
            List<JLin> px1 = Make_X();
            //生成输出表Y向钢筋
            List<JLin> py1 = Make_Y();
            // Bars with equal ends and end types are merged into one row counted by sl; the list
            // is emptied as it goes.
            if (px1 != null)
                while (px1.Count > 0)
                {
                    // With the defaults, two bars that both run from -1675 to 1675 with hooked
                    // ends collapse into one row with sl 2. RemoveAt(i--) keeps the index on the
                    // item that slid into the removed slot.
                    var j = px1[0]; px1.RemoveAt(0);
                    int sl = 1;
                    for (int i = 0; i < px1.Count; i++)
                    {
                        if (px1[i].X1 == j.X1 && px1[i].X2 == j.X2 && px1[i].swg == j.swg && px1[i].ewg == j.ewg)
                        {
                            sl++; px1.RemoveAt(i--);
                        }
                    }
                    addtobook(j, sl, this.jj_jj2.JBZJ, "X向");
                }
            if (py1 != null)
                while (py1.Count > 0)
                {
                    var j = py1[0]; py1.RemoveAt(0);
                    int sl = 1;
                    for (int i = 0; i < py1.Count; i++)
                    {
                        if (py1[i].X1 == j.X1 && py1[i].X2 == j.X2 && py1[i].swg == j.swg && py1[i].ewg == j.ewg)
                        {
                            sl++; py1.RemoveAt(i--);
                        }
                    }
                    addtobook(j, sl, this.jj_jj3.JBZJ, "Y向");
                }
            //添加箍筋的
            List<Point3d[]> po = this.Make_O();
            if (po != null)
                for (int i = 0; i < po.Count; i++)
                {
                    var arr = po[i];
                    //根据坐标点拼箍筋公式
                    string gs = "100;";
                    for (int j = 1; j < arr.Length; j++)
                        gs += ((int)((arr[j] - arr[j - 1]).Length())).ToString() + ";";
                    gs += "100";
                    if (arr.Length == 5)
                    {
                        // A stirrup with five points whose ends meet is a closed ring and gets a
                        // two-size code; open shapes are coded by point count.
                        if (arr[0] == arr[4])//正方形箍筋
                        {
                            // lx is the first leg's X extent and ly the second leg's Y extent; the
                            // ring's row lists only these two sizes.
                            int lx = (int)Math.Abs(arr[1].X - arr[0].X), ly = (int)Math.Abs(arr[2].Y - arr[1].Y);
                            book.Add(new string[]{
                        "",
                        "74201",lx+";"+ly,
                        this.jj_jj1.JBZJ.ToString(),
                        "1","环",""
                    });
                        }
                        else //五点直箍筋
                            book.Add(new string[]{
                        "",
                        "11109",gs,
                        this.jj_jj1.JBZJ.ToString(),
                        "1","环",""
                    });
                    }
                    else if (arr.Length == 4)//四点直钢筋
                        book.Add(new string[]{
                        "",
                        "11212",gs,
                        this.jj_jj1.JBZJ.ToString(),
                        "1","环",""
                    });
                    else if (arr.Length == 3)//三点直钢筋
                        book.Add(new string[]{
                        "",
                        "11202",gs,
                        this.jj_jj1.JBZJ.ToString(),
                        "1","环",""
                    });
                }
            //添加斜撑
            List<Point3d[]> ps = this.Make_S();
            if (ps != null)
            {
                // Each radial bar becomes its list of leg lengths, so a bar with both the
                // _wglen[5] leg and the _wglen[3] tail has three; single-point arrays are skipped.
                List<int[]> lens = new List<int[]>();
                for (int i = 0; i < ps.Count; i++)
                {
                    var arr = ps[i];
                    if (arr.Length > 1)
                    {
                        var val = new int[arr.Length - 1];
                        for (int j = 0; j < arr.Length - 1; j++)
                            val[j] = (int)((arr[j] - arr[j + 1]).Length());
                        lens.Add(val);
                    }
                }
                while (lens.Count > 0)
                {
                    int sl = 1;
                    var val = lens[0]; lens.RemoveAt(0);
                    for (int i = 0; i < lens.Count; i++)
                    {
                        if (lens[i].Length == val.Length)
                        {
                            bool k = true;
                            for (int j = 0; j < val.Length; j++)
                            {
                                // Radial bars whose leg lengths all match within 10 are counted as
                                // one row.
                                if (Math.Abs(val[j] - lens[i][j]) > 10)
                                {
                                    k = false;
                                    break;
                                }
                            }
                            if (k)
                            {
                                sl++;
                                lens.RemoveAt(i--);
                            }
                        }
                    }
                    // The row uses the first bar's lengths; bars merged with it within 10 are
                    // counted but not averaged in. A leg count of 1, 2 or 3 picks the code, and
                    // for two legs, whether the first leg is shorter picks between two codes.
                    if (val.Length == 1)
                        book.Add(new string[]{
                            "",
                            "10000",
                            val[0].ToString(),
                            new JB_ZJ(this.jj_jj4.JB,this.jj_jj4.ZJ).ToString(),
                            sl.ToString(),
                            "放射筋",
                            ""
                        });
                    else if (val.Length == 2)
                    {
                        if (val[0] < val[1])
                            book.Add(new string[]{
                            "",
                            "10400",
                            val[0]+";"+val[1],
                            new JB_ZJ(this.jj_jj4.JB,this.jj_jj4.ZJ).ToString(),
                            sl.ToString(),
                            "放射筋",
                            ""
                        });
                        else
                            book.Add(new string[]{
                            "",
                            "10004",
                            val[0]+";"+val[1],
                            new JB_ZJ(this.jj_jj4.JB,this.jj_jj4.ZJ).ToString(),
                            sl.ToString(),
                            "放射筋",
                            ""
                        });
                    }
                    else if (val.Length == 3)
                        book.Add(new string[]{
                            "",
                            "10404",
                            val[0]+";"+val[1]+";"+val[2],
                            new JB_ZJ(this.jj_jj4.JB,this.jj_jj4.ZJ).ToString(),
                            sl.ToString(),
                            "放射筋",
                            ""
                        });
                }
            }
            //添加水平筋
            List<Point2d[]> pp = this.Make_P1();
            if (pp != null)
                for (int i = 0; i < pp.Count; i++)
                {
                    var arr = pp[i];
                    // A closed five-point ring lists its two side lengths. A perimeter over 8000
                    // takes another code with twice the quantity, so a 2500 by 1800 ring (8600) is
                    // listed that way and a 2000 by 1500 ring (7000) is not.
                    if (arr.Length == 5 && arr[0] == arr[4])
                    {
                        int x1 = (int)(arr[0] - arr[1]).Length(), x2 = (int)(arr[1] - arr[2]).Length();
                        //水平筋周长超过8M
                        if (x1 * 2 + x2 * 2 > 8000)
                            book.Add(new string[]{
                        "",
                        "12202",
                        x1+";"+x2,
                        new JB_ZJ(this.jj_jj5.JB,this.jj_jj5.ZJ).ToString(),
                        (this.jj_jj5.SL*2).ToString(),
                        "水平筋",
                        ""
                    });
                        else
                            book.Add(new string[]{
                        "",
                        "14201",
                        x1+";"+x2,
                        new JB_ZJ(this.jj_jj5.JB,this.jj_jj5.ZJ).ToString(),
                        this.jj_jj5.SL.ToString(),
                        "水平筋",
                        ""
                    });
                    }
                    else if (arr.Length == 5)
                    {
                        int x1 = (int)(arr[0] - arr[1]).Length(),
                            x2 = (int)(arr[1] - arr[2]).Length(),
                            x3 = (int)(arr[2] - arr[3]).Length(),
                            x4 = (int)(arr[3] - arr[4]).Length();
                        book.Add(new string[]{
                        "",
                        "14213",x1+";"+x2+";"+x3+";"+x4,
                        new JB_ZJ(this.jj_jj5.JB,this.jj_jj5.ZJ).ToString(),
                        this.jj_jj5.SL.ToString(),
                        "水平筋",
                        ""
                    });
                    }
                    else if (arr.Length == 4)
                    {
                        int x1 = (int)(arr[0] - arr[1]).Length(),
                            x2 = (int)(arr[1] - arr[2]).Length(),
                            x3 = (int)(arr[2] - arr[3]).Length();
                        book.Add(new string[]{
                        "",
                        "12424",x1+";"+x2+";"+x3,
                        new JB_ZJ(this.jj_jj5.JB,this.jj_jj5.ZJ).ToString(),
                        this.jj_jj5.SL.ToString(),
                        "水平筋",
                        ""
                    });
                    }
                    else if (arr.Length == 3)
                    {
                        int x1 = (int)(arr[0] - arr[1]).Length(),
                            x2 = (int)(arr[1] - arr[2]).Length();
                        book.Add(new string[]{
                        "",
                        "12422",x1+";"+x2,
                        new JB_ZJ(this.jj_jj5.JB,this.jj_jj5.ZJ).ToString(),
                        this.jj_jj5.SL.ToString(),
                        "水平筋",
                        ""
                    });
                    }
                }
            // With no bars at all there is nothing to list; otherwise the name goes on the first
            // row only.
            if (book.Count == 0) return null;
            //添加构件名称跟数量
            ((string[])book[0])[0] = this._name;
            // The piece count is appended to every quantity as "*n" rather than multiplied in.
            if (this._jansl > 1)
            {
                // A _jansl of 3 turns a quantity of 2 into 2*3 in every row, including the rows
                // that came from BookFormat.
                string js = "*" + this._jansl;
                for (int i = 0; i < book.Count; i++)
                    ((string[])book[i])[4] += js;
            }
            return book;
        }

        /// <summary>
        /// 创建输出用的X向钢筋
        /// </summary>
        /// <returns></returns>
        private List<JLin> Make_X()
        {
            // With no slope layer height there are no top bars, and both callers skip a null list.
            if (this._height[1] == 0) return null;
            // xw and xw1 are the column's left and right faces, xw0 and xw2 the arm ends, and yw,
            // yw1, yw0 and yw2 the same in Y. Halving is integer division. The defaults give xw
            // -300, xw1 300, xw0 -1700 and xw2 1700.
            int xw = -this._xlen[1] / 2, xw1 = -xw, xw0 = xw - this._xlen[0], xw2 = -xw0;
            int yw = -this._ylen[1] / 2, yw1 = -yw, yw0 = yw - this._ylen[0], yw2 = -yw0;
            List<JLin> plist = new List<JLin>();
            // kx and ky start 50 inside the lower and upper arm ends; bars step from kx toward ky
            // by jj_jj2.JJ.
            int kx = yw0 + 50, ky = yw2 - 50;

            // With bottom arms shown the bars run upward from the bottom edge; otherwise they run
            // downward from the top edge. With strips on both sides the run stops at the nearer
            // strip.
            if (this._show[0] || this._show[1])
            {
                if (this.LLang != null && this.RLang != null)
                    ky = yw + Math.Max(this.LLang.Value.move, this.RLang.Value.move) - 50;
                while (true)
                {
                    plist.Add(new JLin(xw0 + 25, xw2 - 25, kx));
                    // Bars start 50 inside the outer edge and step by the spacing; the last
                    // partial gap gets an extra bar only if it is more than 0.3 of a spacing. With
                    // spacing 150 and 60 left over, 60/150 = 0.4 adds one.
                    if (kx + jj_jj2.JJ > ky)
                    {
                        double sl = (double)(ky + 50 - kx) / jj_jj2.JJ;
                        if (sl > 0.3) plist.Add(new JLin(xw0 + 25, xw2 - 25, ky));
                        break;
                    }
                    kx += (int)jj_jj2.JJ;
                }
            }
            else
            {
                // Top-down case: bars start at ky and step down until the next one would pass yw
                // plus the smaller region Top plus 50.
                kx = ky;
                if (this.LLang != null && this.RLang != null)
                    ky = yw + Math.Min(this.LLang.Value.Top, this.RLang.Value.Top) + 50;
                else if (this.LLang != null)
                    ky = yw + this.LLang.Value.Top + 50;
                else if (this.RLang != null)
                    ky = yw + this.RLang.Value.Top + 50;
                while (true)
                {
                    plist.Add(new JLin(xw0 + 25, xw2 - 25, kx));
                    if (kx - jj_jj2.JJ < ky)
                    {
                        // Mirror of the bottom-up remainder test: the leftover gap above ky plus
                        // 50, divided by the spacing, must exceed 0.3 for a last bar at ky.
                        double sl = (double)(kx - ky + 50) / jj_jj2.JJ;
                        if (sl > 0.3) plist.Add(new JLin(xw0 + 25, xw2 - 25, ky));
                        break;
                    }
                    kx -= (int)jj_jj2.JJ;
                }
            }

            // swg and ewg true means that end bends with the arm hooks _wglen[0] and [1]; false
            // means it stops 50 inside the column or a strip and uses _wglen[6] and [7] instead.
            for (int i = 0; i < plist.Count; i++)
            {
                //栏杆处起点
                if (this.LLang != null && plist[i].Y >= yw + LLang.Value.move &&
                    plist[i].Y <= yw + LLang.Value.Top)
                {
                    // With LLang at move 150 and width 300 on a 600-deep column (yw -300), bars
                    // with Y from -150 to 150 are cut to X1 = -250 and lose their left hook.
                    plist[i].X1 = xw + 50;
                    plist[i].swg = false;
                }
                if (this.RLang != null && plist[i].Y >= yw + RLang.Value.move &&
                    plist[i].Y <= yw + RLang.Value.Top)
                {
                    plist[i].X2 = xw1 - 50;
                    plist[i].ewg = false;
                }
                //横出挑起点
                if (!this._show[0] && !this._show[3] &&
                    plist[i].Y >= yw && plist[i].Y <= yw1)
                {
                    // With no left arm at all, every bar within the column's depth stops 50 inside
                    // the left face.
                    plist[i].X1 = xw + 50;
                    plist[i].swg = false;
                }
                if (!this._show[1] && !this._show[2] &&
                    plist[i].Y >= yw && plist[i].Y <= yw1)
                {
                    plist[i].X2 = xw1 - 50;
                    plist[i].ewg = false;
                }

                //下边横出挑
                if (this.BLang != null && plist[i].Y < yw1)
                {
                    // BLang exists only when exactly one lower arm shows. On the missing side,
                    // bars in the arm band between yw0 and yw move their end to 50 inside BLang's
                    // start or far edge. Bars in the column band that still carry a hook but cross
                    // LLang or RLang are cut at the column face.
                    if (!this._show[0])
                    {
                        if (plist[i].Y > yw0 && plist[i].Y < yw)
                        {
                            plist[i].X1 = xw + BLang.Value.move + 50;
                            plist[i].swg = false;
                        }
                        else if (plist[i].Y >= yw && plist[i].swg && this.LLang != null &&
                            plist[i].Y < yw + LLang.Value.Top)
                        {
                            plist[i].X1 = xw + 50;
                            plist[i].swg = false;
                        }
                    }
                    else if (!this._show[1])
                    {
                        if (plist[i].Y > yw0 && plist[i].Y < yw)
                        {
                            plist[i].X2 = xw + BLang.Value.Top - 50;
                            plist[i].ewg = false;
                        }
                        else if (plist[i].Y >= yw && plist[i].ewg && this.RLang != null &&
                            plist[i].Y < yw + RLang.Value.Top)
                        {
                            plist[i].X2 = xw1 - 50;
                            plist[i].ewg = false;
                        }
                    }
                }
                //上边横出挑
                if (this.TLang != null && plist[i].Y > yw)
                {
                    // TLang is handled the same way for the band between yw1 and yw2 and the upper
                    // arms, with the move of LLang or RLang marking where the column band cut
                    // begins.
                    if (!this._show[3])
                    {
                        if (plist[i].Y > yw1 && plist[i].Y < yw2)
                        {
                            plist[i].X1 = xw + TLang.Value.move + 50;
                            plist[i].swg = false;
                        }
                        else if (plist[i].Y <= yw1 && plist[i].swg && this.LLang != null &&
                            plist[i].Y > yw + LLang.Value.move)
                        {
                            plist[i].X1 = xw + 50;
                            plist[i].swg = false;
                        }
                    }
                    else if (!this._show[2])
                    {
                        if (plist[i].Y > yw1 && plist[i].Y < yw2)
                        {
                            plist[i].X2 = xw + TLang.Value.Top - 50;
                            plist[i].ewg = false;
                        }
                        else if (plist[i].Y <= yw1 && plist[i].ewg && this.RLang != null &&
                            plist[i].Y > yw + RLang.Value.move)
                        {
                            plist[i].X2 = xw1 - 50;
                            plist[i].ewg = false;
                        }
                    }
                }

                // A bar cut short at both ends carries no arm anchorage and is dropped; bars still
                // lying in a hidden arm region are removed too.
                if (!plist[i].swg && !plist[i].ewg)
                    plist.RemoveAt(i--);
                //去掉在出挑区域
                else if (this.LLang != null)
                {
                    // When a left arm is hidden, bars that still reach past the left column face
                    // inside that arm's Y range are removed. The RLang branch does the same on the
                    // right and runs only when LLang is null.
                    if (!_show[0] && plist[i].Y < yw + this.LLang.Value.Top && plist[i].X1 < xw)
                    {
                        plist.RemoveAt(i--);
                        continue;
                    }
                    if (!this._show[3] && plist[i].Y > yw + this.LLang.Value.move && plist[i].X1 < xw)
                        plist.RemoveAt(i--);
                }
                else if (this.RLang != null)
                {
                    if (!_show[1] && plist[i].Y < yw + this.RLang.Value.Top && plist[i].X2 > xw1)
                    {
                        plist.RemoveAt(i--);
                        continue;
                    }
                    if (!this._show[2] && plist[i].Y > yw + this.RLang.Value.move && plist[i].X2 > xw1)
                        plist.RemoveAt(i--);
                }
            }
            // An empty list becomes null, which WriteSheet and DoubleClickEdit both check.
            if (plist.Count == 0) return null;
            return plist;
        }

        /// <summary>
        /// 得到Y向钢筋
        /// </summary>
        /// <returns></returns>
        private List<JLin> Make_Y()
        {
            if (this._height[1] == 0) return null;
            int xw = -this._xlen[1] / 2, xw1 = -xw, xw0 = xw - this._xlen[0], xw2 = -xw0;
            int yw = -this._ylen[1] / 2, yw1 = -yw, yw0 = yw - this._ylen[0], yw2 = -yw0;

            List<JLin> plist = new List<JLin>();
            // Same setup as Make_X with the axes exchanged: bars step across X from 50 inside an
            // arm end, each running from yw0 + 25 to yw2 - 25 in Y and spaced by jj_jj3.JJ.
            int kx = xw0 + 50, ky = xw2 - 50;

            // Bars start from the left when a left arm exists; otherwise they start from the right
            // and work leftward. BLang and TLang set where the run stops.
            if (this._show[0] || this._show[3])
            {
                if (this.BLang != null && this.TLang != null)
                    ky = xw + Math.Max(this.BLang.Value.move, this.TLang.Value.move) - 50;
                while (true)
                {
                    plist.Add(new JLin(yw0 + 25, yw2 - 25, kx));
                    if (kx + jj_jj3.JJ > ky)
                    {
                        double sl = (double)(ky + 50 - kx) / jj_jj3.JJ;
                        if (sl > 0.3) plist.Add(new JLin(yw0 + 25, yw2 - 25, ky));
                        break;
                    }
                    kx += (int)jj_jj3.JJ;
                }
            }
            else
            {
                kx = ky;
                if (this.BLang != null && this.TLang != null)
                    ky = xw + Math.Min(this.BLang.Value.Top, this.TLang.Value.Top) + 50;
                else if (this.BLang != null)
                    ky = xw + this.BLang.Value.Top + 50;
                else if (this.TLang != null)
                    ky = xw + this.TLang.Value.Top + 50;
                while (true)
                {
                    plist.Add(new JLin(yw0 + 25, yw2 - 25, kx));
                    if (kx - jj_jj3.JJ < ky)
                    {
                        double sl = (double)(kx - ky + 50) / jj_jj3.JJ;
                        if (sl > 0.3) plist.Add(new JLin(yw0 + 25, yw2 - 25, ky));
                        break;
                    }
                    kx -= (int)jj_jj3.JJ;
                }
            }
            // Mirror of the Make_X trimming with the axes swapped: JLin.Y here is an X position
            // and X1/X2 run along Y.
            for (int i = 0; i < plist.Count; i++)
            {
                //栏杆处起点
                if (this.BLang != null && plist[i].Y >= xw + BLang.Value.move &&
                    plist[i].Y <= xw + BLang.Value.Top)
                {
                    plist[i].X1 = yw + 50;
                    plist[i].swg = false;
                }
                if (this.TLang != null && plist[i].Y >= xw + TLang.Value.move &&
                    plist[i].Y <= xw + TLang.Value.Top)
                {
                    plist[i].X2 = yw1 - 50;
                    plist[i].ewg = false;
                }
                //横出挑起点
                if (!this._show[0] && !this._show[1] &&
                    plist[i].Y >= xw && plist[i].Y <= xw1)
                {
                    plist[i].X1 = yw + 50;
                    plist[i].swg = false;
                }
                if (!this._show[3] && !this._show[2] &&
                    plist[i].Y >= xw && plist[i].Y <= xw1)
                {
                    plist[i].X2 = yw1 - 50;
                    plist[i].ewg = false;
                }
                //左边横出挑
                if (this.LLang != null && plist[i].Y < xw1)
                {
                    if (!this._show[0])
                    {
                        if (plist[i].Y > xw0 && plist[i].Y < xw)
                        {
                            plist[i].X1 = yw + LLang.Value.move + 50;
                            plist[i].swg = false;
                        }
                        else if (plist[i].Y >= xw && plist[i].swg && this.BLang != null &&
                            plist[i].Y < xw + BLang.Value.Top)
                        {
                            plist[i].X1 = yw + 50;
                            plist[i].swg = false;
                        }
                    }
                    else if (!this._show[3])
                    {
                        if (plist[i].Y > xw0 && plist[i].Y < xw)
                        {
                            plist[i].X2 = yw + LLang.Value.Top - 50;
                            plist[i].ewg = false;
                        }
                        else if (plist[i].Y >= xw && plist[i].ewg && this.TLang != null &&
                            plist[i].Y < xw + TLang.Value.Top)
                        {
                            plist[i].X2 = yw1 - 50;
                            plist[i].ewg = false;
                        }
                    }
                }
                //右边横出挑
                if (this.RLang != null && plist[i].Y > xw)
                {
                    if (!this._show[1])
                    {
                        if (plist[i].Y > xw1 && plist[i].Y < xw2)
                        {
                            plist[i].X1 = yw + RLang.Value.move + 50;
                            plist[i].swg = false;
                        }
                        else if (plist[i].Y <= xw1 && plist[i].swg && this.BLang != null &&
                            plist[i].Y > xw + BLang.Value.move)
                        {
                            plist[i].X1 = yw + 50;
                            plist[i].swg = false;
                        }
                    }
                    else if (!this._show[2])
                    {
                        if (plist[i].Y > xw1 && plist[i].Y < xw2)
                        {
                            plist[i].X2 = yw + RLang.Value.Top - 50;
                            plist[i].ewg = false;
                        }
                        else if (plist[i].Y <= xw1 && plist[i].ewg && this.TLang != null &&
                            plist[i].Y > xw + TLang.Value.move)
                        {
                            plist[i].X2 = yw1 - 50;
                            plist[i].ewg = false;
                        }
                    }
                }

                if (!plist[i].swg && !plist[i].ewg)
                    plist.RemoveAt(i--);
                //去掉在出挑区域
                else if (this.BLang != null)
                {
                    if (!_show[0] && plist[i].Y < xw + this.BLang.Value.Top && plist[i].X1 < yw)
                    {
                        plist.RemoveAt(i--);
                        continue;
                    }
                    if (!this._show[1] && plist[i].Y > xw + this.BLang.Value.move && plist[i].X1 < yw)
                        plist.RemoveAt(i--);
                }
                else if (this.TLang != null)
                {
                    if (!_show[3] && plist[i].Y < xw + this.TLang.Value.Top && plist[i].X2 > yw1)
                    {
                        plist.RemoveAt(i--);
                        continue;
                    }
                    if (!this._show[2] && plist[i].Y > xw + this.TLang.Value.move && plist[i].X2 > yw1)
                        plist.RemoveAt(i--);
                }
            }
            if (plist.Count == 0) return null;
            return plist;
        }

        /// <summary>
        /// 绘制箍筋
        /// </summary>
        /// <returns></returns>
        private List<Point3d[]> Make_O()
        {
            // No stirrups are built without both brace dimensions, or when jj_jj1 has neither SL
            // nor JJ above 0.
            if (this._height[2] == 0 || this._height[3] == 0) return null;
            if (this.jj_jj1.SL <= 0 && this.jj_jj1.JJ <= 0) return null;

            //计算上边斜筋长度
            Vector2d line = new Vector2d(_height[3], _height[2]);
            // line1 is the brace in a local section frame: the slope layer's underside is y = 0,
            // the foot is at (0, -_height[2]) on the column face x = 0, and the line is shifted 20
            // sideways. xp is where it crosses the column face.
            Line2d line1 = new Line2d(new Point2d(0, -_height[2]), line);
            line1.Point += line1.Vector.Rotate90() * 20;
            Point2d xp = line1.IntersectPoint(new Line2d(new Point2d(0, 0), new Vector2d(0, 1)));
            Point2d ep = line1.IntersectPoint(new Line2d(new Point2d(0, 0), new Vector2d(1, 0)));
            int idc = (int)_height[2];
            int idc1 = (int)this.jj_jj1.SL, idc2 = (int)this.jj_jj1.JJ;
            // Same spacing/count derivation as the stirrups drawn in Draw; both must change
            // together or the schedule will disagree with the drawing.
            if (idc2 == 0)
            {
                idc2 = idc / (idc1 + 1);
                if (idc2 < 50)
                {
                    idc2 = 50;
                    idc1 = idc / idc2 - 1;
                }
            }
            else if (idc1 == 0)
            {
                idc1 = idc / idc2 - 1;
                if (idc1 > 50)
                {
                    idc2 = 50;
                    idc1 = idc / idc2 - 1;
                }
            }

            List<Point2d> pl = new List<Point2d>();
            // Levels start 0.75 of a spacing below the underside and drop one spacing at a time.
            // Each level stores the brace's horizontal offset at that height, truncated, as its X.
            // A spacing of 100 gives levels -75, -175, -275 and so on.
            double y = -idc2 * 0.75;
            // Stirrups stop 30 short of the lower end of the offset brace line even if the count
            // is not used up.
            while (y > xp.Y + 30 && idc1 > 0)
            {
                Point2d sp = line1.IntersectPoint(new Line2d(new Point2d(0, y), new Vector2d(1, 0)));
                pl.Add(new Point2d((int)sp.X, y));
                y -= idc2;
                idc1--;
            }
            // Each level's offset is added outward on every side, so an offset of 120 on a 600 by
            // 600 column gives an 840 by 840 ring.
            double xw = -this._xlen[1] / 2, xw1 = -xw;
            double yw = -this._ylen[1] / 2, yw1 = -yw;
            List<Point3d[]> plist = new List<Point3d[]>();
            for (int i = 0; i < pl.Count; i++)
            {
                // Each stirrup level grows outward by its horizontal offset on all four sides; the
                // branch chosen below cuts the ring open where arms are hidden, ending 50 inside
                // the strip edges.
                Point3d p1 = new Point3d(xw - pl[i].X, yw - pl[i].X, pl[i].Y),
                    p2 = new Point3d(xw1 + pl[i].X, yw - pl[i].X, pl[i].Y),
                    p3 = new Point3d(xw1 + pl[i].X, yw1 + pl[i].X, pl[i].Y),
                    p4 = new Point3d(xw - pl[i].X, yw1 + pl[i].X, pl[i].Y);
                // Every arm combination MoveGripPoints allows has a branch here; the strips read
                // in each branch exist because exactly one of their two neighbouring arms is
                // shown.
                if (this._show[0] && this._show[1] && this._show[2] && this._show[3])
                {
                    // With all four arms, the ring is closed and its last point repeats the first,
                    // the form WriteSheet lists under its two-size code.
                    plist.Add(new Point3d[] { p1, p2, p3, p4, p1 });
                    continue;
                }
                else if (!this._show[0] && this._show[1] && this._show[2] && this._show[3])
                {
                    // Lower-left arm missing: the ring opens at that corner, ending 50 past
                    // BLang.move on the bottom side and 50 past LLang.move on the left side.
                    plist.Add(new Point3d[]{
                        new Point3d(xw+this.BLang.Value.move+50,p1.Y,p1.Z),
                        p2,p3,p4,new Point3d(p1.X,yw+LLang.Value.move+50,p1.Z)});
                    continue;
                }
                else if (this._show[0] && !this._show[1] && this._show[2] && this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(p3.X,yw+this.RLang.Value.move+50,p1.Z),p3,p4,p1,
                        new Point3d(xw+BLang.Value.Top-50,p1.Y,p1.Z)
                    });
                    continue;
                }
                else if (this._show[0] && this._show[1] && !this._show[2] && this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(xw+this.TLang.Value.Top-50,p3.Y,p3.Z),p4,p1,p2,
                        new Point3d(p2.X,yw+this.RLang.Value.Top-50,p3.Z)});
                    continue;
                }
                else if (this._show[0] && this._show[1] && this._show[2] && !this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(p1.X,yw+this.LLang.Value.Top-50,p1.Z),p1,p2,p3,
                        new Point3d(xw+this.TLang.Value.move+50,p3.Y,p3.Z)});
                    continue;
                }
                else if (!this._show[0] && !this._show[1] && this._show[2] && this._show[3])
                {
                    // Only the upper arms: an open U from the left side at LLang.move + 50, round
                    // the top, to the right side at RLang.move + 50.
                    plist.Add(new Point3d[]{
                        new Point3d(p1.X,yw+this.LLang.Value.move+50,p1.Z),p4,p3,
                        new Point3d(p2.X,yw+this.RLang.Value.move+50,p1.Z)});
                    continue;
                }
                else if (this._show[0] && this._show[1] && !this._show[2] && !this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(p2.X,yw+this.RLang.Value.Top-50,p1.Z),p2,p1,
                        new Point3d(p1.X,yw+this.LLang.Value.Top-50,p1.Z)});
                    continue;
                }
                else if (this._show[0] && !this._show[1] && !this._show[2] && this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(xw+this.TLang.Value.Top-50,p4.Y,p1.Z),p4,p1,
                        new Point3d(xw+this.BLang.Value.Top-50,p1.Y,p1.Z)});
                    continue;
                }
                else if (!this._show[0] && this._show[1] && this._show[2] && !this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(xw+this.BLang.Value.move+50,p2.Y,p1.Z),p2,p3,
                        new Point3d(xw+this.TLang.Value.move+50,p3.Y,p1.Z)});
                    continue;
                }
                else if (this._show[0] && !this._show[1] && !this._show[2] && !this._show[3])
                {
                    // Single arm: a three-point L around that arm's corner, each end set 50 toward
                    // the corner from the region edge on that side.
                    plist.Add(new Point3d[]{
                        new Point3d(p1.X,yw+this.LLang.Value.Top-50,p1.Z),p1,
                        new Point3d(xw+this.BLang.Value.Top-50,p1.Y,p1.Z)});
                    continue;
                }
                else if (!this._show[0] && this._show[1] && !this._show[2] && !this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(xw+this.BLang.Value.move+50,p2.Y,p1.Z),p2,
                        new Point3d(p2.X,yw+this.RLang.Value.Top-50,p1.Z)});
                    continue;
                }
                else if (!this._show[0] && !this._show[1] && this._show[2] && !this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(p2.X,yw+this.RLang.Value.move+50,p1.Z),p3,
                        new Point3d(xw+this.TLang.Value.move+50,p3.Y,p1.Z)});
                    continue;
                }
                else if (!this._show[0] && !this._show[1] && !this._show[2] && this._show[3])
                {
                    plist.Add(new Point3d[]{
                        new Point3d(xw+this.TLang.Value.Top-50,p4.Y,p1.Z),p4,
                        new Point3d(p1.X,yw+this.LLang.Value.move+50,p1.Z)});
                    continue;
                }
            }
            if (plist.Count == 0) return null;
            return plist;
        }

        /// <summary>
        /// 创建绘制用的斜筋
        /// </summary>
        /// <returns></returns>
        private List<Point3d[]> Make_S()
        {
            if (this._height[2] == 0 || this._height[3] == 0) return null;
            // At least two radial bars per side are needed because spacing divides by SL - 1.
            if (this.jj_jj4.SL < 2) return null;

            List<Point3d[]> plist = new List<Point3d[]>();
            // nxle is the brace direction normalised, and moveval shifts the bar 25 off the brace
            // face. sp is where the shifted line crosses y = 0 and ep where it crosses x = 0;
            // these give the extra horizontal reach of the bar tops and the raise of the feet.
            Vector2d xle = new Vector2d((double)_height[3], (double)_height[2]);
            var nxle = xle.Normal();
            Vector2d moveval = nxle.Rotate90() * 25;
            Line2d line1 = new Line2d(new Point2d(0, 0), new Vector2d(1, 0));
            Point2d sp = line1.IntersectPoint(new Line2d(new Point2d(moveval.X, moveval.Y),
                nxle));

            Line2d line2 = new Line2d(new Point2d(0, 0), new Vector2d(0, 1));
            Point2d ep = line2.IntersectPoint(new Line2d(new Point2d(moveval.X, moveval.Y),
                nxle));
            //X向跨下边距0点坐标
            double zd = -this._height[0] - this._height[1];
            //斜撑xy面上低0点标高
            double _zd = zd - this._height[2] + ep.Y;
            double jx1 = -_xlen[1] / 2, jx2 = -jx1;
            double jy1 = -this._ylen[1] / 2, jy2 = -jy1;

            // lx1 to ly2 give the bar tops: the column faces pushed out by _height[3] plus sp.X
            // into a rectangle at level zd. The feet stay on the column faces at _zd.
            double lx1 = jx1 - this._height[3] - sp.X, lx2 = jx2 + this._height[3] + sp.X;
            double ly1 = jy1 - this._height[3] - sp.X, ly2 = jy2 + this._height[3] + sp.X;
            double lx3 = lx2 - lx1, ly3 = ly2 - ly1;
            // Corner bars are added once and each side gets SL - 2 inner bars, so SL = 10 gives 4
            // + 4*8 = 36 bars before trimming.
            double lx4 = lx3 / (this.jj_jj4.SL - 1), ly4 = ly3 / (this.jj_jj4.SL - 1);
            // Feet are spaced along the column side (lx5, ly5) and tops along the wider outer
            // rectangle (lx4, ly4), so the bars fan out. With SL 10 on a 600 side, the feet are
            // about 66.7 apart.
            double lx5 = _xlen[1] / (this.jj_jj4.SL - 1), ly5 = _ylen[1] / (this.jj_jj4.SL - 1);
            plist.Add(new Point3d[]{
                new Point3d(jx1,jy1,_zd),new Point3d(lx1,ly1,zd)
                });
            plist.Add(new Point3d[]{
                new Point3d(jx2,jy1,_zd),new Point3d(lx2,ly1,zd)
            });
            plist.Add(new Point3d[]{
                new Point3d(jx2,jy2,_zd),new Point3d(lx2,ly2,zd)
            });
            plist.Add(new Point3d[]{
                new Point3d(jx1,jy2,_zd),new Point3d(lx1,ly2,zd)
            });
            for (int i = 0; i < this.jj_jj4.SL - 2; i++)
            {
                plist.Add(new Point3d[]{
                    new Point3d(jx1+(i+1)*lx5,jy1,_zd),new Point3d(lx1+(i+1)*lx4,ly1,zd)
                });
                plist.Add(new Point3d[]{
                    new Point3d(jx1+(i+1)*lx5,jy2,_zd),new Point3d(lx1+(i+1)*lx4,ly2,zd)
                });
            }
            for (int i = 0; i < this.jj_jj4.SL - 2; i++)
            {
                plist.Add(new Point3d[]{
                    new Point3d(jx1,jy1+(i+1)*ly5,_zd),new Point3d(lx1,ly1+(i+1)*ly4,zd)
                });
                plist.Add(new Point3d[]{
                    new Point3d(jx2,jy1+(i+1)*ly5,_zd),new Point3d(lx2,ly1+(i+1)*ly4,zd)
                });
            }
            //删除在出挑范围的点
            if (!this._show[0] || !this._show[1] || !this._show[2] || !this._show[3])
            {
                // Bars whose top end falls in the quadrant of a hidden arm are dropped; strip
                // edges, when present, set that quadrant's boundary.
                for (int i = 0; i < plist.Count; i++)
                {
                    // When a neighbouring arm is hidden too, the region on that side is null and
                    // the limit falls back to the far column face, so the cleared area covers the
                    // quadrants of both hidden arms.
                    double ax = 0, ay = 0;
                    if (!this._show[0])
                    {
                        ax = this.BLang == null ? jx2 : jx1 + BLang.Value.Top;
                        ay = this.LLang == null ? jy2 : jy1 + LLang.Value.Top;
                        if (plist[i][1].X <= ax && plist[i][1].Y <= ay)
                        {
                            plist.RemoveAt(i--); continue;
                        }
                    }
                    if (!this._show[1])
                    {
                        ax = this.BLang == null ? jx1 : jx1 + BLang.Value.move;
                        ay = this.RLang == null ? jy2 : jy1 + RLang.Value.Top;
                        if (plist[i][1].X >= ax && plist[i][1].Y <= ay)
                        {
                            plist.RemoveAt(i--); continue;
                        }
                    }
                    if (!this._show[2])
                    {
                        ax = this.TLang == null ? jx1 : jx1 + TLang.Value.move;
                        ay = this.RLang == null ? jy1 : jy1 + RLang.Value.move;
                        if (plist[i][1].X >= ax && plist[i][1].Y >= ay)
                        {
                            plist.RemoveAt(i--); continue;
                        }
                    }
                    if (!this._show[3])
                    {
                        ax = this.TLang == null ? jx2 : jx1 + TLang.Value.Top;
                        ay = this.LLang == null ? jy1 : jy1 + LLang.Value.move;
                        if (plist[i][1].X <= ax && plist[i][1].Y >= ay)
                        {
                            plist.RemoveAt(i--); continue;
                        }
                    }
                }
            }
            //对端点进行配变
            zd = -this._height[0] - this._height[1] + (nxle * (float)this._wglen[2]).Y;
            // zd is now the level the tops move to: the slope underside raised by the vertical
            // part of a _wglen[2] step along nxle. A 45-degree brace with _wglen[2] of 980 raises
            // it by about 693.
            for (int i = 0; i < plist.Count; i++)
            {
                var arr = plist[i];
                var nxle1 = arr[1] - arr[0];
                var newxle = nxle1.Normal();
                // temp is the distance along the bar's unit direction from its top to level zd;
                // the foot is then pushed back along the same direction by _wglen[4].
                double temp = (zd - arr[1].Z) / newxle.Z;
                arr[1] += newxle * temp;
                // A positive _wglen[3] passes a point that far beyond the new top, along the
                // direction from the origin to that top, to ArrayLastAdd. A positive _wglen[5]
                // passes a point that far straight below the foot to ArrayInsertAdd at index 0.
                if (this._wglen[3] > 0)
                    Grand.Overt.ArrayLastAdd(ref arr, arr[1] + new Vector3d(arr[1].X, arr[1].Y, arr[1].Z).Normal()
                        * (float)this._wglen[3]);
                arr[0] -= newxle * (float)this._wglen[4];
                if (this._wglen[5] > 0)
                    Grand.Overt.ArrayInsertAdd(ref arr, 0, arr[0] - new Vector3d(0, 0, 1) * (float)this._wglen[5]);
                plist[i] = arr;
            }
            if (plist.Count == 0) return null;
            return plist;
        }

        /// <summary>
        /// 水平筋的坐标
        /// </summary>
        /// <returns></returns>
        private List<Grand.Point2d[]> Make_P1()
        {
            // Horizontal bars need more than 60 of slope height; Draw uses the same limit.
            if (this._height[1] <= 60) return null;
            // With _xlen[0] of 1400, a column width of 600 and ZJ of 14 for both specs, sx1 is
            // -1400 - 300 + 25 + 14 + 7 = -1654.
            double xw = -this._xlen[1] / 2, yw = -this._ylen[1] / 2;
            // Horizontal bars sit inside the X bars: 25 cover plus one X bar diameter plus half
            // their own diameter.
            double sx1 = -this._xlen[0] + xw + 25 + this.jj_jj2.ZJ + (float)this.jj_jj5.ZJ / 2,
                sx2 = -sx1;
            double sy1 = -this._ylen[0] + yw + 25 + this.jj_jj2.ZJ + (float)this.jj_jj5.ZJ / 2,
                sy2 = -sy1;

            // The perimeter is built one side at a time, going round bottom, right, top, left. A
            // side with a region is split into two pieces that stop 50 inside the region's edges.
            List<SegmentLine2d> px = new List<SegmentLine2d>();
            if (this.BLang != null)
            {
                px.Add(new SegmentLine2d(new Point2d(sx1, sy1), new Point2d(xw + this.BLang.Value.Top - 50, sy1)));
                px.Add(new SegmentLine2d(new Point2d(xw + this.BLang.Value.move + 50, sy1), new Point2d(sx2, sy1)));
            }
            else
                px.Add(new SegmentLine2d(new Point2d(sx1, sy1), new Point2d(sx2, sy1)));
            if (this.RLang != null)
            {
                px.Add(new SegmentLine2d(new Point2d(sx2, sy1), new Point2d(sx2, yw + this.RLang.Value.Top - 50)));
                px.Add(new SegmentLine2d(new Point2d(sx2, yw + this.RLang.Value.move + 50), new Point2d(sx2, sy2)));
            }
            else
                px.Add(new SegmentLine2d(new Point2d(sx2, sy1), new Point2d(sx2, sy2)));
            if (this.TLang != null)
            {
                px.Add(new SegmentLine2d(new Point2d(sx2, sy2), new Point2d(xw + this.TLang.Value.move + 50, sy2)));
                px.Add(new SegmentLine2d(new Point2d(xw + this.TLang.Value.Top - 50, sy2), new Point2d(sx1, sy2)));
            }
            else
                px.Add(new SegmentLine2d(new Point2d(sx2, sy2), new Point2d(sx1, sy2)));
            if (this.LLang != null)
            {
                px.Add(new SegmentLine2d(new Point2d(sx1, sy2), new Point2d(sx1, yw + this.LLang.Value.move + 50)));
                px.Add(new SegmentLine2d(new Point2d(sx1, yw + this.LLang.Value.Top - 50), new Point2d(sx1, sy1)));
            }
            else
                px.Add(new SegmentLine2d(new Point2d(sx1, sy2), new Point2d(sx1, sy1)));
            //根据横出挑来删除直线
            if (!this._show[0])
                px.RemoveAll(us => us.MidPoint.X < 0 && us.MidPoint.Y < 0);
            if (!this._show[1])
                px.RemoveAll(us => us.MidPoint.X > 0 && us.MidPoint.Y < 0);
            if (!this._show[2])
                px.RemoveAll(us => us.MidPoint.X > 0 && us.MidPoint.Y > 0);
            if (!this._show[3])
                px.RemoveAll(us => us.MidPoint.X < 0 && us.MidPoint.Y > 0);
            // After the per-quadrant removals above, these drop segments lying wholly beyond a
            // column face on a side where both arms are hidden.
            if (!this._show[0] && !this._show[3])
                px.RemoveAll(us => us.StartPoint.X < xw && us.EndPoint.X < xw);
            if (!this._show[1] && !this._show[2])
                px.RemoveAll(us => us.StartPoint.X > -xw && us.EndPoint.X > -xw);
            if (!this._show[0] && !this._show[1])
                px.RemoveAll(us => us.StartPoint.Y < yw && us.EndPoint.Y < yw);
            if (!this._show[2] && !this._show[3])
                px.RemoveAll(us => us.StartPoint.Y > -yw && us.EndPoint.Y > -yw);

            // SLineToMLine receives the remaining segments with start and end selectors and
            // returns the point arrays that WriteSheet classifies by length.
            var py = UtilityB.SLineToMLine(px, up => up.StartPoint, up => up.EndPoint);

            return py;
        }

        private List<Grand.Point3d[]> Make_P()
        {
            var arr = this.Make_P1();
            if (arr == null) return null;
            // Layers are spaced (height - 60)/SL, starting one space above 50: a height of 300
            // with 2 bars gives spacing 120 at z 170 and 290.
            double sp = (double)(_height[1] - 60) / this.jj_jj5.SL, z = sp + 50;
            List<Grand.Point3d[]> plist = new List<Point3d[]>();
            for (int i = 0; i < this.jj_jj5.SL; i++)
            {
                // Every outline is repeated at each of the SL levels, so the result holds SL times
                // as many arrays as Make_P1 returned.
                for (int j = 0; j < arr.Count; j++)
                    plist.Add(arr[j].Select(rp => new Grand.Point3d(rp.X, rp.Y, z)).ToArray());
                z += sp;
            }
            return plist;
        }
        #endregion

        #region  3D实体
        /// <summary>
        /// 绘制3D边框
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool DoubleClickEdit(Snow.DoubleClickEntity e)
        {
            // Builds a 3D preview from the same builders WriteSheet uses: top bars, stirrups,
            // horizontal bars and radial bars, then see-through column and arm surfaces, shown as
            // a dialog.
            Show3DForm sf = new Show3DForm();
            sf.SetWidth(5);
            sf.SetColor(System.Drawing.Color.Red);

            List<JLin> px1 = this.Make_X();
            List<JLin> py1 = this.Make_Y();
            // Top bars drawn 20 above the section top.
            double zd = 20;
            if (px1 != null)
                foreach (var j in px1)
                {
                    sf.SetType(3);
                    // Hook points follow WriteSheet's choice of pair. A hooked end rises _wglen[0]
                    // with a _wglen[1] tail pointing outward; any other end rises _wglen[6] with a
                    // _wglen[7] tail pointing inward. A zero tail adds no point.
                    if (j.swg)
                    {
                        if (_wglen[1] != 0)
                            sf.AddPoint(new Grand.Point3d(j.X1 - this._wglen[1], j.Y, zd + this._wglen[0]));
                    }
                    else if (_wglen[7] != 0)
                        sf.AddPoint(new Grand.Point3d(j.X1 + this._wglen[7], j.Y, zd + this._wglen[6]));
                    // Between the legs the bar lies flat at zd from X1 to X2.
                    sf.AddPoint(new Grand.Point3d(j.X1, j.Y, zd + (j.swg ? this._wglen[0] : this._wglen[6])));
                    sf.AddPoint(new Grand.Point3d(j.X1, j.Y, zd));
                    sf.AddPoint(new Grand.Point3d(j.X2, j.Y, zd));
                    sf.AddPoint(new Grand.Point3d(j.X2, j.Y, zd + (j.ewg ? this._wglen[0] : this._wglen[6])));
                    if (j.ewg)
                    {
                        if (_wglen[1] != 0)
                            sf.AddPoint(new Grand.Point3d(j.X2 + this._wglen[1], j.Y, zd + this._wglen[0]));
                    }
                    else if (_wglen[7] != 0)
                        sf.AddPoint(new Grand.Point3d(j.X2 - this._wglen[7], j.Y, zd + this._wglen[6]));
                }
            if (py1 != null)
                foreach (var j in py1)
                {
                    sf.SetType(3);
                    // Y bars reuse the same layout, with JLin.Y as the X coordinate and X1 and X2
                    // running along Y.
                    if (j.swg)
                    {
                        if (_wglen[1] != 0)
                            sf.AddPoint(new Grand.Point3d(j.Y, j.X1 - this._wglen[1], zd + this._wglen[0]));
                    }
                    else if (_wglen[7] != 0)
                        sf.AddPoint(new Grand.Point3d(j.Y, j.X1 + this._wglen[7], zd + this._wglen[6]));
                    sf.AddPoint(new Grand.Point3d(j.Y, j.X1, zd + (j.swg ? this._wglen[0] : this._wglen[6])));
                    sf.AddPoint(new Grand.Point3d(j.Y, j.X1, zd));
                    sf.AddPoint(new Grand.Point3d(j.Y, j.X2, zd));
                    sf.AddPoint(new Grand.Point3d(j.Y, j.X2, zd + (j.ewg ? this._wglen[0] : this._wglen[6])));
                    if (j.ewg)
                    {
                        if (_wglen[1] != 0)
                            sf.AddPoint(new Grand.Point3d(j.Y, j.X2 + this._wglen[1], zd + this._wglen[0]));
                    }
                    else if (_wglen[7] != 0)
                        sf.AddPoint(new Grand.Point3d(j.Y, j.X2 - this._wglen[7], zd + this._wglen[6]));
                }
            //箍筋
            var po = this.Make_O();
            if (po != null)
            {
                for (int i = 0; i < po.Count; i++)
                {
                    sf.SetType(3);
                    sf.AddPoint(po[i]);
                }
                sf.SetType(0);
            }
            //水平筋
            var pp = this.Make_P();
            if (pp != null)
            {
                sf.SetColor(System.Drawing.Color.Cyan);
                for (int i = 0; i < pp.Count; i++)
                {
                    sf.SetType(3);
                    sf.AddPoint(pp[i]);
                }
                sf.SetType(0);
            }
            // Radial bars are built below level 0, so they are lifted by slab plus slope height to
            // meet the other bars.
            zd = _height[0] + _height[1];
            //斜撑
            var ps = this.Make_S();
            if (ps != null)
            {
                // Make_S builds fresh arrays on each call, so shifting them here does not affect
                // the schedule WriteSheet produces.
                for (int i = 0; i < ps.Count; i++)
                {
                    sf.SetType(3);
                    //对坐标进行调整
                    for (int j = 0; j < ps[i].Length; j++)
                        ps[i][j] += new Vector3d(0, 0, zd);
                    sf.AddPoint(ps[i]);
                }
                sf.SetType(0);
            }
            sf.SetWidth(0);
            sf.SetType(1);
            //绘制外框
            double wg2 = _xlen[1] / 2, wg3 = _ylen[1] / 2;
            sf.SetColor(System.Drawing.Color.FromArgb(10, 0, 0, 255));
            // The column is drawn downward from the brace bottom; arm plates get a sloped panel
            // only when the brace has both height and run.
            int mzd = _height[2] > 0 && _height[3] > 0 ? _height[2] : 0;
            sf.SquareColumn(new Point3d(-wg2, -wg3, -mzd), _xlen[1], _ylen[1], -_xlen[1] * 4);
            //绘制牛腿处的四边形
            mzd = _height[2] > 0 && _height[3] > 0 ? _height[3] : 0;
            // mzd is now the brace run. Each plate's inner edge stands mzd off the column faces at
            // level 0, and the sloped panel mp joins that edge to the column face at -_height[2].
            // Without a full brace, mzd is 0, the plate meets the column and no panel is built.
            if (this._show[0])
            {
                double x = -wg2, x1 = x - _xlen[0], y = -wg3, y1 = y - _ylen[0];
                List<Point3d> p = new List<Point3d>(), mp = mzd == 0 ? null : new List<Point3d>();
                p.Add(new Point3d(x - mzd, y - mzd, 0)); if (mzd > 0) mp.Add(new Point3d(x, y, -_height[2]));
                // The plate's edge along the left side stops at LLang.move when that region
                // exists, otherwise at y = 0; its bottom edge likewise stops at BLang.move or at x
                // = 0.
                if (this.LLang != null)
                {
                    p.Add(new Point3d(x - mzd, y + LLang.Value.move, 0));
                    p.Add(new Point3d(x1, y + LLang.Value.move, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, y + LLang.Value.move, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x - mzd, y + LLang.Value.move, 0));
                }
                else
                {
                    p.Add(new Point3d(x - mzd, 0, 0));
                    p.Add(new Point3d(x1, 0, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, 0, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x - mzd, 0, 0));
                }
                p.Add(new Point3d(x1, y1, 0));
                if (mzd > 0) mp.Add(new Point3d(x - mzd, y - mzd, 0));
                if (this.BLang != null)
                {
                    p.Add(new Point3d(x + BLang.Value.move, y1, 0));
                    p.Add(new Point3d(x + BLang.Value.move, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(x + BLang.Value.move, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(x + BLang.Value.move, y, -_height[2]));
                }
                else
                {
                    p.Add(new Point3d(0, y1, 0));
                    p.Add(new Point3d(0, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y, -_height[2]));
                }
                sf.Polygon3d(p);
                if (mzd > 0) sf.Polygon3d(mp);
            }
            // The lower-right plate mirrors it, stopping at RLang.move on the right side and at
            // BLang's far edge on the bottom.
            if (this._show[1])
            {
                double x = wg2, x1 = x + _xlen[0], y = -wg3, y1 = y - _ylen[0];
                List<Point3d> p = new List<Point3d>(), mp = mzd == 0 ? null : new List<Point3d>();
                p.Add(new Point3d(x + mzd, y - mzd, 0)); if (mzd > 0) mp.Add(new Point3d(x, y, -_height[2]));
                if (this.RLang != null)
                {
                    p.Add(new Point3d(x + mzd, y + RLang.Value.move, 0));
                    p.Add(new Point3d(x1, y + RLang.Value.move, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, y + RLang.Value.move, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x + mzd, y + RLang.Value.move, 0));
                }
                else
                {
                    p.Add(new Point3d(x + mzd, 0, 0));
                    p.Add(new Point3d(x1, 0, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, 0, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x + mzd, 0, 0));
                }
                p.Add(new Point3d(x1, y1, 0));
                if (mzd > 0) mp.Add(new Point3d(x + mzd, y - mzd, 0));
                if (this.BLang != null)
                {
                    p.Add(new Point3d(-wg2 + BLang.Value.Top, y1, 0));
                    p.Add(new Point3d(-wg2 + BLang.Value.Top, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(-wg2 + BLang.Value.Top, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(-wg2 + BLang.Value.Top, y, -_height[2]));
                }
                else
                {
                    p.Add(new Point3d(0, y1, 0));
                    p.Add(new Point3d(0, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y - mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y, -_height[2]));
                }
                sf.Polygon3d(p);
                if (mzd > 0) sf.Polygon3d(mp);
            }
            // The upper-right plate stops at RLang's far edge on the right side and at TLang's far
            // edge on the top.
            if (this._show[2])
            {
                double x = wg2, x1 = x + _xlen[0], y = wg3, y1 = y + _ylen[0];
                List<Point3d> p = new List<Point3d>(), mp = mzd == 0 ? null : new List<Point3d>();
                p.Add(new Point3d(x + mzd, y + mzd, 0)); if (mzd > 0) mp.Add(new Point3d(x, y, -_height[2]));
                if (this.RLang != null)
                {
                    p.Add(new Point3d(x + mzd, -wg3 + RLang.Value.Top, 0));
                    p.Add(new Point3d(x1, -wg3 + RLang.Value.Top, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, -wg3 + RLang.Value.Top, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x + mzd, -wg3 + RLang.Value.Top, 0));
                }
                else
                {
                    p.Add(new Point3d(x + mzd, 0, 0));
                    p.Add(new Point3d(x1, 0, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, 0, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x + mzd, 0, 0));
                }
                p.Add(new Point3d(x1, y1, 0));
                if (mzd > 0) mp.Add(new Point3d(x + mzd, y + mzd, 0));
                if (this.TLang != null)
                {
                    p.Add(new Point3d(-wg2 + TLang.Value.Top, y1, 0));
                    p.Add(new Point3d(-wg2 + TLang.Value.Top, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(-wg2 + TLang.Value.Top, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(-wg2 + TLang.Value.Top, y, -_height[2]));
                }
                else
                {
                    p.Add(new Point3d(0, y1, 0));
                    p.Add(new Point3d(0, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y, -_height[2]));
                }
                sf.Polygon3d(p);
                if (mzd > 0) sf.Polygon3d(mp);
            }
            // The upper-left plate stops at LLang's far edge on the left side and at TLang.move on
            // the top.
            if (this._show[3])
            {
                double x = -wg2, x1 = x - _xlen[0], y = wg3, y1 = y + _ylen[0];
                List<Point3d> p = new List<Point3d>(), mp = mzd == 0 ? null : new List<Point3d>();
                p.Add(new Point3d(x - mzd, y + mzd, 0)); if (mzd > 0) mp.Add(new Point3d(x, y, -_height[2]));
                if (this.LLang != null)
                {
                    p.Add(new Point3d(x - mzd, -wg3 + LLang.Value.Top, 0));
                    p.Add(new Point3d(x1, -wg3 + LLang.Value.Top, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, -wg3 + LLang.Value.Top, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x - mzd, -wg3 + LLang.Value.Top, 0));
                }
                else
                {
                    p.Add(new Point3d(x - mzd, 0, 0));
                    p.Add(new Point3d(x1, 0, 0));
                    if (mzd > 0) mp.Add(new Point3d(x, 0, -_height[2]));
                    if (mzd > 0) mp.Add(new Point3d(x - mzd, 0, 0));
                }
                p.Add(new Point3d(x1, y1, 0));
                if (mzd > 0) mp.Add(new Point3d(x - mzd, y + mzd, 0));
                if (this.TLang != null)
                {
                    p.Add(new Point3d(-wg2 + TLang.Value.move, y1, 0));
                    p.Add(new Point3d(-wg2 + TLang.Value.move, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(-wg2 + TLang.Value.move, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(-wg2 + TLang.Value.move, y, -_height[2]));
                }
                else
                {
                    p.Add(new Point3d(0, y1, 0));
                    p.Add(new Point3d(0, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y + mzd, 0));
                    if (mzd > 0) mp.Add(new Point3d(0, y, -_height[2]));
                }
                sf.Polygon3d(p);
                if (mzd > 0) sf.Polygon3d(mp);
            }
            // The preview is shown modally, so DoubleClickEdit returns only after it closes.
            sf.ShowDialog();
            return true;
        }
        #endregion

        #region  调用方法
        /// <summary>
        /// Places a new entity with default sizes; the jig shows it following the pointer while the
        /// insertion point is picked.
        /// </summary>
        public static void __DrawPillarHat_1(Snow.Editor e)
        {
            PillarHat_1 pillarHat_ = new PillarHat_1();
            Snow.PlaceEntityJig placeEntityJig = new Snow.PlaceEntityJig((Entity)pillarHat_);
            Snow.PromptPointResult pr = e.GetPoint("指插入点", placeEntityJig);
            // Placement can be cancelled; the entity is added only with a confirmed point, inside
            // one record.
            if (pr.Status != PromptStatus.OK) return;
            // inPoint is set before AddEntity, so the first draw is already at the picked place;
            // the StartRecord and EndRecord pair wraps the single addition.
            pillarHat_.inPoint = pr.Value.To2d();
            e.StartRecord();
            e.AddEntity(pillarHat_, true);
            e.EndRecord();
        }
        #endregion
    }
}
