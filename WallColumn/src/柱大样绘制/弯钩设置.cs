/*
 * Tool that applies the hook value WG, fixed when the tool is built, to one end of a ColumnGuJin
 * picked with the mouse. A right click leaves the tool.
 */
using Bamboo;
using Cherry;
using OpenGLV;
namespace WallColumn.柱大样绘制
{
    /// <summary>
    /// 设置弯钩
    /// </summary>
    public class 弯钩设置 : ToolBase
    {
        private uint WG = 0;
        public 弯钩设置(uint w)
        {
            WG = w;
        }

        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "选择柱箍筋:";
        }

        public override void LMouseDown(int x, int y)
        {
            Doc.Selections = null;
            // The pick box is a square of half-width SELESIZE times ZoomNum centred on the mouse.
            // It is used both for picking and for the end test below.
            double sl = Doc.SELESIZE * Doc.ZoomNum;
            Box2D e = new Box2D(MousePoint.X - sl, MousePoint.Y - sl,
                MousePoint.X + sl, MousePoint.Y + sl);
            foreach (var et in Doc.Blocks.Blocks)
            {
                if (et is ColumnGuJin && et.Select(e))
                {
                    Doc.Selections = null;
                    et.isSelected = true;
                    Doc.Selections.Add(et);
                    Doc.UpdatePinch();
                }
            }
            if (Doc.Selections == null || Doc.Selections.Count == 0 ||
                !(Doc.Selections[0] is ColumnGuJin)) return;
            ColumnGuJin GJ = Doc.Selections[0] as ColumnGuJin;
            // SELone gives one or two lines. Hitting the first sets the start hook, unless the
            // item has exactly two points; then the point nearer the mouse, compared by squared
            // length, decides between start and end. Hitting only the second line sets the end
            // hook.
            Line2D[] lines = GJ.SELone();
            if (lines != null)
            {
                if (e.Intersection(lines[0]))
                {
                    if (GJ.Count == 2)
                    {
                        if (new Line2D(MousePoint, GJ[0]).Length2 < new Line2D(MousePoint, GJ[1]).Length2)
                            GJ.SWG = WG;
                        else GJ.EWG = WG;
                    }
                    else GJ.SWG = WG;
                }
                else if (lines.Length == 2 && e.Intersection(lines[1]))
                {
                    GJ.EWG = WG;
                }
            }
            // The selection is cleared after every click, so each assignment needs a new pick.
            Doc.Selections = null;
            Doc.DPaint();
        }

        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DrawEntity = null;
            Doc.Selections = null;
            Doc.DPaint();
        }


        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }


    }
}
