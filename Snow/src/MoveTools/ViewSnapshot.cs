/*
 * Tool that drags the document's hot grip. Initialization sets cursor kind 1, uses the grip point
 * as ortho base and enables text input when the grip has an InputString callback. Mouse moves
 * preview the drag with ApplyGripMove(..., false), and a left click commits through MoveGripTo. A
 * right click just ends the tool, and typed text goes to the grip's callback.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Resources;

namespace MoveTools
{
    //移动
    class ViewSnapshot : Snow.ToolBase
    {
        Grand.Matrax3d transform;
        Double scale = 1;
        [MethodImpl(MethodImplOptions.NoInlining)] public ViewSnapshot(Grand.Matrax3d matrix, Double scale)
        {
            transform = matrix;
            this.scale = scale;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override Boolean Initialization()
        {
            Doc.SetCursorKind(1);
            Doc.OrthoBasePoint = Doc.HotGrip.Point;
            Doc.TextInputMode = Doc.HotGrip.InputString != null;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void LMouseDown(Point location)
        {
            Grand.Point3d point = Doc.FindPoint();
            MoveGripTo(point);
            // resetMask has its two lowest bits cleared only while SetTool(null) runs, then is set
            // back to all bits.
            Doc.resetMask = 0xfffffffc;
            Doc.SetTool(null);
            Doc.resetMask = 0xffffffff;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void RMouseDown(Point location)
        {
            Doc.SetTool(null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void MouseUp(MouseButtons button, Point location)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void MouseMove(Point location)
        {
            if (Doc.HotGrip == null)
                return;
            // The preview offset is the found point minus the grip's current point; MoveGripTo
            // passes true for the final move.
            Doc.HotGrip.ApplyGripMove(Doc.FindPoint() - Doc.HotGrip.Point, false);
            Doc.Draw();
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void MouseDoubleClick(MouseEventArgs e)
        {
            base.MouseDoubleClick(e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] internal override void SetStatus(Int32 count)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void LoseFocus()
        {
            Doc.SetCursorKind(3);
            Doc.UpdateGrips();
        }
        [MethodImpl(MethodImplOptions.NoInlining)] void MoveGripTo(Grand.Point3d to)
        {
            if (Doc.HotGrip == null)
                return;
            Grand.Vector3d v = to - Doc.HotGrip.Point;
            // Moves of 2 or less in both X and Y commit nothing. An offset of (1.5, -2, 0) is
            // dropped, while (2.5, 0, 0) is applied; Z is not checked.
            if (Math.Abs(v.X) > 2 || Math.Abs(v.Y) > 2)
            {
                // Built before ApplyGripMove, and recorded only when the grip does not report
                // cancelled.
                Snow.RevokeModify rm = new Snow.RevokeModify(Doc.HotGrip.entity);
                Doc.HotGrip.ApplyGripMove(v, true);
                if (!Doc.HotGrip.cancelled)
                {
                    Doc.StartRecord();
                    Doc.AddRecord(rm);
                    Doc.EndRecord();
                    Doc.HotGrip.entity.Created();
                }
            }
            // HotGrip is cleared on every path, whether or not anything moved.
            Doc.HotGrip = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void InputString(String text)
        {
            if (Doc.HotGrip.InputString == null)
                return;
            Grand.Point3d p = Doc.FindPoint();
            Snow.RevokeModify rm = new Snow.RevokeModify(Doc.HotGrip.entity);
            // Only a true result from the callback records the change.
            if (Doc.HotGrip.InputString(Doc.HotGrip.entity, Doc.HotGrip, text, p))
            {
                Doc.StartRecord();
                Doc.AddRecord(rm);
                Doc.EndRecord();
                Doc.HotGrip.entity.Created();
            }
            // Reset and tool exit run whether or not the text was accepted.
            Doc.ResetState(32);
            Doc.SetTool(null);
        }
    }
}
