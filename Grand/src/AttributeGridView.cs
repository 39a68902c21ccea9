using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Grand
{
    /// <summary>
    /// Property grid over SelectedObject: one row per PropertyGridViewItem (name | value), groups
    /// and classes fold with a click on their name, a click on a value opens the inline editor.
    /// </summary>
    class AttributeGridView : UserControl
    {
        private PropertyGridViewItem mRoot;
        private readonly List<PropertyGridViewItem> mRows = new List<PropertyGridViewItem>();
        private readonly AttributeGridViewEditor mEditor;
        private int mSelected = -1;

        public AttributeGridView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            mEditor = new AttributeGridViewEditor();
            mEditor.Visible = false;
            Controls.Add(mEditor);
        }

        public object SelectedObject
        {
            get { return mRoot == null ? null : mRoot.DataObject; }
            set
            {
                EndEditor();
                mRoot = value == null ? null : new PropertyGridViewItem(value);
                mSelected = -1;
                LoadRows();
            }
        }

        private int RowHeight
        {
            get { return Font.Height + 6; }
        }

        private void LoadRows()
        {
            mRows.Clear();
            if (mRoot != null) mRoot.GetRow(mRows);
            Invalidate();
        }

        private Rectangle ValueRect(int i)
        {
            int w = Width / 2;
            return new Rectangle(w, i * RowHeight, Width - w, RowHeight);
        }

        /// <summary>
        /// Commits and closes the inline editor.
        /// </summary>
        internal void EndEditor()
        {
            mEditor.EndEdit(false);
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the rows (their number may have changed) and reopens the selected row.
        /// </summary>
        internal void SeleRow()
        {
            LoadRows();
            if (mSelected >= mRows.Count) mSelected = mRows.Count - 1;
            if (mSelected >= 0 && !mRows[mSelected].IsGroup)
                mEditor.Begin(ValueRect(mSelected), mRows[mSelected]);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!mEditor.EndEdit(true)) return;
            int i = e.Y / RowHeight;
            if (i < 0 || i >= mRows.Count) return;
            mSelected = i;
            PropertyGridViewItem row = mRows[i];
            if (row.CanFold && (row.IsGroup || e.X < Width / 2))
            {
                row.Fold = !row.Fold;
                LoadRows();
            }
            else if (!row.IsGroup)
            {
                mEditor.Begin(ValueRect(i), row);
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int h = RowHeight, w = Width / 2;
            using (Font bold = new Font(Font, FontStyle.Bold))
            using (Brush select = new SolidBrush(Color.FromArgb(204, 232, 255)))
            using (Pen line = new Pen(Color.FromArgb(225, 225, 225)))
            {
                for (int i = 0; i < mRows.Count; i++)
                {
                    PropertyGridViewItem row = mRows[i];
                    Rectangle r = new Rectangle(0, i * h, Width, h);
                    if (i == mSelected) g.FillRectangle(select, r);
                    int indent = row.IsSon ? 24 : 12;
                    if (row.CanFold)
                        g.DrawString(row.Fold ? "-" : "+", Font, Brushes.Black, indent - 12, r.Y + 3);
                    if (row.IsGroup)
                    {
                        g.DrawString(row.Name, bold, Brushes.Black, indent, r.Y + 3);
                    }
                    else
                    {
                        TextRenderer.DrawText(g, row.Name, Font, new Rectangle(indent, r.Y, w - indent, h), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                        TextRenderer.DrawText(g, row.GetValueString(), Font, new Rectangle(w + 4, r.Y, Width - w - 4, h), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                        g.DrawLine(line, w, r.Y, w, r.Bottom);
                    }
                    g.DrawLine(line, 0, r.Bottom - 1, Width, r.Bottom - 1);
                }
            }
        }
    }
}
