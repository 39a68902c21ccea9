/*
 * Wraps a column outline as a drawable entity. A ColumnBox becomes a closed polyline and a
 * ColumnArc a circle centred at the origin, each scaled by EVForm.xishu and held in Column. The
 * second constructor copies another instance's shape shifted along Y. Bounds, drawing and moves
 * are all passed to that shape, and a circle whose scaled radius exceeds 99 also gets a red inner
 * ring while draw is true.
 */
using Bamboo;
using Cherry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WallColumn
{
    /// <summary>
    /// 构造柱边缘的Polyine，
    /// </summary> 
    public class ColumnBounV:Entity
    {
        /// <summary>
        /// Holds the scaled outline; stays null when the constructor gets a ColumnLine that is
        /// neither a ColumnBox nor a ColumnArc.
        /// </summary>
        private Entity Column;
        /// <summary>
        /// 如果是圆柱的话，执行圆角避让
        /// </summary>
        private double Arc_R = 0;
        /// <summary>
        /// 是否绘制圆边避让
        /// </summary>
        public bool draw = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="C"></param>
        public ColumnBounV(ColumnLine C)
        {
            Column = null;
            base.Color = Color3ub.White;
            if (C is ColumnBox)
            {
                ColumnBox CX = C as ColumnBox;
                Polyline PL = new Polyline();
                PL.Coordinates.AddRange(CX.PLine.Coordinates
                    .Select(P => P * EVForm.xishu).ToArray());
                PL.Closed = true;
                Column = PL;
            }
            else if(C is ColumnArc)
            {
                double R = (C as ColumnArc).Radius;
                Column = new Circle(new Point2D(), R * EVForm.xishu);
                // Arc_R stays 0 for boxes, so only circles can pass the radius test in DrawShow.
                Arc_R = R * EVForm.xishu;
            }
        }
        /// <summary>
        /// 根据标准层的构造拉伸
        /// </summary>
        /// <param name="C"></param>
        /// <param name="VY"></param>
        public ColumnBounV(ColumnBounV C,double VY)
        {
            Column = null;
            draw = true;
            // The copy is moved by VY on Y only, so the copied shape keeps its X position.
            Column = C.Column.Copy();
            Column.Move(0, VY, 0);
            base.Color = Color3ub.White;
        }
        /// <summary>
        /// 最大界线外包围盒
        /// </summary>
        /// <returns></returns>
        public override Box2D DBox()
        {
            return Column.DBox();
        }
        /// <summary>
        /// 绘图
        /// </summary>
        /// <param name="boo"></param>
        public override void DrawShow(bool boo = true)
        {
            Column.DrawShow(false);
            // Example: scaled radius 300 with xishu 1 passes the test, and the ring is drawn at
            // radius 300 - 24 = 276, swept from 0 through 2π.
            if (draw && Arc_R > 99)
            {
                ZAN.DrawArc(Color3ub.Red, (Column as Circle).Center, 
                    Arc_R - (EVForm.xishu*24),0, 2 * Math.PI,
                    EVForm.xishu * 2);
            }
        }
        /// <summary>
        /// 构造柱线条偏移原点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public override void Move(double x, double y, double z)
        {
            Column.Move(x, y, z);
        }
    }
}
