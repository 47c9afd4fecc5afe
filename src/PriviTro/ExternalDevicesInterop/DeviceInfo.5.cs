using fastJSON;
using ICSharpCode.SharpZipLib.Zip;
using IpPbxCDSClientLib;
using IpPbxCDSSharedLib;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Graph;
using PlugInInterface;
using SharedExtensions;
using System;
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
