/*
 * A measuring Monitor: it draws nothing and instead widens Box, which starts as Boundf.Infinity(),
 * to enclose each line, arc, circle, text block and Around shape it is given. Colors, edit text
 * and paths are ignored. Polylines are broken into their line and arc segments and fed through the
 * same methods, so Box gathers the extent of everything drawn; Photograph reads it to size its
 * image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using Grand;

using Forming.SHX;

namespace Forming
{
    class MonitorBound : Monitor
    {
        internal Boundf Box = Boundf.Infinity();

        public override void SetColor(Color c) { }

        public override void SetEdit(string v) { }


        public override void DrawLine(Pointf sp, Pointf ep)
        {
            Box.Update(new Boundf(sp, ep));
        }

        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            Box.Update(new Boundf(new Pointf(x1, y1), new Pointf(x2, y2)));
        }

        /// <summary>
        /// The infinite line through sp along n is first cut to mViewBound; nothing is added when
        /// Intersect returns null.
        /// </summary>
        public override void DrawLine(Pointf sp, Vectorf n)
        {
            var v = mViewBound.Intersect(sp, n);
            if (v != null) DrawLine(v[0], v[1]);
        }

        internal override void DrawPath(GraphicsPath path)
        {

        }

        /// <summary>
        /// Measures text as a block of rows from GetWORDS: each row is size high with 0.2 * size
        /// between rows, and the block is as wide as the widest row; 3 rows of size 200 give a
        /// height of 600 + 2 * 40 = 680. Alignment flags shift the block's origin, and its four
        /// corners go through the rotation, x-scale and translation before being added.
        /// </summary>
        public override void DrawText(string text, Pointf pt, float size,
          float angle = 0, int alignment = 0, float xscale = 1)
        {
            WORDROW[] vs = TextType.InsideTextType.GetWORDS(text, size);

            if (vs == null || vs.Length == 0) return;

            float ls = size * 0.2f;
            float wg = size * vs.Length + ls * (vs.Length - 1);
            float dg = vs.Max(u => u.Width);

            var pa1 = (alignment & (int)TextLayout.VerticalCenter) > 0 ? -wg / 2f
                   : (alignment & (int)TextLayout.Bottom) > 0 ? -wg : 0;
            var pa2 = (alignment & (int)TextLayout.HorizonalCenter) > 0 ? -dg / 2f
              : (alignment & (int)TextLayout.Right) > 0 ? -dg : 0;

            var mrx = MatrixF.Rotation(-angle);
            mrx *= MatrixF.Scale(xscale, 1);
            mrx *= MatrixF.Translation(pt.X, pt.Y);
            Pointf[] pts = new Pointf[] {mrx*new Pointf(pa2,pa1),mrx*new Pointf(pa2,pa1+wg),
        mrx*new Pointf(pa2+dg,pa1+wg),mrx*new Pointf(pa2+dg,pa1),};

            Box.Update(new Boundf(pts));
        }

        public override void FillCircle(Pointf pt, float r)
        {
            Box.Update(new Boundf(new Pointf(pt.X - r, pt.Y - r), new Pointf(pt.X + r, pt.Y + r)));
        }

        public override void DrawArc(Pointf sp, Pointf ep, float bulge)
        {
            var arc = new Arcf(sp, ep, bulge);
            Box.Update(arc.GetBound());
        }

        public override void DrawArc(Arcf arc)
        {
            Box.Update(arc.GetBound());
        }

        /// <summary>
        /// An open polyline has one segment fewer than it has vertices; a closed one also joins the
        /// last vertex back to the first. Each vertex's bulge decides whether its segment is a line
        /// or an arc, and the width w is not measured.
        /// </summary>
        public override void DrawPolyline(
          IList<VertexF> pts, float w, bool closed)
        {
            int i;
            int n = pts.Count;
            if (closed == false) n--;

            for (i = 0; i < n; i++)
            {
                var pt = i == pts.Count - 1 ? pts[0] : pts[i + 1];
                if (pts[i].Bulge == 0)
                {
                    DrawLine(pts[i].Point, pt.Point);
                }
                else
                {
                    DrawArc(pts[i].Point, pt.Point, pts[i].Bulge);
                }
            }
        }

        /// <summary>
        /// Same walk with straight segments only.
        /// </summary>
        public override void DrawPolyline(IList<Pointf> pts, float w, bool closed)
        {
            int i;
            int n = pts.Count;
            if (closed == false) n--;

            for (i = 0; i < n; i++)
            {
                var pt = i == pts.Count - 1 ? pts[0] : pts[i + 1];
                DrawLine(pts[i], pt);
            }
        }

        public override void Around(
          IList<VertexF> pts, int swg, int ewg, float r, float w)
        {
            var ab = new Around(pts, swg, ewg);
            Box.Update(ab.GetBound(w));
        }
    }
}
