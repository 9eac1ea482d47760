/*
 * Base for commands: holds the operation code and makes each subclass produce its bytes through
 * GetBytes.
 */
using System.Collections.Generic;

namespace ObsaTec.Types
{
	public abstract class ACommand
	{
		#region Properties

		public byte OpCode { get; set; }

		#endregion

		#region Types--

		public static Dictionary<string, int> Types;

		#endregion

		#region Abstract Methods

		public abstract byte[] GetBytes();

		#endregion

	}
}
