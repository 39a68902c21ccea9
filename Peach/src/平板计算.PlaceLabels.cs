/*
 * Labels a slab span from up to four pairs of points given as X/Y arrays. It first undoes the tilt
 * of the a→b direction. It then builds one or two span lines from the straightened points and sets
 * SL1 on the X and Y spacing tables using BarCounter. Last, it writes one or two DBText labels
 * into model space in a single transaction, turning the span lines back to the original tilt. Each
 * call also advances Settings.编号 and points the PropertyGrid at Settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using _AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Xml.XPath;

namespace Peach
{
	public partial class 平板计算
	{
		/// <summary>
		/// When g is null only a, b, c, e and f are read; otherwise all eight points are read.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    static void PlaceLabels(dynamic a, dynamic b, dynamic c, dynamic d, dynamic e, dynamic f, dynamic g, dynamic h)
	    {
	        #region 按照用户定义的规则顺序标注尺寸

	        // i and j are the same objects as XSpacingTable and YSpacingTable, so the SL1
	        // assignments below change those tables directly.
	        NumericParser i = XSpacingTable;
	        NumericParser j = YSpacingTable;
	        
	        // k stays 0 and l stays at the origin when a and b differ by less than 30 in X or in
	        // Y, so nearly axis-aligned input is never rotated.
	        System.Double k = 0;
	        Autodesk.AutoCAD.Geometry.Point3d l = new Autodesk.AutoCAD.Geometry.Point3d();
	        X_LineD V_Line1 = new X_LineD();
	        X_LineD V_Line2 = new X_LineD();

	        if (!(Math.Abs(a[0] - b[0]) < 30 || Math.Abs(a[1] - b[1]) < 30)) 
	        {
	            X_LineD V_Line = new X_LineD(a, b);
	            k = V_Line.GetAngle();
	            l = new Autodesk.AutoCAD.Geometry.Point3d(a[0], a[1], 0);
	        }

	        if (g == null)
	        {
	            if (k != 0)
	            {
	                // Rotating by -k about a makes a→b axis-aligned, so spans can be read from
	                // plain X or Y coordinates; d, g and h are not used on this path.
	                a = Geometry.Rotation(a[0], a[1], new double[] { l.X, l.Y }, -k);
	                b = Geometry.Rotation(b[0], b[1], new double[] { l.X, l.Y }, -k);
	                c = Geometry.Rotation(c[0], c[1], new double[] { l.X, l.Y }, -k);
	                e = Geometry.Rotation(e[0], e[1], new double[] { l.X, l.Y }, -k);
	                f = Geometry.Rotation(f[0], f[1], new double[] { l.X, l.Y }, -k);
	            }
	            

	            X_LineD L_4 = new X_LineD(b, c);
	            X_LineD L_2 = new X_LineD(e, f);

	            if (Math.Abs(b[0] - a[0]) > Math.Abs(b[1] - a[1]))
	            //X轴向 =================================================================
	            {
	                // Setting X2 to X1 leaves L_2 spanning only the Y difference between e and f.
	                // Only V_Line2 is filled here: a horizontal line at L_2's mid height, running
	                // across b–c plus Overhang at both ends.
	                L_2.X2 = L_2.X1; // 内外等宽
	                double[] m = L_2.Middle;
	                V_Line2.Y1 = m[1];
	                V_Line2.Y2 = m[1];
	                V_Line2.X1 = Math.Min(L_4.X1, L_4.X2) - 平板窗口.Settings.Overhang;
	                V_Line2.X2 = Math.Max(L_4.X1, L_4.X2) + 平板窗口.Settings.Overhang;

	                // The count goes with the spec it is labelled with, at that spec's spacing.
	                i.SL1 = BarCounter.Count((int)Math.Round(L_2.Length), i.JJ, 平板窗口.Settings.NetLength(i.JJ));
	            }
	            else
	            {
	                // Mirror of the X branch: L_2 keeps only its X span, and only V_Line1 is
	                // filled, as a vertical line across b–c plus Overhang.
	                L_2.Y2 = L_2.Y1; // 内外等高
	                double[] m = L_2.Middle;
	                V_Line1.X1 = m[0];
	                V_Line1.X2 = m[0];
	                V_Line1.Y1 = Math.Min(L_4.Y1, L_4.Y2) - 平板窗口.Settings.Overhang;
	                V_Line1.Y2 = Math.Max(L_4.Y1, L_4.Y2) + 平板窗口.Settings.Overhang;

	                j.SL1 = BarCounter.Count((int)Math.Round(L_2.Length), j.JJ, 平板窗口.Settings.NetLength(j.JJ));
	            }
	        }
	        else
	        {
	            if (k != 0)
	            {
	                a = Geometry.Rotation(a[0], a[1], new double[] { l.X, l.Y }, -k);
	                b = Geometry.Rotation(b[0], b[1], new double[] { l.X, l.Y }, -k);
	                c = Geometry.Rotation(c[0], c[1], new double[] { l.X, l.Y }, -k);
	                d = Geometry.Rotation(d[0], d[1], new double[] { l.X, l.Y }, -k);
	                e = Geometry.Rotation(e[0], e[1], new double[] { l.X, l.Y }, -k);
	                f = Geometry.Rotation(f[0], f[1], new double[] { l.X, l.Y }, -k);
	                g = Geometry.Rotation(g[0], g[1], new double[] { l.X, l.Y }, -k);
	                h = Geometry.Rotation(h[0], h[1], new double[] { l.X, l.Y }, -k); //进行无倾斜处理，
	            }

	            // Each list gets four coordinates. After sorting, items [1] and [2] bound the
	            // inner span, and the gaps [0]–[1] and [2]–[3] are the two outer edges.
	            List<double> V_X = new List<double>();
	            List<double> V_Y = new List<double>();

	            if (Math.Abs(b[0] - a[0]) > Math.Abs(b[1] - a[1])) //第一个判断条件是判断水平方向的距离长还是垂直于水平方向的长
	            {

	                V_X.Add(a[0]);
	                V_X.Add(b[0]);
	                V_X.Add(c[0]);
	                V_X.Add(d[0]);
	                V_Y.Add(e[1]);
	                V_Y.Add(f[1]);
	                V_Y.Add(g[1]);
	                V_Y.Add(h[1]);
	            }
	            else
	            {
	                //第一组元素
	                V_Y.Add(a[1]);
	                V_Y.Add(b[1]);
	                V_Y.Add(c[1]);
	                V_Y.Add(d[1]);
	                //第二组元素
	                V_X.Add(e[0]);
	                V_X.Add(f[0]);
	                V_X.Add(g[0]);
	                V_X.Add(h[0]);
	            }

	            //sort对数列按升序排序
	            V_X = V_X.OrderBy(o => o).ToList();
	            V_Y = V_Y.OrderBy(o => o).ToList();

	            // Example: with V_X = [0,200,5200,5400] and V_Y = [0,200,3200,3400], V_Line1 runs
	            // from 200−Overhang to 5200+Overhang at Y 1700. V_Line2 runs from 200−Overhang to
	            // 3200+Overhang at X 2700.
	            V_Line1.X1 = V_X[1] - 平板窗口.Settings.Overhang;
	            V_Line1.X2 = V_X[2] + 平板窗口.Settings.Overhang;
	            V_Line1.Y1 = V_Y[1] + (V_Y[2] - V_Y[1]) / 2;
	            V_Line1.Y2 = V_Line1.Y1;

	            V_Line2.Y1 = V_Y[1] - 平板窗口.Settings.Overhang;
	            V_Line2.Y2 = V_Y[2] + 平板窗口.Settings.Overhang;
	            V_Line2.X1 = V_X[1] + (V_X[2] - V_X[1]) / 2;
	            V_Line2.X2 = V_Line2.X1;

	            // Half the net length, rounded; for example a NetLength of 375 gives 187.5, which
	            // rounds to 188.
	            int Int_XCX = (int)Math.Round(平板窗口.Settings.NetLength(i.JJ) / 2.0); //求出X方向纯长
	            int Int_YCX = (int)Math.Round(平板窗口.Settings.NetLength(j.JJ) / 2.0); //求出Y方向纯长

	            // i.SL1 adds the counts for the two outer Y gaps (200 and 200 in the example
	            // above); j.SL1 does the same for the two outer X gaps.
	            i.SL1 = BarCounter.Count((int)Math.Round(Math.Abs(V_Y[0] - V_Y[1])), i.JJ, Int_XCX) +
	                    BarCounter.Count((int)Math.Round(Math.Abs(V_Y[2] - V_Y[3])), i.JJ, Int_XCX);
	            j.SL1 = BarCounter.Count((int)Math.Round(Math.Abs(V_X[0] - V_X[1])), j.JJ, Int_YCX) +
	                    BarCounter.Count((int)Math.Round(Math.Abs(V_X[2] - V_X[3])), j.JJ, Int_YCX);
	        }

	        #endregion

	        #region 创建标注
	        // Text is appended to model space inside this one transaction and only enters the
	        // drawing at Commit.
	        Transaction t = AcadHelper.StartTransaction();
	        using (t)
	        {
	            BlockTable b2 = (BlockTable)t.GetObject(AcadHelper.GetDatabase().BlockTableId, OpenMode.ForRead);
	            BlockTableRecord bs = (BlockTableRecord)t.GetObject(b2[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
	            string str编号 = 平板窗口.Settings.编号;
	            // RaiseNO returns the type text and changes str编号 through ref. The new number is
	            // written back to Settings, and the grid is pointed at Settings again.
	            string str类型 = Expression.RaiseNO(ref str编号);
	            平板窗口.Settings.编号 = str编号;

	            PropertyGrid.SelectedObject = 平板窗口.Settings;

	            double double_x距 = V_Line1.Length;
	            double double_y距 = V_Line2.Length;

	            // Spans of 100 or less get no label and are not rotated. A labelled line is
	            // rotated back by k about l to match the drawing's original tilt.
	            if (double_x距 > 100)
	            {
	                LengthAdjuster.RoundDigits(3, ref double_x距);
	                if (k != 0)
	                {
	                    V_Line1 = V_Line1.Rotation(l, k);
	                }
	            }

	            if (double_y距 > 100)
	            {
	                LengthAdjuster.RoundDigits(3, ref double_y距);
	                if (k != 0)
	                {
	                    V_Line2 = V_Line2.Rotation(l, k);
	                }
	            }

	            if (double_x距 > 100 & double_y距 > 100)
	            {
	                //非0距离
	                double double_文字距离 = (平板窗口.Settings.字高 + 60) * 0.6;
	                double[] double_交集 = V_Line1.IntersectPt(V_Line2);
	                
	                // (−sin k, cos k) is the unit normal to the tilted X direction. The X-span
	                // label therefore sits one offset to one side of the intersection, and the
	                // Y-span label sits the same distance to the other side.
	                DBText MyText = GetText(
	                    str类型,  new double[] { double_交集[0] - Math.Sin(k) * double_文字距离, double_交集[1] + Math.Cos(k) * double_文字距离 }, i, (int)Math.Round(double_x距), k);

	                DBText MyText2 = GetText(
	                    str类型, new double[] { double_交集[0] + Math.Sin(k) * double_文字距离, double_交集[1] - Math.Cos(k) * double_文字距离 }, j, (int)Math.Round(double_y距), k);

	                bs.AppendEntity(MyText);
	                t.AddNewlyCreatedDBObject(MyText, true);
	                bs.AppendEntity(MyText2);
	                t.AddNewlyCreatedDBObject(MyText2, true);
	            }
	            else if (double_x距 > 100 | double_y距 > 100)
	            {
	                // With only one span labelled, the text goes at that line's midpoint. The
	                // X-span text is turned a further quarter turn and uses j; the Y-span text
	                // keeps angle k and uses i.
	                if (double_x距 > 100)
	                {
	                    double[] double_文字位置 = V_Line1.Middle;
	                    DBText MyText3 = GetText(
	                        str类型, new double[] { double_文字位置[0], double_文字位置[1] }, j, (int)Math.Round(double_x距), k + Math.PI / 2);

	                    bs.AppendEntity(MyText3);
	                    t.AddNewlyCreatedDBObject(MyText3, true);
	                }
	                else
	                {
	                    double[] double_文字位置 = V_Line2.Middle;
	                    DBText MyText3 = GetText(
	                        str类型, new double[] { double_文字位置[0], double_文字位置[1] }, i, (int)Math.Round(double_y距), k);

	                    bs.AppendEntity(MyText3);
	                    t.AddNewlyCreatedDBObject(MyText3, true);
	                }
	            }

	            // If Commit is not reached, disposing t at the end of the using block discards
	            // every appended text.
	            t.Commit();
	        }
	        #endregion
	    }
	}
}
