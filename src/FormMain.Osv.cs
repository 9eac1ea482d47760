using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObsaTec.Helpers;
using ObsaTec.OSV;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using ObsaTec.OSV.FDF;
using ObsaTec.OSV.TestExecution;
using ObsaTec.Properties;
using osv_interlib;
using WeifenLuo.WinFormsUI.Docking;

namespace ObsaTec
{
    /// <summary>
    /// The OSV workspace: the drives chosen for a run, the test sequence and a report per drive,
    /// shown in place of the device view; the run of the chosen sequences, its stop, and the
    /// firmware definition and test configuration store.
    /// </summary>
    public partial class FormMain
    {
        private OSVPanel _osvPanel;
        private TestExecutionManager _osvExecution;
        private OSVDevice[] _osvDevices = new OSVDevice[0];
        private List<TestReport> _osvReports = new List<TestReport>();
        private OSVDevice _osvSelectedDevice;
        private ToolStripMenuItem _osvWorkspaceItem;
        private ToolStripMenuItem _osvRunItem;
        private ToolStripMenuItem _osvStopItem;
        private ToolStripButton _osvRunButton;

        partial void InitializeOsvMenu()
        {
            ToolStripMenuItem osv = _AddMenuItem(_GetMenu("Test"), "OSV", Resources.OSV, null);
            _osvWorkspaceItem = _AddMenuItem(osv, "OSV Workspace", Resources.OSV, (s, e) => ShowOsvWorkspace(!_osvWorkspaceItem.Checked));
            _osvRunItem = _AddMenuItem(osv, "Add Devices and Run...", Resources.Test, osvRunItem_Click);
            _osvStopItem = _AddMenuItem(osv, "Stop", Resources.stop, (s, e) => StopOsv());
            _osvStopItem.Enabled = false;
            osv.DropDownItems.Add(new ToolStripSeparator());
            _AddMenuItem(osv, "Manage FDFs and Configurations...", Resources.TestSequence, osvManageItem_Click);
            _AddMenuItem(osv, "Export FDFs and Configurations...", null, (s, e) => FDFUtils.ExportFDFAndConfigs(_OsvManifest(), OsvStarted, OsvProgress, OsvCompleted));
            _AddMenuItem(osv, "Import FDFs and Configurations...", null, (s, e) => FDFUtils.ImportFDFAndConfigs(_OsvManifest(), OsvStarted, OsvProgress, OsvCompleted));
            osv.DropDownItems.Add(new ToolStripSeparator());
            _AddMenuItem(osv, "Export Drive Results", Resources.Save_6530, (s, e) => ExportOsvResults(_osvSelectedDevice));
            _AddMenuItem(osv, "Drive Test History...", null, osvHistoryItem_Click);
            _AddToolButton("OSV Workspace", Resources.OSV, (s, e) => ShowOsvWorkspace(!_osvWorkspaceItem.Checked));
            _osvRunButton = _AddToolButton("OSV Add Devices and Run", Resources.Test, osvRunItem_Click);
        }

        /// <summary>
        /// Shows the OSV workspace in place of the device view, or the device view again.
        /// </summary>
        public void ShowOsvWorkspace(bool show)
        {
            if (_osvPanel == null)
            {
                _osvPanel = new OSVPanel(this) { Dock = DockStyle.Fill };
                Controls.Add(_osvPanel);
                _osvPanel.BringToFront();
                // The workspace's own report belongs to no drive: it logs to the application log.
                OsvLog.DeviceLog = Program._ApplicationLog;
                OsvDrivesList.OnDriveSelectionChanged = OsvDriveSelected;
                OsvSequenceView.TestSequence.SelectionChanged = (from, to) =>
                {
                    TestReport report = _OsvReport(_osvSelectedDevice);
                    if (report != null && to != null)
                    {
                        report.OnTestObjectSelection(to.Test);
                    }
                };
            }
            _osvPanel.Visible = show;
            dockPanelMain.Visible = !show;
            _osvWorkspaceItem.Checked = show;
        }

        public OSVPanel OsvPanel { get { return _osvPanel; } }

        private OSVDrivesList OsvDrivesList { get { return _osvPanel.Contents.OfType<OSVDrivesList>().First(); } }

        private OSVTestSequenceDockContent OsvSequenceView { get { return _osvPanel.Contents.OfType<OSVTestSequenceDockContent>().First(); } }

        /// <summary>
        /// The workspace's own report (not a drive's): FDF export and import write there.
        /// </summary>
        private FormRtfReport OsvLog { get { return _osvPanel.Contents.OfType<FormRtfReport>().First(c => !(c is TestReport)); } }

        /// <summary>
        /// The drives picked in the device selection, for a new session.
        /// </summary>
        private void osvRunItem_Click(object sender, EventArgs e)
        {
            TestExecutionSession session = new TestExecutionSession(DateTime.Now.ToString(Globals._APP_LOG_TIME_STAMP_FORMAT));
            using (FormAddDevices addDevices = new FormAddDevices(session))
            {
                addDevices.StartPosition = FormStartPosition.CenterParent;
                if (addDevices.ShowDialog(this) == DialogResult.OK)
                {
                    RunOsv(addDevices.SelectedDevices);
                }
            }
        }

        /// <summary>
        /// Runs each device's selected sequence: a report per device, the events to the drive
        /// list, the sequence view and the reports, the results written as each device ends.
        /// </summary>
        public void RunOsv(OSVDevice[] devices)
        {
            ShowOsvWorkspace(true);
            TestExecutionManager execution = new TestExecutionManager();
            if (!execution.Lock_SingleTon())
            {
                SetErrStatus("An OSV test run is already in progress");
                return;
            }
            _osvExecution = execution;

            foreach (TestReport old in _osvReports)
            {
                old.Close();
            }
            _osvReports.Clear();
            _osvDevices = devices;
            _osvSelectedDevice = null;
            OsvDrivesList.Populate(devices);
            foreach (OSVDevice device in devices)
            {
                TestReport report = new TestReport();
                report.OSVDevice = device;
                report.Show(_osvPanel, DockState.Document);
                _osvReports.Add(report);
                execution.OnExecutionEvent += report.ExecutionEventHandler;
            }
            execution.OnExecutionEvent += OsvDrivesList.ExecutionEventHandler;
            execution.OnExecutionEvent += OsvSequenceView.TestSequence.ExecutionEventHandler;
            execution.OnExecutionEvent += OsvExecutionEvent;
            execution.OnExecutionCompleted += OsvExecutionCompleted;
            execution.Initialize(devices.Select(d => new TestExecutionContext(d)).ToList());
            if (devices.Length > 0)
            {
                OsvDrivesList.SelectDevice(devices[0]);
            }

            _osvRunItem.Enabled = _osvRunButton.Enabled = false;
            _osvStopItem.Enabled = true;
            SetErrStatus(string.Format("OSV test run started on {0} device(s)", devices.Length));
            execution.Execute();
        }

        /// <summary>
        /// Cancels the run: the cases not yet finished end as cancelled.
        /// </summary>
        public void StopOsv()
        {
            if (_osvExecution != null && _osvExecution.IsRunning)
            {
                SetErrStatus("Stopping the OSV test run...");
                _osvExecution.Stop();
            }
        }

        /// <summary>
        /// Runs on the engine's thread: asks for a test case's runtime inputs, and writes a
        /// device's results when its sequence has ended.
        /// </summary>
        private void OsvExecutionEvent(OSVDevice device, interlib_osv_event osv_event)
        {
            if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_REQUIRES_INPUT && osv_event.testCase != null)
            {
                this.SafeInvoke(f => osv_event.testCase.GetRuntimeInputs());
            }
            else if (osv_event.objType == INTERLIB_OSV_EVENT_OBJECT_TYPES.OSV_EVENT_OBJECT_TEST_SEQUENCE
                && osv_event.state != INTERLIB_OSV_EVENTS_STATE.INTERLIB_OSV_START)
            {
                TestReport report = _OsvReport(device);
                string csv = _OsvResultCsv(osv_event.testSequence);
                device.WriteResultCSVText(csv);
                if (Settings.Default.OSVGenerateInspectorOutput)
                {
                    device.WriteResultInspectorCSVText(csv);
                }
                device.WriteDriveTestResultsInJSON(osv_event.GetStateString());
                osv_event.testSequence.DecodeDriveEssentials(report, osv_event, device);
                ExportOsvResults(device);
            }
        }

        private void OsvExecutionCompleted()
        {
            this.SafeInvoke(f =>
            {
                _osvExecution.Unlock_SingleTon();
                _osvRunItem.Enabled = _osvRunButton.Enabled = true;
                _osvStopItem.Enabled = false;
                SetErrStatus("OSV test run completed");
            });
        }

        /// <summary>
        /// A drive picked in the drive list: its report and its sequence are shown.
        /// </summary>
        private void OsvDriveSelected(OSVDevice device, bool selected)
        {
            if (selected)
            {
                _osvSelectedDevice = device;
                TestReport report = _OsvReport(device);
                if (report != null)
                {
                    report.Activate();
                }
                OsvSequenceView.TestSequence.LoadSequence(device.SelectedSequence);
            }
        }

        private TestReport _OsvReport(OSVDevice device)
        {
            return _osvReports.FirstOrDefault(r => r.OSVDevice == device);
        }

        /// <summary>
        /// One line per enabled test case: group, test case, result, status.
        /// </summary>
        private static string _OsvResultCsv(interlib_test_sequence ts)
        {
            StringBuilder csv = new StringBuilder("Test Group,Test Case,Result,Status");
            csv.AppendLine();
            foreach (interlib_test_group tg in ts.testGroupsList.Where(g => g.executeFlag != 0))
            {
                foreach (interlib_test_case tc in tg.testCasesList.Where(c => c.executeFlag != 0))
                {
                    string result = new interlib_osv_event { state = tc.State }.GetStateString();
                    csv.AppendFormat("{0},{1},{2},{3}", tg.Name, tc.testCaseName, result, tc.testCaseResult);
                    csv.AppendLine();
                }
            }
            return csv.ToString();
        }

        /// <summary>
        /// Zips the drive's data folder, with its log, beside it; the paths go to its report.
        /// </summary>
        public void ExportOsvResults(OSVDevice device)
        {
            if (device == null)
            {
                SetErrStatus("No OSV drive selected");
                return;
            }
            PathUtils.ExportResults(device, device.TestDevice.DeviceLog.FileName, OsvStarted, OsvProgress, OsvCompleted);
        }

        private void osvManageItem_Click(object sender, EventArgs e)
        {
            using (FormFDFManager manager = new FormFDFManager())
            {
                manager.StartPosition = FormStartPosition.CenterParent;
                manager.Mode = FDFManagerMode.Manage;
                manager.OnFDFMangerEvent = SetErrStatus;
                manager.ShowDialog(this);
            }
        }

        /// <summary>
        /// The test history of the drive picked in the OSV drive list, else of the first selected
        /// device tile.
        /// </summary>
        private void osvHistoryItem_Click(object sender, EventArgs e)
        {
            string serialNumber = _osvSelectedDevice != null ? _osvSelectedDevice.SerialNumber
                : _FormDevices.SelectedDevices.Select(td => td.SerialNumber).FirstOrDefault();
            if (serialNumber == null)
            {
                SetErrStatus("No device selected");
                return;
            }
            using (DriveTestHistory history = new DriveTestHistory(serialNumber))
            {
                history.StartPosition = FormStartPosition.CenterParent;
                history.ShowDialog(this);
            }
        }

        /// <summary>
        /// The manifest of the local FDF store; a first export starts it at version 0.
        /// </summary>
        private static FDFManifest _OsvManifest()
        {
            if (File.Exists(PathUtils.ManifestPath))
            {
                return SerializationUtils.DeserializeFromPath<FDFManifest>(PathUtils.ManifestPath);
            }
            FDFManifest manifest = new FDFManifest();
            Directory.CreateDirectory(PathUtils.OSVPath);
            File.WriteAllText(PathUtils.ManifestPath, SerializationUtils.Serialize(manifest));
            return manifest;
        }

        /// <summary>
        /// Where a long operation reports: the device's report, else the workspace's own.
        /// </summary>
        private FormRtfReport _OsvOutput(OSVDevice device)
        {
            return (FormRtfReport)_OsvReport(device) ?? this.SafeInvoke(f => { ShowOsvWorkspace(true); return OsvLog; });
        }

        private void OsvStarted(string message, OSVDevice device)
        {
            SetErrStatus(message);
            _OsvOutput(device).AppendLine(message);
        }

        private void OsvProgress(int progress, LongRunningOperationMessage message, OSVDevice device)
        {
            if (string.IsNullOrEmpty(message.Message))
            {
                return;
            }
            FormRtfReport output = _OsvOutput(device);
            if (message.AddAsLink)
            {
                output.AppendHyperlink(message.Message);
            }
            else
            {
                output.AppendLine(message.Message);
            }
        }

        private void OsvCompleted(bool passed, string message, OSVDevice device)
        {
            SetErrStatus(passed ? "Done" : message);
            if (!string.IsNullOrEmpty(message))
            {
                _OsvOutput(device).AppendText(Environment.NewLine + message, passed ? FontStyle.Regular : FontStyle.Bold, passed ? Color.Blue : Color.Red);
            }
        }
    }
}
