/*
 * Hosts each working screen as an MDI child that fills panel1, with ZhuForm as the home screen
 * created once in the constructor. AddForm shows a new child and hides the home screen. FormMax
 * and FormMin switch between a child and the home screen. Each of these paths records the shown
 * form in formAct and runs the ZhuForm timer only while the home screen is shown. Closing the
 * window hands the decision to ZhuForm when it is active; otherwise it calls the active child's
 * Back and cancels the close.
 */
using System.Windows.Forms;

using Bamboo;
using WallColumn;
using Cherry;
using Post;
using WallColumn.柱大样;
using WallColumn.操作;

namespace WallColumn
{
	public partial class FormMain : Form
	{
		public ZhuForm zhuForm = null;
		public Form formAct = null;
		public FormMain(string path)
		{
			InitializeComponent();
			zhuForm = new ZhuForm(this,path);
			AddForm(zhuForm);
		}
		/// <summary>
		/// The constructor calls this with zhuForm itself, so zhuForm must be assigned before the
		/// first call. For any other form the home screen is hidden and its timer stopped.
		/// </summary>
		public void AddForm(Form f1)
		{
			if (f1 as ZhuForm == null)
				zhuForm.Visible = false;
			this.Text = f1.Text;
			f1.MdiParent = this;
			f1.Parent = panel1;
			f1.Size = this.ClientSize;
			f1.Dock = DockStyle.Fill;
			f1.Show();
			formAct = f1;
			zhuForm.SetTimer(f1 as ZhuForm != null);
		}
		/// <summary>
		/// Hides the child instead of closing it, so FormMax can bring it back later without
		/// re-parenting. The home screen is redrawn before its timer restarts.
		/// </summary>
		public void FormMin(Form f1)
		{
			this.Text = zhuForm.Text;
			f1.Visible = false;
			zhuForm.Visible = true;
			zhuForm.RefreshDraw();
			formAct = zhuForm;
			zhuForm.SetTimer(true);
		}
		public void FormMax(Form f1)
		{
			zhuForm.Visible = false;
			this.Text = f1.Text;
			f1.Visible = true;
			formAct = f1;
			zhuForm.SetTimer(false);
		}

		private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (formAct as ZhuForm != null)
			{//主页面
				zhuForm.CADForm_FormClosing(sender, e);
				return;
			}
			else if (formAct as DaYanForm != null)
			{//单个大样
				DaYanForm form1 = formAct as DaYanForm;
				form1.Back();
			}
			else if (formAct as FormDaYanEdit != null)
			{//单个大样
				FormDaYanEdit form1 = formAct as FormDaYanEdit;
				form1.Back();
			}
			else if (formAct as EVForm != null)
			{//EV表
				EVForm form1 = formAct as EVForm;
				form1.Back();
			}
			else if (formAct as Form3D != null)
			{//3D视图
				Form3D form1 = formAct as Form3D;
				form1.Back();
			}
			// Every case except the home screen cancels the close, so the window only closes
			// through ZhuForm's handler. A formAct of any other type is also cancelled, with no
			// Back call.
			e.Cancel = true;
		}
	}
}
