/*
 * Groups drawing entities into one OCR unit, renders them to a bitmap and rebuilds their
 * recognised text. Add collects OneLevelModel pieces and widens Bound; CreateImage draws every
 * piece through Draw and point into a white Bitmap sized from Bound. VerticalDivision regroups the
 * pieces into EOcrModel divisions ordered along vn. MergeText then joins the division texts into
 * Text. So VerticalDivision must run before MergeText, and ListEntity and Bound must be filled
 * before either of them or CreateImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Grand;
using Snow;
using Tesseract;

namespace Bridge
{
    public class OcrEntity
    {
        /// <summary>
        /// Source pieces of this unit. Add, the model constructor and CopyFanZhuan fill it;
        /// CreateImage and VerticalDivision read it.
        /// </summary>
        internal List<OneLevelModel> ListEntity;

        /// <summary>
        /// Built by VerticalDivision and ordered by JL[0]; MergeText and SaveImage read it and skip
        /// their work while it is null.
        /// </summary>
        internal List<EOcrModel> DivisionList;

        public Bitmap Image { get; set; }

        public string Text { get; set; }

        public Bound2d Bound { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OcrEntity()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal OcrEntity(OneLevelModel model)
        {
            ListEntity = new List<OneLevelModel>()
            {
                model
            };
            // A one-piece unit takes the piece's own bound, so a later Add tests against it.
            Bound = model.CopyBound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal OcrEntity CopyFanZhuan(Vector2d Angle)
        {
            // Only ListEntity is filled on the copy; Bound, Text and DivisionList keep their
            // defaults.
            OcrEntity entity = new OcrEntity()
            {
                ListEntity = new List<OneLevelModel>()
            };
            // The rotation uses the negated angle of Angle about the Z axis and is applied to each
            // fresh copy, so this entity's pieces are not touched.
            Matrax3d vector3d = Matrax3d.CreateRotate(Vector3d.ZAxis, -Angle.Angle());
            foreach (OneLevelModel oneLevelModel in this.ListEntity)
            {
                OneLevelModel oneLevelModel1 = new OneLevelModel(oneLevelModel.EntModel);
                oneLevelModel1.CopyEntModel.Transform(vector3d);
                entity.ListEntity.Add(oneLevelModel1);
            }
            return entity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateImage()
        {
            if (this.ListEntity == null || this.ListEntity.Count == 0)
            {
                return;
            }
            // Bound's size is cast to int, which truncates, and padded by 2 pixels.
            this.Image = new Bitmap((int)this.Bound.Width + 2, (int)this.Bound.Height + 2);
            Graphics g = Graphics.FromImage(this.Image);
            g.Clear(Color.FromArgb(255, 255, 255));
            // Together with the Y flip in point, this moves the corner (X1, Y2) to pixel (0,0).
            // For example, X1=10, Y2=50 and a point (12,45) give (2,-5) after translation and
            // pixel (2,5) after the flip.
            Matrax3d entity = Matrax3d.CreateTranslated(new Vector3d(-this.Bound.X1, -this.Bound.Y2, 0));
            this.ListEntity.ForEach((OneLevelModel F) =>
            {
                F.CopyEntModel.Transform(entity);
                OcrEntity.Draw(g, F.CopyEntModel);
            });
            g.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Add(OneLevelModel model)
        {
            Bound2d bound2d = model.CopyBound;
            // An empty unit accepts any model and takes its bound, so the first Add always returns
            // true.
            if (this.ListEntity == null || this.ListEntity.Count == 0)
            {
                this.ListEntity = new List<OneLevelModel>()
                {
                    model
                };
                this.Bound = bound2d;
                return true;
            }
            // A nonempty unit accepts the model only if HeBing against the current bound says so;
            // on true, Bound grows to cover both.
            bool flag = model.HeBing(this.Bound);
            if (flag)
            {
                this.ListEntity.Add(model);
                Bound2d copyBound = model.CopyBound;
                copyBound.Merge(this.Bound);
                this.Bound = copyBound;
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MergeText()
        {
            if (this.DivisionList == null)
            {
                return;
            }
            this.Text = "";
            // P is the widest JL span among the divisions and sets the gap limit used below.
            double P = DivisionList.Max(F => Math.Abs(F.JL[1] - F.JL[0]));
            string[] pm = { "。", "，", "；", "." };
            for (int i = 0; i < this.DivisionList.Count; i++)
            {
                EOcrModel current = this.DivisionList[i];
                bool flag = pm.Contains(current.FeaArray.Text);
                // Only interior entries are gap-tested. If the gap to the next entry's JL[0] is
                // over P (over 1.2×P when the text is "‚"), the entry is marked with "\0" and no
                // small marks are gathered after it.
                if (i != 0 && i < this.DivisionList.Count - 1)
                {
                    if (Math.Abs(this.DivisionList[i + 1].JL[0] - current.JL[1]) > P * ((current.FeaArray.Text == "‚") ? 1.2 : 1))
                    {
                        flag = false;
                        current.FeaArray.Text += "\0";
                    }
                }
                if (flag && i < this.DivisionList.Count - 1)
                {
                    // After a punctuation entry, each following entry whose height is at most 0.6
                    // of its height is treated as part of it. For example, height 10 gives c=6, so
                    // a next entry of height 5 is absorbed.
                    double height = current.FeaArray.Bound.Height, c = height * 0.6;
                    string text = "";
                    EOcrModel eOcrModel;
                    while (i < this.DivisionList.Count - 1 && this.DivisionList[i + 1].FeaArray.Bound.Height <= c)
                    {
                        eOcrModel = this.DivisionList[i + 1];
                        text += eOcrModel.FeaArray.Text;
                        // Absorbed entries are skipped by advancing i and have their text cleared,
                        // so their text is not added twice.
                        i++;
                        eOcrModel.FeaArray.Text = "";
                    }
                    if (text != "")
                    {
                        string oldText = current.FeaArray.Text;
                        // Known pairs of a main mark and its absorbed text are replaced by one
                        // character. If no pair matches, the absorbed text is appended instead.
                        if (current.FeaArray.Text == "、" && text == "、")
                        {
                            current.FeaArray.Text = "‘";
                        }
                        else if (current.FeaArray.Text == "“" && text == "…")
                        {
                            current.FeaArray.Text = "…";
                        }
                        else if (current.FeaArray.Text == "〕" && text == "\0")
                        {
                            current.FeaArray.Text = "——";
                        }
                        else if (current.FeaArray.Text == "、" && text == "\0")
                        {
                            current.FeaArray.Text = "《";
                        }
                        else if (current.FeaArray.Text == "”" && text == "、")
                        {
                            current.FeaArray.Text = "’";
                        }
                        else if (current.FeaArray.Text == "‘" && text == "—")
                        {
                            current.FeaArray.Text = "“";
                        }
                        if (oldText == current.FeaArray.Text)
                        {
                            current.FeaArray.Text += text;
                        }
                    }
                }
                this.Text += current.FeaArray.Text;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void VerticalDivision(Vector2d vn)
        {
            this.DivisionList = new List<EOcrModel>();
            // Sorting by width, widest first, lets the widest pieces start the divisions so
            // narrower pieces can merge into them.
            this.ListEntity.Sort((OneLevelModel a, OneLevelModel b) => b.CopyBound.Width.CompareTo(a.CopyBound.Width));
            double height = this.Bound.Height;
            this.ListEntity.ForEach((OneLevelModel F) =>
            {
                // Every piece is built with the same unit height, rounded by RoundTo1.
                var eOcrModel = new EOcrModel(F, vn, UntilClass.RoundTo1(height));
                foreach (EOcrModel division in this.DivisionList)
                {
                    // The first existing division whose HeBing returns true takes the piece; if
                    // none does, the piece starts a new division.
                    if (division.HeBing(eOcrModel))
                    {
                        eOcrModel = null;
                        break;
                    }
                }
                if (eOcrModel != null)
                {
                    this.DivisionList.Add(eOcrModel);
                }
            });
            // Orders the divisions by JL[0] ascending, the order MergeText reads them in.
            this.DivisionList.Sort((EOcrModel a, EOcrModel b) => a.JL[0].CompareTo(b.JL[0]));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveImage(string Path = null)
        {
            if (this.Image == null)
            {
                // Renders the image first if it has not been created yet.
                this.CreateImage();
            }
            // With no Path given, the file name is a timestamp down to ten-thousandths of a second
            // under a fixed folder.
            string str = DateTime.Now.ToString("yyMMddHHmmssffff");
            if (string.IsNullOrEmpty(Path))
            {
                Path = "E:\\OCRTest\\" + str;
            }
            // Files are written under Path with the extensions .emf for the image, .txt for Text
            // and _i.emf for division i.
            this.Image.Save(Path + ".emf");
            FileStream fileStream = new FileStream(Path + ".txt", FileMode.OpenOrCreate);
            StreamWriter streamWriter = new StreamWriter(fileStream);
            // WriteLine already ends the line, so Text is followed by two line breaks.
            streamWriter.WriteLine(this.Text + "\r\n");
            streamWriter.Close();
            fileStream.Close();
            if (this.DivisionList != null)
            {
                for (int i = 0; i < this.DivisionList.Count; i++)
                {
                    string str1 = Path + "_" + i.ToString();
                    this.DivisionList[i].SaveImage(str1 + ".emf");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Releases only the bitmap; the entity lists are left as they are.
            if (this.Image != null)
            {
                this.Image.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // An entity with no pieces returns "" even if Text was set.
            if (this.ListEntity == null || this.ListEntity.Count == 0)
            {
                return "";
            }
            return this.Text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Draw(Graphics g, Snow.Entity entity)
        {
            // Closed polylines are drawn as polygons and open ones as connected lines. Entity
            // types not matched below draw nothing.
            if (entity is IPolyline2D)
            {
                IPolyline2D pline = (IPolyline2D)entity;
                PointF[] points = new PointF[pline.Count];
                for (int i = 0; i < pline.Count; i++)
                {
                    points[i] = OcrEntity.point(pline[i]);
                }
                if (!pline.Colsed)
                {
                    g.DrawLines(XEOCR.Pen, points);
                    return;
                }
                g.DrawPolygon(XEOCR.Pen, points);
                return;
            }
            if (entity is ISegment2D)
            {
                ISegment2D seg = (ISegment2D)entity;
                g.DrawLines(XEOCR.Pen, new PointF[] { OcrEntity.point(seg.Start), OcrEntity.point(seg.End) });
            }
            if (entity is AcArc2D)
            {
                var acArc2D = (AcArc2D)entity;
                const int num = 59;
                // The arc is drawn as 59 equal steps from StartAngle, giving 60 points. For
                // example, a TotalAngle of π gives steps of π/59.
                double totalAngle = acArc2D.TotalAngle / (double)num;
                var vector2d = new Vector2d(Math.Cos(acArc2D.StartAngle), Math.Sin(acArc2D.StartAngle));
                var list = new List<PointF>()
                {
                    OcrEntity.point(acArc2D.Center + vector2d * acArc2D.Radius)
                };
                for (int j = 0; j < num; j++)
                {
                    vector2d = vector2d.Rotate(totalAngle);
                    list.Add(OcrEntity.point(acArc2D.Center + vector2d * acArc2D.Radius));
                }
                g.DrawLines(XEOCR.Pen, list.ToArray());
                return;
            }
            if (entity is AcCircle2D)
            {
                var circle = (AcCircle2D)entity;
                // The circle starts on the +X axis and is stepped 720 times by a fixed angle;
                // DrawPolygon closes the outline back to the first point.
                Vector2d vector2d1 = Vector2d.XAxis;
                var list1 = new List<PointF>()
                {
                    OcrEntity.point(circle.Center + vector2d1 * circle.Radius)
                };
                for (int k = 0; k < 720; k++)
                {
                    vector2d1 = vector2d1.Rotate(0.008726646305);
                    list1.Add(OcrEntity.point(circle.Center + vector2d1 * circle.Radius));
                }
                g.DrawPolygon(XEOCR.Pen, list1.ToArray());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PointF point(Grand.Point2d pt)
        {
            // Y is negated because GDI+ rows grow downward, and both coordinates are cast to
            // float.
            return new PointF((float)pt.X, -((float)pt.Y));
        }
    }
}
