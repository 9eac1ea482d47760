/*
 * Shows one tab per test device and runs eye-diagram captures on background threads, one thread
 * per device. init creates each device's history and iterations folders and its tab, whose Tag
 * holds the TestDevice and whose first control is that device's MainEyeScopeControl; other methods
 * depend on that layout. GenerateEye starts a thread that goes through RunCapturingEye to
 * CaptureData, which loops over iterations and channels and hands each result to EyeDataCaptured
 * on the UI thread to be saved, converted and drawn. Each device's EyeGenerationProgressDetail
 * flags are read by ProgressChanged and tabControlSelected to enable or disable menu and toolbar
 * items, and the static StartRequests counter keeps the progress marquee running while any capture
 * is active. init must run before the form is shown, because the Load handler walks tabControl.
 */
using OSVInterLib;
using ObsaTec.CustomClasses;
using ObsaTec.Eyescope;
using ObsaTec.Helpers;
using sndk_interlib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace ObsaTec.Eyescope
{
    public partial class MainEyeScopeForm : Form
    {
        #region Fields

        #region Private Fields

        /// <summary>
        /// Counts outstanding marquee start requests. The progress bar stops only when the count
        /// returns to zero. Because the field is static, every instance of this form shares it.
        /// </summary>
        private static int StartRequests = 0;

        // Providing lock object for locking the multiple thread access at the same code.
        private readonly object _progressChangedLock = new object();
        /// <summary>
        /// Serialises ChangeSaveOptions, which is called both from this form and from each tab's
        /// history control event.
        /// </summary>
        private readonly object _changeSaveOptionsLock = new object();

        //THis windowing will handle multi eyescope model will support multiple device.
        private List<System.Threading.Thread> threads = new List<System.Threading.Thread>();
        /// <summary>
        /// Holds the dictionary from the most recent init call. addDevice passes only newly chosen
        /// devices, so this can hold fewer devices than there are tabs.
        /// </summary>
        private Dictionary<TestDevice, EyeConfiguration.config> _configurations;

        #endregion Private Fields

        #region Public Fields

        /// <summary>
        /// Created on the first init call and reused afterwards. Code throughout the form casts
        /// each page's Tag to TestDevice and its Controls[0] to MainEyeScopeControl.
        /// </summary>
        public TabControl tabControl;

        #endregion Public Fields

        /// <summary>
        /// When set, init finishes by starting generation on every tab, including tabs that existed
        /// before this call.
        /// </summary>
        private bool _generateEyeImmediately;
        /// <summary>
        /// Bound to EyeDataCaptured in the constructor. CaptureData invokes it through
        /// Control.Invoke so the handler runs on the UI thread.
        /// </summary>
        private OnEyeDataCaptured EyeDataCapturedEvent;
        internal EyeGeneratedForOne eyegeneratedforone;

        #endregion Fields

        #region Enum

        /// <summary>
        /// Lets the parameterless StartMarquee and StopMarquee re-invoke themselves on the UI
        /// thread.
        /// </summary>
        private delegate void SimpleDelegate();

        private delegate void PrintDelegate(Generateeye t);

        #endregion Enum

        #region Delegate
        internal delegate void EyeGeneratedForOne(string path);
        #endregion

        #region Public Delegates

        /// <summary>
        /// The port argument receives the channel value from the configuration list, not the loop
        /// index. currentIteration counts from 1.
        /// </summary>
        public delegate void OnEyeDataCaptured(object status, TestDevice td, int port, int currentIteration);

        #endregion Public Delegates

        #region Properties

        /// <summary>
        /// Stores the last path chosen in a save dialog and seeds the initial folder and name of
        /// the load and save dialogs. It is updated only after a save succeeds.
        /// </summary>
        internal string strFileName { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Called from capture threads. The count changes only on the UI thread, because the method
        /// re-enters itself through Invoke when called from another thread.
        /// </summary>
        public void StartMarquee()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SimpleDelegate(StartMarquee));
            }
            else
            {
                // With two devices capturing, the count reaches 2, and the bar keeps animating
                // until both have called StopMarquee.
                StartRequests++;
                StartMarquee(100);
            }
        }

        /// <summary>
        /// Mirrors StartMarquee. Each capture thread calls this exactly once, after CaptureData
        /// returns.
        /// </summary>
        public void StopMarquee()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SimpleDelegate(StopMarquee));
            }
            else
            {
                StartRequests--;
                // With two captures running, the first to finish takes the count from 2 to 1 and
                // the bar keeps moving. The second takes it to 0, and only then is the bar reset
                // to a value of 0.
                if (StartRequests == 0)
                {
                    StopMarquee(0);
                }
            }
        }

        #endregion Public Methods

        #region Constructor

        /// <summary>
        /// Intiliaze the EyeScopeWindow object.
        /// </summary>
        public MainEyeScopeForm()
        {
            InitializeComponent();
            CenterToScreen();
            MaximizeBox = false;
            // The subscription must exist before any capture starts, because CaptureData invokes
            // this delegate for every captured channel.
            this.EyeDataCapturedEvent += EyeDataCaptured;

        }

        #endregion

        #region Initializing Methods

        /// <summary>
        /// Can be called more than once: once when the form opens, and again from addDevice. Each
        /// call adds a tab for every unseen serial number and reapplies the configuration to tabs
        /// that already exist.
        /// </summary>
        internal void init(Dictionary<TestDevice, EyeConfiguration.config> configurations, bool generateEyeImmediately)
        {
            _configurations = configurations;
            _generateEyeImmediately = generateEyeImmediately;
            dateTimeToolStripStatusLabel.Text = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // create the device specific histor folder.
            foreach (var td in _configurations.Keys)
            {
                // A serial number made of eight null characters is replaced with "--" on the
                // device object itself. The folder names, the tab text and all later serial
                // comparisons then use "--".
                if (td.SerialNumber == "\0\0\0\0\0\0\0\0")
                {
                    td.SerialNumber = "--";
                }
                // The history and iterations folders for a device are both named after its serial
                // number. The Load handler and the output links in CaptureData rebuild these same
                // paths.
                var historyFolderPath = System.IO.Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, td.SerialNumber);
                var iterationsFolderPath = System.IO.Path.Combine(EyeScopeUtils.EyeScopeIterationsFolderPath, td.SerialNumber);
                

                if (!Directory.Exists(historyFolderPath))
                {
                    Directory.CreateDirectory(historyFolderPath);
                }
                if (!Directory.Exists(iterationsFolderPath))
                {
                    Directory.CreateDirectory(iterationsFolderPath);
                }
            }

            if (tabControl == null)
            {
                tabControl = new TabControl();
                tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                tabControl.Selected += tabControlSelected;
                // Convert.ToBoolean on an int is true for any nonzero count, so the tab control is
                // added to the form only when the first call brings at least one device.
                if (Convert.ToBoolean(_configurations.Count))
                {
                    // The y offset of 49 is the menu strip height of 24 plus the tool strip height
                    // of 25, as set in the designer, so the tabs start just below both strips.
                    tabControl.Location = new System.Drawing.Point(0, 49);
                    tabControl.Size = new System.Drawing.Size(1003, 581);
                    Controls.Add(tabControl);
                }
            }
            foreach (var td in _configurations.Keys)
            {
                MainEyeScopeControl mainEyeScopeControl = null;
                bool isFound = false;
                // Tabs are matched by serial number. A device whose serial equals an existing
                // tab's serial reconfigures that tab instead of getting its own.
                foreach (TabPage tp in tabControl.TabPages)
                {
                    if (string.Equals(((TestDevice)tp.Tag).SerialNumber, td.SerialNumber))
                    {
                        mainEyeScopeControl = (MainEyeScopeControl)tp.Controls[0];
                        mainEyeScopeControl.eyeScopeControls1.InitializeConfig(_configurations[td]);
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    var tabPage = new TabPage();
                    tabPage.Text = td.SerialNumber;
                    tabPage.Tag = td;
                    mainEyeScopeControl = new MainEyeScopeControl();
                    // Storing the control on the device is how the rest of the form reaches a
                    // device's plot, log, generator and progress flags, given only the TestDevice.
                    td.MainEyeScopeControl = mainEyeScopeControl;
                    mainEyeScopeControl.Dock = DockStyle.Fill;

                    mainEyeScopeControl.eyeScopeControls1.InitializeConfig(_configurations[td]);
                    mainEyeScopeControl.plottingHistory1.Tag = td.SerialNumber;
                    // When the history control raises this event, it drives the same save buttons
                    // that EyeDataCaptured and loadData set.
                    mainEyeScopeControl.plottingHistory1.OnMainFormChangesEvent += ChangeSaveOptions;
                    td.MainEyeScopeControl.EyeGenerationProgressDetail = new ObsaTec.EyeScope.EyeGenerationProgressDetails();
                    td.MainEyeScopeControl.logOuput.rtfReportControl.OwnedDevice = td;
                    tabPage.Controls.Add(mainEyeScopeControl);

                    tabControl.Controls.Add(tabPage);
                }

                //disabling checkBoxPort1 when render eyeDiagram
                if (td.DevInterface == sndk_interlib.INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_PCIE_INTERFACE)
                {
                    // This runs for both new and reused tabs, so a reused PCIe tab has the port-1
                    // checkbox disabled again after its configuration is reapplied.
                    mainEyeScopeControl.eyeScopeControls1.checkBoxPort1.Enabled = false;
                }
            }

            //Generate eye auto
            if (_generateEyeImmediately)
            {
                // This is the same entry point as the generate-all button, so devices with an
                // invalid configuration get the invalid-configuration message instead of a thread.
                GenerateEyeForAll();
            }
        }

        /// <summary>
        /// Moves the toolbar state over to the newly selected device. The Stop and generate-for-one
        /// items follow its InProgress flag, and the save items follow whether an eye is drawn on
        /// its plot.
        /// </summary>
        private void tabControlSelected(object sender, TabControlEventArgs e)
        {
            var td = (TestDevice)e.TabPage.Tag;
            if (td.MainEyeScopeControl.EyeGenerationProgressDetail.InProgress)
            {
                // Passing true makes ProgressChanged enable Stop directly. With false,
                // ProgressChanged still checks the selected tab's InProgress flag itself.
                this.SafeInvoke(d => d.ProgressChanged(true));
            }
            else
            {
                this.SafeInvoke(d => d.ProgressChanged(false));
            }

            if (td.MainEyeScopeControl.EyeGenerationProgressDetail.IsItemDrawnInEyeControls)
            {
                this.SafeInvoke(d => d.ChangeSaveOptions(true));
            }
            else
            {
                this.SafeInvoke(d => d.ChangeSaveOptions(false));
            }
        }

        /// <summary>
        /// Runs once, when the form is first shown. It initialises the history of every tab
        /// page.
        /// </summary>
        private void MainEyeScopeForm_Load(object sender, EventArgs e)
        {
            //This will initilaize the treeview folder for the corresponding configuration.
            for (int i = 0; i < this.tabControl.TabPages.Count; i++)
            {
                // Assumes the tab control's child controls are the tab pages, in page order, and
                // that each page's text is the serial number set in init. Each history view is
                // therefore rooted at the folder that init created.
                var control = (MainEyeScopeControl) this.tabControl.Controls[i].Controls[0];
                var serialNo = this.tabControl.Controls[i].Text;
                var historyFolderPath = System.IO.Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, serialNo);
               
                control.plottingHistory1.InitHistory(historyFolderPath);
            }
        }

        /// <summary>
        /// All four save controls are always switched together. Callers pass true only when the eye
        /// drawn belongs to the currently selected tab.
        /// </summary>
        private void ChangeSaveOptions(bool eyeDrawn)
        {
            bool lockWasTaken = false;
            try
            {
                // The ref flag records whether the lock was acquired, so the finally block
                // releases it only if it was.
                Monitor.Enter(this._changeSaveOptionsLock, ref lockWasTaken);
                if (eyeDrawn)
                {
                    btnsavedata.Enabled = true;
                    btnsaveimage.Enabled = true;
                    saveDataToolStripMenuItem.Enabled = true;
                    saveImageToolStripMenuItem.Enabled = true;
                }
                else
                {
                    btnsavedata.Enabled = false;
                    btnsaveimage.Enabled = false;
                    saveDataToolStripMenuItem.Enabled = false;
                    saveImageToolStripMenuItem.Enabled = false;
                }
            }
            finally
            {
                if (lockWasTaken)
                {
                    Monitor.Exit(this._changeSaveOptionsLock);
                }
            }
        }

        /// <summary>
        /// The add-device and generate-all items follow whether any tab is still running. The
        /// per-run items below follow the argument and whether the selected tab is still running.
        /// </summary>
        private void ProgressChanged(bool eyeGenerationStarted)
        {
            lock (_progressChangedLock)
            {
                bool isInProgress = false;
                // True when any tab's device has InProgress set. That flag is set in GenerateEye
                // before the thread starts and cleared in CaptureData before its final call here.
                isInProgress = tabControl.TabPages.Cast<TabPage>().Where(tab => (((TestDevice)(tab.Tag)).MainEyeScopeControl.EyeGenerationProgressDetail.InProgress == true)).Count() > 0;

                // If, any one of the eye generation is in progress, need to disable the main menu else enable 
                if (isInProgress == true)
                {
                    //Disabling Generateeye menu
                    this.SafeInvoke(d => d.generateAllToolStripMenuItem.Enabled = false);
                    this.SafeInvoke(d => d.generateEyeForAllToolStripMenuItem.Enabled = false);

                    //Disabling addDevice menu
                    this.SafeInvoke(d => d.btnAddDevice.Enabled = false);
                    this.SafeInvoke(d => d.addDeviceToolStripMenuItem.Enabled = false);
                }
                else
                {
                    //Enabling the Generateeye menu
                    this.SafeInvoke(d => d.generateAllToolStripMenuItem.Enabled = true);
                    this.SafeInvoke(d => d.generateEyeForAllToolStripMenuItem.Enabled = true);

                    //Enabling the addDevice menu
                    this.SafeInvoke(d => d.btnAddDevice.Enabled = true);
                    this.SafeInvoke(d => d.addDeviceToolStripMenuItem.Enabled = true);
                }


                // For example, device A is running and idle device B is selected, and the call
                // passes false. Generate-all and Add Device stay disabled because A is running,
                // while Stop is disabled and generate-for-one is enabled for B.
                if (eyeGenerationStarted || ((TestDevice)tabControl.SelectedTab.Tag).MainEyeScopeControl.EyeGenerationProgressDetail.InProgress)
                {
                    this.stopToolStripButton.Enabled = true;
                    this.stopToolStripMenuItem.Enabled = true;
                    this.generateEyeToolStripMenuItem.Enabled = false;
                    this.btngenerateeye.Enabled = false;
                    this.generateEyeForOneToolStripMenuItem.Enabled = false;
                }
                else
                {
                    this.stopToolStripButton.Enabled = false;
                    this.stopToolStripMenuItem.Enabled = false;
                    this.generateEyeToolStripMenuItem.Enabled = true;
                    this.btngenerateeye.Enabled = true;
                    this.generateEyeForOneToolStripMenuItem.Enabled = true;
                }
            }
        }
        #endregion

        #region Capture And Drawing Methods
        /// <summary>
        /// Runs on a worker thread started by GenerateEye. The configuration is read once at the
        /// start, so edits made during the run do not affect it.
        /// </summary>
        private void CaptureData(TestDevice td)
        {
            object status = EyeScopeStatus.Status.ES_STATUS_SUCCESS;
            EyeConfiguration.config myConfig = td.MainEyeScopeControl.eyeScopeControls1.GetConfiguration();

            // disabling the eyeScopeControls items
            td.MainEyeScopeControl.SafeInvoke(d => d.eyeScopeControls1.disableConfigurationItems(td));

            // disabling main form the controls are disbaled
            this.SafeInvoke(d => d.ProgressChanged(true));
            // Declared outside the loop because its final value is used after the loop to decide
            // which output link to print.
            int currentIteration;
            for (currentIteration = 1; currentIteration <= myConfig.iterationCount; currentIteration++)
            {
                for (int port = 0; port < myConfig.channel.Count; port++)
                {
                    status = td.MainEyeScopeControl.EyeGenerator.CaptureEyeData(myConfig.channel[port], currentIteration); //returns -3 if stop button is clicked
                    if (this.InvokeRequired)
                    {
                        // Invoke blocks this thread until EyeDataCaptured returns on the UI
                        // thread, so each CSV is saved and converted before the next channel is
                        // captured.
                        this.Invoke(this.EyeDataCapturedEvent, status, td, myConfig.channel[port], currentIteration); // This will, process CSV and generates the image back to the user.
                        // An abort status ends the channel loop here and the iteration loop just
                        // below. Any other failing status lets the loops continue to the next
                        // channel and iteration.
                        if ((int)status == (int)EyeScopeStatus.Status.ES_STATUS_ABORT)
                        {
                            break;
                        }
                    }
                }

                if ((int)status == (int)EyeScopeStatus.Status.ES_STATUS_ABORT)
                {
                    break;
                }
            }

            // enabling the eyeScopeControls items
            td.MainEyeScopeControl.SafeInvoke(d => d.eyeScopeControls1.enableConfigurationItems(td));

            // InProgress must be cleared before the ProgressChanged(false) call below, otherwise
            // that call would still count this device as running and keep the generate-all and Add
            // Device items disabled.
            td.MainEyeScopeControl.EyeGenerationProgressDetail.InProgress = false;
            td.MainEyeScopeControl.EyeGenerationProgressDetail.ProgressCompleted = true;

            // enabling the eyeScopeControls items only if all eyeScopes are not in progress
            this.SafeInvoke(d => d.ProgressChanged(false));
            // The single-iteration link needs the last status to be success. For multiple
            // iterations, currentIteration above 1 means the first iteration finished without an
            // abort. With a count of 3, an abort in iteration 1 leaves it at 1 and no link is
            // printed, an abort in iteration 2 leaves it at 2, and a full run ends at 4.
            if (myConfig.iterationCount == 1 && (int)status == (int)EyeScopeStatus.Status.ES_STATUS_SUCCESS)
            {
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine("Click on below link to see the output files");
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendHyperlink(Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, td.SerialNumber));
            }
            else if (myConfig.iterationCount > 1 && currentIteration>1)
            {
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine("Click on below link to see the output files");
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendHyperlink(Path.Combine(EyeScopeUtils.EyeScopeIterationsFolderPath, td.SerialNumber));

            }
        }
        //after data capture is completed draw the csv got to image and save in history/iteration folder and draw the image on user screen
        //need all this in current iteration
        public void EyeDataCaptured(object status, TestDevice td, int port, int currentIteration)
        {
            // A status that is not a boxed int, or any int other than success or abort, takes the
            // failure branch at the end.
            if (status is int && (int)status == (int)EyeScopeStatus.Status.ES_STATUS_SUCCESS)
            {
                // SaveData returns the path of the CSV it wrote. The PNG is then created from that
                // CSV, resized to 570 by 400, and saved in the same folder under the name that
                // _CreatePathPng builds from the serial, port and iteration.
                string fileName = td.MainEyeScopeControl.EyeGenerator.SaveData(td.MainEyeScopeControl.EyeGenerator.CapturedEyeData, td.MainEyeScopeControl.EyeGenerator.LinkRate, td.MainEyeScopeControl.eyeScopeControls1.GetConfiguration().iterationCount, port, currentIteration);

                Image image = (Image)EyeScopeUtils.CsvToPngConvert(fileName);
                image = EyeScopeUtils.ResizeImage(image, new Size(570, 400));
                string ImageName = EyeScopeUtils._CreatePathPng(td.SerialNumber, port, currentIteration);
                string filepath = Path.Combine(Path.GetDirectoryName(fileName), ImageName);
                image.Save(filepath, System.Drawing.Imaging.ImageFormat.Png);

                //If iteration count is void (only one input) should try to draw & update the history
                if (td.MainEyeScopeControl.eyeScopeControls1.GetConfiguration().iterationCount == 1)
                {
                    // Draws the eye diagram on the screen
                    int statusCode = td.MainEyeScopeControl.interactive_Plotting1.DrawImage(fileName);
                    // Only single-iteration runs reach here. Multi-iteration runs save the CSV and
                    // PNG for every capture but never draw them or update the history.
                    if (statusCode == (int)EyeScopeStatus.GenerateEyeStatus.SUCCESS_DATA_AVAILABLE)
                    {
                        td.MainEyeScopeControl.EyeGenerationProgressDetail.IsItemDrawnInEyeControls = true;

                        // Update the plottingHistory
                        td.MainEyeScopeControl.plottingHistory1.UpdateHistory(fileName);

                        // The save buttons reflect only the selected tab, so a capture that
                        // finishes on a background tab turns them off.
                        if (string.Equals(((TestDevice)this.tabControl.SelectedTab.Tag).SerialNumber, td.SerialNumber))
                        {
                            this.ChangeSaveOptions(true);
                        }
                        else
                        {
                            this.ChangeSaveOptions(false);
                        }
                    }
                }
            }
            else if (status is int && (int)status == (int)EyeScopeStatus.Status.ES_STATUS_ABORT)
            {
                // This runs while the device's InProgress flag is still set. The generate-all and
                // Add Device items therefore stay disabled until CaptureData clears the flag and
                // calls ProgressChanged again.
                this.ProgressChanged(false);
                if (string.Equals(((TestDevice)this.tabControl.SelectedTab.Tag).SerialNumber, td.SerialNumber))
                {
                    this.ChangeSaveOptions(false);
                }
                td.MainEyeScopeControl.interactive_Plotting1.pictureBoxplottingeye.Visible = false;
                td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Visible = true;
                td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Text = "Unable to generate eye diagram                               Eye generation stopped";
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();

                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText("Generate Eye Stopped\n\n", FontStyle.Italic, Color.Red);

                // Clearing the flag keeps save disabled if the user switches back to this tab
                // later, because tabControlSelected reads it.
                td.MainEyeScopeControl.EyeGenerationProgressDetail.IsItemDrawnInEyeControls = false;
            }
            else
            {
                // The failure path resets the same state as the abort path and differs only in the
                // messages shown.
                this.ProgressChanged(false);
                if (string.Equals(((TestDevice)this.tabControl.SelectedTab.Tag).SerialNumber, td.SerialNumber))
                {
                    this.ChangeSaveOptions(false);
                }
                td.MainEyeScopeControl.interactive_Plotting1.pictureBoxplottingeye.Visible = false;
                td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Visible = true;
                td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Text = "Unable to generate eye diagram";
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();
                td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText("Generate Eye Failed\n\n", FontStyle.Italic, Color.Red);

                td.MainEyeScopeControl.EyeGenerationProgressDetail.IsItemDrawnInEyeControls = false;
            }
        }

        #endregion

        #region Menu Item Handlers
        public void StartMarquee(int speed)
        {
            // Only called through the parameterless overload, after it has incremented
            // StartRequests.
            mainToolStripProgressBar.Style = ProgressBarStyle.Marquee;
            mainToolStripProgressBar.MarqueeAnimationSpeed = speed;
        }

        /// <summary>
        /// To Stop Marquee progress bar
        /// </summary>
        public void StopMarquee(int value)
        {
            // The speed is set to 0 before the style is switched back to Continuous, and the bar
            // is then set to the given value.
            mainToolStripProgressBar.MarqueeAnimationSpeed = 0;
            mainToolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            mainToolStripProgressBar.Value = value;
        }

        private void btnloaddata_Click(object sender, EventArgs e)
        {
            loadData();
        }

        private void loadDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            loadData();
        }

        /// <summary>
        /// Loads a CSV into the selected tab's plot. Only a file that draws successfully is copied
        /// into that device's history and enables saving. Any exception is shown in a warning box,
        /// and strFileName is left unchanged.
        /// </summary>
        private void loadData()
        {
            OpenFileDialog loadData = new OpenFileDialog();
            loadData.InitialDirectory = Path.GetDirectoryName(strFileName);
            loadData.FileName = Path.GetFileNameWithoutExtension(strFileName);
            loadData.AddExtension = true;
            loadData.Filter = "CSV files (*.csv)|*.csv";
            var control = (MainEyeScopeControl) tabControl.SelectedTab.Controls[0];

            if (loadData.ShowDialog() == DialogResult.OK)
            {

                try
                {
                    var selectedDriveNo = tabControl.SelectedTab.Text;
                    EyeConfiguration.config myConfig = control.eyeScopeControls1.GetConfiguration();
                    var fileName = Path.GetFileName(loadData.FileName);
                    // History is updated with a path in the selected device's history folder that
                    // keeps the loaded file's name.
                    var completeDestPath = Path.Combine(EyeScopeUtils.EyeScopeHistoryFolderPath, selectedDriveNo, fileName);

                    int status = control.interactive_Plotting1.DrawImage(loadData.FileName);
                    if (status == (int)EyeScopeStatus.GenerateEyeStatus.SUCCESS_DATA_AVAILABLE)
                    {
                        EyeScopeUtils.saveimageinhistory(loadData.FileName, selectedDriveNo, myConfig);
                        control.plottingHistory1.UpdateHistory(completeDestPath);
                        control.interactive_Plotting1.labeldatanotavailable.Visible = false;
                        this.ChangeSaveOptions(true);
                    }
                    else
                    {
                        this.ChangeSaveOptions(false);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error: " + ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void btnsaveimage_Click(object sender, EventArgs e)
        {
            saveImage();
        }

        /// <summary>
        /// Writes whatever image the selected tab's picture box currently holds as a PNG. If the
        /// box has no image, or its image is not a Bitmap, the resulting exception is caught and
        /// shown.
        /// </summary>
        private void saveImage()
        {
            SaveFileDialog saveImage = new SaveFileDialog();
            saveImage.InitialDirectory = Path.GetDirectoryName(strFileName);
            saveImage.FileName = Path.GetFileNameWithoutExtension(strFileName);
            saveImage.AddExtension = true;
            saveImage.Filter = "Portable Network Graphics (*.png)|*.png";

            if (saveImage.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var control = (MainEyeScopeControl) tabControl.SelectedTab.Controls[0];
                    var selectedTabImage = (Bitmap) control.interactive_Plotting1.pictureBoxplottingeye.Image;
                    selectedTabImage.Save(saveImage.FileName, System.Drawing.Imaging.ImageFormat.Png);

                    MessageBox.Show("Image saved succesfully", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    control.logOuput.rtfReportControl.AppendLine("Image saved successfully");
                }

                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message, this.Text);
                    // Returning here keeps strFileName unchanged after a failed save.
                    return;
                }

                strFileName = saveImage.FileName;
            }
        }

        private void btnsavedata_Click(object sender, EventArgs e)
        {
            saveData();
        }

        /// <summary>
        /// Copies the CSV whose path the selected tab's picture box keeps in its Tag to the chosen
        /// file, overwriting any existing file. A Tag with no path makes File.Copy throw, and that
        /// exception is shown in a warning box.
        /// </summary>
        private void saveData()
        {
            SaveFileDialog saveImage = new SaveFileDialog();
            saveImage.InitialDirectory = Path.GetDirectoryName(strFileName);
            saveImage.FileName = Path.GetFileNameWithoutExtension(strFileName);
            saveImage.AddExtension = true;
            saveImage.Filter = "Text  (*.CSV)|*.CSV";

            if (saveImage.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var control = (MainEyeScopeControl) tabControl.SelectedTab.Controls[0];
                    var csvFileFullPath = (string) control.interactive_Plotting1.pictureBoxplottingeye.Tag;
                    File.Copy(csvFileFullPath, saveImage.FileName, true);

                    MessageBox.Show("Image saved as csv file succesfully", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    control.logOuput.rtfReportControl.AppendLine("Image saved as csv file successfully");
                }

                catch (Exception exp)
                {
                    MessageBox.Show("Error: " + exp.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                strFileName = saveImage.FileName;
            }
        }

        private void saveDataToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            saveData();
        }

        private void saveImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveImage();
        }

        private void generateAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GenerateEyeForAll();
        }

        private void generateEyeForOneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This handler and generateEyeToolStripMenuItem_Click both start generation only for
            // the selected tab.
            List<TabPage> selectedPages = new List<TabPage>();
            selectedPages.Add(tabControl.SelectedTab);
            GenerateEye(selectedPages);
        }

        private void generateEyeForAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does the same as GenerateEyeForAll, collecting every tab page.
            List<TabPage> selectedPages = new List<TabPage>();
            foreach (TabPage tp in tabControl.TabPages)
            {
                selectedPages.Add(tp);
            }
            GenerateEye(selectedPages);
        }

        private void generateEyeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<TabPage> selectedPages = new List<TabPage>();
            selectedPages.Add(tabControl.SelectedTab);
            GenerateEye(selectedPages);
        }

        #endregion

        #region GenerateEye Methods
        private void GenerateEyeForAll()
        {
            //This will recive all the pages which are there in the tabcontrol.
            List<TabPage> selectedPages = new List<TabPage>();
            foreach (TabPage tp in tabControl.TabPages)
            {
                selectedPages.Add(tp);
            }
            GenerateEye(selectedPages);
        }
        /// <summary>
        /// Starts one capture thread for each listed tab whose configuration is valid. Tabs with an
        /// invalid configuration get a message instead and never touch the marquee counter.
        /// </summary>
        private void GenerateEye(List<TabPage> selectedPages)
        {
            //this will get the particular tabPage and device.
            for (int i = 0; i < selectedPages.Count; i++)
            {
                TestDevice td = (TestDevice)selectedPages[i].Tag;
                EyeGenerationThroughReadWriteRegister.EyeParmeters param = new EyeGenerationThroughReadWriteRegister.EyeParmeters();

                //gets personalized config parameters from the current selected Tab.
                param.configuration = td.MainEyeScopeControl.eyeScopeControls1.GetConfiguration();

                if (td.MainEyeScopeControl.eyeScopeControls1.ConfigurationValuesSet)
                {
                    //disable previous eye data
                    td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Visible = false;
                    td.MainEyeScopeControl.interactive_Plotting1.pictureBoxplottingeye.Visible = false;
                    this.ChangeSaveOptions(false);

                    td.MainEyeScopeControl.EyeGenerationProgressDetail.IsItemDrawnInEyeControls = false;

                    // A new generator replaces the previous one for each run. The Stop handlers
                    // reach whichever generator is current through the control.
                    td.MainEyeScopeControl.EyeGenerator = new EyeGenerationThroughReadWriteRegister(td, param);

                    // Set before the thread starts so that ProgressChanged, when called from
                    // CaptureData, already sees this device as running.
                    td.MainEyeScopeControl.EyeGenerationProgressDetail.InProgress = true;

                    ThreadStart RunThread = delegate()
                    {
                        RunCapturingEye(td);
                    };
                    Thread thread = new Thread(RunThread);
                    // Every started thread is kept in the list, including finished ones.
                    // FormClosing and Exit walk the whole list.
                    threads.Add(thread);
                    thread.Start();
                }
                else
                {
                    td.MainEyeScopeControl.EyeGenerationProgressDetail.InProgress = false;
                    td.MainEyeScopeControl.interactive_Plotting1.pictureBoxplottingeye.Visible = false;
                    td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Visible = true;
                    td.MainEyeScopeControl.interactive_Plotting1.labeldatanotavailable.Text = "Invalid eye configuration";
                    td.MainEyeScopeControl.logOuput.rtfReportControl.AppendLine();
                    td.MainEyeScopeControl.logOuput.rtfReportControl.AppendText("Invalid eye configuration\n\n", FontStyle.Italic, Color.Red);
                }
            }
        }
        /// <summary>
        /// The marquee start and stop calls pair one-to-one around CaptureData, which keeps
        /// StartRequests balanced for each run.
        /// </summary>
        private void RunCapturingEye(TestDevice td)
        {
            StartMarquee();
            td.MainEyeScopeControl.EyeGenerator.PrintHeaderGenerateEye();
            CaptureData(td);
            StopMarquee();
        }
        #endregion

        private void MainEyeScopeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Aborts each thread recorded in threads, whether that thread is still capturing or
            // has already finished.
            foreach (Thread t in this.threads)
            {
                t.Abort();
            }
        }

        #region Stop EyeGeneration Methods
        private void stopToolStripButton_Click(object sender, EventArgs e)
        {
            // Stops generation on every tab, not just the selected one. Tabs that have never run
            // have no generator and are skipped. A running capture then ends through the abort
            // path in CaptureData.
            foreach (TabPage tp in tabControl.TabPages)
            {
                MainEyeScopeControl mainEyeScopeControl = tp.Controls[0] as MainEyeScopeControl;
                if (mainEyeScopeControl != null && mainEyeScopeControl.EyeGenerator != null)
                    mainEyeScopeControl.EyeGenerator.StopEyeGeneration();
            }
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does the same as the toolbar Stop button.
            foreach (TabPage tp in tabControl.TabPages)
            {
                MainEyeScopeControl mainEyeScopeControl = tp.Controls[0] as MainEyeScopeControl;
                if (mainEyeScopeControl != null && mainEyeScopeControl.EyeGenerator != null)
                    mainEyeScopeControl.EyeGenerator.StopEyeGeneration();
            }
        }
        #endregion

        #region Each Case Handling

        private void historyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the history root folder that contains every device's folder, not one
                // device's folder. Failures are only written to standard error.
                var eyescopeHistoryPath = EyeScopeUtils.EyeScopeHistoryFolderPath;
                ExternalProcesses.OpenExplorer(eyescopeHistoryPath);
            }
            catch (Exception exp)
            {
                Console.Error.WriteLine("Failed to open " + exp);
            }
        }

        private void iterationsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var eyescopeIterationPath = EyeScopeUtils.EyeScopeIterationsFolderPath;
                ExternalProcesses.OpenExplorer(eyescopeIterationPath);
            }
            catch (Exception exp)
            {
                Console.Error.WriteLine("Failed to open " + exp);
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which walks the same list again.
            foreach (Thread t in this.threads)
            {
                t.Abort();
            }
            this.Close();
        }

        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The user guide is expected in the application's startup folder and is opened with
            // the system's default program.
            ExternalProcesses.OpenInDefaultApp(Path.Combine(Application.StartupPath, "EyeDiagramUserGuide.pdf"));
        }

        private void btnAddDevice_Click(object sender, EventArgs e)
        {
            addDevice();
        }



        private void addDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addDevice();
        }

        // This method will contruct configs for each device that will be added to this eye diagram. this will be done for all eye diagram supported devices connected to the current device interface.
        private void addDevice()
        {
            // Offers devices that are not yet shown and that share the selected tab's interface.
            // If the user confirms, init adds tabs for the devices chosen in the dialog. A tab
            // must be selected, because its device decides the interface and product filter.
            var configurations = new Dictionary<TestDevice, EyeConfiguration.config>();

            TestDevice td = (TestDevice)this.tabControl.SelectedTab.Tag;

            // AHCI devices are matched against one product-name constant, and every other
            // interface against the other.
            if (td.DevInterface == sndk_interlib.INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_AHCI_INTERFACE)
            {
                constructConfigurations(ProductNames.Odyssey, ref configurations);
            }
            else
            {
                constructConfigurations(ProductNames.Orion, ref configurations);
            }

            if (configurations.Count != 0)
            {
                EyescopeConfigurationForm eyescopeConfigurationForm = new EyescopeConfigurationForm();
                eyescopeConfigurationForm.InitilizeControls(configurations, true);

                if (DialogResult.OK == eyescopeConfigurationForm.ShowDialog())
                {
                    this.init(eyescopeConfigurationForm.getSelectedConfigurations(), eyescopeConfigurationForm.GenerateEyeImmediately);
                }
            }
            else
            {
                MessageBox.Show("No applicable devices are available to generate eye diagram", "Add Device", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void constructConfigurations(string productName, ref Dictionary<TestDevice, EyeConfiguration.config> configurations)
        {
            // Every new configuration defaults to a single iteration on channel 0. A device is
            // included only when no tab has its serial number, its interface equals the selected
            // device's interface, and its product name contains productName, ignoring case.
            TestDevice current = (TestDevice)this.tabControl.SelectedTab.Tag;

            bool isFound = false;
            for (int i = 0; i < TestDevices.Devices.Count; i++)
            {
                TestDevice td = TestDevices.Devices[i];
                // Check whether this device already opened in eyediagram
                isFound = tabControl.TabPages.Cast<TabPage>().Where(tab => string.Equals(((TestDevice)(tab.Tag)).SerialNumber, td.SerialNumber)).Count() > 0;

                if (!isFound && object.Equals(td.DevInterface, current.DevInterface) && td.ProductName.Contains(productName, StringComparison.InvariantCultureIgnoreCase))
                {
                    configurations[td] = new EyeConfiguration.config { channel = new List<int> { 0 }, iterationCount = 1 };
                }
            }
        }
        #endregion
    }
}
