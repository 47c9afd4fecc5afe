/*
 * Gathers the interop declarations for hosting COM class objects from a local server process:
 * context, registration and HRESULT constants, the argument enums for CoInitializeSecurity, ole32
 * P/Invoke signatures and the IClassFactory interface. A factory implementing IClassFactory is
 * registered through CoRegisterClassObject, which returns a cookie in lpdwRegister, and that same
 * cookie must later be passed to CoRevokeClassObject.
 */
using System;
using System.Runtime.InteropServices;

namespace PriviTro
{
	internal static class ComAPI
	{
		public const int CLSCTX_LOCAL_SERVER = 0x4;
		/// <summary>
		/// With multiple use, one registered factory keeps serving every client request instead of
		/// being used once.
		/// </summary>
		public const int REGCLS_MULTIPLEUSE = 1;

		/// <summary>
		/// These HRESULTs are negative because failure codes have the high bit set. They are kept
		/// as int to match the PreserveSig returns of IClassFactory.
		/// </summary>
		public const int CLASS_E_NOAGGREGATION = -2147221232;
		public const int E_NOINTERFACE = -2147467262;
		/// <summary>
		/// This value equals the Guid attribute on IClassFactory below.
		/// </summary>
		public const string guidIClassFactory = "00000001-0000-0000-C000-000000000046";
		public const string guidIUnknown = "00000000-0000-0000-C000-000000000046";

		public enum RpcAuthnLevel
		{
			Default = 0,
			None = 1,
			Connect = 2,
			Call = 3,
			Pkt = 4,
			PktIntegrity = 5,
			PktPrivacy = 6
		}
		public enum RpcImpLevel
		{
			Default = 0,
			Anonymous = 1,
			Identify = 2,
			Impersonate = 3,
			Delegate = 4
		}
		/// <summary>
		/// These values are flags meant to be combined with bitwise OR. They are not declared in
		/// ascending order.
		/// </summary>
		public enum EoAuthnCap
		{
			None = 0x0000,
			MutualAuth = 0x0001,
			StaticCloaking = 0x0020,
			DynamicCloaking = 0x0040,
			AnyAuthority = 0x0080,
			MakeFullSIC = 0x0100,
			Default = 0x0800,
			SecureRefs = 0x0002,
			AccessControl = 0x0004,
			AppID = 0x0008,
			Dynamic = 0x0010,
			RequireFullSIC = 0x0200,
			AutoImpersonate = 0x0400,
			NoCustomMarshal = 0x2000,
			DisableAAA = 0x1000
		}

		// Class: http://msdn.microsoft.com/en-us/library/ms680573(v=VS.85).aspx
		// Advanced Functions: http://msdn.microsoft.com/en-us/library/ms686271(v=VS.85).aspx
		[DllImport("ole32.DLL", SetLastError = true)]
		public static extern int CoInitializeSecurity(IntPtr pSecDesc, int cAuthSvc,
						 IntPtr asAuthSvc, IntPtr pReserved1,
						 ComAPI.RpcAuthnLevel level, ComAPI.RpcImpLevel impers,
						 IntPtr pAuthList, ComAPI.EoAuthnCap dwCapabilities,
						 IntPtr pReserved3);

		// Class: http://msdn.microsoft.com/en-us/library/ms683835(v=VS.85).aspx
		[DllImport("ole32.dll", SetLastError = true)]
		public static extern uint CoRegisterClassObject(
		   ref Guid rclsid,
		   [MarshalAs(UnmanagedType.Interface)]IClassFactory pUnkn,
		   int dwClsContext,
		   int flags,
		   out int lpdwRegister);

		/// <summary>
		/// Takes the cookie that CoRegisterClassObject wrote to lpdwRegister.
		/// </summary>
		[DllImport("ole32.dll", SetLastError = true)]
		public static extern uint CoRevokeClassObject(
		   int dwRegister);

	}

	[ComImport()]
	[Guid("00000001-0000-0000-C000-000000000046")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IClassFactory
	{
		/// <summary>
		/// PreserveSig returns the HRESULT as an int instead of throwing, so an implementation must
		/// report failures such as E_NOINTERFACE itself.
		/// </summary>
		[PreserveSig]
		int CreateInstance([In] IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);

		[PreserveSig]
		int LockServer(bool fLock);
	}
}
