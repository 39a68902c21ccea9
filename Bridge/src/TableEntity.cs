/*
 * Renders a rebar schedule held in a ComTable and anchored at inPt: a header row, one row per
 * ComRow, horizontal and vertical rules, and a MultData shape drawn in column 1 of a row. The
 * entity works with the host editor through grips that move the anchor, resize columns and rows,
 * and scale a selected row's shape. It also takes in-place text edits, routed to ReceiveInput
 * through the int arrays passed to EditText, and handles file read and write. The shape editors
 * XiuZheng, ZiYouHua, XiuGaiDuanBu, AddJieTou and AddJieXian each end with ReCalcBound, so the
 * shape's draw bound is current before the next Draw. OutBook sorts entities by type and sends all
 * tables, then MultiLines, then RingSleeve, to a BookOutput.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Snow;
using Grand;

namespace Bridge
{
    /// <summary>
    /// 生成钢筋明细表实体类
    /// <para>Snow.Entity的派生类</para>
    /// </summary>
    public class TableEntity : Entity
    {
        /// <summary>
        /// 外界调用时的插入点
        /// </summary>
        public Point3d inPt;
        /// <summary>
        /// 显示表
        /// </summary>
        internal ComTable DataTable;
        /// <summary>
        /// 选中绘制剪图样本的索引
        /// </summary>
        internal int selJianTuRow;
        /// <summary>
        /// 初始化一个新钢筋明细表
        /// </summary>
        public TableEntity() : base()
        {
            inPt = new Point3d();
            DataTable = new ComTable();
            // -1 means no row's shape grips are shown; GetGripPoints adds the scale grips only for
            // the row whose index matches this field.
            selJianTuRow = -1;
            Layer = Snow.HZSnow.snow.CreateLyName(9050);
            Color = Color.White;
        }
        /// <summary>
        /// 获取或设置明细表行高
        /// </summary>
        [DisplayName("行高"), Category("钢筋表")]
        public int RowHeight
        {
            get { return DataTable.Height; }
            set
            {
                // The setter ignores values outside 10..1000, so setting 5 or 2000 leaves the
                // current height unchanged; THeight and AHeight follow the same rule.
                if (value > 1000) return;
                if (value < 10) return;
                DataTable.Height = value;
            }
        }
        /// <summary>
        /// 获取或设置明细表钢筋文字高度
        /// </summary>
        [DisplayName("钢筋文字高度"), Category("钢筋表")]
        public short THeight
        {
            get { return DataTable.THeight; }
            set
            {
                if (value > 1000) return;
                if (value < 10) return;
                DataTable.THeight = value;
            }
        }
        /// <summary>
        /// 获取或设置明细表文字高度
        /// </summary>
        [DisplayName("文字高度"), Category("钢筋表")]
        public short AHeight
        {
            get { return DataTable.AHeight; }
            set
            {
                if (value > 1000) return;
                if (value < 10) return;
                DataTable.AHeight = value;
            }
        }
        /// <summary>
        /// 绘制实体
        /// </summary>
        /// <param name="g">绘制对象</param>
        public override void Draw(Geometry g)
        {
            g.PushMatrix();
            g.Translated(inPt);
            drawTitle(g);
            drawTable(g);
            // The table grows downward from the anchor, so the full height of the header plus all
            // rows is negated to give the bottom end of each vertical rule.
            int mH = -DataTable.TableHeight(DataTable.RowCount + 1);
            g.PushMatrix();
            // ColCount + 1 rules are drawn: the left edge and one after each column. The
            // translations add up inside the pushed matrix, so widths 100 and 200 put rules at x =
            // 0, 100 and 300.
            for (int i = 0; i < DataTable.ColCount + 1; i++)
            {
                if (i != 0) g.Translated(new Point3d(DataTable.Columns[i - 1].Width, 0, 0));
                g.DrawLine(0, 0, 0, mH);
            }
            g.PopMatrix();
            g.PopMatrix();
        }
        /// <summary>
        /// 绘制实体表头
        /// </summary>
        /// <param name="g">绘制对象</param>
        private void drawTitle(Geometry g)
        {
            double BaseX = 0;
            // Header text is centred in a header row of height DataTable.Height, which lies
            // between y = 0 and y = -Height.
            double BaseY = -DataTable.Height * 0.5;
            for (int i = 0; i < DataTable.ColCount; i++)
            {
                double wc = DataTable.Columns[i].Width * 0.5;
                g.DrawString(DataTable.Columns[i].Name, new Point3d(wc + BaseX, BaseY, 0), DataTable.AHeight, 0, 0.7, 5);
                BaseX += DataTable.Columns[i].Width;
            }
        }
        /// <summary>
        /// 绘制实体行数据
        /// </summary>
        /// <param name="g">绘制对象</param>
        private void drawTable(Geometry g)
        {
            int rowCount = DataTable.RowCount;
            int Width = DataTable.TableWidth;
            g.PushMatrix();
            // RowCount + 2 horizontal rules are drawn: the top edge, the line under the header,
            // and one under each data row. With a header of 50 and rows of 30 and 40, the rules
            // fall at y = 0, -50, -80 and -120.
            for (int i = 0; i < rowCount + 2; i++)
            {
                // For i = 1 the step is the header height; for i ≥ 2 it is the height of the data
                // row just passed, row i - 2. At i = 0 nothing moves, so the top rule lies at y =
                // 0.
                double hc = -(i == 1 ? DataTable.Height : DataTable.RowHeight(i - 2));
                if (i > 0)
                {
                    g.Translated(new Point3d(0, hc, 0));
                    // After the move, hc is reused as the text Y: half the height of data row i -
                    // 1, measured downward from its top rule.
                    hc = (-DataTable.RowHeight(i - 1)) * 0.5;
                }
                g.DrawLine(0, 0, Width, 0);
                if (i > 0 && i < rowCount + 1)
                {
                    ComRow nr = DataTable.Rows[i - 1];
                    double BaseX = 0;
                    for (int j = 0; j < nr.Cells.Length; j++)
                    {
                        string val = null;
                        // An empty cell shows the placeholder "单" in NotextCor with these mode
                        // flags. Because it still gets an EditText tag, an empty cell can be typed
                        // into; ReceiveInput strips this character in columns 0 and 4.
                        if (nr[j] == null)
                        {
                            g.SetColor(VerClass.NotextCor);
                            g.SetMode(GMode.NotPrinting | GMode.NotDWG);
                            val = "单";
                        }
                        else if (nr[j].Text is string)
                        {
                            val = nr[j].Text.ToString();
                            // Column 2 text passes through JB.Replace with false for display, the
                            // reverse of the JB.Replace(txt, true) applied when ReceiveInput
                            // stores the value.
                            if (j == 2) val = JB.Replace(val, false);
                        }
                        else
                        {
                            // Any cell whose Text is not a string is treated as a MultData, which
                            // draws itself with THeight, its data-row index and this entity.
                            MultData db = (MultData)nr[j].Text;
                            db.Draw(g, THeight, i - 1, this);
                        }
                        if (val != null)
                        {
                            double wc = DataTable.Columns[j].Width * 0.5;
                            // The tag {0, row, column} comes back as the data argument of
                            // ReceiveInput, where a leading 0 selects the plain-cell branch.
                            g.EditText(new int[] { 0, i - 1, j });
                            g.DrawString(val, new Point3d(wc + BaseX, hc, 0), DataTable.AHeight, 0, 0.7, 5);
                        }
                        BaseX += DataTable.Columns[j].Width;
                        // Mode and colour are reset after every cell so that the placeholder
                        // styling does not carry over to the next cell.
                        g.SetMode(GMode.None);
                        g.SetColor(Color);
                    }
                }
            }
            g.PopMatrix();
        }
        /// <summary>
        /// 实时修改数据
        /// </summary>
        /// <param name="txt">要修改的值</param>
        /// <param name="data">要修改的数据</param>
        /// <returns>修改是否成功</returns>
        public override bool ReceiveInput(string txt, object data)
        {
            // data is read as {kind, row, column}: kind 0 edits a cell's text and kind 1 forwards
            // the edit to the row's MultData.
            int[] DT = (int[])data;
            ComRow nr = DataTable.Rows[DT[1]];
            switch (DT[0])
            {
                case 0:
                    switch (DT[2])
                    {
                        case 0:
                        case 4:
                            // Removing the placeholder character means that confirming an
                            // untouched placeholder gives an empty string, which clears the cell
                            // further down.
                            txt = txt.Replace("单", "");
                            break;
                        case 2:
                            // Column 2 input is first normalised by JB.Replace, then parsed as a
                            // BeamRing and, failing that, as a JB_ZJ. If neither parses, false is
                            // returned and the cell keeps its old value.
                            txt = JB.Replace(txt, true);
                            BeamRing? br = BeamRing.Extract(ref txt, false);
                            if (!br.HasValue)
                            {
                                JB_ZJ? jbz = JB_ZJ.Extract(ref txt, false);
                                if (!jbz.HasValue) return false;
                                else txt = jbz.Value.ToString();
                            }
                            else
                            {
                                // Removes the tail after the last φ when that tail holds no φ, #
                                // or Φ, so a BeamRing text of the form "XφYZ" is stored as "Xφ".
                                txt = new System.Text.RegularExpressions.Regex("(?<=φ)[^φ#Φ]*$").Replace(br.Value.ToString(), "");
                            }
                            break;
                        case 3:
                            // Column 3 accepts digits, an optional '-' or '_', an optional Ⅰ or Ⅱ
                            // and an optional 类, and the stored value is the digit group sl. For
                            // example, "12-Ⅱ类" is stored as "12"; any other form returns false.
                            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"^(?<sl>\d+)[-_]?(Ⅰ|Ⅱ)?类?$");
                            if (!rx.IsMatch(txt)) return false;
                            System.Text.RegularExpressions.Match mac = rx.Match(txt);
                            txt = mac.Groups["sl"].Value;
                            if (!string.IsNullOrEmpty(mac.Groups["tp"].Value)) txt += "+" + mac.Groups["tp"].Value;
                            break;
                        default:
                            break;
                    }
                    // An empty or whitespace-only result sets the cell to null, which Draw then
                    // shows as the placeholder.
                    if (string.IsNullOrWhiteSpace(txt)) nr[DT[2]] = null;
                    else nr[DT[2]] = new ComCell(txt, nr);
                    break;
                case 1:
                    // Kind-1 edits apply only when column 1 holds a MultData; the row's JB_ZJ from
                    // RowJBZJ is passed along with the edit.
                    if (nr[1] == null || nr[1].Text == null ||
                        !(nr[1].Text is MultData)) return false;
                    ((MultData)nr[1].Text).EditData(DT, txt, DataTable.RowJBZJ(DT[1]));
                    break;
                default:
                    break;
            }
            // Unrecognised kinds still return true without changing anything.
            return true;
        }
        /// <summary>
        /// 获取表的控制点
        /// </summary>
        /// <param name="grips">要添加的控制点列表</param>
        public override void GetGripPoints(List<Grip> grips)
        {
            // The anchor grip's tag is {0, 0}, which MoveGripPoints handles by moving inPt.
            grips.Add(new Grip(inPt.To2d(), new int[2]));
            double bx = inPt.X;
            // One grip sits at the top right corner of each column, tagged {2, column}, and is
            // given the column's left x so the new width can be measured from it. With widths 100
            // and 200 from x = 0, the grips sit at 100 and 300 with bases 0 and 100.
            for (int i = 0; i < DataTable.ColCount; i++)
            {
                double wc = bx + DataTable.Columns[i].Width;
                grips.Add(new MoveColGrip(bx, new Point3d(wc, inPt.Y, 0), new int[] { 2, i }));
                bx = wc;
            }
            double by = inPt.Y;
            // Row grips sit at the left edge under the header (i = 0) and under each data row,
            // tagged {3, i}, each with the y of the rule above it.
            for (int i = 0; i < DataTable.RowCount + 1; i++)
            {
                double hc = DataTable.RowHeight(i - 1);
                double hq = by - (i == 0 ? DataTable.Height : hc);
                grips.Add(new MoveRowGrip(by, new Point3d(inPt.X, hq, 0), new int[] { 3, i }));
                by = hq;
                // When this index is selJianTuRow, three scale grips are added around the row's
                // shape. If column 1 holds no MultData, the selection is cleared instead.
                if (selJianTuRow == i)
                {
                    if (DataTable.Rows[i][1] == null ||
                        DataTable.Rows[i][1].Text == null ||
                        !(DataTable.Rows[i][1].Text is MultData)) { selJianTuRow = -1; continue; }
                    hc = DataTable.RowHeight(i);
                    Bound2d bnd = Bound2d.Infinity;
                    MultData nd = (MultData)DataTable.Rows[i][1].Text;
                    bx = DataTable.Columns[1].Width;
                    // The shape's box, boxData, is centred in column 1 and in the row height. sp1
                    // and sp2 are its top-left and bottom-right corners padded by 10 units, and
                    // the third grip is the top-right corner.
                    double cx = inPt.X + DataTable.Columns[0].Width + (bx - nd.boxData[0]) * 0.5;
                    double cy = hq - ((hc - nd.boxData[1]) * 0.5);
                    Point2d sp1 = new Point2d(cx - 10, cy + 10);
                    Point2d sp2 = new Point2d(cx + nd.boxData[0] + 10, cy - nd.boxData[1] - 10);
                    // Each corner grip is paired with an opposite point: sf1 with sp2, sf2 with
                    // sp1, and sf3 with sp2. Sub-index 0, 1 or 2 selects the action in
                    // MoveGripPoints.
                    SuoFangGrip sf1 = new SuoFangGrip(sp1, new int[] { 4, i, 0 }, sp2);
                    SuoFangGrip sf2 = new SuoFangGrip(sp2, new int[] { 4, i, 1 }, sp1);
                    SuoFangGrip sf3 = new SuoFangGrip(new Point2d(sp2.X, sp1.Y), new int[] { 4, i, 2 }, sp2);
                    List<SuoFangGrip> sg = new List<SuoFangGrip> { sf1, sf2, sf3 };
                    grips.AddRange(sg);
                    // All three grips share one list so that each can reach its siblings.
                    sf1.grip = sg;
                    sf2.grip = sg;
                    sf3.grip = sg;
                }
            }
        }
        /// <summary>
        /// 移动插入点的控制点
        /// </summary>
        /// <param name="g">控制点</param>
        /// <param name="offset">方向</param>
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            // The first element of the grip tag selects the action and matches the tags set in
            // GetGripPoints.
            int[] gs_data = (int[])g.Data;
            switch (gs_data[0])
            {
                case 0:
                    inPt += offset;
                    break;
                case 2:
                    int vi = gs_data[1];
                    DataTable.Columns[vi].Width = ((MoveColGrip)g).MoveJL;
                    ReCalcBound();
                    break;
                case 3:
                    int hi = gs_data[1];
                    // The grip's distance is truncated to an int before it is stored as a row
                    // height.
                    DataTable.SetRowHeight(hi, (int)(((MoveRowGrip)g).MoveJL));
                    ReCalcBound(hi);
                    break;
                case 4:
                    SuoFangGrip sfg = (SuoFangGrip)g;
                    Point2d pt = (g.Point + offset).To2d();
                    // Moving the top-right grip (sub-index 2) only hides the scale grips, by
                    // clearing selJianTuRow.
                    if (gs_data[2] == 2)
                        selJianTuRow = -1;
                    else if (gs_data[2] == 0 || gs_data[2] == 1)
                    {
                        sfg.SetCanZhao();
                        MultData md = (MultData)DataTable.Rows[sfg.rowIndex][1].Text;
                        // The shape is scaled by the distance from the grip's reference point (mx,
                        // my) to the grip, with true passed only for the top-left corner.
                        md.SuoFang(sfg.mx - sfg.Point.X, sfg.my - sfg.Point.Y, gs_data[2] == 0);
                        if (g.entity.Equals(this))
                        {
                            ReCalcBound(sfg.rowIndex);
                            // After a top-left scale, each point is read, shifted and stored back
                            // so that the bound's X1 and Y2 edges lie on 0, the same normalisation
                            // ZiYouHua applies.
                            if (gs_data[2] == 0)
                            {
                                md = (MultData)DataTable.Rows[sfg.rowIndex][1].Text;
                                Bound2d nb = Bound2d.Infinity;
                                for (int i = 0; i < md.Points.Length; i++)
                                {
                                    nb.Add(md.Points[i].PT.To2d());
                                }
                                for (int i = 0; i < md.Points.Length; i++)
                                {
                                    MPT mp = md.Points[i];
                                    mp.PT.X -= nb.X1;
                                    mp.PT.Y -= nb.Y2;
                                    md.Points[i] = mp;
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 获取Panel控制点
        /// </summary>
        /// <param name="panels">Panel控制点列表</param>
        public override void GetGripPanels(List<GripPanel> panels)
        {
            // One AddRowGripPanel is placed on each rule under the header and under each data row,
            // at the left edge of column 1. It is given the boundary index and a flag that is true
            // only for the last rule.
            double yc = inPt.Y;
            for (int i = 0; i < DataTable.RowCount + 1; i++)
            {
                double Y = yc - (i == 0 ? DataTable.Height : DataTable.RowHeight(i - 1));
                panels.Add(new AddRowGripPanel(new Point2d(inPt.X + DataTable.Columns[0].Width, Y), i, i == DataTable.RowCount));
                yc = Y;
            }
        }
        /// <summary>
        /// 变换当前钢筋表
        /// </summary>
        /// <param name="m">变换矩阵</param>
        public override void Transform(Matrax3d m)
        {
            // Only the anchor is transformed; column widths and row heights stay as they are, so a
            // rotation or scale moves the table without reshaping it.
            inPt = inPt.Transform(m);
        }
        /// <summary>
        /// 从文件流中读取当前实体数据
        /// </summary>
        /// <param name="f">被操作的文件流</param>
        public override void ReadFiele(SnowFile f)
        {
            // The read order must match WriteFiele: base data, one byte (written as 0 and
            // discarded here), the anchor, then the table.
            base.ReadFiele(f);
            ((ArrayStream)f).ReadByte();
            inPt = ((FStream)f).ReadPoint3d();
            DataTable = ((FStream)f).ReadObject<ComTable>();
        }
        /// <summary>
        /// 向文件流中写入当前实体数据
        /// </summary>
        /// <param name="f">被操作的文件流</param>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            ((ArrayStream)f).WriteByte(0);
            ((FStream)f).WritePoint3d(inPt);
            ((FStream)f).WriteObject(DataTable);
        }
        /// <summary>
        /// 将当前钢筋明细表发送至钢筋明细表
        /// </summary>
        /// <param name="book">钢筋明细表引擎</param>
        private void SendOut(BookOutput book)
        {
            // Each row's column 3 and column 2 texts are joined and parsed as SL_JB_ZJ. A row
            // whose joined text is empty or does not parse is skipped without any message.
            if (DataTable == null || DataTable.Rows == null || DataTable.Rows.Length == 0) return;
            foreach (ComRow nr in DataTable.Rows)
            {
                string jl = "";
                if (nr[3] != null && nr[3].Text != null) jl = nr[3].Text.ToString();
                if (nr[2] != null && nr[2].Text != null) jl += nr[2].Text.ToString();
                if (string.IsNullOrEmpty(jl)) { continue; }
                SL_JB_ZJ? co = SL_JB_ZJ.Extract(ref jl, true);
                if (!co.HasValue)
                {
                    continue;
                }
                // The remark is a class mark of one or two of I, Ⅰ, Ⅱ, A, B followed by 类, looked
                // for in jl after Extract, with column 4's text appended.
                System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"[IⅠⅡAB]{1,2}类");
                string bz = "";
                if (rx.IsMatch(jl)) bz = rx.Match(jl).Value;
                if (nr[4] != null && nr[4].Text != null) bz += nr[4].Text.ToString();
                // Start and End bracket each row sent to the book; name, remark, SLJBZJ and the
                // shape all belong to that row.
                book.Start();
                if (nr[0] != null && nr[0].Text != null) book.Name = nr[0].Text.ToString();
                book.BeiZhu = bz;
                book.SLJBZJ = co.Value;
                // Column 1's sketch, when the row has one, is sent along with the row.
                MultData md = nr[1] != null ? nr[1].Text as MultData : null;
                if (md != null) md.SendOut(book);
                book.End();
            }
        }
        /// <summary>
        /// 将钢筋表列表发送到钢筋明细表
        /// </summary>
        /// <param name="t">钢筋图编辑器</param>
        /// <param name="book">钢筋明细表引擎</param>
        /// <param name="es">钢筋表数组</param>
        public static void OutBook(Editor t, BookOutput book, List<object> es)
        {
            // Any exception, including a non-Entity in es, is caught and shown in a message box.
            // Rows already sent stay sent, and es may be left only partly sorted.
            try
            {
                List<TableEntity> tables = new List<TableEntity>();
                List<MultiLines> multires = new List<MultiLines>();
                List<RingSleeve> rings = new List<RingSleeve>();
                for (int i = 0; i < es.Count; i++)
                {
                    Entity en = (Entity)es[i];
                    if (en is TableEntity)
                    {
                        tables.Add((TableEntity)en);
                        // Matched entities are removed from the caller's list, and i-- keeps the
                        // next item from being skipped, so afterwards es holds only entities of
                        // other types.
                        es.RemoveAt(i--);
                    }
                    else if (en is MultiLines)
                    {
                        multires.Add((MultiLines)en);
                        es.RemoveAt(i--);
                    }
                    else if (en is RingSleeve)
                    {
                        rings.Add((RingSleeve)en);
                        es.RemoveAt(i--);
                    }
                }
                // Sending is grouped by type, all tables first, whatever order the entities had in
                // es.
                tables.ForEach(F => F.SendOut(book));
                multires.ForEach(F => F.SendOut(book));
                rings.ForEach(F => F.SendOut(book));
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("钢筋明细表至钢筋明细表时出错：" + e.Message + "\n出错的类：" +
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "\n出错的方法：" +
                    System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// 修改预弯段的预弯
        /// </summary>
        /// <param name="r">预弯段的行索引</param>
        /// <param name="Type">预弯类型</param>
        internal void XiuZheng(int r, int Type)
        {
            if (!(r < DataTable.RowCount)) return;
            ComRow cr = DataTable.Rows[r];
            if (cr[1] == null ||
                cr[1].Text == null ||
                !(cr[1].Text is MultData)) return;
            // Preset geometry is derived from the table. With a header height of 300, a column 1
            // width of 400 and an AHeight of 20, P1Y = 200 and P1X = 330.
            double P1Y = DataTable.Height - 100;
            double P1X = DataTable.Columns[1].Width - DataTable.AHeight * 2 - 30;
            MPT[] pt = new MPT[] { new MPT { LEN = 1000 }, new MPT { PT = new PolyPoint(P1X, 0) } };
            MultData md = (MultData)cr[1].Text;
            // The middle end marks and IsGuJin are reset for every Type; L_End and R_End change
            // only for Types 1 and 2.
            md.MEndType = 0;
            md.MEnd_L = null;
            md.MEnd_R = null;
            md.IsGuJin = false;
            switch (Type)
            {
                // Type 1 turns the two-point line into a loop: it adds (P1X, -P1Y), (0, -P1Y) and
                // a default point, labels all ends and sets IsGuJin.
                case 1:
                    md.L_End = "-Z-";
                    md.R_End = "-Y-";
                    md.MEnd_L = "-Z-";
                    md.MEnd_R = "-Y-";
                    md.IsGuJin = true;
                    pt[1].LEN = 300;
                    UntilClass.ArrayAdd<MPT>(ref pt, new MPT { PT = new PolyPoint(P1X, -P1Y) });
                    UntilClass.ArrayAdd<MPT>(ref pt, new MPT { PT = new PolyPoint(0, -P1Y) });
                    UntilClass.ArrayAdd<MPT>(ref pt, new MPT());
                    break;
                case 2:
                    md.L_End = "-ZJ-";
                    md.R_End = "-YY-";
                    break;
                default:
                    break;
            }
            // The row's previous points are replaced entirely by the preset.
            md.Points = pt;
            ReCalcBound(r);
        }
        /// <summary>
        /// 修改剪图样本
        /// </summary>
        /// <param name="r">要修改的剪图样本的索引</param>
        /// <param name="pts">剪图样本的点</param>
        internal void ZiYouHua(int r, List<Point2d> pts)
        {
            // Out-of-range rows are ignored; an existing shape's height is carried over to the new
            // MultData.
            if (r < 0 || r > DataTable.RowCount - 1) return;
            ComRow nr = DataTable.Rows[r];
            ushort uh = 0;
            if (nr.Cells[1] == null) nr.Cells[1] = new ComCell("", nr);
            else uh = ((MultData)nr.Cells[1].Text).height;
            Bound2d bd = new Bound2d(pts);
            // The caller's list is changed in place so that the bound's X1 and Y2 edges lie on 0
            // before it becomes the new shape.
            for (int i = 0; i < pts.Count; i++)
            {
                Point2d pt = pts[i];
                pt.X -= bd.X1;
                pt.Y -= bd.Y2;
                pts[i] = pt;
            }
            MultData md = new MultData(pts, MainTool.SBGuiGe);
            md.height = uh;
            nr.Cells[1].Text = md;
            ReCalcBound(r);
        }
        /// <summary>
        /// 修改预弯段的剪段符号
        /// </summary>
        /// <param name="r">预弯段的行索引</param>
        /// <param name="Type">预弯符号类型</param>
        /// <param name="pt">修改位置的点</param>
        /// <returns>修改结果</returns>
        internal bool XiuGaiDuanBu(int r, string Type, Point3d pt)
        {
            if (!(r < DataTable.RowCount)) return false;
            ComRow cr = DataTable.Rows[r];
            if (cr[1] == null ||
                cr[1].Text == null ||
                !(cr[1].Text is MultData)) return false;
            MultData nd = (MultData)cr[1].Text;
            // Turns a world point into the shape's local coordinates: subtract the anchor and
            // column 0's width, add the offset TableHeight(r) of row r's top, then remove the
            // centring offsets used when drawing.
            Vector2d offs = new Vector2d(-inPt.X - DataTable.Columns[0].Width, -inPt.Y + DataTable.TableHeight(r));
            offs += new Vector2d(-(DataTable.Columns[1].Width - nd.boxData[0]) * 0.5, (DataTable.RowHeight(r) - nd.boxData[1]) * 0.5);
            // 0 means the point is at neither end; -1 marks the left end, and any other value the
            // right end.
            int v = UntilClass.PointIsInStart(nd.Points, pt.To2d() + offs);
            if (v == 0) return false;
            // "-Y-" is mapped to "-YJJJ-"; any other symbol has the substrings "-Y-", "-Z-" and
            // "-J-" removed before it is stored.
            if (Type == "-Y-") Type = "-YJJJ-";
            else Type = Type.Replace("-Y-", "").Replace("-Z-", "").Replace("-J-", "");
            if (v == -1) nd.L_End = Type;
            else nd.R_End = Type;
            ReCalcBound(r);
            return true;
        }
        /// <summary>
        /// 在预弯形状中添加借头
        /// </summary>
        /// <param name="r">预弯段的行索引</param>
        /// <param name="pt">鼠标选择的点</param>
        /// <returns>操作是否成功</returns>
        internal bool AddJieTou(int r, Point3d pt)
        {
            ComRow cr = DataTable.Rows[r];
            if (cr[1] == null ||
                cr[1].Text == null ||
                !(cr[1].Text is MultData)) return false;
            MultData nd = (MultData)cr[1].Text;
            // Shapes flagged IsGuJin, such as the Type 1 preset in XiuZheng, refuse new joints.
            if (nd.IsGuJin) return false;
            Vector2d offs = new Vector2d(-inPt.X - DataTable.Columns[0].Width, -inPt.Y + DataTable.TableHeight(r));
            offs += new Vector2d(-(DataTable.Columns[1].Width - nd.boxData[0]) * 0.5, (DataTable.RowHeight(r) - nd.boxData[1]) * 0.5);
            JB_ZJ jzj = default(JB_ZJ);
            // The row's column 2 text is converted to JB_ZJ, or the default value is used when the
            // cell is empty.
            if (cr[2] != null) jzj = (JB_ZJ)cr[2].Text.ToString();
            // FindJieTou returns null when no segment is found at the point. true asks it for a
            // joint; AddJieXian passes false for a cut line.
            MPT b1 = ((MultData)cr[1].Text).FindJieTou(pt.To2d() + offs, jzj, true);
            if (b1 == null) return false;
            ReCalcBound(r);
            return true;
        }
        /// <summary>
        /// 在预弯形状中添加剪线
        /// </summary>
        /// <param name="r">预弯段的行索引</param>
        /// <param name="pt">鼠标选择的点</param>
        /// <returns>操作是否成功</returns>
        internal bool AddJieXian(int r, Point3d pt)
        {
            ComRow cr = DataTable.Rows[r];
            if (cr[1] == null ||
                cr[1].Text == null ||
                !(cr[1].Text is MultData)) return false;
            MultData nd = (MultData)cr[1].Text;
            Vector2d offs = new Vector2d(-inPt.X - DataTable.Columns[0].Width, -inPt.Y + DataTable.TableHeight(r));
            offs += new Vector2d(-(DataTable.Columns[1].Width - nd.boxData[0]) * 0.5, (DataTable.RowHeight(r) - nd.boxData[1]) * 0.5);
            JB_ZJ jzj = default(JB_ZJ);
            if (cr[2] != null) jzj = (JB_ZJ)cr[2].Text.ToString();
            // Same conversion and lookup as AddJieTou, with false passed to FindJieTou.
            MPT b1 = ((MultData)cr[1].Text).FindJieTou(pt.To2d() + offs, jzj, false);
            if (b1 == null) return false;
            ReCalcBound(r);
            return true;
        }
        /// <summary>
        /// 增加或删除行
        /// </summary>
        /// <param name="rindex">行索引</param>
        /// <param name="IsAdd">增加</param>
        internal void RowEdit(int rindex, bool IsAdd)
        {
            if (DataTable == null) return;
            if (IsAdd)
            {
                ComRow nr = new ComRow(DataTable, DataTable.Columns.Length);
                nr.Cells[1] = new ComCell("", nr);
                // The new row copies the shape of the row at rindex, or of the last row when
                // rindex equals RowCount (appending at the end). Column 1 of that source row must
                // hold a MultData.
                nr.Cells[1].Text = ((MultData)DataTable.Rows[rindex == DataTable.RowCount ? rindex - 1 : rindex].Cells[1].Text).Copy();
                UntilClass.ArrayInsert<ComRow>(ref DataTable.Rows, rindex, nr);
                ReCalcBound(rindex);
            }
            else if (DataTable.RowCount > 1)
            {
                UntilClass.ArrayRemove<ComRow>(ref DataTable.Rows, rindex);
            }
            Created();
        }
        /// <summary>
        /// 重新计算剪图样本的边界范围
        /// </summary>
        /// <param name="rowindex">行索引，-1表示所有</param>
        internal void ReCalcBound(int rowindex = -1)
        {
            // Only an index inside 0..RowCount-1 limits the work to one row; -1 or any other
            // out-of-range value recomputes every row. Cells that are null or have null Text are
            // skipped.
            if (rowindex > -1 && rowindex < DataTable.RowCount)
            {
                ComCell nc = DataTable.Rows[rowindex].Cells[1];
                if (nc == null || nc.Text == null) return;
                ((MultData)nc.Text).SetDrawBound();
            }
            else
                for (int i = 0; i < DataTable.RowCount; i++)
                {
                    ComCell nc = DataTable.Rows[i].Cells[1];
                    if (nc == null || nc.Text == null) continue;
                    ((MultData)nc.Text).SetDrawBound();
                }
        }
    }
}
