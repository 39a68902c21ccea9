/*
 * Draws and edits a text annotation that has a marker at StartPoint and a leader line running to
 * EndPoint, where the text sits. When the two points are less than 401 apart, only the marker is
 * drawn. The bounding box is computed while drawing and cached in ThisBox, which DBox and GridPick
 * reuse. Grip drags, an in-place TextBox and the property setters all call Created after a change.
 * Two Intersect overloads test whether the marker sits on a column outline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

using Bamboo;
using Cherry;
using WallColumn.柱大样;
using Enchor;

namespace WallColumn
{
    public class Labeling: Entity
    {
        string Text;
        Point2D startPoint;
        Point2D endPoint;
        public Point2D StartPoint
        {
            get { return startPoint; }
            set
            {
                if (startPoint == value) return;
                startPoint = value;
                if (Document != null) Created();
            }
        }
        public Point2D EndPoint
        {
            get { return endPoint; }
            set
            {
                if (endPoint == value) return;
                endPoint = value;
                if (Document != null) Created();
            }
        }
        /// <summary>
        /// Each read builds a new JB_ZJ_2_2JJ from the stored text. The setter ignores a value
        /// whose ToString is empty.
        /// </summary>
        public JB_ZJ_2_2JJ BiaoZhu
        {
            get
            {
                return new JB_ZJ_2_2JJ(Text);
            }
            set
            {
                if (value.ToString() == "") return;
                Text = value.ToString();
                if (Document != null) Created();
            }
        }

        public Line2D Line { get { return new Line2D(startPoint, endPoint); } }
        public Labeling(Point2D sp, Point2D ep, string s)
        {
            startPoint = sp; endPoint = ep;Text = s;
            Color = new Color3ub(255, 255, 255);
        }
        /// <summary>
        /// While all-zero, this cached box makes DBox compute the box itself instead of using the
        /// one left by the last DrawShow.
        /// </summary>
        Box2D ThisBox = new Box2D();
        public override void DrawShow(bool boo = true)
        {
            ZAN.DrawArc(Color3ub.Cyan, startPoint, 10);
            // In the single-sided case only a 30×30 box around the marker is stored, and no leader
            // or text is drawn.
            if ((startPoint & endPoint) < 401)//单侧标注
            {
                ThisBox = new Box2D(startPoint - 15, startPoint + 15);

            }
            else
            {
                Point2D p = Line.YanSpt(-10);

                ZAN.DrawLine(Color3ub.Cyan, p, endPoint);

                //直接使用SHX字体 
                string ss =Text.Replace('A', '\u0082');
                ss =ss.Replace('B', '\u0083');
                ss =ss.Replace('C', '\u0084');
                ss =ss.Replace('D', '\u0085');


                

                double w = SHX.GetWidth(ss,80,0.7);
                Point2D p2 = endPoint;
                // When the leader points left, the text is shifted left by its width so that it
                // ends at EndPoint.
                if (endPoint.X < startPoint.X) p2.X -= w;

                ZAN.DrawLine(Color3ub.Cyan, p2, new Point2D(p2.X + w, p2.Y), 0);
                ZAN.DrawString(Color3ub.Lime, ss, p2, 80, 0, 0, 0.7);

                // The box covers the marker ±30 and the text area, 80 high. Example: start (0,0),
                // end (500,200) and w = 300 give x from -30 to 800 and y from -30 to 280.
                double x1 = Math.Min(startPoint.X - 30, p2.X);
                double x2 = Math.Max(startPoint.X + 30, p2.X+w);

                double y1 = Math.Min(startPoint.Y - 30, p2.Y);
                double y2 = Math.Max(startPoint.Y + 30, p2.Y+80);
                ThisBox = new Box2D(x1, y1, x2, y2);
            }
        }
        /// <summary>
        /// Moves both points in X and Y only; Z stays the same.
        /// </summary>
        public override void Move(double x, double y, double z)
        {
            startPoint.X += x;            startPoint.Y += y;
            endPoint.X += x;            endPoint.Y += y;
            if (Document != null) Created();
        }

        public override string ToString()
        {
            string sr = "<WallColumn.Labeling 起始点=\"{0}\" 终止点=\"{1}\" 标注=\"{2}\" />";
            return string.Format(sr, StartPoint.ToString(), EndPoint.ToString(), Text.Xtxt());
        }
        public Labeling(XmlNode Node)
        {
            startPoint = (Point2D)Node.AttrVal<string>("起始点");
            endPoint = (Point2D)Node.AttrVal<string>("终止点");
            Text = Node.AttrVal<string>("标注");
        }

        public override Box2D DBox()
        {
            // Computes the box only while ThisBox is still zero in X1, X2 and Y1. This uses the
            // same measurement as DrawShow, including the two-sided layout.
            if (ThisBox.X1 == 0 && ThisBox.X2 == 0 && ThisBox.Y1 == 0)
            {
                string ss = Text.Replace('A', '\u0082');
                ss = ss.Replace('B', '\u0083');
                ss = ss.Replace('C', '\u0084');
                ss = ss.Replace('D', '\u0085');
                double w = SHX.GetWidth(ss, 80, 0.7);
                Point2D p2 = endPoint;
                if (endPoint.X < startPoint.X) p2.X -= w;

            double x1 = Math.Min(startPoint.X - 30, p2.X);
            double x2 = Math.Max(startPoint.X + 30, p2.X + w);

            double y1 = Math.Min(startPoint.Y - 30, p2.Y);
            double y2 = Math.Max(startPoint.Y + 30, p2.Y + 80);
            ThisBox = new Box2D(x1, y1, x2, y2);
            }
            return ThisBox;
        }
        public override bool GridPick(Box2D e)
        {
            return e.Intersection(DBox());
        }

        /// <summary>
        /// A box centred within 401 of the marker always selects the label. After that, the leader
        /// line and then the text area are tested, with the text width raised to at least 100.
        /// </summary>
        public override bool Select(Box2D e)
        {
            if ((e.Center & startPoint) < 401)
                return true;

            if ((startPoint & endPoint) < 401) return false;

            Point2D p = Line.YanSpt(-10);

            if (e.Intersection(new Line2D(p, endPoint)))  return true;

            double w = SHX.GetWidth(Text, 80, 0.7);
            if (w < 100) w = 100;
            Point2D p2 = endPoint;
            if (endPoint.X < startPoint.X) p2.X -= w;
            if (e.Intersection(new Box2D(p2, new Point2D(p2.X + w, p2.Y + 80))))
                return true;

            return false;
        }
        public override void GetPinch(List<Pinch> Pinchs)
        {
            Pinchs.Add(new Pinch(this, startPoint, 0, MovePinch));
            Pinchs.Add(new Pinch(this, endPoint, 1, MovePinch));
        }
        /// <summary>
        /// Grip 0 is the start and grip 1 is the end. A drag that would bring one point within 500
        /// of the other is ignored.
        /// </summary>
        void MovePinch(Pinch p, Entity e)
        {
            if (p.ID == 0)
            {
                if ((p.Point & endPoint) < 500) return;
                startPoint = p.Point;
            }
            else
            {
                if ((p.Point & startPoint) < 500) return;
                endPoint = p.Point;
            }
            if (Document != null) Created();
        }
        /// <summary>
        /// Opens an edit box over the label's bounds. When it loses focus, textBox_Leave writes the
        /// edited text back through BiaoZhu.
        /// </summary>
        public override TextBox GetTextBox()
        {
            if (Document == null) return null;
            double scale = 80 / Document.ZoomNum;
            TextBox t = Document.CreateTextBox(DBox(), 100, Text);

            if (t != null)
            {
                t.Leave += new EventHandler(textBox_Leave);


                t.TextAlign =
                    HorizontalAlignment.Center;
            }
            return t;
        }
        void textBox_Leave(object sender, EventArgs e)
        {
            string ss = ((TextBox)sender).Text;
            BiaoZhu = new JB_ZJ_2_2JJ(ss);
        }
        public bool Intersect(ColumnGuJin G)
        {
            // With exactly two points, the single segment is offset by 16. A segment whose A and B
            // are both zero gives false.
            if (G.Count < 2) return false;
            if (G.Count == 2)
            {
                Line2D l = G.Line(0);
                if (l.A == 0 && l.B == 0) return false;
                l = l.Offset(16);
                return l.Intersect(startPoint, 10);
            }
            
            Point2D fp = new Point2D();
            // For each pair of consecutive segments, k takes the sign from the side of line i on
            // which point i+2 lies, and both segments are offset by that k. fp carries the start
            // of the offset next segment into the next pass. The last segment is tested only on
            // the final pass, where i = G.Count-3.
            for (int i = 0; i < G.Count - 2; i++)
            {
                Line2D l = G.Line(i);

                int k = 16;
                if (l.Position(G[i + 2]) < 0) k *= -1;

                l = l.Offset(k);
                Line2D l2 = G.Line(i + 1).Offset(k);

                if (i == 0) fp = l.StartPoint;
                if (new Line2D(fp, l.EndPoint).Intersect(startPoint, 10)) return true;
                fp = l2.StartPoint;
                if (i == G.Count - 3) if (l2.Intersect(startPoint, 10)) return true;
            }
            return false;
        }
        /// <summary>
        /// Tests a 20×10 box around the marker against the circle of radius Radius-18, the same
        /// ring ColumnArc draws in red.
        /// </summary>
        public bool Intersect(ColumnArc g)
        {
            Circle c = new Circle();
            c.Center = new Point2D();
            c.Radius = g.Radius - 18;
            Box2D b = new Box2D(new Point2D(startPoint.X - 10, startPoint.Y - 5,0), new Point2D(startPoint.X + 10, startPoint.Y + 5, 0));
            return c.GridPick(b);
        }

        /// <summary>
        /// Mirrors both points across L and keeps the same text in a new label.
        /// </summary>
        public Labeling Mirro(Line2D L)
        {
            Point2D p = startPoint.Mirror(L);
            Point2D p2 = endPoint.Mirror(L);
            return new Labeling(p, p2, Text);
        }
    }
}
