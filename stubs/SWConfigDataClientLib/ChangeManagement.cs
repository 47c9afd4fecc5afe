// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// change notifications. The PBX raises one whenever an Update, Add or Delete writes an entry of a
// table (Users, Groups, Membership, InternalNumbers, PublicNumbers, GlobalConfig, AccessProfiles,
// Files, PortBundles, EditablePhonebook); a LibManager hands it to its interests (AddInterest) and
// subscriptions (Subscribe) for that table, on the PBX's notification thread.
using System;

namespace SWConfigDataClientLib.DBContentChangeManagement
{
    public delegate void EntryChanged(object Sender, DBChangeEventArgs e);

    public class DBChangeEventArgs : EventArgs
    {
        /// <summary>Local time of the change.</summary>
        public DateTime ChangedAt { get; set; }
        /// <summary>
        /// ID of the changed entry; for Membership the ID of the group whose members changed; 0 for
        /// Files, whose IDs are Guids.
        /// </summary>
        public int EntryID { get; set; }
        public bool Deleted { get; set; }
        public int SubscriberId { get; set; }
        public int SubscriberNum { get; set; }
        public string SubscriberText { get; set; }
        /// <summary>The table that changed.</summary>
        public string SubTableNameChanged { get; set; }
    }

    /// <summary>An interest in the changes of one table.</summary>
    public class ChangeInterest : IDisposable
    {
        private static int Subscribers;

        internal string Table;
        internal readonly int SubscriberId = System.Threading.Interlocked.Increment(ref Subscribers);
        internal int SubscriberNum;

        public string SubscriberText { get; set; }

        public event EntryChanged TableChanged;

        public void SetTableOfInterest(string Table)
        {
            this.Table = Table;
        }

        internal void Raise(object Sender, DBChangeEventArgs e)
        {
            SubscriberNum++;
            TableChanged?.Invoke(Sender, e);
        }

        /// <summary>Forgets the table and the handlers.</summary>
        public void Clear()
        {
            Table = null;
            TableChanged = null;
        }

        public void Dispose() => Clear();
    }
}

namespace SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions
{
    using SWConfigDataClientLib.Proxies.GlobalConfig;
    using SWConfigDataClientLib.Proxies.Groups;
    using SWConfigDataClientLib.Proxies.InternalNumbers;
    using SWConfigDataClientLib.Proxies.PublicNumbers;
    using SWConfigDataClientLib.Proxies.Users;

    /// <summary>A subscription to the changes of one table; the subclass raises its own event.</summary>
    public abstract class CallbackSubscription
    {
        internal abstract string Table { get; }

        internal abstract void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At);
    }

    public class SubscriptionEventArgs : EventArgs
    {
        public DateTimeOffset ChangedAt { get; set; }
        public int EntryID { get; set; }
        public bool Created { get; set; }
        public bool Deleted { get; set; }
        public string SubscriptionTypeName { get; set; }
        public string TableName { get; set; }

        internal T Fill<T>(int EntryID, bool Created, bool Deleted, DateTime At, string Table, object Subscription) where T : SubscriptionEventArgs
        {
            ChangedAt = new DateTimeOffset(At);
            this.EntryID = EntryID;
            this.Created = Created;
            this.Deleted = Deleted;
            TableName = Table;
            SubscriptionTypeName = Subscription.GetType().Name;
            return (T)this;
        }
    }

    public class ForwardingEventArgs : SubscriptionEventArgs { public UserEntry ForwardingConfig { get; set; } }
    public class UserStaticEventArgs : SubscriptionEventArgs { public UserEntry StaticUserConfig { get; set; } }
    public class UserMeuClientEventArgs : SubscriptionEventArgs { public UserEntry UserMeuClientConfig { get; set; } }
    public class GroupEventArgs : SubscriptionEventArgs { public GroupEntry GroupConfig { get; set; } }
    public class MembershipEventArgs : SubscriptionEventArgs { public GroupEntry MembershipConfig { get; set; } }
    public class InternalNumberEventArgs : SubscriptionEventArgs { public InternalNumberEntry InternalNumberConfig { get; set; } }
    public class PublicNumberEventArgs : SubscriptionEventArgs { public PublicNumberEntry PublicNumberConfig { get; set; } }
    public class GlobalConfigEventArgs : SubscriptionEventArgs { public GlobalConfigEntry GlobalConfig { get; set; } }

    public delegate void OnCallbackForwarding(ForwardingSubscription Sender, ForwardingEventArgs Args);
    public delegate void OnUserStaticChanged(UserStaticSubscription Sender, UserStaticEventArgs Args);
    public delegate void OnUserMeuClientChanged(UserMeuClientSubscription Sender, UserMeuClientEventArgs Args);
    public delegate void OnGroupChanged(GroupSubscription Sender, GroupEventArgs Args);
    public delegate void OnMembershipChanged(MembershipSubscription Sender, MembershipEventArgs Args);
    public delegate void OnInternalNumberChanged(InternalNumberSubscription Sender, InternalNumberEventArgs Args);
    public delegate void OnPublicNumberChanged(PublicNumberSubscription Sender, PublicNumberEventArgs Args);
    public delegate void OnCallbackGlobalConfig(GlobalConfigSubscription Sender, GlobalConfigEventArgs Args);

    /// <summary>A user's call forwarding; the stand-in PBX keeps it with the user, so every user change is one.</summary>
    public class ForwardingSubscription : CallbackSubscription
    {
        public event OnCallbackForwarding ForwardingChanged;
        internal override string Table => "Users";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            ForwardingChanged?.Invoke(this, new ForwardingEventArgs { ForwardingConfig = (UserEntry)Entry }.Fill<ForwardingEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    public class UserStaticSubscription : CallbackSubscription
    {
        public event OnUserStaticChanged UserStaticConfigChanged;
        internal override string Table => "Users";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            UserStaticConfigChanged?.Invoke(this, new UserStaticEventArgs { StaticUserConfig = (UserEntry)Entry }.Fill<UserStaticEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    /// <summary>A user's client settings; the stand-in PBX keeps them with the user, so every user change is one.</summary>
    public class UserMeuClientSubscription : CallbackSubscription
    {
        public event OnUserMeuClientChanged UserMeuClientConfigChanged;
        internal override string Table => "Users";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            UserMeuClientConfigChanged?.Invoke(this, new UserMeuClientEventArgs { UserMeuClientConfig = (UserEntry)Entry }.Fill<UserMeuClientEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    public class GroupSubscription : CallbackSubscription
    {
        public event OnGroupChanged GroupConfigChanged;
        internal override string Table => "Groups";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            GroupConfigChanged?.Invoke(this, new GroupEventArgs { GroupConfig = (GroupEntry)Entry }.Fill<GroupEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    public class MembershipSubscription : CallbackSubscription
    {
        public event OnMembershipChanged MembershipChanged;
        internal override string Table => "Membership";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            MembershipChanged?.Invoke(this, new MembershipEventArgs { MembershipConfig = (GroupEntry)Entry }.Fill<MembershipEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    public class InternalNumberSubscription : CallbackSubscription
    {
        public event OnInternalNumberChanged InternalNumberChanged;
        internal override string Table => "InternalNumbers";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            InternalNumberChanged?.Invoke(this, new InternalNumberEventArgs { InternalNumberConfig = (InternalNumberEntry)Entry }.Fill<InternalNumberEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    public class PublicNumberSubscription : CallbackSubscription
    {
        public event OnPublicNumberChanged PublicNumberChanged;
        internal override string Table => "PublicNumbers";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            PublicNumberChanged?.Invoke(this, new PublicNumberEventArgs { PublicNumberConfig = (PublicNumberEntry)Entry }.Fill<PublicNumberEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }

    public class GlobalConfigSubscription : CallbackSubscription
    {
        public event OnCallbackGlobalConfig GlobalConfigChanged;
        internal override string Table => "GlobalConfig";
        internal override void Raise(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At) =>
            GlobalConfigChanged?.Invoke(this, new GlobalConfigEventArgs { GlobalConfig = (GlobalConfigEntry)Entry }.Fill<GlobalConfigEventArgs>(EntryID, Created, Deleted, At, Table, this));
    }
}
