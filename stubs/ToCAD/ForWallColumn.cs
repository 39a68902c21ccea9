// Parts of the AutoCAD wrapper stand-in that WallColumn calls.
using System;
using System.Collections.Generic;

namespace ToCAD
{
    /// <summary>AutoCAD constants used by callers.</summary>
    public static class Aid
    {
        /// <summary>AcSelect.acSelectionSetLast</summary>
        public const int acSelectionSetLast = 4;
    }

    /// <summary>Plotting (nothing is plotted by the stand-in).</summary>
    public partial class Plot
    {
    }

    public static partial class Document
    {
        /// <summary>
        /// Adds recorded entities moved by (x, y). Each record is {"LINE", x1, y1, x2, y2},
        /// {"PLINE", double[] xy, closed}, {"CIRCLE", x, y, r}, {"TEXT", text, x, y, height, rotation} or {"STYLE", name}.
        /// </summary>
        public static void AddEntityS(List<object[]> data, double x, double y)
        {
            if (data == null) return;
            foreach (object[] r in data)
            {
                switch ((string)r[0])
                {
                    case "LINE":
                        AddLine(new[] { D(r[1]) + x, D(r[2]) + y, 0 }, new[] { D(r[3]) + x, D(r[4]) + y, 0 });
                        break;
                    case "PLINE":
                        double[] xy = (double[])((double[])r[1]).Clone();
                        for (int i = 0; i + 1 < xy.Length; i += 2) { xy[i] += x; xy[i + 1] += y; }
                        AddLightWeightPolyline(xy).Closed = (bool)r[2];
                        break;
                    case "CIRCLE":
                        AddCircle(D(r[1]) + x, D(r[2]) + y, D(r[3]));
                        break;
                    case "TEXT":
                        AddText((string)r[1], new[] { D(r[2]) + x, D(r[3]) + y, 0 }, D(r[4])).Rotation = D(r[5]);
                        break;
                    case "STYLE":
                        AddTextStyle((string)r[1]);
                        break;
                }
            }
        }
        static double D(object o) { return Convert.ToDouble(o); }

        /// <summary>Commands sent to the command line (AutoLISP text); the stand-in keeps them here.</summary>
        public static readonly List<string> Commands = new List<string>();
        public static void SendCommand(string s) { Commands.Add(s); }
    }

    public partial class Entity
    {
        /// <summary>Text width factor.</summary>
        public double ScaleFactor { get { return d.ContainsKey("ScaleFactor") ? Get<double>("ScaleFactor") : 1; } set { d["ScaleFactor"] = value; } }
        /// <summary>Start and end width of a polyline segment (the constant width here).</summary>
        public void GetWidth(int index, ref double startWidth, ref double endWidth) { startWidth = endWidth = ConstantWidth; }
        /// <summary>Selection flag the caller may set (kept, not used).</summary>
        public int spaceFlag { get { return d.ContainsKey("spaceFlag") ? Get<int>("spaceFlag") : 0; } set { d["spaceFlag"] = value; } }
    }
}
