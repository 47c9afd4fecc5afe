using System;
using System.Linq;

namespace PriviTro
{
    /// <summary>
    /// Internal representation of the Server Version. (derived from SystemInfoType)
    /// </summary>
    public enum VelvodexVersion
    {
        /// <summary>
        /// Unknown is zero and the default; there is no member for 12. Order must stay ascending so
        /// version comparisons keep working.
        /// </summary>
        Unknown,
        Version6,
        Version7,
        Version8,
        Version9,
        Version10,
        Version11,
        Version13
    }
}
