/*
 * Binds the Win32 RegGetValueW function, using the flag and type enums from EnumLib.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace Calvarix.ConfigServer
{
    static class NativeMethods
    {
        /// <summary>
        /// Returns a Win32 error code. Passing IntPtr.Zero for pvData makes pcbData receive the
        /// required buffer size.
        /// </summary>
        [DllImport("Advapi32.dll",
            CharSet = CharSet.Unicode,
            SetLastError = true,
            EntryPoint = "RegGetValueW")]
        internal static extern int RegGetValue(
            UIntPtr hkey,
            [MarshalAs(UnmanagedType.LPTStr)] string lpSubKey,
            [MarshalAs(UnmanagedType.LPTStr)] string lpValue,
            EnumLib.RFlags dwFlags,
            out EnumLib.RType pdwType,
            IntPtr pvData,
            ref uint pcbData
            );
    }
}
