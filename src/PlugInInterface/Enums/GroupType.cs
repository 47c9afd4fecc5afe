/*
 * Lists group kinds with fixed values 0 to 8; an unset GroupType reads as Normal, which holds
 * zero.
 */
namespace PlugInInterface.Enums
{
	public enum GroupType
	{
		Normal = 0,
		LoggedOff = 1,
		Sorted = 2,
		LogonControl = 3,
		Supervisor = 4,
		ViewOnly = 5,
		Special = 6,
		ViewRestricted = 7,
		SortedGlobal = 8,
	}
}
