/*
 * Runs the OSV test feature against sample SAS and SATA drives through its forms. A test starts
 * the main window, installs a test sequence for the discovered part numbers, ticks drives in the
 * add-devices grid and runs them. It then checks reports, drive tiles, result CSVs, zips and
 * history lists. InstallConfig reads the discovered devices, so it comes after TestApp.Start.
 * Private members of the forms are reached by reflection with _ANY, and modal message boxes are
 * answered by CloseNextMessageBox from a timer on the window's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.Lockouts;
using ObsaTec.OSV;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using ObsaTec.OSV.FDF;
using ObsaTec.OSV.TestExecution;
using osv_interlib;
using Xunit;

namespace GaldaBex.Tests
{
    public class OsvTests
    {
        /// <summary>
        /// Public and non-public instance members, for the forms' private fields, handlers and
        /// properties.
        /// </summary>
        private const BindingFlags _ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void RunOfBuiltInSequenceOnTwoDrivesCompletesWithReportsAndResults()
        {
            string drives = TestApp.CopySampleDrives("0-sas", "1-sata");
            // osv_fail.txt in the SATA folder names the case that fails there, so the same
            // sequence passes on one drive and fails on the other.
            File.WriteAllText(Path.Combine(drives, "1-sata", "osv_fail.txt"), "Format corrupt\n");
            FormMain form = TestApp.Start(drives);
            string config = InstallConfig("Field Test");
            try
            {
                // Every discovered drive is ticked: here the SAS and the SATA one.
                OSVDevice[] devices = ChooseDevices(TestDevices.Devices.Count);
                form.RunOsv(devices);
                TestApp.Pump(() => form.StatusText == "OSV test run completed", 60000);
                // A further 500 ms lets messages queued after the status change run before the
                // checks.
                TestApp.Pump(() => false, 500);

                Assert.Equal("OSV test run completed", form.StatusText);
                foreach (OSVDevice device in devices)
                {
                    string report = ReportText(form, device);
                    Assert.Contains("Test Sequence [Field Test], Test Mode [IT_MODE_REPAIR]Started", report);
                    Assert.Contains("Exported results are stored in following locations.", report);
                    // Single expects exactly one ExecutionResult CSV in the drive's data folder.
                    string csv = File.ReadAllText(Directory.GetFiles(device.DriveDataPath, "ExecutionResult_*.csv").Single());
                    // Expected result codes are 0 for this Passed case and -7 for this Failed one;
                    // the stop test expects -6 for Cancelled.
                    Assert.Contains(device.TestDevice.isSata() ? "Format corrupt,Failed,-7" : "Format corrupt,Passed,0", csv);
                    // The data folder is also archived beside itself as a zip of the same name.
                    Assert.True(File.Exists(device.DriveDataPath + ".zip"));
                    // After the run, the drive tile's PartNumber shows the outcome.
                    Assert.Equal(device.TestDevice.isSata() ? "Test Failed" : "Test Completed", DriveTile(form, device).PartNumber);
                    using (DriveTestHistory history = new DriveTestHistory(device.SerialNumber))
                    {
                        // The history list must hold an item with the outcome as its text and the
                        // drive's data path in its third column, SubItems[2].
                        Assert.Contains(history.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>(),
                            item => item.Text == (device.TestDevice.isSata() ? "Failed" : "Passed") && item.SubItems[2].Text == device.DriveDataPath);
                    }
                }
                // Only the SATA drive's report carries the failure line.
                Assert.Contains("Test case failed", ReportText(form, devices.Single(d => d.TestDevice.isSata())));
            }
            finally
            {
                File.Delete(config);
                form.Close();
            }
        }

        [Fact]
        public void StopDuringRunCancelsTheRemainingTestCases()
        {
            FormMain form = TestApp.Start(TestApp.CopySampleDrives("0-sas"));
            string config = InstallConfig("Field Test");
            try
            {
                OSVDevice device = ChooseDevices(1).Single();
                form.RunOsv(new[] { device });
                // Stop is clicked only after the report shows Started, so the run has begun and
                // its remaining cases can be cancelled.
                TestApp.Pump(() => ReportText(form, device).Contains("Started"));
                MenuItem(form, "Stop").PerformClick();
                TestApp.Pump(() => form.StatusText == "OSV test run completed");
                TestApp.Pump(() => false, 500);

                Assert.Contains("Cancelled", ReportText(form, device));
                Assert.Equal("Test Cancelled", DriveTile(form, device).PartNumber);
                // Cancelled cases are written to the result CSV with code -6.
                Assert.Contains(",Cancelled,-6", File.ReadAllText(Directory.GetFiles(device.DriveDataPath, "ExecutionResult_*.csv").Single()));
            }
            finally
            {
                File.Delete(config);
                form.Close();
            }
        }

        [Fact]
        public void SavedSequenceLoadsBackWithTheTemplateTestModes()
        {
            interlib_test_sequence template = TestSequenceSerializer.GetOptimusTemplateTestSequence();
            // Every template case has a non-zero mode, so a zero left after loading would show in
            // the comparison.
            Assert.All(Cases(template), tc => Assert.NotEqual(0u, tc.testMode));

            // Saved as a version-2 file without modes: loading recomputes them from the test codes.
            interlib_test_sequence saved = TestSequenceSerializer.GetOptimusTemplateTestSequence();
            saved.name = "Old Modes";
            // A version-2 file whose modes are all zero. Loading must derive each mode again from
            // its test code so that every case matches the template.
            saved.def_version = 2;
            Cases(saved).ForEach(tc => tc.testMode = 0);
            string file = Path.Combine(TestConfigurationProvider.Instance.TestConfigurationsPath, "Old Modes.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, TestSequenceSerializer.ToXML(saved));
            try
            {
                // Reloads the list so that the new file is read.
                TestConfigurationProvider.Instance.InitializeSequenceList();
                interlib_test_sequence loaded = TestConfigurationProvider.Instance.AllTestSequences["Old Modes"];
                // Describe joins code, name, mode, execute flag and description, so any mode
                // difference shows in the compared strings.
                Assert.Equal(Cases(template).Select(Describe), Cases(loaded).Select(Describe));
                Assert.Equal(template.partNumbers, loaded.partNumbers);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LockedOutDriveAndDriveWithoutFdfAreRefused()
        {
            FormMain form = TestApp.Start(TestApp.CopySampleDrives("0-sas", "1-sata"));
            string config = InstallConfig("Field Test");
            FormAddDevices addDevices = null;
            try
            {
                TestDevice sas = TestDevices.Devices.Single(td => !td.isSata());
                // Locking out the SAS drive leaves only the SATA one in the grid.
                DeviceLockouts.Lockout(new[] { sas });
                addDevices = new FormAddDevices(new TestExecutionSession("s1"));
                addDevices.Show();
                TestApp.Pump(() => false, 300);
                DataGridView grid = Field<DataGridView>(addDevices, "dataGridView1");
                // Column 1 of each row holds the drive's serial number.
                Assert.Equal(new[] { TestDevices.Devices.Single(td => td.isSata()).SerialNumber }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value));

                Field<Button>(addDevices, "btnOK").PerformClick();
                // OK with no row ticked is refused through the error provider on the grid, not a
                // message box.
                Assert.Equal("Select atleast one device for test execution!!!", Field<ErrorProvider>(addDevices, "errorProvider1").GetError(grid));

                // A mode that is neither rework nor repair needs the firmware definition files.
                grid.Rows[0].Cells["clmnMode"].Value = Interlib_TestModeCode.INTERLIB_TM_REPORT_LENGTH.ToString();
                // Ticking the row with that mode raises the missing-files box, and the tick is
                // taken back.
                string message = CloseNextMessageBox(() => grid.Rows[0].Cells[0].Value = true);
                Assert.StartsWith("Firmware definition files are missing for selected drive", message);
                Assert.False((bool)grid.Rows[0].Cells[0].Value);
            }
            finally
            {
                DeviceLockouts.ClearLockouts();
                File.Delete(config);
                if (addDevices != null)
                {
                    addDevices.Close();
                }
                form.Close();
            }
        }

        [Fact]
        public void PickedLatestFirmwareIsUpdatedOnTheDrive()
        {
            string drives = TestApp.CopySampleDrives("0-sas");
            FormMain form = TestApp.Start(drives);
            string config = InstallConfig("Field Test");
            // A uniquely named folder in the FDF store holding one .dob, removed again in finally.
            string store = Path.Combine(PathUtils.FDFPath, "Test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "latest.dob"), "latest firmware image");
            try
            {
                OSVDevice device;
                using (FormAddDevices addDevices = new FormAddDevices(new TestExecutionSession(Guid.NewGuid().ToString("N"))))
                {
                    addDevices.Show();
                    TestApp.Pump(() => false, 300);
                    DataGridView grid = Field<DataGridView>(addDevices, "dataGridView1");
                    // Row 0 is the only drive, the SAS one.
                    grid.Rows[0].Cells[0].Value = true;
                    // The "..." picker: open the store's folders and take OK on the .dob (or
                    // close it after 10 s).
                    Timer picker = new Timer { Interval = 100 };
                    // Counts polls made while the manager is open. After 100 of them, about 10 s
                    // at 100 ms, the picker is closed without a choice.
                    int ticks = 0;
                    picker.Tick += (s, e) =>
                    {
                        FormFDFManager manager = Application.OpenForms.OfType<FormFDFManager>().FirstOrDefault();
                        if (manager != null)
                        {
                            TreeView tree = Field<TreeView>(manager, "fdfTree1");
                            tree.ExpandAll();
                            // The .dob is matched by its own name and its parent folder's name, so
                            // a file of that name elsewhere in the store is ignored.
                            TreeNode dob = AllNodes(tree.Nodes).FirstOrDefault(n => n.Text == "latest.dob" && n.Parent.Text == Path.GetFileName(store));
                            if (dob != null || ++ticks > 100)
                            {
                                picker.Stop();
                                tree.SelectedNode = dob;
                                // With the .dob selected, btnRemoveSelected is clicked, and the
                                // row's latest-firmware cell is then expected to name the file.
                                // Otherwise btnClose is clicked with nothing selected.
                                Field<Button>(manager, dob != null ? "btnRemoveSelected" : "btnClose").PerformClick();
                            }
                        }
                    };
                    picker.Start();
                    // Calling the cell-click handler for row 0 in the pick column opens the
                    // picker, which the timer answers meanwhile.
                    typeof(FormAddDevices).GetMethod("dataGridView1_CellClick", _ANY).Invoke(addDevices, new object[] { grid, new DataGridViewCellEventArgs(grid.Columns["clmnPickFWBtn"].Index, 0) });
                    Assert.EndsWith("latest.dob", (string)grid.Rows[0].Cells["clmnLatestFirmware"].Value);

                    Field<Button>(addDevices, "btnOK").PerformClick();
                    Assert.Equal(DialogResult.OK, addDevices.DialogResult);
                    // SelectedDevices is not public, so it is read by reflection.
                    device = ((OSVDevice[])typeof(FormAddDevices).GetProperty("SelectedDevices", _ANY).GetValue(addDevices)).Single();
                }
                form.RunOsv(new[] { device });
                TestApp.Pump(() => form.StatusText == "OSV test run completed", 60000);

                Assert.Contains("Update firmware,Passed,0", File.ReadAllText(Directory.GetFiles(device.DriveDataPath, "ExecutionResult_*.csv").Single()));
                // The update must write the picked image into the SAS sample drive's firmware.bin.
                Assert.Equal("latest firmware image", File.ReadAllText(Path.Combine(drives, "0-sas", "firmware.bin")));
            }
            finally
            {
                Directory.Delete(store, true);
                File.Delete(config);
                form.Close();
            }
        }

        [Fact]
        public void FdfManagerDeletesOnlyInManageModeAndGoesOnPastAnItemItCannotRemove()
        {
            string store = Path.Combine(PathUtils.FDFPath, "Test-" + Guid.NewGuid().ToString("N"));
            string[] folders = { store + "-a", store + "-b" };
            foreach (string folder in folders)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "fw.dob"), "firmware image");
            }
            try
            {
                // The Delete key in the firmware picker deletes nothing.
                using (FormFDFManager picker = new FormFDFManager { Mode = FDFManagerMode.FirmwareSelection })
                {
                    picker.Show();
                    TestApp.Pump(() => false, 300);
                    // The Delete key handler is called directly with a null sender. In
                    // FirmwareSelection mode the file must survive.
                    typeof(FormFDFManager).GetMethod("fdfTree1_KeyUp", _ANY).Invoke(picker, new object[] { null, new KeyEventArgs(Keys.Delete) });
                    Assert.True(File.Exists(Path.Combine(folders[0], "fw.dob")));
                }

                // In the manager, a checked folder that is gone by then is reported, and the other is still removed.
                List<string> events = new List<string>();
                // OnFDFMangerEvent collects the manager's messages in events.
                using (FormFDFManager manager = new FormFDFManager { Mode = FDFManagerMode.Manage, OnFDFMangerEvent = events.Add })
                {
                    manager.Show();
                    TreeView tree = Field<TreeView>(manager, "fdfTree1");
                    // Polls for up to 10000 ms until both test folders show as nodes, expanding
                    // the tree on each try.
                    TestApp.Pump(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Count(n => n.Text.StartsWith(Path.GetFileName(store))) == 2; }, 10000);
                    foreach (TreeNode node in AllNodes(tree.Nodes).Where(n => n.Text.StartsWith(Path.GetFileName(store))).ToList())
                    {
                        node.Checked = true;
                    }
                    // Deleted after being checked but before removal, so removing this item fails.
                    Directory.Delete(folders[0], true);

                    // The first box, the confirmation, gets Yes; later ones, such as the summary,
                    // get OK, and all their texts come back joined.
                    string boxes = CloseNextMessageBox(() => Field<Button>(manager, "btnRemoveSelected").PerformClick(), DialogResult.Yes);

                    Assert.False(Directory.Exists(folders[1]));
                    // The failure event names the first folder followed by a quote mark.
                    Assert.Contains(events, e => e.StartsWith("Unable to remove FDF item") && e.Contains(Path.GetFileName(folders[0]) + "'"));
                    Assert.Contains("1 of the selected items could not be deleted", boxes);
                }
            }
            finally
            {
                // Only folders still present are removed.
                foreach (string folder in folders.Where(Directory.Exists))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void ExportDriveResultsAfterARunArchivesTheCurrentResults()
        {
            FormMain form = TestApp.Start(TestApp.CopySampleDrives("0-sas"));
            string config = InstallConfig("Field Test");
            try
            {
                OSVDevice device = ChooseDevices(1).Single();
                form.RunOsv(new[] { device });
                TestApp.Pump(() => form.StatusText == "OSV test run completed", 60000);
                // The file is written after the run, so finding it in the zip shows that export
                // archives the folder as it is now.
                File.WriteAllText(Path.Combine(device.DriveDataPath, "note.txt"), "written after the run");

                string box = CloseNextMessageBox(() => MenuItem(form, "Export Drive Results").PerformClick());

                // Export must show no message box at all.
                Assert.Null(box);
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(device.DriveDataPath + ".zip"))
                {
                    Assert.Contains(zip.Entries, entry => entry.FileName == "note.txt");
                }
            }
            finally
            {
                File.Delete(config);
                form.Close();
            }
        }

        /// <summary>
        /// The Optimus template under a name of its own, for the part numbers of the discovered
        /// drives, saved where the test configurations are loaded from.
        /// </summary>
        private static string InstallConfig(string name)
        {
            interlib_test_sequence ts = TestSequenceSerializer.GetOptimusTemplateTestSequence();
            ts.name = name;
            // Saved as definition version 3.
            ts.def_version = TestSequenceSerializer.TestSequenceDefinitionVersion3;
            ts.partNumbers.Clear();
            // Part numbers are replaced by those of the discovered drives, so this reads
            // TestDevices.Devices and belongs after TestApp.Start.
            ts.partNumbers.AddRange(TestDevices.Devices.Select(td => td.PartNumber.ActualPartNumber));
            string file = Path.Combine(TestConfigurationProvider.Instance.TestConfigurationsPath, name + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, TestSequenceSerializer.ToXML(ts));
            // Reloaded so that runs can use the new sequence.
            TestConfigurationProvider.Instance.InitializeSequenceList();
            return file;
        }

        /// <summary>
        /// Ticks the first count drives in the device selection, as the user does, and takes OK.
        /// </summary>
        private static OSVDevice[] ChooseDevices(int count)
        {
            using (FormAddDevices addDevices = new FormAddDevices(new TestExecutionSession(Guid.NewGuid().ToString("N"))))
            {
                addDevices.Show();
                TestApp.Pump(() => false, 300);
                DataGridView grid = Field<DataGridView>(addDevices, "dataGridView1");
                // Ticks rows in grid order; a count above the number of rows makes Rows[i] throw
                // ArgumentOutOfRangeException.
                for (int i = 0; i < count; i++)
                {
                    grid.Rows[i].Cells[0].Value = true;
                }
                // The templates update the firmware; none is picked, so the form asks to skip it.
                CloseNextMessageBox(() => Field<Button>(addDevices, "btnOK").PerformClick(), DialogResult.Yes);
                // DialogResult OK means the selection was accepted.
                Assert.Equal(DialogResult.OK, addDevices.DialogResult);
                return (OSVDevice[])typeof(FormAddDevices).GetProperty("SelectedDevices", _ANY).GetValue(addDevices);
            }
        }

        private static T Field<T>(object owner, string name)
        {
            // GetField returns null for an unknown name, so a wrong name fails here with a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, _ANY).GetValue(owner);
        }

        private static string ReportText(FormMain form, OSVDevice device)
        {
            TestReport report = form.OsvPanel.Contents.OfType<TestReport>().Single(r => r.OSVDevice == device);
            // The first RichTextBox found depth-first in the device's report window.
            return AllControls(report).OfType<RichTextBox>().First().Text;
        }

        private static DriveDetails DriveTile(FormMain form, OSVDevice device)
        {
            // Tiles are told apart by their Tag holding the OSVDevice.
            return AllControls(form.OsvPanel).OfType<DriveDetails>().Single(d => d.Tag == device);
        }

        private static ToolStripMenuItem MenuItem(FormMain form, string text)
        {
            // Test > OSV > text; Single throws when an entry is missing or repeated.
            ToolStripMenuItem test = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Test");
            ToolStripMenuItem osv = test.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "OSV");
            return osv.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        /// <summary>
        /// Yields depth-first, each control before its own children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            // Pre-order: a node comes before its children.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
        }

        private static List<interlib_test_case> Cases(interlib_test_sequence ts)
        {
            // Cases of all groups, group by group, each in list order.
            return ts.testGroupsList.SelectMany(g => g.testCasesList).ToList();
        }

        private static string Describe(interlib_test_case tc)
        {
            return string.Format("{0}|{1}|{2}|{3}|{4}", tc.TestCode, tc.testCaseName, tc.testMode, tc.executeFlag, tc.Description());
        }

        internal static string BoxText(Form box)
        {
            // Reads the message box's string fields by reflection, dropping nulls and the caption,
            // and joins the rest with |. HsasTests uses it too.
            return string.Join("|", box.GetType().GetFields(_ANY).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)).Where(v => v != null && v != box.Text));
        }

        /// <summary>
        /// Runs action, which shows message boxes; answers the first with answer and any later
        /// one with OK, and returns their texts.
        /// </summary>
        private static string CloseNextMessageBox(Action action, DialogResult answer = DialogResult.OK)
        {
            string text = null;
            HashSet<Form> answered = new HashSet<Form>();
            // A Windows Forms timer, so its ticks run on the window's thread while action waits in
            // a modal box.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // answered skips boxes already handled that may still be listed in OpenForms while
                // they close.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && !answered.Contains(f));
                if (box != null)
                {
                    text = (text == null ? "" : text + "|") + BoxText(box);
                    answered.Add(box);
                    // Only the first box gets answer, for example Yes to a confirmation; every box
                    // after it gets OK.
                    box.DialogResult = answered.Count == 1 ? answer : DialogResult.OK;
                }
            };
            timer.Start();
            action();
            // Stopped once action returns; text is null when no box appeared.
            timer.Stop();
            return text;
        }
    }
}
