/*
 * Collects column and wall reinforcement data from AutoCAD entities that the user selects or
 * clicks, and turns text, dimensions and picked points into strings and integers returned through
 * ref parameters or a DataTable. Each public method prompts with BoFang, gathers entities with
 * mySelectionSets or points with click helpers, and classifies texts with regexes, usually after
 * thgjfh has replaced the bar-grade symbols. Text entities pass through the shared c_Text member,
 * which keeps the last text read and is also the entity recolored with the caller's color to mark
 * it as picked. GetSize serves the platform-column branch of PickPillarData, and PointInRectangle
 * serves PickNumber.
 */
using System;
using System.Linq;
using ToCAD;
using System.Data;
using System.Text.RegularExpressions;

namespace Publics
{
    /// <summary>
    /// 对象属性选取和AutoCAD中一些公用方法
    /// </summary>
    public partial class Acad:Methods
    {
        #region 选择对象并获取属性数据
        /// <summary>
        /// 拾取柱施工图图面的构件数据
        /// </summary>
        /// <param name="goujian">构件类型：中柱 边柱 角柱 平台柱</param>
        /// <param name="zhuhao">返回柱号</param>
        /// <param name="jiemian">返回截面</param>
        /// <param name="jiaojin">返回角筋</param>
        /// <param name="Bce">返回B边侧筋</param>
        /// <param name="Hce">返回H边侧筋</param>
        /// <param name="gjlx">返回柱类型</param>
        /// <param name="gujin1">返回箍筋1</param>
        /// <param name="gujin2">返回箍筋2</param>
        /// <param name="gujin3">返回箍筋3</param>
        public void PickPillarData(string goujian, ref string zhuhao, ref string jiemian,
                        ref string jiaojin, ref string Bce, ref string Hce, ref string gjlx,
                        ref string gujin1, ref string gujin2, ref string gujin3, int color)
        {
            // Everything the user selects here is sorted in one pass, so the order of selection
            // decides which output slot each bar or stirrup text lands in.
            BoFang("请选择构件数据！");
            SelectionSet selectEntities = mySelectionSets("", "");
            int q = selectEntities.Count;
            string[] cd = new string[2];
            for (int gss = 0; gss < q; gss++)
            {
                try
                {
                    bool yipiping = false;
                    string wenzi = "";
                    Match mach;

                    // For multi-line text only the part after the last ';' is kept, which drops
                    // any leading formatting codes; plain text is just trimmed.
                    if (selectEntities[gss].ObjectName == "AcDbMText")
                    {
                        Entity c_mText = selectEntities[gss];
                        string[] fenge = c_mText.TextString.Split(';');
                        wenzi = fenge[fenge.Length - 1];
                    }
                    else
                    {
                        // Only this branch sets c_Text, so a later recolor through c_Text after an
                        // MText entity acts on whatever text was read before it.
                        c_Text = selectEntities[gss];
                        wenzi = c_Text.TextString.Trim();
                    }

                    // A column-mark text yields the mark and, when its text starts with digits
                    // followed by letters, also the corner bars, and it is flagged so the fallback
                    // below does not reparse it.
                    if (Regex.IsMatch(wenzi, @"柱号"))
                    {
                        mach = Regex.Match(wenzi, @"(?<id><id\d+>)*(?<idletter><idletter[a-zA-Z]+\d*>)*([a-zA-Z]\d*[WwEe]*[\*-]?[a-zA-Z]*[a-zA-Z]?\d*|B\d)+[~～\s]*([a-zA-Z]\d*[WwEe]*[\*-]?[a-zA-Z]*[a-zA-Z]?\d*|B\d)*");
                        zhuhao = mach.Value;
                        yipiping = true;
                        // Only texts that contain '~' get the bar-grade symbols replaced before
                        // the corner-bar search.
                        if (wenzi.Contains("~"))
                        {
                            wenzi = thgjfh(wenzi, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                        }
                        if (Regex.IsMatch(wenzi, @"(\d+[a-zA-Z]+)"))
                        {
                            mach = Regex.Match(wenzi, @"^(\d+[a-zA-Z]+)");
                            jiaojin = mach.Value;
                        }
                    }

                    // A section text must match digits around B and H and end in 例断面; the matched
                    // group text is stored in jiemian with B边 appended.
                    if (Regex.IsMatch(wenzi, @"(\dB\d*H*\d+例断面)"))
                    {
                        mach = Regex.Match(wenzi, @"(?<id>\dB\d*H*\d*例断面)");
                        jiemian = mach.Groups["id"].Value + "B边" + mach.Groups["idletter"].Value;
                        yipiping = true;
                    }
                    // 考虑到有时图面上组合筋数不写箍次 所以 加  && wenzi.Length < 10  这个条件
                    if (Regex.IsMatch(wenzi, @"(\*[a-zA-Z]+\d*[a-zA-Z]*\d*) ")&&wenzi.Length<10)
                    {
                        mach = Regex.Match(wenzi, @"(?<id>\*[a-zA-Z]+\d*[a-zA-Z]*)\s(?<idletter>\*\d*[a-zA-Z]*\d*)");
                        gjlx = mach.Groups["id"].Value + "组" + mach.Groups["idletter"].Value;
                        yipiping = true;
                    }

                    // Texts that matched none of the labelled patterns are read as either a
                    // stirrup (contains '@') or a list of longitudinal bars.
                    if (!yipiping)
                    {
                        string st = thgjfh(wenzi, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                        // The id group takes the bar part before '@', blank3 the spacing after it,
                        // and blank4 an optional second spacing after '/', possibly with counts
                        // such as '3*'.
                        string qt = "(?<id>[-φ\\dΦX\\*\\s]*)@(?<blank3>\\d+)/*(?<blank4>(\\s*\\d+\\*)*\\s*[-φ\\dΦ]*)\\s*";
                        if (Regex.IsMatch(st, qt))
                        {
                            mach = Regex.Match(st, qt);

                            st = mach.Groups["id"].Value + mach.Groups["idletter"].Value + "@" + mach.Groups["blank3"].Value;
                            // The '/' part is added only when blank4 has non-blank text, so a
                            // single-spacing stirrup keeps the form bar@spacing.
                            if (mach.Groups["blank4"].Value.Trim() != "")
                                st = st + "/" + mach.Groups["blank4"].Value.Trim();
                            // Stirrups fill gujin1, then gujin2, then gujin3; every later stirrup
                            // overwrites gujin3, so a slot is filled only if the caller passed it
                            // in as "".
                            if (gujin1 == "") gujin1 = st;
                            else if (gujin2 == "") gujin2 = st;
                            else gujin3 = st;
                            c_Text.Color = color;
                        }
                        else
                        {
                            // Each digits-then-letters run in the text is one bar entry, so one
                            // text such as two bar groups fills two slots in a single pass.
                            Regex regex = new Regex(@"(\d+[a-zA-Z]+)");
                            Match match = regex.Match(st);
                            while (match.Success)
                            {
                                if (match.Value != "")
                                {
                                    // Bars fill jiaojin, then Bce, then Hce, and any further bar
                                    // overwrites Hce.
                                    if (jiaojin == "") jiaojin = match.Value;
                                    else if (Bce == "") Bce = match.Value;
                                    else Hce = match.Value;
                                    c_Text.Color = color;
                                }
                                match = match.NextMatch();
                            }
                        }
                    }

                    else c_Text.Color = color;

                }
                catch { }
            }
            // A platform column with no section text asks for two dimension picks, lower-left then
            // upper-left, and joins their results as width×height.
            if (jiemian == "" && goujian == "平台柱")
            {
                jiemian = GetSize("左下") + "×" + GetSize("左上");
            }
        }
        /// <summary>
        /// 获取标注尺寸数据
        /// </summary>
        /// <param name="wz">位置</param>
        private string GetSize(string wz)
        {
            // Each selected dimension or number becomes one row of value plus label position, so
            // several partial dimensions can be ordered by where they sit.
            string jm = "";
            System.Data.DataTable table = new System.Data.DataTable();              //表 
            table.Columns.Add("数字", typeof(System.Int32));                //列名
            table.Columns.Add("X", typeof(System.Double));                  //列名
            table.Columns.Add("Y", typeof(System.Double));
            if (wz == "左下") BoFang("请选择左下方截面尺寸！");
            else if (wz == "左上") BoFang("请选择左上方截面尺寸！");
            SelectionSet selectEntities = mySelectionSets("", "");
            int s = selectEntities.Count;
            DataRow drow;
            for (int i = 0; i < s; i++)
            {
                drow = table.NewRow();
                // Rotated and aligned dimensions are read the same way: a digits-only text
                // override wins, otherwise the measured length is rounded to a whole number.
                if (selectEntities[i].ObjectName == "AcDbRotatedDimension") // 尺寸标注
                {
                    Entity dm = selectEntities[i];
                    string dimOverride = dm.TextOverride;  //原有标注显示值
                    // The empty check is needed because ^\d*$ also matches "", which int.Parse
                    // would reject.
                    if (dimOverride != "" && Regex.IsMatch(dimOverride, @"^\d*$"))
                    {
                        drow[0] = int.Parse(dimOverride);
                    }
                    else
                    {
                        drow[0] = Math.Round(dm.Measurement());    // 实际标注测量结果
                    }
                    double[] v = dm.TextPosition;
                    drow[1] = v[0];
                    drow[2] = v[1];
                }
                else if (selectEntities[i].ObjectName == "AcDbAlignedDimension")
                {
                    Entity dm = selectEntities[i];
                    string dimOverride = dm.TextOverride;  //原有标注显示值
                    if (dimOverride != "" && Regex.IsMatch(dimOverride, @"^\d*$"))
                    {
                        drow[0] = int.Parse(dimOverride);
                    }
                    else
                    {
                        drow[0] = Math.Round(dm.Measurement());    // 实际标注测量结果
                    }
                    double[] v = dm.TextPosition;
                    drow[1] = v[0];
                    drow[2] = v[1];
                }

                else if (selectEntities[i].ObjectName == "AcDbText") // 文字标注
                {
                    // Single-line text is placed by its insertion point and converted with
                    // IsNumeric.
                    c_Text = selectEntities[i];
                    string wz1 = c_Text.TextString.Trim();
                    drow[0] = IsNumeric(wz1);
                    double[] v = c_Text.InsertionPoint;//如果汉字标注可以用TextPosition位置，这样更准
                    drow[1] = v[0];
                    drow[2] = v[1];
                }
                else if (selectEntities[i].ObjectName == "AcDbMText") // 多行文字标注
                {
                    Entity c_mText = selectEntities[i];
                    // As in PickPillarData, multi-line text keeps only the part after its last
                    // ';'.
                    string[] fenge = c_mText.TextString.Split(';');
                    string wz1 = fenge[fenge.Length - 1];
                    drow[0] = IsNumeric(wz1);
                    double[] v = c_mText.InsertionPoint;
                    drow[1] = v[0];
                    drow[2] = v[1];
                }
                // A row is kept only when its value was set, so lines, blocks and other unhandled
                // entity types add nothing.
                if (drow[0] != DBNull.Value) table.Rows.Add(drow);
            }

            // A single dimension is returned as is; with none selected, the join below gives "".
            if (table.Rows.Count == 1)
                jm = table.Rows[0][0].ToString();
            else
            {
                // Lower-left picks are read bottom row first, upper-left picks top row first, and
                // within a row left to right; for example, 300 at x=0 and 200 at x=400 on one row
                // give "300+200".
                if (wz == "左下")
                {
                    table.DefaultView.Sort = "Y,X";
                }
                else
                {
                    table.DefaultView.Sort = "Y Desc,X";
                }
                // ToTable materialises the sorted view, so the rows are read in the sort order set
                // above.
                DataTable dt = table.DefaultView.ToTable();
                string[] st = new string[dt.Rows.Count];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    st[i] = dt.Rows[i][0].ToString();
                }
                jm = string.Join("+", st);
            }
            return jm;
        }

        /// <summary>
        /// 条件拾取角筋尺寸
        /// </summary>
        public void PickPillarData(ref string jiaojin, ref string Bce, ref string Hce, int color)
        {
            BoFang("请选择柱构件数据！");
            SelectionSet selectEntities = mySelectionSets("", "");
            int q = selectEntities.Count;
            for (int gss = 0; gss < q; gss++)
            {
                try
                {
                    // Every selected entity is read as text; those without a readable text throw
                    // and are skipped by the empty catch.
                    c_Text = selectEntities[gss];
                    string wenzi = c_Text.TextString.Trim();
                    string st = thgjfh(wenzi, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                    string qt = @"(\d*[a-zA-Z\*]+)";
                    if (Regex.IsMatch(st, qt))
                    {
                        Match mach = Regex.Match(st, qt);
                        st = mach.Groups["id"].Value + gjjb(st) + mach.Groups["idletter"].Value;
                        // As in the other overload, results fill jiaojin, Bce, Hce in turn, and
                        // the caller must pass "" for each slot to be filled.
                        if (jiaojin == "") jiaojin = st;
                        else if (Bce == "") Bce = st;
                        else Hce = st;
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// 拾取框架柱纵筋尺寸
        /// </summary>
        public void PickEmbeddedColumnSize_wg(ref string gj2, ref string jiemian, bool boo, float dybl)
        {
            int b = 0;
            int h = 0;
            // Without point picking, the section comes from two selections summed separately, the
            // first into b and the second into h.
            if (!boo)
            {
                BoFang("请选择截面尺寸标注图元！");
                SelectionSet selectEntities = mySelectionSets("", "");
                int s = selectEntities.Count;
                for (int i = 0; i < s; i++)
                {
                    b += (int)Math.Round(GetNumeric(selectEntities[i]));
                }
                BoFang("请选择截面尺寸标注图元！");
                selectEntities = mySelectionSets("", "");
                s = selectEntities.Count;
                for (int i = 0; i < s; i++)
                {
                    int ces = (int)Math.Round(GetNumeric(selectEntities[i]));
                    // A non-positive value in the second selection is not added; instead it sets
                    // gj2 to "H".
                    if (ces > 0) h += ces;
                    else gj2 = "H";
                }
            }
            else
            {
                double[] p1 = null;
                double[] p2 = null;
                double[] p3 = null;
                try
                {
                    // The second and third clicks are based on the previous point, and a cancel
                    // here is caught so only the points already picked are used.
                    p1 = ClickSelectPoint("请点击截面的左上角：");
                    p2 = ClickSelectPoint(p1, "请点击截面的右下角：");
                    p3 = ClickSelectPoint(p2, "请点击截面的右上角：");
                }
                catch { }
                // A cancelled first or second click leaves jiemian as it was.
                if (p1 == null || p2 == null) return;
                // With two clicks the box from p1 to p2 gives both sides, each scaled by dybl and
                // passed to ceiling with 5.
                if (p3 == null)
                {
                    b = ceiling(Math.Abs(p1[0] - p2[0]) * dybl, 5);
                    h = ceiling(Math.Abs(p1[1] - p2[1]) * dybl, 5);
                }
                else
                {
                    // With three clicks the larger of the scaled x and y spans from p1 to p2
                    // becomes b and the larger span from p2 to p3 becomes h, so skewed sides still
                    // give their main length.
                    int ceshi1 = ceiling(Math.Abs(p1[0] - p2[0]) * dybl, 5);
                    int ceshi2 = ceiling(Math.Abs(p1[1] - p2[1]) * dybl, 5);
                    b = Math.Max(ceshi1, ceshi2);
                    ceshi1 = ceiling(Math.Abs(p3[0] - p2[0]) * dybl, 5);
                    ceshi2 = ceiling(Math.Abs(p3[1] - p2[1]) * dybl, 5);
                    h = Math.Max(ceshi1, ceshi2);
                }
            }
            // The smaller side is always written first, so b=600 and h=400 give "400×600".
            if (b > h) jiemian = h + "×" + b;
            else jiemian = b + "×" + h;
        }
        /// <summary>
        /// 拾取框架柱纵筋尺寸
        /// </summary>
        /// <param name="lx">柱角：0，B边：1，H边：2</param>
        public void PickEmbeddedColumnSize_ng(ref string gj2, ref int Xcc, ref int Ycc, ref int gs, int lx, bool boo, float dybl)
        {
            int cd = 0;
            int h = 0;
            // The user may pick up to 20 point pairs; cancelling a pick throws, which ends the
            // loop through the catch.
            for (; h < 20; h++)
            {
                double[] p1 = null;
                double[] p2 = null;
                try
                {
                    // lx only changes this first prompt, when it equals 4.
                    p1 = ToCAD.Utility.GetPoint(lx == 4 ? "请点击柱身上下平行线的一点:" : "请点击钢筋线起点：");
                    BoFang("请点下一点！");
                    //添加临时线
                    p2 = ToCAD.Utility.GetPoint(p1, "");
                    BoFang("请点下一点！");
                    double wx = Math.Abs(p1[0] - p2[0]);
                    double hx = Math.Abs(p1[1] - p2[1]);
                    // Each pair adds the larger of its x and y spans to Xcc, so near-horizontal
                    // and near-vertical lines both count their length.
                    Xcc = Xcc + (int)Math.Max(wx, hx);
                    cd++;
                    double[] ls = new double[4] { p1[0], p1[1], p2[0], p2[1] };
                    // Each picked pair is drawn as a polyline so the user can see which spans are
                    // already counted.
                    DrawPolyLine("", ls, 30, -1, -1);
                }
                catch { break; }
            }
            // With no completed pair the method returns before touching Xcc's average, gs or Ycc.
            if (cd == 0) return;
            // Xcc's incoming value is part of the sum; for example, Xcc=0 with spans 300 and 500
            // gives 800/2=400, and integer division drops any remainder.
            Xcc = Xcc / cd;
            // gs only grows, so it keeps the highest pair count across calls.
            if (cd > gs) gs = cd;
            if (!boo)
            {
                BoFang("请框选截面尺寸标注图元！");
                SelectionSet selectEntities = mySelectionSets("", "");
                int s = selectEntities.Count;
                for (int i = 0; i < s; i++)
                {
                    int ces = (int)Math.Round(GetNumeric(selectEntities[i]));
                    // Selected values are added to Ycc's incoming value, and any non-positive
                    // value sets gj2 to "H" instead.
                    if (ces > 0) Ycc = Ycc + ces;
                    else gj2 = "H";
                }
            }
            else
            {
                double[] p1 = null;
                double[] p2 = null;
                // These two clicks have no catch here, so a cancelled click goes back to the
                // caller; this branch replaces Ycc rather than adding to it.
                p1 = ClickSelectPoint("请点击柱身左上角：");
                p2 = ClickSelectPoint(p1, "请点击柱身右下角：");

                int ceshi1 = ceiling(Math.Abs(p1[0] - p2[0]) * dybl, 5);
                int ceshi2 = ceiling(Math.Abs(p1[1] - p2[1]) * dybl, 5);

                Ycc = Math.Max(ceshi1, ceshi2);

            }
        }
        /// <summary>
        /// 拾取框架梁纵筋尺寸
        /// </summary>
        public void PickEmbeddedColumnSize_lg(ref string gj2, ref int cd, ref int gs, int color, bool boo, float dybl)
        {
            BoFang("请框选钢筋线和注写！");
            SelectionSet selectEntities = mySelectionSets("", "");
            int s = selectEntities.Count;
            for (int i = 0; i < s; i++)
            {
                // Every selected entity is recolored and counted into gs on top of its incoming
                // value.
                selectEntities[i].Color = color;
                gs = gs + 1;
            }
            if (!boo)
            {
                BoFang("请框选截面尺寸标注图元！");
                selectEntities = mySelectionSets("", "");
                s = selectEntities.Count;
                for (int i = 0; i < s; i++)
                {
                    int ces = (int)Math.Round(GetNumeric(selectEntities[i]));
                    // As in PickEmbeddedColumnSize_ng, positive values are summed into cd and
                    // non-positive ones set gj2 to "H".
                    if (ces > 0) cd = cd + ces;
                    else gj2 = "H";
                }
            }
            else
            {
                double[] p1 = null;
                double[] p2 = null;
                // Point picking replaces cd with the larger scaled span of the two clicks.
                p1 = ClickSelectPoint("请点击梁身左上角：");
                p2 = ClickSelectPoint(p1, "请点击梁身右下角：");

                int ceshi1 = ceiling(Math.Abs(p1[0] - p2[0]) * dybl, 5);
                int ceshi2 = ceiling(Math.Abs(p1[1] - p2[1]) * dybl, 5);

                cd = Math.Max(ceshi1, ceshi2);
            }
        }
        #endregion
        #region 对墙面钢筋计算以及验收的相关数据拾取
        /// <summary>
        /// 拾取矩形框以及矩形框内文字数据
        /// </summary>
        public DataTable PickNumber()
        {
            // rect1 holds size texts, recognised by an 'X', and wz holds spacing texts, recognised
            // by an '@'; a text with both goes to rect1 only.
            DataTable rect1 = new DataTable();
            rect1.Columns.Add("值", typeof(System.String));
            rect1.Columns.Add("X", typeof(System.Double));
            rect1.Columns.Add("Y", typeof(System.Double));
            rect1.Columns.Add("大小", typeof(System.Int32));
            rect1.Columns.Add("数值", typeof(System.Int32));
            DataTable wz = new DataTable();
            wz.Columns.Add("值", typeof(System.String));
            wz.Columns.Add("X", typeof(System.Double));
            wz.Columns.Add("Y", typeof(System.Double));
            wz.Columns.Add("大小", typeof(System.Int32));
            BoFang("请框选矩形框和文字！");
            SelectionSet selectEntities = mySelectionSets("", "");
            int s = selectEntities.Count;
            for (int i = 0; i < s; i++)
            {
                c_Text = selectEntities[i];
                string wenzi = c_Text.TextString.Trim();
                if (wenzi.Contains("X"))
                {
                    double[] v = c_Text.InsertionPoint;
                    DataRow drow = rect1.NewRow();
                    drow["值"] = wenzi;
                    drow["X"] = v[0];
                    drow["Y"] = v[1];
                    drow["大小"] = c_Text.Height;
                    // Val reads only the leading number, so "200X300" stores 200 in 数值.
                    drow["数值"] = Microsoft.VisualBasic.Conversion.Val(wenzi);
                    rect1.Rows.Add(drow);
                }
                else if (wenzi.Contains("@"))
                {
                    double[] v = c_Text.InsertionPoint;
                    DataRow drow = wz.NewRow();
                    drow["值"] = wenzi;
                    drow["X"] = v[0];
                    drow["Y"] = v[1];
                    drow["大小"] = c_Text.Height;
                    wz.Rows.Add(drow);
                }
            }
            // Each size text takes at most one spacing text, and a matched spacing text is
            // removed, so no two sizes can take the same one.
            for (int i = 0; i < rect1.Rows.Count; i++)
            {
                double x = (double)rect1.Rows[i]["X"];
                double y = (double)rect1.Rows[i]["Y"];
                int h = (int)rect1.Rows[i]["大小"];
                int index = -1;
                int h1 = h;
                for (int j = 0; j < wz.Rows.Count; j++)
                {
                    double x2 = (double)wz.Rows[j]["X"];
                    double y2 = (double)wz.Rows[j]["Y"];
                    h1 = (int)wz.Rows[j]["大小"];
                    // The first search box starts one height left and three heights below the size
                    // text's insertion point and is three heights square, using each spacing
                    // text's own height.
                    if (PointInRectangle(x - h1, y - h1 * 3, h1 * 3, h1 * 3, x2, y2))
                    {
                        index = j;
                        break;
                    }
                }
                // If nothing is found below, the text is looked for above, then right, then left;
                // h1 here is the height of the last wz row checked, or the size text's own height
                // when wz is empty.
                if (index == -1)
                {
                    for (int j = 0; j < wz.Rows.Count; j++)
                    {
                        double x2 = (double)wz.Rows[j]["X"];
                        double y2 = (double)wz.Rows[j]["Y"];
                        if (PointInRectangle(x - h1, y, h1 * 3, h * 2, x2, y2)) //上
                        {
                            index = j;
                        }
                        else if (PointInRectangle(x + h1 * 2, y - h1, h1 * 3, h1 * 2, x2, y2)) //右
                        {
                            index = j;
                        }
                        else if (PointInRectangle(x - h * 3, y - h1, h * 3, h1 * 2, x2, y2)) //左
                        {
                            index = j;
                        }
                        if (index != -1)
                        {
                            break;
                        }
                    }

                }

                if (index != -1)
                {
                    // The matched spacing text is appended directly to the size text.
                    rect1.Rows[i]["值"] = rect1.Rows[i]["值"] + wz.Rows[index]["值"].ToString();
                    wz.Rows.RemoveAt(index);
                }
            }
            // Results are ordered by X and then Y, i.e. column by column across the drawing.
            rect1.DefaultView.Sort = "X,Y";
            return rect1.DefaultView.ToTable();
        }
        /// <summary>
        /// 判定点是否在指定的范围内
        /// </summary>
        private bool PointInRectangle(double x, double y, int w, int h, double x1, double y1)
        {
            bool boo = false;
            // The box runs from (x,y) to (x+w,y+h) with edges included; for example, x=0, y=0,
            // w=30, h=30 contains the point (30,10).
            if (x1 >= x && x1 <= x + w && y1 >= y && y1 <= y + h) { boo = true; }
            return boo;
        }

        /// <summary>
        /// 核对柱构件最后根数
        /// </summary>
        public void heduizhujingenshu()
        {

            // Up to 100 areas can be checked in a row; an empty selection ends the check at once.
            for (int i = 0; i < 100; i++)
            {
                SelectionSet selectEntities = mySelectionSets("", "");
                if (selectEntities.Count == 0) return;
                string wenzi = "";
                int kl = 0;
                for (int ces = 0; ces < selectEntities.Count; ces++)
                {
                    if (selectEntities[ces].ObjectName == "AcDbText")
                    {
                        c_Text = selectEntities[ces];
                        string wenzi1 = c_Text.TextString.Trim();
                        // The texts of one selection are joined into one string after symbol
                        // replacement, so gjgs counts the whole area at once.
                        wenzi += thgjfh(wenzi1, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                    }
                    else if (selectEntities[ces].ObjectName == "AcDbPolyline")
                    {
                        Entity pline = selectEntities[ces];
                        // Only polylines with an area strictly between 500 and 3000 are counted as
                        // bar marks.
                        if (pline.Area < 3000 && pline.Area > 500)
                        {
                            kl++;
                        }

                    }
                }
                try
                {
                    // When the number from the texts differs from the mark count, both numbers are
                    // shown through a GetInteger prompt; any failure in gjgs or the prompt is
                    // ignored and the next area is asked for.
                    int rs = gjgs(wenzi);
                    if (kl != rs)
                        Utility.GetInteger("区域内柱子中阿拉伯数字之和是" + rs + ";红线数量是" + kl + "，请检查是否有其他问题！");
                }
                catch
                {

                }

            }
        }
        #endregion
    }
}
