/*
 * Models one straight reinforcing bar as a drawable, editable 2D entity: a start and end point, an
 * ordered list of joints along the bar, optional hook ends, a quantity/grade/diameter spec, and
 * label texts. Edits come from property setters, grip drags and typed text in ReceiveInput, and
 * most of them end in UpdateJoint, which checks the joints against the length still available.
 * Draw tags each label through Geometry.EditText with a tuple that ReceiveInput later gets back as
 * its data, so edits reach the matching segment or text. When lineWidth carries the model flag
 * with ID 1, the bar is handled as a stirrup and CustomLen_1 holds two packed widths. WriteFiele
 * and ReadFiele must stay field-for-field in step, and GetLiaoBiao turns the bar into one or two
 * schedule rows.
 */
using System;
using System.Runtime;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using Grand;
using Snow;
using System.Text.RegularExpressions;
using System.Linq;
namespace BaseLib
{
    /// <summary>
    /// 钢筋直线类
    /// </summary>
    public class SteelLine : Entity
    {
        private Point2d startPoint;   //开始点
        private Point2d endPoint;   //结束点
        /// <summary>
        /// Read only through LineWidth (low byte), IsModel and ModelID; the LineWidth setter keeps
        /// the upper 24 bits, so a width edit never clears the model flag or ID. The default 30
        /// means width 30 on a normal bar.
        /// </summary>
        uint lineWidth; //线条宽度,低8位为宽度值,第23-30位为模型序号,第31位为1时为模型
        /// <summary>
        /// Ordered from start to end. Each joint's X is its distance from the previous joint, or
        /// from startPoint for the first one, so positions are running sums of X. The Head/Tail
        /// links mirror the list order, and AddJoint/DelJoint keep both in step.
        /// </summary>
        private List<Joint> JointS;//接头集合
        private SL_2JB_2ZJ _JBZJ;//数量级别直径
        private string _BZstring;//备注
        private string _NumString;//编号
        /// <summary>
        /// 编号字高，直径字高，长度字高
        /// </summary>
        private int[] textHeight;
        /// <summary>
        /// Fraction of the line from the start where the labels sit. The text grip keeps it within
        /// 0..1, and FanXiang mirrors it to 1 - textPoint.
        /// </summary>
        private double textPoint;  //注写文本在线上位置 0.5 为中间
        //钩弯信息
        SteelEnd _Lend;
        SteelEnd _Rend;
        //原材长度
        int yuancai;
        /// <summary>
        /// On a normal bar, the two custom lengths form a length range (isShuoCi) only when both
        /// are nonzero and differ. On a stirrup model, CustomLen_1 packs WIDTH1 in its low 16 bits
        /// and WIDTH2 in its high 16 bits, and CustomLen_2 holds the second length.
        /// </summary>
        public uint CustomLen_1;//定制长度1
        public uint CustomLen_2;//定制长度2

        /// <summary>
        /// Leaves the points, spec and hooks at their defaults. ReadFiele overwrites every field
        /// that is persisted.
        /// </summary>
        public SteelLine()
        {
            lineWidth=30;
            JointS=new List<Joint>();
            _BZstring="";
            _NumString="";
            textHeight=new int[3]{200,200,200};
            textPoint=0.5;
            yuancai = 9000;
        }
        public static SteelLine CreateStirrup(SL_2JB_2ZJ_JJ jbzj,Point2d sp,Point2d ep,uint width)
        {
            if (width < 50) return null;
            SteelLine a = new SteelLine();
            a._JBZJ = jbzj.SL_2JB_2ZJ;
            if (jbzj.JJ > 0)
            {
                a._BZstring = "@" + jbzj.JJ;
            }
            a.startPoint = sp;
            a.endPoint = ep;
            a.textPoint = 0.5;
            a.lineWidth = 0x80800014;
            a.CustomLen_1 = width;
            return a;
        }
        /// <summary>
        /// 模型状态
        /// </summary>
        bool IsModel
        {
            // The top bit of lineWidth. While it is set, joint edits, splitting and auto splicing
            // all return early.
            get {   return (lineWidth >> 31)==1; }
        }
        /// <summary>
        /// 模型ID
        /// </summary>
        uint ModelID
        {
            // Bits 23-30 of lineWidth. Draw and GetLiaoBiao only act for ID 1; other IDs draw and
            // export nothing.
            get { return (lineWidth >> 23) & 0xff; }
        }

        public SteelLine(SL_2JB_2ZJ_JJ jbzj,Point2d sp,Point2d ep,double tPoint=0.5)
        {
            lineWidth = 30;
            JointS = new List<Joint>();
            _BZstring = "";
            _NumString = "";
            textHeight = new int[3] { 200, 200, 200 };
            textPoint = 0.5;
            yuancai = 9000;
            _JBZJ = jbzj.SL_2JB_2ZJ;
            startPoint = sp;
            endPoint = ep;
            textPoint = tPoint;
            if (jbzj.JJ > 0)
            {
                _BZstring = "@" + jbzj.JJ;
            }
        }
        public SteelLine(SL_2JB_2ZJ jbzj, Point2d sp, Point2d ep, double tPoint = 0.5)
        {
            lineWidth = 30;
            JointS = new List<Joint>();
            _BZstring = "";
            _NumString = "";
            textHeight = new int[3] { 200, 200, 200 };
            textPoint = 0.5;
            yuancai = 9000;
            _JBZJ = jbzj;
            startPoint = sp;
            endPoint = ep;
            textPoint = tPoint;
        }
        /// <summary>
        /// 变换
        /// </summary>
        /// <param name="m"></param>
        public override void Transform(Matrax3d m)
        {
            startPoint = startPoint.Transform(m);
            endPoint = endPoint.Transform(m);
        }
        [Browsable(false)]
        public SL_2JB_2ZJ JBZJ
        {
            // The setter ignores any value whose isMethod is false, so an invalid spec never
            // replaces the current one.
            get { return _JBZJ;}
            set {
                if (value.isMethod) { _JBZJ = value; }
            }
        }
        [EntityAttribute(Matching=true)]
        [Category("钢筋")]
        [DisplayName("数量直径")]
        public string JBZJString
        {
            get {
                return _JBZJ.ToString();
             }
            set {
                // Parses the typed text into a spec. If the parse does not yield isMethod, the old
                // spec is kept.
                SL_2JB_2ZJ jbzj = new SL_2JB_2ZJ(value) ;
                if (jbzj.isMethod) { _JBZJ = jbzj; }
            }
        }
        [Browsable(false)]
        public int SL
        {
            get { return _JBZJ.SL; }
            // Any quantity below 1 is stored as 1. The assignment goes to the _JBZJ field, so it
            // updates the stored spec in place.
            set {
                if (value < 1) { value = 1; }
                _JBZJ.SL = value; }
        }
        [DisplayName("原材长度"), EntityAttribute(Matching = true)]
        [Category("钢筋")]
        public int YuanCai
        {
            get { return yuancai; }
            // Takes the absolute value first, then clamps. For example, -2500 becomes 2500 and
            // then 3000, and 50000 becomes 40000.
            set {
                yuancai = Math.Abs(value);
                if (yuancai > 40000) { yuancai = 40000; return; }
                if (yuancai < 3000) { yuancai = 3000; }
            }
        }
        [DisplayName("备注")]
        [Category("钢筋")]
        [EntityAttribute(Matching=true)]
        public string BZstring
        {
            get { return _BZstring;}
            set
            {
                // A null remark becomes "". Any other value is trimmed, so a remark made only of
                // spaces also ends up empty.
                if (value == null) { _BZstring=""; return; }
                _BZstring = value.Trim();
            }
        }
        [Category("钢筋")]
        [EntityAttribute(Matching=true)]
        [DisplayName("编号")]
        public string NumString
        {
            get { return _NumString;}
            set
            {
                if (value == null)
                {
                    _NumString = "";return;
                }
                // Trimmed like the remark. A trailing "^" is kept, and Draw and GetLiaoBiao treat
                // that marker specially.
                _NumString = value.Trim();
            }
        }
        /// <summary>
        /// 线条矢量
        /// </summary>
        [Browsable(false)]
        public Vector2d Vector
        {
            // Points from start to end, so its length is the drawn length and its direction is the
            // bar's reading direction used everywhere below.
            get { return endPoint - startPoint; }
        }
        /// <summary>
        /// 长度整数
        /// </summary>
        [Browsable(false)]
        public int Length
        {
            // The integer length is whatever UtilityB.GetLen_1 makes of the geometric length.
            // Identical and the schedule export compare and print this value rather than the raw
            // double.
            get {  return UtilityB.GetLen_1(Vector.Length(),true); }
        }
        [Category("钢筋")]
        [DisplayName("线宽")]
        [EntityAttribute(Matching = true)]
        public uint LineWidth
        {
            // Getter and setter work on the low byte only. A set value is masked to 8 bits and
            // raised to at least 1; for example, 300 is stored as 44 and 0 is stored as 1.
            get { return lineWidth & 0xff; }
            set
            {
                value &= 0xff;
                value = Math.Max(1, value);
                uint w = lineWidth & 0xffffff00;
                lineWidth = w | value;
            }
        }
        /// <summary>
        /// 开始点
        /// </summary>
        [Browsable(false)]
        public Point2d StartPoint
        {
            get { return startPoint; }
            // The new start is stored first. The existing end is then pulled or pushed by
            // setCustomLen so its distance from the new start stays within the custom range, and
            // the joints are checked again.
            set {
                startPoint = value;
                setCustomLen(ref endPoint);
                UpdateJoint();
            }
        }
        /// <summary>
        /// 结束点
        /// </summary>
        [Browsable(false)]
        public Point2d EndPoint
        {
            get { return endPoint; }
            // The incoming end is clamped by setCustomLen before it is stored, which is why
            // ReceiveInput reassigns EndPoint to itself after changing the custom lengths.
            set { 
                setCustomLen(ref value);
                endPoint = value;
                UpdateJoint();
            }
        }
        [Browsable(false)]
        public double MinLength
        {
            // With a custom range of 6000 and 8000 this returns 6000. Otherwise it returns the
            // geometric length. UpdateJoint hands this value to the joints as the length they may
            // use.
            get {
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                    return Math.Min(CustomLen_1, CustomLen_2);
                else return Vector.Length(); }
        }
        [Browsable(false)]
        public double MaxLength
        {
            get {
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                    return Math.Max(CustomLen_1, CustomLen_2);
                else return Vector.Length(); }
        }
        [Category("钢筋")]
        [Editor(typeof(WanGouEditorUI), typeof(UITypeEditor))]
        [EntityAttribute(Matching = true)]
        [DisplayName("起弯钩")]
        public SteelEnd LEnd
        {
            get { return _Lend; }
            set { _Lend=SteelEnd.Copy(value); }
        }
        [DisplayName("止弯钩")]
        [Category("钢筋")]
        [Editor(typeof(WanGouEditorUI), typeof(UITypeEditor))]
        [EntityAttribute(Matching = true)]
        public SteelEnd REnd
        {
            get { return _Rend;  }
            set { 
                _Rend=SteelEnd.Copy(value);
            }
        }
        /// <summary>
        /// 设置定制长度
        /// </summary>
        /// <param name="value"></param>
        void setCustomLen(ref Point2d value)
        {
            if (JointS.Count > 0 && CustomLen_1 > 0 && CustomLen_2 > 0)
            {
                double ka;
                Vector2d va = value-startPoint;
                ka = va.Length();
                double de =0;//补偿值
                if (ka < Math.Min(CustomLen_1,CustomLen_2))
                {//补偿最小定制长度
                    de = Math.Min(CustomLen_1, CustomLen_2) - ka;
                }else if(ka > Math.Max(CustomLen_1,CustomLen_2))
                {//补偿最大定制长度
                    de = Math.Max(CustomLen_1, CustomLen_2) - ka;
                }
                if (de != 0)
                {
                    Vector2d vv = (value - startPoint).Normal();
                    value = value + vv * de;
                }
            }
        }
        /// <summary>
        /// Appends to the end and links the new joint behind the old last one. Model bars ignore
        /// the call.
        /// </summary>
        public void AddJoint(Joint jt)
        {
            if(IsModel)return;
            if (JointS.Count > 0)
            {
                Joint l = JointS[JointS.Count - 1];
                l.Tail = jt;
                jt.Head = l;
            }
            JointS.Add(jt); 
        }
        /// <summary>
        /// 插入到序列
        /// </summary>
        /// <param name="jt">节头</param>
        /// <param name="i">所插入序号</param>
        public void AddJoint(Joint jt,int i)
        {
            if(IsModel)return;
            if (JointS.Count == 0 || i > JointS.Count - 1) { AddJoint(jt); return; }
            if (JointS[i].Head != null)
            {
                JointS[i].Head.Tail = jt;
                jt.Head = JointS[i].Head;
            }
            jt.Tail = JointS[i];
            JointS[i].Head = jt;
            JointS.Insert(i,jt);
        }
        /// <summary>
        /// Relinks the neighbours around the removed joint. The next joint's X is left as it was,
        /// so that distance is now measured from the joint before the removed one.
        /// </summary>
        public void DelJoint(int i)
        {
            Joint jj=JointS[i];
            if (jj.Head != null)
            {
                jj.Head.Tail = jj.Tail;
            }
            if (jj.Tail != null)
            {
                jj.Tail.Head = jj.Head;
            }
            JointS.RemoveAt(i);
        }
        /// <summary>
        /// 删除几头，t=0时全部
        /// </summary>
        /// <param name="t"></param>
        public void DelJointAll(int t)
        {
            if (t == 0)
            {
                JointS.Clear();
                return;
            }
            for (int i = JointS.Count - 1; i >= t; i--)
            {
                DelJoint(i);
            }
        }
        [Browsable(false)]
        public int JeTouCount
        {
            get { return JointS.Count; }
        }
        public Joint GetJeTou(int i)
        {
            return JointS[i];
        }
        /// <summary>
        /// pv is the bar direction and cv its perpendicular, flipped when Geometry.Reading returns
        /// 1. cmin starts at MinLength and is passed by ref to each joint's JiaCha, so each joint
        /// sees what the earlier ones left. Result 1 deletes that joint and checks the same index
        /// again; result 2 deletes it and every joint after it, then stops.
        /// </summary>
        public void UpdateJoint()
        {
            if(IsModel)return;
            Vector2d pv = this.Vector.Normal();
            Vector2d cv = pv.Rotate90();
            if (Snow.Geometry.Reading(pv) == 1) { cv *= -1; }//从右往左
            double cmin = MinLength;
            for (int i = 0; i < JointS.Count; i++)
            {
                int re=JointS[i].JiaCha(ref cmin,pv,cv);
                if (re == 1)
                {
                    DelJoint(i);
                    --i; continue;
                }
                if (re == 2) {
                    DelJointAll(i);
                    return;
                }
            }
        }
        /// <summary>
        /// 增加接头
        /// </summary>
        /// <param name="jp">节头类型</param>
        /// <param name="jlen">节头长度</param>
        /// <param name="pt">点击点</param>
        /// <returns>是否成功</returns>
        public bool AddJoint(JointType jp, int jlen, Point2d pt)
        {
            if(IsModel)return false;
            double len = Vector.Length();
            Vector2d vl = Vector.Normal();
            Vector2d v2 = pt - startPoint;
            double dlen = vl*v2;//点击点距离开始点距离
            if(dlen<100||dlen>len-100)return false;//保证点击点距离两点距离足够的距离
            v2 = v2.Normal();
            if (Math.Abs(vl * v2) < 0.992) { return false; }//保证点击点与线条方向相差较小
            int i = 0; double t = 0, t2 = 0;
            //查找要插入的位置
            for (; i < JointS.Count; i++)
            {
                t += JointS[i].X;
                if (t > dlen) break;
                t2 = t;
            }
            //插入
            if (i == JointS.Count)
            {
               AddJoint(new Joint(jp, jlen, dlen - t2));
            }
            else
            {
                if (JointS.Count > 0)
                    JointS[i].X = t - dlen;
                AddJoint(new Joint(jp, jlen, dlen - t2), i);
            }
            UpdateJoint();
            return true;
        }
        /// <summary>
        /// A model with ID 1 is drawn as a stirrup; any other model ID draws nothing. A normal bar
        /// becomes one polyline: left hook points, the start, the points each joint adds, the end,
        /// then the right hook points. Joint end lines and labels follow. Each EditText tuple tags
        /// the next text for ReceiveInput: (0,i) is the segment before joint i, (-1,-1) the last
        /// segment, (1,0) the number, (1,1) the spec, and (1,2) the total length.
        /// </summary>
        public override void Draw(Geometry g)
        {
            if (IsModel)
            {
                if (ModelID == 1) { DrawStirrup(g); }
                return;
            }
            Vector2d vl = this.Vector.Normal();//平行方向
            Vector2d vh = vl.Rotate90();//垂直方向
            if (Geometry.Reading(vl) == 1) { vh *= -1; }//从右往左
            //计算各折线点
            List<PolyPoint> pt = new List<PolyPoint>();//折标点
            if (_Lend != null) { _Lend.GetLine(startPoint, vl, vh, pt, true, (int)lineWidth); }
            else { SteelEnd.DrawEnd(startPoint, vl, vh, pt, true); }
            pt.Add(new PolyPoint(startPoint));
            Point2d tp = startPoint;
            for (int i = 0; i < JointS.Count; i++)
            {
                g.EditText(new Tuple<int, int, object>(0, i, this));
                JointS[i].Draw(g, ref tp, vl, vh, ref pt, LineWidth, TextHeight3);
            }
            pt.Add(new PolyPoint(endPoint));
            if (_Rend != null) { _Rend.GetLine(endPoint, vl, vh, pt, false, (int)LineWidth); }
            else { SteelEnd.DrawEnd(endPoint, vl, vh, pt, false); }
            g.DrawPolyline(pt, LineWidth,false);
            tp = startPoint;
            foreach (Joint j in JointS) { j.EndDraw(g, ref tp, vl, vh, LineWidth, this.Color); }//绘制节头线

            // After the EndDraw pass, tp is moved back by the last joint's BW to where the last
            // segment starts. With a custom range of 6000/8000 and tp 4000 from the start, the
            // label reads the GetLen_1 forms of 2000 and 4000, joined by "~".
            if (JointS.Count > 0) {
                Joint ll = JointS.Last<Joint>();
                tp -= vl * ll.BW;
                g.EditText(new Tuple<int, int, object>(-1, -1, this));
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                {
                    Vector2d xv = tp - startPoint;
                    double llen = xv.Length();
                    int lg1 = UtilityB.GetLen_1(CustomLen_1 - llen, true);
                    int lg2 = UtilityB.GetLen_1(CustomLen_2 - llen, true);
                    Geometry.DrawLineString(g,
                       lg1.ToString() + "~" + lg2.ToString(),
                            tp, this.EndPoint, (double)TextHeight3, false, (double)(LineWidth + 30), 0.7
                        );
                }
                else
                {
                    int lg = UtilityB.GetLen_1((tp - this.EndPoint).Length(), true);
                    Geometry.DrawLineString(g, lg.ToString(),
                        tp, this.EndPoint, (double)TextHeight3, false, (double)(LineWidth + 30), 0.7
                    );
                }
            }
            // mp is the label anchor at textPoint along the bar. p1 and p2 lie one unit to either
            // side of it and only give DrawLineString its direction.
            Point2d mp = startPoint + (endPoint - startPoint) * textPoint;
            Point2d p1;
            Point2d p2;
            int of;
            p1 = mp - vl;
            p2 = mp + vl;
            // The label offset from the bar is half the line width plus 60. The number label sits
            // further out by the spec height plus 60, so it clears the spec text.
            of = (int)(LineWidth * 0.5) + 30 + 30;
            //编号
            bool isnumber = NumString.EndsWith("^");
            if (textHeight[0] > 0 && NumString != "" && !isnumber)
            {
                g.EditText(new Tuple<int, int, object>(1, 0, this));
                Geometry.DrawLineString(g, NumString, p1, p2, (double)textHeight[0], true, (double)(textHeight[1] + of + 60), 0.7);
            }
            g.EditText(new Tuple<int, int, object>(1, 1, this));
            StringBuilder sb = new StringBuilder();
            if (isnumber && NumString.Length > 1)
            {
                sb.Append(NumString);
                sb[sb.Length-1]=' ';
            }
            sb.Append(_JBZJ.RepString);
            sb.Append(BZstring);
            Geometry.DrawLineString(g, sb.ToString(), p1, p2, (double)textHeight[1], true, (double)of, 0.7);
            // The total length label appears only on a bar with no joints. With joints, each
            // segment carries its own label from the joint drawing and the last-segment label
            // above.
            if (JointS.Count == 0)
            {
                g.EditText(new Tuple<int, int, object>(1, 2, this));
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                {
                    Geometry.DrawLineString(g, CustomLen_1.ToString() + "~" + CustomLen_2, p1, p2, (double)textHeight[2], false, (double)(of), 0.7);
                }
                else
                {
                    Geometry.DrawLineString(g, Length.ToString(), p1, p2, (double)textHeight[2], false, (double)(of), 0.7);
                }
            }
            // A static switch shared by every bar. It decides whether the hooks add their own
            // annotations.
            if (SteelEnd.isShowEnd)
            {
                if (_Lend != null) { _Lend.DrawWg(g, startPoint, vl, vh, true, (int)LineWidth, this); }
                if (_Rend != null) { _Rend.DrawWg(g, endPoint, vl, vh, false, (int)LineWidth, this); }
            }

        }
        /// <summary>
        /// 绘制箍筋
        /// </summary>
        /// <param name="g"></param>
        void DrawStirrup(Geometry g)
        {
            Vector2d vl = this.Vector.Normal();//平行方向
            Vector2d vh = vl.Rotate90();//垂直方向
            int w = Math.Max(WIDTH1, WIDTH2) / 2;
            double bf = 12;//箍筋135度弯头大小
            double f2 = LineWidth * 1.2;
            if (f2 > 20 && bf < f2)
                bf = f2;
            if (bf > w / 2)
                bf = w / 2;
            double of = bf * 3;
            // Twelve points form one open outline: a 45-degree hook tail of length 3·bf, the four
            // rounded corners taken from the corner points p[0..3] shortened by bf, then a second
            // hook tail. The t and b1 values go to PolyPoint as the corner points' second
            // argument.
            PolyPoint[] gs = new PolyPoint[12];
            Point2d[] p = new Point2d[4];
            p[0] = startPoint + vh * w;
            p[1] = startPoint - vh * w;
            p[2] = endPoint + vh * w;
            p[3] = endPoint - vh * w;
            Vector2d vr = vl.Rotate45();
            double b1 = 0.66817863791929888;
            double t = 0.41421356237309503;// Math.Tan(Math.PI / 8.0);
            Point2d t1;
            Point2d t2;
            Point2d t3;

            t1 = p[1] + (vl * bf + vh * bf);
            t2 = t1 + vh.Rotate45() * bf;
            t3 = t2 + vr * of;
            gs[0] = new PolyPoint(t3);
            gs[1] = new PolyPoint(t2, b1);
            gs[2] = new PolyPoint(p[1] + vl * bf);
            gs[3] = new PolyPoint(p[3] - vl * bf, t);
            gs[4] = new PolyPoint(p[3] + vh * bf);
            gs[5] = new PolyPoint(p[2] - vh * bf, t);
            gs[6] = new PolyPoint(p[2] - vl * bf);
            gs[7] = new PolyPoint(p[0] + vl * bf, t);
            gs[8] = new PolyPoint(p[0] - vh * bf);
            gs[9] = new PolyPoint(p[1] + vh * bf, b1);
            t2 = t1 + vh.R().Rotate45() * bf;
            t3 = t2 + vr * of;
            gs[10] = new PolyPoint(t2);
            gs[11] = new PolyPoint(t3);
            g.DrawPolyline(gs, LineWidth, false);
            //标注宽度
            double b;
            // The width text is placed past the end by the line width and turned to the
            // perpendicular's angle. It gets π added when Geometry.Reading reports -1; otherwise
            // it is pushed out by a further length-text height.
            t2 = endPoint + vl * LineWidth;
            b = vh.Angle();
            if (Geometry.Reading(vh) == -1) { b += Math.PI; }
            else { t2 = t2 + vl * textHeight[2]; }
            // Shows "300" for one width, or "300~400" when WIDTH2 is set and differs.
            string s1 = WIDTH1.ToString();
            if (WIDTH2 > 0 && WIDTH2 != WIDTH1) { s1 += "~" + WIDTH2; }
            g.EditText(new Tuple<int, int, object>(4, 0, this));
            g.DrawString(s1, t2.To3d(),
                (double)textHeight[2], b, 0.7, 1);
            //标注编号＋直径＋长度
            b = vl.Angle();
            Point2d mp = startPoint + (endPoint - startPoint) * textPoint;
            Point2d p1 = mp;
            Point2d p2 = mp;
            t2 = mp;
            // Each offset includes w, so the number, spec and length texts sit outside the outline
            // rather than on the axis. The sides are swapped according to Geometry.Reading of the
            // bar direction.
            of = (int)(LineWidth * 0.5) + 30 + 30 + w;
            if (Geometry.Reading(vl) == -1)
            {
                t2 = t2 - vh * of;
                p2 = p2 - vh * (textHeight[1] + of + 60);
                p1 = p1 + vh * (LineWidth + w + (int)textHeight[2]);
                b += Math.PI;
            }
            else
            {
                t2 = t2 + vh * of;
                p2 = p2 + vh * (textHeight[1] + of + 60);
                p1 = p1 - vh * (LineWidth + w + (int)textHeight[2]);
            }
            //编号
            if (textHeight[0] > 0 && NumString != "")
            {
                g.EditText(new Tuple<int, int, object>(1, 0, this));
                g.DrawString(NumString, p2.To3d(),
                    (double)textHeight[0], b, 0.7,1);
            }
            //直径大小
            g.EditText(new Tuple<int, int, object>(1, 1, this));
            g.DrawString(_JBZJ.RepString + BZstring, t2.To3d(),
                (double)textHeight[1], b, 0.7, 1);
            //长度
            int llen = (int)(vl * (endPoint - startPoint));
            string s2 = llen.ToString();
            if (CustomLen_2 > 0 && CustomLen_2!=llen) { s2 +=  "~" + CustomLen_2; }
            g.EditText(new Tuple<int, int, object>(4, 1, this));
            g.DrawString(s2, p1.To3d(),
                (double)textHeight[1], b, 0.7, 1);
        }
        /// <summary>
        /// Typed grip input moves the start by the entered distance. If the cursor lies at or ahead
        /// of the start (toward the end), the start moves toward the end; otherwise it moves away.
        /// Text that gives less than 1 is refused. The move goes through StartPoint, so custom
        /// clamping and the joint check both run.
        /// </summary>
        public static bool StartGripInput(Entity e, Grip g,string txt, Point3d pf)
        {
            if (!(e is SteelLine)) return false;
            SteelLine s = (SteelLine)e;
            double len = Math.Abs(Grand.Text.Val(txt));
            if (len < 1) { return false; }
            Vector2d vl = s.Vector.Normal();
            double b1 = vl * (pf.To2d() - s.startPoint);
            if (b1 >= 0) { s.StartPoint = s.startPoint + vl * len; } else { s.StartPoint = s.startPoint - vl * len; }
            return true;
        }
        /// <summary>
        /// Same as the start grip, with the direction reversed. A cursor toward the start moves the
        /// end toward the start, and a cursor beyond the end lengthens the bar.
        /// </summary>
        public static bool EndGripInput(Entity e, Grip g, string txt, Point3d pf)
        {
            if (!(e is SteelLine)) return false;
            SteelLine s = (SteelLine)e;
            double len = Math.Abs(Grand.Text.Val(txt));
            if (len < 1) { return false; }
            Vector2d vl = -s.Vector.Normal();
            double b1 = vl * (pf.To2d() - s.endPoint);
            if (b1 >= 0) { s.EndPoint = s.endPoint + vl * len; } else { s.EndPoint = s.endPoint - vl * len; }
            return true;
        }
        /// <summary>
        /// Grip data tuples drive MoveGripPoints. (0,0) is the start (a SteelLineEndGrip), (0,1)
        /// the end, (1,i) joint i at its running position, and (2,0) the text grip.
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {
            SteelLineEndGrip g1 = new SteelLineEndGrip(this, startPoint, new Tuple<int, int>(0, 0));
            Grip g2 = new Grip(endPoint.To3d(), new Tuple<int, int>(0, 1));
            g1.InputString = StartGripInput;
            g2.InputString = EndGripInput;
            grips.Add(g1);
            grips.Add(g2);
            Vector2d vl = Vector.Normal();
            if (JointS.Count > 0)
            {
                Point2d pt = startPoint;
                for (int i = 0; i < JointS.Count; i++)
                {
                    pt = pt + vl * JointS[i].X;
                    grips.Add(new Grip(this, pt.To3d(), new Tuple<int, int>(1, i)));
                }
            }
            Vector2d vh = vl.Rotate90();
            if (Geometry.Reading(vl) == 1) { vh *= -1; }//从右往左
            // The text grip sits to the side of the label anchor by half the line width, 90 and
            // the spec height. On a stirrup it moves out a further half width.
            int of =(int)(LineWidth * 0.5) + 30 + 30 + 30 + textHeight[1];
            Point2d pp = startPoint + (endPoint - startPoint) * textPoint - vh * of;
            if (IsModel&&ModelID == 1) { int w = Math.Max(WIDTH1, WIDTH2) / 2;pp = pp - vh * w; }
            grips.Add(new Grip(this, pp.To3d(), new Tuple<int, int>(2, 0)));
        }
        /// <summary>
        /// A grip's own MoveGripPoints handler runs first; if it returns true, nothing else
        /// happens. Endpoint grips go through the setters. A joint grip projects the drag onto the
        /// bar and hands the new X to SetX, together with the stock length, left hook and first
        /// diameter.
        /// </summary>
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            if (g.MoveGripPoints!=null&&g.MoveGripPoints(this,g,offset))
            {
                return;
            }
            Tuple<int, int> t = (Tuple<int,int>)g.Data;
            if (t.Item1 == 0)
            {
                if (t.Item2 == 0) { this.StartPoint = this.StartPoint + offset; }
                else if (t.Item2 == 1) { this.EndPoint = this.EndPoint + offset; }
            }
            else if (t.Item1 == 1)
            {
                Vector2d vl = this.Vector;
                Vector2d vh = vl.Normal();
                double len = vh * offset.To2d();
                JointS[t.Item2].SetX(JointS[t.Item2].X + len,YuanCai,LEnd,JBZJ.ZJ1);
            }
            else if (t.Item1 == 2)
            {//移动文字位置
                Vector2d vl = this.Vector;
                Vector2d vh = vl.Normal();
                double len = vh * ((g.Point + offset).To2d() - startPoint);
                len = len / this.Vector.Length();
                if (len < 0)
                {
                    textPoint = 0;
                    return;
                }
                if (len > 1)
                {
                    textPoint = 1;
                    return;
                }
                textPoint = len;
                return;
            }
            UpdateJoint();
        }
        /// <summary>
        /// A leading Int16 zero, then base data, then the fields in a fixed order. ReadFiele reads
        /// the same order, each hook is preceded by a presence flag, and the joints by their count,
        /// so the two methods must change together.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            f.WriteInt16((short)0);
            base.WriteFiele(f);
            f.WritePoint2d(startPoint);
            f.WritePoint2d(endPoint);
            f.WriteUInt32(lineWidth);
            _JBZJ.Write(f);
            f.WriteInt32(textHeight[0]);
            f.WriteInt32(textHeight[1]);
            f.WriteInt32(textHeight[2]);
            f.WriteUInt32(CustomLen_1);
            f.WriteUInt32(CustomLen_2);
            f.WriteInt32(yuancai);
            f.WriteDouble(textPoint);
            f.WriteString(_BZstring);
            f.WriteString(_NumString);
            if (_Lend == null) { f.WriteBool(false); } else { f.WriteBool(true); _Lend.WriteFiele(f); }
            if (_Rend == null) { f.WriteBool(false); } else { f.WriteBool(true); _Rend.WriteFiele(f); }
            f.WriteInt32(JointS.Count);
            for (int i = 0; i < JointS.Count; i++) { JointS[i].WriteFiele(f); }
        }
        /// <summary>
        /// Clears the joints and hooks before reading, so a reused instance keeps nothing from
        /// before. The leading Int16 is read and dropped. Joints are rebuilt through AddJoint to
        /// restore their Head/Tail links. On a model bar AddJoint returns early, but each Joint is
        /// still built from the file, so the read position stays aligned.
        /// </summary>
        public override void ReadFiele(SnowFile f)
        {
            JointS = new List<Joint>();
            _Lend = null;
            _Rend = null;
            f.ReadInt16();
            base.ReadFiele(f);
            startPoint = f.ReadPoint2d();
            endPoint = f.ReadPoint2d();
            lineWidth = f.ReadUInt32();
            _JBZJ = SL_2JB_2ZJ.Read(f);
            textHeight = new int[3] { f.ReadInt32(), f.ReadInt32(), f.ReadInt32() };
            CustomLen_1 = f.ReadUInt32();
            CustomLen_2 = f.ReadUInt32();
            yuancai = f.ReadInt32();
            textPoint = f.ReadDouble();
            _BZstring = f.ReadString();
            _NumString = f.ReadString();
            bool bb = f.ReadBool();
            if (bb) { _Lend = SteelEnd.InFiele(f); }
            bb = f.ReadBool();
            if (bb) { _Rend = SteelEnd.InFiele(f); }
            int len = f.ReadInt32();
            if (len > 0)
            {
                for (int i = 0; i < len; i++) { AddJoint(new Joint(f)); }
            }
        }
        /// <summary>
        /// data is the tuple Draw or DrawStirrup passed to EditText. Item1 picks the target: 5
        /// means a first or last segment entered including its hook, 0 a joint segment, -1 the last
        /// segment, 1 the number/spec/length texts, 2 and 3 the hooks, and 4 the stirrup size. The
        /// method returns true only when it changed something.
        /// </summary>
        public override bool ReceiveInput(string txt, object data)
        {
            Tuple<int,int,object> t = (Tuple<int,int,object>)data;
            Joint jj;
            int len;
            double x;
            Vector2d vl;
            double dd;
            double de;
            double df;
            //更改第一节头长度
            if (t.Item1 == 5)
            {
                // The typed length of the first segment includes the left hook. The hook length is
                // subtracted, the value is refused unless it exceeds the joint's Lenght plus 50,
                // and the request then continues as a (0,0) segment edit.
                if (t.Item2 == 0 && JeTouCount > 0)
                {
                    if (LEnd != null)
                    {
                        jj = GetJeTou(0);
                        len = (int)Grand.Text.Val(txt) - LEnd.Length((int)JBZJ.ZJ1);
                        if (len <= jj.Lenght + 50) { return false; }
                        txt = len.ToString();
                    }
                    t = new Tuple<int, int, object>(0, 0, this);
                }
                else
                {
                    // The typed last segment is reduced by the last joint's BW and the right hook,
                    // then kept only if it exceeds BW plus 50. The first joint's X then absorbs
                    // the difference. On a 10000 bar whose X values sum to 7000, a target of 4000
                    // gives de = 11000 and df = 1000, so the sum becomes 6000 and the last segment
                    // 4000.
                    if (t.Item2 == 1 && JeTouCount > 0)
                    {
                        len = (int)Grand.Text.Val(txt);
                        jj = JointS.Last<Joint>();
                        x = len - jj.BW;
                        if (REnd != null) { x -= REnd.Length((int)JBZJ.ZJ1); }
                        if (x > jj.BW + 50)
                        {
                            vl = this.Vector;
                            vl = vl.Normal();
                            de = JointS.Sum<Joint>(jj1 => jj1.X) + x;
                            dd = vl * (EndPoint - startPoint);
                            df = de - dd;
                            JointS[0].X -= df;
                            UpdateJoint();
                            return true;
                        }
                    }
                    return false;
                }
            }
            // GetLen_2 reads the number and may change txt. For segment 0, a "^" in the text means
            // the value includes the left hook, which is then subtracted. The BW of the previous
            // joint and of this joint are also subtracted, because the displayed segment includes
            // them. Only a positive remainder becomes the new X.
            if (t.Item1 == 0)
            {
                x = UtilityB.GetLen_2(ref txt);
                if (t.Item2 == 0 && txt.Contains("^") && LEnd != null)
                {
                    x -= LEnd.Length((int)_JBZJ.ZJ1);
                }
                if (JointS[t.Item2].Head != null)
                {
                    x -= JointS[t.Item2].Head.BW;
                }
                x -= JointS[t.Item2].BW;
                if (x > 0)
                {
                    JointS[t.Item2].X = x;
                    UpdateJoint();
                    return true;
                }
            }
            else if (t.Item1 == -1)
            {
                // FormatA parses either "a~b" or a single length. For a range, both values must
                // exceed the last joint's Lenght by more than 50. After BW is taken off, each
                // value is added to the sum of X to give the custom lengths; with an X sum of 6000
                // and BW 0, "3000~4000" gives 9000 and 10000. Reassigning EndPoint then clamps the
                // end into that range.
                if (t.Item2 == -1)
                {
                    int ll = 0, lg = 0;
                    SteelEnd.FormatA(ref txt, ref ll, ref lg, false);
                    Joint je = JointS.Last<Joint>();
                    if (ll > 0 && lg > 0 && ll != lg)
                    {
                        if (ll - je.Lenght > 50 && lg - je.Lenght > 50)
                        {
                            //定制长度
                            ll -= (int)je.BW;
                            lg -= (int)je.BW;
                            int llen = (int)JointS.Sum<Joint>(jj1 => jj1.X);
                            CustomLen_1 = (uint)(llen + ll);
                            CustomLen_2 = (uint)(llen + lg);
                            this.EndPoint = endPoint;//检查锁定点是否符合
                            return true;
                        }
                    }
                    else
                    {
                        // A single value clears the range. The new last segment is the value minus
                        // BW and must exceed BW plus 50. The end is then placed at the X sum plus
                        // that segment along the bar.
                        CustomLen_1 = CustomLen_2 = 0;
                        x = ll - je.BW;
                        if (x > je.BW + 50)
                        {
                            vl = this.Vector;
                            vl = vl.Normal();
                            de = JointS.Sum<Joint>(jj1 => jj1.X) + x;
                            this.EndPoint = startPoint + vl * de;
                            return true;
                        }
                    }
                }
            }//修改编号
            else if (t.Item1 == 1)
            {
                if (t.Item2 == 0)
                {
                    NumString = txt;
                    return true;
                }
                // Once a spec parses, the text in front of the "#" becomes the number, with "^"
                // appended. This happens when the number already carried "^" or was empty, which
                // makes Draw show it merged into the spec line. The remark is replaced only when
                // text follows the "#".
                if (t.Item2 == 1)
                {
                    // The bar code is replaced by "#", which splits the text into the number
                    // (part 0) and the remark (part 1).
                    txt = JB.Replace(txt, true);
                    SL_2JB_2ZJ? new_jbzj = SL_2JB_2ZJ.Create(ref txt, "#");
                    if (new_jbzj.HasValue)
                    {
                        this.JBZJ = new_jbzj.Value;
                        string[] a = txt.Split('#');
                        if (NumString.EndsWith("^"))
                        {
                            NumString = a[0].Trim();
                            if (NumString != "") { NumString += "^"; }
                        }
                        else if (a[0] != "" && NumString == "")
                        {
                            NumString = a[0].Trim();
                            if (NumString != "") { NumString += "^"; }
                        }
                        if (a.Length > 1 && a[1] != "") { BZstring = JB.Replace(a[1], false); }
                        return true;
                    }
                }
                else if (t.Item2 == 2)
                {
                    int ll = 0, lg = 0;
                    SteelEnd.FormatA(ref txt, ref ll, ref lg, false);
                    if (ll > 0 && lg > 0 && ll != lg)
                    {
                        CustomLen_1 = (uint)ll;
                        CustomLen_2 = (uint)lg;
                        return true;
                    }
                    else
                    {
                        CustomLen_1 = CustomLen_2 = 0;
                        x = UtilityB.GetLen_2(ref txt);
                        if (x != 0)
                        {
                            vl = this.Vector;
                            vl = vl.Normal();
                            if (x < 0)
                            {
                                this.StartPoint = endPoint + vl * x;
                            }
                            else
                            {
                                this.EndPoint = startPoint + vl * x;
                            }
                            return true;
                        }
                    }
                }
            }
            else if (t.Item1 == 2) { _Lend = _Lend.ReceiveInput(txt, t.Item2); return true; }
            else if (t.Item1 == 3) { _Rend = _Rend.ReceiveInput(txt, t.Item2); return true; }
            //定制长度			
            else if (t.Item1 == 4)
            {
                int leng = 0;
                int lwg = 0;
                string fotmat = @"(\d+)\~{0,1}(\d*)";//正则表达式
                if (Regex.IsMatch(txt, fotmat))
                {
                    Match va = new Regex(fotmat).Match(txt);
                    leng = int.Parse(va.Groups[1].Value);
                    if (va.Groups[2].Value != "")
                    {
                        lwg = int.Parse(va.Groups[2].Value);
                    }
                }
                if ((leng < 50 && lwg < 50) || leng > 100000 || lwg > 100000) { return false; }
                if (t.Item2 == 0)
                {
                    CustomLen_1 = (uint)(leng | (lwg << 16));
                }
                else
                {
                    if (leng < lwg) { var t1 = leng; leng = lwg; lwg = t1; }
                    Vector2d v3 = (endPoint - startPoint).Normal();
                    v3 = v3 * leng;
                    endPoint = startPoint + v3;
                    CustomLen_2 = (uint)(lwg);
                }
                return true;
            }
            return false;
        }
        #region 节头函数


        /// <summary>
        /// 节头刷段
        /// </summary>
        /// <param name="jt">节头类型</param>
        /// <param name="Txtlen">级头长度,不方节头时界面</param>
        public void JeTouJiShuan(JointType jt, string Txtlen)
        {
            if(IsModel)return;
            //初始化方节头
            int ll=0, lw=0;
            if (LEnd != null) { LEnd.Length((int)_JBZJ.ZJ1, ref ll, ref lw); }
            if (ll == lw) { lw = 0; }
            int rl=0, rw=0;
            if (REnd != null) { REnd.Length((int)_JBZJ.ZJ1, ref rl, ref rw); }
            if (rl == rw) { rw = 0; }
            int sl = 0, sw = 0;
            if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
            {
                sl = (int)CustomLen_1;
                sw = (int)CustomLen_2;
            }
            else
            {
                Vector2d vl = this.Vector;
                sl = (int)vl.Length();
            }
            int lenj = 0; Joint jj = null;
            if (jt == JointType.Daje || jt == JointType.Danmian || jt == JointType.Shuangmian)
            {
                lenj = (int)Grand.Exp.Eval(Txtlen, false,
                    new object[] { "级头值", _JBZJ.ZJ1 });
                if (lenj > 50) { jj = new Joint(jt, lenj, 0); }
            }
            else { jj = new Joint(jt, 0, 0); }
            FangJe_1(jj, Math.Max(ll, lw), Math.Max(rl, rw), Math.Max(sl, sw));
        }
        /// <summary>
        /// 方节头
        /// </summary>
        /// <param name="jt">节头对象</param>
        /// <param name="lg">左钩长度,中间宽度</param>
        /// <param name="rg">右钩长度,中间宽度</param>
        /// <param name="len">中间长度,两端宽度</param>
        void FangJe_1(Joint jt, int lg, int rg, int len)
        {
            int plen = YuanCai;//计算长度(估算)
            if (jt == null || (lg + rg + len) <= plen) { return; }//总长度大于原材料
            int[] cs = new int[] { plen, 6000, 4500, 3000, 2250, 1800, 1500, 1000, 500 };
            cs[0] = plen;
            int[] l1s = cs;
            int i = 0;
            int j = 0;
            int ssl = (int)jt.BW;
            int ws = 0;
            bool found = false;
            for (; i != l1s.Length; i++)
            {                ws = 0;
                j = l1s[i] - lg - ssl;
                if (j < 500) { continue; }
                for (; j < (len + rg)
                    ; j += (plen - jt.Lenght), ++ws)
                {
                    if (j + plen - ssl > len + rg)
                    {
                        int k = len - j;
                        if ((k < 500) || (Math.Abs(j - k) < 1.3 * jt.Lenght)) { break; }
                        ++ws;
                        found = true;
                        break;
                    }
                }
                if (found) { break; }
            }
            if (!found) { return; }
            // Adds ws joints: the first at the chosen first piece minus left hook and BW, the rest
            // spaced by stock minus Lenght. With stock 9000, no hooks, a 20000 bar and BW and
            // Lenght 0, the cuts land at 9000 and 18000, leaving a 2000 last piece.
            if (ws > 0)
            {
                int k = l1s[i] - lg - ssl;
                AddJoint(new Joint(jt.JointType, jt.Lenght, k));
                for (int l = 1; l < ws; l++)
                {
                    AddJoint(new Joint(jt.JointType, jt.Lenght, plen - jt.Lenght));
                }
            }
            UpdateJoint();
        }
        #endregion
        #region 技术支持
        /// <summary>
        /// 是否反向
        /// </summary>
        /// <returns></returns>
        public bool isFanXiang()
        {
            Vector2d v = (EndPoint - StartPoint).Normal();
            return Geometry.Reading(v) == -1;
        }
        /// <summary>
        /// 设置定制长度
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void SetCustomLen(int a, int b)
        {
            if (a < 30 || b < 30) { return; }
            if (Math.Abs(a - b) < 30) { return; }
            CustomLen_1 = (uint)a;
            CustomLen_2 = (uint)b;
        }
        /// <summary>
        /// Appends schedule rows to outS. For a stirrup (model ID 1), one row carries the width
        /// text and length text. With two diameters and a quantity above 1, half the quantity,
        /// rounded down, goes to a copy with the second grade, so 5 bars become 3 and 2. Other
        /// model IDs add nothing.
        /// </summary>
        public void GetLiaoBiao(List<Object> outS)
        {
            Vector2d vl=EndPoint-StartPoint;
            vl=vl.Normal();
            bool isRead = Geometry.Reading(vl) == -1;
            if (IsModel)
            {
                if (ModelID == 1)
                {
                    JianTu j = new JianTu();
                    j.Hao = "箍筋";
                    j.BZ = this.BZstring;
                    string s1 = WIDTH1.ToString();
                    if (WIDTH2 > 0 && WIDTH2 != WIDTH1) { s1 += "~" + WIDTH2; }
                    int len = (int)(endPoint - startPoint).Length();
                    string s2 = len.ToString();
                    if (CustomLen_2 > 0 && CustomLen_2 != len) { s2 += "~" + CustomLen_2; }
                    j.LEN = new string[2] { s1, s2 };
                    j.JB = new JB_ZJ((JB)_JBZJ.JB1, (ZJ)(float)_JBZJ.ZJ1);
                    j.SL = _JBZJ.SL;
                    outS.Add(j);
                    if (_JBZJ.is2ZJ && j.SL > 1)
                    {
                        int sl = j.SL / 2;
                        j.SL -= sl;
                        JianTu k = j.Copy();
                        k.SL = sl;
                        k.JB = new JB_ZJ((JB)_JBZJ.JB2, (ZJ)(float)_JBZJ.ZJ2);
                        outS.Add(k);
                    }
                }
                return;
            }
            JianTu j2 = new JianTu();
            if (LEnd != null) { j2.LWG = LEnd.LiaoBiao(); }
            if (REnd != null) { j2.RWG = REnd.LiaoBiao(); }
            int llen1 = 0;
            int llen2 = 0;
            // LEN gets one entry per joint plus a final slot for the remaining piece. llen1 ends
            // up as the last joint's position and llen2 as its BW. Each joint entry is X plus BW,
            // plus the previous joint's BW when that joint has a nonzero Lenght.
            j2.LEN = new string[JointS.Count + 1];
            if (JointS.Count > 0)
            {
                j2.JSLEN = new int[JointS.Count];
                j2.JTY = new JointType[JointS.Count];
                for (int i = 0; i < JointS.Count; i++)
                {
                    llen2 = (int)JointS[i].BW;
                    llen1 += (int)JointS[i].X;
                    int ilen = (int)(JointS[i].X + JointS[i].BW);
                    if (JointS[i].Head != null && JointS[i].Head.Lenght > 0) { ilen += (int)(double)JointS[i].Head.BW; }
                    j2.LEN[i] = ilen.ToString();
                    j2.JSLEN[i] = JointS[i].Lenght;
                    j2.JTY[i] = JointS[i].JointType;
                }
            }
            j2.BH = NumString;
            // The trailing "^" marker is removed from the number written to the schedule.
            if (j2.BH.EndsWith("^")) { j2.BH = j2.BH.Substring(0, j2.BH.Length - 1);}//防止编号重复
            List<string> w = new List<string>();
            int aa = LEnd != null ? LEnd.GetAngle() : 0;
            int ab = REnd != null ? REnd.GetAngle() : 0;
            // Only hook angles outside 89..91 are noted, each with its raise height when that
            // height is positive.
            if (aa != 0 && (aa <= 88 || aa >= 92))
            {
                w.Add("Ⅰ角度:" + aa);
                int ha = LEnd.GetHeight();
                if (ha > 0) { w.Add("Ⅰ翘高:" + ha); }
            }
            if (ab != 0 && (ab <= 88 || ab >= 92))
            {
                w.Add("Ⅱ角度:" + ab);
                int hb = REnd.GetHeight();
                if (hb > 0) { w.Add("Ⅱ翘高:" + hb); }
            }
            if (w.Count > 0)
            {
                j2.BZ = "弯头:" + String.Join(" ", w.ToArray()) + " " + BZstring;
            }
            else { j2.BZ = BZstring; }
            if (JointS.Count > 0)
            {
                // Collects each distinct Lenght among joints whose JointType value is 0. One value
                // and several values produce different remark wordings.
                List<int> al = new List<int>();
                for (int i = 0; i < JointS.Count; i++)
                {
                    if ((int)JointS[i].JointType == 0 && !al.Contains(JointS[i].Lenght))
                    {
                        al.Add(JointS[i].Lenght);
                    }
                }
                if (al.Count == 1)
                {
                    j2.BZ = j2.BZ + " 弯刀3^" + al[0] + "^";
                }
                else if (al.Count > 1)
                {
                    j2.BZ = j2.BZ + " 所有弯刀3^" + string.Join<int>("^", al) + "^";
                }
                // Bars with joints also get their overall size in the remark: the custom range
                // when set, otherwise the integer Length.
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                {
                    j2.BZ = j2.BZ + " 定制长度:" + CustomLen_1.ToString() + "~" + CustomLen_2.ToString();
                }
                else { j2.BZ = j2.BZ + " 总长" + this.Length.ToString(); }
            }
            j2.SL = _JBZJ.SL;
            j2.JB = new JB_ZJ((JB)_JBZJ.JB1, (ZJ)(float)_JBZJ.ZJ1);
            // wlen is the slot for the remaining piece, the last entry by default. When the bar
            // reads in reverse, the row is flipped first and that slot becomes index 0.
            int wlen = j2.LEN.Length - 1;
            if (isRead)
            {
                j2.FanXiang();
                wlen = 0;
            }
            outS.Add(j2);
            if (_JBZJ.is2ZJ && _JBZJ.SL > 1)
            {
                JianTu j3 = j2.Copy();
                j3.JB = new JB_ZJ((JB)_JBZJ.JB2, (ZJ)(float)_JBZJ.ZJ2);
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                {
                    // Cang is set to the larger custom length, and SpecialLine.FenLeng splits the
                    // remaining-piece range between the two rows. Both rows have isHeBing turned
                    // off.
                    j3.Cang = j2.Cang = (int)Math.Max(CustomLen_1, CustomLen_2);
                    string[] s1 = SpecialLine.FenLeng(CustomLen_1 - llen1 + llen2, CustomLen_2 - llen1 + llen2, j2.SL);
                    j2.LEN[wlen] = s1[0];
                    j3.LEN[wlen] = s1[1];
                    j2.isHeBing = j3.isHeBing = false;
                }
                else
                {
                    // Without a range, the remaining piece is Length minus the last joint position
                    // plus its BW. For example, 12000 - 9000 + 0 gives 3000 in both rows.
                    j2.Cang = j3.Cang = Length;
                    j2.LEN[wlen] = j3.LEN[wlen] = (j2.Cang - llen1 + llen2).ToString();
                }
                // The second-diameter row takes half the quantity, rounded down, and the first row
                // keeps the rest.
                j3.SL = j2.SL / 2;
                j2.SL -= j3.SL;
                outS.Add(j3);
            }
            else
            {
                if (CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2)
                {
                    j2.Cang = (int)Math.Max(CustomLen_1, CustomLen_2);
                    // A single-diameter bar with a range writes the remaining piece as "min~max"
                    // after taking off the joint offset.
                    j2.LEN[wlen] = (CustomLen_1 - llen1 + llen2) + "~" + (CustomLen_2 - llen1 + llen2);
                    j2.isHeBing = false;
                }
                else
                {
                    j2.Cang = this.Length;
                    j2.LEN[wlen] = (j2.Cang - llen1 + llen2).ToString();
                }

            }
        }
        /// <summary>
        /// 编号字高
        /// </summary>
        [Category("钢筋")]
        [EntityAttribute(Matching = true)]
        [DisplayName("编号字高")]
        public int TextHeight1
        {
            get { return textHeight[0];}
            // Negative values are made positive and capped at 800. Zero is allowed and hides the
            // number label.
            set { textHeight[0] = Math.Min(800,Math.Abs(value));}
        }
        /// <summary>
        /// 直径字高
        /// </summary>
        [DisplayName("直径字高")]
        [EntityAttribute(Matching = true)]
        [Category("钢筋")]
        public int TextHeight2
        {
            get { return textHeight[1];}
            set { textHeight[1] = Math.Min(800,Math.Abs(value));}
        }
        /// <summary>
        /// 长度字高
        /// </summary>
        [DisplayName("长度字高")]
        [EntityAttribute(Matching = true)]
        [Category("钢筋")]
        public int TextHeight3
        {
            get { return textHeight[2];}
            // Unlike the other two heights, this one is kept at a minimum of 1.
            set { textHeight[2] = Math.Max(1,Math.Min(800,Math.Abs(value)));}
        }
        /// <summary>
        /// 拉长属性
        /// </summary>
        [Browsable(false)]
        public bool isShuoCi
        {
            // The same test that Draw, MinLength, MaxLength and GetLiaoBiao write out inline: both
            // lengths nonzero and different.
            get { return CustomLen_1 > 0 && CustomLen_2 > 0 && CustomLen_1 != CustomLen_2; }
        }
        /// <summary>
        /// 双方向相同
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool Identical(Object e)
        {
            if (!(e is SteelLine)) { return false; }
            SteelLine s = (SteelLine)e;
            if (s._JBZJ.JB1 != _JBZJ.JB1
                || s._JBZJ.JB2 != _JBZJ.JB2
                || s._JBZJ.ZJ1 != _JBZJ.ZJ1
                || s._JBZJ.ZJ2 != _JBZJ.ZJ2) { return false; }
            if (s._BZstring != _BZstring) { return false; }
            if (isShuoCi || s.isShuoCi) { return false; }
            if (JointS.Count != s.JointS.Count) { return false; }
            bool c=SteelEnd.Identical(_Lend,s._Lend);
            bool c1 = SteelEnd.Identical(_Rend, s._Rend);
            // A bar without joints also matches when its hooks are swapped end for end, so the
            // same bar drawn in the opposite direction counts as identical.
            if (JointS.Count == 0)
            {
                bool a1 = SteelEnd.Identical(_Lend, s._Rend);
                bool a2 = SteelEnd.Identical(_Rend, s._Lend);
                if ((!c||!c1)&&!(a1&&a2)) { return false; }
            }
            else
            {
                // With joints, the hooks must match end for end. Each joint must have the same
                // type and Lenght, and its X must be within 10.
                if (c == false || c1 == false) { return false; }
                for (int i = 0; i < JointS.Count; i++)
                {
                    if (JointS[i].JointType != s.JointS[i].JointType) { return false; }
                    if (JointS[i].Lenght != s.JointS[i].Lenght) { return false; }
                    if (Math.Abs(JointS[i].X - s.JointS[i].X) > 10) { return false; }
                }
            }
            if (this.Length != s.Length) { return false; }
            return true;
        }
        /// <summary>
        /// Does nothing when both ends lie inside the boundary. The end nearest the boundary's
        /// middle is chosen by projecting that middle onto the bar and comparing with half the
        /// length.
        /// </summary>
        public override bool Extend(ExtendEntity e)
        {
            if (e.Bound.Contain(this.startPoint)
                && e.Bound.Contain(this.endPoint))
            { return false; }
            Point2d mp = e.Bound.MPoint;
            Vector2d v=(this.endPoint-startPoint).Normal();
            double dw = (v * (endPoint - startPoint)) / 2;
            double d1 = v * (mp - startPoint);
            //关键字延伸
            if (e.IsKeyword)
            {
                double d2 = Grand.Exp.Eval(e.Expression, false,
                    new object[] { "钢筋直径", this._JBZJ.ZJ1 });
                if (d2 == 0) { return false; }
                if (this.isShuoCi)
                {
                    if ((int)CustomLen_1 +d2 < 100 || (int)CustomLen_2+d2 < 100) { return false; }
                    this.CustomLen_1 = (uint)(CustomLen_1+d2);
                    this.CustomLen_2 = (uint)(CustomLen_2 + d2);
                }
                if (d1 < dw) { startPoint = startPoint-v*d2; }
                else { endPoint = endPoint+v*d2; }
                return true;
            }
            // Otherwise the bar is intersected with the boundary; si is used for the start side
            // and se for the end side. If the needed point is missing, base.Extend decides. The
            // endpoints are set directly, so the setters' clamping and the joint check do not run.
            SegmentLine2d seg = new SegmentLine2d(startPoint, endPoint);
            Point2d? si = null;
            Point2d? se = null;
            e.Intersect(seg, ref si, ref se);
            if (!si.HasValue && !se.HasValue) { return false; }
            if (d1 < dw)
            {
                if (this.isShuoCi && si.HasValue)
                {
                    int d2 = (int)(v * (startPoint - si.Value));
                    if ((int)CustomLen_1 + d2 < 100 || (int)CustomLen_2 + d2< 100) { return false; }
                    this.CustomLen_1 += (uint)d2;
                    this.CustomLen_2 += (uint)d2;
                }
                if (si.HasValue) { this.startPoint = si.Value; return true; }
            }
            else
            {
                if (se.HasValue)
                {
                    if (this.isShuoCi)
                    {
                        int d2 = (int)(v * (se.Value - endPoint));
                        if ((int)CustomLen_1 + d2 < 100|| (int)CustomLen_2 + d2< 100) { return false; }
                        this.CustomLen_1 += (uint)d2;
                        this.CustomLen_2 += (uint)d2;
                    }
                    this.endPoint = se.Value; return true;
                }
            }
            return base.Extend(e);
        }
        /// <summary>
        /// 反向
        /// </summary>
        public void FanXiang()
        {
            Point2d tp = this.startPoint;
            this.startPoint = endPoint;
            this.endPoint = tp;
            this.textPoint = 1-textPoint;
            if (JeTouCount > 0)
            {
                int len = 0;
                if (_Lend != null) { len = _Lend.Length((int)JBZJ.ZJ1); }
                if (_Rend != null) { len -= _Rend.Length((int)JBZJ.ZJ1); }
                GetJeTou(0).X += len;
            }
            SteelEnd tmp = _Lend;
            LEnd = _Rend;
            REnd = tmp;
            UpdateJoint();
        }
        /// <summary>
        /// 打断划线，返回打断后的另一段
        /// </summary>
        /// <param name="pt">点击点</param>
        /// <returns></returns>
        public SteelLine DaDuan(Point2d pt)
        {
            if (IsModel) { return null; }
            double len = this.Vector.Length();
            Vector2d vl = this.Vector.Normal();
            Vector2d v2 = pt - startPoint;
            double dlen = vl * v2;//点击点距离开始点距离
            if (dlen < 100 || dlen > len - 100) return null;//保证点击点距离两点距离足够的距离
            if (this.CustomLen_1 > 0 && this.CustomLen_2 > 0
                && dlen > Math.Min(this.CustomLen_1, this.CustomLen_2) - 100) { return null; }
            v2 = v2.Normal();
            if (Math.Abs(vl * v2) < 0.992) { return null; }//保证点击点与线条方向相差较小
            int i = 0; double t = 0; double t2 = 0;
            SteelLine m = (SteelLine)this.Copy();
            //查找要插入的位置
            for (; i < JointS.Count; i++)
            {
                Joint jtwo = JointS[i];
                t += jtwo.X;
                // A click within BW + 50 of a joint cuts at that joint. This bar ends at t + BW
                // and the copy starts at t - BW, so the two overlap across the joint. The copy
                // drops joints 0..i and this bar keeps the joints before i. For Taotong and Fantao
                // joints, both new ends get hook objects chosen by reading direction.
                if (dlen >= t - jtwo.BW - 50 && dlen <= t + jtwo.BW + 50)
                {
                    m.startPoint = startPoint + vl * (t - jtwo.BW);
                    this.endPoint = startPoint + vl * (t + jtwo.BW);
                    int ww = (int)(t - jtwo.BW);
                    for (int j = 0; j <= i; j++)
                    {
                        m.DelJoint(0);
                    }
                    if (m.JeTouCount > 0)
                    {
                        m.JointS[0].inX += jtwo.BW;
                    }
                    this.DelJointAll(i);
                    m.LEnd = this.REnd = null;
                    bool b = Geometry.Reading((this.EndPoint - this.StartPoint).Normal()) == -1;
                    if (jtwo.JointType == JointType.Taotong)
                    {
                        if (b) { this.REnd = new SteelEnd_5(); m.LEnd = new SteelEnd_6(); }
                        else { this.REnd = new SteelEnd_6(); m.LEnd = new SteelEnd_5(); }
                    }
                    else if (jtwo.JointType == JointType.Fantao)
                    {
                        if (b) { this.REnd = new SteelEnd_8(); m.LEnd = new SteelEnd_6(); }
                        else { this.REnd = new SteelEnd_6(); m.LEnd = new SteelEnd_8(); }
                    }
                    // The copy's custom lengths lose the distance cut off its front. This bar's
                    // range is cleared and both labels go back to the middle.
                    if (m.CustomLen_1 > 0) { m.CustomLen_1 -= (uint)ww; }
                    if (m.CustomLen_2 > 0) { m.CustomLen_2 -= (uint)ww; }
                    m.textPoint = 0.5; this.textPoint = 0.5;
                    this.CustomLen_1 = this.CustomLen_2 = 0;
                    return m;
                }
                if (t > dlen) { break; }
                t2 = t;
            }
            // An ordinary cut at the click. With joints at 3000 and 6000 and a click at 4500, the
            // loop stops at i = 1: this bar keeps the 3000 joint, and the copy keeps the other
            // joint with its X cut to 1500 from the new start.
            m.startPoint = this.endPoint = startPoint + vl * dlen;
            m.LEnd = this.REnd = null;
            if (JointS.Count > 0)
            {
                // At i = 0 this bar keeps no joints. At i equal to the count, the click lies
                // beyond the last joint, so the copy keeps none.
                if (i == 0) { DelJointAll(0); }
                else if (i < m.JointS.Count) { DelJointAll(i); }
                if (i == m.JointS.Count) { m.JointS.Clear(); }
                else
                {
                    for (int k = 0; k < i; k++)
                    {
                        m.DelJoint(0);
                    }
                    if (m.JointS.Count > 0) { m.JointS[0].X -= dlen - t2; }
                }
            }
            // The copy's custom lengths lose the cut distance, while this bar's are cleared.
            if (m.CustomLen_1 > 0) { m.CustomLen_1 -= (uint)dlen; }
            if (m.CustomLen_2 > 0) { m.CustomLen_2 -= (uint)dlen; }
            m.textPoint = 0.5;
            this.textPoint = 0.5;
            this.CustomLen_1 = this.CustomLen_2 = 0;
            return m;
        }
        /// <summary>
        /// The low 16 bits of CustomLen_1. It only has meaning on a stirrup, where ReceiveInput
        /// code 4 packs the widths.
        /// </summary>
        int WIDTH1
        {
            get { return (int)CustomLen_1 & 0xffff; }
        }
        /// <summary>
        /// The high 16 bits of CustomLen_1. Zero means the stirrup has a single width.
        /// </summary>
        int WIDTH2
        {
            get { return (int)(CustomLen_1 >> 16); }
        }
        #endregion
    }
}
