/*
 * Runs SMART Read Data on one test device and turns the response buffer into two views. The first
 * is a vendor-specific attribute table, built by a Monet parser for parts whose number passes
 * IsCS1KVarient and by an LSI parser otherwise. The second is a handful of fixed status and
 * capability bytes, read by reflection using DataField attributes. Run also copies life-used and
 * temperature values computed by the attributes onto the TestDevice. The off-line execution
 * command reuses ReadDataResults but calls only ParseDataStructure, so Data stays unset there.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using ObsaTec.ExceptionHandlers;
using CA = ObsaTec.CustomAttributes;
using ObsaTec.CustomClasses;
using ObsaTec.SAS;
using ObsaTec.Helpers;
using ObsaTec.TaskManagement;

//Data Structure Values
using LSI = ObsaTec.Controllers.LSI2500;
using MON = ObsaTec.Controllers.Monet;
using System.Collections.Generic;
using ObsaTec.Controllers.Monet;
using ObsaTec.Controllers.LSI2500;

namespace ObsaTec.SATA.SMART
{
    public class ReadData : SATACommand
    {
        private readonly TestDevice _td;
        private ReadDataResults _results = new ReadDataResults();

        public ReadDataResults Results { get { return _results; } }

        /// <summary>
        /// Static, so Read Data runs are serialised across all instances and devices.
        /// </summary>
        private static readonly object _thisLock = new object();

        public ReadData(TestDevice testDevice)
        {
            _td = testDevice;
            // Set in the constructor so PrintResults can pass the device to the reporter even when
            // Run fails at its first step.
            _results.Device = _td;
        }

        public override void PrintHeader()
        {
            _td.ReportWindow.AppendLine("[SMART Read Data]");
        }

        /// <summary>
        /// Issues SMART Read Data, then builds the attribute table, copies computed values to the
        /// device and parses the fixed bytes, in that order. An exception at any of those steps
        /// replaces the success status already stored.
        /// </summary>
        public override void Run()
        {
            lock (_thisLock)
            {
                try
                
                {
                    var device = new SataDevice(_td);
                    device.SMART_ReadData();
                    _results.Duration = device.CommandDuration;

                    var err = new SATA.AtaError(device.StatusBuffer);
                    if (err.HasError)
                    {
                        _results.Status = err;
                        return;
                    }

                    // Success is recorded before parsing. If a later step throws, the catch block
                    // overwrites this with the exception, so PrintResults takes the exception
                    // branch instead of printing the table.
                    _results.Status = 0x00;

                        
                    var ptnum = device.PartNumber;
                    // The part number decides the attribute parser: Monet for parts that pass
                    // IsCS1KVarient and LSI for all others. Both parsers receive the product name.
                    if (ptnum.IsCS1KVarient())
                    {
                        var smartData = new MON.MonetSmartData(device.InBuffer, ptnum.Product_Name);
                        _results.Data = smartData;
                        smartData.ResetAttributes(ptnum.Product_Name);
                                               
                    }
                    else
                    {
                        var smartData = new LSI.LsiSmartData(device.InBuffer, ptnum.Product_Name);
                        _results.Data = smartData;
                    }

                    // The tile and the diagnostic summary show the values the attributes calculate.
                    int value;
                    // When several attributes supply the same calculated item, the last one in
                    // table order wins, since each match overwrites the device field. Items that
                    // no attribute supplies leave the device field unchanged.
                    foreach (SmartAttribute attr in _results.Data.Attributes)
                    {
                        if (attr.AdditionalCalculatedValues.TryGetValue(CalculatedItems.LifeUsed, out value))
                            _td.LifeUsed = value;
                        if (attr.AdditionalCalculatedValues.TryGetValue(CalculatedItems.CurrentTemperature, out value))
                            _td.CurrentTemp = value;
                        if (attr.AdditionalCalculatedValues.TryGetValue(CalculatedItems.MaxTemperature, out value))
                            _td.MaxTemp = value;
                    }

                    // Reads the fixed status and capability bytes from the same buffer, whichever
                    // attribute parser ran.
                    _results.ParseDataStructure(device.InBuffer);                    
                    
                }
                catch (Exception ex)
                {
                    _results.Status = ex;
                }
            }
        }

        /// <summary>
        /// Uses the same Status dispatch as the other SMART commands. On success it prints the
        /// attribute table through ToString, which needs Data to be set.
        /// </summary>
        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("SMART Read Data failed!");
                    return;
                }
                else if (_results.Status is Exception)
                {
                    ExceptionReporter.Print((Exception)_results.Status, _results.Device, false);
                    return;
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                    return;
                }
                else if (_results.Status is AtaError)
                {
                    _td.ReportWindow.AppendDeviceError((AtaError)_results.Status);
                    return;
                }
                else
                {
                    _results.Device.ReportWindow.AppendLine(Results.ToString());
                    _results.Device.ReportWindow.AppendLine("---SMART Read Data Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td, false);
            }
        }

        /// <summary>
        /// Always parses with the Monet parser and formats with the shared table formatter,
        /// whichever part produced the buffer.
        /// </summary>
        internal static string Decode(byte[] smartData, Translation.XStruct xStruct, string prodName)
        {
             var monetData = new MonetSmartData(smartData, prodName);
             var results = ReadDataResults.ToString(monetData);
             return results;

        }

    }

    /// <summary>
    /// Result holder for Read Data. Data keeps the parsed attribute table, and each int property
    /// keeps one field copied from the fixed buffer offset named in its DataField attribute.
    /// </summary>
    public class ReadDataResults : CustomClasses.GenericCommandResults
    {
        public ReadDataResults() { }

        /// <summary>
        /// Stays null until ReadData.Run assigns a parser, and ToString throws
        /// NullReferenceException while it is null.
        /// </summary>
        public SmartData Data { get; set; }

        //SMART Read Data Return Structure
        //Offset 361: Reserved
        //Offset 362: Off-line data collection status
        [CA.DataField(362, 1, "Off-line data collection status")]
        public int OfflineDataCollectionStatus { get; set; }
               
        //Offset 363: Self-test execution status byte
        [CA.DataField(363, 1, "Self-test execution status byte")]
        public int SelfTestExecutionStatus { get; set; }

        //Offset 364: total time in seconds to complete off-line data collection activity (word)
        //Offset 366: Vendor specific
        //Offset 367: Off-line data collection capability
        [CA.DataField(367, 1, "Off-line data collection capability")]
        public int OfflineDataCollectionCapability { get; set; }

        //Offset 368: SMART capability (word)
        [CA.DataField(368, 2, "SMART capability")]
        public int SMARTCapability { get; set; }

        //Offset 370: Error logging capability
        [CA.DataField(370, 1, "Error logging capability")]
        public int ErrorLoggingCapability { get; set; }

        //Offset 371: 89h = Vendor-specific
        //Offset 372: Short self-test recommended polling time (in minutes)
        [CA.DataField(372, 1, "Short self-test recommended polling time (in minutes)")]
        public int ShortSelfTestRecommendedPollingTimeInMinutes { get; set; }

        //Offset 373: Extended self-test recommended polling time (in minutes)
        [CA.DataField(373, 1, "Extended self-test recommended polling time (in minutes)")]
        public int ExtSelfTestRecommendedPollingTimeInMinutes { get; set; }

        //Specific to the CS1000 series
        //If appl does not use byte 373 but does define 374/375 which are filled with 0
        //then use the 2-byte value.
        //Offset 374: 0 for not applicable conveyance test (S0227) or vendor specific otherwise
        [CA.DataField(374, 1, "Conveyance self-test recommended polling time (in minutes)")]
        public int ConveyanceSelfTestRecommendedPollingTimeInMinutes { get; set; }

        //Offset 375: 0 or extended self-test recommended polling time in minutes (word)
        [CA.DataField(375, 2, "Extended self-test recommended polling time in minutes (word)")]        
        public int ExtSelfTestRecommendedPollingTimeInMinutesWord { get; set; }

        /// <summary>
        /// Fills every public property declared on this class that carries a DataField attribute,
        /// reading the given number of bytes at the stored offset. Data has no attribute and is
        /// skipped, and DeclaredOnly leaves inherited result properties untouched. The highest
        /// field ends at offset 376.
        /// </summary>
        public void ParseDataStructure(byte[] rawData)
        {
            var propertyInfos = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            foreach (PropertyInfo pInfo in propertyInfos)
            {
                var attr = Attribute.GetCustomAttribute(pInfo, typeof(CA.DataField));
                if (attr == null)
                    continue;
                var dataField = (CA.DataField)attr;
                var propertyVal = Extensions.GetIntFromByteArray(rawData, dataField.GetIndex(), dataField.GetLength());
                // The value is cast to int to match the int type of every attributed property.
                pInfo.SetValue(this, (int)propertyVal, null);
            }
        }

        public override string ToString()
        {
            return ToString(Data);
        }

        /// <summary>
        /// Produces one header row and one row per attribute with fixed column widths. It is static
        /// so Decode can format a table without a results object.
        /// </summary>
        public static string ToString(SmartData smartData)
        {
            var result = new StringBuilder();
            result.AppendLine(string.Format("{0,-10} {1,-40} {2,-6} {3,-8} {4,-8} {5,-16} {6}",
                "Attribute", "Name", "Status", "Nominal", "Worst", "RawData", "Raw Decode"));
            var attributes = smartData.Attributes;
            for (var i = 0; i < attributes.Count(); i++)
            {
                var sb = string.Empty;
                // Builds "key=value, " for each extra value, then trims the final separator, so
                // {A=1, B=2} becomes "A=1, B=2". With no extra values the column stays empty and
                // no trim is attempted, which would fail on an empty string.
                if (attributes[i].AdditionalValues.Count > 0) {
                    foreach (KeyValuePair<string, uint> keyvalue in attributes[i].AdditionalValues)
                    {
                        sb += string.Format("{0}={1}, ", keyvalue.Key, keyvalue.Value);
                    }
                    sb = sb.Remove(sb.Length - 2, 2);
                }
                // Status prints as four hex digits and the raw bytes as unbroken hex, so {01h,
                // ABh} becomes "01AB".
                var line = string.Format("{0,-10} {1,-40} {2,-6} {3,-8} {4,-8} {5,-16} {6}",
                    attributes[i].AttributeNumber.ToString(),
                    attributes[i].AttributeName,
                    attributes[i].Status.ToString("X4"),
                    attributes[i].NominalValue.ToString(),
                    attributes[i].WorstValue.ToString(),
                    BitConverter.ToString(attributes[i].RawData).Replace("-", string.Empty),
                    sb
                    );
                result.AppendLine(line);
            }
            return result.ToString();
        }

    }

}
