// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the phonebook of the PBX's users and the presence each of them shows.
using System;
using System.Linq;

namespace SWConfigDataClientLib.Proxies.UserPhoneBook
{
    public class PBXPhoneBookEntry
    {
        /// <summary>The user's ID.</summary>
        public int EntityID { get; set; }
    }

    public class RichPresenceInfo
    {
        public string FreeText { get; set; }
    }

    public class UserPhoneBookEnum : IDisposable
    {
        private readonly PbxHost Host;

        internal UserPhoneBookEnum(PbxHost Host)
        {
            this.Host = Host;
        }

        public void GetRichPresenceInformation(int EntityID, ref RichPresenceInfo Info)
        {
            lock (Host.Data)
                Info.FreeText = (Host.Data.Users.FirstOrDefault(u => u.UserID == EntityID) ?? throw new ArgumentException("The PBX has no user " + EntityID)).FreeText;
        }

        public void Dispose() { }
    }
}
