/*
 * Declares an internal class SecuritySetPassword with no members.
 */
using ObsaTec.AbstractFactory;

namespace ObsaTec.SATA.Security
{
	class SecuritySetPassword
	{
	}
}
