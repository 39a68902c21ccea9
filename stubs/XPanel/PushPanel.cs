// Stand-in for the XPanel push-panel library (outside code no registry serves): items stacked top to bottom, each a caption over its content.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPanel
{
    /// <summary>
    /// 抽屉面板：各项自上而下排列，点击标题栏展开或收起，最后一个展开的项占满余下高度，放不下时其上的展开项让出高度
    /// </summary>
    public class PushPanel : Control, ISupportInitialize
    {
        public PushPanel()
        {
            Items = new PushPanelItemCollection(this);
        }

        public PushPanelItemCollection Items { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int last = -1, need = 0, room = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                need += PushPanelItem.CaptionHeight;
                if (Items[i].Expanded)
                {
                    last = i;
                    need += Items[i].PanelHeight;
                    room += Items[i].PanelHeight;
                }
            }
            // 放不下时，最后一个展开项之上的展开项按各自高度让出多出的部分
            if (last >= 0)
            {
                room -= Items[last].PanelHeight;
            }
            int over = Math.Min(need - ClientSize.Height, room);
            int y = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                PushPanelItem it = Items[i];
                int h = it.Expanded ? PushPanelItem.CaptionHeight + it.PanelHeight : PushPanelItem.CaptionHeight;
                if (over > 0 && it.Expanded && i != last)
                {
                    h -= over * it.PanelHeight / room;
                }
                if (i == last)
                {
                    int rest = 0;
                    for (int j = i + 1; j < Items.Count; j++)
                    {
                        rest += PushPanelItem.CaptionHeight;
                    }
                    h = Math.Max(h, ClientSize.Height - y - rest);
                }
                it.SetBounds(0, y, ClientSize.Width, h);
                y += h;
            }
        }
    }

    public class PushPanelItemCollection : Collection<PushPanelItem>
    {
        private PushPanel owner;

        internal PushPanelItemCollection(PushPanel p)
        {
            owner = p;
        }

        public void AddRange(PushPanelItem[] items)
        {
            foreach (PushPanelItem it in items)
            {
                Add(it);
            }
        }

        /// <summary>
        /// 以控件新建一项，expand 为 false 时只显示标题栏
        /// </summary>
        public PushPanelItem AddItemControl(Control c, string text, bool expand, Image image)
        {
            PushPanelItem it = new PushPanelItem();
            it.Text = text;
            it.ImageA = image;
            it.Expanded = expand;
            it.PanelHeight = c.Height;
            it.AddControl(c);
            Add(it);
            return it;
        }

        protected override void InsertItem(int index, PushPanelItem item)
        {
            base.InsertItem(index, item);
            owner.Controls.Add(item);
            owner.PerformLayout();
        }

        protected override void RemoveItem(int index)
        {
            owner.Controls.Remove(this[index]);
            base.RemoveItem(index);
            owner.PerformLayout();
        }
    }

    /// <summary>
    /// 抽屉面板的一项：标题栏（图标和文字）加内容区
    /// </summary>
    public class PushPanelItem : Control
    {
        internal const int CaptionHeight = 24;
        private Label caption = new Label();
        private bool expanded = true;

        public PushPanelItem()
        {
            caption.Dock = DockStyle.Top;
            caption.Height = CaptionHeight;
            caption.BackColor = SystemColors.ControlDark;
            caption.ImageAlign = ContentAlignment.MiddleLeft;
            caption.Click += (s, e) => Expanded = !Expanded;
            Controls.Add(caption);
            PanelHeight = 150;
        }

        public Font CaptionFont
        {
            get { return caption.Font; }
            set { caption.Font = value; }
        }

        public Image ImageA
        {
            get { return caption.Image; }
            set { caption.Image = value; }
        }

        public ContentAlignment TextAlign
        {
            get { return caption.TextAlign; }
            set { caption.TextAlign = value; }
        }

        public override string Text
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }

        /// <summary>
        /// 展开时内容区的高度
        /// </summary>
        public int PanelHeight { get; set; }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                expanded = value;
                foreach (Control c in Controls)
                {
                    if (c != caption)
                    {
                        c.Visible = value;
                    }
                }
                if (Parent != null)
                {
                    Parent.PerformLayout();
                }
            }
        }

        /// <summary>
        /// 内容控件直接放在本项中（其 Parent 即本项），占满标题栏下方
        /// </summary>
        public void AddControl(Control c)
        {
            c.Dock = DockStyle.Fill;
            c.Visible = expanded;
            Controls.Add(c);
            c.BringToFront();
        }
    }
}
