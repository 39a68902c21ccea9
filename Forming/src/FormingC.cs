/*
 * A Windows Forms drawing canvas that holds a figure collection, paints it through a view
 * transform and routes mouse, keyboard and IME input to the current edit-mode object. Draw renders
 * each frame into a buffered surface in layers: figures, move matrix, grips, jig preview, the
 * moving grip copy, the text edit box, then either the catch marker or the typed-input and result
 * prompt beside the cursor. Selection, grips, jig, text editing, prompt text and catching are
 * shared state that Reduction resets together according to a bit mask. Named commands are stored
 * lowercase and run one at a time on a worker thread that receives a fresh Editor wrapping this
 * control. Adding and removing figures is recorded in the undo list.
 */
using Grand;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Forming
{
    /// <summary>
    /// 绘图区域
    /// </summary>
    public partial class Forming : UserControl
    {
        /// <summary>
        /// View monitor that converts between client pixels and world coordinates and serves as the
        /// drawing surface. Dispose disposes and nulls it, after which Draw returns without
        /// painting.
        /// </summary>
        internal GMonitor Target;
        internal FigureCollection mEntitys;
        /// <summary>
        /// Figures currently selected. ClearSign clears their Selected flag and empties the list,
        /// and ShowGrip builds grips from it.
        /// </summary>
        internal List<Figure> SelectionSet = new List<Figure>();

        /// <summary>
        /// Snapshot of SelectionSet taken by Command before Reduction clears the live selection, so
        /// a command still has the figures that were selected when it started.
        /// </summary>
        internal Figure[] SelectionSet2;             // 选择集

        /// <summary>
        /// Rebuilt from SelectionSet by ShowGrip; GetGrip sets each grip's Entity to the figure it
        /// came from.
        /// </summary>
        internal List<Grip> Grips = new List<Grip>();// 夹点
        /// <summary>
        /// The grip drawn with State 2 in Draw; while it has an Entity2, that figure is drawn as
        /// well in the owner's color.
        /// </summary>
        internal Grip SeleGrip;
        internal Operate mTool;                        // 当前实体编辑模式
        /// <summary>
        /// Preview drawn at the cursor's world point on every Draw; both Reduction and the Tool
        /// setter null it.
        /// </summary>
        internal DrawJig m_Jig;                        //动态绘图
        internal Pointf? StartFindPoint = null;        // 开始查找点
        internal int FindBox = 10;
        /// <summary>
        /// When non-null, Draw shows this marker and its name label instead of the input or result
        /// prompt.
        /// </summary>
        internal CatchPoint CatchPoint;
        internal CatchMaster CatchMaster;
        internal EntityMoveMat entityMove;
        internal SHX.EditTextBox EditTextBox;
        internal RevokeList Revokes;
        /// <summary>
        /// Last mouse-press location. OnMouseMove uses it as the panning reference and as the
        /// origin of the 2-pixel movement threshold.
        /// </summary>
        Point MousePt;
        /// <summary>
        /// Text typed on the canvas; Enter or a right click passes the trimmed text to
        /// mTool.InPutString and clears it.
        /// </summary>
        StringBuilder InPut_String = new StringBuilder(10);
        /// <summary>
        /// 即将删除实体的时候引发调用的事件
        /// </summary>
        public event FormingSoonDeleteEventHandler SoonDeleteEntity;
        /// <summary>
        /// 已将删除实体的时候引发调用的事件
        /// </summary>
        public event FormingFinishDeleteEventHandler FinishDeleteEntity;
        /// <summary>
        /// 查询点击到的图形实体
        /// </summary>
        public event FigureClickEventHandler FigureClickEntity;
        /// <summary>
        /// 点选集被删除
        /// </summary>
        public event SelectionClearEventHandler SelectionClear;
        /// <summary>
        /// Invoked around figure drawing in Draw, and also by GetBound with a MonitorBound, so
        /// whatever these callbacks draw also counts toward the drawing's extents.
        /// </summary>
        public Action<FigureCollection, Monitor> StartDraw;
        public Action<FigureCollection, Monitor> EndDraw;
        /// <summary>
        /// Keys are lowercased and trimmed by AddCommand, and Command normalizes the name the same
        /// way before looking it up.
        /// </summary>
        Dictionary<string, ParameterizedThreadStart> CommandSet = new Dictionary<string, ParameterizedThreadStart>();

        public Forming()
        {
            // SelectOne is set before the design-time check, so the designer also gets this
            // default.
            InitializeComponent();
            SelectOne = false;
            // In the designer the remaining setup is skipped, so Target and mEntitys stay null and
            // OnPaint, Draw and the mouse handlers return early.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;
            // Background erasing is turned off; Draw clears the buffer with BackColor itself, so
            // every pixel is painted once per frame.
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            // Imm32 exists only on Windows; elsewhere (Mono) the control works without IME context.
            try { hIMC = MathUtil.ImmGetContext(Handle); } catch (DllNotFoundException) { }
            Target = new GMonitor();
            mEntitys = new FigureSet();
            // The shared static text type is created only by the first instance that finds it
            // missing.
            if (SHX.TextType.InsideTextType == null)
            {
                SHX.TextType.InsideTextType = new SHX.TextType();
            }
            // Default edit mode; assigning null to Tool later installs a new one of these.
            mTool = new Operate(this);
            entityMove = new EntityMoveMat(this);
            Revokes = new RevokeList(this);
            CatchMaster = new CatchMaster(this);
            InsideTool.Load(this);
            // Registered under "delete" after normalization, so Command("Delete") runs
            // DeleteCommand on a worker thread.
            AddCommand("Delete", new ParameterizedThreadStart(DeleteCommand));
        }

        public bool SelectOne
        {
            get;
            set;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FigureCollection Entitys
        {
            get
            {
                return mEntitys;
            }
            set
            {
                // Order matters: undo history is emptied and the selection, grips, jig, edit box,
                // prompt and catch state are reset before the new collection is stored. The
                // running command is stopped so it does not keep working on the old collection.
                // When Revokes is null, as in the designer, the value is not stored at all.
                Focus();
                if (Revokes == null) return;
                Revokes.PopAll();
                Reduction(CLEARTYPE.ALL);
                if (CatchMaster != null)
                {
                    CatchMaster.End();
                    CatchMaster = new CatchMaster(this);
                }
                if (Command_Thread != null)
                {
                    Command_Thread.Abort();
                    Command_Thread = null;
                }
                mEntitys = value;
            }
        }
        /// <summary>
        /// 右键菜单显示控件
        /// </summary>
        public ToolStripDropDown ToolStrip { get; set; }
        /// <summary>
        /// Reduction after the undo step drops selection, grips and overlays that may point at the
        /// undone state, and then the canvas repaints.
        /// </summary>
        public void Revoke()
        {
            Revokes.Revoke();
            Reduction(CLEARTYPE.ALL);
            Draw();
        }
        public void Redo()
        {
            Revokes.Redo();
            Reduction(CLEARTYPE.ALL);
            Draw();
        }
        private void Forming_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 生成的点选集
        /// </summary>
        [Browsable(false)]
        public Figure[] SelectionSets
        {
            // Returns a copy, so later changes to the selection do not alter an array already
            // handed out.
            get { return SelectionSet.ToArray(); }
        }
        #region 实体存储集成
        /// <summary>
        /// Sets the figure's m_doc back-link and records a one-element addition in the undo list.
        /// Does nothing when Entitys or e is null.
        /// </summary>
        internal void Add(Figure e)
        {
            if (Entitys == null || e == null) return;
            Entitys.Add(e);
            e.m_doc = this;
            Revokes.AddChange(true, new Figure[] { e });
        }
        /// <summary>
        /// The whole list goes to the undo list in one AddChange call; null or empty input is
        /// ignored.
        /// </summary>
        internal void AddRange(IList<Figure> es)
        {
            if (Entitys == null || es == null || es.Count == 0) return;
            Entitys.AddRange(es);
            Revokes.AddChange(true, es);
            foreach (var item in es)
            {
                item.m_doc = this;
            }
        }
        /// <summary>
        /// Resets all interaction state before emptying the collection; nothing is recorded in the
        /// undo list.
        /// </summary>
        public void Clear()
        {
            Reduction(CLEARTYPE.ALL);
            Entitys.Clear();
        }
        public void ForEach(System.Func<Figure, bool> f)
        {
            Entitys.ForEach(f);
        }
        #endregion
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;
            Draw(e.Graphics);
        }
        /// <summary>
        /// Everything is drawn into a buffer allocated for the client rectangle. Reassigning g
        /// makes every later call target that buffer, and Render at the end copies the finished
        /// frame to the screen in a single step.
        /// </summary>
        internal void Draw(Graphics g)
        {
            if (Entitys == null || Target == null) return;

            BufferedGraphics bG = BufferedGraphicsManager.Current.Allocate(g, ClientRectangle);
            var container = bG.Graphics.BeginContainer();
            g = bG.Graphics;

            // The visible world bound spans the world points under the client's top-left and
            // bottom-right pixels and is recomputed on each frame, so pans and zooms are
            // reflected.
            Target.mViewBound = new Boundf(Target.GetPoint(new Point(0, 0)), Target.GetPoint(new Point(this.Width, this.Height)));
            Target.BeginDraw(g);
            Target.Clear(this.BackColor);

            //开始绘制
            if (this.StartDraw != null) this.StartDraw(this.Entitys, Target);
            DrawEntitys(Target);
            if (this.EndDraw != null) this.EndDraw(this.Entitys, Target);

            //画实体移动矩阵
            if (entityMove != null)
            {
                entityMove.Draw(Target);
            }

            //画该拖的线
            if (Grips.Count > 0)
            {
                // Grip pixel positions are computed first. Each grip is then drawn under a
                // transform translated to its pixel, so grips keep a fixed screen size at any
                // zoom.
                Point[] pps = new Point[Grips.Count];
                for (int i = 0; i < Grips.Count; i++)
                {
                    pps[i] = Target.GetFromPoint((Grips[i].Point));
                }
                Grap grap = new Grap(g);
                for (int i = 0; i < Grips.Count; i++)
                {
                    if (SeleGrip != null)
                    {
                        // Only the grip equal to SeleGrip is drawn highlighted with State 2; all
                        // the others use State 0.
                        grap.State = (SeleGrip.Equals(Grips[i]) ? 2 : 0);
                    }
                    else
                    {
                        grap.State = 0;
                    }
                    g.Transform = new Matrix(1f, 0f, 0f, 1f, pps[i].X, pps[i].Y);
                    // Grips whose figure carries the Cancel mode flag are skipped.
                    if ((Grips[i].Entity.m_mode & FigureMode.Cancel) == 0)
                        Grips[i].WorldDraw(grap);
                }
                // BeginDraw is called again on the same Graphics because grip drawing overwrote
                // g.Transform with pixel translations.
                Target.BeginDraw(g);
            }
            //画动态绘制的图形
            Point pt = MousePoint;
            // Cursor position converted to world coordinates for the jig preview.
            Pointf p = Target.GetPoint(MousePoint);
            if (m_Jig != null)
            {
                m_Jig.WorldDraw(p, Target);
            }

            #region 移动的点
            if (SeleGrip != null && SeleGrip.Entity2 != null)
            {
                this.Target.SetColor(SeleGrip.Entity.Color);
                SeleGrip.Entity2.I_Draw(Target);
            }
            #endregion

            //文本块编辑矩阵
            if (EditTextBox != null)
            {
                EditTextBox.Draw(Target);
            }

            //捕捉绘图
            if (CatchPoint == null)
            {
                #region 
                if ((resultBitmap != null || inputBitmap != null))
                {
                    // Prompt bitmaps sit 20 pixels right of and below the cursor. Typed input
                    // (inputBitmap) is shown in place of the result text (resultBitmap) when both exist.
                    g.Transform = new Matrix(1f, 0f, 0f, 1f, pt.X + 20, pt.Y + 20);
                    if (inputBitmap != null)
                    {
                        g.DrawImage(inputBitmap, new Point());
                    }
                    else
                    {
                        g.DrawImage(resultBitmap, new Point());
                    }
                }
                #endregion
            }
            else
            {
                CatchPoint tpCatchPoint;
                // The CatchPoint object is locked while its marker and label are drawn.
                lock (tpCatchPoint = CatchPoint)
                {
                    Point po = Target.GetFromPoint(CatchPoint.Point);
                    g.Transform = new Matrix(1f, 0f, 0f, 1f, po.X, po.Y);
                    Grap rp = new Grap(g);
                    CatchPoint.WorldDraw(rp);
                    // The label bitmap is drawn 20 pixels right of and below the cursor, the same
                    // place as the prompts, and disposed right away because a new one is made
                    // every frame.
                    Bitmap tbimap = MathUtil.GetBitmap(CatchPoint.Name);
                    if (tbimap != null)
                    {
                        g.Transform = new Matrix(1f, 0f, 0f, 1f, pt.X + 20, pt.Y + 20);
                        g.DrawImage(tbimap, new Point());
                        tbimap.Dispose();
                    }
                }
            }

            // Teardown runs in order: the monitor ends drawing, the container closes, Render
            // copies the buffer to the screen, and only then are the buffer and its Graphics
            // disposed.
            Target.EndDraw();
            bG.Graphics.EndContainer(container);
            bG.Render();
            g.Dispose();
            bG.Dispose();

        }
        /// <summary>
        /// Repaints outside a paint message through CreateGraphics; the handlers call it after each
        /// state change.
        /// </summary>
        internal void Draw()
        {
            if (Entitys == null) return;
            using (Graphics g = this.CreateGraphics())
            {
                Draw(g);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Entitys == null) return;
            // Repaints only when entityMove.End reports true.
            if (entityMove.End()) Draw();
            base.OnMouseUp(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Entitys == null) return;
            MousePt = e.Location;
            // During text editing, a left click that the edit box does not accept ends the edit
            // with commit (End with true) and closes the box; a click it accepts stays within the
            // box.
            if (e.Button == MouseButtons.Left && EditTextBox != null)
            {
                if (!EditTextBox.MouseDown(Target.GetPoint(e.Location)))
                {
                    EditTextBox.End(this, true);
                    EditTextBox = null;
                }
                Draw();
            }
            else if (e.Button == MouseButtons.Right && InPut_String.Length != 0)
            {
                string t = InPut_String.ToString().Trim();
                InPutChar('\n');
                if (t != "")
                    mTool.InPutString(t);
            }
            else
            {
                mTool.MouseDown(e);
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Entitys == null) return;
            // Starts true whenever a cursor-following overlay exists (prompt bitmaps, jig or catch
            // marker), so those overlays follow the mouse.
            Boolean redraw = resultBitmap != null || inputBitmap != null || m_Jig != null || CatchPoint != null;
            if (e.Button == MouseButtons.Middle)
            {
                // Middle-button pan fires only after more than 2 pixels of movement on either
                // axis, and MousePt then advances. Example: press at (100,100), move to (104,101):
                // X=4 exceeds 2, the view translates by (4,1) and MousePt becomes (104,101).
                int X = e.X - MousePt.X, Y = e.Y - MousePt.Y;
                if (Math.Abs(X) > 2 || Math.Abs(Y) > 2)
                {
                    MousePt = e.Location;
                    Target.Transform *= MatrixF.Translation((float)X, (float)Y);
                    redraw = true;
                }
            }
            else if (e.Button == MouseButtons.Left && EditTextBox != null)
            {
                EditTextBox.MouseMove(Target.GetPoint(e.Location));
                redraw = true;
            }
            else
            {
                // Measured from the last press point, which is not updated here, so small jitter
                // right after a click never reaches the tool.
                if (Math.Abs(MousePt.X - e.X) > 2 || Math.Abs(MousePt.Y - e.Y) > 2)
                {
                    Boolean htl = mTool.MouseMove(e);
                    if (htl) redraw = htl;
                }
            }
            base.OnMouseMove(e);

            if (redraw) Draw();
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (Entitys == null) return;
            // One notch up (Delta 120) scales by 1.5 and one notch down (-120) by 0.67; any other
            // delta leaves t at 1. Scaling is applied about the cursor pixel. Example: zoom 15
            // scrolled up gives 22.5, which is above 20, so the step is ignored.
            float t = 1;
            if (e.Delta == 120)
            {
                t = 1.5f;
            }
            else if (e.Delta == -120)
            {
                t = 0.67f;
            }
            float zoom = Target.Zoom;
            float newZoom = zoom * t;
            if (newZoom < 0.002f || newZoom > 20f) return;
            Target.Transform *= MatrixF.Scale(t, t, new PointF(e.X, e.Y));
            Draw();
            base.OnMouseWheel(e);
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (Entitys == null) return;
            if (e.Button == MouseButtons.Middle)
            {
                // A middle double-click fits the whole drawing into view.
                ShowAll();
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (mTool != null) mDoubleClick(e);
                // While a text edit box is open, base handling of the double-click is skipped.
                if (EditTextBox != null) return;
            }
            base.OnMouseDoubleClick(e);
        }
        /// <summary>
        /// Runs two picking passes over a 20×20 pixel box centred on the click, testing only
        /// selected figures. Pass 1 (mode 1) collects those touching the box. Pass 2 (mode 2) stops
        /// at the first figure that is picked or reports text. If text is reported, a text edit box
        /// opens for that figure and the selection and grips are cleared.
        /// </summary>
        void mDoubleClick(MouseEventArgs e)
        {
            if (Entitys == null) return;
            if (SelectionSet.Count > 0)
            {
                ShowGrip(false);
                List<Figure> seles = new List<Figure>();
                Pointf downpt = Target.GetPoint(new Point(e.X - 10, e.Y - 10));
                Pointf uppt = Target.GetPoint(new Point(e.X + 10, e.Y + 10));
                MonitorPick g = new MonitorPick(new Boundf(downpt, uppt), 1, false);
                for (int i = 0; i < SelectionSet.Count; i++)
                {
                    SelectionSet[i].I_Draw(g);
                    if (g.isPick())
                    {
                        seles.Add(SelectionSet[i]);
                    }
                }
                if (seles.Count > 0)
                {
                    g = new MonitorPick(new Boundf(downpt, uppt), 2, false);
                    int i = 0;
                    for (; i < seles.Count; i++)
                    {
                        seles[i].I_Draw(g);
                        if (g.isPick() || g.Text != null)
                        {
                            break;
                        }
                    }
                    // If the loop ended without a break, the last g.Text was null, so seles[i] is
                    // only read with i still in range.
                    if (g.Text != null)
                    {
                        EditTextBox = new SHX.EditTextBox(seles[i], g.Text, g.Edit);
                        Reduction(CLEARTYPE.SELECT);
                        ShowGrip(false);
                        Draw();
                    }
                }
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            // Focus on entry lets keys, typed text and the wheel reach the canvas without a prior
            // click.
            this.Focus();
            base.OnMouseEnter(e);
        }
        internal void SetCursorPoint(Point pt)
        {
            System.Windows.Forms.Cursor.Position = this.PointToScreen(pt);
        }
        /// <summary>
        /// 获取当前控件鼠标坐标值
        /// </summary>
        internal Point MousePoint
        {
            get
            {
                return PointToClient(System.Windows.Forms.Cursor.Position);
            }
        }

        /// <summary>
        /// Returns to the default edit mode through the Tool setter.
        /// </summary>
        public void InitialSate()
        {
            Tool = null;
        }
        #region 内部信息存储区
        [Browsable(false)]
        internal Operate Tool
        {
            // Clears the jig, resets all state and discards typed input before the old tool gets
            // LoseFocus. Null installs a fresh default Operate; any other value is bound to this
            // control and initialized before the repaint.
            set
            {
                m_Jig = null;
                Reduction(CLEARTYPE.ALL);
                InPutChar('\n');

                mTool.LoseFocus();
                if (value == null)
                {
                    mTool = new Operate(this);
                }
                else
                {
                    value.mForm = this;
                    mTool = value;
                    mTool.Initialization();
                }
                Draw();
            }
        }
        /// <summary>
        /// 用于生成夹点
        /// </summary>
        internal void GetGrip(Figure e)
        {
            // The figure fills the list with its grips, and each grip is tagged with its owner
            // before being added.
            List<Grip> ps = new List<Grip>();
            e.I_GetGrips(ps);
            foreach (var item in ps)
            {
                item.Entity = e;
                Grips.Add(item);
            }
        }
        /// <summary>
        /// 开启/关闭夹点
        /// </summary>
        /// <param name="show">控制是否显示夹点</param>
        internal void ShowGrip(bool show)
        {
            // Grips and the selected grip are always cleared; they are rebuilt only when show is
            // true and something is selected.
            SeleGrip = null;
            Grips.Clear();
            if (!show || SelectionSet.Count == 0) return;
            for (int i = 0; i < SelectionSet.Count; i++)
            {
                GetGrip(SelectionSet[i]);
            }
        }
        /// <summary>
        /// cm is a mask of CLEARTYPE bits. The move matrix and jig are reset whatever the mask
        /// holds. SelectionClear is raised only when the selection was non-empty. The edit box is
        /// ended without commit (End with false), unlike the commit made when the user clicks
        /// outside it.
        /// </summary>
        internal void Reduction(uint cm)
        {
            entityMove = new EntityMoveMat(this);
            if (m_Jig != null)
            {
                m_Jig = null;
            }
            if ((cm & CLEARTYPE.GRIP) > 0)
            {
                ShowGrip(false);
                SeleGrip = null;
            }
            if ((cm & CLEARTYPE.SELECT) > 0 && SelectionSet.Count > 0)
            {
                ClearSign(SelectionSet, false);
                if (SelectionClear != null) SelectionClear(this);
            }
            if ((cm & CLEARTYPE.EDIT) > 0 && EditTextBox != null)
            {
                EditTextBox.End(this, false);
                EditTextBox = null;
            }
            if ((cm & CLEARTYPE.Text) > 0)
            {
                // An empty string disposes the result bitmap and sets it to null, which removes
                // the prompt.
                SetResultText("");
            }
            if ((cm & CLEARTYPE.Catch) > 0)
            {
                CatchMaster.End();
                CatchPoint = null;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape cancels the current tool, then Tool = null resets everything and installs the
            // default mode; base handling is skipped.
            if (e.KeyData == Keys.Escape)
            {
                if (mTool != null)
                    mTool.Cancel();
                Tool = null;
                return;
            }
            // Clipboard keys go to the edit box only while it is open; copy does not repaint,
            // while paste and cut do.
            if (EditTextBox != null && e.Control)
            {
                if (e.KeyCode == Keys.C)
                {
                    EditTextBox.KeyDown(SHX.KeyValue.COPY);
                    return;
                }
                if (e.KeyCode == Keys.V)
                {
                    EditTextBox.KeyDown(SHX.KeyValue.PASTE);
                    Draw();
                    return;
                }
                if (e.KeyCode == Keys.X)
                {
                    EditTextBox.KeyDown(SHX.KeyValue.CUT);
                    Draw();
                    return;
                }
            }
            // Delete removes the whole selection (recorded for undo), raises SelectionClear and
            // resets state; it is ignored while text is being edited.
            if (e.KeyData == Keys.Delete && EditTextBox == null)
            {
                Remove(SelectionSet);
                if (SelectionClear != null) SelectionClear(this);
                m_Jig = null;
                Reduction(CLEARTYPE.ALL);
                Draw();
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// 显示图形边界为控件大小
        /// </summary>
        /// <param name="expand">扩展边界</param>
        public void ShowAll(float expand = 0)
        {
            // expand is a fraction of the bound's size. Example: a 200×100 bound with expand 0.1
            // calls Expand(20, 10).
            var tb = GetBound();
            if (tb.IsEmpty)
            {
                Draw();
                return;
            }
            tb = tb.Expand(tb.Width * expand, tb.Height * expand);
            ShowBound(tb);
        }
        /// <summary>
        /// Per-axis factors are the visible world span divided by the box span; the vertical span
        /// is negated before dividing. Each factor is clamped to [0.002, 20] and the smaller one is
        /// applied, so the box fits on both axes. Example: a view 400 wide and 300 high in world
        /// units with a 100×50 box gives tkw 4 and tkh 6, so t = 4. The box centre is then moved to
        /// the client centre.
        /// </summary>
        public void ShowBound(Boundf box)
        {
            if (box.IsEmpty || (box.Width == 0 && box.Height == 0))
            {
                Draw();
                return;
            }
            var cptlefttop = Target.GetPoint(new Point(0, 0));
            var cptrightbottom = Target.GetPoint(new Point(this.Width, this.Height));
            var cpt = cptrightbottom - cptlefttop;
            float tkw = cpt.X / (float)box.Width;
            float tkh = -cpt.Y / (float)box.Height;
            if (tkw < 0.002f)
            {
                tkw = 0.002f;
            }
            if (tkw > 20)
            {
                tkw = 20;
            }
            if (tkh < 0.002f)
            {
                tkh = 0.002f;
            }
            if (tkh > 20)
            {
                tkh = 20;
            }
            float t = Math.Min(tkw, tkh);
            Target.Transform = Target.Transform * MatrixF.Scale(t, t);
            var lp = Target.GetFromPoint(box.CorePoint);
            var ss = new Point(this.Width / 2, this.Height / 2);
            Target.Transform *= MatrixF.Translation(ss.X - lp.X, ss.Y - lp.Y);
            Draw();
        }
        #endregion
        /// <summary>
        /// Base processing runs first. When the IME context is activated, the saved input context
        /// is re-associated. Every message is then offered to the edit box if one is open,
        /// otherwise to canvas typing, and a repaint follows when it was consumed.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x281)//IME_SETCONTEXT
            {
                if (m.WParam.ToInt32() == 1)
                {
                    try { MathUtil.ImmAssociateContext(Handle, hIMC); } catch (DllNotFoundException) { }
                }
            }

            if (EditTextBox != null)
            {
                if (EditTextBox.InputText(ref m, Control.ModifierKeys))
                    Draw();
            }
            else
            {
                if (InputText(ref m, Control.ModifierKeys))
                {
                    Draw();
                }
            }
        }
        /// <summary>
        /// Input context obtained in the constructor; it stays zero when Imm32 cannot be loaded.
        /// </summary>
        IntPtr hIMC;

        #region 控件状态绘制
        Bitmap resultBitmap;
        Bitmap inputBitmap;
        /// <summary>
        /// The previous bitmap is disposed before it is replaced; a null or empty string leaves no
        /// prompt.
        /// </summary>
        internal void SetResultText(string t)
        {
            if (resultBitmap != null) resultBitmap.Dispose();
            resultBitmap = string.IsNullOrEmpty(t) ? null : MathUtil.GetBitmap(t);
        }
        /// <summary>
        /// CR or LF clears the buffer, backspace drops the last character (no effect when empty),
        /// and any other character is appended. The prompt bitmap is rebuilt from the text with
        /// leading spaces trimmed. Example: " 12" shows "12", while text made only of spaces shows
        /// nothing.
        /// </summary>
        internal void InPutChar(char t)
        {
            if (t == '\r' || t == '\n')
            {
                InPut_String.Clear();
            }
            else if (t == '\b')
            {
                if (InPut_String.Length > 0) InPut_String.Length--;
            }
            else
                InPut_String.Append(t);
            if (inputBitmap != null) inputBitmap.Dispose();
            string t2 = InPut_String.ToString().TrimStart();
            inputBitmap = t2 == "" ? null : MathUtil.GetBitmap(t2);
        }
        #endregion

        /// <summary>
        /// Handles only WM_CHAR. Enter submits the trimmed text, backspace edits, and digits,
        /// letters, symbols, punctuation and space are appended. Each consumed message gets Msg 0,
        /// and true triggers a repaint. Other characters, such as control characters, return false.
        /// </summary>
        bool InputText(ref Message m, Keys key)
        {
            if (m.Msg == 258)// WM_CHAR
            {
                char key2 = (char)m.WParam;
                if (key2 == '\r')
                {
                    string t = InPut_String.ToString().Trim();
                    InPutChar('\n');
                    if (t != "")
                        mTool.InPutString(t);
                    m.Msg = 0;
                    return true;
                }
                else if (key2 == '\b')
                {
                    m.Msg = 0;
                    InPutChar('\b');
                    return true;
                }
                else
                {
                    if (char.IsNumber(key2) || char.IsLetter(key2) || char.IsSymbol(key2) || char.IsPunctuation(key2) || key2 == ' ')
                    {
                        string t = char.ConvertFromUtf32(key2);
                        if (t.Length > 0)
                            InPutChar(t[0]);
                        m.Msg = 0;
                        return true;
                    }
                }
            }
            return false;
        }
        public Editor Editor
        {
            // Each access creates a new Editor around this control.
            get { return new Editor(this); }
        }
        public void AddCommand(string name, ParameterizedThreadStart t)
        {
            // Names are matched case-insensitively after trimming. A blank name or a null handler
            // is ignored, and re-adding a name replaces its handler.
            name = name.ToLower().Trim();
            if (string.IsNullOrEmpty(name) || t == null) return;
            if (CommandSet.ContainsKey(name)) CommandSet[name] = t;
            else CommandSet.Add(name, t);
        }
        Thread Command_Thread;
        /// <summary>
        /// Focus, the selection snapshot and the full reset happen before any check. So an unknown
        /// name still clears the selection and stops the running command, then starts nothing. The
        /// worker thread receives a new Editor as its parameter.
        /// </summary>
        public void Command(string name)
        {
            this.Focus();
            SelectionSet2 = SelectionSet.ToArray();
            Reduction(CLEARTYPE.ALL);
            if (Entitys == null) return;
            if (Command_Thread != null)
            {
                Command_Thread.Abort();
                Command_Thread = null;
            }
            name = name.ToLower().Trim();
            if (!CommandSet.ContainsKey(name)) return;
            Command_Thread = new Thread(CommandSet[name]);
            Command_Thread.Start(this.Editor);
        }
        /// <summary>
        /// The delegate and a new Editor are packed into an object array, which RunCommand unpacks
        /// on the worker thread.
        /// </summary>
        public void Command(Action<Editor> comm)
        {
            this.Focus();
            SelectionSet2 = SelectionSet.ToArray();
            Reduction(CLEARTYPE.ALL);
            if (Entitys == null) return;
            if (Command_Thread != null)
            {
                Command_Thread.Abort();
                Command_Thread = null;
            }
            Command_Thread = new Thread(new ParameterizedThreadStart(RunCommand));
            Command_Thread.Start(new object[] { comm, this.Editor });
        }
        static void RunCommand(object obj)
        {
            object[] t = (object[])obj;
            Action<Editor> comm = (Action<Editor>)t[0];
            Editor ed = (Editor)t[1];
            comm(ed);
        }



        /// <summary>
        /// Always picks with Hide set to true; isL selects pick mode 0, otherwise mode 1.
        /// </summary>
        internal static List<Figure> FindEntityAll(Forming f, Boundf box, bool isL, Func<Figure, bool> filter)
        {
            return f.Select(isL, false, box, true, filter);
        }
        #region 内部操作
        /// <summary>
        /// 绘制实体图形元素
        /// </summary>
        internal void DrawEntitys(GMonitor g)
        {
            // Each figure's m_doc is set again on every frame. Figures flagged Cancel or Instance
            // are skipped. isSeleMode is 1 for Selected and 2 for Grip, and Selected wins when
            // both flags are set; it returns to 0 afterwards.
            for (int i = 0; i < this.Entitys.Count; i++)
            {
                Figure ss = Entitys[i];
                ss.m_doc = this;
                if ((ss.m_mode & (FigureMode.Cancel | FigureMode.Instance)) > 0) continue;
                g.isSeleMode = ((ss.m_mode & FigureMode.Selected) != 0 ? 1 : ((ss.m_mode & FigureMode.Grip) != 0 ? 2 : 0));
                g.SetColor(ss.Color);
                ss.I_Draw(g);
            }
            g.isSeleMode = 0;
        }
        /// <summary>
        /// Sets or clears only the Selected bit and leaves the other mode bits intact. The
        /// selection-change notification fires only when IsSelect actually changes, so marking an
        /// already-selected figure raises nothing.
        /// </summary>
        internal static void SignFigure(IList<Figure> s, bool k)
        {
            if (s.Count == 0) return;
            for (int i = 0; i < s.Count; i++)
            {
                var flag = s[i].IsSelect;
                if (k) s[i].m_mode |= FigureMode.Selected;
                else s[i].m_mode &= unchecked((byte)~FigureMode.Selected);
                if (flag != s[i].IsSelect)
                    s[i].InitiationSelectStateChange();

            }
        }
        /// <summary>
        /// The flags are updated before the list is emptied, because SignFigure needs the figures.
        /// </summary>
        internal static void ClearSign(List<Figure> s, bool k)
        {
            SignFigure(s, k);
            s.Clear();
        }
        /// <summary>
        /// 获取整个图形范围
        /// </summary>
        internal Grand.Boundf GetBound()
        {
            // With no figures the result is Boundf.Infinity. Otherwise a MonitorBound accumulates
            // the extents of the drawn figures and of anything the StartDraw and EndDraw callbacks
            // draw.
            if (this.Entitys == null || this.Entitys.Count == 0) return Grand.Boundf.Infinity();
            MonitorBound g = new MonitorBound();
            for (int i = 0; i < this.Entitys.Count; i++)
            {
                Figure ss = Entitys[i];
                if ((ss.m_mode & (FigureMode.Cancel | FigureMode.Instance)) > 0) continue;
                ss.I_Draw(g);
            }
            //开始绘制
            if (this.StartDraw != null) this.StartDraw(this.Entitys, g);
            if (this.EndDraw != null) this.EndDraw(this.Entitys, g);
            return g.Box;
        }
        /// <summary>
        /// 快速取出图像中范围内的图形
        /// </summary>
        internal List<Figure> Select(Boolean isl, Boolean isOne, Boundf box, Boolean Hide)
        {
            Boundf bounds = box;
            List<Figure> es = new List<Figure>();
            if (this.Entitys == null || Entitys.Count == 0) return es;
            MonitorPick g = new MonitorPick(bounds, (isl ? 0 : 1), Hide);
            for (int i = Entitys.Count - 1; i >= 0; i--)
            {
                Figure ss = Entitys[i];
                if (!ss.Visible || (ss.m_mode & (FigureMode.Cancel | FigureMode.Instance)) != 0) continue;
                ss.I_Draw(g);
                if (g.isPick())
                {
                    es.Add(ss);
                    if (isOne) break;
                }
            }
            return es;
        }
        /// <summary>
        /// Same scan as the overload above, but figures rejected by a non-null filter are skipped
        /// before the visibility check.
        /// </summary>
        internal List<Figure> Select(Boolean isl, Boolean isOne, Boundf box, Boolean Hide, Func<Figure, bool> filter)
        {
            Boundf bounds = box;
            List<Figure> es = new List<Figure>();
            if (this.Entitys.Count == 0) return es;
            MonitorPick g = new MonitorPick(bounds, (isl ? 0 : 1), Hide);
            for (int i = Entitys.Count - 1; i >= 0; i--)
            {
                Figure ss = Entitys[i];
                if (filter != null && !filter(ss)) continue;
                if (!ss.Visible || (ss.m_mode & (FigureMode.Cancel | FigureMode.Instance)) != 0) continue;
                ss.I_Draw(g);
                if (g.isPick())
                {
                    es.Add(ss);
                    if (isOne) break;
                }
            }
            return es;
        }
        /// <summary>
        /// Selected flags are cleared first. SoonDeleteEntity receives the same list, and if a
        /// handler empties it the deletion stops, which is why Count is checked again. The removal
        /// is recorded for undo before FinishDeleteEntity is raised.
        /// </summary>
        internal void Remove(IList<Figure> es)
        {
            if (es.Count == 0) return;
            Forming.SignFigure(es, false);
            if (this.SoonDeleteEntity != null)
            {
                this.SoonDeleteEntity(es);
            }
            if (es.Count == 0) return;
            for (int i = 0; i < es.Count; i++)
            {
                Entitys.Remove(es[i]);
            }
            Revokes.AddChange(false, es);
            //完成删除实体事件
            if (FinishDeleteEntity != null)
            {
                FinishDeleteEntity(es);
            }
        }
        #endregion
        /// <summary>
        /// 调用点击了实体时间
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pt"></param>
        internal void CallFigureClickEntity(Figure e, Pointf pt)
        {
            // Raises FigureClickEntity with this control, the figure and the point when a handler
            // is attached.
            if (FigureClickEntity != null)
            {
                FigureClickEntity(this, e, pt);
            }
        }
        /// <summary>
        /// Runs on the command thread. A non-empty selection snapshot is deleted directly;
        /// otherwise the user is asked to pick figures, and any status other than OK ends without
        /// changes.
        /// </summary>
        static void DeleteCommand(object ed)
        {
            Editor e = (Editor)ed;
            Figure[] fs = e.SelectionSet;
            if (fs.Length > 0)
            {
                e.Remove(fs);
                e.Draw();
                return;
            }
            EntitysResult el = e.SelectEntitys("选择对象", null, null);
            if (el.Status != ResultStatus.OK) return;
            e.Remove(el.Value);
            e.Draw();
        }
        /// <summary>
        /// Target is disposed and nulled so a later Draw returns early; catching is ended and any
        /// running command thread is stopped before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (Target != null)
            {
                Target.Dispose();
                Target = null;
            }
            if (CatchMaster != null)
            {
                CatchMaster.End();
                CatchMaster = null;
            }
            if (Command_Thread != null)
            {
                Command_Thread.Abort();
                Command_Thread = null;
            }
            base.Dispose(disposing);
        }
    }

}
