using System;
using System.Diagnostics;

namespace PriviTro
{
    /// <summary>
    /// What the program knows of the PBX it serves; the product name and version are set when the
    /// configuration service is first reached.
    /// </summary>
    public static class VelvodexWareVersion
    {
        /// <summary>
        /// Prefix of the links that dial a number from a web page.
        /// </summary>
        public static string DialHandler = "tel:";

        public static string VelvodexProductName = string.Empty;
        public static string VelvodexProductVersion = string.Empty;
        public static VelvodexVersion IpPbxServerVersion = VelvodexVersion.Unknown;
        public static string IpPbxServerFileVersion = string.Empty;

        /// <summary>
        /// When this service started.
        /// </summary>
        public static readonly DateTime StartTime = Process.GetCurrentProcess().StartTime;
    }
}
