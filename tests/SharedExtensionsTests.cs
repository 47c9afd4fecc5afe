/*
 * Tests the SharedExtensions helpers: the Lock wrapper around ReaderWriterLockSlim, its optional
 * tracing table, and ListEx and DictionaryEx with their text form and XML round trip. The lock
 * test holds the handle from a second thread, so a timeout and a later release can both be
 * observed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SharedExtensions;
using Xunit;

namespace PriviTro.Tests
{
    public class SharedExtensionsTests
    {
        // Holds the lock in the given mode on another thread until the returned event is set.
        private static ManualResetEvent HoldOnOtherThread(ReaderWriterLockSlim handle, LockType type)
        {
            // "taken" tells the caller that the other thread owns the lock; the thread then waits
            // on "release" and disposes its Lock once that is set.
            var taken = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            new Thread(() => { using (new Lock(handle, type)) { taken.Set(); release.WaitOne(); } }).Start();
            // Waiting here guarantees the lock is held before the caller tries to take it.
            taken.WaitOne();
            return release;
        }

        [Fact]
        public void LockWaitsForItsTimeoutAndIsReleasedWhenDisposed()
        {
            var handle = new ReaderWriterLockSlim();
            var release = HoldOnOtherThread(handle, LockType.Writer);
            // A reader can't enter while another thread holds the writer, so the constructor gives
            // up after 100 ms with a TimeoutException.
            Assert.Throws<TimeoutException>(() => new Lock(handle, LockType.Reader, 100));
            // Lock = false is for callers that already hold it: it takes nothing and never waits.
            using (new Lock(handle, LockType.Reader, 100, false))
                Assert.False(handle.IsReadLockHeld);
            // Setting release lets the other thread leave its using block and drop the writer
            // lock.
            release.Set();

            var named = new KeyValuePair<ReaderWriterLockSlim, string>(handle, "LockTest");
            // With TraceLocks on, a lock taken on a named handle is entered in LocksTable under
            // its name and mode; disposing removes the entry, which is checked after tracing is
            // off again.
            WaitHandlesExtensionMethods.TraceLocks = true;
            try
            {
                using (new Lock(named, LockType.Writer))
                {
                    Assert.True(handle.IsWriteLockHeld);
                    Assert.Contains(WaitHandlesExtensionMethods.LocksTable.Keys, Key => Key.StartsWith("LockTest (Writer"));
                }
            }
            finally
            {
                WaitHandlesExtensionMethods.TraceLocks = false;
            }
            Assert.False(handle.IsWriteLockHeld);
            Assert.DoesNotContain(WaitHandlesExtensionMethods.LocksTable.Keys, Key => Key.StartsWith("LockTest"));
            // Taking the writer once more on another thread would block here if the traced Lock
            // had left the handle held.
            HoldOnOtherThread(handle, LockType.Writer).Set();
        }

        [Fact]
        public void CollectionsListTheirItemsAndTravelAsXml()
        {
            // ToString joins the items with ", ".
            Assert.Equal("alice, bob", new ListEx<string>(new[] { "alice", "bob" }).ToString());

            // Remote queue servers exchange member dictionaries as XML.
            var members = new DictionaryEx<string, string> { ["alice"] = "201", ["bob"] = "202" };
            // ToXML(true) and then ToObject with the target type build a new dictionary; its keys,
            // order and values are checked against the original.
            var copy = (DictionaryEx<string, string>)members.ToXML(true).ToObject(typeof(DictionaryEx<string, string>));
            Assert.Equal("alice, bob", copy.ToString());
            Assert.Equal("202", copy["bob"]);
        }
    }
}
