/*
 * Reads text, lines, leaders and polylines from drawing selections made through mySelectionSets
 * and turns them into data. The methods merge pairs of nearby labels, rebuild a cell table from a
 * grid of lines, join labels into one string, fill fixed-slot string arrays, read XData from
 * polylines, and thin out grid-line positions. Each method calls BoFang with a string before it
 * selects. The visited entity is held in the shared fields c_Text, c_Line or c_PLine, which each
 * loop overwrites. Most text readers pass the raw string through thgjfh with the four GlobalSetup
 * symbol settings before they parse it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using ToCAD;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Publics
{
    public partial class Acad:Methods
    {
        /// <summary>
        /// Texts matching reg1 form the first list. Texts matching only reg2 form the second, so a
        /// text matching both goes to the first. Each first-list text searches the second list for
        /// a text with the same truncated rotation that lies inside a rectangle placed around it
        /// according to juxing. The first character of geshi picks which text of the pair is kept.
        /// The rest of geshi is a template that is filled in and written into the kept text, and
        /// the other text is deleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void gangjinbiaozhuhebing(ProgressBar progressBar1,Label label1,string reg1,string reg2,string juxing,string geshi)
        {
            BoFang("筋");
            SelectionSet ss = mySelectionSets("T", "");
            ArrayList arrList1 = new ArrayList();
            ArrayList arrList2 = new ArrayList();
            for (int i = 0; i < ss.Count; i++)
            {
                c_Text = ss[i];
                if (Regex.IsMatch(c_Text.TextString, reg1))
                {
                    arrList1.Add(ss[i]);
                }
                else if(Regex.IsMatch(c_Text.TextString, reg2))
                {
                    arrList2.Add(ss[i]);
                }
            }
            // geshi must have at least one character, or Substring throws before any text is
            // handled.
            string a = geshi.Substring(0, 1);
            geshi = geshi.Substring(1);
            progressBar1.Maximum = arrList1.Count;
            progressBar1.Value = 0;
            // rec is shared by all pairs. A juxing value other than the three tested leaves it
            // unchanged, so on the first pass it stays zero-sized and Contains is false.
            Rectangle rec;
            rec = new Rectangle();
            for (int i = 0; i < arrList1.Count; i++)
            {
                try
                {
                    Entity htext = new Entity(arrList1[i]);//标注
                    double height = htext.Height;
                    // The rotation is truncated to a whole number, so the equality test and the
                    // range test below compare integers. For example, 0.3 and 0.9 both become 0.
                    int rotation = (int)htext.Rotation;
                    double[] olc = htext.InsertionPoint;
                    for (int j = 0; j < arrList2.Count; j++)//对应的配筋文字
                    {
                        Entity stext = (Entity)arrList2[j];
                        int rotation_s = (int)stext.Rotation;
                        if (rotation_s == rotation)
                        {
                            // With an integer rotation this holds only for 0 and for values of 6
                            // or more. Rotations of 1 to 5 use the rotated rectangles.
                            if(rotation<0.7853981633974483||rotation>5.497787143782138)
                            {
                                if (juxing == "左方")
                                {
                                    // The casts bind before the multiplication. For olc (100.7,
                                    // 50.2) and height 2.5: X = (int)98.2 = 98, Y = 50, Width =
                                    // 2*3 = 6, Height = 2*2 = 4.
                                    rec.X=(int)(olc[0] - height*1);
                                    rec.Y=(int)(olc[1]);
                                    rec.Width = (int)height * 3;
                                    rec.Height = (int)height * 2;
                                        
                                }
                                else if (juxing == "上方")
                                {
                                    rec.X=(int)olc[0];
                                    rec.Y=(int)(olc[1] - height / 2);
                                    rec.Width=(int)height * 2;
                                    rec.Height=(int)height ;
                                }
                                else if (juxing == "下方")
                                {
                                    rec.X=(int)(olc[0] - height * 6);
                                    rec.Y=(int)(olc[1] - height / 2);
                                    rec.Width=(int)( height * 6);
                                    rec.Height=(int)( height );
                                }
                            }
                            else
                            {
                                if (juxing == "左方")
                                {
                                    rec.X=(int)(olc[0] - height * 2);
                                    rec.Y=(int)(olc[1] - height * 1);
                                    rec.Width=(int)height * 2;
                                    rec.Height=(int)height * 3;
                                }
                                else if (juxing == "上方")
                                {
                                    rec.X=(int)(olc[0] - height / 2);
                                    rec.Y=(int)(olc[1]);
                                    rec.Width=(int)( height );
                                    rec.Height=(int)( height * 2);
                                }
                                else if (juxing == "下方")
                                {
                                    rec.X=(int)(olc[0] - height / 2);
                                    rec.Y=(int)(olc[1] - height * 6);
                                    rec.Width=(int)( height );
                                    rec.Height=(int)( height * 6);
                                }
                            }
                            // Contains includes the left and top edges and excludes the right and
                            // bottom ones, and the insertion point is truncated to int first.
                            if (rec.Contains((int)stext.InsertionPoint[0], (int)stext.InsertionPoint[1]))
                            {
                                // "筋" in the template becomes the first text, "档" becomes the
                                // second, and "钢" becomes Φ.
                                string strnew = geshi.Replace("筋",htext.TextString);
                                strnew = strnew.Replace("档", stext.TextString);//合并后新字符串
                                strnew = strnew.Replace("钢", "Φ");//合并后新字符串
                                // "距" keeps the first-list text and deletes the matched one. Any
                                // other leading character keeps the matched text and deletes the
                                // first.
                                if (a == "距")
                                {
                                    htext.TextString = strnew;
                                    stext.Delete();
                                }
                                else
                                {
                                    stext.TextString = strnew;
                                    htext.Delete();
                                }
                                // Removing inside the loop works only because the break follows at
                                // once. A second-list text can be merged at most once, and each
                                // first-list text takes only its first match.
                                arrList2.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Any error for one text is shown, and the loop moves on to the next text.
                    MessageBox.Show(ex.Message);
                }
                // The label is written before the increment, so it shows how many texts were done
                // before this one.
                label1.Text = "共" + progressBar1.Maximum + "根，处理到" + progressBar1.Value;
                progressBar1.Value++;
            }
            label1.Text = "处理结束";
        }

        /// <summary>
        /// Mostly vertical lines give column boundaries in x, and the other lines give row
        /// boundaries in y. Each AcDbText is written into the cell whose boundaries surround its
        /// insertion point. An empty selection returns a table with no columns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Data.DataTable PickTableData()
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            SelectionSet ss = mySelectionSets("T", "");
            int sscount = ss.Count;
            if (sscount > 0)
            {
                BoFang("引擎");

                double maxheight = 0;
                List<string[]> sslist=new List<string[]>();
                for (int i = 0; i < sscount; i++)
                {
                    if (ss[i].ObjectName == "AcDbText")
                    {
                        c_Text = ss[i];
                        string txt = thgjfh(c_Text.TextString, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                        txt=txt.Replace("%%130","+");
                        txt = txt.Replace("差", "/");
                        double[] pt = c_Text.InsertionPoint;
                        // Coordinates are kept as three-decimal strings and parsed back below, so
                        // positions are rounded to 0.001.
                        string[] stemp = { txt, pt[0].ToString("f3"), pt[1].ToString("f3") };
                        sslist.Add(stemp);
                        // Only the first text's height is used, and it is the smallest gap allowed
                        // between two boundaries.
                        if (maxheight == 0) maxheight = c_Text.Height;
                    }
                }
                List<int> xlist = new List<int>();
                List<int> ylist = new List<int>();
                for (int i = 0; i < sscount; i++)
                {
                    if (ss[i].ObjectName == "AcDbLine")
                    {
                        c_Line = ss[i];
                        // A line counts as vertical when |dx| < |dy|. Ties, such as a 45° or
                        // zero-length line, go to the row list.
                        if (Math.Abs(c_Line.StartPoint[0] - c_Line.EndPoint[0]) < Math.Abs(c_Line.StartPoint[1] - c_Line.EndPoint[1]))
                        {
                            xlist.Add((int)c_Line.StartPoint[0]);
                        }
                        else
                        {
                            ylist.Add((int)c_Line.StartPoint[1]);
                        }
                    }
                }
                xlist.Sort();
                // Walking from the end, the lower boundary of each pair closer than maxheight is
                // removed. For example, {0,2,100,103} with maxheight 3.5 becomes {2,103}. Each
                // test uses the boundary that survived, so {0,2,4} with maxheight 3 becomes {0,4}.
                for (int i = (xlist.Count - 2); i >= 0; i--)
                {
                    if ((xlist[i + 1] - xlist[i]) < maxheight)
                    {
                        xlist.RemoveAt(i);
                    }
                }
                ylist.Sort();
                for (int i = (ylist.Count - 2); i >= 0; i--)
                {
                    if ((ylist[i + 1] - ylist[i]) < maxheight)
                    {
                        ylist.RemoveAt(i);
                    }
                }
                // Descending y puts row 0 at the top of the drawing.
                ylist.Reverse();
                // n boundaries give n-1 columns named lie0, lie1 and so on. Fewer than two give
                // none.
                for (int i = 0; i < xlist.Count - 1; i++)
                {
                    dt.Columns.Add("lie" + i);
                }
                for (int i = 0; i < ylist.Count - 1; i++)
                {
                    DataRow dr = dt.NewRow();
                    dt.Rows.Add(dr);
                }
                for (int i = 0; i < sslist.Count; i++)
                {
                    string str = sslist[i][0];
                    double x1 = double.Parse(sslist[i][1]);
                    double y1 = double.Parse(sslist[i][2]);
                    // Row j lies between ylist[j] above and ylist[j+1] below, and the bottom row
                    // is tested first. With ylist {300,200,100}, y=150 goes to row 1 and y=250 to
                    // row 0. y=50 also lands in row 1, while y=350 is dropped.
                    for (int j = ylist.Count - 2; j >= 0; j--)
                    {
                        if (y1 < ylist[j])
                        {
                            // In the same way, a text left of the first boundary falls into column
                            // 0, and a text right of the last boundary is dropped.
                            for (int k = 1; k < xlist.Count; k++)
                            {
                                if (x1 < xlist[k])
                                {
                                    // Content longer than one character gets "/" and the new text
                                    // appended. Empty or one-character content is overwritten.
                                    if (dt.Rows[j][k - 1].ToString().Length > 1)
                                    {
                                        dt.Rows[j][k - 1] = dt.Rows[j][k - 1] + "/" + str;
                                    }
                                    else dt.Rows[j][k - 1] = str;
                                    break;
                                }
                            }
                            // The row loop ends at the first matching row, whether or not a column
                            // was found.
                            break;
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Collects only texts containing "强" after thgjfh and joins them into one string in
        /// reading order. An empty selection, or no matching text, returns "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string shiqulianliangshuju()
        {
            string strre = "";

            SelectionSet ss = mySelectionSets("T", "");
            int sscount = ss.Count;
            if (sscount > 0)
            {
                BoFang("连粱");
                double maxheight = 0;

                System.Data.DataTable dt = new System.Data.DataTable();
                dt.Columns.Add("x1", typeof(string));
                dt.Columns.Add("x2", typeof(double));
                dt.Columns.Add("y2", typeof(double));
                for (int i = 0; i < sscount; i++)
                {
                    if (ss[i].ObjectName == "AcDbText")
                    {
                        c_Text = ss[i];
                        string txt = thgjfh(c_Text.TextString, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                        if(System.Text.RegularExpressions.Regex.IsMatch(txt,"强"))
                        {
                            if (maxheight == 0) maxheight = c_Text.Height;
                            DataRow dr = dt.NewRow();
                            dr["x1"] = txt;
                            double[] pt = c_Text.InsertionPoint;
                            // Positions are rounded to whole units, so texts that differ by less
                            // than 0.5 compare as equal.
                            dr["x2"] = Math.Round(pt[0]);
                            dr["y2"] = Math.Round(pt[1]);
                            dt.Rows.Add(dr);
                        }
                    }
                }
                dt.DefaultView.Sort = "x2 asc";
                // ToTable copies the rows in view order, so vtable can be indexed by x order.
                System.Data.DataTable vtable = dt.DefaultView.ToTable();
                // Where the next text lies within one text height in y, this row's y2 is set to
                // that y value. This happens before the sort by y2 ascending, then x2
                // descending.
                for (int i = vtable.Rows.Count - 2; i >= 0; i--)
                {
                    double y1 = (double)vtable.Rows[i]["y2"];
                    double y2 = (double)vtable.Rows[i + 1]["y2"];
                    if (Math.Abs(y2 - y1) < maxheight)
                    {
                        vtable.Rows[i]["y2"] = y2;
                    }
                }
                vtable.DefaultView.Sort = "y2 asc,x2 desc";
                System.Data.DataTable htable = vtable.DefaultView.ToTable();
                if (htable.Rows.Count == 0) return strre;
                // The last row has the largest y and, within it, the smallest x. The string is
                // built downward from there. For rows A(x=0,y=100), B(x=50,y=100), C(y=80) with
                // maxheight 5, the result is "A+B(C)".
                strre = htable.Rows[htable.Rows.Count - 1]["x1"].ToString();
                for (int i = htable.Rows.Count - 2; i >= 0; i--)
                {
                    double y1 = (double)htable.Rows[i]["y2"];
                    double y2 = (double)htable.Rows[i + 1]["y2"];
                    // A drop of more than one text height wraps the text in parentheses. A drop of
                    // exactly maxheight or less joins it with "+".
                    if ((y2 - y1) > maxheight)
                    {
                        strre = strre + "(" + htable.Rows[i]["x1"].ToString() + ")";
                    }
                    else
                    {
                        strre = strre + "+" + htable.Rows[i]["x1"].ToString();
                    }
                }
            }
            return strre;
        }

        /// <summary>
        /// Fills five slots. Slots 0 to 2 take up to three selected entities in selection order,
        /// and slots 3 and 4 take two rounded sums. Slots with no entity stay "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] shiquchengtaishuju()
        {
            string[] zt = new string[] {"", "", "", "", "" };
            BoFang("引擎");
            SelectionSet ss = mySelectionSets("C", "");
            int sscount = ss.Count;
            string[] zm = new string[2];
            for (int i = 0; i < Math.Min(sscount, 3); i++)
            {
                string zd = "";
                if (ss[i].ObjectName == "AcDbMLeader")
                {
                    Entity sx = ss[i];
                    string[] fgf = sx.TextString.Split(';');
                    // For an MLeader only the part after the last ';' is kept, and it is not
                    // trimmed. Text without ';' is kept whole.
                    zd = fgf[fgf.Length - 1];
                }
                else
                {
                    c_Text = ss[i];
                    zd = c_Text.TextString.Trim();
                }
                // Slot 0 keeps its raw text. Later slots go through thgjfh and then gs_gg_jj.
                if (i > 0)
                {
                    zd = thgjfh(zd, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                    zd = gs_gg_jj(zd);
                }
                zt[i] = zd;
            }

            BoFang("筋");
            ss = mySelectionSets("HB325&`C,325-&`C", "");
            int xglj = 0;
            for (int i = 0; i < ss.Count; i++)
            {
                // Each value is rounded before it is added, and Math.Round rounds halves to even.
                // For example, 2.5 and 3.5 give 2 + 4 = 6.
                xglj = xglj + (int)Math.Round(GetNumeric(ss[i]));
            }
            zt[3] = xglj + "";
            BoFang("筋");
            ss = mySelectionSets("HRB400&`C,400&`C", "");
            int rebiensy = 0;
            for (int i = 0; i < ss.Count; i++)
            {
                rebiensy = rebiensy + (int)Math.Round(GetNumeric(ss[i]));
            }
            zt[4] = rebiensy + "";
            return zt;

        }

        /// <summary>
        /// Follows the same pattern as shiquchengtaishuju, but with up to six text slots, 0 to 5.
        /// Slots 6 and 7 hold the same two sums, and slot 8 holds a third sum over the "M"
        /// selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] shiquerzhuangchengtaishuju()
        {
            string[] zt = new string[] {"", "", "", "", "", "", "", "", "" };
            BoFang("引擎");
            SelectionSet ss = mySelectionSets("C", "");
            int sscount = ss.Count;
            string[] zm = new string[2];
            for (int i = 0; i < Math.Min(sscount, 6); i++)
            {
                string zd = "";
                if (ss[i].ObjectName == "AcDbMLeader")
                {
                    Entity sx = ss[i];
                    string[] fgf = sx.TextString.Split(';');
                    zd = fgf[fgf.Length - 1];
                }
                else
                {
                    c_Text = ss[i];
                    zd = c_Text.TextString.Trim();
                }
                if (i > 0)
                {
                    zd = thgjfh(zd, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                    zd = gs_gg_jj(zd);
                }
                zt[i] = zd;
            }

            BoFang("筋");
            ss = mySelectionSets("HB325&`C,325-&`C", "");
            int xglj = 0;
            for (int i = 0; i < ss.Count; i++)
            {
                xglj = xglj + (int)Math.Round(GetNumeric(ss[i]));
            }
            zt[6] = xglj + "";
            BoFang("筋");
            ss = mySelectionSets("HRB400&`C,400&`C", "");
            int rebiensy = 0;
            for (int i = 0; i < ss.Count; i++)
            {
                rebiensy = rebiensy + (int)Math.Round(GetNumeric(ss[i]));
            }
            zt[7] = rebiensy + "";

            // This third sum is made after its own BoFang call and selection, and uses the same
            // rounding per entity.
            BoFang("脚钉");
            ss = mySelectionSets("M", "");
            int jiaoding = 0;
            for (int i = 0; i < ss.Count; i++)
            {
                jiaoding = jiaoding + (int)Math.Round(GetNumeric(ss[i]));
            }
            zt[8] = jiaoding + "";
            return zt;

        }

        /// <summary>
        /// Reads a label with PickText and rebuilds it as grade, diameter, "@" and spacing. If the
        /// label is missing, the user is prompted for the value. A short label that does not parse
        /// is looked up in has_zdybh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string PickFloorReinforcingBars(string info, string wzmpj, Hashtable has_zdybh)
        {

            string strre = "";
            string str_ym = PickText(info, GlobalSetup.sqhwzys);
            if (string.IsNullOrEmpty(str_ym))
            {
                strre = PromptInputString("配筋图上未找到 " + wzmpj + " 标注，请插入标注符号后再次选取图上配筋信息标注开始点！", wzmpj);
            }
            else
            {
                str_ym = thgjfh(str_ym, GlobalSetup.yjgfh, GlobalSetup.ejgfh, GlobalSetup.sjgfh, GlobalSetup.sijgfh);
                // The label must have 4 to 15 characters after the steel-grade prefix, a diameter
                // and a spacing with anything but digits between, to be rebuilt as
                // "grade diameter@spacing".
                string regstr=@"^(?<s3>-?HRB?B?[235]?\d25)(?=.{4,15}$)(?<s4>\d+)\D+(?<s2>\d+)$";
                // For example, "HB32512-150" gives s3 "HB325", s4 "12" and s2 "150", so the result
                // is "HB32512@150". A label that does not match leaves strre empty.
                if (Regex.IsMatch(str_ym, regstr))
                {
                    Match ma = Regex.Match(str_ym, regstr);
                    strre = ma.Groups["s3"].Value + ma.Groups["s4"].Value + "@" + ma.Groups["s2"].Value;
                }
            }
            // The lookup is tried only when nothing was built and the label has 1 to 5 characters.
            if (strre == "" && str_ym.Length > 0 && str_ym.Length < 6)
            {
                try
                {
                    // A missing key makes the Hashtable indexer return null, so ToString throws
                    // and the catch prompts the user instead.
                    strre = has_zdybh[str_ym].ToString();
                }
                catch
                {
                    strre = PromptInputString("配筋图上标注未找到匹配钢筋，请生成钢筋线后再次选取" + wzmpj, wzmpj);
                }
            }
            return strre;

        }

        /// <summary>
        /// Each result item is an ArrayList of two entries: six XData strings and the polyline's
        /// coordinates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList PickReinforcingBarsData(int color)
        {
            ArrayList arrre = new ArrayList();
            BoFang("引擎");
            SelectionSet ss = mySelectionSets("p", "");
            for (int i = 0; i < ss.Count; i++)
            {
                c_PLine = ss[i];
                List<object> xd = (List<object>)c_PLine.GetXData("CAST");
                // The "CAST" XData must hold at least six entries, all of them strings. Otherwise
                // the cast or the index throws, and nothing here catches it.
                string[] xma = { (string)xd[0], (string)xd[1], (string)xd[2], (string)xd[3], (string)xd[4],(string)xd[5]};
                double[] a = c_PLine.Coordinates;
                // Each polyline read is also given the passed color.
                c_PLine.Color = color;
                ArrayList it = new ArrayList();
                it.Add(xma);
                it.Add(a);
                arrre.Add(it);
            }
            return arrre;
        }

        /// <summary>
        /// Returns [xx, yy], the thinned x positions of near-vertical lines and the y positions of
        /// the other lines on layer tc. It adds extra positions when only two or three remain. An
        /// empty layer returns an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList shuangxiangbanzhizuoxian(string tc, int gldyxt)
        {
            ArrayList details = new ArrayList();
            // Any exception, such as x[0] on a layer with no vertical lines, is swallowed, and
            // details is returned with whatever was added so far.
            try
            {
                List<double> x = new List<double>();
                List<double> y = new List<double>();
                BoFang("引擎");
                SelectionSet ss = mySelectionSets("LAYER", tc);
                int sscount = ss.Count;
                if (sscount > 0)
                {
                    BoFang("筋");
                    double fjz;
                    for (int i = 0; i < sscount; i++)
                    {
                        if (ss[i].ObjectName == "AcDbLine")
                        {
                            c_Line = ss[i];
                            // Folding the angle into [0, π] ignores direction. The window 1.5 to
                            // 1.6 surrounds π/2 ≈ 1.5708.
                            fjz = c_Line.Angle > Math.PI ? c_Line.Angle - Math.PI : c_Line.Angle;
                            if (fjz > 1.5 && fjz < 1.6)
                            {
                                x.Add(c_Line.StartPoint[0]);
                            }
                            else
                            {
                                y.Add(c_Line.StartPoint[1]);
                            }
                        }
                    }
                    x.Sort();
                    y.Sort();
                    List<double> xx = new List<double>();
                    xx.Add(x[0]);
                    for (int i = 1; i < x.Count; i++)
                    {
                        // A value is kept only if it lies more than gldyxt past the last kept
                        // value, not the previous raw one. With {0,50,120,400} and gldyxt 100, the
                        // kept values are {0,120,400}.
                        if (x[i] > (xx[xx.Count - 1] + gldyxt))
                        {
                            xx.Add(x[i]);
                        }
                    }
                    // Lists of one value, or of four or more, are left as they are.
                    if (xx.Count < 4 && xx.Count > 1)
                    {
                        // {0,1000} becomes {0,900,1000} and then {0,100,900,1000}. The second
                        // insert still uses xx[0]. Two values 300 or less apart stay as two.
                        if (xx.Count == 2 && xx[1] - xx[0] > 300)
                        {
                            xx.Insert(1, xx[1] - 100);
                            xx.Insert(1, xx[0] + 100);
                        }
                        else if (xx.Count == 3)
                        {
                            // A new value goes 100 inside the wider gap. {0,120,400} has gaps of
                            // 120 and 280, so 300 is inserted to give {0,120,300,400}.
                            if ((xx[1] - xx[0]) > (xx[2] - xx[1]))
                            {
                                xx.Insert(1, xx[0] + 100);
                            }
                            else
                            {
                                xx.Insert(2, xx[2] - 100);
                            }
                        }
                        
                    }
                    details.Add(xx);
                    List<double> yy = new List<double>();
                    // The y list is thinned and filled out by the same rules as the x list.
                    yy.Add(y[0]);
                    for (int i = 1; i < y.Count; i++)
                    {
                        if (y[i] > (yy[yy.Count - 1] + gldyxt))
                        {
                            yy.Add(y[i]);
                        }
                    }
                    if (yy.Count < 4 && yy.Count > 1)
                    {
                        if (yy.Count == 2 && yy[1] - yy[0] > 300)
                        {
                            yy.Insert(1, yy[1] - 100);
                            yy.Insert(1, yy[0] + 100);
                        }
                        else if (yy.Count == 3)
                        {
                            if ((yy[1] - yy[0]) > (yy[2] - yy[1]))
                            {
                                yy.Insert(1, yy[0] + 100);
                            }
                            else
                            {
                                yy.Insert(2, yy[2] - 100);
                            }
                        }
                    }
                    details.Add(yy);
                }
            }
            catch
            {

            }
            return details;
        }

    }
}
