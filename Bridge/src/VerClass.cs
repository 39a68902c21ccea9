/*
 * Shared settings for the Bridge code: fixed constants for text encoding, file type, data folder
 * and name suffixes, plus a mutable SJZ field and four text and line options stored through
 * ConfigKeeper.
 */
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
        /// Every text read and write in UntilClass uses this encoding, so changing it breaks
        /// reading files already written.
        /// </summary>
        internal static readonly System.Text.Encoding TxtEncoding = Encoding.UTF8;
        /// <summary>
        /// Uses the description|pattern form Windows Forms file dialogs expect, matching
        /// DefaultExt.
        /// </summary>
        internal static readonly string Filter = "东西桥面墩布置图(*.ewb)|*.ewb";
        internal static readonly string DefaultExt = ".ewb";
        internal static readonly string FileDirPath = Application.StartupPath + @"\Data\";
        internal static readonly Color NotextCor = Color.FromArgb(80, 55, 55);
        /// <summary>
        /// Thirteen suffixes, the first one empty.
        /// </summary>
        internal static readonly string[] ENDNAMES = { "", "_台背", "_耳墙", "_锥坡", "_桩", "_绕丝板", "_桥面", "_盖梁", "_系梁", "_棱台", "_墩柱" ,"_挡块","_横梁"};
        internal static SL_JB_ZJ SJZ = SL_JB_ZJ.省;
        /// <summary>
        /// Each read goes to ConfigKeeper under its key, with 250 passed as the default; nothing is
        /// cached in this class, and the other three options work the same way.
        /// </summary>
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
