/*
 * Two drawing tools for column-detail lines, both driven by the editor's mouse and input
 * callbacks. Both snap to the first ColumnBox in the document through the FindPoint hook set in
 * Initialization. ToolLine2 draws a chain: each left click commits the rubber-band DBLine2 held in
 * Doc.DrawEntity and starts the next one at its end point. ToolLine3 first takes an offset
 * distance, measured from a drawn line or typed in, then copies a selected DBLine2 to one side by
 * that distance. Doc.SangPoint holds the last fixed point and feeds the perpendicular snap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bamboo;
using Cherry;
using OpenGLV;
namespace WallColumn
{
    public class ToolLine2 : ToolBase
    {
        /// <summary>
        /// Collects the segments committed in the current chain and is replaced by an empty list
        /// when a right click ends the chain.
        /// </summary>
        List<Entity> ES = new List<Entity>();
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CoomString = "柱大样线起点:";
            Doc.CursorV = CursorV.十字光标;
            Doc.FindPointFunc = FindPoint;
        }

        public override void LMouseDown(int x, int y)
        {
            // With no line in progress, this click is the chain's first point. The line starts
            // with zero length and MouseMove stretches it.
            if (Doc.DrawEntity == null)
            {
                Point2D p = Doc.FindMousePoint;
                Doc.DrawEntity = new DBLine2(p, p);
                Doc.SangPoint = new CatchPt(p);
                Doc.CoomString = "柱大样线点(按右键结束转换模式):";
            }
            else
            {
                AddEntity(Doc.DrawEntity);
                ES.Add(Doc.DrawEntity);
                // The next segment starts where the committed one ended, so the chain stays
                // connected.
                Point2D p = (Doc.DrawEntity as DBLine2).EndPoint;
                Doc.DrawEntity = new DBLine2(p, p);
                Doc.SangPoint = new CatchPt(p);
            }
        }

        public override void RMouseDown(int x, int y)
        {
            // The first right click only ends the chain and keeps the tool active. A right click
            // with nothing in progress clears the snap hook and the tool.
            if (Doc.DrawEntity != null)
            {
                ES = new List<Entity>();
                Doc.DrawEntity = null;
                Doc.CoomString = "已结束当前转换！";
            }
            else
            {
                Doc.FindPointFunc = null;
                Doc.Tool = null;
                Doc.DPaint();
            }
        }

        public override void MouseMove(int x, int y)
        {
            Point2D p = Doc.FindMousePoint;
            if (Doc.DrawEntity != null)
            {
                DBLine2 l = (DBLine2)Doc.DrawEntity;
                // Alignment applies only when no snap point was found. Each coordinate within
                // Doc.ALIGNMENT of the start is set equal to it, e.g. with ALIGNMENT 5, start
                // (100,200) and mouse (103,350) give the end (100,350), a vertical line.
                if (Doc.CatchPoint == null)
                {
                    if (Math.Abs(p.X - l.StartPoint.X) < Doc.ALIGNMENT) p.X = l.StartPoint.X;
                    if (Math.Abs(p.Y - l.StartPoint.Y) < Doc.ALIGNMENT) p.Y = l.StartPoint.Y;
                }
                l.EndPoint = p;
            }
            Doc.DPaint();
        }

        CatchPt FindPoint(Box2D Box, Point2D p)
        {
            // Snaps are tried in this order: an endpoint catch on the box's PLine, then the point
            // RecentlyPt gives for SangPoint on each PLine line the pick box crosses (used if that
            // point lies in the box), then the nearest-point catch. Null means no snap.
            Entity e = Doc.First(m => m is ColumnBox);
            if (e == null) return null;
            ColumnBox block = (ColumnBox)e;
            CatchPt FP = block.PLine.FindEndCatch(Box, MousePoint);
            if (FP != null) return FP;
            List<Line2D> Ls = new List<Line2D>();
            block.PLine.FindInterCatch(Box, Ls);
            if (Doc.SangPoint != null && Ls.Count > 0)
                for (int i = 0; i < Ls.Count; i++)
                {
                    Point2D _p = Ls[i].RecentlyPt(Doc.SangPoint.Point);
                    if (Box.Intersection(_p))
                    {
                        CatchPt cp1 = new CatchVertical(_p);
                        if (cp1 != null)
                        {
                            return cp1;
                        }
                    }
                }
            CatchPt L = block.PLine.FindLatelyCatch(Box, MousePoint);
            if (L != null) return L;
            return null;
        }

    }

    public class ToolLine3 : ToolBase
    {
        /// <summary>
        /// This is static, so all ToolLine3 instances share the offset distance and it is kept
        /// between uses of the tool. It starts at 100.
        /// </summary>
        static double PAN;

        /// <summary>
        /// False while the distance is being measured, true once clicks make offsets.
        /// </summary>
        bool isPP;

        public ToolLine3()
        {
        }
        static ToolLine3()
        {
            PAN = 100;
        }

        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = CursorV.十字光标;
            Doc.CoomString = ("柱大样偏移输入:(选择线) " + PAN.ToString()) + "左键偏移:";

            Doc.FindPointFunc = FindPoint;
        }

        public override void LMouseDown(int x, int y)
        {
            DBLine2 _line;
            int xx;
            Line2D offsetLine;
            if (!isPP)
            {
                if (Doc.DrawEntity == null)
                {
                    Point2D p = Doc.FindMousePoint;
                    Doc.DrawEntity = new DBLine2(p, p);
                    Doc.SangPoint = new CatchPt(p);
                    Doc.CoomString = "柱大样一条线(按右键结束转换模式):";
                }
                else
                {
                    // The second click ends the measuring line. A length of 10 or more becomes the
                    // distance through Math.Round, e.g. 247.6 gives 248, and the tool switches to
                    // offset mode. A shorter line is discarded and measuring goes on.
                    double LL = (Doc.DrawEntity as DBLine2).Line.Length;
                    if (LL >= 10)
                    {
                        isPP = true;
                        PAN = Math.Round(LL);
                        Doc.CursorV = 1;
                        Doc.CoomString = ("柱大样偏移输入:(选择线) " + PAN.ToString()) + "左键偏移)";
                    }
                    Doc.DrawEntity = null;
                }
            }
            else
            {
                if (PAN < 10) return;
                // With no DBLine2 selected the click only selects, and the next click makes the
                // offset from that selection.
                if (Doc.Selections == null || Doc.Selections.Count == 0 ||
                    !(Doc.Selections[0] is DBLine2))
                {
                    Doc.AloneSelect(x, y);
                    if (Doc.Selections == null || Doc.Selections.Count == 0 ||
                    Doc.Selections[0] == null) return;
                    Doc.CursorV = CursorV.十字光标;
                    Doc.CoomString = ("柱大样一条线(按右键结束转换模式):");
                }
                else
                {
                    _line = (DBLine2)Doc.Selections[0];
                    // The side of the line the mouse is on sets the offset sign: -1 uses +PAN, 1
                    // uses -PAN, and any other result adds no line. The selection is cleared
                    // either way, so each offset needs a fresh pick.
                    xx = _line.Line.Position(MousePoint);
                    if (xx == -1)
                    {
                        offsetLine = _line.Line.Offset(PAN);
                        Doc.AddEntity(new DBLine2(offsetLine.StartPoint,
                            offsetLine.EndPoint));
                    }
                    else if (xx == 1)
                    {
                        offsetLine = _line.Line.Offset(-PAN);
                        Doc.AddEntity(new DBLine2(offsetLine.StartPoint,
                            offsetLine.EndPoint));
                    }

                    Doc.Selections = null;

                    Doc.CursorV = 1;
                    Doc.CoomString = ("柱大样偏移输入:(选择线) " + PAN.ToString()) + "左键偏移:";
                }
            }
            Doc.DPaint();
        }

        public override void RMouseDown(int x, int y)
        {
            // In measuring mode a right click switches to offset mode with the current distance
            // and stays in the tool. Otherwise it leaves the tool.
            if (!isPP)
            {
                isPP = true;
                if (PAN >= 10)
                {
                    Doc.CursorV = 1;
                    Doc.CoomString = ("柱大样偏移输入:(选择线) " + PAN.ToString()) + "左键偏移:";
                    Doc.DPaint();
                    return;
                }
            }
            Doc.Tool = null;
            Doc.DPaint();
        }

        public override void MouseMove(int x, int y)
        {
            if (!isPP)
            {
                Point2D p = Doc.FindMousePoint;
                if (Doc.DrawEntity != null)
                {
                    (Doc.DrawEntity as DBLine2).EndPoint = p;
                }
            }
            Doc.DPaint();
        }

        public override void InputEvent(string e)
        {
            if (e == null || e.Trim() == "") return;
            // The absolute value of the typed number is used. Below 10 it is ignored; otherwise it
            // is rounded, e.g. -35.4 becomes 35, and the tool switches straight to offset mode.
            double w = Math.Abs(ZAN.CDbl(e.Trim()));
            if (w < 10) return;
            PAN = Math.Round(w);
            isPP = true;

            Doc.CursorV = 1;
            Doc.CoomString = ("柱大样偏移输入:(选择线) " + PAN.ToString()) + "左键偏移:";
            Doc.DPaint();
        }

        /// <summary>
        /// Uses the same snap order as ToolLine2.FindPoint.
        /// </summary>
        CatchPt FindPoint(Box2D Box, Point2D p)
        {
            Entity e = Doc.First(m => m is ColumnBox);
            if (e == null) return null;
            ColumnBox block = (ColumnBox)e;
            CatchPt FP = block.PLine.FindEndCatch(Box, MousePoint);
            if (FP != null) return FP;
            List<Line2D> Ls = new List<Line2D>();
            block.PLine.FindInterCatch(Box, Ls);
            if (Doc.SangPoint != null && Ls.Count > 0)
                for (int i = 0; i < Ls.Count; i++)
                {
                    Point2D _p = Ls[i].RecentlyPt(Doc.SangPoint.Point);
                    if (Box.Intersection(_p))
                    {
                        CatchPt cp1 = new CatchVertical(_p);
                        if (cp1 != null)
                        {
                            return cp1;
                        }
                    }
                }
            CatchPt L = block.PLine.FindLatelyCatch(Box, MousePoint);
            if (L != null) return L;
            return null;
        }
    }

}
