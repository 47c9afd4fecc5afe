// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// call access profiles, each a list of items allowing or denying called parties.
using System;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Data;

namespace SWConfigDataClientLib.Proxies.AccessProfiles
{
    public class AccessProfileItemEntry
    {
        /// <summary>The called numbers the item is about (empty: all).</summary>
        public string CalledParty { get; set; }
        public bool Deny { get; set; }

        /// <summary>An item allowing every called party.</summary>
        public void SetDefaultValues()
        {
            CalledParty = string.Empty;
            Deny = false;
        }
    }

    public class AccessProfileItemEntryCollection : EntryCollection<AccessProfileItemEntry> { }

    public class AccessProfileEntry
    {
        public int ProfileID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public AccessProfileItemEntryCollection AccessProfileItemEntryCollection { get; set; } = new AccessProfileItemEntryCollection();
    }

    public class AccessProfilePrimaryCollection : EntryCollection<AccessProfileEntry> { }

    public class AccessProfileEnum : EntryEnum<AccessProfileEntry, AccessProfilePrimaryCollection>
    {
        internal AccessProfileEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "AccessProfiles";
        internal override IEnumerable<AccessProfileEntry> Records => Host.Data.AccessProfiles;
        internal override int GetID(AccessProfileEntry Entry) => Entry.ProfileID;
        internal override void Write(AccessProfileEntry Entry) => Host.Write<AccessProfileEntry, AccessProfileEntry>(Host.Data.AccessProfiles, Table, Entry, GetID, (p, ID) => p.ProfileID = ID);
        internal override void Delete(int ID) => Host.Delete<AccessProfileEntry, AccessProfileEntry>(Host.Data.AccessProfiles, Table, ID, GetID);

        public void ExecuteAllFilter(OrderByList OrderBy) => Fill(p => true, p => p.Name);

        /// <summary>Whether the collection read last holds a profile of this name.</summary>
        public bool containsProfileByName(string Name) => PrimaryCollection.Any(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase));
    }
}
