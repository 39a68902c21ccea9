using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(Peach.PeachApp))]

namespace Peach
{
    /// <summary>The class AutoCAD loads: registers the bar-line overrules, the slab commands, the slab window and the wall-outline editor.</summary>
    public class PeachApp : IExtensionApplication
    {
        public void Initialize()
        {
            Overrule.AddOverrule(RXObject.GetClass(typeof(Line)), new LineExplode(), false);
            Overrule.AddOverrule(RXObject.GetClass(typeof(Line)), new OverrulelineGrip(), false);
            Overrule.Overruling = true;
            Utils.AddCommand("Peach", "SLABREBAR", "SLABREBAR", CommandFlags.Modal, 平板计算.SlabRebar);
            Utils.AddCommand("Peach", "SLABLABEL", "SLABLABEL", CommandFlags.Modal, 平板计算.SlabLabel);
            Utils.AddCommand("Peach", "SLABSETTINGS", "SLABSETTINGS", CommandFlags.Modal, 平板窗口.Open);
            Utils.AddCommand("Peach", "WALLOUTLINE", "WALLOUTLINE", CommandFlags.Modal, 牆面窗口.WallOutline);
        }

        public void Terminate()
        {
        }
    }
}
