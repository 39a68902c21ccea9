using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Grand;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;

namespace Snow
{
    /// <summary>
    /// Reads a drawing for SnowDraw.OpenDwg: a .dwg or .dxf through the CAD file library, a .snd as
    /// Snow's own entity stream (an Int32 count, then each entity's type name and data).
    /// </summary>
    internal class DwgFile
    {
        private readonly Dictionary<string, DimType> dimTypes = new Dictionary<string, DimType>();
        private readonly List<Entity> entities = new List<Entity>();

        /// <summary>
        /// Called before the CAD file library is used; the library here needs no setup.
        /// </summary>
        internal static void Prepare()
        {
        }

        internal bool Load(string path)
        {
            try
            {
                if (Path.GetExtension(path).ToLower() == ".snd")
                    return LoadSnd(path);
                Prepare();
                DxfModel model = CadReader.Read(path);
                foreach (var style in model.DimensionStyles)
                {
                    DimType d = new DimType();
                    d.TextHeight = style.TextHeight;
                    d.ArrowSize = (int)style.ArrowSize;
                    d.StartOff = style.ExtensionLineOffset;
                    d.TextOff = style.DimensionLineGap;
                    d.BorderLen = (int)style.ExtensionLineExtension;
                    d.LineLen = (int)style.DimensionLineExtension;
                    d.Proportion = style.LinearScaleFactor;
                    dimTypes[style.Name] = d;
                }
                foreach (DxfEntity e in model.Entities)
                {
                    Entity entity = ToEntity(e);
                    if (entity == null)
                        continue;
                    if (e.Layer != null)
                        entity.Layer = e.Layer.Name;
                    if (e.Color.ColorType == ColorType.ByColorIndex)
                        entity.Color = FromColorIndex(e.Color.Data);
                    entities.Add(entity);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal void CopyDimTypes(Dictionary<string, DimType> target)
        {
            foreach (var kv in dimTypes)
                target[kv.Key] = kv.Value;
        }

        internal void CopyEntities(IList<Entity> target)
        {
            foreach (Entity e in entities)
                target.Add(e);
        }

        private bool LoadSnd(string path)
        {
            using (SnowFile f = SnowFile.OpenFile(path))
            {
                int count = f.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    Type t = typeof(Entity).Assembly.GetType(f.ReadString());
                    if (t == null)
                        return false;
                    Entity e = (Entity)Activator.CreateInstance(t);
                    e.ReadFiele(f);
                    entities.Add(e);
                }
            }
            return true;
        }

        private static Entity ToEntity(DxfEntity e)
        {
            switch (e)
            {
                case DxfLine l:
                    return new DbLine(new Point3d(l.Start.X, l.Start.Y, l.Start.Z), new Point3d(l.End.X, l.End.Y, l.End.Z));
                case DxfLwPolyline p:
                    var ps = new List<PolyPoint>();
                    foreach (var v in p.Vertices)
                        ps.Add(new PolyPoint(v.Position.X, v.Position.Y, v.Bulge));
                    return new DbPolyline(ps, p.ConstantWidth, p.Closed);
                case DxfArc a:
                    return new DbArc(new Point3d(a.Center.X, a.Center.Y, a.Center.Z), a.Radius, a.StartAngle, a.EndAngle);
                case DxfCircle c:
                    return new DbCircle(new Point3d(c.Center.X, c.Center.Y, c.Center.Z), c.Radius);
                case DxfText t:
                    var at = t.AlignmentPoint1 ?? t.InsertionPoint;
                    return new DbText(new Point3d(at.X, at.Y, at.Z), t.Text, t.Height, 0, t.Rotation, t.WidthFactor);
                case DxfDimension.Linear d:
                    return new DbRotatedDim(new Point2d(d.ExtensionLine1StartPoint.X, d.ExtensionLine1StartPoint.Y), new Point2d(d.ExtensionLine2StartPoint.X, d.ExtensionLine2StartPoint.Y))
                    {
                        FangPoint = new Point2d(d.DimensionLineLocation.X, d.DimensionLineLocation.Y),
                        Angle = d.Rotation,
                        Text = d.Text,
                        TypeName = d.DimensionStyle != null ? d.DimensionStyle.Name : null
                    };
                case DxfDimension.Aligned d:
                    var sp = new Point2d(d.ExtensionLine1StartPoint.X, d.ExtensionLine1StartPoint.Y);
                    var ep = new Point2d(d.ExtensionLine2StartPoint.X, d.ExtensionLine2StartPoint.Y);
                    var loc = new Point2d(d.DimensionLineLocation.X, d.DimensionLineLocation.Y);
                    return new DbAlignedDim(sp, ep)
                    {
                        LineOff = (ep - sp).Normal().Rotate90() * (loc - sp),
                        Text = d.Text,
                        TypeName = d.DimensionStyle != null ? d.DimensionStyle.Name : null
                    };
            }
            return null;
        }

        /// <summary>
        /// The first seven palette colours; other indices are shown white.
        /// </summary>
        private static Color FromColorIndex(int index)
        {
            switch (index)
            {
                case 1: return Color.Red;
                case 2: return Color.Yellow;
                case 3: return Color.Lime;
                case 4: return Color.Cyan;
                case 5: return Color.Blue;
                case 6: return Color.Magenta;
                default: return Color.White;
            }
        }
    }
}
