/*
 * Routes mouse, keyboard and text events from a drawing surface to the current tool. A base class
 * handles selection, grip panels, grips, entity dragging and double-click text editing, and four
 * subclasses act as one-shot prompts for a point, a string, one entity or a set of entities. Every
 * handler reads and changes state held on the shared document reached through Doc: the selection
 * list, grips, grip panels, the hot grip, the active drag and the active operation. A tool's own
 * ActiveJig marks a two-click step in progress, so one left click starts a rubber box and the next
 * one finishes it. Prompt tools write a status and values into a result object given at
 * construction, end themselves with Doc.SetTool(null), and call that result's Complete from
 * LoseFocus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Grand;
using EntityRecording;
using Resources;
using Snow.Dragging;
using Snow.Operations;
using TextCapture;
using Viewing;
namespace Snow
{
    /// <summary>
    /// Base class of all tools
    /// 图形操作基类
    /// </summary>
    public class ToolBase
    {
        #region Field

        /// <summary>
        /// Drawing surface this tool acts on; every handler reaches it through Doc, so it must be
        /// set before any event is routed here.
        /// </summary>
        internal SnowDraw DrawHost;

        /// <summary>
        /// A line that is drawed during the command
        /// 在执行绘图命令时绘制的图元
        /// </summary>
        internal DrawJig ActiveJig;
        # endregion

        #region Property

        /// <summary>
        /// File Document
        /// 文档
        /// </summary>
        protected SnowDraw Doc
        {
            get
            {

                return DrawHost;
            }
        }

        /// <summary>
        /// Rectangle of Selection
        /// 选择区
        /// </summary>
        public Rectang Box;
        #endregion

        #region Method




        /// <summary>
        /// Empty here; StringPromptTool overrides it to store the value as a prompt status, so
        /// other tools ignore the call.
        /// </summary>
        internal virtual  void SetStatus(int v)
        {


        }

        /// <summary>
        /// Command start
        /// 命令启动
        /// </summary>
        public virtual bool Initialization()
        {

            // Cursor kind 3 is the same kind LMouseDown and MouseUp return to after finishing a
            // box selection or a drag.
            Doc.SetCursorKind(3);

            Doc.TextInputMode = false;

            // Clearing the ortho base point stops a point left by an earlier point prompt from
            // constraining this tool.
            Doc.OrthoBasePoint = null;

            return true;

        }

        /// <summary>
        /// If the focus is lost, this method end the command
        /// 失去焦点调用,如果失去焦点，该方法中止当前命令的执行
        /// </summary>
        public virtual void LoseFocus()
        {

        }

        /// <summary>
        /// The mouse down in the left button 
        /// 左键按下事件
        /// </summary>
        public virtual void LMouseDown(Point pt)
        {
            // With no box in progress the click is tested in order: grip panels, then grips, then
            // entities under the pick aperture, then an empty-space box start; the first that
            // matches handles the click.
            if (ActiveJig == null)
            {
                #region 如果存在夹点
                // Panel hit tests take the click relative to the panel's screen position, and the
                // press is forwarded after also subtracting the alignment offset; e.g. a click at
                // (210,120) on a panel at (200,100) with offset (4,4) tests (10,20) and sends
                // (6,16).
                if (Doc.GripPanels.Count > 0)
                {
                    Doc.HotGrip = null;
                    foreach (GripPanel gp in Doc.GripPanels)
                    {
                        Point p = Doc.FormPoint(gp.position);
                        //鼠标是否放在面板停靠点上
                        if (gp.HitTest(pt.X - p.X, pt.Y - p.Y))
                        {
                            Point q = gp.GetAlignmentOffset();
                            if (gp.RaiseMouseDown(pt.X - p.X - q.X, pt.Y - p.Y - q.Y))
                            {
                                Doc.Draw();
                            }
                            // Returns even when the panel ignores the press, so a click on a panel
                            // never reaches grips or entities.
                            return;
                        }
                    }

                }
                #endregion

                #region 鼠标是否在夹点上
                // HotGrip is cleared before testing so a miss leaves no grip hot.
                if (Doc.grips.Count > 0)
                {
                    Doc.HotGrip = null;
                    foreach (Grip gp in Doc.grips)
                    {

                        // The grip is drawn where the view's rotation turns its point.
                        Point p = Doc.FormPoint(Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, Doc.View.ViewRotation) * gp.Point);
                        // Unlike the panel test, the Y offset is p.Y - pt.Y, reversed in sign, so
                        // a click 5 pixels above a grip gives +5; the view zoom is passed along
                        // with the offsets.
                        if (gp.Pick(pt.X - p.X, p.Y - pt.Y, Doc.View.Zoom))
                        {
                            if (gp.isButton)
                            {
                                // The undo record is built before the button grip acts and is only
                                // added when MouseDown reports a change, wrapped in its own
                                // StartRecord/EndRecord pair; Created is then called on the
                                // changed entity.
                                RevokeModify rm = new RevokeModify(gp.entity);
                                if (gp.MouseDown(pt.X - p.X, p.Y - pt.Y))
                                {
                                    Doc.StartRecord();
                                    Doc.AddRecord(rm);
                                    Doc.EndRecord();
                                    gp.entity.Created();
                                    Doc.Draw();
                                }
                            }
                            else
                            {
                                //获取鼠标点击的夹点
                                Doc.HotGrip = gp;
                                // The mask holds this value only while SetTool installs the
                                // ViewSnapshot tool and is put back to uint.MaxValue right after,
                                // so any later tool switch sees the full mask.
                                Doc.resetMask = 4294967292;
                                Doc.SetTool(new MoveTools.ViewSnapshot(Doc.View.ViewMatrix, Doc.View.Zoom));
                                Doc.resetMask = uint.MaxValue;
                            }
                            return;
                        }
                    }
                }
                #endregion

                #region 判断图形是否存在
                // The pick box is 2*PickAperture pixels square around the click; with an aperture
                // of 4 and a click at (100,50) it spans (96,46) to (104,54).
                Point minp = new Point(pt.X - Doc.PickAperture, pt.Y - Doc.PickAperture);
                Point maxp = new Point(pt.X + Doc.PickAperture, pt.Y + Doc.PickAperture);
                List<Entity> ss = Doc.FindEntities(false, true, new ClipViewport(minp, maxp), null, false);
                if (ss.Count > 0)
                {

                    // In simple-tool mode a hit replaces the selection; otherwise hits are added
                    // to it.
                    if (Doc.SimpleTool) Doc.ClearSelection();
                    Doc.AddSelection(ss); //设置为选中状态
                    Doc.RaiseSelectionChanged();
                    // Only the first hit entity is dragged, and only when it implements IDrag; the
                    // drag start is the click turned into a model point, which MouseUp measures
                    // against.
                    if (Doc.SimpleTool && ss[0] is IDrag)
                    {
                        //记录拖动开始点
                        Doc.ActiveDrag = new DragPreview(ss[0], Doc.GetPoint(pt));
                        Doc.SetCursorKind(2);
                    }
                    else
                    {
                        //生成夹点
                        Doc.UpdateGrips();
                    }


                }
                else if (!Doc.SimpleTool) //简单命令下，不能进行框选图元的操作
                {
                    //生成一个绘图类
                    ActiveJig = new BoundsJig(Doc.GetPoint(pt));//绘图参考点开始
                    // Cursor kind 0 is shown while the box is being dragged out.
                    Doc.SetCursorKind(0);
                }
                #endregion

            }
            else
            {
                //第二次 框选图元

                Point3d p1 = Doc.GetPoint(pt);
                // The second click closes the box started by the first; the stored corner and this
                // point are both turned back into screen points to build the clip rectangle.
                BoundsJig jig = ActiveJig as BoundsJig;
                ClipViewport rec = new ClipViewport(Doc.FormPoint(p1), Doc.FormPoint(jig.Point));
                // The first flag is true when the second point lies right of the first, so the
                // search mode depends on drag direction; e.g. first X 10 and second X 30 passes
                // true, the reverse passes false.
                List<Entity> ss = Doc.FindEntities(jig.Point.X < p1.X, false, rec, null, false);
                if (ss.Count > 0)
                {
                    Doc.AddSelection(ss);
                    Doc.RaiseSelectionChanged();

                    //生成夹点
                    Doc.UpdateGrips();

                }
                // The box ends whether or not anything was found, so the next click starts a fresh
                // pick.
                ActiveJig = null;
                Doc.SetCursorKind(3);

            }

            // Every path that doesn't return early redraws once here.
            Doc.Draw();
        }

        /// <summary>
        /// The mouse down in the right button
        /// 右键按下
        /// </summary>
        public virtual void RMouseDown(Point pt)
        {
            // Right click is ignored while a box or an active operation is in progress; otherwise
            // it reissues the current command with true as the second argument.
            if (ActiveJig != null || Doc.ActiveOperation != null) return;
            if (Doc.CurrentCommand != null)
            {
                Doc.Command(Doc.CurrentCommand, true);
            }
        }

        /// <summary>
        /// Mouse up
        /// 鼠标弹起
        /// </summary>
        public virtual void MouseUp(MouseButtons button, Point pt)
        {

            // A pending drag takes the whole release: the entity moves only if the cursor is more
            // than 10 pixels from the drag start on either axis, e.g. start (100,100) and release
            // (108,112) moves it because Y differs by 12, while (108,109) leaves it in place.
            if (Doc.ActiveDrag != null)
            {
                Point p1 = Doc.FormPoint(Doc.ActiveDrag.StartPoint);
                if (Math.Abs(pt.X - p1.X) > 10 || Math.Abs(pt.Y - p1.Y) > 10)
                {
                    // The undo record is created before Drag changes the entity and is recorded
                    // afterwards in its own record bracket; the offset is the model-space
                    // difference between release point and drag start.
                    RevokeModify rm = new RevokeModify(Doc.ActiveDrag.Entity);
                    (Doc.ActiveDrag.Entity as IDrag).Drag(Doc.GetPoint(pt) - Doc.ActiveDrag.StartPoint);
                    Doc.ActiveDrag.Entity.Created();
                    Doc.StartRecord();
                    Doc.AddRecord(rm);
                    Doc.EndRecord();
                }
                // On every release, whether or not it moved, the entity's Visible flag (set while it
                // is dragged, which hides it) is cleared, so it is drawn again, and the drag cleared.
                Doc.ActiveDrag.Entity.Visible = false;
                Doc.ActiveDrag = null;
                // Grips are rebuilt for the current selection and the cursor goes back to the idle
                // kind 3.
                Doc.UpdateGrips();
                Doc.SetCursorKind(3);
                Doc.Draw();
                return;
            }
            #region 放开夹点
            // Panels get the release only when no grip is hot; the first panel hit takes it and
            // the loop stops.
            if (Doc.GripPanels.Count > 0 && Doc.HotGrip == null)
            {
                foreach (GripPanel gp in Doc.GripPanels)
                {
                    Point p = Doc.FormPoint(gp.position);
                    if (gp.HitTest(pt.X - p.X, pt.Y - p.Y))
                    {
                        Point q = gp.GetAlignmentOffset();
                        if (gp.RaiseMouseUp(pt.X - p.X - q.X, pt.Y - p.Y - q.Y))
                        {
                            Doc.Draw();
                        }
                        break;
                    }
                }
            }
            #endregion


        }

        /// <summary>
        /// Mouse move
        /// 鼠标移动事件
        /// </summary>
        public virtual void MouseMove(Point pt)
        {
            // Hover tracking runs only when nothing is being dragged and no grip is hot.
            if (Doc.ActiveDrag == null && Doc.HotGrip == null)
            {

                if (Doc.GripPanels.Count > 0)
                {

                    // gp1 ends as the last panel flagged engaged and gp2 as the last panel under
                    // the cursor; either may be null.
                    GripPanel gp1 = null;
                    GripPanel gp2 = null;
                    foreach (GripPanel gp in Doc.GripPanels)
                    {
                        //获取夹点
                        if (gp.isEngaged) gp1 = gp;
                        Point p = Doc.FormPoint(gp.position);
                        if (gp.HitTest(pt.X - p.X, pt.Y - p.Y))
                        {
                            gp2 = gp;
                        }
                    }
                    if (gp1 != null || gp2 != null)
                    {
                        // When the hovered panel changed, the old one gets a leave and the new one
                        // an enter, and isEngaged moves with them; redraw follows the enter result
                        // when a panel is entered, otherwise the leave result.
                        if (gp1 != gp2)
                        {
                            bool redraw = false;
                            if (gp1 != null)
                            {
                                redraw = gp1.RaiseMouseLeave();
                                gp1.isEngaged = false;
                            }
                            if (gp2 != null)
                            {
                                redraw = gp2.RaiseMouseEnter();
                                gp2.isEngaged = true;
                            }
                            // Returns only when a redraw was asked; a leave or enter is never
                            // followed by a move in the same call.
                            if (redraw) { Doc.Draw(); return; }

                        }
                        else
                        {
                            // Both variables name the same non-null panel here, so the move is
                            // forwarded with the same offsets LMouseDown uses.
                            Point p = Doc.FormPoint(gp1.position);
                            Point q = gp1.GetAlignmentOffset();
                            if (gp1.RaiseMouseMove(pt.X - p.X - q.X, pt.Y - p.Y - q.Y))
                            {
                                Doc.Draw();
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The key down method
        /// 按下键盘上的键触发
        /// </summary>
        internal virtual void OnKeyDown(Keys KeyCode)
        {


        }

        /// <summary>
        /// Mouse double click
        /// 鼠标双击
        /// </summary>
        public virtual void MouseDoubleClick(MouseEventArgs e)
        {
            // Any double click drops a box in progress, whatever the button.
            ActiveJig = null;
            if (e.Button == MouseButtons.Left)
            {
                if (Doc.ActiveOperation != null)
                {
                    // The mouse point is turned by the negative view rotation before the hit test,
                    // the inverse of the turn used when grips are placed on screen.
                    Point3d pt = Matrax3d.CreateRotate(Vector3d.ZAxis, -Doc.View.ViewRotation) * Doc.GetPoint(Doc.MouseLocation);

                    // A double click on the active operation selects all of it and stops there.
                    if (Doc.ActiveOperation.HitTest(pt))
                    {
                        Doc.ActiveOperation.SelectAll();
                        Doc.Draw();
                        return;
                    }
                }
                // Otherwise the currently selected entities are searched for text under the
                // cursor.
                FindTextBox(Doc.SeleEntityS, e.Location);

            }

        }
        /// <summary>
        /// Find the text in the bracketed position and with the DoubleClickEntity() method
        /// </summary>
        protected void FindTextBox(List<Entity> es, Point pt)
        {

            // Same pick box as LMouseDown, centred on the double click.
            Point minp = new Point(pt.X - Doc.PickAperture, pt.Y - Doc.PickAperture);
            Point maxp = new Point(pt.X + Doc.PickAperture, pt.Y + Doc.PickAperture);
            // With no selection nothing is edited, and state, selection and display are left
            // untouched.
            if (es.Count == 0) return;

            Rectangle rectangle = Doc.ClientRectangle;
            if (Doc.grips.Count > 0)
            {
                // Grips are tried first: each one is drawn into a fresh TextCapturer clipped to
                // the pick box, and the first that reports isLocked opens an in-place editor on
                // that grip's entity.
                foreach (Grip gp in Doc.grips)
                {
                    TextCapturer pc = new TextCapturer(Doc.View, Doc.DimTypeS, rectangle.Width, rectangle.Height,
                    new ClipViewport(minp, maxp));
                    gp.Draw(pc, Doc.View.Zoom);
                    if (pc.isLocked)
                    {
                        // State and selection are reset before the editor becomes the active
                        // operation; cursor kind 4 goes with text editing.
                        Doc.ResetState(uint.MaxValue);
                        Doc.ClearSelection();
                        // stringCount is set to -1 only on this grip path, not for entity text
                        // found below.
                        pc.stringCount = -1;
                        Doc.ActiveOperation = new InPlaceTextEditor(gp.entity, pc);
                        Doc.SetCursorKind(4);
                        Doc.Draw();
                        return;
                    }
                }
            }

            // Then each selected entity is drawn into its own capturer, coloured with the entity's
            // colour, and the first whose text falls in the box gets the editor.
            foreach (Entity entity in es)
            {
                TextCapturer pc = new TextCapturer(Doc.View, Doc.DimTypeS, rectangle.Width, rectangle.Height,
                    new ClipViewport(minp, maxp));
                pc.SetColor(entity.Color);
                entity.Draw(pc);
                if (pc.isLocked)
                {
                    Doc.ResetState(uint.MaxValue);
                    Doc.ClearSelection();
                    Doc.ActiveOperation = new InPlaceTextEditor(entity, pc);
                    Doc.SetCursorKind(4);
                    Doc.Draw();
                    return;
                }
            }

            // Last pass: each entity is drawn into a recorder limited to the pick box, and the
            // recorded pieces with the screen and model click points go to DoubleClickEdit; the
            // first entity that accepts stops the loop.
            for (int i = 0; i < es.Count; i++)
            {

                NamedEntityRecorder g = new NamedEntityRecorder(Doc.View, Doc.DimTypeS,
                    rectangle.Width, rectangle.Height, false, minp, maxp);

                es[i].Draw(g);
                //获取被选中的图元
                DoubleClickEntity dce = new DoubleClickEntity(g.Entities.ToArray(), pt,
                   Doc.GetPoint(pt), Doc as IWin32Window);
                if (es[i].DoubleClickEdit(dce))//进入编辑状态
                {
                    Doc.ClearSelection();
                    break;
                }
            }
            // Selection is cleared and state reset whether or not any entity accepted the edit.
            Doc.ClearSelection();
            Doc.ResetState(uint.MaxValue);
            Doc.Draw();
        }

        /// <summary>
        /// Entered text
        /// 输入文字
        /// </summary>
        public virtual void InputString(string txt)
        {
        }

        #endregion

    }

}

namespace Snow.Prompts
{
    using Snow;

    /// <summary>
    /// Select point or Input point
    /// 绘制命令用鼠标选择点与输入点
    /// </summary>
    internal class PointPromptTool : ToolBase
    {
        #region Field

        /// <summary>
        /// Filled in as the prompt runs: pointValue follows the cursor on each move and is fixed by
        /// the left click, while status records how the prompt ended.
        /// </summary>
        internal PromptPointResult PointResult;

        private string message;
        private Entity jigEntity;
        /// <summary>
        /// Called with jigEntity and the current point on each mouse move so the entity can follow
        /// the cursor.
        /// </summary>
        private Action<Entity, Point3d> entityJig;

        private Action<SnowDraw, Point3d> drawJig;

        /// <summary>
        /// Screen position where point finding last restarted; starting at (0,0) means the first
        /// move more than 5 pixels from the origin on either axis restarts it.
        /// </summary>
        private System.Drawing.Point lastMousePoint;


        #endregion

        #region Construction method

        /// <summary>
        /// With a base point, a rubber line jig anchored there is set, which Initialization also
        /// uses as the ortho base point; without one no jig is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointPromptTool(PromptPointResult p, string msg, Point3d? basepoint)
        {
            lastMousePoint = new Point(0, 0);
            PointResult = p;
            message = msg;
            if (basepoint.HasValue)
                ActiveJig = new RubberLineJig(basepoint, basepoint.Value);


        }

        /// <summary>
        /// Uses the caller's jig as given; its BasePoint becomes the ortho base in Initialization.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointPromptTool(PromptPointResult p, string msg, DrawJig bpjig)
        {
            lastMousePoint = new Point(0, 0);
            PointResult = p;
            message = msg;
            ActiveJig = bpjig;
        }

        /// <summary>
        /// Stores only the draw callback; no jig is set, so Initialization clears the ortho base
        /// point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointPromptTool(PromptPointResult p, string msg, Point3d basepoint, Action<SnowDraw, Point3d> jigmethod)
        {
            lastMousePoint = new Point(0, 0);
            PointResult = p;
            message = msg;
            drawJig = jigmethod;

        }

        /// <summary>
        /// The entity and callback go together: MouseMove calls the callback only when it is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointPromptTool(PromptPointResult p, string msg, Entity entity, Action<Entity, Point3d> jigmethod)
        {
            lastMousePoint = new Point(0, 0);
            PointResult = p;
            message = msg;
            jigEntity = entity;
            entityJig = jigmethod;
        }

        /// <summary>
        /// No jig and no callbacks: the prompt just tracks and returns a point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PointPromptTool(PromptPointResult p, string msg)
        {
            lastMousePoint = new Point(0, 0);
            PointResult = p;
            message = msg;
            jigEntity = null;
            entityJig = null;
        }




        #endregion

        #region Method

        /// <summary>
        /// Command start
        /// 启动命令
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Initialization()
        {
            // Cursor kind 1 and text input mode stay on for the whole prompt.
            Doc.SetCursorKind(1);
            if (ActiveJig != null)
                Doc.OrthoBasePoint = ActiveJig.BasePoint;
            else Doc.OrthoBasePoint = null;

            Doc.SetMouseString3(message);
            Doc.TextInputMode = true;
            return true;
        }

        /// <summary>
        /// The KeyDown method
        /// 按下键盘上的按键
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void OnKeyDown(Keys a)
        {
            // Any key ends the prompt: Escape gives None, any other key gives Keyword, and the key
            // itself is kept in pressedKeys for the caller.
            PointResult.pressedKeys = a;
            if (a == Keys.Escape)
                PointResult.status = PromptStatus.None;
            else PointResult.status = PromptStatus.Keyword;
            Doc.SetTool(null);
        }

        /// <summary>
        /// MouseDown in left button
        /// 左键鼠标按下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(Point a)
        {
            // The point comes from FindPoint, not from the click position, which is kept
            // separately as screenPoint; it also becomes the ortho base point for whatever prompt
            // follows.
            PointResult.pointValue = Doc.FindPoint();
            PointResult.screenPoint = a;
            Doc.OrthoBasePoint = new Point3d?(PointResult.pointValue);
            PointResult.status = PromptStatus.OK;
            Doc.SetTool(null);
        }

        /// <summary>
        /// MouseDown in right button
        /// 右键按下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(Point a)
        {
            // Ends the prompt without touching status, so PointResult keeps whatever status it
            // already had.
            Doc.OrthoBasePoint = null;
            Doc.SetTool(null);

        }

        /// <summary>
        /// The mouse move method
        /// 鼠标移动
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(Point a)
        {
            // pointValue is refreshed on every move, even when point finding isn't restarted.
            PointResult.pointValue = Doc.FindPoint();
            if (entityJig != null) entityJig(jigEntity, PointResult.pointValue);
            // Restarts point finding only when the cursor moved more than 5 pixels on an axis
            // since the last restart; e.g. last (0,0), a move to (3,6) restarts and stores (3,6),
            // then (5,9) differs by 2 and 3 and doesn't.
            if (Math.Abs(lastMousePoint.X - a.X) > 5 || Math.Abs(lastMousePoint.Y - a.Y) > 5)
            {
                lastMousePoint = a;
                Doc.StartFindPoint();
            }

        }

        /// <summary>
        /// The Focus be lost
        /// 失去焦点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoseFocus()
        {
            // Completing the result is the only step on focus loss; its status is whatever earlier
            // handlers set.
            PointResult.Complete();

        }

        /// <summary>
        /// Input string
        /// 输入字符串
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputString(string a)
        {
            // Typed text ends the prompt as a keyword, even when empty; the screen point is read
            // from the live cursor because no click happened.
            PointResult.screenPoint = Doc.PointToClient(Control.MousePosition);
            PointResult.status = PromptStatus.Keyword;
            PointResult.stringValue = a;
            Doc.SetTool(null);
        }
        #endregion
    }
}

namespace StringPrompts
{
    using Snow;

    /// <summary>
    /// Keyboard input
    /// 键盘输入文字
    /// </summary>
    internal class StringPromptTool : ToolBase
    {
        /// <summary>
        /// Result object receiving status and text; LoseFocus completes it.
        /// </summary>
        private PromptInputString inputResult;
        private string message;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StringPromptTool(PromptInputString p, string msg)
        {
            inputResult = p;
            message = msg;
        }

        /// <summary>
        /// Command Start
        /// 开始执行命令
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Initialization()
        {
           
            Doc.SetMouseString3(message);
            Doc.SetCursorKind(1);
            Doc.TextInputMode = true;
            return true;
        }

        /// <summary>
        /// The MouseDown in left button
        /// 按下鼠标左键
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(Point a)
        {

        }

        /// <summary>
        /// The MouseDown in right button
        /// 按下鼠标右键
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(Point a)
        {
            // Right click cancels: status None and the tool ends.
            inputResult.status = PromptStatus.None;
            Doc.SetTool(null);
        }

        /// <summary>
        /// Lost the Focus
        /// 失去焦点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoseFocus()
        {
            // Text input mode, turned on in Initialization, is turned off here on focus loss
            // rather than when the string arrives.
            inputResult.Complete();
            Doc.TextInputMode = false;
        }

        /// <summary>
        /// The Input string
        /// 输入文字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputString(string a)
        {
            // Blank or whitespace-only text leaves status unchanged but still ends the prompt;
            // e.g. "  " ends it without OK.
            if (!string.IsNullOrWhiteSpace(a))
            {
                inputResult.status = PromptStatus.OK;
                inputResult.stringValue = a;
            }

            Doc.SetTool(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void SetStatus(int a)
        {
            // The integer is cast straight to PromptStatus with no range check, so the caller must
            // pass a defined value.
            inputResult.status = (PromptStatus)a;
        }
    }
}

namespace EntityPrompts
{
    using Snow;
    /// <summary>
    /// Select Entity(s)
    /// 选择单个图元
    /// </summary>
    internal class EntityPromptTool : ToolBase //选择单个图元
    {
        /// <summary>
        /// Optional filter passed to FindEntities so only matching entities can be picked.
        /// </summary>
        internal Func<Entity, bool> EntityFilter;
        internal PromptEntityResult EntityResult;
        internal string PromptText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntityPromptTool(PromptEntityResult p, string msg, Func<Entity, bool> filter)
        {
            EntityResult = p;
            EntityFilter = filter;
            PromptText = msg;
        }

        /// <summary>
        /// The command start
        /// 命令开始
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Initialization()
        {
            //判断命令是否为不可撤销命令
            if (PromptText.StartsWith(StringTable.GetString(4774)))
            {
                // A prompt starting with the string table entry marks the command non-undoable;
                // one leading character is dropped before the prompt is shown.
                PromptText = PromptText.Substring(1);
                //不可撤销
                DrawHost.SetNonUndoable(true);
            }

            Doc.SetMouseString3(PromptText);
            // Same cursor kind 2 as the set prompt; text input mode is left as it was.
            Doc.SetCursorKind(2);

            return true;
        }

        /// <summary>
        /// The mouse MouseDown in the left button
        /// 左键按下事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(Point p)
        {
            // Picks within the aperture box with the filter applied; every hit is added to the
            // selection but only the first becomes pickedEntity.
            Point minp = new Point(p.X - Doc.PickAperture, p.Y - Doc.PickAperture);
            Point maxp = new Point(p.X + Doc.PickAperture, p.Y + Doc.PickAperture);
            List<Entity> ss = Doc.FindEntities(false, true, new ClipViewport(minp, maxp), EntityFilter, false);
            // A miss does nothing and the prompt stays active for another click.
            if (ss.Count > 0)
            {
                Doc.AddSelection(ss);
                EntityResult.screenPickPoint = p;
                // pickPoint is the click turned into a model point, screenPickPoint the raw click.
                EntityResult.pickPoint = Doc.GetPoint(p);
                EntityResult.pickedEntity = ss[0];
                EntityResult.status = PromptStatus.OK;
                Doc.SetTool(null);

            }

        }

        /// <summary>
        /// The mouse MouseDown in the right button
        /// 右键按下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(Point p)
        {
            // Right click ends the prompt without setting status.
            Doc.SetTool(null);
        }

        /// <summary>
        /// The Focus be lost
        /// 失去焦点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoseFocus()
        {
            EntityResult.Complete();
        }

        /// <summary>
        /// Input string
        /// 输入文字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputString(string a)
        {
            // Non-blank text returns as a keyword; blank text ends the prompt with status
            // unchanged.
            if (!string.IsNullOrWhiteSpace(a))
            {
                EntityResult.status = PromptStatus.Keyword;
                EntityResult.stringValue = a;
            }
            Doc.SetTool(null);
        }
    }
}

namespace Snow.Queries
{
    using Snow;
    /// <summary>
    /// Select Entity(s)
    /// 选择多个图元
    /// </summary>
    internal class EntitySetPromptTool : ToolBase  //选择多个图元
    {
        internal Func<Entity, bool> EntityFilter;
        /// <summary>
        /// Receives the selection on right click and keyword text from InputString.
        /// </summary>
        internal PromptEntitySResult EntitySetResult;
        internal string PromptText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntitySetPromptTool(PromptEntitySResult s, string msg, Func<Entity, bool> filter)
        {
            EntitySetResult = s;
            
            EntityFilter = filter;
            PromptText = msg;
        }

        /// <summary>
        /// Command start
        /// 命令开始
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Initialization() //选择多个图元
        {
            //不可撤销
            if (PromptText.StartsWith(StringTable.GetString(4780)))
            {
                // Same non-undoable check as the single-entity prompt, against a different string
                // table entry.
                PromptText = PromptText.Substring(1);
                DrawHost.SetNonUndoable(true);
            }

            Doc.SetMouseString3(PromptText);
            Doc.SetCursorKind(2);
            // Unlike the single-entity prompt, text input mode is turned on.
            Doc.TextInputMode = true;
            return true;
        }

        /// <summary>
        /// the left MouseDown event
        /// 左键按下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(Point p)
        {
            // Follows ToolBase.LMouseDown without panels, grips or dragging: a hit adds to the
            // selection, a miss starts a box, and the next click closes it with the filter
            // applied.
            if (ActiveJig == null)
            {
                Point minp = new Point(p.X - Doc.PickAperture, p.Y - Doc.PickAperture);
                Point maxp = new Point(p.X + Doc.PickAperture, p.Y + Doc.PickAperture);
                List<Entity> ss = Doc.FindEntities(false, true, new ClipViewport(minp, maxp), EntityFilter, false);
                if (ss.Count > 0)
                {
                    Doc.AddSelection(ss);
                }
                else
                {
                    ActiveJig = new BoundsJig(Doc.GetPoint(p));
                    Doc.SetCursorKind(0);
                }
            }
            else
            {

                Point3d p1 = Doc.GetPoint(p);
                BoundsJig jig = ActiveJig as BoundsJig;
                ClipViewport rec = new ClipViewport(Doc.FormPoint(p1), Doc.FormPoint(jig.Point));
                // Same direction rule as the base class: true when the second point lies right of
                // the first.
                List<Entity> ss = Doc.FindEntities(jig.Point.X < p1.X, false, rec, EntityFilter, false);
                if (ss.Count > 0)
                {
                    Doc.AddSelection(ss);
                }
                ActiveJig = null;
                // Returns to cursor kind 2 rather than the base tool's idle kind 3.
                Doc.SetCursorKind(2);

            }

            Doc.Draw();

        }
        /// <summary>
        /// the rigth MouseDown event
        /// 右键按下
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(Point p)
        {
            // Right click finishes the set: the document's whole selection list becomes the
            // result, including entities selected before the prompt since Initialization doesn't
            // clear it; with nothing selected status is left unchanged.
            if (Doc.SeleEntityS.Count > 0)
            {
                EntitySetResult.entities = Doc.SeleEntityS.ToArray();
                EntitySetResult.status = PromptStatus.OK;
            }
            Doc.SetTool(null);
        }

        /// <summary>
        /// The focus be lost
        /// 失去焦点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoseFocus()
        {
            // Completing the result is the only step on focus loss.
            EntitySetResult.Complete();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputString(string a)
        {
            // Non-blank text returns as a keyword; blank text ends the prompt with status
            // unchanged.
            if (!string.IsNullOrWhiteSpace(a))
            {
                EntitySetResult.status = PromptStatus.Keyword;
                EntitySetResult.stringValue = a;
            }
            Doc.SetTool(null);
        }
    }
}
