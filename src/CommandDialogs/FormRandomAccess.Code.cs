/*
 * Runs a modal dialog that collects the settings for a random access run: minimum and maximum LBA,
 * minimum and maximum transfer length, operation, command count and a data pattern. On OK,
 * buttonOk_Click validates the fields one group at a time. After each check passes, it copies that
 * group into a shared RandomAccessParameters object. It stops at the first failure with a message
 * box and leaves the dialog open. The pattern bytes are held in _patternData. They can come from a
 * chosen binary file or from hex typed into the pattern box, and textBoxDataPattern_TextChanged
 * keeps them in step with the box's text.
 */
using Newtonsoft.Json;
using ObsaTec.CustomClasses;
using ObsaTec.CustomControls;
using ObsaTec.Helpers;
using ObsaTec.MediaIO;
using ObsaTec.Types;
using static ObsaTec.Types.IoAccess;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ObsaTec.CommandDialogs
{
    public partial class FormRandomAccess : Form
    {
        private readonly string _DEFAULT_OPERATION;
        /// <summary>
        /// Shown in both transfer length boxes when the form loads.
        /// </summary>
        private readonly static string _DEFAULT_TRANSFER_LENGTH = "256";
        private readonly static string _DEFAULT_MIN_LBA = "MIN LBA";
        private readonly static string _DEFAULT_MAX_LBA = "MAX LBA";
        private string _minXferLength = _DEFAULT_TRANSFER_LENGTH;
        private string _maxXferLength = _DEFAULT_TRANSFER_LENGTH;
        private string _minLba = _DEFAULT_MIN_LBA;
        private string _maxLba = _DEFAULT_MAX_LBA;
        private string _accessType = string.Empty;
        private string _cmdCount = "1";
        private bool _compare = false;
        private byte[] _patternData;
        private DeviceInterface _devInterface = null;
        private ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Created on the first OK click that gets past the LBA check, then reused by later clicks.
        /// </summary>
        private RandomAccessParameters _parameters = null;

        /// <summary>
        /// Null until an OK click gets past the LBA check. If a later check on that click fails,
        /// the fields already set stay on the object.
        /// </summary>
        public RandomAccessParameters Parameters
        {
            get { return _parameters; }
        }

        public FormRandomAccess(DeviceInterface devInterface)
        {
            _devInterface = devInterface;
            _DEFAULT_OPERATION = "Read";
            _accessType = _DEFAULT_OPERATION;

            InitializeComponent();
        }

        /// <summary>
        /// Fills the combo boxes before it sets the text boxes to their defaults.
        /// </summary>
        private void FormRandomAccess_Load(object sender, EventArgs e)
        {
            gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            gradientPanel1.EndColor = Globals._GRAD_COLOR2;

            LoadLbas();
            LoadOperations();

            labelledTextBoxMaxXfer.Text = _DEFAULT_TRANSFER_LENGTH;
            labelledTextBoxMinXfer.Text = _DEFAULT_TRANSFER_LENGTH;
            labelledTextBoxCommandCount.Text = _cmdCount;
            checkBoxDataCompare.Checked = _compare;
            // Assigning the text raises TextChanged, so _patternData is parsed from this default
            // before the user touches anything.
            textBoxDataPattern.Text = "00";
            // With the compare box forced off and disabled, CheckDataPattern passes on every OK. A
            // Read run therefore always ends with an empty pattern.
            checkBoxDataCompare.Enabled = false;
        }

        /// <summary>
        /// Load the listbox with valid LBAs and descriptions
        /// </summary>
        private void LoadLbas()
        {
            BindingSource source = null;
            BindingSource sourceMinLba = null;

            // The max list is bound in the order GetLbaRanges returns it.
            source = new BindingSource(LbaRange.GetLbaRanges(), null);
            List<string> lbaMinList = LbaRange.GetLbaRanges();
            // The min list is reversed, so the two boxes present the same named limits in opposite
            // order.
            lbaMinList.Reverse();

            sourceMinLba = new BindingSource(lbaMinList, null);

            comboBoxMaxLba.DataSource = source;
            comboBoxMinLba.DataSource = sourceMinLba;
        }

        private void LoadOperations()
        {
            BindingSource source = null;
            // The operation box is a DropDownList, so its text is always one of these entries.
            source = new BindingSource(Types.IoAccess.Types.GetTypes(), null);

            comboBoxOperation.DataSource = source;
          
        }

        #region Button Handles

        private void buttonDataPattern_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlgOpen = new OpenFileDialog())
            {
                dlgOpen.DefaultExt         = "bin";
                dlgOpen.Filter             = "Binary File (*.bin)|*.bin|All files (*.*)|*.*";
                dlgOpen.FilterIndex        = 0;
                dlgOpen.Multiselect        = false;
                dlgOpen.ShowReadOnly       = false;
                dlgOpen.Title              = "Select a binary file...";
                dlgOpen.AddExtension       = false;
                dlgOpen.AutoUpgradeEnabled = true;
                dlgOpen.CheckPathExists    = true;
                dlgOpen.CheckFileExists    = true;

                DialogResult result = dlgOpen.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    // The whole file is read into memory. Setting the text below raises
                    // TextChanged, which parses that text back into _patternData when the text
                    // changes.
                    byte[] data = FileUtilities.ReadFileToByteArray(new FileInfo(dlgOpen.FileName));
                    _patternData = new byte[data.Length];
                    _patternData = data;

                    textBoxDataPattern.Text = _patternData.ByteArrayToHexString(0, _patternData.Length, 2, string.Empty);
                    // An empty file gives blank text, so no tooltip is set.
                    if (!string.IsNullOrWhiteSpace(textBoxDataPattern.Text))
                    {
                        _toolTip.SetToolTip(textBoxDataPattern, textBoxDataPattern.Text);
                    }
                }
            } // end using
        }

        /// <summary>
        /// Validation runs in a fixed order: LBAs, transfer lengths, command count, then pattern.
        /// Each group is written to _parameters only after its own check passes. DialogResult
        /// becomes OK only when every check passes.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Check Lba Boundaries
            if (!CheckLbaBoundaries())
            {
                MessageBox.Show("You must enter a number or select a limit\nfrom the drop-down for each logical boundary.", "Logical Boundaries", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (_parameters == null)
            {
                _parameters = new RandomAccessParameters();
            }

            // The LBA bounds are stored as trimmed text, not as numbers. A named limit such as one
            // from the drop-down is kept as its name.
            _parameters.MaxLBA = comboBoxMaxLba.Text.Trim();
            _parameters.MinLBA = comboBoxMinLba.Text.Trim();

            // Check transfer lengths
            if (!CheckXferLengths())
            {
                MessageBox.Show("You must enter a number for each transfer length.", "Transfer Lengths", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            _parameters.MaxXfer = labelledTextBoxMaxXfer.Text.Trim();
            _parameters.MinXfer = labelledTextBoxMinXfer.Text.Trim();

            // Check the options
            if (!CheckOptions(out int commandCount))
            {
                MessageBox.Show("You must enter a number for the skip count.", "Options", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            _parameters.AccessType = comboBoxOperation.Text.Trim();
            // The command count is the value CheckOptions parsed, in whichever form it accepted;
            // it is stored as given, with no lower bound applied.
            _parameters.CommandCount = commandCount;

            // Check for data pattern
            if (!CheckDataPattern())
            {
                MessageBox.Show("Data pattern can only contain the characters 0-9 and A-F.", "Data Pattern", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            _parameters.EnableDataCompare = checkBoxDataCompare.Checked;
            _parameters.DataPattern = _patternData;

            // The operation is compared to "Read" without regard to case. For a Read without
            // compare, the pattern is replaced with an empty array, so a loaded pattern is not
            // passed on.
            if (_parameters.AccessType.Equals("Read", StringComparison.InvariantCultureIgnoreCase) &&
                !_parameters.EnableDataCompare)
            {
                _parameters.DataPattern = new byte[0];
            } 

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Checks max and then min LBA. A value is accepted if it equals, ignoring case, any entry
        /// of GetLbaRanges, or if it parses as an Int32. The check returns false at the first bound
        /// that fails.
        /// </summary>
        private bool CheckLbaBoundaries()
        {
            bool result = true;

            // Check max LBA
            if (LbaRange.GetLbaRanges().Any(p => p.Equals(comboBoxMaxLba.Text, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Do nothing, value is correct
            }
            else
            {
                int checkValue;
                // The three numeric forms are tried in this order, for example "0x100" → 256,
                // "100h" → 256 and "256" → 256. The prefix and suffix are case-sensitive, so
                // "0X100" or "100H" fall through to the decimal parse and fail.
                if (comboBoxMaxLba.Text.StartsWith("0x"))
                {
                    if (!Int32.TryParse(comboBoxMaxLba.Text.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                    {
                        result = false;
                    }
                }
                else if (comboBoxMaxLba.Text.EndsWith("h"))
                {
                    if (!Int32.TryParse(comboBoxMaxLba.Text.Remove(comboBoxMaxLba.Text.Length - 1, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                    {
                        result = false;
                    }
                }
                else if (!Int32.TryParse(comboBoxMaxLba.Text, out checkValue))
                {
                    // Empty text, a bare "0x" or a bare "h" all leave nothing to parse and fail. A
                    // decimal value above 2147483647 fails too.
                    result = false;
                }
            }

            // Returning here keeps the min bound from being checked once the max bound has failed.
            if (!result)
            {
                return result;
            }

            // Check min LBA
            if (LbaRange.GetLbaRanges().Any(p => p.Equals(comboBoxMinLba.Text, StringComparison.InvariantCultureIgnoreCase)))
            {
                // Do nothing, value is correct
            }
            else
            {
                int checkValue;
                if (comboBoxMinLba.Text.StartsWith("0x"))
                {
                    if (!Int32.TryParse(comboBoxMinLba.Text.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                    {
                        result = false;
                    }
                }
                else if (comboBoxMinLba.Text.EndsWith("h"))
                {
                    if (!Int32.TryParse(comboBoxMinLba.Text.Remove(comboBoxMinLba.Text.Length - 1, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                    {
                        result = false;
                    }
                }
                else if (!Int32.TryParse(comboBoxMinLba.Text, out checkValue))
                {
                    result = false;
                }
            }

            if (!result)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Uses the same three forms as the LBA check but has no named limits. Max is checked
        /// before min, and only the text format is checked. The size of each value and the order of
        /// the two values are not compared.
        /// </summary>
        private bool CheckXferLengths()
        {
            bool result = true;

            // Check max transfer length
            int checkValue;
            // For example, "0x200" and "200h" both parse as 512.
            if (labelledTextBoxMaxXfer.Text.StartsWith("0x"))
            {
                if (!Int32.TryParse(labelledTextBoxMaxXfer.Text.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                {
                    result = false;
                }
            }
            else if (labelledTextBoxMaxXfer.Text.EndsWith("h"))
            {
                if (!Int32.TryParse(labelledTextBoxMaxXfer.Text.Remove(labelledTextBoxMaxXfer.Text.Length - 1, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                {
                    result = false;
                }
            }
            else if (!Int32.TryParse(labelledTextBoxMaxXfer.Text, out checkValue))
            {
                result = false;
            }

            if (!result)
            {
                return result;
            }

            // Check min transfer length
            if (labelledTextBoxMinXfer.Text.StartsWith("0x"))
            {
                if (!Int32.TryParse(labelledTextBoxMinXfer.Text.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                {
                    result = false;
                }
            }
            else if (labelledTextBoxMinXfer.Text.EndsWith("h"))
            {
                if (!Int32.TryParse(labelledTextBoxMinXfer.Text.Remove(labelledTextBoxMinXfer.Text.Length - 1, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                {
                    result = false;
                }
            }
            else if (!Int32.TryParse(labelledTextBoxMinXfer.Text, out checkValue))
            {
                result = false;
            }

            if (!result)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// The command count takes the same decimal, "0x" or "h" forms, and checkValue gives back
        /// its value.
        /// </summary>
        private bool CheckOptions(out int checkValue)
        {
            // When no form parses, TryParse leaves checkValue at 0 and the method returns false.
            // buttonOk_Click then stops before storing the count.
            bool result = true;

            // Check count
            if (labelledTextBoxCommandCount.Text.StartsWith("0x"))
            {
                if (!Int32.TryParse(labelledTextBoxCommandCount.Text.Remove(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                {
                    result = false;
                }
            }
            else if (labelledTextBoxCommandCount.Text.EndsWith("h"))
            {
                if (!Int32.TryParse(labelledTextBoxCommandCount.Text.Remove(labelledTextBoxCommandCount.Text.Length - 1, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out checkValue))
                {
                    result = false;
                }
            }
            else if (!Int32.TryParse(labelledTextBoxCommandCount.Text, out checkValue))
            {
                result = false;
            }

            if (!result)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Only checks the upper-cased pattern text when the compare box is checked. Otherwise it
        /// returns true whatever the box holds.
        /// </summary>
        private bool CheckDataPattern()
        {
            bool result = true;
            string regPattern = "[0-9A-F]+";
            if ((checkBoxDataCompare.Checked) && (!Regex.IsMatch(textBoxDataPattern.Text.ToUpper(), regPattern)))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Leaves Parameters as the last successful OK left it, or null if there was none.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion

        #region Text Handles

        /// <summary>
        /// Runs on every edit and on every text assignment in code, including the file load and the
        /// default "00". So _patternData always follows the latest text that parsed.
        /// </summary>
        private void textBoxDataPattern_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _patternData = textBoxDataPattern.Text.HexStringToByteArray();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Invalid data '{0}', Error: {1}", textBoxDataPattern.Text, ex.Message),
                    "Invalid value for data pattern!!!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // Clearing the text raises this handler again, this time with empty text.
                textBoxDataPattern.Text = string.Empty;
            }
        }

        #endregion
    }
}
