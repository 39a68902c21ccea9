// Stand-in for the CAD file library's readers and writers: DXF text only (a ".dwg" is written as DXF text too).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Tables;
using WW.Math;

namespace WW.Cad.IO
{
    public static class DwgWriter
    {
        /// <summary>
        /// Writes the model as DXF text: header version, layer, text style and dimension style
        /// tables, then the entities.
        /// </summary>
        public static void Write(string path, DxfModel model)
        {
            // The output has only HEADER, TABLES and ENTITIES, with no handles, blocks or objects
            // section, unlike the library's writer, which writes a full drawing file.
            var w = new DxfTextWriter();
            w.Pair(0, "SECTION"); w.Pair(2, "HEADER");
            w.Pair(9, "$ACADVER"); w.Pair(1, model.Header.AcadVersion.ToString());
            w.Pair(0, "ENDSEC");
            w.Pair(0, "SECTION"); w.Pair(2, "TABLES");
            w.Pair(0, "TABLE"); w.Pair(2, "LAYER");
            // Every layer is written with color 7 and linetype CONTINUOUS, whatever the layer
            // holds; the library writes each layer's own properties.
            foreach (var l in model.Layers) { w.Pair(0, "LAYER"); w.Pair(2, l.Name); w.Pair(70, 0); w.Pair(62, 7); w.Pair(6, "CONTINUOUS"); }
            w.Pair(0, "ENDTAB");
            w.Pair(0, "TABLE"); w.Pair(2, "STYLE");
            foreach (var s in model.TextStyles) { w.Pair(0, "STYLE"); w.Pair(2, s.Name); w.Pair(70, 0); w.Pair(3, s.FontFilename ?? ""); w.Pair(4, s.BigFontFilename ?? ""); }
            w.Pair(0, "ENDTAB");
            w.Pair(0, "TABLE"); w.Pair(2, "DIMSTYLE");
            foreach (var d in model.DimensionStyles)
            {
                w.Pair(0, "DIMSTYLE"); w.Pair(2, d.Name); w.Pair(70, 0);
                w.Pair(41, d.ArrowSize); w.Pair(42, d.ExtensionLineOffset); w.Pair(44, d.ExtensionLineExtension); w.Pair(46, d.DimensionLineExtension);
                w.Pair(140, d.TextHeight); w.Pair(144, d.LinearScaleFactor); w.Pair(147, d.DimensionLineGap);
                if (d.TextStyle != null) w.Pair(340, d.TextStyle.Name);
            }
            w.Pair(0, "ENDTAB");
            w.Pair(0, "ENDSEC");
            w.Pair(0, "SECTION"); w.Pair(2, "ENTITIES");
            foreach (var e in model.Entities) WriteEntity(w, e);
            w.Pair(0, "ENDSEC");
            w.Pair(0, "EOF");
            File.WriteAllText(path, w.ToString(), Encoding.UTF8);
        }

        private static void WriteEntity(DxfTextWriter w, DxfEntity e)
        {
            // Entity types not listed here are dropped without notice, while the library writes
            // them all.
            switch (e)
            {
                case DxfLine l:
                    Head(w, "LINE", e); w.Point(10, l.Start); w.Point(11, l.End); break;
                case DxfLwPolyline p:
                    Head(w, "LWPOLYLINE", e); w.Pair(90, p.Vertices.Count); w.Pair(70, p.Closed ? 1 : 0); w.Pair(43, p.ConstantWidth);
                    foreach (var v in p.Vertices)
                    {
                        w.Pair(10, v.Position.X); w.Pair(20, v.Position.Y);
                        if (v.StartWidth != 0 || v.EndWidth != 0) { w.Pair(40, v.StartWidth); w.Pair(41, v.EndWidth); }
                        if (v.Bulge != 0) w.Pair(42, v.Bulge);
                    }
                    break;
                case DxfArc a:
                    Head(w, "ARC", e); w.Point(10, a.Center); w.Pair(40, a.Radius); w.Pair(50, Deg(a.StartAngle)); w.Pair(51, Deg(a.EndAngle)); break;
                case DxfCircle c:
                    Head(w, "CIRCLE", e); w.Point(10, c.Center); w.Pair(40, c.Radius); break;
                case DxfText t:
                    Head(w, "TEXT", e); w.Point(10, t.InsertionPoint); w.Pair(40, t.Height); w.Pair(1, t.Text); w.Pair(50, Deg(t.Rotation));
                    w.Pair(41, t.WidthFactor); w.Pair(39, t.Thickness);
                    if (t.Style != null) w.Pair(7, t.Style.Name);
                    if (t.AlignmentPoint1 != null) w.Point(11, t.AlignmentPoint1.Value);
                    break;
                case DxfDimension.Aligned d:
                    Head(w, "DIMENSION", e);
                    if (d.DimensionStyle != null) w.Pair(3, d.DimensionStyle.Name);
                    w.Point(10, d.DimensionLineLocation); w.Pair(1, d.Text ?? "");
                    var lin = d as DxfDimension.Linear;
                    w.Pair(70, lin != null ? 0 : 1);
                    w.Point(13, d.ExtensionLine1StartPoint); w.Point(14, d.ExtensionLine2StartPoint);
                    if (lin != null) w.Pair(50, Deg(lin.Rotation));
                    break;
            }
        }

        private static void Head(DxfTextWriter w, string type, DxfEntity e)
        {
            w.Pair(0, type);
            w.Pair(8, e.Layer != null ? e.Layer.Name : "0");
            // Only an indexed color is written, so a true color is lost here; the library also
            // writes true colors.
            if (e.Color.ColorType == ColorType.ByColorIndex) w.Pair(62, e.Color.Data);
        }

        private static double Deg(double radians) => radians * 180.0 / System.Math.PI;

        private class DxfTextWriter
        {
            private readonly StringBuilder sb = new StringBuilder();
            internal void Pair(int code, string value) { sb.Append(code).Append("\r\n").Append(value).Append("\r\n"); }
            internal void Pair(int code, int value) { Pair(code, value.ToString(CultureInfo.InvariantCulture)); }
            internal void Pair(int code, double value) { Pair(code, value.ToString("R", CultureInfo.InvariantCulture)); }
            internal void Point(int code, Point3D p) { Pair(code, p.X); Pair(code + 10, p.Y); Pair(code + 20, p.Z); }
            public override string ToString() => sb.ToString();
        }
    }

    public static class CadReader
    {
        /// <summary>
        /// Reads a DXF text file (a binary DWG throws): version, tables and the entities LINE,
        /// LWPOLYLINE, ARC, CIRCLE, TEXT and DIMENSION; other records are skipped.
        /// </summary>
        public static DxfModel Read(string path)
        {
            var pairs = new List<KeyValuePair<int, string>>();
            using (var r = new StreamReader(path, Encoding.UTF8, true))
            {
                string code;
                while ((code = r.ReadLine()) != null)
                {
                    string value = r.ReadLine();
                    if (value == null) break;
                    int c;
                    if (!int.TryParse(code.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out c))
                        throw new InvalidDataException("Not a DXF text file: " + path);
                    pairs.Add(new KeyValuePair<int, string>(c, value.Trim()));
                }
            }
            var model = new DxfModel(DxfVersion.AC1009);
            var styles = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Count; i++)
            {
                if (pairs[i].Key == 9 && pairs[i].Value == "$ACADVER" && i + 1 < pairs.Count)
                {
                    DxfVersion v;
                    if (Enum.TryParse(pairs[i + 1].Value, out v)) model.Header.AcadVersion = v;
                }
                if (pairs[i].Key != 0) continue;
                int end = i + 1;
                while (end < pairs.Count && pairs[end].Key != 0) end++;
                var rec = new Record(pairs, i + 1, end);
                switch (pairs[i].Value)
                {
                    case "LAYER":
                        if (rec.Has(2) && !model.Layers.Contains(rec.Str(2))) model.Layers.Add(new DxfLayer(rec.Str(2)));
                        break;
                    case "STYLE":
                        if (rec.Has(2) && !model.TextStyles.Contains(rec.Str(2)))
                            model.TextStyles.Add(new DxfTextStyle(rec.Str(2), rec.Str(3)) { BigFontFilename = rec.Str(4) });
                        break;
                    case "DIMSTYLE":
                        if (rec.Has(2) && !model.DimensionStyles.Contains(rec.Str(2)))
                        {
                            var d = new DxfDimensionStyle(model)
                            {
                                Name = rec.Str(2), ArrowSize = rec.Num(41), ExtensionLineOffset = rec.Num(42), ExtensionLineExtension = rec.Num(44),
                                DimensionLineExtension = rec.Num(46), TextHeight = rec.Num(140), LinearScaleFactor = rec.Num(144, 1), DimensionLineGap = rec.Num(147)
                            };
                            styles[d.Name] = rec.Str(340);
                            model.DimensionStyles.Add(d);
                        }
                        break;
                    case "LINE":
                        Add(model, rec, new DxfLine(rec.Point(10), rec.Point(11)));
                        break;
                    case "LWPOLYLINE":
                        var p = new DxfLwPolyline { Closed = ((int)rec.Num(70) & 1) == 1, ConstantWidth = rec.Num(43) };
                        for (int k = rec.Start; k < rec.End; k++)
                        {
                            int c = pairs[k].Key;
                            double val = Record.Parse(pairs[k].Value);
                            if (c == 10) p.Vertices.Add(new DxfLwPolyline.Vertex(val, 0));
                            else if (p.Vertices.Count == 0) continue;
                            else if (c == 20) p.Vertices[p.Vertices.Count - 1].Position.Y = val;
                            else if (c == 40) p.Vertices[p.Vertices.Count - 1].StartWidth = val;
                            else if (c == 41) p.Vertices[p.Vertices.Count - 1].EndWidth = val;
                            else if (c == 42) p.Vertices[p.Vertices.Count - 1].Bulge = val;
                        }
                        Add(model, rec, p);
                        break;
                    case "ARC":
                        Add(model, rec, new DxfArc(rec.Point(10), rec.Num(40), Rad(rec.Num(50)), Rad(rec.Num(51))));
                        break;
                    case "CIRCLE":
                        Add(model, rec, new DxfCircle(rec.Point(10), rec.Num(40)));
                        break;
                    case "TEXT":
                        var t = new DxfText(rec.Str(1), rec.Point(10), rec.Num(40))
                        {
                            Rotation = Rad(rec.Num(50)), WidthFactor = rec.Num(41, 1), Thickness = rec.Num(39),
                            Style = rec.Has(7) && model.TextStyles.Contains(rec.Str(7)) ? model.TextStyles[rec.Str(7)] : null
                        };
                        if (rec.Has(11)) t.AlignmentPoint1 = rec.Point(11);
                        Add(model, rec, t);
                        break;
                    case "DIMENSION":
                        var style = rec.Has(3) && model.DimensionStyles.Contains(rec.Str(3)) ? model.DimensionStyles[rec.Str(3)] : null;
                        DxfDimension.Aligned dim;
                        if (((int)rec.Num(70) & 7) == 1) dim = new DxfDimension.Aligned(style);
                        else dim = new DxfDimension.Linear(style) { Rotation = Rad(rec.Num(50)) };
                        dim.DimensionLineLocation = rec.Point(10);
                        dim.ExtensionLine1StartPoint = rec.Point(13);
                        dim.ExtensionLine2StartPoint = rec.Point(14);
                        dim.Text = rec.Str(1);
                        Add(model, rec, dim);
                        break;
                }
                i = end - 1;
            }
            foreach (var d in model.DimensionStyles)
                if (styles[d.Name] != "" && model.TextStyles.Contains(styles[d.Name])) d.TextStyle = model.TextStyles[styles[d.Name]];
            return model;
        }

        private static void Add(DxfModel model, Record rec, DxfEntity e)
        {
            string layer = rec.Str(8);
            if (layer != "")
            {
                if (!model.Layers.Contains(layer)) model.Layers.Add(new DxfLayer(layer));
                e.Layer = model.Layers[layer];
            }
            if (rec.Has(62)) e.Color = EntityColor.CreateFromRgb(ColorType.ByColorIndex, (int)rec.Num(62));
            model.Entities.Add(e);
        }

        private static double Rad(double degrees) => degrees * System.Math.PI / 180.0;

        private class Record
        {
            private readonly List<KeyValuePair<int, string>> pairs;
            internal readonly int Start, End;
            internal Record(List<KeyValuePair<int, string>> pairs, int start, int end) { this.pairs = pairs; Start = start; End = end; }

            internal bool Has(int code)
            {
                for (int k = Start; k < End; k++) if (pairs[k].Key == code) return true;
                return false;
            }

            internal string Str(int code)
            {
                for (int k = Start; k < End; k++) if (pairs[k].Key == code) return pairs[k].Value;
                return "";
            }

            internal double Num(int code, double fallback = 0)
            {
                return Has(code) ? Parse(Str(code)) : fallback;
            }

            internal Point3D Point(int code) => new Point3D(Num(code), Num(code + 10), Num(code + 20));

            internal static double Parse(string s) => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
