/*
 * Lets the user pick a mode page from an XML table of handlers, reads that page's current values
 * from the test device with a MODE SENSE, and shows the page's changeable parameters in a grid for
 * editing. On load the grid is hidden and the page combo box is filled; committing a combo
 * selection runs _PopParameterTable, which issues the sense command and keeps the result in
 * _modePage. Edits in the New Value column go straight into _modePage through UpdateParameter, so
 * _modePage always holds the edited page. OK copies the page bytes, both check boxes and the
 * parsed page and subpage codes into the public properties for the caller to read after the dialog
 * closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using ObsaTec.CustomControls;
using ObsaTec.SAS;
using static ObsaTec.SAS.Types;
using ObsaTec.Translation;

namespace ObsaTec.CommandDialogs 
{
    public partial class FormModeSelect : Form 
    {
        #pragma warning disable 414
        private ToolTip _tt = new ToolTip();
        #pragma warning restore 414
        /// <summary>
        /// Device every MODE SENSE in this dialog runs against, supplied by the constructor.
        /// </summary>
        private TestDevice _td;
        /// <summary>
        /// Null until a page has been read; buttonOk_Click returns Cancel while it is still null.
        /// </summary>
        private ScsiModePage _modePage;

        #region Public Properties
        /// <summary>
        /// buttonOk_Click fills these, except XmlTable, which a caller may set before showing the
        /// form to replace the built-in resource table.
        /// </summary>
        public byte[] ParameterMask { get; set; }
        public bool PageFormat { get; set; }
        public bool SavePages { get; set; }
        public int PageCode { get; set; }
        public int SubpageCode { get; set; }
        public string XmlStruct { get; set; }
        public string XmlTable { get; set; }
        #endregion

        public FormModeSelect(TestDevice testDevice)
        {
            InitializeComponent();
            _td = testDevice;
        }

        /// <summary>
        /// The grid is hidden before the combo box is filled, so nothing is shown until a page is
        /// chosen and read.
        /// </summary>
        private void FormModeSelect_Load(object sender, EventArgs e) 
        {
            //Init Color table
            this.gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            this.gradientPanel1.EndColor = Globals._GRAD_COLOR2;
                                
            this.labelError.Text = String.Empty;
            this.labelError.Visible = false;
            
            this.checkBoxPageFormat.Checked = true;
            this.checkBoxSavePages.Checked = false;
        
            _InitParameterTable();
            LoadPages();
        }

        private void LoadPages() 
        {
            // Null or whitespace falls back to the table compiled into the resources.
            if (String.IsNullOrWhiteSpace(this.XmlTable)) 
            {
                this.XmlTable = Properties.Resources.scsitabledefs;
            }

            XTable x = new XTable(XmlTable);
            XElement[] pages = x.GetEntries("ModePageHandlers");            

            Dictionary<string, string> pgDict = new Dictionary<string, string>();
            // The empty first entry leaves the combo box blank, so no device command runs until
            // the user commits a real page.
            pgDict.Add(String.Empty, String.Empty);

            for (int i = 0; i < pages.Length; i++) 
            {
                string subpageCode = pages[i].Attribute("page_sub").Value;
                // Builds keys like "1C01h-H" from page_sub "1C01" and handler "H"; later code
                // reads characters 0-1 as the page code (0x1C = 28) and 2-3 as the subpage code
                // (0x01 = 1), so page_sub needs at least four hex digits.
                string pageCode = String.Format("{0}h-{1}", subpageCode, pages[i].Attribute("handler").Value);

                // Dictionary.Add throws on a repeated key, so a duplicate page_sub/handler pair is
                // kept once.
                if (!pgDict.ContainsKey(pageCode)) 
                {
                    pgDict.Add(pageCode, pageCode);
                }
            }

            // Key and Value are the same string, so SelectedValue returns the displayed text.
            this.comboBoxPages.DataSource = new BindingSource(pgDict, null);
            this.comboBoxPages.ValueMember = "Value";
            this.comboBoxPages.DisplayMember = "Key";
        }

        private void _InitParameterTable() {
            this.SuspendLayout();

            this.dataGridViewParameters.Visible = false;

            this.ResumeLayout();
            this.Refresh();
        }

        /// <summary>
        /// Reads the selected page from the device and rebuilds the grid; any exception propagates
        /// to comboBoxPages_SelectionChangeCommitted, which shows the error label and disables OK.
        /// </summary>
        private void _PopParameterTable() {
            
            if (this.labelError.Visible) {
                this.labelError.Visible = false;
                this.labelError.Refresh();
            }            
            
            this.dataGridViewParameters.Visible = false;
            this.dataGridViewParameters.Refresh();
            // Clearing the data source drops the previous page's columns before the new table is
            // bound.
            this.dataGridViewParameters.DataSource = null;

            string pg = (string)this.comboBoxPages.SelectedValue;
            // The blank entry has fewer than four characters, so selecting it throws
            // ArgumentOutOfRangeException here and the error path in the caller runs.
            string pageAndSubpage = new String(pg.ToCharArray(), 0, 4);
            string handler = pg.Substring(6);

            string num = new String(((string)this.comboBoxPages.SelectedValue).ToCharArray(), 0, 2);
            int pageCode = this.FormatPageCode(String.Format("0x{0}", num));
            
            num = new String(((string)this.comboBoxPages.SelectedValue).ToCharArray(), 2, 2);
            int subpageCode = this.FormatPageCode(String.Format("0x{0}", num));

            // Requests current values, not defaults or saved ones, with block descriptors allowed.
            ModeSenseParameters p = new ModeSenseParameters() 
            {
                DisableBlockDescriptor = false,
                LongLbaAccepted = false,
                PageControl = (int)ModePageControl.CURRENT_VALUES,
                PageCode = pageCode,
                SubpageCode = subpageCode
            };

            ModeSense ms = new ModeSense(_td, p);
            ms.Run();

            _modePage = ms.Results.ModePage;
            DataTable dt = new DataTable();
            
            //Add column for Parameter name
            dt.Columns.Add(new DataColumn("Parameter Name", typeof(System.String)));
            dt.Columns[0].ReadOnly = true;
            
            //Add column for Parameter size
            dt.Columns.Add(new DataColumn("Size (Bits)", typeof(System.Int32)));
            dt.Columns[1].ReadOnly = true;
            
            //Add column for Parameter current value
            dt.Columns.Add(new DataColumn("Current Value", typeof(System.String)));
            dt.Columns[2].ReadOnly = true;

            //Add column for Parameter new value
            dt.Columns.Add(new DataColumn("New Value", typeof(System.String)));
            // Only New Value is editable; its edits reach _modePage through
            // dataGridViewParameters_CellValueChanged.
            dt.Columns[3].ReadOnly = false;

            for (int i = 0;  i < _modePage.Parameters.Count; i++)  
            {
                ModeParameter mp = _modePage.Parameters[i];
                // Only parameters whose Changeable string is exactly "1" are listed; a null
                // Changeable skips the row.
                if (mp.Changeable != null && mp.Changeable.Equals("1")) 
                {
                    // Current Value and New Value start equal, so column 2 keeps the value to
                    // revert to after a rejected edit.
                    dt.Rows.Add(new object[] {
                        mp.Name,
                        mp.Range.GetBitSize(),
                        mp.Value,
                        mp.Value
                    });
                }
            }

            this.dataGridViewParameters.DataSource = dt;
            // With Fill sizing these weights split the width 60:10:15:15.
            this.dataGridViewParameters.Columns[0].FillWeight = 60f;
            this.dataGridViewParameters.Columns[1].FillWeight = 10f;
            this.dataGridViewParameters.Columns[2].FillWeight = 15f;
            this.dataGridViewParameters.Columns[3].FillWeight = 15f;

            this.dataGridViewParameters.Visible = true;
            this.dataGridViewParameters.Refresh();
        }

        private void buttonCancel_Click(object sender, EventArgs e) 
        {            
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void buttonOk_Click(object sender, EventArgs e) 
        {
            if (_modePage != null) 
            {
                // Takes the first two bytes as a big-endian count of the bytes after them; 0x00,
                // 0x16 gives 22 + 2 = 24 bytes copied into ParameterMask.
                int len = Convert.ToInt32((_modePage.RawData[0] << 8) | _modePage.RawData[1]) + 2;
                this.ParameterMask = _modePage.RawData.Take(len).ToArray();
                this.PageFormat = this.checkBoxPageFormat.Checked;
                this.SavePages = this.checkBoxSavePages.Checked;
                try 
                {
                    // Throws when the blank entry is selected; the message box then leaves the
                    // dialog open with its result unset.
                    this._AssignPageCodes();
                    
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                } 
                catch (ArgumentOutOfRangeException aore) 
                {
                    MessageBox.Show(
                        aore.Message, 
                        "Mode Select", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Exclamation
                    );
                }
            } 
            else 
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private void _AssignPageCodes() 
        {
            // The blank combo entry holds String.Empty, so this is how "no page chosen" is
            // detected.
            if ((string)this.comboBoxPages.SelectedValue == String.Empty) 
            {
                throw new ArgumentOutOfRangeException("You must select a page!");
            }

            //Page Code
            string num = new String(((string)this.comboBoxPages.SelectedValue).ToCharArray(), 0, 2);
            this.PageCode = this.FormatPageCode(String.Format("0x{0}", num));
            
            //Subpage Code
            num = new String(((string)this.comboBoxPages.SelectedValue).ToCharArray(), 2, 2);
            this.SubpageCode = this.FormatPageCode(String.Format("0x{0}", num));
        }

        /// <summary>
        /// Parses "0x"-prefixed text as hex, for example "0x1C" gives 28; empty input returns 0.
        /// </summary>
        private int FormatPageCode(string pc) 
        {
            int returnCode = 0;

            if (String.IsNullOrWhiteSpace(pc)) 
            {
                returnCode = 0;
            } 
            else 
            {
                try 
                {
                    if (pc.StartsWith("0x")) 
                    {
                        returnCode = int.Parse(pc.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    } 
                    else if (pc.EndsWith("h")) 
                    {
                        returnCode = int.Parse(pc.Substring(1), System.Globalization.NumberStyles.AllowHexSpecifier);
                    } 
                    else 
                    {
                        returnCode = int.Parse(pc);
                    }
                } 
                catch (FormatException fe) 
                {
                    // A malformed number is written to standard error and the method returns 0.
                    Console.Error.WriteLine(fe.ToString());               
                }
            }
            return returnCode;
        }

        /// <summary>
        /// OK is enabled only after a page loads without error, and disabled again when loading
        /// fails.
        /// </summary>
        private void comboBoxPages_SelectionChangeCommitted(object sender, EventArgs e) 
        {
            try 
            {                
                _PopParameterTable();
                this.buttonOk.Enabled = true;
            } 
            catch (Exception ex) 
            {
                this.buttonOk.Enabled = false;
                ExceptionHandlers.ExceptionReporter.Print(ex);
                this.labelError.Text = "Error loading mode parameters!";
                this.labelError.Visible = true;
                this.Refresh();
            }
        }

        private void dataGridViewParameters_CellValueChanged(object sender, DataGridViewCellEventArgs e) 
        {
            // The name comes from column 0 and the original from column 2; the new value comes
            // from whichever column raised the event.
            string paramName = this.dataGridViewParameters.Rows[e.RowIndex].Cells[0].Value as string;
            string paramValue = this.dataGridViewParameters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string;
            string originalValue = this.dataGridViewParameters.Rows[e.RowIndex].Cells[2].Value as string;

            try 
            {
                this._modePage.UpdateParameter(paramName, paramValue);
            }
            catch (Exception ex) 
            {
                //Revert back to original value.
                if (e.ColumnIndex == 3) 
                {
                   // Restores the value read from the device after UpdateParameter rejects the
                   // edit.
                   this.dataGridViewParameters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = originalValue; 
                }
                MessageBox.Show(
                    String.Format("Unable to set parameter, Error: {0}", ex.Message), 
                    "Invalid value for paramter!!!", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Hand
                );
            }
        }
    }
}
