/*
 * Drives the main window's SAS menu items, tile buttons and dialogs against a simulated SAS drive.
 * The drive's answers live in files on a copy of the sample drive folder, and each test checks the
 * decoded report text, tile fields and the bytes the drive stored. Each test calls _Start, which
 * can rewrite answer files before the program loads. The test then clicks a menu path, invokes a
 * tile handler, or calls a FormMain Do... method directly. _WaitReport is the common sync point:
 * it pumps messages until the job's end marker or an error line appears. xUnit builds one instance
 * per test, so the fields hold one test's window and drive, and Dispose closes that window.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.CommandDialogs;
using ObsaTec.CustomControls;
using ObsaTec.SAS;
using ObsaTec.Translation;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// The SAS jobs of the main window, on a copy of the sample SAS drive that a test may edit.
    /// </summary>
    public class SasTests : IDisposable
    {
        /// <summary>
        /// Set by _Start; stays null in tests that never start the program, which Dispose allows
        /// for.
        /// </summary>
        private FormMain _form;
        /// <summary>
        /// The drive's tile, taken as the last one in the devices roll-up list after start.
        /// </summary>
        private RollUpPanel _tile;
        /// <summary>
        /// The tile's Tag cast to TestDevice; the asserts read its report window, sector size,
        /// serial number and diagnostic path.
        /// </summary>
        private TestDevice _td;
        /// <summary>
        /// Folder of the copied SAS drive; every answer file a test writes or reads back is
        /// resolved against it.
        /// </summary>
        private string _drive;

        /// <summary>
        /// Starts the program on a copy of the sample SAS drive, selected; edit changes the
        /// drive's files first.
        /// </summary>
        private void _Start(Action edit = null)
        {
            string drives = TestApp.CopySampleDrives("0-sas");
            _drive = Path.Combine(drives, "0-sas");
            // edit runs on the copy before the program starts, so the changed answers are already
            // in place when the program first reads the drive.
            edit?.Invoke();
            _form = TestApp.Start(drives);
            // Assumes the copied drive's tile is the last one listed; Last throws if the list is
            // empty.
            _tile = FormMain._FormDevices.RollUpList.Last();
            _tile.SelectIt();
            _td = (TestDevice)_tile.Tag;
        }

        /// <summary>
        /// xUnit calls this after each test; the null check covers tests such as the sense data one
        /// that never call _Start.
        /// </summary>
        public void Dispose()
        {
            _form?.Close();
        }

        private void _Write(string file, string text)
        {
            // Creates or overwrites the whole file; callers pass the space-separated hex text of
            // the drive's answer files, so this is how a test injects new answers.
            File.WriteAllText(Path.Combine(_drive, file), text);
        }

        private string _Report()
        {
            // Reads the report's RichTextBox through its private field, so the result is all the
            // text shown in the window, not one job's output alone.
            return _Field<RichTextBox>(_td.ReportWindow, "rtfReportControl1").Text;
        }

        /// <summary>
        /// Waits until the report shows the end of a job (its "Complete" line or an error).
        /// </summary>
        private string _WaitReport(string done)
        {
            // Polls for up to 60000 ms; an error line also ends the wait, so a failed job reaches
            // its asserts without running out the timeout. Any result of Pump is not checked, so
            // on timeout the current text is still returned.
            TestApp.Pump(() => _Report().Contains(done) || _Report().Contains("[Error]"), 60000);
            // The condition never holds, so this just keeps pumping for 300 ms and lets lines
            // written after the marker reach the window.
            TestApp.Pump(() => false, 300);
            return _Report();
        }

        /// <summary>
        /// Clicks SAS > path (each step matched by the start of its text).
        /// </summary>
        private string _Click(string done, params string[] path)
        {
            // The top level must match SAS exactly; Single throws if no item, or more than one
            // item, has that text.
            ToolStripMenuItem item = _form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "SAS");
            foreach (string text in path)
            {
                // Each step is a prefix that must pick out exactly one child; for example "Read
                // Buffer" then "02h" ends on the child whose text starts with 02h. Single throws
                // on zero or several matches.
                item = item.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text.StartsWith(text));
            }
            // PerformClick runs the item's Click handler; the job is then awaited with the
            // caller's end marker.
            item.PerformClick();
            return _WaitReport(done);
        }

        /// <summary>
        /// What a click on the tile's button does (the buttons are private to the tile).
        /// </summary>
        private void _ClickTile(string handler)
        {
            // Calls the private handler with the tile as sender and empty event args, as the
            // button's Click event would. A wrong name makes GetMethod return null, and Invoke
            // then throws NullReferenceException.
            typeof(RollUpPanel).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_tile, new object[] { _tile, EventArgs.Empty });
        }

        private static T _Field<T>(object owner, string name)
        {
            // Reads a private instance field by name; a missing field leads to a
            // NullReferenceException, and a wrong T leads to an InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void InquiryTileButtonDecodesStandardDataAndRefreshesTile()
        {
            // Changes six bytes of the stored Inquiry answer before start; S2B3 is the revision
            // that both the decoded report and the refreshed tile must then show.
            _Start(() => _Write("12.hex", File.ReadAllText(Path.Combine(_drive, "12.hex")).Replace("53 31 41 32 4f 42", "53 32 42 33 4f 42")));
            _ClickTile("buttonInquiry_Click");
            string report = _WaitReport("Inquiry Complete");
            Assert.Contains("VendorIdentification                OBSATEC", report);
            Assert.Contains("ProductRevisionLevel                S2B3", report);
            // The dump line at offset 00000000 checks that the raw bytes are shown as well as the
            // decoded fields.
            Assert.Contains("00000000  00 00 06 12 5B 01 10 02 4F 42 53 41 54 45 43 20", report);
            // Shows that the handler also updates the tile, not only the report.
            Assert.Equal("S2B3", _tile.Firmware);
        }

        [Fact]
        public void InquiryVpdPageFromMenu()
        {
            _Start();
            string report = _Click("Inquiry Complete", "Inquiry", "VPD Page", "80h");
            Assert.Contains("[Inquiry VPD]", report);
            Assert.Contains("ProductSerialNumber                 OBS2041A0001", report);
        }

        [Fact]
        public void ReadCapacityShowsNewCapacityOnTile()
        {
            _Start();
            // Captured before the drive file changes, so the later inequality proves that the
            // command refreshed the tile.
            string before = _tile.Capacity;
            // Rewrites the geometry after start: 1048576 blocks of 4096 bytes. Read Capacity (16)
            // must then report a max LBA of 1048575, one less than the block count, which is
            // FFFFFh.
            _Write("drive.txt", "interface=SAS\nblocks=1048576\nblocksize=4096\n");
            string report = _Click("Read Capacity16 Complete", "Read Capacity (16)");
            Assert.Contains("Max LBA                                  = 1048575 (0xFFFFF)", report);
            Assert.Contains("Sector Size (Block Length)               = 4096B", report);
            Assert.NotEqual(before, _tile.Capacity);
            // SectorSize is a string taken from the returned block length.
            Assert.Equal("4096", _td.SectorSize);
        }

        [Fact]
        public void ModeSenseDecodesCachingPage()
        {
            _Start();
            // Bypasses the menu and calls the main window's Mode Sense directly with page code
            // 08h, the caching page the asserts name.
            TestApp.Wait(_form.DoModeSense(new ModeSenseParameters { PageCode = 0x08 }));
            string report = _WaitReport("Mode Sense Complete");
            Assert.Contains("Page = 08h", report);
            Assert.Contains("CachingPage", report);
            // \s+ allows any run of padding between the field name and its value.
            Assert.Matches(@"WCE\s+1", report);
        }

        [Fact]
        public void ModeSelectSendsPageEditedInDialog()
        {
            _Start();
            using (FormModeSelect dialog = new FormModeSelect(_td))
            {
                // Show rather than ShowDialog, so the test keeps running while the dialog is open.
                dialog.Show();
                ComboBox pages = _Field<ComboBox>(dialog, "comboBoxPages");
                // Selects, by its value, the page whose key starts with 0800h.
                pages.SelectedValue = pages.Items.Cast<System.Collections.Generic.KeyValuePair<string, string>>().First(p => p.Key.StartsWith("0800h")).Value;
                // Setting SelectedValue in code does not raise SelectionChangeCommitted, so the
                // handler is invoked by reflection to make the dialog react as it would to a
                // user's choice.
                dialog.GetType().GetMethod("comboBoxPages_SelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { pages, EventArgs.Empty });
                DataGridView grid = _Field<DataGridView>(dialog, "dataGridViewParameters");
                // Column 3 of the WCE row takes the new value 0.
                grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "WCE").Cells[3].Value = "0";
                _Field<Button>(dialog, "buttonOk").PerformClick();
                // The dialog's results are read after OK and handed to the main window's Mode
                // Select.
                TestApp.Wait(_form.DoModeSelect(new ModeSelectParameters { PageFormat = dialog.PageFormat, SavePages = dialog.SavePages, PageCode = dialog.PageCode, SubpageCode = dialog.SubpageCode, ParameterMask = dialog.ParameterMask }));
            }
            string report = _WaitReport("Mode Select Complete");
            Assert.Contains("Page = 08h", report);
            Assert.Contains("---Mode Select Complete!---", report);
            // Reads back the parameter list the drive stored. Offset 16 is checked as the page's
            // first byte, and offset 18 as the byte carrying WCE, which must now be 0.
            byte[] sent = File.ReadAllBytes(Path.Combine(_drive, "55100000.out"));
            Assert.Equal(0x88, sent[16]);
            Assert.Equal(0x00, sent[18]);
        }

        [Fact]
        public void LogSenseDecodesChosenPage()
        {
            // The answer for the chosen log page; its parameter 0000h carries 29h, which is the 41
            // the report must show.
            _Start(() => _Write("4d004d.hex", "0d 00 00 0c 00 00 03 02 00 29 00 01 03 02 00 46"));
            string report = _Click("Log Sense Complete", "Log Sense", "0Dh/00h");
            Assert.Contains("TemperatureLogPage", report);
            Assert.Matches(@"Temperature\s+41", report);
        }

        [Fact]
        public void ReadDefectDataListsDescriptors()
        {
            _Start();
            // Asks for the primary and grown lists; the sample drive's answer holds the two
            // descriptors asserted below.
            string report = _Click("Read Defects Complete", "Read Defect Data (12)", "Primary and Grown");
            Assert.Contains("Number of Defects                        = 2", report);
            Assert.Contains("Combined Defect List:", report);
            Assert.Matches(@"000001\s+7\s+1\s+2\s+1110", report);
        }

        [Fact]
        public void ReadBufferShowsTheBytesItsHeaderGives()
        {
            // A header giving length 20h (32), then bytes 00 to 1F, then two extra EE bytes that
            // the header does not count.
            _Start(() => _Write("3c02.hex", "00 00 00 20 " + string.Join(" ", Enumerable.Range(0, 32).Select(i => i.ToString("x2"))) + " ee ee"));
            string report = _Click("Read Buffer Complete", "Read Buffer", "02h");
            Assert.Contains("Mode = Data. (02h)", report);
            // Dump rows hold 16 bytes. The 4 header bytes plus 32 data bytes therefore end on the
            // row at 00000020 with 1C 1D 1E 1F, and the trailing spaces show the row stops there.
            Assert.Contains("00000000  00 00 00 20 00 01 02 03", report);
            Assert.Contains("00000020  1C 1D 1E 1F  ", report);
            // Bytes beyond the length the header gives must not be shown.
            Assert.DoesNotContain("1F EE", report);
            // A second job on the same drive, mode 03h, answered from the sample drive's own file;
            // its dump line doubles as the end marker.
            report = _Click("00000000  09 00 10 00", "Read Buffer", "03h");
            Assert.Contains("00000000  09 00 10 00  ", report);
        }

        [Fact]
        public void FormatChangesSectorSizeAndReportsProgress()
        {
            _Start(() =>
            {
                // The numbered file gives the first Request Sense answer, with progress 8000h of
                // 10000h, the 50% in the report. The plain 03.hex that follows carries sense key
                // 0, after which 100% appears.
                _Write("03.1.hex", "70 00 02 00 00 00 00 0a 00 00 00 00 04 04 00 80 80 00");
                _Write("03.hex", "70 00 00 00 00 00 00 0a");
            });
            TestApp.Wait(_form.DoFormat(4096, false));
            string report = _WaitReport("Format Complete");
            Assert.Contains("Bytes/Sector = 4096", report);
            Assert.Contains("...0%...50%...100%", report);
            Assert.Contains("---Format Complete!---", report);
            // Skips the 8-byte header of the Mode Select data the drive stored; bytes 4 to 7 of
            // the block descriptor then hold 4096 as 00 00 10 00.
            byte[] blockDescriptor = File.ReadAllBytes(Path.Combine(_drive, "55110000.out")).Skip(8).ToArray();
            Assert.Equal(new byte[] { 0x00, 0x00, 0x10, 0x00 }, blockDescriptor.Skip(4).Take(4).ToArray());
            // This file's presence shows that a further command, beyond the Mode Select, reached
            // the drive.
            Assert.True(File.Exists(Path.Combine(_drive, "04300000.out")));
        }

        [Fact]
        public void SelfTestFromMenuReportsProgress()
        {
            _Start(() =>
            {
                // Same sequence as in the Format test, but with progress 4000h of 10000h, the 25%
                // the report shows.
                _Write("03.1.hex", "70 00 02 00 00 00 00 0a 00 00 00 00 04 09 00 80 40 00");
                _Write("03.hex", "70 00 00 00 00 00 00 0a");
            });
            string report = _Click("Self-Test Complete", "Self-Test", "Background Short");
            Assert.Contains("Mode=001b (Background Short Self-Test)", report);
            Assert.Contains("Running...0%...25%...100%", report);
        }

        [Fact]
        public void SelfTestStopsAtAnErrorSense()
        {
            _Start(() =>
            {
                _Write("03.1.hex", "70 00 02 00 00 00 00 0a 00 00 00 00 04 09 00 80 40 00");
                // The later answer now carries sense key 04h, ASC 40h and ASCQ 80h instead of no
                // error, so the job ends on an error.
                _Write("03.hex", "70 00 04 00 00 00 00 0a 00 00 00 00 40 80 00");
            });
            string report = _Click("Self-Test Complete", "Self-Test", "Background Short");
            Assert.Contains("Sense Key=04h ASC=40h ASCQ=80h", report);
            // The end marker must be absent; the wait ended on the error line instead.
            Assert.DoesNotContain("Self-Test Complete", report);
        }

        [Fact]
        public void SanitizeOverwriteSendsDialogParametersAndWritesThePattern()
        {
            // Eight blocks and no blocksize; the media check below counts 512 bytes per block.
            _Start(() => _Write("drive.txt", "interface=SAS\nblocks=8\n"));
            using (FormSanitizeOverwrite dialog = new FormSanitizeOverwrite())
            {
                dialog.Show();
                // The pattern is typed as hex text, four A5 bytes.
                _Field<LabelledTextBox>(dialog, "labelledTextBoxPattern").Text = "A5A5A5A5";
                _Field<Button>(dialog, "buttonOk").PerformClick();
                TestApp.Wait(_form.DoSanitize(ObsaTec.SAS.Types.SanitizeAction.OVERWRITE, dialog.Parameters));
            }
            string report = _WaitReport("Sanitize Complete");
            Assert.Contains("Action = Perform a sanitize overwrite operation. (01h)", report);
            Assert.Contains("---Sanitize Complete!---", report);
            // The parameter list the drive stored: a 4-byte header whose last byte gives the
            // pattern length 4, then the pattern itself.
            Assert.Equal(new byte[] { 0x01, 0x00, 0x00, 0x04, 0xA5, 0xA5, 0xA5, 0xA5 }, File.ReadAllBytes(Path.Combine(_drive, "48810000.out")));
            // 8 blocks of 512 bytes make 4096 bytes, all A5, so the pattern covered the whole
            // medium.
            Assert.Equal(Enumerable.Repeat((byte)0xA5, 8 * 512), File.ReadAllBytes(Path.Combine(_drive, "media.bin")));
        }

        [Fact]
        public void SanitizeStopsAtAnErrorSense()
        {
            _Start(() =>
            {
                _Write("drive.txt", "interface=SAS\nblocks=8\n");
                // An error answer to Request Sense, giving the sense the asserts expect.
                _Write("03.hex", "70 00 03 00 00 00 00 0a 00 00 00 00 31 03");
            });
            string report = _Click("Sanitize Complete", "Sanitize", "Perform a sanitize block erase");
            Assert.Contains("Sense Key=03h ASC=31h ASCQ=03h", report);
            Assert.DoesNotContain("Sanitize Complete", report);
        }

        [Fact]
        public void VendorUniqueUnlockReadsBufferUntilDriveStops()
        {
            _Start(() =>
            {
                // The first Read Buffer answer, four bytes the report must dump.
                _Write("3c01.1.hex", "03 11 22 33");
                // Moving the sample's sense answer to the second call lets the first Read Buffer
                // succeed and the second one stop the loop.
                File.Move(Path.Combine(_drive, "3c01.sense"), Path.Combine(_drive, "3c01.2.sense"));
            });
            string report = _Click("Vendor-Unique Unlock Complete", "Vendor-Unique Unlock");
            Assert.Contains("00000000  03 11 22 33", report);
            Assert.Contains("---Vendor-Unique Unlock Complete!---", report);
            Assert.True(File.Exists(Path.Combine(_drive, "unlocked")));
        }

        [Fact]
        public void DumpTraceWritesFileToDiagnosticFolder()
        {
            _Start();
            string report = _Click("Dump Trace Completed", "Dump Trace");
            Assert.Contains("DONE!", report);
            // Exactly one dump file named after the serial number must exist in the diagnostic
            // folder; Single fails on none or several.
            string file = Directory.GetFiles(_td.DiagnosticReportPath, _td.SerialNumber + "_DUMPTRACE*").Single();
            // The file must start with the four ASCII bytes DTRC.
            Assert.Equal("DTRC", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 4));
        }

        [Fact]
        public void SmartButtonReadsInformationalExceptionsPage()
        {
            // One parameter with ASC 5Dh, ASCQ 00h and a last byte of 2Ah, which is the 42 the
            // regex matches.
            _Start(() => _Write("4d006f.hex", "2f 00 00 08 00 00 03 04 5d 00 2a 46"));
            _ClickTile("buttonSmart_Click");
            string report = _WaitReport("SMART Read Data Complete");
            Assert.Contains("[SMART Read Data]", report);
            Assert.Matches(@"InformationalExceptionsGeneral\s+5Dh\s+00h\s+42", report);
            Assert.Contains("---SMART Read Data Complete!---", report);
        }

        [Fact]
        public void RefusedCommandShowsSenseDataError()
        {
            // This sense answer makes the drive refuse the command, with the sense values the
            // asserts read back.
            _Start(() => _Write("04.sense", "70 00 05 00 00 00 00 0a 00 00 00 00 24 00"));
            TestApp.Wait(_form.DoFormat(512, false));
            string report = _WaitReport("Format Complete");
            Assert.Contains("[Error]", report);
            Assert.Contains("Sense Key=05h ASC=24h ASCQ=00h FRU=00h", report);
            Assert.DoesNotContain("Format Complete", report);
        }

        [Fact]
        public void NvmeAndSataCommandsAreRefusedBySasDrive()
        {
            // Fills the medium with A5, so any write by the refused NVMe sanitize would show in
            // the final compare.
            _Start(() => File.WriteAllBytes(Path.Combine(_drive, "media.bin"), Enumerable.Repeat((byte)0xA5, 4096).ToArray()));
            // Unlike _Click, every level, the top included, is matched by exact text, and the top
            // level is not fixed to SAS.
            Action<string[]> click = path =>
            {
                ToolStripItemCollection items = _form.MainMenuStrip.Items;
                ToolStripMenuItem item = null;
                foreach (string text in path)
                {
                    item = items.OfType<ToolStripMenuItem>().Single(m => m.Text == text);
                    items = item.DropDownItems;
                }
                item.PerformClick();
            };

            click(new[] { "NVMe", "Sanitize", "Perform a sanitize cryptographic erase operation." });
            // The result is dropped; the later report also holds this job's line, as the first
            // assert below shows.
            _WaitReport("Not supported by drive");
            click(new[] { "SATA", "Set Features", "Enable volatile write cache" });
            string report = _WaitReport("ABRT");

            Assert.Contains("Not supported by drive", report);
            Assert.Equal(Enumerable.Repeat((byte)0xA5, 4096), File.ReadAllBytes(Path.Combine(_drive, "media.bin")));
            Assert.Contains("Status=51h Error=04h (ABRT: command aborted)", report);
            Assert.DoesNotContain("Set Features Complete", report);
        }

        [Fact]
        public void SenseDataDecodesFixedAndDescriptorFormats()
        {
            // Fixed format (70h): the sense key is at byte 2, ASC and ASCQ at 12 and 13, and FRU
            // at 14. Bytes 15 to 17 give progress 4000h of 10000h, so GetProgress is 25.
            // SenseDataLength 18 is byte 7 (0Ah) plus 8.
            SenseData fixedFormat = new SenseData(new byte[] { 0x70, 0, 0x02, 0, 0, 0, 0, 0x0A, 0, 0, 0, 0, 0x04, 0x04, 0x01, 0x80, 0x40, 0x00 });
            Assert.True(fixedFormat.HasError);
            Assert.Equal("02", fixedFormat.SK);
            Assert.Equal("04", fixedFormat.ASC);
            Assert.Equal("04", fixedFormat.ASCQ);
            Assert.Equal("01", fixedFormat.FRU);
            Assert.Equal(25, fixedFormat.GetProgress());
            Assert.Equal(18, fixedFormat.SenseDataLength);
            Assert.StartsWith("Sense Key=02h ASC=04h ASCQ=04h FRU=01h (", fixedFormat.ToString());

            // Descriptor format (72h) puts the sense key, ASC and ASCQ in bytes 1 to 3; with no
            // progress data, GetProgress gives 0.
            SenseData descriptorFormat = new SenseData(new byte[] { 0x72, 0x05, 0x24, 0x00, 0, 0, 0, 0 });
            Assert.Equal("05", descriptorFormat.SK);
            Assert.Equal("24", descriptorFormat.ASC);
            Assert.Equal(0, descriptorFormat.GetProgress());
            // Sense key 0 counts as no error.
            Assert.False(new SenseData(new byte[] { 0x70, 0, 0, 0, 0, 0, 0, 0x0A }).HasError);
        }

        [Fact]
        public void InquiryAndModePageDecodeGivenBuffers()
        {
            _Start();
            // The decoders take the device's XML definitions, which is why the program is started
            // here.
            XStruct structs = new XStruct(_td.XmlStructDefinition);
            XTable tables = new XTable(_td.XmlTableDefinition);

            // A serial number VPD page: page 80h, length 4, then the ASCII bytes TEST.
            byte[] serialPage = new byte[] { 0x00, 0x80, 0x00, 0x04, (byte)'T', (byte)'E', (byte)'S', (byte)'T' };
            Assert.Matches(@"UnitSerialNumber .* ProductSerialNumber\s+TEST", Inquiry.Decode(serialPage, true, 0x80, structs, tables));

            // Mode data length 16h (22, the 24 bytes less the 2-byte field itself) and block
            // descriptor length 0. Page 0Ah of length 0Ah follows, and its byte 2 holds 02h, the
            // GLTSD bit.
            byte[] controlPage = new byte[] { 0x00, 0x16, 0, 0, 0, 0, 0, 0, 0x0A, 0x0A, 0x02, 0x10, 0, 0, 0, 0, 0, 0, 0x00, 0x08, 0, 0, 0, 0 };
            string decoded = tables.TranslateModePage("0A00", controlPage, structs).ToString();
            Assert.Contains("ControlPage", decoded);
            Assert.Matches(@"GLTSD\s+1", decoded);
        }
    }
}
