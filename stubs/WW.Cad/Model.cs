// Stand-in for the CAD file library: the drawing model (header, tables, entities) Snow builds and reads.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;

namespace WW.Math
{
    public struct Point2D
    {
        public double X, Y;
        public Point2D(double x, double y) { X = x; Y = y; }
    }

    public struct Point3D
    {
        public double X, Y, Z;
        public Point3D(double x, double y, double z) { X = x; Y = y; Z = z; }
    }
}

namespace WW.Cad.Model
{
    /// <summary>
    /// Drawing format versions, by their $ACADVER names.
    /// </summary>
    public enum DxfVersion
    {
        AC1009 = 9, AC1012 = 12, AC1014 = 14, AC1015 = 15, AC1018 = 18, AC1021 = 21, AC1024 = 24, AC1027 = 27, AC1032 = 32,
        Dxf21 = AC1021
    }

    public enum ColorType { ByLayer, ByBlock, ByColorIndex, ByColor }

    public struct EntityColor
    {
        public ColorType ColorType;
        public int Data;

        public static EntityColor CreateFromRgb(ColorType type, int data)
        {
            return new EntityColor { ColorType = type, Data = data };
        }
    }

    public class DxfHeader
    {
        public DxfVersion AcadVersion;
    }

    /// <summary>
    /// A named table: items kept in order and found by name (case-insensitive).
    /// </summary>
    public class DxfTable<T> : KeyedCollection<string, T>
    {
        private readonly System.Func<T, string> name;
        internal DxfTable(System.Func<T, string> name) : base(System.StringComparer.OrdinalIgnoreCase) { this.name = name; }
        protected override string GetKeyForItem(T item) => name(item);
    }

    public class DxfModel
    {
        public DxfHeader Header = new DxfHeader();
        public List<DxfEntity> Entities = new List<DxfEntity>();
        public DxfTable<DxfLayer> Layers = new DxfTable<DxfLayer>(l => l.Name);
        public DxfTable<DxfTextStyle> TextStyles = new DxfTable<DxfTextStyle>(s => s.Name);
        public DxfTable<DxfDimensionStyle> DimensionStyles = new DxfTable<DxfDimensionStyle>(s => s.Name);

        public DxfModel(DxfVersion version)
        {
            Header.AcadVersion = version;
        }
    }
}

namespace WW.Cad.Model.Tables
{
    public class DxfLayer
    {
        public string Name;
        public DxfLayer(string name) { Name = name; }
    }

    public class DxfTextStyle
    {
        public string Name;
        public string FontFilename;
        public string BigFontFilename = "";
        public DxfTextStyle(string name, string fontFilename) { Name = name; FontFilename = fontFilename; }
    }

    public class DxfDimensionStyle
    {
        public string Name;
        public double ExtensionLineOffset, LinearScaleFactor = 1, ArrowSize, ExtensionLineExtension, DimensionLineExtension, TextHeight, DimensionLineGap;
        public DxfTextStyle TextStyle;
        public DxfDimensionStyle(Model.DxfModel model) { }
    }
}

namespace WW.Cad.Model.Entities
{
    using WW.Math;

    public abstract class DxfEntity
    {
        public EntityColor Color = EntityColor.CreateFromRgb(ColorType.ByLayer, 256);
        public DxfLayer Layer;
    }

    public class DxfLine : DxfEntity
    {
        public Point3D Start, End;
        public DxfLine(Point2D start, Point2D end) : this(new Point3D(start.X, start.Y, 0), new Point3D(end.X, end.Y, 0)) { }
        public DxfLine(Point3D start, Point3D end) { Start = start; End = end; }
    }

    public class DxfLwPolyline : DxfEntity
    {
        public class Vertex
        {
            public Point2D Position;
            public double StartWidth, EndWidth, Bulge;
            public Vertex(double x, double y) { Position = new Point2D(x, y); }
            public Vertex(Point2D position, double bulge) { Position = position; Bulge = bulge; }
            public Vertex(Point2D position, double startWidth, double endWidth) { Position = position; StartWidth = startWidth; EndWidth = endWidth; }
        }

        public List<Vertex> Vertices = new List<Vertex>();
        public bool Closed;
        public double ConstantWidth;
    }

    /// <summary>
    /// Angles in radians.
    /// </summary>
    public class DxfArc : DxfEntity
    {
        public Point3D Center;
        public double Radius, StartAngle, EndAngle;
        public DxfArc(Point3D center, double radius, double startAngle, double endAngle) { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
    }

    public class DxfCircle : DxfEntity
    {
        public Point3D Center;
        public double Radius;
        public DxfCircle(Point3D center, double radius) { Center = center; Radius = radius; }
    }

    /// <summary>
    /// Rotation in radians; AlignmentPoint1, when set, is the anchor of the aligned text.
    /// </summary>
    public class DxfText : DxfEntity
    {
        public string Text;
        public Point3D InsertionPoint;
        public Point3D? AlignmentPoint1;
        public double Height, Thickness, WidthFactor = 1, Rotation;
        public DxfTextStyle Style;
        public DxfText(string text, Point3D position, double height) { Text = text; InsertionPoint = position; Height = height; }
    }

    public abstract class DxfDimension : DxfEntity
    {
        public string Text;
        public DxfDimensionStyle DimensionStyle;

        public class Aligned : DxfDimension
        {
            public Point3D ExtensionLine1StartPoint, ExtensionLine2StartPoint, DimensionLineLocation;
            public Aligned(DxfDimensionStyle style) { DimensionStyle = style; }
        }

        /// <summary>
        /// Rotation in radians.
        /// </summary>
        public class Linear : Aligned
        {
            public double Rotation;
            public Linear(DxfDimensionStyle style) : base(style) { }
        }
    }
}
