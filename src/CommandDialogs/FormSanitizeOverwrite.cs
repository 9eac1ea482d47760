/*
 * Collects the options for a sanitize overwrite: an invert flag, an overwrite count from 1 to 31,
 * and an initialization pattern typed as hex or loaded from a binary file. The text box handler
 * and the Browse button both write the pattern bytes into _initPattern. OK packs these values into
 * a new SanitizeOverwriteParameterList that Parameters exposes; Parameters stays null until OK is
 * clicked.
 */
using System;
using System.Windows.Forms;
using System.IO;

using ObsaTec.CustomControls;
using ObsaTec.Types;
using ObsaTec.Helpers;

namespace ObsaTec.CommandDialogs 
{
    public partial class FormSanitizeOverwrite : Form 
    {   
        #pragma warning disable 414
        /// <summary>
        /// Holds the last pattern that parsed or loaded; text that is not valid hex leaves the
        /// previous bytes in place.
        /// </summary>
        private byte[] _initPattern;
        private SanitizeOverwriteParameterList _parameters;
        #pragma warning restore 414

        #region Public Properties
        public SanitizeOverwriteParameterList Parameters { get { return _parameters; } }
        #endregion

        #region Constructors
        public FormSanitizeOverwrite()
        {
            InitializeComponent();
        }
        #endregion

        private void FormSanitizeOverwrite_Load(object sender, EventArgs e) 
        {
            //Load Gradient
            this.gradientPanel1.StartColor = Globals._GRAD_COLOR1; 
            this.gradientPanel1.EndColor = Globals._GRAD_COLOR2;

            this.SuspendLayout();

            //Init checkbox/numeric
            this.checkBoxInvert.Checked = false;

            this.numericUpDownCount.DecimalPlaces = 0;
            this.numericUpDownCount.Increment = new decimal(1);
            this.numericUpDownCount.InterceptArrowKeys = true;
            // Range 1 to 31 is set here at load, and it also keeps the count within a byte for the
            // cast in buttonOk_Click.
            this.numericUpDownCount.Maximum = new decimal(31);
            this.numericUpDownCount.Minimum = new decimal(1);
            this.numericUpDownCount.TextAlign = HorizontalAlignment.Right;

            this.labelledTextBoxPattern.Text = "00";

            this.ResumeLayout();
            this.Refresh();
            this.checkBoxInvert.Focus();
        }

        private void buttonBrowse_Click(object sender, EventArgs e) 
        {
            using (OpenFileDialog ofd = new OpenFileDialog()) 
            {
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                ofd.DefaultExt = "bin";
                ofd.Filter = "Binary File (*.bin)|*.bin|All files (*.*)|*.*";
                ofd.FilterIndex = 0;
                ofd.Title = "Select a binary file...";
                ofd.AddExtension = false;
                ofd.AutoUpgradeEnabled = true;
                ofd.Multiselect = false;
                ofd.ShowReadOnly = false;

                DialogResult ofdResult = ofd.ShowDialog();

                if (ofdResult == DialogResult.OK)
                {
                    byte[] binaryData = CustomClasses.FileUtilities.ReadFileToByteArray(new FileInfo(ofd.FileName));
                    // The limit keeps the length within the ushort InitializationPatternLength; a
                    // 65536-byte file is rejected and the old pattern kept.
                    if (binaryData != null && binaryData.Length > 65535) 
                    {
                        MessageBox.Show(
                            "Pattern must be less than 65536 bytes.", 
                            "Sanitize", 
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Asterisk
                        );
                    }
                    else if (binaryData != null && binaryData.Length > 0) 
                    {
                        // A null read or an empty file falls through both branches and leaves the
                        // pattern unchanged.
                        this._initPattern = binaryData;                        
                        
                        // The handler is detached while the loaded bytes are shown, so the hex
                        // text is not parsed back into _initPattern; BitConverter gives "0A-0B",
                        // shown as "0A0B".
                        this.labelledTextBoxPattern.TextChanged -= this.labelledTextBoxPattern_TextChanged;
                        this.labelledTextBoxPattern.Text = BitConverter.ToString(this._initPattern).Replace("-", String.Empty);
                        this.labelledTextBoxPattern.TextChanged += this.labelledTextBoxPattern_TextChanged;
                    }
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e) 
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonOk_Click(object sender, EventArgs e) 
        {
            // The result is set first; a modal dialog closes after this handler returns.
            DialogResult = DialogResult.OK;
            
            this._parameters = new SanitizeOverwriteParameterList();
            this._parameters.Invert = this.checkBoxInvert.Checked;
            this._parameters.OverwriteCount = (byte)this.numericUpDownCount.Value;
            // The Test field is always written as zero.
            this._parameters.Test = 0x0;
            this._parameters.InitializationPattern = this._initPattern;
            // The length is taken from the pattern array itself, so it always matches the bytes
            // sent.
            this._parameters.InitializationPatternLength = (ushort)this._parameters.InitializationPattern.Length;
        }

        private void labelledTextBoxPattern_TextChanged(object sender, EventArgs e) 
        {
            string hexString = this.labelledTextBoxPattern.Text;
            // Text that fails the hex check is ignored until the user types a valid string.
            if (Validaters.IsHex(hexString)) 
            {
                this._initPattern = Extensions.HexStringToByteArray(hexString);
            }
        }
    }
}
