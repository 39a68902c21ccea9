/*
 * Lists OCR text regions in an owner-drawn list box and renders a preview thumbnail for each one.
 * Each OCREditListBoxItem wraps an OcrEditEntity, whose text, height, layer and color it exposes
 * as properties, together with a list of entities to draw. The list box paints each row from the
 * item's Text and shows a hand cursor over rows. GetImage rotates copies of the entities to
 * horizontal, fits them into a 242-pixel square bitmap and caches the result until Dispose.
 */
using Snow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grand;
using System.Drawing;
using System.Drawing.Imaging;

namespace Bridge
{
    class OCREditListBox : ListBox
    {
        public OCREditListBox()
        {
            // Fixed owner drawing makes WinForms call OnDrawItem for each visible row, all rows
            // with the same ItemHeight.
            this.DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// 绘制列表块方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (this.Items == null || this.Items.Count == 0) return;
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Index == -1)
                return;
            Graphics g = e.Graphics;

            Rectangle rect = e.Bounds;
            // Every entry in Items must be an OCREditListBoxItem, or this cast throws.
            OCREditListBoxItem item = (OCREditListBoxItem)this.Items[e.Index];//获取当前项
            int button2X = rect.Right - 25;
            //图片矩形大小
            Rectangle rect_Image = new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
            //绘制白色底图
            g.FillRectangle(Brushes.White, rect_Image);
            //默认字体
            Font font = new Font("微软雅黑", 15);

            // The selected row gets an 18-point font and a sky-blue fill over the white one;
            // newlines in the text are shown as spaces so it fits on one row.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                //绘制蓝色选中区域（底图）
                font = new Font("微软雅黑", 18);

                g.FillRectangle(Brushes.SkyBlue, rect_Image);
            }
            //绘制图像上的文字
            TextRenderer.DrawText(g, item.Text.Replace('\n',' '), font, new Rectangle(rect.Left+5, rect.Top, rect.Width, rect.Height), Color.Black, TextFormatFlags.VerticalCenter);

        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // IndexFromPoint gives -1 below the last row, so the hand cursor appears only over an
            // actual item.
            int index=this.IndexFromPoint(e.Location);
            
            if (index==-1)
            {
                this.Cursor = Cursors.Default;
            }
            else
            {
                OCREditListBoxItem item = (OCREditListBoxItem)this.Items[index];
                this.Cursor = Cursors.Hand;
            }
        }
    }
    /// <summary>
    /// ListBox Item
    /// </summary>
    public class OCREditListBoxItem : IDisposable
    {
        internal OcrEditEntity model;
        internal List<Entity> Ents;
        
        /// <summary>
        /// Filled in only by GetImage, from the model's SelBound, so it stays default until a
        /// thumbnail has been built.
        /// </summary>
        public Bound2d OcrBound;
        private Image Image;

    
        #region public Property
        public int TxtColor
        {
            get
            {
                return GetColorIndex(model.Color);
            }
            set
            {
                model.Color = GetColor(value);
                model.Created();
            }
        }
        /// <summary>
        /// 要识别的文字
        /// </summary>
        public string Text { get => model.Text; set => model.Text = value; }
        /// <summary>
        /// 文字行高
        /// </summary>
        public int Height { get => model.Height; set => model.Height = value; }
        /// <summary>
        /// 所在图层
        /// </summary>
        public string Layer { get => model.LayerName; set => model.LayerName = value; }
        #endregion
        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="m"></param>
        internal OCREditListBoxItem(OcrEditEntity m,List<Entity>ent)
        {
           
            model = m;
            Ents = ent;
            Image = null;
        }
        #region 方法

        public Image GetImage()
        {
            // Once built, the cached bitmap is returned as is, so later changes to Ents or the
            // model don't show in it.
            if (Image != null) return Image;
            var ents = Ents.Select(F => F.Copy()).ToList();
            #region 转角度至水平
            double angle = model.TAngle.Angle();
            // Rotating the copies by minus the text angle lays the text direction along the X
            // axis, and the box is gathered from the rotated copies.
            var mat = Matrax3d.CreateRotateZ(-angle);
            var box = Bound2d.Infinity;
            ents.ForEach(F => {
                F.Transform(mat);
                F.Created();
                Bound3d b = F.BoundingBox();
                box.Add(new Point2d(b.X1, b.Y1));
                box.Add(new Point2d(b.X2, b.Y2));
            });
            // With nothing to draw, null is returned and nothing is cached, so the next call tries
            // again.
            if(box.Width==0&&box.Height==0) return null;
            #endregion
            #region
            OcrBound = this.model.SelBound;
            Image = new Bitmap(242, 242);
            Graphics g = Graphics.FromImage(Image);

            //绘制白色错缩处位置矩形
            g.Clear(Color.FromArgb(255, 255, 255));

            //缩放后图像的真实宽高
            float fx = 0;
            float fy = 0;
            float OffSetX = 0;
            float OffSetY = 0;
            // The longer side is scaled to 235 pixels, and the shorter side gets extra stretch
            // when thin. The centring offset is divided by the scale because it is applied in
            // drawing units. Example: a 470 by 94 box gives fScale 0.2, fx 0.5 and fy 0.1, raised
            // to 0.2, so the height draws as 18.8 pixels and OffSetY is (240 - 18.8) / 2 / 0.2 =
            // 553.
            if (box.Width > box.Height)
            {
                float fScale = (float)box.Height / (float)box.Width;
                fx = (float)(235d / box.Width);
                fy = fx * fScale;
                #region
                if (fScale < 0.21) fy = fy + (float)(0.3 - fScale); 
                else if (fScale <0.3) fy = fy + (float)(0.4 - fScale); 
                else if (fScale < 0.4) fy = fy + (float)(0.4 - fScale); 
                else if (fScale < 0.55)
                    fy = fy + (float)(0.55 - fScale);
                #endregion
                double y = box.Height * fy;

                if (fy > 0)
                    OffSetY = (float)((240d - y) * 0.5) / fy;
            }
            else if (box.Width < box.Height)
            {
                // Tall shapes mirror the wide case with the axes swapped and fewer stretch
                // thresholds.
                float fScale = (float)box.Width / (float)box.Height;

                fy =(float)(235d / box.Height);
                fx = fy * fScale;

                if (fScale < 0.4) fx = fx + (float)(0.4 - fScale);
                else if (fScale <0.55) fx = fx + (float)(0.55 - fScale);

                double x = box.Width * fx;

                if (fx > 0)
                    OffSetX = (float)((240d - x) * 0.5) / fx;
            }
            else
            {
                fx = fy=(float)(235d / box.Width);
            }
            #endregion
            
            // Moves the corner (X1, Y2), shifted by the centring offsets, to the origin in drawing
            // units before the Graphics scale turns units into pixels.
            var trMat = Matrax3d.CreateTranslated(new Vector3d(-box.X1 + OffSetX, -box.Y2 - OffSetY, 0));
            if (fx > 0 && fy > 0)
                g.ScaleTransform(fx, fy);
            ents.ForEach(F => { F.Transform(trMat); OcrEntity.Draw(g, F ); });

            g.Dispose();
            return Image; 
        }
        #endregion
        public override String ToString()
        {
            return model.Text;
        }
        /// <summary>
        /// Afterwards every property that reads model throws, because model is null.
        /// </summary>
        public void Dispose()
        {
            if (Image != null)
            {
                Image.Dispose();
                Image= null;
            }
            Ents = null;
           model = null;
            
        }
        #region 颜色
        public static Color GetColor(int index)
        {
            if (index == 1) return Color.Yellow;
            if (index == 2) return Color.LawnGreen;
            if (index == 3) return Color.LightSkyBlue;
            if (index == 4) return Color.RoyalBlue;
            if (index == 5) return Color.Violet;
            if (index == 6) return Color.White;
            return Color.Red;
        }
        /// <summary>
        /// Inverse of GetColor: red and any unlisted color give 0. System.Drawing color equality
        /// also compares known-color identity, so an ARGB-built yellow doesn't match Color.Yellow.
        /// </summary>
        public static int GetColorIndex(Color color)
        {
            if (color == Color.Yellow) return 1;
            if (color == Color.LawnGreen) return 2;
            if (color == Color.LightSkyBlue) return 3;
            if (color == Color.RoyalBlue) return 4;
            if (color == Color.Violet) return 5;
            if (color == Color.White) return 6;
            return 0;
        }
        #endregion
    }
}
