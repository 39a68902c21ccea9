/*
 * Lets the user check OCR results before they are written into the drawing. LoadData turns each
 * OcrEditEntity into a list item that holds the drawing entities inside its selection bound, then
 * selects the first item. Selecting an item fills the image, text, height and layer boxes and
 * passes its bound to ShowFun. Edits in those boxes write back to the selected item. BtnOne
 * confirms and removes the selected item, while BtnAll confirms every remaining item in one call
 * and then runs ConfirmFun. The color choice and the checkbox are also kept in VerClass, which the
 * constructor reads back.
 */
using Etable;
using Grand;
using Lorvinia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Bridge
{
    //证实图控件
    public partial class OcrProof : UserControl
    {
        public delegate void ShowBound(Grand.Bound2d box);
        /// <summary>
        /// Called with the selected item's OcrBound each time the selection changes; it may be left
        /// null.
        /// </summary>
        public ShowBound ShowFun;

        public delegate void ConfirmResult();
        /// <summary>
        /// Called after BtnAll has confirmed the remaining items; it may be left null.
        /// </summary>
        public ConfirmResult ConfirmFun;

        internal List<OcrEditEntity> EntityList = new List<OcrEditEntity>();

        internal void LoadData(List<OcrEditEntity> data, Snow.SnowDraw snow)
        {
            EntityList = data;
            OcrList.Items.Clear();

            List<OCREditListBoxItem> items = new List<OCREditListBoxItem>();

            foreach (OcrEditEntity d in data)
            {
                Point2d pt1 = d.SelBound.Start;
                Point2d pt2 = d.SelBound.End;

                List<Snow.Entity> ents = snow.SeleEntity2(pt1.To3d(), pt2.To3d(), true, FF => FF != null);
                items.Add(new OCREditListBoxItem(d, ents.ToList()));
            }
            OcrList.Items.AddRange(items.ToArray());
            // Selecting index 0 raises SelectedIndexChanged, which fills the preview for the first
            // item.
            setSel();

        }

        public OcrProof()
        {
            InitializeComponent();

            ToolTip tool = new ToolTip();
            tool.SetToolTip(BtnOne, "执行当前选项");
            tool.SetToolTip(BtnAll, "  执行剩余所有选项");


            // Setting the index here raises SelectedIndexChanged, which returns at once because
            // the list has no selection yet.
            comboBox_shiqu_color.SelectedIndex = VerClass.TxtColor;
            checkBox1.Checked = VerClass.DelLine;
            checkBox1.CheckedChanged += new EventHandler(checkBox1_CheckedChanged);//放在这里是为了先也让他们变了，不去执行它的方法
        }

        private void OcrList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OcrList.SelectedItem == null) return;
            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;
            // The combo's color is pushed onto each newly selected item, so one choice carries
            // from item to item.
            EditItem.TxtColor = comboBox_shiqu_color.SelectedIndex;//设置这个颜色。
            pictureBox1.Image = EditItem.GetImage();
            // The box shows \r\n line breaks; items store bare \n, the breaks the label's text
            // entities are split at, and TextChanged converts back.
            textBox1.Text = EditItem.Text.Replace("\n", "\r\n");
            TxtHeight.Text = EditItem.Height.ToString();
            TxtLayer.Text = EditItem.Layer;

            if (ShowFun != null) ShowFun.Invoke(EditItem.OcrBound);

        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (OcrList.SelectedItem == null) return;
            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;
            EditItem.Text = textBox1.Text.Replace("\r\n", "\n");
        }

        private void BtnOne_Click(object sender, EventArgs e)
        {
            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;
            if (EditItem == null) return;
            EditItem.TxtColor = comboBox_shiqu_color.SelectedIndex;
            XEOCR.ConfirmResult(EditItem.model.Doc() as Snow.SnowDraw, EditItem.model, EditItem.Ents);
            // After removal, setSel selects index 0, which is then the next remaining item.
            OcrList.Items.Remove(EditItem);
            pictureBox1.Image = null;
            textBox1.Text = "";
            OcrList.Refresh();
            EditItem.Dispose(); 


            setSel();

        }

        private void BtnAll_Click(object sender, EventArgs e)
        {
            var datas = new List<Tuple<OcrEditEntity, List<Snow.Entity>>>();
            if (OcrList.Items.Count == 0 || OcrList.SelectedItem == null) return;


            Snow.Editor edit = null;

            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;
            // Only the selected item has its color synced from the combo before the batch.
            EditItem.TxtColor = comboBox_shiqu_color.SelectedIndex;

            foreach (OCREditListBoxItem t in OcrList.Items)
            {
                datas.Add(new Tuple<OcrEditEntity, List<Snow.Entity>>(t.model, t.Ents));
                // The editor is taken from the first item's drawing and used for the whole batch.
                if (edit == null) edit = (t.model.Doc() as Snow.SnowDraw).GetEditor;
            }
            XEOCR.ConfirmResult(edit, datas);

            if (ConfirmFun != null)
            {
                ConfirmFun.Invoke();
            }


        }
        public void Close()
        {
            // Disposes each item still in the list; items confirmed one by one were disposed in
            // BtnOne_Click.
            foreach (OCREditListBoxItem t in OcrList.Items)
            {
                t.Dispose();
            }
        }

        private void setSel()
        {
            if (OcrList.Items.Count == 0) return;
            OcrList.SelectedIndex = 0;
        }

        private void TxtHeight_Validated(object sender, EventArgs e)
        {
            if (OcrList.SelectedItem == null) return;
            int H = 50;
            // TryParse sets H to 0 when the text is not a number, and the floor below then raises
            // it to 50. For example, "abc" and "30" both become 50, while "120" stays 120.
            int.TryParse(TxtHeight.Text, out H);
            if (H < 50) H = 50;
            TxtHeight.Text = H.ToString();
            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;
            EditItem.Height = H;
        }

        private void TxtLayer_Validated(object sender, EventArgs e)
        {
            if (OcrList.SelectedItem == null) return;
            // A blank box falls back to VerClass.TxtLayer, and the trimmed text is stored on the
            // item.
            if (TxtLayer.Text.Trim() == "") { TxtLayer.Text = VerClass.TxtLayer; }
            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;
            EditItem.Layer = TxtLayer.Text.Trim();

        }
        private void comboBox_shiqu_color_DrawItem(object sender, DrawItemEventArgs e)
        {
            int index = e.Index;
            // Index -1 comes when there is no item to draw and is painted with color 1; the
            // selected entry is labelled 1-based.
            if (index == -1) index = 1;
            SolidBrush Br = new SolidBrush(OCREditListBoxItem.GetColor(index));

            e.Graphics.FillRectangle(Br, e.Bounds);
            if ((e.State & DrawItemState.Selected) != 0)
            {
                Point pos = new Point(e.Bounds.X + 3, e.Bounds.Y + 2);
                Br = new SolidBrush(Color.Black);
                e.Graphics.DrawString((index + 1).ToString(), new Font("微软雅黑", 9.0f), Br, pos);
            }

            Br.Dispose();
        }

        private void comboBox_shiqu_color_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OcrList.SelectedItem == null) return;

            OCREditListBoxItem EditItem = (OCREditListBoxItem)OcrList.SelectedItem;

            EditItem.TxtColor = comboBox_shiqu_color.SelectedIndex;

            // Also saved to VerClass so that the next OcrProof starts with this color.
            VerClass.TxtColor = comboBox_shiqu_color.SelectedIndex;
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // Only the shared VerClass setting changes; no list item is touched here.
            VerClass.DelLine = checkBox1.Checked;
        }








    }
}
