/*
 * Represents a bar drawn as an open polyline. It carries a JB_2ZJ_JJ value, which defaults to
 * "C8@200" and is written to file after a zero byte and before the points. Grips move each vertex,
 * and two extra grips 200 units beyond the ends each add one vertex. Moving a vertex to within 30
 * units of a neighbour merges it away. DrawCrossSteel creates a bar interactively, with the last
 * vertex following the cursor through __MovePolyline.
 */
using System.Collections.Generic;
using Grand;
using System.Windows.Forms;
using BaseUnit;
using System.Drawing;
using Snow;
using BaseLib;
using JB_2ZJ_JJ = BaseLib.JB_2ZJ_JJ;

namespace BaseUnit
{
    public class CrossSteel : Entity
    {
        /// <summary>
        /// Stays null until the first AddPoint, and PointCount reports zero until then.
        /// </summary>
        Point2d[] _Points;
        JB_2ZJ_JJ _JB = (JB_2ZJ_JJ)"C8@200";
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            WriteFiele2(f);
        }
        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            ReadFiele2(f);
        }
        public void WriteFiele2(SnowFile f)
        {
            f.WriteByte((byte)0);
            _JB.Write(f);
            f.WritePoint2dArray(_Points);
        }
        public void ReadFiele2(SnowFile f)
        {
            f.ReadByte();
            _JB = JB_2ZJ_JJ.Read(f);
            _Points = f.ReadPoint2dArray();
        }
        public Point2d this[int i]
        {
            get
            {
                // The index must lie in 0..PointCount-1; the array is read with no further check.
                return _Points[i];
            }
        }
        public CrossSteel() { }
        public CrossSteel(JB_2ZJ_JJ jb, Point2d sp, Point2d ep)
        {
            _JB = jb;
            this.AddPoint(sp);
            this.AddPoint(ep);
            this.Color = Color.Red;
        }
        public CrossSteel(SnowFile f) {
            ReadFiele2(f);
            this.Color = Color.Red;
        }
        public void AddPoint(Point2d pt)
        {
            // The first point creates the array, and later points are appended through
            // Overt.ArrayLastAdd.
            if (_Points == null)
            {
                _Points = new Point2d[] { pt };
                return;
            }
            Overt.ArrayLastAdd(ref _Points, pt);
        }
        public override void Draw(Geometry g)
        {
            if (_Points == null || _Points.Length < 2) return;
            g.DrawPolyline(_Points, 8,false);
        }
        public int PointCount
        {
            get
            {
                if (_Points != null) return _Points.Length;
                return 0;
            }
        }
        public void SetPoint(int i, Point2d pt)
        {
            _Points[i] = pt;
        }
        public void RemoveAt(int i)
        {
            Overt.ArrayRemoveAt<Point2d>(ref _Points, i);
        }
        #region 弹性节点功能
        public override void GetGripPoints(List<Grip> grips)
        {
            if (_Points == null || _Points.Length < 2) return;
            for (int i = 0; i < _Points.Length; i++)
            {
                grips.Add(new Grip(this, new Point3d(_Points[i].X, _Points[i].Y, 0), i));
            }
            // Each extension grip sits 200 units out along its end segment's direction. The start
            // grip carries -1 and the end grip -2, so MoveGripPoints can tell them apart from
            // vertex indices.
            Vector2d mov;
            Vector2d vt = (_Points[0] - _Points[1]);
            mov = vt.Normal();
            grips.Add(new Grip(this, (_Points[0] +mov* 200).To3d(), -1));

            mov = (_Points[_Points.Length - 1] - _Points[_Points.Length - 2]).Normal();
            grips.Add(new Grip(this, (_Points[_Points.Length - 1] + mov * 200).To3d(), -2));
        }
        public override void MoveGripPoints(Grip g, Vector3d offset)
        {

            int i = (int)g.Data;
            if (i < 0)
            {
                //出现了外包点
                if (i == -1)
                {
                    Vector2d vt = (_Points[0] - _Points[1]);
                    Vector2d mov = vt.Normal();
                    
                    // Recomputes where the grip was shown and adds the drag to it. The new start
                    // point is inserted only if it lands more than 30 units from the current first
                    // vertex, so a small drag adds nothing.
                    Point2d pt = _Points[0] + mov * 200 + offset;
                    Vector2d vt2 = pt - _Points[0];
                    if (vt2.Length() > 30)
                    {
                        Overt.ArrayInsertAdd(ref _Points, 0, pt);
                    }
                }
                else if (i == -2)
                {
                    Vector2d vt = _Points[_Points.Length - 1] - _Points[_Points.Length - 2];
                    Vector2d mov = vt.Normal();
                    Point2d pt = _Points[_Points.Length - 1] + mov * 200 + offset;
                    Vector2d vt2 = pt - _Points[_Points.Length - 1];
                    if (vt2.Length() > 30)
                    {
                        Overt.ArrayLastAdd(ref _Points, pt);
                    }
                }
                return;
            }
            // A vertex dropped within 30 units of the previous vertex is removed. With only two
            // points, both are kept and the second is placed 50 units from the first along their
            // existing direction. Example: for (0,0),(1000,0), dragging the end by (-980,0) gives
            // (20,0), which is 20 units away, so the end becomes (50,0).
            Point2d pt2 = _Points[i] + offset;
            if (i > 0)
            {
                Vector2d vt2 = pt2 - _Points[i - 1];
                if (vt2.Length() < 30)
                {
                    if (_Points.Length == 2)
                    {
                        Vector2d vt = (_Points[1] - _Points[0]);
                        Vector2d mov = vt.Normal();
                        _Points[1] = _Points[0] + mov * 50;
                    }
                    else
                    {
                        Overt.ArrayRemoveAt<Point2d>(ref _Points, i);
                    }
                    return;
                }
            }
            // Applies the same rule against the next vertex, and with two points the first is
            // placed 50 units back from the second.
            if (i < _Points.Length - 1)
            {
                Vector2d vt2 = pt2 - _Points[i + 1];
                if (vt2.Length() < 30)
                {
                    if (_Points.Length == 2)
                    {
                        Vector2d vt =( _Points[0] - _Points[1]);
                        Vector2d mov = vt.Normal();
                        _Points[0] = _Points[1] + mov * 50;
                    }
                    else
                    {
                        Overt.ArrayRemoveAt<Point2d>(ref _Points, i);
                    }
                    return;
                }
            }
            _Points[i] = pt2;
        }
        #endregion
        private static void __MovePolyline(Entity e, Point3d pt)
        {
            CrossSteel line = (CrossSteel)e;
            int N = line.PointCount;
            // Moves the last vertex, which DrawCrossSteel keeps as the cursor point.
            line.SetPoint(N - 1, pt.To2d());
        }
        public static void DrawCrossSteel(object dc)
        {
            Snow.Editor e = (Snow.Editor)dc;
            e.ClearSeleEntityS();
            Snow.PromptPointResult ppr = e.GetPoint("指定起点");
            if (ppr.Status != Snow.PromptStatus.OK) return;
            Point3d pt3 = ppr.Value;
            Point2d pt = pt3.To2d();
            CrossSteel pline = new CrossSteel((JB_2ZJ_JJ)"c8@200",pt, pt);
            e.StartRecord();
            while (true)
            {
                Snow.PromptPointResult ppr2 = e.GetPoint("指下一点", pline, __MovePolyline);
                // Only OK and Keyword results continue drawing; any other status ends it.
                if (ppr2.Status != Snow.PromptStatus.OK && ppr2.Status != Snow.PromptStatus.Keyword)
                {
                    // Removes the rubber-band point, and at least two remaining points are needed
                    // to add the bar.
                    pline.RemoveAt(pline.PointCount - 1);
                    if (pline.PointCount <= 1) break;
                    e.AddEntity(pline, true);
                    e.Commit();
                    break;
                }
                else
                {
                    Point2d pt2 = ppr2.Value.To2d();
                    pline.AddPoint(pt2);
                }
            }
            e.EndRecord();
            e.Draw();
        }
    }
}
