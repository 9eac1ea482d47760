/*
 * Carries the arguments for a SATA sanitize command: overwrite parameter list and action.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.SATA
{
	public class SATASanitizeArgs : CommandArgs
	{
		public ObsaTec.Types.SanitizeOverwriteParameterList parameterList;
		public ObsaTec.Types.SanitizeAction sanitizeAction;
	}
}
