/*
 * Assigns the current bar grade-and-diameter specification to column bars. A click applies it to
 * the single Z_Bar near the cursor, or a dragged box applies it to every Z_Bar inside. Typed input
 * edits the specification, which is stored on the owning form as text. Any right click ends the
 * tool.
 */
using Bamboo;
using Cherry;
using Enchor;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WallColumn
{
    /// <summary>
    /// 框选柱筋
    /// </summary>
    public class 框选柱筋 : ToolBase
    {
        Form DF;

        public 框选柱筋(Form df)
        {
            DF = null;
            DF = df;
        }
        string JBZJString
        {
            get { if (DF is DaYanForm) return (DF as DaYanForm).JBZJString; return (DF as FormDaYanEdit).JBZJString; }
            set { if (DF is DaYanForm) (DF as DaYanForm).JBZJString = value; else (DF as FormDaYanEdit).JBZJString = value; }
        }
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 2;
            Doc.CoomString = "框选柱筋 " + new JB_ZJ(JBZJString).ToString();
        }

        public override void LMouseDown(int x, int y)
        {

            if (Doc.DrawEntity == null)
            {
                List<Z_Bar> zs = Doc.OfType<Z_Bar>();
                // A click within the 12*12 hit limit of a bar relabels that bar at once; a miss
                // starts a selection box instead.
                Z_Bar zz = zs.FirstOrDefault(a => (a.Point & Doc.MousePoint) < 12 * 12 + 1);
                if (zz != null) zz.JBZJ = (JB_ZJ)JBZJString;
                else Doc.DrawEntity = new Rectangular(Doc.MousePoint, Doc.MousePoint);
            }
            else
            {
                // The second click uses the rectangle's box, and every bar whose point the box
                // contains receives the specification.
                Box2D box = Doc.DrawEntity.DBox();
                List<Z_Bar> zs = Doc.OfType<Z_Bar>();
                zs = zs.Where(a => box.Intersection(a.Point)).ToList();
                for (int i = 0; i < zs.Count; i++) zs[i].JBZJ = (JB_ZJ)JBZJString;
                Doc.DrawEntity = null;
            }
        }

        public override void RMouseDown(int x, int y)
        {
            { Doc.Tool = null; Doc.DPaint(); }
        }

        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null) (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;
            Doc.DPaint();
        }
        public override void InputEvent(string e)
        {
            // Input is first tried as a full specification. If that gives no diameter, a number
            // above 8, such as 25, sets only the diameter. Otherwise one of the four grade names
            // sets only the grade, and the other part is kept.
            JB_ZJ jz = new JB_ZJ(JBZJString);

            JB_ZJ jz1 = new JB_ZJ(e);
            if (jz1.ZJ > 0)
            {
                jz = jz1;
            }
            else
            {
                int sl = (int)(ZAN.CDbl(e));
                if (sl > 8) jz.ZJ = sl;
                else
                {
                    e = e.Trim();
                    if (e == "HPB235" || e == "HPB300" || e == "HRB335" || e == "HRB400") { jz.JB = (JB) e; }
                }
            }
            // Text that matches none of these leaves the specification as it was, though it is
            // still written back.
            JBZJString = jz.ToString();
            Doc.CoomString = "框选柱筋 " + jz.ToString();

        }
    }
}
