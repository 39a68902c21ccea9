using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseUnit
{
    /// <summary>
    /// 墙料表输出: vertical bars or dowels, and the number of storeys
    /// </summary>
    public class WallOutForm : Form
    {
        /// <summary>
        /// Both radio buttons sit in the form itself, so checking one clears the other. 立筋 starts
        /// checked.
        /// </summary>
        RadioButton rT = new RadioButton(), rB = new RadioButton();
        NumericUpDown nSL = new NumericUpDown();

        public WallOutForm()
        {
            this.Text = "墙料表";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(220, 120);
            rT.Text = "立筋";
            rT.Checked = true;
            rT.Location = new Point(12, 12);
            rB.Text = "插筋";
            rB.Location = new Point(112, 12);
            Label l = new Label();
            l.Text = "层数";
            l.Location = new Point(12, 48);
            l.Size = new Size(60, 20);
            nSL.Location = new Point(80, 45);
            // Storeys range from 0 to 1000. 0 means as drawn.
            nSL.Minimum = 0;
            nSL.Maximum = 1000;
            Button ok = new Button();
            ok.Text = "确定";
            // OK returns DialogResult.Yes rather than OK, so callers must test for Yes.
            ok.DialogResult = DialogResult.Yes;
            ok.Location = new Point(70, 85);
            this.Controls.AddRange(new Control[] { rT, rB, l, nSL, ok });
            this.AcceptButton = ok;
        }

        /// <summary>true 立筋, false 插筋</summary>
        public bool IsT { get { return rT.Checked; } }

        /// <summary>层数 (0: as drawn)</summary>
        public int SL { get { return (int)nSL.Value; } }
    }
}
