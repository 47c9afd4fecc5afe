using System;
using System.Collections.Concurrent;
using System.Threading;
using Gurock.SmartInspect;

namespace Trace
{
    /// <summary>
    /// Session helpers of the main version: thread flows that are also kept in ThreadTable (the
    /// running threads the watchdog reports), and exception logging that never throws.
    /// </summary>
    public static class TracingExtensionMethods
    {
        /// <summary>
        /// Threads entered through EnterThreadEx and not yet left: "name (thread id)" and the time
        /// the thread was entered.
        /// </summary>
        public static readonly ConcurrentDictionary<string, DateTime> ThreadTable = new ConcurrentDictionary<string, DateTime>();

        private static string ThreadKey(string name) => $"{name} ({Thread.CurrentThread.ManagedThreadId})";

        public static void EnterThreadEx(this Session session, Level level, string name)
        {
            ThreadTable[ThreadKey(name)] = DateTime.Now;
            session?.EnterThread(level, name);
        }

        public static void LeaveThreadEx(this Session session, Level level, string name)
        {
            ThreadTable.TryRemove(ThreadKey(name), out _);
            session?.LeaveThread(level, name);
        }

        /// <summary>
        /// Logs the exception; a session that is gone or fails is ignored, so a catch block that
        /// logs cannot throw again.
        /// </summary>
        public static void TryLogException(this Session session, string title, Exception exception)
        {
            try
            {
                session?.LogException(title, exception);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The same, called on the exception.
        /// </summary>
        public static void TryLogException(this Exception exception, Session session, string title) => session.TryLogException(title, exception);
    }
}
