/*
 * Names the six product families and sorts a product name into SATA, SCSI or NVMe, comparing
 * case-insensitively with the invariant culture.
 */
using System;

namespace ObsaTec.CustomClasses
{
    public class ProductNames
    {
        /// <summary>
        /// Builds a new array on every read, so changing its elements leaves the fields untouched.
        /// The public fields themselves can be reassigned, which changes both this list and the
        /// checks below.
        /// </summary>
        public static string[] AllProductNames
        {
            get
            {
                return new string[] { CloudSpeed1K, Pegasus, Optimus, Voyager, Odyssey, Orion };
            }
        }
        public static string CloudSpeed1K = "CloudSpeed";
        public static string Pegasus = "Pegasus";
        public static string Optimus = "Optimus";
        public static string Voyager = "Voyager";
        public static string Odyssey = "Odyssey";
        public static string Orion = "Orion";

        /// <summary>
        /// Each of the six families falls under exactly one of the three checks; a null or unlisted
        /// name makes all three return false.
        /// </summary>
        public static bool isSata(string productName)
        {
            return (String.Equals(productName, Pegasus, StringComparison.InvariantCultureIgnoreCase) ||
                    String.Equals(productName, CloudSpeed1K, StringComparison.InvariantCultureIgnoreCase) ||
                    String.Equals(productName, Orion, StringComparison.InvariantCultureIgnoreCase));
        }
        public static bool isSCSI(string productName)
        {
            return (String.Equals(productName, Odyssey, StringComparison.InvariantCultureIgnoreCase) ||
                    String.Equals(productName, Optimus, StringComparison.InvariantCultureIgnoreCase));
        }
        public static bool isNVMe(string productName)
        {
            return String.Equals(productName, Voyager, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
