/*
 * Single-line text entity that stores an insertion point, a string, a height, a rotation in
 * radians, an X scale and an alignment code, and draws them through Geometry.DrawString. The same
 * fields are written and read in a fixed order for file storage, changed by Transform and by the
 * one grip at the insertion point, and exposed as properties whose setters silently ignore
 * out-of-range values. MidPoint derives a point from the insertion point using the alignment's low
 * two bits and half the measured string width.
 */
using Grand;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Snow
{
    /// <summary>
    /// 单行文字实体
    /// </summary>
    public class DbText : Entity, IText
    {
        private Point3d position;
        private string text;
        private double height;
        private double rotation;
        private double xScale;
        private int alignment;

        public DbText(Grand.Point3d sp, string t, double h, int ment, double ob,double xs)
            : base()
        {
            position = sp;
            text = t;
            height = h;
            rotation = ob;
            xScale = xs;
            alignment = ment;
        }
        /// <summary>
        /// Starts at the origin with empty text and zero height, rotation and X scale; the Height
        /// and XScale setters below would not accept those zero values.
        /// </summary>
        public DbText()
            : base()
        {
            Grand.Point3d a = new Grand.Point3d(0, 0, 0);
            position = a;
            text = "";
            xScale = 0;
            rotation = 0;
            height = 0;
            alignment = 0;
        }

        public override void Draw(Geometry e)
        {               
            e.EditText(text);
            e.DrawString(text, position, height, rotation, xScale, alignment);
        }

        /// <summary>
        /// Offers a single grip at the insertion point, so MoveGripPoints ignores which grip it
        /// gets and simply shifts the position by the offset.
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {

            grips.Add(new Grip(this, position, null));
        }
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            Point3d a = position;
            Vector3d a2 = offset;
            Point3d p2 = a + a2;
            position = p2;
        }
        /// <summary>
        /// The field order here must match ReadFiele exactly, after the base entity's data;
        /// alignment is stored as a 16-bit value and read back into an int.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            f.WritePoint3d(position);
            f.WriteString(text);
            f.WriteDouble(height);
            f.WriteDouble(rotation);
            f.WriteDouble(xScale);
            f.WriteInt16((short)alignment);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            Point3d p = f.ReadPoint3d();
            position=p;
            text = f.ReadString();
            height = f.ReadDouble();
            rotation = f.ReadDouble();
            xScale = f.ReadDouble();
            alignment = f.ReadInt16();
        }
        /// <summary>
        /// Replaces the text with any input string, including empty, unlike the Text setter, and
        /// always reports the input as accepted.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {           
            text = txt;
            return true;
        }
        /// <summary>
        /// Moves the insertion point by the matrix, turns the rotation with it and scales the
        /// height by the matrix's Zoom factor; X scale is left unchanged.
        /// </summary>
        public override void Transform(Matrax3d m)
        {
            Point3d p = position.Transform(m);
            position = p;
            rotation = m.TAngle(rotation);
            height *= m.Zoom();           
        }
        /// <summary>
        /// Sets the text and then calls Created; the parameterless overload below returns it.
        /// </summary>
        public void GetText(string txt)
        {
            text = txt;
            Created();
        }
        public string GetText()
        {
            return text;
        }
        /// <summary>
        /// 文字插入点
        /// </summary>
        [Browsable(false)]
        public Point3d Point
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// 文字X坐标
        /// </summary>
        [Category("单行文字"), DisplayName("X")]
        public double X
        {
            get { return position.X; }
            set { position.X = value; }
        }
        /// <summary>
        /// 文字Y坐标
        /// </summary>
        [Category("单行文字"), DisplayName("Y")]
        public double Y
        {
            get { return position.Y; }
            set { position.Y = value; }
        }
        /// <summary>
        /// 文字内容
        /// </summary>
        [Category("单行文字"), DisplayName("内容")]
        public string Text
        {
            get { return text; }
            set
            {
                // Null, empty or whitespace-only values are ignored, leaving the old text in
                // place.
                if (!string.IsNullOrWhiteSpace(value))
                    text = value;
            }
        }
        /// <summary>
        /// 文字高度
        /// </summary>
        [Category("单行文字"), DisplayName("高度"),EntityAttribute(Matching =true)]
        public double Height
        {
            get { return height; }
            set
            {
                // Heights below 1 are ignored.
                if (value >= 1)
                    height = value;
            }
        }
        /// <summary>
        /// 文字弧度
        /// </summary>
        [Browsable(false)]
        public double Angle
        {
            get { return rotation; }
            set
            {
                rotation = value;
            }
        }
        public double Xscale
        {
            get { return xScale; }
            set
            {
                // Same rule as XScale: values of 0.1 or less are ignored, and both properties
                // share the xScale field.
                if (value > 0.1)
                    xScale = value;
            }
        }
        /// <summary>
        /// 文字角度
        /// </summary>
        [EntityAttribute(Matching = true)]
        [Category("单行文字"), DisplayName("角度")]       
        public int angle
        {
            // Integer-degree view of the radian rotation, truncated toward zero: 1.0 rad is about
            // 57.3 degrees and returns 57, while setting 90 stores π/2.
            get { return (int)(rotation / Math.PI * 180); }
            set
            {
                rotation = value / 180.0 * Math.PI;
            }
        }
        /// <summary>
        /// 文字缩放
        /// </summary>
        [Category("单行文字"), DisplayName("缩放"),EntityAttribute(Matching =true)]
        public double XScale
        {
            get { return xScale; }
            set
            {
                if (value > 0.1)
                    xScale = value;
            }
        }
        /// <summary>
        /// 文字对齐
        /// </summary>
        [EntityAttribute(Matching = true)]
        [Browsable(false)]
        public int Alignment
        {
            get { return alignment; }
            set
            {
                // Negative codes are ignored.
                if (value >= 0)
                    alignment = value;
            }
        }
        public Point2d MidPoint()
        {
            // Only the low two bits choose the case: 1 returns the insertion point, 0 moves half
            // the text width forward along the rotation direction, and 2 or 3 move the same
            // distance backward. E.g. alignment 0, rotation 0 and width 10 at (0,0) give (5,0).
            int horIndex = (alignment & 3);
            Point2d result;
            if (horIndex == 1)
            {
                result = position.To2d();
            }
            else
            {
                // The width comes from Geometry.GetStringWidth with the current height and X
                // scale, so the result changes with both.
                double len = Geometry.GetStringWidth(text, height, xScale) * 0.5;
                Vector2d v = new Vector2d(Math.Cos(rotation), Math.Sin(rotation));
                if (horIndex == 0)
                {
                    Vector2d v2 = v * len;
                    result = position.To2d() + v2;
                }
                else
                {
                    Vector2d v2 = v * len;
                    result = position.To2d() - v2;
                }
            }
            
            return result;
        }
    }
}
