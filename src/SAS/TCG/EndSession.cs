#define TRACE
#if TRACE
using System;
using System.Text;
using ObsaTec.Helpers;
using ObsaTec.ExceptionHandlers;
using ObsaTec.TCG;
using ObsaTec.TCG.DataEncoding;
using ObsaTec.CustomClasses;

namespace ObsaTec.SAS.TCG
{
    public class DoEndSession
    {
        private readonly object _thisLock = new object();
        private SasDevice _sd;
        private EndSessionResults _results = new EndSessionResults();

        public EndSessionResults Results { get { return _results; } }

        public DoEndSession(SasDevice sasDevice)
        {
            _sd = sasDevice;
        }

        public void PrintHeader()
        {
            _sd.ReportWindow.AppendLine();
            _sd.ReportWindow.AppendLine("[End Session]");
        }

        /// <summary>
        /// http://www.trustedcomputinggroup.org/files/static_page_files/4314F669-1D09-3519-ADBB-264B5283FB6F/TCG Storage SIIS (specification) 1.1_rc3.pdf
        /// </summary>
        public void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    _results.Device = _sd;

                    EndSession esCmd = new EndSession(_sd.TCGState.ComID, _sd.TCGState.HSN, _sd.TCGState.TSN);
                    byte[] commandData = esCmd.Pack(512);

                    SecurityProtocolOut spOut = new SecurityProtocolOut(
                        SecurityProtocol.SECURITY_PROTOCOL_TCG01,
                        _sd.TCGState.ComID,
                        true,
                        (uint)commandData.Length);

                    byte[] spCdb = spOut.GetBytes();

                    _sd.ExecuteCDB(spCdb, commandData, 0);

                    _results.Duration = _sd.CommandDuration;

                    SenseData sd = new SenseData(_sd.StatusBuffer);
                    if (sd.HasError)
                    {
                        // Some drives return status = 2, key = 4, asc = 0x44, ascq = 0, fru = 0x11 (0x11 not in command spec)
                        // while TCG commands still succeed, so this error is ignored.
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

                    _results.EndSessionResponse = new ComPacket(_sd.InBuffer);

                    if (_results.IsSessionEnded)
                        _sd.TCGState.HasOpenSession = false;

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
                    FormMain._MainForm.SetErrStatus("End Session failed!");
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

                    MethodStatusCode tokens = _results.EndSessionResponse.Packet.Subpacket.MethodStatusList.StatusCode;

                    if (tokens != null)
                    {
                        if (tokens == MethodStatusCode.SUCCESS)
                        {
                            _sd.ReportWindow.AppendText(string.Format("Status = {0}{1}", tokens.Name, Environment.NewLine), System.Drawing.FontStyle.Bold, System.Drawing.Color.Green);
                        }
                        else
                        {
                            _sd.ReportWindow.AppendText(string.Format("Status = {0}{1}", tokens.Name, Environment.NewLine), System.Drawing.FontStyle.Bold, System.Drawing.Color.Red);
                        }
                    }
                    _results.Device.ReportWindow.AppendLine("---End Session Complete!---");
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                }

            }
            catch (Exception e)
            {
                ExceptionReporter.Print(e, _sd);
            }
        }
    }

    public class EndSessionResults : GenericCommandResults
    {

        public ComPacket EndSessionResponse { get; set; }

        public bool IsSessionEnded
        {
            get
            {
                byte first = ((DataSubpacket)EndSessionResponse.Packet.Subpacket).Payload[0];
                if (first == ((byte)0xFA))
                    return true;
                else
                    return false;
            }
        }

        public EndSessionResults()
        {

        }

    }
}
#endif
