namespace PriviTro
{
	/// <summary>
	/// Unavailable is zero, so a default state is neither logged on nor logged off.
	/// </summary>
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
	}
}
