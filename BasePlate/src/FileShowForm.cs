/*
 * Shows a borderless, topmost splash window that plays the animated loading image from the
 * resources, drawing one frame every 40 ms once the form has loaded. The constructor counts the
 * frames and sizes the form to the image, Draw steps through the frames and wraps around, and
 * CloseForm closes a given instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace BasePlate
{
    public class FileShowForm : Form
    {
        int Count, Count2;
        FrameDimension ImgFrmDim;
        private IContainer components;
        private Timer timer1;


        public FileShowForm()
        {
            InitializeComponent();
            // Uses the image's first frame dimension, which GetFrameCount and SelectActiveFrame
            // both need.
            ImgFrmDim = new FrameDimension(Properties.Resources.loading.FrameDimensionsList[0]);
            Count = Properties.Resources.loading.GetFrameCount(ImgFrmDim);
            // Set after InitializeComponent, so it overrides the designer's 432 by 171 client
            // size.
            this.Size = Properties.Resources.loading.Size;
        }

        private void FileShowForm_Load(object sender, EventArgs e)
        {
            timer1.Start();
        }
        private void Draw()
        {
            Image Img = Properties.Resources.loading;
            Img.SelectActiveFrame(ImgFrmDim, Count2);
            Graphics g = this.CreateGraphics();
            g.DrawImage(Img, 0, 0);
            Count2++;
            // Wraps to the first frame, e.g. with 12 frames, after index 11 is drawn the next tick
            // draws index 0.
            if (Count2 >= Count)
            {
                Count2 = 0;
            }
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            Draw();
        }

        public static void CloseForm(FileShowForm f)
        {
            f.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.timer1 = new Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 40;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // FileShowForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(432, 171);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileShowForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FileShowForm";
            this.TopMost = true;
            this.Load += new EventHandler(this.FileShowForm_Load);
            this.ResumeLayout(false);
        }
    }
}
