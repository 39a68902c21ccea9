using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bamboo;

namespace Cherry
{
    /// <summary>
    /// 图纸控件：保存图元，把鼠标键盘交给当前工具，负责选择、夹点、捕捉与视图缩放
    /// </summary>
    public class Drawing : UserControl
    {
        EntityCollection entities = new EntityCollection();
        /// <summary>图元集合</summary>
        public EntityCollection Blocks { get { return entities; } }
        List<Entity> selections = new List<Entity>();
        /// <summary>选择集（置 null 即清空选择）</summary>
        public List<Entity> Selections { get { return selections; } set { if (value == null) ClearSelect(); else selections = value; } }
        /// <summary>正在绘制的临时图元</summary>
        public Entity DrawEntity;
        public List<Pinch> Pinchs = new List<Pinch>();
        public List<Pinch> SelePinchS = new List<Pinch>();
        /// <summary>绘图前、后回调</summary>
        public Action<Drawing> StartDraw;
        public Action<Drawing> EndDraw;
        /// <summary>特征点捕捉方法（null 时用图元自身的端点、最近点捕捉）</summary>
        public Func<Box2D, Point2D, CatchPt> FindPointFunc;
        /// <summary>双击处的文本编辑框（没有时由选中的图元 GetTextBox 给出）</summary>
        public Func<Point2D, TextBox> GetTextBox;
        public CatchPt CatchPoint;
        /// <summary>基点（正交、对齐参照）</summary>
        public CatchPt SangPoint;
        public string CoomString = "";
        /// <summary>命令行上正在键入的文字（回车交给当前工具的 InputEvent）</summary>
        public string InputString = "";
        public int CursorV = 1;
        public bool ShowType = false;
        public bool Record_Allow = true;
        public double ALIGNMENT = 10;
        public double SELESIZE = 5;
        public double Ortho3D_Angle_X, Ortho3D_Angle_Y, Ortho3D_Angle_Z;
        public System.Drawing.Point MousePoint2;
        public OpenGLV.GLCamera Camera = new OpenGLV.GLCamera();
        /// <summary>每像素代表的图纸长度</summary>
        public double ZoomNum = 1;
        /// <summary>视图中心</summary>
        public Point2D ViewCenter = new Point2D();
        public Point2D MousePoint = new Point2D();

        ToolBase tool, upTool;
        /// <summary>默认工具（Tool 置空时回到它）</summary>
        public ToolBase UpTool
        {
            get { return upTool; }
            // Setting UpTool while no tool is active makes it current at once, because a null Tool
            // falls back to upTool.
            set { upTool = value; if (tool == null) Tool = null; }
        }
        /// <summary>当前工具</summary>
        public ToolBase Tool
        {
            get { return tool; }
            set
            {
                // Every assignment, even of the same tool, sets Doc and calls Initialization
                // again.
                tool = value ?? upTool;
                // 换工具即清除正在绘制的对象
                DrawEntity = null;
                if (tool != null) { tool.Doc = this; tool.Initialization(); }
            }
        }

        public Drawing()
        {
            DoubleBuffered = true;
            BackColor = System.Drawing.Color.Black;
        }

        /// <summary>当前视口范围</summary>
        public Box2D DrawBox
        {
            get
            {
                // ZoomNum is drawing units per pixel: an 800-pixel width at 0.5 gives a half-width
                // of 200.
                double w = Width * ZoomNum / 2, h = Height * ZoomNum / 2;
                return new Box2D(ViewCenter.X - w, ViewCenter.Y - h, ViewCenter.X + w, ViewCenter.Y + h);
            }
        }
        /// <summary>屏幕点到图纸点</summary>
        public Point2D ScreenToModel(int x, int y)
        {
            // Screen Y grows downwards and model Y grows upwards. With an 800×600 control, centre
            // (0,0) and zoom 2, pixel (500,100) maps to (200,400).
            return new Point2D(ViewCenter.X + (x - Width / 2.0) * ZoomNum, ViewCenter.Y - (y - Height / 2.0) * ZoomNum);
        }
        /// <summary>图纸点到屏幕点</summary>
        public System.Drawing.Point ModeFormPoint(Point3D p)
        {
            // The inverse of ScreenToModel, truncated to int; Z is ignored.
            return new System.Drawing.Point((int)(Width / 2.0 + (p.X - ViewCenter.X) / ZoomNum), (int)(Height / 2.0 - (p.Y - ViewCenter.Y) / ZoomNum));
        }
        /// <summary>鼠标处的图纸点（未捕捉）</summary>
        public Point2D FindMousePoint
        {
            get { var p = PointToClient(Cursor.Position); return ScreenToModel(p.X, p.Y); }
        }
        /// <summary>鼠标处的拾取框</summary>
        public Box2D MouseBox
        {
            // SELESIZE is in pixels, so the pick box keeps its screen size at any zoom.
            get { Point2D p = FindMousePoint; double s = SELESIZE * ZoomNum; return new Box2D(p.X - s, p.Y - s, p.X + s, p.Y + s); }
        }
        /// <summary>更新 MousePoint：先捕捉特征点，其次用鼠标点</summary>
        public void FindPoint()
        {
            Point2D p = FindMousePoint;
            Box2D e = MouseBox;
            CatchPoint = null;
            // When set, the custom function replaces the default search; its null result is not
            // followed by the entity search.
            if (FindPointFunc != null) CatchPoint = FindPointFunc(e, p);
            else
                foreach (Entity en in entities)
                {
                    // Within one entity, an end catch beats a nearest catch; across entities, the
                    // first in collection order wins.
                    CatchPoint = en.FindEndCatch(e, p) ?? en.FindLatelyCatch(e, p);
                    if (CatchPoint != null) break;
                }
            MousePoint = CatchPoint != null ? CatchPoint.Point : p;
        }
        /// <summary>把光标移到图纸点</summary>
        public void SetMousePosition(Point2D p)
        {
            Cursor.Position = PointToScreen(ModeFormPoint(p));
        }

        public void AddEntity(Entity e)
        {
            if (e == null) return;
            e.Document = this;
            entities.Add(e);
        }
        /// <summary>
        /// The sequence is copied first, so a query over Blocks can be passed without changing the
        /// list while it is being enumerated.
        /// </summary>
        public void AddEntity(IEnumerable<Entity> es) { foreach (Entity e in es.ToList()) AddEntity(e); }
        public void Remove(Entity e)
        {
            entities.Remove(e);
            e.Document = null;
        }
        public void Clear()
        {
            foreach (Entity e in entities) e.Document = null;
            entities.Clear();
            // The selection list is replaced, so lists held earlier keep their old entries.
            selections = new List<Entity>();
            Pinchs.Clear();
        }
        /// <summary>用一组图元替换图纸内容</summary>
        public void InFile(IEnumerable<Entity> es)
        {
            Clear();
            foreach (Entity e in es) AddEntity(e);
        }
        public List<T> OfType<T>() { return entities.OfType<T>().ToList(); }
        public Entity First(Func<Entity, bool> f) { return entities.FirstOrDefault(f); }
        public List<Entity> ToList() { return entities.ToList(); }
        public int Count { get { return entities.Count; } }
        public Entity this[int i] { get { return entities[i]; } }

        /// <summary>选择集的第一个</summary>
        public Entity FistSelect { get { return Selections != null && Selections.Count > 0 ? Selections[0] : null; } }

        /// <summary>点选：返回鼠标处的图元</summary>
        public Entity AloneSelect(int x, int y, bool clear = true, bool add = true, Func<Entity, bool> filter = null)
        {
            Point2D p = ScreenToModel(x, y);
            double s = SELESIZE * ZoomNum;
            Box2D e = new Box2D(p.X - s, p.Y - s, p.X + s, p.Y + s);
            // With clear false, the click adds to the current selection.
            if (clear || Selections == null) ClearSelect();
            // LastOrDefault picks the entity added last, which OnPaint draws on top.
            Entity hit = entities.LastOrDefault(m => (filter == null || filter(m)) && m.GridPick(e));
            if (hit != null && add)
            {
                if (!Selections.Contains(hit)) Selections.Add(hit);
                hit.isSelected = true;
            }
            // Pinches are rebuilt even when nothing is hit, so a clearing click also removes them.
            UpdatePinch();
            return hit;
        }
        /// <summary>框选</summary>
        public void BoxSelect(Box2D e, bool clear = true, bool inside = false, Func<Entity, bool> filter = null)
        {
            if (clear || Selections == null) ClearSelect();
            foreach (Entity m in entities)
            {
                if (filter != null && !filter(m)) continue;
                if (inside ? m.LBoxSelect(e) : m.Select(e))
                {
                    if (!Selections.Contains(m)) Selections.Add(m);
                    m.isSelected = true;
                }
            }
            UpdatePinch();
        }
        void ClearSelect()
        {
            foreach (Entity m in entities) m.isSelected = false;
            selections = new List<Entity>();
        }
        /// <summary>重新收集选择集的夹点</summary>
        public void UpdatePinch()
        {
            Pinchs.Clear();
            if (Selections == null) return;
            foreach (Entity m in Selections) m.GetPinch(Pinchs);
        }
        /// <summary>鼠标处的夹点进入 SelePinchS</summary>
        public void SelectPinch()
        {
            Box2D e = MouseBox;
            // Replaced by every pinch under the mouse box; OnMouseUp empties it.
            SelePinchS = Pinchs.Where(p => e.Intersection(p.Point)).ToList();
        }

        /// <summary>显示全部图元</summary>
        public void ShowAll()
        {
            Box2D b = null;
            // null and all-zero boxes are skipped.
            foreach (Entity e in entities) { Box2D d = e.DBox(); if (d != null && !d.IsEmpty) b = b + d; }
            if (b != null) ShowAll(b);
        }
        public void ShowAll(Box2D b)
        {
            ViewCenter = b.Center;
            // Clamped to 1 pixel so that a collapsed control does not cause division by zero.
            double w = Math.Max(Width, 1), h = Math.Max(Height, 1);
            // Fits the larger ratio: a 1000×500 box on 800×600 gives max(1.25, 0.83) = 1.25. The
            // 1e-3 floor keeps a single point from giving zoom 0, which ModeFormPoint would divide
            // by.
            ZoomNum = Math.Max(Math.Max(b.Width / w, b.Height / h), 1e-3);
            DPaint();
        }
        /// <summary>在图纸范围 box 处建一个文本编辑框（离开时移去）</summary>
        public TextBox CreateTextBox(Box2D box, double h, string text, bool multi = false)
        {
            // The screen's top-left comes from (X1,Y2) because Y is flipped.
            var p1 = ModeFormPoint(new Point3D(box.X1, box.Y2, 0));
            var p2 = ModeFormPoint(new Point3D(box.X2, box.Y1, 0));
            TextBox t = new TextBox { Text = text, Multiline = multi, Location = p1 };
            // At least 40×20 pixels, so a tiny box still gives a usable editor.
            t.Size = new System.Drawing.Size(Math.Max(p2.X - p1.X, 40), Math.Max(p2.Y - p1.Y, 20));
            Controls.Add(t);
            // Removal is queued to run after the Leave event finishes rather than inside it.
            t.Leave += (s, e) => BeginInvoke((Action)(() => { Controls.Remove(t); DPaint(); }));
            t.Focus();
            return t;
        }
        /// <summary>重绘</summary>
        public void DPaint() { Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Set before any DrawShow and cleared once painting ends.
            ZAN.Target = this; ZAN.G = e.Graphics;
            StartDraw?.Invoke(this);
            // Drawn from a copy, in collection order, so later entities land on top.
            foreach (Entity m in entities.ToList()) m.DrawShow(m.isSelected);
            DrawEntity?.DrawShow(false);
            EndDraw?.Invoke(this);
            // 命令行：提示与键入的文字
            using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.LightGray))
                e.Graphics.DrawString(CoomString + "  " + InputString, Font, b, 4, Height - Font.Height - 4);
            ZAN.G = null;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes focus so that key events reach this control and its tool.
            Focus();
            if (tool == null) return;
            if (e.Button == MouseButtons.Left) tool.LMouseDown(e.X, e.Y);
            else if (e.Button == MouseButtons.Right) tool.RMouseDown(e.X, e.Y);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MousePoint2 = e.Location;
            // 工具读取的 MousePoint 随鼠标更新（含捕捉）
            FindPoint();
            tool?.MouseMove(e.X, e.Y);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            tool?.MouseUp(e.X, e.Y);
            // 松开鼠标即放下拖动的夹点
            SelePinchS.Clear();
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Point2D p = ScreenToModel(e.X, e.Y);
            // 0.8 × 1.25 = 1, so one wheel step each way restores the zoom.
            double k = e.Delta > 0 ? 0.8 : 1.25;
            ZoomNum *= k;
            // Keeps the model point under the cursor fixed: p (10,0), centre (0,0) and k 0.8 give
            // a new centre of (2,0).
            ViewCenter = p + (ViewCenter - p) * k;
            DPaint();
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Enter on an empty line goes to the tool's KeyDown instead.
            if (e.KeyCode == Keys.Enter && InputString != "")
            {
                string s = InputString;
                // Cleared before InputEvent, so the tool may set new text.
                InputString = "";
                tool?.InputEvent(s);
                DPaint();
                return;
            }
            if (e.KeyCode == Keys.Back && InputString != "") { InputString = InputString.Substring(0, InputString.Length - 1); DPaint(); return; }
            tool?.KeyDown(e);
        }
        /// <summary>方向键交给工具（放置柱的镜像），不用来切换焦点</summary>
        protected override bool IsInputKey(Keys k) { return (k & Keys.KeyCode) >= Keys.Left && (k & Keys.KeyCode) <= Keys.Down || base.IsInputKey(k); }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // A space on an empty line is not typed.
            if (!char.IsControl(e.KeyChar) && !(e.KeyChar == ' ' && InputString == "")) { InputString += e.KeyChar; DPaint(); }
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // The control's own callback goes first; when it is null or returns null, the first
            // selected entity gives the editor.
            if (GetTextBox?.Invoke(ScreenToModel(e.X, e.Y)) == null) FistSelect?.GetTextBox();
        }
    }
}

namespace Cherry
{
    /// <summary>图纸的图元集合</summary>
    public class EntityCollection : List<Entity>
    {
        public List<Entity> Blocks { get { return this; } }
    }
}
