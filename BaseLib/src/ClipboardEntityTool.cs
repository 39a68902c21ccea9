/*
 * Pastes a group of entities by dragging: the constructor shifts them so their bounding box's low
 * corner is at the origin, MouseMove previews copies moved to the snapped cursor point, a left
 * click adds that preview to the document, and a right click exits without adding.
 */
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using Snow;

namespace BaseLib
{
    public class ClipboardEntityTool : ToolBase
    {
        List<Entity> ES = new List<Entity>();
        public ClipboardEntityTool(List<Entity> es)
        {
            ES = es;
            Grand.Point3d p1 = new Grand.Point3d();
            Grand.Point3d p2 = new Grand.Point3d();
            SnowDraw.GetListBoundingBox(es,ref p1,ref p2);
            // A box corner at (120, 45) gives a shift of (-120, -45, 0), and the caller's entities
            // are moved in place.
            Grand.Matrax3d m = Grand.Matrax3d.CreateTranslated(new Grand.Vector3d(-p1.X , -p1.Y,0));
            foreach (var e in es)
            {
                e.Transform(m);
            }
        }

        public override bool Initialization()
        {
            Doc.EndRecord();
            Doc.Reduction();
            Doc.OpenFindPoint(true);
            Doc.SetMouseString3("\r\n 指定平移的起点 :\r\n指定平移的终点 :");
            Doc.StartRecord();

            Doc.DynamicEntityS = ES.Select((e) => e.Copy()).ToList();

            return true;
        }

        public override void LMouseDown(Point pt)
        {
          
            var p = Doc.FindPoint().To2d();
            
            Doc.AddEntityS(Doc.DynamicEntityS);
            Doc.setTool(null);
        }

        public override void RMouseDown(Point pt)
        {
            Doc.setTool(null);
        }

        public override void MouseMove(Point pt)
        {
            var p = Doc.FindPoint();
            var m = Grand.Matrax3d.CreateTranslated(new Grand.Vector3d(p.X,p.Y,0));
            // Copies are made on every move so that ES itself stays at the origin.
            Doc.DynamicEntityS = ES.Select((e)=>
                {

                    var e1 = e.Copy();
                    e1.Transform(m);
                    return e1;
               }).ToList();

        }
    }
}
