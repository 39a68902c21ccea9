/*
 * Owner-drawn list box that shows the plug-in's feature commands. LoadFirstLevel builds one
 * FeaturesListBoxItem per entry in FeaturesPanel.KeyDatas on its first call, caches them, and
 * refills the list from that cache on each call. OnDrawItem paints each row white, or sky blue
 * when selected, and centres the text that the item's ToString returns. FeaturesListBoxItem wraps
 * either a command name string or an FPointArray, and converts known command names to English
 * labels for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Lorvinia;
using Grand;
using Etable;

namespace Bridge
{
    class FeaturesListBox : ListBox
    {
        internal bool IsFirstLevel { get; set; }

        FeaturesListBoxItem[] InitItem = null;

        internal void LoadFirstLevel()
        {
            // The items are built once and reused, so changes to KeyDatas after the first load do
            // not appear.
            if (InitItem == null)
                InitItem = FeaturesPanel.KeyDatas
                    .Select(F => new FeaturesListBoxItem(F))
                    .ToArray();

            // Rows are 28 pixels high only once LoadFirstLevel has run.
            this.ItemHeight = 28;
            this.Items.Clear();
            base.Items.AddRange(this.InitItem);
            this.Refresh();
        }

        internal LayerArray SelectData
        {
            get
            {
                // GroupType is set to 2 before the selected models are copied in.
                LayerArray _data = new LayerArray();
                _data.GroupType = 2;
                foreach (var item in this.Items)
                {
                    // Only LayerListBoxItem rows are collected; LoadFirstLevel fills the list
                    // with FeaturesListBoxItem, which are skipped.
                    LayerListBoxItem data = item as LayerListBoxItem;
                    if (data != null && data.IsSelect)
                        ((List<BaseData>)_data).Add(data.model);
                }
                return _data;
            }
        }

        public FeaturesListBox()
        {
            this.InitItem = null;

            // Owner drawing is needed for OnDrawItem to be called.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // DrawBackground and DrawFocusRectangle run before the check for index -1, so an empty
            // slot is still cleared.
            if (this.Items == null || this.Items.Count == 0) return;
            e.DrawBackground();

            e.DrawFocusRectangle();
            //清除
            if (e.Index == -1)
                return;
            Graphics g = e.Graphics;
            Rectangle re = e.Bounds;
            //绘制文字区域
            FeaturesListBoxItem data = this.Items[e.Index] as FeaturesListBoxItem;
            // The same rectangle is filled white and then repainted for the selection state.
            Rectangle dataR = new Rectangle(re.Left, re.Top ,re.Width, re.Height );
            g.FillRectangle(Brushes.White, dataR);
            Font font = new Font("微软雅黑", 11f);
            //判断是否选中
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                g.FillRectangle(Brushes.SkyBlue, dataR);
            }
            else
            {
                g.FillRectangle(Brushes.White, dataR);
               
            }

            String text = data.ToString();
            //绘制文字
            SizeF textSize = g.MeasureString(text, font);
            // The horizontal offset centres the measured text width in the row; the vertical
            // position comes from VerticalCenter.
            TextRenderer.DrawText(g, text, font
                , new Rectangle(re.Left +(re.Width - (int)textSize.Width) / 2, re.Top, (int)textSize.Width, re.Height)
                , System.Drawing.Color.Black, TextFormatFlags.VerticalCenter);
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
        }

        internal void ClearData()
        {
           
        }
    }

    /// <summary>
    /// 功能列表,列表中的项目类型
    /// </summary>
    public class FeaturesListBoxItem : System.IDisposable
    {
        /// <summary>
        /// Holds either a string or an FPointArray; IsText and Text branch on which one it is.
        /// </summary>
        internal object model = null;

        internal string Text
        {
            get
            {
                if (model is string)
                    return (string)model;
                else
                    return (model as FPointArray).Text; 
            }
            // Writes reach only an FPointArray model; a string model ignores assignment.
            set
            { 
                if(model is FPointArray)
                    (model as FPointArray).Text = value;
            }
        }

        internal bool IsText
        {
            get { return model is string; }
        }

        internal FeaturesListBoxItem(FPointArray m)
        {
            this.model = m;
        }

        internal FeaturesListBoxItem(string Txt)
        {
            this.model = Txt;
        }

        /// <summary>
        /// An FPointArray shows its Text. Known command strings map to English labels, and any
        /// other string is shown unchanged.
        /// </summary>
        public override string ToString()
        {
            if (this.model is FPointArray)
                return this.Text;
            else
            {
                string txt = (string)this.model;
                switch (txt)
                {
                    case "增加":
                        txt = "Add";
                        break;
                    case "修改":
                        txt = "Revise";
                        break;
                    case "删除":
                        txt = "Delete";
                        break;
                    case "移动":
                        txt = "Move";
                        break;
                    case "分割":
                        txt = "Pormpt";
                        break;
                    case "打断":
                        txt = "Split";
                        break;
                    case "构面":
                        txt = "Face";
                        break;
                    case "横桥":
                        txt = "HorizontalBridge";
                        break;
                    case "绑定":
                        txt = "Binding";
                        break;
                }
                return txt;
            }
            
        }

        /// <summary>
        /// Only drops the model reference; nothing else is released.
        /// </summary>
        public void Dispose()
        {
            this.model = null;
        }
    }

}
