using System.Drawing;

namespace Bridge.Properties
{
    /// <summary>
    /// 面板图标：第一版没有图片数据，这里是空白的占位图
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// 鼠标经过
        /// </summary>
        internal static Bitmap useld { get; } = new Bitmap(14, 14);

        /// <summary>
        /// 选中
        /// </summary>
        internal static Bitmap seld { get; } = new Bitmap(14, 14);
    }
}
