/*
 * Erases, extracts or seeks panic logs through the SMART log interface. Run writes the encoded
 * PanicDumpParameterBlock to log E0h, reads one sector of E0h back, and then reads E1h, stopping
 * at the first ATA error and keeping that error as the status. For Extract, it keeps reading E1h
 * until the collected bytes reach the DataSize in the first block's PanicDumpHeader, then saves
 * them to a binary file under the report path and records the file name for that slot. PrintHeader
 * and PrintResults format the output by function code, and PrintResults depends on the Status,
 * RawData and file names that Run leaves behind. Run holds the base class's static lock for the
 * whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ObsaTec.AppLogging;
using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using ObsaTec.SAS;
using ObsaTec.SATA;

namespace ObsaTec.Controllers.LSI2500.Diagnostics
{
    public class PanicDumpExtractUser : LsiDiagnosticCommand
    {
        /// <summary>
        /// Valid slot numbers are 0 to 3, because _panicLogFiles is indexed by SlotNumber.
        /// </summary>
        public const int MAXIMUM_PANIC_SLOTS = 4;

        /// <summary>
        /// This may be null. In that case the first successful Extract creates one from the device
        /// serial number and keeps it for later extracts by this instance.
        /// </summary>
        private DiagnosticReportFile _diag;
        /// <summary>
        /// Only Extract fills this, at the index of the slot it saved. PrintResults reads the same
        /// index to build the folder link.
        /// </summary>
        private string[] _panicLogFiles = new string[MAXIMUM_PANIC_SLOTS];

        public PanicDumpExtractUser(TestDevice testDevice, PanicDumpParameterBlock parameters)
            : base(testDevice, parameters)
        {
            // Exposed through FunctionCodes as the names of the PanicDumpFunctionCode values.
            _functionCodes = Enum.GetNames(typeof(PanicDumpFunctionCode));
            // Run fills only Device, Duration, Status and RawData here. The header fields stay
            // unparsed on this object.
            _results = new PanicDumpHeader();
        }
        /// <summary>
        /// Passing an existing report file makes Extract save the binary into that file's
        /// ReportPath instead of creating a new one.
        /// </summary>
        public PanicDumpExtractUser(TestDevice testDevice, PanicDumpParameterBlock parameters, DiagnosticReportFile diagFile)
            : base(testDevice, parameters)
        {
            _functionCodes = Enum.GetNames(typeof(PanicDumpFunctionCode));
            _results = new PanicDumpHeader();
            _diag = diagFile;
        }

        /// <summary>
        /// This command can release the processor to run a diagnostic test, 
        /// extract or erase a panic log, or count the number of panic logs stored in flash.
        /// The format of the returned block of data depends on the code that is written to the command parameter block.
        /// </summary>
        public override void PrintHeader()
        {
            StringBuilder sb = new StringBuilder();
            PanicDumpParameterBlock pb = (PanicDumpParameterBlock)_pb;
            // Any function code other than these three leaves sb empty, so nothing is printed.
            switch (pb.FunctionCode)
            {
                case PanicDumpFunctionCode.Erase:
                    {
                        sb.AppendLine("[PANIC LOG ERASE]");
                        // Append, not AppendLine, so the "DONE!" or "FAILED!" that PrintResults
                        // writes finishes this same line, for example "Erasing slot 2...DONE!".
                        sb.Append(string.Format("Erasing slot {0}...", ((PanicDumpParameterBlock)_pb).SlotNumber));
                    }
                    break;
                case PanicDumpFunctionCode.Extract:
                    {
                        sb.AppendLine("[PANIC LOG EXTRACT]");
                        sb.Append(string.Format("Extracting slot {0}...", ((PanicDumpParameterBlock)_pb).SlotNumber));
                    }
                    break;
                case PanicDumpFunctionCode.Seek:
                    {
                        sb.AppendLine("[PANIC LOG SEEK]");
                    }
                    break;
            }

            _td.ReportWindow.AppendText(sb.ToString());
        }

        public override void Run()
        {
            // The lock object is static in the base class, so this sequence cannot overlap with
            // another command's Run that takes the same lock.
            lock(_thisLock)
            {
                try
                {
                    // Device is set first so that, even when a later step throws, PrintResults has
                    // a device to report the exception against.
                    _results.Device = _td;
                    // After each SMART call the code checks sataDev.StatusBuffer for errors and
                    // takes returned data from _td.InBuffer.
                    SataDevice sataDev = new SataDevice(Device);
                    // Write Log to [224]h, 0 (Memory based)
                    sataDev.SMART_WriteLog(0xE0, _pb.CommandSectorCount, _pb.GetCommandBytes());
                    SATA.AtaError error = new SATA.AtaError(sataDev.StatusBuffer);
                    // On any failing step, the duration of that command and its AtaError are
                    // stored and Run returns at once, leaving RawData unset.
                    if (error.HasError)
                    {
                        _results.Duration = _td.CommandDuration;
                        _results.Status = error;
                        return;
                    }

                    // Read Log from [224]h, 0 to get panic log data
                    sataDev.SMART_ReadLog(0xE0, 1);
                    error = new SATA.AtaError(sataDev.StatusBuffer);
                    if (error.HasError)
                    {
                        _results.Duration = _td.CommandDuration;
                        _results.Status = error;
                        return;
                    }

                    // We get two sets of data back from the command, based on the FunctionCode. 
                    if (((PanicDumpParameterBlock)ParameterBlock).FunctionCode != PanicDumpFunctionCode.Extract)
                    {
                        // 1) If Erase Panic Log or Seek, a single log read returns the results
                        // Read Log from [225]h.
                        sataDev.SMART_ReadLog(0xE1, _pb.DataTransferSectorCount);
                        error = new SATA.AtaError(sataDev.StatusBuffer);
                        if (error.HasError)
                        {
                            _results.Duration = _td.CommandDuration;
                            _results.Status = error;
                            return;
                        }

                        // This is the Erase and Seek success path. RawData points at the device
                        // input buffer, which Seek's PrintResults parses as four slot headers.
                        _results.Duration = _td.CommandDuration;
                        _results.Status = 0;
                        _results.RawData = _td.InBuffer;
                    }
                    else
                    {
                        // 2) If Extract Panic Log, Loop through during extract process.
                        List<byte> bytes = new List<byte>();

                        // Read Log from [225]h.  This is the start of  
                        // a multiple log read succession.
                        sataDev.SMART_ReadLog(0xE1, _pb.DataTransferSectorCount);
                        error = new SATA.AtaError(sataDev.StatusBuffer);
                        if (error.HasError)
                        {
                            _results.Duration = _td.CommandDuration;
                            _results.Status = error;
                            return;
                        }

                        _results.Duration = _td.CommandDuration;
                        _results.Status = 0;
                        // The first block counts toward the total. For example, if each read adds
                        // 1,024 bytes and DataSize is 2,500, reads stop once the count is 3,072,
                        // so RawData can run past DataSize by up to one read.
                        bytes.AddRange(_td.InBuffer);

                        // parse results for subsequent buffer processing
                        PanicDumpHeader header = new PanicDumpHeader();
                        // The first block has to hold at least 36 header bytes. A shorter one
                        // makes Parse throw, and the catch stores the exception as the status.
                        header.Parse(_td.InBuffer);
                        // DataSize is the uint at byte offset 24 of the header. A value no larger
                        // than the first block skips the loop entirely.
                        uint numValidBytes = header.DataSize;

                        // read the rest of the data, if it's there
                        while (bytes.Count < numValidBytes)
                        {
                            sataDev.SMART_ReadLog(0xE1, _pb.DataTransferSectorCount);
                            error = new SATA.AtaError(sataDev.StatusBuffer);
                            if (error.HasError)
                            {
                                _results.Duration = _td.CommandDuration;
                                _results.Status = error;
                                return;
                            }

                            _results.Duration = _td.CommandDuration;
                            _results.Status = 0;
                            bytes.AddRange(_td.InBuffer);
                        }

                        // Every block read, including any bytes past DataSize, is kept in RawData
                        // and written out.
                        _results.RawData = bytes.ToArray();

                        // save binary file may have 100s of pages or more of data
                        int slotNumber = ((PanicDumpParameterBlock)_pb).SlotNumber;
                        // The report file is created only when the constructor did not supply one.
                        if (_diag == null)
                            _diag = new DiagnosticReportFile(_td.SerialNumber);

                        // save binary part of panic log
                        using(BinaryFile bFile = new BinaryFile(_td.SerialNumber + "_PANIC" + slotNumber, _diag.ReportPath))
                        {
                            // The file is named from the serial number, "_PANIC" and the slot, for
                            // example the serial followed by "_PANIC2" for slot 2, inside the
                            // report path.
                            bFile.Write(_results.RawData, 0, _results.RawData.Length);
                            bFile.Close();

                            // A slot number outside 0 to 3 throws here, after the file has already
                            // been written. The catch then records that exception as the status.
                            _panicLogFiles[slotNumber] = bFile.FileName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Status was set to 0 before the save, so a failure while saving replaces it
                    // with the exception here and PrintResults reports FAILED.
                    _results.Status = ex;
                }
            }
        }
        public override void PrintResults()
        {
            try
            {
                // A null Status only sets the main form's error text. Because null matches none of
                // the type tests, the function-code switch below still runs.
                if (_results.Status == null)
                    FormMain._MainForm.SetErrStatus("PanicDumpExtractUser failed!");

                // Each failure branch first prints a bold red "FAILED!", which finishes the line
                // that PrintHeader left open.
                if (_results.Status is Exception)
                {
                    _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    ExceptionHandlers.ExceptionReporter.Print((Exception)_results.Status, _results.Device);
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendText("FAILED!" + Environment.NewLine, FontStyle.Bold, Color.Red);
                    _td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    PanicDumpParameterBlock pb = (PanicDumpParameterBlock)_pb;
                    switch (pb.FunctionCode)
                    {
                        case PanicDumpFunctionCode.Erase:
                            {
                                _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
                                _td.ReportWindow.AppendLine("---Panic Log Erase Complete!---");
                            }
                            break;
                        case PanicDumpFunctionCode.Extract:
                            {
                                _td.ReportWindow.AppendText("DONE!" + Environment.NewLine, FontStyle.Bold, Color.Green);
                                        
                                // The link points to the folder that holds the saved binary, which
                                // comes from the file name Run recorded for this slot.
                                int slotNumber = ((PanicDumpParameterBlock)_pb).SlotNumber;
                                _td.ReportWindow.AppendLine(string.Format("Panic log {0}:", slotNumber));
                                _td.ReportWindow.AppendHyperlink(Path.GetDirectoryName(_panicLogFiles[slotNumber]));
                                _td.ReportWindow.AppendLine("---Panic Log Extract Complete!---");
                            }
                            break;
                        case PanicDumpFunctionCode.Seek:
                            {
                                // slot report part
                                string slotValues = string.Empty;
                                // This matches PanicDumpHeader.PANIC_DUMP_HEADER_LENGTH. The four
                                // slot headers sit back to back at the start of RawData.
                                const int PANIC_DUMP_HEADER_LENGTH = 36;    // bytes, fixed

                                for (int i = 0; i < MAXIMUM_PANIC_SLOTS; i++)
                                {
                                    slotValues += string.Format("Slot {0}:{1}", i, Environment.NewLine);

                                    // this block of code increments through the slot headers. Each header is 36 bytes.
                                    var header = new PanicDumpHeader();
                                    // Slot i's header starts at byte i * 36, so slot 3 covers
                                    // bytes 108 to 143. If RawData is shorter than 144 bytes, Take
                                    // returns a short array, Parse throws, and the catch below
                                    // prints the exception.
                                    header.Parse((_results.RawData.Skip(i * PANIC_DUMP_HEADER_LENGTH).Take(PANIC_DUMP_HEADER_LENGTH).ToArray()));
                                    // This calls the ToString of LsiDiagnosticReturnData, which
                                    // lists the header's own nine properties, one per line.
                                    slotValues += header.ToString();
                                }

                                sb.AppendLine(slotValues);

                                // report part
                                int dataSize = _pb.DataTransferSectorCount * 512;   // number of bytes
                                var hex = new HexBufferString(_td.InBuffer, dataSize);
                                sb.AppendLine(hex.ToString());

                                sb.AppendLine("---Panic Log Seek Complete!---");
                            }

                            break;
                    }

                    _td.ReportWindow.AppendLine(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlers.ExceptionReporter.Print(ex, _td);
            }
        }

        /// <summary>
        /// Decodes only the header fields of data. Through the base Parse it also keeps the whole
        /// array as RawData.
        /// </summary>
        public LsiDiagnosticReturnData GetReturnData(byte[] data)
        {
            // parse just the header
            PanicDumpHeader results = new PanicDumpHeader();
            results.Parse(data);

            return (LsiDiagnosticReturnData)results;
        }
    }
}
