using System;
using PlugInInterface.Enums;

namespace PriviTro
{
    /// <summary>
    /// What a state change means for the external devices (lights, wallboards, status plug-ins).
    /// </summary>
    public class DeviceStatusEventArgs : EventArgs
    {
        public EventType EventType;
        public string UserName;
        public string UserID;
        public CallType CallType;
        public PostProcessingCause PostProcessingCause;
        public UserStateEx UserState;
        /// <summary>
        /// The light colour of the status plug-in that set the state, if any.
        /// </summary>
        public string Color;
    }

    /// <summary>
    /// What a device status event is about.
    /// </summary>
    public enum EventType
    {
        User
    }
}
