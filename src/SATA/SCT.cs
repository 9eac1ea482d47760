/*
 * Names the SCT log addresses: E0h command and status, E1h data transfer.
 */
using ObsaTec.AbstractFactory;
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.SATA
{
	public class SCT
	{
		public enum LogAddress : byte
		{
			SCTCommandAndStatus = 0xE0,
			SCTDataTransfer = 0xE1
		}
	}
}
