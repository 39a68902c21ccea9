using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BaseLib
{
    /// <summary>
    /// 参数列表: one row (name and editor) per value; enums get a list, bool a check box, the rest a
    /// text box read back through the type's converter.
    /// </summary>
    public class ParameterControl : UserControl
    {
        public class ParameterItem
        {
            public string Name;
            public string Description;
            public Type Type;
            public object Value;

            public ParameterItem(string name, string des, Type type, object value)
            {
                Name = name;
                Description = des;
                Type = type;
                Value = value;
            }
        }

        /// <summary>
        /// items and editors stay index-aligned; GetValue pairs them by position.
        /// </summary>
        List<ParameterItem> items = new List<ParameterItem>();
        List<Control> editors = new List<Control>();

        /// <summary>
        /// Replaces every row: all controls are removed and the list passed in becomes the item
        /// list.
        /// </summary>
        public void Fill(List<ParameterItem> list)
        {
            this.Controls.Clear();
            items = list;
            editors.Clear();
            int y = 4;
            foreach (ParameterItem it in list)
            {
                Label l = new Label();
                l.Text = it.Name;
                l.Location = new Point(4, y + 3);
                l.Size = new Size(90, 18);
                Control c;
                if (it.Type.IsEnum)
                {
                    ComboBox cb = new ComboBox();
                    cb.DropDownStyle = ComboBoxStyle.DropDownList;
                    foreach (object v in Enum.GetValues(it.Type)) { cb.Items.Add(v); }
                    // A value that is not among the enum values leaves nothing selected, and
                    // GetValue then keeps the start value.
                    cb.SelectedItem = it.Value;
                    c = cb;
                }
                else if (it.Type == typeof(bool))
                {
                    CheckBox ck = new CheckBox();
                    // A null or non-bool value shows as unchecked.
                    ck.Checked = it.Value is bool && (bool)it.Value;
                    c = ck;
                }
                else
                {
                    TextBox tb = new TextBox();
                    tb.Text = it.Value == null ? "" : it.Value.ToString();
                    TypeConverter tc = TypeDescriptor.GetConverter(it.Type);
                    // Read-only when the type's converter cannot parse a string, so GetValue never
                    // parses that row.
                    tb.ReadOnly = it.Type != typeof(string) && !tc.CanConvertFrom(typeof(string));
                    c = tb;
                }
                c.Location = new Point(98, y);
                c.Size = new Size(140, 21);
                this.Controls.Add(l);
                this.Controls.Add(c);
                editors.Add(c);
                // Rows are 26 pixels apart, starting at 4.
                y += 26;
            }
        }

        /// <summary>
        /// 取得各值, in row order; a text that does not convert keeps the row's first value
        /// (or, when isOld is false, gives null)
        /// </summary>
        public object[] GetValue(bool isOld)
        {
            object[] vs = new object[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                ParameterItem it = items[i];
                Control c = editors[i];
                // The start value stays for an empty selection, a read-only text box or a failed
                // conversion.
                object v = isOld ? it.Value : null;
                if (c is ComboBox)
                {
                    if (((ComboBox)c).SelectedItem != null) v = ((ComboBox)c).SelectedItem;
                }
                else if (c is CheckBox)
                {
                    v = ((CheckBox)c).Checked;
                }
                else if (!((TextBox)c).ReadOnly)
                {
                    // Any conversion exception is swallowed, leaving v unchanged.
                    try { v = TypeDescriptor.GetConverter(it.Type).ConvertFromString(((TextBox)c).Text); }
                    catch (Exception) { }
                }
                vs[i] = v;
            }
            return vs;
        }
    }
}
