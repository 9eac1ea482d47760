using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ObsaTec.CustomControls;
using ObsaTec.ExceptionHandlers;
using ObsaTec.Helpers;
using ObsaTec.OSV.Custom;
using ObsaTec.Properties;
using ObsaTec.TaskManagement;
using WeifenLuo.WinFormsUI.Docking;

namespace ObsaTec
{
    /// <summary>
    /// The main window: the discovered drives as tiles on the left, a report tab per drive, and
    /// the menus and toolbar that start every command on the selected drives.
    /// </summary>
    public partial class FormMain : Form
    {
        public static FormMain _MainForm;
        public static FormDevices _FormDevices;
        public static AboutBox _About;

        public delegate void DriveSelectionChanged(OSVDevice device, bool selected);


        public FormMain()
        {
            _MainForm = this;
            InitializeComponent();
            Icon = Resources.sgicon;
            _About = new AboutBox();

            // The theme must be set before anything is shown in the panel.
            dockPanelMain.Theme = new DockTheme();
            _FormDevices = new FormDevices();
            _FormDevices.Show(dockPanelMain, DockState.DockLeft);

            InitializeSasMenu();
            InitializeSataMenu();
            InitializeNVMeMenu();
            InitializeDeviceMenu();
            InitializeTestMenu();
            InitializeToolsMenu();
        }

        // Each part of the main window adds its menu items and toolbar buttons.
        partial void InitializeSasMenu();
        partial void InitializeSataMenu();
        partial void InitializeNVMeMenu();
        partial void InitializeDeviceMenu();
        partial void InitializeTestMenu();
        partial void InitializeToolsMenu();

        public DockPanel DockPanel { get { return dockPanelMain; } }

        /// <summary>
        /// The status bar's text.
        /// </summary>
        public string StatusText { get { return toolStripStatusLabelMain.Text; } }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            RefreshDevices();
        }

        /// <summary>
        /// Discovers the drives again: a tile and a report tab per drive.
        /// </summary>
        public void RefreshDevices()
        {
            Cursor = Cursors.WaitCursor;
            SetErrStatus("Discovering devices...");
            foreach (TestDevice td in TestDevices.Devices)
            {
                _FormDevices.RemoveDevice(td);
                if (td.ReportWindow != null)
                {
                    td.ReportWindow.Hide();
                    td.ReportWindow.DockPanel = null;
                }
            }
            _FormDevices.SelectedDevices.Clear();

            List<Exception> errors = TestDevices.Discover();
            foreach (Exception ex in errors)
            {
                ExceptionReporter.Print(ex);
            }
            foreach (TestDevice td in TestDevices.Devices)
            {
                RollUpPanel panel = new RollUpPanel();
                _FormDevices.AddDevice(td, ref panel);
                td.ReportWindow.Show(dockPanelMain, DockState.Document);
            }
            SetErrStatus(string.Format("{0} device(s) discovered{1}", TestDevices.Devices.Count, errors.Count > 0 ? ", " + errors[0].Message : string.Empty));
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows a message in the status bar; safe from worker threads.
        /// </summary>
        public void SetErrStatus(string message)
        {
            statusStripMain.SafeInvoke(d => toolStripStatusLabelMain.Text = message);
        }

        /// <summary>
        /// Runs job once per selected device, each on a worker thread, and returns the events that
        /// are set as each finishes. Nothing runs when no device is selected.
        /// </summary>
        public ManualResetEvent[] RunOnSelectedDevices(Action<TestDevice> job)
        {
            if (_FormDevices.SelectedDevices.Count == 0)
            {
                SetErrStatus("No device selected");
                return new ManualResetEvent[0];
            }
            return ThreadPoolExtensions.DoForAllDevices(_DoJob, new DoArguments(null, job));
        }

        private static void _DoJob(object state)
        {
            DoArguments args = (DoArguments)state;
            try
            {
                ((Action<TestDevice>)args.Parameters)(args.CurrentDevice);
            }
            catch (Exception ex)
            {
                ExceptionReporter.Print(ex, args.CurrentDevice, false);
            }
            finally
            {
                args.DoneEvent.Set();
            }
        }

        /// <summary>
        /// The code's own pattern for one command on one device.
        /// </summary>
        private static void _RunCommand(dynamic command)
        {
            command.PrintHeader();
            command.Run();
            command.PrintResults();
        }

        /// <summary>
        /// The top-level menu of that name; a new one is placed before Help.
        /// </summary>
        private ToolStripMenuItem _GetMenu(string text)
        {
            ToolStripMenuItem menu = menuStripMain.Items.OfType<ToolStripMenuItem>().FirstOrDefault(m => m.Text == text);
            if (menu == null)
            {
                menu = new ToolStripMenuItem(text);
                menuStripMain.Items.Insert(menuStripMain.Items.IndexOf(helpToolStripMenuItem), menu);
            }
            return menu;
        }

        private ToolStripMenuItem _AddMenuItem(ToolStripMenuItem parent, string text, Image image, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, image, click);
            parent.DropDownItems.Add(item);
            return item;
        }

        private ToolStripButton _AddToolButton(string text, Image image, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text, image, click) { DisplayStyle = ToolStripItemDisplayStyle.Image, ToolTipText = text };
            toolStripMain.Items.Add(button);
            return button;
        }

        /// <summary>
        /// A small OK/Cancel dialog holding the given controls, one row each after its label.
        /// </summary>
        private DialogResult _ShowPrompt(string title, params Control[] controls)
        {
            using (Form prompt = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
                panel.Controls.AddRange(controls);
                Button ok = new Button { Name = "buttonOk", Text = "OK", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
                buttons.Controls.AddRange(new Control[] { ok, cancel });
                panel.Controls.Add(buttons);
                prompt.Controls.Add(panel);
                prompt.AcceptButton = ok;
                prompt.CancelButton = cancel;
                return prompt.ShowDialog(this);
            }
        }

        private void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshDevices();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _About.ShowDialog(this);
        }
    }
}
