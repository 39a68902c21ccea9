/*
 * Hosts the wall panel: a grid editing the shared Setup defaults, a tree of named preset entries
 * with its own grid, and five buttons that start drawing commands. Each command first asks
 * Snow.SnowAttribute.Command("GetSnowDraw") for the drawing host, returns quietly when there is
 * none, and otherwise passes a tool callback to draw.Command. The context menu on either grid
 * records one property when it opens, and its 匹配 item later copies that recorded value onto picked
 * entities. Presets are WallPropertyList objects kept in the tree node Tags; ReadFile loads them
 * on Load, edits set fileEdit, and SaveFile writes them back only when fileEdit is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace BaseUnit
{
    [Snow.Snow(ControlName = "墙计算", ImageName = "")]
    public partial class WallGrapControl : UserControl
    {
        /// <summary>
        /// Dirty flag for the preset tree: set by add, rename, delete and propertyGrid2 edits, and
        /// checked by SaveFile. Reading the file does not set it, so an untouched list is never
        /// rewritten.
        /// </summary>
        private bool fileEdit = false;

        /// <summary>
        /// Every WallProperty getter and setter goes through ConfigKeeper keys, so this instance
        /// holds no values of its own and always shows the stored settings.
        /// </summary>
        public WallProperty Setup = new WallProperty();
        /// <summary>
        /// These three are filled by contextMenuStrip1_Opening and read later by 匹配Tool, so the
        /// value applied is the one the grid held when the menu opened.
        /// </summary>
        string Property_Name = "";
        Object Property_Value = null;
        /// <summary>
        /// The EntityAttribute Mark of the recorded property, used both as an index into 匹配S and to
        /// choose between wall and vertical-bar entities.
        /// </summary>
        int Property_Big = 0;
        /// <summary>
        /// Indexed by Mark (0 to 10): it maps a grid property to the entity property of that name
        /// to set. Marks 3 and 4 map to "", so matching them changes nothing.
        /// </summary>
        string[] 匹配S = { "NumString", "Width", "Height", "", "", "LaGou", 
                               "JBZJ", "QB",  "TJen", "BJen", "Beizu" };

        /// <summary>
        /// Choices from WallModifyForm, kept between button5_Click and the later Modify_Tool
        /// callback; null means leave that item unchanged.
        /// </summary>
        int? Modify_SL = null;
        int? Modify_SL2 = null;
        Grand.JB_2ZJ? Modify_ZJ = null;
        int? Modify_TSL = null;
        Grand.JB_2ZJ? Modify_TZJ = null;

        /// <summary>
        /// The node currently highlighted in Wheat, so AfterSelect can restore its colour when
        /// another node is picked.
        /// </summary>
        TreeNode TREENODE = null;

        public WallGrapControl()
        {
            InitializeComponent();
            // The main window ends the process on closing (Environment.Exit), so this panel is never
            // disposed: the preset list is saved as the process exits.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => SaveFile();
        }

        #region 菜单
        /// <summary>
        /// Both property grids share this menu, so SourceControl tells which grid was
        /// right-clicked. The menu opens only for a selected property that is readable, writable
        /// and carries a Snow.EntityAttribute whose Mark is not 1 or 4; in every other case
        /// e.Cancel keeps it closed.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            PropertyGrid gp = (PropertyGrid)contextMenuStrip1.SourceControl;
            GridItem gg = gp.SelectedGridItem;
            System.Reflection.PropertyInfo p这 = (gg == null || gg.PropertyDescriptor == null || gp.SelectedObject == null) ? null : gp.SelectedObject.GetType().GetProperty(gg.PropertyDescriptor.Name);
            if (p这 != null && p这.CanWrite && p这.CanRead)
            {
                Snow.EntityAttribute[] ps = (Snow.EntityAttribute[])(p这.GetCustomAttributes(typeof(Snow.EntityAttribute), false));
                if (ps != null && ps.Length != 0)
                {
                    Property_Big = ps[0].Mark;
                    if (Property_Big != 1 && Property_Big != 4)
                    {
                        // Hides the 修改 item and records name, value and Mark for the 匹配 click.
                        contextMenuStrip1.Items[1].Visible = false;
                        Property_Name = gg.PropertyDescriptor.Name;
                        Property_Value = gg.Value;
                        return;
                    }
                }
            }
            e.Cancel = true;
        }

        #region 匹配 菜单
        private void 匹配ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null) return;

            draw.Command(匹配Tool, true);
        }
        /// <summary>
        /// Marks above 5 are vertical-bar settings (Mark 6 to 10), so WallGrapPoint entities are
        /// picked; lower Marks pick WallGrap walls. For each picked entity whose type has the
        /// mapped property, the value is set by reflection and Created is called so the entity
        /// rebuilds; entities without it are skipped. Example: Mark 7 (起步距) maps to "QB" on the
        /// picked points.
        /// </summary>
        private void 匹配Tool(Snow.Editor t)
        {
            Snow.PromptEntitySResult r;
            if (Property_Big > 5)
                r = t.SelectEntityS("选择立筋", delegate(Snow.Entity h) { return h is WallGrapPoint; });
            else
                r = t.SelectEntityS("选择墙", delegate(Snow.Entity h) { return h is WallGrap; });
            if (r.Status != Snow.PromptStatus.OK) return;

            string p这 = 匹配S[Property_Big];
            if (p这 != "")
            {
                for (int i = 0; i < r.Value.Length; i++)
                {
                    System.Reflection.PropertyInfo p = r.Value[i].GetType().GetProperty(p这);
                    if (p != null)
                    {
                        p.SetValue(r.Value[i], Property_Value, null);
                        r.Value[i].Created();
                    }
                }
            }
            t.Draw();
        }
        #endregion

        #region 修改 菜单
        /// <summary>
        /// WallModifyForm reports its choices through static Mod flags and the static Modify value.
        /// SL, SL2 and ZJ are reset and then filled only for the flags that are set, while TSL and
        /// TZJ are copied from the form instance as they are. The pick tool runs only when at least
        /// one of SL, SL2 or ZJ was chosen.
        /// </summary>
        public void button5_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null) return;

            WallModifyForm m = new WallModifyForm();
            if (m.ShowDialog() == DialogResult.OK && WallModifyForm.Mod != WallModifyForm.MOD.None)
            {
                Modify_SL = null;
                Modify_SL2 = null;
                Modify_ZJ = null;
                if ((WallModifyForm.Mod & WallModifyForm.MOD.iSL) == WallModifyForm.MOD.iSL)
                {
                    Modify_SL = WallModifyForm.Modify.SL;
                }
                if ((WallModifyForm.Mod & WallModifyForm.MOD.JBZJ) == WallModifyForm.MOD.JBZJ)
                {
                    Modify_ZJ = (Grand.JB_2ZJ)WallModifyForm.Modify.ToString();
                }
                if ((WallModifyForm.Mod & WallModifyForm.MOD.iSL2) == WallModifyForm.MOD.iSL2)
                {
                    Modify_SL2 = WallModifyForm.Modify.SL2;
                }

                Modify_TSL = m.Modify_TSL;
                Modify_TZJ = m.Modify_TZJ;
                if (Modify_SL != null || Modify_SL2 != null || Modify_ZJ != null)
                    draw.Command(Modify_Tool, true);
            }
        }
        /// <summary>
        /// All walls changed in one pick share one undo record between StartRecord and EndRecord.
        /// Each RevokeModify is built before Modify runs and is added only when Modify returns
        /// true, so unchanged walls leave nothing to undo.
        /// </summary>
        private void Modify_Tool(Snow.Editor t)
        {
            Snow.PromptEntitySResult r;
            r = t.SelectEntityS("选择墙", delegate(Snow.Entity e) { return e is WallGrap; });
            if (r.Status != Snow.PromptStatus.OK) return;

            t.StartRecord();
            foreach (var 这 in r.Value)
            {
                WallGrap wg = (WallGrap)这;
                Snow.RevokeModify m = new Snow.RevokeModify(wg);
                if (wg.Modify(Modify_SL, Modify_SL2, Modify_ZJ, Modify_TSL, Modify_TZJ))
                {
                    t.AddRecord(m);
                    t.Created(wg);
                }
            }
            t.EndRecord();
            t.Draw();
        }
        #endregion

        #endregion

        #region 指定水平筋墙
        /// <summary>
        /// Returns the current 编号 and advances the stored one. The pattern finds digits, optional
        /// spaces, '+', and an optional '?'. Example: BHao "Q1+" returns "Q1" and stores "Q2+"; "Q5
        /// +?" returns "Q5" and stores "Q6+?". With no match the trimmed text is returned
        /// unchanged, and blank text gives "". It is passed to DrawWallGrapTool as a callback.
        /// </summary>
        string GetHao()
        {
            WallProperty wp = (WallProperty)propertyGrid1.SelectedObject;
            string 这 = Setup.BHao;
            string 以前 = 这;

            if (string.IsNullOrWhiteSpace(这))
                return "";

            string 模式 = @"(?<A>\d+)\s*[+](?<B>[?])?";
            if (System.Text.RegularExpressions.Regex.IsMatch(这, 模式))
            {
                System.Text.RegularExpressions.Match m =
                  System.Text.RegularExpressions.Regex.Match(这, 模式);

                string A = m.Groups["A"].Value;

                // Only the first match is replaced, both for the returned number and for the
                // stored next number.
                以前 = new System.Text.RegularExpressions.Regex(模式).Replace(这, A, 1);

                int n = ((int)Grand.Text.Val(A)) + 1;
                这 = new System.Text.RegularExpressions.Regex(模式).Replace(这, n.ToString() + "+" + m.Groups["B"].Value, 1);
                Setup.BHao = 这;
                // The object is assigned again so the grid reads the new 编号 from the settings.
                propertyGrid1.SelectedObject = wp;
            }

            return 以前.Trim();
        }
        #endregion

        #region 删除水平筋
        public void button3_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null) return;

            XiuGaiTool.SetValue(null, FUN_29);
            draw.Command(XiuGaiTool.Draw, true);
        }
        /// <summary>
        /// Callback for XiuGaiTool: it acts only when the hit entity is a WallGrap and a steel line
        /// lies at the pick point. The undo record is added before RemoveSteelLine, and Created
        /// rebuilds the wall. It returns true only when a line was removed.
        /// </summary>
        private bool FUN_29(Snow.Entity e, Snow.Editor doc, Grand.Point3d fpt)
        {
            if (e is WallGrap)
            {
                WallGrap w = (WallGrap)e;
                BaseLib.SteelLine s = w.PickSteelLine(doc, fpt);
                if (s != null)
                {
                    doc.AddRecord(new Snow.RevokeModify(e));
                    w.RemoveSteelLine(s);
                    e.Created();
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 输出料表墙料表
        public void button4_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null) return;

            draw.Command(OutLiaoBiaoWallTool.Draw, true);
        }
        #endregion

        #region 水平立筋

        /// <summary>
        /// Returns the Tag of the first checked root node, or null when nothing is checked.
        /// AfterCheck keeps at most one root checked when checks come from the tree.
        /// </summary>
        private WallPropertyList GetProperty()
        {
            if (treeView1.Nodes.Count == 0)
                return null;
            foreach (TreeNode n in treeView1.Nodes)
            {
                if(n.Checked)
                    return n.Tag as WallPropertyList;
            }
            return null;
        }

        public void button1_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null) return;

            WallPropertyList wpl = GetProperty();
            // A checked entry is required only when the 列表 tab is showing. On the 属性 tab a checked
            // entry, if there is one, is still passed to the tool together with Setup.
            if (tabControl1.SelectedIndex == 1 && wpl == null)
            {
                MessageBox.Show("没有选择列表项", "错误");
                return;
            }

            DrawWallGrapTool.SetValue(Setup, wpl, GetHao);
            draw.Command(DrawWallGrapTool.Draw, true);
        }
        public void button2_Click(object sender, EventArgs e)
        {
            Snow.SnowDraw draw = (Snow.SnowDraw)Snow.SnowAttribute.Command("GetSnowDraw", null);
            if (draw == null) return;

            WallPropertyList wpl = GetProperty();
            if (tabControl1.SelectedIndex == 1 && wpl == null)
            {
                MessageBox.Show("没有选择列表项", "错误");
                return;
            }

            DrawWallGrapPointTool.SetValue(Setup, wpl);
            // DataErr is checked after SetValue, so the check sees the Setup and list entry just
            // passed.
            if (DrawWallGrapPointTool.DataErr())
            {
                MessageBox.Show("没有指定立筋的长度！", "墙立筋");
            }
            else
                draw.Command(DrawWallGrapPointTool.Draw, true);
        }

        #endregion

        #region 列表控制

        /// <summary>
        /// Makes the root checkboxes act like radio buttons. The handler is detached while it
        /// clears the others, because setting Checked raises AfterCheck again. Only a check (not an
        /// uncheck) triggers the sweep.
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                treeView1.AfterCheck -= new TreeViewEventHandler(treeView1_AfterCheck);
                foreach (TreeNode node in treeView1.Nodes)
                {
                    if (node.Checked && !node.Equals(e.Node))
                    {
                        node.Checked = false;
                    }
                }
                treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
            }
        }

        /// <summary>
        /// Shows the selected entry in propertyGrid2 and moves the Wheat highlight from the
        /// previous node to this one.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (TREENODE != null)
                TREENODE.BackColor = treeView1.BackColor;
            propertyGrid2.SelectedObject = e.Node.Tag;
            TREENODE = e.Node;
            TREENODE.BackColor = Color.Wheat;
        }

        #region 菜单
        /// <summary>
        /// New entries start as "Q" with WallPropertyList's built-in defaults, not copied from
        /// Setup.
        /// </summary>
        private void 添加ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = new TreeNode("Q");
            tn.Tag = new WallPropertyList();
            treeView1.Nodes.Add(tn);
            fileEdit = true;
        }
        private void 重命名ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            treeView1.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// e.Label is null or empty when the edit ends without new text. The trimmed name must
        /// start with an upper- or lower-case letter, so names starting with a digit or with a
        /// Chinese character are rejected, as is the unchanged name. The node text is set here
        /// explicitly before the file is marked dirty.
        /// </summary>
        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            string n = e.Label.Trim();
            if (n == "" || (!char.IsUpper(n[0]) && !char.IsLower(n[0])) || e.Node.Text == n)
            {
                e.CancelEdit = true;
                return;
            }

            e.Node.Text = n;
            fileEdit = true;
        }

        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                treeView1.Nodes.Remove(treeView1.SelectedNode);
                // After Remove the tree may have selected another node, so the grid shows that
                // node's entry or is cleared.
                propertyGrid2.SelectedObject = treeView1.SelectedNode == null ? null : treeView1.SelectedNode.Tag;
                fileEdit = true;
            }
        }
        #endregion
        #endregion

        #region 设置文件
        /// <summary>
        /// Writes nothing unless fileEdit is set. An empty tree deletes the file rather than
        /// writing an empty list. Otherwise each root node becomes a child element named by the
        /// node text, filled by WallPropertyList.Write, under the root "墙列表".
        /// </summary>
        private void SaveFile()
        {
            if (fileEdit == false) return;
            String fileName = Application.StartupPath + @"\设置\WallList.data";
            if (treeView1.Nodes.Count == 0)
            {
                System.IO.File.Delete(fileName);
                return;
            }

            Grand.XmlWriteNode n = new Grand.XmlWriteNode("墙列表");
            foreach (TreeNode t in treeView1.Nodes)
            {
                WallPropertyList w = (WallPropertyList)t.Tag;
                Grand.XmlWriteNode d = new Grand.XmlWriteNode(t.Text);
                w.Write(d);
                n.Add(d);
            }
            n.SaveFile(fileName);
         
        }

        /// <summary>
        /// Each child of the file's root becomes one tree node named by the element and built by
        /// the WallPropertyList reader constructor. On failure the message is shown, and any nodes
        /// added before the error stay in the tree.
        /// </summary>
        private void ReadFile()
        {
            try
            {
                Grand.XmlReadNode n = Grand.XmlReadNode.OpenFile(Application.StartupPath + "\\设置\\WallList.data");
                if (n != null)
                {
                    for (int i = 0; i < n.Count; i++)
                    {
                        Grand.XmlReadNode r = n[i];
                        TreeNode t = new TreeNode(r.Name);
                        t.Tag = new WallPropertyList(r);
                        treeView1.Nodes.Add(t);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "墙列表读取出错");
            }
        }
        #endregion

        /// <summary>
        /// Setup is shown first, then the saved presets are loaded.
        /// </summary>
        private void WallGrapControl_Load(object sender, EventArgs e)
        {
            propertyGrid1.SelectedObject = Setup;
            ReadFile();
        }

        /// <summary>
        /// Only list entries need this flag: Setup's edits go straight to ConfigKeeper through its
        /// setters.
        /// </summary>
        private void propertyGrid2_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            fileEdit = true;
        }
    }
}
