/*
 * Base class for every object kept in a Drawing: each virtual member has a no-op or empty default
 * (Draw does nothing, the snap finders return null, the Intersect checks and isAbove return
 * false), and subclasses override the ones they support. Point pick and both box selections test
 * the pick box against DBox, so a subclass that keeps the default DBox is only matched against an
 * empty-constructed Box2D. Document links back to the owning drawing, and Created and Remove do
 * nothing while it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bamboo;

namespace Cherry
{
    /// <summary>
    /// 图元基类：Drawing 中的一切对象
    /// </summary>
    public class Entity
    {
        /// <summary>所属图纸（未加入时为 null）</summary>
        public Drawing Document;
        public Color3ub Color = Color3ub.White;
        public string Layer = "0";
        public bool isSelected = false;
        /// <summary>关（true）：图元照画，但不可框选、编辑（竖向编辑的上层/本层/下层筋开关）</summary>
        public bool Visible = false;
        /// <summary>显示列表号（OpenGL）</summary>
        public int DrawID = 0;
        /// <summary>导出时附带的 LISP 文本</summary>
        public string TexLsp = "";
        public int LineStipple = 0;

        /// <summary>图元已改变：刷新其显示</summary>
        public virtual void Created() { if (Document != null) Document.DPaint(); }
        public virtual void DrawShow(bool boo = true) { Draw(); }
        public virtual void Draw() { }
        public virtual Box2D DBox() { return new Box2D(); }
        public virtual void Move(double x, double y, double z) { }
        /// <summary>点选（e 为鼠标处的拾取框）</summary>
        public virtual bool GridPick(Box2D e) { return e.Intersection(DBox()); }
        /// <summary>框选（交叉）</summary>
        public virtual bool Select(Box2D e) { return e.Intersection(DBox()); }
        /// <summary>框选（包含）</summary>
        public virtual bool LBoxSelect(Box2D e) { return e.Contains(DBox()); }
        public virtual void GetPinch(List<Pinch> Pinchs) { }
        public virtual TextBox GetTextBox() { return null; }
        public virtual CatchPt FindEndCatch(Box2D e, Point2D p) { return null; }
        public virtual CatchPt FindLatelyCatch(Box2D e, Point2D p) { return null; }
        public virtual void FindInterCatch(Box2D e, List<Line2D> es) { }
        public virtual bool Intersect(Line2D L) { return false; }
        public virtual bool Intersect(Entity e) { return false; }
        public virtual bool isAbove(Point2D Pt) { return false; }
        public virtual string LispText(double x, double y, string layer) { return ""; }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the copy keeps the same Document and shares any
        /// reference-type fields with the source.
        /// </summary>
        public virtual Entity Copy() { return (Entity)MemberwiseClone(); }
        /// <summary>从所属图纸中移除</summary>
        public void Remove() { if (Document != null) Document.Remove(this); }
    }
}
