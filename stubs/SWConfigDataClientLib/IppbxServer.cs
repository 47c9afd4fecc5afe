// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the server's view of users, through which entries of a user's phone call list are written.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Proxies.Users;

namespace SWConfigDataClientLib.Proxies.IppbxServer
{
    public enum SPCState { SPCS_INCOMING, Connected, SPC_CALL_STATE_CONNECTED = Connected }

    public class CallParty
    {
        public CallParty(string Number, string DialedNumber, string Name)
        {
            this.Number = Number;
            this.DialedNumber = DialedNumber;
            this.Name = Name;
        }

        public string Number { get; }
        public string DialedNumber { get; }
        public string Name { get; }
    }

    public class UserEntry
    {
        [JsonIgnore] internal PbxHost Host;

        public int UserID { get; set; }
        public string Name { get; set; }

        public void AddPhoneCall(IppbxServerFacade Server, int IpPbxPhoneCallID, string CallingNumber, string CallingName, SPCState State, DateTime ChangedUTC, string CalledNumber, string ConnectedName) =>
            AddPhoneCall(Server, IpPbxPhoneCallID, new CallParty(CallingNumber, CallingNumber, CallingName), State, ChangedUTC, new CallParty(CalledNumber, CalledNumber, null), new CallParty(null, null, ConnectedName), ChangedUTC, DateTime.MinValue);

        /// <summary>
        /// Adds the call to the user's phone call list or, if the list has it (same PBX call ID),
        /// changes it; notifies "Users" with the user's ID.
        /// </summary>
        public void AddPhoneCall(IppbxServerFacade Server, int IpPbxPhoneCallID, CallParty Caller, SPCState State, DateTime StartUTC, CallParty Called, CallParty Connected, DateTime ChangedUTC, DateTime EndUTC)
        {
            lock (Host.Data)
            {
                var User = Host.Data.Users.First(u => u.UserID == UserID);
                var Call = User.PhoneCalls.FirstOrDefault(c => c.IpPbxPhoneCallID == IpPbxPhoneCallID);
                if (Call == null)
                {
                    Call = new UserPhoneCallListEntry { PhoneCallID = User.PhoneCalls.Select(c => c.PhoneCallID).DefaultIfEmpty(0).Max() + 1, IpPbxPhoneCallID = IpPbxPhoneCallID, StartTimeUTC = StartUTC };
                    User.PhoneCalls.Add(Call);
                }
                Call.CallingNumber = Caller.Number ?? Call.CallingNumber;
                Call.CallingName = Caller.Name ?? Call.CallingName;
                Call.CalledNumber = Called.Number ?? Call.CalledNumber;
                Call.CalledName = Called.Name ?? Call.CalledName;
                Call.ConnectedNumber = Connected.Number ?? Call.ConnectedNumber;
                Call.ConnectedName = Connected.Name ?? Call.ConnectedName;
                Call.DateTimeUTC = ChangedUTC;
                if (EndUTC != DateTime.MinValue)
                    Call.EndTimeUTC = EndUTC;
                Host.Changed("Users", UserID, false, false, PbxHost.Copy<Users.UserEntry>(User));
            }
        }
    }

    public class UserPrimaryCollection : EntryCollection<UserEntry>
    {
        public UserPrimaryCollection(bool Local) { }
    }

    public class IppbxServerFacade : IDisposable
    {
        internal readonly PbxHost Host;

        internal IppbxServerFacade(PbxHost Host)
        {
            this.Host = Host;
        }

        /// <summary>Reads the named user into the collection and returns it.</summary>
        public UserEntry AddUserByUserName(UserPrimaryCollection Collection, string UserName, bool WithPhoneCalls)
        {
            lock (Host.Data)
            {
                var User = Host.Data.Users.FirstOrDefault(u => string.Equals(u.Name, UserName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("The PBX has no user " + UserName);
                var Entry = new UserEntry { Host = Host, UserID = User.UserID, Name = User.Name };
                Collection.Add(Entry);
                return Entry;
            }
        }

        public void Dispose() { }
    }

    /// <summary>The server's users, read when asked for.</summary>
    public class DataCache
    {
        private LibManager Manager;

        public void InitLibManager(LibManager Manager, bool Load)
        {
            this.Manager = Manager;
        }

        public UserEntry GetUserEntry(int UserID)
        {
            var Host = Manager.Host;
            lock (Host.Data)
            {
                var User = Host.Data.Users.FirstOrDefault(u => u.UserID == UserID) ?? throw new ArgumentException("The PBX has no user " + UserID);
                return new UserEntry { Host = Host, UserID = User.UserID, Name = User.Name };
            }
        }
    }
}
