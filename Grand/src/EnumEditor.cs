/*
 * Lets the user pick a property value from an owner-drawn ListBox shown through
 * IWindowsFormsEditorService.DropDownControl. Items come from BooleanNameAttribute names or
 * true/false for bool properties, from the enum's fields for enum properties, and from
 * EnumListAttribute strings otherwise. Static handlers close the drop-down on a click or a
 * selection change, using the service stored in a static field. After DropDownControl returns, the
 * selected index maps back to a value, and no selection returns the original value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace Grand
{
    class EnumEditor : UITypeEditor
    {
        /// <summary>
        /// Static so the static list handlers can reach it; each EditValue call overwrites it, so
        /// all instances share the last service.
        /// </summary>
        private static IWindowsFormsEditorService Service;
        private PropertyInfo Property;
        private TypeConverter Converter;
        /// <summary>
        /// Index of the hovered row for painting, or -1; reset on each EditValue call.
        /// </summary>
        private static int _MouseIndex = 0;

        public EnumEditor(PropertyInfo value, TypeConverter converter)
        {
            Property = value;
            Converter = converter;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context,
            IServiceProvider provider, object value)
        {
            Service = (IWindowsFormsEditorService)provider.GetService(
                typeof(IWindowsFormsEditorService));
            if (Service != null)
            {
                ListBox Selector = new ListBox();
                Selector.DrawMode = DrawMode.OwnerDrawFixed;
                Selector.BorderStyle = BorderStyle.None;
                // Rows are 1.5 times the default height, truncated: 13 becomes 19.
                Selector.ItemHeight = (int)(Selector.ItemHeight * 1.5);
                List<object> data = null;
                // Index 0 is the true entry and index 1 the false one, matching the SelectedIndex
                // == 0 result below.
                if (Property.PropertyType == typeof(bool))
                {
                    BooleanNameAttribute al = (BooleanNameAttribute)PropertyGridViewItem.FindAttribute(
                        Property, typeof(BooleanNameAttribute));
                    if (al != null)
                    {
                        Selector.Items.Add(al.TrueName);
                        Selector.Items.Add(al.FalseName);
                    }
                    else
                    {
                        Selector.Items.Add(true);
                        Selector.Items.Add(false);
                    }
                }
                else if (Property.PropertyType.IsEnum)
                {
                    data = new List<object>();
                    // GetFields also returns an enum's value__ instance field, whose type is not
                    // an enum, so the IsEnum filter keeps only the named members. data runs
                    // parallel to Items, so a list index maps straight to the enum value.
                    FieldInfo[] fs = Property.PropertyType.GetFields();
                    foreach(FieldInfo f in fs)
                    {
                        if(f.FieldType.IsEnum)
                        {
                            object[] attrs = f.GetCustomAttributes(typeof(
                                DescriptionAttribute), false);
                            Selector.Items.Add(attrs.Length > 0 ?
                                ((DescriptionAttribute)attrs[0]).Description : f.Name);
                            data.Add(Enum.Parse(Property.PropertyType, f.Name));
                        }
                    }
                }
                else
                {
                    // Without an EnumListAttribute the list stays empty, nothing can be selected,
                    // and the original value comes back.
                    EnumListAttribute el = (EnumListAttribute)PropertyGridViewItem.FindAttribute(
                        Property, typeof(EnumListAttribute));
                    if (el != null)
                    {
                        foreach (string item in el.Enums)
                            Selector.Items.Add(item);
                    }
                }
                // Starting at -1 means the first user choice raises SelectedIndexChanged and
                // closes the list, and a -1 afterwards means no choice was made.
                Selector.SelectedIndex = -1;
                _MouseIndex = -1;

                Selector.DrawItem += new DrawItemEventHandler(listbox_DrawItem);
                Selector.SelectedIndexChanged += new EventHandler(listbox_SelectedIndexChanged);
                Selector.Click += new EventHandler(listbox_Click);
                Selector.MouseMove += new MouseEventHandler(listbox_MouseMove);

                // Blocks until a handler calls CloseDropDown or the service otherwise ends the
                // drop-down.
                Service.DropDownControl(Selector);

                if (Selector.SelectedIndex == -1)
                    return value;
                else if (Property.PropertyType == typeof(bool))
                    return Selector.SelectedIndex == 0;
                else if (Property.PropertyType.IsEnum)
                    return data[Selector.SelectedIndex];
                else
                    return Converter.ConvertFrom(Selector.SelectedItem);
            }
            else return value;
        }

        /// <summary>
        /// Fills the selected row, then the hovered row, each with its own colour; other rows get
        /// the default background. Text is drawn black and vertically centred. An index below 0, as
        /// when an empty list is painted, gets only the background.
        /// </summary>
        static void listbox_DrawItem(object sender, DrawItemEventArgs e)
        {
            ListBox list = sender as ListBox;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                using (Brush BkBrush = new SolidBrush(Color.FromArgb(51, 153, 255)))
                {
                    e.Graphics.FillRectangle(BkBrush, e.Bounds);
                }
            }
            else if (_MouseIndex == e.Index)
            {
                using (Brush BkBrush = new SolidBrush(Color.FromArgb(196, 225, 255)))
                {
                    e.Graphics.FillRectangle(BkBrush, e.Bounds);
                }
            }
            else e.DrawBackground();

            if (e.Index < 0)
                return;

            StringFormat stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;

            Rectangle recItem = e.Bounds;
            string ItemString = list.Items[e.Index].ToString();
            e.Graphics.DrawString(ItemString, list.Font, Brushes.Black, recItem, stringFormat);
            stringFormat.Dispose();
        }

        /// <summary>
        /// Selecting an item, by keyboard or mouse, ends the drop-down at once.
        /// </summary>
        static void listbox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Service.CloseDropDown();
        }

        /// <summary>
        /// Click also closes the list, so clicking the already selected item still ends the
        /// drop-down.
        /// </summary>
        static void listbox_Click(object sender, EventArgs e)
        {
            Service.CloseDropDown();
        }

        /// <summary>
        /// IndexFromPoint returns -1 below the last item; that case is skipped, so the last hovered
        /// row stays highlighted. Any change repaints the whole list.
        /// </summary>
        static void listbox_MouseMove(object sender, MouseEventArgs e)
        {
            ListBox lb = sender as ListBox;
            int index = lb.IndexFromPoint(e.Location);
            if ((index != -1)&&(index != _MouseIndex))
            {
                _MouseIndex = index;
                lb.Invalidate();
            }
        }
    }
}
