using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Grand;
using Forming.SHX;

namespace Forming
{
    /// <summary>
    /// Screen monitor: figures draw into it and it paints them on a Graphics. Transform maps world
    /// points to client pixels (world Y up, screen Y down).
    /// </summary>
    internal class GMonitor : Monitor, IDisposable
    {
        internal Graphics mGraphics;
        MatrixF mTransform = MatrixF.Scale(1, -1);
        /// <summary>
        /// World to pixels; while drawing, the Graphics follows it, so world coordinates can be
        /// drawn on mGraphics directly (BoundsJig does).
        /// </summary>
        internal MatrixF Transform
        {
            get { return mTransform; }
            set
            {
                mTransform = value;
                if (mGraphics != null) mGraphics.Transform = new Matrix(value.M11, value.M12, value.M21, value.M22, value.M31, value.M32);
            }
        }
        /// <summary>
        /// 0 normal, 1 selected, 2 showing grips: highlighted figures are drawn dashed.
        /// </summary>
        internal int isSeleMode;
        Pen mPen = new Pen(Color.White, 0);
        SolidBrush mBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Scale from world units to pixels.
        /// </summary>
        internal float Zoom
        {
            get { return (float)Math.Sqrt(Math.Abs(Transform.M11 * Transform.M22 - Transform.M12 * Transform.M21)); }
        }

        /// <summary>
        /// World point under a client pixel.
        /// </summary>
        internal Pointf GetPoint(Point pt)
        {
            MatrixF m = Transform;
            float det = m.M11 * m.M22 - m.M12 * m.M21;
            float x = pt.X - m.M31, y = pt.Y - m.M32;
            return new Pointf((x * m.M22 - y * m.M21) / det, (y * m.M11 - x * m.M12) / det);
        }

        /// <summary>
        /// Client pixel of a world point.
        /// </summary>
        internal Point GetFromPoint(Pointf pt)
        {
            Pointf p = Transform * pt;
            return new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
        }

        internal void BeginDraw(Graphics g)
        {
            mGraphics = g;
            Transform = mTransform;
            g.SmoothingMode = SmoothingMode.AntiAlias;
        }

        internal void EndDraw()
        {
            mGraphics = null;
        }

        internal void Clear(Color c)
        {
            mGraphics.Clear(c);
        }

        public override void SetColor(Color color)
        {
            mColor = color;
            mPen.Color = color;
            mPen.DashStyle = isSeleMode != 0 ? DashStyle.Dash : DashStyle.Solid;
            // A dashed pen in world units would scale its dashes with the zoom, so highlighted
            // figures get a pen one pixel wide instead of the hairline.
            mPen.Width = isSeleMode != 0 ? 1 / Zoom : 0;
            mBrush.Color = color;
        }

        public override void SetEdit(string v) { }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            mGraphics.DrawLine(mPen, x1, y1, x2, y2);
        }

        public override void DrawLine(Pointf sp, Pointf ep)
        {
            mGraphics.DrawLine(mPen, sp.X, sp.Y, ep.X, ep.Y);
        }

        public override void DrawLine(Pointf sp, Vectorf n)
        {
            Pointf[] pts = mViewBound.Intersect(sp, n);
            if (pts != null) DrawLine(pts[0], pts[1]);
        }

        internal override void DrawPath(GraphicsPath path)
        {
            if (path != null) mGraphics.DrawPath(mPen, path);
        }

        /// <summary>
        /// Rows come from TextType, laid out as MonitorBound and MonitorPick measure them; each
        /// character is drawn in its own cell so the drawn text fills the measured box.
        /// </summary>
        public override void DrawText(string text, Pointf pt, float size, float angle = 0, int alignment = 0, float xscale = 1)
        {
            WORDROW[] rows = TextType.InsideTextType.GetWORDS(text, size);
            if (rows == null || rows.Length == 0) return;
            float gap = 0.2f * size;
            float len = size * rows.Length + gap * (rows.Length - 1);
            float width = 0;
            foreach (var r in rows) width = Math.Max(width, r.Width);
            float zoomY = (alignment & (int)TextLayout.VerticalCenter) > 0 ? len / 2 - size :
                (alignment & (int)TextLayout.Bottom) > 0 ? -size : len - size;
            MatrixF m = MatrixF.Rotation(-angle);
            m *= MatrixF.Scale(xscale, 1);
            m *= MatrixF.Translation(pt.X, pt.Y);
            var state = mGraphics.Save();
            // Text space: x along the baseline, y up, one unit a world unit.
            MatrixF t = m * Transform;
            mGraphics.Transform = new Matrix(t.M11, t.M12, t.M21, t.M22, t.M31, t.M32);
            using (var font = new Font(FontFamily.GenericMonospace, 1f, GraphicsUnit.Pixel))
            using (var f = StringFormat.GenericTypographic)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    float x0 = (alignment & (int)TextLayout.HorizonalCenter) > 0 ? -rows[i].Width / 2 :
                        (alignment & (int)TextLayout.Right) > 0 ? -rows[i].Width : 0;
                    for (int j = 0; j < rows[i].Text.Length; j++)
                    {
                        var c = mGraphics.BeginContainer();
                        // Glyphs are drawn Y down, so the cell is flipped back upright.
                        mGraphics.TranslateTransform(x0 + rows[i].Offsets[j], zoomY + size);
                        mGraphics.ScaleTransform(size, -size);
                        mGraphics.DrawString(rows[i].Text[j].ToString(), font, mBrush, 0, 0, f);
                        mGraphics.EndContainer(c);
                    }
                    zoomY -= size + gap;
                }
            }
            mGraphics.Restore(state);
        }

        public override void DrawPolyline(IList<VertexF> pts, float w, bool closed)
        {
            int n = pts.Count;
            if (!closed) n--;
            for (int i = 0; i < n; i++)
            {
                VertexF pt = i == pts.Count - 1 ? pts[0] : pts[i + 1];
                if (pts[i].Bulge == 0) DrawLine(pts[i].Point, pt.Point);
                else DrawArc(pts[i].Point, pt.Point, pts[i].Bulge);
            }
        }

        public override void DrawPolyline(IList<Pointf> pts, float w, bool closed)
        {
            if (pts.Count < 2) return;
            var ps = new PointF[pts.Count];
            for (int i = 0; i < ps.Length; i++) ps[i] = (PointF)pts[i];
            if (closed) mGraphics.DrawPolygon(mPen, ps);
            else mGraphics.DrawLines(mPen, ps);
        }

        public override void DrawArc(Arcf arc)
        {
            float r = arc.Radius;
            if (r <= 0) return;
            mGraphics.DrawArc(mPen, arc.Center.X - r, arc.Center.Y - r, r * 2, r * 2,
                MathUtil.TODU(arc.SAngle), MathUtil.TODU(arc.TotalAngle));
        }

        public override void DrawArc(Pointf sp, Pointf ep, float bulge)
        {
            DrawArc(new Arcf(sp, ep, bulge));
        }

        public override void FillCircle(Pointf pt, float r)
        {
            mGraphics.FillEllipse(mBrush, pt.X - r, pt.Y - r, r * 2, r * 2);
        }

        public override void Around(IList<VertexF> pts, int swg, int ewg, float r, float w)
        {
            var a = new Around(pts, swg, ewg);
            if (a.isError) return;
            using (var path = a.GetPath(w)) DrawPath(path);
        }

        public void Dispose()
        {
            mPen.Dispose();
            mBrush.Dispose();
        }
    }
}
