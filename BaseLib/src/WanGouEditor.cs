/*
 * Lets a property grid edit and preview a SteelEnd value. EditValue opens the same SteelEndForm
 * dialog beside the mouse pointer. It returns the result of SteelEnd.Copy on the confirmed choice,
 * or the untouched value on Cancel. Because GetPaintValueSupported returns true, the grid calls
 * PaintValue to draw a thumbnail of the current value. The thumbnail uses the same type, isUP,
 * Angle and isFan rules and the same 20x14 strip frames as the ribbon button icon, scaled into
 * whatever e.Bounds the grid supplies.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Lorvinia;
using System.ComponentModel;

namespace BaseLib
{
    /// <summary>
    /// 弯钩编辑器,这里有个比较关键的是GetEditStyle，
    /// 我们要求是Modal，让我们的编辑器在通过时进行模式窗口化，
    /// 阻止一切其他的输入。
    /// </summary>
    public class WanGouEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The cast lets null pass through to the form unchanged. A value that is not a
            // SteelEnd throws InvalidCastException before any window appears.
            SteelEndForm f = new SteelEndForm((SteelEnd)value);
            // Puts the dialog's left edge at the pointer and centers it vertically on the pointer:
            // with the pointer at y=500 and a form 300 high, Top becomes 350. ShowDialog uses
            // these coordinates only when the form's StartPosition is Manual.
            f.Left = Control.MousePosition.X;
            f.Top = Control.MousePosition.Y - f.Height / 2;
            // Returning the incoming value on Cancel means the grid sees no change. On OK, the
            // result of SteelEnd.Copy is returned instead of the form's own SEnd.
            if (f.ShowDialog() == DialogResult.OK)
            {
                return SteelEnd.Copy(f.SEnd);
            }
            return value;
        }
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        /// <summary>
        /// Returning true makes the grid reserve a small box beside the value text and call
        /// PaintValue to fill it.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override void PaintValue(PaintValueEventArgs e)
        {
            // Unlike SetButton, this draws no frame around the icon and sets no text. The 20x14
            // source frame is stretched to e.Bounds. A non-null value of a type not tested here
            // leaves the box blank.
            if (e.Value == null)
            {
                e.Graphics.DrawImage(Properties.Resources.N, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_1)
            {
                SteelEnd_1 end = (SteelEnd_1)e.Value;
                if (end.isUP)
                {
                    // Exactly 90 picks the first frame of each pair; any other Angle falls to the
                    // next frame, 20 pixels to the right.
                    if (end.Angle == 90)
                    {
                        e.Graphics.DrawImage(Properties.Resources.E1, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        e.Graphics.DrawImage(Properties.Resources.E1, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (end.Angle == 90)
                    {
                        e.Graphics.DrawImage(Properties.Resources.E1, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        e.Graphics.DrawImage(Properties.Resources.E1, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
            }
            else if (e.Value is SteelEnd_2)
            {
                SteelEnd_2 end = (SteelEnd_2)e.Value;
                if (end.isUP)
                {
                    // For SteelEnd_2 the up frames cover x 0 to 40 and the down frames x 60 to
                    // 100. A down end at Angle 90 with isFan false takes x=60.
                    if (end.Angle == 90)
                    {
                        if (end.isFan)
                        {
                            e.Graphics.DrawImage(Properties.Resources.E2, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            e.Graphics.DrawImage(Properties.Resources.E2, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        e.Graphics.DrawImage(Properties.Resources.E2, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (end.Angle == 90)
                    {
                        if (end.isFan)
                        {
                            e.Graphics.DrawImage(Properties.Resources.E2, e.Bounds, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            e.Graphics.DrawImage(Properties.Resources.E2, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        e.Graphics.DrawImage(Properties.Resources.E2, e.Bounds, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
            }
            else if (e.Value is SteelEnd_3)
            {
                // SteelEnd_3 takes the E3 frames at x 0 and 20, leaving 40 to 100 for SteelEnd_4
                // below.
                SteelEnd_3 end = (SteelEnd_3)e.Value;
                if (end.isUP)
                {
                    e.Graphics.DrawImage(Properties.Resources.E3, e.Bounds, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                }
                else
                {
                    e.Graphics.DrawImage(Properties.Resources.E3, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                }
            }
            else if (e.Value is SteelEnd_4)
            {
                SteelEnd_4 end = (SteelEnd_4)e.Value;
                if (end.isUP)
                {
                    if (end.isFan)
                    {
                        e.Graphics.DrawImage(Properties.Resources.E3, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        e.Graphics.DrawImage(Properties.Resources.E3, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (end.isFan)
                    {
                        e.Graphics.DrawImage(Properties.Resources.E3, e.Bounds, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        e.Graphics.DrawImage(Properties.Resources.E3, e.Bounds, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
            }
            else if (e.Value is SteelEnd_5)
            {
                // SteelEnd_5 to SteelEnd_8 each map to one fixed frame of N, after the null frame
                // at x 0.
                e.Graphics.DrawImage(Properties.Resources.N, e.Bounds, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_6)
            {
                e.Graphics.DrawImage(Properties.Resources.N, e.Bounds, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_7)
            {
                e.Graphics.DrawImage(Properties.Resources.N, e.Bounds, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (e.Value is SteelEnd_8)
            {
                e.Graphics.DrawImage(Properties.Resources.N, e.Bounds, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
            }
        }
    }
}
