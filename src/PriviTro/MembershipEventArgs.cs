using System;
using System.Threading;
using PlugInInterface.Definitions;
using PlugInInterface.Enums;

namespace PriviTro
{
    /// <summary>
    /// One group or membership change for the UpdateGroups worker of GroupInfo, queued by
    /// GroupInfo.Groups_Changed. The worker reports the outcome in Result and then sets Notifier,
    /// if the sender gave one.
    /// </summary>
    public class MembershipEventArgs : EventArgs
    {
        /// <summary>
        /// The user to log on, log off or move. Empty for group actions.
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// The group, by its base name (virtual name for plug-in groups).
        /// </summary>
        public string GroupName { get; set; } = string.Empty;

        /// <summary>
        /// The old group name of a Rename.
        /// </summary>
        public string PreviousGroupName { get; set; } = string.Empty;

        /// <summary>
        /// The comment of a created Special group.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        public GroupAction Action { get; set; }

        /// <summary>
        /// The kind of group a Create or CreateVirtual makes.
        /// </summary>
        public GroupType Type { get; set; }

        /// <summary>
        /// Log off is refused when no more than this many members are logged on; 0 means no limit.
        /// </summary>
        public int MinMembers { get; set; }

        /// <summary>
        /// Log on is refused when this many members are logged on already; 0 means no limit.
        /// </summary>
        public int MaxMembers { get; set; }

        /// <summary>
        /// Whether a log on or log off is written to the database.
        /// </summary>
        public bool Logging { get; set; }

        /// <summary>
        /// An administrative change leaves the user's post-processing time as it is.
        /// </summary>
        public bool Administrative { get; set; }

        public string ChangedBy { get; set; } = string.Empty;
        public string ChangedFrom { get; set; } = string.Empty;

        /// <summary>
        /// The plug-in of a virtual action; null for actions on the own PBX.
        /// </summary>
        public PlugInEntry PlugIn { get; set; }

        /// <summary>
        /// Set when the change came from the plug-in itself, so it is not passed back to it.
        /// </summary>
        public bool SkipPlugInAction { get; set; }

        public RESULT Result { get; set; }
        public AutoResetEvent Notifier { get; set; }
    }
}
