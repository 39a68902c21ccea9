using System;
using System.Drawing;
using System.Windows.Forms;
using Grand;

namespace Forming.SHX
{
    /// <summary>
    /// In-place editor of a figure's text, opened by a double-click on it. The figure is hidden
    /// while the edited copy is shown; End hands the new text to the figure's ReceiveInput.
    /// </summary>
    public class EditTextBox
    {
        Figure mFigure;
        fText mText;
        string mEdit;
        string mValue;
        int mCaret;
        int mAnchor;

        public EditTextBox(Figure f, fText t, string edit)
        {
            mFigure = f;
            mText = t;
            mEdit = edit;
            mValue = t.Text ?? "";
            mCaret = mAnchor = mValue.Length;
            mFigure.m_mode |= FigureMode.Cancel;
        }

        public string Text { get { return mValue; } }

        float Gap { get { return 0.2f * mText.Height; } }

        WORDROW[] Rows
        {
            get { return TextType.InsideTextType.GetWORDS(mValue == "" ? " " : mValue, mText.Height); }
        }

        /// <summary>Text space to world, as the monitors place text.</summary>
        MatrixF Matrix
        {
            get
            {
                MatrixF m = MatrixF.Rotation(-mText.Angle);
                m *= MatrixF.Scale(mText.Xscale, 1);
                m *= MatrixF.Translation(mText.Point.X, mText.Point.Y);
                return m;
            }
        }

        /// <summary>Bottom of the first row and left end of row i in text space.</summary>
        void RowOrigin(WORDROW[] rows, int i, out float x, out float y)
        {
            float size = mText.Height;
            float len = size * rows.Length + Gap * (rows.Length - 1);
            int al = mText.Alignment;
            y = (al & (int)TextLayout.VerticalCenter) > 0 ? len / 2 - size :
                (al & (int)TextLayout.Bottom) > 0 ? -size : len - size;
            y -= i * (size + Gap);
            x = (al & (int)TextLayout.HorizonalCenter) > 0 ? -rows[i].Width / 2 :
                (al & (int)TextLayout.Right) > 0 ? -rows[i].Width : 0;
        }

        /// <summary>Row and column of a caret index into the text.</summary>
        void RowCol(int index, out int row, out int col)
        {
            row = 0; col = 0;
            for (int i = 0; i < index && i < mValue.Length; i++)
            {
                if (mValue[i] == '\n') { row++; col = 0; }
                else if (mValue[i] != '\r') col++;
            }
        }

        /// <summary>Caret index nearest to a world point, or -1 when the point is off the text.</summary>
        int HitIndex(Pointf pt, bool anywhere)
        {
            // Back to text space: undo the move, the x scale and the rotation.
            Vectorf v = pt - mText.Point;
            v.X /= mText.Xscale;
            Pointf p = MatrixF.Rotation(mText.Angle) * new Pointf(v.X, v.Y);
            WORDROW[] rows = Rows;
            float size = mText.Height;
            int index = 0;
            for (int i = 0; i < rows.Length; i++)
            {
                float x, y;
                RowOrigin(rows, i, out x, out y);
                bool last = i == rows.Length - 1;
                if (p.Y >= y - Gap || last)
                {
                    if (!anywhere && (p.Y < y - Gap || p.Y > y + size + Gap || p.X < x - size || p.X > x + rows[i].Width + size)) return -1;
                    int col = 0;
                    int n = mValue == "" ? 0 : rows[i].Text.Length;
                    while (col < n && x + (rows[i].Offsets[col] + rows[i].Offsets[col + 1]) / 2 < p.X) col++;
                    return Math.Min(index + col, mValue.Length);
                }
                index += rows[i].Text.Length + 1;
                if (index <= mValue.Length && mValue[index - 1] == '\r') index++;
            }
            return -1;
        }

        /// <summary>
        /// A click on the text places the caret; a click elsewhere returns false.
        /// </summary>
        public bool MouseDown(Pointf pt)
        {
            int i = HitIndex(pt, false);
            if (i < 0) return false;
            mCaret = mAnchor = i;
            return true;
        }

        /// <summary>Dragging with the left button extends the selection.</summary>
        public void MouseMove(Pointf pt)
        {
            int i = HitIndex(pt, true);
            if (i >= 0) mCaret = i;
        }

        public void Draw(Monitor g)
        {
            WORDROW[] rows = Rows;
            MatrixF m = Matrix;
            float size = mText.Height;
            g.SetColor(mFigure.Color);
            g.DrawText(mValue, mText.Point, size, mText.Angle, mText.Alignment, mText.Xscale);
            // The selection is boxed row by row; the caret is a bar one text height tall.
            int s = Math.Min(mCaret, mAnchor), e = Math.Max(mCaret, mAnchor);
            int sr, sc, er, ec, cr, cc;
            RowCol(s, out sr, out sc);
            RowCol(e, out er, out ec);
            RowCol(mCaret, out cr, out cc);
            g.SetColor(Color.FromArgb(0, 127, 255));
            for (int i = sr; i <= er && s != e; i++)
            {
                float x, y;
                RowOrigin(rows, i, out x, out y);
                float x1 = x + rows[i].Offsets[i == sr ? sc : 0];
                float x2 = x + rows[i].Offsets[i == er ? ec : rows[i].Text.Length];
                g.DrawPolyline(new Pointf[] { m * new Pointf(x1, y), m * new Pointf(x2, y),
                    m * new Pointf(x2, y + size), m * new Pointf(x1, y + size) }, 0, true);
            }
            float cx, cy;
            RowOrigin(rows, cr, out cx, out cy);
            cx += rows[cr].Offsets[Math.Min(cc, rows[cr].Text.Length)];
            g.DrawLine(m * new Pointf(cx, cy - Gap / 2), m * new Pointf(cx, cy + size + Gap / 2));
        }

        void Replace(string t)
        {
            int s = Math.Min(mCaret, mAnchor), e = Math.Max(mCaret, mAnchor);
            mValue = mValue.Substring(0, s) + t + mValue.Substring(e);
            mCaret = mAnchor = s + t.Length;
        }

        string Selected
        {
            get
            {
                int s = Math.Min(mCaret, mAnchor), e = Math.Max(mCaret, mAnchor);
                return mValue.Substring(s, e - s);
            }
        }

        public void KeyDown(KeyValue k)
        {
            if (k == KeyValue.PASTE)
            {
                if (Clipboard.ContainsText()) Replace(Clipboard.GetText().Replace("\r\n", "\n"));
                return;
            }
            if (Selected == "") return;
            Clipboard.SetText(Selected);
            if (k == KeyValue.CUT) Replace("");
        }

        /// <summary>
        /// Typed characters (WM_CHAR) and the caret keys (WM_KEYDOWN); true when the text or caret
        /// changed and the view needs drawing.
        /// </summary>
        public bool InputText(ref Message m, Keys key)
        {
            if (m.Msg == 258)// WM_CHAR
            {
                char c = (char)m.WParam;
                if (c == '\b')
                {
                    if (mCaret == mAnchor && mCaret > 0) mAnchor = mCaret - 1;
                    Replace("");
                }
                else if (c == '\r') Replace("\n");
                else if (c < ' ') return false;
                else Replace(c.ToString());
                m.Msg = 0;
                return true;
            }
            if (m.Msg == 256)// WM_KEYDOWN
            {
                Keys k = (Keys)(int)m.WParam & Keys.KeyCode;
                bool shift = (key & Keys.Shift) != 0;
                if (k == Keys.Delete)
                {
                    if (mCaret == mAnchor && mCaret < mValue.Length) mAnchor = mCaret + 1;
                    Replace("");
                }
                else if (k == Keys.Left) mCaret = Math.Max(0, mCaret - 1);
                else if (k == Keys.Right) mCaret = Math.Min(mValue.Length, mCaret + 1);
                else if (k == Keys.Home) mCaret = 0;
                else if (k == Keys.End) mCaret = mValue.Length;
                else return false;
                if (!shift && k != Keys.Delete) mAnchor = mCaret;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the figure again; with ok the edited text goes to the figure, recorded for undo.
        /// </summary>
        public void End(Forming form, bool ok)
        {
            mFigure.m_mode &= unchecked((byte)~FigureMode.Cancel);
            if (!ok || mValue == mText.Text) return;
            form.Revokes.AddModify(form.Target.Transform, mFigure);
            if (!mFigure.I_ReceiveInput(mEdit, mValue)) form.Revokes.Pop();
        }
    }
}
