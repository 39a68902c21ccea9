/*
 * Draws a LayerArray as a grid of colour swatches, three per row, and lets the user toggle
 * swatches with the mouse. OnPaint recomputes every item's Rectangle on each paint. The mouse
 * handlers hit-test against those stored rectangles, so hover and clicks follow the layout of the
 * last paint. SelectData gathers the toggled items into a new colour group that shares the same
 * BaseData objects.
 */
using Snow;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Bridge {
    /// <summary>
    /// 图层颜色展示面板
    /// </summary>
    public partial class ColorPanel : UserControl {
        /// <summary>
        /// Stays null until LoadData is called.
        /// </summary>
        private LayerArray lData;
        /// <summary>
        /// 获得选择数据集
        /// </summary>
        internal LayerArray SelectData {
            get {
                // The result is a fresh list marked as a colour group (GroupType 1), so
                // ColSelectEnt matches by colour. Its items are the same BaseData instances held
                // in lData.
                var data = new LayerArray();
                data.GroupType = 1;
                foreach(var L in lData) {
                    if(L.IsSelect) data.Add(L);
                }
                return data; 
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        public ColorPanel() {
            this.lData = null;
            InitializeComponent();
            // User painting with double buffering keeps the frequent Refresh calls from mouse
            // moves flicker-free. ResizeRedraw repaints when a width change alters swatch size.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }
        /// <summary>
        /// 载入数据
        /// </summary>
        /// <param name="datas">颜色数据</param>
        internal void LoadData(LayerArray datas) {
            lData = datas;
            Refresh();
        }
        /// <summary>
        /// OnPaint事件
        /// </summary>
        /// <param name="e">事件对象</param>
        protected override void OnPaint(PaintEventArgs e) {
            if(lData == null || lData.Count == 0) return;
            var drawer = e.Graphics;
            var rect = this.ClientRectangle;
            // Each of three cells gets a third of the width minus 3 for the colour. A 1 px black
            // border makes the outer box csize+2, with a 2 px gap between boxes. For width 206:
            // csize 65, wsize 67, and ws1 26, which roughly centres the 14 px marker in the box.
            int csize = rect.Width / 3 - 3;
            int wsize = csize + 2;                      // 每一个矩形的外框尺寸
            int ws1 = wsize / 2 - 7;
            // Rounds up, so 7 items give 2 full rows plus 1 more, 3 rows in total.
            int rows = lData.Count / 3;
            if((lData.Count % 3) > 0) rows++;
            int left = rect.Left;
            int top = rect.Top;
            for(int row = 0; row < rows; row++) {
                int i = row * 3;
                int ws2 = left;
                for(int j = 0; j < 3; j++) {
                    // Ends the last, partly filled row.
                    if(i + j > lData.Count - 1) { break; }
                    var obj = lData[i+j];
                    // Stored so the mouse handlers can hit-test this item later.
                    obj.Rectangle = new Rectangle(ws2, top, wsize, wsize);
                    drawer.FillRectangle(Brushes.Black, obj.Rectangle);
                    var rect1 = new Rectangle(ws2+1, top+1, csize, csize);
                    drawer.FillRectangle(new SolidBrush(obj.Color), rect1);
                    // The hover marker takes precedence over the selected marker.
                    if(obj.IsOver) drawer.DrawImage(Properties.Resources.useld, new Rectangle(ws2+ws1, top+ws1, 14, 14));
                    else if(obj.IsSelect) drawer.DrawImage(Properties.Resources.seld, new Rectangle(ws2 + ws1, top + ws1, 14, 14));
                    ws2 += wsize + 2;
                }
                top += wsize + 2;
            }
        }
        /// <summary>
        /// 鼠标在控件上移动
        /// </summary>
        /// <param name="e">鼠标对象</param>
        protected override void OnMouseMove(MouseEventArgs e) {
            foreach(var F in lData) {
                F.IsOver = F.Rectangle.Contains(e.X, e.Y);
            }
            // Swatch boxes do not overlap, so exactly one hit means the pointer is over some
            // swatch. The gaps and empty area keep the default cursor.
            if(lData.Count(x => x.IsOver) == 1) this.Cursor = Cursors.Hand;
            else this.Cursor = Cursors.Default;
            Refresh();
        }
        /// <summary>
        /// 鼠标离开控件区域
        /// </summary>
        /// <param name="e">鼠标事件</param>
        protected override void OnMouseLeave(EventArgs e) {
            // Clears hover on leave so no hover marker stays drawn.
            foreach(var F in lData) {
                F.IsOver = false;
            }
            this.Cursor = Cursors.Default;
            Refresh();
        }
        /// <summary>
        /// 鼠标点击
        /// </summary>
        /// <param name="e">鼠标对象</param>
        protected override void OnMouseClick(MouseEventArgs e) {
            // Toggles whichever swatch is under the click. Selection then persists until it is
            // clicked again or ClearData runs.
            foreach(var F in lData) {
                if(F.Rectangle.Contains(e.X, e.Y)) {
                    F.IsSelect = !F.IsSelect;
                }
            }
            Refresh();
        }
        /// <summary>
        /// 清除选择状态
        /// </summary>
        internal void ClearData() {
            foreach(var F in lData) {
                F.IsSelect = false;
            }
            Refresh();
        }
    }
}
