using System;
using System.Drawing;
using ObsaTec.AbstractFactory;
using ObsaTec.CustomClasses;
using osv_interlib;
using sndk_interlib;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// Base of ReadRegister and WriteRegister: one register of one port, reached through the
    /// drive library's register diagnostic commands. Their data in is the port and the register
    /// (4 bytes each, little endian), followed by the value to write.
    /// </summary>
    public class RegisterCommand : Command
    {
        protected GenericCommandResults _results = new GenericCommandResults();
        protected readonly int _port;
        protected readonly int _registerId;

        protected RegisterCommand(TestDevice td, int port, int registerId)
        {
            _results.Device = td;
            _port = port;
            _registerId = registerId;
        }

        /// <summary>
        /// Sends the command; Status becomes the library status, or the exception thrown.
        /// </summary>
        protected void Send(INTERLIB_SNDK_DIAG_CTRL_CODE code, byte[] value, ref byte[] dataOut)
        {
            try
            {
                byte[] dataIn = new byte[8 + value.Length];
                BitConverter.GetBytes(_port).CopyTo(dataIn, 0);
                BitConverter.GetBytes(_registerId).CopyTo(dataIn, 4);
                value.CopyTo(dataIn, 8);
                _results.Status = new sndk_interlib_api().sendDiagCommand(int.Parse(_results.Device.PortHandle), code, (uint)dataIn.Length, ref dataIn, (uint)dataOut.Length, ref dataOut);
            }
            catch (Exception ex)
            {
                _results.Status = ex;
            }
        }

        public bool hasError()
        {
            return !(_results.Status is int) || (int)_results.Status != 0;
        }

        /// <summary>
        /// Writes the failure to the device's eye scope log; retrying says the command is sent
        /// again.
        /// </summary>
        public void printErrors(bool retrying)
        {
            string error = _results.Status is int ? osv_interlib_api.getErrorString((int)_results.Status) : ((Exception)_results.Status).Message;
            _results.Device.MainEyeScopeControl.logOuput.rtfReportControl.AppendText(
                string.Format("{0}Register 0x{1:X} of port {2} failed: {3}{4}{5}", Environment.NewLine, _registerId, _port, error, retrying ? ", retrying" : string.Empty, Environment.NewLine),
                FontStyle.Italic, Color.Red);
        }
    }
}
