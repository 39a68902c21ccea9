using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Grand;
using Snow;
using BaseLib;

namespace BaseUnit
{
    /// <summary>
    /// 平板配筋 panel: the slab settings (板属性) in a grid and the slab bar commands. The tools read
    /// the current settings through the static members.
    /// </summary>
    [SnowAttribute(ControlName = "平板配筋", ImageName = "")]
    public class PinBanJinControl : UserControl
    {
        /// <summary>
        /// The last panel constructed. DelText and Pattern read its check boxes, and give false or
        /// 0 while no panel exists.
        /// </summary>
        public static PinBanJinControl CurrentForm;
        /// <summary>
        /// Static, so every panel and the static accessors share one settings object, and it
        /// outlives the panel.
        /// </summary>
        static 板属性 Setting = new 板属性();

        PropertyGrid propertyGrid1;
        CheckBox checkDel;
        CheckBox checkPattern;

        public PinBanJinControl()
        {
            CurrentForm = this;
            propertyGrid1 = new PropertyGrid();
            propertyGrid1.Dock = DockStyle.Fill;
            propertyGrid1.ToolbarVisible = false;
            propertyGrid1.SelectedObject = Setting;
            FlowLayoutPanel p = new FlowLayoutPanel();
            p.Dock = DockStyle.Top;
            p.Height = 220;
            AddButton(p, "单向底筋", delegate { PingBanDiJinDanXiangTool.ZJ1 = GSpec; Run(PingBanDiJinDanXiangTool.SetValue, PingBanDiJinDanXiangTool.Draw); });
            // ZJ2 is the text after the last space of the spec, so "X Y" gives "Y". With no space,
            // LastIndexOf gives -1 and ZJ2 is the whole spec.
            AddButton(p, "L形底筋", delegate { PingBanDiJinTool_L.ZJ1 = GSpec; PingBanDiJinTool_L.ZJ2 = GSpec.Substring(GSpec.LastIndexOf(' ') + 1); Run(PingBanDiJinTool_L.SetValue, PingBanDiJinTool_L.Draw); });
            AddButton(p, "双向盖筋", delegate { Run(PingBanShangXiangGaiJinTool.SetValue, PingBanShangXiangGaiJinTool.Draw); });
            AddButton(p, "盖筋", delegate { Run((s, f) => PingGaiJinTool.SetValue(s, f, false), PingGaiJinTool.Draw); });
            AddButton(p, "连续盖筋", delegate { Run((s, f) => PingGaiJinTool.SetValue(s, f, true), PingGaiJinTool.Draw); });
            AddButton(p, "分布筋", delegate { Run(PingBanFenBuJinTool.SetValue, PingBanFenBuJinTool.Draw); });
            AddButton(p, "自动计算", delegate { Run(null, FloorComputeToolA.Compute); });
            AddButton(p, "筏板网", delegate { Run(null, DrawFaBanBoxTool.FaBanBox); });
            AddButton(p, "直线切割", delegate { Run(null, FaBanCutting.Cutting_Line); });
            AddButton(p, "多段线切割", delegate { Run(null, FaBanCutting.Cutting_Polyline); });
            AddButton(p, "矩形切割", delegate { Run(null, FaBanCutting.Cutting_Rectang); });
            AddButton(p, "筏板延伸", delegate { Run(null, FaBanLineExtendTool.Extend); });
            AddButton(p, "筏板成筋", delegate { Run(null, FaBanLine.__Create); });
            AddButton(p, "筏板伸筋", delegate { Run(null, ShenSteelLineTool.FaBanShenChenGangJin); });
            checkDel = new CheckBox();
            checkDel.Text = "删除文字";
            p.Controls.Add(checkDel);
            checkPattern = new CheckBox();
            checkPattern.Text = "编号转换";
            p.Controls.Add(checkPattern);
            this.Controls.Add(propertyGrid1);
            this.Controls.Add(p);
            this.Size = new Size(260, 480);
        }

        static void AddButton(Control p, string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.Size = new Size(75, 23);
            b.Click += click;
            p.Controls.Add(b);
        }

        /// <summary>
        /// If no SnowDraw is available, returns before set runs, so neither the tool's values nor
        /// the mark counter change. Tools passed a null set read the static accessors themselves.
        /// GetHao is handed over so the counter advances only when a tool asks for a mark.
        /// </summary>
        void Run(Action<板属性, Func<string>> set, SnowDraw.CommandVoid draw)
        {
            SnowDraw d = SnowAttribute.Command("GetSnowDraw", null) as SnowDraw;
            if (d == null) return;
            if (set != null) set(Setting, GetHao);
            d.Command(draw, true);
        }

        /// <summary>
        /// 取编号: the mark with its "n+" counter advanced, as in the free-draw panel
        /// </summary>
        public string GetHao()
        {
            string str = Setting.BHao;
            string str2 = str;
            // A blank mark gives "" and leaves the setting untouched.
            if (string.IsNullOrWhiteSpace(str)) return "";
            // Digits, optional spaces, '+', then an optional '?'. "B3+" returns "B3" and stores
            // "B4+". "B3+?" returns "B3" and stores "B4+?". A mark without '+' is returned trimmed
            // and unchanged. Only the first match is replaced.
            string pat = @"(?<A>\d+)\s*[+](?<B>[?])?";
            if (Regex.IsMatch(str, pat))
            {
                Match ma = Regex.Match(str, pat);
                string s1 = ma.Groups["A"].Value;
                str2 = new Regex(pat).Replace(str, s1, 1);
                int n = (int)Grand.Text.Val(s1) + 1;
                Setting.BHao = new Regex(pat).Replace(str, n.ToString() + "+" + ma.Groups["B"].Value, 1);
                // Reassigning SelectedObject makes the grid show the advanced counter.
                propertyGrid1.SelectedObject = Setting;
            }
            return str2.Trim();
        }

        /// <summary>
        /// 取盖筋编号
        /// </summary>
        public string GetHao2()
        {
            return GetHao();
        }

        /// <summary>保护层</summary>
        public static int Bao { get { return Setting.保护层; } }
        /// <summary>边部规则</summary>
        public static int OutType { get { return (int)Setting.边部规则; } }
        /// <summary>中部规则</summary>
        public static int MidType { get { return (int)Setting.中部规则; } }
        /// <summary>字高</summary>
        public static int TextH { get { return Setting.字高; } }
        /// <summary>起步距</summary>
        public static string StartD { get { return Setting.起步距; } }
        /// <summary>板中弯钩</summary>
        public static string CWg { get { return Setting.板中弯钩; } }
        /// <summary>支座弯钩</summary>
        public static string BWg { get { return Setting.支座弯钩; } }
        /// <summary>底筋锚入</summary>
        public static string Lae { get { return Setting.Maoru; } }
        /// <summary>接头长度</summary>
        public static string LLae { get { return Setting.JeTouLong; } }
        /// <summary>原材长度</summary>
        public static int Yuan { get { return Setting.YuanCan; } }
        /// <summary>直径间距</summary>
        public static string GSpec { get { return Setting.JJB; } }
        /// <summary>根数取整 (the part of a spacing that still takes a bar)</summary>
        public static double NUM = 0.3;
        /// <summary>删除文字</summary>
        public static bool DelText { get { return CurrentForm != null && CurrentForm.checkDel.Checked; } }
        /// <summary>1: 底筋 by the mark list</summary>
        public static int Pattern { get { return CurrentForm != null && CurrentForm.checkPattern.Checked ? 1 : 0; } }
        /// <summary>盖筋编号转换 lines</summary>
        public static string[] GList { get { return Lines(Setting.盖筋编号.Text); } }
        /// <summary>底筋编号转换 lines</summary>
        public static string[] DList { get { return Lines(Setting.底筋编号.Text); } }

        /// <summary>
        /// Unlike GetData, these lines are not trimmed, whitespace-only lines are kept, and an
        /// empty text gives an empty array.
        /// </summary>
        static string[] Lines(string s)
        {
            return s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
