using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace SharedExtensions
{
    /// <summary>
    /// Keeps the threads of the service that use one file apart for the span of a using block:
    /// a writer has the file alone, readers share it.
    /// </summary>
    public sealed class FileLock : IDisposable
    {
        private static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> Files = new ConcurrentDictionary<string, ReaderWriterLockSlim>(StringComparer.OrdinalIgnoreCase);

        private readonly Lock Lock;

        public FileLock(string FilePath, bool Write)
        {
            Lock = new Lock(Files.GetOrAdd(Path.GetFullPath(FilePath), Key => new ReaderWriterLockSlim()), Write ? LockType.Writer : LockType.Reader, Reason: FilePath);
        }

        public void Dispose() => Lock.Dispose();
    }
}
