/*
 * A WinForms control that draws a list of entities with OpenGL and lets the user orbit, pan, zoom
 * and pick them with the mouse and keyboard. Mouse and key handlers change either the renderer's
 * view matrix or, in world-manipulation mode, a separate model matrix (manipOriMatrix), and then
 * call Draw. Draw flips Z and shifts the scene by manipOrigin, then draws entities either directly
 * or through a cached display list. Any change to the entity list or to IsSpeedUp goes through
 * Created, which drops the cached list so the next Draw builds it again. m_Loc0 is the shared
 * pivot for rotations and the centre of the axis circles.
 */
using System;
using Grand;
using Snow.Graphics;
using Imaging;
using Snow.Selection;
using GlInteropWrappers;
using CadRendering;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Snow
{
    public class SnowDraw3D : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Owns the GL context for this control's window handle and holds the view matrix, zoom and
        /// clip planes that every handler and Draw read or change.
        /// </summary>
        internal ViewportRenderer Renderer;
        /// <summary>
        /// When true, drags rotate manipOriMatrix (the model) instead of Renderer.ViewMatrix; View
        /// and the rotation helpers branch on it.
        /// </summary>
        private bool worldManip = false;
        /// <summary>
        /// Translation applied in Draw and SpinEntity before any model rotation; AutoAdapt sets it
        /// to the negated bounds centre.
        /// </summary>
        private Vector3d manipOrigin = new Vector3d();
        private Matrax3d manipOriMatrix = Matrax3d.Normal;
        /// <summary>
        /// When true, Draw records the entities once into an OpenGL display list and replays it
        /// until Created discards it.
        /// </summary>
        private bool isSpeedUp = false;
        private BitmapTexture texture; // 纹理
        private float[] lightLoc1 = { 1, 1, -1, 0 };
        /// <summary>
        /// Bit field: 1 = left button held, 2 = middle button held, 4 = Ctrl or Shift held; any
        /// nonzero value makes OpenGL_Axis draw the pivot circles.
        /// </summary>
        private int m_ManipMode = 0;
        /// <summary>
        /// Called by Draw with the frame's Geometry drawer before the entities are drawn, so
        /// callers can add their own geometry.
        /// </summary>
        public Action<Geometry> StartDraw;

        #region Variables
        //指数比例原点坐标\
        Point3d m_Loc0;
        //上次鼠标位置
        protected System.Drawing.Point mousePoint;
        //图形元素集合
        protected List<Entity> EntityS;
        //控件最后用到的变量
        private System.ComponentModel.Container components;
        /// <summary>
        /// Display list name from GlGenLists; 0 means no list exists yet.
        /// </summary>
        private uint m_DLisID = 0;
        #endregion

        #region Construct and Destruct
        public SnowDraw3D()
        {
            // This call is required by the Windows Control Forms Designer.
            InitializeComponent();
            // Starts the pivot at the world origin.
            m_Loc0 = new Point3d(0, 0, 0);
            manipOriMatrix = Grand.Matrax3d.Normal;
            texture = new BitmapTexture();
            lightLoc1 = new float[] { 1, 1, -1, 0 };
            manipOrigin = default(Vector3d);

            EntityS = new List<Entity>();
            StartDraw = null;
            //计算        
            Renderer = new ViewportRenderer(this.Handle);
            // The context is made current before the texture is loaded, so the bitmap upload goes
            // to this control's context.
            Renderer.MakeCurrent();
            texture.LoadBitmap(Properties.Resources.TextureImage());
        }

        protected override void Dispose(bool disposing)
        {
            if (Renderer != null)
            {
                // Drops the display list while the renderer still exists, because Created uses the
                // renderer to delete it.
                Created(null);
                Renderer.Dispose();
                Renderer = null;
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        public bool WorldManip
        {
            // Write-only; every assignment also resets the pivot, the model matrix and the view
            // matrix, even when the mode stays the same.
            set
            {
                m_Loc0 = new Point3d(0, 0, 0);
                manipOriMatrix = Grand.Matrax3d.Normal;
                Renderer.ViewMatrix = Grand.Matrax3d.Normal;
                worldManip = value;
            }
        }
        /// <summary>
        /// 设置参考光
        /// </summary>
        protected void InitLights()
        {
            // Sets one white-grey light at a fixed direction; w = 0 makes it directional, and its
            // position is transformed by the modelview matrix current at the time of the call.
            OpenGlInterop.GlEnable(OpenGlInterop.GL_LIGHTING);
            float[] lightLoc0 = { 1, -1, 1, 0 };
            OpenGlInterop.GlLightfv(OpenGlInterop.GL_LIGHT0, OpenGlInterop.GL_POSITION, lightLoc0);

            float[] lightAmb1 = { 0.2f, 0.2f, 0.2f, 1.0f };
            OpenGlInterop.GlLightfv(OpenGlInterop.GL_LIGHT0, OpenGlInterop.GL_AMBIENT, lightAmb1);

            float[] lightDiff1 = { 0.5f, 0.5f, 0.5f, 1.0f };
            OpenGlInterop.GlLightfv(OpenGlInterop.GL_LIGHT0, OpenGlInterop.GL_DIFFUSE, lightDiff1);

            float[] lightSpec1 = { 0.5f, 0.5f, 0.5f, 1.0f };
            OpenGlInterop.GlLightfv(OpenGlInterop.GL_LIGHT0, OpenGlInterop.GL_SPECULAR, lightSpec1);

            OpenGlInterop.GlEnable(OpenGlInterop.GL_LIGHT0);
        }
        #region Private Function
        public bool IsSpeedUp
        {
            get
            {
                return isSpeedUp;
            }
            set
            {
                // Only a real change discards the display list, so the next Draw rebuilds it in
                // the new mode.
                if (isSpeedUp != value)
                {
                    isSpeedUp = value;
                    Created(null);
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = Resources.StringTable.GetString(2586);
            this.Load += new System.EventHandler(this.AxisControl_Load);
            this.ResumeLayout(false);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Draw is called first, so each paint re-renders the GL scene before the base paint
            // runs.
            Draw();
            base.OnPaint(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Taking focus on hover lets key shortcuts and the Ctrl/Shift modifier bit work
            // without clicking first.
            this.Focus();
        }
        /// <summary>
        ///  拖拽事件处理
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            this.Focus();
            mousePoint = e.Location;
            // Draw is needed only when the mode moves between zero and nonzero, because that
            // decides whether the axis circles appear.
            bool shouldDraw = m_ManipMode == 0;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Keeps the middle and modifier bits and sets bit 1; e.g. mode 4 (Ctrl held)
                // becomes 4 & 6 | 1 = 5.
                m_ManipMode = m_ManipMode & 6 | 1;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                // Keeps the left and modifier bits and sets bit 2.
                m_ManipMode = m_ManipMode & 5 | 2;
            }
            if (shouldDraw != (m_ManipMode == 0))
            {
                Draw();
            }
            // Shift + click picks the entity under the cursor and moves the pivot to it.
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                SpinEntity(e.X, e.Y);
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool shouldDraw = m_ManipMode == 0;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Clears only bit 1, so a middle button or modifier still held keeps the circles
                // visible.
                m_ManipMode = m_ManipMode & 6;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                m_ManipMode = m_ManipMode & 5;
            }
            if (shouldDraw != (m_ManipMode == 0))
            {
                Draw();
            }
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {

                    // Ctrl + left drag turns the view about its depth axis by the change in the
                    // cursor's angle around the control centre.
                    double wHalf = Width / 2.0;
                    double hHalf = Height / 2.0;
                    Vector2d v1 = new Vector2d(mousePoint.X - wHalf, mousePoint.Y - hHalf);
                    Vector2d v2 = new Vector2d(e.X - wHalf, e.Y - hHalf);

                    // For example, with the cursor going from (wHalf+10, hHalf) to (wHalf,
                    // hHalf+10), v1 points along +X and v2 along +Y, giving an angle of -π/2 if
                    // Angle measures from +X.
                    var angle = v1.Angle() - v2.Angle();
                    mousePoint = e.Location;

                    DoTurnAroundAxisY(angle);
                }
                else
                {

                    // Plain left drag orbits: one degree per pixel, so a 10 px drag to the right
                    // gives nMovex = -10 and an angle of about -0.1745 rad.
                    int nMovex = mousePoint.X - e.X;
                    int nMovey = mousePoint.Y - e.Y;
                    mousePoint = e.Location;
                    double rate = Math.PI / 180;
                    DoRotViewWorld(nMovex * rate, nMovey * rate);
                }

                Draw();
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                // Y is flipped because screen Y grows downward while world Y grows upward.
                int diffX = e.X - mousePoint.X;
                int diffY = mousePoint.Y - e.Y;
                // Moves under 3 px are ignored, and mousePoint is left as it is, so small moves
                // build up until they pass the threshold.
                if (Math.Abs(diffX) >= 3 || Math.Abs(diffY) >= 3)
                {
                    mousePoint = e.Location;
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        // Ctrl + middle drag moves the pivot m_Loc0 rather than the view.
                        MoveManipWorld(diffX, diffY);
                    }
                    else
                    {
                        // Zoom is world units per pixel, so the view shifts by the drag length
                        // measured in world units.
                        Renderer.ViewMatrix.Move(Renderer.Zoom * diffX, Renderer.Zoom * diffY, 0);
                    }
                    Draw();
                }
            }
        }
        private void MoveManipWorld(double wx, double wy)
        {
            // Reads the screen X and Y directions in world space from the view matrix and moves
            // the pivot along them, scaled by Zoom so one pixel of drag equals one pixel on
            // screen.
            Matrax3d mm = Renderer.ViewMatrix;
            //获得X，Y轴
            Vector3d v1 = new Vector3d(mm.V0, mm.V4, mm.V8);
            Vector3d v2 = new Vector3d(mm.V1, mm.V5, mm.V9);

            Vector3d deltx = v1 * wx * Renderer.Zoom;
            Vector3d delty = v2 * wy * Renderer.Zoom;

            Vector3d delt = deltx + delty;
            m_Loc0 += delt;
        }

        private void DoRotViewWorld(double angle1, double angle2)
        {
            // In world mode the model matrix rotates instead of the camera, so the angles are
            // negated to keep the same drag direction on screen.
            if (worldManip)
            {
                angle1 = -angle1;
                angle2 = -angle2;
            }

            Matrax3d f = (worldManip == true) ? manipOriMatrix : Renderer.ViewMatrix;

            //获得X，Y轴
            Vector3d v1 = new Vector3d(f.V0, f.V4, f.V8);
            Vector3d v2 = new Vector3d(f.V1, f.V5, f.V9);

            // The pivot is m_Loc0; in world mode manipOrigin is subtracted because Draw translates
            // by manipOrigin before it applies manipOriMatrix.
            Vector3d center = new Vector3d(m_Loc0.X, m_Loc0.Y, m_Loc0.Z);
            if (worldManip)
            {
                center -= manipOrigin;
            }
            Matrax3d rotMatrix1, rotMatrix2, rotMatrix;
            //一部分是围绕世界坐标系旋转，一部分是围绕场景中心旋转
            //围绕竖直轴旋转
            rotMatrix1 = Matrax3d.CreateRotate(v2, angle1);
            //围绕水平方向轴旋转
            rotMatrix2 = Matrax3d.CreateRotate(v1, angle2);

            // The vertical-axis turn is combined with the horizontal-axis tilt into one rotation.
            rotMatrix = rotMatrix1 * rotMatrix2;

            // Translating to the pivot, rotating and translating back makes the rotation happen
            // about the pivot and not about the origin.
            Matrax3d mTrans = Matrax3d.CreateTranslated(-center);
            Matrax3d mTransBack = Matrax3d.CreateTranslated(center);
            if (worldManip)
            {
                manipOriMatrix *= mTransBack * rotMatrix * mTrans;
            }
            else
            {
                // The rotation is post-multiplied, so it acts in the current view's own frame.
                Renderer.ViewMatrix = Renderer.ViewMatrix * (mTransBack * rotMatrix * mTrans);
            }
        }
        private void DoTurnAroundAxisY(double rotationAngle)
        {
            Matrax3d mm;
            if (worldManip)
            {
                mm = manipOriMatrix;
            }
            else
            {
                mm = Renderer.ViewMatrix;
            }

            // Uses the third row components (V2, V6, V10) as the axis, the same layout
            // MoveManipWorld uses for X and Y.
            Vector3d axisY = new Vector3d(mm.V2, mm.V6, mm.V10);

            Vector3d displayPoint;

            if (worldManip)
            {
                displayPoint = new Vector3d(m_Loc0.X, m_Loc0.Y, m_Loc0.Z);
                displayPoint -= manipOrigin;
            }
            else
                displayPoint = new Vector3d(m_Loc0.X, m_Loc0.Y, m_Loc0.Z);


            Matrax3d rotMatrix = Matrax3d.CreateRotate(axisY, rotationAngle);
            Matrax3d mTrans = Matrax3d.CreateTranslated(-displayPoint);
            Matrax3d mTransBack = Matrax3d.CreateTranslated(displayPoint);

            // Conjugating with the two translations makes the turn happen about the pivot point.
            rotMatrix = mTransBack * rotMatrix * mTrans;

            if (!worldManip)
            {
                Renderer.ViewMatrix = Renderer.ViewMatrix * rotMatrix;
            }
            else manipOriMatrix *= rotMatrix;
        }


        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            Rectangle rect = this.ClientRectangle;
            // Cursor offset from the control centre in world units, with Y flipped to point up.
            double p51 = Renderer.Zoom * (e.X - rect.Width / 2d);
            double p52 = Renderer.Zoom * ((double)rect.Height - (double)e.Y - rect.Height / 2d);
            double p6 = 0.0;
            if (e.Delta > 0)
            {
                // Zooming in scales world units per pixel by 0.67 and shifts the view by -0.33
                // times the cursor offset, so the point under the cursor stays roughly in place;
                // e.g. Zoom 2 and a cursor 100 px right gives p51 = 200 and a shift of -66.
                Renderer.Zoom *= 0.67f;
                p6 = -0.33f;
            }
            else if (e.Delta < 0)
            {
                // Zooming out is the near-inverse step: 0.67 × 1.5 ≈ 1.005.
                Renderer.Zoom *= 1.5f;
                p6 = 0.5f;
            }
            // When Delta is 0, p6 stays 0, so nothing moves but the frame is still redrawn.
            double p1 = p51 * p6;
            double p2 = p52 * p6;
            Renderer.ViewMatrix.Move(p1,p2,0);

            //重新显示
            Draw();
            base.OnMouseWheel(e);
        }
        //拖拽处理结束

        protected virtual void OnClosed(EventArgs e)
        {
        }

        protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Middle)
            {
                // A middle double-click resets the pivot and the model rotation, then fits every
                // entity into view.
                m_Loc0 = new Point3d(0, 0, 0);
                manipOriMatrix = Grand.Matrax3d.Normal;
                ShowAll();
            }
        }

        private void AxisControl_Load(object sender, System.EventArgs e)
        {

        }

        private void OpenGL_Axis()
        {
            // The circles appear only while a button or modifier bit is set.
            if (m_ManipMode == 0)
            {
                return;
            }
            // Lighting is turned off so the lines keep their flat green colour; it is turned back
            // on at the end.
            OpenGlInterop.GlDisable(OpenGlInterop.GL_LIGHTING);
            // The radius is 50 px in screen terms, so the circles keep the same on-screen size at
            // any zoom.
            double l = 50 * Renderer.Zoom;
            int n = 30;
            double t = Math.PI * 2 / n;
            double tm = 0;
            // Thirty points spaced 12° apart make one circle in the XY plane, and the same points
            // are reused for all three circles.
            Point2d[] p = new Point2d[n];
            p[0] = new Point2d(l, 0);
            for (int i = 1; i < n; i++)
            {
                tm += t;
                p[i] = new Point2d(Math.Cos(tm) * l, Math.Sin(tm) * l);
            }
            OpenGlInterop.GlColor3ub(0, 255, 0);
            Point3d loc0 = m_Loc0;
            OpenGlInterop.GlPushMatrix();
            OpenGlInterop.GlTranslated(loc0.X, loc0.Y, loc0.Z);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            for (int i = 0; i < n; i++)
            {
                OpenGlInterop.GlVertex2d(p[i].X, p[i].Y);
            }
            OpenGlInterop.GlEnd();
            OpenGlInterop.GlPopMatrix();

            OpenGlInterop.GlPushMatrix();
            OpenGlInterop.GlTranslated(loc0.X, loc0.Y, loc0.Z);
            // Rotating 90° about Y turns the XY circle into the ZY plane.
            OpenGlInterop.GlRotated(90.0, 0.0, 1.0, 0.0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            for (int i = 0; i < n; i++)
            {
                OpenGlInterop.GlVertex2d(p[i].X, p[i].Y);
            }
            OpenGlInterop.GlEnd();
            OpenGlInterop.GlPopMatrix();

            OpenGlInterop.GlPushMatrix();
            OpenGlInterop.GlTranslated(loc0.X, loc0.Y, loc0.Z);
            // Rotating 90° about X turns the XY circle into the XZ plane.
            OpenGlInterop.GlRotated(90.0, 1.0, 0.0, 0.0);
            OpenGlInterop.GlBegin(OpenGlInterop.GL_LINE_LOOP);
            for (int i = 0; i < n; i++)
            {
                OpenGlInterop.GlVertex2d(p[i].X, p[i].Y);
            }
            OpenGlInterop.GlEnd();
            OpenGlInterop.GlPopMatrix();
            OpenGlInterop.GlEnable(OpenGlInterop.GL_LIGHTING);
        }
        /// <summary>
        /// Gives one quad's corners texture coordinates (0,0), (1,0), (1,1), (0,1) in order; it
        /// must be called between GlBegin(GL_QUADS) and GlEnd.
        /// </summary>
        private void TexturedQuad(Point3d a, Point3d b, Point3d c, Point3d d)
        {
            OpenGlInterop.GlTexCoord2d(0f, 0f);
            OpenGlInterop.GlVertex3d(a.X, a.Y, a.Z);
            OpenGlInterop.GlTexCoord2d(1f, 0f);
            OpenGlInterop.GlVertex3d(b.X, b.Y, b.Z);
            OpenGlInterop.GlTexCoord2d(1f, 1f);
            OpenGlInterop.GlVertex3d(c.X, c.Y, c.Z);
            OpenGlInterop.GlTexCoord2d(0f, 1f);
            OpenGlInterop.GlVertex3d(d.X, d.Y, d.Z);
        }
        private void DrawBox(double x, double y, double z, double lx, double ly, double lz)
        {
            OpenGlInterop.GlPushMatrix();
            OpenGlInterop.GlTranslated(x, y, z);
            // Corners 0–3 form the z = 0 face and corners 4–7 the z = lz face, each listed
            // counter-clockwise when seen from +Z.
            Point3d[] p = new Point3d[]{
									new Point3d(0,0,0),
										new Point3d(lx,0,0),
										new Point3d(lx,ly,0),
										new Point3d(0,ly,0),
										new Point3d(0,0,lz),
										new Point3d(lx,0,lz),
										new Point3d(lx,ly,lz),
										new Point3d(0,ly,lz)
			};
            OpenGlInterop.GlBegin(OpenGlInterop.GL_QUADS);
            // Each face gets a normal pointing out of the box, set before its four vertices.
            OpenGlInterop.GlNormal3d(0, 0, -1);
            TexturedQuad(p[0], p[3], p[2], p[1]);
            OpenGlInterop.GlNormal3d(0, -1, 0);
            TexturedQuad(p[0], p[1], p[5], p[4]);
            OpenGlInterop.GlNormal3d(1, 0, 0);
            TexturedQuad(p[1], p[2], p[6], p[5]);
            OpenGlInterop.GlNormal3d(0, 1, 0);
            TexturedQuad(p[2], p[3], p[7], p[6]);
            OpenGlInterop.GlNormal3d(-1, 0, 0);
            TexturedQuad(p[3], p[0], p[4], p[7]);
            OpenGlInterop.GlNormal3d(0, 0, 1);
            TexturedQuad(p[4], p[5], p[6], p[7]);
            OpenGlInterop.GlEnd();
            OpenGlInterop.GlPopMatrix();
        }
        private void SpinEntity(int x, int y)
        {
            // The picking painter only tests a 20×20 px window centred on the click.
            ClipTestPainter drawer = new ClipTestPainter(Renderer, null, this.ClientRectangle.Width, this.ClientRectangle.Height, false, new Viewing.ClipViewport(new System.Drawing.Point(x - 10, y - 10), new System.Drawing.Point(x + 10, y + 10)));
            // Repeats Draw's Z flip, manipOrigin translation and model matrix, so the hit test
            // matches what is on screen.
            drawer.Scaled(1, 1, -1);
            drawer.PushMatrix();
            drawer.Translated(new Point3d(manipOrigin.X, manipOrigin.Y, manipOrigin.Z));
            if (worldManip)
            {
                drawer.MultiplyModelMatrix(manipOriMatrix);
            }
            drawer.is3D = true;
            for (int i = 0; i < EntityS.Count; i++)
            {
                Entity ent = EntityS[i];

                if (!ent.Visible)
                {
                    ent.Draw(drawer);
                    // For each entity that draws into the pick window, its bounds are measured in
                    // a rotated renderer, cached on the entity, and their centre becomes the
                    // pivot; when several entities are hit, the last one in list order sets the
                    // final pivot.
                    if (drawer.ConsumeVisibility())
                    {
                        var tempDrawer = new CadGraphicsRenderer(null, false);
                        tempDrawer.Rotated(Vector3d.ZAxis, Renderer.ViewRotation);
                        ent.Draw(tempDrawer);
                        ent.BoundsCache = tempDrawer.Points;
                        // manipOrigin is added back so m_Loc0 is in the same space the rotation
                        // helpers use.
                        m_Loc0 = ent.BoundsCache.CorePoint() + manipOrigin;
                        Draw();
                    }
                }
            }

        }

        public void Draw()
        {
            Rectangle recty = this.ClientRectangle;
            // A minimised or zero-size control is skipped, so no GL work runs for an empty
            // viewport.
            if ((recty.Width < 1) || (this.ClientRectangle.Height < 1))
            {
                return;
            }
            Renderer.RenderWireframe(this.ClientRectangle);

            BitmapTexture.DisableTexture2D();
            // The axis circles are drawn before the Z flip and manipOrigin shift, in the frame set
            // up by RenderWireframe.
            OpenGL_Axis();

            OpenGlInterop.GlPushMatrix();
            // Flips Z and shifts the scene by manipOrigin; PopMatrix near the end undoes both.
            OpenGlInterop.GlScaled(1, 1, -1);
            OpenGlInterop.GlTranslated(manipOrigin.X, manipOrigin.Y, manipOrigin.Z);
            // The lights are set after the flip and shift, so their positions are transformed by
            // them.
            InitLights();

            float[] lightAmb2 = { 0.5f, 0.5f, 0.5f, 1.0f };
            OpenGlInterop.GlMaterialfv(OpenGlInterop.GL_FRONT, OpenGlInterop.GL_AMBIENT, lightAmb2);

            float[] lightDiff2 = { 0.5f, 0.5f, 0.5f, 1.0f };
            OpenGlInterop.GlMaterialfv(OpenGlInterop.GL_FRONT, OpenGlInterop.GL_DIFFUSE, lightDiff2);

            float[] lightSpec2 = { 0.5f, 0.5f, 0.5f, 1.0f };
            OpenGlInterop.GlMaterialfv(OpenGlInterop.GL_FRONT, OpenGlInterop.GL_SPECULAR, lightSpec2);

            if (worldManip)
            {
                // In world mode the model rotation is applied after manipOrigin, on top of the
                // view matrix.
                OpenGlInterop.GlMultMatrixd(manipOriMatrix.ToArray());
            }

            Geometry stringDrawer = new Geometry(Renderer, (Dictionary<string, DimType>)null);
            stringDrawer.is3D = true;
            if (StartDraw != null)
            {
                StartDraw(stringDrawer);
            }
            //绘制图形1           
            if (isSpeedUp)
            {
                // The list is built only when none exists, so later frames just replay it until
                // Created deletes it.
                if (m_DLisID == 0)
                {
                    m_DLisID = OpenGlInterop.GlGenLists(1);
                    if (m_DLisID != 0)
                    {
                        // Records the entity draw calls into the new list instead of drawing them
                        // one by one.
                        OpenGlInterop.GlNewList(m_DLisID, 4864u);
                        foreach (Entity ent in EntityS)
                        {
                            if (!ent.Visible)
                            {
                                stringDrawer.SetColor(ent.Color);
                                ent.Draw(stringDrawer);
                            }
                        }
                        OpenGlInterop.GlEndList();
                    }
                }
                OpenGlInterop.GlCallList(m_DLisID);
            }
            else
            {
                foreach (Entity ent in EntityS)
                {
                    if (!ent.Visible)
                    {
                        stringDrawer.SetColor(ent.Color);
                        ent.Draw(stringDrawer);
                    }
                }
            }

            OpenGlInterop.GlPopMatrix();
            Renderer.ShutdownRendering();
        }

        public void SetShow(double len)
        {
            // The depth range is symmetric about the view plane, from -len to +len.
            Renderer.NearPlane = -len;
            Renderer.FarPlane = len;
        }

        public void ModelMatrax(Grand.Matrax3d m)
        {
            Renderer.ViewMatrix = m;
        }

        public void AddEntity(Entity e)
        {
            // Sets the owner, then Created(null) discards the cached display list so the new
            // entity is drawn on the next frame.
            e.SetOwner(this);
            EntityS.Add(e);

            Created(null);
        }

        public void AddEntityS(IList<Entity> es)
        {
            foreach (Entity e in es)
            {
                e.SetOwner(this);
                EntityS.Add(e);
            }
            Created(null);
        }

        public void Remove(Entity e)
        {
            EntityS.Remove(e);
            Created(null);
        }
        public void RemoveAll(Func<Entity, bool> F)
        {
            // A null predicate removes every entity; after RemoveAt, i-- keeps the index on the
            // element that moved into that slot, e.g. removing index 2 of 5 checks the former
            // index 3 next.
            for (int i = 0; i < EntityS.Count; i++)
            {
                if (F == null || F(EntityS[i]) == true)
                {
                    EntityS[i].SetOwner(null);
                    EntityS.RemoveAt(i);
                    i--;
                }
            }
            Created(null);
        }

        public int Count()
        {
            return EntityS.Count;
        }

        public void Created(Entity ent)
        {
            // Nothing happens when no list exists; otherwise the context is recreated and made
            // current before the list is deleted, and the id is reset to 0 so Draw builds a new
            // one.
            if (m_DLisID != 0)
            {
                Renderer.RecreateContext();
                Renderer.MakeCurrent();
                OpenGlInterop.GlDeleteLists(m_DLisID, 1);
                m_DLisID = 0;
            }
        }

        public void ForEach(Action<Entity> F)
        {
            // F must not add or remove entities, because changing a List<T> during foreach throws
            // InvalidOperationException.
            foreach (Entity e in EntityS)
            {
                F(e);
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The Ctrl + letter shortcuts replace the view matrix with a fixed orientation,
            // whatever worldManip is.
            if (e.KeyData == (Keys.Control | Keys.T))   //求与当前视图正交且为水平视图
            {
                Renderer.ViewMatrix = Grand.Matrax3d.Normal;
                Draw();
                return;
            }
            if (e.KeyData == (Keys.Control | Keys.B))  //求与当前视图正交且为底视图视图
            {
                Renderer.ViewMatrix = Grand.Matrax3d.CreateRotateX(Math.PI);
                Draw();
                return;
            }
            if (e.KeyData == (Keys.Control | Keys.L))  //求与当前视图正交且为左视图
            {
                Renderer.ViewMatrix = Grand.Matrax3d.CreateRotateX(Math.PI / 2) * Grand.Matrax3d.CreateRotateZ(Math.PI / 2);
                Draw();
                return;
            }
            if (e.KeyData == (Keys.Control | Keys.R))  //求与当前视图正交且为右视图
            {
                Renderer.ViewMatrix = Grand.Matrax3d.CreateRotateX(Math.PI / 2) * Grand.Matrax3d.CreateRotateZ(-Math.PI / 2);
                Draw();
                return;
            }
            if (e.KeyData == (Keys.Control | Keys.F))  //求与当前视图正交且为前视图
            {
                Renderer.ViewMatrix = Grand.Matrax3d.CreateRotateX(Math.PI / 2);
                Draw();
                return;
            }
            if (e.KeyData == (Keys.Control | Keys.K))  //求与当前视图正交且为后视图
            {
                Renderer.ViewMatrix = Grand.Matrax3d.CreateRotateX(Math.PI / 2) * Grand.Matrax3d.CreateRotateZ(Math.PI);
                Draw();
                return;
            }
            // Pressing Ctrl or Shift on its own sets bit 4, so the pivot circles show while the
            // modifier is held.
            if (e.KeyData == (Keys.Control | Keys.ControlKey) || e.KeyData == (Keys.Shift | Keys.ShiftKey))
            {
                bool shouldDraw = m_ManipMode == 0;
                m_ManipMode = m_ManipMode & 3 | 4;
                if (shouldDraw != (m_ManipMode == 0))
                {
                    Draw();
                }
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Releasing Ctrl clears bit 4 and redraws if the circles should disappear.
            if ((e.KeyData & Keys.ControlKey) == Keys.ControlKey)
            {
                bool shouldDraw = m_ManipMode == 0;
                m_ManipMode = m_ManipMode & 3;
                if (shouldDraw != (m_ManipMode == 0))
                {
                    Draw();
                }
            }
        }

        public void View(int i)
        {
            // Assigning the current mode to itself resets the pivot, the model matrix and the view
            // matrix, so each preset starts from Normal.
            WorldManip = worldManip;
            Matrax3d matrix = worldManip ? manipOriMatrix : Renderer.ViewMatrix;
            // Presets 1–4 are isometric views: a turn of -45°, 45°, 135° or -135° about Z, then a
            // 45° tilt about the matrix's own X axis.
            if (i == 4) //等轴侧视图
            {
                matrix *= Grand.Matrax3d.CreateRotateZ(-Math.PI / 4);
                matrix.RotatedMyX(Math.PI / 4);
            }
            else if (i == 1)
            {
                matrix *= Grand.Matrax3d.CreateRotateZ(Math.PI / 4);
                matrix.RotatedMyX(Math.PI / 4);
            }
            else if (i == 2)
            {
                matrix *= Grand.Matrax3d.CreateRotateZ(3 * Math.PI / 4);
                matrix.RotatedMyX(Math.PI / 4);
            }
            else if (i == 3)
            {
                matrix *= Grand.Matrax3d.CreateRotateZ(-3 * Math.PI / 4);
                matrix.RotatedMyX(Math.PI / 4);
            }
            else if (i == 5)  //俯视图
            {
                matrix = Matrax3d.Normal;
            }
            else if (i == 6) //仰视图
            {
                // In world mode, presets 6–10 rotate manipOriMatrix through the helpers, and the
                // local matrix is not written back for them.
                if (worldManip)
                {
                    DoRotViewWorld(0, Math.PI);
                }
                else
                {
                    matrix = Matrax3d.CreateRotateX(Math.PI);
                }
            }
            else if (i == 7)//右视图
            {
                if (worldManip)
                {
                    DoRotViewWorld(-Math.PI / 2, 0);
                    DoTurnAroundAxisY(Math.PI / 2);
                }
                else
                {
                    matrix = Matrax3d.CreateRotateX(Math.PI / 2) * Matrax3d.CreateRotateZ(Math.PI / 2);
                }
            }
            else if (i == 8)//左视图
            {
                if (worldManip)
                {
                    DoRotViewWorld(Math.PI / 2, 0);
                    DoTurnAroundAxisY(-Math.PI / 2);
                }
                else
                {
                    matrix = Matrax3d.CreateRotateX(Math.PI / 2) * Matrax3d.CreateRotateZ(-Math.PI / 2);
                }
            }
            else if (i == 9)//前视图
            {
                if (worldManip)
                {
                    DoRotViewWorld(0, Math.PI / 2);
                }
                else
                {
                    matrix = Matrax3d.CreateRotateX(Math.PI / 2);
                }
            }
            else if (i == 10)//后视图
            {
                if (worldManip)
                {
                    DoRotViewWorld(0, -Math.PI / 2);
                    DoTurnAroundAxisY(Math.PI);
                }
                else
                {
                    matrix = Matrax3d.CreateRotateX(Math.PI / 2) * Matrax3d.CreateRotateZ(Math.PI);
                }
            }

            // In world mode only presets 1–5 store the local matrix; any other i, including values
            // outside 1–10, leaves the reset Normal view.
            if (!worldManip)
            {
                Renderer.ViewMatrix = matrix;
            }
            else if (i >= 1 && i <= 5)
            {
                manipOriMatrix = matrix;
            }
            Draw();
        }
        /// <summary>
        /// 显示从sp点开始，到EP点结束的范围
        /// </summary>
        public void Show(Grand.Point3d sp, Grand.Point3d ep)
        {
            var bound = new Bound3d(sp, ep);
            // A 100-unit margin is added, and the larger units-per-pixel ratio wins so both axes
            // fit; e.g. a 900×400 box in a 500×500 control gives ratioX 2 and ratioY 1, so Zoom
            // becomes 2.
            double ratioX = (bound.XSize + 100) / this.ClientRectangle.Width;
            double ratioY = (bound.YSize + 100) / this.ClientRectangle.Height;

            Point3d ptCore = bound.CorePoint();
            Renderer.Zoom = ratioX > ratioY ? ratioX : ratioY;
            // A pure translation that moves the box centre's X and Y to the origin and leaves Z
            // unchanged.
            Matrax3d mt = new Matrax3d(1, 0, 0, -ptCore.X, 0, 1, 0, -ptCore.Y, 0, 0, 1, 0, 0, 0, 0, 1);
            Renderer.ViewMatrix = mt;
            Draw();
        }

        public void ShowAll()
        {
            // With no entities the current view is kept.
            if (EntityS.Count == 0)
            {
                return;
            }
            var db = new CadGraphicsRenderer(null, true);
            foreach (Entity e in EntityS)
            {
                // UnknownEntity instances are left out of the fitted bounds.
                if (e.GetType() == typeof(UnknownEntity))
                    continue;
                e.Draw(db);
            }
            // manipOrigin is added because Draw shifts the scene by it.
            Point3d lb = db.Points.LBPoint + manipOrigin;
            Point3d rt = db.Points.RTPoint + manipOrigin;
            Show(rt, lb);
        }

        public void AutoAdapt()
        {
            if (EntityS.Count == 0)
            {
                return;
            }
            var db = new CadGraphicsRenderer(null, false);
            foreach (Entity e in EntityS)
            {
                e.Draw(db);
            }
            var bound = db.Points;
            // Empty bounds leave the clip planes, manipOrigin and the light untouched.
            if (bound.IsEmpty)
            {
                return;
            }

            // The bounds diagonal becomes the half-depth of the clip range, so the whole model
            // fits in depth at any rotation about its centre.
            double dis = (bound.LBPoint - bound.RTPoint).Length();
            SetShow(dis);
            Point3d tp = bound.CorePoint();
            // Negating the centre makes Draw's translation put the model's centre at the origin.
            manipOrigin = new Vector3d(-tp.X, -tp.Y, -tp.Z);
            lightLoc1[0] = (float)(manipOrigin.X + (bound.X2 - bound.X1));
            lightLoc1[1] = (float)(manipOrigin.Y + (bound.Y2 - bound.Y1));
            lightLoc1[2] = (float)(manipOrigin.Z + (bound.Z2 - bound.Z1));
        }

        /// <summary>
        /// Gauss–Jordan elimination with partial pivoting: a is reduced to the identity while the
        /// same row operations turn aa into the inverse.
        /// </summary>
        private static Matrax3d InvertMatrix(Matrax3d matrax3d)
        {
            int i, j, k, maxIdx;
            double temp, fMaxElem;
            double[,] a = new double[4, 4]; // a is a copy of the original matrix
            double[] b = matrax3d.ToArray();
            for (i = 0; i < 4; i++)
            {
                for (j = 0; j < 4; j++)
                {
                    // b is read row by row: a[i, j] = b[i*4 + j].
                    a[i, j] = b[i * 4 + j];
                }
            }

            double[] aa =
			{
				1, 0, 0, 0,
				0, 1, 0, 0,
				0, 0, 1, 0,
				0, 0, 0, 1
			};

            for (i = 0; i < 4; i++)
            {
                maxIdx = i;
                // Picks the row with the largest value in column i as the pivot, to reduce
                // rounding error.
                for (j = i + 1; j < 4; j++)
                {
                    if (Math.Abs(a[j, i]) > Math.Abs(a[i, i]))
                    {
                        maxIdx = j;
                    }
                }
                if (maxIdx != i)
                {
                    for (k = 0; k < 4; k++)
                    {
                        temp = a[i, k];
                        a[i, k] = a[maxIdx, k];
                        a[maxIdx, k] = temp;
                        temp = aa[i * 4 + k];
                        aa[i * 4 + k] = aa[maxIdx * 4 + k];
                        aa[maxIdx * 4 + k] = temp;
                    }
                }
                // A zero pivot divides by zero, which in double gives infinities or NaN and not an
                // exception.
                fMaxElem = a[i, i];
                for (k = 0; k < 4; k++)
                {
                    a[i, k] /= fMaxElem;
                    aa[i * 4 + k] /= fMaxElem;
                }
                for (j = 0; j < 4; j++)
                {
                    if (j != i)
                    {
                        temp = a[j, i];
                        for (k = 0; k < 4; k++)
                        {
                            a[j, k] -= a[i, k] * temp;
                            aa[j * 4 + k] -= aa[i * 4 + k] * temp;
                        }
                    }
                }
            }
            // aa is passed as aa[0], aa[4], aa[8], aa[12] first, which is the transpose of the
            // order used to read b.
            return new Grand.Matrax3d(aa[0], aa[4], aa[8], aa[12],
            						aa[1], aa[5], aa[9], aa[13],
			            			aa[2], aa[6], aa[10], aa[14],
			            			aa[3], aa[7], aa[11], aa[15]);
        }
        #endregion //Private Function
    }
}
