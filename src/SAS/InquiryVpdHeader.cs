/*
 * Decodes the four-byte header at the start of a SCSI INQUIRY VPD page into its fields.
 */
using ObsaTec.Translation;

namespace ObsaTec.SAS
{
    public class InquiryVpdHeader
    {
        public int PeripheralQualifier { get; set; }
        public int PeripheralDeviceType { get; set; }
        public int PageCode { get; set; }
        public int PageLength { get; set; }

        public InquiryVpdHeader()
        {
        }

        public static InquiryVpdHeader GetHeader(byte[] data)
        {
            // Needs at least four bytes. Byte 0 carries the qualifier in its top three bits and
            // the device type in its low five bits. Bytes 2 and 3 form a big-endian length, so
            // 0x01,0x04 gives 260.
            return new InquiryVpdHeader()
            {
                PeripheralQualifier = (data[0] & 0xE0)>>5,
                PeripheralDeviceType = data[0] & 0x1F,
                PageCode = data[1],
                PageLength = (data[2]<<8)+data[3],
            };
        }
    }
}
