/*
 * Turns drawing requests for a CAD-style view into immediate-mode OpenGL calls made through
 * OpenGlInterop. It covers lines, wide polylines with bulged segments, arcs, circles, stroke-font
 * text, dimension annotations and a few 3D solids. Instance state is read by most methods: the
 * GMode flags in Mode, the last colour bytes, ColorLocked, is3D and the DimS style table.
 * Higher-level methods reach the GL through the virtual lower ones (DrawLine, DrawArc,
 * DrawPolyline, DrawString, PushMatrix, Translated, Rotated), so a derived type such as
 * DwgExporter can redirect output by overriding them. Text and circle drawing wrap their
 * transforms in PushMatrix/PopMatrix so the caller's matrix comes back unchanged. Most static
 * helpers take a Geometry and draw through its virtual methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using System.Drawing;
using System.Runtime.CompilerServices;
using GlInteropWrappers;
using DwgExport;
using Imaging;
using Tessellation;
using Triangulation;
using Polygons;
using Painting;
using App.StrokeFonts;
using App.Offsetting;

namespace Snow
{
    /// <summary>
    /// 图形绘制接口，一些函数可覆盖可选择不同的平台
    /// </summary>
    public class Geometry
    {
        /// <summary>
        ///     曲线离散化的分段数
        /// </summary>
        public static uint SUBDIVIDE = 66;

        /// <summary>
        ///     平纬投影时的角度
        /// </summary>
        public static int PINHUA = 90;

        /// <summary>
        /// Bit set of GMode flags. SetMode toggles single flags with XOR, and IsseleFill, SetColor,
        /// FillPolyline and DrawCylinderPolyline test them with masks such as (Mode &amp;
        /// GMode.NotLights) == GMode.NotLights.
        /// </summary>
        protected GMode Mode;
        /// <summary>
        /// Components of the last colour accepted by a SetColor overload. GetColor reads R, G and
        /// B. The dimension methods copy all four and pass them back to SetColor when they finish.
        /// The three-byte SetColor stores 0 in LastColor_A.
        /// </summary>
        protected byte LastColor_R;
        protected byte LastColor_G;
        protected byte LastColor_B;
        protected byte LastColor_A;

        /// <summary>
        /// True only while the SeleFill bit is set in Mode. The bit flips with each
        /// SetMode(GMode.SeleFill) call.
        /// </summary>
        protected bool IsseleFill
        {
            get
            {
                return (Mode & GMode.SeleFill) == GMode.SeleFill
                    ;
            }
        }
        /// <summary>
        /// 获取视野的区域，用于判断
        /// </summary>
        public Grand.Bound3d ViewRegion
        {
            get
            {
                return RegionBounds;
            }
            protected set
            {
                RegionBounds = value;
            }
        }
        #region 内部字段
        /// <summary>
        /// While true, every SetColor overload returns at once, and SetMaterial in 2D does the same
        /// because it calls SetColor. GL colour and LastColor_* then keep their previous values.
        /// </summary>
        internal bool ColorLocked;
        /// <summary>
        /// Returned unchanged by Purpose(). Both constructors start it at 1.
        /// </summary>
        internal int PurposeCode;
        /// <summary>
        /// Returned as-is by MousePoint.
        /// </summary>
        internal Grand.Point3d MousePosition;
        /// <summary>
        /// Assigned from the renderer's ViewRotation in the internal constructor only when a
        /// renderer is given. Otherwise it keeps the default 0.
        /// </summary>
        internal double BaseScale;
        /// <summary>
        /// Renderer supplying Zoom. When it is null, ZoomNum reports 1, so width and text-height
        /// thresholds act as if unzoomed.
        /// </summary>
        internal Snow.Graphics.ViewportRenderer Context;
        /// <summary>
        /// Backing store read and written through the ViewRegion property.
        /// </summary>
        internal Grand.Bound3d RegionBounds;
        /// <summary>
        /// Starts false in both constructors. When true, SetColor routes colour into emissive
        /// material unless NotLights is set, and SetMode switches GL_LIGHTING. SquareColumn and
        /// Polygon3d draw only while it is true.
        /// </summary>
        public bool is3D;
        /// <summary>
        /// Named dimension styles. DrawAlignedDim and the string overload of DrawRotatedDim look
        /// names up here. A null dictionary, an empty name or an unknown name all fall back to a
        /// new DimType().
        /// </summary>
        public Dictionary<string, DimType> DimS;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        internal Geometry(Snow.Graphics.ViewportRenderer g, Dictionary<string, DimType> dims)
        {
            // The renderer may be null. In that case Context stays null, ZoomNum returns 1 and
            // BaseScale keeps 0.
            Context = g;
            is3D = false;
            DimS = dims;
            ColorLocked = false;
            PurposeCode = 1;
            if (g != null)
            {
                BaseScale = g.ViewRotation;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public Geometry(Dictionary<string, DimType> dims)
        {
            // Constructor for use without a renderer. ZoomNum is then always 1 and BaseScale is 0.
            Context = null;
            is3D = false;
            DimS = dims;
            ColorLocked = false;
            PurposeCode = 1;
        }
        #endregion
        #region 预留函数
        /// <summary>
        /// 获得gCAD的画布对象，没有使用gCAD平台可忽略
        /// </summary>
        public static Geometry Get_DWG_Geometry()
        {
            // DwgFile.Prepare runs before the exporter is created. The DwgExporter comes back
            // typed as Geometry, and only such an object is accepted by Save_DWG_Geometry and
            // Draw_DWG_Entity.
            DwgFile.Prepare();
            return CreateDwgGeometry();
        }
        private static Geometry CreateDwgGeometry()
        {
            return new DwgExporter();
        }
        /// <summary>
        /// 保存DWG文件，没有使用gCAD平台可忽略
        /// </summary>
        public static void Save_DWG_Geometry(Geometry g, string pth)
        {
            // Any other Geometry is silently ignored, so passing an OpenGL-backed instance writes
            // no file.
            if (!(g is DwgExporter))
            {
                return;
            }
            DwgExporter a = g as DwgExporter;
            a.SaveToFile(pth);
        }
        /// <summary>
        /// 无法使用 Geometry 类的常规方式直接绘制，gCAD平台使用另外一种体系，没有使用gCAD平台可忽略
        /// </summary>
        public static void Draw_DWG_Entity(Geometry g, Entity e)
        {
            // A non-exporter Geometry or a null entity is ignored without error.
            if (!(g is DwgExporter) || e == null)
            {
                return;
            }
            DwgExporter a = g as DwgExporter;
            a.DrawEntity(e);
        }

        #endregion
        #region 重写后更方便使用的重载函数
        #region 图形相关的函数
        /// <summary>
        /// 获取鼠标当前所在的点.No Use
        /// </summary>
        public Grand.Point3d MousePoint()
        {
            return MousePosition;
        }
        /// <summary>
        /// 获取缩放比。平台不支持可直接返回1就可以了
        /// </summary>
        public double ZoomNum
        {
            get
            {
                // DrawString and DrawPolyline compare sizes against this value to decide whether
                // text is drawn and whether a width rounds down to a hairline.
                if (Context != null)
                {
                    return Context.Zoom;
                }
                return 1d;
            }
        }
        /// <summary>
        /// 当前是什么场合（0：设计页面上绘图，1：动态鼠标图，2：点聚焦示意图）
        /// </summary>
        public int Purpose()
        {
            return PurposeCode;
        }
        #endregion
        #region 通用

        /// <summary>
        /// 设置Geometry的工作模式。（一个模式与光和材料有关1，模式2与1.计算光模型和 不使用带颜色的光两个模式2.一个与图形滤波（不显示隐藏于其它图形之后的图形）有关3.一个是与是否使用纹理有关）
        /// </summary>
        public void SetMode(GMode v)
        {
            // GL_LIGHTING is switched only in 3D and only when v is exactly NotLights. Mode is
            // read before the XOR below. If the flag is currently set, it is about to be cleared,
            // so lighting is enabled; if it is clear, lighting is disabled. The GL state therefore
            // follows the new flag value.
            if (is3D && v == GMode.NotLights)
            {
                if ((Mode & GMode.NotLights) == GMode.NotLights)
                {
                    OpenGlInterop.GlEnable(OpenGlInterop.GL_LIGHTING);
                }
                else
                {
                    OpenGlInterop.GlDisable(OpenGlInterop.GL_LIGHTING);
                }
            }

            // None clears every flag. Any other value is XORed in, so calling SetMode twice with
            // the same value restores the previous flags, and a combined value toggles each of its
            // bits.
            if (v == GMode.None)
            {
                Mode = GMode.None;
            }
            else
            {
                Mode = Mode ^ v;
            }
        }
        #endregion
        #region 颜色
        /// <summary>
        /// 设置Geometry的颜色。
        /// </summary>
        public virtual void SetColor(System.Drawing.Color c)
        {
            // Pure black (0,0,0) is rejected whatever its alpha, and so is any call made while
            // ColorLocked is set. In both cases the stored colour and the GL colour stay as they
            // were, so black can never be selected through SetColor.
            if (ColorLocked || (c.R == 0 && c.G == 0 && c.B == 0))
            {
                return;
            }
            LastColor_R = c.R;
            LastColor_G = c.G;
            LastColor_B = c.B;
            LastColor_A = c.A;
            // Plain vertex colour is used in 2D, or in 3D when lighting is off through NotLights.
            // With lighting on, the colour goes to SetMaterialColor as front emission and alpha is
            // not applied.
            if (!is3D || (Mode & GMode.NotLights) == GMode.NotLights)
            {
                // Alpha 1–254 is sent as normalised doubles. Alpha 0 and 255 are sent as raw
                // bytes. For example, (200,100,50,128) becomes GlColor4d(0.784, 0.392, 0.196,
                // 0.502).
                if (0 < LastColor_A && LastColor_A < 255)
                {
                    OpenGlInterop.GlColor4d(LastColor_R / 255.0, LastColor_G / 255.0, LastColor_B / 255.0, LastColor_A / 255.0);
                }
                else
                {
                    OpenGlInterop.GlColor4ub(LastColor_R, LastColor_G, LastColor_B, LastColor_A);
                }
            }
            else
            {
                SetMaterialColor(LastColor_R, LastColor_G, LastColor_B);
            }
        }
        /// <summary>
        /// 设置Geometry的颜色。
        /// </summary>
        public virtual void SetColor(byte r, byte g, byte b, byte a)
        {
            // Same acceptance rules as the Color overload: a lock or pure black leaves everything
            // unchanged.
            if (ColorLocked || (r == 0 && g == 0 && b == 0))
            {
                return;
            }
            LastColor_R = r;
            LastColor_G = g;
            LastColor_B = b;
            LastColor_A = a;
            if (!is3D || (Mode & GMode.NotLights) == GMode.NotLights)
            {
                // Same alpha split as the Color overload: only partially transparent values take
                // the GlColor4d path.
                if (0 < a && a < 255)
                {
                    OpenGlInterop.GlColor4d(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
                }
                else
                {
                    OpenGlInterop.GlColor4ub(r, g, b, a);
                }
            }
            else
            {
                SetMaterialColor(r, g, b);
            }

        }
        /// <summary>
        /// 设置Geometry的颜色（不透明）。
        /// </summary>
        public virtual void SetColor(byte r, byte g, byte b)
        {
            if (ColorLocked || (r == 0 && g == 0 && b == 0))
            {
                return;
            }
            // Alpha is recorded as 0 here, although GlColor3ub sets no alpha. GetColor ignores it,
            // but a later restore by the dimension methods passes this 0 back into the four-byte
            // SetColor.
            LastColor_R = r;
            LastColor_G = g;
            LastColor_B = b;
            LastColor_A = 0;
            if (!is3D || (Mode & GMode.NotLights) == GMode.NotLights)
            {
                OpenGlInterop.GlColor3ub(r, g, b);
            }
            else
            {
                SetMaterialColor(r, g, b);
            }
        }
        /// <summary>
        /// Writes the colour into the front-face GL_EMISSION material with alpha fixed at 1.0. Any
        /// translucency requested through SetColor is dropped on this path.
        /// </summary>
        private void SetMaterialColor(byte a, byte b, byte c)
        {
            var d = new float[]
            {
                    ((float) a /255.0f),
                    ((float) b/255.0f),
                    ((float) c/255.0f),
                    1.0f
            };
            OpenGlInterop.GlMaterialfv(OpenGlInterop.GL_FRONT, OpenGlInterop.GL_EMISSION, d);
        }
        /// <summary>
        /// 设置混合着色
        /// </summary>
        public virtual void EnableBlend()
        {
            // Bare GL blend switches. SquareColumn, Polygon3d and EndBlendColor toggle the same
            // state directly.
            OpenGlInterop.GlEnable(OpenGlInterop.GL_BLEND);
        }
        /// <summary>
        /// 禁止混合着色
        /// </summary>
        public virtual void DisableBlend()
        {
            OpenGlInterop.GlDisable(OpenGlInterop.GL_BLEND);
        }
        /// <summary>
        /// 获取当前Line的颜色
        /// </summary>
        public Color GetColor()
        {
            // The three-argument Color.FromArgb gives an opaque colour, so stored alpha is not
            // returned. Before any accepted SetColor the bytes are all 0.
            return Color.FromArgb(LastColor_R, LastColor_G, LastColor_B);
        }
        /// <summary>
        /// 将当前变换矩阵压入栈中
        /// </summary>
        public virtual void PushMatrix()
        {
            OpenGlInterop.GlPushMatrix();
        }
        /// <summary>
        /// 将栈中的矩阵弹出.与Push成对使用
        /// </summary>
        public virtual void PopMatrix()
        {
            OpenGlInterop.GlPopMatrix();
        }
        /// <summary>
        /// 平移
        /// </summary>
        public virtual void Translated(Grand.Point3d pt)
        {
            OpenGlInterop.GlTranslated(pt.X, pt.Y, pt.Z);
        }
        /// <summary>
        /// 旋转
        /// </summary>
        public virtual void Rotated(Grand.Vector3d n, double a)
        {
            // Angles arrive in radians and glRotated takes degrees. The factor is 180/π, so π/2
            // becomes 90.
            OpenGlInterop.GlRotated(a * 57.29577951308232, n.X, n.Y, n.Z);
        }
        /// <summary>
        /// 缩放
        /// </summary>
        public virtual void Scaled(double x, double y, double z)
        {
            OpenGlInterop.GlScaled(x, y, z);
        }
        #endregion
        #region 高亮显示
        /// <summary>
        /// 开始绘制对象.No Use
        /// </summary>
        public virtual void StartName(object data)
        {
        }
        /// <summary>
        /// 结束绘制对象 .No Use
        /// </summary>
        public virtual void EndName()
        {
        }
        /// <summary>
        /// 鼠标移动到文字中对文字进行修改
        /// </summary>
        public virtual void EditText(object data)
        {
        }
        #endregion
        #region 线条
        /// <summary>
        /// 绘制定长为线条
        /// </summary>
        public virtual void DrawLine(Grand.Point2d sp, Grand.Point2d ep, double startW, double endW)
        {
            // The centre line is drawn first, then a filled quad around it. c is the unit vector
            // perpendicular to sp→ep. The quad reaches startW/2 to each side at sp and endW/2 at
            // ep. For example, sp (0,0), ep (10,0), startW 0 and endW 2 give a wedge from a point
            // at sp to a 2-wide edge at ep; the dimension methods use this for arrowheads.
            Grand.Point3d a = ep.To3d();
            Grand.Point3d b = sp.To3d();
            DrawLine(b, a);
            Grand.Vector2d c = (ep - sp).Normal().Rotate90();
            // Math.Abs makes negative widths act like positive ones.
            startW = Math.Abs(startW / 2.0);
            endW = Math.Abs(endW / 2.0);
            Grand.Point2d d = default(Grand.Point2d);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
            Grand.Vector2d e = c * startW;
            // Corners are emitted as sp+, sp−, ep−, ep+. This walks round the quad instead of
            // crossing it.
            d = sp + e;
            OpenGlInterop.GlVertex2d(d.X, d.Y);
            Grand.Vector2d f = c * startW;
            d = sp - f;
            OpenGlInterop.GlVertex2d(d.X, d.Y);
            Grand.Vector2d g = c * endW;
            d = ep - g;
            OpenGlInterop.GlVertex2d(d.X, d.Y);
            Grand.Vector2d h = c * endW;
            d = ep + h;
            OpenGlInterop.GlVertex2d(d.X, d.Y);
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// 绘制线条
        /// </summary>
        public virtual void DrawLine(Grand.Point2d sp, Grand.Point2d ep)
        {
            // Converts to 3D and forwards to the Point3d overload. An override of that overload
            // therefore also covers this one.
            Grand.Point3d a = ep.To3d();
            Grand.Point3d b = sp.To3d();
            DrawLine(b, a);
        }
        /// <summary>
        /// 绘制线条
        /// </summary>
        public virtual void DrawLine(Grand.Point3d sp, Grand.Point3d ep)
        {
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINES);
            OpenGlInterop.GlVertex3d(sp.X, sp.Y, sp.Z);
            OpenGlInterop.GlVertex3d(ep.X, ep.Y, ep.Z);
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// 绘制线条
        /// </summary>
        public virtual void DrawLine(double x1, double y1, double x2, double y2)
        {
            // Emits raw 2D vertices directly. It does not pass through the Point3d overload, so
            // overriding that one does not affect this path.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINES);
            OpenGlInterop.GlVertex2d(x1, y1);
            OpenGlInterop.GlVertex2d(x2, y2);
            OpenGlInterop.GlEnd();
        }
        #endregion
        #region 文字
        /// <summary>
        /// 绘制一行文本
        /// </summary>
        /// <param name="txt">文字的内容</param>
        /// <param name="pt">文字的(左下??)开始点</param>
        /// <param name="H">文字的高</param>
        /// <param name="A">文字的方向</param>
        /// <param name="Xz">文字的宽，这是一个相对的变量。实际值要根据文字显示的高度将它调整为如果显示的高度不足就放大，显示的高度过大就缩小</param>
        /// <param name="alignment">文字的对齐方式</param>
        public virtual void DrawString(string txt, Grand.Point3d pt, double H, double A, double Xz, int alignment = 0)
        {
            if (txt == null || txt.Length == 0)
            {
                return;
            }
            // With a positive Xz, text whose height is below ZoomNum is skipped. At zoom 2, text
            // of height 1.5 is not drawn. A negative Xz bypasses this check and is then made
            // positive; 0 is replaced by 1.
            if (Xz > 0.0 && H < ZoomNum)
            {
                return;
            }
            if (Xz < 0.0)
            {
                Xz = -Xz;
            }
            if (Xz == 0.0)
            {
                Xz = 1.0;
            }
            // Every glyph is fetched and measured before drawing so the total width in num is
            // known for alignment.
            StrokeGlyph[] array = new StrokeGlyph[txt.Length];
            double[] array2 = new double[txt.Length];
            double num = 0.0;
            for (int i = 0; i < txt.Length; i++)
            {
                array[i] = Rain.TextStyle.Default.GetGlyph(txt[i]);
                array2[i] = array[i].GetAdvance(H, Xz);
                num += array2[i];
            }
            double num2 = 0.0;
            double num3 = 0.0;
            // Bits 0–1 choose horizontal alignment: 0 starts at pt, 1 shifts left by half the
            // width, 2 by the full width. Bits 2–3 choose vertical alignment: 0 puts the baseline
            // at pt, 1 shifts down by H/2, 2 by H. A field value of 3 acts like 0. For example,
            // alignment 5 with width 12 and H 4 starts at (−6, −2).
            int num4 = alignment & 3;
            int num5 = alignment >> 2 & 3;
            if (num4 == 1)
            {
                num2 = -num * 0.5;
            }
            else if (num4 == 2)
            {
                num2 = -num;
            }
            if (num5 == 1)
            {
                num3 = -H * 0.5;
            }
            else if (num5 == 2)
            {
                num3 = -H;
            }
            // Offsets apply in the local frame after moving to pt and rotating A radians about Z,
            // so alignment follows the text direction. PopMatrix restores the caller's transform.
            PushMatrix();
            Translated(pt);
            Rotated(new Grand.Vector3d(0.0, 0.0, 1.0), A);
            for (int j = 0; j < txt.Length; j++)
            {
                // Each glyph is drawn at the running pen position, which then moves on by that
                // glyph's advance.
                array[j].DrawPoint(new Grand.Point2d(num2, num3), H, Xz);
                num2 += array2[j];
            }
            PopMatrix();
        }
        /// <summary>
        /// 绘制多行文本
        /// </summary>
        /// <param name="txt">文字的内容,如果包含换行符\n就自动实现多行文本</param>
        /// <param name="pt">文字的(左下??)开始点</param>
        /// <param name="H">文字的高</param>
        /// <param name="A">文字的方向</param>
        /// <param name="Xz">文字的宽，这是一个相对的变量。实际值要根据文字显示的高度将它调整为如果显示的高度不足就放大，显示的高度过大就缩小</param>
        /// <param name="alignment">文字的对齐方式</param>
        public virtual void DrawMString(string txt, Grand.Point3d pt, double H, double A, double Xz, int alignment)
        {
            if (txt == null || txt.Length == 0)
            {
                return;
            }
            // Three arrays: glyphs, their advances, and the width of each line (array3). The
            // number of lines is at most newlines + 1 ≤ txt.Length + 1, so array3 has one extra
            // slot and cannot overflow.
            StrokeGlyph[] array = new StrokeGlyph[txt.Length];
            double[] array2 = new double[txt.Length];
            double[] array3 = new double[txt.Length + 1];
            double num = 0.0;
            double num2 = 0.0;
            double num3 = 0.0;
            int num4 = 0;
            StrokeGlyph glyph;
            // First pass. Each '\n' closes a line: its width goes into array3 and num3 drops by
            // 1.2·H. The newline glyph's own advance is added after the reset, so it counts toward
            // the following line. num2 keeps the widest line.
            for (int i = 0; i < txt.Length; i++)
            {
                glyph = Rain.TextStyle.Default.GetGlyph(txt[i]);
                array[i] = glyph;
                array2[i] = glyph.GetAdvance(H, Xz);
                if (glyph.Character == '\n')
                {
                    num3 -= H * 1.2;
                    num2 = Math.Max(num2, num);
                    array3[num4++] = num;
                    num = 0.0;
                }
                num += array2[i];
            }
            num2 = Math.Max(num2, num);
            array3[num4] = num;
            num4 = 0;
            double num5 = 0.0;
            // With default vertical alignment, the first baseline is raised by the total line
            // spacing so the last line's baseline sits at pt. Three lines with H 10 give num3 −24
            // and baselines at 24, 12 and 0.
            double num6 = -num3;
            int num7 = alignment & 3;
            int num8 = alignment >> 2 & 3;
            if (num7 == 1)
            {
                num5 = -num2 * 0.5;
            }
            else if (num7 == 2)
            {
                num5 = -num2;
            }
            if (num8 == 1)
            {
                // Vertical middle: with three lines and H 10, (10+24)/2−10 = 7. The block then
                // runs from 17 (top of the first line) to −17 (last baseline), centred on pt.
                num6 = (H - num3) * 0.5 - H;
            }
            else if (num8 == 2)
            {
                // Vertical top: the first line's top edge sits at pt.
                num6 = -H;
            }
            // num5 places the whole block using the widest line. Each line is then shifted by
            // (widest − own)/2 for centre or (widest − own) for right. For example, widths 20 and
            // 10 centred give num5 −10, and the second line starts at −5.
            double num9 = num5;
            num = array3[num4++];
            if (num7 == 1)
            {
                num9 += (num2 - num) * 0.5;
            }
            else if (num7 == 2)
            {
                num9 += num2 - num;
            }
            PushMatrix();
            Translated(pt);
            Rotated(new Grand.Vector3d(0.0, 0.0, 1.0), A);
            for (int j = 0; j < txt.Length; j++)
            {
                // A newline glyph is not drawn. It moves the pen down 1.2·H, back to the block's
                // left edge, and loads the next line's width for its alignment shift.
                if (array[j].Character == '\n')
                {
                    num6 -= H * 1.2;
                    num9 = num5;
                    num = array3[num4++];
                    if (num7 == 1)
                    {
                        num9 += (num2 - num) * 0.5;
                    }
                    else if (num7 == 2)
                    {
                        num9 += num2 - num;
                    }
                }
                else
                {
                    array[j].DrawPoint(new Grand.Point2d(num9, num6), H, Xz);
                    num9 += array2[j];
                }
            }
            PopMatrix();
        }
        /// <summary>
        /// 用GDI接口功能绘制文字。.No Use
        /// </summary>
        /// <param name="g">GDI作为画布的Design图元</param>
        /// <param name="pen">画的笔</param>
        /// <param name="txt">文字的内容</param>
        /// <param name="pt">文字的(左下??)开始点</param>
        /// <param name="H">文字的高</param>
        /// <param name="A">文字的方向</param>
        /// <param name="Fz">文字的宽，这是一个相对的变量。实际值要根据文字显示的高度将它调整为如果显示的高度不足就放大，显示的高度过大就缩小</param>
        /// <returns>返回文字的宽度。</returns>
        public static double GDIDrawText(System.Drawing.Graphics g, Pen pen, string txt, PointF pt, double H, double Fz, double A)
        {
            // A null, empty or whitespace-only string returns 0 without drawing. Note the
            // parameter order H, Fz, A, which differs from DrawString's H, A, Xz.
            if (string.IsNullOrWhiteSpace(txt))
            {
                return 0.0;
            }

            double num = 0.0;
            // Sine and cosine are computed once. x and y go by ref, so each RenderPath call
            // continues from where the previous glyph left the pen, and the returned values are
            // summed. Characters without a glyph are skipped.
            double num2 = Math.Sin(A);
            double num3 = Math.Cos(A);
            double x = pt.X;
            double y = pt.Y;
            foreach (char c in txt)
            {
                StrokeGlyph glyph = Rain.TextStyle.Default.GetGlyph(c);
                if (glyph != null)
                {
                    num += glyph.RenderPath(g, pen, H, ref x, ref y, Fz, num2, num3);
                }
            }
            return num;
        }

        #endregion
        #region 点
        /// <summary>
        /// 绘制一个折线
        /// </summary>
        /// <param name="ps">折线的顶点序列</param>
        /// <param name="wide">线的宽度</param>
        /// <param name="close">标识这个折线是否闭合</param>
        public virtual void DrawPolyline(IList<PolyPoint> ps, double wide, bool close = false)
        {
            // A negative width is made positive. If its screen size wide·ZoomNum is at most 1 it
            // becomes 1, which the wide paths treat as a hairline. For example, wide 1.5 at zoom
            // 0.5 gives 0.75, so only the thin centre line is drawn.
            if (wide < 0.0)
            {
                wide = -wide;
            }
            if (wide * ZoomNum <= 1.0)
            {
                wide = 1.0;
            }
            // Bulged segments need arcs, so the point list goes through DrawPolylineW, which
            // splits it into arcs and straight runs.
            DrawPolylineW(this, ps, wide, close);
        }
        /// <summary>
        /// 绘制一个折线
        /// </summary>
        /// <param name="ps">折线的顶点序列</param>
        /// <param name="wide">线的宽度</param>
        /// <param name="close">标识这个折线是否闭合</param>
        public virtual void DrawPolyline(IList<Grand.Point2d> ps, double wide, bool close = false)
        {
            // Fewer than two points draw nothing, not even the centre line.
            if (ps == null || ps.Count < 2)
            {
                return;
            }
            // array holds the kept vertices, array2 the unit direction of each kept segment, and
            // array3 the joint angles. The extra slot leaves room for the closing segment added
            // below.
            Grand.Point2d[] array = new Grand.Point2d[ps.Count + 1];
            Grand.Vector2d[] array2 = new Grand.Vector2d[ps.Count + 1];
            double[] array3 = new double[ps.Count + 1];
            int num = 1;
            int num2 = 0;
            int num3 = 0;
            array[0] = ps[0];
            Grand.Vector2d vector2d;
            // The thin centre line always uses every input point. In OpenGL, 2 is GL_LINE_LOOP and
            // 3 is GL_LINE_STRIP.
            OpenGlInterop.GlBegin((uint)(close ? 2 : 3));
            OpenGlInterop.GlVertex2d(ps[0].X, ps[0].Y);
            for (int i = 1; i < ps.Count; i++)
            {
                OpenGlInterop.GlVertex2d(ps[i].X, ps[i].Y);
                vector2d = ps[i] - array[num - 1];
                // For the wide outline, a point is kept only if its squared distance from the last
                // kept point exceeds 20, so steps of about 4.47 units or less are merged. They
                // still appear in the centre line.
                if (vector2d.LengthSqrd() > 20.0)
                {
                    vector2d = vector2d.Normal();
                    if (num > 1)
                    {
                        Grand.Vector2d vector2d2 = array2[num2 - 1].R();
                        // num4 is the dot product of the new direction with array2[num2−1].R(),
                        // and its Acos is stored as the joint angle. When it is exactly ±1, no
                        // joint is added; the last kept point is moved to ps[i] and its direction
                        // recomputed from the point before it.
                        double num4 = vector2d * vector2d2;
                        if (Math.Abs(num4) != 1.0)
                        {
                            Grand.Point2d[] array4 = array;
                            int num5 = num;
                            num++;
                            array4[num5] = ps[i];
                            Grand.Vector2d[] array5 = array2;
                            int num6 = num2;
                            num2++;
                            array5[num6] = vector2d;
                            array3[num3] = Math.Acos(num4);
                            num3++;
                        }
                        else
                        {
                            array[num - 1] = ps[i];
                            array2[num2 - 1] = (ps[i] - array[num - 2]).Normal();
                        }
                    }
                    else
                    {
                        // The first kept segment records only a direction. This keeps array3[k−1]
                        // as the angle at kept vertex k.
                        Grand.Point2d[] array4 = array;
                        int num5 = num;
                        num++;
                        array4[num5] = ps[i];
                        Grand.Vector2d[] array5 = array2;
                        int num6 = num2;
                        num2++;
                        array5[num6] = vector2d;
                    }
                }
            }
            OpenGlInterop.GlEnd();
            // Outline quads are built only for width above 1 with at least two kept points. From
            // here on, wide is the half-width offset to each side.
            if (wide > 1.0 && num >= 2)
            {
                wide *= 0.5;
                if (close)
                {
                    // A closed outline needs at least three kept points and a closing gap longer
                    // than the same threshold. Then two angles are added, at the last vertex and
                    // at ps[0], and the closing segment is appended. Otherwise the outline is
                    // drawn open, while the centre line above still loops.
                    if (num < 3)
                    {
                        close = false;
                    }
                    else
                    {
                        vector2d = ps[0] - array[num - 1];
                        if (vector2d.LengthSqrd() > 20.0)
                        {
                            vector2d = vector2d.Normal();
                            Grand.Vector2d vector2d2 = array2[num2 - 1].R();
                            array3[num3] = Math.Acos(vector2d * vector2d2);
                            num3++;
                            vector2d2 = vector2d.R();
                            array3[num3] = Math.Acos(vector2d2 * array2[0]);
                            num3++;
                            array[num++] = ps[0];
                            array2[num2++] = vector2d;
                        }
                        else
                        {
                            close = false;
                        }
                    }
                }
                // Each kept segment j gets corner pairs offset by ±wide along its perpendicular
                // (−y, x). array6 holds one side and array7 the other. Index 2j is the segment
                // start and 2j+1 its end.
                int num7 = num * 2;
                Grand.Point2d[] array6 = new Grand.Point2d[num7];
                Grand.Point2d[] array7 = new Grand.Point2d[num7];
                for (int j = 0; j < num - 1; j++)
                {
                    Grand.Vector2d vector2d3 = new Grand.Vector2d(-array2[j].Y, array2[j].X);
                    vector2d = vector2d3 * wide;
                    Grand.Point2d point2d = array[j] + vector2d;
                    array6[j * 2] = point2d;
                    point2d = array[j + 1] + vector2d;
                    array6[j * 2 + 1] = point2d;
                    point2d = array[j] - vector2d;
                    array7[j * 2] = point2d;
                    point2d = array[j + 1] - vector2d;
                    array7[j * 2 + 1] = point2d;
                }
                for (int k = 0; k < num - 1; k++)
                {
                    if (k == 0)
                    {
                        // For a closed outline, the joint at ps[0] uses the last stored angle. The
                        // start corners of segment 0 and the end corners of the closing segment
                        // are moved to one shared mitre point on each side. Angles of 0.001 or
                        // less are left unmitred.
                        if (close && Math.Abs(array3[num3 - 1]) > 0.001)
                        {
                            int num8;
                            // The sign of this % product decides which side of the joint the mitre
                            // vector points to.
                            if (array2[0] % array2[num2 - 1] > 0.0)
                            {
                                num8 = -1;
                            }
                            else
                            {
                                num8 = 1;
                            }
                            // The mitre scale is wide / sin(π − θ). With half-width 2 and θ = π/2
                            // it is 2. As sin(π − θ) approaches 0 the scale grows without limit.
                            double d = wide / Math.Sin(Math.PI - array3[num3 - 1]) * num8;
                            vector2d = array2[num2 - 1].R();
                            vector2d = (array2[0] + vector2d) * d;
                            Grand.Point2d point2d = array[0] + vector2d;
                            array6[(num - 1) * 2 - 1] = point2d;
                            array6[0] = array6[(num - 1) * 2 - 1];
                            point2d = array[0] - vector2d;
                            array7[(num - 1) * 2 - 1] = point2d;
                            array7[0] = array7[(num - 1) * 2 - 1];
                        }
                    }
                    else if (array3[k - 1] > 0.34)
                    {
                        int num9;
                        if (array2[k - 1] % array2[k] > 0.0)
                        {
                            num9 = -1;
                        }
                        else
                        {
                            num9 = 1;
                        }
                        double d2 = wide / Math.Sin(Math.PI - array3[k - 1]) * num9;
                        vector2d = (array2[k - 1].R() + array2[k]) * d2;
                        Grand.Point2d point2d = array[k] - vector2d;
                        array6[k * 2] = point2d;
                        array6[k * 2 - 1] = array6[k * 2];
                        point2d = array[k] + vector2d;
                        array7[k * 2] = point2d;
                        array7[k * 2 - 1] = array7[k * 2];
                    }
                }
                for (int l = 0; l < num - 1; l++)
                {
                    // Each segment is a separate GL_QUADS block with vertices start and end on one
                    // side, then end and start on the other.
                    OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
                    OpenGlInterop.GlVertex2d(array6[l * 2].X, array6[l * 2].Y);
                    OpenGlInterop.GlVertex2d(array6[l * 2 + 1].X, array6[l * 2 + 1].Y);
                    OpenGlInterop.GlVertex2d(array7[l * 2 + 1].X, array7[l * 2 + 1].Y);
                    OpenGlInterop.GlVertex2d(array7[l * 2].X, array7[l * 2].Y);
                    OpenGlInterop.GlEnd();
                }
            }
        }
        /// <summary>
        /// 绘制Line2d图元的折线(单路径)。前提是Geometry必须工作在2d平台上。
        /// </summary>
        public virtual void DrawPolyline(IList<Grand.Point2d> ps, bool close = false)
        {
            // Fewer than two points draw nothing. Otherwise every point is emitted in order, as a
            // loop or an open strip.
            if (ps != null && ps.Count >= 2)
            {
                OpenGlInterop.GlBegin((uint)(close ? 2 : 3));
                using (IEnumerator<Grand.Point2d> enumerator = ps.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Grand.Point2d point2d = enumerator.Current;
                        OpenGlInterop.GlVertex2d(point2d.X, point2d.Y);
                    }
                }
                OpenGlInterop.GlEnd();
            }
        }
        /// <summary>
        /// 绘制Line3d图元的折线(单路径)。前提是Geometry必须工作在3d平台上。
        /// </summary>
        public virtual void DrawPolyline(IList<Grand.Point3d> ps, bool close = false)
        {
            // 3D version of the thin polyline, with the same two-point minimum.
            if (ps != null && ps.Count >= 2)
            {
                OpenGlInterop.GlBegin((uint)(close ? 2 : 3));
                using (IEnumerator<Grand.Point3d> enumerator = ps.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        Grand.Point3d point3d = enumerator.Current;
                        OpenGlInterop.GlVertex3d(point3d.X, point3d.Y, point3d.Z);
                    }
                }
                OpenGlInterop.GlEnd();
            }
        }
        /// <summary>
        /// 将一条折线以给定的高度使用面的方式遍历(前提是支持3维的渲染)
        /// </summary>
        public virtual void FillPolyline(IList<Grand.Point2d> ps, double h, bool close)
        {
            // Extrudes the 2D path into a wall from z 0 to z h as a quad strip. Each point gives a
            // bottom and a top vertex. No null or count check is made.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUAD_STRIP);
            for (int i = 0; i < ps.Count; i++)
            {
                Grand.Point2d point2d = ps[i];
                OpenGlInterop.GlVertex3d(ps[i].X, point2d.Y, 0.0);
                Grand.Point2d point2d2 = ps[i];
                OpenGlInterop.GlVertex3d(ps[i].X, point2d2.Y, h);
            }
            if (close)
            {
                // Closing repeats the first point's pair unless the last point already equals it.
                // This avoids a zero-width quad.
                Grand.Point2d point2d3 = ps[ps.Count - 1];
                if (ps[0] != point2d3)
                {
                    Grand.Point2d point2d = ps[0];
                    OpenGlInterop.GlVertex3d(ps[0].X, point2d.Y, 0.0);
                    Grand.Point2d point2d2 = ps[0];
                    OpenGlInterop.GlVertex3d(ps[0].X, point2d2.Y, h);
                }
            }
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// 将一条折线以面填充的方式绘制。(前提必须支持3维的渲染)
        /// </summary>
        public virtual void FillPolyline(IList<Grand.Point3d> ps)
        {
            var filler = new TriangleFiller();
            // Texturing is enabled only while NotTexture is clear. The same flag tells
            // TriangleFiller whether to produce texture data, and texturing is switched off again
            // right after.
            bool flag = (Mode & GMode.NotTexture) != GMode.NotTexture;
            if (flag)
            {
                BitmapTexture.EnableTexture2D();
            }
            filler.Triangulate(ps, flag);
            if (flag)
            {
                BitmapTexture.DisableTexture2D();
            }
        }
        /// <summary>
        /// 将一条折线以面填充的方式绘制。（前提是支持3维渲染）
        /// </summary>
        public virtual void FillPolyline(IList<Grand.Point2d> ps)
        {
            // The 2D fill goes straight to PolygonFiller. Mode and texture flags are not
            // consulted.
            var filler = new PolygonFiller();
            filler.Triangulate(ps);
        }
        /// <summary>
        /// 将Line2d图元以面填充的方式绘制。（3维渲染情况下）
        /// </summary>
        public virtual void FillPolyline(IList<Grand.Point2d> ps, int type, double zoom)
        {
            // Types 1–3 select a pattern fill that produces line segments (OpenGlInterop.GL_LINES)
            // through a callback. Any other type falls back to a solid polygon fill. The callbacks
            // return false throughout.
            if (0 < type && type < 4)
            {
                // One GL_LINES block surrounds the whole switch, so every pair of vertices a
                // callback emits becomes one line segment.
                OpenGlInterop.GlBegin(OpenGlInterop.GL_LINES);
                switch (type)
                {
                    case 1:
                        HatchFill.FillHatch(ps, zoom, (Point2d a, Point2d b) =>
                        {
                            OpenGlInterop.GlVertex2d(a.X, a.Y);
                            OpenGlInterop.GlVertex2d(b.X, b.Y);
                            return false;
                        });
                        break;
                    case 2:
                        PolylinePainterB.FillPolyline(ps, zoom, delegate (Point2d a, Point2d b)
                        {
                            OpenGlInterop.GlVertex2d(a.X, a.Y);
                            OpenGlInterop.GlVertex2d(b.X, b.Y);
                            return false;
                        });
                        break;
                    case 3:
                        PolylinePainterC.FillPolyline(ps, zoom, delegate (Point2d a, Point2d b)
                        {
                            OpenGlInterop.GlVertex2d(a.X, a.Y);
                            OpenGlInterop.GlVertex2d(b.X, b.Y);
                            return false;
                        });
                        break;
                }
                OpenGlInterop.GlEnd();
            }
            else
            {
                // Type 0, negative types or types of 4 and above reach PolygonFiller through the
                // single-argument overload.
                FillPolyline(ps);
            }
        }
        /// <summary>
        /// 将Line2d图元以面填充的方式绘制，（3维渲染情况下）
        /// </summary>
        public virtual void FillPolyline(IList<PolyPoint> ps, int type, double zoom)
        {
            if (0 < type && type < 4)
            {
                // Type 2 has no case in this overload, so it produces only an empty GL_LINES
                // block.
                OpenGlInterop.GlBegin(OpenGlInterop.GL_LINES);
                switch (type)
                {
                    case 1:
                        HatchFill.FillHatchFromPolyPoints(ps, zoom, (Point2d a, Point2d b) =>
                        {
                            OpenGlInterop.GlVertex2d(a.X, a.Y);
                            OpenGlInterop.GlVertex2d(b.X, b.Y);
                            return false;
                        });
                        break;
                    case 3:
                        PolylinePainterC.FillPolyline(ps, zoom, delegate (Point2d a, Point2d b)
                        {
                            OpenGlInterop.GlVertex2d(a.X, a.Y);
                            OpenGlInterop.GlVertex2d(b.X, b.Y);
                            return false;
                        });
                        break;
                }
                OpenGlInterop.GlEnd();
            }
            else
            {
                // Flattens the bulged outline into plain points before filling. The walk starts
                // with the closing edge (last → first): for 3 points the edges are 2→0, 0→1 and
                // 1→2. A bulged edge adds the arc samples from AnalysisArc with SUBDIVIDE
                // segments; a straight edge adds its start point.
                var list = new List<Grand.Point2d>();
                int i = 0;
                int num = ps.Count - 1;
                while (i < ps.Count)
                {
                    if (ps[num].Bulge != 0.0)
                    {
                        Grand.Point2d[] array = Grand.Arc2d.AnalysisArc(ps[num].To2d(), ps[i].To2d(), ps[num].Bulge, SUBDIVIDE);
                        // When the arc cannot be sampled, only the edge's start point is added, so
                        // that edge is filled as straight.
                        if (array == null || array.Length < 2)
                        {
                            list.Add(ps[num].To2d());
                        }
                        else
                        {
                            list.AddRange(array);
                        }
                    }
                    else
                    {
                        list.Add(ps[num].To2d());
                    }
                    num = i++;
                }
                FillPolyline(list);
            }
        }
        #endregion
        #region 面
        /// <summary>
        /// 绘制一个带洞的多边形（可选采用什么样的绘制方式)
        /// </summary>
        /// <param name="ps">简单多边形的指定方式</param>
        /// <param name="mod">绘制的方式</param>
        public virtual void DrawPolygon(Polygon ps, int mod)
        {
            // mod is not used. The polygon goes to EmitPoints2d unchanged.
            OpenGlInterop.EmitPoints2d(ps);
        }
        /// <summary>
        /// 绘制一个带洞的多边形的集合（用数组的形式带入）（可选采用什么样的绘制方式)
        /// </summary>
        /// <param name="ps">简单多边形的集合</param>
        /// <param name="mod">绘制的方法</param>
        public virtual void DrawPolygonList(PolygonList ps, int mod)
        {
            // Each polygon goes through the virtual DrawPolygon, so an override also changes how
            // lists are drawn.
            foreach (Polygon ps2 in ps)
            {
                DrawPolygon(ps2, mod);
            }
        }
        #endregion
        #region 一部分作为实验功能开发的预留函数，引用它们要确保已经证明它们是可用的。
        /// <summary>
        /// 绘制指定的线性（沿着线的走向绘制）文字。这部分线性标注是作为实验功能开发的预留函数，引用它们要确保已经证明它们是可用。(有些平台由于计算坐标方法不同，可能会出现异常，请先验证)
        /// </summary>
        public static void DrawLineString(Geometry g, string txt, Grand.Point2d sp, Grand.Point2d ep, double H, bool isfan, double yoff, double Xz)
        {
            // The text is anchored at the segment midpoint. Reading returns ±1, and the direction
            // is multiplied by it so the text never runs right to left. For ep−sp = (0,−10),
            // Reading gives −1, the direction becomes (0,1) and the angle is π/2.
            Grand.Vector2d vector2d = ep - sp;
            Grand.Vector2d vector2d2 = vector2d * 0.5;
            sp += vector2d2;
            vector2d = vector2d.Normal();
            int num = Reading(vector2d);
            vector2d *= (double)num;
            if (!isfan)
            {
                // When isfan is false, the text moves to the other side by −(H + yoff), so its top
                // edge keeps the same gap that its baseline keeps on the other side.
                yoff = -H - yoff;
            }
            Grand.Vector2d vector2d3 = vector2d.Rotate90() * yoff;
            sp += vector2d3;
            int num2;
            if (vector2d.Y < 0.0)
            {
                num2 = -1;
            }
            else
            {
                num2 = 1;
            }
            // Acos(x) with the sign of y gives the unit vector's angle in (−π, π], like Atan2(y,
            // x). (0.6, −0.8) gives about −0.927.
            double a = Math.Acos(vector2d.X) * num2;
            Grand.Point3d pt = sp.To3d();
            // Alignment 1 centres the text horizontally on the anchor, with its baseline at the
            // anchor.
            g.DrawString(txt, pt, H, a, Xz, 1);
        }
        /// <summary>
        /// 绘制指定的线性（沿着线的走向绘制）文字。这部分线性标注是作为实验功能开发的预留函数，引用它们要确保已经证明它们是可用。(有些平台由于计算坐标方法不同，可能会出现异常，请先验证)
        /// </summary>
        public static void DrawLineString(Geometry g, string txt, Grand.Point2d sp, Grand.Point2d ep, double H, double yoff, double Xz)
        {
            Grand.Vector2d vector2d = ep - sp;
            Grand.Vector2d vector2d2 = vector2d * 0.5;
            sp += vector2d2;
            vector2d = vector2d.Normal();
            // In this overload the perpendicular offset is taken from the direction before any
            // flip. When the text is flipped, yoff grows by H so the text keeps the same side and
            // gap.
            int num = Reading(vector2d);
            if (num == -1)
            {
                yoff += H;
            }
            Grand.Vector2d vector2d3 = vector2d.Rotate90() * yoff;
            sp += vector2d3;
            vector2d *= (double)num;
            int num2;
            if (vector2d.Y < 0.0)
            {
                num2 = -1;
            }
            else
            {
                num2 = 1;
            }
            double a = Math.Acos(vector2d.X) * num2;
            Grand.Point3d pt = sp.To3d();
            g.DrawString(txt, pt, H, a, Xz, 1);
        }
        public static void DrawLineString(Geometry g, string txt, Grand.Point2d sp, Grand.Point2d ep, double H, bool isMulti, double xoff, double yoff, double Xz, int alignment)
        {
            // Bits 0–1 choose the position along the line: 1 is the midpoint (xoff unused), 2 is
            // xoff back from ep, anything else is xoff forward from sp. alignment >> 2 is not
            // masked: 0 adds yoff along the perpendicular, 2 subtracts it, and any other value
            // adds nothing.
            int num = alignment & 3;
            int num2 = alignment >> 2;
            Grand.Vector2d vector2d = (ep - sp).Normal();
            if (num == 1)
            {
                Grand.Point2d point2d = new Grand.Point2d((sp.X + ep.X) * 0.5, (sp.Y + ep.Y) * 0.5);
                sp = point2d;
            }
            else if (num == 2)
            {
                Grand.Vector2d vector2d2 = vector2d * xoff;
                sp = ep - vector2d2;
            }
            else
            {
                Grand.Vector2d vector2d3 = vector2d * xoff;
                sp += vector2d3;
            }
            if (num2 == 0)
            {
                Grand.Vector2d vector2d4 = vector2d.Rotate90() * yoff;
                sp += vector2d4;
            }
            else if (num2 == 2)
            {
                Grand.Vector2d vector2d5 = vector2d.Rotate90() * yoff;
                sp -= vector2d5;
            }
            // The unchanged alignment also goes to DrawString or DrawMString, which align the text
            // again around the computed point. Unlike the other overloads, no Reading flip is
            // applied, so the text angle follows sp→ep exactly.
            if (isMulti)
            {
                Grand.Point3d pt = sp.To3d();
                g.DrawMString(txt, pt, H, vector2d.Angle(), Xz, alignment);
            }
            else
            {
                Grand.Point3d pt = sp.To3d();
                g.DrawString(txt, pt, H, vector2d.Angle(), Xz, alignment);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 绘制一个2d圆
        /// </summary>
        public virtual void DrawCircle(Grand.Point3d pt, double r)
        {
            PushMatrix();
            Translated(pt);
            // The circle is built around the origin of the translated frame, with SUBDIVIDE
            // segments. The GL calls are passed in as delegates, and pt.Z takes effect only
            // through the translation.
            CircleTessellator.EmitCircleStrip(r, SUBDIVIDE, OpenGlInterop.GlBegin, OpenGlInterop.GlVertex2d, OpenGlInterop.GlEnd);
            PopMatrix();
        }
        /// <summary>
        /// 绘制一个2d填充圆
        /// </summary>
        public virtual void FillCircle(Grand.Point3d pt, double r)
        {
            PushMatrix();
            Translated(pt);
            // Same as DrawCircle, but emitted as a filled fan.
            CircleTessellator.EmitDiscFan(r, SUBDIVIDE, OpenGlInterop.GlBegin, OpenGlInterop.GlVertex2d, OpenGlInterop.GlEnd);
            PopMatrix();
        }
        /// <summary>
        /// 绘制弧形
        /// </summary>
        public virtual void DrawArc(Grand.Point3d circle, double r, double startangle, double endangle, double wide = 1.0)
        {
            // Draws the arc as a strip. When wide > 1, a quad strip (OpenGL primitive 8, via
            // GL_QUAD_STRIP) is added by scaling each arc point out and in from the centre. For
            // example, wide 4 and r 10 give scales 1.2 and 0.8. If wide/2 ≥ r, the inner scale
            // becomes zero or negative.
            Grand.Point2d[] array = Grand.Arc2d.AnalysisArc(circle.To2d(), r, startangle, endangle, SUBDIVIDE);
            // When fewer than two samples come back, nothing is drawn, not even the thin arc.
            if (array == null || array.Length < 2)
            {
                return;
            }
            // The thin arc is always drawn first. The band for wider lines is added on top of it.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(array[0].X, array[0].Y);
            for (int i = 1; i < array.Length; i++)
            {
                OpenGlInterop.GlVertex2d(array[i].X, array[i].Y);
            }
            OpenGlInterop.GlEnd();
            if (wide > 1.0)
            {
                wide /= 2.0;
                double num = wide / r;
                double num2 = 1.0 + num;
                double num3 = 1.0 - num;
                OpenGlInterop.GlBegin(OpenGlInterop.GL_QUAD_STRIP);
                Grand.Point2d point2d = circle.To2d();
                for (int j = 0; j < array.Length; j++)
                {
                    Grand.Vector2d vector2d = array[j] - point2d;
                    Grand.Point2d point2d2 = point2d + vector2d * num2;
                    Grand.Point2d point2d3 = point2d + vector2d * num3;
                    OpenGlInterop.GlVertex2d(point2d2.X, point2d2.Y);
                    OpenGlInterop.GlVertex2d(point2d3.X, point2d3.Y);
                }
                OpenGlInterop.GlEnd();
            }
        }
        /// <summary>
        /// tu is the bulge value passed to Arc2d. If an arc cannot be built from it, for example a
        /// zero bulge, the wide version falls back to a straight wide line.
        /// </summary>
        public virtual void DrawArc(Grand.Point2d sp, Grand.Point2d ep, double tu, double wide)
        {
            Grand.Point2d[] array = Grand.Arc2d.AnalysisArc(sp, ep, tu, SUBDIVIDE);
            if (array == null || array.Length < 2)
            {
                return;
            }
            // The thin arc is drawn before the width test, so widths of 1 or less end after this
            // strip.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(array[0].X, array[0].Y);
            int i;
            for (i = 1; i < array.Length; i++)
            {
                OpenGlInterop.GlVertex2d(array[i].X, array[i].Y);
            }
            OpenGlInterop.GlEnd();
            if (wide <= 1.0)
            {
                return;
            }
            Grand.Arc2d? arc2d = Grand.Arc2d.CreatorArc(sp, ep, tu);
            if (!arc2d.HasValue)
            {
                DrawLine(sp, ep, wide, wide);
                return;
            }
            Grand.Arc2d value = arc2d.Value;
            // The band scales each sample radially about the arc centre. Width 3 on radius 30
            // gives factors 1.05 and 0.95, so the edges lie at 31.5 and 28.5.
            double num = wide / 2.0 / value.Radius;
            double num2 = 1.0 + num;
            double num3 = 1.0 - num;
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUAD_STRIP);
            Grand.Vector2d vector2d = array[0] - value.Circle;
            OpenGlInterop.EmitVertex2(value.Circle + vector2d * num2);
            OpenGlInterop.EmitVertex2(value.Circle + vector2d * num3);
            for (i = 1; i < array.Length; i++)
            {
                vector2d = array[i] - value.Circle;
                OpenGlInterop.EmitVertex2(value.Circle + vector2d * num2);
                OpenGlInterop.EmitVertex2(value.Circle + vector2d * num3);
            }
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// Thin-only version of the bulge arc. Nothing is drawn when sampling yields fewer than two
        /// points.
        /// </summary>
        public virtual void DrawArc(Grand.Point2d sp, Grand.Point2d ep, double tu)
        {
            Grand.Point2d[] array = Grand.Arc2d.AnalysisArc(sp, ep, tu, SUBDIVIDE);
            if (array == null || array.Length < 2)
            {
                return;
            }
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_STRIP);
            OpenGlInterop.GlVertex2d(array[0].X, array[0].Y);
            for (int i = 1; i < array.Length; i++)
            {
                OpenGlInterop.GlVertex2d(array[i].X, array[i].Y);
            }
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// Adds one when the fractional part is at least 0.5: 2.5 → 3 and 2.4 → 2. For negative
        /// input the fraction is negative, so the value is only truncated: −2.7 → −2.
        /// </summary>
        internal static int RoundToInt(double a)
        {
            double num = Math.Truncate(a);
            a -= num;
            if (a >= 0.5)
            {
                num += 1.0;
            }
            return (int)num;
        }
        /// <summary>
        /// Draws an aligned dimension for vector v starting at sp: two extension lines, a dimension
        /// line offset by line_off, end marks and centred text. sp and v are ref. On return sp is
        /// the midpoint of the dimension line and v is the unit vector pointing from that line back
        /// toward the measured points.
        /// </summary>
        public static void DrawAlignedDim(Geometry e, ref Grand.Point2d sp, ref Grand.Vector2d v, string name, string txt, double line_off)
        {
            DimType dimType;
            if (e.DimS != null && !string.IsNullOrEmpty(name) && e.DimS.ContainsKey(name))
            {
                dimType = e.DimS[name];
            }
            else
            {
                dimType = new DimType();
            }
            // The current colour is saved and restored at the end through SetColor, so ColorLocked
            // and the black rule also apply to the restore.
            byte lastColor_R = e.LastColor_R;
            byte lastColor_G = e.LastColor_G;
            byte lastColor_B = e.LastColor_B;
            byte lastColor_A = e.LastColor_A;
            Grand.Point2d point2d = sp + v;
            Grand.Vector2d vector2d = v.Normal();
            // A negative Reading reverses the direction and swaps the endpoints, so the text stays
            // readable. After this, point2d holds the old sp.
            int num = Reading(vector2d);
            Grand.Point2d point2d3;
            Grand.Point2d point2d4;
            if (num < 0)
            {
                vector2d *= -1.0;
                point2d3 = sp;
                sp = point2d;
                point2d = point2d3;
            }
            // The perpendicular (−y, x) is the text's up direction at the text angle. The sign of
            // line_off picks the side, and its magnitude is the distance of the dimension line.
            Grand.Vector2d vector2d2 = new Grand.Vector2d(-vector2d.Y, vector2d.X);
            Grand.Vector2d vector2d3 = vector2d2;
            if (line_off < 0.0)
            {
                vector2d3 *= -1.0;
            }
            // Extension lines start StartOff away from the measured points and run BorderLen past
            // the dimension line. For line_off 10, StartOff 2 and BorderLen 3, they run from 2 to
            // 13 along the offset direction.
            double num2 = Math.Abs(dimType.StartOff);
            Grand.Vector2d vector2d4 = vector2d3 * Math.Abs(line_off);
            point2d3 = sp + vector2d4;
            Grand.Vector2d vector2d5 = vector2d3 * Math.Abs(line_off);
            point2d4 = point2d + vector2d5;
            Grand.Vector2d vector2d6 = vector2d3 * num2;
            Grand.Point2d point2d5 = sp + vector2d6;
            sp = point2d5;
            Grand.Vector2d vector2d7 = vector2d3 * num2;
            point2d += vector2d7;
            Grand.Vector2d vector2d8 = vector2d3 * (double)Math.Abs(dimType.BorderLen);
            Grand.Point2d ep = point2d3 + vector2d8;
            Grand.Vector2d vector2d9 = vector2d3 * (double)Math.Abs(dimType.BorderLen);
            Grand.Point2d ep2 = point2d4 + vector2d9;
            e.DrawLine(sp, ep);
            e.DrawLine(point2d, ep2);
            // The dimension line extends LineLen beyond each offset endpoint.
            double num3 = Math.Abs(dimType.LineLen);
            Grand.Vector2d vector2d10 = vector2d * num3;
            ep = point2d3 - vector2d10;
            Grand.Vector2d vector2d11 = vector2d * num3;
            ep2 = point2d4 + vector2d11;
            e.DrawLine(ep, ep2);
            // Style colours are applied only when not pure black, which SetColor would reject
            // anyway.
            if (dimType.ArrowColor.R != 0 || dimType.ArrowColor.G != 0 || dimType.ArrowColor.B != 0)
            {
                e.SetColor(dimType.ArrowColor);
            }
            if (dimType.ArrowType == 1)
            {
                // ArrowType 1 draws inward wedges of length |ArrowSize| and end width
                // ArrowSize·0.3334; ArrowSize 3 gives length 3 and width about 1. Other types draw
                // a tick: a line through each end along the Rotate45 direction, 2·|ArrowSize| long
                // and 0.4·|ArrowSize| wide.
                double num4 = dimType.ArrowSize * 0.1667 * 2.0;
                Grand.Vector2d vector2d12 = vector2d * (double)Math.Abs(dimType.ArrowSize);
                Grand.Point2d ep3 = point2d3 + vector2d12;
                e.DrawLine(point2d3, ep3, 0.0, num4);
                Grand.Vector2d vector2d13 = vector2d * (double)Math.Abs(dimType.ArrowSize);
                Grand.Point2d ep4 = point2d4 - vector2d13;
                e.DrawLine(point2d4, ep4, 0.0, num4);
            }
            else
            {
                Grand.Vector2d vector2d14 = vector2d.Rotate45() * (double)Math.Abs(dimType.ArrowSize);
                double num5 = Math.Abs(dimType.ArrowSize) * 0.4;
                ep = point2d3 - vector2d14;
                ep2 = point2d3 + vector2d14;
                Grand.Point2d ep3 = ep2;
                Grand.Point2d ep4 = ep;
                double width = num5;
                e.DrawLine(ep3, ep4, width, width);
                Grand.Point2d ep5 = point2d4 - vector2d14;
                Grand.Point2d ep6 = point2d4 + vector2d14;
                point2d5 = ep6;
                Grand.Point2d ep7 = ep5;
                double width2 = num5;
                e.DrawLine(point2d5, ep7, width2, width2);
            }
            // Default text is the length of v, rounded by RoundToInt. It is scaled by Proportion
            // when that is positive and not 1. Length 1234.6 gives "1235"; with Proportion 0.001
            // it gives "1".
            double num6 = v.Length();
            if (string.IsNullOrEmpty(txt))
            {
                if (dimType.Proportion <= 0.0 || dimType.Proportion == 1.0)
                {
                    int num7 = RoundToInt(num6);
                    txt = num7.ToString();
                }
                else
                {
                    txt = RoundToInt(num6 * dimType.Proportion).ToString();
                }
            }
            Grand.Vector2d vector2d15 = vector2d * (num6 * 0.5);
            Grand.Point2d point2d6 = point2d3 + vector2d15;
            sp = point2d6;
            point2d3 = sp;
            Grand.Vector2d vector2d16 = vector2d3 * -1.0;
            v = vector2d16;
            // With line_off ≥ 0 the offset direction equals the text's up direction, so the
            // baseline sits TextOff beyond the line. With a negative line_off the offset points
            // down, so TextHeight is added as well and the text's top keeps the TextOff gap.
            if (line_off < 0.0)
            {
                Grand.Vector2d vector2d17 = vector2d3 * (dimType.TextHeight + dimType.TextOff);
                point2d3 += vector2d17;
            }
            else
            {
                Grand.Vector2d vector2d18 = vector2d3 * dimType.TextOff;
                point2d3 += vector2d18;
            }
            int num8;
            if (vector2d.Y < 0.0)
            {
                num8 = -1;
            }
            else
            {
                num8 = 1;
            }
            // Same signed-Acos angle as DrawLineString, so the text runs along the (possibly
            // flipped) dimension direction.
            double a = Math.Acos(vector2d.X) * num8;
            if (dimType.TextColor.R != 0 || dimType.TextColor.G != 0 || dimType.TextColor.B != 0)
            {
                e.SetColor(dimType.TextColor);
            }
            Grand.Point3d pt = point2d3.To3d();
            e.DrawString(txt, pt, dimType.TextHeight, a, dimType.Xz, 1);
            e.SetColor(lastColor_R, lastColor_G, lastColor_B, lastColor_A);
        }
        public static void DrawRotatedDim(Geometry e, DimType name, Grand.Point2d sp, Grand.Point2d ep, Grand.Point2d fp, string txt = null, double angle = 0)
        {
            // A null style falls back to DimType.Default, while the string overload falls back to
            // a new DimType(). Both measured points are placed on the line through fp at angle
            // radians using LatelyPoint, and the dimension is drawn between those two feet.
            DimType dimType = name ?? DimType.Default;
            byte lastColor_R = e.LastColor_R;
            byte lastColor_G = e.LastColor_G;
            byte lastColor_B = e.LastColor_B;
            byte lastColor_A = e.LastColor_A;
            Grand.Vector2d vector2d = new Grand.Vector2d(1.0, 0.0);
            vector2d = vector2d.Rotate(angle);
            Grand.Line2d line2d = new Grand.Line2d(fp, vector2d);
            Grand.Point2d point2d = line2d.LatelyPoint(sp);
            Grand.Point2d point2d2 = line2d.LatelyPoint(ep);
            Grand.Point2d start = sp;
            Grand.Vector2d vector2d2 = sp - point2d;
            Grand.Vector2d vector2d3 = vector2d2.Normal();
            Grand.Vector2d vector2d4;
            Grand.Point2d point2d3;
            // The extension line starts StartOff from sp toward the line. If sp is closer to the
            // line than StartOff, it starts at the foot itself. It then runs BorderLen past the
            // foot on the far side.
            if (dimType.StartOff > 0.0)
            {
                if (vector2d2.Length() > dimType.StartOff)
                {
                    vector2d4 = vector2d3 * dimType.StartOff;
                    start -= vector2d4;
                }
                else
                {
                    start = point2d;
                }
            }
            Grand.Vector2d vector2d5 = vector2d3 * (double)dimType.BorderLen;
            point2d3 = point2d - vector2d5;
            e.DrawLine(start, point2d3);
            start = ep;
            vector2d2 = ep - point2d2;
            Grand.Vector2d vector2d6 = vector2d2.Normal();
            Grand.Vector2d vector2d7;
            Grand.Vector2d vector2d8;
            if (dimType.StartOff > 0.0)
            {
                if (vector2d2.Length() > dimType.StartOff)
                {
                    vector2d7 = vector2d6 * dimType.StartOff;
                    start -= vector2d7;
                }
                else
                {
                    start = point2d2;
                }
            }
            vector2d8 = vector2d6 * (double)dimType.BorderLen;
            point2d3 = point2d2 - vector2d8;
            e.DrawLine(start, point2d3);
            // The dimension line joins the two feet and is extended LineLen past each one. The end
            // marks follow the same ArrowType rules as DrawAlignedDim.
            Grand.Vector2d vector2d9 = point2d2 - point2d;
            Grand.Vector2d vector2d10 = vector2d9.Normal();
            Grand.Vector2d vector2d11 = vector2d10 * (double)dimType.LineLen;
            Grand.Point2d ep2 = point2d2 + vector2d11;
            Grand.Vector2d vector2d12 = vector2d10 * (double)dimType.LineLen;
            Grand.Point2d start2 = point2d - vector2d12;
            e.DrawLine(start2, ep2);
            if (dimType.ArrowColor.R != 0 || dimType.ArrowColor.G != 0 || dimType.ArrowColor.B != 0)
            {
                e.SetColor(dimType.ArrowColor);
            }
            Grand.Point2d point2d4;
            Grand.Vector2d vector2d13;
            if (dimType.ArrowType == 1)
            {
                double num = dimType.ArrowSize * 0.1667 * 2.0;
                Grand.Vector2d vector2d14 = vector2d10 * (double)Math.Abs(dimType.ArrowSize);
                Grand.Point2d ep3 = point2d + vector2d14;
                e.DrawLine(point2d, ep3, 0.0, num);
                Grand.Vector2d vector2d15 = vector2d10 * (double)Math.Abs(dimType.ArrowSize);
                Grand.Point2d ep4 = point2d2 - vector2d15;
                e.DrawLine(point2d2, ep4, 0.0, num);
            }
            else
            {
                Grand.Vector2d vector2d16 = vector2d10.Rotate45() * (double)Math.Abs(dimType.ArrowSize);
                double width = dimType.ArrowSize * 0.4;
                point2d3 = point2d - vector2d16;
                ep2 = point2d + vector2d16;
                start2 = ep2;
                Grand.Point2d end2 = point2d3;
                double width2 = width;
                e.DrawLine(start2, end2, width2, width2);
                point2d4 = point2d2 - vector2d16;
                Grand.Point2d ep5 = point2d2 + vector2d16;
                Grand.Point2d start3 = ep5;
                Grand.Point2d end3 = point2d4;
                double width3 = width;
                e.DrawLine(start3, end3, width3, width3);
            }
            if (dimType.TextColor.R != 0 || dimType.TextColor.G != 0 || dimType.TextColor.B != 0)
            {
                e.SetColor(dimType.TextColor);
            }
            if (string.IsNullOrEmpty(txt))
            {
                // Default text measures the distance between the feet, not between sp and ep. With
                // angle 0, sp (0,0), ep (30,40) and fp at y = 50, the feet are (0,50) and (30,50),
                // and the text is "30".
                double num2 = (point2d2 - point2d).Length();
                if (dimType.Proportion <= 0.0 || dimType.Proportion == 1.0)
                {
                    int num3 = RoundToInt(num2);
                    txt = num3.ToString();
                }
                else
                {
                    txt = RoundToInt(num2 * dimType.Proportion).ToString();
                }
            }
            vector2d13 = (point2d2 - point2d) * 0.5;
            point2d4 = point2d + vector2d13;
            start = point2d4;
            // When the line direction would read backwards, the vector and the angle are changed
            // together. The text is then offset TextOff along the perpendicular of the possibly
            // changed direction, measured from the midpoint of the feet.
            if (Reading(vector2d) == -1)
            {
                vector2d = vector2d.R();
                angle -= Math.PI;
            }
            vector2d = vector2d.Rotate90();
            Grand.Vector2d vector2d17 = vector2d * dimType.TextOff;
            Grand.Point2d point2d5 = start + vector2d17;
            Grand.Point3d pt = point2d5.To3d();
            e.DrawString(txt, pt, dimType.TextHeight, angle, dimType.Xz, 1);
            e.SetColor(lastColor_R, lastColor_G, lastColor_B, lastColor_A);
        }
        public static void DrawRotatedDim(Geometry e, string name, Grand.Point2d sp, Grand.Point2d ep, Grand.Point2d fp, string txt = null, double angle = 0)
        {
            DimType name2;
            // Resolves a style name the same way as DrawAlignedDim: a missing dictionary or an
            // unknown name gives new DimType().
            if (e.DimS != null && !string.IsNullOrEmpty(name) && e.DimS.ContainsKey(name))
            {
                name2 = e.DimS[name];
            }
            else
            {
                name2 = new DimType();
            }
            DrawRotatedDim(e, name2, sp, ep, fp, txt, angle);
        }
        public static int Reading(Grand.Vector2d n)
        {
            // Returns 1 for directions with positive x, except nearly straight down (y < −0.9986).
            // For x ≤ 0 it returns 1 only for nearly straight up (y > 0.9986). So (1,0) → 1,
            // (−1,0) → −1, (0,1) → 1 and (0,−1) → −1.
            int result;
            if (n.X > 0.0)
            {
                result = ((n.Y < 0.0 && n.Y < -0.9986) ? -1 : 1);
            }
            else
            {
                result = ((n.Y > 0.0 && n.Y > 0.9986) ? 1 : -1);
            }
            return result;
        }
        /// <summary>
        /// 绘制一个封闭的圆柱(支持3维的平台)
        /// </summary>
        public virtual void DrawCylinder(Grand.Point3d sp, Grand.Point3d ep, double sr, double er)
        {
            Grand.Vector3d vector3d = ep - sp;
            double num = vector3d.Length();
            // A zero-length axis draws nothing.
            if (num > 0.0)
            {
                // The rotation axis is ep−sp % ZAxis, and the angle between them is converted to
                // degrees. The negative rotation brings the quadric's +Z axis onto sp→ep.
                Grand.Vector3d n = vector3d % Grand.Vector3d.ZAxis;
                double num2 = vector3d.Angle(Grand.Vector3d.ZAxis);
                num2 *= 57.29577951308232;
                double num3;
                if (sr > er)
                {
                    num3 = sr;
                }
                else
                {
                    num3 = er;
                }
                double d = num3;
                // The slice count is (int)(π·R²·0.2) with R the larger radius: R 10 gives 62, R 1
                // gives 0. There is one stack.
                int num4 = (int)(3.141592653589793 * d * d * 0.2);
                // Transforms go straight to OpenGlInterop, not through the virtual
                // PushMatrix/Translated, so overrides of those do not affect cylinders.
                OpenGlInterop.GlPushMatrix();
                OpenGlInterop.GlTranslated(sp.X, sp.Y, sp.Z);
                OpenGlInterop.GlRotated(-num2, n.X, n.Y, n.Z);
                IntPtr quadric = OpenGlInterop.GluNewQuadric();
                OpenGlInterop.GluCylinder(quadric, sr, er, num, num4, 1);
                OpenGlInterop.GluDeleteQuadric(quadric);
                OpenGlInterop.GlPopMatrix();
            }
        }
        /// <summary>
        /// 沿折线绘制圆柱。
        /// </summary>
        public static void DrawCylinderPolyline(Geometry g, IList<Grand.Point3d> ps, double r, double chamfer)
        {
            // g is consulted only for the texture flag. The tube itself is built by
            // PolylineRounder.BuildRoundedPath, which is passed r, chamfer, the points and 10.
            bool flag = (g.Mode & GMode.NotTexture) != GMode.NotTexture;
            if (flag)
            {
                BitmapTexture.EnableTexture2D();
            }
            PolylineRounder.BuildRoundedPath(r, chamfer, ps, 10);
            if (flag)
            {
                BitmapTexture.DisableTexture2D();
            }
        }
        /// <summary>
        /// 绘制一个箍筋（需支持3维的平台）
        /// </summary>
        public static void DrawGuJing(Geometry g, Grand.Point3d pt, Grand.Vector3d wn, Grand.Vector3d hn, int wg, double r, double chamfer)
        {
            // Builds a seven-point path. It starts at a hook tip, goes to a point prok past pt
            // along −hn, then to pt+hn, pt+wn+hn and pt+wn, then to a point prok past pt along −wn
            // and a second hook tip. prok = (r + chamfer)·1.475, so r 10 and chamfer 10 give 29.5.
            Grand.Vector3d vector3d = (wn % hn).Normal();
            double prok = (r + chamfer) * 1.475;
            Grand.Vector3d vector3d2 = hn.Normal();
            Grand.Vector3d vector3d3 = vector3d2 * prok;
            Grand.Point3d point3d = pt - vector3d3;
            // Each hook turns its side's direction by ±π/4 about the plane normal and reaches prok
            // + wg from its base point.
            vector3d2 = vector3d2.Rotate(vector3d, -0.7853981633974483) * (prok + wg);
            Grand.Point3d point3d2 = point3d + vector3d2;
            vector3d2 = wn.Normal();
            Grand.Vector3d vector3d4 = vector3d2 * prok;
            Grand.Point3d point3d3 = pt - vector3d4;
            vector3d2 = vector3d2.Rotate(vector3d, 0.7853981633974483) * (prok + wg);
            Grand.Point3d point3d4 = point3d3 + vector3d2;
            // The two overlapping ends near pt are shifted r in opposite directions along the
            // plane normal.
            vector3d *= r;
            point3d -= vector3d;
            point3d2 -= vector3d;
            point3d3 += vector3d;
            point3d4 += vector3d;
            Grand.Point3d[] array = new Grand.Point3d[7];
            array[0] = point3d2;
            array[1] = point3d;
            Grand.Point3d point3d5 = pt + hn;
            array[2] = point3d5;
            Grand.Vector3d n = wn + hn;
            Grand.Point3d point3d6 = pt + n;
            array[3] = point3d6;
            Grand.Point3d point3d7 = pt + wn;
            array[4] = point3d7;
            array[5] = point3d3;
            array[6] = point3d4;
            Grand.Point3d[] ps = array;
            DrawCylinderPolyline(g, ps, r, chamfer);
        }
        /// <summary>
        /// 获取一段文字的宽度(没有绘制）
        /// </summary>
        public static double GetStringWidth(string txt, double H, double Xz)
        {
            // Sums the same glyph advances DrawString adds up before drawing, so it matches the
            // width used for alignment.
            double num = 0.0;
            foreach (char c in txt)
            {
                StrokeGlyph glyph = Rain.TextStyle.Default.GetGlyph(c);
                num += glyph.GetAdvance(H, Xz);
            }
            return num;
        }
        /// <summary>
        /// 填充一个三角形面
        /// </summary>
        public void FillFace(Grand.Point3d p1, Grand.Point3d p2, Grand.Point3d p3)
        {
            OpenGlInterop.GlBegin(OpenGlInterop.GL_TRIANGLES);
            OpenGlInterop.GlVertex3d(p1.X, p1.Y, p1.Z);
            OpenGlInterop.GlVertex3d(p2.X, p2.Y, p2.Z);
            OpenGlInterop.GlVertex3d(p3.X, p3.Y, p3.Z);
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// 填充一个矩形面
        /// </summary>
        public void FillRectangle(Grand.Point2d pt, double w, double h)
        {
            // Strip order bottom-left, bottom-right, top-left, top-right forms two triangles. A
            // negative w or h extends the rectangle the other way from pt.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_TRIANGLE_STRIP);
            OpenGlInterop.GlVertex2d(pt.X, pt.Y);
            OpenGlInterop.GlVertex2d(pt.X + w, pt.Y);
            OpenGlInterop.GlVertex2d(pt.X, pt.Y + h);
            OpenGlInterop.GlVertex2d(pt.X + w, pt.Y + h);
            OpenGlInterop.GlEnd();
        }
        /// <summary>
        /// 绘制带凸度（圆弧段）的折线
        /// </summary>
        protected void DrawPolylineW(Geometry g, IList<PolyPoint> ps, double wide, bool close)
        {
            // list2 collects every vertex, and list records each index i whose segment i→i+1 is
            // bulged; that arc is drawn immediately. A bulge on the last point matters only when
            // closed: the closing arc is drawn and close is cleared, so the straight runs are
            // treated as open.
            List<int> list = new List<int>();
            List<Grand.Point2d> list2 = new List<Grand.Point2d>();
            for (int i = 0; i < ps.Count; i++)
            {
                PolyPoint point = ps[i];
                list2.Add(point.Point());
                if (ps[i].Bulge != 0.0)
                {
                    if (i == ps.Count - 1)
                    {
                        if (close)
                        {
                            PolyPoint lastPoint = ps[i];
                            Grand.Point2d end = list2[0];
                            List<Grand.Point2d> list3 = list2;
                            Grand.Point2d start = list3[list3.Count - 1];
                            g.DrawArc(start, end, lastPoint.Bulge, wide);
                            close = false;
                        }
                    }
                    else
                    {
                        PolyPoint polyPoint = ps[i];
                        Grand.Point2d end2 = ps[i + 1].Point();
                        Grand.Point2d start2 = list2[i];
                        g.DrawArc(start2, end2, polyPoint.Bulge, wide);
                        list.Add(i);
                    }
                }
            }
            // Without bulged segments, the whole path goes to the wide straight DrawPolyline in a
            // single call, keeping close.
            if (list.Count == 0)
            {
                g.DrawPolyline(list2, wide, close);
                return;
            }
            // The straight run after the last arc is drawn first. When closed, it wraps past the
            // end through index 0 up to the first arc's start.
            if (close)
            {
                List<Grand.Point2d> list3 = new List<Grand.Point2d>();
                for (int j = list[list.Count - 1] + 1; j < list2.Count; j++)
                {
                    Grand.Point2d item = list2[j];
                    list3.Add(item);
                }
                for (int j = 0; j <= list[0]; j++)
                {
                    Grand.Point2d item = list2[j];
                    list3.Add(item);
                }
                g.DrawPolyline(list3, wide, false);
            }
            else
            {
                List<Grand.Point2d> list4 = new List<Grand.Point2d>();
                for (int index = list[list.Count - 1] + 1; index < list2.Count; index++)
                {
                    Grand.Point2d item2 = list2[index];
                    list4.Add(item2);
                }
                g.DrawPolyline(list4, wide, false);
            }
            // Inserting −1 makes the next loop also draw the run from vertex 0 to the first arc's
            // start. For an open path of 5 points with a bulge only at 2: runs (3,4) and (0,1,2)
            // are drawn, plus the arc 2→3.
            if (list[0] != 0)
            {
                list.Insert(0, -1);
            }
            // Runs between consecutive arc indices go from list[k]+1 to list[k+1]. A run of one
            // point draws nothing because DrawPolyline needs two.
            for (int k = 0; k < list.Count - 1; k++)
            {
                List<Grand.Point2d> list5 = new List<Grand.Point2d>();
                for (int l = list[k] + 1; l <= list[k + 1]; l++)
                {
                    Grand.Point2d item3 = list2[l];
                    list5.Add(item3);
                }
                g.DrawPolyline(list5, wide, false);
            }
        }

        /// <summary>
        /// 绘制一个立方体。
        /// </summary>
        /// <param name="g">Geometry类</param>
        /// <param name="c">长方体颜色</param>
        /// <param name="pt">长方体坐标</param>
        /// <param name="xw">长方体x方向的长度</param>
        /// <param name="yw">长方体y方向的宽度</param>
        /// <param name="length">长方体z方向的高度</param>
        public static void SquareColumn(Geometry g, System.Drawing.Color c, Grand.Point3d pt, double xw, double yw, double length)
        {
            // Runs only in 3D on an instance of exactly Geometry, so derived types such as
            // DwgExporter skip it. Colour is set directly, so ColorLocked and LastColor_* are
            // neither used nor updated.
            if (!g.is3D || (g.GetType() != typeof(Geometry))) return;


            OpenGlInterop.GlColor4ub(c.R, c.G, c.B, c.A);
            // Partly transparent colours turn off depth testing and turn on blending for the
            // faces. Afterwards blending is turned off and depth testing back on.
            if (c.A < 0xFF && c.A > 0)
            {
                OpenGlInterop.GlDisable(OpenGlInterop.GL_DEPTH_TEST);
                OpenGlInterop.GlEnable(OpenGlInterop.GL_BLEND);
            }
            // Only the four side faces are emitted, as separate quads. The top and bottom are left
            // open.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y, pt.Z + length);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y, pt.Z + length);

            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y + yw, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y + yw, pt.Z + length);
            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y, pt.Z + length);

            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y + yw, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y + yw, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y + yw, pt.Z + length);
            OpenGlInterop.GlVertex3d(pt.X + xw, pt.Y + yw, pt.Z + length);

            OpenGlInterop.GlVertex3d(pt.X, pt.Y + yw, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y, pt.Z);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y, pt.Z + length);
            OpenGlInterop.GlVertex3d(pt.X, pt.Y + yw, pt.Z + length);
            OpenGlInterop.GlEnd();

            if (c.A < 0xFF && c.A > 0)
            {
                OpenGlInterop.GlDisable(OpenGlInterop.GL_BLEND);
                OpenGlInterop.GlEnable(OpenGlInterop.GL_DEPTH_TEST);
            }
        }

        /// <summary>
        /// 多边形。
        /// </summary>
        /// <param name="g">Geometry类</param>
        /// <param name="c">多边形颜色（Color）</param>
        /// <param name="ps">点的集合</param>
        public static void Polygon3d(Geometry g, System.Drawing.Color c, IList<Grand.Point3d> ps)
        {
            // Same rules as SquareColumn: exact Geometry type in 3D, colour set directly, and
            // depth and blend switched only for alpha 1–254.
            if (!g.is3D || (g.GetType() != typeof(Geometry))) return;
            OpenGlInterop.GlColor4ub(c.R, c.G, c.B, c.A);
            if (c.A < 0xFF && c.A > 0)
            {
                OpenGlInterop.GlDisable(OpenGlInterop.GL_DEPTH_TEST);
                OpenGlInterop.GlEnable(OpenGlInterop.GL_BLEND);
            }
            // Vertices are emitted in order as a single polygon (GL_POLYGON). The points are
            // expected to be planar and convex.
            OpenGlInterop.GlBegin(OpenGlInterop.GL_POLYGON);
            for (int i = 0; i < ps.Count; i++)
            {
                OpenGlInterop.GlVertex3d(ps[i].X, ps[i].Y, ps[i].Z);
            }
            OpenGlInterop.GlEnd();
            if (c.A < 0xFF && c.A > 0)
            {
                OpenGlInterop.GlDisable(OpenGlInterop.GL_BLEND);
                OpenGlInterop.GlEnable(OpenGlInterop.GL_DEPTH_TEST);
            }
        }

        /// <summary>
        /// 设置材质颜色。
        /// </summary>
        /// <param name="c">Color</param>
        public void SetMaterial(System.Drawing.Color c)
        {
            // In 2D this falls back to SetColor, with its lock and black rules. In 3D it writes
            // front emission including alpha, ignoring ColorLocked and leaving LastColor_*
            // unchanged.
            if (!is3D)
            {
                SetColor(c);
                return;
            }

            var d = new float[]
            {
                c.R/255.0f,
                c.G/255.0f,
                c.B/255.0f,
                c.A/255.0f
            };

            OpenGlInterop.GlMaterialfv(OpenGlInterop.GL_FRONT, OpenGlInterop.GL_EMISSION, d);
        }
        /// <summary>
        /// 赋予颜色相关设置
        /// </summary>
        /// <param name="g">Geometry类</param>
        /// <param name="c">Color</param>
        public static void SetBlendColor(Geometry g, System.Drawing.Color c)
        {
            // Acts only on an instance of exactly Geometry. It sets the colour and turns depth
            // testing off, but does not enable blending. Blending has to be turned on separately,
            // for example with EnableBlend, and depth testing stays off after EndBlendColor.
            if (g.GetType() != typeof(Geometry)) return;

            OpenGlInterop.GlColor4ub(c.R, c.G, c.B, c.A);

            OpenGlInterop.GlDisable(OpenGlInterop.GL_DEPTH_TEST);//关闭深度测试。
        }

        /// <summary>
        /// 结束赋予颜色相关设置。
        /// </summary>
        public static void EndBlendColor(Geometry g)
        {
            if (g.GetType() != typeof(Geometry)) return;

            // Only turns blending off. Depth testing is not restored.
            OpenGlInterop.GlDisable(OpenGlInterop.GL_BLEND);
        }
        /// <summary>
        /// 多个圆弧联动绘制。
        /// </summary>
        /// <param name="g">Geometry类</param>
        /// <param name="pts">点的集合</param>
        /// <param name="swg">起始点</param>
        /// <param name="ewg">结束点</param>
        /// <param name="r">半径</param>
        /// <param name="lineW">线宽</param>
        public static void DrawAround(Geometry g, IList<PolyPoint> pts, int swg, int ewg, double r, double lineW)
        {
            // OffsetPolyline is built from the points, swg, ewg and r. The ArcAdded and LineAdded
            // callbacks are set in the initializer before Build runs. Arcs go to g's virtual
            // DrawArc around the given centre with radius r, and lines to the wide DrawLine, both
            // using lineW.
            new OffsetPolyline(pts, swg, ewg, r)
            {
                ArcAdded = delegate (Point2d pt, double sa, double ea)
                {
                    g.DrawArc(pt.To3d(), r, sa, ea, lineW);
                },
                LineAdded = delegate (Point2d sp, Point2d ep)
                {
                    g.DrawLine(sp, ep, lineW, lineW);
                }
            }.Build();
        }
    }
}
