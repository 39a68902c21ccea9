using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseUnit
{
    /// <summary>
    /// 墙钢筋修改: which of count, hit count and grade/diameter to set on the picked walls' bars,
    /// optionally only on bars of a given count and grade/diameter.
    /// </summary>
    public class WallModifyForm : Form
    {
        /// <summary>
        /// The items combine. Count and grade both checked give iSL | JBZJ = 5.
        /// </summary>
        [Flags]
        public enum MOD
        {
            None = 0,
            iSL = 1,
            iSL2 = 2,
            JBZJ = 4,
        }

        /// <summary>所选修改项</summary>
        public static MOD Mod = MOD.None;
        /// <summary>新值</summary>
        public static BaseLib.SL_2JB_2ZJ Modify;

        /// <summary>只改此根数的钢筋</summary>
        public int? Modify_TSL;
        /// <summary>只改此规格的钢筋</summary>
        public Grand.JB_2ZJ? Modify_TZJ;

        CheckBox cSL = new CheckBox(), cSL2 = new CheckBox(), cZJ = new CheckBox(), cTSL = new CheckBox(), cTZJ = new CheckBox();
        TextBox tSL = new TextBox(), tSL2 = new TextBox(), tZJ = new TextBox(), tTSL = new TextBox(), tTZJ = new TextBox();

        public WallModifyForm()
        {
            this.Text = "修改墙钢筋";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(260, 200);
            Row(0, cSL, "根数", tSL);
            Row(1, cSL2, "撞击", tSL2);
            Row(2, cZJ, "规格", tZJ);
            Row(3, cTSL, "仅根数为", tTSL);
            Row(4, cTZJ, "仅规格为", tTZJ);
            Button ok = new Button();
            ok.Text = "确定";
            ok.Location = new Point(90, 165);
            ok.Click += ok_Click;
            this.Controls.Add(ok);
            this.AcceptButton = ok;
        }

        void Row(int i, CheckBox c, string name, TextBox t)
        {
            c.Text = name;
            c.Location = new Point(12, 12 + i * 30);
            c.Size = new Size(90, 22);
            t.Location = new Point(110, 12 + i * 30);
            t.Size = new Size(130, 21);
            this.Controls.Add(c);
            this.Controls.Add(t);
        }

        void ok_Click(object sender, EventArgs e)
        {
            // Reset on every OK, so items checked in an earlier run do not carry over.
            Mod = MOD.None;
            Modify = new BaseLib.SL_2JB_2ZJ(1, (Grand.JB)1, (Grand.ZJ)0, (Grand.JB)1, (Grand.ZJ)0);
            // Grade goes first because it replaces Modify. Count and hit count are written
            // afterwards so they are not lost. An unreadable grade shows a message and the form
            // stays open.
            if (cZJ.Checked)
            {
                string s = tZJ.Text.Trim();
                Grand.JB_2ZJ? z = Grand.JB_2ZJ.Extract(ref s);
                if (z == null) { MessageBox.Show("规格不正确"); return; }
                Modify = new BaseLib.SL_2JB_2ZJ(1, z.Value);
                Mod |= MOD.JBZJ;
            }
            if (cSL.Checked)
            {
                Modify.SL = (int)Grand.Text.Val(tSL.Text);
                Mod |= MOD.iSL;
            }
            if (cSL2.Checked)
            {
                Modify.SL2 = (int)Grand.Text.Val(tSL2.Text);
                Mod |= MOD.iSL2;
            }
            // An unchecked filter means no filter. Both are reset on each OK.
            Modify_TSL = null;
            Modify_TZJ = null;
            if (cTSL.Checked) Modify_TSL = (int)Grand.Text.Val(tTSL.Text);
            if (cTZJ.Checked)
            {
                string s = tTZJ.Text.Trim();
                // A grade that does not parse leaves Modify_TZJ null, which is the same as no
                // grade filter.
                Modify_TZJ = Grand.JB_2ZJ.Extract(ref s);
            }
            // Setting DialogResult closes the modal form with OK.
            this.DialogResult = DialogResult.OK;
        }
    }
}
