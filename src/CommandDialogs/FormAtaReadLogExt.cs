/*
 * Builds a modal dialog that collects a log address and a page count for a Read Log Ext request.
 * On load, if a general purpose log directory was supplied, it lists every directory entry with a
 * positive page count, naming each from the first LogDefinitions type whose PageID attribute
 * matches the address; otherwise it prompts the user to type an address. Committing a list entry
 * copies its page count into the pages box, while typing switches to manual mode, where OK reads
 * the typed text as hex. Callers set GplDirectory before showing the form and read LogAddress and
 * PageCount after an OK result.
 */
using ObsaTec.SATA.Logs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ObsaTec.CommandDialogs
{
    public class FormAtaReadLogExt : Form
    {
        /// <summary>
        /// Read only in LoadPages during Load; null or an empty directory leaves the combo box with
        /// no list.
        /// </summary>
        private GeneralPurposeLogDirectory _gpld;
        /// <summary>
        /// Decides which branch OK takes: set by any typed key other than Enter or Escape, cleared
        /// when a real list entry is committed.
        /// </summary>
        private bool _manualEntry;

        public int LogAddress { get; set; }
        public int PageCount { get; set; }
        public int PageNumber { get; set; }
        public int Feature { get; set; }

        /// <summary>
        /// Write-only; must be assigned before the form loads, because LoadPages reads it only
        /// then.
        /// </summary>
        public GeneralPurposeLogDirectory GplDirectory
        {
            set { _gpld = value; }
        }

        public FormAtaReadLogExt()
        {
            InitializeComponent();
        }

        #region Event Handlers

        private void FormAtaReadLogExt_Load(object sender, EventArgs e)
        {
            this.gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            this.gradientPanel1.EndColor = Globals._GRAD_COLOR2;

            this.textBoxBlocks.Text = string.Empty;            
            LoadPages();

            this.comboBoxLogAddress.Focus();
        }

        private void LoadPages()
        {
            string s;
            // Uh-oh, the log directory for the target is blank.            
            if ((_gpld == null) || (_gpld.Directory.Count() == 0))
            {
                s = "Enter ATA Log Address...";
                this.comboBoxLogAddress.Text = s;
                this.comboBoxLogAddress.SelectedText = s;
                this.comboBoxLogAddress.Focus();
                return;
            }

            // Keys are the directory pairs themselves, so binding ValueMember to "Key" makes
            // SelectedValue the whole pair and the selection handler can read the page count from
            // it. The (-1, -1) row comes first as a prompt; OK rejects its Key of -1 and the
            // selection handler ignores its Value of -1.
            Dictionary<KeyValuePair<int, int>, string> tempDic = new Dictionary<KeyValuePair<int, int>, string>();
            tempDic.Add(new KeyValuePair<int, int>(-1, -1), "Select a page or enter one...");

            string pageName;

            foreach (KeyValuePair<int, int> kp in _gpld.Directory)
            {
                // Addresses whose directory page count is zero are not listed.
                if (kp.Value > 0)
                {
                    pageName = "Unknown Page Name";
                    // If no definition matches, the label stays generic, so address 4 would show
                    // as "04h:Unknown Page Name".
                    foreach (Type t in LogDefinitions.Definitions)
                    {
                        Attribute attr = Attribute.GetCustomAttribute(t, typeof(CustomAttributes.PageID));
                        if (attr != null)
                        {
                            CustomAttributes.PageID page_id = (CustomAttributes.PageID)attr;
                            if (kp.Key == page_id.GetPageNumber())
                            {
                                pageName = page_id.Name;
                                break;
                            }
                        }
                    }

                    tempDic.Add(kp, string.Format("{0:X2}h:{1}", kp.Key, pageName));
                }                
            }

            // SelectedValue becomes the KeyValuePair while the combo box shows the formatted
            // label.
            this.comboBoxLogAddress.DataSource = new BindingSource(tempDic, null);
            this.comboBoxLogAddress.DisplayMember = "Value";
            this.comboBoxLogAddress.ValueMember = "Key";
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (_manualEntry)
            {
                // A blank entry or a bare "0x" is treated as Cancel and closes without a message.
                if (string.IsNullOrWhiteSpace(comboBoxLogAddress.Text.Trim()) || (comboBoxLogAddress.Text.Trim() == "0x"))
                {
                    this.DialogResult = DialogResult.Cancel;
                }
                else
                {                    
                    // The address is always parsed as hex, with or without the prefix: "0x1F"
                    // becomes 31 and "10" becomes 16.
                    string s = comboBoxLogAddress.Text.Trim();
                    if (s.StartsWith("0x"))
                        s = s.Remove(0, 2);

                    int n = -1;
                    if (Int32.TryParse(s, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out n))
                    {
                        LogAddress = n;

                        n = -1;
                        // The page count, unlike the address, is parsed as decimal; returning here
                        // keeps the dialog open so the value can be corrected.
                        if (string.IsNullOrWhiteSpace(this.textBoxBlocks.Text.Trim()) || !Int32.TryParse(this.textBoxBlocks.Text.Trim(), out n))
                        {
                            MessageBox.Show("Please enter a Page count.", "ReadLogExt", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }

                        PageCount = n;

                        this.DialogResult = DialogResult.OK;
                    }
                }
            }
            else
            {
                // Catches both the prompt row and the case where no directory list was bound and
                // nothing was typed.
                if (!(comboBoxLogAddress.SelectedValue is KeyValuePair<int, int>) || ((KeyValuePair<int, int>)comboBoxLogAddress.SelectedValue).Key == -1)
                {
                    MessageBox.Show("Please select or enter a Log Address.", "ReadLogExt", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                KeyValuePair<int, int> kp = (KeyValuePair<int, int>)comboBoxLogAddress.SelectedValue;
                LogAddress = kp.Key;

                int n = -1;
                if (string.IsNullOrWhiteSpace(this.textBoxBlocks.Text.Trim()) || !Int32.TryParse(this.textBoxBlocks.Text.Trim(), out n))
                {
                    MessageBox.Show("Please enter a Page count.", "ReadLogExt", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                PageCount = n;

                this.DialogResult = DialogResult.OK;                
            }
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void comboBoxLogAddress_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // If a pre-defined log page was selected, then populate the 'Pages' textbox with
            // the page count from the GP Directory.

            KeyValuePair<int, int> kp = (KeyValuePair<int, int>)comboBoxLogAddress.SelectedValue;                
            // The prompt row has Value -1, so committing it leaves the pages box and the entry
            // mode unchanged.
            if(kp.Value != -1)
            {
                _manualEntry = false;
                this.textBoxBlocks.Text = kp.Value.ToString();
            }
        }

        private void comboBoxLogAddress_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter and Escape drive the accept and cancel buttons, so pressing them after picking
            // a list entry must not switch the dialog to manual parsing.
            if (e.KeyChar != (char)Keys.Enter && e.KeyChar != (char)Keys.Escape)
            {
                _manualEntry = true;
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, wires the Load, Click, SelectionChangeCommitted and KeyPress
        /// handlers, and sets OK and Cancel as the form's accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.comboBoxLogAddress = new System.Windows.Forms.ComboBox();
            this.textBoxBlocks = new System.Windows.Forms.TextBox();
            this.labelBlocks = new System.Windows.Forms.Label();
            this.labelLogAddress = new System.Windows.Forms.Label();
            this.gradientPanel1.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(206, 110);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 16;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(287, 110);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Controls.Add(this.groupBoxOptions);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(374, 145);
            this.gradientPanel1.TabIndex = 0;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.comboBoxLogAddress);
            this.groupBoxOptions.Controls.Add(this.textBoxBlocks);
            this.groupBoxOptions.Controls.Add(this.labelBlocks);
            this.groupBoxOptions.Controls.Add(this.labelLogAddress);
            this.groupBoxOptions.Location = new System.Drawing.Point(12, 12);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(350, 87);
            this.groupBoxOptions.TabIndex = 2;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Options";
            // 
            // comboBoxLogAddress
            // 
            this.comboBoxLogAddress.FormattingEnabled = true;
            this.comboBoxLogAddress.Location = new System.Drawing.Point(87, 19);
            this.comboBoxLogAddress.Name = "comboBoxLogAddress";
            this.comboBoxLogAddress.Size = new System.Drawing.Size(244, 21);
            this.comboBoxLogAddress.TabIndex = 6;
            this.comboBoxLogAddress.SelectionChangeCommitted += new System.EventHandler(this.comboBoxLogAddress_SelectionChangeCommitted);
            this.comboBoxLogAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxLogAddress_KeyPress);
            // 
            // textBoxBlocks
            // 
            this.textBoxBlocks.Location = new System.Drawing.Point(87, 49);
            this.textBoxBlocks.Name = "textBoxBlocks";
            this.textBoxBlocks.Size = new System.Drawing.Size(69, 20);
            this.textBoxBlocks.TabIndex = 5;
            // 
            // labelBlocks
            // 
            this.labelBlocks.AutoSize = true;
            this.labelBlocks.Location = new System.Drawing.Point(15, 52);
            this.labelBlocks.Name = "labelBlocks";
            this.labelBlocks.Size = new System.Drawing.Size(47, 13);
            this.labelBlocks.TabIndex = 4;
            this.labelBlocks.Text = "# Pages";
            // 
            // labelLogAddress
            // 
            this.labelLogAddress.AutoSize = true;
            this.labelLogAddress.Location = new System.Drawing.Point(15, 22);
            this.labelLogAddress.Name = "labelLogAddress";
            this.labelLogAddress.Size = new System.Drawing.Size(66, 13);
            this.labelLogAddress.TabIndex = 2;
            this.labelLogAddress.Text = "Log Address";
            // 
            // FormAtaReadLogExt
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(374, 145);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAtaReadLogExt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Read Log Ext";
            this.Load += new System.EventHandler(this.FormAtaReadLogExt_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Owns the gradient panel created with it and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.TextBox textBoxBlocks;
        private System.Windows.Forms.Label labelBlocks;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBoxLogAddress;
        private System.Windows.Forms.Label labelLogAddress;
        #endregion
    }
}
