/*
 * Two grip types for the editor. MulJeTouGrip marks a point with a filled circle, labels it with
 * one or two lengths laid along a direction, and while selected can add a half-width note;
 * FindTextGrip draws a plain circle and, while selected, a line from itself to the mouse.
 */
using System;
using Snow;
using Grand;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Bridge
{
    class MulJeTouGrip : Grip
    {
        Vector2d N;
        public int ID1, ID2;
        public ULength Left;
        public ULength? Right = null;       
        double Angle;
        int isFan;
        public object SelDraw = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MulJeTouGrip(Point3d pt,Vector2d v,int id1,int id2,ULength l) : base(pt,null)
        {
            N = v;
            ID1 = id1;ID2 = id2;
            Left = l;
            isFan = Geometry.Reading(v);
            // N is multiplied by the value Geometry.Reading gives for v, and Angle is taken from
            // the adjusted N, so both labels are drawn along it.
            N *= isFan;
            Angle = N.Angle();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Draw(Geometry g, double z)
        {
            double r = 6 * z;            
            g.SetColor(0, 127, 255);            
            g.DrawCircle(Point, r);
            g.FillCircle(Point, r);            
            // Left is placed 100 units back along N times isFan and Right 100 units forward, both
            // shifted 100 along N turned 90°; the last argument is 0 or 2 by isFan, and the two
            // labels always get opposite values.
            g.DrawString(Left.ToString(), Point + (N.Rotate90() * 100).To3d() - (N * 100).To3d() * isFan, 100, Angle, 0.7, isFan == -1 ? 0 : 2);
            if (Right.HasValue)
            {
                g.DrawString(Right.Value.ToString(), Point + (N.Rotate90() * 100).To3d() + (N * 100).To3d() * isFan, 100, Angle, 0.7, isFan == -1 ? 2 : 0);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SelectDraw(Geometry g, double z)
        {
            if(SelDraw!=null)
            {
                // SelDraw must hold a Tuple<Vector2d, Point2d, int>, or this cast throws.
                var value = (Tuple<Vector2d, Point2d,int>)SelDraw;
                g.DrawString("板半宽："+value.Item3.ToString(), (value.Item2 + value.Item1.Rotate90() * 100).To3d(), 200, value.Item1.Angle(), 0.7, 1);
            }
            base.SelectDraw(g, z);
        }
    }
    class FindTextGrip : Grip
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FindTextGrip(Point3d pt, object t) : base(pt, t)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Draw(Geometry g, double z)
        {
            g.PushMatrix();
            g.Translated(Point);
            // Scaling by z makes this radius-6 circle match the 6 * z radius MulJeTouGrip draws
            // directly.
            g.Scaled(z, z, 1);
            g.DrawCircle(new Point3d(), 6);
            g.PopMatrix();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SelectDraw(Geometry g, double z)
        {
            Point3d pt2 = g.MousePoint();
            g.DrawLine(Point, pt2);
            double r = 6 * z;
            g.DrawCircle(pt2, r);
        }
    }
}
