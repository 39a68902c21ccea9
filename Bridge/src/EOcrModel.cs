/*
 * Groups stroke models that overlap along one direction and turns them into recognized text. The
 * constructor projects a model's points onto a direction vector to get an interval in JL. HeBing
 * folds in another group whose interval overlaps or comes within one unit of this one, widening
 * the interval and taking that group's models. SortingFeatures should run once merging is done: it
 * shifts the models' copies so the group's bound starts at the origin, feeds them to FeaArray and
 * calls Distinguish, whose Text ToString then reports.
 */
using Grand;
using Snow;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Bridge
{
    internal class EOcrModel
    {
        /// <summary>
        /// Models gathered into this group, starting with the one passed to the constructor.
        /// </summary>
        internal List<OneLevelModel> Data;

        /// <summary>
        /// Two-element interval along the projection direction: [0] holds the smallest projection
        /// and [1] the largest.
        /// </summary>
        internal double[] JL;

        /// <summary>
        /// Feature collector sized by the text height and filled by SortingFeatures.
        /// </summary>
        internal FPointArray FeaArray;

        internal EOcrModel(OneLevelModel model, Vector2d vn, int txtHeight)
        {
            Data = new List<OneLevelModel>
            {
                model
            };
            FeaArray = new FPointArray(txtHeight);
            List<SpacePoint> list = model.ProjectionList;
            // Seeded with MaxValue and MinValue so the first projection sets both ends; an empty
            // projection list leaves the interval inverted.
            JL = new double[]
            {
                double.MaxValue,
                double.MinValue
            };
            SpacePoint source = new SpacePoint
            {
                X = 0.0,
                Y = 0.0
            };
            foreach (SpacePoint item in list)
            {
                // Dot product of the point's offset from the origin with vn; e.g. point (3,4) with
                // vn (1,0) gives 3.
                double item2 = (item - source) * vn;
                JL[0] = System.Math.Min(item2, JL[0]);
                JL[1] = System.Math.Max(item2, JL[1]);
            }
        }

        internal bool HeBing(EOcrModel model)
        {
            bool result;
            // The groups are kept apart only if one starts more than one unit beyond the other's
            // end; e.g. [0,5] and [6,9] still merge because 6 is not greater than 5+1.
            if (model.JL[0] > JL[1] + 1.0)
            {
                result = false;
            }
            else if (model.JL[1] < JL[0] - 1.0)
            {
                result = false;
            }
            else
            {
                if (model.JL[0] < JL[0])
                {
                    JL[0] = model.JL[0];
                }
                if (model.JL[1] > JL[1])
                {
                    JL[1] = model.JL[1];
                }
                // The other group's models are appended, but the other instance itself is left
                // unchanged.
                Data.AddRange(model.Data);
                result = true;
            }
            return result;
        }

        internal void SortingFeatures()
        {
            Bound2d box = Bound2d.Infinity;
            Data.ForEach(F => box.Merge(F.CopyBound));
            // Translating by (-X1, -Y2) puts the X1/Y2 corner of the combined bound at the origin
            // before features are collected.
            Matrax3d trMat = Matrax3d.CreateTranslated(new Vector3d(-box.X1, -box.Y2, 0.0));
            Data.ForEach(FF => FF.CopyEntModel.Transform(trMat));
            Data.ForEach(F => FeaArray.ConFeatures(F));
            FeaArray.Distinguish();
        }

        internal void SaveImage(string savePath)
        {
            Bitmap bitmap = Image();
            bitmap.Save(savePath);
            bitmap.Dispose();
        }

        public override string ToString()
        {
            return FeaArray.Text + " " + JL[0] + " " + JL[1];
        }

        internal Bitmap Image()
        {
            Bound2d box = Bound2d.Infinity;
            Data.ForEach(F => box.Merge(F.CopyBound));
            // The bitmap is the truncated bound size plus two pixels in each direction.
            Bitmap bitmap = new Bitmap((int)box.Width + 2, (int)box.Height + 2);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.FromArgb(255, 255, 255));
            Matrax3d trans = Matrax3d.CreateTranslated(new Vector3d(-box.X1, -box.Y2, 0.0));
            Data.ForEach(delegate (OneLevelModel FF)
            {
                g.DrawLines(XEOCR.Pen, FF.GetCopyEntPoint(0).Select(F =>
                {
                    F.Offset(box.X1, box.Y2);
                    return F.GPt();
                }).ToArray());
            });
            g.Dispose();
            return bitmap;
        }
    }

}
