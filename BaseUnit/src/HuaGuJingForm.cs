using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grand;

namespace BaseUnit
{
    /// <summary>
    /// 画箍筋 settings: mark, stirrup spec, beam section, dense-zone length and the bar data lines
    /// that a new GuJinRoad takes; the form edits them.
    /// </summary>
    public class HuaGuJingForm : Form
    {
        /// <summary>编号</summary>
        public static string Hao = "KL1";
        /// <summary>箍筋</summary>
        public static BeamRing Spec;
        /// <summary>截面</summary>
        public static BeamSize Size = new BeamSize(300, 600);
        /// <summary>加密区长度</summary>
        public static string Jami = "1.5*H";
        /// <summary>钢筋数据</summary>
        public static string[] Data;

        /// <summary>
        /// 钢筋数据: the non-empty lines of the text
        /// </summary>
        public static string[] GetData(string txt)
        {
            // A null text gives null, the same as a text that holds no bar lines.
            if (txt == null) return null;
            // Splitting on both '\r' and '\n' handles any line ending; lines that are blank after
            // trimming are dropped as well.
            string[] d = txt.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Trim()).Where(a => a != "").ToArray();
            // An all-blank text gives null rather than an empty array, so a null test on Data
            // covers both cases.
            return d.Length == 0 ? null : d;
        }

        /// <summary>
        /// Holds no state of its own. Each property reads and writes the static fields, so grid
        /// edits apply at once, even if the form is closed without OK.
        /// </summary>
        class Setting
        {
            [DisplayName("编号")]
            public string Hao { get { return HuaGuJingForm.Hao; } set { HuaGuJingForm.Hao = value; } }
            [DisplayName("箍筋")]
            public BeamRing Spec { get { return HuaGuJingForm.Spec; } set { HuaGuJingForm.Spec = value; } }
            [DisplayName("截面")]
            public BeamSize Size { get { return HuaGuJingForm.Size; } set { HuaGuJingForm.Size = value; } }
            [DisplayName("加密区")]
            public string Jami { get { return HuaGuJingForm.Jami; } set { HuaGuJingForm.Jami = value.Trim(); } }
            [DisplayName("钢筋数据"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
            public string Data
            {
                // A null Data shows as empty text. The lines are rejoined with "\r\n", so passing
                // the text back through GetData gives the same lines.
                get { return HuaGuJingForm.Data == null ? "" : string.Join("\r\n", HuaGuJingForm.Data); }
                set { HuaGuJingForm.Data = GetData(value); }
            }
        }

        public HuaGuJingForm()
        {
            this.Text = "画箍筋";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(300, 320);
            PropertyGrid g = new PropertyGrid();
            g.Dock = DockStyle.Fill;
            g.ToolbarVisible = false;
            g.SelectedObject = new Setting();
            Button ok = new Button();
            ok.Text = "确定";
            ok.Dock = DockStyle.Bottom;
            ok.DialogResult = DialogResult.OK;
            this.Controls.Add(g);
            this.Controls.Add(ok);
            this.AcceptButton = ok;
        }
    }
}
