/*
 * Supplies a property-grid editor for steel end values: the grid shows a drop-down button that
 * opens a SteelEndControl, and it also draws a small thumbnail of the current value. EditValue
 * gets the Windows Forms editor service from the provider and hosts the control in a drop-down
 * that blocks until the drop-down closes. It hands back a new value only when the control reports
 * OK. PaintValue picks a 20-by-14-pixel frame from one of the image strips N, E1, E2 or E3, based
 * on the value's runtime type and its isUP, Angle and isFan fields.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using BaseLib;

namespace BaseLib
{
    public class WanGouEditorUI : UITypeEditor
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WanGouEditorUI()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // DropDown makes the grid show an arrow button and call EditValue when it is pressed,
            // rather than opening a modal dialog.
            return UITypeEditorEditStyle.DropDown;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The service is only available when a host such as a PropertyGrid supplies it through
            // the provider.
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the editor service there is nowhere to show the control, so the value passes
            // through unchanged.
            if (editorService != null)
            {
                // The control receives the current value and the service, so it can close the
                // drop-down itself once the user is done.
                SteelEndControl editControl = new SteelEndControl((SteelEnd)value, editorService);
                // DropDownControl does not return until the drop-down is closed, so DialogResult
                // below is read only after the user has finished.
                editorService.DropDownControl(editControl);
                // Any result other than OK, including closing the drop-down by clicking elsewhere,
                // keeps the original value.
                if (editControl.DialogResult == DialogResult.OK)
                {
                    // The grid stores whatever SteelEnd.Copy returns from the control's SEnd, not
                    // the edited object itself.
                    return SteelEnd.Copy(editControl.SEnd);
                }
                else
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PaintValue(PaintValueEventArgs e)
        {
            // A null value draws the first frame of the N strip, at source x 0; the other N frames
            // are used below by SteelEnd_5 to SteelEnd_10.
            if (e.Value == null)
            {
                e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                return;
            }

            // Each type test takes one frame of 20 by 14 pixels, stepping 20 pixels along a strip;
            // a value matching none of these types leaves the thumbnail blank.
            if (e.Value is SteelEnd_1)
            {
                SteelEnd_1 sEnd = (SteelEnd_1)e.Value;
                if (sEnd.isUP)
                {
                    // The comparison is exact, so any angle other than 90 falls through to the
                    // second frame at x 20.
                    if (sEnd.Angle == 90)
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E1, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                    else
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E1, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                }
                else
                {
                    if (sEnd.Angle == 90)
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E1, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    else
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E1, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                }
            }
            else if (e.Value is SteelEnd_2)
            {
                SteelEnd_2 sEnd = (SteelEnd_2)e.Value;
                if (sEnd.isUP)
                {
                    if (sEnd.Angle == 90)
                    {
                        // For SteelEnd_2, isFan is checked only when Angle is 90; other angles
                        // ignore it and draw x 40 when up or x 100 when down.
                        if (sEnd.isFan)
                            e.Graphics.DrawImage(BaseLib.Properties.Resources.E2, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                        else
                            e.Graphics.DrawImage(BaseLib.Properties.Resources.E2, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E2, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                }
                else
                {
                    // For example, isUP false, Angle 90 and isFan true draws the E2 frame at x 80.
                    if (sEnd.Angle == 90)
                    {
                        if (sEnd.isFan)
                            e.Graphics.DrawImage(BaseLib.Properties.Resources.E2, e.Bounds, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
                        else
                            e.Graphics.DrawImage(BaseLib.Properties.Resources.E2, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E2, e.Bounds, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                }
            }
            else if (e.Value is SteelEnd_3)
            {
                // SteelEnd_3 uses the first two frames of E3, at x 0 when up and x 20 when down.
                SteelEnd_3 sEnd = (SteelEnd_3)e.Value;
                if (sEnd.isUP)
                    e.Graphics.DrawImage(BaseLib.Properties.Resources.E3, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                else
                    e.Graphics.DrawImage(BaseLib.Properties.Resources.E3, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_4)
            {
                // SteelEnd_4 also uses the E3 strip and starts at x 40, after SteelEnd_3's two
                // frames: x 40 or 60 when up, x 80 or 100 when down, with the higher offset chosen
                // when isFan is set.
                SteelEnd_4 sEnd = (SteelEnd_4)e.Value;
                if (sEnd.isUP)
                {
                    if (sEnd.isFan)
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E3, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                    else
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E3, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                }
                else
                {
                    if (sEnd.isFan)
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E3, e.Bounds, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                    else
                        e.Graphics.DrawImage(BaseLib.Properties.Resources.E3, e.Bounds, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
                }
            }
            else if (e.Value is SteelEnd_5)
            {
                // SteelEnd_5 to SteelEnd_8 each draw one fixed N frame, at x 20, 40, 60 and 80,
                // and ignore their fields.
                e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_6)
            {
                e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_7)
            {
                e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_8)
            {
                e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_9)
            {
                // SteelEnd_9 and SteelEnd_10 each take two adjacent N frames, choosing between
                // them by isUP, up to x 160 for SteelEnd_10 when not up.
                if (((SteelEnd_9)e.Value).isUP)
                    e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                else
                    e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(120, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_10)
            {
                if (((SteelEnd_10)e.Value).isUP)
                    e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(140, 0, 20, 14), GraphicsUnit.Pixel);
                else
                    e.Graphics.DrawImage(BaseLib.Properties.Resources.N, e.Bounds, new Rectangle(160, 0, 20, 14), GraphicsUnit.Pixel);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning true is what makes the grid call PaintValue for every value, including
            // null.
            return true;
        }
    }
}
