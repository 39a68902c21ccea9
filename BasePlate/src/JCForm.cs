using System.Collections.Generic;
using System.Windows.Forms;
using Snow;

namespace BasePlate
{
    /// <summary>
    /// 图纸窗体：在多文档区中显示一张图纸（与 CADForm 同样的绘图控件）
    /// </summary>
    public class JCForm : Form
    {
        private Drawing drawing;

        /// <summary>
        /// 自定义CAD绘图控件
        /// </summary>
        private SnowDraw snowDraw;

        public JCForm(Drawing d)
        {
            InitializeComponent();
            // drawing is assigned after InitializeComponent, so it is still null while the
            // controls are being set up.
            drawing = d;
        }

        /// <summary>
        /// 图纸
        /// </summary>
        public Drawing GetDrawing
        {
            get { return drawing; }
        }

        /// <summary>
        /// 获得绘图控件
        /// </summary>
        public SnowDraw GetSnowDraw
        {
            get { return snowDraw; }
        }

        /// <summary>
        /// 当前绘图控件，由 EFormMDI.GetProperty("Editor") 读取
        /// </summary>
        public SnowDraw Editor
        {
            // Returns the same control as GetSnowDraw. Because EFormMDI finds this property by its
            // string name, renaming it breaks that lookup without a compile error.
            get { return snowDraw; }
        }

        /// <summary>
        /// 当前图纸，由 EFormMDI.GetProperty("Drawing") 读取
        /// </summary>
        public Drawing Drawing
        {
            // Same value as GetDrawing. This property is also found by its string name, so the
            // name must stay as it is.
            get { return drawing; }
        }

        /// <summary>
        /// 图纸的实体和尺寸类型交给绘图控件，绘图控件直接修改图纸的实体集合
        /// </summary>
        public void AddEntity(List<Entity> es, Dictionary<string, DimType> dimTypeS)
        {
            snowDraw.SetEntityS(es, dimTypeS);
            // The entities in view are collected again for the point and window picks.
            snowDraw.Commit();
        }

        /// <summary>
        /// 撤销
        /// </summary>
        private void Undo()
        {
            snowDraw.PushRecord();
        }

        /// <summary>
        /// 重做
        /// </summary>
        private void Redo()
        {
            snowDraw.PopRecord();
        }

        /// <summary>
        /// 命令行：输入的命令名回车后交给绘图控件执行
        /// </summary>
        private TextBox commandLine;

        private void commandLine_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            // Keeps the Enter key out of the single-line text box.
            e.SuppressKeyPress = true;
            string name = commandLine.Text;
            // The line is cleared before the command runs, so it is empty even if the command
            // throws.
            commandLine.Text = "";
            snowDraw.Command(name);
        }

        private void JCForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The drawing control is disposed on close, so a closed JCForm cannot be shown again.
            snowDraw.Dispose();
        }

        private void InitializeComponent()
        {
            this.snowDraw = new Snow.SnowDraw();
            this.commandLine = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.snowDraw.BackColor = System.Drawing.Color.Black;
            this.snowDraw.Dock = System.Windows.Forms.DockStyle.Fill;
            // Plug-ins keep per-drawing settings only for a drawing control named "Entity".
            this.snowDraw.Name = "Entity";
            this.snowDraw.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1010, 550);
            this.commandLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.commandLine.Name = "commandLine";
            this.commandLine.TabIndex = 1;
            this.commandLine.KeyDown += new System.Windows.Forms.KeyEventHandler(this.commandLine_KeyDown);
            this.Controls.Add(this.snowDraw);
            this.Controls.Add(this.commandLine);
            this.Name = "JCForm";
            this.Text = "图纸";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.JCForm_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
