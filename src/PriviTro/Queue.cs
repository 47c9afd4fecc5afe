/*
 * Provides two queue wrappers, one over ConcurrentQueue and one over Queue. Each has an Enqueue
 * that drops an item of four event-argument types when an equal item is already queued, comparing
 * each type on its own fields. The Dequeue overloads for DatabaseEventArgs and MembershipEventArgs
 * first write the result into the item, optionally signal its notifier, and then remove the head.
 * The concurrent class also hides Dequeue, Peek and Clear with versions that do not throw on an
 * empty queue. Duplicate checks scan the whole queue, so each such Enqueue grows with queue
 * length.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PlugInInterface.Enums;

namespace PriviTro
{
    using Extensions;

    public class ConcurrentQueueEx<T> : ConcurrentQueue<T>
    {
        public ConcurrentQueueEx() : base() { }

        public ConcurrentQueueEx(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// Because this is declared with new, the duplicate check runs only when the call goes
        /// through a ConcurrentQueueEx-typed reference. When skipDuplicates is false, or for any
        /// other T, the item is enqueued as is, null included.
        /// </summary>
        public new void Enqueue(T item, bool skipDuplicates = true)
        {
            if (skipDuplicates && typeof(T) == typeof(FileSystemEventArgs))
            {
                // For the four checked types a null item is dropped instead of queued.
                if (item == null) return;

                FileSystemEventArgs compItem = item as FileSystemEventArgs;

                // Linear scan of the current contents. Every listed field must match with == for
                // the new item to be skipped.
                if (this.Cast<FileSystemEventArgs>().Any(compArgs =>
                    compArgs.ChangeType == compItem.ChangeType &&
                    compArgs.FullPath == compItem.FullPath &&
                    compArgs.Name == compItem.Name)) return;
            }
            else if (skipDuplicates && typeof(T) == typeof(ChangeEventArgs))
            {
                if (item == null) return;

                ChangeEventArgs compItem = item as ChangeEventArgs;

                // ChangeEventArgs count as duplicates on EntryID alone.
                if (this.Cast<ChangeEventArgs>().Any(compArgs =>
                    compArgs.EntryID == compItem.EntryID)) return;
            }
            else if (skipDuplicates && typeof(T) == typeof(MembershipEventArgs))
            {
                if (item == null) return;

                MembershipEventArgs compItem = item as MembershipEventArgs;

                if (this.Cast<MembershipEventArgs>().Any(compArgs =>
                    compArgs.UserName == compItem.UserName &&
                    compArgs.GroupName == compItem.GroupName &&
                    compArgs.Action == compItem.Action &&
                    compArgs.Type == compItem.Type &&
                    compArgs.PlugIn == compItem.PlugIn)) return;
            }
            else if (skipDuplicates && typeof(T) == typeof(NumberResolutionEventArgs))
            {
                if (item == null) return;

                NumberResolutionEventArgs compItem = item as NumberResolutionEventArgs;

                if (this.Cast<NumberResolutionEventArgs>().Any(compArgs =>
                    compArgs.Name == compItem.Name &&
                    compArgs.Number == compItem.Number &&
                    compArgs.Action == compItem.Action)) return;
            }

            base.Enqueue(item);
        }

        public void Dequeue(DatabaseEventArgs item, RESULT result, bool setNotifier = true)
        {
            // The result is set on the item whether or not anything is removed.
            item.Result = result;

            // Clears parameters on whichever reader or writer is attached, skipping null ones.
            item.DataReader?.Parameters.Clear();
            item.DataWriter?.Parameters.Clear();

            if (setNotifier) item.Notifier?.TrySet(string.Empty);

            // On Timeout the head stays in place. Any other result removes the head, and that head
            // is not checked to be item. TryDequeue does nothing on an empty queue.
            if (result != RESULT.Timeout)
            {
                base.TryDequeue(out _);
            }
        }

        /// <summary>
        /// Same order of steps as the database overload, without the parameter clearing.
        /// </summary>
        public void Dequeue(MembershipEventArgs item, RESULT result, bool setNotifier = true)
        {
            item.Result = result;

            if (setNotifier) item.Notifier?.TrySet(string.Empty);

            if (result != RESULT.Timeout)
            {
                base.TryDequeue(out _);
            }
        }

        public new void Dequeue()
        {
            base.TryDequeue(out _);
        }

        public new T Peek()
        {
            // Returns default(T), which is null for reference types, when the queue is empty.
            base.TryPeek(out T item);

            return item;
        }

        public new void Clear()
        {
            // Drains one element at a time until TryDequeue fails, so items added by other threads
            // during the loop may also be removed.
            while (base.TryDequeue(out _)) { }
        }
    }

    public class QueueEx<T> : Queue<T>
    {
        public QueueEx() : base() { }

        public QueueEx(int capacity) : base(capacity) { }

        public QueueEx(IEnumerable<T> collection) : base(collection) { }

        /// <summary>
        /// Same duplicate rules as ConcurrentQueueEx.Enqueue, applied over a Queue that has no
        /// synchronization of its own.
        /// </summary>
        public new void Enqueue(T item, bool skipDuplicates = true)
        {
            if (skipDuplicates && typeof(T) == typeof(FileSystemEventArgs))
            {
                if (item == null) return;

                FileSystemEventArgs compItem = item as FileSystemEventArgs;

                if (this.Cast<FileSystemEventArgs>().Any(compArgs =>
                    compArgs.ChangeType == compItem.ChangeType &&
                    compArgs.FullPath == compItem.FullPath &&
                    compArgs.Name == compItem.Name)) return;
            }
            else if (skipDuplicates && typeof(T) == typeof(ChangeEventArgs))
            {
                if (item == null) return;

                ChangeEventArgs compItem = item as ChangeEventArgs;

                if (this.Cast<ChangeEventArgs>().Any(compArgs =>
                    compArgs.EntryID == compItem.EntryID)) return;
            }
            else if (skipDuplicates && typeof(T) == typeof(MembershipEventArgs))
            {
                if (item == null) return;

                MembershipEventArgs compItem = item as MembershipEventArgs;

                if (this.Cast<MembershipEventArgs>().Any(compArgs =>
                    compArgs.UserName == compItem.UserName &&
                    compArgs.GroupName == compItem.GroupName &&
                    compArgs.Action == compItem.Action &&
                    compArgs.Type == compItem.Type &&
                    compArgs.PlugIn == compItem.PlugIn)) return;
            }
            else if (skipDuplicates && typeof(T) == typeof(NumberResolutionEventArgs))
            {
                if (item == null) return;

                NumberResolutionEventArgs compItem = item as NumberResolutionEventArgs;

                if (this.Cast<NumberResolutionEventArgs>().Any(compArgs =>
                    compArgs.Name == compItem.Name &&
                    compArgs.Number == compItem.Number &&
                    compArgs.Action == compItem.Action)) return;
            }

            base.Enqueue(item);
        }

        /// <summary>
        /// Unlike the concurrent version, this always removes the head, even on Timeout.
        /// Queue.Dequeue throws when the queue is empty.
        /// </summary>
        public void Dequeue(DatabaseEventArgs item, RESULT result, bool setNotifier = true)
        {
            item.Result = result;

            item.DataReader?.Parameters.Clear();
            item.DataWriter?.Parameters.Clear();

            if (setNotifier) item.Notifier?.TrySet(string.Empty);

            // Removes whatever is at the head; item itself is not searched for.
            base.Dequeue();
        }

        public void Dequeue(MembershipEventArgs item, RESULT result, bool setNotifier = true)
        {
            item.Result = result;

            if (setNotifier) item.Notifier?.TrySet(string.Empty);

            // As in the database overload, the head is removed even when result is Timeout.
            base.Dequeue();
        }
    }
}
