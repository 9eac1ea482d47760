using System;
using System.Linq;
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.Translation;

namespace ObsaTec.SAS.TCG
{
    /// <summary>
    /// A TCG feature descriptor header: bytes 0-1 hold the feature code, the high nibble of byte 2
    /// the version, and byte 3 the length of the data after it. Feature-dependent data starts at
    /// byte 4.
    /// </summary>
    public class FeatureDescriptor
    {
        private const int _FEATURE_CODE_POS = 0; 
        private const int _VERSION_POS = 2; // High 4 bits
        private const int _LENGTH_POS = 3;
        private const int _FEATURE_DEPENDENT_POS = 4;


        public ushort FeatureCode { get; set; }

        /// <summary>
        /// Version number of feature
        /// </summary>
        public byte Version { get; set; }

        /// <summary>
        /// length in bytes of Feature Dependent data following Length field
        /// </summary>
        public byte Length { get; set; }

        /// <summary>
        /// Feature Dependent Data
        /// </summary>
        public byte[] FeatureDependentData { get; set; }




        public enum Codes : ushort
        {
            /// <summary>
            /// TPer Feature Descriptor
            /// </summary>
            TPer = 0x0001,
            /// <summary>
            /// Locking Feature Descriptor
            /// </summary>
            Locking = 0x0002,

            /// <summary>
            /// Enterprise SSC Feature Descriptor
            /// </summary>
            Enterprise = 0x0100,

        }

        /// <summary>
        /// check for feature codes
        /// https://www.trustedcomputinggroup.org/files/static_page_files/62FE5CA4-1D09-3519-AD0F-A109B54BCF2B/TCG_Storage-Opal_SSC_v2.01.pdf pg 136
        /// enum defined at Codes above
        /// </summary>
        /// <param name="data"></param>
        public FeatureDescriptor(byte[] data)
        {
            // data must be at least 4 bytes long, or _Parse throws an index exception.
            _Parse(data);
        }

        /// <summary>
        /// Needed for inheritance.
        /// </summary>
        protected FeatureDescriptor()
        {
        }

        /// <summary>
        /// Parses binary data to the FeatureDescriptor object.
        /// Precondition:  Calling function has already verified/ensured data represents 1 feature descriptor.
        /// </summary>
        /// <param name="data"></param>
        private void _Parse(byte[] data)
        {
            FeatureCode = Unpack.ToUInt16(data, _FEATURE_CODE_POS);
            // Only the high nibble counts, so byte 2 = 0x1F gives Version 1.
            Version = (byte)((data[_VERSION_POS] & 0xF0) >> 4);
            Length = data[_LENGTH_POS];
            // Take stops at the end of the array, so a Length larger than the bytes present yields
            // fewer bytes with no error. Length 12 on a 10-byte array gives 6 bytes.
            FeatureDependentData = data.Skip(_FEATURE_DEPENDENT_POS).Take(Length).ToArray();
        }

        /// <summary>
        /// Helper function to print data.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // X4 pads to four hex digits, so code 2 prints as "0002h".
            sb.AppendFormat("{0,-30} = {1}h", "Feature Code", FeatureCode.ToString("X4"));
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Version", Version.ToString());
            sb.AppendLine();
            sb.AppendFormat("{0,-30} = {1}", "Length", Length.ToString());
            sb.AppendLine();

            return sb.ToString();
        }
    }
}
