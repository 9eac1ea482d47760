/*
 * Runs a SCSI drive self-test through SEND DIAGNOSTIC, polls the drive until the test ends, and
 * reports the outcome. PrintHeader writes the mode and starts a "Running" line. Run sends the
 * command and, if the drive accepts it, polls once a second with TEST UNIT READY and REQUEST
 * SENSE, adding "...N%" to that line. Run stores the duration and a Status in the results object:
 * sense data, an exception, or 0 for success. PrintResults then picks its output by the runtime
 * type of that Status. The lock is static, so only one self-test runs at a time across all
 * instances.
 */
using System;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.CustomClasses;

namespace ObsaTec.SAS
{
  public class DriveSelfTest
  {
    private TestDevice _td;
    private SelfTestCode _dstType;

    public DriveSelfTestResults Results
    {
      get { return _results; }
    }

    /// <summary>
    /// Static, so every DriveSelfTest instance shares it and Run calls on different devices wait
    /// for each other.
    /// </summary>
    private static readonly object _thisLock = new object();

    private DriveSelfTestResults _results = new DriveSelfTestResults();

    public DriveSelfTest(TestDevice testDevice, SelfTestCode dstType)
    {
      // The device is also stored in the results because PrintResults writes its success output
      // through _results.Device.
      _td = _results.Device = testDevice;
      _dstType = dstType;
    }

    public void PrintHeader()
    {
      _td.ReportWindow.AppendLine("[SCSI Drive Self Test]");
      // Writes the mode as a binary value padded to at least three digits, e.g. a value of 2
      // prints as "Mode=010b".
      _td.ReportWindow.AppendLine(string.Format("Mode={0}b ({1})",
        Convert.ToString((byte)_dstType, 2).PadLeft(3, '0'),
        _dstType));
      // AppendText adds no line break, so the progress percentages that follow stay on this same
      // line.
      _td.ReportWindow.AppendText("Running");
    }

    public void Run()
    {
      lock (_thisLock)
      {
        try
        {
          SasDevice sasdev = new SasDevice(_td);
          int SFTEN = (byte)_dstType;
          int DEVOFFL = 0;
          int UNITOFFL = 0;
          // UNITOFFL is set to 1 only when the part's NAND type text contains "24nm".
          if (_td.PartNumber.NAND_Type.Contains("24nm")) { UNITOFFL = 1; }
          int SELF_TEST_CODE = 0;
          int PF = 0;
          byte[] ParameterList = new byte[] { };

          // Timing starts before the command, so the wall-clock duration covers the command and
          // all of the polling.
          DateTime startTime = DateTime.Now;

          sasdev.SendDiagnostic(SFTEN, DEVOFFL, UNITOFFL, SELF_TEST_CODE, PF, ParameterList);
          // This is only the command's own duration; it is replaced by the wall-clock time once
          // polling finishes.
          _results.Duration = sasdev.CommandDuration;
          SenseData status = new SenseData(sasdev.StatusBuffer);
          // If the drive rejects the command, Run returns without polling; the finally block still
          // removes the progress indicator.
          if (status.HasError)
          {
            _results.Status = status;
            return;
          }
          else
          {
            bool complete = false;
            int retProgress = 0;
            _PrintProgress(retProgress);
            _td.ReportWindow.updateProgress("DriveSelfTest", 0.ToString());

            int pollDelay = 1000; // in milliseconds
            while (!complete)
            {
              System.Threading.Thread.Sleep(pollDelay);
              // Progress is read from the buffer that REQUEST SENSE fills (InBuffer), not from the
              // command status buffer.
              sasdev.TestUnitReady();
              sasdev.RequestSense();
              status = new SenseData(sasdev.InBuffer);

              if (status.HasError)
              {
                // Sense key 02h, ASC 04h, ASCQ 09h means the logical unit is not ready because a
                // self-test is in progress. Only that status keeps the loop running; a clear status
                // or any other error ends it.
                if (status.SK == "02" && status.ASC == "04" && status.ASCQ == "09")
                {
                  //DST in Progress
                  int progress = status.GetProgress();
                  // Output is added only when the percentage changes, so polls that return the
                  // same value add no text.
                  if (progress != retProgress)
                  {
                    retProgress = progress;
                    _PrintProgress(retProgress);
                    _td.ReportWindow.updateProgress("DriveSelfTest", retProgress.ToString());
                  }
                }
                else
                {
                  complete = true;
                }
              }
              else
              {
                // Process completed successfully
                complete = true;
              }
            }
            // 100% is printed however the loop ended, including when it ended on an error.
            _PrintProgress(100);
            _td.ReportWindow.updateProgress("DriveSelfTest", 100.ToString());

            DateTime endTime = DateTime.Now;
            TimeSpan runTime = (endTime - startTime);
            double totalSeconds = runTime.TotalSeconds;

            // The result of this extra TEST UNIT READY is not checked; the status tested below
            // comes from the last poll.
            sasdev.TestUnitReady();

            if (status.HasError)
            {
              // An error that ended the polling is stored together with the wall-clock duration.
              _results.Duration = totalSeconds;
              _results.Status = status;
              return;
            }

            _results.Duration = totalSeconds;
            // 0 is neither an exception nor sense data, so PrintResults takes its success branch
            // for it.
            _results.Status = 0;
            return;
          }
        }
        catch (Exception e)
        {
          // Exceptions are stored rather than rethrown, and PrintResults reports them later.
          _results.Status = e;
          return;
        }
        finally
        {
          // Runs on every exit, including the early return after a rejected command.
          _td.ReportWindow.removeProgress("DriveSelfTest");
        }
      }
    }



    /// <summary>
    /// Formats the percentage as "...N%" (e.g. 42 becomes "...42%") and appends it through
    /// SafeInvoke.
    /// </summary>
    private void _PrintProgress(int percentComplete)
    {
      string update = string.Format("...{0}%", percentComplete);
      _td.ReportWindow.SafeInvoke(d =>
      {
        d.AppendText(update);
      });
    }   

    public void PrintResults()
    {
      try
      {
        if (_results.Status == null)
          FormMain._MainForm.SetErrStatus("Self-Test failed!");
        if (_results.Status is Exception)
          ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
        else if (_results.Status is SenseData)
          _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
        else if (_results.Status is ObsaTec.SATA.AtaError)
          _td.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
        else
        {
          // This is the success branch, reached when Status is not an exception, sense data or an
          // ATA error.
          _results.Device.ReportWindow.AppendLine();
          _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
          _results.Device.ReportWindow.AppendLine("---Self-Test Complete!---");
          _results.Device.ReportWindow.AppendLine();
          if (Properties.Settings.Default.PlaySounds)
            System.Media.SystemSounds.Exclamation.Play();
        }
      }
      catch (Exception ex)
      {
        ExceptionReporter.Print(ex, _td, false);
      }
    }
  }


  /// <summary>
  /// Declares no members of its own; Device, Duration and Status are used from
  /// GenericCommandResults.
  /// </summary>
  public class DriveSelfTestResults : GenericCommandResults
  {
  }
}
