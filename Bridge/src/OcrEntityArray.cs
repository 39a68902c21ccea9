/*
 * Builds text entities from drawing entities that share one angle, then splits and recognizes
 * them. The constructor rotates each entity's copy by minus the angle and offers models with
 * height before zero-height ones to existing OcrEntity items. It then drops items under two units
 * tall or wide and orders the rest by descending Y2. VerticalDivision splits each item, sorts the
 * features of each part and merges the text, and it can swap in a flipped copy. CalcInPt and
 * OcrToList turn each item into an OcrEditEntity with an insertion point and a height. Image and
 * SaveImage render the source entities and write them out.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace Bridge
{
    public class OcrEntityArray : List<OcrEntity>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Vector2d angle;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Point2d innerpt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int textHeight;
        /// <summary>
        /// Source entities that Image and CalcInPt read; OcrToList gives each per-item array its
        /// own list.
        /// </summary>
        public List<Entity> ents;
        /// <summary>
        /// Cached render, reused by Image unless a redraw is requested and released by Dispose.
        /// </summary>
        private Bitmap image;
        public Vector2d Angle//所有文字共用的角度
        {
            get => angle;
            set => angle = value;
        }

        public Point2d InPt//插入点：
        {
            get => innerpt;
            set => innerpt = value;
        }
        public int TextHeight
        {
            get => textHeight;
            set => textHeight = value;
        }

        public Bound2d Bound
        {
            get
            {
                // With no items this returns Bound2d.Infinity unchanged; it reads EntModel, not
                // the CopyEntModel that createArray rotates.
                Bound2d bo = Bound2d.Infinity;
                foreach (OcrEntity en in this)
                {
                    foreach (OneLevelModel ent in en.ListEntity)
                    {
                        Bound3d bound3d = ent.EntModel.BoundingBox();
                        bo.Add(bound3d.LBPoint.To2d());
                        bo.Add(bound3d.RTPoint.To2d());
                    }
                }
                return bo;
            }
        }
        /// <summary>
        /// Leaves ents null and builds no items; OcrToList sets ents and Angle itself.
        /// </summary>
        public OcrEntityArray()
        {
            image = null;
        }
        public OcrEntityArray(IList<Entity> ent, Vector2d angle)
        {
            image = null;
            ents = ent.ToList();
            Angle = angle;
            // Angle must be set before this call because createArray rotates by it.
            createArray();
        }
        public void VerticalDivision(bool isPage)
        {
            for (int i = 0; i < Count; i++)
            {
                OcrEntity en = this[i];
                en.VerticalDivision(Angle);
                if (en.DivisionList != null)
                {
                    en.DivisionList.ForEach(F => F.SortingFeatures());
                    if (isPage)
                    {
                        // Counts the parts recognized as 」; more than one triggers a retry on a
                        // copy flipped with Angle.R().
                        Int32 count = en.DivisionList.Count(F => F.FeaArray.Text == "」");
                        if (count > 1)
                        {
                            Vector2d vector2d = Angle.R();
                            OcrEntity ent1 = en.CopyFanZhuan(vector2d);
                            ent1.VerticalDivision(vector2d);
                            ent1.DivisionList.ForEach(F => F.SortingFeatures());
                            // The flipped copy replaces the item only if it yields fewer such
                            // parts, and the whole array's Angle then changes, so later items are
                            // divided with the new angle.
                            if (ent1.DivisionList.Count(F => F.FeaArray.Text == "」") < count)
                            {
                                this[i] = ent1;
                                Angle = vector2d;
                            }
                        }
                    }
                    // Indexes this[i] again so the merge runs on whichever copy was kept.
                    this[i].MergeText();
                }
            }
        }
        internal Bitmap Image(bool IsOverDraw = false)
        {
            if (!IsOverDraw)
            {
                if (image != null) return image;
            }
            // ents[0] seeds the box, so ents must not be empty here.
            Bound2d box1 = XEOCR.GetBox(ents[0]);
            ents.ForEach(F => box1.Merge(XEOCR.GetBox(F)));
            image = new Bitmap((int)box1.Width + 2, (int)box1.Height + 2);
            Graphics g = Graphics.FromImage(image);
            g.Clear(Color.FromArgb(255, 255, 255));
            Matrax3d trans = Matrax3d.CreateTranslated(new Vector3d(-box1.X1, -box1.Y2, 0));
            foreach (Entity en in ents)
            {
                // Each entity is copied before translating so the source entities keep their
                // coordinates.
                Entity entity = en.Copy();
                entity.Transform(trans);
                OcrEntity.Draw(g, entity);
            }
            g.Dispose();
            return image;
        }
        public void SaveImage()
        {
            if (image == null) Image();
            string dn = XEOCR.DefaultName();
            // The folder path is built from string table entries around a generated name, and the
            // folder is created when missing.
            string di = Resources.StringTable.GetString(3172) + dn + Resources.StringTable.GetString(3182);
            if (!System.IO.Directory.Exists(di))
            {
                System.IO.Directory.CreateDirectory(di);
            }
            image.Save(di + dn + Resources.StringTable.GetString(3188));
            System.IO.FileStream fs = new System.IO.FileStream(di + dn + Resources.StringTable.GetString(3204), System.IO.FileMode.OpenOrCreate);
            System.IO.StreamWriter str = new System.IO.StreamWriter(fs);
            str.WriteLine(this.ToString());
            str.Close();
            fs.Close();
            // Each item writes its own image files, with its index appended to the name.
            for (int i = 0; i < Count; i++)
            {
                this[i].SaveImage(di + i.ToString());
            }
        }
        /// <summary>
        /// Releases the cached bitmap and each item's resources; the list keeps its items.
        /// </summary>
        public void Dispose()
        {
            if (image != null) image.Dispose();
            foreach (OcrEntity en in this) en.Dispose();
        }

        #region inner函数
        private void createArray()
        {
            List<OneLevelModel> NoHeight = new List<OneLevelModel>();
            List<OneLevelModel> Height = new List<OneLevelModel>();
            // Rotating by minus the text angle brings the copies' text direction onto the X axis.
            Matrax3d mat = Matrax3d.CreateRotate(Vector3d.ZAxis, -Angle.Angle());
            foreach (Entity ent in ents)
            {
                OneLevelModel model = new OneLevelModel(ent);
                model.CopyEntModel.Transform(mat);
                if (model.IsZreoHeight) NoHeight.Add(model); else Height.Add(model);
            }
            // Sorts descending by the copies' X1; e.g. X1 values 1, 5, 3 become 5, 3, 1.
            Height.Sort((a, b) => { Bound2d b1 = b.CopyBound; return b1.X1.CompareTo(a.CopyBound.X1); });
            // Each model goes to the first item whose Add accepts it, or else starts a new item;
            // zero-height models are offered only after all models with height are placed.
            addEntitys(Height);
            addEntitys(NoHeight);
            RemoveAll(F => F.Bound.Height < 2);
            RemoveAll(F => F.Bound.Width < 2);
            Sort((a, b) => { Bound2d b1 = b.Bound; return b1.Y2.CompareTo(a.Bound.Y2); });
        }
        private void addEntitys(List<OneLevelModel> hents)
        {
            foreach (OneLevelModel ent in hents)
            {
                bool add = false;
                foreach (OcrEntity en in this)
                {
                    add = en.Add(ent);
                    if (add) { break; }
                }
                if (!add) base.Add(new OcrEntity(ent));
            }
        }
        /// <summary>
        /// Finds the entity reaching lowest along the text direction zs and the one reaching
        /// highest along the perpendicular ys, measured from the bound start using bounding-box
        /// corners. It then refines both extents with that entity's points from getPts and places
        /// InPt at the start plus those offsets.
        /// </summary>
        internal void CalcInPt()
        {
            Vector2d zs = Angle.Normal();
            Vector2d ys = zs.Rotate90();
            Bound2d box = Bound;
            Point2d ptz = box.Start;
            Entity z1 = null;
            Entity y1 = null;
            double x1 = 0;
            double y2 = 0;
            foreach (Entity en in ents)
            {
                Bound3d bounds = en.BoundingBox();
                Vector2d v1 = new Point2d(bounds.X1, bounds.Y1) - ptz;
                Vector2d v2 = new Point2d(bounds.X1, bounds.Y2) - ptz;
                Vector2d v3 = new Point2d(bounds.X2, bounds.Y2) - ptz;
                Vector2d v4 = new Point2d(bounds.X2, bounds.Y1) - ptz;
                double xx = zs * v1;
                double xx2 = zs * v2;
                double xx3 = zs * v3;
                double xx4 = zs * v4;
                // Keeps the smallest projection of the four corners.
                if (xx > xx2) xx = xx2;
                if (xx > xx3) xx = xx3;
                if (xx > xx4) xx = xx4;
                // The first entity or a strictly smaller extent wins, so ties keep the earlier
                // entity.
                if (z1 == null || (z1 != null) && x1 > xx)
                {
                    x1 = xx;
                    z1 = en;
                }

                double yy = ys * v1;
                double yy2 = ys * v2;
                double yy3 = ys * v3;
                double yy4 = ys * v4;
                if (yy < yy2) yy = yy2;
                if (yy < yy3) yy = yy3;
                if (yy < yy4) yy = yy4;
                if (y1 == null || (y1 != null) && y2 < yy)
                {
                    y2 = yy;
                    y1 = en;
                }
            }
            List<Point2d> p1 = getPts(z1);
            x1 = double.MaxValue;
            foreach (Point2d p in p1)
            {
                double p3 = zs * (p - ptz);
                if (p3 < x1) x1 = p3;
            }
            // When getPts returns no points (null or unsupported entity), the offset falls back to
            // 0 instead of the sentinel.
            if (x1 == double.MaxValue) x1 = 0;
            List<Point2d> p2 = getPts(y1);
            y2 = double.MinValue;
            foreach (Point2d p in p2)
            {
                double p3 = ys * (p - ptz);
                if (p3 > y2) y2 = p3;
            }
            if (y2 == double.MinValue) y2 = 0;
            // e.g. ptz (10,0), zs (1,0), ys (0,1), x1 = 2, y2 = 5 give InPt (12,5).
            InPt = ptz + zs * x1 + ys * y2;
            box = Bound2d.Infinity;
            for (int i = 0; i < Count; i++)
            {
                OcrEntity enty = this[i];
                for (int j = 0; j < enty.ListEntity.Count; j++)
                {
                    box.Merge(enty.ListEntity[j].CopyBound);
                }
            }
            // Uses the rotated copies, so the height is measured in the frame where the text runs
            // along X.
            TextHeight = UntilClass.RoundTo1(box.Height);
        }
        /// <summary>
        /// Wraps each item in its own one-item array with this Angle, so CalcInPt, Bound and
        /// ToString work per item, giving one OcrEditEntity per item.
        /// </summary>
        internal List<Entity> OcrToList()
        {
            List<Entity> ents1 = new List<Entity>();
            foreach (OcrEntity en in this)
            {
                OcrEntityArray array = new OcrEntityArray() { en };
                array.Angle = Angle;
                array.ents = en.ListEntity.Select(F => F.EntModel).ToList();
                array.CalcInPt();
                ents1.Add(new OcrEditEntity(array.Bound, array.ToString(), array.InPt, Angle, array.TextHeight));
            }
            return ents1;
        }

        /// <summary>
        /// Returns sample points on an entity's outline: polyline vertices, segment ends, three arc
        /// points, or four circle points at quarter turns. Null and other types give an empty list.
        /// </summary>
        private List<Point2d> getPts(Entity ent)
        {
            List<Point2d> pts = new List<Point2d>();
            if (ent == null) return pts;
            if (ent is IPolyline2D)
            {
                IPolyline2D pl = (IPolyline2D)ent;
                // A two-vertex polyline whose equal bulges have magnitude 1 is handled as a full
                // circle.
                if (pl.Count == 2 && pl.GetBulge(0) == pl.GetBulge(1) && Math.Abs(pl.GetBulge(1)) == 1)
                {
                    // Centre is the midpoint of the two vertices and radius half their distance;
                    // e.g. (0,0) and (4,0) give centre (2,0) and radius 2.
                    AcCircle2D circle = new AcCircle2D(pl[0].Mid(pl[1]), (pl[0] - pl[1]).Length() * 0.5);
                    Vector2d vector1 = Vector2d.XAxis;
                    for (int i = 0; i < 4; i++)
                    {
                        vector1 = vector1.Rotate90();
                        pts.Add(circle.Center + vector1 * circle.Radius);
                    }
                }
                else
                {
                    for (int i = 0; i < pl.Count; i++)
                        pts.Add(pl[i]);
                }
                return pts;
            }
            else if (ent is ISegment2D)
            {
                ISegment2D pl = (ISegment2D)ent;
                pts.Add(pl.Start);
                pts.Add(pl.End);
                return pts;
            }
            else if (ent is AcArc2D)
            {
                AcArc2D arc = (AcArc2D)ent;
                // Stepping twice by half the sweep gives start, middle and end points; e.g. start
                // 0 and sweep π give angles 0, π/2 and π.
                double aa = arc.TotalAngle / 2;
                Vector2d vector1 = new Vector2d(Math.Cos(arc.StartAngle), Math.Sin(arc.StartAngle));
                pts.Add(arc.Center + vector1 * arc.Radius);
                for (int i = 0; i < 2; i++)
                {
                    vector1 = vector1.Rotate(aa);
                    pts.Add(arc.Center + vector1 * arc.Radius);
                }
                return pts;
            }
            else if (ent is AcCircle2D)
            {
                AcCircle2D circle = (AcCircle2D)ent;
                Vector2d vector1 = Vector2d.XAxis;
                for (int i = 0; i < 4; i++)
                {
                    vector1 = vector1.Rotate90();
                    pts.Add(circle.Center + vector1 * circle.Radius);
                }
                return pts;
            }
            return pts;
        }

        public override string ToString()
        {
            // An empty array gives an empty string; otherwise each item's string is joined with a
            // separator from the string table.
            if (this == null || this.Count == 0) return "";
            return String.Join(Resources.StringTable.GetString(3220), this);
        }
        #endregion

    }
}
