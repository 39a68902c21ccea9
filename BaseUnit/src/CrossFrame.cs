/*
 * Holds a closed outline as a list of 2D points and draws it as a closed polyline. It stores the
 * outline as a zero byte followed by the point array. WriteFiele2 and ReadFiele2 handle only this
 * class's part, which the SnowFile constructor reads alone and WriteFiele and ReadFiele place
 * after the base entity data. DrawCrossFrame builds an outline interactively: the last list point
 * follows the cursor through __MovePolyline until a pick is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using System.Drawing;

namespace BaseUnit
{
    public class CrossFrame : Entity
    {
        public List<Point2d> Points = new List<Point2d>();
        public CrossFrame(IList<Point2d> ps)
        {
            // ToList copies the given points, so later changes to the caller's list don't reach
            // the outline.
            this.Points = ps.ToList();
            this.Color = Color.White;
        }
        public CrossFrame() { }

        public CrossFrame(SnowFile f) {
            ReadFiele2(f);
            this.Color = Color.White;
        }

        public override void Draw(Geometry e)
        {
            // With fewer than two points there is no segment to draw.
            if (Points.Count < 2) return;
            e.DrawPolyline(Points, true);
        }


        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            WriteFiele2(f);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            ReadFiele2(f);
        }
        public void WriteFiele2(SnowFile f)
        {
            f.WriteByte((byte)0);
            f.WritePoint2dArray(Points);
        }
        public void ReadFiele2(SnowFile f)
        {
            // Reads and ignores the leading byte that WriteFiele2 writes as zero.
            f.ReadByte();
            Points = f.ReadPoint2dArray().ToList();
        }

        /// <summary>
        /// Rubber-band callback that overwrites the last point with the cursor, so the list must
        /// already hold a point.
        /// </summary>
        private static void __MovePolyline(Entity e, Point3d pt)
        {
            CrossFrame line = (CrossFrame)e;
            int N = line.Points.Count;
            line.Points[N - 1] = pt.To2d();
        }
        public static void DrawCrossFrame(object dc)
        {
            Snow.Editor e = (Snow.Editor)dc;
            e.ClearSeleEntityS();
            Snow.PromptPointResult ppr = e.GetPoint("指定起点");
            if (ppr.Status != Snow.PromptStatus.OK) return;
            Point3d pt3 = ppr.Value;
            Point2d pt = pt3.To2d();
            // Starts with the picked point twice, and the second copy is the one the cursor moves.
            CrossFrame pline = new CrossFrame(new Point2d[] { pt, pt });
            e.StartRecord();
            while (true)
            {
                Snow.PromptPointResult ppr2 = e.GetPoint("指下一点", pline, __MovePolyline);
                if (ppr2.Status != Snow.PromptStatus.OK)
                {
                    // Removes the rubber-band point. Picking A, B and C and then cancelling leaves
                    // [A,B,C], three points, which is kept, while stopping after A and B drops the
                    // outline.
                    pline.Points.RemoveAt(pline.Points.Count - 1);
                    if (pline.Points.Count <= 2) break;
                    e.AddEntity(pline, true);
                    e.Commit();
                    break;
                }
                else
                {
                    Point2d pt2 = ppr2.Value.To2d();
                    pline.Points.Add(pt2);
                }
            }
            e.EndRecord();
            e.Draw();
        }
    }
}
