using System.Windows.Forms;
using BasePlate;

namespace Rebar.Tests
{
    /// <summary>The main window as Program.Main makes it, shown once for all tests of a process. The runner
    /// is run from the test's bin folder (test.sh), so Application.StartupPath is the program's folder and
    /// MForm's own Loaddll finds DLL/EditDll.dat there, and Config.xml lies beside it.</summary>
    public static class MainProgram
    {
        static MForm form;

        public static MForm Start()
        {
            if (form == null)
            {
                typeof(MForm).Assembly.GetType("BasePlate.Program").GetField("data").SetValue(null, new[] { "activate" });
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Grand.ConfigKeeper.Create(System.IO.Path.Combine(Application.StartupPath, "Config.xml"));
                form = new MForm();
                form.Show();
                Application.DoEvents();
            }
            return form;
        }
    }
}
