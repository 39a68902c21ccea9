/*
 * Holds the settings a rotated dimension is drawn with (colors, text size and placement, arrow
 * style and size, line offsets), plus a shared default instance used when no style is given.
 */
using System;
using System.Drawing;

using Grand;

namespace Forming
{
    public class DimensionStyle
    {
        public Double ScaleFactor = 1.0;
        /// <summary>
        /// A color whose ARGB value is zero makes DimRotated use the monitor's current color
        /// instead.
        /// </summary>
        public Color DimensionLineColor = Color.FromArgb(0, 0, 0, 0);
        public Color ExtensionLineColor = Color.FromArgb(0, 0, 0, 0);
        public Color TextColor = Color.FromArgb(0, 0, 0, 0);
        public float TextHeight = 200f;
        public ArrowType ArrowType = ArrowType.ArrowArchTick;
        public float ArrowSize = 100f;
        public float StartOff = 100f;
        public float TextOff = 30f;
        public float BorderLen = 100f;
        public float LineLen = 100f;
        public float XScale = 0.7f;

        public void DrawArrow()
        {

        }

        public static DimensionStyle DimStyle = new DimensionStyle();
    }

}
