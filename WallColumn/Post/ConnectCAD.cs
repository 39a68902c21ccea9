using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Post
{
    /// <summary>
    /// 连接 AutoCAD：取点、选对象、发送命令（经 ToCAD 的 AutoCAD 替身：图纸在内存中，拾取由调用者给出）
    /// </summary>
    public static class ConnectCAD
    {
        public static bool Connect() { return ToCAD.Apption.Connect(true, true); }

        /// <summary>当前文档（可 SendCommand）</summary>
        public static object Document { get; } = new CadDocument();
        public class CadDocument
        {
            public void SendCommand(string s) { ToCAD.Document.SendCommand(s); }
        }

        /// <summary>取点，取消时为 null</summary>
        public static double[] GetPoint(string prompt)
        {
            // Only a cancel becomes null. Any other exception from picking reaches the caller.
            try { return ToCAD.Utility.GetPoint(prompt); } catch (OperationCanceledException) { return null; }
        }
        /// <summary>
        /// The first argument is ignored, so this behaves exactly like the one-argument overload.
        /// </summary>
        public static double[] GetPoint(object first, string prompt) { return GetPoint(prompt); }
        /// <summary>选一个对象，取消时为 null</summary>
        public static ToCAD.Entity GetEntity(string prompt)
        {
            // As with GetPoint, only a cancel becomes null.
            try { return ToCAD.Utility.GetEntity(prompt); } catch (OperationCanceledException) { return null; }
        }
        /// <summary>新的选择集</summary>
        public static CadSelection SelectionSet(string name) { return new CadSelection(); }
        /// <summary>按方式取选择集（AcSelect 常数）；Select 时选择</summary>
        public static CadSelection SelectionSet(int mode) { return new CadSelection { Mode = mode }; }
        /// <summary>对象的颜色号</summary>
        public static int ColorToLisp(ToCAD.Entity ent) { return ent.Color; }
        /// <summary>把 AutoCAD 控制码（%%c 等）换成字符</summary>
        public static string CSymbol(ref string s)
        {
            // "%%c" is matched in either case, but "%%d" and "%%p" only in lower case. The
            // caller's string is also changed. For example, "4%%13225" becomes "4C25", which
            // Execution then accepts as a bar label.
            s = Regex.Replace(s ?? "", "%%[cC]", "Φ").Replace("%%d", "°").Replace("%%p", "±").Replace("%%130", "A").Replace("%%131", "B").Replace("%%132", "C").Replace("%%133", "D");
            return s;
        }
    }

    /// <summary>选择集</summary>
    public class CadSelection
    {
        List<ToCAD.Entity> items = new List<ToCAD.Entity>();
        /// <summary>上一次在屏幕上选中的对象（acSelectionSetLast 取它们）</summary>
        static List<ToCAD.Entity> last = new List<ToCAD.Entity>();
        /// <summary>选择方式（AcSelect 常数），-1 为在屏幕上选择</summary>
        public int Mode = -1;
        public int Count { get { return items.Count; } }
        public ToCAD.Entity this[int i] { get { return items[i]; } }
        /// <summary>
        /// This returns the live list, so a caller changing it changes the set.
        /// </summary>
        public List<ToCAD.Entity> EntityName { get { return items; } }
        public void Clear() { items.Clear(); }
        /// <summary>在屏幕上选择，返回选中的个数（取消为 0）</summary>
        public int SelectOnScreen { get { return Select(new short[0], new object[0]); } }
        /// <summary>带过滤条件选择（组码 0 类型，8 图层）</summary>
        public int Select(short[] codes, object[] values)
        {
            // Last mode does no picking. It copies the previous on-screen result, so clearing this
            // set leaves that result intact.
            if (Mode == ToCAD.Aid.acSelectionSetLast) { items = last.ToList(); return items.Count; }
            var s = new ToCAD.SelectionSet();
            // A cancel is not treated as an error. The result is read from s as it stands.
            try { s.SelectOnScreen(codes, values); } catch (OperationCanceledException) { }
            items = s.Cast<ToCAD.Entity>().ToList();
            // Every on-screen pick, even an empty one, replaces what a later Last selection
            // returns.
            last = items.ToList();
            return items.Count;
        }
        /// <summary>选择图中全部对象</summary>
        public void SelectAll() { items = ToCAD.Document.Entities.ToList(); }
    }
}
