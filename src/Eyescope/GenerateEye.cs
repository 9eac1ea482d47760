using System;
using System.Linq;
using System.Text;
using System.IO;
using ObsaTec.SAS;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// Class for calling eye generation commands and hanling responses(CSV, PNG, History)
    /// </summary>
    public class Generateeye
    {
        // variables
        private const string _EXTENSION = ".txt";
        
        // To set local path here
        public readonly static string _PATH = string.Empty;

        /// <summary>
        /// Builder class for eye generation parameters
        /// </summary>
        public struct GenerateEyeParmeters
        {
            /// <summary>
            /// GenerateData reads only port. The configuration supplies the channel used in the
            /// saved file name.
            /// </summary>
            public EyeConfiguration.config configuration;
            public int port;            
        }

        private GenerateEyeParmeters _parameters;
        
        /// <summary>
        /// Interface reference to the test device
        /// </summary>
        private TestDevice _td;
        
        /// <summary>
        /// Variable to interact with Logs
        /// </summary>
        private EyeScopeLogs es;

        /// <summary>
        /// Result for execution of commands to generate eye.
        /// </summary>
        private ObsaTec.CommandBuilder.DeviceCommandResults _results;
        
        /// <summary>
        /// SEND DIAGNOSTIC CDB that GenerateData sends.
        /// </summary>
        private ObsaTec.SAS.Cdb6Byte sendDiagnosticCdb = new ObsaTec.SAS.Cdb6Byte();

        /// <summary>
        /// Interface to get the generated result from previous execution.Access is public for getting the results from Outside.
        /// </summary>
        public ObsaTec.CommandBuilder.DeviceCommandResults Results
        {
            get
            {
                return _results;
            }
        }


        /// <summary>
        /// Constructor for Generate eye class.
        /// </summary>
        /// <param name="testDevice"></param>
        /// <param name="parameters"></param>
        public Generateeye(TestDevice testDevice, GenerateEyeParmeters parameters)
        {
            _parameters = parameters;
            _td = testDevice;
        }

        /// <summary>
        /// Only stores the log control; nothing is written to it here.
        /// </summary>
        public void PrintHeader(EyeScopeLogs e)
        {
            es = e;
        }

        /// <summary>
        /// Read 64 * 32 matrix from the buffer
        /// </summary>
        public void ReadData()
        {
            // Throws InvalidCastException if the test device is not a SasDevice.
            SasDevice tempDevice = (SasDevice)_td;
            ObsaTec.SAS.Cdb6Byte receiveDiagnosticCdb = new ObsaTec.SAS.Cdb6Byte();
            receiveDiagnosticCdb.OpCode = OpCodes.RECEIVE_DIAGNOSTIC_RESULTS;
            receiveDiagnosticCdb.Byte1 = 0x01;       
            receiveDiagnosticCdb.Byte2 = 0xE0;
            receiveDiagnosticCdb.Byte3 = 0x27;
            receiveDiagnosticCdb.Byte4 = 0x10;
            receiveDiagnosticCdb.Control = 0x00;

            try
            {
                tempDevice.ExecuteCDB(receiveDiagnosticCdb.GetBytes(), new byte[0], 10000);
                ObsaTec.SAS.SenseData senseData = new ObsaTec.SAS.SenseData(tempDevice.StatusBuffer);

                // On a sense error the status is recorded and DataInBuffer keeps whatever it held
                // before.
                if (senseData.HasError)
                {
                    _results.Status = senseData;
                    return;
                }

                _results.Status = 0;
                _results.DataInBuffer = tempDevice.InBuffer;
            }
            catch (ObsaTec.ExceptionHandlers.ScsiException tempE)
            {
                // The exception is recorded in Status either way. A data underrun is then
                // swallowed, and any other SCSI error is rethrown.
                _results.Status = tempE;
                if (tempE.IocStatus != ObsaTec.HBAs.LSI.MPI2.IocStatus.MPI2_IOCSTATUS_SCSI_DATA_UNDERRUN)
                    throw;
            }
        }


        /// <summary>
        /// Write data to buffer
        /// </summary>
        public void GenerateData()
        {
            SasDevice tempDevice = (SasDevice)_td;

            // BytesReturnMinLength is 4 bytes
            int tempBytesReturnMinLength = 4;

            // Test Port
            int tempTestPort = _parameters.port;            
            
            byte[] sendDiagnosticParameters = new byte[8];
            sendDiagnosticParameters[0] = 0xE0;
            // Bytes 2-3 carry the minimum return length, most significant byte first. Byte 1 stays
            // zero.
            sendDiagnosticParameters[2] = (byte)((tempBytesReturnMinLength & 0xFF00) >> 8);
            sendDiagnosticParameters[3] = (byte)((tempBytesReturnMinLength & 0xFF));
            sendDiagnosticParameters[4] = (byte)((tempTestPort & 0xFF000000) >> 32);
            // Bytes 5-7 carry the low three bytes of the port, most significant first.
            sendDiagnosticParameters[5] = (byte)((tempTestPort & 0xFF0000) >> 16);
            sendDiagnosticParameters[6] = (byte)((tempTestPort & 0xFF00) >> 8);
            sendDiagnosticParameters[7] = (byte)((tempTestPort & 0xFF));           

            // sendDiagnosticCdb is a field, so its bytes are rewritten on each call.
            sendDiagnosticCdb.OpCode = OpCodes.SEND_DIAGNOSTIC;
            sendDiagnosticCdb.Byte1 = 0x01;
            sendDiagnosticCdb.Byte2 = 0x00;
            sendDiagnosticCdb.Byte3 = 0x00;
            sendDiagnosticCdb.Byte4 = 0x00;
            sendDiagnosticCdb.Control = 0x00;

            try
            {
                tempDevice.ExecuteCDB(sendDiagnosticCdb.GetBytes(), sendDiagnosticParameters, 0);
                ObsaTec.SAS.SenseData senseData = new ObsaTec.SAS.SenseData(tempDevice.StatusBuffer);

                if (senseData.HasError)
                {
                    _results.Status = senseData;
                    return;
                }

                // Order matters: ReadData overwrites these values, so after success Results
                // describe the read, not the write.
                _results.Status = 0;
                _results.DataInBuffer = tempDevice.InBuffer;
                // A non-underrun SCSI error from ReadData reaches the catch below and is recorded
                // again before being rethrown.
                this.ReadData();
            }
            catch (ObsaTec.ExceptionHandlers.ScsiException tempE)
            {
                _results.Status = tempE;
                if (tempE.IocStatus != ObsaTec.HBAs.LSI.MPI2.IocStatus.MPI2_IOCSTATUS_SCSI_DATA_UNDERRUN)
                    throw;
            }
        }


        /// <summary>
        /// Save data of log sense buffer
        /// </summary>
        /// <param name="data"></param>
        public string SaveData(byte[] data)
        {
            // Only valid after a capture has filled DataInBuffer.
            string tempFilePath = _CreatePath(_td.SerialNumber);
            string tempHistoryFilePath = Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, _td.SerialNumber, tempFilePath);
            
            // The first 12 bytes of the response are left out. The rest are decoded as UTF-8 text,
            // and any existing file is overwritten.
            File.WriteAllText(tempHistoryFilePath, ASCIIEncoding.UTF8.GetString(_results.DataInBuffer.Skip(12).ToArray()));
            
            return tempHistoryFilePath;
        }

        /// <summary>
        /// Create the path for saving csv file.
        /// </summary>
        /// <param name="SerialNumber"></param>
        /// <returns></returns>
        private string _CreatePath(string SerialNumber)
        {
            // The timestamp has minute resolution, so a second capture for the same serial and
            // channel within one minute replaces the first file.
            var path = _PATH + Path.DirectorySeparatorChar + SerialNumber.ToUpper() + "_" + _parameters.configuration.channel.ToString() + "_" + DateTime.Now.ToString("yyyyMMdd_HHmm") + _EXTENSION;
            return path;         
        }
    }
}
