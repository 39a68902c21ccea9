/*
 * Edits persistent reinforcement-drawing settings in a property grid and starts one of three
 * drawing tools with them. Each property of the nested settings object reads and writes a
 * ConfigKeeper key, so edits persist at once and have no separate save step. Each button asks
 * SnowAttribute.Command for the SnowDraw host and validates the settings. It then copies them into
 * the static fields of one tool class and passes that tool's Draw method to the host. Those fields
 * must be filled before draw.Command runs, and GetHao is handed over as the callback that numbers
 * each drawn item.
 */
using System;
using System.Text;
using Snow;
using Grand;
using BaseLib;
using BaseUnit;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
    [SnowAttribute(ControlName = "自由画", ImageName = "")]
    public partial class FreeDrawControl : UserControl
    {
        /// <summary>
        /// Keeps no fields of its own: every getter returns the stored value under a "ZL/工具/" key,
        /// or the getter's default when nothing is stored.
        /// </summary>
        public class FreeDrawSetup
        {

            [CategoryAttribute("基本")]
            [DisplayNameAttribute("编号")]
            public string BHao
            {
                // The value is trimmed before storing, so a null assignment would fail at Trim
                // rather than clear the number.
                set { ConfigKeeper.SetValue<string>("ZL/工具/编号", value.Trim()); }
                get { return ConfigKeeper.GetValue<string>("ZL/工具/编号", ""); }
            }

            [DisplayNameAttribute("直径间距")]
            [CategoryAttribute("基本")]
            [EditorAttribute(typeof(ExtractIdentityEditor), typeof(UITypeEditor))]
            public string JJB
            {
                set
                {
                    // Parses the text first and stores it in the parser's ToString form; the
                    // setter returns early, keeping the previous value, when the diameter is zero
                    // or when both count and spacing are zero.
                    SL_2JB_2ZJ_JJ jz = new SL_2JB_2ZJ_JJ(value);
                    if (jz.ZJ1 == 0 || (jz.SL == 0 && jz.JJ == 0)) return;
                    ConfigKeeper.SetValue<string>("ZL/工具/间距", jz.ToString());
                }
                get { return ConfigKeeper.GetValue<string>("ZL/工具/间距", "C18@200"); }
            }

            [DisplayNameAttribute("起弯钩")]
            [CategoryAttribute("基本")]
            [EditorAttribute(typeof(WanGouEditorUI), typeof(UITypeEditor))]
            public SteelEnd LWG
            {
                set
                {
                    // Null is stored as an empty string; the getter rebuilds a hook by passing the
                    // stored string to SteelEnd.NewEnd.
                    if (value == null)
                        ConfigKeeper.SetValue<string>("ZL/工具/左钩", "");
                    else
                        ConfigKeeper.SetValue<string>("ZL/工具/左钩", value.GetString());
                }
                get
                {
                    return SteelEnd.NewEnd(ConfigKeeper.GetValue<string>("ZL/工具/左钩", ""));
                }
            }

            [DisplayNameAttribute("止弯钩")]
            [CategoryAttribute("基本")]
            [EditorAttribute(typeof(WanGouEditorUI), typeof(UITypeEditor))]
            public SteelEnd RWG
            {
                set
                {
                    if (value == null)
                        ConfigKeeper.SetValue<string>("ZL/工具/右钩", "");
                    else
                        ConfigKeeper.SetValue<string>("ZL/工具/右钩", value.GetString());
                }
                get { return SteelEnd.NewEnd(ConfigKeeper.GetValue<string>("ZL/工具/右钩", "")); }
            }

            /// <summary>
            /// Browsable(false) hides this from the grid, but its value is still stored and read.
            /// </summary>
            [DisplayNameAttribute("字高")]
            [BrowsableAttribute(false)]
            [CategoryAttribute("其它")]
            public int TH
            {
                get { return ConfigKeeper.GetValue<int>("ZL/工具/字高", 200); }
                set { ConfigKeeper.SetValue<int>("ZL/工具/字高", value); }
            }

            [DisplayNameAttribute("起步距")]
            [CategoryAttribute("其它")]
            public int QBL
            {
                get { return ConfigKeeper.GetValue<int>("ZL/工具/起步距", 50); }
                set { ConfigKeeper.SetValue<int>("ZL/工具/起步距", value); }
            }

            [DisplayNameAttribute("保护层")]
            [CategoryAttribute("其它")]
            public string BFC
            {
                get { return ConfigKeeper.GetValue<string>("ZL/工具/保护层", "50"); }
                set { ConfigKeeper.SetValue<string>("ZL/工具/保护层", value.Trim()); }
            }

            [DisplayNameAttribute("接头类型")]
            [CategoryAttribute("接头")]
            public ChineJointType JeTouType
            {
                get { return ConfigKeeper.GetValue<ChineJointType>("ZL/工具/接头类型", ChineJointType.搭接); }
                set { ConfigKeeper.SetValue<ChineJointType>("ZL/工具/接头类型", value); }
            }

            [DisplayNameAttribute("接头长度")]
            [CategoryAttribute("接头")]
            public string JeTouLong
            {
                get { return ConfigKeeper.GetValue<string>("ZL/工具/接头长度", "500"); }
                set { ConfigKeeper.SetValue<string>("ZL/工具/接头长度", value.Trim()); }
            }

            [RefreshProperties(RefreshProperties.None)]
            [DisplayNameAttribute("原材长度")]
            [TypeConverterAttribute(typeof(Converter_YuanCai))]
            [CategoryAttribute("连接")]
            public int YuanCai
            {
                get { return ConfigKeeper.GetValue<int>("ZL/工具/原材长度", 9000); }
                set
                {
                    // Values of 1000 or less are dropped without notice, e.g. setting 800 leaves
                    // the stored or default 9000.
                    if (value > 1000)
                        ConfigKeeper.SetValue<int>("ZL/工具/原材长度", value);
                }
            }

            [DisplayNameAttribute("伸入支座")]
            [CategoryAttribute("异形板")]
            public string InSeat
            {
                get { return ConfigKeeper.GetValue<string>("ZL/工具/伸入支座", "W/2"); }
                set { ConfigKeeper.SetValue<string>("ZL/工具/伸入支座", value); }
            }

            /// <summary>
            /// Reads up to two numbers from the cover text; "50 30" gives a=50, b=30, "50" gives
            /// a=b=50, "25.5" truncates to 25, and text with no digits leaves both arguments
            /// unchanged.
            /// </summary>
            public void GetBaohu(ref int a, ref int b)
            {
                string bfc = this.BFC;

                string regex = @"([+-])?\d+(\.\d+)?";
                if (Regex.IsMatch(bfc, regex))
                {
                    var v = Regex.Match(bfc, regex);
                    double n = 0;
                    double.TryParse(v.Value, out n);
                    // Blanking only the first match lets the second search find the next number
                    // instead of the same one.
                    bfc = new Regex(regex).Replace(bfc, " ", 1);
                    a = b = (int)n;
                }
                if (Regex.IsMatch(bfc, regex))
                {
                    var v = Regex.Match(bfc, regex);
                    double n = 0;
                    double.TryParse(v.Value, out n);
                    b = (int)n;
                }
            }
        }

        /// <summary>
        /// The grid edits this instance directly; all three button handlers read from it.
        /// </summary>
        public FreeDrawSetup Setup = new FreeDrawSetup();
        public FreeDrawControl()
        {
            InitializeComponent();
        }

        private void FreeDrawControl_Load(object sender, EventArgs e)
        {
            this.propertyGrid1.SelectedObject = this.Setup;
            this.propertyGrid1.Location = new Point(0, 0);
            // Sizes both panels to the control's width, and OnSizeChanged repeats this on every
            // resize.
            this.propertyGrid1.Width = this.Width;
            this.TableLayoutPanel1.Width = this.Width;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            this.propertyGrid1.Width = this.Width;
            this.TableLayoutPanel1.Width = this.Width;
            base.OnSizeChanged(e);
        }

        //自由画
        public void OK_Button_Click(object sender, EventArgs e)
        {
            SnowDraw draw = SnowAttribute.Command("GetSnowDraw", null) as SnowDraw;
            // When the command does not yield a SnowDraw host, the click does nothing and shows no
            // message.
            if (draw == null) return;

            // Converts between two enum types by underlying numeric value, so their members must
            // line up.
            JointType jt = (JointType)this.Setup.JeTouType;
            // A lap joint whose length evaluates below 50 stops the click here without showing a
            // message.
            if (this.Kpp(jt)) return;

            DrawSteelLineTool.JBZJ = new SL_2JB_2ZJ_JJ(this.Setup.JJB);
            // Rejects only when both parts are missing: a count of 0 with spacing 200 passes, and
            // a count of 3 with spacing 0 passes too.
            if (DrawSteelLineTool.JBZJ.SL < 1 && DrawSteelLineTool.JBZJ.JJ < 50)
            {
                MessageBox.Show("输入数量或间距!", "输入错误");
                return;
            }

            // Writes the two parsed cover values straight into the tool's static fields through
            // ref.
            Setup.GetBaohu(ref DrawSteelLineTool.SBao, ref DrawSteelLineTool.EBao);
            DrawSteelLineTool.LEnd = Setup.LWG;
            DrawSteelLineTool.REnd = Setup.RWG;
            // Negative start distances are made positive before the uint cast, so -50 becomes 50.
            DrawSteelLineTool.QiBu = (uint)Math.Abs(Setup.QBL);
            DrawSteelLineTool.JType = jt;
            DrawSteelLineTool.JText = this.Setup.JeTouLong;
            DrawSteelLineTool.YanCai = this.Setup.YuanCai;
            DrawSteelLineTool.GetHao = GetHao;
            draw.Command(DrawSteelLineTool.Draw, true);
        }

        public string GetHao()
        {
            string str = this.Setup.BHao;
            string str2 = str;
            if (string.IsNullOrWhiteSpace(str)) return "";
            // Matches digits followed by "+", with an optional "?" after it; the digits are the
            // counter to advance.
            string pat = @"(?<A>\d+)\s*[+](?<B>[?])?";
            if (Regex.IsMatch(str, pat))
            {
                Match ma = Regex.Match(str, pat);
                string s1 = ma.Groups["A"].Value;
                // The label returned for this call keeps only the digits: "KZ1+" returns "KZ1".
                str2 = new Regex(pat).Replace(str, s1, 1);

                int n;
                n = (int)Grand.Text.Val(s1) + 1;
                // Stores the next counter in the same form: "KZ1+" becomes "KZ2+", and "3+?"
                // becomes "4+?" while "3" is returned.
                str = new Regex(pat).Replace(str, n.ToString() + "+" + ma.Groups["B"].Value, 1);
                this.Setup.BHao = str;
                // Reassigning SelectedObject makes the grid show the incremented number.
                this.propertyGrid1.SelectedObject = this.Setup;
            }
            // A number without the "+" pattern is returned trimmed and left unchanged, so every
            // call gets the same label.
            return str2.Trim();
        }

        /// <summary>
        /// Only the three lap-type joints are checked; a blank length passes, and a length like
        /// "30" that evaluates below 50 returns true to block drawing.
        /// </summary>
        private bool Kpp(JointType jt)//判断接头长度
        {
            if (jt == JointType.搭接 || jt == JointType.单面搭接焊 || jt == JointType.双面搭接焊)
            {
                string j = this.Setup.JeTouLong;
                if (!string.IsNullOrWhiteSpace(j))
                {
                    double e = Exp.Eval(j, false, "d", 10);
                    if (e < 50)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void propertyGrid1_Click(object sender, EventArgs e)
        {

        }

        //异形板配钢筋
        public void button1_Click(object sender, EventArgs e)
        {
            SnowDraw draw = SnowAttribute.Command("GetSnowDraw", null) as SnowDraw;
            if (draw == null) return;

            // Parses the same spacing text with a different parser than the setter. This path
            // checks only the spacing, so anything below 50 is rejected, and it does no
            // joint-length check or cover parsing.
            DrawSpecialLineTool.JBZJ = new JB_2ZJ_JJ(this.Setup.JJB);
            if (DrawSpecialLineTool.JBZJ.JJ < 50)
            {
                MessageBox.Show("输入间距!", "输入错误");
                return;
            }

            DrawSpecialLineTool.LEnd = Setup.LWG;
            DrawSpecialLineTool.REnd = Setup.RWG;
            DrawSpecialLineTool.QiBu = (uint)Math.Abs(Setup.QBL);
            DrawSpecialLineTool.ShenRu = this.Setup.InSeat;
            DrawSpecialLineTool.GetHao = GetHao;
            draw.Command(DrawSpecialLineTool.Draw, true);
        }

        public void button2_Click(object sender, EventArgs e)
        {
            SnowDraw draw = SnowAttribute.Command("GetSnowDraw", null) as SnowDraw;
            if (draw == null) return;

            JointType jt = (JointType)this.Setup.JeTouType;
            if (this.Kpp(jt)) return;

            // Hands joint type, joint length and stock length to the tool in one call, while the
            // hooks, bar spec and covers go into its static fields.
            LineToSteelLineTool.SetValue(jt, this.Setup.JeTouLong, Setup.YuanCai);
            LineToSteelLineTool.LEnd = Setup.LWG;
            LineToSteelLineTool.REnd = Setup.RWG;
            LineToSteelLineTool.JBZJ = new JB_ZJ(this.Setup.JJB);
            // The two parsed cover values become this tool's BF1 and BF2.
            Setup.GetBaohu(ref LineToSteelLineTool.BF1, ref LineToSteelLineTool.BF2);

            LineToSteelLineTool.GetHao = GetHao;
            draw.Command(LineToSteelLineTool.Draw, true);
        }
    }
}
