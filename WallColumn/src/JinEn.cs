/*
 * ZuJinLineS is a drawable entity made of two ZuJinLine columns, JIN_B at X and JIN_T at X+1000,
 * that share one diameter spec and carry a label below them. It is built either from a floor list,
 * placing joint points at each floor's elevations, or from the XML that its own ToString produces.
 * It draws, hit-tests, offers in-place text editing of lines and label, and emits command text for
 * export. ZuJinLinePoint is a small value type for one joint position: its Y, JointType and
 * length, with a "type,length,Y" string form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Bamboo;
using Cherry;
using Enchor;
using System.Windows.Forms;

namespace WallColumn
{
    //连接关系
    public class ZuJinLineS : Entity
    {
        public Enchor.JB_ZJ _JBZJ;
        double _X;
        public ZuJinLine JIN_B;
        public ZuJinLine JIN_T;
        /// <summary>
        /// Both setters call Created(); constructors write the backing fields directly and so skip
        /// it.
        /// </summary>
        public Enchor.JB_ZJ JBZJ { get { return _JBZJ; } set { _JBZJ = value; Created(); } }
        public double X { get { return _X; } set { _X = value; Created(); } }
        public double Bottom { get { return Math.Min(JIN_B.Bottom, JIN_T.Bottom); } }
        public double Top { get { return Math.Max(JIN_B.Top, JIN_T.Top); } }
        public override Box2D DBox()
        {
            Box2D b1 = JIN_B.DBox();
            Box2D b2 = JIN_T.DBox();
            // The box extends 450 below the lowest bottom so it includes the label drawn at
            // Bottom-450.
            return new Box2D(Math.Min(b1.X1, b2.X1), Math.Min(JIN_B.Bottom, JIN_T.Bottom) - 450, Math.Max(b1.X2, b2.X2), Math.Max(b1.Y2, b2.Y2));
        }

        /// <summary>
        /// lisF must hold at least one floor. One Joint is reused: JointLen fills its Length per
        /// floor by ref, and the final point takes the last floor's length. For a single floor with
        /// SBGAO 0, CENGAO 3 and h 50, the points run from -1000 through the floor's JD offsets to
        /// 2950. Both lists share the first and last points.
        /// </summary>
        public ZuJinLineS(double x, List<Floor> lisF, Enchor.JB_ZJ jb, JointType jt)
        {
            _X = x;
            List<ZuJinLinePoint> lisB = new List<ZuJinLinePoint>();
            List<ZuJinLinePoint> lisT = new List<ZuJinLinePoint>();
            Joint jd = new Joint(jt, 0);
            lisF[0].JointLen(jb, ref jd);
            ZuJinLinePoint D = new ZuJinLinePoint(lisF[0].SBGAO * 1000 - 1000, jt, jd.Length);//从第一层的标高-1米
            lisB.Add(D);
            lisT.Add(D);
            for (int i = 0; i < lisF.Count; i++)
            {
                lisF[i].JointLen(jb, ref jd);
                // The bottom line uses each floor's JD2 offset, and the top line uses JD1.
                ZuJinLinePoint B = new ZuJinLinePoint(lisF[i].SBGAO * 1000 + lisF[i].JD2, jt, jd.Length);//添加绑扎搭接的标高
                ZuJinLinePoint T = new ZuJinLinePoint(lisF[i].SBGAO * 1000 + lisF[i].JD1, jt, jd.Length);//添加绑扎搭接的标高
                lisB.Add(B);
                lisT.Add(T);
            }

            int h = WallData.Engineering.Setting.Bf3;
            if (h <= 0) h = 50;//最级层的梁底负50毫米
            D = new ZuJinLinePoint((lisF.Last().SBGAO + lisF.Last().CENGAO) * 1000 - h, jt, jd.Length);
            lisB.Add(D);
            lisT.Add(D);
            // Created is passed in so edits inside either line notify this entity.
            JIN_B = new ZuJinLine(0, lisB, Created);
            JIN_T = new ZuJinLine(1000, lisT, Created);
            JIN_T.isC = true;
            _JBZJ = jb;
        }
        /// <summary>
        /// JIN_B and JIN_T are assigned only when at least two child nodes exist: the first child
        /// is the bottom line and the second the top. Created is wired afterwards because the XML
        /// constructor cannot receive it.
        /// </summary>
        public ZuJinLineS(XmlNode Node)
        {
            _X = ZAN.AttrVal<double>(Node, "X"); _JBZJ = (Enchor.JB_ZJ)ZAN.AttrVal<string>(Node, "J");
            if (!Node.HasChildNodes) return;
            XmlNodeList nodeList = Node.ChildNodes;
            if (nodeList.Count > 1)
            {
                JIN_B = new ZuJinLine(nodeList[0]); JIN_B.Created = Created;
                JIN_T = new ZuJinLine(nodeList[1]); JIN_T.Created = Created;
            }
        }
        public override string ToString()
        {
            // Output is what the XmlNode constructor reads back: attributes X and J, then the two
            // lines' own text as children.
            string txt = @"<WallColumn.ZuJinLineS X=""{0}"" J=""{1}"">{2}{3}</WallColumn.ZuJinLineS>";
            return string.Format(txt, X, JBZJ, JIN_B, JIN_T);
        }
        public override void DrawShow(bool boo = true)
        {
            // Line positions are refreshed on every draw, so changing X moves both lines without
            // rebuilding them.
            JIN_B.X = X;
            JIN_T.X = X + 1000;
            JIN_B.DrawShow(); JIN_T.DrawShow();
            ZAN.DrawString(Color3ub.Red, _JBZJ.RepString, new Point2D(X + 500, Bottom - 450, 0), 250, 0, 1, 0.7);
        }
        /// <summary>
        /// Rejects bars whose diameter spec differs, then offers the bar to the bottom line and
        /// then the top; the first line to accept it ends the search.
        /// </summary>
        public bool SetZbar(Z_Bar J, double SB, double EB) { if (J.JBZJ != _JBZJ) return false; if (JIN_B.SetZbar(J, SB, EB)) return true; if (JIN_T.SetZbar(J, SB, EB)) return true; return false; }
        public override void GetPinch(List<Pinch> Pinchs)
        { JIN_B.GetPinch(Pinchs); JIN_T.GetPinch(Pinchs); }
        public override bool Select(Box2D e)
        {
            if (JIN_B.Select(e)) return true;
            if (JIN_T.Select(e)) return true;
            double BT = Math.Min(JIN_B.Bottom, JIN_T.Bottom);
            // The label's hit box is centred at X+500 and spans BT-450 to BT-250 vertically. Its
            // width is the text width at the same height (250) and factor (0.7) used by DrawShow.
            double wh = SHX.GetWidth(_JBZJ.RepString, 250, 0.7) / 2;
            Box2D box = new Box2D(X + 500 - wh, BT - 450, X + 500 + wh, BT - 250);
            if (e.Intersection(box)) return true;
            return false;
        }
        /// <summary>
        /// Callback handed to ZuJinLine.GetTextBox: it creates a centred edit box of height H over
        /// box1.
        /// </summary>
        TextBox Func2(int H, string txt, int c, Box2D box1)
        {
            double txtH = H;
            TextBox T = Document.CreateTextBox(box1, txtH, txt);
            if (T != null) T.TextAlign = HorizontalAlignment.Center;
            return T;
        }

        /// <summary>
        /// The order decides which field the mouse edits: bottom line, then top line, then the
        /// diameter label.
        /// </summary>
        public override System.Windows.Forms.TextBox GetTextBox()
        {
            TextBox a = JIN_B.GetTextBox((Point2D)Document.MousePoint, Document.ZoomNum, Func2, hu);
            if (a != null) return a;

            TextBox b = JIN_T.GetTextBox((Point2D)Document.MousePoint, Document.ZoomNum, Func2, hv);
            if (b != null) return b;
            double BT = Math.Min(JIN_B.Bottom, JIN_T.Bottom);
            double wh = SHX.GetWidth(_JBZJ.RepString, 250, 0.7) / 2;
            Box2D box = new Box2D(X + 500 - wh, BT - 450, X + 500 + wh, BT - 250);
            if (box.Intersection((Point2D)Document.MousePoint))
            {
                TextBox T = Document.CreateTextBox(box, 280, _JBZJ.ToString());
                // Only the label box gets the Leave handler; line edits go through the ZuJinLine
                // callbacks.
                if (T != null) { T.Leave += textBox_Leave; T.Tag = 0; T.TextAlign = HorizontalAlignment.Center; }
                return T;
            }
            return null;
        }
        /// <summary>
        /// Text whose parsed diameter is not positive is discarded. Otherwise the value goes
        /// through the JBZJ property, so Created() runs.
        /// </summary>
        void textBox_Leave(object sender, EventArgs e)
        {
            TextBox TB = (TextBox)sender;
            string txt=TB.Text ;
            Enchor.JB_ZJ JZ = new JB_ZJ(txt);
            if (JZ.ZJ > 0)
                JBZJ = JZ;
        }
        public override string LispText(double fx, double fy, string layer)
        {
            string txt = JIN_B.LispText(fx, fy, layer) + JIN_T.LispText(fx, fy, layer);
            // Inserts a block named "DRJZ" plus the label text at the label point shifted by fx,
            // fy, answering the command's next two prompts with 1 and 0.
            string cf = @"-Insert" + '\n' + @"DRJZ{0}" + '\n' + "{1},{2}" + '\n' + "1" + '\n' + "0" + '\n';
            txt += string.Format(cf, _JBZJ.RepString, X + 500 + fx, Bottom - 450 + fy);
            return txt;
        }
        /// <summary>
        /// hu and hv are identical model-to-form converters, one passed for each line.
        /// </summary>
        System.Drawing.Point hu(double a, double b) { return Document.ModeFormPoint(new Point3D(a, b, 0)); }
        System.Drawing.Point hv(double a, double b) { return Document.ModeFormPoint(new Point3D(a, b, 0)); }
    }

    public struct ZuJinLinePoint
    {
        public JointType JType;
        public int Length;
        public double Y;
        /// <summary>
        /// True exactly for the two types whose Length the constructor forces to 0.
        /// </summary>
        public bool isZero { get { return JType == JointType.套筒 || JType == JointType.对焊; } }
        public double Bottom { get { return Y - Length; } }
        public double CY { get { return Y - L2; } }
        /// <summary>
        /// Integer division: Length 501 gives L2 250, so CY is Y-250.
        /// </summary>
        public double L2 { get { return Length / 2; } }
        public ZuJinLinePoint(double y, JointType t = JointType.搭接, int l = 500)
        {
            Y = y;
            JType = t;
            // 套筒 and 对焊 always get length 0, whatever l is passed.
            if (t == JointType.套筒 || t == JointType.对焊) Length = 0;
            else Length = l;
        }
        /// <summary>type,length,Y: the triple ZuJinLine(XmlNode) and ZuJinLinePoint(string) read.</summary>
        public override string ToString() { return (int)JType + "," + Length + "," + Y; }
        /// <summary>
        /// Anything other than exactly three numbers falls back to 搭接, 500, 0. The stored length is
        /// taken as is, with no zeroing by type.
        /// </summary>
        public ZuJinLinePoint(string v)
        {
            double[] A = EString.StrToArr<double>(v);
            if (A.Length == 3)
            {
                JType = (JointType)(int)A[0];
                Length = (int)A[1];
                Y = A[2];
            }
            else
            {
                JType = JointType.搭接;
                Length = 500;
                Y = 0;
            }
        }
        public ZuJinLinePoint SetY(double y) { return new ZuJinLinePoint(y, JType, Length); }
        /// <summary>
        /// Raises Y by Length so the new point's Bottom equals y: Length 500 with SetY2(1000) gives
        /// Y 1500 and Bottom 1000.
        /// </summary>
        public ZuJinLinePoint SetY2(double y) { return new ZuJinLinePoint(y + Length, JType, Length); }
        /// <summary>
        /// Shifts Y only; type and length are kept.
        /// </summary>
        public static ZuJinLinePoint operator +(ZuJinLinePoint p, double v) { return new ZuJinLinePoint(p.Y + v, p.JType, p.Length); }
    }
}
