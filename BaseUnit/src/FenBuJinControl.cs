/*
 * Provides a settings panel and drawing commands that place distribution (Tp 0) and temperature
 * (Tp 1) bar callouts between reinforcement bands. Every setting is a static property that reads
 * or writes ConfigKeeper on each access, so the panel's Validated and SelectedIndexChanged
 * handlers save input at once and the static drawing code sees it. The two buttons hand Point_Draw
 * or Select_Draw to SnowDraw, and these repeat Arrangement5 (picked points) or Arrangement6
 * (selected SteelLine bars, trimmed by Arrangement7) until the user cancels. Each round builds
 * SEET band lists, Arrangement4 turns them into grouped bar counts and lengths (JIN), and
 * AddEntity replaces old SteelFenBu callouts with new ones. Bar specs come from FindFenBu and
 * FindWeiDu, which return either a fixed spec or the first match in user-edited rule lists parsed
 * by TAO.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Grand;
using Snow;
using BaseLib;
using JB_ZJ_JJ = Grand.JB_ZJ_JJ;

namespace BaseUnit
{
    [Grand.RibbonPanel("分布筋", "分布筋", 4)]
    public partial class FenBuJinControl : UserControl
    {
        /// <summary>
        /// Selection mode for Tp 0 bars, matching comboBox1's index: 0 uses Spec, 1 looks up SpecH
        /// by the thickness h, 2 looks up SpecD by the band's bar diameter. Any other value falls
        /// back to Spec in FindFenBu.
        /// </summary>
        private static int Pattern
        {
            get { return ConfigKeeper.GetValue<int>("ZL/FenBuJin/Pattern", 0); }
            set { ConfigKeeper.SetValue<int>("ZL/FenBuJin/Pattern", value); }
        }
        /// <summary>
        /// Selection mode for Tp 1 bars, matching comboBox2's index: 1 looks up SpecH2 by
        /// thickness, and anything else uses Spec2.
        /// </summary>
        private static int Pattern2
        {
            get { return ConfigKeeper.GetValue<int>("ZL/FenBuJin/Pattern2", 0); }
            set { ConfigKeeper.SetValue<int>("ZL/FenBuJin/Pattern2", value); }
        }
        /// <summary>
        /// Fixed Tp 0 spec, also the fallback when no rule matches. comboBox1_Validated writes it
        /// and mirrors it into the combo's first item.
        /// </summary>
        private static JB_ZJ_JJ Spec
        {
            get { return ConfigKeeper.GetValue<JB_ZJ_JJ>("ZL/FenBuJin/Spec", (JB_ZJ_JJ)"C6@200"); }
            set { ConfigKeeper.SetValue<JB_ZJ_JJ>("ZL/FenBuJin/Spec", value); }
        }
        /// <summary>
        /// Fixed Tp 1 spec, and the fallback used by FindWeiDu when no SpecH2 rule matches.
        /// </summary>
        private static JB_ZJ_JJ Spec2
        {
            get { return ConfigKeeper.GetValue<JB_ZJ_JJ>("ZL/FenBuJin/Spec2", (JB_ZJ_JJ)"C6@200"); }
            set { ConfigKeeper.SetValue<JB_ZJ_JJ>("ZL/FenBuJin/Spec2", value); }
        }
        /// <summary>
        /// Rule lines, each parsed by TAO as a condition, a tab, then a spec. They are edited
        /// through ScopeForm in comboBox1_SelectedIndexChanged, and an empty array makes that
        /// handler drop back to index 0.
        /// </summary>
        private static string[] SpecH
        {
            get { return ConfigKeeper.GetValues<string>("ZL/FenBuJin/SpecH", new string[0]); }
            set { ConfigKeeper.SetValues<string>("ZL/FenBuJin/SpecH", value); }
        }
        /// <summary>
        /// Rule lines in the same format as SpecH, but FindFenBu tests them against a band's
        /// largest bar diameter instead of thickness.
        /// </summary>
        private static string[] SpecD
        {
            get { return ConfigKeeper.GetValues<string>("ZL/FenBuJin/SpecD", new string[0]); }
            set { ConfigKeeper.SetValues<string>("ZL/FenBuJin/SpecD", value); }
        }
        /// <summary>
        /// Thickness rule lines for Tp 1 bars, edited from comboBox2 and read by FindWeiDu.
        /// </summary>
        private static string[] SpecH2
        {
            get { return ConfigKeeper.GetValues<string>("ZL/FenBuJin/SpecH2", new string[0]); }
            set { ConfigKeeper.SetValues<string>("ZL/FenBuJin/SpecH2", value); }
        }
        /// <summary>
        /// Lap expression evaluated by Exp.Eval with variables d (bar diameter) and h (thickness).
        /// Arrangement4 adds twice its integer value to each bar length, and uses it whenever the
        /// temperature case does not apply.
        /// </summary>
        private static string Lae1
        {
            get { return ConfigKeeper.GetValue<string>("ZL/FenBuJin/Lae1", "150"); }
            set { ConfigKeeper.SetValue<string>("ZL/FenBuJin/Lae1", value); }
        }
        /// <summary>
        /// Lap expression that Arrangement4 uses instead of Lae1 for every bar, temperature bars
        /// included, when it is in four-band mode and the narrower box side reaches Span.
        /// </summary>
        private static string Lae2
        {
            get { return ConfigKeeper.GetValue<string>("ZL/FenBuJin/Lae2", "35d"); }
            set { ConfigKeeper.SetValue<string>("ZL/FenBuJin/Lae2", value); }
        }
        /// <summary>
        /// Offset taken off each band width before bars are counted. It is subtracted once in
        /// four-band mode and twice in the single-band modes, and StartD_Validated caps it at 200.
        /// </summary>
        private static int StartD
        {
            get { return ConfigKeeper.GetValue<int>("ZL/FenBuJin/StartD", 50); }
            set { ConfigKeeper.SetValue<int>("ZL/FenBuJin/StartD", value); }
        }
        /// <summary>
        /// Threshold on the narrower side of the box. At or above it, four-band layouts also get Tp
        /// 1 bars and switch to Lae2.
        /// </summary>
        private static int Span
        {
            get { return ConfigKeeper.GetValue<int>("ZL/FenBuJin/Span", 42000); }
            set { ConfigKeeper.SetValue<int>("ZL/FenBuJin/Span", value); }
        }
        /// <summary>
        /// Passed with every count to UtilityB.GetSL. Num_Validated keeps it between 0 and 1 at one
        /// decimal.
        /// </summary>
        private static float NUM
        {
            get { return ConfigKeeper.GetValue<float>("ZL/FenBuJin/NUM", 0.3f); }
            set { ConfigKeeper.SetValue<float>("ZL/FenBuJin/NUM", value); }
        }
        /// <summary>
        /// Rounding step for bar lengths in ToLenght; 0 leaves lengths unrounded.
        /// </summary>
        private static int LEN
        {
            get { return ConfigKeeper.GetValue<int>("ZL/FenBuJin/LEN", 0); }
            set { ConfigKeeper.SetValue<int>("ZL/FenBuJin/LEN", value); }
        }
        /// <summary>
        /// Label source for Tp 0 callouts. AddEntity passes it through Grand.Text.RaiseNO and
        /// stores the updated string back, so each placement sees the value left by the previous
        /// one.
        /// </summary>
        private static string NAME
        {
            get { return ConfigKeeper.GetValue<string>("ZL/FenBuJin/NAME", "B1+"); }
            set { ConfigKeeper.SetValue<string>("ZL/FenBuJin/NAME", value); }
        }
        /// <summary>
        /// Label source for Tp 1 callouts. When it is empty, Arrangement4 files temperature bars as
        /// Tp 0, so they share the Tp 0 label and layer.
        /// </summary>
        private static string NAME2
        {
            get { return ConfigKeeper.GetValue<string>("ZL/FenBuJin/NAME2", ""); }
            set { ConfigKeeper.SetValue<string>("ZL/FenBuJin/NAME2", value); }
        }
        private static int TextH
        {
            get { return ConfigKeeper.GetValue<int>("ZL/FenBuJin/TextH", 200); }
            set { ConfigKeeper.SetValue<int>("ZL/FenBuJin/TextH", value); }
        }

        /// <summary>
        /// One parsed rule line, holding the condition before the tab and the spec after it. Oper
        /// codes: -1 unparsed (never matches), 0 inclusive range MinV..MaxV, 1 equals, 2 greater, 3
        /// less, 4 at least, 5 at most.
        /// </summary>
        private struct TAO
        {
            public int Oper;
            public int MinV;
            public int MaxV;
            public JB_ZJ_JJ U;
            public TAO(string txt)
            {
                // Starts as a rule that never matches, so every early return below leaves an inert
                // entry instead of throwing.
                Oper = -1;
                MaxV = MinV = 0;
                U = default(JB_ZJ_JJ);
                // Exactly one tab is required; a line with none or several stays inert.
                string[] sa = txt.Split('\t');
                if (sa.Length != 2)
                    return;
                string b = sa[1];
                // If the text after the tab does not parse as a spec, the rule stays inert with
                // Oper -1.
                JB_ZJ_JJ? st = JB_ZJ_JJ.Extract(ref b, false);
                if (!st.HasValue)
                    return;
                U = st.Value;
                b = sa[0];
                // Three alternatives are tried at each position: an operator followed by a number,
                // two numbers split by non-digits (a range), or a lone number (equality). Inside
                // group A, >= and <= come before > and < so the two-character operators are not
                // cut short.
                string e = @"((?<A>>=|<=|>|<|=)(?<B>\d+))|((?<C>\d+)\D+(?<D>\d+))|(?<E>\d+)";
                if (Regex.IsMatch(b, e))
                {
                    Match match = Regex.Match(b, e);
                    // Operator form, e.g. "<=120" gives Oper 5 and MinV 120.
                    if (match.Groups["A"].Value != "")
                    {
                        switch (match.Groups["A"].Value)
                        {
                            case "=":
                                Oper = 1;
                                break;
                            case ">":
                                Oper = 2;
                                break;
                            case "<":
                                Oper = 3;
                                break;
                            case ">=":
                                Oper = 4;
                                break;
                            case "<=":
                                Oper = 5;
                                break;
                        }
                        MinV = int.Parse(match.Groups["B"].Value);
                        return;
                    }
                    // Range form, e.g. "100-150" gives MinV 100 and MaxV 150. The numbers keep
                    // their written order, so "150-100" matches no value in Test.
                    if (match.Groups["C"].Value != "")
                    {
                        int a = int.Parse(match.Groups["C"].Value);
                        int c = int.Parse(match.Groups["D"].Value);
                        MinV = a;
                        MaxV = c;
                        Oper = 0;
                        return;
                    }
                    // A lone number, e.g. "120", means the value must equal 120.
                    if (match.Groups["E"].Value != "")
                    {
                        MinV = int.Parse(match.Groups["E"].Value);
                        Oper = 1;
                        return;
                    }
                }
            }
            /// <summary>
            /// Returns the rule's spec when v meets the condition, otherwise null. Oper -1 hits no
            /// case and never matches. E.g. with Oper 0 and 100..150, Test(120) gives U and
            /// Test(160) gives null.
            /// </summary>
            public JB_ZJ_JJ? Test(int v)
            {
                bool f = false;
                switch (Oper)
                {
                    case 0: f = MinV <= v && v <= MaxV; break;
                    case 1: f = v == MinV; break;
                    case 2: f = v > MinV; break;
                    case 3: f = v < MinV; break;
                    case 4: f = v >= MinV; break;
                    case 5: f = v <= MinV; break;
                }
                return f ? U : default(JB_ZJ_JJ?);
            }
        }
        /// <summary>
        /// Parsed caches of SpecH and SpecD. Each is built on the first lookup and set to null when
        /// ScopeForm edits its rules, so the next lookup rebuilds it.
        /// </summary>
        private static List<TAO> FindFenBuHSet;
        private static List<TAO> FindFenBuZSet;
        /// <summary>
        /// Chooses the Tp 0 spec. Rules are tested in stored order, the first match wins, and Spec
        /// is returned when nothing matches or the list is empty. zj is the largest bar diameter
        /// found for a band; h is the thickness from an H= text, 0 when none was found.
        /// </summary>
        private static JB_ZJ_JJ FindFenBu(int zj, int h)
        {
            if (Pattern == 0)
                return Spec;
            JB_ZJ_JJ? jb = null;
            if (Pattern == 1)
            {
                if (FindFenBuHSet == null)
                {
                    FindFenBuHSet = new List<TAO>();
                    string[] an = SpecH;
                    for (int i = 0; i < an.Length; i++)
                        FindFenBuHSet.Add(new TAO(an[i]));
                }
                for (int i = 0; i < FindFenBuHSet.Count; i++)
                {
                    TAO t = FindFenBuHSet[i];
                    jb = t.Test(h);
                    if (jb.HasValue)
                        return jb.Value;
                }
                return Spec;
            }
            if (Pattern == 2)
            {
                if (FindFenBuZSet == null)
                {
                    FindFenBuZSet = new List<TAO>();
                    string[] an = SpecD;
                    for (int i = 0; i < an.Length; i++)
                        FindFenBuZSet.Add(new TAO(an[i]));
                }
                for (int i = 0; i < FindFenBuZSet.Count; i++)
                {
                    TAO t = FindFenBuZSet[i];
                    jb = t.Test(zj);
                    if (jb.HasValue)
                        return jb.Value;
                }
                return Spec;
            }
            return Spec;
        }
        private static List<TAO> FindWeiDuHSet;
        /// <summary>
        /// Chooses the Tp 1 spec the same way as FindFenBu, but only by thickness h against SpecH2,
        /// with Spec2 as the fallback.
        /// </summary>
        private static JB_ZJ_JJ FindWeiDu(int h)
        {
            if (Pattern2 == 0)
                return Spec2;
            JB_ZJ_JJ? jb = null;
            if (Pattern2 == 1)
            {
                if (FindWeiDuHSet == null)
                {
                    FindWeiDuHSet = new List<TAO>();
                    string[] an = SpecH2;
                    for (int i = 0; i < an.Length; i++)
                        FindWeiDuHSet.Add(new TAO(an[i]));
                }
                for (int i = 0; i < FindWeiDuHSet.Count; i++)
                {
                    TAO t = FindWeiDuHSet[i];
                    jb = t.Test(h);
                    if (jb.HasValue)
                        return jb.Value;
                }
                return Spec2;
            }
            return Spec2;
        }
        /// <summary>
        /// Last constructed panel. The static AddEntity uses it to refresh the label boxes after
        /// NAME and NAME2 advance.
        /// </summary>
        private static FenBuJinControl CurrentForm;
        public FenBuJinControl()
        {
            InitializeComponent();
            CurrentForm = this;

            // Controls are filled from stored settings before any handler is attached. These
            // assignments therefore write nothing back, and selecting the stored Pattern does not
            // open the rule editor.
            textBox1.Text = NAME;
            textBox2.Text = NAME2;
            textBox3.Text = Lae1;
            textBox4.Text = Lae2;
            textBox5.Text = NUM.ToString();
            textBox6.Text = StartD.ToString();
            textBox7.Text = TextH.ToString();
            textBox8.Text = Span.ToString();

            comboBox1.Tag = HorizontalAlignment.Center;
            comboBox2.Tag = HorizontalAlignment.Center;
            comboBox3.Tag = HorizontalAlignment.Center;

            comboBox3.Text = LEN.ToString();
            // The first combo items show the current fixed specs instead of the designer's default
            // text.
            comboBox1.Items[0] = Spec.ToString();
            comboBox2.Items[0] = Spec2.ToString();

            comboBox1.SelectedIndex = Pattern;
            comboBox2.SelectedIndex = Pattern2;
            // Handlers are attached only now, after the initial values are in place.
            textBox1.Validated += Name_Validated;
            textBox2.Validated += Name_Validated;
            textBox3.Validated += Lae_Validated;
            textBox4.Validated += Lae_Validated;
            textBox5.Validated += Num_Validated;
            textBox6.Validated += StartD_Validated;
            textBox7.Validated += TextH_Validated;
            textBox8.Validated += Span_Validated;
            comboBox1.Validated += comboBox1_Validated;
            comboBox2.Validated += comboBox2_Validated;
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            comboBox2.SelectedIndexChanged += comboBox2_SelectedIndexChanged;
            comboBox3.SelectedIndexChanged += comboBox3_SelectedIndexChanged;
        }

        /// <summary>
        /// The designer attaches this to textBox3, so it runs before Lae_Validated, which the
        /// constructor adds later. textBox3's text is cut to an integer through Grand.Text.Val
        /// first, so Lae1 stores that number and not an expression.
        /// </summary>
        private void textBox11_Validated(object sender, EventArgs e)
        {
            int v = (int)Grand.Text.Val(textBox3.Text);
            textBox3.Text = v.ToString();
        }
        /// <summary>
        /// Trims the text and saves it to NAME or NAME2, depending on which box raised the event.
        /// </summary>
        private void Name_Validated(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            t.Text = t.Text.Trim();
            if (sender.Equals(textBox1))
            {
                NAME = t.Text;
            }
            if (sender.Equals(textBox2))
            {
                NAME2 = t.Text;
            }
        }
        /// <summary>
        /// In fixed mode the typed text must parse as a spec. A valid spec is normalised through
        /// ToString and saved to Spec and the first item; otherwise the text reverts to Spec. In
        /// rule modes the text is reset to that mode's item label, with SelectedIndexChanged
        /// unhooked so setting Text cannot reopen ScopeForm.
        /// </summary>
        private void comboBox1_Validated(object sender, EventArgs e)
        {
            if (Pattern != 1 && Pattern != 2)
            {
                string b = comboBox1.Text;
                JB_ZJ_JJ? s = JB_ZJ_JJ.Extract(ref b, false);
                if (!s.HasValue)
                {
                    comboBox1.Text = Spec.ToString();
                }
                else
                {
                    comboBox1.Text = s.Value.ToString();
                    comboBox1.Items[0] = s.Value.ToString();
                    Spec = (JB_ZJ_JJ)s.Value.ToString();
                }
                return;
            }
            comboBox1.SelectedIndexChanged -= comboBox1_SelectedIndexChanged;
            comboBox1.Text = comboBox1.Items[Pattern].ToString();
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
        }
        /// <summary>
        /// Same as comboBox1_Validated for Tp 1 bars, where rule mode is only index 1.
        /// </summary>
        private void comboBox2_Validated(object sender, EventArgs e)
        {
            if (Pattern2 != 1)
            {
                string b = comboBox2.Text;
                JB_ZJ_JJ? s = JB_ZJ_JJ.Extract(ref b, false);
                if (!s.HasValue)
                {
                    comboBox2.Text = Spec2.ToString();
                }
                else
                {
                    comboBox2.Text = s.Value.ToString();
                    comboBox2.Items[0] = s.Value.ToString();
                    Spec2 = (JB_ZJ_JJ)s.Value.ToString();
                }
                return;
            }
            comboBox2.SelectedIndexChanged -= comboBox2_SelectedIndexChanged;
            comboBox2.Text = comboBox2.Items[Pattern2].ToString();
            comboBox2.SelectedIndexChanged += comboBox2_SelectedIndexChanged;
        }

        /// <summary>
        /// Evaluates the expression once, with d set to 8, only to check it. An error turns the box
        /// red, but the trimmed text is still saved.
        /// </summary>
        private void Lae_Validated(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            string txt = t.Text.Trim();
            string err = "";
            Exp.Eval(txt, ref err, true, "d", 8);
            t.ForeColor = (err == "" ? Color.Black : Color.Red);
            t.Text = txt;
            if (t.Equals(textBox3))
            {
                Lae1 = txt;
            }
            else if (t.Equals(textBox4))
            {
                Lae2 = txt;
            }
        }
        /// <summary>
        /// Only an upper cap applies: 250 becomes 200, and negative values are kept.
        /// </summary>
        private void StartD_Validated(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            int v = (int)Grand.Text.Val(t.Text);
            if (v > 200) v = 200;
            StartD = v;
            t.Text = v.ToString();
        }
        /// <summary>
        /// Keeps the magnitude, e.g. -42000 is stored as 42000.
        /// </summary>
        private void Span_Validated(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            int v = (int)Grand.Text.Val(t.Text);
            if (v < 0) v = -v;
            Span = v;
            t.Text = v.ToString();
        }
        /// <summary>
        /// Takes the magnitude, caps it at 1 and rounds to one decimal: "0.36" becomes 0.4 and "-2"
        /// becomes 1.
        /// </summary>
        private void Num_Validated(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            string txt = t.Text.Trim();
            float v = (float)Grand.Text.Val(txt);
            if (v < 0) v = -v;
            if (v > 1) v = 1;
            v = (float)Math.Round(v, 1);
            NUM = v;
            t.Text = v.ToString();
        }
        /// <summary>
        /// Clamps the height into 50..600, e.g. 20 becomes 50 and 800 becomes 600.
        /// </summary>
        private void TextH_Validated(object sender, EventArgs e)
        {
            TextBox t = (TextBox)sender;
            int v = (int)Grand.Text.Val(t.Text);
            if (v < 50) v = 50;
            if (v > 600) v = 600;
            TextH = v;
            t.Text = v.ToString();
        }

        /// <summary>
        /// Saves the index as Pattern first. For a rule mode it then opens ScopeForm on that list,
        /// and an edit replaces the list and drops its cache. If the list is still empty, the index
        /// is forced back to 0, which re-enters this handler and saves Pattern 0.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Pattern = comboBox1.SelectedIndex;
            if (Pattern == 1)
            {
                ScopeForm frm = new ScopeForm("按板厚确定分布筋", "板厚", "分布筋", Cursor.Position, SpecH,
                    ScopeForm.FunA0, ScopeForm.FunB0);
                frm.ShowDialog();
                if (frm.IsEdit)
                {
                    SpecH = frm.DataString();
                    FindFenBuHSet = null;
                }
                if (SpecH.Length == 0)
                    comboBox1.SelectedIndex = 0;
            }
            else if (Pattern == 2)
            {
                ScopeForm frm = new ScopeForm("按盖筋直径确定分布筋", "盖筋直径", "分布筋", Cursor.Position, SpecD,
                    ScopeForm.FunA0, ScopeForm.FunB0);
                frm.ShowDialog();
                if (frm.IsEdit)
                {
                    SpecD = frm.DataString();
                    FindFenBuZSet = null;
                }
                if (SpecD.Length == 0)
                    comboBox1.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Same flow as comboBox1_SelectedIndexChanged for Tp 1 bars, with SpecH2 as the only rule
        /// list.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            Pattern2 = comboBox2.SelectedIndex;
            if (Pattern2 == 1)
            {
                ScopeForm frm = new ScopeForm("按板厚确定温度筋", "板厚", "温度筋", Cursor.Position, SpecH2,
                    ScopeForm.FunA0, ScopeForm.FunB0);
                frm.ShowDialog();
                if (frm.IsEdit)
                {
                    SpecH2 = frm.DataString();
                    FindWeiDuHSet = null;
                }
                if (SpecH2.Length == 0)
                    comboBox2.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// The designer items are numeric strings; the chosen one becomes the rounding step LEN.
        /// </summary>
        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            LEN = int.Parse(comboBox3.Items[comboBox3.SelectedIndex].ToString());
        }

        /// <summary>
        /// Runs Point_Draw through the SnowDraw returned by the Snow "GetSnowDraw" command, and
        /// does nothing when that returns null.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            var dra = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (dra == null) return;
            dra.Command(Point_Draw, true);
        }
        /// <summary>
        /// Same as button2_Click, but runs the selection-based Select_Draw.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var dra = (SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (dra == null) return;
            dra.Command(Select_Draw, true);
        }

        /// <summary>
        /// Shows the current labels and, for each box that has a Tag, also writes the label to that
        /// object's TextBoxText property.
        /// </summary>
        private void SetNameValue()
        {
            textBox1.Text = NAME;
            textBox2.Text = NAME2;
            if (textBox1.Tag != null)
            {
                Overt.SetProperty(textBox1.Tag, "TextBoxText", NAME);
            }
            if (textBox2.Tag != null)
            {
                Overt.SetProperty(textBox2.Tag, "TextBoxText", NAME2);
            }
        }

        /// <summary>
        /// Repeats point-picked placement until Arrangement5 returns false, which it does only when
        /// a pick is cancelled. Rejected picks return true and start another round.
        /// </summary>
        private static void Point_Draw(Editor t)
        {
            while (Arrangement5(t)) ;
        }
        /// <summary>
        /// Repeats selection-based placement until the selection itself is cancelled or fails.
        /// </summary>
        private static void Select_Draw(Editor t)
        {
            while (Arrangement6(t)) ;
        }

        /// <summary>
        /// Adds the interval s..e and absorbs every stored band it touches, keeping the largest
        /// diameter. E.g. [0,100,8] and [300,400,10] merged with 90..310 at 12 become one band
        /// [0,400,12].
        /// </summary>
        private static void MergeRange(List<SEET> ss, int zj, double s, double e)
        {
            if (s > e)
                Overt.Swap(ref s, ref e);
            // Walks backwards so RemoveAt does not shift entries still to be checked.
            for (int i = ss.Count - 1; i >= 0; i--)
            {
                if (ss[i].D1 <= e && ss[i].D2 >= s)
                {
                    s = Math.Min(s, ss[i].D1);
                    e = Math.Max(e, ss[i].D2);
                    zj = Math.Max(zj, ss[i].ZJ);
                    ss.RemoveAt(i);
                }
            }
            ss.Add(new SEET(s, e, zj));
        }
        /// <summary>
        /// Both comparers order bands by their start D1.
        /// </summary>
        private static int CompareXStart(SEET a, SEET b) { return a.D1.CompareTo(b.D1); }
        private static int CompareYStart(SEET a, SEET b) { return a.D1.CompareTo(b.D1); }

        /// <summary>
        /// An interval D1..D2 measured along one box axis from the origin. ZJ is the largest bar
        /// diameter attributed to it.
        /// </summary>
        private struct SEET
        {
            public double D1;
            public double D2;
            public int ZJ;
            public SEET(double d1, double d2, int zj)
            {
                D1 = d1;
                D2 = d2;
                ZJ = zj;
            }
        }
        /// <summary>
        /// One callout line. Tp 0 or 1 chooses the label and layer, SL is the bar count and Lenght
        /// the rounded length.
        /// </summary>
        private struct JIN
        {
            public JB_ZJ Zj;
            public int Lenght;
            public int SL;
            public int Tp;
            public JIN(int tp, JB_ZJ zj, int len, int sl)
            {
                Zj = zj;
                Lenght = len;
                SL = sl;
                Tp = tp;
            }
        }
        /// <summary>
        /// Writes the callouts for one box, stacked along N around centre. It also advances the
        /// stored labels, then swaps the entities in dels for the new ones.
        /// </summary>
        private static void AddEntity(Editor t, List<JIN> js, List<Entity> dels, Point2d centre, Vector2d N, double angle)
        {
            if (js.Count == 0) return;
            // Line pitch is 1.35 text heights. centre moves up by half the stack so the lines
            // centre on it: three lines at TextH 200 give h 270 and a shift of 270 along N.
            double h = 1.35 * TextH;
            centre += N * ((js.Count - 1) * h / 2);

            string ss = NAME;
            string ss2 = NAME2;
            string[] sa = new string[2];
            // Each RaiseNO call returns the label to use and updates its ref argument. That
            // updated string is saved below for the next placement.
            sa[0] = Grand.Text.RaiseNO(ref ss);
            // Tp 1 gets its own label only when NAME2 is set and the last JIN is Tp 1, which holds
            // because Arrangement4 appends temperature bars last. Otherwise both indices share
            // sa[0].
            sa[1] = ss2 == "" || js[js.Count - 1].Tp == 0 ? sa[0] : Grand.Text.RaiseNO(ref ss2);
            NAME = ss;
            if (ss2 != "")
            {
                NAME2 = ss2;
            }
            if (CurrentForm != null)
            {
                CurrentForm.SetNameValue();
            }
            List<Entity> es = new List<Entity>();
            SteelFenBu fba = NewText(js[0], sa[js[0].Tp], centre, angle);
            centre -= N * h;
            es.Add(fba);
            // An entry whose label matches the current entity's NumString becomes another line of
            // its Text2. A different label starts a new entity one extra pitch further down, and
            // either way centre then moves one pitch.
            for (int i = 1; i < js.Count; i++)
            {
                if (sa[js[i].Tp] == fba.NumString)
                {
                    fba.Text2 += "\n" + js[i].SL + js[i].Zj + "-" + js[i].Lenght;
                }
                else
                {
                    centre -= N * h;
                    fba = NewText(js[i], sa[js[i].Tp], centre, angle);
                    es.Add(fba);
                }
                centre -= N * h;
            }
            // Old callouts are removed only here, after the new ones are built. The early return
            // means nothing is removed when js is empty.
            t.Remove(dels);
            t.AddEntitys(es);
        }
        /// <summary>
        /// Builds one callout whose text is count, bar, "-" and length, on the layer chosen by Tp.
        /// </summary>
        private static SteelFenBu NewText(JIN jin, string hao, Point2d pt, double angle)
        {
            string xx = "" + jin.SL + jin.Zj + "-" + jin.Lenght;
            SteelFenBu fb = new SteelFenBu(pt, angle, hao, xx);
            fb.TextHeight1 = TextH;
            fb.Layer = jin.Tp == 0 ? "E计算_分布筋" : "E计算_温度筋";
            return fb;
        }
        /// <summary>
        /// Rounds to the nearest multiple of LEN, with halves rounding up. With LEN 100, 3449 gives
        /// 3400 and 3450 gives 3500; LEN 0 returns len unchanged.
        /// </summary>
        public static int ToLenght(int len)
        {
            int mod = LEN;
            if (mod == 0) return len;
            int lx = len % mod;
            len -= lx;
            if (lx * 2 >= mod)
                len += mod;
            return len;
        }
        /// <summary>
        /// Turns the bands into bar lines. mod 1 uses two X and two Y bands, mod 2 only Yout[0],
        /// and mod 3 only Xout[0]; h is the thickness passed to the rules and the lap expression.
        /// </summary>
        private static List<JIN> Arrangement4(int mod, int minW, List<SEET> Xout, List<SEET> Yout, int h)
        {
            // The temperature case needs four bands and a narrower box side of at least Span. It
            // also switches the lap expression to Lae2.
            bool sg = mod == 1 && minW >= Span;
            string txt = sg ? Lae2 : Lae1;
            List<JIN> js = new List<JIN>();
            // Accumulates one bar group: counts of zero or less are dropped, and the length is
            // rounded by ToLenght. Groups with the same Tp, bar and rounded length add their
            // counts instead of adding a new line.
            Action<JB_ZJ_JJ, int, int, int> f = (j, sl, len, tp) =>
            {
                if (sl > 0)
                {
                    JB_ZJ dj = (JB_ZJ)j;
                    len = ToLenght(len);
                    for (int i = 0; i < js.Count; i++)
                    {
                        if (js[i].Tp == tp && js[i].Zj == dj && js[i].Lenght == len)
                        {
                            js[i] = new JIN(tp, dj, len, js[i].SL + sl);
                            return;
                        }
                    }
                    js.Add(new JIN(tp, dj, len, sl));
                }
            };
            // Each band's bars span the gap between the opposite pair of bands plus a lap at each
            // end, and are counted across the band's own width minus StartD. E.g. X bands ending
            // at 1200 and starting at 4800 with lap 150 give L = 3600 + 300 = 3900.
            if (mod == 1)
            {
                int L = (int)(Xout[1].D1 - Xout[0].D2);
                JB_ZJ_JJ jj = FindFenBu(Yout[0].ZJ, h);
                L += (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                int sl = UtilityB.GetSL((int)(Yout[0].D2 - Yout[0].D1) - StartD, jj.JJ, NUM);
                f(jj, sl, L, 0);

                L = (int)(Xout[1].D1 - Xout[0].D2);
                jj = FindFenBu(Yout[1].ZJ, h);
                L += (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                sl = UtilityB.GetSL((int)(Yout[1].D2 - Yout[1].D1) - StartD, jj.JJ, NUM);
                f(jj, sl, L, 0);

                L = (int)(Yout[1].D1 - Yout[0].D2);
                jj = FindFenBu(Xout[0].ZJ, h);
                L += (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                sl = UtilityB.GetSL((int)(Xout[0].D2 - Xout[0].D1) - StartD, jj.JJ, NUM);
                f(jj, sl, L, 0);

                L = (int)(Yout[1].D1 - Yout[0].D2);
                jj = FindFenBu(Xout[1].ZJ, h);
                L += (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                sl = UtilityB.GetSL((int)(Xout[1].D2 - Xout[1].D1) - StartD, jj.JJ, NUM);
                f(jj, sl, L, 0);

                // Temperature bars fill the central gap in both directions. Their length is the
                // gap plus a lap at each end from the temperature bar diameter, and their count
                // covers the other direction's gap, less 2.
                if (sg)
                {
                    // Without NAME2, temperature bars are labelled and layered as Tp 0.
                    int tp = NAME2 == "" ? 0 : 1;
                    jj = FindWeiDu(h);
                    int lx = (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                    L = (int)(Xout[1].D1 - Xout[0].D2) + lx;
                    sl = UtilityB.GetSL((int)(Yout[1].D1 - Yout[0].D2), jj.JJ, NUM);
                    f(jj, sl - 2, L, tp);
                    L = (int)(Yout[1].D1 - Yout[0].D2) + lx;
                    sl = UtilityB.GetSL((int)(Xout[1].D1 - Xout[0].D2), jj.JJ, NUM);
                    f(jj, sl - 2, L, tp);
                }
            }
            else if (mod == 2)
            {
                // Single Y band: bars cross between the two X bands, and StartD comes off both
                // ends of the band width.
                int L = (int)(Xout[1].D1 - Xout[0].D2);
                JB_ZJ_JJ jj = FindFenBu(Yout[0].ZJ, h);
                L += (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                int sl = UtilityB.GetSL((int)(Yout[0].D2 - Yout[0].D1) - StartD * 2, jj.JJ, NUM);
                f(jj, sl, L, 0);
            }
            else if (mod == 3)
            {
                // Single X band: bars cross between the two Y bands, and StartD comes off both
                // ends.
                int L = (int)(Yout[1].D1 - Yout[0].D2);
                JB_ZJ_JJ jj = FindFenBu(Xout[0].ZJ, h);
                L += (int)Exp.Eval(txt, true, "d", jj.ZJ.ToInt32(), "h", h) * 2;
                int sl = UtilityB.GetSL((int)(Xout[0].D2 - Xout[0].D1) - StartD * 2, jj.JJ, NUM);
                f(jj, sl, L, 0);
            }
            return js;
        }
        /// <summary>
        /// One round of point-based placement. It asks for four X points and two to four Y points,
        /// reads nearby bars, old callouts and an H= text inside the box, then places callouts. It
        /// returns false only when a pick is cancelled.
        /// </summary>
        private static bool Arrangement5(Editor t)
        {
            PromptPointResult ts1 = t.GetPoint("拾取X方向点 1");
            if (ts1.Status != PromptStatus.OK) return false;
            PromptPointResult ts2 = t.GetPoint("拾取X方向点 2", ts1.Value);
            if (ts2.Status != PromptStatus.OK) return false;
            PromptPointResult ts3 = t.GetPoint("拾取X方向点 3", ts2.Value);
            if (ts3.Status != PromptStatus.OK) return false;
            PromptPointResult ts4 = t.GetPoint("拾取X方向点 4", ts3.Value);
            if (ts4.Status != PromptStatus.OK) return false;
            PromptPointResult te1 = t.GetPoint("拾取Y方向点 1");
            if (te1.Status != PromptStatus.OK) return false;
            PromptPointResult te2 = t.GetPoint("拾取Y方向点 2", te1.Value);
            if (te2.Status != PromptStatus.OK) return false;
            PromptPointResult te3 = t.GetPoint("拾取Y方向点 3", te2.Value);
            // Cancelling the third Y pick is allowed and means a single Y band (mode 2).
            // Cancelling the fourth ends the command.
            PromptPointResult te4 = null;
            if (te3.Status == PromptStatus.OK)
            {
                te4 = t.GetPoint("拾取Y方向点 4", te3.Value);
                if (te4.Status != PromptStatus.OK) return false;
            }
            Point2d p = ts1.Value.To2d();
            // Local frame: the origin is the first X point, xv points toward the second and yv is
            // perpendicular. Every later value is a signed distance along these axes.
            Vector2d xv = (ts2.Value.To2d() - ts1.Value.To2d()).Normal();
            Vector2d yv = xv.Rotate90();
            double[] xs = new double[3];
            double[] ys = new double[te4 == null ? 2 : 4];
            xs[0] = xv * (ts2.Value.To2d() - p);
            xs[1] = xv * (ts3.Value.To2d() - p);
            xs[2] = xv * (ts4.Value.To2d() - p);
            // X picks must advance along xv; otherwise this round is dropped and the loop asks
            // again.
            if (xs[0] > xs[1] || xs[1] > xs[2]) return true;
            ys[0] = yv * (te1.Value.To2d() - p);
            ys[1] = yv * (te2.Value.To2d() - p);
            if (ys.Length > 2) ys[2] = yv * (te3.Value.To2d() - p);
            if (ys.Length > 2) ys[3] = yv * (te4.Value.To2d() - p);
            // Y picks may come in any order because they are sorted here.
            Array.Sort(ys);

            List<Entity> dels = new List<Entity>();
            List<SEET> Xout = new List<SEET>();
            List<SEET> Yout = new List<SEET>();
            int gao = 0;
            // The X bands are [0, second pick] and [third, fourth pick]; the Y bands pair the
            // sorted Y values.
            Xout.Add(new SEET(0, xs[0], 0));
            Xout.Add(new SEET(xs[1], xs[2], 0));
            Yout.Add(new SEET(ys[0], ys[1], 0));
            if (ys.Length > 2) Yout.Add(new SEET(ys[2], ys[3], 0));
            // Corners of the box spanning all bands. The scan below only looks inside it.
            Point2d[] pts = new Point2d[4];
            pts[0] = p + yv * ys[0];
            pts[3] = p + yv * ys[ys.Length - 1];
            pts[1] = pts[0] + xv * xs[2];
            pts[2] = pts[3] + xv * xs[2];
            Bound2d bd = new Bound2d(pts);
            List<Entity> es = t.FindEntityAll(new Point3d(bd.X1, bd.Y1, 0), new Point3d(bd.X2, bd.Y2, 0), false,
                e =>
                {
                    return e is SteelLine || e is SteelFenBu || e is IText;
                });
            if (es.Count > 0)
            {
                Regex re = new Regex(@"[Hh]\s*[=](?<A>\d{2,3})");
                foreach (Entity a in es)
                {
                    if (a is SteelLine)
                    {
                        SteelLine line = a as SteelLine;
                        int zj = (int)line.JBZJ.ZJ1;
                        Vector2d n2 = (line.EndPoint - line.StartPoint).Normal();
                        // A bar nearly parallel to xv (cosine above 0.9998) counts toward an X
                        // band's diameter only in four-band mode, by overlap of its extent with
                        // that band.
                        if (Math.Abs(xv * n2) > 0.9998)
                        {
                            if (ys.Length > 2)
                            {
                                double d1 = xv * (line.StartPoint - p);
                                double d2 = xv * (line.EndPoint - p);
                                if (d1 > d2) Overt.Swap(ref d1, ref d2);
                                if (d1 < xs[0] && d2 > 0)
                                {
                                    Xout[0] = new SEET(Xout[0].D1, Xout[0].D2, Math.Max(Xout[0].ZJ, zj));
                                }
                                else if (d1 < xs[2] && d2 > xs[1])
                                {
                                    Xout[1] = new SEET(Xout[1].D1, Xout[1].D2, Math.Max(Xout[1].ZJ, zj));
                                }
                            }
                        }
                        else if (Math.Abs(yv * n2) > 0.9998)
                        {
                            double d1 = yv * (line.StartPoint - p);
                            double d2 = yv * (line.EndPoint - p);
                            if (d1 > d2) Overt.Swap(ref d1, ref d2);
                            if (d1 < ys[1] && d2 > ys[0])
                            {
                                Yout[0] = new SEET(Yout[0].D1, Yout[0].D2, Math.Max(Yout[0].ZJ, zj));
                            }
                            else if (ys.Length > 2 && d1 < ys[3] && d2 > ys[2])
                            {
                                Yout[1] = new SEET(Yout[1].D1, Yout[1].D2, Math.Max(Yout[1].ZJ, zj));
                            }
                        }
                    }
                    else if (a is SteelFenBu)
                    {
                        // Existing callouts in the box are queued for AddEntity to remove.
                        dels.Add(a);
                    }
                    else if (a is IText)
                    {
                        IText b = (IText)a;
                        // A text such as "H=120" or "h =120" sets the thickness, and the last
                        // match read wins. Only two or three digits are taken, and no space may
                        // follow the equals sign.
                        if (re.IsMatch(b.Text))
                        {
                            Match match = re.Match(b.Text);
                            gao = int.Parse(match.Groups["A"].Value);
                        }
                    }
                }
            }
            // Four Y values give four-band mode 1; two give single-Y-band mode 2.
            int mod = ys.Length > 2 ? 1 : 2;
            // Callouts are centred on the middle of the box.
            Point2d cen = p + yv * (ys[0] + (ys[ys.Length - 1] - ys[0]) / 2) + xv * xs[2] / 2;
            List<JIN> js = Arrangement4(mod, (int)Math.Min(xs[2], ys[ys.Length - 1] - ys[0]), Xout, Yout, gao);
            AddEntity(t, js, dels, cen, yv, xv.Angle()); ;
            return true;
        }
        private struct GJIN
        {
            public int Zj;
            public Point2d Sp;
            public Point2d Ep;
            public GJIN(int zj, Point2d sp, Point2d ep)
            {
                Zj = zj;
                Sp = sp;
                Ep = ep;
            }
        }
        /// <summary>
        /// One round of selection-based placement. It groups the selected SteelLine bars into
        /// bands, trims them with Arrangement7, then places callouts. It returns false only when
        /// the selection fails.
        /// </summary>
        private static bool Arrangement6(Editor t)
        {
            var es = t.SelectEntityS("", e => e is SteelLine);
            if (es.Status != PromptStatus.OK) return false;
            List<GJIN> szjs = new List<GJIN>();
            foreach (Entity e in es.Value)
            {
                SteelLine sl = (SteelLine)e;
                szjs.Add(new GJIN((int)sl.JBZJ.ZJ1, sl.StartPoint, sl.EndPoint));
            }
            // With fewer than three bars the round is skipped and the loop selects again.
            if (szjs.Count < 3)
                return true;

            Vector2d xv = Vector2d.XAxis;
            // The first bar sets the axes unless it lies within 2 units of horizontal or vertical,
            // in which case world axes are kept.
            if (!(Math.Abs(szjs[0].Sp.X - szjs[0].Ep.X) < 2 || Math.Abs(szjs[0].Sp.Y - szjs[0].Ep.Y) < 2))
            {
                xv = (szjs[0].Ep - szjs[0].Sp).Normal();
            }
            Vector2d yv = xv.Rotate90();
            Point2d pt = szjs[0].Sp;
            List<Entity> dels = new List<Entity>();
            List<SEET> Xout = new List<SEET>();
            List<SEET> Yout = new List<SEET>();
            double[] df1 = null;
            double[] df2 = null;
            Action<List<SEET>, int, double, double> c = MergeRange;
            for (int i = 0; i < szjs.Count; i++)
            {
                // Bars whose ends differ by under 2 along xv run along yv: their yv extent merges
                // into Yout and df1 collects their xv positions. Bars flat in yv go to Xout, with
                // df2 collecting their yv positions. Any other bar is ignored.
                double ds = xv * (szjs[i].Sp - pt);
                double de = xv * (szjs[i].Ep - pt);
                double dh = yv * (szjs[i].Sp - pt);
                double dt = yv * (szjs[i].Ep - pt);
                if (Math.Abs(ds - de) < 2)
                {
                    c(Yout, szjs[i].Zj, dh, dt);
                    if (df1 == null)
                    {
                        df1 = new double[] { ds, ds };
                    }
                    else
                    {
                        df1[0] = Math.Min(df1[0], ds);
                        df1[1] = Math.Max(df1[1], ds);
                    }
                }
                else if (Math.Abs(dh - dt) < 2)
                {
                    c(Xout, szjs[i].Zj, ds, de);
                    if (df2 == null)
                    {
                        df2 = new double[] { dh, dh };
                    }
                    else
                    {
                        df2[0] = Math.Min(df2[0], dh);
                        df2[1] = Math.Max(df2[1], dh);
                    }
                }
            }
            Xout.Sort(CompareXStart);
            Yout.Sort(CompareYStart);
            // Only 2x2, 1x2 and 2x1 band layouts are accepted. This also guarantees df1 and df2
            // were set, since each list then has at least one entry.
            if (!(Xout.Count == 2 && Yout.Count == 2 ||
                Xout.Count == 1 && Yout.Count == 2 ||
                Xout.Count == 2 && Yout.Count == 1
                )) return true;
            Point2d[] pts = new Point2d[4];
            pts[0] = pt + xv * Xout[0].D1;
            pts[3] = pts[0];
            pts[0] += yv * Yout[0].D1;
            pts[3] += yv * Yout[Yout.Count - 1].D2;
            pts[1] = pts[0] + xv * (Xout[Xout.Count - 1].D2 - Xout[0].D1);
            pts[2] = pts[3] + xv * (Xout[Xout.Count - 1].D2 - Xout[0].D1);
            int gao = 0;
            // xD and yD are the midpoints of the bar positions. Arrangement7 trims the bands in
            // place, and a false result skips this round.
            if (!Arrangement7(t, pts, pt, xv, yv, Xout, Yout, (df1[0] / 2 + df1[1] / 2), (df2[0] / 2 + df2[1] / 2), dels, ref gao))
                return true;
            // Defaults to mode 1; a single X band gives mode 3 with text along yv, and a single Y
            // band gives mode 2.
            int mod = 1;
            double angle = xv.Angle();
            if (Xout.Count == 1)
            {
                mod = 3;
                angle = yv.Angle();
            }
            if (Yout.Count == 1)
            {
                mod = 2;
            }
            // Callouts are centred on the middle of the band box.
            Point2d cen = pt + xv * (Xout[Xout.Count - 1].D2 / 2 + Xout[0].D1 / 2) +
                yv * (Yout[Yout.Count - 1].D2 / 2 + Yout[0].D1 / 2);
            List<JIN> js = Arrangement4(mod, (int)Math.Min(Xout[Xout.Count - 1].D2 - Xout[0].D1, Yout[Yout.Count - 1].D2 - Yout[0].D1), Xout, Yout, gao);
            AddEntity(t, js, dels, cen, yv, angle); ;
            if (Xout.Count == 2 && Yout.Count == 2)
            {
                pts[0] = pt + xv * Xout[0].D2;
                pts[3] = pts[0];
                pts[0] += yv * Yout[0].D2;
                pts[3] += yv * Yout[Yout.Count - 1].D1;
                pts[1] = pts[0] + xv * (Xout[Xout.Count - 1].D1 - Xout[0].D2);
                pts[2] = pts[3] + xv * (Xout[Xout.Count - 1].D1 - Xout[0].D2);

            }
            return true;
        }
        /// <summary>
        /// Trims the band lists in place to the segments that cross the box's midlines, collects
        /// callouts to delete and reads the H= thickness into gao. Returns true only when both
        /// directions were trimmed more than once.
        /// </summary>
        private static bool Arrangement7(Editor t, Point2d[] pts, Point2d pt, Vector2d xN, Vector2d yN,
            List<SEET> Xout, List<SEET> Yout, double xD, double yD, List<Entity> dels, ref int gao)
        {
            // Every ISegment2D inside the box is a candidate edge.
            Bound2d bd = new Bound2d(pts);
            List<Entity> es = t.FindEntityAll(new Point3d(bd.X1, bd.Y1, 0), new Point3d(bd.X2, bd.Y2, 0), false,
                e => { return e is ISegment2D; });
            int xc = 0;
            int yc = 0;
            if (es.Count > 0)
            {
                foreach (Entity et in es)
                {
                    ISegment2D a = (ISegment2D)et;
                    // A segment nearly along yN (change along xN under 2 units) that crosses the
                    // line at yD gives an xN position d3 that can cut an X band.
                    if (Math.Abs(xN * (a.End - a.Start)) < 2)
                    {
                        double d1 = yN * (a.Start - pt);
                        double d2 = yN * (a.End - pt);
                        if (d1 <= yD && yD <= d2 || d2 <= yD && yD <= d1)
                        {
                            double d3 = xN * (a.Start - pt);
                            // With two X bands, a cut strictly inside band 0 moves its start and
                            // one inside band 1 moves its end. E.g. band 0 at [0,1200] with a
                            // segment at 300 becomes [300,1200].
                            if (Xout.Count == 2)
                            {
                                if (Xout[0].D1 < d3 && d3 < Xout[0].D2)
                                {
                                    Xout[0] = new SEET(d3, Xout[0].D2, Xout[0].ZJ);
                                    xc++;
                                }
                                else if (Xout[1].D1 < d3 && d3 < Xout[1].D2)
                                {
                                    Xout[1] = new SEET(Xout[1].D1, d3, Xout[1].ZJ);
                                    xc++;
                                }
                            }
                            else if (Xout[0].D1 < d3 && d3 < Xout[0].D2)
                            {
                                if (d3 < xD)
                                {
                                    Xout[0] = new SEET(d3, Xout[0].D2, Xout[0].ZJ);
                                    xc++;
                                }
                                else if (d3 > xD)
                                {
                                    Xout[0] = new SEET(Xout[0].D1, d3, Xout[0].ZJ);
                                    xc++;
                                }
                            }
                        }
                    }
                    else if (Math.Abs(yN * (a.End - a.Start)) < 2)
                    {
                        double d1 = xN * (a.Start - pt);
                        double d2 = xN * (a.End - pt);
                        if (d1 <= xD && xD <= d2 || d2 <= xD && xD <= d1)
                        {
                            double d3 = yN * (a.Start - pt);
                            if (Yout.Count == 2)
                            {
                                if (Yout[0].D1 < d3 && d3 < Yout[0].D2)
                                {
                                    Yout[0] = new SEET(d3, Yout[0].D2, Yout[0].ZJ);
                                    yc++;
                                }
                                else if (Yout[1].D1 < d3 && d3 < Yout[1].D2)
                                {
                                    Yout[1] = new SEET(Yout[1].D1, d3, Yout[1].ZJ);
                                    yc++;
                                }
                            }
                            else if (Yout[0].D1 < d3 && d3 < Yout[0].D2)
                            {
                                if (d3 < yD)
                                {
                                    Yout[0] = new SEET(d3, Yout[0].D2, Yout[0].ZJ);
                                    yc++;
                                }
                                else if (d3 > yD)
                                {
                                    Yout[0] = new SEET(Yout[0].D1, d3, Yout[0].ZJ);
                                    yc++;
                                }
                            }
                        }
                    }
                }
            }
            // Rescans the trimmed box: its callouts are replaced, and if several texts match, the last
            // one read sets gao.
            if (xc > 1 && yc > 1)
            {
                pts[0] = pt + xN * Xout[0].D1;
                pts[3] = pts[0];
                pts[0] += yN * Yout[0].D1;
                pts[3] += yN * Yout[Yout.Count - 1].D2;
                pts[1] = pts[0] + xN * (Xout[Xout.Count - 1].D2 - Xout[0].D1);
                pts[2] = pts[3] + xN * (Xout[Xout.Count - 1].D2 - Xout[0].D1);
                bd = new Bound2d(pts);
                es = t.FindEntityAll(bd[0].To3d(), bd[2].To3d(), false, e => { return e is SteelFenBu || e is IText; });
                if (es.Count > 0)
                {
                    Regex re = new Regex(@"[Hh]\s*[=](?<A>\d{2,3})");
                    foreach (Entity a in es)
                    {
                        if (!(a is SteelFenBu))
                        {
                            IText b = (IText)a;
                            if (re.IsMatch(b.Text))
                            {
                                Match match = re.Match(b.Text);
                                gao = int.Parse(match.Groups["A"].Value);
                            }
                        }
                        else dels.Add(a);
                    }
                }
            }
            // Counts hits, not distinct sides, so two segments cutting the same band also reach
            // the required count.
            return xc > 1 && yc > 1;
        }
    }
}
