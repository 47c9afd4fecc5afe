// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the server's COM configuration object, which finds users by address and tells their state. The
// state is an int numbered as IpPbxSrv.UserState (defined with the program's COM imports).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SWConfigDataClientLib;

namespace IpPbxSrv
{
    public class PBXConfigUser
    {
        public string Name { get; internal set; }
        public int UserId { get; internal set; }
        public int State { get; internal set; }
    }

    public class PBXDispatchCollection : IEnumerable
    {
        private readonly List<object> Items;

        internal PBXDispatchCollection(IEnumerable<object> Items)
        {
            this.Items = Items.ToList();
        }

        public int Count => Items.Count;

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>The configuration of this machine's PBX.</summary>
    public class PBXConfig
    {
        private readonly PbxHost Host = PbxHost.Connect("localhost");

        /// <summary>
        /// The users the address names: by user name, internal or public number or e-mail
        /// address (case ignored); a PBXDispatchCollection of PBXConfigUser.
        /// </summary>
        public object GetUserByAddress(string Address)
        {
            lock (Host.Data)
            {
                var Numbers = Host.Data.InternalNumbers.Where(n => n.Number == Address).Select(n => n.UserID)
                    .Concat(Host.Data.PublicNumbers.Where(n => n.Number == Address).Select(n => n.UserID));
                return new PBXDispatchCollection(Host.Data.Users
                    .Where(u => string.Equals(u.Name, Address, StringComparison.OrdinalIgnoreCase) || string.Equals(u.EMailAddress, Address, StringComparison.OrdinalIgnoreCase) || Numbers.Contains(u.UserID))
                    .Select(u => new PBXConfigUser { Name = u.Name, UserId = u.UserID, State = (int)u.State }));
            }
        }
    }
}
