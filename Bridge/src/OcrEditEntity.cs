/*
 * Models an editable OCR text frame: a rectangle given by an insertion point, a direction vector
 * TAngle, a width and a length, whose four corners the indexer derives with a 5-unit margin.
 * Dragging a corner grip goes through the indexer setter, which refits InPt, width and length so
 * the opposite corner stays put. The entity draws its frame, offers corner and text grips, and
 * reads and writes itself behind a version byte. TextEntity turns the recognized text into one
 * text entity per line, stepped down from InPt.
 */
using Grand;
using Snow;
using System;
using System.ComponentModel;
using System.Collections.Generic;


using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Drawing.Imaging;
using Point = Grand.Point2d;
using Rect = Grand.Bound2d;
using Vector=Grand.Vector2d;
using Text = System.String;

namespace Bridge
{
    public class OcrEditEntity:Entity
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string mText;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int mHeight;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string mLayerName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Point mInPt;
        
        /// <summary>
        /// Width is measured along TAngle and length along its perpendicular, both inside the
        /// margin.
        /// </summary>
        internal Vector TAngle;
        internal int width;
        internal int length;
        #region Public Property
        /// <summary>
        /// 需要识别的范围
        /// </summary>
        [Category("识别"),DisplayName("识别区域")]
        public Rect SelBound
        {
            get
            {
                 // Rebuilt from the current corners on each read, so it follows any change to
                 // InPt, TAngle, width or length.
                 return new Rect(mPoints);
            }
        }
        /// <summary>
        /// 识别的文字
        /// </summary>
        [DisplayName("识别文字"), Editor(@"System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [ Category("识别")]
        public string Text { get => mText; set => mText = value; }
        /// <summary>
        /// 文本高度
        /// </summary>
        [DisplayName("文字高度"),Category("识别")]
        public int Height { get => mHeight; set => mHeight = value; }
        /// <summary>
        /// 文字图层名称
        /// </summary>
        [DisplayName("文字图层"),Category("识别")]
        public string LayerName { get => mLayerName; set => mLayerName = value; }
        #endregion
        #region Internal Property
        internal Point InPt { get => mInPt; set => mInPt = value; }
        /// <summary>
        /// 4个表格点,左下和右上插入点
        /// </summary>
        internal Point this[int p]
        {
            get
            {
                // Negative indices wrap, so -1 is corner 3 and -2 is corner 2; the setter relies
                // on this.
                if (p < 0) p += 4;
                // Corner 0 sits 5 units back along TAngle and 5 along its perpendicular from InPt,
                // giving a 5-unit margin on every side, hence the +10 in each size.
                Point p0 = InPt - TAngle * 5 + TAngle.Rotate90() * 5;
                switch (p)
                {
                    case 0: return p0;
                    case 1: return p0 + TAngle * (width + 10);
                    // Corner 2 is the diagonal opposite corner 0: width+10 along TAngle, then
                    // length+10 against the normal. For width 100 and length 40 that is 110 along
                    // and 50 down from p0.
                    case 2: return p0 + TAngle * (width + 10) - TAngle.Rotate90() * (length + 10);
                    // Corner 3, and any index above 3, lies length+10 against the perpendicular
                    // from p0.
                    default: return p0 - TAngle.Rotate90() * (length + 10);
                }

            }
            set
            {
                // The dragged point and the opposite corner (p - 2) are projected onto TAngle and
                // its perpendicular, relative to InPt. Example with InPt at the origin, width 100
                // and length 40: moving corner 2 from (105, -45) to (125, -45) gives l -5, w 125,
                // t -45 and h 5. InPt stays put, width becomes 120 and length stays 40.
                Vector v = value - InPt;
                Vector T90 = this[p - 2] - InPt;
                double l = v * TAngle;
                double w = T90 * TAngle;
                double t = v * TAngle.Rotate90();
                double h = T90 * TAngle.Rotate90();

                // Sorting lets a corner be dragged past the opposite one and still yields a low
                // and a high bound.
                if (l > w)
                {
                    var tmp = l;
                    l = w;
                    w = tmp;
                }
                if (t > h)
                {
                    var tmp = t;
                    t = h;
                    h = tmp;
                }
                InPt = InPt + TAngle * (l + 5) + TAngle.Rotate90() * (h - 5);
                // The int casts truncate toward zero.
                length = (int)(h - t) - 10;
                width = (int)(w - l) - 10;

            } }
        /// <summary>
        /// 4个表格点,左下和右上插入点
        /// </summary>
        internal Point[] mPoints { get => new Point[] { this[0], this[1], this[2], this[3] }; }
        #endregion
        public OcrEditEntity()
        {

            mHeight = 250;
            mLayerName = "LayerTxt";
            TAngle =  Vector.XAxis;
            width = 0;
            length = 0;
            this.Layer = "LayerTxt";
            this.Color = Color.White;
        }
        /// <summary>
        /// 命令创建时调用
        /// </summary>
        /// <param name="box"></param>
        /// <param name="text"></param>
        /// <param name="pt"></param>
        /// <param name="angle"></param>
        /// <param name="vLen"></param>
        public OcrEditEntity(Rect box ,String text,Point pt,Vector angle,int vLen)
        {
            mHeight = 250;
            mLayerName = "LayerTxt";
            TAngle = Vector.XAxis;
            width = 0;
            length = 0;
            // The VerClass values written next replace the defaults set above.
            this.Layer = "LayerTxt";
            mLayerName= VerClass.TxtLayer;
            mHeight= VerClass.TxtHeight;
            this.Color = Color.White;
            InPt = pt;
            Text = text;
            TAngle = angle; 
            length = vLen;
            // Width is the absolute projection onto the direction of the distance from InPt to the
            // box's End corner; length is vLen unchanged.
            width = (System.Math.Abs((angle * (InPt - box.End))).Round());
        }
        /// <summary>
        /// 设置四个顶点(暂时不用)
        /// </summary>
        void setPoints()
        {

        }
        #region 实体类/图形交互相关
        /// <summary>
        /// 屏幕绘制方法
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Geometry g)
        {
            g.DrawPolyline(mPoints, 1, true);
        }
        public override void GetGripPoints(List<Grip> grips)
        {

            // Each corner grip stores its corner number in Data, which MoveGripPoints reads back
            // as the indexer argument.
            for (var i = 0; i < 4; i++)
            {
                grips.Add(new Grip(this[i], i));

            }
            // The text grip sits midway between corners 1 and 2, at the far end of the width.
            grips.Add(new TextGrip(this[2].Mid(this[1]), this.Text,Height));
        }
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            int index = (int)g.Data;
            // Only X and Y of the offset are used, and the indexer setter refits the whole frame
            // around the moved corner.
            this[index] = this[index] + offset.To2d();
        }
        public override void GetGripPanels(List<GripPanel> panels)
        {
            // Placed 200 units along the X axis from the corner 1-2 midpoint, whatever TAngle is.
            panels.Add(new ConfirmGripPanel(mPoints[2].Mid( mPoints[1])+Vector.XAxis *200,TAngle));
        }
        public override bool ReceiveInput(Text txt, object data)
        {
            Text = txt;
            return true;
        }
        public override void Transform(Matrax3d m)
        {
            // Only the direction and insertion point change; width and length keep their values
            // under any matrix.
            TAngle = TAngle.Transform(m);
            mInPt = InPt.Transform(m);
            
            
        }

        #endregion
        #region 读取写入
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            ReadFile(f);
            setPoints();
        }
        internal void ReadFile(SnowFile f)
        {
            // Version 0 stores a bound in place of width and length; later versions store the two
            // sizes as 16-bit values.
            byte version = (byte)f.ReadByte();
            var bound = Bound2d.Infinity;
            if (version == 0)
            {
                bound = f.ReadBound2d();
            }
            if(version>0)
            {
                width = f.ReadUInt16();
                length = f.ReadUInt16();
            }
            Text = f.ReadText(System.Text.Encoding.UTF8);
            LayerName = f.ReadText(System.Text.Encoding.UTF8);
            InPt = f.ReadPoint2d();

            Height = f.ReadInt32();
            TAngle = f.ReadVector2d();
            // Version 0 sizes can only be derived after InPt and TAngle are read, from projections
            // toward the bound's Start and End corners.
            if (version == 0)
            {
                length = System.Math.Abs((TAngle.Rotate90() * (InPt - bound.Start))).Round();
                width = System.Math.Abs((TAngle * (InPt - bound.End))).Round();
            }
            // Empty text resets InPt to the default point.
            if (string.IsNullOrEmpty(Text)) InPt = new Point();
        }

        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            WriteFile(f);
            
        }
        internal void WriteFile(SnowFile f)
        {
            // Always writes version 1, and the field order must match what ReadFile expects for
            // versions above 0.
            f.WriteByte(1);
            // The ushort casts keep only the low 16 bits, so a size below 0 or above 65535 reads
            // back as a different number.
            f.WriteUInt16((ushort)width);
            f.WriteUInt16((ushort)length);
            f.WriteText(Text, System.Text.Encoding.UTF8);
            f.WriteText(LayerName, System.Text.Encoding.UTF8);
            f.WritePoint2d(InPt);
            f.WriteInt32(Height);
            f.WriteVector2d(TAngle);
           
        }
        #endregion
        /// <summary>
        /// 根表格生成文字和文字点格
        /// </summary>
        /// <returns>文本集合</returns>
        internal List<Entity> TextEntity()
        {
            var ens = new List<Entity>();
            if (string.IsNullOrEmpty(Text)) return ens;

            
            // Each newline-separated line becomes its own text entity, so a trailing newline adds
            // an empty one.
            string[] strs = Text.Split('\n');
            Point p1 = InPt;
            double a = TAngle.Angle();
            foreach (var str in strs)
            {

                var t = new AcText(str, p1.To3d(), Height);
                t.Alignment = AcTextAlignment.BottomLeft;
                t.Angle = a;
                t.Xscale = 0.7;
                // The color comes from VerClass.TxtColor, not from this entity's Color.
                t.Color = OCREditListBoxItem.GetColor(VerClass.TxtColor);
                t.Layer = LayerName;
                ens.Add(t);
                // Each next line starts Height + 10 further against the perpendicular; at height
                // 250 that is 260 units.
                p1 -= TAngle.Rotate90() * (Height + 10);
            }
            return ens;
        }
    }
}
