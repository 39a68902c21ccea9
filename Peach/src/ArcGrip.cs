using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Peach
{
    /// <summary>Grip of a bar line's width.</summary>
    public class ArcGrip : GripData
    {
    }

    /// <summary>Grip of a joint mark on a bar line.</summary>
    public class ArcMidGrip : GripData
    {
    }

    /// <summary>Grip of a hook or end offset; Num tells which (0-1 start, 2-3 end).</summary>
    public class ArcOffsetGrip : GripData
    {
        public int Num;

        public ArcOffsetGrip(Point3d point, int num)
        {
            GripPoint = point;
            Num = num;
        }

        public ArcOffsetGrip(Point2d point, int num) : this(new Point3d(point.X, point.Y, 0), num)
        {
        }
    }
}
