/*
 * Carries the arguments for a security unlock: a password string and an isMaster flag.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.SATA.Security
{
	public class SecurityUnlockArgs : SATACommandArgs
	{
		public string password;
		public bool isMaster;
	}
}
