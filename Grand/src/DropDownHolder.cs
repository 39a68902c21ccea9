/*
 * Hosts a grid view's drop-down editor in a hidden, borderless form that stays out of the taskbar
 * and whose window is parented to the grid view's parent. DoModalLoop blocks its caller by pumping
 * messages for as long as the form is visible. WndProc ends that loop by asking the grid view to
 * close the drop-down when activation moves to a window outside this form, or when message 16
 * arrives. OwnsWindow decides whether a window belongs to this holder by walking up the chain of
 * windows read through GetWindowLong.
 */
using System;
using System.Security.Permissions;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Design;

namespace Grand
{
    internal class DropDownHolder : Form
    {
        /// <summary>
        /// Grid view that owns the drop-down; it supplies the back color and the parent window, and
        /// WndProc tells it to close the drop-down.
        /// </summary>
        private AttributeGridViewEditor gridView;

        /// <summary>
        /// Lets DoModalLoop sleep until input arrives or 250 ms pass, so the loop does not spin.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern int MsgWaitForMultipleObjectsEx(int nCount, IntPtr pHandles, int dwMilliseconds, int dwWakeMask, int dwFlags);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Two entry points for the same query; the GetWindowLong wrapper below picks one by
        /// pointer size.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
        private static extern IntPtr GetWindowLong32(HandleRef hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", CharSet = CharSet.Auto)]
        private static extern IntPtr GetWindowLongPtr64(HandleRef hWnd, int nIndex);

        /// <summary>
        /// psheet must not be null, because its BackColor is read at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal DropDownHolder(AttributeGridViewEditor psheet)
        {
            this.ShowInTaskbar = false;
            this.ControlBox = false;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Text = "";
            this.FormBorderStyle = FormBorderStyle.None;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Visible = false;
            this.gridView = psheet;
            this.BackColor = this.gridView.BackColor;
        }

        protected override CreateParams CreateParams
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle = createParams.ExStyle | 128;
                createParams.Style = createParams.Style | -2139095040;
                // The extra class-style bit is requested only when the OS reports drop-shadow
                // support.
                if (OSFeature.IsPresent(SystemParameter.DropShadow))
                {
                    createParams.ClassStyle = createParams.ClassStyle | 131072;
                }
                // gridView is still null until the last lines of the constructor, so this getter
                // has to cope with a null field; once it is set, the window is created as a child
                // of the grid view's parent.
                if (this.gridView != null)
                {
                    createParams.Parent = this.gridView.Parent.Handle;
                }
                return createParams;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void DoModalLoop()
        {
            // Returns only after something sets Visible to false, such as the message 16 branch in
            // WndProc; Application.DoEvents keeps dispatching input in the meantime.
            while (this.Visible)
            {
                Application.DoEvents();
                MsgWaitForMultipleObjectsEx(0, IntPtr.Zero, 250, 255, 4);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 6)
            {
                // Acts only while the form is shown and the low word of WParam is zero; if the
                // window in LParam is not inside this holder, the drop-down is closed and the
                // message is not passed on.
                if (this.Visible && ((int)((long)m.WParam) & 0xffff) == 0)
                {
                    if (!this.OwnsWindow(m.LParam))
                    {
                        this.gridView.CloseDropDown();
                        return;
                    }
                }
            }
            else if (m.Msg == 16)
            {
                // Hides the form first so DoModalLoop exits, then notifies the grid; the message
                // is never handed to the base handler, whether or not the form was visible.
                if (this.Visible)
                {
                    this.Visible = false;
                    this.gridView.CloseDropDown();
                }
                return;
            }
            base.WndProc(ref m);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool OwnsWindow(IntPtr hWnd)
        {
            // From the given handle, steps to the window stored at index -8 of each one; the
            // starting handle itself is never compared, only the handles reached from it. Returns
            // true once this form's handle is reached and false when the chain ends at zero.
            while (hWnd != IntPtr.Zero)
            {
                hWnd = GetWindowLong(new HandleRef(null, hWnd), -8);
                if (hWnd == IntPtr.Zero)
                {
                    return false;
                }
                if (hWnd == Handle)
                {
                    return true;
                }
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IntPtr GetWindowLong(HandleRef hWnd, int nIndex)
        {
            // A 4-byte IntPtr means a 32-bit process, which calls the GetWindowLong export;
            // otherwise GetWindowLongPtr is used.
            if (IntPtr.Size == 4)
            {
                return GetWindowLong32(hWnd, nIndex);
            }
            else
            {
                return GetWindowLongPtr64(hWnd, nIndex);
            }
        }
    }
}
