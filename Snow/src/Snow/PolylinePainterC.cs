/*
 * Fills polygons with a regular grid of dashes, horizontal along rows and vertical along columns,
 * each clipped to the inside of the shape. The first FillPolyline and its Fill and FillVertical
 * handle straight-edged vertex lists using precomputed slopes. Here dashes start at each step
 * instead of being centred, and every row starts at the same x. The PolyPoint overload turns
 * bulged edges into arcs and uses one Fill that intersects a direction line with segments and
 * arcs, taking x or y as the running coordinate. In every path, a true return from draw stops the
 * fill.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Grand;

namespace Snow
{
    public static class PolylinePainterC
    {
        // 绘制多段线
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FillPolyline(IList<Point2d> pts, double z, Func<Point2d, Point2d, bool> draw)
        {
            Bound2d bnd = Bound2d.Infinity;

            // Slope of the edge arriving at each vertex from the previous one; it stays 0 for
            // axis-aligned edges.
            double[] ks = new double[pts.Count];

            for (int I = 0; I < pts.Count; I++)
            {
                int K = (I == 0) ? (pts.Count - 1) : (I - 1);

                Vector2d v = pts[I] - pts[K];
                if (v.X != 0 && v.Y != 0)
                    ks[I] = v.Y / v.X;
                bnd.Add(pts[I]);
            }
            if (z < 1.0) z = 1.0;

            // size1 is the dash length and size2 both the line spacing and the dash period,
            // leaving a 2z gap. Example with z = 1 and bnd.X1 = 30: 30/7 truncates to 4, giving a
            // start of 28 - 5 = 23.
            double size1 = z * 5;
            double size2 = z * 7;
            double x = bnd.X1 / size2;
            double y = bnd.Y1 / size2;

            x = Math.Truncate(x) * size2 - size1;
            y = Math.Truncate(y) * size2 - size1;
            {
                double xx = x;
                double yy = y;
                // Every row starts at the same xx, so dashes line up in columns across rows.
                while (yy < bnd.Y2)
                {
                    if (Fill(new Point2d(xx, yy), ks, pts, size2, size1, draw))
                        return;
                    yy += size2;
                }
            }
            {
                double xx = x;
                double yy = y;
                while (xx < bnd.X2)
                {
                    if (FillVertical(new Point2d(xx, yy), ks, pts, size2, size1, draw))
                        return;
                    xx += size2;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool Fill(Point2d a, double[] b, IList<Point2d> pts, double c, double d, Func<Point2d, Point2d, bool> draw)
        {
            List<double> list = new List<double>();
            for (int i = 0; i < pts.Count; i++)
            {
                int j = (i == 0) ? (pts.Count - 1) : (i - 1);
                Point2d pj = pts[j];
                Point2d pi = pts[i];
                if (pj == pi) continue;

                // Half-open crossing test, so a vertex shared by two edges is counted once and
                // horizontal edges drop out.
                if (pj.Y > a.Y && pi.Y > a.Y) continue;
                if (pj.Y <= a.Y && pi.Y <= a.Y) continue;

                if (pj.X == pi.X)
                    list.Add(pj.X);
                else
                {
                    double delX = (a.Y - pj.Y) / b[i];
                    list.Add(pj.X + delX);
                }
            }
            if (list.Count < 2) return false;

            list.Sort();
            double xx = a.X;

            for (int i = 1; i < list.Count; i += 2)
            {
                double x1 = list[i - 1];
                for (double x2 = list[i]; xx - d < x2; xx += c)
                {
                    // Each dash runs from xx to xx + d. The loop runs while xx < x2 + d, and
                    // dashes that start at or past the span end are rejected by the next test.
                    double x3 = xx;
                    double x4 = xx + d;
                    if (x3 >= x2 || x4 <= x1) continue;

                    x3 = Math.Max(x1, x3);
                    x4 = Math.Min(x2, x4);
                    if (draw(new Point2d(x3, a.Y), new Point2d(x4, a.Y))) return true;
                }

            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool FillVertical(Point2d a, double[] b, IList<Point2d> pts, double c, double d, Func<Point2d, Point2d, bool> draw)
        {
            List<double> list = new List<double>();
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
                    // Same dash rule along y, from yy to yy + d.
                    double y3 = yy;
                    double y4 = yy + d;
                    if (y3 >= y2 || y4 <= y1) continue;

                    y3 = Math.Max(y1, y3);
                    y4 = Math.Min(y2, y4);
                    if (draw(new Point2d(a.X, y3), new Point2d(a.X, y4))) return true;
                }

            }
            return false;
        }
        // 绘制多段线
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FillPolyline(IList<PolyPoint> pts, double z, Func<Point2d, Point2d, bool> draw)
        {
            Bound2d bnd = Bound2d.Infinity;
            // One Linear2d per closed edge, either SegmentLine2d or Arc2d.
            List<Linear2d> ls = new List<Linear2d>(pts.Count + 1);

            for (int I = 0; I < pts.Count; I++)
            {
                int K = (I == 0) ? (pts.Count - 1) : (I - 1);

                PolyPoint p1 = pts[K];
                PolyPoint p2 = pts[I];

                // The bulge stored on the previous vertex shapes the edge to the current one, so
                // the last vertex's bulge shapes the closing edge.
                if (p1.Bulge == 0)
                {
                    ls.Add(new SegmentLine2d(p1.X, p1.Y, p2.X, p2.Y));
                    bnd.Add(p1.To2d());
                    bnd.Add(p2.To2d());
                    continue;
                }

                Arc2d? a = Arc2d.CreatorArc(p1.To2d(), p2.To2d(), p1.Bulge);
                // If CreatorArc gives no arc, the edge falls back to a straight segment.
                if (a == null)
                {
                    ls.Add(new SegmentLine2d(p1.X, p1.Y, p2.X, p2.Y));
                    bnd.Add(p1.To2d());
                    bnd.Add(p2.To2d());
                    continue;
                }

                ls.Add(a.Value);
                // The arc's own bounds are merged because an arc can bulge past its endpoints.
                bnd.Merge(a.Value.Bounds());
            }

            if (z < 1.0) z = 1.0;

            double size1 = z * 5;
            double size2 = z * 7;
            double x = bnd.X1 / size2;
            double y = bnd.Y1 / size2;

            x = Math.Truncate(x) * size2 - size1;
            y = Math.Truncate(y) * size2 - size1;
            {
                double xx = x;
                double yy = y;
                while (yy < bnd.Y2)
                {
                    // Rows scan along the X axis with hv true; columns below scan along the Y axis
                    // with hv false.
                    if (Fill(new Point2d(xx, yy), Vector2d.XAxis, ls, size2, size1, true, draw))
                        return;
                    yy += size2;
                }
            }
            {
                double xx = x;
                double yy = y;
                while (xx < bnd.X2)
                {
                    if (Fill(new Point2d(xx, yy), Vector2d.YAxis, ls, size2, size1, false, draw))
                        return;
                    xx += size2;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool Fill(Point2d a, Vector2d dir, List<Linear2d> ls, double step, double wid, bool hv, Func<Point2d, Point2d, bool> draw)
        {
            List<Point2d> list = new List<Point2d>();
            // vv is normal to the scan line, so the dot products u and v are signed distances of
            // the segment ends from the line through a.
            Vector2d vv = dir.Rotate90();
            for (int i = 0; i < ls.Count; i++)
            {
                if (ls[i] is SegmentLine2d)
                {
                    SegmentLine2d line = (SegmentLine2d)ls[i];
                    double u = vv * (line.StartPoint - a);
                    double v = vv * (line.EndPoint - a);
                    int n = u > 0 ? 1 : (u < 0 ? -1 : 0);
                    int m = v > 0 ? 1 : (v < 0 ? -1 : 0);

                    // A segment ending exactly on the line adds that point only when its other end
                    // lies on the positive side. Across a vertex, the crossing is then counted
                    // once; at a local extremum it is counted twice or not at all, which keeps the
                    // even-odd pairing right.
                    if (n != m)
                    {
                        if (n == 0)
                        {
                            if (m > 0) list.Add(line.StartPoint);
                        }
                        else if (m == 0)
                        {
                            if (n > 0) list.Add(line.EndPoint);
                        }
                        else
                        {
                            // Interpolates the crossing. With u = 2 and v = -6, t = 0.25, a
                            // quarter of the way from the start point.
                            double t = u / (u - v);
                            list.Add(line.StartPoint + (line.EndPoint - line.StartPoint) * t);
                        }
                    }
                    continue;
                }
                Arc2d arc = (Arc2d)ls[i];
                // Arcs are intersected with the infinite line through a along dir, and every
                // returned point is added.
                Point2d[] pt = arc.IntersectPoint(new Line2d(dir, a));
                if (pt != null) list.AddRange(pt);
            }
            if (list.Count <= 1) return false;

            // Points are ordered with Point2d's own comparison operators. The coordinate along the
            // scan direction is then read: X for rows, Y for columns.
            list.Sort((p, q) => { return p < q ? -1 : (p > q ? 1 : 0); });
            double c = hv ? a.X : a.Y;

            for (int i = 1; i < list.Count; i += 2)
            {
                double x1 = hv ? list[i - 1].X : list[i - 1].Y;
                // The running coordinate c carries across spans, with dashes of length wid every
                // step units.
                for (double x2 = hv ? list[i].X : list[i].Y; c - wid < x2; c += step)
                {
                    double x3 = c;
                    double x4 = c + wid;
                    if (x3 >= x2 || x4 <= x1) continue;

                    x3 = Math.Max(x1, x3);
                    x4 = Math.Min(x2, x4);
                    if (hv)
                    {
                        if (draw(new Point2d(x3, a.Y), new Point2d(x4, a.Y)))
                            return true;
                    }
                    else
                    {
                        if (draw(new Point2d(a.X, x3), new Point2d(a.X, x4)))
                            return true;
                    }
                }

            }
            return false;
        }
    }
}
