/*
 * Shows a project's drawings as a tree, each node carrying its Drawing in Tag, which every handler
 * casts back. A left click opens the drawing's form in the MDI host, links its entity selection to
 * the property grid, and moves the drawing to the front of the static Current list; the form's
 * closing handler takes it out again. Context menus on the empty tree and on each node rename,
 * delete or create drawings through the AddDrawing callback, and edit a drawing's origin,
 * elevation, floor count and floor height.
 */
using EControls;
using Snow;
using Lorvinia.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace BasePlate
{
    public class FileCatalog : UserControl
    {
        private EFormMDI form;
        private PropertyGrid PropertyGrid;
        /// <summary>
        /// Opened drawings, most recent at index 0. It is null rather than empty when none are
        /// open, and since it is static every FileCatalog instance shares it.
        /// </summary>
        internal static Drawing[] Current;
        /// <summary>
        /// Both "new" menu items call this with a caption and a null list; while it is unassigned
        /// those items do nothing.
        /// </summary>
        public Action<string, List<Entity>> AddDrawing;

        private IContainer components;
        private TreeView treeView1;
        private ImageList imageList1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 新建ToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem 打开文件位置ToolStripMenuItem;
        private ToolStripMenuItem 删除ToolStripMenuItem;
        private ToolStripMenuItem 重命名ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem 新建图纸ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem 删除原点ToolStripMenuItem;
        private ToolStripMenuItem 设置标高ToolStripMenuItem;
        private ToolStripMenuItem 设置层数ToolStripMenuItem;

        /// <summary>
        /// The host receives opened drawing forms through AddForm, and pg may be null, in which
        /// case selections are not shown. Drawings open on NodeMouseClick rather than AfterSelect,
        /// so clicking the already selected node opens it again.
        /// </summary>
        public FileCatalog(EFormMDI f, PropertyGrid pg)
        {
            
            InitializeComponent();
            form = f;
            PropertyGrid = pg;
            treeView1.NodeMouseClick += treeView1_AfterSelect;
            treeView1.LabelEdit = true;
            treeView1.AfterLabelEdit += treeView1_AfterLabelEdit;
        }

        /// <summary>
        /// The grid shows an entity only when exactly one is selected, so null, an empty list or a
        /// selection of 2 entities all clear it.
        /// </summary>
        private void SeleEntityChanged(List<Entity> sender)
        {
            if (PropertyGrid == null)
            {
                return;
            }
            if (sender == null || sender.Count != 1)
            {
                PropertyGrid.SelectedObject = null;
                return;
            }
            PropertyGrid.SelectedObject = sender[0];
        }

        public void NodesClear()
        {
            treeView1.Nodes.Clear();
        }

        /// <summary>
        /// Each node gets the per-drawing menu, while the empty area of the tree keeps
        /// contextMenuStrip1; the node's Tag must hold a Drawing for the handlers below.
        /// </summary>
        public void AddNode(TreeNode nd)
        {
            treeView1.Nodes.Add(nd);
            nd.ContextMenuStrip = contextMenuStrip3;
        }

        /// <summary>
        /// Moves doc to index 0 and keeps the others in order: [A,B,C] with C gives [C,A,B], and a
        /// new D gives [D,A,B,C] after the array grows by one. A doc already at index 0 changes
        /// nothing.
        /// </summary>
        private void AddDoc(Drawing doc)
        {
            if (Current == null)
            {
                Current = new Drawing[] { doc };
                return;
            }
            if (Current[0] == doc)
            {
                return;
            }
            for (int j = 0; j < Current.Length; j++)
            {
                if (Current[j] == doc)
                {
                    // Shifts the entries before j one place right, overwriting doc's old slot, so
                    // doc appears only once.
                    for (int k = j; k > 0; k--)
                    {
                        Current[k] = Current[k - 1];
                    }
                    Current[0] = doc;
                    return;
                }
            }
            Array.Resize(ref Current, Current.Length + 1);
            for (int j = Current.Length - 1; j > 0; j--)
            {
                Current[j] = Current[j - 1];
            }
            Current[0] = doc;
        }

        /// <summary>
        /// Drops the closing form's drawing from Current, keeping the order of the rest. If that
        /// was the last one, Current becomes null rather than an empty array. A drawing not in the
        /// list leaves Current unchanged.
        /// The property grid lets go of the entity it shows, whose drawing control is about to be disposed.
        /// </summary>
        private void FormClosing_EventHandler(object sender, FormClosingEventArgs e)
        {
            SeleEntityChanged(null);
            JCForm fm = (JCForm)sender;
            Drawing doc = fm.GetDrawing;
            if (Current == null)
            {
                return;
            }
            for (int i = 0; i < Current.Length; i++)
            {
                if (Current[i] != doc)
                {
                    continue;
                }
                for (int j = i; j < Current.Length - 1; j++)
                {
                    Current[j] = Current[j + 1];
                }
                if (Current.Length == 1)
                {
                    Current = null;
                    return;
                }
                Array.Resize(ref Current, Current.Length - 1);
                return;
            }
        }


        /// <summary>
        /// Only left clicks open a drawing, which leaves right clicks to the context menu. The grid
        /// is cleared first so it does not keep an entity from the previously shown drawing.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeNodeMouseClickEventArgs e)
        {
            if(e.Button!=MouseButtons.Left) { return; }
            if(PropertyGrid!=null)
            {
                PropertyGrid.SelectedObject = null;
            }
           
            TreeNode nd = e.Node;
            Drawing doc = (Drawing)nd.Tag;
            var fm = doc.Show();
            
            fm.GetSnowDraw.SeleEntityChanged += SeleEntityChanged;
            if(fm.Parent==null)
            {
                fm.GetSnowDraw.SeleEntityChanged += SeleEntityChanged;
                fm.FormClosing += FormClosing_EventHandler;
            }
            
            // The host places the form, and AddDoc then records the drawing as the most recent.
            form.AddForm(fm);
            AddDoc(doc);
        }

        /// <summary>
        /// Closes every listed drawing's form and then empties the tree; the drawings stay in their
        /// projects.
        /// </summary>
        public void CloseForm()
        {
            for (int i = 0; i < treeView1.Nodes.Count; i++)
            {
                TreeNode nd = treeView1.Nodes[i];
                Drawing doc = (Drawing)nd.Tag;
                doc.CloseForm();
            }
            treeView1.Nodes.Clear();
        }

        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Label is null when the edit is cancelled, and then the name is kept. The node text
            // is read back from doc.Name so the tree shows what the drawing stored; the edit is
            // cancelled, else the tree puts the typed label back over it.
            if (e.Label == null) { return; }
            Drawing doc = (Drawing)e.Node.Tag;
            doc.Name = e.Label;
            e.Node.Text = doc.Name;
            e.CancelEdit = true;
        }

        private void 打开文件位置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The folder is the path's directory, so D:\work\plan.x opens D:\work.
            string path = (string)SnowAttribute.Command.Invoke("GetCurrentFilePath", null);
            if(path=="")
            {
                MessageBox.Show("路径有错","提示");
                return;
            }
            Process.Start(System.IO.Path.GetDirectoryName(path));
        }

        /// <summary>
        /// After confirmation the drawing's form is closed before the drawing is removed from its
        /// project's DrawingS and its node from the tree.
        /// </summary>
        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null) { return; }
            if (MessageBox.Show("是否删除" + treeView1.SelectedNode.Text + "?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                TreeNode nd = treeView1.SelectedNode;
                Drawing doc = (Drawing)nd.Tag;
                doc.CloseForm();
                doc.EProject.DrawingS.Remove(doc);
                treeView1.Nodes.Remove(nd);
            }
        }

        private void 重命名ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null) { return; }
            // Editing is possible because the constructor sets LabelEdit; the new name is applied
            // in treeView1_AfterLabelEdit.
            treeView1.SelectedNode.BeginEdit();
        }

        private void 新建ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(AddDrawing!=null) { AddDrawing("添加新图纸", null); }
        }

        private void 新建图纸ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (AddDrawing != null) { AddDrawing("添加新图纸", null); }
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        /// <summary>
        /// Sets the selected drawing's origin to Grand.Vector3d.ZERO without asking for
        /// confirmation.
        /// </summary>
        private void 删除原点ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null) { return; }
            Drawing doc = (Drawing)(treeView1.SelectedNode.Tag);
            doc.OriginPoint = Grand.Vector3d.ZERO;
        }

        private void 设置标高ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null) { return; }
            Drawing doc = (Drawing)(treeView1.SelectedNode.Tag);
            // The box starts with the current elevation; a null result leaves it unchanged, and
            // any other text is converted by Grand.Text.Val.
            string s= InputBox.Show("设置标高", "新标高:", doc.Elevation.ToString(), null);
            if(s!=null)
            {
                doc.Elevation = Grand.Text.Val(s);
            }
        }

        private void 设置层数ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (treeView1.SelectedNode == null) { return; }
            Drawing doc = (Drawing)(treeView1.SelectedNode.Tag);
            // Returns null when nothing is entered, else ss[0] holds the floor count and ss[1] the
            // floor height.
            string[] ss =InputBox2.Show("设置层数和层高", "层数:", doc.Floors.ToString(), "层高:",doc.Height.ToString(), null);
            if(ss!=null)
            {
                int flo = 1;
                double hei = 3;
                // A failed parse sets the value to 0, which the range checks below reject, so that
                // field keeps its old value. For example, "12" and "3.3" set 12 floors of height
                // 3.3, while "abc" or "0" leave the floors alone and 150 is refused as a height.
                int.TryParse(ss[0], out flo);
                double.TryParse(ss[1], out hei);
                if (flo > 0 && flo < 1000)
                { 
                    doc.Floors = flo;
                }
                if(hei>0 && hei<100)
                {
                    doc.Height=hei;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns both context menus and the image list, so they are disposed with the
            // control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree fills the control and shows image 0 for every node, and contextMenuStrip1
        /// serves its empty area. contextMenuStrip3 is attached to nodes only in AddNode.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileCatalog));
            treeView1 = new TreeView();
            contextMenuStrip1 = new ContextMenuStrip(components);
            新建ToolStripMenuItem = new ToolStripMenuItem();
            imageList1 = new ImageList(components);
            contextMenuStrip3 = new ContextMenuStrip(components);
            打开文件位置ToolStripMenuItem = new ToolStripMenuItem();
            删除ToolStripMenuItem = new ToolStripMenuItem();
            重命名ToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            新建图纸ToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            删除原点ToolStripMenuItem = new ToolStripMenuItem();
            设置标高ToolStripMenuItem = new ToolStripMenuItem();
            设置层数ToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip1.SuspendLayout();
            contextMenuStrip3.SuspendLayout();
            SuspendLayout();
            // 
            // treeView1
            // 
            treeView1.BackColor = System.Drawing.Color.Linen;
            treeView1.ContextMenuStrip = contextMenuStrip1;
            treeView1.Dock = DockStyle.Fill;
            treeView1.HideSelection = false;
            treeView1.ImageIndex = 0;
            treeView1.ImageList = imageList1;
            treeView1.Location = new System.Drawing.Point(0, 0);
            treeView1.Name = "treeView1";
            treeView1.SelectedImageIndex = 0;
            treeView1.Size = new System.Drawing.Size(150, 183);
            treeView1.TabIndex = 0;
            treeView1.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { 新建ToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(125, 26);
            // 
            // 新建ToolStripMenuItem
            // 
            新建ToolStripMenuItem.Name = "新建ToolStripMenuItem";
            新建ToolStripMenuItem.Size = new System.Drawing.Size(124, 22);
            新建ToolStripMenuItem.Text = "新建";
            新建ToolStripMenuItem.Click += new EventHandler(新建ToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // Blank placeholder: the first commit holds no image data for the list.
            if (imageList1.Images.Count == 0) imageList1.Images.Add(new System.Drawing.Bitmap(16, 16));
            imageList1.Images.SetKeyName(0, "drawing.png");
            // 
            // contextMenuStrip3
            // 
            contextMenuStrip3.Items.AddRange(new ToolStripItem[] {
                打开文件位置ToolStripMenuItem,
                删除ToolStripMenuItem,
                重命名ToolStripMenuItem,
                toolStripSeparator1,
                新建图纸ToolStripMenuItem,
                toolStripSeparator2,
                删除原点ToolStripMenuItem,
                设置标高ToolStripMenuItem,
                设置层数ToolStripMenuItem });
            contextMenuStrip3.Name = "contextMenuStrip3";
            contextMenuStrip3.Size = new System.Drawing.Size(153, 192);
            // 
            // 打开文件位置ToolStripMenuItem
            // 
            打开文件位置ToolStripMenuItem.Name = "打开文件位置ToolStripMenuItem";
            打开文件位置ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            打开文件位置ToolStripMenuItem.Text = "打开文件位置";
            打开文件位置ToolStripMenuItem.Click += new EventHandler(打开文件位置ToolStripMenuItem_Click);
            // 
            // 删除ToolStripMenuItem
            // 
            删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            删除ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            删除ToolStripMenuItem.Text = "删除";
            删除ToolStripMenuItem.Click += new EventHandler(删除ToolStripMenuItem_Click);
            // 
            // 重命名ToolStripMenuItem
            // 
            重命名ToolStripMenuItem.Name = "重命名ToolStripMenuItem";
            重命名ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            重命名ToolStripMenuItem.Text = "重命名";
            重命名ToolStripMenuItem.Click += new EventHandler(重命名ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // 新建图纸ToolStripMenuItem
            // 
            新建图纸ToolStripMenuItem.Name = "新建图纸ToolStripMenuItem";
            新建图纸ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            新建图纸ToolStripMenuItem.Text = "新建图纸";
            新建图纸ToolStripMenuItem.Click += new EventHandler(新建图纸ToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(149, 6);
            // 
            // 删除原点ToolStripMenuItem
            // 
            删除原点ToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("删除原点ToolStripMenuItem.Image");
            删除原点ToolStripMenuItem.Name = "删除原点ToolStripMenuItem";
            删除原点ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            删除原点ToolStripMenuItem.Text = "删除原点";
            删除原点ToolStripMenuItem.Click += new EventHandler(删除原点ToolStripMenuItem_Click);
            // 
            // 设置标高ToolStripMenuItem
            // 
            设置标高ToolStripMenuItem.Name = "设置标高ToolStripMenuItem";
            设置标高ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            设置标高ToolStripMenuItem.Text = "设置标高";
            设置标高ToolStripMenuItem.Click += new EventHandler(设置标高ToolStripMenuItem_Click);
            // 
            // 设置层数ToolStripMenuItem
            // 
            设置层数ToolStripMenuItem.Name = "设置层数ToolStripMenuItem";
            设置层数ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            设置层数ToolStripMenuItem.Text = "设置层数";
            设置层数ToolStripMenuItem.Click += new EventHandler(设置层数ToolStripMenuItem_Click);
            // 
            // FileCatalog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(treeView1);
            Name = "FileCatalog";
            Size = new System.Drawing.Size(150, 183);
            contextMenuStrip1.ResumeLayout(false);
            contextMenuStrip3.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
