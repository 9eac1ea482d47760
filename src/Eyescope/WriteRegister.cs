using sndk_interlib;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// Writes a register of a port; data is the value, little endian (its low 16 bits count).
    /// </summary>
    public class WriteRegister : RegisterCommand
    {
        private readonly byte[] _value;

        public WriteRegister(TestDevice td, int port, int registerId, byte[] data)
            : base(td, port, registerId)
        {
            _value = data;
        }

        public override void Run()
        {
            byte[] dataOut = new byte[0];
            Send(INTERLIB_SNDK_DIAG_CTRL_CODE.INTERLIB_SNDK_DIAG_WRITE_REGISTER, _value, ref dataOut);
        }
    }
}
