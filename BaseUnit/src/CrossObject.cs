/*
 * Builds a cross-section template from picked frames, bars and dots around a base point, then
 * draws that template along a user-drawn centre line. _SetCrossObject stores the template in the
 * static CrossObjectDrawObject. _DrawCrossObject copies it, gives the copy a new centre line and
 * adds the copy to the drawing, and it does nothing until a template has been set. Draw strokes
 * the centre line, then one parallel copy for each distinct horizontal offset of the frame
 * vertices from inPoint. ReadFiele and WriteFiele store the whole object, while Creator reads a
 * different layout that starts with a "Cross" header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;

namespace BaseUnit
{
    public class CrossObject : Entity
    {
        public Point2d inPoint;
        public int[] Xdim;
        public int[] Ydim;
        /// <summary>
        /// Holds the distinct horizontal offsets of frame vertices from inPoint, worked out during
        /// Draw and then reused; it is not written to file.
        /// </summary>
        int[] _Off;
        public static CrossObject CrossObjectDrawObject;
        public List<Point2d> Points = new List<Point2d>();
        public List<CrossType> Data = new List<CrossType>();

        public CrossObject() { }

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // A zero Int16 leads this class's data, and ReadFiele reads it back and ignores it.
            f.WriteInt16((short)0);
            f.WriteInt32Array(Xdim);
            f.WriteInt32Array(Ydim);
            f.WritePoint2d(inPoint);
            f.WritePoint2dArray(Points);
            f.WriteInt32(Data.Count);
            foreach (CrossType ct in Data)
            {
                ct.WriteFiele(f);
            }
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            Xdim = f.ReadInt32Array();
            Ydim = f.ReadInt32Array();
            inPoint = f.ReadPoint2d();
            Point2d[] pts = f.ReadPoint2dArray();
            Points = new List<Point2d>();
            // If a null point array is read back, the centre line is left empty.
            if (pts != null) Points.AddRange(pts);
            int count = f.ReadInt32();
            Data = new List<CrossType>();
            for (int i = 0; i < count; i++)
            {
                Data.Add(new CrossType(f));
            }
        }
        /// <summary>
        /// Returns null when the header string isn't "Cross" or when no stored entry yields an
        /// entity through GetEntity. It skips the three Int16 values after the header, and unlike
        /// ReadFiele this layout has no base-entity data and no centre-line points.
        /// </summary>
        public static CrossObject Creator(string pth)
        {
            SnowFile f = SnowFile.OpenFile(pth);
            string head = f.ReadString();
            if (head != "Cross") return null;
            f.ReadInt16();
            f.ReadInt16();
            f.ReadInt16();
            CrossObject obj = new CrossObject();
            obj.Xdim = f.ReadInt32Array();
            obj.Ydim = f.ReadInt32Array();
            obj.inPoint = f.ReadPoint2d();
            int count = f.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                CrossType ct = new CrossType(f);
                Entity ent = ct.GetEntity();
                if (ent != null) obj.Data.Add(ct);
            }
            if (obj.Data.Count == 0) return null;
            return obj;
        }
        public void AddData(CrossType dt)
        {
            Data.Add(dt);
        }
        public override void Draw(Geometry g)
        {
            g.DrawPolyline(Points, 20, false);
            if (_Off == null)
            {
                List<int> offs = new List<int>();
                foreach (CrossType ct in Data)
                {
                    // Only entries whose Name is 3 are read as CrossFrame outlines.
                    if (ct.Name == 3)
                    {
                        CrossFrame frame = (CrossFrame)ct.GetEntity();
                        if (frame != null)
                        {
                            foreach (Point2d pt in frame.Points)
                            {
                                // Example: with inPoint.X at 1000 and vertices at X 700, 1005 and
                                // 1300, the offsets are -300, 5 and 300, and the 5 is dropped as
                                // lying within 10 of the base point.
                                int off = (int)(pt.X - inPoint.X);
                                if (Math.Abs(off) > 10) offs.Add(off);
                            }
                        }
                    }
                }
                // The comparer treats offsets less than 10 apart as equal, so 300 and 305 give a
                // single line. An empty result becomes null, so the offsets are worked out again
                // on the next Draw.
                _Off = Overt.Distinct<int>(offs, (a, b) => Math.Abs(a - b) < 10).ToArray();
                if (_Off != null && _Off.Length == 0) _Off = null;
            }
            if (_Off == null) return;
            foreach (int off in _Off)
            {
                // Each offset gives a parallel copy of the centre line, and copies with fewer than
                // two points are not drawn.
                Point2d[] pts = Snow.Utility.OffsetPolyline(Points, off, 1);
                if (pts != null && pts.Length > 1) g.DrawPolyline(pts, false);
            }
        }
        List<JLine> GetJLines(int jj)
        {
            if (_Off == null) return null;
            int min = _Off.Min();
            int max = _Off.Max();
            // If every offset is positive, the largest is used; otherwise the smallest, that is,
            // the most negative.
            int off = min > 0 && max > 0 ? max : min;
            Point2d[] pts = Snow.Utility.OffsetPolyline(Points, off, 1);
            // Goes on only when the offset line has one vertex for each centre-line vertex, so
            // segments can be paired by index.
            if (pts.Length != Points.Count) return null;
            for (int i = 1; i < pts.Length; i++)
            {
                SegmentLine2d line = new SegmentLine2d(Points[i - 1], Points[i]);
                SegmentLine2d line2 = new SegmentLine2d(pts[i - 1], pts[i]);
                int len = (int)line.Length();
                if (len >= jj && !(line2.Length() < jj))
                {
                    Vector2d vt = line.Vector().Normal();
                    int s = (int)(vt * (pts[i - 1] - Points[i - 1]));
                    int t = (int)(vt * (pts[i] - Points[i - 1]));
                    int from = Math.Min(s, 0);
                    int to = Math.Max(t, len);
                    List<int> ls = new List<int>();
                }
            }
            return null;
        }
        public void LiaoBao(CrossSteel j)
        {
            if (j.PointCount < 2) return;
            int[] xs = new int[j.PointCount];
            for (int i = 0; i < j.PointCount; i++)
            {
                // Measures each bar vertex as its X distance from inPoint, then sorts the
                // distances so the first and last are the extremes.
                xs[i] = (int)(j[i].X - inPoint.X);
            }
            Array.Sort(xs);
            int first = xs[0];
            int last = xs.Last();
        }
        private static void __MovePolyline(Entity e, Point3d pt)
        {
            CrossObject line = (CrossObject)e;
            int N = line.Points.Count;
            line.Points[N - 1] = pt.To2d();
        }
        /// <summary>
        /// 定义剖面模板: the picked frames, bars and dots, about a picked base point, become the
        /// template that _DrawCrossObject draws along a centre line.
        /// </summary>
        public static void _SetCrossObject(object dc)
        {
            Snow.Editor e = (Snow.Editor)dc;
            // Only CrossFrame, CrossSteel and CrossSteelPoint entities can be selected.
            Snow.PromptEntitySResult r = e.SelectEntityS("选择剖面", en => en is CrossFrame || en is CrossSteel || en is CrossSteelPoint);
            if (r.Status != Snow.PromptStatus.OK) return;
            Snow.PromptPointResult ppr = e.GetPoint("指定基点");
            e.ClearSeleEntityS();
            if (ppr.Status != Snow.PromptStatus.OK) return;
            CrossObject obj = new CrossObject();
            obj.inPoint = ppr.Value.To2d();
            foreach (Entity en in r.Value)
            {
                CrossType ct = CrossType.Creator(en);
                // Skips entities that CrossType.Creator can't convert, and replaces the static
                // template only when at least one entity converts.
                if (ct != null) obj.AddData(ct);
            }
            if (obj.Data.Count > 0) CrossObjectDrawObject = obj;
        }
        public static void _DrawCrossObject(object dc)
        {
            if (CrossObjectDrawObject == null) return;
            Snow.Editor e = (Snow.Editor)dc;
            e.ClearSeleEntityS();
            Snow.PromptPointResult ppr = e.GetPoint("指定起点");
            if (ppr.Status != Snow.PromptStatus.OK) return;
            // The copy gets a new Points list, so editing the line while drawing never touches the
            // template's own centre line.
            CrossObject pline = (CrossObject)CrossObjectDrawObject.Copy();
            pline.Points = new List<Point2d>() { ppr.Value.To2d(), ppr.Value.To2d() };
            e.StartRecord();
            while (true)
            {
                Snow.PromptPointResult ppr2 = e.GetPoint("指下一点", pline, __MovePolyline);
                if (ppr2.Status != Snow.PromptStatus.OK)
                {
                    pline.Points.RemoveAt(pline.Points.Count - 1);
                    // After the rubber-band point is dropped, two remaining points are enough to
                    // keep the line, whereas CrossFrame needs three.
                    if (pline.Points.Count <= 1) break;
                    e.AddEntity(pline, true);
                    e.Commit();
                    break;
                }
                pline.Points.Add(ppr2.Value.To2d());
            }
            e.EndRecord();
            e.Draw();
        }

        struct JLine
        {
            public Point2d sp;
            public Point2d ep;
            public JLine(Point2d s, Point2d e)
            {
                sp = s;
                ep = e;
            }
        }
    }
}
