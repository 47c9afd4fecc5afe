/*
 * Lists user states with fixed values 0 to 19; an unset UserStateEx reads as UserStateUnavailable,
 * which holds zero.
 */
namespace PlugInInterface.Enums
{
	public enum UserStateEx
	{
		UserStateUnavailable = 0,
		UserStateLoggedOff = 1,
		UserStateLoggedOn = 2,
		UserStateSpeakingExternal = 3,
		UserStateAlerting = 4,
		UserStateSpeakingInternal = 5,
		UserStateAway = 6,
		UserStateDoNotDisturb = 7,
		UserStateTransferring = 8,
		UserStatePresenting = 9,
		UserStateBusy = 10,
		/// <summary>
		/// From here to the end, every member carries the External prefix and the values run
		/// unbroken from 11 to 19, so a numeric range check can pick them out.
		/// </summary>
		UserStateExternalUnavailable = 11,
		UserStateExternalOffline = 12,
		UserStateExternalAvailable = 13,
		UserStateExternalAway = 14,
		UserStateExternalBusy = 15,
		UserStateExternalDoNotDisturb = 16,
		UserStateExternalInCall = 17,
		UserStateExternalSpeaking = 18,
		UserStateExternalPresenting = 19,
	}
}
