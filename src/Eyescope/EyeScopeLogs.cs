/*
 * Hosts a read-only RtfReportControl filling a "Logs" group box; the field is public so other code
 * can append log text directly.
 */
using System.Drawing;
using System.Windows.Forms;
using ObsaTec.CustomControls;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// The log of a device's eye generation: a report box under the eye diagram.
    /// </summary>
    public class EyeScopeLogs : UserControl
    {
        private GroupBox groupBox1;
        public RtfReportControl rtfReportControl;

        public EyeScopeLogs()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.rtfReportControl = new RtfReportControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rtfReportControl);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Logs";
            // 
            // rtfReportControl
            // 
            this.rtfReportControl.BackColor = SystemColors.Window;
            this.rtfReportControl.Dock = DockStyle.Fill;
            this.rtfReportControl.Name = "rtfReportControl";
            this.rtfReportControl.ReadOnly = true;
            this.rtfReportControl.TabIndex = 0;
            // 
            // EyeScopeLogs
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "EyeScopeLogs";
            this.Size = new Size(574, 152);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
