/*
 * Empty base for SATA commands; subclasses override the Run and printing methods.
 */
using ObsaTec.AbstractFactory;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.SATA
{
	public class SATACommand : Command
	{
		public SATACommand()
		{
		}
	}
}
