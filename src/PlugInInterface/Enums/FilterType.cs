/*
 * Lists filter kinds with explicit numbers from 0 to 22, so each member keeps a fixed integer
 * value when stored or passed as a number.
 */
namespace PlugInInterface.Enums
{
	public enum FilterType
	{
		Unknown = 0,
		None = 1,
		Group = 2,
		User = 3,
		NoGroup = 4,
		NoUser = 5,
		UsersAround = 6,
		LoggedOn = 7,
		LoggedOff = 8,
		Sorted = 9,
		LogonControl = 10,
		Supervisor = 11,
		ViewOnly = 12,
		LoggedOnAndOff = 13,
		Number = 14,
		RemoteNumber = 15,
		Name = 16,
		Custom = 17,
		LoggedOnAndOwn = 18,
		All = 19,
		UserOrGroup = 20,
		Auto = 21,
		ViewRestricted = 22,
	}
}
