/*
 * Main window of the program: it builds the ribbon and side panels, loads plug-in assemblies
 * listed in a text file, and gives plug-ins a string-keyed Command hook for reading and changing
 * the project's drawings. The constructor wires the property grid, file catalog and project
 * together and sets the static SnowAttribute callbacks. It then calls Loaddll, which for each
 * listed assembly loads ribbon items, puts marked UserControls into the push panel and runs
 * methods marked with Snow.LoadingEvent. MForm_Load opens a file given on the command line, sets
 * timer1 from the options and restores the splitter width. MForm_FormClosing saves settings,
 * offers to save the drawings and then ends the process.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Resources;
using System.Drawing;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BaseLib;
using BasePlate.serv;
using BasePlate.主界面UI;
using OfficeToolStrip;
using Snow;
using XPanel;
using EControls;

namespace BasePlate
{
    public partial class MForm :Form
    {
        /// <summary>
        /// Holds every drawing; Command reads DrawingS by index or by EntitySHashCode, and closing
        /// checks its count to decide whether to ask about saving.
        /// </summary>
        internal EProject project = new EProject();                //加载数据
        private FileCatalog FileCatalog;                   //绘图目录
        private PropertyGrid PropertyGrid;
        /// <summary>
        /// Returned unchanged by the "savepath" and "getcurrentfilepath" commands.
        /// </summary>
        private string savePath = "";                               //文件保存路径
        /// <summary>
        /// The constructor appends a version string to this, then copies the result to the window
        /// caption and label1.
        /// </summary>
        public string title = "乐清市建筑结构力系统软件 Ver";                    //显示标题
        CADForm JC_Form;
        private int left = 200;
        /// <summary>
        /// Win32 call from wininet.dll that returns whether the machine has a network connection
        /// and puts connection flags in its out parameter.
        /// </summary>
        [DllImport("wininet")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);      //判断网络是否连接
        static Thread myThread;
        /// <summary>
        /// Static, so shared by every MForm instance rather than kept per window.
        /// </summary>
        static string localPath = null;                             //当前文件路径
        static string fileName = "";                                //当前文件名 含路径

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        bool isColorComboBox_SelectedIndexChanged = false;          //绘图调色板值改变
        //移动标记
        bool beginMove = false;
        //当前鼠标的XY位置
        int currentXPosition = 0;
        int currentYPosition = 0;
        #region 借用Drawing1的 运算
       
        public Type Si;
        #endregion

        string sh = "";
        string[] arr = new string[] { "", "", "", "" };
        private int stat = 3;
        private int num;
        private EJService ser;

        /// <summary>
        /// Designer-created controls; InitializeComponent builds them, so none of them may be used
        /// before it runs.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Ribbon ribbon1;
        private RibbonTab ribbonTab1;
        private RibbonPanel ribbonPanel1;
        private RibbonButton Button_OpenFile;
        private RibbonButton Button_SaveFile;
        private RibbonPanel ribbonPanel2;
        private RibbonButton Button_undo;
        private RibbonButton Button_redo;
        private RibbonSeparator ribbonSeparator1;
        private RibbonButton Button_copy;
        private RibbonButton Button_paste;
        private RibbonSeparator ribbonSeparator2;
        private RibbonButton Button_print;
        private RibbonTab ribbonTab2;
        private RibbonTab ribbonTab3;
        private RibbonTab ribbonTab4;
        private RibbonTab ribbonTab5;
        private SplitContainer splitContainer1;
        private PushPanel pushPanel1;
        private PushPanelItem PanelItem目录;
        private PushPanelItem PanelItem图形属性;
        private StatusStrip statusStrip1;
        private RibbonPanel ribbonPanel4;
        private RibbonButton Button_3d;
        private RibbonButton Button_3d_all;
        private RibbonPanel ribbonPanel5;
        private RibbonPanel ribbonPanel6;
        private RibbonPanel ribbonPanel7;
        private RibbonPanel ribbonPanel8;
        private RibbonPanel ribbonPanel9;
        private RibbonPanel ribbonPanel10;
        private RibbonTextBox ribbonTextBox1;
        private RibbonTextBox ribbonTextBox2;
        private RibbonTextBox ribbonTextBox3;
        private RibbonSeparator ribbonSeparator3;
        private RibbonButton ribbonButton13;
        private RibbonButton ribbonButton14;
        private RibbonSeparator ribbonSeparator4;
        private RibbonButton ribbonButton15;
        private RibbonButton ribbonButton16;
        private RibbonButton ribbonButton17;
        private RibbonButton ribbonButton18;
        private RibbonButton ribbonButton19;
        private RibbonButton ribbonButton20;
        private RibbonPanel ribbonPanel11;
        private RibbonPanel ribbonPanel12;
        private RibbonButton Button_yinxian;
        private RibbonButton Button_biaogao;
        private RibbonButton ribbonButton25;
        private RibbonButton ribbonButton26;
        private RibbonButton ribbonButton27;
        private RibbonButton ribbonButton28;
        private RibbonPanel ribbonPanel13;
        private RibbonPanel ribbonPanel14;
        private RibbonButton ribbonButton29;
        private RibbonButton ribbonButton30;
        private RibbonButton ribbonButton31;
        private RibbonButton ribbonButton32;
        private RibbonButton ribbonButton33;
        private RibbonButton ribbonButton34;
        private RibbonButton ribbonButton35;
        private RibbonButton ribbonButton36;
        private RibbonSeparator ribbonSeparator5;
        private RibbonButton ribbonButton38;
        private EFormMDI eFormMDI1;
        private RibbonButton Button_OpenDWG;
        private RibbonButton Button_SaveAsDwg;
        private System.Windows.Forms.Timer timer1;
        private RibbonButton Button_toCAD;
        private RibbonSeparator ribbonSeparator6;
        private RibbonPanel ribbonPanel15;
        private RibbonTextBox ribbonTextBox4;
        private RibbonTextBox ribbonTextBox_b1;
        private RibbonTextBox ribbonTextBox_b2;
        private RibbonTextBox ribbonTextBox_b3;
        private RibbonTextBox ribbonTextBox_b4;
        private RibbonTextBox ribbonTextBox_b5;
        private RibbonSeparator ribbonSeparator7;
        private RibbonButton ribbonButton1;
        private RibbonCheckBox ribbonCheckBox1;
        private RibbonTextBox ribbonTextBox5;
        private RibbonTextBox ribbonTextBox6;
        private RibbonButton ribbonButton2;
        private RibbonButton ribbonButton3;
        private RibbonButton ribbonButton4;
        private RibbonTextBox ribbonTextBox7;
        private RibbonButton ribbonButton5;
        private RibbonCheckBox ribbonCheckBox2;
        private RibbonTextBox ribbonTextBox8;
        private RibbonTextBox ribbonTextBox9;
        private RibbonButton ribbonButton6;
        private RibbonButton ribbonButton7;
        private RibbonSeparator ribbonSeparator11;
        private RibbonButton ribbonButton8;
        private RibbonButton ribbonButton9;
        private RibbonTextBox ribbonTextBox10;
        private RibbonTextBox ribbonTextBox11;
        private RibbonSeparator ribbonSeparator12;
        private RibbonTextBox ribbonTextBox12;
        private RibbonTextBox ribbonTextBox13;
        private RibbonButton ribbonButton10;
        private RibbonButton ribbonButton11;
        private RibbonButton ribbonButton12;
        private RibbonPanel ribbonPanel16;
        private RibbonPanel ribbonPanel17;
        private RibbonPanel ribbonPanel18;
        private RibbonSeparator ribbonSeparator13;
        private RibbonTextBox ribbonTextBox14;
        private RibbonTextBox ribbonTextBox15;
        private RibbonButton ribbonButton22;
        private RibbonButton ribbonButton23;
        private RibbonButton ribbonButton39;
        private RibbonButton ribbonButton40;
        private RibbonTextBox ribbonTextBox16;
        private RibbonButton Button_search;
        private ToolStripStatusLabel toolStripLabel_fold;
        private ColorDialog colorDialog1;
        private RibbonPanel ribbonPanel19;
        private RibbonComboBox ComboBox_color;
        private RibbonButton ribbonButton21;
        private RibbonButton ribbonButton41;
        private RibbonButton ribbonButton42;
        private RibbonButton ribbonButton43;
        private RibbonButton ribbonButton44;
        private RibbonButton ribbonButton45;
        private RibbonButton ribbonButton46;
        private RibbonButton ribbonButton47;
        private RibbonTab ribbonTab6;
        private RibbonPanel ribbonPanel21;
        private RibbonButton Button_help;
        private RibbonButton Button_video;
        private RibbonButton Button_xiaoE;
        private RibbonButton Button_about;
        private RibbonButton ribbonButton37;
        private RibbonPanel ribbonPanel22;
        private RibbonButton ribbonButton48;
        private RibbonButton ribbonButton49;
        private RibbonButton ribbonButton50;
        private RibbonButton ribbonButton51;
        private RibbonButton ribbonButton52;
        private RibbonButton ribbonButton53;
        private RibbonSeparator ribbonSeparator14;
        private RibbonSeparator ribbonSeparator9;
        private RibbonSeparator ribbonSeparator8;
        private RibbonTextBox ribbonTextBox17;
        private RibbonButton Button_saveSetting;
        private RibbonSeparator ribbonSeparator10;
        private RibbonSeparator ribbonSeparator15;
        private RibbonSeparator ribbonSeparator16;
        private RibbonSeparator ribbonSeparator17;
        private RibbonSeparator ribbonSeparator18;
        private RibbonSeparator ribbonSeparator19;
        private RibbonSeparator ribbonSeparator20;
        private RibbonSeparator ribbonSeparator21;
        private RibbonSeparator ribbonSeparator22;
        private RibbonPanel ribbonPanel3;
        private RibbonPanel ribbonPanel20;
        private RibbonTextBox ribbonTextBox18;
        private RibbonComboBox ribbonComboBox1;
        private RibbonTextBox ribbonTextBox19;
        private RibbonButton ribbonButton54;
        private RibbonButton ribbonButton55;
        private RibbonButton ribbonButton56;
        private RibbonButton ribbonButton57;
        private RibbonButton ribbonButton58;
        private RibbonPanel ribbonPanel23;
        private RibbonButton ribbonButton59;
        private RibbonButton ribbonButton60;
        private RibbonComboBox ribbonComboBox2;
        private RibbonButton ribbonButton61;
        private RibbonButton ribbonButton62;
        private RibbonButton ribbonButton63;
        private RibbonButton ribbonButton64;
        private RibbonSeparator ribbonSeparator23;
        private RibbonSeparator ribbonSeparator24;
        private Panel panel1;
        private Panel panel2;
        private PictureBox pictureBox_min;
        private PictureBox pictureBox_max;
        private PictureBox pictureBox_redo;
        private PictureBox pictureBox_undo;
        private PictureBox pictureBox_save;
        private PictureBox pictureBox_close;
        private Label label1;
        private RibbonButton ribbonButton65;
        private RibbonButton ribbonButton66;
        private RibbonSeparator ribbonSeparator25;
        private RibbonPanel ribbonPanel24;
        private RibbonButton ribbonButton68;
        private RibbonButton ribbonButton69;
        private RibbonSeparator ribbonSeparator28;
        private RibbonButton ribbonButton70;
        private RibbonTab ribbonTab7;
        private RibbonPanel ribbonPanel25;
        private RibbonButton ribbonButton24;
        private RibbonButton ribbonButton71;
        private RibbonPanel ribbonPanel26;
        private RibbonTextBox ribbonTextBox20;
        private RibbonButton ribbonButton72;
        private RibbonPanel ribbonPanel27;
        private RibbonButton ribbonButton73;
        private RibbonTextBox ribbonTextBox21;
        private RibbonSeparator ribbonSeparator26;

        /// <summary>
        /// Order matters: controls exist only after InitializeComponent, and SnowAttribute.Command
        /// and CreatorEntity are set before Loaddll, so they are already in place when plug-in
        /// loading methods run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MForm()
        {
            InitializeComponent();
            string v = Application.ProductVersion;
            // If P.dat exists beside the executable, its file version replaces the product version
            // in the title; otherwise Application.ProductVersion is used.
            string plt = Application.StartupPath + "\\P.dat";
            if (File.Exists(plt))
            {
                v = FileVersionInfo.GetVersionInfo(plt).FileVersion;
            }
            this.title += v;
            ribbonTab5.Visible = false;       //直接显示绘图

            ribbonButton51.Enabled = false;   //隐藏保存图块功能
            ribbonButton53.Enabled = false;   //隐藏图块编辑框
            ribbonButton37.Enabled = false;   //下载资源
            ribbonButton12.Enabled = false;   //次梁相交
            ribbonButton56.Enabled = false;   //次梁次梁相交
            this.Text = title;
            label1.Text = this.Text;
            this.MaximizedBounds = Screen.PrimaryScreen.WorkingArea;         //窗体最大化时 不遮蔽任务栏
            // A single property control feeds both the graphics-property panel and the file
            // catalog, so selections in the catalog show up in that same grid.
            EntityPropertyControl pgr = new EntityPropertyControl();
            PropertyGrid = pgr.PropertyGrid;
            PanelItem图形属性.AddControl(pgr);
            // Two-way link: the catalog creates drawings through project.AddDrawing, and the
            // project raises AddDrawingEvent back into this form's AddDrawing.
            FileCatalog = new FileCatalog(this.eFormMDI1,pgr.PropertyGrid);
            FileCatalog.AddDrawing = project.AddDrawing;
            PanelItem目录.AddControl(FileCatalog);
            project.AddDrawingEvent += AddDrawing;
            MenuHandle menuHandle = new MenuHandle(ribbon1);
            menuHandle.Load();                    //加载图块
            Si = Loads.LoadAssem();
            // Static hooks on SnowAttribute, so any loaded plug-in can reach this form's Command
            // and CreatorEntity without holding a reference to the form.
            SnowAttribute.Command = Command;
            SnowAttribute.CreatorEntity = CreatorEntity;

            Loaddll();
        }

        #region 窗体
        /// <summary>
        /// Runs once the window is loaded, after the constructor has already loaded plug-ins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MForm_Load(object sender, EventArgs e)
        {
            AddPathMenuItem();
            String[] args = Program.data;
            // These are the arguments Program.Main was given: args[0] is the "activate" argument
            // it requires, so args[1] is the first file passed in. Any further arguments are
            // ignored.
            if (args.Length > 1)
            {
                // This local hides the static fileName field, so opening a file here does not set
                // that field.
                string fileName = args[1];
                myOpenFile(fileName);
            }
            // Chooses the seventh drop-down entry as the starting drawing colour; the combo box
            // needs at least seven items.
            ComboBox_color.SelectedItem = ComboBox_color.DropDownItems[6];

            // The stored option must be a boxed int for this cast. Its absolute value, capped at
            // 60, gives minutes, and 0 becomes 10: for example -5 gives 5 minutes, which is 300000
            // ms.
            int l = (int)BaseLib.UtilityB.Option["Ar", "Time"];
            l = Math.Abs(l);
            if (l > 60)
            {
                l = 60;
            }
            timer1.Interval = (l == 0 ? 10 : l) * 60000;
            if (timer1.Interval > 50000)
            {
                timer1.Start();
            }
            // Only widths from 101 to 499 are restored; values outside that range leave the
            // designer's splitter distance as it is.
            int m = BasePlate.Properties.Settings.Default.distance;
            if (m > 100 && m < 500)
            {
                this.splitContainer1.SplitterDistance = m;
            }
            SetPanel2();
            // Any error from Loads.FileRelation is swallowed, so a failure there does not stop the
            // window from opening.
            try
            {
                Loads.FileRelation();
            }
            catch { }

        }

        /// <summary>
        /// Options, config and splitter width are saved before the prompt, so they are stored even
        /// when the user then cancels closing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            BaseLib.UtilityB.Option.Save();
            Grand.ConfigKeeper.Save();
            int m = this.splitContainer1.SplitterDistance;
            if (m > 100 && m < 500)
            {
                BasePlate.Properties.Settings.Default.distance = m;
            }
            BasePlate.Properties.Settings.Default.Save();

            // With no drawings there is no prompt; closing goes straight on to exit.
            if (project.DrawingS.Count != 0)
            {

                DialogResult dr = MessageBox.Show("请保存绘图数据，保存后再退出！\n是：退出前保存绘图数据\n否：退出前不保存绘图数据\n取消：取消退出本软件！", "乐清市建筑力学程序",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                // Cancel keeps the window open. e can be null when this is called directly, and
                // then the method only returns.
                if (dr == DialogResult.Cancel)
                {
                    if (e != null)
                    {
                        e.Cancel = true;
                    }
                    return;
                }
                else if (dr == DialogResult.Yes)
                {
                    SaveFile();
                }
            }

            // Ends the whole process with code 0, after Yes (save first) or No (no save).
            Environment.Exit(0);
        }
        #endregion

        /// <summary>
        /// 加载DLL插件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Loaddll()
        {
            // The list file is DLL\EditDll.dat under the startup folder; if either the folder or
            // the file is missing, no plug-ins are loaded.
            string p = Application.StartupPath + "\\DLL";
            if (!Directory.Exists(p))
            {
                return;
            }
            p += "\\EditDll.dat";
            if (!File.Exists(p))
            {
                return;
            }
            // The list is read as GB2312, one path per line.
            using (StreamReader fs = new StreamReader(p, Encoding.GetEncoding("GB2312")))
            {
                while (!fs.EndOfStream)
                {
                    // Each line is trimmed and every "?" becomes the startup path, so
                    // "?\DLL\A.dll" turns into "<startup>\DLL\A.dll". Blank lines and lines
                    // starting with "//" are skipped.
                    string s = fs.ReadLine().Trim().Replace("?", Application.StartupPath);
                    if (s == "" || s.StartsWith("//"))
                    {
                        continue;
                    }
                    Loaddll(s);

                }
            }
        }

        /// <summary>
        /// 加载DLL插件
        /// </summary>
        /// <param name="pth">dll链接库路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Loaddll(string pth)
        {
            // A path that does not exist is skipped without any message.
            if (!File.Exists(pth))
            {
                return;
            }
            Assembly a = Assembly.LoadFile(pth);
            if (a == null)
            {
                return;
            }

            
            // Ribbon entries from the assembly are loaded first. The assembly is then added to
            // UtilityB.AssemblyS, so later lookups can search its types.
            MenuHandle menuHandle = new MenuHandle(ribbon1);
            menuHandle.Load(a);                                            //加载DLL目录上的图块    
            BaseLib.UtilityB.AssemblyS.Add(a);


            // Only exported types are examined. A type whose direct base is UserControl is used
            // only if it carries SnowAttribute; such a type without the attribute is skipped
            // entirely and none of its loading methods run.
            Type[] ts = a.GetExportedTypes();
            foreach (Type t in ts)
            {
                if (t.BaseType == typeof(UserControl))
                {
                    object[] objs = t.GetCustomAttributes(typeof(SnowAttribute), false);
                    if (objs != null && objs.Length > 0)
                    {
                        // Errors from creating the control, reading its image or running its
                        // loading methods are caught per type, so one failing control does not
                        // stop the rest of the assembly from loading.
                        try
                        {
                            UserControl c = (UserControl)Activator.CreateInstance(t);
                            string pName = ((SnowAttribute)objs[0]).ControlName;
                            Image b = GetDllImage(c.GetType(), ((SnowAttribute)objs[0]).ImageName);
                            // Every marked control is placed in the push panel under its name and
                            // image, then gets its loading methods run.
                            pushPanel1.Items.AddItemControl(c, ((SnowAttribute)objs[0]).ControlName, false, (Image)b);
                            LoadingEvent(t, c);
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    // Types that are not direct UserControls get no instance here; LoadingEvent
                    // creates one only if it has an instance method to call.
                    LoadingEvent(t, null);
                }

            }
        }
        
        /// <summary>
        /// Calls each non-virtual method of t that carries Snow.LoadingEvent, passing this form as
        /// the only argument, so every such method must take exactly one parameter that accepts an
        /// MForm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadingEvent(Type t, object cobj)
        {
            // Public and non-public, static and instance methods are all searched; virtual methods
            // are skipped by the next check.
            MethodInfo[] mfs = t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            if (mfs.Length > 0)
            {
                foreach (MethodInfo mi in mfs)
                {
                    if (!mi.IsConstructor && !mi.IsVirtual)
                    {
                        object[] mobjs = mi.GetCustomAttributes(typeof(Snow.LoadingEvent), false);
                        if (mobjs.Length > 0)
                        {
                            // Static methods are invoked with no target.
                            if (mi.IsStatic)
                            {
                                mi.Invoke(null, new object[] { this });
                            }
                            else
                            {
                                // When no control was passed, one instance is created on the first
                                // instance method and reused for every later method of the same
                                // type.
                                if (cobj == null)
                                {
                                    cobj = Activator.CreateInstance(t);
                                }
                                mi.Invoke(cobj, new object[] { this });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up image n in the plug-in assembly's "&lt;assembly name&gt;.Properties.Resources"
        /// table; a blank name gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Image GetDllImage(Type ty, string n)
        {
            if (string.IsNullOrWhiteSpace(n))
            {
                return null;
            }
            string str = ty.Assembly.GetName().Name + ".Properties.Resources";
            ResourceManager rm = new ResourceManager(str, ty.Assembly);
            if (rm == null)
            {
                return null;
            }
            // GetObject with a null culture uses the current UI culture. A missing entry gives
            // null, a non-Bitmap entry makes the cast throw, and a missing resource table makes
            // GetObject throw; in Loaddll the surrounding try catches both throws.
            object o = rm.GetObject(n, null);
            return (Bitmap)o;
        }


        #region 二次开发 获取属性

        /// <summary>
        /// Entry point for plug-ins through SnowAttribute.Command. The command text is trimmed and
        /// lower-cased, val carries its argument, and unknown commands return null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private object Command(string txt, object val)
        {
            if (string.IsNullOrWhiteSpace(txt))
            {
                return null;
            }
            txt = txt.Trim().ToLower();
            SnowDraw sd;
            Drawing dw;
            object[] o1;
            switch (txt)
            {
                // All of these aliases return the active editor object of the MDI area, or null if
                // there is none.
                case "editor":
                case "getsnowdraw":
                case "activedoc":
                case "textentity":
                case "pipentool":
                case "ω":
                    sd = (SnowDraw)eFormMDI1.GetProperty("Editor");
                    return sd;
                case "view":
                    sd = (SnowDraw)eFormMDI1.GetProperty("Editor");
                    if (sd != null)
                    {
                        return sd.GetEditor;
                    }
                    return null;
                // val must be exactly object[] holding name/value pairs: {"a", 1, "b", 2} stores
                // a=1 and b=2 in the active drawing. The loop stops at the first non-string name,
                // and an odd last item is ignored. The command returns null.
                case "setpara":
                case "setparas":
                    dw = (Drawing)eFormMDI1.GetProperty("Drawing");
                    if (dw != null && val != null && val.GetType() == typeof(object[]))
                    {
                        o1 = val as object[];
                        if (o1.Length > 1)
                        {
                            for (int i = 1; i < o1.Length; i += 2)
                            {
                                if (!(o1[i - 1] is string))
                                {
                                    break;
                                }
                                dw.AddValue((string)o1[i - 1], o1[i]);
                            }
                        }
                    }
                    break;
                case "getpara":
                    dw = (Drawing)eFormMDI1.GetProperty("Drawing");
                    if (dw != null && val != null && val is string)
                    {
                        return dw.GetValue((string)val);
                    }
                    return null;
                case "savepath":
                case "getcurrentfilepath":
                    return savePath;
                case "save":
                    SaveFile();
                    return null;
                case "drawingcount":
                    return project.DrawingS.Count;
                // val must be a boxed int index into project.DrawingS; the index is not checked
                // here.
                case "drawing_entitys":
                    return project.DrawingS[(int)val].EntityS;
                case "drawing_elevation":
                    return project.DrawingS[(int)val].Elevation;
                case "drawing_originpoint":
                    return project.DrawingS[(int)val].OriginPoint;
                case "drawing_floors":
                    return project.DrawingS[(int)val].Floors;
                case "drawing_height":
                    return project.DrawingS[(int)val].Height;
                case "setsetupeject":
                    // val is {key of the drawing's entities, name, value}; the value is kept in
                    // that drawing, so it is saved with the project.
                    o1 = (object[])val;
                    dw = project.DrawingS.Find(d => d.EntitySHashCode == (int)o1[0]);
                    if (dw != null)
                    {
                        dw.AddValue((string)o1[1], o1[2]);
                    }
                    return null;
                case "getsetupeject":
                    // Find returns null when no drawing has that entity key, and then so does this
                    // command.
                    o1 = (object[])val;
                    dw = project.DrawingS.Find(d => d.EntitySHashCode == (int)o1[0]);
                    return dw == null ? null : dw.GetValue((string)o1[1]);
                case "mainbestform":
                    // A plug-in window shown over the main window.
                    Form f = (Form)val;
                    f.Owner = this;
                    f.Show();
                    f.Activate();
                    return null;
                // get_allitems is given null for every ribbon item, or a ribbon item type to
                // return only items of that type.
                case "allitems":
                    return get_allitems(null);
                case "alltextbox":
                    return get_allitems(typeof(RibbonTextBox));
                case "allribbonbutton":
                    return get_allitems(typeof(RibbonButton));
                case "allcheckbox":
                    return get_allitems(typeof(RibbonCheckBox));
            }
            return null;
        }
        #endregion
    }
}
