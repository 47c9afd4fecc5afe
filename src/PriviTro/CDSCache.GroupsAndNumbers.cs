/*
 * Keeps in-memory lookup tables of telephony groups, group memberships, internal user and group
 * numbers and known public numbers, filled from a configuration data library, and answers lookups
 * against them. Two long-running loops, one for groups and one for numbers, each wait on a global
 * event, reload their enum with a bounded asynchronous filter call, and rebuild their dictionaries
 * under a write lock. The lookup methods take the matching read lock only when their Lock argument
 * is true, so a caller already holding it can pass false. The numbers loop resolves group names
 * through the group tables, and after each pass it triggers the user name key update and waits for
 * it. Each loop registers its table change subscriptions once, after its first completed pass.
 */
using Gurock.SmartInspect;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.ServiceProcess;
using SWConfigDataClientLib;
using SWConfigDataClientLib.DBContentChangeManagement;
using SWConfigDataClientLib.Proxies.Groups;
using SWConfigDataClientLib.Proxies.InternalNumbers;
using SWConfigDataClientLib.Proxies.PublicNumbers;
using System.Threading;
using Trace;
using System.Linq;
using SharedExtensions;

namespace PriviTro
{
    public static partial class CDSInfo
    {
        /// <summary>
        /// Thread body for the group refresh loop: one pass per wake-up, then it sleeps, repeats at
        /// once, or blocks on UpdateGroupsAndMemberShipsThreadEvent, depending on how many requests
        /// arrived during the pass.
        /// </summary>
        private static void UpdateGroupsAndMemberships()
        {
            Tracing.Controller.EnterThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships");
            while (true)
            {
                try
                {
                    // The queue lock is held only while logging, so no other thread changes the
                    // collection while it is written out.
                    lock (UpdateGroupsAndMembershipExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Updating groups from VelvodexWare", UpdateGroupsAndMembershipExecutionQueue);
                    }

                    // Groups, InternalNumbers and PublicNumbers enums must be locked while being refreshed
                    try
                    {
                        // The write lock on the group enum keeps readers away while the enum is
                        // reloaded and, on timeout, replaced.
                        LockGroupEnum.EnterWriteLock();

                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroupsAndMemberships:Executing name filter");
                        // Clearing the queue and resetting the event together under the queue lock
                        // means any request queued after this point stays in the queue and its Set
                        // survives, so the Count check at the end of the pass sees it.
                        lock (UpdateGroupsAndMembershipExecutionQueue)
                        {
                            UpdateGroupsAndMembershipExecutionQueue.Clear();
                            Globals.UpdateGroupsAndMemberShipsThreadEvent.Reset();
                        }

                        // we cannot use Groups.ExecuteFilter, because that caches enums that we do not want to have
                        ExecuteGroupNameFilterDelegate ExecuteFilter = new ExecuteGroupNameFilterDelegate(ExecuteGroupNameFilter);
                        // Runs the filter on a thread-pool thread so the wait below can bound it;
                        // the callback is null and the state object is unused.
                        IAsyncResult FilterResult = ExecuteFilter.BeginInvoke(null, new object());
                        // Waits at most 20000 ms (20 s); on success EndInvoke rethrows any
                        // exception from the filter, which the outer catch handles like any other
                        // failure.
                        if (FilterResult.AsyncWaitHandle.WaitOne(20000))
                        {
                            ExecuteFilter.EndInvoke(FilterResult);
                        }
                        else
                        {
                            // Try to recover by resetting Groups, so that no further exception might be thrown
                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroupsAndMemberships:Function did not return in time, resetting enums...");
                            // The stalled call may still be running on the old enum, so a fresh
                            // enum from LibManager replaces the field and GroupInfo.Groups before
                            // the timeout is thrown; the general catch then retries the pass.
                            Groups = null;
                            GroupInfo.Groups = Groups = CDSInfo.LibManager.GetGroupEnum();
                            
                            // Throw another exception
                            throw new System.ServiceProcess.TimeoutException("Timeout on getting groups");
                        }

                        // Logged while the write lock is still held, so the collection is the one
                        // just loaded.
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Name filter executed", Groups.PrimaryCollection);
                    }
                    finally
                    {
                        // Released before the read lock below is taken, because the same thread
                        // takes the read lock next.
                        LockGroupEnum.TryExitWriteLock();
                    }


                    // we lock Groups here, though it would not be directly necessary, because we are not modifying it
                    // BUT: we need the lock for ext number extraction, so we can use it here just for safety
                    try
                    {
                        // Lock order here is the enum read lock first, then the LockGroups write
                        // lock; the finally block releases them in reverse.
                        LockGroupEnum.EnterReadLock();
                        LockGroups.EnterWriteLock();

                        // All four tables are cleared and rebuilt in one pass, so readers holding
                        // LockGroups never see a mix of old and new entries.
                        GroupIDToGroupName.Clear();
                        GroupNameToGroupID.Clear();
                        GroupIDToGroupMembers.Clear();
                        GroupNameToGroupMembers.Clear();
                        foreach (GroupEntry GroupEntry in Groups.PrimaryCollection)
                        {
                            // If several entries are flagged, the last one wins; if none is
                            // flagged, EveryOneGroup keeps its value from an earlier pass.
                            if (GroupEntry.IsEveryoneGroup)
                            {
                                EveryOneGroup = GroupEntry.Name;
                            }

                            // Indexer assignment: a name or ID that occurs twice overwrites the
                            // earlier entry instead of throwing.
                            GroupIDToGroupName[GroupEntry.GroupID] = GroupEntry.Name;
                            GroupNameToGroupID[GroupEntry.Name] = GroupEntry.GroupID;
                            GroupIDToGroupMembers[GroupEntry.GroupID] = new List<int>();
                            GroupNameToGroupMembers[GroupEntry.Name] = new List<string>();

                            // Members are added in SortOrder order, so both member lists keep that
                            // order.
                            MembershipEntrySortableCollection SortedMemberships = GroupEntry.MembershipEntryCollection.CreateSortableFilterCollection();
                            SortedMemberships.Sort(MembershipEntrySortableCollection.SortableAttributes.SortOrder);
                            foreach (MembershipEntry Membership in SortedMemberships)
                            {
                                // Every user ID is added here, but a name is added only when it
                                // resolves, so the ID list and the name list of a group can differ
                                // in length.
                                GroupIDToGroupMembers[GroupEntry.GroupID].Add(Membership.UserID);

                                                            string userName;
                                // Passes its Lock flag as true because this method does not hold
                                // whatever lock user name lookups need.
                                if (TryGetUserNameFromUserID(Membership.UserID, out userName, /* Lock */ true))
                                {
                                    GroupNameToGroupMembers[GroupEntry.Name].Add(userName);
                                }
                            }
                        }

                        // Logged while the write lock is still held, so the five logs show one
                        // consistent state.
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:EveryOne group", EveryOneGroup);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Groups ids", GroupIDToGroupName);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Groups names", GroupNameToGroupID);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Memberships ids", GroupIDToGroupMembers);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Memberships names", GroupNameToGroupMembers);
                    }
                    finally
                    {
                        // Reverse of the acquire order: LockGroups first, then the enum read lock.
                        LockGroups.TryExitWriteLock();
                        LockGroupEnum.TryExitReadLock();
                    }

                    // Each PBX group goes into the program's group table as the group of its type
                    // (a queue and its companion groups share one row there).
                    foreach (var Group in GroupNameToGroupID.ToList())
                    {
                        // ToList copies the entries before GroupInfo is written, so the loop does
                        // not enumerate the live dictionary while calling out.
                        var Type = GroupInfo.GetGroupType(Group.Key);
                        // The numeric group ID is stored as a string property.
                        GroupInfo.SetGroupProperty(Group.Key, Type, "ID", Group.Value.ToString());
                        GroupInfo.SetGroupProperty(Group.Key, Type, "Members", new ListEx<string>(GroupNameToGroupMembers[Group.Key]));
                        // Distinct is needed because ToDictionary throws on duplicate keys;
                        // members ["a","a","b"] become the keys "a" and "b", each mapped to
                        // PlugInEntry.Default.
                        GroupInfo.SetGroupProperty(Group.Key, Type, "VirtualMembers", new DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>(GroupNameToGroupMembers[Group.Key].Distinct().ToDictionary(Member => Member, Member => PlugInInterface.Definitions.PlugInEntry.Default)));
                        // MemberIDs comes from the ID table, which includes users whose names did
                        // not resolve.
                        GroupInfo.SetGroupProperty(Group.Key, Type, "MemberIDs", new ListEx<string>(GroupIDToGroupMembers[Group.Value].Select(ID => ID.ToString())));
                    }


                    // Check that all needed queues exist
                    // This is necessary in case a queue is deleted
                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroupsAndMemberships:Check queue controller default groups");
                    // Called once for each of the three queue groups, with AddQueues set, after
                    // the group tables are filled.
                    CheckGroupConfiguration("Queue (global logon control)", /* AddQueues */ true);
                    CheckGroupConfiguration("Queue (global autologon control)", /* AddQueues */ true);
                    CheckGroupConfiguration("Queue (postprocessing control)", /* AddQueues */ true);


                    // add change interest for further notifications
                    if (GroupsChangeInterest == null)
                    {
                        // Registered only while the field is null, so later passes do not
                        // subscribe a second time; because it comes after the first completed
                        // pass, change notifications start only once the tables are filled.
                        GroupsChangeInterest = new ChangeInterest();
                        GroupsChangeInterest.SetTableOfInterest("Groups");
                        GroupsChangeInterest.SubscriberText = "Groups";
                        GroupsChangeInterest.TableChanged += new EntryChanged(Groups_TableChanged);
                        LibManager.AddInterest(GroupsChangeInterest);
                        Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Groups change interest added", GroupsChangeInterest);
                    }

                    if (MembersChangeInterest == null)
                    {
                        // Same once-only registration for the Membership table.
                        MembersChangeInterest = new ChangeInterest();
                        MembersChangeInterest.SetTableOfInterest("Membership");
                        MembersChangeInterest.SubscriberText = "Membership";
                        MembersChangeInterest.TableChanged += new EntryChanged(Members_TableChanged);
                        LibManager.AddInterest(MembersChangeInterest);
                        Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Membership change interest added", MembersChangeInterest);
                    }

                    // Logs whatever was queued while the pass ran; those entries decide the next
                    // step after the try block.
                    lock (UpdateGroupsAndMembershipExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships:Completed", CDSInfo.UpdateGroupsAndMembershipExecutionQueue);
                    }
                }
                catch (ThreadAbortException)
                {
                    // On a thread abort the exit is logged and the loop is left instead of
                    // retried.
                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroupsAndMemberships:Exit thread");
                    break;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged, and the thread waits 1 s and sets its own
                    // event, so the wait at the end of the loop falls through and the pass is
                    // retried.
                    Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateGroupsAndMemberships", ex);
                    Thread.Sleep(1000);
                    Globals.UpdateGroupsAndMemberShipsThreadEvent.Set();
                }
                // Signals that a pass ended, whether it succeeded or went through the general
                // catch.
                Globals.UpdateGroupsAndMemberShipsThreadFinishedEvent.Set();

                // More than 3 requests queued during the pass: pause 3 s and run again. From 1 to
                // 3: run again at once. 0: block until the event is set.
                if (UpdateGroupsAndMembershipExecutionQueue.Count > 3)
                {
                    Thread.Sleep(3000);
                }
                else if (UpdateGroupsAndMembershipExecutionQueue.Count == 0)
                {
                    Globals.UpdateGroupsAndMemberShipsThreadEvent.WaitOne();
                }
            }
            // Reached only through the break in the ThreadAbortException handler.
            Tracing.Controller.LeaveThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateGroupsAndMemberships");
        }

        /// <summary>
        /// Runs on the thread-pool thread started by UpdateGroupsAndMemberships, with the pattern
        /// "%" and an empty OrderByList; it works on whatever enum the Groups field holds when it
        /// starts.
        /// </summary>
        private static void ExecuteGroupNameFilter()
        {
            // Do not cache enum, if it is about groups
            Groups.ExecuteNameFilter("%", new SWConfigDataClientLib.Data.OrderByList());
        }

        #region Groups
        /// <summary>
        /// Looks up a group name by ID; returns false and sets GroupName to null when the ID is
        /// unknown.
        /// </summary>
        public static bool TryGetGroupNameFromGroupID(int GroupID, out string GroupName, bool Lock)
        {
            // The finally block exits the read lock only when this call took it, so Lock must be
            // false exactly when the caller already holds LockGroups.
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }
                return GroupIDToGroupName.TryGetValue(GroupID, out GroupName);
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// True when the name, after the EveryOne substitution, is a key of GroupNameToGroupID; the
        /// match uses the dictionary's own comparer.
        /// </summary>
        public static bool ContainsGroupName(string GroupName, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }

                // A name starting with "EveryOne" in any case gets its "EveryOne" part swapped for
                // the actual everyone group name, in any spelling. A null GroupName throws here.
                if (GroupName.StartsWith("EveryOne", StringComparison.OrdinalIgnoreCase))
                {
                    // String.Replace replaces every case-insensitive occurrence, so with
                    // EveryOneGroup set to "All", "everyone" becomes "All".
                    GroupName = GroupName.Replace("EveryOne", EveryOneGroup, StringComparison.OrdinalIgnoreCase);
                }

                return GroupNameToGroupID.ContainsKey(GroupName);
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Same EveryOne substitution as ContainsGroupName, then a lookup; GroupID is 0 when the
        /// method returns false.
        /// </summary>
        public static bool TryGetGroupIDFromGroupName(string GroupName, out int GroupID, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }

                if (GroupName.StartsWith("EveryOne", StringComparison.OrdinalIgnoreCase))
                {
                    GroupName = GroupName.Replace("EveryOne", EveryOneGroup, StringComparison.OrdinalIgnoreCase);
                }

                return GroupNameToGroupID.TryGetValue(GroupName, out GroupID);
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Checks the ID against GroupIDToGroupName, the table that the refresh fills together with
        /// the other three.
        /// </summary>
        public static bool ContainsGroupID(int GroupID, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }
                return GroupIDToGroupName.ContainsKey(GroupID);
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Returns a copy of the member IDs, so a later refresh that replaces the stored list does
        /// not affect the caller's list, and the caller cannot change the cache.
        /// </summary>
        public static bool TryGetGroupMembersFromGroupID(int GroupID, out List<int> GroupMembers, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }
                List<int> GroupMembersOriginal;
                bool retVal = GroupIDToGroupMembers.TryGetValue(GroupID, out GroupMembersOriginal);

                // create copy and store it in GroupMembers, to make sure that outside GroupMembers does not change (if it is changed inside), yet return type is different
                GroupMembers = (retVal) ? new List<int>(GroupMembersOriginal) : new List<int>();

                return retVal;
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Applies the EveryOne substitution, then returns a copy of the resolved member names, or
        /// an empty list when the name is unknown.
        /// </summary>
        public static bool TryGetGroupMembersFromGroupName(string GroupName, out List<string> GroupMembers, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }

                if (GroupName.StartsWith("EveryOne", StringComparison.OrdinalIgnoreCase))
                {
                    GroupName = GroupName.Replace("EveryOne", EveryOneGroup, StringComparison.OrdinalIgnoreCase);
                }

                List<string> GroupMembersOriginal;
                bool retVal = GroupNameToGroupMembers.TryGetValue(GroupName, out GroupMembersOriginal);

                // create copy and store it in GroupMembers, to make sure that outside GroupMembers does not change (if it is changed inside), yet return type is different
                GroupMembers = (retVal) ? new List<string>(GroupMembersOriginal) : new List<string>();

                return retVal;
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Despite the Try prefix, this always returns a new list of the current group names, which
        /// is empty before the first refresh.
        /// </summary>
        public static List<string> TryGetAllGroupNames(bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }

                // Copying the keys inside the lock gives a snapshot that stays valid after the
                // lock is released.
                return new List<string>(GroupNameToGroupID.Keys);
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Returns a new dictionary with the same entries, so the caller can keep it without
        /// holding LockGroups.
        /// </summary>
        public static Dictionary<string, int> TryGetAllGroupNamesAndIDs(bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockGroups.EnterReadLock();
                }

                return new Dictionary<string, int>(GroupNameToGroupID);
            }
            finally
            {
                if (Lock)
                {
                    LockGroups.TryExitReadLock();
                }
            }
        }
        #endregion

        /// <summary>
        /// Thread body for the number refresh loop: it reloads the internal and public number
        /// enums, rebuilds the number tables, and pushes the numbers into UserInfo and GroupInfo,
        /// with the same wake-up rules as the group loop.
        /// </summary>
        private static void UpdateInternalNumbers()
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers");
            while (true)
            {
                try
                {
                    lock (UpdateInternalNumbersExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Updating internal numbers from VelvodexWare", UpdateInternalNumbersExecutionQueue);
                    }

                    // Clearing and resetting happen before any enum is reloaded, so a request that
                    // arrives during the pass keeps the event set and the queue non-empty for the
                    // Count check at the end.
                    lock (UpdateInternalNumbersExecutionQueue)
                    {
                        UpdateInternalNumbersExecutionQueue.Clear();
                        Globals.UpdateInternalNumbersThreadEvent.Reset();
                    }

                    // InternalNumbers and PublicNumbers enums must be locked while being refreshed
                    try
                    {
                        // Each enum is reloaded under its own write lock, held only for that
                        // enum's reload.
                        LockInternalNumberEnum.EnterWriteLock();

                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:Executing internal number filter");

                        // we cannot use InternalNumbers.ExecuteFilter, because that caches the internal number enum
                        // use Async version, which will wait on false events AND database events
                        // because of a non-executed MARS statement
                        ExecuteInternalNumbersFilterDelegate ExecuteInternalFilter = new ExecuteInternalNumbersFilterDelegate(ExecuteInternalNumbersFilter);
                        IAsyncResult InternalFilterResult = ExecuteInternalFilter.BeginInvoke(null, new object());
                        // Waits at most 10000 ms (10 s) for the internal number filter; EndInvoke
                        // rethrows any exception from the filter.
                        if (InternalFilterResult.AsyncWaitHandle.WaitOne(10000))
                        {
                            ExecuteInternalFilter.EndInvoke(InternalFilterResult);
                        }
                        else
                        {
                            // Try to recover by resetting InternalNumbers, so that no further exception might be thrown
                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:Function did not return in time, resetting enums...");
                            // After a timeout the field gets a fresh enum from LibManager, because
                            // the stalled call may still be running on the old one; the thrown
                            // timeout leads to a retry through the general catch.
                            InternalNumbers = null;
                            InternalNumbers = CDSInfo.LibManager.GetInternalNumberEnum();

                            // Throw another exception
                            throw new System.ServiceProcess.TimeoutException("Timeout on getting internal numbers");
                        }

                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Internal number filter executed", InternalNumbers.PrimaryCollection);
                    }
                    finally
                    {
                        LockInternalNumberEnum.TryExitWriteLock();
                    }

                    // PublicNumbers are here in order to retrieve the information if a number is internal 
                    // or public.
                    try
                    {
                        // The public numbers feed only KnownNumbers below, where they mark numbers
                        // as public.
                        LockPublicNumberEnum.EnterWriteLock();

                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:Executing public number filter");

                        // we cannot use PublicNumbers.ExecuteFilter, because that caches the public number enum
                        // use Async version, which will wait on false events AND database events
                        // because of a non-executed MARS statement
                        ExecutePublicNumbersFilterDelegate ExecutePublicFilter = new ExecutePublicNumbersFilterDelegate(ExecutePublicNumbersFilter);
                        IAsyncResult PublicFilterResult = ExecutePublicFilter.BeginInvoke(null, new object());
                        // Same 10 s bound as for the internal numbers, with the same recovery
                        // path.
                        if (PublicFilterResult.AsyncWaitHandle.WaitOne(10000))
                        {
                            ExecutePublicFilter.EndInvoke(PublicFilterResult);
                        }
                        else
                        {
                            // Try to recover by resetting PublicNumbers, so that no further exception might be thrown
                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:Function did not return in time, resetting enums...");
                            PublicNumbers = null;
                            PublicNumbers = CDSInfo.LibManager.GetPublicNumberEnum();

                            // Throw another exception
                            throw new System.ServiceProcess.TimeoutException("Timeout on getting public numbers");
                        }

                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Public number filter executed", PublicNumbers.PrimaryCollection);
                    }
                    finally
                    {
                        LockPublicNumberEnum.TryExitWriteLock();
                    }

                    // we lock InternalNumberEnum here, though it would not be directly necessary, because we are not modifying it
                    // BUT: we need the lock for ext number extraction, so we can use it here just for safety
                    try
                    {
                        // Lock order: the internal number enum read lock, then the LockNumbers
                        // write lock. The group name lookups inside also take the LockGroups read
                        // lock.
                        LockInternalNumberEnum.EnterReadLock();
                        LockNumbers.EnterWriteLock();

                        // Every number table is cleared so that numbers removed from the data
                        // source disappear from the cache.
                        KnownNumbers.Clear();

                        InternalUserNumberToUserID.Clear();
                        InternalUserIDToUserNumber.Clear();

                        InternalGroupNumberToGroupID.Clear();
                        InternalGroupIDToGroupNumber.Clear();

                        // Reset to 0 at the start of each rebuild and set to 1 if any user ID has
                        // no resolvable name; Interlocked makes each write atomic.
                        Interlocked.Exchange(ref UnresolvedUserIDFound, 0);
                        foreach (InternalNumberEntry InternalNumber in InternalNumbers.PrimaryCollection)
                        {
                            if (!InternalNumber.IsUserIDNull)
                            {
                                // On a server version below 2, every user number is taken;
                                // otherwise entries that Version7Wrapper.IsFaxNumber flags are
                                // skipped for the user tables.
                                if ((int)VelvodexWareVersion.IpPbxServerVersion < 2 || !Version7Wrapper.IsFaxNumber(InternalNumber))
                                {
                                    // take smallest string representation (for now)
                                    InternalUserIDToUserNumber[InternalNumber.UserID] = (!InternalUserIDToUserNumber.ContainsKey(InternalNumber.UserID)) ?
                                        InternalNumber.Number :
                                        Math.Min(int.Parse(InternalUserIDToUserNumber[InternalNumber.UserID]), int.Parse(InternalNumber.Number)).ToString();

                                    // here we assume that one userID - number mapping exists only once
                                    InternalUserNumberToUserID[InternalNumber.Number] = InternalNumber.UserID;

                                    string UserName;
                                    if (TryGetUserNameFromUserID(InternalNumber.UserID, out UserName, /* Lock */ true))
                                    {
                                        // Called once per number, each time with the current
                                        // smallest number, so after the user's last entry UserInfo
                                        // holds the minimum.
                                        UserInfo.SetInternalNumber(UserName, InternalUserIDToUserNumber[InternalNumber.UserID]);
                                    }
                                    else
                                    {
                                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:No name found for user id {0}, setting repeat flag...", InternalNumber.UserID);
                                        // The name lookup failed, so the flag records that this
                                        // pass left at least one user number unassigned in
                                        // UserInfo.
                                        Interlocked.Exchange(ref UnresolvedUserIDFound, 1);
                                    }
                                }
                            }
                            else if (!InternalNumber.IsGroupIDNull)
                            {
                                // take smallest string representation (for now)
                                InternalGroupIDToGroupNumber[InternalNumber.GroupID] = (!InternalGroupIDToGroupNumber.ContainsKey(InternalNumber.GroupID)) ?
                                    InternalNumber.Number :
                                    Math.Min(int.Parse(InternalGroupIDToGroupNumber[InternalNumber.GroupID]), int.Parse(InternalNumber.Number)).ToString();

                                // here we assume that one groupID - number mapping exists only once
                                InternalGroupNumberToGroupID[InternalNumber.Number] = InternalNumber.GroupID;

                                string GroupName;
                                // This lookup takes the LockGroups read lock while the LockNumbers
                                // write lock is held, so the group tables must already be filled
                                // for the property to be set.
                                if (TryGetGroupNameFromGroupID(InternalNumber.GroupID, out GroupName, /* Lock */ true))
                                {
                                    GroupInfo.SetGroupProperty(GroupName, GroupInfo.GetGroupType(GroupName), "InternalNumber", InternalGroupIDToGroupNumber[InternalNumber.GroupID]);
                                }
                            }
                        }

                        // First insert all internal, so that this can be overwritten by public numbers 
                        foreach (InternalNumberEntry InternalNumber in InternalNumbers.PrimaryCollection)
                        {
                            // Every internal entry is marked false, including skipped fax numbers
                            // and entries with neither a user nor a group.
                            KnownNumbers[InternalNumber.Number] = false;
                        }

                        foreach (PublicNumberEntry PublicNumber in PublicNumbers.PrimaryCollection)
                        {
                            // Public numbers are written after internal ones, so a number in both
                            // sets ends up true; for example "200" in both becomes true.
                            KnownNumbers[PublicNumber.Number] = true;
                        }

                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Internal user number ids", InternalUserIDToUserNumber);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Internal user number numbers", InternalUserNumberToUserID);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Internal group number ids", InternalGroupIDToGroupNumber);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Internal group number numbers", InternalGroupNumberToGroupID);
                        Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:All known numbers", KnownNumbers);
                    }
                    finally
                    {
                        // Released in reverse order of acquisition before the name key update
                        // starts.
                        LockNumbers.TryExitWriteLock();
                        LockInternalNumberEnum.TryExitReadLock();
                    }

                    // Reached only when the whole rebuild succeeded; an exception skips this
                    // reset.
                    UpdateInternalNumbersOnNextGroupsUpdate = false;

                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:Start update name keys");
                    // Signals the user name key thread and blocks until it reports finished; no
                    // lock taken by this method is held at this point.
                    WaitHandle.SignalAndWait(Globals.UpdateUserNameKeysThreadEvent, Globals.UpdateUserNameKeysThreadFinishedEvent);

                    // add change interest for further notifications
                    if (InternalNumbersChangeInterest == null)
                    {
                        // Registered once, after the first completed pass, and left in place for
                        // later passes.
                        InternalNumbersChangeInterest = new ChangeInterest();
                        InternalNumbersChangeInterest.SetTableOfInterest("InternalNumbers");
                        InternalNumbersChangeInterest.SubscriberText = "InternalNumbers";
                        InternalNumbersChangeInterest.TableChanged += new EntryChanged(InternalNumbers_TableChanged);
                        LibManager.AddInterest(InternalNumbersChangeInterest);
                        Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Internal numbers change interest added", InternalNumbersChangeInterest);
                    }

                    lock (UpdateInternalNumbersExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateInternalNumbers:Completed", CDSInfo.UpdateInternalNumbersExecutionQueue);
                    }
                }
                catch (ThreadAbortException)
                {
                    // A thread abort is logged and leaves the loop instead of being retried.
                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateInternalNumbers:Exit thread");
                    break;
                }
                catch (Exception ex)
                {
                    // Other failures are logged; after 1 s the thread sets its own event so the
                    // pass is retried instead of blocking.
                    Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateInternalNumbers", ex);
                    Thread.Sleep(1000);
                    Globals.UpdateInternalNumbersThreadEvent.Set();
                }
                finally
                {
                    // In a finally block, so the finished event is set after every pass, including
                    // failed or aborted ones.
                    Globals.UpdateInternalNumbersThreadFinishedEvent.Set();
                }

                // Same pacing as the group loop: more than 3 queued requests gives a 3 s pause, 1
                // to 3 an immediate rerun, and 0 a wait on the event.
                if (UpdateInternalNumbersExecutionQueue.Count > 3)
                {
                    Thread.Sleep(3000);
                }
                else if (UpdateInternalNumbersExecutionQueue.Count == 0)
                {
                    Globals.UpdateInternalNumbersThreadEvent.WaitOne();
                }
            }
            Tracing.Controller.LeaveThread(Gurock.SmartInspect.Level.Message, "QueueController::CDSCache:UpdateInternalNumbers");
        }

        /// <summary>
        /// Runs on the pool thread started by UpdateInternalNumbers against the current
        /// InternalNumbers field, with the pattern "%" and an empty OrderByList.
        /// </summary>
        private static void ExecuteInternalNumbersFilter()
        {
            // Do not cache enum
            InternalNumbers.ExecuteNumberFilter("%", new SWConfigDataClientLib.Data.OrderByList());
        }

        /// <summary>
        /// Counterpart for PublicNumbers, started the same way and bounded by the same 10 s wait.
        /// </summary>
        private static void ExecutePublicNumbersFilter()
        {
            // Do not cache enum
            PublicNumbers.ExecuteNumberFilter("%", new SWConfigDataClientLib.Data.OrderByList());
        }

        #region User Numbers
        /// <summary>
        /// Returns the smallest internal number of the user as a string, chosen during the refresh;
        /// false and null when the ID is unknown.
        /// </summary>
        public static bool TryGetUserNumberFromUserID(int UserID, out string UserNumber, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }

                return InternalUserIDToUserNumber.TryGetValue(UserID, out UserNumber);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Matches the number string exactly as stored, so "0120" does not match "120".
        /// </summary>
        public static bool ContainsInternalUserNumber(string UserNumber, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }
                return InternalUserNumberToUserID.ContainsKey(UserNumber);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Maps any of a user's internal numbers back to the user ID; UserID is 0 when the method
        /// returns false.
        /// </summary>
        public static bool TryGetUserIDFromInternalNumber(string InternalNumber, out int UserID, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }
                return InternalUserNumberToUserID.TryGetValue(InternalNumber, out UserID);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }
        #endregion

        #region Group Numbers
        /// <summary>
        /// Returns the group's smallest internal number, as chosen during the refresh.
        /// </summary>
        public static bool TryGetGroupNumberFromGroupID(int GroupID, out string GroupNumber, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }
                return InternalGroupIDToGroupNumber.TryGetValue(GroupID, out GroupNumber);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// Exact string match against the numbers taken from group entries.
        /// </summary>
        public static bool ContainsInternalGroupNumber(string GroupNumber, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }
                return InternalGroupNumberToGroupID.ContainsKey(GroupNumber);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }

        /// <summary>
        /// UserInfo and group lookups share LockNumbers, so a refresh blocks both until it
        /// finishes.
        /// </summary>
        public static bool TryGetGroupIDFromInternalNumber(string InternalNumber, out int GroupID, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }
                return InternalGroupNumberToGroupID.TryGetValue(InternalNumber, out GroupID);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }
        #endregion

        #region Known Numbers
        /// <summary>
        /// True for both internal and public numbers; the stored bool, which tells them apart, is
        /// not returned here.
        /// </summary>
        public static bool ContainsKnownNumber(string Number, bool Lock)
        {
            try
            {
                if (Lock)
                {
                    LockNumbers.EnterReadLock();
                }
                return KnownNumbers.ContainsKey(Number);
            }
            finally
            {
                if (Lock)
                {
                    LockNumbers.TryExitReadLock();
                }
            }
        }
        #endregion
    }
}
