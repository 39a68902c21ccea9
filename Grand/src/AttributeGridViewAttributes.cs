using System;
using System.Collections;

namespace Grand
{
    /// <summary>
    /// How a grid row is edited, as PropertyGridViewItem.EditStyle reports it (the editor's
    /// UITypeEditorEditStyle, 0 when there is none): Text has no button, MoreAction drops down.
    /// </summary>
    public enum PropertyGridViewEditorStyle
    {
        Text = 0,
        MoreAction = 3,
    }

    /// <summary>
    /// Shows the property's rows unfolded at first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExpandedAttribute : Attribute
    {
    }

    /// <summary>
    /// The texts offered in a drop-down for a property that converts from text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EnumListAttribute : Attribute
    {
        public string[] Enums { get; private set; }

        public EnumListAttribute(params string[] enums)
        {
            Enums = enums ?? new string[0];
        }
    }

    /// <summary>
    /// The texts shown for true and false.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BooleanNameAttribute : Attribute
    {
        public string TrueName { get; private set; }
        public string FalseName { get; private set; }

        public BooleanNameAttribute(string trueName, string falseName)
        {
            TrueName = trueName;
            FalseName = falseName;
        }
    }

    /// <summary>
    /// Names the rows of a list property: Format gets {0} the index and {1} the item.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeGridViewIListAttribute : Attribute
    {
        public string Format { get; private set; }

        public AttributeGridViewIListAttribute(string format)
        {
            Format = format;
        }

        public string GetItemName(IList data, int item)
        {
            return string.Format(Format ?? "Item[{0}]", item, data[item]);
        }
    }

    /// <summary>
    /// The Win32 numbers the grid editor's hook and drop-down use.
    /// </summary>
    internal static class NativeMethods
    {
        internal const int GWL_HWNDPARENT = -8;
        internal const int SW_SHOWNA = 8;
        internal const int WH_MOUSE = 7;
        internal const int HC_ACTION = 0;
        internal const int WM_LBUTTONDOWN = 0x0201;
        internal const int WM_RBUTTONDOWN = 0x0204;
        internal const int WM_MBUTTONDOWN = 0x0207;
        internal const int WM_NCLBUTTONDOWN = 0x00A1;
        internal const int WM_NCRBUTTONDOWN = 0x00A4;
        internal const int WM_NCMBUTTONDOWN = 0x00A7;
    }
}
