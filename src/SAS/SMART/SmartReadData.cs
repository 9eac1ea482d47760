/*
 * Runs a SMART read-data command on a SAS device, translates the returned log page through the
 * device's XML table and struct definitions, and renders the attributes as a text table. Run looks
 * up the log page code and length for the handler, sends the command and checks sense data. It
 * then picks the most common parameter type and formats one row per parameter of that type.
 * Everything is kept in ReadDataResults, whose Status tells PrintResults which branch to report,
 * so Run must finish first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.CustomClasses;
using ObsaTec.Translation;

namespace ObsaTec.SAS.SMART
{
    public class ReadData : SASCommand
    {
        /// <summary>
        /// Static, so Run is serialized across every ReadData instance, not just per object.
        /// </summary>
        private static readonly object _thisLock = new object();
        private TestDevice _td;
        /// <summary>
        /// Run leaves Status as null after an exception, a SenseData on a device error, or 0 on
        /// success; PrintResults branches on exactly these.
        /// </summary>
        private ReadDataResults _results = new ReadDataResults();

        public ReadDataResults Results { get { return _results; } }

        public ReadData(TestDevice testDevice)
        {
            _td = testDevice;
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
                    SasDevice device = new SasDevice(_td);

                    _results.Device = device;

                    int lpage = 0x00;
                    int length = 0x00;

                    string pageHandler = "InformationalExceptionsLogPageGeneric";
                    XTable t = new XTable(device.XmlTableDefinition);

                    // When several entries name the handler, the last one wins; if none matches,
                    // Last throws here and the outer catch ends the run with a null Status.
                    string page = t.GetEntries("LogPageHandlers").Where(p => p.Attribute("handler").Value.Equals(pageHandler, StringComparison.InvariantCultureIgnoreCase)).Last().Attribute("page").Value;

                    try
                    {
                        page = t.GetEntries("LogPageHandlers").Where(p => p.Attribute("handler").Value.Equals(pageHandler, StringComparison.InvariantCultureIgnoreCase)).Last().Attribute("page").Value;
                    }
                    catch (Exception)
                    {
                        string err = string.Format("\n" +
                            "Unable to find '{0}' pageHandler in 'scsiHandler.xml' instead using 'InformationalExceptionsLogPageGeneric' pageHandler" +
                            "\n", pageHandler);
                        _td.DeviceLog.Write(err);
                        pageHandler = "InformationalExceptionsLogPageGeneric";
                    }
                    // The page attribute must hold at least four hex digits: the first two give
                    // the page code and the next two the length, e.g. "1A20" gives lpage 26 and
                    // length 32.
                    lpage = int.Parse(page[0].ToString() + page[1].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                    length = int.Parse(page[2].ToString() + page[3].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                    
                    device.SMART_ReadData(lpage, length);
                    // Duration is stored before the sense check, so it is kept even when the
                    // device reports an error.
                    _results.Duration = device.CommandDuration;

                    SenseData sd = new SenseData(device.StatusBuffer);
                    if (sd.HasError)
                    {
                        _results.Status = sd;
                        return;
                    }

                    _results.Status = 0;
                    StringBuilder sb = new StringBuilder();

                    // The first two response bytes become an uppercase hex key without dashes,
                    // e.g. 0x3E, 0x01 gives "3E01".
                    string pc = BitConverter.ToString(device.InBuffer.Take(2).ToArray()).Replace("-", string.Empty);

                    // possible bug in spec, 0x3E01 should be 0x3E3F.
                    if (pc.Equals("3E01"))
                        pc = "3E3F";

                    XTable table = new XTable(device.XmlTableDefinition);

                    ScsiLogPage xObject = table.TranslateLogPage(pc, device.InBuffer, pageHandler, device.XmlStructDefinition);
                    
                    // Attributes skips the first parameter (the general one), while the text table
                    // below lists only those of the chosen type.
                    _results.Attributes = SmartAttributeGeneric.GetAttributes(xObject.Parameters.ToArray());

                    // If the handler has no entries, All is true on the empty array and types[0]
                    // then throws into the outer catch.
                    string[] types = table.GetEntries(pageHandler).Select(a => a.Attribute("type").Value).ToArray();

                    string largestType = string.Empty;
                    if (types.All(a => a.Equals(types[0], StringComparison.InvariantCultureIgnoreCase)))
                    {
                        largestType = types[0];
                    }
                    else
                    {
                        // types array contains multiple variations of types.   Need to find which one is the most common.
                        string[] dup = new string[types.Length];
                        types.CopyTo(dup, 0);

                        // Intersecting the array with its own copy yields each distinct type once,
                        // in first-seen order; the counting below is case-insensitive, so types
                        // differing only in case share one total.
                        var dups = types.Intersect(dup);
                        List<KeyValuePair<string, int>> counts = new List<KeyValuePair<string, int>>(dups.Count());

                        foreach (string s in dups)
                        {
                            int x = types.Count(c => c.Equals(s, StringComparison.InvariantCultureIgnoreCase));
                            counts.Add(new KeyValuePair<string, int>(s, x));
                        }

                        // Ties go to the type listed first, e.g. {X, Y, X, Y, Z} counts X=2, Y=2,
                        // Z=1 and picks X.
                        largestType = counts.First(k => k.Value == counts.Max(v => v.Value)).Key;
                        
                    }

                    SmartData dp = new SmartData(device.XmlTableDefinition, device.XmlStructDefinition);

                    // generate title strings based on attribute types.
                    string[] fields = dp.GetFields(largestType);
                    // Column 0 is padded to 10, column 1 to 40, and each field column to the
                    // length of its own name, e.g. fields {"Worst","Raw"} give "{0,-10} {1,-40}
                    // {2,-5} {3,-3} ".
                    string title = "{0,-10} {1,-40} ";
                    for (int i=0;i<fields.Length;i++)
                        title += "{" + string.Format("{0},-{1}", i + 2, fields[i].Length) + "} ";
                    title += Environment.NewLine;

                    // Field names start at index 2 so they line up with the placeholders built
                    // above.
                    string[] titles = new string[fields.Length+2];
                    titles[0] = "Attribute";
                    titles[1] = "AttributeName";
                    fields.CopyTo(titles,2);
                    sb.AppendFormat(title, titles);

                    // dump attributes in order
                    ObsaTec.Translation.XStruct t_struct = new ObsaTec.Translation.XStruct(device.XmlStructDefinition);

                    string row = string.Empty;
                    for (int i = 0; i < xObject.Parameters.Count; i++)
                    {
                        // Unlike the case-insensitive counting above, this match is exact, so
                        // parameters whose type differs only in case are left out of the table.
                        if (xObject.Parameters[i].Type == largestType)
                        {
                            List<ObsaTec.Translation.XField> values = t_struct.TranslateStruct(largestType, xObject.Parameters[i].RawValue);
                            // If fewer values than fields come back, the missing slots stay null
                            // and print blank; extra values beyond the placeholders are ignored by
                            // Format.
                            string[] test = new string[values.Count + 2];

                            test[0] = xObject.Parameters[i].Code.ToString();
                            test[1] = xObject.Parameters[i].Name;

                            for (int x = 0; x < values.Count; x++)
                                test[x+2] = values[x].Value;
                            // Each row already ends with the newline added to the format string,
                            // so rows simply concatenate in parameter order.
                            row += string.Format(title, test);
                            
                        }
                    }
                    sb.AppendLine(row);
                    _results.AttributesString = sb.ToString();
                }
                catch (Exception ex)
                {
                    // A null Status is what makes PrintResults show the failure message.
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
                    FormMain._MainForm.SetErrStatus("SMART Read Data failed!");
                }
                else if (_results.Status is SenseData)
                {
                    _td.ReportWindow.AppendDeviceError((SenseData)_results.Status);
                }
                else if (_results.Status is ObsaTec.SATA.AtaError)
                {
                    _td.ReportWindow.AppendDeviceError((ObsaTec.SATA.AtaError)_results.Status);
                }
                else
                {
                    // Only a non-null Status that is neither SenseData nor AtaError reaches this
                    // branch, which Run sets as 0.
                    _results.Device.ReportWindow.AppendLine(_results.AttributesString);
                    _results.Device.ReportWindow.AppendLine("---SMART Read Data Complete!---");
                    _results.Device.ReportWindow.AppendLine();
                    FormMain._FormDevices.UpdateDevice(_results.Device);
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _td);
            }
        }
    }

    public class ReadDataResults : GenericCommandResults
    {
        public ReadDataResults()
        {
        }
        public SmartAttributeGeneric[] Attributes { get; set; }
        public string AttributesString { get; set; }


        public override string ToString()
        {
            // Null until a Run gets past the sense check and finishes building the table.
            return AttributesString;
        }
    }
}
