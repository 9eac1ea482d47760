using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using System.Globalization; //Needed for checking hex values in text boxes.
using System.Text.RegularExpressions; //Needed for checking hex values in text boxes.

using ObsaTec.CustomClasses;
using ObsaTec.Helpers;
using ObsaTec.MediaIO;
using ObsaTec.Types;
using static ObsaTec.Types.IoAccess;

namespace ObsaTec.CommandDialogs
{
    /// <summary> Form interface that allows users to enter parameters for sequential access commands. </summary>
    public partial class FormSequentialAccess : Form
    {
        #region Declarations
        /// <summary> Some variables that we'll need. </summary>
        private string _DEFAULT_OPERATION;
        private static readonly string _DEFAULT_TRANSFER_LENGTH = "256";
        private static readonly string _DEFAULT_MIN_LBA         = "MIN LBA";
        private static readonly string _DEFAULT_MAX_LBA         = "MAX LBA";
        private string _minXferLength                           = _DEFAULT_TRANSFER_LENGTH;
        private string _maxXferLength                           = _DEFAULT_TRANSFER_LENGTH;
        private string _minLba                                  = _DEFAULT_MIN_LBA;
        private string _maxLba                                  = _DEFAULT_MAX_LBA;
        private string _accessType                              = String.Empty;
        private bool _reverse;
        private string _skipCount                               = "0";
        private bool _compare;
        private byte[] _patternData;
        private ToolTip _toolTip                                = new ToolTip();
        private DeviceInterface _devInterface;
        private MediaIO.SequentialAccessParameters _parameters;
        #endregion

        #region Constructors
        /// <summary> Class constructor. </summary>
        public FormSequentialAccess(DeviceInterface devInterface)
        {
            _devInterface   = devInterface;
            _DEFAULT_OPERATION = "Read";
            _accessType       = _DEFAULT_OPERATION;
            InitializeComponent();
        }
        #endregion

        #region Form Event Handlers
        /// <summary> Form load event handler. </summary>
        private void FormSequentialAccess_Load(object sender, EventArgs e)
        {
            // Initialize form colors and icons.
            gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            gradientPanel1.EndColor = Globals._GRAD_COLOR2;

            //Populate comboboxes...
            LoadLbas();
            LoadOperations();

            //Other initializations...
            labelledTextBoxMaxXfer.Text = _DEFAULT_TRANSFER_LENGTH;
            labelledTextBoxMinXfer.Text = _DEFAULT_TRANSFER_LENGTH;
            labelledTextBoxSkipCount.Text = _skipCount;
            checkBoxReverse.Checked = _reverse;
            checkBoxDataCompare.Checked = _compare;
            // Setting Text raises TextChanged, so _patternData is filled from this default before
            // the user edits anything.
            textBoxDataPattern.Text = "00";

            // These controls start disabled, so the user cannot change the values set just above,
            // and those values are what OK passes on.
            checkBoxDataCompare.Enabled = false;
            labelledTextBoxSkipCount.Enabled = false;
            checkBoxReverse.Enabled = false;
        }

        /// <summary> Populates the client area LBA comboboxes. </summary>
        private void LoadLbas()
        {
            BindingSource bsMaxLba = null;
            BindingSource bsMinLba = null;

            bsMaxLba = new BindingSource(LbaRange.GetLbaRanges(), null);

            // The min list is reversed so its first entry is the last entry of the max list. Each
            // combobox gets its own BindingSource, so selecting in one does not move the other.
            List<string> lbaList = LbaRange.GetLbaRanges();
            lbaList.Reverse();

            bsMinLba = new BindingSource(lbaList, null);

            this.comboBoxMaxLba.DataSource = bsMaxLba;
            this.comboBoxMinLba.DataSource = bsMinLba;
        }

        /// <summary> Populates the client area operation combobox. </summary>
        private void LoadOperations()
        {
            BindingSource bsTypes = null;
            bsTypes = new BindingSource(Types.IoAccess.Types.GetTypes(), null);

            this.comboBoxOperation.DataSource = bsTypes;
        }

        /// <summary> Event handler for dialog browse button click. </summary>
        private void buttonDataPattern_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                //Configure the dialog properties...
                openFileDialog1.DefaultExt = "bin";
                openFileDialog1.Filter = "Binary File (*.bin)|*.bin|All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 0;
                openFileDialog1.Multiselect = false;
                openFileDialog1.ShowReadOnly = false;
                openFileDialog1.Title = "Select a binary file...";
                openFileDialog1.AddExtension = false;
                openFileDialog1.AutoUpgradeEnabled = true;
                openFileDialog1.CheckPathExists = true;
                openFileDialog1.CheckFileExists = true;

                // Show the dialog...
                DialogResult result = openFileDialog1.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // Read the selected file...
                    byte[] data = FileUtilities.ReadFileToByteArray(new System.IO.FileInfo(openFileDialog1.FileName));

                    _patternData = new byte[data.Length];
                    _patternData = data;

                    // Setting Text raises TextChanged, which parses this hex string back into
                    // _patternData. The file bytes therefore reach the parameters only through
                    // that round trip.
                    textBoxDataPattern.Text = _patternData.ByteArrayToHexString(0, _patternData.Length, 2, string.Empty);

                    // An empty file gives an empty string, and in that case the tooltip is left as
                    // it was.
                    if( !string.IsNullOrWhiteSpace(textBoxDataPattern.Text))
                    {
                        // The textbox is only 191 pixels wide, so the tooltip shows the whole
                        // pattern.
                        this._toolTip.SetToolTip(textBoxDataPattern, textBoxDataPattern.Text);
                    }
                }
            }
        }

        /// <summary> Event handler for dialog Ok button click. </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Each check runs before its fields are copied into _parameters. A failed check
            // returns before DialogResult is set, so the dialog stays open for correction, but
            // values copied by earlier checks stay in _parameters.
            if (!CheckLbaBoundaries())
            {
                MessageBox.Show("You must enter a number or select a limit\nfrom the drop-down for each logical boundary.",
                    "Logical Boundaries", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // The values are stored trimmed. The checks above parse the untrimmed text, and
            // leading or trailing blanks are accepted by those number styles.
            _parameters.MaxLBA = comboBoxMaxLba.Text.Trim();
            _parameters.MinLBA = comboBoxMinLba.Text.Trim();

            if (!CheckXferLengths())
            {
                MessageBox.Show("You must enter a number for each transfer length.", 
                    "Transfer Lengths", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _parameters.MaxXfer = labelledTextBoxMaxXfer.Text.Trim();
            _parameters.MinXfer = labelledTextBoxMinXfer.Text.Trim();

            if (!CheckOptions())
            {
                MessageBox.Show("You must enter a number for the skip count.", 
                    "Options", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // comboBoxOperation is a DropDownList, so this text is always one of the entries from
            // GetTypes.
            _parameters.AccessType = comboBoxOperation.Text.Trim();
            _parameters.Reverse = checkBoxReverse.Checked;
            _parameters.SkipCount = labelledTextBoxSkipCount.Text.Trim();

            if (!CheckDataPattern())
            {
                MessageBox.Show("Data pattern can only contain the characters 0-9 and A-F.", 
                    "Data Pattern", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            _parameters.EnableDataCompare = checkBoxDataCompare.Checked;
            _parameters.DataPattern       = _patternData;

            // A special check to clear the data pattern parameter if the user selects a read operation
            // with data compare disabled.  Read operations without data compare don't require a 
            // data pattern...
            if (_parameters.AccessType.Equals("Read", StringComparison.InvariantCultureIgnoreCase) &&
                !_parameters.EnableDataCompare   )
            {
                _parameters.DataPattern       = new byte[0];
            }

            // Setting DialogResult to OK is what makes ShowDialog report OK to the caller, which
            // then reads Parameters.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary> Checks the form for a good set of LBA min/max boundary parameters. </summary>
        private bool CheckLbaBoundaries()
        {
            bool retval = true;

            // Has the user entered a predefined range for the maximum lba?
            var rangeList = LbaRange.GetLbaRanges();
            // A predefined range name is accepted in any letter case. Anything else must parse as
            // an int: a "0x" prefix or an "h" suffix means hex, otherwise decimal. For example,
            // "0x100" and "100h" are both 256, while "100" is 100. Values above 2147483647 fail.
            if(!rangeList.Any( p => p.Equals(this.comboBoxMaxLba.Text, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Not a predefined range, so let's see if text entered is an int type that we can convert...
                int parseResult;

                // Check for hex notation...
                if (this.comboBoxMaxLba.Text.StartsWith("0x"))
                {
                    if (!int.TryParse(this.comboBoxMaxLba.Text.Remove(0, 2), NumberStyles.HexNumber,
                        CultureInfo.InvariantCulture, out parseResult))
                    {
                        retval = false;
                    }
                }
                else if (this.comboBoxMaxLba.Text.EndsWith("h"))
                {
                    if (!int.TryParse(this.comboBoxMaxLba.Text.Remove(this.comboBoxMaxLba.Text.Length - 1, 1),
                      NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parseResult))
                    {
                        retval = false;
                    }
                }
                else if (!int.TryParse(this.comboBoxMaxLba.Text, out parseResult))
                {
                    retval = false;
                }
            }

            // If MaxLba isn't a good value, no need to continue.
            if (!retval)
            { 
                return retval; 
            }

            // Has the user entered a predefined range for the minimum lba?
            if(!rangeList.Any( p => p.Equals(this.comboBoxMinLba.Text, StringComparison.InvariantCultureIgnoreCase)))                
            {
                // Not a predefined range, so let's see if text entered is an int type that we can convert...
                int parseResult;

                // Check for hex notation...
                if( this.comboBoxMinLba.Text.StartsWith("0x"))
                {
                    if (!int.TryParse(this.comboBoxMinLba.Text.Remove(0, 2), NumberStyles.HexNumber,
                        CultureInfo.InvariantCulture, out parseResult))
                    {
                        retval = false;
                    }
                }
                else if (this.comboBoxMinLba.Text.EndsWith("h"))
                {
                    if (!int.TryParse(this.comboBoxMinLba.Text.Remove(this.comboBoxMinLba.Text.Length - 1, 1),
                        NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parseResult))
                    {
                        retval = false;
                    }
                }
                else if (!int.TryParse(this.comboBoxMinLba.Text, out parseResult)) 
                { 
                    retval = false; 
                }
            }

            // If MinLba isn't a good value, no need to continue.
            if (!retval)
            { 
                return retval; 
            }

            return retval;
        }

        /// <summary> Checks the form for a good set of transfer lengths. </summary>
        private bool CheckXferLengths()
        {
            bool retval = true;

            // Is the max xfer length okay?
            int parseResult;
            if (this.labelledTextBoxMaxXfer.Text.StartsWith("0x"))
            {
                if (!int.TryParse(this.labelledTextBoxMaxXfer.Text.Remove(0, 2), NumberStyles.HexNumber,
                    CultureInfo.InvariantCulture, out parseResult))
                {
                    retval = false;
                }
            }
            else if (this.labelledTextBoxMaxXfer.Text.EndsWith("h"))
            {
                if (!int.TryParse(this.labelledTextBoxMaxXfer.Text.Remove(this.labelledTextBoxMaxXfer.Text.Length - 1, 1),
                    NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parseResult))
                {
                    retval = false;
                }
            }
            else if (!int.TryParse(this.labelledTextBoxMaxXfer.Text, out parseResult))
            {
                retval = false;
            }

            // If MaxXfer isn't a good value, no need to continue.
            if (!retval)
            { 
                return retval; 
            }

            // Is the min xfer length okay?
            if (this.labelledTextBoxMinXfer.Text.StartsWith("0x"))
            {
                if (!int.TryParse(this.labelledTextBoxMinXfer.Text.Remove(0, 2), NumberStyles.HexNumber,
                    CultureInfo.InvariantCulture, out parseResult))
                {
                    retval = false;
                }
            }
            else if (this.labelledTextBoxMinXfer.Text.EndsWith("h"))
            {
                if (!int.TryParse(this.labelledTextBoxMinXfer.Text.Remove(this.labelledTextBoxMinXfer.Text.Length - 1, 1),
                    NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parseResult))
                {
                    retval = false;
                }
            }
            else if (!int.TryParse(this.labelledTextBoxMinXfer.Text, out parseResult))
            {
                retval = false;
            }

            // If MinXfer isn't a good value, no need to continue.
            if (!retval)
            { 
                return retval; 
            }

            return retval;
        }

        /// <summary> Checks the form for a good set of parameters. </summary>
        private bool CheckOptions()
        {
            bool retval = true;

            // Is the skip count okay?
            int parseResult;
            if (this.labelledTextBoxSkipCount.Text.StartsWith("0x"))
            {
                if (!int.TryParse(this.labelledTextBoxSkipCount.Text.Remove(0, 2), NumberStyles.HexNumber,
                    CultureInfo.InvariantCulture, out parseResult))
                {
                    retval = false;
                }
            }
            else if (this.labelledTextBoxSkipCount.Text.EndsWith("h"))
            {
                if (!int.TryParse(this.labelledTextBoxSkipCount.Text.Remove(this.labelledTextBoxSkipCount.Text.Length - 1, 1),
                    NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parseResult))
                {
                    retval = false;
                }
            }
            else if (!int.TryParse(this.labelledTextBoxSkipCount.Text, out parseResult))
            {
                retval = false;
            }

            // If SkipCount isn't a good value, no need to continue.
            if (!retval)
            { 
                return retval; 
            }

            return retval;
        }

        /// <summary> Checks for a valid data pattern entry. </summary>
        private bool CheckDataPattern()
        {
            bool retval = true;

            // Regular expression for hex string pattern...
            string pattern = "[0-9A-F]+";

            if (this.checkBoxDataCompare.Checked)
            {
                if(!Regex.IsMatch(this.textBoxDataPattern.Text.ToUpper(), pattern)) 
                { 
                    retval = false; 
                }
            }

            return retval;
        }

        /// <summary> Cancel button event handler. </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary> Event handler for data pattern text box. </summary>
        private void textBoxDataPattern_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // This runs on every text change, including each keystroke and the Text
                // assignments made by this form. When parsing throws, the text is cleared, which
                // raises this handler again with an empty string.
                _patternData = this.textBoxDataPattern.Text.HexStringToByteArray();
            }
            catch (Exception err)
            {
                MessageBox.Show(string.Format("Invalid data '{0}', Error: {1}", this.textBoxDataPattern.Text, err.Message),
                    "Invalid value for data pattern!!!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.textBoxDataPattern.Text = string.Empty;
            }
        }
        #endregion

        /// <summary> Method to access class properties. </summary>
        public MediaIO.SequentialAccessParameters Parameters {  get { return this._parameters; } }
    }
}
