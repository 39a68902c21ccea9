/*
 * Shows a steel end choice on a ribbon button. GetForm opens SteelEndForm with the current
 * SteelEnd. When the user confirms, it takes the result of SteelEnd.Copy on the form's value and
 * hands it to SetButton. SetButton builds a 20x16 bitmap icon by picking one frame from the
 * Properties.Resources image strips, chosen by the concrete SteelEnd subclass and its isUP, Angle
 * and isFan values. It then sets the button's SmallImage and Text. Being public and static,
 * SetButton can also refresh a button directly from a stored value, including null.
 */
using System.Windows.Forms;
using OfficeToolStrip;
using System.Drawing;

namespace BaseLib
{
    public class GetSteelEnd
    {//端头
        /// <summary>
        /// 显示弯钩选择窗口，返回选择的结果
        /// </summary>
        /// <param name="but1">按钮</param>
        /// <param name="end1">参数类</param>
        /// <returns>选择的结果</returns>
        public static SteelEnd GetForm(RibbonButton but1, SteelEnd end1)
        {
            // Opens the selection dialog seeded with the current end. The caller must store the
            // return value. On Cancel it is the same end1 that was passed in, and the button keeps
            // its old icon and text.
            SteelEndForm f = new SteelEndForm(end1);
            if (f.ShowDialog() == DialogResult.OK)
            {
                // The result of SteelEnd.Copy, not the form's SEnd object itself, becomes the new
                // value. The button is redrawn only on this OK path.
                end1 = SteelEnd.Copy(f.SEnd);
                SetButton(but1, end1);
            }
            return end1;
        }
        /// <summary>
        /// 设置按钮的图形
        /// </summary>
        /// <param name="but1">按钮</param>
        /// <param name="end1">参数类</param>
        public static void SetButton(RibbonButton but1, SteelEnd end1)
        {

            // The 20x14 icon is placed one pixel down in the 20x16 bitmap, leaving the top row and
            // the bottom row (y=15) free for the gray frame drawn at the end.
            Rectangle rect = new Rectangle(0, 1, 20, 14);
            Bitmap bmp = new Bitmap(20, 16);
            Graphics g = Graphics.FromImage(bmp);
            // Each branch copies one 20x14 frame from a horizontal image strip, where frame k
            // starts at x = 20*k. For example, a SteelEnd_2 with isUP false, Angle 90 and isFan
            // true takes the frame at x=80 of E2. Only the first matching type test draws. A
            // non-null end of none of these types gets no icon, only the frame and its ToString
            // text.
            if (end1 == null)
            {
                g.DrawImage(Properties.Resources.N, rect, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (end1 is SteelEnd_1)
            {
                SteelEnd_1 end2 = (SteelEnd_1)end1;
                if (end2.isUP)
                {
                    // Angle is compared to exactly 90; every other angle shows the second frame of
                    // the pair.
                    if (end2.Angle == 90)
                    {
                        g.DrawImage(Properties.Resources.E1, rect, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(Properties.Resources.E1, rect, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (end2.Angle == 90)
                    {
                        g.DrawImage(Properties.Resources.E1, rect, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(Properties.Resources.E1, rect, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
            }
            else if (end1 is SteelEnd_2)
            {
                SteelEnd_2 end2 = (SteelEnd_2)end1;
                if (end2.isUP)
                {
                    if (end2.Angle == 90)
                    {
                        if (end2.isFan)
                        {
                            g.DrawImage(Properties.Resources.E2, rect, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            g.DrawImage(Properties.Resources.E2, rect, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        g.DrawImage(Properties.Resources.E2, rect, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (end2.Angle == 90)
                    {
                        if (end2.isFan)
                        {
                            g.DrawImage(Properties.Resources.E2, rect, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                        else
                        {
                            g.DrawImage(Properties.Resources.E2, rect, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                        }
                    }
                    else
                    {
                        g.DrawImage(Properties.Resources.E2, rect, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
            }
            else if (end1 is SteelEnd_3)
            {
                // SteelEnd_3 and SteelEnd_4 share the E3 strip: SteelEnd_3 uses the frames at x 0
                // and 20, and SteelEnd_4 uses those from 40 to 100.
                SteelEnd_3 end2 = (SteelEnd_3)end1;
                if (end2.isUP)
                {
                    g.DrawImage(Properties.Resources.E3, rect, new Rectangle(0, 0, 20, 14), GraphicsUnit.Pixel);
                }
                else
                {
                    g.DrawImage(Properties.Resources.E3, rect, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
                }
            }
            else if (end1 is SteelEnd_4)
            {
                SteelEnd_4 end2 = (SteelEnd_4)end1;
                if (end2.isUP)
                {
                    if (end2.isFan)
                    {
                        g.DrawImage(Properties.Resources.E3, rect, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(Properties.Resources.E3, rect, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    if (end2.isFan)
                    {
                        g.DrawImage(Properties.Resources.E3, rect, new Rectangle(100, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                    else
                    {
                        g.DrawImage(Properties.Resources.E3, rect, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
                    }
                }
            }
            else if (end1 is SteelEnd_5)
            {
                // SteelEnd_5 to SteelEnd_8 reuse the N strip after the null frame at x 0, one
                // fixed frame each, with no flag checks.
                g.DrawImage(Properties.Resources.N, rect, new Rectangle(20, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (end1 is SteelEnd_6)
            {
                g.DrawImage(Properties.Resources.N, rect, new Rectangle(40, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (end1 is SteelEnd_7)
            {
                g.DrawImage(Properties.Resources.N, rect, new Rectangle(60, 0, 20, 14), GraphicsUnit.Pixel);
            }
            else if (end1 is SteelEnd_8)
            {
                g.DrawImage(Properties.Resources.N, rect, new Rectangle(80, 0, 20, 14), GraphicsUnit.Pixel);
            }
            // The frame is drawn after the icon so it stays on top. The five points close a
            // rectangle along the bitmap's outermost pixels, from (0,0) to (19,15).
            g.DrawLines(Pens.LightGray, new Point[]{new Point(0,0),new Point(0,15),new Point(19,15),new Point(19,0),new Point(0,0)});
            but1.SmallImage = bmp;
            // The label is the end's ToString text, or a fixed prompt when no end is set.
            if (end1 != null)
                but1.Text = end1.ToString();
            else
                but1.Text = "选择";
        }
    }
}
