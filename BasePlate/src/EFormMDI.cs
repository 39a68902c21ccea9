using System;
using System.Reflection;
using System.Windows.Forms;

namespace EControls
{
    /// <summary>
    /// 多文档区：每个窗体占一个标签页，当前标签页的窗体为当前窗体，双击标签页关闭它
    /// </summary>
    public class EFormMDI : Control
    {
        private TabControl tabs = new TabControl();

        public EFormMDI()
        {
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);
            // 双击当前标签页关闭其窗体
            tabs.MouseDoubleClick += (s, e) =>
            {
                // Only a double click inside the selected tab's header closes a form; double
                // clicks anywhere else in the tab control are ignored.
                if (tabs.SelectedIndex >= 0 && tabs.GetTabRect(tabs.SelectedIndex).Contains(e.Location)) CurrentForm.Close();
            };
        }

        /// <summary>
        /// 当前窗体，没有时为 null
        /// </summary>
        public Form CurrentForm
        {
            get
            {
                if (tabs.SelectedTab == null || tabs.SelectedTab.Controls.Count == 0)
                {
                    return null;
                }
                // A page holds its form as its first child. If that child is not a Form, the
                // result is null.
                return tabs.SelectedTab.Controls[0] as Form;
            }
        }

        /// <summary>
        /// 加入窗体并设为当前窗体；已经加入的窗体只切换到它的标签页
        /// </summary>
        public void AddForm(Form f)
        {
            foreach (TabPage p in tabs.TabPages)
            {
                // A form that is already added only gets its page reselected, so each form has at
                // most one tab.
                if (p.Controls.Contains(f))
                {
                    tabs.SelectedTab = p;
                    return;
                }
            }
            TabPage page = new TabPage(f.Text);
            // A form must stop being top-level before it can be placed inside a tab page. Dock
            // then makes it fill the page, with no border of its own.
            f.TopLevel = false;
            f.FormBorderStyle = FormBorderStyle.None;
            f.Dock = DockStyle.Fill;
            page.Controls.Add(f);
            // The tab caption follows later title changes of the form.
            f.TextChanged += (s, e) => page.Text = f.Text;
            // Closing the form removes its page, so the tab count always matches the forms that
            // are still open.
            f.FormClosed += (s, e) => tabs.TabPages.Remove(page);
            tabs.TabPages.Add(page);
            tabs.SelectedTab = page;
            f.Show();
        }

        /// <summary>
        /// 读取当前窗体的公共属性，没有当前窗体或没有该属性时为 null
        /// </summary>
        public object GetProperty(string name)
        {
            Form f = CurrentForm;
            if (f == null)
            {
                return null;
            }
            // Only public instance properties are found. A missing name gives null, the same as
            // having no current form.
            PropertyInfo pi = f.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (pi == null)
            {
                return null;
            }
            return pi.GetValue(f, null);
        }
    }
}
