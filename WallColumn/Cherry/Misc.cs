// Part of the Cherry drawing library written for the build. Its UGL class (3-D bar solids) is a renderer stand-in: its draw methods draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bamboo;

namespace Cherry
{
    /// <summary>夹点：拖动时调用 Operation(夹点, 图元)</summary>
    public class Pinch
    {
        public Entity Entity;
        Point2D point;
        /// <summary>夹点位置（拖动时改变，即调用 Operation）</summary>
        public Point2D Point { get { return point; } set { point = value; Run(); } }
        public int ID;
        public Action<Pinch, Entity> Operation;
        /// <summary>夹点名称</summary>
        public string N = "";
        /// <summary>
        /// Point is set before Operation, so the setter's Run finds Operation still null and no
        /// handler fires during construction. The same holds for the other constructor.
        /// </summary>
        public Pinch(Entity e, Point2D p, int id, Action<Pinch, Entity> op) { Entity = e; Point = p; ID = id; Operation = op; }
        public Pinch(Entity e, Point2D p, string n, Action<Pinch, Entity> op) { Entity = e; Point = p; N = n; Operation = op; }
        public double X { get { return Point.X; } }
        public double Y { get { return Point.Y; } }
        /// <summary>执行夹点拖动</summary>
        public void Run() { Operation?.Invoke(this, Entity); }
    }

    /// <summary>捕捉到的特征点</summary>
    public class CatchPt
    {
        public Point2D Point;
        public string Name = "";
        public CatchPt(Point2D p) { Point = p; }
        public CatchPt(Point2D p, string name) { Point = p; Name = name; }
        /// <summary>平移</summary>
        public void Move(Point2D d) { Point += d; }
    }
    /// <summary>垂足捕捉</summary>
    public class CatchVertical : CatchPt { public CatchVertical(Point2D p) : base(p, "垂足") { } }
    /// <summary>中点捕捉</summary>
    public class CatchMidpoint : CatchPt { public CatchMidpoint(Point2D p) : base(p, "中点") { } }
    /// <summary>端点捕捉</summary>
    public class CatchEndPoint : CatchPt { public CatchEndPoint(Point2D p) : base(p, "端点") { } }
    /// <summary>最近点捕捉</summary>
    public class CatchLatelyPoint : CatchPt { public CatchLatelyPoint(Point2D p) : base(p, "最近点") { } }

    /// <summary>光标类型</summary>
    public static class CursorV
    {
        public const int 十字光标 = 2;
    }

    /// <summary>线段相交关系（Line2D.Intersect 的结果）</summary>
    public static class InterType
    {
        public const int 不相交 = 0;
        public const int 平行 = 1;
        /// <summary>
        /// Intersect callers test for 相交 only, so parallel segments never count as a hit.
        /// </summary>
        public const int 相交 = 2;
    }

    /// <summary>几何工具</summary>
    public static class RLibrary
    {
        /// <summary>点关于直线的镜像</summary>
        public static Point2D Mirror(Point2D p, Line2D L) { return p.Mirror(L); }
        /// <summary>折线在 b 处的夹角（弧度，0 到 π）</summary>
        public static double ClipAngle(Point2D a, Point2D b, Point2D c)
        {
            // For example, a=(1,0), b=(0,0), c=(0,1) gives 0 and π/2, so the angle is π/2.
            double a1 = Math.Atan2(a.Y - b.Y, a.X - b.X), a2 = Math.Atan2(c.Y - b.Y, c.X - b.X);
            double d = Math.Abs(a1 - a2);
            // An Atan2 difference can reach 2π, so above π the smaller turn is taken: 170° and
            // -170° differ by 340°, giving 20°.
            return d > Math.PI ? 2 * Math.PI - d : d;
        }
    }

    /// <summary>输入一个数值的对话框</summary>
    public class InputBox : Form
    {
        TextBox text = new TextBox();
        public InputBox()
        {
            Text = "输入";
            Size = new System.Drawing.Size(260, 110);
            StartPosition = FormStartPosition.CenterParent;
            text.SetBounds(10, 10, 220, 20);
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK };
            ok.SetBounds(150, 40, 80, 24);
            Controls.Add(text); Controls.Add(ok);
            AcceptButton = ok;
        }
        public double Value
        {
            // Text that does not parse, including empty text, reads as 0. Parsing and the setter's
            // ToString both use the current culture, so a value that is set reads back.
            get { double v; return double.TryParse(text.Text, out v) ? v : 0; }
            set { text.Text = value.ToString(); }
        }
    }
}

namespace Cherry
{
    /// <summary>
    /// 线性标注：点两点，命令行显示两点的水平或竖直距离
    /// </summary>
    public class ToolDimlinear : ToolBase
    {
        bool vertical;
        Point2D first;
        bool started;
        public ToolDimlinear(bool vertical) { this.vertical = vertical; }
        /// <summary>
        /// While started is false, the next left click takes the first point.
        /// </summary>
        public override void Initialization() { started = false; Doc.DrawEntity = null; Doc.CoomString = "标注第一点"; }
        public override void LMouseDown(int x, int y)
        {
            Doc.FindPoint();
            // The first click only fixes the start and shows a zero-length rubber line that
            // MouseMove stretches.
            if (!started) { first = Doc.MousePoint; started = true; Doc.DrawEntity = new DBLine(first, first); Doc.CoomString = "标注第二点"; return; }
            Point2D p = Doc.MousePoint;
            // Only one axis counts: first (0,0) and second (30,40) give 30, or 40 when vertical.
            double d = vertical ? Math.Abs(p.Y - first.Y) : Math.Abs(p.X - first.X);
            Doc.CoomString = "距离：" + Math.Round(d, 1);
            Doc.DrawEntity = null;
            // The tool goes back to waiting for a first point, so it can measure again without
            // being restarted.
            started = false;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.FindPoint();
            // The end only moves while a rubber line exists, that is, between the two clicks.
            if (Doc.DrawEntity is DBLine) (Doc.DrawEntity as DBLine).EndPoint = Doc.MousePoint;
            Doc.DPaint();
        }
        /// <summary>
        /// A right click drops the rubber line and leaves the tool.
        /// </summary>
        public override void RMouseDown(int x, int y) { Doc.DrawEntity = null; Doc.Tool = null; Doc.DPaint(); }
    }

    /// <summary>三维实体绘制（OpenGL，替身：不绘制）</summary>
    public static class UGL
    {
        public static void DrawSteel(Color3ub c, System.Collections.Generic.IList<Point3D> ps, double w) { }
        public static void DrawSteel(Color3ub c, System.Collections.Generic.IList<Point2D> ps, double w) { }
        public static void Cylinder(Color3ub c, Point3D a, params object[] args) { }
        public static void DrawCylinderPolyline(Point3D[] ps, double r, double w) { }
        public static void DrawGuJing(System.Collections.Generic.IList<Point3D> ps, int n, double r, double pr) { }
        public static void DrawLaGou(Point3D a, Point3D b, VECTOR3D v, int n, double r, double pr) { }
        public static void DrawTorus(Color3ub c, double r, double w, int n1, int n2) { }
    }

    /// <summary>角度换算</summary>
    public static class EvmeFen
    {
        /// <summary>弧度转度</summary>
        public static double ToDu(double a) { return a * 180 / Math.PI; }
    }
}
