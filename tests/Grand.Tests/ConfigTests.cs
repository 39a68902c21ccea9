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
            // A missing key returns the given default.
            Assert.Equal(250, c.GetValue("Text/H", 250));
            c.SetValue("ZL/FenBuJin/Spec", "C6@200");
            c.SetValues("OCR/Size", new[] { 3, 4 });
            c.Save();

            // A fresh instance reads the file back, so only saved values are seen.
            var d = new ConfigFile(path);
            Assert.Equal("C6@200", d.GetValue("ZL/FenBuJin/Spec", ""));
            Assert.Equal(new[] { 3, 4 }, d.GetValues("OCR/Size", new int[0]));
            // The file is removed only when the assertions before it pass.
            File.Delete(path);
        }
    }
}
