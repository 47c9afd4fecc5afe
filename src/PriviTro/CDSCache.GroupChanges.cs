/*
 * Runs the worker thread that applies queued group-change requests to the configuration data
 * store, one request at a time. Each time the thread event is signalled, the loop drains
 * UpdateGroupsExecutionQueue. It peeks the head request, checks it against the licence, the user
 * and the group, then acts on it by action: create one of a group's entries, resynchronise the "
 * (sorted)" entry, move a user between the logged-on and " (logged off)" entries, or reorder the
 * sorted entry. A request stays at the head until a Dequeue carries its RESULT, except while
 * waiting for initialisation or on the single retry after a configuration failure. Store changes
 * are made under LockGroupEnum, and the in-memory member maps are updated alongside the stored
 * entries.
 */
using System;
using System.Collections.Generic;
using SWConfigDataClientLib;
using System.Threading;
using System.ComponentModel;
using System.Timers;
using Gurock.SmartInspect;

using SWConfigDataClientLib.Proxies.Users;
using Trace;
using SharedExtensions;
using PlugInInterface.Enums;

namespace PriviTro
{
    using Extensions;

    public static partial class CDSInfo
    {
        /// <summary>
        /// Thread body. It never returns on its own: only a ThreadAbortException breaks the outer
        /// loop. Any other exception is logged and the thread goes back to waiting for the next
        /// signal.
        /// </summary>
        private static void UpdateGroups()
        {
            // Paired with LeaveThread at the end of the method, which is reached only after the
            // abort handler breaks the loop.
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:UpdateGroups");
            // Each pass of this loop handles one signal. The outer try keeps one unexpected
            // failure from ending the thread.
            while (true)
            {
                try
                {
                    // Blocks until signalled. The whole queue is then drained before waiting
                    // again, so several requests queued behind one signal are all handled in the
                    // same pass.
                    Globals.UpdateGroupsThreadEvent.WaitOne();

                    // The queue is locked even for logging, so the snapshot is not taken while a
                    // producer is changing the collection.
                    lock (UpdateGroupsExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateGroups:Updating groups", UpdateGroupsExecutionQueue);
                    }
                    // Remembers the request that has already had its one retry after a
                    // configuration failure. The check is by reference, so a different head
                    // request gets its own retry. The variable is declared inside the outer loop,
                    // so it starts as null on every wake.
                    MembershipEventArgs RetriedEvent = null;
                    // The loop ends only when the queue is empty. Every branch below either
                    // dequeues the head or continues with the same head still in place.
                    while (UpdateGroupsExecutionQueue.Count != 0)
                    {
                        // While the store client is not initialised, the head request stays
                        // queued. The loop rechecks once a second and does not give up.
                        if (!IsInitialized)
                        {
                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Velvodex lib manager not initialized, waiting...");
                            Thread.Sleep(1000);
                            continue;
                        }
                        MembershipEventArgs GroupChangedEvent;
                        // The request is peeked, not dequeued. It stays at the head while it is
                        // processed and is removed only by a Dequeue that reports its RESULT.
                        // Producers lock the same object.
                        lock (UpdateGroupsExecutionQueue)
                        {
                            GroupChangedEvent = UpdateGroupsExecutionQueue.Peek();
                        }
                        try
                        {
                            // Licence gate: the membership and move actions need
                            // LicenseInfo.BaseMode to be at least LicenseType.Valid, and are
                            // otherwise dequeued as NotAllowed. Create and SyncCheck are not gated
                            // here.
                            if (GroupChangedEvent.Action.IsOneOf(
                                    GroupAction.Add,
                                    GroupAction.Remove,
                                    GroupAction.MoveTop,
                                    GroupAction.MoveDown,
                                    GroupAction.MoveUp,
                                    GroupAction.MoveBottom) &&
                                    LicenseInfo.BaseMode < LicenseType.Valid)
                            {
                                lock (UpdateGroupsExecutionQueue)
                                {
                                    UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotAllowed, true);
                                }
                                continue;
                            }
                            // The same actions need a non-empty user name that ContainsUserName
                            // finds. An unknown user is dequeued as NotOK before any lock is taken
                            // or any group is read.
                            if (GroupChangedEvent.Action.IsOneOf(
                                GroupAction.Add,
                                GroupAction.Remove,
                                GroupAction.MoveTop,
                                GroupAction.MoveDown,
                                GroupAction.MoveUp,
                                GroupAction.MoveBottom) &&
                                (GroupChangedEvent.UserName == String.Empty ||
                                !ContainsUserName(GroupChangedEvent.UserName, true)))
                            {
                                Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:No user name found or user does not exist, removing from queue...");
                                lock (UpdateGroupsExecutionQueue)
                                {
                                    UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotOK, true);
                                }
                                continue;
                            }
                            // Create needs only a non-empty group name. Every other action goes
                            // through the existence check below.
                            if (GroupChangedEvent.Action.IsOneOf(GroupAction.Create) &&
                                GroupChangedEvent.GroupName == String.Empty)
                            {
                                Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:No group name found, removing from queue...");
                                lock (UpdateGroupsExecutionQueue)
                                {
                                    UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotOK, true);
                                }
                                continue;
                            }
                            // Every action other than Create needs a group with this name. The
                            // check uses the name as it arrived, before the EveryOne mapping below
                            // rewrites it.
                            if (!GroupChangedEvent.Action.IsOneOf(GroupAction.Create) &&
                                (GroupChangedEvent.GroupName == String.Empty ||
                                !ContainsGroupName(GroupChangedEvent.GroupName, true)))
                            {
                                Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:No group name found, removing from queue...");
                                lock (UpdateGroupsExecutionQueue)
                                {
                                    UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotOK, true);
                                }
                                continue;
                            }

                            // The prefix test and Replace both ignore case, so a name spelled
                            // with other casing is mapped as well.
                            if (GroupChangedEvent.GroupName.StartsWith("EveryOne", StringComparison.OrdinalIgnoreCase))
                            {
                                // The mapped name is written back into the request itself, so all
                                // later lookups, the SyncCheck follow-up and the final Dequeue see
                                // the EveryOneGroup form.
                                GroupChangedEvent.GroupName = GroupChangedEvent.GroupName.Replace("EveryOne", EveryOneGroup, StringComparison.OrdinalIgnoreCase);
                            }

                            // Create adds one store entry, chosen by the request's Type, then
                            // turns the same request into a SyncCheck for the base name.
                            if (GroupChangedEvent.Action == GroupAction.Create)
                            {
                                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Creating new group", GroupChangedEvent.GroupName);
                                try
                                {
                                    // The lock is taken inside the try, so the finally releases it
                                    // on every path out of this block, exceptions included.
                                    LockGroupEnum.EnterWriteLock();
                                    SWConfigDataClientLib.Proxies.Groups.GroupEntry Entry = new SWConfigDataClientLib.Proxies.Groups.GroupEntry();
                                    // Type picks the suffix and calling type. Normal keeps the
                                    // base name and rings all members. LoggedOff and Sorted append
                                    // their suffix and call members in sequence.
                                    if (GroupChangedEvent.Type == GroupType.Normal)
                                    {
                                        Entry.Name = GroupChangedEvent.GroupName;
                                        Entry.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.RingAll;
                                    }
                                    else if (GroupChangedEvent.Type == GroupType.LoggedOff)
                                    {
                                        Entry.Name = GroupChangedEvent.GroupName + " (logged off)";
                                        Entry.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                                    }
                                    else if (GroupChangedEvent.Type == GroupType.Sorted)
                                    {
                                        Entry.Name = GroupChangedEvent.GroupName + " (sorted)";
                                        Entry.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                                        // A sorted entry is seeded from the members of the plain
                                        // and " (logged off)" entries with the same base name,
                                        // read from the local collection. Those entries must
                                        // already be there for this to succeed.
                                        Entry.MembershipEntryCollection.CopyFrom(Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName).MembershipEntryCollection);
                                        Entry.MembershipEntryCollection.CopyFrom(Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName + " (logged off)").MembershipEntryCollection);
                                        // Positions are renumbered from 0 in the order the
                                        // collection enumerates. For example, three copied members
                                        // get 0, 1 and 2 whatever positions they had in their
                                        // source groups.
                                        int Position = 0;
                                        foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry tMembership in Entry.MembershipEntryCollection)
                                        {
                                            tMembership.Position = Position;
                                            Position++;
                                        }
                                    }
                                    // Every created entry, of any type, starts with a 60-second
                                    // calling timeout and its last called position at 0.
                                    Entry.CallingTimeout = 60;
                                    Entry.LastCalledPosition = 0;
                                    // The entry is first added to the local collection, and
                                    // Groups.Update then writes it out. The flag on the next line
                                    // is raised only if Update does not throw.
                                    Groups.PrimaryCollection.Add(Entry);
                                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Updating groups");
                                    Groups.Update();
                                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Update completed");
                                    UpdateInternalNumbersOnNextGroupsUpdate = true;
                                }
                                finally
                                {
                                    LockGroupEnum.TryExitWriteLock();
                                }
                                // After the write lock is released, the request object is
                                // rewritten as a SyncCheck of Type Normal and passed to
                                // Groups_Changed. The loop below still dequeues this same object
                                // with OK.
                                GroupChangedEvent.Action = GroupAction.SyncCheck;
                                GroupChangedEvent.Type = GroupType.Normal;
                                Groups_Changed(GroupChangedEvent);
                            }
                            else if (GroupChangedEvent.Action == GroupAction.SyncCheck)
                            {
                                // CheckedGroups is shared state holding the last check time for
                                // each group name, so it is read and written under its own lock.
                                lock (CheckedGroups)
                                {
                                    DateTime lastchecked;
                                    if (CheckedGroups.TryGetValue(GroupChangedEvent.GroupName, out lastchecked))
                                    {
                                        // Throttle: a check of the same group within 5 seconds is
                                        // skipped and dequeued as NotOK. For example, a group
                                        // checked at 12.0 s and requested again at 15.5 s is
                                        // skipped, because 3.5 is less than 5.
                                        if (DateTime.Now.Subtract(lastchecked).TotalSeconds < 5)
                                        {
                                            Tracing.Controller.LogString(Level.Verbose, "QueueController::CDSCache:UpdateGroups:Skipping group check", GroupChangedEvent.GroupName);
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotOK, true);
                                            }
                                            continue;
                                        }
                                    }
                                    // The time is stored before the check runs. A check that then
                                    // fails still holds back the next one for 5 seconds.
                                    CheckedGroups[GroupChangedEvent.GroupName] = DateTime.Now;
                                }

                                Tracing.Controller.LogString(Level.Verbose, "QueueController::CDSCache:UpdateGroups:Checking group", GroupChangedEvent.GroupName);
                                try
                                {
                                    LockGroupEnum.EnterWriteLock();
                                    bool Changed = false;
                                    // All three entries are needed: the plain one, " (logged off)"
                                    // and " (sorted)". Together, the first two define who should
                                    // be in the sorted one.
                                    SWConfigDataClientLib.Proxies.Groups.GroupEntry GroupNormal = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName);
                                    SWConfigDataClientLib.Proxies.Groups.GroupEntry GroupLoggedOff = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName + " (logged off)");
                                    SWConfigDataClientLib.Proxies.Groups.GroupEntry GroupSorted = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName + " (sorted)");

                                    // Finds the next free position from the highest one in the
                                    // sorted entry. For example, positions 0, 1 and 4 give 4, and
                                    // the increment makes it 5. When the highest position is 0,
                                    // the group is either empty or only has position 0, and
                                    // numbering starts at 0.
                                    int Position = 0;
                                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry tMembership in GroupSorted.MembershipEntryCollection)
                                    {
                                        if (tMembership.Position > Position)
                                        {
                                            Position = tMembership.Position;
                                        }
                                    }
                                    if (Position != 0)
                                    {
                                        Position++;
                                    }
                                    // Logged-on members missing from the sorted entry are appended
                                    // at the end, each taking the next position. Membership is
                                    // tested by the (UserID, GroupID) primary key of the sorted
                                    // entry.
                                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry tMembership in GroupNormal.MembershipEntryCollection)
                                    {
                                        if (!GroupSorted.MembershipEntryCollection.ContainsObjectByPrimaryKey(tMembership.UserID, GroupSorted.GroupID))
                                        {
                                            string LoggedOnUserName;
                                            // The lookup result is not checked. The name is only
                                            // used for the log line.
                                            TryGetUserNameFromUserID(tMembership.UserID, out LoggedOnUserName, true);
                                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Synchronizing logged on user to sorted group", LoggedOnUserName);
                                            SWConfigDataClientLib.Proxies.Groups.MembershipEntry Entry = new SWConfigDataClientLib.Proxies.Groups.MembershipEntry();
                                            Entry.UserID = tMembership.UserID;
                                            Entry.GroupID = GroupSorted.GroupID;
                                            Entry.Position = Position++;
                                            GroupSorted.MembershipEntryCollection.Add(Entry);
                                            Changed = true;
                                        }
                                    }
                                    // Logged-off members are appended after the logged-on ones,
                                    // continuing the same position counter. The sorted entry
                                    // therefore ends up holding both groups.
                                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry tMembership in GroupLoggedOff.MembershipEntryCollection)
                                    {
                                        if (!GroupSorted.MembershipEntryCollection.ContainsObjectByPrimaryKey(tMembership.UserID, GroupSorted.GroupID))
                                        {
                                            string LoggedOffUserName;
                                            TryGetUserNameFromUserID(tMembership.UserID, out LoggedOffUserName, true);
                                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Synchronizing logged off user to sorted group", LoggedOffUserName);
                                            SWConfigDataClientLib.Proxies.Groups.MembershipEntry Entry = new SWConfigDataClientLib.Proxies.Groups.MembershipEntry();
                                            Entry.UserID = tMembership.UserID;
                                            Entry.GroupID = GroupSorted.GroupID;
                                            Entry.Position = Position++;
                                            GroupSorted.MembershipEntryCollection.Add(Entry);
                                            Changed = true;
                                        }
                                    }
                                    // Members of the sorted entry that are in neither source group
                                    // are collected first and removed afterwards. This way the
                                    // collection is not changed while it is being enumerated.
                                    var MemberToBeRemoved = new List<SWConfigDataClientLib.Proxies.Groups.MembershipEntry>();
                                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry tMembership in GroupSorted.MembershipEntryCollection)
                                    {
                                        if (!GroupNormal.MembershipEntryCollection.ContainsObjectByPrimaryKey(tMembership.UserID, GroupNormal.GroupID) &&
                                            !GroupLoggedOff.MembershipEntryCollection.ContainsObjectByPrimaryKey(tMembership.UserID, GroupLoggedOff.GroupID))
                                        {
                                            string UserNameRemove;
                                            TryGetUserNameFromUserID(tMembership.UserID, out UserNameRemove, true);
                                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Removing user from sorted group", UserNameRemove);
                                            MemberToBeRemoved.Add(tMembership);
                                            Changed = true;
                                        }
                                    }
                                    foreach (var Member in MemberToBeRemoved)
                                    {
                                        GroupSorted.MembershipEntryCollection.Remove(Member);
                                    }
                                    // The sorted entry is written back only when something was
                                    // added or removed. A group that is already in step costs no
                                    // store write.
                                    if (Changed)
                                    {
                                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Updating sorted group");
                                        GroupSorted.Update(true);
                                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Update completed");
                                    }
                                }
                                finally
                                {
                                    LockGroupEnum.TryExitWriteLock();
                                }
                            }
                            else if (GroupChangedEvent.Action.IsOneOf(GroupAction.Add, GroupAction.Remove))
                            {
                                // Add moves the user from the logged-off entry to the logged-on
                                // one, and Remove moves them the other way. Both entries and the
                                // member maps are updated.
                                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Changing group membership", GroupChangedEvent.GroupName);
                                try
                                {
                                    LockGroupEnum.EnterWriteLock();
                                    SWConfigDataClientLib.Proxies.Groups.GroupEntry GroupNormal = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName);
                                    SWConfigDataClientLib.Proxies.Groups.GroupEntry GroupLoggedOff = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName + " (logged off)");
                                    int UserID;
                                    // The returned flag is ignored here. The user name was already
                                    // confirmed by ContainsUserName before this branch.
                                    TryGetUserIDFromUserName(GroupChangedEvent.UserName, out UserID, true);
                                    Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:UpdateGroups:Members in logged on group", GroupNormal.MembershipEntryCollection.Count);
                                    Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:UpdateGroups:Members in logged off group", GroupLoggedOff.MembershipEntryCollection.Count);
                                    if (GroupChangedEvent.Action == GroupAction.Remove)
                                    {
                                        // MinMembers of 0 means no lower limit. For example, with
                                        // MinMembers 3 and three logged-on members, logging one
                                        // off is refused as NotAllowed.
                                        if (GroupNormal.MembershipEntryCollection.Count == GroupChangedEvent.MinMembers && GroupChangedEvent.MinMembers != 0)
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Not allowed, to few users");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotAllowed, true);
                                            }
                                            // The continue leaves through the finally, so
                                            // LockGroupEnum is released before the next request is
                                            // peeked.
                                            continue;
                                        }
                                        // Logging off a user who is not in the logged-on entry is
                                        // refused rather than treated as already done.
                                        if (!GroupNormal.MembershipEntryCollection.ContainsObjectByPrimaryKey(UserID, GroupNormal.GroupID))
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Not allowed, member to be logged off is not in logged on group");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotAllowed, true);
                                            }
                                            continue;
                                        }
                                        SWConfigDataClientLib.Proxies.Groups.MembershipEntry NewMembership;
                                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Moving member from logged on to logged off group", GroupChangedEvent.UserName);
                                        // The existing membership object is taken out of the
                                        // logged-on entry and re-added to the logged-off entry
                                        // with its group ID switched and its position reset to 0.
                                        if (GroupNormal.MembershipEntryCollection.ContainsObjectByPrimaryKey(UserID, GroupNormal.GroupID))
                                        {
                                            NewMembership = GroupNormal.MembershipEntryCollection.GetObjectByPrimaryKey(UserID, GroupNormal.GroupID);
                                            GroupNormal.MembershipEntryCollection.Remove(NewMembership);
                                        }
                                        else
                                        {
                                            NewMembership = new SWConfigDataClientLib.Proxies.Groups.MembershipEntry();
                                        }
                                        NewMembership.UserID = UserID;
                                        NewMembership.Position = 0;
                                        NewMembership.GroupID = GroupLoggedOff.GroupID;
                                        GroupLoggedOff.MembershipEntryCollection.Add(NewMembership);
                                        try
                                        {
                                            // The two member maps, keyed by group ID and by entry
                                            // name, are updated under LockGroups to match the
                                            // stored move. The indexers expect both groups to be
                                            // present in the maps already.
                                            LockGroups.EnterWriteLock();
                                            GroupIDToGroupMembers[GroupNormal.GroupID].Remove(UserID);
                                            GroupNameToGroupMembers[GroupNormal.Name].Remove(GroupChangedEvent.UserName);
                                            GroupIDToGroupMembers[GroupLoggedOff.GroupID].Add(UserID);
                                            GroupNameToGroupMembers[GroupLoggedOff.Name].Add(GroupChangedEvent.UserName);
                                        }
                                        finally
                                        {
                                            LockGroups.TryExitWriteLock();
                                        }
                                        // Only entries with Logging set write a
                                        // log-on or log-off row to the database.
                                        if (GroupChangedEvent.Logging)
                                        {
                                            // Writes a "logged off" row for the base group name
                                            // and user.
                                            Database.SetGroupsInfo(GroupChangedEvent.GroupName, GroupChangedEvent.UserName, "logged off", 0, null);
                                        }
                                    }
                                    else if (GroupChangedEvent.Action == GroupAction.Add)
                                    {
                                        // MaxMembers of 0 means no upper limit. For example, with
                                        // MaxMembers 5 and five logged-on members, a sixth log-on
                                        // is refused as NotAllowed.
                                        if (GroupNormal.MembershipEntryCollection.Count == GroupChangedEvent.MaxMembers && GroupChangedEvent.MaxMembers != 0)
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Not allowed, to many users");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotAllowed, true);
                                            }
                                            continue;
                                        }
                                        // Logging on a user who is already in the logged-on entry
                                        // is refused as NotAllowed.
                                        if (GroupNormal.MembershipEntryCollection.ContainsObjectByPrimaryKey(UserID, GroupNormal.GroupID))
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Not allowed, member to be logged on is already in logged on group");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotAllowed, true);
                                            }
                                            continue;
                                        }
                                        SWConfigDataClientLib.Proxies.Groups.MembershipEntry NewMembership;
                                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Moving member from logged off to logged on group", GroupChangedEvent.UserName);
                                        // The user's logged-off membership is moved over if one
                                        // exists. Otherwise a new membership is created, so a user
                                        // in neither entry can still be logged on.
                                        if (GroupLoggedOff.MembershipEntryCollection.ContainsObjectByPrimaryKey(UserID, GroupLoggedOff.GroupID))
                                        {
                                            NewMembership = GroupLoggedOff.MembershipEntryCollection.GetObjectByPrimaryKey(UserID, GroupLoggedOff.GroupID);
                                            GroupLoggedOff.MembershipEntryCollection.Remove(NewMembership);
                                        }
                                        else
                                        {
                                            NewMembership = new SWConfigDataClientLib.Proxies.Groups.MembershipEntry();
                                        }
                                        NewMembership.UserID = UserID;
                                        NewMembership.Position = 0;
                                        NewMembership.GroupID = GroupNormal.GroupID;
                                        GroupNormal.MembershipEntryCollection.Add(NewMembership);
                                        try
                                        {
                                            // Mirror of the Remove case: the user is added to the
                                            // logged-on lists and removed from the logged-off
                                            // lists in both maps.
                                            LockGroups.EnterWriteLock();
                                            GroupIDToGroupMembers[GroupNormal.GroupID].Add(UserID);
                                            GroupNameToGroupMembers[GroupNormal.Name].Add(GroupChangedEvent.UserName);
                                            GroupIDToGroupMembers[GroupLoggedOff.GroupID].Remove(UserID);
                                            GroupNameToGroupMembers[GroupLoggedOff.Name].Remove(GroupChangedEvent.UserName);
                                        }
                                        finally
                                        {
                                            LockGroups.TryExitWriteLock();
                                        }
                                        if (GroupChangedEvent.Logging)
                                        {
                                            Database.SetGroupsInfo(GroupChangedEvent.GroupName, GroupChangedEvent.UserName, "logged on", 0, null);
                                        }
                                    }
                                    // After either move, the user's post-processing time and
                                    // delivery mapping are cleared.
                                    ClearPostProcessingTime(GroupChangedEvent.UserName, 1);
                                    GlobalInfo.ClearDeliveryMapping(GroupChangedEvent.UserName);
                                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Updating logged off group");
                                    // Both entries are written back, logged-off first, with
                                    // separate calls. An exception from either call goes to the
                                    // handlers below, which reload configuration and may retry the
                                    // whole request.
                                    GroupLoggedOff.Update(true);
                                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Updating logged on group");
                                    GroupNormal.Update(true);
                                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Update completed");
                                }
                                finally
                                {
                                    LockGroupEnum.TryExitWriteLock();
                                }
                            } else
                                if (GroupChangedEvent.Action.IsOneOf(GroupAction.MoveDown, GroupAction.MoveUp, GroupAction.MoveBottom, GroupAction.MoveTop))
                                {
                                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Moving user in group", GroupChangedEvent.GroupName);
                                    try
                                    {
                                        LockGroupEnum.EnterWriteLock();
                                        int UserID;
                                        // An unknown user ID is dequeued as NotOK. The continue
                                        // still runs the finally that releases LockGroupEnum.
                                        if (!TryGetUserIDFromUserName(GroupChangedEvent.UserName, out UserID, true))
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:User not found");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotOK, true);
                                            }
                                            continue;
                                        }
                                        int GroupID;
                                        List<int> GroupMembers;
                                        List<string> GroupMembersNames;
                                        // Three lookups for the sorted entry must all succeed: its
                                        // ID, its member IDs and its member names. If any one
                                        // fails, the request is dequeued as NotOK.
                                        if (!TryGetGroupIDFromGroupName(GroupChangedEvent.GroupName + " (sorted)", out GroupID, true) ||
                                            !TryGetGroupMembersFromGroupID(GroupID, out GroupMembers, true) ||
                                            !TryGetGroupMembersFromGroupName(GroupChangedEvent.GroupName + " (sorted)", out GroupMembersNames, true))
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Group members not found");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotOK, true);
                                            }
                                            continue;
                                        }
                                        // The ID list and name list are paired by index. A count
                                        // mismatch would break that pairing, so the request is
                                        // dequeued as NotSuccessful instead of being reordered.
                                        if (GroupMembers.Count != GroupMembersNames.Count)
                                        {
                                            Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Number of group IDs does not match number of group members");
                                            lock (UpdateGroupsExecutionQueue)
                                            {
                                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotSuccessful, true);
                                            }
                                            continue;
                                        }
                                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:UpdateGroups:Moving member in sorted group", GroupChangedEvent.UserName);
                                        SWConfigDataClientLib.Proxies.Groups.GroupEntry GroupSorted = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupChangedEvent.GroupName + " (sorted)");
                                        //adjust group members
                                        switch (GroupChangedEvent.Action)
                                        {
                                            case GroupAction.MoveTop:
                                                GroupMembers.Remove(UserID);
                                                GroupMembersNames.Remove(GroupChangedEvent.UserName);
                                                GroupMembers.Insert(0, UserID);
                                                GroupMembersNames.Insert(0, GroupChangedEvent.UserName); // same index as GroupMembers has
                                                break;
                                            case GroupAction.MoveBottom:
                                                GroupMembers.Remove(UserID);
                                                GroupMembersNames.Remove(GroupChangedEvent.UserName);
                                                GroupMembers.Add(UserID);
                                                GroupMembersNames.Add(GroupChangedEvent.UserName);
                                                break;
                                            case GroupAction.MoveUp:
                                                // MoveUp example: with [A, B, C] and C at index 2,
                                                // IndexUp is 1. Removing C gives [A, B], and
                                                // inserting at 1 gives [A, C, B]. A user already at
                                                // index 0 gets -1, and nothing changes.
                                                int IndexUp = GroupMembers.IndexOf(UserID) - 1;
                                                if (IndexUp >= 0)
                                                {
                                                    GroupMembers.Remove(UserID);
                                                    GroupMembersNames.Remove(GroupChangedEvent.UserName);
                                                    GroupMembers.Insert(IndexUp, UserID);
                                                    GroupMembersNames.Insert(IndexUp, GroupChangedEvent.UserName);
                                                }
                                                break;
                                            case GroupAction.MoveDown:
                                                // MoveDown example: with [A, B, C] and B at index 1,
                                                // IndexDown is 2. Removing B gives [A, C], and
                                                // inserting at 2 gives [A, C, B]. A user already
                                                // last gets Count, and nothing changes.
                                                int IndexDown = GroupMembers.IndexOf(UserID) + 1;
                                                if (IndexDown < GroupMembers.Count)
                                                {
                                                    GroupMembers.Remove(UserID);
                                                    GroupMembersNames.Remove(GroupChangedEvent.UserName);
                                                    GroupMembers.Insert(IndexDown, UserID);
                                                    GroupMembersNames.Insert(IndexDown, GroupChangedEvent.UserName);
                                                }
                                                break;
                                        }
                                        //adjust group entry
                                        foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry tMembership in GroupSorted.MembershipEntryCollection)
                                        {
                                            tMembership.Position = GroupMembers.IndexOf(tMembership.UserID);
                                        }
                                        try
                                        {
                                            // The reordered lists replace the cached entries for
                                            // the sorted group in both maps, so later lookups see
                                            // the new order.
                                            LockUsers.EnterWriteLock();
                                            GroupIDToGroupMembers[GroupID] = GroupMembers;
                                            GroupNameToGroupMembers[GroupChangedEvent.GroupName + " (sorted)"] = GroupMembersNames;
                                        }
                                        finally
                                        {
                                            LockUsers.TryExitWriteLock();
                                        }

                                        Tracing.Controller.LogCollection(Level.Message,"QueueController::CDSCache:UpdateGroups:Members list", GroupMembersNames);
                                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Updating sorted group");
                                        // The sorted entry is saved even when a MoveUp or MoveDown
                                        // at the edge left the order unchanged.
                                        GroupSorted.Update(true);
                                        Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Update completed");
                                    }
                                    finally
                                    {
                                        LockGroupEnum.TryExitWriteLock();
                                    }
                            }
                        }
                        catch (SWConfigDataSharedLib.Exceptions.SDBConcurrencyException e)
                        {
                            Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateGroups", e);
                            // Configuration is reloaded on every such failure, before deciding
                            // whether this is the first or the second failure for this request.
                            ReloadConfiguration();
                            // The request is tried once more after the reload, then fails.
                            if (GroupChangedEvent != RetriedEvent) { RetriedEvent = GroupChangedEvent; continue; }
                            // Second failure of the same request after its retry: it is dequeued
                            // as NotSuccessful, and RetriedEvent still points to it.
                            lock (UpdateGroupsExecutionQueue)
                            {
                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotSuccessful, true);
                            }
                            continue;
                        }
                        catch (SWConfigDataSharedLib.Exceptions.SBaseException e)
                        {
                            Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateGroups", e);
                            ReloadConfiguration();
                            // The request is tried once more after the reload, then fails.
                            if (GroupChangedEvent != RetriedEvent) { RetriedEvent = GroupChangedEvent; continue; }
                            lock (UpdateGroupsExecutionQueue)
                            {
                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotSuccessful, true);
                            }
                            continue;
                        }
                        catch (ThreadAbortException)
                        {
                            // Rethrown so the outer handler can end the thread, instead of the
                            // general handler below treating the abort as a failed request.
                            throw;
                        }
                        catch (Exception e)
                        {
                            // These tests match by the leading text of e.ToString(), which begins
                            // with the exception's full type name. A match gets the same reload
                            // and single retry as the typed handlers, but nothing is logged on the
                            // retry path.
                            if (e.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SDBConcurrencyException"))
                            {
                                ReloadConfiguration();
                                if (GroupChangedEvent != RetriedEvent) { RetriedEvent = GroupChangedEvent; continue; }
                            }
                            if (e.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SBaseException"))
                            {
                                ReloadConfiguration();
                                if (GroupChangedEvent != RetriedEvent) { RetriedEvent = GroupChangedEvent; continue; }
                            }
                            // Any other failure, or one of those failing again after its retry,
                            // is logged and the request is dequeued with NotSuccessful.
                            Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateGroups", e);
                            lock (UpdateGroupsExecutionQueue)
                            {
                                UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.NotSuccessful, true);
                            }
                            continue;
                        }
                        // Reached after every action that finished without continuing. This
                        // includes moves that changed nothing and actions that none of the
                        // branches above handle, all dequeued as OK.
                        lock (UpdateGroupsExecutionQueue)
                        {
                            UpdateGroupsExecutionQueue.Dequeue(GroupChangedEvent, RESULT.OK, true);
                        }
                    }
                    // Logs what is left in the queue after draining. This is normally empty,
                    // unless a producer added requests after the last Count check.
                    lock(UpdateGroupsExecutionQueue)
                    {
                        Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:UpdateGroups:Completed", UpdateGroupsExecutionQueue);
                    }
                }
                catch (ThreadAbortException)
                {
                    // The only way out of the outer loop. The thread leaves through the
                    // LeaveThread trace below.
                    Tracing.Controller.LogMessage("QueueController::CDSCache:UpdateGroups:Exit thread");
                    break;
                }
                catch (Exception e)
                {
                    // Failures outside request handling, such as in the wait or the logging, are
                    // logged. The thread then waits for the next signal with a fresh RetriedEvent.
                    Tracing.Controller.TryLogException("QueueController::CDSCache:UpdateGroups", e);
                }
            }
            // Closes the EnterThread trace opened at the start of the method. It runs only after
            // the abort handler has broken the loop.
            Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:UpdateGroups");
        }
    }
}
