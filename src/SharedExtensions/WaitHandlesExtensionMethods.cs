using System;
using System.Collections.Concurrent;
using System.Threading;

namespace SharedExtensions
{
    /// <summary>
    /// Waits of the service's worker threads that end early when the service stops: each returns
    /// true once ExitEvent is set, and false when the wait ended otherwise.
    /// </summary>
    public static class WaitHandlesExtensionMethods
    {
        /// <summary>
        /// Set when the service stops.
        /// </summary>
        public static readonly ManualResetEvent ExitEvent = new ManualResetEvent(false);

        /// <summary>
        /// Locks held at present while TraceLocks is on, with the time each was taken.
        /// </summary>
        public static readonly ConcurrentDictionary<string, DateTime> LocksTable = new ConcurrentDictionary<string, DateTime>();

        public static bool TraceLocks;

        public static bool WaitOrExit(this WaitHandle Handle, int Timeout = System.Threading.Timeout.Infinite) =>
            WaitHandle.WaitAny(new[] { ExitEvent, Handle }, Timeout) == 0;

        public static bool SleepOrExit(this Thread Thread, int Timeout) => ExitEvent.WaitOne(Timeout);
    }
}
