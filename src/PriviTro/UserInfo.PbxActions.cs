using System.Collections.Generic;
using System.Linq;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;
using SWConfigDataClientLib.Proxies.Users;
using Trace;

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

        /// <summary>
        /// Logs the user on to, or with Remove off from, the groups of the user's group set (see
        /// CDSInfo.AddRemoveUserToOrFromAllGroups); NotAllowed for users of other PBXs than this
        /// server's.
        /// </summary>
        public static RESULT AddRemoveUserToOrFromAllGroups(string UserName, string Set, bool Remove, bool Logging, bool Administrative, string OwnName, string IPAddress, PlugInEntry PlugIn = null) =>
            PlugInEntry.IsNullOrDefault(PlugIn) ? CDSInfo.AddRemoveUserToOrFromAllGroups(UserName, Set, Remove, Logging ? _Enabled.Yes : 0) : RESULT.NotAllowed;

        /// <summary>
        /// Sets the user's mobile number and identification numbers and enables or disables the
        /// user's mobile extensions (see CDSInfo.EnableDisableUserMobileExtensions); NotAllowed for
        /// users of other PBXs than this server's.
        /// </summary>
        public static RESULT EnableDisableUserMobileExtensions(string UserName, string MobilePhoneNumber, string MobileIdentificationNumbers, bool ChangeMobileExtensionState, bool Disable, bool Logging, string OwnName, string IPAddress, PlugInEntry PlugIn = null) =>
            PlugInEntry.IsNullOrDefault(PlugIn) ? CDSInfo.EnableDisableUserMobileExtensions(UserName, MobilePhoneNumber, MobileIdentificationNumbers, ChangeMobileExtensionState, Disable, Logging ? _Enabled.Yes : 0) : RESULT.NotAllowed;

        /// <summary>
        /// After the access profiles changed: the users who may open the web interface sign in
        /// with their PBX password, so each of them without PBX login or password is traced.
        /// </summary>
        public static void CheckUserPasswords()
        {
            foreach (var UserName in SecurityInfo.GetIpPbxUsers())
                if (TryGetUserObject(UserName, out var User, true) && (!User.IpPbxLoginAllowed || string.IsNullOrEmpty(Version13Wrapper.GetDecryptedUserPassword(User))))
                    Tracing.Default.LogMessage("QueueController::UserInfo:CheckUserPasswords:User {0} cannot sign in to the web interface: no PBX login or password", UserName);
        }
    }
}
