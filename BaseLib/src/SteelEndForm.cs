using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BaseLib
{
    /// <summary>
    /// 弯钩编辑窗口: the SteelEndControl of the drop-down editor, shown as a modal dialog
    /// </summary>
    public class SteelEndForm : Form, IWindowsFormsEditorService
    {
        SteelEndControl control;

        public SteelEndForm(SteelEnd e)
        {
            // This form is the control's IWindowsFormsEditorService, so the control reaches
            // CloseDropDown and ShowDialog through it.
            control = new SteelEndControl(e, this);
            control.Dock = DockStyle.Fill;
            this.ClientSize = control.Size;
            this.Controls.Add(control);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // With a manual start position, the caller sets Location before showing the form.
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.Text = "弯钩";
        }

        /// <summary>
        /// 所选弯钩
        /// </summary>
        public SteelEnd SEnd
        {
            get { return control.SEnd; }
        }

        public void CloseDropDown()
        {
            // The control's DialogResult becomes the dialog's result.
            this.DialogResult = control.DialogResult;
            this.Close();
        }

        /// <summary>
        /// Nothing is shown here, because the control is already hosted in this form.
        /// </summary>
        public void DropDownControl(Control c)
        {
        }

        public DialogResult ShowDialog(Form dialog)
        {
            // Nested dialogs are owned by this form.
            return dialog.ShowDialog(this);
        }
    }
}
