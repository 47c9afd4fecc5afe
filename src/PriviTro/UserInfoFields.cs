/*
 * Holds string constants used as field keys for user information, with no state or methods. As
 * const values, their text is copied into calling code when it is built, so changing one means
 * rebuilding callers. Keys shared with GroupInfoFields, such as Name, ID, InternalNumber,
 * IsInternal and IsDeleted, use identical text. All keys but one equal their constant's name.
 */
namespace PriviTro
{
	public static class UserInfoFields
	{
		public const string Name = "Name";
		public const string ID = "ID";
		public const string State = "State";
		public const string InternalCalls = "InternalCalls";
		public const string IncomingCalls = "IncomingCalls";
		public const string OutgoingCalls = "OutgoingCalls";
		public const string ConferenceCalls = "ConferenceCalls";
		public const string ResultingCallType = "ResultingCallType";
		public const string CallDuration = "CallDuration";
		public const string InternalNumber = "InternalNumber";
		public const string LoginTime = "LoginTime";
		public const string FreeStatusText = "FreeStatusText";
		/// <summary>
		/// The key text is AppointmentData, not the constant's name, so code matching on the
		/// literal must use that spelling.
		/// </summary>
		public const string AppointmentText = "AppointmentData";
		public const string AppointmentExpirationDate = "AppointmentExpirationDate";
		public const string PresenceData = "PresenceData";
		public const string AdvancedStatusText = "AdvancedStatusText";
		public const string AdvancedStatusExpirationDate = "AdvancedStatusExpirationDate";
		public const string Description = "Description";
		public const string PostProcessingCause = "PostProcessingCause";
		public const string PostProcessingStatusText = "PostProcessingStatusText";
		public const string PostProcessingDuration = "PostProcessingDuration";
		public const string PostProcessingStartDate = "PostProcessingStartDate";
		public const string PostProcessingEndDate = "PostProcessingEndDate";
		public const string PostProcessingReadyDate = "PostProcessingReadyDate";
		public const string IsPostProcessing = "IsPostProcessing";
		public const string IsPostProcessingManual = "IsPostProcessingManual";
		public const string IsPostProcessingPaused = "IsPostProcessingPaused";
		public const string IsPostProcessingPickup = "IsPostProcessingPickup";
		public const string IsPostProcessingRating = "IsPostProcessingRating";
		public const string IsPostProcessingOutgoing = "IsPostProcessingOutgoing";
		public const string IsPostProcessingCallRouting = "IsPostProcessingCallRouting";
		public const string IsPostProcessingAutoLogOff = "IsPostProcessingAutoLogOff";
		public const string IsPostProcessingFailure = "IsPostProcessingFailure";
		public const string IsPostProcessingCustom = "IsPostProcessingCustom";
		public const string DeliveryAttempts = "DeliveryAttempts";
		public const string LastCallActivity = "LastCallActivity";
		public const string IsMobileExtensionEnabled = "IsMobileExtensionEnabled";
		public const string MobilePhoneNumber = "MobilePhoneNumber";
		public const string MobileIdendificationNumbers = "MobileIdendificationNumbers";
		/// <summary>
		/// This constant has the same name as the MobileExtensionState enum in this namespace.
		/// Inside this class the simple name resolves to the string constant, so code here that
		/// needs the enum must qualify it.
		/// </summary>
		public const string MobileExtensionState = "MobileExtensionState";
		public const string IsDefaultForwarding = "IsDefaultForwarding";
		public const string DefaultForwardingNumber = "DefaultForwardingNumber";
		public const string IsIpPbxLoginAllowed = "IsIpPbxLoginAllowed";
		public const string IpPbxAccessToken = "IpPbxAccessToken";
		public const string IsWindowsLoginAllowed = "IsWindowsLoginAllowed";
		public const string IsInternal = "IsInternal";
		public const string IsDeleted = "IsDeleted";
		public const string Devices = "Devices";
		public const string Object = "Object";
	}
}
