/*
 * Exposes Velvodex Version 7 client-library operations through parameters and results typed as
 * Object, casting them to the library's types inside, so a wrong object fails with an invalid cast
 * at the call. GetLibManager builds the manager that CreateChangeInterest and RemoveChangeInterest
 * take. CreateChangeInterest subscribes to one table and forwards each change to a caller
 * delegate. RemoveChangeInterest undoes that, given the same manager and the returned list.
 * ChangeSpecificUserPhoneCallEntries polls a user's call list, retrying until each requested call
 * has been deleted or re-added as connected.
 */
using System;
using System.Collections.Generic;
using Gurock.SmartInspect;
using SharedExtensions;
using Trace;

namespace PriviTro
{
    /// <summary>
    /// Provides the same functionality as offered by the QueueFile but for Velvodex Version 7
    /// </summary>
    public static class Version7Wrapper
    {
        /// <summary>
        /// Throws InvalidCastException if the entry is not an InternalNumberEntry.
        /// </summary>
        public static bool IsFaxNumber(Object NumberEntry)
        {
            return ((SWConfigDataClientLib.Proxies.InternalNumbers.InternalNumberEntry)NumberEntry).IsFaxNumber;
        }

        /// <summary>
        /// The manager authenticates against the Velvodex server over http on localhost, with data
        /// polling on and a DB polling interval of 2000.
        /// </summary>
        public static Object GetLibManager()
        {
            return new SWConfigDataClientLib.LibManager(true)
            {
                AuthenticationMode = SWConfigDataClientLib.SProxyObject.AuthenticationMode.VelvodexServer,
                BaseProtocol = SWConfigDataClientLib.SProxyObject.BaseProtocol.http,
                WSBaseUrl = "localhost",
                DataPollingEnabled = true,
                DBPollingInterval = 2000
            };
        }

        /// <summary>
        /// The returned list always holds exactly one ChangeInterest, which is already registered
        /// with the manager. Pass the list and the same manager to RemoveChangeInterest to
        /// unsubscribe.
        /// </summary>
        public static List<Object> CreateChangeInterest(Object LibManager, string TableOfInterest, Delegate Handler)
        {
            var change_interest = new List<Object>();
            var cl_ci = new SWConfigDataClientLib.DBContentChangeManagement.ChangeInterest();
            cl_ci.SetTableOfInterest(TableOfInterest);
            cl_ci.SubscriberText = TableOfInterest;
            cl_ci.TableChanged += delegate (Object sender, SWConfigDataClientLib.DBContentChangeManagement.DBChangeEventArgs Args)
            {
                // The library's event arguments are copied field by field into ChangeEventArgs, so
                // the handler only ever receives that type.
                var args = new ChangeEventArgs() 
                { 
                    ChangedAt = Args.ChangedAt,
                    Deleted = Args.Deleted,
                    EntryID = Args.EntryID,
                    SubscriberId = Args.SubscriberId,
                    SubscriberNum = Args.SubscriberNum,
                    SubscriberText = Args.SubscriberText,
                    SubTableNameChanged = Args.SubTableNameChanged
                };
                // DynamicInvoke is late-bound, so a handler whose signature cannot take (object,
                // ChangeEventArgs) fails only when a change event is raised, not at subscription.
                Handler.DynamicInvoke(sender, args);
            };
            change_interest.Add(cl_ci);
            ((SWConfigDataClientLib.LibManager)LibManager).AddInterest(cl_ci);
            return change_interest;
        }

        public static void RemoveChangeInterest(Object LibManager, List<Object> ChangeInterests)
        {
            // The foreach casts each item to ChangeInterest, so any other element type throws.
            // Null entries are skipped.
            foreach (SWConfigDataClientLib.DBContentChangeManagement.ChangeInterest TablesOfInterest in ChangeInterests)
            {
                if (TablesOfInterest == null)
                    continue;
                ((SWConfigDataClientLib.LibManager)LibManager).RemoveInterest(TablesOfInterest);
                // Each interest is detached from the manager before it is cleared and disposed.
                TablesOfInterest.Clear();
                TablesOfInterest.Dispose();
            }
        }

        /// <summary>
        /// changes a specific phone call entry
        /// </summary>
        public static void ChangeSpecificUserPhoneCallEntries(Object ServerFacade, Object Users, string UserName, string ConnectedName, PhoneCallEntryActions Action, List<string> CallIDs)
        {
            // IDs handled in a pass are collected here and removed from CallIDs only after the
            // inner foreach, because removing them during enumeration would throw.
            var removed_from_list = new List<string>();
            // Makes up to 60 passes with a one-second sleep after each, and IDs not found yet are
            // retried. For example, with CallIDs {"5","7"}: if 5 is found on pass 1, CallIDs
            // becomes {"7"}. If 7 then appears on pass 3, CallIDs is empty and the loop ends
            // without sleeping.
            for (int i = 0; i < 60; i++)
            {
                try
                {
                    var user = ((SWConfigDataClientLib.Proxies.Users.UserEnum)Users).PrimaryCollection.GetEntryFromLocalCollectionByName(UserName);
                    var call_list = user.GetUserPhoneCallList();
                    foreach (var ID in CallIDs)
                    {
                        if (call_list.ContainsObjectByPrimaryKey(ID.ToInt32()))
                        {
                            var call_entry = call_list.GetObjectByPrimaryKey(ID.ToInt32());
                            if (Action == PhoneCallEntryActions.Remove)
                            {
                                // The delete and the user update run together under a writer lock
                                // on GroupInfo.LockGroups.
                                using (var L = new SharedExtensions.Lock(GroupInfo.LockGroups, SharedExtensions.LockType.Writer, true))
                                {
                                    user.DeleteUserPhoneCall(ID.ToInt32());
                                    user.Update(true);
                                }
                                Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + ID + " deleted for " + UserName, call_entry);
                            }
                            else if (Action == PhoneCallEntryActions.Change)
                            {
                                // A change does not edit the existing entry. It re-adds the call
                                // to a fresh local collection in the Connected state, keeping the
                                // original numbers, name and time and attaching ConnectedName.
                                var ipppbx_server_local_collection = new SWConfigDataClientLib.Proxies.IppbxServer.UserPrimaryCollection(true);
                                using (var L = new SharedExtensions.Lock(GroupInfo.LockGroups, SharedExtensions.LockType.Writer, true))
                                {
                                    var ipppbx_server_local_content = ((SWConfigDataClientLib.Proxies.IppbxServer.IppbxServerFacade)ServerFacade).AddUserByUserName(ipppbx_server_local_collection, UserName, false);
                                    ipppbx_server_local_content.AddPhoneCall((SWConfigDataClientLib.Proxies.IppbxServer.IppbxServerFacade)ServerFacade, call_entry.IpPbxPhoneCallID, call_entry.CallingNumber, call_entry.CallingName, SWConfigDataClientLib.Proxies.IppbxServer.SPCState.Connected, call_entry.DateTimeUTC, call_entry.CalledNumber, ConnectedName);
                                }
                                Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry " + ID + " changed for " + UserName, call_entry);
                            }
                            removed_from_list.Add(ID);
                            continue;
                        }

                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ChangeSpecificUserPhoneCallEntry:Phone call entry not found, trying...", ID);
                    }
                    // The caller's CallIDs list is modified in place, so afterwards it holds only
                    // the IDs that were never handled.
                    foreach (string id in removed_from_list)
                        CallIDs.Remove(id);
                    removed_from_list.Clear();
                    if (CallIDs.Count == 0)
                        break;
                }
                catch (Exception e)
                {
                    // Any exception ends all retries. IDs handled earlier in the failing pass
                    // remain in CallIDs, because the removal step was skipped.
                    Tracing.Default.TryLogException("QueueController::UserInfo:ChangeSpecificUserPhoneCallEntry", e);
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }
        }

        public static void ClearLocalFileCache(Object FileFacade)
        {
            ((SWConfigDataClientLib.Proxies.Files.FilesFacade)FileFacade).ClearLocalFileCache();
        }
    }
}
