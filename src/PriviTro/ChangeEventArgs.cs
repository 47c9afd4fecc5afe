using System;

namespace PriviTro
{
    /// <summary>
    /// One change notification of the PBX configuration, copied from whichever subscription feed
    /// raised it, so that one handler serves every table.
    /// </summary>
    public class ChangeEventArgs : EventArgs
    {
        public DateTime ChangedAt;
        public int EntryID;
        public bool Created;
        public bool Deleted;
        public object ChangedEntry;
        public string SubscriptionTypeName;
        public string TableName;
        public int SubscriberId;
        public int SubscriberNum;
        public string SubscriberText;
        public string SubTableNameChanged;
    }
}
