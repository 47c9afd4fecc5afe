/*
 * Mutable record of one user's presence, login, appointment, mobile and post-processing state,
 * made only of public fields with no behaviour. Date defaults mark unset values: LoginTime starts
 * at MaxValue, and the expiration and post-processing end dates start at MinValue.
 */
using System;
using SWConfigDataClientLib.Proxies.Users;
using PlugInInterface.Enums;

namespace PriviTro
{
    public class UserInfoEntry
    {
        public string Name = string.Empty;
        public string Description = string.Empty;
        public string Number = string.Empty;
        public UserStateEx State;
        public DateTime LoginTime = DateTime.MaxValue;
        public string FreeStatusText = string.Empty;
        public string AppointmentText = string.Empty;
        public DateTime AppointmentExpirationDate = DateTime.MinValue;
        public string PresenceData = string.Empty;
        public string AdvancedStatusText = string.Empty;
        public DateTime AdvancedStatusExpirationDate = DateTime.MinValue;
        public string MobilePhoneNumber = string.Empty;
        public MobileExtensionState MobileExtensionState;
        public object MobileIdendificationNumbers;
        public UserEntry UserObject;
        public DateTime PostProcessingEndDate = DateTime.MinValue;
        public int PostProcessingDuration = 0;
        public PostProcessingCause PostProcessingCause;

        /// <summary>
        /// Starts one day before construction, so a new entry counts as older than any update made
        /// since then.
        /// </summary>
        public DateTime Updated = DateTime.Now.AddDays(-1);

        public int DeliveryAttempts = 0;

        public bool LockedForPickup = false;
        public SignalRelationState SignalRelation;
    }

}
