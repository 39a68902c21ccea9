/*
 * Drags a whole figure by a translation. Start records the figure, the grab point and a matrix;
 * Move rebuilds a translated clone as a preview; Draw shows that clone; End applies the move to
 * the real figure and records it for undo.
 */
using System;

using Grand;

namespace Forming
{
    class EntityMoveMat
    {
        internal Forming mForm;

        internal Figure Entity;

        Figure Entity2;

        internal Pointf Point;

        Pointf movPoint;

        internal MatrixF Matrix;

        internal EntityMoveMat(Forming f){mForm=f;}

        internal void Start(Figure e, Pointf pt, MatrixF m)
        {
            Entity2 = null;
            Entity = e;
            Point = pt;
            Matrix = m;
        }

        internal void Draw(GMonitor g)
        {
            if (Entity == null) return;
            Figure e = Entity2 == null ? Entity : Entity2;
            g.isSeleMode=1;
            g.SetColor(e.Color);
            e.I_Draw(g);
            g.isSeleMode=0;
        }

        internal void Move(Pointf pt)
        {
            movPoint = pt;
            if (Entity == null) return;
            Entity.m_mode |= FigureMode.Cancel;
            Vectorf v = pt - Point;
            // The clone is rebuilt from the untouched original on each call, so offsets do not add
            // up: grab at (0,0), move to (3,1) and then to (5,2), and the preview is shifted by
            // (5,2).
            Entity2 = Entity.Clone();
            MatrixF m = MatrixF.Translation(v.X, v.Y);
            Entity2.Transform(m);
        }

        internal bool End()
        {
            if (Entity == null) return false;
            if (Entity2 != null)
            {
                // Move set the Cancel flag, so toggling it here clears it.
                Entity.m_mode ^= FigureMode.Cancel;
                Vectorf v = movPoint - Point;
                if (v.X != 0 || v.Y != 0)
                {
                    MatrixF m = MatrixF.Translation(v.X, v.Y);
                    // The undo snapshot is taken before I_Drag changes the figure; if the drag
                    // reports failure, that entry is popped again.
                    mForm.Revokes.AddModify(Matrix, Entity);
                    bool b = Entity.I_Drag(m, new Editor(mForm));
                    if (b)
                    {
                        mForm.Grips.RemoveAll(g => g.Entity.Equals(Entity)); 
                        mForm.GetGrip(Entity);
                    }
                    else mForm.Revokes.Pop();
                }
            }
            Entity = null;
            Entity2 = null;
            return true;
        }
    }
}
