/*
 * Defines an aligned dimension entity made of two measured points plus a signed offset of the
 * dimension line along the segment's normal. Draw, Position, the grips and ToText all rebuild the
 * same frame from mStart, mEnd and mDist, so those three fields hold the whole geometry. A
 * dimension style is looked up by name in the owning SnowDraw and cached, and DimType.Default is
 * used whenever no style resolves. The static command prompts for three points, previews the
 * result through a nested jig, and adds the finished entity inside one record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Grand;
using System.Text.RegularExpressions;

namespace Snow
{
    // 平行标注
    public class AcDimAligned : Entity
    {
        private Point2d mStart;         // 引线起点
        private Point2d mEnd;           // 引线终点
        /// <summary>
        /// Signed distance from the measured segment to the dimension line, taken along the segment
        /// direction rotated by Rotate90; its sign picks the side.
        /// </summary>
        private double mDist;           // 标注偏移
        private string mText;           // 标注文字
        internal string dimTypeName;    // 类型名称
        /// <summary>
        /// Resolved style for dimTypeName; DimType fills it on first use, and setting DimTypeName
        /// clears it.
        /// </summary>
        internal DimType cachedDimType; // 类型

        public AcDimAligned() { }

        // 创建
        public AcDimAligned(Point2d sp, Point2d ep, Point2d pt)
        {
            mStart = sp;
            mEnd = ep;
            // The offset is the projection of pt - mStart on the unit normal, so only pt's
            // perpendicular distance counts; e.g. segment (0,0)-(10,0) with pt (5,3) gives a
            // distance of magnitude 3, its sign set by which way Rotate90 turns.
            Vector2d v = (mEnd - mStart).Normal().Rotate90();
            mDist =  v * (pt - mStart);
        }

        // 引线起点
        [Browsable(false)]
        public Point2d Start { get { return mStart; } set { mStart = value; } }

        // 引线终点
        [Browsable(false)]
        public Point2d End { get { return mEnd; } set { mEnd = value; } }

        // 替代文本
        [System.ComponentModel.DisplayName("文字替代")]
        [System.ComponentModel.Category("图形")]
        public string Text
        {
            get { if (mText != null) { return mText; } return ""; }
            // Blank input is stored as null, meaning no override; Draw then shows the measured
            // number.
            set { mText = string.IsNullOrWhiteSpace(value) ? null : value.Trim(); }
        }

        // 类型名称
        [TypeConverter(typeof(DimTypeConverters.DimTypeNameConverter))]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("图形")]
        [Entity(Matching = true)]
        [System.ComponentModel.DisplayName("样式")]
        public string DimTypeName
        {
            get { if (dimTypeName != null) { return dimTypeName; } return ""; }
            set {
                bool isR = string.IsNullOrWhiteSpace(value);
                dimTypeName = isR ? null : value;
                if (!isR && dimTypeName[0] == '\u0082') { dimTypeName = null; }
                // Dropping the cache makes DimType look up the new name on its next read.
                cachedDimType = null; 
            }
        }

        // 类型
        [Browsable(false)]
        public DimType DimType
        {
            get
            {
                if (cachedDimType != null)
                {
                    return cachedDimType;
                }
                if (dimTypeName == null)
                {
                    return null;
                }
                // Resolution needs the owning SnowDraw's DimTypeS table, so a free-standing entity
                // like the preview jig's gets null here; a failed lookup is not cached, so later
                // calls try again.
                if (Owner != null && Owner is SnowDraw)
                {
                    SnowDraw f = Owner as SnowDraw;
                    if(f.DimTypeS.ContainsKey(dimTypeName))
                    {
                        cachedDimType = f.DimTypeS[dimTypeName];
                        return cachedDimType;
                    }
                }
                return null;
            }
        }

        // 比例
        [System.ComponentModel.DisplayName("比例")]
        [System.ComponentModel.Category("图形")]
        public double Proportion
        {
            get
            {
                DimType f = DimType;
                if (f == null) return DimType.Default.Proportion;
                return f.Proportion;
            }
        }

        // 绘图
        public override void Draw(Geometry g)
        {
            DimType tp = DimType;
            if (tp == null) tp = DimType.Default;
            Vector2d v = (mEnd - mStart).Normal();
            Vector2d n = v.Rotate90();
            // Dot product of the unit direction with the segment itself, which is the segment
            // length and never negative.
            double len = v * (mEnd - mStart);       // 引线长度
            // 标注线
            Point2d s1 = mStart + n * mDist;
            Point2d e1 = mEnd + n * mDist;
            // The dimension line overshoots each end by LineLen along the segment direction.
            Vector2d nEx = v * tp.LineLen;
            g.DrawLine(s1 - nEx, e1 + nEx);
            // S边线
            Point2d p1 = (Math.Abs(mDist) <= tp.StartOff ? s1 : s1 - n * (mDist + ((mDist < 0) ? tp.StartOff : -tp.StartOff)));
            Point2d p2 = s1 + n * ((mDist < 0) ? -tp.BorderLen : tp.BorderLen);
            g.DrawLine(p1, p2);
            // E边线
            Point2d p3 = (Math.Abs(mDist) <= tp.StartOff ? e1 : e1 - n * (mDist + ((mDist < 0) ? tp.StartOff : -tp.StartOff)));
            Point2d p4 = e1 + n * ((mDist < 0) ? -tp.BorderLen : tp.BorderLen);
            g.DrawLine(p3, p4);
            // S箭头
            if (!tp.ArrowColor.IsEmpty) {g.SetColor(tp.ArrowColor); }
            // Ticks are slanted 45° between direction and normal, each half about 0.99·ArrowSize
            // long (0.7·√2).
            Vector2d vx = (v + n) * 0.7 * tp.ArrowSize;
            g.DrawLine(s1 - vx, s1 + vx, 20, 20);
            g.DrawLine(e1 - vx, e1 + vx, 20, 20);
            // Restores the entity's color so later strokes don't keep the arrow color.
            if (!tp.ArrowColor.IsEmpty) { g.SetColor(this.Color); }
            // 标注数字
            Vector2d nm = v * 0.5 * len;
            Point2d pos = s1 + nm;
            if (!tp.TextColor.IsEmpty) { g.SetColor(tp.TextColor); }
            // 计算旋转角度
            double a = Arc2d.NormalizeAngle(v.Angle());
            // Directions pointing roughly leftward (about 92° to 272°) are turned by 180° so the
            // number never reads upside down; the text offset switches to the other normal side
            // along with the flipped baseline.
            if ((a > Math.PI * 0.51) && (a < Math.PI * 1.51))
            {
                a -= Math.PI;
                pos -= n * tp.TextOff;
            }
            else
            {
                pos += n * tp.TextOff;
            }
            // Length times style proportion, rounded with Math.Round's default round-half-to-even;
            // e.g. 1234.5 at proportion 1 shows 1234.
            string ts = Math.Round(Math.Abs(len) * tp.Proportion).ToString();
            if (mText != null) {
                // Each occurrence of the literal placeholder justtext in the override is replaced
                // by the number, so "L=justtext" becomes "L=1234"; an override without it is shown
                // unchanged.
                Regex re = new Regex("justtext");
                ts = re.Replace(mText, ts); 
            }
            g.DrawString(ts, pos.To3d(), tp.TextHeight, a, tp.Xz, 1);
        }

        // 位置
        [Browsable(false)]
        public Point2d Position
        {
            get
            {
                Vector2d v = (mEnd - mStart).Normal();
                Vector2d nEx = v.Rotate90() * mDist;
                // The end-side point of the dimension line, the same point as grip 3.
                return mEnd + nEx;
            }
        }

        // 测量值
        [System.ComponentModel.Category("图形")]
        [System.ComponentModel.DisplayName("测量")]
        public double Measurement
        {
            get
            {
                // Unlike the drawn text, this value is neither rounded nor taken from the
                // override.
                return (mEnd - mStart).Length() * Proportion;
            }
        }

        // 获取夹点
        public override void GetGripPoints(List<Grip> gs)
        {
            Vector2d v = (mEnd - mStart).Normal();
            Vector2d n = v.Rotate90() * mDist;
            // Grip Data values 0–3 are the codes MoveGripPoints switches on.
            gs.Add(new Grip(mStart, 0));            // 起点
            gs.Add(new Grip(mEnd, 1));              // 终点
            gs.Add(new Grip(mStart + n, 2));        // 起点引线点
            gs.Add(new Grip(mEnd + n, 3));          // 终点引线点
        }

        // 移动夹点
        public override void MoveGripPoints(Grip gp, Grand.Vector3d offset)
        {
            int n = (int)gp.Data;
            Vector2d v = (mEnd - mStart).Normal();
            Vector2d vxnt = v.Rotate90() * mDist;
            // Both dimension-line ends are captured before any field changes, so the cases below
            // can refer to the old layout.
            Point2d s = mStart, e = mEnd, xs = mStart + vxnt, xe = mEnd + vxnt;
            if (n == 0) 
            { s += gp.MovedPosition; mStart = s; v = (mEnd - mStart).Normal(); mDist = v.Rotate90() * (xe - mStart); return; }
            if (n == 1) 
            { e += gp.MovedPosition; mEnd = e; v = (mEnd - mStart).Normal(); mDist = v.Rotate90() * (xe - mStart); return; }
            if (n == 2) 
            { xs += gp.MovedPosition; mDist = v.Rotate90() * (xs - mStart); return; }
            if (n == 3) 
            { xe += gp.MovedPosition; mDist = v.Rotate90() * (xe - mStart); return; }
        }

        // 写入文件
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            // Version byte: ReadFiele reads the style name only when it is above 0, and it reads
            // the fields back in exactly this order.
            f.WriteByte(1);    // 版本
            f.WritePoint2d(mStart);
            f.WritePoint2d(mEnd);
            f.WriteDouble(mDist);
            f.WriteText(mText, Encoding.UTF8);
            f.WriteText(dimTypeName, Encoding.UTF8);
        }

        // 读取文件
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            int v = f.ReadByte();
            mStart = f.ReadPoint2d();
            mEnd = f.ReadPoint2d();
            mDist = f.ReadDouble();
            // Goes through the Text setter, so blank text becomes null and the rest is trimmed.
            Text = f.ReadText(Encoding.UTF8);
            dimTypeName = null;
            if (v > 0)
            {
                string tmp = f.ReadText(Encoding.UTF8);
                // An empty stored name means no style.
                if (tmp != "") { dimTypeName = tmp; }
            }
        }

        // 变换
        public override void Transform(Matrax3d m)
        {
            // Only the endpoints are transformed. The offset distance keeps its value under
            // scaling; a mirror turns its side.
            mStart = m * mStart;
            mEnd = m * mEnd;
            if (m.IsMirror()) mDist = -mDist;
        }

        /// <summary>
        /// Builds a standalone text entity with the same position, angle, height and width factor
        /// as the number Draw renders; unlike Draw, a set override text is used as it stands, with
        /// no justtext replacement.
        /// </summary>
        public AcText ToText()
        {
            DimType tp = DimType;
            if (tp == null) tp = DimType.Default;
            Vector2d v = (mEnd - mStart).Normal();
            Vector2d n = v.Rotate90();
            double len = v * (mEnd - mStart);       // 引线长度
            Point2d s1 = mStart + n * mDist;
            // 标注数字
            Vector2d nm = v * 0.5 * len;
            Point2d pos = s1 + nm;
            // 计算旋转角度
            double a = Arc2d.NormalizeAngle(v.Angle());
            if ((a > Math.PI * 0.51) && (a < Math.PI * 1.51))
            {
                a -= Math.PI;
                pos -= n * tp.TextOff;
            }
            else
            {
                pos += n * tp.TextOff;
            }
            string ts = (mText == null) ? Math.Round(Math.Abs(len) * tp.Proportion).ToString() : mText; 
            AcText f = new AcText(ts, pos.To3d(), tp.TextHeight);
            f.Alignment = 1;
            f.Xscale = tp.Xz;
            f.Angle = a;
            return f;
        }

        // 绘制
        internal static void AddAlignedDimension(Editor ed)
        {
            PromptPointResult ppr1 = ed.GetPoint(Strings.MyDimAligned);
            if (ppr1.Status != PromptStatus.OK)
            {
                return;
            }
            // The record opens only after the first point, and every later exit closes it, so a
            // cancel at the first prompt leaves nothing to close.
            ed.StartRecord();
            PromptPointResult ppr2 = ed.GetPoint(Strings.EndPoint, new RubberLineJig(null, ppr1.Value));
            if (ppr2.Status != PromptStatus.OK)
            {
                ed.EndRecord();
                return;
            }
            // The third point's perpendicular distance from the first two becomes the offset.
            PromptPointResult ppr3 = ed.GetPoint(Strings.OutPoint, new AlignedDimensionPreviewJig(ppr1.Value.To2d(), ppr2.Value.To2d()));
            if (ppr3.Status != PromptStatus.OK)
            {
                ed.EndRecord();
                return;
            }
            AcDimAligned al = new AcDimAligned(ppr1.Value.To2d(), ppr2.Value.To2d(), ppr3.Value.To2d());
            ed.AddEntity(al, true);
            ed.EndRecord();
        }
        // 交互类
        private class AlignedDimensionPreviewJig : DrawJig
        {
            internal Point2d startPoint;
            internal Point2d endPoint;

            public AlignedDimensionPreviewJig(Point2d start , Point2d end)
            {
                endPoint = end;
                startPoint = start;
            }

            public override void WorldDraw(Point3d wpt, Geometry gs)
            {
                gs.SetColor(System.Drawing.Color.White);
                // A fresh dimension through the cursor on each redraw; having no owner, it draws
                // with DimType.Default.
                AcDimAligned a = new AcDimAligned(startPoint, endPoint, wpt.To2d());
                a.Draw(gs);
            }
        }
    }
}
