/*
 * Reads TEXT and MTEXT entities from the last CAD selection set, sorts them left to right by
 * insertion X, joins them with '#' and parses the joined string into a ZDATA record: name, two
 * elevations, width and height, column counts, a hoop descriptor and leftover text. FenXi turns
 * that record into a QuaveroE. When HL is 0 it builds a circular section with bars spaced evenly
 * on a ring. Otherwise it builds a rectangular box with corner and side bars from SetJing and tie
 * lines from SetGuJing. The static field ZD carries the data between these steps and is changed by
 * them: SetJing writes VB and VH and may lower BZ and HZ, which SetGuJing then reads, so that call
 * order matters.
 */
using Bamboo;
using System;
using System.Collections.Generic;
using System.Linq;
using Cherry;
using System.Text.RegularExpressions;
using static Cherry.ZAN;
using Enchor;
using static ToCAD.Aid;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Post;
using WallColumn.柱大样;

namespace WallColumn.Distinguish
{
	public static class Tables
	{
		// cad上相对坐标文本实体
		private struct CTEXT
		{
			// 文本x坐标
			public double X;
			// 文本内容
			public string Text;
			// 构造函数
			[MethodImpl(MethodImplOptions.NoInlining)]
			public CTEXT(double x, string s)
			{
				X = x;
				Text = s;
			}
			// 排序函数
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int PaiXu(CTEXT a, CTEXT b)
			{
				// Orders texts by ascending X for OrderBy; equal X values compare as equal.
				if (a.X < b.X)
					return -1;
				else if (a.X > b.X)
					return 1;
				else
					return 0;
			}
		}
		// 箍筋间距排序标记
		private struct JBZJ_P
		{
			// 纵向位置
			public double X;
			// 箍筋
			public JB_ZJ J;
			// 构造函数
			[MethodImpl(MethodImplOptions.NoInlining)]
			public JBZJ_P(double x, SL_JB_ZJ j)
			{
				X = x;
				// Keeps the group as a single JB_ZJ through its explicit conversion; only X takes
				// part in sorting.
				J = (JB_ZJ)j;
			}
			// 排序函数
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static int PaiXu(JBZJ_P a, JBZJ_P b)
			{
				if (a.X < b.X)
					return -1;
				else if (a.X > b.X)
					return 1;
				else
					return 0;
			}
		}
		// 标注数据
		public struct ZDATA
		{
			// 柱名
			public string Name;
			// 柱标高
			public double SBG;
			// 柱结束标高
			public double EBG;
			// 柱宽
			public int BL;
			// 柱高
			public int HL;
			// 宽向箍筋列数
			public int BZ;
			// 高向箍筋列数
			public int HZ;
			// 柱加密区置配箍
			public JB_ZJ_2_2JJ GJ;
			// 纯数字时为配筋值
			public string Text;
			// 箍筋间距
			public double VB;
			/// <summary>
			/// VB and VH stay 0 after parsing; SetJing sets them and SetGuJing reads them through
			/// U.
			/// </summary>
			public double VH;
			//构造函数
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ZDATA(string v)
			{
				// BZ and HZ default to 2, the two corner columns, while sizes default to 0 so that
				// FenXi can reject input that has no size.
				SBG = 0;
				EBG = 0;
				BL = 0;
				HL = 0;
				BZ = 2;
				HZ = 2;
				VB = 0;
				VH = 0;
				GJ = new JB_ZJ_2_2JJ();
				//标注柱标高
				Name = GouJinan(@"[berxcθטc0-9*]+", ref v, true);
				// Two signed numbers, each after a Q or L letter; group 2 becomes SBG and group 4
				// becomes EBG, both rounded to two decimals.
				string pat = @"aj([QL])(-*\d+.\d+)to([QL])(-*\d+.\d+)";
                Match m;
				if (Regex.IsMatch(v, pat))
                {

                    m = Regex.Match(v, pat);
					SBG = Math.Round(CDbl(m.Groups[2].Value), 2);
					EBG = Math.Round(CDbl(m.Groups[4].Value), 2);
					// Each match is removed once (count 1), so no later pattern can match it again
					// and it does not end up in Text.
					v = new Regex(pat).Replace(v, @"", 1);
				}

				// 尺寸标注
				pat = @"o(\d+)not(\d+)";
                
				if (Regex.IsMatch(v, pat))
				{
					m = Regex.Match(v, pat);
					BL = (int)CDbl(m.Groups[1].Value);
					HL = (int)CDbl(m.Groups[2].Value);
					v = new Regex(pat).Replace(v, @"", 1);
				}
				pat = @"lie(\d+)ing(\d+)";
				if (Regex.IsMatch(v, pat))
				{
					m = Regex.Match(v, pat);
					BZ = (int)CDbl(m.Groups[1].Value);
					HZ = (int)CDbl(m.Groups[2].Value);
					v = new Regex(pat).Replace(v, @"", 1);
					// Counts below 2 are raised to 2 because the corners always form two columns.
					if (BZ < 2)
						BZ = 2;
					if (HZ < 2)
						HZ = 2;
				}
				// 箍筋
				pat = @"(\d+-)+\d+c\d+|(\d+\+)+\d+c\d+";
				if (Regex.IsMatch(v, pat))
				{
					m = Regex.Match(v, pat);
					GJ = new JB_ZJ_2_2JJ(m.Value);
					v = new Regex(pat).Replace(v, @"", 1);
				}

				// 周转宽度
				if (BL == 0)
				{
					// Read only when the size pattern gave no width; for example "zdo600" gives BL
					// 600 and leaves HL at 0, which FenXi takes as a circular column.
					pat = @"zdo(\d+)";
					if (Regex.IsMatch(v, pat))
					{
						m = Regex.Match(v, pat);
						BL = (int)CDbl(m.Groups[1].Value);
						v = new Regex(pat).Replace(v, @"", 1);
					}
				}
				// Holds whatever no pattern consumed, including bar pieces such as "#4b25" that
				// FenXi parses with GetGJ.
				Text = v;
			}
		}
		public static ZDATA ZD;   // 标注数据
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static QuaveroE Execute()
		{
            // Reset so that an early return leaves default data rather than the previous column's
            // data.
            ZD = new ZDATA();
			if (!ConnectCAD.Connect())
				return null;
			// 读取选择集
			dynamic xuanz = ConnectCAD.SelectionSet(acSelectionSetLast);
			// Group codes -4 with "<OR" and "OR>" bracket the two type-code-0 values, keeping only
			// TEXT and MTEXT entities.
			xuanz.Select(new short[] { -4, 0, 0, -4 }, new object[] { "<OR", "TEXT", "MTEXT", "OR>" });
			if (xuanz.Count == 0)
				return null;
			// 读取文本
			List<CTEXT> TSource = new List<CTEXT>();
			for (int i = 0; i < xuanz.Count; i++)
			{
				// 如果是对象直接添加
				var tt = xuanz.EntityName[i];
				tt.spaceFlag = 1;
				string s = tt.TextString;
				s = ConnectCAD.CSymbol(ref s);
				double[] xy = tt.InsertionPoint;
				TSource.Add(new CTEXT(xy[0], s));
			}
			if (TSource.Count == 0)
				return null;
			// 按相对坐标排序
			OrderBy(TSource, CTEXT.PaiXu);
			// 输出文本
			string TX = "";
			for (int I_XU = 0; I_XU < TSource.Count; I_XU++)
				TX += @"#" + TSource[I_XU].Text;
			// 取得标注数据
			ZD = new ZDATA(TX);
			// 分析
			return FenXi();
		}
		// 分析标注数据数据
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static QuaveroE FenXi()
		{
			// Rejects input only when both sides are under 100; HL 0 with BL of 100 or more passes
			// on to the circular branch.
			if (ZD.BL < 100 && ZD.HL < 100)
				return null;
            QuaveroE DYT = new QuaveroE();
			DYT.Name = ZD.Name;

			DYT.SGao = Convert.ToSingle(ZD.SBG);
			DYT.EGao = Convert.ToSingle(ZD.EBG);

			DYT.GuJin = ZD.GJ;

			// 分析箍筋
			string V = ZD.Text;
			// Each line removes the next "#NbN" or "#NdN" piece with the ref overload and parses
			// it with the string overload. The first piece gives the corner or ring bars, the
			// second the width-side bars and the third the height-side bars. A 'd' piece or a
			// missing piece yields null, because the parsing pattern accepts only 'b'.
			List<SL_JB_ZJ> CBA = GetGJ(GetGJ(ref V));
			List<SL_JB_ZJ> CB = GetGJ(GetGJ(ref V));
			List<SL_JB_ZJ> CH = GetGJ(GetGJ(ref V));
			// CB and CH may be null, since SetJing handles that case; only a missing first group
			// stops the build.
			if (CBA == null) return null;
            List<JB_ZJ> YJ;
            if (ZD.HL == 0)
				{
					// 环形柱T
					double RR = ZD.BL / 2;
					DYT.Blocks.Add(new ColumnArc(RR));
					YJ = CGJing(CBA);
					AddGJ(ref YJ);
					// 求每个的角度
					double JD = Math.PI * 2 / YJ.Count;
					double RJD = 0;
					// 修改为内间距38
					RR -= 38;
					bool B = false;
					for (int I_XU = 0; I_XU < YJ.Count; I_XU++)
					{
						double X = RR * Math.Cos(RJD);
						double Y = RR * Math.Sin(RJD);
						var z = new Z_Bar(YJ[I_XU].ToString());
						z.Point = new Point2D(X, Y);
						// The flag alternates false, true, false and so on around the ring.
						z.isC = B;
						DYT.Blocks.Add(z);
						B = !B;
						RJD += JD;
					}
                return DYT;
				}
				else
				{



					// 柱表
					Point2D[] point2D2 = new Point2D[4];
					point2D2[0] = new Point2D(0, 0);
					point2D2[1] = new Point2D(0, ZD.HL);
					point2D2[2] = new Point2D(ZD.BL, ZD.HL);
					point2D2[3] = new Point2D(ZD.BL, 0.0);
					var point2D1 = point2D2;
					DYT.Blocks.Add(new ColumnBox(point2D1));


					// 添加箍筋
					SetJing(DYT, CBA, CB, CH);
					SetGuJing(DYT);
					return DYT;
				}
			}
		// 添加箍筋
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SetGuJing(QuaveroE dy)
		{
			// Outer hoop inset 38 from every edge; the fifth point repeats the first so the loop
			// closes.
			Point2D[] point2D2 = new Point2D[5];
			point2D2[0] = new Point2D(38, 38);
			point2D2[1] = new Point2D(38, ZD.HL - 38);
			point2D2[2] = new Point2D(ZD.BL - 38, ZD.HL - 38);
			point2D2[3] = new Point2D(ZD.BL - 38, 38);
			point2D2[4] = new Point2D(38, 38);
			ColumnGuJin Gg = new ColumnGuJin(point2D2);
			dy.Blocks.Add(Gg);
			// U snaps a position to the nearest multiple of the bar spacing, so ties meet bars.
			// With VB 100, U(131) = 100 (remainder 31 < 50) and U(262) = 300 (remainder 62 ≥ 50).
			Func<double, double, double> JZ = U;
			if (ZD.BZ > 2)
			{
				// 宽向箍筋
				double juj = (ZD.BL - 76) / (ZD.BZ - 1.0);
				ZD.BZ -= 2;
				double ju = juj;
				for (int i = 1; i <= ZD.BZ; i += 2)
				{
					if (i == ZD.BZ)
					{
						// 单数中间
						double Bx = JZ(ju, ZD.VB) + 38;
						point2D2 = new Point2D[2];
						point2D2[0] = new Point2D(Bx, 38);
						point2D2[1] = new Point2D(Bx, ZD.HL - 38.0);
						dy.Blocks.Add(new ColumnGuJin(point2D2));
					}
					else
					{
						double B = JZ(ju, ZD.VB) + 38;
						double B1 = JZ(ju + juj, ZD.VB) + 38;
						point2D2 = new Point2D[5];
						point2D2[0] = new Point2D(B1, ZD.HL - 38.0);
						point2D2[1] = new Point2D(B, ZD.HL - 38.0);
						point2D2[2] = new Point2D(B, 38);
						point2D2[3] = new Point2D(B1, 38);
						point2D2[4] = new Point2D(B1, ZD.HL - 38.0);
						var gg = new ColumnGuJin(point2D2);
						dy.Blocks.Add(gg);
						ju += juj * 2;
					}
				}
			}
			if (ZD.HZ > 2)
			{
				// 高向箍筋
				double juj = (ZD.HL - 76) / (ZD.HZ - 1.0);
				ZD.HZ -= 2;
				double ju = juj;
				for (int i = 1; i <= ZD.HZ; i += 2)
				{
					if (i == ZD.HZ)
					{
						// 单数中间
						double Bx = JZ(ju, ZD.VH) + 38;
						point2D2 = new Point2D[] { new Point2D(38, Bx), new Point2D(ZD.BL - 38, Bx) };
						dy.Blocks.Add(new ColumnGuJin(point2D2));
					}
					else
					{
						double B = JZ(ju, ZD.VH) + 38;
						double B1 = JZ(ju + juj, ZD.VH) + 38;
						point2D2 = new Point2D[5];
						point2D2[0] = new Point2D(ZD.BL - 38, B);
						point2D2[1] = new Point2D(ZD.BL - 38, B1);
						point2D2[2] = new Point2D(38, B1);
						point2D2[3] = new Point2D(38, B);
						point2D2[4] = new Point2D(ZD.BL - 38, B);
						var gg = new ColumnGuJin(point2D2);
						dy.Blocks.Add(gg);
						ju += juj * 2;
					}
				}
			}
		}
		// 添加角筋和箍筋
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void SetJing(QuaveroE dy, List<SL_JB_ZJ> Ja, List<SL_JB_ZJ> Jb, List<SL_JB_ZJ> Jh)
		{
			// 如果存在箍筋
			List<JB_ZJ> JBA, JBB, JBH;
			// With all three groups present, each side gets its own list; otherwise every bar
			// comes from the first group.
			if (Jb != null && Jh != null)
			{
				// 箍筋组成数组
				JBA = CGJing(Ja);
				JBB = CGJing(Jb);
				JBH = CGJing(Jh);
				// Repeats the first bar until there are at least five entries, so indexes 0 to 3
				// exist; one group such as "#1b25" gives five copies.
				while (JBA.Count < 5)
					JBA.Add(JBA[0]);
				#region 如果输入的箍筋数比标注的箍筋数少取用户输入的箍筋
				// 计算宽向数量
				if (JBB.Count < ZD.BZ - 2)
					ZD.BZ = JBB.Count + 2;
				// 计算高向数量
				if (JBH.Count < ZD.HZ - 2)
					ZD.HZ = JBH.Count + 2;
				#endregion
				// 计算宽向箍筋间距
				ZD.VB = (ZD.BL - 76) / (JBB.Count + 1.0);
				// 计算高向箍筋间距
				ZD.VH = (ZD.HL - 76) / (JBH.Count + 1.0);
				// 添加角筋
				dy.Blocks.Add(new Z_Bar(JBA[0], new Point2D(38, 38)));
				dy.Blocks.Add(new Z_Bar(JBA[1], new Point2D(38, ZD.HL - 38)));
				dy.Blocks.Add(new Z_Bar(JBA[2], new Point2D(ZD.BL - 38, ZD.HL - 38)));
				dy.Blocks.Add(new Z_Bar(JBA[3], new Point2D(ZD.BL - 38, 38)));
				List<JB_ZJ> JBT, JBM;

				// 添加宽向箍筋
				JBT = new List<JB_ZJ>();

				JBM = new List<JB_ZJ>();

				for (int I_XU = 0; I_XU < JBB.Count; I_XU++)
					JBT.Add(JBB[I_XU]);
				for (int I_XU = 0; I_XU < JBH.Count; I_XU++)
					JBM.Add(JBH[I_XU]);
				// AddGJ reorders each side list so that the different kinds alternate before they
				// are placed.
				AddGJ(ref JBT);
				AddGJ(ref JBM);

				// The same width list goes on the bottom edge (y 38) and the top edge (HL − 38);
				// the height list goes on the left and right edges below.
				double ju = ZD.VB + 38;
				for (int I_XU = 0; I_XU < JBT.Count; I_XU++)
				{
					dy.Blocks.Add(new Z_Bar(JBT[I_XU], new Point2D(ju, 38)));
					ju += ZD.VB;
				}
				ju = ZD.VB + 38;
				for (int I_XU = 0; I_XU < JBT.Count; I_XU++)
				{
					dy.Blocks.Add(new Z_Bar(JBT[I_XU], new Point2D(ju, ZD.HL - 38)));
					ju += ZD.VB;
				}
				ju = ZD.VH + 38;
				for (int I_XU = 0; I_XU < JBM.Count; I_XU++)
				{
					dy.Blocks.Add(new Z_Bar(JBM[I_XU], new Point2D(38, ju)));
					ju += ZD.VH;
				}
				ju = ZD.VH + 38;
				for (int I_XU = 0; I_XU < JBM.Count; I_XU++)
				{
					dy.Blocks.Add(new Z_Bar(JBM[I_XU], new Point2D(ZD.BL - 38, ju)));
					ju += ZD.VH;
				}

			}
			else
			{
				// 箍筋未录入，通过计算计算箍筋
				List<JB_ZJ> JB = CGJing(Ja);
				while (JB.Count < 5)
					JB.Add(JB[0]);
				dy.Blocks.Add(new Z_Bar(JB[0], new Point2D(38, 38)));
				dy.Blocks.Add(new Z_Bar(JB[1], new Point2D(38, ZD.HL - 38)));
				dy.Blocks.Add(new Z_Bar(JB[2], new Point2D(ZD.BL - 38, ZD.HL - 38)));
				dy.Blocks.Add(new Z_Bar(JB[3], new Point2D(ZD.BL - 38, 38)));
				// 添加箍筋
				// 如果计算后的箍筋小于4个
				if (JB.Count < 6)
				{
					ZD.BZ = 2;
					ZD.HZ = 2;
					return;
				}
				JBA = new List<JB_ZJ>();
				JBH = new List<JB_ZJ>();
				// Steps by 4 from index 4. While I_XU is below Count − 3, two entries are read,
				// one for width and one for height. Near the end a single entry goes to the side
				// with the larger count, with ties going to width. With 8 entries, index 4 goes to
				// width and index 5 to height.
				for (int I_XU = 4; I_XU < JB.Count; I_XU += 4)
				{
					if (I_XU < JB.Count - 1)
					{
						if (I_XU >= JB.Count - 3)
						{
							// 添加两个
							if (ZD.HZ > ZD.BZ)
								JBH.Add(JB[I_XU]);
							else
								JBA.Add(JB[I_XU]);
						}
						else
						{
							JBA.Add(JB[I_XU]);
							JBH.Add(JB[I_XU + 1]);
						}
					}
				}
				if (JBA.Count > 0)
				{
					AddGJ(ref JBA);
					// Spacing is computed after AddGJ; the reordering does not change the list
					// length.
					ZD.VB = (ZD.BL - 76) / (JBA.Count + 1.0);
					if (ZD.BZ - 2 > JBA.Count)
						ZD.BZ = JBA.Count + 2;
					// 高向添加箍筋
					double ju = ZD.VB + 38;
					for (int I_XU = 0; I_XU < JBA.Count; I_XU++)
					{
						dy.Blocks.Add(new Z_Bar(JBA[I_XU], new Point2D(ju, 38)));
						ju += ZD.VB;
					}
					ju = ZD.VB + 38;
					for (int I_XU = 0; I_XU < JBA.Count; I_XU++)
					{
						dy.Blocks.Add(new Z_Bar(JBA[I_XU], new Point2D(ju, ZD.HL - 38)));
						ju += ZD.VB;
					}
				}
				else
				{
					ZD.BZ = 2;
				}
				if (JBH.Count > 0)
				{
					AddGJ(ref JBH);
					ZD.VH = (ZD.HL - 76) / (JBH.Count + 1.0);
					if (ZD.HZ - 2 > JBH.Count)
						ZD.HZ = JBH.Count + 2;
					// 宽向添加箍筋
					double ju = ZD.VH + 38;

					for (int I_XU = 0; I_XU < JBH.Count; I_XU++)
					{
						dy.Blocks.Add(new Z_Bar(JBH[I_XU], new Point2D(38, ju)));
						ju += ZD.VH;
					}
					ju = ZD.VH + 38;
					for (int I_XU = 0; I_XU < JBH.Count; I_XU++)
					{
						dy.Blocks.Add(new Z_Bar(JBH[I_XU], new Point2D(ZD.BL - 38, ju)));
						ju += ZD.VH;
					}
				}
				else
				{
					ZD.HZ = 2;
				}
			}
		}
		// 角筋和箍筋组合实体转角筋实体
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<JB_ZJ> CGJing(List<SL_JB_ZJ> J)
		{
			// Appends an entry while SS.SL stays above 0, decrementing the local copy each time,
			// so one group can yield several entries.
			List<JB_ZJ> JB = new List<JB_ZJ>();
			for (int I_XU = 0; I_XU < J.Count; I_XU++)
			{
				// 同一个箍筋和角筋组合都添加
				SL_JB_ZJ SS = J[I_XU];
				while (SS.SL > 0)
				{
					JB.Add(new JB_ZJ(SS.JB, SS.ZJ));
					SS -= 1;
				}
			}
			return JB;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<JB_ZJ> CGJing(List<JB_ZJ> J)
		{
			List<JB_ZJ> JB = new List<JB_ZJ>();
			for (int I_XU = 0; I_XU < J.Count; I_XU++)
			{
				// 同一个箍筋和角筋组合都添加
				SL_JB_ZJ SS = (SL_JB_ZJ)J[I_XU];
				while (SS.SL > 0)
				{
					JB.Add(new JB_ZJ(SS.JB, SS.ZJ));
					SS -= 1;
				}
			}
			return JB;
		}
		// 箍筋去重复
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AddGJ(ref List<JB_ZJ> JS)
		{
			// Lists of fewer than three bars are kept as they are.
			if (JS.Count < 3)
				return;
			// Groups equal bars (compared with ==) by adding 1 to the matching group; a new kind
			// starts a group built with 1.
			List<SL_JB_ZJ> JSL = new List<SL_JB_ZJ>();
			for (int I_XU = 0; I_XU < JS.Count; I_XU++)
			{
				bool B = true;
				// 是否有同种箍筋
				for (int I_XU1 = 0; I_XU1 < JSL.Count; I_XU1++)
				{
					if (JSL[I_XU1] == JS[I_XU])
					{
						// 箍筋数量加1
						JSL[I_XU1] += 1;
						B = false;
						break;
					}
				}
				// 如果没有添加
				if (B)
					JSL.Add(new SL_JB_ZJ(1, JS[I_XU].JB, JS[I_XU].ZJ));
			}
			// With a single kind there is nothing to interleave.
			if (JSL.Count < 2)
				return;
			else if (JSL.Count == 2 && JSL[0].SL == 2 && JSL[1].SL == 2)
			{
				// 两种箍筋都是2就不拉罗盘了
				if (JSL[0].ZJ >= JSL[1].ZJ)
					JS = new List<JB_ZJ>() { (JB_ZJ)JSL[0], (JB_ZJ)JSL[1], (JB_ZJ)JSL[1], (JB_ZJ)JSL[0] };
				else
					JS = new List<JB_ZJ>() { (JB_ZJ)JSL[1], (JB_ZJ)JSL[0], (JB_ZJ)JSL[0], (JB_ZJ)JSL[1] };

				return;
			}
			List<JBZJ_P> JBP = new List<JBZJ_P>();
			// Each kind is spread evenly over a length of count×100+100, and all positions are
			// then sorted. With 3 A and 2 B, YC is 600: A falls at 150, 300 and 450, B at 200 and
			// 400, so the order is A, B, A, B, A.
			double YC = JS.Count * 100 + 100;
			for (int I_XU = 0; I_XU < JSL.Count; I_XU++)
			{
				// 计算箍筋位置
				double JU = YC / (JSL[I_XU].SL + 1);
				// 添加多个位置
				for (int I_XU1 = 1; I_XU1 <= JSL[I_XU].SL; I_XU1++)
					JBP.Add(new JBZJ_P(I_XU1 * JU, JSL[I_XU]));
			}
			// 箍筋排序
			OrderBy(JBP, JBZJ_P.PaiXu);
			// JS is passed by ref, so the caller's list is replaced.
			JS = JBP.Select(u => u.J).ToList();
		}
		// 获取箍筋
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetGJ(ref string v)
		{
			// Removes the first "#digits, then b or d, then digits" piece from v and returns it;
			// returns "" when there is none.
			string pat = @"#(\d+)(?:b|d)(\d+)";
			if (Regex.IsMatch(v, pat))
			{
				Match m = Regex.Match(v, pat);
				v = new Regex(pat).Replace(v, "", 1);
				return m.Value;
			}
			else
				return "";
		}
		// 箍筋分析
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<SL_JB_ZJ> GetGJ(string v)
		{
			List<SL_JB_ZJ> JB = new List<SL_JB_ZJ>();
			// Parses every '#N b N' piece into a group; returns null rather than an empty list
			// when nothing matches, which callers test for.
			string pat = @"#(?<SL>\d+)(?<JB>b)(?<ZJ>\d+)";
			while (Regex.IsMatch(v, pat))
			{
				Match m = Regex.Match(v, pat);
				int SL = Convert.ToInt32(m.Groups["SL"].Value);
				Enchor.JB J = (Enchor.JB)m.Groups["JB"].Value;
				float ZJ = Convert.ToSingle(m.Groups["ZJ"].Value);
				v = new Regex(pat).Replace(v, "", 1);
				JB.Add(new SL_JB_ZJ(SL, J, ZJ));
			}
			if (JB.Count > 0)
				return JB;
			else
				return null;
		}
		// 计算箍筋间距
		[MethodImpl(MethodImplOptions.NoInlining)]
		//--算法：vx/箍筋间距，取余数得到向上的余数进位取整
		private static double U(double vx, double vj)
		{
			// 余数，在箍筋中的位置
			double V = vx % vj;
			// 进位的箍筋位置
			if (V >= vj / 2.0)
				return vx + vj - V;
			else
				return vx - V;
		}
	}
}
