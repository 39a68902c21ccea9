/*
 * Lets the user pick edge segments and a layout span, finds where the edges cross a perpendicular
 * through the span's midpoint, and builds one SpecialLine between two of those edges. Draw
 * collects the input and records the entity, while FenXi does the geometry and copies the shared
 * static settings onto the result.
 */
using BaseLib;
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
	internal static class DrawSpecialLineTool
	{
		internal static Func<string> GetHao = null;

		internal static JB_2ZJ_JJ JBZJ = "C18@200";
		internal static uint QiBu = 50;
		internal static SteelEnd LEnd = null;
		internal static SteelEnd REnd = null;
		internal static string ShenRu = "W/2";

		public static void Draw(Editor t)
		{
			var result = t.SelectEntityS("指定边线", e => e is ISegment2D);
			if (result.Status != PromptStatus.OK || result.Value.Length < 2) return;
			var pps = t.GetPoint("指定布置起点");
			if (pps.Status != PromptStatus.OK) return;
			var ppe = t.GetPoint("指定布置终点", pps.Value);
			if (ppe.Status != PromptStatus.OK) return;
			// Spans under 10 units stop here, and FenXi also returns null for spans under 100.
			if ((pps.Value - ppe.Value).Length() < 10) return;
			var l = FenXi(result.Value, pps.Value.To2d(), ppe.Value.To2d());
			if (l != null)
			{
				t.StartRecord();
				t.AddEntity(l, true);
				t.EndRecord();
			}
		}

		static SpecialLine FenXi(Entity[] es, Point2d sp, Point2d ep)
		{
			var vec = ep - sp;
			if (vec.Length() < 100) return null;
			vec = vec.Normal();
			var vecr = vec.Rotate90();
			var ls = new List<Line2d>();
			foreach (var e in es)
			{
				var p1 = new Point2d();
				var p2 = new Point2d();
				if (e is ISegment2D)
				{
					var se = e as ISegment2D;
					p1 = se.Start;
					p2 = se.End;
				}

				var l = new Line2d(p1, p2);
				// Edges whose dot product with the normal vecr reaches 0.999 would run parallel to
				// the probe line l1 and have no usable crossing, so they are dropped.
				var d = System.Math.Abs(l.Vector * vecr);
				if (d < 0.999) ls.Add(l);
			}
			if (ls.Count < 2) return null;

			var mp = new SegmentLine2d(sp, ep).MidPoint;
			var l1 = new Line2d(mp, vecr);
			var ls1 = new List<Tuple<double, Line2d>>();
			for (int i = 0; i < ls.Count; i++)
			{
				var lx = ls[i];
				var p = lx.IntersectPoint(l1);
				// This is the signed offset of the crossing from the midpoint. The edge's Point
				// moves to the crossing so that later distances are measured along l1.
				var d = vecr * (p - mp);
				lx.Point = p;
				ls1.Add(new Tuple<double, Line2d>(d, lx));
			}

			ls1 = ls1.OrderBy(t => t.Item1).ToList();
			for (int i = 1; i < ls1.Count; i++)
			{
				var d = System.Math.Abs(ls1[i].Item1 - ls1[i - 1].Item1);
				// A crossing within 10 units of the previous kept one counts as the same edge, and
				// i-- re-checks the element that shifts into that index.
				if (d < 10) ls1.RemoveAt(i--);
			}

			if (ls1.Count < 2) return null;
			// Which edge comes first, and so whether an inset lands in LinVal or RinVal, follows
			// the orientation chosen here.
			if (Geometry.Reading(vecr) == 1)
			{
				ls1.Reverse();
				vecr = vecr.R();
			}

			// ShenRu is evaluated with w set to the perpendicular gap between two parallel edges,
			// then scaled by the ratio of their distance along l1 to that gap. For example, with a
			// gap of 200, crossings 250 apart and an expression giving 100, the result is
			// 100/200*250 = 125.
			Func<Line2d, Line2d, int> FuncExp = (la, lb) =>
			{
				var lvec = la.Vector.Rotate90();
				var dis = System.Math.Abs(lvec * (lb.Point - la.Point));
				var d1 = Exp.Eval(ShenRu, false, "w", dis);
				d1 /= dis;
				dis = (la.Point - lb.Point).Length() * d1;
				return (int)dis;
			};

			SpecialLine line = null;
			int nlqi = 0;
			int nrqi = 0;
			if (ls1.Count == 2)
			{
				line = new SpecialLine(JBZJ, ls1[0].Item2, ls1[1].Item2, sp, ep);
			}
			else if (ls1.Count == 3)
			{
				// Two neighbouring parallel edges make an inset, and the span uses the other pair.
				// If neither pair is parallel, line stays null.
				bool b1 = System.Math.Abs(ls1[0].Item2.Vector * ls1[1].Item2.Vector) > 0.999;
				bool b2 = System.Math.Abs(ls1[1].Item2.Vector * ls1[2].Item2.Vector) > 0.999;
				if (b1 && b2)
				{
					var l = ls1[0].Item2.Point - ls1[1].Item2.Point;
					var d1 = l.Length();
					var d2 = (ls1[1].Item2.Point - ls1[2].Item2.Point).Length();
					if (d1 < d2) b1 = false;
					else b2 = false;
				}

				if (b1)
				{
					line = new SpecialLine(JBZJ, ls1[1].Item2, ls1[2].Item2, sp, ep);
					nlqi = FuncExp(ls1[0].Item2, ls1[1].Item2);
				}
				if (b2)
				{
					line = new SpecialLine(JBZJ, ls1[0].Item2, ls1[1].Item2, sp, ep);
					nrqi = FuncExp(ls1[1].Item2, ls1[2].Item2);
				}
			}
			else
			{
				// With four or more edges, only the outermost pair on each side is tested, and
				// edges between the chosen boundaries are ignored.
				var b1 = System.Math.Abs(ls1[0].Item2.Vector * ls1[1].Item2.Vector) > 0.999;
				var b2 = System.Math.Abs(ls1[ls1.Count - 1].Item2.Vector * ls1[ls1.Count - 2].Item2.Vector) > 0.999;
				Line2d l1a;
				if (b1)
				{
					l1a = ls1[1].Item2;
					nlqi = FuncExp(ls1[0].Item2, ls1[1].Item2);
				}
				else l1a = ls1[0].Item2;

				Line2d l2a;
				if (b2)
				{
					l2a = ls1[ls1.Count - 2].Item2;
					nrqi = FuncExp(ls1[ls1.Count - 2].Item2, ls1[ls1.Count - 1].Item2);
				}
				else l2a = ls1[ls1.Count - 1].Item2;

				line = new SpecialLine(JBZJ, l1a, l2a, sp, ep);
			}

			if (line != null)
			{
				line.LinVal = nlqi;
				line.RinVal = nrqi;
				line.QbLong = (int)QiBu;
				if (GetHao != null)
					line.NumString = GetHao();

				line.LEnd=LEnd;
				line.REnd=REnd;
			}

			return line;
		}
	}
}
