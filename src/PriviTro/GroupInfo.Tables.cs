using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text.RegularExpressions;
using System.Threading;
using Gurock.SmartInspect;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    public static partial class GroupInfo
    {
        #region Tables, locks, queues and maps

        /// <summary>
        /// The PBX library's group enumeration. It is null until the PBX connection is made;
        /// CDSInfo assigns it when it connects and again when it reloads the configuration.
        /// </summary>
        public static SWConfigDataClientLib.Proxies.Groups.GroupEnum Groups;

        /// <summary>
        /// Guards Groups. UpdateGroups takes an upgradable reader inside another one (Rename), so
        /// the lock allows recursion.
        /// </summary>
        public static readonly ReaderWriterLockSlim LockGroupEnum = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Guards GroupsTable and the list and dictionary objects held in its rows.
        /// </summary>
        public static readonly ReaderWriterLockSlim LockGroups = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// One row per group (keyed by Name, the group's Normal name), holding the columns of every
        /// group type of that group.
        /// </summary>
        public static readonly DataTable GroupsTable;

        /// <summary>
        /// The results of GetGroups, keyed by the hash of its arguments.
        /// </summary>
        public static readonly MemoryCache GroupsCache = new MemoryCache("Groups");

        /// <summary>
        /// Changes for UpdateGroups. Entries of the priority queue are taken before those of the
        /// normal one.
        /// </summary>
        public static readonly ConcurrentQueueEx<MembershipEventArgs> UpdateGroupsExecutionQueue = new ConcurrentQueueEx<MembershipEventArgs>();
        public static readonly ConcurrentQueueEx<MembershipEventArgs> UpdatePriorityGroupsExecutionQueue = new ConcurrentQueueEx<MembershipEventArgs>();

        private static readonly Thread UpdateGroupsThread = new Thread(UpdateGroups) { IsBackground = true, Name = "UpdateGroups" };

        /// <summary>
        /// The ID maps are keyed by the ID as SetGroupProperty stores it, the name maps by the
        /// group name of each group type (GetGroupName), the number maps by the number as
        /// NumberInfo.GetNumber gives it.
        /// </summary>
        public static readonly ConcurrentDictionary<string, string> GroupIDToGroupName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> GroupNameToGroupID = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static readonly ConcurrentDictionary<string, PlugInEntry> GroupNameToPlugIn = new ConcurrentDictionary<string, PlugInEntry>(StringComparer.OrdinalIgnoreCase);
        public static readonly ConcurrentDictionary<string, string> GroupInternalNumberToGroupName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> GroupNameToGroupInternalNumber = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static readonly ConcurrentDictionary<string, ListEx<string>> GroupNameToGroupInternalNumbers = new ConcurrentDictionary<string, ListEx<string>>(StringComparer.OrdinalIgnoreCase);
        public static readonly ConcurrentDictionary<string, string> GroupAlternativeNumberToGroupName = new ConcurrentDictionary<string, string>();
        public static readonly ConcurrentDictionary<string, string> GroupNameToGroupAlternativeNumber = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The groups of each user (user name as UserInfo.GetUserName gives it), with the plug-in
        /// of each group.
        /// </summary>
        public static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, PlugInEntry>> UserNameToGroupsOfUser = new ConcurrentDictionary<string, ConcurrentDictionary<string, PlugInEntry>>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Special groups and profiles

        /// <summary>
        /// The name of the PBX's everyone group; names starting with "EveryOne" are mapped to it
        /// (GetEveryOneGroup). CDSInfo finds it among the PBX's groups.
        /// </summary>
        public static string EveryOneGroup => CDSInfo.EveryOneGroup;

        /// <summary>
        /// The profiles of the web interface (SecurityInfo): Key is the profile's name, which for
        /// SystemAdministrator, ConferenceAdministrator and Operators is the PBX group whose
        /// members have it; Value is the comment of that group. Supervisor, Agent and ViewOnly
        /// gather the members of the per-queue supervisor, sorted and view only groups.
        /// </summary>
        public static readonly KeyValuePair<string, string> SystemAdministrator = new KeyValuePair<string, string>("Call Queue Administrators", "Users in this group administrate the call queues");
        public static readonly KeyValuePair<string, string> ConferenceAdministrator = new KeyValuePair<string, string>("Call Queue Conference Administrators", "Users in this group administrate all conference rooms");
        public static readonly KeyValuePair<string, string> Operators = new KeyValuePair<string, string>("Call Queue Operators", "Users in this group use the operator board");
        public static readonly KeyValuePair<string, string> Supervisor = new KeyValuePair<string, string>("Call Queue Supervisors", "Users who are supervisors of a queue");
        public static readonly KeyValuePair<string, string> Agent = new KeyValuePair<string, string>("Call Queue Agents", "Users who are agents of a queue");
        public static readonly KeyValuePair<string, string> ViewOnly = new KeyValuePair<string, string>("Call Queue Viewers", "Users who may view a queue");

        /// <summary>
        /// The names of the groups of one conference room, {0} being the room's number.
        /// </summary>
        public static readonly string ConferenceAdministratorPrefix = "Call Queue Conference {0} Administrators";
        public static readonly string ConferenceUserPrefix = "Call Queue Conference {0} Users";

        /// <summary>
        /// For the web interface: the administration profile groups, the profiles taken from the
        /// queues' special groups, the name endings of the special groups of a queue, and the
        /// name patterns of the conferencing groups.
        /// </summary>
        public static readonly ListEx<string> AdministrationGroups = new ListEx<string> { SystemAdministrator.Key, ConferenceAdministrator.Key, Operators.Key };
        public static readonly ListEx<string> SpecialManagementGroups = new ListEx<string> { Supervisor.Key, Agent.Key, ViewOnly.Key };
        public static readonly ListEx<string> SpecialGroups = new ListEx<string>(new[] { GroupType.LoggedOff, GroupType.Sorted, GroupType.LogonControl, GroupType.Supervisor, GroupType.ViewOnly, GroupType.ViewRestricted }.Select(Type => GetGroupName(string.Empty, Type)));
        public static readonly ListEx<string> ConferencingGroups = new ListEx<string> { ConferenceAdministratorPrefix, ConferenceUserPrefix };

        /// <summary>
        /// The virtual member dictionaries of every group type of every group. They are the
        /// objects held in GroupsTable, so changing one changes the group.
        /// </summary>
        public static ListEx<DictionaryEx<string, PlugInEntry>> AllGroupMembers
        {
            get
            {
                using (new Lock(LockGroups, LockType.Reader, true))
                    return new ListEx<DictionaryEx<string, PlugInEntry>>(GroupsTable.Rows.Cast<DataRow>().SelectMany(Row => Row.ItemArray.OfType<DictionaryEx<string, PlugInEntry>>()));
            }
        }

        #endregion

        #region Initialization

        static GroupInfo()
        {
            GroupsTable = new DataTable("Groups");

            foreach (string Column in new[] { "Name", "PreviousName", "VirtualName", "Comment", "InternalNumber", "AlternativeNumber", "Source", "VirtualNumberPrefix", "CallingType" })
                GroupsTable.Columns.Add(Column, typeof(string)).DefaultValue = string.Empty;

            // "-1" stands for a group type that does not exist in the PBX.
            foreach (string Column in new[] { "ID", "IDLoggedOff", "IDSorted", "IDLogonControl", "IDSupervisor", "IDViewOnly", "IDViewRestricted" })
                GroupsTable.Columns.Add(Column, typeof(string)).DefaultValue = "-1";

            foreach (string Column in ListColumns)
                GroupsTable.Columns.Add(Column, typeof(ListEx<string>));

            foreach (string Column in DictionaryColumns)
                GroupsTable.Columns.Add(Column, typeof(DictionaryEx<string, PlugInEntry>));

            foreach (string Column in new[] { "CountGroupLoggedOn", "CountGroupLoggedOff", "CountGroupAvailable", "CountLoggedOn", "CountLoggedOff", "CountBusy", "CountAway", "CountDND",
                "CountPostProcessingManual", "CountPostProcessingPaused", "CountPostProcessingPickup", "CountPostProcessingOutgoing", "CountPostProcessingCallRouting", "CountPostProcessingAutoLogOff", "CountPostProcessingCustom", "CallingTimeout" })
                GroupsTable.Columns.Add(Column, typeof(int)).DefaultValue = 0;

            foreach (string Column in new[] { "IsSpecialGroupRequired", "IsAdministrationProfileGroup", "IsConferencingGroup", "IsEveryOneGroup", "IsVolatile", "IsVirtual", "IsLicensed", "IsPersistent", "IsDeleted", "IsInternal" })
                GroupsTable.Columns.Add(Column, typeof(bool)).DefaultValue = false;

            GroupsTable.Columns.Add("VirtualIdentifier", typeof(Guid)).DefaultValue = Guid.Empty;

            GroupsTable.PrimaryKey = new[] { GroupsTable.Columns["Name"] };

            // Every new row gets lists and dictionaries of its own, which the member casts and
            // LogOnUserToGroup rely on.
            GroupsTable.TableNewRow += (Sender, Args) =>
            {
                foreach (string Column in ListColumns)
                    Args.Row[Column] = new ListEx<string>();
                foreach (string Column in DictionaryColumns)
                    Args.Row[Column] = new DictionaryEx<string, PlugInEntry>();
            };
        }

        private static readonly string[] ListColumns =
        {
            "MembersLoggedOn", "MembersLoggedOff", "MembersSorted", "MembersSortedGlobal", "MembersLogonControl", "MembersSupervisor", "MembersViewOnly", "MembersViewRestricted",
            "MemberIDsLoggedOn", "MemberIDsLoggedOff", "MemberIDsSorted", "MemberIDsLogonControl", "MemberIDsSupervisor", "MemberIDsViewOnly", "MemberIDsViewRestricted",
            "InternalNumbers"
        };

        private static readonly string[] DictionaryColumns =
        {
            "VirtualMembersLoggedOn", "VirtualMembersLoggedOff", "VirtualMembersSorted", "VirtualMembersLogonControl", "VirtualMembersSupervisor", "VirtualMembersViewOnly", "VirtualMembersViewRestricted"
        };

        /// <summary>
        /// Starts the UpdateGroups worker on a background thread. Later calls do nothing.
        /// </summary>
        public static void Init()
        {
            Tracing.Default.EnterThreadEx(Level.Message, "QueueController::GroupInfo:Init");

            if ((UpdateGroupsThread.ThreadState & ThreadState.Unstarted) != 0)
                UpdateGroupsThread.Start();

            Tracing.Default.LeaveThreadEx(Level.Message, "QueueController::GroupInfo:Init");
        }

        /// <summary>
        /// Waits up to 10 seconds for the UpdateGroups worker to end; it ends once
        /// WaitHandlesExtensionMethods.ExitEvent is set.
        /// </summary>
        public static void Dispose()
        {
            if (UpdateGroupsThread.IsAlive)
                UpdateGroupsThread.Join(10000);
        }

        #endregion

        #region Names

        /// <summary>
        /// The group name of a group type: the base name, then "_" and the plug-in's identifier in
        /// "B" form for a plug-in other than the default one, then the type's ending as
        /// GetGroupType reads it (" (logged off)", " (sorted)", " (logon control)",
        /// " (supervisor)", " (view only)", " (view restricted)"; none for Normal, Special and
        /// SortedGlobal). "Sales" gives "Sales (logged off)" for LoggedOff.
        /// </summary>
        public static string GetGroupName(string VirtualGroupName, GroupType GroupType, PlugInEntry PlugIn = null)
        {
            string GroupName = PlugInEntry.IsNullOrDefault(PlugIn) ? VirtualGroupName : VirtualGroupName + "_" + PlugIn.Identifier.ToString("B");

            switch (GroupType)
            {
                case GroupType.LoggedOff: return GroupName + " (logged off)";
                case GroupType.Sorted: return GroupName + " (sorted)";
                case GroupType.LogonControl: return GroupName + " (logon control)";
                case GroupType.Supervisor: return GroupName + " (supervisor)";
                case GroupType.ViewOnly: return GroupName + " (view only)";
                case GroupType.ViewRestricted: return GroupName + " (view restricted)";
                default: return GroupName;
            }
        }

        /// <summary>
        /// The reverse of GetGroupName: the type's ending is removed, then the plug-in's
        /// "_{identifier}" ending; without a plug-in, any such ending.
        /// </summary>
        public static string GetGroupBaseName(string GroupName, PlugInEntry PlugIn = null)
        {
            GroupName = GroupName.Substring(0, GroupName.Length - GetGroupName(string.Empty, GetGroupType(GroupName)).Length);

            if (PlugInEntry.IsNullOrDefault(PlugIn))
                return Regex.Replace(GroupName, "_{[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}}$", string.Empty, RegexOptions.IgnoreCase);

            string Ending = "_" + PlugIn.Identifier.ToString("B");
            return GroupName.EndsWith(Ending, StringComparison.OrdinalIgnoreCase) ? GroupName.Substring(0, GroupName.Length - Ending.Length) : GroupName;
        }

        #endregion

        #region Groups

        /// <summary>
        /// Finds the row of a group by its base name, for the given plug-in. The caller holds
        /// LockGroups.
        /// </summary>
        static bool TryGetGroup(string VirtualGroupName, out DataRow Group, PlugInEntry PlugIn = null)
        {
            Group = GroupsTable.Rows.Find(GetGroupName(VirtualGroupName, GroupType.Normal, PlugIn));

            return Group != null;
        }

        /// <summary>
        /// Removes a group from GroupsTable and the name, ID and number maps; the PBX is not
        /// touched. Pass Lock = false only when the caller already holds LockGroups as a writer.
        /// It returns OK, NotFound when there is no such group, or NotOK if anything threw.
        /// </summary>
        public static RESULT DeleteGroup(string VirtualGroupName, bool Lock = true, PlugInEntry PlugIn = null)
        {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::GroupInfo:DeleteGroup");
            Tracing.Default.LogMessage("QueueController::GroupInfo:DeleteGroup:GroupName:{0} PlugIn:{1}", VirtualGroupName, PlugIn);

            RESULT Result = RESULT.NotOK;

            try
            {
                using (new Lock(LockGroups, LockType.Writer, Lock))
                {
                    if (TryGetGroup(VirtualGroupName, out DataRow Group, PlugIn))
                    {
                        string Name = (string)Group["Name"];

                        // Each group type's name keys the ID and plug-in maps (SetGroupProperty,
                        // case ID).
                        foreach (GroupType Type in new[] { GroupType.Normal, GroupType.LoggedOff, GroupType.Sorted, GroupType.LogonControl, GroupType.Supervisor, GroupType.ViewOnly, GroupType.ViewRestricted })
                        {
                            if (GroupNameToGroupID.TryRemove(GetGroupName(Name, Type), out string ID))
                                GroupIDToGroupName.TryRemove(ID, out _);

                            GroupNameToPlugIn.TryRemove(GetGroupName(Name, Type), out _);
                        }

                        if (GroupNameToGroupInternalNumber.TryRemove(Name, out string InternalNumber))
                            GroupInternalNumberToGroupName.TryRemove(InternalNumber, out _);

                        if (GroupNameToGroupAlternativeNumber.TryRemove(Name, out string AlternativeNumber))
                            GroupAlternativeNumberToGroupName.TryRemove(AlternativeNumber, out _);

                        GroupNameToGroupInternalNumbers.TryRemove(Name, out _);

                        Group.Delete();
                        GroupsTable.AcceptChanges();

                        Result = RESULT.OK;
                    }
                    else
                    {
                        Tracing.Default.LogMessage("QueueController::GroupInfo:DeleteGroup:Group not found");

                        Result = RESULT.NotFound;
                    }
                }
            }
            catch (Exception Exception)
            {
                Tracing.Default.TryLogException("QueueController::GroupInfo:DeleteGroup", Exception);
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::GroupInfo:DeleteGroup");
            }

            return Result;
        }

        /// <summary>
        /// Returns one row that holds the column names of what GetGroups returns for the same
        /// arguments. AltTableName only changes the table name.
        /// </summary>
        public static DataTable GetHeaders(string FilterExpression = "", string FilterColumns = "", string SortExpression = "", bool AltTableName = false)
        {
            DataTable GroupHeaders = new DataTable(AltTableName ? "GroupHeaders" : "Groups");
            DataTable GroupsView = GetGroups(FilterExpression, FilterColumns, SortExpression);
            DataRow GroupHeaderRow = GroupHeaders.NewRow();

            foreach (DataColumn Column in GroupsView.Columns)
            {
                GroupHeaders.Columns.Add(Column.ColumnName, typeof(string));
                GroupHeaderRow[Column.ColumnName] = Column.ColumnName;
            }

            GroupHeaders.Rows.Add(GroupHeaderRow);

            return GroupHeaders;
        }

        #endregion

        #region Membership

        /// <summary>
        /// Queues a change for UpdateGroups and wakes it. Priority changes (those of users and
        /// plug-ins) are carried out before the queued normal ones; a change equal to one already
        /// queued is dropped.
        /// </summary>
        public static void Groups_Changed(MembershipEventArgs e, bool Priority = false)
        {
            Tracing.Default.EnterThreadEx(Level.Verbose, "QueueController::GroupInfo:GroupsChanged");
            Tracing.Default.LogObject(Level.Message, "QueueController::GroupInfo:GroupsChanged:Change event received, enqueuing change event", e);

            if (Priority)
                UpdatePriorityGroupsExecutionQueue.Enqueue(e, true);
            else
                UpdateGroupsExecutionQueue.Enqueue(e, true);

            Globals.UpdateGroupsThreadEvent.Set();

            Tracing.Default.LeaveThreadEx(Level.Verbose, "QueueController::GroupInfo:GroupsChanged");
        }

        /// <summary>
        /// Logging a user off a group, in GroupsTable only (the counterpart of LogOnUserToGroup).
        /// A type-qualified group name removes the user from that type's lists; a Normal name
        /// moves the user from the logged on to the logged off lists and keeps it in the sorted
        /// ones.
        /// </summary>
        public static void LogOffUserFromGroup(string VirtualGroupName, string VirtualUserName, bool Lock = true, PlugInEntry PlugIn = null)
        {
            Tracing.Default.EnterThreadEx(Level.Verbose, "QueueController::GroupInfo:LogOffUserFromGroup");
            Tracing.Default.LogMessage("QueueController::GroupInfo:LogOffUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2}", VirtualGroupName, VirtualUserName, PlugIn);
            try
            {
                if (UserInfo.TryGetUserIDFromUserName(VirtualUserName, out string UserID, PlugIn) == false)
                {
                    Tracing.Default.LogString(Level.Message, "QueueController::GroupInfo:LogOffUserFromGroup:User not found", VirtualUserName);
                    return;
                }
                using (new Lock(LockGroups, LockType.UpgradableReader, Lock))
                {
                    GroupType GroupType = GetGroupType(VirtualGroupName);
                    VirtualGroupName = GetGroupBaseName(VirtualGroupName);
                    if (TryGetGroup(VirtualGroupName, out DataRow Group, PlugIn))
                    {
                        VirtualUserName = UserInfo.GetUserName(VirtualUserName, PlugIn);
                        using (new Lock(LockGroups, LockType.Writer, Lock))
                        {
                            if (GroupType != GroupType.Normal)
                            {
                                ((ListEx<string>)Group["Members" + GroupType]).Remove(VirtualUserName);
                                ((DictionaryEx<string, PlugInEntry>)Group["VirtualMembers" + GroupType]).Remove(VirtualUserName);
                                ((ListEx<string>)Group["MemberIDs" + GroupType]).Remove(UserID);
                            }
                            else
                            {
                                if (((ListEx<string>)Group["MembersLoggedOff"]).Contains(VirtualUserName) == false)
                                    ((ListEx<string>)Group["MembersLoggedOff"]).Add(VirtualUserName);
                                if (((DictionaryEx<string, PlugInEntry>)Group["VirtualMembersLoggedOff"]).ContainsKey(VirtualUserName) == false)
                                    ((DictionaryEx<string, PlugInEntry>)Group["VirtualMembersLoggedOff"]).Add(VirtualUserName, PlugIn);
                                if (((ListEx<string>)Group["MemberIDsLoggedOff"]).Contains(UserID) == false)
                                    ((ListEx<string>)Group["MemberIDsLoggedOff"]).Add(UserID);
                                if (((ListEx<string>)Group["MembersSorted"]).Contains(VirtualUserName) == false)
                                    ((ListEx<string>)Group["MembersSorted"]).Add(VirtualUserName);
                                if (((DictionaryEx<string, PlugInEntry>)Group["VirtualMembersSorted"]).ContainsKey(VirtualUserName) == false)
                                    ((DictionaryEx<string, PlugInEntry>)Group["VirtualMembersSorted"]).Add(VirtualUserName, PlugIn);
                                if (((ListEx<string>)Group["MemberIDsSorted"]).Contains(UserID) == false)
                                    ((ListEx<string>)Group["MemberIDsSorted"]).Add(UserID);
                                ((ListEx<string>)Group["MembersLoggedOn"]).Remove(VirtualUserName);
                                ((DictionaryEx<string, PlugInEntry>)Group["VirtualMembersLoggedOn"]).Remove(VirtualUserName);
                                ((ListEx<string>)Group["MemberIDsLoggedOn"]).Remove(UserID);
                                Group["CountGroupLoggedOn"] = ((ListEx<string>)Group["MembersLoggedOn"]).Count;
                                Group["CountGroupLoggedOff"] = ((ListEx<string>)Group["MembersLoggedOff"]).Count;
                            }
                        }
                    }
                    else
                        Tracing.Default.LogDataTable(Level.Message, "QueueController::GroupInfo:LogOffUserFromGroup:Group not found", GroupsTable);
                }
            }
            catch (Exception Error)
            {
                Tracing.Default.TryLogException("QueueController::GroupInfo:LogOffUserFromGroup", Error);
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Verbose, "QueueController::GroupInfo:LogOffUserFromGroup");
            }
        }

        /// <summary>
        /// Removing a user from a group, in GroupsTable only (a plug-in reports that its PBX
        /// dropped the membership). A type-qualified group name removes the user from that type's
        /// lists; a Normal name from the logged on, logged off and sorted lists.
        /// </summary>
        public static void RemoveUserFromGroup(string VirtualGroupName, string VirtualUserName, bool Lock = true, PlugInEntry PlugIn = null)
        {
            Tracing.Default.EnterThreadEx(Level.Verbose, "QueueController::GroupInfo:RemoveUserFromGroup");
            Tracing.Default.LogMessage("QueueController::GroupInfo:RemoveUserFromGroup:GroupName:{0} UserName:{1} PlugIn:{2}", VirtualGroupName, VirtualUserName, PlugIn);
            try
            {
                UserInfo.TryGetUserIDFromUserName(VirtualUserName, out string UserID, PlugIn);
                using (new Lock(LockGroups, LockType.Writer, Lock))
                {
                    GroupType GroupType = GetGroupType(VirtualGroupName);
                    VirtualGroupName = GetGroupBaseName(VirtualGroupName);
                    if (TryGetGroup(VirtualGroupName, out DataRow Group, PlugIn))
                    {
                        VirtualUserName = UserInfo.GetUserName(VirtualUserName, PlugIn);
                        foreach (string Type in GroupType != GroupType.Normal ? new[] { GroupType.ToString() } : new[] { "LoggedOn", "LoggedOff", "Sorted" })
                        {
                            ((ListEx<string>)Group["Members" + Type]).Remove(VirtualUserName);
                            ((DictionaryEx<string, PlugInEntry>)Group["VirtualMembers" + Type]).Remove(VirtualUserName);
                            ((ListEx<string>)Group["MemberIDs" + Type]).Remove(UserID);
                        }
                        if (GroupType == GroupType.Normal)
                            ((ListEx<string>)Group["MembersSortedGlobal"]).Remove(VirtualUserName);
                        Group["CountGroupLoggedOn"] = ((ListEx<string>)Group["MembersLoggedOn"]).Count;
                        Group["CountGroupLoggedOff"] = ((ListEx<string>)Group["MembersLoggedOff"]).Count;
                    }
                    else
                        Tracing.Default.LogDataTable(Level.Message, "QueueController::GroupInfo:RemoveUserFromGroup:Group not found", GroupsTable);
                }
            }
            catch (Exception Error)
            {
                Tracing.Default.TryLogException("QueueController::GroupInfo:RemoveUserFromGroup", Error);
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Verbose, "QueueController::GroupInfo:RemoveUserFromGroup");
            }
        }

        #endregion
    }
}
