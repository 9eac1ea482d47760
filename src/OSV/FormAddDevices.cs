/*
 * Builds the Add Devices dialog, which lists each unlocked test device in a grid so the user can
 * pick a test configuration, a test mode and an optional latest firmware per row, then turns every
 * checked row into a per-device test sequence. Load fills the rows, works out whether firmware
 * definition files (FDFs) exist, and restores each serial number's last configuration from a JSON
 * setting. Checking a row, editing a checked row or using Select All runs ValidateConfiguration,
 * which can uncheck the row again. Each row's Tag holds its OSVDevice, which all handlers read. OK
 * builds sequences through ConstructSequence and saves the serial-to-configuration map only if the
 * dialog result is still OK at the end.
 */
using osv_interlib;
using ObsaTec;
using ObsaTec.CustomClasses;
using ObsaTec.Lockouts;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using ObsaTec.OSV.DeviceSelection;
using ObsaTec.OSV.FDF;
using ObsaTec.OSV.TestExecution;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace ObsaTec.OSV
{
    public partial class FormAddDevices : Form
    {
        /// <summary>
        /// Text of the FDF column cell. ValidateConfiguration compares the cell against NotFound,
        /// so these strings must match what Load writes.
        /// </summary>
        const string Found = "Found";
        const string NotFound = "Not Found";

        /// <summary>
        /// Session handed to every OSVDevice created in Load.
        /// </summary>
        TestExecutionSession _testSession = null;
        public FormAddDevices(TestExecutionSession testSession)
        {
            InitializeComponent();
            // Attaching any handler to DataError stops DataGridView from showing its default error
            // dialog. Combo cells whose value is not in their item list therefore fail silently.
            this.dataGridView1.DataError += new DataGridViewDataErrorEventHandler(dataGridView1_DataError);
            _testSession = testSession;
        }

        void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }
        /// <summary>
        /// Recent configuration name per serial number. It is loaded from settings in Load, updated
        /// in btnOK_Click and written back only when OK succeeds.
        /// </summary>
        List<SerialNo2ConfigNameMap> serialNo2Config;
        private void AddDevices_Load(object sender, EventArgs e)
        {

            int colWidth = 0;
                
            // An empty setting means nothing has been saved yet, so the map starts empty rather
            // than being deserialized.
            if (string.IsNullOrEmpty(Properties.Settings.Default.SN2RecentConfigMap))
            {
                serialNo2Config = new List<SerialNo2ConfigNameMap>();
            }
            else
            {
                serialNo2Config = JsonConvert.DeserializeObject<List<SerialNo2ConfigNameMap>>(Properties.Settings.Default.SN2RecentConfigMap);
            }

            // Mode combo items are enum names as strings. Every other handler turns the cell text
            // back into Interlib_TestModeCode with Enum.Parse, so only these names are valid cell
            // values.
            clmnMode.Items.AddRange((from a in TestConfigurationProvider.getUserConfigurableTestMode()
                                     select a.ToString()).ToArray());

            foreach (var td in TestDevices.Devices)
            {
                // Locked devices get no row and can never be selected in this dialog.
                if (!td.IsLocked())
                {
                    OSVDevice device = new OSVDevice(td, this._testSession);

                    // The FDF lookup tries sources in order and stops at the first hit. First the
                    // device's own package folder, then the alternate folder for Pegasus products
                    // only, then, for SATA devices, a recursive search of the FDF root.
                    string fdfstatus = NotFound;

                    device.TestDevice.ReportWindow.DeviceLog.Write(string.Format("FDF location is '{0}'", device.FwPackagePath));
                    if (Directory.Exists(device.FwPackagePath))
                    {
                        fdfstatus = Found;
                    }
                    else if (td.ProductName == ProductNames.Pegasus && Directory.Exists(device.AlternateFwPackagePath))
                    {
                        device.FwPackagePath = device.AlternateFwPackagePath;
                        fdfstatus = Found;
                    }
                    else if (device.TestDevice.isSata() && Directory.Exists(ObsaTec.OSV.FDF.FDFUtils.FDFRootFolder))
                    {
                        // Searches for any .dob file whose name contains the firmware version. For
                        // version "ABC1" the pattern is "*ABC1*.dob". The folder of the first
                        // match becomes the device's package path.
                        FileInfo[] matching = new DirectoryInfo(FDFUtils.FDFRootFolder).GetFiles
                            (string.Format("*{0}*.dob", device.TestDevice.FirmwareVersion), SearchOption.AllDirectories);
                        if(matching != null && matching.Length > 0)
                        {
                            fdfstatus = Found;
                            device.FwPackagePath = matching[0].DirectoryName; 
                            
                        }
                    }
                    // Values follow the column order: unchecked, serial, part number, capacity,
                    // trimmed firmware, FDF status, no configuration yet, repair mode, empty
                    // latest firmware, and the "..." link text.
                    int idx = dataGridView1.Rows.Add(false, 
                        td.SerialNumber,
                        td.PartNumber.ActualPartNumber,
                        td.CapacityGB,
                        td.FirmwareVersion.Trim(),
                        fdfstatus,
                        null,
                        Enum.GetName(typeof(Interlib_TestModeCode), Interlib_TestModeCode.IT_MODE_REPAIR),
                        string.Empty,
                        "...");
                    dataGridView1.Rows[idx].Tag = device;

                    List<string> items = new List<string>();
                    foreach (var ts in device.AvailableTestSequences)
                    {
                        items.Add(ts.name);
                    }

                    DataGridViewComboBoxCell tc = (DataGridViewComboBoxCell)dataGridView1.Rows[idx].Cells[this.clmnTestConfiguration.Index];

                    // Each row gets its own list of configuration names, taken from that device's
                    // available test sequences.
                    tc.DataSource = items;
                    SerialNo2ConfigNameMap Recentconfig = serialNo2Config.FirstOrDefault(item => string.Equals(device.SerialNumber, item.SerialNumber));
                    // A remembered configuration wins over the device default. Either one is
                    // applied only if it is still in this row's list; otherwise the cell stays
                    // empty and the row fails validation when checked.
                    if (Recentconfig != null && items.Contains(Recentconfig.ConfigName))
                    {
                        tc.Value = Recentconfig.ConfigName;
                    }
                    else if (!string.IsNullOrEmpty(device.DefaultSequence) && items.Contains(device.DefaultSequence))
                    {
                        tc.Value = device.DefaultSequence;
                    }


                    colWidth++;
                }
            }
        }

        /// <summary>
        /// DialogResult starts as OK. Each failure resets it to None, which keeps the modal dialog
        /// open. Later steps test for OK, so one failure also skips the firmware prompt and the
        /// settings save.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            StringBuilder noLatestFWsel = new StringBuilder();
            List<OSVDevice> devicesWithoutLatestFW = new List<OSVDevice>();
            if (SelectedDevices.Length == 0)
            {
                this.errorProvider1.SetError(dataGridView1, "Select atleast one device for test execution!!!");
                DialogResult = DialogResult.None;
                return;
            }

            // Walks every row, not just checked ones. Mode is written to every device, but a
            // sequence is built and remembered only for checked rows.
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {

                OSVDevice device = row.Tag as OSVDevice;
                device.Mode = (Interlib_TestModeCode)Enum.Parse(typeof(Interlib_TestModeCode), row.Cells[clmnMode.Index].EditedFormattedValue.ToString());

                DataGridViewCell fwValueCell = dataGridView1.Rows[row.Index].Cells[clmnLatestFirmware.Index];



                #region custom disable tc
                interlib_test_sequence selected_ts = GetSelectedTestSequence(row);

                // A checked row whose configuration text matches no available sequence sets the
                // error. The loop still goes on to the remaining rows.
                if ((bool)row.Cells[clmnSelection.Index].FormattedValue)
                {
                    if (selected_ts == null)
                    {
                        this.errorProvider1.SetError(dataGridView1, "Test configuration not selected for one or more devices");
                        this.DialogResult = DialogResult.None;
                    }
                    else
                    {
                        // Collects checked devices whose built sequence would run the firmware
                        // update while no latest firmware was picked. The user is asked about them
                        // all at once after the loop.
                        if (requires_LatestFW(row))
                        {
                            if (string.IsNullOrEmpty(fwValueCell.EditedFormattedValue as string))
                            {
                                noLatestFWsel.AppendFormat("{0}\n", row.Cells[clmnSN.Index].Value);
                                devicesWithoutLatestFW.Add(device);
                            }
                        }

                        // The sequence is a clone with execute flags set for the chosen mode, so
                        // changes here leave the device's available sequences untouched.
                        device.SelectedSequence = ConstructSequence(selected_ts,
                            (string)row.Cells[clmnLatestFirmware.Index].EditedFormattedValue,
                            device.Mode);

                        // Upsert by serial number. An existing entry has its configuration name
                        // replaced, so each serial keeps one entry.
                        var item = serialNo2Config.FirstOrDefault<SerialNo2ConfigNameMap>(item1 => string.Equals(device.SerialNumber, item1.SerialNumber));
                        if(item == null)
                        {
                            item = new SerialNo2ConfigNameMap()
                            {
                                ConfigName = device.SelectedSequence.name,
                                SerialNumber = device.SerialNumber,
                            };
                            serialNo2Config.Add(item);
                        }
                        else
                        {
                            item.ConfigName = device.SelectedSequence.name;
                        }

                        
                    }
                }
                #endregion

                #region BlindSecure
                // For devices in Secure mode, four test cases are switched off after the sequence
                // is built. disableTestCase returns quietly if the sequence is null or lacks the
                // case.
                if (device.SecurityMode == OSVDevice.SecurityModes.Secure)
                {
                    disableTestCase(device.SelectedSequence, Interlib_TestCode.IT_TEST_HPA_ADDRESSBOUNDARY);
                disableTestCase(device.SelectedSequence, Interlib_TestCode.IT_TEST_DCO_ADDRESSBOUNDARY);
                disableTestCase(device.SelectedSequence, Interlib_TestCode.IT_TEST_SMARTATTRIBUTES_SETUP_AND_CHECK);
                disableTestCase(device.SelectedSequence, Interlib_TestCode.IT_TEST_SMARTATTRIBUTES_READ_AND_VERIFY);
            }
                #endregion
            }

            // Runs only if every checked row passed. Yes disables the firmware update test on just
            // the listed devices. No sets None so the user can choose firmware.
            if (this.DialogResult == DialogResult.OK && devicesWithoutLatestFW.Count > 0)
            {
                string missingFWSelectionMsg = string.Format("Update firmware test will be ignored for the following drives since latest firmware information is not provided. Do you want to continue? \n {0}", noLatestFWsel.ToString());
                var resp = MessageBox.Show(missingFWSelectionMsg, "Warning",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (resp == DialogResult.Yes)
                {
                    foreach (var drive in devicesWithoutLatestFW)
                    {
                        disableTestCase(drive.SelectedSequence, Interlib_TestCode.IT_TEST_UPDATE_FIRMWARE);
                    }
                }
                else
                {
                    this.DialogResult = DialogResult.None;
                }

            }
            // The map reaches the settings only on a successful OK, so a cancelled or failed
            // attempt does not persist its changes.
            if (this.DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.SN2RecentConfigMap = JsonConvert.SerializeObject(serialNo2Config);
                Properties.Settings.Default.Save();
            }
            
        }
        /// <summary>
        /// Returns the first available sequence whose name equals the configuration cell's
        /// displayed text. Returns null if nothing matches, including an empty cell.
        /// </summary>
        private interlib_test_sequence GetSelectedTestSequence(DataGridViewRow row)
        {
            OSVDevice device = row.Tag as OSVDevice;
            interlib_test_sequence selected_ts = null;
            foreach (var ts in device.AvailableTestSequences)
            {
                if (string.Equals(ts.name, row.Cells[clmnTestConfiguration.Index].EditedFormattedValue))
                {
                    selected_ts = ts;
                    break;
                }
            }
            return selected_ts;
        }
        /// <summary>
        /// Clones the sequence and sets each test case's execute flag from its testMode bit mask.
        /// TEST runs cases marked TEST or REPAIR, REPAIR runs only REPAIR, REWORK runs REWORK or
        /// REPAIR, and CUSTOM runs only CUSTOM. Any other mode runs cases carrying any of TEST,
        /// REWORK, REPAIR, REPAIR1 or REPAIR2. For example, a case marked only TEST gets flag 0 in
        /// REPAIR mode. Group flags are not changed.
        /// </summary>
        private interlib_test_sequence ConstructSequence(interlib_test_sequence seq, 
            string latestFW,Interlib_TestModeCode mode)
        {
            interlib_test_sequence ret = seq.Clone();

            foreach (interlib_test_group group in ret.testGroupsList)
            {
                foreach (interlib_test_case tc in group.testCasesList)
                {
                    if (mode == Interlib_TestModeCode.IT_MODE_TEST)
                    {
                        tc.executeFlag = Convert.ToByte((tc.testMode &
                            (uint)Interlib_TestModeCode.IT_MODE_TEST) == (uint)Interlib_TestModeCode.IT_MODE_TEST ||
                            (tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REPAIR) ==
                            (uint)Interlib_TestModeCode.IT_MODE_REPAIR);
                    }
                    else if (mode == Interlib_TestModeCode.IT_MODE_REPAIR)
                    {
                        tc.executeFlag = Convert.ToByte((tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REPAIR)
                            == (uint)Interlib_TestModeCode.IT_MODE_REPAIR);
                    }
                    else if (mode == Interlib_TestModeCode.IT_MODE_REWORK)
                    {
                        tc.executeFlag = Convert.ToByte((tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REWORK) ==
                            (uint)Interlib_TestModeCode.IT_MODE_REWORK || (tc.testMode &
                            (uint)Interlib_TestModeCode.IT_MODE_REPAIR) == (uint)Interlib_TestModeCode.IT_MODE_REPAIR);
                    }
                    else if (mode == Interlib_TestModeCode.IT_MODE_CUSTOM)
                    {
                        tc.executeFlag = Convert.ToByte((tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_CUSTOM) ==
                            (uint)Interlib_TestModeCode.IT_MODE_CUSTOM);
                    }
                    else
                    {
                        tc.executeFlag = Convert.ToByte((tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_TEST) ==
                            (uint)Interlib_TestModeCode.IT_MODE_TEST ||
                            (tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REWORK) == (uint)Interlib_TestModeCode.IT_MODE_REWORK ||
                            (tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REPAIR) == (uint)Interlib_TestModeCode.IT_MODE_REPAIR ||
                            (tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REPAIR1) == (uint)Interlib_TestModeCode.IT_MODE_REPAIR1 ||
                            (tc.testMode & (uint)Interlib_TestModeCode.IT_MODE_REPAIR2) == (uint)Interlib_TestModeCode.IT_MODE_REPAIR2);
                    }

                }
            }

            // If the sequence has a firmware update case and that case has a preferred-version
            // runtime parameter, the chosen firmware goes into it. The parameter is then appended
            // to the clone's test parameters, creating the list if needed. An empty latestFW is
            // written as is.
            interlib_test_case updateFw = ret.GetTestCase(Interlib_TestCode.IT_TEST_UPDATE_FIRMWARE);
            if (updateFw != null)
            {
                interlib_parameter fwParam = updateFw.GetRuntimeParameter(Interlib_ParameterName.IT_PRM_PREF_FW_VERSION);
                if(fwParam != null)
                {
                    fwParam.paramStrValue = latestFW;
                    if (updateFw.testParameters == null)
                        updateFw.testParameters = new List<interlib_parameter>();
                    updateFw.testParameters.Add(fwParam);
                }
            }

            
            return ret;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Only shows a warning that test sequences cannot be configured in this edition.
        /// </summary>
        private void btnTestSequence_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Not configurable in Field Edition", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);

        }

        /// <summary>
        /// Rebuilt on each read from the checkbox in column 0, which is clmnSelection.
        /// EditedFormattedValue also counts a check that is still being edited.
        /// </summary>
        internal OSVDevice[] SelectedDevices
        {
            get
            {
                List<OSVDevice> os = new List<OSVDevice>();
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    if (Convert.ToBoolean((row.Cells[0] as DataGridViewCheckBoxCell).EditedFormattedValue))
                    {
                        os.Add((OSVDevice)row.Tag);
                    }
                }
                return os.ToArray();
            }
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row, so only clicks on a data row's firmware link open the
            // picker.
            if (e.RowIndex != -1 && e.ColumnIndex == clmnPickFWBtn.Index)
            {
                using (FormFDFManager fwPicker = new FormFDFManager())
                {
                    fwPicker.StartPosition = FormStartPosition.CenterParent;
                    fwPicker.Mode = FDFManagerMode.FirmwareSelection;
                    var res = fwPicker.ShowDialog();
                    if (res == System.Windows.Forms.DialogResult.OK)
                    {
                        // Writing the cell raises CellValueChanged, so a checked row is validated
                        // again with the new firmware.
                        dataGridView1.Rows[e.RowIndex].Cells[clmnLatestFirmware.Index].Value = fwPicker.SelectedFirmware;
                    }
                }
            }
        }

        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

        }

        /// <summary>
        /// Commits checkbox and combo edits as soon as they happen, so CellValueChanged fires
        /// immediately instead of when the user leaves the cell.
        /// </summary>
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridView1.IsCurrentCellDirty)
            {
                dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Any change in a row whose checkbox is true re-validates that row with messages shown.
        /// When validation unchecks the box, the event fires again with false and does nothing
        /// more, so there is no loop.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if(e.RowIndex != -1)
            {
                DataGridViewRow row = dataGridView1.Rows[e.RowIndex];
                DataGridViewCheckBoxCell sel = (DataGridViewCheckBoxCell)row.Cells[clmnSelection.Index];
                

                // A direct cast: the selection cell must hold a bool. Rows.Add seeds it with
                // false.
                if ((bool)sel.Value)
                {
                    ValidateConfiguration(row, true);
                }
            }

        }
        /// <summary>
        /// Checks in order: a configuration is chosen; FDFs exist when the mode needs them; the
        /// built sequence runs at least one test; the device is not already running. The first
        /// failure unchecks the row and returns false. With showMsg false no prompt appears, so a
        /// device already in execution is always rejected.
        /// </summary>
        private bool ValidateConfiguration(DataGridViewRow row, bool showMsg)
        {
            bool isValid = true;
            DataGridViewCheckBoxCell sel = (DataGridViewCheckBoxCell)row.Cells[clmnSelection.Index];

            if (string.IsNullOrEmpty((string)row.Cells[clmnTestConfiguration.Index].EditedFormattedValue))
            {
                if (showMsg)
                {
                    MessageBox.Show("Test configuration is missing for selected drive, please install test configuration before selection!",
                    "Test Configuration Missing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                sel.Value = false;
                isValid = false;
                dataGridView1.InvalidateCell(sel);
            }
            else if (String.Equals((string)row.Cells[clmnFWPackageId.Index].EditedFormattedValue, NotFound)
                && requires_FDF(row))
            {
                if (showMsg)
                {
                    MessageBox.Show("Firmware definition files are missing for selected drive, please install firmware definition files before selection!",
                    "Firware Definition Files Missing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                
                sel.Value = false;
                isValid = false;
                dataGridView1.InvalidateCell(sel);
            }
            if (isValid)
            {
                Interlib_TestModeCode mode = (Interlib_TestModeCode)Enum.Parse(typeof(Interlib_TestModeCode), row.Cells[clmnMode.Index].EditedFormattedValue.ToString());
                interlib_test_sequence selected_ts = GetSelectedTestSequence(row);

                if (selected_ts != null)
                {
                    interlib_test_sequence seq = ConstructSequence(selected_ts,
                            (string)row.Cells[clmnLatestFirmware.Index].EditedFormattedValue,
                            mode);
                    bool anyTestsApplicable = false;
                    // Counts a test case only inside a group whose own execute flag is nonzero.
                    // ConstructSequence leaves group flags as they came from the configuration.
                    foreach (interlib_test_group group in seq.testGroupsList)
                    {
                        if (group.executeFlag != 0)
                        {
                            foreach (interlib_test_case tc in group.testCasesList)
                            {
                                if (tc.executeFlag != 0)
                                {
                                    anyTestsApplicable = true;
                                    break;
                                }
                            }
                            if (anyTestsApplicable)
                                break;
                        }
                    }

                    if (!anyTestsApplicable)
                    {
                        if (showMsg)
                        {
                            MessageBox.Show(string.Format("None of tests in the selected configuration '{0}' is applicable for mode '{1}'. Please change the mode or add more tests to the configuration!",
                                selected_ts.name, Enum.GetName(typeof(Interlib_TestModeCode), mode)),
                            "No test selected from configuration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        
                        sel.Value = false;
                        isValid = false;
                        dataGridView1.InvalidateCell(sel);
                    }
                }
            }
            if(isValid)
            {
                OSVDevice device = row.Tag as OSVDevice;
                if (TestExecutionManager.IsExecutionInProgress(device.TestDevice))
                {
                    // Defaults to No, so declining the prompt and having no prompt both deselect
                    // the row. Only an explicit Yes keeps it.
                    var res = DialogResult.No;
                    if (showMsg)
                    {
                        res = MessageBox.Show("Test execution for this device is already in progress &  do you want to select anyway?", "Warning",
                           MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    }
                    if (res == DialogResult.No)
                    {
                        sel.Value = false;
                        isValid = false;
                    }
                } 
            }
            return isValid;
        }

        /// <summary>
        /// FDFs are required in every mode except REWORK and REPAIR, read from the row's current
        /// mode cell.
        /// </summary>
        private bool requires_FDF(DataGridViewRow row)
        {
            Interlib_TestModeCode mode = (Interlib_TestModeCode)Enum.Parse(typeof(Interlib_TestModeCode), row.Cells[clmnMode.Index].EditedFormattedValue.ToString());
            return mode != Interlib_TestModeCode.IT_MODE_REWORK && mode != Interlib_TestModeCode.IT_MODE_REPAIR;
            
        }
        /// <summary>
        /// Builds the sequence the same way btnOK_Click will, then reports whether the firmware
        /// update case would run. Returns false when the sequence has no such case.
        /// </summary>
        private bool requires_LatestFW(DataGridViewRow row)
        {
            Interlib_TestModeCode mode = (Interlib_TestModeCode)Enum.Parse(typeof(Interlib_TestModeCode), row.Cells[clmnMode.Index].EditedFormattedValue.ToString());


            interlib_test_sequence selected_ts = GetSelectedTestSequence(row);

            selected_ts = ConstructSequence(selected_ts,
                            (string)row.Cells[clmnLatestFirmware.Index].EditedFormattedValue,
                            mode);

            if (selected_ts != null)
            {
                interlib_test_case tc = selected_ts.GetTestCase(Interlib_TestCode.IT_TEST_UPDATE_FIRMWARE);
                if (tc != null)
                {
                    return Convert.ToBoolean(tc.executeFlag);
                }
            }

            return false;
        }
        /// <summary>
        /// Returns true only when the case was found and its execute flag cleared.
        /// </summary>
        private bool disableTestCase(interlib_test_sequence selected_ts, Interlib_TestCode tc)
        {
            if (selected_ts != null)
            {
                interlib_test_case testCase = selected_ts.GetTestCase(tc);
                if (testCase != null)
                {
                    testCase.executeFlag = Convert.ToByte(false);
                    return true;
                }
            }
            return false;
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Applies one mode, and optionally one firmware, from a prompt to every row, then checks
        /// each row that validates. An empty firmware choice leaves each row's existing firmware
        /// untouched.
        /// </summary>
        private void linkSelectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Interlib_TestModeCode selectedTestMode = Interlib_TestModeCode.IT_MODE_TEST;
            string selectedFirmware = string.Empty;
            using (DeviceConfiguration promptConfig = new DeviceConfiguration())
            {
                promptConfig.StartPosition = FormStartPosition.CenterParent;
                if (DialogResult.OK == promptConfig.ShowDialog())
                {

                    selectedTestMode = promptConfig.SelectedMode;
                    selectedFirmware = promptConfig.SelectedFirmware;
                    StringBuilder failedDevices = new StringBuilder();

                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {
                        
                        DataGridViewCheckBoxCell sel = (DataGridViewCheckBoxCell)row.Cells[clmnSelection.Index];
                        // The mode is written as the enum name, matching the mode combo items, so
                        // the later Enum.Parse calls succeed.
                        row.Cells[clmnMode.Index].Value = selectedTestMode.ToString();
                       
                        if (!string.IsNullOrEmpty(selectedFirmware))
                        {
                            row.Cells[clmnLatestFirmware.Index].Value = selectedFirmware;   
                        }
                        // Validates without messages, then reports every failure in one list.
                        // Setting the checkbox true raises CellValueChanged, which validates the
                        // row once more with messages enabled.
                        if (ValidateConfiguration(row, false))
                        {
                            sel.Value = true;
                        }
                        else
                        {
                            failedDevices.AppendFormat("{0}\n",row.Cells[clmnSN.Index].Value);
                        }
                    }

                    if (failedDevices.Length > 0)
                    {
                        string msg = string.Format("Unable to select below drives because of missing configurations or \n test execution is already in progress \n {0}", failedDevices.ToString());

                        MessageBox.Show(msg, "Unable to select all drives", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }

               
            
        }
    }

}
