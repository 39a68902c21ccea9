/*
 * Edits a text string in place on the drawing canvas. It holds the text, an anchor index and a
 * caret index that bound the selection, and the placement (origin, height, rotation, width factor,
 * justification). Windows character messages and edit commands change the text and selection
 * through InsertString and Remove. Mouse points are turned into text-local coordinates and mapped
 * to a character index. GetTextBound lays out glyph advances and line starts, and hit testing,
 * caret placement and DrawText all rely on it. CompleteEdit hands the result either to the target
 * entity, returning an undo record, or to a pending prompt.
 */
using System;
using System.Windows.Forms;
using App.StrokeFonts;
using GlInteropWrappers;
using Grand;
using TextCapture;
using TextFiltering;

namespace Snow.Operations
{
    internal class InPlaceTextEditor
    {
        internal Entity TargetEntity;

        internal object Payload;

        internal Point3d Origin;

        internal double TextHeight;

        internal double Rotation;

        internal double WidthFactor;

        internal int Justification;

        internal System.Drawing.Color TextColor;

        /// <summary>
        /// Passed to RepeatTextFilter when the target entity is drawn in DrawEntity.
        /// </summary>
        internal int ColorIndex = -1;

        internal bool IsMultiline;

        internal string textValue = "";
        internal string originalText = "";

        /// <summary>
        /// The two ends of the selection, in either order; equal values mean a plain caret. Each
        /// method that uses them first sorts them into a start and an end.
        /// </summary>
        internal int AnchorIndex;
        internal int CaretIndex;

        /// <summary>
        /// When false, Enter is not turned into a line break and the message is left unhandled.
        /// </summary>
        internal bool AllowsNewLine = true;

        internal bool IsActive = true;

        /// <summary>
        /// Set only by the prompt constructor. CompleteEdit writes the result into it when there is
        /// no target entity.
        /// </summary>
        private PromptResult prompt;

        internal string GetText()
        {
            return textValue;
        }

        internal void SetText(string value)
        {
            textValue = value;
        }

        public InPlaceTextEditor(Entity text, TextCapturer textForm)
        {
            // Line breaks are edited as the '\n' the drawing and GetTextBound break lines at, and
            // handed back so.
            originalText = textForm.capturedText.Replace("\r\n", "\n");
            textValue = originalText;
            Payload = textForm.textObject;
            // The captured position is rotated about Z by the negative of textForm.BaseScale
            // before it is used as the origin.
            Origin = Matrax3d.CreateRotate(Vector3d.ZAxis, -textForm.BaseScale) * textForm.textPosition;
            TextHeight = textForm.textHeight;
            Rotation = textForm.textAngle;
            WidthFactor = textForm.textSpacing;
            Justification = textForm.textAlignment;
            TextColor = System.Drawing.Color.FromArgb((int)textForm.colorRed, (int)textForm.colorGreen, (int)textForm.colorBlue);
            ColorIndex = textForm.stringCount;
            IsMultiline = textForm.isMultiLine;

            TargetEntity = text;
            // The entity stays shown while editing and is hidden again by CompleteEdit.
            TargetEntity.Visible = true;
            AnchorIndex = 0;
            // With the anchor at 0 and the caret at the end, the whole existing text starts out
            // selected.
            CaretIndex = GetText().Length;
        }

        /// <summary>
        /// 一般的文字输入
        /// </summary>
        /// <param name="prompt"></param>
        /// <param name="position"></param>
        /// <param name="height"></param>
        public InPlaceTextEditor(PromptResult prompt, Point3d position, double height)
        {
            this.prompt = prompt;
            originalText = "";
            textValue = "";
            Payload = null;
            Origin = position;
            TextHeight = height;
            Rotation = 0;
            WidthFactor = 0.7;
            Justification = 0;
            TextColor = System.Drawing.Color.White;
            ColorIndex = 0;
            IsMultiline = false;
            TargetEntity = null;
            AnchorIndex = 0;
            CaretIndex = GetText().Length;
        }

        public bool PreProcessMessage(ref Message msg, Keys keyData)
        {
            // 0x0286 is WM_IME_CHAR, a character composed by the input method; WParam holds a code
            // point. Setting Msg to 0 (WM_NULL) makes the message inert when passed on, and
            // returning true reports it as consumed.
            if (msg.Msg == 0x0286)
            {
                string str = char.ConvertFromUtf32((int)msg.WParam);
                InsertString(str);
                msg.Msg = 0x00;
                return true;
            }
            else if (msg.Msg == 0x102)
            {
                char c = (char)msg.WParam.ToInt32();

                if (c == '\r' && AllowsNewLine)
                {
                    InsertString(Environment.NewLine);
                    msg.Msg = 0x00;
                    return true;
                }
                else if (c == (char)8)
                {
                    msg.Msg = 0x00;
                    Remove();
                    return true;
                }
                else if (char.IsNumber(c) || char.IsLetter(c) || char.IsSymbol(c) || char.IsPunctuation(c) || c == ' ')
                {
                    string s = char.ConvertFromUtf32(c).ToString();
                    InsertString(s);
                    msg.Msg = 0x00;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the selection with s and leaves a caret just after the insert. For example,
        /// text "abcd" with anchor 3 and caret 1 gives start 1 and end 3. Remove deletes "bc" to
        /// give "ad", then "X" is inserted at 1 to give "aXd", with the caret at 2.
        /// </summary>
        private void InsertString(string s)
        {
            int start = AnchorIndex;
            int count = CaretIndex;
            if (count < start)
            {
                count = AnchorIndex;
                start = CaretIndex;
            }
            // On empty text the indices are ignored and s becomes the whole text.
            if (string.IsNullOrEmpty(GetText()))
            {
                SetText(s);
                CaretIndex = AnchorIndex = s.Length;
            }
            else
            {
                if (start != count)
                {
                    // Remove sorts the same indices, so the deletion begins at start and the
                    // insert below lands where the selection began.
                    Remove();
                }
                SetText(GetText().Insert(start, s));
                AnchorIndex = CaretIndex = start + s.Length;
            }
        }

        /// <summary>
        /// Delete
        /// </summary>
        private void Remove()
        {
            // With a plain caret, deletes the character before it, as Backspace does. With a
            // selection, deletes the selected range, clamping its end to the text length. Either
            // way, the result is a caret.
            int start = AnchorIndex;
            int count = CaretIndex;
            if (count < start)
            {
                count = AnchorIndex;
                start = CaretIndex;
            }
            // A caret at index 0 has nothing before it, so nothing is removed.
            if (start == 0 && count == 0)
            {
                return;
            }
            if (start == count)
            {
                // For example, text "abc" with the caret at 2 moves the caret to 1 and removes
                // 'b', giving "ac".
                AnchorIndex = CaretIndex = AnchorIndex - 1;
                SetText(GetText().Remove(AnchorIndex, 1));
            }
            else
            {
                if (count > GetText().Length)
                {
                    count = GetText().Length;
                }
                SetText(GetText().Remove(start, count - start));
                AnchorIndex = CaretIndex = start;
            }
        }

        internal void SelectAll()
        {
            AnchorIndex = 0;
            CaretIndex = textValue.Length;
        }

        /// <summary>
        /// 37 and 39 are the Windows Left and Right virtual-key codes; 1, 2 and 3 are the copy,
        /// paste and cut commands chosen by the caller. Returns true for arrows and for a non-empty
        /// paste. Copy and cut return false even when they run.
        /// </summary>
        public bool HandleEditCommand(int keyCode)
        {
            int start = AnchorIndex;
            int count = CaretIndex;
            if (count < start)
            {
                count = AnchorIndex;
                start = CaretIndex;
            }

            //left
            if (keyCode == 37)
            {
                // Both arrows collapse any selection around its lower end. Left moves one before
                // it, right moves one after it, and the result is kept between 0 and the text
                // length.
                if (start > 0)
                {
                    start--;
                }
                AnchorIndex = CaretIndex = start;
                return true;
            }
            //right
            else if (keyCode == 39)
            {
                if (start < GetText().Length)
                {
                    start++;
                }
                AnchorIndex = CaretIndex = start;
                return true;
            }
            else if (keyCode == 1)//copy
            {
                // Only a non-empty selection is copied; otherwise the clipboard is left alone.
                if (count > start)
                {
                    Clipboard.Clear();
                    Clipboard.SetText(GetText().Substring(start, count - start));
                }
            }
            else if (keyCode == 2)//paste
            {
                var content = Clipboard.GetText();
                if (!string.IsNullOrEmpty(content))
                {
                    InsertString(content);
                    return true;
                }
            }
            else if (keyCode == 3)//cut
            {
                if (count > start)
                {
                    Clipboard.Clear();
                    Clipboard.SetText(GetText().Substring(start, count - start));
                    Remove();
                }
            }
            return false;
        }

        public void DrawEntity(Geometry g)
        {
            if (TargetEntity != null)
            {
                // The original entity is drawn through a filter with ColorIndex and the entity's
                // colour, then the edited text is drawn over it.
                RepeatTextFilter filter = new RepeatTextFilter(g, ColorIndex);
                filter.SetColor(TargetEntity.Color);
                TargetEntity.Draw(filter);
            }
            DrawText(g);
        }

        /// <summary>
        /// Hides the entity. If the edit is accepted and the text changed, an undo record is built
        /// before the entity receives the translated text and Payload. That record is returned only
        /// when ReceiveInput succeeds; every other path returns null. With no entity, a pending
        /// prompt is completed, and it gets OK and the string only when accepted and the text is
        /// not blank.
        /// </summary>
        public RevokeModify CompleteEdit(bool accept)
        {
            if (TargetEntity != null)
            {
                TargetEntity.Visible = false;
                if (accept && originalText != textValue)
                {
                    RevokeModify modify = new RevokeModify(TargetEntity);
                    bool result = TargetEntity.ReceiveInput(TranslateText(textValue), Payload);
                    if (result)
                    {
                        TargetEntity.Created();
                        return modify;
                    }
                    return null;
                }
            }
            else if (prompt != null)
            {
                if (accept && !string.IsNullOrWhiteSpace(textValue))
                {
                    prompt.status = PromptStatus.OK;
                    prompt.stringValue = TranslateText(textValue);
                }
                prompt.Complete();
            }
            return null;
        }

        #region 选择标注，移动标注特性

        /// <summary>
        /// Moves p into text-local coordinates by subtracting the origin's X and Y and undoing the
        /// rotation; p stays changed for the caller. Then reports whether p lies inside the padded
        /// text box.
        /// </summary>
        private bool WorldPoint2LineText(ref Point3d p)
        {
            p.X -= Origin.X;
            p.Y -= Origin.Y;

            Matrax3d matrax = Matrax3d.CreateRotate(new Vector3d(0, 0, 1), -Rotation);
            p = matrax * p;

            StrokeGlyph[] dc;
            double[] length;
            Point2d[] renL;
            Bound2d b = GetTextBound(out dc, out length, out renL);
            return b.Contain(p.To2d());
        }

        public bool HitTest(Point3d p)
        {
            return WorldPoint2LineText(ref p);
        }

        /// <summary>
        /// Returns false when the point hits the text and the caret is placed there, collapsing the
        /// selection. Returns true when the point misses.
        /// </summary>
        public bool SetCaretByPoint(Point3d p)
        {
            if (WorldPoint2LineText(ref p))
            {
                AnchorIndex = CaretIndex = GetIndex(p);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the anchor and moves only the caret, so repeated calls during a drag grow the
        /// selection. Returns whether the point hit the text.
        /// </summary>
        public bool ExtendSelectionTo(Point3d p)
        {
            if (WorldPoint2LineText(ref p))
            {
                CaretIndex = GetIndex(p);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Walks the glyphs from the first line start, returning the first character on the point's
        /// line whose advance midpoint is right of the point. With two advances of 2 starting at x0
        /// = 0, p.X = 1.5 skips index 0 (not below 1) and returns 1 (below 2 + 1). A point over a
        /// glyph's right half therefore yields the index after it.
        /// </summary>
        private int GetIndex(Point3d p)
        {
            if (GetText() == null || GetText().Length == 0)
            {
                return 0;
            }
            StrokeGlyph[] dc;
            double[] length;
            Point2d[] renL;
            GetTextBound(out dc, out length, out renL);
            if (dc == null)
            {
                return 0;
            }

            double x0 = renL[0].X;
            double y0 = renL[0].Y;
            int count = 1;//换行计数

            for (int i = 0; i < dc.Length; i++)
            {
                StrokeGlyph ch = dc[i];
                if (IsMultiline && ch.Character == '\n')
                {
                    // A point still at this line's height returns the break's index, the end of
                    // the line. Otherwise the walk moves down 1.2 × height to the next line's
                    // start in renL.
                    if (p.Y > (y0 - TextHeight * 0.15))
                    {
                        return i;
                    }
                    else
                    {
                        y0 -= TextHeight * 1.2;
                        x0 = renL[count++].X;
                    }
                }
                else
                {
                    if (p.Y > (y0 - TextHeight * 0.15) && p.X < (x0 + length[i] * 0.5))
                    {
                        return i;
                    }
                    x0 += length[i];
                }
            }
            // A point past the last glyph puts the caret after the end.
            return GetText().Length;
        }

        /// <summary>
        /// 将内部传入的"%%130"字符解释位真正的字符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string TranslateText(string text)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // A '%' needs at least two more characters to start an escape, and the numeric
                // form needs four.
                if (c == '%' && i <= text.Length - 3)
                {
                    if (text[i + 1] == '%')
                    {
                        if (i <= text.Length - 5 &&
                            text[i + 2] == '1' &&
                            text[i + 3] == '3' &&
                            text[i + 4] >= '0' &&
                            text[i + 4] <= '8')
                        {
                            int ct = 130 + (text[i + 4] - '0');
                            sb.Append((char)ct);
                            i+=4;
                        }
                        else if(text[i+2]== 'P')
                        {
                            sb.Append('±');
                            i += 2;
                        }
                        else
                        {
                            // Only the first '%' is copied here. The second one is examined on the
                            // next pass as a possible escape start.
                            sb.Append(c);
                        }
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        #endregion

        #region 绘制部分

        /// <summary>
        /// Lays out the text at its local origin. dc gets each character's glyph, length gets its
        /// advance at TextHeight and WidthFactor, and renL gets the left start of each line after
        /// justification. In multiline mode each '\n' drops the next line by 1.2 × TextHeight.
        /// Returns the box around all the lines, padded by 0.15 × height on every side.
        /// </summary>
        private Bound2d GetTextBound(
            out StrokeGlyph[] dc,
            out double[] length,
            out Point2d[] renL)
        {
            dc = null;
            length = null;
            // One slot per character plus one, which is enough for every line even when every
            // character is a break.
            renL = new Point2d[textValue.Length + 1];
            int ll = 0;
            double xmax = 0;
            if (textValue.Length > 0)
            {
                dc = new StrokeGlyph[textValue.Length];
                length = new double[textValue.Length];

                for (int i = 0; i < textValue.Length; i++)
                {
                    char c = textValue[i];
                    dc[i] = Rain.TextStyle.Default.GetGlyph(c);
                    length[i] = dc[i].GetAdvance(TextHeight, WidthFactor);
                }
            }
            double x0 = 0;
            double y = 0;
            double hh = TextHeight * 1.2;

            if (dc != null)
            {
                for (int i = 0; i < dc.Length; i++)
                {
                    if (IsMultiline && dc[i].Character == '\n')
                    {
                        // For now renL holds each line's width and baseline Y; the loop below
                        // turns the width into a start X.
                        renL[ll++] = new Point2d(x0, y);

                        y -= hh;
                        xmax = Math.Max(xmax, x0);
                        x0 = 0;
                        continue;
                    }
                    x0 += length[i];
                }
                xmax = Math.Max(xmax, x0);
                renL[ll++] = new Point2d(x0, y);
            }

            double xx = 0;
            double yy = 0;
            // dh is the block height: one text height plus the drop of every later line. For
            // example, height 2 with two lines gives y = -2.4 and dh = 4.4.
            double dh = TextHeight - y;
            // Bits 0–1 set horizontal alignment and bits 2–3 set vertical alignment: 0 is
            // left/bottom, 1 is center/middle, 2 is right/top. A value of 3 takes the left and
            // bottom branches.
            int align = Justification & 0x03;
            int valign = (Justification >> 2) & 0x03;
            //x which side ,0;1;2=left;center;right
            if (align == 1)
            {
                xx = -xmax * 0.5;
            }
            else if (align == 2)
            {
                xx = -xmax;
            }
            //y which site bottom:0,middle,top=2
            if (valign == 1)
            {
                yy = -dh * 0.5;
                // y becomes the shift added to each baseline. For height 2 with two lines: middle
                // gives yy = -2.2 and a shift of 0.2, so the first line spans 0.2 to 2.2 and the
                // second starts at -2.2.
                y = dh * 0.5 - TextHeight;
            }
            else if (valign == 2)
            {
                yy = -dh;
                y = -TextHeight;
            }
            else
            {
                // Bottom alignment puts the last line's baseline at 0. In the two-line example the
                // shift is 2.4, so the first line sits at 2.4 and its top reaches dh = 4.4.
                y = -y;
            }

            for (int i = 0; i < ll; i++)
            {
                Point2d ppl = renL[i];
                if (align == 1)
                {
                    // A line of width w starts at -xmax/2 + (xmax - w)/2. With xmax 10 and w 4
                    // that is -5 + 3 = -2, so the line spans -2 to 2.
                    ppl.X = xx + (xmax - ppl.X) * 0.5;
                }
                else if (align == 2)
                {
                    // Right alignment gives -w, so every line ends at X = 0.
                    ppl.X = xx + (xmax - ppl.X);
                }
                else
                {
                    ppl.X = xx;
                }
                ppl.Y = ppl.Y + y;
                renL[i] = ppl;
            }

            double ex = TextHeight * 0.15;
            return new Bound2d(new Point2d(xx - ex, yy - ex), new Point2d(xx + xmax + ex, yy + dh + ex));
        }

        /// <summary>
        /// 一般的文字绘制
        /// </summary>
        /// <param name="g"></param>
        private void DrawText(Geometry g)
        {
            int startI = AnchorIndex;
            int endI = CaretIndex;
            if (endI < startI)
            {
                endI = AnchorIndex;
                startI = CaretIndex;
            }

            StrokeGlyph[] dc;
            double[] length;
            Point2d[] renL;
            Bound2d b = GetTextBound(out dc, out length, out renL);

            g.PushMatrix();
            g.Translated(Origin);
            g.Rotated(new Vector3d(0, 0, 1), Rotation);

            g.SetColor(System.Drawing.Color.White);
            g.DrawLine(new Point2d(b.X1, b.Y1), new Point2d(b.X2, b.Y1));
            g.DrawLine(new Point2d(b.X2, b.Y1), new Point2d(b.X2, b.Y2));
            g.DrawLine(new Point2d(b.X2, b.Y2), new Point2d(b.X1, b.Y2));
            g.DrawLine(new Point2d(b.X1, b.Y2), new Point2d(b.X1, b.Y1));

            // With empty text only the box is drawn. The matrix is popped here so that every
            // PushMatrix is still matched.
            if (dc == null)
            {
                g.PopMatrix();
                return;
            }

            double x0 = renL[0].X;
            double y0 = renL[0].Y;

            double tiplen = Double.NaN;
            double tipmin = 0;
            int count = 1;
            for (int i = 0; i < dc.Length; i++)
            {
                StrokeGlyph ch = dc[i];

                if (startI == endI && startI == i)
                {
                    double tipy = TextHeight * 0.1;
                    // The caret bar sits a tenth of the glyph's advance to the left of the glyph
                    // and extends a tenth of the height above and below it.
                    var tipX = length[i] * 0.1;
                    g.SetColor(System.Drawing.Color.White);
                    g.DrawLine(
                        x0 - tipX, y0 - tipy,
                        x0 - tipX, y0 + TextHeight + tipy);
                }

                if (IsMultiline && ch.Character == '\n')
                {
                    // The pending band is drawn at each line break, so every line gets its own
                    // band before x0 and y0 move to the next line.
                    if (!double.IsNaN(tiplen))
                    {
                        drawTip(tipmin, y0, tiplen);
                        tiplen = double.NaN;
                    }
                    x0 = renL[count].X;
                    y0 = renL[count].Y;

                    count++;
                }
                else
                {
                    g.SetColor(TextColor);

                    ch.DrawPoint(new Point2d(x0, y0), TextHeight, WidthFactor);
                    // Selection covers indices from start up to, but not including, end. Its band
                    // begins at the first selected glyph on the line.
                    if (startI != endI && i >= startI && i < endI)
                    {
                        if (double.IsNaN(tiplen))
                        {
                            tipmin = x0;
                            tiplen = 0;
                        }
                        tiplen += length[i];
                    }
                    x0 += length[i];
                }
            }
            if (!Double.IsNaN(tiplen))
            {
                drawTip(tipmin, y0, tiplen);
            }
            // A caret at or past the end is drawn where the last glyph's advance finished.
            if (startI == endI && startI >= dc.Length)
            {
                var tipy = TextHeight * 0.1;
                g.SetColor(System.Drawing.Color.White);
                g.DrawLine(
                        x0, y0 - tipy,
                        x0, y0 + TextHeight + tipy);
            }
            g.PopMatrix();
        }

        /// <summary>
        /// Fills a half-transparent blue quad len wide, from baseline y up 1.2 × height, using
        /// direct OpenGL calls inside DrawText's matrix. Blending is enabled only for this quad.
        /// </summary>
        private void drawTip(double x, double y, double len)
        {
            // A zero-width run, such as glyphs with no advance, draws nothing.
            if (len == 0)
            {
                return;
            }
            double y0 = y + TextHeight * 1.2;
            OpenGlInterop.GlEnable(OpenGlInterop.GL_BLEND);
            OpenGlInterop.GlColor4d(0, 0, 255, 0.5);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
            OpenGlInterop.GlVertex2d(x, y);
            OpenGlInterop.GlVertex2d(x, y0);
            OpenGlInterop.GlVertex2d(x + len, y0);
            OpenGlInterop.GlVertex2d(x + len, y);
            OpenGlInterop.GlEnd();
            OpenGlInterop.GlDisable(OpenGlInterop.GL_BLEND);
        }

        #endregion
    }
}
