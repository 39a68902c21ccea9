/*
 * Shows each floor as a horizontal band in the drawing control, lets the user pick tools for
 * placing bars, joints and copies, snaps the cursor to floor levels or 50-unit steps, exports the
 * view to CAD, and stores the drawn entities back in WallData.Engineering.LianJie when the form
 * closes. Load restores the stored entities and wires the StartDraw, EndDraw and point-finding
 * callbacks. StaDraw rebuilds the CENS level list on each redraw, and EndDraw and the CAD export
 * read that list. Both therefore rely on a redraw having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bamboo;
using Cherry;
using WallColumn;
using OpenGLV;

namespace WallColumn
{
    //平法->连接示图
    public partial class ConnectForm : Form//平法->连接示图
    {
        public ConnectForm()
        {
            InitializeComponent();
            // Starts CENS as an empty list, so EndDraw or the export can use it before the first
            // StaDraw runs.
            CENS = new List<double>();
        }
        private void 连接示图_Load(object sender, EventArgs e)
        {
            // A null sender only refreshes the button icon from the stored applyLJ flag and does
            // not toggle it.
            toolStripButton8_Click(null, null);

            drawing1.StartDraw = StaDraw;
            drawing1.EndDraw = EndDraw;
            // Both the active tool and UpTool are separate ConnectFormToolA instances bound to
            // this form.
            drawing1.Tool = new ConnectFormToolA(this);
            drawing1.UpTool = new ConnectFormToolA(this);
            comboBox_Jt_type.SelectedIndex = 0;
            drawing1.FindPointFunc = FindPointFunc;

            // Creates the list when nothing is stored yet, so the loop below and the closing
            // handler have a list to work with.
            if (WallData.Engineering.LianJie == null) WallData.Engineering.LianJie = new List<Entity>();
            foreach (var ent in WallData.Engineering.LianJie)
            {
                drawing1.AddEntity(ent);
            }
            drawing1.ShowAll();
        }
        List<double> CENS;
        /// <summary>
        /// Runs as the drawing's StartDraw callback. Floor heights in metres are scaled by 1000.
        /// Each floor's bottom is added to CENS, and the last floor's top is added after it, so
        /// CENS ends with floors.Count + 1 levels in floor order.
        /// </summary>
        void StaDraw(Drawing draw)
        {
            try
            {
                CENS = new List<double>();
                List<Floor> floors = WallData.Engineering.GetAllFloors();
                foreach (Floor item in floors)
                {
                    double sbz = item.SBGAO * 1000;
                    double above = sbz;
                    double cenh = item.CENGAO * 1000;

                    double zcgao = sbz + cenh;

                    CENS.Add(above);
                    // Example: CENGAO 3 and LH 600 give zg 2400; with BJM 3 and TJM 6 the offsets
                    // are 800 and max(400, 500) = 500, leaving zg 1100, drawn as a band 1100 wide
                    // centred at sbz + 1350.
                    double zg = cenh - item.LH;
                    cenh -= item.LH;
                    if (zg > 1000)
                    {
                        double bjgg = Math.Max(zg / item.BJM, 500);
                        double ddgg = Math.Max(zg / item.TJM, 500);
                        zg -= bjgg + ddgg;
                        if (zg > 100)
                        {
                            double z = sbz + bjgg + zg / 2;
                            Color3ub color = new Color3ub(0, 40, 40);
                            ZAN.DrawLineS(color, new double[] { draw.DrawBox.X1, z, draw.DrawBox.X2, z }, zg);
                        }
                    }

                    Cherry.ZAN.DrawLine(Color3ub.White, draw.DrawBox.X1, above,
                        draw.DrawBox.X2, above);

                    // The top line and the top level in CENS are added only once, after the last
                    // floor.
                    if (item.Equals(floors.Last()))
                    {
                        Cherry.ZAN.DrawLine(Color3ub.White, draw.DrawBox.X1, zcgao,
                            draw.DrawBox.X2, zcgao);

                        CENS.Add(zcgao);
                    }

                    ZAN.DrawString(Color3ub.Red, item.Name,
                        new Point2D(draw.DrawBox.X1 + 50, (above + zcgao) / 2, 0), 400, 0, 0, 0.8);

                    ZAN.DrawString(Color3ub.Red, item.CENGAO.ToString() + "m",
                        new Point2D(draw.DrawBox.X1 + 50, (above + zcgao) / 2 - 400, 0), 300, 0, 0, 0.8);
                }
            }
            catch (Exception e)
            {
                // On any exception CENS keeps only the levels added before the failure.
                MessageBox.Show("错误" + e.Message);
            }
        }
        void EndDraw(Drawing f)
        {
            // Only the first selection is handled; a ZuJinLineS draws dimensions for its JIN_B and
            // JIN_T against the CENS levels.
            if (drawing1.Selections == null || drawing1.Selections.Count == 0) return;
            if (drawing1.Selections[0] is ZuJinLineS)
            {
                ZuJinLineS o = drawing1.Selections[0] as ZuJinLineS;
                o.JIN_B.DrawChi(CENS);
                o.JIN_T.DrawChi(CENS);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is handed entirely to the drawing control, and base.OnPaint is not called.
            drawing1.DPaint();
            return;

        }
        //节点
        void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Passes the controls themselves, so the tool can read the joint type and length when
            // it is used.
            drawing1.Tool = new ConnectToolJT(comboBox_Jt_type, textBox_jt_len);

        }
        //放梁钢筋
        void toolStripButton1_Click(object sender, EventArgs e)//连接示图-放梁钢筋
        {
            // Passes the trimmed text as it is at click time, so later changes to the combos take
            // effect only after another click.
            drawing1.Tool = new ConnectToolGJ(comboBox_jbzj.Text.Trim(), comboBox_Jt_type.Text.Trim());
        }
        //忘沟
        void toolStripButton3_Click(object sender, EventArgs e)//连接示图-忘沟
        {
            drawing1.Tool = new ConnectToolWG(textBox_wangou_len);
        }

        //捕获点功能
        Cherry.CatchPt FindPointFunc(Box2D bx, Point2D pt)
        {
            // Snaps to a floor's bottom or top within 50 units. Inside a floor, the distance from
            // the nearer edge is rounded down to a multiple of 50. Example: floor 3000 to 6000
            // with Y 3173 gives cy 173, cc 150, snap 3150; Y 5920 is in the upper half, giving cy
            // 80, cc 50, snap 5950.
            List<Floor> floors = WallData.Engineering.GetAllFloors();
            if (floors.Count == 0) return null;

            foreach (Floor item in floors)
            {
                double sbz = item.SBGAO * 1000;
                double cenh = item.CENGAO * 1000;

                // The loop body runs once per floor, and every path inside it either returns or
                // moves on to the next floor.
                for (int i = 0; i < 1; i++)
                {

                    double zcgao = sbz + cenh;

                    if (Math.Abs(pt.Y - sbz) < 50)
                    {
                        CatchLatelyPoint c1 = new CatchLatelyPoint(new Point2D(pt.X, sbz, 0));
                        c1.Name = "锁定标高";
                        return c1;
                    }
                    if (Math.Abs(pt.Y - zcgao) < 50)
                    {
                        CatchLatelyPoint c1 = new CatchLatelyPoint(new Point2D(pt.X, zcgao, 0));
                        c1.Name = "锁定层顶标高";
                        return c1;
                    }
                    if (pt.Y > sbz && pt.Y < zcgao)
                    {
                        cenh = (sbz + zcgao) / 2;
                        if (pt.Y <= cenh)
                        {
                            double cy = pt.Y - sbz;
                            double cc = cy - cy % 50;
                            CatchLatelyPoint c1 = new CatchLatelyPoint(new Point2D(pt.X, sbz + cc, 0));
                            c1.Name = "吸附50间隔点:" + cc.ToString();
                            return c1;
                        }
                        else
                        {
                            double cy = zcgao - pt.Y;
                            double cc = cy - cy % 50;
                            CatchLatelyPoint c1 = new CatchLatelyPoint(new Point2D(pt.X, zcgao - cc, 0));
                            c1.Name = "吸附50间隔点:" + cc.ToString();
                            return c1;
                        }
                    }
                    sbz += cenh;
                }
            }
            // Below the first floor's bottom or above the last floor's top, Y is snapped in
            // 50-unit steps away from that level; otherwise null is returned.
            double bottom = floors[0].SBGAO * 1000;
            if (pt.Y < bottom)
            {
                double cy = bottom - pt.Y;
                double cc = cy - cy % 50;
                CatchLatelyPoint c1 = new CatchLatelyPoint(new Point2D(pt.X, bottom - cc, 0));
                c1.Name = "吸附50间隔点:" + cc.ToString();
                return c1;
            }
            bottom = (floors.Last().SBGAO + floors.Last().CENGAO) * 1000;
            if (pt.Y > bottom)
            {
                double cy = pt.Y - bottom;
                double cc = cy - cy % 50;
                CatchLatelyPoint c1 = new CatchLatelyPoint(new Point2D(pt.X, bottom + cc, 0));
                c1.Name = "吸附50间隔点:" + cc.ToString();
                return c1;
            }
            return null;
        }
        //图纸CAD
        void toolStripButton4_Click(object sender, EventArgs e)//连接示图-图纸CAD
        {
            // Export stops if the CAD connection fails, the drawing is empty, or no point is
            // picked.
            if (!ToCAD.Apption.Connect(true, true)) return;
            if (drawing1.Count == 0) return;
            double[] pt = ToCAD.Utility.GetPoint("选择布置范围左下角:");
            if (pt == null) return;

            // ZAN collects CAD data between StartData and EndData; the early return below still
            // calls EndData to close the collection.
            ZAN.StartData();

            ZAN.AddTextTypeData("GZCLRD", 200, "Times New Roman", "Times New Roman");

            // Only ZuJinLineS entities are used for the extents; other entity types are skipped.
            List<ZuJinLineS> bars = drawing1.ToList().OfType<ZuJinLineS>().ToList();
            if (bars.Count == 0)
            {
                ZAN.EndData();
                return;
            }
            double MinX = bars.Min(j => j.X);
            double MinY = bars.Min(j => j.Bottom);
            // Level lines run from 500 left of the leftmost bar to 1500 past the rightmost bar;
            // floor names sit 1200 left of it.
            double MaxX = bars.Max(j => j.X) + 1500;

            List<Floor> floors = WallData.Engineering.GetAllFloors();
            for (int i = 0; i < floors.Count; i++)
            {
                Floor item = floors[i];
                double sbz = item.SBGAO * 1000;
                double cenh = item.CENGAO * 1000;
                double zcgao = sbz + cenh;
                //CAD尺寸线

                DBLine dBLine_01 = new DBLine(MinX - 500, sbz, MaxX, sbz);
                dBLine_01.DrawShow(true);

                // VGL.Color3ub sets the colour used by the DrawShow calls that follow, so white is
                // restored after the red texts.
                VGL.Color3ub(Color3ub.Red);

                DBText dBText_01 = new DBText(item.Name,
                    new Point2D(MinX - 1200, (zcgao + sbz) / 2, 0), 250, 0, 1);
                dBText_01.DrawShow(true);

                DBText dBText_02 = new DBText(item.CENGAO.ToString() + "m",
                    new Point2D(MinX - 1200, (zcgao + sbz) / 2 - 300, 0), 200, 0, 1);
                dBText_02.DrawShow(true);

                VGL.Color3ub(Color3ub.White);

                if (i == floors.Count - 1)
                {
                    DBLine dBLine_02 = new DBLine(MinX - 500, zcgao, MaxX, zcgao);
                    dBLine_02.DrawShow(true);
                }
            }

            //生成数据
            List<ZuJinLineS> zjl = (from j in drawing1.ToList()
                                    where j is ZuJinLineS
                                    select j as ZuJinLineS).ToList();
            VGL.Color3ub(Color3ub.Gray);
            for (var i = 0; i < zjl.Count; i++)
            {
                // Uses the CENS levels from the most recent StaDraw.
                zjl[i].JIN_B.GetCADchi(CENS);
                zjl[i].JIN_T.GetCADchi(CENS);
            }

            foreach (Entity item in drawing1.ToList())
            {
                item.DrawShow(true);
            }

            // All collected data is inserted into the CAD document offset by the picked point.
            ToCAD.Document.AddEntityS(ZAN.DataS, pt[0], pt[1]);

            //清除数据
            ZAN.EndData();

        }

        void toolStripButton8_Click(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // Only a real click toggles the flag; image 1 marks it as applied and image 0 as
                // not applied.
                WallData.xtSetting.applyLJ = !WallData.xtSetting.applyLJ;
            }
            if (WallData.xtSetting.applyLJ)
            {
                button_yingyong.Image = imageList1.Images[1];
            }
            else button_yingyong.Image = imageList1.Images[0];
            return;
        }

        void toolStripButton5_Click(object sender, EventArgs e)
        {
            drawing1.Tool = new 复制图();
        }

        private void ConnectForm_FormClosing(object sender, FormClosingEventArgs e)//连接示图-关闭
        {
            // Replaces the stored list with the current entities. Each entity's GL display list is
            // freed and its selection and Document are cleared, so Load can add it to the drawing
            // again.
            WallData.Engineering.LianJie = new List<Entity>();
            foreach (var ent in drawing1.ToList())
            {
                VGL.glDeleteLists(ent.DrawID, 1);
                ent.isSelected = false;
                ent.Document = null;
                WallData.Engineering.LianJie.Add(ent);
            }
            base.Dispose();
            return;
        }
    }
}
