/*
 * Builds the main window's Device and Tools menus and toolbar buttons, and implements the commands
 * behind them. Most commands hand a per-drive action to RunOnSelectedDevices; the public methods
 * pass its ManualResetEvent array back to their caller. Firmware update groups the selection by
 * bus interface and prompts once per interface. PCIe goes to DoNVMeDownload, and any other
 * interface goes to DownloadFirmware, which keeps only the drives matching the chosen mode. The
 * random and sequential access dialogs are built for the first selected drive's interface but run
 * on every selected drive.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObsaTec.AppLogging;
using ObsaTec.CodeDownload;
using ObsaTec.CommandBuilder;
using ObsaTec.CommandDialogs;
using ObsaTec.CustomControls;
using ObsaTec.EventLogs;
using ObsaTec.Lockouts;
using ObsaTec.MediaIO;
using ObsaTec.Options;
using ObsaTec.PCIe;
using ObsaTec.Properties;
using ObsaTec.Types;

namespace ObsaTec
{
    /// <summary>
    /// The commands of the main window that work on a drive of any interface, and the Tools menu.
    /// </summary>
    public partial class FormMain
    {
        // The Tools items of the binary decoder and of the HSAS/HSATA consoles.
        partial void InitializeDecoderMenu();
        partial void InitializeHsasMenu();

        /// <summary>
        /// Fills the Device menu in separator-divided groups. Three commands also get toolbar
        /// buttons wired to the same handlers, so a button and its menu item do the same thing.
        /// </summary>
        partial void InitializeDeviceMenu()
        {
            ToolStripMenuItem menu = _GetMenu("Device");
            _AddMenuItem(menu, "Diagnostic Report", Resources.DiagnosticsReport_20x20, (s, e) => DoDiagReport());
            _AddMenuItem(menu, "Open Diagnostic Reports Folder", null, (s, e) => DiagnosticReport.DiagnosticReport.OpenDiagnosticFolder(this));
            _AddMenuItem(menu, "Update Firmware...", Resources.UpdateFW_20x20, (s, e) => DoDownload());
            menu.DropDownItems.Add(new ToolStripSeparator());
            // Event Log and Core Dump run the same command on every selected drive whatever its
            // interface, unlike DoDiagReport, which chooses by interface.
            _AddMenuItem(menu, "Event Log", Resources.EventLog_20x20, (s, e) => RunOnSelectedDevices(td => _RunCommand(new DeviceEventLog(td))));
            _AddMenuItem(menu, "Core Dump", Resources.CoreDump_20x20, (s, e) => RunOnSelectedDevices(td => _RunCommand(new DeviceCoreDump(td))));
            _AddMenuItem(menu, "Mark Event Log...", Resources.MarkEventLog_20x20, markEventLogToolStripMenuItem_Click);
            menu.DropDownItems.Add(new ToolStripSeparator());
            _AddMenuItem(menu, "Command Builder...", Resources.CommandBuilder_20x20, commandBuilderToolStripMenuItem_Click);
            _AddMenuItem(menu, "Random Access...", Resources.ReadWrite_20x20, randomAccessToolStripMenuItem_Click);
            _AddMenuItem(menu, "Sequential Access...", Resources.ReadWrite_20x20, sequentialAccessToolStripMenuItem_Click);
            menu.DropDownItems.Add(new ToolStripSeparator());
            _AddMenuItem(menu, "Lock Out Selected Devices", Resources.Lock_20x20, lockoutToolStripMenuItem_Click);
            // Clear Lockouts ignores the current selection.
            _AddMenuItem(menu, "Clear Lockouts", Resources.Unlock_20x20, (s, e) => DeviceLockouts.ClearLockouts());

            _AddToolButton("Diagnostic Report", Resources.DiagnosticsReport_20x20, (s, e) => DoDiagReport());
            _AddToolButton("Update Firmware", Resources.UpdateFW_20x20, (s, e) => DoDownload());
            _AddToolButton("Command Builder", Resources.CommandBuilder_20x20, commandBuilderToolStripMenuItem_Click);
        }

        /// <summary>
        /// The decoder and HSAS items are appended after View Log Files. C# drops calls to a
        /// partial method that has no implementation, so either call may add nothing.
        /// </summary>
        partial void InitializeToolsMenu()
        {
            ToolStripMenuItem menu = _GetMenu("Tools");
            _AddMenuItem(menu, "Options...", null, (s, e) => { using (FormOptions options = new FormOptions()) { options.ShowDialog(this); } });
            _AddMenuItem(menu, "View Log Files...", null, (s, e) => LogFile.OpenLogFile(this));
            InitializeDecoderMenu();
            InitializeHsasMenu();
        }

        /// <summary>
        /// The base call runs first so that Closing handlers can cancel. The closing message is
        /// shown only when the close goes ahead, and DoEvents processes pending messages so it can
        /// paint before shutdown continues.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
            {
                new FormClosingMessage().Show(this);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// PCIe drives get the PCIe report with a report file built from the serial number. Drives
        /// of every other interface get the generic report.
        /// </summary>
        public ManualResetEvent[] DoDiagReport()
        {
            return RunOnSelectedDevices(td =>
            {
                if (td.BusInterface == DeviceInterface.PCIE)
                {
                    _RunCommand(new PCIeDiagnosticReport(new DiagnosticReportArgs { td = td, diag = new DiagnosticReportFile(td.SerialNumber) }));
                }
                else
                {
                    _RunCommand(new DiagnosticReport.DiagnosticReport(td));
                }
            });
        }

        /// <summary>
        /// The SMART attributes of the selected drives, read the way each interface reads them.
        /// </summary>
        public void DoSmartReadAttributes()
        {
            RunOnSelectedDevices(td =>
            {
                // Drives that are neither SAS nor SATA, PCIe for example, fall through to the
                // generic ReadSMARTData.
                if (td.BusInterface == DeviceInterface.SAS)
                {
                    _RunCommand(new SAS.SMART.ReadData(td));
                }
                else if (td.BusInterface == DeviceInterface.SATA)
                {
                    _RunCommand(new SATA.SMART.ReadData(td));
                }
                else
                {
                    _RunCommand(new ReadSMARTData(new ReadSMARTDataArgs { td = td }));
                }
            });
        }

        /// <summary>
        /// Asks, once for each interface of the selected drives, for the image file, a transfer
        /// mode of that interface and the transfer length, then updates the drives of that
        /// interface.
        /// </summary>
        public void DoDownload()
        {
            // With an empty selection the status bar says so and no prompt is shown.
            if (_FormDevices.SelectedDevices.Count == 0)
            {
                SetErrStatus("No device selected");
                return;
            }
            // ToList snapshots the interfaces before any prompt opens. For example, two SAS drives
            // and one SATA drive give two prompts. If one prompt is cancelled, the remaining
            // interfaces are skipped, but updates already started for earlier interfaces go on.
            foreach (DeviceInterface bus in _FormDevices.SelectedDevices.Select(td => td.BusInterface).Distinct().ToList())
            {
                if (!_DoDownload(bus))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The prompt and the update for the selected drives of one interface; false when cancelled.
        /// </summary>
        private bool _DoDownload(DeviceInterface bus)
        {
            // PCIe gets NVMe modes, SATA gets ATA modes, and every other interface, SAS included,
            // gets SCSI modes. The Mode[] cast gives both branches of the conditional one type.
            Mode[] modes = bus == DeviceInterface.PCIE ? NVMeDownloadCodeMode.Modes : bus == DeviceInterface.SATA ? (Mode[])AtaDownloadCodeMode.Modes : ScsiDownloadCodeMode.Modes;

            TextBox file = new TextBox { Width = 300 };
            Button browse = new Button { Text = "Browse..." };
            browse.Click += (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Title = "Select the firmware image...", Filter = "All files (*.*)|*.*", CheckFileExists = true })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        file.Text = dialog.FileName;
                    }
                }
            };
            ComboBox mode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 380, FormattingEnabled = true };
            // The combo box shows each mode's Name, while SelectedItem is still the Mode object
            // that is passed on below.
            mode.Format += (s, e) => e.Value = ((Mode)e.ListItem).Name;
            mode.Items.AddRange(modes);
            mode.SelectedIndex = 0;
            // SAS sends bytes per WRITE BUFFER, SATA 512-byte sectors per DOWNLOAD MICROCODE.
            NumericUpDown length = new NumericUpDown { Maximum = 0xFFFFFF, Minimum = 1, Width = 100, Value = bus == DeviceInterface.SATA ? 64 : 32768 };

            // Anything other than OK returns false, which stops DoDownload's loop over interfaces.
            if (_ShowPrompt("Update Firmware (" + bus + ")", new Control[] { new Label { Text = "Firmware image", AutoSize = true }, file, browse,
                new Label { Text = "Transfer mode", AutoSize = true }, mode,
                new Label { Text = bus == DeviceInterface.SATA ? "Sectors per transfer" : "Bytes per transfer", AutoSize = true }, length }) != DialogResult.OK)
            {
                return false;
            }

            // The PCIe path needs the NVMe mode type, so SelectedItem is cast to it. The decimal
            // length fits in an int because Maximum is 0xFFFFFF.
            if (bus == DeviceInterface.PCIE)
            {
                DoNVMeDownload(file.Text, (NVMeDownloadCodeMode)mode.SelectedItem, (int)length.Value);
                return true;
            }
            DownloadFirmware(file.Text, (Mode)mode.SelectedItem, (int)length.Value);
            return true;
        }

        /// <summary>
        /// Sends the image to the selected drives of the mode's interface (SAS for a SCSI mode,
        /// SATA for an ATA mode) and reads back their firmware revision; other drives of the
        /// selection are left alone.
        /// </summary>
        public ManualResetEvent[] DownloadFirmware(string filePath, Mode mode, int transferLength)
        {
            return RunOnSelectedDevices(td =>
            {
                // An ATA mode keeps only SATA drives, and any other mode keeps only SAS drives. In
                // a SAS and SATA selection updated with a SCSI mode, the SATA drives are skipped
                // here; they are updated through their own prompt.
                if (td.BusInterface == (mode is AtaDownloadCodeMode ? DeviceInterface.SATA : DeviceInterface.SAS))
                {
                    _RunCommand(new DownloadCode(td, new CodeDownloadParameters { FilePath = filePath, Mode = mode, TransferLength = transferLength }));
                }
            });
        }

        private void markEventLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // MaxLength caps the tag at the event log's message limit. An empty tag is not
            // rejected and still goes to MarkEventLog.
            TextBox text = new TextBox { Width = 200, MaxLength = DeviceEventLog._MAX_MESSAGE_LENGTH };
            if (_ShowPrompt("Mark Event Log", new Control[] { new Label { Text = "Tag text", AutoSize = true }, text }) == DialogResult.OK)
            {
                MarkEventLog(text.Text);
            }
        }

        public ManualResetEvent[] MarkEventLog(string text)
        {
            // MarkLog is called directly instead of being wrapped in a command object passed to
            // _RunCommand.
            return RunOnSelectedDevices(td => DeviceEventLog.MarkLog(td, text));
        }

        private void commandBuilderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormCommandBuilder builder = new FormCommandBuilder())
            {
                if (builder.ShowDialog(this) == DialogResult.OK)
                {
                    // The builder's request, data-out buffer, data-in length and command set go
                    // into one parameters object. That same object is given to every selected
                    // drive's DeviceCommand.
                    RunDeviceCommand(new DeviceCommandParameters { Command = builder.CommandRequest, DataOutBuffer = builder.DataOut, DataInLength = builder.DataInLength, CommandSet = builder.CommandSet });
                }
            }
        }

        public ManualResetEvent[] RunDeviceCommand(DeviceCommandParameters parameters)
        {
            return RunOnSelectedDevices(td => _RunCommand(new DeviceCommand(td, parameters)));
        }

        private void randomAccessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_FormDevices.SelectedDevices.Count == 0)
            {
                SetErrStatus("No device selected");
                return;
            }
            // The dialog offers options for the first selected drive's interface only, yet
            // RunRandomAccess runs on all selected drives, including those of other interfaces.
            using (FormRandomAccess dialog = new FormRandomAccess(_FormDevices.SelectedDevices[0].BusInterface))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    RunRandomAccess(dialog.Parameters);
                }
            }
        }

        /// <summary>
        /// The progress dots print on a thread of their own while Run works.
        /// </summary>
        public ManualResetEvent[] RunRandomAccess(RandomAccessParameters parameters)
        {
            return RunOnSelectedDevices(td =>
            {
                RandomAccessIO io = new RandomAccessIO(td, parameters);
                io.PrintHeader();
                // The progress thread starts before Run so that output appears while the I/O runs.
                // IsBackground keeps it from holding the process open at exit. The order is
                // header, progress, Run, then results.
                new Thread(io.PrintProgress) { IsBackground = true }.Start();
                io.Run();
                io.PrintResults();
            });
        }

        private void sequentialAccessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_FormDevices.SelectedDevices.Count == 0)
            {
                SetErrStatus("No device selected");
                return;
            }
            // As with random access, the first selected drive's interface shapes the dialog, but
            // the run covers the whole selection.
            using (FormSequentialAccess dialog = new FormSequentialAccess(_FormDevices.SelectedDevices[0].BusInterface))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    RunSequentialAccess(dialog.Parameters);
                }
            }
        }

        public ManualResetEvent[] RunSequentialAccess(SequentialAccessParameters parameters)
        {
            return RunOnSelectedDevices(td =>
            {
                SequentialAccessIO io = new SequentialAccessIO(td, parameters);
                io.PrintHeader();
                // Same order as random access: header, background progress thread, Run, results.
                new Thread(io.PrintProgress) { IsBackground = true }.Start();
                io.Run();
                io.PrintResults();
            });
        }

        /// <summary>
        /// A locked-out device leaves the selection, so its tile is deselected too.
        /// </summary>
        private void lockoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // After Lockout, any tile still marked selected whose Tag device is no longer in
            // SelectedDevices is deselected, so tiles and selection agree. Tag must hold a
            // TestDevice for the cast to work.
            DeviceLockouts.Lockout(_FormDevices.SelectedDevices.ToArray());
            foreach (RollUpPanel panel in _FormDevices.RollUpList.Where(p => p.IsSelected && !_FormDevices.SelectedDevices.Contains((TestDevice)p.Tag)))
            {
                panel.DeselectIt();
            }
        }
    }
}
