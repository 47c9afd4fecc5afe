/*
 * Sets up and keeps ten SmartInspect instances and their sessions from values under an HKLM
 * registry key, and reloads those values every two seconds. The static constructor creates the
 * instances and sessions, runs InitTracing once, hooks the event handlers, then starts the timer.
 * InitTracing compares freshly read values with cached strings and resets levels and connections
 * only when one of them changed. It also clears the logs on its first run and then roughly every
 * 300 seconds. Inspector_Filter stamps packets with the shared HiResDateTime, Inspector_LogEntry
 * copies selected Controller-instance entries into side sessions, and Dispose stops the timer and
 * releases everything.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using Gurock.SmartInspect;
using Microsoft.Win32;
using PriviTro;
namespace Trace
{
    public static class Tracing
    {
        #region Private variable

        /// <summary>
        /// Last applied registry values, kept as strings. They start empty, so the first
        /// InitTracing sees every value as changed and always applies the full configuration.
        /// </summary>
        private static string TracingController = string.Empty;
        private static string TracingWebserver = string.Empty;
        private static string TracingScripting = string.Empty;
        private static string TracingScriptingEngine = string.Empty;
        private static string TracingCallbackEngine = string.Empty;
        private static string TracingPipe = string.Empty;
        private static string TracingFile = string.Empty;
        private static string TracingLevel = string.Empty;
        /// <summary>
        /// Starts as the default Traces folder, so on its own an unchanged default path does not
        /// count as a change. InitTracing overwrites it with the effective path.
        /// </summary>
        public static string TracingPath = Path.Combine(Application.StartupPath, @"Traces");
        /// <summary>
        /// When the logs were last cleared. InitTracing compares it with the current time to decide
        /// on the next 300-second clear.
        /// </summary>
        private static DateTime TracingLastLogClearing;
        /// <summary>
        /// Drives the hot reload. It is assigned only in the static constructor and is started
        /// after the first InitTracing has finished.
        /// </summary>
        private static readonly System.Timers.Timer TracingTimer;
        /// <summary>
        /// Stays false until the first InitTracing run has done the full ClearAll. Later runs use
        /// the periodic 300-second clearing instead.
        /// </summary>
        private static bool Cleared;
        /// <summary>
        /// A single HiResDateTime shared by every Filter handler, so packets from all ten instances
        /// get timestamps from the same anchor.
        /// </summary>
        private static readonly HiResDateTime LogTime;

        #endregion

        #region Public variable

        /// <summary>
        /// One SmartInspect instance per output, so each can have its own connections and Enabled
        /// state. InitTracing copies the Controller instance's Level onto most of the others.
        /// </summary>
        private static readonly SmartInspect InspectorController;
        private static readonly SmartInspect InspectorWebserver;
        private static readonly SmartInspect InspectorScripting;
        private static readonly SmartInspect InspectorScriptingEngine;
        private static readonly SmartInspect InspectorCallbackEngine;
        private static readonly SmartInspect InspectorExceptions;
        private static readonly SmartInspect InspectorDebug;
        private static readonly SmartInspect InspectorWatchDog;
        private static readonly SmartInspect InspectorCDSClient;
        private static readonly SmartInspect InspectorClientLineManager;
        /// <summary>
        /// Main sessions, replaced by null in Dispose. Code that logs through them after Dispose
        /// gets null references.
        /// </summary>
        public static Session Controller;
        public static Session Webserver;
        /// <summary>
        /// The main version's names: Default is the Controller session and WebServer the Webserver
        /// session. HtmlParser and PlugIns are further sessions of those two instances.
        /// </summary>
        public static Session Default => Controller;
        public static Session WebServer => Webserver;
        /// <summary>
        /// HtmlParser lives on the Webserver instance and PlugIns on the Controller instance. Each
        /// shares its instance's connection, level and Enabled switch instead of having its own.
        /// </summary>
        public static Session HtmlParser;
        public static Session PlugIns;
        /// <summary>
        /// Lock tracing switch (registry value LogLocks), read on every reload.
        /// </summary>
        public static bool Locks;
        /// <summary>
        /// The Scripting, ScriptingEngine and CallbackEngine sessions each have a dedicated
        /// instance. Each of these instances can be switched on or off by its own registry value.
        /// </summary>
        public static Session Scripting;
        public static Session ScriptingEngine;
        public static Session CallbackEngine;
        /// <summary>
        /// These private sessions are fed inside this class only by Inspector_LogEntry copies, plus
        /// exception logging in that handler for Exceptions. Their instances are always enabled,
        /// file-only outputs.
        /// </summary>
        private static Session Exceptions;
        private static Session Debug;
        public static Session WatchDog;
        private static Session CDSClient;
        private static Session ClientLineManager;

        #endregion

        /// <summary>
        /// The order matters here: instances first, then sessions, then LogTime, then one
        /// synchronous InitTracing, then handlers, and the timer last. This way the timer cannot
        /// reload before the first configuration exists, and no Filter call can find LogTime unset.
        /// </summary>
        static Tracing()
        {
            // Initialize SmartInspector
            InspectorController = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            // Every instance gets the same application name, the same Debug default level and high
            // clock resolution. The effective Level is set later by InitTracing.
            InspectorWebserver = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorScripting = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorScriptingEngine = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorCallbackEngine = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorExceptions = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorDebug = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorWatchDog = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorCDSClient = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            InspectorClientLineManager = new SmartInspect(Application.ProductName)
            {
                DefaultLevel = Level.Debug,
                Resolution = ClockResolution.High
            };

            // Initialize Sessions for tracing
            Controller = InspectorController.AddSession("Controller");
            Webserver = InspectorWebserver.AddSession("Webserver");
            // HtmlParser is added to the Webserver instance, not to a separate one, so it writes
            // into SwyxQueueWebserver.sil and follows the QueueWebserver switch.
            HtmlParser = InspectorWebserver.AddSession("HtmlParser");
            PlugIns = InspectorController.AddSession("PlugIns");
            Scripting = InspectorScripting.AddSession("Scripting");
            ScriptingEngine = InspectorScriptingEngine.AddSession("ScriptingEngine");
            CallbackEngine = InspectorCallbackEngine.AddSession("CallbackEngine");
            Exceptions = InspectorExceptions.AddSession("Exceptions");
            Debug = InspectorDebug.AddSession("Debug");
            WatchDog = InspectorWatchDog.AddSession("WatchDog");
            CDSClient = InspectorCDSClient.AddSession("CDSClient");
            ClientLineManager = InspectorClientLineManager.AddSession("ClientLineManager");

            // Created before the Filter handlers that read it are attached.
            LogTime = new HiResDateTime();

            // The cached strings are still empty here, so this run always takes the change branch
            // and also does the one-time ClearAll. Its own ClearAll and EnterProcess packets go
            // out before the Filter and LogEntry handlers below are attached.
            InitTracing();

            // LogEntry is hooked only on the Controller instance. Copying into Exceptions, Debug
            // and the other side sessions therefore covers only entries sent through Controller
            // and PlugIns.
            InspectorController.LogEntry += Inspector_LogEntry;
            // Filter is attached to all ten instances, so their log entries and process-flow
            // packets all carry LogTime timestamps.
            InspectorController.Filter += Inspector_Filter;
            InspectorWebserver.Filter += Inspector_Filter;
            InspectorScripting.Filter += Inspector_Filter;
            InspectorScriptingEngine.Filter += Inspector_Filter;
            InspectorCallbackEngine.Filter += Inspector_Filter;
            InspectorExceptions.Filter += Inspector_Filter;
            InspectorDebug.Filter += Inspector_Filter;
            InspectorWatchDog.Filter += Inspector_Filter;
            InspectorCDSClient.Filter += Inspector_Filter;
            InspectorClientLineManager.Filter += Inspector_Filter;
            // Unhandled exceptions anywhere in the AppDomain are handed to the Controller
            // session's handler. They are therefore subject to the Controller instance's Enabled
            // switch.
            AppDomain.CurrentDomain.UnhandledException += Controller.UnhandledExceptionHandler;

            // Start timer for trace-session restart (hot-tracing)
            TracingTimer = new System.Timers.Timer { Interval = (2 * 1000) };
            // Fires every 2000 ms on a thread-pool thread, so registry edits take effect within
            // about two seconds without a restart.
            TracingTimer.Elapsed += TracingTimer_Timer;
            TracingTimer.Start();
        }

        #region Trace-Timer

        private static void TracingTimer_Timer(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps elapsed events from overlapping when a reload takes longer than
            // the interval. InitTracing catches its own exceptions, so the restart below is always
            // reached.
            TracingTimer.Stop();
            InitTracing();
            TracingTimer.Start();
        }

        #endregion

        #region Trace-Routines

        private static void InitTracing()
        {
            // Defaults used when the registry key cannot be opened at all: the five main outputs
            // on, pipe off, file on, and level "4", which maps to Level.Message below.
            string vTracingController = "1";
            string vTracingWebserver = "1";
            string vTracingScripting = "1";
            string vTracingScriptingEngine = "1";
            string vTracingCallbackEngine = "1";
            string vTracingPipe = "0";
            string vTracingFile = "1";
            string vTracingLevel = "4";
            // The same default folder as the initial TracingPath, so a missing LogPath value does
            // not count as a path change.
            string vTracingPath = Path.Combine(Application.StartupPath, @"Traces");

            try
            {
                // CreateSubKey opens an existing key or creates a new one. The OpenSubKey calls
                // are tried only if it returns null or is denied, first for write access and then
                // read-only.
                RegistryKey vRegistry;
                try
                {
                    vRegistry = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\valdaNo\Call Queue Controller for SwyxWare\Tracing")
                        ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\valdaNo\Call Queue Controller for SwyxWare\Tracing", true);
                }
                catch (UnauthorizedAccessException)
                {
                    vRegistry = null;
                }
                catch (System.Security.SecurityException)
                {
                    vRegistry = null;
                }
                // A read-only open is the last attempt. If it also returns null, the defaults
                // above stay in force, nothing is written back, and Locks keeps its previous
                // value. Exceptions from this call reach the outer catch.
                vRegistry = vRegistry ?? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\valdaNo\Call Queue Controller for SwyxWare\Tracing");
                if (vRegistry != null)
                {
                    // GetValue falls back to the given default when a value is missing, and
                    // ToString turns a DWORD into text. For example, DWORD 1 becomes "1", and a
                    // stored 2 becomes "2", which the checks below treat as off.
                    vTracingController = vRegistry.GetValue("QueueController", "1").ToString();
                    vTracingWebserver = vRegistry.GetValue("QueueWebserver", "1").ToString();
                    vTracingScripting = vRegistry.GetValue("QueueScripting", "1").ToString();
                    vTracingScriptingEngine = vRegistry.GetValue("QueueScriptingEngine", "1").ToString();
                    vTracingCallbackEngine = vRegistry.GetValue("QueueCallbackEngine", "1").ToString();
                    vTracingPipe = vRegistry.GetValue("LogPipe", "0").ToString();
                    vTracingFile = vRegistry.GetValue("LogFile", "1").ToString();
                    vTracingLevel = vRegistry.GetValue("LogLevel", "4").ToString();
                    vTracingPath = vRegistry.GetValue("LogPath", Path.Combine(Application.StartupPath, @"Traces")).ToString();
                    // Locks is read on every reload, outside the change detection below. A change
                    // to LogLocks alone therefore takes effect without resetting any connections.
                    Locks = vRegistry.GetValue("LogLocks", "0").ToString() == "1";
                    // The subfolders are created only together with a missing root. If the root
                    // already exists, they are not checked. A CreateDirectory failure jumps to the
                    // outer catch and skips the rest of this reload.
                    if (!(Directory.Exists(vTracingPath)))
                    {
                        Directory.CreateDirectory(vTracingPath);
                        Directory.CreateDirectory(Path.Combine(vTracingPath, @"Controller"));
                        Directory.CreateDirectory(Path.Combine(vTracingPath, @"Webserver"));
                        Directory.CreateDirectory(Path.Combine(vTracingPath, @"Scripting"));
                        Directory.CreateDirectory(Path.Combine(vTracingPath, @"Callback"));
                        Directory.CreateDirectory(Path.Combine(vTracingPath, @"Exceptions"));
                        Directory.CreateDirectory(Path.Combine(vTracingPath, @"Watchdog"));
                    }
                    // Re-checks after the creation attempt and falls back to the default Traces
                    // folder. That folder is not created here.
                    if (!(Directory.Exists(vTracingPath)))
                    {
                        // If new TracingPath not be created, store logfiles into standard directory
                        vTracingPath = Path.Combine(Application.StartupPath, @"Traces");
                    }
                }

                // Nine values decide whether anything is reapplied; Locks is not one of them.
                // While the registry stays unchanged, every 2-second tick skips this block, so
                // connections are not reopened and the files, opened with append=false, are not
                // restarted.
                if (((vTracingPipe != TracingPipe) || (vTracingFile != TracingFile) || (vTracingLevel != TracingLevel) || (vTracingPath != TracingPath)
                    || (vTracingController != TracingController) || (vTracingScripting != TracingScripting) || (vTracingScriptingEngine != TracingScriptingEngine) || (vTracingCallbackEngine != TracingCallbackEngine) || (vTracingWebserver != TracingWebserver)))
                {
                    TracingController = vTracingController;
                    TracingWebserver = vTracingWebserver;
                    TracingScripting = vTracingScripting;
                    TracingScriptingEngine = vTracingScriptingEngine;
                    TracingCallbackEngine = vTracingCallbackEngine;
                    TracingPipe = vTracingPipe;
                    TracingFile = vTracingFile;
                    TracingLevel = vTracingLevel;
                    TracingPath = vTracingPath;
                    // Writes the effective values back, so values missing from the registry appear
                    // with their defaults. Access-denied errors are ignored, so a key opened
                    // read-only still reloads.
                    if (vRegistry != null)
                    {
                        try
                        {
                            vRegistry.SetValue("QueueController", TracingController, RegistryValueKind.DWord);
                            vRegistry.SetValue("QueueWebserver", TracingWebserver, RegistryValueKind.DWord);
                            vRegistry.SetValue("QueueScripting", TracingScripting, RegistryValueKind.DWord);
                            vRegistry.SetValue("QueueScriptingEngine", TracingScriptingEngine, RegistryValueKind.DWord);
                            vRegistry.SetValue("QueueCallbackEngine", TracingCallbackEngine, RegistryValueKind.DWord);
                            vRegistry.SetValue("LogPipe", TracingPipe, RegistryValueKind.DWord);
                            vRegistry.SetValue("LogFile", TracingFile, RegistryValueKind.DWord);
                            vRegistry.SetValue("LogLevel", TracingLevel, RegistryValueKind.DWord);
                            vRegistry.SetValue("LogPath", TracingPath, RegistryValueKind.String);
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                        catch (System.Security.SecurityException)
                        {
                        }
                    }

                    // Maps "0" to "6" onto SmartInspect levels. Any other text matches no case and
                    // leaves the Controller level as it was. For example, "5" gives Verbose, while
                    // "9" keeps the earlier level, or the library default on the first run.
                    switch (TracingLevel)
                    {
                        case "0":
                            InspectorController.Level = Level.Control;
                            break;
                        case "1":
                            InspectorController.Level = Level.Fatal;
                            break;
                        case "2":
                            InspectorController.Level = Level.Error;
                            break;
                        case "3":
                            InspectorController.Level = Level.Warning;
                            break;
                        case "4":
                            InspectorController.Level = Level.Message;
                            break;
                        case "5":
                            InspectorController.Level = Level.Verbose;
                            break;
                        case "6":
                            InspectorController.Level = Level.Debug;
                            break;
                    }

                    // The Controller level is copied to seven other instances. InspectorExceptions
                    // and InspectorDebug are not assigned here and keep their own Level.
                    InspectorWebserver.Level = InspectorController.Level;
                    InspectorScripting.Level = InspectorController.Level;
                    InspectorScriptingEngine.Level = InspectorController.Level;
                    InspectorCallbackEngine.Level = InspectorController.Level;
                    InspectorCDSClient.Level = InspectorController.Level;
                    InspectorClientLineManager.Level = InspectorController.Level;
                    InspectorWatchDog.Level = InspectorController.Level;

                    // Chooses the outputs for the Controller instance. With Pipe "1" and File "1"
                    // it writes PriviTro.sil and also sends to the pipe. If both are "0", or
                    // either holds other text, Connections keeps its previous value, yet the
                    // instance is still enabled.
                    if (TracingController == "1")
                    {
                        if ((TracingPipe == "1") && (TracingFile == "0"))
                        {
                            InspectorController.Connections = "pipe(reconnect=true, reconnect.interval=10)";
                        }
                        else if ((TracingPipe == "0") && (TracingFile == "1"))
                        {
                            InspectorController.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"PriviTro.sil") + "\", maxsize=20480, append=false)";
                        }
                        else if ((TracingPipe == "1") && (TracingFile == "1"))
                        {
                            InspectorController.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"PriviTro.sil") + "\", maxsize=20480, append=false), pipe(reconnect=true, reconnect.interval=10)";
                        }
                        InspectorController.Enabled = true;
                    }
                    else
                    {
                        InspectorController.Enabled = false;
                    }

                    // Same pipe/file selection as above, for the Webserver instance (also carrying
                    // HtmlParser), writing SwyxQueueWebserver.sil.
                    if (TracingWebserver == "1")
                    {
                        if ((TracingPipe == "1") && (TracingFile == "0"))
                        {
                            InspectorWebserver.Connections = "pipe(reconnect=true, reconnect.interval=10)";
                        }
                        else if ((TracingPipe == "0") && (TracingFile == "1"))
                        {
                            InspectorWebserver.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueWebserver.sil") + "\", maxsize=20480, append=false)";
                        }
                        else if ((TracingPipe == "1") && (TracingFile == "1"))
                        {
                            InspectorWebserver.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueWebserver.sil") + "\", maxsize=20480, append=false), pipe(reconnect=true, reconnect.interval=10)";
                        }
                        InspectorWebserver.Enabled = true;
                    }
                    else
                    {
                        InspectorWebserver.Enabled = false;
                    }

                    // Same pattern for the Scripting instance, writing to SwyxQueueScripting.sil.
                    if (TracingScripting == "1")
                    {
                        if ((TracingPipe == "1") && (TracingFile == "0"))
                        {
                            InspectorScripting.Connections = "pipe(reconnect=true, reconnect.interval=10)";
                        }
                        else if ((TracingPipe == "0") && (TracingFile == "1"))
                        {
                            InspectorScripting.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueScripting.sil") + "\", maxsize=20480, append=false)";
                        }
                        else if ((TracingPipe == "1") && (TracingFile == "1"))
                        {
                            InspectorScripting.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueScripting.sil") + "\", maxsize=20480, append=false), pipe(reconnect=true, reconnect.interval=10)";
                        }
                        InspectorScripting.Enabled = true;
                    }
                    else
                    {
                        InspectorScripting.Enabled = false;
                    }

                    // Same pattern for the ScriptingEngine instance, writing to
                    // SwyxQueueScriptingEngine.sil.
                    if (TracingScriptingEngine == "1")
                    {
                        if ((TracingPipe == "1") && (TracingFile == "0"))
                        {
                            InspectorScriptingEngine.Connections = "pipe(reconnect=true, reconnect.interval=10)";
                        }
                        else if ((TracingPipe == "0") && (TracingFile == "1"))
                        {
                            InspectorScriptingEngine.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueScriptingEngine.sil") + "\", maxsize=20480, append=false)";
                        }
                        else if ((TracingPipe == "1") && (TracingFile == "1"))
                        {
                            InspectorScriptingEngine.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueScriptingEngine.sil") + "\", maxsize=20480, append=false), pipe(reconnect=true, reconnect.interval=10)";
                        }
                        InspectorScriptingEngine.Enabled = true;
                    }
                    else
                    {
                        InspectorScriptingEngine.Enabled = false;
                    }

                    // Same pattern for the CallbackEngine instance, writing to
                    // SwyxQueueCallbackEngine.sil.
                    if (TracingCallbackEngine == "1")
                    {
                        if ((TracingPipe == "1") && (TracingFile == "0"))
                        {
                            InspectorCallbackEngine.Connections = "pipe(reconnect=true, reconnect.interval=10)";
                        }
                        else if ((TracingPipe == "0") && (TracingFile == "1"))
                        {
                            InspectorCallbackEngine.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueCallbackEngine.sil") + "\", maxsize=20480, append=false)";
                        }
                        else if ((TracingPipe == "1") && (TracingFile == "1"))
                        {
                            InspectorCallbackEngine.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueCallbackEngine.sil") + "\", maxsize=20480, append=false), pipe(reconnect=true, reconnect.interval=10)";
                        }
                        InspectorCallbackEngine.Enabled = true;
                    }
                    else
                    {
                        InspectorCallbackEngine.Enabled = false;
                    }

                    // The five side instances ignore the on/off switches and the pipe and file
                    // settings. They are always enabled and file-only in TracingPath, and are
                    // reassigned only when one of the nine values changed.
                    InspectorCDSClient.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueCDSClient.sil") + "\", maxsize=20480, append=false)";
                    InspectorCDSClient.Enabled = true;

                    InspectorClientLineManager.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueClientLineManager.sil") + "\", maxsize=20480, append=false)";
                    InspectorClientLineManager.Enabled = true;

                    InspectorWatchDog.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueWatchdog.sil") + "\", maxsize=20480, append=false)";
                    InspectorWatchDog.Enabled = true;

                    InspectorExceptions.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueExceptions.sil") + "\", maxsize=20480, append=false)";
                    InspectorExceptions.Enabled = true;

                    InspectorDebug.Connections = "file(filename=\"" + Path.Combine(TracingPath, @"SwyxQueueDebug.sil") + "\", maxsize=20480, append=false)";
                    InspectorDebug.Enabled = true;
                }

                // The first run clears every view of the five main sessions and opens a
                // process-flow entry. Later runs clear only the Controller and Webserver logs and
                // process flows. For example, with the last clear at 10:00:00, a tick at 10:05:01
                // gives 301 seconds, which is over 300, so it clears and resets the mark.
                if (!Cleared)
                {
                    Controller.ClearAll();
                    Webserver.ClearAll();
                    Scripting.ClearAll();
                    ScriptingEngine.ClearAll();
                    CallbackEngine.ClearAll();
                    Controller.EnterProcess(Level.Message, Application.ProductName);
                    TracingLastLogClearing = System.DateTime.Now;
                    Cleared = true;
                }
                else
                {
                    if (System.DateTime.Now.Subtract(TracingLastLogClearing).TotalSeconds > 300)
                    {
                        Controller.ClearLog();
                        Controller.ClearProcessFlow();
                        Webserver.ClearLog();
                        Webserver.ClearProcessFlow();
                        Controller.EnterProcess(Level.Message, Application.ProductName);
                        TracingLastLogClearing = System.DateTime.Now;
                    }
                }
            }
            catch (Exception exp)
            {
                // Fall back to pipe tracing and write an entry into Pipe and Eventlog
                SiAuto.Si.Connections = "pipe(reconnect=true, reconnect.interval=10)";
                // On any failure in the reload, the SiAuto default instance is pointed at the pipe
                // and the exception is logged there. The per-session instances keep their previous
                // configuration, and the next tick tries again.
                TracingExtensionMethods.TryLogException(SiAuto.Main, "QueueController::Tracing:InitTracing", exp);
                // Also records the failure in the Windows event log as a warning, under the
                // product name as source.
                EventLog.WriteEntry(Application.ProductName, exp.ToString(), EventLogEntryType.Warning, 0);
            }
        }

        #endregion

        #region Inspector Event Handlers

        /// <summary>
        /// Replaces the library's timestamp on log entries and process-flow packets with
        /// LogTime.Now. Other packet types pass through with their own timestamps.
        /// </summary>
        private static void Inspector_Filter(object Sender, FilterEventArgs e)
        {
            if (e.Packet is LogEntry)
            {
                ((LogEntry)e.Packet).Timestamp = LogTime.Now;
            }

            if (e.Packet is ProcessFlow)
            {
                ((ProcessFlow)e.Packet).Timestamp = LogTime.Now;
            }
        }

        /// <summary>
        /// Runs for entries sent through the Controller instance. The copies go through other
        /// instances that have no LogEntry handler, so they are not copied again. One entry can be
        /// copied twice: an error titled "QueueController::WatchDog..." goes to both Exceptions and
        /// WatchDog.
        /// </summary>
        private static void Inspector_LogEntry(object sender, LogEntryEventArgs e)
        {
            try
            {
                // Copy Error-Entries into Session Exceptions
                if (e.LogEntry.LogEntryType == LogEntryType.Error && e.LogEntry.SessionName != "Exceptions")
                    Exceptions.SendCustomLogEntry(Level.Message, e.LogEntry.Title, e.LogEntry.LogEntryType, e.LogEntry.ViewerId, e.LogEntry.Data);

                // Copy Debug-Entries into Session Debug
                if (e.LogEntry.LogEntryType == LogEntryType.Debug && e.LogEntry.SessionName != "Debug")
                    Debug.SendCustomLogEntry(Level.Message, e.LogEntry.Title, e.LogEntry.LogEntryType, e.LogEntry.ViewerId, e.LogEntry.Data);

                // Copy Entries into Extended Sessions
                if (e.LogEntry.Title.StartsWith("QueueController::CDSCache"))
                {
                    // The title prefixes are tested in order and only the first match is copied.
                    // CDSCache copies are sent at Message level, while the other routes keep the
                    // entry's original level.
                    CDSClient.SendCustomLogEntry(Level.Message, e.LogEntry.Title, e.LogEntry.LogEntryType, e.LogEntry.ViewerId, e.LogEntry.Data);
                }
                else if (e.LogEntry.Title.StartsWith("QueueController::SwyxClientLogin"))
                {
                    ClientLineManager.SendCustomLogEntry(e.LogEntry.Level, e.LogEntry.Title, e.LogEntry.LogEntryType, e.LogEntry.ViewerId, e.LogEntry.Data);
                }
                else if (e.LogEntry.Title.StartsWith("QueueController::ClientLineManager"))
                {
                    ClientLineManager.SendCustomLogEntry(e.LogEntry.Level, e.LogEntry.Title, e.LogEntry.LogEntryType, e.LogEntry.ViewerId, e.LogEntry.Data);
                }
                else if (e.LogEntry.Title.StartsWith("QueueController::WatchDog"))
                {
                    WatchDog.SendCustomLogEntry(e.LogEntry.Level, e.LogEntry.Title, e.LogEntry.LogEntryType, e.LogEntry.ViewerId, e.LogEntry.Data);
                }
            }
            catch (Exception exp)
            {
                // A failure while copying is logged into the Exceptions session and does not reach
                // the logging caller.
                TracingExtensionMethods.TryLogException(Exceptions, "QueueController::Tracing:CopyLogEntry", exp);
            }
        }

        #endregion

        #region Tracing Dispose

        /// <summary>
        /// Leaves the process-flow entry while Controller is still set, then stops the timer so no
        /// reload runs on disposed instances. It then drops the session references and disposes the
        /// instances. Calling it a second time finds Controller null at the first line.
        /// </summary>
        public static void Dispose()
        {
            Controller.LeaveProcess(Level.Message, Application.ProductName);

            // Disposing if Controller gets stopped
            // ************************************
            try
            {
                // Exceptions from here on, including those from instance disposal, are swallowed
                // by the empty catch.
                if (TracingTimer != null) TracingTimer.Stop();
                if (TracingTimer != null) TracingTimer.Dispose();

                Controller = null;
                Webserver = null;
                HtmlParser = null;
                PlugIns = null;
                Scripting = null;
                ScriptingEngine = null;
                Exceptions = null;
                Debug = null;
                WatchDog = null;
                CDSClient = null;
                ClientLineManager = null;

                // Instances are disposed only after the sessions are dropped. Later use of any
                // public session field then hits null instead of a disposed instance.
                if (InspectorController != null) InspectorController.Dispose();
                if (InspectorWebserver != null) InspectorWebserver.Dispose();
                if (InspectorScripting != null) InspectorScripting.Dispose();
                if (InspectorScriptingEngine != null) InspectorScriptingEngine.Dispose();
                if (InspectorCallbackEngine != null) InspectorCallbackEngine.Dispose();
                if (InspectorExceptions != null) InspectorExceptions.Dispose();
                if (InspectorDebug != null) InspectorDebug.Dispose();
                if (InspectorWatchDog != null) InspectorWatchDog.Dispose();
                if (InspectorCDSClient != null) InspectorCDSClient.Dispose();
                if (InspectorClientLineManager != null) InspectorClientLineManager.Dispose();
            }
            catch
            {
            }
        }

        #endregion

        #region Session helpers as static methods (for callers with "using static Trace.Tracing")

        /// <summary>
        /// Static forwarders to the session's method of the same name, so callers that import this
        /// class with using static can write EnterThreadEx(session, ...) without a receiver.
        /// </summary>
        public static void EnterThreadEx(Session session, Level level, string name) => session.EnterThreadEx(level, name);

        public static void LeaveThreadEx(Session session, Level level, string name) => session.LeaveThreadEx(level, name);

        public static void TryLogException(Session session, string title, Exception exception) => session.TryLogException(title, exception);

        #endregion
    }

}
