/*
 * Keeps process-wide static handles to the configuration data service (CDS) and coordinates the
 * worker threads that mirror its users, groups and internal numbers. Init connects through a
 * LibManager and fetches each facade or enumeration in its own guarded step. It then records
 * product version and license data, reads the standby role from the registry, and starts or wakes
 * the update threads one after another, waiting up to ten seconds for each to signal completion
 * through a Globals event. Table change handlers only put the change on a shared execution queue
 * under its lock and set the matching Globals event so a worker thread carries it out; global
 * configuration is the exception and is reloaded on the spot. Init has to run first, because the
 * handlers and ReloadConfiguration read through LibManager, which Init sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SWConfigDataClientLib;
using SWConfigDataClientLib.DBContentChangeManagement;
using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.IppbxServer;
using SWConfigDataClientLib.Proxies.PhoneClient;
using SWConfigDataClientLib.Proxies.Users;
using SWConfigDataClientLib.Proxies.UserPhoneBook;
using SWConfigDataClientLib.Proxies.InternalNumbers;
using SWConfigDataClientLib.Proxies.PublicNumbers;
using SWConfigDataClientLib.Proxies.Groups;
using SWConfigDataClientLib.Proxies.GlobalConfig;
using IpPbxSrv;
using SWConfigDataClientLib.Proxies.AccessProfiles;
using SWConfigDataClientLib.Proxies.Files;
using Gurock.SmartInspect;
using System.Threading;
using Trace;
using UserEntry = SWConfigDataClientLib.Proxies.Users.UserEntry;

namespace PriviTro {
    /// <summary>
    /// Provides access to current CDS content
    /// </summary>
    public static partial class CDSInfo {
        #region Internal members
        /// <summary>
        /// Set from the registry in Init: it starts true and is cleared only when StandbyType names
        /// Master or Standby.
        /// </summary>
        private static bool IsStandAlone;
        private static bool IsMasterServer;
        /// <summary>
        /// True only when the registry's StandbyType is "Standby", compared without regard to case.
        /// </summary>
        public static bool IsStandbyServer;
        public static bool IsServerActive;

        #endregion

        #region Public members
        //Connection whole CDS
        public static LibManager LibManager;
        /// <summary>
        /// Like the other facades and enumerations below, this stays null if its fetch in Init
        /// throws, and the failure is only logged.
        /// </summary>
        public static AdminFacade AdminFacade;
        public static IppbxServerFacade ServerFacade;
        static GroupEnum Groups;
        static UserEnum Users;
        static InternalNumberEnum InternalNumbers;
        static PublicNumberEnum PublicNumbers;
        static AccessProfileEnum AccessProfiles;
        public static PhoneClientFacade PhoneClientFacade;
        public static FilesFacade FilesFacade;
        static UserPhoneBookEnum UserPhoneBook;
        public static GlobalConfigEntry GlobalConfigEntry;
        public static GlobalConfigItems GlobalConfigItems;
        /// <summary>
        /// Init creates PBXConfigCDS only when it is null, so later calls reuse the same object;
        /// PBXConfigLogon is not assigned in this file.
        /// </summary>
        public static PBXConfig PBXConfigCDS, PBXConfigLogon;
        public static UserEntry QueueControllerUser;

        /// <summary>
        /// Flag to indicate the initial download, = false during the execution of the method Init()
        /// </summary>
        static bool InitialDownload = true;

        /// <summary>
        /// Set at the end of Init even when some of its steps failed and were only logged, so it
        /// shows that Init ran, not that every handle is usable.
        /// </summary>
        public static bool IsInitialized;

        #endregion

        #region Change interests

        /// <summary>
        /// Subscriptions for CDS table changes; of these, Init registers only
        /// GlobalConfigEntryChangeInterest.
        /// </summary>
        private static ChangeInterest UsersChangeInterest;
        private static ChangeInterest GroupsChangeInterest;
        private static ChangeInterest MembersChangeInterest;
        private static ChangeInterest InternalNumbersChangeInterest;
        private static ChangeInterest GlobalConfigEntryChangeInterest;

        #endregion

        #region File Upload Watchers
        static FileSystemWatcher UploadScriptsFileWatcher;
        static FileSystemWatcher UploadAnnouncementsFileWatcher;
        static FileSystemWatcher UploadSkinsFileWatcher;
        static FileSystemWatcher UploadHtmlCustomFileWatcher;
        static FileSystemWatcher UploadConfigGlobalFileWatcher;
        static FileSystemWatcher UploadConfigUsersFileWatcher;
        static FileSystemWatcher UploadConfigQueuesFileWatcher;
        #endregion

        #region Initialization

        /// <summary>
        /// Initializes <see cref="CDSInfo"/>.
        /// </summary>
        public static void Init() {
            // Paired with LeaveThread at the end of Init; every step in between catches its own
            // exceptions, so the leave call is always reached.
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:Init");
            Tracing.Controller.LogMessage("QueueController::CDSCache:Init:Initializing CDS cache");

            #region Connection

            // The manager and the COM configuration object are made once, for the local PBX.
            LibManager = LibManager ?? (LibManager)Version13Wrapper.GetLibManager();
            // The ?? keeps the existing instance when Init is called again.
            PBXConfigCDS = PBXConfigCDS ?? new PBXConfig();
            #endregion

            #region AdminFacade

            // Each fetch sits in its own try so one failure does not stop the rest. On a repeated
            // Init a failed fetch keeps the value from the previous call, because the assignment
            // never happens.
            try {
                AdminFacade = LibManager.GetAdminFacade();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region Groupenum

            try {
                // GroupInfo and this class share the same GroupEnum instance.
                GroupInfo.Groups = Groups = LibManager.GetGroupEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region Userenum

            try {
                Users = LibManager.GetUserEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region InternalNumberenum

            try {
                InternalNumbers = LibManager.GetInternalNumberEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region PublicNumberEnum

            try {
                PublicNumbers = LibManager.GetPublicNumberEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region UserPhoneBook

            try {
                UserPhoneBook = LibManager.GetUserPhoneBookEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region AccessProfiles

            try {
                AccessProfiles = LibManager.GetAccessProfileEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region Phones

            try {
                PhoneClientFacade = LibManager.GetPhoneClientFacade();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region ServerFacade

            try {
                ServerFacade = LibManager.GetIppbxServerFacade();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region GlobalConfigEntry
            try {
                // Read again after the change interest is registered further down, so this first
                // read only gives the later steps a value.
                GlobalConfigEntry = LibManager.GetGlobalConfigEnum().GetCurrentObject();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion    
        
            #region GlobalConfigItems

            try {
                GlobalConfigItems = LibManager.GetGlobalConfigItems();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region FilesFacade

            try {
                FilesFacade = LibManager.GetFilesFacade();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region UserPhoneBook

            try {
                UserPhoneBook = LibManager.GetUserPhoneBookEnum();
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region Licensing and Version

            try {
                Int32 iError;
                // Uses AdminFacade from the earlier step. If that fetch failed, the
                // NullReferenceException lands in the catch below and the whole licensing block is
                // skipped. The error code returned through iError is not checked here or in the
                // calls that follow.
                VelvodexWareVersion.VelvodexProductName = AdminFacade.GetProductInfo(out iError).m_sProdName;
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:Init:Product name", VelvodexWareVersion.VelvodexProductName);
                VelvodexWareVersion.VelvodexProductVersion = AdminFacade.GetProductInfo(out iError).m_sProdVersion;
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:Init:Product version", VelvodexWareVersion.VelvodexProductVersion);
                // The server's version is the highest known one not above the product's major
                // version ("13.10.0.0" gives Version13).
                VelvodexWareVersion.IpPbxServerFileVersion = VelvodexWareVersion.VelvodexProductVersion;
                // Takes the text before the first dot as the major version. If it does not parse,
                // Major stays 0.
                Int32.TryParse(VelvodexWareVersion.VelvodexProductVersion.Split('.')[0], out Int32 Major);
                // Enum.GetValues returns members ordered by underlying value, so LastOrDefault
                // picks the highest-valued member, other than Unknown, whose number after the
                // "Version" prefix is at most Major. Every other member must be named this way, or
                // Int32.Parse throws and the rest of this block is skipped. If no member
                // qualifies, for example with Major 0, the enum's default value is used.
                VelvodexWareVersion.IpPbxServerVersion = Enum.GetValues(typeof(VelvodexVersion)).Cast<VelvodexVersion>().LastOrDefault(Version => Version != VelvodexVersion.Unknown && Int32.Parse(Version.ToString().Substring("Version".Length)) <= Major);
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:Init:Server version", VelvodexWareVersion.IpPbxServerVersion.ToString());

                UInt32 uiError;
                // Both error outputs are discarded; only the returned serial number is kept and
                // logged.
                LicenseInfo.SerialNumber = AdminFacade.GetServerSerialNumber(out uiError, out iError);
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:Init:Serial number", LicenseInfo.SerialNumber);
                LicenseInfo.LicensedCustomer = AdminFacade.GetCustomerInformation(out iError);
                Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Init:Customer information", LicenseInfo.LicensedCustomer);
                LicenseInfo.LicensedInformation = AdminFacade.GetLicenseInfoList(out iError);
                // Logs each license entry with its name, count and serial number, one log record
                // per entry.
                foreach (SCl4LicenseInfo Info in LicenseInfo.LicensedInformation) {
                    Tracing.Controller.LogObject(Level.Message, string.Concat("QueueController::CDSCache:Init:License:", Info.FriendlyName, " Count:", Info.LicenseCount, " Serialnumber:", Info.SerialNumber), Info);
                }
                LicenseInfo.LicenseSummary = AdminFacade.GetTotalLicenseSummary(out iError);
                Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Init:License summary", LicenseInfo.LicenseSummary);
                // Any value other than 1 records the error code with ErrorInfo. Init still carries
                // on with the remaining steps.
                if (LicenseInfo.LicenseSummary.m_bECRLicensesInstalled != 1) {
                    ErrorInfo.AddError("ERR:00013", null);
                }
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }

            #endregion

            #region Determine if we are standalone, master or standby server by reading from registry
            try {
                // Standalone is the default: it stays in place when neither registry key exists,
                // the value is missing, or the value is neither Master nor Standby.
                IsStandAlone = true;

                // see 5.1.2.18 Standby-System configuration (Registry entries)
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\T-Com\\IpPbxSrv\\CurrentVersion\\Options") ?? Registry.LocalMachine.OpenSubKey("SOFTWARE\\Velvodex\\IpPbxSrv\\CurrentVersion\\Options");
                // The first path is tried first and the second is used only when the first key is
                // absent.
                if (key != null) {
                    // The empty-string default means a missing StandbyType value matches neither
                    // branch below.
                    object standBy = key.GetValue("StandbyType", string.Empty);
                    string standbyType = standBy.ToString();
                    if (standbyType.Equals("Master", StringComparison.OrdinalIgnoreCase)) {
                        Tracing.Controller.LogMessage("QueueController::CDSCache:Init:Server is Master Velvodex server");
                        IsMasterServer = true;
                        IsStandAlone = false;
                    }
                    else if (standbyType.Equals("Standby", StringComparison.OrdinalIgnoreCase)) {
                        Tracing.Controller.LogMessage("QueueController::CDSCache:Init:Server is Standby Velvodex server");
                        IsStandbyServer = true;
                        IsStandAlone = false;
                    }
                }
            }
            catch (System.Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion

            #region Start initial daemons

            try {
                // The Unstarted check lets Init run more than once without starting a thread
                // twice, which Thread.Start does not allow. These threads are marked as background
                // threads so they do not keep the process alive.
                if (UpdateUserNameKeysThread.ThreadState == ThreadState.Unstarted) {
                    UpdateUserNameKeysThread.IsBackground = true;
                    UpdateUserNameKeysThread.Start();
                }
                if (UploadFilesThread.ThreadState == ThreadState.Unstarted) {
                    UploadFilesThread.IsBackground = true;
                    UploadFilesThread.Start();
                }
                if (DownloadFilesThread.ThreadState == ThreadState.Unstarted) {
                    DownloadFilesThread.IsBackground = true;
                    DownloadFilesThread.Start();
                }
                // Group changes are carried out by GroupInfo's worker (GroupInfo.Init), not by
                // this class's older UpdateGroupsThread: both would wait for the same event.
                // The presence thread is started only when the server version reported as
                // IpPbxServerVersion is US45 or later. On older servers it stays unstarted.
                if (VelvodexWareVersion.IpPbxServerVersion >= ProductVersion.US45) {
                    // Even on a new enough server the thread is started only once, on the first
                    // call that reaches this point.
                    if (UpdateUserPresenceDataThread.ThreadState == ThreadState.Unstarted) {
                        UpdateUserPresenceDataThread.IsBackground = true;
                        UpdateUserPresenceDataThread.Start();
                    }
                }
                // Start daemon
                Globals.UpdateUsersThreadFinishedEvent.Reset();
                // The finished events are reset before the workers are started or signalled, so
                // the waits below see this round's completion and not a signal left over from an
                // earlier one.
                Globals.UpdateGroupsAndMemberShipsThreadFinishedEvent.Reset();
                Globals.UpdateInternalNumbersThreadFinishedEvent.Reset();

                #region Update cache

                // On the first Init the thread is started. On later calls it is already running,
                // so its event is set to wake it for another pass.
                if (UpdateUsersThread.ThreadState == ThreadState.Unstarted) {
                    UpdateUsersThread.IsBackground = true;
                    UpdateUsersThread.Start();
                }
                else {
                    Globals.UpdateUsersThreadEvent.Set();
                }
                // The result of WaitOne is ignored. After 10000 ms Init carries on even if the
                // user cache is not yet filled, so the three loads take at most about 30 seconds
                // in all.
                Globals.UpdateUsersThreadFinishedEvent.WaitOne(10000);
                // load groups and membership
                if (UpdateGroupsAndMemberShipThread.ThreadState == ThreadState.Unstarted) {
                    UpdateGroupsAndMemberShipThread.IsBackground = true;
                    UpdateGroupsAndMemberShipThread.Start();
                }
                else {
                    Globals.UpdateGroupsAndMemberShipsThreadEvent.Set();
                }
                // Groups and memberships load only after the user pass has finished or timed out.
                Globals.UpdateGroupsAndMemberShipsThreadFinishedEvent.WaitOne(10000);
                // load internal numbers
                if (UpdateInternalNumbersThread.ThreadState == ThreadState.Unstarted) {
                    UpdateInternalNumbersThread.IsBackground = true;
                    UpdateInternalNumbersThread.Start();
                }
                else {
                    Globals.UpdateInternalNumbersThreadEvent.Set();
                }
                // Internal numbers come last, after the group pass; see
                // UpdateInternalNumbersOnNextGroupsUpdate for why internal number updates follow
                // group changes.
                Globals.UpdateInternalNumbersThreadFinishedEvent.WaitOne(10000);
                #endregion
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }

            #endregion

            #region GlobalConfigEntryChangeInterest
            try {
                // The null check registers the subscription and its handler only once, so repeated
                // Init calls do not add duplicate handlers.
                if (GlobalConfigEntryChangeInterest == null) {
                    GlobalConfigEntryChangeInterest = new ChangeInterest();
                    GlobalConfigEntryChangeInterest.SetTableOfInterest("GlobalConfig");
                    GlobalConfigEntryChangeInterest.SubscriberText = "GlobalConfig";
                    GlobalConfigEntryChangeInterest.TableChanged += GlobalConfigEntry_TableChanged;
                    LibManager.AddInterest(GlobalConfigEntryChangeInterest);
                    Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Init:Global config change interest added", GlobalConfigEntryChangeInterest);

                    // Reading the entry after the interest is registered means a change made after
                    // the earlier read is picked up by this read or by the handler.
                    GlobalConfigEntry = LibManager.GetGlobalConfigEnum().GetCurrentObject();

                    Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:Init:Updating config entry from VelvodexWare", GlobalConfigEntry);
                }
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:Init", ex);
            }
            #endregion
            // Reached even if earlier steps failed, because each step catches and logs its own
            // exceptions.
            IsInitialized = true;
            Tracing.Controller.LogMessage("QueueController::CDSCache:Init:CDS cache initialized");
            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:Init");
        }

        #endregion

        #region Change interest notifications
        /// <summary>
        /// Runs when a Users table change is delivered. It does no update itself; it queues the
        /// change and wakes the users worker.
        /// </summary>
        private static void Users_TableChanged(object Sender, DBChangeEventArgs e) {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:UsersChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:UsersChanged:Change event received, enqueing change event", e);
            // The queue is shared with the worker that the event wakes, and the lock serializes
            // access to it.
            lock (UpdateUsersExecutionQueue) {
                UpdateUsersExecutionQueue.Enqueue(e, true);
            }
            // The event is set after the lock is released, so the woken worker is not blocked on
            // the queue lock by this handler.
            Globals.UpdateUsersThreadEvent.Set();
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:UsersChanged");
        }

        /// <summary>
        /// Group and member changes share one queue and one worker, so they are handled in the
        /// order they arrive.
        /// </summary>
        private static void Groups_TableChanged(object Sender, DBChangeEventArgs e) {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:GroupsChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:GroupsChanged:Change event received, enqueing change event", e);
            lock (UpdateGroupsAndMembershipExecutionQueue) {
                UpdateGroupsAndMembershipExecutionQueue.Enqueue(e, true);
            }
            Globals.UpdateGroupsAndMemberShipsThreadEvent.Set();
            // When the flag is set, a group change also wakes the internal numbers worker, though
            // nothing is added to that worker's queue here.
            if (UpdateInternalNumbersOnNextGroupsUpdate) {
                Globals.UpdateInternalNumbersThreadEvent.Set();
            }
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:GroupsChanged");
        }

        /// <summary>
        /// Same path as Groups_TableChanged, without the internal numbers wake-up.
        /// </summary>
        private static void Members_TableChanged(object Sender, DBChangeEventArgs e) {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:MembersChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:MembersChanged:Change event received, enqueing change event", e);
            lock (UpdateGroupsAndMembershipExecutionQueue) {
                UpdateGroupsAndMembershipExecutionQueue.Enqueue(e, true);
            }
            Globals.UpdateGroupsAndMemberShipsThreadEvent.Set();
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:MembersChanged");
        }

        /// <summary>
        /// Queues the change for the internal numbers worker and wakes it through its Globals
        /// event.
        /// </summary>
        private static void InternalNumbers_TableChanged(object Sender, DBChangeEventArgs e) {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:InternalNumbersChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:InternalNumbersChanged:Change event received, enqueing change event", e);
            lock (UpdateInternalNumbersExecutionQueue) {
                UpdateInternalNumbersExecutionQueue.Enqueue(e, true);
            }
            Globals.UpdateInternalNumbersThreadEvent.Set();
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:InternalNumbersChanged");
        }

        /// <summary>
        /// The event arguments are only logged. The whole current entry is read again from the CDS
        /// instead of applying the change.
        /// </summary>
        private static void GlobalConfigEntry_TableChanged(object Sender, DBChangeEventArgs e) {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:GlobalConfigEntryChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:GlobalConfigEntryChanged:Change event received", e);
            // ReloadConfiguration takes the same lock before replacing the entry.
            lock (GlobalConfigEntry) {
                GlobalConfigEntry = LibManager.GetGlobalConfigEnum().GetCurrentObject();
            }

            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:GlobalConfigEntryChanged:Updating config entry from VelvodexWare", GlobalConfigEntry);
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:GlobalConfigEntryChanged");
        }

        #endregion

        #region Execution Queues and internal members

        /// <summary>
        /// The change goes to the group worker of GroupInfo, the one thread that waits for
        /// Globals.UpdateGroupsThreadEvent and carries out group changes.
        /// </summary>
        public static void Groups_Changed(MembershipEventArgs e) {
            // Called by other code rather than by a CDS subscription; the event is passed on
            // unchanged.
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:GroupsChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:GroupsChanged:Change event received, enqueing change event", e);
            GroupInfo.Groups_Changed(e);
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:GroupsChanged");
        }

        /// <summary>
        /// Forwards each event one by one in enumeration order; an empty sequence forwards nothing,
        /// and a null sequence throws when enumerated.
        /// </summary>
        public static void Groups_Changed(IEnumerable<MembershipEventArgs> e) {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:GroupsChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:GroupsChanged:Multiple change events received, enqueing change events", e);
            foreach (MembershipEventArgs args in e) {
                GroupInfo.Groups_Changed(args);
            }
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:GroupsChanged");
        }

        // To be able to react intelligently in the case of renaming a queue (received a new internal number and a removed internal number),
        // the internal number change event handling is triggered by the groups changed events and not the other way around.
        // To make sure, that the initial fetch from VelvodexWare also contains the internal number update, this flag is introduced:
        // It gets notified from the UpdateGroupsThread to perform an update for the queue internal numbers upon the receive of one of that events.
        private static bool UpdateInternalNumbersOnNextGroupsUpdate;
        #endregion

        #region Manual refresh 

        /// <summary>
        /// Runs the same users, groups and internal numbers order as Init but only signals the
        /// workers; it starts none of them. A step that times out after 10000 ms does not stop the
        /// next one.
        /// </summary>
        public static void ReloadConfiguration() {
            Tracing.Controller.LogMessage("QueueController::CDSCache:ReloadConfiguration:Reloading configuration");
            try {
                // Reset first so each wait below is satisfied only by a completion signalled after
                // this reload's request.
                Globals.UpdateUsersThreadFinishedEvent.Reset();
                Globals.UpdateGroupsAndMemberShipsThreadFinishedEvent.Reset();
                Globals.UpdateInternalNumbersThreadFinishedEvent.Reset();

                // SignalAndWait sets the worker's wake-up event and then waits on its finished
                // event. The boolean it returns, which shows whether the wait timed out, is
                // ignored.
                WaitHandle.SignalAndWait(Globals.UpdateUsersThreadEvent, Globals.UpdateUsersThreadFinishedEvent, 10000, false);
                WaitHandle.SignalAndWait(Globals.UpdateGroupsAndMemberShipsThreadEvent, Globals.UpdateGroupsAndMemberShipsThreadFinishedEvent, 10000, false);
                WaitHandle.SignalAndWait(Globals.UpdateInternalNumbersThreadEvent, Globals.UpdateInternalNumbersThreadFinishedEvent, 10000, false);

                // The global configuration is refreshed last, after the three worker passes have
                // finished or timed out.
                lock (GlobalConfigEntry) {
                    GlobalConfigEntry = LibManager.GetGlobalConfigEnum().GetCurrentObject();
                }
            }
            catch (Exception ex) {
                Tracing.Controller.TryLogException("QueueController::CDSCache:ReloadConfiguration", ex);
            }
            finally {
                // Logged from finally, so the message also appears when a step above threw and the
                // reload was cut short.
                Tracing.Controller.LogMessage("QueueController::CDSCache:ReloadConfiguration:Configuration reloaded");
            }
        }
        #endregion
    }
}
