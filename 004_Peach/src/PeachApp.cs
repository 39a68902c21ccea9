using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(Peach.PeachApp))]

namespace Peach
{
    /// <summary>The class AutoCAD loads: registers the bar-line overrules and the slab commands.</summary>
    public class PeachApp : IExtensionApplication
    {
        public void Initialize()
        {
            Overrule.AddOverrule(RXObject.GetClass(typeof(Line)), new LineExplode(), false);
            Overrule.AddOverrule(RXObject.GetClass(typeof(Line)), new OverrulelineGrip(), false);
            Overrule.Overruling = true;
            Utils.AddCommand("Peach", "SLABREBAR", "SLABREBAR", CommandFlags.Modal, 平板计算.SlabRebar);
            Utils.AddCommand("Peach", "SLABLABEL", "SLABLABEL", CommandFlags.Modal, 平板计算.SlabLabel);
        }

        public void Terminate()
        {
        }
    }
}
