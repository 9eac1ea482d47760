/*
 * Writes a list of operational parameters to a device, reads back their current values, and prints
 * each parameter with its new value and its own status. Run first sends the caller's list. Only if
 * that succeeds does it build a read-back list with the same names and aliases in the same order
 * and query the device with it. PrintResults pairs the two lists by index, so their counts and
 * order must match. Run must complete before PrintResults, since both use the shared results and
 * the public read-back fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sndk_interlib;
using ObsaTec;
using ObsaTec.ExceptionHandlers;
using ObsaTec.CustomClasses;
using ObsaTec.CustomClasses.Output;
using osv_interlib;

namespace ObsaTec.PCIe
{
    class SetFeatures : PCIeCommand
    {
        // Table
        private Table _tb;

        // Args
        private SetFeaturesArgs _setFeaturesArgs;

        /// <summary>
        /// Read-back list built by Run; entry i corresponds to entry i of the args list.
        /// </summary>
        public INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST currentOperationalParameterList;

        /// <summary>
        /// Status of the read-back query. It is assigned only when the set call succeeded, and it
        /// decides which values column PrintResults shows.
        /// </summary>
        public int getOperationalInfoStatus;

        public SetFeaturesResults Results
        {
            get { return _results; }
        }

        private SetFeaturesResults _results = new SetFeaturesResults();

        /// <summary>
        /// Static, so set operations are serialized across every instance.
        /// </summary>
        private static readonly object _thisLock = new object();

        public SetFeatures(SetFeaturesArgs setFeaturesArgs)
        {
            _setFeaturesArgs = setFeaturesArgs;

            _results.Device = setFeaturesArgs.td;
        }


        public override void PrintHeader()
        {
            _setFeaturesArgs.td.ReportWindow.AppendLine("[Set Operational Parameters]");
        }

        public override void Run()
        {
            lock (_thisLock)
            {
                try
                {
                    sndk_interlib_api api = new sndk_interlib_api();
                    // The args list is passed by ref, so the names, values and operationStatus
                    // read later in PrintResults come from the list as it stands after this call.
                    _results.Status = api.setOperationalInfo(int.Parse(_setFeaturesArgs.td.PortHandle),
                        ref _setFeaturesArgs.operationalParameterList);
                    if (_results.Status.Equals(0))
                    {
                        currentOperationalParameterList = new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER_LIST();
                        currentOperationalParameterList.operationalParameters = new System.Collections.Generic.List<INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER>();
                        // Only the name and alias are copied, leaving the values for
                        // getOperationalInfo to fill. Setting two parameters, for example, yields
                        // a two-entry read-back list in the same order.
                        for (int i = 0; i < _setFeaturesArgs.operationalParameterList.operationalParameters.Count; i++)
                        {
                            INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER newDeviceOperationalParam = new INTERLIB_SNDK_DEVICE_OPERATIONAL_PARAMETER();
                            newDeviceOperationalParam.parameterName = _setFeaturesArgs.operationalParameterList.operationalParameters[i].parameterName;
                            newDeviceOperationalParam.parameterNameAlias = _setFeaturesArgs.operationalParameterList.operationalParameters[i].parameterNameAlias;
                            currentOperationalParameterList.operationalParameters.Add(newDeviceOperationalParam);
                        }
                        // The read-back list asks for CURRENT values, while the args list's own
                        // page control is passed as the separate argument.
                        currentOperationalParameterList.pageControl = INTERLIB_SNDK_PAGE_CONTROL_TYPE.CURRENT;
                        getOperationalInfoStatus = api.getOperationalInfo(int.Parse(_setFeaturesArgs.td.PortHandle),
                        ref currentOperationalParameterList, _setFeaturesArgs.operationalParameterList.pageControl);
                    }
                }
                catch (Exception ex)
                {
                    // An exception from either library call or from int.Parse clears Status, so
                    // PrintResults prints no table even if the set itself had succeeded.
                    _results.Status = null;
                    ExceptionReporter.Print(ex, _setFeaturesArgs.td);
                }
            }
        }

        public override void PrintResults()
        {
            try
            {
                if (_results.Status == null)
                {
                    FormMain._MainForm.SetErrStatus("Command not executed/failed!");

                }
                else if (!_results.Status.Equals(0))
                {
                    String errorMsg = osv_interlib_api.getErrorString((int)_results.Status);
                    _results.Device.ReportWindow.AppendText(Environment.NewLine + errorMsg + Environment.NewLine, System.Drawing.FontStyle.Italic, System.Drawing.Color.Red);
                }
                else
                {
                    _tb = new Table();
                    _tb.Columns.Add("Operational Parameters");
                    _tb.Columns.Add("Changed Values");
                    // The third column shows each parameter's own operationStatus as text, which
                    // is separate from the overall Status.
                    _tb.Columns.Add("Operation Status");

                    // Format To Match MFG Table
                    _tb.Rows.Add(new object[] {
                        String.Concat(Enumerable.Repeat( "-" , 25 )),
                        String.Concat(Enumerable.Repeat( "-" , 25 )),
                        String.Concat(Enumerable.Repeat( "-" , 25 ))
                    });

                    // A successful read-back shows the device's current values. Otherwise the
                    // values the caller asked for are shown instead, with the same status column.
                    if (getOperationalInfoStatus.Equals(0))
                    {
                        for (int i = 0; i < _setFeaturesArgs.operationalParameterList.operationalParameters.Count; i++)
                        {
                            _tb.Rows.Add(new object[] {
                            _setFeaturesArgs.operationalParameterList.operationalParameters[i].parameterName,
                            currentOperationalParameterList.operationalParameters[i].parameterValue,
                            osv_interlib_api.getErrorString(_setFeaturesArgs.operationalParameterList.operationalParameters[i].operationStatus)
                        });
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _setFeaturesArgs.operationalParameterList.operationalParameters.Count; i++)
                        {
                            _tb.Rows.Add(new object[] {
                            _setFeaturesArgs.operationalParameterList.operationalParameters[i].parameterName,
                            _setFeaturesArgs.operationalParameterList.operationalParameters[i].parameterValue,
                            osv_interlib_api.getErrorString(_setFeaturesArgs.operationalParameterList.operationalParameters[i].operationStatus)
                        });
                        }
                    }

                    _results.Device.ReportWindow.AppendLine(_tb.ToString());
                    _results.Device.ReportWindow.AppendLine("---Set Operational Parameters Completed!---");
                    _results.Device.ReportWindow.AppendLine();
                }
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, _setFeaturesArgs.td);
            }
        }

        public class SetFeaturesResults : GenericCommandResults
        {
        }
    }
}
