// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack.
// The host "localhost" is this machine's PBX: its configuration is read once per process from
// PbxConfiguration.json in the folder of Stubs.dll (the build copies it beside every program and
// test assembly that references Stubs) and then lives in memory. Every LibManager, facade, enum and
// COM configuration object of the process reads and writes this one configuration; other host names
// have no PBX and fail to connect.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using SWConfigDataClientLib.Proxies.AccessProfiles;
using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.EditablePhonebook;
using SWConfigDataClientLib.Proxies.Files;
using SWConfigDataClientLib.Proxies.GlobalConfig;
using SWConfigDataClientLib.Proxies.Groups;
using SWConfigDataClientLib.Proxies.InternalNumbers;
using SWConfigDataClientLib.Proxies.PortBundle;
using SWConfigDataClientLib.Proxies.PublicNumbers;
using SWConfigDataClientLib.Proxies.Users;

namespace SWConfigDataClientLib
{
    /// <summary>The configuration as the data file holds it.</summary>
    internal class PbxConfiguration
    {
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string SerialNumber { get; set; }
        public SCl6LicenseCustomer Customer { get; set; }
        public List<SCl4LicenseInfo> Licenses { get; set; } = new List<SCl4LicenseInfo>();
        public SCl9TotalLicenseSummary LicenseSummary { get; set; }
        public List<PbxUser> Users { get; set; } = new List<PbxUser>();
        public List<GroupEntry> Groups { get; set; } = new List<GroupEntry>();
        public List<InternalNumberEntry> InternalNumbers { get; set; } = new List<InternalNumberEntry>();
        public List<PublicNumberEntry> PublicNumbers { get; set; } = new List<PublicNumberEntry>();
        public List<AccessProfileEntry> AccessProfiles { get; set; } = new List<AccessProfileEntry>();
        public GlobalConfigEntry GlobalConfig { get; set; }
        public GlobalConfigItems GlobalConfigItems { get; set; }
        public List<PbxFile> Files { get; set; } = new List<PbxFile>();
        public List<PortBundleEntry> PortBundles { get; set; } = new List<PortBundleEntry>();
        public List<EditablePhonebookEntry> Phonebook { get; set; } = new List<EditablePhonebookEntry>();
        public List<SignalRelationEntry> SignalRelations { get; set; } = new List<SignalRelationEntry>();
    }

    /// <summary>A user's state, numbered as the PBX's user states (IpPbxSrv.UserState).</summary>
    internal enum PbxUserState { Unavailable, LoggedOff, LoggedOn, SpeakingExternal, Alerting, SpeakingInternal, Away, DoNotDisturb }

    /// <summary>A user as the PBX keeps it: the configuration entry plus its live state.</summary>
    internal class PbxUser : UserEntry
    {
        public PbxUserState State;
        public string FreeText = string.Empty;
        public string AppointmentText = string.Empty;
        public DateTime AppointmentExpiration = DateTime.MinValue;
        public List<string> MobileIdentificationNumbers = new List<string>();
        /// <summary>The parameters of the CallQueue block of the user's call routing; null without one.</summary>
        public Dictionary<string, string> CallQueue = null;
    }

    /// <summary>A stored file: its list entry and its content (base64 in the data file).</summary>
    internal class PbxFile : FileListEntry
    {
        public FileScope Scope;
        /// <summary>The owning user (User scope) or group (Queue scope); 0 for the PBX's own files.</summary>
        public int OwnerID;
        public byte[] Content = new byte[0];
    }

    /// <summary>The PBX of one host: its configuration and the change notifications it sends.</summary>
    internal class PbxHost
    {
        private static readonly Dictionary<string, PbxHost> Hosts = new Dictionary<string, PbxHost>(StringComparer.OrdinalIgnoreCase);

        public readonly PbxConfiguration Data;
        private readonly List<LibManager> Clients = new List<LibManager>();
        private readonly BlockingCollection<Action> Notifications = new BlockingCollection<Action>();

        private PbxHost(PbxConfiguration Data)
        {
            this.Data = Data;
            // Notifications reach the clients in order on a thread of their own, as the server's
            // would, never on the thread that made the change.
            var Sender = new Thread(() => { foreach (var Notify in Notifications.GetConsumingEnumerable()) Notify(); });
            Sender.IsBackground = true;
            Sender.Name = "PBX change notifications";
            Sender.Start();
            // The PBX runs the call-routing scripts of the calls placed on it.
            IpPbxSrv.PBXScriptHost.Start();
        }

        public static string DataFile => Path.Combine(Path.GetDirectoryName(typeof(PbxHost).Assembly.Location), "PbxConfiguration.json");

        /// <summary>The PBX on the named server; only this machine's ("localhost") exists.</summary>
        public static PbxHost Connect(string Server)
        {
            if (!string.Equals(Server, "localhost", StringComparison.OrdinalIgnoreCase) && Server != "127.0.0.1" && !string.Equals(Server, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("No PBX configuration service answers on " + (Server ?? "(no server)"));
            lock (Hosts)
            {
                if (!Hosts.TryGetValue("localhost", out var Host))
                {
                    Host = new PbxHost(JsonConvert.DeserializeObject<PbxConfiguration>(File.ReadAllText(DataFile)));
                    Hosts["localhost"] = Host;
                }
                return Host;
            }
        }

        /// <summary>A detached copy of a stored entry (or of a caller's entry), of the given type.</summary>
        public static T Copy<T>(object Entry) => Entry == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(Entry));

        public static bool Same(object A, object B) => JsonConvert.SerializeObject(A) == JsonConvert.SerializeObject(B);

        /// <summary>Writes the caller's values over a stored entry.</summary>
        public static void Store(object Entry, object Record) => JsonConvert.PopulateObject(JsonConvert.SerializeObject(Entry), Record, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        public int NextID<T>(IEnumerable<T> Table, Func<T, int> ID) => Table.Select(ID).DefaultIfEmpty(0).Max() + 1;

        /// <summary>
        /// Writes an entry into its table: one without ID (0) or with an ID the table lacks is
        /// added under a new ID, which the entry gets; a stored one is overwritten if it differs.
        /// Either raises the change notification of the table. Returns whether anything changed.
        /// </summary>
        public bool Write<TRecord, TEntry>(List<TRecord> Records, string Table, TEntry Entry, Func<TEntry, int> GetID, Action<TEntry, int> SetID) where TRecord : class, TEntry
        {
            lock (Data)
            {
                int ID = GetID(Entry);
                var Record = ID == 0 ? null : Records.FirstOrDefault(r => GetID(r) == ID);
                if (Record == null)
                {
                    if (ID == 0)
                        SetID(Entry, NextID(Records, r => GetID(r)));
                    Records.Add(Copy<TRecord>(Entry));
                    Changed(Table, GetID(Entry), true, false, Copy<TEntry>(Entry));
                    return true;
                }
                if (Same(Copy<TEntry>(Record), Entry))
                    return false;
                Store(Entry, Record);
                Changed(Table, ID, false, false, Copy<TEntry>(Entry));
                return true;
            }
        }

        /// <summary>Deletes the entry with the ID from its table and raises the change notification of the table.</summary>
        public void Delete<TRecord, TEntry>(List<TRecord> Records, string Table, int ID, Func<TEntry, int> GetID) where TRecord : class, TEntry
        {
            lock (Data)
            {
                var Record = Records.FirstOrDefault(r => GetID(r) == ID);
                if (Record == null)
                    return;
                Records.Remove(Record);
                Changed(Table, ID, false, true, Copy<TEntry>(Record));
            }
        }

        public void Attach(LibManager Client) { lock (Clients) if (!Clients.Contains(Client)) Clients.Add(Client); }

        public void Detach(LibManager Client) { lock (Clients) Clients.Remove(Client); }

        /// <summary>
        /// Tells every client with an interest in the table that an entry was created, changed or
        /// deleted; Entry is a copy of the entry as it is now (as it was, when deleted).
        /// </summary>
        public void Changed(string Table, int EntryID, bool Created, bool Deleted, object Entry)
        {
            LibManager[] Receivers;
            lock (Clients) Receivers = Clients.ToArray();
            DateTime At = DateTime.Now;
            Notifications.Add(() =>
            {
                foreach (var Client in Receivers)
                    Client.Notify(Table, EntryID, Created, Deleted, Entry, At);
            });
        }
    }
}
