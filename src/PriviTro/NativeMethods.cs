using System;
using System.Runtime.InteropServices;

namespace PriviTro
{
    /// <summary>
    /// Wraps native method calls of \\windows\\... dlls
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Queries the configuration for the http-listener.
        /// Mainly used to query data about SSL certificate status for VelvodexWebviewServerService
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpQueryServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId, IntPtr pInputConfigInfo, int InputConfigInfoLength, IntPtr pOutputConfigInfo, int OutputConfigInfoLength, [Optional] out int pReturnLength, IntPtr pOverlapped);

        /// <summary>
        /// Sets the configuration for the http-listener
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpSetServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId, IntPtr pConfigInformation, int ConfigInformationLength, IntPtr pOverlapped);

        /// <summary>
        /// Deletes the configuration for the http-listener
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpDeleteServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId, IntPtr pConfigInformation, int ConfigInformationLength, IntPtr pOverlapped);

        /// <summary>
        /// Initializes the HTTP api
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpInitialize(HTTPAPI_VERSION Version, UInt32 Flags, IntPtr pReserved);

        /// <summary>
        /// Closes the HTTP api
        /// </summary>
        [DllImport("httpapi.dll", SetLastError = true)]
        public static extern UInt32 HttpTerminate(UInt32 Flags, IntPtr pReserved);

    }
}
