using System.Drawing;
using Grand;
using Xunit;

namespace Grand.Tests
{
    public class FileTests
    {
        [Fact]
        public void XmlNodeKeepsPointsColoursFlagsAndBarText()
        {
            var w = new XmlWriteNode("Line");
            w.Adds("sp", new Point2d(1.5, -2), "c", Color.Red, "on", true, "off", false, "jb", new JB_ZJ("C20"));
            w.Add(new XmlWriteNode("Child"));

            XmlReadNode r = XmlReadNode.LoadForString(w.ToString());
            Assert.Equal(new Point2d(1.5, -2), r.Read<Point2d>("sp"));
            Assert.Equal(Color.Red.ToArgb(), r.Read<Color>("c").ToArgb());
            Assert.True(r.Read<bool>("on"));
            Assert.True(r.Read("off", true));
            Assert.Equal("C20", r.Read<JB_ZJ>("jb").ToString());
            Assert.Equal(1, r.Count);
        }

        [Fact]
        public void ScheduleTakesOnlyRowsWithBarCountAndShape()
        {
            var book = new BookOutput();
            book.Start();
            book.SLJBZJ = "4C25";
            book.AddLength(3000);
            book.AddJentou("T", 35);
            book.AddPoint(0, 0, 0);
            book.AddPoint(3000, 0, 0);
            book.End();
            Assert.Equal(2, book.Position);

            book.Start();
            book.SLJBZJ = "0C25";
            book.AddLength(3000);
            book.End();
            Assert.Equal(2, book.Position);
        }

        // A bar hands one end piece per point (MultiLines: its left end's, "" between, its right
        // end's); the row's pt1/pt2 are its first and last.
        [Fact]
        public void ScheduleRowTakesTheBarsLastPointsEndPiece()
        {
            var book = new BookOutput();
            book.Start();
            book.SLJBZJ = "4C25";
            book.AddPoint(0, 0, 0); book.AddJentou("T", 35); book.AddLength(3000);
            book.AddPoint(3000, 0, 0); book.AddJentou(""); book.AddLength(500);
            book.AddPoint(3000, 500, 0); book.AddJentou("S", 40);
            book.End();
            var row = (System.Collections.Hashtable)((System.Collections.Generic.List<object>)typeof(BookOutput)
                .GetField("arrL", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(book))[1];
            Assert.Equal(new[] { "套", "35" }, (string[])row["pt1"]);
            Assert.Equal(new[] { "丝", "40" }, (string[])row["pt2"]);
        }

        [Fact]
        public void RecordedImageReplaysOnGraphics()
        {
            var im = new EImage();
            im.SetColor(Color.Red);
            im.DrawLine(0, 5, 19, 5);
            Assert.Equal(19, im.Width, 3);

            using (var bmp = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    EImage.Draw(g, im.GetData(), 0, 0, 1, 1);
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 5).ToArgb());
                Assert.Equal(0, bmp.GetPixel(10, 12).A);
            }
        }
    }
}
