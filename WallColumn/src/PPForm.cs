/*
 * A dialog that names a matching-data entry and builds it from the object passed in, which is
 * either a V_Bar or a GuJinData. OK trims the name, falls back to "新建" when it is empty, and
 * closes with OK, while Cancel closes with No. After the dialog closes, the caller reads Data,
 * which pairs the name with the source's PiPeiData result taken from the check box states.
 */
using System;
using System.Windows.Forms;

namespace WallColumn
{
    public partial class PPForm : Form
    {
        object Ent;
        public PPForm(object obj)
        {
            InitializeComponent();
            Ent = obj;
            // For GuJinData the first check box is relabelled, and it is the only box passed on
            // for that type.
            if(Ent is GuJinData)
            {
                checkBox1.Text = "顶钢筋";
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string tp = textBox1.Text.Trim();
            if (tp == "") tp = "新建";
            textBox1.Text = tp;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }
        public PiPei Data
        {
            get
            {
                if(Ent is V_Bar)
                {
                    V_Bar vb = (V_Bar)Ent;
                    Z_Bar z = vb.Varc.Z_Bar;
                    return new PiPei(textBox1.Text,z.PiPeiData(checkBox1.Checked,checkBox2 .Checked));
                }
                if(Ent is GuJinData)
                {
                    GuJinData g = (GuJinData)Ent;
                    return new PiPei(textBox1.Text, g.PiPeiData(checkBox1.Checked));
                }
                // Any other object type gives null.
                return null;
            }
        }
    }
}
