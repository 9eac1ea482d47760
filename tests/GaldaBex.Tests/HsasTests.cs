/*
 * Drives the Tools consoles for HSAS and HSATA through the main window. Each test sets the script
 * path setting, starts on copied sample drives and clicks the Tools entry. It then reads the
 * console's private fields through DecoderTests.Field. Setting writes the program's user settings
 * directly, so a changed value lasts into later tests and is put back where it matters. Open
 * returns null when no console was docked, which the path and scan failure cases assert.
 * AnswerMessageBox answers boxes raised on a worker thread while the window's thread waits for the
 * scan.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObsaTec;
using ObsaTec.PythonHandlers;
using Xunit;

namespace GaldaBex.Tests
{
    public class HsasTests
    {
        [Fact]
        public void OpeningHsasListsSasDriveFromScan()
        {
            // A non-empty path is needed for the console to open, as the undefined-path test
            // shows.
            Setting("HsasPath", ".");
            FormMain main = TestApp.Start(TestApp.CopySampleDrives());
            try
            {
                FormHsas hsas = Open(main, "HSAS");

                ComboBox select = DecoderTests.Field<ComboBox>(hsas, "comboBoxSelect");
                // The first entry is the placeholder; the second is the scan's line for the one
                // SAS sample drive.
                Assert.Equal(new[] { "Select device...", "ID:01 [SAS] [S1A2] [781422768] [OBS2041A0001] OBSATEC OBLBA1X1128M2X01" },
                    select.Items.Cast<object>().Select(i => i.ToString()));
                // The console shows the help run, not the scan run beside it.
                Assert.StartsWith("hsas: commands for SAS drives", DecoderTests.Field<TextBox>(hsas, "textBoxConsole").Text);
            }
            finally
            {
                main.Close();
            }
        }

        [Fact]
        public void CommandOutputLandsInSelectedDriveReport()
        {
            Setting("HsasPath", ".");
            FormMain main = TestApp.Start(TestApp.CopySampleDrives());
            try
            {
                FormHsas hsas = Open(main, "HSAS");
                ComboBox select = DecoderTests.Field<ComboBox>(hsas, "comboBoxSelect");
                // Setting SelectedIndex in code does not raise SelectionChangeCommitted, which
                // Windows Forms raises only for user changes. The handler is therefore invoked by
                // reflection to make the choice take effect.
                select.SelectedIndex = 1;
                typeof(FormHsas).GetMethod("comboBoxSelect_SelectionChangeCommitted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(hsas, new object[] { select, System.EventArgs.Empty });
                DecoderTests.Field<TextBox>(hsas, "textBoxCommand").Text = "show identity";
                DecoderTests.Field<Button>(hsas, "buttonRun").PerformClick();

                TestDevice sas = TestDevices.Devices.Single(d => d.SerialNumber == "OBS2041A0001");
                string report = DecoderTests.Field<RichTextBox>(sas.ReportWindow, "rtfReportControl1").Text;
                // Output in the drive's report comes in blocks that each start with an "[HSAS]"
                // line.
                Assert.Contains("[HSAS]\nSelected ID:01", report);
                Assert.Contains("[HSAS]\nModel:         OBSATEC OBLBA1X1128M2X01\nSerial number: OBS2041A0001", report);
            }
            finally
            {
                main.Close();
            }
        }

        [Fact]
        public void UndefinedPathSaysSoInStatusBar()
        {
            Setting("HsasPath", ".");
            // With HsataPath empty, opening HSATA stops before any console is created.
            Setting("HsataPath", "");
            FormMain main = TestApp.Start(TestApp.CopySampleDrives("1-sata"));
            try
            {
                Assert.Null(Open(main, "HSATA"));
                Assert.Equal("HSATA path undefined!  Please set path to HSATA in Tools->Options.", main.StatusText);
            }
            finally
            {
                // Restored before closing so that later tests find the HSATA path set.
                Setting("HsataPath", ".");
                main.Close();
            }
        }

        [Fact]
        public void ScanThatFindsNoDriveSaysSoAndOpensNoConsole()
        {
            Setting("HsasPath", ".");
            // Only the SATA sample drive is present, so the SAS scan finds nothing.
            FormMain main = TestApp.Start(TestApp.CopySampleDrives("1-sata"));
            try
            {
                FormHsas hsas = null;
                // The box is raised by the scan on a worker thread, hence a polling thread rather
                // than a window timer.
                string box = AnswerMessageBox(() => hsas = Open(main, "HSAS"));

                Assert.Null(hsas);
                Assert.Contains("hsas.py cannot find any devices!", box);
            }
            finally
            {
                main.Close();
            }
        }

        [Fact]
        public void PathSetAfterABlankOneIsUsedAtTheNextOpen()
        {
            string drives = TestApp.CopySampleDrives("0-sas");
            Directory.CreateDirectory(Path.Combine(drives, "tool"));
            // The script prints one device line when its only argument is scan, and "tool help"
            // for anything else.
            File.WriteAllText(Path.Combine(drives, "tool", "hsas.py"), "import sys\nprint('ID:09 [SAS] [T1] [8] [PATHTEST] TOOL' if sys.argv[1:] == ['scan'] else 'tool help')\n");
            // The drives folder is passed through an environment variable because the method run
            // in the new start takes no arguments.
            Environment.SetEnvironmentVariable("GALDABEX_DRIVES", drives);

            // A new start, so that these are the first consoles the program opens.
            Assert.Contains("ID:09 [SAS] [T1] [8] [PATHTEST] TOOL", (string)DeviceTests._InNewStart(_OpenWithBlankPathThenWithTool));
        }

        private static void _OpenWithBlankPathThenWithTool()
        {
            DeviceTests._OnMainWindow(main =>
            {
                // The first open, with a blank path, fails. The second, with the path now set,
                // must use the new value.
                Setting("HsasPath", "");
                Open(main, "HSAS");
                Setting("HsasPath", Path.Combine(Environment.GetEnvironmentVariable("GALDABEX_DRIVES"), "tool"));
                FormHsas hsas = null;
                AnswerMessageBox(() => hsas = Open(main, "HSAS"));
                // Back to the value the other tests set.
                Setting("HsasPath", ".");
                // The combo box items, one per line, are left in the current AppDomain's data
                // under result. The value is an empty string when no console opened.
                AppDomain.CurrentDomain.SetData("result", hsas == null ? "" : string.Join("\n", DecoderTests.Field<ComboBox>(hsas, "comboBoxSelect").Items.Cast<object>()));
            });
        }

        /// <summary>
        /// Runs action and answers OK to the message box that it shows, from a thread of its own:
        /// the console's scan shows it on a worker while the window's thread waits for the scan.
        /// </summary>
        private static string AnswerMessageBox(Action action)
        {
            string text = null;
            bool done = false;
            // Polls every 100 ms until done is set after action returns. IsBackground keeps the
            // thread from holding the process open.
            Thread answer = new Thread(() =>
            {
                while (!done)
                {
                    // ToArray snapshots OpenForms first, as the window's thread may add or remove
                    // forms while this thread reads the collection.
                    Form box = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box != null)
                    {
                        text = OsvTests.BoxText(box);
                        // DialogResult is set through Invoke on the box's own thread; setting it
                        // on a modal form closes the form.
                        box.Invoke(new Action(() => box.DialogResult = DialogResult.OK));
                    }
                    Thread.Sleep(100);
                }
            }) { IsBackground = true };
            answer.Start();
            try
            {
                action();
            }
            finally
            {
                done = true;
            }
            // Holds the text of the last box seen, or null when none appeared.
            return text;
        }

        /// <summary>
        /// Sets a path as Tools -> Options does (the suite's user settings may hold other values).
        /// </summary>
        private static void Setting(string name, string value)
        {
            // The settings class is reached through its static Default property. The indexer
            // changes the named value in memory; nothing here saves it.
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(FormMain).Assembly
                .GetType("ObsaTec.Properties.Settings").GetProperty("Default").GetValue(null);
            settings[name] = value;
        }

        /// <summary>
        /// Clicks the Tools entry and returns the console it shows, or null.
        /// </summary>
        private static FormHsas Open(FormMain main, string entry)
        {
            ToolStripMenuItem tools = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(m => m.Text == "Tools");
            tools.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == entry).PerformClick();
            // The short wait lets the console open, or the status text change, before the dock
            // panel is searched.
            TestApp.Pump(() => false, 200);
            // Matching on window text tells the HSAS and HSATA consoles apart.
            return main.DockPanel.Contents.OfType<FormHsas>().FirstOrDefault(f => f.Text == entry);
        }
    }
}
