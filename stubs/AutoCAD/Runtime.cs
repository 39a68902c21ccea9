// Stand-in for Autodesk.AutoCAD.Runtime: the plug-in start interface, runtime classes and the overrule registry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>The class AutoCAD creates when it loads a plug-in; Initialize runs once.</summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public Type Type { get; }
        public ExtensionApplicationAttribute(Type type) { Type = type; }
    }

    [Flags]
    public enum CommandFlags { Modal = 0 }

    public delegate void CommandCallback();

    public class RXClass
    {
        internal Type Type;
    }

    public class RXObject
    {
        public static RXClass GetClass(Type type) => new RXClass { Type = type };
    }

    /// <summary>Overrules registered for a class take over its behaviour while Overruling is on.</summary>
    public class Overrule : RXObject
    {
        private static readonly List<KeyValuePair<RXClass, Overrule>> registered = new List<KeyValuePair<RXClass, Overrule>>();
        public static bool Overruling { get; set; }

        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtHead)
        {
            if (addAtHead) registered.Insert(0, new KeyValuePair<RXClass, Overrule>(targetClass, overrule));
            else registered.Add(new KeyValuePair<RXClass, Overrule>(targetClass, overrule));
        }

        internal static T Find<T>(object target) where T : Overrule
            => Overruling ? registered.Where(r => r.Key.Type.IsInstanceOfType(target)).Select(r => r.Value).OfType<T>().FirstOrDefault() : null;
    }
}
