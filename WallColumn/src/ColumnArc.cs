/*
 * Models a circular column outline centred on the origin and keeps the Z_Bar items that belong to
 * it evenly spaced on an inner ring 38 units inside the radius. Changing the Radius, or calling
 * InsertArc, finds those bars with FidArc and places them at equal angles starting from angle 0.
 * InsertArc also sets alternating isC flags, first on the arc's bars and then on every other bar.
 * Drawing, picking and snapping all use the same origin-centred circle. ToString and the XmlNode
 * constructor read and write the same radius attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Bamboo;
using Cherry;

namespace WallColumn
{
    public class ColumnArc : ColumnLine
    {
        bool isluo;
        /// <summary>
        /// Assigning the current value does nothing; any real change calls Created once the arc
        /// belongs to a Document.
        /// </summary>
        public bool isLuo
        {
            get { return isluo; }
            set
            {
                if (isluo == value) return;
                isluo = value;
                if (Document != null) Created();
            }
        }
        double radius;
        /// <summary>
        /// The setter moves the bars before storing the new radius, so they are placed on the new
        /// ring. It only moves them when more than one bar matches FidArc. Example: 4 bars and
        /// value 500 give a step of π/2 and r1 = 462, which places the bars at (462,0), (0,462),
        /// (-462,0) and (0,-462).
        /// </summary>
        public double Radius
        {
            get { return radius; }
            set
            {
                if (Document != null)
                {
                    List<Z_Bar> Zs = Document.OfType<Z_Bar>();
                    List<Z_Bar> Zs1 = Zs.Where(p => p.FidArc(this)).ToList();
                    if (Zs1.Count > 1)
                    {
                        Zs1.OrderBy(PaiXu);
                        double jiao = Math.PI * 2 / Zs1.Count;
                        double j = 0;
                        double r1 = value - 38;
                        for (int i = 0; i < Zs1.Count; i++)
                        {
                            double x = r1 * Math.Cos(j);
                            double y = r1 * Math.Sin(j);
                            Zs1[i].Point = new Point2D(x, y, 0);
                            j += jiao;
                        }
                    }
                }
                radius = value;
                if (Document != null) Created();
            }
        }
        /// <summary>
        /// A new arc starts with the isLuo marker off and the colour white.
        /// </summary>
        public ColumnArc(double r)
        {
            isluo = false;
            radius = r;
            Color = Color3ub.White;
        }
        public override string ToString()
        {

            // The attribute name here is the same one the XmlNode constructor reads back.
            string sr = "<WallColumn.ColumnArc 半径=\"{0}\" />";
            return string.Format(sr, Radius.ToString());
        }
        public ColumnArc(XmlNode Node)
        {
            isluo = false;
            radius = Node.AttrVal<double>("半径");
            Color = Color3ub.White;
        }


        public override bool GridPick(Box2D e)
        {
            return DBox().Intersection(e);
        }

        /// <summary>
        /// The two inner rings at Radius-38 and Radius-18 are drawn only when Radius is over 99.
        /// </summary>
        public override void DrawShow(bool boo=true)
        {
            ZAN.DrawArc(Color3ub.White, new Point2D(), Radius);
            if (Radius > 99)
            {
                ZAN.DrawArc(new Color3ub(0, 40, 40), new Point2D(), Radius - 38);
                ZAN.DrawArc(Color3ub.Red, new Point2D(), Radius - 18, 0, Math.PI * 2, 8);
            }

            // The yellow polyline zig-zags between x = r and x = r+300, from y = -250 to 250,
            // starting 200 units outside the circle. Example: with Radius 400 it spans x 600 to
            // 900.
            if (isluo)
            {
                double r = Radius + 200;
                Point2D[] ps = new Point2D[]
                {
                    new Point2D(r+300,-250,0),
                    new Point2D(r,-250,0),
                    new Point2D(r+300,-150,0),
                    new Point2D(r,-50,0),
                    new Point2D(r+300,50,0),
                    new Point2D(r,150,0),
                    new Point2D(r+300,250,0),
                    new Point2D(r,250,0)
                };
                ZAN.DrawLineS(Color3ub.Yellow, ps);
            }
        }
        /// <summary>
        /// Snaps to the inner ring where the bars sit, along the direction from the origin towards
        /// p. Example: Radius 438 and p = (100,100) give angle π/4 and the point (282.8, 282.8).
        /// Returns null when that point lies outside e.
        /// </summary>
        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            Line2D l = new Line2D(new Point2D(), p);
            double jiao = l.Angle;

            double x = (Radius - 38) * Math.Cos(jiao);
            double y = (Radius - 38) * Math.Sin(jiao);

            if (!e.Intersection(new Point2D(x, y,0))) return null;

            return new CatchLatelyPoint(new Point2D(x, y, 0));
        }
        /// <summary>
        /// Returns a new arc with the same radius.
        /// </summary>
        public override  ColumnLine Mirro(Line2D L)
        {
            return new ColumnArc(Radius);
        }

        public override Entity Entity4()
        {
            return new Circle(new Point2D(),Radius*4);
        }

        /// <summary>
        /// Returns a plain Circle with the same radius and centre, which isAbove delegates to.
        /// </summary>
        public override Entity Copy()
        {
            return new Circle(new Point2D(), Radius);
        }

        public override bool isAbove(Point2D Pt)
        {
            return Copy().isAbove(Pt);
        }


        public override double[] GetX()
        {
            return new double[2] { -Radius, Radius };
        }
        public override double[] GetY()
        {
            return new double[2] { -Radius, Radius };
        }

        public override Box2D DBox()
        {
            return new Box2D(-Radius,-Radius,Radius,Radius);
        }
        /// <summary>
        /// Orders two bars by the angle of the line from the origin to each bar's point. Returns
        /// -1, 1, or 0 when the angles are equal.
        /// </summary>
        public static int PaiXu (Z_Bar a, Z_Bar b)
        {
            Line2D l1 = new Line2D(new Point2D(), a.Point);
            double jiao1 = l1.Angle;

            Line2D l2 = new Line2D(new Point2D(), b.Point);
            double jiao2 = l2.Angle;
            if (jiao1 < jiao2) return -1;
            if (jiao1 > jiao2) return 1;
            return 0;
        }

        /// <summary>
        /// Only acts when at least 2 bars match FidArc.
        /// </summary>
        public override void InsertArc()
        {
            if (Document == null) return;
            List<Z_Bar> Zs = Document.OfType<Z_Bar>();
            List<Z_Bar> Zs1 = Zs.Where(p => p.FidArc(this)).ToList();
            if (Zs1.Count < 2) return;

            Zs1.OrderBy(PaiXu);
            double jiao = Math.PI * 2 / Zs1.Count;
            double j = 0;
            double r1 = Radius - 38;
            // The flag alternates false, true, false, and so on. It carries on from the arc's bars
            // into the remaining bars, so with 3 arc bars the first other bar gets true.
            bool boo = false;
            for (int i = 0; i < Zs1.Count; i++)
            {
                double x = r1 * Math.Cos(j);
                double y = r1 * Math.Sin(j);
                Zs1[i].Point = new Point2D(x, y, 0);
                Zs1[i].isC = boo;
                boo = !boo;
                // Taking each placed bar out of Zs leaves only the other bars for the second loop.
                Zs.Remove(Zs1[i]);
                j += jiao;
            }
            for (int i = 0; i < Zs.Count; i++)
            {
                Zs[i].isC = boo;
                boo = !boo;
            }
        }

                
        /// <summary>
        /// Formats x, y and the radius field into a Lisp expression string.
        /// </summary>
        public override string LispText(double x, double y, string layer)
        {
            string s = "(ACAD_Circle4 {0} {1} {2})";
            return string.Format(s, x.ToString(), y.ToString(),radius.ToString());
        }
    }
}
