/*
 * Shows one DriveDetails row per device in a dockable, single-column table and tags each row with
 * its device. Populate brings the rows in line with a new device array by removing rows whose
 * device is gone, keeping the rest and appending rows for new devices. A row's selection change
 * goes through OnDriveSelected, which clears the other rows unless only Ctrl is held and then
 * passes the change to the OnDriveSelectionChanged callback. Execution events for a device go
 * through ExecuteEventSafeInvoke to that device's row.
 */
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ObsaTec.OSV
{
    public class OSVDrivesList : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        /// <summary>
        /// Set while OnDriveSelected runs, so that selection events arriving meanwhile are ignored
        /// instead of re-entering it.
        /// </summary>
        private bool _suppressSelectionEvent = false;

        private IContainer components = null;
        private TableLayoutPanel tlpDevices;
        private TableLayoutPanel tableLayoutPanel1;
        private ToolStrip tsTitle;
        private ToolStripButton toolStripButton1;

        public OSVDrivesList()
        {
            InitializeComponent();            
        }

        private void tsbDriveListAddDevices_Click(object sender, EventArgs e)
        {                                    
        }       
        internal void Populate(OSVDevice[] testDevices)
        {
            List<DriveDetails> toRemove = new List<DriveDetails>();
            // Holds the devices that already have a row, so the final loop skips them and no
            // device gets a second row.
            List<OSVDevice> removed = new List<OSVDevice>();

            foreach (Control item in tlpDevices.Controls)
            {
                DriveDetails dd = item as DriveDetails;
                if (dd != null )
                {
                    OSVDevice device = dd.Tag as OSVDevice;                                        
                    if (!testDevices.Contains(device))
                    {
                        toRemove.Add(dd);
                    }
                    else
                    {
                        removed.Add(device);
                    }
                }
            }


            // Rows are removed here rather than in the first loop because that loop is still
            // enumerating the same Controls collection.
            foreach (DriveDetails td in toRemove)
            {
                tlpDevices.Controls.Remove(td);                
            }


            // For example, rows for A and B with an array of B and C leave B's row, drop A's and
            // add one for C.
            foreach (OSVDevice td in testDevices)
            {
                if (!removed.Contains(td))
                {
                    AddDrive(td);
                }
            }                        
        }

        private void AddDrive(OSVDevice td)
        {
            DriveDetails ntdi = new DriveDetails(td);
            ntdi.Dock = DockStyle.Fill;            
            // Places the row in column 0 at the current RowCount index and gives it an auto-sized
            // row style so its height follows the control.
            this.tlpDevices.Controls.Add(ntdi, 0, tlpDevices.RowCount);
            tlpDevices.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Mono does not size the list to its drives when one is added.
            tlpDevices.Height = tlpDevices.PreferredSize.Height;

            // GetDriveDetails and OnDriveSelected find a row by comparing this tag with a device
            // by reference.
            ntdi.Tag = td;
            ntdi.OnDriveSelectionChanged += new FormMain.DriveSelectionChanged(OnDriveSelected);            
        }

        private void OnDriveSelected(OSVDevice device, bool selected)
        {
            if (!_suppressSelectionEvent)
            {
                _suppressSelectionEvent = true;
                // Any other modifier state, including none or Ctrl with Shift, deselects every
                // other row, giving single selection; Ctrl alone keeps the other rows selected.
                if (Control.ModifierKeys != Keys.Control)
                {
                    foreach (Control item in tlpDevices.Controls)
                    {
                        DriveDetails dd = item as DriveDetails;
                        if (dd != null && dd.Tag != device)
                        {
                            dd.Selected = false;
                        }
                    }

                }

                if (OnDriveSelectionChanged != null)
                {
                    _suppressSelectionEvent = true;
                    OnDriveSelectionChanged(device, selected);
                    _suppressSelectionEvent = false;
                }
            }                        
        }

        /// <summary>
        /// Switches every drive row to show its test details.
        /// </summary>
        internal void ShowProgress()
        {
            foreach (Control item in tlpDevices.Controls)
            {
                DriveDetails dd = item as DriveDetails;
                if (dd != null)
                {
                    dd.DisplayTestDetails( true);
                }
            }
        }

        public void ExecutionEventHandler(OSVDevice device, osv_interlib.interlib_osv_event osv_event)
        {
            OSVDrivesList context = this;
            
            // The lambda uses the captured device and event rather than its own parameters to find
            // the row and pass it the event.
            context.ExecuteEventSafeInvoke(device, osv_event, (d, e) =>
            {
                DriveDetails dd = GetDriveDetails(device);
                dd.HandlOSVEvent(osv_event);
                return null;
            });            
        }

        /// <summary>
        /// Scans the table in order and returns the first row tagged with this device, or null when
        /// none matches.
        /// </summary>
        private DriveDetails GetDriveDetails(OSVDevice device)
        {
            DriveDetails dd = null;
            foreach (Control item in tlpDevices.Controls)
            {
                DriveDetails temp = item as DriveDetails;
                if (temp != null && temp.Tag == device)
                {
                    dd = temp;
                    break;
                }
            }
            return dd;
        }
        /// <summary>
        /// Called by OnDriveSelected with the device and its new selection state after the other
        /// rows are cleared.
        /// </summary>
        public FormMain.DriveSelectionChanged OnDriveSelectionChanged { get; set; }

        /// <summary>
        /// Does nothing when no row carries the device.
        /// </summary>
        internal void SelectDevice(OSVDevice device)
        {            
            DriveDetails dd = GetDriveDetails(device);
            if( dd != null)
            {
                dd.Selected = true;
            }
        }              

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Row 0 of tlpDevices, 28 pixels high, holds the title strip, and AddDrive adds the drive
        /// rows after it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OSVDrivesList));
            this.tlpDevices = new TableLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tsTitle = new ToolStrip();
            this.toolStripButton1 = new ToolStripButton();
            this.tlpDevices.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tsTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpDevices
            // 
            this.tlpDevices.AutoScroll = true;
            this.tlpDevices.AutoSize = true;
            this.tlpDevices.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpDevices.ColumnCount = 1;
            this.tlpDevices.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpDevices.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tlpDevices.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tlpDevices.Dock = DockStyle.Top;
            this.tlpDevices.Location = new Point(0, 0);
            this.tlpDevices.Margin = new Padding(0);
            this.tlpDevices.Name = "tlpDevices";
            this.tlpDevices.RowCount = 2;
            this.tlpDevices.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.tlpDevices.RowStyles.Add(new RowStyle());
            this.tlpDevices.Size = new Size(262, 28);
            this.tlpDevices.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.tsTitle, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(256, 22);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // tsTitle
            // 
            this.tsTitle.Enabled = false;
            this.tsTitle.Items.AddRange(new ToolStripItem[] {
            this.toolStripButton1});
            this.tsTitle.Location = new Point(0, 0);
            this.tsTitle.Name = "tsTitle";
            this.tsTitle.Size = new Size(256, 22);
            this.tsTitle.TabIndex = 3;
            this.tsTitle.Text = "Drives List";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.toolStripButton1.Image = ((Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new Size(69, 19);
            this.toolStripButton1.Text = "Drives List";
            // 
            // OSVDrivesList
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new Size(262, 135);
            this.Controls.Add(this.tlpDevices);
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OSVDrivesList";
            this.tlpDevices.ResumeLayout(false);
            this.tlpDevices.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tsTitle.ResumeLayout(false);
            this.tsTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
