/*
 * Undo and redo for figure edits. Each Revoke undoes one change and returns its inverse. RevokeSet
 * groups the entries of one action together with a view transform. RevokeList keeps two bounded
 * stacks: undo moves a set from Left to Right, redo moves it back, and recording anything new
 * empties Right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;

namespace Forming
{
    /// <summary>
    /// 撤销基类;
    /// </summary>
    abstract class Revoke
    {
        /// <summary>
        /// 回退;
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        internal abstract Revoke Fallback(Forming f);
    }

    /// <summary>
    /// 增加对象，撤销操作;
    /// </summary>
    class IncrRevoke : Revoke
    {
        Figure Ent;
        internal IncrRevoke(Figure e) { Ent = e; }
        /// <summary>
        /// Undoing an add removes the figure and returns a DeleRevoke that puts it back on redo.
        /// </summary>
        internal override Revoke Fallback(Forming f) { f.Entitys.Remove(Ent); return new DeleRevoke(Ent); }
    }

    /// <summary>
    /// 删除对象，撤销操作;
    /// </summary>
    class DeleRevoke : Revoke
    {
        Figure Ent;
        internal DeleRevoke(Figure e) { Ent = e; }
        internal override Revoke Fallback(Forming f) { f.Entitys.Add(Ent); return new IncrRevoke(Ent); }
    }

    /// <summary>
    /// 修改对象，撤销操作;
    /// </summary>
    class ModRevoke : Revoke
    {
        Figure Ent;
        Byte[] Data;
        internal ModRevoke(Figure e) { Ent = e; FStream f = new FStream(); e.I_WriteFile(f); Data = f.ToArray(); }
        internal override Revoke Fallback(Forming f)
        {
            ModRevoke mr = new ModRevoke(Ent);
            FStream f1 = new FStream(Data);
            Ent.I_ReadFile(f1); return mr;
        }
    }

    /// <summary>
    /// 撤销组;
    /// </summary>
    class RevokeSet
    {
        internal MatrixF matrix;
        Revoke[] Revokes; //操作组;
        internal RevokeSet(MatrixF m, Int32 len) { matrix = m; Revokes = new Revoke[len]; }
        internal Revoke this[Int32 i] { get { return Revokes[i]; } set { Revokes[i] = value; } }
        /// <summary>
        /// Each entry is swapped for its inverse and the view transform is exchanged with the
        /// stored one, so the same set serves both undo and redo.
        /// </summary>
        internal void Fallback(Forming f)
        {
            MatrixF m = f.Target.Transform;
            for (Int32 i = 0; i < Revokes.Length; i++) Revokes[i] = Revokes[i].Fallback(f);
            f.Target.Transform = matrix;
            matrix = m;
        }
    }

    class RevokeStack
    {
        private RevokeSet[] Data = new RevokeSet[30];

        private Int32 Pt = -1;

        /// <summary>
        /// Returns and removes the newest set; returns null when empty (Pt is -1).
        /// </summary>
        internal RevokeSet Top()
        {
            if (Pt == -1) return null;
            RevokeSet rs = Data[Pt];
            Pt--;
            return rs;
        }

        internal void Push(RevokeSet item)
        {
            Pt++;
            // When all 30 slots are full, the oldest set is dropped by shifting everything down
            // one slot, and the new set goes into slot 29.
            if (Pt == Data.Length)
            {
                Pt--;
                for (int i = 0; i < Data.Length - 1; i++) Data[i] = Data[i + 1];
            }
            Data[Pt] = item;
        }
    }

    class RevokeList
    {

        Forming mForm;

        RevokeStack Left = new RevokeStack();

        RevokeStack Right = new RevokeStack();

        internal RevokeList(Forming f) { mForm = f; }
        /// <summary>
        /// 弹出一个撤销对象,不会被反撤销
        /// </summary>
        internal void Pop()
        {
            Left.Top();
        }

        internal void PopAll()
        {
            Left = new RevokeStack();
            Right = new RevokeStack();
        }

        /// <summary>
        /// Snapshots are taken immediately, so this must be called before the figures change.
        /// </summary>
        internal void AddModify(MatrixF m, params Figure[] fs)
        {
            RevokeSet rv = new RevokeSet(m, fs.Length);
            for (Int32 i = 0; i < fs.Length; i++) rv[i] = new ModRevoke(fs[i]);
            Left.Push(rv);
            Right = new RevokeStack();
        }

        /// <summary>
        /// Records figures just added (add) or just deleted, so that undo deletes or restores them.
        /// </summary>
        internal void AddChange(bool add, IList<Figure> fs)
        {
            // The current view transform becomes the one restored when this set is undone.
            RevokeSet rv = new RevokeSet(mForm.Target.Transform, fs.Count);
            for (Int32 i = 0; i < fs.Count; i++) rv[i] = add ? (Revoke)new IncrRevoke(fs[i]) : new DeleRevoke(fs[i]);
            Left.Push(rv);
            Right = new RevokeStack();
        }

        internal void Add(RevokeSet item)
        {
            Left.Push(item);
            Right = new RevokeStack();
        }

        internal void Revoke()
        {
            RevokeSet rs = Left.Top();
            if(rs==null) return;
            rs.Fallback(mForm);//撤销;
            Right.Push(rs);
        }

        internal void Redo()
        {
            RevokeSet rs = Right.Top();
            if (rs == null) return;
            rs.Fallback(mForm);
            Left.Push(rs);
        }
    }
}
