using System;
using ObsaTec.Types;
using ReadBufferMode = ObsaTec.SAS.Types.ReadBufferMode;
using ScsiOpCode = ObsaTec.SAS.OpCodes;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.HBAs.LSI.MPI2;

namespace ObsaTec.SAS
{
    /// <summary>
    /// Builds a READ BUFFER (10) CDB, runs it on a SasDevice and keeps the outcome in Results.
    /// PrintHeader, Run and PrintResults are called in that order.
    /// </summary>
    public class ReadBuffer
    {
        // reference to the base storage device
        // so we can detect if device is ATA or SAS
        // and then execute proper command
        private TestDevice _td;

        // execution params
        private ReadBufferMode _mode;
        private byte _bufId;
        private int _bufOffset;
        private int _allocLen;

        public ReadBufferResults Results { get { return this._results; } }
        // thread synchronizer
        private readonly object _thisLock = new object();
        // results object
        private ReadBufferResults _results = new ReadBufferResults();

        /// <summary>
        /// Performs the standard SCSI Read Buffer command.
        /// </summary>
        /// <param name="testDevice"></param>
        /// <param name="mode"></param>
        /// <param name="bufferId"></param>
        /// <param name="bufferOffset"></param>
        /// <param name="allocLen"></param>
        public ReadBuffer(TestDevice testDevice, ReadBufferMode mode, Byte bufferId, int bufferOffset, int allocLen)
        {
            _td = testDevice;
            _mode = mode;
            _bufId = bufferId;
            _bufOffset = bufferOffset;
            _allocLen = allocLen;
        }

        /// <summary>
        /// Required standard to appear prior to logic for printing the command results.
        /// </summary>
        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine();
            _td.ReportWindow.AppendLine("[Read Buffer]");
            _td.ReportWindow.AppendLine(string.Format("Mode = {0} ({1:X2}h)", _mode, (byte)_mode));
            _td.ReportWindow.AppendLine(string.Format("Buffer ID = {0}", _bufId));
        }
        /// <summary>
        /// Required standard logic to run the command, and store results in a local structure for display later.
        /// </summary>
        /// <remarks>This method should never print anything to the report window, it is done in the PrintResults method.</remarks>
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    // Throws InvalidCastException unless the TestDevice is a SasDevice; the outer
                    // catch reports it.
                    SasDevice dev = (SasDevice)_td;

                    var cdb = new Cdb10Byte();
                    cdb.OpCode = (byte)ScsiOpCode.READ_BUFFER;
                    cdb.Byte1 = (byte)_mode;
                    cdb.Byte2 = _bufId;
                    // Offset and allocation length are 3-byte big-endian fields, and bits above 23
                    // are dropped. Example: allocLen 70000 (0x011170) is sent as 01 11 70.
                    cdb.Byte3 = (byte)((_bufOffset & 0xFF0000) >> 16);
                    cdb.Byte4 = (byte)((_bufOffset & 0xFF00) >> 8);
                    cdb.Byte5 = (byte)((_bufOffset & 0xFF));
                    cdb.Byte6 = (byte)((_allocLen & 0xFF0000) >> 16);
                    cdb.Byte7 = (byte)((_allocLen & 0xFF00) >> 8);
                    cdb.Byte8 = (byte)((_allocLen & 0xFF));
                    cdb.Control = 0;
                    try
                    {
                        // There is no outgoing data, and up to _allocLen bytes are read back.
                        dev.ExecuteCDB(cdb.GetBytes(), new byte[] { }, _allocLen);
                    }
                    catch (ScsiException scsiEx)
                    {
                        // A data underrun only means the device returned fewer bytes than
                        // _allocLen, so the command still counts as completed. Any other SCSI
                        // error goes to the outer catch, which prints it and leaves _results
                        // unchanged.
                        if (scsiEx.IocStatus != IocStatus.MPI2_IOCSTATUS_SCSI_DATA_UNDERRUN) { throw; }
                    }
                    _results.Device = dev;
                    _results.Duration = dev.CommandDuration;

                    var sd = new SenseData(dev.StatusBuffer);
                    if (sd.HasError)
                    {
                        _results.Status = sd;
                    }
                    else
                    {
                        // A boxed 0 marks success. PrintResults tells the outcomes apart by the
                        // runtime type of Status.
                        _results.Status = 0;
                        _results.RawBufferData = dev.InBuffer;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionReporter.Print(ex, _td, false);
                }
            }
        }
        /// <summary>
        /// Required standard logic to print the command results to the device's report window.
        /// </summary>
        public void PrintResults()
        {
            try
            {
                // Status is still null when Run stored nothing, for example after the outer catch.
                if (_results.Status == null) { FormMain._MainForm.SetErrStatus("Read Buffer failed!"); }

                else if (_results.Status is Exception) { ExceptionReporter.Print((Exception)_results.Status, _results.Device); }
                else if (_results.Status is SenseData) { _td.ReportWindow.AppendDeviceError((SenseData)_results.Status); }
                else if (_results.Status is SATA.AtaError) { _td.ReportWindow.AppendDeviceError((SATA.AtaError)_results.Status); }
                else
                {
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine();
                    // Vendor-specific data gives its length in byte 0 and the descriptor modes return 4 bytes;
                    // the other modes give it big-endian in the 4 bytes at 0-3, capped at the allocation length.
                    var length = _mode == ReadBufferMode.VENDOR_SPECIFIC ? Convert.ToInt32(_results.RawBufferData[0]) + 4 : _mode == ReadBufferMode.DESCRIPTOR || _mode == ReadBufferMode.ECHO_DESCRIPTOR ? 4 : (int)Math.Min(Helpers.Unpack.ToUInt32(_results.RawBufferData, 0) + 4L, _results.RawBufferData.Length);
                    var buffer = new HexBufferString(_results.RawBufferData, length);

                    _results.Device.ReportWindow.AppendLine(buffer.ToString());
                    _results.Device.ReportWindow.AppendLine("---Read Buffer Complete!---");

                    FormMain._FormDevices.UpdateDevice(_results.Device);
                }
            }
            catch (Exception ex) { ExceptionReporter.Print(ex, _td); }
        }
    }
    /// <summary>
    /// Results data structure.
    /// </summary>
    public class ReadBufferResults : GenericCommandResults
    {
        public ReadBufferResults() : base() { }

        /// <summary>
        /// Set only when the command completed without error sense.
        /// </summary>
        public Byte[] RawBufferData { get; set; }
    }
}
