/*
 * Collects segment lengths, end-piece types with their lengths and shape points, and GetData
 * writes them into a hashtable and fills start and end points that are still empty. Lengths become
 * strings only at output time, through LenghtToString. Before the points are written, ZPoint
 * rewrites them in place: it shifts them to the origin, picks the segment whose direction spans
 * the point set widest, rotates that direction onto the X axis, shifts again and mirrors Y.
 * GetData reads the lists as they are at the moment of the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Grand
{
    internal class MiddleExplain
    {
        /// <summary>
        /// B goes through Add and Fan unchanged; only X and Y are transformed.
        /// </summary>
        struct Point
        {
            public double X, Y;
            public double B;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Point(double x, double y, double b)
            {
                X = x;
                Y = y;
                B = b;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Point Add(double x, double y)
            {
                return new Point(X + x, Y + y, B);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Point Fan()
            {
                return new Point(X, -Y, B);
            }
        }

        List<Point> Points;

        List<Tuple<int, int>> Lengths;

        /// <summary>
        /// Jtous and Jlens are parallel lists: entry i of each comes from the same AddJentou call.
        /// </summary>
        List<string> Jtous;

        List<int> Jlens;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLength(Tuple<int, int> len)
        {
            Lengths.Add(len);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddJentou(string typ, int len)
        {
            Jtous.Add(typ);
            Jlens.Add(len);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPoint(double x, double y, double t)
        {
            Points.Add(new Point(x, y, t));
        }

        /// <summary>
        /// Negative values count as 0: (-5, 0) gives "袋型边", (100, 100) and (100, 0) give "100", (0,
        /// 80) gives "80" and (100, 80) gives "100,80".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string LenghtToString(Tuple<int, int> v)
        {
            int a = v.Item1 >= 0 ? v.Item1 : 0;

            int b = v.Item2 >= 0 ? v.Item2 : 0;

            if (a == 0 && b == 0)
                return "袋型边";
            if (a == b || b == 0)
                return a.ToString();
            if (a == 0)
                return b.ToString();

            return (a.ToString() + "," + b.ToString());
        }

        /// <summary>
        /// With fewer than two points, the points are left exactly as given, not even mirrored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ZPoint()
        {
            if (Points.Count < 2) return;

            // First step: find the smallest X and Y and shift every point so both become 0.
            double x = Points[0].X;

            double y = Points[0].Y;

            double xfx = 0;
            double xfy = 0;

            for (int i = 1; i < Points.Count; ++i)
            {
                if (x > Points[i].X) x = Points[i].X;
                if (y > Points[i].Y) y = Points[i].Y;
            }

            for (int i = 0; i < Points.Count; ++i)
            {
                Points[i] = Points[i].Add(-x, -y);
            }

            double maxL = 0, xx = Points[0].X, yy = Points[0].Y;

            // For each segment of non-zero length, this measures how wide the whole point set is
            // along the segment's direction; the widest segment wins, and the first one wins a
            // tie.
            for (int i = 0; i < Points.Count - 1; i++)
            {
                double xu = Points[i + 1].X - Points[i].X;

                double yv = Points[i + 1].Y - Points[i].Y;

                // u_max keeps the smallest projection and starts at 0, because the segment start
                // projects to 0; v_max starts at the segment length, which is the end point's
                // projection, and then keeps the largest.
                double u_max = 0;

                double v_max = Math.Sqrt(xu * xu + yv * yv);

                // Repeated consecutive points make a zero-length segment, which has no direction
                // and is skipped.
                if (double.IsNaN(v_max) || v_max == 0) continue;

                xu = xu / v_max;

                yv = yv / v_max;

                for (int j = 0; j < Points.Count; ++j)
                {
                    double uValue = xu * (Points[j].X - Points[i].X) + yv * (Points[j].Y - Points[i].Y);

                    if (u_max > uValue) u_max = uValue;

                    if (v_max < uValue) v_max = uValue;
                }

                // For points (0,0), (0,10) and (5,10), the first segment points along (0,1) and
                // the projections are 0, 10 and 10, giving width 10; the second gives only 5, so
                // the first wins.
                double _maxL = v_max - u_max;

                if (maxL < _maxL)
                {
                    maxL = _maxL;

                    xfx = xu;

                    xfy = yv;

                    xx = Points[i].X;

                    yy = Points[i].Y;
                }
            }

            // Rotation runs only when some segment had width and its direction is not already
            // horizontal; otherwise only the mirroring below applies.
            if (maxL != 0 && xfy != 0)
            {
                // (-0.6, 0.8) flips to (0.6, -0.8), so both give an angle of about 53.13 degrees;
                // a direction with positive X and a Y below -0.9986 also flips.
                if (xfx > 0)
                {
                    // The flipped direction sets the rotation angle computed below.
                    if (xfy < -0.9986)
                    {
                        xfx = -xfx;
                        xfy = -xfy;
                    }
                }
                else if (xfy <= 0.9986)
                {
                    xfx = -xfx;
                    xfy = -xfy;
                }

                // Angle turns the winning direction onto the X axis; points are shifted to the
                // winning segment's start point and then rotated.
                double angle = -Math.Atan2(xfy, xfx);

                double cos = Math.Cos(angle);

                double sin = Math.Sin(angle);

                // x and y now collect the minimums of the rotated points.
                y = x = 0;

                for (int i = 0; i < Points.Count; i++)
                {
                    double xx_value = Points[i].X - xx;

                    double yy_value = Points[i].Y - yy;

                    xfx = cos * xx_value - sin * yy_value;

                    xfy = sin * xx_value + cos * yy_value;

                    // Values within 0.00001 of zero become 0, so that, for example, a cosine of
                    // -π/2 that is about 6e-17 leaves no tiny offset.
                    if (xfx > -0.00001 && xfx < 0.00001) xfx = 0;

                    if (xfy > -0.00001 && xfy < 0.00001) xfy = 0;

                    if (i == 0)
                    {
                        x = xfx;

                        y = xfy;
                    }
                    else
                    {
                        if (x > xfx) x = xfx;

                        if (y > xfy) y = xfy;
                    }

                    // Points (0,0) and (0,10) give an angle of -π/2, and (0,10) turns into (10,0).
                    Points[i] = new Point(xfx, xfy, Points[i].B);
                }

                // Shifts again so the rotated minimums are 0.
                for (int i = 0; i < Points.Count; i++)
                {
                    Points[i] = Points[i].Add(-x, -y);
                }
            }

            // Mirroring last leaves the smallest X at 0 and every Y at or below 0.
            for (int i = 0; i < Points.Count; i++)
            {
                Points[i] = Points[i].Fan();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MiddleExplain()
        {
            Points = new List<Point>(8);

            Lengths = new List<Tuple<int, int>>(8);

            Jtous = new List<string>(8);

            Jlens = new List<int>(8);
        }

        /// <summary>
        /// Writes the segment lengths ("len") and the bar shape points ("pts", x,y,bulge after
        /// ZPoint) into the table. The end pieces (套/丝/反 with their lengths, one per point) fill the
        /// start and end points where those are not set yet: the first is the start, the last the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void GetData(System.Collections.Hashtable ret, ref TypePoint sp, ref TypePoint ep)
        {
            if (Lengths.Count > 0)
            {
                // Each pair becomes a string through ay and LenghtToString.
                ret["len"] = Lengths.Select(ay).ToArray();
            }
            // A single end piece fills only the start point; with more than two, the middle
            // entries are ignored.
            for (int i = 0; i < Jtous.Count && i < 2; i++)
            {
                int k = i == 0 ? 0 : Jtous.Count - 1;
                // A length of zero or less uses the TypePoint constructor that takes no length.
                TypePoint t = Jlens[k] > 0 ? new TypePoint(Jtous[k], Jlens[k]) : new TypePoint(Jtous[k]);
                if (i == 0 && sp == null) sp = t;
                else if (i == 1 && ep == null) ep = t;
            }
            if (Points.Count > 0)
            {
                // ZPoint rewrites Points in place, so calling GetData a second time transforms the
                // already transformed points again.
                ZPoint();
                ret["pts"] = Points.Select(p => new double[] { p.X, p.Y, p.B }).ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        string ay(Tuple<int, int> tt)
        {
            return LenghtToString(tt);
        }
    }
}
