/*
 * Declares native entry points: the WinINet option setter and a COM service-provider interface.
 */
using System;
using System.Runtime.InteropServices;

namespace PluginCommon.Utils
{
    internal static class NativeMethods
    {
        /// <summary>
        /// SetLastError lets callers read the Win32 error code after a false return.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        internal static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        [ComImport]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IOleServiceProvider
        {
            /// <summary>
            /// PreserveSig returns the HRESULT as an int instead of throwing.
            /// </summary>
            [PreserveSig]
            int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }
    }
}
