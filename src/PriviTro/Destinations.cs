using System.Collections.Generic;
using System.Linq;

namespace PriviTro
{
    /// <summary>
    /// Destinations in the order they are tried. For the sequential and rotary modes the list is
    /// a ring that starts with a null entry marking the end of a full pass: Rotate moves the first
    /// entry to the end, RotateTo turns the ring until the given destination comes first.
    /// FreeMembers counts the available members the log-on checks found since ClearFreeMembers.
    /// </summary>
    class Destinations : List<Destination>
    {
        public int? FreeMembers;

        public void AddBase(Destination Destination) => Add(Destination);

        public void ClearFreeMembers() => FreeMembers = null;

        public void Rotate()
        {
            if (Count < 2)
                return;
            var First = this[0];
            RemoveAt(0);
            Add(First);
        }

        /// <summary>Turns the ring until a destination equal to the given one comes first; the null entry only with AllowEnd.</summary>
        public void RotateTo(Destination Destination, bool AllowEnd = false)
        {
            var Index = FindIndex(Entry => new DestinationComparer().Equals(Entry, Destination));
            if ((Destination == null && !AllowEnd) || Index <= 0)
                return;
            var Turned = this.Skip(Index).Concat(this.Take(Index)).ToList();
            Clear();
            AddRange(Turned);
        }

        /// <summary>The last destination of a pass: the one before the null entry.</summary>
        public Destination LastDestination => Count == 0 ? null : this[((IndexOf(null) < 0 ? Count : IndexOf(null)) + Count - 1) % Count];
    }
}
