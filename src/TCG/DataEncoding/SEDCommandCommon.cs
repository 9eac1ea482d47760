using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaTec.TCG.DataEncoding {
	/// <summary>
	/// Holds the method status list that closes a result payload: start list, status byte, two zero
	/// bytes, end list, five bytes in all.
	/// </summary>
	public class MethodStatusList {
		public MethodStatusList() {
			_ConstructList(MethodStatusCode.SUCCESS);
		}
		public MethodStatusList(MethodStatusCode status) {
			StatusCode = status;
			_ConstructList(StatusCode);
		}
		public MethodStatusList(DataSubpacket subpacket) {
			// Both searches run from the end, so the markers of the last list in the payload are
			// taken and any earlier lists are ignored.
			int startListIdx = Array.LastIndexOf(subpacket.Payload, (byte)new StartListToken());
			int endListIdx = Array.LastIndexOf(subpacket.Payload, (byte)new EndListToken());
			// If start index is greater than end index, definitely not here.
			if (endListIdx < startListIdx) {
				throw new ApplicationException("Cannot find TCG Method Status List");
			}
			// If neither found, Status List is not here.
			else if (startListIdx == -1 && endListIdx == -1) {
				RawBytes = new byte[0];
				StatusCode = null;
				return;
			}

			//
			// The status list should always be the last thing in the payload and should be 5 bytes long
			//
			RawBytes = new byte[5];
			// RawBytes stays five bytes long. A span shorter than five leaves zeros at the end,
			// and a longer span makes Array.Copy throw. For example, start 20 and end 24 copy
			// exactly five bytes.
			Array.Copy(subpacket.Payload, startListIdx, RawBytes, 0, endListIdx - startListIdx + 1);

			// The status is read again from the payload: it is the byte right after the last
			// start-list marker.
			StatusCode = ExtractFromSubpacket(subpacket);
		}

		private void _ConstructList(MethodStatusCode status) {
			// For SUCCESS this gives F0 00 00 00 F1.
			byte[] raw = new byte[] { (byte)new StartListToken(), status.Value, 0, 0, (byte)new EndListToken() };
			RawBytes = raw;
		}

		/// <summary>
		/// Returns the status byte that follows the last start-list marker. Throws
		/// ApplicationException when the last end-list marker comes before that marker.
		/// </summary>
		public static MethodStatusCode ExtractFromSubpacket(DataSubpacket subpacket) {
			int start = Array.LastIndexOf(subpacket.Payload, (byte)new StartListToken());
			int end = Array.LastIndexOf(subpacket.Payload, (byte)new EndListToken());
			// If start index is greater than end index, definitely not here.
			if (end < start) {
				throw new ApplicationException("Cannot find TCG Method Status List");
			}

			byte status = subpacket.Payload[start + 1];
			MethodStatusCode code;
			try {
				// An InvalidCastException from this cast is rewrapped with the byte as two hex
				// digits, so a status of 11 reads as 0Bh in the message.
				code = (MethodStatusCode)status;
			} catch (InvalidCastException e) {
				throw new ApplicationException(string.Format("TCG Method Status {0:X2}h not defined!", status), e);
			}

			return code;
		}

		public byte[] RawBytes { get; private set; }
		public MethodStatusCode StatusCode { get; private set; }

		#region CAST Operators

		/// <summary>
		/// Hands out the RawBytes array itself, so changes to the result change this list.
		/// </summary>
		public static implicit operator byte[] (MethodStatusList list) {
			return list.RawBytes;
		}
		#endregion

	}
	/// <summary>
	/// Code returned by by the TPER as a result of an Method call
	/// </summary>
	public sealed class MethodStatusCode : ObsaTec.Types.EnumeratedType<string, byte> {

		private MethodStatusCode(string name, byte value) : base(name, value) {
		}

		#region Declaration of Method Status

		/// <summary>
		/// This value represents a command executed with no errors
		///  - that is, without  error, exception, or failure condition
		/// </summary>
		public static readonly MethodStatusCode SUCCESS = new MethodStatusCode("SUCCESS", 0);

		/// <summary>
		/// Session is not authorized to invoke the method
		/// or command is not privileged in the current session
		/// </summary>
		public static readonly MethodStatusCode NOT_AUTHORIZED = new MethodStatusCode("NOT AUTHORIZED", 1);

		/// <summary>
		/// Command cannot execute because the Security Provider 
		/// is busy processing one or more invocations, 
		/// such as *Secure Erase, *Revert, or *Activate.
		/// </summary>
		public static readonly MethodStatusCode SP_BUSY = new MethodStatusCode("SECURITY PROVIDER BUSY", 3);

		/// <summary>
		/// Command cannot execute because the Security Provider 
		/// has a condition that prevents execution, 
		/// such as an uncorrected failure, 
		/// or because it requires encrypted communication in the current session, 
		/// or because security state is being restored 
		/// (i.e., *Activate method current in progress).
		/// </summary>
		public static readonly MethodStatusCode SP_FAILED = new MethodStatusCode("SECURITY PROVIDER FAILED", 4);

		/// <summary>
		/// Command cannot execute because the Security Provider has been disabled; 
		/// that is, it is not active, and for an initiated Session 
		/// there is no Security Provider Level 0 discovery information available 
		/// and populated as a resulting of activating a Security Provider
		/// </summary>
		public static readonly MethodStatusCode SP_DISABLED = new MethodStatusCode("SECURITY PROVIDER DISABLED", 5);

		/// <summary>
		/// Command cannot execute because the Security Provider is frozen, 
		/// that is, the value of the SP table Frozen column is true.
		/// </summary>
		public static readonly MethodStatusCode SP_FROZEN = new MethodStatusCode("SECURITY PROVIDER FROZEN", 6);

		/// <summary>
		/// The command cannot be executed because a TPer is not able 
		/// to initiate any additional tokens.
		/// </summary>
		public static readonly MethodStatusCode NO_SESSIONS_AVAILABLE = new MethodStatusCode("NO SESSIONS AVAILABLE", 7);

		/// <summary>
		/// The command cannot be executed because a unique value, 
		/// such as a counter or time stamp, cannot be generated for all NULL columns.
		/// </summary>
		public static readonly MethodStatusCode UNIQUENESS_CONFLICT = new MethodStatusCode("UNIQUENESS CONFLICT", 8);

		/// <summary>
		/// The command cannot be executed because 
		/// a command parameter specifies a size or capacity, 
		/// such as a byte or row dimension, *column count, or index, 
		/// that exceeds the TPer resource.  This condition 
		/// is not the result of specifying an illegal value, 
		/// such as a negative or excessively large count, 
		/// but reflects a valid parameter value 
		/// that exceeds implementation capabilities.
		/// </summary>
		public static readonly MethodStatusCode INSUFFICIENT_SPACE = new MethodStatusCode("INSUFFICIENT SPACE", 9);

		/// <summary>
		/// The command cannot execute because there are 
		/// insufficient Object Table rows.
		/// </summary>
		public static readonly MethodStatusCode INSUFFICIENT_ROWS = new MethodStatusCode("INSUFFICIENT ROWS", 10);

		/// <summary>
		/// The command cannot execute because it has an invalid parameter. 
		/// The list of parameters is defined within the token comprising the command, 
		/// and the type to token conversion is described within this table.
		/// </summary>
		public static readonly MethodStatusCode INVALID_PARAMETER = new MethodStatusCode("INVALID PARAMETER", 12);

		/// <summary>
		/// The command cannot be executed because the TPer is constructed 
		/// incorrectly or has failed internally.
		/// </summary>
		public static readonly MethodStatusCode TPER_MALFUNCTION = new MethodStatusCode("TPER MALFUNCTION", 15);

		/// <summary>
		/// The command cannot be executed because a transaction failure has occurred 
		/// due to TPer resources or incorrect tokenization from the host. 
		/// The transaction has been aborted. 
		/// Not an error when associated with StartTransaction.
		/// </summary>
		public static readonly MethodStatusCode TRANSACTION_FAILURE = new MethodStatusCode("TRANSACTION FAILURE", 16);

		/// <summary>
		/// The command cannot be executed because the response exceeds 
		/// the capacity of the response transfer buffer. The TPer MUST NOT 
		/// transmit any response data with this message. 
		/// A valid response has been generated that exceeds internal or 
		/// negotiated buffering capabilities of the TPer.
		/// </summary>
		public static readonly MethodStatusCode RESPONSE_OVERFLOW = new MethodStatusCode("RESPONSE OVERFLOW", 17);

		/// <summary>
		/// This authority is locked and the command cannot be executed. Authenticate and Revert SHALL NOT return this code.
		/// </summary>
		public static readonly MethodStatusCode AUTHORITY_LOCKED_OUT = new MethodStatusCode("AUTHORITY LOCKED OUT", 18);

		#endregion
	}
}
