/*
 * Models an axis-aligned rectangle given by two opposite corners, a float value and a flag that
 * picks its fill color. It is built directly or from an XML node, and ToString writes the sp, ep
 * and value attributes back as an entity element. DrawShow fills and outlines it and labels a
 * nonzero value; GridPick never selects it.
 */
using System;
using System.Linq;
using Bamboo;
using Cherry;
using OpenGLV;
using System.Windows.Forms;
using System.Xml;

namespace WallColumn
{
    public class RectBGao : Entity
    {
        public Bamboo.Point2D sp;
        public Bamboo.Point2D ep;

        public float value = 0;
        public bool isNormal = true;
        public RectBGao(Point2D p1, Point2D p2, bool isNormal1 = true)
        {
            sp = p1;
            ep = p2;
            this.isNormal = isNormal1;
        }
        public double Width
        {
            get
            {
                return Math.Abs(this.sp.X - this.ep.X);
            }
        }
        public double Height
        {
            get
            {
                return Math.Abs(this.sp.Y - this.ep.Y);
            }
        }

        /// <summary>
        /// A null node leaves the corners at their defaults, and isNormal is not read here, so it
        /// stays true.
        /// </summary>
        public RectBGao(XmlNode Node)
        {
            if (Node == null) return;
            sp = (Point2D)ZAN.AttrVal<string>(Node, "sp");
            ep = (Point2D)ZAN.AttrVal<string>(Node, "ep");
            value = ZAN.AttrVal<float>(Node, "value");

        }

        public override string ToString()
        {
            var str = @"<entity ent_name=""RectBGao"" sp=""{0}"" ep=""{1}"" value=""{2}""/>";
            return string.Format(str, sp, this.ep, this.value);
        }
        public override void DrawShow(bool a = false)
        {
            // Skips rectangles whose corners coincide, e.g. sp = ep = (5,5).
            if (this.sp.X == this.ep.X && this.sp.Y == this.ep.Y) return;
            // The first point is repeated at the end to close the white outline.
            Point2D[] pp = {
                this.sp,
                new Point2D(this.sp.X, this.ep.Y, 0),
                this.ep,
                new Point2D(this.ep.X, this.sp.Y, 0),
                this.sp
            };
            this.FillRect(pp);

            ZAN.DrawLineS(Color3ub.White, pp);

            if (this.value != 0)
            {
                // Centred horizontally, 200 units above the lower edge.
                var p = new Point2D((sp.X + ep.X) / 2, Math.Min(sp.Y, ep.Y) + 200, 0);
                // Only positive values get a "+"; negatives keep their own sign. "G3" keeps three
                // significant digits, so 1.2345 prints as 1.23.
                var str = "预抬高：" + (this.value > 0 ? "+" : "") + this.value.ToString("G3") + "mm";
                ZAN.DrawString(Color3ub.White, str, p, 300, 0, 1, 1);
            }

        }

        public void FillRect(Point2D[] arr)
        {
            VGL.glEnable(VGL.GL_BLEND);

            if (this.isNormal) VGL.glColor4d(0, 0, 255, 0.2);
            else
                VGL.glColor4d(0, 255, 0, 0.2);
            VGL.glBegin(VGL.GL_QUADS);
            // Stops before the repeated closing point, so a five-point array gives exactly the
            // four vertices of one quad.
            for (int i = 0; i < arr.Length - 1; i++)
            {
                VGL.glVertex2d(arr[i].X, arr[i].Y);
            }
            VGL.glEnd();
            VGL.glDisable(VGL.GL_BLEND);
        }
        public override Box2D DBox()
        {
            // Orders each axis with Min and Max, so the box is valid whichever corners sp and ep
            // are.
            return new Box2D(Math.Min(this.sp.X, this.ep.X), Math.Min(this.sp.Y, this.ep.Y), Math.Max(this.sp.X, this.ep.X), Math.Max(this.sp.Y, this.ep.Y));
        }
        public override bool GridPick(Box2D e)
        {
            return false;
        }
        public override Entity Copy()
        {
            // The copy keeps the corners, value and isNormal.
            return new RectBGao(this.sp, this.ep, this.isNormal) { value = this.value };
        }


        public void ChangeMatrix()
        {
            VGL.glPushMatrix();
            VGL.glTranslated(0, 0, 3000);
            VECTOR3D tou = new VECTOR3D(1, 0, 0);


            var uu = EvmeFen.ToDu(new VECTOR3D(0, 0, 1).Angle(tou));
            var oo = new VECTOR3D(0, 0, 1) & tou;
            VGL.glRotated(uu, oo.X, oo.Y, oo.Z);
            VGL.glPopMatrix();
        }

    }


}
