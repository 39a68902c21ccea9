/*
 * Interactive tool that lets the user box-select QuaveroT items and then, on right click, applies
 * one parsed COOMDATD command to them. Initialization clears the selection and shows the command
 * text. Left clicks open and close a Rectangular, whose end MouseMove keeps on the cursor. A right
 * click either rewrites name numbers with SetBianHao (mode 8), keeping the tool active, or calls
 * SetDayan on each selected item and ends the tool by clearing Doc.Tool.
 */
using System.Collections.Generic;
using System.Linq;
using Cherry;
using Enchor;
using Bamboo;

namespace WallColumn
{
    /// <summary>
    /// Box-selects QuaveroT items and applies the parsed COOMDATD command to them on right click.
    /// </summary>
    public class COOM_Tool: ToolBase
    {
        ZhuForm CF;
        COOMDATD COOM;
        public COOM_Tool(ZhuForm f, COOMDATD c)
        {
            CF = null;
            COOM = null;
            CF = f;
            COOM = c;
        }

        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "请选择柱墙：" + COOM.COOMTEXT;
        }
        /// <summary>
        /// The first left click starts a selection rectangle, unless it lands on a QuaveroT. The
        /// second click selects the QuaveroT items inside the box and drops the rectangle.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)
            {
                Entity e = Doc.AloneSelect(x, y);
                // A click on a QuaveroT does not start a box, so the box starts only from a click
                // elsewhere.
                if (!(e is QuaveroT)) Doc.DrawEntity = new Rectangular(Doc.MousePoint, Doc.MousePoint);
            }
            else
            {
                Box2D s = Doc.DrawEntity.DBox();
                Doc.BoxSelect(s,true,false,t=> t is QuaveroT);
                Doc.DrawEntity = null;
            }            
        }
        public override void RMouseDown(int x, int y)
        {
            if(Doc.Selections.Count>0)
            {
                // Mode 8 rewrites names instead of geometry and returns early, leaving the tool
                // active for further picks.
                if(COOM.COOM==8)
                {
                    // With V1 0 numbers are stripped; with V1 0 or V2 0, every selected item gets
                    // the same value V1.
                    if(COOM.V1==0 || COOM.V2==0)
                    {
                        for(int i=0;i<Doc.Selections.Count;i++)
                        {
                            if (Doc.Selections[i] is QuaveroT)
                            {
                                COOM.SetBianHao(Doc.Selections[i] as QuaveroT, COOM.V1);
                            }
                        }
                    }
                    else
                    {
                        List<QuaveroT> gg = Doc.Selections.OfType<QuaveroT>().ToList();
                        // Ranks lower Y first, then lower X; identical points tie.
                        int gj(QuaveroT z1,QuaveroT z2)
                        {
                            if (z1.InsertionPoint == z2.InsertionPoint) return 0;
                            else if (z1.InsertionPoint.Y < z2.InsertionPoint.Y) return -1;
                            else if (z1.InsertionPoint.Y > z2.InsertionPoint.Y) return 1;
                            else if (z1.InsertionPoint.X < z2.InsertionPoint.X) return -1;
                            else if (z1.InsertionPoint.X > z2.InsertionPoint.X) return 1;
                            else return 0;
                        }
                        ZAN.OrderBy(gg, gj);
                        for(int i=0;i<gg.Count; i++)
                        {
                            COOM.SetBianHao(gg[i], COOM.V1);
                            // With V2 1 each item gets the next number; e.g. V1 7 over three items
                            // gives 7, 8, 9 and leaves V1 at 10.
                            if (COOM.V2 == 1) COOM.V1 += 1;
                        }
                    }
                    // With V2 2 the whole pick shares one number, and V1 advances once per right
                    // click.
                    if (COOM.V2 == 2) COOM.V1 += 1;
                    if (COOM.V2 > 0)
                    {
                        Doc.CoomString = "当前编号：" + COOM.V1.ToString()+ (COOM.V2 == 1?"A":"1");
                    }
                    Doc.Selections = null;
                    Doc.DPaint();
                    return;
                }
                for (int i=0;i<Doc.Selections.Count;i++)
                {
                    if (Doc.Selections[i] is QuaveroT)
                    {
                        COOM.SetDayan(Doc.Selections[i] as QuaveroT);
                    }
                }
            }
            // In any other mode the tool ends after a single right click, even when nothing was
            // applied.
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            // While a box is being drawn, its end point follows the cursor.
            if(Doc.DrawEntity != null) (Doc.DrawEntity as Rectangular).EndPoint= Doc.MousePoint;
            Doc.DPaint();
        }
    }
}
