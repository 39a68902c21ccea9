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
            // The dialog runs on Thread: wait until Show has made it, then change it on that
            // thread. "OK" closes it after SleepTime milliseconds, which ends Show and Thread.
            while (dialogForm == null || !dialogForm.IsHandleCreated)
                System.Threading.Thread.Sleep(10);
            dialogForm.Invoke(new System.Action(() => dialogForm.LoadMsg(txt)));
            System.Threading.Thread.Sleep(SleepTime);

            if (txt == "OK")
            {
                dialogForm.Invoke(new System.Action(dialogForm.Close));
            }
        }

    }
}
