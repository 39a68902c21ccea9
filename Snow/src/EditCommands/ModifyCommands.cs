/*
 * Editor commands that delete, copy, move, mirror, scale, rotate or explode a selection, place
 * text repeatedly, or set the UCS rotation, each a static method taking the Editor. Most commands
 * start from editor.GetLastSelectionSet() and fall back to a SelectEntityS prompt when that
 * returns null. They then ask for a base point and build a Matrax3d from the answers. Changes go
 * between StartRecord and EndRecord. In-place edits record a RevokeModify per entity before
 * Transform and call Created() after, while copies are added as new entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Reflection.Emit;
using System.Resources;
using Grand;
using Snow;
namespace EditCommands
{
    //编辑命令 Modify
    static class ModifyCommands
    {
        /// <summary>
        /// Factor used by ScaleSelection when its prompt returns PromptStatus.None; it is also
        /// inserted into that prompt's text.
        /// </summary>
        static Double defaultScale = 0.5;
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void DeleteSelection( Editor editor ) //删除对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            // The record opens before the selection prompt, so each of the three exits closes it
            // with EndRecord, including the cancelled one that removes nothing.
            editor.StartRecord();
            if (entities != null)
            {
                editor.Remove(entities);
                editor.EndRecord();
                return;
            }
            PromptEntitySResult s = editor.SelectEntityS(Resources.StringTable.GetString(5380),null);
            if (s.Status != PromptStatus.OK)
            {
                editor.EndRecord();
                return;
            }
            editor.Remove(s.Value);
            editor.EndRecord();
        }
        /// <summary>
        /// Places any number of translated copies. After the base point, each accepted target adds
        /// one full set of copies, until a point prompt returns anything but OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void CopyMultiple(Editor editor) //复制对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            if (entities == null)
            {
                PromptEntitySResult selection = editor.SelectEntityS(Resources.StringTable.GetString(5392), null);
                if (selection.Status != PromptStatus.OK)
                    return;
                entities = selection.Value;
            }
            PromptPointResult r = editor.GetPoint(Resources.StringTable.GetString(5404));
            if (r.Status != PromptStatus.OK)
                return;
            // One record spans the whole loop, so every set of copies placed before the user stops
            // falls inside the same StartRecord and EndRecord pair.
            editor.StartRecord();
            while (true)
            {
                Matrax3d m;
                PromptPointResult target = editor.GetPoint(Resources.StringTable.GetString(5416), new CopyEntityJig(r.Value, entities, 0));
                if (target.Status != PromptStatus.OK)
                    break;
                // The offset is target minus base. For example, base (0,0,0) and target (10,5,0)
                // translate each copy by (10,5,0).
                m = Matrax3d.CreateTranslated(target.Value - r.Value);
                // Copy is taken before Transform, so the selected entities keep their position.
                Entity[] copies = entities.Select(u => { Entity e = u.Copy(); e.Transform(m); return e; }).ToArray();
                editor.AddEntitys(copies);
            }
            editor.EndRecord();
        }
        /// <summary>
        /// Moves the selected entities themselves by target minus base point. Unlike CopyMultiple,
        /// it takes one target only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void MoveSelection(Editor editor) //移动对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            if (entities == null)
            {
                PromptEntitySResult selection = editor.SelectEntityS(Resources.StringTable.GetString(5430), null);
                if (selection.Status != PromptStatus.OK)
                    return;
                entities = selection.Value;
            }
            PromptPointResult r = editor.GetPoint(Resources.StringTable.GetString(5442));
            if (r.Status != PromptStatus.OK)
                return;
            // The record opens before the target prompt, so the cancel path must close it.
            editor.StartRecord();
            PromptPointResult target = editor.GetPoint(Resources.StringTable.GetString(5454), new CopyEntityJig(r.Value, entities, 0));
            if (target.Status != PromptStatus.OK)
            {
                editor.EndRecord();
                return;
            }
            foreach (Entity e in entities)
            {
                // RevokeModify is built and recorded before Transform changes the entity, and
                // Created() follows; ScaleSelection and RotateSelection use the same order.
                editor.AddRecord(new RevokeModify(e));
                e.Transform(Matrax3d.CreateTranslated(target.Value - r.Value));
                e.Created();
            }
            editor.EndRecord();
        }
        /// <summary>
        /// Adds mirrored copies and keeps the originals, so the result is the selection plus its
        /// mirror.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void MirrorSelection(Editor editor) //镜像对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            if (entities == null)
            {
                PromptEntitySResult selection = editor.SelectEntityS(Resources.StringTable.GetString(5468), null);
                if (selection.Status != PromptStatus.OK)
                    return;
                entities = selection.Value;
            }
            PromptPointResult r = editor.GetPoint(Resources.StringTable.GetString(5480));
            if (r.Status != PromptStatus.OK)
                return;
            editor.StartRecord();
            CopyEntityJig jig = new CopyEntityJig(r.Value, entities, 1);
            PromptPointResult target = editor.GetPoint(Resources.StringTable.GetString(5492), jig);
            if (target.Status != PromptStatus.OK)
            {
                editor.EndRecord();
                return;
            }
            // Mirror is called on the same jig that was built with the base point and passed to
            // GetPoint; only the second point is passed here.
            Matrax3d m = jig.Mirror(target.Value);
            Entity[] copies = entities.Select(u => { Entity e = u.Copy(); e.Transform(m); return e; }).ToArray();
            editor.AddEntitys(copies);
            editor.EndRecord();
        }
        /// <summary>
        /// Scales the selected entities in place, with X and Y by the entered factor and Z by 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void ScaleSelection(Editor editor) //缩放对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            if (entities == null)
            {
                PromptEntitySResult selection = editor.SelectEntityS(Resources.StringTable.GetString(5506), null);
                if (selection.Status != PromptStatus.OK)
                    return;
                entities = selection.Value;
            }
            PromptPointResult r = editor.GetPoint(Resources.StringTable.GetString(5518));
            if (r.Status != PromptStatus.OK)
                return;
            PromptInputString input = editor.InputString(Resources.StringTable.GetString(5530) + defaultScale + Resources.StringTable.GetString(5546));
            Double k = defaultScale;
            // OK parses the entry with Utility.Val and aborts on zero or a negative factor. None
            // keeps defaultScale, so an empty entry gives CreateScaled(0.5, 0.5, 1). Any other
            // status ends the command before a record is opened.
            if (input.Status == PromptStatus.OK)
            {
                k = Utility.Val(input.Value);
                if (k <= 0)
                    return;
            }
            else if (input.Status != PromptStatus.None)
                return;
            Matrax3d m = Matrax3d.CreateScaled(k, k, 1);
            // The transform is composed as T(base) * S * T(-base), the same pattern
            // RotateSelection uses with its rotation in place of S.
            Matrax3d ha = Matrax3d.CreateTranslated(new Vector3d(r.Value.X, r.Value.Y, r.Value.Z)) * m;
            Matrax3d pv = Matrax3d.CreateTranslated(new Vector3d(-r.Value.X, -r.Value.Y, -r.Value.Z));
            ha *= pv;
            editor.StartRecord();
            foreach (Entity e in entities)
            {
                editor.AddRecord(new RevokeModify(e));
                e.Transform(ha);
                e.Created();
            }
            editor.EndRecord();
        }
        /// <summary>
        /// Rotates the selection in place, either by a typed angle in degrees around the Z axis or
        /// by the angle between two directions picked from the base point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void RotateSelection(Editor editor) //旋转对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            if (entities == null)
            {
                PromptEntitySResult selection = editor.SelectEntityS(Resources.StringTable.GetString(5552), null);
                if (selection.Status != PromptStatus.OK)
                    return;
                entities = selection.Value;
            }
            PromptPointResult r = editor.GetPoint(Resources.StringTable.GetString(5564));
            if (r.Status != PromptStatus.OK)
                return;
            Matrax3d m = new Matrax3d(); ;
            PromptInputString input = editor.InputString(Resources.StringTable.GetString(5576));
            Double a = 0;
            // Any status other than OK, not only an empty entry, leads to the two-point branch.
            if (input.Status == PromptStatus.OK)
            {
                Double degrees = Utility.Val(input.Value);
                // A typed zero ends the command with no change and no record.
                if (degrees == 0)
                    return;
                // Converts degrees to radians. For example, 90 gives 90 / 180 * π = π/2, and -45
                // gives -π/4.
                a = degrees / 180 * Math.PI;

                Matrax3d rotation = Matrax3d.CreateRotate(new Vector3d(0, 0, 1), a);
                Vector3d unx = new Vector3d(r.Value.X, r.Value.Y, r.Value.Z);
                m = Matrax3d.CreateTranslated(unx) * rotation;
                Vector3d backOffset = new Vector3d(-r.Value.X, -r.Value.Y, -r.Value.Z);
                Matrax3d back = Matrax3d.CreateTranslated(backOffset);
                m *= back;
            }
            else
            {
                PromptPointResult first = editor.GetPoint(Resources.StringTable.GetString(5596));
                if (first.Status != PromptStatus.OK)
                    return;
                PromptPointResult second = editor.GetPoint(Resources.StringTable.GetString(5612), first.Value);
                if (second.Status != PromptStatus.OK)
                    return;
                // Both directions are measured from the base point. v % v2 is the axis passed to
                // CreateRotate, and v.Angle(v2) is the angle.
                Vector3d v = first.Value - r.Value;
                Vector3d v2 = second.Value - r.Value;
                Vector3d v3 = v % v2;
                a = v.Angle(v2);
                // Angles below 1e-7 radians end the command with no change.
                if (Math.Abs(a) < 1e-7)
                    return;
                Matrax3d rotation = Matrax3d.CreateRotate(v3, a);
                Vector3d unx = new Vector3d(r.Value.X, r.Value.Y, r.Value.Z);
                m = Matrax3d.CreateTranslated(unx) * rotation;
                Vector3d backOffset = new Vector3d(-r.Value.X, -r.Value.Y, -r.Value.Z);
                Matrax3d back = Matrax3d.CreateTranslated(backOffset);
                m *= back;
            }
            if (a != 0)
            {
                editor.StartRecord();
                foreach (Entity e in entities)
                {
                    editor.AddRecord(new RevokeModify(e));
                    e.Transform(m);
                    e.Created();
                }
                editor.EndRecord();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void ExplodeSelection(Editor editor) //炸开对象
        {
            Entity[] entities = editor.GetLastSelectionSet();
            if (entities == null)
            {
                PromptEntitySResult selection = editor.SelectEntityS(Resources.StringTable.GetString(5628), null);
                if (selection.Status != PromptStatus.OK)
                    return;
                entities = selection.Value;
            }
            // Explode appends pieces to r4. A source goes into r5 only when its Explode returns
            // true, and only r5 entities are removed.
            List<Entity> r4 = new List<Entity>();
            List<Entity> r5 = new List<Entity>();
            foreach (Entity e in entities)
            {
                if (e.Explode(r4))
                    r5.Add(e);
            }
            // Nothing is recorded when both lists are empty; otherwise the pieces are added before
            // the sources are removed, inside one record.
            if (r5.Count != 0 || r4.Count != 0)
            {
                editor.StartRecord();
                editor.AddEntitys(r4);
                editor.Remove(r5);
                editor.EndRecord();
            }
        }
        /// <summary>
        /// Places texts one after another until either prompt returns anything but OK; texts added
        /// earlier stay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void InsertTextRepeatedly(Editor editor) //用点输出文字
        {
            while (true)
            {
                // A new AcText is made on each pass, so later edits never touch a text already
                // added.
                AcText t = new AcText(Resources.StringTable.GetString(5640), new Point3d(), 200);
                PlaceEntityJig jig = new PlaceEntityJig(t);
                PromptPointResult target = editor.GetPoint(Resources.StringTable.GetString(5646), jig);
                if (target.Status != PromptStatus.OK)
                    return;
                // The relative prompt starts from the picked point, and its StringResult becomes
                // the text.
                PromptResult q = editor.GetRelativePoint(target.Value, 200);
                if (q.Status != PromptStatus.OK)
                    return;
                t.Text = q.StringResult;
                t.Point = target.Value;
                t.Xscale = 0.7;
                // Each placed text gets its own StartRecord and EndRecord pair.
                editor.StartRecord();
                editor.AddEntity(t, true);
                editor.EndRecord();
            }
        }
        /// <summary>
        /// Sets the UCS rotation from a keyword angle or from two picked points. No record is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal static void SetUcsRotation(Editor editor)//设置UCS
        {
            PromptPointResult r = editor.GetPoint(Resources.StringTable.GetString(5660));
            if (r.Status == PromptStatus.Keyword)
            {
                // The keyword string is parsed and cast to Int32, then stepped by 360 into
                // -360..360. For example, 750 becomes 30, and -400 becomes -40.
                Int32 angle = (Int32)(Grand.Text.Val(r.StringResult));
                for (; angle < -360; angle += 360);
                for (; angle > 360; angle -= 360);
                // 180.0 keeps the division in floating point, since angle is an Int32 and angle /
                // 180 would truncate.
                Double a2 = angle / 180.0 * Math.PI;
                editor.SetUcsRotate(a2);
                return;
            }
            else if (r.Status != PromptStatus.OK)
                return;
            PromptPointResult r2 = editor.GetPoint(Resources.StringTable.GetString(5684), r.Value);
            if (r2.Status != PromptStatus.OK)
                return;
            // The angle of the 2D direction from the first point to the second is negated, while
            // the keyword path passes its angle unchanged.
            Double a = (r2.Value - r.Value).To2d().Angle();
            editor.SetUcsRotate(-a);
        }
    }
}
