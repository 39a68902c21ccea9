/*
 * Keeps one project's state and moves it between the grid and disk: the project name, a Setting, a
 * QuaveroKu, the LianJie entity list, and a DataGridView in which each row is one floor. Each row
 * holds the name in cell 0, the bottom elevation in cell 1, the storey-height text in cell 2, the
 * floor file name in cell 3 and a second elevation in cell 4. A row's Tag holds the loaded Floor,
 * or null until it is read. Opening inserts each row at index 0, so the bottom floor ends up as
 * the last grid row, and the row-number helpers convert a bottom-up index with Count - 1 - row.
 * SaveZhu writes every part into one folder under results, and OpenFile_new plus Get_dy_lj_sz read
 * them back from the static path. Floors load lazily through GetFloor and are then cached in the
 * row Tag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using System.Runtime.CompilerServices;
using Bamboo;
using Cherry;
using WallColumn.窗体;
using WallColumn.柱工程;
using Enchor;
using static WallColumn.WallData;

namespace WallColumn
{
    public class Engineering
    {
        /// <summary>
        /// Written into the 版本 element of the 主表.tiangd header by SaveZhu.
        /// </summary>
        public static string version = "1.20.9.4";
        public string EngName;
        public Setting Setting;
        /// <summary>
        /// SetZbar and LianJieLispText both treat these entries as ZuJinLineS.
        /// </summary>
        public List<Entity> LianJie;
        public QuaveroKu QuaveroKu;
        public DataGridView dgv1;
        /// <summary>
        /// An empty or null value makes StartupPath fall back to Application.StartupPath.
        /// </summary>
        static string startupPath = "";
        
        public static string StartupPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (startupPath == "" || startupPath == null) return Application.StartupPath;
                else return startupPath;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A value equal to Application.StartupPath is ignored, so the field keeps whatever
                // it held before.
                if (value != Application.StartupPath)
                {
                    startupPath = value;
                }
            }
        }
        /// <summary>
        /// Folder of the opened project, set by OpenFile_new; GetAllFloors, GetFloorIndex,
        /// FindFloor_B/T and Get_dy_lj_sz build file paths from it.
        /// </summary>
        public static string path;
        /// <summary>楼层设置 reads and replaces the project setting through these.</summary>
        public Setting getSetting { get { return Setting; } }
        public Setting setSetting { set { Setting = value; } }
        /// <summary>
        /// The grid is kept by reference; every row-based method reads and edits this same control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Engineering(DataGridView dgv)
        {
            EngName = "";
            this.Setting = new Setting(true);
            LianJie = new List<Entity>();
            QuaveroKu = new QuaveroKu();
            dgv1 = null;
            dgv1 = dgv;
        }
        
        // 图元符合底模标高返回正确楼层
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetZbar(Z_Bar J, double SB, double EB)
        {
            // Returns false without doing anything when xtSetting.applyLJ is off or there are no
            // ZuJinLineS entries.
            if (!xtSetting.applyLJ) return false;
            if (LianJie == null || LianJie.Count == 0) return false;
            // Entries are tried in ascending X order, and the first one whose SetZbar accepts the
            // bar ends the search with true.
            List<ZuJinLineS> LJ = LianJie.OfType<ZuJinLineS>().OrderBy(a => a.X).ToList();
            if (LJ.Count == 0) return false;
            for (int i = 0; i < LJ.Count; i++)
            {
                if (LJ[i].SetZbar(J, SB, EB)) return true;
            }
            return false;
        }

        /// <summary>
        /// Backing field of FloorInt; nothing else here reads it.
        /// </summary>
        private int vw = 0;
        public int FloorInt { [MethodImpl(MethodImplOptions.NoInlining)] get { return vw; } [MethodImpl(MethodImplOptions.NoInlining)] set { vw = value; } }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save_new()
        {
            //创建文件夹
            string path = StartupPath + @"\results\";
            // With no name yet, the first free default folder name is proposed: if 新建工程1 and 新建工程2
            // exist, the proposal is 新建工程3.
            if (EngName == "")
            {
                int i = 1;
                while (Directory.Exists(path + @"新建工程" + i))
                {
                    i++;
                }
                EngName = @"新建工程" + i;
                FormFileName form = new FormFileName(EngName);
                form.ShowDialog();
                // Any answer other than Yes keeps the proposed default name; a typed name that
                // clashes with an existing folder gets （重） appended until it is free.
                if (form.DialogResult == DialogResult.Yes)
                {
                    EngName = form.name;
                    while (Directory.Exists(path + EngName))
                    {
                        EngName += "（重）";
                    }
                }
            }

            // The local path shadows the static path field, so saving does not change the folder
            // that lazy floor loading reads from.
            path = path + EngName + "\\";
            SaveZhu(path);

            //马上保存设置
            xtSetting.Save();
        }

        //保存主程序
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveZhu(string path, bool isSaveAll = false, bool message = true)
        {
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            string xuxian = "";
            // Rows are walked from the last grid row upward, so i counts floors from the bottom
            // and i + 1 is the floor number used in default file names.
            for (int i = 0; i < dgv1.Rows.Count; i++)
            {
                var row = dgv1.Rows[dgv1.Rows.Count - 1 - i];
                Floor f = (Floor)row.Tag;
                // A null Tag means the floor was never loaded and has nothing new to write. It is
                // copied from the project's results folder only when isSaveAll is set and the
                // target folder differs.
                if (f == null)
                {
                    string old = StartupPath + @"\results\" + EngName + "\\";
                    if (isSaveAll && old != path)
                    {
                        string fn = string.Concat(row.Cells[3].Value);
                        if (File.Exists(old + fn))
                        {
                            File.Copy(old + fn, path + fn, true);
                        }
                    }
                }
                else
                {
                    // A loaded floor without a file name gets 结果位置{i+1}; if that file already
                    // exists, a numbered （重 suffix is tried instead. Cell 3 is updated so the
                    // master table points at the new file.
                    if (f.fileName == "")
                    {
                        string name = @"结果位置" + (i + 1);
                        int j = 1;
                        while (File.Exists(path + name + ".tiangd"))
                        {
                            name = @"结果位置" + (i + 1) + @"（重" + j;
                            j++;
                        }
                        f.fileName = name;
                        row.Cells[3].Value = name + ".tiangd";
                    }

                    string str = f.ToString();
                    FileEdit.SaveFile(str, path + f.fileName + ".tiangd");
                    // A floor that has blocks but serialises to fewer than 200 characters is
                    // treated as lost, and its name is added to the warning list.
                    if (f.Blocks.Count > 0 && str.Length < 200) xuxian = xuxian + "“" + f.Name + "” ";
                }
            }
            List<string> list = new List<string>();
            // Also bottom to top, so the RowData order in 主表.tiangd matches the order OpenFile_new
            // rebuilds from.
            for (int i = dgv1.Rows.Count - 1; i >= 0; i--)
            {
                string empty = @"<RowData><Name>{0}</Name><SBGAO>{1}</SBGAO><CG>{2}</CG><FileName>{3}</FileName></RowData>";
                list.Add(string.Format(empty, new object[]
                {
                    dgv1[0, i].Value+"",
                    dgv1[1, i].Value+"",
                    dgv1[2, i].Value+"",
                    dgv1[3, i].Value+""
                }));
            }

            // Head opens with the closing 版本 tag, so head joins into
            // <版本>version</版本><保存日期>…</保存日期> followed by the 工程信息 block.
            string Head = @"</版本><保存日期>" + DateTime.Now.ToString("yyyy/M/d HH:mm:ss") + @"</保存日期>";
            string head = @"<天工单柱><版本>" + version + Head + @"<工程信息>{0}</工程信息></天工单柱>";
            // A failed write of the master table only shows its message; the library, list and
            // setting files are still written afterwards.
            try
            {
                StreamWriter sw = new StreamWriter(path + "主表.tiangd");
                sw.Write(string.Format(head, string.Join(@"

", list)));
                sw.Close();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "保存错误");
            }

            if (dgv1.Rows.Count > 0 && list.Count == 0) xuxian += "楼层信息 ";

            //写入大样
            string baozhu = QuaveroKu.ToString();
            FileEdit.SaveFile(baozhu, path + @"大样.tiangd");
            // The library counts as lost when it has no blocks or serialises to fewer than 100
            // characters.
            if (QuaveroKu.Blocks.Count == 0 || baozhu.Length < 100) xuxian += "钢筋大样库 ";

            string js = "";

            string[] jsArray = LianJie.Select(p => p.ToString()).ToArray();
            if (jsArray != null && jsArray.Length > 0) js = string.Join(@"

", jsArray);

            //写入结算列表
            js = string.Format(@"<结算列表>
{0}
</结算列表>", js);
            FileEdit.SaveFile(js, path + @"结算列表.tiangd");
            // Same rule for the list: entries exist but the wrapped text is under 100 characters.
            if (LianJie.Count > 0 && js.Length < 100) xuxian += "造价列表 ";

            FileEdit.SaveFile(Setting.ToString(), path + @"设置.tiangd");

            // The warning appears only when message is true and the collected names exceed five
            // characters.
            if (message && xuxian.Length > 5) MessageBox.Show("以下内容丢失，将无法做图。" + xuxian, "保存错误", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        /// <summary>
        /// Writes a silent snapshot into a 备份yyyyMMddHHmmss subfolder of the project folder, for
        /// example 备份20240101120000. With isSaveAll false, floors that were never loaded are not
        /// copied into it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save_beifen()
        {
            string str = DateTime.Now.ToString("yyyyMMddHHmmss");
            string path = StartupPath + @"\results\" + EngName + @"\备份" + str + @"\";

            SaveZhu(path, false, false);
        }

        //另存为
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAs()
        {
            // Saving first makes the copied folder hold the current grid and data.
            Save_new();
            string path = StartupPath + @"\results\";
            string name = EngName;
            if (name == "") name = "新建工程";
            int i = 1;
            // The proposed copy name is the current name plus the first free number: for project A
            // with folder A1 present, the proposal is A2.
            while (Directory.Exists(path + name + i))
            {
                i++;
            }
            name = name + i;
            FormFileName form = new FormFileName(name);
            form.ShowDialog();
            if (form.DialogResult == DialogResult.Yes)
            {
                name = form.name;
                while (Directory.Exists(path + name))
                {
                    name = name + "（重）";
                }
            }
            // CopyFolder copies only top-level files, so backup subfolders stay with the old
            // project; afterwards this object refers to the copy.
            CopyFolder(path + EngName, path + name);
            EngName = name;
        }

        //导出
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Export()
        {
            // Saves first, then copies the project's files into a new folder under a directory the
            // user picks. A cancelled or empty choice returns with nothing copied.
            Save_new();
            string to = "";
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.ShowNewFolderButton = false;
            fbd.Description = "选择导出目录";
            if (fbd.ShowDialog() == DialogResult.OK) to = fbd.SelectedPath;
            else return;
            if (to == "") return;
            string name = EngName;
            if (name == "") name = "新建工程";
            // The clash check looks for the same to\name folder that is created below.
            while (Directory.Exists(to + "\\" + name))
            {
                name += "（重）";
            }
            to = to + "\\" + name;
            string from = StartupPath + @"\results\";
            CopyFolder(from + EngName, to);
        }
        //文件夹复制
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CopyFolder(string from, string to)
        {
            if (!Directory.Exists(to)) Directory.CreateDirectory(to);
            DirectoryInfo info = new DirectoryInfo(from);
            FileSystemInfo[] sysArray = info.GetFileSystemInfos();
            foreach (FileSystemInfo fsi in sysArray)
            {
                //目标文件
                string destName = to + "\\" + fsi.Name;
                //是文件--复制
                if (fsi is FileInfo)
                    File.Copy(fsi.FullName, destName, true);
            }
        }

        //打开田字格
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenFile_new(string path)
        {
            // Reads a 主表.tiangd master table; its folder becomes the project folder and the
            // project name.
            FileInfo fi = new FileInfo(path);
            XmlDocument doc = new XmlDocument();
            //防止因为软件升级，读取失败
            try
            {
                // A file that does not parse as XML shows 打开失败 and leaves the current project
                // unchanged.
                doc.Load(path);
            }
            catch
            {
                MessageBox.Show("打开失败。");
                return;
            }
            XmlNodeList list = doc.GetElementsByTagName("工程信息");
            // Without a 工程信息 element the file is also rejected before any state is touched.
            if (list == null || list.Count == 0)
            {
                MessageBox.Show("打开失败。");
                return;
            }

            Engineering.path = fi.Directory.FullName;
            EngName = fi.Directory.Name;
            // Clearing the grid drops all cached Floor Tags; floors are read again lazily.
            dgv1.RowCount = 0;
            var node = list[0];
            if (!node.HasChildNodes) return;
            var nodechilds = node.ChildNodes;
            // Only the first child's SBGAO is read; later rows get elevations added up from the
            // storey heights. That start is taken only when RowData is the first child.
            float sb = 0, eb = 0;
            for (int i = 0; i < nodechilds.Count; i++)
            {
                if (nodechilds[i].Name == "RowData")
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(dgv1);
                    row.Cells[0].Value = nodechilds[i].AttrVal<string>("Name");
                    if (i == 0)
                    {
                        sb = nodechilds[i].AttrVal<float>("SBGAO");
                        eb = sb;
                    }
                    row.Cells[1].Value = sb;
                    row.Cells[4].Value = eb;
                    string str = nodechilds[i].AttrVal<string>("CG");
                    float cg = 3, cshu = 1;
                    // GetSetCG rewrites the height text into normal form and yields the height and
                    // count; defaults are 3 and 1 when nothing matches.
                    bool bo = GetSetCG(ref str, ref cg, ref cshu);
                    row.Cells[2].Value = str;
                    string s = nodechilds[i].AttrVal<string>("FileName");
                    row.Cells[3].Value = s;
                    // A Gold name cell marks a row whose floor file is missing from the project
                    // folder.
                    if (!File.Exists(Engineering.path + @"\" + s)) row.Cells[0].Style.BackColor = Color.Gold;

                    // Cell 1 advances by height times count and cell 4 by one height. Example:
                    // start -0.05 with "3.6x2" gives next values 7.15 and 3.55.
                    sb = (float)Math.Round(sb + (cg * cshu), 2);
                    eb = (float)Math.Round(eb + cg, 2);
                    // Inserting at index 0 puts each later floor above the earlier ones, so the
                    // first RowData ends up as the bottom grid row.
                    dgv1.Rows.Insert(0, row);
                }
            }
            if (nodechilds.Count > 0)
            {
                // Before reading the rest, the master table is copied to 备份原楼层_<name>.tiangd in
                // the same folder, replacing any older copy.
                string bak = Engineering.path + @"\备份原楼层_" + Path.GetFileNameWithoutExtension(path) + ".tiangd";
                if (File.Exists(bak)) File.Delete(bak);
                File.Copy(path, bak, true);
            }

            Get_dy_lj_sz();
            return;
        }

        //根据序号查找楼层
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Floor GetFloor(string path, string floorname)
        {
            if (File.Exists(path))
            {
                // A file with under 10 characters of XML is reported as damaged only when a floor
                // name is given; with an empty name it falls through to the element search and
                // usually returns null.
                XmlDocument doc = FileEdit.OpenFile(path);
                if (doc.InnerXml.Length < 10 && floorname != "")
                {
                    MessageBox.Show("楼层“" + floorname + "”的文件损坏，请及时修复。");
                    return null;
                }
                XmlNodeList list = doc.GetElementsByTagName("WallColumn.Floor");
                if (list != null && list.Count > 0)
                {
                    // Built from the first WallColumn.Floor element only; fileName is set to the
                    // file name without extension so SaveZhu writes back to the same file.
                    Floor floor = new Floor(list[0]);
                    floor.fileName = Path.GetFileNameWithoutExtension(path);
                    // A .bak copy is refreshed only for a floor that has blocks, so an empty read
                    // never overwrites the previous backup.
                    if (floor.Blocks.Count > 0) File.Copy(path, path + ".bak", true);
                    return floor;
                }
            }
            return null;
        }


        //获取全部楼层
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Floor> GetAllFloors()
        {
            List<Floor> list = new List<Floor>();
            // Walks from the last grid row up, so the list runs from the bottom floor to the top.
            // Floors read here are cached in the Tag and marked light green.
            for (int j = dgv1.Rows.Count - 1; j >= 0; j--)
            {
                Floor s = (Floor)dgv1.Rows[j].Tag;
                if (s == null)
                {
                    string str = string.Concat(dgv1[3, j].Value);
                    s = GetFloor(path + "\\" + str, "");
                    if (s != null)
                    {
                        dgv1.Rows[j].Cells[0].Style.BackColor = Color.FromArgb(230, 255, 230);
                        dgv1.Rows[j].Tag = s;
                    }
                }
                if (s != null) list.Add(s);
            }
            return list;
        }

        //获取第i个DataGridViewRow的楼层
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Floor GetFloorIndex(int row)
        {
            DataGridViewRow dgvrow = dgv1.Rows[row];
            Floor f = null;
            if (dgvrow.Tag == null)
            {
                string name = string.Concat(dgv1[0, row].Value);
                string fileName = string.Concat(dgv1[3, row].Value);
                f = WallData.Engineering.GetFloor(path + "\\" + fileName, name);
            }
            else f = (Floor)dgvrow.Tag;
            return f;
        }

        //获取大样和连接和设置，这些都不需要，直接读
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Get_dy_lj_sz()
        {
            //读大样
            string path1 = path + @"\大样.tiangd";
            if (File.Exists(path1))
            {
                XmlDocument doc1 = FileEdit.OpenFile(path1);
                if (doc1.InnerXml.Length < 10) MessageBox.Show("打开失败。");
                else
                {
                    XmlNodeList list1 = doc1.GetElementsByTagName("WallColumn.QuaveroKu");
                    if (list1 != null && list1.Count > 0)
                    {
                        QuaveroKu = new QuaveroKu(list1[0]);
                        if (QuaveroKu.Blocks.Count > 0) File.Copy(path1, path1 + ".bak", true);
                    }
                }
            }

            //读结算列表
            string path2 = path + @"\结算列表.tiangd";

            if (File.Exists(path2))
            {
                XmlDocument doc2 = FileEdit.OpenFile(path2);
                if (doc2.InnerXml.Length < 10) MessageBox.Show("打开失败。");
                else
                {
                    XmlNodeList list2 = doc2.GetElementsByTagName("WallColumn.ZuJinLineS");
                    if (list2 != null && list2.Count > 0)
                    {
                        // The list is replaced only when at least one WallColumn.ZuJinLineS
                        // element exists; otherwise the previous entries stay.
                        LianJie = new List<Entity>();
                        foreach (XmlNode node in list2)
                        {
                            LianJie.Add(new ZuJinLineS(node));
                        }
                        if (LianJie.Count > 0) File.Copy(path2, path2 + ".bak", true);
                    }
                }
            }

            //读设置

            string path3 = path + @"\设置.tiangd";
            if (File.Exists(path3))
            {
                XmlDocument doc3 = FileEdit.OpenFile(path3);
                if (doc3.InnerXml.Length < 10) MessageBox.Show("打开失败。");
                else
                {
                    XmlNodeList list3 = doc3.GetElementsByTagName("WallColumn.Setting");
                    if (list3 != null && list3.Count > 0)
                    {
                        Setting = new Setting(list3[0]);
                        File.Copy(path3, path3 + ".bak", true);
                    }
                }
            }
            // Zero values are replaced by fixed defaults, so after this call these three settings
            // are non-zero whether or not 设置.tiangd was read.
            if (Setting.Jd1 == 0) Setting.Jd1 = 1500;
            if (Setting.Jd2 == 0) Setting.Jd2 = 750;
            if (Setting.Bf3 == 0) Setting.Bf3 = -100;
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenFile_old(string path)
        {
            // Imports a single-file project. The name comes from the file name plus the first free
            // number when a results folder already uses it: with X and X1 taken, the name is X2.
            string ename = Path.GetFileNameWithoutExtension(path);
            EngName = ename;
            int j = 1;
            while (Directory.Exists(StartupPath + @"\results\" + EngName))
            {
                EngName = ename + j;
                j++;
            }

            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            //创建字节数组
            byte[] buffer = new byte[fs.Length];
            //读取文件
            fs.Read(buffer, 0, buffer.Length);
            fs.Close();
            XmlDocument Doc = new XmlDocument();
            string str = "";
            try
            {
                // Content that ZAN.Narrow rejects with InvalidDataException is loaded directly
                // from the path as XML instead.
                str = ZAN.Narrow(buffer);
                Doc.LoadXml(str);
            }
            catch (InvalidDataException)
            {
                Doc.Load(path);
            }
            if (Doc.InnerXml.Length < 5)
            {
                MessageBox.Show("打开失败。");
                return;
            }
            XmlNodeList xnlist = Doc.GetElementsByTagName("天工单柱");
            if (xnlist == null || xnlist.Count == 0) return;
            var node = xnlist[0];
            if (!node.HasChildNodes) return;
            var nodechilds = node.ChildNodes;
            List<Floor> fList = new List<Floor>();
            for (int i = 0; i < nodechilds.Count; i++)
            {
                // A 结算列表 child becomes the LianJie list. Every other child goes to GetNode, and
                // only Floor, QuaveroKu and Setting results are kept.
                if (nodechilds[i].Name == "结算列表")
                {
                    if (nodechilds[i].HasChildNodes)
                    {
                        LianJie = new List<Entity>();
                        foreach (XmlNode n in nodechilds[i].ChildNodes)
                        {
                            LianJie.Add(new ZuJinLineS(n));
                        }
                    }
                }
                else
                {
                    var o = GetNode(nodechilds[i]);
                    if (o is Floor) fList.Add((Floor)o);
                    else if (o is QuaveroKu) QuaveroKu = (QuaveroKu)o;
                    else if (o is Setting) this.Setting = (Setting)o;
                }
            }

            // sw starts at the first floor's SBGAO and climbs by CENGAO, or CENGAO times CENSU
            // when CENSU exceeds 1. Each row's cell 1 is its floor's bottom elevation.
            float sw = 0;
            dgv1.RowCount = 0;
            for (int i = 0; i < fList.Count; i++)
            {
                Floor f = fList[i];
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(dgv1);
                float cg = nodechilds[i].AttrVal<float>("CG");
                row.Cells[0].Value = f.Name;
                if (i == 0) sw = f.SBGAO;
                row.Cells[1].Value = sw;
                row.Cells[2].Value = f.CENSU > 1 ? f.CENGAO + "x" + f.CENSU : f.CENGAO + "";
                // Imported floors get the default names 结果位置1, 结果位置2 and so on in list order,
                // matching the names SaveZhu writes.
                row.Cells[3].Value = "结果位置" + (i + 1) + ".tiangd";
                f.fileName = "结果位置" + (i + 1);
                row.Tag = f;
                sw += f.CENSU > 1 ? f.CENGAO * f.CENSU : f.CENGAO;
                dgv1.Rows.Insert(0, row);
            }
            // Save_new then creates the results folder and writes every imported floor, since each
            // row now carries a loaded Floor in its Tag.
            Save_new();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private object GetNode(XmlNode Node)
        {
            // Maps a node name to an object by full type name, ignoring case; for example a
            // WallColumn.Setting node is built with the Setting(XmlNode) constructor.
            Type[] known = { typeof(Floor), typeof(QuaveroKu), typeof(Setting) };
            // Only Floor, QuaveroKu and Setting are ever created from a node. The node name must
            // match one of them by full name before any type lookup or construction is attempted.
            if (!known.Any(t => string.Equals(t.FullName, Node.Name, StringComparison.OrdinalIgnoreCase))) return null;
            // Type.GetType without an assembly name searches the calling assembly and the core
            // library, and the result must again be one of the three known types.
            Type type1 = Type.GetType(Node.Name, false, true);
            if (type1 == null || !known.Contains(type1)) return null;
            else return Activator.CreateInstance(type1, Node);
        }

        //获取全部楼层的名称
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetAllFloorName()
        {
            List<string> list = new List<string>();
            // Names come back from the bottom floor to the top.
            for (int i = dgv1.Rows.Count - 1; i >= 0; i--)
            {
                list.Add((string)dgv1.Rows[i].Cells[0].Value);
            }
            return list;
        }

        //全部底模标高
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] GetAllNY()
        {
            // Collects the bottom elevation of each floor from the bottom up, plus the top
            // elevation of the highest one, so n rows give n + 1 values. Example: bottoms 0 and
            // 3.6 with heights 3.6 and 3.0 give [0, 3.6, 6.6].
            List<float> list = new List<float>();
            for (int i = 0; i < dgv1.Rows.Count; i++)
            {
                var v = GetNY(i);
                list.Add(v[0]);
                if (i == dgv1.Rows.Count - 1) list.Add(v[1]);
            }
            return list.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSetCG(ref string str, ref float cg, ref float cshu)
        {
            // Matches a height, an optional multiplication mark from the class and an optional
            // storey count. Example: "3.6*2" gives cg 3.6, cshu 2 and str "3.6x2".
            Match match = EString.GetMatch(ref str, @"(?<cg>\d+(?:\.\d+)?)(?:\s*[x×XX\*])?(?<cs>\d+)?", false);
            if (match != null)
            {
                cg = match.Groups["cg"].Value.ToSingle();
                cshu = match.Groups["cs"].Value.ToInt();
                // A height under 0.1 becomes 0.5 and a count under 1 becomes 1. A single storey
                // whose height text has no dot gets ".0" appended, so "3" becomes "3.0".
                if (cg < 0.1) cg = 0.50F;
                string sr = cg.ToString();
                if (cshu < 1) cshu = 1;
                if (cshu > 1) sr += "x" + cshu.ToString();
                else if (sr.IndexOf('.') == -1) sr += ".0";
                str = sr;
                return true;
            }
            else return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSetBG(ref string str, ref float bg)
        {
            // Takes the first signed decimal number and rewrites str as the parsed float, so
            // "+3.50" becomes "3.5". Without a match bg keeps the caller's value.
            Match match = EString.GetMatch(ref str, @"[+-]?(?:0|[1-9]\d*)(?:\.\d*)?", false);
            if (match != null)
            {
                bg = match.Value.ToSingle();
                str = @"" + bg + "";
                return true;
            }
            else return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] GetSgEg(int row)
        {
            // row counts from the bottom floor. The elevation comes from cell 4, and the top adds
            // one storey height without the count: cell 4 "3.55" with "3.6x2" gives [3.55, 7.15].
            int i = dgv1.Rows.Count - 1 - row;
            string SB = string.Concat(dgv1[4, i].Value), c = string.Concat(dgv1[2, i].Value);
            float sb = 0, cg = 3, ss = 1; //结果的地面标高，层高，层数
            GetSetBG(ref SB, ref sb);
            GetSetCG(ref c, ref cg, ref ss);

            return new float[] { sb, sb + cg };
        }

        //结果的底面标高，顶面标高
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float[] GetNY(int row)
        {
            // Uses cell 1, and the top is bottom plus height times count, rounded to two places:
            // "-0.05" with "3.6x2" gives [-0.05, 7.15].
            int i = dgv1.Rows.Count - 1 - row;
            string SB = string.Concat(dgv1[1, i].Value), c = string.Concat(dgv1[2, i].Value);
            float sb = 0, cg = 3, ss = 1; //结果的底面标高，层高，层数
            GetSetBG(ref SB, ref sb);
            GetSetCG(ref c, ref cg, ref ss);

            return new float[] { sb, (float)Math.Round(sb + cg * ss, 2) };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetCG(int row)
        {
            int i = dgv1.Rows.Count - 1 - row;
            string C = string.Concat(dgv1[2, i].Value);
            float cg = 3, ss = 1; //层高，层数
            // Returns the height of one storey; a count such as x2 is not multiplied in.
            GetSetCG(ref C, ref cg, ref ss);
            return cg;
        }
        //查找下一行的楼层
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Floor FindFloor_B(Floor f)
        {
            // The row after the one whose Tag equals f is the floor below, since later grid rows
            // are lower floors. That row is loaded and marked light green if it was unloaded.
            for (int i = 0; i < dgv1.Rows.Count; i++)
            {
                Floor f1 = (Floor)dgv1.Rows[i].Tag;
                if (f1 != null && f1.Equals(f))
                {
                    if (i + 1 >= 0 && i + 1 < dgv1.Rows.Count)
                    {
                        if ((Floor)dgv1.Rows[i + 1].Tag != null) return (Floor)dgv1.Rows[i + 1].Tag;
                        dgv1.Rows[i + 1].Tag = GetFloor(path + "\\" + (string)dgv1.Rows[i + 1].Cells[3].Value, "");
                        if (dgv1.Rows[i + 1].Tag != null) dgv1.Rows[i + 1].Cells[0].Style.BackColor = Color.FromArgb(230, 255, 230);
                        return (Floor)dgv1.Rows[i + 1].Tag;
                    }
                }
            }
            // null when f is in no loaded row, or when its row is the last one.
            return null;
        }
        //查找上一行的楼层
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Floor FindFloor_T(Floor f)
        {
            // Mirror of FindFloor_B: the row before f's row is the floor above, loaded and cached
            // the same way. The first row has nothing above it.
            for (int i = 0; i < dgv1.Rows.Count; i++)
            {
                Floor f1 = (Floor)dgv1.Rows[i].Tag;
                if (f1 != null && f1.Equals(f))
                {
                    if (i - 1 >= 0)
                    {
                        if ((Floor)dgv1.Rows[i - 1].Tag != null) return (Floor)dgv1.Rows[i - 1].Tag;
                        dgv1.Rows[i - 1].Tag = GetFloor(path + "\\" + (string)dgv1.Rows[i - 1].Cells[3].Value, "");
                        if (dgv1.Rows[i - 1].Tag != null) dgv1.Rows[i - 1].Cells[0].Style.BackColor = Color.FromArgb(230, 255, 230);
                        return (Floor)dgv1.Rows[i - 1].Tag;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null when there is no floor below; otherwise the matches come from that floor's
        /// FindQuavero for dy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuaveroT[] FindQuavero_B(Floor f, QuaveroT dy)
        {
            Floor f1 = FindFloor_B(f);
            if (f1 == null) return null;
            else return f1.FindQuavero(dy);
        }
        /// <summary>
        /// Same lookup against the floor above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QuaveroT[] FindQuavero_T(Floor f, QuaveroT dy)
        {
            Floor f1 = FindFloor_T(f);
            if (f1 == null) return null;
            else return f1.FindQuavero(dy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<V_ArcB> FindBar_B(Floor f, QuaveroT dy)
        {
            List<V_ArcB> list = new List<V_ArcB>();
            QuaveroT[] dyarray = FindQuavero_B(f, dy);
            if (dyarray != null)
            {
                for (int j = 0; j < dyarray.Length; j++)
                {
                    // Each arc point is moved by the difference between the matched item's
                    // insertion point and dy's. Example: matched at (100,0), dy at (40,0), arc at
                    // (5,5) gives (65,5).
                    Point2D dis = (dyarray[j].InsertionPoint - dy.InsertionPoint).Point;
                    for (int i = 0; i < dyarray[j].Arcs.Count; i++)
                    {
                        Point2D p = dyarray[j].Arcs[i].Point + dis;
                        V_ArcB ar = new V_ArcB(dyarray[j].Arcs[i], p);
                        list.Add(ar);
                    }
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Z_Bar> FindBar_B2(Floor f, QuaveroT dy)
        {
            // Unlike FindBar_B, the arcs from the floor below are returned as they are, with no
            // offset; matches with null or empty Arcs are skipped.
            List<Z_Bar> list = new List<Z_Bar>();
            QuaveroT[] dyarray = FindQuavero_B(f, dy);
            if (dyarray != null)
            {
                for (int j = 0; j < dyarray.Length; j++)
                {
                    if (dyarray[j].Arcs != null && dyarray[j].Arcs.Count > 0)
                        list.AddRange(dyarray[j].Arcs);
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<V_ArcT> FindBar_T(Floor f, QuaveroT dy)
        {
            // Same offsetting as FindBar_B, but for matches on the floor above, wrapped as V_ArcT.
            List<V_ArcT> list = new List<V_ArcT>();
            QuaveroT[] dyarray = FindQuavero_T(f, dy);
            if (dyarray != null)
            {
                for (int j = 0; j < dyarray.Length; j++)
                {
                    Point2D dis = (dyarray[j].InsertionPoint - dy.InsertionPoint).Point;
                    for (int i = 0; i < dyarray[j].Arcs.Count; i++)
                    {
                        Point2D p = dyarray[j].Arcs[i].Point + dis;
                        V_ArcT ar = new V_ArcT(dyarray[j].Arcs[i], p);
                        list.Add(ar);
                    }
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LianJieLispText(double fx, double fy, string layer)
        {
            // The minimum X and minimum Bottom over all entries are subtracted from the insertion
            // point. Each entry's LispText output is then joined in list order; an empty list
            // gives "".
            if (LianJie == null || LianJie.Count == 0) return "";

            //定位点调整，原始值是缩图的左上角
            double minx = LianJie.Min(j => (j as ZuJinLineS).X), miny = LianJie.Min(j => (j as ZuJinLineS).Bottom);
            fx -= minx; fy -= miny;

            //生成lisp字符串
            string str = "";
            for (int i = 0; i < LianJie.Count; i++)
            {
                str += LianJie[i].LispText(fx, fy, layer);
            }
            return str;
        }
    }
}
