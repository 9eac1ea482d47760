/*
 * Shows one drive as a card with its serial, part number, product family and selected test, and
 * switches to live test progress as events arrive. The device constructor fills the labels, picks
 * the icon and opens on the drive-details pane. HandlOSVEvent is then fed sequence and test-case
 * events: these switch panes, update the task label and progress bar, and recolour the gradient
 * background from TestStateColor. Selection changes on the background are passed to
 * OnDriveSelectionChanged. A stored failure for this serial makes the history icon appear and
 * blink.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using osv_interlib;
using ObsaTec.CustomClasses;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.TestExecution;
using ObsaTec.Properties;
using ObsaTec.CustomControls;
using ObsaTec.OSV.Utils;

namespace ObsaTec.OSV
{
    public partial class DriveDetails : UserControl
    {
        /// <summary>
        /// Set only by the device constructor; displayDriveTestHistoryIcon reads its serial number,
        /// so that method needs this field to be non-null.
        /// </summary>
        private OSVDevice td;
        /// <summary>
        /// Last sequence event state handled, started from a value cast from 0xff; HandlOSVEvent
        /// compares against it before recolouring.
        /// </summary>
        private INTERLIB_OSV_EVENTS_STATE state = (INTERLIB_OSV_EVENTS_STATE)(0xff);

        public DriveDetails()
        {
            InitializeComponent();
            // RotateFlip changes the image object in place, so running it again would turn the
            // arrow a further 270 degrees.
            pbShowDetails.Image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            pbShowProgress.Image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            lblCurrentTask.BackColor = Color.Transparent;

            gpBackground.AddMouseEventHandlers();
            // Replaces the designer's LightSteelBlue/LightGray gradient with the application-wide
            // colours.
            gpBackground.StartColor = Globals._GRAD_COLOR1;
            gpBackground.EndColor = Globals._GRAD_COLOR2;
        }

        /// <summary>
        /// Chains to the parameterless constructor so every child control exists before its text is
        /// set. Both td and td.TestDevice must be non-null.
        /// </summary>
        public DriveDetails(OSVDevice td)
            : this()
        {
            this.td = td;
            this.SerialNumber = td.SerialNumber;
            this.PartNumber = td.PartNumber;
            this.ProdName = td.ProductName;
            // A sequence named "Smoke" in mode "Full" shows "Smoke,Full"; with no sequence the
            // label is empty.
            this.TestConfigurationName = td.SelectedSequence == null ? string.Empty : td.SelectedSequence.name + "," + td.Mode;
            this.CurrentTask = "Test Not Started";
            // Overrides the designer's value of 100. ProgressBar.Value throws for values outside
            // its 0 to 100 range.
            this.CurrentTaskProgress = 0;
            // Attached only in this constructor, so a control built with the parameterless
            // constructor forwards no selection changes.
            gpBackground.SelectedChanged += gpBackground_SelectedChanged;
            // Three icon cases: a SATA drive named Pegasus, any other SATA drive, and every
            // non-SATA drive.
            if (td.TestDevice.isSata())
            {
                if (td.ProductName == ProductNames.Pegasus)
                {
                    this.pbDriveIcon.Image = Resources.CloudSpeed__Gen_II;
                }
                else
                {
                    this.pbDriveIcon.Image = Resources.CloudSpeed_1000E_300dpi;
                }
            }
            else
            {
                this.pbDriveIcon.Image = Resources.Optimus;
            }
            // Passing false collapses the progress pane, leaving the drive details visible until a
            // sequence starts.
            this.DisplayTestDetails(false);

            displayDriveTestHistoryIcon();
        }

        void gpBackground_SelectedChanged(object sender, EventArgs e)
        {
            // Passes Tag rather than td. If Tag is not an OSVDevice, the listener receives null.
            bool state = ((GradientPanel)(sender)).IsSelected;
            if (this.OnDriveSelectionChanged != null)
                OnDriveSelectionChanged(this.Tag as OSVDevice, state);
        }
        public FormMain.DriveSelectionChanged OnDriveSelectionChanged { get; set; }

        [DefaultValue("Serial Number")]
        [Category("Appearance")]
        [Description("Serial Number")]
        public string SerialNumber
        {
            // The DefaultValue attributes here only guide the designer; the label's starting text
            // comes from InitializeComponent.
            get { return lblSerialNumber.Text; }
            set { lblSerialNumber.Text = value; }
        }

        [DefaultValue("Part Number")]
        [Category("Appearance")]
        [Description("Part Number")]
        public string PartNumber
        {
            get { return lblPartNumber.Text; }
            set { lblPartNumber.Text = value; }
        }

        [DefaultValue("Product Name")]
        [Category("Appearance")]
        [Description("Product Name")]
        public string ProdName
        {
            get { return lblProdName.Text; }
            set { lblProdName.Text = value; }
        }

        [DefaultValue("Current Task")]
        [Category("Appearance")]
        [Description("Current Task")]
        public string CurrentTask
        {
            get { return lblCurrentTask.Text; }
            set { lblCurrentTask.Text = value; }
        }

        [DefaultValue("Test Configuration")]
        [Category("Appearance")]
        [Description("Test Configuration")]
        public string TestConfigurationName
        {
            get { return lblTestConfiguration.Text; }
            set { lblTestConfiguration.Text = value; }
        }

        [DefaultValue(typeof(int), "Progress")]
        [Category("Appearance")]
        [Description("Progress")]
        public int CurrentTaskProgress
        {
            get { return progressCurrentTask.Value; }
            // Passed straight to the ProgressBar, so any value outside 0 to 100 throws instead of
            // being clamped.
            set { progressCurrentTask.Value = value; }
        }

        /// <summary>
        /// SplitContainer never keeps both panels collapsed, so collapsing one panel here
        /// re-expands the other. Example: after the constructor's false call, passing true brings
        /// back Panel2 and hides Panel1.
        /// </summary>
        public void DisplayTestDetails(bool show)
        {
            if (show)
            {
                splitContainer1.Panel1Collapsed = true;
            }
            else
            {
                splitContainer1.Panel2Collapsed = true;
            }
        }

        /// <summary>
        /// This arrow sits in the progress pane. Clicking it brings back the drive-details pane and
        /// hides the progress pane.
        /// </summary>
        private void pbShowDetails_Click(object sender, EventArgs e)
        {
            splitContainer1.Panel1Collapsed = false;
            splitContainer1.Panel2Collapsed = true;
        }

        /// <summary>
        /// This arrow sits in the drive-details pane. Clicking it brings back the progress pane and
        /// hides the drive-details pane.
        /// </summary>
        private void pbShowProgress_Click(object sender, EventArgs e)
        {
            splitContainer1.Panel2Collapsed = false;
            splitContainer1.Panel1Collapsed = true;
        }

        /// <summary>
        /// This method changes controls directly, so it must run on the thread that created the
        /// control.
        /// </summary>
        internal void HandlOSVEvent(interlib_osv_event osv_event)
        {
            if (osv_event.objType == INTERLIB_OSV_EVENT_OBJECT_TYPES.INTERLIB_OSV_EVENT_OBJECT_TYPE_TEST_SEQUENCE)
            {
                if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_STARTED)
                {
                    // A sequence start switches to the progress pane, but the background colour
                    // changes only at the first IN_PROGRESS event.
                    this.DisplayTestDetails(true);
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_FAILED)
                {
                    this.OnTestSequenceFailure();
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_SUCCESS)
                {
                    this.OnTestSequenceSucess();
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_CANCELED)
                {
                    this.OnTestSequenceCancel();
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_IN_PROGRESS)
                {
                    // The previous state is that of the last sequence event, so the in-progress
                    // colour is applied at the sequence's first IN_PROGRESS event.
                    if (this.state != INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_IN_PROGRESS)
                    {
                        this.OnTestSequenceFirstProgress();
                    }
                }
                // Recorded for every sequence event, including states no branch above handles.
                this.state = osv_event.state;
            }
            else if (osv_event.objType == INTERLIB_OSV_EVENT_OBJECT_TYPES.INTERLIB_OSV_EVENT_OBJECT_TYPE_TESTCASE)
            {
                // The name is stored before the state checks, so each tooltip below quotes the
                // current test case.
                this.CurrentTask = osv_event.testCase.testCaseName;
                if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_STARTED)
                {
                    progressCurrentTask.Value = 0;
                    toolTip1.SetToolTip(progressCurrentTask, string.Format("'{0}' Started", CurrentTask));
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_IN_PROGRESS)
                {
                    // ProgressBar rejects values outside 0 to 100, so the reported percentage must
                    // stay within that range.
                    progressCurrentTask.Value = (int)osv_event.result.percentCompleted;
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_FAILED)
                {
                    progressCurrentTask.Value = 0;
                    lblCurrentTask.ForeColor = Color.Red;
                    lblCurrentTask.Font = new Font(lblCurrentTask.Font, FontStyle.Bold);
                    toolTip1.SetToolTip(progressCurrentTask, string.Format("'{0}' Failed", CurrentTask));
                }
                else if (osv_event.state == INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_SUCCESS)
                {
                    progressCurrentTask.Value = 100;
                    // For a test case named "Erase", the tooltip reads "'Erase' completed 100%".
                    toolTip1.SetToolTip(progressCurrentTask, string.Format("'{0}' completed {1}%", CurrentTask, progressCurrentTask.Value));
                }
            }
        }

        private void OnTestSequenceSucess()
        {
            // The same colour is used for both ends of the gradient, which gives a flat fill. The
            // pane goes back to drive details, and the part-number label now holds the outcome, so
            // the PartNumber getter returns "Test Completed".
            Color startColor = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_SUCCESS];
            Color endColot = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_SUCCESS];
            gpBackground.ResetColors(startColor, endColot);
            this.pbShowDetails_Click(null, null);
            lblPartNumber.Text = "Test Completed";
            toolTip1.SetToolTip(lblPartNumber, lblPartNumber.Text);
        }

        private void OnTestSequenceFailure()
        {
            // Same steps as for success, using the failed-state colour and the text "Test Failed"
            // in place of the part number.
            Color startColor = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_FAILED];
            Color endColot = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_FAILED];
            gpBackground.ResetColors(startColor, endColot);
            this.pbShowDetails_Click(null, null);
            lblPartNumber.Text = "Test Failed";
            toolTip1.SetToolTip(lblPartNumber, lblPartNumber.Text);
        }

        private void OnTestSequenceCancel()
        {
            // Same steps as for success, using the canceled-state colour and the text "Test
            // Cancelled".
            Color startColor = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_CANCELED];
            Color endColot = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_CANCELED];
            gpBackground.ResetColors(startColor, endColot);
            this.pbShowDetails_Click(null, null);
            lblPartNumber.Text = "Test Cancelled";
            toolTip1.SetToolTip(lblPartNumber, lblPartNumber.Text);
        }

        private void OnTestSequenceFirstProgress()
        {
            // Only recolours the background; the STARTED event has already switched to the
            // progress pane.
            Color startColor = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_IN_PROGRESS];
            Color endColot = TestStateColor.StateColors[INTERLIB_OSV_EVENTS_STATE.INTERLIB_EVENT_STATE_IN_PROGRESS];
            gpBackground.ResetColors(startColor, endColot);
        }

        public bool Selected
        {
            get
            {
                return gpBackground.IsSelected;
            }
            set
            {
                gpBackground.IsSelected = value;
            }
        }

        private void pbDriveTestHistoryIcon_Click(object sender, EventArgs e)
        {
            // The history lookup uses the serial-number label's text. The dialog is modal and is
            // disposed when it closes.
            using (DriveTestHistory driveTestHistoryForm = new DriveTestHistory(this.SerialNumber))
            {
                driveTestHistoryForm.StartPosition = FormStartPosition.CenterParent;
                driveTestHistoryForm.ShowDialog();
            }
        }

        private void displayDriveTestHistoryIcon()
        {
            List<DriveTestResults> driveTestResults = null;
            // When the results can't be loaded, the icon is hidden. When they load but hold no
            // failure, the icon keeps its designer state, which is hidden.
            if (DriveTestHistoryUtils.getDriveTestResults(out driveTestResults, false))
            {
                // Counts as a failure only a record whose serial number matches this drive exactly
                // and whose result is exactly "Failed".
                bool isTestFailureAvailable = driveTestResults.Where(item => item.serialNumber == td.SerialNumber && item.testsResult == "Failed").Count() > 0;
                if (isTestFailureAvailable)
                {
                    pbDriveTestHistoryIcon.Visible = true;
                    initializeTestHistoryIconBlinkingTimer();
                }
            }
            else
            {
                pbDriveTestHistoryIcon.Visible = false;
            }

        }
        private void initializeTestHistoryIconBlinkingTimer()
        {
            // This is a Windows Forms timer, so its ticks run through the UI message loop. The
            // handler attached after Start therefore still receives the first tick. Tag holds the
            // tick count as a boxed int, starting at 0.
            Timer timer = new Timer();
            timer.Interval = 500;
            timer.Enabled = false;
            timer.Tag = 0;
            timer.Start();
            timer.Tick += timer_Tick;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            Timer timer = sender as Timer;
            // The ticks with Tag values 0 to 10 toggle visibility 11 times. The next tick, about 6
            // seconds after the start, stops the timer and forces the icon visible, ending the
            // blink shown.
            if ((int)timer.Tag > 10)
            {
                timer.Stop();
                pbDriveTestHistoryIcon.Visible = true;
            }
            else
            {
                pbDriveTestHistoryIcon.Visible = !pbDriveTestHistoryIcon.Visible;
            }
            timer.Tag = (int)timer.Tag + 1;
        }
    }
}
