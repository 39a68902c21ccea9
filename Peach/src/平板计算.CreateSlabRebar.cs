/*
 * Turns one selected slab strip into a drawn rebar line that carries bar data in its XData. The
 * strip can include lines, texts, polylines, dimensions and single-attribute blocks. A second
 * selection of marker lines follows, made through SelectMarkerLines, which also fills markerLines,
 * markerData and DJ_F. Long selected lines are turned by -k about pt into an axis-aligned frame.
 * Their short cross lines give the sorted support positions, and labels, dimensions and the block
 * attribute feed the LabelDrawer di with lengths and a bar specification. The bar is built in that
 * frame, lengthened by LengthAdjuster, turned back by +k, counted against the marker lines and
 * appended to model space; the helper entities are then erased and the transaction committed.
 * Settings are read throughout from 平板窗口.Settings, and the bar mark 编号 in it is advanced on each
 * bar drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;

namespace Peach
{
    public partial class 平板计算
    {                
        #region 平板计算
        /// <summary>
        /// Returns false when the first selection is cancelled or no marker lines are picked, and
        /// true otherwise. Several true returns leave before the commit, so nothing from that run
        /// is saved. The flag is passed on to SelectMarkerLines, which stores it in DJ_F. When DJ_F
        /// is true, a missing specification is later taken from the marker lines' data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool CreateSlabRebar(bool flag)
        {
            // Every return inside this block skips Commit, and disposing an uncommitted
            // transaction discards any changes made through it.
            using (Transaction transaction = AcadHelper.StartTransaction())
            {
                // 打开块表
                BlockTable table = (BlockTable)transaction.GetObject(AcadHelper.GetDatabase().BlockTableId, OpenMode.ForRead);
                //打开模型空间块表
                BlockTableRecord record_modelspace = (BlockTableRecord)transaction.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                //创建选择集过滤器
                TypedValue[] values = new TypedValue[8];
                // Entries 1 to 6 are DxfCode.Start tests, which match on entity type, and entries
                // 0 and 7 are operator codes that group them. The entries are set by index, so the
                // order of these eight lines is the order of the filter.
                values.SetValue(new TypedValue((int)DxfCode.Operator, StringTable.Get(42634)), 0);
                values.SetValue(new TypedValue((int)DxfCode.Start, StringTable.Get(42644)), 1);
                values.SetValue(new TypedValue((int)DxfCode.Start, StringTable.Get(42656)), 2);
                values.SetValue(new TypedValue((int)DxfCode.Start, StringTable.Get(42668)), 3);
                values.SetValue(new TypedValue((int)DxfCode.Start, StringTable.Get(42692)), 4);
                values.SetValue(new TypedValue((int)DxfCode.Start, StringTable.Get(42712)), 5);
                values.SetValue(new TypedValue((int)DxfCode.Start, StringTable.Get(42734)), 6);
                values.SetValue(new TypedValue((int)DxfCode.Operator, StringTable.Get(42750)), 7);
                SelectionFilter selection_filter = new SelectionFilter(values);
                //执行选择
                PromptSelectionResult result = AcadHelper.GetEditor().GetSelection(selection_filter);
                // A cancelled selection ends the command before the marker lines are asked for.
                if (result.Status != PromptStatus.OK)
                {
                    return false;
                }
                //获取所有标记线
                List<X_LineD> steelLines = SelectMarkerLines(flag);
                // Without marker lines there is no span to count bars over, so the command gives
                // up here.
                if (steelLines.Count == 0)
                {
                    return false;
                }
                SelectionSet set = result.Value;
                // GjLabel parses Settings.GjLabel anew on each read, so jj starts from the
                // configured bar. SplitLengths may later replace it through its ref parameter.
                NumericParser jj = GjLabel;
                List<X_LineD> xlines = new List<X_LineD>();
                LabelDrawer di = new LabelDrawer();
                List<Entity> cls = new List<Entity>();
                List<Entity> polys = new List<Entity>();
                List<Autodesk.AutoCAD.DatabaseServices.RotatedDimension> rotatedDimensions = new List<Autodesk.AutoCAD.DatabaseServices.RotatedDimension>();//水平或是垂直
                List<DBText> dts = new List<DBText>();
                // k and pt define the working frame: the angle and start point of the first long
                // line, or 0 when that line is near-horizontal or near-vertical.
                double k = 0;
                Point3d pt = default(Point3d);
                // Only the first line longer than 300 gets to set the frame; later lines reuse it.
                bool first = true;
                foreach (SelectedObject it in set)
                {
                    // Skips selection entries that are DBNull before opening them.
                    if (!Information.IsDBNull(it))
                    {
                        Entity entity = (Entity)transaction.GetObject(it.ObjectId, OpenMode.ForWrite);
                        // Lines that carry XData for this application name are left out of the
                        // geometry.
                        if (entity is Line && entity.GetXDataForApplication(StringTable.Get(42760)) == null)
                        {
                            Line line = (Line)entity;
                            //计算线的长度
                            if (ConfigReader.GetLengthText(line) > 300)
                            {
                                if (first)
                                {
                                    // The frame is rotated only when both |dx| and |dy| are at
                                    // least 30. For example, a first line from (0,0) to (1000,10)
                                    // has dy = 10, so k stays 0 and no line is rotated.
                                    if (!(System.Math.Abs(line.StartPoint.X - line.EndPoint.X) < 30d | System.Math.Abs(line.StartPoint.Y - line.EndPoint.Y) < 30d))
                                    {
                                        k = line.Angle;
                                        pt = line.StartPoint;
                                    }
                                    // Cleared even when k stays 0, so a later inclined line never
                                    // changes the frame.
                                    first = false;
                                }
                                // With k = 0 the line is stored as drawn. Otherwise it is turned
                                // by -k about pt, so an inclined strip lies along the X or Y axis.
                                // The bar is turned back by +k before it is drawn.
                                if (k == 0)
                                {
                                    xlines.Add(new X_LineD(line));
                                }
                                else
                                {
                                    X_LineD xline = new X_LineD(line);
                                    xlines.Add(xline.Rotation(pt, -k));
                                }
                            }
                        }
                        else if (entity is DBText)
                        {
                            //计算文字的类型
                            DBText dt = (DBText)entity;
                            // Texts that Classify rates 2 are kept in dts; they are moved next to
                            // the bar or erased later, depending on da4tPtS0wA. Every other text
                            // goes to cls, which is always erased once a bar is built.
                            int leixing = di.Classify(dt, 平板窗口.Settings);
                            if (leixing == 2)
                            {
                                //保存文字
                                dts.Add(dt);
                            }
                            else
                            {
                                cls.Add(dt);

                            }
                        }
                        else if (entity is Autodesk.AutoCAD.DatabaseServices.Polyline && entity.GetXDataForApplication(StringTable.Get(42776)) == null)
                        {
                            // Polylines without this application's XData are kept for the sketch
                            // line and erased at the end. Only polys[0] is used for measuring.
                            polys.Add(entity);
                        }
                        else if (entity is Autodesk.AutoCAD.DatabaseServices.Polyline2d && entity.GetXDataForApplication(StringTable.Get(42792)) == null)
                        {
                            // A Polyline2d is also kept for erasing. GetSketchLine casts to
                            // Polyline, so if one of these lands first in polys, the sketch line
                            // comes back as default.
                            polys.Add(entity);
                        }
                        else if (entity is Autodesk.AutoCAD.DatabaseServices.RotatedDimension)
                        {
                            Autodesk.AutoCAD.DatabaseServices.RotatedDimension rotateddimension = (Autodesk.AutoCAD.DatabaseServices.RotatedDimension)entity;
                            int len = 0;
                            // A dimension with override text gives its length directly. One
                            // without text is measured later, once the bar direction is known.
                            string dimensiontext = rotateddimension.DimensionText;
                            if (!string.IsNullOrEmpty(dimensiontext))
                            {
                                //获取长度，转为整数
                                len = (int)System.Math.Round(Conversion.Val(dimensiontext));
                                if (len > 0)
                                {
                                    Point3d point3d = rotateddimension.TextPosition;
                                    // Each length is stored with the text position and a 0, which
                                    // SplitLengths later resolves against the support positions.
                                    di.AddLength(new object[] { point3d, 0, len });
                                }
                                // In the 删除长度 mode, dimensions that gave a length are queued with
                                // cls for erasing.
                                if (平板窗口.Settings.da4tPtS0wA == 保留标注.删除长度)
                                {
                                    cls.Add(rotateddimension);
                                }
                            }
                            else
                            {
                                //文本无效，则根据尺寸标记的位置和长度值，计算出钢筋长度
                                rotatedDimensions.Add(rotateddimension);
                            }
                        }
                        else if (entity is Autodesk.AutoCAD.DatabaseServices.AlignedDimension)
                        {
                            // Unlike rotated dimensions, an aligned dimension without text is
                            // measured at once as the full distance between its extension points,
                            // with no projection into the frame.
                            Autodesk.AutoCAD.DatabaseServices.AlignedDimension rotateddimension = (Autodesk.AutoCAD.DatabaseServices.AlignedDimension)entity;
                            int len = 0;
                            string dimensiontext = rotateddimension.DimensionText;
                            if (!string.IsNullOrEmpty(dimensiontext))
                            {
                                //获取长度，转为整数
                                len = (int)System.Math.Round(Conversion.Val(dimensiontext));
                            }
                            else
                            {
                                Point3d pt1 = rotateddimension.XLine1Point;
                                Point3d pt2 = rotateddimension.XLine2Point;
                                X_LineD xline = new X_LineD(pt1, pt2);
                                len = (int)System.Math.Round(xline.Length);
                            }
                            if (len > 0)
                            {
                                Point3d point3d = (rotateddimension.TextPosition);

                                di.AddLength(new object[] { point3d, 0, len });
                            }
                            if (平板窗口.Settings.da4tPtS0wA == 保留标注.删除长度)
                            {
                                cls.Add(rotateddimension);
                            }
                        }
                        else if (entity is Autodesk.AutoCAD.DatabaseServices.BlockReference)
                        {
                            //设置直筋图案属性
                            Autodesk.AutoCAD.DatabaseServices.BlockReference blockreference = (Autodesk.AutoCAD.DatabaseServices.BlockReference)entity;
                            Autodesk.AutoCAD.DatabaseServices.AttributeCollection attributecollection = blockreference.AttributeCollection;
                            // Only a block with exactly one attribute is read, and its text is
                            // parsed as the bar specification.
                            if (attributecollection.Count == 1)
                            {
                                Autodesk.AutoCAD.DatabaseServices.AttributeReference attributereference = (Autodesk.AutoCAD.DatabaseServices.AttributeReference)transaction.GetObject(attributecollection[0], OpenMode.ForRead);
                                di.ReadSpec(attributereference.TextString, 平板窗口.Settings);

                            }
                        }
                    }
                }
                // No line longer than 300 was selected, so there is neither bar direction nor
                // support. The command ends as successful but saves nothing.
                if (xlines.Count == 0)
                {
                    return true;
                }
                // Fallback used when neither a specification nor its place came from the
                // selection.
                if (di.LacksSpec() && di.SpecPlace == null)
                {
                    if (DJ_F)
                    {
                        //从板筋标记线中找到最接近的钢筋线数据
                        int[] zk = ConfigReader.GetMarkerSpec(markerLines, markerData);
                        if (zk != null)
                        {
                            di.Spec = jj;
                            di.MarkerDiameter = zk[0];
                            if (zk.Length > 1) di.MarkerSpacing = zk[1];
                        }
                    }
                    else
                    {
                        // Without DJ_F the specification is read from a fixed text through the
                        // same parser as block attributes.
                        di.ReadSpec(StringTable.Get(42808), 平板窗口.Settings);
                    }
                }
                //判断钢筋是垂直还是水平
                bool vert = true;
                // A first line whose Y ends differ by no more than 50 is taken as a horizontal
                // support. The bar then runs vertically across it: vert stays true and positions
                // are read on Y.
                if (System.Math.Abs(xlines[0].Y1 - xlines[0].Y2) > 50)
                {
                    vert = false;
                }
                //对尺寸进行遍历，计算尺寸
                for (int i = 0, loopTo = rotatedDimensions.Count - 1; i <= loopTo; i++)
                {
                    // Rotated dimensions without text are measured only along the bar axis in the
                    // frame. For example, extension points (0,0) and (400,2000) with vert true
                    // give 2000, not the 2040 of the full distance.
                    Point3d pt1 = (rotatedDimensions[i].XLine1Point);
                    Point3d pt2 = (rotatedDimensions[i].XLine2Point);
                    X_LineD xline = new X_LineD(pt1, pt2);
                    if (k != 0)
                    {
                        xline = xline.Rotation(pt, -k);
                    }
                    //计算长度
                    int len = (int)System.Math.Round(vert ? System.Math.Abs(xline.Y1 - xline.Y2) : System.Math.Abs(xline.X1 - xline.X2));
                    if (len > 0)
                    {
                        Point3d point3d = (rotatedDimensions[i].TextPosition);

                        di.AddLength(new object[] { point3d, 0, len });
                    }
                }
                //节点的位置，不分方向，用于判断线段是否钢筋线
                List<double> vals = new List<double>();
                // Support positions are the lines that lie across the bar, within 50 of parallel
                // to the supports. Each contributes one coordinate on the bar axis.
                for (int i = 0, loopTo1 = xlines.Count - 1; i <= loopTo1; i++)
                {
                    var xline = xlines[i];
                    if (vert)
                    {
                        if (System.Math.Abs(xline.Y1 - xline.Y2) < 50d)
                        {
                            vals.Add(xline.Y1);
                        }
                    }
                    else if (System.Math.Abs(xline.X1 - xline.X2) < 50d)
                    {
                        vals.Add(xline.X1);
                    }
                }
                // Sorting must come before MergeSupports, which compares each value only with the
                // last one kept. For example, [3008, 0, 5, 3000, 6000] becomes [0, 5, 3000, 3008,
                // 6000] and then [0, 3000, 6000].
                vals = vals.Distinct().OrderBy(e => e).ToList();
                MergeSupports(ref vals);
                int val_n = vals.Count;
                // Index 0 is the low end of the bar axis and index 1 the high end. True marks an
                // end that gets the support hook instead of a labelled extension.
                bool[] isSupport = new bool[] { false, false };
                //求支座数量，如果只有一个支座，左右都画弯钩
                if (val_n > 1)
                {
                    X_LineD dly = default;
                    //移动位置在左右支座在相同板筋线上的情况下用
                    if (polys.Count > 0)
                    {
                        //只要有一个多段线，就可以用于计算距离。
                        dly = GetSketchLine(polys[0], new Point2d(pt.X, pt.Y), -k);
                    }
                    //计算钢筋长度
                    int[] len_ = new int[2];
                    // After this call, len_[0] is how far the bar reaches past vals[0] and len_[1]
                    // how far past the last position. 0 means no label on that side.
                    di.SplitLengths(k, pt, vert, vals, len_, ref jj);
                    //第一条线
                    X_LineD xline = steelLines[0];
                    //旋转
                    if (k != 0)
                    {
                        xline = xline.Rotation(pt, -k);
                    }
                    if (vert)
                    {
                        xline.Y2 = xline.Y1;
                    }
                    else
                    {
                        xline.X2 = xline.X1;
                    }
                    double[] xys = xline.Middle;
                    //先判断有没有弯钩
                    string fengxiang1 = 平板窗口.Settings.板中弯钩;
                    string fengxiang2 = 平板窗口.Settings.板中弯钩;
                    //默认为支座方向标数字，1标到支座处，2标到中间，0超长钢筋，标到正中间。
                    int sup = 0;
                    // fu and fd record which ends were labelled before len_ is rewritten. They
                    // later decide where the rounding surplus from LengthAdjuster goes.
                    bool fu = len_[0] > 0;
                    bool fd = len_[1] > 0;
                    if (len_[0] > 0 | len_[1] > 0)
                    {
                        sup = 2;
                        // With both ends labelled, the lengths are kept as they are, except under
                        // 标注到支座中, where half the gap next to each outer position is taken off. For
                        // example, vals [0,250,…,5750,6000] and len_ [1200,1200] give 1075 each.
                        if (len_[0] > 0 & len_[1] > 0)
                        {
                            //正常钢筋不需要移动钢筋线的坐标，只有标注到支座线中间的时候才移动
                            if (平板窗口.Settings.中部规则 == 中部规则类型.标注到支座中)
                            {
                                len_[0] = (int)System.Math.Round(len_[0] - (vals[1] - vals[0]) / 2d);
                                len_[1] = (int)System.Math.Round(len_[1] - (vals[val_n - 1] - vals[val_n - 2]) / 2d);
                            }
                        }
                        else
                        {
                            // jd1 and jd2 are the sketch line's ends on the bar axis. dly is still
                            // default here if no polyline was selected.
                            int jd1 = (int)System.Math.Round(vert ? dly.Y1 : dly.X1);
                            int jd2 = (int)System.Math.Round(vert ? dly.Y2 : dly.X2);
                            //左右支座在相同板筋线上的情况，高优先级判断
                            if (val_n == 2 & jd1 < vals[0] - 100d & jd2 > vals.Last() + 100d)
                            {
                                // aer is the longest label; under 标注到支座边 it also includes half the
                                // gap between the two positions.
                                double aer = len_.Max();
                                if (平板窗口.Settings.中部规则 == 中部规则类型.标注到支座边)
                                {
                                    aer = aer + (vals[1] - vals[0]) * 0.5d;
                                }
                                //如果有满足条件的标注文字，就已文字为准
                                if (dts.Count == 1)
                                {
                                    //必须要包含在文字范围内
                                    var zg = false;
                                    // With k = 0 the text's extents are compared directly with the
                                    // span from first to last position on the bar axis.
                                    Extents3d zf = dts[0].GeometricExtents;
                                    if (k == 0)
                                    {
                                        if (vert)
                                        {
                                            zg = vals[0] <= zf.MaxPoint.Y & vals.Last() >= zf.MinPoint.Y;
                                        }
                                        else
                                        {
                                            zg = vals[0] <= zf.MaxPoint.X & vals.Last() >= zf.MinPoint.X;
                                        }
                                    }
                                    else
                                    {
                                        //找到文字框的中点
                                        double x = zf.MinPoint.X + (zf.MaxPoint.X - zf.MinPoint.X) / 2.0;
                                        double y = zf.MinPoint.Y + (zf.MaxPoint.Y - zf.MinPoint.Y) / 2.0;
                                        Point2d p2d = new Point2d(x, y);
                                        double old = dts[0].Rotation;
                                        //临时移动文字方向到0度
                                        dts[0].Rotation = 0;
                                        Extents3d zf2 = dts[0].GeometricExtents;
                                        //求出文字的长度和宽度
                                        double tw = (zf2.MaxPoint.X - zf2.MinPoint.X) / 2d;
                                        //还原文字的方向角度
                                        dts[0].Rotation = old;
                                        Vector2d baseV = p2d - AcadHelper.ToPoint2d(pt);
                                        baseV = baseV.RotateBy(-k);
                                        //旋转文字坐标到标尺坐标
                                        p2d = AcadHelper.ToPoint2d(pt) + baseV;
                                        if (vert)
                                        {
                                            zg = vals[0] <= p2d.Y + tw & vals.Last() >= p2d.Y - tw;
                                        }
                                        else
                                        {
                                            zg = vals[0] <= p2d.X + tw & vals.Last() >= p2d.X - tw;
                                        }
                                    }
                                    // A text outside the span means the label is the reach on each
                                    // side. A text inside means it covers the whole bar, so the
                                    // span is taken off and the rest halved. For example, max 1250
                                    // and gap 250 give 500 per side.
                                    if (!zg)
                                    {
                                        len_[0] = (int)System.Math.Round(len_.Max() - (平板窗口.Settings.中部规则 == 中部规则类型.标注到支座中 ? (vals[1] - vals[0]) / 2d : 0d));
                                        len_[1] = len_[0];
                                    }
                                    else
                                    {
                                        int tempup = (int)System.Math.Round((len_.Max() - vals[1] + vals[0]) / 2d);
                                        len_[0] = tempup;
                                        len_[1] = tempup;
                                    }
                                }
                                else
                                {
                                    // With no single kept text, the sketch decides. For example, a
                                    // 3000-long sketch gives 1800, which beats aer = 1375, so each
                                    // end gets the full label; otherwise the label is split as
                                    // above.
                                    if (dly.Length * 0.6d > aer)
                                    {
                                        //间距小，左右都标到支座中间
                                        len_[0] = (int)System.Math.Round(len_.Max() - (平板窗口.Settings.中部规则 == 中部规则类型.标注到支座中 ? (vals[1] - vals[0]) / 2d : 0d));
                                        len_[1] = len_[0];
                                    }
                                    else
                                    {
                                        int tempup = (int)System.Math.Round((len_.Max() - vals[1] + vals[0]) / 2d);
                                        len_[0] = tempup;
                                        len_[1] = tempup;
                                    }
                                }
                            }
                            else
                            {
                                // The single label is moved to the side where the sketch sticks
                                // out. A sketch that starts after vals[0] and ends past the last
                                // position moves it to index 1, and the mirror case moves it to
                                // index 0.
                                if (dly.Length > 0d)
                                {
                                    //两边都在左右，需要调整到左边
                                    if (jd1 > vals[0] & jd2 > vals.Last() & len_[1] == 0)
                                    {
                                        len_[1] = len_[0];
                                        len_[0] = 0;
                                    }
                                    else if (jd1 < vals[0] & jd2 < vals.Last() & len_[0] == 0)
                                    {
                                        len_[0] = len_[1];
                                        len_[1] = 0;
                                    }
                                }
                                int val_max = len_.Max();
                                // The labelled low end gets the label length, and the high end
                                // gets -保护层, so the bar stops one cover short of the last
                                // position; for example, with cover 15 and the last position at
                                // 6000, it ends at 5985.
                                if (len_[0] > 0)
                                {
                                    len_[0] = val_max;
                                    if (val_n > 2)
                                    {
                                        if (平板窗口.Settings.中部规则 == 中部规则类型.标注到支座中)
                                        {
                                            len_[0] = (int)System.Math.Round(len_[0] - (vals[1] - vals[0]) / 2d);
                                        }
                                    }
                                    else
                                    {
                                        //如果是边板筋，如果选择了标注钢筋的保护层长度，将默认标注到支座的规则变成了标注主筋长度；另外还有标注图纸长度，钢筋中长度，按支座中线这几个选项。
                                        if (平板窗口.Settings.边部规则 == 边部规则类型.标注为钢筋长)
                                        {
                                            // Under 标注为钢筋长 the label becomes the whole bar. For
                                            // example, label 1500, vals [0,250] and cover 15 give
                                            // 1265, so the bar runs from -1265 to 235, 1500 long.
                                            len_[0] = (int)System.Math.Round(len_[0] - vals[1] + vals[0] + 平板窗口.Settings.保护层);
                                        }
                                        else if (平板窗口.Settings.边部规则 == 边部规则类型.标注到支座中)
                                        {
                                            len_[0] = (int)System.Math.Round(len_[0] - (vals[1] - vals[0]) / 2d);
                                        }
                                    }
                                    // That high end gets the support hook and counts as a support
                                    // end for the second-line test further down.
                                    len_[1] = 0 - 平板窗口.Settings.保护层;
                                    // sup = 1 puts the bar label between the bar start and the
                                    // first position, but only when there are exactly two
                                    // positions.
                                    if (val_n == 2) sup = 1;
                                    fengxiang2 = 平板窗口.Settings.支座弯钩;
                                    isSupport[1] = true;
                                }
                                else
                                {
                                    // The mirror of the branch above: the high end carries the
                                    // label, and the low end stops at cover inside vals[0] with
                                    // the support hook.
                                    len_[1] = val_max;
                                    if (val_n > 2)
                                    {
                                        //中部规则，如果标注到支座中，需要减掉半个支座宽度。
                                        if (平板窗口.Settings.中部规则 == 中部规则类型.标注到支座中)
                                        {
                                            len_[1] = (int)System.Math.Round(len_[1] - (vals[val_n - 1] - vals[val_n - 2]) / 2d);
                                        }
                                    }
                                    else
                                    {
                                        //边部规则
                                        if (平板窗口.Settings.边部规则 == 边部规则类型.标注为钢筋长)
                                        {
                                            // With the label at the high end, the gap used is the
                                            // one between the last two positions, since vals[1] is
                                            // no longer the nearest.
                                            len_[1] = (int)System.Math.Round(len_[1] - vals[val_n - 1] + vals[val_n - 2] + 平板窗口.Settings.保护层);
                                        }
                                        else if (平板窗口.Settings.边部规则 == 边部规则类型.标注到支座中)
                                        {
                                            len_[1] = (int)System.Math.Round(len_[1] - (vals[val_n - 1] - vals[val_n - 2]) / 2d);
                                        }
                                    }
                                    len_[0] = 0 - 平板窗口.Settings.保护层;
                                    fengxiang1 = 平板窗口.Settings.支座弯钩;
                                    isSupport[0] = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        //没有支座
                        len_[0] = 0 - 平板窗口.Settings.保护层;
                        len_[1] = 0 - 平板窗口.Settings.保护层;
                        fengxiang1 = 平板窗口.Settings.支座弯钩;
                        fengxiang2 = 平板窗口.Settings.支座弯钩;
                        isSupport[0] = true;
                        isSupport[1] = true;
                    }
                    //必要时调整钢筋的坐标为实际坐标
                    if (vert)
                    {
                        if (di.SpecPlace != null)
                        {
                            // When the specification's place is known, its element 0 is turned
                            // into the frame. Its coordinate across the bar then replaces the
                            // marker midpoint; a null value gives the origin.
                            object zt = NewLateBinding.LateIndexGet(di.SpecPlace, new object[] { 0 }, null);
                            Point3d ztp = zt == null ? default(Point3d) : (Point3d)zt;
                            //计算保存的钢筋线也是旋转不偏移的坐标
                            ztp = Geometry.Rotation(ztp, pt, -k);
                            xys[0] = ztp.X;
                        }
                        // The bar in frame coordinates runs from vals[0] - len_[0] to the last
                        // position plus len_[1]. The across coordinate comes from xys.
                        dly = new X_LineD(xys[0], vals[0] - len_[0], xys[0], vals.Last() + len_[1]);
                        //判断钢筋线的长度是否小于图纸中的钢筋长度
                        double bzh = dly.Length;
                        //平面上的长度，不需要偏移
                        if (fu | fd)
                        {
                            // RoundDigitsAdded updates bzh by ref and returns the shortfall to add. It
                            // is split evenly when both ends were labelled, and added on one end
                            // otherwise.
                            double zl = LengthAdjuster.RoundDigitsAdded(2, ref bzh);
                            // When both ends were labelled, the surplus is split equally between
                            // them; when one was, it all goes to that end. For example, a surplus
                            // of 20 moves each end by 10 in the first case.
                            if (fu & fd)
                            {
                                dly.Y1 -= zl * 0.5d;
                                dly.Y2 += zl * 0.5d;
                            }
                            else if (fu)
                            {
                                dly.Y1 -= zl;
                            }
                            else if (fd)
                            {
                                dly.Y2 += zl;
                            }
                        }
                        else
                        {
                            //平面上标注保护层长度，钢筋长度不足图纸中长度，从末端长出短缺的部分差
                            dly.Y2 += LengthAdjuster.RoundDigitsAdded(2, ref bzh);
                        }
                    }
                    else
                    {
                        if (di.SpecPlace != null)
                        {
                            object zt = NewLateBinding.LateIndexGet(di.SpecPlace, new object[] { 0 }, null);
                            Point3d ztp = zt == null ? default(Point3d) : (Point3d)zt;

                            //计算保存的钢筋线也是旋转不偏移的坐标
                            ztp = Geometry.Rotation(ztp, pt, -k);
                            xys[1] = ztp.Y;
                        }
                        // The same construction as the vertical case, with the axis and the across
                        // coordinate swapped.
                        dly = new X_LineD(vals[0] - len_[0], xys[1], vals.Last() + len_[1], xys[1]);
                        double bzh = dly.Length;
                        if (fu | fd)
                        {
                            double zl = LengthAdjuster.RoundDigitsAdded(2, ref bzh);
                            if (fu & fd)
                            {
                                dly.X1 -= zl * 0.5;
                                dly.X2 += zl * 0.5;
                            }
                            else if (fu)
                            {
                                dly.X1 -= zl;
                            }
                            else if (fd)
                            {
                                dly.X2 += zl;
                            }
                        }
                        else
                        {
                            dly.X2 += LengthAdjuster.RoundDigitsAdded(2, ref bzh);
                        }
                    }
                    //处理短排数标注信息，放置到中间
                    switch (sup)
                    {
                        // sup is turned from a mode into a label offset measured from the bar
                        // start. Case 1: the bar starts at -1265 and vals[0] is 0, so (0 + 1265) /
                        // 2 = 632.5, which Math.Round's banker's rounding makes 632.
                        case 1:
                            {
                                //左边支座中间
                                sup = (int)System.Math.Round((vals[0] - (vert ? dly.Y1 : dly.X1)) / 2d);
                                break;
                            }

                        // Case 2: the span from the bar start to vals[1], plus half the rest. For
                        // example, start -1000, vals[1] = 250 and end 6000 give 1250 + 2875 =
                        // 4125.
                        case 2:
                            {
                                //右边支座中间
                                sup = (int)System.Math.Round(vals[1] - (vert ? dly.Y1 : dly.X1) + ((vert ? dly.Y2 : dly.X2) - vals[1]) / 2d);
                                break;
                            }

                        default:
                            {
                                //最中间
                                sup = (int)System.Math.Round(dly.Length * 0.5);
                                break;
                            }
                    }
                    //如果有旋转，将附位置旋转到钢筋的位置
                    if (k != 0)
                    {
                        // The bar is turned back into drawing coordinates by +k, after every
                        // frame-based measurement is done.
                        dly = dly.Rotation(pt, k);
                    }
                    int zsl = 0;
                    // Stored lines are in the frame, while marker lines are in drawing
                    // coordinates, so xlines[0] is turned back by +k before they are compared.
                    xline = xlines[0];
                    //需要旋转钢筋线
                    if (k != 0)
                    {
                        xline = xline.Rotation(pt, k);
                    }
                    for (int i = 0, loopTo2 = steelLines.Count - 1; i <= loopTo2; i++)
                    {
                        X_LineD zx = steelLines[i];
                        // Each marker line's ends are replaced by the points RecentlyPt returns on
                        // the first long line, and the length between them is what gets counted.
                        double[] g1 = xline.RecentlyPt((zx.SPoint));
                        double[] g2 = xline.RecentlyPt((zx.EPoint));
                        zx = new X_LineD(g1, g2);
                        double len = zx.Length;
                        // The counts from all marker lines are added. NetLength, as shown, returns
                        // the spacing it is given.
                        zsl += BarCounter.Count((int)System.Math.Round(len), jj.JJ, 平板窗口.Settings.NetLength(jj.JJ));
                    }
                    // No bar to place: the command ends without committing, so nothing is appended
                    // and nothing is erased.
                    if (zsl <= 0)
                    {
                        return true;
                    }
                    else if (zsl > 0 & jj.ZJ2 > 0)
                    {
                        //根数按1/2钢筋长度开根
                        int z1 = (int)System.Math.Round(zsl / 2d);
                        jj.SL1 = z1;
                        jj.SL2 = zsl - z1;
                    }
                    else
                    {
                        jj.SL1 = zsl;
                        jj.SL2 = 0;
                    }
                    Line line = dly.Line;
                    line.SetDatabaseDefaults();
                    record_modelspace.AppendEntity(line);
                    transaction.AddNewlyCreatedDBObject(line, true);
                    line.Layer = StringTable.Get(42814);
                    //添加不计算的属性
                    string 编号 = 平板窗口.Settings.编号;
                    string dhao = Expression.RaiseNO(ref 编号);
                    平板窗口.Settings.编号 = 编号;
                    // nn is the number of joints from WriteBarData: the bar length divided by the
                    // stock length, truncated, so 20000 over 9000 gives 2.
                    int nn = WriteBarData(line, jj, fengxiang1, fengxiang2, sup, dhao);
                    //左右都有支座，支座多于5个，并且是非单根钢筋，就要添加第二条钢筋线
                    if (isSupport[0] & isSupport[1] & val_n > 5 & nn > 0 & zsl > 1)
                    {
                        //在两端各自添加300长的平行线，并将直线的两端移动300距离。
                        Vector2d v1 = AcadHelper.ToVector2d(line.EndPoint - line.StartPoint);
                        // The two lines end up 600 apart, each 300 to one side of the original
                        // position along the unit perpendicular.
                        Vector2d pg2 = AcadHelper.GetPerpendicular(v1.GetNormal());
                        var p1 = line.StartPoint - AcadHelper.ToVector3d(pg2 * 300d);
                        var p2 = line.EndPoint - AcadHelper.ToVector3d(pg2 * 300d);
                        line.StartPoint += AcadHelper.ToVector3d(pg2 * 300d);
                        line.EndPoint += AcadHelper.ToVector3d(pg2 * 300d);
                        //调整钢筋根数，分到两条钢筋线
                        NumericParser wjj = jj;
                        // The counts are shared between the two lines: either half of a single
                        // group, or the second group moved to the new line.
                        if (jj.SL2 == 0)
                        {
                            //钢筋根数除以2
                            wjj.SL1 = (int)System.Math.Round(jj.SL1 / 2d);
                            jj.SL1 -= wjj.SL1;
                        }
                        else
                        {
                            wjj.SL1 = jj.SL2;
                            wjj.SL2 = 0;
                            jj.SL2 = 0;
                        }
                        Line line2 = new Line(p1, p2);
                        line2.SetDatabaseDefaults();
                        record_modelspace.AppendEntity(line2);
                        transaction.AddNewlyCreatedDBObject(line2, true);
                        line2.Layer = StringTable.Get(42832);
                        //计算接头长度
                        int sjtl = 0, sjth = 0;
                        // For a 接头类型 value outside 1 to 3, the joint length is evaluated from the
                        // 接头长度 expression with each line's diameter. If it comes out 0, the type
                        // is switched to 套筒 and the grid is refreshed.
                        if ((int)平板窗口.Settings.接头类型 < 1 | (int)平板窗口.Settings.接头类型 > 3)
                        {
                            string jtc1 = 平板窗口.Settings.接头长度;

                            NumEval.Deformation(ref jtc1);
                            sjtl = (int)System.Math.Round(Conversion.Val(NumEval.Eval(jtc1, new string[] { StringTable.Get(42850), Conversions.ToString(jj.ZJ1), StringTable.Get(42856), Conversions.ToString(jj.ZJ1) })));
                            sjth = (int)System.Math.Round(Conversion.Val(NumEval.Eval(jtc1, new string[] { StringTable.Get(42862), Conversions.ToString(wjj.ZJ1), StringTable.Get(42868), Conversions.ToString(wjj.ZJ1) })));
                            if (sjtl == 0)
                            {
                                平板窗口.Settings.接头类型 = 接头类型.套筒;
                                PropertyGrid.SelectedObject = 平板窗口.Settings;
                            }
                        }

                        // The hook expressions are evaluated with the first diameter for the low
                        // end and the second line's diameter for the high end.
                        int reul = (int)System.Math.Round(Conversion.Val(NumEval.Eval(fengxiang1, new string[] { StringTable.Get(42874), Conversions.ToString(jj.ZJ1), StringTable.Get(42880), Conversions.ToString(jj.ZJ1) })));
                        int reul1 = (int)System.Math.Round(Conversion.Val(NumEval.Eval(fengxiang2, new string[] { StringTable.Get(42886), Conversions.ToString(wjj.ZJ1), StringTable.Get(42892), Conversions.ToString(wjj.ZJ1) })));
                        int[] jtsx = new int[] { sjtl, sjth };
                        int[] fs = new int[] { reul, reul1 };
                        int[] fn = new int[] { reul, reul1 };
                        // SteelLayoutBuilder gets the support positions, joint lengths, hooks,
                        // stock length and cover. fs and fn are passed with the same contents.
                        SteelLayoutBuilder jjd = new SteelLayoutBuilder(vals, 平板窗口.Settings.接头类型, jtsx, fs, fn, 平板窗口.Settings.原材长度, 平板窗口.Settings.保护层);
                        var ptz = new Point3d(平板窗口.Settings.字高, 平板窗口.Settings.字高, 平板窗口.Settings.字高);

                        var pTop = new Point3d(0, reul, 0);

                        var pDown = new Point3d(0, reul1, 0);
                        PropertyGrid.SelectedObject = 平板窗口.Settings;
                        // Both buffers use the mark, sup and text height that WriteBarData used.
                        // They replace the XData WriteBarData wrote on line, and are assigned only
                        // after AddJoints has been given them.
                        ResultBuffer ldd1 = CalSteelLine.CreateBarData(11, jj.Text4, dhao, jj.Text3, pTop, pDown, sup, ptz);
                        ResultBuffer ldd2 = CalSteelLine.CreateBarData(11, wjj.Text4, dhao, wjj.Text3, pTop, pDown, sup, ptz);

                        jjd.AddJoints(ldd1, ldd2);
                        line.XData = ldd1;
                        line2.XData = ldd2;
                    }
                    else if (平板窗口.Settings.da4tPtS0wA == 保留标注.保留长度 & dts.Count > 0)
                    {
                        //保留钢筋的长度标记
                        //处理文字的位置，放到钢筋线旁边。
                        //文字方向与原来一样
                        Vector2d per = AcadHelper.ToPoint2d(line.EndPoint) - AcadHelper.ToPoint2d(line.StartPoint);
                        Vector2d pt1 = per.GetNormal();
                        Vector2d pt2 = AcadHelper.GetPerpendicular(pt1);
                        for (int i = 0, loopTo3 = dts.Count - 1; i <= loopTo3; i++)
                        {
                            //求解点到线的最近距离。
                            double pqd = pt1.DotProduct(AcadHelper.ToPoint2d(dts[i].Position) - AcadHelper.ToPoint2d(line.StartPoint));
                            //求出点到写在线段上的位置坐标
                            var p1 = AcadHelper.ToPoint2d(line.StartPoint) + pt1.MultiplyBy(pqd);
                            //求解移动钢筋线的距离
                            double dist = dts[i].Height + 80d + 平板窗口.Settings.字高;
                            //然后求解点到线的距离转换为偏移钢筋线坐标。
                            p1 -= pt2.MultiplyBy(dist);
                            var mtp = Matrix3d.Displacement(AcadHelper.ToPoint3d(p1) - dts[i].Position);
                            dts[i].TransformBy(mtp);
                        }
                    }
                    //删除多段线
                    for (int i = 0, loopTo4 = polys.Count - 1; i <= loopTo4; i++)
                    {
                        // The sketch polylines are erased only once a bar has been drawn.
                        polys[i].Erase(true);
                    }
                    for (int i = 0, loopTo5 = cls.Count - 1; i <= loopTo5; i++)
                    {
                        // cls holds the texts Classify did not rate 2 and, in 删除长度 mode, the
                        // dimensions that gave a length.
                        cls[i].Erase(true);
                    }
                    if (平板窗口.Settings.da4tPtS0wA == 保留标注.删除长度)
                    {
                        // The kept label texts are erased only in 删除长度 mode; otherwise they were
                        // moved beside the bar above.
                        for (int i = 0, loopTo6 = dts.Count - 1; i <= loopTo6; i++)
                        {
                            dts[i].Erase(true);
                        }
                    }
                    for (int i = 0, loopTo7 = rotatedDimensions.Count - 1; i <= loopTo7; i++)
                    {
                        // Rotated dimensions without text are erased whatever the mode, since
                        // their measured length now lives in the bar data.
                        rotatedDimensions[i].Erase(true);
                    }
                }
                //存储数据
                transaction.Commit();
            }
            // Also reached when fewer than two positions were found; in that case the commit saved
            // no new entity.
            return true;
        }
        #endregion
    }
}
