// Stand-in for the PBX configuration service of the PBX host (SwyxWare), which these machines lack:
// the date type that the service hands out.
using System;

namespace SWConfigDataClientLib.Proxies.ComplexDataTypes
{
    public class SDateTime
    {
        public SDateTime(DateTime DateTime)
        {
            this.DateTime = DateTime;
        }

        public DateTime DateTime { get; }

        public static SDateTime MinValue() => new SDateTime(DateTime.MinValue);

        public static SDateTime MaxValue() => new SDateTime(DateTime.MaxValue);
    }
}
