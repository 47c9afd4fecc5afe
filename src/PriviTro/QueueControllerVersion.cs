using System.Diagnostics;
using System.Reflection;

namespace PriviTro
{
    /// <summary>
    /// The version of this program, read from its assembly: major.minor is the version the licence
    /// names, build the maintenance pack and revision the quick fix.
    /// </summary>
    public static class QueueControllerVersion
    {
        public static readonly System.Version Version = typeof(QueueControllerVersion).Assembly.GetName().Version;

        public static readonly MaintenanceVersion MPVersion = (MaintenanceVersion)Version.Build;

        public static readonly QuickFixVersion QFVersion = (QuickFixVersion)Version.Revision;

        /// <summary>
        /// For example "2.30 R2 QF1"; a pack or fix that is None is left out.
        /// </summary>
        public static readonly string VersionLabel = $"{Version.Major}.{Version.Minor:00}"
            + (MPVersion != MaintenanceVersion.None ? " " + MPVersion : string.Empty)
            + (QFVersion != QuickFixVersion.None ? " " + QFVersion : string.Empty);

        public static readonly string FileVersion = FileVersionInfo.GetVersionInfo(typeof(QueueControllerVersion).Assembly.Location).FileVersion;
    }
}
