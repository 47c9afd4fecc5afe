/*
 * Reacts to file-system watcher events and runs license-gated user actions against the cached
 * configuration data and the per-user ini files under Config\Users. Changed and renamed events for
 * paths with an extension go into two separate queues under a lock on each queue, and the shared
 * UploadFilesThreadEvent is then set so a waiting upload thread wakes. The public actions set or
 * clear a user's post-processing time, log a user on to or off from every group listed in a
 * GroupSet section of the user's ini file, update mobile number, identification numbers and mobile
 * extension state, and check or repair the auto-logon keys in user ini files. Group logon and
 * logoff compare the ini values with cached group membership, raise Groups_Changed to do the
 * actual change, and write the outcome back to the ini file. The RESULT-returning methods report
 * NotAllowed when the license is too low and catch exceptions, turning them into NotOK or
 * NotSuccessful.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;


using Gurock.SmartInspect;


using SWConfigDataClientLib.Proxies.Groups;
using SWConfigDataClientLib.Proxies.PhoneClient;
using SWConfigDataClientLib.Proxies.Users;


using Trace;
using SharedExtensions;
using PlugInInterface.Enums;

namespace PriviTro
{
    public static partial class CDSInfo
    {   
        #region File watcher event handling

        /// <summary>
        /// Watcher callback for changed paths. Only paths with an extension are queued, so
        /// directory events and files without an extension are both dropped. The enqueue happens
        /// inside a lock on the queue object so it cannot interleave with other code that locks the
        /// same queue. Setting UploadFilesThreadEvent afterwards signals whichever thread waits on
        /// it that queued work exists.
        /// </summary>
        private static void HandleChangedFiles(Object Sender, FileSystemEventArgs e)
        {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:FileChanged");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:FileChanged:Changed file event received, enqueing change event", e);

            // Path.GetExtension returns an empty string when the last segment has no dot. For
            // example, "C:\data\a.txt" gives ".txt" and is queued, while "C:\data\folder" gives ""
            // and is ignored.
            if (Path.GetExtension(e.FullPath) != String.Empty)
            {
                lock (UploadChangedFilesQueue)
                {
                    UploadChangedFilesQueue.Enqueue(e, true);
                }

                Tracing.Controller.LogCollection(Level.Verbose, "QueueController::CDSCache:FileChanged:Execution queue", UploadChangedFilesQueue);
                // The event is set after the lock is released, so a thread woken by it can take
                // the lock straight away.
                Globals.UploadFilesThreadEvent.Set();
            }
            else
            {
                Tracing.Controller.LogMessage("QueueController::CDSCache:FileChanged:Event source is not a file, ignore event");
            }

            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:FileChanged");
        }

        /// <summary>
        /// Same flow as the changed-file handler, but it uses its own queue.
        /// RenamedEventArgs.FullPath is the new path, so the extension test applies to the new
        /// name. A file renamed from "a.txt" to "a" is ignored, and one renamed from "a" to "a.txt"
        /// is queued.
        /// </summary>
        private static void HandleRenamedFiles(Object Sender, RenamedEventArgs e)
        {
            Tracing.Controller.EnterMethod(Level.Verbose, "QueueController::CDSCache:FileRenamed");
            Tracing.Controller.LogObject(Level.Message, "QueueController::CDSCache:FileRenamed:Changed file event received, enqueing rename event", e);

            if (Path.GetExtension(e.FullPath) != String.Empty)
            {
                lock (UploadRenamedFilesQueue)
                {
                    UploadRenamedFilesQueue.Enqueue(e, true);
                }

                Tracing.Controller.LogCollection(Level.Verbose, "QueueController::CDSCache:FileRenamed:Execution queue", UploadRenamedFilesQueue);
                Globals.UploadFilesThreadEvent.Set();
            }
            else
            {
                Tracing.Controller.LogMessage("QueueController::CDSCache:FileRenamed:Event source is not a file, ignore event");
            }

            Tracing.Controller.LeaveMethod(Level.Verbose, "QueueController::CDSCache:FileRenamed");
        }

        #endregion

        #region Publics

        /// <summary>
        /// The license check runs before EnterThread, so a NotAllowed result leaves no trace entry
        /// and skips the finally block. The duration and cause are stored through
        /// UserInfo.SetPostProcessing with an empty second argument. A database row carrying the
        /// CallID is written only when Logging equals _Enabled.Yes. An exception from either call
        /// is traced and turned into NotOK.
        /// </summary>
        public static RESULT SetPostProcessingTime(String UserName, Int32 Duration, PostProcessingCause Cause, String CallID, Int32 Logging)
        {
            // This relies on LicenseType values being ordered, so any mode ranked below Standard
            // is rejected.
            if (LicenseInfo.BaseMode < LicenseType.Standard)
            {
                return RESULT.NotAllowed;
            }

            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:SetPostProcessingTime");
            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:SetPostProcessingTime:UserName", UserName);
            Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:SetPostProcessingTime:PostProcessingTime", Duration);
            Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:SetPostProcessingTime:Logging", Logging);

            try
            {
                UserInfo.SetPostProcessing(UserName, string.Empty, Duration, Cause);

                // Logging is a plain integer. Any value other than _Enabled.Yes skips the database
                // row but still returns OK.
                if (Logging == _Enabled.Yes)
                {
                    Database.SetGroupsInfo(String.Empty, UserName, "postprocessing started", Duration, CallID);
                }

                return RESULT.OK;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:SetPostProcessingTime", ex);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:SetPostProcessingTime");
            }
        }

        /// <summary>
        /// Undoes SetPostProcessingTime. It resets the user's DeliveryAttempts property to 0, then
        /// stores a duration of 0 with cause None. If the first call throws, the second does not
        /// run, and the result is NotOK.
        /// </summary>
        public static RESULT ClearPostProcessingTime(String UserName, Int32 Logging)
        {
            if (LicenseInfo.BaseMode < LicenseType.Standard)
            {
                return RESULT.NotAllowed;
            }

            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:ClearPostProcessingTime");
            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:ClearPostProcessingTime:UserName", UserName);
            Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:ClearPostProcessingTime:Logging", Logging);

            try
            {
                UserInfo.SetUserProperty(UserName, "DeliveryAttempts", 0);
                UserInfo.SetPostProcessing(UserName, string.Empty, 0, PostProcessingCause.None);

                if (Logging == _Enabled.Yes)
                {
                    // The finish row carries no call id and a duration of 0, unlike the start row
                    // written by SetPostProcessingTime.
                    Database.SetGroupsInfo(String.Empty, UserName, "postprocessing finished", 0, null);
                }

                return RESULT.OK;
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:ClearPostProcessingTime", ex);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:ClearPostProcessingTime");
            }
        }

        /// <summary>
        /// Logs the user on to (Remove false) or off from (Remove true) each group in section
        /// "GroupSet" + Set of Config\Users\&lt;UserName&gt;.ini. The logoff path records in that
        /// same section whether the user was a member, and a later logon uses that record. Needs a
        /// Professional license. The early checks sit inside the try, so LeaveThread in the finally
        /// still runs for them.
        /// </summary>
        public static RESULT AddRemoveUserToOrFromAllGroups(String UserName, String Set, bool Remove, Int32 Logging)
        {
            if (LicenseInfo.BaseMode < LicenseType.Professional)
            {
                return RESULT.NotAllowed;
            }

            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups");
            
            try
            {
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:UserName", UserName);
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Set", Set);
                Tracing.Controller.LogBool(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Remove", Remove);
                Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Logging", Logging);
                
                // Without initialization the group and user lookups below have no cached data to
                // work on, so the method stops with NotOK.
                if (!IsInitialized)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Velvodex lib manager not initialized, exit function");
                    return RESULT.NotOK;
                }

                if (UserName == String.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:No username found, exit...");
                    return RESULT.NotOK;
                }
                
                // ---------------------------------------------------------------------
                // Check if user configuration allows log on or log off to all groups.
                // ---------------------------------------------------------------------

                var UserIni = Path.Combine(Path.Combine(Application.StartupPath, @"Config\Users"), UserName + ".ini");

                // A missing user ini file ends the call with NotOK. When the file exists, its full
                // text is traced using the system default encoding.
                if (!File.Exists(UserIni))
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Ini file for user not found, exit...", UserIni);
                    return RESULT.NotOK;
                }
                else
                {
                    Tracing.Controller.LogText(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Ini file for user found", File.ReadAllText(UserIni, Encoding.Default));
                }
               
                // Use dictionary to keep group order from ini file.
                var Groups = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);
                
                // The 32767-byte unmanaged buffer receives the section as key=value entries
                // separated by NUL characters. It is freed both on the not-found path and right
                // after the copy loop.
                IntPtr ptrString = Marshal.AllocCoTaskMem(32767);
                
                Int32 Retrieved = Globals.GetPrivateProfileSectionEx("GroupSet" + Set, ptrString, 32767, UserIni);

                // A return of zero means section GroupSet<Set> is missing or empty. In either case
                // nothing is changed and NotOK is returned.
                if (Retrieved == 0)
                {
                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Group set not found", Set);
                    Marshal.FreeCoTaskMem(ptrString);

                    return RESULT.NotOK;
                }

                StringBuilder RetrievedBuilder = new StringBuilder();

                // Don't read last char as it's a \0.
                for (Int32 i = 0; i < Retrieved - 1; i++)
                {
                    // Each byte is cast straight to a Char, so the section is read as single-byte
                    // text. A byte above 127 becomes the Unicode code point with the same number.
                    RetrievedBuilder.Append((Char)Marshal.ReadByte(ptrString, i));
                }

                Marshal.FreeCoTaskMem(ptrString);

                // Dropping the final byte keeps Split from producing an empty last entry. For
                // example, with a buffer holding "A=LoggedOn\0B=Undefined\0" and Retrieved 23, 22
                // bytes are read and Split yields "A=LoggedOn" and "B=Undefined". Keeping the
                // trailing NUL would add an empty entry, and the [1] index below would throw on
                // it.
                String[] GroupArray = RetrievedBuilder.ToString().Split(new Char[] { (Char)0 });
                
                foreach (String KeyValuePair in GroupArray)
                {
                    // Every entry must contain '='. Otherwise the [1] index throws, and the outer
                    // catch returns NotOK. A value containing a further '=' keeps only the text
                    // before it.
                    var KeyName = KeyValuePair.Split(new Char[] { '=' })[0];
                    var KeyValue = KeyValuePair.Split(new Char[] { '=' })[1];

                    // The everyone group and the set's control keys are left out, so only real
                    // group names reach the dictionary. Because the dictionary ignores case, a key
                    // repeated with different casing keeps the later value.
                    if (KeyName != EveryOneGroup && KeyName != "State" && KeyName != "AutoLogOn" && KeyName != "AutoLogOff" && KeyName != "AutoLogOnOffLogging" &&
                        KeyName != "MinMembers" && KeyName != "MaxMembers")

                    {
                        Groups[KeyName] = KeyValue;
                    }
                }

                Tracing.Controller.LogDictionary(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Groups", Groups);

                // ---------------------------------------------------------------------

                StringBuilder StateValue = new StringBuilder(255);

                // A missing State key reads as "Undefined" and never matches the skip test. For
                // example, with Remove false and State=LoggedOn, the whole set is skipped and OK
                // is returned without touching any group.
                Globals.GetPrivateProfileStringEx("GroupSet" + Set, "State", "Undefined", StateValue, 255, UserIni);

                if (StateValue.ToString() != "Undefined")
                {
                    if ((!Remove && StateValue.ToString() == "LoggedOn") || (Remove && StateValue.ToString() == "LoggedOff"))
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Group set is already " + (!Remove ? "logged on" : "logged off") + ", skipping group set", "GroupSet" + Set);
                        return RESULT.OK;
                    }
                }
                
                Int32 IntBuffer = 0;

                // The boolean result is not checked. IntBuffer is compared with each group's
                // member IDs below to decide whether the user is already in that group.
                TryGetUserIDFromUserName(UserName, out IntBuffer, Lock: true);

                // When logging on, values LoggedOn and Undefined are handled in the first block,
                // which always ends with continue. LoggedOff reaches the no-action branch, and any
                // other value matches neither branch. When logging off, the first block is skipped
                // and every group reaches the second branch whatever its value.
                foreach (KeyValuePair<String, String> Pair in Groups)
                {        
                    if (!Remove)
                    {
                        if (Pair.Value == "LoggedOn" || Pair.Value == "Undefined")
                        {
                            Int32 IntegerBuffer = 0;
                            List<Int32> UserIDList = null;

                            // The || short-circuits, so the member lookup runs only with an ID
                            // that was resolved. A group missing from the cache is skipped and the
                            // loop moves on.
                            if (!TryGetGroupIDFromGroupName(Pair.Key, out IntegerBuffer, Lock: true) || !TryGetGroupMembersFromGroupID(IntegerBuffer, out UserIDList, Lock: true))
                            {
                                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Group not found, skipping group", Pair.Key);
                                continue;
                            }
                            
                            // The user is added only when their ID is not yet in the group, so
                            // repeating a logon does not add the user twice.
                            if (!UserIDList.Contains(IntBuffer))
                            {
                                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:User was previously logged on in group", Pair.Key);
                                
                                // Log user in ---------------------------------

                                StringBuilder MaxMembersValue = new StringBuilder(255);

                                Globals.GetPrivateProfileStringEx("GroupSet" + Set, "MaxMembers", "0", MaxMembersValue, 255, UserIni);

                                Int32 MaxMembers;

                                // If MaxMembers is missing, the default "0" is used. If it cannot
                                // be parsed, TryParse leaves MaxMembers at 0, so the add always
                                // carries a numeric limit.
                                Int32.TryParse(MaxMembersValue.ToString(), out MaxMembers);

                                // Force phone client facade to synchronize group membership at once
                                CachedUserStates.ForceUpdate = true;
                                
                                // Ensure configuration is ok
                                CheckGroupConfiguration(Pair.Key, false);

                                // Log user in
                                MembershipEventArgs GIEArgs = new MembershipEventArgs();

                                GIEArgs.UserName = UserName;
                                GIEArgs.GroupName = Pair.Key;
                                GIEArgs.MinMembers = 0;
                                GIEArgs.MaxMembers = MaxMembers;
                                GIEArgs.Logging = Logging == _Enabled.Yes;
                                GIEArgs.Action = GroupAction.Add;

                                // Groups_Changed performs the actual add. This path does not
                                // rewrite the group's value in the ini file; only the set's State
                                // is written after the loop.
                                Groups_Changed(GIEArgs);

                                // ---------------------------------------------

                                continue;
                            }
                            else
                            {
                                // The user is already a member, so the group is neither changed
                                // nor rewritten.
                                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:User is already logged on in group, skipping group", Pair.Key);
                                continue;
                            }
                        }
                    }
                    
                    // NOTE! The order in these tests is very important!
                    
                    if (!Remove && Pair.Value == "LoggedOff")
                    {
                        // Reached only when logging on and the ini file records that the user was
                        // not a member at the last logoff. The group is left alone, so a group the
                        // user was outside of is not joined.
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:User was previously logged off in group, no action required", Pair.Key);
                    }
                    else if (Remove || Pair.Value == "Undefined")
                    {
                        // Reached when logging off (any stored value) or when a logon meets the
                        // value Undefined. Because the first block already handles every logon
                        // with Undefined, in practice this runs only during logoff.
                        Int32 IntegerBuffer = 0;
                        List<Int32> UserIDList = null;

                        if (!TryGetGroupIDFromGroupName(Pair.Key, out IntegerBuffer, Lock: true) || !TryGetGroupMembersFromGroupID(IntegerBuffer, out UserIDList, Lock: true))
                        {
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:Group not found, skipping group", Pair.Key);
                        }
                        else if (UserIDList.Contains(IntBuffer))
                        {
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:User was previously logged on in group", Pair.Key);

                            // Log user off --------------------------------

                            StringBuilder MinMembersValue = new StringBuilder(255);

                            // MinMembers is read the same way as MaxMembers, so a missing or
                            // unparsable value becomes 0.
                            Globals.GetPrivateProfileStringEx("GroupSet" + Set, "MinMembers", "0", MinMembersValue, 255, UserIni);

                            Int32 MinMembers;

                            Int32.TryParse(MinMembersValue.ToString(), out MinMembers);

                            // Set group state in ini file
                            Globals.WritePrivateProfileStringEx("GroupSet" + Set, Pair.Key, "LoggedOn", UserIni);

                            // Force phone client facade to synchronize group membership at once
                            CachedUserStates.ForceUpdate = true;

                            // Ensure configuration is ok
                            CheckGroupConfiguration(Pair.Key, false);
                            
                            // Log user out
                            MembershipEventArgs GIEArgs = new MembershipEventArgs();
                            GIEArgs.UserName = UserName;
                            GIEArgs.GroupName = Pair.Key;
                            GIEArgs.MinMembers = MinMembers;
                            GIEArgs.MaxMembers = 0;
                            GIEArgs.Logging = Logging == _Enabled.Yes;
                            GIEArgs.Action = GroupAction.Remove;

                            // Groups_Changed performs the removal. The "LoggedOn" value written
                            // just before makes a later logon of this set add the user back to
                            // this group.
                            Groups_Changed(GIEArgs);

                            // ---------------------------------------------
                        }
                        else
                        {
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups:User is not logged on to group, skipping group", Pair.Key);                 
                            // The user was not a member, so "LoggedOff" is stored. A later logon
                            // then takes the no-action branch instead of adding the user to a
                            // group they were not in.
                            Globals.WritePrivateProfileStringEx("GroupSet" + Set, Pair.Key, "LoggedOff", UserIni);
                        }
                    }
                }

                // The set's State is written only after the loop finishes without an exception.
                // Early returns and exceptions leave the previous State in place, so the next call
                // does not skip the set.
                Globals.WritePrivateProfileStringEx("GroupSet" + Set, "State", (!Remove ? "LoggedOn" : "LoggedOff"), UserIni);
            }
            catch (Exception ex)
            {
                Tracing.Controller.TryLogException("QueueController::CDSCache:AddRemoveUserToOrFromAllGroups", ex);
                return RESULT.NotOK;
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:AddRemoveUserToOrFromAllGroups");
            }

            // Reached only when the try block finished without returning early or throwing.
            return RESULT.OK;
        }

        /// <summary>
        /// Updates a user's mobile number, mobile identification numbers and mobile extension flag
        /// while holding the users write lock. It then records the mobile extension state in
        /// UserInfo and, if asked, writes a database row. Needs a Professional license. An unknown
        /// user returns OK without changing anything.
        /// </summary>
        public static RESULT EnableDisableUserMobileExtensions(String UserName, String MobilePhoneNumber, String MobileIdentificationNumbers, bool ChangeMobileExtensionState, bool Disable, Int32 Logging)
        {
            if (LicenseInfo.BaseMode < LicenseType.Professional)
            {
                return RESULT.NotAllowed;
            }

            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions");
                        
            try
            {
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:UserName", UserName);
                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:MobilePhoneNumber", MobilePhoneNumber);
                Tracing.Controller.LogBool(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:ChangeMobileExtensionState", ChangeMobileExtensionState);
                Tracing.Controller.LogBool(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:Disable", Disable);
                Tracing.Controller.LogInt(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:Logging", Logging);

                if (!IsInitialized)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:Velvodex lib manager not initialized, exit function");
                    return RESULT.NotOK;
                }

                if (UserName == String.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:No username found, exit...");
                    return RESULT.NotOK;
                }

                try
                {
                    // The write lock covers the lookup, the changes to the user object, the
                    // SetUserMINs call and Users.Update, so these all happen as one step for other
                    // code using the same lock.
                    LockUsers.EnterWriteLock();

                    Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:Update mobile extension properies", UserName);

                    Boolean Updated = false;

                    UserEntry User;

                    if (TryGetUserObjectFromUserName(UserName, out User, false))
                    {
                        // Only a non-empty number replaces the stored one. Passing an empty string
                        // keeps the current number.
                        if (MobilePhoneNumber != String.Empty)
                        {
                            Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:Set mobile phone number for user", MobilePhoneNumber);

                            User.NumberMobilePhone = MobilePhoneNumber;
                            Updated = true;
                        }

                        // The identification numbers are sent only together with a phone number,
                        // as a ';'-separated list. For example, "111;222" gives two entries, and
                        // "111;" gives "111" and an empty entry, because Split keeps empty
                        // segments.
                        if (MobilePhoneNumber != String.Empty && MobileIdentificationNumbers != String.Empty)
                        {
                            List<String> MINList = new List<String>(MobileIdentificationNumbers.Split(';'));

                            SStringList MINStringList = new SStringList();
                            MINStringList.AddRange(MINList);
                            
                            Tracing.Controller.LogCollection(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions:Set mobile identification numbers for user", MINList);

                            PhoneClientFacade.SetUserMINs(User.UserID, MINStringList);

                            User.NumberMobilePhone = MobilePhoneNumber;
                            
                            Updated = true;
                        }
                        
                        // The enabled flag changes only when ChangeMobileExtensionState is set.
                        // Disable false stores true and Disable true stores false.
                        if (ChangeMobileExtensionState)
                        {
                            if (!Disable)
                            {
                                Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:Enable mobile extensions for user");
                            }
                            else
                            {
                                Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:Disable mobile extensions for user");
                            }

                            User.MobileExtensionEnabled = !Disable;
                            Updated = true;
                        }

                        if (Updated)
                        {
                            // Changes to the user object are persisted only when at least one
                            // field was set. Concurrency and base exceptions raised here lead to
                            // NotSuccessful in the catches below.
                            Users.Update();
                            Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:Update completed");
                        }

                        // Update UserIM, or not possible to log in/out mobile later.
                        if (ChangeMobileExtensionState || Disable || User.MobileExtensionEnabled)
                        {
                            // The property is written when a state change was requested, when
                            // Disable is set, or when the extension is already enabled. For
                            // example, with ChangeMobileExtensionState false, Disable false and
                            // the extension disabled, the method returns NotAllowed. Any number or
                            // identification-number change has by then already been saved by
                            // Users.Update.
                            UserInfo.SetUserProperty(UserName, "MobileExtensionState", Disable ? MobileExtensionState.Disabled : MobileExtensionState.Enabled);
                        }
                        else
                        {
                            Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:Not allowed, user has no mobile extensions enabled");
                            return RESULT.NotAllowed;
                        }

                        if (Logging == _Enabled.Yes)
                        {
                            // The row text follows Disable: "remote logged off" when disabling,
                            // "remote logged on" otherwise.
                            Database.SetGroupsInfo(String.Empty, UserName, Disable ? "remote logged off" : "remote logged on", 0, null);
                        }
                    }
                    else
                    {
                        // No exception is raised for an unknown user, so the method falls through
                        // to OK.
                        Tracing.Controller.LogMessage("QueueController::CDSCache:EnableDisableUserMobileExtensions:User not found");
                    }
                }
                catch (SWConfigDataSharedLib.Exceptions.SDBConcurrencyException Exception)
                {
                    // A concurrency exception from the configuration data library becomes
                    // NotSuccessful rather than NotOK, so callers can tell it apart from other
                    // failures.
                    Tracing.Controller.TryLogException("QueueController::CDSCache:EnableDisableUserMobileExtensions", Exception);
                    return RESULT.NotSuccessful;
                }
                catch (SWConfigDataSharedLib.Exceptions.SBaseException Exception)
                {
                    Tracing.Controller.TryLogException("QueueController::CDSCache:EnableDisableUserMobileExtensions", Exception);
                    return RESULT.NotSuccessful;
                }
                catch (Exception Exception)
                {
                    // Exception.ToString() starts with the exception's full type name. These
                    // prefix tests therefore pick out the two library exception types by name when
                    // the typed catches above did not take them, and map them to NotSuccessful.
                    // Anything else becomes NotOK.
                    if (Exception.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SDBConcurrencyException"))
                    {
                        Tracing.Controller.TryLogException("QueueController::CDSCache:EnableDisableUserMobileExtensions", Exception);
                        return RESULT.NotSuccessful;
                    }

                    if (Exception.ToString().StartsWith("SWConfigDataSharedLib.Exceptions.SBaseException"))
                    {
                        Tracing.Controller.TryLogException("QueueController::CDSCache:EnableDisableUserMobileExtensions", Exception);
                        return RESULT.NotSuccessful;
                    }

                    Tracing.Controller.TryLogException("QueueController::CDSCache:EnableDisableUserMobileExtensions", Exception);
                    return RESULT.NotOK;
                }
                finally
                {
                    // Runs on every path, including the NotAllowed return and every catch, so the
                    // users write lock is always left.
                    LockUsers.TryExitWriteLock();
                }
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:EnableDisableUserMobileExtensions");
            }

            return RESULT.OK;
        }

        /// <summary>
        /// Brings GroupSet1 in the user ini files in line with the auto-logon setting for one
        /// group. Members of the group without an ini file get a new GroupSet1 listing each sorted
        /// group they belong to. Members with a file get AutoLogOn/AutoLogOff forced to 1 when
        /// enabled. Every other user file gets them forced to 0 when enabled. In both passes,
        /// invalid logging, MaxMembers and MinMembers values are repaired. There is no license
        /// check, and exceptions other than ThreadAbortException are only traced, so the caller
        /// learns nothing about failures.
        /// </summary>
        public static void CheckAutoLoginConfiguration(String GroupName, Boolean AutoLogonEnabled)
        {
            Tracing.Controller.EnterThread(Level.Message, "QueueController::CDSCache:CheckAutoLoginConfiguration");

            try
            {
                if (!IsInitialized)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckAutoLoginConfiguration:Velvodex lib manager not initialized, exit function");
                    return;
                }

                if (GroupName == String.Empty)
                {
                    Tracing.Controller.LogMessage("QueueController::CDSCache:CheckAutoLoginConfiguration:No group name found, exit...");
                    return;
                }

                Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckAutoLoginConfiguration:Check or create ini files for group", GroupName);
                
                // Get group members for group. ----------------------------------------------------------------------------

                List<String> GroupMembers;
                
                // If the group's members cannot be found, the method returns without touching any
                // file. The finally block still traces the exit.
                if (!TryGetGroupMembersFromGroupName(GroupName, out GroupMembers, Lock: true))
                {
                    return;    
                }

                // Check user ini files for group sets. --------------------------------------------------------------------
                foreach (var GroupMemberName in GroupMembers)
                {
                    var IniFile = Path.Combine(Path.Combine(Application.StartupPath, @"Config\Users"), GroupMemberName + ".ini");

                    if (!File.Exists(IniFile))
                    {
                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckAutoLoginConfiguration:Entries for user not found, creating new entries...", IniFile);

                        // --------
                        try
                        {
                            // The read lock keeps GroupNameToGroupMembers stable while it is
                            // enumerated. It is taken only for members whose ini file is missing.
                            LockGroups.EnterReadLock();
                            
                            foreach (var GroupKeyValuePair in GroupNameToGroupMembers)
                            {
                                if (GroupKeyValuePair.Key.Contains("(sorted)") && GroupKeyValuePair.Value.Contains(GroupMemberName))
                                {
                                    // Only keys containing "(sorted)" are considered, and the
                                    // suffix is stripped. For example, "Sales (sorted)" becomes
                                    // group "Sales". A user who is in no sorted group other than
                                    // the everyone group gets nothing written at all.
                                    var UserGroupName = GroupKeyValuePair.Key.Replace(" (sorted)", "");

                                    if (UserGroupName != EveryOneGroup)
                                    {
                                        Tracing.Controller.LogString(Level.Message, "QueueController::CDSCache:CheckAutoLoginConfiguration:Add group to file", UserGroupName);

                                        // Each group is listed as Undefined, so the first logon of
                                        // this set will try to add the user to it. The control
                                        // keys are rewritten with the same values for every group
                                        // found.
                                        Globals.WritePrivateProfileStringEx("GroupSet1", UserGroupName, "Undefined", IniFile);
                                        Globals.WritePrivateProfileStringEx("GroupSet1", "State", "Undefined", IniFile);

                                        Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOff", (AutoLogonEnabled ? "1" : "0"), IniFile);
                                        Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOn", (AutoLogonEnabled ? "1" : "0"), IniFile);
                                        Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOnOffLogging", "1", IniFile);
                                        Globals.WritePrivateProfileStringEx("GroupSet1", "MaxMembers", "0", IniFile);
                                        Globals.WritePrivateProfileStringEx("GroupSet1", "MinMembers", "0", IniFile);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            LockGroups.TryExitReadLock();
                        }
                        // --------

                        continue;
                    }

                    StringBuilder AutoLogOnValue = new StringBuilder(255);
                    StringBuilder AutoLogOffValue = new StringBuilder(255);
                    StringBuilder AutoLogOnOffLoggingValue = new StringBuilder(255);
                    StringBuilder MaxMembersValue = new StringBuilder(255);
                    StringBuilder MinMembersValue = new StringBuilder(255);

                    // The default is an empty string, so a missing key reads as "" and fails every
                    // check below that expects a valid value.
                    Globals.GetPrivateProfileStringEx("GroupSet1", "AutoLogOn", "", AutoLogOnValue, 255, IniFile);
                    Globals.GetPrivateProfileStringEx("GroupSet1", "AutoLogOff", "", AutoLogOffValue, 255, IniFile);
                    Globals.GetPrivateProfileStringEx("GroupSet1", "AutoLogOnOffLogging", "", AutoLogOnOffLoggingValue, 255, IniFile);
                    Globals.GetPrivateProfileStringEx("GroupSet1", "MaxMembers", "", MaxMembersValue, 255, IniFile);
                    Globals.GetPrivateProfileStringEx("GroupSet1", "MinMembers", "", MinMembersValue, 255, IniFile);
                
                    // This only turns auto logon on. For example, a missing AutoLogOn with
                    // AutoLogonEnabled true is written as "1". When AutoLogonEnabled is false, the
                    // stored "1" or "0" is left as it is.
                    if (AutoLogonEnabled && AutoLogOnValue.ToString() != "1")
                    {
                        Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOn", "1", IniFile);
                    }
                    
                    if (AutoLogonEnabled && AutoLogOffValue.ToString() != "1")
                    {
                        Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOff", "1", IniFile);
                    }

                    // Any value other than "0" or "1", including a missing key, is reset to "1".
                    if (AutoLogOnOffLoggingValue.ToString() != "0" && AutoLogOnOffLoggingValue.ToString() != "1")
                    {
                        Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOnOffLogging", "1", IniFile);
                    }
                    
                    // A value that does not parse as an integer, such as "" or "abc", is reset to
                    // "0". A parsable value such as "-3" is kept.
                    if (!Int32.TryParse(MaxMembersValue.ToString(), out _))
                    {
                        Globals.WritePrivateProfileStringEx("GroupSet1", "MaxMembers", "0", IniFile);
                    }
                    
                    if (!Int32.TryParse(MinMembersValue.ToString(), out _))
                    {
                        Globals.WritePrivateProfileStringEx("GroupSet1", "MinMembers", "0", IniFile);
                    }
                }

                // Check user ini files but users which are NOT member in corresponding group set. ------------------------
                foreach (var UserIni in Directory.GetFiles(Path.Combine(Application.StartupPath, @"Config\Users"), "*.ini"))
                {
                    // Global.ini in the same folder is left out of the pass over non-member files.
                    if (Path.GetFileName(UserIni).Equals("Global.ini", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    
                    // The file name without ".ini" is matched against member names with
                    // List.Contains, which compares case-sensitively. For example, "Agent1.ini"
                    // matches member "Agent1" but not "agent1".
                    if (!GroupMembers.Contains(Path.GetFileNameWithoutExtension(UserIni)))
                    {
                        StringBuilder AutoLogOnValue = new StringBuilder(255);
                        StringBuilder AutoLogOffValue = new StringBuilder(255);
                        StringBuilder AutoLogOnOffLoggingValue = new StringBuilder(255);
                        StringBuilder MaxMembersValue = new StringBuilder(255);
                        StringBuilder MinMembersValue = new StringBuilder(255);

                        Globals.GetPrivateProfileStringEx("GroupSet1", "AutoLogOn", "", AutoLogOnValue, 255, UserIni);
                        Globals.GetPrivateProfileStringEx("GroupSet1", "AutoLogOff", "", AutoLogOffValue, 255, UserIni);
                        Globals.GetPrivateProfileStringEx("GroupSet1", "AutoLogOnOffLogging", "", AutoLogOnOffLoggingValue, 255, UserIni);
                        Globals.GetPrivateProfileStringEx("GroupSet1", "MaxMembers", "", MaxMembersValue, 255, UserIni);
                        Globals.GetPrivateProfileStringEx("GroupSet1", "MinMembers", "", MinMembersValue, 255, UserIni);

                        // Non-members have auto logon switched off only when auto logon is enabled
                        // for the group. With AutoLogonEnabled false, their files keep their
                        // values.
                        if (AutoLogonEnabled && AutoLogOnValue.ToString() != "0")
                        {
                            Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOn", "0", UserIni);
                        }

                        if (AutoLogonEnabled && AutoLogOffValue.ToString() != "0")
                        {
                            Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOff", "0", UserIni);
                        }

                        // The same repairs as for members are applied, so every user file scanned
                        // ends with valid logging and member-limit values.
                        if (AutoLogOnOffLoggingValue.ToString() != "0" && AutoLogOnOffLoggingValue.ToString() != "1")
                        {
                            Globals.WritePrivateProfileStringEx("GroupSet1", "AutoLogOnOffLogging", "1", UserIni);
                        }

                        if (!Int32.TryParse(MaxMembersValue.ToString(), out _))
                        {
                            Globals.WritePrivateProfileStringEx("GroupSet1", "MaxMembers", "0", UserIni);
                        }

                        if (!Int32.TryParse(MinMembersValue.ToString(), out _))
                        {
                            Globals.WritePrivateProfileStringEx("GroupSet1", "MinMembers", "0", UserIni);
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Rethrown so that an abort of the thread is not swallowed by the general catch
                // below.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is traced and dropped, so files already written before the
                // failure keep their changes.
                Tracing.Controller.TryLogException("QueueController::CDSCache:CheckAutoLoginConfiguration", ex);
            }
            finally
            {
                Tracing.Controller.LeaveThread(Level.Message, "QueueController::CDSCache:CheckAutoLoginConfiguration");
            }
        }
        #endregion
    }
}
