/*
 * Collects the two choices of the Select All prompt: the combo is filled with the
 * user-configurable test modes and starts on the first, while the read-only firmware box changes
 * only through the firmware picker dialog. The caller shows the form modally, and after OK reads
 * SelectedMode and SelectedFirmware; the OK and Cancel buttons close it through their
 * DialogResult.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.FDF;
using osv_interlib;

namespace ObsaTec.OSV.DeviceSelection
{
    /// <summary>
    /// The "Select All" prompt of the device selection: one test mode for every drive and, if
    /// wanted, the latest firmware, picked from the stored firmware definitions.
    /// </summary>
    public class DeviceConfiguration : Form
    {
        private Label lblMode;
        private ComboBox cbMode;
        private Label lblFirmware;
        private TextBox txtFirmware;
        private Button btnPickFirmware;
        private Button btnOK;
        private Button btnCancel;

        public DeviceConfiguration()
        {
            InitializeComponent();
            cbMode.Items.AddRange((from mode in TestConfigurationProvider.getUserConfigurableTestMode()
                                   select (object)mode).ToArray());
            // Selecting index 0 gives SelectedMode a value at once; with no modes from the
            // provider this assignment throws ArgumentOutOfRangeException.
            cbMode.SelectedIndex = 0;
        }

        public Interlib_TestModeCode SelectedMode
        {
            get { return (Interlib_TestModeCode)cbMode.SelectedItem; }
        }

        /// <summary>
        /// Empty when no firmware was picked.
        /// </summary>
        public string SelectedFirmware
        {
            get { return txtFirmware.Text; }
        }

        private void btnPickFirmware_Click(object sender, EventArgs e)
        {
            using (FormFDFManager fwPicker = new FormFDFManager())
            {
                fwPicker.StartPosition = FormStartPosition.CenterParent;
                fwPicker.Mode = FDFManagerMode.FirmwareSelection;
                // Only OK copies the pick, so a cancelled picker leaves the earlier firmware text
                // unchanged.
                if (fwPicker.ShowDialog() == DialogResult.OK)
                {
                    txtFirmware.Text = fwPicker.SelectedFirmware;
                }
            }
        }

        private void InitializeComponent()
        {
            this.lblMode = new Label();
            this.cbMode = new ComboBox();
            this.lblFirmware = new Label();
            this.txtFirmware = new TextBox();
            this.btnPickFirmware = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblMode
            // 
            this.lblMode.AutoSize = true;
            this.lblMode.Location = new Point(12, 15);
            this.lblMode.Text = "Test Mode";
            // 
            // cbMode
            // 
            this.cbMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbMode.Location = new Point(110, 12);
            this.cbMode.Size = new Size(260, 21);
            // 
            // lblFirmware
            // 
            this.lblFirmware.AutoSize = true;
            this.lblFirmware.Location = new Point(12, 45);
            this.lblFirmware.Text = "Latest Firmware";
            // 
            // txtFirmware
            // 
            this.txtFirmware.Location = new Point(110, 42);
            this.txtFirmware.ReadOnly = true;
            this.txtFirmware.Size = new Size(225, 20);
            // 
            // btnPickFirmware
            // 
            this.btnPickFirmware.Location = new Point(341, 40);
            this.btnPickFirmware.Size = new Size(29, 23);
            this.btnPickFirmware.Text = "...";
            this.btnPickFirmware.Click += new EventHandler(this.btnPickFirmware_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(214, 78);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(295, 78);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // DeviceConfiguration
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(382, 113);
            this.Controls.AddRange(new Control[] { this.lblMode, this.cbMode, this.lblFirmware, this.txtFirmware, this.btnPickFirmware, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceConfiguration";
            this.ShowInTaskbar = false;
            this.Text = "Select All";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
