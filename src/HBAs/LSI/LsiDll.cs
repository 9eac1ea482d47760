/*
 * Keeps one native library handle per HBA vendor library and returns the one that matches the
 * global HBA type. GetDllPtr reloads a handle that Unload has cleared and throws
 * DllNotFoundException when loading fails, so callers that look up exports through it never get a
 * zero handle.
 */
using ObsaTec.CustomClasses;
using SSTesterInterface;
using System;

namespace ObsaTec.HBAs.LSI
{
    public class LsiDll
    {
        /// <summary>
        /// Both libraries load when the type is first used, and again on next use after Unload;
        /// every LsiDll instance shares these two handles.
        /// </summary>
        static IntPtr ptrDll_lsi = WindowsNativeMethods.LoadLibraryExDefault(DllVendors.LSI_DLL2);
        static IntPtr ptrDll_ess = WindowsNativeMethods.LoadLibraryExDefault(DllVendors.ESS_DLL2);

        public IntPtr GetDllPtr()
        {
            var isLsi = DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI;
            if (isLsi && ptrDll_lsi == IntPtr.Zero)
                ptrDll_lsi = WindowsNativeMethods.LoadLibraryExDefault(DllVendors.LSI_DLL2);
            else if (!isLsi && ptrDll_ess == IntPtr.Zero)
                ptrDll_ess = WindowsNativeMethods.LoadLibraryExDefault(DllVendors.ESS_DLL2);
            var ptr = isLsi ? ptrDll_lsi : ptrDll_ess;

            if (ptr == IntPtr.Zero)
            {
                throw new System.DllNotFoundException("Could not load LSI dll.");
            }

            return ptr;
        }

        public void Unload()
        {
            // Frees whichever library GetDllPtr selects. If that library is already unloaded,
            // GetDllPtr loads it again first, and then it is freed.
            WindowsNativeMethods.FreeLibrary(GetDllPtr());
            if (DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI)
                ptrDll_lsi = IntPtr.Zero;
            else
                ptrDll_ess = IntPtr.Zero;
        }
    }
}
