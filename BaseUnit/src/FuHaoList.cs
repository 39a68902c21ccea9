using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseUnit
{
    /// <summary>
    /// 钢筋号转换列表: one "mark&lt;TAB&gt;value" per line
    /// </summary>
    public class FuHaoList
    {
        public string Text;

        public FuHaoList(string text)
        {
            Text = text ?? "";
        }

        /// <summary>
        /// The value of the line whose mark is txt, or ""
        /// </summary>
        public string FindText(string txt)
        {
            // Marks are compared after trimming, so an empty or blank mark finds nothing.
            txt = txt.Trim();
            if (txt == "") return "";
            foreach (string l in Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Lines with no tab, or with the tab first (an empty mark), are skipped. The first
                // matching line wins, so later duplicates are ignored. For example, "A1\tC12"
                // returns "C12" for " A1 ".
                int i = l.IndexOf('\t');
                if (i > 0 && l.Substring(0, i).Trim() == txt) return l.Substring(i + 1).Trim();
            }
            return "";
        }

        public override string ToString()
        {
            // "\r" is removed first, so each CRLF becomes a single "; ". For example,
            // "a\tb\r\nc\td" gives "a\tb; c\td".
            return Text.Replace("\r", "").Replace("\n", "; ");
        }
    }

    /// <summary>
    /// 钢筋号转换列表 editor: one "mark, value" pair per row
    /// </summary>
    public class FuHaoLitForm : Form
    {
        DataGridView grid;

        public FuHaoLitForm(bool isJG, FuHaoList list)
        {
            this.Text = isJG ? "盖筋编号转换" : "底筋编号转换";
            this.StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(360, 300);
            grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add("K", "编号");
            grid.Columns.Add("V", isJG ? "规格,方式,长度" : "规格");
            grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            foreach (string l in list.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = l.IndexOf('\t');
                // Lines are split the same way as in FindText, but the mark and value are not
                // trimmed here.
                if (i > 0) grid.Rows.Add(l.Substring(0, i), l.Substring(i + 1));
            }
            Button ok = new Button();
            ok.Text = "确定";
            ok.Dock = DockStyle.Bottom;
            ok.DialogResult = DialogResult.OK;
            this.AcceptButton = ok;
            this.Controls.Add(grid);
            this.Controls.Add(ok);
        }

        public FuHaoList FuHaoList
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (DataGridViewRow r in grid.Rows)
                {
                    // The empty editing row at the bottom is not data. Rows with a blank mark or
                    // value are dropped, and every kept line ends with CRLF.
                    if (r.IsNewRow) continue;
                    string k = Convert.ToString(r.Cells[0].Value).Trim();
                    string v = Convert.ToString(r.Cells[1].Value).Trim();
                    if (k != "" && v != "") sb.Append(k).Append('\t').Append(v).Append("\r\n");
                }
                return new FuHaoList(sb.ToString());
            }
        }
    }
}
