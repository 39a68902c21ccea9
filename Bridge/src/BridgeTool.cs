/*
 * Three editor commands that each clear the selection, prompt the user, build one entity from the
 * input and add it: a MultiLines traced from a picked segment or arc, a JieTou added to the
 * MultiLines under a picked point, and a RingSleeve spanned between two picked points. Each
 * command returns without changes as soon as a prompt is not OK or nothing is built, and ends by
 * calling e.Created.
 */
using System;
using System.Collections.Generic;
using Snow;
using Grand;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Bridge
{
    static class BridgeTool
    {
        /// <summary>
        /// 查找墩布置图
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TracePolylineBar(Editor e)
        {
            e.ClearSeleEntityS();
            PromptEntityResult ss = e.SelectEntity("选择折线", l => l is ISegment2D || l is AcArc2D);
            if (ss.Status != PromptStatus.OK) return;
            List<Entity> m_ps = new List<Entity>();
            e.ForEach(u => {
                // Candidates are every other segment or arc on the picked entity's layer and with
                // its colour; the picked entity itself is passed to FindPolyline separately as the
                // start.
                if ((u is ISegment2D || u is AcArc2D) && !u.Equals(ss.Value) && u.Color == ss.Value.Color && u.Layer == ss.Value.Layer)
                    m_ps.Add(u);
            });
            FindPolyline newLine = new FindPolyline(ss.Value, m_ps);
            AcPolyline2D pol = newLine.GetPolyline();
            if (pol == null) return;
            pol.Color = Color.Blue;
            pol.Width = 50;
            MultiLines y = new MultiLines(pol);
            e.AddEntity(y, true);
            e.Created(null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddJieTou(Editor e)
        {
            e.ClearSeleEntityS();
            PromptPointResult ss = e.GetPoint("选择添加连接处位置的点或者回车添加所有连接");
            if (ss.Status != PromptStatus.OK) return;
            // The search window is a 10-unit square centred on the picked point, and only the
            // first MultiLines found is changed.
            List<Entity> m_ps = e.FindEntityAll((ss.Value.To2d() + new Vector2d(-5, -5)).To3d(), (ss.Value.To2d() + new Vector2d(5, 5)).To3d(), false, em => em is MultiLines);
            if (m_ps.Count == 0) return;
            MultiLines h = m_ps[0] as MultiLines;
            h.AddJieTou(ss.Value.To2d(), JieTouEnum.无);
            e.Created(h);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddGuJin(Editor e)
        {
            e.ClearSeleEntityS();
            PromptPointResult ss = e.GetPoint("输入起点坐标");
            if (ss.Status != PromptStatus.OK) return;
            PromptPointResult ss2= e.GetPoint("输入终点坐标", ss.Value);
            if (ss2.Status != PromptStatus.OK) return;
            RingSleeve h = RingSleeve.Diagonal(ss.Value.To2d(), ss2.Value.To2d());
            if (h == null) return;
            e.StartRecord();
            e.AddEntity(h, true);
            e.EndRecord();
            e.Created(h);
        }
    }
}
