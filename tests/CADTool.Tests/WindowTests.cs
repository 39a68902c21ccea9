/*
 * Drives the CADTool windows end to end against an in-memory drawing. Each test seeds Document
 * with texts, lines and dimensions, queues the answers to the window's pick prompts in
 * Utility.Picks, fills text boxes and fires handlers through reflection, then checks what was
 * drawn or what reached the pipe. SendThroughPipe starts PipePeer.ReceiveOne on a second thread
 * before the click, so the schedule sent to "rebarTable" has a listener. RunAsProgramMain starts
 * the real entry point and runs the test's job from Application.Idle once the named form is
 * visible.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CadPipePeer;
using CADTool;
using ToCAD;
using Xunit;

namespace CADTool.Tests
{
    public class WindowTests
    {
        public WindowTests()
        {
            // xUnit builds a new instance for every test, so this constructor runs before each
            // one. Document and Utility.Picks are static, so without these two calls one test's
            // entities and unused picks would reach the next test.
            Document.Clear();
            Utility.Picks.Clear();
        }

        /// <summary>
        /// Reads a field of any visibility by name and casts it to T. A misspelt name makes
        /// GetField return null, so GetValue throws NullReferenceException; a field of another type
        /// throws InvalidCastException.
        /// </summary>
        static T F<T>(object form, string name) { return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form); }
        static void Set(object form, string name, string text) { F<Control>(form, name).Text = text; }
        /// <summary>
        /// Invokes the named handler directly with a null sender and EventArgs.Empty, so no button
        /// or Enabled state is involved.
        /// </summary>
        static void Click(object form, string handler) { form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty }); }
        /// <summary>
        /// Drawing points are three-element arrays with z fixed at 0.
        /// </summary>
        static double[] P(double x, double y) { return new[] { x, y, 0.0 }; }

        /// <summary>Runs the click while the pipe peer waits on rebarTable; gives what the peer received.</summary>
        static ArrayList SendThroughPipe(Action click)
        {
            object got = null;
            // The lambda writes got on the peer thread; the value is read only after Join has
            // succeeded, so the write is visible to this thread.
            Thread t = new Thread(() => got = PipePeer.ReceiveOne("rebarTable"));
            t.Start();
            // Gives the peer thread time to start listening before the click sends anything.
            Thread.Sleep(300);
            click();
            // Waits at most five seconds for the peer.
            bool came = t.Join(5000);
            // The second Join has no timeout, so the test ends only once the peer thread has
            // finished.
            if (!came) { Common.arrL.Clear(); Common.写入料表2020(); t.Join(); }   // nothing came: release the waiting peer
            Assert.True(came);
            return (ArrayList)got;
        }

        /// <summary>Runs CADTool.exe's Program.Main with this argument; once its window shows, does the job on it and drops it.</summary>
        static void RunAsProgramMain(string arg, Action<Form> job)
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // Matches on the type name, for example "CushionCap" looks for a form whose type
                // is named CushionCapForm. Idle fires many times, and the form may not exist or be
                // shown yet on the first calls.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == arg + "Form");
                if (f == null || !f.Visible) return;
                // Unhooking before the job runs keeps later Idle events, raised while the job
                // pumps messages, from running it a second time.
                Application.Idle -= idle;
                try { job(f); } finally { f.Dispose(); }   // not Close: its FormClosing saves the fields beside the test runner
            };
            Application.Idle += idle;
            // Invoke is synchronous and returns only when Main returns. The job therefore runs
            // inside Main's message loop through the Idle handler, and disposing the form is what
            // lets the loop, and this call, end.
            typeof(CushionCapForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { arg } });
        }

        [Fact]
        public void CushionCap_PickedCapSchedule_ReachesThePeerWithTheDimensionSizes()
        {
            // The three texts form one pick; the first names the cap and the other two are spacing
            // specs.
            Entity[] texts = { Document.AddText("CT7墩台", P(0, 3000), 300), Document.AddText("(0槽C20:150 150)", P(0, 2500), 300), Document.AddText("(0槽C20:200 200)", P(0, 2000), 300) };
            Entity len = new Entity("AcDbRotatedDimension") { StartPoint = P(0, 0), EndPoint = P(4200, 0) };
            Entity high = new Entity("AcDbAlignedDimension") { StartPoint = P(5000, 0), EndPoint = P(5000, 1800) };
            // Picks are queued in the order the pick button asks for them: the text selection,
            // then the length dimension, then the height dimension.
            Utility.Picks.Enqueue(texts); Utility.Picks.Enqueue(new[] { len }); Utility.Picks.Enqueue(new[] { high });
            ArrayList sent = SendThroughPipe(() => RunAsProgramMain("CushionCap", f => { F<Button>(f, "拾取矩形承台数据").PerformClick(); F<Button>(f, "生成料表").PerformClick(); }));
            // 1800/150 is 12, plus 1.3 gives 13.3, which the expected row shows as 13.
            Assert.StartsWith("CT7墩台|10000|4100|C20|13|@150|", PipePeer.Describe(sent));   // 4200 − 2×50; 1800/150 + 1.3 → 13 bars
        }

        [Fact]
        public void CageForm_Schedule_SendsMainBarLengthToThePipe()
        {
            using (CageForm f = new CageForm())
            {
                // Every box the handler reads is filled, including the empty ones, so no value
                // left over from a previous run is used.
                Set(f, "textBox_zhuj", "(20×C25)"); Set(f, "textBox_mcsl", "20"); Set(f, "textBox_Lae", "35");
                Set(f, "textBox_zjc", "12"); Set(f, "textBox_zzj", "1200"); Set(f, "textBox_bhc", "50"); Set(f, "textBox_jmq", "6");
                Set(f, "textBox_dwz", "0"); Set(f, "textBox_lxg1", "(C10:100/200H,分2)"); Set(f, "textBox_lxg2", "");
                Set(f, "textBox_jjg", "(C16:2000/2000H,分0)"); Set(f, "textBox_ftccc", ""); Set(f, "textBox_ftcj", "");
                ArrayList sent = SendThroughPipe(() => Click(f, "生成料表_Click"));
                // sent[1] is a Hashtable keyed by numeric strings.
                Hashtable main = (Hashtable)sent[1];
                Assert.Equal("12825", main["388"]);   // 12000 + 35×25 − 50
                // After sending, the test expects the shared schedule list to be empty.
                Assert.Empty(Common.arrL);
            }
        }

        [Fact]
        public void Common_AnchorageLengthByTableRow_TakesTheMultiplierAfterItsKey()
        {
            // Traced: 54 × 28 = 1512, and 1512 × 1.1 = 1663.2, which is expected as 1663.
            Assert.Equal(1663, Common.锚固长度("2ΦC28", "A", "一"));   // A一,45,54,51: C → 54, × 28 × 1.1 for a bar over 25
        }

        [Fact]
        public void Cage_DenseZoneInWholeMetres_CountsItsHoopsAtTheDenseSpacing()
        {
            ArrayList sent = SendThroughPipe(() => RunAsProgramMain("Cage", f =>
            {
                Set(f, "textBox_zhuj", "(20×C25)"); Set(f, "textBox_zjc", "12"); Set(f, "textBox_zzj", "1200"); Set(f, "textBox_bhc", "50");
                Set(f, "textBox_jmq", "6"); Set(f, "textBox_lxg1", "(C8:100/200H,分2)"); Set(f, "textBox_lxg2", ""); Set(f, "textBox_jjg", "(C16:2000/2000H,分0)"); Set(f, "textBox_ftccc", "");
                F<Button>(f, "生成料表").PerformClick();
            }));
            // The third item the peer received holds the hoop data.
            Hashtable hoops = (Hashtable)sent[2];
            Assert.Equal("C8", hoops["774"]);
            // Traced: 5890/200 = 29.45, plus 60 is 89.45, plus 4.35 is 93.8, rounded to 94; adding
            // 2 gives the 96 in the last element.
            Assert.Equal(new[] { "1100", "124", "96" }, (string[])hoops["864"]);   // (11890−6000)/200 + 6000/100 + 4.35 → 94, + 2
        }

        [Fact]
        public void CushionCapForm_RectangularCapSchedule_ReachesThePipe()
        {
            using (CushionCapForm f = new CushionCapForm())
            {
                Set(f, "textBox_mc", "CT1"); Set(f, "textBox_sl", "2"); Set(f, "textBox_bhc", "50");
                Set(f, "jx_xcc", "3000"); Set(f, "jx_ycc", "2000"); Set(f, "jx_bjqd", "50");
                Set(f, "jx_xpj", "(0槽C20:200 200)"); Set(f, "jx_ypj", "(0槽C20:200 200)"); Set(f, "jx_wg", "");
                ArrayList sent = SendThroughPipe(() => Click(f, "生成料表_Click"));
                // sent[0] is the row for the rectangular cap.
                string[] row = (string[])sent[0];
                // 2900 is 3000 minus 2 × 50. For the count, 1900/200 = 9.5, plus 1.3 is 10.8,
                // rounded to 11.
                Assert.Equal(new[] { "CT1", "2900", "11*2" }, new[] { row[0], row[2], row[4] });   // (2000−2×50)/200+1.3 → 11 bars, ×2 caps
            }
        }

        [Fact]
        public void CushionCapForm_PickTwoPileCap_ReadsNameAndSpecs()
        {
            Document.AddText("CT2", P(0, 0), 300);
            Document.AddText("2C20", P(0, -500), 300);
            Document.AddLine(P(0, -1000), P(100, -1000));
            // The first window spans both texts, at y 0 and −500.
            Utility.Picks.Enqueue(new double[] { -100, -700, 2000, 400 });
            // Each of the next three windows encloses only the short line at y −1000.
            for (int i = 0; i < 3; i++) Utility.Picks.Enqueue(new double[] { -100, -1100, 200, -900 });
            using (CushionCapForm f = new CushionCapForm())
            {
                string[] r = f.shiquerzhuangchengtaishuju();
                Assert.Equal("CT2", r[0]);
                // The spec text "2C20" is expected back with a space before the diameter.
                Assert.Equal("2C 20", r[1]);
            }
        }

        [Fact]
        public void HoopingForm_DimensionLineSize_LabelsLinesAndPolylineSides()
        {
            Document.AddLine(P(0, 0), P(1002, 0));
            Document.AddLightWeightPolyline(new double[] { 0, 1000, 0, 2000, 600, 2000 });
            Utility.Picks.Enqueue(new double[] { -10, -10, 3000, 3000 });
            using (HoopingForm f = new HoopingForm())
                f.DimensionLineSize(200);
            // Only text entities are kept, so the line and polyline themselves are left out.
            var labels = Document.Entities.Where(e => e.ObjectName == Apption.TextStr).Select(e => e.TextString).ToList();
            Assert.Contains("1000", labels);
            // "600" can come only from the polyline's second side, so this shows polyline sides
            // are labelled as well as lines.
            Assert.Contains("600", labels);
        }

        [Fact]
        public void Hooping_BarLengthDiagram_DrawsASectionLinePerElevationAndStepLinesAlongEachRun()
        {
            // The step profile has two horizontal runs of 3000, at heights 300 and 600, joined by
            // rises of 300.
            foreach (double[] p in new[] { P(0, 0), P(0, 300), P(3000, 300), P(3000, 600), P(6000, 600) }) Utility.Picks.Enqueue(p);
            Utility.Picks.Enqueue(null);   // Enter ends the steps
            Entity low = Document.AddText("3.500", P(1000, 0), 300), high = Document.AddText("4.100", P(4000, 0), 300);
            // Each elevation is picked as a point followed by the text that gives its value, 3.500
            // for the lower run and 4.100 for the upper.
            Utility.Picks.Enqueue(P(1000, 300)); Utility.Picks.Enqueue(low); Utility.Picks.Enqueue(P(4000, 600)); Utility.Picks.Enqueue(high);
            Utility.Picks.Enqueue(null);   // Enter ends the elevations
            // The placement point; the step x values checked below start from its x of 10000.
            Utility.Picks.Enqueue(P(10000, 10000));
            RunAsProgramMain("Hooping", f => F<Button>(f, "尺寸与标高").PerformClick());
            var sections = Document.Entities.Where(e => e.Layer == "剖面线").Select(e => e.Coordinates[3] - e.Coordinates[1]);
            // For 4.100: (4.1 − 3.5) × 1000 = 600, plus 1500 gives 2100. The lowest elevation gets
            // 1500.
            Assert.Equal(new double[] { 1500, 2100 }, sections.Select(h => Math.Round(h)));   // 1500 + (elevation − lowest) × 1000
            var steps = Document.Entities.Where(e => e.Layer == "下台阶").Select(e => Math.Round(e.Coordinates[0]));
            // Run one spans 10000 to 13000, giving 10750 and 12250; run two spans 13000 to 16000,
            // giving 13750 and 15250.
            Assert.Equal(new double[] { 10750, 12250, 13750, 15250 }, steps);   // a quarter and three quarters along each 3000 run
        }

        [Fact]
        public void Hooping_PickStirrupData_SendsASingleStirrupNote()
        {
            Utility.Picks.Enqueue(new[] { Document.AddText("|KZ1 8@100,C8", P(0, 0), 300) });
            Utility.Picks.Enqueue(new Entity[0]);   // an empty selection ends the picking
            ArrayList sent = SendThroughPipe(() => RunAsProgramMain("Hooping", f => F<Button>(f, "拾取箍筋数据").PerformClick()));
            // Assert.Single requires exactly one row to have been sent; element 2 of that row
            // holds the note.
            Assert.Equal("8Λ100", ((string[])Assert.Single(sent))[2]);
        }

        [Fact]
        public void SyntheticalForm_BeamNumbering_NumbersEachBeamNameOnce()
        {
            Document.AddText("JL1 300x600", P(0, 5000), 300);
            Document.AddText("JL2 300x600", P(8000, 5000), 300);
            Document.AddText("JL1 300x600", P(4000, 5000), 300);
            // The three texts form one selection; two of them share the name JL1.
            Utility.Picks.Enqueue(Document.Entities.ToArray());
            using (SyntheticalForm f = new SyntheticalForm())
            {
                Set(f, "comboBox_xdzf", "JL"); Set(f, "comboBox_bhsx", "上"); Set(f, "textBox_zg", "250"); Set(f, "textBox_qsh", "1");
                Click(f, "梁编号_Click");
                // The start box moves from 1 to 3, one step for each of the two distinct names.
                Assert.Equal("3", F<TextBox>(f, "textBox_qsh").Text);
            }
            // All three beam texts count here, the repeated JL1 included.
            Assert.Equal(3, Document.Entities.Count(e => e.TextString.EndsWith(" ") && char.IsDigit(e.TextString[0])));
        }

        [Fact]
        public void SyntheticalForm_ReplaceBarSymbol_ReplacesInPickedTexts()
        {
            Entity t = Document.AddText("2%%13225", P(0, 0), 300);
            Utility.Picks.Enqueue(new[] { t });
            using (SyntheticalForm f = new SyntheticalForm())
            {
                // The box holds the pair as text before "=" to be replaced by text after it.
                Set(f, "textBox_gjfh", "%%132=C");
                Click(f, "替换钢筋符号_Click");
            }
            Assert.DoesNotContain("%%132", t.TextString);
            // Besides replacing the text, the handler is expected to set the text style.
            Assert.Equal("JZZK", t.StyleName);
        }

        [Fact]
        public void SyntheticalForm_PickTableData_PutsTextsInTheirCells()
        {
            // Three vertical and three horizontal lines make a grid of two rows and two columns;
            // each cell is 1000 wide and 500 high.
            foreach (double x in new[] { 0, 1000, 2000 }) Document.AddLine(P(x, 0), P(x, 1000));
            foreach (double y in new[] { 0, 500, 1000 }) Document.AddLine(P(0, y), P(2000, y));
            Document.AddText("A", P(100, 600), 250); Document.AddText("B", P(1100, 600), 250);
            Document.AddText("C", P(100, 100), 250); Document.AddText("D", P(1100, 100), 250);
            Utility.Picks.Enqueue(Document.Entities.ToArray());
            using (SyntheticalForm f = new SyntheticalForm())
            {
                System.Data.DataTable t = f.PickTableData();
                // Row 0 is the upper band, y 500 to 1000, so A and B come first even though they
                // were added with larger y.
                Assert.Equal(new object[] { "A", "B" }, t.Rows[0].ItemArray);
                Assert.Equal(new object[] { "C", "D" }, t.Rows[1].ItemArray);
            }
        }
    }
}
