/*
 * 放置原位标注 places Labeling entities carrying the constructor's text. Its first click fixes the start
 * corner. The second click adds the label to the document, if the corners are far enough apart,
 * and starts a fresh label, so the tool repeats until a right click.
 */
using Bamboo;
using Cherry;
using Enchor;
using OpenGLV;
using WallColumn.柱大样;

namespace WallColumn
{
    /// <summary>
    /// 放置原位标注
    /// </summary>
    public class 放置原位标注 : ToolBase
    {
        string Text = "";
        /// <summary>
        /// False while the start corner still follows the mouse; true once it is fixed.
        /// </summary>
        bool Fang = false;
        public 放置原位标注(string s)
        {
            Text = s;
        }
        public override void Initialization()
        {
            Doc.Selections = null;
            Doc.CursorV = CursorV.十字光标;
            Doc.DrawEntity = new Labeling(Doc.MousePoint, Doc.MousePoint, Text);
            Doc.CoomString = "点击第一个角点";
        }

        public override void LMouseDown(int x, int y)
        {
            if (Fang)
            {
                Labeling cp = Doc.DrawEntity as Labeling;
                // Corners with an & measure of 401 or less are discarded, so a quick double click
                // adds nothing.
                if ((cp.StartPoint & cp.EndPoint) > 401)
                    Doc.AddEntity(Doc.DrawEntity);
                Doc.DrawEntity = new Labeling(Doc.MousePoint, Doc.MousePoint, Text);
                Fang = false;
                return;
            }
            else
                Fang = true;
        }

        public override void RMouseDown(int x, int y)
        {

            Doc.Tool = null;
            Doc.DPaint();
        }

        public override void MouseMove(int x, int y)
        {
            if (Doc.DrawEntity != null)
            {
                (Doc.DrawEntity as Labeling).EndPoint = Doc.MousePoint;
                if (!Fang)
                    (Doc.DrawEntity as Labeling).StartPoint = Doc.MousePoint;
            }
            Doc.DPaint();
        }
    }
}
