// Stand-in for the PBX host's call-routing script object (IpPbxSrv.PBXScript), which these
// machines lack. The program keeps one scripting engine per script object; the members the engine
// calls come with the call engine.
namespace IpPbxSrv
{
    public class PBXScript
    {
    }
}
