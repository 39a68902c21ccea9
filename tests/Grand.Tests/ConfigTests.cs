/*
 * Round-trip tests for two settings stores: each test writes values through one instance, saves to
 * a temp file, then opens a fresh instance on the same path and checks what it reads back.
 * ConfigFile is checked with slash-separated keys, a default for a missing key and an int list.
 * PropertyValue is checked with ints, strings, float and bool arrays, and strings holding
 * backslashes and quotes.
 */
using System.IO;
using Grand;
using Xunit;

namespace Grand.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SettingsFileKeepsValuesAcrossOpenings()
        {
            // the settings file as shipped: an empty root element
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<_6076 />");
            var c = new ConfigFile(path);
            // A key absent from the file returns the supplied default, here 250, before anything
            // has been set.
            Assert.Equal(250, c.GetValue("Text/H", 250));
            c.SetValue("ZL/FenBuJin/Spec", "C6@200");
            c.SetValues("OCR/Size", new[] { 3, 4 });
            c.Save();

            var d = new ConfigFile(path);
            Assert.Equal("C6@200", d.GetValue("ZL/FenBuJin/Spec", ""));
            Assert.Equal(new[] { 3, 4 }, d.GetValues("OCR/Size", new int[0]));
            File.Delete(path);
        }

        [Fact]
        public void SettingsValuesAndListsReadBack()
        {
            string path = Path.GetTempFileName();
            var p = new PropertyValue(path);
            p.SetValue("N", 5);
            p.SetValue("S", "abc");
            p.SetValue("F", new[] { 1.5f, 2f });
            p.SetValue("B", new[] { true, false });
            p.Save(1);

            var q = new PropertyValue(path);
            Assert.Equal(5, q.GetValue("N", 0));
            Assert.Equal("abc", q.GetValue("S", ""));
            Assert.Equal(new[] { 1.5f, 2f }, q.GetValue("F", new float[0]));
            Assert.Equal(new[] { true, false }, q.GetValue("B", new bool[0]));
            File.Delete(path);
        }

        [Fact]
        public void SettingsTextWithBackslashesReadsBack()
        {
            string path = Path.GetTempFileName();
            var p = new PropertyValue(path);
            p.SetValue("Out", @"C:\out\");
            // The verbatim string holds a backslash directly followed by a double quote, so both
            // characters must survive saving together, as must the trailing backslash of the path
            // above.
            p.SetValue("Say", @"a\""b");
            p.Save(1);

            var q = new PropertyValue(path);
            Assert.Equal(@"C:\out\", q.GetValue("Out", ""));
            Assert.Equal(@"a\""b", q.GetValue("Say", ""));
            File.Delete(path);
        }
    }
}
