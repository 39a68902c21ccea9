/*
 * Draws the items of a LayerArray as a grid of colored squares, three per row, and hosts a
 * FeaturesListBox that fills with its first level when the panel is built. LoadData stores the
 * array and repaints. OnPaint computes each item's square from the current width and writes it
 * back to the item. ClearData clears every item's IsSelect flag and repaints. KeyDatas is a static
 * list of key strings whose first entry is empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridge.Properties;

namespace Bridge
{
    /// <summary>
    /// 结果颜色集合
    /// </summary>
    public class FeaturesPanel : UserControl
    {
        /// <summary>
        /// 字典数据
        /// </summary>
        internal static readonly string[] KeyDatas =
{
    "",
    "anime_comic_character",
    "anime_comic_color",
    "anime_comic_humanoid",
    "anime_comic_main_style",
    "anime_comic_pose",
    "anime_comic_producer",
    "anime_comic_publish",
    "anime_comic_style",
    "art_animal",
    "art_architecture",
    "art_cultural_relic",
    "art_drawings",
    "art_history",
    "art_language",
    "art_plants",
    "art_religion",
    "author",
    "author_description",
    "beauty_dress_style",
    "beauty_hair_color",
    "beauty_hair_length_description",
    "beauty_hair_length_name",
    "beauty_hair_length_value",
    "beauty_hair_shape",
    "beauty_is_bare_top",
    "beauty_is_blue_eye",
    "beauty_is_lowcut_neck",
    "beauty_is_micro_skirt",
    "beauty_is_no_bra",
    "beauty_is_short_pants",
    "beauty_is_short_sleeve",
    "beauty_is_tall_heels",
    "beauty_is_white_flash",
    "beauty_label_aggregate",
    "beauty_label_attention",
    "beauty_single_pick_style",
    "craft_ceramics",
    "craft_hairpin",
    "event_news_event",
    "food_ingredient",
    "food_other",
    "food_status",
    "food_style",
    "garment_bag",
    "garment_bra_top",
    "garment_colour_block",
    "garment_embellished",
    "garment_geo_print",
    "garment_medal",
    "garment_misc_embellishment",
    "garment_natural_print",
    "garment_painted_fabric",
    "garment_pauldron",
    "garment_sequin",
    "garment_sleeve",
    "garment_sundries_clothing",
    "garment_text_print",
    "garment_trouser",
    "garment_wear",
    "garment_weave",
    "gen_bikini_types",
    "gen_face_tag_v2",
    "gen_hair_color",
    "gen_hairstyle",
    "gen_humanoid",
    "gen_is_anykini_exposed",
    "gen_multi_face",
    "gen_multi_face_beauty_main_style",
    "gen_multi_face_beauty_show_style_name",
    "gen_multi_face_62_label_aggregate_attention_general",
    "gen_multi_face_describe",
    "gen_multi_face_description",
    "gen_multi_face_main_style",
    "gen_multi_face_show_style_name",
    "gen_multi_face_show_style_name_v2",
    "gen_multi_face_show_style_type",
    "gen_multi_human_overlooking",
    "gen_sexy_type",
    "img_character_style",
    "img_clothes_age",
    "img_clothes_color",
    "img_clothes_description"
};

        /// <summary>
        /// Stays null until LoadData is called, so OnPaint and ClearData return early before then.
        /// </summary>
        private LayerArray lData = null;

        private IContainer components = null;

        private FeaturesListBox featuresListBox1;

        public FeaturesPanel()
        {
            InitializeComponent();
            // Double buffering cuts flicker, and ResizeRedraw repaints the whole control on resize
            // so the grid is laid out again for the new width.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // This must follow InitializeComponent, because that method creates featuresListBox1;
            // calling it earlier would hit a null field.
            featuresListBox1.LoadFirstLevel();
        }

        /// <summary>
        /// The array reference itself is kept, not a copy, and Refresh repaints at once so the grid
        /// shows the new items.
        /// </summary>
        internal void LoadData(LayerArray datas)
        {
            lData = datas;
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // An empty or missing array paints nothing.
            if (lData == null || lData.Count == 0) return;
            Graphics graphics = e.Graphics;
            Rectangle bounds = ClientRectangle;
            // Example: a client width of 311 gives innerSize 311/3-3=100, cellSize 102 and
            // iconOffset 51-7=44, which centers the 14-pixel icon in the cell; three cells at a
            // 104-pixel step span 310 pixels.
            int innerSize = bounds.Width / 3 - 3;
            int cellSize = innerSize + 2;
            int iconOffset = cellSize / 2 - 7;
            // Rounds up, so 7 items give 7/3=2 plus one more row for the remainder, 3 rows in all.
            int rowCount = lData.Count / 3;
            if (lData.Count % 3 > 0) rowCount++;
            int left = bounds.Left;
            int top = bounds.Top;
            for (int row = 0; row < rowCount; row++)
            {
                int rowStart = row * 3;
                int x = left;
                for (int column = 0; column < 3; column++)
                {
                    // Stops the last row early when it holds fewer than three items.
                    if (rowStart + column > lData.Count - 1)
                    {
                        break;
                    }
                    BaseData item = lData[rowStart + column];
                    // The square is stored on the item on every paint, so it always matches the
                    // latest layout.
                    item.Rectangle = new Rectangle(x, top, cellSize, cellSize);
                    graphics.FillRectangle(Brushes.Black, item.Rectangle);
                    Rectangle colorRect = new Rectangle(x + 1, top + 1, innerSize, innerSize);
                    graphics.FillRectangle(new SolidBrush(item.Color), colorRect);
                    // IsOver takes precedence: a hovered item shows the useld icon even when it is
                    // also selected.
                    if (item.IsOver)
                        graphics.DrawImage(Properties.Resources.useld, new Rectangle(x + iconOffset, top + iconOffset, 14, 14));
                    else if (item.IsSelect)
                        graphics.DrawImage(Properties.Resources.seld, new Rectangle(x + iconOffset, top + iconOffset, 14, 14));
                    x += cellSize + 2;
                }
                top += cellSize + 2;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
        }

        protected override void OnMouseLeave(EventArgs e)
        {
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Only IsSelect is reset; IsOver is left unchanged.
        /// </summary>
        internal void ClearData()
        {
            if (lData == null) return;
            foreach (BaseData item in lData)
            {
                item.IsSelect = false;
            }
            Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list box sits at (1,51) and is anchored on all four sides, so it grows and shrinks
        /// with the panel.
        /// </summary>
        private void InitializeComponent()
        {
            featuresListBox1 = new FeaturesListBox();
            SuspendLayout();
            featuresListBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            featuresListBox1.DrawMode = DrawMode.OwnerDrawVariable;
            featuresListBox1.FormattingEnabled = true;
            featuresListBox1.Location = new Point(1, 51);
            featuresListBox1.Name = "featuresListBox1";
            featuresListBox1.Size = new Size(308, 326);
            featuresListBox1.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(featuresListBox1);
            Name = "FeaturesPanel";
            Size = new Size(311, 380);
            ResumeLayout(false);
        }
    }
}
