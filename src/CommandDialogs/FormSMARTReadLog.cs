using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using ObsaTec.SATA.Logs;
using static ObsaTec.CustomAttributes;
using System.Reflection;

namespace ObsaTec.CommandDialogs
{
    public partial class FormSmartReadLog : Form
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
        /// Get/Set PageNumber.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Get/Set Feature.
        /// </summary>
        public int Feature { get; set; }

        /// <summary>
        /// Set SmartLogDirectory.
        /// </summary>
        public SmartLogDirectory SmartLogDirectory
        {
            // Write-only. Set it before ShowDialog, since LoadPages reads it only during Load.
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
        public FormSmartReadLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load the form.
        /// </summary>
        /// <param name="sender">object calling this method.</param>
        /// <param name="e">EventArgs.</param>
        private void FormSmartReadLog_Load(Object sender, EventArgs e)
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
            // A null or empty directory leaves the combo as free text, and OK parses it manually.
            if (_sld == null || _sld.Directory == null || _sld.Directory.Count() == 0)
            {
                _manualEntry = true;
                var enterLog = "Enter SMART Log Address...";
                this.comboBoxLogAddress.Text = enterLog;
                this.comboBoxLogAddress.SelectedText = enterLog;
                this.comboBoxLogAddress.Focus();
            }
            else
            {
                // Items are keyed by the (address, page count) pair so SelectedValue carries both;
                // the (-1, -1) placeholder is marked by its count. A repeated pair makes Add
                // throw.
                Dictionary<KeyValuePair<int, int>, String> pages = new Dictionary<KeyValuePair<int, int>, String>();
                pages.Add(new KeyValuePair<int, int>(-1, -1), "Select a page or enter one...");

                foreach (KeyValuePair<int, int> page in _sld.Directory)
                {
                    // Pages with a zero count are not in use and are left out.
                    if (page.Value > 0)
                    {
                        var pageDesc = String.Empty;
                        // The first definition whose PageID number equals the address supplies the
                        // name; otherwise the name part is empty.
                        foreach (Type t in LogDefinitions.Definitions)
                        {
                            var attrPageID = Attribute.GetCustomAttribute(t, typeof(PageID));
                            if (attrPageID != null)
                            {
                                var pageId = (PageID)attrPageID;
                                if (page.Key == pageId.GetPageNumber())
                                {
                                    pageDesc = pageId.Name;
                                    break;
                                }
                            }
                        }

                        // For example, address 48 shows as "30h:" followed by the name.
                        pages.Add(page, String.Format("{0:X2}h:{1}", page.Key, pageDesc));
                    }
                }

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
            if (_manualEntry)
            {
                // Blank text or a bare "0x" closes with Cancel.
                if (String.IsNullOrWhiteSpace(this.comboBoxLogAddress.Text.Trim()) || this.comboBoxLogAddress.Text.Trim() == "0x")
                {
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
                else
                {
                    var logAddress = this.comboBoxLogAddress.Text.Trim();
                    // The HexNumber style rejects a prefix, so a lowercase "0x" is stripped first:
                    // "0x2F" becomes 47.
                    if (logAddress.StartsWith("0x"))
                    {
                        logAddress = logAddress.Remove(0, 2);
                    }

                    var logHexValue = -1;
                    // Text that is not valid hex sets no result, so the dialog closes without OK.
                    if (int.TryParse(logAddress, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out logHexValue))
                    {
                        LogAddress = logHexValue;
                        logHexValue = -1;

                        // The page count is parsed as decimal. On failure the dialog stays open,
                        // with LogAddress already assigned.
                        if (String.IsNullOrWhiteSpace(this.textBoxBlocks.Text.Trim()) || !int.TryParse(this.textBoxBlocks.Text.Trim(), out logHexValue))
                        {
                            MessageBox.Show("Please enter a Page count.", "SMART Read Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                        else
                        {
                            this.PageCount = logHexValue;
                        }

                        DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                }
            }
            else
            {
                // This is the pair bound in LoadPages; the placeholder row gives address -1.
                var logAddressPair = (KeyValuePair<int, int>)this.comboBoxLogAddress.SelectedValue;
                if (logAddressPair.Value == -1)
                {
                    MessageBox.Show("Please select a Log page.", "SMART Read Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                LogAddress = logAddressPair.Key;

                var pageCount = -1;
                if (String.IsNullOrWhiteSpace(this.textBoxBlocks.Text.Trim()) || !int.TryParse(this.textBoxBlocks.Text.Trim(), out pageCount))
                {
                    MessageBox.Show("Please enter a Page count.", "SMART Read Log", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else
                {
                    this.PageCount = pageCount;
                }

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
            // The placeholder's count of -1 is skipped, leaving a typed address and count
            // untouched.
            var logAddressPair = (KeyValuePair<int, int>)this.comboBoxLogAddress.SelectedValue;
            if (logAddressPair.Value != -1)
            {
                // Picking a listed page leaves manual mode and takes its page count from the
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
            // the combo text as hex.
            if (e.KeyChar != (char)Keys.Enter && e.KeyChar != (char)Keys.Escape)
            {
                _manualEntry = true;
            }
        }
    }
}
