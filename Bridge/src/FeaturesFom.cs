using System.Windows.Forms;
using Bridge;

namespace Etable
{
    /// <summary>
    /// 文字特征窗口
    /// </summary>
    public class FeaturesFom : Form
    {
        public FeaturesFom()
        {
            Text = "文字特征";
            Width = 340;
            Height = 480;
            FeaturesPanel p = new FeaturesPanel();
            p.Dock = DockStyle.Fill;
            Controls.Add(p);
        }
    }
}
