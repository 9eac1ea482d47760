/*
 * Runs an NVMe Identify for one device and prints the decoded result. The constructor binds the
 * args and points the results at the args' device. Run calls the library and stores the status and
 * raw data in the shared results object, and PrintResults reads that object, so Run must come
 * first. A null Status means Run threw and a nonzero one is a library error. Zero means the buffer
 * is decoded field by field through the device's XML structure definition and also dumped in hex.
 */
using System;
using System.Collections.Generic;
using System.Text;
using sndk_pcie_interlib;
using sndk_interlib;
using ObsaTec;
using ObsaTec.CustomClasses;
using ObsaTec.CustomClasses.Output;
using ObsaTec.Translation;
using ObsaTec.ExceptionHandlers;
using osv_interlib;


namespace ObsaTec.PCIe
{
    class PCIeIdentify : PCIeCommand
    {
        // Table
        private Table _tb;

        // Args
        private PCIeIdentifyArgs _identifyArgs;

        public ReadDataResults Results
        {
            get { return _results; }
        }

        private ReadDataResults _results = new ReadDataResults();

        /// <summary>
        /// Static, so Run calls are serialized across every PCIeIdentify instance, not just per
        /// object.
        /// </summary>
        private static readonly object _thisLock = new object();

        byte[] bytearray = new byte[512];

        public PCIeIdentify(PCIeIdentifyArgs identifyArgs)
        {
            _identifyArgs = identifyArgs;

            _results.Device = identifyArgs.td;
        }

        public override void PrintHeader()
        {
            _identifyArgs.td.ReportWindow.AppendLine(getIdentifyString());
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    sndk_pcie_interlib_api essInterLibApi = new sndk_pcie_interlib_api();
                    // PortHandle is stored as text, so a non-numeric handle makes int.Parse throw;
                    // that lands in the catch and leaves Status null.
                    _results.Status = essInterLibApi.identifyNVMe(int.Parse(_identifyArgs.td.PortHandle),
                        ref _results.identifyData, _identifyArgs.identifyType);
                }
                catch (Exception ex)
                {
                    // A null Status is the marker PrintResults uses for a run that produced no
                    // status, and it is distinct from any library error code.
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _identifyArgs.td);
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Identify not executed/failed!");

                }
                else if (!_results.Status.Equals(0))
                {
                    String errorMsg = osv_interlib_api.getErrorString((int)_results.Status);
                    _results.Device.ReportWindow.AppendText(Environment.NewLine + errorMsg + Environment.NewLine, System.Drawing.FontStyle.Italic, System.Drawing.Color.Red);
                }
                else
                {
                    StringBuilder outputStr = new StringBuilder();
                    XStruct idenCtrlStruct = new XStruct(_results.Device.XmlStructDefinition);
                    List<XField> identify_fields = null;
                    // The identify type picks which named structure in the XML definition decodes
                    // the same raw buffer.
                    if (_identifyArgs.identifyType == INTERLIB_SNDK_NVME_IDENTIFY_TYPE.CONTROLLER)
                    {
                        identify_fields = idenCtrlStruct.TranslateStruct("IdentifyControllerData", _results.identifyData);
                    }
                    else if (_identifyArgs.identifyType == INTERLIB_SNDK_NVME_IDENTIFY_TYPE.NAMESPACE)
                    {
                        identify_fields = idenCtrlStruct.TranslateStruct("IdentifyNamespaceData", _results.identifyData);
                    }

                    // Columns are left-aligned to widths 10 and 50, so a field spanning bytes 0 to
                    // 1 prints as '0 - 1' padded to ten characters, followed by its name padded to
                    // fifty.
                    outputStr.AppendLine(String.Format("{0,-10} {1,-50} {2}", "Byte", "Parameter", "Value"));

                    for (int i = 0; i < identify_fields.Count; i++)
                    {
                        String byteRange = string.Format("{0} - {1}", identify_fields[i].Range.MinByte, identify_fields[i].Range.MaxByte);
                        outputStr.AppendLine(String.Format("{0,-10} {1,-50} {2}", byteRange, identify_fields[i].Name, identify_fields[i].Value));
                    }

                    _results.Device.ReportWindow.AppendLine(outputStr.ToString());

                    HexBufferString hexBuff = new HexBufferString(_results.identifyData, 512);

                    _results.Device.ReportWindow.AppendLine(hexBuff.ToString());
                    _results.Device.ReportWindow.AppendLine("---Identify Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _identifyArgs.td);
            }
        }

        public string getIdentifyString()
        {
            // Any type other than CONTROLLER is labelled as namespace data.
            String ret = null;
            if (_identifyArgs.identifyType == INTERLIB_SNDK_NVME_IDENTIFY_TYPE.CONTROLLER)
            {
                ret = "[Identify Controller Data]";
            }
            else
            {
                ret = "[Identify Namespace Data]";
            }
            return ret;
        }

        public class ReadDataResults : GenericCommandResults
        {
            /// <summary>
            /// Receives the raw identify payload from the library by ref; 4096 bytes are allocated
            /// up front.
            /// </summary>
            public byte[] identifyData = new byte[4096];
        }
    }
}
