using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using Bamboo;

namespace Cherry
{
    /// <summary>
    /// 杂项：绘图函数（画到正在重绘的 Drawing 上）、XML 读取、排序、数值文本
    /// </summary>
    public static partial class ZAN
    {
        /// <summary>正在重绘的图纸与画布（Drawing.OnPaint 设置）</summary>
        public static Drawing Target;
        public static Graphics G;

        /// <summary>
        /// Converts model to screen through Target at Z 0, so Target must be set.
        /// </summary>
        static PointF P(double x, double y) { var p = Target.ModeFormPoint(new Point3D(x, y, 0)); return new PointF(p.X, p.Y); }
        static Pen Pen(Color3ub c, double w = 0, double stipple = 0)
        {
            // The width in pixels is w over ZoomNum, kept between 1 and 20: w 500 at ZoomNum 50
            // gives 10, and w 0 gives 1. Any positive stipple gives a dash.
            Pen p = new Pen(c.ToColor(), (float)Math.Max(1, w / Math.Max(Target.ZoomNum, 1e-9) < 1 ? 1 : Math.Min(w / Target.ZoomNum, 20)));
            if (stipple > 0) p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            return p;
        }
        static bool Ready { get { return G != null && Target != null; } }

        public static void DrawLine(Color3ub c, Point2D a, Point2D b, double stipple = 0) { DrawLine(c, a.X, a.Y, b.X, b.Y, stipple); }
        public static void DrawLine(Color3ub c, double x1, double y1, double x2, double y2, double stipple = 0, double z = 0)
        {
            // Recording comes before the Ready check, so shapes are captured between StartData and
            // EndData even with no canvas.
            if (DataS != null) DataS.Add(new object[] { "LINE", x1, y1, x2, y2 });
            if (!Ready) return;
            using (Pen p = Pen(c, 0, stipple)) G.DrawLine(p, P(x1, y1), P(x2, y2));
        }
        public static void DrawLineS(Color3ub c, IList<Point2D> ps, double w = 0, bool closed = false)
        {
            if (DataS != null && ps != null && ps.Count > 1) DataS.Add(new object[] { "PLINE", ps.SelectMany(q => new[] { q.X, q.Y }).ToArray(), closed });
            // Fewer than two points are neither recorded nor drawn.
            if (!Ready || ps == null || ps.Count < 2) return;
            PointF[] pts = ps.Select(q => P(q.X, q.Y)).ToArray();
            using (Pen p = Pen(c, w)) { if (closed) G.DrawPolygon(p, pts); else G.DrawLines(p, pts); }
        }
        /// <summary>xy 交替的坐标数组</summary>
        public static void DrawLineS(Color3ub c, double[] xy, double w = 0, bool closed = false)
        {
            List<Point2D> ps = new List<Point2D>();
            // A trailing unpaired value is ignored.
            for (int i = 0; i + 1 < xy.Length; i += 2) ps.Add(new Point2D(xy[i], xy[i + 1]));
            DrawLineS(c, ps, w, closed);
        }
        public static void DrawWidthLineS(Color3ub c, IList<Point2D> ps, double w, bool closed) { DrawLineS(c, ps, w, closed); }
        public static void DrawLineS3D(Color3ub c, IList<Point3D> ps, bool closed = false) { DrawLineS(c, ps.Select(p => (Point2D)p).ToList(), 0, closed); }
        public static void DrawFillLineS(Color3ub c, IList<Point2D> ps)
        {
            // Fills are never recorded in DataS and need at least three points.
            if (!Ready || ps == null || ps.Count < 3) return;
            using (Brush b = new SolidBrush(c.ToColor())) G.FillPolygon(b, ps.Select(q => P(q.X, q.Y)).ToArray());
        }
        /// <summary>三维填充面：平面视图中按 XY 投影</summary>
        public static void DrawFillLineS(Color3ub c, IList<Point2D> ps, Point3D o, VECTOR3D n) { DrawFillLineS(c, ps.Select(p => new Point2D(p.X + o.X, p.Y + o.Y)).ToList()); }
        /// <summary>圆弧：起始角 sa、转过的角 ea（弧度）</summary>
        public static void DrawArc(Color3ub c, Point2D o, double r, double sa = 0, double ea = Math.PI * 2, double w = 0)
        {
            if (DataS != null && r > 0) DataS.Add(new object[] { "CIRCLE", o.X, o.Y, r });
            if (!Ready || r <= 0) return;
            // (o.X - r, o.Y + r) is the box's top-left on screen because model Y points up. d is
            // the diameter in pixels, at least 1.
            PointF a = P(o.X - r, o.Y + r); float d = (float)(2 * r / Target.ZoomNum);
            // Angles are negated because screen Y points down, which turns counter-clockwise model
            // radians into GDI degrees.
            float s = (float)(-sa * 180 / Math.PI), sw = (float)(-ea * 180 / Math.PI);
            using (Pen p = Pen(c, w)) G.DrawArc(p, a.X, a.Y, Math.Max(d, 1), Math.Max(d, 1), s, sw);
        }
        public static void DrawWidthArc(Color3ub c, Point2D o, double r, double w) { DrawArc(c, o, r, 0, Math.PI * 2, w); }
        /// <summary>实心圆</summary>
        public static void DrawCake(Color3ub c, Point2D o, double r)
        {
            if (!Ready) return;
            // The diameter is at least 2 pixels so tiny circles stay visible. Nothing is recorded.
            PointF a = P(o.X - r, o.Y + r); float d = (float)Math.Max(2 * r / Target.ZoomNum, 2);
            using (Brush b = new SolidBrush(c.ToColor())) G.FillEllipse(b, a.X, a.Y, d, d);
        }
        /// <summary>文字：高度 h（图纸单位），角度 a（度），宽度系数 wf，对齐 al（0 左 1 中 2 右）；记录（送 CAD）的文字保留控制码，屏幕上按 Post.ConnectCAD.CSymbol 显示（%%132 为 C）</summary>
        public static double DrawString(Color3ub c, string s, Point2D pt, double h, double a = 0, double wf = 0.7, double al = 0, double vl = 0)
        {
            double width = SHX.GetWidth(s, h, wf);
            // This is recorded before CSymbol runs, so the record keeps control codes and an angle
            // in radians.
            if (DataS != null && !string.IsNullOrEmpty(s)) DataS.Add(new object[] { "TEXT", s, pt.X, pt.Y, h, a * Math.PI / 180 });
            Post.ConnectCAD.CSymbol(ref s);
            if (!Ready || string.IsNullOrEmpty(s)) return width;
            // Text under 2 pixels high is skipped, but its width is still returned.
            float px = (float)(h / Target.ZoomNum);
            if (px < 2) return width;
            PointF p = P(pt.X, pt.Y);
            var st = G.Save();
            G.TranslateTransform(p.X, p.Y);
            // Negated for the same reason as arc angles: screen Y points down.
            G.RotateTransform((float)-a);
            // Scale is 1 at wf 0.7, and wf of 0 or less draws unscaled.
            G.ScaleTransform((float)(wf <= 0 ? 1 : wf / 0.7), 1);
            using (Font f = new Font(FontFamily.GenericSansSerif, Math.Min(px, 500), GraphicsUnit.Pixel))
            using (Brush b = new SolidBrush(c.ToColor()))
            {
                SizeF z = G.MeasureString(s, f);
                float x = al == 1 ? -z.Width / 2 : al == 2 ? -z.Width : 0f;
                // Drawing at minus the measured height puts pt at the lower edge. al shifts the
                // text left by half or all of the measured width.
                G.DrawString(s, f, b, x, -z.Height);
            }
            // Restore pairs with Save so the transforms do not leak into later drawing.
            G.Restore(st);
            return width;
        }

        #region 数值与文本
        /// <summary>文本转数值，不能转换时为 0</summary>
        public static double CDbl(this string o) { return CDbl((object)o); }
        public static double CDbl(object o)
        {
            if (o == null) return 0;
            // Reads the first number in the text: "C25@200" gives 25 and "-3.5m" gives -3.5, with
            // 0 when there is none. Invariant culture keeps "." as the decimal point.
            Match m = Regex.Match(o.ToString(), @"[-+]?\d+(\.\d+)?");
            return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
        }
        /// <summary>四舍五入到 n 的倍数</summary>
        public static int Round(double v, double n) { return (int)(n == 0 ? Math.Round(v) : Math.Round(v / n) * n); }
        /// <summary>钢筋级别字母 A/B/C/D 换成 SHX 钢筋字体的 %%130–%%133（Post.ConnectCAD.CSymbol 的反向）</summary>
        public static string CR(string s) { return Regex.Replace(s ?? "", "(?<![A-Za-z])([ABCD])(?=\\d)", m => "%%13" + (m.Value[0] - 'A')); }
        /// <summary>写入属性文本时转义</summary>
        public static string Xtxt(this string s) { return System.Security.SecurityElement.Escape(s ?? ""); }
        public static string Xtxt(object o) { return Xtxt(o == null ? "" : o.ToString()); }
        /// <summary>名称比较：先按其中的数字，再按文本</summary>
        public static int CompareName(string a, string b)
        {
            a = a ?? ""; b = b ?? "";
            // Digit runs are left-padded to 10 so they compare by value: "A2" becomes
            // "A0000000002" and sorts before "A10".
            string pa = Regex.Replace(a, @"\d+", m => m.Value.PadLeft(10, '0'));
            string pb = Regex.Replace(b, @"\d+", m => m.Value.PadLeft(10, '0'));
            return string.CompareOrdinal(pa, pb);
        }
        /// <summary>稳定排序（就地）</summary>
        public static void OrderBy<T>(List<T> list, Func<T, T, int> cmp)
        {
            var s = list.Select((v, i) => new { v, i }).ToList();
            // List.Sort is not stable, so ties fall back to the original index to keep input
            // order.
            s.Sort((x, y) => { int c = cmp(x.v, y.v); return c != 0 ? c : x.i.CompareTo(y.i); });
            // Clearing and refilling keeps the caller's list instance.
            list.Clear();
            list.AddRange(s.Select(x => x.v));
        }
        #endregion

        #region XML
        /// <summary>由文本得到根节点</summary>
        public static XmlNode XmlNode(this string xml)
        {
            XmlDocument d = new XmlDocument();
            // Malformed text makes LoadXml throw XmlException.
            d.LoadXml(xml);
            return d.DocumentElement;
        }
        /// <summary>读属性（缺少时读同名子元素，再缺省为默认值）</summary>
        public static T AttrVal<T>(this XmlNode node, string name)
        {
            if (node == null) return default(T);
            string s = null;
            // An attribute wins over a child element of the same name.
            XmlAttribute a = node.Attributes == null ? null : node.Attributes[name];
            if (a != null) s = a.Value;
            else { XmlNode c = node[name]; if (c != null) s = c.InnerText; }
            if (s == null) return default(T);
            if (typeof(T) == typeof(string)) return (T)(object)s;
            // Only "1" or "true" (any case) is true; any other text is false.
            if (typeof(T) == typeof(bool)) return (T)(object)(s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase));
            // Blank text gives the default, and other text that does not convert makes ChangeType
            // throw.
            if (s.Trim() == "") return default(T);
            return (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture);
        }
        /// <summary>解压 gzip 数据为文本（不是 gzip 时抛出 InvalidDataException）</summary>
        public static string Narrow(byte[] buffer)
        {
            // The first two bytes must match the gzip header. Anything shorter or different throws
            // before a stream is opened.
            if (buffer.Length < 2 || buffer[0] != 0x1f || buffer[1] != 0x8b) throw new System.IO.InvalidDataException();
            using (var ms = new System.IO.MemoryStream(buffer))
            using (var gz = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
            using (var r = new System.IO.StreamReader(gz, System.Text.Encoding.UTF8))
                return r.ReadToEnd();
        }
        #endregion

        /// <summary>取出文本中符合 pattern 的名称（del 时从文本中删去），没有时为空；pattern 为 "|YT|ET|" 这样的前缀表时，名称是表中前缀接着的字母数字</summary>
        public static string GouJinan(string pattern, ref string s, bool del)
        {
            // "|YT|ET|" becomes (?<![A-Za-z])(YT|ET)[\w-]*. The prefix may not follow a letter, so
            // in "2YT3-1" the match is "YT3-1".
            if (pattern.StartsWith("|")) pattern = "(?<![A-Za-z])(" + pattern.Trim('|') + ")[\\w-]*";
            Match m = Regex.Match(s ?? "", pattern);
            if (!m.Success) return "";
            // Only the first match is removed.
            if (del) s = s.Remove(m.Index, m.Length);
            return m.Value;
        }

        /// <summary>把首尾相接的直线连成多段线</summary>
        public static List<Polyline> LineToPolyline(List<DBLine> lines)
        {
            // This works on a copy, so the caller's list is untouched.
            var rest = lines.ToList();
            var r = new List<Polyline>();
            while (rest.Count > 0)
            {
                DBLine l = rest[0]; rest.RemoveAt(0);
                var ps = new List<Point2D> { l.StartPoint, l.EndPoint };
                bool grown = true;
                while (grown)
                {
                    grown = false;
                    for (int i = 0; i < rest.Count; i++)
                    {
                        DBLine n = rest[i];
                        Point2D last = ps[ps.Count - 1], first = ps[0];
                        // Both ends of the chain can grow, and a line is taken in whichever
                        // direction puts its shared end on the chain. Ends join when & gives less
                        // than 1.
                        if ((n.StartPoint & last) < 1) ps.Add(n.EndPoint);
                        else if ((n.EndPoint & last) < 1) ps.Add(n.StartPoint);
                        else if ((n.EndPoint & first) < 1) ps.Insert(0, n.StartPoint);
                        else if ((n.StartPoint & first) < 1) ps.Insert(0, n.EndPoint);
                        else continue;
                        // After each join the scan restarts, because the chain ends have moved and
                        // the list has shifted.
                        rest.RemoveAt(i); grown = true; break;
                    }
                }
                // A ring comes back with its first point repeated at the end and Closed left
                // false.
                r.Add(new Polyline(ps));
            }
            return r;
        }

        /// <summary>StartData 与 EndData 之间画出的图元记录于此（供 ToCAD.Document.AddEntityS）</summary>
        public static List<object[]> DataS;
        /// <summary>
        /// While DataS is non-null, every Draw call records into it until EndData.
        /// </summary>
        public static void StartData() { DataS = new List<object[]>(); }
        public static void EndData() { DataS = null; }
        /// <summary>记录一个文字样式</summary>
        public static void AddTextTypeData(string name, double height, string font, string bigFont)
        {
            if (DataS != null) DataS.Add(new object[] { "STYLE", name, height, font, bigFont });
        }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        static extern bool NativeSetForegroundWindow(IntPtr hWnd);
        /// <summary>窗口置前（没有 user32 时不做）</summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            // A missing user32 or entry point returns false instead of throwing.
            try { return NativeSetForegroundWindow(hWnd); }
            catch (EntryPointNotFoundException) { return false; }
            catch (DllNotFoundException) { return false; }
        }
        [DllImport("user32.dll")]
        static extern short GetAsyncKeyState(int vKey);
        /// <summary>某键是否按下</summary>
        public static bool isKeyDown(int key)
        {
            // The high bit of GetAsyncKeyState means the key is down now. Any failure counts as
            // not down.
            try { return (GetAsyncKeyState(key) & 0x8000) != 0; } catch (Exception) { return false; }
        }
        /// <summary>AutoCAD 颜色号（最接近的标准色）</summary>
        public static string LispColor(Color3ub c)
        {
            int[][] t = { new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 }, new[] { 0, 0, 255 }, new[] { 255, 0, 255 }, new[] { 255, 255, 255 } };
            // Returns the 1-based position of the nearest table entry by squared RGB distance, so
            // always 1 to 7. Ties keep the earlier entry.
            int best = 7; double bd = double.MaxValue;
            for (int i = 0; i < t.Length; i++)
            {
                double d = Math.Pow(c.R - t[i][0], 2) + Math.Pow(c.G - t[i][1], 2) + Math.Pow(c.B - t[i][2], 2);
                if (d < bd) { bd = d; best = i + 1; }
            }
            return best.ToString();
        }
    }

    /// <summary>
    /// 单线字体：文字宽度与在 GDI 画布上写字
    /// </summary>
    public static class SHX
    {
        /// <summary>字高 h、宽度系数 wf 时的文字宽度（汉字按 1 字高，其余按 0.7 字高）</summary>
        public static double GetWidth(string s, double h, double wf = 0.7)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            double w = 0;
            // Any char above 0x7f counts as a full height and ASCII as 0.7, so "AB中" at h 10 and
            // wf 0.7 is (7+7+10)×0.7 = 16.8.
            foreach (char c in s) w += c > 0x7f ? h : h * 0.7;
            return w * wf;
        }
        /// <summary>在 GDI 画布上写字（控制码按 Post.ConnectCAD.CSymbol 显示，%%132 为 C），返回文字宽度</summary>
        public static float GDIDrawText(Graphics g, Color c, string s, PointF p, double h, double wf)
        {
            Post.ConnectCAD.CSymbol(ref s);
            // h is used directly as the pixel size, at least 1, with p at the text's lower edge.
            // The return value is the measured width in pixels.
            using (Font f = new Font(FontFamily.GenericSansSerif, (float)Math.Max(h, 1), GraphicsUnit.Pixel))
            using (Brush b = new SolidBrush(c))
            { g.DrawString(s, f, b, p.X, p.Y - (float)h); return g.MeasureString(s, f).Width; }
        }
        public static float GDIDrawText(Graphics g, Color c, string s, Point2D p, double h, double wf) { return GDIDrawText(g, c, s, new PointF((float)p.X, (float)p.Y), h, wf); }
        /// <summary>三维视图中的文字：按 XY 投影写</summary>
        public static void DrawText(string s, Point3D p, double h, double a) { ZAN.DrawString(Color3ub.White, s, p, h, a * 180 / Math.PI, 0.7, 0); }
        public static void DrawText(string s, Point3D p, double h, VECTOR3D n, double a, double wf, int al) { ZAN.DrawString(Color3ub.White, s, p, h, a * 180 / Math.PI, wf, al); }
    }

    /// <summary>
    /// 带范围的文字（可点中、可就地编辑）；A 为方向（0 水平，否则竖直）
    /// </summary>
    public class SHXBox
    {
        public Color3ub Color;
        public string Text;
        public Point2D Point;
        public double Height, A, WidthFactor;
        public double Align;
        public object Tag;
        /// <summary>在绘制中建成时即写出文字（之后 A 另作他用）</summary>
        public SHXBox(Color3ub c, string text, Point2D p, double h, double a, double al, double wf)
        { Color = c; Text = text; Point = p; Height = h; A = a; Align = al; WidthFactor = wf; Draw(); }
        /// <summary>文字范围</summary>
        public Box2D B
        {
            get
            {
                double w = SHX.GetWidth(Text, Height, WidthFactor);
                double o = Align == 1 ? -w / 2 : Align == 2 ? -w : 0;
                // Vertical text (A not 0) runs upward from Point with its height to the left, and
                // Align shifts it along the run. Width 60 centred gives o = -30.
                if (A != 0) return new Box2D(Point.X - Height, Point.Y + o, Point.X, Point.Y + o + w);
                return new Box2D(Point.X + o, Point.Y, Point.X + o + w, Point.Y + Height);
            }
        }
        public bool Selection(Point2D p) { return B.Contains(p); }
        public void Draw() { ZAN.DrawString(Color, Text, Point, Height, A, WidthFactor, Align); }
        /// <summary>在文字处建编辑框，离开时调用 leave</summary>
        public System.Windows.Forms.TextBox CreateTextBox(Drawing d, Action<SHXBox, string> leave, bool multi)
        {
            var t = d.CreateTextBox(B, Height, Text, multi);
            // Tag lets handlers find this box from the TextBox.
            t.Tag = this;
            // The handler gets the edited text only when focus leaves.
            if (leave != null) t.Leave += (s, e) => leave(this, t.Text);
            return t;
        }
    }
}

namespace Cherry
{
    public static class ListOrder
    {
        /// <summary>稳定排序（就地），同 ZAN.OrderBy</summary>
        public static void OrderBy<T>(this List<T> list, Func<T, T, int> cmp) { ZAN.OrderBy(list, cmp); }
    }
}
