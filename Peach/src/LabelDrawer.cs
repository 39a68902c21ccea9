using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace Peach
{
    /// <summary>Collects the labels of a slab selection: bar lengths with their places, and the bar specification.</summary>
    public class LabelDrawer
    {
        private readonly List<object[]> lengths = new List<object[]>();
        private bool hasSpec;
        /// <summary>The specification read from the labels.</summary>
        public NumericParser Spec;
        /// <summary>Diameter and spacing taken from a marker line, when above 0.</summary>
        public int MarkerDiameter;
        public int MarkerSpacing;
        /// <summary>Where the specification label sits (Point3d[]), or null.</summary>
        public object SpecPlace;

        /// <summary>Sorts a text: 2 a bar length (kept), 1 a bar specification, 0 anything else.</summary>
        public int Classify(DBText text, 平板设置 settings)
        {
            string s = text.TextString.Trim();
            if (Regex.IsMatch(s, @"^\d+$"))
            {
                AddLength(new object[] { text.Position, 0, int.Parse(s) });
                return 2;
            }
            if (new NumericParser(ref s, false).ZJ1 > 0)
            {
                ReadSpec(s, settings);
                SpecPlace = new Point3d[] { text.Position };
                return 1;
            }
            return 0;
        }

        /// <summary>Adds a bar length: {place, kind, length}.</summary>
        public void AddLength(object[] label)
        {
            lengths.Add(label);
        }

        /// <summary>Reads the bar specification from a label or block attribute.</summary>
        public void ReadSpec(string text, 平板设置 settings)
        {
            NumericParser p = new NumericParser(ref text, false);
            if (p.ZJ1 > 0)
            {
                Spec = p;
                hasSpec = true;
            }
        }

        /// <summary>True while no specification has been read.</summary>
        public bool LacksSpec()
        {
            return !hasSpec;
        }

        /// <summary>
        /// Puts each bar length on the side of the supports its label lies: len_[0] before the
        /// middle of the outer supports, len_[1] after it; and hands back the specification in jj.
        /// </summary>
        public void SplitLengths(double k, Point3d pt, bool vert, List<double> vals, int[] len_, ref NumericParser jj)
        {
            double middle = (vals[0] + vals.Last()) / 2;
            foreach (object[] label in lengths)
            {
                Point3d p = Geometry.Rotation((Point3d)label[0], pt, -k);
                double at = vert ? p.Y : p.X;
                int length = Convert.ToInt32(label[2]);
                if (at < middle) len_[0] = Math.Max(len_[0], length);
                else len_[1] = Math.Max(len_[1], length);
            }
            if (hasSpec || MarkerDiameter > 0)
            {
                NumericParser spec = hasSpec ? Spec : jj;
                if (MarkerDiameter > 0) spec.ZJ1 = MarkerDiameter;
                if (MarkerSpacing > 0) spec.JJ = MarkerSpacing;
                jj = spec;
            }
        }
    }

    /// <summary>Places the joints of two staggered bars over a row of supports.</summary>
    public class SteelLayoutBuilder
    {
        private readonly List<double> supports;
        private readonly int[] laps;
        private readonly int[] startHooks;
        private readonly int[] endHooks;
        private readonly int stockLength;
        private readonly int cover;

        public SteelLayoutBuilder(List<double> supports, 接头类型 jointType, int[] laps, int[] startHooks, int[] endHooks, int stockLength, int cover)
        {
            this.supports = supports;
            this.laps = laps;
            this.startHooks = startHooks;
            this.endHooks = endHooks;
            this.stockLength = stockLength;
            this.cover = cover;
        }

        /// <summary>
        /// Adds each bar's joints to its data: X the distance from the bar start or the previous
        /// joint, Z the lap. Joints go to span middles (gaps between support edges wider than 1000),
        /// at the last one a stock length reaches; the second bar's are 1.3 laps further on.
        /// </summary>
        public void AddJoints(ResultBuffer first, ResultBuffer second)
        {
            ResultBuffer[] bars = { first, second };
            List<double> spans = new List<double>();
            for (int i = 1; i < supports.Count; i++)
            {
                if (supports[i] - supports[i - 1] > 1000) spans.Add((supports[i] + supports[i - 1]) / 2);
            }
            double start = supports[0] + cover;
            double end = supports.Last() - cover;
            for (int b = 0; b < 2; b++)
            {
                int lap = laps[b];
                double shift = b * 1.3 * lap;
                double from = start - startHooks[b];
                double joint = start;
                for (int i = 0; i < spans.Count; i++)
                {
                    double at = spans[i] + shift;
                    double next = i + 1 < spans.Count ? spans[i + 1] + shift : end + endHooks[b];
                    if (next - from + lap > stockLength)
                    {
                        bars[b].Add(new TypedValue(1010, new Point3d(at - joint, 0, lap)));
                        joint = at;
                        from = at - lap;
                    }
                }
            }
        }
    }
}
