using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CADTool
{
    public class RecordBase
    {
        public int Count;
        public string Grade;
        public float Diameter;
        public string Key;

        public RecordBase()
        {
            Count = 0;
            Grade = "";
            Diameter = 0f;
            Key = "";
        }
    }
    public class SimpleRecord : RecordBase
    {
        public SimpleRecord(string str)
        {
            string text = "^[\\(（](?<gs>[0-9.,， +]+)\\s*\\s*[\\*×xX]\\s*(?<jb>[A-DHPRa-dhpr]+)\\s*(?<zj>\\d+)[\\)）]$";
            if (Regex.IsMatch(str, text))
            {
                Match match = Regex.Match(str, text);
                Count = Common.TextToInt(match.Groups["gs"].Value);
                Grade = match.Groups["jb"].Value ?? "";
                Diameter = Common.TextToNum(match.Groups["zj"].Value, 0);
                Key = Grade + Diameter;
            }
        }

    }
    public class ExtendedRecord : RecordBase
    {
        public int Spacing1;
        public int Spacing2;
        public int AuxNumber;
        public ExtendedRecord(string str)
        {
            Spacing1 = 0;
            Spacing2 = 0;
            AuxNumber = 0;
            string text = "^[\\(（][A-Z]*(?<jb>[a-dhprA-DHPR])\\s*(?<zj>\\d+)\\s*:\\s*(?<jj1>\\d+)[/、\\s](?<jj2>\\d+)\\s*H[，,]\\s*翟?分(?<fjgs>\\d+)[\\)）]$";
            if (Regex.IsMatch(str, text))
            {
                Match match = Regex.Match(str, text);
                Grade = match.Groups["jb"].Value ?? "";
                Diameter = Common.TextToNum(match.Groups["zj"].Value, 0);
                Key = Grade + Diameter;
                Spacing1 = Common.TextToInt(match.Groups["jj1"].Value);
                Spacing2 = Common.TextToInt(match.Groups["jj2"].Value);
                AuxNumber = Common.TextToInt(match.Groups["fjgs"].Value);
            }
        }

    }
    public class GangJinS : RecordBase
    {
        public int Spacing1;
        public int Spacing2;
        public int Index;
        public int AuxNumber;

        public GangJinS(string str)
        {
            Spacing1 = 0;
            Spacing2 = 0;
            Index = 0;
            AuxNumber = 0;
            string text = "^[\\(（](?<gs>\\d+)(槽|梅花槽)(?<jb>[A-DHPRa-dhpr])\\s*(?<zj>\\d+)\\s*:\\s*(?<jj1>\\d+)[、\\s](?<jj2>\\d+)[,，]?(指数(?<zhishu>\\d+))?(\\s*分.?\\s*(?<fjgs>\\d+))?[\\)）]$";
            if (Regex.IsMatch(str, text))
            {
                Match match = Regex.Match(str, text);
                Count = Common.TextToInt(match.Groups["gs"].Value);
                Grade = match.Groups["jb"].Value ?? "";
                Diameter = Common.TextToNum(match.Groups["zj"].Value, 0);
                Spacing1 = Common.TextToInt(match.Groups["jj1"].Value);
                Key = Grade + Diameter;
                Spacing2 = Common.TextToInt(match.Groups["jj2"].Value);
                Index = Common.TextToInt(match.Groups["zhishu"].Value);
                AuxNumber = Common.TextToInt(match.Groups["fjgs"].Value);
            }
        }

    }
}
namespace CADTool.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("CADTool.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }
    }
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance;

        public static Settings Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return defaultInstance;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Settings()
        {
            defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
        }
    }
}
