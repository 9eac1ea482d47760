/*
 * Dialog with one row per device, each a tick box above an EyeConfiguration editor, filled by
 * InitilizeControls before it is shown. Two dictionaries keyed by TestDevice tie each row's tick
 * box to its editor. After the dialog closes, getSelectedConfigurations reads both dictionaries to
 * collect the settings of the ticked devices. OK and Cancel close the dialog through their
 * DialogResult values.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using sndk_interlib;

namespace ObsaTec.Eyescope
{
    /// <summary>
    /// Chooses the devices to open in the eye scope: one tick box and one port and iteration
    /// setting (EyeConfiguration) per device, and whether to generate the eyes at once.
    /// </summary>
    public class EyescopeConfigurationForm : Form
    {
        /// <summary>
        /// Filled together with _deviceConfigurations, so every key here also has an editor there.
        /// </summary>
        private readonly Dictionary<TestDevice, CheckBox> _deviceBoxes = new Dictionary<TestDevice, CheckBox>();
        private readonly Dictionary<TestDevice, EyeConfiguration> _deviceConfigurations = new Dictionary<TestDevice, EyeConfiguration>();

        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox checkBoxGenerateNow;
        private Button buttonOk;
        private Button buttonCancel;

        public EyescopeConfigurationForm()
        {
            InitializeComponent();
        }

        public bool GenerateEyeImmediately
        {
            get { return checkBoxGenerateNow.Checked; }
            set { checkBoxGenerateNow.Checked = value; }
        }

        /// <summary>
        /// A row per device, ticked, showing its configuration.
        /// </summary>
        public void InitilizeControls(Dictionary<TestDevice, EyeConfiguration.config> configurations, bool generateEyeImmediately)
        {
            foreach (KeyValuePair<TestDevice, EyeConfiguration.config> pair in configurations)
            {
                // Every device starts ticked; the text shows its serial number and product name.
                CheckBox deviceBox = new CheckBox { Text = pair.Key.SerialNumber + "  " + pair.Key.ProductName, Checked = true, AutoSize = true };
                EyeConfiguration eyeConfiguration = new EyeConfiguration { Size = new Size(215, 100) };
                eyeConfiguration.InitializeConfig(pair.Value);
                // As in the eye scope window: a PCIe device has one port.
                if (pair.Key.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_PCIE_INTERFACE)
                {
                    eyeConfiguration.checkBoxPort1.Enabled = false;
                }
                // Each row stacks the tick box over its editor. Rows size themselves, and the
                // outer panel scrolls when they do not fit.
                FlowLayoutPanel row = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, WrapContents = false };
                row.Controls.Add(deviceBox);
                row.Controls.Add(eyeConfiguration);
                flowLayoutPanel1.Controls.Add(row);
                _deviceBoxes[pair.Key] = deviceBox;
                _deviceConfigurations[pair.Key] = eyeConfiguration;
            }
            // Applied after the rows are built, replacing the designer's unticked default.
            GenerateEyeImmediately = generateEyeImmediately;
        }

        /// <summary>
        /// A copy of the configuration of each ticked device.
        /// </summary>
        public Dictionary<TestDevice, EyeConfiguration.config> getSelectedConfigurations()
        {
            // Unticked devices are left out; when none are ticked the dictionary is empty. Each
            // key's editor is looked up in _deviceConfigurations with the same device key.
            return _deviceBoxes.Where(pair => pair.Value.Checked)
                .ToDictionary(pair => pair.Key, pair => new EyeConfiguration.config(_deviceConfigurations[pair.Key].GetConfiguration()));
        }

        /// <summary>
        /// Enter presses OK and Esc presses Cancel, through AcceptButton and CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.checkBoxGenerateNow = new CheckBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Location = new Point(12, 12);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(420, 160);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // checkBoxGenerateNow
            // 
            this.checkBoxGenerateNow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBoxGenerateNow.AutoSize = true;
            this.checkBoxGenerateNow.Location = new Point(12, 184);
            this.checkBoxGenerateNow.Name = "checkBoxGenerateNow";
            this.checkBoxGenerateNow.TabIndex = 1;
            this.checkBoxGenerateNow.Text = "Generate eye immediately";
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(276, 180);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(357, 180);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            // 
            // EyescopeConfigurationForm
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(444, 215);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.checkBoxGenerateNow);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EyescopeConfigurationForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Eye Diagram Configuration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
