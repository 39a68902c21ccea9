/*
 * Provides interactive editor commands that draw lines and polylines, move and copy entities,
 * toggle entity visibility by layer, and edit table and multi-line entities through prompts on the
 * passed Editor. Most commands prompt for points or entities, stop when a prompt returns a status
 * other than OK, and make their change between StartRecord and EndRecord. Where an existing entity
 * is changed, a RevokeModify snapshot is taken before the change and recorded only if the change
 * reports success. Table commands turn the first part name starting with "Row" from PickName into
 * a row index. XiuZheng and DuanBu read the shared static fields XiuZhengType and DuanType, which
 * must be set before they run.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Reflection;

namespace Bridge
{
    /// <summary>
    /// 关键工具
    /// </summary>
    internal static class MainTool
    {
        /// <summary>
        /// 初始化 定义修整的类型 1重新指定 2单侧修整 3两侧修整 4自由样式 -1不修整
        /// </summary>
        internal static int XiuZhengType = -1;
        /// <summary>
        /// Holds a GuiGeDanWei setting that starts at MM.
        /// </summary>
        internal static GuiGeDanWei SBGuiGe = GuiGeDanWei.MM;
        /// <summary>
        /// Selects the break style used by DuanBu: 1 to 9 pick a named style, and the "↑" key
        /// option appears only for 1 to 6. At -1, DuanBu keeps its default prompt text.
        /// </summary>
        internal static int DuanType = -1;
        #region 查找

        internal static void Find(Editor edit)
        {
        }

        /// <summary>
        /// Repeats until a pick is cancelled. Each pick takes the layer of the first picked entity,
        /// sets Visible to true on every entity on that layer whose Visible is false, and then
        /// refreshes through Created(null).
        /// </summary>
        internal static void HideEntity(Editor edit)
        {
            while (true)
            {
                PromptEntitySResult result = edit.PickEntityS("点击选择实体 右键退出", null);
                if (result.Status != PromptStatus.OK)
                    break;
                string lname = result.Value[0].Layer;
                edit.ForEach(F =>
                {
                    if (F.Layer == lname)
                        if (F.Visible == false)
                            F.Visible = true;
                });
                edit.Created(null);
            }
        }
        /// <summary>
        /// For a single selection, entities on any selected layer whose Visible is true are set to
        /// false, and entities on all other layers whose Visible is false are set to true, so the
        /// two groups end in opposite Visible states.
        /// </summary>
        internal static void ShowEntity(Editor edit)
        {
            PromptEntitySResult result = edit.SelectEntityS("选择实体 右键退出", null);
            if (result.Status != PromptStatus.OK)
                return;
            List<string> lname = result.Value.Select(F => F.Layer).ToList();
            edit.ForEach(F =>
            {
                // A layer name can appear several times in lname when several selected entities
                // share it; Contains only tests membership, so duplicates do not matter.
                if (lname.Contains(F.Layer))
                {
                    if (F.Visible == true)
                        F.Visible = false;
                }
                else if (F.Visible == false)
                    F.Visible = true;
            });
            edit.Created(null);
        }
        /// <summary>
        /// Sets Visible to false on every entity without checking its layer, then refreshes.
        /// </summary>
        internal static void ShowAllEntity(Editor edit)
        {
            edit.ForEach(F => F.Visible = false);
            edit.Created(null);
        }

        #endregion


        /// <summary>
        /// Builds a two-point line. A ToolJig previews it from the first point while the second is
        /// chosen, and the jig's List then holds both endpoints.
        /// </summary>
        internal static void DrawLine(Editor t)
        {
            PromptPointResult result = t.GetPoint("指定第一个点");
            ToolJig jig = null;
            // Typed input is parsed as numbers and needs at least two, read as x and y with z set
            // to 0. For example, "10,20" gives (10,20,0). Blank or short input ends the command.
            if (result.Status == PromptStatus.Keyword)
            {
                string value = result.StringResult;
                if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(value.Trim())) return;
                List<double> point = Grand.Text.ToDoubleS(value);
                if (point == null || point.Count < 2)
                    return;
                jig = new ToolJig(new Grand.Point3d(point[0], point[1], 0));
            }
            else if (result.Status == PromptStatus.OK) jig = new ToolJig(result.Value);
            else return;
            PromptPointResult result2 = t.GetPoint("指定第二个点", jig);
            if (result2.Status == PromptStatus.Keyword)
            {
                string value = result2.StringResult;
                if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(value.Trim())) return;
                List<double> point2 = Grand.Text.ToDoubleS(value);
                if (point2 == null || point2.Count == 0) return;
                // A single number is a distance along the jig's V from the first point. For
                // example, "50" gives List[0] + V*50. Two or more numbers are taken as absolute x
                // and y.
                if (point2.Count == 1)
                    jig.Add(jig.List[0] + (jig.V * point2[0]));
                else jig.Add(new Grand.Point3d(point2[0], point2[1], 0));
            }
            else if (result2.Status == PromptStatus.OK) jig.Add(result2.Value);
            else return;
            t.StartRecord();
            t.AddEntity(new Snow.AcLine2D(jig.List[0].To2d(), jig.List[1].To2d()));
            t.EndRecord();
        }
        /// <summary>
        /// Collects polyline vertices until a prompt is cancelled. The list always ends with a
        /// duplicate of the newest point, which serves as the moving end of the ToolJig preview.
        /// </summary>
        internal static void DrawPolLine(Editor t)
        {
            List<Grand.Point3d> points = new List<Point3d>();
            while (true)
            {
                string tip = points.Count == 0 ? "指定第一点" : "指定下一点";
                PromptPointResult result = t.GetPoint(tip, points.Count == 0 ? null : (new ToolJig(points, points[points.Count - 1])));
                if (result.Status == PromptStatus.Keyword)
                {
                    string key = result.StringResult;
                    if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(key.Trim())) return;
                    List<double> ps = Grand.Text.ToDoubleS(key);
                    if (ps == null || ps.Count < 2) return;
                    Point3d p = new Grand.Point3d(ps[0], ps[1], 0);
                    // The first point is stored twice, as the fixed first vertex and the trailing
                    // placeholder. Later points overwrite the placeholder and append a new copy of
                    // it. Trace: click A gives [A,A], then click B gives [A,B,B].
                    if (points.Count == 0) points = new List<Point3d> { p, p };
                    else
                    {
                        points[points.Count - 1] = p;
                        points.Add(p);
                    }
                }
                else if (result.Status == PromptStatus.OK)
                {
                    Point3d p = result.Value;
                    if (points.Count == 0) points = new List<Point3d> { p, p };
                    else
                    {
                        points[points.Count - 1] = p;
                        points.Add(p);
                    }
                }
                else if (points.Count >= 3)
                {
                    break;
                }
                else return;
            }
            // Drops the trailing placeholder. For example, [A,B,B] becomes [A,B] before the
            // polyline is built.
            points.RemoveAt(points.Count - 1);
            t.StartRecord();
            t.AddEntity(new Snow.AcPolyline2D(points.Select(u => u.To2d()).ToList(), 1));
            t.EndRecord();
        }
        /// <summary>
        /// 移动实体命令
        /// </summary>
        /// <param name="t"></param>
        internal static void MoveEntity(Editor t)
        {
            // Reuses the last selection set when one exists and prompts for a new selection only
            // when it is null.
            Entity[] es = t.GetLastSelectionSet();
            if (es == null)
            {
                PromptEntitySResult selold = t.SelectEntityS("选择实体");
                if (selold.Status != PromptStatus.OK)
                {
                    return;
                }
                es = selold.Value;
            }
            PromptPointResult result1 = t.GetPoint("指定基点");
            if (result1.Status != PromptStatus.OK)
            {
                return;
            }
            // The record is opened before the target prompt, so a cancelled target closes an empty
            // record and moves nothing.
            t.StartRecord();
            PromptPointResult result = t.GetPoint("指定目标点", new CopyEntityJig(result1.Value, es, 0));
            if (result.Status != PromptStatus.OK)
            {
                t.EndRecord();
                return;
            }
            // Each entity's RevokeModify snapshot is recorded before Transform, so the record
            // holds its position before the move. The offset is target minus base. For example,
            // base (0,0) and target (5,3) move every entity by (5,3).
            foreach (Entity u in es)
            {
                t.AddRecord(new RevokeModify(u));
                u.Transform(Matrax3d.CreateTranslated(result.Value - result1.Value));
                u.Created();
            }
            t.EndRecord();
        }
        /// <summary>
        /// 复制实体
        /// </summary>
        /// <param name="t"></param>
        internal static void CopyEntity(Editor t)
        {
            Entity[] es = t.GetLastSelectionSet();
            if (es == null)
            {
                PromptEntitySResult selold = t.SelectEntityS("选择实体");
                if (selold.Status != PromptStatus.OK)
                {
                    return;
                }
                es = selold.Value;
            }
            PromptPointResult result1 = t.GetPoint("指定基点");
            if (result1.Status != PromptStatus.OK)
            {
                return;
            }
            t.StartRecord();
            while (true)
            {
                PromptPointResult result = t.GetPoint("指定目标点", new CopyEntityJig(result1.Value, es, 0));
                if (result.Status != PromptStatus.OK)
                {
                    break;
                }
                // Every round copies the original selection es, not the previous copies. Each copy
                // is therefore offset from the originals by that round's target minus base, and
                // the offsets do not add up.
                Matrax3d m = Matrax3d.CreateTranslated(result.Value - result1.Value);
                Entity[] newEntity = es.Select(u =>
                {
                    Entity ent = u.Copy();
                    ent.Transform(m);
                    return ent;
                }).ToArray();
                t.AddEntitys(newEntity);
            }
            t.EndRecord();
        }


        /// <summary>
        /// Adds a JieTouEnum.无 joint at the picked point for a MultiLines, or asks the picked table
        /// row to add one. Only changes that report success are recorded.
        /// </summary>
        internal static void AddJieTou(Editor edit)
        {
            PromptEntityResult entity = edit.SelectEntity("选择实体", F => (F is TableEntity || F is MultiLines));
            if (entity.Status != PromptStatus.OK) return;
            if (entity.Value != null && entity.Value is MultiLines mul)
            {
                // The snapshot is taken before AddJieTou runs so that the recorded state is the
                // one before the joint was added.
                var re = new RevokeModify(entity.Value);
                if (mul.AddJieTou(entity.Point.To2d(), JieTouEnum.无))
                {
                    edit.StartRecord();
                    edit.AddRecord(re);
                    edit.EndRecord();
                }
            }
            else
            {
                List<object> pnames = edit.PickName(entity.Value, entity.Point);
                if (pnames == null || pnames.Count == 0)
                    return;
                for (int i = 0; i < pnames.Count; i++)
                {
                    // Only the first name starting with "Row" is used, because the loop breaks
                    // after handling it. Removing "Row" leaves the index, so "Row3" gives 3. A
                    // remainder that is not an integer makes int.Parse throw FormatException.
                    if (!((string)pnames[i]).StartsWith("Row"))
                        continue;
                    int dex = int.Parse(((string)pnames[i]).Replace("Row", ""));
                    TableEntity t = (TableEntity)entity.Value;
                    RevokeModify re = new RevokeModify(t);
                    if (t.AddJieTou(dex, entity.Point))
                    {
                        edit.StartRecord();
                        edit.AddRecord(re);
                        edit.EndRecord();
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Works the same way as AddJieTou, but uses JieTouEnum.界线 for MultiLines and AddJieXian
        /// for table rows.
        /// </summary>
        internal static void AddJieXian(Editor edit)
        {
            PromptEntityResult entity = edit.SelectEntity("选择实体", F => (F is TableEntity || F is MultiLines));
            if (entity.Status != PromptStatus.OK) return;
            if (entity.Value != null && entity.Value is MultiLines mul)
            {
                var re = new RevokeModify(entity.Value);
                if (mul.AddJieTou(entity.Point.To2d(), JieTouEnum.界线))
                {
                    edit.StartRecord();
                    edit.AddRecord(re);
                    edit.EndRecord();
                }
            }
            else
            {
                List<object> pnames = edit.PickName(entity.Value, entity.Point);
                if (pnames == null || pnames.Count == 0)
                    return;
                for (int i = 0; i < pnames.Count; i++)
                {
                    if (!((string)pnames[i]).StartsWith("Row"))
                        continue;
                    int dex = int.Parse(((string)pnames[i]).Replace("Row", ""));
                    TableEntity t = (TableEntity)entity.Value;
                    RevokeModify re = new RevokeModify(t);
                    if (t.AddJieXian(dex, entity.Point))
                    {
                        edit.StartRecord();
                        edit.AddRecord(re);
                        edit.EndRecord();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the current selection, then lets the selection filter sort each accepted entity
        /// as it is tested. Text entities go into txts and segments, polylines and arcs go into
        /// ent. Both lists are passed to ShiBie.NewStart.
        /// </summary>
        internal static void ShiBieTable(Editor edit)
        {
            edit.ClearSeleEntityS();
            var txts = new List<Entity>();
            var ent = new List<Entity>();
            PromptEntitySResult result = edit.SelectEntityS("选择图表识别用的线段和文字",
                 e =>
                 {
                     if (e is IText)
                     {
                         txts.Add(e);
                         return true;
                     }
                     else if (e is ISegment2D || e is IPolyline2D || e is AcArc2D)
                     {
                         ent.Add(e);
                         return true;
                     }
                     return false;
                 });
            if (result.Status != PromptStatus.OK)
                return;
            // The lists are filled as a side effect of the filter, so they are complete only after
            // SelectEntityS returns OK.
            ShiBie shibie = new ShiBie(txts, ent);
            shibie.NewStart(edit);
        }
        /// <summary>
        /// Runs three selections: one for text and geometry, one for long-edge boundary lines and
        /// one for short-edge boundary lines. Geometry from the first selection that shares a layer
        /// with a picked boundary goes into lines or ylines, and all three lists are passed to
        /// ShiBie.XianBianJin.
        /// </summary>
        internal static void XianBianJin(Editor edit)
        {
            edit.ClearSeleEntityS();
            var txts = new List<Entity>();
            var ent = new List<Entity>();
            PromptEntitySResult result = edit.SelectEntityS("选择图字(选择一个或一部分图字文字，至少包含一个分块)",
                 e =>
                 {
                     if (e is IText)
                     {
                         txts.Add(e);
                         return true;
                     }
                     else if (e is ISegment2D || e is IPolyline2D || e is AcArc2D)
                     {
                         ent.Add(e);
                         return true;
                     }
                     return false;
                 });
            if (result.Status != PromptStatus.OK)
                return;   
            List<Entity> lines = new List<Entity>();
            List<Entity> ylines = new List<Entity>();
            result = edit.SelectEntityS("长边（宽边）界线，立面长边 作为宽边",
                 u =>
                 {
                     if (u is ISegment2D || u is IPolyline2D || u is AcArc2D)
                     {
                         // Entities whose Visible is true are skipped. A matched entity has
                         // Visible set to false as it is moved into lines.
                         foreach (Entity e in ent)
                         {
                             if (e.Visible == true)
                                 continue;
                             if (e.Layer == u.Layer)
                             {
                                 lines.Add(e);
                                 e.Visible = false;
                             }
                         }
                         return true;
                     }
                     return false;
                 });
            if (result.Status != PromptStatus.OK)
                return;
            // Accepts only segments and polylines, without arcs. Its result status is not tested,
            // so cancelling here still continues with an empty or partial ylines.
            result = edit.SelectEntityS("短边（窄边）界线",
                 u =>
                 {
                     if (u is ISegment2D || u is IPolyline2D)
                     {
                         foreach (Entity e in ent)
                         {
                             if (e.Visible == true)
                                 continue;
                             if (e.Layer == u.Layer)
                             {
                                 ylines.Add(e);
                                 e.Visible = false;
                             }
                         }
                         return true;
                     }
                     return false;
                 });
            // Resets Visible to true on all geometry from the first selection after the Visible
            // flag was used while sorting the boundary lines.
            ent.ForEach(F => F.Visible = true);
            ShiBie shibie = new ShiBie(txts, lines, ylines);
            shibie.XianBianJin(edit);
        }
        /// <summary>
        /// Repeats table-row picks until a pick is cancelled or PickName finds no part names.
        /// XiuZhengType chooses between drawing a freehand replacement path (type 1) and passing
        /// XiuZhengType - 1 to TableEntity.XiuZheng.
        /// </summary>
        internal static void XiuZheng(Editor edit)
        {

            string autokey = "选择需要重新指定的表格线段";
            if (XiuZhengType == 2) autokey = "选择需要调整的表格线段";
            else if (XiuZhengType == 3) autokey = "选择需要删除的表格线段";
            else if (XiuZhengType == 4)
            {
                autokey = "选择需要修整的表格线段";
            }
            while (true)
            {
                PromptEntityResult result = edit.SelectEntity("选择一段表格线段(右键退出)," + autokey, F => (F is TableEntity));
                if (result.Status != PromptStatus.OK) return;
                List<object> pnames = edit.PickName(result.Value, result.Point);
                if (pnames == null || pnames.Count == 0)
                    break;
                for (int i = 0; i < pnames.Count; i++)
                {
                    if (!((string)pnames[i]).StartsWith("Row"))
                        continue;
                    int dex = int.Parse(((string)pnames[i]).Replace("Row", ""));
                    TableEntity t = (TableEntity)result.Value;
                    // Type 1 collects a path with ZiYouHuaJig and hands it to ZiYouHua. It then
                    // leaves the whole command rather than returning to row picking, and exits
                    // without a change if the jig holds fewer than two points at cancel.
                    if (XiuZhengType == 1)
                    {
                        PromptPointResult result1 = edit.GetPoint("指定第一个点");
                        if (result1.Status != PromptStatus.OK) return;
                        Grand.Point3d p1 = result1.Value;
                        List<Grand.Point3d> points = new List<Point3d> { p1 };
                        var toul = new ZiYouHuaJig(points, p1);
                        while (true)
                        {
                            // A new jig is built from the current points and the last accepted
                            // point each round, so the preview starts from the newest vertex.
                            toul = new ZiYouHuaJig(points, p1);
                            var result2 = edit.GetPoint("指定下一点,输入值控制长度", toul);
                            if (result2.Status != PromptStatus.OK)
                            {
                                if (toul.Count < 2)
                                    return;
                                break;
                            }
                            // IsAdd returns a point or null, using 5 here where ZiYouHua uses 30.
                            // Only a non-null result becomes a new vertex.
                            var isadd = toul.IsAdd(result2.Value, 5);
                            if (isadd.HasValue)
                            {
                                p1 = isadd.Value;
                                points.Add(p1);
                            }
                        }
                        t.ZiYouHua(dex, toul.GetPoints());
                        return;
                    }
                    // Maps the type to a zero-based mode: 2 gives 1, 3 gives 2 and 4 gives 3. The
                    // break leaves only the name loop, so the command goes on to the next pick.
                    // This path records no RevokeModify.
                    t.XiuZheng(dex, XiuZhengType - 1);
                    break;
                }


            }
        }
        /// <summary>
        /// Changes the break style of a picked MultiLines or table row. The style name chosen from
        /// DuanType is passed as tip to XiuGaiDuanBu.
        /// </summary>
        internal static void DuanBu(Editor edit)
        {
            string tip = "选择需要修改断部的表格线段";
            bool IsShowKey = DuanType > 0 && DuanType < 7;
            // Recomputes both the prompt text and whether the "↑" option is offered, so the prompt
            // changes when DuanType changes. Values outside 1 to 9 leave tip unchanged.
            Action tipfun = () =>
            {
                IsShowKey = DuanType > 0 && DuanType < 7;
                switch (DuanType)
                {
                    case 1:
                        tip = "透明断裂条";
                        break;
                    case 2:
                        tip = "直线断裂条";
                        break;
                    case 3:
                        tip = "锯齿形断裂条";
                        break;
                    case 4:
                        tip = "波浪形断裂条";
                        break;
                    case 5:
                        tip = "凿毛";
                        break;
                    case 6:
                        tip = "断裂条背景，按比例同之";
                        break;
                    case 7:
                        tip = "实线断裂条横";
                        break;
                    case 8:
                        tip = "实线断裂条纵";
                        break;
                    case 9:
                        tip = "虚线断裂条横";
                        break;
                }
            };
            tipfun();
            while (true)
            {
                PromptEntityResult result = edit.SelectEntity((IsShowKey ? "\r\n只显示<Y/N>:Y" : "") + "请选择修改断部类型：" + tip + "\r\n表格/多段线(右键退出)," + (IsShowKey ? "\r\n改变方向(↑)" : ""), F => (F is TableEntity || F is MultiLines));
                // The "↑" answer is tested before the status check so that it toggles the style
                // instead of ending the command. It is honoured only when IsShowKey is true, which
                // means DuanType is 1 to 6.
                if (IsShowKey && result.StringResult != null && result.StringResult == "↑")
                {
                    // Swaps within the pairs 1↔4, 2↔5 and 3↔6. Trace: 2 becomes 5, and 5 becomes
                    // 2.
                    if (DuanType > 3)
                        DuanType -= 3;
                    else
                        DuanType += 3;
                    tipfun();
                    continue;
                }
                if (result.Status != PromptStatus.OK) return;
                if (result.Value != null && result.Value is MultiLines mul)
                {
                    var re = new RevokeModify(result.Value);
                    if (mul.XiuGaiDuanBu(tip, result.Point))
                    {
                        edit.StartRecord();
                        edit.AddRecord(re);
                        edit.EndRecord();
                    }
                }
                else
                {
                    List<object> pnames = edit.PickName(result.Value, result.Point);
                    // When no part names are found, the whole command ends, not just this pick.
                    if (pnames == null || pnames.Count == 0)
                        break;
                    for (int i = 0; i < pnames.Count; i++)
                    {
                        if (!((string)pnames[i]).StartsWith("Row"))
                            continue;
                        int dex = int.Parse(((string)pnames[i]).Replace("Row", ""));
                        TableEntity t = (TableEntity)result.Value;
                        RevokeModify re = new RevokeModify(t);
                        if (t.XiuGaiDuanBu(dex, tip, result.Point))
                        {
                            edit.StartRecord();
                            edit.AddRecord(re);
                            edit.EndRecord();
                        }
                        break;
                    }
                }

            }
        }
        /// <summary>
        /// Stores the picked row index in selJianTuRow of the table. No undo record is made.
        /// </summary>
        internal static void SuoFang(Editor edit)
        {
            PromptEntityResult result = edit.SelectEntity("选择需要缩放的表格", F => (F is TableEntity));
            if (result.Status != PromptStatus.OK) return;
            List<object> pnames = edit.PickName(result.Value, result.Point);
            if (pnames == null || pnames.Count == 0)
                return;
            for (int i = 0; i < pnames.Count; i++)
            {
                if (!((string)pnames[i]).StartsWith("Row"))
                    continue;
                int dex = int.Parse(((string)pnames[i]).Replace("Row", ""));
                TableEntity t = (TableEntity)result.Value;
                t.selJianTuRow = dex;
                break;
            }
        }
        /// <summary>
        /// Collects a freehand path until cancelled and adds it as a MultiLines built from a
        /// one-parameter AcPolyline2D. Fewer than two jig points add nothing.
        /// </summary>
        internal static void ZiYouHua(Editor edit)
        {
            PromptPointResult result1 = edit.GetPoint("指定第一个点");
            if (result1.Status != PromptStatus.OK) return;
            Grand.Point3d p1 = result1.Value;
            List<Grand.Point3d> points = new List<Point3d> { p1 };
            var toul = new ZiYouHuaJig(points, p1);
            while (true)
            {
                toul = new ZiYouHuaJig(points, p1);
                PromptPointResult result2 = edit.GetPoint("指定下一点,输入值控制长度", toul);
                if (result2.Status != PromptStatus.OK)
                    break;
                // Uses 30 as the IsAdd argument, where XiuZheng's type 1 path uses 5.
                var isadd = toul.IsAdd(result2.Value, 30);
                if (isadd.HasValue)
                {
                    p1 = isadd.Value;
                    points.Add(p1);
                }
            }
            if (toul.Count < 2) return;
            edit.StartRecord();
            edit.AddEntity(new MultiLines(new Snow.AcPolyline2D(toul.GetPoints(), 1)));
            edit.EndRecord();
        }
        /// <summary>
        /// Looks up a public static method named SetFileName on the object's runtime type and
        /// returns it only when it returns void; otherwise returns null. Overloads with that name
        /// make GetMethod throw AmbiguousMatchException.
        /// </summary>
        private static System.Reflection.MethodInfo GetSetFileNameMethod(object e)
        {
            var oo = e.GetType().GetMethod("SetFileName", BindingFlags.Static | BindingFlags.Public);
            if (oo != null)
            {
                if (oo.ReturnType == typeof(void))
                {
                    return oo;
                }
            }
            return null;
        }
        /// <summary>
        /// Uses GetMethod's default binding, so any public method named OutFileName, static or
        /// instance, is found. It is returned only when its return type is void.
        /// </summary>
        private static System.Reflection.MethodInfo GetOutFileNameMethod(object e)
        {
            var oo = e.GetType().GetMethod("OutFileName");
            if (oo != null)
            {
                if (oo.ReturnType == typeof(void))
                {
                    return oo;
                }
            }
            return null;
        }
    }
}
