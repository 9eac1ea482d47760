/*
 * Collects a product name, a source tool, a .bin or .zip data file and a firmware package folder,
 * then decodes the data file with a decoder chosen from the product family and the file extension.
 * Controls unlock in order: committing a product enables the SCLI and GaldaBex tools and the file
 * Browse button, and sets whether hsas and hsata are offered; picking a file enables the package
 * Browse button; picking a package fills DefinitionFiles and enables Decode. On Decode the form
 * hides and runs _Decode. On success it sets DialogResult to OK; on failure it shows itself again
 * with every selection kept. The public properties hold the chosen file, tool and product.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;

using ObsaTec.Types;
using ObsaTec.ExceptionHandlers;
using ObsaTec.BinaryDecode.Decoders;


namespace ObsaTec.BinaryDecode.UI
{
    public partial class FormBinaryDecoder : Form
    {
        public string FileType { get; private set; }
        /// <summary>
        /// Copied from the path text box when Decode is clicked; _Decode uses it both as the
        /// decoder input and as the base of the zipped output name.
        /// </summary>
        public string file { get; private set; }
        /// <summary>
        /// Taken from whichever tool radio button is checked at Decode time and passed on to the
        /// decoder.
        /// </summary>
        public Tools sourceTool { get; private set; }
        /// <summary>
        /// Copied from the combo box when a product is committed; it decides which tool buttons are
        /// enabled and which decoder family buttonOk_Click picks.
        /// </summary>
        public string productName { get; private set; }
        /// <summary>
        /// Assigned in buttonOk_Click just before _Decode runs, and _Decode calls it without a
        /// further check, so the two stay in that order.
        /// </summary>
        IBinaryDecoder decoder;

        public FormBinaryDecoder()
        {
            InitializeComponent();

            // Replaces the designer's LightGray-to-Gray gradient with the shared gradient colors.
            gradientPanel1.StartColor = Globals._GRAD_COLOR1;
            gradientPanel1.EndColor = Globals._GRAD_COLOR2;
        }

        private void FormBinaryDecoder_Load(object sender, EventArgs e)
        {
            // Forces a full repaint of the form and its child controls before the defaults below
            // are set.
            this.SuspendLayout();

            this.ResumeLayout();
            this.Invalidate(true);
            this.Refresh();

            // default source tool should be SCLI
            SCLIRadioButton.Checked = true;
            // Decode stays disabled until btnBrowseFirmwarePackge_Click has listed a firmware
            // package.
            buttonOk.Enabled = false;

            // Attached after the default SCLI check, so that first check does not update the
            // tooltips; they are first set when a product is committed. A later switch raises
            // CheckedChanged on both buttons, and each call writes the text for the tool that ends
            // up checked.
            GaldaBexRadioButton.CheckedChanged += new System.EventHandler(radioButtons_CheckedChanged);
            SCLIRadioButton.CheckedChanged += new System.EventHandler(radioButtons_CheckedChanged);
            hsasRadioButton.CheckedChanged += new System.EventHandler(radioButtons_CheckedChanged);
            hsataRadioButton.CheckedChanged += new System.EventHandler(radioButtons_CheckedChanged);
        }

        private void buttonBrowseBinZip_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                // One filter entry that shows both .bin and .zip files together.
                openFileDialog.Filter = "Binary (*.bin),Archive (*.zip)|*.bin;*.zip";
                DialogResult dialogResult = openFileDialog.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    textBoxSelectBinZipFiles.Text = openFileDialog.FileName;
                    textBoxSelectBinZipFiles_TextChanged(this, new EventArgs());    /* Trigger the condition to enable the firmware package button */            
                }        
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {      
            file = textBoxSelectBinZipFiles.Text;
            
            //hide itself and decode
            Hide();
            Refresh();

            bool success = false;
            string decodedTextPath = string.Empty;

            // Compared without regard to case, so dump.ZIP gets the archive decoder
            // (SCSI_CSA_Decoder for a SCSI product) and dump.bin gets the single-item one
            // (SCSI_CSA_Item_Decoder).
            string Extension = Path.GetExtension(file);

            // Families are tested in the order SCSI, SATA, NVMe; the first match picks the
            // decoder.
            if (ObsaTec.CustomClasses.ProductNames.isSCSI(productName))
            {
                decoder = string.Equals(Extension, ".zip", StringComparison.InvariantCultureIgnoreCase) ? (decoder = new SCSI_CSA_Decoder()) : (decoder = new SCSI_CSA_Item_Decoder());
            }
            else if (ObsaTec.CustomClasses.ProductNames.isSata(productName))
            {
                decoder = string.Equals(Extension, ".zip", StringComparison.InvariantCultureIgnoreCase) ? (decoder = new SATA_CSA_Decoder()) : (decoder = new SATA_CSA_Item_Decoder());
            }
            else if(ObsaTec.CustomClasses.ProductNames.isNVMe(productName))
            {
                decoder = string.Equals(Extension, ".zip", StringComparison.InvariantCultureIgnoreCase) ? (decoder = new NVMe_CSA_Decoder()) : (decoder = new NVMe_CSA_Item_Decoder());
            }
            
            // The four buttons share one group box, so only one can be checked; SCLI is checked on
            // load and is checked again whenever a product change disables the selected tool.
            if (SCLIRadioButton.Checked)
            {
                sourceTool = Tools.SCLI;
            }
            else if (GaldaBexRadioButton.Checked)
            {
                sourceTool = Tools.GaldaBex;
            }
            else if(hsasRadioButton.Checked)
            {
                sourceTool = Tools.hsas;
            }
            else if(hsataRadioButton.Checked)
            {
                sourceTool = Tools.hsata;
            }

            // Any exception from the decoder or from zipping is reported and then treated like an
            // empty result, so the failure message appears and the form comes back.
            try
            {
                success = _Decode(out decodedTextPath, sourceTool);
            }
            catch (Exception ex)
            {
                success = false;
                ExceptionReporter.Print(ex);
            }

            

            if (success)
            {
                MessageBox.Show(string.Format("Successfully decoded.\nOutput: {0}", decodedTextPath), "Decode binary file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                
                // Setting DialogResult closes the form when it was opened with ShowDialog.
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show("Unable to decode the binary file.\nPlease select the correct decoder and firmware package.", "Decode binary file", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The form reappears with product, tool, file and package unchanged, so the user
                // can change any of them and retry.
                Show();
            }
        }
        /// <summary>
        /// ToString returns Name, so an option shows as its label text. Both instances go into the
        /// static tables of EnumeratedType&lt;string, int&gt;, which are shared by every subclass
        /// with those type arguments, so another subclass that registers the value 0 or 1 replaces
        /// these entries in the cast lookups.
        /// </summary>
        class SaveOptions : EnumeratedType<string, int>
        {
            private SaveOptions(string name, int value) : base(name, value) { }
            public override string ToString()
            {               
                return this.Name;
            }

            public static readonly SaveOptions DISPLAY = new SaveOptions("Display in Device Log", 0);
            public static readonly SaveOptions SAVETOFILE = new SaveOptions("Save to Text File", 1);
        }

        /// <summary>
        /// Declaration order makes GaldaBex the zero value, which is also the default of an
        /// unassigned Tools field.
        /// </summary>
        public enum Tools { GaldaBex, SCLI , hsas , hsata };


        /// <summary>
        /// Set to the .xml and .exe paths listed from the chosen firmware package and handed
        /// unchanged to the decoder.
        /// </summary>
        public string[] DefinitionFiles 
        { 
            get; 
            set; 
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Only enables; once a path has been chosen the package button stays enabled.
        /// </summary>
        private void _EnableFirmwarePackageBrowse()
	    {
            string filePath = textBoxSelectBinZipFiles.Text;            

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                btnBrowseFirmwarePackage.Enabled = true;
            }
	    }

        /// <summary>
        /// Returns false when the decoder output is empty or whitespace. For an ArchiveDecoder the
        /// output is passed to SevenZipTools.ZipDirectory with a new name next to the input, and
        /// that name replaces decodedText: C:\logs\dump.zip becomes C:\logs\dump_Decoded.zip.
        /// </summary>
        private bool _Decode(out string decodedText, Tools sourceTool )
        {
            decodedText = decoder.Decode(@file, DefinitionFiles, sourceTool, productName);

            if(string.IsNullOrWhiteSpace(decodedText))
            {
                return false;
            }

            if (decoder is ArchiveDecoder)
            {
                string NewFile = Path.Combine(Path.GetDirectoryName(file), string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(file), "Decoded", Path.GetExtension(file)));

                ObsaTec.CustomClasses.SevenZipTools.ZipDirectory(NewFile, decodedText, null, null, null);

                decodedText = NewFile;
            }

            return true;
        }

        private void _SaveToFile(string decodedText, string fileName)
        {
            // Swaps the extension in the same folder, so dump.bin becomes dump.txt;
            // File.WriteAllText overwrites an existing file of that name.
            string newFileName = Path.ChangeExtension(fileName, ".txt");
            File.WriteAllText(newFileName, decodedText);
        }

        private void textBoxSelectBinZipFiles_TextChanged(object sender, EventArgs e)
        {
            _EnableFirmwarePackageBrowse();
        }

        /// <summary>
        /// A path ending in .7z or .zip (case-sensitive) is extracted to Firmware._PATH plus the
        /// archive name, so pkg.zip goes to &lt;_PATH&gt;\pkg, and that folder is searched; any
        /// other path is searched as a folder. Only top-level files whose names end in .xml or .exe
        /// (case-sensitive) are returned, and every failure goes to the caller.
        /// </summary>
        public string[] GetFirmwarePackageFiles(string path)
        {
            //Unzip firmware package first
            string selectedPackage = string.Empty;
            string[] FirmwarePackageFiles; ;
            try
            {
                if (Path.GetExtension(path).Equals(".7z") || Path.GetExtension(path).Equals(".zip"))
                {
                    selectedPackage = path;
                    path = (ObsaTec.CustomClasses.Firmware._PATH + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(path));
                    ObsaTec.CustomClasses.SevenZipTools.ExtractAll(selectedPackage, path);
                }

                FirmwarePackageFiles = Directory.GetFiles(path, "*.*", SearchOption.TopDirectoryOnly).Where(s => s.EndsWith(".xml") || s.EndsWith(".exe")).ToArray();
            }
            catch (Exception)
            {
                throw;
            }
            return FirmwarePackageFiles;
        }
        /// <summary>
        /// Uses a folder browser, so the chosen package is passed to GetFirmwarePackageFiles as a
        /// folder path.
        /// </summary>
        private void btnBrowseFirmwarePackge_Click(object sender, EventArgs e)
        {
            //pick an archive file or folder path                      
            using (FolderBrowserDialog saveFileDialog1 = new FolderBrowserDialog())
            {
                saveFileDialog1.Description = "Select firmware package";

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // Listing happens first, so if it throws, the path box and the Decode button
                    // keep their earlier state.
                    DefinitionFiles = GetFirmwarePackageFiles(saveFileDialog1.SelectedPath);
                    textBoxFirmwarePackagePath.Text = (saveFileDialog1.SelectedPath);
                    
                    // Decode is enabled even when the package has no matching files.
                    buttonOk.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shared by all four tool buttons and hooked up in FormBinaryDecoder_Load.
        /// </summary>
        private void radioButtons_CheckedChanged(object sender, System.EventArgs e)
        {
            changeSelectBinZipFilesToolTip();
        }

        /// <summary>
        /// The checks run in the order SCLI, GaldaBex, hsata. The final hsas text is also what shows
        /// when none of these is checked.
        /// </summary>
        private void changeSelectBinZipFilesToolTip()
        {
            if (SCLIRadioButton.Checked)
            {
                this.toolTip1.SetToolTip(this.buttonBrowseBinZip, "Select SCLI generated archive or binary file file");
                this.toolTip3.SetToolTip(this.textBoxSelectBinZipFiles, "Select SCLI generated archive or binary file");
                return;
            }
            if (GaldaBexRadioButton.Checked)
            {
                this.toolTip1.SetToolTip(this.buttonBrowseBinZip, "Select GaldaBex generated archive or binary file");
                this.toolTip3.SetToolTip(this.textBoxSelectBinZipFiles, "Select GaldaBex generated archive or binary file");
                return;
            }
            if (hsataRadioButton.Checked)
            {
                this.toolTip1.SetToolTip(this.buttonBrowseBinZip, "Select hsata generated archive or binary file");
                this.toolTip3.SetToolTip(this.textBoxSelectBinZipFiles, "Select hsata generated archive or binary file");
                return;
            }

            this.toolTip1.SetToolTip(this.buttonBrowseBinZip, "Select hsas generated archive or binary file");
            this.toolTip3.SetToolTip(this.textBoxSelectBinZipFiles, "Select hsas generated archive or binary file");                      
        }

        /// <summary>
        /// When the new product disables the tool that is checked, the selection moves to SCLI so
        /// the checked tool is always an enabled one; switching from Pegasus with hsata checked to
        /// Optimus disables hsata and checks SCLI.
        /// </summary>
        private void comboBoxProductName_SelectionChangeCommitted(object sender, EventArgs e)
        {
            productName = comboBoxProductName.Text;

            if(productName != null)
            {
                GaldaBexRadioButton.Enabled = true;
                SCLIRadioButton.Enabled = true;

                buttonBrowseBinZip.Enabled = true;

                // hsas is offered only for Optimus and Odyssey, and hsata only for Pegasus,
                // CloudSpeed1K and Orion. SCLI and GaldaBex are enabled for every product.
                if((productName == ObsaTec.CustomClasses.ProductNames.Optimus) || (productName == ObsaTec.CustomClasses.ProductNames.Odyssey))
                {
                    hsasRadioButton.Enabled = true;
                }
                else
                {
                    hsasRadioButton.Enabled = false;
                }

                if ((productName == ObsaTec.CustomClasses.ProductNames.Pegasus) || (productName == ObsaTec.CustomClasses.ProductNames.CloudSpeed1K) || (productName == ObsaTec.CustomClasses.ProductNames.Orion))
                {
                    hsataRadioButton.Enabled = true;
                }
                else
                {
                    hsataRadioButton.Enabled = false;
                }

                // A Voyager match appears in neither enable list above, so hsas and hsata are both
                // disabled for it, and either one being checked falls back to SCLI.
                if (productName == ObsaTec.CustomClasses.ProductNames.Voyager)
                {                    
                    if (hsataRadioButton.Checked || hsasRadioButton.Checked)
                    {
                        SCLIRadioButton.Checked = true;
                    }
                }
                else if ((productName == ObsaTec.CustomClasses.ProductNames.Optimus) || (productName == ObsaTec.CustomClasses.ProductNames.Odyssey ))
                {
                    if (hsataRadioButton.Checked)
                    {
                        SCLIRadioButton.Checked = true;
                    }
                }
                else if ((productName == ObsaTec.CustomClasses.ProductNames.Pegasus) || (productName == ObsaTec.CustomClasses.ProductNames.CloudSpeed1K) || (productName == ObsaTec.CustomClasses.ProductNames.Orion))
                {
                    if (hsasRadioButton.Checked)
                    {
                        SCLIRadioButton.Checked = true;
                    }
                }

                // Needed on the first commit because the default SCLI check on load happened
                // before the CheckedChanged handlers were attached.
                changeSelectBinZipFilesToolTip();
            }
        }
    }
}
