/*
 * Draws a free-form column stirrup as a polyline. The first click creates a two-point ColumnGuJin
 * whose last point follows the mouse, each later click appends a point, and a right click finishes
 * the stirrup and waits for the next one.
 */
using Bamboo;
using Cherry;

namespace WallColumn
{
    /// <summary>
    /// 绘制箍筋
    /// </summary>
    public class 绘制箍筋 : ToolBase
    {
        public override void Initialization()
        {
            Doc.DrawEntity = null;
            Doc.Selections = null;
            Doc.CursorV = CursorV.十字光标;
            Doc.CoomString = "请选择柱子角点： ";
        }

        public override void LMouseDown(int x, int y)
        {
            Point3D p = MousePoint;
            if (Doc.DrawEntity != null)
            {
                (Doc.DrawEntity as ColumnGuJin).AddPoint(p);
            }
            else
            {
                // Only the first point uses the snapped mouse position; later clicks append the
                // tool's MousePoint.
                p = Doc.FindMousePoint;
                Doc.DrawEntity = new ColumnGuJin(new Point2D[] { p, p});
                Doc.CoomString = "请选择柱子下一个角点： ";
            }
            Doc.SangPoint = new CatchPt(p, "");
        }

        public override void RMouseDown(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                ColumnGuJin cg = (ColumnGuJin)Doc.DrawEntity;
                // The trailing point is the one following the mouse, so it is removed before the
                // stirrup is judged.
                if (cg.Count > 0) (Doc.DrawEntity as ColumnGuJin).Coordinates.RemoveAt((Doc.DrawEntity as ColumnGuJin).Count - 1);
                if (cg.Count > 1)
                {
                    bool add = true;
                    // A two-point stirrup shorter than 50 is discarded. Otherwise its ends are
                    // swapped when the mouse lies on the side where Position returns -1, so the
                    // right-click location sets its direction.
                    if (cg.Count == 2)
                    {
                        Point2D p1 = cg[0];
                        Point2D p2 = cg[1];
                        if ((p1 | p2) < 50) add = false;
                        else if (new Line2D(p1,p2).Position(MousePoint) == -1)
                        {
                            cg[0] = p2;
                            cg[1] = p1;
                        }
                    }
                    if (add) Doc.AddEntity(Doc.DrawEntity);
                }
                Doc.DrawEntity = null;
                Doc.SangPoint = null;
                Doc.CoomString ="请选择下一个柱子箍筋角点： ";
            }
            else { Doc.Tool = null; Doc.DPaint(); }
        }

        public override void MouseMove(int x, int y)
        {
            Doc.FindPoint();
            if (Doc.DrawEntity != null)
            {
                (Doc.DrawEntity as ColumnGuJin).Last = Doc.FindMousePoint;
            }
            Doc.DPaint();
        }
    }
}
