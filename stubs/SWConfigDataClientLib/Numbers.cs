// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// internal and public numbers, each belonging to a user or a group.
using System.Collections.Generic;
using Newtonsoft.Json;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Data;

namespace SWConfigDataClientLib.Proxies.InternalNumbers
{
    public class InternalNumberEntry
    {
        public int InternalNumberID { get; set; }
        public string Number { get; set; }
        /// <summary>The owning user; 0 when a group owns the number.</summary>
        public int UserID { get; set; }
        /// <summary>The owning group; 0 when a user owns the number.</summary>
        public int GroupID { get; set; }
        public bool IsFaxNumber { get; set; }
        [JsonIgnore] public bool IsUserIDNull => UserID == 0;
        [JsonIgnore] public bool IsGroupIDNull => GroupID == 0;
    }

    public class InternalNumberPrimaryCollection : EntryCollection<InternalNumberEntry> { }

    public class InternalNumberEnum : EntryEnum<InternalNumberEntry, InternalNumberPrimaryCollection>
    {
        internal InternalNumberEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "InternalNumbers";
        internal override IEnumerable<InternalNumberEntry> Records => Host.Data.InternalNumbers;
        internal override int GetID(InternalNumberEntry Entry) => Entry.InternalNumberID;
        internal override void Write(InternalNumberEntry Entry) => Host.Write<InternalNumberEntry, InternalNumberEntry>(Host.Data.InternalNumbers, Table, Entry, GetID, (n, ID) => n.InternalNumberID = ID);
        internal override void Delete(int ID) => Host.Delete<InternalNumberEntry, InternalNumberEntry>(Host.Data.InternalNumbers, Table, ID, GetID);

        /// <summary>Reads the numbers that match the SQL LIKE pattern (% and _), ordered by number.</summary>
        public void ExecuteNumberFilter(string Pattern, OrderByList OrderBy) => Fill(n => OrderByList.Like(n.Number, Pattern), n => n.Number);
    }
}

namespace SWConfigDataClientLib.Proxies.PublicNumbers
{
    public class PublicNumberEntry
    {
        public int PublicNumberID { get; set; }
        public string Number { get; set; }
        /// <summary>The owning user; 0 when a group owns the number.</summary>
        public int UserID { get; set; }
        /// <summary>The owning group; 0 when a user owns the number.</summary>
        public int GroupID { get; set; }
    }

    public class PublicNumberPrimaryCollection : EntryCollection<PublicNumberEntry> { }

    public class PublicNumberEnum : EntryEnum<PublicNumberEntry, PublicNumberPrimaryCollection>
    {
        internal PublicNumberEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "PublicNumbers";
        internal override IEnumerable<PublicNumberEntry> Records => Host.Data.PublicNumbers;
        internal override int GetID(PublicNumberEntry Entry) => Entry.PublicNumberID;
        internal override void Write(PublicNumberEntry Entry) => Host.Write<PublicNumberEntry, PublicNumberEntry>(Host.Data.PublicNumbers, Table, Entry, GetID, (n, ID) => n.PublicNumberID = ID);
        internal override void Delete(int ID) => Host.Delete<PublicNumberEntry, PublicNumberEntry>(Host.Data.PublicNumbers, Table, ID, GetID);

        /// <summary>Reads the numbers that match the SQL LIKE pattern (% and _), ordered by number.</summary>
        public void ExecuteNumberFilter(string Pattern, OrderByList OrderBy) => Fill(n => OrderByList.Like(n.Number, Pattern), n => n.Number);
    }
}
