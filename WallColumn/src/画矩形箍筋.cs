/*
 * Draws a closed rectangular column stirrup from two corner clicks. The first click fixes SPT,
 * MouseMove updates EPT and rebuilds the preview, and the second click adds the stirrup only when
 * both box sides exceed 50. getGuJin picks which corner the five-point outline starts from and
 * which way it runs.
 */
using Bamboo;
using Cherry;
using System;

namespace WallColumn
{
    public class 画矩形箍筋 : ToolBase
    {
        Point2D SPT;
        Point2D EPT;
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CoomString = "请选择柱子矩形角点： ";
            Doc.CursorV = CursorV.十字光标;
        }
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)
            {
                SPT = EPT = Doc.FindMousePoint;
                Doc.DrawEntity = getGuJin();
            }
            else
            {
                /*矩形箍筋最小宽高均大于50*/
                Box2D box = new Box2D(SPT, EPT);
                if (box.Width > 50 && box.Height > 50)
                {
                    ColumnGuJin l = getGuJin();
                    Doc.AddEntity(l);
                }
                Doc.DrawEntity = null;
            }
        }
        /// <summary>
        /// The start corner and direction depend on where the mouse lies: within 30 of the box's X1
        /// side, its Y1 side, both or neither. For example, with X1=0, Y1=0, X2=400, Y2=300 and the
        /// mouse at (400,300), neither test holds, and the outline runs (0,0), (0,300), (400,300),
        /// (400,0) and back to (0,0).
        /// </summary>
        ColumnGuJin getGuJin()
        {
            Box2D box = new Box2D(SPT, EPT);
            ColumnGuJin GuJin = null;
            bool isH= Math.Abs(MousePoint.Y - box.Y1) < 30;
            if (Math.Abs(MousePoint.X - box.X1) < 30)
            {
                if (isH)
                {
                    // Each outline repeats its first point at the end, which closes the loop.
                    GuJin = new ColumnGuJin(new Point2D[] { new Point2D(box.X2, box.Y2), new Point2D(box.X2, box.Y1), new Point2D(box.X1, box.Y1), new Point2D(box.X1, box.Y2), new Point2D(box.X2, box.Y2) });
                }
                else
                {
                    GuJin = new ColumnGuJin(new Point2D[] { new Point2D(box.X2, box.Y1), new Point2D(box.X1, box.Y1), new Point2D(box.X1, box.Y2), new Point2D(box.X2, box.Y2), new Point2D(box.X2, box.Y1) });
                }
            }
            else
            {
                if (isH)
                {
                    GuJin = new ColumnGuJin(new Point2D[] { new Point2D(box.X1, box.Y2), new Point2D(box.X2, box.Y2), new Point2D(box.X2, box.Y1), new Point2D(box.X1, box.Y1), new Point2D(box.X1, box.Y2) });
                }
                else
                {
                    GuJin = new ColumnGuJin(new Point2D[] { new Point2D(box.X1, box.Y1), new Point2D(box.X1, box.Y2), new Point2D(box.X2, box.Y2), new Point2D(box.X2, box.Y1), new Point2D(box.X1, box.Y1) });
                }
            }
            return GuJin;
        }
        /// <summary>
        /// Right click discards a pending preview, or ends the tool when no preview exists.
        /// </summary>
        public override void RMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null) Doc.Tool = null;
            else Doc.DrawEntity = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.FindPoint();
            if (Doc.DrawEntity != null)
            {
                EPT = Doc.FindMousePoint;
                Doc.DrawEntity = getGuJin();
            }
            Doc.DPaint();
        }
    }
}
