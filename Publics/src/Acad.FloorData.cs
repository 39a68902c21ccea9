/*
 * Turns entities picked from the CAD drawing into plain data. PickFloorData sorts and merges line
 * positions into X and Y grid lists and reads two text labels. GetFloorTopTteelData reads a
 * cross-section by calling, in order, fanhuifangxiang, fanhuigangjinxianzuobiao, fanhuipeijin and
 * fanhuichangdu; the last two share the outline array and the wz code through ref parameters.
 * DrawPolyLine adds a polyline carrying extended data, and PickTieBeamData sorts beam text into
 * caller-owned ref strings. The instance fields c_Text, c_Line and c_PLine hold whichever entity
 * is being read, so any method that reads them sees the last assignment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Publics.Properties;
using ToCAD;

namespace Publics
{
	public partial class Acad : Methods
	{
		#region=======读取桥梁/隧道图框数据=======
		/// <summary>
		/// 读取平法图纸的边界数据：X、Y坐标数据；文字坐标数据；轴线范围；层高
		/// </summary>
		/// <param name="tc">图层</param>
		/// <param name="wzmpj">文字名拼接字符串</param>
		/// <param name="has_zdybh">自定义编号对照集</param>
		/// <param name="gldyxt">过滤低于限度的线段</param>
		/// <param name="sfsc">是否删除图元</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ArrayList PickFloorData(string tc, string wzmpj, Hashtable has_zdybh, int gldyxt, bool sfsc)
		{
			// Any exception is swallowed by the empty catch, so callers may get fewer than four
			// items: an empty list when no near-vertical line exists (dataX[0] throws), and only
			// the X list when no other line exists.
			ArrayList arrData = new ArrayList();
			
			try
			{
				List<double> dataX = new List<double>();
				List<double> dataY = new List<double>();
				string zj = "", cj = "";
				BoFang(Resources.Publics_sound_jstk);
				ToCAD.SelectionSet mySel = mySelectionSets(Resources.All, tc);
				int n = mySel.Count;
				if (n > 0)
				{
					BoFang(Resources.Publics_sound_jsztqk);
					for (int m = 0; m < n; m++)
					{
						// Multiline text is never read here; it is only deleted when sfsc is true.
						if (mySel[m].ObjectName == Resources.Publics_Acad_PickFloorData_ObjectName_AcDbMText)
						{
							if (sfsc) mySel[m].Delete();//删除图元
						}
						else if (mySel[m].ObjectName == Resources.Publics_Acad_PickFloorData_AcDbBlockReference || mySel[m].ObjectName == Resources.Publics_Acad_PickFloorData_ObjectName_AcDbText)
						{
							this.c_Text = mySel[m];
							string txt = this.c_Text.TextString.Trim();
							// Both the header match and the lookup in has_zdybh below use the text
							// as returned by thgjfh, not the raw string.
							txt = thgjfh(txt,GlobalSetup.yjgfh,GlobalSetup.ejgfh,GlobalSetup.sjgfh,GlobalSetup.sijgfh);
							string szmHead = Resources.Publics_wzmGetHead_reg_wzmH;
							if (System.Text.RegularExpressions.Regex.IsMatch(txt, szmHead))
							{				
								System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(txt,szmHead);
								// Only groups 1, 3 and 5 are kept, joined by a resource string;
								// groups 2 and 4 are dropped.
								txt = match.Groups[1].Value + match.Groups[3].Value + Resources.Publics_Acad_PickFloorData_szmHead + match.Groups[5].Value;

								// Rotation below 0.785 or above 5.5 radians is within about 45° of
								// horizontal. The first such label fills zj and any later one
								// fills cj, while labels at other angles always go to cj. Later
								// labels overwrite earlier ones.
								if (this.c_Text.Rotation < 0.785 || this.c_Text.Rotation > 5.5)
								{
									if (zj == "") zj = txt; else cj = txt;
								}
								else
								{
									cj = txt;
								}
								if (sfsc) mySel[m].Delete();//删除图元
							}
							else
							{
								try
								{
									// Hashtable returns null for a missing key, so ToString throws
									// and the catch asks the user for the text instead.
									txt = has_zdybh[txt].ToString();
								}
								catch
								{
									txt = PromptInputString(Resources.Publics_Acad_PickFloorData_txt_1_1 + wzmpj + Resources.Publics_Acad_PickFloorData_txt_2,wzmpj);
								}
								string[] arrTxt = TextBoxValue(txt);
								zj = arrTxt[0];
								cj = arrTxt[1];
							}
						}
						else if (mySel[m].ObjectName == Resources.Publics_Acad_PickFloorData_AcDbLine)
						{
							this.c_Line = mySel[m];
							// The angle is folded into 0..π, and 1.5–1.6 brackets π/2 (about
							// 1.5708). Near-vertical lines give X positions; every other line,
							// slanted ones included, gives a Y position.
							double ang = this.c_Line.Angle>Math.PI?this.c_Line.Angle-Math.PI:this.c_Line.Angle;
							if (ang > 1.5 && ang < 1.6)
							{
								dataX.Add(this.c_Line.StartPoint[0]);
							}
							else
							{
								dataY.Add(this.c_Line.StartPoint[1]);
							}
						}
					}
				}

				// After sorting, a value is kept only if it exceeds the last kept value by more
				// than gldyxt. With gldyxt 50, the values 0, 30, 60, 6000 become 0, 60, 6000,
				// since 30 is dropped but 60 clears the kept 0.
				dataX.Sort();
				dataY.Sort();
				List<double> dataX0 = new List<double>();
				dataX0.Add(dataX[0]);
				for (int m = 1; m < dataX.Count; m++)
				{
					if (dataX[m] > dataX0[dataX0.Count - 1] + gldyxt)
					{
						dataX0.Add(dataX[m]);
					}
				}
				// Two grid lines more than 300 apart, or three, are padded to four, with new lines
				// placed 100 inside the existing ones; two closer lines are kept as they are.
				// Example with two: 0, 6000 becomes 0, 100, 5900, 6000.
				if (dataX0.Count < 4&&dataX0.Count>1)
				{
					if (dataX0.Count == 2 && dataX0[1] - dataX0[0] > 300)
					{
						dataX0.Insert(1, dataX0[1] - 100);
						dataX0.Insert(1, dataX0[0] + 100);
					}
					else if (dataX0.Count == 3)
					{
						// With three lines, a fourth goes 100 inside the end of the wider gap. For
						// 0, 4000, 5000 the first gap is wider, giving 0, 100, 4000, 5000.
						if (dataX0[1] - dataX0[0] > dataX0[2] - dataX0[1])
						{
							dataX0.Insert(1, dataX0[0] + 100);
						}
						else
						{
							dataX0.Insert(2, dataX0[2] - 100);
						}
					}
				}
				arrData.Add(dataX0);//x坐标
				
				// Y positions go through the same merge and padding as X.
				List<double> dataY0 = new List<double>();
				dataY0.Add(dataY[0]);
				for (int m = 1; m < dataY.Count; m++)
				{
					if (dataY[m] > dataY0[dataY0.Count - 1] + gldyxt)
					{
						dataY0.Add(dataY[m]);
					}
				}
				if (dataY0.Count < 4 && dataY0.Count > 1)
				{
					if (dataY0.Count == 2 && dataY0[1] - dataY0[0] > 300)
					{
						dataY0.Insert(1, dataY0[1] - 100);
						dataY0.Insert(1, dataY0[0] + 100);
					}
					else if (dataY0.Count == 3)
					{
						if (dataY0[1] - dataY0[0] > dataY0[2] - dataY0[1])
						{
							dataY0.Insert(1, dataY0[0] + 100);
						}
						else
						{
							dataY0.Insert(2, dataY0[2] - 100);
						}
					}
				}
				arrData.Add(dataY0);//Y坐标
				
				arrData.Add(zj);//轴距
				arrData.Add(cj);//层高
			}
			catch
			{
			}
			return arrData;
		}

		//得到桥梁的文字名
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string[] TextBoxValue(string pj)
		{
			// "a,b" gives {a, b}, "a" gives {a, a}, and parts after the second comma are ignored.
			string[] result = new string[2];
			string[] values = pj.Split(',');
			result[0] = values[0];
			if (values.Length > 1)
			{
				result[1] = values[1];
			}
			else
			{
				result[1] = values[0];
			}
			return result;
		}

		#endregion
		#region=======桥梁/隧道横剖面相关=======
		//桥梁/隧道横剖面=====定义桥梁横剖面数据
		/// <summary>
		/// 读取桥梁顶底板------或：隧道拱顶和仰拱
		/// </summary>
		/// <param name="wzmcd">文字名长度</param>
		/// <param name="color">颜色</param>
		/// <param name="sfsc">是否删除图元</param>
		/// <param name="wzmpj">文字名拼接字符串</param>
		/// <param name="has_zdybh">自定义编号对照集</param>
		/// <param name="lbx">图层</param>
		/// <returns></returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ArrayList GetFloorTopTteelData(int wzmcd, int color, bool sfsc, string wzmpj, Hashtable has_zdybh, string lbx)
		{
			// The result is empty when nothing is selected or no matching line exists, and just
			// {2} on a direction conflict. Otherwise it is {direction, sorted line positions,
			// outline array, wz, label, lengths}.
			ArrayList arrFTT = new ArrayList();
			BoFang(Resources.Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtf);
			//查找旁边的围圈轮廓线
			//得到靠近轮廓的横线
			ToCAD.SelectionSet mySel = mySelectionSets(Resources.Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtf1, lbx);
			int mySelCount = mySel.Count;
			if (mySelCount > 0)
			{
				//方向：1-绘图工具X方向和横剖面绘图X方向一致；绘图工具Y方向和横剖面绘图Y方向一致
				//     0-绘图工具X方向和横剖面绘图Y方向一致；绘图工具Y方向和横剖面绘图X方向一致
				//     2-冲突
				int direction = fanhuifangxiang(mySel);
				if (direction == 2)
				{
					arrFTT.Add(direction);
					return arrFTT;
				}
				List<double> wzpd = new List<double>();
				for (int j = 0; j < mySelCount; j++)
				{
					if (mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtfZl)
					{
						this.c_Line = mySel[j];
						// direction also serves as a coordinate index: 0 reads each line's X and 1
						// reads its Y.
						wzpd.Add(this.c_Line.StartPoint[direction]);//取轮廓线的x或y坐标,有偏差
					}
				}
				if (wzpd.Count == 0) return arrFTT;
				wzpd.Sort();
				double[] arrGjXy = fanhuigangjinxianzuobiao(mySel);
				int pjlyl = 150;//偏差量余量150
				int wz = 0;//文字位置；左上-左下-右下
				// fanhuigangjinxianzuobiao leaves all four values at zero when it finds no
				// polyline, so two zeros mark the case with no outline.
				if (arrGjXy[0] == 0 && arrGjXy[3] == 0)
				{
					wz = 10;//无边界
				}
				else
				{
					// The outline's two ends along the same axis are tested against the line span
					// widened by 150. For lines at 1000..5000 the bounds are 850 and 5150: an
					// outline from 900 to 5100 gives 22 and one from 500 to 5100 gives 12. An end
					// exactly on a bound falls through to 11.
					double bj_0 = wzpd[0] - pjlyl;
					double bj_1 = wzpd[wzpd.Count-1] + pjlyl;
					double xy_0 = arrGjXy[direction];
					double xy_1 = arrGjXy[2 + direction];
					if (xy_0 > bj_0 && xy_1 < bj_1) wz = 22;
					else if (xy_0 > bj_0 && xy_1 > bj_1) wz = 21;
					else if (xy_0 < bj_0 && xy_1 < bj_1) wz = 12;
					else wz = 11;
				}
				arrFTT.Add(direction);
				arrFTT.Add(wzpd);
				// The array is added before fanhuichangdu may rewrite it through ref. Because the
				// list holds the same array object, those changes show in the result.
				arrFTT.Add(arrGjXy);

				//配金编号
				string[] arrPeiJin = fanhuipeijin(mySel, color, wzmpj, has_zdybh);//文字数据


				// The second label part, a number or "", becomes fanhuichangdu's default length.
				// wz is passed by ref and added only afterwards, so the result carries the
				// adjusted code.
				int[] arrChangDu = fanhuichangdu(mySel, ref arrGjXy, direction, wzpd[0], ref wz, wzmcd, arrPeiJin[1], color, sfsc);
				arrFTT.Add(wz);
				arrFTT.Add(arrPeiJin[0]);
				arrFTT.Add(arrChangDu);
			}
			return arrFTT;
		}
		//
		//桥梁/隧道横剖面=====返回方向
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int fanhuifangxiang(ToCAD.SelectionSet mySel)
		{//0:x；1:y；2:冲突
			// Only the first matching line is checked. A steep line with a horizontal spread of at
			// most 5 gives 0, and a flat line with a vertical spread of at most 5 keeps 1.
			// Anything wider is a conflict. With no matching line the result stays 1.
			int fx = 1;
			for (int j = 0; j < mySel.Count; j++)
			{
				if (mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcadDocClass_rtfZl)
				{
					this.c_Line = mySel[j];
					double x = Math.Abs(this.c_Line.StartPoint[0] - this.c_Line.EndPoint[0]);
					double y = Math.Abs(this.c_Line.StartPoint[1] - this.c_Line.EndPoint[1]);
					if (x < y)
					{
						if (x > 5) fx = 2; else fx = 0;
					}
					else if (y > 5) fx = 2;
					break;
				}
			}
			return fx;
		}
		//桥梁/隧道横剖面=====得到围圈轮廓线坐标
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private double[] fanhuigangjinxianzuobiao(ToCAD.SelectionSet mySel)
		{
			double[] arrGjXy = new double[4];
			for (int j = 0; j < mySel.Count; j++)
			{
				if (mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbPolyline)
				{
					this.c_PLine = mySel[j];
					// The bounding box is read as min X, min Y, max X, max Y.
					double[] extxrt = this.c_PLine.GetBoundingBox();
					double[] xy_1 = new double[]{extxrt[0],extxrt[1]};
					double[] xy_2 = new double[]{extxrt[2],extxrt[3]};
					double x = xy_2[0] - xy_1[0];
					double y = xy_2[1] - xy_1[1];
					if (x > y)
					{
						//横，设置两个点的y值相等
						arrGjXy[0] = xy_1[0];//x1
						arrGjXy[1] = xy_2[1];//y1
						arrGjXy[2] = xy_2[0];//x2
						arrGjXy[3] = xy_2[1];//y2
					}
					else
					{
						//竖向，设置两个点的x值相等
						arrGjXy[0] = xy_1[0];	
						arrGjXy[1] = xy_1[1];
						arrGjXy[2] = xy_1[0];
						arrGjXy[3] = xy_2[1];						
					}
					// A polyline with fewer than 13 coordinate values is deleted and ends the
					// scan. Larger ones are recorded but the scan goes on, so a later polyline
					// overwrites them.
					if (this.c_PLine.Coordinates.Length < 13)
					{
						mySel[j].Delete();//删除矩形线
						break;
					}
				}
			}
			return arrGjXy;
		}

		//配金编号
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private string[] fanhuipeijin(ToCAD.SelectionSet mySel, int color, string wzmpj, Hashtable has_zdybh)
		{
			// Slot 0 receives the label and slot 1 an optional second part, which stays "" unless
			// the lookup supplies one.
			string[] arrPeiJin = new string[] { "", "" };
			int j = 0;
			while (j < mySel.Count)
			{
				try
				{
					if (mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbBlockReference || mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbText)
					{
						this.c_Text = mySel[j];
						string zdybMm = this.c_Text.TextString.Trim();
						//过滤轴线号1-1等，过滤zdy编号未定义于600-240-180等。
						if (zdybMm.Contains("-") || zdybMm.Contains("Ｃ") || IsNumeric(zdybMm) < 400)
						{
							arrPeiJin[0] = thgjfh(zdybMm,GlobalSetup.yjgfh,GlobalSetup.ejgfh,GlobalSetup.sjgfh,GlobalSetup.sijgfh);
							string szmHead=Resources.Publics_wzmGetHead_reg_wzmH;
							//12C20@100;12@20/15;C12@150;C12@25/15;12C@100
							if (System.Text.RegularExpressions.Regex.IsMatch(arrPeiJin[0], szmHead))
							{
								System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(arrPeiJin[0],szmHead);
								arrPeiJin[0] = match.Groups[1].Value + match.Groups[3].Value + Resources.Publics_Acad_GetFloorTopTteelData_szmHead_1 + match.Groups[5].Value;
								// Before deletion the text is moved to one of two layers, chosen
								// by whether its rotation is below 1 radian.
								if (this.c_Text.Rotation < 1)
								{
									mySel[j].Layer = Resources.Publics_Acad_GetFloorTopTteelData_zj;
								}
								else
								{
									mySel[j].Layer = Resources.Publics_Acad_GetFloorTopTteelData_cj;
								}
								mySel[j].Delete();//删除图元
							}
							else if (arrPeiJin.Length > 0 && arrPeiJin.Length < 6)
							{
								try
								{
									//自定义编号管理
									string zdybmd = has_zdybh[zdybMm].ToString();
									string[] arrs = zdybmd.Split(' ');
									arrPeiJin[0] = arrs[0];
									if(arrs.Length >1) arrPeiJin[1] = arrs[1];//有反向编号
									mySel[j].Delete();//删除图元
								}
								catch
								{
									// The user is prompted when the key is missing (null ToString
									// throws). The text is then not deleted and slot 1 stays "".
									arrPeiJin[0] = PromptInputString(Resources.Publics_Acad_PickFloorData_txt_1_1 + wzmpj, wzmpj);
								}
							}
							else
							{
								arrPeiJin[0] = Resources.Publics_Acad_GetFloorTopTteelData_mkzdMm;
							}
							break;
						}
					}
				}
				catch
				{
				}
				j++;
			}
			return arrPeiJin;
		}
		//
		//桥梁/隧道横剖面======得到偏移长度
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int[] fanhuichangdu(ToCAD.SelectionSet mySel, ref double[] pl_xy, int xy, double left, ref int wz, int wzmcd, string zdybhcd,int color,bool sfsc)
		{
			int[] arrChangDu = new int[2];
			int cdChangDu = 0;//左上
			int dbChangDu = 0;//右下
			// When both outline ends sit inside the line span (wz 22), no text is scanned and both
			// lengths stay 0.
			if (!(wz == 22))
			{
				for (int j = 0; j < mySel.Count; j++)
				{
					try
					{
						if (mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbText || mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbBlockReference || mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbMText || mySel[j].ObjectName == Resources.Publics_Acad_GetFloorTopTteelData_AcDbAttributeDefinition)
						{
							// Only entries whose third value exceeds 90 count. That value, rounded
							// through ceiling with 5, becomes a length, and a later match on the
							// same side overwrites an earlier one.
							double[] arrXY = GetMarkedAttribute(mySel[j]);
							if (arrXY[2] > 90)
							{
								// Text before the first line position (left) sets the left/top
								// length; all other text sets the right/bottom length.
								if (arrXY[xy] < left)
								{
									cdChangDu = ceiling(arrXY[2],5);
									if (wz == 10)
									{
										// With no outline, each end is rebuilt from the text
										// position, shifted by the height of the text in c_Text
										// plus 150. For xy 1, text at (2000, 500) and height 300
										// gives (1550, 500); for xy 0 the shift goes to Y instead.
										pl_xy[0] = arrXY[0] - (this.c_Text.Height + 150) * xy;
										pl_xy[1] = arrXY[1] + (this.c_Text.Height + 150) * (1 - xy);
									}
								}
								else
								{
									dbChangDu = ceiling(arrXY[2], 5);
									if (wz == 10)
									{
										pl_xy[2] = arrXY[0] - (this.c_Text.Height + 150) * xy;
										pl_xy[3] = arrXY[1] + (this.c_Text.Height + 150) * (1 - xy);
									}
								}
								if (sfsc)
								{
									mySel[j].Delete();//删除图元
								}
								else
								{//改变图层颜色
									if (xy == 0)
									{
										mySel[j].Layer = Resources.Publics_Acad_GetFloorTopTteelData_zj1;
									}
									else
									{
										mySel[j].Layer = Resources.Publics_Acad_GetFloorTopTteelData_cj;
									}
									mySel[j].Color = color;
								}
							}
						}
					}
					catch
					{
					}
				}
			}
			//wz：11-12-21-22
			if (wz == 11)
			{
				// If no text length was found, the number from the label split is halved with
				// integer division ("900" gives 450), otherwise wzmcd is used. int.Parse throws on
				// a non-integer and nothing in this method or its caller catches it.
				if (cdChangDu == 0 && dbChangDu == 0)
				{
					if (zdybhcd != "")
					{
						wzmcd = int.Parse(zdybhcd)/2;
					}
					cdChangDu = wzmcd;
					dbChangDu = cdChangDu;
				}
				else if (cdChangDu == 0 || dbChangDu == 0)
				{
					// The single found length is used for both sides but halved when it exceeds
					// the longer outline span minus 400. For an outline 2000 long and a length of
					// 1800, the limit is 1600, so both sides become 900.
					cdChangDu = Math.Max(cdChangDu, dbChangDu);
					double cd = Math.Abs(pl_xy[2] - pl_xy[0]);
					double db = Math.Abs(pl_xy[3] - pl_xy[1]);
					double length = (cd>db?cd:db)-400;//矩形轮廓线偏移长度300，留出至少整体的中间100，即单边偏移量至少150
					if (cdChangDu > length) cdChangDu /= 2;
					dbChangDu = cdChangDu;
				}
			}
			else if (wz == 12 && cdChangDu == 0)
			{
				if (zdybhcd != "")
				{
					wzmcd = int.Parse(zdybhcd);
				}
				cdChangDu = wzmcd;
			}
			else if (wz == 21 && dbChangDu == 0)
			{
				if (zdybhcd != "")
				{
					wzmcd = int.Parse(zdybhcd);
				}
				dbChangDu = wzmcd;
			}
			else if (wz == 10)
			{
				// With no outline, wz is rebuilt from the lengths found: both give 11, neither 22,
				// only the right/bottom one 21, only the left/top one 12.
				if (cdChangDu > 0 && dbChangDu > 0) wz = 11;
				else if (cdChangDu == 0 && dbChangDu == 0) wz = 22;
				else if (cdChangDu == 0) wz = 21;
				else wz = 12;
			}
			arrChangDu[0] = cdChangDu;
			arrChangDu[1] = dbChangDu;
			return arrChangDu;
		}
		#endregion
		//桥梁/隧道横剖面==绘多段线
		/// <summary>
		/// 绘多段线
		/// </summary>
		/// <param name="pl">坐标</param>
		/// <param name="zdkj">中断空间</param>
		/// <param name="layerName">图层名</param>
		/// <param name="width">线宽</param>
		/// <param name="arr">拓展数据</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DrawPolyLine(double[] pl, int zdkj, string layerName, double width, string[] arr)
		{//2坐标	
			if (layerName != "") ToCAD.Document.ActiveLayer(layerName);
			this.c_PLine = ToCAD.Document.AddLightWeightPolyline(pl);//多段线最短8个坐标
			this.c_PLine.ConstantWidth = width;
			// Group code 1000 marks each of the six values as an extended-data string, so arr
			// needs at least six entries or indexing throws.
			this.c_PLine.SetXData(Resources.Publics_Acad_DrawPolyLine_plBuild, new object[] { 1000, arr[0], 1000, arr[1], 1000, arr[2], 1000, arr[3], 1000, arr[4], 1000, arr[5] });
		}
		// 提取“框架梁配筋”和连梁信息
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void PickTieBeamData(ref string lianghao, ref int sl, ref string jiemian, ref string gujin, ref string mianjin, ref string dijin, ref string spj, ref string lagou, int color)
		{
			// Every entity is handled as text. One whose reading throws is skipped by the catch.
			ToCAD.SelectionSet mySel = mySelectionSets(Resources.All, "");
			int mySelCount = mySel.Count;
			string[] arrPeiJin = { "", "" };//文字数据
			for (int j = 0; j < mySelCount; j++)
			{
				try
				{
					c_Text = mySel[j];
					string zdybMm = c_Text.TextString.Trim();
					//梁集合
					bool trues = false;
					// The LH match is appended to lianghao and the LH1 match is prepended. The
					// caller's starting value is kept and one call can gather several parts.
					string szmHead = ReadGjzz.Pd2_1.LH;//lianghao
					if (System.Text.RegularExpressions.Regex.IsMatch(zdybMm, szmHead))
					{
						System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMm, szmHead);
						lianghao += match.Value;
						trues = true;
					}
					szmHead = ReadGjzz.Pd2_1.LH1;
					if (System.Text.RegularExpressions.Regex.IsMatch(zdybMm, szmHead))
					{
						System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMm, szmHead);
						lianghao = match.Value + lianghao;
						trues = true;
					}
					//截面
					szmHead = Resources.Publics_Getwzm_Reg_Gj_JM_TT;
					// One text can match several of these patterns; trues marks it as classified
					// so it skips the reinforcement patterns below.
					if (!zdybMm.Contains(Resources.Publics_Acad_DrawPolyLine_lxz)&&System.Text.RegularExpressions.Regex.IsMatch(zdybMm, szmHead))
					{
						System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMm, szmHead);
						jiemian = match.Groups[1].Value + Resources.Publics_Acad_PickTieBeamData_jiemian + match.Groups[2].Value;
						trues = true;
					}
					szmHead = Resources.Publics_Acad_PickTieBeamData_szmHead;
					if (System.Text.RegularExpressions.Regex.IsMatch(zdybMm, szmHead))
					{
						System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMm, szmHead);
						sl = int.Parse(match.Groups[1].Value);
						trues = true;
					}
					if (!trues)
					{
						//配筋
						string zdybMmC = thgjfh(zdybMm,GlobalSetup.yjgfh,GlobalSetup.ejgfh,GlobalSetup.sjgfh,GlobalSetup.sijgfh);
						szmHead = Resources.Publics_Acad_DrawPolyLine_wzmHead;//连梁
						if (System.Text.RegularExpressions.Regex.IsMatch(zdybMmC, szmHead))
						{
							//2C20@100;2@20/15;2C@100;2C@25/15;C12@150;2C@100
							System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMmC,szmHead);
						    // gujin is rebuilt on every match, so the last matching text wins.
						    gujin = match.Groups[1].Value + match.Groups[2].Value + Resources.Publics_Acad_PickTieBeamData_gujin + match.Groups[3].Value;//高强钢筋C的位置在第二行
							if (match.Groups[4].Value != "") gujin = gujin + Resources.Publics_Acad_PickTieBeamData_gujin_ + match.Groups[4].Value;
							gujin = gujin + match.Groups[5].Value;
							c_Text.Color = color;
						}
						else
						{
                            szmHead = ReadGjzz.Pd2_1.L_HeBin_reg_Two;
							if (System.Text.RegularExpressions.Regex.IsMatch(zdybMmC, szmHead))
							{//2C20@100;2@20/15;2C@100;2C@25/15;C12@150;2C@100
								System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMmC,szmHead);
								string xsj = match.Groups[1].Value + match.Groups[2].Value + Resources.Publics_Acad_PickTieBeamData_xsj + match.Groups[3].Value;
								if (match.Groups[4].Value != "") xsj = xsj + Resources.Publics_Acad_PickTieBeamData_xsj_ + match.Groups[4].Value;
								// A value for which gjzj returns more than 10 goes to spj only
								// while spj is empty; otherwise it replaces lagou.
								if (gjzj(xsj) > 10 && spj == "") spj = xsj; else lagou = xsj;
								c_Text.Color = color;
							}
							else
							{
                                szmHead = ReadGjzz.Pd2_1.L_HeBin;
								if (System.Text.RegularExpressions.Regex.IsMatch(zdybMmC, szmHead))
								{
									System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(zdybMmC,szmHead);
									spj = match.Groups[1].Value + match.Groups[2].Value + match.Groups[3].Value + match.Groups[4].Value;
									c_Text.Color = color;
								}
								else
								{//2C20;2C20
                                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(ReadGjzz.Pd2_1.CGJZJ_LLD_C);
									System.Text.RegularExpressions.Match match = reg.Match(zdybMmC);
									while (match.Success)
									{
										// Each match fills mianjin, dijin and spj in that order,
										// but only slots that are still empty. Once all three hold
										// text, further matches are ignored, and values the caller
										// passed in are never overwritten here.
										if (mianjin == "") mianjin = match.Value; else if (dijin == "") dijin = match.Value; else if (spj == "") spj = match.Value;
										c_Text.Color = color;
										match = match.NextMatch();//开始下一次匹配
									}
								}
							}
						}
					}
					else
					{
						c_Text.Color = color;//文字颜色
					}
				}
				catch
				{
				}
			}
		}
	}
}
