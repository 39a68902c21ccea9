/*
 * Loads state through 主界面UI.Loads and sets stat from two fields of the result; aw only calls
 * CheckState.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Security.Authentication;
using BaseLib;
using Grand;
using Snow;

namespace BasePlate
{
	public partial class MForm : System.Windows.Forms.Form
	{
        void CheckState()
        {
            arr = 主界面UI.Loads.ReadAll(Si);
            sh = 主界面UI.Loads.Xh(Si);
            if (arr[1] == @"1")
            {
                stat = 0;
            }
            // Runs after the first test, so a mismatch here sets stat to 3 even when arr[1] set it
            // to 0.
            if (arr[2] != @"20220330")
            {
                stat = 3;
            }
        }

        /// <summary>
        /// 许可检查通过后读取许可状态（Rd1 调用）
        /// </summary>
        void aw()
        {
            CheckState();
        }
	}
}
