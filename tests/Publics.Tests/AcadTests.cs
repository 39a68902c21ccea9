/*
 * Tests of the Acad drawing commands and of GlobalSetup settings. Each AcadTests test adds
 * entities to the shared Document, enqueues on Utility.Picks the answers the command's prompts
 * take in order (an entity, a point, four numbers for a window, an entity array, a number or
 * null), then calls one Acad method and checks its result or the texts it added. SettingsTests
 * write GlobalSetup's static fields to a temp file, blank them and read them back.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Publics;
using ToCAD;
using Xunit;

namespace Publics.Tests
{
    public class AcadTests
    {
        readonly Acad acad = new Acad();

        public AcadTests()
        {
            // Document and Picks are static and shared by every test, so clearing them here keeps
            // one test's entities and leftover picks out of the next.
            Document.Clear();
            Utility.Picks.Clear();
        }

        static double[] P(double x, double y) { return new[] { x, y, 0.0 }; }
        static List<string> Texts() { return Document.Entities.Where(e => e.ObjectName == Apption.TextStr).Select(e => e.TextString).ToList(); }

        [Fact]
        public void PickText_RecoloursThePickedTextOrGivesEmptyOnAMiss()
        {
            Entity t = Document.AddText("KL1(2) 300x600", P(0, 0), 300);
            Utility.Picks.Enqueue(t);
            Assert.Equal("KL1(2) 300x600", acad.PickText("选择文字", 3));
            // The pick also sets the text to the colour passed in, 3.
            Assert.Equal(3, t.Color);
            // A point far from any text is a miss, and PickText returns an empty string.
            Utility.Picks.Enqueue(P(90000, 90000));
            Assert.Equal("", acad.PickText("选择文字", 3));
        }

        [Fact]
        public void PickFloorReinforcingBars_RebuildsAGradedLabelAsDiameterAtSpacing()
        {
            // The grade symbol fields are static, so each test sets them itself instead of relying
            // on an earlier test.
            GlobalSetup.yjgfh = "%%130"; GlobalSetup.ejgfh = "%%131"; GlobalSetup.sjgfh = "%%132"; GlobalSetup.sijgfh = "%%133";
            Utility.Picks.Enqueue(Document.AddText("HRB32510-200", P(0, 0), 300));
            Assert.Equal("HRB32510@200", acad.PickFloorReinforcingBars("", "①", new Hashtable()));
        }

        [Fact]
        public void PickReinforcingBars_GivesTheMatchedBarText()
        {
            GlobalSetup.yjgfh = "%%130"; GlobalSetup.ejgfh = "%%131"; GlobalSetup.sjgfh = "%%132"; GlobalSetup.sijgfh = "%%133";
            Utility.Picks.Enqueue(Document.AddText("W65+HRBF335E+123456789", P(0, 0), 300));
            Assert.Equal("W65+HRBF335E+123456789", acad.PickReinforcingBars("", "①"));
        }

        [Fact]
        public void PickEmbeddedColumnSize_wg_KeepsTheSectionWhenACornerClickIsCancelled()
        {
            string gj2 = "", jiemian = "300×500";
            // The first corner is given and the second prompt gets null, a cancel, so the section
            // passed by ref must stay as it was.
            Utility.Picks.Enqueue(P(0, 0)); Utility.Picks.Enqueue(null);
            acad.PickEmbeddedColumnSize_wg(ref gj2, ref jiemian, true, 1000);
            Assert.Equal("300×500", jiemian);
        }

        [Fact]
        public void PickLineLength_NumbersLinesByPosition()
        {
            Document.AddLine(P(4000, 0), P(6000, 0));
            Document.AddLine(P(0, 0), P(3000, 0));
            Utility.Picks.Enqueue(new double[] { -10, -10, 7000, 1000 });
            List<int> lens = acad.PickLineLength(25, 25, 2, 300, "N", 1);
            // The line starting at x 0 comes first although it was added second, so lines are
            // ordered by position; each result is 50 less than its line's length, and one text is
            // added per line.
            Assert.Equal(new[] { 2950, 1950 }, lens);
            Assert.Equal(2, Texts().Count);
        }

        [Fact]
        public void DimensionReinforcingBarsLength1_LabelsLongSegments()
        {
            Entity pl = Document.AddLightWeightPolyline(new double[] { 0, 0, 0, 1000, 3000, 1000, 3000, 1200 });
            pl.SetXData("GJZPT", new object[] { 1000, "1", 1000, "0", 1000, "", 1000, "", 1000, "0", 1000, "" });
            Utility.Picks.Enqueue(new[] { pl });
            acad.DimensionReinforcingBarsLength1(250);
            // The polyline's segments are 1000, 3000 and 200 long; the 200 segment, shorter than
            // the 250 passed in, gets no label.
            Assert.Equal(new[] { "1000", "3000" }, Texts());
        }

        [Fact]
        public void DragSelectLine_OneWay_DropsLinesCloserThanTheGap()
        {
            foreach (double x in new[] { 0, 50, 300, 600 }) Document.AddLine(P(x, 0), P(x, 1000));
            Utility.Picks.Enqueue(new double[] { -10, -10, 700, 1100 });
            // Of the lines at x 0, 50, 300 and 600, the one at 50 lies within the gap of 100 from
            // the one at 0, and 50 no longer appears in the result.
            Assert.Equal(new double[] { 0, 0, 300, 600 }, acad.DragSelectLine_OneWay("", 100));
        }

        [Fact]
        public void GetLayerName_MergesPickedLayersWithTheGivenOnes()
        {
            Document.AddLine(P(0, 0), P(10, 0)).Layer = "WALL";
            Document.AddLine(P(0, 5), P(10, 5)).Layer = "BEAM";
            Utility.Picks.Enqueue(new double[] { -1, -1, 20, 20 });
            // The picked WALL and BEAM merge with the given WALL and AXIS; WALL appears once and
            // the names come back sorted.
            Assert.Equal(new[] { "AXIS", "BEAM", "WALL" }, acad.GetLayerName("LINE", "WALL,AXIS"));
        }

        [Fact]
        public void AddLayer_ThenShowOrOffLayer_TurnsOnlyThatLayerOff()
        {
            acad.AddLayer("REBAR", 1);
            Assert.Equal("REBAR", Document.CurrentLayer);
            acad.ShowOrOffLayer(new[] { "REBAR" }, false);
            Assert.False(Enumerable.Range(0, Layers.Count).Select(i => Methods.Layers[i]).Single(l => l.Name == "REBAR").LayerOn);
            // Layer 0 stays on, so only the named layer was turned off.
            Assert.True(Methods.Layers[0].LayerOn);
        }

        [Fact]
        public void MeasuringLength1_GivesDistanceOrLargerSide()
        {
            Utility.Picks.Enqueue(P(0, 0)); Utility.Picks.Enqueue(P(300, 400));
            // From (0,0) to (300,400) the distance is 500, a 3-4-5 triangle; with false the larger
            // side, 400, comes back.
            Assert.Equal(500, acad.MeasuringLength1("", true));
            Utility.Picks.Enqueue(P(0, 0)); Utility.Picks.Enqueue(P(300, 400));
            Assert.Equal(400, acad.MeasuringLength1("", false));
        }

        [Fact]
        public void PickShape_Info_ReadsPolylineCornersAndTexts()
        {
            Document.AddLightWeightPolyline(new double[] { 0, 0, 1000, 0, 1000, 1000 });
            Utility.Picks.Enqueue(new double[] { -10, -10, 2000, 2000 });
            Utility.Picks.Enqueue(new double[] { -10, -10, 2000, 2000 });
            System.Collections.ArrayList r = acad.PickShape_Info(300, 1, 2);
            Assert.Equal(13, r.Count);
            Assert.Single((List<double[]>)r[0]);
            Assert.Single((List<int[]>)r[4]);
        }

        [Fact]
        public void PickTool_RunsTheMenuItemOfTheNumberEntered()
        {
            Document.AddLine(P(0, 0), P(3000, 0));
            // The entered 3 picks a menu item, and the window that follows feeds that item's
            // command, which returns the line's 3000 length as text.
            Utility.Picks.Enqueue(3); // 3: 捡取直线、多段线、圆弧长度
            Utility.Picks.Enqueue(new double[] { -10, -10, 4000, 100 });
            Assert.Equal(new[] { "3000" }, acad.PickTool(30, 250));
        }

        [Fact]
        public void GetPointF_ShiftsAPolylineFromTheOriginToTheMargin()
        {
            Document.AddLightWeightPolyline(new double[] { 0, 0, 200, 300 });
            Utility.Picks.Enqueue(new double[] { -10, -10, 300, 400 });
            System.Drawing.PointF[] pts = acad.GetPointF().Single();
            // The polyline's points shift by a margin of 5 and y is flipped within its 300 height,
            // so (0,0) maps to (5,305) and (200,300) to (205,5).
            Assert.Equal(new[] { new System.Drawing.PointF(5, 305), new System.Drawing.PointF(205, 5) }, pts);
        }
    }

    public class SettingsTests
    {
        [Fact]
        public void GlobalSetup_SaveThenRead_RestoresTheValuesAndVersion()
        {
            string f = Path.GetTempFileName();
            GlobalSetup.tjbb = "v2"; GlobalSetup.bzzg = 350; GlobalSetup.yjgfh = "%%130";
            GlobalSetup.SaveSetup(f);
            GlobalSetup.tjbb = ""; GlobalSetup.bzzg = 0; GlobalSetup.yjgfh = "";
            GlobalSetup.ReadSetup(f);
            Assert.Equal("v2", GlobalSetup.tjbb);
            Assert.Equal(350f, GlobalSetup.bzzg);
            Assert.Equal("%%130", GlobalSetup.yjgfh);
        }

        [Fact]
        public void GlobalSetup_SaveThenRead_KeepsAmpersandsAndBrackets()
        {
            string f = Path.GetTempFileName();
            GlobalSetup.tjbb = "v2 \"A&B\""; GlobalSetup.tcgl = "<墙&柱>";
            GlobalSetup.SaveSetup(f);
            // XmlDocument.Load throws on an unescaped ampersand or angle bracket, so this checks
            // the saved file is well formed.
            new System.Xml.XmlDocument().Load(f);
            GlobalSetup.tjbb = ""; GlobalSetup.tcgl = "";
            GlobalSetup.ReadSetup(f);
            Assert.Equal("v2 \"A&B\"", GlobalSetup.tjbb);
            Assert.Equal("<墙&柱>", GlobalSetup.tcgl);
            // tcgl is static and shared, so it is blanked again for later tests.
            GlobalSetup.tcgl = "";
        }

        [Fact]
        public void Donghao_xiangmu_ReadsMlistFromTheSymbolFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Only the line holding the 》 separator becomes an entry, keyed by the text before it;
            // the blank line and the line without a separator are skipped, so the count is 1.
            File.WriteAllLines(Path.Combine(dir, "mlist.txt"), new[] { "1#》一号楼", "", "无分隔" });
            EssInfo.gjbPath = dir;
            GlobalSetup.donghao_xiangmu();
            Assert.Equal("一号楼", GlobalSetup.has_dh_xm["1#"]);
            Assert.Equal(1, GlobalSetup.has_dh_xm.Count);
        }
    }
}
