using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Peach
{
    public delegate void ShapeEvent(object sender);
    public delegate void TextEvent(string text);

    /// <summary>A shape of the small drawing canvas; Controls holds its parts.</summary>
    [Serializable]
    public abstract class BaseShape
    {
        public List<BaseShape> Controls = new List<BaseShape>();
        public DrawType Show = DrawType.Normal;
        public Color PColor = Color.Black;
        public float Weight = 1f;

        public virtual void Move(float x, float y)
        {
        }

        public abstract void Draw(Graphics g, float zoom);

        public virtual bool Pickup(RectangleF rect)
        {
            return false;
        }
    }

    /// <summary>A draggable point; a length can be typed into its text box.</summary>
    [Serializable]
    public class Y_Point : BaseShape
    {
        public float X;
        public float Y;
        public bool ShowTextBox;
        public event ShapeEvent onMove;
        public event ShapeEvent onSendOut;
        public event TextEvent onSetText;

        public Y_Point(float x, float y)
        {
            X = x;
            Y = y;
        }

        public PointF Point => new PointF(X, Y);

        /// <summary>Moves the point and lets the owner snap it.</summary>
        public override void Move(float x, float y)
        {
            X += x;
            Y += y;
            onMove?.Invoke(this);
        }

        /// <summary>Tells the owner the point was let go.</summary>
        public void DetonateSendOut()
        {
            onSendOut?.Invoke(this);
        }

        public TextBox GetTextBox()
        {
            return new TextBox { Width = 60 };
        }

        /// <summary>Places the box at the point; Enter hands the typed text to the owner and closes the box.</summary>
        public void SetControl(TextBox box, SmallCAD cad)
        {
            box.Location = System.Drawing.Point.Truncate(cad.ToScreen(Point));
            box.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                onSetText?.Invoke(box.Text);
                cad.Controls.Remove(box);
                cad.Invalidate();
            };
            box.Focus();
        }

        public override void Draw(Graphics g, float zoom)
        {
            g.DrawRectangle(Pens.Blue, X * zoom - 3, Y * zoom - 3, 6, 6);
        }

        public override bool Pickup(RectangleF rect)
        {
            return rect.Contains(X, Y);
        }
    }

    /// <summary>A text of the canvas; double-clicked, it can be edited in place.</summary>
    [Serializable]
    public class Y_Text : BaseShape
    {
        public string Text;
        public PointF InPoint;
        public float Height;
        public float Angle;
        /// <summary>0 starts the text at InPoint, 1 centres it there.</summary>
        public int Align;

        public Y_Text(string text, PointF inPoint, float height, int align)
        {
            Text = text;
            InPoint = inPoint;
            Height = height;
            Align = align;
        }

        public override void Move(float x, float y)
        {
            InPoint = new PointF(InPoint.X + x, InPoint.Y + y);
        }

        public TextBox GetTextBox()
        {
            return new TextBox { Text = Text, Width = 80 };
        }

        public void SetControl(TextBox box, SmallCAD cad)
        {
            box.Location = System.Drawing.Point.Truncate(cad.ToScreen(InPoint));
            box.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                Text = box.Text;
                cad.Controls.Remove(box);
                cad.Invalidate();
            };
            box.Focus();
        }

        public override void Draw(Graphics g, float zoom)
        {
            if (Show == DrawType.Hit) return;
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(Height * zoom, 1f), GraphicsUnit.Pixel))
            {
                var state = g.Save();
                g.TranslateTransform(InPoint.X * zoom, InPoint.Y * zoom);
                g.ScaleTransform(1, -1); // glyphs upright on the turned canvas
                g.RotateTransform(Angle);
                SizeF size = g.MeasureString(Text, font);
                g.DrawString(Text, font, Brushes.Black, Align == 1 ? -size.Width / 2 : 0, -size.Height);
                g.Restore(state);
            }
        }

        public override bool Pickup(RectangleF rect)
        {
            return rect.Contains(InPoint);
        }
    }

    /// <summary>
    /// The small drawing canvas: draws its shapes at Zoom with world Y up, hands mouse events to the current Tool.
    /// SeleBase[0] is the picked shape, SeleBase[1] the picked part of it.
    /// </summary>
    public class SmallCAD : UserControl
    {
        public List<BaseShape> Shapes = new List<BaseShape>();
        public BaseShape[] SeleBase = new BaseShape[2];
        public PointF MousePoint;
        public float Zoom = 0.1f;
        public TOOL Tool;

        public SmallCAD()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public PointF ToScreen(PointF p) => new PointF(p.X * Zoom, ClientSize.Height - p.Y * Zoom);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // World Y runs up, as in the drawing: the canvas is turned over about its bottom edge.
            e.Graphics.TranslateTransform(0, ClientSize.Height);
            e.Graphics.ScaleTransform(1, -1);
            foreach (BaseShape s in Shapes) s.Draw(e.Graphics, Zoom);
        }

        private void Track(MouseEventArgs e)
        {
            MousePoint = new PointF(e.X / Zoom, (ClientSize.Height - e.Y) / Zoom);
        }

        protected override void OnMouseDown(MouseEventArgs e) { Track(e); Tool?.MouseDown(e); Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseMove(MouseEventArgs e) { Track(e); Tool?.MouseMove(e); Invalidate(); base.OnMouseMove(e); }
        protected override void OnMouseUp(MouseEventArgs e) { Track(e); Tool?.MouseUp(e); Invalidate(); base.OnMouseUp(e); }
        protected override void OnMouseDoubleClick(MouseEventArgs e) { Track(e); Tool?.MouseDoubleClick(e); Invalidate(); base.OnMouseDoubleClick(e); }
    }

    /// <summary>A mouse tool of the canvas.</summary>
    public abstract class TOOL
    {
        protected SmallCAD CAD;

        protected TOOL(SmallCAD cad)
        {
            CAD = cad;
        }

        public virtual void MouseDown(MouseEventArgs e) { }
        public virtual void MouseMove(MouseEventArgs e) { }
        public virtual void MouseUp(MouseEventArgs e) { }
        public virtual void MouseDoubleClick(MouseEventArgs e) { }

        /// <summary>Drops the selection and lets the picked shape draw plain again.</summary>
        public void SelectUp()
        {
            if (CAD.SeleBase[0] != null) CAD.SeleBase[0].Show = DrawType.Normal;
            CAD.SeleBase[0] = null;
            CAD.SeleBase[1] = null;
        }

        /// <summary>Picks the shape under the mouse (5 pixels around) and the part of it there.</summary>
        public void Pickup()
        {
            float r = 5 / CAD.Zoom;
            RectangleF rect = new RectangleF(CAD.MousePoint.X - r, CAD.MousePoint.Y - r, 2 * r, 2 * r);
            foreach (BaseShape s in CAD.Shapes)
            {
                BaseShape part = s.Controls.Find(c => c.Pickup(rect));
                if (part != null || s.Pickup(rect))
                {
                    s.Show = DrawType.Edit;
                    CAD.SeleBase[0] = s;
                    CAD.SeleBase[1] = part;
                    return;
                }
            }
        }
    }
}
