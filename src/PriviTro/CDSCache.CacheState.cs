/*
 * Holds the static caches and shared state of the partial CDSInfo class and three operations that
 * use them. The caches are dictionaries for users, groups and numbers, each paired with a worker
 * thread, a change queue and a reader-writer lock. CheckLogonState compares the logon states saved
 * in each member file with fresh states from CachedUserStates. It records every change through
 * Database.SetStateInfo, may move the user into or out of group sets as the user's ini file
 * directs, and then rewrites the file. ChangeUserPhoneCallEntry resolves a user or group to its
 * members and starts one background thread per member, which retries deleting or re-adding call
 * entries under LockUsers. Dispose clears IsInitialized first, so a later CheckLogonState returns
 * at once, and then tears down the interests, file watchers and facades.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Gurock.SmartInspect;
using SWConfigDataClientLib.DBContentChangeManagement;
using IppbxServer = SWConfigDataClientLib.Proxies.IppbxServer;
using SWConfigDataClientLib.Proxies.Admin;
using Trace;
using SharedExtensions;
using PlugInInterface.Enums;


namespace PriviTro
{
    using SWConfigDataClientLib.Proxies.Files;
    using SWConfigDataClientLib.Proxies.GlobalConfig;
    using SWConfigDataClientLib.Proxies.Groups;
    using SWConfigDataClientLib.Proxies.PhoneClient;
    using SWConfigDataClientLib.Proxies.UserPhoneBook;
    using SWConfigDataClientLib.Proxies.Users;
    using SWConfigDataClientLib.Proxies;
    using Extensions;



    public static partial class CDSInfo
    {
        /// <summary>
        /// Public static fields that are not readonly, so any code can reassign these names at run
        /// time.
        /// </summary>
        public static string EveryOneGroup = @"EveryOne";
        public static string ConferenceUser = @"Conference";

        #region Users

        /// <summary>
        /// Users are mapped in both directions between ID and name, plus name to the full
        /// UserEntry. The name-keyed maps use OrdinalIgnoreCase, so "Alice" and "alice" share one
        /// entry.
        /// </summary>
        private static readonly Dictionary<int, string> UserIDToUserName = new Dictionary<int, string>();
        private static readonly Dictionary<String, int> UserNameToUserID = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, UserEntry> UserNameToUserObject = new Dictionary<string, UserEntry>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Constructing the thread only binds it to UpdateUsers; it does not run until Start is
        /// called.
        /// </summary>
        private static readonly Thread UpdateUsersThread = new Thread(UpdateUsers);
        private static readonly QueueEx<SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs> UpdateUsersExecutionQueue = new QueueEx<SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs>();
        /// <summary>
        /// With NoRecursion, a thread that takes one of these locks again while it already holds it
        /// gets a LockRecursionException instead of nesting.
        /// </summary>
        private static readonly ReaderWriterLockSlim LockUsers = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private static readonly ReaderWriterLockSlim LockUserEnum = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        #endregion


        #region Groups / Membership

        /// <summary>
        /// The group and number maps also come in forward and reverse pairs. Every string-keyed map
        /// ignores case, while the int-keyed maps look up by exact ID.
        /// </summary>
        private static readonly Dictionary<int, string> GroupIDToGroupName = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> GroupNameToGroupID = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<int, string> InternalUserIDToUserNumber = new Dictionary<int, string>();
        private static readonly Dictionary<int, string> InternalGroupIDToGroupNumber = new Dictionary<int, string>();
        /// <summary>
        /// KnownNumbers is keyed by number text and ignores case, so it works as a set of numbers
        /// with a flag for each.
        /// </summary>
        private static readonly Dictionary<string, bool> KnownNumbers = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, int> InternalUserNumberToUserID = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, int> InternalGroupNumberToGroupID = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Membership is held twice, once by IDs and once by names, so a change to one map must be
        /// applied to the other to keep lookups consistent.
        /// </summary>
        private static readonly Dictionary<int, List<int>> GroupIDToGroupMembers = new Dictionary<int, List<int>>();
        private static readonly Dictionary<string, List<string>> GroupNameToGroupMembers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private static int UnresolvedUserIDFound = 0;
        private static readonly Dictionary<string, DateTime> CheckedGroups = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Each worker is created bound to its method and does nothing until started.
        /// </summary>
        private static readonly Thread UpdateGroupsAndMemberShipThread = new Thread(UpdateGroupsAndMemberships);
        private static readonly Thread UpdateInternalNumbersThread = new Thread(UpdateInternalNumbers);
        private static readonly Thread UpdateUserNameKeysThread = new Thread(UpdateUserNameKeys);
        private static readonly Thread UpdateUserPresenceDataThread = new Thread(UpdateUserPresenceData);

        private static readonly Thread UploadFilesThread = new Thread(UploadFiles);
        private static readonly Thread DownloadFilesThread = new Thread(DownloadFiles);
        private static readonly Thread UpdateGroupsThread = new Thread(UpdateGroups);

        /// <summary>
        /// One queue per worker: database change events feed the group and number workers,
        /// file-system events feed the upload worker, and membership events feed the group worker.
        /// </summary>
        private static readonly QueueEx<SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs> UpdateGroupsAndMembershipExecutionQueue = new QueueEx<SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs>();
        private static readonly QueueEx<SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs> UpdateInternalNumbersExecutionQueue = new QueueEx<SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs>();
        private static readonly QueueEx<FileSystemEventArgs> UploadChangedFilesQueue = new QueueEx<FileSystemEventArgs>();
        private static readonly QueueEx<MembershipEventArgs> UpdateGroupsExecutionQueue = new QueueEx<MembershipEventArgs>();
        
        private static readonly QueueEx<RenamedEventArgs> UploadRenamedFilesQueue = new QueueEx<RenamedEventArgs>();

        private static readonly ReaderWriterLockSlim LockGroups = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private static readonly ReaderWriterLockSlim LockNumbers = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        /// <summary>
        /// This is not a new lock but the same object as GroupInfo.LockGroupEnum, so a lock taken
        /// through either name blocks holders of the other.
        /// </summary>
        private static readonly ReaderWriterLockSlim LockGroupEnum = GroupInfo.LockGroupEnum;
        private static readonly ReaderWriterLockSlim LockInternalNumberEnum = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        private static readonly ReaderWriterLockSlim LockPublicNumberEnum = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);




        #endregion



        public static void CheckLogonState()
        {
            // Every member file is processed in one pass, and the finally block closes this trace
            // scope on every exit path.
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckLogonState");

            try
            {
                // Dispose clears this flag first, so a pass started during or after teardown does
                // nothing.
                if (!IsInitialized)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckLogonState:Velvodex lib manager not initialized, exit function");
                    return;
                }

                // Each *.mbr file holds one "name;state" line per user and is rewritten at the end
                // of its iteration, so the next pass compares against the states saved here.
                foreach (string File in Directory.GetFiles(Path.Combine(Application.StartupPath, "Reports\\Logon system"), "*.mbr"))
                {
                    // Read File
                    string FileConentOld = System.IO.File.ReadAllText(File, Encoding.Default);
                    Tracing.Controller.LogText(Level.Message, "QueueController::CDSCache:CheckLogonState:Member file:" + File, FileConentOld);

                    // Read old file content to a dictionary
                    Dictionary<string, string> FileContentOldValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    Dictionary<string, string> FileContentNewValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    // The split uses Environment.NewLine and drops empty lines, matching the
                    // format written below. A line without a semicolon makes the [1] index throw,
                    // and the outer catch then ends the whole pass.
                    foreach (string line in FileConentOld.Split(new [] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        FileContentOldValues[line.Split(';')[0]] = line.Split(';')[1];
                    }

                    // The file name minus its extension is the name whose user states are queried,
                    // e.g. "Sales.mbr" becomes "Sales".
                    string Name = new FileInfo(File).Name.Replace(new FileInfo(File).Extension, string.Empty);
                    
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckLogonState:Get user state from VelvodexWare", Name);
                    Dictionary<string, UserInfoEntry> VelvodexWareUserList = new Dictionary<string, UserInfoEntry>(StringComparer.OrdinalIgnoreCase);
                    // ForceUpdate is set before the call so that fresh states are requested.
                    CachedUserStates.ForceUpdate = true;
                    if (!CachedUserStates.UpdateUserStates(Name, FilterType.All, ref VelvodexWareUserList) || VelvodexWareUserList == null)
                    {
                        Tracing.Controller.LogMessage("QueueController::CDSCache:CheckLogonState:Error getting states from VelvodexWare, aborting...");
                        // On failure the loop stops altogether: this file and any remaining ones
                        // are left unwritten, so their old states stay for the next pass.
                        break;
                    }
                    Tracing.Controller.LogInt(Level.Verbose, "QueueController::CDSCache:CheckLogonState:Users found", VelvodexWareUserList.Count);
                    foreach (KeyValuePair<string, UserInfoEntry> user in VelvodexWareUserList)
                    {
                        // This reserved account is left out of the new states, so it is never
                        // logged, never acted on and never written back.
                        if (user.Key != "QueueController")
                        {
                            // Only LoggedOff and Unavailable count as "logged off"; every other
                            // state is stored as "logged on".
                            FileContentNewValues[user.Key] = user.Value.State.IsOneOf(UserStateEx.UserStateLoggedOff, UserStateEx.UserStateUnavailable) ? "logged off" : "logged on";
                        }
                    }
                    Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:CheckLogonState:User states got from VelvodexWare", FileContentNewValues);

                    foreach (KeyValuePair<string, string> member in FileContentNewValues)
                    {
                        if (member.Key == "QueueController")
                        {
                            continue;
                        }

                        string newstate = member.Value;
                        string oldstate;
                        // A user missing from the old file gets "new", which never equals either
                        // real state, so a newly seen user always produces a log entry and the
                        // auto group-set check.
                        if (!FileContentOldValues.TryGetValue(member.Key, out oldstate))
                        {
                            oldstate = "new";
                        }

                        if (newstate != oldstate)
                        {
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckLogonState:Log entry", member.Key + ";" + oldstate + ";" + newstate);
                             // The transition is recorded before any group change, so the database
                             // keeps the change even if the ini handling below fails.
                             Database.SetStateInfo(Name, member.Key, oldstate, newstate);

                             // Group-set rules live in a per-user file, Config\Users\<user>.ini.
                             // Users without one get only the database entry.
                             string Config = System.IO.Path.Combine(System.IO.Path.Combine(Application.StartupPath,@"Config\Users"), member.Key + ".ini");

                             if (System.IO.File.Exists(Config))
                             {
                                 Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckLogonState:Ini file found for user", Config);

                                 // A 32767-byte unmanaged buffer receives the section names. It is
                                 // freed on both paths below, the early continue and after
                                 // copying.
                                 IntPtr sectionNamesPtr = Marshal.AllocCoTaskMem(32767);
                                 int sectionLen = Globals.GetPrivateProfileSectionNamesEx(sectionNamesPtr, 32767, Config);

                                 // With no sections, only this member is skipped; the rest of the
                                 // members and the file rewrite still go ahead.
                                 if (sectionLen == 0)
                                 {
                                     Tracing.Controller.LogMessage("QueueController::CDSCache:CheckLogonState:No group sets found");
                                     Marshal.FreeCoTaskMem(sectionNamesPtr);
                                     continue;
                                 }

                                 StringBuilder sectionsStr = new StringBuilder();
                                 // Copies sectionLen - 1 bytes, leaving out the last byte, one
                                 // byte per char. For example, bytes "A\0B\0" with sectionLen 4
                                 // give "A\0B", which splits into ["A", "B"].
                                 for (int i = 0; i < sectionLen - 1; i++)
                                 {
                                     sectionsStr.Append((char)Marshal.ReadByte(sectionNamesPtr, i));
                                 }
                                 Marshal.FreeCoTaskMem(sectionNamesPtr);

                                 string[] sections = sectionsStr.ToString().Split('\0');

                                 Tracing.Controller.LogArray(Level.Message, "QueueController::CDSCache:CheckLogonState:Sections found", sections);

                                 foreach (string section in sections)
                                 {
                                     Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckLogonState:Section", section);
                                     StringBuilder value = new StringBuilder(255);
                                     StringBuilder logging = new StringBuilder(255);
                                     // The key depends on the new state: AutoLogOn for "logged
                                     // on", AutoLogOff otherwise, with a default of "0". Logging
                                     // defaults to "1", so it is on unless the section turns it
                                     // off.
                                     Globals.GetPrivateProfileStringEx(section, newstate == "logged on" ? "AutoLogOn" : "AutoLogOff", "0", value, 255, Config);
                                     Globals.GetPrivateProfileStringEx(section, "AutoLogOnOffLogging", "1", logging, 255, Config);

                                     Tracing.Controller.LogStringBuilder(Level.Message, "QueueController::CDSCache:CheckLogonState:Value", value);
                                     // Only an exact "1" turns on the automatic change for this
                                     // section; any other value skips it.
                                     if (value.ToString() != "1")
                                     {
                                         continue;
                                     }

                                     Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckLogonState:Autologin set for user", member.Key);

                                     // The group-set ID is the section name without "GroupSet",
                                     // e.g. "GroupSet3" gives "3". The flag is true for a logoff
                                     // and false for a logon, and logging is passed as 1 or 0.
                                     AddRemoveUserToOrFromAllGroups(member.Key, section.Replace("GroupSet", string.Empty), newstate == "logged on" ? false : true, logging.ToString() == "1" ? 1 : 0);
                                 }
                             }
                        }
                    }

                    Tracing.Controller.LogVerbose("QueueController::CDSCache:CheckLogonState:Write member file");

                    // Write new data
                    FileConentOld = string.Empty;
                    foreach (KeyValuePair<string, string> nameState in FileContentNewValues)
                    {
                        // Writes the same "name;state" plus NewLine format that the parser above
                        // expects.
                        FileConentOld += string.Format("{0};{1}{2}", nameState.Key, nameState.Value, Environment.NewLine);
                    }
                    System.IO.File.WriteAllText(File, FileConentOld, Encoding.Default);
                    Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:CheckLogonState:Member file written", FileContentNewValues);
                }
            }
            catch (ThreadAbortException)
            {
                // Rethrown ahead of the general handler so that a thread abort is not logged as an
                // error or written to the event log.
                throw;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:CheckLogonState", ex);
                // Other failures are logged and also written to the Windows event log as a
                // warning, using the product name as the source.
                EventLog.WriteEntry(Application.ProductName, ex.ToString(), EventLogEntryType.Warning);
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckLogonState");
            }
        }
        



        public static void ChangeUserPhoneCallEntry( string UserOrGroupName,  string ConnectedName,  List<int> CallIDs,  PhoneCallEntryActions Action)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:ChangeUserPhoneCallEntry");

            try
            {
                List<string> Members = new List<string>();
                // Members is filled with the names CachedUsers resolves for UserOrGroupName. Each
                // name then gets its own worker.
                CachedUsers.UpdateUsers(UserOrGroupName, ref Members, true);

                foreach (string User in Members)
                {
                    // The user who answered the call is left out, so only the other members'
                    // entries are removed or changed. The comparison is case-sensitive.
                    if (User == ConnectedName)
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeUserPhoneCallEntry:Skip phone call action for connected user", User);
                        continue;
                    }
                    switch (Action)
                    {
                        case PhoneCallEntryActions.Remove:
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeUserPhoneCallEntry:Start phone call deletion thread for user", User);
                            break;
                        case PhoneCallEntryActions.Change:
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeUserPhoneCallEntry:Start phone call change thread for user", User);
                            break;
                        default:
                            break;
                    }

                    // One background thread per member, so a slow retry for one user does not hold
                    // up the others, and these threads do not keep the process alive.
                    Thread DeleteCallEntriesOfUser = new System.Threading.Thread(ChangeSpecificUserPhoneCallEntry);
                    DeleteCallEntriesOfUser.IsBackground = true;
                    // Each thread gets its own copy of CallIDs, because the worker removes IDs
                    // from its list as it handles them, and a shared list would be changed by
                    // several threads at once.
                    Parameters Params = new Parameters { UserName = User, ConnectedName = ConnectedName, CallIDs = new List<int>(CallIDs), Action = Action };
                    DeleteCallEntriesOfUser.Start(Params);
                }

            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:ChangeUserPhoneCallEntry", ex);
            }

            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:ChangeUserPhoneCallEntry");
        }
        /// <summary>
        /// Bundles the arguments into the single object that a parameterized thread start accepts.
        /// </summary>
        private class Parameters
        {
            public string UserName;
            public string ConnectedName;
            public PhoneCallEntryActions Action;
            public List<int> CallIDs = new List<int>();
        }

        private delegate void ExecuteGroupNameFilterDelegate();
        private delegate void ExecuteInternalNumbersFilterDelegate();
        private delegate void ExecutePublicNumbersFilterDelegate();
        private delegate void ExecuteUserNameFilterDelegate();
        private delegate void GetAccessProfilesDelegate();

        /// <summary>
        /// Runs on the thread started above. It retries every second until all requested call IDs
        /// have been handled, an exception occurs or 60 attempts have passed.
        /// </summary>
        private static void ChangeSpecificUserPhoneCallEntry(object ThreadParameters)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry");
            Parameters Params = (Parameters)ThreadParameters;
            int Tries = 0;
            List<int> FoundCallIDs = new List<int>();
            switch (Params.Action)
            {
                case PhoneCallEntryActions.Remove:
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Delete phone call entry for user", Params.UserName);
                    break;
                case PhoneCallEntryActions.Change:
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Change phone call entry for user", Params.UserName);
                    break;
                default:
                    break;
            }
            do
            {
                try
                {
                    // The upgradeable read lock lets this thread later take the write lock without
                    // releasing it first, which NoRecursion allows only for this upgrade path. The
                    // finally block releases it even on the early return.
                    LockUsers.EnterUpgradeableReadLock();
                    if (!Users.PrimaryCollection.ContainsEntryInLocalCollectionByName(Params.UserName))
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:User not found, exit...", Params.UserName);
                        // If the user is not in the local collection, there is nothing to retry
                        // and the thread returns.
                        return;
                    }
                    UserEntry CurrentUserEntry = Users.PrimaryCollection.GetEntryFromLocalCollectionByName(Params.UserName);
                    UserPhoneCallListPrimaryCollection CurrentUserPhoneCallList = CurrentUserEntry.GetUserPhoneCallList();
                    foreach (int CallID in Params.CallIDs)
                    {
                        if (CurrentUserPhoneCallList.ContainsObjectByPrimaryKey(CallID))
                        {
                            UserPhoneCallListEntry PhoneCall = CurrentUserPhoneCallList.GetObjectByPrimaryKey(CallID);
                            switch (Params.Action)
                            {
                                case PhoneCallEntryActions.Remove:
                                    try
                                    {
                                        LockUsers.EnterWriteLock();
                                        CurrentUserEntry.DeleteUserPhoneCall(CallID);
                                        // Deleting changes only the local entry; Update(true) then
                                        // persists it while the write lock is still held.
                                        CurrentUserEntry.Update(true);
                                    }
                                    finally
                                    {
                                        LockUsers.TryExitWriteLock();
                                    }
                                    Tracing.Controller.LogObject(Level.Message,"QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + CallID + " deleted for " + Params.UserName, PhoneCall);
                                    break;
                                case PhoneCallEntryActions.Change:
                                    // A change re-adds the call to the user through a fresh server
                                    // collection. It is marked incoming and carries the connected
                                    // name, so the entry shows who took the call.
                                    IppbxServer.UserPrimaryCollection UsersToChange = new IppbxServer.UserPrimaryCollection(true);
                                    try
                                    {
                                        LockUsers.EnterWriteLock();
                                        IppbxServer.UserEntry TargetUser = ServerFacade.AddUserByUserName(UsersToChange, Params.UserName, false);
                                        TargetUser.AddPhoneCall( ServerFacade, PhoneCall.IpPbxPhoneCallID, PhoneCall.CallingNumber, PhoneCall.CallingName, IppbxServer.SPCState.SPCS_INCOMING, PhoneCall.DateTimeUTC, PhoneCall.CalledNumber, Params.ConnectedName);
                                    }
                                    finally
                                    {
                                        LockUsers.TryExitWriteLock();
                                    }
                                    Tracing.Controller.LogObject(Level.Message,"QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + CallID + " changed for " + Params.UserName, PhoneCall);
                                    break;
                                default:
                                    break;
                            }

                            // Handled IDs are gathered here and removed after the loop, because
                            // removing from Params.CallIDs while iterating it would throw
                            // InvalidOperationException.
                            FoundCallIDs.Add(CallID);
                        }
                        else
                        {
                            // Call entries can appear in the user's list after the request
                            // arrives, so a missing ID is kept for the next attempt.
                            Tracing.Controller.LogInt(Level.Message,"QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry not found, trying...", CallID);
                        }
                    }

                    foreach (int FoundCallID in FoundCallIDs)
                    {
                        Params.CallIDs.Remove(FoundCallID);
                    }
                    FoundCallIDs.Clear();

                    // For example, with IDs {5, 7}, if only 5 exists on the first pass, the list
                    // becomes {7}. The thread sleeps one second and tries again, and stops as soon
                    // as 7 is handled.
                    if (Params.CallIDs.Count == 0)
                    {
                        break; // Delete of all phone calls successfull
                    }
                }
                catch (Exception ex)
                {
                    Tracing.Controller.TryLogException("QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry", ex);
                    // Any exception ends the retries at once, leaving the remaining IDs unhandled.
                    break;
                }
                finally
                {
                    LockUsers.TryExitUpgradeableReadLock();
                }

                // The sleep and the count happen only after an attempt with IDs still pending, so
                // a successful pass ends without waiting.
                Thread.Sleep(1000);
                Tries++;
            }
            while (Tries < 60); // Retry for at least a minute
          
            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry");
        }

        


        public static void Dispose()
        {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:Destructor");

            try
            {
                // Cleared first, so CheckLogonState calls made during teardown return at once.
                IsInitialized = false;
                
                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing users change interests");
                // Each change interest is unregistered from LibManager before being cleared and
                // disposed. LibManager itself is disposed last, so it is still alive for these
                // calls.
                if (UsersChangeInterest != null)
                {
                    LibManager.RemoveInterest(UsersChangeInterest);
                    UsersChangeInterest.Clear();
                    UsersChangeInterest.Dispose();
                    // Nulling each field after disposal makes a second Dispose skip it through the
                    // null check.
                    UsersChangeInterest = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing groups change interests");
                if (GroupsChangeInterest != null)
                {
                    LibManager.RemoveInterest(GroupsChangeInterest);
                    GroupsChangeInterest.Clear();
                    GroupsChangeInterest.Dispose();
                    GroupsChangeInterest = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing members change interests");
                if (MembersChangeInterest != null)
                {
                    LibManager.RemoveInterest(MembersChangeInterest);
                    MembersChangeInterest.Clear();
                    MembersChangeInterest.Dispose();
                    MembersChangeInterest = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing internal numbers change interests");
                if (InternalNumbersChangeInterest != null)
                {
                    LibManager.RemoveInterest(InternalNumbersChangeInterest);
                    InternalNumbersChangeInterest.Clear();
                    InternalNumbersChangeInterest.Dispose();
                    InternalNumbersChangeInterest = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing config change interests");
                if (GlobalConfigEntryChangeInterest != null)
                {
                    LibManager.RemoveInterest(GlobalConfigEntryChangeInterest);
                    GlobalConfigEntryChangeInterest.Clear();
                    GlobalConfigEntryChangeInterest.Dispose();
                    GlobalConfigEntryChangeInterest = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing scripts file watchers");
                // The file watchers are disposed and nulled in the same way.
                if (UploadScriptsFileWatcher != null)
                {
                    UploadScriptsFileWatcher.Dispose();
                    UploadScriptsFileWatcher = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing announcements file watchers");
                if (UploadAnnouncementsFileWatcher != null)
                {
                    UploadAnnouncementsFileWatcher.Dispose();
                    UploadAnnouncementsFileWatcher = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing skins file watchers");
                if (UploadSkinsFileWatcher != null)
                {
                    UploadSkinsFileWatcher.Dispose();
                    UploadSkinsFileWatcher = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing logon groups config file watchers");
                if (UploadConfigUsersFileWatcher != null)
                {
                    UploadConfigUsersFileWatcher.Dispose();
                    UploadConfigUsersFileWatcher = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing queues config file watchers");
                if (UploadConfigQueuesFileWatcher != null)
                {
                    UploadConfigQueuesFileWatcher.Dispose();
                    UploadConfigQueuesFileWatcher = null;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:Destructor:Removing html file watchers");
                if (UploadHtmlCustomFileWatcher != null)
                {
                    UploadHtmlCustomFileWatcher.Dispose();
                    UploadHtmlCustomFileWatcher = null;
                }

                // These caches are only dropped, not disposed, while the facades below are
                // disposed before they are nulled.
                QueueControllerUser = null;
                Groups = null;
                Users = null;
                UserPhoneBook = null;
                if (PhoneClientFacade != null)
                {
                    PhoneClientFacade.Dispose();
                }
                PhoneClientFacade = null;

                if (FilesFacade != null)
                {
                    FilesFacade.Dispose();
                }
                FilesFacade = null;

                if (GlobalConfigEntry != null)
                {
                    GlobalConfigEntry.Dispose();
                }
                GlobalConfigEntry = null;

                if (GlobalConfigItems != null)
                {
                    GlobalConfigItems.Dispose();
                }
                GlobalConfigItems = null;

                // The facades are disposed one by one, and LibManager, which holds the interests
                // removed above, goes last.
                if (ServerFacade != null)
                {
                    ServerFacade.Dispose();
                }
                ServerFacade = null;

                if (AdminFacade != null)
                {
                    AdminFacade.Dispose();
                }
                AdminFacade = null;

                if (LibManager != null)
                {
                    LibManager.Dispose();
                }
                LibManager = null;
            }
            catch (Exception ex)
            {
                // All steps share one try, so an exception ends the remaining teardown and is only
                // logged.
                Tracing.Controller.TryLogException("QueueController::CDSCache:Destructor", ex);
            }
            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:Destructor");
        }
    }
}
