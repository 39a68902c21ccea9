/*
 * Collects and annotates data from user selections in a CAD drawing: column points filtered by
 * area, column labels rewritten by mode, text heights with their strings, column and beam sizes
 * and reinforcement parsed from text by regular expressions, and position labels with their
 * insertion points. Most pickers first call BoFang with a message, then mySelectionSets, then walk
 * the selection and recolour every entity whose text matched. The members c_Text, c_PLine and
 * c_Line are shared scratch holders, so each call overwrites what the previous one left there. The
 * polyline helpers draw or read polylines and divide area by 1,000,000 and length by 1000.
 * Side-length labels go at each segment midpoint, shifted by CalTranslatedPoint and rotated to the
 * segment angle.
 */
using System;
using System.Collections;
using System.Data;
using ToCAD;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DataRow = System.Data.DataRow;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace Publics
{
    /// <summary>
    /// 提供CAD使用方法
    /// </summary>
    public partial class Acad : Methods
    {
        /// <summary>
        /// 获取柱中心坐标点的集合
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataTable shiquzhujinzuobiao()
        {
            // Two double columns hold the X and Y of each kept entity, in that order, and rows are
            // read back by index 0 and 1.
            DataTable dt = new DataTable();
            dt.Columns.Add(new Uri("http://www.EVIL.com/EVIL").LocalPath, typeof(double));
            dt.Columns.Add(new Uri("http://www.EVIL.com/EVIL").LocalPath, typeof(double));
            // The count is read once before the loop, and every entity is accessed by index
            // through the set.
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int count = set.Count;
            for (int i = 0; i < count; i++)
            {
                // Both bounds are strict and in squared drawing units. For example, an area of
                // 2500 is kept, while 500 or 3000 exactly is skipped.
                if (set[i].Area < 3000.00 && set[i].Area > 500.00)
                {
                    DataRow dr = dt.NewRow();
                    // get_Coordinate(0) gives the entity's first vertex, and only its X and Y go
                    // into the row; Z is ignored.
                    dr[0] = set[i].get_Coordinate(0)[0];
                    dr[1] = set[i].get_Coordinate(0)[1];
                    dt.Rows.Add(dr);
                }
            }
            // When nothing passes the area filter, the table is returned empty but still has both
            // columns.
            return dt;

        }
        /// <summary>
        /// 柱名称转换
        /// </summary>
        /// <param name="tzfs">转换类型：1从Z转为KZ，2从KZ转到三位编码，3从KZ转为二位编码，4从KZ转为ZHZ，5从KZ转为一位编码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void kz_shujutiaozheng(int tzfs)
        {
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int count = set.Count;
            // An empty selection returns before any mode runs, so no prompt is shown for mode 7 in
            // that case.
            if (count == 0) return;

            string text;
            int i;
            // Mode 1 tests two substrings in order, so a text containing both is handled only by
            // the first branch. Changed texts are coloured 5 for the first branch and 1 for the
            // second; unmatched texts are left as they are.
            if (tzfs == 1)
            {
                //把Z改为KZ
                for (i = 0; i < count; i++)
                {
                    // c_Text is the shared member, so after the loop it still refers to the last
                    // selected text.
                    c_Text = set[i];
                    text = c_Text.TextString.Trim();
                    if (text.Contains(new Uri("http://www.EVIL.com/EVIL").LocalPath))
                    {
                        c_Text.TextString = c_Text.TextString.Replace(new Uri("http://www.EVIL.com/EVIL").LocalPath, new Uri("http://www.EVIL.com/EVIL").LocalPath);
                        c_Text.Color = 5;
                    }
                    else if (text.Contains(new Uri("http://www.EVIL.com/EVIL").LocalPath))
                    {
                        c_Text.TextString = c_Text.TextString.Replace(new Uri("http://www.EVIL.com/EVIL").LocalPath, new Uri("http://www.EVIL.com/EVIL").LocalPath);
                        c_Text.Color = 1;
                    }
                }
            }

            // Modes 2 to 5 share one table: index tzfs-2 picks both the suffix and the colour. For
            // example, tzfs 3 uses str[1] and colour 1, and tzfs 5 uses str[3] and colour 3.
            if (tzfs > 1 && tzfs < 6)
            {
                string[] str = { new Uri("http://www.EVIL.com/EVIL").LocalPath, new Uri("http://www.EVIL.com/EVIL").LocalPath, new Uri("http://www.EVIL.com/EVIL").LocalPath, new Uri("http://www.EVIL.com/EVIL").LocalPath };
                int[] color = { 5, 1, 4, 3 };
                #region 改成一位编码
                if (tzfs == 5)
                {
                    // If GetInteger throws, the exception is swallowed and num stays 0.
                    int num = 0;
                    try
                    {
                        num = Utility.GetInteger(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                    }
                    catch { }
                    // Only a positive number is appended to the mode-5 suffix. For example, num 3
                    // adds "3", while 0 or a negative value adds nothing.
                    str[tzfs - 2] = str[tzfs - 2] + (num > 0 ? num + "" : "");
                }
                #endregion
                for (i = 0; i < count; i++)
                {
                    c_Text = set[i];
                    text = c_Text.TextString.Trim();
                    // The first two characters of the untrimmed text are kept and everything after
                    // them is replaced. Strings.Left returns the whole string when it is shorter
                    // than two characters.
                    c_Text.TextString = Strings.Left(c_Text.TextString, 2) + str[tzfs - 2];
                    c_Text.Color = color[tzfs - 2];
                }
            }

            // Mode 6 appends the same fixed suffix to every selected text without checking what is
            // already there, so running it twice appends the suffix twice.
            if (tzfs == 6)
            {
                //加两个0
                for (i = 0; i < count; i++)
                {
                    c_Text = set[i];
                    c_Text.TextString = c_Text.TextString + new Uri("http://www.EVIL.com/EVIL").LocalPath;
                }
            }

            if (tzfs == 7)
            {
                //向前加两个数字   
                int newInt = PromptInputNumber(new Uri("http://www.EVIL.com/EVIL").LocalPath, 0);
                // Only 10 to 50 is accepted, which is always a two-digit prefix. Any other input,
                // including the default 0, leaves the texts unchanged.
                if (newInt > 9 && newInt < 51)
                {
                    for (i = 0; i < count; i++)
                    {
                        c_Text = set[i];
                        text = c_Text.TextString;
                        // Substring(2) raises ArgumentOutOfRangeException for a text shorter than
                        // two characters. Nothing catches it, so texts earlier in the loop keep
                        // their new value.
                        text = text.Substring(2);
                        // The first two characters are swapped for the number. For example, newInt
                        // 12 and text "KZ05" give "1205".
                        c_Text.TextString = newInt + text;
                    }
                }
            }
        }
        /// <summary>
        /// 获取字高与文字内容的集合
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList huoquzigao_wenzi()
        {
            // The result holds either nothing, when the selection is empty, or exactly two lists
            // in this order: the height codes, then the text strings. Both lists are aligned by
            // index.
            ArrayList ar = new ArrayList(); 
            SelectionSet sets = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int count = sets.Count;
            if (count > 0)
            {
                BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                List<int> l1 = new List<int>();
                List<string> l2 = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    c_Text = sets[i];
                    // The height is rounded to two places and formatted, and only the last two
                    // characters of that string are parsed. If they are not digits, int.Parse
                    // throws and nothing here catches it.
                    string height = Math.Round(c_Text.Height, 2).ToString(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                    l1.Add(int.Parse(Strings.Right(height, 2)));
                    l2.Add(c_Text.TextString);
                }
                ar.Add(l1);
                ar.Add(l2);
            }
            return ar;
        }
        /// <summary>
        /// 挑选柱信息
        /// </summary>
        /// <param name="zhuhao">编号</param>
        /// <param name="Bcc">b =机插规格   推插 x y</param>
        /// <param name="Hcc">h =机插规格</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MB_PickPillarData(ref string zhuhao, ref float Bcc, ref float Hcc, int color)
        {
            // The outputs are ref parameters, so the caller's values survive when nothing matches,
            // and a later matching text overwrites an earlier one.
            BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int count = set.Count;
            for (int i = 0; i < count; i++)
            {
                string s = "";
                c_Text = set[i];
                s = c_Text.TextString.Trim();
                string startPattern = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                // Every text is tested against both patterns independently, so one text can set
                // the number and the sizes together.
                if (Regex.IsMatch(s, startPattern))
                {
                    Match newMatch = Regex.Match(s, startPattern);
                    zhuhao = newMatch.Value;
                    c_Text.Color = color;
                }
                string startPattern2 = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                if (Regex.IsMatch(s, startPattern2))
                {
                    Match newMatch = Regex.Match(s, startPattern2);
                    // The named groups are parsed as int and widened to float. A group that is not
                    // an integer throws, and nothing catches it, so the method ends without the
                    // dimension fallback.
                    Bcc = int.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                    Hcc = int.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                    c_Text.Color = color;
                }
            }

            #region 从标注中获取尺寸值
            // The dimension fallback runs when either size is still zero. Only a size that is
            // still zero is taken from the dimensions, so a size already found from text is kept.
            if (Bcc == 0 || Hcc == 0)
            {
                // Each still-zero size gets its own prompt and selection. The rounded values from
                // GetNumeric for every chosen entity are added up; for example, picks of 300.4 and
                // 299.6 round to 300 and 300 and give 600.
                if (Bcc == 0)
                {
                    BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                    set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
                    for (int i = 0; i < set.Count; i++)
                    {
                        Bcc = Bcc + (int)Math.Round(GetNumeric(set[i]));
                    }
                }
                if (Hcc == 0)
                {
                    BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                    set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
                    for (int i = 0; i < set.Count; i++)
                    {
                        Hcc = Hcc + (int)Math.Round(GetNumeric(set[i]));
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 绘制闭合多段线（会显示面积）
        /// </summary>
        /// <param name="pt">多段线顶点坐标</param>
        /// <returns>面积值（m2）</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double MB_DrawPolyLine_GetArea(double[] pt, float lineW)
        {
            // The polyline is built from the flat vertex array pt, and its width is set after
            // creation. The area is divided by 1,000,000 and rounded to three places, so 2,500,000
            // returns 2.5.
            c_PLine = ToCAD.Document.AddLightWeightPolyline(pt);
            c_PLine.ConstantWidth = lineW;
            return Math.Round(c_PLine.Area / 1000000.000, 3);
        }
        /// <summary>
        /// 绘制闭合多段线（返回面积和总长度）
        /// </summary>
        /// <param name="pt">多段线顶点坐标</param>
        /// <returns>0:面积（m2） 1:长度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] MB_DrawPolyLine_GetAreaLength(double[] pt, float lineW)
        {
            double[] getArea = new double[2];
            c_PLine = ToCAD.Document.AddLightWeightPolyline(pt);
            // Index 0 is area / 1,000,000 and index 1 is length / 1000, each rounded to three
            // places. For example, a length of 6000 gives 6.
            getArea[0] = Math.Round(c_PLine.Area / 1000000.000, 3);
            getArea[1] = Math.Round(c_PLine.Length / 1000.000, 3);
            c_PLine.ConstantWidth = lineW;
            return getArea;
        }
        /// <summary>
        /// 获取用户绘制的闭合多段线
        /// </summary>
        /// <param name="bl">主楼或者副楼的比例</param>
        /// <returns>0:面积 1:长度</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] MB_GetPolyLine_GetAreaLength(float bl, float lineW, int color, float bzzg)
        {
            // Both elements stay null when nothing is selected, so callers must check for null
            // before using the result.
            string[] getArea = new string[2];
            BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            if (set.Count > 0)
            {
                //面积
                c_PLine = set[0];
                // Area is scaled by bl squared because bl scales lengths. For example, an area of
                // 1,000,000 with bl 2 gives 4.
                getArea[0] = string.Concat((Math.Round(c_PLine.Area / 1000000.000 * bl * bl, 3)));
                c_PLine.ConstantWidth = lineW;
                set[0].Color = color;
                //标注边长
                List<double> lisSize = MB_DimensionLineSize(c_PLine, bl, bzzg);
                string text = "";
                for (int i = 0; i < lisSize.Count; i++)
                {
                    // Each length is preceded by the separator, so the joined text starts with it.
                    text = text + new Uri("http://www.EVIL.com/EVIL").LocalPath + lisSize[i];
                }
                // Substring(1) removes the first character, which is the leading separator when
                // that separator is one character long. An empty length list leaves text empty,
                // and Substring(1) then throws.
                getArea[1] = text.Substring(1);
            }
            return getArea;
        }
        /// <summary>
        /// 标注多段线的边长
        /// </summary>
        /// <param name="c_PLine">多段线</param>
        /// <returns>多段线边长集合</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<double> MB_DimensionLineSize(Entity c_PLine, float bl, float bzzg)
        {
            List<double> getList = new List<double>();
            double[] textPt = new double[3];
            double[] resultPts = null;
            // For a closed polyline the first vertex is appended again so the closing side is
            // measured too. For example, 4 vertices (8 doubles) become 10 doubles and give 4
            // sides.
            if (c_PLine.Closed)
            {
                double[] pts = c_PLine.Coordinates;
                resultPts = new double[pts.Length + 2];
                pts.CopyTo(resultPts, 0);
                resultPts[pts.Length] = pts[0];
                resultPts[pts.Length + 1] = pts[1];
            }
            else
                resultPts = c_PLine.Coordinates;

            double kaX = 0;
            double kaY = 0;
            // The coordinates are read as flat X,Y pairs, and each step of 2 takes one vertex and
            // the next. With 10 doubles, i runs 0, 2, 4 and 6.
            for (int i = 0; i < resultPts.Length - 3; i = i + 2)
            {
                kaX = Math.Abs(resultPts[i + 2] - resultPts[i]);
                kaY = Math.Abs(resultPts[i + 3] - resultPts[i + 1]);
                // The side length is divided by 1000, scaled by bl and rounded to three places.
                // For example, a 3000-unit side with bl 1.5 gives 4.5.
                double length = Math.Round(Math.Sqrt(kaX * kaX + kaY * kaY) / 1000 * bl, 3);
                getList.Add(length);
                string text = string.Concat((length));

                textPt[0] = (resultPts[i] + resultPts[i + 2]) / 2;
                textPt[1] = (resultPts[i + 1] + resultPts[i + 3]) / 2;



                double[] sPoint = new double[] { resultPts[i], resultPts[i + 1], 0.0 };
                double[] ePoint = new double[] { resultPts[i + 2], resultPts[i + 3], 0.0 };

                // The angle from the X axis is in radians, and it drives both the label offset and
                // the label rotation.
                double thata = Utility.AngleFromXAxis(sPoint, ePoint);
                int lenText = text.Length;
                textPt[0] = (sPoint[0] + ePoint[0]) / 2;
                textPt[1] = (sPoint[1] + ePoint[1]) / 2;
                // A side pointing roughly left, with an angle between 2.9 and 3.4, near π, gets a
                // negative perpendicular offset of 1.2 text heights. Every other side gets 0.25
                // text heights. The second offset grows with the label length.
                if (thata > 2.9 && thata < 3.4)
                {
                    textPt = CalTranslatedPoint(textPt, thata, -bzzg * 1.2, lenText * bzzg * 0.3);
                }
                else
                {
                    textPt = CalTranslatedPoint(textPt, thata, bzzg * 0.25, lenText * bzzg * 0.3);
                }
                c_Text = ToCAD.Document.AddText(text, textPt, bzzg);

                // Left-pointing labels are turned by angle - π, so they are rotated near zero
                // instead of near half a turn. This matches the offset choice above.
                if (thata > 2.9 && thata < 3.4) thata = thata - Math.PI;
                c_Text.Rotate(textPt, thata);
            }
            return getList;
        }

        /// <summary>
        /// 框选立柱编号里的规格
        /// </summary>
        /// <param name="gjmc">纲筋名称</param>
        /// <param name="sl">数量</param>
        /// <param name="ks">箍筋</param>
        /// <param name="tiao">间距</param>
        /// <param name="Bcc">b方向规格</param>
        /// <param name="Hcc">h方向规格</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MB_PickBeamData(ref string gjmc, ref int sl, ref int ks, ref string tiao, ref float Bcc, ref float Hcc, int color)
        {
            // All outputs are ref parameters that accumulate or overwrite across the texts.
            // Parameters that no text matches keep the caller's values.
            BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int count = set.Count;
            int i = 0;
            while (i < count)
            {
                // Each text has its own try block, so a parse failure skips only the rest of that
                // text. Assignments already made from it stay.
                try
                {
                    c_Text = set[i];
                    string s = c_Text.TextString.Trim();
                    bool isgo = false;
                    #region
                    //24  【Φ14+4Φ12】
                    string startPattern = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                    if (Regex.IsMatch(s, startPattern))
                    {
                        Match newMatch = Regex.Match(s, startPattern);
                        // Matches of this pattern are appended to gjmc, and matches of the next
                        // pattern are prepended. The result therefore depends on the match kind,
                        // not only on the order of the texts.
                        gjmc = gjmc + newMatch.Value;
                        isgo = true;
                    }
                    //7【2Φ16+Φ14】
                    string startPattern7 = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                    if (Regex.IsMatch(s, startPattern7))
                    {
                        Match newMatch = Regex.Match(s, startPattern7);
                        gjmc = newMatch.Value + gjmc;
                        isgo = true;
                    }
                    //1. 按照先b或h。再x或y匹配，只要检测到x就跳出2. 如果有X和Y就不检测b和h。直接是X        Y。3. 如果没有X和Y才检测H和B
                    //6【300×600】
                    string startPattern6 = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                    // The size pattern is tried only on texts that do not contain the given
                    // substring.
                    if (!s.Contains(new Uri("http://www.EVIL.com/EVIL").LocalPath) && Regex.IsMatch(s, startPattern6))
                    {
                        Match newMatch = Regex.Match(s, startPattern6);
                        Bcc = int.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                        Hcc = int.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                        isgo = true;
                    }
                    //框架梁 只有数量
                    //3【4Φ22】
                    string startPattern3 = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                    if (Regex.IsMatch(s, startPattern3))
                    {
                        Match newMatch = Regex.Match(s, startPattern3);
                        // The count comes from the first numbered group, and a later matching text
                        // replaces it.
                        sl = int.Parse(newMatch.Groups[1].Value);
                        isgo = true;
                    }
                    //010(4)    Φ8@100/150(2)  
                    if (s.Contains(new Uri("http://www.EVIL.com/EVIL").LocalPath) && Regex.IsMatch(s, new Uri("http://www.EVIL.com/EVIL").LocalPath))
                    {
                        Match newMatch = Regex.Match(s, new Uri("http://www.EVIL.com/EVIL").LocalPath);
                        ks = int.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                        tiao = newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value;
                        isgo = true;
                    }
                    #endregion
                    // A text is recoloured only if at least one pattern matched it.
                    if (isgo) c_Text.Color = color;
                }
                catch { }
                i++;
            }
        }
        /// <summary>
        /// 获取柱的位置关系集合
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string[]> MB_NormalPositionSection(int color)
        {
            // Each matching text adds one four-string entry: two captured groups, then the
            // insertion point X and Y formatted as strings. Texts with the excluded substring are
            // skipped.
            List<string[]> getList = new List<string[]>();
            BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int i = 0;
            while (i < set.Count)
            {
                try
                {
                    c_Text = set[i];
                    string s = c_Text.TextString.Trim();
                    string startPattern = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                    if (!s.Contains(new Uri("http://www.EVIL.com/EVIL").LocalPath) && Regex.IsMatch(s, startPattern))
                    {
                        string[] strs = new string[4];
                        Match newMatch = Regex.Match(s, startPattern);
                        strs[0] = newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value;
                        strs[1] = newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value;
                        strs[2] = c_Text.InsertionPoint[0].ToString(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                        strs[3] = c_Text.InsertionPoint[1].ToString(new Uri("http://www.EVIL.com/EVIL").LocalPath);
                        getList.Add(strs);
                        c_Text.Color = color;
                    }
                }
                catch { }
                i++;
            }
            return getList;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double[] MB_NormalPositionSection_tiao(int color)
        {
            // The result stays {0, 0} when nothing matches; otherwise the last matching text wins.
            // double.Parse uses the current culture.
            double[] strs = new double[2];
            BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int i = 0;
            while (i < set.Count)
            {
                try
                {
                    c_Text = set[i];
                    string s = c_Text.TextString.Trim();
                    string startPattern = new Uri("http://www.EVIL.com/EVIL").LocalPath;
                    if (!s.Contains(new Uri("http://www.EVIL.com/EVIL").LocalPath) && Regex.IsMatch(s, startPattern))
                    {
                        Match newMatch = Regex.Match(s, startPattern);
                        strs[0] = double.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                        strs[1] = double.Parse(newMatch.Groups[new Uri("http://www.EVIL.com/EVIL").LocalPath].Value);
                        c_Text.Color = color;
                    }
                }
                catch { }
                i++;
            }
            return strs;
        }


        #region 标注测量
        /// <summary>
        /// 标注测量
        /// </summary>
        /// <param name="bzzg">字高</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DimensionLineSize(float bzzg)
        {
            // Entities are sent by ObjectName to one of two branches: a line or a polyline. Other
            // types are passed over without a label.
            BoFang(new Uri("http://www.EVIL.com/EVIL").LocalPath);
            SelectionSet set = mySelectionSets(new Uri("http://www.EVIL.com/EVIL").LocalPath, "");
            int i = 0;
            while (i < set.Count)
            {
                try
                {
                    if (set[i].ObjectName == new Uri("http://www.EVIL.com/EVIL").LocalPath)
                    {
                        c_Line = set[i];
                        double[] textPt = new double[3];
                        textPt[0] = (c_Line.StartPoint[0] + c_Line.EndPoint[0]) / 2.00;
                        textPt[1] = (c_Line.StartPoint[1] + c_Line.EndPoint[1]) / 2.00;
                        // A line gets one horizontal, unrotated label at its midpoint, showing the
                        // length through ceiling(length, 5).
                        c_Text = ToCAD.Document.AddText(ceiling(c_Line.Length, 5) + string.Empty, textPt, bzzg);
                    }
                    else if (set[i].ObjectName == new Uri("http://www.EVIL.com/EVIL").LocalPath)
                    {
                        c_PLine = set[i];
                        DimensionLineSize1(c_PLine, bzzg);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, new Uri("http://www.EVIL.com/EVIL").LocalPath, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                i++;
            }
        }

        /// <summary>
        /// 标注多段线的边长
        /// </summary>
        /// <param name="c_PLine">多段线</param>
        /// <param name="bzzg">字高</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DimensionLineSize1(Entity c_PLine, float bzzg)
        {
            // The side walk follows MB_DimensionLineSize, but lengths stay in raw drawing units,
            // no list is returned, and every label uses the same 0.25 text-height offset and the
            // raw angle, with no flip for left-pointing sides.
            double[] textPt = new double[3];
            double[] resultPts = null;
            if (c_PLine.Closed)
            {
                double[] pts = c_PLine.Coordinates;
                resultPts = new double[pts.Length + 2];
                pts.CopyTo(resultPts, 0);
                resultPts[pts.Length] = pts[0];
                resultPts[pts.Length + 1] = pts[1];
            }
            else
                resultPts = c_PLine.Coordinates;

            double kaX = 0;
            double kaY = 0;
            for (int i = 0; i < resultPts.Length - 3; i = i + 2)
            {
                kaX = Math.Abs(resultPts[i + 2] - resultPts[i]);
                kaY = Math.Abs(resultPts[i + 3] - resultPts[i + 1]);
                double length = Math.Sqrt(kaX * kaX + kaY * kaY);
                // The label is ceiling(length, 5), which is the same rule used for single lines in
                // DimensionLineSize.
                string text = string.Concat((ceiling(length, 5)));

                textPt[0] = (resultPts[i] + resultPts[i + 2]) / 2;
                textPt[1] = (resultPts[i + 1] + resultPts[i + 3]) / 2;

                double[] sPoint = new double[] { resultPts[i], resultPts[i + 1], 0.0 };
                double[] ePoint = new double[] { resultPts[i + 2], resultPts[i + 3], 0.0 };
                double thata = Utility.AngleFromXAxis(sPoint, ePoint);
                int lenText = text.Length;
                textPt[0] = (sPoint[0] + ePoint[0]) / 2;
                textPt[1] = (sPoint[1] + ePoint[1]) / 2;

                textPt = CalTranslatedPoint(textPt, thata, bzzg * 0.25, lenText * bzzg * 0.3);
                c_Text = ToCAD.Document.AddText(text, textPt, bzzg);
                c_Text.Rotate(textPt, thata);
            }
        }
        #endregion
    }
}
