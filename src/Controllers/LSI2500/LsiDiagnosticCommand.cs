/*
 * Base for LSI diagnostics run through SMART logs. It holds the test device, the parameter block
 * and the results, and subclasses provide the header and result printing. The default Run writes
 * the command sector to log E0h, reads one sector of E0h for status, and then reads
 * DataTransferSectorCount sectors of E1h, checking the ATA status after each step. It records
 * Status 0 and RawData on success, or the AtaError or exception that stopped it.
 */
using System;
using System.Linq;
using ObsaTec.CustomClasses;
using ObsaTec.SATA;

namespace ObsaTec.Controllers.LSI2500
{
    /// <summary>
    /// Lsi Diagnostic command base-class
    /// </summary>
    public abstract class LsiDiagnosticCommand
    {
        protected TestDevice _td;
        protected string[] _functionCodes;
        protected LsiDiagnosticReturnData _results;
        protected LsiDiagnosticParameterBlock _pb;
        /// <summary>
        /// This is static, so every command instance and subclass shares one lock. A command's E0h
        /// write and its following reads therefore cannot interleave with another Run in a
        /// different thread.
        /// </summary>
        protected static readonly object _thisLock = new object();

        public TestDevice Device { get { return _td; } set { _td = value; } }
        public string[] FunctionCodes { get { return _functionCodes; } }
        public LsiDiagnosticReturnData Results { get { return _results; } }
        public LsiDiagnosticParameterBlock ParameterBlock { get { return _pb; } set { _pb = value; } }

        /// <summary>
        /// _results stays null here. Each subclass constructor assigns it, because Run and the
        /// Results property depend on it.
        /// </summary>
        public LsiDiagnosticCommand(TestDevice testDevice, LsiDiagnosticParameterBlock parameters)
        {
            _td = testDevice;
            _pb = parameters;
        }
        public abstract void PrintHeader();
        public abstract void PrintResults();

        public virtual void Run()
        {
            lock(_thisLock)
            {
                try
                {
                    // Device is set before any device I/O so that the exception path still has a
                    // device for reporting.
                    _results.Device = _td;
                    SataDevice sataDev = new SataDevice(Device);

                    // Write Log to [224]h, 0 (Memory based)
                    sataDev.SMART_WriteLog(0xE0, _pb.CommandSectorCount, _pb.GetCommandBytes());
                    SATA.AtaError error = new SATA.AtaError(sataDev.StatusBuffer);
                    // On a failure, the failing command's duration and its AtaError become the
                    // result, and the remaining log commands are skipped.
                    if (error.HasError)
                    {
                        _results.Duration = _td.CommandDuration;
                        _results.Status = error;
                        return;
                    }

                    // Read Log from [224]h, 0 to get status.
                    sataDev.SMART_ReadLog(0xE0, 1);
                    error = new SATA.AtaError(sataDev.StatusBuffer);
                    if (error.HasError)
                    {
                        _results.Duration = _td.CommandDuration;
                        _results.Status = error;
                        return;
                    }

                    // Read Log from [225]h.
                    sataDev.SMART_ReadLog(0xE1, _pb.DataTransferSectorCount);
                    error = new SATA.AtaError(sataDev.StatusBuffer);
                    if (error.HasError)
                    {
                        _results.Duration = _td.CommandDuration;
                        _results.Status = error;
                        return;
                    }

                    // The boxed integer 0 marks success. PrintResults treats any status that is
                    // not an exception, sense data or ATA error as completion.
                    _results.Duration = _td.CommandDuration;
                    _results.Status = 0;
                    _results.RawData = _td.InBuffer;
                }
                catch (Exception ex)
                {
                    _results.Status = ex;
                }
            }
        }
    }
}
