/*
 * Sends the ATA command F3h with every other register zero and no data transfer, for the device
 * given at construction. Run writes an error status to the report window and passes any exception
 * to the exception reporter; it stores no result, so callers cannot read the outcome. The lock is
 * per instance, so it serialises only calls on the same object.
 */
using System;
using ObsaTec.AbstractFactory;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;

namespace ObsaTec.SATA.Security
{
	public class SecurityErasePrepare
	{
		private TestDevice _td;
		private readonly object _thisLock = new object();

		public SecurityErasePrepare( TestDevice testDevice )
		{
			_td = testDevice;
		}


		public void Run()
		{
			lock( _thisLock )
			{
				try
				{
					SataDevice device = new SataDevice( _td );
					// Standard command code = 0xF3
					ushort lbaHigh = 0;     // Reserved
					ushort lbaMiddle = 0;   // Reserved
					ushort lbaLow = 0;      // Reserved
					ushort count = 0;       // Reserved
					ushort feature = 0;     // Reserved
					byte device_reg = 0;    // Reserved
					byte command = 0xF3;    // "Security Erase Prepare" command
					var cr = new CommandRegisters( lbaHigh, lbaMiddle, lbaLow, count, feature, device_reg, command );
					device.ExecuteATA( cr, new byte[0], 0 );

					var cdbStatus = new AtaError( device.StatusBuffer );
					if ( cdbStatus.HasError )
					{
						_td.ReportWindow.AppendDeviceError( cdbStatus );
					}
				}
				catch ( Exception ex )
				{
					ExceptionReporter.Print( ex, _td, false );
				}
			}
		}
	}
}
