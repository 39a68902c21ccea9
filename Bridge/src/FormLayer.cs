/*
 * Moves a chosen group of loaded entities onto a layer whose name the user types. LoadData groups
 * the entities, fills the type list and the colour panel from that grouping, and keeps a copy of
 * the entity list. The confirm button filters that copy by the selected type, then by the selected
 * colour, sets each survivor's layer and resets the choices. Confirming reads the stored list, so
 * LoadData must have succeeded first.
 */
using Grand;

using Snow;

using Lorvinia;

using System;

using System.Collections.Generic;




using System.Linq;


using System.Windows.Forms;



namespace Bridge

{
    /// <summary>

    /// 图层设置

    /// </summary>

    public partial class FormLayer : Form

    {

        /// <summary>
        /// Entities from the last LoadData whose grouping was not null; null before that.
        /// </summary>
        List<Entity> ents;



        /// <summary>

        /// 构造函数

        /// </summary>

        public FormLayer()

        {

            ents = null;

            InitializeComponent();

        }



        /// <summary>

        /// 加载数据

        /// </summary>

        /// <param name="List"></param>

        internal void LoadData(List<Entity> List)

        {

            var tarry = LayerArray.CreateGroup(List);

            // A null grouping leaves the earlier list and contents as they were.
            if (tarry == null)

                return;

            // ToList copies the list, so later changes to the caller's list don't change which
            // entities can be moved.
            ents = List.ToList();

            layerListBox1.Items.Clear();

            TxtLayer.Text = "";

            int index = 1;

            foreach (var d in tarry[1])

            {

                string name = d.EType.ToString();

                // Only items passing this check get the counter suffix, and only they advance it:
                // the first gets 1, the second 2.
                if (d.EType == "")

                {

                    name += index.ToString();

                    index++;

                }

                layerListBox1.Items.Add(new LayerListBoxItem(d, name));

            }

            colorPanel1.LoadData(tarry[0]);

        }



        /// <summary>

        /// 确定

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="e"></param>

        private void BtnQueDing_Click(object sender, EventArgs e)

        {

            string layer = TxtLayer.Text.Trim();

            if (layer == "")

            {

                MessageBox.Show("请输入图层名称！");

                return;

            }

            var layerItem = layerListBox1.SelectData;

            var colItem = colorPanel1.SelectData;

            List<Entity> tempEnts = new List<Entity>();

            List<Entity> resEnts = new List<Entity>();

            // The colour filter runs on what the type filter kept. A filter with nothing chosen
            // keeps everything, so with neither chosen every loaded entity is moved.
            layerItem.ColSelectEnt(ents, tempEnts);

            if (layerItem.Count == 0)

                tempEnts = ents;

            colItem.ColSelectEnt(tempEnts, resEnts);

            if (colItem.Count == 0)

                resEnts = tempEnts;

            foreach (var ent in resEnts)

            {

                ent.Layer = layer;

            }

            // Runs once, on the first loaded entity, after every layer is set.
            ents[0].Created();

            // Clearing both selections and the name makes the next move start with no filter.
            layerListBox1.ClearData();

            colorPanel1.ClearData();

            TxtLayer.Text = "";

            MessageBox.Show("转移成功！");

        }



        /// <summary>

        /// 取消

        /// </summary>

        /// <param name="sender"></param>

        /// <param name="e"></param>

        private void BtnQuXiao_Click(object sender, EventArgs e)

        {

            Close();

            layerListBox1.Dispose();

            colorPanel1.Dispose();

        }

    }

}
