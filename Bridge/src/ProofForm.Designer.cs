using Grand;

using Snow;

using Tesseract;



namespace Bridge

{

    partial class ProofForm

    {

        private System.ComponentModel.IContainer components = null;

        private OcrProof ocrProof1;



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

            this.ocrProof1 = new OcrProof();

            this.SuspendLayout();

            this.ocrProof1.Dock = System.Windows.Forms.DockStyle.Fill;

            this.ocrProof1.Location = new System.Drawing.Point(0, 0);

            this.ocrProof1.Name = "";

            this.ocrProof1.Size = new System.Drawing.Size(404, 441);

            this.ocrProof1.TabIndex = 0;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.ClientSize = new System.Drawing.Size(404, 441);

            this.Controls.Add(this.ocrProof1);

            this.MaximizeBox = false;

            this.MinimizeBox = false;

            this.MinimumSize = new System.Drawing.Size(330, 39);

            this.Name = "";

            this.ShowIcon = false;

            this.ShowInTaskbar = false;

            this.Text = "";

            this.TopMost = true;

            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProofForm_FormClosed);

            this.Load += new System.EventHandler(this.ProofForm_Load);

            this.ResumeLayout(false);

        }

    }

}
