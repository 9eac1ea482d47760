/*
 * Reads the device's operational parameters from its current, saved and default pages and prints
 * them side by side in one table. Run makes three separate library calls, each in its own try, so
 * a failure on one page still lets the others be read. A thrown exception leaves that page's
 * status null. PrintResults shows only an error status if any of the three is null. Otherwise it
 * prints an error line for each page with a nonzero status and builds the table when at least one
 * page returned 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sndk_pcie_interlib;
using sndk_interlib;
using ObsaTec.CustomClasses;
using System.Windows.Forms;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses.Output;
using ObsaTec.AppLogging;
using System.Drawing;

namespace ObsaTec.PCIe
{
    class GetFeatures : PCIeCommand
    {
        /// <summary>
        /// Rebuilt on each PrintResults that has at least one page to show.
        /// </summary>
        Table _tb;
        public GetFeatures(GetFeaturesArgs getFeaturesArgs)
        {
            _getFeaturesArgs = getFeaturesArgs;
            _results.Device = getFeaturesArgs.td;
        }

        GetFeaturesArgs _getFeaturesArgs;
        public GetFeaturesResults Results
        {
            get { return _results; }
        }

        GetFeaturesResults _results = new GetFeaturesResults();
        public class GetFeaturesResults : GenericCommandResults
        {
            /// <summary>
            /// One parameter list and one status per page; a status is null when its call threw and
            /// 0 when it succeeded.
            /// </summary>
            public INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST currentList;
            public INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST defaultList;
            public INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST savedList;
            public object currentStatus;
            public object defaultStatus;
            public object savedStatus;
        }

        /// <summary>
        /// Static, so operational parameter reads from all instances run one at a time.
        /// </summary>
        private static readonly object _thisLock = new object();
        public override void PrintHeader()
        {
            _getFeaturesArgs.td.ReportWindow.AppendLine("[Operational Parameters]");
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                // Created outside the try blocks and shared by all three calls.
                sndk_interlib_api api = new sndk_interlib_api();                   
                try
                {
                    // The library fills the list through ref; the status is kept as object so null
                    // can mark a thrown exception.
                    _results.currentStatus = api.getOperationalInfo(int.Parse(_getFeaturesArgs.td.PortHandle), ref _results.currentList, INTERLIB_SNDK_PAGE_CONTROL_TYPE.CURRENT);                      
                }
                catch (Exception exc)
                {
                    _results.currentStatus = null;
                    // Each catch reports its exception to the device but lets the next page call
                    // go ahead.
                    ExceptionReporter.Print(exc, _getFeaturesArgs.td, false);
                }
                try
                {
                    _results.savedStatus = api.getOperationalInfo(int.Parse(_getFeaturesArgs.td.PortHandle), ref _results.savedList, INTERLIB_SNDK_PAGE_CONTROL_TYPE.SAVED);
                }
                catch (Exception exc)
                {
                    _results.savedStatus = null;
                    ExceptionReporter.Print(exc, _getFeaturesArgs.td, false);
                }
                try
                {
                    _results.defaultStatus = api.getOperationalInfo(int.Parse(_getFeaturesArgs.td.PortHandle), ref _results.defaultList, INTERLIB_SNDK_PAGE_CONTROL_TYPE.DEFAULT);                       
                }
                catch (Exception exc)
                {
                    _results.defaultStatus = null;
                    ExceptionReporter.Print(exc, _getFeaturesArgs.td, false);
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                // A single null status stops all output, even if the other two pages were read.
                if (_results.currentStatus == null || _results.defaultStatus == null || _results.savedStatus == null)
                {
                    // Shown on the main form, not in the device report window.
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");
                }
                else
                {
                    // These three checks are independent, so every page that failed gets its own
                    // error line before the table.
                    if (!_results.currentStatus.Equals(0))
                    {
                        //output error
                        var message = string.Format("Unable to get current Parameter List, Error: {0}\n",
                            osv_interlib.osv_interlib_api.getErrorString((int)_results.currentStatus));
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);    
                    }
                    if (!_results.savedStatus.Equals(0))
                    {
                        //output error
                        var message = string.Format("Unable to get saved Parameter List, Error: {0}\n",
                            osv_interlib.osv_interlib_api.getErrorString((int)_results.savedStatus));
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);                        
                    }
                    if (!_results.defaultStatus.Equals(0))
                    {
                        //output error
                        var message = string.Format("Unable to get default Parameter List, Error: {0}\n",
                            osv_interlib.osv_interlib_api.getErrorString((int)_results.defaultStatus));
                        _results.Device.ReportWindow.AppendText(Environment.NewLine + message + Environment.NewLine, FontStyle.Italic, Color.Red);
                    }
                    // All three statuses are non-null here, so this asks whether at least one page
                    // was read successfully.
                    if (_results.currentStatus.Equals(0) || _results.savedStatus.Equals(0) || _results.defaultStatus.Equals(0))
                    {
                        int count = 0;
                        var refList = _results.currentList;
                        _tb = new Table();
                        _tb.Columns.Add("Parameter Name");
                        _tb.Columns.Add("Current Values");
                        _tb.Columns.Add("Saved Values");
                        _tb.Columns.Add("Default Values");
                        // A dash row under the headings: 30 characters for the name column and 20
                        // for each value column.
                        _tb.Rows.Add(string.Concat(Enumerable.Repeat("-", 30)),
                                     string.Concat(Enumerable.Repeat("-", 20)),
                                     string.Concat(Enumerable.Repeat("-", 20)),
                                     string.Concat(Enumerable.Repeat("-", 20)));
                        // The count and reference list come from the first page, in the order
                        // current, saved, default, that returned 0; for example, with current
                        // failed and saved read, both come from the saved list.
                        if (_results.currentStatus.Equals(0))
                        {
                            count = _results.currentList.operationalParameters.Count();
                        }
                        else if (_results.savedStatus.Equals(0))
                        {
                            count = _results.savedList.operationalParameters.Count();
                            refList = _results.savedList;
                        }
                        else if (_results.defaultStatus.Equals(0))
                        {
                            count = _results.defaultList.operationalParameters.Count();
                            refList = _results.defaultList;
                        }
                        
                        // Values are matched by index i, not by name, so every successful list is
                        // taken to hold the same parameters in the same order and at least count
                        // entries.
                        for (int i = 0; i < count; i++)
                        {
                            // Rows are filtered by the parameter type in the first list read without
                            // error; only FEATURE and TUNABLE parameters are shown.
                            if (refList.operationalParameters[i].paramType == INTERLIB_OPERATIONAL_PARAM_TYPE.FEATURE ||
                                refList.operationalParameters[i].paramType == INTERLIB_OPERATIONAL_PARAM_TYPE.TUNABLE)
                            {
                                var row = _tb.NewRow();
                                // Each failed page shows NA in its column while the other columns
                                // still get values.
                                if (!_results.currentStatus.Equals(0))
                                {
                                    // With current failed, Parameter Name is left for the saved or
                                    // default branch to fill.
                                    row["Current Values"] = "NA";
                                }
                                else
                                {                             
                                    // When current succeeded it is also the reference list, so
                                    // this name matches the one the later branches write.
                                    row["Parameter Name"] = _results.currentList.operationalParameters[i].parameterName;
                                    row["Current Values"] = _results.currentList.operationalParameters[i].parameterValue;                                
                                }
                                if (!_results.savedStatus.Equals(0))
                                {
                                    row["Saved Values"] = "NA";
                                }
                                else
                                {
                                    row["Saved Values"] = _results.savedList.operationalParameters[i].parameterValue;
                                    // The name comes from the first list read without error.
                                    row["Parameter Name"] = refList.operationalParameters[i].parameterName;
                                }
                                if (!_results.defaultStatus.Equals(0))
                                {
                                    row["Default Values"] = "NA";
                                }
                                else
                                {
                                    row["Default Values"] = _results.defaultList.operationalParameters[i].parameterValue;
                                    // Writing the name here as well means a name is set even when
                                    // both current and saved failed, since at least one page
                                    // succeeded.
                                    row["Parameter Name"] = refList.operationalParameters[i].parameterName;
                                }
                                _tb.Rows.Add(row);
                            }
                        }
                        _results.Device.ReportWindow.AppendLine(_tb.ToString());
                        _results.Device.ReportWindow.AppendLine("---Operational Parameters Completed!---");
                        _results.Device.ReportWindow.AppendLine();                        
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionReporter.Print(exc, _getFeaturesArgs.td, false);
            }
        }
    }    
}
