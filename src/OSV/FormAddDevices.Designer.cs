namespace ObsaTec.OSV
{
    partial class FormAddDevices
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddDevices));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.clmnSelection = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.clmnSN = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnPartNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnFWVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnFWPackageId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnTestConfiguration = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clmnMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clmnLatestFirmware = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnPickFWBtn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.linkSelectAll = new System.Windows.Forms.LinkLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmnSelection,
            this.clmnSN,
            this.clmnPartNumber,
            this.clmnSize,
            this.clmnFWVersion,
            this.clmnFWPackageId,
            this.clmnTestConfiguration,
            this.clmnMode,
            this.clmnLatestFirmware,
            this.clmnPickFWBtn});
            this.dataGridView1.Location = new System.Drawing.Point(15, 19);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(843, 197);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit);
            this.dataGridView1.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellClick);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView1_CurrentCellDirtyStateChanged);
            // 
            // clmnSelection
            // 
            this.clmnSelection.FillWeight = 25.43702F;
            this.clmnSelection.HeaderText = "*";
            this.clmnSelection.Name = "clmnSelection";
            // 
            // clmnSN
            // 
            this.clmnSN.FillWeight = 101.7481F;
            this.clmnSN.HeaderText = "Serial Number";
            this.clmnSN.Name = "clmnSN";
            this.clmnSN.ReadOnly = true;
            // 
            // clmnPartNumber
            // 
            this.clmnPartNumber.FillWeight = 101.7481F;
            this.clmnPartNumber.HeaderText = "Part Number";
            this.clmnPartNumber.Name = "clmnPartNumber";
            this.clmnPartNumber.ReadOnly = true;
            // 
            // clmnSize
            // 
            this.clmnSize.FillWeight = 30.52442F;
            this.clmnSize.HeaderText = "Size";
            this.clmnSize.Name = "clmnSize";
            this.clmnSize.ReadOnly = true;
            // 
            // clmnFWVersion
            // 
            this.clmnFWVersion.FillWeight = 101.7481F;
            this.clmnFWVersion.HeaderText = "Firmware";
            this.clmnFWVersion.Name = "clmnFWVersion";
            this.clmnFWVersion.ReadOnly = true;
            // 
            // clmnFWPackageId
            // 
            this.clmnFWPackageId.FillWeight = 101.7481F;
            this.clmnFWPackageId.HeaderText = "FDFs";
            this.clmnFWPackageId.Name = "clmnFWPackageId";
            this.clmnFWPackageId.ReadOnly = true;
            // 
            // clmnTestConfiguration
            // 
            this.clmnTestConfiguration.FillWeight = 122.0977F;
            this.clmnTestConfiguration.HeaderText = "Test Configuration";
            this.clmnTestConfiguration.Name = "clmnTestConfiguration";
            this.clmnTestConfiguration.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clmnTestConfiguration.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // clmnMode
            // 
            this.clmnMode.FillWeight = 81.39846F;
            this.clmnMode.HeaderText = "Test Mode";
            this.clmnMode.Name = "clmnMode";
            this.clmnMode.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clmnMode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // clmnLatestFirmware
            // 
            this.clmnLatestFirmware.FillWeight = 101.7481F;
            this.clmnLatestFirmware.HeaderText = "Latest Firmware";
            this.clmnLatestFirmware.Name = "clmnLatestFirmware";
            this.clmnLatestFirmware.ReadOnly = true;
            // 
            // clmnPickFWBtn
            // 
            this.clmnPickFWBtn.FillWeight = 25F;
            this.clmnPickFWBtn.HeaderText = "";
            this.clmnPickFWBtn.Name = "clmnPickFWBtn";
            this.clmnPickFWBtn.ToolTipText = "Click here to select a firmware";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(723, 249);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(804, 249);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.dataGridView1);
            this.groupBox1.Location = new System.Drawing.Point(6, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(872, 222);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Devices";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // linkSelectAll
            // 
            this.linkSelectAll.AutoSize = true;
            this.linkSelectAll.Location = new System.Drawing.Point(823, 5);
            this.linkSelectAll.Name = "linkSelectAll";
            this.linkSelectAll.Size = new System.Drawing.Size(51, 13);
            this.linkSelectAll.TabIndex = 4;
            this.linkSelectAll.TabStop = true;
            this.linkSelectAll.Text = "Select All";
            this.toolTip1.SetToolTip(this.linkSelectAll, "Prompts for common configuration & selects all drives with given configuration");
            this.linkSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSelectAll_LinkClicked);
            // 
            // FormAddDevices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(883, 276);
            this.Controls.Add(this.linkSelectAll);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAddDevices";
            this.Text = "Add Devices";
            this.Load += new System.EventHandler(this.AddDevices_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn clmnSelection;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnSN;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnPartNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnFWVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnFWPackageId;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmnTestConfiguration;
        private System.Windows.Forms.DataGridViewComboBoxColumn clmnMode;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnLatestFirmware;
        private System.Windows.Forms.DataGridViewLinkColumn clmnPickFWBtn;
        private System.Windows.Forms.LinkLabel linkSelectAll;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
