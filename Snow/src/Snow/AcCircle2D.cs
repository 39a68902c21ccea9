/************************************************\

                     图形-圆                   
                                                
               公元2017年8月29日                
               类型:外观类            
                                                
\************************************************/
using System.Collections.Generic;
using System.Drawing;

using Grand;


namespace Snow
{
    /// <summary>
    /// 图形圆
    /// </summary>
    public class AcCircle2D : Entity, IXmlFileObject
    {
        protected Point2d mCircle; //点
        protected double mRadius;  //半径

        public AcCircle2D() // 构造函数
        {
        }

        /// <summary>
        /// 带参的构造函数
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="r"></param>
        public AcCircle2D(Point2d pt, double r)
        {
            // The constructor stores r as given, without the sign flip and minimum of 1 that the
            // Radius setter applies; Read, ReadFiele, Transform and RunCircleCommand's typed
            // values reach mRadius the same way.
            mCircle = pt;
            mRadius = r;
        }

        /// <summary>
        /// 序列化公共的XML文件
        /// </summary>
        /// <returns></returns>
        public XmlWriteNode Write()
        {
            // The keys Visible, Color, Layer, Point and Radius must match the ones Read looks up,
            // so renaming one side means renaming the other.
            XmlWriteNode e = new XmlWriteNode("Snow.AcCircle2D");

            e.Adds("Visible", Visible, "Color", Color, "Layer", Layer); //图形的颜色、图层

            e["Point"] = mCircle;    //圆心
            e["Radius"] = mRadius;   //半径

            return e;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="f"></param>
        public void Read(XmlReadNode f)
        {
            // Each missing key falls back to the default given here, so an absent Radius yields 0
            // and an absent Visible yields false.
            this.Visible = f.Read<bool>("Visible", false);

            this.Color = f.Read<Color>("Color", default(Color));

            this.Layer = f.Read<string>("Layer", null);

            this.mCircle = f.Read<Point2d>("Point", default(Point2d));

            this.mRadius = f.Read<double>("Radius", 0);
        }

        /// <summary>
        /// 圆心
        /// </summary>
        [System.ComponentModel.DisplayName("圆心")]
        [System.ComponentModel.Category("圆")]
        public Point2d Center
        {
            get { return mCircle; }
            set { mCircle = value; }
        }

        /// <summary>
        /// 半径
        /// </summary>
        [System.ComponentModel.DisplayName("半径")]
        [EntityAttribute(Matching = true)]
        [System.ComponentModel.Category("圆")]
        public double Radius
        {
            get { return mRadius; }
            set
            {
                // Negative input is mirrored and anything under 1 is raised to 1: -0.5 becomes 0.5
                // then 1, and -7 becomes 7.
                if (value < 0)
                {
                    value = -value;
                }
                mRadius = value < 1 ? 1 : value;
            }
        }

        /// <summary>
        /// 绘制图形函数
        /// </summary>
        /// <param name="g"></param>
        public override void Draw(Geometry g)
        {
            g.DrawCircle(mCircle.To3d(), mRadius);
        }

        /// <summary>
        /// 写入到文件
        /// </summary>
        /// <param name="f"></param>
        public override void WriteFiele(SnowFile f)
        {
            // The base writes color then layer first; ReadFiele must read base, centre and radius
            // in this same order or every later field shifts.
            base.WriteFiele(f);

            f.WritePoint2d(this.mCircle);
            f.WriteDouble(this.mRadius);
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="f"></param>
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);

            mCircle = f.ReadPoint2d();
            mRadius = f.ReadDouble();
        }

        /// <summary>
        /// 返回夹子点列
        /// </summary>
        /// <param name="gs"></param>
        public override void GetGripPoints(List<Grip> gs)
        {
            // The second Grip argument is the index MoveGripPoints switches on; for centre (2,3)
            // and radius 5 the right grip sits at (7,3).
            gs.Add(new Grip(mCircle, 0)); //圆心
            gs.Add(new Grip(mCircle + new Vector2d(mRadius, 0), 1)); //右 
            gs.Add(new Grip(mCircle + new Vector2d(0, mRadius), 2)); //上
            gs.Add(new Grip(mCircle + new Vector2d(-mRadius, 0), 3)); //左
            gs.Add(new Grip(mCircle + new Vector2d(0, -mRadius), 4)); //下
        }

        /// <summary>
        /// 移动夹子点
        /// </summary>
        /// <param name="gp"></param>
        /// <param name="offset"></param>
        public override void MoveGripPoints(Grip gp, Vector3d offset)
        {
            // gp.MovedPosition is used as a displacement: the centre grip adds it to mCircle, and
            // each edge grip adds it to its offset from the centre and takes the length as the new
            // radius.
            int i = (int)gp.Data;

            if (i == 0)
            {
                mCircle += gp.MovedPosition;
                return;
            }
            if (i == 1)
            {
                // Example: radius 5, right grip dragged by (3,4) gives (8,4), length about 8.94;
                // the Radius setter then applies its absolute value and minimum of 1.
                this.Radius = (gp.MovedPosition.To2d() + new Vector2d(mRadius, 0)).Length();
                return;
            }
            if (i == 2)
            {
                this.Radius = (gp.MovedPosition.To2d() + new Vector2d(0, mRadius)).Length();
                return;
            }
            if (i == 3)
            {
                this.Radius = (gp.MovedPosition.To2d() + new Vector2d(-mRadius, 0)).Length();
                return;
            }
            if (i == 4)
            {
                this.Radius = (gp.MovedPosition.To2d() + new Vector2d(0, -mRadius)).Length();
                return;
            }
        }
        
        /// <summary>
        /// 变换矩阵
        /// </summary>
        /// <param name="m"></param>
        public override void Transform(Matrax3d m)
        {
            // The radius follows the matrix zoom, so a doubling transform doubles it.
            this.mCircle = m * this.mCircle;
            this.mRadius *= m.Zoom();
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="editor"></param>
        internal static void RunCircleCommand(Editor editor)
        {
            // A cancelled or failed centre prompt ends the command before any jig is shown.
            var pp1 = editor.GetPoint("圆心:");
            if (pp1.Status != PromptStatus.OK)
            {
                return;
            }

            // The jig previews the circle from the centre while the second point is chosen; typed
            // text comes back with Status Keyword instead of a point.
            var pp2 = editor.GetPoint("半径/直径:", new CircleDragJig(pp1.Value.To2d()));

            double r = 0;

            if (pp2.Status == PromptStatus.Keyword)
            {
                // Typed text is parsed with Text.Val and used directly as the radius; a result of
                // 0 ends the command and a negative value is flipped, so -3 gives 3.
                r = Text.Val(pp2.StringResult);

                if (r == 0)
                {
                    return; //取消
                }

                if (r < 0)
                {
                    r = -r;
                }
            }
            else
            {
                if (pp2.Status != PromptStatus.OK)
                {
                    return;
                }

                Point3d pt = pp1.Value;

                // For a picked point the radius is the planar distance to the centre, so centre
                // (0,0) and pick (3,4) give 5.
                r = (pt.To2d() - pp2.Value.To2d()).Length();
            }

            // A zero radius, whether typed or picked, creates no circle.
            if (r > 0)
            {
                var cle = new AcCircle2D(pp1.Value.To2d(), r);
                editor.StartRecord();
                editor.AddEntity(cle, true);
                editor.EndRecord();
            }
        }

        /// <summary>
        /// Preview used by RunCircleCommand; it keeps the 2D centre and draws one circle for each
        /// point passed to WorldDraw.
        /// </summary>
        private class CircleDragJig : DrawJig
        {
            public CircleDragJig(Point2d center)
            {
                Center2 = center;
            }

            internal Point2d Center2;

            public override void WorldDraw(Point3d pt, Geometry g)
            {
                g.SetColor(Color.White);

                var d = Center2.To3d();

                // The preview radius is measured the same way as a picked radius in
                // RunCircleCommand, so the preview matches the circle that gets created.
                g.DrawCircle(d, (pt.To2d() - Center2).Length());
            }
        }
    }


}
