/*
 * Declares kernel32 functions for loading a native DLL, finding an exported function in it and
 * releasing it.
 */
using System;
using System.Runtime.InteropServices;

namespace ObsaTec.CustomClasses
{
    public static class WindowsNativeMethods
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibraryEx(string dllToLoad, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll")]
        public static extern IntPtr SetDllDirectory(string pathName);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// A zero file handle and no flags make LoadLibraryEx behave like LoadLibrary. The result
        /// is IntPtr.Zero on failure, and otherwise a handle to release with FreeLibrary.
        /// </summary>
        public static IntPtr LoadLibraryExDefault(string dllToLoad)
        {
            return LoadLibraryEx(dllToLoad, IntPtr.Zero, 0);
        }
    }
}
