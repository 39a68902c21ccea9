/*
 * Gathers static helpers for the Snow code: preset cursors built once, angle conversion, and
 * parsing numbers and coordinate pairs out of text. It also rounds to multiples, offsets a
 * polyline sideways, rasterises a string into an RGB float array and checks through kernel32
 * whether a file can be opened. Orientation feeds SegmentsIntersect, which falls back on
 * IsPointOnSegment for collinear cases. IsPointInPolygon tests a point against a triangle.
 * Subdivision triangulates a point list through the GLU tessellator: the nested
 * TessellationBuilder gathers the emitted vertex indices from callbacks into a flat list of
 * triples.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grand;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GlInteropWrappers;

namespace Snow
{
    public static class Utility
    {
        /// <summary>
        /// These three cursors are created once, in the static constructor.
        /// </summary>
        internal static Cursor CursorCross;
        internal static Cursor CursorDiamond;
        internal static Cursor CursorCrossDiamond;

        /// <summary>
        /// FileOccupy compares the result of _lopen against this -1 value.
        /// </summary>
        public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);

        /// <summary>
        /// These flags are OR-ed together and passed to _lopen in FileOccupy.
        /// </summary>
        public const int OF_READWRITE = 0x00000002;
        public const int OF_SHARE_DENY_NONE = 0x00000040;

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetForegroundWindow", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        public static extern long SetForegroundWindow(int hwnd);

        /// <summary>
        /// _lopen returns a 32-bit file handle, or -1 when the open fails.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "_lopen")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// The static constructor runs before any member of Utility is first used. The mode bits
        /// passed to CreateCursor are 1 for the cross lines, 2 for the square and 3 for both. A
        /// size of 10 gives a 200×200 bitmap, and 6 is the square's half-side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Utility()
        {
            CursorCross = CreateCursor(1, 10, 6);
            CursorDiamond = CreateCursor(2, 10, 6);
            CursorCrossDiamond = CreateCursor(3, 10, 6);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double TODU(double a) // 弧度转度
        {
            // Converts radians to degrees; for example, π gives 180.
            return a * (180.0 / Math.PI);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToRadians(double a) // 度转弧度
        {
            // Converts degrees to radians; for example, 90 gives π/2.
            return a * (Math.PI / 180.0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] CoordinateFormat(string txt) //txt范例： 100.1596,-271.3697
        {
            // The pair pattern allows no spaces around the comma. Each group takes any run of '-',
            // digits and '.'. Text with no such pair falls back to the first single run and
            // returns a one-element array. Null is returned when neither pattern matches. The
            // values are converted by Grand.Text.Val, not by Val in this class.
            var regex = @"(?<x>[\-\d.]+),(?<y>[\-\d.]+)";
            var regex2 = @"(?<n>[\-\d.]+)";

            if (System.Text.RegularExpressions.Regex.IsMatch(txt, regex))
            {
                var match = System.Text.RegularExpressions.Regex.Match(txt, regex);

                var x = Grand.Text.Val(match.Groups["x"].Value);
                var y = Grand.Text.Val(match.Groups["y"].Value);

                return new double[] { x, y };
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(txt, regex2))
            {
                var match2 = System.Text.RegularExpressions.Regex.Match(txt, regex2);

                var n = Grand.Text.Val(match2.Value);

                return new double[] { n };
            }

            return null;
        }

        // 以下为Vb源码转换
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Val(string InputStr)
        {
            // Null yields 0. The digits are gathered into one whole number, clValue, and scaled by
            // a power of ten at the end. For example, "12.50" collects 1250 with two digits after
            // the point, giving 1250×10^-2 = 12.5.
            if (InputStr == null) return 0.0;
            int clIntCharacter = 0;
            int fraction = 0;
            int pos_fracture = 0;

            int clStrLength = InputStr.Length;
            double clValue = 0;
            int z;
            // Skips leading whitespace, including the ideographic space U+3000. An empty string
            // leaves z at 0, which equals the length, so the next check returns 0.
            for (z = 0; z < clStrLength - 1; z++)
            {
                char ch = InputStr[z];
                if (ch != '\t' && ch != '\n' && ch != '\r' && ch != ' ' && ch != '\u3000') break;
            }
            if (z >= clStrLength) { return 0; }
            {
                char ch = InputStr[z];
                var negative = false;
                var clExponVal = false;
                double exponent = 0.0;
                // Only one sign is read, and only when it is the first non-blank character.
                switch (ch)
                {
                    case '-':
                        negative = true;
                        z++;
                        break;
                    case '+':
                        z++;
                        break;
                }
                // Whitespace between digits is ignored, so "1 2" reads as 12. Parsing stops at the
                // first character that is not a digit, a point or whitespace, so "12abc" gives 12
                // and exponent letters are not recognised.
                for (; z < clStrLength; z++)
                {
                    ch = InputStr[z];
                    if (ch == '\t' || ch == '\n' || ch == '\r' || ch == ' ' || ch == '\u3000') continue;
                    if (ch == '0')
                    {
                        // Leading zeros before the first nonzero digit are not counted. After the
                        // point, zeros are counted, so the scale stays right: "0.05" collects 5
                        // with 2 digits after the point, giving 0.05.
                        if (clIntCharacter != 0 || clExponVal)
                        {
                            clValue = clValue * 10 + ch - 48;
                            clIntCharacter++;
                        }
                        continue;
                    }
                    if (ch >= '1' && ch <= '9')
                    {
                        clValue = clValue * 10 + ch - 48;
                        clIntCharacter++;
                        continue;
                    }
                    if (ch != '.') break;
                    if (clExponVal)
                    {
                        z++;
                        break;
                    }
                    // Remembers how many digits came before the point, so the digits after it can
                    // be counted later.
                    clExponVal = true;
                    pos_fracture = clIntCharacter;
                }
                if (clExponVal)
                {
                    // fraction is the number of digits after the point. It becomes a negative
                    // power of ten applied to the whole-number value.
                    fraction = clIntCharacter - pos_fracture;
                    while (z < clStrLength)
                    {
                        ch = InputStr[z];
                        if (ch != '\t' && ch != '\n' && ch != '\r' && ch != ' ' && ch != '\u3000')
                        {
                            if (ch < '0' || ch > '9') break;
                            exponent = exponent * 10 + ch - 48;
                        }
                        z++;
                    }
                    exponent -= fraction;
                    clValue *= Math.Pow(10, exponent);
                }
                // An overflowed value, for example from a very long digit string, is returned as 0
                // instead of infinity.
                if (double.IsInfinity(clValue)) return 0;
                if (negative) clValue = -clValue;
                return clValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Swep<T>(ref T a, ref T b)
        {
            T p = a;
            a = b;
            b = p;
        }



        //值为0，返回0，值大于0，返回1，值小于0，返回-1。
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Three(double u, double w = 0.0)
        {
            // The result is the sign of u - w. A NaN fails both comparisons and returns 0.
            if (u > w) return 1;
            if (u < w) return -1;

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Round(int v, int rv, double f = 0.5)
        {
            // C#'s % keeps the sign of v. The result is the multiple of rv toward zero, moved one
            // step away from zero when the remainder's share of rv reaches f. For example, with
            // rv=5: 17 gives 15 (0.4 < 0.5), 18 gives 20 and -18 gives -20. An rv of 0 throws
            // DivideByZeroException.
            var mod = v % rv;//模值
            var l = v - mod;
            if (mod != 0 && Math.Abs((double)mod / (double)rv) >= f)
                if (mod < 0) l -= rv;
                else l += rv;
            return l;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Round(double v, int rv, double f = 0.5)
        {
            // The double is truncated toward zero before rounding, so 17.9 becomes 17 and then
            // rounds to 15.
            return Round((int)v, rv, f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] ToDoubleArray(string txt)
        {
            // Returns every run of '-', '.' and digits, parsed in order. For example, "10, -2.5"
            // gives {10, -2.5}. Null is returned for null, empty or digit-free text. A run that
            // double.Parse cannot read, such as a lone "-", makes it throw FormatException.
            if (string.IsNullOrEmpty(txt)) return null;
            double[] ds = null;

            var regex = @"[\-.\d]+";
            var text = txt;
            int index = 0;
            Regex rg = new Regex(regex);
            // Each pass replaces the first run of digits with a space, so the same run is not
            // matched again.
            while (System.Text.RegularExpressions.Regex.IsMatch(text, regex))
            {
                var match = System.Text.RegularExpressions.Regex.Match(text, regex);
                if (ds == null) ds = new double[1];
                // The array grows by one slot for each match.
                if (ds.Length < index + 1) Array.Resize(ref ds, index + 1);
                ds[index] = double.Parse(match.Value);
                index++;
                // The count argument of 1 makes Replace change only the first match, which is the
                // run just parsed.
                text = rg.Replace(text, " ", 1);
            }
            return index == 0 ? null : ds;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float[,,] RenderTextPixels(string a)
        {
            // Null or whitespace-only text yields null.
            if (string.IsNullOrWhiteSpace(a)) return null;

            Bitmap bitmap = new Bitmap(5, 5);
            System.Drawing.Graphics graphic = System.Drawing.Graphics.FromImage(bitmap);

            Font drawFont = new Font("Times New Roman", 10);
            SizeF sf = TextRenderer.MeasureText(a, drawFont);

            // The bitmap is sized to the measured text, plus 4 extra pixel rows. The text is drawn
            // at offset (4,3) on a fixed blue-grey background.
            bitmap = new Bitmap((int)sf.Width, (int)sf.Height + 4);
            graphic = System.Drawing.Graphics.FromImage(bitmap);

            SolidBrush drawGrayBrush = new SolidBrush(Color.FromArgb(199, 199, 220));
            SolidBrush drawBrush = new SolidBrush(Color.Blue);

            graphic.FillRectangle(drawGrayBrush, 0, 0, bitmap.Width, bitmap.Height);
            graphic.DrawString(a, drawFont, drawBrush, 4, 3);

            graphic.Dispose();
            drawFont.Dispose();
            drawGrayBrush.Dispose();
            drawBrush.Dispose();

            // Rows are copied bottom-up: array row 0 holds the bitmap's last row. Channels are R,
            // G and B as raw 0–255 values, not normalised.
            float[,,] array2 = new float[bitmap.Height, bitmap.Width, 3];
            int z = 0;
            for (int j = bitmap.Height - 1; j > -1; j--)
            {
                for (int i = 0; i < bitmap.Width; i++)
                {
                    Color color = bitmap.GetPixel(i, j);
                    array2[z, i, 0] = color.R;
                    array2[z, i, 1] = color.G;
                    array2[z, i, 2] = color.B;
                }
                z++;
            }

            bitmap.Dispose();
            return array2;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2d[] OffsetPolyline(IList<Point2d> ps, double wide, double wc) //宽度，损失部分
        {
            // The output lies at distance `wide` to one side of the input, along e.Rotate90() of
            // each segment direction. A step counts only when it moves at least 1 unit on some
            // axis.
            if (ps == null || ps.Count < 2) return null;
            var ss = new List<Point2d>();

            var b = ps[0];
            Point2d c; ;
            Vector2d d = default(Vector2d);

            ss.Add(ps[0]);

            // Finds the last index whose step from the previous point is significant, so that
            // trailing tiny steps are ignored. If no step is significant, null is returned.
            int y = ps.Count - 1; // 曲折判断点位置
            for (; y > 0; y--) if (Math.Abs(ps[y].X - ps[y - 1].X) >= 1 || Math.Abs(ps[y].Y - ps[y - 1].Y) >= 1) break;
            if (y == 0) return null;


            for (int i = 1; i <= y; ++i)
            {
                c = ps[i];

                // This tests ps[i] against ps[i-1], while the direction e is taken from b, the
                // last accepted vertex. Tiny steps are therefore skipped without moving b.
                if (Math.Abs(ps[i].X - ps[i - 1].X) >= 1 || Math.Abs(ps[i].Y - ps[i - 1].Y) >= 1)
                {
                    var e = (c - b).Normal();
                    Point2d pc, pb;
                    // The first significant segment only shifts the start point ss[0] by its
                    // offset. Each later one first fixes the previous corner, then appends the
                    // offset end of the current segment.
                    if (ss.Count > 1)
                    {
                        // When |d * e| is this close to 1, the previous corner is dropped. A run
                        // of nearly straight segments therefore collapses into one offset line.
                        if (Math.Abs(d * e) > 0.999998) ss.RemoveAt(ss.Count - 1);//排除共线
                        else
                        {
                            // pc and pb offset the shared vertex b along the previous and the
                            // current segment. The corner is where the two offset lines meet.
                            pc = b + d.Rotate90() * wide; pb = b + e.Rotate90() * wide;
                            ss[ss.Count - 1] = new Line2d(d, pc).IntersectPoint(
                                    new Line2d(e, pb)
                                    );
                        }
                    }
                    else { var n = ss; n[0] = n[0] + e.Rotate90() * wide; }
                    ss.Add(c + e.Rotate90() * wide);
                    // d keeps the previous direction for the next corner test. It is zero until
                    // the first significant segment.
                    d = e; b = ps[i];
                }
            }
            if (ss.Count < 2) return null;
            return ss.ToArray();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector2d? FormatVector2d(string txt) //txt范例： 100.1596,-271.3697
        {
            // Same pair pattern as CoordinateFormat, but each part is read with Val from this
            // class. For example, "100.1596,-271.3697" gives Vector2d(100.1596, -271.3697). Null
            // is returned when no pair is found.
            var regex = @"(?<x>[\-\d.]+),(?<y>[\-\d.]+)";
            if (System.Text.RegularExpressions.Regex.IsMatch(txt, regex))
            {
                var match = System.Text.RegularExpressions.Regex.Match(txt, regex);

                var x = Snow.Utility.Val(match.Groups["x"].Value);
                var y = Snow.Utility.Val(match.Groups["y"].Value);
                return new Vector2d(x, y);
            }
            else return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Cursor CreateCursor(int a, int b, int c)
        {
            Cursor result;

            // num is both the bitmap's half-size and its centre coordinate. b=10 gives 100, so the
            // bitmap is 200×200.
            int num = (a != -3) ? (b * 10) : 50;

            Bitmap bitmap = new Bitmap(num * 2, num * 2);

            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
            // The background is fully transparent, so only the pen strokes show in the cursor.
            graphics.Clear(Color.FromArgb(0, 0, 0, 0));
            Pen pen = new Pen(Color.Wheat);

            // Bit 1 draws a horizontal and a vertical line through the centre (num,num), each
            // spanning the whole bitmap.
            if ((a & 1) == 1)
            {
                graphics.DrawLine(pen, 0, num, bitmap.Width, num);
                graphics.DrawLine(pen, num, 0, num, bitmap.Width);
            }

            if ((a & 2) == 2)
            {
                // Bit 2 draws an axis-aligned square of half-side c around the centre. With
                // num=100 and c=6, its corners run from 94 to 106.
                Point[] points = new Point[4];
                points[1] = new Point(num + c, num - c);
                points[0] = new Point(points[1].Y, points[1].Y);
                points[2] = new Point(points[1].X, points[1].X);
                points[3] = new Point(points[1].Y, points[1].X);
                graphics.DrawPolygon(pen, points);
            }

            result = new Cursor(bitmap.GetHicon());

            pen.Dispose();
            graphics.Dispose();
            bitmap.Dispose();

            return result;
        }

        // 文件是否被占用
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FileOccupy(string filename)
        {
            // Any failure to open is reported as occupied, including a file that does not exist.
            IntPtr vHandle = _lopen(filename, OF_READWRITE | OF_SHARE_DENY_NONE);
            // Only the low 32 bits of the handle are kept and sign-extended, so a failed open
            // compares equal to -1 in a 64-bit process as well.
            vHandle = new IntPtr(unchecked((int)vHandle.ToInt64()));

            if (vHandle == HFILE_ERROR)
                return true;
            CloseHandle(vHandle);
            return false;
        }



        // Point计算
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPointOnSegment(Point a, Point b, Point c)
        {
            // Only checks that c lies within the bounding box of a and b. SegmentsIntersect calls
            // it only after Orientation reports c collinear with a and b.
            return c.X >= ((a.X >= b.X) ? b.X : a.X) && c.X <= ((a.X > b.X) ? a.X : b.X) && c.Y >= ((a.Y >= b.Y) ? b.Y : a.Y) && c.Y <= ((a.Y > b.Y) ? a.Y : b.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SegmentsIntersect(Point a, Point b, Point c, Point d)
        {
            int num = Orientation(a, b, c);
            int num2 = Orientation(a, b, d);
            int num3 = Orientation(c, d, a);
            int num4 = Orientation(c, d, b);
            // The segments intersect when each segment's endpoints lie strictly on opposite sides
            // of the other. They also intersect when an endpoint is collinear with the other
            // segment and lies within its extent, which covers touching and overlapping cases.
            return (((num > 0 && num2 < 0) || (num < 0 && num2 > 0)) && ((num3 > 0 && num4 < 0) || (num3 < 0 && num4 > 0))) || (num == 0 && IsPointOnSegment(a, b, c)) || (num2 == 0 && IsPointOnSegment(a, b, d)) || (num3 == 0 && IsPointOnSegment(c, d, a)) || (num4 == 0 && IsPointOnSegment(c, d, b));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Orientation(Point a, Point b, Point c)
        {
            // Gives the sign of the cross product of (c−a) and (b−a). For example, a=(0,0),
            // b=(1,0) and c=(0,1) give 0·0 − 1·1 = −1, so the result is −1.
            int num = (c.X - a.X) * (b.Y - a.Y) - (b.X - a.X) * (c.Y - a.Y);
            int result;
            if (num > 0)
            {
                result = 1;
            }
            else
            {
                if (num < 0)
                {
                    result = -1;
                }
                else
                {
                    result = 0;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPointInPolygon(Point a, Point b, Point c, Point d)
        {
            // Casts a ray to the right from d across the triangle's edges a→b, b→c and c→a,
            // flipping num on each crossing. Points on a vertex or an edge return true at once, so
            // the boundary counts as inside.
            int num = 0;

            Point point = a;
            for (int i = 1; i < 4; i++)
            {
                Point point2;
                if (i != 3)
                {
                    if (i != 1)
                    {
                        point2 = c;
                    }
                    else
                    {
                        point2 = b;
                    }
                }
                else
                {
                    point2 = a;
                }
                Point point3 = point2;
                // d equals the edge's end vertex, or d lies strictly inside a horizontal edge on
                // its own row.
                if (point3.Y == d.Y && (point3.X == d.X || (point.Y == d.Y && (((point3.X > d.X) ? 1 : 0) == ((point.X < d.X) ? 1 : 0)))))
                {
                    return true;
                }
                // Only edges with one end below d's row and the other on or above it can cross the
                // ray.
                if (((point.Y < d.Y) ? 1 : 0) != ((point3.Y < d.Y) ? 1 : 0))
                {
                    if (point.X >= d.X)
                    {
                        // Both ends lie at or right of d, with the end vertex strictly right, so
                        // the crossing must be right of d.
                        if (point3.X > d.X)
                        {
                            num = 1 - num;
                        }
                        else
                        {
                            // Otherwise the sign of the cross product, compared against the edge's
                            // direction, tells whether the crossing lies right of d. Zero means d
                            // is on the edge.
                            int num2 = (point.X - d.X) * (point3.Y - d.Y) - (point3.X - d.X) * (point.Y - d.Y);
                            if (num2 == 0)
                            {
                                return true;
                            }
                            if (((num2 > 0) ? 1 : 0) == ((point3.Y > point.Y) ? 1 : 0))
                            {
                                num = 1 - num;
                            }
                        }
                    }
                    else
                    {
                        if (point3.X > d.X)
                        {
                            int num3 = (point.X - d.X) * (point3.Y - d.Y) - (point3.X - d.X) * (point.Y - d.Y);
                            if (num3 == 0)
                            {
                                return true;
                            }
                            if (((num3 > 0) ? 1 : 0) == ((point3.Y > point.Y) ? 1 : 0))
                            {
                                num = 1 - num;
                            }
                        }
                    }
                }
                point = point3;
            }
            return num != 0;
        }

        /// <summary>
        /// 请保证 一定有解 ！！！！！！！
        /// </summary>
        /// <param name="pts"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] Subdivision(IList<Point3d> pts)
        {
            var s = new TessellationBuilder(pts);
            // The result is a flat list of index triples into pts, one triple per triangle. Null
            // is returned when no triangle was produced, including for null input or fewer than
            // three points.
            return s.Indices.Count == 0 ? null : s.Indices.ToArray();
        }

        private class TessellationBuilder
        {
            //不负责释放
            private IList<Point3d> points;

            /// <summary>
            /// Holds the primitive kind reported by the begin callback, which decides how OnVertex
            /// reuses the triangle buffer.
            /// </summary>
            private uint primitiveType;
            /// <summary>
            /// Counts vertices held in the triangle buffer. It stays at 2 once a strip or fan has
            /// its first triangle.
            /// </summary>
            private int count;
            private int[] triangle;
            public List<int> Indices;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public TessellationBuilder(IList<Point3d> pts)
            {
                triangle = new int[3];
                Indices = new List<int>();
                points = pts;
                Tessellate();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnBegin(uint a)
            {
                primitiveType = a;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnVertex(IntPtr a)
            {
                // The vertex data pointer carries the index i that Tessellate passed to
                // GluTessVertex, so it is turned back into an int.
                var i = a.ToInt32();

                triangle[count] = i;

                if (count > 1)
                {
                    // AddRange copies the three current values, so the buffer can be overwritten
                    // afterwards.
                    Indices.AddRange(triangle);

                    if (primitiveType == OpenGlInterop.GL_TRIANGLES)
                    {
                        count = 0;
                    }
                    else
                    if (primitiveType == OpenGlInterop.GL_TRIANGLE_STRIP)
                    {
                        // In a strip, each new vertex forms a triangle with the previous two. For
                        // example, vertices 0,1,2,3 yield [0,1,2] and then [1,2,3].
                        triangle[0] = triangle[1];
                        triangle[1] = triangle[2];
                    }
                    else
                    if (primitiveType == OpenGlInterop.GL_TRIANGLE_FAN)
                    {
                        // In a fan, the first vertex is kept and the newest replaces the second.
                        // For example, vertices 0,1,2,3 yield [0,1,2] and then [0,2,3].
                        triangle[1] = triangle[2];
                    }
                }
                else count++;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnEnd()
            {
                // Resetting count makes the next primitive start with an empty buffer.
                primitiveType = 0;
                count = 0;
            }


            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Tessellate()
            {
                if (points == null || points.Count < 3) return;

                // Tessellation runs entirely inside the constructor, so Indices is complete by the
                // time Subdivision reads it.
                IntPtr tess = OpenGlInterop.GluNewTess();

                // The delegates passed as callbacks are only referenced during this call; they are kept
                // alive until the tessellator is deleted, since GluTessEndPolygon calls them.
                var beginCallback = new OpenGlInterop.TessBeginIdCallback(OnBegin);
                var vertexCallback = new OpenGlInterop.TessVertexDataCallback(OnVertex);
                var endCallback = new OpenGlInterop.TessEndCallback(OnEnd);
                OpenGlInterop.GluTessCallback(tess, OpenGlInterop.TessBeginCallbackId, beginCallback);
                OpenGlInterop.GluTessCallback(tess, OpenGlInterop.TessVertexCallbackId, vertexCallback);
                OpenGlInterop.GluTessCallback(tess, OpenGlInterop.TessEndCallbackId, endCallback);

                OpenGlInterop.GluTessBeginPolygon(tess, IntPtr.Zero);
                OpenGlInterop.GluTessBeginContour(tess);


                // Every point goes into a single contour, in list order. Its position is passed as
                // the vertex data, which OnVertex later reads back.
                for (int i = 0; i < points.Count; i++)
                {
                    var pt = points[i];
                    OpenGlInterop.GluTessVertex(tess, new double[] { pt.X, pt.Y, pt.Z }, new IntPtr(i));
                }
                OpenGlInterop.GluTessEndContour(tess);
                // The callbacks run while the polygon is being ended. The tessellator is deleted
                // only after that call returns.
                OpenGlInterop.GluTessEndPolygon(tess);
                OpenGlInterop.GluDeleteTess(tess);
                GC.KeepAlive(beginCallback);
                GC.KeepAlive(vertexCallback);
                GC.KeepAlive(endCallback);
            }

        }
    }
}
