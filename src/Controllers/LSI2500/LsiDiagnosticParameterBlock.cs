/*
 * Base for diagnostic parameter blocks. Subclasses set the action code and the two sector counts
 * in their constructors. The default GetCommandBytes returns a 512-byte sector with the action
 * code low byte first in bytes 0 and 1, and every other byte zero.
 */
namespace ObsaTec.Controllers.LSI2500
{
    public abstract class LsiDiagnosticParameterBlock
    {
        protected DiagnosticActionCode _actionCode;
        /// <summary>
        /// The command count sizes the E0h write, and the transfer count sizes each E1h read.
        /// </summary>
        protected byte _cmdSectorCount;
        protected byte _xfrSectorCount;

        public DiagnosticActionCode ActionCode { get { return _actionCode; } }
        public byte CommandSectorCount { get { return _cmdSectorCount; } }
        public byte DataTransferSectorCount { get { return _xfrSectorCount; } }

        public LsiDiagnosticParameterBlock()
        {

        }
        public virtual byte[] GetCommandBytes()
        {
            byte[] commandBytes = new byte[512];
            commandBytes[1] = (byte)(((ushort)ActionCode & 0xFF00) >> 8);
            commandBytes[0] = (byte)((ushort)ActionCode & 0x00FF);
            return commandBytes;
        }

    }
}
