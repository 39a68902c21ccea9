/*
 * Corner and centre grips for scaling an area against a shared reference point. gtype 0 and 1 are
 * opposite corner grips that draw lines toward the reference point and, while dragged, a clamped
 * preview of the new corner; gtype 2 is a centre marker. SelectDraw stores the dragged corner in
 * mx and my, and SetCanZhao then hands that point to the other grips in the grip list as their new
 * reference point, so it depends on a preceding SelectDraw.
 */
using System.Collections.Generic;
using Snow;
using Grand;
using System.Drawing;
using System.Windows.Forms;

namespace Bridge
{
    class SuoFangGrip : Grip
    {
        internal int rowIndex = -1;
        internal int gtype = -1;
        internal Point2d CZpt; //参照点
        bool IsSelect = false;
        public List<SuoFangGrip> grip = null;
        public double mx, my;
        public double X, Y;

        /// <summary>
        /// Grips with this grip's gtype, itself included, are skipped; the centre grip moves along
        /// one axis only, to mx after a gtype 1 drag and to my otherwise, and each updated grip
        /// gets fresh X and Y offsets.
        /// </summary>
        public void SetCanZhao()
        {
            if (grip == null) return;
            foreach (SuoFangGrip g in grip)
            {
                if (g.gtype == this.gtype) continue;
                g.IsSelect = true;
                if (g.gtype == 2)
                {
                    if (gtype == 1)
                        g.Point = new Point3d(mx, g.Point.Y, 0);
                    else
                        g.Point = new Point3d(g.Point.X, my, 0);
                }
                g.CZpt = new Point2d(mx, my);
                g.X = g.CZpt.X - g.Point.X;
                g.Y = g.CZpt.Y - g.Point.Y;

            }
        }

        /// <summary>
        /// data[1] and data[2] give rowIndex and gtype, and data itself is passed to the base Grip.
        /// </summary>
        public SuoFangGrip(Point2d pt, int[] data,Point2d czpt)
            : base(pt, data)
        {
            rowIndex = data[1];
            gtype = data[2];
            CZpt = czpt;
            // X and Y are the grip's offset to the reference point, set at creation, refreshed when
            // the reference point moves, and used as the baseline for dragging.
            X = CZpt.X - Point.X;
            Y = CZpt.Y - Point.Y;
            this.HideEntity = true;
        }



        public override void Draw(Geometry g, double z)
        {
            g.SetColor(IsSelect ? Color.Red : Color.SkyBlue);
            g.PushMatrix();
            g.Translated(this.Point);
            g.Scaled(z,z,1);
            switch (gtype)
            {
                case 0:
                case 1:
                    g.DrawLine(new Point2d(0, 0), new Point2d((this.CZpt.X - this.Point.X) / z, 0));
                    g.DrawLine(new Point2d(0, 0), new Point2d(0, (this.CZpt.Y - this.Point.Y) / z));
                    if (gtype == 1)
                        g.FillRectangle(new Point2d(0, 0), -6, 6);
                    else
                        g.FillRectangle(new Point2d(0, 0), 6, -6);
                    break;
                case 2:
                    g.DrawCircle(new Point3d(), 7);
                    g.DrawLine(-4, -4, 4, 4);
                    g.DrawLine(-4, 4, 4, -4);
                    break;
            }
            g.PopMatrix();
        }

        public override void SelectDraw(Geometry g, double z)
        {
            if (gtype==2) return;
            g.SetColor(Color.Red);
            g.PushMatrix();
            g.Translated(this.Point);
            g.Scaled(z, z, 1);
            // Drawing is in scaled space, so the drag offset and every length is divided by z.
            Point2d drawpt = new Point2d(MovedPosition.X / z, MovedPosition.Y / z);
            
            // y and x are what remains of the offset to the reference point after the drag.
            double y=this.Y - MovedPosition.Y;
            double x=this.X - MovedPosition.X;
            switch (gtype)
            {
                case 0://左
                    // The gtype 0 corner is held at least 40 past the reference in Y and 60 short
                    // of it in X: with Y 100 and a drag of 70, y is 30, which is above -40, so
                    // drawpt.Y becomes 140 / z.
                    if (y > -40) drawpt.Y = (this.Y + 40) / z;
                    if (x < 60) drawpt.X = (this.X - 60) / z;

                    g.DrawLine(drawpt, new Point2d(this.X / z, drawpt.Y));
                    g.DrawLine(drawpt, new Point2d(drawpt.X, this.Y / z));
                    g.FillRectangle(drawpt, 6, -6);
                    break;
                case 1://右
                    // The gtype 1 corner is clamped the opposite way, to at least 40 below and 60
                    // beyond the reference offsets.
                    if (y < 40) drawpt.Y = (this.Y - 40) / z;
                    if (x > -60) drawpt.X = (this.X + 60) / z;
                    g.DrawLine(drawpt, new Point2d(this.X / z, drawpt.Y));
                    g.DrawLine(drawpt, new Point2d(drawpt.X, this.Y / z));
                    g.FillRectangle(drawpt, -6, 6);
                    break;
                case 2://中
                        g.DrawCircle(new Point3d(), 7);
                        g.DrawLine(-4,-4,4,4);
                        g.DrawLine(-4,4,4,-4);
                        break;
            }
            g.PopMatrix();

            // CZpt minus the X and Y offsets is the grip point, so mx and my are the clamped
            // corner back in unscaled units.
            this.mx = this.CZpt.X - this.X + drawpt.X*z;
            this.my = this.CZpt.Y - this.Y + drawpt.Y*z;
        }
    }
}
