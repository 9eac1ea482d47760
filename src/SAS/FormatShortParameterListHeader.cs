using System;

namespace ObsaTec.SAS
{
    /// <summary>
    /// Generates a bit-accurate (in terms of byte order) return buffer.
    /// </summary>
    /// <remarks>Can be leveraged to create the data buffer returned with the FORMAT UNIT Command (CDB) and RECEIVE DIAGNOSTIC RESULTS (Phase 3 - Format Unit).</remarks>
    public class FormatShortParameterListHeader
    {
        /// <summary>
        /// Each Parameter records where its field sits in the header. GetList ignores
        /// StartBit/EndBit and places every Value[0] with its own fixed shift, so a position
        /// changed here also has to be changed there.
        /// </summary>
        private Parameter _protectionFieldUsage = new Parameter() { Name = "Protection Field Usage", StartByte = 0, EndByte = 0, StartBit = 0, EndBit = 2, Value = new Byte[1] };
        private Parameter _fov = new Parameter() { Name = "FOV", StartByte = 1, EndByte = 1, StartBit = 7, EndBit = 7, Value = new Byte[1] };
        private Parameter _dpry = new Parameter() { Name = "DPRY", StartByte = 1, EndByte = 1, StartBit = 6, EndBit = 6, Value = new Byte[1] };
        private Parameter _dcrt = new Parameter() { Name = "DCRT", StartByte = 1, EndByte = 1, StartBit = 5, EndBit = 5, Value = new Byte[1] };
        private Parameter _stpf = new Parameter() { Name = "STPF", StartByte = 1, EndByte = 1, StartBit = 4, EndBit = 4, Value = new Byte[1] };
        private Parameter _ip = new Parameter() { Name = "IP", StartByte = 1, EndByte = 1, StartBit = 3, EndBit = 3, Value = new Byte[1] };
        private Parameter _immed = new Parameter() { Name = "IMMED", StartByte = 1, EndByte = 1, StartBit = 1, EndBit = 1, Value = new Byte[1] };
        private Parameter _vs = new Parameter() { Name = "VS", StartByte = 1, EndByte = 1, StartBit = 0, EndBit = 0, Value = new Byte[1] };
        private Parameter _defectListLength = new Parameter() { Name = "Defect List Length", StartByte = 2, EndByte = 3, StartBit = 0, EndBit = 15, Value = new Byte[2] };
        /// <summary>
        /// Write-only. Convert.ToByte gives 1 for true and 0 for false, so IMMED always holds a
        /// single bit.
        /// </summary>
        public Boolean EnableImmediateMode { set { byte enabled = Convert.ToByte(value); _immed.Value = new byte[] { enabled }; } }

        /// <summary>
        /// Used when initializing a FORMAT_SHORT_PARAMETER_LIST_HEADER structure.
        /// </summary>
        public FormatShortParameterListHeader() { }
        /// <summary>
        /// A true boolean value indicates the IMMED bit in this structure is set to 1, and a positive indicator, 0x00, will be set when requesting status of a format.
        /// </summary>
        /// <param name="enableImmediateMode"></param>
        public FormatShortParameterListHeader(Boolean enableImmediateMode)
        {
            this.EnableImmediateMode = enableImmediateMode;
        }

        /// <summary>
        /// Obtains a properly sized buffer for FORMAT_SHORT_PARAMETER_LIST_HEADER structure used by the FORMAT_UNIT command's processing method, GetCdb.
        /// </summary>
        /// <returns>Properly sized buffer lay-over requested by the FORMAT_UNIT CDB.</returns>
        public Byte[] GetList()
        {
            // Only bytes 0-3 are filled in, so bytes 4-7 of the returned buffer are always zero.
            var ret = new byte[8];

            ret[0] = this._protectionFieldUsage.Value[0];

            // Each flag Value[0] is expected to be 0 or 1; a larger value would spill into the
            // neighbouring bits. Bit 2 is never set. Example: only IMMED set gives 0x02.
            ret[1] =
                (byte)(
                this._fov.Value[0] << 7 |
                this._dpry.Value[0] << 6 |
                this._dcrt.Value[0] << 5 |
                this._stpf.Value[0] << 4 |
                this._ip.Value[0] << 3 |
                this._immed.Value[0] << 1 |
                this._vs.Value[0]);

            // Copied in stored order, so Value must hold the most significant byte first. The
            // default is two zero bytes.
            ret[2] = this._defectListLength.Value[0];
            ret[3] = this._defectListLength.Value[1];
            
            return ret;
        }
    }
}
