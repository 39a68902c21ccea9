/*
 * Lets a property grid value be filled by picking annotation text in the drawing. EditValue checks
 * that the focused editor sits in a PropertyGrid, stores the target object and property in static
 * fields, and passes two callbacks to the drawing's command. The first callback stores the
 * converted text of the picked entity; the second writes that text into the property and refreshes
 * the grid.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BaseUnit
{
    #region 关于钢筋的扩展
    /// <summary>
    /// 专门用于获取带标注的钢筋标识
    /// </summary>
    class ExtractIdentityEditor : UITypeEditor
    {
        /// <summary>
        /// 取得获得焦点的窗口的句柄。 
        /// </summary>
        /// <returns>若调用线程的消息队列中存在与指定窗口关联的一个消息，则返回值为窗口的句柄；否则，返回值为 NULL。</returns>
        [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Auto)]
        private extern static IntPtr GetFocus();

        /// <summary>
        /// 检索指定子窗口的父窗口或所有者窗口的句柄。 
        /// </summary>
        /// <param name="hWnd">需要检索其父窗口的窗口句柄。 不要传递 HWND_BROADCAST 值。</param>
        /// <returns>
        /// 如果该函数成功，返回值为父窗口的句柄。
        /// 如果窗口的 WS_CHILD 样式被设置且父窗口存在，则返回值为父窗口的句柄。 
        /// 如果窗口的 WS_CHILD 样式被设置且父窗口不存在，则返回值是窗口未通过 WS_POPUP 样式的方式创建的所有者窗口的句柄。
        /// 如果该窗口为所有者窗口或具有 WS_POPUP 和 WS_CHILD 样式，返回值为 NULL。
        /// </returns>
        [DllImport("user32.dll", EntryPoint = "GetParent", CharSet = CharSet.Auto)]
        private extern static IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// 用户选择的属性对象，你可能对此很感兴趣
        /// </summary>
        private static System.ComponentModel.PropertyDescriptor _PropertyDescriptor = null;
        /// <summary>
        /// Static fields are the only link between EditValue and the static callbacks, so a second
        /// EditValue call overwrites a pending edit.
        /// </summary>
        private static object _Instance = null;

        private static string OutText = "";
        private static Control _Control = null;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            _Control = null;
            IntPtr nFocus = GetFocus();

            if (nFocus == IntPtr.Zero)
                return value;
            // The grid is looked for two window levels above the focused window; if either level
            // is missing, the edit ends with the value unchanged.
            nFocus = GetParent(nFocus);

            if (nFocus == IntPtr.Zero)
                return value;
            nFocus = GetParent(nFocus);

            if (nFocus == IntPtr.Zero)
                return value;

            _Control = Control.FromChildHandle(nFocus);

            // Only a PropertyGrid host is accepted, because the finishing callback refreshes it
            // through SelectedObject.
            if (!(_Control is PropertyGrid)) return value;

            Snow.SnowDraw sDraw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (sDraw == null) return value;

            OutText = "";
            _Instance = context.Instance;
            _PropertyDescriptor = context.PropertyDescriptor;

            // The new value reaches the property through endExtractIdentity and the descriptor;
            // the value returned below is the one passed in.
            sDraw.Command(ExtractIdentity, endExtractIdentity);

            return value;
        }

        // 表示编辑器对话框采用何种风格
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context) => false;

        // 只选择带标注的钢筋
        private static void ExtractIdentity(Snow.Editor t)
        {
            var p1 = t.SelectEntity("选择标注", (e) => e is Snow.IText);
            // A failed or cancelled pick clears the descriptor, so endExtractIdentity writes
            // nothing.
            if (p1.Status != Snow.PromptStatus.OK) { _PropertyDescriptor = null; return; }

            // The filter above admits only Snow.IText entities, so the cast holds once the status
            // is OK.
            OutText = Grand.JB.Replace((p1.Value as Snow.IText).Text, true);
        }

        private static void endExtractIdentity(Snow.Editor t)
        {
            if (_PropertyDescriptor != null)
            {
                // Reassigning SelectedObject below makes the grid show the new value.
                _PropertyDescriptor.SetValue(_Instance, OutText);
                if (_Control != null && _Control is PropertyGrid)
                    (_Control as PropertyGrid).SelectedObject = _Instance;
                _PropertyDescriptor = null;
            }
        }
    }

    class Converter_YuanCai : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            => true;

        /// <summary>
        /// 9000 and 12000 appear as drop-down choices; exclusivity is not overridden, so other
        /// integers can still be typed.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            => new StandardValuesCollection(new int[] { 9000, 12000 });
    }
    #endregion
}
