/*
 * Binary reader and writer on Grand.FStream. It can be created from file bytes, from Base64 text,
 * from a string whose character codes are offset by 21000, or with no bytes. It adds polygon
 * records (an Int32 count then Point2d values), polygon lists (a count then polygons) and poly
 * points (three doubles). Reads must follow the order in which the data was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Resources;
using EditCommands;
namespace Snow
{
    public class SnowFile : Grand.FStream, Grand.IWriteObject, Grand.IReadObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)] public SnowFile(byte[] bs)
            : base(bs)
        { }
        [MethodImpl(MethodImplOptions.NoInlining)] public SnowFile()
        { }
        [MethodImpl(MethodImplOptions.NoInlining)] public static SnowFile OpenFile(string path)
        {
            Byte[] bs = File.ReadAllBytes(path);
            return new SnowFile(bs);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public static SnowFile StringData(string data)
        {
            // Null or empty text returns null; text that is not valid Base64 makes
            // Convert.FromBase64String throw FormatException.
            if (data == null || data == "")
                return null;
            Byte[] bs = System.Convert.FromBase64String(data);
            return new SnowFile(bs);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public static SnowFile NewFile(string dt)
        {
            if (dt == null || dt == "")
                return null;
            // One byte per character: 21000 is subtracted from each character code, then cast to
            // Byte.
            Byte[] bs = new Byte[dt.Length];
            for (Int32 i = 0; i < dt.Length; i++)
                bs[i] = (Byte)(dt[i] - 21000);
            return new SnowFile(bs);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void WritePolygon(Polygon ps)
        {
            this.WriteInt32(ps.Count);
            for (Int32 i = 0; i < ps.Count; i++)
            {
                Grand.Point2d p1 = ps[i];
                base.WritePoint2d(p1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] public void WritePolygonList(PolygonList ps)
        {
            this.WriteInt32(ps.Count);
            for (Int32 i = 0; i < ps.Count; i++)
                this.WritePolygon(ps[i]);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public Polygon ReadPolygon()
        {
            Int32 count = this.ReadInt32();
            // A zero count reads back as null, not as an empty Polygon.
            if (count == 0) return null;
            Grand.Point2d[] pts = new Grand.Point2d[count];
            for (Int32 i = 0; i < count; i++)
            {
                pts[i] = this.ReadPoint2d();
            }
            return new Polygon(pts);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public PolygonList ReadPolygonList()
        {
            Int32 count = this.ReadInt32();
            // Null polygons are skipped, so an empty polygon written here vanishes on reading.
            // Three polygons with an empty middle one read back as two.
            if (count == 0) return null;
            PolygonList pts = new PolygonList();
            for (Int32 i = 0; i < count; i++)
            {
                Polygon pas = this.ReadPolygon();
                if (pas != null)
                    pts.Add(pas);
            }
            return pts;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public void WritePolyPoint(PolyPoint pt)
        {
            // The order X, Y, Bulge must match ReadPolyPoint.
            this.WriteDouble(pt.X);
            this.WriteDouble(pt.Y);
            this.WriteDouble(pt.Bulge);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public PolyPoint ReadPolyPoint()
        {
            PolyPoint pp = new PolyPoint();
            pp.X = base.ReadDouble();
            pp.Y = base.ReadDouble();
            pp.Bulge = base.ReadDouble();
            return pp;
        }
    }
}
