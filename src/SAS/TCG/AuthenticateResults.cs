namespace ObsaTec.SAS.TCG
{
	using System;
	using ObsaTec.CustomClasses;
	using ObsaTec.TCG;
	using ObsaTec.TCG.DataEncoding;

	/// <summary>
	/// @brief Results from a <see cref="DoAuthenticate"/> call.
	/// </summary>
	public class AuthenticateResults : GenericCommandResults
	{
		/// <summary>
		/// This is assigned only through AuthenticateResponse, so IsAuthenticated always reflects
		/// the last packet stored.
		/// </summary>
		private ComPacket _response;

		/// <summary>
		/// @brief Set <see cref="IsAuthenticated"/> based on the AUTHENTICATE STATUS response.
		/// </summary>
		public ComPacket AuthenticateResponse
		{
			get { return _response; }
			set{
				_response = value;
				// Parsing runs on assignment. A malformed packet throws here, inside the caller's
				// Run, and becomes that command's Status.
				_ParseStatus();
			}
		}

		/// <summary>
		/// @brief True/False value for response "AsAuthority".
		/// </summary>
		public bool IsAuthenticated { get; private set; }

		/// <summary>
		/// Initializes a new instance of the AuthenticateResults class.
		/// </summary>
		public AuthenticateResults()
		{
		}

		private void _ParseStatus()
		{
			// The cast assumes the reply's subpacket is a DataSubpacket; any other type throws
			// InvalidCastException.
			var startList = ((DataSubpacket)_response.Packet.Subpacket).Payload;
			var startListIndex = Array.FindIndex(startList, _StartOfList);

			var endListIndex = Array.FindIndex(startList, startListIndex + 1, _EndOfList);

			// "0" = Byte Length Value
			// "1" = Result as boolean (true/false)
			var resultValueIndex = startListIndex + 1;
			// This reads the byte after the first StartList token. Example: a token at index 3
			// reads index 4, and Convert.ToBoolean gives true for any non-zero byte.
			var resultValue = startList[resultValueIndex];

			// No list, or an empty list (a failed method), counts as not authenticated.
			IsAuthenticated = startListIndex >= 0 && resultValueIndex != endListIndex && Convert.ToBoolean(resultValue);
		}

		/// <summary>
		/// Helper method to check for a starting list character
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		private static bool _StartOfList(byte b)
		{
			if (b == new StartListToken())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Helper method to check for an ending list character
		/// </summary>
		/// <param name="b"></param>
		/// <returns></returns>
		private static bool _EndOfList(byte b)
		{
			if (b == new EndListToken())
			{
				return true;
			}
			return false;
		}
	}
}
