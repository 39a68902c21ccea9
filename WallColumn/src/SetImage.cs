/*
 * Draws a column section summary onto one bitmap, 700 pixels wide. GetImage reads the outline, the
 * bars, the reinforcement lines and the labels from either input type, then renders four panels:
 * the scaled outline with numbered bars, a schedule of the distinct bar entries, a reinforcement
 * detail under a title, and the notes. GetImage1 must run first: it fills the VS and numVS lists
 * that RowImage draws, and its scale, 0.8 times over, sizes the detail panel. The panel sizes then
 * choose one of the OutImage_A to OutImage_E layouts.
 */
using Bamboo;
using Cherry;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WallColumn
{
    public static class SetImage
    {
        /// <summary>
        /// Returns null when no outline entity is found. Any dy that is not a QuaveroE is cast to
        /// QuaveroT, so another type throws InvalidCastException. TxtS must hold at least one
        /// string: TxtS[0] is the detail title, and entries from index 1 on are the notes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
public static Image GetImage(object dy, List<string> TxtS)
        {
            string name = "";
            string GuJin = "";
            Entity Boxs = null;
            List<Z_Bar> Arcs = new List<Z_Bar>();
            List<ColumnGuJin> GuJins = new List<ColumnGuJin>();
            List<Labeling> Labelings = new List<Labeling>();
            Box2D dyBox = new Box2D();
            // Only the QuaveroT branch widens dyBox with DyDBox to cover the labels; for QuaveroE,
            // dyBox keeps the value it was constructed with.
            if (dy is QuaveroE) 
            {
                QuaveroE dye = (QuaveroE)dy;
                name = dye.Name;
                GuJin = dye.GuJin.ToString();
                // For QuaveroE, the outline is the first block that is a ColumnLine, and the other
                // lists are filtered from the same blocks.
                Boxs = dye.Blocks.FirstOrDefault(m => m is ColumnLine);
                Arcs = dye.Blocks.OfType<Z_Bar>().ToList();
                GuJins = dye.Blocks.OfType<ColumnGuJin>().ToList();
                Labelings = dye.Blocks.OfType<Labeling>().ToList();
            }                
            else
            {
                QuaveroT dyt = (QuaveroT)dy;
                name = dyt.Name;
                GuJin = dyt.GuJinZJ.ToString();
                Boxs = dyt.Boxs;
                dyBox = DyDBox(dyt);
                Arcs = dyt.Arcs;
                GuJins = dyt.GuJins;
                Labelings = dyt.Labelings;
            }
            if (Boxs == null) return null;
            double fz = 1;//图缩小比例
            List<string> VS = new List<string>();
            List<int> numVS = new List<int>();//vs对应的计数
            // GetImage1 fills VS with each distinct bar entry and numVS with how often it occurs,
            // and returns its drawing scale through fz. The later calls depend on both.
            Bitmap bp1 = GetImage1(Boxs, Arcs, VS, out fz, numVS);//图
            Bitmap bp2 = GetImage2(Boxs, Arcs, GuJins, Labelings, TxtS[0], fz, dyBox);//钢筋
            Bitmap bp3 = GetImage3(TxtS);
            Bitmap bp4 = RowImage(VS, numVS);//表1
            // h1 is the height of the wide schedule: four entries per 30-pixel row, rounded up.
            // For example, 9 entries give x = 1 and y = 8, so x = 1 + 2 = 3 and h1 = 90.
            int x = VS.Count % 4;
            int y = VS.Count - x;
            if (x > 0) x = 1;
            if (y > 0) x = x + y / 4;
            int h1 = 30 * x;
            // The wide notes also hold four entries per 30-pixel row, counted the same way as h1,
            // with the title entry left out.
            x = (TxtS.Count - 1) % 4;
            y = TxtS.Count - 1 - x;
            if (x > 0) x = 1;
            if (y > 0) x = x + y / 4;
            int h2 = 30 * x;
            // wlj is the width of all four panels side by side. 680 keeps that row inside the
            // 700-pixel canvas with margins.
            int wlj = bp1.Width + bp4.Width + bp2.Width + bp3.Width;
            int hlj = Math.Max(bp1.Height, bp2.Height);
            // Within this branch the cases cover every combination, so it always returns. Control
            // reaches OutImage_E only from the else branch.
            if (wlj <= 680)
            {
                if (bp4.Height <= hlj && bp3.Height <= hlj)
                {
                    // The row height follows the taller drawing panel when the schedule and the
                    // notes are no taller. In the call, the schedule is passed second so it sits
                    // just right of the section.
                    return OutImage_A(hlj + 10, bp1, bp4, bp2, bp3);
                }
                else if (hlj <= 190 && bp4.Height <= 190 && bp3.Height <= 190)
                {
                    // All panels are 190 pixels or less, so a fixed 200-pixel row is used.
                    return OutImage_A(200, bp1, bp4, bp2, bp3);
                }
                else if (bp4.Height > 190 && bp3.Height > 190)
                {
                    // Both text panels are taller than 190 pixels. Each is redrawn in its
                    // 700-wide, four-per-row form and stacked under the two drawings.
                    bp4 = RowImage(VS, numVS, h1);
                    bp3 = GetImage3(TxtS, h2);
                    return OutImage_D(bp1, bp4, bp2, bp3);
                }
                else if (bp4.Height > 190)
                {
                    // Only the schedule is too tall, so it moves below the row in wide form. The
                    // notes are at most 190 here, so when they exceed both drawings the row is 190
                    // high. Otherwise 0 makes OutImage_B use the tallest remaining panel.
                    bp4 = RowImage(VS, numVS, h1);
                    return bp3.Height > hlj ? OutImage_B(190, bp1, bp4, bp2, bp3) : OutImage_B(0, bp1, bp4, bp2, bp3);
                }
                else if (bp3.Height > 190)
                {
                    // Mirrors the case above with the notes moved below. The schedule is at most
                    // 190 pixels here.
                    bp3 = GetImage3(TxtS, h2);
                    return bp4.Height > hlj ? OutImage_C(190, bp1, bp4, bp2, bp3) : OutImage_C(0, bp1, bp4, bp2, bp3);
                }
            }
            else
            {
                // The row is too wide, so the code first tries leaving the schedule out of it,
                // then the notes, then both.
                if (wlj - bp4.Width <= 680 && bp3.Height <= 190)
                {
                    bp4 = RowImage(VS, numVS, h1);
                    return bp3.Height > hlj ? OutImage_B(190, bp1, bp4, bp2, bp3) : OutImage_B(0, bp1, bp4, bp2, bp3);
                }
                else if (wlj - bp3.Width <= 680 && bp4.Height <= 190)
                {
                    bp3 = GetImage3(TxtS, h2);
                    return bp4.Height > hlj ? OutImage_C(190, bp1, bp4, bp2, bp3) : OutImage_C(0, bp1, bp4, bp2, bp3);
                }
                else if (wlj - bp4.Width - bp3.Width <= 680)
                {
                    bp4 = RowImage(VS, numVS, h1);
                    bp3 = GetImage3(TxtS, h2);
                    return OutImage_D(bp1, bp4, bp2, bp3);
                }
            }
            // When nothing fits, OutImage_E is used: the two drawings form a column on the left,
            // and the tall text panels are cut into slices beside them.
            return OutImage_E(bp1, bp4, bp2, bp3);
        }
        /// <summary>
        /// Picks a scale z so that the outline's larger side becomes 180 pixels, but z is never
        /// below 0.2. For example, a 600 by 400 box gives z = min(0.3, 0.45) = 0.3, a 180 by 120
        /// drawing and a 182 by 122 bitmap. A 1200-wide box would give 0.15, which is raised to
        /// 0.2, so the drawing comes out 240 pixels wide.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Bitmap GetImage1(Entity Boxs, List<Z_Bar> Arcs, List<string> VS, out double fz, List<int> numVS)
        {
            Box2D bx = Boxs.DBox();
            double w = bx.Width;
            double h = bx.Height;
            double z1 = 180 / w;
            double z2 = 180 / h;
            double z = Math.Min(z1, z2);
            if (z < 0.2) z = 0.2;
            w *= z;
            h *= z;
            fz = z;
            Bitmap bp1 = new Bitmap((int)w + 2, (int)h + 2);
            Graphics g = Graphics.FromImage(bp1);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (Boxs is ColumnBox)
            {
                // CPoint measures from the box's lower-left corner and flips y, so model up is
                // image up.
                PointF[] Pts = ((ColumnBox)Boxs).PLine.Coordinates.Select(p => CPoint(p, new Point2D(bx.X1, bx.Y1, 0), h, z)).ToArray();
                g.DrawPolygon(Pens.Black, Pts);
            }
            else if (Boxs is ColumnArc)
            {
                // A ColumnArc is drawn as a circle centred on model point (0,0) with its radius
                // scaled by z.
                PointF Pt = CPoint(new Point2D(0, 0, 0), new Point2D(bx.X1, bx.Y1, 0), h, z);
                float R = (float)(((ColumnArc)Boxs).Radius * z);
                g.DrawEllipse(Pens.Black, Pt.X - R, Pt.Y - R, R * 2, R * 2);
            }
            // Each bar becomes a circle of model radius 30. Its number is text of model height 40,
            // scaled like the drawing.
            float r = (float)(30 * z);
            float d = r * 2;
            float t = (float)(40 * z);
            for (int i = 0; i < Arcs.Count; i++)
            {
                PointF Pt = CPoint(Arcs[i].Point, new Point2D(bx.X1, bx.Y1, 0), h, z);
                g.DrawArc(Pens.Black, Pt.X - r, Pt.Y - r, d, d, 0, 360);
                if (Arcs[i].ImageData == null || Arcs[i].ImageData == "") continue;
                string txt = "";
                // The first bar with a given ImageData appends it to VS with count 1. Later bars
                // with the same text raise that count and reuse its 1-based position as their
                // number.
                if (VS.Contains(Arcs[i].ImageData))
                {
                    int j = VS.IndexOf(Arcs[i].ImageData);
                    txt = (j + 1).ToString();
                    numVS[j]++;
                }
                else
                {
                    VS.Add(Arcs[i].ImageData);
                    numVS.Add(1);
                    txt = VS.Count.ToString();
                }
                // The bar's ImageData is cleared after it is read. The Z_Bar objects are shared
                // with the caller's data, so drawing the same bars again yields no numbers and an
                // empty schedule.
                Arcs[i].ImageData = null;
                if (txt == "") continue;
                // bl is t divided by the label's width at factor 1, so a longer number gets a
                // smaller factor. It is passed where other calls pass 0.7.
                double bl = SHX.GetWidth(txt, t, 1);
                bl = t / bl;
                // Moves the start left by about half the text height and down by half, so the
                // number sits around the bar's centre.
                Pt.X = Pt.X - (t - 3) / 2;
                Pt.Y = Pt.Y + t / 2;
                SHX.GDIDrawText(g, Color.Black, txt, Pt, t, bl);
            }
            return bp1;
        }
        /// <summary>
        /// Draws one schedule row with its left edge at X and returns the right edge reached, which
        /// RowImage uses to size its bitmap. The row starts with the 1-based index, "#" and ZAN.CR
        /// of the first field. gs is the count shown as "×n", and it is omitted when it is 0 or
        /// less.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static int DrawRow(Graphics g, float X, float Y, int num, string vs,int gs)
        {
            string[] str = vs.Split(',');
            // An entry not in that form is a bar's picture text (Z_Bar.ImageData): the size code,
            // then from the first "▄" or "▭" the shape in those glyphs, which is drawn as text.
            if (str.Length == 1) str = new System.Text.RegularExpressions.Regex("(?=[▄▭])").Split(vs, 2);
            // For a comma-separated entry, str[1] is a shape code, and the fields after it are
            // text placed along the drawn shape.
            string numStr = (num + 1).ToString() + "#" + Cherry.ZAN.CR(str[0]);
            X += (float)Cherry.SHX.GDIDrawText(g, Color.Black, numStr, new PointF(X, Y - 5), 15, 0.7);
            X += 5;
            // A two-part split means the glyph form: the shape text and the count are drawn as
            // text, and no lines are drawn.
            if (str.Length == 2)
            {
                X += (float)Cherry.SHX.GDIDrawText(g, Color.Black, str[1], new PointF(X, Y - 6.5f), 12, 0.7);
                return (int)(gs > 0 ? X + 5 + Cherry.SHX.GDIDrawText(g, Color.Black, "×" + gs, new PointF(X + 5, Y - 6.5f), 12, 0.7) : X);
            }
            List<PointF> VS = new List<PointF>();
            // Code "2" raises the baseline by 2 pixels; every other code raises it by 6.5.
            Y -= str[1] == "2" ? 2 : 6.5f;
            // Codes 3, 7 and 8 draw str[2] first, and the polyline then begins with a short rise
            // just after it.
            if (str[1] == "3" || str[1] == "7" || str[1] == "8")
            {
                X = X + (float)Cherry.SHX.GDIDrawText(g, Color.Black, str[2], new PointF(X, Y), 12, 0.7);
                VS.Add(new PointF(X + 2, Y - 2));
            }
            VS.Add(new PointF(X + 2, Y - 13));
            VS.Add(new PointF(X + 52, Y - 13));
            string s= (str[1] == "17" || str[1] == "18") ? str[2] : str[3];
            float wt = (float)Cherry.SHX.GetWidth(s, 12, 0.7)/2;
            Cherry.SHX.GDIDrawText(g, Color.Black, s, new PointF(X + 27-wt, Y), 12, 0.7);
            X += 52;
            // Codes 13 to 15 add a trailing leg after the main stroke: up to 23 above the baseline
            // for 15, which also raises its text by 10, and down to 2 above it for 13 and 14.
            if (str[1] == "13" || str[1] == "14" || str[1] == "15")
            {
                if (str[1] == "15")
                {
                    VS.Add(new PointF(X, Y - 23));
                    Y -= 10;
                }
                else
                    VS.Add(new PointF(X, Y - 2));
                string zhishu = str[1] == "14" ? str[3] : str[4];
                X = X + (float)Cherry.SHX.GDIDrawText(g, Color.Black, zhishu, new PointF(X + 3, Y), 12, 0.7) + 2;
            }
            if (gs > 0)
                X += (float)Cherry.SHX.GDIDrawText(g, Color.Black, "×" + gs, new PointF(X + 5, Y), 12, 0.7) + 5;
            // Each polyline has at least the two main-stroke points, which DrawLines needs.
            g.DrawLines(new Pen(Color.Black, 1), VS.ToArray());
            return (int)X;
        }
        /// <summary>
        /// With mH at 0, it draws one 30-pixel row per entry onto a 250-wide scratch bitmap. It
        /// then copies that into a bitmap only as wide as the widest row plus 3, shifted 1 pixel
        /// right. With mH above 0, it draws a 700 by mH bitmap with four entries per row, at 0,
        /// 175, 350 and 525; the next step, 700, passes 600 and wraps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Bitmap RowImage(List<string> VS, List<int> numVS,int mH = 0)
        {
            int w0 = 250;
            int h = VS.Count * 30;
            if (mH > 0)
            {
                w0 = 700;
                h = mH;
            }
            // An empty list would give height 0, and Bitmap rejects a zero size, so at least 10
            // pixels are kept.
            if (h < 10) h = 10;
            Bitmap p2 = new Bitmap(w0, h);
            Graphics g = Graphics.FromImage(p2);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (mH > 0)
            {
                float wc = 0;
                float hc = 30;
                for (int i = 0; i < VS.Count; i++)
                {
                    int num = 1;
                    if (VS != null && VS.Count > i)
                        num = numVS[i];
                    // numVS[i] is at least 1 for every entry from GetImage1, so each row shows its
                    // "×n" count.
                    DrawRow(g, wc, hc, i, VS[i], num);
                    wc += 175;
                    if (wc > 600)
                    {
                        wc = 0;
                        hc += 30;
                    }
                }
            }
            else
            {
                w0 = 10;
                float hc = 30;
                for (int i = 0; i < VS.Count; i++)
                {
                    int num = 1;
                    if (VS != null && VS.Count > i)
                        num = numVS[i];
                    float f = DrawRow(g, 0, hc, i, VS[i], num);
                    hc += 30;
                    w0 = Math.Max(w0, (int)f);
                }
                Bitmap p3 = new Bitmap(w0 + 3, h);
                Graphics g2 = Graphics.FromImage(p3);
                g2.Clear(Color.White);
                g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g2.DrawImage(p2, 1, 0);
                return p3;
            }
            return p2;
        }
        /// <summary>
        /// Uses 0.8 of the section scale; for example, z = 0.3 becomes 0.24. The size covers both
        /// the outline box and dyBox, and 20 extra pixels at the top hold the title.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Bitmap GetImage2(Entity Boxs, List<Z_Bar> Arcs, List<ColumnGuJin> GuJins, List<Labeling> Labelings, string name, double z, Box2D dyBox)
        {
            z = z * 0.8;
            Box2D BxO = Boxs.DBox();
            double w = Math.Max(BxO.Width, dyBox.Width) * z;
            double h = Math.Max(BxO.Height, dyBox.Height) * z;
            double nWd = Cherry.SHX.GetWidth(name, 15, 0.7);
            int org = 0;
            // When the title is wider than the drawing, the bitmap widens to the title, and org
            // shifts the drawing right to keep it centred.
            if (w < nWd)
            {
                org = (int)((nWd - w) / 2);
                w = nWd;
            }
            Bitmap bp2 = new Bitmap((int)w + 2, (int)h + 2 + 20);
            Graphics g2 = Graphics.FromImage(bp2);
            g2.Clear(Color.White);
            g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            Cherry.SHX.GDIDrawText(g2, Color.Black, name, new Point2D((w - nWd) / 2, 15, 0), 15, 0.7);
            // Everything after this is drawn shifted by org and moved below the 20-pixel title
            // band.
            g2.TranslateTransform(org, 20);
            if (Boxs is ColumnBox)
            {
                PointF[] Pts = ((ColumnBox)Boxs).PLine.Coordinates.Select(p => CPoint(p, new Point2D(BxO.X1, BxO.Y1, 0), h, z)).ToArray();
                g2.DrawPolygon(Pens.Black, Pts);
            }
            else if (Boxs is ColumnArc)
            {
                PointF Pt = CPoint(new Point2D(0, 0, 0), new Point2D(BxO.X1, BxO.Y1, 0), h, z);
                float R = (float)(((ColumnArc)Boxs).Radius * z);
                g2.DrawEllipse(Pens.Black, Pt.X - R, Pt.Y - R, R * 2, R * 2);
                // A ColumnArc gets a second circle, 25 model units inside the first.
                R = R - (float)(25 * z);
                g2.DrawEllipse(new Pen(Color.Black, 1), Pt.X - R, Pt.Y - R, R * 2, R * 2);
            }
            // Bars are filled dots of model radius 10.
            float r = (float)(10 * z);
            float d = r * 2;
            for (int i = 0; i < Arcs.Count; i++)
            {
                PointF Pt = CPoint(Arcs[i].Point, new Point2D(BxO.X1, BxO.Y1, 0), h, z);
                g2.FillEllipse(Brushes.Black, Pt.X - r, Pt.Y - r, d, d);
            }
            for (int i = 0; i < GuJins.Count; i++)
            {
                // Reinforcement lines with one point or none are skipped, since they have no
                // segment to draw.
                if (GuJins[i].Count <= 1) continue;
                List<PointF> Pts = GuJins[i].Coordinates.Select(p => CPoint(p, new Point2D(BxO.X1, BxO.Y1, 0), h, z)).ToList();
                DrawGuJin(g2, GuJins[i], Pts, z);
            }
            // Label text is model height 60, scaled. Each label is a leader from the start to the
            // end point, then a horizontal shoulder as wide as the text, running away from the
            // start point. The text sits on whichever end of the shoulder is further left, 1 pixel
            // above it.
            float fz = (float)(60 * z);
            for (int i = 0; i < Labelings.Count; i++)
            {
                Point2D sp = CPoint(Labelings[i].StartPoint, new Point2D(BxO.X1, BxO.Y1, 0), h, z);
                Point2D ep = CPoint(Labelings[i].EndPoint, new Point2D(BxO.X1, BxO.Y1, 0), h, z);
                Point2D st = ep;
                string txt = Cherry.ZAN.CR(Labelings[i].BiaoZhu.ToString());
                double t = Cherry.SHX.GetWidth(txt, fz, 0.7);
                if (sp.X > ep.X)
                    st.X = st.X - t;
                else
                    st.X = st.X + t;
                g2.DrawLines(Pens.Black, new PointF[3] { sp, ep, st });
                ep.Y = ep.Y - 1;
                st.Y = st.Y - 1;
                Cherry.SHX.GDIDrawText(g2, Color.Black, txt, st.X < ep.X ? st : ep, fz, 0.7);
            }
            return bp2;
        }
        /// <summary>
        /// Skips VS[0], the title, and draws the notes from index 1 on. With fewer than two entries
        /// it returns a 1 by 1 white bitmap. Without mH, each note takes 20 pixels and the bitmap
        /// is trimmed to the widest line. With mH, the bitmap is 700 wide with four notes per
        /// 30-pixel row, placed like RowImage's wide form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Bitmap GetImage3(List<string> VS, int mH = 0)
        {
            Bitmap bp3;
            if (VS.Count < 2)
            {
                bp3 = new Bitmap(1, 1);
                Graphics g = Graphics.FromImage(bp3);
                g.Clear(Color.White);
                return bp3;
            }
            int h = VS.Count - 1;
            int w = 250;
            int hh = h * 20;
            if (mH > 0)
            {
                w = 700;
                hh = mH;
            }
            bp3 = new Bitmap(w, hh + 3);
            Graphics g2 = Graphics.FromImage(bp3);
            g2.Clear(Color.White);
            g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (mH > 0)
            {
                float wc = 0;
                float hc = 20;
                for (int i = 1; i < VS.Count; i++)
                {
                    Cherry.SHX.GDIDrawText(g2, Color.Black, VS[i], new PointF(wc, hc), 15, 0.7);
                    wc += 175;
                    if (wc > 600)
                    {
                        wc = 0;
                        hc += 30;
                    }
                }
            }
            else
            {
                w = 10;
                float hc = 20;
                for (int i = 1; i < VS.Count; i++)
                {
                    float f = (float)Cherry.SHX.GDIDrawText(g2, Color.Black, VS[i], new PointF(0, hc), 15, 0.7) + 1;
                    hc += 20;
                    w = Math.Max(w, (int)f);
                }
                Bitmap p3 = new Bitmap(w + 3, hh + 3);
                Graphics g3 = Graphics.FromImage(p3);
                g3.Clear(Color.White);
                g3.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g3.DrawImage(bp3, 1, 0);
                return p3;
            }
            return bp3;
        }

        /// <summary>
        /// Grows the outline's bounding box to cover every label's box, so GetImage2 leaves room
        /// for labels that reach outside the outline. Without an outline it returns default(Box2D).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
public static Box2D DyDBox(QuaveroT dy)
        {
            if (dy.Boxs == null) return default(Box2D);
            Box2D R = dy.Boxs.DBox();
            foreach (Labeling lb in dy.Labelings)
            {
                Box2D Bx = lb.DBox();
                R.X1 = Math.Min(R.X1, Bx.X1);
                R.X2 = Math.Max(R.X2, Bx.X2);
                R.Y1 = Math.Min(R.Y1, Bx.Y1);
                R.Y2 = Math.Max(R.Y2, Bx.Y2);
            }
            return R;
        }
        /// <summary>
        /// Moves p to be relative to op, scales by z, and flips y against h because image y grows
        /// downward. For example, p = (150, 50), op = (100, 0), z = 0.5 and h = 60 give (25, 35).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
public static PointF CPoint(Point2D p, Point2D op, double h, double z)
        {
            double x = p.X;
            double y = p.Y;
            x = x - op.X;
            y = y - op.Y;
            x = x * z;
            y = y * z;
            y = h - y;
            return new PointF((float)x, (float)y);
        }
        /// <summary>
        /// Places four panels in one row of height h, each centred vertically. It keeps 5 pixels at
        /// each side and splits the rest equally into three gaps. Widths 182, 200, 150 and 100 give
        /// wps = (700 - 632 - 10) / 3 = 19. GetImage passes the panels in the order section,
        /// schedule, detail, notes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Image OutImage_A(int h, Bitmap bp1, Bitmap bp2, Bitmap bp3,Bitmap bp4)
        {
            Bitmap p = new Bitmap(700, h);
            Graphics g = Graphics.FromImage(p);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            int wps = (700 - bp1.Width - bp2.Width - bp3.Width- bp4.Width - 10) / 3;
            int wwz = 5;
            int hwz = (h - bp1.Height) / 2;
            g.DrawImage(bp1, wwz, hwz);
            wwz = wwz + bp1.Width + wps;
            hwz = (h - bp2.Height) / 2;
            g.DrawImage(bp2, wwz, hwz);
            wwz = wwz + bp2.Width + wps;
            hwz = (h - bp3.Height) / 2;
            g.DrawImage(bp3, wwz, hwz);
            wwz = wwz + bp3.Width + wps;
            hwz = (h - bp4.Height) / 2;
            g.DrawImage(bp4, wwz, hwz);
            return p;
        }
        /// <summary>
        /// Places bp1, bp3 and bp4 in a top row of height h, with h = 0 meaning the tallest of the
        /// three, and puts bp2 full width below it. GetImage passes the wide schedule as bp2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Image OutImage_B(int h, Bitmap bp1, Bitmap bp2, Bitmap bp3, Bitmap bp4)
        {
            if (h == 0) h = new int[] { bp1.Height, bp3.Height, bp4.Height }.Max();
            Bitmap p = new Bitmap(700, h + bp2.Height + 10);
            Graphics g = Graphics.FromImage(p);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            int wps = (700 - bp1.Width - bp3.Width -bp4.Width - 10) / 2;
            int wwz = 5;
            int hwz = (h - bp1.Height) / 2;
            g.DrawImage(bp1, wwz, hwz + 5);
            wwz = wwz + bp1.Width + wps;
            hwz = (h - bp3.Height) / 2;
            g.DrawImage(bp3, wwz, hwz + 5);
            wwz = wwz + bp3.Width + wps;
            hwz = (h - bp4.Height) / 2;
            g.DrawImage(bp4, wwz, hwz + 5);
            g.DrawImage(bp2, 5, h + 5);
            return p;
        }
        /// <summary>
        /// Like OutImage_B, but the top row is bp1, bp2 and bp3, and bp4, the wide notes from
        /// GetImage, goes below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Image OutImage_C(int h, Bitmap bp1, Bitmap bp2, Bitmap bp3, Bitmap bp4)
        {
            if (h == 0) h = new int[] { bp1.Height, bp2.Height, bp3.Height }.Max();
            Bitmap p = new Bitmap(700, h + bp4.Height + 10);
            Graphics g = Graphics.FromImage(p);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            int wps = (700 - bp1.Width - bp2.Width - bp3.Width - 10) / 2;
            int wwz = 5;
            int hwz = (h - bp1.Height) / 2;
            g.DrawImage(bp1, wwz, hwz + 5);
            wwz = wwz + bp1.Width + wps;
            hwz = (h - bp2.Height) / 2;
            g.DrawImage(bp2, wwz, hwz + 5);
            wwz = wwz + bp2.Width + wps;
            hwz = (h - bp3.Height) / 2;
            g.DrawImage(bp3, wwz, hwz + 5);
            g.DrawImage(bp4, 5, h + 5);
            return p;
        }
        /// <summary>
        /// The top row holds only bp1 and bp3, with equal space to their left, between them and to
        /// their right. bp2 and then bp4 are stacked under them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Image OutImage_D(Bitmap bp1, Bitmap bp2, Bitmap bp3, Bitmap bp4)
        {
            int h = Math.Max(bp1.Height, bp3.Height);
            Bitmap p = new Bitmap(700, h + bp2.Height + bp4.Height + 10);
            Graphics g = Graphics.FromImage(p);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            int wps = (700 - bp1.Width - bp3.Width) / 3;
            int wwz = wps;
            int hwz = (h - bp1.Height) / 2;
            g.DrawImage(bp1, wwz, hwz + 5);
            wwz = wwz + bp1.Width + wps;
            hwz = (h - bp3.Height) / 2;
            g.DrawImage(bp3, wwz, hwz + 5);
            g.DrawImage(bp2, 5, h + 5);
            g.DrawImage(bp4, 5, h + bp2.Height + 5);
            return p;
        }
        /// <summary>
        /// bp1 sits at the top left with bp3 below it. bp2 goes beside bp1 and bp4 beside bp3,
        /// vertically centred when they are no taller than their neighbour. GetImage passes the
        /// section, schedule, detail and notes as bp1 to bp4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Image OutImage_E(Bitmap bp1, Bitmap bp2, Bitmap bp3, Bitmap bp4)
        {
            Bitmap p = new Bitmap(700, bp1.Height + bp3.Height + 15);
            Graphics g = Graphics.FromImage(p);
            g.Clear(Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.DrawImage(bp1, 5, 5);
            g.DrawImage(bp3, 5, bp1.Height + 10);
            if (bp1.Height >= bp2.Height)
            {
                g.DrawImage(bp2, bp1.Width + 10, 5 + (bp1.Height - bp2.Height) / 2);
            }
            else
            {
                // Each slice of the schedule is the section's height rounded down to whole
                // 30-pixel rows, and at least one row, so no entry is cut in half. hw moves the
                // source up one slice per pass, and each slice goes to the right of the one before.
                int h1 = Math.Max(30, bp1.Height - (bp1.Height % 30));
                int h2 = h1 * 30;
                int nh = bp2.Height;
                int nw = bp1.Width + 10;
                int hw = 0;
                while (nh > 0)
                {
                    Bitmap r = new Bitmap(bp2.Width, h1);
                    Graphics rg = Graphics.FromImage(r);
                    rg.Clear(Color.White);
                    rg.DrawImage(bp2, 0, hw);
                    g.DrawImage(r, nw, 5);
                    nh -= h1;
                    hw -= h1;
                    nw = nw + bp2.Width + 10;
                }
            }
            int hy = bp1.Height + 10 + (bp3.Height - bp4.Height) / 2;
            if (bp3.Height >= bp4.Height)
            {
                g.DrawImage(bp4, bp3.Width + 10, hy);
            }
            else
            {
                // The notes are cut into slices of whole 20-pixel lines that fit the detail
                // panel's height, and the slices are laid side by side as the schedule's were.
                int h1 = bp3.Height - (bp3.Height % 20);
                int h2 = h1 * 20;
                int nh = bp4.Height;
                int nw = bp3.Width + 10;
                int hw = 0;
                while (nh > 0)
                {
                    Bitmap r = new Bitmap(bp4.Width, h1);
                    Graphics rg = Graphics.FromImage(r);
                    rg.Clear(Color.White);
                    rg.DrawImage(bp4, 0, hw);
                    g.DrawImage(r, nw, bp1.Height + 10);
                    nh -= h1;
                    hw -= h1;
                    nw = nw + bp4.Width + 10;
                }
            }
            return p;
        }
        /// <summary>
        /// Draws one reinforcement line as a polyline offset 16 model units from its points, scaled
        /// by z. Hooks are added at either end when ColumnGuJin.ZuanDu gives a positive value for
        /// SWG or EWG. ps is changed in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static void DrawGuJin(Graphics g, ColumnGuJin gj, List<PointF> ps, double z)
        {
            if (ps.Count < 2) return;
            int sg = ColumnGuJin.ZuanDu(gj.SWG);
            int eg = ColumnGuJin.ZuanDu(gj.EWG);
            // Two points: the segment is offset by -16 × z, its ends are replaced by YanSpt and
            // YanEpt at 15 × z, and the hooks come from WGPT using the segment's sine and cosine.
            if (ps.Count == 2)
            {
                Line2D L = new Line2D(ps[0], ps[1]);
                if (L.A == 0 & L.B == 0) return;
                L = L.Offset(-16 * z);
                Point2D spt = L.YanSpt(15 * z);
                Point2D ept = L.YanEpt(15 * z);
                ps[0] = spt;
                ps[1] = ept;
                double[] sico = L.SinCos();
                if (sg > 0)
                {
                    Point2D[] Pt = WGPT(0, spt, sico[0] * z, sico[1] * z, sg);
                    // Inserting each start-hook point at index 0 reverses them, so the polyline
                    // runs from the hook's far end into spt.
                    for (int i = 0; i < Pt.Length; i++)
                        ps.Insert(0, Pt[i]);
                }
                if (eg > 0)
                {
                    Point2D[] Pt = WGPT(1, ept, sico[0] * z, sico[1] * z, eg);
                    for (int i = 0; i < Pt.Length; i++)
                        ps.Add(Pt[i]);
                }
                Pen P = new Pen(Color.Black, 1);
                g.DrawLines(P, ps.ToArray());
                P.Dispose();
            }
            else
            {
                List<PointF> VS = new List<PointF>();
                Pen P = new Pen(Color.Black, 1);
                Point2D gs = new Point2D();
                // Three or more points: at each corner, both adjacent segments are offset toward
                // the side where the following point lies. The polyline runs from the previous
                // offset start gs to the offset end, and DrawArc fills the corner. With three
                // points, the single pass is both the first and the last.
                for (int i = 0; i < ps.Count - 2; i++)
                {
                    Line2D L = new Line2D(ps[i], ps[i + 1]);
                    double d = 16 * z;
                    if (L.Position(ps[i + 2]) < 0) d = -d;
                    L = L.Offset(d);
                    Line2D L1 = new Line2D(ps[i + 1], ps[i + 2]).Offset(d);
                    if (i == 0)
                    {
                        gs = L.StartPoint;
                        if (sg > 0)
                        {
                            // WanGou's start-hook points are added in reverse for the same reason
                            // as above, so the hook leads into the line. A null result, from a
                            // line without a direction, adds no hook.
                            Point2D[] Pt1 = WanGou(true, L, ps[i + 2], z, sg);
                            if (Pt1 != null)
                                for (int j = Pt1.Length - 1; j >= 0; j--)
                                    VS.Add(Pt1[j]);
                        }
                    }
                    VS.Add(gs);
                    VS.Add(L.EndPoint);
                    DrawArc(VS, L.EndPoint, L1.StartPoint, ps[i + 1]);
                    gs = L1.StartPoint;
                    if (i == ps.Count - 3)
                    {
                        VS.Add(L1.StartPoint);
                        VS.Add(L1.EndPoint);
                        if (eg > 0)
                        {
                            Point2D[] Pt1 = WanGou(false, L1, ps[i], z, eg);
                            if (Pt1 != null)
                                for (int j = 0; j < Pt1.Length; j++)
                                    VS.Add(Pt1[j]);
                        }
                    }
                }
                g.DrawLines(P, VS.ToArray());
                P.Dispose();
            }
        }
        /// <summary>
        /// Picks a fixed hook template for 90, for 180, or for any other value of du. It rotates
        /// the template by si and co, which already include z, so one step both scales and turns
        /// it, and anchors it at pt. With fx 1 the template's x is negated, so the end hook mirrors
        /// the start hook along the line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Point2D[] WGPT(int fx, Point2D pt, double si, double co, int du)
        {
            Point2D[] vs = null;
            if (du == 90)
                vs = new Point2D[] { new Point2D(-(12.45), (5.15), 0), new Point2D(-(17.6), (17.6), 0), new Point2D(-(17.6), (42), 0) };
            else if (du == 180)
                vs = new Point2D[] { new Point2D(-(12.45), (5.15), 0), new Point2D(-(17.6), (17.6), 0), new Point2D(-(12.45), (30.05), 0), new Point2D(0, (35.2), 0), new Point2D(35.2, (35.2), 0) };
            else
                vs = new Point2D[] { new Point2D(-(12.45), (5.15), 0), new Point2D(-(17.6), (17.6), 0), new Point2D(-(12.45), (30.05), 0), new Point2D((9.51), (52), 0) };
            if (fx == 0)
                return vs.Select(p => new Point2D(pt.X + p.X * co - p.Y * si, pt.Y + p.X * si + p.Y * co, 0)).ToArray();
            else
                return vs.Select(p => new Point2D(pt.X - p.X * co - p.Y * si, pt.Y - p.X * si + p.Y * co, 0)).ToArray();
        }
        /// <summary>
        /// Turns the ray from O through P1 about O in fixed steps toward P2, adding each new end
        /// point while it is still on P1's side of P2. This rounds the corner between two offset
        /// segments. When P2 lies on the ray's line, nothing is added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static void DrawArc(List<PointF> VS, Point2D P1, Point2D P2, Point2D O)
        {
            Line2D LL = new Line2D(O, P1);
            int f = LL.Position(P2);
            if (f == 0) return;
            while (true)
            {
                if (f > 0)
                    LL = LL.Rotation(O, -0.5, 0.866);
                else
                    LL = LL.Rotation(O, 0.5, 0.866);
                if (LL.Position(P2) == f)
                    VS.Add(LL.EndPoint);
                else
                    return;
            }
        }
        /// <summary>
        /// Builds a hook like WGPT, using its own template and the direction of L scaled by z. The
        /// side of L on which pt lies flips the template's y, so the hook bends to that side. With
        /// f true it is anchored at L's start; with f false, at L's end, with x mirrored. It
        /// returns null when L.SinCos gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        
private static Point2D[] WanGou(bool f, Line2D L, Point2D pt, double z, int du)
        {
            double[] sico = L.SinCos();
            if (sico == null) return null;
            sico[0] = sico[0] * z;
            sico[1] = sico[1] * z;
            int d = L.Position(pt);
            Point2D[] vs = null;
            if (du == 90)
                vs = new Point2D[] { new Point2D(-(11.31), (-4.69), 0), new Point2D(-(16), (-16), 0), new Point2D(-(16), (-32), 0) };
            else if (du == 180)
                vs = new Point2D[] { new Point2D(-(11.31), (-4.69), 0), new Point2D(-(16), (-16), 0), new Point2D(-(11.31), (-27.31), 0), new Point2D(0, (-32), 0), new Point2D(32, (-32), 0) };
            else
                vs = new Point2D[] { new Point2D(-(11.31), (-4.69), 0), new Point2D(-(16), (-16), 0), new Point2D(-(11.31), (-27.31), 0), new Point2D((26.37), (-65), 0) };
            if (f)
            {
                if (d > 0)
                    return vs.Select(p => new Point2D(L.X1 + p.X * sico[1] - p.Y * sico[0], L.Y1 + p.X * sico[0] + p.Y * sico[1], 0)).ToArray();
                else
                    return vs.Select(p => new Point2D(L.X1 + p.X * sico[1] + p.Y * sico[0], L.Y1 + p.X * sico[0] - p.Y * sico[1], 0)).ToArray();
            }
            else
            {
                if (d > 0)
                    return vs.Select(p => new Point2D(L.X2 - p.X * sico[1] - p.Y * sico[0], L.Y2 - p.X * sico[0] + p.Y * sico[1], 0)).ToArray();
                else
                    return vs.Select(p => new Point2D(L.X2 - p.X * sico[1] + p.Y * sico[0], L.Y2 - p.X * sico[0] - p.Y * sico[1], 0)).ToArray();
            }
        }
    }
}
