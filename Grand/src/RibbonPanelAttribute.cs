/*
 * Attribute for classes that records a menu name, a name and an integer index, all set from the
 * constructor's arguments into public fields.
 */
using System;

namespace Grand
{
    /// <summary>
    /// 注册命令管理器所用到的类.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RibbonPanelAttribute : Attribute
    {
        public string MenuName;
        public string Name;
        public int Index;

        public RibbonPanelAttribute(string menu, string name, int index)
        {
            MenuName = menu;
            Name = name;
            Index = index;
        }

    }
}
