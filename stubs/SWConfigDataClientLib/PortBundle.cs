// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// port bundles (trunk groups) with the routing records that send numbers out through them.
using System.Collections.Generic;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Data;

namespace SWConfigDataClientLib.Proxies.PortBundle
{
    public class TimeSliceEntry
    {
    }

    public class RoutedNumberEntry
    {
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public bool GrantAccess { get; set; }
        public int GroupRestriction { get; set; }
        public int LocationRestriction { get; set; }
        public bool NoFurtherRetries { get; set; }
        /// <summary>The numbers routed: those starting with this.</summary>
        public string NumberFilter { get; set; }
        public string Prefix { get; set; }
        public int Priority { get; set; }
        public int Retries { get; set; }
        public string SourceNumberRestriction { get; set; }
        public int UserRestriction { get; set; }
        /// <summary>When the record applies; none means always.</summary>
        public EntryCollection<TimeSliceEntry> TimeSliceEntryCollection { get; set; } = new EntryCollection<TimeSliceEntry>();
    }

    public class PortBundleEntry
    {
        public int PortBundleID { get; set; }
        public string Name { get; set; }
        public EntryCollection<RoutedNumberEntry> RoutedNumberEntryCollection { get; set; } = new EntryCollection<RoutedNumberEntry>();
    }

    public class PortBundlePrimaryCollection : EntryCollection<PortBundleEntry> { }

    public class PortBundleEnum : EntryEnum<PortBundleEntry, PortBundlePrimaryCollection>
    {
        internal PortBundleEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "PortBundles";
        internal override IEnumerable<PortBundleEntry> Records => Host.Data.PortBundles;
        internal override int GetID(PortBundleEntry Entry) => Entry.PortBundleID;
        internal override void Write(PortBundleEntry Entry) => Host.Write<PortBundleEntry, PortBundleEntry>(Host.Data.PortBundles, Table, Entry, GetID, (b, ID) => b.PortBundleID = ID);
        internal override void Delete(int ID) => Host.Delete<PortBundleEntry, PortBundleEntry>(Host.Data.PortBundles, Table, ID, GetID);

        public void ExecuteAllFilter(OrderByList OrderBy) => Fill(b => true, b => b.Name);

        /// <summary>Lets go of the entries read; the enum can then be filled again.</summary>
        public void FreeForReuse() => Dispose();
    }
}
