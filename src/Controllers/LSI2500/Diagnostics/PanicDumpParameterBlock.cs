/*
 * Builds the panic dump command. The constructor fixes the action code and a one-sector command
 * write, and takes the E1h read size from the sector-count enum. GetCommandBytes packs the action,
 * function, seek type and slot as 16-bit little-endian words in bytes 0 to 7 of a 512-byte sector
 * and leaves the rest zero. GetBytes packs the first three fields high byte first, but the slot
 * low byte first. The Run methods of LsiDiagnosticCommand and PanicDumpExtractUser send
 * GetCommandBytes.
 */
namespace ObsaTec.Controllers.LSI2500.Diagnostics
{
    public class PanicDumpParameterBlock : LsiDiagnosticParameterBlock
    {
        public PanicDumpFunctionCode FunctionCode { get; set; }
        public PanicDumpSeekType SeekType { get; set; }
        public int SlotNumber { get; set; }

        public PanicDumpParameterBlock(PanicDumpFunctionCode functionCode, PanicDumpSeekType seekType, PanicDumpSectorCount sectorCount, int slotNumber)
        {
            _actionCode = DiagnosticActionCode.PanicDumpExtractUser;
            _cmdSectorCount = 1;
            // The enum value becomes the number of sectors read from log E1h per call.
            _xfrSectorCount = (byte)sectorCount;
            FunctionCode = functionCode;
            SeekType = seekType;
            SlotNumber = slotNumber;
        }
        public override byte[] GetCommandBytes()
        {
            byte[] commandBytes = new byte[512];
            // The low byte goes first. For example, an action code of 0x1234 gives byte 0 = 0x34
            // and byte 1 = 0x12.
            commandBytes[1] = (byte)(((ushort)ActionCode & 0xFF00) >> 8);
            commandBytes[0] = (byte)((ushort)ActionCode & 0x00FF);

            commandBytes[3] = (byte)(((ushort)FunctionCode & 0xFF00) >> 8);
            commandBytes[2] = (byte)((ushort)FunctionCode & 0x00FF);

            commandBytes[5] = (byte)(((ushort)SeekType & 0xFF00) >> 8);
            commandBytes[4] = (byte)((ushort)SeekType & 0x00FF);

            // Only the low 16 bits of SlotNumber are kept. Slot 2 gives byte 6 = 0x02 and byte 7 =
            // 0x00.
            commandBytes[7] = (byte)((SlotNumber & 0xFF00) >> 8);
            commandBytes[6] = (byte)((SlotNumber & 0x00FF));

            return commandBytes;
        }

        public byte[] GetBytes()
        {
            byte[] buffer = new byte[512];
            // Here the high byte comes first, so an action code of 0x1234 gives buffer[0] = 0x12
            // and buffer[1] = 0x34.
            buffer[0] = (byte)(((ushort)ActionCode & 0xFF00) >> 8);
            buffer[1] = (byte)((ushort)ActionCode & 0x00FF);

            buffer[2] = (byte)(((ushort)FunctionCode & 0xFF00) >> 8);
            buffer[3] = (byte)((ushort)FunctionCode & 0x00FF);

            buffer[4] = (byte)(((ushort)SeekType & 0xFF00) >> 8);
            buffer[5] = (byte)((ushort)SeekType & 0x00FF);

            // Unlike the fields above, the slot keeps the low byte first in byte 6.
            buffer[6] = (byte)((SlotNumber & 0x00FF));
            buffer[7] = (byte)((SlotNumber & 0xFF00) >> 8);

            return buffer;
        }
    }
}
