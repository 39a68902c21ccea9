/*
 * Defines an axis grid by lists of spacings along X and Y, each starting as a single 500 span,
 * with one grip at inPoint that moves it. Draw uses Geometry.Purpose to choose between grid lines
 * and a dimension for each span. Each span is tagged through EditText with a signed index, which
 * ReceiveInput decodes to edit that span from typed numbers. The file data is the two spacing
 * lists followed by inPoint, with no leading marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using System.Drawing;
using BaseLib;

namespace BaseUnit
{
    public class LineNetwork : Entity
    {
        public Point2d inPoint;
        public List<int> Xdim = new List<int>() { 500 };
        public List<int> Ydim = new List<int>() { 500 };

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            f.WriteInt32Array(Xdim);
            f.WriteInt32Array(Ydim);
            f.WritePoint2d(inPoint);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            Xdim = f.ReadInt32Array().ToList();
            Ydim = f.ReadInt32Array().ToList();
            inPoint = f.ReadPoint2d();
        }
        public override void Draw(Geometry g)
        {
            // Purpose 2 draws the grid lines, and any other purpose draws the dimensions.
            myDraw(g, g.Purpose() == 2);
        }
        public void myDraw(Geometry g, bool f)
        {
            g.SetColor(Color.Teal);
            DimType dt = new DimType();
            dt.ArrowType = 1;
            dt.TextHeight = 100;
            dt.ArrowSize = 50;
            double xd = this.Xdim.Sum();
            double yd = this.Ydim.Sum();
            // Lines overshoot the grid by 200 at both ends; vertical lines run from -200 to the Y
            // total plus 200.
            if (f) g.DrawLine(0, -200, 0, yd + 200);
            double at = 0.0;
            for (int i = 0; i < Xdim.Count; i++)
            {
                // Tags are 1-based, positive for X spans and negative for Y spans, matching how
                // ReceiveInput decodes its data.
                g.EditText(i + 1);
                if (!f)
                    Geometry.DrawRotatedDim(g, dt, new Point2d(at, -200), new Point2d(at + Xdim[i], -200), new Point2d(at + Xdim[i], -600), null);
                at += Xdim[i];
                if (f) g.DrawLine(at, -200, at, yd + 200);
            }
            // Y dimensions are rotated a quarter turn so they run along the Y axis.
            double rt = Math.PI * 0.5;
            if (f) g.DrawLine(-200, 0, xd + 200, 0);
            double at2 = 0.0;
            for (int i = 0; i < Ydim.Count; i++)
            {
                g.EditText(-i - 1);
                if (!f)
                    Geometry.DrawRotatedDim(g, dt, new Point2d(-200, at2), new Point2d(-200, at2 + Ydim[i]), new Point2d(-600, at2 + Ydim[i]), null, rt);
                at2 += Ydim[i];
                if (f) g.DrawLine(-200, at2, xd + 200, at2);
            }
        }

        public override void GetGripPoints(List<Grip> grips)
        {
            grips.Add(new Grip(this, inPoint.To3d(), 0));
        }
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            inPoint += offset;
        }

        /// <summary>
        /// Returns false when nothing changes. With no number, the span is deleted unless it is the
        /// last one; with one number, it is replaced; with several, it becomes that many spans.
        /// Example: Xdim [500,600], data 2 and text that GetUInt parses to 300 and 300 give
        /// [500,300,300].
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            uint[] NUM = UtilityB.GetUInt(ref txt);
            int off = (int)data;
            if (off > 0)
            {
                off--;
                if (NUM == null)
                {
                    if (this.Xdim.Count == 1) return false;
                    this.Xdim.RemoveAt(off);
                }
                else if (NUM.Length == 1)
                {
                    if (this.Xdim[off] == NUM[0]) return false;
                    this.Xdim[off] = (int)NUM[0];
                }
                else
                {
                    // Inserts the earlier numbers before the span, shifting it right, then
                    // overwrites the span with the last number.
                    for (int i = 0; i < NUM.Length - 1; i++)
                        Xdim.Insert(off++, (int)NUM[i]);
                    Xdim[off] = (int)NUM[NUM.Length - 1];
                }
            }
            else
            {
                // Negative data -n addresses Ydim at index n-1.
                off = -off;
                off--;
                if (NUM == null)
                {
                    if (this.Ydim.Count == 1) return false;
                    this.Ydim.RemoveAt(off);
                }
                else if (NUM.Length == 1)
                {

                    if (this.Ydim[off] == NUM[0]) return false;
                    this.Ydim[off] = (int)NUM[0];
                }
                else
                {
                    for (int i = 0; i < NUM.Length - 1; i++)
                        Ydim.Insert(off++, (int)NUM[i]);
                    Ydim[off] = (int)NUM[NUM.Length - 1];
                }
            }
            return true;
        }
    }
}
