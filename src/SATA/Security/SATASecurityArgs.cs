/*
 * Carries the arguments for a SATA security command: the security mode and erase parameters.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.SATA.Security
{
	public class SATASecurityArgs : SATACommandArgs
	{
		public SecurityMode securityMode;
		public fenlavan_interlib.INTERLIB_FENLAVAN_ERASE_PARAMETERS eraseParameters;
	}
}
