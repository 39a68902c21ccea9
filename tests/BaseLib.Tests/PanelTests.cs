using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BasePlate;
using BaseUnit;
using Grand;
using OfficeToolStrip;
using Rebar.Tests;
using Snow;
using Xunit;

namespace BaseLib.Tests
{
    /// <summary>BaseLib's panels and tools, reached from the main window as Program.Main makes it, with
    /// BaseLib.dll loaded from DLL/EditDll.dat.</summary>
    public class PanelTests
    {
        static IEnumerable<T> Find<T>(Control c) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                if (k is T) yield return (T)k;
                foreach (T t in Find<T>(k)) yield return t;
            }
        }

        // The panel of the push panel, as the main window placed it, opened as a click on its caption does.
        static T Panel<T>() where T : Control
        {
            T c = Find<T>(MainProgram.Start()).Single();
            XPanel.PushPanelItem item = Find<XPanel.PushPanelItem>(MainProgram.Start()).Single(i => Find<T>(i).Contains(c));
            if (!item.Expanded) { item.Expanded = true; Pump(100); }
            return c;
        }

        // A new drawing from the catalogue, opened in the drawing area and given the entities.
        static SnowDraw NewDrawing(params Entity[] es)
        {
            FileCatalog catalog = Find<FileCatalog>(MainProgram.Start()).Single();
            TreeView tree = Find<TreeView>(catalog).Single();
            catalog.AddDrawing("添加新图纸", null);
            TreeNode node = tree.Nodes[tree.Nodes.Count - 1];
            typeof(FileCatalog).GetMethod("treeView1_AfterSelect", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(TreeNodeMouseClickEventArgs) }, null)
                .Invoke(catalog, new object[] { tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
            Pump(100);
            SnowDraw d = (SnowDraw)SnowAttribute.Command("GetSnowDraw", null);
            foreach (Entity e in es) d.AddEntity(e);
            d.ShowAll();
            return d;
        }

        static void Click(SnowDraw d, double x, double y, MouseButtons b = MouseButtons.Left)
        {
            System.Drawing.Point p = d.FormPoint(new Point3d(x, y, 0));
            Mouse(d, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Mouse(d, "OnMouseDown", new MouseEventArgs(b, 1, p.X, p.Y, 0));
            Pump(200);
        }

        static void Mouse(SnowDraw d, string m, MouseEventArgs e) =>
            typeof(SnowDraw).GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(d, new object[] { e });

        static List<T> All<T>(SnowDraw d) { var l = new List<T>(); d.ForEach(e => { if (e is T t) l.Add(t); }); return l; }

        static void Until(Func<bool> done, int ms = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) Pump(50);
        }

        static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        // A 200 wide wall drawn as its two faces, 5000 long.
        static SnowDraw WallDrawing() => NewDrawing(new AcLine2D(new Point2d(0, 0), new Point2d(5000, 0)), new AcLine2D(new Point2d(0, 200), new Point2d(5000, 200)));

        // 水平筋 along the wall's axis.
        static WallGrap HorizontalBars(SnowDraw d, WallGrapControl w)
        {
            w.button1_Click(null, null); Pump(300);
            Click(d, 0, 100); Click(d, 5000, 100); Click(d, 0, 0, MouseButtons.Right);
            Until(() => All<WallGrap>(d).Count > 0);
            Click(d, 0, 0, MouseButtons.Right);
            return All<WallGrap>(d).Single();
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
            MForm f = MainProgram.Start();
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
            SnowDraw d = NewDrawing(new AcPolyline2D(new[] { new Point2d(0, 0), new Point2d(3000, 0), new Point2d(3000, 1000), new Point2d(0, 1000) }));
            Panel<FreeDrawControl>().OK_Button_Click(null, null); Pump(300);
            Click(d, 0, 0); Click(d, 3000, 0); Click(d, 0, 0); Click(d, 0, 1000);
            Until(() => All<SteelLine>(d).Count > 0);
            SteelLine l = All<SteelLine>(d).Single();
            Assert.Equal(2900, (l.EndPoint - l.StartPoint).Length(), 0);
            Assert.Equal(6, l.SL);
        }

        // 自由画's 异形板: C18@200 bars between a straight and a slanted slab edge, laid over a picked 1000
        // less the 50 start distance at each end.
        [Fact]
        public void FreeDrawBarsAnIrregularSlab()
        {
            SnowDraw d = NewDrawing(new AcLine2D(new Point2d(0, 0), new Point2d(0, 3000)), new AcLine2D(new Point2d(3000, 0), new Point2d(4000, 1000)));
            Panel<FreeDrawControl>().button1_Click(null, null); Pump(300);
            Click(d, 4100, 3100); Click(d, -100, -100); Click(d, 0, 0, MouseButtons.Right);
            Click(d, 1000, 0); Click(d, 1000, 1000);
            Until(() => All<SpecialLine>(d).Count > 0);
            List<object> rows = new List<object>();
            All<SpecialLine>(d).Single().GetLiaoBiao(rows);
            Assert.Equal(5, ((JianTu)rows[0]).SL);
        }

        // 自由画's 线变筋: a picked line becomes a C18 bar in its place.
        [Fact]
        public void FreeDrawTurnsALineIntoABar()
        {
            SnowDraw d = NewDrawing(new AcLine2D(new Point2d(0, 0), new Point2d(3000, 0)), new AcLine2D(new Point2d(0, 2000), new Point2d(100, 2000)));
            Panel<FreeDrawControl>().button2_Click(null, null); Pump(300);
            Click(d, 1500, 0); Click(d, 0, 0, MouseButtons.Right);
            Until(() => All<SteelLine>(d).Count > 0);
            SteelLine bar = All<SteelLine>(d).Single();
            Assert.Equal("C18", bar.JBZJ.ToString().Substring(bar.JBZJ.ToString().IndexOf('C')));
            Assert.Single(All<AcLine2D>(d));
        }

        // 钢筋修改: a bar drawn for it gets the next number of "A1+" by a pick, then is broken in two at a point.
        [Fact]
        public void BarNumberedAndBrokenFromTheEditPanel()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            SnowDraw d = NewDrawing(bar, new AcLine2D(new Point2d(0, -500), new Point2d(3000, 500)));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.BHao = "A1+";
            x.修改编号_Click(null, null); Pump(300);
            Click(d, 1000, 0); Click(d, 0, 0, MouseButtons.Right);
            Until(() => bar.NumString == "A1");
            Assert.Equal("A1", bar.NumString);
            Assert.Equal("A2+", x.Setup.BHao);

            x.button3_Click(null, null); Pump(300);
            Click(d, 1000, 0);
            Until(() => All<SteelLine>(d).Count == 2);
            Assert.Equal(new[] { 1000.0, 2000.0 }, All<SteelLine>(d).Select(l => Math.Round((l.EndPoint - l.StartPoint).Length() / 100) * 100).OrderBy(v => v));
        }

        // 钢筋修改: 修改直径或数量 (5C16) on a picked bar, 反向钢筋 swaps its ends, 炸开钢筋 splits its count into a
        // reversed copy placed at a picked point.
        [Fact]
        public void BarRespecifiedReversedAndSplit()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            SnowDraw d = NewDrawing(bar, new AcLine2D(new Point2d(0, -500), new Point2d(3000, 1500)));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.ZJ = "5C16";
            x.修改直径数量_Click(null, null); Pump(300);
            Click(d, 1000, 0); Click(d, 0, 0, MouseButtons.Right);
            Until(() => bar.JBZJ.SL == 5);
            Assert.Equal("5C16", bar.JBZJ.ToString());
            Click(d, 0, 0, MouseButtons.Right);

            x.button2_Click(null, null); Pump(300);
            Click(d, 1000, 0); Click(d, 0, 0, MouseButtons.Right);
            Until(() => bar.StartPoint.X > 1500);
            Assert.Equal(3000, bar.StartPoint.X, 0);

            x.button1_Click(null, null); Pump(300);
            Click(d, 1000, 0); Click(d, 1000, 1000); Click(d, 0, 0, MouseButtons.Right);
            Until(() => All<SteelLine>(d).Count == 2);
            Assert.Equal(new[] { 2, 3 }, All<SteelLine>(d).Select(l => l.JBZJ.SL).OrderBy(n => n));
        }

        // 钢筋修改: 修改弯钩 gives the end inside a crossing window the hook set in the panel, the other end none.
        [Fact]
        public void BarEndGetsTheHookOfThePanel()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            SnowDraw d = NewDrawing(bar, new AcLine2D(new Point2d(0, -500), new Point2d(3000, 1500)));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.LEnd = SteelEnd.NewEnd("2,1,45,700,0,200,0");
            x.修改弯钩_Click(null, null); Pump(300);
            Click(d, 3100, 100); Click(d, 2900, -100);
            Until(() => bar.REnd != null);
            Assert.Equal(x.Setup.LEnd.GetString(), bar.REnd.GetString());
            Assert.Null(bar.LEnd);
            Click(d, 0, 0, MouseButtons.Right);
        }

        // 钢筋修改: 放置接头 (the grid row's menu) puts a lap joint of the panel's length where the bar is picked.
        [Fact]
        public void BarGetsAJointWhereItIsPicked()
        {
            SteelLine bar = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0));
            SnowDraw d = NewDrawing(bar, new AcLine2D(new Point2d(0, -500), new Point2d(3000, 1500)));
            XuGaiControl x = Panel<XuGaiControl>();
            x.Setup.JeTou = ChineJointType.搭接;
            x.Setup.JeTouLong = "500";
            x.放接头_Click(null, null); Pump(300);
            Click(d, 1000, 0);
            Until(() => bar.JeTouCount == 1);
            Assert.Equal(1, bar.JeTouCount);
        }

        // 墙计算: horizontal bars along a wall drawn as its two faces, vertical bars across it, then the
        // wall schedule button sends the rows to the receiving program.
        [Fact]
        public void WallBarsPlacedAndScheduleReachesTheReceiver()
        {
            SnowDraw d = WallDrawing();
            WallGrapControl w = Panel<WallGrapControl>();
            w.Setup.LijinTJE = "1200";
            HorizontalBars(d, w);
            w.button2_Click(null, null); Pump(300);
            Click(d, 1000, 100); Click(d, 4000, 100); Click(d, 0, 0, MouseButtons.Right);
            Until(() => All<WallGrapPoint>(d).Count > 0);
            Assert.Single(All<WallGrapPoint>(d));

            var got = System.Threading.Tasks.Task.Run(() => ScheduleReceiver.Receiver.ReceiveOne("JianTuP"));
            Button schedule = Find<Button>(w).Single(b => b.Text == "墙料表");
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(schedule, new object[] { EventArgs.Empty });
            Pump(300);
            Click(d, 5100, 300); Click(d, -100, -100); Click(d, 0, 0, MouseButtons.Right);
            Assert.True(got.Wait(10000));
            string rows = ScheduleReceiver.Receiver.Describe(got.Result);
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
            SnowDraw d = NewDrawing(ls.ToArray());
            Assert.Contains("加腋板底钢筋计算", Find<XPanel.PushPanelItem>(MainProgram.Start()).Select(i => i.Text));
            Button bottom = Find<Button>(Panel<BaseUnit.平板筋.AxillaForm>()).Single(b => b.Text == "底筋");
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bottom, new object[] { EventArgs.Empty });
            Pump(300);
            Click(d, 5100, 5100); Click(d, -300, -300); Click(d, 0, 0, MouseButtons.Right);
            Until(() => All<SteelMLine>(d).Count > 0);
            Click(d, 0, 0, MouseButtons.Right);
            Assert.NotEmpty(All<SteelMLine>(d));
        }

        // 分布筋 as its ribbon panel: picking 按板厚 in the mirrored spec box opens ScopeForm, whose row is
        // kept as the thickness lookup; the mirrored 点选布置 starts the control's pick on the drawing.
        [Fact]
        public void DistributionBarRibbonPanelEditsItsLookupAndStartsItsPick()
        {
            SnowDraw d = NewDrawing(new AcLine2D(new Point2d(0, 0), new Point2d(3000, 0)));
            RibbonItem[] items = Find<Ribbon>(MainProgram.Start()).Single().Tabs.Single(t => t.Text == "分布筋").Panels.SelectMany(p => p.Items).ToArray();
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

            items.OfType<RibbonButton>().Single(b => b.Text == "点选布置").PerformClick();
            Pump(300);
            Assert.Equal("Point_Draw", ((Delegate)typeof(SnowDraw).GetField("CurrentCommand", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d)).Method.Name);
            Click(d, 0, 0, MouseButtons.Right);
        }

        // 墙计算's 修 改 (WallModifyForm: spec C10) on a picked wall, then 删除水平筋 on one of its bars (drawn
        // beside the wall, the first 800 above its axis).
        [Fact]
        public void WallBarsModifiedThenOneDeleted()
        {
            SnowDraw d = WallDrawing();
            WallGrapControl w = Panel<WallGrapControl>();
            WallGrap wall = HorizontalBars(d, w);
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
            Click(d, 5100, 300); Click(d, -100, -100); Click(d, 0, 0, MouseButtons.Right);
            Until(() => rows().All(r => r == "C10"));
            Assert.Equal(new[] { "C10", "C10" }, rows());

            w.button3_Click(null, null); Pump(300);
            Click(d, 2500, 800); Click(d, 0, 0, MouseButtons.Right);
            Until(() => rows().Length == 1);
            Assert.Single(rows());
        }

        // 墙计算's preset list: a preset added from the 列表 menu is in 设置\WallList.data once the program
        // exits (the main window ends the process on closing, so the panel's exit handler saves it).
        [Fact]
        public void WallPresetAddedIsSavedAsTheProgramExits()
        {
            WallGrapControl w = Panel<WallGrapControl>();
            ContextMenuStrip list = Find<TreeView>(w).Single().ContextMenuStrip;
            list.Items.Cast<ToolStripItem>().Single(i => i.Text == "添加").PerformClick();
            EventHandler exit = (EventHandler)typeof(AppDomain).GetField("ProcessExit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppDomain.CurrentDomain);
            foreach (EventHandler h in exit.GetInvocationList().Where(h => h.Method.DeclaringType.Assembly == typeof(WallGrapControl).Assembly))
                h(AppDomain.CurrentDomain, EventArgs.Empty);
            string saved = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.StartupPath, "设置", "WallList.data"));
            Assert.Contains("<Q", saved);
        }

        // 匹配 from the property panel (its tool is handed over by 钢筋修改): the stock length shown for
        // one bar is copied onto a picked bar.
        [Fact]
        public void PropertyPanelMatchCopiesAValueOntoAPickedBar()
        {
            SteelLine a = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 0), new Point2d(3000, 0)) { YuanCai = 6000 };
            SteelLine b = new SteelLine(new SL_2JB_2ZJ("3C12"), new Point2d(0, 1000), new Point2d(3000, 1000)) { YuanCai = 9000 };
            SnowDraw d = NewDrawing(a, b);
            EntityPropertyControl panel = Find<EntityPropertyControl>(MainProgram.Start()).Single();
            PropertyGrid grid = panel.PropertyGrid;
            grid.SelectedObject = a;
            Menu(grid, "YuanCai", "匹配");
            Pump(300);
            Click(d, 1500, 1000); Click(d, 0, 0, MouseButtons.Right);
            Until(() => b.YuanCai == 6000);
            Assert.Equal(6000, b.YuanCai);
        }
    }
}
