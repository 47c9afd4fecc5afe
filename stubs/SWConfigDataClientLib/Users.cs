// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// users. A UserEnum holds copies of the PBX's users; Update writes them back and notifies "Users".
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Data;
using SWConfigDataClientLib.Proxies.ComplexDataTypes;

namespace SWConfigDataClientLib.Proxies.Users
{
    public class UserEntry
    {
        [JsonIgnore] internal PbxHost Host;

        public int UserID { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Comment { get; set; }
        public string EMailAddress { get; set; }
        public string NumberMobilePhone { get; set; }
        public bool MobileExtensionEnabled { get; set; }
        public int LocationID { get; set; }
        public int ProfileID { get; set; }
        public int AdminProfileID { get; set; }
        public int FeatureProfileID { get; set; }
        public bool Locked { get; set; }
        public bool ConferenceUser { get; set; }
        public int SecondCallEnabled { get; set; }
        public bool SIPLoginAllowed { get; set; }
        public bool WindowsLoginAllowed { get; set; }
        public bool IpPbxLoginAllowed { get; set; }
        /// <summary>The user's password; the data file calls it Password.</summary>
        [JsonProperty("Password")] public string IpPbxPasswordDecrypted { get; set; }
        public SDateTime LoginTimeLocal { get; set; } = SDateTime.MinValue();
        [JsonProperty] internal byte[] UserConfigData = new byte[0];
        public EntryCollection<UserNTAccountEntry> UserNTAccountEntryCollection { get; set; } = new EntryCollection<UserNTAccountEntry>();
        public EntryCollection<UserDeviceEntry> UserDeviceEntryCollection { get; set; } = new EntryCollection<UserDeviceEntry>();
        [JsonProperty] internal UserPhoneCallListPrimaryCollection PhoneCalls = new UserPhoneCallListPrimaryCollection();

        [JsonIgnore] public bool IsNameNull => Name == null;
        [JsonIgnore] public bool IsCommentNull => Comment == null;
        [JsonIgnore] public bool IsIpPbxPasswordNull => IpPbxPasswordDecrypted == null;
        // The stand-in PBX stores no empty flags.
        [JsonIgnore] public bool IsLockedNull => false;
        [JsonIgnore] public bool IsSecondCallEnabledNull => false;
        [JsonIgnore] public bool IsSIPLoginAllowedNull => false;
        [JsonIgnore] public bool IsWindowsLoginAllowedNull => false;
        [JsonIgnore] public bool IsIpPbxLoginAllowedNull => false;

        public byte[] GetUserConfigData() => UserConfigData;

        /// <summary>Writes the settings into the PBX at once.</summary>
        public void SetUserConfigData(byte[] Data)
        {
            UserConfigData = Data;
            Update(true);
        }

        public UserPhoneCallListPrimaryCollection GetUserPhoneCallList() => PhoneCalls;

        public void DeleteUserPhoneCall(int PhoneCallID) => PhoneCalls.RemoveAll(c => c.PhoneCallID == PhoneCallID);

        /// <summary>Writes this user into the PBX (adds it when new) and notifies "Users" if anything changed.</summary>
        public void Update(bool Reload)
        {
            if (Host == null)
                throw new InvalidOperationException("The user " + Name + " was not read from a PBX");
            lock (Host.Data)
            {
                if (UserID == 0 && Host.Data.Users.Any(u => string.Equals(u.Name, Name, StringComparison.OrdinalIgnoreCase)))
                    throw new SWConfigDataSharedLib.Exceptions.SDBConcurrencyException("A user named " + Name + " exists already");
                Host.Write<PbxUser, UserEntry>(Host.Data.Users, "Users", this, u => u.UserID, (u, ID) => u.UserID = ID);
            }
        }
    }

    /// <summary>A device the user logs on with; the type is numbered as the PBX's device types.</summary>
    public class UserDeviceEntry
    {
        public int iDeviceType { get; set; }
        public string Name { get; set; }
    }

    public class UserNTAccountEntry
    {
        public string NTAccount { get; set; }
        [JsonIgnore] public bool IsNTAccountNull => NTAccount == null;
    }

    public class UserPhoneCallListEntry
    {
        public int PhoneCallID { get; set; }
        public int IpPbxPhoneCallID { get; set; }
        public string CallingNumber { get; set; }
        public string CallingName { get; set; }
        public string CalledNumber { get; set; }
        public string CalledName { get; set; }
        public string ConnectedNumber { get; set; }
        public string ConnectedName { get; set; }
        public DateTime StartTimeUTC { get; set; }
        public DateTime DateTimeUTC { get; set; }
        public DateTime EndTimeUTC { get; set; }
    }

    public class UserPhoneCallListPrimaryCollection : EntryCollection<UserPhoneCallListEntry>
    {
        public bool ContainsObjectByPrimaryKey(int PhoneCallID) => this.Any(c => c.PhoneCallID == PhoneCallID);

        public UserPhoneCallListEntry GetObjectByPrimaryKey(int PhoneCallID) => this.First(c => c.PhoneCallID == PhoneCallID);
    }

    public class UserPrimaryCollection : EntryCollection<UserEntry>
    {
        public UserEntry GetEntryFromLocalCollectionByName(string Name) => this.FirstOrDefault(u => string.Equals(u.Name, Name, StringComparison.OrdinalIgnoreCase));

        public bool ContainsEntryInLocalCollectionByName(string Name) => GetEntryFromLocalCollectionByName(Name) != null;
    }

    public class UserEnum : EntryEnum<UserEntry, UserPrimaryCollection>
    {
        internal UserEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "Users";
        internal override IEnumerable<UserEntry> Records => Host.Data.Users;
        internal override int GetID(UserEntry Entry) => Entry.UserID;
        internal override UserEntry Read(UserEntry Record) { var Entry = base.Read(Record); Entry.Host = Host; return Entry; }
        internal override void Write(UserEntry Entry) { Entry.Host = Host; Entry.Update(true); }
        internal override void Delete(int ID) => Host.Delete<PbxUser, UserEntry>(Host.Data.Users, Table, ID, u => u.UserID);

        /// <summary>Reads the users whose name matches the SQL LIKE pattern (% and _), ordered by name.</summary>
        public void ExecuteNameFilter(string Pattern, OrderByList OrderBy) => Fill(u => OrderByList.Like(u.Name, Pattern), u => u.Name);

        public void SetUserCredentials(int UserID, string Name, string Password, bool MustChange)
        {
            lock (Host.Data)
            {
                var Entry = Read(Host.Data.Users.First(u => u.UserID == UserID));
                Entry.IpPbxPasswordDecrypted = Password;
                Entry.Update(true);
            }
        }
    }
}
