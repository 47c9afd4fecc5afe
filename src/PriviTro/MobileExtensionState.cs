/*
 * Lists mobile extension states with fixed values; an unset value reads as NotInitialized.
 */
namespace PriviTro
{
	public enum MobileExtensionState
	{
		NotInitialized = 0,
		Disabled = 1,
		Enabled = 2,
	}
}
