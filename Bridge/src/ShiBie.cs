/*
 * Breaks drawing entities into straight BaseLine segments, bulged Polyline pieces and a
 * BaseTxtArray of texts, then uses them either to rebuild detail tables or to group connected line
 * work with nearby texts and leader lines. The constructors fill the shared lists through
 * decomposeLine. NewStart removes parallel duplicates, picks texts that match
 * ComTable.JianTuTitle, and asks mGetTableEntity to build a TableEntity from the row and column
 * lines around each one, taking the consumed lines out of the shared line list. XianBianJin
 * instead merges line and acData into polylines with mMergeLine, binds texts and leader lines, and
 * adds MultiLines to the editor. Both entry points mutate the shared fields, so a second call sees
 * what the first one left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Snow;
using Grand;
using System.Windows.Forms;

namespace Bridge
{
    /// <summary>
    /// 把图元分解为基本元素
    /// </summary>
    class ShiBie
    {
        /// <summary>
        /// Texts found among the text entities; searched by position for table cells, titles and
        /// labels.
        /// </summary>
        private BaseTxtArray txtArray;
        /// <summary>
        /// Pieces with a non-zero bulge from decomposition; XianBianJin replaces this list with the
        /// merged polylines.
        /// </summary>
        private List<Polyline> acData;
        /// <summary>
        /// Straight segments of the main drawing; table building removes every line it uses, so
        /// later title searches cannot reuse them.
        /// </summary>
        private List<BaseLine> line;
        /// <summary>
        /// Segments from the separate tableLines input, filled only by the three-argument
        /// constructor and used as leader-line candidates in XianBianJin.
        /// </summary>
        private List<BaseLine> tableLine;

        /// <summary>
        /// 管线图简易方式初始化基本元素
        /// </summary>
        /// <param name="TxtEnts"></param>
        /// <param name="LineEnts"></param>
        public ShiBie(IList<Entity> TxtEnts, IList<Entity> LineEnts)
        {
            txtArray = new BaseTxtArray();
            acData = new List<Polyline>();
            line = new List<BaseLine>();
            tableLine = new List<BaseLine>();
            txtArray = BaseTxtArray.Discern(TxtEnts);
            // Passing acData sends bulged pieces there, while straight pieces go to line.
            decomposeLine(LineEnts, line, acData);
        }
        /// <summary>
        /// 规划图简易方式初始化基本元素
        /// </summary>
        /// <param name="TxtEnts"></param>
        /// <param name="LineEnts"></param>
        /// <param name="tableLines"></param>
        public ShiBie(IList<Entity> TxtEnts, IList<Entity> LineEnts, List<Entity> tableLines)
        {
            txtArray = new BaseTxtArray();
            acData = new List<Polyline>();
            line = new List<BaseLine>();
            tableLine = new List<BaseLine>();
            txtArray = BaseTxtArray.Discern(TxtEnts);
            // Drops entities that are also in LineEnts so no segment lands in both lists; this
            // edits the caller's list in place.
            tableLines.RemoveAll(F => LineEnts.IndexOf(F) > -1);
            // No acData is passed here, so even bulged pieces become straight BaseLine chords from
            // start to end.
            decomposeLine(tableLines, tableLine);   //简易判断要求图签内和图框外的线是一样的分解处理方式
            decomposeLine(LineEnts, line, acData);
        }

        /// <summary>
        /// 识别出明细表,新的逻辑是要求所有的直线都分解
        /// </summary>
        internal void NewStart(Editor edit)
        {
            // The empty check comes after this call because delParall removes every line flagged
            // IsUnUsed.
            delParall(line);

            if (line == null || line.Count == 0)
            {
                edit.MsgBox("没有发现线段信息");
                return;
            }

            List<BaseTxt> InitsTitles = new List<BaseTxt>();

            ///取得所有的可能属于标题的文本
            for (int i = 0; i < txtArray.Count; i++)
            {
                // Matching is upper-cased and works both ways: a text "AB" matches a title "ABC",
                // and a text "ABCD" matches it too; the break adds each text at most once.
                string txt = txtArray[i].ToString().ToUpper();
                foreach (string title in ComTable.JianTuTitle)
                {
                    if (txt.Contains(title) || title.Contains(txt))
                    {
                        InitsTitles.Add(txtArray[i]);
                        break;
                    }
                }
            }
            if (InitsTitles.Count == 0)
            {
                edit.MsgBox("没有标题数据");
                return;
            }
            //搜索目前所有的明细表
            List<Entity> tables = new List<Entity>();
            // Titles are tried in order, and each built table removes its lines from line, so
            // earlier titles change what later ones can find.
            for (int i = 0; i < InitsTitles.Count; i++)
            {
                Entity en = mGetTableEntity(InitsTitles[i]);
                if (en != null) tables.Add(en);
            }
            if (tables.Count == 0) return;
            // All tables go in as one recorded batch; nothing is recorded when none was built.
            edit.StartRecord();
            edit.AddEntitys(tables);
            edit.EndRecord();
            edit.Created(null);
        }

        /// <summary>
        /// 获取明细表实体
        /// </summary>
        /// <param name="txt">一个可能属于标题的文本</param>
        /// <returns>明细表实体</returns>
        private TableEntity mGetTableEntity(BaseTxt txt)
        {
            // Candidate row lines are those IsMergeX accepts for the title's MinPoint; sorting
            // longest first makes the longest line lead the first group.
            List<BaseLine> tLines = line.Where(F => F.IsMergeX(txt.MinPoint)).ToList();
            if (tLines.Count == 0) return null;
            tLines.Sort((a, b) => b.Len.CompareTo(a.Len));
            // With WC at half the longest length, every line longer than that joins one group,
            // e.g. longest 400 puts all lines over 200 together; at least two row lines are
            // required.
            var lineGropus = mGetGroupLine(tLines, tLines[0].Len * 0.5);
            if (lineGropus.Count == 0 || lineGropus[0].Count < 2) return null;
            tLines = lineGropus[0];
            // Descending Y order, so tLines[0] is the topmost row line; subtracting the title
            // point shifts all values equally and does not change the order.
            tLines.Sort((a, b) => ((b.SP - txt.MinPoint) * Vector2d.YAxis).CompareTo((a.SP - txt.MinPoint) * Vector2d.YAxis));
            List<double> hsGroup = new List<double>();
            double maxH = double.MinValue;
            // Walks down the gaps between neighbouring row lines. The first gap is always
            // accepted; later ones stop the table when over 2.5 times the largest recorded gap or
            // under 0.7 times the smallest, and the rest of the list is cut off. Example: gaps 8
            // and 10 are recorded, so a gap of 30 (over 25) ends the table.
            for (int i = 1; i < tLines.Count; i++)
            {
                double h = Math.Abs((tLines[i - 1].SP - tLines[i].SP) * Vector2d.YAxis);

                if (hsGroup.Count > 0)
                {
                    if (h > hsGroup.Max() * 2.5 || h < hsGroup.Min() * 0.7)
                    {
                        while (tLines.Count > i)
                        {
                            tLines.RemoveAt(i);
                        }
                        break;
                    }
                }

                // Each accepted lower row line leaves the shared list; the top line is removed
                // separately once sXLine is chosen.
                line.Remove(tLines[i]);
                // Gaps within 3 units of a recorded one count as the same height, so hsGroup holds
                // only distinct heights.
                if (hsGroup.Count(F => Math.Abs(F - h) < 3) == 0) hsGroup.Add(h);    //取不同数值的高度
                if (h > maxH) maxH = h;
            }
            // The shortest row line is the one passed to SetSameLen with every other row line,
            // after which the list goes back to top-to-bottom order.
            tLines.Sort((a, b) => a.Len.CompareTo(b.Len));
            BaseLine sXLine = tLines[0];
            for (int i = 1; i < tLines.Count; i++)
            {
                sXLine.SetSameLen(tLines[i]);
            }
            tLines.Sort((a, b) => ((b.SP - txt.MinPoint) * Vector2d.YAxis).CompareTo((a.SP - txt.MinPoint) * Vector2d.YAxis));
            sXLine = tLines[0];
            line.Remove(sXLine);

            // A copy of the bottom row line moved down by the largest gap, so the column-line band
            // reaches one row below the last line without moving the original.
            BaseLine eXLine = tLines.Last().Copy();
            eXLine.SP += new Vector2d(0, -maxH);
            eXLine.EP += new Vector2d(0, -maxH);

            // Column lines are those IsMergeY accepts between the top line and that lowered copy;
            // WC = 2 * maxH puts all lines longer than that into one group.
            List<BaseLine> Xlines = line.Where(F => F.IsMergeY(sXLine, eXLine)).ToList();
            lineGropus = mGetGroupLine(Xlines, maxH * 2);
            if (lineGropus.Count == 0 || lineGropus[0].Count < 2) return null;
            Xlines = lineGropus[0];
            Xlines.Sort((a, b) => a.SP.X.CompareTo(b.SP.X));
            // Column edges are the column lines' start X values, plus either end of the top line
            // when no edge lies within 2 units of it; after sorting, exact duplicates are removed,
            // and j-- keeps the scan on the shifted element.
            List<double> xss = Xlines.Select(F => F.SP.X).ToList();
            if (xss.Count(F => Math.Abs(F - sXLine.SP.X) < 2) == 0) xss.Add(sXLine.SP.X);
            if (xss.Count(F => Math.Abs(F - sXLine.EP.X) < 2) == 0) xss.Add(sXLine.EP.X);
            xss.Sort((a, b) => a.CompareTo(b));
            for (int i = 0; i < xss.Count - 1; i++)
            {
                for (int j = i + 1; j < xss.Count; j++)
                {
                    if (xss[i] == xss[j])
                    {
                        xss.RemoveAt(j--);
                    }
                }
            }

            // Texts are split into one array per span between neighbouring edges, taken at the top
            // line's start point.
            BaseTxtArray[] tTs = txtArray.GetTitle(sXLine.SP, xss);
            if (tTs.Length == 0) return null;

            // tTP[j] is the xss span index for ComTable column j, or -1 when absent; index 1 must
            // be present or no table is built.
            int[] tTP = ComTable.LiePosition(tTs);
            if (tTP[1] == -1)
            {
                MessageBox.Show("缺少长度列信息");
                return null;
            }

            ////重新把所有的图元信息计算到明细表中去

            Point2d ltPoint = sXLine.EP;          //坐标轴点，是整个明细表最左下角位置
            if (sXLine.SP.X < ltPoint.X) ltPoint = sXLine.SP;

            ComTable dataTable = new ComTable();

            //确定表格的高度, 不做图形的信息统计，只有一个数据
            maxH = double.MaxValue;

            for (int i = 0; i < Xlines.Count; i++)
            {
                double n = (Xlines[i].SP - sXLine.SP) * Vector2d.YAxis;
                if (n > 0 && n < maxH)
                    maxH = n;
                n = (Xlines[i].EP - sXLine.EP) * Vector2d.YAxis;
                if (n > 0 && n < maxH)
                    maxH = n;
                line.Remove(Xlines[i]);
            }
            dataTable.Height = maxH.RoundTo1();

            //获取表格实体行

            for (int i = 1; i < tLines.Count; i++)
            {
                sXLine = tLines[i];
                BaseTxtArray[] ts = txtArray.GetTitle(sXLine.SP, xss);
                if (ts.Length == 0) continue;

                ComRow row = dataTable.CreateRow();

                for (int j = 0; j < tTP.Length; j++)
                {
                    if (tTP[j] == -1) continue;
                    // Column widths come from the first created row only: the distance between
                    // edges tTP[j] and tTP[j]+1, cast to short.
                    if (dataTable.RowCount == 1)    //为了增加速度，只处理第一行
                        dataTable.Columns[j].Width = (short)Math.Abs(xss[tTP[j] + 1] - xss[tTP[j]]);
                    //根据表格的定义声明来获取列的数据
                    BaseTxtArray ta = ts[tTP[j]];
                    if (ta.Count == 0) continue;
                    // The sketch column ("名称", column 1) holds a shape, not text; its cell box spans from the previous
                    // row line to this one between the column edges.
                    if (ComTable.ColNames[j] == "名称")
                    {
                        Bound2d bd1 = new Bound2d(new Point2d(xss[tTP[j]], tLines[i - 1].SP.Y),
                            new Point2d(xss[tTP[j] + 1], tLines[i].SP.Y));
                        MultData gujin = mGetMultData(bd1);
                        // When no shape is found in the cell, a placeholder holding a straight
                        // polyline half the column width long is used.
                        if (gujin == null) gujin = new MultData(new Polyline(default(Point2d), new Point2d(dataTable.Columns[j].Width * 0.5, 0), 0), MainTool.SBGuiGe);

                        row[j] = new ComCell() { Row = row, Text = gujin };
                    }
                    else
                        row[j] = new ComCell() { Row = row, Text = ta.ToString() };
                }
                dataTable.SetRowHeight(row, Math.Abs((tLines[i].SP - tLines[i - 1].SP) * Vector2d.YAxis).RoundTo1());
            }

            // The insert point is ltPoint raised by the table Height.
            Point3d insertPoint = ltPoint.To3d() + Vector3d.YAxis * dataTable.Height;

            TableEntity en = new TableEntity() { inPt = insertPoint, DataTable = dataTable };
            if (en != null) en.ReCalcBound();
            return en;
        }

        /// <summary>
        /// 获取最多长度线段组
        /// </summary>
        private List<List<BaseLine>> mGetGroupLine(List<BaseLine> lines, double WC = 0)
        {
            // Groups lines in input order. A line joins the first group that accepts it, either
            // because WC is set and both it and the group's first line are longer than WC, or
            // because their lengths differ by under 10; otherwise it starts a new group. With WC =
            // 0 only the length rule applies.
            List<List<BaseLine>> hsGroup = new List<List<BaseLine>>();

            for (int i = 0; i < lines.Count; i++)
            {

                bool isNewGroup = true;

                BaseLine tLine = lines[i];

                //以10个字符宽度为误差标准，来取差不多长度的线段
                for (int j = 0; j < hsGroup.Count; j++)
                {
                    if (WC != 0 && tLine.Len > WC && hsGroup[j][0].Len > WC)
                    {
                        isNewGroup = false;
                    }
                    else if (Math.Abs(hsGroup[j][0].Len - tLine.Len) < 10)
                    {
                        isNewGroup = false;
                    }
                    if (!isNewGroup)
                    {
                        hsGroup[j].Add(tLine);
                        break;
                    }
                }
                if (isNewGroup) hsGroup.Add(new List<BaseLine>() { tLine });
            }
            // Groups are ordered by their first line's length, longest first, so callers take
            // group 0.
            if (hsGroup.Count > 1) hsGroup.Sort((a, b) => b[0].Len.CompareTo(a[0].Len));
            return hsGroup;
        }
        /// <summary>
        /// 获取骨筋，或者表列MultData对象，当为骨筋时候，包括范围阈值中主要线段和
        /// 非主要交叉线段
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        private MultData mGetMultData(Bound2d box)
        {
            // Texts are tested by MinPoint, lines by midpoint MP and polylines by their Box test,
            // so items crossing the box edge may still be included.
            var tXs = txtArray.Where(F => box.Contain(F.MinPoint)).ToList();     //阈值内的文本
            //只有线段时寻边界
            var tLines = line.Where(F => box.Contain(F.MP)).ToList();      //阈值内的线段
            var tpLines = acData.Where(F => F.Box(box)).ToList();      //阈值内的多段线

            /////////////////先简单的查找表头，如果表头有不规则的行列格式以后再想办法
            var lines = tLines.Where(F => Math.Abs(F.N * Vector2d.XAxis) > 0.997).ToList();    //水平线信息，这里的线是可以延长的，但不发生非水平和垂直方向的延长

            //处理水平任务，先把该水平下垂直的所有线都取出来
            List<BaseLine> fLines = new List<BaseLine>();
            for (int i = 0; i < lines.Count; i++)
            {
                // fLines is collected before the rectangle test but is used only by the polyline
                // fallback below.
                fLines.AddRange(lines[i].FindFJLine(tLines));
            }

            if (lines.Count > 1)
            {
                // Bottom-to-top order so lines[0] and lines.Last() are the lowest and highest
                // horizontals.
                lines.Sort((a, b) => ((a.SP - new Point2d()) * Vector2d.YAxis).CompareTo((b.SP - new Point2d()) * Vector2d.YAxis));
                //再一次寻找垂直方向上的线段
                var vLines = tLines.Where(F => Math.Abs(F.N * Vector2d.YAxis) > 0.997).ToList();    //垂直线信息，这里的线是可以延长的，但不发生非水平和垂直方向的延长    
                if (vLines.Count > 1)   //两次符合直角条件才是规格数据的肯定
                {
                    double minHY = vLines.Min(F => Math.Min(F.SP.Y, F.EP.Y));
                    double maHY = vLines.Max(F => Math.Max(F.SP.Y, F.EP.Y));
                    double minWX = lines.Min(F => Math.Min(F.SP.X, F.EP.X));
                    double maWX = lines.Max(F => Math.Max(F.SP.X, F.EP.X));


                    vLines.Sort((a, b) => ((a.SP - new Point2d()) * Vector2d.XAxis).CompareTo((b.SP - new Point2d()) * Vector2d.XAxis));
                    // Accepts a right-angle frame: the horizontals' Y range and the verticals' X
                    // range must overlap the verticals' and horizontals' extents within 5 units.
                    if (lines[0].SP.Y <= maHY + 5 &&
                        lines.Last().SP.Y >= minHY - 5 &&
                        vLines[0].SP.X <= maWX + 5 &&
                        vLines.Last().SP.X >= minWX - 5)
                    {
                        // Texts along the first two horizontals and first two verticals are
                        // compared, and the larger set of each pair is kept.
                        List<BaseTxt> txts1 = lines[0].DiscernTxt(tXs, false);
                        List<BaseTxt> txts2 = lines[1].DiscernTxt(tXs, false);
                        List<BaseTxt> txts3 = vLines[0].DiscernTxt(tXs, false);
                        List<BaseTxt> txts4 = vLines[1].DiscernTxt(tXs, false);
                        if (txts2.Count > txts1.Count) txts1 = txts2.ToList();
                        if (txts4.Count > txts3.Count) txts3 = txts4.ToList();

                        if (txts3.Count > 1) txts3.Sort((a, b) => ((a.Point - new Point2d()) * Vector2d.XAxis).CompareTo((b.Point - new Point2d()) * Vector2d.XAxis));
                        // Height is the Y distance between the lowest and highest horizontals, and
                        // width the X distance between the leftmost and rightmost verticals, both
                        // rounded by RoundTo1.
                        MultData gpLines = new MultData(Math.Abs(lines[0].SP.Y - lines.Last().SP.Y).RoundTo1(),
                                Math.Abs(vLines[0].SP.X - vLines.Last().SP.X).RoundTo1(), new ExtraData(0, txts1),
                                new ExtraData(0, txts3), new ExtraData(0, txts3), MainTool.SBGuiGe);//只有一个直角符合，就可以判断是规则形状的文本块
                        return gpLines;
                    }
                }
            }
            // Fallback when no frame is found: the segments are merged with the polylines already
            // in the box, and only the first merged polyline is used.
            tpLines = mMergeLine(tLines, false, tpLines);
            if (tpLines == null || tpLines.Count == 0) return null;
            tpLines[0].DiscernTxt(tXs, fLines);
            tpLines[0].MergeGuJin();
            return new MultData(tpLines[0], MainTool.SBGuiGe);

        }


        /// <summary>
        /// 线头合并处理,主要的表格加工
        /// </summary>
        /// <param name="Lines"></param>
        /// <param name="IsLine"></param>
        /// <param name="oldPol"></param>
        /// <returns></returns>
        private List<Polyline> mMergeLine(List<BaseLine> Lines, bool IsLine, List<Polyline> oldPol = null)
        {
            // With IsLine set, parallel lines are reduced first and merging starts from the
            // longest. Each line not yet flagged IsUnUsed starts a polyline, is flagged, and Merge
            // works over the rest; polylines with IsChongHe set skip merging.
            List<Polyline> accData = new List<Polyline>();
            if (IsLine)
            {
                delParall(Lines);
                Lines.Sort((a, b) => b.Len.CompareTo(a.Len));   //从长到短排序做
            }
            //开始把所有的线条进行整理，这里整理完的线段可能是不连续的线段，主要按照点的位置区间排序
            for (int i = 0; i < Lines.Count; i++)
            {
                if (Lines[i].IsUnUsed) continue;
                Polyline newLine = new Polyline(Lines[i]);
                Lines[i].IsUnUsed = true;
                accData.Add(newLine);
                if (newLine.IsChongHe) continue;     //当重合时候，不需要继续寻找线条
                newLine.Merge(Lines);
            }
            // The second pass merges the new polylines together with the oldPol ones, again
            // skipping flagged and IsChongHe entries.
            if (oldPol != null && oldPol.Count > 0) accData.AddRange(oldPol);
            List<Polyline> XLines = new List<Polyline>();
            for (int i = 0; i < accData.Count; i++)
            {
                if (accData[i].IsUnUsed) continue;
                if (accData[i].IsChongHe) continue;
                accData[i].Merge(accData);      
                XLines.Add(accData[i]);
            }
            // Returns null rather than an empty list, so callers must check, as XianBianJin does
            // with ?? and a null test.
            if (XLines == null || XLines.Count == 0) return null;
            return XLines;
        }

        /// <summary>
        /// 给线头增加边界，从线头向周边扩或者找到所有联通的图形在扩
        /// </summary>
        /// <returns></returns>
        internal void XianBianJin(Editor edit)
        {
            try
            {
                // The ?? keeps acData non-null for the binding steps and for the final loop.
                acData = mMergeLine(line, true, acData) ?? new List<Polyline>();

                //查找偏向单个线头的文本，比如里程号
                bindSingleTxt();

                if (tableLine != null && tableLine.Count > 0)
                {
                    List<Polyline> yiXianLines = mMergeLine(tableLine, true);
                    if (yiXianLines != null)
                    {
                        //去掉完整的长方形
                        yiXianLines.RemoveAll(F => UntilClass.PtSame(F.SP, F.EP, 5));
                        // bindYiXianTxt only takes texts whose IsUsed is still false, and runs
                        // before bindYinXian.
                        bindYiXianTxt(yiXianLines);
                        bindYinXian(yiXianLines);
                    }
                }
            }
            catch (Exception err)
            {
                // On any failure a message names this class and method, and nothing is added to
                // the editor.
                edit.MsgBox(err.Message + "之前出错，类名" + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + ",出错方法" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return;
            }

            List<Entity> ents = new List<Entity>();
            // Each merged polyline becomes one MultiLines entity.
            acData.ForEach(F => ents.Add(new MultiLines(F, MainTool.SBGuiGe)));
            edit.StartRecord();
            edit.AddEntitys(ents);
            edit.EndRecord();
        }
        /// <summary>
        /// 分解线段为基本元素并存储到对应的集合中
        /// </summary>
        /// <param name="Lines"></param>
        /// <param name="line"></param>
        /// <param name="acData"></param>
        private void decomposeLine(IList<Entity> Lines, List<BaseLine> line, List<Polyline> acData = null)
        {
            if (Lines == null || Lines.Count == 0) return;
            // A piece goes to acData only when its bulge magnitude exceeds 0.0001 and acData was
            // given; otherwise it becomes a straight BaseLine between its end points.
            Action<Point2d, Point2d, double> actions = (p1, p2, c1) =>
            {
                if (Math.Abs(c1) > 0.0001 && acData != null) acData.Add(new Polyline(p1, p2, c1));
                else
                    line.Add(new BaseLine(p1, p2));
            };

            foreach (Entity en in Lines)
            {
                if (en is AcArc2D)  //弯线
                {
                    AcArc2D arc = (AcArc2D)en;
                    actions(arc.StartPoint, arc.EndPoint, arc.GetBulge());
                    continue;
                }
                if (en is AcCircle2D)   //圆形
                {
                    // Circles are dropped.
                    continue;
                }
                if (en is IPolyline2D)  //多段线
                {
                    IPolyline2D tPoly = (IPolyline2D)en;
                    // Two-vertex closed or three-vertex open polylines are handled as arc pairs,
                    // and only when either bulge is under 0.99; when both are at least 0.99 the
                    // polyline adds nothing.
                    if ((tPoly.Count == 2 && tPoly.Colsed) ||
                        (tPoly.Count == 3 && tPoly.Colsed == false))  //两点的闭合线段或三点但不闭合的线段，只有这两种情况才处理，处理成弯线
                    {
                        double bulge1 = tPoly.GetBulge(0), bulge2 = tPoly.GetBulge(1);
                        if (bulge1 < 0.99 || bulge2 < 0.99)     //不是半圆
                        {
                            actions(tPoly[0], tPoly[1], bulge1);
                            if (tPoly.Count == 3) actions(tPoly[1], tPoly[2], bulge2);
                        }
                        continue;
                    }
                    //统一处理为直线段
                    int cn = tPoly.Count;
                    for (int j = 0; j < cn - 1; j++)
                    {
                        actions(tPoly[j], tPoly[j + 1], tPoly.GetBulge(j));
                    }
                    // A closed polyline also adds the segment from the last vertex back to the
                    // first, using the last vertex's bulge.
                    if (tPoly.Colsed) actions(tPoly[cn - 1], tPoly[0], tPoly.GetBulge(cn - 1));
                }
                else if (en is ISegment2D)  //直线段
                {
                    ISegment2D seg = (ISegment2D)en;
                    actions(seg.Start, seg.End, 0);
                }
            }
        }

        /// <summary>
        /// 删除平行的线段，只剩下最外一条边界。
        /// 对于同方向并且平行的线段是根据同样的特征对线段进行一次处理。
        /// 比如一个长方形被切割成了两个有偏置部件的小长方形，线段就要先用短包长
        /// 的方式去处理。 B(长包断)--》C(合并)--》D（短包长）。
        ///　　　　　　　┏━━━━━━━┓包围线段　　┏━┳━┳━┓
        ///             ┃┏━━━━━┓┃　　　　　┃┏┻━┻━┓┃
        ///　　　　　　┃┃　　　　　┃┃　　　　　┃┃　　　　　┃┃             
        ///　　　　　　┃┗━━━━━┛┃　　　　　┃┗┳━┳━┳┛┃
        ///             ┗━━━━━━━┛　　　　　　┗━┻━┻━┻━┛
        /// </summary>
        /// <param name="Lines"></param>
        private void delParall(List<BaseLine> Lines)
        {
            // For each line, gathers the lines whose Contains accepts it and merges them into it,
            // repeating until the query returns none; all lines flagged IsUnUsed are removed at
            // the end.
            for (int i = 0; i < Lines.Count; i++)
            {
                BaseLine L = Lines[i];
                while (true)
                {
                    List<BaseLine> bls = Lines.Where(F => F.Contains(L, true)).ToList();
                    if (bls.Count == 0)
                    {
                        break;
                    }
                    L.Merge(bls);
                }
            }
            Lines.RemoveAll(F => F.IsUnUsed);
        }

        /// <summary>
        /// 查找单条文本位置
        /// </summary>
        private void bindSingleTxt()
        {
            if (txtArray == null || txtArray.Count == 0) return;
            // The tolerance is half the first text's height in integer division, e.g. height 7
            // gives 3.
            int wc = txtArray[0].Height;    //取文本高度的一半做包围阈值
            foreach (Polyline pLine in acData)
            {
                List<BaseTxt> txts = txtArray.Where(F => UntilClass.TContains(F.Bound, pLine.Bound, wc / 2)).ToList();
                if (txts == null || txts.Count == 0) continue;
                pLine.DiscernSingleTxt(txts);
            }
        }

        /// <summary>
        /// 查找与引线最近的文本
        /// </summary>
        /// <param name="Lines"></param>
        private void bindYiXianTxt(List<Polyline> Lines)
        {
            if (Lines == null || Lines.Count == 0) return;
            foreach (Polyline pLine in Lines)
            {
                // Only texts still flagged unused and within 200 units of a leader's bound are
                // offered to it.
                List<BaseTxt> txts = txtArray.Where(F => !F.IsUsed && UntilClass.TContains(F.Bound, pLine.Bound, 200)).ToList();
                if (txts == null || txts.Count == 0) continue;
                pLine.DiscernYiXianTxt(txts);
            }
        }

        /// <summary>
        /// 查找相关的引线
        /// </summary>
        /// <param name="YxLine">引出线</param>
        private void bindYinXian(List<Polyline> YxLine)
        {
            if (YxLine == null || YxLine.Count == 0) return;
            foreach (Polyline line in acData)
            {
                // Leaders within 100 units of a polyline's bound are offered to it, and a matched
                // leader is removed so no later polyline can take it.
                List<Polyline> rLines = YxLine.Where(F => UntilClass.TContains(F.Bound, line.Bound, 100)).ToList();
                if (rLines == null || rLines.Count == 0) continue;
                Polyline cLine = line.DiscernYiXian(rLines);
                if (cLine != null) YxLine.Remove(cLine);
            }
        }
    }
}
