using System.Collections.Generic;
using System.Linq;

namespace PriviTro
{
    /// <summary>
    /// The entries of a destination that are rung together (or were connected): their names and
    /// numbers joined, and the longest of their delivery timeouts.
    /// </summary>
    class DestinationEntries : List<DestinationEntry>
    {
        public void AddBase(DestinationEntry Entry) => Add(Entry);

        public string Name => string.Join(", ", this.Select(Entry => Entry.Name));

        public string DisplayName => string.Join(", ", this.Select(Entry => string.IsNullOrEmpty(Entry.Name) ? Entry.DialedNumber : Entry.Name));

        public string InternalNumber => string.Join(";", this.Select(Entry => Entry.InternalNumber));

        public string DialedNumber => string.Join(";", this.Select(Entry => Entry.DialedNumber));

        public int DeliveryTimeout => this.Select(Entry => Entry.DeliveryTimeout).DefaultIfEmpty(0).Max();
    }
}
