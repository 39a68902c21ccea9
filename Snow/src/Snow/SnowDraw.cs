/*
 * Hosts a CAD drawing canvas as a WinForms control. It owns the entity list, the selection with
 * its grips, the current tool and an undo/redo stack, and Draw renders all of them through a
 * ViewportRenderer. Mouse, key and window messages go to an in-place text editor when one is
 * active, otherwise to typed command input or to the current tool. Snap searching, visible-entity
 * scans and commands run on worker threads. The scan fills visibleEntities under a lock that the
 * picking methods share, and snap results return to the UI thread through Invoke. Named commands
 * are registered in SnowDraw_Load and run through Command, which resets the tool and the selection
 * before it starts the command thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using App.Recording;
using CadConversion;
using CadRendering;
using DwgExport;
using EntityOffsetTools;
using EntityRecording;
using EditCommands;
using GlInteropWrappers;
using Snow.Queries;
using TextTools;
using Rendering;
using Resources;
using SnapTracing;
using Snow.Commands.Misc;
using Snow.Dragging;
using Snow.Graphics;
using Snow.History;
using Snow.Journal;
using Snow.Journal.Removal;
using Snow.Native;
using Snow.Operations;
using Snow.Prompts;
using Snow.Selection;
using Viewing;

namespace Snow
{
    /// <summary>
    /// 绘图控件
    /// </summary>
    public class SnowDraw : UserControl
    {
        /// <summary>
        /// Standard Win32 message and virtual-key identifiers, compared in WndProc and passed to
        /// GetAsyncKeyState to read the Shift key.
        /// </summary>
        private const int WM_CHAR = 0x0102;
        private const int WM_IME_SETCONTEXT = 0x0281;
        private const int WM_IME_CHAR = 0x0286;
        private const int VK_SHIFT = 0x10;

        /// <summary>
        /// When true, DrawImage draws every eligible entity without testing its cached bounds
        /// against the view.
        /// </summary>
        public bool SimpleTool;

        /// <summary>
        /// The drawing content. LoadEntityS and SetEntityS can swap the list object, so keep no
        /// long-lived reference to it. Every loop here draws and picks an entity only when its
        /// Visible flag is false, and skips UnknownEntity.
        /// </summary>
        internal IList<Entity> Entities;
        /// <summary>
        /// Current selection. Each member should also have IsSelected set, because drawing and
        /// picking read that flag rather than searching this list.
        /// </summary>
        public List<Entity> SeleEntityS;

        /// <summary>
        /// Snapshot of the selection taken by ClearSelection and DeleteEntity, or null when the
        /// selection was empty.
        /// </summary>
        internal Entity[] SelectionCache;

        /// <summary>
        /// Grip handles and panels rebuilt from the selection by UpdateGrips. Each one points back
        /// to its entity, which is how deletion strips them.
        /// </summary>
        internal List<Grip> grips;
        internal List<GripPanel> GripPanels;

        internal ViewportRenderer View; // 画布

        /// <summary>
        /// Base point for orthogonal locking in FindPoint. While it has no value, ortho mode has no
        /// effect.
        /// </summary>
        internal Grand.Point3d? OrthoBasePoint = null;
        /// <summary>
        /// Snap point found by the worker thread and stored on the UI thread through
        /// SetHoveredCatchPoint.
        /// </summary>
        internal CatchPoint HoveredCatchPoint;
        internal Grip HotGrip;
        /// <summary>
        /// While set, Draw shows this drag preview in place of the grips and grip panels.
        /// </summary>
        internal DragPreview ActiveDrag;

        /// <summary>
        /// Worker threads: tipsThread runs the snap search and graDecThread runs the current
        /// command. Each is aborted before a new one is started.
        /// </summary>
        Thread tipsThread;
        Thread graDecThread;

        /// <summary>
        /// In-place text editor. While it is set, it takes mouse, key and window messages before
        /// the tool does.
        /// </summary>
        internal InPlaceTextEditor ActiveOperation;

        /// <summary>
        /// Text typed in TextInputMode, with its rendered pixels in MouseStringPreview. Draw shows
        /// at most one of the three preview arrays beside the cursor per frame.
        /// </summary>
        internal string MouseString = "";
        internal float[,,] MouseStringPreview;
        internal float[,,] CatchPointPreview;
        internal float[,,] StringPreview;

        /// <summary>
        /// Half-size in pixels for the snap search, whose pick box reaches twice this value on each
        /// side of the cursor.
        /// </summary>
        internal int PickAperture = 5;
        public bool Orthogonal;

        private RemoveEvent removeEntityEvent;
        SeleEntityChangedEvent seleEntityEvent;

        /// <summary>
        /// One-shot flag. When set, the next ClearSelection only resets it, so a selection made by
        /// SetSelection survives the clear at the start of Command.
        /// </summary>
        internal bool SuppressSelectionEvent;
        /// <summary>
        /// ANDed with every ResetState argument, so a bit cleared here stops that kind of state
        /// from ever being reset there.
        /// </summary>
        internal uint resetMask = uint.MaxValue;

        /// <summary>
        /// Command table keyed by lowercase, trimmed name.
        /// </summary>
        private Dictionary<string, CommandVoid> myCommandS = new Dictionary<string, CommandVoid>();
        internal CommandVoid CurrentCommand;
        internal IntPtr ImeContext;

        [Obsolete]
        public Entity DynamicEntity;
        [Obsolete]
        public List<Entity> DynamicEntityS;
        [Obsolete]
        public Dictionary<string, DimType> DimTypeS;
        [Obsolete]
        public static int SELEBOX = 6;
        [Obsolete]
        public static int CROSSBOX = 10;
        [Obsolete]
        public static Color CURSORCOLOR = Color.FromArgb(255, 255, 255);

        public Action<Geometry> EndDraw;
        public Action<Geometry> StartDraw;

        [Obsolete]
        public string DefaultLayer;

        internal bool showMode;
        internal int[] HitIndices;
        /// <summary>
        /// Entities found in view by the last ScanVisibleEntities. The point and window selection
        /// methods search only this list and hold its lock while doing so.
        /// </summary>
        internal List<Entity> visibleEntities;
        internal Entity HoverEntity;
        internal Point MouseLocation;
        internal Container components;
        internal ToolBase CurrentTool;
        internal object PreviousTool;
        /// <summary>
        /// Set by ScanVisibleEntities to its own thread while it runs and back to null when it
        /// ends, so AbortVisibleScan can find and stop it.
        /// </summary>
        internal Thread visibleScanThread;
        internal List<Type> RegisteredTypes;

        /// <summary>
        /// Undo and redo stacks of finished records, each capped at 20 by dropping the oldest.
        /// recordS is the record open between StartRecord and EndRecord, or null when nothing is
        /// being recorded.
        /// </summary>
        private List<UndoActionList> undoRecordS;
        private List<UndoActionList> redoRecordS;
        private UndoActionList recordS;
        private uint closeFlags;

        [Obsolete]
        public bool AllowFindPoint;
        /// <summary>
        /// Set by OpenFindPoint. Together with AllowFindPoint it makes every mouse move redraw.
        /// </summary>
        private bool ifFindPoint;
        [Obsolete]
        public Type defaultTool;
        /// <summary>
        /// Last mouse point used for middle-button panning. It moves only after the pan threshold
        /// is passed.
        /// </summary>
        protected Point MousePt2;
        internal bool TextInputMode;

        /// <summary>
        /// Lock-free subscription. The handler is combined into a new delegate, which
        /// CompareExchange swaps in only if the field still holds the value read. If another thread
        /// changed it in between, the loop retries, so no subscription is lost.
        /// </summary>
        public event RemoveEvent RemoveEntity
        {
            add
            {
                RemoveEvent removeEvent1 = removeEntityEvent;
                RemoveEvent removeEvent2;
                do
                {
                    removeEvent2 = removeEvent1;
                    RemoveEvent value2 = (RemoveEvent)Delegate.Combine(removeEvent2, value);
                    removeEvent1 = Interlocked.CompareExchange<RemoveEvent>(ref removeEntityEvent, value2, removeEvent2);
                }
                while (removeEvent1 != removeEvent2);
            }
            remove
            {
                RemoveEvent removeEvent1 = removeEntityEvent;
                RemoveEvent removeEvent2;
                do
                {
                    removeEvent2 = removeEvent1;
                    RemoveEvent value2 = (RemoveEvent)Delegate.Remove(removeEvent2, value);
                    removeEvent1 = Interlocked.CompareExchange<RemoveEvent>(ref removeEntityEvent, value2, removeEvent2);
                }
                while (removeEvent1 != removeEvent2);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription pattern as RemoveEntity.
        /// </summary>
        public event SeleEntityChangedEvent SeleEntityChanged
        {
            add
            {
                SeleEntityChangedEvent seleEvent1 = seleEntityEvent;
                SeleEntityChangedEvent seleEvent2;
                do
                {
                    seleEvent2 = seleEvent1;
                    SeleEntityChangedEvent value2 = (SeleEntityChangedEvent)Delegate.Combine(seleEvent2, value);
                    seleEvent1 = Interlocked.CompareExchange<SeleEntityChangedEvent>(ref seleEntityEvent, value2, seleEvent2);
                }
                while (seleEvent1 != seleEvent2);
            }
            remove
            {
                SeleEntityChangedEvent seleEvent1 = seleEntityEvent;
                SeleEntityChangedEvent seleEvent2;
                do
                {
                    seleEvent2 = seleEvent1;
                    SeleEntityChangedEvent value2 = (SeleEntityChangedEvent)Delegate.Remove(seleEvent2, value);
                    seleEvent1 = Interlocked.CompareExchange<SeleEntityChangedEvent>(ref seleEntityEvent, value2, seleEvent2);
                }
                while (seleEvent1 != seleEvent2);
            }
        }

        public SnowDraw()
        {
            InitializeComponent();
            // Reading Handle forces the window handle to be created, and the renderer is built on
            // it before anything draws.
            View = new ViewportRenderer(Handle);
            try
            {
                showMode = false;
                closeFlags = 0;
                Cursor = ViewportRenderer.BlankCursor;
                // Worker threads read control properties such as ClientRectangle and call Draw, so
                // WinForms cross-thread checks are turned off for this control.
                CheckForIllegalCrossThreadCalls = false;
                DefaultLayer = "";
                DimTypeS = new Dictionary<string, DimType>();
                visibleEntities = new List<Entity>();
                Entities = new List<Entity>();
                SeleEntityS = new List<Entity>();
                grips = new List<Grip>();
                GripPanels = new List<GripPanel>();
                RegisteredTypes = new List<Type>();
                EndDraw = null;
                StartDraw = null;
                // Installing a plain ToolBase here makes ToolBase the defaultTool type, which
                // setTool and ResetTool instantiate when a tool fails to initialise.
                SetTool(new ToolBase());
                defaultTool = CurrentTool.GetType();
                undoRecordS = new List<UndoActionList>();
                redoRecordS = new List<UndoActionList>();
                recordS = null;
                TextInputMode = false;
                graDecThread = null;
                AllowFindPoint = true;
            }
            catch
            {
                // If setup fails, the partly built control is disposed, which also releases View,
                // and the exception is rethrown to the caller.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Sets font-based autoscaling and hooks Load, where the IME context is saved and the
        /// commands are registered.
        /// </summary>
        internal void InitializeComponent()
        {
            this.SuspendLayout();
            SizeF sizeF = new SizeF(6f, 12f);
            AutoScaleDimensions = sizeF;
            AutoScaleMode = AutoScaleMode.Font;
            Name = "eeD";
            Load += SnowDraw_Load;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs once the handle exists. It saves the IME context so WndProc can associate it again,
        /// clears the typed-text state and registers the built-in commands. A later AddCommand with
        /// one of these names replaces the handler.
        /// </summary>
        private void SnowDraw_Load(object sender, EventArgs e)
        {
            ImeContext = NativeMethods.ImmGetContext(this.Handle);
            MouseString = "";
            MouseStringPreview = null;
            CatchPointPreview = null;
            StringPreview = null;
            Orthogonal = false;

            // 添加自定义指令
            //----------------------------------------
            AddCommand("l", AcLine2D.DrawInteractiveLines); // Line
            // Letter names are already in the lowercase form AddCommand stores. The remaining
            // names come from the string table and are normalised the same way when added.
            AddCommand("pline", AcPolyline2D.RunDrawPolyline); // PLine
            AddCommand("pl", AcPolyline2D.RunRectangleCommand); // PLine
            AddCommand("c", AcCircle2D.RunCircleCommand); // Circle
            AddCommand("a", AcArc2D.AddArcFromPoints); // Arc
            AddCommand("d", AcDimAligned.AddAlignedDimension); // AlignedDimension
            AddCommand("h", AcDimLinear.PlaceLinearDimension); // LinearDimension
            AddCommand("v", AcDimLinear.PlaceAutoDimension); // LinearDimension
            AddCommand(StringTable.GetString(5204), ModifyCommands.DeleteSelection);
            AddCommand(StringTable.GetString(5218), ModifyCommands.CopyMultiple);
            AddCommand(StringTable.GetString(5230), ModifyCommands.MoveSelection);
            AddCommand(StringTable.GetString(5242), ModifyCommands.MirrorSelection);
            AddCommand(StringTable.GetString(5258), ModifyCommands.ScaleSelection);
            AddCommand(StringTable.GetString(5272), ModifyCommands.RotateSelection);
            AddCommand(StringTable.GetString(5288), ModifyCommands.ExplodeSelection);
            AddCommand(StringTable.GetString(5306), ModifyCommands.InsertTextRepeatedly);
            AddCommand(StringTable.GetString(5320), ModifyCommands.SetUcsRotation);
            AddCommand(StringTable.GetString(5330), TrimCommands.TrimEntities);
            AddCommand(StringTable.GetString(5342), ExtendEntity.ExtendEntities);
            AddCommand(StringTable.GetString(5358), OffsetCommands.OffsetEntities);
        }

        /// <summary>
        /// Draws with GDI+ straight onto the control surface, outside the Draw pipeline. Start's
        /// screen X and End's screen Y form the top-left corner, which fits a box whose Start is
        /// the lower-left corner in world space, because screen Y grows downward.
        /// </summary>
        public void DrawTipsRect(Grand.Bound2d box, Color color, float lineWidth, bool inter = true)
        {
            System.Drawing.Graphics g = this.CreateGraphics();
            Point startPt = FormPoint(box.Start.To3d());
            Point endPt = FormPoint(box.End.To3d());
            Rectangle client = ClientRectangle;
            Rectangle tipsRect = new Rectangle(startPt.X, endPt.Y, endPt.X - startPt.X, startPt.Y - endPt.Y);
            // With inter, the rectangle is clipped to the client area. Without it, parts outside
            // the client area are passed to GDI+ unchanged.
            if (inter)
            {
                // 绘制内容固定在绘图板范围内
                tipsRect = Rectangle.FromLTRB(Math.Max(client.Left, tipsRect.Left),
                                            Math.Max(client.Top, tipsRect.Top),
                                            Math.Min(client.Right, tipsRect.Right),
                                            Math.Min(client.Bottom, tipsRect.Bottom));
            }
            g.DrawRectangle(new Pen(color, lineWidth), tipsRect);
            g.Dispose();
        }

        // 内容变化
        private void NotifyContentChange(object a)
        {
            (this.Entities as IContentChange)?.ContentChange(a);
        }

        /// <summary>
        /// Raised by LoadEntityS with the old list and the new one before the swap, so handlers can
        /// still read the previous content.
        /// </summary>
        public event LoadEntitySEventHandler BeginLoadEntityS;

        /// <summary>
        /// Replaces the content with es. Snapping stops, the old tool loses focus and a fresh
        /// ToolBase replaces it, and the selection is cleared without raising SeleEntityChanged.
        /// The undo and redo stacks are emptied, since their records refer to the old content. es
        /// is used as the content directly, and each entity's Owner is set to this control.
        /// </summary>
        public void LoadEntityS(IList<Entity> es)
        {
            if (BeginLoadEntityS != null)
                BeginLoadEntityS(this, this.Entities, es);
            AbortFindPoint();

            HoveredCatchPoint = null;

            if (CurrentTool != null)
                CurrentTool.LoseFocus();

            foreach (Entity ent in SeleEntityS)
                ent.IsSelected = false;
            SeleEntityS.Clear();
            ResetState();
            CurrentTool = new ToolBase();
            CurrentTool.DrawHost = this;
            CurrentTool.Initialization();
            //---------- 清除Undo和Redo，这个动作不可恢复
            undoRecordS.Clear();
            redoRecordS.Clear();
            recordS = null;
            Entities = es;
            foreach (var e in es)
            {
                e.Owner = this;
            }
        }

        /// <summary>
        /// 图纸容器哈希值
        /// </summary>
        [Browsable(false)]
        public int EntitySHashCode
        {
            // Identity hash of the list object, not of its contents. It changes when LoadEntityS
            // or SetEntityS swaps the list, and stays the same when entities are added or removed.
            get { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Entities); }
        }

        /// <summary>
        /// 启动捕抓线程
        /// </summary>
        internal void StartFindPoint()
        {
            // Only one snap search runs at a time. MouseLocation is passed as a snapshot, so later
            // mouse moves do not change a search already started.
            AbortFindPoint();
            if (!AllowFindPoint)
                return;
            tipsThread = new Thread(new ParameterizedThreadStart(FindPointThread));
            tipsThread.Start(new object[] { this, MouseLocation });
        }

        /// <summary>
        /// 停止捕抓线程
        /// </summary>
        internal void AbortFindPoint()
        {
            // Besides stopping the thread, clears the hovered snap point through
            // SetHoveredCatchPoint, which redraws only if the snap point name changes.
            if (tipsThread != null)
            {
                tipsThread.Abort();
                tipsThread = null;
            }
            SetHoveredCatchPoint(this, null);
        }

        // 绘制捕抓线程
        private static void FindPointThread(object a)
        {
            // Runs off the UI thread. The tracer gets a square pick box extending 2 × PickAperture
            // pixels from the cursor: with PickAperture 5 and the cursor at (200,100), it spans
            // (190,90) to (210,110). StartDraw gets the first chance to supply a snap point. After
            // that, drawable entities whose cached bounds meet the view are drawn into the tracer
            // until one of them yields a snap point.
            object[] obj = (object[])a;
            SnowDraw control = (SnowDraw)obj[0];
            Point mPt = (Point)obj[1];
            SnapTracer g = new SnapTracer(control.View, control.DimTypeS,
                control.ClientRectangle.Width, control.ClientRectangle.Height,
                new ClipViewport(new Point(mPt.X - control.PickAperture * 2, mPt.Y - control.PickAperture * 2),
                                 new Point(mPt.X + control.PickAperture * 2, mPt.Y + control.PickAperture * 2)),
                control.GetPoint(mPt), control.OrthoBasePoint);
            g.RegionBounds = control.GetViewBounds();
            if (control.StartDraw != null)
                control.StartDraw(g);
            if (g.catchPoint == null)
            {
                Grand.Bound3d viewBounds = control.GetViewBounds();
                foreach (Entity e in control.Entities)
                {
                    // Entities with empty or zero cached bounds are skipped, so an entity
                    // DrawImage has not yet measured cannot be snapped to.
                    if (!e.Visible && !(e is UnknownEntity) && !e.BoundsCache.IsEmpty && !e.BoundsCache.IsZero && e.BoundsCache.Intersect(viewBounds))
                    {
                        e.Draw(g);
                        if (g.catchPoint != null) break;
                    }
                }
            }
            // A found point goes to the UI thread through Invoke. When none is found nothing is
            // posted, and any earlier hovered point was already cleared by AbortFindPoint.
            CatchPoint inPoint = g.GetCatchPoint();
            if (inPoint != null)
                control.Invoke(new Action<SnowDraw, CatchPoint>(SetHoveredCatchPoint), control, inPoint);
        }

        // Tool
        internal ToolBase GetCurrentTool()
        {
            return CurrentTool;
        }
        /// <summary>
        /// Stops snapping, lets the old tool lose focus and resets transient state with ResetState.
        /// It then initialises value, or a plain ToolBase when value is null, and redraws. Unlike
        /// setTool, it ignores the result of Initialization.
        /// </summary>
        internal void SetTool(ToolBase value)
        {
            AbortFindPoint();
            HoveredCatchPoint = null;

            if (CurrentTool != null)
                CurrentTool.LoseFocus();
            ResetState();

            if (value == null)
                value = new ToolBase();
            value.DrawHost = this;
            value.Initialization();
            CurrentTool = value;

            // 刷新绘图版
            Draw();
        }

        /// <summary>
        /// 执行图纸选择事件
        /// </summary>
        internal void RaiseSelectionChanged()
        {
            // Handlers receive the live selection list, not a copy.
            if (seleEntityEvent != null)
                seleEntityEvent(SeleEntityS);
        }
        /// <summary>
        /// 清除选择集
        /// </summary>
        internal void ClearSelection()
        {
            // While SuppressSelectionEvent is set, this call only resets the flag. Otherwise
            // handlers are told with null, the old selection is saved in SelectionCache, every
            // member's IsSelected flag is cleared, and the grips and the hot grip are dropped.
            if (SuppressSelectionEvent)
            {
                SuppressSelectionEvent = false;
                return;
            }
            if (seleEntityEvent != null)
                seleEntityEvent(null);
            SelectionCache = SeleEntityS.Count > 0 ? SeleEntityS.ToArray() : null;
            foreach (Entity eh in SeleEntityS)
                eh.IsSelected = false;
            SeleEntityS.Clear();
            HotGrip = null;
            grips.Clear();
            GripPanels.Clear();
        }

        /// <summary>
        /// 按掩码清除夹点、文字编辑、鼠标文字和拖动预览等状态
        /// </summary>
        /// <param name="a"></param>
        internal void ResetState(uint a = uint.MaxValue)
        {
            // The argument is ANDed with resetMask and read as flags through Bool16. Flag 0 or 1
            // drops the grips. Flag 2 discards any text edit. Flags 3 to 5 drop the cursor text
            // previews, and 5 also drops the typed text. Flag 6 sets the dragged entity's Visible
            // flag to false, the state in which it is drawn, and drops the drag. The default
            // argument requests every kind.
            Bool16 b = (Bool16)(a & resetMask);
            if (b[0] || b[1])
            {
                HotGrip = null;
                grips.Clear();
                GripPanels.Clear();
            }
            if (b[2] && ActiveOperation != null)
            {
                // CompleteEdit(false) ends the edit without keeping the change, and the selection
                // used during the edit is cleared.
                ActiveOperation.CompleteEdit(false);
                ClearSelection();
                ActiveOperation = null;
            }
            if (b[3])
            {
                MouseStringPreview = null;
            }
            if (b[4])
            {
                CatchPointPreview = null;
            }
            if (b[5])
            {
                StringPreview = null;
                MouseString = "";
            }
            if (b[6] && ActiveDrag != null)
            {
                ActiveDrag.Entity.Visible = false;
                ActiveDrag = null;
            }
        }

        /// <summary>
        /// 获得选中的图元或矩形框中的图元
        /// </summary>
        /// <param name="isLRec">矩形框中的图元是否需要完全选中</param>
        /// <param name="first">只返回第一个符合的图元</param>
        /// <param name="dPt">选中的点或矩形框的坐标</param>
        /// <param name="filter">筛选条件</param>
        /// <param name="pointIsRectangle">是否不按视图范围预先筛选</param>
        /// <returns>返回图元</returns>
        internal List<Entity> FindEntities(bool isLRec, bool first, ClipViewport dPt, Func<Entity, bool> filter, bool pointIsRectangle)
        {
            // Walks Entities from last to first, so with first set the entity drawn last, which is
            // on top, is the one returned. Each candidate is drawn into a ClipTestPainter for the
            // box dPt. It is kept when ConsumeVisibility reports a hit and the filter, if any,
            // accepts it. Unless pointIsRectangle is set, entities whose cached bounds miss the
            // view are skipped before drawing. Null or empty content gives an empty list, not
            // null.
            Grand.Bound3d viewBounds = GetViewBounds();
            List<Entity> entities = new List<Entity>();
            if (Entities == null || Entities.Count == 0)
            {
                return entities; // 空集合
            }
            ClipTestPainter vz = new ClipTestPainter(View, DimTypeS, ClientRectangle.Width, ClientRectangle.Height, isLRec, dPt);
            int i;
            for (i = Entities.Count - 1; i >= 0; i--)
            {
                var item = Entities[i];
                // Entities with empty or zero cached bounds are never returned. An entity that
                // DrawImage has not measured, or measured as having no extent, cannot be picked
                // here.
                if (!item.Visible && !(item is UnknownEntity) && !item.BoundsCache.IsEmpty && !item.BoundsCache.IsZero)
                {
                    if (pointIsRectangle || item.BoundsCache.Intersect(viewBounds))
                    {
                        item.Draw(vz);
                        if (vz.ConsumeVisibility())
                        {
                            if (filter == null || filter(item))
                            {
                                entities.Add(item);
                                if (first)
                                    break;
                            }
                        }
                    }
                }
            }
            return entities;
        }

        /// <summary>
        /// 添加图元到选择集
        /// </summary>
        /// <param name="es"></param>
        [Obsolete]
        public void AddSelection(IList<Entity> es)
        {
            // Entities already selected are skipped, so the selection holds no duplicates. No
            // event is raised.
            foreach (Entity ent in es)
            {
                if (!SeleEntityS.Contains(ent))
                {
                    ent.IsSelected = true;
                    SeleEntityS.Add(ent);
                }
            }
        }

        /// <summary>
        /// Replaces the selection and raises SeleEntityChanged once with the new list. When es is
        /// non-empty, SuppressSelectionEvent is left set, so the next ClearSelection, such as the
        /// one at the start of Command, keeps this selection in place.
        /// </summary>
        internal static void SetSelection(SnowDraw a, IList<Entity> es)
        {
            a.SuppressSelectionEvent = false;
            a.ClearSelection();
            if (es != null && es.Count > 0)
            {
                a.AddSelection(es);
                a.SuppressSelectionEvent = true;
            }
            a.RaiseSelectionChanged();
        }

        /// <summary>
        /// 1 is the cross, 2 the diamond, 3 the cross with diamond, 4 the system arrow and 5 the
        /// pan cursor. Any other value hides the cursor with the blank cursor, which is also what
        /// the constructor sets.
        /// </summary>
        internal void SetCursorKind(int a)
        {
            if (a == 1)
            {
                Cursor = Utility.CursorCross;
                return;
            }
            if (a == 2)
            {
                Cursor = Utility.CursorDiamond;
                return;
            }
            if (a == 3)
            {
                Cursor = Utility.CursorCrossDiamond;
                return;
            }
            if (a == 4)
            {
                Cursor = Cursors.Default;
                return;
            }
            if (a == 5)
            {
                Cursor = Cursors.NoMove2D;
                return;
            }
            Cursor = ViewportRenderer.BlankCursor;
        }

        #region 命令

        // 命令线程
        private static void RunCommand(object a)
        {
            // Runs on graDecThread. The third argument is either a bool saying whether to clear
            // the selection afterwards, or a follow-up command to run after cmd, in which case
            // clearing stays on. After the command and any follow-up, the ortho base point is
            // reset so the next point input is unconstrained. An exception in cmd ends the thread
            // before these steps run.
            CommandVoid endCommand = null;
            object[] args = (object[])a;
            CommandVoid cmd = (CommandVoid)args[0];
            Editor editor = (Editor)args[1];
            object option = args[2];
            bool endClear = true;
            if (option is bool)
                endClear = (bool)option;
            if (option is CommandVoid)
                endCommand = (CommandVoid)option;
            cmd(editor);
            if (endCommand != null)
                endCommand(editor);
            if (endClear)
                editor.ClearSeleEntityS();
            editor.draw.OrthoBasePoint = null;
        }

        /// <summary>
        /// Names are lowercased and trimmed, so " PL " and "pl" share one key. A name that is empty
        /// after trimming, or a null handler, is ignored. An existing name is rebound to the new
        /// handler rather than added twice.
        /// </summary>
        public void AddCommand(string name, CommandVoid t)
        {
            name = name.ToLower().Trim();
            if (string.IsNullOrEmpty(name) || t == null)
                return;
            if (myCommandS.ContainsKey(name))
            {
                myCommandS[name] = t;
                return;
            }
            myCommandS.Add(name, t);
        }

        /// <summary>
        /// Looks up the normalised name, and an unknown name does nothing. Commands started here
        /// always clear the selection when they end.
        /// </summary>
        public void Command(string name)
        {
            name = name.ToLower().Trim();
            if (!myCommandS.ContainsKey(name))
                return;
            CommandVoid cmd = myCommandS[name];
            Command(cmd, true);
        }

        /// <summary>
        /// Clears the selection and the ortho base, focuses the control and resets the tool. It
        /// then aborts any running command thread and starts cmd on a new one with a fresh Editor,
        /// so only one command runs at a time. The opening clear is skipped once if SetSelection
        /// left SuppressSelectionEvent set.
        /// </summary>
        public void Command(CommandVoid cmd, bool endClear = true)
        {
            ClearSelection();
            OrthoBasePoint = null;
            this.Focus();
            SetTool(null);
            CurrentCommand = cmd;
            if (graDecThread != null)
            {
                graDecThread.Abort();
                graDecThread = null;
            }
            graDecThread = new Thread(new ParameterizedThreadStart(RunCommand));
            graDecThread.Start(new object[] { cmd, new Editor(this), endClear });
        }

        /// <summary>
        /// Same as the other overload, except that endcom runs on the command thread right after
        /// cmd, and the selection is always cleared at the end.
        /// </summary>
        public void Command(CommandVoid cmd, CommandVoid endcom)
        {
            ClearSelection();
            OrthoBasePoint = null;
            this.Focus();
            SetTool(null);
            CurrentCommand = cmd;
            if (graDecThread != null)
            {
                graDecThread.Abort();
                graDecThread = null;
            }
            graDecThread = new Thread(new ParameterizedThreadStart(RunCommand));
            graDecThread.Start(new object[] { cmd, new Editor(this), endcom });
        }
        #endregion

        [Obsolete]
        public DimType GetDimType(string name)
        {
            // An unknown, null or empty name gives a new default DimType, which is not stored in
            // DimTypeS.
            if (!string.IsNullOrEmpty(name) && DimTypeS.ContainsKey(name))
                return DimTypeS[name];
            return new DimType();
        }

        [Obsolete]
        public void GetListAll(List<string> wuliliang)
        {
            // Adds a fixed string-table entry first. It then adds each non-empty layer name once,
            // in the order entities are met, skipping names the list already holds.
            wuliliang.Add(StringTable.GetString(5374));
            foreach (Entity e in Entities)
            {
                if (e.Layer != "" && !wuliliang.Contains(e.Layer))
                    wuliliang.Add(e.Layer);
            }
        }

        [Obsolete]
        public void ShowMode(bool v)
        {
            showMode = v;
        }

        protected override void Dispose(bool disposing)
        {
            // Worker threads are stopped before View is disposed, since the snap and visibility
            // threads draw through it.
            AbortFindPoint();
            if (graDecThread != null)
            {
                graDecThread.Abort();
                graDecThread = null;
            }
            if (visibleScanThread != null)
            {
                visibleScanThread.Abort();
            }
            if (View != null)
            {
                View.Dispose();
                View = null;
            }
            if (components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 当前视图范围
        /// </summary>
        internal Grand.Bound3d GetViewBounds()
        {
            // Converts the client corners (0,0) and (Width,Height) to world space, then widens Z
            // to −1..1 so flat entities at Z 0 fall inside the bounds.
            Grand.Point3d minPt = View.ScreenToWorld(ClientRectangle, new Point(0, 0));
            Grand.Point3d maxPt = View.ScreenToWorld(ClientRectangle, new Point(Width, Height));
            minPt.Z = -1d;
            maxPt.Z = 1d;
            return new Grand.Bound3d(minPt, maxPt);
        }

        /// <summary>
        /// Collects again, on a worker thread, the entities in view that click selection looks
        /// through; a scan still running is stopped first, and errors in the walk are swallowed.
        /// </summary>
        [Obsolete]
        public void Commit()
        {
            AbortVisibleScan();
            // ScanVisibleEntities records the running thread in visibleScanThread, which is how a
            // later AbortVisibleScan finds and stops this scan.
            new Thread(a =>
            {
                try
                {
                    ScanVisibleEntities(a);
                }
                catch (Exception)
                {
                }
            }).Start(null);
        }

        /// <summary>
        /// Also stops the snap search. Errors thrown by Abort are swallowed, and visibleScanThread
        /// is reset here only when the scan was still alive.
        /// </summary>
        internal void AbortVisibleScan()
        {
            AbortFindPoint();
            try
            {
                if (visibleScanThread != null && visibleScanThread.IsAlive)
                {
                    visibleScanThread.Abort();
                    visibleScanThread = null;
                }
            }
            catch
            {
            }
        }

        // 收集当前视图内可见的图元
        internal void ScanVisibleEntities(object a)
        {
            // Holds the visibleEntities lock for the whole walk, so the picking methods wait until
            // it finishes. The list is rebuilt by drawing each eligible entity into a
            // ClipTestPainter that covers the whole client area. The count is read once, and the
            // walk stops if Entities changes size meanwhile, leaving a partial list. Cached bounds
            // are not consulted, and the UnknownEntity test compares the exact type only.
            visibleScanThread = Thread.CurrentThread;
            try
            {
                lock (visibleEntities)
                {
                    visibleEntities.Clear();
                    Point minPt = new Point(0, 0);
                    Point maxPt = new Point(ClientRectangle.Width, ClientRectangle.Height);

                    ClipTestPainter g = new ClipTestPainter(View, DimTypeS, ClientRectangle.Width, ClientRectangle.Height, false, new ClipViewport(minPt, maxPt));

                    int count = Entities.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (count != Entities.Count)
                            break;
                        Entity ent = Entities[i];
                        if (!ent.Visible && !(ent.GetType() == typeof(UnknownEntity)))
                        {
                            ent.Draw(g);
                            if (g.ConsumeVisibility())
                            {
                                visibleEntities.Add(ent);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally, so an aborted or failed scan does not leave a stale thread
                // reference behind.
                visibleScanThread = null;
            }
        }

        // 插入索引
        internal void InsertEntity(Entity a, int b)
        {
            // Inserts at index b and sets the owner, without undo recording, events or a redraw.
            a.SetOwner(this);
            Entities.Insert(b, a);
        }

        internal int RemoveEntityAt(Entity a)
        {
            // Returns the entity's former index, or a negative value when it is absent, in which
            // case nothing changes. No undo record is added and no RemoveEntity event is raised.
            int num = this.Entities.IndexOf(a);
            if (num < 0)
            {
                return num;
            }
            a.SetOwner(null);
            this.Entities.RemoveAt(num);
            Created(null);
            return num;
        }

        // 光标
        internal Cursor CreateCursor(int a)
        {
            // The bitmap is square with a side of twice size. With CROSSBOX 10, size is 100 and
            // the bitmap is 200 × 200, while a = −3 gives size 50 and a blank, fully transparent
            // 100 × 100 cursor. The crosshair lines are drawn unless a is 1 or −3, and the pick
            // box unless a is 2 or −3.
            int size = a != -3 ? CROSSBOX * 10 : 50;
            Bitmap backBitmap = new Bitmap(size * 2, size * 2);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(backBitmap);
            Color backColor = Color.FromArgb(0, 0, 0, 0);
            g.Clear(backColor);
            Pen pen = new Pen(CURSORCOLOR);
            if (a != 1 && a != -3)
            {
                g.DrawLine(pen, 0, size, backBitmap.Width, size);
                g.DrawLine(pen, size, 0, size, backBitmap.Width);
            }
            if (a != 2 && a != -3)
            {
                Point[] points = new Point[4];
                // With size 100 and SELEBOX 6, the corners come out as (94,94), (106,94),
                // (106,106) and (94,106): a 12-pixel square centred on the cursor point.
                points[1] = new Point(size + SELEBOX, size - SELEBOX);
                points[0] = new Point(points[1].Y, points[1].Y);
                points[2] = new Point(points[1].X, points[1].X);
                points[3] = new Point(points[1].Y, points[1].X);
                g.DrawPolygon(pen, points);
            }
            // The cursor is built from an icon handle created from the finished bitmap, after
            // which the pen, graphics and bitmap are disposed.
            Cursor newCursor = new Cursor(backBitmap.GetHicon());
            pen.Dispose();
            g.Dispose();
            backBitmap.Dispose();
            return newCursor;
        }

        #region "录制&&回退管理"

        /// <summary>
        /// 开始记录
        /// </summary>
        [Obsolete]
        public void StartRecord()
        {
            // A non-empty open record is first moved onto the undo stack, and an empty one is
            // dropped. The new record captures the current view matrix and zoom, which undo and
            // redo later restore. If the undo stack then holds more than 20 records, the oldest is
            // removed.
            if (recordS != null && recordS.Count > 0)
                undoRecordS.Add(recordS);
            recordS = new UndoActionList(View.ViewMatrix, View.Zoom);
            if (undoRecordS.Count > 20)
                undoRecordS.RemoveAt(0);
        }

        /// <summary>
        /// 结束录制
        /// </summary>
        [Obsolete]
        public void EndRecord()
        {
            // Moves the open record onto the undo stack if it holds anything, and discards it if
            // empty. After this, AddRecord keeps nothing until StartRecord opens another record.
            if (recordS != null && recordS.Count > 0)
                undoRecordS.Add(recordS);
            recordS = null;
            if (undoRecordS != null && undoRecordS.Count > 20)
                undoRecordS.RemoveAt(0);
        }

        /// <summary>
        /// 清除录制
        /// </summary>
        [Obsolete]
        public void ClearRecord()
        {
            // Drops the open record and empties both stacks, so nothing done so far can be undone
            // or redone.
            recordS = null;
            undoRecordS.Clear();
            redoRecordS.Clear();
        }

        /// <summary>
        /// 不可撤销: the open record is dropped, so what the command does is not recorded.
        /// </summary>
        internal void SetNonUndoable(bool value)
        {
            // Passing false changes nothing.
            if (value)
                recordS = null;
        }

        /// <summary>
        /// 添加命令
        /// </summary>
        /// <param name="r"></param>
        [Obsolete]
        public void AddRecord(Revoke r)
        {
            // With no open record the action is not kept. A RevokeModify still raises a content
            // change either way.
            if (recordS != null)
                recordS.Add(r);
            if (r is RevokeModify)
                NotifyContentChange(this);
        }

        /// <summary>
        /// 撤销
        /// </summary>
        [Obsolete]
        public void PushRecord()
        {
            // Undo. An open non-empty record is taken first, so a command's unfinished changes are
            // undone before older ones. Otherwise the newest undo record is popped. ApplyAll
            // applies it and returns a record; when that is not null, its Transform and Factor
            // become the view and it goes onto the redo stack, capped at 20, and Reduction drops
            // selection, grips and tool state. The view is rescanned and redrawn even when nothing
            // was undone.
            UndoActionList r = null;
            if (recordS != null && recordS.Count > 0) // 先压recordS
            {
                r = recordS;
                recordS = null;
            }
            else if (undoRecordS.Count > 0)
            {
                r = undoRecordS[undoRecordS.Count - 1];
                undoRecordS.RemoveAt(undoRecordS.Count - 1);
            }
            if (r != null && r.Count > 0)
            {
                r = r.ApplyAll(this);
                if (r != null)
                {
                    View.ViewMatrix = r.Transform;
                    View.Zoom = r.Factor;
                    redoRecordS.Add(r);
                    if (redoRecordS.Count > 20)
                        redoRecordS.RemoveAt(0);
                    Reduction();
                }
            }
            Created(null);
            Commit();
            Draw();
        }

        /// <summary>
        /// 重做
        /// </summary>
        [Obsolete]
        public void PopRecord()
        {
            // Redo, mirroring PushRecord: it takes an open non-empty record first, otherwise the
            // newest redo record. The record returned by ApplyAll goes onto the undo stack, capped
            // at 20. Unlike PushRecord, a popped record is applied even when it is empty.
            UndoActionList r = null;
            if (recordS != null && recordS.Count > 0) // 先压recordS
            {
                r = recordS;
                recordS = null;
            }
            else if (redoRecordS.Count > 0)
            {
                r = redoRecordS[redoRecordS.Count - 1];
                redoRecordS.RemoveAt(redoRecordS.Count - 1);
            }
            if (r != null)
            {
                r = r.ApplyAll(this);
                if (r != null)
                {
                    View.ViewMatrix = r.Transform;
                    View.Zoom = r.Factor;
                    undoRecordS.Add(r);
                    if (undoRecordS.Count > 20)
                        undoRecordS.RemoveAt(0);
                    Reduction();
                }
            }
            Created(null);
            Commit();
            Draw();
        }
        #endregion

        /// <summary>
        /// 获取工作线程Editor
        /// </summary>
        [Obsolete]
        public Editor GetEditor
        {
            // Each read creates a new Editor bound to this control.
            get { return new Editor(this); }
        }

        #region "点工作"
        [Obsolete]
        public void OpenFindPoint(bool v /* 开关 */)
        {
            // Switching snapping either on or off stops any running search and clears the hovered
            // point and its label.
            ifFindPoint = v;
            AbortFindPoint();
            HoveredCatchPoint = null;
            CatchPointPreview = null;
        }

        /// <summary>
        /// 获取当前点（捕捉点或鼠标点，含正交处理）
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public Grand.Point3d FindPoint()
        {
            // Returns the hovered snap point while the cursor is within 10 pixels of its on-screen
            // position on both axes. Otherwise it returns the cursor's world point, turned back by
            // the view rotation and, in ortho mode, locked horizontally or vertically through
            // OrthoBasePoint.
            Grand.Point3d dPt;
            if (HoveredCatchPoint != null)
            {
                dPt = HoveredCatchPoint.getPoint();

                // Screen convert: the snapped point is in drawing coordinates, shown turned by the view rotation
                Point mPt = FormPoint(Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, View.ViewRotation) * dPt);

                // The test is strictly less than 10. A snap point exactly 10 pixels away in X or Y
                // is ignored, and the raw cursor point is used instead.
                if (Math.Abs(mPt.X - MouseLocation.X) < 10 && Math.Abs(mPt.Y - MouseLocation.Y) < 10)
                {
                    dPt = HoveredCatchPoint.getPoint();
                    return dPt;
                }
            }
            dPt = GetPoint(MouseLocation); // screen convert

            if (View.ViewRotation != 0)
                dPt = Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, -View.ViewRotation) * dPt;
            bool ifOrthogonal = Orthogonal;
            // Holding Shift flips the Orthogonal setting for this call only. Any nonzero
            // GetAsyncKeyState result counts as held.
            if (NativeMethods.GetAsyncKeyState(VK_SHIFT) != 0)
                ifOrthogonal = !ifOrthogonal;
            if (ifOrthogonal && OrthoBasePoint.HasValue)
            {
                Grand.Point3d pt = OrthoBasePoint.Value;
                // 正交处理
                Grand.Vector3d v = dPt - pt;
                // Keeps the larger displacement. From base (0,0) to cursor (5,2), |2| < |5|, so Y
                // is set to the base's 0 and the result is (5,0). When the magnitudes are equal, X
                // is locked instead.
                if (Math.Abs(v.Y) < Math.Abs(v.X))
                {
                    dPt.Y = pt.Y;
                }
                else
                {
                    dPt.X = pt.X;
                }
            }
            return dPt;
        }
        #endregion

        /// <summary>
        /// 设置工具类型
        /// </summary>
        /// <param name="t"></param>
        [Obsolete]
        public void setTool(ToolBase t)
        {
            // Resets hover, typed input, snapping, the ortho base, dynamic entities and cursor
            // text, and shows the cross-with-diamond cursor. The outgoing tool becomes
            // PreviousTool unless it is a plain ToolBase. If t is null or its Initialization
            // returns false, a new defaultTool instance is installed instead. The old tool gets
            // LoseFocus only after the new one is in place.
            HoverEntity = null;
            SetTextInputMode(false);
            OpenFindPoint(false);
            OrthoBasePoint = null;
            DynamicEntityS = null;
            DynamicEntity = null;
            CatchPointPreview = null;
            SetMouseString3("");
            SetCursorKind(3);
            ToolBase temp = CurrentTool; // 用作返回
            if (CurrentTool != null && CurrentTool.GetType() != typeof(ToolBase))
                PreviousTool = CurrentTool;
            if (t != null)
            {
                t.DrawHost = this;
                if (t.Initialization())
                {
                    CurrentTool = t;
                    if (temp != null)
                        temp.LoseFocus();
                    return;
                }
            }
            ToolBase tb = (ToolBase)Activator.CreateInstance(defaultTool, null);
            tb.DrawHost = this;
            tb.Initialization();
            CurrentTool = tb;
            if (temp != null)
                temp.LoseFocus();
        }

        [Obsolete]
        public void setTool2(ToolBase t)
        {
            // Same as setTool, except that PreviousTool is left unchanged.
            HoverEntity = null;
            SetTextInputMode(false);
            OpenFindPoint(false);
            OrthoBasePoint = null;
            DynamicEntityS = null;
            DynamicEntity = null;
            CatchPointPreview = null;
            SetMouseString3("");
            SetCursorKind(3);
            ToolBase temp = CurrentTool; // 用作返回
            if (t != null)
            {
                t.DrawHost = this;
                if (t.Initialization())
                {
                    CurrentTool = t;
                    if (temp != null)
                        temp.LoseFocus();
                    return;
                }
            }
            ToolBase tb = (ToolBase)Activator.CreateInstance(defaultTool, null);
            tb.DrawHost = this;
            tb.Initialization();
            CurrentTool = tb;
            if (temp != null)
                temp.LoseFocus();
        }

        // 屏幕坐标与真实坐标系转换
        //---------------------------------------------
        [Obsolete]
        public Grand.Point3d GetPoint(Point pt)
        {
            // Converts a screen pixel to a world point through the renderer using the client
            // rectangle, and FormPoint below does the reverse. Neither applies the view rotation,
            // which FindPoint and Draw handle separately.
            return View.ScreenToWorld(ClientRectangle, pt);
        }

        [Obsolete]
        public Point FormPoint(Grand.Point3d pt)
        {
            return View.WorldToScreen(ClientRectangle, pt);
        }

        /// <summary>
        /// 刷新画布
        /// </summary>
        [Obsolete]
        public void Draw()
        {
            // Skipped in the designer. Layer order matters. Inside the view-rotation matrix come
            // StartDraw, the entities, EndDraw, DynamicEntity, then either the grips and panels or
            // the drag preview, then DynamicEntityS, the snap marker and the text editor. The jig
            // and the cursor text are drawn after the matrix is popped, so they are not rotated.
            // Any exception ends the frame silently, and ReleaseContext still runs.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }
            Rectangle drawRect = ClientRectangle;
            // Returns early only when both the width and the height are under 2 pixels.
            if (drawRect.Width < 2 && ClientRectangle.Height < 2) return;
            View.RenderShaded(ClientRectangle);
            try
            {
                Geometry geometry = new Geometry(View, DimTypeS);
                geometry.PushMatrix();
                geometry.Rotated(Grand.Vector3d.ZAxis, View.ViewRotation);
                geometry.SetColor((byte)255, (byte)0, (byte)0);
                // MousePosition is the snapped, ortho-adjusted point, so StartDraw and EndDraw
                // handlers see where input would land.
                geometry.MousePosition = FindPoint();
                geometry.RegionBounds = GetViewBounds();
                if (StartDraw != null)
                    StartDraw(geometry);
                // 所有图纸对象
                DrawImage(geometry);

                if (EndDraw != null)
                    EndDraw(geometry);
                if (DynamicEntity != null)
                {
                    geometry.SetColor(DynamicEntity.Color);
                    DynamicEntity.Draw(geometry);
                }
                if (ActiveDrag == null)
                {
                    if (HotGrip != null && HotGrip.entityCopy != null)
                    {
                        geometry.SetColor(HotGrip.entityCopy.Color);
                        HotGrip.entityCopy.Draw(geometry);
                    }
                    // Grips are drawn in reverse order, skipping the hot grip. The hot grip is
                    // drawn last in red with ColorLocked set, so its own colour calls cannot
                    // change it and it stays on top.
                    for (int i = grips.Count - 1; i >= 0; i--)
                    {
                        if (!grips[i].Equals(HotGrip))
                            grips[i].Draw(geometry, View.Zoom);
                    }
                    if (HotGrip != null)
                    {
                        // 悬浮夹点置顶显示
                        if (!HotGrip.IsEntityHidden())
                        {
                            geometry.SetColor((byte)255, (byte)0, (byte)0);
                            geometry.ColorLocked = true;
                            HotGrip.Draw(geometry, View.Zoom);
                            geometry.ColorLocked = false;
                        }
                        HotGrip.SelectDraw(geometry, View.Zoom);
                    }
                    for (int i = GripPanels.Count - 1; i >= 0; i--)
                    {
                        GripPanels[i].DrawWithTransform(geometry, View.Zoom);
                    }
                }
                else
                {
                    ActiveDrag.Draw(geometry, GetPoint(MouseLocation));
                }
                if (DynamicEntityS != null)
                {
                    foreach (Entity ent in DynamicEntityS)
                    {
                        geometry.SetColor(ent.Color);
                        ent.Draw(geometry);
                    }
                }
                if (HoveredCatchPoint != null)
                {
                    HoveredCatchPoint.Draw(View.Zoom);
                }
                if (ActiveOperation != null)
                {
                    ActiveOperation.DrawEntity(geometry);
                }
                geometry.PopMatrix();
                if (CurrentTool != null && CurrentTool.ActiveJig != null)
                {
                    Grand.Point3d jigPt = FindPoint();
                    CurrentTool.ActiveJig.WorldDraw(jigPt, geometry);
                }

                // 绘制鼠标旁的文字
                //----------------------------
                if (MouseStringPreview != null) // 绘制鼠标输入内容
                {
                    // At most one label is shown, by priority: typed text, then the snap point
                    // name, then the hint text. It sits 20 pixels right of and 50 pixels below the
                    // cursor, converted to world space for the raster call.
                    Point orgMousePt = new Point(MouseLocation.X + 20, MouseLocation.Y + 50);
                    Grand.Point3d gMousePt = GetPoint(orgMousePt);
                    OpenGlInterop.DrawRasterImageAt(gMousePt, MouseStringPreview);
                }
                else if (CatchPointPreview != null) // 绘制捕捉点名称
                {
                    Point orgMousePt = new Point(MouseLocation.X + 20, MouseLocation.Y + 50);
                    Grand.Point3d gMousePt = GetPoint(orgMousePt);
                    OpenGlInterop.DrawRasterImageAt(gMousePt, CatchPointPreview);
                }
                else if (StringPreview != null)  // 绘制提示文本
                {
                    Point orgMousePt = new Point(MouseLocation.X + 20, MouseLocation.Y + 50);
                    Grand.Point3d gMousePt = GetPoint(orgMousePt);
                    OpenGlInterop.DrawRasterImageAt(gMousePt, StringPreview);
                }
            }
            catch
            {
            }
            View.ReleaseContext();
        }

        private void DrawImage(Geometry geometry)
        {
            // When the hot grip draws its own copy of the entity, the entity itself is skipped in
            // both passes so it is not drawn twice.
            bool self_drawing = HotGrip != null && HotGrip.IsEntityHidden();
            Grand.Bound3d clip = geometry.RegionBounds;
            foreach (Entity entity in Entities) // 画板图元
            {
                if (!entity.Visible && !(entity is UnknownEntity))
                {
                    // 避免自己画自己
                    if (self_drawing && entity.Equals(HotGrip.entity))
                        continue;
                    // An entity with empty bounds is measured once by drawing it into a
                    // CadGraphicsRenderer under the view rotation. If it still has no extent, it
                    // is stored as Zero and is no longer drawn or picked until its bounds are
                    // reset.
                    if (entity.BoundsCache.IsEmpty) // 动态求解一次
                    {
                        CadGraphicsRenderer pick = new CadGraphicsRenderer(DimTypeS, false);
                        pick.Rotated(Grand.Vector3d.ZAxis, View.ViewRotation);
                        entity.Draw(pick);
                        entity.BoundsCache = pick.Points;
                        if (entity.BoundsCache.IsEmpty)
                        {
                            entity.BoundsCache = Grand.Bound3d.Zero;
                            continue;
                        }
                    }
                    // SimpleTool bypasses culling; otherwise only entities whose bounds meet the
                    // view are drawn. Selected entities are left for the second pass.
                    if (SimpleTool || (!entity.BoundsCache.IsZero && entity.BoundsCache.Intersect(clip)))// 快速查询
                    {
                        if (!entity.IsSelected)
                        {
                            geometry.SetColor(entity.Color);
                            entity.Draw(geometry);
                        }
                    }
                }
            }

            // The second pass draws the selection between EnableDrawState and DisableDrawState,
            // after every other entity, so highlighted entities appear on top.
            View.EnableDrawState();
            foreach (Entity entity in SeleEntityS) // 选中图元高亮
            {
                if (!entity.Visible && !(entity is UnknownEntity))
                {
                    if (self_drawing && entity.Equals(HotGrip.entity))
                        continue;
                    geometry.SetColor(entity.Color);
                    entity.Draw(geometry);
                }
            }
            View.DisableDrawState();
        }

        // 使图元的边界在下次绘制时重新计算
        [Obsolete]
        public void Created(Entity ent = null)
        {
            // Sets the entity's BoundsCache to Infinity. A null entity does nothing.
            if (ent != null)
                ent.BoundsCache = Grand.Bound3d.Infinity;
        }

        // Reduction is not revoke
        [Obsolete]
        public void Reduction() // 图元和选择集归零
        {
            // Resets to the default tool. It clears the selection flags and list, grips, dynamic
            // entities, the snap search, any text edit (discarding it) and all cursor text, then
            // redraws. No entity is changed and nothing is recorded.
            HoverEntity = null;
            SetCursorKind(3);
            ResetTool(this, null);
            DynamicEntity = null;
            foreach (Entity en in SeleEntityS)
                en.IsSelected = false;
            SeleEntityS.Clear();
            grips.Clear();
            GripPanels.Clear();
            DynamicEntity = null;
            DynamicEntityS = null;
            HotGrip = null;
            AbortFindPoint();

            if (ActiveOperation != null)
            {
                ActiveOperation.CompleteEdit(false);
                ClearSelection();
                ActiveOperation = null;
            }

            MouseString = "";
            MouseStringPreview = null;
            CatchPointPreview = null;
            StringPreview = null;
            Draw();
        }

        /// <summary>
        /// 释放渲染内核
        /// </summary>
        [Obsolete]
        public void FreeKernel()
        {
        }

        /// <summary>
        /// 单条图元添加
        /// </summary>
        /// <param name="e"></param>
        [Obsolete]
        public void AddEntity(Entity e)
        {
            // Appends to both the content and visibleEntities and sets the bounds to Infinity. It
            // records an UndoEntityPosition if a record is open. It does not redraw.
            e.SetOwner(this);
            Entities.Add(e);
            // A new entity is offered to the point and window picks before the next view scan.
            lock (visibleEntities) visibleEntities.Add(e);
            Created(e);
            AddRecord(new UndoEntityPosition(e));
            NotifyContentChange(this);
        }

        /// <summary>
        /// 多条图元添加
        /// </summary>
        /// <param name="es"></param>
        [Obsolete]
        public void AddEntityS(IList<Entity> es)
        {
            // Works as AddEntity for each entity, with a single content-change notice at the end.
            foreach (var e in es)
            {
                e.SetOwner(this);
                Entities.Add(e);
                lock (visibleEntities) visibleEntities.Add(e);
                Created(e);
                AddRecord(new UndoEntityPosition(e));
            }
            NotifyContentChange(this);
        }

        /// <summary>
        /// 设置图纸内容
        /// </summary>
        /// <param name="es"></param>
        /// <param name="dimTypeS"></param>
        public void SetEntityS(IList<Entity> es, Dictionary<string, DimType> dimTypeS)
        {
            // Swaps in a new content list and new dimension types without touching undo, selection
            // or tool. visibleEntities is emptied, so point and window picks find nothing until
            // the next scan.
            visibleEntities.Clear();
            Entities = es;
            foreach (var e in Entities)
            {
                e.SetOwner(this);
                e.Created();
            }
            DimTypeS = dimTypeS;
        }

        /// <summary>
        /// 删除图元集合
        /// </summary>
        /// <param name="es"></param>
        internal void DeleteEntities(IList<Entity> es)
        {
            // Null or empty input does nothing. Each entity is offered to RemoveEntity handlers
            // with one CancelEventArgs that is reset before each call, and a handler that cancels
            // spares only that entity. The index taken before removal goes into the undo record,
            // and the control redraws once at the end.
            if (es == null || es.Count == 0) return;
            var cea = new CancelEventArgs();
            foreach (Entity ent in es)
            {
                if (removeEntityEvent != null)
                {
                    cea.Cancel = false;
                    removeEntityEvent(ent, cea);
                    if (cea.Cancel) continue;
                }
                int ix = Entities.IndexOf(ent);
                Entities.Remove(ent);
                SeleEntityS.Remove(ent);
                ent.IsSelected = false;
                // Stepping i back after RemoveAt makes the loop re-examine the item that slid into
                // slot i, so adjacent grips of the same entity are all removed.
                for (int i = 0; i < grips.Count; i++)
                {
                    if (grips[i].entity.Equals(ent))
                    {
                        int index = i;
                        i -= 1;
                        grips.RemoveAt(index);
                    }
                }
                for (int i = 0; i < GripPanels.Count; i++)
                {
                    if (GripPanels[i].entity.Equals(ent))
                    {
                        int index = i;
                        i -= 1;
                        GripPanels.RemoveAt(index);
                    }
                }
                AddRecord(new UndoEntityIndex(ent, ix));
            }
            NotifyContentChange(this);
            Draw();
        }

        internal void DeleteEntity(Entity a)
        {
            // A cancelled RemoveEntity event, or an entity not in the list, leaves everything
            // unchanged. Otherwise removal works as in DeleteEntities, and SelectionCache is
            // refreshed from what remains selected.
            if (removeEntityEvent != null)
            {
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                removeEntityEvent(a, cancelEventArgs);
                if (cancelEventArgs.Cancel) return;
            }
            int ix = Entities.IndexOf(a);
            if (ix >= 0)
            {
                Entities.RemoveAt(ix);
                SeleEntityS.Remove(a);
                a.IsSelected = false;
                for (int i = 0; i < grips.Count; i++)
                {
                    if (grips[i].entity.Equals(a))
                    {
                        int index = i;
                        grips.RemoveAt(index);
                        i -= 1;
                    }
                }
                for (int i = 0; i < GripPanels.Count; i++)
                {
                    if (GripPanels[i].entity.Equals(a))
                    {
                        int index = i;
                        i -= 1;
                        GripPanels.RemoveAt(index);
                    }
                }
                AddRecord(new UndoEntityIndex(a, ix));
                SelectionCache = SeleEntityS.Count > 0 ? SeleEntityS.ToArray() : null;
                NotifyContentChange(this);
                Draw();
            }
        }

        /// <summary>
        /// 多条图元删除
        /// </summary>
        /// <param name="F"></param>
        [Obsolete]
        public void RemoveAll(Func<Entity, bool> F)
        {
            // A null predicate empties the content at once, with no undo records, owner resets or
            // selection updates. Otherwise entities are tested from last to first, so a removal
            // never shifts indices still to be tested. Each recorded index is therefore the
            // entity's position at the moment of removal. Undo records are made only while a
            // record is open.
            AbortVisibleScan();
            if (F == null)
            {
                Entities.Clear();
                Created(null);
                Commit();
                return;
            }
            for (int i = Entities.Count - 1; i >= 0; i--)
            {
                if (F(Entities[i]))
                {
                    SeleEntityS.Remove(Entities[i]);
                    Entities[i].IsSelected = false;
                    for (int j = grips.Count - 1; j >= 0; j--)
                    {
                        if (grips[j].entity.Equals(Entities[i]))
                        {
                            grips.RemoveAt(j);
                        }
                    }
                    for (int j = GripPanels.Count - 1; j >= 0; j--)
                    {
                        if (GripPanels[j].entity.Equals(Entities[i]))
                        {
                            GripPanels.RemoveAt(j);
                        }
                    }
                    Entities[i].SetOwner(null);
                    if (recordS != null)
                    {
                        AddRecord(new UndoEntityIndex(Entities[i], i));
                    }
                    Entities.RemoveAt(i);
                }
            }
            // visibleEntities is emptied, and Commit starts a fresh scan to refill it.
            visibleEntities.Clear();
            Created(null);
            Commit();
            NotifyContentChange(this);
        }

        /// <summary>
        /// 重新置零
        /// </summary>
        [Obsolete]
        public void RemoveID()
        {
            Created(null);
        }

        /// <summary>
        /// 所有图元转换到集合
        /// </summary>
        [Obsolete]
        public List<Entity> ToList()
        {
            // Returns a new list holding the same entity objects.
            List<Entity> entitys = new List<Entity>();
            entitys.AddRange(Entities);
            return entitys;
        }

        /// <summary>
        /// 按条件筛选图元
        /// </summary>
        /// <param name="F"></param>
        /// <returns></returns>
        [Obsolete]
        public List<Entity> Where(Func<Entity, bool> F)
        {
            List<Entity> entitys = new List<Entity>();
            foreach (Entity item in Entities)
            {
                if (F(item))
                {
                    entitys.Add(item);
                }
            }
            return entitys;
        }

        /// <summary>
        /// 遍历所有图元
        /// </summary>
        /// <param name="F"></param>
        [Obsolete]
        public void ForEach(Action<Entity> F)
        {
            foreach (Entity item in Entities)
            {
                F(item);
            }
        }

        /// <summary>
        /// 爆炸
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        [Obsolete]
        public List<Entity> ExplodeEntity(Entity e)
        {
            EntityRecorder vk = new EntityRecorder(DimTypeS);
            e.Draw(vk);
            return vk.Entities;
        }

        /// <summary>
        /// 所有图元的个数
        /// </summary>
        /// <returns></returns>
        [Obsolete]
        public int Count()
        {
            return Entities.Count;
        }

        /// <summary>
        /// 注册类型
        /// </summary>
        /// <param name="ty"></param>
        [Obsolete]
        public void RegisterType(Type ty)
        {
            // Adds ty only when the search reaches the end without a match, so each type appears
            // at most once.
            int p = 0;
            foreach (var item in RegisteredTypes)
            {
                if (item == ty)
                    break;
                p++;
            }
            if (p == RegisteredTypes.Count)
                RegisteredTypes.Add(ty);
        }

        /// <summary>
        /// 清除选中图元
        /// </summary>
        /// <param name="E"></param>
        [Obsolete]
        public void ClearSeleEntityS(Entity E)
        {
            // Deselects one entity and drops its grips and panels. The hot grip is cleared even if
            // it belonged to another entity, and no selection event is raised.
            HotGrip = null;
            E.IsSelected = false;
            SeleEntityS.Remove(E);
            for (int j = 0; j < grips.Count; j++)
            {
                if (E.Equals(grips[j].entity))
                {
                    int index = j;
                    grips.RemoveAt(index);
                    j -= 1;
                }
            }
            for (int j = 0; j < GripPanels.Count; j++)
            {
                if (E.Equals(GripPanels[j].entity))
                {
                    int index = j;
                    GripPanels.RemoveAt(index);
                    j -= 1;
                }
            }
        }

        #region 图元寻址
        /// <summary>
        /// 获取当前可见且未选中的图元列表
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        [Obsolete]
        public List<Entity> SeleEntity(Func<Entity, bool> filter)
        {
            // Returns the visible-list entities not yet selected that pass filter, topmost first.
            // The selection is not changed.
            AbortFindPoint();
            List<Entity> es = new List<Entity>();
            // These methods lock visibleEntities. ScanVisibleEntities takes the same lock while
            // it fills the list, and errors during the walk are swallowed, which yields a
            // partial list.
            lock (visibleEntities)
            {
                try
                {
                    for (int i = visibleEntities.Count - 1; i >= 0; i--)
                    {
                        if (!visibleEntities[i].Visible && !visibleEntities[i].IsSelected)
                        {
                            if (filter == null || filter(visibleEntities[i]))
                            {
                                es.Add(visibleEntities[i]);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return es;
        }

        /// <summary>
        /// 完全选中或部分选中
        /// </summary>
        /// <param name="spt"></param>
        /// <param name="ept"></param>
        /// <param name="isL"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        [Obsolete]
        public bool SeleEntity(Grand.Point3d spt, Grand.Point3d ept, bool isL, Func<Entity, bool> filter)
        {
            // Converts both corners to screen pixels and orders them, so the box can be dragged in
            // any direction: corners at (300,50) and (100,200) give (100,50)–(300,200). isL is
            // passed as the flag FindEntities documents as requiring the whole entity inside.
            // Matches among unselected visible entities are added to the selection, and the result
            // is true if any were added. On an exception the result is false, but entities added
            // before it stay selected.
            AbortFindPoint();

            Point spt2 = FormPoint(spt);
            Point ept2 = FormPoint(ept);

            int s = 0;
            if (spt2.Y < ept2.Y)
            {
                s = spt2.Y;
            }
            else
            {
                s = ept2.Y;
            }
            int z = 0;
            if (spt2.X < ept2.X)
            {
                z = spt2.X;
            }
            else
            {
                z = ept2.X;
            }
            Point minpt = new Point(z, s);
            int s2 = 0;
            if (spt2.Y > ept2.Y)
            {
                s2 = spt2.Y;
            }
            else
            {
                s2 = ept2.Y;
            }
            int s1 = 0;
            if (spt2.X > ept2.X)
            {
                s1 = spt2.X;
            }
            else
            {
                s1 = ept2.X;
            }
            Point maxpt = new Point(s1, s2);
            bool flag = false;

            Rectangle rect2 = ClientRectangle;
            Rectangle rect1 = ClientRectangle;
            var vz = new ClipTestPainter(View, DimTypeS, rect1.Width, rect2.Height, isL, new ClipViewport(minpt, maxpt));
            bool result = false;
            lock (visibleEntities)
            {
                try
                {
                    for (int i = visibleEntities.Count - 1; i >= 0; i--)
                    {
                        if (!visibleEntities[i].Visible && !visibleEntities[i].IsSelected)
                        {
                            visibleEntities[i].Draw(vz);
                            if (vz.ConsumeVisibility())
                            {
                                if (filter == null || filter(visibleEntities[i]))
                                {
                                    SeleEntityS.Add(visibleEntities[i]);
                                    visibleEntities[i].IsSelected = true;
                                    flag = true;
                                }
                            }
                        }
                    }
                    result = flag;
                }
                catch
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 点选
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="filter"></param>
        /// <returns>1 选中，0 取消选中，-1 无变化</returns>
        [Obsolete]
        public int SeleEntity(Point pt, Func<Entity, bool> filter)
        {
            // Tests a box reaching SELEBOX pixels from pt, 12 pixels square at SELEBOX 6, against
            // the visible list from the top down. With Shift held, the first already-selected
            // entity hit is deselected and 0 is returned. The first unselected hit that passes
            // filter is selected and 1 is returned. Otherwise the result is −1. Selected entities
            // are passed over when Shift is up or when they are not hit.
            AbortFindPoint();
            int result = -1;
            Point rpt = new Point(pt.X + SELEBOX, pt.Y + SELEBOX);
            Point dpt = new Point(pt.X - SELEBOX, pt.Y - SELEBOX);
            Rectangle rect2 = ClientRectangle;
            Rectangle rect1 = ClientRectangle;
            var vz = new ClipTestPainter(View, DimTypeS, rect1.Width, rect2.Height, false, new ClipViewport(dpt, rpt));
            lock (visibleEntities)
            {
                for (int i = visibleEntities.Count - 1; i >= 0; i--)
                {
                    if (!visibleEntities[i].Visible)
                    {
                        visibleEntities[i].Draw(vz);
                        bool flag = vz.ConsumeVisibility();
                        if (visibleEntities[i].IsSelected)
                        {
                            // 按住 Shift 点击已选中图元则取消选中
                            if (NativeMethods.GetAsyncKeyState(VK_SHIFT) == 0 || !flag)
                                continue;
                            visibleEntities[i].IsSelected = false;
                            SeleEntityS.Remove(visibleEntities[i]);
                            // Grips are rebuilt only if some are shown, so they no longer include
                            // the entity just deselected.
                            if (grips.Count > 0 || GripPanels.Count > 0)
                                UpdateGrips();
                            return 0;
                        }
                        if (flag)
                        {
                            if (filter == null || filter(visibleEntities[i]))
                            {
                                result = 1;
                                SeleEntityS.Add(visibleEntities[i]);
                                visibleEntities[i].IsSelected = true;
                                return result;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 检查鼠标所在位置的图元是否符合 filter
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="filter"></param>
        [Obsolete]
        public void SeleEntityFun(Point pt, Func<Entity, bool> filter)
        {
            // Walks the visible list from the top down and stops at the first hit that the filter
            // accepts. It returns nothing and changes no selection, so its only effect comes from
            // what filter does while it is called.
            AbortFindPoint();
            Point rpt = new Point(pt.X + SELEBOX, pt.Y + SELEBOX);
            Point dpt = new Point(pt.X - SELEBOX, pt.Y - SELEBOX);
            Rectangle rect2 = ClientRectangle;
            Rectangle rect1 = ClientRectangle;
            var t = new ClipTestPainter(View, DimTypeS, rect1.Width, rect2.Height, false, new ClipViewport(dpt, rpt));

            lock (visibleEntities)
            {
                try
                {
                    for (int i = visibleEntities.Count - 1; i >= 0; i--)
                    {
                        if (!visibleEntities[i].Visible)
                        {
                            visibleEntities[i].Draw(t);
                            if (t.ConsumeVisibility() && (filter == null || filter(visibleEntities[i])))
                                break;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 获取矩形框内的图元
        /// </summary>
        /// <param name="spt"></param>
        /// <param name="ept"></param>
        /// <param name="isL"></param>
        /// <param name="filter"></param>
        [Obsolete]
        public List<Entity> SeleEntity2(Grand.Point3d spt, Grand.Point3d ept, bool isL, Func<Entity, bool> filter)
        {
            // Orders the box corners as SeleEntity does, but searches all of Entities rather than
            // the visible list. It applies filter before drawing and returns the matches without
            // selecting them.
            Point spt2 = FormPoint(spt);
            Point ept2 = FormPoint(ept);

            int s = 0;
            if (spt2.Y < ept2.Y)
            {
                s = spt2.Y;
            }
            else
            {
                s = ept2.Y;
            }

            int z = 0;
            if (spt2.X < ept2.X)
            {
                z = spt2.X;
            }
            else
            {
                z = ept2.X;
            }

            Point minpt = new Point(z, s);
            int s2 = 0;
            if (spt2.Y > ept2.Y)
            {
                s2 = spt2.Y;
            }
            else
            {
                s2 = ept2.Y;
            }
            int s1 = 0;
            if (spt2.X > ept2.X)
            {
                s1 = spt2.X;
            }
            else
            {
                s1 = ept2.X;
            }
            Point maxpt = new Point(s1, s2);
            List<Entity> es = new List<Entity>();

            Rectangle rect2 = ClientRectangle;
            Rectangle rect1 = ClientRectangle;
            var vz = new ClipTestPainter(View, DimTypeS, rect1.Width, rect2.Height, isL, new ClipViewport(minpt, maxpt));
            for (int i = Entities.Count - 1; i >= 0; i--)
            {
                if (!Entities[i].Visible && !Entities[i].IsSelected
                    && !(Entities[i].GetType() == typeof(UnknownEntity)))
                {
                    if (filter == null || filter(Entities[i]))
                    {
                        Entities[i].Draw(vz);
                        if (vz.ConsumeVisibility())
                        {
                            es.Add(Entities[i]);
                        }
                    }
                }
            }
            return es;
        }
        #endregion

        [Obsolete]
        public void UpdateGrips()
        {
            // Rebuilds grips and panels from the selection, tagging each with its entity, and each
            // panel also with this control. With more than one entity selected, once the total
            // grip count passes 50, all grips and panels are dropped and building stops. A single
            // selected entity keeps any number of grips.
            grips.Clear();
            GripPanels.Clear();
            HotGrip = null;
            foreach (var ent in SeleEntityS)
            {
                var entityGrips = new List<Grip>();
                var entityPanels = new List<GripPanel>();
                ent.GetGripPoints(entityGrips);
                ent.GetGripPanels(entityPanels);
                foreach (var grip in entityGrips)
                    grip.entity = ent;
                foreach (var gripPanel in entityPanels)
                {
                    gripPanel.drawing = this;
                    gripPanel.entity = ent;
                }
                this.grips.AddRange(entityGrips);
                this.GripPanels.AddRange(entityPanels);

                if (SeleEntityS.Count > 1 && this.grips.Count > 50)
                {
                    this.grips.Clear();
                    this.GripPanels.Clear();
                    return;
                }
            }
        }

        #region "选中图元视图"
        // 显示指定范围，不修改视图角度
        public void Show(Grand.Point3d sp, Grand.Point3d ep)
        {
            // Normalises the two corners, so they may be given in any order.
            double ax = sp.X < ep.X ? sp.X : ep.X;
            double bx = sp.X > ep.X ? sp.X : ep.X;
            double ay = sp.Y < ep.Y ? sp.Y : ep.Y;
            double by = sp.Y > ep.Y ? sp.Y : ep.Y;
            // Zoom is in world units per pixel. A 100-unit margin is added to each extent, and the
            // larger ratio wins so the whole box fits. For example, a 900 × 400 box in a 1000 ×
            // 500 client gives 1000/1000 = 1 and 500/500 = 1, so the zoom is 1.
            double sizeA = (bx - ax + 100) / ClientRectangle.Width; // 每个像素跨越
            double sizeB = (by - ay + 100) / ClientRectangle.Height;
            double baseSide = (sizeA > sizeB) ? sizeA : sizeB;
            View.Zoom = baseSide; // 修改比例因子

            // The angle of the view's X axis is read first, so the current rotation can be kept.
            double oldAngel = (View.ViewMatrix * new Grand.Vector2d(1, 0)).Angle();

            //平移
            Grand.Matrax3d M2 = new Grand.Matrax3d(1, 0, 0, -ax - (bx - ax) * 0.5
                                                , 0, 1, 0, -ay - (by - ay) * 0.5
                                                , 0, 0, 1, 0
                                                , 0, 0, 0, 1);
            // The translation moves the box centre to the origin, and the kept rotation is applied
            // on top, which centres the box on screen.
            View.ViewMatrix = Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, oldAngel) * M2;
            Draw();
        }

        /// <summary>
        /// 所有图元显示，这里是不修改画图的角度
        /// </summary>
        public void ShowAll()
        {
            // Fits the view to the combined extent of every entity whose exact type is not
            // UnknownEntity, including those whose Visible flag is set, then rescans visibility.
            // Does nothing when the content is empty.
            if (Entities.Count == 0) return;
            CadGraphicsRenderer vk = new CadGraphicsRenderer(DimTypeS, true);
            foreach (Entity e in Entities)
            {
                if (!(e.GetType() == typeof(UnknownEntity)))
                    e.Draw(vk);
            }
            Grand.Point3d b = vk.Points.RTPoint;
            Grand.Point3d a = vk.Points.LBPoint;
            Show(a, b);
            Commit();
        }

        /// <summary>
        /// 获得图纸矩阵
        /// </summary>
        /// <returns></returns>
        public Grand.Matrax3d GetShowMatrax()
        {
            // Returns the view matrix with the zoom packed into V15. SetShowMatrax unpacks it and
            // restores V15 to 1, so the two methods round-trip.
            Grand.Matrax3d _result = View.ViewMatrix;
            _result.V15 = View.Zoom;
            return _result;
        }

        /// <summary>
        /// 设置图纸矩阵
        /// </summary>
        /// <param name="m"></param>
        public void SetShowMatrax(Grand.Matrax3d m)
        {
            View.Zoom = m.V15;
            m.V15 = 1;
            View.ViewMatrix = m;
            Draw();// 修改矩阵立即刷新
        }
        #endregion

        [Obsolete]
        public void GetBoundingBox(Entity e, ref Grand.Point3d minPoint, ref Grand.Point3d maxPoint)
        {
            // Draws e into an unrotated bounds renderer and returns its lower-left and upper-right
            // corners. Neither the Visible flag nor UnknownEntity is checked.
            CadGraphicsRenderer vk = new CadGraphicsRenderer(DimTypeS, false);
            e.Draw(vk);
            minPoint = vk.Points.LBPoint;
            maxPoint = vk.Points.RTPoint;
        }

        [Obsolete]
        public void GetBoundingBoxAll(ref Grand.Point3d minPoint, ref Grand.Point3d maxPoint)
        {
            // With no entities, the ref points are left as they were passed in.
            if (Entities.Count == 0) return;
            CadGraphicsRenderer vk = new CadGraphicsRenderer(DimTypeS, true);
            foreach (Entity e in Entities)
            {
                if (!(e.GetType() == typeof(UnknownEntity)))
                    e.Draw(vk);
            }
            minPoint = vk.Points.LBPoint;
            maxPoint = vk.Points.RTPoint;
        }

        /// <summary>
        /// 拾取名称
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="filter"></param>
        [Obsolete]
        public List<object> PickName(Point pt, Action<Geometry> filter)
        {
            // filter draws into a NamedEntityRecorder over a box reaching SELEBOX pixels from pt.
            // The recorded objects are returned, or null instead of an empty list.
            Point rpt = new Point(pt.X + SELEBOX, pt.Y + SELEBOX);
            Point dpt = new Point(pt.X - SELEBOX, pt.Y - SELEBOX);
            Rectangle rect2 = ClientRectangle;
            Rectangle rect1 = ClientRectangle;
            var vz = new NamedEntityRecorder(View, DimTypeS, rect1.Width, rect2.Height, false, dpt, rpt);
            filter(vz);
            return vz.Entities.Count > 0 ? vz.Entities : null;
        }

        [Obsolete]
        public List<object> PickName(Entity e, Point pt)
        {
            Point rpt = new Point(pt.X + SELEBOX, pt.Y + SELEBOX);
            Point dpt = new Point(pt.X - SELEBOX, pt.Y - SELEBOX);
            Rectangle rect2 = ClientRectangle;
            Rectangle rect1 = ClientRectangle;
            var t = new NamedEntityRecorder(View, DimTypeS, rect1.Width, rect2.Height, false, dpt, rpt);
            e.Draw(t);
            return t.Entities.Count > 0 ? t.Entities : null;
        }

        internal static List<object> PickNamesInBox(SnowDraw a, Entity b, Grand.Bound2d c)
        {
            // The box corners are converted exactly as given and are not reordered.
            Point spt = a.FormPoint(new Grand.Point3d(c.X1, c.Y1, 0));
            Point ept = a.FormPoint(new Grand.Point3d(c.X2, c.Y2, 0));
            var t = new NamedEntityRecorder(a.View, a.DimTypeS, a.ClientRectangle.Width, a.ClientRectangle.Height, false, spt, ept);
            b.Draw(t);
            return t.Entities.Count > 0 ? t.Entities : null;
        }

        internal static List<object> PickNamesAtPoint(SnowDraw a, Entity b, Grand.Point3d c)
        {
            Point pt = a.FormPoint(c);
            Point rpt = new Point(pt.X + SELEBOX, pt.Y + SELEBOX);
            Point dpt = new Point(pt.X - SELEBOX, pt.Y - SELEBOX);
            var t = new NamedEntityRecorder(a.View, a.DimTypeS, a.ClientRectangle.Width, a.ClientRectangle.Height, false, dpt, rpt);
            b.Draw(t);
            return t.Entities.Count > 0 ? t.Entities : null;
        }

        internal static List<object> PickNamesWithFilter(SnowDraw a, Grand.Point3d b, Action<Geometry> filter)
        {
            Point pt = a.FormPoint(b);
            Point rpt = new Point(pt.X + SELEBOX, pt.Y + SELEBOX);
            Point dpt = new Point(pt.X - SELEBOX, pt.Y - SELEBOX);
            var t = new NamedEntityRecorder(a.View, a.DimTypeS, a.ClientRectangle.Width, a.ClientRectangle.Height, false, dpt, rpt);
            filter(t);
            return t.Entities.Count > 0 ? t.Entities : null;
        }

        /// <summary>
        /// 获取图元集合的包围盒
        /// </summary>
        /// <param name="es"></param>
        /// <param name="minPoint"></param>
        /// <param name="maxPoint"></param>
        [Obsolete]
        public static void GetListBoundingBox(List<Entity> es, ref Grand.Point3d minPoint, ref Grand.Point3d maxPoint)
        {
            // Uses no dimension types. An empty list leaves the ref points unchanged.
            if (es.Count == 0) return;
            CadGraphicsRenderer vk = new CadGraphicsRenderer(null, false);
            foreach (Entity e in es)
            {
                if (!(e.GetType() == typeof(UnknownEntity)))
                    e.Draw(vk);
            }
            minPoint = vk.Points.LBPoint;
            maxPoint = vk.Points.RTPoint;
        }

        /// <summary>
        /// 获取所有交点
        /// </summary>
        /// <param name="es"></param>
        /// <param name="lx"></param>
        /// <returns></returns>
        [Obsolete]
        public List<Grand.Point2d> Intersect(IList<Entity> es, Grand.Line2d lx)
        {
            // Each entity whose exact type is not UnknownEntity is drawn into a
            // ProjectedLineRenderer for lx, which collects the intersection points.
            ProjectedLineRenderer vk2 = new ProjectedLineRenderer(DimTypeS, lx);
            foreach (Entity e in es)
            {
                if (!(e.GetType() == typeof(UnknownEntity)))
                    e.Draw(vk2);
            }
            return vk2.IntersectionPoints;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="g">画笔</param>
        /// <param name="es">图元集合</param>
        /// <param name="minPt">打印范围的最小点</param>
        /// <param name="maxPt">打印范围的最大点</param>
        /// <param name="size">打印区域</param>
        /// <param name="zoom">是否拉伸填满打印区域，否则按等比例居中</param>
        /// <param name="ColorMode">打印颜色模式</param>
        /// <param name="LineW">实线线宽</param>
        /// <param name="textLineW">文本线宽</param>
        [Obsolete]
        public void PrintingEntity(System.Drawing.Graphics g, IList<Entity> es, Grand.Point2d minPt, Grand.Point2d maxPt, Rectangle size, bool zoom, int ColorMode, float LineW, float textLineW)
        {
            // bw and bh are output units per drawing unit on each axis. With zoom, the two axes
            // scale separately so the drawing fills size. Otherwise the smaller scale is used for
            // both and the drawing is centred. For example, a 200 × 100 drawing in a 400 × 400
            // area gives bw 2 and bh 4, so the scale is 2 and the drawing fills a 400 × 200 area
            // placed 100 units down from size.Y.
            double drawWidth = maxPt.X - minPt.X;
            double drawHeight = maxPt.Y - minPt.Y;
            double bw = size.Width / drawWidth;
            double bh = size.Height / drawHeight;
            if (zoom)
            {
                g.IntersectClip(size);
                g.TranslateTransform(size.X, size.Y);
            }
            else
            {
                double scale = (bw < bh) ? bw : bh;
                drawWidth *= scale;
                drawHeight *= scale;
                //起始点坐标
                int x = size.X + (int)((size.Width - drawWidth) * 0.5);
                int y = size.Y + (int)((size.Height - drawHeight) * 0.5);
                Rectangle rect = new Rectangle(x, y, (int)drawWidth, (int)drawHeight);
                g.IntersectClip(rect);
                g.TranslateTransform(x, y);
                bh = scale;
                bw = bh;
            }
            Grand.Point2d sizeTranslate = new Grand.Point2d(bw, bh);
            PrintingGeometry vk = new PrintingGeometry(g, minPt, maxPt, sizeTranslate, ColorMode, LineW, textLineW, DimTypeS);
            // A null es prints the whole drawing.
            if (es == null) es = Entities;
            foreach (Entity e in es)
            {
                if (!(e.GetType() == typeof(UnknownEntity)))
                {
                    vk.SetColor(e.Color);
                    e.Draw(vk);
                }
            }
        }

        #region "内部事件"
        /// <summary>
        /// 刷新图纸
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Every paint message triggers a full redraw through Draw.
            Draw();
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The right button first sets tool status 4. If typed text is pending, it is submitted
            // as input and the click goes no further. The left button either works the text editor
            // or goes to the tool, and then the view redraws. A right click with no editor and no
            // pending text reaches RMouseDown.
            this.Focus();
            MouseLocation = e.Location;
            MousePt2 = e.Location;
            if (e.Button == MouseButtons.Right)
            {
                if (CurrentTool != null)
                    CurrentTool.SetStatus(4);
                if (MouseString != null && MouseString != "" && CurrentTool != null)
                {
                    CurrentTool.InputString(MouseString);
                    SetMouseString("", 0);
                    return;
                }
            }
            if (e.Button == MouseButtons.Left)
            {
                if (ActiveOperation != null) // 文字编辑状态
                {
                    // The mouse point is turned back by the view rotation so that it matches the
                    // editor's unrotated coordinates.
                    Grand.Point3d _tmpPt = Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, -View.ViewRotation) * GetPoint(MouseLocation);
                    if (ActiveOperation.HitTest(_tmpPt))
                    {
                        ActiveOperation.SetCaretByPoint(_tmpPt);
                    }
                    else
                    {
                        // A click outside the text ends the edit. A record is opened and the
                        // returned modification is stored in it, and if the edit had a target
                        // entity, the select tool takes over.
                        StartRecord();
                        RevokeModify vc = ActiveOperation.CompleteEdit(true);
                        ClearSelection();

                        if (vc != null)
                        {
                            AddRecord(vc);
                            NotifyContentChange(this);
                        }
                        bool hasTarget = ActiveOperation.TargetEntity != null;
                        ActiveOperation = null;
                        if (hasTarget)
                        {
                            SetTool(new SelectTool());
                        }
                    }
                }
                else if (CurrentTool != null)
                    CurrentTool.LMouseDown(e.Location);

                Draw();
                return;
            }
            if (e.Button == MouseButtons.Right && ActiveOperation == null && CurrentTool != null)
            {
                Point pt = e.Location;
                CurrentTool.RMouseDown(pt);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (CurrentTool != null)
            {
                Point pt = e.Location;
                CurrentTool.MouseUp(e.Button, pt);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MouseLocation = e.Location;

            // During a left-button drag in the text editor, the first move after IsActive was set
            // only resets the flag. Later moves extend the text selection.
            if (ActiveOperation != null && e.Button == MouseButtons.Left) // 文字编辑下的拖选
            {
                if (ActiveOperation.IsActive)
                {
                    ActiveOperation.IsActive = false;
                    return;
                }
                Grand.Point3d pt = Grand.Matrax3d.CreateRotate(Grand.Vector3d.ZAxis, -View.ViewRotation) * GetPoint(MouseLocation);
                ActiveOperation.ExtendSelectionTo(pt);
                Draw();
                return;
            }
            if (e.Button == MouseButtons.Middle)
            {
                // Middle-button pan. dy is reversed because screen Y grows downward. The view
                // moves only once the mouse has travelled 3 pixels on either axis, by pixels times
                // zoom in world units, and visibility is then rescanned.
                int dx = e.X - MousePt2.X;
                int dy = MousePt2.Y - e.Y;
                if (Math.Abs(dx) >= 3 || Math.Abs(dy) >= 3)
                {
                    Point pt = e.Location;
                    MousePt2 = pt;
                    View.ViewMatrix.Move(View.Zoom * dx, View.Zoom * dy, 0);
                    Draw();
                    Commit();
                }
            }
            if (CurrentTool != null)
            {
                Point pt = e.Location;
                CurrentTool.MouseMove(pt);
            }
            // A move redraws only when something follows the cursor, so plain hovering costs no
            // redraw.
            if (DynamicEntity != null || DynamicEntityS != null || MouseStringPreview != null || CatchPointPreview != null || StringPreview != null || (ifFindPoint && AllowFindPoint) || (CurrentTool != null && CurrentTool.ActiveJig != null) || HotGrip != null || ActiveDrag != null)
            {
                Draw();
            }
        }

        /// <summary>
        /// 视图缩放
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Zooms about the cursor. _dx and _dy are the cursor's world offset from the view
            // centre at the old zoom. Shifting by −0.33 of that offset on zoom-in (zoom × 0.67),
            // or by +0.5 on zoom-out (zoom × 1.5), keeps the world point under the cursor in
            // place. Example: at zoom 2 with the cursor 100 pixels right of centre, wheel up gives
            // _dx 200, a shift of −66 and a new zoom of 1.34. A zero Delta changes nothing but
            // still redraws.
            double _w = ClientRectangle.Width;
            double _h = ClientRectangle.Height;
            double _dx = View.Zoom * (e.X - _w * 0.5);
            double _dy = View.Zoom * (_h * 0.5 - e.Y);
            double _scale = 0;
            if (e.Delta > 0)
            {
                View.Zoom *= 0.67;
                _scale = -0.33;
            }
            else if (e.Delta < 0)
            {
                View.Zoom *= 1.5;
                _scale = 0.5;
            }
            View.ViewMatrix.Move(_dx * _scale, _dy * _scale, 0);
            Draw();
            // Only a plain ToolBase receives a synthetic mouse move after zooming.
            if (CurrentTool.GetType() == typeof(ToolBase))
            {
                CurrentTool.MouseMove(e.Location);
            }
            Commit();
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// 关闭图纸
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnClosed(EventArgs e)
        {
            if (closeFlags != 0)
            {
                closeFlags = 0;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// 所有按键都作为输入键处理
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Every key, including Tab and the arrows, reaches OnKeyDown instead of being used for
            // focus navigation.
            return true;
        }

        /// <summary>
        /// 快捷键
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete removes the whole selection as one undo record, but not while text is being
            // edited or a hot grip is held.
            if (e.KeyData == Keys.Delete && ActiveOperation == null && HotGrip == null && SeleEntityS.Count > 0)
            {
                StartRecord();
                DeleteEntities(SeleEntityS.ToArray());
                EndRecord();
                return;
            }
            // Escape lets the tool react first, then installs the default tool and clears the
            // selection.
            if (e.KeyData == Keys.Escape)
            {
                if (CurrentTool != null)
                    CurrentTool.OnKeyDown(e.KeyCode);
                SetTool(null);
                ClearSelection();
                Draw();
                return;
            }
            // A lone Shift press is ignored so it never reaches the tool. FindPoint and point
            // picking read Shift directly.
            if (e.KeyData == (Keys.ShiftKey | Keys.Shift))
            {
                return;
            }
            if (ActiveOperation != null)
            {
                // Editing keys reach the editor as codes: 1 for copy, 2 for paste, 3 for cut, and
                // 37 and 39 for the Left and Right arrows, which match their Windows virtual-key
                // codes.
                if (e.Control && e.KeyCode == Keys.C)
                {
                    ActiveOperation.HandleEditCommand(1);
                    return;
                }
                if (e.Control && e.KeyCode == Keys.V)
                {
                    ActiveOperation.HandleEditCommand(2);
                    Draw();
                    return;
                }
                if (e.Control && e.KeyCode == Keys.X)
                {
                    ActiveOperation.HandleEditCommand(3);
                    Draw();
                    return;
                }
                if (e.KeyCode == Keys.Left)
                {
                    ActiveOperation.HandleEditCommand(37);
                    Draw();
                    return;
                }
                if (e.KeyCode == Keys.Right)
                {
                    ActiveOperation.HandleEditCommand(39);
                    Draw();
                    return;
                }
            }
            else if (TextInputMode)
            {
                // Enter (13) submits the typed text. Space (32) also submits when text is present,
                // and with no text it goes to the tool instead. Backspace (8) removes the last
                // character. F1–F4 and keys that are neither a digit nor a letter go to the tool,
                // except Control.
                if (e.KeyValue == 13 || (MouseString != "" && e.KeyValue == 32))
                {
                    if (MouseString != "" && CurrentTool != null)
                        CurrentTool.InputString(MouseString);
                    SetMouseString("", 0);
                }
                else if (e.KeyValue == 32 && MouseString == "") // 空的回车
                {
                    CurrentTool.OnKeyDown(e.KeyCode);
                }
                else if (e.KeyValue == 8)
                {
                    SetMouseString("", 2);
                }
                else if (e.KeyCode == Keys.F1 || e.KeyCode == Keys.F2 || e.KeyCode == Keys.F3 || e.KeyCode == Keys.F4
                    || (!char.IsNumber((char)e.KeyValue) && !char.IsLetter((char)e.KeyValue) && e.KeyValue != 32 && e.KeyValue != 96))
                {
                    if (e.KeyCode != Keys.ControlKey && CurrentTool != null)
                        CurrentTool.OnKeyDown(e.KeyCode);
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// 添加控制键处理（上下左右）
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Arrow keys are marked as input keys so they reach OnKeyDown, where the text editor
            // uses Left and Right.
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                e.IsInputKey = true;
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// 双击操控
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // A middle-button double-click fits the view to all content.
            if (e.Button == MouseButtons.Middle)
            {
                ShowAll();
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (CurrentTool != null) CurrentTool.MouseDoubleClick(e);
            }
        }

        #region Win32

        /// <summary>
        /// 窗体过程
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // When the control becomes active for IME input, the context saved at load is
            // associated again, so IME input keeps reaching this window.
            if (m.Msg == WM_IME_SETCONTEXT)
            {
                IntPtr wParam = m.WParam;
                if (wParam.ToInt32() == 1)
                {
                    NativeMethods.ImmAssociateContext(this.Handle, ImeContext);
                }
            }
            // While the text editor is active, it sees every message first and a redraw follows
            // when it handles one. The message still goes on to the base procedure.
            if (ActiveOperation != null) // 文字编辑状态
            {
                if (ActiveOperation.PreProcessMessage(ref m, ModifierKeys))
                {
                    Draw();
                }
            }
            else if (TextInputMode)
            {
                // In typed-input mode, printable characters from WM_CHAR and WM_IME_CHAR are
                // appended to MouseString. The message number is then set to 0, so the base
                // procedure does not handle it as a character again.
                if (m.Msg == WM_CHAR)
                {
                    string str = char.ConvertFromUtf32((int)m.WParam);
                    char ch = str[0];
                    if (char.IsNumber(ch) || char.IsLetter(ch) || char.IsSymbol(ch) || char.IsPunctuation(ch) || ch == ' ' || ch == '`')
                    {
                        SetMouseString(str, 1);
                        m.Msg = 0;
                    }
                }
                else if (m.Msg == WM_IME_CHAR)
                {
                    char ch = (char)m.WParam.ToInt32();
                    if (char.IsNumber(ch) || char.IsLetter(ch) || char.IsSymbol(ch) || char.IsPunctuation(ch) || ch == ' ' || ch == '`')
                    {
                        string str = char.ConvertFromUtf32(ch);
                        SetMouseString(str, 1);
                        m.Msg = 0;
                    }
                }
            }
            base.WndProc(ref m);
        }

        #region Power

        /// <summary>
        /// 当尺寸发生改变的时候产生变化
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // A resize changes which entities are in view, so visibility is rescanned.
            base.OnSizeChanged(e);
            Commit();
        }

        protected override void OnMouseHover(EventArgs e)
        {
        }
        #endregion
        #endregion
        #endregion

        #region "点输入"
        /// <summary>
        /// 设置当前鼠标输入的文字（0 替换，1 追加，2 退格）
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="n"></param>
        [Obsolete]
        public void SetMouseString(string txt, int n)
        {
            // Mode 0 replaces the text, 1 appends to it, and 2 deletes one character but never a
            // trailing newline, so "12,\n" stays as it is. Outside TextInputMode the preview is
            // cleared and nothing else happens. The preview shows newlines as spaces and is null
            // for empty text.
            MouseStringPreview = null;
            if (TextInputMode)
            {
                if (n == 0)
                {
                    MouseString = txt;
                }
                if (n == 1)
                    MouseString += txt;
                if (n == 2)
                {
                    if (MouseString.Length > 0)
                    {
                        if (MouseString[MouseString.Length - 1] != '\n')
                            MouseString = MouseString.Remove(MouseString.Length - 1);
                    }
                }
                if (MouseString != "")
                    MouseStringPreview = Utility.RenderTextPixels(MouseString.Replace('\n', ' '));
                Draw();
            }
        }

        /// <summary>
        /// Runs on the UI thread. The point is always stored, but the label is re-rendered and the
        /// view redrawn only when the name changes. A null point counts as an empty name.
        /// </summary>
        private static void SetHoveredCatchPoint(SnowDraw a, CatchPoint b)
        {
            string s1 = a.HoveredCatchPoint == null ? "" : a.HoveredCatchPoint.name;
            string s2 = b == null ? "" : b.name;
            a.HoveredCatchPoint = b;
            if (s1 == s2) return;
            a.CatchPointPreview = Utility.RenderTextPixels(s2);
            a.Draw();
        }

        /// <summary>
        /// 在光标旁显示提示文字
        /// </summary>
        /// <param name="txt"></param>
        [Obsolete]
        public void SetMouseString3(string txt)
        {
            // Null or empty text removes the hint. Every call redraws.
            StringPreview = null;
            if (txt != null && txt != "")
            {
                StringPreview = Utility.RenderTextPixels(txt);
            }
            Draw();
        }

        internal void SetTextInputMode(bool a)
        {
            // Switching the mode either way discards any typed text and its preview, without a
            // redraw.
            TextInputMode = a;
            MouseStringPreview = null;
            MouseString = "";
        }

        [Obsolete]
        public void Awaken()
        {
        }

        [Obsolete]
        public void CoomWhile(PromptResult op)
        {
            // Pumps window messages until the prompt's completionEvent is null, so the caller
            // waits while the control keeps handling input. It returns early once the control is
            // disposed.
            while (op.completionEvent != null)
            {
                if (IsDisposed)
                    return;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 获取点，sp 为基点
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="sp"></param>
        /// <returns></returns>
        [Obsolete]
        public PromptPointResult UGetPoint(string txt, Grand.Point3d sp)
        {
            // Installs a point prompt tool with base point sp and waits until it completes. The
            // tool fills pr.
            var pr = new PromptPointResult(new AutoResetEvent(false));
            setTool(new PointPromptTool(pr, txt, sp));
            CoomWhile(pr);
            return pr;
        }

        /// <summary>
        /// 获取点
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        [Obsolete]
        public PromptPointResult UGetPoint(string txt)
        {
            var pr = new PromptPointResult(new AutoResetEvent(false));
            setTool(new PointPromptTool(pr, txt));
            CoomWhile(pr);
            return pr;
        }

        /// <summary>
        /// 用于选择图元
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        [Obsolete]
        public PromptEntitySResult UGetEntityS(string txt, Func<Entity, bool> filter)
        {
            // The selection is cleared first, so the prompt starts with nothing selected.
            ClearSelection();
            var pr = new PromptEntitySResult(new AutoResetEvent(false));
            setTool(new EntitySetPromptTool(pr, txt, filter));
            CoomWhile(pr);
            return pr;
        }
        #endregion

        internal static void AddEntityAndRedraw(SnowDraw a, Entity b, bool c)
        {
            // Adds through AddEntity, so undo recording applies, and redraws only when c is true.
            a.AddEntity(b);
            if (c)
                a.Draw();
        }

        /// <summary>
        /// 图元集合添加
        /// </summary>
        /// <param name="a"></param>
        /// <param name="es"></param>
        internal static void AddEntities(SnowDraw a, IList<Entity> es)
        {
            a.AddEntityS(es);
        }
        internal static void RemoveEntityAndRefresh(SnowDraw a, Entity b)
        {
            a.DeleteEntity(b);
        }
        internal static void RemoveEntities(SnowDraw a, IList<Entity> es)
        {
            a.DeleteEntities(es);
        }

        /// <summary>
        /// Does the same reset as setTool, except that PreviousTool and OrthoBasePoint are left
        /// alone, the old tool loses focus before the new one initialises, and the view redraws. A
        /// null b, or one whose Initialization fails, is replaced by a new defaultTool instance.
        /// </summary>
        internal static void ResetTool(SnowDraw a, ToolBase b)
        {
            a.HoverEntity = null;
            a.SetTextInputMode(false);
            a.OpenFindPoint(false);
            a.DynamicEntityS = null;
            a.DynamicEntity = null;
            a.CatchPointPreview = null;
            a.SetMouseString3("");
            a.SetCursorKind(3);
            if (a.CurrentTool != null)
                a.CurrentTool.LoseFocus();
            if (b != null)
            {
                b.DrawHost = a;
                if (!b.Initialization())
                    b = null;
            }
            if (b == null)
            {
                b = (ToolBase)Activator.CreateInstance(a.defaultTool, null);
                b.DrawHost = a;
                b.Initialization();
            }
            a.CurrentTool = b;
            a.Draw();
        }
        internal static void RedrawView(SnowDraw a)
        {
            a.Draw();
        }
        internal static void ShowAllEntities(SnowDraw a)
        {
            a.ShowAll();
        }
        internal static void SetRotation(SnowDraw a, double b)
        {
            // Bounds are set to Infinity only when the angle changes, because cached bounds are
            // measured under the rotation. The view is fitted to all content in either case.
            if (a.View.ViewRotation != b)
            {
                a.View.ViewRotation = b;
                foreach (Entity e in a.Entities)
                    e.BoundsCache = Grand.Bound3d.Infinity;
            }
            a.ShowAll();
        }
        internal static void SetEditOperation(SnowDraw a, InPlaceTextEditor b)
        {
            // The tool is reset before the editor is set, because SetTool runs ResetState, which
            // would end an editor already in place.
            a.SetTool(null);
            a.ActiveOperation = b;
            a.SetCursorKind(4);
            a.Draw();
        }

        internal static void CommitAction(SnowDraw a)
        {
            a.Commit();
        }
        internal static void StartRecordAction(SnowDraw a)
        {
            a.StartRecord();
        }
        internal static void EndRecordAction(SnowDraw a)
        {
            a.EndRecord();
        }
        internal static void AddRecordAction(SnowDraw a, Revoke b)
        {
            a.AddRecord(b);
        }
        internal static void ClearSelectionAction(SnowDraw a)
        {
            a.ClearSelection();
        }
        internal static void ClearSelectedEntity(SnowDraw a, Entity b)
        {
            a.ClearSeleEntityS(b);
        }
        internal static void ForEachEntity(SnowDraw a, Action<Entity> F)
        {
            a.ForEach(F);
        }
        internal static Grand.Point3d GetFindPoint(SnowDraw a)
        {
            return a.FindPoint();
        }
        internal static Grand.Point3d GetCursorPoint(SnowDraw a)
        {
            // Reads the live cursor position, which may differ from MouseLocation, and applies no
            // snapping, ortho locking or rotation.
            Point r = Cursor.Position; // 鼠标屏幕坐标
            r = a.PointToClient(r);
            return a.GetPoint(r);
        }
        internal static void OnCatchPointHover(SnowDraw a, CatchPoint b)
        {
        }
        internal static List<Entity> FindEntitiesInBox(SnowDraw a, Grand.Point3d b, Grand.Point3d c, bool d, Func<Entity, bool> filter)
        {
            // Passes pointIsRectangle as true, so there is no view-bounds prefilter, and returns
            // every match rather than only the first.
            Point e = a.FormPoint(b);
            Point f = a.FormPoint(c);
            return a.FindEntities(d, false, new ClipViewport(e, f), filter, true);
        }
        internal static void MarkEntityCreated(SnowDraw a, Entity b)
        {
            a.Created(b);
        }

        internal static Entity[] GetSelectedArray(SnowDraw a)
        {
            // Returns null, not an empty array, when nothing is selected.
            if (a.SeleEntityS.Count == 0) return null;
            return a.SeleEntityS.ToArray();
        }
        internal static void OnEntityPoint(Entity a, Grand.Point3d b)
        {
        }
        internal static void ObserveObject(object a)
        {
        }

        #region  IO

        /// <summary>
        /// 打开dwg文件
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool OpenDwg(string name)
        {
            // A failed load returns false and leaves the drawing unchanged. On success, the
            // existing Entities and DimTypeS objects are emptied and refilled rather than
            // replaced, so EntitySHashCode stays the same. The view is then fitted to the new
            // content.
            DwgFile cp = new DwgFile();
            if (!cp.Load(name))
                return false;
            SetCursorKind(3);
            ClearSelection();
            SelectionCache = null;
            ResetState();
            Entities.Clear();
            DimTypeS.Clear();
            cp.CopyDimTypes(DimTypeS);
            cp.CopyEntities(Entities);
            foreach (Entity e in Entities)
            {
                e.SetOwner(this);
            }
            ShowAll();
            return true;
        }

        /// <summary>
        /// 保存DWG
        /// </summary>
        /// <param name="pth"></param>
        public void SaveDWG(string pth)
        {
            // DwgFile.Prepare runs before exporting, as it also does before version conversion.
            DwgFile.Prepare();
            SaveToFile(pth);
        }

        /// <summary>
        /// 保存到指定路径
        /// </summary>
        /// <param name="a"></param>
        private void SaveToFile(string a)
        {
            // Each drawable entity is written to the exporter and also drawn into a bounds
            // renderer, so the saved extents cover exactly the exported entities.
            DwgExporter cp = new DwgExporter(this);
            CadGraphicsRenderer g = new CadGraphicsRenderer(DimTypeS, true);
            foreach (Entity e in Entities)
            {
                if (!e.Visible && !(e is UnknownEntity))
                {
                    cp.SetMode(GMode.None);
                    cp.DrawEntity(e);
                    e.Draw(g);
                }
            }
            cp.SaveWithExtents(a, g.Points.LBPoint, g.Points.RTPoint);
        }

        public static void VersionConversion()
        {
            DwgFile.Prepare();
            ConvertDwgVersion();
        }

        /// <summary>
        /// dwg版本转换
        /// </summary>
        private static void ConvertDwgVersion()
        {
            DxfDwgConverter.ConvertFileFromDialog();
        }
        #endregion

        /// <summary>
        /// CommandVoid runs on the command thread with an Editor bound to this control.
        /// </summary>
        public delegate void CommandVoid(Editor t);
        public delegate void LoadEntitySEventHandler(SnowDraw sender, IList<Entity> before, IList<Entity> current);
        public delegate void RemoveEvent(Entity sender, CancelEventArgs e);
        public delegate void SeleEntityChangedEvent(List<Entity> sender);
    }
}
