/*
 * Lists post-processing causes with fixed values 0 to 13; an unset PostProcessingCause reads as
 * Unknown, since Unknown holds zero.
 */
namespace PlugInInterface.Enums
{
	public enum PostProcessingCause
	{
		Unknown = 0,
		None = 1,
		Manual = 2,
		CallRouting = 3,
		Outgoing = 4,
		AutoLogOff = 5,
		Paused = 6,
		PickupStarted = 7,
		PickupFinished = 8,
		RatingStarted = 9,
		RatingFinished = 10,
		Custom = 11,
		Failure = 12,
		Persistent = 13,
	}
}
