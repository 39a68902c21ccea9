/*
 * Wires the main form's ribbon buttons to project, drawing and tool actions. File buttons drive
 * open, save and DWG export through `project`, `savePath`, the title bar and the drawing tree.
 * Edit buttons (undo, redo, copy, paste, print, export) look up the active drawing editor and pass
 * work to it, either by a named reflective call or by handing it a tool delegate. Copy and paste
 * pass selected entities through the clipboard as one byte array with a fixed leading marker. The
 * last handlers collapse the side panel, open save and mouse settings, show help, and launch or
 * download a helper program on a background thread.
 */
using BaseLib;
using Grand;
using OfficeToolStrip;
using Snow;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
namespace BasePlate {
    /// <summary>
    /// 构件 页面
    /// </summary>
    public partial class MForm : Form {
        /// <summary>
        /// 获取 对象名,对象
        /// </summary>
        /// <param name="t">为空表示全部类型</param>
        /// <returns></returns>
        public Dictionary<string, RibbonItem> get_allitems(Type t) {
            // Builds a map from a composite key to every non-separator item placed directly in a
            // panel's Items collection. The type match is exact, so subclasses of `t` are skipped.
            // The key joins the item's type name, tab text, panel text and item text with fixed
            // separators.
            Dictionary<string, RibbonItem> allitems = new Dictionary<string, RibbonItem>();
            List<string> showTexts = new List<string>();
            string showsName = "";
            foreach (RibbonTab tab in ribbon1.Tabs) {
                foreach (RibbonPanel pan in tab.Panels) {
                    foreach (RibbonItem it in pan.Items) {
                        if (t == null || it.GetType() == t) {
                            if (!(it is RibbonSeparator)) {
                                string sn = it.GetType().Name + Resources.StringTable.GetString(8752) + tab.Text + Resources.StringTable.GetString(8758) + pan.Text + Resources.StringTable.GetString(8764) + it.Text;
                                // Duplicate keys get a numeric suffix starting at 2. Three items
                                // with the same key K are stored as K, K2 and K3. For the third,
                                // K2 is already taken, so `i` moves on to 3.
                                int i = 1;
                                while (allitems.ContainsKey(sn)) {
                                    i++;
                                    if (!allitems.ContainsKey(sn + i)) {
                                        sn += i;
                                    }
                                }
                                allitems.Add(sn, it);
                                showsName += sn + Resources.StringTable.GetString(8770);
                            }
                        }
                    }
                }
            }
            // `showsName` collects the same keys, but only the dictionary is returned.
            return allitems;
        }
        /// <summary>
        /// 创建对象 工程设置用到
        /// </summary>
        /// <param name="name"></param>
        /// <param name="vs"></param>
        /// <returns></returns>
        private Snow.Entity CreatorEntity(string name, object[] vs) {
            // Recognises a single entity name. That name needs a DbPolyline as the first argument
            // and wraps it in a MultiLines. Any other name, a missing argument or a wrong argument
            // type yields null.
            if (name != null && name == Resources.StringTable.GetString(8776)) {
                if (vs == null || vs.Length == 0 || !(vs[0] is DbPolyline)) {
                    return null;
                }
                return new BaseLib.MultiLines((DbPolyline)vs[0]);
            }
            return null;
        }
        /// <summary>
        /// 选择元素改变
        /// </summary>
        /// <param name="sender"></param>
        private void SeleEntityChanged(List<Snow.Entity> sender) {
            // The property grid edits an entity only when exactly one is selected. An empty, null
            // or multiple selection clears the grid so it never shows a stale object.
            if (PropertyGrid == null) {
                return;
            }
            if (sender == null || sender.Count != 1) {
                PropertyGrid.SelectedObject = null;
                return;
            }
            PropertyGrid.SelectedObject = sender[0];
        }
        private void Button_OpenFile_Click(object sender, EventArgs e) {
            OpenFile();
        }
        private void Button_search_Click(object sender, EventArgs e) {
            OpenFile();
        }
        public void OpenFile() {
            // The file is opened only when the dialog is confirmed; cancelling leaves the current
            // project untouched.
            OpenFileDialog file = new OpenFileDialog();
            file.Filter = Resources.StringTable.GetString(8800);
            file.Title = Resources.StringTable.GetString(8824);
            if (file.ShowDialog() == DialogResult.OK) {
                myOpenFile(file.FileName);
            }
        }
        private void myOpenFile(string txt) {
            try {
                // `savePath` and the title change only after the project has loaded, so a failed
                // open keeps the previous path.
                project.OpenFile(txt);
                AddPath(txt);
                savePath = txt;
                SetTitle(savePath);
                SetColor();
            }
            catch (Exception eem) {
                // After a failed load the project is replaced by an empty one. The catalog's
                // AddDrawing delegate and the AddDrawingEvent handler must be attached to the new
                // instance, or the drawing tree would stop following the project.
                project = new EProject();
                FileCatalog.AddDrawing = project.AddDrawing;
                project.AddDrawingEvent += AddDrawing;
                MessageBox.Show(eem.Message, Resources.StringTable.GetString(8832));
            }
        }
        /// <summary>
        /// 设置Ttile
        /// </summary>
        public void SetTitle(string path) {
            // The path is passed through ThisPlate.ReplacePath twice, with modes 0 and 1, before
            // it goes into the caption. `label1` mirrors the form caption.
            ThisPlate.ReplacePath(ref path, 0, true);
            ThisPlate.ReplacePath(ref path, 1, true);
            Text = title + Resources.StringTable.GetString(8848) + path + Resources.StringTable.GetString(8860);
            label1.Text = Text;
        }
        /// <summary>
        /// 设置属性栏颜色
        /// </summary>
        private void SetColor() {
        }
        /// <summary>
        /// 加载图层
        /// </summary>
        private void AddDrawing() {
            // Rebuilds the tree from scratch, with one node per drawing in project order. Each
            // node's Tag holds the drawing object itself rather than its name.
            FileCatalog.NodesClear();
            for (int i = 0; i < project.DrawingS.Count; i++) {
                TreeNode node = new TreeNode(project.DrawingS[i].Name) {
                    Tag = project.DrawingS[i],
                    ImageIndex = 0,
                };
                FileCatalog.AddNode(node);
            }
        }
        private void Button_SaveFile_Click(object sender, EventArgs e) {
            SaveFile();
        }
        private void SaveFile() {
            // The offset result of this polyline is not used by the save logic below.
            Point2d[] polyline = new[] {
            new Point2d(),
            new Point2d(500, 500),
            new Point2d(3000, 500),
            new Point2d(3500, 0),
            new Point2d(3500, 0)
            };
            Snow.Utility.OffsetPolyline(polyline, 100, 0);
            // An empty project that has never been saved is refused with a message instead of
            // writing an empty file.
            if (project.DrawingS.Count == 0 && savePath == "") {
                MessageBox.Show(Resources.StringTable.GetString(8866), Resources.StringTable.GetString(8882), MessageBoxButtons.OK, MessageBoxIcon.Question);
                return;
            }
            // Only an unsaved project prompts for a path. Later saves silently reuse `savePath`.
            // The dialog starts in a folder under the startup path and creates that folder if it
            // is missing.
            if (savePath == "") {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = Resources.StringTable.GetString(8894);
                saveFileDialog.Title = Resources.StringTable.GetString(8918);
                string p = Application.StartupPath;
                p += Resources.StringTable.GetString(8926);
                if (!Directory.Exists(p)) {
                    Directory.CreateDirectory(p);
                }
                saveFileDialog.InitialDirectory = p;
                if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                    savePath = saveFileDialog.FileName;
                }
            }
            // Reached with an empty path only when the dialog was cancelled.
            if (savePath == "") {
                return;
            }
            // Before the file is overwritten, its current contents are copied to the same name
            // plus a fixed suffix. The copy replaces any earlier one.
            if (File.Exists(savePath)) {
                File.Copy(savePath, savePath + Resources.StringTable.GetString(8940), true);
            }
            project.SaveFile(savePath);
            AddPath(savePath);
            SetTitle(savePath);
        }
        private void Button_OpenDWG_Click(object sender, EventArgs e) {
            OpenDwg();
        }
        private void Button_SaveAsDwg_Click(object sender, EventArgs e) {
            SaveAsDwg();
        }
        /// <summary>
        /// 打开CAD预览
        /// </summary>
        private void OpenDwg() {
            // One CADForm is reused while it is alive and is rebuilt once it has been closed
            // (disposed). It is added to the MDI host and asked to open the DXF on every call.
            if (JC_Form == null || JC_Form.IsDisposed) {
                JC_Form = new CADForm(project);
            }
            eFormMDI1.AddForm(JC_Form);
            JC_Form.OpenDXF();
        }
        /// <summary>
        /// 另存为dwg
        /// </summary>
        private void SaveAsDwg() {
            // The drawing editor is fetched through SnowAttribute.Command with a string key. With
            // no editor there is nothing to export, so the dialog is never shown.
            SnowDraw snow = (SnowDraw)SnowAttribute.Command(Resources.StringTable.GetString(8946), null);
            if (snow == null) {
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Resources.StringTable.GetString(8972);
            saveFileDialog.Title = Resources.StringTable.GetString(9010);
            if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                string path = saveFileDialog.FileName;
                // When the chosen name does not end with the expected text (compared without case
                // in the current culture), a second string is appended before saving.
                if (!path.EndsWith(Resources.StringTable.GetString(9020), StringComparison.CurrentCultureIgnoreCase)) {
                    path += Resources.StringTable.GetString(9032);
                }
                snow.SaveDWG(path);
            }
        }
        private void Button_undo_Click(object sender, EventArgs e) {
            Undo();
        }
        private void Button_redo_Click(object sender, EventArgs e) {
            Redo();
        }
        private void Button_copy_Click(object sender, EventArgs e) {
            Copy();
        }
        private void Button_paste_Click(object sender, EventArgs e) {
            Paste();
        }
        private void Button_print_Click(object sender, EventArgs e) {
            Print();
        }
        private void Button_totable_Click(object sender, EventArgs e) {
            ToTable();
        }
        private void Button_toCAD_Click(object sender, EventArgs e) {
            toCAD();
        }
        /// <summary>
        /// 撤回 
        /// </summary>
        private void Undo() {
            // Undo and Redo work by name, so any MDI child form can support them by declaring a
            // parameterless method with that name, of any visibility, instance or static. Forms
            // without such a method are silently skipped.
            Form form = eFormMDI1.CurrentForm;
            if (form == null) {
                return;
            }
            MethodInfo method = form.GetType().GetMethod(Resources.StringTable.GetString(9044), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            if (method == null) {
                return;
            }
            method.Invoke(form, null);
        }
        /// <summary>
        /// 撤销撤回
        /// </summary>
        private void Redo() {
            Form form = eFormMDI1.CurrentForm;
            if (form == null) {
                return;
            }
            MethodInfo method = form.GetType().GetMethod(Resources.StringTable.GetString(9068), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            if (method == null) {
                return;
            }
            method.Invoke(form, null);
        }
        /// <summary>
        /// 导出工程量
        /// </summary>
        private void ToTable() {
            // Hands the bill-of-materials drawing tool to the active editor. Nothing happens when
            // no editor is available.
            SnowDraw snow = (SnowDraw)SnowAttribute.Command(Resources.StringTable.GetString(9090), null);
            if (snow == null) {
                return;
            }
            snow.Command(BaseLib.OutLiaoBiaoTool.Draw, true);
        }
        /// <summary>
        /// 打印
        /// </summary>
        private void Print() {
            // Unlike the other actions, the editor is read from the MDI host's "Editor" property
            // rather than through SnowAttribute.Command.
            SnowDraw snow = (SnowDraw)eFormMDI1.GetProperty("Editor");
            if (snow == null) {
                return;
            }
            snow.Command(Printing, true);
        }
        /// <summary>
        /// 智能打印
        /// </summary>
        /// <param name="t"></param>
        private static void Printing(Editor t) {
            // Two clicks define the print window. The second click shows a rubber-band rectangle
            // anchored at the first point, and cancelling either prompt aborts.
            PromptPointResult result = t.GetPoint(Resources.StringTable.GetString(9116));
            if (result.Status != PromptStatus.Return) {
                return;
            }
            PromptPointResult result2 = t.GetPoint(Resources.StringTable.GetString(9134), new Rectang2DJig(result.Value.To2d(), System.Drawing.Color.White, 1));
            if (result2.Status != PromptStatus.Return) {
                return;
            }
            Bound2d bound2d;
            bound2d = new Bound2d(result.Value.To2d(), result2.Value.To2d());
            // Windows under 100 units in either direction are ignored. For example, corners (0,0)
            // and (250,80) give a height of 80, so nothing is printed.
            if (bound2d.Width < 100.0 || bound2d.Height < 100.0) {
                return;
            }
            // The print dialog opens only when at least one entity lies in the window. It receives
            // the window's two corners and the entities that were found.
            List<Snow.Entity> list = t.FindEntityAll(new Point3d(bound2d.X1, bound2d.Y1, 0.0), new Point3d(bound2d.X2, bound2d.Y2, 0.0), false, null);
            if (list.Count == 0) {
                return;
            }
            PrintingForm printingForm = new PrintingForm(t, new Point2d(bound2d.X1, bound2d.Y1), new Point2d(bound2d.X2, bound2d.Y2), list);
            t.ShowDialog(printingForm);
        }
        /// <summary>
        /// 导出图层
        /// </summary>
        private void toCAD() {
            // Hands the CAD-export drawing tool to the active editor, in the same way as ToTable.
            SnowDraw snow = (SnowDraw)SnowAttribute.Command(Resources.StringTable.GetString(9148), null);
            if (snow == null) {
                return;
            }
            snow.Command(BaseLib.DrawCADTool.Draw, true);
        }
        /// <summary>
        /// 复制图纸 
        /// </summary>
        private void Copy() {
            // Copying needs an editor with a non-empty selection.
            SnowDraw snow = (SnowDraw)SnowAttribute.Command(Resources.StringTable.GetString(9174), null);
            if (snow == null || snow.SeleEntityS.Count == 0) {
                return;
            }
            // These eleven marker bytes start the clipboard payload, and Paste compares each of
            // them before trusting the data.
            byte[] key = new byte[] {
            1,3,7,8,0,8,8,7,8,3,3
            };
            SnowFile m = new SnowFile();
            m.Write(key);
            // Layout: the marker, an Int32 count, then for each entity its full type name followed
            // by its own serialized fields. Paste reads the data back in exactly this order.
            m.WriteInt32(snow.SeleEntityS.Count);
            for (int i = 0; i < snow.SeleEntityS.Count; i++) {
                m.WriteString(snow.SeleEntityS[i].GetType().FullName);
                snow.SeleEntityS[i].WriteFiele(m);
            }
            // Reduction is called on the editor only after every selected entity has been
            // serialized.
            snow.Reduction();
            byte[] array = m.ToArray();
            m.Close();
            // The array is placed on the clipboard with the copy flag set, so the data can remain
            // available after the application exits.
            Clipboard.SetDataObject(array, true);
        }
        /// <summary>
        /// 粘贴图纸
        /// </summary>
        private void Paste() {
            SnowDraw snow = (SnowDraw)SnowAttribute.Command(Resources.StringTable.GetString(9200), null);
            if (snow == null) {
                return;
            }
            IDataObject dataObject = Clipboard.GetDataObject();
            if (dataObject == null) {
                return;
            }
            if (!dataObject.GetDataPresent(typeof(byte[]))) {
                return;
            }
            byte[] array = (byte[])dataObject.GetData(typeof(byte[]));
            // Payloads shorter than 30 bytes or with any marker byte differing are ignored. This
            // rejects byte arrays put on the clipboard by other sources.
            if (array.Length < 30 || array[0] != 1 || array[1] != 3 || array[2] != 7 || array[3] != 8 || array[4] != 0 || array[5] != 8 || array[6] != 8 || array[7] != 7 || array[8] != 8 || array[9] != 3 || array[10] != 3) {
                return;
            }
            SnowFile snowFile = new SnowFile(array);
            // Reading starts right after the eleven marker bytes, at the entity count.
            snowFile.Position = 11L;
            int num = snowFile.ReadInt32();
            if (num == 0) {
                return;
            }
            List<Snow.Entity> list = new List<Snow.Entity>();
            for (int i = 0; i < num; i++) {
                string str = snowFile.ReadString();
                object obj = UtilityB.Newobject(str);
                if (obj == null) {
                    // A type name that cannot be instantiated ends the loop. Entities read before
                    // it are still pasted, and later ones are dropped because the stream position
                    // cannot be recovered.
                    break;
                }
                Snow.Entity entity = (Snow.Entity)obj;
                entity.ReadFiele(snowFile);
                list.Add(entity);
            }
            snowFile.Close();
            if (list.Count == 0) {
                return;
            }
            // The entities are not inserted directly. A clipboard tool holding them is made the
            // editor's active tool.
            snow.setTool(new BaseLib.ClipboardEntityTool(list));
        }
        /// <summary>
        /// 折叠或者打开工程管理器
        /// </summary>
        private void toolStripLabel_fold_Click(object sender, EventArgs e) {
            // Toggles on the label text. Collapsing first saves the current splitter width in
            // `left`, then shrinks the panel to 25. Expanding restores that saved width, so it
            // depends on a collapse having happened first.
            if (toolStripLabel_fold.Text == Resources.StringTable.GetString(9226)) {
                left = splitContainer1.SplitterDistance;
                splitContainer1.SplitterDistance = 25;
                toolStripLabel_fold.Text = Resources.StringTable.GetString(9234);
                toolStripLabel_fold.Image = BasePlate.Properties.Resources.left2;
            }
            else {
                splitContainer1.SplitterDistance = left;
                toolStripLabel_fold.Text = Resources.StringTable.GetString(9242);
                toolStripLabel_fold.Image = BasePlate.Properties.Resources.left;
            }
        }
        private void Button_saveSetting_Click_1(object sender, EventArgs e) {
            // The settings form receives the timer and the SaveFile callback.
            SaveForm form = new SaveForm(timer1, SaveFile);
            form.Show();
        }
        private void timer1_Tick(object sender, EventArgs e) {
            // Every timer tick opens a new settings form, just as the button does.
            Button_saveSetting_Click_1(sender, e);
        }
        /// <summary>
        /// 鼠标设置
        /// </summary>
        private void Button_mouse_Click(object sender, EventArgs e) {
            ToolForm form = new ToolForm();
            form.ShowDialog();
        }
        private void Button_help_Click(object sender, EventArgs e) {
            // Every file in the help folder whose path contains one string and ends with another
            // is opened, so several matches open several documents. The online fallback runs only
            // when the folder is missing or nothing matched.
            string path = Application.StartupPath + Resources.StringTable.GetString(9250);
            bool notOpen = true;
            if (Directory.Exists(path)) {
                string[] files = Directory.GetFiles(path);
                foreach (string file in files) {
                    if (file.Contains(Resources.StringTable.GetString(9266)) && file.EndsWith(Resources.StringTable.GetString(9282))) {
                        Process.Start(file);
                        notOpen = false;
                    }
                }
            }
            if (notOpen) {
                openUrl(Resources.StringTable.GetString(9294));
            }
        }
        /// <summary>
        /// 打开帮助文档，支持跳转
        /// </summary>
        /// <param name="url"></param>
        public static void openUrl(string url) {
            // The network check only shows a message; the launch below runs either way.
            if (!NetworkInterface.GetIsNetworkAvailable()) {
                MessageBox.Show(Resources.StringTable.GetString(9354));
            }
            // A hidden process is started with redirected input and output. A formatted command
            // line carrying `url` is written to its standard input.
            using (Process process = new Process()) {
                process.StartInfo.FileName = Resources.StringTable.GetString(9398);
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                string cmdExe = string.Format(Resources.StringTable.GetString(9416), Resources.StringTable.GetString(9546), url);
                process.StandardInput.WriteLine(cmdExe);
                process.StandardInput.AutoFlush = true;
                // Blocks the calling thread until the launched process exits.
                process.WaitForExit();
            }
        }
        private void Button_xiaoE_Click(object sender, EventArgs e) {
            // If a process with a fixed name is already running, the user is asked whether to
            // continue, and answering No stops here.
            if (Process.GetProcessesByName(Resources.StringTable.GetString(9560)).Length > 0) {
                DialogResult result = MessageBox.Show(Resources.StringTable.GetString(9574), Resources.StringTable.GetString(9618), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (result == DialogResult.No) {
                    return;
                }
            }
            // A true result from files() means the local copy is absent or incomplete and must be
            // downloaded. Download needs both the user's consent (No is the default button) and a
            // working connection. Otherwise the local program is started.
            if (files()) {
                if (MessageBox.Show(Resources.StringTable.GetString(9630), Resources.StringTable.GetString(9652), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                    if (!IsConnectedInternet()) {
                        MessageBox.Show(Resources.StringTable.GetString(9660), Resources.StringTable.GetString(9704));
                        return;
                    }
                    down();
                }
            }
            else {
                Process process = Process.Start(localPath + Resources.StringTable.GetString(9716));
                process.Dispose();
                process.Close();
            }
        }
        private static bool files() {
            // A missing install folder counts as incomplete.
            if (!Directory.Exists(localPath)) {
                return true;
            }
            List<string> list = new List<string> {
                Resources.StringTable.GetString(9738),Resources.StringTable.GetString(9770),
                Resources.StringTable.GetString(9792),Resources.StringTable.GetString(9846),
                Resources.StringTable.GetString(9886),Resources.StringTable.GetString(9908),
                Resources.StringTable.GetString(9944),Resources.StringTable.GetString(9966),
                Resources.StringTable.GetString(10008),Resources.StringTable.GetString(10042),
                Resources.StringTable.GetString(10074),Resources.StringTable.GetString(10114),
                Resources.StringTable.GetString(10164),Resources.StringTable.GetString(10214),
                Resources.StringTable.GetString(10262),Resources.StringTable.GetString(10292),
                Resources.StringTable.GetString(10330),Resources.StringTable.GetString(10366)
            };
            foreach (string safe in list) {
                // The first missing file from the list triggers a full cleanup. Every listed file
                // still present is deleted, and so is every file in a subfolder. This ensures a
                // fresh download does not mix with leftover files.
                if (!File.Exists(localPath + safe)) {
                    foreach (string local in list) {
                        if (File.Exists(localPath + local)) {
                            File.Delete(localPath + local);
                        }
                    }
                    string dirlocal = localPath + Resources.StringTable.GetString(10404);
                    if (Directory.Exists(dirlocal)) {
                        DirectoryInfo info = new DirectoryInfo(dirlocal);
                        FileInfo[] fs = info.GetFiles();
                        foreach (FileInfo f in fs) {
                            f.Delete();
                        }
                    }
                    return true;
                }
            }
            // False is returned only when every listed file is present.
            return false;
        }
        private static void down() {
            // Only one download thread runs at a time. A second request while it is alive only
            // shows a message.
            if (myThread != null && myThread.IsAlive) {
                MessageBox.Show(Resources.StringTable.GetString(10424), Resources.StringTable.GetString(10452));
                return;
            }
            // The thread is marked as a background thread, so it does not keep the process alive
            // after the main form closes.
            myThread = new Thread(ThreadMethod) {
                IsBackground = true,
                Name = Resources.StringTable.GetString(10464)
            };
            myThread.Start();
        }
    }
}
