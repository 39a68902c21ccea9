/*
 * Places column bars at equal spacing between two picked points. The first left click anchors a
 * rubber-band line that MouseMove stretches. The second click hands that line to FindAll, which
 * snaps its ends to nearby Z_Bar entities, removes bars lying along it and adds evenly spaced new
 * ones. The bar text is kept on the owning form, so typed input carries across tools.
 */
using Bamboo;
using Cherry;
using Enchor;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WallColumn
{
    /// <summary>
    /// 柱筋均布
    /// </summary>
    public class 柱筋均布 : ToolBase
    {
        Form DF;

        public 柱筋均布(Form df)
        {
            DF = null;
            DF = df;
        }
        /// <summary>
        /// Forwards to the owning form, which must be a DaYanForm or a FormDaYanEdit; any other
        /// form type falls into the FormDaYanEdit branch.
        /// </summary>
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
            Doc.CoomString = "请选择两根钢筋点： " + JBZJString;
        }

        public override void LMouseDown(int x, int y)
        {
            // With no pending line this is the first point, so a zero-length line with LineStipple
            // 1 is anchored at the snapped point for MouseMove to stretch.
            if (Doc.DrawEntity == null)
            {
                Point2D p = Doc.FindMousePoint;
                DBLine l = new DBLine(p, p);
                l.LineStipple = 1;
                Doc.DrawEntity = l;
                Doc.SangPoint = new CatchPt(p, "");
                Doc.CoomString = "请选择第二个钢筋点： " + JBZJString;
            }
            else
            {
                // FindAll reads the pending line from DrawEntity, so it must run before DrawEntity
                // is cleared.
                FindAll();
                Doc.DrawEntity = null;
                Doc.CoomString = "按照底筋顺序均布钢筋 ： " + JBZJString;
            }
        }

        public override void RMouseDown(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                Doc.DrawEntity = null;
                Doc.CoomString = "请选择第一个钢筋点： ";
            }
            else { Doc.Tool = null; Doc.DPaint(); }
        }

        public override void MouseMove(int x, int y)
        {
            Doc.FindPoint();
            Point2D p = Doc.MousePoint;
            if (Doc.DrawEntity != null) (Doc.DrawEntity as DBLine).EndPoint = p;
            Doc.DPaint();
        }

        public override void InputEvent(string e)
        {
            JBZJString = e;
            string str = Doc.DrawEntity == null ? "请选择第一个钢筋点： " : "请选择第二个钢筋点： ";
            Doc.CoomString = str + JBZJString;
        }

        void FindAll()
        {
            SL_JB_ZJ jZ = JBZJString;
            // A zero count or zero diameter leaves the drawing unchanged.
            if (jZ.SL == 0 || jZ.ZJ == 0) return;
            DBLine l = (DBLine)Doc.DrawEntity;
            Line2D lin = l.Line;

            List<Z_Bar> zs = Doc.OfType<Z_Bar>();
            // An end within the 12*12 limit of an existing bar snaps to that bar; otherwise the
            // raw picked point is used.
            Z_Bar zs1 = zs.FirstOrDefault(a => (a.Point & lin.StartPoint) <= 12 * 12);
            Z_Bar zs2 = zs.FirstOrDefault(a => (a.Point & lin.EndPoint) <= 12 * 12);

            Point2D pt1 = zs1 == null ? lin.StartPoint : zs1.Point;
            Point2D pt2 = zs2 == null ? lin.EndPoint : zs2.Point;
            double L = pt1 | pt2;//两钢筋间的长度
            if (L < 100) return;
            // The span is split into SL+1 gaps. For example, L=1000 with SL=4 gives X=200 and new
            // bars at 200, 400, 600 and 800; the L-10 bound stops the loop before it reaches the
            // far end.
            double X = L / (jZ.SL + 1);//两钢筋间均布间距
            if (L < 50) return;
            lin = new Line2D(pt1, pt2);//变换起点终点
            // Snapped end bars are taken out of the list so the clearing step below keeps them in
            // the drawing.
            if (zs1 != null) zs.Remove(zs1);//删除按照定位的钢筋
            if (zs2 != null) zs.Remove(zs2);
            zs = zs.Where(a => lin.Intersect(a.Point, 12)).ToList();//删除中间部分钢筋
            for (int i = 0; i < zs.Count; i++) Doc.Remove(zs[i]);//删除中间部分钢筋
            double[] sc = lin.SinCos();
            double X1 = X;
            while (X1 < L - 10)
            {
                // sc[1] scales the X step and sc[0] the Y step along the line from pt1.
                Point2D p = new Point2D(pt1.X + X1 * sc[1], pt1.Y + X1 * sc[0]);
                AddEntity(new Z_Bar(jZ.ToString(), p));
                X1 += X;
            }
            // An end that snapped to no bar gets a new one, so both ends carry a bar after a run.
            if (zs1 == null) AddEntity(new Z_Bar(jZ.ToString(), pt1));//保留按照定位的钢筋，并布筋计数
            if (zs2 == null) AddEntity(new Z_Bar(jZ.ToString(), pt2));//保留按照定位的钢筋，并布筋计数
            if (DF is DaYanForm) (DF as DaYanForm).InsertArc();
            else (DF as FormDaYanEdit).InsertArc();

        }
    }
}
