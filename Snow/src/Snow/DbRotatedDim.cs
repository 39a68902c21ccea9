/*
 * Describes a dimension that measures two points along the direction given by Angle, with
 * FangPoint fixing where the dimension line passes. Length projects the start-to-end vector onto
 * that direction and rounds it. Draw puts that value into the text before handing everything to
 * Geometry.DrawRotatedDim. The third grip moves FangPoint along with the dimension line. The file
 * methods share one field order, led by a 16-bit value that is written as 0 and skipped on read.
 */
using System;
using System.Collections.Generic;
using Grand;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Snow;

namespace Snow
{
    /// <summary>
    /// 旋转标注
    /// </summary>
    [Obsolete("改用 AcDimLinear")]
    public class DbRotatedDim : Entity
    {
        public Point2d StartPoint, EndPoint, FangPoint;
        public string TypeName;
        public string Text;
        public double Angle;
        [MethodImpl(MethodImplOptions.NoInlining)] public DbRotatedDim(Point2d sp, Point2d ep) 
        {
            // FangPoint starts at the start point, so the dimension line first passes through it.
            this.StartPoint = sp; this.EndPoint = ep; this.FangPoint = sp; this.Angle = 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public DbRotatedDim() { this.Angle = 0; }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void Draw(Geometry e)
        {
            string tx = this.Text;
            if (!string.IsNullOrEmpty(this.Text))
            {
                // The loop stops one short of the end so that Text[i + 1] stays valid. Only the
                // first "<>" is replaced: with Length 31, "L=<>" draws as "L=31".
                for (int i = 0; i < this.Text.Length - 1; i++)
                {
                    if (this.Text[i] == '<' && this.Text[i + 1] == '>')
                    {
                        double d = this.Length;
                        tx = this.Text.Remove(i, 2).Insert(i, d.ToString());
                        break;
                    }
                }
            }
            Geometry.DrawRotatedDim(e, TypeName, StartPoint, EndPoint, FangPoint, tx, Angle);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void GetGripPoints(List<Grip> grips)
        {
            Point3d p = this.StartPoint.To3d();
            grips.Add(new Grip(this, p, 0));
            p = this.EndPoint.To3d();
            grips.Add(new Grip(this, p, 1));
            Vector2d v1 = new Vector2d(1, 0);
            v1 = v1.Rotate(this.Angle);
            Line2d l = new Line2d(this.FangPoint, v1);
            // Both measured points are projected onto the line through FangPoint along Angle; the
            // third grip sits midway between the two projections.
            Point2d p1 = l.LatelyPoint(this.StartPoint);
            Point2d p2 = l.LatelyPoint(this.EndPoint);
            Vector2d v = (p2 - p1) * 0.5;
            p = (p1 + v).To3d();
            grips.Add(new Grip(this, p, 2));
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            int i = (int)g.Data;
            if (i == 0) StartPoint = this.StartPoint + offset;
            else if (i == 1) EndPoint = this.EndPoint + offset;
            else if (i == 2)
            {
                Vector2d v1 = new Vector2d(1, 0);
                v1 = v1.Rotate(this.Angle);
                Line2d l = new Line2d(this.FangPoint, v1);
                Point2d p1 = l.LatelyPoint(this.StartPoint);
                Point2d p2 = l.LatelyPoint(this.EndPoint);
                Vector2d v = (p2 - p1) * 0.5;
                // The grip's midpoint plus the offset becomes the new FangPoint, which moves the
                // dimension line to pass through it.
                Point2d pt = p1 + v; pt = pt + offset;
                FangPoint = pt;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // A 16-bit 0 is written ahead of the fields, and ReadFiele reads it and discards it.
            f.WriteInt16(0);
            f.WriteDouble(this.Angle);
            f.WritePoint2d(this.StartPoint);
            f.WritePoint2d(this.EndPoint);
            f.WritePoint2d(this.FangPoint);
            f.WriteString(this.Text);
            f.WriteString(this.TypeName);
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadInt16();
            this.Angle = f.ReadDouble();
            Point2d p1 = f.ReadPoint2d(); this.StartPoint = p1;
            Point2d p2 = f.ReadPoint2d(); this.EndPoint = p2;
            Point2d p3 = f.ReadPoint2d(); this.FangPoint = p3;
            this.Text = f.ReadString();
            this.TypeName = f.ReadString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)] public override void Transform(Matrax3d m)
        {
            Point2d p1 = this.StartPoint.Transform(m); this.StartPoint = p1;
            Point2d p2 = this.EndPoint.Transform(m); this.EndPoint = p2;
            Point2d p3 = this.FangPoint.Transform(m); this.FangPoint = p3;
            // The angle is mapped by the matrix too, so Length and the grips follow the
            // transformed direction.
            this.Angle = m.TAngle(this.Angle);
        }
        [Category("旋转标注")]
        [DisplayName("值")]
        public double Length
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get
            {
                Vector2d v1 = new Vector2d(1, 0);
                Vector2d v2 = v1.Rotate(Angle);
                Vector2d v3 = EndPoint - StartPoint;
                // Only the part along the direction counts. With Angle 0, start (0,0) and end
                // (30.6,40), this is |30.6|, which rounds to 31.
                double g = Math.Abs(v2 * v3);
                return Math.Round(g, 0);
            }
        }
        [DisplayName("文字替代")]
        [Category("旋转标注")]
        public string TextString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return Text; }
            [MethodImpl(MethodImplOptions.NoInlining)]set { Text = value; }
        }
    }
}
