/*
 * Reads and updates the in-memory group table GroupsTable. It answers property lookups per group
 * type, runs filtered and cached table queries, resolves members, IDs and numbers, and logs a user
 * onto a group. GetGroupPropertyInternal merges the per-plugin copies of a group's row by reading,
 * from each copy, the column that matches the requested group type. The TryGet... member wrappers
 * call TryGetGroupProperty while holding LockGroups as a reader. GetGroups caches each filter,
 * column and sort combination in GroupsCache for Globals.RefreshPageTimeout seconds.
 * LogOnUserToGroup takes an upgradable reader lock, then a writer lock, and edits the member
 * collections stored inside the row in place.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SharedExtensions;
using PriviTro.ExternalDevicesInterop;
using Trace;

namespace PriviTro
{
    public static partial class GroupInfo
    {
        /// <summary>
        /// The properties of the group, such as name and user name, are only valid from the group data that are given with this class <see cref="SWConfigDataClientLib.Proxies.Groups"/>
        /// </summary>
        private static object GetGroupPropertyInternal(DataRow Group, PlugInInterface.Enums.GroupType GroupType, string PropertyName, object DefaultValue, out bool Mixed, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // Return starts as null, so a property with no matching branch comes back as null, not
            // DefaultValue. An example is "ID" with a group type that has no ID column listed,
            // such as SortedGlobal. Only DBNull is swapped for DefaultValue at the end.
            object Return = null;
            // CountGroup holds the size of the merged result after the previous plugin, so each
            // loop can tell whether the current plugin added entries on top of an earlier one's.
            int CountGroup = 0;
            // Mixed is an out parameter and must be set on every path. It can only become true in
            // the merging cases Members, VirtualMembers and MemberIDs.
            Mixed = false;
            // The virtual name is read once from the row passed in, because the loops below
            // overwrite Group with each plugin's row and need this name to find it.
            string GroupName = (string)Group["VirtualName"];

            switch (PropertyName)
            {
                // Each group type maps to its own ID column in the same row; for example,
                // Supervisor reads IDSupervisor.
                case "ID":
                    if (GroupType == PlugInInterface.Enums.GroupType.Normal)
                        Return = Group["ID"];
                    else if (GroupType == PlugInInterface.Enums.GroupType.LoggedOff)
                        Return = Group["IDLoggedOff"];
                    else if (GroupType == PlugInInterface.Enums.GroupType.Sorted)
                        Return = Group["IDSorted"];
                    else if (GroupType == PlugInInterface.Enums.GroupType.LogonControl)
                        Return = Group["IDLogonControl"];
                    else if (GroupType == PlugInInterface.Enums.GroupType.Supervisor)
                        Return = Group["IDSupervisor"];
                    else if (GroupType == PlugInInterface.Enums.GroupType.ViewOnly)
                        Return = Group["IDViewOnly"];
                    else if (GroupType == PlugInInterface.Enums.GroupType.ViewRestricted)
                        Return = Group["IDViewRestricted"];
                    break;
                case "Name":
                    Return = Group["Name"];
                    break;
                // Members, VirtualMembers and MemberIDs each copy the matching column from every
                // PBX plugin's row into one new collection, so the collections stored in the rows
                // are not returned themselves.
                case "Members":
                    Return = new ListEx<string>();
                    // SortedGlobal reads only the passed row and does no per-plugin merge. If its
                    // column is DBNull the loop runs instead, but no branch there matches
                    // SortedGlobal, so the result is an empty list.
                    if (GroupType == PlugInInterface.Enums.GroupType.SortedGlobal && Group["MembersSortedGlobal"] != DBNull.Value)
                        ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersSortedGlobal"]));
                    else
                        foreach (var Entry in PlugInInfo.GetAllPbxPlugIns(PlugIn))
                        {
                            // For a default plugin entry the && stops before TryGetGroup, so Group
                            // keeps the row it already holds: the passed row, or the one fetched
                            // for an earlier plugin. For any other plugin the group's own row is
                            // fetched by name, and the plugin is skipped when it has none.
                            if (PlugInInterface.Definitions.PlugInEntry.IsDefault(Entry.Value) == false && (TryGetGroup(GroupName, out Group, Entry.Value) == false))
                                continue;
                            if ((GroupType == PlugInInterface.Enums.GroupType.Normal) && (Group["MembersLoggedOn"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersLoggedOn"]));
                            else if ((GroupType == PlugInInterface.Enums.GroupType.LoggedOff) && (Group["MembersLoggedOff"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersLoggedOff"]));
                            else if ((GroupType == PlugInInterface.Enums.GroupType.Sorted) && (Group["MembersSorted"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersSorted"]));
                            else if ((GroupType == PlugInInterface.Enums.GroupType.LogonControl) && (Group["MembersLogonControl"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersLogonControl"]));
                            else if ((GroupType == PlugInInterface.Enums.GroupType.Supervisor) && (Group["MembersSupervisor"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersSupervisor"]));
                            else if ((GroupType == PlugInInterface.Enums.GroupType.ViewOnly) && (Group["MembersViewOnly"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersViewOnly"]));
                            else if ((GroupType == PlugInInterface.Enums.GroupType.ViewRestricted) && (Group["MembersViewRestricted"] != DBNull.Value))
                                ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MembersViewRestricted"]));
                            // && binds tighter than ||, so Mixed turns true once a plugin adds
                            // entries after an earlier plugin already added some. Example: plugin
                            // A adds 3 (CountGroup is 0, so no change, then CountGroup becomes 3).
                            // Plugin B adds 2: 5 - 3 > 0 and 3 > 0, so Mixed is true.
                            Mixed = Mixed == true || ((ListEx<string>)Return).Count - CountGroup > 0 && CountGroup > 0;
                            CountGroup = ((ListEx<string>)Return).Count;
                        }
                    break;
                case "VirtualMembers":
                    Return = new DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>();
                    foreach (var Entry in PlugInInfo.GetAllPbxPlugIns(PlugIn))
                    {
                        // Same per-plugin row selection as for Members. Here the entries are keyed
                        // by user name, with the plugin entry as the value.
                        if (PlugInInterface.Definitions.PlugInEntry.IsDefault(Entry.Value) == false && TryGetGroup(GroupName, out Group, Entry.Value) == false)
                            continue;
                        if ((GroupType == PlugInInterface.Enums.GroupType.Normal) && (Group["VirtualMembersLoggedOn"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersLoggedOn"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.LoggedOff) && (Group["VirtualMembersLoggedOff"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersLoggedOff"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.Sorted) && (Group["VirtualMembersSorted"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersSorted"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.LogonControl) && (Group["VirtualMembersLogonControl"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersLogonControl"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.Supervisor) && (Group["VirtualMembersSupervisor"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersSupervisor"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.ViewOnly) && (Group["VirtualMembersViewOnly"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersViewOnly"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.ViewRestricted) && (Group["VirtualMembersViewRestricted"] != DBNull.Value))
                            ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).AddRange(((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersViewRestricted"]));
                        // Mixed is derived as for Members, from the dictionary's Count before and
                        // after this plugin's AddRange.
                        Mixed = Mixed || ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).Count - CountGroup > 0 && CountGroup > 0;
                        CountGroup = ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Return).Count;
                    }
                    break;
                // MemberIDs merges the ID lists the same way. These columns hold user IDs, which
                // LogOnUserToGroup stores alongside the names.
                case "MemberIDs":
                    Return = new ListEx<string>();
                    foreach (var Entry in PlugInInfo.GetAllPbxPlugIns(PlugIn))
                    {
                        if (PlugInInterface.Definitions.PlugInEntry.IsDefault(Entry.Value) == false && (TryGetGroup(GroupName, out Group, Entry.Value) == false))
                            continue;
                        if ((GroupType == PlugInInterface.Enums.GroupType.Normal) && (Group["MemberIDsLoggedOn"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsLoggedOn"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.LoggedOff) && (Group["MemberIDsLoggedOff"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsLoggedOff"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.Sorted) && (Group["MemberIDsSorted"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsSorted"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.LogonControl) && (Group["MemberIDsLogonControl"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsLogonControl"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.Supervisor) && (Group["MemberIDsSupervisor"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsSupervisor"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.ViewOnly) && (Group["MemberIDsViewOnly"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsViewOnly"]));
                        else if ((GroupType == PlugInInterface.Enums.GroupType.ViewRestricted) && (Group["MemberIDsViewRestricted"] != DBNull.Value))
                            ((ListEx<string>)Return).AddRange(((ListEx<string>)Group["MemberIDsViewRestricted"]));
                        Mixed = Mixed == true || ((ListEx<string>)Return).Count - CountGroup > 0 && CountGroup > 0;
                        CountGroup = ((ListEx<string>)Return).Count;
                    }
                    break;
                // CountGroup sums the stored counts over the plugins, only for Normal
                // (CountGroupLoggedOn) and LoggedOff (CountGroupLoggedOff); any other group type
                // yields 0. The (int) casts require those columns to hold ints, and Mixed is left
                // false here.
                case "CountGroup":
                    int Count = 0;
                    foreach (var Entry in PlugInInfo.GetAllPbxPlugIns(PlugIn))
                        if (PlugInInterface.Definitions.PlugInEntry.IsDefault(Entry.Value) == false && (TryGetGroup(GroupName, out Group, Entry.Value) == false))
                            continue;
                        else if (GroupType == PlugInInterface.Enums.GroupType.Normal)
                            Count += (int)Group["CountGroupLoggedOn"];
                        else
                            if (GroupType == PlugInInterface.Enums.GroupType.LoggedOff)
                            Count += (int)Group["CountGroupLoggedOff"];
                    Return = Count;
                    break;
                default:
                    // Any other property name is read straight from the passed row if GroupsTable
                    // has a column of that name; otherwise DefaultValue is returned.
                    if (GroupsTable.Columns.Contains(PropertyName))
                        Return = Group[PropertyName];
                    else
                        Return = DefaultValue;
                    break;
            }
            // DBNull from any branch, including a stored DBNull in a plain column, is replaced by
            // DefaultValue.
            return (Return == DBNull.Value) ? DefaultValue : Return;
        }
        /// <summary>
        /// Returns a datatable with group information
        /// </summary>
        /// <param name="FilterExpression"></param>
        /// <param name="FilterColumns"></param>
        /// <param name="SortExpression"></param>
        /// <returns></returns>
        public static DataTable GetGroups(string FilterExpression = "", string FilterColumns = "", string SortExpression = "")
        {
            // Entry and the LeaveThreadEx in finally bracket the call for tracing, and finally
            // also runs on the early return below, so the pair stays matched.
            Trace.Tracing.Default.EnterThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::GroupInfo:GetGroups");
            Trace.Tracing.Default.LogVerbose("QueueController::GroupInfo:GetGroups:Filter:{0} Columns:{1} Sorter:{2}", FilterExpression, FilterColumns, SortExpression);
            DataTable ReturnTable = null;
            bool Cached = true;
            try
            {
                // Before initialization, returns a clone of GroupsTable: the same columns and no
                // rows.
                if (CDSInfo.IsInitialized == false)
                {
                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:GetGroups:Swyx lib manager not initialized, exit function");
                    return GroupsTable.Clone();
                }
                // The cache key is the hash code of the three arguments joined into one string,
                // formatted with the invariant culture.
                string HashString = (FilterExpression + FilterColumns + SortExpression).GetHashCode().ToString(System.Globalization.CultureInfo.InvariantCulture);
                // A cache hit skips both the lock and the query; Cached stays true so the trace
                // marks the result as cached.
                ReturnTable = (DataTable)GroupsCache.Get(HashString);
                if (ReturnTable == null)
                {
                    string fNewFilter = FilterExpression;
                    // An empty sort expression becomes "Name ASC", so uncached results come back
                    // ordered by name unless the caller sorts otherwise.
                    string fNewSortExpr = (SortExpression == string.Empty) ? "Name ASC" : SortExpression;
                    // Cached only changes the label written to the trace in finally.
                    Cached = false;
                    // Rows are selected while holding LockGroups as a reader, the same lock
                    // LogOnUserToGroup takes as a writer before it edits the rows.
                    using (new Lock(LockGroups, LockType.Reader, true))
                        ReturnTable = Extensions.ExtensionMethodsEx.ToDataTable(GroupsTable.Select(fNewFilter, fNewSortExpr), GroupsTable);
                    // FilterColumns lists column names separated by '|' or ','. Empty pieces are
                    // dropped, and ToTable(false, ...) keeps every row, including duplicates, with
                    // only those columns. Example: "Name|ID," keeps Name and ID.
                    if (string.IsNullOrEmpty(FilterColumns) == false)
                        ReturnTable = new DataView(ReturnTable).ToTable(false, FilterColumns.Split(new[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries));
                    // The finished table is cached under the key until Globals.RefreshPageTimeout
                    // seconds from now, so repeated calls with the same arguments in that window
                    // read from the cache.
                    GroupsCache.Add(HashString, ReturnTable, DateTime.Now.AddSeconds(Globals.RefreshPageTimeout));
                }
            }
            catch (EvaluateException Error)
            {
                // An EvaluateException from Select, raised for an expression that cannot be
                // evaluated, is logged as a message rather than as an exception. Neither handler
                // rethrows.
                Trace.Tracing.Default.LogText(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:GetGroups:Error getting information from table", Error.Message);
            }
            catch (Exception Error)
            {
                // Any other failure is logged as an exception and the method still returns a
                // table.
                Trace.Tracing.Default.TryLogException("QueueController::GroupInfo:GetGroups", Error);
            }
            finally
            {
                // If the column step fails after the select, ReturnTable still holds the
                // unfiltered, uncached table, and that table is logged and returned.
                if (ReturnTable != null)
                    Trace.Tracing.Default.LogDataTable(Gurock.SmartInspect.Level.Verbose, "QueueController::GroupInfo:GetGroups:Groups" + (Cached ? " (cached)" : ""), ReturnTable);
                Trace.Tracing.Default.LeaveThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::GroupInfo:GetGroups");
            }
            // ReturnTable is null only when no table was produced; callers then get an empty clone
            // of the schema instead of null.
            return ReturnTable ?? GroupsTable.Clone();
        }
        /// <summary>
        /// Fills the userlist with the users matching the name or number
        /// </summary>
        /// <param name="NameNumber">The username or the users number to search</param>
        /// <param name="Userlist">The userlist to fill</param>
        /// <param name="State">Filter for the logon state</param>
        /// <returns>The number of entries in the userlist</returns>
        public static int GetGroupMembers(string NameNumber, ListEx<string> Userlist, LogonState State = LogonState.Unknown)
        {
            // Each logon state becomes a row filter for UserInfo.GetUsers, with NameNumber matched
            // as a number. Every filter also requires a non-empty InternalNumber.
            DataTable ReturnTable;
            switch (State)
            {
                case LogonState.LoggedOn:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "State > 1" + " And InternalNumber <> ''");
                    break;
                case LogonState.Free:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "State = 2" + " And InternalNumber <> ''");
                    break;
                case LogonState.Busy:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "State > 2" + " And InternalNumber <> ''");
                    break;
                case LogonState.Away:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "State = 6" + " And InternalNumber <> ''");
                    break;
                case LogonState.DoNotDisturb:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "State = 7" + " And InternalNumber <> ''");
                    break;
                // Available is the Free condition (State = 2) plus IsPostProcessing = false.
                case LogonState.Available:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "State = 2 And IsPostProcessing = false" + " And InternalNumber <> ''");
                    break;
                // Unknown, or any state without its own case, only requires the internal number.
                default:
                    ReturnTable = UserInfo.GetUsers(NameNumber, PlugInInterface.Enums.FilterType.Number, string.Empty, "InternalNumber <> ''");
                    break;
            }
            // Numeric input adds internal numbers and other input adds user names. Userlist is
            // appended to, not cleared, so the returned Count includes any entries it held before
            // the call.
            foreach (DataRow User in ReturnTable.Rows)
                Userlist.Add(NameNumber.IsNumeric() ? (string)User["InternalNumber"] : (string)User["Name"]);
            return Userlist.Count;
        }
        /// <summary>
        /// Passes 2000 as the Timeout to the overload below.
        /// </summary>
        public static bool TryGetGroupMembersFromGroupName(string VirtualGroupName, out DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry> GroupMembers, bool Lock = true, PlugInInterface.Definitions.PlugInEntry PlugIn = null) =>
            TryGetGroupMembersFromGroupName(VirtualGroupName, out GroupMembers, 2000, Lock, PlugIn);
        public static bool TryGetGroupMembersFromGroupName(string VirtualGroupName, out DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry> GroupMembers, int Timeout, bool Lock = true, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // The whole lookup runs inside a reader lock on LockGroups, with Timeout and the Lock
            // flag handed to the lock helper.
            using (new Lock(LockGroups, LockType.Reader, Timeout, Lock))
            {
                bool fReturn = true;
                // "All" is not looked up as a group. It yields every user name with its plugin
                // entry, and fReturn stays true.
                if (VirtualGroupName == "All")
                    GroupMembers = new DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>(UserInfo.GetAllUserNamesAndPlugIns());
                else
                {
                    fReturn = TryGetGroupProperty(VirtualGroupName, "VirtualMembers", out object Members, false, PlugIn);
                    // On failure GroupMembers is an empty dictionary rather than null, and false
                    // is returned.
                    GroupMembers = fReturn ? (DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Members : new DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>();
                }
                return fReturn;
            }
        }
        /// <summary>
        /// Gets a list of the group member SWYX ids
        /// </summary>
        /// <param name="VirtualGroupName">The group name</param>
        /// <param name="GroupMemberIDs">The member ids</param>
        public static bool TryGetGroupMemberIDsFromGroupName(string VirtualGroupName, out ListEx<string> GroupMemberIDs, bool Lock = true, PlugInInterface.Definitions.PlugInEntry PlugIn = null) =>
            TryGetGroupMemberIDsFromGroupName(VirtualGroupName, out GroupMemberIDs, 2000, Lock, PlugIn);
        public static bool TryGetGroupMemberIDsFromGroupName(string VirtualGroupName, out ListEx<string> GroupMemberIDs, int Timeout, bool Lock = true, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            using (new Lock(LockGroups, LockType.Reader, Timeout, Lock))
            {
                // Unlike the members lookup, "All" has no special case here and goes through
                // TryGetGroupProperty like any name.
                bool fReturn = TryGetGroupProperty(VirtualGroupName, "MemberIDs", out object MemberIDs, false, PlugIn);
                // On failure GroupMemberIDs is an empty list rather than null.
                GroupMemberIDs = fReturn ? (ListEx<string>)MemberIDs : new ListEx<string>();
                return fReturn;
            }
        }
        /// <summary>
        /// Plain dictionary lookup in GroupIDToGroupName, without taking LockGroups.
        /// </summary>
        public static bool TryGetGroupNameFromGroupID(string GroupID, out string GroupName) => GroupIDToGroupName.TryGetValue(GroupID, out GroupName);
        /// <summary>
        /// The number is passed through NumberInfo.GetNumber for the given plugin before it is used
        /// as the key in GroupInternalNumberToGroupName.
        /// </summary>
        public static bool TryGetGroupNameFromGroupNumber(string GroupNumber, out string GroupName, PlugInInterface.Definitions.PlugInEntry PlugIn = null) => GroupInternalNumberToGroupName.TryGetValue(NumberInfo.GetNumber(GroupNumber, PlugIn, false), out GroupName);
        public static bool TryGetGroupNumberFromGroupName(string VirtualGroupName, out string InternalNumber, out string AlternativeNumber, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // The virtual name is turned into its Normal group name for the plugin, and that name
            // is the key for both number lookups.
            bool fFoundInternal = GroupNameToGroupInternalNumber.TryGetValue(GetGroupName(VirtualGroupName, PlugInInterface.Enums.GroupType.Normal, PlugIn), out InternalNumber);
            bool fFoundAlternative = GroupNameToGroupAlternativeNumber.TryGetValue(GetGroupName(VirtualGroupName, PlugInInterface.Enums.GroupType.Normal, PlugIn), out AlternativeNumber);
            // The non-short-circuit & makes both lookups run, so both out values are set, and true
            // comes back only when both numbers are found. Example: internal found but alternative
            // missing returns false, yet InternalNumber still holds the found number.
            return fFoundInternal & fFoundAlternative;
        }
        /// <summary>
        /// Return a list of all Virtual Group Names
        /// </summary>
        /// <returns></returns>
        public static ListEx<string> GetAllGroupNames()
        {
            // Copies the current keys of GroupNameToGroupID into a new list, so later changes to
            // the map do not alter it.
            return new ListEx<string>(GroupNameToGroupID.Keys);
        }
        public static ListEx<string> GetAllSupervisors()
        {
            // Rows whose IDSupervisor is "-1" and the everyone group are skipped. The
            // MembersSupervisor lists of the remaining rows are flattened into one list with
            // duplicates removed.
            using (new Lock(LockGroups, LockType.Reader, true))
                return new ListEx<string>(GroupsTable.Rows.Cast<DataRow>().Where(Entry => (string)Entry["IDSupervisor"] != "-1" && (bool)Entry["IsEveryOneGroup"] == false).SelectMany(Entry => (ListEx<string>)Entry["MembersSupervisor"]).Distinct());
        }
        public static ListEx<string> GetAllAgents()
        {
            // Same pattern as GetAllSupervisors, using IDSorted and MembersSorted.
            using (new Lock(LockGroups, LockType.Reader, true))
                return new ListEx<string>(GroupsTable.Rows.Cast<DataRow>().Where(Entry => (string)Entry["IDSorted"] != "-1" && (bool)Entry["IsEveryOneGroup"] == false).SelectMany(Entry => (ListEx<string>)Entry["MembersSorted"]).Distinct());
        }
        public static ListEx<string> GetAllViewers()
        {
            // Same pattern as GetAllSupervisors, using IDViewOnly and MembersViewOnly.
            using (new Lock(LockGroups, LockType.Reader, true))
                return new ListEx<string>(GroupsTable.Rows.Cast<DataRow>().Where(Entry => (string)Entry["IDViewOnly"] != "-1" && (bool)Entry["IsEveryOneGroup"] == false).SelectMany(Entry => (ListEx<string>)Entry["MembersViewOnly"]).Distinct());
        }
        /// <summary>
        /// Logging a user on a group
        /// </summary>
        /// <param name="VirtualGroupName">Group name</param>
        /// <param name="VirtualUserName">User name</param>
        /// <param name="PlugIn">The device for which to logon the user</param>
        public static void LogOnUserToGroup(string VirtualGroupName, string VirtualUserName, bool Lock = true, PlugInInterface.Definitions.PlugInEntry PlugIn = null)
        {
            // Tracing is bracketed like GetGroups; the finally also covers the early return when
            // the user is unknown.
            Trace.Tracing.Default.EnterThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::GroupInfo:LogonUserToGroup");
            Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:LogonUserToGroup:GroupName:{0} UserName:{1} PlugIn:{2}", VirtualGroupName, VirtualUserName, PlugIn);
            try
            {
                // The user must resolve to an ID for this plugin first; otherwise the method logs
                // and returns without touching any group.
                if (UserInfo.TryGetUserIDFromUserName(VirtualUserName, out string UserID, PlugIn) == false)
                {
                    Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:LogonUserToGroup:User not found", VirtualUserName);
                    return;
                }
                // An upgradable reader lock covers the lookup, and the writer lock is taken inside
                // it only when the group is found.
                using (new Lock(LockGroups, LockType.UpgradableReader, Lock))
                {
                    // The group type is read from the full name before the name is reduced to its
                    // base name, which is what TryGetGroup is called with.
                    PlugInInterface.Enums.GroupType GroupType = GetGroupType(VirtualGroupName);
                    VirtualGroupName = GetGroupBaseName(VirtualGroupName);
                    if (TryGetGroup(VirtualGroupName, out DataRow Group, PlugIn))
                    {
                        // The user name is resolved through UserInfo.GetUserName for the plugin
                        // before it is stored or compared.
                        VirtualUserName = UserInfo.GetUserName(VirtualUserName, PlugIn);
                        using (new Lock(LockGroups, LockType.Writer, Lock))
                        {
                            // For a non-Normal type the column names are built from the enum name
                            // with spaces removed; for example, Supervisor gives
                            // MembersSupervisor, VirtualMembersSupervisor and MemberIDsSupervisor.
                            // Only those three collections change, and no counts are updated.
                            if (GroupType != PlugInInterface.Enums.GroupType.Normal)
                            {
                                // Each add is guarded by a Contains or ContainsKey check, so
                                // logging on a user who is already listed adds no duplicate.
                                if (((ListEx<string>)Group["Members" + GroupType.ToString().Replace(" ", string.Empty)]).Contains(VirtualUserName) == false)
                                    ((ListEx<string>)Group["Members" + GroupType.ToString().Replace(" ", string.Empty)]).Add(VirtualUserName);
                                if (((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembers" + GroupType.ToString().Replace(" ", string.Empty)]).ContainsKey(VirtualUserName) == false)
                                    ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembers" + GroupType.ToString().Replace(" ", string.Empty)]).Add(VirtualUserName, PlugIn);
                                if (((ListEx<string>)Group["MemberIDs" + GroupType.ToString().Replace(" ", string.Empty)]).Contains(UserID) == false)
                                    ((ListEx<string>)Group["MemberIDs" + GroupType.ToString().Replace(" ", string.Empty)]).Add(UserID);
                            }
                            else
                            {
                                // A Normal logon adds the user to both the LoggedOn and the Sorted
                                // collections and removes them from the LoggedOff ones, editing
                                // the collections held in the row in place.
                                if (((ListEx<string>)Group["MembersLoggedOn"]).Contains(VirtualUserName) == false)
                                    ((ListEx<string>)Group["MembersLoggedOn"]).Add(VirtualUserName);
                                if (((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersLoggedOn"]).ContainsKey(VirtualUserName) == false)
                                    ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersLoggedOn"]).Add(VirtualUserName, PlugIn);
                                if (((ListEx<string>)Group["MemberIDsLoggedOn"]).Contains(UserID) == false)
                                    ((ListEx<string>)Group["MemberIDsLoggedOn"]).Add(UserID);
                                if (((ListEx<string>)Group["MembersSorted"]).Contains(VirtualUserName) == false)
                                    ((ListEx<string>)Group["MembersSorted"]).Add(VirtualUserName);
                                if (((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersSorted"]).ContainsKey(VirtualUserName) == false)
                                    ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersSorted"]).Add(VirtualUserName, PlugIn);
                                if (((ListEx<string>)Group["MemberIDsSorted"]).Contains(UserID) == false)
                                    ((ListEx<string>)Group["MemberIDsSorted"]).Add(UserID);
                                ((ListEx<string>)Group["MembersLoggedOff"]).Remove(VirtualUserName);
                                ((DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>)Group["VirtualMembersLoggedOff"]).Remove(VirtualUserName);
                                ((ListEx<string>)Group["MemberIDsLoggedOff"]).Remove(UserID);
                                // Both counts are recomputed from the name lists after the moves,
                                // so the sums GetGroupPropertyInternal returns for CountGroup
                                // match MembersLoggedOn and MembersLoggedOff.
                                Group["CountGroupLoggedOn"] = ((ListEx<string>)Group["MembersLoggedOn"]).Count;
                                Group["CountGroupLoggedOff"] = ((ListEx<string>)Group["MembersLoggedOff"]).Count;
                            }
                        }
                    }
                    else
                        Trace.Tracing.Default.LogDataTable(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:LogonUserToGroup:Group not found", GroupsTable);
                }
            }
            catch (Exception Error)
            {
                // Exceptions are logged and not rethrown, so the caller gets no signal that the
                // logon did not happen.
                Trace.Tracing.Default.TryLogException("QueueController::GroupInfo:LogonUserToGroup", Error);
            }
            finally
            {
                Trace.Tracing.Default.LeaveThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::GroupInfo:LogonUserToGroup");
            }
        }
    }
}
