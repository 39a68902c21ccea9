/*
 * Wraps one drawing entity for level-by-level grouping: it keeps the entity and a working copy,
 * classifies the entity once in the constructor, and turns it into point lists or segment pairs on
 * demand. The kind stored in EntEnum drives every conversion switch, and calcPoint may narrow a
 * two-point polyline to Line1 as a side effect. The constructor ends by filling ProjectionList
 * with a coarse point list of the copy, so the list is ready once the object exists. HeBing
 * compares the copy's vertical extent with another box to decide whether the two belong together,
 * and it ignores X.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using Snow;
using System.Windows.Forms;
using static Snow.Utility;

namespace Bridge
{
    public class OneLevelModel
    {
        public Snow.Entity EntModel;
        public Snow.Entity CopyEntModel;

        public Bound2d Bound;

        public EntType EntEnum;

        /// <summary>
        /// Recomputed from CopyEntModel on every access, so each of the edge helpers below calls
        /// XEOCR.GetBox again.
        /// </summary>
        public Bound2d CopyBound { get { return XEOCR.GetBox(CopyEntModel); } }
        public bool IsZreoHeight { get { return CopyBound.Height < 2; } }
        private double uY { get { return CopyBound.Y2; } }
        private double dY { get { return CopyBound.Y1; } }
        private double sX { get { return CopyBound.X1; } }
        private double eX { get { return CopyBound.X2; } }

        public List<SpacePoint> ProjectionList;
        public OneLevelModel(Snow.Entity entity)
        {
            this.EntModel = entity;
            this.CopyEntModel = entity.Copy();
            if (entity is IPolyline2D)
            {
                IPolyline2D line = (IPolyline2D)entity;
                // A two-vertex polyline whose two bulges are equal and of magnitude 1 is two
                // half-circle arcs, so it is treated as a circle; calcPoint later rebuilds a
                // circle from its two vertices.
                if (line.Count == 2 && line.GetBulge(0) == line.GetBulge(1) && Math.Abs(line.GetBulge(1)) == 1)
                {
                    this.EntEnum = EntType.Cir;
                }
                else
                    this.EntEnum = EntType.Polyline;
            }
            else if (entity is ISegment2D)
                this.EntEnum = EntType.Line;
            else if (entity is AcArc2D)
                this.EntEnum = EntType.Arc;
            else if (entity is AcCircle2D)
                this.EntEnum = EntType.Cir;
            else
                this.EntEnum = EntType.UnKnown;
            // Must run after EntEnum is set, because calcPoint switches on it.
            CalcProjection(0, 0);
        }

        internal bool HeBing(Bound2d ebox)
        {
            // Flat boxes depend on this tolerance test, because with zero height the overlap
            // branch below can never find a positive overlap. Example: uY 10 against a box from 11
            // to 20 gives 22 > 10 and 9 < 10, so the result is true.
            if (IsZreoHeight)// 只限于制作垂直检测，不能设置平行检测，否则合并后面竖肋问题一起合并的情况  解决路桥第一个需要合并的问题(普通拉桥那个)
            {
                if (ebox.Y2 + 2 > uY && ebox.Y1 - 2 < uY)
                    return true;
            }
            double oy2 = ebox.Y2;
            double oy1 = ebox.Y1;
            // The other box reaches past both vertical edges of this one.
            if (oy2 > uY && oy1 < dY)
            {
                return true;
            }
            else if (uY > oy2 && dY < oy1)
            {
                // 这里解决的主要是纵肋直接跟边板合并为一个了
                if (CopyBound.Width < 2)
                {
                    // A thin vertical copy more than three times taller than the box it contains
                    // is kept apart; any other containment counts as a match.
                    if (CopyBound.Height > ebox.Height * 3)
                        return false;
                }
                return true;
            }
            else
            {
                double ratio = 0.5;
                // Partial overlap, measured as the lower of the two upper edges minus the higher
                // of the two lower edges. Example: copy 0..10 and box 6..30 give an overlap of 4;
                // the box is more than twice as tall, so ratio drops to 0.2 and 4 > 2 returns
                // true.
                double tops = Math.Max(oy1, dY);
                double bottoms = Math.Min(uY, oy2);
                if (tops >= bottoms)
                    return false;
                double rs = bottoms - tops;
                if (CopyBound.Height * 2 < ebox.Height)// 防止水工梁底板合并
                    ratio = 0.2;

                return rs > CopyBound.Height * ratio;
            }
        }

        #region
        /// <summary>
        /// 拉桥的竖向金属射线法判定几次相交用的
        /// </summary>
        /// <param name="X"> X轴其实坐标点 </param>
        /// <param name="Y"> Y轴其实坐标点 </param>
        public void CalcProjection(double X, double Y)
        {
            // Split type 1 is the coarse setting: arcs give 3 points and circles give 4 segments,
            // which is 5 points with the closing one.
            var temp = this.GetCopyEntPoint(1);
            this.ProjectionList =
                temp.Select((F) =>
                {
                    // Shifts each point by (X, Y); the constructor passes (0, 0).
                    F.Offset(X, Y);
                    return F;
                }).ToList();
        }

        /// <summary>
        /// Z轴 实体转化为点序列
        /// </summary>
        /// <param name="CirPointSplitType"> 弧线分割类型 </param>
        /// <returns></returns>
        public List<SpacePoint> GetCopyEntPoint(int CirPointSplitType = 0)
        {
            // Default split type 0 is the dense setting: 50 points per arc and 720 segments per
            // circle.
            return calcPoint(this.CopyEntModel, CirPointSplitType);
        }
        /// <summary>
        /// Z轴 实体转化为点序列
        /// </summary>
        /// <returns></returns>
        public List<SpacePoint> GetEntPoint()
        {
            // Uses the original entity rather than the copy, always with the dense default split.
            return calcPoint(this.EntModel);
        }

        public GroupSpacePoint GetGroupSpacePoint()
        {
            GroupSpacePoint F = new GroupSpacePoint();
            // Arc, circle and unknown kinds match no case and give an empty group.
            switch (this.EntEnum)
            {
                case EntType.Line:
                    var linea = (ISegment2D)this.CopyEntModel;
                    F.AddGroup(linea.Start, linea.End);
                    break;
                case EntType.Polyline:
                case EntType.Line1:
                    var line = (IPolyline2D)this.CopyEntModel;
                    for (int i = 0; i < line.Count - 1; i++)
                    {
                        F.AddGroup(line[i], line[i + 1]);
                    }
                    // A closed polyline also gets the edge that joins its last vertex back to the
                    // first.
                    if (line.Colsed)
                        F.AddGroup(line[0], line[line.Count - 1]);
                    break;
            }
            return F;
        }

        /// <summary> 
        /// 将实体类型转化为点序列
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="CirPointSplitType">圆的分段情况 max ,min, 自己设定</param>
        /// <returns></returns>
        private List<SpacePoint> calcPoint(Entity ent, int CirPointSplitType = 0)
        {
            var points = new List<SpacePoint>();
            switch (this.EntEnum)
            {
                case EntType.Line:
                    var line = (ISegment2D)ent;
                    points.Add(new SpacePoint(line.Start));
                    points.Add(new SpacePoint(line.End));
                    break;
                case EntType.Polyline:
                case EntType.Line1:
                    var poline = (IPolyline2D)ent;
                    for (int i = 0; i < poline.Count; i++)
                    {
                        points.Add(new SpacePoint(poline[i]));
                    }
                    if (poline.Colsed)
                        points.Add(new SpacePoint(poline[0]));
                    // Exactly two points, from an open two-vertex polyline or a closed one-vertex
                    // one, reclassify the entity as Line1; both switches handle Line1 the same way
                    // as Polyline.
                    if (points.Count == 2)
                        this.EntEnum = EntType.Line1;
                    break;
                case EntType.Arc:
                    var ARc = (AcArc2D)ent;
                    int count = 0;
                    if (CirPointSplitType == 0)
                        count = 50;
                    else if (CirPointSplitType == 1)
                    {
                        count = 3;
                    }
                    else count = CirPointSplitType;
                    // Dividing by count - 1 puts the first point at StartAngle and the last at the
                    // arc's end. Example: count 3 and TotalAngle π give points at start, start +
                    // π/2 and start + π.
                    double avAng = ARc.TotalAngle / (count - 1);
                    var v = new Vector2d(Math.Cos(ARc.StartAngle), Math.Sin(ARc.StartAngle));
                    for (int i = 0; i < count; i++)
                    {
                        points.Add(new SpacePoint(ARc.Center + v * ARc.Radius));
                        v = v.Rotate(avAng);
                    }
                    break;
                case EntType.Cir:
                    AcCircle2D Circle = null;
                    if (ent is IPolyline2D)
                    {
                        IPolyline2D t = (IPolyline2D)ent;
                        // A two-vertex circle polyline is rebuilt with its centre at the vertices'
                        // midpoint and a radius of half their distance.
                        Circle = new AcCircle2D(t[0].Mid(t[1]), (t[0] - t[1]).Length() * 0.5);
                    }
                    else
                        Circle = (AcCircle2D)ent;
                    var xvector = Vector2d.XAxis;
                    count = 0;
                    if (CirPointSplitType == 0)
                        count = 720;
                    else if (CirPointSplitType == 1)
                        count = 4;
                    else count = CirPointSplitType;
                    double avang = Math.PI * 2 / count;
                    // The extra step repeats the start point at the end to close the loop; points
                    // begin on the positive X axis.
                    count++;
                    for (int i = 0; i < count; i++)
                    {
                        points.Add(new SpacePoint(Circle.Center + xvector * Circle.Radius));
                        xvector = xvector.Rotate(avang);
                    }
                    break;
            }
            // An unknown kind yields an empty list.
            return points;
        }
        #endregion
    }
}
