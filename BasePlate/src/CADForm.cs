/*
 * A Windows Forms window that hosts the SnowDraw drawing control and has two toolbar buttons. One
 * button opens a drawing file picked in a dialog. The other runs an interactive selection command
 * and passes the chosen entities to the project. While a file loads on the UI thread, a separate
 * STA thread runs its own message loop to show a loading form. CloseShowForm waits until that form
 * has a handle and then closes it on its own thread. OpenThread is shared by OpenDXF,
 * CloseShowForm and the close handler, which aborts the thread if the field is still set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using Snow;
using System.Threading;
using BaseLib;
using Grand;

namespace BasePlate
{
    /// <summary>
    /// 绘图窗体
    /// </summary>
    public class CADForm : Form
    {
        /// <summary>
        /// Keeps the project that will receive entities chosen by the split command.
        /// </summary>
        public CADForm(EProject p)
        {
            InitializeComponent();
            project = p;
        }

        private EProject project;

        private FileShowForm myFileShowForm;

        /// <summary>
        /// 获得绘图控件
        /// </summary>
        public SnowDraw GetSnowDraw2
        {
            get { return snowDraw; }
        }

        /// <summary>
        /// 打开DXF文件
        /// </summary>
        public void OpenDXF()
        {
            OpenFileDialog dxfopendialog = new OpenFileDialog();

            dxfopendialog.Filter = "SNOW图纸文件(*.snd)|*.snd|AutocadSNOW图纸文件(*.dwg)|*.dwg|AutocadDXF图纸文件(*.dxf)|*.dxf";
            dxfopendialog.Title = "请选择SNOW图纸文件";
            if (dxfopendialog.ShowDialog() == DialogResult.OK)
            {
                // An occupied file is reported and nothing is loaded, so no loading thread is
                // started for it.
                if (Grand.API.FileOccupy(dxfopendialog.FileName))
                {
                    MessageBox.Show("cad图纸文件已经被其他软件占用，导入失败！");
                    return;
                }

                // The loading form gets its own STA thread with its own message loop because this
                // thread stays blocked inside OpenDwg until loading returns.
                OpenThread = new Thread(this.Show_Form);
                OpenThread.SetApartmentState(ApartmentState.STA);
                OpenThread.Start();

                // Both branches close the loading form first, so it is gone before the error
                // message is shown.
                if (snowDraw.OpenDwg(dxfopendialog.FileName) == false)
                {
                    CloseShowForm();
                    MessageBox.Show("加载文件出错，文件无法打开！");
                }
                else
                {
                    CloseShowForm();
                }
            }
        }

        /// <summary>
        /// 关闭加载提示窗体：等它在自己的线程上建好，再由那个线程关闭它（中止该线程会结束整个程序）
        /// </summary>
        private void CloseShowForm()
        {
            // Invoke needs a created window handle, so this polls every 10 ms until the form
            // exists and has its handle, or until the thread has ended. If the thread has ended,
            // nothing is closed.
            while (OpenThread.IsAlive && (myFileShowForm == null || !myFileShowForm.IsHandleCreated))
            {
                Thread.Sleep(10);
            }
            if (OpenThread.IsAlive)
            {
                myFileShowForm.Invoke(new Action(myFileShowForm.Close));
            }
        }

        /// <summary>
        /// Finds a type by full name in the assembly that defines SnowFile and creates it with its
        /// parameterless constructor. Returns null when the assembly has no such type.
        /// </summary>
        private object getSnowType(string n)
        {
            Assembly a = typeof(SnowFile).Assembly;
            Type t = a.GetType(n);
            if (t == null)
            {
                return null;
            }

            return Activator.CreateInstance(t);
        }

        private System.Threading.Thread OpenThread;

        /// <summary>
        /// 启动FileShowForm窗体（加载当前界面的GIF图片）
        /// </summary>
        public void Show_Form()
        {
            // The field is set before Application.Run so that CloseShowForm can poll it. Run
            // blocks this thread until the form is closed.
            myFileShowForm = new FileShowForm();
            System.Windows.Forms.Application.Run(myFileShowForm);

        }

        /// <summary>
        /// 打开DXF图纸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            OpenDXF();
        }

        /// <summary>
        /// 启动分割
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Hands _Fenge to the drawing control's command mechanism, which calls it with an
            // Editor.
            this.snowDraw.Command(new SnowDraw.CommandVoid(this._Fenge), true);
        }

        /// <summary>
        /// 窗口关闭时销毁资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CADForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (OpenThread != null)
            {
                // Only a thread still referenced by the field is aborted. The drawing control is
                // disposed in every case.
                OpenThread.Abort();//最后再设为null
                this.OpenThread = null;
            }

            this.snowDraw.Dispose();
        }

        /// <summary>
        /// 自己的分割函数
        /// </summary>
        /// <param name="t"></param>
        private void _Fenge(Editor t)
        {
           
            // Only a confirmed selection (status OK) goes further; a cancelled or failed prompt
            // does nothing.
            PromptEntitySResult rs=t.SelectEntityS("请选road实体", null);

            if (rs.Status == PromptStatus.OK)
            {
                // The selected entities reach the project through the editor's Invoke, not through
                // a direct call from this command callback.
                t.Invoke(CADForm.Add, this.project, rs.Value);
            }

        }

        //注意避免多线程操作图纸
        private static void Add(EProject p,Entity[] es)
        {
            // Passes the selection to the project with an empty name string.
            p.AddDrawing("", es);
        }


        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CADForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 当用户关闭窗口的时候发生
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, and only if it was
            // created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// 窗体设计相关函数
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CADForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.snowDraw = new Snow.SnowDraw();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1010, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton1.Text = "打开杆塔文件";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton2.Text = "切割";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            this.snowDraw.BackColor = System.Drawing.Color.Black;
            this.snowDraw.Dock = System.Windows.Forms.DockStyle.Fill;
            this.snowDraw.Location = new System.Drawing.Point(0, 25);
            this.snowDraw.Name = "snowDraw";
            this.snowDraw.Size = new System.Drawing.Size(1010, 525);
            this.snowDraw.TabIndex = 4;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1010, 550);
            this.Controls.Add(this.snowDraw);
            this.Controls.Add(this.toolStrip1);
            this.Name = "CADForm";
            this.Text = "图纸";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CADForm_FormClosed);
            this.Load += new System.EventHandler(this.CADForm_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ToolStrip toolStrip1;

        /// <summary>
        /// 自定义CAD绘图控件
        /// </summary>
        private SnowDraw snowDraw;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
    }
}
