using System.Collections.Concurrent;
using PlugInInterface.Definitions;

namespace PriviTro
{
    public partial class ScriptingEngine
    {
        /// <summary>
        /// Groups whose members changed since the engine last resolved its destinations, with the
        /// plug-in each belongs to; written by the group thread, read and cleared by the engine.
        /// </summary>
        public readonly ConcurrentDictionary<string, PlugInEntry> GroupsChanged = new ConcurrentDictionary<string, PlugInEntry>();
    }
}
