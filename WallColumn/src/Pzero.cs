/*
 * Draws a fixed origin marker in the 3D view: three axis shafts, each with a tipped end, X and Y
 * text labels, and two optional helper polylines supplied at construction. The whole drawing is
 * shifted down by a Z offset, which is undone at the end of DrawShow.
 */
using Bamboo;
using Cherry;

namespace WallColumn
{
    /// <summary>
    /// 原点的直观说明
    /// </summary>
    public class Pzero : Entity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Pzero(Point3D[] l1, Point3D[] l2)
        {
            this.line1 = l1;
            this.line2 = l2;
            // The offset is copied once here, so later changes to Form3D.Zpianyi do not move an
            // existing marker.
            this.Zpianyi = Form3D.Zpianyi;
        }
        /// <summary>
        /// 绘制自己
        /// </summary>
        public override void Draw()
        {
            // Selection is cleared before the base drawing runs, so the marker is always drawn
            // unselected.
            isSelected = false;
            base.Draw();
        }

        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="sel">是否选中</param>
        public override void DrawShow(bool sel = false)
        {
            // This shift must be reversed by the matching translate at the end, or every later
            // drawing inherits the offset.
            OpenGLV.VGL.glTranslated(0, 0, -Zpianyi);

            // Each shaft runs from 0 to 220, its tip from 220 to 270, and the labels sit near 270.
            int length = 220;

            var o = new Point3D(0, 0, 0);

            //原点
            OpenGLV.VGL.AddMaterial(Color3ub.Red);

            Point3D[] pline;

            pline = new Point3D[2] { o, new Point3D(length, 0, 0) };
            UGL.DrawSteel(Color3ub.Red, pline, 15);
            UGL.Cylinder(Color3ub.Red, new Point3D(length + 50, 0, 0),
                         new Point3D(length, 0, 0), 0, 18);
            SHX.DrawText("X", new Point3D(length + 50, -60, 0), 120, 0);

            OpenGLV.VGL.AddMaterial(Color3ub.Green);
            pline = new Point3D[2] { o, new Point3D(0, length, 0) };
            UGL.DrawSteel(Color3ub.Red, pline, 15);
            UGL.Cylinder(Color3ub.Red, new Point3D(0, length + 50, 0),
                         new Point3D(0, length, 0), 0, 18);
            SHX.DrawText("Y", new Point3D(-38, length + 50, 0), 120, 0);

            OpenGLV.VGL.AddMaterial(Color3ub.Blue);
            pline = new Point3D[2] { o, new Point3D(0, 0, length) };
            UGL.DrawSteel(Color3ub.Red, pline, 15);
            UGL.Cylinder(Color3ub.Red, new Point3D(0, 0, length + 50),
                         new Point3D(0, 0, length), 0, 18);

            // A polyline is drawn only if it has at least three points; null and two-point arrays
            // are skipped.
            if (line1 != null && line1.Length > 2)
                ZAN.DrawLineS3D(this.Color, line1);
            OpenGLV.VGL.AddMaterial(Color3ub.Black);
            if (line2 != null && line2.Length > 2)
                ZAN.DrawLineS3D(this.Color, line2);
            OpenGLV.VGL.glTranslated(0, 0, Zpianyi);
        }

        /// <summary>
        /// 显示底层的辅助线线条
        /// </summary>
        private Point3D[] line1;
        private Point3D[] line2;
        float Zpianyi;
    }
}
