// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// what all enums of entries share. A filter fills PrimaryCollection with copies of the PBX's
// entries; Update writes the collection back: new entries are added (and get their IDs), changed
// ones overwritten, and those read but since removed from the collection deleted; each raises the
// change notification of the table.
using System;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib.Collection;

namespace SWConfigDataClientLib
{
    public abstract class EntryEnum<TEntry, TCollection> : IDisposable where TEntry : class where TCollection : EntryCollection<TEntry>, new()
    {
        internal readonly PbxHost Host;
        private List<int> ReadIDs = new List<int>();

        internal EntryEnum(PbxHost Host)
        {
            this.Host = Host;
        }

        public TCollection PrimaryCollection { get; private set; } = new TCollection();

        internal abstract string Table { get; }
        internal abstract IEnumerable<TEntry> Records { get; }
        internal abstract int GetID(TEntry Entry);
        internal abstract void Write(TEntry Entry);
        internal abstract void Delete(int ID);

        /// <summary>Fills PrimaryCollection with copies of the entries that match, in the given order.</summary>
        internal void Fill(Func<TEntry, bool> Match, Func<TEntry, string> OrderBy)
        {
            lock (Host.Data)
            {
                var Collection = new TCollection();
                Collection.AddRange(Records.Where(Match).OrderBy(OrderBy, StringComparer.OrdinalIgnoreCase).Select(Read));
                PrimaryCollection = Collection;
                ReadIDs = Collection.Select(GetID).ToList();
            }
        }

        /// <summary>A copy of a stored entry, tied to this PBX.</summary>
        internal virtual TEntry Read(TEntry Record) => PbxHost.Copy<TEntry>(Record);

        public void Update()
        {
            lock (Host.Data)
            {
                foreach (var ID in ReadIDs.Except(PrimaryCollection.Select(GetID)).ToList())
                    Delete(ID);
                foreach (var Entry in PrimaryCollection.ToList())
                    Write(Entry);
                ReadIDs = PrimaryCollection.Select(GetID).ToList();
            }
        }

        public void Dispose()
        {
            PrimaryCollection.Clear();
            ReadIDs.Clear();
        }
    }
}
