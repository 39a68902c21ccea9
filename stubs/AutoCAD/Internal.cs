// Stand-in for Autodesk.AutoCAD.Internal.Utils: the command table a plug-in adds its commands to.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        private static readonly Dictionary<string, CommandCallback> commands = new Dictionary<string, CommandCallback>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The group name, local name and flags are ignored here, though AutoCAD registers the
        /// command under them.
        /// </summary>
        public static void AddCommand(string cmdGroupName, string cmdGlobalName, string cmdLocalName, CommandFlags cmdFlags, CommandCallback func)
            => commands[cmdGlobalName] = func;

        internal static void Run(string name)
        {
            if (!commands.TryGetValue(name, out var f)) throw new InvalidOperationException("Unknown command: " + name);
            f();
        }
    }
}
