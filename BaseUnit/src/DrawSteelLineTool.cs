/*
 * Draws a SteelLine between two picked points, and the bar spec can be changed by typing at the
 * start prompt. Draw trims the ends by SBao and EBao and copies the end types. When the spec has
 * no count, it asks for a layout span so that SetSL can derive one from QiBu and the spacing.
 */
using BaseLib;
using System;
using Grand;

namespace BaseUnit
{
	internal static class DrawSteelLineTool
	{
		internal static Func<string> GetHao = null;

		internal static SL_2JB_2ZJ_JJ JBZJ = "2C18@200";
		internal static uint QiBu = 50;
		internal static int SBao = 0;
		internal static int EBao = 0;
		internal static SteelEnd LEnd = null;
		internal static SteelEnd REnd = null;
		internal static JointType JType = default(JointType);
		internal static string JText = "500";

		internal static int YanCai = 9000;

		public static void Draw(Snow.Editor t)
		{
			var pps = GetPoint(t);
			if (pps.Status != Snow.PromptStatus.OK) return;
			var ppe = t.GetPoint("指定终点", pps.Value);
			if (ppe.Status != Snow.PromptStatus.OK) return;
			if ((pps.Value - ppe.Value).Length() < 10) return;

			var vec2 = (ppe.Value - pps.Value).To2d().Normal();
			var p1 = pps.Value.To2d();
			var p2 = ppe.Value.To2d();
			var line = new SteelLine(JBZJ.SL_2JB_2ZJ, p1, p2, 0.5);
			// The ends move inward along the direction. For example, (0,0) to (1000,0) with SBao
			// 30 and EBao 20 gives (30,0) to (980,0).
			line.StartPoint = p1 + vec2 * SBao;
			line.EndPoint = p2 - vec2 * EBao;
			line.LEnd = SteelEnd.Copy(LEnd);
			line.REnd = SteelEnd.Copy(REnd);
			if (JBZJ.SL == 0)
			{
				var pp = t.GetPoint("指定布置起点");
				if (pp.Status != Snow.PromptStatus.OK) return;
				var pp2 = t.GetPoint("指定布置终点", pp.Value);
				if (pp2.Status != Snow.PromptStatus.OK) return;
				if ((pp.Value - pp2.Value).Length() < 10) return;
				SetSL(line, vec2.Rotate90(), pp.Value.To2d(), pp2.Value.To2d());
			}
			line.YuanCai = YanCai;

			if (JType != JointType.None)
			{
				line.JeTouJiShuan(JType, JText);
			}

			if (GetHao != null)
				line.NumString = GetHao();

			t.StartRecord();
			t.AddEntity(line, true);
			t.EndRecord();
		}

		static Snow.PromptPointResult GetPoint(Snow.Editor t)
		{
			while (true)
			{
				var pps = t.GetPoint("指定起点(" + JBZJ.ToString() + ")");
				// Typed text updates JBZJ, and the prompt repeats showing the new spec.
				if (pps.Status != Snow.PromptStatus.Keyword) return pps;
				InputString(pps.StringResult);
			}
		}

		static bool SetSL(BaseLib.SteelLine line, Grand.Vector2d n, Grand.Point2d sp, Grand.Point2d ep)
		{
			var sb = line.StartPoint;

			var d1 = n * (sp - sb);
			var d2 = n * (ep - sb);

			// sb cancels out, so d is the span length along n with QiBu removed at both ends. For
			// example, 2000 − 2×50 = 1900, which goes to GetSL with the spacing.
			var d = Math.Abs(d1 - d2);
			d -= QiBu * 2;
			if (d > QiBu && JBZJ.JJ > 10)
			{
				line.SL = BaseLib.UtilityB.GetSL((int)d, (int)JBZJ.JJ, 0.3);
				line.BZstring = "@" + JBZJ.JJ;
				// 设置连接或者缩放.
				line.YuanCai = YanCai;
				if (JType != JointType.None)
				{
					line.JeTouJiShuan(JType, JText);
				}
			}

			return line.SL > 0;
		}

		static void InputString(string txt)
		{
			// A positive ZJ1 means the text converted to a full spec. Its count and spacing
			// replace the current ones only when they are positive.
			BaseLib.SL_2JB_2ZJ_JJ a = txt;
			if (a.ZJ1 > 0)
			{
				if (a.SL > 0)
				{
					JBZJ.SL = a.SL;
				}
				JBZJ.ZJ1 = a.ZJ1;
				JBZJ.ZJ2 = a.ZJ2;
				JBZJ.JB1 = a.JB1;
				JBZJ.JB2 = a.JB2;
				if (a.JJ > 0)
				{
					JBZJ.JJ = a.JJ;
				}
				return;
			}

			txt = txt.Trim();
			var 数量正则 = @"\d+";
			var 数量间距正则 = @"[@-](?<A>\d+)";
			// Otherwise "@150" or "-150" sets the spacing if it is over 10, and bare digits such
			// as "12" set the count. The length check ignores text with extra characters, such as
			// "a@150".
			if (System.Text.RegularExpressions.Regex.IsMatch(txt, 数量间距正则))
			{
				var ms = System.Text.RegularExpressions.Regex.Match(txt, 数量间距正则);
				if (ms.Length == txt.Length)
				{
					var jj = (uint)Convert.ToInt32(ms.Groups["A"].Value);
					if (jj > 10)
					{
						JBZJ.JJ = jj;
					}
				}
			}
			else if (System.Text.RegularExpressions.Regex.IsMatch(txt, 数量正则))
			{
				var ms = System.Text.RegularExpressions.Regex.Match(txt, 数量正则);
				if (ms.Length == txt.Length)
				{
					JBZJ.SL = (uint)Convert.ToInt32(ms.Value);
				}
			}
		}
	}
}
