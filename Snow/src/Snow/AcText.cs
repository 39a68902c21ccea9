/*
 * Single-line text entity plus a multi-line variant that changes only how it is drawn. Text,
 * insertion point, height, rotation, width ratio and alignment code live in private fields shared
 * by the properties, the XML Write/Read pair, the binary WriteFiele/ReadFiele pair, Transform and
 * Draw. Each persistence pair restores fields by the same keys or in the same order they were
 * written, so a new field must be added to both halves of a pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grand;
using System.ComponentModel;
using System.Text;

namespace Snow
{
	/// <summary>
	/// 文本
	/// </summary>
	public class AcText : Entity, IText, Grand.IXmlFileObject
    {
		String txt = null;		//文本内容
		Point3d p1;				//插入点
		float H , angle;		//文本高度 , 旋转角
		float ProportionScale;	//宽度比
		byte align;				//对齐方式

        //== 构造函数 ======================================================
		public AcText() 	
			=> ProportionScale = 1;

        /// <summary>
        /// Sets width ratio 1 and alignment 0; height goes through the Height setter, so a negative
        /// h is stored as its absolute value.
        /// </summary>
        public AcText(string txt, Point3d pt, double h)
        {
            ProportionScale = 1;
            this.txt = txt;
            this.p1 = pt;
            Height = h;
            align = 0;
        }

		//== 接口实现 =======================================

        public XmlWriteNode Write()
        {
            XmlWriteNode f = new XmlWriteNode("Snow.AcText");
            f.Adds("Visible", Visible, "Color", Color, "Layer", Layer);

            f["p1"] = p1;
            f["H"] = H;
            f["angle"] = angle;
            f["ProportionScale"] = ProportionScale;
            f["Alignment"] = align;
            f["txt"] = txt;
            return f;
        }
        public void Read(XmlReadNode f)
        {
            Visible = f.Read<bool>("Visible", false);
            Color = f.Read<Color>("Color", default(Color));
            Layer = f.Read<string>("Layer", null);

            p1 = f.Read<Point3d>("p1", default(Point3d));
            H = f.Read<float>("H", 0);
            angle = f.Read<float>("angle", 0);
            ProportionScale = f.Read<float>("ProportionScale", 0);
            align = f.Read<byte>("Alignment", 0);
            txt = f.Read<string>("txt", "");
        }

        //== 成员变量属性 =================================
        [DisplayName("文本")]
        [Category("单行文字")]
        public string Text
        {
            get { return txt; }
            set { txt = value; }
        }
        [DisplayName("插入点")]
        [Category("单行文字")]
        public Point3d Point
        {
            get { return p1; }
            set { p1 = value; }
        }
        [Category("单行文字"), DisplayName("高度"), EntityAttribute(Matching = true)]
        public double Height
        {
            get { return H; }
            // The sign is dropped, so -2.5 is stored as 2.5; Max with 0 keeps the result
            // non-negative.
            set { H = (float)Math.Max(0, Math.Abs(value)); }
        }
        [Browsable(false)]
        public double Angle
        {
            get { return angle; }
            set { angle = (float)value; }
        }
        [DisplayName("宽度比"), Category("单行文字"), EntityAttribute(Matching = true)]
        public double Xscale
        {
            // The getter rounds to one decimal, so a stored 1.23 reads back as 1.2; the setter
            // clamps into [0.1, 2], e.g. 5 becomes 2.
            get { return Math.Round(ProportionScale, 1); }
            set
            {
                if (value < 0.1) value = 0.1;
                if (value > 2) value = 2;
                ProportionScale = (float)value;
            }
        }
        [Category("单行文字"), EntityAttribute(Matching = true)]
        [DisplayName("对齐方式")]
        public int Alignment
        {
            get { return align; }
            set { align = (byte)value; }
        }

        //== 接口实现 =============================
        public override void Draw(Geometry g)
        {
            g.EditText(0);
            // Passes the raw fields, so the width ratio is unrounded here, unlike AcMText which
            // reads it through Xscale.
            g.DrawString(txt, p1, H, angle, ProportionScale, align);
        }
        public override bool ReceiveInput(string txt, object data)
        {
            // The data argument is ignored; input replaces the text and is always accepted.
            this.txt = txt;
            return true;
        }                                  //输入数据 txt 为输入的字符串 , data 为点或选中图元集合

        //== 接口实现 =============================
        //获得特征点
        public override void GetGripPoints(System.Collections.Generic.List<Grip> gs)
            => gs.Add(new Grip(p1, 0));

        //移动特征点
        public override void MoveGripPoints(Grip g, Vector3d offset)
            => p1 += g.MovedPosition;

        //保存到文件
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // Extra byte 0 after the base data; ReadFiele reads and discards it, so both sides
            // must keep it at the same position.
            f.WriteByte(0);
            f.WriteText(txt, Encoding.UTF8);
            f.WritePoint3d(p1);
            f.WriteFloat(H);
            f.WriteFloat(angle);
            f.WriteFloat(ProportionScale);
            f.WriteByte(align);
        }

        // 文件中读取
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            f.ReadByte();
            txt = f.ReadText(Encoding.UTF8);
            p1 = f.ReadPoint3d();
            H = f.ReadFloat();
            angle = f.ReadFloat();
            ProportionScale = f.ReadFloat();
            align = (byte)f.ReadByte();
        }

        /// <summary>
        /// Height is scaled by the matrix's Zoom, e.g. H 3 under a Zoom of 2 becomes 6; it is
        /// assigned directly, bypassing the Height setter's sign handling.
        /// </summary>
        public override void Transform(Matrax3d m)
        {
            p1 = m * p1;
            angle = (float)m.TAngle(angle);
            H = (float)(H * m.Zoom());
        }           //坐标变换

        //== 辅助功能 ==============================================

        public Point2d MidPoint()					//获得文本的中点
		{
			// Only the low two bits of the alignment code pick the case: 1 keeps the insertion
			// point, 0 moves forward along the text direction by half the string width, and 2 or 3
			// move backward.
			var alignment = Alignment & 3;

			if (alignment == 1) return Point.To2d();

			// Half width uses the rounded Xscale. Example: width 10 and direction (1,0) from point
			// (5,0) give (10,0) for code 0 and (0,0) for codes 2 and 3.
			var len = Geometry.GetStringWidth(Text, Height, Xscale) * 0.5;
			var dir = new Vector2d(Angle);

			if (alignment == 0) 
			{
				var offset = dir * len;
				return Point.To2d() + offset;
			}
			else 
			{
				var offset = dir * len;
				return Point.To2d() - offset;
			}
		}
	}

	/// <summary>
	/// 多行文本
	/// </summary>
	public class AcMText : AcText , IText
	{
		public AcMText() {}

		public AcMText(string txt, Point3d pt, double h) : base(txt, pt, h) {}

        //== 接口实现 =======================
        public override void Draw(Geometry g) 
		{
			g.EditText(0);
			// Goes through the properties, so the width ratio arrives rounded to one decimal and
			// the alignment widened to int.
			g.DrawMString(Text, Point, Height, Angle, Xscale, Alignment);
		}
	}
}
