/*
 * Holds a line segment as a start and end point that callers can read or replace, and draws it by
 * passing both points to the geometry's DrawLine.
 */
namespace Lines
{
    class LineEntity : Snow.Entity
    {
        Grand.Point3d startPoint, endPoint;
        public LineEntity(Grand.Point3d a, Grand.Point3d b)
        {
            startPoint = a;
            endPoint = b;
        }
        /// <summary>
        /// Leaves both points at their default value until SetStartPoint and SetEndPoint are
        /// called.
        /// </summary>
        public LineEntity()
        {
        }
        public Grand.Point3d GetStartPoint()
        {
            return startPoint;
        }
        public void SetStartPoint(Grand.Point3d a)
        {
            startPoint = a;
        }
        public Grand.Point3d GetEndPoint()
        {
            return endPoint;
        }
        public void SetEndPoint(Grand.Point3d a)
        {
            endPoint = a;
        }
        public override void Draw(Snow.Geometry e)
        {
            e.DrawLine(startPoint, endPoint);
        }
    }
}
