/*
 * Exercises the eye scope end to end. Each test builds a sample NVMe drive folder with a fresh
 * serial and a CSV eye, then starts the main window on it. The order is: write the folder, start,
 * wait for discovery, select the drive, open the eye scope. AnswerConfiguration and Descendants
 * let a test fill in modal dialogs and find controls by type. Close removes the per-serial history
 * and iterations folders after closing both windows. Csv and TestEye produce both the drive's
 * input and the text the saved history file must match.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.Eyescope;
using Xunit;

namespace GaldaBex.Tests
{
    /// <summary>
    /// The eye scope, opened from the main window on an NVMe drive made here.
    /// </summary>
    public class EyeScopeTests
    {
        /// <summary>
        /// Count written into every closed cell of the open row. 1L &lt;&lt; 24 is 16777216, far
        /// above the r * 1000 + c values elsewhere, which top out at 30063 for row 30, column 63.
        /// </summary>
        private const long _CLOSED = 1L << 24;

        /// <summary>
        /// An eye in the eye scope's CSV layout: 31 measured rows and the empty 32nd. Row 15
        /// (voltage 0) is open for columns 8..56, so the capture is centred on column 32.
        /// </summary>
        private static long[,] TestEye()
        {
            // Only rows 0 to 30 are filled; row 31 keeps its default zeros as the unmeasured last
            // row.
            long[,] eye = new long[32, 64];
            for (int r = 0; r < 31; r++)
            {
                for (int c = 0; c < 64; c++)
                {
                    // Row 15 reads 0 for columns 8 to 56 and _CLOSED outside them. Every other
                    // cell gets r * 1000 + c, so each value is unique and traceable: row 3, column
                    // 10 holds 3010.
                    eye[r, c] = r == 15 ? (c >= 8 && c <= 56 ? 0 : _CLOSED) : r * 1000 + c;
                }
            }
            return eye;
        }

        private static string Csv(long[,] eye)
        {
            // The header line "0,12," comes first, so data row r lands on text line r + 1.
            // AppendLine uses Environment.NewLine, which callers split on.
            StringBuilder sb = new StringBuilder().AppendLine("0,12,");
            for (int r = 0; r < eye.GetLength(0); r++)
            {
                // Each value is followed by a comma, the last one included, so a 64-column row
                // carries 64 commas.
                sb.AppendLine(string.Concat(Enumerable.Range(0, eye.GetLength(1)).Select(c => eye[r, c] + ",")));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Starts the main window on an NVMe drive of a new serial whose port 0 answers the eye,
        /// selects it and opens the eye scope from the main window, generating at once.
        /// </summary>
        private static MainEyeScopeForm OpenEyeScope(long[,] eye, out FormMain form, out TestDevice td)
        {
            string root = TestApp.CopySampleDrives("2-nvme");
            // EYE plus nine upper-case hex digits gives a 12-character serial new to this run, so
            // history folders kept per serial never meet those of earlier runs.
            string serial = "EYE" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
            // 68 bytes in the NVMe Identify Controller layout: serial padded to 20, model to 40,
            // firmware revision to 8. With the 4 zero bytes written in front below, they sit at
            // offsets 4, 24 and 64.
            string identity = serial.PadRight(20) + "TESTNVMEMODEL".PadRight(40) + "T1".PadRight(8);
            File.WriteAllText(Path.Combine(root, "2-nvme", "identify_ctrl.hex"), "00 00 00 00 " + string.Join(" ", Encoding.ASCII.GetBytes(identity).Select(b => b.ToString("x2"))));
            File.WriteAllText(Path.Combine(root, "2-nvme", "eye_port0.csv"), Csv(eye));
            form = TestApp.Start(root);
            // Discovery runs after Start; the wait ends once some device reports the new serial.
            TestApp.Pump(() => TestDevices.Devices.Any(d => d.SerialNumber == serial));
            // The drive is selected before the eye scope is opened from the main window, so the
            // eye scope opens on this drive.
            FormMain._FormDevices.RollUpList.Single(p => p.Title == serial).SelectIt();
            td = TestDevices.Devices.Single(d => d.SerialNumber == serial);
            return form.OpenEyeScope(form.EyeScopeConfigurations(), true);
        }

        private static T[] Descendants<T>(Control control)
        {
            // Returns matches in depth-first order but does not search inside a control that
            // already matches T. The cast through object is needed because T has no constraint.
            return control.Controls.Cast<Control>().SelectMany(c => c is T ? new[] { (T)(object)c } : Descendants<T>(c)).ToArray();
        }

        private static string HistoryFolder(TestDevice td)
        {
            // History is kept in a folder per serial, which is why every test gives its drive a
            // new serial.
            return Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, td.SerialNumber);
        }

        private static void Close(MainEyeScopeForm eyeScope, FormMain form, params TestDevice[] devices)
        {
            // Both windows close before any folder goes. Directory.Delete throws when a folder is
            // missing, so every device passed in is expected to have left both a history and an
            // iterations folder.
            eyeScope.Close();
            form.Close();
            foreach (TestDevice td in devices)
            {
                Directory.Delete(HistoryFolder(td), true);
                Directory.Delete(Path.Combine(EyeScopeUtils.EyeScopeIterationsFolderPath, td.SerialNumber), true);
            }
        }

        /// <summary>
        /// Gives the sample NVMe drive in folder a new serial of the same length, keeping its
        /// other answers; returns the serial.
        /// </summary>
        private static string NewSerial(string folder)
        {
            string serial = "EYE" + Guid.NewGuid().ToString("N").Substring(0, 9).ToUpperInvariant();
            string path = Path.Combine(folder, "identify_ctrl.hex");
            Func<string, string> hex = text => string.Join(" ", Encoding.ASCII.GetBytes(text).Select(b => b.ToString("x2")));
            // The hex of the sample serial is swapped for that of a 12-character serial of the
            // same length. This keeps the byte offsets of every later field in identify_ctrl.hex
            // unchanged.
            File.WriteAllText(path, File.ReadAllText(path).Replace(hex("OBN2041C0003"), hex(serial)));
            return serial;
        }

        /// <summary>
        /// Runs action, which shows the eye diagram configuration dialog; lets answer fill it in,
        /// then takes OK. A message box shown instead is closed.
        /// </summary>
        private static void AnswerConfiguration(Action action, Action<EyescopeConfigurationForm> answer)
        {
            // A Windows Forms timer ticks on the window's thread. It keeps ticking while action
            // blocks in the modal dialog's message loop, and the using disposes it once action
            // returns.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Message boxes are matched by type name. Whichever of the two kinds comes
                    // first among the visible open forms is the one handled.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (f is EyescopeConfigurationForm || f.GetType().Name == "MessageBoxForm"));
                    if (dialog is EyescopeConfigurationForm)
                    {
                        // Stopping before answering keeps a later tick from handling the same
                        // dialog again while OK is processed.
                        timer.Stop();
                        answer((EyescopeConfigurationForm)dialog);
                        Descendants<Button>(dialog).Single(b => b.Text == "OK").PerformClick();
                    }
                    else if (dialog != null)
                    {
                        timer.Stop();
                        // After a message box is closed the timer stays stopped, so any dialog
                        // shown later is left to the caller.
                        dialog.Close();
                    }
                };
                timer.Start();
                action();
            }
        }

        [Fact]
        public void GenerateEyeWritesTheDrivesEyeAsCsvAndPngAndListsItInHistory()
        {
            MainEyeScopeForm eyeScope = OpenEyeScope(TestEye(), out FormMain form, out TestDevice td);
            try
            {
                // Generation is given up to 120000 ms, two minutes, before ProgressCompleted must
                // be true.
                TestApp.Pump(() => td.MainEyeScopeControl.EyeGenerationProgressDetail.ProgressCompleted, 120000);

                // Single requires exactly one CSV, and below exactly one PNG, in this serial's
                // history folder.
                string csv = Directory.GetFiles(HistoryFolder(td), "*.csv").Single();
                // The saved eye must equal the drive's CSV text exactly, header and trailing
                // commas included.
                Assert.Equal(Csv(TestEye()), File.ReadAllText(csv));
                using (Image png = Image.FromFile(Directory.GetFiles(HistoryFolder(td), "*.png").Single()))
                {
                    Assert.Equal(new Size(570, 400), png.Size);
                }
                // The drawn history item's picture box holds the saved CSV path in its Tag, tying
                // the listed entry to the file.
                Assert.Equal(csv, Descendants<HistoryItem>(td.MainEyeScopeControl.plottingHistory1).Single(i => i.ItemDrawn).Controls.OfType<PictureBox>().Single(p => p.Tag != null).Tag);
                Assert.Contains("Eye generation completed", td.MainEyeScopeControl.logOuput.rtfReportControl.Text);
            }
            finally
            {
                Close(eyeScope, form, td);
            }
        }

        [Fact]
        public void AMeasurementThatFailsMidCaptureFailsTheGeneration()
        {
            // Row 3 (voltage 12, upper half) holds a cell the drive can't measure.
            string root = TestApp.CopySampleDrives("2-nvme");
            string serial = NewSerial(Path.Combine(root, "2-nvme"));
            string[] lines = Csv(TestEye()).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // lines[4] is row 3 because of the header line. Replacing "3010," turns column 10 into
            // x, a value the drive cannot give as a number.
            lines[4] = lines[4].Replace("3010,", "x,");
            // Joined back with Environment.NewLine, the same separator Csv wrote with.
            File.WriteAllText(Path.Combine(root, "2-nvme", "eye_port0.csv"), string.Join(Environment.NewLine, lines));
            FormMain form = TestApp.Start(root);
            TestApp.Pump(() => TestDevices.Devices.Any(d => d.SerialNumber == serial));
            FormMain._FormDevices.RollUpList.Single(p => p.Title == serial).SelectIt();
            TestDevice td = TestDevices.Devices.Single(d => d.SerialNumber == serial);
            MainEyeScopeForm eyeScope = form.OpenEyeScope(form.EyeScopeConfigurations(), true);
            try
            {
                TestApp.Pump(() => td.MainEyeScopeControl.EyeGenerationProgressDetail.ProgressCompleted, 120000);

                Assert.DoesNotContain("Eye generation completed", td.MainEyeScopeControl.logOuput.rtfReportControl.Text);
                // The failed generation must leave no file, CSV or PNG, in the history folder.
                // GetFiles also needs the folder itself to exist.
                Assert.Empty(Directory.GetFiles(HistoryFolder(td)));
            }
            finally
            {
                Close(eyeScope, form, td);
            }
        }

        [Fact]
        public void StopAbortsTheGenerationAndSaysSo()
        {
            MainEyeScopeForm eyeScope = OpenEyeScope(TestEye(), out FormMain form, out TestDevice td);
            try
            {
                // Stop is pressed once the log shows 33%, so the capture is part-way rather than
                // not started or finished.
                TestApp.Pump(() => td.MainEyeScopeControl.logOuput.rtfReportControl.Text.Contains("33%"), 60000);
                // Stop is looked up among the drop-down items of every top-level menu in the eye
                // scope window.
                eyeScope.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == "Stop").PerformClick();
                TestApp.Pump(() => td.MainEyeScopeControl.EyeGenerationProgressDetail.ProgressCompleted, 60000);

                Assert.Contains("Generate Eye Stopped", td.MainEyeScopeControl.logOuput.rtfReportControl.Text);
                Assert.Contains("Eye generation stopped", td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Text);
                Assert.Empty(Directory.GetFiles(HistoryFolder(td)));
            }
            finally
            {
                Close(eyeScope, form, td);
            }
        }

        /// <summary>
        /// Each case breaks one input. A null text means untick the named check box; otherwise the
        /// text goes into the named text box.
        /// </summary>
        [Theory]
        [InlineData("checkBoxPort0", null)]
        [InlineData("txtBoxIterationCount", "12x")]     // text pasted into the count box
        public void EyeDiagramWithNoPortTickedOrNoCountIsRefused(string control, string text)
        {
            string root = TestApp.CopySampleDrives("2-nvme");
            string serial = NewSerial(Path.Combine(root, "2-nvme"));
            FormMain form = TestApp.Start(root);
            FormMain._FormDevices.RollUpList.Single(p => p.Title == serial).SelectIt();
            TestDevice td = TestDevices.Devices.Single(d => d.SerialNumber == serial);
            ToolStripMenuItem test = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Test");
            // Test > Eye Diagram... opens the configuration dialog. The answer changes one field
            // and AnswerConfiguration then takes OK.
            AnswerConfiguration(() => test.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Eye Diagram...").PerformClick(),
                dialog =>
                {
                    if (text == null)
                        Descendants<CheckBox>(dialog).Single(c => c.Name == control).Checked = false;
                    else
                        Descendants<TextBox>(dialog).Single(c => c.Name == control).Text = text;
                });
            // An eye scope window is still open after the refused configuration; Single expects
            // exactly one.
            MainEyeScopeForm eyeScope = Application.OpenForms.OfType<MainEyeScopeForm>().Single();
            try
            {
                // The condition never holds, so this lets the window run its messages for the
                // whole 1000 ms before checking.
                TestApp.Pump(() => false, 1000);

                // Refusal is checked three ways: nothing in progress, the plot label's text, and
                // no "Click on below link" line in the log.
                Assert.False(td.MainEyeScopeControl.EyeGenerationProgressDetail.InProgress);
                Assert.Equal("Invalid eye configuration", td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Text);
                Assert.DoesNotContain("Click on below link", td.MainEyeScopeControl.logOuput.rtfReportControl.Text);
            }
            finally
            {
                Close(eyeScope, form, td);
            }
        }

        [Fact]
        public void AddDeviceOffersASecondNvmeDriveAndOpensItsTab()
        {
            string root = TestApp.CopySampleDrives("2-nvme");
            string second = Path.Combine(root, "3-nvme");
            Directory.CreateDirectory(second);
            // The second drive copies every file of the first, so both answer alike until
            // NewSerial gives each its own serial.
            Directory.GetFiles(Path.Combine(root, "2-nvme")).ToList().ForEach(f => File.Copy(f, Path.Combine(second, Path.GetFileName(f))));
            string[] serials = { NewSerial(Path.Combine(root, "2-nvme")), NewSerial(second) };
            FormMain form = TestApp.Start(root);
            TestApp.Pump(() => TestDevices.Devices.Count == 2);
            FormMain._FormDevices.RollUpList.Single(p => p.Title == serials[0]).SelectIt();
            MainEyeScopeForm eyeScope = form.OpenEyeScope(form.EyeScopeConfigurations(), false);
            try
            {
                string offered = null;
                ToolStripButton addDevice = Descendants<ToolStrip>(eyeScope).SelectMany(t => t.Items.OfType<ToolStripButton>()).Single(b => b.Text == "Add Device");
                AnswerConfiguration(() => addDevice.PerformClick(), dialog =>
                {
                    // Records every check box labelled with a test serial, so the first drive's
                    // absence shows in the joined string.
                    offered = string.Join("|", Descendants<CheckBox>(dialog).Where(c => c.Text.StartsWith("EYE")).Select(c => c.Text));
                    // Turning off immediate generation keeps the added tab from starting a
                    // capture.
                    dialog.GenerateEyeImmediately = false;
                });

                // Only the second drive is offered, as the first already has a tab. Its label is
                // the serial, two spaces, then Orion.
                Assert.Equal(serials[1] + "  Orion", offered);
                // Tabs follow the order the drives were opened: the selected drive first, then the
                // added one.
                Assert.Equal(serials, Descendants<TabControl>(eyeScope).Single().TabPages.Cast<TabPage>().Select(t => t.Text));
            }
            finally
            {
                // Every discovered device is passed so that the folders of both serials are
                // removed.
                Close(eyeScope, form, TestDevices.Devices.ToArray());
            }
        }

        [Fact]
        public void CsvToPngColoursEachCountAndRejectsAFileOfTheWrongShape()
        {
            // Mostly zero; four cells carry counts, and the largest, 510, sets the colour scale.
            long[,] eye = new long[32, 64];
            eye[0, 0] = 1;
            eye[1, 5] = 509;
            eye[3, 9] = 510;
            eye[2, 7] = 301;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(path, Csv(eye));

            // One pixel per cell, column as x and row as y. A cell with count 0, as at (1, 0), is
            // expected white.
            Bitmap png = (Bitmap)EyeScopeUtils.CsvToPngConvert(path);
            Assert.Equal(Color.White.ToArgb(), png.GetPixel(1, 0).ToArgb());
            // 255 shades over the largest count, 510: two counts a shade, from yellow to red.
            Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), png.GetPixel(0, 0).ToArgb());
            // 509 halves to 254, leaving green at 255 - 254 = 1. Likewise 301 halves to 150,
            // giving 105.
            Assert.Equal(Color.FromArgb(255, 1, 0).ToArgb(), png.GetPixel(5, 1).ToArgb());
            Assert.Equal(Color.FromArgb(255, 105, 0).ToArgb(), png.GetPixel(7, 2).ToArgb());

            // 31 rows instead of 32 is the wrong shape, and conversion returns -2 rather than an
            // image.
            File.WriteAllText(path, Csv(new long[31, 64]));
            Assert.Equal(-2, EyeScopeUtils.CsvToPngConvert(path));
        }
    }
}
