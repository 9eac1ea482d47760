/*
 * Reads the SMART attribute list from an NVMe device and updates the device's life-used and
 * temperature readings from it. It then prints every attribute as a two-column table. Run fills
 * the shared results object and the device fields, and PrintResults only formats what Run stored,
 * so it must follow Run. Status is null when Run threw, nonzero for a library error and zero for
 * success.
 */
using System;
using System.Linq;
using sndk_interlib;
using ObsaTec;
using ObsaTec.CustomClasses;
using ObsaTec.CustomClasses.Output;
using ObsaTec.ExceptionHandlers;
using osv_interlib;

namespace ObsaTec.PCIe
{
    class ReadSMARTData : PCIeCommand
    {
        // Test Device
        private TestDevice _td;

        private Table _tb;

        public ReadDataResults Results
        {
            get { return _results; }
        }

        private ReadDataResults _results = new ReadDataResults();

        /// <summary>
        /// Static lock, so SMART reads are serialized across all instances.
        /// </summary>
        private static readonly object _thisLock = new object();

        public ReadSMARTData(ReadSMARTDataArgs readSMARTDataArgs)
        {
            _td = readSMARTDataArgs.td;
            _results.Device = _td;
        }


        public override void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[SMART Read Data]");
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    sndk_interlib_api api = new sndk_interlib_api();
                    // attributeList is passed by ref and filled by the library; its NVMe list is
                    // read here and again in PrintResults.
                    _results.Status = api.getSMARTAttributes(int.Parse(_td.PortHandle),
                        ref _results.attributeList);
                    // The tile and the diagnostic summary show the drive's life used and its
                    // composite temperature (kelvin in the log page) in degrees C.
                    int value;
                    // Device fields are touched only on success. A value that fails to parse as an
                    // integer leaves the previous reading in place.
                    if (_results.Status.Equals(0))
                    {
                        foreach (INTERLIB_SNDK_SMART_ATTRIBUTE_INFO atr in _results.attributeList.nvmeSmartAttributesList.nvmeSmartAttrList)
                        {
                            if (atr.smartAtrParam == "PercentageUsed" && int.TryParse(atr.smartAtrValue, out value))
                                _td.LifeUsed = value;
                            // Subtracting 273 turns kelvin into whole degrees C; for example, a
                            // reported 310 becomes 37.
                            if (atr.smartAtrParam == "CompositeTemperature" && int.TryParse(atr.smartAtrValue, out value))
                                _td.CurrentTemp = value - 273;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _td);
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("SMART Read Data not executed/failed!");

                }
                else if (!_results.Status.Equals(0))
                {
                    String errorMsg = osv_interlib_api.getErrorString((int)_results.Status);
                    _results.Device.ReportWindow.AppendText(Environment.NewLine + errorMsg + Environment.NewLine, System.Drawing.FontStyle.Italic, System.Drawing.Color.Red);
                }
                else
                {
                    // A fresh Table is built on each call, with a separator row of 25 dashes per
                    // column ahead of the attributes.
                    _tb = new Table();
                    _tb.Columns.Add("Attribute Name");
                    _tb.Columns.Add("Attributes Value");

                    // Format To Match MFG Table
                    _tb.Rows.Add(new object[] {
                        String.Concat(Enumerable.Repeat( "-" , 25 )),
                        String.Concat(Enumerable.Repeat( "-" , 25 ))
                    });

                    // One row per attribute, in library order: the name, then the raw string value
                    // with no unit conversion, so the temperature here stays as reported.
                    foreach (INTERLIB_SNDK_SMART_ATTRIBUTE_INFO atr in _results.attributeList.nvmeSmartAttributesList.nvmeSmartAttrList)
                    {
                        _tb.Rows.Add(new object[] {
                            atr.smartAtrParam,
                            atr.smartAtrValue
                        });
                    }


                    _results.Device.ReportWindow.AppendLine(_tb.ToString());
                    _results.Device.ReportWindow.AppendLine("---SMART Read Data Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td);
            }
        }

        public class ReadDataResults : GenericCommandResults
        {
            /// <summary>
            /// Filled by Run through the library call and read by PrintResults.
            /// </summary>
            public INTERLIB_SNDK_SMART_ATTRIBUTE_LIST attributeList;
        }
    }
}
