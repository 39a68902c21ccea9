// Stand-in for the AutoCAD automation wrapper ToCAD: a drawing held in memory; picks answer from that drawing and from the picks the caller hands in (Utility.Picks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ToCAD
{
    /// <summary>The running CAD program.</summary>
    public static partial class Apption
    {
        public const string TextStr = "AcDbText", LineStr = "AcDbLine", PolylineStr = "AcDbPolyline", ArcStr = "AcDbArc", FeatureStr = "AcDbMText";

        static bool loaded;
        /// <summary>The stand-in's drawing is always open, so connecting succeeds. The first connect loads the file named by TOCAD_DRAWING, if set (see Document.Load).</summary>
        public static bool Connect(bool APP = true, bool Msg = true)
        {
            string f = Environment.GetEnvironmentVariable("TOCAD_DRAWING");
            if (!loaded && f != null) Document.Load(f);
            loaded = true;
            return true;
        }
        public static bool Connect1(bool APP = true, bool Msg = true) { return Connect(APP, Msg); }
        public static void MinWindow() { }
        public static void MaxWindow() { }
    }

    /// <summary>Base class of the automation callers.</summary>
    public partial class Methods
    {
        public static Layers Layers { get; } = new Layers();
        /// <summary>Host-side table refresh; the stand-in has no table to refresh.</summary>
        public static void LabTable() { }
    }

    public partial class Layer
    {
        public string Name;
        public int Color = 7;
        public bool LayerOn = true;
    }

    public partial class Layers
    {
        internal static readonly List<Layer> All = new List<Layer> { new Layer { Name = "0" } };
        public static Layer Add(string name)
        {
            Layer ly = All.FirstOrDefault(l => l.Name == name);
            if (ly == null) All.Add(ly = new Layer { Name = name });
            return ly;
        }
        public static int Count { get { return All.Count; } }
        public Layer this[int i] { get { return All[i]; } }
    }

    public partial class FontType
    {
        public string Name;
        public FontType(string name) { Name = name; }
    }

    public partial class TextStyle
    {
        public string Name, FontFile = "", BigFontFile = "";
        public FontType Font;
        public double Width = 1;
    }

    /// <summary>The drawing: its entities, text styles and current layer and style.</summary>
    public static partial class Document
    {
        public static readonly List<Entity> Entities = new List<Entity>();
        internal static readonly Dictionary<string, TextStyle> Styles = new Dictionary<string, TextStyle> { { "Standard", new TextStyle { Name = "Standard" } } };
        public static string CurrentLayer = "0", CurrentTextStyle = "Standard";

        /// <summary>Empties the drawing.</summary>
        public static void Clear()
        {
            Entities.Clear();
            Layers.All.RemoveAll(l => l.Name != "0");
            CurrentLayer = "0";
        }
        /// <summary>
        /// Reads a drawing and the user's answers, one per line: TEXT x y height rotation text | MTEXT (same) | LINE x1 y1 x2 y2 |
        /// PLINE x1 y1 x2 y2 ... | DIM x1 y1 x2 y2 | PICK x y | WINDOW x1 y1 x2 y2 | INT n | STR s | ENTER.
        /// </summary>
        public static void Load(string path)
        {
            foreach (string line in System.IO.File.ReadAllLines(path))
            {
                string[] w = line.Trim().Split(new[] { ' ' }, 6, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                Func<int, double> n = i => double.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
                switch (w[0])
                {
                    case "TEXT":
                    case "MTEXT":
                        Entity t = AddText(w[5], new[] { n(1), n(2) }, n(3));
                        t.Rotation = n(4);
                        if (w[0] == "MTEXT") t.d["ObjectName"] = Apption.FeatureStr;
                        break;
                    case "LINE": AddLine(new[] { n(1), n(2) }, new[] { n(3), n(4) }); break;
                    case "PLINE": AddLightWeightPolyline(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()); break;
                    case "DIM": Entity dm = new Entity("AcDbRotatedDimension"); dm.StartPoint = new[] { n(1), n(2), 0 }; dm.EndPoint = new[] { n(3), n(4), 0 }; break;
                    case "PICK": Utility.Picks.Enqueue(new[] { n(1), n(2), 0 }); break;
                    case "WINDOW": Utility.Picks.Enqueue(new[] { n(1), n(2), n(3), n(4) }); break;
                    case "INT": Utility.Picks.Enqueue(int.Parse(w[1])); break;
                    case "STR": Utility.Picks.Enqueue(line.Trim().Substring(4)); break;
                    case "ENTER": Utility.Picks.Enqueue(null); break;
                }
            }
        }
        public static Entity AddText(string txt, double[] pt, double height)
        {
            Entity e = new Entity(Apption.TextStr);
            e.TextString = txt;
            e.InsertionPoint = P3(pt);
            e.Height = height;
            return e;
        }
        public static Entity AddLine(double[] st, double[] ed)
        {
            Entity e = new Entity(Apption.LineStr);
            e.StartPoint = P3(st);
            e.EndPoint = P3(ed);
            return e;
        }
        public static Entity AddLightWeightPolyline(double[] xy)
        {
            Entity e = new Entity(Apption.PolylineStr);
            e.Coordinates = (double[])xy.Clone();
            return e;
        }
        public static Entity AddCircle(double x, double y, double radius)
        {
            Entity e = new Entity("AcDbCircle");
            e.Center = new double[] { x, y, 0 };
            e.Radius = radius;
            return e;
        }
        public static TextStyle AddTextStyle(string name)
        {
            TextStyle ts;
            if (!Styles.TryGetValue(name, out ts)) Styles[name] = ts = new TextStyle { Name = name };
            return ts;
        }
        public static void ActiveTextStyle(string name)
        {
            if (!Styles.ContainsKey(name)) throw new ArgumentException("no text style " + name);
            CurrentTextStyle = name;
        }
        public static void ActiveLayer(string name)
        {
            if (Layers.All.All(l => l.Name != name)) throw new ArgumentException("no layer " + name);
            CurrentLayer = name;
        }
        internal static double[] P3(double[] p) { return new double[] { p[0], p[1], p.Length > 2 ? p[2] : 0 }; }
    }

    /// <summary>Questions to the user; each answer is the next of Picks (a point double[], an Entity, an int, a string, or null for an empty reply).</summary>
    public static partial class Utility
    {
        public static readonly Queue<object> Picks = new Queue<object>();
        public static readonly List<string> Prompts = new List<string>();

        internal static object Next(string prompt)
        {
            Prompts.Add(prompt);
            if (Picks.Count == 0) throw new OperationCanceledException(prompt);
            return Picks.Dequeue();
        }
        public static double[] GetPoint(string prompt) { return Document.P3((double[])Next(prompt)); }
        public static double[] GetPoint(double[] basePoint, string prompt) { return GetPoint(prompt); }
        /// <summary>The pick is an entity or a point; a point takes the nearest entity within 5 units.</summary>
        public static Entity GetEntity(string prompt)
        {
            object o = Next(prompt);
            if (o is Entity) return (Entity)o;
            double[] p = (double[])o;
            // A point pick takes the entity whose extents lie nearest, within 5 drawing units;
            // AutoCAD takes what lies under the pickbox, which is sized in screen pixels.
            Entity best = Document.Entities.OrderBy(e => e.Distance(p)).FirstOrDefault();
            if (best == null || best.Distance(p) > 5) throw new ArgumentException("nothing picked");
            return best;
        }
        public static int GetInteger(string prompt)
        {
            object o = Next(prompt);
            return o == null ? -1 : Convert.ToInt32(o);
        }
        public static string GetString(bool allowSpaces, string prompt)
        {
            object o = Next(prompt);
            return o == null ? "" : o.ToString();
        }
        public static double AngleFromXAxis(double[] p1, double[] p2)
        {
            double a = Math.Atan2(p2[1] - p1[1], p2[0] - p1[0]);
            return a < 0 ? a + 2 * Math.PI : a;
        }
    }

    /// <summary>Entities picked on screen. A pick is a window {x1,y1,x2,y2} (left to right: inside; right to left: crossing) or a list of entities.</summary>
    public partial class SelectionSet : IEnumerable
    {
        readonly List<Entity> items = new List<Entity>();
        public int Count { get { return items.Count; } }
        public Entity this[int i] { get { return items[i]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        public void SelectOnScreen() { SelectOnScreen(new short[0], new object[0]); }
        /// <summary>Filter: group code 0 is the entity type (DXF names, comma-separated, * wildcards), 8 the layer.</summary>
        public void SelectOnScreen(short[] codes, object[] values)
        {
            object o = Utility.Next("select objects");
            IEnumerable<Entity> picked;
            double[] w = o as double[];
            if (w != null)
            {
                double x1 = Math.Min(w[0], w[2]), x2 = Math.Max(w[0], w[2]), y1 = Math.Min(w[1], w[3]), y2 = Math.Max(w[1], w[3]);
                bool crossing = w[0] > w[2];
                picked = Document.Entities.Where(e =>
                {
                    double[] b = e.Bounds();
                    return crossing ? b[0] <= x2 && b[2] >= x1 && b[1] <= y2 && b[3] >= y1
                                    : b[0] >= x1 && b[2] <= x2 && b[1] >= y1 && b[3] <= y2;
                });
            }
            else picked = ((IEnumerable)o).Cast<Entity>();
            items.Clear();
            items.AddRange(picked.Where(e => Matches(e, codes, values)));
        }
        static bool Matches(Entity e, short[] codes, object[] values)
        {
            for (int i = 0; i < codes.Length; i++)
            {
                // Only group codes 0 and 8 filter here; any other code lets every entity through,
                // whereas AutoCAD applies each code of the filter.
                string have = codes[i] == 0 ? e.DxfName : codes[i] == 8 ? e.Layer : null;
                if (have == null) continue;
                // Only * is a wildcard in this stub; AutoCAD's patterns also take ?, # and its
                // other wildcard characters.
                string pat = "^(" + string.Join("|", Convert.ToString(values[i]).Split(',').Select(s => Regex.Escape(s.Trim()).Replace("\\*", ".*"))) + ")$";
                if (!Regex.IsMatch(have, pat, RegexOptions.IgnoreCase)) return false;
            }
            return true;
        }
    }

    /// <summary>A drawing entity. Its data is shared by every handle made on it (new Entity(handle)).</summary>
    public partial class Entity
    {
        internal readonly Dictionary<string, object> d;

        /// <summary>A handle on an entity, or, given an object name ("AcDbText"...), a new entity in the drawing.</summary>
        public Entity(object o)
        {
            Entity e = o as Entity;
            if (e != null) { d = e.d; return; }
            d = new Dictionary<string, object>();
            d["ObjectName"] = (string)o;
            Layer = Document.CurrentLayer;
            StyleName = Document.CurrentTextStyle;
            Document.Entities.Add(this);
        }
        T Get<T>(string k) { object v; return d.TryGetValue(k, out v) ? (T)v : default(T); }
        public override bool Equals(object obj) { Entity e = obj as Entity; return e != null && e.d == d; }
        public override int GetHashCode() { return d.GetHashCode(); }

        public string ObjectName { get { return Get<string>("ObjectName"); } }
        public string DxfName
        {
            get
            {
                switch (ObjectName)
                {
                    case "AcDbText": return "TEXT";
                    case "AcDbMText": return "MTEXT";
                    case "AcDbLine": return "LINE";
                    case "AcDbPolyline": return "LWPOLYLINE";
                    case "AcDbArc": return "ARC";
                    case "AcDbCircle": return "CIRCLE";
                    case "AcDbBlockReference": return "INSERT";
                    case "AcDbAttributeDefinition": return "ATTDEF";
                    default: return ObjectName.EndsWith("Dimension") ? "DIMENSION" : ObjectName.Substring(4).ToUpper();
                }
            }
        }
        public string TextString { get { return Get<string>("TextString") ?? ""; } set { d["TextString"] = value; } }
        public string TextOverride { get { return Get<string>("TextOverride") ?? ""; } set { d["TextOverride"] = value; } }
        public string TagString { get { return Get<string>("TagString") ?? ""; } set { d["TagString"] = value; } }
        public string Layer { get { return Get<string>("Layer"); } set { Layers.Add(value); d["Layer"] = value; } }
        public string StyleName
        {
            get { return Get<string>("StyleName"); }
            set { if (!Document.Styles.ContainsKey(value)) throw new ArgumentException("no text style " + value); d["StyleName"] = value; }
        }
        public int Color { get { return d.ContainsKey("Color") ? Get<int>("Color") : 256; } set { d["Color"] = value; } }
        public double Rotation { get { return Get<double>("Rotation"); } set { d["Rotation"] = value; } }
        public double Height { get { return Get<double>("Height"); } set { d["Height"] = value; } }
        public double ConstantWidth { get { return Get<double>("ConstantWidth"); } set { d["ConstantWidth"] = value; } }
        public double Thickness { get { return Get<double>("Thickness"); } set { d["Thickness"] = value; } }
        public double Radius { get { return Get<double>("Radius"); } set { d["Radius"] = value; } }
        public double StartAngle { get { return Get<double>("StartAngle"); } set { d["StartAngle"] = value; } }
        public double EndAngle { get { return Get<double>("EndAngle"); } set { d["EndAngle"] = value; } }
        public bool Closed { get { return Get<bool>("Closed"); } set { d["Closed"] = value; } }
        public double[] InsertionPoint { get { return Get<double[]>("InsertionPoint") ?? new double[3]; } set { d["InsertionPoint"] = value; } }
        public double[] StartPoint
        {
            get { return ObjectName == Apption.ArcStr ? OnArc(StartAngle) : Get<double[]>("StartPoint") ?? new double[3]; }
            set { d["StartPoint"] = value; }
        }
        public double[] EndPoint
        {
            get { return ObjectName == Apption.ArcStr ? OnArc(EndAngle) : Get<double[]>("EndPoint") ?? new double[3]; }
            set { d["EndPoint"] = value; }
        }
        public enum acAlignment { acAlignmentLeft, acAlignmentCenter, acAlignmentRight, acAlignmentAligned, acAlignmentMiddle, acAlignmentFit, acAlignmentTopLeft, acAlignmentTopCenter, acAlignmentTopRight, acAlignmentMiddleLeft, acAlignmentMiddleCenter, acAlignmentMiddleRight, acAlignmentBottomLeft, acAlignmentBottomCenter, acAlignmentBottomRight }
        public acAlignment Alignment { get { return Get<acAlignment>("Alignment"); } set { d["Alignment"] = value; } }
        public double LinearScaleFactor { get { return d.ContainsKey("LinearScaleFactor") ? Get<double>("LinearScaleFactor") : 1; } set { d["LinearScaleFactor"] = value; } }
        /// <summary>Dimension text position: the stored one, else the middle of the dimension.</summary>
        public double[] TextPosition
        {
            get { double[] a = StartPoint, b = EndPoint; return Get<double[]>("TextPosition") ?? new double[] { (a[0] + b[0]) / 2, (a[1] + b[1]) / 2, 0 }; }
            set { d["TextPosition"] = value; }
        }
        /// <summary>Extents as {minX, minY, maxX, maxY}.</summary>
        public double[] GetBoundingBox() { return Bounds(); }
        public double[] Center { get { return Get<double[]>("Center") ?? new double[3]; } set { d["Center"] = value; } }
        /// <summary>Polyline vertices as X,Y pairs.</summary>
        public double[] Coordinates { get { return (double[])(Get<double[]>("Coordinates") ?? new double[0]).Clone(); } set { d["Coordinates"] = value; } }
        public double[] get_Coordinate(int i) { double[] c = Coordinates; return new double[] { c[2 * i], c[2 * i + 1] }; }
        double[] OnArc(double a) { double[] c = Center; return new double[] { c[0] + Radius * Math.Cos(a), c[1] + Radius * Math.Sin(a), 0 }; }

        /// <summary>Dimension value: the stored measurement, else the distance between its two points.</summary>
        public double Measurement() { return d.ContainsKey("Measurement") ? Get<double>("Measurement") : Dist(StartPoint, EndPoint); }
        public double Angle { get { return Utility.AngleFromXAxis(StartPoint, EndPoint); } }
        public double ArcLength { get { double a = EndAngle - StartAngle; if (a < 0) a += 2 * Math.PI; return Radius * a; } }
        public double Length
        {
            get
            {
                if (ObjectName == Apption.LineStr) return Dist(StartPoint, EndPoint);
                double[] c = Coordinates; double s = 0;
                int n = c.Length / 2;
                // Every segment counts as straight, since the stub keeps no bulges, while AutoCAD
                // counts arc segments in a polyline's length and area.
                for (int i = 0; i + 1 < n; i++) s += Dist(new[] { c[2 * i], c[2 * i + 1] }, new[] { c[2 * i + 2], c[2 * i + 3] });
                if (Closed && n > 2) s += Dist(new[] { c[0], c[1] }, new[] { c[2 * n - 2], c[2 * n - 1] });
                return s;
            }
        }
        public double Area
        {
            get
            {
                if (ObjectName == "AcDbCircle") return Math.PI * Radius * Radius;
                double[] c = Coordinates; double s = 0; int n = c.Length / 2;
                for (int i = 0; i < n; i++) { int j = (i + 1) % n; s += c[2 * i] * c[2 * j + 1] - c[2 * j] * c[2 * i + 1]; }
                return Math.Abs(s) / 2;
            }
        }
        static double Dist(double[] a, double[] b) { return Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1])); }

        /// <summary>Rotates the entity by angle (radians) about basePoint.</summary>
        public void Rotate(double[] basePoint, double angle)
        {
            Func<double[], double[]> r = p =>
            {
                double dx = p[0] - basePoint[0], dy = p[1] - basePoint[1], c = Math.Cos(angle), s = Math.Sin(angle);
                return new double[] { basePoint[0] + dx * c - dy * s, basePoint[1] + dx * s + dy * c, 0 };
            };
            foreach (string k in new[] { "InsertionPoint", "StartPoint", "EndPoint", "Center" })
                if (d.ContainsKey(k)) d[k] = r((double[])d[k]);
            if (d.ContainsKey("Coordinates"))
            {
                double[] c = Coordinates;
                for (int i = 0; i + 1 < c.Length; i += 2) { double[] p = r(new[] { c[i], c[i + 1] }); c[i] = p[0]; c[i + 1] = p[1]; }
                Coordinates = c;
            }
            Rotation += angle;
            StartAngle += angle; EndAngle += angle;
        }
        public void Delete() { Document.Entities.Remove(this); }

        /// <summary>Extended data of an application: the values only (group codes dropped).</summary>
        public void SetXData(string app, object[] codesAndValues)
        {
            List<object> vals = new List<object>();
            for (int i = 1; i < codesAndValues.Length; i += 2) vals.Add(codesAndValues[i]);
            d["XData:" + app] = vals;
        }
        public object GetXData(string app) { return Get<List<object>>("XData:" + app); }

        /// <summary>Extents {minX,minY,maxX,maxY}; a text spans its height times its length.</summary>
        internal double[] Bounds()
        {
            List<double[]> pts = new List<double[]>();
            switch (ObjectName)
            {
                case "AcDbLine": pts.Add(StartPoint); pts.Add(EndPoint); break;
                case "AcDbPolyline": double[] c = Coordinates; for (int i = 0; i + 1 < c.Length; i += 2) pts.Add(new[] { c[i], c[i + 1] }); break;
                case "AcDbArc":
                case "AcDbCircle": double[] o = Center; pts.Add(new[] { o[0] - Radius, o[1] - Radius }); pts.Add(new[] { o[0] + Radius, o[1] + Radius }); break;
                default:
                    double[] p = InsertionPoint; pts.Add(p);
                    if (d.ContainsKey("StartPoint")) { pts.Add(StartPoint); pts.Add(EndPoint); }
                    // A text's extents are guessed here as 0.7 of its height per character, turned
                    // by its rotation; AutoCAD measures the glyphs of the style's font, so window
                    // picks of text can differ.
                    pts.Add(new[] { p[0] + Height * 0.7 * TextString.Length * Math.Cos(Rotation) - Height * Math.Sin(Rotation), p[1] + Height * 0.7 * TextString.Length * Math.Sin(Rotation) + Height * Math.Cos(Rotation) });
                    break;
            }
            return new[] { pts.Min(q => q[0]), pts.Min(q => q[1]), pts.Max(q => q[0]), pts.Max(q => q[1]) };
        }
        internal double Distance(double[] p)
        {
            double[] b = Bounds();
            double dx = Math.Max(0, Math.Max(b[0] - p[0], p[0] - b[2])), dy = Math.Max(0, Math.Max(b[1] - p[1], p[1] - b[3]));
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
