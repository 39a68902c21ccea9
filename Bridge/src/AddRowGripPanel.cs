/*
 * Draws a small two-button panel for a table row and turns a click on it into a recorded row edit.
 * The mouse-move hit test sets SelP, which Draw uses to highlight the hovered button and the
 * mouse-down handler reads to pick the edit, so a click only acts after a move has marked a
 * button. When isLast is set, the lower button is neither drawn nor hit.
 */
using Grand;
using Snow;
using System.Drawing;
using System.Windows.Forms;

namespace Bridge
{
    class AddRowGripPanel : GripPanel
    {
        /// <summary>
        /// SelP is -1 for no button, 1 for the upper circle and 2 for the lower one.
        /// </summary>
        private int SelP = -1;
        private int rowIndex = -1;
        private bool isLast = false;
        public AddRowGripPanel(Point2d pt,int rowindex,bool islast)
            : base(pt,34,68,0)
        {
            this.rowIndex = rowindex;
            this.Alignment = EntityAlignment.MiddleCenter;
            isLast = islast;
        }
   
        protected override void Draw(Geometry g)
        {
            if (g.ZoomNum > 3) return ;
            if (SelP == 1)
            {
                g.SetColor(Color.LawnGreen);
                g.FillCircle(new Point3d(17, -17, 0), 15);
            }
            g.SetColor(Color.Red);
            g.DrawCircle(new Point3d(17, -17, 0), 15);
            g.DrawLine(new Point2d(2, -17), new Point2d(32, -17),2,2);
            g.DrawLine(new Point2d(17, -31), new Point2d(17, -2),2,2);

            if (isLast) return;

            if (SelP == 2)
            {
                g.SetColor(Color.LawnGreen);
                g.FillCircle(new Point3d(17, -50, 0), 15);
            }
            g.SetColor(Color.Red);
            g.DrawCircle(new Point3d(17, -50, 0), 15);
            g.DrawLine(new Point2d(2, -50), new Point2d(32, -50), 2, 2);
            
        }
        
       
        /// <summary>
        /// Mouse y grows downward while drawing y is negative, so y 2..32 matches the upper circle
        /// centred at -17 and 32..52 the lower one at -50; for example (17, 40) gives 2 unless
        /// isLast.
        /// </summary>
        protected override bool OnMouseMove(int x, int y)
        {
            SelP = -1;
            if (x > 2 && x <= 32)
            {
                if (y > 2 && y <= 32)
                    SelP = 1;
                if (y > 32 && y <= 52 && !isLast)
                    SelP = 2;
            }
            return SelP != -1;
        }
        protected override bool OnMouseDown(int x, int y)
        {
            if (SelP == -1) return false;
            this.StartEdit();
            TableEntity table = (TableEntity)this.Entity ;
            SnowDraw doc = (SnowDraw)table.Doc();
            // The RevokeModify record is added before RowEdit runs, so it is taken ahead of the
            // change; SelP 1 passes true to RowEdit.
            doc.StartRecord();
            doc.AddRecord(new RevokeModify(table));
            table.RowEdit(rowIndex, SelP==1);
            doc.EndRecord();
            this.EndEdit();
            this.Invalidate();
            return true;
        }
    }
}
