/*
 * Splits a pile span into stacked ranges (bottom, optional middle, top, then a final untyped
 * range) that are linked bottom to top through Top. Add hands intervals upward through those
 * ranges, and each range stores the clipped piece as a spacing span. ComputePos returns evenly
 * spaced positions only when all ranges share one spacing and none has extra spans; otherwise it
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grand {
	/// <summary>
	/// 桩计算
	/// </summary>
	public class Pillarcompute {
		public struct Rank {
			public Grand.JB_2ZJ_JJ ZJ;
			public int Lenght;
			public Rank(Grand.JB_2ZJ_JJ zj,int lenght) {
				ZJ = zj;
				Lenght = lenght;
			}
		}
		struct JAMI {
			public int S, E, J;
			public JAMI(int s,int e,int j) {
				S = s; E = e; J = j;
			}
		}
		class RANGE {
			public JB_2ZJ_JJ ZJ;
			private RANGE mTop, mDown;
			public int Start, End;
			public int Type;
			public List<JAMI> Jamis;
			int TY;//尾部与上一段的过渡
			public RANGE() {
				Jamis = new List<JAMI>();
			}
			public RANGE(JB_2ZJ_JJ zj,int start,int end,int type) {
				Jamis = new List<JAMI>();
				this.ZJ = zj;
				Start = start;
				End = end;
				Type = type;
			}
			public int JJ { get { return ZJ.JJ; } }
			public int Lenght { get { return End - Start; } }
			/// <summary>
			/// Setting either link also sets the neighbour's back-link, so the chain stays
			/// consistent from both ends.
			/// </summary>
			public RANGE Top { get { return mTop; } set { mTop = value; if (mTop != null) mTop.mDown = this; } }
			public RANGE Down { get { return mDown; } set { mDown = value; if (mDown != null) mDown.Top = this; } }
			public void Add(int start,int end,string jj) {
				if (Type == 4 || (end - start) < 50) return;
				int jamts = (int)Exp.Eval(jj, false, "ZJ10", (int)ZJ.ZJ1, "JJ", ZJ.JJ);
				if (jamts < 50 && jamts == ZJ.JJ) return;
				if (Jamis.Count > 0) {
					var p = Jamis[Jamis.Count - 1];
					// Adjacent spans with the same spacing merge when the gap is at most that
					// spacing, e.g. last (100,200,30) plus a new piece 220..300 gives
					// (100,300,30).
					if (p.J == jamts && (start - p.E) <= jamts) {
						Jamis[Jamis.Count - 1] = new JAMI(p.S, end, jamts);
						return;
					}
				}
				Jamis.Add(new JAMI(start, end, jamts));
			}
			public void Compute1(int qb, List<int> Fn) {
				if (Jamis.Count == 0) {
					int lp = Lenght/JJ;//比
					for (int i = 0;i <= lp; i++) {
						Fn.Add(Start + i * JJ);
					}
					// Example: Start 0, Length 100, JJ 30 gives 0,30,60,90, then a remainder of 10
					// (0.33 ≥ 0.3) adds 120 and sets Top.TY to 20.
					int dt = Lenght % JJ;
					if ((((double)dt) / JJ) >= 0.3) {
						Fn.Add(Start + (lp + 1) * JJ);
						Top.TY = JJ - dt;
					}
					else Top.TY = -dt;
					return;
				}
				int s = Start;
				var d = Jamis[0].S - Start;
				// Only the lead-in before the first span is filled, at JJ steps after Start.
				if (d > 10) {
					int jj = d / JJ;
					for (int i = 0; i < jj; i++) {
						Fn.Add(s += JJ);
					}
				}

			}
		}
		string DJJ;
		RANGE[] Rs ;
		public Pillarcompute(string djj,int qb, Rank downJm, Rank mid, Rank topJm, Rank ll) {
			Rs = new RANGE[4];
			DJJ = djj;
			int la1 = 0;
			Rs[0] = new RANGE(downJm.ZJ, qb, downJm.Lenght, 1);
			var ptr = Rs[0];
			la1 += downJm.Lenght;
			//中间范围
			if (mid.Lenght > 0) {
				Rs[1] = new RANGE(mid.ZJ, la1, la1 + mid.Lenght, 2);
				la1 += mid.Lenght;
				ptr.Top = Rs[1]; ptr = Rs[1];
			}
			//上面范围
			Rs[2] = new RANGE(topJm.ZJ, la1, la1 + topJm.Lenght, 3);
			la1 += topJm.Lenght;
			ptr.Top = Rs[2]; ptr = Rs[2];
			//未加密范围
			Rs[3] = new RANGE(ll.ZJ, la1, la1 +ll.Lenght - qb, 4);
			ptr.Top = Rs[3];
		}

		public void Add(int start, int end) {
			if (start >= end) return;
			var p = Rs[0];
			// Start advances to each clipped end, so the pieces go to successive ranges; the loop
			// stops once 50 or less remains.
			while (p != null && start < end&&end-start>50) {
				int cs = Math.Max(p.Start,start);
				int ce = Math.Min(p.End, end);
				if (cs < ce) {
					start = ce;
					p.Add(cs, ce,DJJ);
				} else p = p.Top;		
			}
		}
		public List<int> ComputePos() {
			List<int> Fn = new List<int>();
			if (Rs[1] == null && Rs[0].JJ == Rs[2].JJ && Rs[2].JJ == Rs[3].JJ && Rs[0].Jamis.Count == 0 && Rs[2].Jamis.Count == 0) {
				int len = Rs[3].End - Rs[0].Start;
				int count = len / Rs[0].JJ + 1;
				int val = Rs[0].Start;
				for (int i = 0; i < count; i++) {
					Fn.Add(val);
					val += Rs[0].JJ;
				}
				// A remainder of at least 30% of the spacing adds Rs[3].End as a final point, e.g.
				// len 100 with JJ 30 leaves 10, which adds it.
				if ((double)(len % Rs[0].JJ) / Rs[0].JJ>=0.3) {
					Fn.Add(Rs[3].End);
				}
			}
			return Fn;
		}
	}
}
