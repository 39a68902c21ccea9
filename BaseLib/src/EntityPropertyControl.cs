/*
 * Hosts a property grid for the selected entity and ties each edit to a RevokeModify record:
 * choosing an object stores a serialized snapshot, and each property change records from that
 * snapshot before taking a new one and redrawing. A right-click menu, shown only on properties
 * marked for matching, hands (name, property name, type, value) tuples to the static
 * EntityPiPenTool_SetValue callback, for one property or for a set edited in a PropertyForm
 * dialog, then runs EntityPiPenTool_Draw on the document returned for the "PiPenTool" command.
 */
using Grand;
using Snow;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BaseLib
{
    public class EntityPropertyControl : UserControl
    {
        /// <summary>
        /// Set from outside and receives the tuples; both menu items stop silently when it is null.
        /// </summary>
        public static Action<IList<Tuple<string, string, Type, object>>> EntityPiPenTool_SetValue;
        public static Snow.SnowDraw.CommandVoid EntityPiPenTool_Draw;
        /// <summary>
        /// Serialized state of the selected entity as it was before the latest edit; null when
        /// nothing is selected.
        /// </summary>
        byte[] datas;

        /// <summary>
        /// Filled when the context menu opens and read by the single-property match item.
        /// </summary>
        string Property_Name;
        object Property_Value;
        Type Property_Type;



        [CategoryAttribute("基本"), DisplayName("编号")]
        public System.Windows.Forms.PropertyGrid PropertyGrid
        {
            get
            {
                return propertyGrid1;
            }
        }
        public EntityPropertyControl()
        {
            Property_Name = "";
            this.InitializeComponent();

            propertyGrid1.PropertyValueChanged += new PropertyValueChangedEventHandler(this.PropertyValueChanged);
        }

        private void PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Only entities inside a SnowDraw document are recorded and redrawn; other objects are
            // ignored.
            if (propertyGrid1.SelectedObject == null) return;
            if (!(propertyGrid1.SelectedObject is Entity)) return;
            Entity ent = (Entity)propertyGrid1.SelectedObject;
            if (ent.Doc() != null && ent.Doc() is SnowDraw)
            {
                SnowDraw snowDraw2 = (SnowDraw)ent.Doc();
                snowDraw2.StartRecord();
                // datas still holds the pre-edit state here, so the record must be added before
                // datas is overwritten below; swapping the order would record the edited state.
                snowDraw2.AddRecord(new RevokeModify(ent, datas));
                snowDraw2.EndRecord();

                // The new snapshot becomes the base for the next edit's record.
                SnowFile snowFile = new SnowFile();
                ent.WriteFiele(snowFile);
                datas = snowFile.ToArray();
                snowFile.Close();
                ent.Created();
                snowDraw2.Draw();
            }
        }

        private void propertyGrid1_SelectedObjectsChanged(object sender, EventArgs e)
        {
            // Cleared first so an empty selection leaves no stale snapshot behind.
            datas = null;
            if (propertyGrid1.SelectedObject == null) return;
            Entity ent = (Entity)propertyGrid1.SelectedObject;
            var file = new SnowFile();
            ent.WriteFiele(file);
            datas = file.ToArray();
            file.Close();
        }

        Color _color = Color.Red;
        /// <summary>
        /// Cancels the menu unless the selected grid row is a public property of the selected
        /// object that can be read and written and whose first EntityAttribute has Matching set.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            PropertyGrid grid = (PropertyGrid)contextMenuStrip1.SourceControl;
            GridItem item = grid.SelectedGridItem;

            bool matching = false;
            if (item != null && item.PropertyDescriptor != null)
            {
                // GetProperty returns null when the object's type has no public property of that
                // name.
                PropertyInfo property = grid.SelectedObject.GetType().GetProperty(item.PropertyDescriptor.Name);
                if (!(property == null))
                {
                    if (property.CanWrite && property.CanRead)
                    {
                        EntityAttribute[] attrs = (EntityAttribute[])property.GetCustomAttributes(typeof(EntityAttribute), false);
                        if (attrs != null && attrs.Length > 0)
                        {
                            if (attrs[0].Matching)
                            {
                                Property_Type = item.PropertyDescriptor.PropertyType;
                                _color = (grid.SelectedObject as Entity).Color;
                                matching = true;
                            }
                        }
                    }
                }
            }
            if (!matching)
                e.Cancel = true;

            // These run even when the menu is cancelled, so name and value track the last row the
            // menu opened on, while Property_Type changes only on a matching row.
            if (item != null && item.PropertyDescriptor != null)
                Property_Name = item.PropertyDescriptor.Name;

            if (item != null)
                Property_Value = item.Value;
        }
        private void 匹配ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SnowDraw snow = (SnowDraw)SnowAttribute.Command("PiPenTool", null);
            if (snow == null) return;

            // A one-element list; the property name fills both name slots since no display name is
            // looked up here.
            Tuple<string, string, Type, object>[] tups = new Tuple<string, string, Type, object>[] { 
                new Tuple<string, string, Type, object>(
                    Property_Name, Property_Name, Property_Type, Property_Value) };

            if (EntityPiPenTool_SetValue == null) return;
            EntityPiPenTool_SetValue.Invoke(tups);

            snow.Command(EntityPiPenTool_Draw, true);
        }

        private void 选择性匹配ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (propertyGrid1.SelectedObject == null) return;
            SnowDraw snow = (SnowDraw)SnowAttribute.Command("PiPenTool", null);
            if (snow == null) return;
            PropertyInfo[] pifs = propertyGrid1.SelectedObject.GetType().GetProperties();
            if (pifs == null || pifs.Length == 0) return;
            List<Tuple<string, string, Type, object>> tups = new List<Tuple<string, string, Type, object>>();
            // Gathers every public property that can be read and written and whose first
            // EntityAttribute has Matching set, with its current value.
            for (int i = 0; i < pifs.Length; i++)
            {
                if (pifs[i].CanWrite && pifs[i].CanRead)
                {
                    EntityAttribute[] attrs = (EntityAttribute[])pifs[i].GetCustomAttributes(typeof(EntityAttribute), false);
                    if (attrs == null || attrs.Length == 0 || (attrs[0].Matching == false)) continue;

                    string name = pifs[i].Name;
                    // The DisplayName, when present, labels the row in the dialog, while Item2
                    // keeps the code name.
                    var dns = (DisplayNameAttribute[])pifs[i].GetCustomAttributes(typeof(DisplayNameAttribute), false);
                    if (dns != null && dns.Length > 0)
                    {
                        name = dns[0].DisplayName;
                    }

                    tups.Add(new Tuple<string, string, Type, object>(
                    name,
                    pifs[i].Name, pifs[i].PropertyType, pifs[i].GetValue(propertyGrid1.SelectedObject, null)));
                }
            }
            if (tups.Count == 0) return;

            // PropertyForm keeps this same list and on OK replaces each tuple with one holding the
            // edited value, so tups carries the user's values afterwards.
            PropertyForm form = new PropertyForm(tups);
            if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            if (tups.Count == 0) return;

            if (EntityPiPenTool_SetValue == null) return;
            EntityPiPenTool_SetValue.Invoke(tups);

            snow.Command(EntityPiPenTool_Draw, true);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.匹配ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.选择性匹配ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.ContextMenuStrip = this.contextMenuStrip1;
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.HelpVisible = false;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGrid1.Size = new System.Drawing.Size(164, 264);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.SelectedObjectsChanged += new System.EventHandler(this.propertyGrid1_SelectedObjectsChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.匹配ToolStripMenuItem,
            this.选择性匹配ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 70);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // 匹配ToolStripMenuItem
            // 
            this.匹配ToolStripMenuItem.Name = "匹配ToolStripMenuItem";
            this.匹配ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.匹配ToolStripMenuItem.Text = "匹配";
            this.匹配ToolStripMenuItem.Click += new System.EventHandler(this.匹配ToolStripMenuItem_Click);
            // 
            // 选择性匹配ToolStripMenuItem
            // 
            this.选择性匹配ToolStripMenuItem.Name = "选择性匹配ToolStripMenuItem";
            this.选择性匹配ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.选择性匹配ToolStripMenuItem.Text = "选择性匹配";
            this.选择性匹配ToolStripMenuItem.Click += new System.EventHandler(this.选择性匹配ToolStripMenuItem_Click);
            // 
            // EntityPropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGrid1);
            this.Name = "EntityPropertyControl";
            this.Size = new System.Drawing.Size(164, 264);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 匹配ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 选择性匹配ToolStripMenuItem;
        #endregion
    }
}
