/*
 * Declares an internal class SecurityDisablePassword with no members.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.SATA.Security
{
	class SecurityDisablePassword
	{
	}
}
