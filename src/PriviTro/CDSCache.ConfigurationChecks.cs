/*
 * Checks, and repairs where needed, the configuration the queue controller relies on: the
 * [PostProcessing] section of each user INI file under Config\Users, a CDS group with its "(logged
 * off)" and "(sorted)" companions, the QueueController user, In/Out signal relations from a user
 * to that user, and a named call access profile. Every public and private check brackets its work
 * with EnterThread/LeaveThread tracing. Failures are logged and turned into a returned RESULT or
 * SignalRelationState value, or a plain return. The one exception that escapes is
 * ThreadAbortException in the post-processing check. CheckUsers stores
 * CDSInfo.QueueControllerUser, and CheckUserSignalRelations returns NotInitialized until that
 * field is set.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Threading;

using SWConfigDataClientLib;
using SWConfigDataSharedLib.Exceptions;
using SWConfigDataClientLib.Proxies.GlobalConfig;
using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.Users;
using SWConfigDataClientLib.Proxies.AccessProfiles;

using Gurock.SmartInspect;
using System.Collections;
using Trace;
using SharedExtensions;
using PlugInInterface.Enums;

namespace PriviTro
{
    public static partial class CDSInfo
    {
        /// <summary>
        /// Brings every user INI file's [PostProcessing] section into a known state. Members of the
        /// group get Active=1. Every other INI file in Config\Users except Global.ini gets
        /// Active=0. In both cases Duration, ExternalCalls, InternalCalls and Logging are rewritten
        /// only when their current value is invalid. For example, Duration "abc" becomes "60",
        /// ExternalCalls "2" becomes "1", and ExternalCalls "0" is left alone.
        /// </summary>
        public static void CheckPostProcessingConfiguration(string GroupName)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckPostProcessingInformation");
            try
            {
                // Nothing is read or written before the CDS library is ready, so the INI files
                // stay as they were.
                if (!CDSInfo.IsInitialized)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckPostProcessingInformation:Swyx lib manager not initialized, exit function");
                    return;
                }
                // Only the empty string is rejected here; any other value goes on to the member
                // lookup.
                if (GroupName == string.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckPostProcessingInformation:No group name found, exit...");
                    return;
                }

                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckPostProcessingInformation:Check or create ini files for group", GroupName);
                //Check group config files
                List<string> GroupMembers;
                // When the member lookup fails the method returns at once, so neither loop runs
                // and no INI file is touched, not even the non-member files.
                if (!TryGetGroupMembersFromGroupName(GroupName, out GroupMembers, Lock: true))
                {
                    return;
                }

                // Holds the TryParse output; only the parse result is used, never the parsed
                // number.
                int duration;
                string UsersINIFilePath;
                foreach (string member in GroupMembers)
                {
                    UsersINIFilePath = Path.Combine(Path.Combine(Application.StartupPath, "Config\\Users"), member + ".ini");

                    // Each buffer is sized 255 to match the size argument passed to
                    // GetPrivateProfileStringEx below, which caps how many characters a value can
                    // return.
                    StringBuilder activeStr = new StringBuilder(255);
                    StringBuilder durationStr = new StringBuilder(255);
                    StringBuilder externStr = new StringBuilder(255);
                    StringBuilder internStr = new StringBuilder(255);
                    StringBuilder logStr = new StringBuilder(255);

                    // The empty default means a missing key reads as "", and "" fails every
                    // validity test below, so absent keys get written with their defaults.
                    Globals.GetPrivateProfileStringEx("PostProcessing", "Active", "", activeStr, 255, UsersINIFilePath);
                    Globals.GetPrivateProfileStringEx("PostProcessing", "Duration", "", durationStr, 255, UsersINIFilePath);
                    Globals.GetPrivateProfileStringEx("PostProcessing", "ExternalCalls", "", externStr, 255, UsersINIFilePath);
                    Globals.GetPrivateProfileStringEx("PostProcessing", "InternalCalls", "", internStr, 255, UsersINIFilePath);
                    Globals.GetPrivateProfileStringEx("PostProcessing", "Logging", "", logStr, 255, UsersINIFilePath);

                    // Any value other than exactly "1", including "true" or " 1", is replaced with
                    // "1" for group members.
                    if (activeStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "Active", "1", UsersINIFilePath); }
                    // Any integer passes, including 0 or negative numbers; only text that
                    // Int32.TryParse rejects is reset to 60.
                    if (!Int32.TryParse(durationStr.ToString(), out duration)) { Globals.WritePrivateProfileStringEx("PostProcessing", "Duration", "60", UsersINIFilePath); }
                    // The three flags accept only "0" or "1". Otherwise the defaults are
                    // ExternalCalls=1, InternalCalls=0 and Logging=1, in the three lines from here
                    // on.
                    if (externStr.ToString() != "0" && externStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "ExternalCalls", "1", UsersINIFilePath); }
                    if (internStr.ToString() != "0" && internStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "InternalCalls", "0", UsersINIFilePath); }
                    if (logStr.ToString() != "0" && logStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "Logging", "1", UsersINIFilePath); }
                }

                //Check other group config files
                string[] FilesFound = Directory.GetFiles(Path.Combine(Application.StartupPath, "Config\\Users"), "*.ini");
                // The file list comes from Directory.GetFiles on Config\Users. If that folder is
                // missing, the resulting exception ends the method in the general catch, after the
                // member files have already been written.
                foreach (string FileFound in FilesFound)
                {
                    // Global.ini is matched case-insensitively and skipped, so it never gets a
                    // [PostProcessing] section from this method.
                    if (!(Path.GetFileName(FileFound).Equals("Global.ini", StringComparison.OrdinalIgnoreCase)))
                    {
                        // The match is on the file name without extension, using List.Contains
                        // with the default case-sensitive string comparison against the member
                        // names.
                        if (!GroupMembers.Contains(Path.GetFileNameWithoutExtension(FileFound)))
                        {
                            StringBuilder activeStr = new StringBuilder(255);
                            StringBuilder durationStr = new StringBuilder(255);
                            StringBuilder externStr = new StringBuilder(255);
                            StringBuilder internStr = new StringBuilder(255);
                            StringBuilder logStr = new StringBuilder(255);

                            Globals.GetPrivateProfileStringEx("PostProcessing", "Active", "", activeStr, 255, FileFound);
                            Globals.GetPrivateProfileStringEx("PostProcessing", "Duration", "", durationStr, 255, FileFound);
                            Globals.GetPrivateProfileStringEx("PostProcessing", "ExternalCalls", "", externStr, 255, FileFound);
                            Globals.GetPrivateProfileStringEx("PostProcessing", "InternalCalls", "", internStr, 255, FileFound);
                            Globals.GetPrivateProfileStringEx("PostProcessing", "Logging", "", logStr, 255, FileFound);

                            // Non-members are switched off with Active=0, while their other keys
                            // get the same validation and defaults as members.
                            if (activeStr.ToString() != "0") { Globals.WritePrivateProfileStringEx("PostProcessing", "Active", "0", FileFound); }
                            if (!Int32.TryParse(durationStr.ToString(), out duration)) { Globals.WritePrivateProfileStringEx("PostProcessing", "Duration", "60", FileFound); }
                            if (externStr.ToString() != "0" && externStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "ExternalCalls", "1", FileFound); }
                            if (internStr.ToString() != "0" && internStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "InternalCalls", "0", FileFound); }
                            if (logStr.ToString() != "0" && logStr.ToString() != "1") { Globals.WritePrivateProfileStringEx("PostProcessing", "Logging", "1", FileFound); }
                        }
                    }
                }
            }
            catch (ThreadAbortException) { throw; }
            catch (Exception exp)
            {
                // ThreadAbortException has already been rethrown by the clause above, so an
                // aborted thread still ends. Any other failure is only logged, and writes made
                // before the failure remain in the files.
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckPostProcessingInformation", exp);
            }
            finally
            {
                // Runs on every path, including the early returns, so each EnterThread is paired
                // with a LeaveThread.
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckPostProcessingInformation");
            }

            return;
        }
        /// <summary>
        /// Checks if a special group already exists in CDS. If not, the group is created with the given GroupName.
        /// </summary>
        public static void CheckGroupConfiguration(string GroupName, bool CreateIfNotExists = false)
        {
            // Called with CreateIfNotExists=true, it only creates the base group when missing.
            // Called with false, it requires the base group to exist, creates missing companion
            // groups and requests a sync check, all through one Groups_Changed call.
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckGroups");
            try
            {
                // Only the empty string is treated as "no group"; there is no initialization check
                // in this method.
                if (GroupName == string.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckGroupConfiguration:No group name found, exit...");
                    return;
                }

                //Check for EveryOne group (SipGroup)
                if (GroupName.StartsWith("EveryOne", StringComparison.OrdinalIgnoreCase))
                {
                    // CDSInfo.EveryOneGroup replaces the "EveryOne" prefix, so the checks below
                    // use the stored name of that group.
                    GroupName = GroupName.Replace("EveryOne", CDSInfo.EveryOneGroup, StringComparison.OrdinalIgnoreCase);
                }

                // Collects every requested group action so Groups_Changed receives them together
                // in one list. Example with CreateIfNotExists=false, where "Sales" and "Sales
                // (sorted)" exist but "Sales (logged off)" does not: the list ends up as [Create
                // LoggedOff, SyncCheck Normal].
                List<MembershipEventArgs> NewGroupsToCreate = new List<MembershipEventArgs>();

                //Create all group entries (normal, logged off and sorted) if needed
                if (CreateIfNotExists && !ContainsGroupName(GroupName, true))
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckGroupConfiguration:Group not found, creating group", GroupName);
                    // With CreateIfNotExists=true, this Create Normal event is the only one ever
                    // queued; the companion and sync-check steps below are all skipped.
                    NewGroupsToCreate.Add(new MembershipEventArgs() { GroupName = GroupName, Action = GroupAction.Create, Type = GroupType.Normal });
                }
                else
                    if (!CreateIfNotExists && !ContainsGroupName(GroupName, true))
                    {
                        // Without creation permission a missing base group ends the check before
                        // any companion group is considered.
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckGroupConfiguration:Group not found, exit function", GroupName);
                        return;
                    }

                if (!CreateIfNotExists && !ContainsGroupName(GroupName + " (logged off)", true))
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckGroupConfiguration:Group not found, creating group", GroupName + " (logged off)");
                    // The event carries the base group name, not the suffixed one; the Type value
                    // tells the handler which companion group to create.
                    NewGroupsToCreate.Add(new MembershipEventArgs() { GroupName = GroupName, Action = GroupAction.Create, Type = GroupType.LoggedOff });
                }
                if (!CreateIfNotExists && !ContainsGroupName(GroupName + " (sorted)", true))
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckGroupConfiguration:Group not found, creating group", GroupName + " (sorted)");
                    NewGroupsToCreate.Add(new MembershipEventArgs() { GroupName = GroupName, Action = GroupAction.Create, Type = GroupType.Sorted });
                }

                if (!CreateIfNotExists)
                {
                    // A sync check for the base group is queued on every run with
                    // CreateIfNotExists=false that gets this far, even when no group was missing.
                    NewGroupsToCreate.Add(new MembershipEventArgs() { GroupName = GroupName, Action = GroupAction.SyncCheck, Type = GroupType.Normal });
                }

                // Called even with an empty list, which happens when CreateIfNotExists is true and
                // the base group already exists.
                Groups_Changed(NewGroupsToCreate);
            }
            catch (Exception exp)
            {
                // Any failure, including one raised inside Groups_Changed, is logged and
                // swallowed; callers get no signal that the check failed.
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckGroupConfiguration", exp);
                return;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckGroupConfiguration");
            }

            return;
        }

        /// <summary>
        /// Checks if the given UserName exists. If not, the user is created and configured. If the user is the Queue Controller user, its 
        /// configuration is updated if needed.
        /// </summary>
        /// <param name="UserName">The user name.</param>
        private static RESULT CheckUsers(string UserName)
        {
            // Only the name "QueueController" leads to work. Any other non-empty name passes both
            // branches untouched and the method returns RESULT.OK.
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckUsers");

            try
            {
                // This check uses LibManager directly, unlike the post-processing check, which
                // uses CDSInfo.IsInitialized.
                if (LibManager == null)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckUsers:Swyx lib manager not initialized, exit function");
                    return RESULT.NotOK;
                }

                if (UserName == string.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckUsers:No user name found, exit...");
                    return RESULT.NotOK;
                }

                //Check the Queue Controller user
                if (UserName == "QueueController" && !CDSInfo.UserNameToUserID.ContainsKey(UserName))
                {
                    // Creation is chosen when the name is absent from the UserNameToUserID map, so
                    // the map must already be loaded for an existing user to be recognised.
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckUsers:User not found, creating user", UserName);
                    //Create the Queue Controller user
                    UserEntry controllerEntry = new UserEntry();
                    controllerEntry.Name = UserName;
                    // The first eight characters of the fifteen-character name, "QueueCon", serve
                    // as the short name. The update branch compares against the same value.
                    controllerEntry.ShortName = UserName.Substring(0, 8);
                    controllerEntry.Comment = "valdaNo Call Queue Controller user";
                    // The location and the call, admin and feature profile IDs come from the
                    // global default configuration and are set only at creation; the update branch
                    // never changes them.
                    controllerEntry.LocationID = CDSInfo.GlobalConfigItems.DefautLocationID;
                    controllerEntry.ProfileID = CDSInfo.GlobalConfigItems.DefaultCallAccessProfileID;
                    controllerEntry.AdminProfileID = CDSInfo.GlobalConfigItems.DefaultAdminProfileID;
                    controllerEntry.FeatureProfileID = CDSInfo.GlobalConfigItems.DefaultFeatureProfileID;
                    controllerEntry.Locked = false;
                    controllerEntry.SecondCallEnabled = 1;
                    controllerEntry.SIPLoginAllowed = false;
                    controllerEntry.WindowsLoginAllowed = true;
                    controllerEntry.IpPbxLoginAllowed = true;
                    controllerEntry.IpPbxPasswordDecrypted = "<QUEUE_CONTROLLER_PASSWORD>";

                    // The entry is only saved by Users.Update. If Update throws, the catches below
                    // return NotSuccessful or NotOK and QueueControllerUser is not assigned.
                    Users.PrimaryCollection.Add(controllerEntry);
                    Users.Update();

                    Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:CheckUsers:User created", controllerEntry);

                    if (UserName == "QueueController")
                    {
                        CDSInfo.QueueControllerUser = controllerEntry;
                    }

                }
                else
                    if (UserName == "QueueController")
                    {
                        //Check the user properties
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckUsers:Queue controller user found, updating parameters", UserName);

                        UserEntry controllerEntry = Users.PrimaryCollection.GetEntryFromLocalCollectionByName("QueueController");
                        // Set when any one of the checks below finds a value missing (its
                        // Is...Null flag) or different from the expected value; a single mismatch
                        // causes every expected property to be written again.
                        bool toUpdate = false;

                        // This condition tests IsNameNull together with the ShortName comparison,
                        // so a null Name also triggers the update even though Name itself is not
                        // rewritten below.
                        if (controllerEntry.IsNameNull || controllerEntry.ShortName != UserName.Substring(0, 8))
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsCommentNull || controllerEntry.Comment != "valdaNo Call Queue Controller user")
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsLockedNull || controllerEntry.Locked != false)
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsSecondCallEnabledNull || controllerEntry.SecondCallEnabled != 1)
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsSIPLoginAllowedNull || controllerEntry.SIPLoginAllowed != false)
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsWindowsLoginAllowedNull || controllerEntry.WindowsLoginAllowed != true)
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsIpPbxLoginAllowedNull || controllerEntry.IpPbxLoginAllowed != true)
                        {
                            toUpdate = true;
                        }
                        if (controllerEntry.IsIpPbxPasswordNull || controllerEntry.IpPbxPasswordDecrypted != "<QUEUE_CONTROLLER_PASSWORD>")
                        {
                            toUpdate = true;
                        }


                        if (toUpdate)
                        {
                            // new values
                            controllerEntry.ShortName = UserName.Substring(0, 8);
                            controllerEntry.Comment = "valdaNo Call Queue Controller user";
                            controllerEntry.Locked = false;
                            controllerEntry.SecondCallEnabled = 1;
                            controllerEntry.SIPLoginAllowed = false;
                            controllerEntry.WindowsLoginAllowed = true;
                            controllerEntry.IpPbxLoginAllowed = true;
                            controllerEntry.IpPbxPasswordDecrypted = "<QUEUE_CONTROLLER_PASSWORD>";

                            // Persists the changed local entry; a concurrency conflict here
                            // surfaces as SDBConcurrencyException and yields NotSuccessful.
                            Users.Update();

                            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:CheckUsers:User updated", controllerEntry);
                        }
                        else
                        {
                            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:CheckUsers:No user update needed", controllerEntry);
                        }

                        // Assigned whether or not an update was needed, so a later
                        // CheckUserSignalRelations can find the controller user.
                        CDSInfo.QueueControllerUser = controllerEntry;

                    }
            }
            catch (SWConfigDataSharedLib.Exceptions.SDBConcurrencyException exp)
            {
                // Concurrency conflicts and other CDS base exceptions map to NotSuccessful; any
                // other exception maps to NotOK.
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUsers", exp);
                return RESULT.NotSuccessful;
            }
            catch (SWConfigDataSharedLib.Exceptions.SBaseException exp)
            {
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUsers", exp);
                return RESULT.NotSuccessful;
            }
            catch (Exception exp)
            {
                // An exception that did not match the typed clauses is still treated as a CDS
                // failure if its ToString text begins with one of these full type names.
                if (exp.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SDBConcurrencyException"))
                {
                    TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUsers", exp);
                    return RESULT.NotSuccessful;
                }
                if (exp.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SBaseException"))
                {
                    TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUsers", exp);
                    return RESULT.NotSuccessful;
                }
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUsers", exp);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckUsers");
            }
            // Reached after creating or checking the controller user, and also for any other user
            // name, which is never examined.
            return RESULT.OK;
        }
        /// <summary>
        /// Registers an In and an Out signal relation from the given user to the QueueController
        /// user. It returns Set when both exist afterwards or the user name cannot be resolved,
        /// NotInitialized when the library or the controller user is missing, and NotSet on any
        /// failure.
        /// </summary>
        public static SignalRelationState CheckUserSignalRelations(string UserName)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckUserSignalRelations");
            try
            {
                if (LibManager == null)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckUserSignalRelations:Swyx lib manager not initialized, exit function");
                    return SignalRelationState.NotInitialized;
                }

                // Depends on CheckUsers having stored the controller user earlier; without it
                // there is no target ID for the relations.
                if (CDSInfo.QueueControllerUser == null)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckUserSignalRelations:No Queue Controller user found, exit...");
                    return SignalRelationState.NotInitialized;
                }

                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckUserSignalRelations:Check user signal relations", UserName);

                int UserID;
                // When the name does not resolve to a user ID, the else branch reports Set without
                // adding any relation.
                if (TryGetUserIDFromUserName(UserName, out UserID, true))
                {
                    bool InAdded = false;
                    bool OutAdded = false;
                    // Both entries point from the user to the controller user and differ only in
                    // their Type, In or Out.
                    SignalRelationEntry signalRelationIn = new SignalRelationEntry()
                    {
                        UserId = UserID,
                        SignalToUserId = CDSInfo.QueueControllerUser.UserID,
                        Type = SignalType.In
                    };
                    SignalRelationEntry signalRelationOut = new SignalRelationEntry()
                    {
                        UserId = UserID,
                        SignalToUserId = CDSInfo.QueueControllerUser.UserID,
                        Type = SignalType.Out
                    };

                    // An AlreadyExist error counts as success, so repeated calls leave the
                    // relation in place. Any other UserDbException is rethrown past this clause's
                    // sibling catches to the outer handlers, which return NotSet.
                    try { CDSInfo.AdminFacade.AddSignalRelation(signalRelationIn); InAdded = true; }
                    catch (UserDbException exp) { if (exp.ErrorCode == UserDbException.Err.AlreadyExist) { InAdded = true; } else { throw; } }
                    catch (Exception exp)
                    {
                        TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                        return SignalRelationState.NotSet;
                    }

                    // The Out relation is tried only after the In relation succeeded or already
                    // existed, because any In failure has already returned NotSet.
                    try { CDSInfo.AdminFacade.AddSignalRelation(signalRelationOut); OutAdded = true; }
                    catch (UserDbException exp) { if (exp.ErrorCode == UserDbException.Err.AlreadyExist) { OutAdded = true; } else { throw; } }
                    catch (Exception exp)
                    {
                        TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                        return SignalRelationState.NotSet;
                    }

                    // Every failure path above returns early, so both flags are true whenever
                    // execution reaches this test.
                    if (InAdded && OutAdded)
                    {
                        return SignalRelationState.Set;
                    }
                }
                else
                {
                    return SignalRelationState.Set;
                }
            }
            catch (SWConfigDataSharedLib.Exceptions.SDBConcurrencyException exp)
            {
                // All outer failures, typed or matched by their ToString text, give the same
                // NotSet result.
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                return SignalRelationState.NotSet;
            }
            catch (SWConfigDataSharedLib.Exceptions.SBaseException exp)
            {
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                return SignalRelationState.NotSet;
            }
            catch (Exception exp)
            {
                if (exp.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SDBConcurrencyException"))
                {
                    TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                    return SignalRelationState.NotSet;
                }
                if (exp.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SBaseException"))
                {
                    TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                    return SignalRelationState.NotSet;
                }

                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckUserSignalRelations", exp);
                return SignalRelationState.NotSet;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckUserSignalRelations");
            }
            return SignalRelationState.NotInitialized;
        }
        /// <summary>
        /// Makes sure a call access profile with this name exists. If it is missing, the profile is
        /// created with one item whose called party is empty and Deny is false. Returns OK, NotOK
        /// or NotSuccessful in the same way as CheckUsers.
        /// </summary>
        private static RESULT CheckCallAccessProfiles(string ProfileName)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckCallAccessProfiles");
            try
            {
                if (LibManager == null)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckCallAccessProfiles:Swyx lib manager not initialized, exit function");
                    return RESULT.NotOK;
                }
                if (ProfileName == string.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckCallAccessProfiles:No access profile name found, exit...");
                    return RESULT.NotOK;
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:CheckCallAccessProfiles:Check call access profile");

                // Loads the access profiles on a thread-pool thread through the delegate's
                // BeginInvoke so that the wait can be bounded.
                Action GetAProfiles = new Action(GetAccessProfiles);
                var asyncResult = GetAProfiles.BeginInvoke(null, new object());
                // After 1000 ms without completion, a System.ServiceProcess.TimeoutException is
                // thrown. It matches neither type name in the general catch, so the result is
                // NotOK, and the background load is not cancelled.
                if (!asyncResult.AsyncWaitHandle.WaitOne(1000)) // wait up to one second
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckCallAccessProfiles:Function did not return in time");
                    throw new System.ServiceProcess.TimeoutException("Timeout on getting access profiles");
                }
                // EndInvoke rethrows on this thread any exception raised inside GetAccessProfiles,
                // so load failures reach the catch clauses below.
                GetAProfiles.EndInvoke(asyncResult);

                Tracing.Controller.LogMessage("QueueController::CDSCache:CheckCallAccessProfiles:Access profile filter executed");

                // The name lookup runs on the collection that the filter above has just reloaded.
                if (!AccessProfiles.containsProfileByName(ProfileName))
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckCallAccessProfiles:Access profile not found, creating access profile", ProfileName);
                    //Create the Access Profile
                    AccessProfileEntry accessProfileEntry = new AccessProfileEntry();
                    accessProfileEntry.Name = ProfileName;
                    accessProfileEntry.Description = "valdaNo Call Queue Controller standard callback access profile";

                    AccessProfileItemEntryCollection accessProfileItems = accessProfileEntry.AccessProfileItemEntryCollection;
                    AccessProfileItemEntry accessProfileItemEntry = new AccessProfileItemEntry();
                    // Default values are applied first; then the called party is cleared and Deny
                    // is set to false, so the single item does not deny calls.
                    accessProfileItemEntry.SetDefaultValues();
                    accessProfileItemEntry.CalledParty = String.Empty;
                    accessProfileItemEntry.Deny = false;
                    accessProfileItems.Add(accessProfileItemEntry);

                    // The new profile is added locally and then saved by AccessProfiles.Update; a
                    // save conflict yields NotSuccessful.
                    AccessProfiles.PrimaryCollection.Add(accessProfileEntry);
                    AccessProfiles.Update();
                }

                Tracing.Controller.LogMessage("QueueController::CDSCache:CheckCallAccessProfiles:Completed");

            }
            catch (SWConfigDataSharedLib.Exceptions.SDBConcurrencyException exp)
            {
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckCallAccessProfiles", exp);
                return RESULT.NotSuccessful;
            }
            catch (SWConfigDataSharedLib.Exceptions.SBaseException exp)
            {
                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckCallAccessProfiles", exp);
                return RESULT.NotSuccessful;
            }
            catch (Exception exp)
            {
                if (exp.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SDBConcurrencyException"))
                {
                    TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckCallAccessProfiles", exp);
                    return RESULT.NotSuccessful;
                }
                if (exp.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SBaseException"))
                {
                    TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckCallAccessProfiles", exp);
                    return RESULT.NotSuccessful;
                }

                TracingExtensionMethods.TryLogException(Tracing.Controller, "QueueController::CDSCache:CheckCallAccessProfiles", exp);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckCallAccessProfiles");
            }

            // Reached whether the profile already existed or was just created.
            return RESULT.OK;
        }
        /// <summary>
        /// Reloads every access profile with an empty ordering list. It is kept as a parameterless
        /// method so it can be wrapped in the Action that CheckCallAccessProfiles invokes
        /// asynchronously.
        /// </summary>
        private static void GetAccessProfiles()
        {
            AccessProfiles.ExecuteAllFilter(new SWConfigDataClientLib.Data.OrderByList());
        }

    }
}
