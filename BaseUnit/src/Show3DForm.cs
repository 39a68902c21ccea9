/*
 * Records drawing commands as shapes and replays them each time the embedded 3D control redraws.
 * Callers set a color and width, call SetType to choose a shape, then add points with AddPoint.
 * The next SetType call stores the pending points as one shape. SquareColumn and Polygon3d store
 * their shape at once. Draw picks the drawing call from each shape's type code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Snow;
using Grand;

namespace BaseUnit
{
    public partial class Show3DForm : Form
    {
        /// <summary>
        /// The 3D control fills the form and calls Draw through StartDraw whenever it repaints.
        /// </summary>
        SnowDraw3D d3d;
        /// <summary>
        /// Stored shapes, drawn in list order on every repaint.
        /// </summary>
        List<myData> DataS = new List<myData>();
        /// <summary>
        /// Pending shape state: type code, color, points and width. Color and width also apply to
        /// SquareColumn and Polygon3d.
        /// </summary>
        byte Itype;
        Color Icolor = Color.White;
        List<Point3d> Ipoints = new List<Point3d>();
        int Iwidth;
        public Show3DForm()
        {
            InitializeComponent();
            d3d = new SnowDraw3D();
            d3d.StartDraw = this.Draw;
            this.Controls.Add(d3d);
            d3d.Dock = DockStyle.Fill;
            d3d.IsSpeedUp = true;
        }

        private void Show3DForm_Load(object sender, EventArgs e)
        {
        }
        public void AddEntity(Snow.Entity e)
        {
            d3d.AddEntity(e);
        }
        private void Draw(Snow.Geometry g)
        {
            foreach (var v in DataS)
            {
                g.SetMaterial(v.color);
                // Type 1 draws one segment between the first two points; any further points are
                // not drawn.
                if (v.type == 1)
                {
                    var p = (Point3d[])v.pts;
                    g.DrawLine(p[0], p[1]);
                }
                else if (v.type == 3)
                {
                    var p = (Point3d[])v.pts;
                    Snow.Geometry.DrawCylinderPolyline(g, p, v.width, 10);
                }
                else if (v.type == 4)
                {
                    var p = (double[])v.pts;
                    Snow.Geometry.SquareColumn(g, v.color, new Point3d(p[0], p[1], p[2]), p[3], p[4], p[5]);
                }
                else if (v.type == 5)
                {
                    var p = (Point3d[])v.pts;
                    Snow.Geometry.Polygon3d(g, v.color, p);
                }
            }
        }
        public void SetColor(Color c)
        {
            this.Icolor = c;
        }
        /// <param name="t">1：直线</param>
        public void SetType(byte t)
        {
            // Stores the pending points under the previous type only when a type was set and there
            // are at least two points. For example, SetType(1), two AddPoint calls, then
            // SetType(3) stores one line.
            if (Itype != 0 && Ipoints.Count > 1)
            {
                DataS.Add(new myData(Itype, Icolor, Ipoints.ToArray(), Iwidth));
                Ipoints = new List<Point3d>();
            }
            Itype = t;
        }
        public void AddPoint(Point3d pt)
        {
            this.Ipoints.Add(pt);
        }
        public void AddPoint(Point3d[] pt)
        {
            this.Ipoints.AddRange(pt);
        }
        public void SetWidth(int w)
        {
            // Negative widths are stored as their magnitude, so -3 becomes 3.
            this.Iwidth = Math.Abs(w);
        }
        public void SquareColumn(Point3d pt, double xw, double yw, double length)
        {
            this.DataS.Add(new myData(4, Icolor, new double[6] { pt.X, pt.Y, pt.Z, xw, yw, length }, Iwidth));
        }
        public void Polygon3d(IList<Point3d> ps)
        {
            this.DataS.Add(new myData(5, Icolor, ps.ToArray(), Iwidth));
        }
        /// <summary>
        /// One stored shape; pts is a Point3d array, or a double array for type 4.
        /// </summary>
        class myData
        {
            public byte type;
            public Color color;
            public object pts;
            public int width;
            public myData(byte t, Color c, object ps, int w)
            {
                type = t;
                color = c;
                pts = ps;
                width = w;
            }
        }

        private void Show3DForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            d3d.Created(null);
        }

    }
}
