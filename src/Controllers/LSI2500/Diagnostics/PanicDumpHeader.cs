/*
 * Decodes a 36-byte panic log header. Parse reads fixed offsets with BitConverter, so multi-byte
 * fields follow the host byte order. The prefix and sync code become "0x" hex strings, for example
 * the bytes 01 02 03 04 become "0x01020304", and the base Parse then keeps the whole array as
 * RawData.
 */
using System;

namespace ObsaTec.Controllers.LSI2500.Diagnostics
{
    public class PanicDumpHeader : LsiDiagnosticReturnData
    {
        /// <summary>
        /// The fields span bytes 0 to 35. A shorter array makes BitConverter throw at the first
        /// field that runs past its end, and the catch rethrows that exception unchanged.
        /// </summary>
        public const int PANIC_DUMP_HEADER_LENGTH = 36;

        public string HeaderPrefix { get; set; }
        public uint TransactionNumber { get; set; }
        public string SyncCode { get; set; }
        public uint UnlockLevel { get; set; }
        public uint Size { get; set; }
        public uint DataSize { get; set; }
        public uint ePageAddress { get; set; }
        public bool Valid { get; set; }
        public bool CRC { get; set; }

        public PanicDumpHeader()
        {
        }

        public override void Parse(byte[] data)
        {
            try
            {
                HeaderPrefix = "0x" + BitConverter.ToString(data, 0, 8).Replace("-", "");
                TransactionNumber = BitConverter.ToUInt32(data, 8);
                SyncCode = "0x" + BitConverter.ToString(data, 12, 4).Replace("-", "");
                UnlockLevel = BitConverter.ToUInt32(data, 16);
                Size = BitConverter.ToUInt32(data, 20);
                DataSize = BitConverter.ToUInt32(data, 24);
                ePageAddress = BitConverter.ToUInt32(data, 28);
                // Valid and CRC are each a 16-bit word, and any nonzero value reads as true.
                Valid = Convert.ToBoolean(BitConverter.ToUInt16(data, 32));
                CRC = Convert.ToBoolean(BitConverter.ToUInt16(data, 34));

                base.Parse(data);
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
