using Etable;
using System.Windows.Forms;


namespace Bridge
{
    public class MyThread
    {
        public System.Threading.Thread Thread;//线程变量
        public OcrDialog dialogForm;

        /// <summary>
        /// 打开dialog窗口
        /// </summary>
        public void Show()
        {
            dialogForm = new OcrDialog();
            dialogForm.ShowDialog();
        }
        /// <summary>
        /// 刷新dialog窗口
        /// </summary>
        public void RefreshTxt(string txt, int SleepTime)
        {
            // "OK" closes and disposes the dialog after SleepTime milliseconds and aborts Thread;
            // Show must have run first so that dialogForm is set.
            dialogForm.LoadMsg(txt);
            dialogForm.Refresh();
            Application.DoEvents();
            System.Threading.Thread.Sleep(SleepTime);

            if (txt == "OK")
            {
                dialogForm.Close();
                dialogForm.Dispose();
                Thread.Abort();
            }
        }

    }
}
