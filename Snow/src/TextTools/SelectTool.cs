/*
 * Tool that takes one left click, hit-tests entities around it and passes any hits to FindTextBox.
 * Initialization sets cursor kind 2 and a resource mouse string. A right click ends the tool
 * without searching, and double clicks and typed text do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Resources;

namespace TextTools
{
    class SelectTool : Snow.ToolBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)] public override Boolean Initialization()
        {
            Doc.SetCursorKind(2);
            Doc.SetMouseString3(Resources.StringTable.GetString(5702));
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void LMouseDown(Point location)
        {
            // The tool is cleared first, so it ends after this single click whether or not
            // anything is found.
            Doc.SetTool(null);
            // The box extends PickAperture on each side of the click. An aperture of 5 at (100,
            // 40) spans (95, 35) to (105, 45).
            Point topLeft = new Point(location.X - Doc.PickAperture, location.Y - Doc.PickAperture);
            Point bottomRight = new Point(location.X + Doc.PickAperture, location.Y + Doc.PickAperture);
            List<Snow.Entity> found = Doc.FindEntities(false, true,
                new Viewing.ClipViewport(topLeft, bottomRight), null, false);
            // FindTextBox is called only with a non-empty list, together with the click location.
            if (found.Count > 0)
                FindTextBox(found, location);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void RMouseDown(Point location)
        {
            Doc.SetTool(null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void LoseFocus()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void MouseDoubleClick(MouseEventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void InputString(String text)
        {
        }
    }
}
