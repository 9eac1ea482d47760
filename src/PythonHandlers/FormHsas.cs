/*
 * Hosts a dockable console for one of two Python command-line tools, chosen by PythonCliTypes, and
 * runs each request as a separate PythonScript process. The constructor runs a help query and a
 * device scan in parallel and blocks until both end; Load then shows the help text and binds the
 * scan lines to the combo box. Picking a combo line that starts with "ID" sends a select command
 * and records that line in _selectedDevice; the Run button sends the command box text. Output from
 * both goes to the report window of the device whose serial number is parsed from _selectedDevice,
 * so Run output only reaches a window after a device is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ObsaTec.CustomControls;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.AppLogging;


namespace ObsaTec.PythonHandlers
{
    public partial class FormHsas : DockContent
    {
        /// <summary>
        /// Appends the script file name, adding a backslash only when the configured folder lacks
        /// one. This is read at each use, so a path set in Tools->Options holds at the next run.
        /// </summary>
        private static string _HSAS_PY { get { return Properties.Settings.Default.HsasPath.EndsWith("\\") ? Properties.Settings.Default.HsasPath + "hsas.py" : Properties.Settings.Default.HsasPath + "\\hsas.py"; } }
        /// <summary>
        /// Same folder-and-file join as _HSAS_PY, built from the HSATA setting.
        /// </summary>
        private static string _HSATA_PY { get { return Properties.Settings.Default.HsataPath.EndsWith("\\") ? Properties.Settings.Default.HsataPath + "hsata.py" : Properties.Settings.Default.HsataPath + "\\hsata.py"; } }
        /// <summary>
        /// Fixed by the constructor; every script run below switches on it to pick the script and
        /// its folder.
        /// </summary>
        private PythonCliTypes _type;
        private int _dropdownWidth;
        /// <summary>
        /// The full combo line last sent to the tool; _DisplayToReportWindow parses the serial
        /// number out of it.
        /// </summary>
        private string _selectedDevice;
        /// <summary>
        /// Filled by _GetHelp on a parallel branch; Load waits for it to be non-empty.
        /// </summary>
        private string _consoleText;
        /// <summary>
        /// Replaced, not appended to, by _Scan; element 0 is a placeholder line, so a scan that
        /// finds devices gives a count of at least 2.
        /// </summary>
        private List<string> _scanList;
        private string _cmd;

        public string CommandString { get { return _cmd; } }

        public FormHsas(PythonCliTypes type)
        {
            // These fields get their values before InitializeComponent and before the parallel
            // runs read or replace them.
            _selectedDevice = string.Empty;
            _consoleText = string.Empty;
            _scanList = new List<string>();
            _cmd = string.Empty;
            InitializeComponent();
            _type = type;
            switch (_type)
            {
                case PythonCliTypes.HSAS :
                    Text = TabText = "HSAS";
                    // Thrown before any process starts, so the caller gets no form; only a blank
                    // or whitespace path is checked here, not whether the script exists.
                    if (String.IsNullOrWhiteSpace(Properties.Settings.Default.HsasPath)) { throw new NullReferenceException("HSAS path undefined!  Please set path to HSAS in Tools->Options."); }
                    break;
                case PythonCliTypes.HSATA :
                    Text = TabText = "HSATA";
                    if (String.IsNullOrWhiteSpace(Properties.Settings.Default.HsataPath)) { throw new NullReferenceException("HSATA path undefined!  Please set path to HSATA in Tools->Options."); }
                    break;
            }

            // Parallel.Invoke returns only after both delegates finish, so each PythonScript.Run,
            // with its fixed 2 s pause, has ended before the checks below and before Load.
            Parallel.Invoke(() => _GetHelp(), () => _Scan());
            // A scan that found no device closes the form here, on the thread that created it.
            if (_scanList.Count == 0) { this.Close(); }
        }


        #region FormHsas2 EventHandlers
        private void FormHsas_Load(object sender, EventArgs e)
        {
            gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            gradientPanel1.EndColor = Globals._GRAD_COLOR2;
            this.Resize += FormHsas_Resize;

            //// Initialize form (wait for help doc and device scan)
            this.SuspendLayout();
            // One 5000 ms budget shared by both waits below, counted in 10 ms steps of sleep on
            // the UI thread.
            int timeout = 5000;
            int elapsedTime = 0;
            // If the help run failed, GetResults gave an empty string, the loop never ends on its
            // own, and a TimeoutException is thrown once elapsedTime passes 5000.
            while(_consoleText == string.Empty)
            {
                Thread.Sleep(10);
                elapsedTime += 10;
                if (elapsedTime > timeout) { throw new TimeoutException("HSAS/HSATA taking too long to respond!"); }
            }
            textBoxConsole.Text = _consoleText;

            // elapsedTime carries over from the first loop, so both waits together get the 5000
            // ms.
            while (_scanList.Count == 0)
            {
                Thread.Sleep(10);
                elapsedTime += 10;
                if (elapsedTime > timeout) { throw new TimeoutException("HSAS/HSATA taking too long to scan for devices!"); }
            }
            // The BindingSource lets the combo box show each scan line, with the placeholder first
            // and selected.
            comboBoxSelect.DataSource = new BindingSource(_scanList, null);
            // The returned width becomes the preferred combo width that FormHsas_Resize applies
            // whenever the panel is wide enough.
            _dropdownWidth = comboBoxSelect.SetDropDownWidthToLongestItem(_scanList.ToArray());
            // Called once by hand, since the Resize handler attached above has not fired yet for
            // the current size.
            FormHsas_Resize(this, new EventArgs());
            this.ResumeLayout();
            // Clears the selection that setting the console text can leave highlighted.
            textBoxConsole.SelectionLength = 0;
            ActiveControl = comboBoxSelect;
            base.Update();
        }


        private void buttonRun_Click(object sender, EventArgs e)
        {
            _RunCommand();
        }


        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        private void FormHsas_FormClosing(object sender, FormClosingEventArgs e)
        {
            //// Prevent from closing.  Hide instead when user attempts to close
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Canceling a user close and hiding keeps the form and its scan results for the
                // next time it is shown; closes for any other reason go ahead.
                e.Cancel = true;
                this.Hide();
                this.Refresh();
            }
        }


        /// <summary>
        /// Takes the preferred width when the panel is wider, otherwise 75% of the panel, then
        /// centers. With a 428 px panel: preferred 300 gives width 300 and Left (428 - 300) / 2 =
        /// 64; preferred 500 gives (int)(0.75 * 428) = 321 and Left 53.
        /// </summary>
        private void FormHsas_Resize(object sender, EventArgs e)
        {
            //// Always conform to longest command or center on screen
            if (panelSelect.Width > _dropdownWidth) { comboBoxSelect.Width = _dropdownWidth; }
            else { comboBoxSelect.Width = (int)(0.75 * panelSelect.Width); }
            comboBoxSelect.Left = (panelSelect.Width - comboBoxSelect.Width) / 2;
            base.Update();
        }


        private void comboBoxSelect_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Skips the "Select device..." placeholder and any other line that does not start with
            // "ID".
            if (!comboBoxSelect.Text.StartsWith("ID")) { return; }
            _SelectDevice(comboBoxSelect.Text);
        }
        #endregion FormHsas Delegates and EventHandlers


        #region Private Methods
        /// <summary>
        /// Has no try block of its own; a failed run shows up as an empty _consoleText, which Load
        /// turns into a timeout.
        /// </summary>
        private void _GetHelp()
        {
            PythonScript p = new PythonScript();
            switch (_type) {
                case PythonCliTypes.HSAS :
                    p.PyScript = _HSAS_PY;
                    p.CurrentWorkingDirectory = Properties.Settings.Default.HsasPath;
                    break;
                case PythonCliTypes.HSATA :
                    p.PyScript = _HSATA_PY;
                    p.CurrentWorkingDirectory = Properties.Settings.Default.HsataPath;
                    break;
            }
            p.Args = "help";
            p.Run();
            _consoleText = p.GetResults();
        }


        /// <summary>
        /// Blank scan output shows a message, and the constructor then closes the form. Exceptions
        /// are reported, not rethrown. Both leave _scanList empty.
        /// </summary>
        private void _Scan()
        {
            try
            {
                PythonScript p = new PythonScript();
                switch (_type)
                {
                    case PythonCliTypes.HSAS:
                        p.PyScript = _HSAS_PY;
                        p.CurrentWorkingDirectory = Properties.Settings.Default.HsasPath;
                        break;
                    case PythonCliTypes.HSATA:
                        p.PyScript = _HSATA_PY;
                        p.CurrentWorkingDirectory = Properties.Settings.Default.HsataPath;
                        break;
                }
                p.Args = "scan";
                p.Run();
                // The console shows the help run beside this one: the scan keeps its output to itself.
                string scan = p.GetResults();
                // Blank output only shows the message; _scanList stays empty and the constructor
                // closes the form.
                if (String.IsNullOrWhiteSpace(scan))
                {
                    MessageBox.Show(p.PyScript + " cannot find any devices!", "Python Executable", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    _scanList = _ParseScanResults(scan);
                }
            }
            catch (Exception ex) { ExceptionReporter.Print(ex); }
        }


        private List<string> _ParseScanResults(string results)
        {
            try
            {
                // Splits on Environment.NewLine and drops empty entries, so blank lines and a
                // trailing newline add no items; "A\r\n\r\nB\r\n" gives A and B.
                string[] splits = results.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                List<string> outlist = new List<string>(splits.Length + 1);
                // Placeholder first, so no device is chosen until the user commits a real line.
                outlist.Add("Select device...");
                for (int i = 0; i < splits.Length; i++) { outlist.Add(splits[i]); }
                return outlist;
            }
            catch (Exception) { throw; }
        }


        private void _SelectDevice(string selectText)
        {
            try
            {
                // Takes "ID:" in any case followed by exactly two decimal digits, then strips the
                // prefix: "ID:07 ..." gives "07". With no match hexval is empty and the command
                // becomes "select " with no number.
                string hexval = Regex.Match(selectText, @"[Ii][Dd]:[0-9][0-9]").Value;
                hexval = Regex.Replace(hexval, @"[Ii][Dd]:", string.Empty);
                // No working directory is set on this run, unlike the others, so Run leaves the
                // process's WorkingDirectory at its default.
                PythonScript p = new PythonScript();
                switch (_type)
                {
                    case PythonCliTypes.HSAS:
                        p.PyScript = _HSAS_PY;
                        break;
                    case PythonCliTypes.HSATA:
                        p.PyScript = _HSATA_PY;
                        break;
                }
                p.Args = string.Format("{0} {1}", "select", hexval);
                p.Run();
                string textOut = p.GetResults();
                // Stored before displaying, so the serial number parsed next comes from the line
                // just selected.
                _selectedDevice = selectText;
                _DisplayToReportWindow(textOut);
            }
            catch (Exception ex) { ExceptionReporter.Print(ex); }
        }


        private void _RunCommand()
        {
            try
            {
                PythonScript p = new PythonScript();
                switch (_type)
                {
                    case PythonCliTypes.HSAS:
                        p.PyScript = _HSAS_PY;
                        p.CurrentWorkingDirectory = Properties.Settings.Default.HsasPath;
                        break;
                    case PythonCliTypes.HSATA:
                        p.PyScript = _HSATA_PY;
                        p.CurrentWorkingDirectory = Properties.Settings.Default.HsataPath;
                        break;
                }
                p.Args = textBoxCommand.Text;
                p.Run();
                string results = p.GetResults();
                _DisplayToReportWindow(results);
            }
            catch (Exception ex) { ExceptionReporter.Print(ex); }
        }


        /// <summary>Display HSAS/HSATA console text to appropriate report window in devices panel.</summary>
        private void _DisplayToReportWindow(string results)
        {
            try
            {
                // Collects every bracketed run of letters, digits and spaces that is followed by a
                // space, such as "[ABC 1] ". With no matches, as when nothing is selected yet,
                // mc[0] or mc[3] throws and the outer catch reports it.
                MatchCollection mc = Regex.Matches(_selectedDevice, @"\[[A-Za-z0-9 ]*\] ");
                string sn = string.Empty;
                switch (_type)
                {
                    case PythonCliTypes.HSAS:
                        // For HSAS the first bracket names the device type: one containing "ata"
                        // in any case puts the serial number in the third bracket, any other in
                        // the fourth; HSATA lines always use the fourth.
                        string type = mc[0].Value;
                        if (Regex.IsMatch(type, @"[Aa][Tt][Aa]")) { sn = mc[2].Value; }
                        else { sn = mc[3].Value; }
                        break;
                    case PythonCliTypes.HSATA:
                        sn = mc[3].Value;
                        break;
                }
                // Strips brackets and the trailing space: "[SN1] " becomes "SN1".
                sn = sn.Replace("[", string.Empty).Replace("]", string.Empty).Trim();

                try
                {
                    // The serial number is compared ignoring case; the tag line, the output and a
                    // blank line are appended in that order.
                    TestDevice foundDev = TestDevices.Devices.Find(d => d.SerialNumber.Equals(sn, StringComparison.InvariantCultureIgnoreCase));
                    string type = _type == PythonCliTypes.HSAS ? "[HSAS]" : "[HSATA]";
                    foundDev.ReportWindow.AppendLine(type);
                    foundDev.ReportWindow.AppendLine(results);
                    foundDev.ReportWindow.AppendLine();

                    // Then selects the devices-panel entry whose Title equals the same serial
                    // number, ignoring case.
                    FormMain._FormDevices.RollUpList.Find(r => r.Title.Equals(sn, StringComparison.InvariantCultureIgnoreCase)).SelectIt();
                }
                catch (ArgumentNullException ex) { ExceptionReporter.Print(ex, new LogFile[] { Program._ApplicationLog }, false); }
            }
            catch (Exception ex) { ExceptionReporter.Print(ex); }
        }
        #endregion Private Methods
    }
}
