// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the PBX-wide settings (one entry) and the defaults for new users.
using System;

namespace SWConfigDataClientLib.Proxies.GlobalConfig
{
    public class GlobalConfigEntry : IDisposable
    {
        public int GlobalConfigID { get; set; } = 1;
        public string HoldMusicFile { get; set; }

        public void Dispose() { }
    }

    public class GlobalConfigItems : IDisposable
    {
        public int DefautLocationID { get; set; }
        public int DefaultCallAccessProfileID { get; set; }
        public int DefaultAdminProfileID { get; set; }
        public int DefaultFeatureProfileID { get; set; }

        public void Dispose() { }
    }

    public class GlobalConfigEnum : IDisposable
    {
        private readonly PbxHost Host;

        internal GlobalConfigEnum(PbxHost Host)
        {
            this.Host = Host;
        }

        /// <summary>A copy of the PBX's settings as they are now.</summary>
        public GlobalConfigEntry GetCurrentObject()
        {
            lock (Host.Data) return PbxHost.Copy<GlobalConfigEntry>(Host.Data.GlobalConfig);
        }

        public void Dispose() { }
    }
}
