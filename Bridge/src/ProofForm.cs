/*
 * Shows OCR results for checking and pans the drawing to whatever region the checking control asks
 * for. LoadData takes the drawing from the first entity, gives the entities to the control and
 * registers two callbacks: one animates the view onto a bound, the other notifies the drawing and
 * closes. Position and size are saved on close and restored on load.
 */
using Grand;

using Snow;

using Tesseract;



using System;

using System.Collections.Generic;


using System.Data;

using System.Drawing;

using System.Linq;


using System.Windows.Forms;



namespace Bridge

{
    /// <summary>

    /// OCE结果校核

    /// </summary>

    public partial class ProofForm : Form

    {

        /// <summary>
        /// Drawing of the first loaded entity; stays null until LoadData gets a non-empty list,
        /// which both callbacks check.
        /// </summary>
        SnowDraw snow;



        /// <summary>

        /// 构造函数

        /// </summary>

        public ProofForm()

        {

            snow = null;

            InitializeComponent();

        }



        /// <summary>

        /// 构造函数

        /// </summary>

        /// <param name="ocrs"></param>

        internal ProofForm(List<Entity> ocrs)

        {

            snow = null;

            // The controls must exist before LoadData, which uses ocrProof1.
            InitializeComponent();

            LoadData(ocrs);

        }



        /// <summary>

        /// 加载数据

        /// </summary>

        /// <param name="ocrs"></param>

        internal void LoadData(List<Entity> ocrs)

        {

            if (ocrs == null || ocrs.Count == 0)

                return;

            snow = (SnowDraw)ocrs[0].Doc();

            ocrProof1.ShowFun = new OcrProof.ShowBound(showBound);

            // An entity of any other type makes this cast throw InvalidCastException.
            ocrProof1.LoadData(ocrs.Select(ent => (OcrEditEntity)ent).ToList(), snow);

            ocrProof1.ConfirmFun = new OcrProof.ConfirmResult(close);

        }



        /// <summary>

        /// 展示阴影区域

        /// </summary>

        /// <param name="box"></param>

        private void showBound(Bound2d box)

        {

            if (snow == null)

                return;

            var mtr = snow.GetShowMatrax();

            Point2d tp0 = new Point2d(mtr.V12, mtr.V13);

            var tp1 = box.MPoint;

            // The view moves toward the negated box middle in ten equal steps: from (0,0) with
            // middle (30,40) the target is (-30,-40), distance 50, so each step moves 5.
            var tvctr = new Point2d(-tp1.X, -tp1.Y) - tp0;

            var best = tvctr.Length() / 10;

            tvctr = tvctr.Normal();

            // Larger of the two ratios against the client less a 100-pixel margin: a 200x100 box
            // in a 600x500 client gives max(0.25, 0.4) = 0.4.
            var scl = Math.Max(box.Height / (snow.ClientSize.Height - 100), box.Width / (snow.ClientSize.Width - 100));

            var bestscl = (scl - mtr.V15) / 10;

            for (int i = 0; i < 10; i++)

            {

                tp0 += tvctr * best;

                mtr.V12 = tp0.X;

                mtr.V13 = tp0.Y;

                mtr.V15 += bestscl;

                snow.SetShowMatrax(mtr);

                // Ten 5 ms pauses block the calling thread for at least 50 ms.
                System.Threading.Thread.Sleep(5);

            }

        }



        /// <summary>

        /// 点击确认回调的时候进行区域转移的操作

        /// </summary>

        private void close()

        {

            if (snow != null)

                snow.Created(null);

            Close();

        }



        /// <summary>

        /// form运行关闭

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="e"></param>

        private void ProofForm_FormClosed(object sender, FormClosedEventArgs e)

        {

            ocrProof1.Close();

            ConfigKeeper.SetValue("OCRLocationX", Location.X + "");

            ConfigKeeper.SetValue("OCRLocationY", Location.Y + "");

            ConfigKeeper.SetValue("OCRSizeW", Width + "");

            ConfigKeeper.SetValue("OCRSizeH", Height + "");

        }



        /// <summary>

        /// form再运行前更改界面布局

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="e"></param>

        private void ProofForm_Load(object sender, EventArgs e)

        {

            string X = ConfigKeeper.GetValue("OCRLocationX", "");

            string Y = ConfigKeeper.GetValue("OCRLocationY", "");

            string W = ConfigKeeper.GetValue("OCRSizeW", "");

            string H = ConfigKeeper.GetValue("OCRSizeH", "");

            if (!string.IsNullOrWhiteSpace(X) && !string.IsNullOrWhiteSpace(Y))

            {

                // int.Parse throws if a stored value is not a whole number.
                Location = new Point(int.Parse(X), int.Parse(Y));

            }

            if (!string.IsNullOrWhiteSpace(W) && !string.IsNullOrWhiteSpace(H))

            {

                Size = new Size(int.Parse(W), int.Parse(H));

            }

            else

            {

                // Centering is requested only when no size was saved.
                StartPosition = FormStartPosition.CenterScreen;

            }

        }

    }

}
