/*
 * Runs OCR commands in a drawing editor and adds the recognized entities to the drawing.
 * MainOcrStart stores the chosen ShiBieType in the static OcrType and hands ocrPage or ocrStart to
 * UserControl1.Command; those callbacks, and AddNewText, read OcrType, so it must be set first.
 * Page recognition sends selected segments, polylines and circles to XEOCR.OcrDataPage, while
 * ocrStart asks for two corner points and picks an XEOCR call from the mode. JiaoDui and Confrim
 * act on selected OcrEditEntity labels, and every change to the drawing sits between a
 * StartRecord/EndRecord pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Snow;
using Grand;
using Etable;

namespace Bridge
{
    class ToolOcr
    {
        /// <summary>
        /// Shared mode for the callbacks. It starts as UnKnown, so ocrStart returns at once until
        /// MainOcrStart has run, and ocrPage and AddNewText do nothing unless it is 整篇识别.
        /// </summary>
        static ShiBieType OcrType = ShiBieType.UnKnown;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MainOcrStart(ShiBieType ocrType)
        {
            OcrType = ocrType;
            if (OcrType == ShiBieType.整篇识别)
            {
                UserControl1.Command(ocrPage, true);
            }
            else
            {
                UserControl1.Command(ocrStart, true);
            }
        }

        static ProofForm pfome = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ocrPage(Editor edit)
        {
            if (OcrType != ShiBieType.整篇识别) return;
            edit.ClearSeleEntityS();
            // The filter admits plain geometry and existing OcrEditEntity labels, so a new pass
            // can replace earlier labels.
            var result = edit.SelectEntityS("选择识别图层", (F) => (F is ISegment2D || F is IPolyline2D || F is AcCircle2D) 
                || F is OcrEditEntity);

            if (result.Status == PromptStatus.OK && result.Value != null)
            {
                // Fewer than three selected entities, labels included, skips recognition entirely.
                if (result.Value.Length < 3) return;
                var ents = result.Value.ToList();
                var ents2 = new List<Entity>();

                // Moves labels out of ents into ents2; the i-- after RemoveAt keeps the index on
                // the element that shifted down. With [seg, label, seg], removing at 1 sets i to
                // 0, so the loop next visits index 1, the second seg.
                for (int i = 0; i < ents.Count; i++)
                {
                    if (ents[i] is OcrEditEntity)
                    {
                        ents2.Add(ents[i]);
                        ents.RemoveAt(i--);
                    }
                }

                var ents3 = XEOCR.OcrDataPage(ents);
                if (ents3 == null) return;
                // Old labels are removed only when OcrDataPage returned a result, and the removal
                // and additions are recorded in the same StartRecord/EndRecord block.
                edit.StartRecord();
                edit.Remove(ents2);
                edit.AddEntitys(ents3);
                edit.EndRecord();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void addOcrEntity(IList<Entity> ents,object obj)
        {
            // Runs page recognition on the given entities and adds the result to the document
            // returned by SnowAttribute.Command("ActiveDoc").
            var res = XEOCR.OcrDataPage(ents.ToList());
            if (res == null) return;

            var doc = (Snow.SnowDraw)Snow.SnowAttribute.Command("ActiveDoc",null);
            doc.StartRecord();
            doc.AddEntityS(res);
            doc.EndRecord();
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ocrStart(Editor edit)
        {
            if (OcrType == ShiBieType.UnKnown) return;
            // Repeats capture until a prompt is not OK or OCR returns null; in 整篇识别 mode it runs
            // one pass only.
            while (true)
            {
                // Starts from Bound2d.Infinity and adds both picked points, and the bound's Start
                // and End go to XEOCR.
                var bnd = Bound2d.Infinity;
                edit.ClearSeleEntityS();
                var firset = edit.GetPoint("对应" + OcrType.ToString() + "的起点");
                if (firset.Status != PromptStatus.OK) break;
                bnd.Add(firset.Value.To2d());
                // The jig anchored at the first point is used while the second point is picked.
                BoundsJig jig = new BoundsJig(firset.Value);
                firset = edit.GetPoint("对应" + OcrType.ToString() + "的终点", jig);
                if (firset.Status != PromptStatus.OK) break;
                bnd.Add(firset.Value.To2d());

                // znpd selects the XEOCR call: a Vector2d gives directional OcrData, a bool gives
                // OcrDataPage, and null, left by any mode the switch does not list, gives OcrData
                // without a direction.
                object znpd = null;
                switch (OcrType)
                {
                    case ShiBieType.水平识别:
                        znpd = Vector2d.XAxis;
                        break;
                    case ShiBieType.垂直识别:
                        znpd = Vector2d.YAxis;
                        break;
                    case ShiBieType.整篇识别:
                        znpd = true;
                        break;
                    // Cancelling either extra point returns from the whole method rather than just
                    // ending the loop; the direction is the point difference passed through
                    // Normal().
                    case ShiBieType.倾斜识别:
                        var angle = edit.GetPoint("选择倾斜起点");
                        if (angle.Status != PromptStatus.OK) return;
                        var angle2 = edit.GetPoint("选择倾斜水平终点");
                        if (angle2.Status != PromptStatus.OK) return;
                        znpd = (angle2.Value - angle.Value).To2d().Normal();
                        break;
                }


                List<Entity> ents = null;
                var doc = (Snow.SnowDraw)Snow.SnowAttribute.Command("ActiveDoc", null);
                if (znpd == null) ents = XEOCR.OcrData(bnd.Start, bnd.End, doc);
                else if(znpd is bool) ents= XEOCR.OcrDataPage(bnd.Start, bnd.End, doc);
                else ents= XEOCR.OcrData(bnd.Start, bnd.End, (Vector2d)znpd, doc);

                if (ents == null) break;
                edit.StartRecord();
                edit.AddEntitys(ents);
                edit.EndRecord();

                if (OcrType == ShiBieType.整篇识别) break;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static void addOcrEntity(Point2d[] pts, object obj)
        {
            // Uses the same null, bool or Vector2d dispatch as ocrStart, reading the first two
            // entries of pts as the corners.
            var doc = (Snow.SnowDraw)Snow.SnowAttribute.Command("ActiveDoc", null);

            List<Entity> ents = null;
            if (obj == null) ents = XEOCR.OcrData(pts[0], pts[1], doc);
            else if (obj is bool) ents = XEOCR.OcrDataPage(pts[0], pts[1], doc);
            else ents = XEOCR.OcrData(pts[0], pts[1], (Vector2d)obj, doc);

            if (ents == null) return;
            doc.StartRecord();
            doc.AddEntityS(ents);
            doc.EndRecord();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void JiaoDui(Editor edit)
        {
            edit.ClearSeleEntityS();
            var result = edit.SelectEntityS("选择校对标签", (f) => f is OcrEditEntity);
            if (result.Status != PromptStatus.OK) return;

            if (result.Value == null || result.Value.Length == 0) return;
            // The selected labels go to showProof through edit.Invoke.
            edit.Invoke<List<Entity>, object>(showProof, result.Value.ToList(), null);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void showProof(List<Entity> ent,object obj)
        {
            // One ProofForm is kept and reused; a new one is made only after the old one is
            // disposed.
            if (pfome == null||pfome.IsDisposed) pfome = new ProofForm();
            pfome.Show();
            pfome.LoadData(ent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void QueRen()
        {
            UserControl1.Command(Confrim, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Confrim(Editor edit)
        {
            edit.ClearSeleEntityS();
            var result = edit.SelectEntityS("选择确认标签", (f) => f is OcrEditEntity);
            if (result.Status != PromptStatus.OK) return;
            if (result.Value == null || result.Value.Length == 0) return;
            List<Tuple<OcrEditEntity, List<Entity>>> data = new List<Tuple<OcrEditEntity, List<Entity>>>();
            SnowDraw draw = null;
            foreach (OcrEditEntity item in result.Value)
            {
                var bnd = (OcrEditEntity)item;
                var start = bnd.SelBound.Start;
                var end = bnd.SelBound.End;
                // The document is taken from the first label and reused for all labels.
                if (draw == null) draw = (SnowDraw)bnd.Doc();
                // Collects the entities inside each label's SelBound and pairs them with that
                // label for ConfirmResult.
                var ents = draw.SeleEntity2(start.To3d(), end.To3d(), true, FF => FF != null);
                data.Add(new Tuple<OcrEditEntity, List<Entity>>(item, ents));
            }
            XEOCR.ConfirmResult(edit, data);
        }


        static FeaturesFom feaForm = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TextList()
        {
            // The same reuse rule as ProofForm, and the form is handed to SnowAttribute.Command
            // under "MainBestForm".
            if (feaForm == null || feaForm.IsDisposed) feaForm = new FeaturesFom();
            Snow.SnowAttribute.Command("MainBestForm", feaForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddNewText(Editor edit)
        {
            if (OcrType != ShiBieType.整篇识别) return;
            edit.ClearSeleEntityS();
            // Unlike ocrPage, labels are not selectable here and nothing is removed; results are
            // only added.
            var result = edit.SelectEntityS("选择识别图层", (F) => F is ISegment2D || F is IPolyline2D || F is AcCircle2D);

            if (result.Status == PromptStatus.OK && result.Value != null)
            {
                if (result.Value.Length < 3) return;
                var ents = XEOCR.OcrDataPage(result.Value.ToList());
                if (ents == null) return;

                edit.StartRecord();
                edit.AddEntitys(ents);
                edit.EndRecord();
            }
        }

    }
}
