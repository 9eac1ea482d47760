namespace ObsaTec.BinaryDecode.UI
{
    partial class FormBinaryDecoder
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip3 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip4 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip5 = new System.Windows.Forms.ToolTip(this.components);
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxSelectFile = new System.Windows.Forms.GroupBox();
            this.comboBoxProductName = new System.Windows.Forms.ComboBox();
            this.labelProductName = new System.Windows.Forms.Label();
            this.lblSelectSourceTool = new System.Windows.Forms.Label();
            this.hsataRadioButton = new System.Windows.Forms.RadioButton();
            this.hsasRadioButton = new System.Windows.Forms.RadioButton();
            this.SCLIRadioButton = new System.Windows.Forms.RadioButton();
            this.GaldaBexRadioButton = new System.Windows.Forms.RadioButton();
            this.textBoxSelectBinZipFiles = new System.Windows.Forms.TextBox();
            this.textBoxFirmwarePackagePath = new System.Windows.Forms.TextBox();
            this.lblHelperFiles = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnBrowseFirmwarePackage = new System.Windows.Forms.Button();
            this.buttonBrowseBinZip = new System.Windows.Forms.Button();
            this.gradientPanel1.SuspendLayout();
            this.groupBoxSelectFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Controls.Add(this.groupBoxSelectFile);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.EnableMouseEvents = false;
            this.gradientPanel1.EndColor = System.Drawing.Color.Gray;
            this.gradientPanel1.IsSelected = false;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(477, 177);
            this.gradientPanel1.StartColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(313, 147);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = "Decode";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(394, 147);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxSelectFile
            // 
            this.groupBoxSelectFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSelectFile.Controls.Add(this.comboBoxProductName);
            this.groupBoxSelectFile.Controls.Add(this.labelProductName);
            this.groupBoxSelectFile.Controls.Add(this.lblSelectSourceTool);
            this.groupBoxSelectFile.Controls.Add(this.hsataRadioButton);
            this.groupBoxSelectFile.Controls.Add(this.hsasRadioButton);
            this.groupBoxSelectFile.Controls.Add(this.SCLIRadioButton);
            this.groupBoxSelectFile.Controls.Add(this.GaldaBexRadioButton);
            this.groupBoxSelectFile.Controls.Add(this.textBoxSelectBinZipFiles);
            this.groupBoxSelectFile.Controls.Add(this.textBoxFirmwarePackagePath);
            this.groupBoxSelectFile.Controls.Add(this.lblHelperFiles);
            this.groupBoxSelectFile.Controls.Add(this.label1);
            this.groupBoxSelectFile.Controls.Add(this.btnBrowseFirmwarePackage);
            this.groupBoxSelectFile.Controls.Add(this.buttonBrowseBinZip);
            this.groupBoxSelectFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBoxSelectFile.Location = new System.Drawing.Point(12, 8);
            this.groupBoxSelectFile.Name = "groupBoxSelectFile";
            this.groupBoxSelectFile.Size = new System.Drawing.Size(456, 133);
            this.groupBoxSelectFile.TabIndex = 13;
            this.groupBoxSelectFile.TabStop = false;
            // 
            // comboBoxProductName
            // 
            this.comboBoxProductName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProductName.FormattingEnabled = true;
            this.comboBoxProductName.Items.AddRange(new object[] {
            "Pegasus",
            "Optimus",
            "CloudSpeed",
            "Odyssey",
            "Voyager",
            "Orion"});
            this.comboBoxProductName.Location = new System.Drawing.Point(117, 13);
            this.comboBoxProductName.Name = "comboBoxProductName";
            this.comboBoxProductName.Size = new System.Drawing.Size(247, 21);
            this.comboBoxProductName.TabIndex = 14;
            this.comboBoxProductName.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProductName_SelectionChangeCommitted);
            // 
            // labelProductName
            // 
            this.labelProductName.AutoSize = true;
            this.labelProductName.Location = new System.Drawing.Point(6, 16);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new System.Drawing.Size(108, 13);
            this.labelProductName.TabIndex = 14;
            this.labelProductName.Text = "Select Product Name";
            // 
            // lblSelectSourceTool
            // 
            this.lblSelectSourceTool.AutoSize = true;
            this.lblSelectSourceTool.Location = new System.Drawing.Point(6, 46);
            this.lblSelectSourceTool.Name = "lblSelectSourceTool";
            this.lblSelectSourceTool.Size = new System.Drawing.Size(98, 13);
            this.lblSelectSourceTool.TabIndex = 14;
            this.lblSelectSourceTool.Text = "Select Source Tool";
            // 
            // hsataRadioButton
            // 
            this.hsataRadioButton.AutoSize = true;
            this.hsataRadioButton.Enabled = false;
            this.hsataRadioButton.Location = new System.Drawing.Point(313, 44);
            this.hsataRadioButton.Name = "hsataRadioButton";
            this.hsataRadioButton.Size = new System.Drawing.Size(51, 17);
            this.hsataRadioButton.TabIndex = 15;
            this.hsataRadioButton.TabStop = true;
            this.hsataRadioButton.Text = "hsata";
            this.hsataRadioButton.UseVisualStyleBackColor = true;
            // 
            // hsasRadioButton
            // 
            this.hsasRadioButton.AutoSize = true;
            this.hsasRadioButton.Enabled = false;
            this.hsasRadioButton.Location = new System.Drawing.Point(267, 44);
            this.hsasRadioButton.Name = "hsasRadioButton";
            this.hsasRadioButton.Size = new System.Drawing.Size(47, 17);
            this.hsasRadioButton.TabIndex = 14;
            this.hsasRadioButton.TabStop = true;
            this.hsasRadioButton.Text = "hsas";
            this.hsasRadioButton.UseVisualStyleBackColor = true;
            // 
            // SCLIRadioButton
            // 
            this.SCLIRadioButton.AutoSize = true;
            this.SCLIRadioButton.Enabled = false;
            this.SCLIRadioButton.Location = new System.Drawing.Point(217, 44);
            this.SCLIRadioButton.Name = "SCLIRadioButton";
            this.SCLIRadioButton.Size = new System.Drawing.Size(48, 17);
            this.SCLIRadioButton.TabIndex = 13;
            this.SCLIRadioButton.TabStop = true;
            this.SCLIRadioButton.Text = "SCLI";
            this.SCLIRadioButton.UseVisualStyleBackColor = true;
            // 
            // GaldaBexRadioButton
            // 
            this.GaldaBexRadioButton.AutoSize = true;
            this.GaldaBexRadioButton.Enabled = false;
            this.GaldaBexRadioButton.Location = new System.Drawing.Point(117, 44);
            this.GaldaBexRadioButton.Name = "GaldaBexRadioButton";
            this.GaldaBexRadioButton.Size = new System.Drawing.Size(94, 17);
            this.GaldaBexRadioButton.TabIndex = 12;
            this.GaldaBexRadioButton.TabStop = true;
            this.GaldaBexRadioButton.Text = "GaldaBex";
            this.GaldaBexRadioButton.UseVisualStyleBackColor = true;
            // 
            // textBoxSelectBinZipFiles
            // 
            this.textBoxSelectBinZipFiles.Location = new System.Drawing.Point(117, 74);
            this.textBoxSelectBinZipFiles.Name = "textBoxSelectBinZipFiles";
            this.textBoxSelectBinZipFiles.ReadOnly = true;
            this.textBoxSelectBinZipFiles.Size = new System.Drawing.Size(247, 20);
            this.textBoxSelectBinZipFiles.TabIndex = 2;
            this.textBoxSelectBinZipFiles.TextChanged += new System.EventHandler(this.textBoxSelectBinZipFiles_TextChanged);
            // 
            // textBoxFirmwarePackagePath
            // 
            this.textBoxFirmwarePackagePath.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxFirmwarePackagePath.Location = new System.Drawing.Point(117, 100);
            this.textBoxFirmwarePackagePath.Name = "textBoxFirmwarePackagePath";
            this.textBoxFirmwarePackagePath.ReadOnly = true;
            this.textBoxFirmwarePackagePath.Size = new System.Drawing.Size(246, 20);
            this.textBoxFirmwarePackagePath.TabIndex = 4;
            this.toolTip4.SetToolTip(this.textBoxFirmwarePackagePath, "Select firmware package containing scsi.xml, sata.xml, scsihandler.xml, scsisensecodes.xml, dump_event_log.exe");
            // 
            // lblHelperFiles
            // 
            this.lblHelperFiles.AutoSize = true;
            this.lblHelperFiles.Location = new System.Drawing.Point(6, 101);
            this.lblHelperFiles.Name = "lblHelperFiles";
            this.lblHelperFiles.Size = new System.Drawing.Size(95, 13);
            this.lblHelperFiles.TabIndex = 11;
            this.lblHelperFiles.Text = "Firmware Package";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Select File";
            // 
            // btnBrowseFirmwarePackage
            // 
            this.btnBrowseFirmwarePackage.Enabled = false;
            this.btnBrowseFirmwarePackage.Location = new System.Drawing.Point(375, 100);
            this.btnBrowseFirmwarePackage.Name = "btnBrowseFirmwarePackage";
            this.btnBrowseFirmwarePackage.Size = new System.Drawing.Size(75, 23);
            this.btnBrowseFirmwarePackage.TabIndex = 5;
            this.btnBrowseFirmwarePackage.Text = "Browse";
            this.toolTip2.SetToolTip(this.btnBrowseFirmwarePackage, "Select firmware package containing scsi.xml, sata.xml, scsihandler.xml, scsisensecodes.xml, dump_event_log.exe");
            this.btnBrowseFirmwarePackage.UseVisualStyleBackColor = true;
            this.btnBrowseFirmwarePackage.Click += new System.EventHandler(this.btnBrowseFirmwarePackge_Click);
            // 
            // buttonBrowseBinZip
            // 
            this.buttonBrowseBinZip.Enabled = false;
            this.buttonBrowseBinZip.Location = new System.Drawing.Point(375, 74);
            this.buttonBrowseBinZip.Name = "buttonBrowseBinZip";
            this.buttonBrowseBinZip.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowseBinZip.TabIndex = 3;
            this.buttonBrowseBinZip.Text = "Browse";
            this.buttonBrowseBinZip.UseVisualStyleBackColor = true;
            this.buttonBrowseBinZip.Click += new System.EventHandler(this.buttonBrowseBinZip_Click);
            // 
            // FormBinaryDecoder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(477, 177);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBinaryDecoder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Decode binary data file...";
            this.Load += new System.EventHandler(this.FormBinaryDecoder_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.groupBoxSelectFile.ResumeLayout(false);
            this.groupBoxSelectFile.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxSelectFile;
        private System.Windows.Forms.Button buttonBrowseBinZip;
        private System.Windows.Forms.Label lblHelperFiles;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnBrowseFirmwarePackage;
        private System.Windows.Forms.TextBox textBoxFirmwarePackagePath;
        private System.Windows.Forms.TextBox textBoxSelectBinZipFiles;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton hsasRadioButton;
        private System.Windows.Forms.RadioButton SCLIRadioButton;
        private System.Windows.Forms.RadioButton GaldaBexRadioButton;
        private System.Windows.Forms.RadioButton hsataRadioButton;
        private System.Windows.Forms.Label lblSelectSourceTool;
        private System.Windows.Forms.ToolTip toolTip3;
        private System.Windows.Forms.ToolTip toolTip4;
        private System.Windows.Forms.ToolTip toolTip5;
        private System.Windows.Forms.ComboBox comboBoxProductName;
        private System.Windows.Forms.Label labelProductName;
    }
}
