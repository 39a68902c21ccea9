// Stand-in for the OfficeToolStrip ribbon library (outside code no registry serves): tabs, panels and items shown with plain WinForms controls.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OfficeToolStrip
{
    public enum RibbonOrbStyle { Office_2007, Office_2010 }
    public enum RibbonElementSizeMode { None, Overflow, Compact, Medium, Large, DropDown }
    public enum RibbonButtonStyle { Normal, DropDown, SplitDropDown, DropDownListItem }
    public enum RibbonArrowDirection { Up, Down, Right, Left }

    /// <summary>A list that tells its owner when it changes, so the ribbon shows the new layout.</summary>
    public class RibbonList<T> : Collection<T>
    {
        internal object Owner;
        public RibbonList(object owner) { Owner = owner; }
        public void AddRange(T[] items) { foreach (T t in items) Add(t); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Changed(item); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); Changed(item); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed(default(T)); }
        protected override void ClearItems() { base.ClearItems(); Changed(default(T)); }
        void Changed(T item)
        {
            if (item is RibbonObject) ((RibbonObject)(object)item).Parent = Owner;
            RibbonObject.Relayout(Owner);
        }
    }

    public class RibbonTabCollection : RibbonList<RibbonTab> { public RibbonTabCollection(object o) : base(o) { } }
    public class RibbonPanelCollection : RibbonList<RibbonPanel> { public RibbonPanelCollection(object o) : base(o) { } }
    public class RibbonItemCollection : RibbonList<RibbonItem> { public RibbonItemCollection(object o) : base(o) { } }

    /// <summary>Common base of tabs, panels and items: text, tag and the owner chain up to the ribbon.</summary>
    public class RibbonObject : Component
    {
        internal object Parent;
        private string text;
        public object Tag { get; set; }
        public virtual string Text { get { return text; } set { text = value; Update(); } }
        internal virtual void Update() { Relayout(this); }
        internal static void Relayout(object o)
        {
            while (o is RibbonObject) o = ((RibbonObject)o).Parent;
            if (o is Ribbon) ((Ribbon)o).Relayout();
        }
    }

    public class RibbonTab : RibbonObject
    {
        private bool visible = true;
        public RibbonTab() { Panels = new RibbonPanelCollection(this); }
        public RibbonTab(string text) : this() { Text = text; }
        public RibbonPanelCollection Panels { get; private set; }
        public bool Visible { get { return visible; } set { visible = value; Update(); } }
    }

    public class RibbonPanel : RibbonObject
    {
        public RibbonPanel() { Items = new RibbonItemCollection(this); }
        public RibbonPanel(string text) : this() { Text = text; }
        public RibbonItemCollection Items { get; private set; }
        public Color Color { get; set; }
    }

    public class RibbonItemEventArgs : EventArgs
    {
        public RibbonItemEventArgs(RibbonItem item) { Item = item; }
        public RibbonItem Item { get; private set; }
    }

    /// <summary>An item of a panel; its control is made by the ribbon when it lays out.</summary>
    public class RibbonItem : RibbonObject
    {
        private bool enabled = true;
        private bool visible = true;
        internal Control Shown;
        public Image Image { get; set; }
        public Image SmallImage { get; set; }
        public string ToolTip { get; set; }
        public Size MinimumSize { get; set; }
        public Size MaximumSize { get; set; }
        public RibbonElementSizeMode MaxSizeMode { get; set; }
        public bool Enabled { get { return enabled; } set { enabled = value; if (Shown != null) Shown.Enabled = value; } }
        public bool Visible { get { return visible; } set { visible = value; Update(); } }
        public event EventHandler Click;
        public void PerformClick() { OnClick(EventArgs.Empty); }
        protected virtual void OnClick(EventArgs e) { if (Click != null) Click(this, e); }
        internal override void Update() { if (Shown != null) Shown.Text = Text; }
        internal virtual Control MakeControl(ToolTip tips) { return null; }
    }

    public class RibbonSeparator : RibbonItem
    {
        internal override Control MakeControl(ToolTip tips)
        {
            return new Label { Width = 2, Height = 60, BorderStyle = BorderStyle.Fixed3D, Margin = new Padding(3, 2, 3, 2) };
        }
    }

    public class RibbonButton : RibbonItem
    {
        public RibbonButton() { DropDownItems = new RibbonItemCollection(this); }
        public RibbonButton(string text) : this() { Text = text; }
        public RibbonItemCollection DropDownItems { get; private set; }
        public RibbonButtonStyle Style { get; set; }
        public RibbonArrowDirection DropDownArrowDirection { get; set; }

        internal override Control MakeControl(ToolTip tips)
        {
            bool small = MaxSizeMode == RibbonElementSizeMode.Medium || MaxSizeMode == RibbonElementSizeMode.Compact;
            Button b = new Button { Text = Text, Enabled = Enabled, FlatStyle = FlatStyle.Flat, AutoSize = true, Margin = new Padding(1) };
            b.FlatAppearance.BorderSize = 0;
            b.Image = small ? (SmallImage ?? Image) : (Image ?? SmallImage);
            b.TextImageRelation = small ? TextImageRelation.ImageBeforeText : TextImageRelation.ImageAboveText;
            b.MinimumSize = new Size(Math.Max(MinimumSize.Width, small ? 0 : 40), small ? 22 : 60);
            if (!string.IsNullOrEmpty(ToolTip)) tips.SetToolTip(b, ToolTip);
            b.Click += (s, e) =>
            {
                // A drop-down button opens its list; a split button runs its own click and opens the list from its arrow.
                if (DropDownItems.Count > 0 && Style != RibbonButtonStyle.SplitDropDown) ShowDropDown(b);
                else OnClick(e);
            };
            if (DropDownItems.Count == 0 || Style != RibbonButtonStyle.SplitDropDown) return b;
            Button arrow = new Button { Text = "▾", Width = 16, FlatStyle = FlatStyle.Flat, Dock = DockStyle.Right };
            arrow.FlatAppearance.BorderSize = 0;
            FlowLayoutPanel p = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            arrow.Height = b.MinimumSize.Height;
            arrow.Click += (s, e) => ShowDropDown(b);
            p.Controls.Add(b);
            p.Controls.Add(arrow);
            return p;
        }

        internal void ShowDropDown(Control at)
        {
            ContextMenuStrip m = new ContextMenuStrip();
            foreach (RibbonItem it in DropDownItems)
            {
                RibbonItem item = it;
                ToolStripItem ti = m.Items.Add(item.Text, item.SmallImage ?? item.Image, (s, e) => item.PerformClick());
                ti.Enabled = item.Enabled;
            }
            m.Show(at, new Point(0, at.Height));
        }
    }

    public class RibbonTextBox : RibbonItem
    {
        private string textBoxText = "";
        internal TextBox Box;
        internal Label Caption;
        public string TextBoxText { get { return textBoxText; } set { textBoxText = value; if (Box != null && Box.Text != (value ?? "")) Box.Text = value; } }
        public string Value { get { return TextBoxText; } set { TextBoxText = value; } }
        public int TextBoxWidth { get; set; } = 100;
        public int LabelWidth { get; set; }
        public HorizontalAlignment TextAlign { get; set; }
        public event EventHandler TextBoxValidated;
        public event EventHandler TextBoxTextChanged;
        protected void OnTextBoxValidated(EventArgs e) { if (TextBoxValidated != null) TextBoxValidated(this, e); }
        internal override void Update() { if (Caption != null) Caption.Text = Text; }

        internal Panel MakeRow()
        {
            FlowLayoutPanel p = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(1) };
            Caption = new Label { Text = Text, AutoSize = LabelWidth <= 0, Width = LabelWidth, TextAlign = ContentAlignment.MiddleLeft, Height = 22 };
            p.Controls.Add(Caption);
            return p;
        }

        internal override Control MakeControl(ToolTip tips)
        {
            Panel p = MakeRow();
            Box = new TextBox { Text = TextBoxText, Width = TextBoxWidth, TextAlign = TextAlign, Enabled = Enabled };
            Box.TextChanged += (s, e) => { textBoxText = Box.Text; if (TextBoxTextChanged != null) TextBoxTextChanged(this, e); };
            Box.Validated += (s, e) => { textBoxText = Box.Text; OnTextBoxValidated(e); };
            p.Controls.Add(Box);
            return p;
        }
    }

    public class RibbonComboBox : RibbonTextBox
    {
        public delegate void RibbonItemEventHandler(object sender, RibbonItemEventArgs e);
        private RibbonItem selected;
        private bool setting;
        internal ComboBox Combo;
        public RibbonComboBox() { DropDownItems = new RibbonItemCollection(this); }
        public RibbonItemCollection DropDownItems { get; private set; }
        public bool AllowTextEdit { get; set; } = true;
        public event RibbonItemEventHandler DropDownItemClicked;

        /// <summary>Setting the selection shows it without raising DropDownItemClicked.</summary>
        public RibbonItem SelectedItem
        {
            get { return selected; }
            set
            {
                selected = value;
                if (value != null) TextBoxText = value.Text;
                if (Combo != null)
                {
                    setting = true;
                    Combo.SelectedIndex = value == null ? -1 : DropDownItems.IndexOf(value);
                    setting = false;
                }
            }
        }

        internal override Control MakeControl(ToolTip tips)
        {
            Panel p = MakeRow();
            Combo = new ComboBox { Width = TextBoxWidth, Enabled = Enabled, DropDownStyle = AllowTextEdit ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList };
            foreach (RibbonItem it in DropDownItems) Combo.Items.Add(it.Text ?? "");
            setting = true;
            Combo.SelectedIndex = selected == null ? -1 : DropDownItems.IndexOf(selected);
            if (AllowTextEdit) Combo.Text = TextBoxText;
            setting = false;
            Combo.SelectedIndexChanged += (s, e) =>
            {
                if (setting || Combo.SelectedIndex < 0) return;
                RibbonItem item = DropDownItems[Combo.SelectedIndex];
                selected = item;
                TextBoxText = item.Text;
                if (DropDownItemClicked != null) DropDownItemClicked(this, new RibbonItemEventArgs(item));
            };
            Combo.Validated += (s, e) => { if (AllowTextEdit) TextBoxText = Combo.Text; OnTextBoxValidated(e); };
            p.Controls.Add(Combo);
            return p;
        }
    }

    public class RibbonCheckBox : RibbonItem
    {
        private bool check;
        public bool Checked { get { return check; } set { check = value; if (Shown is CheckBox && ((CheckBox)Shown).Checked != value) ((CheckBox)Shown).Checked = value; } }
        public event EventHandler CheckBoxCheckChanged;
        internal override Control MakeControl(ToolTip tips)
        {
            CheckBox c = new CheckBox { Text = Text, Checked = Checked, Enabled = Enabled, AutoSize = true, Margin = new Padding(3) };
            c.CheckedChanged += (s, e) => { check = c.Checked; if (CheckBoxCheckChanged != null) CheckBoxCheckChanged(this, e); };
            return c;
        }
    }

    public class RibbonOrbDropDown : Control
    {
        public int BorderRoundness { get; set; }
    }

    public class RibbonQuickAccessToolbar : RibbonItem { }

    /// <summary>The ribbon: a row of tabs, each showing its panels side by side with their items.</summary>
    public class Ribbon : Control
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly ToolTip tips = new ToolTip();
        private bool pending;

        public Ribbon()
        {
            Tabs = new RibbonTabCollection(this);
            OrbDropDown = new RibbonOrbDropDown();
            QuickAcessToolbar = new RibbonQuickAccessToolbar();
            Dock = DockStyle.Top;
            Height = 107;
            Controls.Add(tabs);
        }

        public RibbonTabCollection Tabs { get; private set; }
        public RibbonOrbDropDown OrbDropDown { get; private set; }
        public RibbonQuickAccessToolbar QuickAcessToolbar { get; private set; }
        public Image OrbImage { get; set; }
        public RibbonOrbStyle OrbStyle { get; set; }
        /// <summary>
        /// Orb and caption-bar settings are only stored here. The library's ribbon draws its orb
        /// and caption bar from them.
        /// </summary>
        public bool OrbVisible { get; set; }
        public bool CaptionBarVisible { get; set; }
        public Padding TabsMargin { get; set; }
        public bool Minimized { get; set; }

        /// <summary>The tab control the ribbon shows its tabs in.</summary>
        public TabControl TabControl { get { return tabs; } }

        internal void Relayout()
        {
            if (pending || !IsHandleCreated) return;
            pending = true;
            BeginInvoke(new Action(Build));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Build();
        }

        private void Build()
        {
            pending = false;
            string current = tabs.SelectedTab == null ? null : tabs.SelectedTab.Text;
            tabs.SuspendLayout();
            tabs.TabPages.Clear();
            foreach (RibbonTab tab in Tabs)
            {
                if (!tab.Visible) continue;
                TabPage page = new TabPage(tab.Text ?? "") { Tag = tab };
                FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                foreach (RibbonPanel panel in tab.Panels) row.Controls.Add(MakePanel(panel));
                page.Controls.Add(row);
                tabs.TabPages.Add(page);
                if (tab.Text == current) tabs.SelectedTab = page;
            }
            tabs.ResumeLayout();
        }

        private Control MakePanel(RibbonPanel panel)
        {
            Panel box = new Panel { AutoSize = true, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(1), Tag = panel };
            if (!panel.Color.IsEmpty) box.BackColor = panel.Color;
            FlowLayoutPanel items = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = true, MaximumSize = new Size(0, 64), Dock = DockStyle.Fill };
            Control last = null;
            foreach (RibbonItem item in panel.Items)
            {
                if (!item.Visible) continue;
                Control c = item.MakeControl(tips);
                item.Shown = c;
                if (c == null) continue;
                c.Tag = item;
                // A separator and a large button each stand in their own column.
                bool column = item is RibbonSeparator || (item is RibbonButton && item.MaxSizeMode != RibbonElementSizeMode.Medium && item.MaxSizeMode != RibbonElementSizeMode.Compact);
                if (column && last != null) items.SetFlowBreak(last, true);
                items.Controls.Add(c);
                if (column) items.SetFlowBreak(c, true);
                last = c;
            }
            Label caption = new Label { Text = panel.Text ?? "", Dock = DockStyle.Bottom, TextAlign = ContentAlignment.MiddleCenter, Height = 14, ForeColor = Color.DimGray };
            box.Controls.Add(items);
            box.Controls.Add(caption);
            return box;
        }
    }
}
