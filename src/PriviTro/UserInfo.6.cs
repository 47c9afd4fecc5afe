using System.Collections.Generic;
using System.Linq;
using PlugInInterface.Definitions;
using SWConfigDataClientLib.Proxies.Users;

namespace PriviTro
{
    public static partial class UserInfo
    {
        /// <summary>The devices the user logs on with, as the PBX configuration holds them; none for an unknown user.</summary>
        public static IEnumerable<UserDeviceEntry> GetUserDevices(string UserName, bool Lock = true) =>
            TryGetUserObject(UserName, out var User, Lock) ? User.UserDeviceEntryCollection : Enumerable.Empty<UserDeviceEntry>();

        /// <summary>
        /// Removes or changes the entries of the calls (any of the call's IDs) in the phone call
        /// lists of the user or the group's members, except the connected user's (see
        /// CDSInfo.ChangeUserPhoneCallEntry). Users of other PBXs than this server's are left alone.
        /// </summary>
        public static void ChangeUserPhoneCallEntry(string UserOrGroupName, string ConnectedName, List<string> CallIDs, PhoneCallEntryActions Action, PlugInEntry PlugIn = null)
        {
            if (PlugInEntry.IsNullOrDefault(PlugIn))
                CDSInfo.ChangeUserPhoneCallEntry(UserOrGroupName, ConnectedName, CallIDs.Select(CallID => int.TryParse(CallID, out var ID) ? ID : 0).Where(ID => ID != 0).ToList(), Action);
        }
    }
}
