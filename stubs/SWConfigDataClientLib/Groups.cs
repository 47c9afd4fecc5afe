// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// groups and their members. A group's Update writes the group (notifying "Groups" if its own values
// changed) and its members (notifying "Membership" with the group's ID if they changed).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Data;

namespace SWConfigDataClientLib.Proxies.Groups
{
    /// <summary>
    /// Keeps groups in the host's shared data under its lock. GroupEnum hands out copies that carry
    /// the host, and an entry's Update needs that host, so a group built by hand must first pass
    /// through the enum's Write. Update treats a GroupID of 0, or one not stored, as a new group
    /// and throws SDBConcurrencyException if any stored group already has that name. It writes a
    /// copy of the group that keeps the stored members, then stamps each local member with the
    /// resulting ID and stores a copy of them.
    /// </summary>
    public enum GroupCallingType { Sequential, RingAll, SourceGroup }

    public class MembershipEntry
    {
        public int UserID { get; set; }
        public int GroupID { get; set; }
        /// <summary>The member's place in the group's calling order.</summary>
        public int Position { get; set; }
    }

    public class MembershipEntryCollection : EntryCollection<MembershipEntry>
    {
        public bool ContainsObjectByPrimaryKey(int UserID, int GroupID) => this.Any(m => m.UserID == UserID && m.GroupID == GroupID);

        public MembershipEntry GetObjectByPrimaryKey(int UserID, int GroupID) => this.FirstOrDefault(m => m.UserID == UserID && m.GroupID == GroupID);

        /// <summary>Adds copies of the other group's members that this one lacks.</summary>
        public void CopyFrom(MembershipEntryCollection Other)
        {
            foreach (var Member in Other.Where(o => !this.Any(m => m.UserID == o.UserID)))
                Add(new MembershipEntry { UserID = Member.UserID, GroupID = Member.GroupID, Position = Member.Position });
        }

        public MembershipEntrySortableCollection CreateSortableFilterCollection() => new MembershipEntrySortableCollection(this);
    }

    public class MembershipEntrySortableCollection : EntryCollection<MembershipEntry>
    {
        public enum SortableAttributes { SortOrder }

        internal MembershipEntrySortableCollection(IEnumerable<MembershipEntry> Members) : base(Members) { }

        public void Sort(SortableAttributes By) => Sort((a, b) => a.Position.CompareTo(b.Position));
    }

    public class GroupEntry
    {
        [JsonIgnore] internal PbxHost Host;

        public int GroupID { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public GroupCallingType CallingType { get; set; }
        public int CallingTimeout { get; set; }
        public int LastCalledPosition { get; set; }
        public bool IsEveryoneGroup { get; set; }
        public MembershipEntryCollection MembershipEntryCollection { get; set; } = new MembershipEntryCollection();

        /// <summary>Writes this group and its members into the PBX (adds the group when new).</summary>
        public void Update(bool Reload)
        {
            if (Host == null)
                throw new InvalidOperationException("The group " + Name + " was not read from a PBX");
            lock (Host.Data)
            {
                var Record = Host.Data.Groups.FirstOrDefault(g => g.GroupID == GroupID && GroupID != 0);
                if (Record == null && Host.Data.Groups.Any(g => string.Equals(g.Name, Name, StringComparison.OrdinalIgnoreCase)))
                    throw new SWConfigDataSharedLib.Exceptions.SDBConcurrencyException("A group named " + Name + " exists already");
                var Members = Record == null ? new MembershipEntryCollection() : Record.MembershipEntryCollection;
                var Group = PbxHost.Copy<GroupEntry>(this);
                Group.MembershipEntryCollection = Members;
                Host.Write<GroupEntry, GroupEntry>(Host.Data.Groups, "Groups", Group, g => g.GroupID, (g, ID) => g.GroupID = ID);
                GroupID = Group.GroupID;
                foreach (var Member in MembershipEntryCollection)
                    Member.GroupID = GroupID;
                Record = Host.Data.Groups.First(g => g.GroupID == GroupID);
                if (!PbxHost.Same(Record.MembershipEntryCollection, MembershipEntryCollection))
                {
                    Record.MembershipEntryCollection = PbxHost.Copy<MembershipEntryCollection>(MembershipEntryCollection);
                    Host.Changed("Membership", GroupID, false, false, PbxHost.Copy<GroupEntry>(Record));
                }
            }
        }
    }

    public class GroupPrimaryCollection : EntryCollection<GroupEntry>
    {
        public GroupEntry GetEntryFromLocalCollectionByName(string Name) => this.FirstOrDefault(g => string.Equals(g.Name, Name, StringComparison.OrdinalIgnoreCase));

        public bool ContainsEntryInLocalCollectionByName(string Name) => GetEntryFromLocalCollectionByName(Name) != null;

        public GroupEntry GetObjectByPrimaryKey(int GroupID) => this.FirstOrDefault(g => g.GroupID == GroupID);
    }

    public class GroupEnum : EntryEnum<GroupEntry, GroupPrimaryCollection>
    {
        internal GroupEnum(PbxHost Host) : base(Host) { }

        internal override string Table => "Groups";
        internal override IEnumerable<GroupEntry> Records => Host.Data.Groups;
        internal override int GetID(GroupEntry Entry) => Entry.GroupID;
        internal override GroupEntry Read(GroupEntry Record) { var Entry = base.Read(Record); Entry.Host = Host; return Entry; }
        internal override void Write(GroupEntry Entry) { Entry.Host = Host; Entry.Update(true); }
        internal override void Delete(int ID) => Host.Delete<GroupEntry, GroupEntry>(Host.Data.Groups, Table, ID, g => g.GroupID);

        /// <summary>Reads the groups whose name matches the SQL LIKE pattern (% and _), ordered by name.</summary>
        public void ExecuteNameFilter(string Pattern, OrderByList OrderBy) => Fill(g => OrderByList.Like(g.Name, Pattern), g => g.Name);

        /// <summary>Whether the PBX has a group of this name (asked of the PBX, not of the collection).</summary>
        public bool containsGroupByName(string Name)
        {
            lock (Host.Data) return Host.Data.Groups.Any(g => string.Equals(g.Name, Name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
