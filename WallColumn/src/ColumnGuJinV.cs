/*
 * Draws and hit-tests a stirrup as a red bent line. The constructor scales the stirrup's
 * coordinates by EVForm.xishu into PtS. DrawShow offsets each segment to one side of the point
 * path, joins neighbouring segments with arcs around their shared corner points, and adds hooks at
 * both ends whose angles come from the SWG and EWG settings of GJJ. Select repeats the same
 * segment walk with a smaller offset. Move shifts PtS in place and calls Created when Document is
 * set.
 */
using Bamboo;
using Cherry;
using System;
using System.Collections.Generic;
using System.Linq;
using Enchor;

namespace WallColumn
{
    /// <summary>
    /// 构造柱边缘的Polyine，根据构造柱箍筋的名称
    /// </summary>
    public class ColumnGuJinV:Entity
    {
        /// <summary>
        /// 箍筋的特性
        /// </summary>
        public ColumnGuJin GJJ;
        /// <summary>
        /// Polyline的坐标
        /// </summary>
        List<Point2D> PtS;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="G"></param>
        public ColumnGuJinV(ColumnGuJin G)
        {
            GJJ = null;
            PtS = null;
            PtS = new List<Point2D>();
            GJJ = G;
            // Only the points are scaled; GJJ itself is kept for its hook settings.
            PtS.AddRange(GJJ.Coordinates.
                Select(P => P * EVForm.xishu).ToArray());
        }
        /// <summary>
        /// 平移命令
        /// </summary>
        /// <param name="x">XY平面移动X</param>
        /// <param name="y">XY平面移动Y</param>
        /// <param name="z">Z方向移动Z</param>
        public override void Move(double x, double y, double z)
        {
            // Only x and y are applied; z has no effect on the 2D points.
            for (int i = 0; i < PtS.Count; i++)
            {
                Point2D pt = PtS[i];
                pt.X += x;
                pt.Y += y;
                PtS[i] = pt;
            }
            if (Document != null)
                Created();
        }

        /// <summary>
        /// 生成第i段线
        /// </summary>
        /// <param name="i">第i扇区</param>
        /// <returns></returns>
        public Line2D Line(int i)
        {
            // Any index at or past the last point, and any negative index, gives the closing
            // segment from the last point back to the first; with 4 points, Line(3) and Line(-1)
            // both join PtS[3] to PtS[0].
            if (i >= (PtS.Count - 1))
                return new Line2D(PtS[PtS.Count - 1], PtS[0]);
            else if (i < 0)
                return new Line2D(PtS[PtS.Count - 1], PtS[0]);
            else
                return new Line2D(PtS[i], PtS[i + 1]);
        }
        /// <summary>
        /// 绘制图像
        /// </summary>
        /// <param name="boo"></param>
        public override void DrawShow(bool boo = true)
        {
            if (PtS.Count < 2)
                return;
            if (PtS.Count == 2)
            {
                Line2D L = Line(0);
                if (L.A == 0 & L.B == 0)
                    return;
                L = L.Offset(13 * EVForm.xishu);
                //绘制两端弯钩
                EWanGou(L);
                SWanGou(L);
                //绘制
                ZAN.DrawLineS(Color3ub.Red, new Point2D[]
                {L.StartPoint,L.EndPoint},EVForm.xishu * 2);
            }
            else
            {
                Point2D PS = new Point2D();
                // Each pass draws offset segment i up to its corner and the arc around PtS[i+1];
                // with 3 points a single pass draws the start hook, segment 0, the arc at PtS[1],
                // segment 1 and the end hook.
                for (int i = 0; i < PtS.Count - 2; i++)
                {
                    Line2D L = Line(i);
                    int j = EVForm.xishu * 13;
                    // The side is chosen from where the point two steps ahead lies, and segments i
                    // and i+1 share the same j, so their offset ends bracket the same corner arc.
                    if (L.Position(PtS[i + 2]) < 0)//如果点在左边，则偏右 
                        j *= -1;
                    L = L.Offset(j);
                    Line2D LL = Line(i + 1).Offset(j);
                    if (i == 0)
                    {
                        PS = L.StartPoint;
                        SWanGou(L);
                    }
                    ZAN.DrawLineS(Color3ub.Red, new Point2D[]
                    {PS,L.EndPoint},EVForm.xishu * 2);
                    DrawArc(L.EndPoint, LL.StartPoint, PtS[i + 1]);
                    // PS carries the offset start of the next segment into the following pass, so
                    // each straight piece runs from one corner arc to the next.
                    PS = LL.StartPoint;
                    // The final segment has no later pass to draw it, so on the last pass it is
                    // drawn whole here, followed by the end hook.
                    if (i == PtS.Count - 3)
                    {
                        ZAN.DrawLineS(Color3ub.Red, new Point2D[] { LL.StartPoint, LL.EndPoint }, EVForm.xishu * 2);
                        EWanGou(LL);
                    }
                }
            }
        }
        /// <summary>
        /// 中间连接处的绘制
        /// </summary>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <param name="O"></param>
        private void DrawArc(Point2D P1, Point2D P2, Point2D O)
        {
            double A1 = new Line2D(O, P1).Angle;
            double A2= new Line2D(O, P2).Angle;
            // The arc starts at the smaller angle; if the sweep exceeds π, it starts at the larger
            // one and takes the shorter way round. Example: A1 = 0, A2 = 3π/2 gives SA = π/2
            // starting from 3π/2.
            double A0 = Math.Max(A1, A2);
            double A3 = Math.Min(A1, A2);
            double SA = A0 - A3;
            if (SA >Math.PI)
            {
                SA = (2 * Math.PI) - SA;
                A3 = A0;
            }
            // For an exact half turn, the sweep's sign follows which of the two angles is larger.
            if (SA == Math.PI && (A1 - A2) > 0)
                SA = -Math.PI;
            // Starting 0.0349 early and sweeping 0.0698 further makes the arc, of radius 14·xishu,
            // overrun both ends equally.
            ZAN.DrawArc(Color3ub.Red,O, EVForm.xishu * 14,A3-0.0349,SA+0.0698, EVForm.xishu * 2);
        }
        /// <summary>
        /// 起始点弯钩
        /// </summary>
        /// <param name="L"></param>
        private void SWanGou(Line2D L)
        {
            // A ZuanDu result of zero means no start hook is drawn.
            if (ColumnGuJin.ZuanDu(GJJ.SWG) == 0)
                return;
            Line2D L0 = new Line2D(PtS[0], L.StartPoint);
            double A1 = L0.Angle;
            double A2 = Math.PI / 180 * ColumnGuJin.ZuanDu(GJJ.SWG);
            double d = 1;
            // If the offset end lies on the negative side of the line from PtS[0] to the offset
            // start, the arc starts A2 earlier and the tail turns the other way, so both bend to
            // the same side; ZuanDu returning 135 gives A2 = 3π/4.
            if (L0.Position(L.EndPoint) < 0)
            {
                A1 -= A2;
                d = -1;
            }
            ZAN.DrawArc(Color3ub.Red, PtS[0], EVForm.xishu *14, A1, A2, EVForm.xishu * 2);
            // The tail runs from L's start to L.YanSpt(30·xishu) and is then rotated about PtS[0]
            // by the hook angle.
            Line2D L1 = new Line2D( L.StartPoint,L.YanSpt(EVForm.xishu * 30));
            L1 = L1.Rotation(PtS[0], A2 * d);
            ZAN.DrawLineS(Color3ub.Red, new Point2D[] { L1.StartPoint, L1.EndPoint }, EVForm.xishu * 2);
        }
        /// <summary>
        /// 结束点弯钩
        /// </summary>
        /// <param name="L"></param>
        private void EWanGou(Line2D L)
        {
            if (ColumnGuJin.ZuanDu(GJJ.EWG) == 0)
                return;
            // Same steps as SWanGou, mirrored at the last point using EWG, L's end point and
            // YanEpt.
            Line2D LL = new Line2D(PtS.Last(),L.EndPoint);
            double A1 = LL.Angle;
            double A2 = Math.PI / 180 * ColumnGuJin.ZuanDu(GJJ.EWG);
            double d = 1;
            if (LL.Position(L.StartPoint) < 0)
            {
                A1 -= A2;
                d = -1;
            }
            ZAN.DrawArc(Color3ub.Red, PtS.Last(), EVForm.xishu * 14, A1, A2, EVForm.xishu * 2);
            Line2D L1 = new Line2D(L.EndPoint, L.YanEpt(EVForm.xishu * 30));
            L1 = L1.Rotation(PtS.Last(), d * A2);
            ZAN.DrawLineS(Color3ub.Red, new Point2D[] { L1.StartPoint, L1.EndPoint }, EVForm.xishu * 2);

        }

        /// <summary>
        /// 选中目标
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool Select(Box2D e)
        {
            if (PtS.Count < 2)
                return false;
            if (PtS.Count == 2)
            {
                Line2D L = Line(0);
                if (L.A == 0 & L.B == 0)
                    return false;
                // Selection uses an offset of 4·xishu instead of the 13·xishu used for drawing.
                L = L.Offset(EVForm.xishu * 4);
                return SeleLine(e, L);
            }
            else
            {
                Point2D PS = new Point2D();
                // Walks the segments as DrawShow does but tests only the straight pieces; corner
                // arcs and hooks are not tested.
                for (int i = 0; i < PtS.Count - 2; i++)
                {
                    Line2D L = Line(i);
                    int j = EVForm.xishu * 4;
                    if (L.Position(PtS[i + 2]) < 0)//如果点在左边，则偏右 
                        j *= -1;
                    L = L.Offset(j);
                    Line2D LL = Line(i + 1).Offset(j);
                    if (i == 0)
                        PS = L.StartPoint;
                    if (SeleLine(e, new Line2D(PS, L.EndPoint)))
                        return true;
                    PS = LL.StartPoint;
                    if (i == PtS.Count - 3)
                    {
                        if (SeleLine(e, LL))
                            return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 选中直线
        /// </summary>
        /// <param name="e"></param>
        /// <param name="L"></param>
        /// <returns></returns>
        private bool SeleLine(Box2D e, Line2D L)
        {
            // A hit is the box crossing either the line itself or the second line returned by
            // Offset2L at 2·xishu.
            Line2D[] Ls = L.Offset2L(EVForm.xishu * 2);
            if (e.Intersection(L))
                return true;
            else if (e.Intersection(Ls[1]))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 最小外围盒子
        /// </summary>
        /// <returns></returns>
        public override Box2D DBox()
        {
            // At least one point is needed, since Min and Max throw on an empty list.
            double X1 = PtS.Min(P => P.X);
            double Y1 = PtS.Min(P => P.Y);
            double X2 = PtS.Max(P => P.X);
            double Y2 = PtS.Max(P => P.Y);
            return new Box2D(X1, Y1, X2, Y2);
        }
        /// <summary>
        /// 箍筋的允许编辑的界限
        /// </summary>
        public JB_ZJ_2JJ GuJin { get; set; }
    }
}
