/*
 * Declares an empty internal class with no members.
 */
namespace ObsaTec.SAS
{
	internal class LogSelect
	{
	}
}
