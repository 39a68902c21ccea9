/*
 * Fills a closed straight-edged polygon with a staggered pattern of short dashes: rows of
 * horizontal dashes first, then columns of vertical dashes. Each dash is clipped to the inside of
 * the polygon by even-odd pairing of edge crossings. FillPolyline precomputes edge slopes and
 * bounds and walks a lattice anchored to world coordinates. Fill and FillVertical find the
 * crossings for one row or column and emit dashes through the draw callback. A true return from
 * draw stops the whole fill.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Grand;

namespace Snow
{
    public static class PolylinePainterB
    {
        // 绘制多段线
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FillPolyline(IList<Point2d> pts, double z, Func<Point2d, Point2d, bool> draw)
        {
            Bound2d bnd = Bound2d.Infinity;

            double[] ks = new double[pts.Count];

            for (int I = 0; I < pts.Count; I++)
            {
                int K = (I == 0) ? (pts.Count - 1) : (I - 1);

                Vector2d v = pts[I] - pts[K];
                if (v.X != 0 && v.Y != 0)
                    ks[I] = v.Y / v.X;
                bnd.Add(pts[I]);
            }

            // z is clamped so rows never get closer than 6 units. size1 is the row spacing, size2
            // the dash period along a row, and size3 the half-length, so each dash is 3z long.
            if (z < 1.0) z = 1.0;

            double size1 = z * 6;
            double size2 = z * 12;
            double size3 = z * 1.5;
            double x = bnd.X1 / size1;
            // Example with z = 1 and bnd.X1 = -13: -13/6 floors to -3, which is odd, so x becomes
            // -18 and then -24, which is lattice index -4.
            double y = bnd.Y1 / size1;

            x = Math.Floor(x);
            y = Math.Floor(y);
            // The parity of the floored lattice index is kept so the start lands on an even
            // cell. That keeps the pattern anchored in world space.
            bool isx = (int)Math.Abs(x) % 2 == 0;
            bool isy = (int)Math.Abs(y) % 2 == 0;

            x *= size1;
            y *= size1;
            x -= isx ? 0 : size1;
            y -= isy ? 0 : size1;

            double xx = x, yy = y;
            // Rows run from the start corner up to the top bound. The row start alternates by
            // size1, half the dash period, so dashes in neighbouring rows interleave.
            for (; yy < bnd.Y2; )
            {
                if (Fill(new Point2d(xx, yy), ks, pts, size2, size3, draw))
                    return;
                xx += isx ? size1 : -size1;
                isx = !isx;
                yy += size1;
            }
            xx = x;
            yy = y;
            // Columns restart from the same corner and stagger the same way along x.
            for (; xx < bnd.X2; )
            {
                if (FillVertical(new Point2d(xx, yy), ks, pts, size2, size3, draw))
                    return;
                yy += isy ? size1 : -size1;
                isy = !isy;
                xx += size1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool Fill(Point2d a, double[] b, IList<Point2d> pts, double c, double d, Func<Point2d, Point2d, bool> draw)
        {
            List<double> list = new List<double>();
            {
                for (int i = 0; i < pts.Count; i++)
                {
                    int j = (i == 0) ? (pts.Count - 1) : (i - 1);
                    Point2d pj = pts[j];
                    Point2d pi = pts[i];
                    if (pj == pi) continue;

                    // Half-open test: an edge counts only when one end is strictly above the row
                    // and the other is at or below it. A shared vertex is counted once, and
                    // horizontal edges are skipped.
                    if (pj.Y > a.Y && pi.Y > a.Y) continue;
                    if (pj.Y <= a.Y && pi.Y <= a.Y) continue;

                    if (pj.X == pi.X)
                        list.Add(pj.X);
                    else
                    {
                        // Moves from pj along the edge by the height difference divided by the
                        // slope.
                        double delX = (a.Y - pj.Y) / b[i];
                        list.Add(pj.X + delX);
                    }
                }
                // With fewer than two crossings the row is empty; false lets the caller go on to
                // the next row.
                if (list.Count < 2) return false;

                list.Sort();
                double xx = a.X;

                // Sorted crossings pair up as (0,1), (2,3) and so on; each pair is an inside span.
                for (int i = 1; i < list.Count; i += 2)
                {
                    double x1 = list[i - 1];
                    // Dash centres step by c and carry over between spans, so the pattern phase
                    // stays fixed. Dashes wholly outside the span are skipped by the continue
                    // test.
                    for (double x2 = list[i]; xx - d < x2; xx += c)
                    {
                        double x3 = xx - d;
                        double x4 = xx + d;
                        if (x3 >= x2 || x4 <= x1) continue;

                        x3 = Math.Max(x1, x3);
                        x4 = Math.Min(x2, x4);
                        if (draw(new Point2d(x3, a.Y), new Point2d(x4, a.Y))) return true;
                    }

                }
            }
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool FillVertical(Point2d a, double[] b, IList<Point2d> pts, double c, double d, Func<Point2d, Point2d, bool> draw)
        {
            List<double> list = new List<double>();
            {
                for (int i = 0; i < pts.Count; i++)
                {
                    int j = (i == 0) ? (pts.Count - 1) : (i - 1);
                    Point2d pj = pts[j];
                    Point2d pi = pts[i];
                    if (pj == pi) continue;

                    if (pj.X > a.X && pi.X > a.X) continue;
                    if (pj.X <= a.X && pi.X <= a.X) continue;

                    if (pj.Y == pi.Y)
                        list.Add(pj.Y);
                    else
                    {
                        // Mirror of Fill for a vertical line: the offset is the x difference times
                        // the slope.
                        double delY = (a.X - pj.X) * b[i];
                        list.Add(pj.Y + delY);
                    }
                }
                if (list.Count < 2) return false;

                list.Sort();
                double yy = a.Y;

                for (int i = 1; i < list.Count; i += 2)
                {
                    double y1 = list[i - 1];
                    for (double y2 = list[i]; yy - d < y2; yy += c)
                    {
                        double y3 = yy - d;
                        double y4 = yy + d;
                        if (y3 >= y2 || y4 <= y1) continue;

                        y3 = Math.Max(y1, y3);
                        y4 = Math.Min(y2, y4);
                        if (draw(new Point2d(a.X, y3), new Point2d(a.X, y4))) return true;
                    }

                }
            }
            return false;
        }
    }
}
