using System;
using System.Text;
using System.Runtime.Serialization;
using SSTesterInterface;
using ObsaTec.HBAs.LSI;
using ObsaTec.HBAs.LSI.MPI2;
using ObsaTec.CustomClasses;
using ObsaTec.SAS;
using ObsaTec.SATA;
using ObsaTec.Types;

namespace ObsaTec.ExceptionHandlers {
	/// <summary>
	/// The thrown for a SCSI/SGPIO device-issued IOC status code, SCSI status, or timeout.
	/// </summary>
	[Serializable]
	public class SGException : ApplicationException {
		#region fields
		/// <summary>
		/// Identifies the LSI MPI2 status code.
		/// </summary>
		protected IocStatus _status;
		/// <summary>
		/// The length of the string describing an SG error occurred
		/// </summary>
		protected int _errorStringLenth=256; 
		#endregion

		#region constructors
		/// <summary>
		/// Constructs an SGException.
		/// </summary>
		public SGException() { }
		/// <summary>
		/// Constructs an SGException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public SGException(string message) : base(message) { }
		/// <summary>
		/// Constructs an SGException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
		public SGException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// Constructs an SGException.
		/// </summary>
		/// <param name="info">
		/// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized 
		/// object data about the exception being thrown. 
		/// </param>
		/// <param name="context">
		/// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information 
		/// about the source or destination.
		/// </param>
		protected SGException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		#endregion

		#region public methods
		/// <summary>
		/// Gets the IocStatus property value, which is only valid if an Sg_IO is used.
		/// </summary>
		public IocStatus IocStatus { get { return _status; } }

		/// <summary>
		/// Returns a string representation of the <see cref="IocStatus"/> value.
		/// </summary>
		/// <returns>
		/// A string representation of the <see cref="IocStatus"/> value, followed
		/// by its hex form in parentheses if the value is nonzero.
		/// </returns>
		public string GetIocStatusString() {
			// A new LsiHostDevice is created on every call, only to turn the status code into
			// text.
			IHostDevice ht = new LsiHostDevice();
			// Positive codes get a hex suffix. Zero and negative codes get the enum name instead,
			// or the decimal value when the enum does not define it.
			if ((int)IocStatus > 0) {
				// X on an enum pads to the width of its underlying type, so for an int-backed enum
				// 0x47 prints as 0x00000047.
				return string.Format("{0}(0x{1:X})", ht.GetErrorString((int)IocStatus), IocStatus);
			} else {
				return string.Format("{0}({1})", ht.GetErrorString((int)IocStatus), IocStatus);
			}
		}
		#endregion
	}

	/// <summary>
	/// The thrown for a SCSI device-issued IOC status code, SCSI status, or timeout.
	/// </summary>
	[Serializable]
	public class ScsiException : SGException {
        #region Fields
        /// <summary>
        /// The sas device issued the command
        /// </summary>
        private SasDevice _sd;
        /// <summary>
        /// Holds the SCSI status, response code, ASC, and ASCQ of the command.
        /// </summary>
		private byte[]			_statusBuffer;
        /// <summary>
        /// Check to see if the exception contains the sense data that contains the error
        /// </summary>
        private bool _hasSense;
        /// <summary>
        /// Contains the sense data of the error
        /// </summary>
        private SenseData _sense;
        #endregion Fields

        #region constructors
        /// <summary>
		/// Constructs a ScsiException.
		/// </summary>
		public ScsiException() : base() { }
		/// <summary>
		/// Constructs a ScsiException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public ScsiException(string message) : base(message) { }
		/// <summary>
		/// Constructs a ScsiException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="mpiResult">The returned by the LSI MPI2 Toolkit.</param>
		/// <param name="statusBuffer">The copy of the buffer that received request sense data.</param>
		/// <param name="sasDevice">The SCSI device that issued the command.</param>
        public ScsiException(string message, int mpiResult, byte[] statusBuffer, SasDevice sasDevice)
			: base(message) {
                // Nothing in this constructor is wrapped in try/catch. If SenseData cannot parse
                // the buffer, its exception leaves this constructor. DeviceException catches the
                // same case instead.
                _sd = sasDevice;
                // Any int is cast without checking that IocStatus defines it. Undefined values
                // print as plain numbers.
                _status = (IocStatus)mpiResult;
                // The array is stored by reference, so later writes to the caller's array show up
                // in StatusBuffer and in ToString.
                _statusBuffer = statusBuffer;

                //This is used to check to see if the error contains sense data.
                _sense = new ObsaTec.SAS.SenseData(_statusBuffer);
                //Check to see if we have an error.
                if (_sense.HasError)
                {
                    // _hasSense stays false when the parse finds no error. The message-only
                    // constructors leave it false and leave SenseData and Device null.
                    _hasSense = true;
                }
		}
		/// <summary>
		/// Constructs a ScsiException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
		public ScsiException(string message, Exception inner) : base(message, inner) { }
		/// <summary>
		/// Constructs a ScsiException.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
		/// <param name="mpiResult">The returned by the LSI MPI2 Toolkit.</param>
		/// <param name="statusBuffer">The copy of the buffer that received request sense data.</param>
		/// <param name="sasDevice">The SCSI device that issued the command.</param>
        public ScsiException(string message, Exception inner, int mpiResult, byte[] statusBuffer, SasDevice sasDevice)
			: base(message, inner) {
                // Same setup as the constructor above, with inner kept as InnerException.
                _sd = sasDevice;
                _status = (IocStatus)mpiResult;
                _statusBuffer = statusBuffer;

                //This is used to check to see if the error contains sense data.
                _sense = new ObsaTec.SAS.SenseData(_statusBuffer);
                //Check to see if we have an error.
                if (_sense.HasError)
                {
                    _hasSense = true;
                }
		}
		/// <summary>
		/// Constructs a ScsiException.
		/// </summary>
		/// <param name="info">
		/// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized 
		/// object data about the exception being thrown. 
		/// </param>
		/// <param name="context">
		/// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information 
		/// about the source or destination.
		/// </param>
        protected ScsiException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion constructors

        #region Properties
        /// <summary>
        /// Gets the SAS device concerned with the ScsiException.
        /// </summary>
        public SasDevice Device { get { return _sd; } }
        /// <summary>
        /// Gets a buffer containing the response code, SCSI status, and sense data of the command.
        /// </summary>
        public byte[] StatusBuffer { get { return _statusBuffer; } }
        /// <summary>
        /// Check to see if there is any sense data
        /// </summary>
        public bool HasSenseData { get { return _hasSense; } }
        /// <summary>
        /// Get the sense data if any
        /// </summary>
        public SenseData SenseData { get { return _sense; } }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gets a string representation of a SCSI device-issued IOC status code, SCSI status, or timeout.
        /// </summary>
        /// <returns>A string representation of a SCSI device-issued IOC status code, SCSI status, or timeout.</returns>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            // base.ToString already holds the type, message, any inner exception and the stack
            // trace. Device details follow it.
            sb.AppendLine(base.ToString());
            // Only the constructors that take a device set _sd. Exceptions from the other
            // constructors print the base text alone, without IOC status or the buffer.
            if (_sd != null) {
                #region Serial Number
                // Each field sits in its own try block, so one failing device query drops only its
                // own line.
                try {
                    sb.AppendFormat("Serial Number = {0}", _sd.SerialNumber);
                    sb.AppendLine();
                }
                catch { }
                #endregion Serial Number

                #region Part Number
                try {
                    // A null PartNumber throws here; the exception is swallowed and only this line
                    // is lost.
                    sb.AppendFormat("Part Number = {0}", _sd.PartNumber.ActualPartNumber);
                    sb.AppendLine();
                }
                catch { }
                #endregion Part Number

                #region Firmware
                try {
                    sb.AppendFormat("Firmware = {0}", _sd.FirmwareVersion);
                    sb.AppendLine();
                }
                catch { }
                #endregion Firmware

                #region IOC Error
                try {
                    // {1} gives the enum name and {2:X4} gives the code in at least four hex
                    // digits. For example, 0x47 prints as (0x0047).
                    sb.AppendFormat("{0} = {1}(0x{2:X4})", "IOC Status", _status, (int)_status);
                    sb.AppendLine();
                }
                catch { }
                #endregion IOC Error
                #region Sense
                try {
                    // Sense text is printed only when the parse found an error. The raw bytes
                    // still follow in the hex dump.
                    if (_hasSense)
                    {
                        sb.AppendFormat("{0} = {1}", "Sense", _sense.ToString());
                        sb.AppendLine();
                    }
                }
                catch { }
                #endregion Sense
                #region Hex Buffer
                try {
                    // Any exception while building the dump is swallowed, leaving the dump out.
                    HexBufferString hb = new HexBufferString(_statusBuffer, 512);
                    sb.AppendLine(hb.ToString());
                }
                catch { }
                #endregion Hex Buffer
            }
            return sb.ToString();
        }   
        #endregion Methods
    }

    /// <summary>
    /// The thrown for a SATA device-issued IOC status code, SCSI status, or timeout.
    /// </summary>
    [Serializable]
    public class AtaException : SGException
    {
        #region Fields
        /// <summary>
        /// The sata device that issued the command
        /// </summary>
        private SataDevice _sd;
        /// <summary>
        /// Holds the status and error data of the command.
        /// </summary>
        private byte[] _statusBuffer;
        /// <summary>
        /// Check to see if the exception contains the ATA error data
        /// </summary>
        private bool _hasAtaError;
        /// <summary>
        /// Contains the ATA error data
        /// </summary>
        private AtaError _error;
        #endregion Fields

        #region constructors
        /// <summary>
        /// Constructs an AtaException.
        /// </summary>
        public AtaException() : base() { }
        /// <summary>
        /// Constructs an AtaException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public AtaException(string message) : base(message) { }
        /// <summary>
        /// Constructs an AtaException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="mpiResult">The returned by the LSI MPI2 Toolkit.</param>
        /// <param name="statusBuffer">The copy of the buffer that received the error data.</param>
        /// <param name="sataDevice">The SATA device that issued the command.</param>
        public AtaException(string message, int mpiResult, byte[] statusBuffer, SataDevice sataDevice)
            : base(message)
        {
            // Mirrors the ScsiException constructor, but parses the buffer as AtaError. A parse
            // exception leaves the constructor.
            _sd = sataDevice;
            _status = (IocStatus)mpiResult;
            _statusBuffer = statusBuffer;

            //This is used to check to see if the buffer contains error data.
            _error = new ObsaTec.SATA.AtaError(_statusBuffer);
            //Check to see if we have an error.
            if (_error.HasError)
            {
                // _hasAtaError stays false when AtaError reports no error. The message-only
                // constructors leave the device, buffer and error null.
                _hasAtaError = true;
            }
        }
        /// <summary>
        /// Constructs an AtaException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
        public AtaException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Constructs an AtaException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
        /// <param name="mpiResult">The returned by the LSI MPI2 Toolkit.</param>
        /// <param name="statusBuffer">The copy of the buffer that received the error data.</param>
        /// <param name="sataDevice">The SATA device that issued the command.</param>
        public AtaException(string message, Exception inner, int mpiResult, byte[] statusBuffer, SataDevice sataDevice)
            : base(message, inner)
        {
            // Same setup as the constructor above, with inner kept as InnerException.
            _sd = sataDevice;
            _status = (IocStatus)mpiResult;
            _statusBuffer = statusBuffer;

            //This is used to check to see if the buffer contains error data.
            _error = new ObsaTec.SATA.AtaError(_statusBuffer);
            //Check to see if we have an error.
            if (_error.HasError)
            {
                _hasAtaError = true;
            }
        }
        /// <summary>
        /// Constructs an AtaException.
        /// </summary>
        /// <param name="info">
        /// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized 
        /// object data about the exception being thrown. 
        /// </param>
        /// <param name="context">
        /// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information 
        /// about the source or destination.
        /// </param>
        protected AtaException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
        #endregion constructors

        #region Properties
        /// <summary>
        /// Gets the SATA device concerned with the AtaException.
        /// </summary>
        public SataDevice Device { get { return _sd; } }
        /// <summary>
        /// Gets a buffer containing the status and error data of the command.
        /// </summary>
        public byte[] StatusBuffer { get { return _statusBuffer; } }
        /// <summary>
        /// Check to see if there is any ATA error data
        /// </summary>
        public bool HasAtaErrorData { get { return _hasAtaError; } }
        /// <summary>
        /// Get the ATA error data if any
        /// </summary>
        public AtaError AtaErrorData { get { return _error; } }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gets a string representation of a SATA device-issued IOC status code, SCSI status, or timeout.
        /// </summary>
        /// <returns>A string representation of a SATA device-issued IOC status code, SCSI status, or timeout.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Same layout and per-field try blocks as ScsiException.ToString; only the error label
            // and its parser differ.
            sb.AppendLine(base.ToString());
            if (_sd != null)
            {
                #region Serial Number
                try
                {
                    sb.AppendFormat("Serial Number = {0}", _sd.SerialNumber);
                    sb.AppendLine();
                }
                catch { }
                #endregion Serial Number

                #region Part Number
                try
                {
                    sb.AppendFormat("Part Number = {0}", _sd.PartNumber.ActualPartNumber);
                    sb.AppendLine();
                }
                catch { }
                #endregion Part Number

                #region Firmware
                try
                {
                    sb.AppendFormat("Firmware = {0}", _sd.FirmwareVersion);
                    sb.AppendLine();
                }
                catch { }
                #endregion Firmware

                #region IOC Error
                try
                {
                    // Same format as the SCSI case: a code of 0x47 prints as (0x0047).
                    sb.AppendFormat("{0} = {1}(0x{2:X4})", "IOC Status", _status, (int)_status);
                    sb.AppendLine();
                }
                catch { }
                #endregion IOC Error
                #region Sense
                try
                {
                    // Printed under the label Status-Error, and only when AtaError found an error.
                    if (_hasAtaError)
                    {
                        sb.AppendFormat("{0} = {1}", "Status-Error", _error.ToString());
                        sb.AppendLine();
                    }
                }
                catch { }
                #endregion Sense
                #region Hex Buffer
                try
                {
                    HexBufferString hb = new HexBufferString(_statusBuffer, 512);
                    sb.AppendLine(hb.ToString());
                }
                catch { }
                #endregion Hex Buffer
            }
            return sb.ToString();
        }
        #endregion Methods
    }

    /// <summary>
    /// Device-neutral variant. It keeps a TestDevice and chooses the buffer parser with isSata,
    /// storing either result as DeviceError, so AtaError and SenseData must both be assignable to
    /// DeviceError.
    /// </summary>
    [Serializable]
    public class DeviceException : SGException {

        #region Fields
        /// <summary>
        /// The test device that issued the command
        /// </summary>
        private TestDevice _td;
        /// <summary>
        /// Holds the status and error data of the command.
        /// </summary>
        private byte[] _statusBuffer;
        /// <summary>
        /// Contains the error data of the command
        /// </summary>
        private DeviceError _error;
        #endregion Fields

        #region constructors
        /// <summary>
        /// Constructs a DeviceException.
        /// </summary>
        public DeviceException() : base() { }
        /// <summary>
        /// Constructs a DeviceException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DeviceException(string message) : base(message) { }
        /// <summary>
        /// Constructs a DeviceException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="mpiResult">The returned by the LSI MPI2 Toolkit.</param>
        /// <param name="statusBuffer">The copy of the buffer that received the error data.</param>
        /// <param name="testDevice">The device that issued the command.</param>
        public DeviceException(string message, int mpiResult, byte[] statusBuffer, TestDevice testDevice)
            : base(message) {
            // testDevice is dereferenced by isSata below, so these constructors need a non-null
            // device.
            _td = testDevice;
            _status = (IocStatus)mpiResult;
            _statusBuffer = statusBuffer;

            // SATA devices have their buffer parsed as AtaError; every other device has it parsed
            // as SenseData.
            if (_td.isSata())
            {
                //This is used to check to see if the buffer contains error data.
                try
                {
                    // A parse failure leaves Error null and the exception is still constructed. In
                    // ScsiException and AtaException the same failure escapes the constructor.
                    _error = new ObsaTec.SATA.AtaError(_statusBuffer);
                }
                catch (Exception) { _error = null; }
            }
            else
            {
                //This is used to check to see if the error contains sense data.
                try
                {
                    // Same rule: a parse failure leaves Error null.
                    _error = new ObsaTec.SAS.SenseData(_statusBuffer);
                }
                catch (Exception) { _error = null; }
            }
        }
        /// <summary>
        /// Constructs a DeviceException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
        public DeviceException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Constructs a DeviceException.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">An <see cref="System.Exception"/> that is the cause of the current exception. </param>
        /// <param name="mpiResult">The returned by the LSI MPI2 Toolkit.</param>
        /// <param name="statusBuffer">The copy of the buffer that received the error data.</param>
        /// <param name="testDevice">The device that issued the command.</param>
        public DeviceException(string message, Exception inner, int mpiResult, byte[] statusBuffer, TestDevice testDevice)
            : base(message, inner) {
            // Same rules as the constructor above, with inner kept as InnerException.
            _td = testDevice;
            _status = (IocStatus)mpiResult;
            _statusBuffer = statusBuffer;

            if (_td.isSata())
            {
                //This is used to check to see if the buffer contains error data.
                try
                {
                    _error = new ObsaTec.SATA.AtaError(_statusBuffer);
                }
                catch (Exception) { _error = null; }
            }
            else
            {
                //This is used to check to see if the error contains sense data.
                try
                {
                    _error = new ObsaTec.SAS.SenseData(_statusBuffer);
                }
                catch (Exception) { _error = null; }
            }
        }
        /// <summary>
        /// Constructs a DeviceException.
        /// </summary>
        /// <param name="info">
        /// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized 
        /// object data about the exception being thrown. 
        /// </param>
        /// <param name="context">
        /// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information 
        /// about the source or destination.
        /// </param>
        protected DeviceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion constructors

        #region Properties
        /// <summary>
        /// Gets the test device concerned with the DeviceException.
        /// </summary>
        public TestDevice Device { get { return _td; } }
        /// <summary>
        /// Gets a buffer containing the status and error data of the command.
        /// </summary>
        public byte[] StatusBuffer { get { return _statusBuffer; } }
  
        /// <summary>
        /// Get the error data if any
        /// </summary>
        public DeviceError Error { get { return _error; } }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Gets a string representation of a device-issued IOC status code, error data, or timeout.
        /// </summary>
        /// <returns>A string representation of a device-issued IOC status code, error data, or timeout.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            // Only the constructors that take a device set _td. The others print just the base
            // text.
            if (_td != null)
            {
                #region Serial Number
                try
                {
                    sb.AppendFormat("Serial Number = {0}", _td.SerialNumber);
                    sb.AppendLine();
                }
                catch { }
                #endregion Serial Number

                #region Part Number
                try
                {
                    sb.AppendFormat("Part Number = {0}", _td.PartNumber.ActualPartNumber);
                    sb.AppendLine();
                }
                catch { }
                #endregion Part Number

                #region Firmware
                try
                {
                    sb.AppendFormat("Firmware = {0}", _td.FirmwareVersion);
                    sb.AppendLine();
                }
                catch { }
                #endregion Firmware
                // Unlike the SCSI and ATA variants, the error text prints whenever parsing
                // succeeded, without checking for an error. It also comes before the IOC status
                // line.
                if (_error != null)
                {
                    try
                    {
                        sb.AppendFormat("Error = {0}", _error.ToString());
                        sb.AppendLine();
                    }
                    catch { }
                }
                 #region IOC Error
                try
                {
                    sb.AppendFormat("{0} = {1}(0x{2:X4})", "IOC Status", _status, (int)_status);
                    sb.AppendLine();
                }
                catch { }
                #endregion IOC Error
                #region Hex Buffer
                try
                {
                    // Same dump as the other types; any exception here is swallowed and the dump
                    // is left out.
                    HexBufferString hb = new HexBufferString(_statusBuffer, 512);
                    sb.AppendLine(hb.ToString());
                }
                catch { }
                #endregion Hex Buffer
            }
            return sb.ToString();
        }
        #endregion Methods
    }
}
