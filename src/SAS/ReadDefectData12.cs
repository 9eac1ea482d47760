/*
 * Runs READ DEFECT DATA (12) for the chosen primary and grown lists and defect list format, parses
 * the returned header and descriptors into ReadDefectData12ReturnData, and prints them. Run stores
 * the device, the duration and either the parsed data with Status 0 or the sense data;
 * PrintResults then picks an error branch or the printed summary from the type of Status. The
 * counts-only flag is never sent to the device; it only decides whether PrintResults lists the
 * individual descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObsaTec.Types;
using ObsaTec.SATA; // only for errors if the device is ata compatible
using ObsaTec.CustomClasses;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.SAS
{
    public class ReadDefectData12
    {
        // reference to the base storage device
        // so we can detect if device is ATA or SAS
        // and then execute proper command
        private TestDevice _td;

        // execution params
        private bool _reqplist = false,
                     _reqglist = false;
        private bool _countsOnly;
        private int _defectListFmt;

        private ReadDefectData12Results _results = new ReadDefectData12Results();

        public ReadDefectData12Results Results { get { return this._results; } }

        // thread synchronizer
        private readonly object _thisLock = new object();

        /// <summary>
        /// The constructor only stores the request; nothing is sent until Run.
        /// </summary>
        public ReadDefectData12(TestDevice testDevice, bool reqPList, bool reqGList, int defectListFormat, bool returnCountsOnly)
        {
            _td = testDevice;
            
            _reqplist = reqPList;
            _reqglist = reqGList;
            _defectListFmt = defectListFormat;
            _countsOnly = returnCountsOnly;
        }

        // required - prints out information given for execution to console
        public void PrintHeader()
        {
            _td.ReportWindow.AppendLine();
            _td.ReportWindow.AppendLine("[Read Defects]");
            _td.ReportWindow.AppendLine(string.Format("Request P-List={0}", _reqplist));
            _td.ReportWindow.AppendLine(string.Format("Request G-List={0}", _reqglist));
            _td.ReportWindow.AppendLine(string.Format("Defect List Format={0}", _defectListFmt));
            _td.ReportWindow.AppendLine(string.Format("Defect Counts Only={0}", _countsOnly));
        }
        /// <summary>
        /// Required standard logic to run the command, and store results in a local structure for display later.
        /// </summary>
        /// <remarks>This method should never print anything to the report window, it is done in the PrintResults method.</remarks>
        public void Run()
        {
            lock (_thisLock)
            {
                // Run has no try block, so an exception from the device call or from parsing
                // propagates to the caller instead of being stored in Status.
                SasDevice dev = new SasDevice(_td);

                dev.ReadDefect(_reqplist, _reqglist, _defectListFmt);

                var sd = new SenseData(dev.StatusBuffer);
                if (sd.HasError)
                {
                    _results.Device = dev;
                    _results.Duration = dev.CommandDuration;
                    _results.Status = sd;
                }
                else
                {
                    _results.Device = dev;
                    _results.Duration = dev.CommandDuration;
                    // Parsing happens here from InBuffer, only when the sense data shows no error.
                    _results.DefectData = new ReadDefectData12ReturnData(dev.InBuffer);
                    _results.Status = 0;
                }
            }
        }
        public void PrintResults()
        {
            try
            {
                if (_results.Status == null) { FormMain._MainForm.SetErrStatus("Read Defects failed!"); }

                if (_results.Status is Exception) { ExceptionReporter.Print((Exception)_results.Status, _results.Device); }
                else if (_results.Status is SenseData) { _td.ReportWindow.AppendDeviceError((SenseData)_results.Status); }
                else if (_results.Status is AtaError) { _td.ReportWindow.AppendDeviceError((AtaError)_results.Status); }
                else
                {
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                    _results.Device.ReportWindow.AppendLine();
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(string.Format("{0,-40} = {1}", "P-List Valid", _results.DefectData.PListValid));
                    sb.AppendLine(string.Format("{0,-40} = {1}", "G-List Valid", _results.DefectData.GListValid));
                    sb.AppendLine(string.Format("{0,-40} = {1}", "Generation Code", _results.DefectData.GenerationCode));
                    // The count divides the byte length by 8: a DefectListLength of 64 prints as
                    // 8.
                    sb.AppendLine(string.Format("{0,-40} = {1}", "Number of Defects", _results.DefectData.DefectListLength / 8));

                    // Descriptors are listed only when counts-only is off and the list is not
                    // empty.
                    if (!_countsOnly && _results.DefectData.DefectListLength > 0)
                    {

                        // The heading comes from the validity bits; if neither list is valid no
                        // heading line is written, but the descriptors still print.
                        if (_results.DefectData.PListValid && _results.DefectData.GListValid)
                        {
                            sb.AppendLine("Combined Defect List:");
                        }
                        else if (_results.DefectData.PListValid && !_results.DefectData.GListValid)
                        {
                            sb.AppendLine("Primary (Factory) Defect List:");
                        }
                        else if (!_results.DefectData.PListValid && _results.DefectData.GListValid)
                        {
                            sb.AppendLine("Grown (Field) Defect List:");
                        }

                        for (int i = 0; i < _results.DefectData.AddressDescriptors.Count(); i++)
                        {
                            var temp = (ExPhysicalDefect)_results.DefectData.AddressDescriptors[i];
                            // Each descriptor yields four key/value pairs; the keys serve as
                            // column titles and the values as one row.
                            Tuple<KeyValuePair<String, long>, KeyValuePair<String, Int32>, KeyValuePair<String, Int32>, KeyValuePair<String, Int32>> tuple = temp.GetDescriptor();

                            // The title row is written once, before the first row, and only when
                            // the requested format is 6.
                            if (i == 0 && _defectListFmt == 0x06)
                            {
                                sb.AppendLine(string.Format("{0,-12} {1,-12} {2,-12} {3,-12} {4,-12}", "Defect#", tuple.Item1.Key, tuple.Item2.Key, tuple.Item3.Key, tuple.Item4.Key));
                            }
                            // The index is zero-padded to six digits, so descriptor 7 prints as
                            // 000007.
                            sb.AppendLine(string.Format("{0,-12} {1,-12} {2,-12} {3,-12} {4,-12}", string.Format("{0:D6}", i), tuple.Item1.Value, tuple.Item2.Value, tuple.Item3.Value, tuple.Item4.Value));
                        }
                    }

                    // The duration line is appended before the buffered text, so it appears above
                    // the validity flags and rows.
                    _results.Device.ReportWindow.AppendLine(Outputs.CommandDurationMessage(_results.Duration));
                    _results.Device.ReportWindow.AppendLine(sb.ToString());
                    _results.Device.ReportWindow.AppendLine("---Read Defects Complete!---" + Environment.NewLine);
                }
            }
            catch (Exception ex) { ExceptionReporter.Print(ex, _td); }
        }
    }

    public class ReadDefectData12ReturnData
    {
        private Byte[] _rawData;
        private Boolean _plistv;
        private Boolean _glistv;
        private Int32 _defectListFmt;
        private Int32 _genCode;
        private Int32 _defectListLen;
        private DefectListFormat[] _addressDescriptors;

        public Boolean PListValid { get { return this._plistv; } }
        public Boolean GListValid { get { return this._glistv; } }
        public Int32 DefectListFormat { get { return this._defectListFmt; } }
        public Int32 GenerationCode { get { return this._genCode; } }
        public Int32 DefectListLength { get { return this._defectListLen; } }
        public DefectListFormat[] AddressDescriptors { get { return this._addressDescriptors; } }

        /// <summary>
        /// Parsing runs in the constructor, so every property is filled as soon as the object
        /// exists.
        /// </summary>
        public ReadDefectData12ReturnData(Byte[] data)
        {
            this._rawData = data;

            _Parse(_rawData);
        }

        private void _Parse(Byte[] data)
        {
            // Byte 1 packs both validity flags and the format: 0x1D gives P-list valid (bit 4),
            // G-list valid (bit 3) and format 5 (bits 2-0).
            this._plistv = Convert.ToBoolean((data[1] & 0x10) >> 4);
            this._glistv = Convert.ToBoolean((data[1] & 0x08) >> 3);
            this._defectListFmt = data[1] & 0x07;
            // Bytes 2-3 hold the generation code and bytes 4-7 the list length, both big-endian,
            // so a little-endian host reverses them first; 00 00 00 10 in bytes 4-7 is a length of
            // 16.
            if (BitConverter.IsLittleEndian)
            {
                this._genCode = BitConverter.ToUInt16(System.Linq.Enumerable.Reverse(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(data, 2), 2)).ToArray(), 0);
                this._defectListLen = BitConverter.ToInt32(System.Linq.Enumerable.Reverse(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(data, 4), 4)).ToArray(), 0);
            }
            else
            {
                this._genCode = BitConverter.ToUInt16(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(data, 2), 2).ToArray(), 0);
                this._defectListLen = BitConverter.ToInt32(System.Linq.Enumerable.Take(System.Linq.Enumerable.Skip(data, 4), 4).ToArray(), 0);
            }

            // The 8-byte header plus the reported length is kept and any bytes beyond it are
            // dropped; with a length of 16 the first 24 bytes remain, and Take returns fewer if
            // the buffer is shorter.
            var temp = System.Linq.Enumerable.Take(data, _defectListLen + 8).ToArray();
            DefectListFormat dlf = new ExPhysicalDefect();
            // Descriptors are decoded from the bytes after the header according to the format read
            // from byte 1, not the format that was requested.
            this._addressDescriptors = dlf.GetDescriptors(System.Linq.Enumerable.Skip(temp, 8).ToArray(), _defectListFmt);
        }

    }
}
