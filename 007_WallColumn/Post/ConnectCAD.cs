using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Post
{
    /// <summary>
    /// 连接正在运行的 AutoCAD（COM 后期绑定）。没有 AutoCAD 时 Connect 返回 false。
    /// </summary>
    public static class ConnectCAD
    {
        /// <summary>AutoCAD.Application</summary>
        public static dynamic Application;
        /// <summary>当前文档</summary>
        public static object Document { get { return Application == null ? null : Application.ActiveDocument; } }

        public static bool Connect()
        {
            try
            {
                Application = Marshal.GetActiveObject("AutoCAD.Application");
                return Application != null;
            }
            catch (Exception)
            {
                Application = null;
                System.Windows.Forms.MessageBox.Show("没有找到正在运行的AutoCAD");
                return false;
            }
        }
        static dynamic Doc { get { return Document; } }
        /// <summary>取点，取消时为 null</summary>
        public static dynamic GetPoint(string prompt)
        {
            try { return Doc.Utility.GetPoint(Type.Missing, prompt); } catch (Exception) { return null; }
        }
        public static dynamic GetPoint(dynamic first, string prompt)
        {
            try { return Doc.Utility.GetPoint(first, prompt); } catch (Exception) { return null; }
        }
        /// <summary>选一个对象，取消时为 null</summary>
        public static dynamic GetEntity(string prompt)
        {
            try { object o, p; Doc.Utility.GetEntity(out o, out p, prompt); return o; } catch (Exception) { return null; }
        }
        /// <summary>得到（新建或清空的）命名选择集</summary>
        public static dynamic SelectionSet(string name)
        {
            dynamic sets = Doc.SelectionSets;
            for (int i = 0; i < sets.Count; i++)
                if (sets.Item(i).Name == name) { sets.Item(i).Delete(); break; }
            return sets.Add(name);
        }
        /// <summary>按序号取选择集（如 acSelectionSetLast）</summary>
        public static dynamic SelectionSet(int mode)
        {
            dynamic s = SelectionSet("SSLAST");
            s.Select(mode);
            return s;
        }
        /// <summary>对象颜色："r,g,b"</summary>
        public static string ColorToLisp(dynamic ent)
        {
            dynamic c = ent.TrueColor;
            return c.Red + "," + c.Green + "," + c.Blue;
        }
        /// <summary>把 AutoCAD 控制码（%%c 等）换成字符</summary>
        public static string CSymbol(ref string s)
        {
            s = Regex.Replace(s ?? "", "%%[cC]", "Φ").Replace("%%d", "°").Replace("%%p", "±").Replace("%%130", "A").Replace("%%131", "B").Replace("%%132", "C").Replace("%%133", "D");
            return s;
        }
    }
}
