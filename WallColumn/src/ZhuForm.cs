using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bamboo;
using Cherry;

namespace WallColumn
{
    /// <summary>
    /// 主页面：楼层表与当前楼层的墙柱平面；由此打开大样库、竖向编辑、三维和施工图
    /// </summary>
    public class ZhuForm : Form
    {
        FormMain formMain;
        public DataGridView dgv;
        public Drawing drawing;
        MenuStrip menu;
        ContextMenuStrip cMenu;
        Timer timer;
        QuaveroT menuQuavero;

        /// <summary>path：要打开的工程主表（主表.tiangd），空时为新工程</summary>
        public ZhuForm(FormMain formMain1, string path)
        {
            formMain = formMain1;
            Text = "墙柱";
            KeyPreview = true;
            dgv = new DataGridView { Dock = DockStyle.Left, Width = 330, AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            foreach (string c in new[] { "楼层", "底标高", "层高", "文件", "标高" }) dgv.Columns.Add(c, c);
            dgv.SelectionChanged += (s, e) => ShowFloor();
            drawing = new Drawing { Name = "drawing", Dock = DockStyle.Fill };
            drawing.UpTool = new ThisTool(this);
            drawing.Tool = null;
            menu = new MenuStrip();
            menu.Items.Add("楼层表", null, (s, e) => OpenFloorTable());
            menu.Items.Add("拾取图", null, (s, e) => { inCAD.拾取图(this, drawing); SyncFloor(); drawing.ShowAll(); });
            var place = new ToolStripMenuItem("放置柱");
            // The placeholder gives the item a drop-down, so DropDownOpening fires. FillPlaceMenu
            // replaces it with the real entries each time.
            place.DropDownItems.Add("");
            place.DropDownOpening += (s, e) => FillPlaceMenu(place);
            menu.Items.Add(place);
            menu.Items.Add("设置", null, (s, e) => new 楼层设置(WallData.Engineering).ShowDialog());
            // Syncing first makes the saved project include edits still held only in the drawing.
            // The file items below do the same.
            menu.Items.Add("保存", null, (s, e) => { SyncFloor(); WallData.Engineering.Save_new(); });
            menu.Items.Add("墙柱大样", null, (s, e) => OpenDaYan());
            menu.Items.Add("施工图", null, (s, e) => new ConnectForm().Show(this));
            menu.Items.Add("三维", null, (s, e) => Open3D(null));
            var file = new ToolStripMenuItem("文件");
            file.DropDownItems.Add("打开", null, (s, e) => OpenProject(false));
            file.DropDownItems.Add("打开旧版", null, (s, e) => OpenProject(true));
            file.DropDownItems.Add("备份", null, (s, e) => { SyncFloor(); WallData.Engineering.Save_beifen(); });
            file.DropDownItems.Add("另存为", null, (s, e) => { SyncFloor(); WallData.Engineering.SaveAs(); });
            file.DropDownItems.Add("导出", null, (s, e) => { SyncFloor(); WallData.Engineering.Export(); });
            menu.Items.Add(file);
            var book = new ToolStripMenuItem("料表");
            book.DropDownItems.Add("柱表", null, (s, e) => ShowBook(f => f.OutRowS_T(true, true, false)));
            book.DropDownItems.Add("配筋表", null, (s, e) => ShowBook(f => f.OutRowS_B(null, true, true, false)));
            book.DropDownItems.Add("加长表", null, (s, e) => ShowBook(f => f.OutRowS_N(AskLengths(), true, null, true, true, false)));
            book.DropDownItems.Add("固定箍", null, (s, e) => new 输出料表.Form固定箍().ShowDialog());
            menu.Items.Add(book);
            var match = new ToolStripMenuItem("匹配");
            // This is the same placeholder. FillMatchMenu rebuilds the list on every opening, so
            // it follows the current floor.
            match.DropDownItems.Add("");
            match.DropDownOpening += (s, e) => FillMatchMenu(match);
            menu.Items.Add(match);
            cMenu = new ContextMenuStrip();
            cMenu.Items.Add("编辑大样", null, (s, e) => OpenEditForm(menuQuavero));
            cMenu.Items.Add("竖向编辑", null, (s, e) => OpenEVForm(menuQuavero));
            cMenu.Items.Add("三维", null, (s, e) => Open3D(menuQuavero));
            Controls.Add(drawing);
            Controls.Add(dgv);
            Controls.Add(menu);
            MainMenuStrip = menu;
            // This is the WinForms timer, so ticks run on the UI thread. It starts disabled and
            // redraws once a second only after SetTimer(true).
            timer = new Timer { Interval = 1000 };
            timer.Tick += (s, e) => drawing.DPaint();

            // Mono: an MDI child shown before its parent is shown stays hidden, so it is shown again then.
            if (formMain != null) formMain.Shown += (s, e) => { if (formMain.formAct == this) Visible = true; };
            // Engineering is built on dgv, so it must come after the grid exists. A missing or
            // empty path leaves a new project.
            WallData.Engineering = new Engineering(dgv);
            if (!string.IsNullOrEmpty(path) && File.Exists(path)) WallData.Engineering.OpenFile_new(path);
        }

        /// <summary>当前行的楼层显示到平面</summary>
        void ShowFloor()
        {
            // This runs before CurrentFloor changes, so edits in the drawing go back into the
            // floor being left, not into the one being opened.
            SyncFloor();
            if (dgv.CurrentRow == null) return;
            Floor f = WallData.Engineering.GetFloorIndex(dgv.CurrentRow.Index);
            if (f == null) return;
            dgv.CurrentRow.Tag = f;
            f.Engineering = WallData.Engineering;
            WallData.CurrentFloor = f;
            drawing.InFile(f.Blocks);
            drawing.ShowAll();
        }

        public void SetTimer(bool on)
        {
            // Leaving the main view: the other views read the floor's blocks.
            if (!on) SyncFloor();
            timer.Enabled = on;
        }

        /// <summary>平面上的图元写回当前楼层</summary>
        void SyncFloor()
        {
            // Nothing is written when the drawing is empty, so the floor then keeps the blocks it
            // already had.
            if (WallData.CurrentFloor != null && drawing.Count > 0) WallData.CurrentFloor.Blocks = drawing.ToList();
        }

        /// <summary>打开工程：主表.tiangd，或旧版的单个工程文件</summary>
        void OpenProject(bool old)
        {
            var d = new OpenFileDialog();
            if (!old) d.Filter = "主表|主表.tiangd";
            if (d.ShowDialog() != DialogResult.OK) return;
            // CurrentFloor is cleared before the drawing, so nothing from the previous project can
            // be synced into one of its floors. A cancelled dialog leaves the project untouched.
            WallData.CurrentFloor = null;
            drawing.Clear();
            WallData.Engineering = new Engineering(dgv);
            if (old) WallData.Engineering.OpenFile_old(d.FileName); else WallData.Engineering.OpenFile_new(d.FileName);
        }

        /// <summary>当前楼层的料表：图与行（行为各列文字）</summary>
        void ShowBook(Func<Floor, System.Collections.ArrayList> rows)
        {
            if (WallData.CurrentFloor == null) return;
            SyncFloor();
            var list = rows(WallData.CurrentFloor);
            if (list == null) { MessageBox.Show("当前楼层没有料表。", "料表"); return; }
            var grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false };
            grid.Columns.Add(new DataGridViewImageColumn { Name = "图" });
            // Eight text columns follow the image column, so a string row may hold at most eight
            // entries. An image row fills only the first column.
            for (int i = 1; i <= 8; i++) grid.Columns.Add("c" + i, "");
            foreach (object o in list)
            {
                if (o is System.Drawing.Image) grid.Rows.Add(o);
                else grid.Rows.Add(new object[] { null }.Concat((string[])o).ToArray());
            }
            var f = new Form { Text = "料表 " + WallData.CurrentFloor.Name, Size = new System.Drawing.Size(900, 600) };
            f.Controls.Add(grid);
            f.Show(this);
        }

        /// <summary>加长表的各筋：键为规格加 C（角筋）或 F（其余），或只写规格，或只写 C/F；值为底弯钩、长度、顶弯钩</summary>
        SortedList<string, int[]> AskLengths()
        {
            var LS = new SortedList<string, int[]>();
            var grid = new DataGridView { Dock = DockStyle.Fill, RowHeadersVisible = false };
            foreach (string c in new[] { "钢筋", "底弯钩", "长度", "顶弯钩" }) grid.Columns.Add(c, c);
            var f = new Form { Text = "加长表", Size = new System.Drawing.Size(420, 300) };
            f.Controls.Add(grid);
            f.Controls.Add(new Button { Text = "确定", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK });
            // Closing or cancelling the dialog yields an empty list, and the book is still built
            // with it.
            if (f.ShowDialog(this) != DialogResult.OK) return LS;
            // The new-row placeholder is skipped, keys are trimmed, and a repeated key keeps the
            // last row. Each number from ZAN.CDbl is truncated toward zero, so 12.7 becomes 12.
            foreach (DataGridViewRow r in grid.Rows)
                if (!r.IsNewRow) LS[string.Concat(r.Cells[0].Value).Trim()] = new[] { 1, 2, 3 }.Select(i => (int)ZAN.CDbl(r.Cells[i].Value)).ToArray();
            return LS;
        }

        /// <summary>匹配：框选匹配（PipeiTool），及当前楼层的参照（竖向编辑中设为参照的 PipeiS），点选后用到选中的柱</summary>
        void FillMatchMenu(ToolStripMenuItem match)
        {
            match.DropDownItems.Clear();
            match.DropDownItems.Add("框选匹配", null, (s, e) => drawing.Tool = new PipeiTool());
            if (WallData.CurrentFloor == null) return;
            foreach (PiPei p in WallData.CurrentFloor.PipeiS)
            {
                PiPei t = p;
                match.DropDownItems.Add(t.Text, null, (s, e) =>
                {
                    if (drawing.Selections == null) return;
                    // The selection is copied first, so changes that SetObject or Created make to
                    // Selections cannot break the loop.
                    foreach (QuaveroT dy in drawing.Selections.OfType<QuaveroT>().ToList()) { t.SetObject(dy); dy.Created(); }
                    drawing.DPaint();
                });
            }
        }

        /// <summary>当前楼层可用的大样，点选后随光标放置</summary>
        void FillPlaceMenu(ToolStripMenuItem place)
        {
            place.DropDownItems.Clear();
            if (WallData.CurrentFloor == null) return;
            foreach (QuaveroE dy in WallData.Engineering.QuaveroKu.QuaveroES(WallData.CurrentFloor))
            {
                QuaveroE d = dy;
                place.DropDownItems.Add(d.Name, null, (s, e) => PlaceQuavero(d));
            }
        }

        /// <summary>放置一个大样柱：放置柱工具跟随光标，左键放下</summary>
        public void PlaceQuavero(QuaveroE dy)
        {
            if (WallData.CurrentFloor == null) return;
            drawing.Tool = new 放置柱(WallData.CurrentFloor);
            drawing.DrawEntity = new QuaveroT(ZAN.XmlNode(new QuaveroT(dy).ToString()));
        }

        /// <summary>楼层表：提交的表格成为工程的楼层（自上而下）</summary>
        void OpenFloorTable()
        {
            var f = new 窗体.Form楼层表();
            f.onMaxForm += (table, kzt) =>
            {
                if (table == null) return;
                // Pending edits go into the old current floor before it is dropped and the grid is
                // rebuilt from the table.
                SyncFloor();
                WallData.CurrentFloor = null;
                drawing.Clear();
                dgv.Rows.Clear();
                for (int r = 0; r < table.RowCount; r++)
                {
                    string name = string.Concat(table[0, r].Value).Trim();
                    if (name == "") continue;
                    string cg = string.Concat(table[2, r].Value);
                    float h = 3, n = 1, sb = 0;
                    Engineering.GetSetCG(ref cg, ref h, ref n);
                    string bg = string.Concat(table[1, r].Value);
                    Engineering.GetSetBG(ref bg, ref sb);
                    Floor fl = new Floor { Name = name, SBGAO = sb, CENGAO = h, Engineering = WallData.Engineering };
                    // The 层高 column shows cg as GetSetCG left it, and both 底标高 and 标高 start at the
                    // parsed sb.
                    int i = dgv.Rows.Add(name, sb, cg, "", sb);
                    dgv.Rows[i].Tag = fl;
                }
            };
            f.ShowDialog();
        }

        public void RefreshDraw()
        {
            if (WallData.CurrentFloor != null) drawing.InFile(WallData.CurrentFloor.Blocks);
            drawing.UpdatePinch();
            drawing.DPaint();
        }

        /// <summary>右键：柱的菜单</summary>
        public void SetMenuStrip(bool show, QuaveroT dy)
        {
            // The column is stored even when the menu is not shown, and the context items act on
            // whatever was stored last.
            menuQuavero = dy;
            if (show) cMenu.Show(drawing, drawing.PointToClient(Cursor.Position));
        }

        /// <summary>编辑一个柱的大样</summary>
        public void OpenEditForm(QuaveroT dy)
        {
            if (dy == null || formMain == null) return;
            formMain.AddForm(new FormDaYanEdit(dy, formMain));
        }

        void OpenDaYan()
        {
            if (formMain == null) return;
            formMain.AddForm(new DaYanForm(formMain));
        }

        void OpenEVForm(QuaveroT dy)
        {
            if (dy == null || formMain == null || WallData.CurrentFloor == null) return;
            EVForm f = new EVForm(formMain, new Form3D(formMain));
            formMain.AddForm(f);
            f.SetValue(dy, WallData.CurrentFloor);
        }

        void Open3D(QuaveroT dy)
        {
            if (formMain == null || WallData.CurrentFloor == null) return;
            Form3D f = new Form3D(formMain);
            formMain.AddForm(f);
            // dy is null when opened from the main menu and is the clicked column when opened from
            // the context menu.
            f.SetValue(dy, WallData.CurrentFloor, null);
        }

        /// <summary>关闭主页面：询问是否保存</summary>
        public void CADForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            DialogResult r = MessageBox.Show("是否保存工程？", "墙柱", MessageBoxButtons.YesNoCancel);
            if (r == DialogResult.Cancel) { e.Cancel = true; return; }
            if (r == DialogResult.Yes) WallData.Engineering.Save_new();
        }
    }
}
