/*
 * Decodes and plays back the byte program of one stroke-font shape. Run walks the geometry bytes,
 * sending opcodes 0 to 15 through the handlers table and treating every larger byte as a packed
 * length-and-direction vector. A GlyphPlotter carries the pen, position, scale, position stack and
 * skip flag, and forwards strokes to a GlyphPathSink. The scaling draw methods first measure the
 * shape once through an ExtentsMeasureSink, then run it again into a sink for OpenGL, GDI, an
 * image or a line sink. RenderPath is a separate interpreter that draws straight to a Graphics
 * with DrawLines and returns the advance width.
 */
using Grand;
using GlInteropWrappers;
using GraphicsPlotting;
using ImagePlotting;
using LineCounting;
using LineDrawing;
using MeasureSinks;
using PathSinks;
using Resources;
using ShxFonts;
using ShxFormats;
using SketchSinks;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
#pragma warning disable 1591

namespace App.StrokeFonts
{
    /// <summary>
    /// This class represents a SHX glyf in .shx file
    /// </summary>
    internal class StrokeGlyph
    {
        /// <summary>
        /// Fallback glyph with no font, Unicode code 0 and character '?'. Because shxFile is null,
        /// every method here that scales it uses the constant fallback spacing factor instead of a
        /// font's SpacingFactor.
        /// </summary>
        internal static readonly StrokeGlyph Default = new StrokeGlyph(null, 0, '?', @"", new byte[] { 2, 36, 2, 14, 3, 2, 14, 8, 245, 214, 14, 4, 2, 8, 1, 17, 1, 30, 26, 22, 20, 35, 18, 33, 48, 8, 3, 255, 45, 44, 43, 26, 41, 42, 60, 2, 92, 1, 26, 30, 18, 22, 2, 8, 13, 254, 14, 3, 2, 14, 8, 231, 235, 14, 4, 2, 2, 44, 0 });

        /// <summary>
        /// Indexed directly by opcode: entry n handles byte value n for n in 0..15, so the order of
        /// this array is the opcode map and must not change. Each handler returns how many bytes
        /// its command occupies.
        /// </summary>
        private static readonly OpcodeHandler[] handlers = new OpcodeHandler[]
        {
            HandleEndOfShape,
            HandlePenDown,
            HandlePenUp,
            HandleDivideScale,
            HandleMultiplyScale,
            HandlePushPosition,
            HandlePopPosition,
            HandleSubshapeStart,
            HandleDivider,
            HandlesDividers,
            HandleArc,
            HandleArcBulge,
            HandleBulge,
            HandleBulges,
            HandleFlagON_OneByteBlock,
            HandleReservedCode
        };

        // direction vectors of the one byte vector codes
        private static readonly Vector2d[] directions = new Vector2d[]
        {
            new Vector2d(1, 0),
            new Vector2d(1, 0.5),
            new Vector2d(1, 1),
            new Vector2d(0.5, 1),
            new Vector2d(0, 1),
            new Vector2d(-0.5, 1),
            new Vector2d(-1, 1),
            new Vector2d(-1, 0.5),
            new Vector2d(-1, 0),
            new Vector2d(-1, -0.5),
            new Vector2d(-1, -1),
            new Vector2d(-0.5, -1),
            new Vector2d(0, -1),
            new Vector2d(0.5, -1),
            new Vector2d(1, -1),
            new Vector2d(1, -0.5)
        };

        /// <summary>
        /// Owning font, passed to each GlyphPlotter so subshape opcodes can look up other glyphs.
        /// It is null for Default, where the scaling methods fall back to a constant spacing
        /// factor.
        /// </summary>
        private ShxFont shxFile;
        /// <summary>
        /// Raw shape bytes, interpreted by both Run and RenderPath and printed by ToString.
        /// </summary>
        private byte[] geometry;

        // unified size in draw units
        private float szFX, szFY;

        // for texts bounding box
        private bool geomUpdated;

        /// <summary>
        /// Unicode code
        /// </summary>
        internal readonly ushort Code;

        /// <summary>
        /// ANSI shx code
        /// </summary>
        internal readonly char Character;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="shxFile"></param>
        /// <param name="codeU">code unicode</param>
        /// <param name="codeA">code ANSI</param>
        /// <param name="name"></param>
        /// <param name="geometry"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal StrokeGlyph(ShxFont shxFile, ushort codeU, char codeA, string name, byte[] geometry)
        {
            // Stores the references as given: the geometry array is assigned, not copied. Sizes
            // stay unmeasured until the first drawing or advance call.
            this.shxFile = shxFile;
            this.Code = codeU;
            this.Character = codeA;
            this.geometry = geometry;
        }

        /// <summary>
        /// Convert bytes to string
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Writes each byte as a decimal number followed by a comma, trailing comma included;
            // bytes {2, 14} give "2,14,".
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < geometry.Length; i++)
            {
                sb.Append(geometry[i].ToString());
                sb.Append(',');
            }
            return sb.ToString();
        }

        #region geometry processing

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BUpdateGeometrySize()
        {
            // Measurement runs once per glyph. The flag is set before running, so later calls from
            // GetAdvance and the draw methods reuse the cached width and height.
            if (geomUpdated)
            {
                return;
            }
            geomUpdated = true;
            // Runs the shape into an extents sink at plotter scale 1, so szFX and szFY are in raw
            // shape units before any height or spacing is applied.
            ExtentsMeasureSink initWidthHeight = new ExtentsMeasureSink();
            Run(new GlyphPlotter(shxFile, initWidthHeight, false));
            szFX = initWidthHeight.GetWidth();
            szFY = initWidthHeight.GetHeight();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal double GetAdvance(double height, double widthFactor)
        {
            BUpdateGeometrySize();
            // Advance is height times spacing factor times measured raw width times width factor.
            // Height 10, spacing 0.05, measured width 20 and width factor 1 give 10 units.
            double spacing = shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor;
            return height * spacing * szFX * widthFactor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DrawPoint(Point2d origin, double height, double widthFactor)
        {
            BUpdateGeometrySize();
            // The sink gets height times spacing, the same product GetAdvance multiplies by, so
            // drawn strokes and the advance use one scale.
            double spacing = shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor;
            SketchPathSink sink = new SketchPathSink(origin, height * spacing, widthFactor);
            Run(new GlyphPlotter(shxFile, sink, false));
            // Ends an OpenGL primitive that the sink still reports as open after the last stroke,
            // so it is not left open for later GL calls.
            if (sink.IsDrawing)
            {
                OpenGlInterop.GlEnd();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DrawTransformed(Graphics graphics, Pen pen, Matrax3d transform, Point2d origin, double height, double widthFactor)
        {
            BUpdateGeometrySize();
            double spacing = shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor;
            // Same height-times-spacing scale as the other draw methods; the transform, origin and
            // pen go to the GDI line plotter.
            GraphicsLinePlotter sink = new GraphicsLinePlotter(graphics, pen, transform, origin, height * spacing, widthFactor);
            Run(new GlyphPlotter(shxFile, sink, false));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DrawImage(EImage image, Point2d origin, double height, double widthFactor)
        {
            BUpdateGeometrySize();
            double spacing = shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor;
            // Rasterizes the strokes into the image through an ImageLinePlotter at the same
            // height-times-spacing scale.
            ImageLinePlotter sink = new ImageLinePlotter(image, origin, height * spacing, widthFactor);
            Run(new GlyphPlotter(shxFile, sink, false));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DrawArcMeasured(ILineSink lineSink, Point2d origin, double height, double widthFactor, ref int lineCount)
        {
            BUpdateGeometrySize();
            double spacing = shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor;
            // Strokes pass through a CountingPathWriter to the caller's line sink; the number it
            // counted is handed back through lineCount after the run.
            CountingPathWriter sink = new CountingPathWriter(lineSink, origin, height * spacing, widthFactor);
            Run(new GlyphPlotter(shxFile, sink, false));
            lineCount = sink.LineCount;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DrawArc(ILineSink lineSink, Point2d origin, double height, double widthFactor)
        {
            BUpdateGeometrySize();
            double spacing = shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor;
            // Same as DrawArcMeasured without reporting the count.
            CountingPathWriter sink = new CountingPathWriter(lineSink, origin, height * spacing, widthFactor);
            Run(new GlyphPlotter(shxFile, sink, false));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Execute(GlyphPathSink sink)
        {
            // Unlike the draw methods, this neither measures the size nor applies height or
            // spacing, so the caller's sink receives coordinates in raw shape units.
            Run(new GlyphPlotter(shxFile, sink, false));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Run(GlyphPlotter plotter)
        {
            // EnterGlyph fails when this glyph is already running on the same plotter, which
            // happens when a subshape chain leads back to itself. Throwing here stops endless
            // recursion.
            if (!plotter.EnterGlyph(this))
            {
                throw new Exception($"Subshape {Code} is referenced recursively");
            }
            try
            {
                // offset points at an opcode on every iteration, because each handler returns its
                // full length. Opcode 0 does not end the loop, which stops only at the array end.
                int offset = 0;
                while (offset < geometry.Length)
                {
                    byte commandCode = geometry[offset];
                    // Bytes 0 to 15 are commands; any larger byte is a one-byte vector.
                    if (commandCode < 16)
                    {
                        OpcodeHandler handler = handlers[commandCode];
                        offset += handler(plotter, geometry, offset);
                    }
                    else
                    {
                        // High nibble is the length and low nibble indexes directions. Byte 0x34
                        // gives length 3 toward (0, 1), so LineBy(0, 3); 0x1A gives length 1
                        // toward (-1, -1).
                        float length = (commandCode >> 4) & 15;
                        Vector2d direction = directions[commandCode & 15];
                        // A pending skip from opcode 14 swallows this vector, but its byte is
                        // still consumed.
                        if (plotter.ConsumeSkip())
                        {
                            plotter.LineBy(length * direction.X, length * direction.Y);
                        }
                        offset++;
                    }
                }
            }
            finally
            {
                // Removal lets a later, non-nested subshape call run this glyph again; doing it in
                // finally also keeps the active set accurate if a handler throws.
                plotter.ExitGlyph(this);
            }
        }

        /// <summary>
        /// Draw the glyph using .NET GDI
        /// </summary>
        /// <param name="graphics">.NET <see cref="Graphics"/> object</param>
        /// <param name="pen">Pen used to draw the shape</param>
        /// <param name="height">Height used to scale the glyph</param>
        /// <param name="rotationAngleX">Width factor applied to x</param>
        /// <param name="x">x-coordinate</param>
        /// <param name="y">y-coordinate</param>
        /// <param name="sin">Unit vector rotation sine</param>
        /// <param name="cos">Unit vector rotation cosine</param>
        /// <returns>Glyph width in drawing units</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal double RenderPath(
            Graphics graphics,
            Pen pen,
            double height,
            ref double x,
            ref double y,
            double rotationAngleX,
            double sin,
            double cos)
        {
            int geomIndex;
            byte[] localGeometry;
            double finalWidth;
            double finalHeight;
            double[] vectorT;
            System.Action<double, double> puS;
            System.Action prunPS;
            // This path interprets the bytes itself and draws with Graphics.DrawLines. It does not
            // use GlyphPlotter, the handlers table or the cached size.
            PathState state = new PathState();
            state.Graphics = graphics;
            state.Pen = pen;
            state.Stretch = rotationAngleX;
            state.sin = sin;
            state.cos = cos;

            localGeometry = geometry;
            // Scale is spacing factor times height, as in the other draw methods. The width
            // factor, passed as rotationAngleX, becomes Stretch and widens only X.
            state.Scale = (shxFile == null ? 0.038461538461538464 : shxFile.SpacingFactor) * height;
            // An empty shape draws nothing, leaves x and y unchanged and reports zero width.
            if (localGeometry.Length == 0)
            {
                return 0;
            }

            state.Coords = new List<double>();
            state.Points = new List<PointF>();
            // drw is set by opcode 14. The next one-byte vector or opcode 8 is then ignored, and
            // for opcode 9 only its first pair; opcodes 1, 2 and 7 also clear it. m_draw gates
            // AddPoint so points are recorded only while the pen is down.
            bool drw = false;
            state.m_draw = false;

            // finalWidth and finalHeight track the pen position in raw shape units; at the end
            // they become the advance.
            finalWidth = 0;
            finalHeight = 0;
            state.OriginX = x;
            state.OriginY = y;

            geomIndex = 0;

            // AddPoint and Flush are bound once as delegates and called throughout the loop.
            puS = state.AddPoint;
            prunPS = state.Flush;

            // The loop stops one byte short of the end, so the last byte is never interpreted.
            while (geomIndex < localGeometry.Length - 1)
            {
                byte commandCode = localGeometry[geomIndex];
                switch (commandCode)
                {
                    // Pen down starts a new polyline and records the current position as its first
                    // point. m_draw is set before AddPoint so that point is kept.
                    case 1:
                        drw = false;
                        state.m_draw = true;
                        state.Points = new List<PointF>();
                        puS(finalWidth, finalHeight);
                        geomIndex++;
                        break;
                    // Pen up draws the polyline collected so far if the pen was down, and drops
                    // its coordinates.
                    case 2:
                        drw = false;
                        if (state.m_draw) { prunPS.Invoke(); }
                        state.m_draw = false;
                        state.Coords.Clear();
                        geomIndex++;
                        break;
                    // Opcode 7 and its one parameter byte are stepped over without drawing.
                    case 7:
                        drw = false;
                        geomIndex += 1 + 1;
                        break;
                    // Opcode 8 carries one signed X byte and one signed Y byte. Values above 127
                    // wrap to negatives, so 0xFE becomes -2.
                    case 8:
                        geomIndex++;
                        int vectorX = localGeometry[geomIndex++];
                        int vectorY = localGeometry[geomIndex++];
                        if (vectorX > 127)
                        {
                            vectorX -= 256;
                        }
                        if (vectorY > 127)
                        {
                            vectorY -= 256;
                        }
                        if (!drw)
                        {
                            finalWidth += vectorX;
                            finalHeight += vectorY;
                            puS(finalWidth, finalHeight);
                        }
                        else
                        {
                            drw = false;
                        }
                        break;
                    // Opcode 9 repeats signed pairs until a (0, 0) pair. The next pair is read at
                    // the bottom of the loop, so the terminator is consumed with the command.
                    case 9:
                        geomIndex++;
                        int vectorRV_X = localGeometry[geomIndex++];
                        int vectorRV_Y = localGeometry[geomIndex++];
                        while (vectorRV_X != 0 || vectorRV_Y != 0)
                        {
                            if (vectorRV_X > 127)
                            {
                                vectorRV_X -= 256;
                            }
                            if (vectorRV_Y > 127)
                            {
                                vectorRV_Y -= 256;
                            }
                            if (!drw)
                            {
                                finalWidth += vectorRV_X;
                                finalHeight += vectorRV_Y;
                                puS(finalWidth, finalHeight);
                            }
                            else
                            {
                                drw = false;
                            }
                            vectorRV_X = localGeometry[geomIndex++];
                            vectorRV_Y = localGeometry[geomIndex++];
                        }
                        break;
                    // Opcode 14 marks the next displacement to be ignored.
                    case 14:
                        drw = true;
                        geomIndex++;
                        break;
                    // Bytes above 15 are one-byte vectors decoded by Vectors. Command codes not
                    // handled above advance by one byte only.
                    default:
                        if (commandCode > 15) //000 to 15 is a empty
                        {
                            if (!drw)
                            {
                                vectorT = Vectors(commandCode);
                                finalWidth += vectorT[0];
                                finalHeight += vectorT[1];
                                puS(finalWidth, finalHeight);
                            }
                            else
                            {
                                drw = false;
                            }
                        }
                        geomIndex++;
                        break;
                }
            }
            // Draws the last polyline when the bytes end with the pen still down.
            if (state.m_draw) { prunPS.Invoke(); }
            // The end position becomes the advance: scaled like the points, then rotated by sin
            // and cos. With no rotation, height 10, spacing 0.05, stretch 1 and an end X of 20 raw
            // units, x grows by 10 and 10 is returned.
            finalWidth *= state.Scale * state.Stretch;
            finalHeight = finalHeight * state.Scale;
            state.OriginX = finalWidth * cos - finalHeight * sin;
            state.OriginY = finalWidth * sin + finalHeight * cos;
            x = x + state.OriginX;
            y = y + state.OriginY;
            return finalWidth;
        }

        #endregion geometry processing

        #region Initialization

        /// <summary>
        /// Draw byte codes
        /// </summary>
        /// <param name="a">byte for paint attempt</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static double[] Vectors(byte a)
        {
            // The low nibble picks one of 16 directions 22.5 degrees apart, counterclockwise from
            // +X. These are unit vectors built from cos and sin of 22.5 degrees, except the four
            // diagonals, which are (±1, ±1).
            byte b = (byte) (a & 15);
            // The high nibble is the length. Byte 0x21 gives 2 along direction 1, about (1.848,
            // 0.765).
            int numPixels = a & 255;
            numPixels >>= 4;
            double vectorDrawX = 0;
            double vectorDrawY = 0;
            switch (b)
            {
                case 0:
                    vectorDrawX = numPixels;
                    break;
                case 1:
                    vectorDrawX = numPixels * 0.923879532511287;
                    vectorDrawY = numPixels * 0.38268343236509;
                    break;
                case 2:
                    vectorDrawX = numPixels;
                    vectorDrawY = numPixels;
                    break;
                case 3:
                    vectorDrawX = numPixels * 0.38268343236509;
                    vectorDrawY = numPixels * 0.923879532511287;
                    break;
                case 4:
                    vectorDrawY = numPixels;
                    break;
                case 5:
                    vectorDrawX = -numPixels * 0.38268343236509;
                    vectorDrawY = numPixels * 0.923879532511287;
                    break;
                case 6:
                    vectorDrawX = -numPixels;
                    vectorDrawY = numPixels;
                    break;
                case 7:
                    vectorDrawX = -numPixels * 0.923879532511287;
                    vectorDrawY = numPixels * 0.38268343236509;
                    break;
                case 8:
                    vectorDrawX = -numPixels;
                    break;
                case 9:
                    vectorDrawX = -numPixels * 0.923879532511287;
                    vectorDrawY = -numPixels * 0.38268343236509;
                    break;
                case 10:
                    vectorDrawX = -numPixels;
                    vectorDrawY = -numPixels;
                    break;
                case 11:
                    vectorDrawX = -numPixels * 0.38268343236509;
                    vectorDrawY = -numPixels * 0.923879532511287;
                    break;
                case 12:
                    vectorDrawY = -numPixels;
                    break;
                case 13:
                    vectorDrawX = numPixels * 0.38268343236509;
                    vectorDrawY = -numPixels * 0.923879532511287;
                    break;
                case 14:
                    vectorDrawX = numPixels;
                    vectorDrawY = -numPixels;
                    break;
                case 15:
                    vectorDrawX = numPixels * 0.923879532511287;
                    vectorDrawY = -numPixels * 0.38268343236509;
                    break;
            }
            return new double[] {vectorDrawX, vectorDrawY};
        }

        #endregion Initialization

        #region text decoding

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static char DecodeCode(Encoding encoding, ushort code)
        {
            // Splits the code into bytes, high byte first: 0x8140 becomes {0x81, 0x40}, decoded as
            // one two-byte sequence.
            byte[] bytes = new byte[] { (byte) ((code >> 8) & 255), (byte) (code & 255) };
            return DecodeBytes(encoding, bytes, 0, 2);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static char DecodeBytes(Encoding encoding, byte[] bytes, int index, int count)
        {
            // An encoding may decode a zero high byte as a NUL before the real character. Taking
            // the last char then makes code 0x0041 in a single-byte encoding return 'A' instead of
            // NUL.
            char[] chars = encoding.GetChars(bytes, index, count);
            char result = chars[0];
            if (result == 0 && chars.Length > 1)
            {
                result = chars[chars.Length - 1];
            }
            return result;
        }

        #endregion text decoding

        #region commands
        #region low level commands

        /// <summary>
        /// Handler contract: offset points at the opcode byte, and the return value is the byte
        /// length of the whole command, opcode included.
        /// </summary>
        private delegate int OpcodeHandler(GlyphPlotter plotter, byte[] geometry, int offset);

        /// <summary>
        /// Mutable drawing state for one run: position, pen state, scale, pushed positions, the
        /// one-shot skip flag, nesting depth and the set of glyphs currently executing, which
        /// detects recursive subshapes. Subshapes run through Run share this plotter, so they
        /// continue from its position, scale and pen state.
        /// </summary>
        private class GlyphPlotter
        {
            /// <summary>
            /// Every plotter built in this class passes false, and the copy constructor inherits
            /// it. So CanBreak is false and opcode 14 always sets the skip flag.
            /// </summary>
            readonly bool vertical;
            private int nestLevel;
            readonly Stack<Point2d> positionStack;
            readonly HashSet<StrokeGlyph> activeGlyphs = new HashSet<StrokeGlyph>();
            private bool penDown;
            /// <summary>
            /// True once MoveTo has been sent for the current stroke run. SetPenDown and
            /// PopPosition reset it, so the next drawn segment starts with a fresh MoveTo.
            /// </summary>
            private bool moved;
            /// <summary>
            /// Multiplier for vector lengths and arc radii; starts at 1 and changes through opcodes
            /// 3 and 4.
            /// </summary>
            private double scale;

            internal Point2d position;
            /// <summary>
            /// Set by opcode 14 and cleared by the next ConsumeSkip, so exactly one later command
            /// does nothing.
            /// </summary>
            internal bool skipOnce;
            internal readonly ShxFont Font;
            internal readonly GlyphPathSink Output;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal GlyphPlotter(GlyphPlotter parent)
            {
                // Shares the parent's font, orientation and output sink, but starts at the origin
                // with scale 1, an empty position stack, an empty active-glyph set and the pen
                // down.
                Font = parent.Font;
                vertical = parent.vertical;
                positionStack = new Stack<Point2d>();
                scale = 1;
                Output = parent.Output;
                position = new Point2d(0, 0);
                SetPenDown(true);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal GlyphPlotter(ShxFont shxFile, GlyphPathSink output, bool vertical)
            {
                // Starts at (0, 0) with scale 1 and the pen down, so a shape draws from its first
                // vector unless it lifts the pen.
                this.Font = shxFile;
                this.vertical = vertical;
                positionStack = new Stack<Point2d>();
                scale = 1;
                Output = output;
                position = new Point2d(0, 0);
                SetPenDown(true);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool IsPenDown()
            {
                return penDown;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void SetPenDown(bool down)
            {
                // Changing the pen state in either direction clears moved, so the next drawn
                // segment starts a new subpath at the current position.
                penDown = down;
                moved = false;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool CanBreak()
            {
                // True only at top level, outside any subshape, and in vertical mode.
                return nestLevel == 0 && vertical;
            }

            ///<summary>
            ///Check drawing state
            /// </summary>
            ///<returns>
            /// true = execute the command
            /// false = the command is skipped once
            ///</returns>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool ConsumeSkip()
            {
                // Each handler that honours the skip calls this once per command. Handlers that do
                // not call it, such as opcodes 0 and 14, leave a pending skip for the following
                // command.
                bool execute = !skipOnce;
                skipOnce = false;
                return execute;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void EnterNest()
            {
                nestLevel++;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool EnterGlyph(StrokeGlyph glyph)
            {
                // HashSet.Add returns false when the glyph is already present, which Run reports
                // as recursion.
                return activeGlyphs.Add(glyph);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ExitGlyph(StrokeGlyph glyph)
            {
                activeGlyphs.Remove(glyph);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ExitNest()
            {
                nestLevel--;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void PushPosition()
            {
                positionStack.Push(position);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void PopPosition()
            {
                // Stack.Pop throws on an empty stack, so a pop without a matching push fails the
                // run. Clearing moved makes the next line start with a MoveTo at the restored
                // point.
                position = positionStack.Pop();
                moved = false;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void MultiplyScale(double ratio)
            {
                // The ratio comes from a signed byte, so a negative value also reverses later
                // directions.
                scale *= ratio;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void DivideScale(double ratio)
            {
                // Double division: a zero ratio makes scale infinite or NaN instead of throwing.
                scale /= ratio;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void LineBy(double dx, double dy)
            {
                // The displacement is scaled before adding: from (2, 3) with scale 0.5, LineBy(4,
                // -2) reaches (4, 2).
                Point2d target = new Point2d(position.X + scale * dx, position.Y + scale * dy);
                // With the pen up nothing is stroked; the target goes to Output.CloseFigure
                // instead. Position moves either way.
                if (IsPenDown())
                {
                    StartPath();
                    Output.LineTo(target);
                }
                else
                {
                    Output.CloseFigure(target);
                }
                position = target;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void ArcTo(double radius, double startAngle, double sweep)
            {
                // The current position lies on the circle at startAngle, so the center sits one
                // radius back along that angle. delta is the chord from start point to end point.
                radius *= scale;
                var toCenter =
                    -radius * new Vector2d(
                        (float) Math.Cos(startAngle),
                        (float) Math.Sin(startAngle));
                var center = position + toCenter;
                var endAngle = startAngle + sweep;
                var delta = toCenter + radius *
                                 new Vector2d(
                                     (float) Math.Cos(endAngle), (float) Math.Sin(endAngle));
                if (IsPenDown())
                {
                    StartPath();
                    // Splits the sweep into pieces of at most 90 degrees: 135 degrees gives
                    // ceil(1.5) = 2 pieces of 67.5. A sweep beyond a full turn needs five or more
                    // pieces and is clamped to one full circle in four.
                    var pieces = (int) Math.Ceiling(
                        2 * Math.Abs(sweep) / Math.PI); // at most 90 degrees per piece
                    if (pieces >= 5)
                    {
                        pieces = 4;
                        sweep = sweep < 0 ? -(float) (2 * Math.PI) : (float) (2 * Math.PI);
                    }
                    sweep /= pieces;

                    double angle = startAngle;
                    var startRadius =
                        radius * new Vector2d(
                            Math.Cos(angle), Math.Sin(angle));
                    var start = center + startRadius;
                    // Bridges with a straight line when the sink's current point is not already at
                    // the arc start.
                    if (Output.GetCurrentPoint() != start)
                    {
                        Output.LineTo(start);
                    }

                    // handle works out to 4/3 times tan(sweep/4), the usual cubic Bezier factor
                    // for a circular arc; a 90-degree piece gives about 0.5523. The control points
                    // lie on the tangents, perpendicular to the start and end radius vectors.
                    float onePlusCos = 1 + (float) Math.Cos(sweep);
                    float sinStep = (float) Math.Sin(sweep);
                    float handle = (float) (1.3333333333333333 * (Math.Sqrt(2 * onePlusCos) - onePlusCos) / sinStep);
                    for (int i = 0; i < pieces; i++)
                    {
                        angle += sweep;

                        var endRadius =
                            radius * new Vector2d(
                                (float) Math.Cos(angle), (float) Math.Sin(angle));
                        var end = center + endRadius;
                        var control1 = new Point2d(center.X + startRadius.X - handle * startRadius.Y,
                            center.Y + startRadius.Y + handle * startRadius.X);
                        var control2 = new Point2d(center.X + endRadius.X + handle * endRadius.Y,
                            center.Y + endRadius.Y - handle * endRadius.X);
                        Output.CurveTo(control1, control2, end);
                        startRadius = endRadius;
                    }
                }
                // Position moves by the chord even with the pen up, so a lifted arc still
                // advances.
                position += delta;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void BulgeTo(float xe, float ye, float bulge)
            {
                // Only the drawn case turns the bulge into an arc. With the pen up the endpoint is
                // reached directly, scaled like LineBy.
                if (IsPenDown())
                {
                    if (bulge == 0)
                    {
                        LineBy(xe, ye);
                        return;
                    }

                    // turn is the arc's included angle, and radius = chord / (2 sin(turn/2)). For
                    // (10, 0) with bulge 1: turn is pi, chord 10, radius 5, center 5 units along
                    // +X, start angle -pi, so ArcTo draws a half circle ending 10 units right.
                    double turn = 4 * Math.Atan(bulge);
                    double rxy = Math.Sqrt((double) xe * xe + (double) ye * ye);
                    double rl = 1 / rxy;
                    double unitX = xe * rl;
                    double unitY = ye * rl;
                    double arcRadius = rxy / (2 * Math.Sin(turn * 0.5));
                    double centerX = xe * 0.5 - (arcRadius - bulge * rxy * 0.5) * unitY;

                    double startAngle = Math.Atan2(-(ye * 0.5 + (arcRadius - bulge * rxy * 0.5) * unitX),
                        -centerX);

                    // A negative turn yields a negative radius. Only its size is kept, while the
                    // sign of turn still sets the sweep direction.
                    if (arcRadius < 0)
                    {
                        arcRadius = -arcRadius;
                    }

                    ArcTo((float) arcRadius, (float) startAngle, (float) turn);
                    return;
                }

                position = new Point2d(position.X + scale * xe, position.Y + scale * ye);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void Emit(GlyphPathSink sink, bool updatePageDisplay)
            {
                // Passes the given sink to this plotter's Output.AppendGlyph.
                Output.AppendGlyph(sink, updatePageDisplay);
            }

            #endregion low level commands

            #region HANDY sub modules

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private void StartPath()
            {
                // Emits MoveTo at most once per stroke run, so consecutive lines join into one
                // subpath.
                if (moved)
                {
                    return;
                }
                moved = true;
                Output.MoveTo(position);
            }

            #endregion HANDY sub modules
        }

        /// <summary>
        /// State for RenderPath. Its AddPoint and Flush methods are bound as delegates and change
        /// these fields while the loop runs.
        /// </summary>
        private sealed class PathState
        {
            public double Scale;
            public List<double> Coords;
            public List<PointF> Points;
            public bool m_draw;
            public double OriginX;
            public double OriginY;
            public Graphics Graphics;
            public Pen Pen;
            public double Stretch;
            public double sin;
            public double cos;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void AddPoint(double x, double y)
            {
                // Points are kept only while the pen is down.
                if (!m_draw) { return; }

                // Scales, stretches X, rotates and offsets; Y enters with a minus sign, so upward
                // shape units go up on a GDI surface whose Y grows downward. With scale 0.5,
                // stretch 1, no rotation and origin (100, 200), point (4, 6) becomes (102, 197).
                x *= Scale * Stretch;
                y *= Scale;
                double tmpX = x * cos + y * sin + OriginX;
                double tmpY = x * sin - y * cos + OriginY;

                Coords.Add(tmpX);
                Coords.Add(tmpY);
                Points.Add(new PointF((float)tmpX, (float)tmpY));
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Flush()
            {
                // A polyline needs at least two points, so a lone pen-down point draws nothing.
                if (Points.Count > 1)
                {
                    Graphics.DrawLines(Pen, Points.ToArray());
                }
            }
        }

        /// <summary>
        /// End of shape.
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleEndOfShape(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // Consumes only the opcode byte and draws nothing. Run keeps going to the end of the
            // bytes, and a pending skip is left for the next command.
            return 1;
        }

        /// <summary>
        /// Pen down.
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandlePenDown(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // Under a pending skip the pen state stays as it is and the skip is used up.
            if (plotter.ConsumeSkip())
            {
                plotter.SetPenDown(true);
            }
            return 1;
        }

        /// <summary>
        /// Pen up.
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandlePenUp(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                plotter.SetPenDown(false);
            }
            return 1;
        }

        /// <summary>
        /// Divide next vectors by the signed parameter byte
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleDivideScale(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                // The parameter byte is read as signed, so 0xFE divides by -2. The command is two
                // bytes whether or not it runs.
                plotter.DivideScale((sbyte) geometry[(offset + 1)]);
            }
            return 2;
        }

        /// <summary>
        /// Multiply next vectors by the signed parameter byte
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleMultiplyScale(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                // Same layout as opcode 3. A parameter of 2 doubles later vector lengths and arc
                // radii until divided back.
                plotter.MultiplyScale((sbyte) geometry[(offset + 1)]);
            }
            return 2;
        }

        /// <summary>
        /// Push the current position
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandlePushPosition(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                plotter.PushPosition();
            }
            return 1;
        }

        /// <summary>
        /// Pop the current position
        /// </summary>
        /// <param name="plotter"></param>
        /// <param name="geometry"></param>
        /// <param name="offset"></param>
        /// <returns>command length in bytes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandlePopPosition(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                plotter.PopPosition();
            }
            return 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleSubshapeStart(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // Nesting is raised while the subshape runs, so CanBreak is false inside it. The
            // layout depends on the font: a Unifont font uses a two-byte big-endian code (3 bytes
            // total), other fonts a one-byte code (2 bytes), and a zero code byte selects the
            // 8-byte extended form.
            plotter.EnterNest();
            ShxFont shxFile = plotter.Font;
            ushort shapeCode;
            int commandSize;
            if (shxFile.FormatKind() == ShxFormat.Unifont)
            {
                // unicode for big fonts
                char codeU = Convert.ToChar((geometry[(offset + 1)] << 8) + geometry[(offset + 2)]);
                // The referenced glyph must exist even when the command is skipped, because the
                // lookup and its exception come before ConsumeSkip.
                StrokeGlyph subShape = shxFile.GetGlyphByCode(codeU);
                if (subShape == null)
                {
                    throw new Exception($"{StringTable.GetString(2286)}{codeU}{StringTable.GetString(2300)}{shxFile.FontName()}{StringTable.GetString(2312)}");
                }
                if (plotter.ConsumeSkip())
                {
                    // The subshape runs on this same plotter, continuing from its position, scale
                    // and pen state. Run throws if it leads back to a glyph already running.
                    subShape.Run(plotter);
                }
                commandSize = 3;
            }
            else if (geometry[(offset + 1)] != 0)
            {
                // ansi for non-big fonts
                char codeA = Convert.ToChar(geometry[(offset + 1)]);
                StrokeGlyph subShape = shxFile.GetGlyphByCode(codeA);
                if (subShape == null)
                {
                    throw new Exception($"{StringTable.GetString(2318)}{codeA}{StringTable.GetString(2332)}{shxFile.FontName()}{StringTable.GetString(2344)}");
                }
                if (plotter.ConsumeSkip())
                {
                    subShape.Run(plotter);
                }
                commandSize = 2;
            }
            else
            {
                // nested subshape definition
                shapeCode = (ushort) ((geometry[(offset + 2)] << 8) | geometry[(offset + 3)]);
                // The extended form reads its glyph code from the two bytes after the zero,
                // big-endian.
                var b = shxFile.GetGlyphByCode(shapeCode);
                if (b == null)
                {
                    throw new Exception($"{StringTable.GetString(2350)}{shapeCode}{StringTable.GetString(2364)}{shxFile.FontName()}");
                }
                if (plotter.ConsumeSkip())
                {
                    GlyphPlotter nestedPlotter = new GlyphPlotter(plotter);
                    byte nextByte = geometry[(offset + 4)];
                    byte pageCode2 = geometry[(offset + 5)];
                    float ox = (float) geometry[(offset + 6)] / (float) shxFile.Spacing();
                    float oy = (float) geometry[(offset + 7)] / (float) shxFile.Height();
                    // Emit gets the nested plotter's Output, which the copy constructor took from
                    // this plotter, and hands it to Output.AppendGlyph.
                    plotter.Emit(nestedPlotter.Output, false);
                }
                commandSize = 8;
            }
            plotter.ExitNest();
            return commandSize;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleDivider(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                // Opcode 8 holds one signed (x, y) pair: bytes 0xFE, 0x03 give LineBy(-2, 3).
                plotter.LineBy((sbyte) geometry[(offset + 1)], (sbyte) geometry[(offset + 2)]);
            }
            return 3;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandlesDividers(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // One ConsumeSkip covers the whole list, so a pending skip suppresses every pair while
            // the loop still walks to the terminator.
            bool draw = plotter.ConsumeSkip();
            int i = offset + 1;
            // Pairs end at (0, 0); a list without that terminator reads past the array and throws.
            while (geometry[i] != 0 || geometry[i + 1] != 0)
            {
                if (draw)
                {
                    plotter.LineBy((sbyte) geometry[i], (sbyte) geometry[i + 1]);
                }
                i += 2;
            }
            // Counts the opcode, the pairs and the terminator: for bytes 9, 1, 2, 0, 0 at offset
            // 0, i stops at 3 and the result is 5.
            return i - offset + 2;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleArc(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                // Layout: a radius byte, then an octant byte. Bits 4 to 6 give the start octant
                // and the low three bits the octant count, which is negative (clockwise) when the
                // top bit is set.
                int r = geometry[offset + 1]; // radius
                int octant = (geometry[offset + 2] >> 4) & 0x7; // start octant 0..7
                int s = (sbyte) geometry[offset + 2]; // sign byte
                int sz = s < 0 ? -(s & 0x7) : (s & 0x7); // [-7..+7] octants to sweep; sign indicates clockwision
                // A zero count means a full circle, and with the top bit set s & 7 is still 0, so
                // the sweep becomes +8 octants. 0x14 starts at octant 1 (45 degrees) and sweeps 4
                // octants (180 degrees); 0xA3 starts at octant 2 and sweeps -3.
                if (sz == 0)
                {
                    sz = 8; // 0 turns to 8
                }
                plotter.ArcTo(r, octant * (float) (Math.PI * 0.25),
                    sz * (float) (Math.PI * 0.25));
            }
            return 3;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleArcBulge(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                // Both offset bytes are multiplied by 0.003067962 and added to angles, so 128
                // gives about 0.3927. The radius is a 16-bit big-endian value: bytes 1, 0 give
                // 256.
                float rBulge = 0.003067962f * geometry[offset + 1]; // start offset
                float endBulge = 0.003067962f * geometry[offset + 2]; // end offset
                int r = (geometry[offset + 3] << 8) + geometry[offset + 4]; // radius
                int octant = (geometry[offset + 5] >> 4) & 0x7; // start octant 0..7
                int s = (sbyte) geometry[offset + 5]; // sign byte
                int sz = s < 0 ? -(s & 0x7) : (s & 0x7); // [-7..+7] octants to sweep; sign indicates clockwision

                float turn;
                float endTurn;
                // 0.7853982 is pi/4, one octant. Counterclockwise, the start moves forward by the
                // start offset and the sweep shrinks by it; with an end offset, one octant of the
                // count is replaced by that offset. Offsets 0 and octant byte 0x14 give turn pi/4
                // and endTurn pi.
                if (s >= 0)
                {
                    turn = 0.7853982f * octant + rBulge;
                    endTurn = endBulge == 0
                        ? sz * 0.7853982f - rBulge
                        : (sz - 1) * 0.7853982f - rBulge + endBulge;
                    // Keeps a counterclockwise sweep non-negative by adding a full turn; the
                    // clockwise branch below mirrors this.
                    if (endTurn < 0)
                    {
                        endTurn += 6.283185f;
                    }
                }
                else
                {
                    turn = 0.7853982f * octant - rBulge;
                    endTurn = endBulge == 0
                        ? sz * 0.7853982f + rBulge
                        : (sz + 1) * 0.7853982f + rBulge - endBulge;
                    if (endTurn > 0)
                    {
                        endTurn -= 6.283185f;
                    }
                }

                // A zero sweep calls nothing, so there is neither a stroke nor a position change.
                if (endTurn != 0)
                {
                    plotter.ArcTo(r, turn, endTurn);
                }
            }
            return 6;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleBulge(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            if (plotter.ConsumeSkip())
            {
                float a = (sbyte) geometry[(offset + 1)];
                float d = (sbyte) geometry[(offset + 2)];
                // The bulge byte is divided by 127, so 127 gives 1, a half circle, and -127 a half
                // circle on the other side. Bytes 10, 0, 127 draw a half circle ending 10 units
                // right, as traced in BulgeTo.
                float bulge = (sbyte) geometry[(offset + 3)] / 127.0f;
                plotter.BulgeTo(a, d, bulge);
            }
            return 4;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleBulges(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // Entries are three bytes, but the terminator is two zero bytes checked at the start
            // of an entry. For 13, 10, 0, 127, 0, 0 at offset 0, i stops at 4 and 6 bytes are
            // consumed.
            bool draw = plotter.ConsumeSkip();
            int i = offset + 1;
            while (geometry[i] != 0 || geometry[i + 1] != 0)
            {
                if (draw)
                {
                    float a = (sbyte) geometry[i];
                    float d = (sbyte) geometry[(i + 1)];
                    float bulge = (sbyte) geometry[i + 2] / 127.0f;
                    plotter.BulgeTo(a, d, bulge);
                }
                i += 3;
            }
            return i - offset + 2;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleFlagON_OneByteBlock(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // Outside vertical top-level mode, which covers every plotter built here, the next
            // command is skipped once. The flag itself consumes only its byte.
            if (!plotter.CanBreak())
            {
                plotter.skipOnce = true;
            }
            return 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int HandleReservedCode(GlyphPlotter plotter, byte[] geometry, int offset)
        {
            // Opcode 15 aborts the run with a message from the string table.
            throw new Exception(StringTable.GetString(2376));
        }

        #endregion commands
    }
}
#pragma warning restore 1591
