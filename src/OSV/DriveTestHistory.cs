/*
 * Lists the stored results whose serial number equals the one given, one row each with result,
 * session time stamp and data path, with failed rows drawn red. The data path also goes into the
 * row's Tag, and the double-click handler opens that path in the explorer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObsaTec.CustomClasses;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Utils;

namespace ObsaTec.OSV
{
    /// <summary>
    /// The earlier OSV runs of one drive, from osvDriveTestResults.json: result, session and the
    /// folder of the run's data, which a double click opens.
    /// </summary>
    public class DriveTestHistory : Form
    {
        private ListView lvHistory;
        private Button btnClose;

        public DriveTestHistory(string serialNumber)
        {
            InitializeComponent();
            Text = string.Format("Test History - {0}", serialNumber);

            List<DriveTestResults> results;
            // When the results can't be read, the list stays empty and the form still opens.
            if (DriveTestHistoryUtils.getDriveTestResults(out results, false))
            {
                foreach (DriveTestResults result in results.Where(item => item.serialNumber == serialNumber))
                {
                    ListViewItem item = new ListViewItem(new[] { result.testsResult, result.timeStamp, result.driveDataPath });
                    // Only the exact text "Failed" turns a row red; any other result keeps the
                    // window text colour.
                    item.ForeColor = result.testsResult == "Failed" ? Color.Red : SystemColors.WindowText;
                    item.Tag = result.driveDataPath;
                    lvHistory.Items.Add(item);
                }
            }
        }

        private void lvHistory_DoubleClick(object sender, EventArgs e)
        {
            // A double click with no row selected opens nothing.
            if (lvHistory.SelectedItems.Count > 0)
            {
                ExternalProcesses.OpenExplorer((string)lvHistory.SelectedItems[0].Tag);
            }
        }

        private void InitializeComponent()
        {
            this.lvHistory = new ListView();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lvHistory
            // 
            this.lvHistory.Columns.Add("Result", 80);
            this.lvHistory.Columns.Add("Session", 140);
            this.lvHistory.Columns.Add("Drive Data", 360);
            this.lvHistory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvHistory.FullRowSelect = true;
            this.lvHistory.Location = new Point(8, 8);
            this.lvHistory.Name = "lvHistory";
            this.lvHistory.Size = new Size(584, 220);
            this.lvHistory.View = View.Details;
            this.lvHistory.DoubleClick += new EventHandler(this.lvHistory_DoubleClick);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(517, 236);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "Close";
            // 
            // DriveTestHistory
            // 
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(600, 267);
            this.Controls.Add(this.lvHistory);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.Name = "DriveTestHistory";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
