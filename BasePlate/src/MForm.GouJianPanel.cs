using System;
using OfficeToolStrip;
using Snow;
using BaseUnit;

namespace BasePlate
{
    public partial class MForm : System.Windows.Forms.Form
    {
        #region 构 件: BaseUnit 的构件与剖面命令
        /// <summary>
        /// 构件 panel of the 构 件 tab: each button runs one placing command of BaseUnit on the
        /// current drawing.
        /// </summary>
        private RibbonPanel GouJianPanel()
        {
            RibbonPanel p = new RibbonPanel("构件");
            AddCommand(p, "AT梯板", StairsMember_AT.__DrawStairsMember_AT);
            AddCommand(p, "ATb梯板", StairsMember_ATb.__DrawStairsMember_ATb);
            AddCommand(p, "BT梯板", StairsMember_BT.__DrawStairsMember_BT);
            AddCommand(p, "CT梯板", StairsMember_CT.__DrawStairsMember_CT);
            AddCommand(p, "CTb梯板", StairsMember_CTb.__DrawStairsMember_CTb);
            AddCommand(p, "DT梯板", StairsMember_DT.__DrawStairsMember_DT);
            AddCommand(p, "ET梯板", StairsMember_ET.__DrawStairsMember_ET);
            AddCommand(p, "三桩承台A", Equilateral_A.__DrawEquilateral_A);
            AddCommand(p, "三桩承台B", Equilateral_B.__DrawEquilateral_B);
            AddCommand(p, "三桩承台C", Equilateral_C.__DrawEquilateral_C);
            AddCommand(p, "三桩承台D", Equilateral_D.__DrawEquilateral_D);
            AddCommand(p, "柱帽", PillarHat_1.__DrawPillarHat_1);
            AddCommand(p, "柱墩", ColumnPier_1.__DrawColumnPier_1);
            AddCommand(p, "集水坑", Puddle.__DrawPuddle);
            AddCommand(p, "集水坑三维", Puddle.__DrawPuddleSolid);
            // "画箍筋" gets no command from AddCommand, so its own click handler can show the stirrup
            // settings dialog first. Cancelling that dialog runs nothing.
            RibbonButton b = AddCommand(p, "画箍筋", null);
            b.Click += delegate
            {
                // The stirrup settings are asked before the run is drawn.
                if (new HuaGuJingForm().ShowDialog(this) != System.Windows.Forms.DialogResult.OK) return;
                RunCommand(GuJinRoad.__DrawGuJinRoad);
            };
            AddCommand(p, "剖面框", CrossFrame.DrawCrossFrame);
            AddCommand(p, "剖面钢筋", CrossSteel.DrawCrossSteel);
            AddCommand(p, "剖面点筋", CrossSteelPoint.DrawCrossSteelPoint);
            AddCommand(p, "剖面模板", CrossObject._SetCrossObject);
            AddCommand(p, "模板剖面", CrossObject._DrawCrossObject);
            return p;
        }

        /// <summary>
        /// Adds one medium-size button to p and returns it. A null cmd leaves the button without a
        /// click handler, so the caller can wire its own.
        /// </summary>
        private RibbonButton AddCommand(RibbonPanel p, string text, SnowDraw.CommandVoid cmd)
        {
            RibbonButton b = new RibbonButton(text);
            b.MaxSizeMode = RibbonElementSizeMode.Medium;
            if (cmd != null) b.Click += delegate { RunCommand(cmd); };
            p.Items.Add(b);
            return b;
        }

        /// <summary>
        /// Runs cmd through the editor of the active MDI child. When that lookup gives no editor,
        /// the click does nothing.
        /// </summary>
        private void RunCommand(SnowDraw.CommandVoid cmd)
        {
            SnowDraw snow = (SnowDraw)eFormMDI1.GetProperty("Editor");
            if (snow == null) return;
            snow.Command(cmd, true);
        }
        #endregion
    }
}
