/*
 * Places distribution-bar annotations on a slab from points the user picks in a Snow editor.
 * SetValue must run first: it stores the slab settings and the function that supplies each
 * annotation's number, and it parses two spacing specs from the settings. Draw calls Draw2 over
 * and over; each round collects picked points and hands them to DanXiang or DanXiang4. That method
 * works out a midpoint, bar counts and lengths, and adds one labelled SteelFenBu to a list, which
 * Draw2 then adds to the drawing as one recorded step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BaseLib;
using Grand;
using Snow;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit {
	public class PingBanFenBuJinTool {
		static Func<string> GetHao = null;
		static 板属性 Setting = null;

		static public void SetValue(板属性 st, Func<string> f) {
			PingBanFenBuJinTool.Setting = st;
			PingBanFenBuJinTool.GetHao = f;

			string str1 = Setting.JJB;
			// Both specs come from the same string, which is passed by ref with different flags;
			// if the second has no value, ZJ2 reuses ZJ1 so later code can always read ZJ2.Value.
			ZJ1 = JB_2ZJ_JJ.Extract(ref str1, true);
			ZJ2 = JB_2ZJ_JJ.Extract(ref str1, false);
			if(!(ZJ2.HasValue)) {
				ZJ2 = ZJ1;
			}
		}

		static private Nullable<JB_2ZJ_JJ> ZJ1 = null;
		static private Nullable<JB_2ZJ_JJ> ZJ2 = null;

		static public void Draw(Snow.Editor t) {
			if(!ZJ1.HasValue) {
				return;
			}

			while(Draw2(t));
		}
		/// <summary>
		/// Returning false ends Draw's loop; true asks again even when nothing was drawn.
		/// </summary>
		static internal bool Draw2(Editor t) {
			List<Grand.Point2d> XPS = new List<Grand.Point2d>();
			List<Grand.Point2d> YPS = new List<Grand.Point2d>();

			for(int i = 0; i < 2; i++) {
				Snow.PromptPointResult res = t.GetPoint("指定第1点");
				if(res.Status != Snow.PromptStatus.OK) {
					return false;
				}
				Snow.PromptPointResult res1 = t.GetPoint("指定第2点", res.Value);
				if(res1.Status != Snow.PromptStatus.OK) {
					return false;
				}
				XPS.Add(res.Value.To2d());
				XPS.Add(res1.Value.To2d());
			}
			// Unlike the X picks, cancelling here only breaks, so stopping after one pair keeps
			// two Y points and selects DanXiang4.
			for(int i = 0; i < 2; i++) {
				Snow.PromptPointResult res = t.GetPoint("指定第1点");
				if(res.Status != Snow.PromptStatus.OK) {
					break;
				}
				Snow.PromptPointResult res1 = t.GetPoint("指定第2点", res.Value);
				if(res1.Status != Snow.PromptStatus.OK) {
					break;
				}
				YPS.Add(res.Value.To2d());
				YPS.Add(res1.Value.To2d());
			}
			if(YPS.Count < 2) {
				return false;
			}
			List<Snow.Entity> OS = new List<Entity>();
			if(YPS.Count == 2) {
				DanXiang4(XPS, YPS, OS);
			}
			else if(YPS.Count==4){
				DanXiang(XPS, YPS, OS);
			}
			// Skips the undo record when nothing was produced.
			if(OS.Count == 0) {
				return true;
			}

			t.StartRecord();
			t.AddEntitys(OS);
			t.EndRecord();

			return true;
		}
		static void DanXiang(List<Grand.Point2d> XPS, List<Grand.Point2d> YPS, List<Snow.Entity> OS) {
			if(XPS.Count < 4 || YPS.Count < 4) {
				return;
			}
			// VX is the unit direction of the first X pair, with its sign set by Geometry.Reading,
			// and vY is perpendicular to it; every point is measured along these axes from XPS[0].
			Grand.Vector2d vv = XPS[1] - XPS[0];
			Grand.Vector2d VX = vv.Normal();
			VX *= (double)Snow.Geometry.Reading(VX);
			Grand.Vector2d vY = VX.Rotate90();
			Grand.Point2d midP = XPS[0];

			double[] Xs = new double[] { 0, VX * (XPS[1] - XPS[0]), VX * (XPS[2] - XPS[0]), VX * (XPS[3] - XPS[0]) };
			// After sorting, the inner two values bound the slab span and the outer two give the
			// edge zones. For example, {0, 100, 2100, 2250} gives a span of 2000 centred at 1100.
			Xs = (from i in Xs
				  orderby
					  i
				  select i).ToArray();
			double[] Ys = new double[] { vY * (YPS[0] - XPS[0]), vY * (YPS[1] - XPS[0]), vY * (YPS[2] - XPS[0]), vY * (YPS[3] - XPS[0]) };
			Ys = (from i in Ys
				  orderby
					  i
				  select i).ToArray();
			midP += VX * (Xs[1] + (Xs[2] - Xs[1]) / 2);
			midP += vY * (Ys[1] + (Ys[2] - Ys[1]) / 2);

			double xlen = Xs[2] - Xs[1];
			double ylen = Ys[2] - Ys[1];
			// Spans under 50 are treated as a mis-pick.
			if(xlen < 50 || ylen < 50) {
				return;
			}
			// The lap 分布连接 is added at both ends, then the result is reduced by what 板属性.取整
			// returns for it.
			xlen += Setting.分布连接 * 2;
			ylen += Setting.分布连接 * 2;
			xlen -= 板属性.取整(3, xlen);
			ylen -= 板属性.取整(3, ylen);

			int qb1 = Math.Abs((int)Grand.Exp.Eval(Setting.起步距, false, "j", (double)ZJ1.Value.JJ));
			int qb2 = Math.Abs((int)Grand.Exp.Eval(Setting.起步距, false, "j", (double)ZJ2.Value.JJ));

			// Edge zone minus start distance is the width that holds bars; X zones use ZJ2 and Y
			// zones use ZJ1, so each count crosses its length's direction.
			int xyysx = (int)(Xs[1] - Xs[0] - qb2);
			int xyysx1 = (int)(Xs[3] - Xs[2] - qb2);
			int xyysy = (int)(Ys[1] - Ys[0] - qb1);
			int xyysy1 = (int)(Ys[3] - Ys[2] - qb1);

			int xsl = 0;
			if(xyysy > ZJ1.Value.JJ) {
				xsl += BaseLib.UtilityB.GetSL(xyysy, (int)ZJ1.Value.JJ, 0.3);
			}
			if(xyysy1 > ZJ1.Value.JJ) {
				xsl += BaseLib.UtilityB.GetSL(xyysy1, (int)ZJ1.Value.JJ, 0.3);
			}

			int ysl = 0;
			if(xyysx > ZJ2.Value.JJ) {
				ysl += BaseLib.UtilityB.GetSL(xyysx, (int)ZJ2.Value.JJ, 0.3);
			}
			if(xyysx1 > ZJ2.Value.JJ) {
				ysl += BaseLib.UtilityB.GetSL(xyysx1, (int)ZJ2.Value.JJ, 0.3);
			}
			// Both directions need bars, otherwise nothing is drawn.
			if(xsl == 0 || ysl == 0) {
				return;
			}

			// Label lines read count, spec text, "-", length; the second line is for the other
			// direction.
			string Cm = xsl + ZJ1.Value.JBZJ1.ToString() + "-" + (int)xlen;
			Cm += "\n";
			Cm += ysl + ZJ2.Value.JBZJ1.ToString() + "-" + (int)ylen;

			BaseLib.SteelFenBu f1 = new SteelFenBu(midP, VX.Angle(), GetHao(), Cm);
			f1.Layer = "平板分布筋";
			f1.TextHeight1 = f1.TextHeight2 = Setting.字高;

			OS.Add(f1);
		}
		//左右
		static void DanXiang4(List<Grand.Point2d> XPS, List<Grand.Point2d> YPS, List<Snow.Entity> OS) {
			if(XPS.Count < 4 || YPS.Count < 2) {
				return;
			}
			Grand.Vector2d vv = XPS[1] - XPS[0];
			Grand.Vector2d VX = vv.Normal();
			VX *= (double)Snow.Geometry.Reading(VX);
			Grand.Vector2d vY = VX.Rotate90();

			// The two Y points need not be ordered; Ymid is their midpoint either way.
			double Ymin = vY * (YPS[0] - XPS[0]);
			double Ymax = vY * (YPS[1] - XPS[0]);
			double Ymid = Ymin + (Ymax - Ymin) / 2;
			Grand.Point2d midP = XPS[0] + vY * Ymid;

			double[] Xs = new double[] { 0, VX * (XPS[1] - XPS[0]), VX * (XPS[2] - XPS[0]), VX * (XPS[3] - XPS[0]) };
			Xs = (from i in Xs
				  orderby
					  i
				  select i).ToArray();
			midP += VX * (Xs[1] + (Xs[2] - Xs[1]) / 2);

			int qb1 = Math.Abs((int)Grand.Exp.Eval(Setting.起步距, false, "j", (double)ZJ1.Value.JJ));
			// For example, Y points 1000 apart with qb1 = 50 leave 900 for the bars.
			int ysl = (int)Math.Abs(Ymin - Ymax) - qb1 * 2;
			if(ysl < ZJ1.Value.JJ) {
				return;
			}
			// Ymax is reused to hold the X span, which becomes the bar length.
			Ymax = Xs[2] - Xs[1];
			if(Ymax < 50) {
				return;
			}

			Ymax += Setting.分布连接 * 2;

			Ymax -= 板属性.取整(3, Ymax);

			int sl = BaseLib.UtilityB.GetSL(ysl, (int)ZJ1.Value.JJ, 0.3);
			if(sl < 0) {
				return;
			}

			string Cm = sl + ZJ1.Value.JBZJ1.ToString() + "-" + (int)Ymax;

			BaseLib.SteelFenBu f1 = new SteelFenBu(midP, VX.Angle(), GetHao(), Cm);
			f1.Layer = "平板分布筋";
			f1.TextHeight1 = f1.TextHeight2 = Setting.字高;

			OS.Add(f1);
		}
		//单向
		static void DanXiang2(List<Grand.Point2d> XPS, List<Grand.Point2d> YPS, List<Snow.Entity> OS) {
			//起点的Y
			Grand.Vector2d vv = XPS[3] - XPS[2];
			// The bars run along XPS[2]→XPS[3], while XPS[0] and XPS[1] set the length across it.
			Grand.Vector2d VX = vv.Normal();
			Grand.Vector2d vY = VX.Rotate90();
			vY *= Snow.Geometry.Reading(vY);
			double Ymin = vY * (XPS[0] - XPS[2]);
			double Ymax = vY * (XPS[1] - XPS[2]);
			int ysl = (int)Math.Abs(Ymin - Ymax);
			if(ysl < 50) {
				return;
			}
			ysl += Setting.分布连接 * 2;

			Grand.Point2d midP = XPS[2] + (XPS[3] - XPS[2]) / 2;
			midP += vY * (Ymin + (Ymax - Ymin) / 2);

			int qb1 = Math.Abs((int)Grand.Exp.Eval(Setting.起步距, false, "j", (double)ZJ1.Value.JJ));
			Grand.Vector2d xps = XPS[3] - XPS[2];
			// The segment length minus a start distance at each end gives the width that is filled
			// with bars.
			int xsl = (int)xps.Length() - qb1 * 2;
			if(xsl < ZJ1.Value.JJ) {
				return;
			}
			int sl = BaseLib.UtilityB.GetSL(xsl, (int)ZJ1.Value.JJ, 0.3);
			if(sl < 0) {
				return;
			}

			string Cm = sl + ZJ1.Value.JBZJ1.ToString() + "-" + ysl;

			BaseLib.SteelFenBu f1 = new SteelFenBu(midP, vY.Angle(), GetHao(), Cm);
			f1.Layer = "平板分布筋";
			f1.TextHeight1 = f1.TextHeight2 = Setting.字高;

			OS.Add(f1);
		}
	}
}
