// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the local collections in which the client holds entries it has read.
using System.Collections.Generic;

namespace SWConfigDataClientLib.Collection
{
    public class EntryCollection<T> : List<T>
    {
        public EntryCollection() { }

        public EntryCollection(IEnumerable<T> Entries) : base(Entries) { }
    }
}
