/*
 * Defines the interactive handles shown on an entity. Grip is a square point handle whose drag
 * forwards an offset to its entity's MoveGripPoints, either on the entity itself or on a fresh
 * copy for a preview. CheckBoxGrip is a button-style grip that draws a labelled box and toggles
 * Checked when clicked. GripPanel is a rectangular overlay placed at a point by a packed Alignment
 * code, drawn through a pushed transform and hit-tested against the drawing's pick aperture, and
 * it wraps edits in an undo record through StartEdit and EndEdit. Mouse handlers in both kinds are
 * overridable virtuals that return false by default, meaning the event was not handled.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using Grand;
using GlInteropWrappers;

namespace Snow
{
    // 控制点定义
    public class Grip
    {
        // Data tags the parts give their grips and text edits (001 MultiLines).
        public const string COM = "COM", DT = "DT", NB = "NB", DTNB1 = "DTNB1";
        // 控制点坐标
        public Point3d Point;
        // 用户数据
        public object Data;
        // 按钮
        public bool isButton;
        // 关联实体
        public Entity entity;
        // 复制图元
        internal Entity entityCopy;
        // 移动方向
        private Vector3d moveDirection;
        // 取消标志
        internal bool cancelled;
        /// <summary>
        /// Nothing in this class writes HideEntity; derived grips can set it, and internal code
        /// reads it through IsEntityHidden.
        /// </summary>
        protected bool HideEntity;
        // 支持批量拖动,不需要每个控制点都单独赋值
        public Func<Entity, Grip, Vector3d, bool> MoveGripPoints;
        // 控制点输入操作
        public Func<Entity, Grip, string, Point3d, bool> InputString;
        // 获取控制点的移动方向
        public Vector3d MovedPosition
        {
            // Returns the offset stored by the latest ApplyGripMove, which is a displacement
            // rather than an absolute point; the entity's MoveGripPoints can read it back from the
            // grip during the move.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return moveDirection; }
        }
        // 取消操作
        public bool Cancel
        {
            // Write-only: sets the internal cancelled flag, which ApplyGripMove clears to false
            // before each move.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { cancelled = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsEntityHidden()
        {
            return HideEntity;
        }

        // 绘制控制点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Draw(Geometry g, double z)
        {
            // Sizes are half-sides that scale with z. With z = 2 the gray square is 24 units wide
            // and the blue one is 20, leaving a 2-unit gray border on each side.
            double len1 = 6 * z;
            g.SetColor((byte)0x5b, (byte)0x5b, (byte)0x5b);
            {
                // Immediate-mode GL quads at Point.X and Point.Y, ignoring Z. Gray is drawn first
                // so the blue quad covers its middle.
                OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
                OpenGlInterop.GlVertex2d(Point.X - len1, Point.Y - len1);
                OpenGlInterop.GlVertex2d(Point.X - len1, Point.Y + len1);
                OpenGlInterop.GlVertex2d(Point.X + len1, Point.Y + len1);
                OpenGlInterop.GlVertex2d(Point.X + len1, Point.Y - len1);
                OpenGlInterop.GlEnd();
            }

            double len2 = 5 * z;
            g.SetColor((byte)0, (byte)127, (byte)255);
            {
                OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
                OpenGlInterop.GlVertex2d(Point.X - len2, Point.Y - len2);
                OpenGlInterop.GlVertex2d(Point.X - len2, Point.Y + len2);
                OpenGlInterop.GlVertex2d(Point.X + len2, Point.Y + len2);
                OpenGlInterop.GlVertex2d(Point.X + len2, Point.Y - len2);
                OpenGlInterop.GlEnd();
            }
        }
        // 绘制被选择状态控制点
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SelectDraw(Geometry g, double z)
        {

        }
        // 处理鼠标事件
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool MouseDown(int x, int y)
        {
            // The default grip does not consume clicks; CheckBoxGrip overrides this.
            return false;
        }
        // 移动控制点
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyGripMove(Vector3d offset, bool commit)
        {
            // Grips built with the non-obsolete constructors have a null entity, so a move does
            // nothing until the field is assigned.
            if (entity == null) return;

            // Stored before the entity call so MovedPosition already returns this offset while
            // MoveGripPoints runs.
            moveDirection = offset;
            // Clears any cancel flag left from an earlier move before the entity handles this one.
            this.Cancel = false;
            // A commit moves the live entity. Otherwise a new copy is made on every call and
            // moved, so the offset is applied to the original state each time rather than adding
            // up, and entityCopy holds only the latest preview.
            if (commit)
                entity.MoveGripPoints(this, offset);
            else
            {
                entityCopy = entity.Copy();
                entityCopy.MoveGripPoints(this, offset);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void MouseMove(Point mpt, Point gpt)
        {

        }
        // 判断点是否位于控制点范围内
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Pick(int x, int y, double z)
        {
            // Accepts offsets within ±5 on both axes, edges included, and ignores z. For example,
            // (5, -5) hits and (6, 0) misses.
            return Math.Abs(x) > 5 ? false : (Math.Abs(y) > 5 ? false : true);
        }
        /// <summary>
        /// 构建函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete]
        public Grip(Entity e, Point3d pt, object obj)
        {
            // Obsolete constructor: the only one that binds the entity directly.
            this.Point = pt;
            this.entity = e;
            this.Data = obj;
            this.MoveGripPoints = null;
            this.isButton = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Grip(Point3d pt, object obj)
        {
            // Entity stays null here; the caller must assign it before ApplyGripMove or
            // CheckBoxGrip.MouseDown can reach the entity.
            this.Point = pt;
            this.entity = null;
            this.Data = obj;
            this.MoveGripPoints = null;
            this.isButton = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Grip(Point2d pt, object obj)
        {
            // The 2D point is lifted to 3D with To3d.
            this.Point = pt.To3d();
            this.entity = null;
            this.Data = obj;
            this.MoveGripPoints = null;
            this.isButton = false;
        }
    }

    // 控制点面板定义
    public class GripPanel
    {
        // 控制点坐标
        internal Point3d position;
        // 宽
        private int width;
        // 高
        private int height;
        // 图元
        internal Entity entity;
        // 判断鼠标是否按在窗口内
        internal bool isEngaged;
        // 对齐方式,低2bit为水平方向,高2bit为垂直方向
        // 水平0:右对齐(控制点为坐上角),1:居中对齐(控制点为中心),2:左对齐(控制点为右上角)
        // 垂直0:上对齐(控制点为坐上角),1:居中对齐(控制点为中心),2:下对齐(控制点为左下角)
        public int Alignment;
        // 用户数据
        private object data;
        // 关联绘图控件
        internal SnowDraw drawing;
        // 可撤销操作
        private RevokeModify revokeModify;
        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        protected int Width
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return width; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { width = value; }
        }
        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        protected int Height
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return height; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { height = value; }
        }
        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <value>The entity.</value>
        protected Entity Entity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return entity; }
        }
        /// <summary>
        /// Gets the data. 用户数据
        /// </summary>
        /// <value>The data.</value>
        protected object Data
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return data; }
        }
        /// <summary>
        /// 构建函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GripPanel(Point2d pt, int w, int h, object dat)
        {
            // Only position, size and data are set here. The internal entity and drawing fields
            // must be assigned before HitTest, LostFocus, Invalidate or EndEdit, because those
            // dereference them.
            this.position = pt.To3d();
            this.width = w;
            this.height = h;
            this.data = dat;
        }
        /// <summary>
        /// 绘制
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawWithTransform(Geometry g, double scale)
        {
            // The origin moves to position, then scales, then shifts by the alignment offset in
            // scaled units. The offset's Y is negated because the panel draws downward from its
            // origin, as the negative height in Draw shows.
            Point c = GetAlignmentOffset();
            g.PushMatrix();
            g.Translated(position);
            g.Scaled(scale, scale, 1);
            g.Translated(new Point3d(c.X, -c.Y, 0));
            // Draw runs inside the push/pop pair, so transforms set by an override do not leak
            // into later drawing.
            Draw(g);
            g.PopMatrix();
        }
        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="g">图形输出对象</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Draw(Geometry g)
        {
            g.SetColor(Color.Red);
            // Default look: a red rectangle running width to the right and height downward from
            // the local origin.
            g.FillRectangle(default(Point2d), width, -height);
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RaiseMouseDown(int x, int y)
        {
            // Each internal Raise method forwards to a protected virtual On method that subclasses
            // override; true means the panel consumed the event.
            return OnMouseDown(x, y);
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnMouseDown(int x, int y)
        {
            return false;
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RaiseMouseUp(int x, int y)
        {
            return OnMouseUp(x, y);
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnMouseUp(int x, int y)
        {
            return false;
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RaiseMouseMove(int x, int y)
        {
            return OnMouseMove(x, y);
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnMouseMove(int x, int y)
        {
            return false;
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RaiseMouseEnter()
        {
            return OnMouseEnter();
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnMouseEnter()
        {
            return false;
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RaiseMouseLeave()
        {
            return OnMouseLeave();
        }
        /// <summary>
        /// 处理鼠标消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool OnMouseLeave()
        {
            return false;
        }
        /// <summary>
        /// 获取对齐坐标
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Point GetAlignmentOffset()
        {
            // Low two bits select the horizontal case and the next two bits the vertical case.
            // Alignment 5 (binary 0101) with a 100 by 40 panel gives n = 1 and m = 1, so the
            // offset is (-50, -20).
            int n = Alignment & 3;
            int m = (Alignment >> 2) & 3;
            int x = 0;
            int y = 0;

            if (n == 1)
                x = -width / 2;
            else if (n == 2)
                x = -width - 0;

            // A field value of 3 matches no branch and leaves that offset at 0, the same as 0.
            if (m == 1)
                y = -height / 2;
            else if (m == 2)
                y = -height;

            return new Point(x, y);
        }
        /// <summary>
        /// 判断点是否位于控制点范围内
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool HitTest(int x, int y)
        {
            Point d = GetAlignmentOffset();
            // The aperture widens the box on every side. With offset (0, 0), size 100 by 40 and
            // aperture 3, x from -3 to 103 and y from -3 to 43 hit.
            int val = drawing.PickAperture;
            // Y is tested without the negation used in drawing, so for the hit box to match the
            // drawn rectangle, callers pass y relative to position in unscaled panel units,
            // growing downward.
            return x < d.X - val ? false : (x > d.X + width + val ? false : (y < d.Y - val ? false : (y > d.Y + height + val ? false : true)));
        }
        /// <summary>
        /// 丢失聚焦
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LostFocus()
        {
            // Clears the selected flag, drops the entity from the drawing's selection list, then
            // rebuilds the grips. The panel should therefore disappear along with them.
            entity.IsSelected = false;
            drawing.SeleEntityS.Remove(entity);
            drawing.UpdateGrips();
        }
        /// <summary>
        /// Invalidate this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Invalidate()
        {
            // Grips are rebuilt so the panel is redrawn with its new state.
            drawing.UpdateGrips();
        }

        /// <summary>
        /// 开始编辑
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void StartEdit()
        {
            // Builds the undo entry from the entity at this moment. Calling StartEdit again before
            // EndEdit replaces the pending entry.
            revokeModify = new RevokeModify(entity);
        }

        /// <summary>
        /// 结束编辑
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void EndEdit()
        {
            // EndEdit without a prior StartEdit, or called twice, does nothing.
            if (revokeModify == null)
                return;

            // The single entry is wrapped in its own record group, then cleared so it cannot be
            // recorded twice.
            drawing.StartRecord();
            drawing.AddRecord(revokeModify);
            drawing.EndRecord();
            revokeModify = null;
        }
    }

    // 控制点复选框定义
    public class CheckBoxGrip : Grip
    {
        // 前缀文本
        public string Text;
        // 选中标志
        public bool Checked;
        // 文本长宽
        private double textWidth;
        // 文本高度
        private double textHeight;
        // 是否缩放
        private bool scaled;
        /// <summary>
        /// 构建函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CheckBoxGrip(Point2d pt, string text, int height, bool check, object dat, bool scal = true)
            : base(pt, dat)
        {
            // textHeight is the side of the box and also the text height.
            this.Text = text;
            this.textHeight = height;
            this.Checked = check;
            // The hit width is the text width truncated to an integer, plus textHeight for the
            // square box drawn left of the text.
            this.textWidth = (int)Geometry.GetStringWidth(this.Text, textHeight, 0.8) + textHeight;
            // Marked as a button, unlike the plain grip.
            this.isButton = true;
            this.scaled = scal;
        }
        /// <summary>
        /// 绘制控制点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Draw(Geometry g, double z)
        {
            g.SetColor((byte)0, (byte)127, (byte)255);
            g.PushMatrix();
            g.Translated(Point);
            // When scaled, every drawn size is multiplied by z. Unscaled, textHeight is taken
            // directly as world units.
            if (scaled) g.Scaled(z, z, 1);
            double len = textHeight;
            {
                Point2d[] arr = new Point2d[] { new Point2d(), new Point2d(len, 0), new Point2d(len, len), new Point2d(0, len) };
                // Outline width is fixed at 2 when scaled, or 10% of the height when unscaled.
                g.DrawPolyline(arr, scaled ? 2 : textHeight * 0.10, true);
            }
            // Text starts just right of the box, at x = len.
            g.DrawString(Text, new Point3d(len, 0, 0), len, 0, -0.8, 0);
            if (Checked)
            {
                // Check mark from the left middle down to near the bottom centre, then up past the
                // box's top-right corner, since 1.26 and 1.09 exceed the box side of 1.
                Point2d[] arr = new Point2d[] { new Point2d(0, textHeight * 0.70),
                    new Point2d(textHeight * 0.5, textHeight * 0.25),
                    new Point2d(textHeight * 1.26, textHeight * 1.09) };
                g.DrawPolyline(arr, scaled ? 4 : textHeight * 0.30, false);
            }
            g.PopMatrix();
        }
        /// <summary>
        /// 判断点是否位于控制点范围内
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Pick(int x, int y, double z)
        {
            // Pick units match the scaled drawing. Unscaled, the world size is divided by z:
            // textHeight 20 at z = 0.5 gives a 40-unit tall hit area.
            int szx = (int)textWidth;
            int szy = (int)textHeight;
            if (!scaled)
            {
                szx = (int)(textWidth / z);
                szy = (int)(textHeight / z);
            }
            // The hit area is anchored at Point and extends only toward positive x and y, matching
            // the box and text.
            return x < 0 ? false : (y < 0 ? false : (x > szx ? false : (y > szy ? false : true)));
        }
        /// <summary>
        /// 处理鼠标事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool MouseDown(int x, int y)
        {
            // Toggles the state, then calls the entity's MoveGripPoints with a zero offset so it
            // can react to the new Checked value. This needs entity to be set. Returns true to
            // consume the click.
            Checked = !Checked;
            entity.MoveGripPoints(this, Vector3d.ZERO);
            return true;
        }
    }
}
