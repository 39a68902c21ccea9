/*
 * Implements the mouse-driven tools for a wall-column rebar elevation: a select-and-drag tool, a
 * hook-length tool and an end-cap tool, each a ToolBase working on the shared Doc and its owning
 * EVForm. The two setting tools work the same way. A click on a V_Bar, V_BarB or V_BarT applies
 * the setting to that bar. A click elsewhere starts a horizontal line that the next click applies
 * to every bar it crosses. Bar properties are read and written by reflection, by name, so the
 * three bar types need only share those property names. After each change the bars' Update is
 * invoked and EVForm.LiJinWei_B and LiJinWei_T are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enchor;
using static WallColumn.WallData;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Cherry;
using Post;
using Bamboo;

namespace WallColumn
{
    public class V_Tool1 : ToolBase
    {
        EVForm EVForm;

        public V_Tool1(EVForm f)
        {
            EVForm = f;
        }

        /// <summary>
        /// A first click on a grip starts a drag that MouseMove continues. Otherwise the click
        /// selects one entity and, if it is a VJIN or VARC, also selects its linked partner inside
        /// the partner's own document, so both views highlight together.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {               
            var p = MousePoint;
          

            Doc.SelectPinch();

            if (Doc.SelePinchS != null && Doc.SelePinchS.Count != 0)
            {              
                // A grip was hit, so the cursor is moved onto the grip's point; MouseMove then
                // drags this first grip.
                Doc.SetMousePosition(Doc.SelePinchS[0].Point);
            }
            else
            {
                Doc.Selections = null;
                Doc.AloneSelect(x, y);
                // Grips are looked up again because the single selection just made may expose new
                // ones.
                Doc.SelectPinch();
                if (Doc.FistSelect == null)
                {  
                    EVForm.Refresh2();
                }
                else
                {
                    if (Doc.FistSelect is VJIN)
                    {
                        VARC varc = (Doc.FistSelect as VJIN).Varc;
                        varc.isSelected = true;
                        if (varc.Document != null)
                        {
                            varc.Document.Selections = null;
                            varc.Document.Selections.Add(varc);
                            varc.Document.UpdatePinch();
                            varc.Document.DPaint();
                        }
                    }
                    else
                    {
                        if (Doc.Selections[0] is VARC)
                        {
                            VJIN vjin = (Doc.Selections[0] as VARC).Vjin;
                            vjin.isSelected = true;

                            if (vjin.Document != null)
                            {
                                vjin.Document.Selections = null;
                                vjin.Document.Selections.Add(vjin);
                                vjin.Document.UpdatePinch();
                                vjin.Document.DPaint();
                            }
                        }
                    }
                    Doc.DPaint();
                }
               
            }
        }
        /// <summary>
        /// A selected V_Bar gets the joint menu when the click is near its joint, with the joint
        /// length passed as text. Otherwise it gets the reference menu. A GuJinData selection gets
        /// the reference menu, and any other selection is cleared.
        /// </summary>
        public override void RMouseDown(int x, int y)
        {
            if (Doc.Selections == null || Doc.Selections.Count == 0)
            {
                return;
            }
            if (Doc.Selections[0] is V_Bar)
            {
                var p2 = Doc.Selections[0] as V_Bar;
                // The near-joint box is 100 either side of X and 100 plus half the joint length
                // either side of CY; for a joint length of 500 the vertical tolerance is 350.
                if (Math.Abs(p2.CY - MousePoint.Y) < 100 + p2.Joint.Length / 2 && Math.Abs(p2.X - MousePoint.X) < 100)
                    EVForm.SetMenuStrip_dj(x, y, p2, p2.Joint.Length + "");

                else
                {

                    EVForm.SetMenuStrip_canzhao(x, y);
                }



            }
            else if (Doc.Selections[0] is V_Bar || Doc.Selections[0] is GuJinData)
            {

                EVForm.SetMenuStrip_canzhao(x, y);

            }
            else
            {
                Doc.Selections = null;
                Doc.DPaint();
            }

        }

        public override void MouseMove(int x, int y)
        {
           
            // Only acts while a grip is held. FindPoint computes FindMousePoint, which is then
            // written into the first grip.
            if (Doc.SelePinchS != null && Doc.SelePinchS.Count != 0)
            {
                Doc.FindPoint();
                Doc.SelePinchS[0].Point = Doc.FindMousePoint;               
                Doc.DPaint();
            }
        }

    }

    public class 设置弯钩 : ToolBase
    {
        EVForm EVF;

        public 设置弯钩(EVForm F)
        {
            EVF = F;
        }

        /// <summary>
        /// Shows the hook length prompt. The value persists in EVF.WangouText between activations.
        /// </summary>
        public override void Initialization()
        {
            Doc.CursorV = 1;
            Doc.CoomString = "弯钩净尺寸" + EVF.WangouText;
        }

        /// <summary>
        /// Typed text is stored unparsed; SetWg interprets it when a bar is hit.
        /// </summary>
        public override void InputEvent(string e)
        {
            EVF.WangouText = e;
            Doc.CoomString = "弯钩净尺寸" + EVF.WangouText;
        }

        /// <summary>
        /// Works in two clicks when the first misses a bar. The first click starts a horizontal
        /// line, and the second applies hook lengths to every bar the line crosses. A click on a
        /// bar applies the hook to that bar at once and returns.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {
            Doc.Selections = null;
            if (Doc.DrawEntity != null)
            {
                // Second click: the line drawn since the first click is consumed and then
                // discarded.
                SetWg(Doc.DrawEntity as DBLine);
                Doc.DrawEntity = null;
                EVF.LiJinWei_B();
                EVF.LiJinWei_T();
            }

            else
            {
                Cherry.Entity item = Doc.AloneSelect(x, y, true, true, null);

                if (Doc.Selections == null || Doc.Selections.Count == 0)
                {
                }
                else if ((Doc.Selections[0] is V_Bar || Doc.Selections[0] is V_BarB || Doc.Selections[0] is V_BarT)
                )
                {


                    SetWg(Doc.Selections[0], MousePoint.Y);
                    EVF.LiJinWei_B();
                    EVF.LiJinWei_T();
                    return;
                }
                Doc.Selections = null;
                // A zero-length line anchored at the click; MouseMove stretches it.
                Doc.DrawEntity = new DBLine(MousePoint, MousePoint);

            }

        }
        /// <summary>
        /// Right click ends the tool by clearing Doc.Tool.
        /// </summary>
        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }

        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                var L = (Doc.DrawEntity as DBLine);
                // The end point keeps the start Y, so the line stays horizontal and its Y1 is the
                // height used when applying the setting.
                L.EndPoint = new Point3D(MousePoint.X, L.StartPoint.Y, 0);

            }
            Doc.DPaint();
        }

        /// <summary>
        /// Sets one of four hook lengths on a bar, chosen by Y. Reinforcing bars are left
        /// unchanged. An empty or "0" text gives a length of 0, which clears the hook; other text
        /// goes through Script.CalLae with the bar's ZhuJin and EVF.Floor. When SY &gt;= CY the
        /// bottom hooks are used, and otherwise the top hooks.
        /// </summary>
        void SetWg(object VP, double Y)
        {
            if ((bool)VP.GetType().GetProperty("Reinforcing").GetValue(VP, null))
                return;

            int ff = 0;
            string ss = EVF.WangouText;
            if (ss != "" && ss != "0")
            {
                var L = (JB_ZJ)VP.GetType().GetProperty("ZhuJin").GetValue(VP, null);
                ff = Script.CalLae(ss, L, EVF.Floor);
            }
            double L2 = (double)VP.GetType().GetProperty("SY").GetValue(VP, null);
            double L3 = (double)VP.GetType().GetProperty("CY").GetValue(VP, null);
            if (L2 >= L3)
            {
                double Voffset = (double)VP.GetType().GetProperty("CVoffset").GetValue(VP, null);


                // The bottom split is the midpoint of CVoffset and CY. With CVoffset 0 and CY
                // 3000, a Y above 1500 sets WgLenB1, and a Y of 1500 or less sets WgLenB2.
                if (Y > (Voffset + L3) / 2)
                    VP.GetType().GetProperty("WgLenB1").SetValue(VP, ff, null);
                else
                    VP.GetType().GetProperty("WgLenB2").SetValue(VP, ff, null);
            }
            else
            {
                // Top bars split at CY itself: above it sets WgLenT1, at or below sets WgLenT2.
                if (Y > L3)
                    VP.GetType().GetProperty("WgLenT1").SetValue(VP, ff, null);
                else
                    VP.GetType().GetProperty("WgLenT2").SetValue(VP, ff, null);

            }
            // Update is needed so the bar rebuilds its geometry from the new hook length.
            VP.GetType().GetMethod("Update").Invoke(VP, null);
        }
        /// <summary>
        /// Each bar is tested as a vertical segment at its X. The segment runs from CY to EY when
        /// SY &gt;= CY, otherwise from SY to EY, so the span tested matches the branch SetWg picks.
        /// An Intersect result of 0 means the line misses the bar.
        /// </summary>
        void SetWg(DBLine L)
        {
            var Fl2D = new Line2D(L.StartPoint, L.EndPoint);
            List<V_Bar> vars = Doc.OfType<V_Bar>();
            List<V_BarB> varsB = Doc.OfType<V_BarB>();
            List<V_BarT> varsT = Doc.OfType<V_BarT>();
            for (int i = 0; i < vars.Count; i++)
            {
                var xxx = vars[i];
                if (xxx.SY >= xxx.CY)
                {
                    if (new Line2D(xxx.X, xxx.CY, xxx.X, xxx.EY).Intersect(Fl2D) == 0) continue;
                    SetWg(xxx, Fl2D.Y1);
                }
                else
                {
                    if (new Line2D(xxx.X, xxx.SY, xxx.X, xxx.EY).Intersect(Fl2D) == 0) continue;
                    SetWg(xxx, Fl2D.Y1);
                }
            }
            for (int i = 0; i < varsB.Count; i++)
            {
                var xxx = varsB[i];
                if (xxx.SY >= xxx.CY)
                {
                    if (new Line2D(xxx.X, xxx.CY, xxx.X, xxx.EY).Intersect(Fl2D) == 0) continue;
                    SetWg(xxx, Fl2D.Y1);
                }
                else
                {
                    if (new Line2D(xxx.X, xxx.SY, xxx.X, xxx.EY).Intersect(Fl2D) == 0) continue;
                    SetWg(xxx, Fl2D.Y1);
                }
            }
            for (int i = 0; i < varsT.Count; i++)
            {
                var xxx = varsT[i];
                if (xxx.SY >= xxx.CY)
                {
                    if (new Line2D(xxx.X, xxx.CY, xxx.X, xxx.EY).Intersect(Fl2D) == 0) continue;
                    SetWg(xxx, Fl2D.Y1);
                }
                else
                {
                    if (new Line2D(xxx.X, xxx.SY, xxx.X, xxx.EY).Intersect(Fl2D) == 0) continue;
                    SetWg(xxx, Fl2D.Y1);
                }
            }
        }
        /// <summary>
        /// Divides by intr, adds 0.05 and rounds to a multiple of intr. With intr 10, 347 gives
        /// 34.75, then 35, then 350; 342 gives 34.25, then 34, then 340.
        /// </summary>
        public int ceiling(double num, int intr)
        {
            return (int)((Math.Round((num) / intr + 0.05)) * intr);
        }
    }

    public class 设置封头 : ToolBase
    {
        EVForm EVF;
        /// <summary>
        /// End cap height offset added to a reference line's Y. The constructor's -50 is replaced
        /// by the stored setting in Initialization.
        /// </summary>
        int BF;
        public 设置封头(EVForm F)
        {
            EVF = F;
            BF = -50;
        }
        public override void Initialization()
        {
            Doc.CursorV = 1;
            BF = WallData.Engineering.Setting.Bf3;
            Doc.CoomString = "封头高" + BF;
        }

        /// <summary>
        /// The typed value is cut to an int and saved to Engineering.Setting.Bf3, so later
        /// activations start from it.
        /// </summary>
        public override void InputEvent(string e)
        {
            BF = (int)ZAN.CDbl(e);
            WallData.Engineering.Setting.Bf3 = BF;
            Doc.CoomString = "封头高" + BF;
        }

        /// <summary>
        /// Uses the same two-click flow as the hook tool, but applies the end cap instead of a
        /// hook.
        /// </summary>
        public override void LMouseDown(int x, int y)
        {

            Doc.Selections = null;

            if (Doc.DrawEntity != null)
            {
                SetWg(Doc.DrawEntity as DBLine);
                Doc.DrawEntity = null;
                EVF.LiJinWei_B();
                EVF.LiJinWei_T();
            }

            else
            {
                Cherry.Entity item = Doc.AloneSelect(x, y, true, true, null);

                if (Doc.Selections == null || Doc.Selections.Count == 0)
                {

                }
                else if ((Doc.Selections[0] is V_Bar || Doc.Selections[0] is V_BarB || Doc.Selections[0] is V_BarT))
                {


                    SetWg(Doc.Selections[0]);
                    EVF.LiJinWei_B();
                    EVF.LiJinWei_T();
                    return;
                }
                Doc.Selections = null;
                Doc.DrawEntity = new DBLine(MousePoint, MousePoint);

            }

        }
        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }


        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                var L = (Doc.DrawEntity as DBLine);
                L.EndPoint = new Point3D(MousePoint.X, L.StartPoint.Y, 0);

            }
            Doc.DPaint();

        }

        /// <summary>
        /// Stores a length in LengthDataJS and may raise CY to the end cap height. Reinforcing bars
        /// are skipped. The length is evaluated from EVF.WangouText, the same text the hook tool
        /// uses, with l1 set to the bar's ZJ. Its d is the floor's Lae for that bar, rounded to 10
        /// by ceiling.
        /// </summary>
        void SetWg(object VP)
        {
            if ((bool)VP.GetType().GetProperty("Reinforcing").GetValue(VP, null) == true)
                return;

            int ff = 0;
            string ss = EVF.WangouText;
            if (ss != "" && ss != "0")
            {
                var L = (JB_ZJ)VP.GetType().GetProperty("ZhuJin").GetValue(VP, null);

                ff = (int)Script.Eval(ss, "l1", L.ZJ, "d", ceiling(EVF.Floor.Lae(L), 10));
            }
            VP.GetType().GetProperty("LengthDataJS").SetValue(VP, ff, null);
            double L2 = (double)VP.GetType().GetProperty("CY").GetValue(VP, null);
            // Each bar type measures against its own reference line: PLine1 for V_Bar, PLine2 for
            // V_BarB, PLine4 for V_BarT. CY moves only if the new height is at least 100 above it.
            // With PLine1.Y 3000 and BF -50 the target is 2950: a CY of 2800 becomes 2950, and a
            // CY of 2900 stays.
            if (VP is V_Bar)
                if (EVF.PLine1.Y + BF >= L2 + 100)
                    VP.GetType().GetProperty("CY").SetValue(VP, EVF.PLine1.Y + BF, null);
            if (VP is V_BarB)
                if (EVF.PLine2.Y + BF >= L2 + 100)
                    VP.GetType().GetProperty("CY").SetValue(VP, EVF.PLine2.Y + BF, null);
            if (VP is V_BarT)
                if (EVF.PLine4.Y + BF >= L2 + 100)
                    VP.GetType().GetProperty("CY").SetValue(VP, EVF.PLine4.Y + BF, null);
            // UpdatePinch follows Update so the grips sit on the moved CY.
            VP.GetType().GetMethod("Update").Invoke(VP, null);
            Doc.UpdatePinch();
        }
        /// <summary>
        /// Unlike the hook tool, every bar is tested over CY to EY, whichever of SY or CY is
        /// higher.
        /// </summary>
        void SetWg(DBLine L)
        {
            var Fl2D = new Line2D(L.StartPoint, L.EndPoint);
            List<V_Bar> vars = Doc.OfType<V_Bar>();
            List<V_BarB> varsB = Doc.OfType<V_BarB>();
            List<V_BarT> varsT = Doc.OfType<V_BarT>();
            for (int i = 0; i < vars.Count; i++)
            {
                var xx = vars[i];

                if (new Line2D(xx.X, xx.CY, xx.X, xx.EY).Intersect(Fl2D) == 0) continue;
                SetWg(xx);
            }
            for (int i = 0; i < varsB.Count; i++)
            {
                var xx = varsB[i];

                if (new Line2D(xx.X, xx.CY, xx.X, xx.EY).Intersect(Fl2D) == 0) continue;
                SetWg(xx);
            }
            for (int i = 0; i < varsT.Count; i++)
            {
                var xx = varsT[i];

                if (new Line2D(xx.X, xx.CY, xx.X, xx.EY).Intersect(Fl2D) == 0) continue;
                SetWg(xx);
            }
        }
        public int ceiling(double num, int intr)
        {
            return (int)((Math.Round((num) / intr + 0.05)) * intr);
        }
    }
}
