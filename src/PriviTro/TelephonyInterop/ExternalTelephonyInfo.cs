/*
 * Keeps a process-wide registry of telephony plug-in entries keyed by GUID. The registry is seeded
 * with a default entry, and a background thread loads plug-in assemblies from the Plugins folder
 * beside the executable. Each plug-in type's public constructors receive a new QueueController, a
 * trace target and a fresh PlugInEntry. The loader never writes to the dictionary itself; entries
 * are added through QueueController.Register. Callers can look entries up by identifier or by
 * user-name suffix, or take copies of the registry, and Dispose tears down entries and then each
 * distinct Pbx once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Threading;
using System.Windows.Forms;
using PlugInInterface.Definitions;
using PlugInInterface.PBXInterop;
using SharedExtensions;
using Trace;
using SmartInspect = Gurock.SmartInspect;

namespace PriviTro.TelephonyInterop
{
    /// <summary>
    /// Class to store context informaation on the plug-ins.
    /// </summary>
    public static class ExternalTelephonyInfo
    {
        /// <summary>
        /// Concurrent because the loader thread (through Register) writes while other threads
        /// enumerate and look up entries.
        /// </summary>
        internal static readonly ConcurrentDictionary<Guid, PlugInEntry> PlugIns = new ConcurrentDictionary<Guid, PlugInEntry>();
        /// <summary>
        /// Created once per process and marked background so it cannot keep the process alive; Init
        /// starts it at most once.
        /// </summary>
        internal static readonly Thread LoadPlugInsThread = new Thread(LoadPlugIns) {IsBackground = true};
        /// <summary>
        /// LogOnUserToGroup and LogOffUserFromGroup look up keys of the form "action|group|user"
        /// here and skip the call when any entry is present.
        /// </summary>
        public static readonly MemoryCache DebouncingCache = new MemoryCache("Debouncing");

        /// <summary>
        /// Initializes the external telephony plug-in context information.
        /// </summary>
        public static void Init()
        {
            Trace.Tracing.Default.EnterThreadEx(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Init");
            // Registered synchronously before loading begins, so the default entry is available
            // even if loading is still running or fails; it replaces any entry with the same
            // identifier.
            PlugIns[PlugInEntry.Default.Identifier] = PlugInEntry.Default;

            try
            {
                // Thread.Start on an already started thread throws ThreadStateException, so
                // repeated Init calls only start it while it is still Unstarted.
                if (LoadPlugInsThread.ThreadState.HasFlag(ThreadState.Unstarted))
                {
                    LoadPlugInsThread.Start();
                }
            }
            catch (Exception Exception)
            {
                Trace.Tracing.Default.TryLogException("QueueController::ExternalTelephonyInfo:Init", Exception);
            }
            finally
            {
                Trace.Tracing.Default.LeaveThreadEx(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Init");
            }
        }

        private static void LoadPlugIns()
        {
            Trace.Tracing.Default.EnterThreadEx(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:LoadPlugIns");
            try
            {
                Trace.Tracing.Default.LogMessage("QueueController::ExternalTelephonyInfo:LoadPlugIns:Loading plug-ins");

                // If the Plugins folder does not exist, GetFiles throws and the outer catch ends
                // the whole load; a three-letter "*.dll" pattern can also match longer extensions,
                // hence the exact check below.
                foreach (string File in Directory.GetFiles(Path.Combine(Application.StartupPath, "Plugins"), "*.dll", SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        if (!Path.GetExtension(File).Equals(".dll", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        Trace.Tracing.Default.LogString(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:LoadPlugIns:Loading plug-in", File);
                        Assembly PlugInAssemblly = Assembly.LoadFrom(File);
                        Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:LoadPlugIns:Plug-in loaded", PlugInAssemblly);

                        // The expected type name comes from the file name, so Foo.dll must contain
                        // Foo.PlugIn; the lookup ignores case and returns null instead of
                        // throwing.
                        Type PlugInType = PlugInAssemblly.GetType(Path.GetFileNameWithoutExtension(File) + ".PlugIn", false, true);
                        if (PlugInType == null)
                        {
                            throw new EntryPointNotFoundException("Class " + Path.GetFileNameWithoutExtension(File) + ".Plugin not found in assembly " +
                                                                  File);
                        }

                        List<string> Ressources = PlugInAssemblly.GetManifestResourceNames().ToList();
                        Trace.Tracing.Default.LogCollection(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:LoadPlugIns:Ressources", Ressources);

                        PlugInEntry PlugInEntry = new PlugInEntry();
                        // Every public constructor is invoked with the same three arguments, each
                        // with its own QueueController but a shared PlugInEntry; a constructor
                        // with any other signature throws and fails this file only.
                        foreach (ConstructorInfo ConstructorInfo in PlugInType.GetConstructors())
                        {
                            Trace.Tracing.Default.LogObject(SmartInspect.Level.Verbose, "QueueController::ExternalTelephonyInfo:LoadPlugIns:Found constructors", ConstructorInfo);
                            ConstructorInfo.Invoke(new object[] {new QueueController(), Trace.Tracing.PlugIns, PlugInEntry});
                        }

                        Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:LoadPlugIns:Plug-in successfully initialized", PlugInAssemblly);
                    }
                    catch (Exception Exception)
                    {
                        // Caught per file so one broken assembly does not stop the remaining
                        // files; the error is also written to the Windows event log under the
                        // product name.
                        Trace.Tracing.Default.TryLogException("QueueController::ExternalTelephonyInfo:LoadPlugIns:Error loading plug-in", Exception);
                        try
                        {
                            System.Diagnostics.EventLog.WriteEntry(Application.ProductName, Exception.RemoveExceptionPath(), System.Diagnostics.EventLogEntryType.Error, 0);
                        }
                        catch (Exception EventLogException)
                        {
                            Trace.Tracing.Default.TryLogException("QueueController::ExternalTelephonyInfo:LoadPlugIns:Error writing event log entry", EventLogException);
                        }
                    }
                }
            }
            catch (Exception Exception)
            {
                Trace.Tracing.Default.TryLogException("QueueController::ExternalTelephonyInfo:LoadPlugIns", Exception);
            }
            finally
            {
                Trace.Tracing.Default.LeaveThreadEx(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:LoadPlugIns");
            }
        }

        /// <summary>
        /// Tries to get the plug-in based on its identifier.
        /// </summary>
        /// <param name="Identifier">Identifier</param>
        /// <param name="PlugIn">Plug-in entry</param>
        /// <returns>True if successful</returns>
        public static bool TryGetPlugInFromIdentifier(Guid Identifier, out PlugInEntry PlugIn)
        {
            return PlugIns.TryGetValue(Identifier, out PlugIn);
        }

        /// <summary>
        /// Tries to get the plug-in entry based on a user name.
        /// </summary>
        /// <param name="UserName">User name</param>
        /// <param name="PlugIn">Plug-in entry</param>
        /// <returns>True if successful</returns>
        public static bool TryGetPlugInFromUserName(string UserName, out PlugInEntry PlugIn)
        {
            foreach (KeyValuePair<Guid, PlugInEntry> KeyValuePair in PlugIns)
            {
                // Matches when the user name ends with the identifier in brace-wrapped "B" form;
                // the first match in dictionary enumeration order wins, and a null user name
                // throws.
                if (!UserName.EndsWith(KeyValuePair.Key.ToString("B")))
                {
                    continue;
                }

                PlugIn = KeyValuePair.Value;
                return true;
            }

            // On a miss the out value is the default entry rather than null, so callers can use it
            // without checking the result.
            PlugIn = PlugInEntry.Default;
            return false;
        }

        /// <summary>
        /// Returns a list of all plug-in identifiers.
        /// </summary>
        /// <returns>List of plug-in identifiers</returns>
        public static List<Guid> GetAllIdentifiers()
        {
            return new List<Guid>(PlugIns.Keys);
        }

        /// <summary>
        /// Returns a copy of the internal plug-in dictionary.
        /// </summary>
        /// <param name="PlugIn">Plug-in entry</param>
        /// <returns>Plug-in dictionary</returns>
        public static Dictionary<Guid, PlugInEntry> GetAllPlugIns(PlugInEntry PlugIn = null)
        {
            // With an argument, the result holds only that entry, whether or not it is registered;
            // without one, it is a snapshot copy of the registry.
            return PlugIn == null ? new Dictionary<Guid, PlugInEntry>(PlugIns) : new Dictionary<Guid, PlugInEntry> {{PlugIn.Identifier, PlugIn}};
        }

        /// <summary>
        /// Returns if a given user is in the list of plug-ins.
        /// </summary>
        /// <param name="UserName">User name to check</param>
        /// <returns>True if is external plug-in user</returns>
        public static bool IsExternalPlugInUser(string UserName)
        {
            return TryGetPlugInFromUserName(UserName, out _);
        }

        /// <summary>
        /// Dispose of the plug-ins.
        /// </summary>
        public static void Dispose()
        {
            foreach (KeyValuePair<Guid, PlugInEntry> KeyValuePair in PlugIns)
            {
                // Looked up on each entry's runtime type; a type with no public member named
                // Dispose is only logged and skipped.
                MethodInfo DisposeMethod = KeyValuePair.Value.GetType().GetMethod("Dispose");
                if (DisposeMethod == null)
                {
                    Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Dispose:No disposing method found in plug-in in entry", KeyValuePair);
                }
                else
                {
                    Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Dispose:Disposing plug-in entry", KeyValuePair);
                }

                DisposeMethod?.Invoke(KeyValuePair.Value, new object[] { });
            }

            // Entries that share a Pbx are grouped so each Pbx is disposed exactly once, receiving
            // the first entry of its group.
            foreach (KeyValuePair<Guid, PlugInEntry> KeyValuePair in PlugIns.Where(x => x.Value.Pbx != null).GroupBy(x => x.Value.Pbx).Select(x => x.First()))
            {
                Trace.Tracing.Default.LogObject(SmartInspect.Level.Message, "QueueController::ExternalTelephonyInfo:Dispose:Disposing plug-in", KeyValuePair.Value.Pbx);
                KeyValuePair.Value.Pbx?.Dispose(KeyValuePair.Value);
            }
        }
    }
}
