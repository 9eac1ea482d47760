/*
 * Each factory method switches on the static HBA setting and returns a new LSI-backed device
 * object for both OS and LSI, or null for any other value. HBA is process-wide shared state, so it
 * should be set before any factory is called. Left unset, it holds OS, the first enum member,
 * which still yields the LSI classes. DllVendors holds library paths.
 */
using ObsaTec.HBAs.LSI;
using SSTesterInterface;

namespace ObsaTec.CustomClasses
{
    public static class DeviceDllTypes
    {
        public static DllVendors.HbaTypes HBA { get; set; }

        internal static IHostDevice GetHostDevice()
        {
            IHostDevice hDevice = null;
            switch (HBA)
            {
                // OS falls through to the LSI case, so both values create the same implementation.
                case DllVendors.HbaTypes.OS:
                case DllVendors.HbaTypes.LSI:
                    hDevice = new LsiHostDevice();
                    break;
            }
            return hDevice;
        }

        internal static IGenericBlockDevice GetBlockDevice()
        {
            IGenericBlockDevice bDevice = null;
            switch (HBA)
            {
                case DllVendors.HbaTypes.OS:
                case DllVendors.HbaTypes.LSI:
                    bDevice = new LsiGenericBlockDevice();
                    break;
            }
            return bDevice;
        }

        internal static ISasDevice GetSasDevice()
        {
            ISasDevice sDevice = null;
            switch (HBA)
            {
                case DllVendors.HbaTypes.OS:
                case DllVendors.HbaTypes.LSI:
                    sDevice = new LsiSasDevice();
                    break;
            }
            return sDevice;
        }

        internal static ISataDevice GetSataDevice()
        {
            ISataDevice stDevice = null;
            switch (HBA)
            {
                case DllVendors.HbaTypes.OS:
                case DllVendors.HbaTypes.LSI:
                    stDevice = new LsiSataDevice();
                    break;
            }
            return stDevice;
        }
    }

    public static class DllVendors
    {        
        public const string DLL_PATH = @"C:\Program Files\Northwind Devices\ObsaTec\";
        public const string LSI_DLL = DLL_PATH + @"lsidll.dll";
        /// <summary>
        /// These static fields are evaluated once when DllVendors is first initialized, so a later
        /// change to Globals._APP_PATH does not update them.
        /// </summary>
        public static string ESS_DLL2 = Globals._APP_PATH + @"\OSVInterLib.dll";
        public static string LSI_DLL2 = Globals._APP_PATH + @"\lsidll.dll";

        public enum HbaTypes
        {
            OS,
            LSI
        }
    }
}
