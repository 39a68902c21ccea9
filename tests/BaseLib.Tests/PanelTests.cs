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
    /// <summary>BaseLib's panels and tools, reached from the main window as Program.Main makes it, with
    /// BaseLib.dll loaded from DLL/EditDll.dat.</summary>
    public class PanelTests
    {
        // A 200 wide wall drawn as its two faces, 5000 long.
        static SnowDraw WallDrawing() => NewDrawing(Line(0, 0, 5000, 0), Line(0, 200, 5000, 200));

        // 水平筋 along the wall's axis.
        static WallGrap HorizontalBars(WallGrapControl w)
        {
            w.button1_Click(null, null); Pump(300);
            Click(0, 100); Click(5000, 100); Click(0, 0, MouseButtons.Right);
            Until(() => All<WallGrap>().Count > 0);
            Click(0, 0, MouseButtons.Right);
            return All<WallGrap>().Single();
        }

        // A right click on a property grid's row (the grid is the menu's source), then the menu item.
        static void Menu(PropertyGrid grid, string property, string text)
        {
            GridItem root = (GridItem)typeof(PropertyGrid).GetProperty("RootGridItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid);
            Func<GridItem, GridItem> find = null;
            find = g => g.PropertyDescriptor != null && g.PropertyDescriptor.Name == property ? g : g.GridItems.Cast<GridItem>().Select(find).FirstOrDefault(x => x != null);
            grid.SelectedGridItem = find(root);
            ContextMenuStrip menu = grid.ContextMenuStrip;
            typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { grid });
            menu.Show(grid, new System.Drawing.Point(10, 10));
            Pump(100);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
            Pump(300);
        }

        [Fact]
        public void PanelsShowInTheMainWindow()
        {
            MForm f = Main;
            string[] items = Find<XPanel.PushPanelItem>(f).Select(i => i.Text).ToArray();
            Assert.Contains("自由画", items);
            Assert.Contains("钢筋修改", items);
            Assert.Contains("墙计算", items);
            Assert.Contains("平板配筋", items);
            Ribbon ribbon = Find<Ribbon>(f).Single();
            Assert.Contains(ribbon.Tabs, t => t.Text == "分布筋" && t.Panels.Count > 0);
        }

        // 自由画: a C18@200 bar from two points (50 cover each end), six bars over the 1000 picked (50 start distance each side).
        [Fact]
        public void FreeDrawPlacesABarBetweenTwoPoints()
        {
            NewDrawing(new AcPolyline2D(new[] { new Point2d(0, 0), new Point2d(3000, 0), new Point2d(3000, 1000), new Point2d(0, 1000) }));
            Panel<FreeDrawControl>().OK_Button_Click(null, null); Pump(300);
            Click(0, 0); Click(3000, 0); Click(0, 0); Click(0, 1000);
            Until(() => All<SteelLine>().Count > 0);
            SteelLine l = All<SteelLine>().Single();
            Assert.Equal(2900, (l.EndPoint - l.StartPoint).Length(), 0);
            Assert.Equal(6, l.SL);
        }

        // 自由画's 异形板: C18@200 bars between a straight and a slanted slab edge, laid over a picked 1000
        // less the 50 start distance at each end.
        [Fact]
        public void FreeDrawBarsAnIrregularSlab()
        {
            NewDrawing(Line(0, 0, 0, 3000), Line(3000, 0, 4000, 1000));
            Panel<FreeDrawControl>().button1_Click(null, null); Pump(300);
            Click(4100, 3100); Click(-100, -100); Click(0, 0, MouseButtons.Right);
            Click(1000, 0); Click(1000, 1000);
            Until(() => All<SpecialLine>().Count > 0);
            List<object> rows = new List<object>();
            All<SpecialLine>().Single().GetLiaoBiao(rows);
            Assert.Equal(5, ((JianTu)rows[0]).SL);
        }

        // 自由画's 线变筋: a picked line becomes a C18 bar in its place.
        [Fact]
        public void FreeDrawTurnsALineIntoABar()
        {
            NewDrawing(Line(0, 0, 3000, 0), Line(0, 2000, 100, 2000));
            Panel<FreeDrawControl>().button2_Click(null, null); Pump(300);
            Click(1500, 0); Click(0, 0, MouseButtons.Right);
            Until(() => All<SteelLine>().Count > 0);
            SteelLine bar = All<SteelLine>().Single();
            Assert.Equal("C18", bar.JBZJ.ToString().Substring(bar.JBZJ.ToString().IndexOf('C')));
            Assert.Single(All<AcLine2D>());
        }

        // 钢筋修改: a bar drawn for it gets the next number of "A1+" by a pick, then is broken in two at a point.
        [Fact]
        public void BarNumberedAndBrokenFromTheEditPanel()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            NewDrawing(bar, Line(0, -500, 3000, 500));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.BHao = "A1+";
            x.修改编号_Click(null, null); Pump(300);
            Click(1000, 0); Click(0, 0, MouseButtons.Right);
            Until(() => bar.NumString == "A1");
            Assert.Equal("A1", bar.NumString);
            Assert.Equal("A2+", x.Setup.BHao);

            x.button3_Click(null, null); Pump(300);
            Click(1000, 0);
            Until(() => All<SteelLine>().Count == 2);
            Assert.Equal(new[] { 1000.0, 2000.0 }, All<SteelLine>().Select(l => Math.Round((l.EndPoint - l.StartPoint).Length() / 100) * 100).OrderBy(v => v));
        }

        // 钢筋修改: 修改直径或数量 (5C16) on a picked bar, 反向钢筋 swaps its ends, 炸开钢筋 splits its count into a
        // reversed copy placed at a picked point.
        [Fact]
        public void BarRespecifiedReversedAndSplit()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            NewDrawing(bar, Line(0, -500, 3000, 1500));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.ZJ = "5C16";
            x.修改直径数量_Click(null, null); Pump(300);
            Click(1000, 0); Click(0, 0, MouseButtons.Right);
            Until(() => bar.JBZJ.SL == 5);
            Assert.Equal("5C16", bar.JBZJ.ToString());
            Click(0, 0, MouseButtons.Right);

            x.button2_Click(null, null); Pump(300);
            Click(1000, 0); Click(0, 0, MouseButtons.Right);
            Until(() => bar.StartPoint.X > 1500);
            Assert.Equal(3000, bar.StartPoint.X, 0);

            x.button1_Click(null, null); Pump(300);
            Click(1000, 0); Click(1000, 1000); Click(0, 0, MouseButtons.Right);
            Until(() => All<SteelLine>().Count == 2);
            Assert.Equal(new[] { 2, 3 }, All<SteelLine>().Select(l => l.JBZJ.SL).OrderBy(n => n));
        }

        // 钢筋修改: 修改弯钩 gives the end inside a crossing window the hook set in the panel, the other end none.
        [Fact]
        public void BarEndGetsTheHookOfThePanel()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            NewDrawing(bar, Line(0, -500, 3000, 1500));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.LEnd = SteelEnd.NewEnd("2,1,45,700,0,200,0");
            x.修改弯钩_Click(null, null); Pump(300);
            Click(3100, 100); Click(2900, -100);
            Until(() => bar.REnd != null);
            Assert.Equal(x.Setup.LEnd.GetString(), bar.REnd.GetString());
            Assert.Null(bar.LEnd);
            Click(0, 0, MouseButtons.Right);
        }

        // 钢筋修改: 放置接头 (the grid row's menu) puts a lap joint of the panel's length where the bar is picked.
        [Fact]
        public void BarGetsAJointWhereItIsPicked()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            NewDrawing(bar, Line(0, -500, 3000, 1500));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.JeTou = ChineJointType.搭接;
            x.Setup.JeTouLong = "500";
            x.放接头_Click(null, null); Pump(300);
            Click(1000, 0);
            Until(() => bar.JeTouCount == 1);
            Assert.Equal(1, bar.JeTouCount);
        }

        // 钢筋修改: 重算 with its prompt's default (原材) recuts a picked 20000 bar at the bar's own 9000 stock
        // length: splices 8750 from the start and 8500 after it (half the 500 lap each side).
        [Fact]
        public void RecutAtTheBarsOwnStockLength()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(20000, 0)) { YuanCai = 9000 };
            NewDrawing(bar);
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.JeTou = ChineJointType.搭接;
            x.Setup.JeTouLong = "500";
            x.重算接头_Click(null, null); Pump(300);
            Click(0, 0, MouseButtons.Right); Pump(300);
            Click(5000, 0); Click(0, 0, MouseButtons.Right); Pump(300);
            Click(0, 0, MouseButtons.Right);
            Until(() => bar.JeTouCount > 0);
            Assert.Equal(new[] { 8750.0, 8500.0 }, Enumerable.Range(0, bar.JeTouCount).Select(i => bar.GetJeTou(i).X));
        }

        // 墙计算 opened with only 目录 and 图属性 open (the last panel's caption then lies above the status strip):
        // horizontal bars along a wall drawn as its two faces, vertical bars across it, then the wall schedule
        // button (shown clear of the panel's tabs, within the push panel and clear of the status strip) sends the
        // rows to the receiving program.
        [Fact]
        public void WallBarsPlacedAndScheduleReachesTheReceiver()
        {
            WallDrawing();
            foreach (XPanel.PushPanelItem i in Find<XPanel.PushPanelItem>(Main).Skip(2)) i.Expanded = false;
            Func<Control, System.Drawing.Rectangle> shown = c => c.RectangleToScreen(c.ClientRectangle);
            XPanel.PushPanelItem last = Find<XPanel.PushPanelItem>(Main).OrderBy(i => i.Top).Last();
            Assert.True(last.RectangleToScreen(new System.Drawing.Rectangle(0, 0, last.Width, 24)).Bottom <= shown(Field<StatusStrip>(Main, "statusStrip1")).Top);
            WallGrapControl w = Panel<WallGrapControl>();
            w.Setup.LijinTJE = "1200";
            HorizontalBars(w);
            w.button2_Click(null, null); Pump(300);
            Click(1000, 100); Click(4000, 100); Click(0, 0, MouseButtons.Right);
            Until(() => All<WallGrapPoint>().Count > 0);
            Assert.Single(All<WallGrapPoint>());

            var got = System.Threading.Tasks.Task.Run(() => CadPipePeer.PipePeer.ReceiveOne("JianTuP"));
            Button schedule = Find<Button>(w).Single(b => b.Text == "墙料表");
            Assert.True(shown(Find<XPanel.PushPanel>(Main).Single()).Contains(shown(schedule)));
            Assert.False(shown(schedule).IntersectsWith(shown(Find<TabControl>(w).Single())) || shown(schedule).IntersectsWith(shown(Field<StatusStrip>(Main, "statusStrip1"))));
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(schedule, new object[] { EventArgs.Empty });
            Pump(300);
            Click(5100, 300); Click(-100, -100); Click(0, 0, MouseButtons.Right);
            Assert.True(got.Wait(10000));
            string rows = CadPipePeer.PipePeer.Describe(got.Result);
            Assert.Contains("|0101|100;4900;100|C8|16|@200|", rows);
            Assert.Contains("|0000|1200|C8|32|立筋@200|", rows);
        }

        // AxillaForm, placed by the main window as its other [Snow] panels: 底筋 on a haunched slab drawn
        // as six lines each way (supports, haunches, middle) gives its bottom bars.
        [Fact]
        public void HaunchedSlabBarsFromTheirPanel()
        {
            List<Entity> ls = new List<Entity>();
            foreach (int v in new[] { 0, 300, 900, 3900, 4500, 4800 })
            {
                ls.Add(new AcLine2D(new Point2d(-200, v), new Point2d(5000, v)));
                ls.Add(new AcLine2D(new Point2d(v, -200), new Point2d(v, 5000)));
            }
            NewDrawing(ls.ToArray());
            Assert.Contains("加腋板底钢筋计算", Find<XPanel.PushPanelItem>(Main).Select(i => i.Text));
            Button bottom = Find<Button>(Panel<BaseUnit.平板筋.AxillaForm>()).Single(b => b.Text == "底筋");
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bottom, new object[] { EventArgs.Empty });
            Pump(300);
            Click(5100, 5100); Click(-300, -300); Click(0, 0, MouseButtons.Right);
            Until(() => All<SteelMLine>().Count > 0);
            Click(0, 0, MouseButtons.Right);
            Assert.NotEmpty(All<SteelMLine>());
        }

        // 分布筋 as its ribbon panel: picking 按板厚 in the mirrored spec box opens ScopeForm, whose row is
        // kept as the thickness lookup; the mirrored 点选布置's pick of a panel (four X points, two Y points)
        // puts a distribution-bar callout with the lookup's C8 on it.
        [Fact]
        public void DistributionBarRibbonPanelEditsItsLookupAndLabelsAPickedPanel()
        {
            NewDrawing(Line(0, 0, 3000, 0));
            RibbonItem[] items = Find<Ribbon>(Main).Single().Tabs.Single(t => t.Text == "分布筋").Panels.SelectMany(p => p.Items).ToArray();
            RibbonComboBox spec = items.OfType<RibbonComboBox>().Single(c => ((ComboBox)c.Tag).Items.Contains("按钢筋直径"));
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (o, e) =>
            {
                ScopeForm f = Application.OpenForms.OfType<ScopeForm>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                DataGridView g = Find<DataGridView>(f).Single();
                foreach (var c in new[] { Tuple.Create(0, "<=120"), Tuple.Create(1, "C8@200") })
                {
                    g.CurrentCell = g[c.Item1, 0];
                    g.BeginEdit(true);
                    g.EditingControl.Text = c.Item2;
                    g.EndEdit();
                }
                f.Close();
            };
            timer.Start();
            Delegate clicked = (Delegate)typeof(RibbonComboBox).GetField("DropDownItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spec);
            clicked.DynamicInvoke(spec, new RibbonItemEventArgs(spec.DropDownItems[1]));
            Assert.Equal(1, ((ComboBox)spec.Tag).SelectedIndex);
            Assert.Equal(new[] { "<=120\t" + ((Grand.JB_ZJ_JJ)"C8@200").ToString() }, ConfigKeeper.GetValues<string>("ZL/FenBuJin/SpecH", new string[0]));

            PanelPickedCalloutIsC8(items);
        }

        // 分布筋's 点选布置 picks a 3000 x 2000 panel (four X points, two Y points); its callout carries C8.
        static void PanelPickedCalloutIsC8(RibbonItem[] items)
        {
            items.OfType<RibbonButton>().Single(b => b.Text == "点选布置").PerformClick();
            Pump(300);
            Click(0, 0); Click(200, 0); Click(2800, 0); Click(3000, 0); Click(0, 0); Click(0, 2000); Click(0, 0, MouseButtons.Right);
            Until(() => All<SteelFenBu>().Count > 0);
            Click(0, 0, MouseButtons.Right);
            Assert.Matches("^\\d+C8-\\d+", All<SteelFenBu>().Single().Text2);
        }

        // 分布筋's ribbon spec box, on its fixed-spec entry, takes a typed C8@150 when the edit is left:
        // the callout 点选布置 puts on a picked panel carries it.
        [Fact]
        public void DistributionBarRibbonSpecTypedIsUsed()
        {
            NewDrawing(Line(0, 0, 3000, 0));
            RibbonItem[] items = Find<Ribbon>(Main).Single().Tabs.Single(t => t.Text == "分布筋").Panels.SelectMany(p => p.Items).ToArray();
            RibbonComboBox spec = items.OfType<RibbonComboBox>().Single(c => ((ComboBox)c.Tag).Items.Contains("按钢筋直径"));
            Delegate clicked = (Delegate)typeof(RibbonComboBox).GetField("DropDownItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spec);
            clicked.DynamicInvoke(spec, new RibbonItemEventArgs(spec.DropDownItems[0]));
            spec.TextBoxText = "C8@150";
            typeof(RibbonTextBox).GetMethod("OnTextBoxValidated", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(spec, new object[] { EventArgs.Empty });

            PanelPickedCalloutIsC8(items);
        }

        // 分布筋's 选择布置 run twice on a panel (four top bars boxed, one from each support) leaves one
        // callout: the second replaces the first, as 点选布置 does.
        [Fact]
        public void DistributionBarSelectionReplacesThePanelsCallout()
        {
            Func<double, double, double, double, SteelLine> bar = (x1, y1, x2, y2) => new SteelLine(new SL_2JB_2ZJ("10C10"), new Point2d(x1, y1), new Point2d(x2, y2));
            NewDrawing(Line(0, -500, 0, 4500), Line(6000, -500, 6000, 4500), Line(-500, 0, 6500, 0), Line(-500, 4000, 6500, 4000),
                bar(-200, 2000, 1200, 2000), bar(4800, 2000, 6200, 2000), bar(3000, -200, 3000, 1000), bar(3000, 3000, 3000, 4200));
            RibbonButton select = Find<Ribbon>(Main).Single().Tabs.Single(t => t.Text == "分布筋").Panels.SelectMany(p => p.Items).OfType<RibbonButton>().Single(b => b.Text == "选择布置");
            for (int i = 1; i <= 2; i++)
            {
                select.PerformClick();
                Pump(300);
                Click(6600, 4600); Click(-600, -600); Click(0, 0, MouseButtons.Right);
                Until(() => All<SteelFenBu>().Count >= i, 2000);
                Click(0, 0, MouseButtons.Right);
                Idle();
            }
            Assert.Single(All<SteelFenBu>());
        }

        // 墙计算's 修 改 (WallModifyForm: spec C10) on a picked wall, then 删除水平筋 on one of its bars (drawn
        // beside the wall, the first 800 above its axis).
        [Fact]
        public void WallBarsModifiedThenOneDeleted()
        {
            WallDrawing();
            WallGrapControl w = Panel<WallGrapControl>();
            WallGrap wall = HorizontalBars(w);
            Func<string[]> rows = () => { var o = new List<object>(); wall.GetLiaoBiao_1(o, true, 0); return o.Select(r => ((JianTu)r).JB.ToString()).ToArray(); };

            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (o, e) =>
            {
                WallModifyForm f = Application.OpenForms.OfType<WallModifyForm>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                Find<CheckBox>(f).Single(c => c.Text == "规格").Checked = true;
                Find<TextBox>(f).ElementAt(2).Text = "C10";
                Find<Button>(f).Single().PerformClick();
            };
            timer.Start();
            w.button5_Click(null, null); Pump(300);
            Click(5100, 300); Click(-100, -100); Click(0, 0, MouseButtons.Right);
            Until(() => rows().All(r => r == "C10"));
            Assert.Equal(new[] { "C10", "C10" }, rows());

            w.button3_Click(null, null); Pump(300);
            Click(2500, 800); Click(0, 0, MouseButtons.Right);
            Until(() => rows().Length == 1);
            Assert.Single(rows());
        }

        // 墙计算: the wall's end corner on its + side dragged 500 up turns the wall about its start corner
        // on that side; the bars (drawn beside it) turn with it, keeping their places measured along and across it.
        [Fact]
        public void WallCornerDraggedTurnsItsBarsWithIt()
        {
            WallDrawing();
            WallGrap wall = HorizontalBars(Panel<WallGrapControl>());
            Func<double[]> local = () =>
            {
                Point2d sp = Field<Point2d>(wall, "startPoint");
                Vector2d v = (Field<Point2d>(wall, "endPoint") - sp).Normal();
                return Field<List<SteelLine>>(wall, "steels").SelectMany(s => new[] { s.StartPoint, s.EndPoint })
                    .SelectMany(p => new[] { v * (p - sp), v.Rotate90() * (p - sp) }).ToArray();
            };
            double[] before = local();
            List<Grip> grips = new List<Grip>();
            wall.GetGripPoints(grips);
            wall.MoveGripPoints(grips.Single(g => g.Data is int i && i == 3), new Vector3d(0, 500, 0));
            Assert.All(before.Zip(local(), (a, b) => a - b), d => Assert.InRange(d, -1, 1));
        }

        // 匹配 from the property panel (its tool is handed over by 钢筋修改): the stock length shown for
        // one bar is copied onto a picked bar.
        [Fact]
        public void PropertyPanelMatchCopiesAValueOntoAPickedBar()
        {
            SteelLine a = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0)) { YuanCai = 6000 };
            SteelLine b = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 1000), new Point2d(3000, 1000)) { YuanCai = 9000 };
            NewDrawing(a, b);
            EntityPropertyControl panel = Find<EntityPropertyControl>(Main).Single();
            PropertyGrid grid = panel.PropertyGrid;
            grid.SelectedObject = a;
            Menu(grid, "YuanCai", "匹配");
            Pump(300);
            Click(1500, 1000); Click(0, 0, MouseButtons.Right);
            Until(() => b.YuanCai == 6000);
            Assert.Equal(6000, b.YuanCai);
        }

        // 匹配 of a distribution-bar callout's 角度 (49°) onto a picked callout gives it the same 49°.
        [Fact]
        public void PropertyPanelMatchCopiesACalloutAngle()
        {
            SteelFenBu a = new SteelFenBu(new Point2d(0, 0), 49 / 180.0 * Math.PI, "F1", "12C8-3500");
            SteelFenBu b = new SteelFenBu(new Point2d(0, 3000), 0, "F2", "10C8-2000");
            NewDrawing(a, b);
            PropertyGrid grid = Find<EntityPropertyControl>(Main).Single().PropertyGrid;
            grid.SelectedObject = a;
            Menu(grid, "Angle", "匹配");
            Click(-1500, 2500); Click(1500, 4500); Click(0, 0, MouseButtons.Right);
            Until(() => b.Angle != 0);
            Assert.Equal(49, b.Angle);
        }
    }
}
