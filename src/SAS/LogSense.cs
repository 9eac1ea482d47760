/*
 * Issues a SCSI LOG SENSE for one page, subpage and parameter code, translates the response, and
 * prints it. Run sends the command and stores the device, duration and Status. On success it also
 * keeps the raw buffer and a ScsiLogPage built by the device's XML table definition. Errors thrown
 * inside Run are printed right away instead of being stored in Status. PrintResults then writes
 * the duration, the decoded page if there is one, a hex dump sized by the page length field, and a
 * completion line.
 */
using System;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using SatScsi = ObsaTec.SAS;
using Translation = ObsaTec.Translation;

namespace ObsaTec.SAS
{
	public class LogSense
	{
		private LogSenseParameters _parameters;
		private TestDevice _td;
		private LogSenseResults _results;

		public LogSenseResults Results { get { return _results; } }
    private readonly object _thisLock = new object();

		public LogSense(TestDevice testDevice, LogSenseParameters parameters)
		{
			_td = testDevice;
			_parameters = parameters;
		}

		public void PrintHeader()
		{
			_td.ReportWindow.AppendLine();
			_td.ReportWindow.AppendLine("[Log Sense]");
			// Prints the codes as two-digit hex, e.g. page 13 prints as "0Dh".
			_td.ReportWindow.AppendLine(string.Format("Page = {0:X2}h", _parameters.PageCode));
			_td.ReportWindow.AppendLine(string.Format("SubPage = {0:X2}h", _parameters.SubpageCode));
		}

		public void Run()
    {
      lock (_thisLock)
      {
        try
        {
          // get device
          SatScsi.SasDevice sasdev = new SatScsi.SasDevice(_td);
          sasdev.LogSense(_parameters.SavePages, _parameters.PageCode, _parameters.SubpageCode, _parameters.ParameterCode);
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
            try
            {
              Translation.XTable xTable = new Translation.XTable(sasdev.XmlTableDefinition);
              // The lookup key joins the page and subpage in hex, e.g. page 0x0D with subpage 0x00
              // gives "0D00".
              string PageSubpage = _parameters.PageCode.ToString("X2") + _parameters.SubpageCode.ToString("X2");

              //Work-around for CWT version 0.0.0.60
              ScsiLogPage LogPage = new ScsiLogPage();
              // For page 3Eh, subpage 3Eh, translation is skipped and LogPage stays null, so
              // PrintResults prints only the raw hex.
              if (PageSubpage != "3E3E")
              {
                LogPage = xTable.TranslateLogPage(PageSubpage, sasdev.InBuffer, _parameters.PageHandler, sasdev.XmlStructDefinition);
              }
              else
              {
                LogPage = null;
              }

              _results.Device = sasdev;
              _results.Duration = sasdev.CommandDuration;
              _results.Status = 0;
              _results.RawLogPageData = sasdev.InBuffer;
              _results.LogPage = LogPage;
              return;
            }
            catch (Exception e)
            {
              // Translation errors are printed here and the results are not updated, so Status
              // keeps whatever value it held before.
              ExceptionReporter.Print(e, _td, false);
            }
          }
        }
        catch (Exception e)
        {
          ExceptionReporter.Print(e, _td, false);
        }
      }
		}

		public void PrintResults()
		{
			try
			{
				// Because this is an else-if chain, a null Status only sets the error status and
				// does not reach the success output.
				if (_results.Status == null)
					FormMain._MainForm.SetErrStatus("Log Sense failed!");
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

					// The decoded page is printed only when both the page and its header exist.
					if (_results.LogPage != null && _results.LogPage.Header != null)
					{
						_results.Device.ReportWindow.AppendLine(_results.LogPage.ToString());
					}

					// output the raw response data
					int Length = System.Convert.ToInt32(_results.RawLogPageData[2] << 8 | _results.RawLogPageData[3]) + 4; // the total bytes in response buffer
					// Bytes 2–3 are the big-endian page length and 4 header bytes are added, e.g.
					// 0x01,0x20 gives 292 bytes.
					HexBufferString hex = new HexBufferString(_results.RawLogPageData, Length);
					_results.Device.ReportWindow.AppendLine(hex.ToString());

					_results.Device.ReportWindow.AppendLine("---Log Sense Complete!---");

					FormMain._FormDevices.UpdateDevice(_results.Device);
				}
			}
			catch (Exception ex)
			{
				ExceptionReporter.Print(ex, _td, false);
			}
		}

	  #region Static Methods

	  /// <summary>
	  /// Unlike Run, this passes an empty page handler and the struct's XML source, and it does not
	  /// skip page 3E3E.
	  /// </summary>
	  internal static string Decode(byte[] data, int pageCode, int subPageCode, Translation.XStruct xStruct,
	    Translation.XTable xTable)
	  {
	    string PageSubpage = pageCode.ToString("X2") + subPageCode.ToString("X2");
	    ScsiLogPage LogPage = xTable.TranslateLogPage(PageSubpage, data, "", xStruct.XmlSource);
	    return LogPage.ToString();
	  }

	  #endregion
	}
}
