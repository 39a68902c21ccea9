/*
 * Provides a user control that pairs an owner-drawn drop-down of end types with a text box holding
 * one or two lengths, and turns the pair into a SteelEnd object. Picking an item resets the text
 * box to a default length, and validating the text box rewrites it into the number of values the
 * selected type needs, each at least 50. Both paths raise SelectedIndexChanged. GetEnd reads the
 * selected type and the rewritten text to build a SteelEnd_1 or SteelEnd_2 with a 90 or 45 angle.
 * Whenever the handlers write to the text box, Validating is detached first and reattached
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using BaseLib;

namespace BaseUnit
{
    public partial class EndControl : UserControl
    {
        /// <summary>
        /// 当弯头类型或长度发生变化时
        /// </summary>
        private EventHandler changed;

        /// <summary>
        /// Custom accessors update the delegate field atomically without a lock. Each accessor
        /// reads the field, builds a combined or reduced list, and swaps it in only if the field
        /// still holds what was read.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                EventHandler handler2;
                EventHandler current = this.changed;
                do
                {
                    handler2 = current;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    // If another thread changed the field in between, CompareExchange returns that
                    // newer list instead of handler2, so the loop repeats and combines with the
                    // newer list rather than overwriting it.
                    current = Interlocked.CompareExchange<EventHandler>(ref this.changed, handler3, handler2);
                }
                while (current != handler2);
            }
            remove
            {
                EventHandler handler2;
                EventHandler current = this.changed;
                do
                {
                    handler2 = current;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    // This is the same retry loop as in add. Removing a handler that is not
                    // subscribed leaves the list unchanged, and the loop ends on the first pass.
                    current = Interlocked.CompareExchange<EventHandler>(ref this.changed, handler3, handler2);
                }
                while (current != handler2);
            }
        }


        public EndControl()
        {
            InitializeComponent();

            // DropDownList limits input to the listed items. The designer sets OwnerDrawFixed, so
            // items are only painted by the DrawItem handler hooked here.
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.DrawItem += new DrawItemEventHandler(this.ComboBox_DrawItem);
            comboBox1.SelectedIndexChanged += new EventHandler(this.ComboBox_SelectedIndexChanged);
            textBox1.Validating += new CancelEventHandler(this.textBox_Validating);
        }

        /// <summary>
        /// 获得下拉列表项集合
        /// </summary>
        [MergableProperty(false), Localizable(true), Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)), DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Content)]
        public ComboBox.ObjectCollection Items
        {
            // The designer attributes let the item list be edited with the string collection
            // editor and serialized as content. The item texts are what the drawing, validation
            // and GetEnd code compare against "0" to "10".
            get { return this.comboBox1.Items; }
        }

        /// <summary>
        /// 获取或设置控件当前选择的项目
        /// </summary>
        public int SelectedIndex
        {
            get { return this.comboBox1.SelectedIndex; }
            // Setting a different index raises the combo box's SelectedIndexChanged, which resets
            // the length text to its default and notifies subscribers.
            set { this.comboBox1.SelectedIndex = value; }
        }

        /// <summary>
        /// 在下拉列表项上添加自绘图像给出端头形状提示
        /// </summary>
        private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // A negative index is passed when there is no item to paint, such as in an empty list,
            // so nothing is drawn.
            if (e.Index < 0)
                return;

            string title = comboBox.Items[e.Index].ToString();
            // Items whose text starts with a digit are drawn as a line sketch of the end shape
            // instead of as text. Any other item falls through to the plain text branch below.
            if (char.IsDigit(title, 0))
            {
                Rectangle rect = new Rectangle(3, e.Bounds.Y, e.Bounds.Width - 5, e.Bounds.Height - 2);
                BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
                using (BufferedGraphics bg = currentContext.Allocate(e.Graphics, e.Bounds))
                {
                    Graphics g = bg.Graphics;
                    g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255)), e.Bounds);

                    string[] StateList = e.State.ToString().Split(',');
                    // e.State.ToString() lists the set DrawItemState flags separated by commas.
                    // Only when more than three flags are set is the item filled with the amber
                    // highlight instead of plain white.
                    if (StateList.Length > 3)
                    {
                        g.FillRectangle(new SolidBrush(Color.FromArgb(229, 195, 101)), e.Bounds);
                    }

                    // Here x holds the item's top Y coordinate and h its height. Every sketch
                    // spans from x + 4 to x + h - 4 vertically, and its long leg runs to X = 50.
                    int x = e.Bounds.Y;
                    int h = e.Bounds.Height;
                    switch (title)
                    {
                        case "0":
                            g.DrawLine(Pens.Red, 4, (int)(x + h * 0.5), 50, (int)(x + h * 0.5));
                            g.DrawLine(Pens.Lime, 0, e.Bounds.Bottom - 1, e.Bounds.Width, e.Bounds.Bottom - 1);
                            break;
                        case "1":
                            // Types 1 to 5 draw the long leg along the bottom; types 6 to 10
                            // mirror them with the long leg along the top.
                            g.DrawLine(Pens.Red, 10, x + 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + h - 4, 50, x + h - 4);
                            break;
                        case "2":
                            g.DrawLine(Pens.Red, 4, x + 4, 10, x + 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + h - 4, 50, x + h - 4);
                            break;
                        case "3":
                            // This differs from type 2 only in the direction of the top stub,
                            // which runs from X 16 back to 10 rather than from 4 to 10. GetEnd
                            // likewise differs from type 2 only by negating the second length.
                            g.DrawLine(Pens.Red, 16, x + 4, 10, x + 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + h - 4, 50, x + h - 4);
                            break;
                        case "4":
                            // The diagonal runs from X 10 to X h + 2, covering h - 8 both across
                            // and down, so it is a 45 degree line. For example, with h = 16 it
                            // goes from (10, x + 4) to (18, x + 12).
                            g.DrawLine(Pens.Red, 10, x + 4, h + 2, x + h - 4);
                            g.DrawLine(Pens.Red, h + 2, x + h - 4, 50, x + h - 4);
                            break;
                        case "5":
                            g.DrawLine(Pens.Red, 4, x + 4, 10, x + 4);
                            g.DrawLine(Pens.Red, 10, x + 4, h + 2, x + h - 4);
                            g.DrawLine(Pens.Red, h + 2, x + h - 4, 50, x + h - 4);
                            g.DrawLine(Pens.Lime, 0, e.Bounds.Bottom - 1, e.Bounds.Width, e.Bounds.Bottom - 1);
                            break;
                        case "6":
                            g.DrawLine(Pens.Red, 10, x + 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 50, x + 4);
                            break;
                        case "7":
                            g.DrawLine(Pens.Red, 4, x + h - 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 50, x + 4);
                            break;
                        case "8":
                            g.DrawLine(Pens.Red, 16, x + h - 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + 4, 50, x + 4);
                            break;
                        case "9":
                            g.DrawLine(Pens.Red, 10, x + h - 4, h + 2, x + 4);
                            g.DrawLine(Pens.Red, h + 2, x + 4, 50, x + 4);
                            break;
                        case "10":
                            g.DrawLine(Pens.Red, 4, x + h - 4, 10, x + h - 4);
                            g.DrawLine(Pens.Red, 10, x + h - 4, h + 2, x + 4);
                            g.DrawLine(Pens.Red, h + 2, x + 4, 50, x + 4);
                            break;
                        default: break;
                    }

                    // The sketch is composed in the buffer and copied to the item's graphics in
                    // one step.
                    bg.Render(e.Graphics);
                    bg.Dispose();
                }
            }
            else
            {
                // Non-numeric items get the standard background. Their text is vertically centered
                // and drawn white when selected and black otherwise.
                e.DrawBackground();
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(comboBox.Items[e.Index].ToString(), e.Font, (e.State & DrawItemState.Selected) == DrawItemState.Selected ? Brushes.White : Brushes.Black, e.Bounds, sf);
            }
        }

        /// <summary>
        /// 获取当前弯头类型
        /// </summary>
        public string SelectedType
        {
            get
            {
                int curIndex = this.comboBox1.SelectedIndex;
                if (curIndex < 0)
                {
                    // With nothing selected, "0" is reported, the same value treated as "no end"
                    // by GetEnd and the validation handler.
                    return "0";
                }

                return comboBox1.Items[curIndex].ToString();
            }
        }

        /// <summary>
        /// 获取当前弯头选中的长度字符串
        /// </summary>
        public string SelectedLenght
        {
            get
            {
                int curIndex = this.comboBox1.SelectedIndex;
                if (curIndex < 0)
                {
                    return string.Empty;
                }

                string title = comboBox1.Items[curIndex].ToString();
                // This returns the selected item's text, not the text box contents. It is empty
                // when there is no selection, when the item is "0", or when the item does not
                // start with a digit.
                if (title == "0" || (!char.IsDigit(title, 0)))
                {
                    return string.Empty;
                }

                return title;
            }
        }

        /// <summary>
        /// 弯头长度
        /// </summary>
        public string Lenght
        {
            get { return this.textBox1.Text; }
            set
            {
                // The assigned text is normalized as typed text is, so GetEnd finds the lengths
                // of the selected type.
                textBox1.Validating -= new CancelEventHandler(this.textBox_Validating);
                textBox1.Text = value;
                textBox1.Validating += new CancelEventHandler(this.textBox_Validating);
                // The normalization is run directly with EventArgs.Empty, which also raises
                // SelectedIndexChanged for subscribers.
                textBox_Validating(textBox1, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获得当前对象对应的弯头类
        /// </summary>
        public SteelEnd GetEnd()
        {
            int curIndex = this.comboBox1.SelectedIndex;
            if (curIndex < 0)
            {
                return null;
            }

            // SelectedType cannot return its "0" fallback here, because a negative index already
            // returned null above.
            string title = this.SelectedType;

            string text = this.textBox1.Text;
            // The values are indexed below without checks, assuming the text holds as many numbers
            // as the type needs. textBox_Validating writes text of that form: one value for types
            // 1, 4, 6 and 9, two for the rest.
            uint[] Lenght = UtilityB.GetUInt(ref text);

            switch (title)
            {
                case "0":
                    return null;
                case "1":
                    // Types 1 to 5 pass true and types 6 to 10 pass false, matching the bottom
                    // versus top orientation drawn in the drop-down. Types 4, 5, 9 and 10 use a 45
                    // angle instead of 90.
                    return new SteelEnd_1(((int)Lenght[0]), (90), true, 0);
                case "2":
                    return new SteelEnd_2(((int)Lenght[0]), ((int)Lenght[1]), (90), true);
                case "3":
                    return new SteelEnd_2(((int)Lenght[0]), -((int)Lenght[1]), (90), true);
                case "4":
                    return new SteelEnd_1(((int)Lenght[0]), (45), true, 0);
                case "5":
                    return new SteelEnd_2(((int)Lenght[0]), ((int)Lenght[1]), (45), true);
                case "6":
                    return new SteelEnd_1(((int)Lenght[0]), (90), false, 0);
                case "7":
                    return new SteelEnd_2(((int)Lenght[0]), ((int)Lenght[1]), (90), false);
                case "8":
                    return new SteelEnd_2(((int)Lenght[0]), -((int)Lenght[1]), (90), false);
                case "9":
                    return new SteelEnd_1(((int)Lenght[0]), (45), false, 0);
                case "10":
                    return new SteelEnd_2(((int)Lenght[0]), ((int)Lenght[1]), (45), false);
                default:
                    return null;
            }
        }

        #region private
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int curIndex = this.comboBox1.SelectedIndex;
            // Without a selection, the title "0" is used; that title and any non-numeric item
            // leave the text unchanged.
            string title = curIndex < 0 ? "0" : comboBox1.Items[curIndex].ToString();

            textBox1.Validating -= new CancelEventHandler(this.textBox_Validating);
            if (title == "1" || title == "4" || title == "6" || title == "9")
            {
                // Single-length types default to "200", and two-length types default to "200,200".
                textBox1.Text = "200";
            }
            else if (title == "2" || title == "3" || title == "5" || title == "7" || title == "8" || title == "10")
            {
                textBox1.Text = "200,200";
            }
            textBox1.Validating += new CancelEventHandler(this.textBox_Validating);

            // Subscribers are notified after the text has been reset, so they read the new default
            // length.
            if (changed != null)
            {
                changed(this, e);
            }
        }

        /// <summary>
        /// “尺寸”编辑框验证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_Validating(object sender, EventArgs e)
        {//有必要时才触发changed，因为textbox上的按键信号是不过滤的

            // This handler is called both from the Validating event and directly from the Lenght
            // setter. Because its parameter is EventArgs, it can be attached as a
            // CancelEventHandler.
            TextBox tb = (TextBox)sender;
            int curIndex = this.comboBox1.SelectedIndex;

            // The handler is detached while the text is rewritten and reattached at the end, which
            // keeps one subscription across each call.
            textBox1.Validating -= new CancelEventHandler(this.textBox_Validating);

            #region check value 检查解析文本框内容并检查输出为规范格式
            // Without a selection, or with type "0", the length is cleared, since no end is built
            // for those cases.
            if (curIndex < 0)
            {
                tb.Text = "";
                if (changed != null)
                {
                    changed(this, e);
                }
            }
            else
            {
                string text = tb.Text.Trim();
                string title = comboBox1.Items[curIndex].ToString();
                if (title == "0")
                {
                    tb.Text = "";
                    if (changed != null)
                    {
                        changed(this, e);
                    }
                }
                else
                {
                    uint[] Lenght = UtilityB.GetUInt(ref text);


                    switch (title)
                    {
                        case "1"://E1
                        case "4"://E4
                        case "6"://E6
                        case "9"://E9
                            // A single value below 50, or no value at all, becomes 200. For
                            // example, if parsing yields {120} the text becomes "120", and {20}
                            // gives "200".
                            if (Lenght != null && Lenght.Length > 0 && Lenght[0] >= 50)
                            {
                                tb.Text = Lenght[0].ToString();
                            }
                            else
                            {
                                tb.Text = "200";
                            }
                            break;
                        case "2"://E2
                        case "3"://E3
                        case "5"://E5
                        case "7"://E7
                        case "8"://E8
                        case "10"://E10
                            if (Lenght != null)
                            {
                                // Each position is filled independently, and any missing value or
                                // one below 50 becomes 200. For example, {30, 250} gives
                                // "200,250", {120} gives "120,200", and an empty array gives
                                // "200,200".
                                tb.Text = "200,";
                                if (Lenght.Length > 0 && Lenght[0] >= 50)
                                {
                                    tb.Text = Lenght[0].ToString() + ',';
                                }

                                if ((Lenght.Length > 1) && Lenght[1] >= 50)
                                {
                                    tb.Text += Lenght[1].ToString();
                                }
                                else
                                {
                                    tb.Text += "200";
                                }
                            }
                            else
                            {
                                tb.Text = "200,200";
                            }
                            break;
                        default:
                            // Items that do not match a known type clear the text.
                            tb.Text = "";
                            break;
                    }
                }
            }
            #endregion

            textBox1.Validating += new CancelEventHandler(this.textBox_Validating);
            // Subscribers are notified after every normalization, whether or not the text actually
            // changed.
            if (changed != null)
            {
                changed(this, e);
            }
        }
        #endregion
    }
}
