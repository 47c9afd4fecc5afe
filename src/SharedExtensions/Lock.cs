using System;
using System.Collections.Generic;
using System.Threading;

namespace SharedExtensions
{
    /// <summary>
    /// Takes a ReaderWriterLockSlim in the given mode for the span of a using block. A lock that is
    /// not had within the timeout throws a TimeoutException; Lock = false takes nothing, for
    /// callers that already hold it. With WaitHandlesExtensionMethods.TraceLocks on, a held lock
    /// stands in WaitHandlesExtensionMethods.LocksTable until it is released.
    /// </summary>
    public sealed class Lock : IDisposable
    {
        private readonly ReaderWriterLockSlim Handle;
        private readonly LockType Type;
        private readonly string Key;
        private bool Held;

        public Lock(ReaderWriterLockSlim Handle, LockType Type, bool Lock = true, string Reason = null)
            : this(Handle, Type, Timeout.Infinite, Lock, Reason)
        {
        }

        public Lock(KeyValuePair<ReaderWriterLockSlim, string> Handle, LockType Type, bool Lock = true)
            : this(Handle.Key, Type, Timeout.Infinite, Lock, Handle.Value)
        {
        }

        public Lock(ReaderWriterLockSlim Handle, LockType Type, int Timeout, bool Lock = true, string Reason = null)
        {
            if (!Lock)
                return;

            this.Handle = Handle;
            this.Type = Type;
            switch (Type)
            {
                case LockType.Reader:
                    Held = Handle.TryEnterReadLock(Timeout);
                    break;
                case LockType.Writer:
                    Held = Handle.TryEnterWriteLock(Timeout);
                    break;
                case LockType.UpgradableReader:
                    Held = Handle.TryEnterUpgradeableReadLock(Timeout);
                    break;
            }

            Key = $"{Reason ?? "Lock " + Handle.GetHashCode()} ({Type}, thread {Thread.CurrentThread.ManagedThreadId})";
            if (!Held)
                throw new TimeoutException($"{Key} not acquired within {Timeout} ms");
            if (WaitHandlesExtensionMethods.TraceLocks)
                WaitHandlesExtensionMethods.LocksTable[Key] = DateTime.Now;
        }

        public void Dispose()
        {
            if (!Held)
                return;

            Held = false;
            WaitHandlesExtensionMethods.LocksTable.TryRemove(Key, out _);
            switch (Type)
            {
                case LockType.Reader:
                    Handle.ExitReadLock();
                    break;
                case LockType.Writer:
                    Handle.ExitWriteLock();
                    break;
                case LockType.UpgradableReader:
                    Handle.ExitUpgradeableReadLock();
                    break;
            }
        }
    }

    /// <summary>
    /// Leaves a ReaderWriterLockSlim mode only when the current thread holds it, so a finally block
    /// can release whatever its try block got.
    /// </summary>
    public static class ReaderWriterLockSlimExtensionMethods
    {
        public static void TryExitReadLock(this ReaderWriterLockSlim Handle)
        {
            if (Handle.IsReadLockHeld) Handle.ExitReadLock();
        }

        public static void TryExitWriteLock(this ReaderWriterLockSlim Handle)
        {
            if (Handle.IsWriteLockHeld) Handle.ExitWriteLock();
        }

        public static void TryExitUpgradeableReadLock(this ReaderWriterLockSlim Handle)
        {
            if (Handle.IsUpgradeableReadLockHeld) Handle.ExitUpgradeableReadLock();
        }
    }
}
