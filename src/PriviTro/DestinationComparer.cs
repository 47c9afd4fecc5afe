using System.Collections.Generic;

namespace PriviTro
{
    /// <summary>Destinations are the same when they have the same name and numbers, whichever resolve made them.</summary>
    class DestinationComparer : IEqualityComparer<Destination>
    {
        public bool Equals(Destination x, Destination y) => ReferenceEquals(x, y) || x != null && y != null && x.Name == y.Name && x.InternalNumber == y.InternalNumber && x.DialedNumber == y.DialedNumber;

        public int GetHashCode(Destination obj) => obj == null ? 0 : (obj.Name + "|" + obj.InternalNumber).GetHashCode();
    }
}
