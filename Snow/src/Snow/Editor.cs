/*
 * Editor wraps a SnowDraw instance and gives callers one place to prompt for input, show dialogs,
 * query and change entities, and record undo steps. Most members pass a small delegate and its
 * arguments to draw.Invoke, which runs the matching static SnowDraw routine and hands back its
 * boxed result for casting. Prompt methods follow one pattern: build a result object around
 * CompletionSignal, install a tool with RunTool, block on CompletionSignal.WaitOne, and then
 * return the result object once the tool has set the signal. Every prompt shares that single
 * signal, so only one prompt can be pending at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grand;
using Snow.Prompts;
using Snow.Queries;
using Snow.Operations;

namespace Snow
{
    public class Editor
    {//编辑器

        /// <summary>
        /// The drawing control that every call is routed to, either through its Invoke or, for a
        /// few members, directly.
        /// </summary>
        internal SnowDraw draw;
        /// <summary>
        /// One AutoResetEvent shared by all prompts: each Set releases a single WaitOne and then
        /// resets itself, so one completion wakes exactly one waiting prompt.
        /// </summary>
        internal System.Threading.AutoResetEvent CompletionSignal;

        /// <summary>
        /// The signal starts unset, so the first WaitOne blocks until a tool reports completion.
        /// </summary>
        internal Editor(SnowDraw d) 
        {
            draw = d;
            CompletionSignal = new System.Threading.AutoResetEvent(false);
        }

        /// <summary>
        /// The null jig is cast to DrawJig so that the jig overload of PointPromptTool is chosen.
        /// </summary>
        public PromptPointResult GetPoint(string message)
        {//获得一个点
            PromptPointResult pi = new PromptPointResult(CompletionSignal);
            RunTool(new PointPromptTool(pi, message, (DrawJig)null));
            CompletionSignal.WaitOne();
            return pi;
        }
        /// <summary>
        /// The cast to Point3d? selects the PointPromptTool overload that takes an optional base
        /// point.
        /// </summary>
        public PromptPointResult GetPoint(string message, Point3d pt)
        {
            PromptPointResult pi = new PromptPointResult(CompletionSignal);
            RunTool(new PointPromptTool(pi, message, (Point3d?)pt));
            CompletionSignal.WaitOne();
            return pi;
        }
        public PromptPointResult GetPoint(string message, DrawJig jig)
        {
            PromptPointResult pi = new PromptPointResult(CompletionSignal);
            RunTool(new PointPromptTool(pi, message, jig));
            CompletionSignal.WaitOne();
            return pi;
        }


        /// <summary>
        /// The box is shown through draw.Invoke, and the DialogResult comes back boxed, so it is
        /// cast on return.
        /// </summary>
        public DialogResult MsgBox(String text)
        {
            return (DialogResult)draw.Invoke((Func<String, DialogResult>)((a) =>
            {
                return MessageBox.Show(a);
            }), text);
        }
        public DialogResult MsgBox(String text, String caption)
        {
            return (DialogResult)draw.Invoke((Func<String, String, DialogResult>)((a, b) =>
            {
                return MessageBox.Show(a, b);
            }), text, caption);
        }
        public DialogResult MsgBox(String text, String caption, MessageBoxButtons buttons)
        {
            return (DialogResult)draw.Invoke((Func<String, String, MessageBoxButtons, DialogResult>)((a, b, c) =>
            {
                return MessageBox.Show(a, b, c);
            }), text, caption, buttons);
        }
        /// <summary>
        /// The form is shown modally through draw.Invoke, and its result is unboxed the same way as
        /// in MsgBox.
        /// </summary>
        public DialogResult ShowDialog(Form f)
        {
            return (DialogResult)draw.Invoke((Func<Form, DialogResult>)((a) =>
            {
                return a.ShowDialog();
            }), f);
        }

        /// <summary>
        /// This reads the current selection without Invoke and copies it with ToArray; an empty
        /// selection gives null rather than an empty array.
        /// </summary>
        public Entity[] GetSelectionSet()
        {
            var es = draw.SeleEntityS.ToArray();
            if (es == null || es.Length == 0) return null;
            return es;
        }
        /// <summary>
        /// This returns draw.SelectionCache as it stands, with no Invoke and no copy.
        /// </summary>
        public Entity[] GetLastSelectionSet()
        {
            return draw.SelectionCache;
        }

        public void Remove(System.Collections.Generic.IList<Entity> es)
        {
            draw.Invoke((Action<SnowDraw, IList<Entity>>)((a, b) =>
            {
                SnowDraw.RemoveEntities(a, b);
            }), draw, es);
        }
        public void Remove(Entity e)
        {
            draw.Invoke((Action<SnowDraw, Entity>)((a, b) =>
            {
                SnowDraw.RemoveEntityAndRefresh(a, b);
            }), draw, e);
        }

        /// <summary>
        /// The current selection is cleared first, which also triggers a redraw, so the set tool
        /// starts from an empty selection; f may be null.
        /// </summary>
        public PromptEntitySResult SelectEntityS(String message,Func<Entity, Boolean> f = null)
        {
            ClearSeleEntityS();
            PromptEntitySResult pi = new PromptEntitySResult(CompletionSignal);
            RunTool(new EntitySetPromptTool(pi, message,f));
            CompletionSignal.WaitOne();
            return pi;
        }
        /// <summary>
        /// This works like SelectEntityS but uses the single-entity tool, whose result is a
        /// PromptEntityResult.
        /// </summary>
        public PromptEntityResult SelectEntity(String message, Func<Entity, Boolean> f)
        {
            ClearSeleEntityS();
            PromptEntityResult pi = new PromptEntityResult(CompletionSignal);
            RunTool(new EntityPrompts.EntityPromptTool(pi, message, f));
            CompletionSignal.WaitOne();
            return pi;
        }
        /// <summary>
        /// This clears the selection and runs PickEntityTool, filling a PromptEntitySResult like
        /// SelectEntityS.
        /// </summary>
        public PromptEntitySResult PickEntityS(String message, Func<Entity, Boolean> f)
        {
            ClearSeleEntityS();
            PromptEntitySResult pi = new PromptEntitySResult(CompletionSignal);
            RunTool(new PickEntityTool(pi, message, f));
            CompletionSignal.WaitOne();
            return pi;
        }


        /// <summary>
        /// This reads draw's value directly, without Invoke.
        /// </summary>
        public int EntitySHashCode
        {
            get { return draw.EntitySHashCode; }
        }

        /// <summary>
        /// PickName returns whatever objects SnowDraw.PickNamesInBox reports for entity e inside
        /// box, run through draw.Invoke.
        /// </summary>
        public List<Object> PickName(Entity e, Bound2d box)
        {
            return (List<Object>)draw.Invoke((Func<SnowDraw, Entity, Bound2d, List<Object>>)((d, b, c) =>
            {
                return SnowDraw.PickNamesInBox(d, b, c);
            }), draw, e, box);
        }
        public List<Object> PickName(Entity e, Point3d pf)
        {
            return (List<Object>)draw.Invoke((Func<SnowDraw, Entity, Point3d, List<Object>>)((d, b, c) =>
            {
                return SnowDraw.PickNamesAtPoint(d, b, c);
            }), draw, e, pf);
        }
        public List<Object> PickName(Point3d pf, Action<Geometry> filter)
        {
            return (List<Object>)draw.Invoke((Func<SnowDraw, Point3d, Action<Geometry>, List<Object>>)((d, b, c) =>
            {
                return SnowDraw.PickNamesWithFilter(d, b, c);
            }), draw, pf, filter);
        }
        /// <summary>
        /// This names each polyline segment by the index of its start vertex, hit-tests pf, and
        /// returns the indices hit, or null when none are hit. For four points with close set, the
        /// segments are named 0, 1 and 2, plus 3 for the closing segment from ps[3] back to ps[0].
        /// When close is true, ps must not be empty, because ps[Count - 1] is read.
        /// </summary>
        public int[] PickName(IList<PolyPoint> ps, Boolean close, Point3d pf)
        {
            Action<Geometry, PolyPoint, PolyPoint> drawline = (g, a, b) =>
            {
                // A nonzero Bulge on the start vertex makes the segment an arc; otherwise it is a
                // straight line.
                if (a.Bulge != 0) g.DrawArc(a.To2d(), b.To2d(), a.Bulge, 1d);
                else g.DrawLine(a.To2d(), b.To2d());
            };
            Action<Geometry> a1 = (g) =>
            {
                for (var i = 0; i < ps.Count - 1; i++)
                {
                    g.StartName(i);
                    drawline(g, ps[i], ps[i + 1]);
                }
                if (close)
                {
                    g.StartName(ps.Count - 1);
                    drawline(g, ps[ps.Count - 1], ps[0]);
                }
                // EndName runs once, after the last segment, to close the final named group.
                g.EndName();
            };
            var b0 = PickName(pf, a1);
            if (b0 == null || b0.Count == 0) return null;
            // The results are cast to Int32 because the names were set from the int indices passed
            // to StartName.
            return b0.Select(a => (Int32)a).ToArray();
        }

        /// <summary>
        /// This is a generic pass-through that lets callers run their own two-argument action
        /// through draw.Invoke.
        /// </summary>
        public void Invoke<T1, T2>(Action<T1, T2> method, T1 v1, T2 v2)
        {
            draw.Invoke(method, v1, v2);
        }

        /// <summary>
        /// Every tool-based prompt installs its tool through here; the caller then waits on
        /// CompletionSignal.
        /// </summary>
        internal void RunTool(ToolBase a)
        {//加入工具

            draw.Invoke((Action<SnowDraw, ToolBase>)((b, c) =>
            {
                SnowDraw.ResetTool(b, c);
            }), draw, a);
        }

        /// <summary>
        /// The callback f and the base point pt are handed to the tool together with the message.
        /// </summary>
        [Obsolete]
        public PromptPointResult GetPoint(String message, Action<SnowDraw, Point3d> f, Point3d pt)
        {
            PromptPointResult pi = new PromptPointResult(CompletionSignal);
            RunTool(new PointPromptTool(pi, message, pt, f));
            CompletionSignal.WaitOne();
            return pi;
        }
        [Obsolete]
        public PromptPointResult GetPoint(String message, Entity e, Action<Entity, Point3d> f)
        {
            PromptPointResult pi = new PromptPointResult(CompletionSignal);
            RunTool(new PointPromptTool(pi, message, e, f));
            CompletionSignal.WaitOne();
            return pi;
        }
        /// <summary>
        /// No result object is built here; the tool receives CompletionSignal itself, and reports
        /// entities through the ent callback before the method returns.
        /// </summary>
        [Obsolete]
        public void SelectEntitysInEvent(string t, Action<Entity, Bound3d> ent, Func<Entity, bool> filter)
        {
            ClearSeleEntityS();
            RunTool(new WindowSelectTool(CompletionSignal, t, ent, filter));
            CompletionSignal.WaitOne();
        }
        /// <summary>
        /// The control's pixel corners (0,0) and (Width,Height) are converted to world points, so
        /// the search covers the visible view, with isL false.
        /// </summary>
        public List<Entity> FindEntityAll(Func<Entity,Boolean> filter)
        {
            return FindEntityAll(draw.GetPoint(new System.Drawing.Point(0, 0)), draw.GetPoint(new System.Drawing.Point(draw.Width, draw.Height)),false, filter);
        }
        public List<Entity> FindEntityAll(Point3d spt, Point3d ept,Boolean isL, Func<Entity, Boolean> filter)
        {
            return (List<Entity>)draw.Invoke((Func<SnowDraw, Point3d, Point3d, Boolean, Func<Entity, Boolean>, List<Entity>>)((a, b, c, d,f) =>
            {
                return SnowDraw.FindEntitiesInBox(a, b, c, d, f);
            }), draw,spt, ept, isL, filter);
        }
        /// <summary>
        /// This searches a square of PickAperture pixels on each side of pt. For pt (100,50) and an
        /// aperture of 5, the corners are (95,45) and (105,55) before conversion to world points.
        /// </summary>
        [Obsolete]
        public List<Entity> FindEntityAll(System.Drawing.Point pt, Func<Entity,Boolean> filter)
        {
            var pt1 = new System.Drawing.Point(pt.X - draw.PickAperture, pt.Y - draw.PickAperture);
            var pt2 = new System.Drawing.Point(pt.X + draw.PickAperture, pt.Y + draw.PickAperture);
            // This calls the screen-to-world GetPoint overload, not a prompt, so it does not wait
            // on the signal.
            var pt3 = GetPoint(pt1);
            var pt4 = GetPoint(pt2);
            return (List<Entity>)draw.Invoke((Func<SnowDraw, Point3d, Point3d,Boolean, Func<Entity, Boolean>, List<Entity>>)((a, b, c,d,f) =>
            {
                return SnowDraw.FindEntitiesInBox(a, b, c, d, f);
            }), draw, pt3, pt4,false, filter);
        }
        /// <summary>
        /// This converts a screen point by calling draw.GetPoint directly, without Invoke.
        /// </summary>
        [Obsolete]
        public Point3d GetPoint(System.Drawing.Point pt)
        {
            return draw.GetPoint(pt);
        }
        [Obsolete]
        public Point3d FindPoint()
        {
            return (Point3d)draw.Invoke((Func<SnowDraw, Point3d>)((d) =>
            {
                return SnowDraw.GetFindPoint(d);
            }), draw);
        }
        public Entity[] PresentSele()
        {
            return (Entity[])draw.Invoke((Func<SnowDraw, Entity[]>)((d) =>
            {
                return SnowDraw.GetSelectedArray(d);
            }), draw);
        }
        public void AddSelection(IList<Entity> es)
        {
            draw.Invoke((Action<SnowDraw, IList<Entity>>)((a, b) =>
            {
                SnowDraw.SetSelection(a, b);
            }), draw, es);
        }
        /// <summary>
        /// This has the same blocking pattern as the point prompts, but the result holds the typed
        /// string.
        /// </summary>
        public PromptInputString InputString(String message)
        {
            PromptInputString pi = new PromptInputString(CompletionSignal);
            RunTool(new StringPrompts.StringPromptTool(pi, message));
            CompletionSignal.WaitOne();
            return pi;
        }
        /// <summary>
        /// This returns the point reported by SnowDraw.GetCursorPoint, fetched through draw.Invoke.
        /// </summary>
        internal Point3d GetLastPoint()
        {
            return (Point3d)draw.Invoke((Func<SnowDraw, Point3d>)((d) =>
            {
                return SnowDraw.GetCursorPoint(d);
            }), draw);
        }
        [Obsolete]
        public void SetBeginPoint(CatchPoint pt)
        {
            draw.Invoke((Action<SnowDraw, CatchPoint>)((a, b) =>
            {
                SnowDraw.OnCatchPointHover(a, b);
            }), draw, pt);
        }
        [Obsolete]
        public void Created(Entity e = null)
        {
            draw.Invoke((Action<SnowDraw, Entity>)((a, b) =>
            {
                SnowDraw.MarkEntityCreated(a, b);
            }), draw, e);
        }
        /// <summary>
        /// The bool parameter shadows the field, so this.draw names the control while draw is the
        /// flag passed to AddEntityAndRedraw.
        /// </summary>
        public void AddEntity(Entity e,Boolean draw=true)
        {
            this.draw.Invoke((Action<SnowDraw, Entity,Boolean>)((a, b,c) =>
            {
                SnowDraw.AddEntityAndRedraw(a, b, c);
            }), this.draw, e,draw);
        }
        public void AddEntitys(IList<Entity> es)
        {
            draw.Invoke((Action<SnowDraw, IList<Entity>>)((a, b) =>
            {
                SnowDraw.AddEntities(a, b);
            }), draw, es);
        }

        [Obsolete]
        public void Draw()
        {
            draw.Invoke((Action<SnowDraw>)((a) =>
            {
                SnowDraw.RedrawView(a);
            }), draw);
        }
        public void ShowAll()
        {
            draw.Invoke((Action<SnowDraw>)((a) =>
            {
                SnowDraw.ShowAllEntities(a);
            }), draw);
        }
        public void SetUcsRotate(double angle)
        {
            draw.Invoke((Action<SnowDraw, Double>)((a, b) =>
            {
                SnowDraw.SetRotation(a, b);
            }), draw, angle);
        }
        [Obsolete]
        public void Commit()
        {
            draw.Invoke((Action<SnowDraw>)((a) =>
                {
                    SnowDraw.CommitAction(a);
                }), draw);
        }
        /// <summary>
        /// This starts recording on draw; EndRecord closes the recording, and AddRecord adds a
        /// Revoke entry to it.
        /// </summary>
        public void StartRecord()
        {
            draw.Invoke((Action<SnowDraw>)((a) =>
                {
                    SnowDraw.StartRecordAction(a);
                }), draw);
        }
        public void EndRecord()
        {
            draw.Invoke((Action<SnowDraw>)((a) =>
                {
                    SnowDraw.EndRecordAction(a);
                }), draw);
        }
        public void AddRecord(Revoke r)
        {
            draw.Invoke((Action<SnowDraw,Revoke>)((a,b) =>
                {
                    SnowDraw.AddRecordAction(a, b);
                }), draw,r);
        }

        /// <summary>
        /// The clear and the redraw are two separate Invoke calls, so the view is repainted only
        /// after the selection has been emptied.
        /// </summary>
        [Obsolete]
        public void ClearSeleEntityS()
        {
            draw.Invoke((Action<SnowDraw>)((d) =>
            {
                SnowDraw.ClearSelectionAction(d);
            }), draw);
            Draw();
        }
        /// <summary>
        /// This removes one entity from the selection, then redraws in a second Invoke, as
        /// ClearSeleEntityS does.
        /// </summary>
        [Obsolete]
        public void RemoveSeleEntityS(Entity e)
        {
            draw.Invoke((Action<SnowDraw, Entity>)((d, f) =>
            {
                SnowDraw.ClearSelectedEntity(d, f);
            }), draw, e);
            Draw();
        }

        /// <summary>
        /// F is run inside draw.Invoke, so every per-entity callback runs within that one
        /// invocation.
        /// </summary>
        public void ForEach(Action<Entity> F)
        {
            draw.Invoke((Action<SnowDraw, Action<Entity>>)((d, f) =>
            {
                SnowDraw.ForEachEntity(d, f);
            }), draw, F);
        }
        /// <summary>
        /// This is called directly, without Invoke, so it runs on the caller's thread and draws
        /// into the Graphics the caller passes in.
        /// </summary>
        public void PrintingEntity(System.Drawing.Graphics g, List<Entity> es, Point2d minPt, Point2d maxPt, System.Drawing.Rectangle size, Boolean zoom, Int32 ColorMode, float LineW, float textLineW)
        {
            draw.PrintingEntity(g, es, minPt, maxPt, size, zoom, ColorMode, LineW, textLineW);
        }


        /// <summary>
        /// Instead of RunTool, an InPlaceTextEditor is installed through SetEditOperation, but
        /// completion still comes through the shared CompletionSignal.
        /// </summary>
        internal PromptResult GetRelativePoint(Point3d a, Double b)
        {
            PromptResult pi = new PromptResult(CompletionSignal);
            var g = new InPlaceTextEditor(pi,a,b);
            draw.Invoke((Action<SnowDraw, InPlaceTextEditor>)((d, f) =>
            {
                SnowDraw.SetEditOperation(d, f);
            }), draw, g);
            CompletionSignal.WaitOne();
            return pi;
        }
    }
}
