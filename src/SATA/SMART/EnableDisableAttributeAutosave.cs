/*
 * Declares a class whose only member is an empty parameterless constructor, so it holds no state
 * and does nothing.
 */
namespace ObsaTec.SATA.SMART
{
	class EnableDisableAttributeAutosave
	{
		public EnableDisableAttributeAutosave()
		{
		}
	}
}
