/*
 * Defines point markers that draw a label from JBZJ.ZJ, let it be edited and can be moved, each
 * backed by a Z_Bar and scaled by the form's integer factor xishu. VARC keeps the drawn position
 * in _Point and forwards most properties to Z_Bar, rebuilding through Created when the entity
 * belongs to a document. V_Arc and V_ArcT draw a shift mark toward BPoint and expose it as a
 * pinch; dropping that pinch snaps it to a nearby marker in EVForm.B_ArcS or EVForm.ArcS, adjusts
 * SY, CY and EY, rebuilds the linked Vjin and then calls EVForm.LiJinWei_B or LiJinWei_T. V_ArcB
 * only draws and edits its label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cherry;
using Bamboo;
using Post;
using System.Windows.Forms;
using Enchor;

namespace WallColumn
{
    /// <summary>
    /// Position lives in _Point in drawing units, while the Z_Bar-backed properties read and write
    /// Z_Bar directly, so a marker shows what its Z_Bar holds at draw time.
    /// </summary>
    public class VARC : Entity
    {
        public Z_Bar Z_Bar;
       
        public VJIN Vjin;
        public EVForm EVForm;

        protected Point2D _Point;
        public JB_ZJ JBZJ
        {
            get
            {
                return Z_Bar.JBZJ;

            }
            set
            {
                Z_Bar.JBZJ = value;
                // Created runs only when Document is set, so values can be assigned before the
                // entity is attached without a rebuild.
                if (Document != null) Created();
            }
        }

        public JB_ZJ JBZJF
        {
            get
            {
                return Z_Bar.JBZJF;

            }
            set
            {
                Z_Bar.JBZJF = value;
                if (Document != null) Created();
            }
        }
        public Joint Joint
        {
            get
            {
                return Z_Bar.Joint;

            }
            set
            {
                Z_Bar.Joint = value;
                if (Document != null) Created();
            }
        }

        public Point2D Point
        {
            get
            {
                return _Point;
            }
            set
            {
                _Point = value;
                if (Document != null) Created();
            }
        }

        public bool isC
        {
            get
            {
                return Z_Bar.isC;
            }
            set
            {
                Z_Bar.isC = value;
                if (Document != null) Created();
            }
        }
        public double X
        {
            get
            {
                return _Point.X;
            }
            set
            {
                // X and Y change _Point in place and rebuild, whereas Move below shifts _Point
                // without calling Created.
                _Point.X = value;
                if (Document != null) Created();
            }
        }
        public double Y
        {
            get
            {
                return _Point.Y;
            }
            set
            {
                _Point.Y = value;
                if (Document != null) Created();
            }
        }



        public double SY
        {
            get
            {
                return Z_Bar.SY;
            }
            set
            {
                // The long cast truncates the value, e.g. 2599.9 becomes 2599, and unlike the
                // other setters no rebuild follows, so MovePinch rebuilds afterwards.
                Z_Bar.SY =(long) value;
            }
        }
        public double EY
        {
            get
            {
                return Z_Bar.EY;
            }
            set
            {
                Z_Bar.EY = (long)value;
            }
        }
        public double CY
        {
            get
            {
                return Z_Bar.CY;
            }
            set
            {
                Z_Bar.CY = (long )value;

            }
        }

        public int BWG
        {
            get
            {
                return Z_Bar.BWG;
            }
            set
            {
                Z_Bar.BWG = value;
                // BWG and TWG rebuild the linked Vjin rather than this marker.
                if (Vjin.Document != null) Vjin.Created();
            }
        }


        public int TWG
        {
            get
            {
                return Z_Bar.TWG;
            }
            set
            {
                Z_Bar.TWG = value;
                if (Vjin.Document != null) Vjin.Created();
            }
        }

        public Point2D BPoint
        {
            get
            {
                // Z_Bar.BPoint holds the shift relative to the marker in unscaled units; e.g.
                // _Point (100, 50), Z_Bar.BPoint (5, 0) and xishu 2 give (110, 50), and the setter
                // reverses this, turning (110, 50) back into (5, 0).
                return _Point + Z_Bar.BPoint * EVForm.xishu;
            }
            set
            {
                Z_Bar.BPoint = (value - _Point).Point / EVForm.xishu;
            }
        }
        public double Length(Point2D pt)
        {
            // Euclidean distance from the marker's position; e.g. pt (103, 54) seen from (100, 50)
            // gives 5.
            double a = pt.X - X;
            double b = pt.Y - Y;
            return Math.Sqrt(a * a + b * b);
        }
        public override void Move(double x, double y, double z)
        {
            _Point.X += x;
            _Point.Y += y;

        }

        public override bool GridPick(Box2D e)
        {
            if (e.Intersection(DBox())) return true;
            return false;
        }
        public override Box2D DBox()
        {
            // The pick box is a square of half-size 12 * xishu around Point, the same value passed
            // as DrawCake's size, e.g. xishu 2 gives a box 48 wide; GridPick and Select both test
            // against it.
            return new Box2D(Point.X - EVForm.xishu * 12.0, Point.Y - EVForm.xishu * 12.0, Point.X + EVForm.xishu * 12.0, Point.Y + EVForm.xishu * 12.0);
        }
        public override bool Select(Box2D e)
        {
            return e.Intersection(DBox());
        }

    }
    public class V_Arc : VARC
    {
        public V_Arc(Z_Bar ZJ, EVForm e)
        {
            Z_Bar = ZJ;
            EVForm = e;
            // Z_Bar.Point is in unscaled units, so the drawn position is it times xishu.
            _Point = Z_Bar.Point * EVForm.xishu;
        }
        public override void DrawShow(bool boo = true)
        {

            try
            {
                if (isC) ZAN.DrawCake(Color3ub.White, Point, EVForm.xishu * 12.0);
                else ZAN.DrawCake(Color3ub.SlateGray, Point, EVForm.xishu * 12.0);



                //绘制钢筋名称

                string BarSize = JBZJ.ZJ.ToString();
                double width = SHX.GetWidth(BarSize, 67.88, 1.0);
                // The label's width at size 67.88 is measured and turned into the factor 72 /
                // width passed to DrawString; e.g. a width of 36 gives 2.
                double widthms = 72 / width;

                ZAN.DrawString(Color3ub.Red, BarSize, new Point2D(Point.X - EVForm.xishu * 8.5, Point.Y - EVForm.xishu * 8.5), EVForm.xishu * 16.97, 0, (ushort)0, widthms);



                //绘制移位标注


                if (EVForm.B_ArcS.Count>0 && (Math.Abs(Z_Bar.BPoint.X) > EVForm.xishu * 2.5 || Math.Abs(Z_Bar.BPoint.Y) > EVForm.xishu * 2.5))
                {

                    // The shift mark is drawn only when B_ArcS is non-empty and Z_Bar.BPoint
                    // exceeds 2.5 * xishu on either axis; it turns Goldenrod when LH_b is positive
                    // and the shift length passes max(50, LH_b / 6), e.g. LH_b 600 gives a limit
                    // of 100 while LH_b 240 keeps it at 50.
                    Color3ub color = EVForm.green;

                    if (EVForm.LH_b > 0 &&
                           (Z_Bar.BPoint - new Point2D(0, 0)).Length > Math.Max(50, EVForm.LH_b / 6))
                        color = Color3ub.Goldenrod;

                    // R is half the side of the square drawn around BPoint; e.g. xishu 2 gives a
                    // square 40 wide.
                    int R = EVForm.xishu * 10;

                    ZAN.DrawLineS(color,
                                      //一系列坐标
                                            new Point2D[] {
                                            new Point2D(BPoint.X - R, BPoint.Y - R),
                                            new Point2D(BPoint.X - R, BPoint.Y + R),
                                            new Point2D(BPoint.X + R, BPoint.Y + R),
                                            new Point2D(BPoint.X + R, BPoint.Y - R)
                                            }, 0, true);

                    Line2D ln = new Line2D(_Point, BPoint);

                    // When the line from the marker to BPoint is longer than the square's width
                    // 2R, it is trimmed by 7.5 * xishu at both ends and drawn with xishu * 9
                    // passed; shorter shifts draw the whole line with xishu * 6.
                    if (ln.Length > R * 2)
                    {
                        VECTOR2D v = ln.Vector.Normal;
                        Point2D p0 = _Point + v * EVForm.xishu * 7.5;
                        Point2D p1 = BPoint - v * EVForm.xishu * 7.5;

                        ZAN.DrawLineS(color,
                               //一系列坐标
                                      new Point2D[] { p0, p1},
                                       EVForm.xishu * 9, false);
                    }
                    else
                    {
                        ZAN.DrawLineS(color,
                                //一系列坐标
                                    new Point2D[] { _Point,BPoint},
                                     EVForm.xishu * 6, false);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {

            if (e.Intersection(Point)) return new CatchEndPoint(Point);

            return null;

        }
        public override TextBox GetTextBox()
        {
            if (Document == null) return null;
            // The edit box covers DBox and starts with the JBZJ text; on Leave the typed text is
            // cast back to JB_ZJ and the marker rebuilt.
            TextBox box = Document.CreateTextBox(DBox(), EVForm.xishu * 25, JBZJ.ToString(), false);
            if (box != null)
            {
                box.Leave += new EventHandler(textBox_Leave);
                box.TextAlign = HorizontalAlignment.Center;

            }
            return box;
        }
        void textBox_Leave(object sender, EventArgs e)
        {
            string text = ((TextBox)sender).Text;
            JBZJ = (JB_ZJ)text;
            if (Document != null) Created();
        }
        public override void GetPinch(List<Pinch> Pinchs)
        {
            // The pinch sits at the shifted position BPoint, so dragging it changes the shift and
            // not the marker itself.
            Pinchs.Add(new Pinch(this, BPoint, 0, MovePinch));
        }
        void MovePinch(Pinch p, Entity e)
        {
            if (EVForm.B_ArcS.Count == 0) return;
            // The snap threshold grows with the square of xishu, e.g. 3601 for xishu 2, and is
            // compared with the & of a candidate's Point and the tested point.
            int distance = 30 * 30 * EVForm.xishu * EVForm.xishu + 1;
            // ar0 is the B_ArcS marker the shift pointed at before the drag and ar1 the one under
            // the dropped pinch; with no match the shift returns to zero, otherwise BPoint snaps
            // onto that marker's Point, and ar1 is then looked up again from the snapped BPoint.
            VARC ar0 = EVForm.B_ArcS.FirstOrDefault(A => (A.Point & BPoint) <= distance);
            VARC ar1 = EVForm.B_ArcS.FirstOrDefault(A => (A.Point & p.Point) <= distance);
            if (ar1 == null) Z_Bar.BPoint = new Point2D();
            else BPoint = ar1.Point;
            ar1 = EVForm.B_ArcS.FirstOrDefault(A => (A.Point & BPoint) <= distance);

            if (ar0 == null)
            {
                if (ar1 != null)
                {

                    // Both branches do the same work once a target is found, whatever ar0 was: CY
                    // is lowered by Z_Bar.Joint.Length and copied to SY when it exceeds SY, and
                    // the target's EY becomes CY + l; e.g. CY 3000, SY 2500, joint 400 and l 500
                    // give CY and SY 2600 and EY 3100.
                    int l = EVForm.Floor.GetJoint(JBZJ).Length;
                    if (CY > SY)
                    {
                        CY = CY - Z_Bar.Joint.Length;
                        SY = CY;
                    }
                    ar1.EY = CY + l;
                    // BWG goes to zero and the linked Vjin is rebuilt, since the SY, CY and EY
                    // setters do not rebuild.
                    BWG = 0;
                    Vjin.Created();





                }
            }
            else
            {

                if (ar1 != null)
                {

                    int l = EVForm.Floor.GetJoint(JBZJ).Length;
                    if (CY > SY)
                    {
                        CY = CY - Z_Bar.Joint.Length;
                        SY = CY;
                    }
                    ar1.EY = CY + l;
                    BWG = 0;
                    Vjin.Created();



                }

            }
            // Runs on every drop, matched or not, before this marker rebuilds itself.
            EVForm.LiJinWei_B();

            if (Document != null) Created();
        }

    }

    public class V_ArcB : VARC
    {
        public V_ArcB(Z_Bar ZJ, Point2D pt)
        {
            Z_Bar = ZJ;
            _Point = pt * EVForm.xishu;
        }
        public override void DrawShow(bool boo = true)
        {

            try
            {

                // V_ArcB draws only an arc, passing 15 * xishu, and its label in the fixed colour
                // (0, 135, 250), with no shift mark or pinch.
                Color3ub color = new Color3ub(0, 135, 250);
                ZAN.DrawArc(color, Point, EVForm.xishu * (double)15); //外圈钢筋标注颜色










                //绘制钢筋名称

                string BarSize = JBZJ.ZJ.ToString();
                double width = SHX.GetWidth(BarSize, 67.88, 1.0);
                double widthms = 72 / width;

                ZAN.DrawString(color, BarSize, new Point2D(Point.X - EVForm.xishu * 8.5, Point.Y - EVForm.xishu * 8.5), EVForm.xishu * 16.97, 0, (ushort)0, widthms);




            }
            catch (Exception)
            {
                throw;
            }
        }

        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {

            if (e.Intersection(Point)) return new CatchEndPoint(Point);

            return null;

        }
        public override TextBox GetTextBox()
        {
            if (Document == null) return null;
            TextBox box = Document.CreateTextBox(DBox(), EVForm.xishu * 25, JBZJ.ToString(), false);
            if (box != null)
            {
                box.Leave += new EventHandler(textBox_Leave);
                box.TextAlign = HorizontalAlignment.Center;

            }
            return box;
        }
        void textBox_Leave(object sender, EventArgs e)
        {
            string text = ((TextBox)sender).Text;
            JBZJ = (JB_ZJ)text;
            if (Document != null) Created();
        }


    }


    public class V_ArcT : VARC
    {
        public V_ArcT(Z_Bar ZJ, Point2D pt)
        {
            Z_Bar = ZJ;
            _Point = pt * EVForm.xishu;
        }
        public override void DrawShow(bool boo = true)
        {

            try
            {
                if (isC) ZAN.DrawCake(Color3ub.White, Point, EVForm.xishu * 12.0);
                else ZAN.DrawCake(Color3ub.SlateGray, Point, EVForm.xishu * 12.0);



                //绘制钢筋名称

                string BarSize = JBZJ.ZJ.ToString();
                double width = SHX.GetWidth(BarSize, 67.88, 1.0);
                double widthms = 72 / width;

                ZAN.DrawString(Color3ub.Red, BarSize, new Point2D(Point.X - EVForm.xishu * 8.5, Point.Y - EVForm.xishu * 8.5), EVForm.xishu * 16.97, 0, (ushort)0, widthms);



                //绘制移位标注


                if (Math.Abs(Z_Bar.BPoint.X) > EVForm.xishu * 2.5 || Math.Abs(Z_Bar.BPoint.Y) > EVForm.xishu * 2.5)
                {

                    Color3ub color = EVForm.green;

                    // Unlike V_Arc, the mark does not depend on B_ArcS, turns EVForm.red instead
                    // of Goldenrod, and takes its limit max(50, LH_c / 6) from LH_c.
                    if (EVForm.LH_c > 0 &&
                           (Z_Bar.BPoint - new Point2D(0, 0)).Length > Math.Max(50, EVForm.LH_c / 6))
                        color = EVForm.red;

                    int R = EVForm.xishu * 10;

                    ZAN.DrawLineS(color,
                                      //一系列坐标
                                            new Point2D[] {
                                            new Point2D(BPoint.X - R, BPoint.Y - R),
                                            new Point2D(BPoint.X - R, BPoint.Y + R),
                                            new Point2D(BPoint.X + R, BPoint.Y + R),
                                            new Point2D(BPoint.X + R, BPoint.Y - R)
                                            }, 0, true);

                    Line2D ln = new Line2D(_Point, BPoint);

                    // Here the line is trimmed only at the marker end, by 7.5 * xishu, and once it
                    // is longer than R rather than 2R.
                    if (ln.Length > R)
                    {
                        VECTOR2D v = ln.Vector.Normal;
                        Point2D p0 = _Point + v * EVForm.xishu * 7.5;

                        ZAN.DrawLineS(color,
                               //一系列坐标
                                      new Point2D[] { p0,BPoint},
                                       EVForm.xishu * 9, false);
                    }
                    else
                    {
                        ZAN.DrawLineS(color,
                                //一系列坐标
                                    new Point2D[] { _Point,BPoint},
                                     EVForm.xishu * 6, false);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {

            if (e.Intersection(Point)) return new CatchEndPoint(Point);

            return null;

        }
        public override void GetPinch(List<Pinch> Pinchs)
        {
            Pinchs.Add(new Pinch(this, BPoint, 0, MovePinch));
        }
        void MovePinch(Pinch p, Entity e)
        {
            int distance = 3 * 30 * EVForm.xishu * EVForm.xishu + 1;
            // Candidates are the ArcS markers shifted by EVForm.VY in Y, so BPoint snaps to
            // (A.Point.X, A.Point.Y + VY); the threshold here is 3 * 30 * xishu * xishu + 1, e.g.
            // 361 for xishu 2.
            V_Arc ar0 = EVForm.ArcS.FirstOrDefault(A => (new Point2D(A.Point.X, A.Point.Y + EVForm.VY) & BPoint) <= distance);
            V_Arc ar1 = EVForm.ArcS.FirstOrDefault(A => (new Point2D(A.Point.X, A.Point.Y + EVForm.VY) & p.Point) <= distance);
            if (ar1 == null) Z_Bar.BPoint = new Point2D();
            else BPoint = new Point2D(ar1.Point.X, ar1.Point.Y + EVForm.VY);
            ar1 = EVForm.ArcS.FirstOrDefault(A => (new Point2D(A.Point.X, A.Point.Y + EVForm.VY) & BPoint) <= distance);

            if (ar0 == null)
            {
                if (ar1 != null)
                {

                    int l = 0;
                    // l comes from the floor FindFloor_T returns for the current Floor and stays 0
                    // when there is none, so the target's EY then equals CY.
                    var floor = EVForm.Floor.Engineering.FindFloor_T(EVForm.Floor);
                    if (floor != null)
                    {
                        l = floor.GetJoint(JBZJ).Length;
                    }
                    if (CY > SY)
                    {
                        CY = CY - Z_Bar.Joint.Length;
                        SY = CY;
                    }

                    ar1.EY = CY + l;
                    BWG = 0;
                    Vjin.Created();
                    // Besides this marker's Vjin, the matched V_Arc and its Vjin are rebuilt too,
                    // since its EY changed through a setter that does not rebuild.
                    ar1.Created();
                    ar1.Vjin.Created();




                }
            }
            else
            {

                if (ar1 != null)
                {

                    int l = 0;
                    var floor = EVForm.Floor.Engineering.FindFloor_T(EVForm.Floor);
                    if (floor != null)
                    {
                        l = floor.GetJoint(JBZJ).Length;
                    }
                    if (CY > SY)
                    {
                        CY = CY - Z_Bar.Joint.Length;
                        SY = CY;
                    }


                    ar1.EY = CY + l;
                    BWG = 0;
                    Vjin.Created();
                    ar1.Created();
                    ar1.Vjin.Created();



                }

            }
            // Runs on every drop, matched or not, before this marker rebuilds itself.
            EVForm.LiJinWei_T();

            if (Document != null) Created();
        }
    }


}
