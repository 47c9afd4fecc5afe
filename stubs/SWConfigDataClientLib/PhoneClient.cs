// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// what the phone clients show of a user: status text, appointment, away / do not disturb and the
// mobile identification numbers.
using System;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib.Proxies.ComplexDataTypes;

namespace SWConfigDataClientLib.Proxies.PhoneClient
{
    public class SStringList : List<string>
    {
    }

    public class PhoneClientFacade : IDisposable
    {
        private readonly PbxHost Host;

        internal PhoneClientFacade(PbxHost Host)
        {
            this.Host = Host;
        }

        private PbxUser User(int UserID) => Host.Data.Users.FirstOrDefault(u => u.UserID == UserID) ?? throw new ArgumentException("The PBX has no user " + UserID);

        public string GetUserFreeText(int UserID)
        {
            lock (Host.Data) return User(UserID).FreeText;
        }

        public void SetUserFreeText(int UserID, string Text)
        {
            lock (Host.Data) User(UserID).FreeText = Text ?? string.Empty;
        }

        public string GetUserAppointmentText(int UserID, out SDateTime ExpirationDate)
        {
            lock (Host.Data)
            {
                var Record = User(UserID);
                ExpirationDate = new SDateTime(Record.AppointmentExpiration);
                return Record.AppointmentText;
            }
        }

        public void SetUserPresenceData(int UserID, bool Away, bool DoNotDisturb, SDateTime Until)
        {
            lock (Host.Data)
            {
                var Record = User(UserID);
                Record.State = DoNotDisturb ? PbxUserState.DoNotDisturb : Away ? PbxUserState.Away
                    : Record.State == PbxUserState.Away || Record.State == PbxUserState.DoNotDisturb ? PbxUserState.LoggedOn : Record.State;
            }
        }

        public void SetUserMINs(int UserID, SStringList MINs)
        {
            lock (Host.Data) User(UserID).MobileIdentificationNumbers = MINs.ToList();
        }

        public void Dispose() { }
    }
}
