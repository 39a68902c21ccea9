/*
 * Implements the interactive tools a drawing document sends mouse clicks, mouse moves, key presses
 * and typed input to, for editing QuaveroT columns and DBLine lines. Every tool works through
 * shared document state: the Doc.Selections list, the in-progress Doc.DrawEntity, the
 * Doc.CoomString prompt and Doc.Tool, and assigning Doc.Tool is how one tool hands control to
 * another or, set to null, ends itself. The box-based tools follow one pattern. The first left
 * click starts a zero-size Rectangular at the cursor, mouse moves stretch it with axis snapping,
 * and the second click box-selects with a type filter and then acts on the result. PipeiTool does
 * not draw its own box but passes a filter and a callback to RectSelTool.
 */
using System;
using System.Linq;
using Cherry;
using Bamboo;
using CAD = ToCAD.Plot;
using System.Windows.Forms;
using Post;
using Enchor;
using System.Runtime.CompilerServices;
namespace WallColumn
{
    /// <summary>
    /// Default tool: left click picks entities, right click opens the form's menu for a picked
    /// column, keys trigger column actions, and a typed command can switch to COOM_Tool.
    /// </summary>
    public class ThisTool : ToolBase
    {
        /// <summary>
        /// Form the tool calls back into, for the context menu and the edit form.
        /// </summary>
        ZhuForm CF;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThisTool(ZhuForm f) { CF = f; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            // Clicks are ignored while a DrawEntity is in progress, so a shape being drawn is not
            // disturbed.
            if (Doc.DrawEntity == null)
            {
                Doc.Selections = null;
                // A non-null result from AloneSelect skips the containment fallback below.
                Entity p = Doc.AloneSelect(x, y, true, true);
                if (p == null)
                {
                    // When no single entity is hit, every QuaveroT whose box contains the mouse
                    // point is selected. This picks outlines that only enclose the click.
                    var pls = Doc.ToList().OfType<QuaveroT>().ToList();
                    foreach(var pl in pls)
                    {
                        if(pl.DBox().Intersection(Doc.MousePoint))
                        {
                            Doc.Selections.Add(pl);
                            pl.isSelected = true;
                        }
                    }
                }
                // Repaints whether or not anything was picked.
                Doc.DPaint();
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            // With no selection, a right click returns at once and does not even repaint.
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            // Only the first selected entity decides: a QuaveroT gets the form's menu strip, and
            // anything else only triggers a repaint.
            if (Doc.Selections[0] is QuaveroT) CF.SetMenuStrip(true, Doc.Selections[0] as QuaveroT);
            else Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void KeyDown(KeyEventArgs e)
        {
            // This matches KeyCode plus exact Modifiers, so Ctrl+Shift+C does not match. There is
            // no return after the tool switch, so the checks below still run for the same event,
            // but they compare KeyData or other keys and do not match Ctrl+C.
            if(e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                // Without a current floor, 复制柱 is not started.
                if (WallData.CurrentFloor == null) return;
                Doc.Tool = new 复制柱(WallData.CurrentFloor);
            }
            // Because of this early return, Escape and F9 also do nothing when the selection is
            // empty, even though they act on every column.
            if (Doc. Selections == null || Doc.Selections.Count == 0) return;
            // Space opens the editor and Enter rebuilds the column. Both act only on the first
            // selection, and only when it is a QuaveroT.
            if (e.KeyData == Keys.Space && Doc.Selections[0] is QuaveroT) CF.OpenEditForm(Doc.Selections[0] as QuaveroT);
            else if (e.KeyData == Keys.Enter && Doc.Selections[0] is QuaveroT)
            {
                (Doc.Selections[0] as QuaveroT).Created();
                // Repaints so the column rebuilt by Created is shown.
                Doc.DPaint();
            }
            else if (e.KeyData == Keys.Escape)
            {
                // Escape clears the isFind highlight on every QuaveroT in the document, not only on
                // selected ones.
                var pls = Doc.OfType<QuaveroT>().ToList();
                for (int i = 0; i < pls.Count; i++) pls[i].isFind = false;
                Doc.DPaint();
            }
            else if (e.KeyCode == Keys.F9)
            {
                // F9 runs JianCuo on every QuaveroT in the document and then reports completion
                // once.
                var pls = Doc.OfType<QuaveroT>().ToList();
                foreach(var pl in pls)
                {
                    pl.JianCuo();
                }
                // Shown once, after the loop has finished.
                MessageBox.Show("检测完成", "警告");
            }


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputEvent(string e)
        {
            // COOMDATD parses the typed text. Only a positive COOM switches the tool; zero or
            // negative leaves ThisTool active.
            COOMDATD cd = new COOMDATD(e);
            if(cd.COOM > 0)
            {
                Doc.Tool = new COOM_Tool(CF,cd);
            }
        }
    }
    /// <summary>
    /// Two-click box selection whose filter and follow-up action come from the caller. The action
    /// runs only on a right click and only when something is selected.
    /// </summary>
    public class RectSelTool : ToolBase
    {
        /// <summary>
        /// action is invoked from RMouseDown; func is the filter BoxSelect applies to each entity
        /// in the box.
        /// </summary>
        System.Action action; System.Func<Entity, bool> func;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RectSelTool(System.Action a1, System.Func<Entity, bool> f1)
        {
            action = a1; func = f1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CoomString = "输入矩形第一点";
            Doc.CursorV = 2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            // First click: start and end both sit at the cursor and MouseMove stretches the box.
            // For example, a first click at (0, 0) and a second at (500, 300) boxes 0 to 500 in X
            // and 0 to 300 in Y.
            if (Doc.DrawEntity == null)
            {
                Point2D p = Doc.FindMousePoint;
                Doc.DrawEntity = new Rectangular(p, p);
                Doc.CoomString = "输入矩形第二点";
            }
            else
            {
                // Clearing DrawEntity afterwards lets a further left click start another box
                // before the right click runs the action.
                Doc.BoxSelect((Doc.DrawEntity as Rectangular).DBox(), true, false,func);
                Doc.DrawEntity = null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            // With an empty selection, the tool ends without calling action.
            if(Doc.Selections != null && Doc.Selections.Count > 0)
            {
                action();
            }
            Doc.Tool = null;
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(int x, int y)
        {
            Point2D m = Doc.FindMousePoint;
            if (Doc.DrawEntity != null)
            {
                Rectangular A3 = (Rectangular)Doc.DrawEntity;
                // Snapping applies only when no catch point is active. A coordinate within
                // ALIGNMENT of the start is set equal to it, giving a straight edge. With an
                // ALIGNMENT of 10 and a start of (100, 100), a cursor at (103, 250) becomes (100,
                // 250).
                if (Doc.CatchPoint == null)
                {
                    if (Math.Abs(m.X - A3.StartPoint.X) < Doc.ALIGNMENT) m.X = A3.StartPoint.X;
                    if (Math.Abs(m.Y - A3.StartPoint.Y) < Doc.ALIGNMENT) m.Y = A3.StartPoint.Y;
                }
                // EndPoint follows the cursor so each repaint shows the current box.
                A3.EndPoint = m;
            }
            Doc.DPaint();
        }
    }
    /// <summary>
    /// Takes one column as the source, then uses RectSelTool to box the columns whose bar layout
    /// matches it and copies the source's bar values onto them.
    /// </summary>
    public class PipeiTool : ToolBase
    {
        /// <summary>
        /// Source column; stays null until a QuaveroT has been picked.
        /// </summary>
        QuaveroT 匹配原柱;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialization()
        {
            Doc.CursorV = 1;
            Doc.DrawEntity = null;
            // A QuaveroT that is already first in the selection becomes the source at once, and
            // box selection starts without a pick click.
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            if(Doc.Selections[0] is QuaveroT)
            {
                匹配原柱 = (QuaveroT)Doc.Selections[0];
                Doc.Tool = new RectSelTool(new System.Action(pipei), fd);
            }
            else
            {
                // Otherwise the selection is dropped, the prompt asks for a column, and LMouseDown
                // does the picking.
                Doc.Selections = null;
                Doc.CoomString = "请选择一处已经配入参数的墙柱";
            }
               
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            if(匹配原柱 == null)
            {
                // The pick result is read back from Doc.Selections rather than from the return
                // value.
                Doc.AloneSelect(x, y, true, true);
                if(Doc.Selections != null && Doc.Selections.Count > 0 && Doc.Selections[0] is QuaveroT)
                {
                    匹配原柱 = (QuaveroT)Doc.Selections[0];
                    Doc.Tool = new RectSelTool(new System.Action(pipei),fe);
                    return;
                }
                
            }
            // Reached only when the click did not yield a QuaveroT or a source is already set.
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool isPipenCenGong(Entity e)
        {
            QuaveroT p = (QuaveroT)e;
            // Red columns are never matched. Colors are compared through their ToString text.
            if (p.Color.ToString() == Color3ub.Red.ToString()) return false;
            // A candidate matches only if it has the same number of Arcs as the source and, index
            // by index, the same isC and JBZJ. For example, source isC values {true, false}
            // against candidate values {true, true} are rejected at index 1.
            if (p.Arcs.Count != 匹配原柱.Arcs.Count)  return false;
            for (int i = 0; i < p.Arcs.Count; i++)
            {
                if (p.Arcs[i].isC != 匹配原柱.Arcs[i].isC) return false;
                if (p.Arcs[i].JBZJ != 匹配原柱.Arcs[i].JBZJ) return false;
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool fd(Entity e) { return e is QuaveroT && isPipenCenGong(e); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool fe(Entity e) { return e is QuaveroT && isPipenCenGong(e); }
        /// <summary>
        /// 以匹配原柱的数据匹配框选的原柱
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void pipei()
        {
            // Indexing the source's Arcs by j relies on the filter having admitted only columns
            // with the same Arcs count.
            if (Doc.Selections.Count > 0)
            {
                for (int i = 0; i < Doc.Selections.Count; i++)
                {
                    QuaveroT pl = (QuaveroT)Doc.Selections[i];
                    for (int j = 0; j < pl.Arcs.Count; j++)
                    {
                        pl.Arcs[j].SY = 匹配原柱.Arcs[j].SY;
                        pl.Arcs[j].CY = 匹配原柱.Arcs[j].CY;
                        pl.Arcs[j].EY = 匹配原柱.Arcs[j].EY;
                        pl.Arcs[j].BWG = 匹配原柱.Arcs[j].BWG;
                        pl.Arcs[j].TWG = 匹配原柱.Arcs[j].TWG;
                        pl.Arcs[j].Joint = 匹配原柱.Arcs[j].Joint;
                        pl.Arcs[j].JBZJF = 匹配原柱.Arcs[j].JBZJF;
                    }
                    // Color is copied with the bar values, so a red source would make the targets
                    // red too.
                    pl.Color = 匹配原柱.Color;
                    // Created runs once per column, after all of its arcs have been updated.
                    pl.Created();
                }
                Doc.Tool = new PipeiTool();
            }
            else Doc.Tool = null;
        }
    }
    /// <summary>
    /// Creates a copy of a picked DBLine, offset by U to the side of the line where the second
    /// click lands.
    /// </summary>
    public class PaiYiLineTool : ToolBase
    {
        DBLine LL;
        /// <summary>
        /// Offset distance; starts at 200 and is replaced by any positive integer typed in.
        /// </summary>
        double U = 200;
        /// <summary>
        /// True while a line is held; it only changes the wording of the prompt in InputEvent.
        /// </summary>
        bool SX;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialization()
        {
            Doc.CursorV = 1;
            Doc.DrawEntity = null;
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            // A DBLine that is already selected is used directly, so the next click places the
            // offset.
            if (Doc.Selections != null && Doc.Selections[0] is DBLine)
            {
                LL = (DBLine)Doc.Selections[0];
                Doc.CoomString = "输入偏移量 - " + string.Format("[{0}]", U);
                Doc.CursorV = 2;
                SX = true;
            }
            else
            {
                Doc.Selections = null;
                Doc.CoomString = "输入偏移量 - " + string.Format("[{0}]", U);
                Doc.CursorV = 1;
                SX = false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            if (LL == null)
            {
                Doc.AloneSelect(x,y,false,true);
                if (Doc.Selections != null && Doc.Selections.Count > 0 && Doc.Selections[0] is DBLine)
                {
                    LL = (DBLine)Doc.Selections[0];
                    Doc.CoomString = "输入偏移量 - " + string.Format("[{0}]", U);
                    Doc.CursorV = 2;
                    SX = true;
                }
            }
            else
            {
                Line2D L2 = LL;
                // Position gives the side of the line the mouse is on, and its sign sets the
                // offset direction. With U = 200, t = 1 gives -200 and t = -1 gives 200.
                int t = L2.Position(MousePoint);
                double offset = -U;
                if(offset != 0)
                {
                    offset = offset * t;
                    Line2D ll = (L2).Offset(offset);
                    DBLine l = new DBLine(ll.StartPoint, ll.EndPoint);
                    // The new line takes the layer and color of the source line.
                    l.Layer = LL.Layer;
                    l.Color = LL.Color;
                    AddEntity(l);
                    Doc.Selections = null;
                }
                // Back to the picking state, so the next click picks a new line and the tool stays
                // active.
                LL = null;
                Doc.CoomString = "输入偏移量 - " + string.Format("[{0}]", U);
                Doc.CursorV = 1;
                SX = false;
            }
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            Doc.Selections = null;
            Doc.Tool = null;
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputEvent(string e)
        {
            int i = EString.ToInt(e);
            // Zero or negative values leave U unchanged.
            if (i > 0)
            {
                U = i;
                if (SX) Doc.CoomString = "输入偏移量 - " + string.Format("[单向偏移{0}]", U);
                else Doc.CoomString = "输入偏移量 - " + string.Format("[双向偏移{0}]", U);
            }
        }
    }
    /// <summary>
    /// Rewrites the SY value of qualifying arcs in boxed columns using a gap length, then rebuilds
    /// them. The tool stays active for more boxes until a right click.
    /// </summary>
    public class ChajinTool : ToolBase
    {
        /// <summary>
        /// Gap length, loaded from the shared setting on start. Values below 1 fall back to 1000.
        /// </summary>
        int chalen = 1000;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialization()
        {
            Doc.DrawEntity = null; Doc.Selections = null;
            chalen = WallData.xtSetting.chalen;
            if (chalen < 1) chalen = 1000;
            Doc.CoomString = "设定空隙长度-" + chalen + " 框选对象";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)
            {
                Point2D p = Doc.FindMousePoint;
                Doc.DrawEntity = new Rectangular(p, p);
                Doc.CoomString = "输入矩形第二点";
            }
            else
            {
                // Only QuaveroT entities are boxed, so the cast in Chajin finds only columns.
                Doc.BoxSelect((Doc.DrawEntity as Rectangular).DBox(), true, false, f=>{return f is QuaveroT;});
                Doc.DrawEntity = null;
                Chajin();
                // The selection is cleared after processing, so the next box starts empty.
                Doc.Selections = null;
                Doc.CoomString = "设定空隙长度-" + chalen + " 框选对象";
                Doc.DPaint();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputEvent(string e)
        {
            int i = EString.ToInt(e);
            if(i > 0)
            {
                chalen = i;
                Doc.CoomString = "已设定空隙长度-" + chalen + " 框选对象";
                // Saved back to the shared setting, so the next ChajinTool starts with this
                // length.
                WallData.xtSetting.chalen = chalen;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Chajin()
        {
            if (Doc.Selections != null && Doc.Selections.Count > 0)
            {
                foreach (var e in Doc.Selections)
                {
                    var k = e as QuaveroT;
                    bool changed = false;
                    // The column's GetSBGAO value is read once and used for all of its arcs.
                    var sg = k.GetSBGAO;
                    for (int a = 0; a < k.Arcs.Count; a++)
                    {
                        Z_Bar sg0 = k.Arcs[a];
                        // Only arcs with CY above SY and a positive BWG are changed. SY becomes
                        // GetSBGAO minus chalen, truncated to long: 3000 with a chalen of 1000
                        // gives 2000.
                        if (sg0.CY > sg0.SY && sg0.BWG > 0)
                        {
                            sg0.SY = (long)(sg - chalen);
                            changed = true;
                        }
                    }
                    // CR records the gap length as text, and the column is rebuilt only if at
                    // least one arc changed.
                    if (changed) { k.CR = chalen + ""; k.Created();}
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(int x, int y)
        {
            Point2D m = Doc.FindMousePoint;
            if (Doc.DrawEntity != null)
            {
                Rectangular A3 = (Rectangular)Doc.DrawEntity;
                if (Doc.CatchPoint == null)
                {
                    if (Math.Abs(m.X - A3.StartPoint.X) < Doc.ALIGNMENT) m.X = A3.StartPoint.X;
                    if (Math.Abs(m.Y - A3.StartPoint.Y) < Doc.ALIGNMENT) m.Y = A3.StartPoint.Y;
                }
                A3.EndPoint = m;
            }
            Doc.DPaint();
        }
    }
    /// <summary>
    /// Boxes columns and applies either Cal_Dajie_Jiagu or SetJG with a typed number, then reports
    /// how many columns returned true. The tool ends after one box or a right click.
    /// </summary>
    public class JiaguTool : ToolBase
    {
        /// <summary>
        /// Stays true until a number is typed; after that the tool calls SetJiagu with num instead
        /// of Jiagu.
        /// </summary>
        bool add = true;
        string str = "";
        int num = 0;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.DrawEntity = null;
            Doc.CoomString = "设定负数颠倒加固，正数重设加固，然后";
            Doc.CursorV = 2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LMouseDown(int x, int y)
        {
            if (Doc.DrawEntity == null)
            {
                Point2D p = Doc.FindMousePoint;
                Doc.DrawEntity = new Rectangular(p, p);
                Doc.CoomString = str + "框选范围";
            }
            else
            {
                Doc.BoxSelect((Doc.DrawEntity as Rectangular).DBox(), true, false, u => { return u is QuaveroT; });
                Doc.DrawEntity = null;
                // One box is processed, then the tool ends.
                if (add) Jiagu();//进行加固
                else SetJiagu(); //设置均固
                Doc.DPaint();
                Doc.Tool = null;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RMouseDown(int x, int y)
        {
            // A right click applies the current mode to any existing selection before ending the
            // tool.
            if (Doc.Selections != null && Doc.Selections.Count > 0)
            {
                if (add) Jiagu(); else SetJiagu();
            }
            Doc.DPaint();
            Doc.Tool = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseMove(int x, int y)
        {
            Point2D m = Doc.FindMousePoint;
            if (Doc.DrawEntity != null)
            {
                Rectangular A3 = (Rectangular)Doc.DrawEntity;
                if (Doc.CatchPoint == null)
                {
                    if (Math.Abs(m.X - A3.StartPoint.X) < Doc.ALIGNMENT) m.X = A3.StartPoint.X;
                    if (Math.Abs(m.Y - A3.StartPoint.Y) < Doc.ALIGNMENT) m.Y = A3.StartPoint.Y;
                }
                A3.EndPoint = m;
            }
            Doc.DPaint();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InputEvent(string e)
        {
            // Input is ignored while a box is being drawn, so the mode cannot change mid-box.
            if (Doc.DrawEntity != null) return;
            int i = EString.ToInt(e);
            // Zero is accepted as well, and any accepted value switches add off for the rest of
            // this tool's life.
            if(i >= 0)
            {
                num = i;
                add = false;
                str = "输入颠倒加固类型 " + i + " - ";
                Doc.CoomString = str + "框选范围";
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Jiagu()
        {
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            int count = 0;
            for(int i=0;i<Doc.Selections.Count;i++)
            {
                QuaveroT p = (QuaveroT)Doc.Selections[i];
                // Counts only the columns for which Cal_Dajie_Jiagu returns true; the count is
                // shown below.
                bool b = p.Cal_Dajie_Jiagu();
                if (b) count++;
            }
            // The selection is cleared before the message, so nothing stays selected afterwards.
            Doc.Selections = null;
            MessageBox.Show("加固完成数量 = " + count);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetJiagu()
        {
            if (Doc.Selections == null || Doc.Selections.Count == 0) return;
            int count = 0;
            for (int i = 0; i < Doc.Selections.Count; i++)
            {
                QuaveroT p = (QuaveroT)Doc.Selections[i];
                // Each column gets the same num; only true results are counted.
                bool b = p.SetJG(num);
                if (b) count++;
            }
            Doc.Selections = null;
            MessageBox.Show("设定 " + num + " 完成数量 = " + count);
        }
    }
}
