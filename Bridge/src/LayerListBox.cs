/*
 * An owner-drawn list box whose items each carry their own IsSelect flag, kept apart from the
 * ListBox's built-in selection. Double-clicking an item flips that flag and repaints the control.
 * OnDrawItem paints the focused row light gray with larger text, flagged rows sky blue and all
 * other rows white, each with an icon and one line of text. SelectData collects the model of every
 * flagged item, and ClearData unsets every flag. Every entry in Items must be a LayerListBoxItem,
 * because each member casts to it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Bridge
{
    /// <summary>
    /// 自定义的图层ListBox
    /// </summary>
    class LayerListBox : ListBox
    {
        /// <summary>
        /// 获取被选中的项
        /// </summary>
        internal LayerArray SelectData
        {
            get
            {
                // Each get builds a new LayerArray with GroupType 2, so adding to the result never
                // adds items to the list box.
                LayerArray rs = new LayerArray();
                rs.GroupType = 2;
                foreach (var item in Items)
                {
                    LayerListBoxItem i = (LayerListBoxItem)item;
                    if (i.IsSelect) ((List<BaseData>)rs).Add(i.model);
                }
                return rs;
            }
        }
        /// <summary>
        /// 初始化ListBox
        /// </summary>
        public LayerListBox() : base()
        {
            // Without an owner-draw mode the ListBox paints items itself and OnDrawItem is never
            // called.
            DrawMode = DrawMode.OwnerDrawVariable;
        }
        /// <summary>
        /// 绘制要显示的图层
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An empty list returns before any background is painted.
            if (Items == null || Items.Count == 0) return;
            e.DrawBackground();
            e.DrawFocusRectangle();
            // Index -1 occurs when the box has focus but no items, so only the background and
            // focus rectangle are drawn.
            if (e.Index == -1) return;
            Graphics gs = e.Graphics;
            Rectangle fa = e.Bounds;
            LayerListBoxItem lb = (LayerListBoxItem)Items[e.Index];
            Rectangle rg = new Rectangle(fa.Left, fa.Top, fa.Width, fa.Height);
            gs.FillRectangle(Brushes.White, rg);
            Font t = new Font("微软雅黑", 9);
            // The built-in selection is checked before the IsSelect flag, so an item that is both
            // selected and flagged is painted gray, not sky blue.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                t = new Font("微软雅黑", 11);
                gs.FillRectangle(Brushes.LightGray, rg);
            }
            else if (lb.IsSelect)
            {
                gs.FillRectangle(Brushes.SkyBlue, rg);
            }
            // Newlines become spaces so that multi-line names stay on one row; the text starts 23
            // px to the right to leave room for the 14×14 icon drawn at x = 3.
            TextRenderer.DrawText(gs, lb.Text.Replace('\n', ' '), t, new Rectangle(fa.Left + 23, fa.Top, fa.Width, fa.Height), Color.Black, TextFormatFlags.VerticalCenter);
            gs.DrawImage(lb.DrawImg, new Rectangle(3, fa.Top + 3, 14, 14));
        }
        /// <summary>
        /// 响应鼠标移动的事件
        /// </summary>
        /// <param name="e">鼠标参数</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The cursor becomes a hand over any item and the default arrow over empty space.
            int index = IndexFromPoint(e.Location);
            if (index == -1)
            {
                Cursor = Cursors.Default;
            }
            else
            {
                LayerListBoxItem lb = (LayerListBoxItem)Items[index];
                Cursor = Cursors.Hand;
            }
        }
        /// <summary>
        /// 响应鼠标双击事件
        /// </summary>
        /// <param name="e">鼠标参数</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int index = IndexFromPoint(e.Location);
            if (index == -1)
            {
                Cursor = Cursors.Default;
            }
            else
            {
                LayerListBoxItem lb = (LayerListBoxItem)Items[index];
                // Double-clicking toggles the flag rather than setting it, so a second
                // double-click clears it.
                lb.IsSelect = !lb.IsSelect;
                Refresh();
            }
        }
        /// <summary>
        /// 清除上次存放的图层记录
        /// </summary>
        internal void ClearData()
        {
            foreach (var item in Items)
            {
                LayerListBoxItem lb = (LayerListBoxItem)item;
                lb.IsSelect = false;
            }
            // The flags are not part of the ListBox's own state, so nothing repaints unless
            // Refresh is called.
            Refresh();
        }
    }
}
