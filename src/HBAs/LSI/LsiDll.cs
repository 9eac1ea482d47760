using ObsaTec.CustomClasses;
using SSTesterInterface;
using System;

namespace ObsaTec.HBAs.LSI
{
    public class LsiDll
    {
        /// <summary>
        /// Both libraries load once, when the type is first used, and every LsiDll instance shares
        /// these two handles.
        /// </summary>
        static IntPtr ptrDll_lsi = WindowsNativeMethods.LoadLibraryExDefault(DllVendors.LSI_DLL2);
        static IntPtr ptrDll_ess = WindowsNativeMethods.LoadLibraryExDefault(DllVendors.ESS_DLL2);

        public IntPtr GetDllPtr()
        {
            // The configured HBA type picks which of the two libraries all calls go to.
            var ptr = DeviceDllTypes.HBA == DllVendors.HbaTypes.LSI ? ptrDll_lsi : ptrDll_ess;

            if (ptr == IntPtr.Zero)
            {
                throw new System.DllNotFoundException("Could not load LSI dll.");
            }

            return ptr;
        }

        public void Unload()
        {
            WindowsNativeMethods.FreeLibrary(GetDllPtr());
        }
    }
}
