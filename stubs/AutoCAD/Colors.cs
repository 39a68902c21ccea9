// Stand-in for Autodesk.AutoCAD.Colors: an entity colour by index (256 = by layer).
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByAci = 195 }

    public class Color
    {
        public short ColorIndex { get; private set; }
        public static Color FromColorIndex(ColorMethod method, short index)
            => new Color { ColorIndex = method == ColorMethod.ByLayer ? (short)256 : method == ColorMethod.ByBlock ? (short)0 : index };
        public override string ToString() => ColorIndex == 256 ? "BYLAYER" : ColorIndex.ToString();
    }
}
