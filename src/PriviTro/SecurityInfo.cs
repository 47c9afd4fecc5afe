/*
 * Keeps an in-memory cache of access profiles (member names, decrypted PBX passwords, allowed
 * Windows SIDs) and checks HTTP listener requests against it. A low-priority background thread
 * started by Init waits until CDSInfo is initialized. It then rebuilds the fixed role profiles and
 * every conferencing group under per-name writer locks, rebuilds the reverse maps from PBX user
 * name and SID to profile names, and recomputes the authentication flags. After that it waits on
 * Globals.UpdateProfilesThreadEvent before the next pass. The CheckAccess overloads try each
 * requested profile in turn, reading it under the reader side of the same per-name lock. Users and
 * the reverse maps are replaced whole by reference, so readers see either the previous pass or the
 * new one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using PlugInInterface.Enums;
using SharedExtensions;
using SWConfigDataClientLib.Proxies.Users;
using Trace;
using Level = Gurock.SmartInspect.Level;
using VersionWrapper = PriviTro.Version13Wrapper;

namespace PriviTro
{
    /// <summary>
    /// Callers must hold the ControlPrincipal permission wherever code access security is enforced.
    /// </summary>
    [SecurityPermission(SecurityAction.Demand, ControlPrincipal = true)]
    public static class SecurityInfo
    {
        /// <summary>
        /// Set on every refresh pass: true when the SystemAdministrator group's Members property
        /// has at least one entry. Written by the background thread without a lock.
        /// </summary>
        public static bool GlobalAuthenticationEnabled;
        /// <summary>
        /// True when the group filter "IsConferencingGroup And CountGroupLoggedOn &gt; 0" returns
        /// at least one row.
        /// </summary>
        public static bool ConferencingAuthenticationEnabled;
        /// <summary>
        /// True when the Operators group's Members property is not empty.
        /// </summary>
        public static bool OperatorAuthenticationEnabled;

        // Fields
        private static readonly Thread UpdateProfilesThread;

        /// <summary>
        /// One lock per profile name, created on first use by both UpdateProfile and
        /// CheckAccessInternal and never removed. A new lock object is built for every GetOrAdd
        /// call, but only the first one stored for a name is kept.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> LockProfiles;
        /// <summary>
        /// Uses the default case-sensitive comparer, unlike LockProfiles. Two names differing only
        /// in case therefore share a lock but have separate entries here. Entries are never
        /// removed, only overwritten.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Profile> Profiles;
        /// <summary>
        /// Every profile's Users concatenated, not only users allowed to log in to the PBX. A user
        /// in two profiles appears twice.
        /// </summary>
        private static List<string> Users;
        /// <summary>
        /// PBX user name to names of the profiles holding it. Only users with IpPbxLoginAllowed get
        /// a key. The dictionary is replaced as a whole on each pass and never changed afterwards.
        /// </summary>
        private static ConcurrentDictionary<string, List<string>> IpPbxUserNameToGroupOfUsers;
        /// <summary>
        /// Windows SID string to names of the profiles allowing it, keyed case-insensitively and
        /// replaced as a whole on each pass.
        /// </summary>
        private static ConcurrentDictionary<string, List<string>> WindowsNTSIDToGroupOfUsers;

        // Methods
        static SecurityInfo()
        {
            // Built here but only started by Init. As a background thread it does not keep the
            // process alive.
            UpdateProfilesThread = new Thread(UpdateProfiles) {IsBackground = true, Priority = ThreadPriority.Lowest};
            LockProfiles = new ConcurrentDictionary<string, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);
            Profiles = new ConcurrentDictionary<string, Profile>();
            Users = new List<string>();
            IpPbxUserNameToGroupOfUsers = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            WindowsNTSIDToGroupOfUsers = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            
            Trace.Tracing.WebServer.EnterMethod(Level.Verbose, "QueueController::SecurityInfo:Constructor");
            Trace.Tracing.WebServer.LeaveMethod(Level.Verbose, "QueueController::SecurityInfo:Constructor");
        }

        /// <summary>
        /// Safe to call repeatedly: the Unstarted check makes later calls do nothing. Any exception
        /// from Start is only logged.
        /// </summary>
        public static void Init()
        {
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::SecurityInfo:Init");
            try
            {
                if (UpdateProfilesThread.ThreadState.HasFlag(ThreadState.Unstarted))
                    UpdateProfilesThread.Start();
            }
            catch (Exception Ex)
            {
                Trace.Tracing.Default.TryLogException("QueueController::SecurityInfo:Init", Ex);
            }
            Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::SecurityInfo:Init");
        }

        /// <summary>
        /// The loop runs one refresh at once, then another each time WaitOrExit(-1) returns false.
        /// A true result ends the thread.
        /// </summary>
        private static void UpdateProfiles()
        {
            Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::SecurityInfo:UpdateProfiles");
            do
            {
                // Opened per pass and closed at the end of the pass, inside the outer enter/leave
                // pair.
                Trace.Tracing.Default.EnterThreadEx(Level.Message, "QueueController::SecurityInfo:UpdateProfiles");
                // Polls once a second, because every GroupInfo and UserInfo call below needs
                // CDSInfo initialized.
                while (!CDSInfo.IsInitialized)
                {
                    Trace.Tracing.Default.LogMessage("QueueController::SecurityInfo:UpdateProfiles:Velvodex lib manager not initialized, waiting...");
                    Thread.Sleep(1000);
                    continue;
                }

                try
                {
                    Trace.Tracing.Default.LogMessage("QueueController::SecurityInfo:UpdateProfiles:Updating profiles from VelvodexWare");
                    // The fixed role keys come first, then every conferencing group by name. An
                    // exception in any UpdateProfile skips the rest of this try, including the map
                    // rebuild. The reverse maps then keep the previous pass's contents, while the
                    // authentication block below still runs.
                    UpdateProfile(GroupInfo.SystemAdministrator.Key);
                    UpdateProfile(GroupInfo.ConferenceAdministrator.Key);
                    UpdateProfile(GroupInfo.Agent.Key);
                    UpdateProfile(GroupInfo.ViewOnly.Key);
                    UpdateProfile(GroupInfo.Supervisor.Key);
                    UpdateProfile(GroupInfo.Operators.Key);
                    foreach (DataRow Group in GroupInfo.GetGroups("IsConferencingGroup", "", "").Rows)
                        UpdateProfile((string)Group["Name"]);

                    // These locals shadow the static fields of the same names. They are filled
                    // completely and only then published, so lookups never see a half-built map.
                    List<string> Users = new List<string>();
                    ConcurrentDictionary<string, List<string>> IpPbxUserNameToGroupOfUsers = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                    ConcurrentDictionary<string, List<string>> WindowsNTSIDToGroupOfUsers = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                    // Walks every stored profile, including ones from earlier passes whose group
                    // is no longer returned.
                    foreach (KeyValuePair<string, Profile> Profile in Profiles)
                    {
                        Users.AddRange(Profile.Value.Users);
                        // A name found in several profiles collects each profile key. For example,
                        // a user in profiles A and B maps to [A, B], in dictionary enumeration
                        // order.
                        foreach (var IpPbxUserNameToPassword in Profile.Value.IpPbxUserNameToPassword)
                            IpPbxUserNameToGroupOfUsers.GetOrAdd(IpPbxUserNameToPassword.Key, new List<string>()).Add(Profile.Key);
                        foreach (string WindowsNTSID in Profile.Value.AllowedWindowsNTSIDs)
                            WindowsNTSIDToGroupOfUsers.GetOrAdd(WindowsNTSID, new List<string>()).Add(Profile.Key);
                    }

                    // Plain reference swaps. Callers that already copied a list or map keep the
                    // old one.
                    SecurityInfo.Users = Users;
                    SecurityInfo.IpPbxUserNameToGroupOfUsers = IpPbxUserNameToGroupOfUsers;
                    SecurityInfo.WindowsNTSIDToGroupOfUsers = WindowsNTSIDToGroupOfUsers;
                    
                    Trace.Tracing.Default.LogDictionary(Level.Message, "QueueController::SecurityInfo:UpdateProfiles:IpPbx users in groups", IpPbxUserNameToGroupOfUsers);
                    Trace.Tracing.Default.LogDictionary(Level.Message, "QueueController::SecurityInfo:UpdateProfiles:WindowsNT SIDs in groups", WindowsNTSIDToGroupOfUsers);
                }
                catch (Exception Ex)
                {
                    Trace.Tracing.WebServer.TryLogException("QueueController::SecurityInfo:UpdateProfiles", Ex);
                }

                try
                {
                    // GetGroupProperty falls back to the empty ListEx passed here, so a missing
                    // property counts as zero members.
                    GlobalAuthenticationEnabled = ((ListEx<string>)GroupInfo.GetGroupProperty(GroupInfo.SystemAdministrator.Key, "Members", new ListEx<string>(), true, null)).Count > 0;
                    OperatorAuthenticationEnabled = ((ListEx<string>)GroupInfo.GetGroupProperty(GroupInfo.Operators.Key, "Members", new ListEx<string>(), true, null)).Count > 0;
                    ConferencingAuthenticationEnabled = GroupInfo.GetGroups("IsConferencingGroup And CountGroupLoggedOn > 0", "", "").Rows.Count != 0;
                    Trace.Tracing.Default.LogMessage("QueueController::SecurityInfo:UpdateProfiles:Authentication changed, updating IpPbx user passwords");

                    // Runs on every pass after the flags are set, whether or not they changed
                    // since the last pass.
                    UserInfo.CheckUserPasswords();
                    Trace.Tracing.Default.LogBool(Level.Message, "QueueController::SecurityInfo:UpdateProfiles:Main page authentication", GlobalAuthenticationEnabled);
                    Trace.Tracing.Default.LogBool(Level.Message, "QueueController::SecurityInfo:UpdateProfiles:Conferencing authentication", ConferencingAuthenticationEnabled);
                    Trace.Tracing.Default.LogBool(Level.Message, "QueueController::SecurityInfo:UpdateProfiles:Operators authentication", OperatorAuthenticationEnabled);
                }
                catch (Exception Ex)
                {
                    Trace.Tracing.Default.TryLogException("QueueController::SecurityInfo:UpdateProfiles", Ex);
                }


                Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::SecurityInfo:UpdateProfiles");
            } while (!Globals.UpdateProfilesThreadEvent.WaitOrExit(-1));
            Trace.Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::SecurityInfo:UpdateProfiles");
        }

        /// <summary>
        /// Refreshes one profile while holding that name's writer lock. An existing Profile object
        /// is cleared and refilled in place. The Supervisor, Agent and ViewOnly keys expand their
        /// entries through GetAll* and a FilterType.User lookup. Any other known group name is
        /// looked up with FilterType.Name, and unknown names return early. The result is stored in
        /// Profiles after the lock is released.
        /// </summary>
        private static void UpdateProfile(string Name)
        {
            Trace.Tracing.Default.LogString(Level.Message, "QueueController::SecurityInfo:UpdateProfiles:Updating profile", Name);
            Profile Profile;
            // The writer lock keeps CheckAccessInternal from reading this profile while its lists
            // are empty or partly filled.
            using (new Lock(LockProfiles.GetOrAdd(Name, new ReaderWriterLockSlim()), LockType.Writer, true, Reason: "LockProfiles"))
            {
                // A new Profile stays invisible to readers until it is stored at the end of the
                // method.
                if (!Profiles.TryGetValue(Name, out Profile))
                    Profile = new Profile();

                Profile.Users.Clear();
                Profile.IpPbxUserNameToPassword.Clear();
                Profile.AllowedWindowsNTSIDs.Clear();
                
                // These three role keys take their members from role lists, not from a group of
                // the same name.
                if (Name.IsOneOf(new[] {GroupInfo.Supervisor.Key, GroupInfo.Agent.Key, GroupInfo.ViewOnly.Key}))
                {
                    ListEx<string> PossibleMembers = new ListEx<string>();
                    if (Name.Equals(GroupInfo.Supervisor.Key))
                        PossibleMembers = GroupInfo.GetAllSupervisors();
                    if (Name.Equals(GroupInfo.Agent.Key))
                        PossibleMembers = GroupInfo.GetAllAgents();
                    if (Name.Equals(GroupInfo.ViewOnly.Key))
                        PossibleMembers = GroupInfo.GetAllViewers();
                    // Flattens the user rows of every entry. A user reached through several
                    // entries is added repeatedly, and the Distinct calls below remove the
                    // repeats.
                    foreach (DataRow User in PossibleMembers.SelectMany(Entry => UserInfo.GetUsers(Entry, FilterType.User).Rows.Cast<DataRow>()))
                    {
                        // Rows without a UserEntry object contribute nothing to the profile.
                        if (User["Object"] == DBNull.Value)
                            continue;
                        Profile.Users.Add((string)User["Name"]);
                        // TryAdd keeps the first password stored under a name, compared
                        // case-insensitively. Repeats are ignored.
                        if (((UserEntry)User["Object"]).IpPbxLoginAllowed)
                            Profile.IpPbxUserNameToPassword.TryAdd((string)User["Name"], VersionWrapper.GetDecryptedUserPassword((UserEntry)User["Object"]));
                        if (((UserEntry)User["Object"]).WindowsLoginAllowed)
                        {
                            // Only account entries with a value are taken. These strings are
                            // matched against the caller's SID value in CheckAccessInternal.
                            foreach (UserNTAccountEntry AccountEntry in ((UserEntry)User["Object"]).UserNTAccountEntryCollection.Cast<UserNTAccountEntry>().Where(AccountEntry => !AccountEntry.IsNTAccountNull))
                                Profile.AllowedWindowsNTSIDs.Add(AccountEntry.NTAccount);
                        }
                    }
                }
                else if (GroupInfo.ContainsGroupName(Name))
                {
                    // Takes the users of the group with this name.
                    foreach (DataRow User in UserInfo.GetUsers(Name, FilterType.Name).Rows)
                    {
                        if (User["Object"] == DBNull.Value)
                            continue;
                        Profile.Users.Add((string)User["Name"]);
                        if (((UserEntry)User["Object"]).IpPbxLoginAllowed)
                            Profile.IpPbxUserNameToPassword.TryAdd((string)User["Name"], VersionWrapper.GetDecryptedUserPassword((UserEntry)User["Object"]));
                        if (((UserEntry)User["Object"]).WindowsLoginAllowed)
                        {
                            foreach (UserNTAccountEntry AccountEntry in ((UserEntry)User["Object"]).UserNTAccountEntryCollection.Cast<UserNTAccountEntry>().Where(AccountEntry => !AccountEntry.IsNTAccountNull))
                                Profile.AllowedWindowsNTSIDs.Add(AccountEntry.NTAccount);
                        }
                    }
                }
                else
                {
                    // Nothing is stored for an unknown name. An existing profile under it was
                    // already cleared above, so it now grants no one.
                    return;
                }

                // Distinct uses the default case-sensitive comparer and replaces both lists with
                // new instances. The password map needs no such step, because TryAdd already
                // dropped duplicates.
                Profile.Users = Profile.Users.Distinct().ToList();
                Profile.AllowedWindowsNTSIDs = Profile.AllowedWindowsNTSIDs.Distinct().ToList();
            }

            Trace.Tracing.Default.LogCollection(Level.Verbose, "QueueController::SecurityInfo:UpdateProfiles:Users", Profile.Users);
            Trace.Tracing.Default.LogCollection(Level.Verbose, "QueueController::SecurityInfo:UpdateProfiles:IpPbx users", Profile.IpPbxUserNameToPassword.Keys.ToList());
            Trace.Tracing.Default.LogCollection(Level.Verbose, "QueueController::SecurityInfo:UpdateProfiles:Windows user SIDs", Profile.AllowedWindowsNTSIDs);
            // For a reused profile this stores the same object again. For a new one, this is the
            // moment it becomes visible.
            Profiles[Name] = Profile;
        }

        /// <summary>
        /// With a bare request there is no context user, so CheckAccessInternal can only grant
        /// through own-name access. An authenticated request without own-name access is denied.
        /// Every exception, denials included, ends as false.
        /// </summary>
        public static bool CheckAccess(HttpListenerRequest Request, params object[] Profiles)
        {
            try
            {
                return CheckAnyProfile(Profiles, Profile => CheckAccessInternal(null, Request, Profile));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the request overload, denials surface here as UnauthorizedAccessException. A
        /// grant writes AuthenticatedGroups and AuthenticatedUser into Query.
        /// </summary>
        public static bool CheckAccess(HttpListenerContext Context, Dictionary<string, string> Query, Dictionary<string, string> ParametersQuery, params object[] Profiles)
        {
            return CheckAnyProfile(Profiles, Profile => CheckAccessInternal(Context, null, Profile, Query, ParametersQuery));
        }

        /// <summary>
        /// Returns true on the first profile that grants access. Denials are remembered and the
        /// last one is rethrown once every entry has failed. Other exceptions propagate at once,
        /// and an empty list returns false. For example, with [Agent, Supervisor], if Agent denies
        /// and Supervisor grants, the result is true; if both deny, Supervisor's exception is
        /// thrown.
        /// </summary>
        private static bool CheckAnyProfile(object[] ProfileList, Func<string, bool> Check)
        {
            UnauthorizedAccessException Denied = null;
            foreach (object Entry in ProfileList)
            {
                try
                {
                    if (Check(Entry.ToString()))
                        return true;
                }
                catch (UnauthorizedAccessException Ex)
                {
                    Denied = Ex;
                }
            }
            if (Denied != null)
                throw Denied;
            return false;
        }
        /// <summary>
        /// Tries own-name access, then Basic credentials, then the Windows SID. It returns true or
        /// throws UnauthorizedAccessException. False comes only when an unexpected exception is
        /// logged or the request has no remote endpoint.
        /// </summary>
        private static bool CheckAccessInternal(HttpListenerContext Context, HttpListenerRequest Request, string ProfileName, Dictionary<string, string> Query = null, Dictionary<string, string> ParametersQuery = null)
        {
            Trace.Tracing.WebServer.EnterThreadEx(Level.Debug, "QueueController::SecurityInfo:CheckAccess");
            // A passed request takes precedence over the context's own request.
            var Req = Request ?? Context.Request;
            var qsCollection = System.Web.HttpUtility.ParseQueryString(Req.Url.Query);
            string OwnName = qsCollection.Get("OwnName") ?? string.Empty;
            // Own-name mode needs a non-empty OwnName query value together with a User-Agent
            // containing one of the listed markers, or the user-agent check switched off. For
            // example, a Teams client calling with ?OwnName=someone enters this mode, and no
            // password is checked.
            bool isOwnNameAccess = (Req.Headers["User-Agent"].ContainsOneOf(new[] {".NET", "Teams", "VelvodexIt"}) || Globals.UserAgentCheckDisabled == 1) && !string.IsNullOrEmpty(OwnName);
            // Mono's HttpListenerRequest.IsAuthenticated stays false for Basic authentication; the
            // user the listener read from the request counts as well.
            if (Req.IsAuthenticated || Context?.User != null || isOwnNameAccess)
            {
                try
                {
                    // An authenticated request with no listener user, as from the request-only
                    // overload, is refused here.
                    if (!isOwnNameAccess && Context?.User == null)
                    {
                        Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkRed, "QueueController::SecurityInfo:CheckAccess:Access denied for unknown user in profile:{0} from IP:{1}:{2}", ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                        throw new UnauthorizedAccessException();
                    }

                    if (isOwnNameAccess)
                        Trace.Tracing.WebServer.LogString(Level.Verbose, "QueueController::SecurityInfo:CheckAccess:Checking user access for profile by using own name:" + ProfileName, OwnName);
                    else
                        Trace.Tracing.WebServer.LogObject(Level.Verbose, "QueueController::SecurityInfo:CheckAccess:Checking user access for profile:" + ProfileName, Context.User.Identity);
                    // This is the reader side of the lock UpdateProfile takes for writing, so
                    // membership is never read mid-rebuild.
                    using (new Lock(LockProfiles.GetOrAdd(ProfileName, new ReaderWriterLockSlim()), LockType.Reader, true, Reason: "LockProfiles"))
                    {
                        // Own-name access is wrapped in a Basic identity with an empty password so
                        // the same branch below handles it. A Windows-authenticated user gives
                        // null here.
                        var BasicIdentity = isOwnNameAccess ? new HttpListenerBasicIdentity(OwnName, string.Empty) : Context.User?.Identity as HttpListenerBasicIdentity;
                        if (BasicIdentity != null)
                            Trace.Tracing.WebServer.LogObject(Level.Verbose, "QueueController::SecurityInfo:CheckAccess:Basic identity:" + BasicIdentity.Name, BasicIdentity);
                        Profile Profile;
                        // If the profile is not cached yet, the code falls through to the Windows
                        // check and then to the unidentified-user denial.
                        if (BasicIdentity != null && Profiles.TryGetValue(ProfileName, out Profile))
                        {
                            string UserName = isOwnNameAccess ? BasicIdentity.Name : BasicIdentity.Name.DecodeISO8859();
                            // Own-name access only checks case-insensitive membership. Basic
                            // access passes the decoded name and password to the wrapper's check.
                            if (isOwnNameAccess ? Profile.Users.Contains(UserName, StringComparer.OrdinalIgnoreCase) : VersionWrapper.CheckAccess(Profile, UserName, BasicIdentity.Password))
                            {
                                Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkGreen, "QueueController::SecurityInfo:CheckAccess:Access granted for user:{0} in profile:{1} from IP:{2}:{3} using basic authentication", UserName, ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                                if (Query != null)
                                {
                                    List<String> GroupsOfUser;
                                    // Groups come from the PBX-name map, so a granted user without
                                    // PBX login gets an empty string. Two groups Agent and Team1
                                    // give "Agent|Team1".
                                    Query["AuthenticatedGroups"] = TryGetGroupsOfUsersFromIpPbxUserName(UserName, out GroupsOfUser) ? string.Join("|", GroupsOfUser) : string.Empty;
                                }
                                if (Query != null)
                                    Query["AuthenticatedUser"] = UserName;
                                return true;
                            }

                            Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkRed, "QueueController::SecurityInfo:CheckAccess:Access denied for user:{0} in profile:{1} from IP:{2}:{3} using basic authentication (wrong password)", UserName, ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                            // A Basic identity never falls through to the Windows check. Throwing
                            // lets CheckAnyProfile move on to the next profile.
                            throw new UnauthorizedAccessException();
                        }

                        var WindowsIdentity = Context?.User?.Identity as WindowsIdentity;
                        if (WindowsIdentity != null)
                            Trace.Tracing.WebServer.LogObject(Level.Verbose, "QueueController::SecurityInfo:CheckAccess:Windows identity:" + WindowsIdentity.Name, WindowsIdentity);
                        // An identity without a SID, or a profile not yet cached, skips to the
                        // final check.
                        if (WindowsIdentity!=null && Profiles.TryGetValue(ProfileName, out Profile) && WindowsIdentity.User != null)
                        {
                            // List.Contains compares the SID strings case-sensitively.
                            if (Profile.AllowedWindowsNTSIDs.Contains(WindowsIdentity.User.Value))
                            {
                                Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkGreen, "QueueController::SecurityInfo:CheckAccess:Access granted for user:{0} in profile:{1} from IP:{2}:{3} using windows authentication", WindowsIdentity.Name, ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                                if (Query != null)
                                {
                                    List<string> GroupsOfUser;
                                    Query["AuthenticatedGroups"] = TryGetGroupsOfUsersFromWindowsNTSID(WindowsIdentity.User.Value, out GroupsOfUser) ? string.Join("|", GroupsOfUser) : string.Empty;
                                }
                                if (Query != null)
                                    Query["AuthenticatedUser"] = WindowsIdentity.Name;
                                return true;
                            }

                            Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkRed, "QueueController::SecurityInfo:CheckAccess:Access denied for user:{0} in profile:{1} from IP:{2}:{3} using windows authentication (not allowed)", WindowsIdentity.Name, ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                            throw new UnauthorizedAccessException();
                        }

                        // With no remote endpoint nothing is thrown, and the method returns false
                        // at the end.
                        if (Req.RemoteEndPoint != null)
                        {
                            Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkRed, "QueueController::SecurityInfo:CheckAccess:Access denied for unidentified user in profile:{0} from IP:{1}:{2}", ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                            throw new UnauthorizedAccessException();
                        }
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    throw;
                }
                catch (Exception Ex)
                {
                    Trace.Tracing.WebServer.TryLogException("QueueController::SecurityInfo:CheckAccess", Ex);
                }
                finally
                {
                    Trace.Tracing.WebServer.LeaveThreadEx(Level.Debug, "QueueController::SecurityInfo:CheckAccess");
                }
            }
            else
            {
                // Reached when the request is not authenticated, has no listener user and is not
                // in own-name mode.
                Trace.Tracing.WebServer.LogColored(Level.Message, System.Drawing.Color.DarkRed, "QueueController::SecurityInfo:CheckAccess:Access denied for unidentified user in profile:{0} from IP:{1}:{2}", ProfileName, Req.RemoteEndPoint.Address, Req.RemoteEndPoint.Port);
                throw new UnauthorizedAccessException();
            }

            return false;
        }

        /// <summary>
        /// Returns a copy of the current snapshot, so later refreshes and caller edits do not
        /// affect each other.
        /// </summary>
        public static List<string> GetIpPbxUsers()
        {
            return new List<string>(Users);
        }

        /// <summary>
        /// Hands out a copy of the shared list, or an empty list rather than null when the name is
        /// unknown.
        /// </summary>
        public static bool TryGetGroupsOfUsersFromIpPbxUserName(string IpPbxUserName, out List<string> GroupsOfUser)
        {
            var foundGroup = IpPbxUserNameToGroupOfUsers.TryGetValue(IpPbxUserName, out var groupsOfIpPbxUser);
            GroupsOfUser = foundGroup ? new List<string>(groupsOfIpPbxUser) : new List<string>();
            return foundGroup;
        }

        /// <summary>
        /// The SID key is compared case-insensitively. A miss yields false and an empty list.
        /// </summary>
        public static bool TryGetGroupsOfUsersFromWindowsNTSID(string WindowsNTSID, out List<string> GroupsOfUser)
        {
            var foundGroup = WindowsNTSIDToGroupOfUsers.TryGetValue(WindowsNTSID, out var groupsOfWindowsUser);
            GroupsOfUser = foundGroup ? new List<string>(groupsOfWindowsUser) : new List<string>();
            return foundGroup;
        }
    }

    /// <summary>The users of an access profile (a GroupInfo profile key or a conferencing group): their names, the PBX users' passwords and the allowed Windows account SIDs.</summary>
    public class Profile
    {
        /// <summary>
        /// Distinct after each refresh, compared case-sensitively.
        /// </summary>
        public List<string> Users = new List<string>();
        /// <summary>
        /// Holds only users with IpPbxLoginAllowed, with their decrypted passwords, keyed
        /// case-insensitively.
        /// </summary>
        public ConcurrentDictionary<string, string> IpPbxUserNameToPassword = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// SID strings of the members' Windows accounts that have a value, without duplicates after
        /// each refresh.
        /// </summary>
        public List<string> AllowedWindowsNTSIDs = new List<string>();
    }
}
