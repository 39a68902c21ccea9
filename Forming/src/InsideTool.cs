/*
 * Registers a "Line" command that asks for a start point, then keeps asking for next points with a
 * rubber-line preview, adding one line segment per step and redrawing, until a point prompt
 * returns anything but OK.
 */
using Grand;

namespace Forming
{
    internal static class InsideTool
    {
        internal static void Load(Forming f)
        {
            f.AddCommand("Line", DrawSideLines);
        }

        static void DrawSideLines(object e)
        {
            Editor ed = (Editor)e;
            PointResult pr = ed.GetPoint("指定起点");
            if (pr.Status != ResultStatus.OK)
            {
                return;
            }

            var firstpt = pr.Value;
            var preview = new RubberLineJig(firstpt);
            do
            {
                pr = ed.GetPoint("指定下一点", preview);
                if (pr.Status != ResultStatus.OK)
                {
                    break;
                }
                var ss = pr.Value;
                // Steps of 10 units or less add nothing, yet the chain still continues from the
                // new point.
                if ((ss - firstpt).Length() > 10)
                {
                    ed.Add(new fLine(firstpt, ss));
                    ed.Draw();
                }

                firstpt = ss;

                preview.mPoint = ss;

            } while (true);
        }
    }
}
