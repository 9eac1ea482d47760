using System;
using SSTesterInterface;
using System.Collections.Generic;
using System.Text;
using ObsaTec.CustomClasses;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.SATA;
using ObsaTec.SAS;

namespace ObsaTec.Types {
    /// <summary>
    /// The values are explicit, so each member keeps its number if the list is reordered.
    /// </summary>
    public enum SanitizeAction {
        BLOCK_ERASE = 0,
        OVERWRITE = 1,
        CRYPTO_ERASE = 2,
        FREEZE_LOCK = 3,
        STATUS = 4,
        EXIT = 5,
        USER_DATA_ERASE = 6
    }
    public interface IBinaryDecoder {
        /// <summary>
        /// Process a binary file with a set of definitions using a tool specific adapter
        /// </summary>
        /// <param name="fileToDecode"></param>
        /// <param name="decodeDefinitionFiles"></param>
        /// <param name="sourceTool"></param>
        /// <param name="productName"></param>
        /// <returns></returns>
        string Decode(string fileToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName);
    }
    internal interface ICommandRequest {
        GenericCommandResults ReturnData { get; }
        TestDevice Device { get; }
        void PrintHeader();
        void Run();
        void PrintResults();
    }

    /// <summary>
    /// Builds the parameter list for a SCSI sanitize overwrite: a 4-byte header followed by the
    /// initialization pattern.
    /// </summary>
    public class SanitizeOverwriteParameterList {
        /// <summary>
        /// Do not include predefined pattern if true, include predefined patthern if false.
        /// </summary>
        public bool Invert { get; set; }
        /// <summary>
        /// For use during qualification testing. 
        /// 0 = No changes in the defined behavior of the Sanitize command.
        /// 1 = Return a 'Sanitize Completed' error to the host where the Total Sanitize Command Execution count is 1.
        /// 2 = Return a 'Sanitize Completed' error and Sense Code set to SANITIZE FAILED in the Standard Inquiry data to the host
        ///     where the Total Sanitize Command Execution count is 1.
        /// 3 = Return a 'Sanitize Completed' error and Sense Code set to SANITIZE FAILED in the Standard Inquiry data to the host
        ///     where the Total Sanitize Command Execution count equals the 'Query power on #' in diagVar[Q1090].
        /// </summary>
        public byte Test { get; set; }


        /// <summary>
        /// Specifies the number of times to overwrite the Data Zone.
        /// </summary>
        public byte OverwriteCount { get; set; }


        /// <summary>
        /// Specifies the number of bytes in the Initialization Pattern field.
        /// Valid values 4 and 16.
        /// </summary>
        public ushort InitializationPatternLength { get; set; }

        /// <summary>
        /// The Initialization Pattern field shall specify any overwrite value.
        /// This pattern is inverted before being written to the Data Zone.
        /// </summary>
        public byte[] InitializationPattern { get; set; }

        /// <summary>
        /// This is the header plus the pattern length. For example, a 4-byte pattern gives 8. It is
        /// derived from InitializationPatternLength, while ToScsiPayload sizes its buffer from the
        /// pattern array. The two agree only when the property matches the array length.
        /// </summary>
        public ushort ParameterListLength {
            get { return (ushort)(this.InitializationPatternLength + 4); }
        }

        public SanitizeOverwriteParameterList() {
        }

        public SanitizeOverwriteParameterList(bool invert, byte overwriteCount, ushort initPattLength, byte[] initPattern, byte test = 0) {
            this.Invert = invert;
            this.Test = test;
            this.OverwriteCount = overwriteCount;
            this.InitializationPatternLength = initPattLength;
            this.InitializationPattern = initPattern;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Invert = {0}{1}", this.Invert, Environment.NewLine);
            sb.AppendFormat("Test = {0:d} ({1}){2}", this.Test, "No Changes in the defined behavior of the Sanitize command.", Environment.NewLine);
            sb.AppendFormat("Overwrite Count = {0}{1}", this.OverwriteCount, Environment.NewLine);
            sb.AppendFormat("Initialization Pattern Length = {0}{1}", this.InitializationPatternLength, Environment.NewLine);
            // The check reads InitializationPatternLength, not the array length. When the length
            // exceeds 16, the array must hold at least 16 bytes. A null pattern throws.
            sb.AppendFormat("Initialization Pattern = {0}{1}", this.InitializationPatternLength > 16 ? BitConverter.ToString(this.InitializationPattern, 0, 16) : BitConverter.ToString(this.InitializationPattern), Environment.NewLine);
            return sb.ToString();
        }
        public byte[] ToScsiPayload() {
            // The buffer is the pattern array's length plus 4, so a null pattern throws here.
            byte[] payload = new byte[this.InitializationPattern.Length + 4];
            // Invert goes in bit 7, Test in bits 6-5 and OverwriteCount in bits 4-0. The parts are
            // added, not masked, so Test must be 0-3 and OverwriteCount 0-31 to stay in their
            // fields. For example, Invert true, Test 0 and count 3 give 0x83.
            payload[0] = (byte)((Convert.ToByte(this.Invert) << 7) + (this.Test << 5) + this.OverwriteCount);
            payload[1] = 0;
            // The pattern length is stored big-endian in bytes 2-3. A length of 16 gives 0x00,
            // 0x10.
            payload[2] = (byte)((this.InitializationPatternLength & 0xFF00) >> 8);
            payload[3] = (byte)(this.InitializationPatternLength & 0xFF);
            this.InitializationPattern.CopyTo(payload, 4);
            return payload;
        }
        
    }
    
}
