/*
 * Tests for XML node writing and reading, a rebar schedule buffer and a recorded drawing image.
 * The XML tests build an XmlWriteNode, turn it to text with ToString and parse it back with
 * XmlReadNode, checking typed attribute reads, escaping, name tables and files with a prolog. The
 * image tests record drawing calls in an EImage, replay its data onto a 20 x 20 bitmap at scale 1
 * and probe single pixels.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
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
            // Reading with a default of true still gives false, so a stored false is told apart
            // from a missing attribute.
            Assert.True(r.Read("off", true));
            Assert.Equal("C20", r.Read<JB_ZJ>("jb").ToString());
            // Count counts child nodes only: four attributes and one Child were added, and Count
            // is 1.
            Assert.Equal(1, r.Count);
        }

        [Fact]
        public void XmlNodeKeepsQuotesAndMarkupInText()
        {
            var w = new XmlWriteNode("Text");
            w.Add("txt", "L<500 & 'A'");
            Assert.Equal("L<500 & 'A'", XmlReadNode.LoadForString(w.ToString()).Read<string>("txt"));
        }

        [Fact]
        public void XmlNodeKeepsWholeNumberPoints()
        {
            var w = new XmlWriteNode("Line");
            // Whole-number coordinates are checked apart from the 1.5, -2 point above, since a
            // point with no fractional part must still parse back as a Point2d.
            w.Add("sp", new Point2d(1, 2));
            Assert.Equal(new Point2d(1, 2), XmlReadNode.LoadForString(w.ToString()).Read<Point2d>("sp"));
        }

        [Fact]
        public void XmlNodeNamesComeBackFromTheShortNameTable()
        {
            var w = new XmlWriteNode("Grand.Line2d");
            w.Add("txt", "KL1");
            w.Add(new XmlWriteNode("Grand.Point2d"));
            var names = new XmlWriteNode("names");
            // CollectName gathers the node names into the names node, and DistributeName on the
            // parsed node takes them back from that table, so Name on the root and on its child
            // reads in full.
            w.CollectName(names, null);
            XmlReadNode r = XmlReadNode.LoadForString(w.ToString());
            r.DistributeName(XmlReadNode.LoadForString(names.ToString()));
            Assert.Equal("Grand.Line2d", r.Name);
            Assert.Equal("Grand.Point2d", r[0].Name);
            Assert.Equal("KL1", r.Read<string>("txt"));
        }

        // A file (or text) with an XML declaration and a comment before its root reads from the root.
        [Fact]
        public void XmlFileOpensAtItsRootElement()
        {
            string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<!-- walls -->\n<墙列表><墙 h=\"200\" /></墙列表>";
            string path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, text);
            XmlReadNode r = XmlReadNode.OpenFile(path);
            Assert.Equal("墙列表", r.Name);
            Assert.Equal("200", r[0].Read<string>("h"));
            Assert.Equal("墙列表", XmlReadNode.LoadForString(text).Name);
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

            // The first row, with a bar count of 4, a length, an end hook and two points, leaves
            // Position at 2; this second row starts its bar text with a count of 0 and leaves
            // Position unchanged, so it is not taken.
            book.Start();
            book.SLJBZJ = "0C25";
            book.AddLength(3000);
            book.End();
            Assert.Equal(2, book.Position);
        }

        [Fact]
        public void RecordedImageReplaysOnGraphics()
        {
            var im = new EImage();
            im.SetColor(Color.Red);
            im.DrawLine(0, 5, 19, 5);
            // Width spans the recorded drawing, x from 0 to 19, checked to three decimals.
            Assert.Equal(19, im.Width, 3);

            using (var bmp = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    EImage.Draw(g, im.GetData(), 0, 0, 1, 1);
                // (10,5) lies on the red line; (10,12) is off it and keeps alpha 0, because a new
                // Bitmap starts transparent.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 5).ToArgb());
                Assert.Equal(0, bmp.GetPixel(10, 12).A);
            }
        }

        [Fact]
        public void FilledRectanglePathKeepsItsLastCorner()
        {
            var im = new EImage();
            im.SetColor(Color.Red);
            using (var path = new GraphicsPath())
            {
                // AddRectangle adds the corners (0,0), (19,0), (19,19) and (0,19) as one closed
                // figure, which FillPath records into the image.
                path.AddRectangle(new RectangleF(0, 0, 19, 19));
                im.FillPath(path);
            }

            using (var bmp = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    EImage.Draw(g, im.GetData(), 0, 0, 1, 1);
                // below the diagonal: lost when the closing corner (0,19) is dropped
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(3, 16).ToArgb());
            }
        }
    }
}
