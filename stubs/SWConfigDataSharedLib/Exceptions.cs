// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the errors the service reports.
using System;

namespace SWConfigDataSharedLib.Exceptions
{
    public class SBaseException : Exception
    {
        public SBaseException(string Message) : base(Message) { }
    }

    /// <summary>A write that clashes with what the PBX holds already (e.g. a second user of a name).</summary>
    public class SDBConcurrencyException : SBaseException
    {
        public SDBConcurrencyException(string Message) : base(Message) { }
    }
}
