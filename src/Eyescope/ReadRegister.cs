using sndk_interlib;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// Reads a 16-bit register of a port.
    /// </summary>
    public class ReadRegister : RegisterCommand
    {
        private byte[] _data = new byte[2];

        public ReadRegister(TestDevice td, int port, int registerId)
            : base(td, port, registerId)
        {
        }

        public override void Run()
        {
            _data = new byte[2];
            Send(INTERLIB_SNDK_DIAG_CTRL_CODE.INTERLIB_SNDK_DIAG_READ_REGISTER, new byte[0], ref _data);
        }

        /// <summary>
        /// The register value, little endian; zeros when the read failed.
        /// </summary>
        public byte[] returnData()
        {
            return _data;
        }
    }
}
