using PlugInInterface.Definitions;

namespace PriviTro
{
    /// <summary>
    /// One party a destination rings: a user, a group, a remote user or group, or an external
    /// number, with the numbers it is known by and the one that is dialled.
    /// </summary>
    class DestinationEntry : BaseEntry
    {
        public Destination Destination;
        public string InternalNumber = string.Empty;
        public string AlternativeNumber = string.Empty;
        public string DialedNumber = string.Empty;
        public int DeliveryTimeout;
        public PlugInEntry PlugIn = PlugInEntry.Default;

        public override string ToString() => $"Name: {Name}, Number: {DialedNumber}, NumberType: {NumberType}, StateChecking: {StateCheckingMode}";
    }
}
