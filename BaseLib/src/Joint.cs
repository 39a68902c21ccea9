using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Grand;
using Snow;

namespace BaseLib
{
    /// <summary>
    /// 接头类型; the Chinese names are the ones the layout tools use for the same joints
    /// </summary>
    public enum JointType
    {
        None = -1,
        NONE = None,
        未知 = None,
        /// <summary>搭接 (lap, has a length)</summary>
        Daje = 0,
        搭接 = Daje,
        绑扎 = Daje,
        auto = Daje,
        /// <summary>单面搭接焊 (has a length)</summary>
        Danmian = 1,
        单面搭接焊 = Danmian,
        搭绑 = Danmian,
        /// <summary>双面搭接焊 (has a length)</summary>
        Shuangmian = 2,
        双面搭接焊 = Shuangmian,
        双面焊 = Shuangmian,
        /// <summary>套筒</summary>
        Taotong = 3,
        套筒 = Taotong,
        机械连接 = Taotong,
        /// <summary>反套</summary>
        Fantao = 4,
        /// <summary>对焊</summary>
        对焊 = 5,
    }

    /// <summary>
    /// 接头类型 as offered in the settings panels; each value is the JointType of the same name
    /// </summary>
    public enum ChineJointType
    {
        未知 = JointType.None,
        搭接 = JointType.Daje,
        机械连接 = JointType.Taotong,
    }

    /// <summary>
    /// 接头说明 (type and length of a joint)
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class JointDes
    {
        [DisplayName("类型")]
        public JointType JointType { get; set; }
        [DisplayName("长度")]
        public int Lenght { get; set; }
        public override string ToString()
        {
            return JointType + " " + Lenght;
        }
    }

    /// <summary>
    /// 钢筋接头: one splice of a SteelLine. X is the distance from the previous splice (or from the
    /// start point) to the centre of this one; the splice zone reaches BW to either side.
    /// </summary>
    public class Joint
    {
        public double inX;
        public JointType JointType;
        public int Lenght;
        /// <summary>前一接头</summary>
        public Joint Head;
        /// <summary>后一接头</summary>
        public Joint Tail;

        public Joint(JointType jt, int len, double x)
        {
            JointType = jt;
            Lenght = len;
            inX = x;
        }

        public Joint(SnowFile f)
        {
            JointType = (JointType)f.ReadInt32();
            Lenght = f.ReadInt32();
            inX = f.ReadDouble();
        }

        public void WriteFiele(SnowFile f)
        {
            f.WriteInt32((int)JointType);
            f.WriteInt32(Lenght);
            f.WriteDouble(inX);
        }

        public double X
        {
            get { return inX; }
            set { inX = value; }
        }

        /// <summary>
        /// 半个接头区长度
        /// </summary>
        public double BW
        {
            get { return Lenght / 2.0; }
        }

        double HeadBW
        {
            get { return Head == null ? 0 : Head.BW; }
        }

        /// <summary>
        /// 检查接头: cmin holds the length left from the previous splice to the bar end.
        /// 0 keeps the splice, 1 (too close to the previous one) drops it, 2 (past the end) drops
        /// it and every later one.
        /// </summary>
        public int JiaCha(ref double cmin, Vector2d pv, Vector2d cv)
        {
            if (inX <= BW + HeadBW) { return 1; }
            if (cmin - inX <= BW) { return 2; }
            cmin -= inX;
            return 0;
        }

        /// <summary>
        /// 设置位置, keeping the piece before the splice within the stock length yc
        /// (the first piece also carries the start hook)
        /// </summary>
        public void SetX(double x, int yc, SteelEnd lend, float zj)
        {
            double other = BW + HeadBW;
            if (Head == null && lend != null) { other += lend.Length((int)zj); }
            if (yc > 0 && x + other > yc) { x = yc - other; }
            if (x <= BW + HeadBW) { return; }
            inX = x;
        }

        /// <summary>
        /// 绘制本接头前的钢筋段长度, and moves tp to the splice
        /// </summary>
        public void Draw(Geometry g, ref Point2d tp, Vector2d vl, Vector2d vh, ref List<PolyPoint> pt, uint lw, int th)
        {
            Point2d sp = tp;
            tp = tp + vl * inX;
            pt.Add(new PolyPoint(tp));
            int len = UtilityB.GetLen_1(inX + BW + HeadBW, true);
            Geometry.DrawLineString(g, len.ToString(), sp, tp, (double)th, false, (double)(lw + 30), 0.7);
        }

        /// <summary>
        /// 绘制接头线, and moves tp to the splice
        /// </summary>
        public void EndDraw(Geometry g, ref Point2d tp, Vector2d vl, Vector2d vh, uint lw, Color c)
        {
            tp = tp + vl * inX;
            double w = Math.Max(20, lw);
            if (Lenght > 0)
            {
                // The lapped bar is drawn beside the bar over the splice zone.
                Point2d p1 = tp - vl * BW + vh * w * 1.5;
                Point2d p2 = tp + vl * BW + vh * w * 1.5;
                g.DrawLine(p1, p2, w, w);
                g.DrawLine(p1, p1 - vh * w * 1.5);
                g.DrawLine(p2, p2 - vh * w * 1.5);
            }
            else if (JointType == JointType.Taotong || JointType == JointType.Fantao)
            {
                // 套筒: a short sleeve over the bar
                Point2d p1 = tp - vl * w * 2;
                Point2d p2 = tp + vl * w * 2;
                g.DrawLine(p1 + vh * w, p2 + vh * w);
                g.DrawLine(p1 - vh * w, p2 - vh * w);
                g.DrawLine(p1 + vh * w, p1 - vh * w);
                g.DrawLine(p2 + vh * w, p2 - vh * w);
            }
            else
            {
                g.DrawLine(tp + vh * w * 2, tp - vh * w * 2);
            }
        }

        public override string ToString()
        {
            string n;
            switch (JointType)
            {
                case JointType.Daje: n = "搭接"; break;
                case JointType.Danmian: n = "单面焊"; break;
                case JointType.Shuangmian: n = "双面焊"; break;
                case JointType.Taotong: n = "套筒"; break;
                case JointType.Fantao: n = "反套"; break;
                case JointType.对焊: n = "对焊"; break;
                default: n = ""; break;
            }
            return n + (Lenght > 0 ? Lenght.ToString() : "");
        }
    }
}
