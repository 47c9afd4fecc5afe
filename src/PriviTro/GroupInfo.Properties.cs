/*
 * Keeps the rows of the shared GroupsTable, one per group, in step with several static lookup
 * maps. Each row holds a member list, a member-ID list and a plug-in keyed member dictionary for
 * each group view (logged on, logged off, sorted, logon control, supervisor, view-only,
 * view-restricted), plus scalar columns. Writes go through SetGroupProperty under the writer lock
 * on LockGroups: it updates an existing row or builds a new, fully initialised one, and
 * SetGroupPropertyInternal maps each property name and GroupType to columns and map entries. Reads
 * funnel through the overloads into one GetGroupProperty that takes the reader lock. DeleteUser
 * and RemovePlugIn remove a user or a plug-in's groups, and failures are logged rather than
 * thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using Extensions;
using Gurock.SmartInspect;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    public static partial class GroupInfo
    {
        #region Event Methods

        /// <summary>
        /// Removes one user from the membership collections of every group row: name lists and
        /// virtual dictionaries are matched against UserInfo.GetUserName(VirtualUserName, PlugIn),
        /// the ID lists against ID exactly. Lock is handed to the Lock helper as its third
        /// argument, the same flag RemovePlugIn sets to false when it already holds LockGroups.
        /// </summary>
        public static void DeleteUser(string VirtualUserName, string ID, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::GroupInfo:DeleteUser");
            Tracing.Default.LogMessage("QueueController::GroupInfo:DeleteUser:UserName:{0} ID:{1} PlugIn:{2}", VirtualUserName, ID, PlugIn);

            try
            {
                // A writer lock is needed although no cell is reassigned, because RemoveAll
                // changes in place the collection objects that the row cells refer to.
                using (new Lock(GroupInfo.LockGroups, LockType.Writer, Lock))
                {
                    // Every row is visited instead of a filtered selection, since the user may
                    // belong to any group and to several views of it.
                    foreach (DataRow Row in GroupsTable.Rows)
                    {
                        // Normal
                        ((ListEx<string>)Row["MembersLoggedOn"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersLoggedOff"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersSorted"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersSortedGlobal"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersLogonControl"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersSupervisor"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersViewOnly"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((ListEx<string>)Row["MembersViewRestricted"]).RemoveAll((Entry) => Entry == UserInfo.GetUserName(VirtualUserName, PlugIn));

                        // VirtualMembers
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersLoggedOn"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersLoggedOff"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersSorted"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersLogonControl"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersSupervisor"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersViewOnly"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));
                        ((DictionaryEx<string, PlugInEntry>)Row["VirtualMembersViewRestricted"]).RemoveAll((Key, Value) => Key == UserInfo.GetUserName(VirtualUserName, PlugIn));

                        // MemberIDs
                        ((ListEx<string>)Row["MemberIDsLoggedOn"]).RemoveAll((Entry) => Entry == ID);
                        ((ListEx<string>)Row["MemberIDsLoggedOff"]).RemoveAll((Entry) => Entry == ID);
                        ((ListEx<string>)Row["MemberIDsSorted"]).RemoveAll((Entry) => Entry == ID);
                        ((ListEx<string>)Row["MemberIDsLogonControl"]).RemoveAll((Entry) => Entry == ID);
                        ((ListEx<string>)Row["MemberIDsSupervisor"]).RemoveAll((Entry) => Entry == ID);
                        ((ListEx<string>)Row["MemberIDsViewOnly"]).RemoveAll((Entry) => Entry == ID);
                        ((ListEx<string>)Row["MemberIDsViewRestricted"]).RemoveAll((Entry) => Entry == ID);
                    }
                }
            }
            catch (Exception Exception)
            {
                // An exception from any cast or lookup stops the loop where it happened; rows
                // already processed keep their removals, and the caller gets no signal beyond this
                // log entry.
                Tracing.Default.TryLogException("QueueController::GroupInfo:DeleteUser", Exception);
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::GroupInfo:DeleteUser");
            }
        }

        /// <summary>
        /// Deletes every group whose VirtualIdentifier column equals the plug-in's Identifier, then
        /// logs the whole table. The result is OK once the loop finishes and NotOK after any caught
        /// exception, including the NullReferenceException from a null PlugIn when Identifier is
        /// read.
        /// </summary>
        public static RESULT RemovePlugIn(PlugInEntry PlugIn)
        {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::GroupInfo:RemovePlugIn");
            Tracing.Default.LogMessage("QueueController::GroupInfo:RemovePlugIn:PlugIn:{0}", PlugIn);

            try
            {
                using (new Lock(GroupInfo.LockGroups, LockType.Writer, true))
                {
                    // DataTable.Select returns an array of rows, so DeleteGroup can remove rows
                    // from the table without disturbing this iteration.
                    foreach (DataRow Row in GroupsTable.Select(String.Format("VirtualIdentifier = '{0}'", PlugIn.Identifier)))
                    {
                        // False is passed as DeleteGroup's lock flag while this block already
                        // holds the writer lock on LockGroups.
                        GroupInfo.DeleteGroup((String)Row["Name"], false, null);
                    }

                    Tracing.Default.LogDataTable(Level.Message, "QueueController::GroupInfo:RemovePlugIn:Groups", GroupInfo.GroupsTable);

                    // The return inside using still disposes the lock and runs the finally block,
                    // so the trace is always left.
                    return RESULT.OK;
                }
            }
            catch (Exception Exception)
            {
                Tracing.Default.TryLogException("QueueController::GroupInfo:RemovePlugIn", Exception);
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::GroupInfo:RemovePlugIn");
            }

            // Reached only when an exception was caught above.
            return RESULT.NotOK;
        }

        #endregion

        #region Groups

        /// <summary>
        /// Derives the GroupType from the name itself with GetGroupType; the name is reduced to its
        /// base name inside the main overload.
        /// </summary>
        public static RESULT SetGroupProperty(String VirtualGroupName, String PropertyName, object PropertyValue, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            return SetGroupProperty(VirtualGroupName, GroupInfo.GetGroupType(VirtualGroupName), PropertyName, PropertyValue, Lock, PlugIn);
        }

        /// <summary>
        /// Main writer. It normalises the name, takes the writer lock, then finds the row by
        /// current name via TryGetGroup, or else by a matching PreviousName, or else creates it.
        /// Results: Created for a new row, AlreadyExists after updating an existing row (this is
        /// also the normal success result for updates), NotAllowed when a plug-in asks to create a
        /// name ContainsGroupName does not know, and NotOK after an exception.
        /// </summary>
        public static RESULT SetGroupProperty(String VirtualGroupName, GroupType GroupFilter, String PropertyName, object PropertyValue, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::GroupInfo:SetGroupProperty");
            Tracing.Default.LogDebug("QueueController::GroupInfo:SetGroupProperty:Name:{0} Filter:{1} PropertyName:{2} PropertyValue:{3} PlugIn:{4}", VirtualGroupName, GroupFilter, PropertyName, PropertyValue, PlugIn);

            try
            {
                // Both lookups below use this normalised name, while GroupFilter keeps the view
                // chosen by the caller or derived by the overload above.
                VirtualGroupName = GetGroupBaseName(VirtualGroupName, null);
                VirtualGroupName = GetEveryOneGroup(VirtualGroupName);

                // Lock is forwarded to the Lock helper, as in DeleteUser.
                using (new Lock(LockGroups, LockType.Writer, Lock))
                {
                    DataRow Row;
                    if (!TryGetGroup(VirtualGroupName, out Row, PlugIn))
                    {
                        // The fallback reaches a row whose PreviousName column equals the
                        // requested name, so a write addressed to an old name updates that row
                        // instead of creating a new group; the name is escaped for the filter
                        // expression.
                        if ((Row = GroupInfo.GroupsTable.Select("PreviousName = '" + VirtualGroupName.Escape() + "'").FirstOrDefault()) == null)
                        {
                            // Without a plug-in, any unknown name creates a group; with one,
                            // creation needs ContainsGroupName to report the name.
                            if (!PlugInEntry.IsNullOrDefault(PlugIn) && !GroupInfo.ContainsGroupName(VirtualGroupName, null))
                                return RESULT.NotAllowed;

                            // The new row stays detached until Rows.Add below, so the defaults are
                            // all written before the row becomes visible in the table.
                            Row = GroupInfo.GroupsTable.NewRow();

                            // Name goes through GetGroupName and registers the row in
                            // GroupNameToPlugIn, while VirtualName keeps the normalised name
                            // unchanged.
                            SetGroupPropertyInternal(Row, GroupType.Normal, "Name", VirtualGroupName, PlugIn);
                            SetGroupPropertyInternal(Row, GroupType.Normal, "VirtualName", VirtualGroupName, PlugIn);

                            // Each view gets its own collection instance, so in-place edits such
                            // as RemoveAll in DeleteUser touch one view only; the Normal and
                            // LoggedOff calls also set CountGroupLoggedOn and CountGroupLoggedOff
                            // to 0.
                            SetGroupPropertyInternal(Row, GroupType.Normal, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.LoggedOff, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.Sorted, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.LogonControl, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.Supervisor, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.ViewOnly, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.ViewRestricted, "Members", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.SortedGlobal, "Members", new ListEx<String>(), null);

                            // Seven views get a virtual member dictionary and, below, an ID list;
                            // SortedGlobal gets only the member list above, matching the columns
                            // DeleteUser clears.
                            SetGroupPropertyInternal(Row, GroupType.Normal, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);
                            SetGroupPropertyInternal(Row, GroupType.LoggedOff, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);
                            SetGroupPropertyInternal(Row, GroupType.Sorted, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);
                            SetGroupPropertyInternal(Row, GroupType.LogonControl, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);
                            SetGroupPropertyInternal(Row, GroupType.Supervisor, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);
                            SetGroupPropertyInternal(Row, GroupType.ViewOnly, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);
                            SetGroupPropertyInternal(Row, GroupType.ViewRestricted, "VirtualMembers", new DictionaryEx<String, PlugInEntry>(), null);

                            SetGroupPropertyInternal(Row, GroupType.Normal, "MemberIDs", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.LoggedOff, "MemberIDs", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.Sorted, "MemberIDs", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.LogonControl, "MemberIDs", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.Supervisor, "MemberIDs", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.ViewOnly, "MemberIDs", new ListEx<String>(), null);
                            SetGroupPropertyInternal(Row, GroupType.ViewRestricted, "MemberIDs", new ListEx<String>(), null);

                            // Both flags are true exactly when a non-default plug-in is supplied.
                            SetGroupPropertyInternal(Row, GroupType.Normal, "IsSpecialGroupRequired", !PlugInEntry.IsNullOrDefault(PlugIn), PlugIn);
                            SetGroupPropertyInternal(Row, GroupType.Normal, "IsVirtual", !PlugInEntry.IsNullOrDefault(PlugIn), PlugIn);

                            // The && short-circuit means LicenseRequired and Persistent are read
                            // only from a real plug-in, so a null PlugIn gives false for both.
                            SetGroupPropertyInternal(Row, GroupType.Normal, "IsLicensed", !PlugInEntry.IsNullOrDefault(PlugIn) && PlugIn.LicenseRequired, PlugIn);
                            SetGroupPropertyInternal(Row, GroupType.Normal, "IsPersistent", !PlugInEntry.IsNullOrDefault(PlugIn) && PlugIn.Persistent, PlugIn);

                            // Without a plug-in, Source gets a fixed default string and the number
                            // prefix is empty; VirtualIdentifier is the column RemovePlugIn
                            // selects on.
                            SetGroupPropertyInternal(Row, GroupType.Normal, "Source", PlugInEntry.IsNullOrDefault(PlugIn) ? "VelvodexWare" : PlugIn.Source, PlugIn);
                            SetGroupPropertyInternal(Row, GroupType.Normal, "VirtualNumberPrefix", PlugInEntry.IsNullOrDefault(PlugIn) ? String.Empty : PlugIn.NumberPrefix, PlugIn);
                            SetGroupPropertyInternal(Row, GroupType.Normal, "VirtualIdentifier", PlugInEntry.IsNullOrDefault(PlugIn) ? Guid.Empty : PlugIn.Identifier, PlugIn);

                            // The requested property is applied after all defaults, so it can
                            // override any of them, for example when PropertyName is "Source". On
                            // this path LastUpdated and PlugIn.LastGroupUpdate are not set.
                            SetGroupPropertyInternal(Row, GroupFilter, PropertyName, PropertyValue, PlugIn);

                            GroupInfo.GroupsTable.Rows.Add(Row);

                            return RESULT.Created;
                        }
                    }

                    // LastUpdated has no case of its own and goes through the default branch,
                    // which adds a DateTime column on first use.
                    SetGroupPropertyInternal(Row, GroupFilter, PropertyName, PropertyValue, PlugIn);
                    SetGroupPropertyInternal(Row, GroupFilter, "LastUpdated", DateTime.UtcNow, PlugIn);

                    if (!PlugInEntry.IsNullOrDefault(PlugIn))
                        PlugIn.LastGroupUpdate = DateTime.UtcNow;

                    // An update of an existing row reports AlreadyExists, not OK.
                    return RESULT.AlreadyExists;
                }
            }
            catch (Exception Exception)
            {
                Tracing.Default.TryLogException("QueueController::GroupInfo:SetGroupProperty", Exception);
            }
            finally
            {
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::GroupInfo:SetGroupProperty");
            }

            return RESULT.NotOK;
        }

        /// <summary>
        /// Maps one property name and GroupType to row columns and keeps the static lookup maps in
        /// step. A GroupFilter value with no branch in a case leaves the row unchanged, and unknown
        /// names fall through to default. It always returns OK; exceptions such as a null
        /// PropertyValue reaching ToString or a failed cast go to the caller, which holds the
        /// writer lock.
        /// </summary>
        private static RESULT SetGroupPropertyInternal(DataRow Group, GroupType GroupFilter, String PropertyName, object PropertyValue, PlugInEntry PlugIn = null)
        {
            switch (PropertyName)
            {
                case "Name":
                    // The value is rewritten to the filter's form by GetGroupName. Only Normal
                    // writes the Name column, but GroupNameToPlugIn is updated for every filter's
                    // name, with a null plug-in stored as PlugInEntry.Default.
                    PropertyValue = GroupInfo.GetGroupName(PropertyValue.ToString(), GroupFilter, PlugIn);

                    if (GroupFilter == GroupType.Normal)
                        Group["Name"] = PropertyValue;

                    GroupNameToPlugIn[PropertyValue.ToString()] = PlugIn ?? PlugInEntry.Default;

                    break;

                case "VirtualName":
                    
                    if (GroupFilter == GroupType.Normal)
                        Group["VirtualName"] = PropertyValue;

                    break;

                case "Comment":

                    if (GroupFilter == GroupType.Normal)
                        Group["Comment"] = PropertyValue;

                    break;

                case "ID":
                    // The ID is normalised with UserInfo.GetUserName, the same helper used for
                    // user names.
                    PropertyValue = UserInfo.GetUserName(PropertyValue.ToString(), PlugIn);

                    if (GroupFilter == GroupType.Normal)
                        Group["ID"] = PropertyValue;

                    else if (GroupFilter == GroupType.LoggedOff)
                        Group["IDLoggedOff"] = PropertyValue;

                    else if (GroupFilter == GroupType.Sorted)
                        Group["IDSorted"] = PropertyValue;

                    else if (GroupFilter == GroupType.LogonControl)
                        Group["IDLogonControl"] = PropertyValue;

                    else if (GroupFilter == GroupType.Supervisor)
                        Group["IDSupervisor"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewOnly)
                        Group["IDViewOnly"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewRestricted)
                        Group["IDViewRestricted"] = PropertyValue;

                    // Recomputed on every ID write: the group needs special handling when any
                    // non-Normal view ID differs from "-1", unless it is an administration profile
                    // or conferencing group. Example: IDSorted "17" and the other five "-1" give
                    // true.
                    if ((Boolean)Group["IsAdministrationProfileGroup"])
                        Group["IsSpecialGroupRequired"] = false;

                    else if ((Boolean)Group["IsConferencingGroup"])
                        Group["IsSpecialGroupRequired"] = false;

                    else
                        Group["IsSpecialGroupRequired"] = (((String)Group["IDLoggedOff"] != "-1") ||
                                                           ((String)Group["IDSorted"] != "-1") ||
                                                           ((String)Group["IDLogonControl"] != "-1") ||
                                                           ((String)Group["IDSupervisor"] != "-1") ||
                                                           ((String)Group["IDViewOnly"] != "-1") ||
                                                           ((String)Group["IDViewRestricted"] != "-1"));

                    // All three maps read the Name column, so Name must be set before ID. The
                    // ID-keyed map stores the name built with PlugInEntry.Zero, while both
                    // name-keyed maps use the name built with a null plug-in.
                    GroupIDToGroupName[PropertyValue.ToString()] = GroupInfo.GetGroupName((String)Group["Name"], GroupFilter, PlugInEntry.Zero);

                    GroupNameToGroupID[GroupInfo.GetGroupName((String)Group["Name"], GroupFilter, null)] = PropertyValue.ToString();
                    GroupNameToPlugIn[GroupInfo.GetGroupName((String)Group["Name"], GroupFilter, null)] = PlugIn ?? PlugInEntry.Default;

                    break;

                case "InternalNumber":

                    // A null or empty number is skipped and the stored numbers stay; a non-string
                    // value makes the cast throw.
                    if (String.IsNullOrEmpty((String)PropertyValue))
                        break;

                    // Setting InternalNumber also overwrites AlternativeNumber, so a distinct
                    // alternative must be written after it.
                    Group["InternalNumber"] = PropertyValue;
                    Group["AlternativeNumber"] = PropertyValue;
                    
                    // Volatile groups keep the number in the row but are left out of the number
                    // lookup maps.
                    if ((Boolean)Group["IsVolatile"])
                        break;

                    // Forward and reverse maps are keyed by the form NumberInfo.GetNumber returns,
                    // for both the internal and the alternative number.
                    GroupNameToGroupInternalNumber[(String)Group["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                    GroupNameToGroupAlternativeNumber[(String)Group["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                    GroupInternalNumberToGroupName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (String)Group["Name"];
                    GroupAlternativeNumberToGroupName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (String)Group["Name"];

                    break;

                case "AlternativeNumber":

                    if (String.IsNullOrEmpty((String)PropertyValue))
                        break;

                    Group["AlternativeNumber"] = PropertyValue;
                    
                    if ((Boolean)Group["IsVolatile"])
                        break;

                    // Only the alternative maps change here; the internal-number entries stay as
                    // they were.
                    GroupNameToGroupAlternativeNumber[(String)Group["Name"]] = NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false);
                    GroupAlternativeNumberToGroupName[NumberInfo.GetNumber(PropertyValue.ToString(), PlugIn, false)] = (String)Group["Name"];

                    break;

                case "InternalNumbers":

                    // The same list object is stored in the row and in
                    // GroupNameToGroupInternalNumbers, and no volatile check applies here.
                    Group["InternalNumbers"] = PropertyValue;
                    GroupNameToGroupInternalNumbers[(String)Group["Name"]] = (ListEx<String>)PropertyValue;

                    break;

                // Normal writes the MembersLoggedOn column. Only Normal and LoggedOff refresh a
                // count, from the new list's Count: a three-entry list sets CountGroupLoggedOn to
                // 3. The value must be a ListEx<String> for those casts.
                case "Members":
                    
                    if (GroupFilter == GroupType.Normal)
                    {
                        Group["MembersLoggedOn"] = PropertyValue;
                        Group["CountGroupLoggedOn"] = ((ListEx<String>)Group["MembersLoggedOn"]).Count;
                    }
                    
                    else if (GroupFilter == GroupType.LoggedOff)
                    {
                        Group["MembersLoggedOff"] = PropertyValue;
                        Group["CountGroupLoggedOff"] = ((ListEx<String>)Group["MembersLoggedOff"]).Count;
                    }

                    else if (GroupFilter == GroupType.Sorted)
                        Group["MembersSorted"] = PropertyValue;

                    else if (GroupFilter == GroupType.LogonControl)
                        Group["MembersLogonControl"] = PropertyValue;

                    else if (GroupFilter == GroupType.Supervisor)
                        Group["MembersSupervisor"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewOnly)
                        Group["MembersViewOnly"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewRestricted)
                        Group["MembersViewRestricted"] = PropertyValue;
                    
                    else if (GroupFilter == GroupType.SortedGlobal)
                        Group["MembersSortedGlobal"] = PropertyValue;

                    break;

                // There is no SortedGlobal branch here, so a SortedGlobal filter writes nothing.
                case "VirtualMembers":

                    if (GroupFilter == GroupType.Normal)
                        Group["VirtualMembersLoggedOn"] = PropertyValue;

                    else if (GroupFilter == GroupType.LoggedOff)
                        Group["VirtualMembersLoggedOff"] = PropertyValue;

                    else if (GroupFilter == GroupType.Sorted)
                        Group["VirtualMembersSorted"] = PropertyValue;

                    else if (GroupFilter == GroupType.LogonControl)
                        Group["VirtualMembersLogonControl"] = PropertyValue;

                    else if (GroupFilter == GroupType.Supervisor)
                        Group["VirtualMembersSupervisor"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewOnly)
                        Group["VirtualMembersViewOnly"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewRestricted)
                        Group["VirtualMembersViewRestricted"] = PropertyValue;

                    break;

                // Same view-to-column mapping as VirtualMembers, again without a SortedGlobal
                // branch.
                case "MemberIDs":

                    if (GroupFilter == GroupType.Normal)
                        Group["MemberIDsLoggedOn"] = PropertyValue;

                    else if (GroupFilter == GroupType.LoggedOff)
                        Group["MemberIDsLoggedOff"] = PropertyValue;

                    else if (GroupFilter == GroupType.Sorted)
                        Group["MemberIDsSorted"] = PropertyValue;

                    else if (GroupFilter == GroupType.LogonControl)
                        Group["MemberIDsLogonControl"] = PropertyValue;

                    else if (GroupFilter == GroupType.Supervisor)
                        Group["MemberIDsSupervisor"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewOnly)
                        Group["MemberIDsViewOnly"] = PropertyValue;

                    else if (GroupFilter == GroupType.ViewRestricted)
                        Group["MemberIDsViewRestricted"] = PropertyValue;

                    break;

                // Sets the counts directly, without checking them against the member lists; other
                // filters are ignored.
                case "CountGroup":
                    
                    if (GroupFilter == GroupType.Normal)
                        Group["CountGroupLoggedOn"] = PropertyValue;

                    else if (GroupFilter == GroupType.LoggedOff)
                        Group["CountGroupLoggedOff"] = PropertyValue;

                    break;

                // Administration profile and conferencing groups force false whatever value is
                // passed; otherwise the value is stored as given.
                case "IsSpecialGroupRequired":

                    if ((Boolean)Group["IsAdministrationProfileGroup"])
                        Group["IsSpecialGroupRequired"] = false;

                    else if ((Boolean)Group["IsConferencingGroup"])
                        Group["IsSpecialGroupRequired"] = false;

                    else
                        Group["IsSpecialGroupRequired"] = PropertyValue;

                    break;

                default:

                    // The column is added to the whole table the first time a name is seen, typed
                    // after the value's runtime type, or object when the value is null.
                    if (!GroupInfo.GroupsTable.Columns.Contains(PropertyName))
                        GroupInfo.GroupsTable.Columns.Add(PropertyName, PropertyValue?.GetType() ?? typeof(object));

                    // A null value is stored as String.Empty.
                    Group[PropertyName] = PropertyValue ?? String.Empty;
                    break;
            }

            return RESULT.OK;
        }

        /// <summary>
        /// Returns whether the group row was found; PropertyValue is null when it was not.
        /// </summary>
        public static Boolean TryGetGroupProperty(String VirtualGroupName, String PropertyName, out object PropertyValue, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            PropertyValue = GetGroupProperty(GetGroupBaseName(VirtualGroupName, PlugIn), GetGroupType(VirtualGroupName), PropertyName, null, out Boolean Found, out Boolean Mixed, Lock, PlugIn);

            return Found;
        }

        /// <summary>
        /// The base name is taken with PlugInEntry.Zero instead of PlugIn, and the GroupType is
        /// derived from the full name.
        /// </summary>
        public static object GetGroupProperty(String VirtualGroupName, String PropertyName, object DefaultValue, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            return GetGroupProperty(GetGroupBaseName(VirtualGroupName, PlugInEntry.Zero), GetGroupType(VirtualGroupName), PropertyName, DefaultValue, out Boolean Found, out Boolean Mixed, Lock, PlugIn);
        }

        /// <summary>
        /// Same as the main overload with an explicit GroupType, dropping Found and Mixed.
        /// </summary>
        public static object GetGroupProperty(String VirtualGroupName, GroupType GroupType, String PropertyName, object DefaultValue, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            return GetGroupProperty(GetGroupBaseName(VirtualGroupName, PlugIn), GroupType, PropertyName, DefaultValue, out Boolean Found, out Boolean Mixed, Lock, PlugIn);
        }

        /// <summary>
        /// Like the overload above but hands Mixed back to the caller.
        /// </summary>
        public static object GetGroupProperty(String VirtualGroupName, GroupType GroupType, String PropertyName, object DefaultValue, out Boolean Mixed, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            return GetGroupProperty(GetGroupBaseName(VirtualGroupName, PlugIn), GroupType, PropertyName, DefaultValue, out Boolean Found, out Mixed, Lock, PlugIn);
        }

        /// <summary>
        /// Main reader. It maps the name through GetEveryOneGroup, takes the reader lock, finds the
        /// row and passes the value lookup to GetGroupPropertyInternal. Found becomes true only
        /// when the row exists and that call returns; after a missing row or an exception, the
        /// result is DefaultValue and Found and Mixed stay false.
        /// </summary>
        public static object GetGroupProperty(String VirtualGroupName, GroupType GroupType, String PropertyName, object DefaultValue, out Boolean Found, out Boolean Mixed, Boolean Lock = true, PlugInEntry PlugIn = null)
        {
            Tracing.Default.EnterThreadEx(Level.Debug, "QueueController::GroupInfo:GetGroupProperty");
            Tracing.Default.LogDebug("QueueController::GroupInfo:GetGroupProperty:GroupName:{0} GroupType:{1} PropertyName:{2} DefaultValue:{3} PlugIn:{4}", VirtualGroupName, GroupType, PropertyName, DefaultValue, PlugIn);

            object Value = DefaultValue;
            Found = false;
            Mixed = false;

            try
            {
                VirtualGroupName = GroupInfo.GetEveryOneGroup(VirtualGroupName);

                using (new Lock(LockGroups, LockType.Reader, Lock))
                {
                    DataRow Row;
                    if (GroupInfo.TryGetGroup(VirtualGroupName, out Row, PlugIn))
                    {
                        Value = GroupInfo.GetGroupPropertyInternal(Row, GroupType, PropertyName, DefaultValue, out Mixed, PlugIn);
                        Found = true;
                    }
                    else
                        Tracing.Default.LogDebug("QueueController::GroupInfo:GetGroupProperty:Group not found");
                }
            }
            catch (Exception Exception)
            {
                Tracing.Default.TryLogException("QueueController::GroupInfo:GetGroupProperty", Exception);
            }
            finally
            {
                // Logged in finally, so the returned value is traced on the exception path as
                // well.
                Tracing.Default.LogDebug("QueueController::GroupInfo:GetGroupProperty:Result:{0}", Value);
                Tracing.Default.LeaveThreadEx(Level.Debug, "QueueController::GroupInfo:GetGroupProperty");
            }

            return Value;
        }

        #endregion
    }
}
