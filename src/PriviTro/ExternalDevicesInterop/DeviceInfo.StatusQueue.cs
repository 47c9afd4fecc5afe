namespace PriviTro.ExternalDevicesInterop
{
    public static partial class DeviceInfo
    {
        /// <summary>
        /// The light colour (RGB hex) of a waiting call that no colour set of its queue covers.
        /// </summary>
        public const string EmptyQueueColor = "00FF00";

        /// <summary>
        /// State changes waiting for the device status thread.
        /// </summary>
        public static readonly ConcurrentQueueEx<DeviceStatusEventArgs> DeviceStatusQueue = new ConcurrentQueueEx<DeviceStatusEventArgs>();

        /// <summary>
        /// Hands a user's state change to the device status thread.
        /// </summary>
        public static void Devices_StatusEntryAdded(DeviceStatusEventArgs Args)
        {
            DeviceStatusQueue.Enqueue(Args, false);
            Globals.StartDeviceStatusThreadEvent.Set();
        }
    }
}
