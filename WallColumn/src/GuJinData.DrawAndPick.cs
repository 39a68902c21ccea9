/*
 * Sets a column's zone heights from Quavero elevations, draws the column, hit-tests it, offers
 * drag grips and saves and loads it as XML. JiShan fills BY, TY and LY and then places the zone
 * limits Jm2Y and Jm1Y. DrawShow first calls CalSL to turn those heights into counts. Grips from
 * GetPinch call MovePinch, which edits the heights within ordering limits and then calls Created.
 * ToString and the XmlNode constructor use the same attribute names, and X is not stored.
 */
using System;
using System.Collections.Generic;
using System.Xml;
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
		#region ElementData主键转换实现

		/// <summary>
		/// 实体计算垫层上标高
		/// </summary>
		public void JiShan()
		{
			// Resets LY to GetLH below the top and puts both zone limits at TY, so they stay there
			// when the three-argument overload makes no change (JJ2 not above 50).
			if (Quavero == null)
				return;
			// These come from Quavero; with no Quavero every position is left as it was.
			BY = Quavero.GetSBGAO;
			TY = Quavero.GetEBGAO;

			LY = this.TY - Quavero.GetLH;
			Jm1Y = TY;
			Jm2Y = TY;
			// This path neither checks the height against JJ1 nor drops a GetLH larger than the
			// height, unlike the int overload.
			JiShan(TY - BY, Quavero.GetLH);
		}
		public void JiShan(int LH)
		{
			// The no-stirrup height comes from the argument. A column no taller than JJ1 keeps LY
			// at GetLH below the top and both limits at TY.
			if (Quavero == null)
				return;
			BY = Quavero.GetSBGAO;
			TY = Quavero.GetEBGAO;

			LY = this.TY - Quavero.GetLH;
			Jm1Y = TY;
			Jm2Y = TY;
			double gao = TY - BY;
			if (gao <= JJ1)
				return;
			// Example: TY - BY = 3000 with LH = 3500 gives LH = 0, so LY = TY.
			if (LH > gao)
				LH = 0;
			LY = TY - LH;
			JiShan(gao, LH);
		}

		/// <param name="H">墩身高度</param>
		/// <param name="LH">墩身无箍高度</param>
		public void JiShan(double H, float LH)
		{
			// Zone lengths only apply when JJ2 is above 50. Each dense zone is the larger of the
			// height over its floor divisor, GetLongB and 500, and the top zone also has the
			// no-stirrup height LH added.
			if (JJ2 > 50)//越高加密区下部越长
			{
				// Quavero is read without a check, so callers must have set it. Example: H = 6000,
				// LH = 1000, both divisors 6, GetLongB 400: Hjm = 5000, BJ = TJ = 833.3, then TJ =
				// 1833.3. Since 6000 - 1833.3 - 833.3 exceeds JJ1, Jm1Y = TY - 1833.3 and Jm2Y =
				// BY + 833.3.
				double Hjm = H - LH;
				double BJ = 0, TJ = 0;
				// A divisor of zero or less leaves that zone at 0, so it falls to the GetLongB /
				// 500 floor.
				if (Quavero.Floor.BJM > 0)
					BJ = Hjm / Quavero.Floor.BJM;
				if (Quavero.Floor.TJM > 0)
					TJ = Hjm / Quavero.Floor.TJM;

				double sL = Quavero.GetLongB;
				BJ = Math.Max(BJ, sL);
				BJ = Math.Max(BJ, 500);

				TJ = Math.Max(TJ, sL);
				TJ = Math.Max(TJ, 500);
				TJ = TJ + LH;


				// The middle zone must exceed JJ1. Otherwise both limits sit 50 apart around
				// mid-height, e.g. BY = 0, TY = 2000 gives Jm1Y = 1025 and Jm2Y = 975.
				if (H - TJ - BJ > JJ1)
				{
					Jm1Y = TY - TJ;
					Jm2Y = BY + BJ;
				}
				else
				{
					Jm1Y = (TY + BY) / 2 + 25;
					Jm2Y = Jm1Y - 50;
				}
			}

		}

		/// <summary>
		/// The result is positional, so any reader relies on this order: a leading 2, then TY, LY,
		/// Jm1Y, Jm2Y, BY, JJ1, JJ2 and cd.
		/// </summary>
		public object[] PiPeiData(bool cd)
		{
			return new object[]
			   {
				2,//墩身
				TY,//顶标高
				LY,//墙顶1
				Jm1Y,
				Jm2Y,
				BY,//垫层1
				JJ1,JJ2,
				cd//厨度
			   };
		}


		/// <summary>
		/// Rounds to the nearest multiple after adding 0.05 of a step, so it is not a true ceiling:
		/// ceiling(1234, 10) = round(123.45) * 10 = 1230, and ceiling(1236, 10) = 1240. Count
		/// callers add their own bias before calling with intr = 1.
		/// </summary>
		public int ceiling(double num, int intr)
		{
			return (int)(Math.Round(num / intr + 0.05) * intr);
		}

		public override void DrawShow(bool boo = true)
		{
			// Counts are refreshed first because the lines below are placed by count.
			CalSL();
			if (LH > 100)
			{
				double[] pass = new double[8] { X + 30, TY, X + 30, TY - LH, X + 170, TY - LH, X + 170, TY };
				Point2D[] pt2 = new Point2D[4] { new Point2D(pass[0], pass[1], 0), new Point2D(pass[2], pass[3], 0), new Point2D(pass[4], pass[5], 0), new Point2D(pass[6], pass[7], 0) };
				ZAN.DrawFillLineS(new Color3ub(0, 40, 40), pt2.ToList());
				ZAN.DrawLineS(new Color3ub(0, 80, 80), pass, 0, true);
			}

			var c1 = Cherry.Color3ub.DimGray;
			ZAN.DrawLine(c1, X + 100, BY, X + 100, TY, 0, 0);
			ZAN.DrawLine(c1, X, BY, X + 200, BY, 0, 0);
			ZAN.DrawLine(c1, X, TY, X + 200, TY, 0, 0);
			if (JJ1 > 0)
			{
				var c2 = Cherry.Color3ub.Pink;
				var c3 = Cherry.Color3ub.HotPink;
				var y = BY + 50;
				if (JJ2 > 0)
				{
					for (int i = 0; i < gs1; i++)
					{
						ZAN.DrawLineS(c3, new double[] { X, y + i * JJ1, X + 200, y + i * JJ1 }, 8, false);
					}
					// Moves y to the last lower-zone line so the middle zone continues from it;
					// gs1 = 9 with JJ1 = 100 puts it at BY + 850.
					y += (gs1 - 1) * JJ1;
					for (int i = 0; i < gs2; i++)
					{
						y += JJ2;

						ZAN.DrawLineS(c2, new double[] { X, y, X + 200, y }, 8, false);
					}

					// The upper dense zone is drawn downward from LY - 50, so it does not depend
					// on where the middle zone ended.
					y = LY - 50;
					for (int i = 0; i < gs3; i++)
					{
						ZAN.DrawLineS(c3, new double[] { X, y, X + 200, y }, 8, false);

						y -= JJ1;
					}
				}
				else
				{
					// With one spacing, the last line is pinned to LY - 50, so the top gap can be
					// shorter than JJ1.
					for (int i = 0; i < gs1 - 1; i++)
					{
						ZAN.DrawLineS(c2, new double[] { X, y + i * JJ1, X + 200, y + i * JJ1 }, 8, false);
					}
					if (gs1 > 0)
					{
						ZAN.DrawLineS(c2, new double[] { X, LY - 50, X + 200, LY - 50 }, 8, false);
					}
				}
				y = LY + 50;
				for (int i = 0; i < gs4 - 1; i++)
				{
					ZAN.DrawLineS(Cherry.Color3ub.Orange, new double[] { X, y + i * hexinJJ, X + 200, y + i * hexinJJ }, 8, false);
				}
				if (gs4 > 0)
				{
					ZAN.DrawLineS(Cherry.Color3ub.Orange, new double[] { X, TY - 50, X + 200, TY - 50 }, 8, false);
				}

				var t1 = "墩粗" + JJ1.ToString();
				if (JJ2 > 0)
					t1 += "/" + JJ2.ToString();
				ZAN.DrawString(Cherry.Color3ub.Cyan, t1, new Point2D(X - 20, (BY + LY) / 2, 0), 80, 90, 1, 1);

				ZAN.DrawString(JJ3 > 0 ? Cherry.Color3ub.GreenYellow : Cherry.Color3ub.Cyan, "箍筋" + hexinJJ, new Point2D(X - 20, (LY + TY) / 2, 0), 80, 90, 1, 1);

				var c51 = Cherry.Color3ub.Silver;
				ZAN.DrawString(c51, "加密区" + ceiling(this.JH, 10), new Point2D(X + 260, (LY + BY) / 2, 0), 60, 90, 1, 1);
				ZAN.DrawString(c51, "非加密区" + ceiling(this.LH, 10), new Point2D(X + 260, (LY + TY) / 2, 0), 60, 90, 1, 1);

				if (JJ2 > 0)
				{
					var c5 = new Cherry.Color3ub(70, 30, 50);
					// A zone-length label appears only when that zone has stirrups.
					if (XJM > 0 && gs1 > 0)
						ZAN.DrawString(c5, "下加密" + ceiling(XJM, 1), new Point2D(X + 260, (Jm2Y + BY) / 2, 0), 60, 90, 1, 1);

					if (SJM > 0 && gs3 > 0)
						ZAN.DrawString(c5, "上加密" + ceiling(SJM, 1), new Point2D(X + 260, (Jm1Y + LY) / 2, 0), 60, 90, 1, 1);

				}


			}
		}

		/// <summary>
		/// 计算包围盒
		/// </summary>
		/// <returns></returns>
		public override Box2D DBox()
		{
			// The box is the 200-wide strip used by the drawing. GridPick tests against it.
			return new Box2D(X, BY, X + 200, TY);
		}


		/// <summary>
		/// 选择函数，需要抽象类型，线程安全
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public override bool Select(Box2D e)
		{
			var li = this;


			var BY = this.BY;

			// The centre line is tested first. Stirrup lines are walked only when JJ1 is positive,
			// since each walk steps by a spacing.
			if (e.Intersection(new Line2D(X + 100, BY, X + 100, TY)))
				return true;
			else if (JJ1 > 0)
			{
				double y = BY + 50;
				if (e.Intersection(new Line2D(X, y, X + 200, y)))
					return true;
				// Steps y up by o and tests each line, continuing from the method's own y. When a
				// step passes TY, the gap d from the previous line decides: if it is over 60 and
				// over half a step, one line goes at TY; otherwise the walk stops. Example: o =
				// 100 with a line at TY - 70 tests TY, but at TY - 40 it stops. The step after a
				// snap gives d = 0, ending the loop.
				Func<int, bool> ljada = o =>
				{
					while (y <= li.TY)
					{
						y += o;
						if (y > li.TY)
						{
							double d = o - (y - li.TY);
							if (d > 30 + 30 && d > o * 0.5)
								y = li.TY;
							else
							{
								break;
							}
						}
						if (e.Intersection(new Line2D(li.X, y, li.X + 200, y)))
							return true;
					}
					return false;
				};
				// One JJ1 spacing is used when there is no second spacing or the height above Jm2Y
				// is at most one JJ2 step.
				if (!(JJ2 > 0 && TY - Jm2Y > JJ2))
				{
					if (ljada(JJ1))
						return true;
				}

				else
				{
					// When both end zones are within one JJ1 step plus the 50 clearance, the whole
					// column is walked at JJ2.
					if (Jm2Y - BY <= JJ1 + 50 && TY - Jm1Y <= JJ1 + 50)
					{
						if (ljada(JJ2))
							return true;

					}
					else
					{
						//TY-Jm1Y 不变 Jm2Y-BY变大
						if (Jm2Y - BY > JJ1 + 50)
						{
							while (y < Jm2Y - 20)
							{
								y += JJ1;
								if (e.Intersection(new Line2D(X, y, X + 200, y)))
									return true;

							}
						}
						if (TY - Jm1Y > JJ1 + 50)
						{
							while (y < Jm1Y)
							{
								y += JJ2;
								if (y > Jm1Y)
								{
									y -= JJ2;
									double d = Jm1Y - y;
									if (d > JJ1)
										y = Jm1Y;
									else
										y += JJ1;
								}
								if (e.Intersection(new Line2D(X, y, X + 200, y)))
									return true;
							}

							// Above Jm1Y the walk returns to JJ1 with the same end rule as ljada.
							while (y <= TY)
							{
								y += JJ1;
								if (y > TY)
								{
									var d = JJ1 - (y - TY);
									if (d > 30 + 30 && d > JJ1 * 0.5)
										y = TY;
									else
									{
										break;
									}
								}
								if (e.Intersection(new Line2D(X, y, X + 200, y)))
									return true;
							}
						}
						else
						{
							while (y < TY)
							{
								y += JJ2;
								if (y > TY)
								{
									var d = JJ2 - (y - TY);
									if (d > 30 + 30 && d > JJ2 * 0.5)
										y = TY;
									else
									{
										break;
									}
								}
								if (e.Intersection(new Line2D(X, y, X + 200, y)))
									return true;
							}
						}

					}

				}
			}
			return false;
		}






		public override bool GridPick(Box2D e)
		{
			// This is a coarse pick: any overlap with the box counts, unlike Select, which tests
			// lines.
			if (e.Intersection(DBox()))
				return true;
			else
				return false;
		}


		/// <summary>
		/// 设置夹点，需要抽象类型，线程安全
		/// </summary>
		/// <param name="Pinchs"></param>
		public override void GetPinch(List<Pinch> Pinchs)
		{
			// The grip IDs are MovePinch's cases: 0 base, 1 Jm2Y, 2 Jm1Y, 3 top and 4 LY. The
			// zone-limit grips exist only with a second spacing.
			if (JJ2 > 0)
			{
				var pch11 = new Pinch(this, new Point2D(X + 100, Jm2Y, 0), 1, MovePinch);
				Pinchs.Add(pch11);
				var pch1 = new Pinch(this, new Point2D(X + 100, Jm1Y, 0), 2, MovePinch);
				Pinchs.Add(pch1);
			}
			var pch10 = new Pinch(this, new Point2D(X + 100, BY, 0), 0, MovePinch);
			Pinchs.Add(pch10);
			var pch = new Pinch(this, new Point2D(X + 100, TY, 0), 3, MovePinch);
			Pinchs.Add(pch);
			var pch2 = new Pinch(this, new Point2D(X, LY, 0), 4, MovePinch);
			Pinchs.Add(pch2);
		}
		/// <summary>
		/// 夹点移动
		/// </summary>
		/// <param name="p"></param>
		/// <param name="e"></param>
		private void MovePinch(Pinch p, Entity e)
		{
			var gj = e as GuJinData;
			switch (p.ID)
			{
				case 0://底
					// With a negative JJ2 the base may rise to 100 below the top; otherwise only
					// up to Jm2Y. LY and both limits are then raised so that none lies below the
					// new base.
					if (gj.JJ2 < 0)
					{
						if (p.Y < gj.TY - 100)
						{
							gj.BY = p.Y;
							if (gj.LY < gj.BY)
								gj.LY = gj.BY;
							if (gj.Jm2Y < gj.BY)
								gj.Jm2Y = gj.BY;
							if (gj.Jm1Y < gj.BY)
								gj.Jm1Y = gj.BY;
						}
					}
					else
					{
						if (p.Y <= gj.Jm2Y)
						{
							gj.BY = p.Y;
							if (gj.LY < gj.BY)
								gj.LY = gj.BY;
							if (gj.Jm2Y < gj.BY)
								gj.Jm2Y = gj.BY;
							if (gj.Jm1Y < gj.BY)
								gj.Jm1Y = gj.BY;
						}
					}

					break;
				case 2://上
					// Jm1Y stays above Jm2Y and at most TY, and Jm2Y stays below Jm1Y and at least
					// BY, so the limits cannot cross. A move outside a case's limits changes
					// nothing.
					if (p.Y <= gj.TY && p.Y > gj.Jm2Y)
						gj.Jm1Y = p.Y;
					break;
				case 1://下
					if (p.Y < gj.Jm1Y && p.Y >= gj.BY)
						gj.Jm2Y = p.Y;
					break;
				case 3://顶上
					if (p.Y > gj.BY + 100)
					{
						// The no-stirrup height is taken before the move and LY moves with the
						// top to keep it; LY is reset to BY when that height would no longer fit
						// above the base.
						var lhei = gj.TY - gj.LY;
						gj.TY = p.Y;
						gj.LY = gj.TY - lhei;

						if (gj.TY - lhei < gj.BY)
							gj.LY = gj.BY;
						if (gj.Jm2Y > gj.TY)
							gj.Jm2Y = gj.TY;
						if (gj.Jm1Y > gj.TY)
							gj.Jm1Y = gj.TY;
					}
					break;
				default://低下
					// LY must lie strictly between base and top.
					if (p.Y > gj.BY && p.Y < gj.TY)
						gj.LY = p.Y;
					break;
			}
			if (this.Document != null)
				this.Created();


		}

		/// <summary>
		/// 数据导出，线程安全
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// gsJG is written only when positive, and the arrays only when both are non-empty. X,
			// Quavero and the counts are not written.
			string strJG = "";
			if (gsJG > 0)
			{
				strJG = string.Format(" gsJG=\"{0}\"", gsJG);
				if (this.arr_jiage != null && this.lisY_jiagu != null && this.arr_jiage.Length > 0 && this.lisY_jiagu.Length > 0)
				{
					// Values are joined with ',', as TransPt2 splits them.
					strJG += string.Format(" arr_jiage=\"{0}\" lisY_jiagu=\"{1}\"", string.Join<double>(",", this.arr_jiage), string.Join<double>(",", this.lisY_jiagu));
				}
			}
			return string.Format("<WallColumn.GuJinData JJ1=\"{0}\" JJ2=\"{1}\" JJ3=\"{2}\" BY=\"{3}\" TY=\"{4}\" Jm2Y=\"{5}\" Jm1Y=\"{6}\" LY=\"{7}\"{8} />",
				JJ1.ToString(), JJ2.ToString(), JJ3.ToString(), BY, TY, Jm2Y, Jm1Y, LY, strJG);

		}
		/// <summary>
		/// XML反序列化，线程安全
		/// </summary>
		/// <param name="Node">XML节点</param>
		public GuJinData(XmlNode Node)
		{
			JJ1 = ZAN.AttrVal<int>(Node, "JJ1");
			JJ2 = ZAN.AttrVal<int>(Node, "JJ2");
			JJ3 = ZAN.AttrVal<int>(Node, "JJ3");
			BY = ZAN.AttrVal<double>(Node, "BY");
			TY = ZAN.AttrVal<double>(Node, "TY");
			Jm2Y = ZAN.AttrVal<double>(Node, "Jm2Y");
			Jm1Y = ZAN.AttrVal<double>(Node, "Jm1Y");
			LY = ZAN.AttrVal<double>(Node, "LY"); ;
			// Without gsJG the arrays are not read, even if present.
			if (Node.Attributes["gsJG"] == null)
				this.gsJG = 0;
			else
			{
				this.gsJG = ZAN.AttrVal<int>(Node, "gsJG");

				if (Node.Attributes["arr_jiage"] != null)
					this.arr_jiage = TransPt2(ZAN.AttrVal<string>(Node, "arr_jiage"));
				if (Node.Attributes["lisY_jiagu"] != null)
					this.lisY_jiagu = TransPt2(ZAN.AttrVal<string>(Node, "lisY_jiagu"));
			}
		}
		#endregion
		/// <summary>
		/// A piece that fails to parse becomes 0, because TryParse writes 0 on failure. So "1,x,3"
		/// gives [1, 0, 3].
		/// </summary>
		public double[] TransPt2(string str)
		{
			string[] strs = str.Split(',');
			double[] wdList = new double[strs.Length];
			for (int i = 0; i < Math.Min(strs.Length, wdList.Length); i++)
			{
				double.TryParse(strs[i], out wdList[i]);
			}
			return wdList;
		}


	}
}
