/*
 * A find-and-replace dialog over the text entities of a Snow.Editor. Matching runs through the two
 * isPipen overloads: a first-character filter, then a character-by-character walk that honours the
 * case option. Before replacing, the replace action turns "#digits" codes in the replacement into
 * characters. It then edits each matching entity after recording an undo step. The find action
 * collects matches and adds them to the editor's selection. comboBox1 picks whether Editor.ForEach
 * or Editor.PresentSele supplies the entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Grand;

using System.Text.RegularExpressions;
using Snow;

namespace BasePlate
{
    /// <summary>
    /// Find, replace or select text entities, in all drawings (index 0) or only in the current
    /// selection.
    /// </summary>
    public class FindTextForm : Form
    {
        Snow.Editor Editor;
        private IContainer components;
        private Label label1;
        private TextBox textBox1;
        private TextBox textBox2;
        private Label label2;
        private Button button1;
        private Label label3;
        private ComboBox comboBox1;
        private Button button2;
        private CheckBox checkBox1;
        private Button button3;
        private CheckBox checkBox2;

        public FindTextForm(Snow.Editor sd)
        {
            // InitializeComponent has to run first, because it creates the combo box that is set
            // on the next lines.
            InitializeComponent();
            Editor = sd;
            // Starting at the first entry means the ForEach path is used unless the user picks the
            // second scope.
            comboBox1.SelectedIndex = 0;


        }

        /// <summary>
        /// Copies search text, replacement, scope and options from another instance, so the dialog
        /// can be reopened with the last settings.
        /// </summary>
        public FindTextForm(FindTextForm f)
        {
            // The controls of this instance exist only after this call, so the copies below must
            // follow it.
            InitializeComponent();
            Editor = f.Editor;
            // Both instances fill comboBox1 from the same InitializeComponent, so an index taken
            // from f names the same scope here.
            comboBox1.SelectedIndex = f.comboBox1.SelectedIndex;
            textBox1.Text = f.textBox1.Text;
            textBox2.Text = f.textBox2.Text;
            checkBox1.Checked = f.checkBox1.Checked;
            checkBox2.Checked = f.checkBox2.Checked;
        }

        private void FindTextForm_Load(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // isPipen and Replace read t2[0], so an empty search text must not reach them.
            if (textBox1.Text == "")
            {
                MessageBox.Show("请输入要查找或替换的文本", "查找替换");
                return;
            }

            string txt = textBox2.Text;

            // Each "#" followed by digits in the replacement becomes the character with that code,
            // for example "#65" becomes "A". Only the first match is replaced on each pass, and
            // the loop runs until none is left.
            while (Regex.IsMatch(txt, @"#\d+"))
            {
                Match m = Regex.Match(txt, @"#(\d+)");
                int i = (int)Grand.Text.Val(m.Groups["1"].Value);
                char ch = (char)i;
                string s = new string(ch, 1);
                txt = new Regex(@"#\d+").Replace(txt, s, 1);
            }

            if (comboBox1.SelectedIndex == 0)
            {
                Editor.ForEach(u =>
                {
                    if (u is IText)
                    {
                        Replace(u, txt);
                    }
                });
            }
            else
            {
                // A null result is handled as an empty selection, so nothing is replaced.
                Entity[] es = Editor.PresentSele();

                if (es != null)
                {
                    for (int i = 0; i < es.Length; i++)
                    {
                        // Replace(Entity, string) does its own IText check, so non-text entities
                        // in the selection are skipped there.
                        Replace(es[i], txt);
                    }
                }
            }

            // Yes marks that entities were changed or selected. The close button returns OK
            // instead.
            DialogResult = System.Windows.Forms.DialogResult.Yes;
            Close();
        }
        private void button3_Click(object sender, EventArgs e)
        {
            if (textBox1.Text == "")
            {
                MessageBox.Show("请输入要查找或替换的文本", "查找替换");
                return;
            }

            if (comboBox1.SelectedIndex == 0)
            {
                List<Entity> es = new List<Entity>();
                Editor.ForEach(u =>
                {
                    // The && stops before the cast when u is not IText, so the cast cannot fail
                    // here.
                    if (u is IText && isPipen(((IText)u).Text, textBox1.Text))
                    {
                        es.Add(u);
                    }
                });

                if (es.Count > 0)
                {
                    // AddSelection is called only when at least one entity matched.
                    Editor.AddSelection(es);
                }
            }
            else
            {
                // Same scope rule as the replace action: only entities in the current selection
                // are tested, and a null selection yields no matches.
                Entity[] e2 = Editor.PresentSele();

                List<Entity> es = new List<Entity>();

                if (e2 != null)
                {
                    for (int i = 0; i < e2.Length; i++)
                    {
                        if (e2[i] is IText && isPipen(((IText)e2[i]).Text, textBox1.Text))
                        {
                            es.Add(e2[i]);
                        }
                    }
                }

                if (es.Count > 0)
                {
                    Editor.AddSelection(es);
                }
            }

            DialogResult = System.Windows.Forms.DialogResult.Yes;
            Close();
        }
        /// <summary>
        /// Compares t2 against t1 starting at offset u. Returns false if t1 ends first, and honours
        /// the case-sensitive option.
        /// </summary>
        bool isPipen(string t1, string t2, int u)
        {
            // Example: t1 = "abcd", t2 = "cd", u = 2 compares c with c and d with d, then returns
            // true. With t1 = "abc", the second step has u = 3, which is at least t1.Length, so
            // the result is false.
            for (int i = 0; i < t2.Length; i++)
            {
                if (u >= t1.Length)
                {
                    return false;
                }

                if (checkBox1.Checked)
                {
                    if (t1[u] != t2[i])
                    {
                        return false;
                    }
                }
                else
                {
                    if (char.ToUpper(t1[u]) != char.ToUpper(t2[i]))
                    {
                        return false;
                    }
                }

                u++;
            }

            return true;
        }
        /// <summary>
        /// With whole-word matching on, the entire text must equal t2 exactly before any substring
        /// search. An empty t1 never matches.
        /// </summary>
        bool isPipen(string t1, string t2)
        {
            if (checkBox2.Checked)
            {
                if (t1 != t2)
                {
                    return false;
                }
            }

            // Each start position is tried in turn, and the cheap first-character test filters
            // positions before the full walk. Example: t1 = "xAbc", t2 = "ab", case option off,
            // passes at i = 1 and returns true.
            for (int i = 0; i < t1.Length; i++)
            {
                bool b1 = checkBox1.Checked ? t1[i] == t2[0] : char.ToUpper(t1[i]) == char.ToUpper(t2[0]);

                if (b1 && isPipen(t1, t2, i))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Case-insensitive replace of every t2 in t1 with t3. Matches are found left to right
        /// without overlap, so "aaa" with "aa" matches only at 0.
        /// </summary>
        string Replace(string t1, string t2, string t3)
        {
            List<int> ns = new List<int>();

            for (int i = 0; i < t1.Length; i++)
            {
                // This method is only reached with checkBox1 off, so the case-insensitive
                // first-character test agrees with the walk in isPipen.
                if (char.ToUpper(t1[i]) == char.ToUpper(t2[0]) && isPipen(t1, t2, i))
                {
                    ns.Add(i);
                    // Together with the loop's i++, this jumps past the whole match. Example: t1 =
                    // "abab", t2 = "ab" collects positions 0 and 2.
                    i += t2.Length - 1;
                }
            }

            // Positions are edited from last to first so that earlier indices stay valid after
            // removal and insertion.
            for (int i = ns.Count - 1; i >= 0; i--)
            {
                // Trace with t1 = "abab", t2 = "ab", t3 = "X": position 2 gives "abX", then
                // position 0 gives "XX".
                t1 = t1.Remove(ns[i], t2.Length);

                // With an empty replacement the matches are only deleted.
                if (t3 != "")
                {
                    t1 = t1.Insert(ns[i], t3);
                }
            }

            return t1;
        }
        void Replace(Entity e, string txt)
        {
            IText t = e as IText;

            // Only entities whose text contains the search text get an undo record and a Created
            // call.
            if (t != null && isPipen(t.Text, textBox1.Text))
            {
                // The undo record is added before the text changes, so it holds the original
                // state.
                Editor.AddRecord(new RevokeModify(e));

                if (checkBox1.Checked)
                {
                    // The case-sensitive path uses String.Replace, and the insensitive path uses
                    // the custom Replace.
                    t.Text = t.Text.Replace(textBox1.Text, txt);
                }
                else
                {
                    t.Text = Replace(t.Text, textBox1.Text, txt);
                }

                // Created is called after the text changes.
                e.Created();
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Click wiring below ties button1 to replace, button3 to find and button2 to close.
        /// The order of comboBox1's items fixes what indices 0 and 1 mean in those handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FindTextForm));
            this.label1 = new Label();
            this.textBox1 = new TextBox();
            this.textBox2 = new TextBox();
            this.label2 = new Label();
            this.button1 = new Button();
            this.label3 = new Label();
            this.comboBox1 = new ComboBox();
            this.button2 = new Button();
            this.checkBox1 = new CheckBox();
            this.button3 = new Button();
            this.checkBox2 = new CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "查找内容";
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(14, 26);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(199, 21);
            this.textBox1.TabIndex = 1;
            // 
            // textBox2
            // 
            this.textBox2.Location = new Point(14, 88);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new Size(199, 21);
            this.textBox2.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 71);
            this.label2.Name = "label2";
            this.label2.Size = new Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "替换为";
            // 
            // button1
            // 
            this.button1.Location = new Point(235, 93);
            this.button1.Name = "button1";
            this.button1.Size = new Size(55, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "替换";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(237, 9);
            this.label3.Name = "label3";
            this.label3.Size = new Size(53, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "查找范围";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "全部",
            "选中"});
            this.comboBox1.Location = new Point(235, 26);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(74, 20);
            this.comboBox1.TabIndex = 6;
            // 
            // button2
            // 
            this.button2.BackColor = Color.White;
            this.button2.Image = (Image)resources.GetObject("button2.Image");
            this.button2.Location = new Point(325, 24);
            this.button2.Name = "button2";
            this.button2.Size = new Size(25, 25);
            this.button2.TabIndex = 7;
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(235, 63);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(84, 16);
            this.checkBox1.TabIndex = 8;
            this.checkBox1.Text = "区分大小写";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Location = new Point(295, 93);
            this.button3.Name = "button3";
            this.button3.Size = new Size(55, 23);
            this.button3.TabIndex = 9;
            this.button3.Text = "查找";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new Point(141, 63);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new Size(72, 16);
            this.checkBox2.TabIndex = 10;
            this.checkBox2.Text = "全字匹配";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // FindTextForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(370, 125);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindTextForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "查找替换";
            this.Load += new EventHandler(this.FindTextForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
