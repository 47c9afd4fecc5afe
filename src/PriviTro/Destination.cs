using System.Collections.Generic;
using System.Linq;

namespace PriviTro
{
    /// <summary>
    /// One step of a destination set: the entries rung together, how long they ring, and the
    /// threshold (waiting calls or seconds) up to which the size and time modes use it. Selected
    /// are the entries the last log-on check found available, Connected those that took the call.
    /// </summary>
    class Destination : List<DestinationEntry>
    {
        public DestinationSet DestinationSet;
        public int DestinationSetIndex;
        public int DestinationIndex;
        public int DestinationIndexGlobal;
        public string Name = string.Empty;
        public string InternalNumber = string.Empty;
        public string AlternativeNumber = string.Empty;
        public string DialedNumber = string.Empty;
        public int DeliveryTimeout;
        public bool DeliveryTimeoutRecalculated;
        public int DeliveryValue = int.MaxValue;
        public bool ProceedWithDestinationScript;
        public DestinationEntries SelectedDestinationEntries = new DestinationEntries();
        public DestinationEntries ConnectedDestinationEntries = new DestinationEntries();

        public void AddBase(DestinationEntry Entry) => Add(Entry);

        /// <summary>The members of a group entry (as user entries of this destination); any other entry itself.</summary>
        public IEnumerable<DestinationEntry> ResolveGroup(DestinationEntry Entry)
        {
            if (Entry.NumberType != NumberTypes.Group || !GroupInfo.TryGetGroupMembersFromGroupName(Entry.Name, out var Members, true, Entry.PlugIn))
                return new[] { Entry };
            return Members.Select(Member => new DestinationEntry { Destination = this, Name = Member.Key, NumberType = NumberTypes.User, PlugIn = Member.Value, InternalNumber = UserInfo.GetInternalNumber(Member.Key, true, Member.Value), DeliveryTimeout = Entry.DeliveryTimeout });
        }

        public override string ToString() => $"Name: {Name}, Number: {DialedNumber}, Set: {DestinationSetIndex}, Index: {DestinationIndex}";
    }
}
