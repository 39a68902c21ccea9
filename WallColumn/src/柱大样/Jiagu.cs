/*
 * Draws and edits one vertical column of added stirrups at X, sharing a GuJinData with other
 * entities. Its count lives in gujinData.gsJG, and its range pairs and stirrup heights are the
 * arrays read from gujinData at construction. DrawShow paints a label and the count above BY, a
 * thick grey bar for each range, a thin line from BY to LY and a short green tick at each height.
 * GetTextBox opens an editor over the count when the mouse is on it. Leaving that editor stores a
 * valid new count and calls Created.
 */
using System;
using System.Windows.Forms;

using Bamboo;
using Cherry;

namespace WallColumn.柱大样
{
    class Jiagu : Entity
    {
        QuaveroT Quavero;
        GuJinData gujinData;
        public int sl_jg
        {
            get { return gujinData.gsJG; }
            set { gujinData.gsJG = value; }
        }
        public double X;
        double[] arr;
        double[] lisY;
        double textLenth;
        /// <summary>
        /// The text width starts at 100 so the count's hit box has a size before the first draw.
        /// </summary>
        public Jiagu(QuaveroT Quavero1, GuJinData gujinData1)
        {
            X = 0; textLenth = 100;
            Quavero = Quavero1;
            gujinData = gujinData1;
            arr = gujinData1.arr_jiage;
            lisY = gujinData1.lisY_jiagu;
        }
        public override void DrawShow(bool boo = true)
        {
            ZAN.DrawString(Color3ub.Yellow, "加箍", new Point2D(X - 10, gujinData.BY - 110, 0), 110, 0, 2, 1);
            // The drawn width of the count is kept so GetTextBox and GridPick test the same box
            // the text occupies on screen.
            textLenth = ZAN.DrawString(Color3ub.Yellow, sl_jg + "", new Point2D(X + 10, gujinData.BY - 110, 0), 100, 0, 0, 1);
            if (arr == null || lisY == null)
                return;
            // arr holds start and end Y pairs, so six values give three bars and an odd trailing
            // value is ignored.
            for (int i = 0; i < arr.Length / 2; i++)
            {
                double sy = arr[i * 2], zy = arr[i * 2 + 1];
                ZAN.DrawLineS(new Color3ub(80, 80, 80), new double[4] { X, sy, X, zy }, 50, false);
            }
            ZAN.DrawLineS(new Color3ub(50, 50, 50), new double[4] { X, gujinData.BY, X, gujinData.LY }, 1, false);

            for (int i = 0; i < lisY.Length; i++)
            {
                ZAN.DrawLineS(Color3ub.Green, new double[4] { X - 30, lisY[i], X + 30, lisY[i] }, 10, false);
            }
        }
        public override TextBox GetTextBox()
        {
            Box2D box = new Box2D(X + 10, gujinData.BY - 110, X + 10 + textLenth, gujinData.BY - 10);
            if (box.Intersection(Document.MousePoint))
            {
                TextBox textBox1 = Document.CreateTextBox(box, 120, sl_jg + "", false);
                if (textBox1 != null)
                {
                    textBox1.Leave += new EventHandler(textBox_Leave);
                    textBox1.TextAlign = HorizontalAlignment.Center;
                }
                return textBox1;
            }
            return null;
        }
        void textBox_Leave(object sender, EventArgs e)
        {
            TextBox textBox1 = (TextBox)sender;
            string strText1 = textBox1.Text.Trim();
            if (strText1 == "")
                return;
            int i1 = 0;
            int.TryParse(strText1, out i1);
            // Only whole counts from 1 to 99 are kept. Anything else, including text that fails to
            // parse and leaves i1 at 0, changes nothing and skips Created.
            if (i1 > 0 && i1 < 100)
            {
                sl_jg = i1;
                Created();
            }
        }
        public override bool GridPick(Box2D e)
        {
            if (e.Intersection(DBox()))
                return true;
            else if (e.Intersection(new Box2D(X + 10, gujinData.BY - 110, X + 10 + textLenth, gujinData.BY - 10)))
                return true;
            return false;
        }
        public override Box2D DBox()
        {
            // Spans 50 either side of X, from the label row at BY - 110 to LY, so a pick on the
            // column or its label selects it.
            return new Box2D(X - 50, gujinData.BY - 110, X + 50, gujinData.LY);
        }
    }
}
