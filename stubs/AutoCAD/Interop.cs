// Stand-in for AutoCAD's ActiveX (COM) object model, as far as the plug-in reaches it: the active drawing's model space.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCAD.Interop
{
    public class AcadApplication
    {
        public AcadDocument ActiveDocument => new AcadDocument();
    }

    public class AcadDocument
    {
        public AcadModelSpace ModelSpace => new AcadModelSpace();
    }

    /// <summary>Its calls write into the drawing at once, outside any transaction.</summary>
    public class AcadModelSpace
    {
        /// <summary>A polyline through the vertices, read as x,y pairs as the plug-in gives them.</summary>
        public Polyline AddPolyline(double[] vertices)
        {
            var pl = new Polyline();
            for (int i = 0; i + 1 < vertices.Length; i += 2) pl.AddVertexAt(i / 2, new Point2d(vertices[i], vertices[i + 1]), 0, 0, 0);
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForRead);
                ((BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)).AppendEntity(pl);
                t.Commit();
            }
            return pl;
        }
    }
}
