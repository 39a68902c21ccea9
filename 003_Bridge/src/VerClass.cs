using System.Text;
using Grand;
using System.Windows.Forms;
using System.Drawing;
using Snow;
using System.Runtime.CompilerServices;

namespace Bridge
{
    static class VerClass
    {
        /// <summary>
        /// Every string the file helpers write and read uses this encoding, so changing it breaks
        /// reading existing files.
        /// </summary>
        internal static readonly System.Text.Encoding TxtEncoding = Encoding.UTF8;
        internal static readonly string Filter = "东西桥面墩布置图(*.ewb)|*.ewb";
        internal static readonly string DefaultExt = ".ewb";
        internal static readonly string FileDirPath = Application.StartupPath + @"\Data\";
        internal static readonly Color NotextCor = Color.FromArgb(80, 55, 55);
        /// <summary>
        /// Bar end names indexed by end code: hook angles 1 to 6 (read as degrees), then the joint
        /// marks; the empty first entry is a plain end.
        /// </summary>
        internal static readonly string[] ENDNAMES = { "", "90", "135", "180", "-90", "-135", "-180", "S", "F", "T", "丝", "反", "套" };
        internal static SL_JB_ZJ SJZ = SL_JB_ZJ.省;
        internal static int TxtHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)ConfigKeeper.GetValue("Text_H", 250); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ConfigKeeper.SetValue("Text_H", value); }
        }
        internal static int TxtColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)ConfigKeeper.GetValue("Text_Cor", (int)1); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ConfigKeeper.SetValue("Text_Cor", value); }
        }
        internal static string TxtLayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ConfigKeeper.GetValue("Text_Layer", "单相文字标注"); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ConfigKeeper.SetValue("Text_Layer", value); }
        }
        internal static bool DelLine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ConfigKeeper.GetValue("Del_Line", true); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ConfigKeeper.SetValue("Del_Line", value); }
        }
    }
}
