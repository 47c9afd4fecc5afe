// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the files the PBX stores (announcements, hold music, scripts, pictures, the queue's own files),
// each with a scope, an owner, a category and its content. Adding and deleting notify "Files".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SWConfigDataClientLib.Collection;
using SWConfigDataClientLib.Data;
using SWConfigDataClientLib.Proxies.ComplexDataTypes;

namespace SWConfigDataClientLib.Proxies.Files
{
    [Flags]
    public enum FileScope
    {
        /// <summary>A user's own files.</summary>
        User = 1,
        MY_FILE = User,
        /// <summary>The PBX-wide files.</summary>
        Global = 2,
        VELVODEX_FILE = Global,
        /// <summary>A group's files.</summary>
        Queue = 4,
        /// <summary>The files that came with the PBX.</summary>
        ShPbx = 8,
        Embedded = 16,
        All = User | Global | Queue | ShPbx | Embedded
    }

    public enum PreDefinedFileCategory { Announcements, AvatarBitmaps, Music, HoldMusic }

    public class FileListEntry
    {
        public Guid FileID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; } = string.Empty;
        public string Category { get; set; }
        /// <summary>The language of a spoken text; empty for recorded files.</summary>
        public string Culture { get; set; } = string.Empty;
        public SDateTime LastModificationUTC { get; set; } = new SDateTime(DateTime.UtcNow);
    }

    public class FileListPrimaryCollection : EntryCollection<FileListEntry>
    {
        internal FileListPrimaryCollection(IEnumerable<FileListEntry> Files) : base(Files) { }
    }

    public class FilesFacade : IDisposable
    {
        private readonly PbxHost Host;

        internal FilesFacade(PbxHost Host)
        {
            this.Host = Host;
        }

        /// <summary>The files whose name matches the SQL LIKE pattern, in one of the scopes and categories; Owner 0 means any owner.</summary>
        private FileListPrimaryCollection Find(string Pattern, FileScope Scope, IEnumerable<string> Categories, int Owner)
        {
            lock (Host.Data)
                return new FileListPrimaryCollection(Host.Data.Files
                    .Where(f => OrderByList.Like(f.Name, Pattern) && (f.Scope & Scope) != 0 && (Owner == 0 || f.OwnerID == Owner) && (Categories == null || Categories.Contains(f.Category, StringComparer.OrdinalIgnoreCase)))
                    .OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase)
                    .Select(PbxHost.Copy<FileListEntry>));
        }

        public FileListPrimaryCollection GetFileList(string Pattern, FileScope Scope, PreDefinedFileCategory Category) => Find(Pattern, Scope, new[] { Category.ToString() }, 0);

        public FileListPrimaryCollection GetFileList(string Pattern, FileScope Scope, PreDefinedFileCategory Category, int Owner, bool WithContent) => Find(Pattern, Scope, new[] { Category.ToString() }, Owner);

        public FileListPrimaryCollection GetFileList(string Pattern, FileScope Scope, string[] Categories, int Owner, bool WithContent) => Find(Pattern, Scope, Categories, Owner);

        public FileListPrimaryCollection GetFileList(string Pattern, FileScope Scope, int Owner, bool WithContent) => Find(Pattern, Scope, null, Owner);

        public FileListPrimaryCollection GetAllFiles() => Find("%", FileScope.All, null, 0);

        public byte[] GetIpPbxFileBuffer(FileListEntry File, bool FromCache)
        {
            lock (Host.Data) return (byte[])Host.Data.Files.First(f => f.FileID == File.FileID).Content.Clone();
        }

        /// <summary>Stores a file from a local file; see the other overload.</summary>
        public FileListEntry AddIpPbxFile(string Name, FileScope Scope, string Category, int Owner, bool ReadOnly, bool Hidden, string Description, bool Encrypted, bool System, string Culture, string LocalFile, bool Overwrite, bool UpdateCache) =>
            AddIpPbxFile(Name, Scope, Category, Owner, ReadOnly, Hidden, Description, Encrypted, System, Culture, File.ReadAllBytes(LocalFile), Overwrite);

        /// <summary>
        /// Stores a file under the name for the scope, category and owner; with Overwrite a file of
        /// that name there is replaced (keeping its ID), otherwise a second one is added.
        /// </summary>
        public FileListEntry AddIpPbxFile(string Name, FileScope Scope, string Category, int Owner, bool ReadOnly, bool Hidden, string Description, bool Encrypted, bool System, string Culture, byte[] Content, bool Overwrite)
        {
            lock (Host.Data)
            {
                var Stored = Overwrite ? Host.Data.Files.FirstOrDefault(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase) && f.Scope == Scope && f.OwnerID == Owner && string.Equals(f.Category, Category, StringComparison.OrdinalIgnoreCase)) : null;
                bool Created = Stored == null;
                if (Created)
                {
                    Stored = new PbxFile { FileID = Guid.NewGuid(), Name = Name, Scope = Scope, OwnerID = Owner, Category = Category };
                    Host.Data.Files.Add(Stored);
                }
                Stored.Description = Description ?? string.Empty;
                Stored.Culture = Culture ?? string.Empty;
                Stored.Content = (byte[])Content.Clone();
                Stored.LastModificationUTC = new SDateTime(DateTime.UtcNow);
                var Entry = PbxHost.Copy<FileListEntry>(Stored);
                Host.Changed("Files", 0, Created, false, Entry);
                return Entry;
            }
        }

        public void DeleteIpPbxFile(Guid FileID)
        {
            lock (Host.Data)
            {
                var Stored = Host.Data.Files.FirstOrDefault(f => f.FileID == FileID);
                if (Stored == null)
                    return;
                Host.Data.Files.Remove(Stored);
                Host.Changed("Files", 0, false, true, PbxHost.Copy<FileListEntry>(Stored));
            }
        }

        /// <summary>The stand-in client caches no files, so there is nothing to clear.</summary>
        public void ClearLocalFileCache() { }

        public void Dispose() { }
    }
}
