/*
 * Sequential layouts mirroring httpapi.dll structs for interop: a 16-bit major/minor version pair,
 * and URL ACL key and parameter structs whose single strings marshal as UTF-16 pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace PriviTro
{
	#region Structs of httpapi.dll used by NativeMethods and the URL ACL structs in Enums.cs
	[StructLayout(LayoutKind.Sequential)]
	internal struct HTTPAPI_VERSION
	{
		public UInt16 HttpApiMajorVersion;
		public UInt16 HttpApiMinorVersion;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct HTTP_SERVICE_CONFIG_URLACL_KEY
	{
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pUrlPrefix;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct HTTP_SERVICE_CONFIG_URLACL_PARAM
	{
		/// <summary>
		/// The security descriptor travels as text, marshalled as a wide-string pointer like the
		/// key's URL prefix.
		/// </summary>
		[MarshalAs(UnmanagedType.LPWStr)]
		public string pStringSecurityDescriptor;
	}
	#endregion
}
