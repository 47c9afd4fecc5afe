using System;
using System.Data.Common;
using System.Threading;
using PlugInInterface.Enums;

namespace PriviTro
{
    /// <summary>
    /// A queued database job: the command that reads or writes, its result and the event that
    /// wakes the thread waiting for it.
    /// </summary>
    public class DatabaseEventArgs : EventArgs
    {
        public DbCommand DataReader;
        public DbCommand DataWriter;
        public RESULT Result;
        public AutoResetEvent Notifier;
    }
}
