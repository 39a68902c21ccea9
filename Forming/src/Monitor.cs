/*
 * Defines the abstract drawing surface that figures draw through, plus two drawing routines built
 * on it. DimRotated turns two measured points, a direction and a line position into a dimension
 * line, two extension lines, arrowheads and a text label, switching to style colors and writing
 * back the surface's remembered color afterwards. Photograph renders a figure list into a bitmap
 * in two passes: a MonitorBound pass that only measures the figures' extent, then a GMonitor pass
 * whose transform is scaled and translated so that extent fits the image and sits centered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using Grand;
using Forming.SHX;

namespace Forming
{
    public abstract class Monitor
    {
        /// <summary>
        /// The area a view covers; Photograph sets it to the figures' extent, and MonitorBound
        /// clips infinite lines against it.
        /// </summary>
        public Boundf ViewBound
        {
            get
            {
                return mViewBound;
            }
        }
        /// <summary>
        /// Bit flags toggled by SetMode and read by GetMode.
        /// </summary>
        protected uint m_mod = 0;
        internal Boundf mViewBound;

        public abstract void SetColor(Color color);

        public abstract void DrawLine(float x1, float y1, float x2, float y2);

        public abstract void DrawLine(Pointf sp, Pointf ep);

        public abstract void DrawLine(Pointf sp, Vectorf n);

        internal abstract void DrawPath(GraphicsPath path);

        public abstract void SetEdit(String v);

        public abstract void DrawText(string text, Pointf pt, float size, float angle = 0, int alignment = 0, float xscale = 1);

        public abstract void DrawPolyline(IList<VertexF> pts, float w, bool closed);

        public abstract void DrawPolyline(IList<Pointf> pts, float w, bool closed);

        public abstract void DrawArc(Arcf arc);

        public abstract void DrawArc(Pointf sp, Pointf ep, float bulge);

        public abstract void FillCircle(Pointf pt, float r);

        public abstract void Around(IList<VertexF> pts, int swg, int ewg, float r, float w);

        #region 标注

        protected Color mColor = Color.White;

        /// <summary>
        /// Toggles the given bits with XOR, so the same call twice undoes itself; for example mode
        /// 0b01 with SetMode(0b11) becomes 0b10.
        /// </summary>
        public void SetMode(uint v)
        {
            m_mod ^= v;
        }

        /// <summary>
        /// Returns only the requested bits of the mode, so a nonzero result means at least one of
        /// them is on.
        /// </summary>
        public uint GetMode(uint v)
        {
            return m_mod & v;
        }

        /// <summary>
        /// pt places the dimension line and v gives its direction; the projections below treat v as
        /// having unit length. spt and ept are the measured points, and a non-empty text replaces
        /// the measured length. A null style falls back to DimensionStyle.DimStyle.
        /// </summary>
        public static void DimRotated(
          Monitor g, DimensionStyle typ, Vectorf v, Pointf spt,
          Pointf ept, Pointf pt, string text)
        {
            if (typ == null)
            {
                typ = DimensionStyle.DimStyle;
            }
            float val1, val2;

            // val1 and val2 are the positions of spt and ept along v measured from pt, and n1 and
            // n2 their feet on the dimension line; v = (1,0), pt = (0,500), spt = (0,0) and ept =
            // (1000,0) give n1 = (0,500) and n2 = (1000,500).
            val1 = v * (spt - pt);
            val2 = v * (ept - pt);

            var n1 = pt + v * val1;
            var n2 = pt + v * val2;

            // The color read here is written back after the colored parts, so a style color does
            // not carry over into later drawing.
            Color col = g.mColor;

            g.SetColor(typ.DimensionLineColor.ToArgb() != 0 ? typ.DimensionLineColor : col);

            // The dimension line's ends are moved LineLen along v from n1 and n2, in directions
            // picked by the sign of val1.
            var sp = val1 < 0 ? n1 - v * typ.LineLen : n1 + v * typ.LineLen;
            var ep = val1 > 0 ? n2 - v * typ.LineLen : n2 + v * typ.LineLen;

            g.DrawLine(sp, ep);

            g.SetColor(typ.ExtensionLineColor.ToArgb() != 0 ? typ.ExtensionLineColor : col);

            // Each extension line runs along nv, the perpendicular v.R90 flipped by the sign of v
            // % (measured point - pt); it starts StartOff from the measured point along -nv, is
            // moved to the foot when that start would fall on the far side of it along nv, and
            // ends BorderLen from the foot along -nv.
            var nv = v.R90;
            if ((v % (spt - pt)) < 0) nv = -nv;
            sp = spt - nv * typ.StartOff;
            if (nv * (sp - n1) < 0) sp = n1;
            g.DrawLine(sp, n1 - nv * typ.BorderLen);

            nv = v.R90;
            if ((v % (ept - pt)) < 0) nv = -nv;
            ep = ept - nv * typ.StartOff;
            if (nv * (ep - n2) < 0) ep = n2;
            g.DrawLine(ep, n2 - nv * typ.BorderLen);

            g.mColor = col;

            // sv, set by the sign of val1, picks which way the pair of arrowheads faces; the head
            // at n1 always gets the direction opposite to the one at n2.
            int sv = val1 < 0 ? 1 : -1;

            if (typ.ArrowType == ArrowType.ArrowArchTick)
            {
                Draw_ArrowArchTick(g, typ, -v * sv, n1);
                Draw_ArrowArchTick(g, typ, +v * sv, n2);
            }
            else if (typ.ArrowType == ArrowType.ArrowDatumFilled)
            {
                Draw_ArrowDatumFilled(g, typ, -v * sv, n1);
                Draw_ArrowDatumFilled(g, typ, +v * sv, n2);
            }
            else if (typ.ArrowType == ArrowType.ArrowClosedBlank)
            {
                Draw_ArrowClosedBlank(g, typ, -v * sv, n1);
                Draw_ArrowClosedBlank(g, typ, +v * sv, n2);
            }

            // Without given text the label is the dimension line's length rounded to a whole
            // number, so a length of 999.6 shows as 1000.
            float d = (n2 - n1).Length();
            v = v * sv;
            Pointf mp = n1 + (n2 - n1) * 0.5f;
            if (text == null || text == "")
            {
                int n = (int)Math.Round(d);
                text = n.ToString();
            }
            // When Vectorf.Reading returns -1, v is reversed; since the text angle is -v.Angle()
            // and the offset uses v.R90, this changes both the label's rotation and the side of
            // the line it sits on.
            if (Vectorf.Reading(v) == -1)
            {
                v = -v;
            }
            g.SetColor(typ.TextColor.ToArgb() != 0 ?
            typ.TextColor : col);
            // The label is centered horizontally at the midpoint, pushed TextOff off the line and
            // scaled in width by XScale.
            g.DrawText(text, mp + v.R90 * typ.TextOff,
            typ.TextHeight, -v.Angle(), (int)TextLayout.HorizonalCenter, typ.XScale);
            g.mColor = col;
        }

        /// <summary>
        /// Draws one slanted stroke through pt along v + v.R90, reaching 0.75 * ArrowSize times
        /// that vector each way, with width ArrowSize / 2; for ArrowSize 100 the offset is 75 * (v
        /// + v.R90) and the width 50.
        /// </summary>
        static void Draw_ArrowArchTick(Monitor g, DimensionStyle typ, Vectorf v, Pointf pt)
        {
            v = (v + v.R90) * typ.ArrowSize * 0.75f;
            g.DrawPolyline(new Pointf[] { pt + v, pt - v }, typ.ArrowSize / 2f, false);
        }

        static void Draw_ArrowDatumFilled(Monitor g, DimensionStyle typ, Vectorf v, Pointf pt)
        {
            Pointf bp, p1, p2;

            bp = pt - v * typ.ArrowSize;
            v = v.R90;
            float df = typ.ArrowSize * 0.25f;

            p1 = bp + v * df;
            p2 = bp - v * df;
        }

        /// <summary>
        /// Outlines a closed triangle with its tip at pt, its base ArrowSize back along v and its
        /// two base corners ArrowSize / 4 to either side; for ArrowSize 100 the corners sit 100
        /// back and 25 out.
        /// </summary>
        static void Draw_ArrowClosedBlank(Monitor g, DimensionStyle typ, Vectorf v, Pointf pt)
        {
            Pointf bp, p1, p2;

            bp = pt - v * typ.ArrowSize;
            v = v.R90;
            float df = typ.ArrowSize * 0.25f;

            p1 = bp + v * df;
            p2 = bp - v * df;

            Pointf[] pts = new Pointf[] { pt, p1, p2 };

            g.DrawPolyline(pts, 1, true);
        }

        #endregion

        #region 图像

        /// <summary>
        /// Returns null for a null or empty list, for a size of 2 pixels or less on either side,
        /// and for figures whose measured extent is under 2 units wide or high.
        /// </summary>
        public static Bitmap Photograph(IList<Figure> es, int width, int height)
        {
            if (es == null || es.Count == 0 || width <= 2 || height <= 2)
            {
                return null;
            }

            int i;
            // First pass: every figure draws into a MonitorBound, which only grows a box around
            // what it is given.
            MonitorBound mb = new MonitorBound();
            for (i = 0; i < es.Count; i++)
            {
                es[i].I_Draw(mb);
            }

            Boundf mbox = mb.Box;

            if (mbox.Width < 2 || mbox.Height < 2)
            {
                return null;
            }

            Bitmap nb = new Bitmap(width, height);

            // The fit uses 2 pixels less than the bitmap's size in each direction, leaving a small
            // margin.
            width -= 2;
            height -= 2;

            var g = Graphics.FromImage(nb);
            g.Clear(Color.White);

            GMonitor nm = new GMonitor();
            nm.mViewBound = mbox;
            nm.BeginDraw(g);

            // One scale for both axes, the smaller fit, keeps the aspect ratio; a 200 by 100 image
            // of a 1000 by 1000 extent gives f1 = 0.198, f2 = 0.098 and f = 0.098.
            float f1, f2;
            f1 = (float)width / mbox.Width;
            f2 = (float)height / mbox.Height;
            float f = Math.Min(f1, f2);
            nm.Transform *= MatrixF.Scale(f, f);

            // The extent's core point is mapped through the scaled transform, then shifted to the
            // middle of the reduced area; width / 2 and height / 2 are integer divisions.
            Point pt = nm.GetFromPoint(mbox.CorePoint);

            nm.Transform *= MatrixF.Translation(width / 2 - pt.X, height / 2 - pt.Y);

            for (i = 0; i < es.Count; i++)
            {
                // White figures are drawn black because the bitmap is cleared to white.
                if (es[i].Color.ToArgb() == Color.White.ToArgb())
                {
                    nm.SetColor(Color.Black);
                }
                else
                {
                    nm.SetColor(es[i].Color);
                }
                es[i].I_Draw(nm);
            }
            nm.EndDraw();

            nm.Dispose();
            return nb;
        }

        #endregion

    }
}
