/*
 * Draws 2D and 3D drawing primitives onto a System.Drawing.Graphics surface, such as a print page.
 * Every point goes through ToDevicePoint: first the current world matrix, then an offset by
 * min_Pt, a Y flip against height, and scaling by scaleX and scaleY. The world matrix changes only
 * through Translated, Rotated and Scaled. PushMatrix and PopMatrix save and restore it, so calls
 * that change it must be wrapped in that pair. Most drawing methods, and SetColor, do nothing
 * unless isPrinting is true. Text is drawn by stroke glyphs that take this object as their drawing
 * target.
 */
namespace Snow;

using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Drawing;
using Grand;
using Rain;
using App.StrokeFonts;
using Snow.Graphics;
using LineDrawing;

        public class PrintingGeometry : Geometry, ILineSink
        {
            /// <summary>
            /// Device-space pen position shared by MoveTo and LineTo. LineTo moves it to its end
            /// point, so successive LineTo calls draw a connected path. A LineTo with no earlier
            /// MoveTo starts at the device origin.
            /// </summary>
            private PointF currentPoint;
            protected System.Drawing.Color mColor;
            /// <summary>
            /// Model transform applied to every point before the page mapping. It starts as a
            /// (1,1,1) scale, which is the identity. Translated, Rotated and Scaled multiply onto
            /// its right side.
            /// </summary>
            protected Grand.Matrax3d worldMatrax;
            /// <summary>
            /// Saved copies of worldMatrax, pushed by PushMatrix and restored by PopMatrix.
            /// </summary>
            protected System.Collections.Generic.Stack<Grand.Matrax3d> worldMatraxS;
            /// <summary>
            /// World point that maps to device X 0. It is the bottom edge that the Y flip measures
            /// from.
            /// </summary>
            protected Grand.Point2d min_Pt;
            /// <summary>
            /// Device units per world unit on each axis, taken from the constructor's zs argument.
            /// </summary>
            protected double scaleX, scaleY;
            protected System.Drawing.Graphics graphics;
            protected float LineW;
            protected float TextLineW;
            protected float TextLineW2;
            /// <summary>
            /// World height of the printed area (maxPt.Y - minPt.Y). ToDevicePoint uses it to turn
            /// world Y, which grows upward, into device Y, which grows downward.
            /// </summary>
            protected double height;
            /// <summary>
            /// 1 maps colors to gray, 2 maps them to black, and any other value keeps them as
            /// given. See SetColor.
            /// </summary>
            protected int ColorMode;
            /// <summary>
            /// True when the NotPrinting flag is clear in the inherited Mode.
            /// </summary>
            protected bool isPrinting => (Mode & GMode.NotPrinting) != GMode.NotPrinting;
            /// <summary>
            /// Moves the pen without drawing. The point is mapped to device space at once, so later
            /// matrix changes do not affect a stored position.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public void MoveTo(Point2d pt)
            {
                currentPoint = ToDevicePoint(pt);
            }
            /// <summary>
            /// Draws a 1-unit line from the stored pen position and then advances it. This method
            /// does not check isPrinting.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public void LineTo(Point2d pt)
            {
                var pt2 = ToDevicePoint(pt);
                graphics.DrawLine(new Pen(mColor, 1), currentPoint, pt2);
                currentPoint = pt2;
            }
            /// <summary>
            /// Example: minPt (0,0), maxPt (100,50), zs (2,2), identity matrix, world (10,10). Y
            /// becomes 10, then 50-10 = 40, then 80. X becomes 10, then 20. The device point is
            /// (20,80). The flip happens before scaling, so height must be in world units.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] protected System.Drawing.PointF ToDevicePoint(Point2d pt)
            {
                pt = worldMatrax * pt;
                pt.Y -= min_Pt.Y;
                pt.Y = height - pt.Y;
                pt.X -= min_Pt.X;
                pt.X *= scaleX;
                pt.Y *= scaleY;

                return new PointF((float)pt.X, (float)pt.Y);
            }
            /// <summary>
            /// Same mapping as the 2D overload. Z is transformed by the matrix and then dropped.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] protected System.Drawing.PointF ToDevicePoint(Point3d pt)
            {
                pt = worldMatrax * pt;

                pt.Y -= min_Pt.Y;
                pt.Y = height - pt.Y;
                pt.X -= min_Pt.X;
                pt.X *= scaleX;
                pt.Y *= scaleY;

                return new PointF((float)pt.X, (float)pt.Y);
            }
            /// <summary>
            /// Only the Y of maxPt is read, since the X offset needs only minPt. The base class
            /// gets no viewport renderer.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public PrintingGeometry(System.Drawing.Graphics g, Grand.Point2d minPt, Grand.Point2d maxPt, Grand.Point2d zs, int colorMode, float lineW, float textLineW,
                Dictionary<string, DimType> dims)
                : base((ViewportRenderer)null, dims)
            {
                currentPoint = new PointF();
                graphics = g;
                ColorMode = colorMode;
                TextLineW = textLineW;
                LineW = lineW;
                TextLineW2 = 1;

                mColor = Color.Black;

                worldMatraxS = new Stack<Matrax3d>();
                worldMatrax = Grand.Matrax3d.CreateScaled(1, 1, 1);

                scaleX = zs.X;
                scaleY = zs.Y;

                min_Pt = minPt;
                height = maxPt.Y - minPt.Y;
            }
            /// <summary>
            /// Forwards only the RGB channels, so the final color is opaque and gets the same print
            /// mapping.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void SetColor(System.Drawing.Color c)
            {
                SetColor(c.R, c.G, c.B);
            }
            /// <summary>
            /// Alpha is ignored. The color goes through the same RGB print mapping.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void SetColor(byte r, byte g, byte b, byte a)
            {
                SetColor(r, g, b);
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void EnableBlend()
            {

            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DisableBlend()
            {

            }
            /// <summary>
            /// When isPrinting is false, nothing changes and mColor keeps its earlier value.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void SetColor(byte r, byte g, byte b)
            {
                if (isPrinting)
                {
                    // Colors with all channels above 240 are printed black; otherwise they would
                    // barely show on white paper.
                    if (r > 240 && g > 240 && b > 240)
                    {
                        r = g = b = 0;
                    }
                    else
                    {
                        if (ColorMode == 1)
                        {
                            // 单色，因为偏灰要突出色调而不能全部为 0
                            var s = ((r + (((uint)g) << 1) + b)) >> 2;
                            b = g = r = (byte)s;
                        }
                        else if (ColorMode == 2)
                        {
                            r = g = b = 0;
                        }
                    }

                    // The inherited LastColor fields get alpha 0, while mColor itself is built
                    // with alpha 255.
                    LastColor_R = r;
                    LastColor_G = g;
                    LastColor_B = b;
                    LastColor_A = 0;

                    mColor = System.Drawing.Color.FromArgb(255, r, g, b);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void PushMatrix()
            {
                worldMatraxS.Push(worldMatrax);
            }

            /// <summary>
            /// When the stack is empty, PopMatrix is ignored and the current matrix stays, so an
            /// unpaired pop does not throw.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void PopMatrix()
            {
                if (worldMatraxS.Count != 0)
                {
                    var m = worldMatraxS.Pop();
                    worldMatrax = m;
                }
            }

            /// <summary>
            /// Multiplying on the right means the translation acts on incoming points before any
            /// earlier transforms. Each call nests inside the ones made before it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void Translated(Point3d pt)
            {
                var t = new Vector3d(pt.X, pt.Y, pt.Z);
                var E3d1 = Matrax3d.CreateTranslated(t);
                var E3d2 = worldMatrax * E3d1;
                worldMatrax = E3d2;
            }

            /// <summary>
            /// A zero angle skips building the matrix and leaves worldMatrax unchanged.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void Rotated(Vector3d n, double a)
            {
                if (a != 0)
                {
                    var E3d1 = Matrax3d.CreateRotate(n, a);
                    var E3d2 = worldMatrax * E3d1;
                    worldMatrax = E3d2;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public override void Scaled(double x, double y, double z)
            {
                var E3d1 = Matrax3d.CreateScaled(x, y, z);
                var E3d2 = worldMatrax * E3d1;
                worldMatrax = E3d2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void StartName(object data)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void EndName()
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void EditText(object data)
            {
                return;
            }

            /// <summary>
            /// Draws a tapered stroke as a filled quadrilateral. v is the unit perpendicular to the
            /// segment. The corners are sp±v·startW/2 and ep∓v·endW/2, taken in an order that goes
            /// around the shape. Example: sp (0,0), ep (10,0), startW 2, endW 4, v (0,1) gives
            /// (0,1), (0,-1), (10,-2), (10,2). Negative widths are treated as their absolute value.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawLine(Point2d sp, Point2d ep, double startW, double endW)
            {
                if (isPrinting)
                {
                    System.Drawing.PointF[] pts = new System.Drawing.PointF[4];

                    var v = (ep - sp).Normal().Rotate90();

                    startW = Math.Abs(startW / 2);
                    endW = Math.Abs(endW / 2);

                    var s = v * startW;
                    var pt = sp + s;
                    var pt2 = ToDevicePoint(pt);
                    pts[0] = pt2;

                    s = v * startW;
                    pt = sp - s;
                    pt2 = ToDevicePoint(pt);
                    pts[1] = pt2;

                    s = v * endW;
                    pt = ep - s;
                    pt2 = ToDevicePoint(pt);
                    pts[2] = pt2;

                    s = v * endW;
                    pt = ep + s;
                    pt2 = ToDevicePoint(pt);
                    pts[3] = pt2;

                    graphics.FillPolygon(new SolidBrush(mColor), pts);
                }
            }
            /// <summary>
            /// Draws a fixed 1-unit pen. Neither LineW nor the stroke width is applied.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawLine(Point2d sp, Point2d ep)
            {
                if (isPrinting)
                {
                    var ptt1 = ToDevicePoint(ep);
                    var ptt0 = ToDevicePoint(sp);

                    graphics.DrawLine(new Pen(mColor, 1), ptt0, ptt1);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawLine(Point3d sp, Point3d ep)
            {
                if (isPrinting)
                {
                    var ptt1 = ToDevicePoint(ep);
                    var ptt0 = ToDevicePoint(sp);
                    graphics.DrawLine(new Pen(mColor, 1), ptt0, ptt1);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawLine(double x1, double y1, double x2, double y2)
            {
                if (isPrinting)
                {
                    var ptt1 = ToDevicePoint(new Point2d(x2, y2));
                    var ptt0 = ToDevicePoint(new Point2d(x1, y1));

                    graphics.DrawLine(new Pen(mColor, 1), ptt0, ptt1);
                }
            }

            /// <summary>
            /// The low two bits of alignment choose the horizontal anchor and the next two the
            /// vertical anchor. For example, 5 gives Hor 1 and Ver 1, which centers the text on pt.
            /// All glyph advances are measured first, so the full width is known before drawing
            /// begins.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawString(string txt, Point3d pt, double H, double A, double Xz, int alignment)
            {
                if (isPrinting)
                {
                    if (txt == null || txt.Length == 0) return;

                    var css = new StrokeGlyph[txt.Length];
                    var widths = new double[txt.Length];

                    double allWidth = 0;
                    for (var ii = 0; ii < txt.Length; ii++)
                    {
                        css[ii] = TextStyle.Default.GetGlyph(txt[ii]);
                        widths[ii] = css[ii].GetAdvance(H, Xz);
                        allWidth += widths[ii];
                    }

                    double startX = 0, startY = 0;

                    var Hor = (alignment & 3);
                    var Ver = ((alignment & 12) >> 2);
                    //  0:Starting 1:Middle 2:Ending
                    if (Hor == 1) startX = -(allWidth * 0.5f);
                    else if (Hor == 2) startX = -allWidth;

                    if (Ver == 1) startY = -(H * 0.5f);
                    else if (Ver == 2) startY = -(H);

                    // The translation to pt and the rotation by A about Z are wrapped in Push/Pop,
                    // so the caller's matrix comes back unchanged.
                    PushMatrix();
                    this.Translated(pt);
                    this.Rotated(new Vector3d(0, 0, 1), A);

                    for (var ii = 0; ii < txt.Length; ii++)
                    {
                        // Each glyph draws itself through this object at the running pen X. Its
                        // advance then moves the pen for the next glyph.
                        css[ii].DrawArc(this, new Point2d(startX, startY), H, Xz);
                        startX += widths[ii];
                    }

                    PopMatrix();
                }
            }
            /// <summary>
            /// Draws multi-line text. Lines are spaced H*1.2 apart. Each line is aligned on its own
            /// inside the widest line's width.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawMString(string txt, Point3d pt, double H, double A, double Xz, int alignment)
            {
                if (isPrinting)
                {
                    if (txt == null || txt.Length == 0) return;

                    var css = new StrokeGlyph[txt.Length];
                    var widths = new double[txt.Length];
                    var wa = new double[txt.Length + 1];

                    double lastWidth = 0;
                    double allWidth = 0;
                    double allHeight = 0;
                    int getLineCount = 0;
                    // First pass: measures each line. Every '\n' adds a line height of H*1.2
                    // downward and stores the finished line's width in wa. wa has one slot per
                    // character plus one more, so it can always hold the line count plus one.
                    for (var ii = 0; ii < txt.Length; ii++)
                    {
                        css[ii] = TextStyle.Default.GetGlyph(txt[ii]);
                        widths[ii] = css[ii].GetAdvance(H, Xz);

                        if (css[ii].Character == '\n')
                        {
                            allHeight -= H * 1.2;
                            allWidth = Math.Max(allWidth, lastWidth);
                            wa[getLineCount++] = lastWidth;
                            lastWidth = 0;
                        }
                        lastWidth += widths[ii];
                    }
                    allWidth = Math.Max(allWidth, lastWidth);
                    wa[getLineCount] = lastWidth;

                    getLineCount = 0;
                    // allHeight is negative, so startY starts above pt and the last line lands at
                    // Y 0. Example: three lines, H 10, allHeight -24. With Ver 0 the lines sit at
                    // 24, 12 and 0.
                    double startX = 0, startY = -allHeight;

                    var Hor = (alignment & 3);
                    var Ver = ((alignment & 12) >> 2);
                    //  0:Starting 1:Middle 2:Ending
                    if (Hor == 1) startX = -(allWidth * 0.5f);
                    else if (Hor == 2) startX = -allWidth;

                    // With the same example, Ver 1 gives (10+24)*0.5 - 10 = 7, so the lines sit at
                    // 7, -5 and -17 around pt. Ver 2 gives -10, so the lines sit at -10, -22 and
                    // -34, hanging below pt.
                    if (Ver == 1) startY = (H - allHeight) * 0.5 - H;
                    else if (Ver == 2) startY = -H;

                    double startX2 = startX;
                    // getLineCount now acts as the read index into the line widths that the first
                    // pass stored.
                    lastWidth = wa[getLineCount++];

                    // Centers or right-aligns this line inside the block. Example: block width 40,
                    // line width 20, Hor 1. startX is -20, so this line starts at -20 + 10 = -10.
                    if (Hor == 1) startX2 += (allWidth - lastWidth) * 0.5f;
                    else if (Hor == 2) startX2 += (allWidth - lastWidth);

                    PushMatrix();
                    this.Translated(pt);
                    this.Rotated(new Vector3d(0, 0, 1), A);

                    for (var ii = 0; ii < txt.Length; ii++)
                    {
                        // A newline draws nothing. It moves down one line spacing and resets X
                        // using the next stored line width.
                        if (css[ii].Character == '\n')
                        {
                            startY -= H * 1.2;
                            startX2 = startX;
                            lastWidth = wa[getLineCount++];

                            if (Hor == 1) startX2 += (allWidth - lastWidth) * 0.5f;
                            else if (Hor == 2) startX2 += (allWidth - lastWidth);
                        }
                        else 
                        {
                            css[ii].DrawArc(this, new Point2d(startX2, startY), H, Xz);
                            startX2 += widths[ii];
                        }
                    }

                    PopMatrix();
                }
            }

            /// <summary>
            /// Hands the wide-point list to the inherited DrawPolylineW, with this object as the
            /// output target.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawPolyline(IList<PolyPoint> ps, double wide, [MarshalAs(UnmanagedType.U1)] bool close)
            {
                if (isPrinting)
                {
                    DrawPolylineW(this, ps, wide, close);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawPolyline(System.Collections.Generic.IList<Point2d> ps, double wide, [MarshalAs(UnmanagedType.U1)] bool close)
            {
                if (isPrinting)
                {
                    // wide is in world units. It is turned into device units with the smaller axis
                    // scale and then kept at least 1. Example: wide 0.3 with scales 2 and 3 gives
                    // 0.6, which becomes 1. worldMatrax scaling does not change the pen width.
                    if (scaleX < scaleY) wide *= scaleX;
                    else wide *= scaleY;
                    if (wide < 1) wide = 1;

                    // A null list or one with fewer than two points draws nothing.
                    if (ps != null && ps.Count >= 2)
                    {
                        var pts = new PointF[ps.Count];
                        for (int ii = 0; ii < ps.Count; ii++)
                        {
                            var pt = ps[ii];
                            var pt2 = ToDevicePoint(pt);
                            pts[ii] = pt2;
                        }

                        // DrawPolygon joins the last point back to the first. DrawLines leaves the
                        // path open.
                        if (close)
                        {
                            graphics.DrawPolygon(new Pen(mColor, (float)wide), pts);
                        }
                        else
                        {
                            graphics.DrawLines(new Pen(mColor, (float)wide), pts);
                        }
                    }
                }
            }
            /// <summary>
            /// Same as the width overload but always uses a 1-unit pen.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawPolyline(System.Collections.Generic.IList<Point2d> ps, [MarshalAs(UnmanagedType.U1)] bool close)
            {
                if (isPrinting)
                {
                    if (ps != null && ps.Count >= 2)
                    {
                        var pts = new PointF[ps.Count];
                        for (int ii = 0; ii < ps.Count; ii++)
                        {
                            var pt = ps[ii];
                            var pt2 = ToDevicePoint(pt);
                            pts[ii] = pt2;
                        }

                        if (close)
                        {
                            graphics.DrawPolygon(new Pen(mColor, 1), pts);
                        }
                        else
                        {
                            graphics.DrawLines(new Pen(mColor, 1), pts);
                        }
                    }
                }
            }
            /// <summary>
            /// 3D points are projected by dropping Z after the world matrix.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawPolyline(System.Collections.Generic.IList<Point3d> ps, [MarshalAs(UnmanagedType.U1)] bool close)
            {
                if (isPrinting)
                {
                    if (ps != null && ps.Count >= 2)
                    {
                        var pts = new PointF[ps.Count];
                        for (int ii = 0; ii < ps.Count; ii++)
                        {
                            var pt = ps[ii];
                            var pt2 = ToDevicePoint(pt);
                            pts[ii] = pt2;
                        }

                        if (close)
                        {
                            graphics.DrawPolygon(new Pen(mColor, 1), pts);
                        }
                        else
                        {
                            graphics.DrawLines(new Pen(mColor, 1), pts);
                        }
                    }
                }
            }
            /// <summary>
            /// Fills the outline with the current color. Two points give a zero-area shape.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void FillPolyline(System.Collections.Generic.IList<Point2d> ps)
            {
                if (isPrinting)
                {
                    if (ps != null && ps.Count >= 2)
                    {
                        int count = ps.Count;

                        var pts = new PointF[count];
                        for (int ii = 0; ii < ps.Count; ii++)
                        {
                            var pt = ps[ii];
                            var pt2 = ToDevicePoint(pt);
                            pts[ii] = pt2;
                        }

                        graphics.FillPolygon(new SolidBrush(mColor), pts);
                    }
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void FillPolyline(System.Collections.Generic.IList<Point2d> ps, int type, double zoom)
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void FillPolyline(System.Collections.Generic.IList<PolyPoint> ps, int type, double zoom)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public override void FillPolyline(System.Collections.Generic.IList<Point2d> ps, double h, bool close)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)] public override void FillPolyline(System.Collections.Generic.IList<Point3d> ps)
            {            
            }

            /// <summary>
            /// The radius is scaled by the smaller axis scale only, so unequal scales still give a
            /// round circle. The world matrix moves the center but does not resize the radius.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawCircle(Point3d pt, double r)
            {
                if (isPrinting)
                {
                    var cc2 = ToDevicePoint(pt);
                    if (scaleX < scaleY) r *= scaleX;
                    else r *= scaleY;
                    graphics.DrawArc(new Pen(mColor, 1), (float)(cc2.X - r), (float)(cc2.Y - r), (float)(r * 2), (float)(r * 2), 0, 360);
                }
            }
            /// <summary>
            /// Uses the same center and radius mapping as DrawCircle, filled with the current
            /// color.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void FillCircle(Point3d pt, double r)
            {
                if (isPrinting)
                {
                    var cc2 = ToDevicePoint(pt);
                    if (scaleX < scaleY) r *= scaleX;
                    else r *= scaleY;
                    var rr = new RectangleF((float)(cc2.X - r), (float)(cc2.Y - r), (float)(r * 2), (float)(r * 2));

                    graphics.FillEllipse(new SolidBrush(mColor), rr);
                }
            }

            /// <summary>
            /// Draws an arc of radius r around circle as a polyline, using a LineW pen. It runs
            /// whatever the mode.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawArc(Point3d circle, double r, double startangle, double endangle, double wide = 1)
            {
                var noc1 = new Grand.Vector2d(Math.Cos(startangle), Math.Sin(startangle));
                var noc2 = new Grand.Vector2d(Math.Cos(endangle), Math.Sin(endangle));

                // acos of the dot product of the two unit direction vectors gives the smaller
                // angle between them, in [0, π]. When the % result is not positive, the sweep
                // becomes the other way around, 2π - ss.
                var ss = Math.Acos(noc1 * noc2);
                if (ss < Math.PI && (noc1 % noc2) <= 0)
                {
                    ss = 2 * Math.PI - ss;
                }

                // Translating to the center and scaling by r lets the arc be traced on a unit
                // circle. The matrix is popped before drawing, because the points are already in
                // device space by then.
                PushMatrix();
                Translated(circle);
                Scaled(r, r, 1);

                // PINHUA segments per quarter turn: ss = π/2 gives count = PINHUA, and a full turn
                // gives 4·PINHUA.
                int count = (int)((ss / Math.PI) * 2 * PINHUA);

                PointF[] ps2 = null;
                // Too few segments: only the straight chord from the start direction to the end
                // direction is drawn.
                if (count < 2)
                {
                    ps2 = new PointF[2];
                    var pp = new Point2d(noc1.X, noc1.Y);
                    var pp2 = ToDevicePoint(pp);
                    ps2[0] = pp2;

                    pp = new Point2d(noc2.X, noc2.Y);
                    pp2 = ToDevicePoint(pp);
                    ps2[1] = pp2;
                }
                else
                {
                    double A = ss / count;

                    if (count > 1)
                    {
                        ps2 = new PointF[count + 1];
                        var pp = new Point2d(noc1.X, noc1.Y);
                        var pp2 = ToDevicePoint(pp);
                        ps2[0] = pp2;

                        double sau = Math.Cos(A);
                        double sas = Math.Sin(A);

                        // Each step rotates the unit vector by A counterclockwise with a 2D
                        // rotation matrix. After count steps it has swept ss, so the array has
                        // count + 1 points.
                        for (int jj = 0; jj < count; jj++)
                        {
                            double ux = noc1.X * sau - noc1.Y * sas;
                            double uy = noc1.X * sas + noc1.Y * sau;

                            pp = new Point2d(ux, uy);
                            pp2 = ToDevicePoint(pp);
                            ps2[jj + 1] = pp2;
                            noc1.X = ux;
                            noc1.Y = uy;
                        }
                    }
                }

                PopMatrix();

                if (ps2 != null)
                {
                    graphics.DrawLines(new Pen(mColor, LineW), ps2);
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawArc(Point2d sp, Point2d ep, double tu, double wide)
            {
            }
            /// <summary>
            /// Forwards to the four-argument overload with width 1.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawArc(Point2d sp, Point2d ep, double tu)
            {
                DrawArc(sp, ep, tu, 1);
            }
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawCylinder(Point3d sp, Point3d ep, double sr, double er)
            {
            }
            /// <summary>
            /// Outlines each polygon of the list in turn through DrawPolygon.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawPolygonList(PolygonList ps, int mod)
            {
                if (isPrinting)
                {
                    for (int ii = 0; ii < ps.Count; ii++)
                    {
                        DrawPolygon(ps[ii], mod);
                    }
                }
            }
            /// <summary>
            /// Outlines a closed polygon using the LineW pen. Fewer than two points draws nothing.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)] public override void DrawPolygon(Polygon ps, int mod)
            {
                if (isPrinting)
                {
                    if (ps != null && ps.Count >= 2)
                    {
                        var pts = new PointF[ps.Count];
                        for (int ii = 0; ii < ps.Count; ii++)
                        {
                            var pt = ps[ii];
                            var pt2 = ToDevicePoint(pt);
                            pts[ii] = pt2;
                        }

                        graphics.DrawPolygon(new Pen(mColor, LineW), pts);
                    }
                }
            }
        }
