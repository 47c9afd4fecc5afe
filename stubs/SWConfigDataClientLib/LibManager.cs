// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the client's entry point. It connects to the PBX named by WSBaseUrl ("localhost" is this machine's,
// see PbxHost) when the first facade or enum is asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using IpPbx.Configuration.Model.Info;
using SWConfigDataClientLib.DBContentChangeManagement;
using SWConfigDataClientLib.Proxies.AccessProfiles;
using SWConfigDataClientLib.Proxies.Admin;
using SWConfigDataClientLib.Proxies.ChangeManagement.Subscriptions;
using SWConfigDataClientLib.Proxies.EditablePhonebook;
using SWConfigDataClientLib.Proxies.Files;
using SWConfigDataClientLib.Proxies.GlobalConfig;
using SWConfigDataClientLib.Proxies.Groups;
using SWConfigDataClientLib.Proxies.InternalNumbers;
using SWConfigDataClientLib.Proxies.IppbxServer;
using SWConfigDataClientLib.Proxies.PhoneClient;
using SWConfigDataClientLib.Proxies.PortBundle;
using SWConfigDataClientLib.Proxies.PublicNumbers;
using SWConfigDataClientLib.Proxies.UserPhoneBook;
using SWConfigDataClientLib.Proxies.Users;

namespace SWConfigDataClientLib
{
    public static class SProxyObject
    {
        public enum AuthenticationMode { VelvodexServer, USER_AUTHENTICATION }

        public enum BaseProtocol { http, HTTP }
    }

    public class LibManager : IDisposable
    {
        private PbxHost Connection;
        private readonly List<ChangeInterest> Interests = new List<ChangeInterest>();
        private readonly List<CallbackSubscription> Subscriptions = new List<CallbackSubscription>();

        public LibManager(bool Initialize)
        {
        }

        public SProxyObject.AuthenticationMode AuthenticationMode { get; set; }
        public SProxyObject.BaseProtocol BaseProtocol { get; set; }
        public string WSBaseUrl { get; set; }
        public bool DataPollingEnabled { get; set; }
        public int DBPollingInterval { get; set; }

        internal PbxHost Host
        {
            get
            {
                if (Connection == null)
                {
                    Connection = PbxHost.Connect(WSBaseUrl);
                    Connection.Attach(this);
                }
                return Connection;
            }
        }

        public static UserLoginResult VerifyCredentials(string Server, string UserName, string Password)
        {
            var Host = PbxHost.Connect(Server);
            lock (Host.Data)
            {
                var User = Host.Data.Users.FirstOrDefault(u => string.Equals(u.Name, UserName, StringComparison.OrdinalIgnoreCase));
                return new UserLoginResult
                {
                    ResultType = User == null ? UserCredentialsAuthenticationResultType.UnknownUser
                        : User.Locked ? UserCredentialsAuthenticationResultType.UserLocked
                        : User.IpPbxPasswordDecrypted == Password ? UserCredentialsAuthenticationResultType.Success
                        : UserCredentialsAuthenticationResultType.WrongPassword
                };
            }
        }

        public AdminFacade GetAdminFacade() => new AdminFacade(Host);
        public UserEnum GetUserEnum() => new UserEnum(Host);
        public GroupEnum GetGroupEnum() => new GroupEnum(Host);
        public InternalNumberEnum GetInternalNumberEnum() => new InternalNumberEnum(Host);
        public PublicNumberEnum GetPublicNumberEnum() => new PublicNumberEnum(Host);
        public AccessProfileEnum GetAccessProfileEnum() => new AccessProfileEnum(Host);
        public UserPhoneBookEnum GetUserPhoneBookEnum() => new UserPhoneBookEnum(Host);
        public PhoneClientFacade GetPhoneClientFacade() => new PhoneClientFacade(Host);
        public IppbxServerFacade GetIppbxServerFacade() => new IppbxServerFacade(Host);
        public GlobalConfigEnum GetGlobalConfigEnum() => new GlobalConfigEnum(Host);
        public FilesFacade GetFilesFacade() => new FilesFacade(Host);
        public PortBundleEnum GetPortBundleEnum() => new PortBundleEnum(Host);
        public EditablePhonebookEnum GetEditablePhonebookEnum() => new EditablePhonebookEnum(Host);

        public GlobalConfigItems GetGlobalConfigItems()
        {
            lock (Host.Data) return PbxHost.Copy<GlobalConfigItems>(Host.Data.GlobalConfigItems);
        }

        public void AddInterest(ChangeInterest Interest)
        {
            _ = Host; // connects, so that the PBX's notifications reach this manager
            lock (Interests) if (!Interests.Contains(Interest)) Interests.Add(Interest);
        }

        public void RemoveInterest(ChangeInterest Interest)
        {
            lock (Interests) Interests.Remove(Interest);
        }

        public void Subscribe(CallbackSubscription Subscription)
        {
            _ = Host; // connects, so that the PBX's notifications reach this manager
            lock (Subscriptions) if (!Subscriptions.Contains(Subscription)) Subscriptions.Add(Subscription);
        }

        public void UnSubscribe(CallbackSubscription Subscription)
        {
            lock (Subscriptions) Subscriptions.Remove(Subscription);
        }

        /// <summary>Hands a change of the PBX configuration to the interests and subscriptions for its table.</summary>
        internal void Notify(string Table, int EntryID, bool Created, bool Deleted, object Entry, DateTime At)
        {
            ChangeInterest[] ToInterests;
            CallbackSubscription[] ToSubscriptions;
            lock (Interests) ToInterests = Interests.Where(i => i.Table == Table).ToArray();
            lock (Subscriptions) ToSubscriptions = Subscriptions.Where(s => s.Table == Table).ToArray();
            foreach (var Interest in ToInterests)
                Interest.Raise(this, new DBChangeEventArgs
                {
                    ChangedAt = At,
                    EntryID = EntryID,
                    Deleted = Deleted,
                    SubscriberId = Interest.SubscriberId,
                    SubscriberNum = Interest.SubscriberNum,
                    SubscriberText = Interest.SubscriberText,
                    SubTableNameChanged = Table
                });
            foreach (var Subscription in ToSubscriptions)
                Subscription.Raise(Table, EntryID, Created, Deleted, Entry, At);
        }

        public void Dispose()
        {
            lock (Interests) Interests.Clear();
            lock (Subscriptions) Subscriptions.Clear();
            Connection?.Detach(this);
            Connection = null;
        }
    }
}
