using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BasePlate;
using BaseUnit;
using Grand;
using OfficeToolStrip;
using Snow;
using Xunit;
using static Rebar.Tests.MainProgram;

namespace BaseLib.Tests
{
    /// <summary>
    /// BaseUnit's slab, raft, section and component commands, run from the main window as
    /// Program.Main makes it (BaseLib listed in DLL/EditDll.dat), each on a new drawing made for it.
    /// </summary>
    public class ComponentTests
    {
        // A button of the 构件 panel on the 构 件 tab.
        static void Ribbon(string text)
        {
            Ribbon r = Find<Ribbon>(Main).Single();
            RibbonPanel p = r.Tabs.First(t => t.Text == "构 件").Panels.First(x => x.Text == "构件");
            p.Items.OfType<RibbonButton>().First(b => b.Text == text).PerformClick();
            Pump(200);
        }

        // A button of the 平板配筋 panel in the main window.
        static void Slab(string text)
        {
            Find<Button>(Panel<PinBanJinControl>()).First(b => b.Text == text).PerformClick();
            Pump(200);
        }

        // Picks by a window from (x1,y1) to (x2,y2), then ends the selection.
        static void Window(double x1, double y1, double x2, double y2)
        {
            Click(x1, y1); Click(x2, y2); RightClick();
        }

        // A 6000 by 4000 slab bounded by four support lines.
        static Entity[] Box() { return new Entity[] { Line(0, 0, 6000, 0), Line(6000, 0, 6000, 4000), Line(6000, 4000, 0, 4000), Line(0, 4000, 0, 0) }; }

        // Presses OK on the next window of type T once it shows.
        static void ConfirmNext<T>(Action shown = null) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                if (shown != null) shown();
                f.DialogResult = DialogResult.OK;
            };
            timer.Start();
        }

        [Fact]
        public void SlabBottomBarsOneWayBetweenSupports()
        {
            NewDrawing(Line(0, 0, 6000, 0), Line(0, 4000, 6000, 4000));
            Slab("单向底筋");
            Window(-100, 4100, 6100, -100);
            Click(1000, 2000); Click(5000, 2000);
            RightClick();
            Idle();
            BaseLib.SpecialLine bar = Assert.Single(All<BaseLib.SpecialLine>());
            // The panel's 直径间距 C8@200, across the 4000 picked less the 50 起步距.
            Assert.Equal("C8@200", bar.JBZJ.ToString());
            List<object> rows = new List<object>();
            bar.GetLiaoBiao(rows);
            Assert.Equal(20, ((BaseLib.JianTu)rows[0]).SL);
        }

        [Fact]
        public void SlabBottomBarsBothWaysInBox()
        {
            NewDrawing(Box());
            Slab("L形底筋");
            Window(-100, 4100, 6100, -100);
            RightClick();
            Idle();
            Assert.True(All<BaseLib.SteelLine>().Count >= 2);
        }

        // L形底筋 with two specs in 直径间距 (typed C8@200C10@150): the bars along X take the first, those
        // along Y the second.
        [Fact]
        public void SlabBottomBarsBothWaysTakeTheirOwnSpecs()
        {
            NewDrawing(Box());
            object setting = Find<PropertyGrid>(Panel<PinBanJinControl>()).Single().SelectedObject;
            setting.GetType().GetProperty("JJB").SetValue(setting, "C8@200C10@150");
            try
            {
                Slab("L形底筋");
                Window(-100, 4100, 6100, -100);
                RightClick();
                Idle();
            }
            finally { setting.GetType().GetProperty("JJB").SetValue(setting, "C8@200"); }
            BaseLib.SteelLine y = All<BaseLib.SteelLine>().Single(l => Math.Abs(l.StartPoint.X - l.EndPoint.X) < 1);
            Assert.Equal("C10", y.JBZJ.ToString().Substring(y.JBZJ.ToString().IndexOf('C')));
            Assert.Equal("@150", y.BZstring);
        }

        // 底筋取整 100, then 盖筋取整 1 (top bars not rounded): the bottom bars still come out in whole
        // hundreds.
        [Fact]
        public void SlabBottomBarsKeepTheirRoundingWhenTopBarRoundingIsSet()
        {
            NewDrawing(Box());
            object setting = Find<PropertyGrid>(Panel<PinBanJinControl>()).Single().SelectedObject;
            setting.GetType().GetProperty("底筋取整").SetValue(setting, 100);
            setting.GetType().GetProperty("盖筋取整").SetValue(setting, 1);
            try
            {
                Slab("L形底筋");
                Window(-100, 4100, 6100, -100);
                RightClick();
                Idle();
            }
            finally { setting.GetType().GetProperty("底筋取整").SetValue(setting, 1); }
            Assert.All(All<BaseLib.SteelLine>(), l => Assert.Equal(0, Math.Round((l.EndPoint - l.StartPoint).Length()) % 100));
        }

        [Fact]
        public void SlabTopBarsOnSupportGrid()
        {
            NewDrawing(Box());
            Slab("双向盖筋");
            Window(-100, 4100, 6100, -100);
            RightClick();
            Idle();
            Assert.NotEmpty(All<BaseLib.SteelLine>());
        }

        [Fact]
        public void SlabTopBarOverBeam()
        {
            NewDrawing(Line(0, 0, 6000, 0), Line(0, 300, 6000, 300));
            Slab("盖筋");
            Window(-100, 400, 6100, -100);
            Click(1000, 150); Click(5000, 150);
            RightClick();
            Idle();
            Assert.NotEmpty(All<BaseLib.SteelLine>());
        }

        // 盖筋 over a beam labelled K1, with K1 in 盖筋编号转换 as C10@150,1,1500 (规格,方式,长度): the bar
        // takes the row's spec.
        [Fact]
        public void SlabTopBarTakesTheSpecOfItsMark()
        {
            NewDrawing(Line(0, 0, 6000, 0), Line(0, 300, 6000, 300), new AcText("K1", new Point3d(3000, 700, 0), 250));
            object setting = Find<PropertyGrid>(Panel<PinBanJinControl>()).Single().SelectedObject;
            setting.GetType().GetProperty("盖筋编号").SetValue(setting, new FuHaoList("K1\tC10@150,1,1500"));
            try
            {
                Slab("盖筋");
                Window(-100, 1000, 6100, -100);
                Click(1000, 150); Click(5000, 150);
                RightClick();
                Idle();
            }
            finally { setting.GetType().GetProperty("盖筋编号").SetValue(setting, new FuHaoList("")); }
            BaseLib.SteelLine bar = All<BaseLib.SteelLine>().Single();
            Assert.Equal("C10", bar.JBZJ.ToString().Substring(bar.JBZJ.ToString().IndexOf('C')));
            Assert.Equal("@150", bar.BZstring);
        }

        [Fact]
        public void SlabDistributionBarsBetweenTopBars()
        {
            NewDrawing(Box());
            Slab("分布筋");
            // The ends of the top bars from the left and right supports, then from the bottom and top ones.
            Click(0, 2000); Click(1200, 2000); Click(4800, 2000); Click(6000, 2000);
            Click(3000, 0); Click(3000, 1000); Click(3000, 3000); Click(3000, 4000);
            RightClick();
            Idle();
            Assert.Single(All<BaseLib.SteelFenBu>());
        }

        [Fact]
        public void SlabTopBarComputedFromBeamAndLabels()
        {
            NewDrawing(Line(0, 0, 6000, 0), Line(0, 300, 6000, 300),
                new AcText("C10@150", new Point3d(3000, 700, 0), 250), new AcText("1500", new Point3d(3000, -600, 0), 250));
            Slab("自动计算");
            Window(-100, 1100, 6100, -1000);
            Click(1000, 150); Click(5000, 150);
            RightClick();
            Idle();
            Assert.NotEmpty(All<BaseLib.SteelLine>());
        }

        [Fact]
        public void RaftNetInsideDrawnBoundary()
        {
            NewDrawing(Box());
            Slab("筏板网");
            Click(0, 0); Click(6000, 0); Click(6000, 4000); Click(0, 4000);
            RightClick();
            Idle();
            Assert.NotEmpty(All<FaBanLine>());
            // The net's lines grouped into bars.
            Slab("筏板成筋");
            Window(-100, 4100, 6100, -100);
            Idle();
            Assert.Empty(All<FaBanLine>());
            Assert.NotEmpty(All<BaseLib.SteelLine>());
        }

        // 筏板延伸 with 100 typed at its prompt lengthens the net's lines crossed by the picked line at the end nearer it.
        [Fact]
        public void RaftLinesExtendedByTypedLength()
        {
            NewDrawing(Box());
            Slab("筏板网");
            Click(0, 0); Click(6000, 0); Click(6000, 4000); Click(0, 4000);
            RightClick();
            Idle();
            double low = All<FaBanLine>().Min(l => l.StartPoint().Y);
            Slab("筏板延伸");
            Type("100");
            Call(Draw, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Pump(300);
            Click(-100, 1000); Click(6100, 1000);
            Idle();
            Assert.Equal(low - 100, All<FaBanLine>().Min(l => l.StartPoint().Y), 0);
        }

        [Fact]
        public void SectionTemplateDrawnAlongCentreLine()
        {
            NewDrawing();
            Ribbon("剖面框");
            Click(0, 0); Click(600, 0); Click(600, 400); Click(0, 400);
            RightClick();
            Idle();
            Ribbon("剖面模板");
            Window(-100, 500, 700, -100);
            Click(300, 200);
            Idle();
            Ribbon("模板剖面");
            Click(0, 3000); Click(5000, 3000);
            RightClick();
            Idle();
            Assert.Single(All<CrossObject>());
        }

        // 剖面框 keeps each picked corner in order (the prompt's jig moves the frame's last point with the cursor).
        [Fact]
        public void SectionFrameKeepsEachPickedCorner()
        {
            NewDrawing();
            Ribbon("剖面框");
            Click(0, 0); Click(600, 0); Click(600, 400); Click(0, 400);
            RightClick();
            Idle();
            CrossFrame frame = Assert.Single(All<CrossFrame>());
            Assert.Equal(new[] { "0,0", "600,0", "600,400", "0,400" }, frame.Points.Select(p => Math.Round(p.X / 100) * 100 + "," + Math.Round(p.Y / 100) * 100));
        }

        // 剖面点筋 puts a dot of the default spec, C8.
        [Fact]
        public void SectionDotPlacedAtPickedPoint()
        {
            NewDrawing();
            Ribbon("剖面点筋");
            Click(100, 100);
            RightClick();
            Idle();
            CrossSteelPoint dot = Assert.Single(All<CrossSteelPoint>());
            Assert.Equal("C8", dot.JBZJ.ToString());
        }

        [Fact]
        public void PileCapPlacedAtPickedPoint()
        {
            NewDrawing();
            Ribbon("三桩承台A");
            Click(1000, 2000);
            Idle();
            Assert.Single(All<Equilateral_A>());
        }

        // A pile cap whose distribution bars were cleared (text that is no spec) is saved and loaded back:
        // its schedule, asked before any drawing, has the same rows, without distribution bars.
        [Fact]
        public void PileCapLoadedBackSchedulesAsSaved()
        {
            Equilateral_B cap = new Equilateral_B();
            Assert.True(cap.ReceiveInput("无", 8));
            Snow.SnowFile f = new Snow.SnowFile();
            cap.WriteFiele(f);
            f.Position = 0;
            Equilateral_B r = new Equilateral_B();
            r.ReadFiele(f);
            Assert.Equal(cap.WriteSheet(), r.WriteSheet());
        }

        [Fact]
        public void ColumnCapPlacedAndShownIn3D()
        {
            NewDrawing();
            Ribbon("柱帽");
            Click(0, 0);
            Idle();
            Assert.Single(All<PillarHat_1>());
            // Picked by a window, then double-clicked: its 3-D view opens.
            Draw.ShowAll();
            Click(-100000, 100000); Click(100000, -100000);
            bool shown = false;
            ConfirmNext<Show3DForm>(() => shown = true);
            System.Drawing.Point p = Draw.FormPoint(new Point3d(0, 0, 0));
            Call(Draw, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
            Assert.True(shown);
        }

        [Fact]
        public void PierPlacedAtPickedPoint()
        {
            NewDrawing();
            Ribbon("柱墩");
            Click(1000, 2000);
            Idle();
            Assert.Single(All<ColumnPier_1>());
        }

        [Fact]
        public void SumpPitAndItsSolid()
        {
            NewDrawing();
            Ribbon("集水坑");
            Click(0, 0); Click(2000, 1500);
            Idle();
            Assert.Single(All<Puddle>());
            Ribbon("集水坑三维");
            Window(-2000, 3500, 4000, -2000);
            Idle();
            Assert.Single(All<PuddleSolid>());
        }

        // A box standing on another and rising 500 above it: the union keeps the part above, up to its top.
        [Fact]
        public void SolidUnionKeepsThePartAboveTheOther()
        {
            Solid3d low = Solid3d.CreateCube(new Point3d(0, 0, 0), 1000, 1000, 1000);
            Solid3d high = Solid3d.CreateCube(new Point3d(250, 250, 500), 500, 500, 1000);
            Assert.Equal(1500, Solid3d.Union(low, high).Bound.Z2, 6);
        }

        [Fact]
        public void StirrupRunWithItsSettings()
        {
            NewDrawing();
            ConfirmNext<HuaGuJingForm>();
            Ribbon("画箍筋");
            Click(0, 0); Click(6000, 0);
            Idle();
            Assert.Single(All<GuJinRoad>());
        }

        [Fact]
        public void StairPlacedAtPickedPoint()
        {
            NewDrawing();
            Ribbon("AT梯板");
            Click(1000, 2000);
            Idle();
            Assert.Single(All<StairsMember_AT>());
        }

        // A double click on the text drawn at (x,y), the new text typed over it, then a click away.
        static void EditText(double x, double y, string text)
        {
            Draw.ShowAll();
            Click(x, y);
            System.Drawing.Point p = Draw.FormPoint(new Point3d(x, y, 0));
            Call(Draw, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
            Type(text);
            Click(-20000, -20000);
        }

        // Characters typed on the drawing.
        internal static void Type(string text)
        {
            MethodInfo wndProc = typeof(SnowDraw).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (char c in text) wndProc.Invoke(Draw, new object[] { Message.Create(Draw.Handle, 0x102, (IntPtr)c, IntPtr.Zero) });
        }

        // ATb's 底筋 label (placed at 1000,2000, C14@150) edited to C12@100 gives the bottom bar that spec.
        [Fact]
        public void StairBottomBarSpecEditedOnItsLabel()
        {
            NewDrawing();
            Ribbon("ATb梯板");
            Click(1000, 2000);
            Idle();
            StairsMember_ATb stair = Assert.Single(All<StairsMember_ATb>());
            EditText(2750, 2490, "C12@100");
            Assert.Equal("C12@100", Field<BaseLib.JB_ZJ_JJ>(stair, "B_jj").ToString());
        }

        // CTb's landing width (placed at 1000,2000, 800 dimensioned under it) edited to 1000 widens the landing.
        [Fact]
        public void StairLandingWidthEditedOnItsDimension()
        {
            NewDrawing();
            Ribbon("CTb梯板");
            Click(1000, 2000);
            Idle();
            StairsMember_CTb stair = Assert.Single(All<StairsMember_CTb>());
            EditText(1400, 1770, "1000");
            Assert.Equal(1000, Field<int>(stair, "_tbw"));
        }

        // ATb's 锚固长度 (placed at 1000,2000, 35*d) edited to 40*d: the formula is taken with d as the bar's diameter.
        [Fact]
        public void StairAnchorageFormulaEditedOnItsText()
        {
            NewDrawing();
            Ribbon("ATb梯板");
            Click(1000, 2000);
            Idle();
            StairsMember_ATb stair = Assert.Single(All<StairsMember_ATb>());
            EditText(3030, 1290, "40*d");
            Assert.Equal("40*d", Field<string>(stair, "Lae"));
        }

        // ATb's schedule (placed at 1000,2000, 1500 wide less 20 cover each side, C14@150, extra bars C16):
        // the 11 bottom bars across are 9 底筋 and the 2 底加筋, and the bar shapes start at 0,0.
        [Fact]
        public void StairScheduleCountsBottomBarsOnceAndShapesStartAtZero()
        {
            NewDrawing();
            Ribbon("ATb梯板");
            Click(1000, 2000);
            Idle();
            List<object> rows = Assert.Single(All<StairsMember_ATb>()).WriteSheet();
            string[] head = (string[])((System.Collections.ArrayList)rows[0])[0];
            Assert.Equal("9", head[4]);
            foreach (int[] zc in rows.OfType<System.Collections.ArrayList>().Select(r => (int[])r[1]))
                for (int i = 0; i < zc.Length; i += 2) Assert.True(zc[i] >= 0 && zc[i + 1] <= 0);
        }
    }
}
