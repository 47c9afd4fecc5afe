using System.Collections.Concurrent;

namespace PriviTro
{
    /// <summary>
    /// The scripting engines of the calls that the PBX's call-routing scripts handed to the
    /// program, by script object.
    /// </summary>
    public static class VelvodexWareInterop
    {
        public static readonly ConcurrentDictionary<IpPbxSrv.PBXScript, ScriptingEngine> ScriptingEngines = new ConcurrentDictionary<IpPbxSrv.PBXScript, ScriptingEngine>();
    }
}
