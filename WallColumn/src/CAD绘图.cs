/*
 * Runs an interactive tool that collects a base point, an optional typed flag and an optional box
 * selection, then passes the chosen entities to inCAD.绘图. CF holds the step: 0 waits for a base
 * point, 1 waits for typed text or a right click, and 2 lets left clicks drag selection boxes
 * until a right click finishes. The mouse and input handlers advance CF, while MouseMove only
 * stretches the rubber-band entity, calls FindPoint at step 0 and repaints.
 */
using Cherry;
using Bamboo;
using System.Runtime.CompilerServices;
using System;

namespace WallColumn
{
    class CAD绘图 : ToolBase
    {
        /// <summary>
        /// Step counter for the click sequence; only 0, 1 and 2 are ever assigned.
        /// </summary>
        int CF;
        /// <summary>
        /// Stays null when the first right click skips the point pick.
        /// </summary>
        Point2D CADPT;
        /// <summary>
        /// Set only when text typed at step 1 matches one table string, and passed on unchanged to
        /// inCAD.绘图.
        /// </summary>
        bool Yuan;
        bool isCa;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CAD绘图(bool ca)
        {
            CF = 0;
            Yuan = false;
            isCa = false;
            isCa = ca;
        }
        /// <summary>
        /// 工具初始化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 2;
            Doc.CoomString = Resources.StringTable.GetString(4478);
        }
        /// <summary>
        /// 鼠标左键按下后的事件
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            if (CF == 0) {
                CADPT = Doc.FindMousePoint;
                Doc.CoomString = Resources.StringTable.GetString(4490);
                CF = 1;
            } else if (CF == 2) {
                if (Doc.DrawEntity == null) {
                    // A click on a QuaveroT element does not start a box. Any other click,
                    // including one on empty space, starts a zero-size rectangle that MouseMove
                    // then stretches.
                    Entity ss = Doc.AloneSelect(x, y, true, true);
                    if (ss == null || ss is QuaveroT == false)
                        Doc.DrawEntity = new Rectangular(Doc.MousePoint, Doc.MousePoint);
                } else {
                    Box2D box = Doc.DrawEntity.DBox();
                    // Selects through the dragged rectangle's box, then clears DrawEntity so the
                    // next left click starts a new box instead of closing this one.
                    Doc.BoxSelect((Doc.DrawEntity as Rectangular).DBox());
                    Doc.DrawEntity = null;
                }
            }
        }
        /// <summary>
        /// 鼠标右键按下后的事件
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            if (CF == 0) {
                Doc.CoomString = Resources.StringTable.GetString(4520);
                CF = 1;
            } else if (CF == 1) {
                // The cursor only changes on this path; reaching step 2 through InputEvent leaves
                // it at 2.
                Doc.CursorV = 1;
                Doc.CoomString = Resources.StringTable.GetString(4550);
                CF = 2;
            } else {
                // With a non-empty selection, only those entities are drawn and a missing base
                // point becomes the origin; otherwise Doc.ToList() is drawn with CADPT as it
                // stands.
                if (Doc.Selections != null && Doc.Selections.Count > 0) {
                    if (CADPT == null) {
                        CADPT = new Point2D(0, 0);
                    }
                    inCAD.绘图(Doc.Selections, CADPT, Yuan, isCa);
                } else {
                    inCAD.绘图(Doc.ToList(), CADPT, Yuan, isCa);
                }
                // Ends the tool, drops the selection and repaints, so one run of the sequence
                // finishes the tool.
                Doc.Tool = null;
                Doc.Selections = null;
                Doc.DPaint();
            }
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity is Rectangular)
                (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;
            if (Doc.DrawEntity is DBLine)
                (Doc.DrawEntity as DBLine).EndPoint = Doc.MousePoint;
            if (CF == 0)
                Doc.FindPoint();
            Doc.DPaint();
        }
        /// <summary>
        /// 键盘输入文字后的事件
        /// </summary>
        /// <param name="e">输入的文本</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputEvent(string e)
        {
            // Any text at step 1 moves to step 2, whether or not it matches; text at other steps
            // is ignored.
            if (CF == 1) {
                double num = Math.Abs(ZAN.CDbl(e));
                if (e == Resources.StringTable.GetString(4562)) {
                    Yuan = true;
                }
                Doc.CoomString = Resources.StringTable.GetString(4568);
                CF = 2;
            }
        }
    }
}
