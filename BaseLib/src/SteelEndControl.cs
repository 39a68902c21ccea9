/*
 * Provides a drop-down editor panel for choosing one of eleven steel end conditions and editing
 * its parameters. The constructor maps the runtime type of the incoming SteelEnd to a list index.
 * Selecting an index makes SEnd an instance of the matching subclass, rebuilds the parameter grid
 * from SEnd.GetValue and redraws the preview panel; index 0 means SEnd is null. Grid edits go back
 * through SEnd.ReceiveInput and are read back, and a click on the preview flips isUP. For the
 * first type, row 2 is painted and clicked through SteelEnd_1_Draw, which sets EndType. OK and
 * Cancel record DialogResult and close the drop-down through the editor service.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BaseLib.Properties;

namespace BaseLib
{
    public partial class SteelEndControl : UserControl
    {
        /// <summary>
        /// The end condition being edited; null stands for item 0. It is replaced rather than
        /// changed when the user picks another type, so the object given to the constructor may no
        /// longer be the one held here when the drop-down closes.
        /// </summary>
        public SteelEnd SEnd;
        /// <summary>
        /// Supplied only by the two-argument constructor; the OK and Cancel handlers use it to
        /// close the drop-down.
        /// </summary>
        IWindowsFormsEditorService editorService;
        /// <summary>
        /// Wires none of the handlers the other constructor adds: the list is not owner-drawn and
        /// has no selection, the grid has no rows, and editorService stays null.
        /// </summary>
        public SteelEndControl()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }
        /// <summary>
        /// Set only by the OK and Cancel handlers; until one of them runs it keeps the enum
        /// default, DialogResult.None.
        /// </summary>
        public DialogResult DialogResult { get; private set; }
        public SteelEndControl(SteelEnd e, IWindowsFormsEditorService edit)
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SEnd = e;
            editorService = edit;
            listBox1.DrawMode = DrawMode.OwnerDrawVariable;//允许列表改变高度
            listBox1.DrawItem += new DrawItemEventHandler(ComboBox_DrawItem);
            // Subscribed before the SelectedIndex assignments below, so each assignment runs the
            // handler, which builds the grid rows and the preview for the incoming SEnd.
            listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
            // The type tests run in this order and the first match wins; the index matches the
            // number in the subclass name, e.g. a SteelEnd_4 selects item 4.
            if (SEnd is SteelEnd_1)
            {
                listBox1.SelectedIndex = 1;
            }
            else if (SEnd is SteelEnd_2)
            {
                listBox1.SelectedIndex = 2;
            }
            else if (SEnd is SteelEnd_3)
            {
                listBox1.SelectedIndex = 3;
            }
            else if (SEnd is SteelEnd_4)
            {
                listBox1.SelectedIndex = 4;
            }
            else if (SEnd is SteelEnd_5)
            {
                listBox1.SelectedIndex = 5;
            }
            else if (SEnd is SteelEnd_6)
            {
                listBox1.SelectedIndex = 6;
            }
            else if (SEnd is SteelEnd_7)
            {
                listBox1.SelectedIndex = 7;
            }
            else if (SEnd is SteelEnd_8)
            {
                listBox1.SelectedIndex = 8;
            }
            else if (SEnd is SteelEnd_9)
            {
                listBox1.SelectedIndex = 9;
            }
            else if (SEnd is SteelEnd_10)
            {
                listBox1.SelectedIndex = 10;
            }
            else
            {
                // Any other SteelEnd, and null, selects item 0, and the handler then sets SEnd to
                // null, so such an incoming object is dropped.
                listBox1.SelectedIndex = 0;
            }
            // The preview was already drawn directly by panel1Paint inside the selection handler;
            // from here on Paint messages and grid events also reach it.
            panel1.Paint += new PaintEventHandler(panel1_Paint);
            dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(dataGridView1_CellEndEdit);
            panel1.MouseDown += new MouseEventHandler(panel1_MouseDown);
            dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
            dataGridView1.CellMouseDown += new DataGridViewCellMouseEventHandler(dataGridView1_CellMouseDown);
        }
        void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Dropping all rows first makes every case start from fresh template rows. Otherwise,
            // switching from item 1 to item 2 or 3 (both also three rows) would keep row 2's
            // ReadOnly flag, Tag and label.
            dataGridView1.RowCount = 0;
            // The up/down orientation is captured before SEnd may be replaced, so it carries over
            // to the new instance; with no current object it starts as false.
            bool tempisUP = (SEnd != null ? SEnd.isUP : false);
            switch (listBox1.SelectedIndex)
            {
                case 0:
                    // Item 0 has no object and no rows; the preview then shows a plain bar.
                    SEnd = null;
                    dataGridView1.RowCount = 0;
                    break;
                case 1:
                    // An instance of the matching type is kept with its values, which is how the
                    // object passed to the constructor survives the initial selection; only a
                    // change of type creates a new default instance.
                    if (!(SEnd is SteelEnd_1))
                    {
                        SEnd = new SteelEnd_1();
                    }
                    // Rows 0 and 1 hold parameters. Row 2 is the end-type picker: it is made
                    // read-only and tagged, so CellPainting and CellMouseDown hand it to
                    // SteelEnd_1_Draw.
                    dataGridView1.RowCount = 3;
                    dataGridView1[1, 2].ReadOnly = true;
                    dataGridView1[1, 2].Tag = new SteelEnd_1_Draw(this);
                    dataGridView1[0, 2].Value = "加劲肋";
                    break;
                case 2:
                    if (!(SEnd is SteelEnd_2))
                    {
                        SEnd = new SteelEnd_2();
                    }
                    dataGridView1.RowCount = 3;
                    break;
                case 3:
                    if (!(SEnd is SteelEnd_3))
                    {
                        SEnd = new SteelEnd_3();
                    }
                    dataGridView1.RowCount = 3;
                    break;
                case 4:
                    if (!(SEnd is SteelEnd_4))
                    {
                        SEnd = new SteelEnd_4();
                    }
                    dataGridView1.RowCount = 4;
                    break;
                case 5:
                    if (!(SEnd is SteelEnd_5))
                    {
                        SEnd = new SteelEnd_5();
                    }
                    // Items 5 to 10 have no editable parameters; only the preview changes for
                    // them.
                    dataGridView1.RowCount = 0;
                    break;
                case 6:
                    if (!(SEnd is SteelEnd_6))
                    {
                        SEnd = new SteelEnd_6();
                    }
                    dataGridView1.RowCount = 0;
                    break;
                case 7:
                    if (!(SEnd is SteelEnd_7))
                    {
                        SEnd = new SteelEnd_7();
                    }
                    dataGridView1.RowCount = 0;
                    break;
                case 8:
                    if (!(SEnd is SteelEnd_8))
                    {
                        SEnd = new SteelEnd_8();
                    }
                    dataGridView1.RowCount = 0;
                    break;
                case 9:
                    if (!(SEnd is SteelEnd_9))
                    {
                        SEnd = new SteelEnd_9();
                    }
                    dataGridView1.RowCount = 0;
                    break;
                case 10:
                    if (!(SEnd is SteelEnd_10))
                    {
                        SEnd = new SteelEnd_10();
                    }
                    dataGridView1.RowCount = 0;
                    break;
                default:
                    break;
            }
            //保持上下位置，然后装值
            if (SEnd != null)
            {
                SEnd.isUP = tempisUP;
            }
            // Labels are picked by row index, so row i always shows str[i]; with at most four
            // rows, only the first four labels are ever used.
            string[] str = new string[] { "角度约束", "生成悬臂架", "悬臂长度", "上臂长度/斜度", "斜长", "下翼缘宽/上翼缘宽", "翼缘板厚" };
            for (int i = 0; i < dataGridView1.RowCount; i++)
            {
                // Read-only value cells are skipped, which is how item 1's row 2 keeps its own
                // label and gets no GetValue text.
                if (!dataGridView1[1, i].ReadOnly)
                {
                    dataGridView1[0, i].Value = str[i];
                    // SEnd is non-null here because rows exist only for items 1 to 4, and each of
                    // those cases assigned an instance.
                    dataGridView1[1, i].Value = SEnd.GetValue(i);
                }
            }
            // Redraws the preview at once instead of waiting for a Paint message.
            panel1Paint();
        }
        /// <summary>
        /// Draws each list item as a small red glyph of its end condition into an off-screen
        /// buffer, then copies the buffer to the screen in one step. Apart from item 8, the item
        /// text is never drawn.
        /// </summary>
        private void ComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;//当前线程上下文
            BufferedGraphics bufferedGraphics = currentContext.Allocate(e.Graphics, e.Bounds);//分配缓冲画布
            Graphics gs = bufferedGraphics.Graphics;//得到画布
            gs.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255)), e.Bounds);
            // DrawItemState is a flags enum whose ToString joins the set flags with commas. More
            // than three parts therefore means four or more flags are set, and only then is the
            // item filled with the highlight colour.
            string[] state = e.State.ToString().Split(new char[] { ',' });
            if (state.Length > 3)
            {
                gs.FillRectangle(new SolidBrush(Color.FromArgb(229, 195, 101)), e.Bounds);
            }
            {
                Rectangle b = e.Bounds;
                int y, h;
                switch (e.Index)
                {
                    //自由端
                    case 0:
                        gs.DrawLine(Pens.Red, 4, b.Y + b.Height / 2, 50, b.Y + b.Height / 2);
                        break;
                    //节点上刚下铰端
                    case 1:
                        gs.DrawLine(Pens.Red, 10, b.Y + 4, 10, b.Y + b.Height - 4);
                        gs.DrawLine(Pens.Red, 10, b.Y + b.Height - 4, 50, b.Y + b.Height - 4);
                        break;
                    //节点上铰下刚端
                    case 2:
                        // This short top stub is what tells items 1 and 2 apart in the list.
                        gs.DrawLine(Pens.Red, 4, b.Y + 4, 10, b.Y + 4);
                        gs.DrawLine(Pens.Red, 10, b.Y + 4, 10, b.Y + b.Height - 4);
                        gs.DrawLine(Pens.Red, 10, b.Y + b.Height - 4, 50, b.Y + b.Height - 4);
                        break;
                    //上端简支
                    case 3:
                        // For an item 19 pixels high, y is 9 and h is 5. The stem runs from Y+1 to
                        // Y+9, the slope goes to (15, Y+15), and the bar continues to x 50.
                        y = b.Height / 2;
                        h = y - 4;
                        gs.DrawLine(Pens.Red, 10, b.Y + 1, 10, b.Y + y);
                        gs.DrawLine(Pens.Red, 10, b.Y + y, 10 + h, b.Y + b.Height - 4);
                        gs.DrawLine(Pens.Red, 10 + h, b.Y + b.Height - 4, 50, b.Y + b.Height - 4);
                        break;
                    //上端固端
                    case 4:
                        y = b.Height / 2;
                        h = y - 4;
                        // This top stub is the only difference from item 3's glyph.
                        gs.DrawLine(Pens.Red, 4, b.Y + 1, 10, b.Y + 1);
                        gs.DrawLine(Pens.Red, 10, b.Y + 1, 10, b.Y + y);
                        gs.DrawLine(Pens.Red, 10, b.Y + y, 10 + h, b.Y + b.Height - 4);
                        gs.DrawLine(Pens.Red, 10 + h, b.Y + b.Height - 4, 50, b.Y + b.Height - 4);
                        break;
                    //上端和下端为半固接
                    case 5:
                        gs.DrawLine(Pens.Red, 4, b.Y + b.Height / 2, 50, b.Y + b.Height / 2);
                        // The 5-pixel pen over the first 6 pixels draws a thick block at the left
                        // end of the thin bar.
                        gs.DrawLine(new Pen(Color.Red, 5), 4, b.Y + b.Height / 2, 10, b.Y + b.Height / 2);
                        break;
                    //强制与竖向杆铰接
                    case 6:
                        gs.DrawLine(Pens.Red, 4, b.Y + b.Height / 2, 50, b.Y + b.Height / 2);
                        gs.DrawLine(Pens.Red, 5, b.Y + b.Height / 2 + 3, 5, b.Y + b.Height / 2 - 3);
                        gs.DrawLine(Pens.Red, 8, b.Y + b.Height / 2 + 3, 8, b.Y + b.Height / 2 - 3);
                        gs.DrawLine(Pens.Red, 11, b.Y + b.Height / 2 + 3, 11, b.Y + b.Height / 2 - 3);
                        break;
                    //强制与竖向杆刚接
                    case 7:
                        gs.DrawLine(Pens.Red, 4, b.Y + b.Height / 2, 50, b.Y + b.Height / 2);
                        gs.DrawLine(Pens.Red, 2, b.Y + b.Height / 2 + 3, 8, b.Y + b.Height / 2 - 3);
                        gs.DrawLine(Pens.Red, 5, b.Y + b.Height / 2 + 3, 11, b.Y + b.Height / 2 - 3);
                        gs.DrawLine(Pens.Red, 8, b.Y + b.Height / 2 + 3, 14, b.Y + b.Height / 2 - 3);
                        break;
                    //反溢出
                    case 8:
                        Pen p = new Pen(Color.Red, 5);
                        Font font = new Font("Arial", 9);
                        gs.DrawLine(Pens.Red, 4, b.Y + b.Height / 2, 15, b.Y + b.Height / 2);
                        gs.DrawLine(p, 4, b.Y + b.Height / 2, 10, b.Y + b.Height / 2);
                        gs.DrawString("反溢出", font, Brushes.Black, new Point(15, b.Y + 3));
                        p.Dispose();
                        font.Dispose();
                        break;
                    //上端铰接杆
                    case 9:
                        Pen p1 = new Pen(Color.Red, 2);
                        GraphicsPath path1 = new GraphicsPath();
                        // Items 9 and 10 use fixed offsets from b.Y rather than b.Height, so they
                        // assume an item about 20 pixels high; here the bar sits at Y+15.5 and the
                        // hook rises to Y+3.95.
                        path1.AddLine(60, 15.5f + b.Y, 10, 15.5f + b.Y);
                        path1.AddArc(new RectangleF(7, 9.5f + b.Y, 6, 6), 90, 135);
                        path1.AddLine(7 + 0.856f, 10 + 0.401f + b.Y, 10 + 0.3f + 4, 3.95f + b.Y);
                        gs.SmoothingMode = SmoothingMode.AntiAlias;
                        gs.DrawPath(p1, path1);
                        gs.SmoothingMode = SmoothingMode.Default;
                        p1.Dispose();
                        path1.Dispose();
                        break;
                    //上端固接杆
                    case 10:
                        Pen p2 = new Pen(Color.Red, 2);
                        GraphicsPath path2 = new GraphicsPath();
                        // Bar at Y+14.5, then a half circle of diameter 10 back up to Y+4.5, then
                        // a short top line out to x 20.
                        path2.AddLine(60, 14.5f + b.Y, 10, 14.5f + b.Y);
                        path2.AddArc(new RectangleF(5, 4.5f + b.Y, 10, 10), 90, 180);
                        path2.AddLine(20, 4.5f + b.Y, 10, 4.5f + b.Y);
                        gs.SmoothingMode = SmoothingMode.AntiAlias;
                        gs.DrawPath(p2, path2);
                        gs.SmoothingMode = SmoothingMode.Default;
                        p2.Dispose();
                        path2.Dispose();
                        break;
                }
                // Copies the finished buffer to the list's graphics; the buffer is then disposed,
                // so every item draw allocates its own.
                bufferedGraphics.Render(e.Graphics);//输出
                bufferedGraphics.Dispose();
            }
        }
        /// <summary>
        /// Ignores e.Graphics and draws through panel1Paint, which opens its own Graphics. The same
        /// routine therefore serves Paint messages and the direct redraws after selection, edits
        /// and clicks.
        /// </summary>
        void panel1_Paint(object sender, PaintEventArgs e)
        {
            panel1Paint();
        }
        private void panel1Paint()
        {
            // CreateGraphics lets this run outside a Paint event; this Graphics is disposed at the
            // end.
            Graphics gs1 = panel1.CreateGraphics();
            BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;//当前线程上下文
            BufferedGraphics bufferedGraphics = currentContext.Allocate(gs1, panel1.ClientRectangle);//分配缓冲画布
            Graphics gs = bufferedGraphics.Graphics;//得到画布
            gs.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255)), panel1.ClientRectangle);
            if (SEnd == null)
            {
                // With the designer's 80-pixel panel, the bar from x 100 to 50 is clipped at the
                // right edge and shows from x 50 to 80.
                gs.DrawLine(new Pen(Color.Red, 2), new Point(100, 50), new Point(50, 50));
            }
            else if (SEnd is SteelEnd_1)
            {
                // The picture is chosen first by Angle being exactly 90, then by isUP: End1/End2
                // at 90 degrees, End3/End4 otherwise, each stretched to fill the panel.
                if ((SEnd as SteelEnd_1).Angle == 90)
                {
                    if (SEnd.isUP)
                    {
                        gs.DrawImage(Properties.Resources.End1, panel1.ClientRectangle);
                    }
                    else
                    {
                        gs.DrawImage(Properties.Resources.End2, panel1.ClientRectangle);
                    }
                }
                else
                {
                    if (SEnd.isUP)
                    {
                        gs.DrawImage(Properties.Resources.End3, panel1.ClientRectangle);
                    }
                    else
                    {
                        gs.DrawImage(Properties.Resources.End4, panel1.ClientRectangle);
                    }
                }
            }
            else if (SEnd is SteelEnd_2)
            {
                // Same scheme, but isFan adds a choice at 90 degrees: up gives End7 with isFan or
                // End5 without, down gives End8 or End6. Other angles ignore isFan.
                if ((SEnd as SteelEnd_2).Angle == 90)
                {
                    if (SEnd.isUP)
                    {
                        if ((SEnd as SteelEnd_2).isFan)
                        {
                            gs.DrawImage(Properties.Resources.End7, panel1.ClientRectangle);
                        }
                        else
                        {
                            gs.DrawImage(Properties.Resources.End5, panel1.ClientRectangle);
                        }
                    }
                    else
                    {
                        if ((SEnd as SteelEnd_2).isFan)
                        {
                            gs.DrawImage(Properties.Resources.End8, panel1.ClientRectangle);
                        }
                        else
                        {
                            gs.DrawImage(Properties.Resources.End6, panel1.ClientRectangle);
                        }
                    }
                }
                else
                {
                    if (SEnd.isUP)
                    {
                        gs.DrawImage(Properties.Resources.End9, panel1.ClientRectangle);
                    }
                    else
                    {
                        gs.DrawImage(Properties.Resources.End10, panel1.ClientRectangle);
                    }
                }
            }
            else if (SEnd is SteelEnd_3)
            {
                // Item 3 depends only on isUP.
                if (SEnd.isUP)
                {
                    gs.DrawImage(Properties.Resources.End11, panel1.ClientRectangle);
                }
                else
                {
                    gs.DrawImage(Properties.Resources.End12, panel1.ClientRectangle);
                }
            }
            else if (SEnd is SteelEnd_4)
            {
                // Item 4 has no angle test; isUP and isFan choose among End13 to End16.
                if (SEnd.isUP)
                {
                    if ((SEnd as SteelEnd_4).isFan)
                    {
                        gs.DrawImage(Properties.Resources.End15, panel1.ClientRectangle);
                    }
                    else
                    {
                        gs.DrawImage(Properties.Resources.End13, panel1.ClientRectangle);
                    }
                }
                else
                {
                    if ((SEnd as SteelEnd_4).isFan)
                    {
                        gs.DrawImage(Properties.Resources.End16, panel1.ClientRectangle);
                    }
                    else
                    {
                        gs.DrawImage(Properties.Resources.End14, panel1.ClientRectangle);
                    }
                }
            }
            else if (SEnd is SteelEnd_5)
            {
                // Items 5 to 8 do not read isUP, so a click on the panel flips the flag with no
                // visible change for them.
                gs.DrawLine(new Pen(Color.Red, 2), new Point(100, 50), new Point(50, 50));
                gs.DrawLine(new Pen(Color.Red, 10), new Point(60, 50), new Point(50, 50));
            }
            else if (SEnd is SteelEnd_6)
            {
                gs.DrawLine(new Pen(Color.Red, 2), new Point(100, 50), new Point(50, 50));
                gs.DrawLine(new Pen(Color.Red, 2), new Point(52, 45), new Point(52, 55));
                gs.DrawLine(new Pen(Color.Red, 2), new Point(57, 45), new Point(57, 55));
                gs.DrawLine(new Pen(Color.Red, 2), new Point(62, 45), new Point(62, 55));
            }
            else if (SEnd is SteelEnd_7)
            {
                gs.DrawLine(new Pen(Color.Red, 2), new Point(100, 50), new Point(50, 50));
                gs.DrawLine(new Pen(Color.Red, 2), new Point(59, 45), new Point(49, 55));
                gs.DrawLine(new Pen(Color.Red, 2), new Point(64, 45), new Point(54, 55));
                gs.DrawLine(new Pen(Color.Red, 2), new Point(69, 45), new Point(59, 55));
            }
            else if (SEnd is SteelEnd_8)
            {
                gs.DrawLine(new Pen(Color.Red, 2), new Point(100, 50), new Point(50, 50));
                gs.DrawLine(new Pen(Color.Red, 10), new Point(60, 50), new Point(50, 50));
                gs.DrawString("反溢出", new Font("Arial", 9), Brushes.Black, new PointF(40, 60));
            }
            else if (SEnd is SteelEnd_9)
            {
                // Integer division happens before the conversion to float: an 80-pixel panel gives
                // y = 30, which puts the roughly 20-pixel glyph near the middle.
                float y = panel1.Height / 2 - 10;
                Pen p1 = new Pen(Color.Red, 2);
                GraphicsPath path1 = new GraphicsPath();
                if (SEnd.isUP)
                {
                    path1.AddLine(60, 15.5f + y, 10, 15.5f + y);
                    path1.AddArc(new RectangleF(7, 9.5f + y, 6, 6), 90, 135);
                    path1.AddLine(7 + 0.856f, 10 + 0.401f + y, 10 + 0.3f + 4, 3.95f + y);
                }
                else
                {
                    // The down form mirrors the up form about y + 9.5: the bar moves from 15.5 to
                    // 3.5, the arc box from 9.5 to 3.5, and the hook tip from 3.95 to 15.05.
                    path1.AddLine(10 + 0.3f + 4, 15.05f + y, 7 + 0.856f, 8.599f + y);
                    path1.AddArc(new RectangleF(7, 3.5f + y, 6, 6), 135, 135);
                    path1.AddLine(10, 3.5f + y, 60, 3.5f + y);
                }
                gs.SmoothingMode = SmoothingMode.AntiAlias;
                gs.DrawPath(p1, path1);
                gs.SmoothingMode = SmoothingMode.Default;
                p1.Dispose();
                path1.Dispose();
            }
            else if (SEnd is SteelEnd_10)
            {
                float y = panel1.Height / 2 - 10;
                Pen p1 = new Pen(Color.Red, 2);
                GraphicsPath path1 = new GraphicsPath();
                if (SEnd.isUP)
                {
                    path1.AddLine(60, 14.5f + y, 10, 14.5f + y);
                    path1.AddArc(new RectangleF(5, 4.5f + y, 10, 10), 90, 180);
                    path1.AddLine(20, 4.5f + y, 10, 4.5f + y);
                }
                else
                {
                    // Mirrored about y + 9.5 as for item 9: the long bar moves up to 4.5 and the
                    // short stub down to 14.5. The half circle is symmetric, so its box is
                    // unchanged.
                    path1.AddLine(10, 14.5f + y, 20, 14.5f + y);
                    path1.AddArc(new RectangleF(5, 4.5f + y, 10, 10), 90, 180);
                    path1.AddLine(10, 4.5f + y, 60, 4.5f + y);
                }
                gs.SmoothingMode = SmoothingMode.AntiAlias;
                gs.DrawPath(p1, path1);
                gs.SmoothingMode = SmoothingMode.Default;
                p1.Dispose();
                path1.Dispose();
            }
            bufferedGraphics.Render(gs1);//输出
            bufferedGraphics.Dispose();
            gs1.Dispose();
        }
        /// <summary>
        /// Sends an edited value cell to SEnd and writes back SEnd's own reading of it, so the cell
        /// shows whatever ReceiveInput accepted rather than the raw text.
        /// </summary>
        void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            //第一列
            if (e.ColumnIndex == 0)
            {
                return;
            }
            //为空
            if (dataGridView1[e.ColumnIndex, e.RowIndex].Value is System.DBNull)
            {
                return;
            }
            string str = (string)dataGridView1[e.ColumnIndex, e.RowIndex].Value;
            int index = e.RowIndex;
            //依据第一行加角度
            if (e.RowIndex == 0)
            {
                // Row 0 gets a leading 0 and is sent with index 0, the same index row 1 uses.
                // Typing 45 in row 0 sends "(0 45" to index 0, typing 2 in row 1 sends "(2" to
                // index 0, and row 3 goes to index 2.
                str = "0 " + str;
                index = 1;
            }
            SEnd.ReceiveInput("(" + str, index - 1);
            // Read back by grid row index, not by the index passed to ReceiveInput.
            dataGridView1[e.ColumnIndex, e.RowIndex].Value = SEnd.GetValue(e.RowIndex);
            panel1Paint();
        }
        /// <summary>
        /// Any mouse button on the preview flips isUP and redraws it; the grid values are not
        /// reloaded.
        /// </summary>
        void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            panel1.Focus();
            // With item 0 there is no object, so the click only moves focus to the panel.
            if (SEnd != null)
            {
                SEnd.isUP = !SEnd.isUP;
                panel1Paint();
            }
        }
        /// <summary>
        /// Records OK and closes the drop-down through editorService, which only the two-argument
        /// constructor sets.
        /// </summary>
        void OK_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            editorService.CloseDropDown();
        }
        /// <summary>
        /// SEnd keeps every change made so far; Cancel differs from OK only in the DialogResult
        /// value it records.
        /// </summary>
        void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            editorService.CloseDropDown();
        }
        void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only data rows of the value column are considered; RowIndex -1 is the header row.
            // Cells without a DrawCellClass tag get the grid's default painting.
            if (e.ColumnIndex != 1 || e.RowIndex < 0)
            {
                return;
            }
            DataGridViewCell dataGridViewCell = dataGridView1[e.ColumnIndex, e.RowIndex];
            if (dataGridViewCell.Tag != null && dataGridViewCell.Tag is DrawCellClass)
            {
                (dataGridViewCell.Tag as DrawCellClass).CellPainting(sender, e);
            }
        }
        void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Negative indexes mean a header was clicked. Tagged cells get the click; all other
            // cells keep the normal grid behaviour.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
            {
                return;
            }
            DataGridViewCell dataGridViewCell = dataGridView1[e.ColumnIndex, e.RowIndex];
            if (dataGridViewCell.Tag != null && dataGridViewCell.Tag is DrawCellClass)
            {
                (dataGridViewCell.Tag as DrawCellClass).CellMouseDown(sender, e);
            }
        }
        #region 定义CellClass
        /// <summary>
        /// Lets a single grid cell take over its painting and mouse handling. An instance is stored
        /// in the cell's Tag, which the two grid handlers above check.
        /// </summary>
        interface DrawCellClass
        {
            void CellPainting(object sender, DataGridViewCellPaintingEventArgs e);
            void CellMouseDown(object sender, DataGridViewCellMouseEventArgs e);
        }
        /// <summary>
        /// Paints item 1's end-type row as four side-by-side choices and turns clicks on them into
        /// SteelEnd_1.EndType values 0 to 3.
        /// </summary>
        class SteelEnd_1_Draw : DrawCellClass
        {
            /// <summary>
            /// Holds the owning control rather than the SteelEnd, so SEnd is read afresh at every
            /// paint and click.
            /// </summary>
            SteelEndControl Control;
            public SteelEnd_1_Draw(SteelEndControl control)
            {
                Control = control;
            }
            public void CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
            {
                // The cast holds because this tag is set only in case 1 of the selection handler,
                // and every selection change rebuilds the rows. The tagged row therefore exists
                // only while SEnd is a SteelEnd_1.
                SteelEnd_1 Tube = (SteelEnd_1)Control.SEnd;
                //绘制四个矩形
                Rectangle rect = e.CellBounds;
                // The first three slots take Width/4 each and the last takes the rest: a 121-pixel
                // cell gives side 30 and a last slot 31 wide.
                int side = rect.Width / 4;
                Rectangle r;
                //绘制背景
                e.Graphics.FillRectangle(Brushes.White, e.CellBounds);
                // A semi-transparent blue laid over the chosen slot marks the current EndType.
                Brush brush = new SolidBrush(Color.FromArgb(100, Color.Blue));
                using (Pen pen = new Pen((sender as DataGridView).GridColor))
                {
                    int x = rect.X;
                    //绘背景
                    r = new Rectangle(x, rect.Y, side, rect.Height);
                    using (StringFormat sfCenter = new StringFormat())
                    {
                        sfCenter.Alignment = StringAlignment.Center;
                        sfCenter.LineAlignment = StringAlignment.Center;
                        // Slot 0 shows text instead of a sprite.
                        e.Graphics.DrawString("无", (sender as DataGridView).DefaultCellStyle.Font, Brushes.Black, r, sfCenter);
                    }
                    if (Tube.EndType == 0)
                    {
                        e.Graphics.FillRectangle(brush, r);
                    }
                    x += side;
                    //绘矩形边框及绘图
                    r = new Rectangle(x, rect.Y, side, rect.Height);
                    // The sprites are 23×23 tiles of Properties.Resources.SEND. EndType 1, 2 and 3 take the
                    // tiles at x 23, 46 and 0, so slot order is not sheet order.
                    e.Graphics.DrawImage(Properties.Resources.SEND, r, new Rectangle(23, 0, 23, 23), GraphicsUnit.Pixel);
                    if (Tube.EndType == 1)
                    {
                        e.Graphics.FillRectangle(brush, r);
                    }
                    // Separators are drawn at each slot's left edge; with the two border lines
                    // below they stand in for the grid lines the default painting would draw.
                    e.Graphics.DrawLine(pen, x, rect.Top, x, rect.Bottom - 1);
                    x += side;
                    //绘矩形边框及绘图
                    r = new Rectangle(x, rect.Y, side, rect.Height);
                    e.Graphics.DrawImage(Properties.Resources.SEND, r, new Rectangle(46, 0, 23, 23), GraphicsUnit.Pixel);
                    if (Tube.EndType == 2)
                    {
                        e.Graphics.FillRectangle(brush, r);
                    }
                    e.Graphics.DrawLine(pen, x, rect.Top, x, rect.Bottom - 1);
                    x += side;
                    //绘矩形边框及绘图
                    r = new Rectangle(x, rect.Y, rect.Width - 3 * side, rect.Height);
                    e.Graphics.DrawImage(Properties.Resources.SEND, r, new Rectangle(0, 0, 23, 23), GraphicsUnit.Pixel);
                    if (Tube.EndType == 3)
                    {
                        e.Graphics.FillRectangle(brush, r);
                    }
                    e.Graphics.DrawLine(pen, x, rect.Top, x, rect.Bottom - 1);
                    //绘制边框
                    e.Graphics.DrawLine(pen, e.CellBounds.Left, e.CellBounds.Bottom - 1, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                    e.Graphics.DrawLine(pen, e.CellBounds.Right - 1, e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                }
                brush.Dispose();
                // Marking the event handled makes the grid skip its own painting of this cell.
                e.Handled = true;
            }
            /// <summary>
            /// Hit-tests the same four slots as CellPainting. e.Location is relative to the cell,
            /// so the slots start at x 0 and y 0 rather than at the display rectangle's position.
            /// </summary>
            public void CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
            {
                DataGridView dataGridView = (DataGridView)sender;
                SteelEnd_1 Tube = (SteelEnd_1)Control.SEnd;
                // The first slot containing the point sets EndType and ends the method. A click in
                // none of them, or with any button but the left, leaves EndType unchanged.
                if (e.Button == MouseButtons.Left)
                {
                    Rectangle r;
                    // Only the width and height are used; cutOverflow false gives the full cell
                    // size even when the cell is partly scrolled out of view.
                    Rectangle rect = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
                    int side = rect.Width / 4;
                    int x = 0;
                    r = new Rectangle(x, 0, side, rect.Height);
                    if (r.Contains(e.Location))
                    {
                        Tube.EndType = 0;
                        return;
                    }
                    x += side;
                    r = new Rectangle(x, 0, side, rect.Height);
                    if (r.Contains(e.Location))
                    {
                        Tube.EndType = 1;
                        return;
                    }
                    x += side;
                    r = new Rectangle(x, 0, side, rect.Height);
                    if (r.Contains(e.Location))
                    {
                        Tube.EndType = 2;
                        return;
                    }
                    x += side;
                    // Uses the same remainder-width last slot as CellPainting, so the painted
                    // areas and the clickable areas line up.
                    r = new Rectangle(x, 0, rect.Width - 3 * side, rect.Height);
                    if (r.Contains(e.Location))
                    {
                        Tube.EndType = 3;
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
