/*
 * Defines a circular arc entity on top of the circle entity, storing its ends as float radian
 * angles whose sweep runs in increasing angle from start to end. Creator builds an arc from three
 * points through perpendicular bisectors, and both grip editing and the interactive command pass
 * their points through it, so points that give no circle are rejected. The arc round-trips through
 * XML and through the binary SnowFile stream, where the base class handles center and radius.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;


namespace Snow
{ // 圆弧
    public class AcArc2D : AcCircle2D, IXmlFileObject
    {
        /// <summary>
        /// Kept as float, so values lose precision beyond single precision; the setters normalize
        /// through Arc2d.NormalizeAngle.
        /// </summary>
        private float mStartAngle;  // 起始角度 弧度单位
        private float mEndAngle;    // 终止角度 弧度单位

        public AcArc2D()
        {
        }

        public AcArc2D(Point2d pt, double r, double sa, double ea)
            : base(pt, r)
        {
            StartAngle = sa;
            EndAngle = ea;
        }

        // 写入XML
        public XmlWriteNode Write()
        {
            XmlWriteNode f = new XmlWriteNode(typeof(AcArc2D).ToString());
            // Keys Arg0–Arg6 must match the ones Read uses.
            f.Adds(Strings.Arg0, Visible, Strings.Arg1, Color, Strings.Arg2, Layer);
            f[Strings.Arg3] = mCircle;
            f[Strings.Arg4] = mRadius;
            f[Strings.Arg5] = mStartAngle;
            f[Strings.Arg6] = mEndAngle;
            return f;
        }

        // 读取XML
        public void Read(XmlReadNode f)
        {
            Visible = f.Read<bool>(Strings.Arg0, false);
            Color = f.Read<System.Drawing.Color>(Strings.Arg1, new System.Drawing.Color());
            Layer = f.Read<string>(Strings.Arg2, null);
            mCircle = f.Read<Point2d>(Strings.Arg3, new Point2d());
            mRadius = f.Read<double>(Strings.Arg4, 0);
            // Angles are assigned directly, bypassing the normalizing setters.
            mStartAngle = f.Read<float>(Strings.Arg5, 0);
            mEndAngle = f.Read<float>(Strings.Arg6, 0);
        }

        // 起始角度属性 弧度
        [System.ComponentModel.Browsable(false)]
        public double StartAngle
        {
            get
            {
                return mStartAngle;
            }
            set
            {
                mStartAngle = (float)Arc2d.NormalizeAngle(value);
            }
        }

        // 终止角度属性 弧度
        [System.ComponentModel.Browsable(false)]
        public double EndAngle
        {
            get
            {
                return mEndAngle;
            }
            set
            {
                mEndAngle = (float)Arc2d.NormalizeAngle(value);
            }
        }

        // 起始角度属性 度
        [System.ComponentModel.DisplayName("起角")]
        [System.ComponentModel.Category("圆弧")]
        public int myStartAngle
        {
            get
            {
                // Truncates toward zero to whole degrees; e.g. 1.5708 rad is 90.0002° and shows
                // 90.
                return (int)(mStartAngle / Math.PI * 180);
            }
        }

        // 终止角度属性 度
        [System.ComponentModel.Category("圆弧")]
        [System.ComponentModel.DisplayName("止角")]
        public double myEndAngle
        {
            get
            {
                // Also truncated to an integer, although the property type is double.
                return (int)(mEndAngle / Math.PI * 180);
            }
        }

        // 根据角度(弧度)获取圆弧上的相关点
        public Point2d GetPoint(double angle)
        {
            return new Point2d(Center.X + Radius * Math.Cos(angle), Center.Y + Radius * Math.Sin(angle));
        }

        // 起点
        [System.ComponentModel.DisplayName("起点")]
        [System.ComponentModel.Category("圆弧")]
        public Point2d StartPoint
        {
            get
            {
                return GetPoint(mStartAngle);
            }
        }

        // 终点
        [System.ComponentModel.Category("圆弧")]
        [System.ComponentModel.DisplayName("终点")]
        public Point2d EndPoint
        {
            get
            {
                return GetPoint(mEndAngle);
            }
        }

        // 中点
        [System.ComponentModel.Browsable(false)]
        public Point2d MidPoint
        {
            get
            {
                // Halfway along the sweep measured by TotalAngle, so it lies on the arc even when
                // the sweep crosses angle 0.
                return GetPoint(StartAngle + 0.5 * TotalAngle);
            }
        }

        // 合计角度
        [System.ComponentModel.Browsable(false)]
        public double TotalAngle
        {
            get
            {
                double EndTempAngle = mEndAngle;
                while (EndTempAngle < mStartAngle) EndTempAngle += Math.PI * 2;
                return EndTempAngle - mStartAngle;
            }
        }

        // 绘图
        public override void Draw(Geometry g)
        {
            g.DrawArc(Center.To3d(), Radius, mStartAngle, mEndAngle, 1);
        }

        // 写入文件
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // Written after the base class's data; ReadFiele reads in this same order.
            f.WriteFloat(mStartAngle);
            f.WriteFloat(mEndAngle);
        }
        // 读取文件
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            mStartAngle = f.ReadFloat();
            mEndAngle = f.ReadFloat();
        }

        // 获取夹点
        public override void GetGripPoints(System.Collections.Generic.List<Grip> gs)
        {
            gs.Add(new Grip(Center, 0));        // 中心点
            gs.Add(new Grip(StartPoint, 1));    // 起点
            gs.Add(new Grip(EndPoint, 2));      // 终点
            gs.Add(new Grip(MidPoint, 3));      // 中点
        }

        // 移动夹点
        public override void MoveGripPoints(Grip gp, Grand.Vector3d offset)
        {
            // Codes come from GetGripPoints: 0 moves the whole arc without changing its angles,
            // 1–3 reshape it.
            int n = (int)gp.Data;
            if (n == 0)
            {
                Center += gp.MovedPosition;
                return;
            }
            // Shifts codes 1–3 to indices 0–2 of start, end, mid.
            n--;
            Point2d[] ps = new Point2d[] { StartPoint, EndPoint, MidPoint };
            ps[n] += gp.MovedPosition;
            // Creator expects start, mid, end, hence this index order; if the moved point leaves
            // the three points coincident or collinear, Creator returns null and the arc stays
            // unchanged.
            AcArc2D arc = Creator(ps[0], ps[2], ps[1]);
            if (arc != null)
            {
                Copy(arc);
            }
        }

        // 复制对象
        private void Copy(AcArc2D ac)
        {
            // Only geometry is taken over; visibility, color and layer stay as they are.
            Center = ac.Center;
            Radius = ac.Radius;
            mStartAngle = ac.mStartAngle;
            mEndAngle = ac.mEndAngle;
        }

        // 变换
        public override void Transform(Matrax3d m)
        {
            Vector2d v1 = StartPoint - Center;
            Vector2d v2 = EndPoint - Center;
            Center = m * Center;
            v1 = m * v1;
            v2 = m * v2;
            // The radius comes from the transformed start vector only.
            Radius = v1.Length();
            // A mirror reverses the turning direction, so start and end swap to keep the sweep
            // running from start to end in increasing angle.
            if (m.IsMirror()) { Vector2d t = v1; v1 = v2; v2 = t; }
            mStartAngle = (float)v1.Angle();
            mEndAngle = (float)v2.Angle();
        }

        // 获取突度
        public double GetBulge()
        {
            Point2d ps = StartPoint;
            Point2d pf = EndPoint;
            Point2d pm = MidPoint;
            Vector2d du = pf - ps;
            Vector2d dm = pm - ps;
            // The sign of the % product of chord and start-to-mid vectors sets the bulge sign from
            // the side the arc bulges to.
            int np = du % dm <= 0 ? 1 : -1;
            Vector2d dmu = dm.Normal();
            // The angle at the start point between the chord and the start-to-mid chord is a
            // quarter of the sweep, so this is tan(sweep/4), the usual polyline bulge; a half
            // circle gives tan(45°) = 1.
            return Math.Tan(Math.Acos(du.Normal() * dmu)) * np;
        }

        // 创建于任意3点, 点数组顺序为: 起点，中点，终点
        public static AcArc2D Creator(Point2d pt1, Point2d pt2, Point2d pt3)
        {
            // Coincident points define no unique circle.
            if (pt1 == pt2 || pt3 == pt2 || pt1 == pt3)
            {
                return null;
            }
            Vector2d v1 = pt2 - pt1;   // 起点到中点方向量
            Vector2d v2 = pt3 - pt2;    // 中点到终点方向量
            Line2d l1 = new Line2d(pt1 + v1 * 0.5, v1.Normal().Rotate90());
            Line2d l2 = new Line2d(pt2 + v2 * 0.5, v2.Normal().Rotate90());
            // Collinear points make the bisectors parallel, leaving no center.
            Point2d? pto = l1.Intersect(l2);
            if (!pto.HasValue)
            {
                return null;
            }
            double r = (pto.Value - pt1).Length();
            // The % sign tells which way pt1→pt2→pt3 turns, and the angles are ordered so the
            // sweep from start to end passes through pt2; e.g. (1,0), (0,1), (-1,0) give center
            // (0,0), radius 1 and product 2 > 0, so start 0 and end π.
            if (v1 % (pt3 - pt1) > 0)
            {
                return new AcArc2D(pto.Value, r, (pt1 - pto.Value).Angle(), (pt3 - pto.Value).Angle());
            }
            else
            {
                return new AcArc2D(pto.Value, r, (pt3 - pto.Value).Angle(), (pt1 - pto.Value).Angle());
            }
        }

        #region

        // 绘制命令
        internal static void AddArcFromPoints(Editor ed)
        {
            PromptPointResult ppr1 = ed.GetPoint(Strings.MyArc);
            if (ppr1.Status != PromptStatus.OK)
            {
                return;
            }
            // The record opens after the first point, and every later exit closes it.
            ed.StartRecord();
            PromptPointResult ppr2 = ed.GetPoint(Strings.EndPoint, new RubberLineJig(null, ppr1.Value));
            if (ppr2.Status != PromptStatus.OK)
            {
                ed.EndRecord();
                return;
            }
            PromptPointResult ppr3;
            AcArc2D ac;
            // Keeps asking for the third point until it forms a valid arc. A cancel at any prompt
            // ends the record and returns.
            do
            {
                // The second point goes to Creator as the middle point, so the arc runs through
                // it, with the first and third points as its ends.
                ppr3 = ed.GetPoint(Strings.OutPoint, new ArcPreviewJig(ppr1.Value.To2d(), ppr2.Value.To2d()));
                if (ppr3.Status != PromptStatus.OK)
                {
                    ed.EndRecord();
                    return;
                }
                Point3d pt1 = ppr1.Value;
                ac = Creator(pt1.To2d(), ppr2.Value.To2d(), ppr3.Value.To2d());
            } while (ac == null);
            ed.AddEntity(ac, true);
            ed.EndRecord();
        }
        #endregion
        //圆弧交互类
        private class ArcPreviewJig : DrawJig
        {
            internal Point2d firstPoint;
            internal Point2d secondPoint;

            public ArcPreviewJig(Point2d start, Point2d end)
            {
                secondPoint = end;
                firstPoint = start;
            }

            public override void WorldDraw(Point3d wpt, Geometry gs)
            {
                gs.SetColor(System.Drawing.Color.White);
                // Collinear cursor positions give no arc, so only the rubber line from the second
                // point is drawn.
                AcArc2D arc = AcArc2D.Creator(firstPoint, secondPoint, wpt.To2d());
                if (arc != null)
                {
                    arc.Draw(gs);
                }
                gs.DrawLine(secondPoint, wpt.To2d());
            }
        }
    }
}
