/*
 * Defines a two-point line segment entity and the interactive command that creates such segments.
 * Its endpoints are saved and restored through both XML nodes and the binary SnowFile stream, and
 * they change through grip drags, matrix transforms and extension. The static DrawInteractiveLines
 * routine asks for points through the editor and adds the resulting AcLine2D objects between
 * StartRecord and EndRecord. It can build either one segment along a typed angle or a chain of
 * segments where each new segment starts at the previous end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grand;
using System.Drawing;

namespace Snow
{
    public class AcLine2D : Entity, ISegment2D, IXmlFileObject
    {
        #region 构造函数
        public AcLine2D()
        {
        }

        public AcLine2D(Point2d sp, Point2d ep)
        {
            _sp = sp;
            _ep = ep;
        }
        #endregion

        #region 成员变量
        private Point2d _sp;
        private Point2d _ep;
        #endregion

        /// <summary>
        /// Visible, Color and Layer are written beside the two endpoints, and Read looks up the
        /// same keys, so the key names must match in both methods.
        /// </summary>
        public XmlWriteNode Write()
        {
            XmlWriteNode f = new XmlWriteNode("Snow.AcLine2D");
            f.Adds("Visible", Visible, "Color", this.Color, "Layer", Layer);
            f["Start"] = _sp;
            f["End"] = _ep;
            return f;
        }

        public void Read(XmlReadNode f)
        {
            this.Visible = f.Read<bool>("Visible", false);
            this.Color = f.Read("Color", default(Color));
            this.Layer = f.Read<String>("Layer", null);
            _sp = f.Read("Start", default(Point2d));
            _ep = f.Read("End", default(Point2d));
        }

        #region 公共属性
        public Point2d Start
        {
            set { _sp = value; }
            get { return _sp; }
        }

        public Point2d End
        {
            set { _ep = value; }
            get { return _ep; }
        }
        #endregion

        public override void Draw(Geometry g)
        {
            g.DrawLine(_sp, _ep);
        }

        /// <summary>
        /// The base entity data is written before the two points, and ReadFiele reads them in the
        /// same order, so both methods must change together.
        /// </summary>
        public override void WriteFiele(SnowFile f)
        {
            base.WriteFiele(f);
            f.WritePoint2d(_sp);
            f.WritePoint2d(_ep);
        }

        public override void ReadFiele(SnowFile f)
        {
            base.ReadFiele(f);
            _sp = f.ReadPoint2d();
            _ep = f.ReadPoint2d();
        }

        #region 夹点编辑
        /// <summary>
        /// The grip data value tells MoveGripPoints which endpoint to move: 0 is the start and 1 is
        /// the end.
        /// </summary>
        public override void GetGripPoints(List<Grip> grips)
        {
            grips.Add(new Grip(_sp.To3d(), 0));
            grips.Add(new Grip(_ep.To3d(), 1));
        }

        public override void MoveGripPoints(Grip g, Vector3d offset)
        {
            int dnum = (int)g.Data;
            switch (dnum)
            {
                case 0:
                    {
                        _sp += offset;
                        break;
                    }
                case 1:
                    {
                        _ep += offset;
                        break;
                    }
                // Any other grip data leaves the segment unchanged.
                default:
                    {
                        break;
                    }
            }
        }
        #endregion

        public override void Transform(Matrax3d m)
        {
            _sp = m * _sp;
            _ep = m * _ep;
        }

        /// <summary>
        /// Returns true only when an endpoint moved; if the chosen end cannot be moved, it falls
        /// back to base.Extend.
        /// </summary>
        public override bool Extend(ExtendEntity e)
        {
            // A segment that lies fully inside the boundary has nothing to extend toward.
            if (e.Bound.Contain(_sp) && e.Bound.Contain(_ep))
                return false;

            Point2d mp = e.Bound.MPoint;
            Vector2d normal = (_ep - _sp).Normal();
            // The product of two vectors is a scalar here. test_value is the midpoint's projection
            // along normal and m_value is the boundary point's projection, both measured from the
            // start point, so comparing them picks the end nearer to mp.
            double test_value = normal * (_ep - _sp) / 2;
            double m_value = normal * (mp - _sp);

            if (e.IsKeyword)
            {
                // In keyword mode the typed expression gives the distance; the start point moves
                // back along normal, or the end point moves forward along it.
                double dist = Exp.Eval(e.Expression, false);
                if (dist == 0.0)
                    return false;
                if (m_value < test_value)
                {
                    _sp -= normal * dist;
                }
                else
                {
                    _ep += normal * dist;
                }
                return true;
            }
            else
            {
                Point2d? s_point = null;
                Point2d? e_point = null;
                // Each of s_point and e_point is filled only when e finds a matching intersection
                // on that side; a side left null keeps its endpoint.
                e.Intersect(new SegmentLine2d(this._sp, this._ep), ref s_point, ref e_point);
                if (!s_point.HasValue && !e_point.HasValue)
                    return false;
                if (m_value < test_value)
                {
                    if (s_point.HasValue)
                    {
                        _sp = s_point.Value;
                        return true;
                    }
                }
                else
                {
                    if (e_point.HasValue)
                    {
                        _ep = e_point.Value;
                        return true;
                    }
                }
            }
            return base.Extend(e);
        }

        /// <summary>
        /// Draws a red guide line through the cursor along Direction, reaching 200 * ZoomNum on
        /// each side, so its length follows the zoom factor.
        /// </summary>
        private class DirectionPreviewJig : DrawJig
        {
            public Vector2d Direction;

            public DirectionPreviewJig(Vector2d direction)
            {
                Direction = direction;
            }

            public override void WorldDraw(Point3d point, Geometry geometry)
            {
                geometry.SetColor(Color.Red);
                geometry.DrawLine(point.To2d() - Direction * (200 * geometry.ZoomNum), point.To2d() + Direction * (200 * geometry.ZoomNum));
            }
        }

        /// <summary>
        /// Draws from basePoint to the cursor's projection onto the Direction line. The inner
        /// product is the signed distance along Direction, and that scalar then scales Direction.
        /// </summary>
        private class ProjectedLineJig : DrawJig
        {
            public Vector2d Direction;
            public Point2d basePoint;

            public ProjectedLineJig(Point2d start, Vector2d direction)
            {
                basePoint = start;
                Direction = direction;
            }

            public override void WorldDraw(Point3d point, Geometry geometry)
            {
                geometry.SetColor(Color.White);
                geometry.DrawLine(basePoint, basePoint + Direction * (Direction * (point.To2d() - basePoint)));
            }
        }

        internal static void DrawInteractiveLines(Editor editor)
        {
            Point3d point3d = Point3d.ZERO;
            // The first prompt decides the mode. A keyword is parsed as numbers: one number is an
            // angle for a single segment, two numbers are start coordinates, and anything else
            // ends the command.
            PromptPointResult promptPointResult = editor.GetPoint("指定起点：");
            if (promptPointResult.Status == PromptStatus.Keyword)
            {
                double[] array = Utility.CoordinateFormat(promptPointResult.StringResult);
                if (array == null)
                {
                    return;
                }
                if (array.Length == 1)
                {
                    // The angle is converted from degrees to radians; for example, 90 becomes 90 /
                    // 180 * π ≈ 1.5708.
                    Vector2d vector2d = new Vector2d(array[0] / 180.0 * Math.PI);
                    PromptPointResult promptPointResult2 = editor.GetPoint("\\n输入的角度为：" + array[0] + "度，指定下一点：", new DirectionPreviewJig(vector2d));
                    if (promptPointResult2.Status == PromptStatus.OK)
                    {
                        PromptPointResult promptPointResult3 = editor.GetPoint("\\n 输入下一点：", new ProjectedLineJig(promptPointResult2.Value.To2d(), vector2d));
                        if (promptPointResult3.Status == PromptStatus.OK)
                        {
                            // The segment length is the signed projection of the second pick onto
                            // the angle direction, so a pick behind the start point gives a
                            // segment pointing the other way.
                            double num = vector2d * (promptPointResult3.Value.To2d() - promptPointResult2.Value.To2d());
                            // Segments of length 10 or less are not added.
                            if (System.Math.Abs(num) > 10.0)
                            {
                                editor.StartRecord();
                                editor.AddEntity(new AcLine2D(promptPointResult2.Value.To2d(), promptPointResult2.Value.To2d() + vector2d * num), true);
                                editor.EndRecord();
                            }
                        }
                    }
                    return;
                }
                if (array.Length != 2)
                {
                    return;
                }
                point3d = new Point3d(array[0], array[1], 0.0);
            }
            else if (promptPointResult.Status == PromptStatus.OK)
            {
                point3d = promptPointResult.Value;
            }
            else
            {
                return;
            }

            // Every segment of the chain is added between one StartRecord and EndRecord pair.
            editor.StartRecord();
            while (true)
            {
                // Each prompt is anchored at point3d, which moves to the end of every added
                // segment, so the segments join end to end.
                PromptPointResult promptPointResult4 = editor.GetPoint("\\n输入下一点：", point3d);
                Point2d value = promptPointResult4.Value.To2d();
                if (promptPointResult4.Status == PromptStatus.OK)
                {
                    // A pick is accepted if it differs from the current point by more than 10 on
                    // either axis; for example, from (0,0), a pick at (5,8) is ignored but (12,3)
                    // is added.
                    bool farEnough = System.Math.Abs(point3d.X - value.X) > 10.0 || System.Math.Abs(point3d.Y - value.Y) > 10.0;
                    if (farEnough)
                    {
                        editor.AddEntity(new AcLine2D(point3d.To2d(), value), true);
                        point3d = promptPointResult4.Value;
                    }
                }
                else
                {
                    if (promptPointResult4.Status != PromptStatus.Keyword)
                    {
                        // Any status other than OK or Keyword ends the chain.
                        break;
                    }
                    Vector2d vector2d2 = default(Vector2d);
                    // Typed text is first tried as a relative offset vector. Otherwise its
                    // absolute numeric value is used as a length along the direction from the
                    // current point toward the prompt's point value, but only when it exceeds 10.
                    Vector2d? vector2d3 = Utility.FormatVector2d(promptPointResult4.StringResult);
                    if (vector2d3.HasValue)
                    {
                        vector2d2 = vector2d3.Value;
                    }
                    else
                    {
                        double num2 = System.Math.Abs(Utility.Val(promptPointResult4.StringResult));
                        if (num2 > 10.0)
                        {
                            vector2d2 = (value - point3d.To2d()).Normal() * num2;
                        }
                    }
                    // A zero offset, from a length of 10 or less or a typed zero vector, adds
                    // nothing and keeps the current point.
                    bool isZero = vector2d2.X == 0.0 && vector2d2.Y == 0.0;
                    if (!isZero)
                    {
                        value = point3d.To2d() + vector2d2;
                        editor.AddEntity(new AcLine2D(point3d.To2d(), value), true);
                        point3d = value.To3d();
                    }
                }
            }
            editor.EndRecord();
        }
    }
}
