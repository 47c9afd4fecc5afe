using ApplicationException = System.ApplicationException;

namespace PriviTro.ExternalDevicesInterop
{
	/// <summary>
	/// Contains methods specific to a certain device
	/// </summary>
	public static partial class DeviceInfo
	{
	}
}
