/*
 * Lists operation outcomes with fixed values 0 to 20; because Created holds zero, an unset RESULT
 * reads as Created rather than OK or Error.
 */
namespace PlugInInterface.Enums
{
	public enum RESULT
	{
		Created = 0,
		AlreadyExists = 1,
		NotCreated = 2,
		OK = 3,
		NotOK = 4,
		SizeExceeded = 5,
		NotAllowed = 6,
		NotSuccessful = 7,
		NotFound = 8,
		QueueClosed = 9,
		NotInitialized = 10,
		NotUsed = 11,
		NotLicensed = 12,
		Initializing = 13,
		NotLoggedOn = 14,
		NotYetLoggedOn = 15,
		Error = 16,
		Timeout = 17,
		MissingParameter = 18,
		WrongParameter = 19,
		OutOfRange = 20,
	}
}
