/*
 * Hosts an inline editor over one grid row. It shows a borderless TextBox for the row's value
 * string and, when the row's EditStyle is above 1, paints a square button at the right end. Begin
 * places the control over a cell rectangle and switches on a thread mouse hook; EndEdit writes
 * changed text back through SetValueString, hides the control and switches the hook off. A button
 * click calls the row's Editor.EditValue with this control as the provider, and GetService hands
 * back the control itself, so editors reach DropDownControl, CloseDropDown and ShowDialog here.
 * The nested MouseHook watches mouse-down messages on the UI thread and asks the view to end
 * editing when a click lands on another .NET control of this process outside the view and the
 * drop-down.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Grand
{
    class AttributeGridViewEditor : UserControl, IWindowsFormsEditorService, IServiceProvider
    {
        /// <summary>
        /// Row being edited; null between edits. EndEdit clears it only after a successful commit
        /// or when nothing needed committing.
        /// </summary>
        private PropertyGridViewItem mRow;
        /// <summary>
        /// Created on the first DropDownControl call and reused, with its child controls replaced,
        /// for every later drop-down.
        /// </summary>
        private DropDownHolder dropDownHolder;
        private TextBox mTextBox;
        /// <summary>
        /// Created on the first Begin and kept for the life of the editor; only its HookMouseDown
        /// switch changes between edits.
        /// </summary>
        private MouseHook mouseHook;
        /// <summary>
        /// True while the pointer is over the button square; it picks the paint colours, and Begin
        /// resets it to false.
        /// </summary>
        private bool InBox;

        #region Controls
        private System.ComponentModel.IContainer components;
        public AttributeGridViewEditor()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            this.SetStyle(ControlStyles.UserMouse, true);

            // The text box is the only child control and is reused for every row; Begin resets its
            // font, text, read-only state and bounds each time.
            mTextBox = new TextBox();
            mTextBox.Font = Font;
            mTextBox.BorderStyle = BorderStyle.None;
            mTextBox.AutoSize = false;
            mTextBox.TabStop = false;
            mTextBox.AcceptsReturn = true;
            mTextBox.BackColor = Color.White;
            Controls.Add(mTextBox);
        }
        #endregion

        #region Public methods to control Parent component
        /// <summary>
        /// Shifts the visible editor by y pixels so it follows its row. An open drop-down is
        /// hidden, not moved, because DropDownControl fixed its screen position from the editor's
        /// old location.
        /// </summary>
        internal void MoveY(int y)
        {
            if (Visible)
            {
                Top += y;
                if ((dropDownHolder != null)&&(dropDownHolder.Visible))
                {
                    dropDownHolder.Visible = false;
                }
            }
        }

        /// <summary>
        /// Returns false when the row rejects the text. With msg true, it shows the message and
        /// returns at once, leaving the editor visible and mRow set so the user can correct the
        /// text. With msg false, it reports the failure but still closes the editor.
        /// </summary>
        internal bool EndEdit(bool msg)
        {
            bool ret = true;
            if (Visible)
            {
                if (mRow != null)
                {
                    // CanUndo is true only if the user typed since Begin called ClearUndo, so
                    // unchanged values are never written back.
                    if (!mTextBox.ReadOnly && mTextBox.CanUndo)
                    {
                        // If the row's Count differs after the value is set, the parent view's
                        // SeleRow is called.
                        int count = mRow.Count;
                        string s = mRow.SetValueString(mTextBox.Text);
                        ret = s == null;
                        if (msg && s != null)
                        {
                            System.Windows.Forms.MessageBox.Show(this, s,"¥ÌŒÛ");
                            return false;
                        }

                        if (count != mRow.Count)
                        {
                            (Parent as AttributeGridView).SeleRow();
                        }
                    }
                    mRow = null;
                }
                Visible = false;
            }
            // Runs even when the editor is already hidden, so a drop-down left open by an earlier
            // path is also closed.
            if ((dropDownHolder != null)&&(dropDownHolder.Visible))
            {
                dropDownHolder.Visible = false;
            }

            if (mouseHook != null)
            {
                mouseHook.HookMouseDown = false;
            }

            return ret;
        }

        /// <summary>
        /// Opens the editor for row over rect, given in the parent's coordinates. A row without a
        /// Converter is read-only, and if it is also empty the text box is hidden and only the
        /// button square is shown.
        /// </summary>
        public void Begin(Rectangle rect, PropertyGridViewItem row)
        {
            InBox = false;

            mTextBox.Font = Parent.Font;
            mRow = row;
            string s = row.GetValueString();
            mTextBox.ReadOnly = mRow.Converter == null;
            mTextBox.Visible = !(mTextBox.ReadOnly && (s == ""));
            // w is the width left for text. Styles above 1 reserve a Height-wide square at the
            // right; for a 200×18 cell, w is 182, and the text box later gets 177 pixels starting
            // at x = 4.
            int w = rect.Width;
            if (mRow.EditStyle > 1)
            {
                w -= rect.Height;
            }
            // The editor is hidden only when the text box is disabled and the row uses the plain
            // Text style, since then there is neither text to edit nor a button.
            Visible = !((!mTextBox.Enabled)&&(mRow.EditStyle == (int)PropertyGridViewEditorStyle.Text));
            if (Visible)
            {
                if (!mTextBox.Visible)
                {
                    // Shrinks to the button square at the cell's right edge, grown by one pixel. A
                    // cell at (100, 20) sized 200×18 becomes (282, 19) sized 19×19.
                    rect = new Rectangle(rect.Right - rect.Height, rect.Top - 1, rect.Height + 1, rect.Height + 1);
                }
                Location = rect.Location;
                Size = rect.Size;

                if (mTextBox.Visible)
                {
                    mTextBox.Text = s;
                    mTextBox.SelectionStart = s.Length;
                    int h; 
                    // The height of a measured sample string centres the text box vertically. In
                    // an 18-pixel editor with h = 14, the box starts at y = 2.
                    var S = TextRenderer.MeasureText("Thjy", mTextBox.Font);
                    h = S.Height;
                    mTextBox.SetBounds(4, (this.Height - h) / 2, w - 5, h);
                    // Clearing the undo buffer after loading the text makes CanUndo in EndEdit
                    // reflect only user edits.
                    mTextBox.ClearUndo();
                }

                Invalidate();

                if (mouseHook == null)
                {
                    mouseHook = new MouseHook((AttributeGridView)Parent, this);
                }
                // The hook stays on until EndEdit turns it off, so clicks elsewhere in the process
                // can close the editor.
                mouseHook.HookMouseDown = true;
            }
        }

        /// <summary>
        /// Paints only the button, and only for styles above 1. With the text box shown, the button
        /// is the rightmost square; otherwise Begin has already sized the whole control to that
        /// square.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rect = ClientRectangle;
            if (mTextBox.Visible)
            {
                rect.X += 2;
            }

            var gr = e.Graphics;
            if (mRow.EditStyle > 1)
            {
                if (mTextBox.Visible)
                {
                    rect.X = rect.Width - rect.Height;
                    rect.Width = rect.Height;
                }
                // InBox selects a hover fill and border pair versus a normal pair. Both pens and
                // brushes are disposed at the end.
                Brush br = new SolidBrush(InBox ? Color.FromArgb(229, 241, 251) : Color.FromArgb(225, 225, 225));
                gr.FillRectangle(br, rect);
                Point[] points = {
										new Point(rect.X, rect.Y),
										new Point(rect.Right - 1, rect.Y),
										new Point(rect.Right - 1, rect.Bottom - 1),
										new Point(rect.X, rect.Bottom - 1),
									};
                Pen pen = new Pen(InBox ? Color.FromArgb(0, 120, 215) : System.Drawing.Color.FromArgb(173, 173, 173));

                gr.DrawPolygon(pen, points);
                // Draws a downward chevron centred in the square. For a 19×19 button at x = 0,
                // width and height are 9 and dx and dy are 4, giving the points (5,9), (9,13) and
                // (13,9).
                if (mRow.EditStyle == (int)PropertyGridViewEditorStyle.MoreAction)
                {
                    int width = rect.Width / 2;
                    int height = rect.Height / 2;
                    int dx = rect.Width / 4;
                    int dy = rect.Height / 4;
                    points = new Point[] {
						new Point( rect.X + width - dx,rect.Y + height),
						new Point( rect.X + width,rect.Y + height + dy),
						new Point( rect.X + width + dx,rect.Y + height)
					};

                    // Anti-aliasing is turned on only for the chevron and set back to default
                    // afterward, so the frame drawn earlier and later paints use the default mode.
                    gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    gr.DrawLines(pen, points);
                    gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                }
                br.Dispose();
                pen.Dispose();
            }
        }


        /// <summary>
        /// Tracks whether the pointer is inside the rightmost Height-wide square and repaints just
        /// that square when the state flips, so the button switches between its hover and normal
        /// colours.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Rectangle rect = ClientRectangle;
            rect.X = rect.Width - rect.Height;
            rect.Width = rect.Height;
            bool b = rect.Contains(e.Location);
            if (b != InBox)
            {
                InBox = b;
                Invalidate(rect);
            }
        }

        public bool OnClickHooked()
        {
            return false;
        }

        /// <summary>
        /// Rows with the Text style ignore clicks. Otherwise a click inside the button square runs
        /// the row's UITypeEditor, which can block inside DropDownControl or ShowDialog. The
        /// returned value is then stored in the row and shown again as text.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (mRow.EditStyle == (int)PropertyGridViewEditorStyle.Text)
                return;
            MouseEventArgs evt = e as MouseEventArgs;
            Rectangle rect = ClientRectangle;
            rect.X = rect.Width - rect.Height;
            rect.Width = rect.Height;
            if (rect.Contains(evt.Location))
            {
                object value = mRow.Editor.EditValue(this, mRow.GetValue());
                if (mRow != null)
                {
                    mRow.SetValue(value);
                    mTextBox.Text = mRow.GetValueString();
                }
            }
        }


        /// <summary>
        /// The text box and the drop-down holder are disposed whatever the disposing flag is; a
        /// visible holder is closed before it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            mTextBox.Dispose();
            if (dropDownHolder != null)
            {
                if (dropDownHolder.Visible) dropDownHolder.Close();
                dropDownHolder.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IWindowsFormsEditorService

        /// <summary>
        /// Closes the holder only if it is showing. EnumEditor calls this when an item is clicked
        /// or the selection changes.
        /// </summary>
        public void CloseDropDown()
        {
            if ((dropDownHolder != null)&&(dropDownHolder.Visible))
            {
                dropDownHolder.Close();
            }
        }

        /// <summary>
        /// Hosts control in the holder window just below the editor. A ListBox is sized to Width +
        /// 1 by ItemHeight × count, at least one row: 4 items of 21 pixels under a 200-wide editor
        /// give 201×84. The holder's left edge is p.X + Width + 1 − control.Width, so a list of
        /// that width starts at the editor's left edge. The call returns only when the holder's
        /// DoModalLoop returns.
        /// </summary>
        public void DropDownControl(Control control)
        {
            if (dropDownHolder == null)
            {
                dropDownHolder = new DropDownHolder(this);
            }
            if (control is ListBox)
            {
                ListBox list = control as ListBox;
                list.Size = new Size(Width + 1, list.ItemHeight * Math.Max(1, list.Items.Count));
            }
            control.Location = new Point(0, 0);
            // Any control from an earlier drop-down is removed, so the holder shows only the
            // current one.
            dropDownHolder.Controls.Clear();
            dropDownHolder.Controls.Add(control);
            Point p = PointToScreen(new Point(0, 0));
            // Setting GWL_HWNDPARENT makes the editor window the owner of the holder window.
            SetWindowLong(
                new HandleRef(dropDownHolder, dropDownHolder.Handle),
                NativeMethods.GWL_HWNDPARENT,
                new HandleRef(this, Handle));

            dropDownHolder.SetBounds(
                    p.X + Width + 1 - control.Width,
                    p.Y + Height,
                    control.Width,
                    control.Height);

            ShowWindow(
                new HandleRef(dropDownHolder, dropDownHolder.Handle),
                NativeMethods.SW_SHOWNA);

            SetFocus(
                new HandleRef(dropDownHolder, dropDownHolder.Handle));

            // Mouse capture is released before the modal loop starts.
            ReleaseCapture();
            dropDownHolder.DoModalLoop();
        }

        [DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
        private static extern bool ReleaseCapture();

        [DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
        private static extern IntPtr SetFocus(HandleRef hWnd);

        [DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
        private static extern bool ShowWindow(HandleRef hWnd, int nCmdShow);

        /// <summary>
        /// Two entry points are declared because 32-bit user32 exports only SetWindowLong, while
        /// 64-bit code needs SetWindowLongPtr; SetWindowLong below chooses one by pointer size.
        /// </summary>
        [DllImport("user32.dll", EntryPoint="SetWindowLong", CharSet=CharSet.Auto)]
        private static extern IntPtr SetWindowLongPtr32(HandleRef hWnd, int nIndex, HandleRef dwNewLong);
        [DllImport("user32.dll", EntryPoint="SetWindowLongPtr", CharSet=CharSet.Auto)]
        private static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, HandleRef dwNewLong);

        /// <summary>
        /// Hides the editor, then shows dialog modally with the parent view as its owner.
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            Visible = false;
            return dialog.ShowDialog(this.Parent);
        }
        #endregion

        #region IServiceProvider
        /// <summary>
        /// Returns this control for any requested type, so the editor service and any other lookup
        /// both resolve to the control.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return this;
        }
        #endregion

        #region Platform Invoke

        /// <summary>
        /// An IntPtr.Size of 4 means a 32-bit process.
        /// </summary>
        private static IntPtr SetWindowLong(HandleRef hWnd, int nIndex, HandleRef dwNewLong)
        {
            if (IntPtr.Size == 4)
            {
                return SetWindowLongPtr32(hWnd, nIndex, dwNewLong);
            }
            return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
        }
        #endregion
        internal class MouseHook
        {
            private const int WM_MOUSEACTIVATE = 0x0021;

            AttributeGridView mView;
            AttributeGridViewEditor mEditor;
            /// <summary>
            /// Non-zero while a hook is installed; the HookMouseDown getter reports exactly this.
            /// </summary>
            IntPtr mouseHookHandle;

            /// <summary>
            /// Process id of the view's window, looked up on the first HookMouse; ProcessMouseDown
            /// ignores windows of other processes by comparing against it.
            /// </summary>
            internal int thisProcessID = 0;

            /// <summary>
            /// Pins the hook delegate so it is not collected while native code holds its function
            /// pointer; freed in UnhookMouse.
            /// </summary>
            private System.Runtime.InteropServices.GCHandle mouseHookRoot;

            internal MouseHook(AttributeGridView view, AttributeGridViewEditor editor)
            {
                mouseHookHandle = IntPtr.Zero;
                mView = view;
                mEditor = editor;
            }

            /// <summary>
            /// Setting true installs the hook and false removes it; the handle checks make repeated
            /// sets harmless.
            /// </summary>
            public bool HookMouseDown
            {
                get
                {
                    GC.KeepAlive(this);
                    return mouseHookHandle != IntPtr.Zero;
                }
                set
                {
                    if (value)
                        HookMouse();
                    else
                        UnhookMouse();
                }
            }

            private void HookMouse()
            {
                lock (this)
                {
                    GC.KeepAlive(this);
                    if (mouseHookHandle == IntPtr.Zero)
                    {
                        if (thisProcessID == 0)
                        {
                            GetWindowThreadProcessId(new HandleRef(mView, mView.Handle), out thisProcessID);
                        }

                        // The delegate targets a MouseHookObject that holds only a weak reference
                        // to this hook, so the installed hook does not keep it alive.
                        HookProc hookProc = new HookProc(new MouseHookObject(this).Callback);

                        mouseHookRoot = System.Runtime.InteropServices.GCHandle.Alloc(hookProc);

                        // WH_MOUSE with a null module handle and the current thread id makes a
                        // thread-local hook that sees only this UI thread's mouse messages.
                        mouseHookHandle = SetWindowsHookEx(NativeMethods.WH_MOUSE, hookProc, NullHandleRef, GetCurrentThreadId());
                    }
                    return;
                }
            }

            private void UnhookMouse()
            {
                lock (this)
                {
                    GC.KeepAlive(this);
                    if (mouseHookHandle != IntPtr.Zero)
                    {
                        UnhookWindowsHookEx(new HandleRef(this, mouseHookHandle));
                        mouseHookRoot.Free();
                        mouseHookHandle = IntPtr.Zero;
                    }
                }
            }

            /// <summary>
            /// For HC_ACTION, reads the hook structure and, on any button-down (client or
            /// non-client, left, right or middle) or WM_MOUSEACTIVATE, asks the view to end editing
            /// when ProcessMouseDown agrees. Every message is then passed on with CallNextHookEx,
            /// so the click still reaches its target.
            /// </summary>
            private IntPtr MouseHookProc(int nCode, IntPtr wparam, IntPtr lparam)
            {
                GC.KeepAlive(this);
                if (nCode == NativeMethods.HC_ACTION)
                {
                    MOUSEHOOKSTRUCT mouseHookStruct = (MOUSEHOOKSTRUCT)
                        Marshal.PtrToStructure(lparam, typeof(MOUSEHOOKSTRUCT));

                    if (mouseHookStruct != null)
                    {
                        switch ((int)wparam)
                        {
                            case WM_MOUSEACTIVATE:
                            case NativeMethods.WM_LBUTTONDOWN:
                            case NativeMethods.WM_RBUTTONDOWN:
                            case NativeMethods.WM_MBUTTONDOWN:
                            case NativeMethods.WM_NCLBUTTONDOWN:
                            case NativeMethods.WM_NCRBUTTONDOWN:
                            case NativeMethods.WM_NCMBUTTONDOWN:
                                if (ProcessMouseDown(mouseHookStruct.hWnd, mouseHookStruct.pt_x, mouseHookStruct.pt_y))
                                {
                                    mView.EndEditor();
                                }
                                break;
                        }
                    }
                }
                return CallNextHookEx(new HandleRef(this, mouseHookHandle), nCode, wparam, lparam);
            }

            /// <summary>
            /// Returns true only for a window that is not the editor, view or holder, maps to a
            /// .NET Control outside the view and the holder, and belongs to this process. Windows
            /// that are not .NET controls return false.
            /// </summary>
            private bool ProcessMouseDown(IntPtr hWnd, int x, int y)
            {
                if (hWnd == mEditor.Handle || hWnd == mView.Handle || hWnd == mView.Handle)
                {
                    return false;
                }
                if (mEditor.dropDownHolder != null && hWnd == mEditor.dropDownHolder.Handle)
                {
                    return false;
                }

                IntPtr hWndControl = mEditor.Handle;
                Control control = Control.FromHandle(hWnd);
                if ((control == null) || mView.Contains(control))
                {
                    return false;
                }
                if (mEditor.dropDownHolder != null)
                {
                    if ((control == null) || mEditor.dropDownHolder.Contains(control))
                        return false;
                }

                int dwProcessID;
                GetWindowThreadProcessId(new HandleRef(null, hWnd), out dwProcessID);
                if (dwProcessID != thisProcessID)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Bridges native callbacks to the MouseHook. Once the target is collected, or if
            /// MouseHookProc throws, the callback returns zero; exceptions are caught and
            /// discarded.
            /// </summary>
            private class MouseHookObject
            {
                internal WeakReference reference;

                public MouseHookObject(MouseHook parent)
                {
                    reference = new WeakReference(parent, false);
                }

                public virtual IntPtr Callback(int nCode, IntPtr wparam, IntPtr lparam)
                {
                    IntPtr retVal = IntPtr.Zero;
                    try
                    {
                        MouseHook target = (MouseHook)reference.Target;

                        if (target != null)
                        {
                            retVal = target.MouseHookProc(nCode, wparam, lparam);
                        }
                    }
                    catch
                    {
                    }
                    return retVal;
                }
            }


            delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

            
            static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);

            /// <summary>
            /// Sequential class matching the Win32 MOUSEHOOKSTRUCT order: point, window handle,
            /// hit-test code, extra info. Only the point and the handle are read.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private class MOUSEHOOKSTRUCT
            {
                public int pt_x;
                public int pt_y;
                public IntPtr hWnd;
                public int wHitTestCode;
                public int dwExtraInfo;
            }

            [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
            private static extern int GetWindowThreadProcessId(HandleRef hWnd, out int lpdwProcessId);

            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            private static extern IntPtr SetWindowsHookEx(int hookid, HookProc pfnhook, HandleRef hinst, int threadid);

            [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
            private static extern int GetCurrentThreadId();

            [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
            private static extern bool UnhookWindowsHookEx(HandleRef hhook);

            [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
            static extern IntPtr CallNextHookEx(HandleRef hhook, int code,
                IntPtr wparam, IntPtr lparam);
        }
    }
}
