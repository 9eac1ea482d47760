using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.SATA.Logs;
using System.Reflection;
using static ObsaTec.CustomAttributes;
using System.IO;

namespace ObsaTec.CommandDialogs
{
    public partial class FormSmartWriteLog : Form
    {
        /// <summary>
        /// SMART Log Directory.
        /// </summary>
        private SmartLogDirectory _sld = null;

        /// <summary>
        /// Get/Set LogAddress.
        /// </summary>
        public int LogAddress { get; set; }

        /// <summary>
        /// Get/Set PageCount.
        /// </summary>
        public int PageCount { get; set; }

        /// <summary>
        /// Get/Set SMARTLogData.
        /// </summary>
        public byte[] SmartLogData { get; set; }

        /// <summary>
        /// Set SmartLogDirectory.
        /// </summary>
        public SmartLogDirectory SmartLogDirectory
        {
            // Write-only. Set it before ShowDialog, because LoadPages reads it once during Load
            // and a later value is never shown.
            set
            {
                _sld = value;
            }
        }
        
        /// <summary>
        /// Do we want manual entry of the log address?
        /// </summary>
        private bool _manualEntry = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        public FormSmartWriteLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load the form.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void FormSmartWriteLog_Load(Object sender, EventArgs e)
        {
            this.gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            this.gradientPanel1.EndColor = Globals._GRAD_COLOR2;

            this.textBoxBlocks.Text = String.Empty;
            LoadPages();
            this.comboBoxLogAddress.Focus();
        }

        /// <summary>
        /// Load log pages "in-use/active" from the directory.
        /// </summary>
        private void LoadPages()
        {
            // With no directory entries nothing is bound, so the combo stays free text and the
            // user must type an address; any key press there switches OK to manual parsing.
            if (_sld == null || _sld.Directory.Count() == 0)
            {
                var enterLog = "Enter SMART Log Address...";
                this.comboBoxLogAddress.Text = enterLog;
                this.comboBoxLogAddress.SelectedText = enterLog;
                this.comboBoxLogAddress.Focus();
            }
            else
            {
                // Each item is keyed by the whole directory pair (address, page count), so
                // SelectedValue later yields both. The (-1, -1) placeholder is told apart by its
                // count of -1. Dictionary.Add throws if the same pair occurs twice.
                Dictionary<KeyValuePair<int, int>, String> pages = new Dictionary<KeyValuePair<int, int>, String>();
                pages.Add(new KeyValuePair<int, int>(-1, -1), "Select a page or enter one...");

                foreach (KeyValuePair<int, int> page in _sld.Directory)
                {
                    // Only pages with a page count above zero are in use and listed.
                    if (page.Value > 0)
                    {
                        var pageDesc = String.Empty;
                        // The name comes from the first log definition whose PageID number matches
                        // the address; with no match the entry shows the address alone.
                        foreach (Type t in LogDefinitions.Definitions)
                        {
                            var attrPageID = Attribute.GetCustomAttribute(t, typeof(PageID));
                            if (attrPageID != null)
                            {
                                var pageId = (PageID) attrPageID;
                                if (page.Key == pageId.GetPageNumber())
                                {
                                    pageDesc = pageId.Name;
                                    break;
                                }
                            }
                        }

                        // The address is shown as two-digit uppercase hex, e.g. key 48 gives
                        // "30h:" followed by the name.
                        pages.Add(page, String.Format("{0:X2}h:{1}", page.Key, pageDesc));
                    }
                }

                // ValueMember "Key" makes SelectedValue the pair itself, which the handlers cast
                // back to KeyValuePair<int, int>.
                this.comboBoxLogAddress.DataSource = new BindingSource(pages, null);
                this.comboBoxLogAddress.DisplayMember = "Value";
                this.comboBoxLogAddress.ValueMember = "Key";
            }
        }

        /// <summary>
        /// An OK was pressed.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void buttonOk_Click(Object sender, EventArgs e)
        {
            // The file is checked first, so no address or page count is taken until an existing
            // file is named; the dialog stays open for correction.
            if (String.IsNullOrWhiteSpace(this.comboBoxSMARTLogDataSelect.Text) || !new FileInfo(this.comboBoxSMARTLogDataSelect.Text).Exists)
            {
                MessageBox.Show("Please select a file containing SMART data to write.", "SMART Write Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            else if (_manualEntry)
            {
                // A blank entry or a bare "0x" cancels, and no data is read from the file.
                if (String.IsNullOrWhiteSpace(this.comboBoxLogAddress.Text.Trim()) || this.comboBoxLogAddress.Text.Trim() == "0x")
                {
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
                else
                {
                    var logAddress = this.comboBoxLogAddress.Text.Trim();
                    // The HexNumber style does not accept a prefix, so a lowercase "0x" is
                    // stripped first: "0x2F" parses to 47.
                    if (logAddress.StartsWith("0x"))
                    {
                        logAddress = logAddress.Remove(0, 2);
                    }

                    var logHexValue = -1;
                    // If the text is not valid hex, no result is set here and the dialog closes
                    // without OK.
                    if (int.TryParse(logAddress, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out logHexValue))
                    {
                        LogAddress = logHexValue;
                        // The variable is reused for the page count, which is parsed as decimal,
                        // not hex.
                        logHexValue = -1;

                        if (String.IsNullOrWhiteSpace(this.textBoxBlocks.Text.Trim()) || !int.TryParse(this.textBoxBlocks.Text.Trim(), out logHexValue))
                        {
                            MessageBox.Show("Please enter a Page count.", "SMART Write Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            // Returning keeps the dialog open for correction, though LogAddress is
                            // already assigned.
                            return;
                        }
                        else
                        {
                            this.PageCount = logHexValue;
                        }

                        // The file is read before the OK result, so SmartLogData is filled
                        // whenever the caller sees OK.
                        SaveFile();
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                }
            }
            else
            {
                if (this.comboBoxLogAddress.SelectedValue == null || ((KeyValuePair<int, int>)this.comboBoxLogAddress.SelectedValue).Value == -1)
                {
                    MessageBox.Show("Please select or enter a SMART Log Address.", "SMART Write Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // This is the (address, page count) pair bound in LoadPages; the placeholder row
                // gives address -1.
                var logAddressPair = (KeyValuePair<int, int>)this.comboBoxLogAddress.SelectedValue;
                LogAddress = logAddressPair.Key;

                var pageCount = -1;
                // A count filled in from the directory may have been edited by the user; whatever
                // the box holds is used.
                if (String.IsNullOrWhiteSpace(this.textBoxBlocks.Text.Trim()) || !int.TryParse(this.textBoxBlocks.Text.Trim(), out pageCount))
                {
                    MessageBox.Show("Please enter a Page count.", "SMART Write Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else
                {
                    this.PageCount = pageCount;
                }

                SaveFile();
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }

            Close();
        }

        /// <summary>
        /// A Cancel was pressed.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void buttonCancel_Click(Object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Value changed within combo box and we can auto fill page count if not manual entry.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void comboBoxLogAddress_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Selecting the placeholder (count -1) changes nothing, so a typed address and count
            // stay as they are.
            var logAddressPair = (KeyValuePair<int, int>)this.comboBoxLogAddress.SelectedValue;
            if (logAddressPair.Value != -1)
            {
                // Picking a listed page leaves manual mode and fills in its page count from the
                // directory.
                _manualEntry = false;
                this.textBoxBlocks.Text = logAddressPair.Value.ToString();
            }
        }

        /// <summary>
        /// We are going to manual entry so it shouldn't change the page count later.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void comboBoxLogAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any key typed other than Enter or Escape, even after a list pick, makes OK parse
            // the combo text as a hex address.
            if (e.KeyChar != (char)Keys.Enter && e.KeyChar != (char)Keys.Escape)
            {
                _manualEntry = true;
            }
        }

        /// <summary>
        /// Browse button clicked to select a file.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Filter = "SMART Binary Log Data (*.bin)|*.bin|All files (*.*)|*.*";

                DialogResult result = ofd.ShowDialog();
                if (result == DialogResult.OK)
                {
                    this.comboBoxSMARTLogDataSelect.Text = ofd.FileName;
                }
            }
        }

        /// <summary>
        /// Read the selected file into the log data.
        /// </summary>
        private void SaveFile()
        {
            // The whole file is read in one call; its length, not PageCount, sets how many bytes
            // SmartLogData holds.
            var fi = new FileInfo(this.comboBoxSMARTLogDataSelect.Text);
            using (var br = new BinaryReader(fi.OpenRead()))
            {
                this.SmartLogData = br.ReadBytes((int)fi.Length);
            }
        }
    }
}
