/*
 * Builds ribbon tabs and panels from WinForms user controls found by reflection in loaded
 * assemblies, and keeps each ribbon item linked to the control it copies. Load scans the app
 * domain, and Load(Assembly) picks UserControl classes that carry RibbonPanelAttribute and creates
 * them. LoadMenu finds or inserts the tab, then walks each control tree in visual order, turning
 * buttons, text boxes, combo boxes and check boxes into ribbon items. InPanels commits a filled
 * panel and starts the next one, using the mName and mTag set by the outer LoadMenu call, so one
 * control must be converted fully before the next begins. At run time the static handlers copy
 * ribbon input back into the source controls and raise those controls' own event handlers through
 * Implement.
 */
using System.Windows.Forms;
using System;
using OfficeToolStrip;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using Grand;

namespace BasePlate
    {
    internal class MenuHandle
        {
        /// <summary>
        /// Ribbon that receives every tab and panel built here; it is set once by the constructor.
        /// </summary>
        private Ribbon mRibbon;
        /// <summary>
        /// Panel title reused for every extra panel that InPanels starts while one user control is
        /// converted; each LoadMenu(string, ...) call overwrites it.
        /// </summary>
        private string mName;
        /// <summary>
        /// The user control instance being converted; InPanels stores it as the Tag of each panel
        /// it starts, so every panel of one control points at that control.
        /// </summary>
        private object mTag;

        /// <summary>
        /// Only stores the ribbon; nothing is read or built until Load is called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal MenuHandle(Ribbon ribbon)
            {



            mRibbon = ribbon;
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal void Load()
            {
        
            // Walks only the assemblies already loaded into the current app domain, so an assembly
            // that is not yet loaded at this point contributes no panels.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
               
                string name = assembly.FullName;

                // Names are matched by prefix against the assembly full name, and these prefixes
                // are skipped even when they would also pass the LQ test below. BaseLib is
                // accepted by Load(Assembly) but skipped here, so it contributes panels only when
                // it is passed to that overload directly.
                if(name.StartsWith("LQext.dll")||
                    name.StartsWith("BaseLib")||
                    name.StartsWith("mscorlib")||
                    name.StartsWith("Xceed.")||
                    name.StartsWith("ICSharpCode.")||
                    name.StartsWith("Lorvinia."))
                    {
                    continue;
                    }

                if (name.StartsWith("LQ") || name.StartsWith("online表达3"))
                    {
                    Load(assembly);
                    }
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        internal void Load(Assembly assembly)
            {

            string name = assembly.FullName;

            // Repeats the prefix filter so that a direct caller cannot load panels from other
            // assemblies; unlike Load(), this check lets BaseLib through.
            if(!name.StartsWith("LQ")&&
                !name.StartsWith("BaseLib")&&
                !name.StartsWith("online表达3"))
                {
                return;
                }

            Type[] types = assembly.GetTypes();

            foreach (var item in types)
                {
                // Only class types deriving from UserControl qualify, and the attribute must be
                // declared on the class itself, because inherited attributes are not looked up.
                if (item.IsClass && typeof(UserControl).IsAssignableFrom(item))
                    {

                    object[] ro = item.GetCustomAttributes(typeof(RibbonPanelAttribute), false);
                    if(ro != null && ro.Length>0)
                        {
                        try
                            {
                            // This needs a public parameterless constructor, and the control is
                            // created before the LQform check below, so a skipped type is still
                            // instantiated. Any exception while creating or converting one control
                            // is shown in a message box with the type name, and the loop moves on
                            // to the next type.
                            object obj = Activator.CreateInstance(item);

                            if (obj is UserControl)
                                {
                                UserControl control = (UserControl)obj;
                                // From assemblies whose name starts with LQform, only panels whose
                                // menu name is 标准规格构件 are kept; continue moves on to the next
                                // type.
                                if(assembly.FullName.StartsWith("LQform") && ((RibbonPanelAttribute)ro[0]).MenuName!="标准规格构件")
                                    {
                                    continue;
                                    }
                                // Only the first attribute instance supplies the menu name, the
                                // panel name and the index.
                                LoadMenu(((RibbonPanelAttribute)ro[0]).MenuName, ((RibbonPanelAttribute)ro[0]).Name, ((RibbonPanelAttribute)ro[0]).Index, control);
                                }

                            }
                        catch (Exception e)
                            {
                            MessageBox.Show(item.Name+"|"+e.Message);
                            }
                        }

                    }

                }
            }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadMenu(string menu, string name, int id, UserControl control)
            {
            // Saved for InPanels, which starts each replacement panel with this name and this
            // control.
            mName = name;
            mTag = control;
            RibbonTab tab=null;

            // Tabs are matched by exact text, so several controls with the same menu name share
            // one tab.
            foreach (var item in mRibbon.Tabs)
                {
                if (item.Text == menu)
                    {
                    tab = item;
                    break;
                    }
                }

            if (tab == null)
                {
                tab = new RibbonTab(menu);
                // The position of a new tab is clamped to 1..Count-1, or to the end when fewer
                // than two tabs exist. For example, id 7 with 4 tabs gives 3, and id 0 or -2
                // gives 1, so a new tab never goes in front of the first one.
                int index = id;
                if (index > mRibbon.Tabs.Count - 1)
                    {
                    index = mRibbon.Tabs.Count - 1;
                    }
                if (index < 1)
                    {
                    index = Math.Min(1, mRibbon.Tabs.Count);
                    }
                mRibbon.Tabs.Insert(index, tab);
                }

            // A negative index only affects where a new tab goes; its absolute value is the panel
            // position. For example, Index -3 puts a new tab at position 1 when at least one tab
            // exists, and puts the first panel at 3.
            if (id < 0)
                {
                id = -id;
                }
            RibbonPanel panel = new RibbonPanel(name);
            panel.Tag = control;
            // Fills the panel from the control's children; nested calls may commit panels and
            // replace both panel and id through the ref parameters.
            LoadMenu(tab, ref panel, ref id, control.Controls);

            // Commits whatever is left in the last panel; InPanels drops an empty panel.
            InPanels(tab, ref panel, ref id);
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadMenu(RibbonTab tab,ref RibbonPanel panel, ref int id,Control.ControlCollection controls)
            {
            List<Control> list = new List<Control>();

            foreach (var item in controls)
                {
                // On the 基础平法 tab, group boxes with a title are left out together with all their
                // children, while untitled ones are still flattened into the panel.
                if (tab.Text == "基础平法" && item is GroupBox && ((GroupBox)item).Text!="")
                    {
                    continue;
                    }
                list.Add((Control)item);
                }

            // Orders controls column by column: two controls whose horizontal spans overlap
            // compare by Top, and others compare by Left. For example, a at Left 10 width 50 and b
            // at Left 40 width 50 overlap, so the higher one comes first; controls at Left 10 and
            // Left 100 compare by Left.
            list.Sort((a,b)=>
                {
                if(a.Left<b.Left+b.Width && a.Left+a.Width > b.Left)
                    {
                   return a.Top.CompareTo(b.Top);
                    }

                return a.Left.CompareTo(b.Left);
                });

            // Controls of any other type, such as labels, get no ribbon item of their own;
            // LoadTextBox and LoadComboBox pick up labels as captions.
            foreach (var item in list)
                {
                if (item is Button)
                    {
                    LoadButton(panel,item as Button);
                    }
                else if (item is TextBox)
                    {
                    LoadTextBox(panel,item as TextBox);
                    }
                else if (item is ComboBox)
                    {
                    LoadComboBox(panel,item as ComboBox);
                    }
                else if (item is CheckBox)
                    {
                    LoadCheckBox(panel,item as CheckBox);
                    }
                else if (item is GroupBox)
                    {
                    GroupBox gbox = item as GroupBox;
                    if (string.IsNullOrWhiteSpace(gbox.Text))
                        {
                        // An untitled group box only adds separators around its children in the
                        // current panel; the leading separator is skipped when the panel is empty
                        // or already ends in one.
                        if (panel.Items.Count > 0 && !(panel.Items[panel.Items.Count - 1] is RibbonSeparator))
                            {
                            panel.Items.Add(new RibbonSeparator());
                            }
                        LoadMenu(tab,ref panel, ref id, item.Controls);

                        panel.Items.Add(new RibbonSeparator());
                        }
                    else
                        {
                        // A titled group box gets its own panel. A panel that already holds items
                        // is committed first, and the new panel then keeps the name from mName, so
                        // the group title is used only when the current panel was still empty.
                        if (panel.Items.Count > 0)
                            {
                            InPanels(tab, ref panel, ref id);
                            }
                        else
                            {
                            panel.Text = gbox.Text;

                            }
                        LoadMenu(tab, ref panel, ref id, item.Controls);

                        // Commits the group's panel so that controls after the group start a fresh
                        // one.
                        InPanels(tab, ref panel, ref id);
                        }


                    }
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void InPanels(RibbonTab tab, ref RibbonPanel panel, ref int id)
            {
            // An empty panel is left alone, so the caller keeps the same panel object and id.
            if (panel.Items.Count > 0)
                {
                // Only one trailing separator is removed, which is what the untitled group box
                // handling leaves at the end.
                if (panel.Items[panel.Items.Count - 1] is RibbonSeparator)
                    {
                    panel.Items.RemoveAt(panel.Items.Count - 1);
                    }
                // id is the position among the tab's panels. For example, id 2 on a tab with 5
                // panels inserts at 2, while id 5 or more appends.
                if (tab.Panels.Count == 0 || id >= tab.Panels.Count)
                    {
                    tab.Panels.Add(panel);
                    }
                else
                    {
                    tab.Panels.Insert(id, panel);
                    }
                // Replaces the caller's panel through ref and sets id to short.MaxValue, so every
                // later panel of the same control is appended after this one.
                panel = new RibbonPanel(mName);
                panel.Tag = mTag;
                id = short.MaxValue;
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadButton(RibbonPanel panel, Button button)
            {
            // The ribbon button keeps the source Button in Tag; Button_Click uses it to run that
            // button's click handlers.
            RibbonButton btn = new RibbonButton(button.Text);
            btn.Tag = button;
            btn.Image = btn.SmallImage = button.Image;
            // The source layout sets the largest size the ribbon button may take. Side-by-side
            // text and image gives Medium, an overlay with no text gives Compact, and an overlay
            // with text gives None; any other relation leaves the ribbon default.
            if (button.TextImageRelation == TextImageRelation.ImageBeforeText ||
                button.TextImageRelation == TextImageRelation.TextBeforeImage)
                {
                btn.MaxSizeMode = RibbonElementSizeMode.Medium;
                }
            else if (button.TextImageRelation == TextImageRelation.Overlay)
                {
                if (button.Text == "")
                    {
                    btn.MaxSizeMode = RibbonElementSizeMode.Compact;
                    }
                else
                    {
                    btn.MaxSizeMode = RibbonElementSizeMode.None;
                    }
                }

            // A string Tag on the source button becomes the tooltip.
            if(button.Tag!=null && button.Tag is string)
                {
                btn.ToolTip = (string)button.Tag;

                }

            btn.Click += Button_Click;

            panel.Items.Add(btn);
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadTextBox(RibbonPanel panel, TextBox textBox)
            {
            RibbonTextBox txt = new RibbonTextBox();
            txt.TextBoxText = textBox.Text;
            txt.Enabled = textBox.Enabled;
            txt.Tag = textBox;
            txt.TextBoxWidth = textBox.Width;
            txt.TextAlign = textBox.TextAlign;
            // Looks for a caption one control height to the left of the box, at its vertical
            // middle, in the parent's coordinates. A box at Left 120, Top 40, Height 21 probes
            // (99, 50). A label found there supplies the caption text and width.
            Control ctrl= textBox.Parent.GetChildAtPoint(new Point(textBox.Left-textBox.Height,textBox.Top+textBox.Height/2));
            if(ctrl!=null && ctrl is Label)
                {

                txt.Text = (ctrl as Label).Text;
                txt.LabelWidth = (ctrl as Label).Width;
                }
            else
                {
                txt.Text = "";
                }

                // On validation TextBox_Validated copies the edited text back and raises the
                // source box's handlers.
                txt.TextBoxValidated+=TextBox_Validated;

            // Links the source box to its ribbon copy only if its Tag is free, so an existing Tag
            // is kept.
            if(textBox.Tag ==null)
                {
                textBox.Tag = txt;
                }

            panel.Items.Add(txt);
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadComboBox(RibbonPanel panel, ComboBox textBox)
            {
            RibbonComboBox cmb = new RibbonComboBox();
            cmb.TextBoxText = textBox.Text;
            // A HorizontalAlignment stored in the source combo box's Tag sets the ribbon text
            // alignment; the combo box's own Tag is left unchanged.
            if(textBox.Tag!=null && textBox.Tag is  HorizontalAlignment)
                {
                cmb.TextAlign = (HorizontalAlignment)textBox.Tag;
                }
            cmb.Tag = textBox;

            // Each item becomes a drop-down button in the same order, so drop-down positions equal
            // ComboBox.Items indexes; the handlers rely on this to map one to the other.
            for (int i = 0; i < textBox.Items.Count; i++)
                {
                RibbonButton btn = new RibbonButton(textBox.Items[i].ToString());
                btn.MinimumSize = new Size(textBox.Width, textBox.Height);
                cmb.DropDownItems.Add(btn);
                }

            cmb.TextBoxWidth = textBox.Width;
            Control ctrl = textBox.Parent.GetChildAtPoint(new Point(textBox.Left - textBox.Height, textBox.Top + textBox.Height / 2));
            if (ctrl != null && ctrl is Label)
                {
                cmb.Text = (ctrl as Label).Text;
                cmb.LabelWidth =(ctrl as Label).Width;
                }
            else
                {
                cmb.Text = "";
                }

            // A DropDownList combo box only allows picking from the list, so typing is turned off
            // in the ribbon copy.
            if (textBox.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                cmb.AllowTextEdit = false;
                }

            // The initial selection is copied before the handlers below are attached, so it does
            // not go through them.
            if (textBox.SelectedIndex >=0)
                {
                cmb.SelectedItem = cmb.DropDownItems[textBox.SelectedIndex];
                }


            panel.Items.Add(cmb);

            cmb.DropDownItemClicked += ComboBox_DropDownItemClicked;
            cmb.TextBoxValidated += ComboBox_Validated;


            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadCheckBox(RibbonPanel panel,CheckBox checkBox)
            {
            RibbonCheckBox cb = new RibbonCheckBox();
            cb.Checked = checkBox.Checked;
            cb.Text = checkBox.Text;
            cb.Tag = checkBox;

            panel.Items.Add(cb);

            cb.CheckBoxCheckChanged+=CheckBox_CheckedChanged;
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void LoadLabel(RibbonPanel panel, Label label)
            {
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]


        private static void Button_Click(object sender, EventArgs e)
            {
            // Runs the click handlers registered on the source control stored in Tag and passes
            // the ribbon's event arguments.
            if (sender is RibbonItem)
                {
                RibbonItem item = sender as RibbonItem;
                if (item.Tag != null && item.Tag is Control)
                    {
                    Implement("EVENT_CLICK", item.Tag, e);
                    }
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static void TextBox_Validated(object sender, EventArgs e)
            {
            if (sender is RibbonTextBox)
                {
                RibbonTextBox item = sender as RibbonTextBox;
                if (item.Tag != null && item.Tag is TextBox)
                    {
                    (item.Tag as TextBox).Text = item.TextBoxText;
                    // The text is written into the source box before its TextChanged and Validated
                    // handlers are raised, so those handlers see the new value.
                    Implement("EVENT_TEXTCHANGED", item.Tag, e);
                    Implement("EVENT_VALIDATED", item.Tag, e);

                    // Reads the text back so that any change a handler made, such as reformatting,
                    // shows in the ribbon.
                    item.TextBoxText = (item.Tag as TextBox).Text;
                    }
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static void ComboBox_Validated(object sender, EventArgs e)
            {
            if (sender is RibbonComboBox)
                {
                RibbonComboBox item = sender as RibbonComboBox;
                if (item.Tag != null && item.Tag is ComboBox)
                    {
                    (item.Tag as ComboBox).Text = item.TextBoxText;
                    // Follows the same write, raise and read-back order as TextBox_Validated.
                    Implement("EVENT_TEXTCHANGED", item.Tag, e);
                    Implement("EVENT_VALIDATED", item.Tag, e);
                    item.TextBoxText = (item.Tag as ComboBox).Text;

                    // The selected drop-down button is renamed to the final text. For example, if
                    // C20 is selected and C25 is typed, that button becomes C25; ComboBox.Items is
                    // not changed.
                    if (item.SelectedItem != null && item.SelectedItem is RibbonButton)
                        {
                        RibbonButton btn = item.SelectedItem as RibbonButton;
                        if (btn.Text != item.TextBoxText)
                            {
                            btn.Text = item.TextBoxText;
                            }
                        }
                    }
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static void ComboBox_DropDownItemClicked(object sender, RibbonItemEventArgs e)
            {

            RibbonComboBox item = sender as RibbonComboBox;
            if (item.Tag != null && item.Tag is ComboBox)
                {

                // Position of the clicked button, which equals the ComboBox item index because
                // LoadComboBox adds both in the same order; it is -1 if the button is not found.
                int idx = item.DropDownItems.IndexOf(e.Item);


                ComboBox box = item.Tag as ComboBox;
                // Picking the item that is already selected would not change SelectedIndex, so the
                // handlers stored under EVENT_SELECTIONCHANGED are raised directly with null
                // arguments. Otherwise, setting SelectedIndex lets the combo box raise its own
                // events.
                if (box.SelectedIndex == idx)
                    {
                    Implement("EVENT_SELECTIONCHANGED", box, null);

                    }
                else
                    {
                    box.SelectedIndex = idx;
                    }



                // Handlers may have changed the selection. If it ended at -1 the ribbon selection
                // is cleared, and if it moved elsewhere the ribbon follows; for example, clicking
                // item 2 when a handler resets the index to 0 selects item 0.
                if (box.SelectedIndex == -1)
                    {
                    item.SelectedItem = null;
                    return;
                    }
                else
                    {
                    if (idx != box.SelectedIndex)
                        {
                        item.SelectedItem = item.DropDownItems[box.SelectedIndex];

                        }
                    }
                }
            }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static void CheckBox_CheckedChanged(object sender, EventArgs e)
            {
            RibbonCheckBox item = sender as RibbonCheckBox;
            // Copies the ribbon state to the source CheckBox; setting Checked raises that
            // CheckBox's CheckedChanged when the value differs.
            if (item.Tag != null && item.Tag is CheckBox)
                {
                (item.Tag as CheckBox).Checked = item.Checked;
                }
            }

        /// <summary>
        /// 执行控件的事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static void Implement(string eventName, object sender, EventArgs e)
            {
            // Control keeps its event handlers in a non-public EventHandlerList exposed by the
            // Events property, keyed by static objects.
            PropertyInfo info = typeof(Control).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.ExactBinding);
            // The key field is looked up first on Control itself and then on the sender's own
            // type, which holds keys for events declared there.
            FieldInfo field = typeof(Control).GetField(eventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.ExactBinding);

            if (field == null)
                {
                field = sender.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.ExactBinding);
                }
            // Mono names the same keys <Name>Event (EVENT_CLICK is ClickEvent there).
            if (field == null)
                {
                // Substring(6) drops the EVENT_ prefix, so EVENT_TEXTCHANGED is matched against a
                // field whose upper-cased name is TEXTCHANGEDEVENT; this search covers only
                // Control's static fields.
                field = Array.Find(typeof(Control).GetFields(BindingFlags.Static | BindingFlags.NonPublic), f => f.Name.ToUpperInvariant() == eventName.Substring(6) + "EVENT");
                }

            // If no property or key is found, the call does nothing and no error is shown.
            if (info == null || field == null)
                {
                return;
                }
            System.ComponentModel.EventHandlerList list = info.GetValue(sender, null) as System.ComponentModel.EventHandlerList;
            // The key is a static field, so it is read without an instance.
            object key = field.GetValue(null);
            if (list == null || key == null)
                {
                return;
                }
            // Only the subscribed handlers run, as one combined delegate with the source control
            // as sender; the control's own On-methods are not called.
            EventHandler eh = (EventHandler)list[key];
            if (eh != null)
                {
                eh(sender, e);
                }
            }
        }
    }
