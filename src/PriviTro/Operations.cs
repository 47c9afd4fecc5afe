using System.Collections.Generic;

namespace PriviTro
{
    /// <summary>
    /// The operation entries that belong to a destination entry.
    /// </summary>
    class Operations : List<OperationEntry>
    {
        public DestinationEntry DestinationEntry;
    }
}
