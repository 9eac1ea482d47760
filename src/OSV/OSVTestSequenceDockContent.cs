/*
 * Hosts one OSVTestSequence that fills the whole pane and exposes it through TestSequence, so
 * callers load sequences into the view and forward execution events to it directly; the pane's
 * close button is hidden.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ObsaTec.OSV
{
    /// <summary>
    /// The docked pane of the OSV workspace that shows the test sequence of the selected drive.
    /// </summary>
    public class OSVTestSequenceDockContent : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        private IContainer components = null;
        private OSVTestSequence osvTestSequence;

        public OSVTestSequenceDockContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The hosted view: LoadSequence and ExecutionEventHandler.
        /// </summary>
        public OSVTestSequence TestSequence
        {
            get { return osvTestSequence; }
        }

        /// <summary>
        /// components is never assigned here, so in practice only the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.osvTestSequence = new OSVTestSequence();
            this.SuspendLayout();
            // 
            // osvTestSequence
            // 
            this.osvTestSequence.AutoScroll = true;
            this.osvTestSequence.Dock = DockStyle.Fill;
            this.osvTestSequence.Name = "osvTestSequence";
            // 
            // OSVTestSequenceDockContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 400);
            this.CloseButtonVisible = false;
            this.Controls.Add(this.osvTestSequence);
            this.Name = "OSVTestSequenceDockContent";
            this.TabText = "Test Sequence";
            this.Text = "Test Sequence";
            this.ResumeLayout(false);
        }
    }
}
