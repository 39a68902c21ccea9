/*
 * Holds a column's heights, spacings and counts and turns them into counts and label text. CalSL
 * derives gs1–gs4. SL calls it and SL2 repeats its gs4 part, and both build Text and Text2. GetBZ
 * and BZ_gujin read the stored values without recomputing. Cal_Jiagu_SL clips reinforcement spans,
 * lists stirrup heights in lisY_jiagu and stores in gsJG how many more that gives than CalSL's
 * count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cherry;
using Bamboo;

namespace WallColumn
{
	/// <summary>
	/// 翻新箍筋
	/// </summary>
	public partial class GuJinData : Entity
	{
		public QuaveroT Quavero;
		/// <summary>
		/// 在墙墩图上的横坐标
		/// </summary>
		public double X, TY, LY, Jm1Y, Jm2Y, BY;
		/// <summary>
		/// 箍筋间距
		/// </summary>
		public int JJ1, JJ2, JJ3;
		/// <summary>
		/// 箍筋根数
		/// </summary>
		public int gs1, gs2, gs3, gs4;
		/// <summary>
		/// 墩粗箍筋
		/// </summary>
		public string Text;
		/// <summary>
		/// Label for the zone above LY, set by SL and SL2. SL2 clears it when no separate count
		/// applies.
		/// </summary>
		public string Text2;
		/// <summary>
		/// Reinforcement spans as start/end pairs after Cal_Jiagu_SL clips them.
		/// </summary>
		public double[] arr_jiage;
		/// <summary>
		/// Stirrup heights from Cal_Jiagu_SL in generation order, not sorted. Stays null when no
		/// span survives.
		/// </summary>
		public double[] lisY_jiagu;
		/// <summary>
		/// 加固箍筋数量
		/// </summary>
		public int gsJG;




		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="j1">主箍筋间距</param>
		/// <param name="j2">辅箍筋间距</param>
		public GuJinData(int j1, int j2, int j3)
		{
			JJ1 = j1;
			JJ2 = j2;
			JJ3 = j3;
		}




		/// <summary>
		/// 复制对象，线程安全函数
		/// </summary>
		/// <returns></returns>
		public override Entity Copy()
		{
			// Arrays are cloned, so the copy's edits do not reach the source. Quavero, the counts
			// and the texts are not carried over.
			return new GuJinData(JJ1, JJ2, JJ3) { X = this.X, TY = this.TY, LY = this.LY, Jm1Y = this.Jm1Y, Jm2Y = this.Jm2Y, BY = this.BY,
				gsJG = this.gsJG,
				arr_jiage = this.arr_jiage == null ? null : (double[])this.arr_jiage.Clone(),
				lisY_jiagu = this.lisY_jiagu == null ? null : (double[])this.lisY_jiagu.Clone() };
		}



		/// <summary>
		/// 合心箍距离
		/// </summary>
		private int hexinJJ { get { return JJ3 == 0 ? JJ1 : JJ3; } }

		/// <summary>
		/// 顶面到顶距离
		/// </summary>
		public double LH { get { return Math.Round(TY - LY, 0); } }
		/// <summary>
		/// 加密区与垫层厚度
		/// </summary>
		public double CH { get { return Math.Round(TY - BY); } }
		/// <summary>
		/// 顶面到垫层
		/// </summary>
		public double JH { get { return Math.Round(LY - BY); } }
		/// <summary>
		/// 下加密区长度
		/// </summary>
		public double XJM { get { return Jm2Y - BY; } }
		/// <summary>
		/// 上加密区长度
		/// </summary>
		public double SJM { get { return LY - Jm1Y; } }

		/// <summary>
		/// 总箍筋数量
		/// </summary>
		public int SL
		{
			// When JJ3 is set and gs4 is positive, gs4 is left out of the total because SL2
			// reports it.
			get
			{
				CalSL();

				int sl = gs1 + gs2 + gs3 + gs4 + gsJG;
				if (JJ3 > 0 && gs4 > 0)
					sl = this.gs1 + this.gs2 + this.gs3 + gsJG;
				// Example: TY - BY = 3500 and LH = 1234 give 3.5 and 1230.
				Text = "加密区 " + ((float)this.CH / 1000f) + "米@" + this.ceiling(LH, 10) + " 非加密区";
				// && binds tighter than ||, so the breakdown is added when JJ2 is positive and
				// differs from JJ1, or whenever JJ3 is positive.
				if (this.JJ2 > 0 && this.JJ1 != this.JJ2 || this.JJ3 > 0)//双箍
				{
					if (this.JJ2 != 0 && (this.gs2 + this.gs3) != 0)
					{
						Text += gs1.ToString() + "+" + gs2.ToString() + "+(" + gs3.ToString() + "+" + gs4.ToString() + ")";
					}
					else
					{
						Text += gs1.ToString() + "+(" + gs4.ToString() + ")";
					}
				}
				if (gsJG > 0)
				{
					Text += "+加固" + (gsJG).ToString();
				}

				Text += "(" + JJ1;
				if (JJ2 > 0 && gs2 > 0)
					Text += "/" + JJ2;

				if (JJ3 > 0 && gs4 > 0)
				{
					Text2 = "上部非加密区非计价箍筋,1根," + JJ3;
				}
				return sl;
			}
		}






		/// <summary>
		/// 墙顶箍筋数量
		/// </summary>
		public int SL2
		{
			get
			{
				// Example: LH = 1000 and hexinJJ = 200 give 900 / 200 + 0.1 = 4.6, ceiling 5, plus
				// 1 = 6.
				this.gs4 = LH > 100 ? ceiling((LH - 100) / (hexinJJ) + 0.1, 1) + 1 : 0;
				if (JJ3 > 0 && gs4 > 0)
				{
					Text2 = ("非加密区计价,1根," + ceiling(this.LH, 10) + "," + JJ3);

					return gs4;
				}
				else
				{
					Text2 = "";
					return 0;
				}

			}
		}


		/// <summary>
		/// Same header as SL's Text, followed by the spacings but no counts.
		/// </summary>
		public string GetBZ()
		{
			string re = "加密区 " + ((float)this.CH / 1000f) + "米@" + this.ceiling(LH, 10) + " 非加密区";
			re += (JJ1);
			if (JJ2 > 0)
				re += ("/" + JJ2);
			return re;
		}

		public string[] BZ_gujin
		{
			get
			{
				// Reads the counts as last stored, so CalSL must have run for current values. The
				// second entry is set only when gs4 is positive.
				string[] re = new string[2] { "", "" };
				string str = "加密区 " + ((float)this.CH / 1000f) + "米@" + this.ceiling(LH, 10) + " 非加密区";
				if (this.JJ2 > 0 && this.JJ1 != this.JJ2 || this.JJ3 > 0)//双箍
				{
					if (this.JJ2 != 0 && (this.gs2 + this.gs3) != 0)
					{
						str += gs1.ToString() + "+" + gs2.ToString() + "+" + gs3.ToString() + "+";
					}
					else
					{
						str += gs1.ToString() + "+";
					}
				}
				if (gsJG > 0)
				{
					str += "加固" + (gsJG).ToString() + "+";
				}

				str += "(" + JJ1;
				if (JJ2 > 0 && gs2 > 0)
					str += "/" + JJ2;

				re[0] = str;

				if (gs4 > 0)
				{
					re[1] = "非加密区计价箍筋," + ceiling(this.LH, 10) + "mm," + (JJ3 == 0 ? JJ1 : JJ3);
				}

				return re;
			}
		}

		/// <summary>
		/// 墙体箍筋计算
		/// </summary>
		public void CalSL()
		{
			if (JJ2 != 0)//计算下部加密数量
			{
				// Example: BY = 0, LY = 3000, Jm2Y = 800, Jm1Y = 2200, JJ1 = 100, JJ2 = 200 give
				// gs1 = gs3 = 9. gs2 is ceiling(1300 / 200 + 0.1, 1) - 1 = 6, the inner lines
				// between the last lines of gs1 and gs3, and gs11 = 30, so 24 is kept.
				gs1 = ceiling((XJM - 50) / JJ1 + 0.4, 1) + 1;//XJM
				gs3 = ceiling((SJM - 50) / JJ1 + 0.4, 1) + 1;//SJM
				gs2 = ceiling((LY - BY - (gs1 + gs3 - 2) * JJ1 - 100) / JJ2 + 0.1, 1) - 1;//加密区
				var gs11 = ceiling((LY - BY - 100) / JJ1 + 0.1, 1) + 1;//全部按小箍
				// If three zones need more stirrups than spacing everything at JJ1, the whole
				// height is counted at JJ1.
				if (gs1 + gs3 + gs2 > gs11)
				{
					gs1 = gs11;
					gs2 = 0;
					gs3 = 0;
				}
			}
			else//计算下部加密数量
			{
				gs1 = ceiling((LY - BY - 100) / JJ1 + 0.1, 1) + 1;
				gs2 = 0;
				gs3 = 0;
			}


			if (LH > 100)
				gs4 = ceiling((LH - 100) / (hexinJJ) + 0.1, 1) + 1;//间隔 复合箍
			else
				this.gs4 = 0;
		}



		public void Cal_Jiagu_SL(List<double> arr, int jj0)
		{
			// The copy keeps the caller's list unchanged by the removals and inserts below.
			arr = arr.ToList();
			var l = new List<double>();
			arr_jiage = null;
			lisY_jiagu = null;
			// The upper clip is Jm1Y with a second spacing, or LY - 50 without one.
			double maxY = JJ2 == 0 ? LY - 50 : Jm1Y;
			double minY = BY + 50;
			int i;

			for (i = 0; i < arr.Count / 2; i++)
			{
				var l20 = arr[i * 2];
				var l21 = arr[i * 2 + 1];
				// A span removed here shifts the next pair into slot i, so i is stepped back and
				// that pair is checked on the next pass.
				if (l21 <= minY)
				{
					arr.RemoveAt(i * 2 + 1);
					arr.RemoveAt(i * 2);
					i--;
					continue;
				}
				else if (l20 < minY && minY < l21)
				{
					arr[i * 2] = minY;
				}

				if (l20 >= maxY)
				{
					arr.RemoveAt(i * 2 + 1);
					arr.RemoveAt(i * 2);
					i--;
				}
				else if (l20 < maxY && maxY < l21)
				{
					arr[i * 2 + 1] = maxY;
				}
			}
			arr_jiage = arr.ToArray();
			// With no span left, lisY_jiagu stays null and arr_jiage is empty.
			if (arr.Count == 0)
			{
				CalSL();

				gsJG = 0;
				return;
			}
			int gs200100 = 0;
			int gs10050 = 0;
			int gs20050 = 0;
			int fJ = 0;





			if (JJ2 != 0)
			{
				for (i = 0; i < arr.Count / 2; i++)
				{
					var l20 = arr[i * 2];
					var l21 = arr[i * 2 + 1];
					// Includes both span ends; 1000 to 1500 at jj0 = 100 gives ceiling(5.1, 1) + 1
					// = 6 lines.
					var ij10050 = ceiling((l21 - l20) / jj0 + 0.1, 1) + 1;
					fJ += ij10050;
					for (var j = 0; j < ij10050 - 1; j++)
					{
						l.Add(l20 + j * jj0);
					}

					l.Add(l21);
				}
				gs20050 = ceiling((SJM - 50) / JJ1 + 0.4, 1) + 1;
				for (var j = 0; j < gs20050; j++)
				{
					l.Add(LY - 50 - j * JJ1);
				}
				// l21y is the lowest upper-zone line, counted down from LY - 50.
				var l21y = LY - 50 - (gs20050 - 1) * JJ1;

				// Adding or dropping one value at each end shifts the pairing by one, so arr now
				// holds the gaps between spans, bounded by BY + 50 and l21y. The base line is
				// counted here, and l21y is already in gs20050.
				if (arr[0] > BY + 100)
				{
					gs200100++;
					l.Add(BY + 50);
					arr.Insert(0, BY + 50);
				}
				else
					arr.RemoveAt(0);
				if (arr[arr.Count - 1] < l21y - 100)
				{
					l.Add(l21y);
					arr.Add(l21y);
				}
				else
					arr.RemoveAt(arr.Count - 1);
				var l3 = arr.Count / 2;
				var l3b = false;
				for (i = 0; i < arr.Count / 2; i++)
				{
					var l20 = arr[i * 2];
					var l21 = arr[i * 2 + 1];
					var l2 = 0;
					// Gaps fill at JJ1 until one reaches Jm2Y. That gap is cut to start at Jm2Y,
					// and l3 hands it to the JJ2 loop. If no gap reaches Jm2Y, the JJ2 loop does
					// nothing.
					if (l20 >= Jm2Y)
					{
						l3b = true;
					}
					else if (l21 >= Jm2Y)
					{
						l2 = ceiling((Jm2Y - l20) / JJ1 + 0.4, 1);
						arr[i * 2] = Jm2Y;
						l3b = true;
					}
					else
					{
						// Counts inner lines only, since both gap ends already carry a stirrup.
						l2 = ceiling((l21 - l20) / JJ1 + 0.1, 1) - 1;
					}
					if (l2 > 0)
					{
						gs200100 += l2;
						for (var j = 0; j < l2; j++)
						{
							l.Add(l20 + (j + 1) * JJ1);
						}
					}
					if (l3b)
					{
						l3 = i;
						break;
					}
				}

				for (i = l3; i < arr.Count / 2; i++)
				{
					var l20 = arr[i * 2];
					var l21 = arr[i * 2 + 1];
					int l2 = ceiling((l21 - l20) / JJ2 + 0.1, 1) - 1;
					if (l2 > 0)
					{
						gs10050 += l2;
						for (var j = 0; j < l2; j++)
						{
							l.Add(l20 + (j + 1) * JJ2);
						}
					}
				}
			}
			else
			{
				// Single spacing: spans use jj0, and the gaps, with end lines at BY + 50 and LY -
				// 50 counted here, use JJ1.
				for (i = 0; i < arr.Count / 2; i++)//1箍算fj
				{
					var l20 = arr[i * 2];
					var l21 = arr[i * 2 + 1];
					var l2 = ceiling((l21 - l20) / jj0 + 0.1, 1) + 1;
					if (l2 > 1)
					{
						fJ += l2;
						for (var j = 0; j < l2 - 1; j++)
						{
							l.Add(l20 + j * jj0);
						}
						l.Add(l21);
					}
				}
				if (arr[0] > BY + 100)
				{
					gs10050++;
					l.Add(BY + 50);
					arr.Insert(0, BY + 50);
				}
				else
					arr.RemoveAt(0);
				if (arr[arr.Count - 1] < LY - 100)
				{
					gs10050++;
					l.Add(LY - 50);
					arr.Add(LY - 50);
				}
				else
					arr.RemoveAt(arr.Count - 1);

				for (i = 0; i < arr.Count / 2; i++)
				{
					var l20 = arr[i * 2];
					var l21 = arr[i * 2 + 1];
					var l2 = ceiling((l21 - l20) / JJ1 + 0.1, 1) - 1;
					if (l2 > 0)
					{
						gs10050 += l2;
						for (var j = 0; j < l2; j++)
						{
							l.Add(l20 + (j + 1) * JJ1);
						}
					}
				}


			}


			CalSL();
			int sl = gs1 + gs2 + gs3;
			int zong = gs200100 + gs10050 + gs20050 + fJ;
			// Example: 40 laid-out lines against gs1 + gs2 + gs3 = 30 gives gsJG = 10.
			gsJG = zong - sl;
			lisY_jiagu = l.ToArray();
		}
	}
}
