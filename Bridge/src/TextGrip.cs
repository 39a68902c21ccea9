using Grand;
using Snow;

namespace Bridge
{
    /// <summary>
    /// 识别文字的夹点：在标签右边中点显示识别出的文字，只作提示，不可拖动
    /// </summary>
    class TextGrip : Grip
    {
        private string text;
        private int height;

        public TextGrip(Point2d pt, string txt, int h) : base(pt, txt)
        {
            text = txt;
            height = h;
            isButton = true;
        }

        public override void Draw(Geometry g, double z)
        {
            base.Draw(g, z);
            if (string.IsNullOrEmpty(text)) return;
            g.DrawString(text, Point + new Vector3d(10 * z, 0, 0), height, 0, 0.7);
        }
    }

    /// <summary>
    /// 确认面板：点击后把这个识别标签换成文字（同 确认 命令的一个标签）
    /// </summary>
    class ConfirmGripPanel : GripPanel
    {
        public ConfirmGripPanel(Point2d pt, Vector2d angle) : base(pt, 30, 30, angle)
        {
        }

        protected override void Draw(Geometry g)
        {
            g.SetColor(System.Drawing.Color.LawnGreen);
            g.DrawCircle(new Point3d(15, -15, 0), 14);
            g.DrawLine(new Point2d(7, -15), new Point2d(13, -22));
            g.DrawLine(new Point2d(13, -22), new Point2d(24, -7));
        }

        protected override bool OnMouseDown(int x, int y)
        {
            OcrEditEntity t = (OcrEditEntity)Entity;
            SnowDraw draw = (SnowDraw)t.Doc();
            var ents = draw.SeleEntity2(t.SelBound.Start.To3d(), t.SelBound.End.To3d(), true, F => F != null);
            XEOCR.ConfirmResult(draw, t, ents);
            return true;
        }
    }
}
