/*
 * Provides a dockable report panel that wraps an RtfReportControl and passes report-writing calls
 * (text, RTF, hyperlinks, exceptions, device errors) straight through to it. A one-label status
 * strip underneath shows the zoom level and progress. The device and log properties live on the
 * inner control. When that control signals a device change, the panel retitles itself and clears
 * the report. Progress entries are kept by name in a dictionary, and every add, update or removal
 * rebuilds the whole status text from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using ObsaTec.AppLogging;
using ObsaTec.CustomControls;
using ObsaTec.Helpers;
using ObsaTec.Properties;
using ObsaTec.SAS;
using ObsaTec.SATA;

namespace ObsaTec
{
    public class FormRtfReport : DockContent
    {
        public TestDevice OwnedDevice
        {
            get { return rtfReportControl1.OwnedDevice; }
            set { rtfReportControl1.OwnedDevice = value; }
        }

        public LogFile DeviceLog
        {
            get { return rtfReportControl1.DeviceLog; }
            set { rtfReportControl1.DeviceLog = value; }
        }

        /// <summary>
        /// Last rounded percentage accepted by SetProgressStatus; it starts at 0, so a first call
        /// that rounds to 0 changes nothing.
        /// </summary>
        private double _percentage;

        private static readonly string _NO_DEVICE = "No Device Selected";

        /// <summary>
        /// Maps a command name to its percentage text; the "Zoom Level" entry shares this map with
        /// command progress.
        /// </summary>
        private Dictionary<string, string> _runningDevices = new Dictionary<string, string>();

        private IContainer components;
        private StatusStrip statusStripReport;
        private ToolStripStatusLabel zoomToolStripStatusLabel;
        private RtfReportControl rtfReportControl1;

        public FormRtfReport()
        {
            InitializeComponent();
            ShowIcon = true;
            Icon = Icon.FromHandle(Resources.folder_report_64.GetHicon());
            CloseButtonVisible = false;
            // Subscribed here so any device change, including one made through the OwnedDevice
            // setter, retitles the tab and resets the report.
            rtfReportControl1.OnOwnedDeviceChanged += OnOwnedDeviceChanged;
        }

        private void FormRtfReport_Load(object sender, EventArgs e)
        {
            rtfReportControl1._UpdateFont();
        }

        /// <summary>
        /// Picks the title in three cases: no device gives the fixed text, a device with an empty
        /// serial gives "DEVICE " plus its index (index 3 gives "DEVICE 3"), and otherwise the
        /// serial is shown in upper case. TabText and Text are set alike so the tab and the caption
        /// agree, then the old report is cleared and the font reapplied.
        /// </summary>
        private void OnOwnedDeviceChanged()
        {
            if (OwnedDevice == null)
            {
                this.SafeInvoke(d => d.TabText = _NO_DEVICE);
                this.SafeInvoke(d => d.Text = _NO_DEVICE);
            }
            else if (string.IsNullOrEmpty(OwnedDevice.SerialNumber))
            {
                this.SafeInvoke(d => d.TabText = "DEVICE " + OwnedDevice.Index);
                this.SafeInvoke(d => d.Text = "DEVICE " + OwnedDevice.Index);
            }
            else
            {
                this.SafeInvoke(d => d.TabText = OwnedDevice.SerialNumber.ToUpper());
                this.SafeInvoke(d => d.Text = OwnedDevice.SerialNumber.ToUpper());
            }
            rtfReportControl1.SafeInvoke(d => d.Clear());
            rtfReportControl1._UpdateFont();
        }

        /// <summary>
        /// Cancels closes started by the user or the owner form, so the panel and its report
        /// survive; other reasons such as application exit still close it.
        /// </summary>
        protected virtual void FormRtfReport_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing ||
                e.CloseReason == CloseReason.FormOwnerClosing)
            {
                e.Cancel = true;
            }
        }

        #region RichTextBox Methods

        public int TextLength
        {
            get { return ((RichTextBox)rtfReportControl1).SafeInvoke(d => d.TextLength); }
        }

        public void SelectText(int charPosition, int length)
        {
            rtfReportControl1.SelectText(charPosition, length);
        }

        public void AppendText(string text)
        {
            rtfReportControl1.AppendText(text);
        }

        public void AppendText(string text, FontStyle fontStyle, Color textColor)
        {
            rtfReportControl1.AppendText(text, fontStyle, textColor);
        }

        public void AppendRtf(string text)
        {
            rtfReportControl1.AppendRtf(text);
        }

        public void AppendLine()
        {
            rtfReportControl1.AppendLine();
        }

        public void AppendLine(string text)
        {
            rtfReportControl1.AppendLine(text);
        }

        public void AppendHyperlink(string address)
        {
            rtfReportControl1.AppendHyperlink(address);
        }

        public void Undo()
        {
            rtfReportControl1.Undo();
        }

        #endregion

        public string[] GetLines()
        {
            return rtfReportControl1.GetLines();
        }

        public void SetLine(int index, string text)
        {
            rtfReportControl1.SetLine(index, text);
        }

        public void AppendException(Exception ex)
        {
            rtfReportControl1.AppendException(ex);
        }

        public void AppendDeviceError(SenseData data)
        {
            rtfReportControl1.AppendDeviceError(data);
        }

        public void AppendDeviceError(AtaError data)
        {
            rtfReportControl1.AppendDeviceError(data);
        }

        public void SetStatus(string status)
        {
            this.SafeInvoke(d => { d.zoomToolStripStatusLabel.Text = status; });
        }

        /// <summary>
        /// Updates the label only when the value rounded to two places changes: 41.234 then 41.2349
        /// both give 41.23, so the second call is dropped even if its status text differs.
        /// </summary>
        public void SetProgressStatus(string status, double progressPercentage)
        {
            var percentageRounded = Math.Round(progressPercentage, 2);
            if (percentageRounded != _percentage)
            {
                _percentage = percentageRounded;
                this.SafeInvoke(d => { d.zoomToolStripStatusLabel.Text = status; });
            }
        }

        /// <summary>
        /// Joins the entries as "name - value% " with ", " between them, e.g. {Read: 40, Zoom
        /// Level: 100} gives "Read - 40% , Zoom Level - 100% "; an empty map clears the label.
        /// </summary>
        private void refreshProgress()
        {
            string text = "";
            foreach (var kvp in _runningDevices)
            {
                text += (string.IsNullOrEmpty(text) ? "" : ", ") + kvp.Key + " - " + kvp.Value + "% ";
            }
            SetStatus(text);
        }

        /// <summary>
        /// Inserts the name or overwrites its value, then redraws the full status line.
        /// </summary>
        public void updateProgress(string commandName, string value)
        {
            string oldValue = null;
            if (_runningDevices.TryGetValue(commandName, out oldValue))
            {
                _runningDevices[commandName] = value;
            }
            else
            {
                _runningDevices.Add(commandName, value);
            }
            refreshProgress();
        }

        /// <summary>
        /// Refreshes even when the name was absent, so the label always reflects the current map.
        /// </summary>
        public void removeProgress(string commandName)
        {
            if (_runningDevices.ContainsKey(commandName))
            {
                _runningDevices.Remove(commandName);
            }
            refreshProgress();
        }

        /// <summary>
        /// Appends "...N%" with no line break, so repeated calls chain on one line, e.g.
        /// "...10%...20%".
        /// </summary>
        public void printProgress(uint percentComplete)
        {
            string update = String.Format("...{0}%", percentComplete);
            rtfReportControl1.SafeInvoke(d => { d.AppendText(update); });
        }

        /// <summary>
        /// Reports zoom as a percentage under the "Zoom Level" key, e.g. a ZoomFactor of 1.5 shows
        /// "150%".
        /// </summary>
        private void rtfReportControl1_ContentsResized(object sender, ContentsResizedEventArgs e)
        {
            string ZoomLevel = (rtfReportControl1.ZoomFactor * 100).ToString();
            updateProgress("Zoom Level", ZoomLevel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the read-only, non-wrapping report control to fill the panel above the status
        /// strip, and wires the Load, FormClosing and ContentsResized handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusStripReport = new StatusStrip();
            this.zoomToolStripStatusLabel = new ToolStripStatusLabel();
            this.rtfReportControl1 = new RtfReportControl();
            this.statusStripReport.SuspendLayout();
            this.SuspendLayout();
            //
            // statusStripReport
            //
            this.statusStripReport.Items.AddRange(new ToolStripItem[] { this.zoomToolStripStatusLabel });
            this.statusStripReport.Location = new Point(0, 240);
            this.statusStripReport.Name = "statusStripReport";
            this.statusStripReport.Size = new Size(284, 22);
            this.statusStripReport.TabIndex = 1;
            this.statusStripReport.Text = "statusStrip1";
            //
            // zoomToolStripStatusLabel
            //
            this.zoomToolStripStatusLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.zoomToolStripStatusLabel.Name = "zoomToolStripStatusLabel";
            this.zoomToolStripStatusLabel.Size = new Size(0, 17);
            //
            // rtfReportControl1
            //
            this.rtfReportControl1.BackColor = SystemColors.Control;
            this.rtfReportControl1.BorderStyle = BorderStyle.None;
            this.rtfReportControl1.DeviceLog = null;
            this.rtfReportControl1.Dock = DockStyle.Fill;
            this.rtfReportControl1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.rtfReportControl1.FontColor = SystemColors.WindowText;
            this.rtfReportControl1.ForeColor = SystemColors.WindowText;
            this.rtfReportControl1.Location = new Point(0, 0);
            this.rtfReportControl1.Name = "rtfReportControl1";
            this.rtfReportControl1.OwnedDevice = null;
            this.rtfReportControl1.ReadOnly = true;
            this.rtfReportControl1.ReportFont = new Font("Courier New", 10F);
            this.rtfReportControl1.Size = new Size(284, 240);
            this.rtfReportControl1.TabIndex = 2;
            this.rtfReportControl1.Text = "";
            this.rtfReportControl1.WordWrap = false;
            this.rtfReportControl1.ContentsResized += new ContentsResizedEventHandler(this.rtfReportControl1_ContentsResized);
            //
            // FormRtfReport
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.Controls.Add(this.rtfReportControl1);
            this.Controls.Add(this.statusStripReport);
            this.DoubleBuffered = true;
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "FormRtfReport";
            this.ShowHint = DockState.Document;
            this.Text = "FormRtfReport";
            this.FormClosing += new FormClosingEventHandler(this.FormRtfReport_FormClosing);
            this.Load += new EventHandler(this.FormRtfReport_Load);
            this.statusStripReport.ResumeLayout(false);
            this.statusStripReport.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
