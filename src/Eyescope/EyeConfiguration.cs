/*
 * Provides the eye-diagram settings panel: check boxes for ports 0 and 1 and an iteration count
 * box. Their event handlers keep one shared config object, _savedConfiguration, in step with the
 * controls. After each change the handlers recompute ConfigurationValuesSet and show or clear an
 * error icon for whichever part is missing. InitializeConfig loads values by setting the controls
 * and relies on their change events to update _savedConfiguration. GetConfiguration returns that
 * live object itself, not a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using sndk_interlib;
using System.Runtime.Serialization.Json;
using System.Linq;

namespace ObsaTec.Eyescope
{
    public class EyeConfiguration : UserControl
    {
        /// <summary>
        /// True only when at least one channel is selected and an iteration count is entered.
        /// </summary>
        bool _configurationValuesSet = false;

        private System.ComponentModel.IContainer components = null;
        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.GroupBox eyeControlsGroupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtBoxIterationCount;
        private System.Windows.Forms.CheckBox checkBoxPort0;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.ErrorProvider errorProvider2;
        public System.Windows.Forms.CheckBox checkBoxPort1;

        public bool ConfigurationValuesSet
        {
            get { return _configurationValuesSet; }
            set { _configurationValuesSet = value; }
        }
        config _savedConfiguration = new config();
        /// <summary>
        /// Settings holder: iterationCount -1 means no count has been entered, and channel lists
        /// the selected port numbers.
        /// </summary>
        public class config
        {
            internal int iterationCount = -1;
            internal List<int> channel = new List<int>();

            public config() { }

            /// <summary>
            /// Copy constructor. A null source leaves the defaults, -1 and an empty list. The list
            /// is copied element by element, so the two objects never share it.
            /// </summary>
            public config(config configRef)
            {
                if (configRef == null)
                    return;
                for (int i = 0; i < configRef.channel.Count; i++)
                {
                    this.channel.Add(configRef.channel[i]);
                }
                this.iterationCount = configRef.iterationCount;
            }
             
            /// <summary>
            /// Overwrites this object in place. Clearing channel first makes the result match
            /// refConfig exactly instead of adding to old entries.
            /// </summary>
            internal void CopyValues(config refConfig)
            {
                this.channel.Clear();
                for (int i = 0; i < refConfig.channel.Count(); i++)
                {
                    this.channel.Add(refConfig.channel[i]);
                }
                this.iterationCount = refConfig.iterationCount;
            }
        }
        public EyeConfiguration()
        {
            InitializeComponent();
        }

        public void InitializeConfig(config commonConfig)
        {
            if (commonConfig.channel != null || commonConfig.channel.Any())
            {
                // Each box ends up checked exactly when its port number is in the list. Setting
                // Checked raises CheckedChanged only when the value actually changes, and that
                // handler is what adds or removes the number in _savedConfiguration.
                if (commonConfig.channel.Contains(0))
                {
                    checkBoxPort0.Checked = true;
                }
                else
                {
                    checkBoxPort0.Checked = false;
                }

                if (commonConfig.channel.Contains(1))
                {
                    checkBoxPort1.Checked = true;
                }
                else
                {
                    checkBoxPort1.Checked = false;
                }
            }
            else
            {
                checkBoxPort0.Checked = false;
                checkBoxPort1.Checked = false;
            }
            // Tests _savedConfiguration rather than commonConfig, so the result reflects what the
            // check box events have recorded.
            if (IsChannelEmpty())
            {
                errorProvider1.SetError(checkBoxPort1, "Please select any channel before running eye diagram");
                _configurationValuesSet = false;
            }
            else
            {
                errorProvider1.Clear();
                _configurationValuesSet = true;
            }

            // Setting Text raises TextChanged, which parses the value back into
            // _savedConfiguration.iterationCount. Setting null empties the box, which maps to -1.
            if (commonConfig.iterationCount != -1)
            {
                txtBoxIterationCount.Text = commonConfig.iterationCount.ToString();
            }
            else
            {
                txtBoxIterationCount.Text = null;
            }
            if (IsIterationCountEmpty())
            {
                errorProvider2.SetError(txtBoxIterationCount, "Please enter value of iteration count before running eye diagram");
                _configurationValuesSet = false;
            }
            else
            {
                errorProvider2.Clear();
                // Valid only when a count and at least one channel are both present.
                _configurationValuesSet = !IsChannelEmpty();
            }
        }

        public config GetConfiguration()
        {
            return this._savedConfiguration;
        }

        /// <summary>
        /// Allows a digit only if the current text with that digit appended parses to a value from
        /// 1 to 500; the check always appends at the end, wherever the caret is. Example: "50" then
        /// '1' gives 501, blocked; empty then '0' gives 0, blocked; "5" then '0' gives 50, allowed.
        /// Backspace passes, and all other keys are blocked.
        /// </summary>
        private void txtBoxIterationCount_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsDigit(e.KeyChar))
            {
                e.Handled = false;
                string temp = txtBoxIterationCount.Text + e.KeyChar;
                if (int.Parse(temp) > 500 || int.Parse(temp) == 0)
                {
                    e.Handled = true;
                }
            }
            else if (e.KeyChar == (char)Keys.Back)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Port 0 and the count box are always disabled. Port 1 is changed only for SAS devices, so
        /// for other interfaces it keeps its current state; enableConfigurationItems mirrors this.
        /// </summary>
        public void disableConfigurationItems(TestDevice td)
        {
            this.checkBoxPort0.Enabled = false;
            if (td.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_DEVICE_INTERFACE_SAS)
            {
                this.checkBoxPort1.Enabled = false;
            }
            this.txtBoxIterationCount.Enabled = false;
        }

        public void enableConfigurationItems(TestDevice td)
        {
            this.checkBoxPort0.Enabled = true;
            if (td.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_DEVICE_INTERFACE_SAS)
            {
                this.checkBoxPort1.Enabled = true;
            }

            this.txtBoxIterationCount.Enabled = true;
        }

        /// <summary>
        /// Adds or removes channel 0 to match the box, then recomputes validity. In both port
        /// handlers the channel error icon is attached to the port 1 box.
        /// </summary>
        private void checkBoxPort0_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxPort0.Checked)
            {
                _savedConfiguration.channel.Add(0);
            }
            else
            {
                _savedConfiguration.channel.Remove(0);
            }

            if (IsChannelEmpty())
            {
                errorProvider1.SetError(checkBoxPort1, "Please select any channel before running eye diagram");
                _configurationValuesSet = false;
            }
            else
            {
                errorProvider1.Clear();
                _configurationValuesSet = !IsIterationCountEmpty();
            }
        }

        /// <summary>
        /// Same steps as the port 0 handler, applied to channel 1.
        /// </summary>
        private void checkBoxPort1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxPort1.Checked)
            {
                _savedConfiguration.channel.Add(1);
            }
            else
            {
                _savedConfiguration.channel.Remove(1);
            }

            if (IsChannelEmpty())
            {
                errorProvider1.SetError(checkBoxPort1, "Please select any channel before running eye diagram");
                _configurationValuesSet = false;
            }
            else
            {
                errorProvider1.Clear();
                _configurationValuesSet = !IsIterationCountEmpty();
            }
        }

        /// <summary>
        /// True when the list is null or has no entries.
        /// </summary>
        private bool IsChannelEmpty()
        {
            if (_savedConfiguration.channel == null || !_savedConfiguration.channel.Any())
            {
                return true;
            }
            return false;
        }

        private bool IsIterationCountEmpty()
        {
            if (_savedConfiguration.iterationCount == -1)
            {
                return true;
            }
            return false;
        }

        private void txtBoxIterationCount_TextChanged(object sender, EventArgs e)
        {
            // An empty box, or text that is no number (pasted), maps to the -1 sentinel that
            // IsIterationCountEmpty checks.
            int count;
            _savedConfiguration.iterationCount = int.TryParse(txtBoxIterationCount.Text, out count) ? count : -1;
            if (IsIterationCountEmpty())
            {
                errorProvider2.SetError(txtBoxIterationCount, "Please enter value of iteration count before running eye diagram");
                _configurationValuesSet = false;
            }
            else
            {
                errorProvider2.Clear();
                _configurationValuesSet = !IsChannelEmpty();
            }
        }

        /// <summary>
        /// components holds the gradient panel and both error providers, so disposing it releases
        /// them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a gradient panel filling the control, a group box filling the panel,
        /// then the two port boxes, the count box and the labels. It also wires the CheckedChanged,
        /// TextChanged and KeyPress handlers and makes this control the container for both error
        /// providers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.eyeControlsGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBoxPort1 = new System.Windows.Forms.CheckBox();
            this.checkBoxPort0 = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtBoxIterationCount = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorProvider2 = new System.Windows.Forms.ErrorProvider(this.components);
            this.gradientPanel1.SuspendLayout();
            this.eyeControlsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.gradientPanel1.Controls.Add(this.eyeControlsGroupBox);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.EnableMouseEvents = false;
            this.gradientPanel1.EndColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.IsSelected = false;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(195, 402);
            this.gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.TabIndex = 0;
            // 
            // eyeControlsGroupBox
            // 
            this.eyeControlsGroupBox.Controls.Add(this.checkBoxPort1);
            this.eyeControlsGroupBox.Controls.Add(this.checkBoxPort0);
            this.eyeControlsGroupBox.Controls.Add(this.label4);
            this.eyeControlsGroupBox.Controls.Add(this.txtBoxIterationCount);
            this.eyeControlsGroupBox.Controls.Add(this.label1);
            this.eyeControlsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eyeControlsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.eyeControlsGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.eyeControlsGroupBox.Name = "eyeControlsGroupBox";
            this.eyeControlsGroupBox.Size = new System.Drawing.Size(195, 402);
            this.eyeControlsGroupBox.TabIndex = 0;
            this.eyeControlsGroupBox.TabStop = false;
            this.eyeControlsGroupBox.Text = "Eye Controls";
            // 
            // checkBoxPort1
            // 
            this.checkBoxPort1.AutoSize = true;
            this.checkBoxPort1.Location = new System.Drawing.Point(154, 39);
            this.checkBoxPort1.Name = "checkBoxPort1";
            this.checkBoxPort1.Size = new System.Drawing.Size(32, 17);
            this.checkBoxPort1.TabIndex = 9;
            this.checkBoxPort1.Text = "1";
            this.checkBoxPort1.UseVisualStyleBackColor = true;
            this.checkBoxPort1.CheckedChanged += new System.EventHandler(this.checkBoxPort1_CheckedChanged);
            // 
            // checkBoxPort0
            // 
            this.checkBoxPort0.AutoSize = true;
            this.checkBoxPort0.Location = new System.Drawing.Point(105, 38);
            this.checkBoxPort0.Name = "checkBoxPort0";
            this.checkBoxPort0.Size = new System.Drawing.Size(32, 17);
            this.checkBoxPort0.TabIndex = 8;
            this.checkBoxPort0.Text = "0";
            this.checkBoxPort0.UseVisualStyleBackColor = true;
            this.checkBoxPort0.CheckedChanged += new System.EventHandler(this.checkBoxPort0_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Iteration Count";
            // 
            // txtBoxIterationCount
            // 
            this.txtBoxIterationCount.Location = new System.Drawing.Point(105, 66);
            this.txtBoxIterationCount.Name = "txtBoxIterationCount";
            this.txtBoxIterationCount.Size = new System.Drawing.Size(81, 20);
            this.txtBoxIterationCount.TabIndex = 6;
            this.txtBoxIterationCount.TextChanged += new System.EventHandler(this.txtBoxIterationCount_TextChanged);
            this.txtBoxIterationCount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBoxIterationCount_KeyPress);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(26, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Port";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // errorProvider2
            // 
            this.errorProvider2.ContainerControl = this;
            // 
            // EyeConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gradientPanel1);
            this.Name = "EyeConfiguration";
            this.Size = new System.Drawing.Size(195, 402);
            this.gradientPanel1.ResumeLayout(false);
            this.eyeControlsGroupBox.ResumeLayout(false);
            this.eyeControlsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
