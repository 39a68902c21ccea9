namespace BaseUnit
{
    partial class Show3DForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(948, 576);
            this.Name = "Show3DForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "三维观察";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Show3DForm_FormClosed);
            this.Load += new System.EventHandler(this.Show3DForm_Load);
            this.ResumeLayout(false);
        }
    }
}
