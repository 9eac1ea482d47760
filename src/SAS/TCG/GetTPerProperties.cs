#define TRACE
#if TRACE
using System;
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.ExceptionHandlers;
using ObsaTec.TCG;
using ObsaTec.TCG.DataEncoding;
using System.Security.Cryptography;
using ObsaTec.CustomClasses;

namespace ObsaTec.SAS.TCG
{
    public class GetTPerProperties
    {

        private readonly object _thisLock = new object();
        private SasDevice _sd;
        private GetTPerPropertiesResults _results = new GetTPerPropertiesResults();

        public GetTPerPropertiesResults Results { get { return _results; } }

        public GetTPerProperties(SasDevice sasDevice)
        {
            _sd = sasDevice;
        }

        public void PrintHeader()
        {
            _sd.ReportWindow.AppendLine();
            _sd.ReportWindow.AppendLine("[TPer Properties]");
        }


        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    _results.Device = _sd;

                    byte[] cmdData;

                    cmdData = new TPerProperties(_sd.TCGState.ComID).Pack(512);

                    SecurityProtocolOut spOut = new SecurityProtocolOut(
                        SecurityProtocol.SECURITY_PROTOCOL_TCG01,
                        _sd.TCGState.ComID,
                        true,
                        (uint)cmdData.Length);
                                
                    byte[] spCdb = spOut.GetBytes();
                    
                    _sd.ExecuteCDB(spCdb, cmdData, 0);


                    SenseData sd = new SenseData(_sd.StatusBuffer);
                    if (sd.HasError)
                    {
                        if (sd.SK == "04" && sd.ASC == "44" && sd.ASCQ == "00" && sd.FRU == "11")
                        {
                            // known non-fatal error, ignored
                        }
                        else
                        {
                            _results.Status = sd;
                            return;
                        }
                    }

                    SecurityProtocolIn spIn = new SecurityProtocolIn(
                        SecurityProtocol.SECURITY_PROTOCOL_TCG01,
                        _sd.TCGState.ComID,
                        true,
                        512);

                    byte[] cdb = spIn.GetBytes();

                    _sd.ExecuteCDB(cdb, new byte[0], (int)spIn.AllocationLength);                    


                    _results.Duration = _sd.CommandDuration;


                    sd = new SenseData(_sd.StatusBuffer);
                    if (sd.HasError)
                    {
                        _results.Status = sd;
                        return;
                    }
                  
                    _results.ReturnData = new TPerPropertiesResponse(_sd.InBuffer);

                    // Success. Return 0 for the status.
                    _results.Status = 0;
                }
                catch (Exception ex)
                {
                    _results.Status = ex;
                }
            }
        }

        public void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("GetTPerProperties failed!");
                }

                if (_results.Status is Exception)
                {
                    ExceptionReporter.Print((Exception)_results.Status, _results.Device);
                }
                else if (_results.Status is SenseData)
                {
                    _sd.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else if (_results.Status is ObsaTec.SATA.AtaError)
                {
                    _sd.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
                }
                else
                {
                    _sd.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _sd.ReportWindow.AppendLine();

                    if (_results.ReturnData != null)
                        _sd.ReportWindow.AppendLine(_results.ReturnData.ToString());

                    MethodStatusCode tokens = _results.ReturnData.Packet.Subpacket.MethodStatusList.StatusCode;

                    if (tokens == MethodStatusCode.SUCCESS)
                    {
                        _sd.ReportWindow.AppendText(string.Format("Status = {0}{1}", tokens.Name, Environment.NewLine), System.Drawing.FontStyle.Bold, System.Drawing.Color.Green);
                    }
                    else
                    {
                        _sd.ReportWindow.AppendText(string.Format("Status = {0}{1}", tokens.Name, Environment.NewLine), System.Drawing.FontStyle.Bold, System.Drawing.Color.Red);
                    }

                    _results.Device.ReportWindow.AppendLine("---GetTPerProperties Complete!---");
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                }

            }
            catch (Exception e)
            {
                ExceptionReporter.Print(e, _sd);
            }
        }
    }


    public class GetTPerPropertiesResults : GenericCommandResults
    {
        public GetTPerPropertiesResults()
        {
        }

        public TPerPropertiesResponse ReturnData { get; set; }
    }
}
#endif
