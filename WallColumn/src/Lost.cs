using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Enchor;

namespace WallColumn
{
    /// <summary>
    /// 箍筋套数增加表：按加密区/非加密区间距记录绑扎节点个数
    /// </summary>
    public class GuJinTaoZengData
    {
        readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        static string Key(int jj, int jj2) { return jj + "/" + jj2; }
        public void Add(int jj, int jj2)
        {
            string k = Key(jj, jj2);
            counts[k] = counts.TryGetValue(k, out int n) ? n + 1 : 1;
        }
        /// <summary>{增加数, 指定总数}：没有记录时为 null</summary>
        public int[] this[JB_ZJ_2JJ jb]
        {
            // Each call returns a new array whose second entry is always 0. A spacing pair that
            // was never added gives null.
            get { return counts.TryGetValue(Key(jb.JJ, jb.JJ2), out int n) ? new[] { n, 0 } : null; }
        }
        /// <summary>箍筋根数加上同间距的增加数</summary>
        public int GetSL(GuJinData d)
        {
            // For example, SL 12 with three Adds of the same spacing pair gives 15.
            return d.SL + (counts.TryGetValue(Key(d.JJ1, d.JJ2), out int n) ? n : 0);
        }
        /// <summary>核心拉筋根数</summary>
        public int Get_hxg_SL(int sl) { return sl; }
    }

    /// <summary>
    /// 输出料单
    /// </summary>
    public static class 输出料单
    {
        /// <summary>箍筋边长向上取整到 50</summary>
        public static int QUZEN(int v) { return (int)Math.Ceiling(v / 50.0) * 50; }
        /// <summary>设置改变后重算当前楼层的柱</summary>
        public static void FenQUV()
        {
            if (WallData.CurrentFloor == null || WallData.CurrentFloor.Blocks == null) return;
            foreach (QuaveroT t in WallData.CurrentFloor.Blocks.OfType<QuaveroT>()) t.Created();
        }
    }

    /// <summary>
    /// 输入工程名
    /// </summary>
    public class FormFileName : Form
    {
        TextBox text = new TextBox();
        public string name { get { return text.Text.Trim(); } }
        public FormFileName(string name)
        {
            Text = "工程名称";
            Size = new System.Drawing.Size(280, 110);
            StartPosition = FormStartPosition.CenterParent;
            text.Text = name;
            text.SetBounds(10, 10, 240, 20);
            // The button returns DialogResult.Yes, not OK, so callers must test for Yes.
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.Yes };
            ok.SetBounds(170, 40, 80, 24);
            Controls.Add(text); Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}

namespace WallColumn.竖向编辑
{
    /// <summary>
    /// 角筋设置：角筋直锚长度
    /// </summary>
    public class FormJiaojin : Form
    {
        public FormJiaojin()
        {
            Text = "角筋设置";
            Size = new System.Drawing.Size(260, 110);
            StartPosition = FormStartPosition.CenterParent;
            // Value is clamped to 0..10000 before it is assigned, because NumericUpDown throws
            // when Value falls outside Minimum and Maximum.
            NumericUpDown len = new NumericUpDown { Maximum = 10000, Value = Math.Max(0, Math.Min(10000, WallData.xtSetting.zjLen)) };
            len.SetBounds(10, 10, 120, 20);
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK };
            ok.SetBounds(150, 40, 80, 24);
            // The setting changes only through this click, which Enter also raises through
            // AcceptButton. Closing the window any other way leaves zjLen as it was.
            ok.Click += (s, e) => WallData.xtSetting.zjLen = (int)len.Value;
            Controls.Add(len); Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
