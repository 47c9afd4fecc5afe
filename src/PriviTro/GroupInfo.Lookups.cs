/*
 * Resolves group names, IDs, internal numbers and user memberships against lookup dictionaries
 * shared by the static GroupInfo class. Name-based lookups rewrite a leading "EveryOne" to
 * EveryOneGroup, then reduce the name with GetGroupBaseName, optionally per plug-in, before
 * probing GroupNameToGroupID. Collections handed to callers are new copies of the shared maps.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.IO.Compression;
using System.Collections.Concurrent;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SharedExtensions;

namespace PriviTro
{
    public static partial class GroupInfo
    {
        public static GroupType GetGroupType(string GroupName)
        {
            // Suffixes are tested in this order, case-insensitively and with the leading space
            // required, and the first match wins: "Sales (Sorted)" gives Sorted, while
            // "Sales(sorted)" gives Normal.
            if (GroupName.EndsWith(" (logged off)", StringComparison.OrdinalIgnoreCase)) return GroupType.LoggedOff;
            else if (GroupName.EndsWith(" (sorted)", StringComparison.OrdinalIgnoreCase)) return GroupType.Sorted;
            else if (GroupName.EndsWith(" (logon control)", StringComparison.OrdinalIgnoreCase)) return GroupType.LogonControl;
            else if (GroupName.EndsWith(" (supervisor)", StringComparison.OrdinalIgnoreCase)) return GroupType.Supervisor;
            else if (GroupName.EndsWith(" (view only)", StringComparison.OrdinalIgnoreCase)) return GroupType.ViewOnly;
            else if (GroupName.EndsWith(" (view restricted)", StringComparison.OrdinalIgnoreCase)) return GroupType.ViewRestricted;
            else return GroupType.Normal;
        }

        public static string GetEveryOneGroup(string GroupName)
        {
            // Only a leading "EveryOne" triggers the rewrite, but Replace then swaps every
            // case-insensitive occurrence in the name, not just the prefix.
            return GroupName.StartsWith("EveryOne", StringComparison.OrdinalIgnoreCase) ? GroupName.Replace("EveryOne", EveryOneGroup, StringComparison.OrdinalIgnoreCase) : GroupName;
        }

        public static bool ContainsGroupID(string GroupID)
        {
            return GroupIDToGroupName.ContainsKey(GroupID);
        }

        public static bool ContainsGroupName(string GroupName, PlugInEntry PlugIn = null)
        {
            // The EveryOne rewrite must run before base-name reduction, so both spellings resolve
            // to the same key.
            GroupName = GetEveryOneGroup(GroupName);
            GroupName = GetGroupBaseName(GroupName, PlugIn);
            return GroupNameToGroupID.ContainsKey(GroupName);
        }

        public static bool ContainsGroupNumber(string GroupNumber)
        {
            return GroupInternalNumberToGroupName.ContainsKey(GroupNumber);
        }

        public static bool TryGetGroupIDFromGroupName(string GroupName, out string GroupID, PlugInEntry PlugIn = null)
        {
            GroupName = GetEveryOneGroup(GroupName);
            GroupName = GetGroupBaseName(GroupName, PlugIn);
            return GroupNameToGroupID.TryGetValue(GroupName, out GroupID);
        }

        public static bool TryGetGroupsOfUserFromUserName(string VirtualGroupName, out ConcurrentDictionary<string, PlugInEntry> GroupsOfUser, PlugInEntry PlugIn = null)
        {
            // The argument is turned into a user name first, and that user name is the dictionary
            // key.
            bool Result = UserNameToGroupsOfUser.TryGetValue(UserInfo.GetUserName(VirtualGroupName, PlugIn), out ConcurrentDictionary<string, PlugInEntry> ret);
            // A miss yields an empty dictionary rather than null, so callers can enumerate without
            // checking.
            GroupsOfUser = Result ? new ConcurrentDictionary<string, PlugInEntry>(ret) : new ConcurrentDictionary<string, PlugInEntry>(); ;
            return Result;
        }
        public static Dictionary<string, string> GetAllGroupNamesAndIDs()
        {
            // Returns a snapshot copy, so callers can modify it without touching
            // GroupNameToGroupID.
            return new Dictionary<string, string>(GroupNameToGroupID);
        }
    }
}
