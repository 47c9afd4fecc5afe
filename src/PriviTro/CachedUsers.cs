/*
 * Resolves a string that may be a user number, user name, group number or group name into entries
 * appended to a caller-supplied list, using lookups in CDSInfo. The checks run in a fixed order
 * (user number, user name, group number, group name), so a string that matches more than one kind
 * is handled by the first match. Group members are taken in the order of the group's " (sorted)"
 * entry and kept only if they are also in the plain member list. The integer result tells callers
 * whether a group was expanded. Each call is wrapped in tracing enter and leave records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gurock.SmartInspect;
using PriviTro;
using Trace;
using SharedExtensions;

namespace PriviTro
{
    /// <summary>
    /// The class has no fields, so each call works only through its arguments and CDSInfo.
    /// </summary>
    public static class CachedUsers
    {
        /// <summary>
        /// Returns all users of a group. If a user/number or something that is not a group/group member
        /// number or group/group member name/group name then returns the input and the user list contains
        /// it (if GetEqualReturnTypes == true then same type input = output type)
        /// </summary>
        /// <returns>0 = input was user/number or something that is not a group or group member,
        /// 1 = input was group number or group name</returns>
        public static int UpdateUsers(string GroupNameOrNumber,
            ref List<string> UserNamesOrNumbers, bool GetEqualReturnTypes = true)
        {
            Tracing.Controller.EnterThread(Level.Message,
                "QueueController::CachedUsers:UpdateUsers");
            // This stays 9 when the input matches nothing, or when an exception is thrown before a
            // branch sets 0 or 1, so callers can tell those cases apart from a resolved input.
            int ReturnValue = 9;
            try
            {
                string InputString = GroupNameOrNumber;
                int UserID;
                int GroupID;

                // Check if input = user/group number
                if (CDSInfo.TryGetUserIDFromInternalNumber(InputString, out UserID, true))
                {
                    ReturnValue = 0;
                    Tracing.Controller.LogString(Level.Message,
                        "QueueController::CachedUsers:UpdateUsers:User number", InputString);
                    // With GetEqualReturnTypes, the number is added exactly as given. Otherwise it
                    // is swapped for the user name; if that lookup fails, nothing is added but the
                    // result is still 0.
                    if (GetEqualReturnTypes)
                    {
                        UserNamesOrNumbers.Add(InputString);
                    }
                    else
                    {
                        string TempString;
                        if (CDSInfo.TryGetUserNameFromUserID(UserID, out TempString, true))
                        { UserNamesOrNumbers.Add(TempString); }
                    }
                }
                // Check if input = user name
                else if (CDSInfo.ContainsUserName(InputString, true))
                {
                    ReturnValue = 0;
                    Tracing.Controller.LogString(Level.Message,
                        "QueueController::CachedUsers:UpdateUsers:User name",
                        InputString);
                    // The name is added as given whatever GetEqualReturnTypes says, so a user-name
                    // input always yields a name.
                    UserNamesOrNumbers.Add(InputString);
                }
                else
                {
                    string UserNumber;
                    List<string> GroupMemberNames;
                    string GroupName;
                    List<string> GroupMemberNamesSorted;

                    // Check if input = group number
                    if (CDSInfo.TryGetGroupIDFromInternalNumber(InputString,
                        out GroupID, true))
                    {
                        // This is set before any member is added, so an exception during expansion
                        // still returns 1 with the list only partly filled.
                        ReturnValue = 1;
                        Tracing.Controller.LogString(Level.Message,
                            "QueueController::CachedUsers:UpdateUsers:Group number",
                            InputString);
                        CDSInfo.TryGetGroupNameFromGroupID(GroupID, out GroupName, true);
                        Tracing.Controller.LogString(Level.Message,
                            "QueueController::CachedUsers:UpdateUsers:Group name",
                            GroupName);
                        CDSInfo.CheckGroupConfiguration(GroupName, false);
                        CDSInfo.TryGetGroupMembersFromGroupName(GroupName,
                            out GroupMemberNames, true);
                        // Member order comes from a second entry stored under the group name plus
                        // " (sorted)", e.g. "Sales (sorted)" for group "Sales". The loop keeps
                        // only names that are also in the plain list.
                        CDSInfo.TryGetGroupMembersFromGroupName(GroupName + " (sorted)",
                            out GroupMemberNamesSorted, true);
                        foreach (string GroupMemberName in GroupMemberNamesSorted)
                        {
                            if (GroupMemberNames.Contains(GroupMemberName))
                            {
                                // With GetEqualReturnTypes, a member whose user ID or number
                                // lookup fails is skipped rather than added as a name, because the
                                // else-if only runs when GetEqualReturnTypes is false.
                                if (GetEqualReturnTypes &&
                                    CDSInfo.TryGetUserIDFromUserName(GroupMemberName,
                                    out UserID, true) &&
                                    CDSInfo.TryGetUserNumberFromUserID(UserID,
                                    out UserNumber, true))
                                {
                                    UserNamesOrNumbers.Add(UserNumber);
                                }
                                else if (!GetEqualReturnTypes)
                                {
                                    UserNamesOrNumbers.Add(GroupMemberName);
                                }
                            }
                        }
                        // This logs the whole list, including any entries the caller put there
                        // before the call, since the list is only appended to and never cleared
                        // here.
                        Tracing.Controller.LogCollection(Level.Message,
                            "QueueController::CachedUsers:UpdateUsers:Group member numbers",
                            UserNamesOrNumbers);
                    }
                    // Check if input = group/everyone group name
                    else if (CDSInfo.ContainsGroupName(InputString, true))
                    {
                        ReturnValue = 1;
                        // The prefix test and Replace both ignore case, so "everyone" is mapped
                        // to the everyone group's name too.
                        if (GroupNameOrNumber.StartsWith("EveryOne",
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // Replace swaps every case-insensitive occurrence, not just the
                            // prefix. The ContainsGroupName check above ran on the unreplaced
                            // text.
                            InputString = GroupNameOrNumber.Replace("EveryOne",
                                CDSInfo.EveryOneGroup, StringComparison.OrdinalIgnoreCase);
                        }
                        Tracing.Controller.LogString(Level.Message,
                            "QueueController::CachedUsers:UpdateUsers:Group name",
                            InputString);
                        CDSInfo.TryGetGroupMembersFromGroupName(InputString,
                            out GroupMemberNames, true);
                        CDSInfo.TryGetGroupMembersFromGroupName(InputString + " (sorted)",
                            out GroupMemberNamesSorted, true);
                        foreach (string GroupMemberName in GroupMemberNamesSorted)
                        {
                            if (GroupMemberNames.Contains(GroupMemberName))
                            {
                                // Members are added as names regardless of GetEqualReturnTypes,
                                // unlike in the group-number branch.
                                UserNamesOrNumbers.Add(GroupMemberName);
                            }
                        }
                        Tracing.Controller.LogCollection(Level.Message,
                            "QueueController::CachedUsers:UpdateUsers:Group member names",
                            UserNamesOrNumbers);
                    }
                    else
                    {
                        // Nothing is added to the list in this case, and the result stays 9.
                        Tracing.Controller.LogString(Level.Message,
                            "QueueController::CachedUsers:UpdateUsers:Name or number not found",
                            GroupNameOrNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, and any entries added before it stay
                // in the list.
                Tracing.Controller.TryLogException("QueueController::CachedUsers:UpdateUsers", ex);
            }
            finally
            {
                // This runs on every exit path, so each EnterThread record gets a matching leave
                // record.
                Tracing.Controller.LeaveThread(Level.Message,
                    "QueueController::CachedUsers:UpdateUsers");
            }
            return ReturnValue;
        }

        /// <summary>
        /// There are no fields or resources to release, so the body is empty.
        /// </summary>
        public static void Dispose()
        {
        }
    }
}
