using System.Collections.Generic;
using System.Text;
using ObsaTec.Types;

namespace ObsaTec.SAS
{
	public abstract class Cdb : ACommand
	{
		#region Properties--

		public byte Control { get; set; }

		#endregion

		#region Types--

		/// <summary>
		/// Maps a display name to the CDB length in bytes.
		/// </summary>
		public static Dictionary<string, int> Types = new Dictionary<string, int>
		{
			{"6-byte CDB", 6},
			{"10-byte CDB", 10},
			{"12-byte CDB", 12},
			{"16-byte CDB", 16},
			{"Variable-Length CDB", 32}
		};

		#endregion

		public override string ToString()
		{
			// The output looks like "A2/01/00/...". An empty byte array would make Remove throw.
			byte[] cdb = this.GetBytes();
			string output = string.Empty;
			for (int i = 0; i < cdb.Length; i++)
			{
				output += (cdb[i].ToString("X2") + "/");
			}
			output = output.Remove(output.Length - 1, 1);
			return output;
		}

		/// <summary>
		/// Returns the length of the command, in bytes.
		/// </summary>
		/// <returns>Integer representing the length of command, in bytes.</returns>
		public int GetLength()
		{
			// The bytes are rebuilt on each call.
			return this.GetBytes().Length;
		}
	}
}
