/*
 * Wraps one drawing entity for the layer panels. It holds the entity's colour, a type label, and
 * the selection, hover and hit-rectangle state that ColorPanel updates while painting and handling
 * the mouse. GetEType maps entity classes to a fixed set of labels, and ColorSame compares colours
 * channel by channel within a tolerance. LayerArray relies on both to merge duplicate items and to
 * filter entities.
 */
using System;
using System.Drawing;

namespace Bridge {
    /// <summary>
    /// 图层数据对象
    /// </summary>
    class BaseData {
        internal Snow.Entity Ent;
        string etype;                           // 图元类型描述                                    
        private bool isSelect;
        private bool isOver;                    // 鼠标是否在此矩形上方? 
        private Rectangle rectangle;            // 当前矩形
        /// <summary>
        /// 获得颜色
        /// </summary>
        internal Color Color {
            get {
                // With no entity attached the colour falls back to white, so painting and colour
                // comparison still get a value.
                if(Ent == null) return Color.White;
                return Ent.Color; }
    }
        /// <summary>
        /// 获得或设置图元类型
        /// </summary>
        public string EType {
            get { return etype; }
            set { etype = value; }
        }
        /// <summary>
        /// 获得或设置选择状态
        /// </summary>
        internal bool IsSelect { get { return isSelect; } set { isSelect = value; }}
        /// <summary>
        /// 获得或设置鼠标悬浮状态
        /// </summary>
        internal bool IsOver { get { return isOver; } set { isOver = value; } }
        /// <summary>
        /// 获得或设置矩形对象
        /// </summary>
        internal Rectangle Rectangle { get { return rectangle; } set { rectangle = value;} }
        /// <summary>
        /// 构造 
        /// </summary>
        /// <param name="ent">图元对象</param>
        /// <param name="E">只生产图元类型</param>
        internal BaseData(Snow.Entity ent,bool E) {
            Ent = null;
            isSelect = false;
            isOver = false;
            Ent = ent;
            // The type label is filled only when E is true (type groups). Otherwise EType stays
            // null.
            if(E) EType = GetEType(ent);
        }
        /// <summary>
        /// 获得图元类型
        /// </summary>
        /// <param name="ent">图元</param>
        /// <returns>类型描述</returns>
        internal static string GetEType(Snow.Entity ent) {
            // Tests run top to bottom and the first match wins. An entity that fits several tests
            // gets the earliest label. Anything unmatched gets the fallback "图元", which LayerArray
            // then tells apart by runtime type.
            if(ent is Snow.DbMText || ent is Snow.AcMText) return "多行文字";
            else if(ent is Snow.DbPolyline || ent is Snow.AcPolyline2D) return "多段线";
            else if(ent is Snow.DbArc || ent is Snow.AcArc2D) return "圆弧";
            else if(ent is Snow.DbCircle || ent is Snow.AcCircle2D) return "圆";
            else if(ent is Snow.DbText || ent is Snow.IText) return "文字";
            else if(ent is Snow.DbLine || ent is Snow.ISegment2D) return "线段";
            else if(ent is Snow.DbAlignedDim || ent is Snow.AcDimAligned || ent is Snow.AcDimLinear) return "标注";
            else if(ent is TableEntity) return "表格";
            else if(ent is MultiLines) return "多线";
            else if(ent is RingSleeve) return "环套";
            else if(ent is OcrEditEntity) return "表达式";
            else return "图元";
        }
        /// <summary>
        /// 判断两个颜色是否相近
        /// </summary>
        /// <param name="c1">颜色</param>
        /// <param name="c2">颜色</param>
        /// <param name="wc">容差</param>
        internal static bool ColorSame(Color c1,Color c2,int wc = 8) {
            // Each of R, G and B may differ by at most wc, inclusive, and alpha is ignored. With
            // the default 8, (100,100,100) and (108,92,100) count as the same, but (109,100,100)
            // does not.
            if(Math.Abs(c1.R - c2.R) > wc) return false;
            if(Math.Abs(c1.G - c2.G) > wc) return false;
            if(Math.Abs(c1.B - c2.B) > wc) return false;
            return true;
        }
    }
}
