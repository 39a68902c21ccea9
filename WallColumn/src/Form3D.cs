/*
 * Shows structural columns in a 3D OpenGL view. SetValue stores a column, its storey and the
 * calling form, resets the drawing and its camera, and sets the static height offset. It then
 * builds one of two scenes: AddEntity1 draws a single column with the columns found above and
 * below it, and AddEntityFloor draws a whole storey, its neighbouring storeys and a Pzero frame.
 * The toolbar buttons replace the camera with preset rotations, rebuild the single-column scene in
 * a second mode, or return to the previous form through Back.
 */
using System;
using System.Windows.Forms;
using OpenGLV;
using Bamboo;
using System.Collections.Generic;
using Cherry;
using System.Linq;
using WallColumn.柱大样;


namespace WallColumn
{
    /// <summary>
    /// 代表一个窗体，OpenGL三维显示
    /// </summary>
    public partial class Form3D : System.Windows.Forms.Form
    {
        //构造函数－－－－－－－－－－－－－－－－－－－》
        /// <summary>
        /// 构造函数
        /// </summary>
        public Form3D()
        {
            // Every field is nulled before InitializeComponent. With this constructor formMain
            // stays null, so Back can neither retitle the main form nor minimize this one.
            formMain = null;
            evForm = null;
            QuaveroT = null;
            FloorT = null;
            FloorB = null;
            Floor = null;
            components = null;
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="formMain1">主窗体</param>
        public Form3D(FormMain formMain1)
        {
            formMain = null;
            evForm = null;
            QuaveroT = null;
            FloorT = null;
            FloorB = null;
            Floor = null;
            components = null;
            InitializeComponent();
            // KeyPreview sends key presses to the form's KeyDown handler before the focused child
            // control receives them.
            KeyPreview = true;
            // formMain is assigned only after InitializeComponent. Back uses it to copy the title,
            // to set the active form, or to minimize this form.
            formMain = formMain1;
        }


        //设置值－－－－－－－－－－－－－－－－－[窗体加载事件]－－－－－－－－－－－－－－－－－－》

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 设置设计值
        /// </summary>
        /// <param name="dy">单根柱的大样</param>
        /// <param name="f">楼层层</param>
        /// <param name="evForm1">调用这个窗体的前一个窗体</param>
        public void SetValue(QuaveroT dy, Floor f, EVForm evForm1)
        {
            // These fields are overwritten on every call, so one form can be reused for another
            // column or storey.
            this.QuaveroT = dy;
            this.Floor = f;
            evForm = evForm1;

            // Clearing first stops a second SetValue from drawing over the previous scene. The new
            // camera discards any rotation left by the view buttons.
            drawing.Clear();
            drawing.Camera = new OpenGLV.GLCamera();
            drawing.ShowAll();
            drawing.ShowType = true;
            drawing.Tool = new ToolBase();
            drawing.UpTool = new ToolBase();

            // Z offset of the storey's mid-height, scaled like every other height: height in
            // metres ×1000 (to mm) × Zxishu. With SBGAO 3, CENGAO 3, Zxishu 0.4 this gives
            // (3+1.5)×1000×0.4 = 1800. It is static and is read by Pzero when that entity is
            // constructed, so it must be set before AddEntityFloor runs.
            Zpianyi = (this.Floor.SBGAO + this.Floor.CENGAO / 2f) * 1000 * Zxishu;
            // A non-null QuaveroT selects the single-column view; null selects the whole-storey
            // view. Floor must be non-null in both cases.
            if (this.QuaveroT != null)
            {
                // The scene starts with drawAllGujin false, which matches the button's initial
                // text "全升高". The toggle handler treats that text as the off state.
                AddEntity1(false);
                button_allGujin.Visible = true;
            }
            else
            {//非单根柱的整楼显示
                AddEntityFloor();
                button_allGujin.Visible = false;
            }
            // Called again after the entities are added so the view fits the new contents.
            drawing.ShowAll();
        }

        /// <summary>
        /// 整楼显示添加一些辅助的显示框
        /// </summary>
        public void AddEntityFloor()
        {
            // OfType keeps only the QuaveroT blocks of the storey. ToList lets the one list serve
            // the count check, the drawing loop and the four Min/Max passes below.
            var daglist = Floor.Blocks.OfType<QuaveroT>().ToList();
            // An empty storey adds nothing, not even the frame, because Min/Max on an empty list
            // would throw.
            if (daglist.Count == 0) return;
            QuaveroT daU;
            foreach (var u in daglist)
            {
                daU = u;
                // This storey's columns get the same true, true flags that AddEntity1 gives the
                // column under design.
                drawing.AddEntity(new 柱大样.Quavero3D(daU, true, true));
            }

            // The storey above is drawn unselected. The third argument is false here and true for
            // the storey below, so the two neighbours are drawn differently.
            FloorT = Floor.Engineering.FindFloor_T(Floor);
            if (FloorT != null)
            {
                foreach (var u in FloorT.Blocks.OfType<QuaveroT>())
                {
                    daU = u;
                    drawing.AddEntity(new 柱大样.Quavero3D(daU, false, false));
                }
            }

            // A null result skips the storey below. FloorT and FloorB stay on the form as public
            // fields.
            FloorB = Floor.Engineering.FindFloor_B(Floor);
            if (FloorB != null)
            {
                foreach (var u in FloorB.Blocks.OfType<QuaveroT>())
                {
                    daU = u;
                    drawing.AddEntity(new 柱大样.Quavero3D(daU, false, true));
                }
            }
            // The frame encloses only this storey's columns; neighbouring storeys do not widen it.
            double xmin = daglist.Min(u => u.DBox().X1);
            double xmax = daglist.Max(u => u.DBox().X2);
            double ymin = daglist.Min(u => u.DBox().Y1);
            double ymax = daglist.Max(u => u.DBox().Y2);
            // Both frame heights use the same metres→mm×Zxishu scaling as Zpianyi, so the frame
            // lines up with the columns.
            double z1 = Floor.SBGAO * 1000 * Zxishu;//梁底高度
            double z2 = (Floor.SBGAO + Floor.CENGAO) * 1000 * Zxishu;//梁顶高度

            // Each ring goes (xmin,ymin), (xmax,ymin), (xmax,ymax), (xmin,ymax). Four points pass
            // Pzero's check that a ring has more than two points.
            Point3D[] line1 = new Point3D[]{ new Point3D(xmin, ymin, z1), 
                                                                 new Point3D(xmax, ymin, z1), 
                                                                 new Point3D(xmax, ymax, z1), 
                                                                 new Point3D(xmin, ymax, z1) };
            Point3D[] line2 = new Point3D[]{ new Point3D(xmin, ymin, z2), 
                                                                 new Point3D(xmax, ymin, z2), 
                                                                 new Point3D(xmax, ymax, z2), 
                                                                 new Point3D(xmin, ymax, z2) };
            // Pzero draws the origin axes and both rings. It takes Zpianyi in its constructor, so
            // SetValue must already have set that value.
            drawing.AddEntity(new Pzero(line1, line2));
        }

        /// <summary>
        /// 截面实体－－显示一根柱单根时
        /// </summary>
        public void AddEntity1(bool drawAllGujin=false)
        {
            //当前的这根柱子绘制颜色
            var sel = true;
            // The column under design is drawn selected. Neighbours above and below are drawn
            // unselected, using the same drawAllGujin mode.
            var entity = QuaveroT;

            // QuaveroT must be non-null here. SetValue and the toggle handler call this method
            // only when it is.
            drawing.AddEntity(new 柱大样.Quavero3D(entity, sel, true,drawAllGujin));

            //当前柱的基础时叠合柱
            QuaveroT[] dy1, dy2;
            // Either lookup may return null or an empty array, and both cases are skipped.
            dy1 = Floor.Engineering.FindQuavero_B(Floor, QuaveroT);
            if (dy1 != null && dy1.Length > 0)
            {
                foreach (var u in dy1)
                {
                    entity = u;
                    drawing.AddEntity(new 柱大样.Quavero3D(entity, false, true,drawAllGujin));
                }
            }

            dy2 = Floor.Engineering.FindQuavero_T(Floor, QuaveroT);
            if (dy2 != null && dy2.Length > 0)
            {
                foreach (var u in dy2)
                {
                    entity = u;
                    drawing.AddEntity(new 柱大样.Quavero3D(entity, false, false,drawAllGujin));
                }
            }
        }

        /// <summary>
        /// 填充矩形
        /// </summary>
        /// <param name="arr">顶点坐标</param>
        public void FillRect(Point2D[] arr)
        {
            // Blending is enabled only around this quad and disabled afterwards, so drawing after
            // it is not blended.
            OpenGLV.VGL.glEnable(OpenGLV.VGL.GL_BLEND);
            // 设置带有透明度的颜色（30%）
            OpenGLV.VGL.glColor4d(0, 0, 255, 0.3);

            // 绘制矩形
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_QUADS);
            // Exactly four vertices are read, so arr must hold at least four points.
            for (int i = 0; i < 4; i++)
            {
                // Only X and Y are sent, so the quad lies in the z = 0 plane of the current
                // matrix.
                OpenGLV.VGL.glVertex2d(arr[i].X, arr[i].Y);
            }
            OpenGLV.VGL.glEnd();
            OpenGLV.VGL.glDisable(OpenGLV.VGL.GL_BLEND);


        }



        //绘制事件－－－－－－－－－－－－－－－－－－》

        /// <summary>
        /// 绘制事件
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint is not called, so handlers attached to the form's Paint event are not
            // raised. All painting goes through the drawing control.
            drawing.DPaint();
        }

        private void button_fushi_Click(object sender, EventArgs e)
        {
            // Each preset view starts from a fresh camera, so rotations never accumulate across
            // button presses.
            drawing.Camera = new OpenGLV.GLCamera();
            // ShowAll fits the view to the entities under the new camera. DPaint then redraws at
            // once instead of waiting for the next paint message.
            drawing.ShowAll();
            drawing.DPaint();
        }

        private void button_yangshi_Click(object sender, EventArgs e)
        {
            drawing.Camera = new OpenGLV.GLCamera();
            // A rotation of -180 about X turns the top view over, so the scene is seen from below.
            drawing.Camera.RotateLookMatrixX(-180);
            drawing.ShowAll();
            drawing.DPaint();
        }

        private void button_qian_Click(object sender, EventArgs e)
        {
            drawing.Camera = new OpenGLV.GLCamera();
            drawing.Camera.RotateLookMatrixX(-90);
            drawing.ShowAll();
            drawing.DPaint();
        }

        private void button_houshi_Click(object sender, EventArgs e)
        {
            drawing.Camera = new OpenGLV.GLCamera();
            drawing.Camera.RotateLookMatrixZ(180);
            // Z is rotated before X; swapping the order gives a different view.
            drawing.Camera.RotateLookMatrixX(90);
            drawing.ShowAll();
            drawing.DPaint();
        }

        private void button_zuoshi_Click(object sender, EventArgs e)
        {
            drawing.Camera = new OpenGLV.GLCamera();
            drawing.Camera.RotateLookMatrixZ(90);
            // These Y rotations are in radians, unlike the degree values passed elsewhere.
            drawing.Camera.RotateLookMatrixY(Math.PI / 2);
            drawing.ShowAll();
            drawing.DPaint();
        }

        private void button_youshi_Click(object sender, EventArgs e)
        {
            drawing.Camera = new OpenGLV.GLCamera();
            // This is button_zuoshi with both angles negated, with Z still rotated before Y.
            drawing.Camera.RotateLookMatrixZ(-90);
            drawing.Camera.RotateLookMatrixY(-Math.PI / 2);
            drawing.ShowAll();
            drawing.DPaint();
        }


        private void Form3D_FormClosing(object sender, FormClosingEventArgs e)
        {
            // After Dispose the form cannot be shown again, so a closed Form3D must be replaced
            // with a new instance.
            drawing.Clear();
            this.Dispose();
        }

        private void button_allGujin_Click(object sender, EventArgs e)
        {
            bool drawAllGujin = false;
            // The button text doubles as the toggle state. Both literals here must match the
            // initial text set in InitializeComponent.
            if (button_allGujin.Text == "全升高")
            {
                button_allGujin.Text = "非全升高";
                drawAllGujin = true;
            }
            else
            {
                button_allGujin.Text = "全升高";
                drawAllGujin = false;
            }
            // The camera is kept and ShowAll is not called, so the current viewing angle and zoom
            // survive the toggle.
            drawing.Clear();
            // Only the single-column view is rebuilt. In the storey view the button is hidden, and
            // Clear would leave the view empty.
            if (QuaveroT != null) AddEntity1(drawAllGujin);
            drawing.DPaint();
        }

        private void button_Back_Click(object sender, EventArgs e)
        {
            Back();
        }

        private void Form3D_KeyDown(object sender, KeyEventArgs e)
        {

        }

        public void Back()
        {
            // With a previous form, this form is hidden, that form is shown, and formMain takes
            // its title and marks it active. Without a previous form, the form is passed to
            // formMain.FormMin instead.
            if (evForm != null)
            {
                // formMain is null when the parameterless constructor was used, so each use of it
                // is checked.
                if (formMain != null)
                    formMain.Text = evForm.Text;
                // This form is hidden before evForm is shown.
                this.Visible = false;
                evForm.Visible = true;
                if (formMain != null)
                    formMain.formAct = evForm;
            }
            else
            {
                if (formMain != null)
                    formMain.FormMin(this);
            }
        }

        /** 
          * 释放窗体资源，绘图
        */
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal. base.Dispose also disposes the
            // child controls, including drawing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /** 
          * 窗体设计器生成的代码
        */
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(Form3D));
            this.drawing = new Cherry.Drawing();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.button_Back = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.button_fushi = new System.Windows.Forms.ToolStripButton();
            this.button_yangshi = new System.Windows.Forms.ToolStripButton();
            this.button_qian = new System.Windows.Forms.ToolStripButton();
            this.button_houshi = new System.Windows.Forms.ToolStripButton();
            this.button_zuoshi = new System.Windows.Forms.ToolStripButton();
            this.button_youshi = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.button_allGujin = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // drawing
            //
            this.drawing.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.drawing.BackColor = System.Drawing.Color.Black;
            this.drawing.Location = new System.Drawing.Point(0, -1);
            this.drawing.MousePoint2 = new System.Drawing.Point(0, 0);
            this.drawing.Name = "drawing";
            this.drawing.Ortho3D_Angle_X = 0D;
            this.drawing.Ortho3D_Angle_Y = 0D;
            this.drawing.Ortho3D_Angle_Z = 0D;
            this.drawing.Record_Allow = false;
            this.drawing.ShowType = false;
            this.drawing.Size = new System.Drawing.Size(806, 571);
            this.drawing.TabIndex = 0;
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                        this.button_Back,
                        this.toolStripSeparator1,
                        this.button_fushi,
                        this.button_yangshi,
                        this.button_qian,
                        this.button_houshi,
                        this.button_zuoshi,
                        this.button_youshi,
                        this.toolStripSeparator2,
                        this.button_allGujin});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(806, 26);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            //
            // button_Back
            //
            this.button_Back.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.button_Back.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_Back.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_Back.ForeColor = System.Drawing.Color.White;
            this.button_Back.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_Back.Margin = new System.Windows.Forms.Padding(2, 1, 5, 2);
            this.button_Back.Name = "button_Back";
            this.button_Back.Size = new System.Drawing.Size(52, 23);
            this.button_Back.Text = "返回";
            this.button_Back.ToolTipText = "退出窗体，返回主窗体";
            this.button_Back.Click += new System.EventHandler(this.button_Back_Click);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 26);
            //
            // button_fushi
            //
            this.button_fushi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_fushi.Image = ((System.Drawing.Image)(resources.GetObject("button_fushi.Image")));
            this.button_fushi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_fushi.Margin = new System.Windows.Forms.Padding(5, 1, 2, 2);
            this.button_fushi.Name = "button_fushi";
            this.button_fushi.Size = new System.Drawing.Size(36, 23);
            this.button_fushi.Text = "俯视";
            this.button_fushi.Click += new System.EventHandler(this.button_fushi_Click);
            //
            // button_yangshi
            //
            this.button_yangshi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_yangshi.Image = ((System.Drawing.Image)(resources.GetObject("button_yangshi.Image")));
            this.button_yangshi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_yangshi.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.button_yangshi.Name = "button_yangshi";
            this.button_yangshi.Size = new System.Drawing.Size(36, 23);
            this.button_yangshi.Text = "仰视";
            this.button_yangshi.Click += new System.EventHandler(this.button_yangshi_Click);
            //
            // button_qian
            //
            this.button_qian.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_qian.Image = ((System.Drawing.Image)(resources.GetObject("button_qian.Image")));
            this.button_qian.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_qian.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.button_qian.Name = "button_qian";
            this.button_qian.Size = new System.Drawing.Size(36, 23);
            this.button_qian.Text = "东视";
            this.button_qian.Click += new System.EventHandler(this.button_qian_Click);
            //
            // button_houshi
            //
            this.button_houshi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_houshi.Image = ((System.Drawing.Image)(resources.GetObject("button_houshi.Image")));
            this.button_houshi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_houshi.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.button_houshi.Name = "button_houshi";
            this.button_houshi.Size = new System.Drawing.Size(40, 23);
            this.button_houshi.Text = "西视";
            this.button_houshi.Click += new System.EventHandler(this.button_houshi_Click);
            //
            // button_zuoshi
            //
            this.button_zuoshi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_zuoshi.Image = ((System.Drawing.Image)(resources.GetObject("button_zuoshi.Image")));
            this.button_zuoshi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_zuoshi.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.button_zuoshi.Name = "button_zuoshi";
            this.button_zuoshi.Size = new System.Drawing.Size(36, 23);
            this.button_zuoshi.Text = "南视";
            this.button_zuoshi.Click += new System.EventHandler(this.button_zuoshi_Click);
            //
            // button_youshi
            //
            this.button_youshi.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_youshi.Image = ((System.Drawing.Image)(resources.GetObject("button_youshi.Image")));
            this.button_youshi.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_youshi.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.button_youshi.Name = "button_youshi";
            this.button_youshi.Size = new System.Drawing.Size(36, 23);
            this.button_youshi.Text = "北视";
            this.button_youshi.Click += new System.EventHandler(this.button_youshi_Click);
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 26);
            //
            // button_allGujin
            //
            this.button_allGujin.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.button_allGujin.Image = ((System.Drawing.Image)(resources.GetObject("button_allGujin.Image")));
            this.button_allGujin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.button_allGujin.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.button_allGujin.Name = "button_allGujin";
            this.button_allGujin.Size = new System.Drawing.Size(84, 23);
            this.button_allGujin.Text = "全升高";
            this.button_allGujin.Click += new System.EventHandler(this.button_allGujin_Click);
            //
            // Form3D
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(806, 569);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.drawing);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form3D";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "剪力墙柱模型";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form3D_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form3D_KeyDown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The drawing control holds every entity and the camera, and does all the rendering for
        /// this form.
        /// </summary>
        Cherry.Drawing drawing;
        System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private FormMain formMain;
        private ToolStripButton button_fushi;
        private ToolStripButton button_zuoshi;
        private ToolStripButton button_qian;
        private ToolStripButton button_yangshi;
        private ToolStripButton button_houshi;
        private ToolStripButton button_youshi;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton button_allGujin;
        private ToolStripButton button_Back;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Static and shared by every Form3D, and copied by Pzero when it is constructed.
        /// </summary>
        public static float Zpianyi = 0f;
        /// <summary>
        /// Vertical scale applied to every height in mm. Entities drawn here must use the same
        /// factor.
        /// </summary>
        public static float Zxishu = 0.4f;
        /// <summary>
        /// A non-null QuaveroT selects the single-column scene and enables the toggle button. Floor
        /// must be set by SetValue before either scene is built.
        /// </summary>
        public QuaveroT QuaveroT;
        /// <summary>
        /// FloorT and FloorB are assigned only in AddEntityFloor, and SetValue does not reset them.
        /// After a later single-column call they still hold the last storey view's neighbours.
        /// </summary>
        public Floor FloorT, FloorB,Floor;
        /// <summary>
        /// evForm is the form Back returns to. When it is null, Back asks formMain to minimize this
        /// form instead.
        /// </summary>
        private EVForm evForm;
    }
}
