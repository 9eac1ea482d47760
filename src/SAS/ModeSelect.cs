/*
 * Sends a SCSI MODE SELECT and reports the result. PrintHeader writes the page, subpage and save
 * flag. Run passes only the page-format flag, the save flag and the parameter mask to the device,
 * and stores the device, the duration and a Status that is sense data or 0 for success. Exceptions
 * in Run are printed right away rather than stored. PrintResults reports a failure, or writes the
 * duration and a completion line and refreshes the device list entry.
 */
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using System;

namespace ObsaTec.SAS
{
  public class ModeSelect
  {
		public ModeSelectParameters _parameters;
    private TestDevice _td;
    private ModeSelectResults _results;

    public ModeSelectResults Results { get { return _results; } }
    /// <summary>
    /// Per-instance lock, so it only serializes Run calls on the same object.
    /// </summary>
    private readonly object _thisLock = new object();

    public ModeSelect(TestDevice testDevice, ModeSelectParameters parameters)
    {
      _td = testDevice;
      _parameters = parameters;
    }

    public void PrintHeader()
    {
      _td.ReportWindow.AppendLine();
      _td.ReportWindow.AppendLine("[Mode Select]");
      _td.ReportWindow.AppendLine(string.Format("Page = {0:X2}h", _parameters.PageCode));
      _td.ReportWindow.AppendLine(string.Format("SubPage = {0:X2}h", _parameters.SubpageCode));
      // Prints the boolean save flag as True or False.
      _td.ReportWindow.AppendLine(string.Format("Save Pages to Non-Volatile Memory = {0}", _parameters.SavePages));
	}

    public void Run()
		{
			lock (_thisLock)
			{
				try
				{
					ObsaTec.SAS.SasDevice sasdev = new ObsaTec.SAS.SasDevice(_td);
					sasdev.ModeSelect(_parameters.PageFormat, _parameters.SavePages, _parameters.ParameterMask);
					SenseData status = new SenseData(sasdev.StatusBuffer);

					if (status.HasError)
					{
						_results.Device = sasdev;
						_results.Duration = sasdev.CommandDuration;
						_results.Status = status;
						return;
					}
					else
					{
						_results.Device = sasdev;
			  		_results.Duration = sasdev.CommandDuration;
			  		// 0 marks success and leads PrintResults to its completion branch.
			  		_results.Status = 0;
						return;
					}
				}
				catch (Exception e)
				{
          // Status is not set here, so PrintResults sees whatever value it held before.
          ExceptionReporter.Print(e, _td, false);
          return;
        }
			}
		}

    public void PrintResults()
    {
      try
      {
        // Because this is an else-if chain, a null Status only sets the error status and prints no
        // completion output.
        if (_results.Status == null)
          FormMain._MainForm.SetErrStatus("Mode Select failed!");
        else if (_results.Status is Exception)
          ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
        else if (_results.Status is SenseData)
          _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
        else if (_results.Status is ObsaTec.SATA.AtaError)
          _td.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
        else
        {
          _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
          _results.Device.ReportWindow.AppendLine();

          _results.Device.ReportWindow.AppendLine("---Mode Select Complete!---");

          FormMain._FormDevices.UpdateDevice(_results.Device);
        }
      }
      catch (Exception ex)
      {
        ExceptionReporter.Print(ex, _td, false);
      }
    }

  }
}
