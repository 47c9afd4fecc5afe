using System;
using System.Linq;
using Trace;

namespace PriviTro
{
    public static partial class GlobalInfo
    {
        /// <summary>
        /// Removes the delivery mappings (properties "GroupDelivery:DeliveryMappingAgent:…" and
        /// "GroupDelivery:DeliveryMappingEmployee:…") whose connected user is the given user.
        /// </summary>
        public static void ClearDeliveryMapping(string UserName)
        {
            Tracing.Default.EnterThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::GlobalInfo:ClearDeliveryMapping");
            foreach (var PropertyName in PropertiesCollection.Where(Property => (Property.Key.StartsWith("GroupDelivery:DeliveryMappingAgent:") || Property.Key.StartsWith("GroupDelivery:DeliveryMappingEmployee:")) && (Property.Value as DeliveryMappingArgs)?.ConnectedName == UserName).Select(Property => Property.Key).ToList())
                PropertiesCollection.TryRemove(PropertyName, out _);
            Tracing.Default.LeaveThreadEx(Gurock.SmartInspect.Level.Verbose, "QueueController::GlobalInfo:ClearDeliveryMapping");
        }
    }

    /// <summary>
    /// Value of a delivery mapping property: the user a caller was connected to.
    /// </summary>
    public class DeliveryMappingArgs
    {
        public string ConnectedName;
    }
}
