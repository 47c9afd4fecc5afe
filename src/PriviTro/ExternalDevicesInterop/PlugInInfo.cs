/*
 * Holds process-wide registries of plug-in entries keyed by identifier: one map for PBX plug-ins,
 * one for status plug-ins and one for all, plus assemblies keyed by string and a memory cache.
 * Init seeds all three entry maps with the default entry. Lookups and copies read these maps,
 * searching PBX entries before status entries. Dispose walks the PBX map, then the status map,
 * calling each entry's parameterless Dispose found by reflection, and then disposes each distinct
 * Pbx object once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;  // .NET MemoryCache for debouncing
using Gurock.SmartInspect;
using PlugInInterface;
using PlugInInterface.Definitions;
using PlugInInterface.PBXInterop;
using Trace;

namespace PriviTro.ExternalDevicesInterop
{
    public static class PlugInInfo
    {
        public static readonly ConcurrentDictionary<Guid, PlugInEntry> PbxPlugIns = new ConcurrentDictionary<Guid, PlugInEntry>();
        public static readonly ConcurrentDictionary<Guid, PlugInEntry> StatusPlugIns = new ConcurrentDictionary<Guid, PlugInEntry>();
        public static readonly ConcurrentDictionary<Guid, PlugInEntry> AllPlugIns = new ConcurrentDictionary<Guid, PlugInEntry>();
        public static readonly ConcurrentDictionary<string, Assembly> LoadedPlugIns = new ConcurrentDictionary<string, Assembly>();

        /// <summary>
        /// A separate named cache instance, distinct from MemoryCache.Default.
        /// </summary>
        public static readonly MemoryCache DebouncingCache = new MemoryCache("Debouncing");

        /// <summary>
        /// Registers the default plug-in in all three maps.
        /// </summary>
        public static void Init()
        {
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::PlugInInfo:Init");

            // Indexer assignment overwrites any entry already under the default identifier, so
            // calling Init again leaves the maps unchanged.
            PbxPlugIns[PlugInEntry.Default.Identifier] = PlugInEntry.Default;
            StatusPlugIns[PlugInEntry.Default.Identifier] = PlugInEntry.Default;
            AllPlugIns[PlugInEntry.Default.Identifier] = PlugInEntry.Default;

            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::PlugInInfo:Init");
        }

        public static bool TryGetPlugInFromIdentifier(Guid Identifier, out PlugInEntry PlugIn)
        {
            // The PBX map wins when an identifier is in both maps; if neither holds it, PlugIn
            // ends up as the status map's out default.
            return PbxPlugIns.TryGetValue(Identifier, out PlugIn) || StatusPlugIns.TryGetValue(Identifier, out PlugIn);
        }

        public static bool TryGetPbxPlugInFromUserName(string UserName, out PlugInEntry PlugIn)
        {
            // The key's "B" format is braced lowercase hex, so a name ending in
            // "{00000000-0000-0000-0000-000000000001}" matches that identifier; the first match in
            // enumeration order is taken.
            foreach (KeyValuePair<Guid, PlugInEntry> Entry in PbxPlugIns.Where(Entry => UserName.EndsWith(Entry.Key.ToString("B"))))
            {
                PlugIn = Entry.Value;
                return true;
            }

            // A miss yields the default entry rather than null, together with false.
            PlugIn = PlugInEntry.Default;
            return false;
        }

        public static List<Guid> GetAllPbxIdentifiers()
        {
            // A snapshot of the keys, so later registrations do not change the returned list.
            return new List<Guid>(PbxPlugIns.Keys);
        }

        public static Dictionary<Guid, PlugInEntry> GetAllPbxPlugIns(PlugInEntry PlugIn = null)
        {
            // When the argument compares unequal to Zero, the result holds only that entry;
            // otherwise it is a copy of the whole PBX map.
            return PlugIn != PlugInEntry.Zero ? new Dictionary<Guid, PlugInEntry> { { PlugIn.Identifier, PlugIn } } : new Dictionary<Guid, PlugInEntry>(PbxPlugIns);
        }

        public static Dictionary<Guid, PlugInEntry> GetAllStatusPlugIns(PlugInEntry PlugIn = null)
        {
            return PlugIn != PlugInEntry.Zero ? new Dictionary<Guid, PlugInEntry> { { PlugIn.Identifier, PlugIn } } : new Dictionary<Guid, PlugInEntry>(StatusPlugIns);
        }

        public static Dictionary<Guid, PlugInEntry> GetAllPlugIns(PlugInEntry PlugIn = null)
        {
            return PlugIn != PlugInEntry.Zero ? new Dictionary<Guid, PlugInEntry> { { PlugIn.Identifier, PlugIn } } : new Dictionary<Guid, PlugInEntry>(AllPlugIns);
        }

        public static bool IsExternalPlugInUser(string UserName)
        {
            // Only the result flag is kept; the default entry returned on a miss is discarded.
            return TryGetPbxPlugInFromUserName(UserName, out _);
        }

        public static void Dispose()
        {
            foreach (KeyValuePair<Guid, PlugInEntry> PlugInEntry in PbxPlugIns)
            {
                // Looks up a public method named Dispose on the entry's runtime type. Because it
                // is invoked with no arguments, it has to be parameterless.
                MethodInfo DisposeMethod = PlugInEntry.Value.GetType().GetMethod("Dispose");

                if (DisposeMethod == null)
                {
                    Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Dispose:No disposing method found in plug-in in entry", PlugInEntry);
                }
                else
                {
                    Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Dispose:Disposing plug-in entry", PlugInEntry);
                }

                // Entries without the method are only logged and skipped. An entry held in both
                // maps, such as the default one, is visited by both loops.
                DisposeMethod?.Invoke(PlugInEntry.Value, new object[] { });
            }

            foreach (KeyValuePair<Guid, PlugInEntry> PlugInEntry in StatusPlugIns)
            {
                MethodInfo DisposeMethod = PlugInEntry.Value.GetType().GetMethod("Dispose");

                if (DisposeMethod == null)
                {
                    Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Dispose:No disposing method found in plug-in in entry", PlugInEntry);
                }
                else
                {
                    Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Dispose:Disposing plug-in entry", PlugInEntry);
                }

                DisposeMethod?.Invoke(PlugInEntry.Value, new object[] { });
            }

            // Dispose each distinct PBX once.
            foreach (KeyValuePair<Guid, PlugInEntry> PlugIn in PbxPlugIns.Where(x => x.Value.Pbx != null).GroupBy(x => x.Value.Pbx).Select(x => x.First()))
            {
                // Entries with a null Pbx were filtered out. A Pbx shared by several entries gets
                // one call, with the first entry of its group as the argument.
                Tracing.Default.LogObject(Level.Message, "QueueController::PlugInInfo:Dispose:Disposing plug-in", PlugIn.Value.Pbx);
                PlugIn.Value.Pbx?.Dispose(PlugIn.Value);
            }
        }
    }
}
