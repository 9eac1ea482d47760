/*
 * Issues a SCSI INQUIRY for standard data or a vital product data page, then prints both the
 * decoded and the raw response. Run sends the command and stores the device, duration and Status
 * in the results. On success, Run also keeps the raw buffer and tries to decode it into a
 * ScsiInquiryPage using the device's XML struct and table definitions. PrintResults reads those
 * results and writes the duration, the decoded table, a hex dump sized from the response's own
 * length field, and a completion line. The lock belongs to each instance, so it only orders calls
 * made on the same object.
 */
using System;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using SatScsi = ObsaTec.SAS;

namespace ObsaTec.SAS
{
  public class Inquiry
  {
    private bool _evpd;
    private int _pc;
    private TestDevice _td;
    private InquiryResults _results;

    public bool EnableVitalProductData { get { return _evpd; } }
    public int InquiryPageCode { get { return _pc; } }
    public InquiryResults Results { get { return _results; } }

    /// <summary>
    /// Per-instance lock: two Inquiry objects can run at the same time.
    /// </summary>
    private readonly object _thisLock = new object();

    public Inquiry(TestDevice testDevice, bool enableVitalProductData = false, int pageCode = 0)
    {
      _td = testDevice;
      _evpd = enableVitalProductData;
      _pc = pageCode;
    }

    public void PrintHeader()
    {
      string header = string.Empty;
      
      if (_evpd)
        header = "[Inquiry VPD]";
      else
        header = "[Inquiry]";

      _td.ReportWindow.AppendLine();
      _td.ReportWindow.SafeInvoke(d => d.AppendLine(header));
    }

    public void Run()
    {
      lock (_thisLock)
      {
        try
        {
          // get device
          SatScsi.SasDevice sasdev = new SatScsi.SasDevice(_td);
          // Sends INQUIRY with the EVPD flag and page code given to the constructor.
          sasdev.Inquiry(_evpd, _pc);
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
            // 0 marks success; PrintResults falls through to its output branch for any Status that
            // is not null, an exception or a device error.
            _results.Status = 0;
            // The raw buffer is kept so PrintResults can dump it in hex even when decoding fails.
            _results.RawData = sasdev.InBuffer;

            try
            {
              // Translate the raw bytes into regular
              // English text...
              ScsiInquiryPage ip;
              Translation.XStruct struc = new Translation.XStruct(sasdev.XmlStructDefinition);
              Translation.XTable tabl = new Translation.XTable(sasdev.XmlTableDefinition);
              
              // Both branches pass !_evpd as the standard flag, so the standard layout is used
              // only when EVPD is off.
              if (_evpd)
                ip = new ScsiInquiryPage(sasdev.InBuffer, !_evpd, tabl, struc);
              else
                ip = new ScsiInquiryPage(sasdev.InBuffer, !_evpd, tabl, struc);

              _results.InquiryPage = ip;
              return;
            }
            catch(Exception ex)
            {
              // This is the message LINQ gives when First finds no matching element; it is not
              // reported, so a page without a definition just produces no decoded output.
              if (!ex.Message.Equals("Sequence contains no matching element"))
              {
                ExceptionReporter.Print(ex, sasdev, false);
              }
              // With a null page, PrintResults skips the decoded section but still prints the raw
              // hex.
              _results.InquiryPage = null;
              return;
            }
          }
        }
        catch (Exception e)
        {
          _results.Status = e;
          return;
        }
      }
    }

    #region Utility Methods

    /// <summary>
    /// Decodes a stored buffer without a device, using the same ScsiInquiryPage path that Run uses.
    /// </summary>
    public static string Decode(byte[] inqData, bool vpd, int pageCode, Translation.XStruct scsiStruct, Translation.XTable scsiTable)
    {
      ScsiInquiryPage ip = new ScsiInquiryPage(inqData, !vpd, scsiTable, scsiStruct);
      return ip.ToString();
    }

    #endregion


    public void PrintResults()
    {
      try
      {
        if (_results.Status == null)
          FormMain._MainForm.SetErrStatus("Inquiry failed!");
        if (_results.Status is Exception)
          ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
        else if (_results.Status is SenseData)
          _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
        else if (_results.Status is ObsaTec.SATA.AtaError)
          _td.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
        else
        {
          _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine(Outputs.CommandDurationMessage(_results.Duration)));
          _results.Device.ReportWindow.SafeInvoke(d => d.AppendLine());

          // output the decoded response data
          if (_results.InquiryPage != null)
            _results.Device.ReportWindow.AppendLine(_results.InquiryPage.ToString());

          // output the raw response data
          int raw_bytes = System.Convert.ToInt32(_results.RawData[4]) + 5;
          // Standard data: byte 4 is the additional length, so the total is byte 4 + 5 (0x1F gives
          // 36). VPD: bytes 2–3 are a big-endian page length plus a 4-byte header (0x00,0x3C gives
          // 64).
          if (_evpd)
          {
            raw_bytes = (_results.RawData[2] << 8) + _results.RawData[3] + 4;
          }
          HexBufferString hex = new HexBufferString(_results.RawData, raw_bytes);
          _results.Device.ReportWindow.AppendLine(hex.ToString());

          _results.Device.ReportWindow.AppendLine("---Inquiry Complete!---");

          // Refreshes the device entry in the device list after a successful inquiry.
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
