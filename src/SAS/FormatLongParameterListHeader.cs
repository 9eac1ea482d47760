/*
 * Builds the 8-byte parameter list header that Format.Run passes with the format command. Each
 * header field is a Parameter with a name, byte/bit position and value array, all zero at
 * construction except IMMED, which the bool constructor or EnableImmediateMode can set. GetList
 * packs the values into bytes with fixed shifts rather than from the StartByte/StartBit positions.
 */
#region

using System;

#endregion

namespace ObsaTec.SAS
{
    public class FormatLongParameterListHeader
    {
        #region Fields

        /// <summary>
        /// Copied into byte 0 unshifted, so any value here lands directly in the low bits of that
        /// byte; nothing in this class sets it, so it stays 0.
        /// </summary>
        private Parameter _protectionFieldUsage = new Parameter()
        {
            Name = "Protection Field Usage",
            StartByte = 0,
            EndByte = 0,
            StartBit = 0,
            EndBit = 2,
            Value = new Byte[1]
        };

        private Parameter _fov = new Parameter()
        {
            Name = "FOV",
            StartByte = 1,
            EndByte = 1,
            StartBit = 7,
            EndBit = 7,
            Value = new Byte[1]
        };

        private Parameter _dpry = new Parameter()
        {
            Name = "DPRY",
            StartByte = 1,
            EndByte = 1,
            StartBit = 6,
            EndBit = 6,
            Value = new Byte[1]
        };

        private Parameter _dcrt = new Parameter()
        {
            Name = "DCRT",
            StartByte = 1,
            EndByte = 1,
            StartBit = 5,
            EndBit = 5,
            Value = new Byte[1]
        };

        private Parameter _stpf = new Parameter()
        {
            Name = "STPF",
            StartByte = 1,
            EndByte = 1,
            StartBit = 4,
            EndBit = 4,
            Value = new Byte[1]
        };

        private Parameter _ip = new Parameter()
        {
            Name = "IP",
            StartByte = 1,
            EndByte = 1,
            StartBit = 3,
            EndBit = 3,
            Value = new Byte[1]
        };

        private Parameter _immed = new Parameter()
        {
            Name = "IMMED",
            StartByte = 1,
            EndByte = 1,
            StartBit = 1,
            EndBit = 1,
            Value = new Byte[1]
        };

        private Parameter _vs = new Parameter()
        {
            Name = "VS",
            StartByte = 1,
            EndByte = 1,
            StartBit = 0,
            EndBit = 0,
            Value = new Byte[1]
        };

        /// <summary>
        /// Copied byte for byte into header bytes 4 to 7 in array order; nothing here sets it, so
        /// it stays four zero bytes.
        /// </summary>
        private Parameter _defectListLength = new Parameter()
        {
            Name = "Defect List Length",
            StartByte = 4,
            EndByte = 7,
            StartBit = 0,
            EndBit = 31,
            Value = new Byte[4]
        };

        #endregion

        #region Properties

        public bool EnableImmediateMode
        {
            // Convert.ToByte turns true into 1 and false into 0, so a one-bit field never receives
            // a larger value from this setter.
            set
            {
                byte imm = Convert.ToByte(value);
                _immed.Value = new byte[1] { imm };
            }
        }

        #endregion

        /// <summary>
        /// Leaves every field at zero, so GetList returns eight zero bytes.
        /// </summary>
        public FormatLongParameterListHeader()
        {

        }

        public FormatLongParameterListHeader(bool enableImmediateMode)
        {
            EnableImmediateMode = enableImmediateMode;
        }

        /// <summary>
        /// Single-bit values are shifted without masking, so each must be 0 or 1. With immediate
        /// mode on, the result is 00 02 00 00 00 00 00 00; bytes 2 and 3, and bit 2 of byte 1, are
        /// always zero.
        /// </summary>
        public byte[] GetList()
        {
            //construct cmd header from parameters; return as array
            byte[] parameterListHeader = { _protectionFieldUsage.Value[0], (byte)(_fov.Value[0] << 7 | _dpry.Value[0] << 6 | _dcrt.Value[0] << 5 | _stpf.Value[0] << 4 | _ip.Value[0] << 3 | _immed.Value[0] << 1 | _vs.Value[0]), 0x00, 0x00, _defectListLength.Value[0], _defectListLength.Value[1], _defectListLength.Value[2], _defectListLength.Value[3] };
            return parameterListHeader;
        }
    }
}
