/*
 * Runs a background worker loop that drains two queues of group membership requests and applies
 * each one either to the server group configuration or to a PBX plug-in's virtual groups. The
 * priority queue is drained before the normal one. Each pass waits until CDSInfo reports
 * initialization. It then peeks the head entry, rejects it if invalid, dispatches on its action
 * (create, delete, rename, sync check, log on or off, reorder) and dequeues it with a result code.
 * A server group is handled with its derived logged-off, sorted, logon-control, supervisor,
 * view-only and view-restricted groups, whose names come from GetGroupName. Configuration
 * exceptions reload the configuration and retry the entry once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;

using ExtensionMethods = SharedExtensions.ExtensionMethods;
using WaitHandlesExtensionMethods = SharedExtensions.WaitHandlesExtensionMethods;

using TracingExtensionMethods = Trace.TracingExtensionMethods;

using SharedExtensions;

/**
@class PriviTro::GroupInfo
@brief Alle Gruppenfunktionen
*/
namespace PriviTro
  {
  /// @brief Alle Gruppenfunktionen
  public static partial class GroupInfo
    {
    #region private
    /**
    @brief Update groups via LogOn/LogOff
    */
    private static void UpdateGroups()
      {
      // Opens the thread-wide trace scope that the matching LeaveThreadEx closes after the loop
      // ends. The inner EnterThread and LeaveThread pair brackets just one pass.
      TracingExtensionMethods.EnterThreadEx(Trace.Tracing.Default, Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups");

      // Each iteration is one pass. The condition blocks in WaitOrExit on
      // Globals.UpdateGroupsThreadEvent, and the loop ends when that call returns true.
      do
        {
        // No queue entry is touched until the configuration client is initialized. The thread
        // sleeps one second and then still goes through the wait in the loop condition, so each
        // attempt costs the sleep plus however long the wait blocks.
        if (!CDSInfo.IsInitialized)
          {
          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Velvodex lib manager not initialized, waiting...");

          Thread.Sleep(1000);
          }
        else
          {
          Trace.Tracing.Default.EnterThread(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups");

          try
            {
            // Only one queue is traced at the start of a pass: the priority queue when it holds
            // entries, otherwise the normal queue.
            if (UpdatePriorityGroupsExecutionQueue.Count != 0) { Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Updating groups (prio)", UpdatePriorityGroupsExecutionQueue); }
            else { Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Updating groups", UpdateGroupsExecutionQueue); }
            // Remembers the last entry that was granted a retry after a configuration exception,
            // compared by reference. Example: entry E throws, so RetriedEntry becomes E and the
            // loop continues with E still at the head; when E throws again, E equals RetriedEntry
            // and it is dequeued with NotOK.
            MembershipEventArgs RetriedEntry = null;
            // Both counts are re-read on every iteration, so entries added while a pass runs are
            // handled in the same pass. The pass ends only once both queues are seen empty.
            while (UpdateGroupsExecutionQueue.Count != 0 || UpdatePriorityGroupsExecutionQueue.Count != 0)
              {
              // The queue choice is re-evaluated for every entry, so a priority entry that arrives
              // mid-pass is taken on the very next iteration.
              bool IsPriorityUpdate = UpdatePriorityGroupsExecutionQueue.Count != 0;
              // Peek leaves the entry at the head of its queue. It is removed only by one of the
              // Dequeue calls, so every path below must either dequeue it or deliberately leave it
              // for one retry. Priority entries are always taken before normal ones.
              MembershipEventArgs Entry = (IsPriorityUpdate) ? UpdatePriorityGroupsExecutionQueue.Peek() : UpdateGroupsExecutionQueue.Peek();

              try
                {
                Trace.Tracing.Default.LogObject(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Membership entry", Entry);
                // Actions that need a user are refused before any group is touched when the user
                // name is empty or UserInfo does not know it for the entry's plug-in. The entry
                // leaves with NotOK and the loop goes on to the next one.
                if (Entry.Action.IsOneOf(GroupAction.Add, GroupAction.AddVirtual, 
                  GroupAction.Remove, GroupAction.RemoveVirtual, 
                  GroupAction.MoveTop, GroupAction.MoveDown, GroupAction.MoveTop, GroupAction.MoveBottom) &&
                  ((Entry.UserName == string.Empty) || (!UserInfo.ContainsUserName(Entry.UserName, Entry.PlugIn))))
                  {
                  // The two log texts only distinguish whether the entry carries a plug-in; the
                  // dequeue that follows is the same in both cases.
                  if (PlugInInterface.Definitions.PlugInEntry.IsNullOrDefault(Entry.PlugIn)) { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:No user name found or user does not exist, removing from queue..."); }
                  else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:No virtual user name found or user does not exist, removing from queue..."); }

                  if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                  else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }

                  continue;
                  }
                // Actions that work on an existing group are refused the same way when the group
                // name is empty or ContainsGroupName does not find it for the entry's plug-in.
                // Create and CreateVirtual are checked separately, by empty name only.
                if (Entry.Action.IsOneOf(GroupAction.Delete, GroupAction.DeleteVirtual, GroupAction.SyncCheck, GroupAction.SyncCheckVirtual,
                  GroupAction.MoveTop, GroupAction.MoveDown, GroupAction.MoveTop, GroupAction.MoveBottom) &&
                  ((Entry.GroupName == string.Empty) || (!ContainsGroupName(Entry.GroupName, Entry.PlugIn))))
                  {
                  if (PlugInInterface.Definitions.PlugInEntry.IsNullOrDefault(Entry.PlugIn)) { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:No group name found, removing from queue..."); }
                  else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:No virtual group name found, removing from queue..."); }

                  if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                  else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }

                  continue;
                  }

                // A create request needs only a non-empty name here. Whether the group already
                // exists is decided later, under the writer lock.
                if (Entry.Action.IsOneOf(GroupAction.Create, GroupAction.CreateVirtual) && (Entry.GroupName == string.Empty))
                  {
                  if (PlugInInterface.Definitions.PlugInEntry.IsNullOrDefault(Entry.PlugIn)) { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:No group name found, removing from queue..."); }
                  else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:No virtual group name found, removing from queue..."); }

                  if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                  else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }

                  continue;
                  }

                // Virtual actions are carried out through Entry.PlugIn, so an entry without a
                // plug-in is dropped with NotOK instead of staying at the head of the queue.
                if (Entry.Action.IsOneOf(GroupAction.SyncCheckVirtual, GroupAction.CreateVirtual, GroupAction.AddVirtual, GroupAction.RemoveVirtual, GroupAction.DeleteVirtual) && (Entry.PlugIn == null))
                  {
                  Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Plug-in not yet ready, removing from queue...");

                  if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                  else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }

                  continue;
                  }

                // The entry's group name is replaced by the result of GetEveryOneGroup. Entry is
                // the queued object itself, so every branch below, the dequeue call and any retry
                // of this entry see the replaced name.
                Entry.GroupName = GetEveryOneGroup(Entry.GroupName);

                // Two separate if-chains follow: one for Create and Delete, one for all other
                // actions. Each action value matches at most one branch across both chains, so
                // only one handler runs per entry.
                if (Entry.Action == GroupAction.Create)
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Creating new group", Entry.GroupName);
                  // The group entry is built inside the upgradable-reader scope. The existence
                  // check and the insert share one writer scope nested inside it. Each lock object
                  // is disposed at the end of its using block, even when an exception leaves it.
                  using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                    {
                    // The name, comment and calling type depend on Entry.Type. For a type no
                    // branch handles, nothing sets a name, and only the non-empty check below
                    // decides whether the group is added.
                    var Group = new SWConfigDataClientLib.Proxies.Groups.GroupEntry();
                    
                    // Normal and Special keep the base name as given; every other type passes the
                    // base name through GetGroupName to get its derived name.
                    if (Entry.Type == PlugInInterface.Enums.GroupType.Normal)
                      {
                      Group.Name = Entry.GroupName;
                      Group.Comment = "Users in this group are logged on agents and used for call delivery";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.LoggedOff)
                      {
                      Group.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff); 
                      Group.Comment = "Users in this group are logged off agents and not used for call delivery";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.Sorted)
                      {
                      Group.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted); 
                      Group.Comment = "Users in this group are used for sorting agents.";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.SourceGroup;
                      // The sorted group starts with copies of the memberships of the base group
                      // and of its logged-off group, both looked up in the local collection by
                      // name.
                      Group.MembershipEntryCollection.CopyFrom(Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(Entry.GroupName).MembershipEntryCollection);
                      Group.MembershipEntryCollection.CopyFrom(Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff)).MembershipEntryCollection);
                      {
                      // Copied positions are replaced by a fresh numbering from zero in the order
                      // the collection enumerates. Example: three copied memberships get positions
                      // 0, 1 and 2.
                      int Position = 0;
                      foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry MemberEntry in Group.MembershipEntryCollection)
                        {
                        MemberEntry.Position = Position;
                        Position++;
                        }
                      }
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.LogonControl)
                      {
                      Group.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LogonControl);
                      Group.Comment = "Users in this group are automatically logged on and off depending on their status";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.Supervisor)
                      {
                      Group.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Supervisor); 
                      Group.Comment = "Users in this group are supervisors";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.ViewOnly)
                      {
                      Group.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewOnly); 
                      Group.Comment = "Users in this group are able to see the agents in this group but cannot perform any actions.";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.ViewRestricted)
                      {
                      Group.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewRestricted);
                      Group.Comment = "Users in this group are treated as restricted users. Use these groups to restrict the groups visible to these users.";
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    else if (Entry.Type == PlugInInterface.Enums.GroupType.Special)
                      {
                      Group.Name = Entry.GroupName;
                      // A Special group takes its comment from Entry.Description instead of a
                      // fixed text.
                      Group.Comment = Entry.Description;
                      Group.CallingType = SWConfigDataClientLib.Proxies.Groups.GroupCallingType.Sequential;
                      }
                    
                    // Every created group gets a calling timeout of 60 and a last-called position
                    // of zero, whatever its type.
                    Group.CallingTimeout = 60;
                    Group.LastCalledPosition = 0;
                    
                    // An empty name, for example from a type no branch handled, skips the add. The
                    // entry still leaves with OK, because no continue is reached.
                    if(!String.IsNullOrEmpty(Group.Name))
                      {
                      using (new Lock(LockGroupEnum, LockType.Writer, true))
                        {
                        // Checking existence inside the writer scope means a name that is already
                        // present makes this request a logged no-op. It still leaves with
                        // RESULT.OK.
                        if(!Groups.containsGroupByName(Group.Name))
                          {
                          Groups.PrimaryCollection.Add(Group);
                          
                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Updating groups");
                          
                          // Groups.Update() writes the changed collection once, after the add. An
                          // exception from it goes to the catch blocks at the end of the loop
                          // body.
                          Groups.Update();
                          
                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Update completed");
                          }
                        else
                          {
                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group already exist, cancel update");
                          }
                        }
                      }
                    }
                  }
                else if (Entry.Action == GroupAction.Delete)
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Deleting group", Entry.GroupName);
                  // Deletion covers the base group and its six derived groups, seven names in all.
                  // Each is removed only when both its ID lookup and its name lookup succeed, and
                  // a missing member of the set is skipped without a message. Groups.Update() is
                  // then called once for all removals.
                  using (new Lock(LockGroupEnum, LockType.Writer, true))
                    {
                    string Value;

                    // The ID comes back as a string and is converted with ToInt32 to fetch the
                    // object to remove by primary key.
                    if(TryGetGroupIDFromGroupName(Entry.GroupName, out Value) && (Groups.containsGroupByName(Entry.GroupName))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    if(TryGetGroupIDFromGroupName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff), out Value) && (Groups.containsGroupByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff)))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    if(TryGetGroupIDFromGroupName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted), out Value) && (Groups.containsGroupByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted)))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    if(TryGetGroupIDFromGroupName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LogonControl), out Value) && (Groups.containsGroupByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LogonControl)))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    if(TryGetGroupIDFromGroupName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Supervisor), out Value) && (Groups.containsGroupByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Supervisor)))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    if(TryGetGroupIDFromGroupName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewOnly), out Value) && (Groups.containsGroupByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewOnly)))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    if(TryGetGroupIDFromGroupName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewRestricted), out Value) && (Groups.containsGroupByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewRestricted)))) { Groups.PrimaryCollection.Remove(Groups.PrimaryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(Value))); }
                    
                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Updating groups");
                      
                    Groups.Update();
                    
                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Update completed");
                    }
                  }

                // Start of the second chain. Virtual create only forwards the request to the
                // plug-in; no local collection is changed here.
                if (Entry.Action == GroupAction.CreateVirtual)
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Creating new virtual group", Entry.GroupName);

                  // The plug-in call is skipped when SkipPlugInAction is set, and the
                  // null-conditional call does nothing when Pbx is null.
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.CreateGroup(Entry.GroupName, Entry.Type, Entry.PlugIn); }
                  }
                else if (Entry.Action == GroupAction.DeleteVirtual)
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Deleting virtual group", Entry.GroupName);

                  // The plug-in is asked to delete the group once per type, seven calls in the
                  // same order as the server-side deletion: Normal, LoggedOff, Sorted,
                  // LogonControl, Supervisor, ViewOnly, ViewRestricted.
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.Normal, Entry.PlugIn); }
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff, Entry.PlugIn); }
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted, Entry.PlugIn); }
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.LogonControl, Entry.PlugIn); }
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.Supervisor, Entry.PlugIn); }
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewOnly, Entry.PlugIn); }
                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.DeleteGroup(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewRestricted, Entry.PlugIn); }
                  }
                else if (Entry.Action == GroupAction.SyncCheck)
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Checking group", Entry.GroupName);

                  // NeedToUpdateGroup only decides whether the new sorted membership is traced.
                  // The sorted group is written back at the end of every sync check either way.
                  var NeedToUpdateGroup = false;
                  using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                    {
                    // The base, logged-off and sorted groups come from the local collection. The
                    // global sorted list is a ListEx of user names stored as the "Members"
                    // property of the SortedGlobal type, with a new empty list passed as the
                    // default.
                    var GroupAvailable = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(Entry.GroupName);
                    var GroupAvailableLog = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff));
                    var GroupSorted = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted));
                    var GroupSortedGlobal = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.SortedGlobal, "Members", new ListEx<string>(), true);
                    // Only initialized PBX plug-ins are collected. When the global list is pruned
                    // below, a name whose plug-in is known but missing from this set is kept.
                    var PlugIns = (from KeyValuePair<Guid, PlugInInterface.Definitions.PlugInEntry> PlugIn in ExternalDevicesInterop.PlugInInfo.GetAllPbxPlugIns()
                                   where PlugIn.Value.Initialized
                                   select new { Key = PlugIn.Key, Value = PlugIn.Value}).ToDictionary(PlugIn => PlugIn.Key, PlugIn => PlugIn.Value);

                    // Appending a zero makes Max work on an empty sorted group too.
                    int Position = (from SWConfigDataClientLib.Proxies.Groups.MembershipEntry Member in GroupSorted.MembershipEntryCollection select Member.Position).Concat(new[] { 0 }).Max();

                    // An empty sorted group gives 0, so its first added member gets position 0.
                    // Otherwise numbering continues one past the highest position. Example:
                    // positions 0, 1 and 4 give a maximum of 4, so added members get 5, 6 and so
                    // on.
                    if (Position != 0) { Position++; }

                    // Add missing to sorted groups 
                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry MemberEntry in GroupAvailable.MembershipEntryCollection)
                      {
                      string MemberValue;

                      // A member whose user ID has no known user name is skipped entirely. It is
                      // added neither to the sorted group nor to the global list.
                      if (!UserInfo.TryGetUserNameFromUserID(MemberEntry.UserID.ToString(CultureInfo.InvariantCulture), out MemberValue)) { continue; }

                      // A member missing from the sorted group is appended under a writer scope.
                      // Position++ hands out each value once, so members added in one check get
                      // consecutive positions.
                      if (!GroupSorted.MembershipEntryCollection.ContainsObjectByPrimaryKey(MemberEntry.UserID, GroupSorted.GroupID))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged on user to sorted group", MemberValue);

                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupSorted.MembershipEntryCollection.Add(new SWConfigDataClientLib.Proxies.Groups.MembershipEntry()
                            {
                              UserID = MemberEntry.UserID,
                              GroupID = GroupSorted.GroupID,
                              Position = Position++
                            });
                          }

                        NeedToUpdateGroup = true;
                        }

                      // The global list is keyed by user name and checked independently of the
                      // sorted group. A member already in the sorted group is still added to the
                      // global list if absent there.
                      if (!GroupSortedGlobal.Contains(MemberValue))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged on user to global sorted group", MemberValue);

                        GroupSortedGlobal.Add(MemberValue);
                        }
                      }

                    // Same pass for the logged-off group with the same position counter, so
                    // logged-off members added in this check come after the logged-on ones.
                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry MemberEntry in GroupAvailableLog.MembershipEntryCollection)
                      {
                      string MemberValue;

                      if (!UserInfo.TryGetUserNameFromUserID(MemberEntry.UserID.ToString(CultureInfo.InvariantCulture), out MemberValue)) { continue; }

                      if (!GroupSorted.MembershipEntryCollection.ContainsObjectByPrimaryKey(MemberEntry.UserID, GroupSorted.GroupID))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged off user to sorted group", MemberValue);

                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupSorted.MembershipEntryCollection.Add(new SWConfigDataClientLib.Proxies.Groups.MembershipEntry()
                            {
                              UserID = MemberEntry.UserID,
                              GroupID = GroupSorted.GroupID,
                              Position = Position++
                            });
                          }

                        NeedToUpdateGroup = true;
                        }

                      if (!GroupSortedGlobal.Contains(MemberValue))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged off user to global sorted group", MemberValue);

                        GroupSortedGlobal.Add(MemberValue);
                        }
                      }

                    // Users of each initialized plug-in's virtual normal and logged-off groups of
                    // the same name are also added to the global list. The list then holds server
                    // and plug-in users in one ordering. The default plug-in entry is skipped.
                    foreach (KeyValuePair<Guid, PlugInInterface.Definitions.PlugInEntry> PlugIn in PlugIns)
                      {
                      if (PlugInInterface.Definitions.PlugInEntry.IsDefault(PlugIn.Value)) { continue; }

                      Trace.Tracing.Default.LogObject(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing users from plug-in to global sorted group", PlugIn.Value);

                      var GroupNormal = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Normal, "Members", new ListEx<string>(), true, PlugIn.Value);
                      var GroupLogOff = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff, "Members", new ListEx<string>(), true, PlugIn.Value);

                      foreach (string MemberEntry in GroupNormal.Where(GroupMember => !GroupSortedGlobal.Contains(GroupMember)))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged on user to global sorted group", MemberEntry);
                        GroupSortedGlobal.Add(MemberEntry);
                        }

                      foreach (string MemberEntry in GroupLogOff.Where(GroupMember => !GroupSortedGlobal.Contains(GroupMember)))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged off user to global sorted group", MemberEntry);
                        GroupSortedGlobal.Add(MemberEntry);
                        }
                      }

                    // Removals are collected first and applied after both scans, so nothing is
                    // changed while it is being enumerated. The list holds two kinds of items:
                    // membership entries for the sorted group and user names for the global list.
                    var RemoveMemberEntries = new List<object>();

                    // Remove too many from sorted group

                    // Velvodex server data
                    foreach (SWConfigDataClientLib.Proxies.Groups.MembershipEntry MemberEntry in GroupSorted.MembershipEntryCollection)
                      {
                      // A sorted-group member is kept when it is in either the logged-on or the
                      // logged-off group. Otherwise it is removed, unless its user name cannot be
                      // resolved, in which case it stays in place.
                      if (GroupAvailable.MembershipEntryCollection.ContainsObjectByPrimaryKey(MemberEntry.UserID, GroupAvailable.GroupID)) { continue; }

                      if (GroupAvailableLog.MembershipEntryCollection.ContainsObjectByPrimaryKey(MemberEntry.UserID, GroupAvailableLog.GroupID)) { continue; }

                      string MemberValue;

                      if (!UserInfo.TryGetUserNameFromUserID(MemberEntry.UserID.ToString(CultureInfo.InvariantCulture), out MemberValue)) { continue; }

                      Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Removing user from sorted group", MemberValue);

                      RemoveMemberEntries.Add(MemberEntry);
                      }

                    // Global membership
                    foreach (string MemberEntry in GroupSortedGlobal.Where(Name => !string.IsNullOrEmpty(Name)))
                      {
                      PlugInInterface.Definitions.PlugInEntry PlugIn;

                      if (PriviTro.ExternalDevicesInterop.PlugInInfo.TryGetPbxPlugInFromUserName(MemberEntry, out PlugIn))
                        {
                        if (!PlugIns.ContainsValue(PlugIn)) { continue; }

                        var GroupNormal = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Normal, "Members", new ListEx<string>(), true, PlugIn);
                        var GroupLogOff = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff, "Members", new ListEx<string>(), true, PlugIn);

                        if (GroupNormal.Contains(MemberEntry)) { continue; }
                        if (GroupLogOff.Contains(MemberEntry)) { continue; }

                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Removing user from global sorted group", MemberEntry);
                        }
                      else if (Regex.IsMatch(MemberEntry, ".*_{\\b[A-F0-9]{8}(?:-[A-F0-9]{4}){3}-[A-F0-9]{12}\\b}", RegexOptions.IgnoreCase))
                        {
                        Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Removing user from global sorted group", MemberEntry);
                        }
                      else { continue; }

                      RemoveMemberEntries.Add(MemberEntry);
                      }

                    // Each queued removal sets NeedToUpdateGroup, even when the item is already
                    // gone. Membership entries are removed under a writer scope; names are removed
                    // from the list directly.
                    foreach (object RemoveMemberEntry in RemoveMemberEntries)
                      {
                      if ((RemoveMemberEntry is SWConfigDataClientLib.Proxies.Groups.MembershipEntry) &&
                        GroupSorted.MembershipEntryCollection.ContainsObjectByPrimaryKey(((SWConfigDataClientLib.Proxies.Groups.MembershipEntry)RemoveMemberEntry).UserID, ((SWConfigDataClientLib.Proxies.Groups.MembershipEntry)RemoveMemberEntry).GroupID))
                        {
                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupSorted.MembershipEntryCollection.Remove((SWConfigDataClientLib.Proxies.Groups.MembershipEntry)RemoveMemberEntry);
                          }
                        }

                      if (RemoveMemberEntry is String && GroupSortedGlobal.Contains((String)RemoveMemberEntry))
                        {
                        GroupSortedGlobal.Remove((String)RemoveMemberEntry);
                        }

                      NeedToUpdateGroup = true;
                      }

                    if (NeedToUpdateGroup) { Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Updating sorted group", GroupSorted.MembershipEntryCollection); }
                    
                    using (new Lock(LockGroupEnum, LockType.Writer, true))
                      {
                      // The sorted group is written with Update(true) on every sync check, whether
                      // or not any membership changed.
                      GroupSorted.Update(true);
                      }

                    Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Updating global sorted group", GroupSortedGlobal);

                    // The global list is stored back after the server update, so the property
                    // holds both the additions and the removals of this check.
                    SetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.SortedGlobal, "Members", GroupSortedGlobal, true);

                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Update completed");
                    }
                  }
                else if (Entry.Action == GroupAction.SyncCheckVirtual)
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Verbose, "QueueController::GroupInfo:UpdateGroups:Checking virtual group", Entry.GroupName);

                  // The virtual check works on name lists stored as properties for Entry.PlugIn,
                  // not on server group objects.
                  var GroupNormal = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Normal, "Members", new ListEx<string>(), true, Entry.PlugIn);
                  var GroupLogOff = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff, "Members", new ListEx<string>(), true, Entry.PlugIn);
                  var GroupSorted = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted, "Members", new ListEx<string>(), true, Entry.PlugIn);

                  // Add missing to sorted groups 
                  foreach (string MemberEntry in GroupNormal.Where(GroupMember => !GroupSorted.Contains(GroupMember)))
                    {
                    Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged on user to virtual sorted group", MemberEntry);
                    GroupSorted.Add(MemberEntry);
                    }

                  foreach (string MemberEntry in GroupLogOff.Where(GroupMember => !GroupSorted.Contains(GroupMember)))
                    {
                    Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Synchronizing logged off user to virtual sorted group", MemberEntry);
                    GroupSorted.Add(MemberEntry);
                    }

                  var RemoveMemberEntries = new List<string>();

                  // Remove too many from sorted group
                  foreach (string MemberEntry in GroupSorted)
                    {
                    if (GroupNormal.Contains(MemberEntry)) { continue; }

                    if (GroupLogOff.Contains(MemberEntry)) { continue; }

                    Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Removing user from virtual sorted group", MemberEntry);

                    RemoveMemberEntries.Add(MemberEntry);
                    }

                  // Removal happens after the scan so that GroupSorted is not modified while it is
                  // being enumerated.
                  foreach (var RemoveMemberEntry in RemoveMemberEntries) { GroupSorted.Remove(RemoveMemberEntry); }

                  Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Updating virtual sorted group", GroupSorted);

                  // The sorted list is stored before the plug-in's own SyncCheck runs. That call
                  // is skipped for SkipPlugInAction or a null Pbx.
                  SetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted, "Members", GroupSorted, true, Entry.PlugIn);

                  if (!Entry.SkipPlugInAction) { Entry.PlugIn.Pbx?.SyncCheck(Entry.GroupName, Entry.PlugIn); }
                  }
                else if (Entry.Action == GroupAction.Rename)
                  {
                  // Only the six derived groups are renamed here. Their current names come from
                  // PreviousGroupName and their new names from GroupName, both through
                  // GetGroupName. Example: with old base name A and new base name B,
                  // GetGroupName(A, Sorted) becomes GetGroupName(B, Sorted).
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Renaming special groups for group", Entry.PreviousGroupName);

                  var GroupNameLoggedOff = GetGroupName(Entry.PreviousGroupName, PlugInInterface.Enums.GroupType.LoggedOff);
                  var GroupNameSorted = GetGroupName(Entry.PreviousGroupName, PlugInInterface.Enums.GroupType.Sorted);
                  var GroupNameLogonControl = GetGroupName(Entry.PreviousGroupName, PlugInInterface.Enums.GroupType.LogonControl);
                  var GroupNameSupervisor = GetGroupName(Entry.PreviousGroupName, PlugInInterface.Enums.GroupType.Supervisor);
                  var GroupNameViewOnly = GetGroupName(Entry.PreviousGroupName, PlugInInterface.Enums.GroupType.ViewOnly);
                  var GroupNameViewRestricted = GetGroupName(Entry.PreviousGroupName, PlugInInterface.Enums.GroupType.ViewRestricted);
                  
                  using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                    {
                    // Each derived group is looked up once before any rename, so the lookups all
                    // use the old names.
                    var GroupEntryLoggedOff = Groups.PrimaryCollection.ContainsEntryInLocalCollectionByName(GroupNameLoggedOff) ? Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupNameLoggedOff) : null;
                    var GroupEntrySorted = Groups.PrimaryCollection.ContainsEntryInLocalCollectionByName(GroupNameSorted) ? Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupNameSorted) : null;
                    var GroupEntryLogonControl = Groups.PrimaryCollection.ContainsEntryInLocalCollectionByName(GroupNameLogonControl) ? Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupNameLogonControl) : null;
                    var GroupEntrySupervisor = Groups.PrimaryCollection.ContainsEntryInLocalCollectionByName(GroupNameSupervisor) ? Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupNameSupervisor) : null;
                    var GroupEntryViewOnly = Groups.PrimaryCollection.ContainsEntryInLocalCollectionByName(GroupNameViewOnly) ? Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupNameViewOnly) : null;
                    var GroupEntryViewRestricted = Groups.PrimaryCollection.ContainsEntryInLocalCollectionByName(GroupNameViewRestricted) ? Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GroupNameViewRestricted) : null;

                    // A derived group that is missing under the old name is logged and skipped, so
                    // whatever part of the set exists is still renamed.
                    if (GroupEntryLoggedOff != null)
                      {
                      using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                        {
                        GroupEntryLoggedOff.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff);
                        }
                      }
                    else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group {0} not found", GroupNameLoggedOff); }
                    if (GroupEntrySorted != null)
                      {
                      using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                        {
                        GroupEntrySorted.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted);
                        }
                      }
                    else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group {0} not found", GroupNameSorted); }
                    if (GroupEntryLogonControl != null)
                      {
                      using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                        {
                        GroupEntryLogonControl.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LogonControl);
                        }
                      }
                    else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group {0} not found", GroupNameLogonControl); }
                    if (GroupEntrySupervisor != null)
                      {
                      using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                        {
                        GroupEntrySupervisor.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Supervisor);
                        }
                      }
                    else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group {0} not found", GroupNameSupervisor); }
                    if (GroupEntryViewOnly != null)
                      {
                      using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                        {
                        GroupEntryViewOnly.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewOnly);
                        }
                      }
                    else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group {0} not found", GroupNameViewOnly); }
                    if (GroupEntryViewRestricted != null)
                      {
                      using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                        {
                        GroupEntryViewRestricted.Name = GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.ViewRestricted);
                        }
                      }
                    else { Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Group {0} not found", GroupNameViewRestricted); }

                    // The "PreviousName" property is cleared, then the new names are written with
                    // Groups.Update() under a writer scope.
                    SetGroupProperty(Entry.GroupName, "PreviousName", string.Empty, true);

                    using (new Lock(LockGroupEnum, LockType.Writer, true))
                      {
                      Groups.Update();
                      }

                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Update completed");
                    }
                  }
                else if (Entry.Action.IsOneOf(GroupAction.Add, GroupAction.Remove))
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Changing group membership", Entry.GroupName);

                  // IsSpecialGroupRequired is set before any limit check, so it is set even when
                  // the request is then refused.
                  SetGroupProperty(Entry.GroupName, "IsSpecialGroupRequired", true, true);

                  using (new Lock(LockGroupEnum, LockType.UpgradableReader, true))
                    {
                    var GroupAvailable = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(Entry.GroupName);
                    var GroupAvailableLog = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.LoggedOff));

                    // The result of the ID lookup is not tested. The user name already passed
                    // ContainsUserName at the top of the loop, and the ID string is converted with
                    // ToInt32 for each primary-key lookup below.
                    UserInfo.TryGetUserIDFromUserName(Entry.UserName, out string UserID);
                    Trace.Tracing.Default.LogInt(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Members in logged on group", GroupAvailable.MembershipEntryCollection.Count);
                    Trace.Tracing.Default.LogInt(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Members in logged off group", GroupAvailableLog.MembershipEntryCollection.Count);

                    if (Entry.Action == GroupAction.Remove)
                      {
                      // Remove is refused when the logged-on group has MinMembers or fewer
                      // members, with zero meaning no minimum. Example: MinMembers 2 with two
                      // logged-on members gives NotAllowed; three members pass. The continue
                      // leaves the using block, which disposes its lock first.
                      if ((GroupAvailable.MembershipEntryCollection.Count <= Entry.MinMembers) && (Entry.MinMembers != 0))
                        {
                        Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Not allowed, to few users");

                        if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }
                        else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }

                        continue;
                        }

                      // A user who is not in the logged-on group is refused with NotAllowed
                      // instead of being treated as a no-op.
                      if (!GroupAvailable.MembershipEntryCollection.ContainsObjectByPrimaryKey(ExtensionMethods.ToInt32(UserID), GroupAvailable.GroupID))
                        {
                        Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Not allowed, member to be logged off is not in logged on group");

                        if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }
                        else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }

                        continue;
                        }

                      // LogOffUserFromGroup runs before the server memberships are moved.
                      LogOffUserFromGroup(Entry.GroupName, Entry.UserName);

                      Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Moving member from logged on to logged off group", Entry.UserName);

                      SWConfigDataClientLib.Proxies.Groups.MembershipEntry MemberEntry;

                      // The membership object is moved, not recreated. It is removed from the
                      // logged-on group, which is then updated, and the same object gets the
                      // logged-off group's ID and position 0. The else branch only runs if the
                      // membership disappeared after the check above.
                      if (GroupAvailable.MembershipEntryCollection.ContainsObjectByPrimaryKey(ExtensionMethods.ToInt32(UserID), GroupAvailable.GroupID))
                        {
                        MemberEntry = GroupAvailable.MembershipEntryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(UserID), GroupAvailable.GroupID);
                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupAvailable.MembershipEntryCollection.Remove(MemberEntry);

                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Updating logged on group");

                          GroupAvailable.Update(true);
                          }
                        }
                      else { MemberEntry = new SWConfigDataClientLib.Proxies.Groups.MembershipEntry(); }

                      MemberEntry.UserID = ExtensionMethods.ToInt32(UserID);
                      MemberEntry.Position = 0;
                      MemberEntry.GroupID = GroupAvailableLog.GroupID;

                      // The logged-off group is changed and updated only when it lacks the user.
                      // An existing membership is left as it is and only logged.
                      if (!GroupAvailableLog.MembershipEntryCollection.ContainsObjectByPrimaryKey(MemberEntry.UserID, MemberEntry.GroupID))
                        {
                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupAvailableLog.MembershipEntryCollection.Add(MemberEntry);

                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Updating logged off group");

                          GroupAvailableLog.Update(true);
                          }
                        }
                      else { Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:User is already in logged off group", Entry.UserName); }

                      // A history record is written only when Entry.Logging is set.
                      if (Entry.Logging)
                        {
                        Database.SetGroupsInfo(Entry.GroupName, Entry.UserName, string.Empty, "logged off", 0, PlugInInterface.Enums.PostProcessingCause.None, null, null, Entry.ChangedBy, Entry.ChangedFrom);
                        }
                      }
                    else if (Entry.Action == GroupAction.Add)
                      {
                      // Add is refused when the logged-on group already has MaxMembers or more
                      // members, with zero meaning no limit. Example: MaxMembers 5 with five
                      // members gives NotAllowed; four pass. The user need not be in the
                      // logged-off group; a new membership object is made then.
                      if ((GroupAvailable.MembershipEntryCollection.Count >= Entry.MaxMembers) && (Entry.MaxMembers != 0))
                        {
                        Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Not allowed, to many users");

                        if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }
                        else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }

                        continue;
                        }

                      // LogOnUserToGroup runs before the server memberships are moved.
                      LogOnUserToGroup(Entry.GroupName, Entry.UserName);

                      Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Moving member from logged off to logged on group", Entry.UserName);

                      SWConfigDataClientLib.Proxies.Groups.MembershipEntry MemberEntry;

                      // Mirror of the log-off move: the membership leaves the logged-off group,
                      // which is updated, then joins the logged-on group at position 0.
                      if (GroupAvailableLog.MembershipEntryCollection.ContainsObjectByPrimaryKey(ExtensionMethods.ToInt32(UserID), GroupAvailableLog.GroupID))
                        {
                        MemberEntry = GroupAvailableLog.MembershipEntryCollection.GetObjectByPrimaryKey(ExtensionMethods.ToInt32(UserID), GroupAvailableLog.GroupID);
                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupAvailableLog.MembershipEntryCollection.Remove(MemberEntry);

                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Updating logged off group");

                          GroupAvailableLog.Update(true);
                          }
                        }
                      else { MemberEntry = new SWConfigDataClientLib.Proxies.Groups.MembershipEntry(); }

                      MemberEntry.UserID = ExtensionMethods.ToInt32(UserID);
                      MemberEntry.Position = 0;
                      MemberEntry.GroupID = GroupAvailable.GroupID;

                      if (!GroupAvailable.MembershipEntryCollection.ContainsObjectByPrimaryKey(MemberEntry.UserID, MemberEntry.GroupID))
                        {
                        using (new Lock(LockGroupEnum, LockType.Writer, true))
                          {
                          GroupAvailable.MembershipEntryCollection.Add(MemberEntry);

                          Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Updating logged on group");

                          GroupAvailable.Update(true);
                          }
                        }
                      else { Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:User is already in logged on group", Entry.UserName); }

                      if (Entry.Logging) { Database.SetGroupsInfo(Entry.GroupName, Entry.UserName, string.Empty, "logged on", 0, PlugInInterface.Enums.PostProcessingCause.None, null, null, Entry.ChangedBy, Entry.ChangedFrom); }
                      }

                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Update completed");
                    }

                  // Refused requests never reach this point because they continue. An applied
                  // change clears post-processing time unless the request is administrative, and
                  // always clears the user's last-agent state.
                  if (!Entry.Administrative) { UserInfo.ClearPostProcessingTime(Entry.UserName, string.Empty, Entry.Logging, Entry.ChangedBy, Entry.ChangedFrom, null); }
                  QueueInfo.ClearLastAgent(Entry.UserName, true);

                  // Every scripting engine gets the group recorded in GroupsChanged under its
                  // plain name, with the default plug-in entry as value.
                  foreach (KeyValuePair<IpPbxSrv.PBXScript, ScriptingEngine> Script in VelvodexWareInterop.ScriptingEngines)
                    {
                    Script.Value.GroupsChanged[Entry.GroupName] = PlugInInterface.Definitions.PlugInEntry.Default;
                    }
                  }
                else if (Entry.Action.IsOneOf(GroupAction.AddVirtual, GroupAction.RemoveVirtual))
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Changing virtual group membership", Entry.GroupName);

                  // Virtual membership changes use LockGroups, not LockGroupEnum. A writer scope
                  // is taken inside the upgradable-reader scope only around the log-on or log-off
                  // call.
                  using (new Lock(LockGroups, LockType.UpgradableReader, true))
                    {
                    // For a group whose type is not Normal, the user is logged on or off directly:
                    // no member limits, no plug-in call, no history record and no post-processing
                    // or last-agent reset.
                    if ((PlugInInterface.Enums.GroupType)GetGroupType(Entry.GroupName) != PlugInInterface.Enums.GroupType.Normal)
                      {
                      if (Entry.Action == GroupAction.RemoveVirtual)
                        {
                        using (new Lock(LockGroups, LockType.Writer, true))
                          {
                          LogOffUserFromGroup(Entry.GroupName, Entry.UserName, false, Entry.PlugIn);
                          }
                        }
                      else if (Entry.Action == GroupAction.AddVirtual)
                        {
                        using (new Lock(LockGroups, LockType.Writer, true))
                          {
                          LogOnUserToGroup(Entry.GroupName, Entry.UserName, false, Entry.PlugIn);
                          }
                        }
                      }
                    else
                      {
                      DataRow Group;

                      // Member counts come from the "CountGroup" property of the plug-in's normal
                      // and logged-off groups, with 0 as default. The status output is not used.
                      if (TryGetGroup(Entry.GroupName, out Group, Entry.PlugIn))
                        {
                        bool Status;

                        int CountNormal = (int)GetGroupPropertyInternal(Group, PlugInInterface.Enums.GroupType.Normal, "CountGroup", 0, out Status);
                        int CountLoggedOff = (int)GetGroupPropertyInternal(Group, PlugInInterface.Enums.GroupType.LoggedOff, "CountGroup", 0, out Status);

                        Trace.Tracing.Default.LogInt(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Members in virtual logged on group", CountNormal);
                        Trace.Tracing.Default.LogInt(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Members in virtual logged off group", CountLoggedOff);

                        if (Entry.Action == GroupAction.RemoveVirtual)
                          {
                          // RemoveVirtual is refused only when CountNormal equals MinMembers
                          // exactly, with zero meaning no minimum. Example: MinMembers 2 with
                          // CountNormal 2 gives NotAllowed; with 3 it proceeds.
                          if ((CountNormal == Entry.MinMembers) && (Entry.MinMembers != 0))
                            {
                            Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Not allowed, to few users");

                            if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }
                            else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }

                            continue;
                            }
                          using (new Lock(LockGroups, LockType.Writer, true))
                            {
                            LogOffUserFromGroup(Entry.GroupName, Entry.UserName, false, Entry.PlugIn);
                            }

                          if (!Entry.SkipPlugInAction)
                            {
                            // The cache key joins action name, group and user. Example:
                            // RemoveVirtual for group g1 and user u1 gives "RemoveVirtual|g1|u1",
                            // held for three seconds and added before the plug-in call.
                            string CacheKey = $"{Entry.Action}|{Entry.GroupName}|{Entry.UserName}";
                            ExternalDevicesInterop.PlugInInfo.DebouncingCache.Add(CacheKey, string.Empty, DateTime.Now.AddSeconds(3));
                            // Local state is changed first, then the debouncing entry is added,
                            // then the plug-in is called.
                            Entry.PlugIn.Pbx?.LogOffUserFromGroup(Entry.GroupName, Entry.UserName, Entry.PlugIn);
                            }
                          
                          if (Entry.Logging) { Database.SetGroupsInfo(Entry.GroupName, Entry.UserName, string.Empty, "logged off", 0, PlugInInterface.Enums.PostProcessingCause.None, null, null, Entry.ChangedBy, Entry.ChangedFrom, Entry.PlugIn); }
                          }
                        else if (Entry.Action == GroupAction.AddVirtual)
                          {
                          // AddVirtual is refused only when CountNormal equals MaxMembers, with
                          // zero meaning no limit. Example: MaxMembers 5 with CountNormal 5 gives
                          // NotAllowed; with 4 it proceeds.
                          if ((CountNormal == Entry.MaxMembers) && (Entry.MaxMembers != 0))
                            {
                            Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Not allowed, to many users");

                            if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }
                            else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotAllowed, true); }

                            continue;
                            }
                          using (new Lock(LockGroups, LockType.Writer, true))
                            {
                            LogOnUserToGroup(Entry.GroupName, Entry.UserName, false, Entry.PlugIn);
                            }

                          if (!Entry.SkipPlugInAction)
                            {
                            string CacheKey = $"{Entry.Action}|{Entry.GroupName}|{Entry.UserName}";
                            ExternalDevicesInterop.PlugInInfo.DebouncingCache.Add(CacheKey, string.Empty, DateTime.Now.AddSeconds(3));
                            Entry.PlugIn.Pbx?.LogOnUserToGroup(Entry.GroupName, Entry.UserName, Entry.PlugIn);
                            }
                          
                          if (Entry.Logging) { Database.SetGroupsInfo(Entry.GroupName, Entry.UserName, string.Empty, "logged on", 0, PlugInInterface.Enums.PostProcessingCause.None, null, null, Entry.ChangedBy, Entry.ChangedFrom, Entry.PlugIn); }
                          }

                        // Same follow-up as the server case, but the plug-in is passed along to
                        // each call.
                        if (!Entry.Administrative) { UserInfo.ClearPostProcessingTime(Entry.UserName, string.Empty, Entry.Logging, Entry.ChangedBy, Entry.ChangedFrom, Entry.PlugIn); }
                        QueueInfo.ClearLastAgent(Entry.UserName, true, Entry.PlugIn);

                        foreach (KeyValuePair<IpPbxSrv.PBXScript, ScriptingEngine> Script in VelvodexWareInterop.ScriptingEngines)
                          {
                          // Here GroupsChanged is keyed by the plug-in's mapped normal-group name
                          // and holds the entry's plug-in as value.
                          Script.Value.GroupsChanged[GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Normal, Entry.PlugIn)] = Entry.PlugIn;
                          }
                        }
                      else
                        {
                        // A Normal-type virtual group that TryGetGroup cannot find for the plug-in
                        // is dropped with NotOK.
                        Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Virtual group does not exist, removing from queue...");

                        if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                        else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }

                        continue;
                        }
                      }
                    }
                  }
                else if (Entry.Action.IsOneOf(GroupAction.MoveDown, GroupAction.MoveUp, GroupAction.MoveBottom, GroupAction.MoveTop))
                  {
                  Trace.Tracing.Default.LogString(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Moving user in group", Entry.GroupName);
                  
                  // The whole reorder runs under one writer scope: the global sorted list is
                  // changed first, then split per plug-in and written back.
                  using (new Lock(LockGroupEnum, LockType.Writer, true))
                    {
                    var GroupSortedGlobal = (ListEx<string>)GetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.SortedGlobal, "Members", new ListEx<string>(), true);

                    int Index;
                    // The list is searched for the name UserInfo.GetUserName returns for the user
                    // and plug-in, not for Entry.UserName itself.
                    string UserValue = UserInfo.GetUserName(Entry.UserName, Entry.PlugIn);
                    
                    switch (Entry.Action)
                      {
                      // Top and bottom remove the name and reinsert it at index 0 or at the end.
                      case GroupAction.MoveTop:
                        GroupSortedGlobal.Remove(UserValue);
                        GroupSortedGlobal.Insert(0, UserValue);
                        break;
                        
                      case GroupAction.MoveBottom:
                        GroupSortedGlobal.Remove(UserValue);
                        GroupSortedGlobal.Add(UserValue);
                        break;
                        
                      case GroupAction.MoveUp:
                        // Example: in [a, b, c], moving c up gives index 1; removing c leaves [a,
                        // b], and inserting at 1 gives [a, c, b]. A name already first gives -1
                        // and the list stays as it is.
                        Index = GroupSortedGlobal.IndexOf(UserValue) - 1;
                        
                        if (Index < 0) { break; }
                        
                        GroupSortedGlobal.Remove(UserValue);
                        GroupSortedGlobal.Insert(Index, UserValue);
                        break;
                        
                      case GroupAction.MoveDown:
                        // Example: in [a, b, c], moving a down gives index 1; removing a leaves
                        // [b, c], and inserting at 1 gives [b, a, c]. A name already last gives
                        // Count and the list stays as it is.
                        Index = GroupSortedGlobal.IndexOf(UserValue) + 1;
                        
                        if (Index >= GroupSortedGlobal.Count) { break; }
                        
                        GroupSortedGlobal.Remove(UserValue);
                        GroupSortedGlobal.Insert(Index, UserValue);
                        break;
                        }

                    Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Resulting global sorted list", GroupSortedGlobal);

                    // The global order is split by the PBX plug-in each name belongs to, keeping
                    // global order within each part. Example: [a, x, b], with a and b on one
                    // plug-in and x on another, gives [a, b] and [x].
                    ConcurrentDictionary<PlugInInterface.Definitions.PlugInEntry, ListEx<string>> GroupSorted = new ConcurrentDictionary<PlugInInterface.Definitions.PlugInEntry, ListEx<string>>();
                    foreach (string MemberEntry in GroupSortedGlobal)
                      {
                      PlugInInterface.Definitions.PlugInEntry PlugIn;
                      ExternalDevicesInterop.PlugInInfo.TryGetPbxPlugInFromUserName(MemberEntry, out PlugIn);
                      GroupSorted.TryAdd(PlugIn, new ListEx<string>());
                      GroupSorted[PlugIn].Add(MemberEntry);
                      }

                    Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Resulting sorted lists by plug-in", GroupSorted);

                    foreach (KeyValuePair<PlugInInterface.Definitions.PlugInEntry, ListEx<string>> GroupSortedIndividual in GroupSorted)
                      {
                      // Names under the default plug-in entry are applied to the server sorted
                      // group. A fresh empty entry stands in when that group is not found, so the
                      // loop and update below still run.
                      if (PlugInInterface.Definitions.PlugInEntry.IsDefault(GroupSortedIndividual.Key))
                        {
                        var GroupAvailable = Groups.PrimaryCollection.GetEntryFromLocalCollectionByName(GetGroupName(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted)) ?? new SWConfigDataClientLib.Proxies.Groups.GroupEntry();
                        
                        foreach(SWConfigDataClientLib.Proxies.Groups.MembershipEntry Member in GroupAvailable.MembershipEntryCollection)
                          {
                          // Each server member's position becomes the index of its user name
                          // within the default part of the list, not within the whole list.
                          // Example: global [a, x, b] with x on another plug-in gives a position 0
                          // and b position 1.
                          if(UserInfo.TryGetUserNameFromUserID(Member.UserID.ToString(CultureInfo.InvariantCulture), out string UserName)) { Member.Position = GroupSortedIndividual.Value.IndexOf(UserName); }
                          }
                        
                        Trace.Tracing.Default.LogObject(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Updating sorted group", GroupAvailable);

                        GroupAvailable.Update(true);

                        // The global list is saved inside this branch, so it is stored only when
                        // at least one name falls under the default plug-in entry.
                        SetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.SortedGlobal, "Members", GroupSortedGlobal, true);
                        }
                      else
                        {
                        // For other plug-ins the plug-in sorts its own group, unless
                        // SkipPlugInAction is set or Pbx is null.
                        if (!Entry.SkipPlugInAction) { GroupSortedIndividual.Key.Pbx?.SortGroupMembers(Entry.GroupName, GroupSortedIndividual.Key); }
                        }

                      // Three parallel properties are built per plug-in: names, user IDs, and a
                      // map from name to plug-in.
                      ListEx<string> GroupMembers = new ListEx<string>();
                      ListEx<string> GroupMemberIDs = new ListEx<string>();
                      DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry> GroupMemberPlugIns = new DictionaryEx<string, PlugInInterface.Definitions.PlugInEntry>();

                      foreach (string MemberEntry in GroupSortedIndividual.Value)
                        {
                        // A name whose base name has no user ID is left out of all three
                        // properties, which keeps them aligned. Example: [a, b] with only a
                        // resolvable gives Members [a] and MemberIDs [ID of a].
                        if (!UserInfo.TryGetUserIDFromUserName(UserInfo.GetUserBaseName(MemberEntry, GroupSortedIndividual.Key), out string MemberID, GroupSortedIndividual.Key)) { continue; }

                        GroupMembers.Add(MemberEntry);
                        GroupMemberIDs.Add(MemberID);
                        GroupMemberPlugIns.Add(MemberEntry, GroupSortedIndividual.Key);
                        }

                      // The three sorted properties are written for every part, including the
                      // default one.
                      SetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted, "Members", GroupMembers, true, GroupSortedIndividual.Key);
                      SetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted, "MemberIDs", GroupMemberIDs, true, GroupSortedIndividual.Key);
                      SetGroupProperty(Entry.GroupName, PlugInInterface.Enums.GroupType.Sorted, "VirtualMembers", GroupMemberPlugIns, true, GroupSortedIndividual.Key);
                      }

                    Trace.Tracing.Default.LogMessage("QueueController::GroupInfo:UpdateGroups:Update completed");
                    }
                  }
                }
              catch (SWConfigDataSharedLib.Exceptions.SDBConcurrencyException Ex)
                {
                // C# runs the first catch clause whose type matches. A configuration concurrency
                // error is handled here, logged, and the configuration reloaded before the retry
                // decision.
                TracingExtensionMethods.TryLogException(Trace.Tracing.Default, "QueueController::GroupInfo:UpdateGroups", Ex);
                CDSInfo.ReloadConfiguration();
                // After the configuration reload the same entry is still at the head and is
                // processed once more. When it fails again, it is dequeued with RESULT.NotOK, so
                // it does not block the entries behind it.
                if (Entry != RetriedEntry) { RetriedEntry = Entry; continue; }
                if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                continue;
                }
              catch (SWConfigDataSharedLib.Exceptions.SBaseException Ex)
                {
                TracingExtensionMethods.TryLogException(Trace.Tracing.Default, "QueueController::GroupInfo:UpdateGroups", Ex);
                CDSInfo.ReloadConfiguration();
                // Same as the concurrency case: the configuration is reloaded and the entry gets
                // one more attempt.
                if (Entry != RetriedEntry) { RetriedEntry = Entry; continue; }
                if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                continue;
                }
              catch (Exception Ex)
                {
                // ToString() begins with the exception's full type name, so these checks catch the
                // two configuration exceptions by name when they reach the general handler. Unlike
                // the typed handlers, they reload and retry without logging first.
                if (Ex.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SDBConcurrencyException"))
                  {
                  CDSInfo.ReloadConfiguration();
                  if (Entry != RetriedEntry) { RetriedEntry = Entry; continue; }
                  }
                else if (Ex.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SBaseException"))
                  {
                  CDSInfo.ReloadConfiguration();
                  if (Entry != RetriedEntry) { RetriedEntry = Entry; continue; }
                  }
                // Any other exception, or one of those failing again after its retry, is logged
                // and the entry is dequeued with RESULT.NotOK, so a failed entry is reported as
                // failed and not retried again.
                TracingExtensionMethods.TryLogException(Trace.Tracing.Default, "QueueController::GroupInfo:UpdateGroups", Ex);

                if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }
                else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.NotOK, true); }

                continue;
                }
              // Reached only by branches that did not continue, so every applied request leaves
              // with RESULT.OK, including a create that found its group already present.
              if (IsPriorityUpdate) { UpdatePriorityGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.OK, true); }
              else { UpdateGroupsExecutionQueue.Dequeue(Entry, PlugInInterface.Enums.RESULT.OK, true); }
              }

            // Both queues were empty at the last loop check; anything traced here arrived after
            // that check.
            Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Completed", UpdateGroupsExecutionQueue);
            Trace.Tracing.Default.LogCollection(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups:Completed (prio)", UpdatePriorityGroupsExecutionQueue);
            }
          catch (Exception Ex)
            {
            // An exception outside the per-entry handlers, for example from the start-of-pass
            // trace, ends the current pass. The loop goes on to the wait, and the next pass starts
            // from whatever is at the head of the queues then.
            TracingExtensionMethods.TryLogException(Trace.Tracing.Default, "QueueController::GroupInfo:UpdateGroups", Ex);
            }

          // Closes the per-pass trace scope on both the normal and the failed path, since the
          // catch above does not rethrow.
          Trace.Tracing.Default.LeaveThread(Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups");
          }
        } while(!WaitHandlesExtensionMethods.WaitOrExit(Globals.UpdateGroupsThreadEvent));

      // Reached only after the wait in the loop condition returns true; closes the thread-wide
      // trace scope.
      TracingExtensionMethods.LeaveThreadEx(Trace.Tracing.Default, Gurock.SmartInspect.Level.Message, "QueueController::GroupInfo:UpdateGroups");
      }
    #endregion
    }
  }
