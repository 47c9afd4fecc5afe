using System;
using System.Collections.Generic;
using System.Linq;
using PriviTro.ExternalDevicesInterop;
using SharedExtensions;

namespace PriviTro
{
    public static partial class NumberInfo
    {
        /// <summary>
        /// The state checking mode a destination number names after a '/' ("201/Always"), with the
        /// number before it; a number without a known mode keeps the given one.
        /// </summary>
        public static StateCheckingModes GetStateCheckingMode(string UnresolvedNumber, out string Number, StateCheckingModes StateCheckingMode)
        {
            var Separator = (UnresolvedNumber ?? string.Empty).LastIndexOf('/');
            Number = (UnresolvedNumber ?? string.Empty).Trim();
            if (Separator > 0 && Enum.TryParse(UnresolvedNumber.Substring(Separator + 1).Trim(), true, out StateCheckingModes Mode) && Enum.IsDefined(typeof(StateCheckingModes), Mode))
            {
                Number = UnresolvedNumber.Substring(0, Separator).Trim();
                return Mode;
            }
            return StateCheckingMode;
        }

        /// <summary>The conference rooms: the internal numbers of the PBX's conference user, in order.</summary>
        public static List<string> GetAllConferenceRooms() => CDSInfo.GetUserNumbers(UserInfo.ConferenceUserName, false).OrderBy(Number => Number, StringComparer.Ordinal).ToList();

        /// <summary>
        /// The numbers that the conference room of a dialled number (its internal number, or a
        /// number ending in it) is called by: the internal number first, then the conference
        /// user's public numbers that end in it. An unknown number gives itself.
        /// </summary>
        public static List<string> GetConferenceRoomNumbers(string DialedNumber)
        {
            var Number = GetNumber(DialedNumber);
            var Room = GetAllConferenceRooms().FirstOrDefault(Internal => Number.EndsWith(Internal, StringComparison.Ordinal)) ?? Number;
            return new[] { Room }.Concat(CDSInfo.GetUserNumbers(UserInfo.ConferenceUserName, true).Where(Public => Public.EndsWith(Room, StringComparison.Ordinal))).ToList();
        }

        /// <summary>
        /// What a destination number (or name) is: a user or group of this server or of the
        /// remote server (with a Remote mode), or else an external number. Name and ResolvedNumber
        /// give the user's or group's name and internal number.
        /// </summary>
        internal static NumberTypes GetNumberType(string UnresolvedName, string Number, out string Name, out string ResolvedNumber, StateCheckingModes StateCheckingMode, RemoteServer RemoteServer)
        {
            Name = Number;
            ResolvedNumber = Number;
            if (StateCheckingMode.IsBetween(StateCheckingModes.Remote1, StateCheckingModes.Remote19, true))
            {
                if (RemoteServer != null && RemoteInfo.TryGetRemoteUserInfo(RemoteServer, Number, out var Users))
                {
                    Name = (string)Users.Rows[0]["Name"];
                    ResolvedNumber = (string)Users.Rows[0]["InternalNumber"];
                    return NumberTypes.RemoteUser;
                }
                if (RemoteServer != null && RemoteInfo.TryGetRemoteGroupInfo(RemoteServer, Number, out var Groups))
                {
                    Name = (string)Groups.Rows[0]["Name"];
                    ResolvedNumber = (string)Groups.Rows[0]["InternalNumber"];
                    return NumberTypes.RemoteGroup;
                }
                return NumberTypes.RemoteUnresolved;
            }
            if (UserInfo.ContainsUserName(Number) || UserInfo.TryGetUserNameFromUserNumber(Number, out Name))
            {
                Name = UserInfo.ContainsUserName(Number) ? Number : Name;
                PlugInInfo.TryGetPbxPlugInFromUserName(Name, out var PlugIn);
                ResolvedNumber = UserInfo.GetInternalNumber(Name, true, PlugIn);
                return NumberTypes.User;
            }
            if (GroupInfo.ContainsGroupName(Number) || GroupInfo.TryGetGroupNameFromGroupNumber(Number, out Name))
            {
                Name = GroupInfo.ContainsGroupName(Number) ? Number : Name;
                GroupInfo.TryGetGroupNumberFromGroupName(Name, out ResolvedNumber, out _);
                return NumberTypes.Group;
            }
            Name = Number;
            return NumberTypes.External;
        }
    }
}
