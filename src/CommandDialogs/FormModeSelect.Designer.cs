namespace ObsaTec.CommandDialogs
{
    partial class FormModeSelect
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle alternatingRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.groupBoxEdit = new System.Windows.Forms.GroupBox();
            this.labelError = new System.Windows.Forms.Label();
            this.dataGridViewParameters = new System.Windows.Forms.DataGridView();
            this.checkBoxSavePages = new System.Windows.Forms.CheckBox();
            this.checkBoxPageFormat = new System.Windows.Forms.CheckBox();
            this.groupBoxSelectPage = new System.Windows.Forms.GroupBox();
            this.comboBoxPages = new System.Windows.Forms.ComboBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.gradientPanel1.SuspendLayout();
            this.groupBoxEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParameters)).BeginInit();
            this.groupBoxSelectPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.groupBoxEdit);
            this.gradientPanel1.Controls.Add(this.groupBoxSelectPage);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(435, 454);
            this.gradientPanel1.TabIndex = 0;
            // 
            // groupBoxEdit
            // 
            this.groupBoxEdit.Controls.Add(this.labelError);
            this.groupBoxEdit.Controls.Add(this.dataGridViewParameters);
            this.groupBoxEdit.Controls.Add(this.checkBoxSavePages);
            this.groupBoxEdit.Controls.Add(this.checkBoxPageFormat);
            this.groupBoxEdit.Location = new System.Drawing.Point(12, 82);
            this.groupBoxEdit.Name = "groupBoxEdit";
            this.groupBoxEdit.Size = new System.Drawing.Size(411, 331);
            this.groupBoxEdit.TabIndex = 11;
            this.groupBoxEdit.TabStop = false;
            this.groupBoxEdit.Text = "Edit Parameters";
            // 
            // labelError
            // 
            this.labelError.AutoSize = true;
            this.labelError.Location = new System.Drawing.Point(129, 159);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(153, 13);
            this.labelError.TabIndex = 4;
            this.labelError.Text = "Error loading mode parameters!";
            // 
            // dataGridViewParameters
            // 
            this.dataGridViewParameters.AllowUserToAddRows = false;
            this.dataGridViewParameters.AllowUserToDeleteRows = false;
            this.dataGridViewParameters.AllowUserToResizeRows = false;
            alternatingRowStyle.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dataGridViewParameters.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            this.dataGridViewParameters.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewParameters.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewParameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewParameters.Location = new System.Drawing.Point(6, 19);
            this.dataGridViewParameters.MultiSelect = false;
            this.dataGridViewParameters.Name = "dataGridViewParameters";
            this.dataGridViewParameters.RowHeadersVisible = false;
            this.dataGridViewParameters.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewParameters.Size = new System.Drawing.Size(399, 273);
            this.dataGridViewParameters.TabIndex = 3;
            this.dataGridViewParameters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewParameters_CellValueChanged);
            // 
            // checkBoxSavePages
            // 
            this.checkBoxSavePages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxSavePages.AutoSize = true;
            this.checkBoxSavePages.Location = new System.Drawing.Point(282, 308);
            this.checkBoxSavePages.Name = "checkBoxSavePages";
            this.checkBoxSavePages.Size = new System.Drawing.Size(123, 17);
            this.checkBoxSavePages.TabIndex = 2;
            this.checkBoxSavePages.Text = "Save Pages to NVM";
            this.checkBoxSavePages.UseVisualStyleBackColor = true;
            // 
            // checkBoxPageFormat
            // 
            this.checkBoxPageFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxPageFormat.AutoSize = true;
            this.checkBoxPageFormat.Location = new System.Drawing.Point(6, 308);
            this.checkBoxPageFormat.Name = "checkBoxPageFormat";
            this.checkBoxPageFormat.Size = new System.Drawing.Size(182, 17);
            this.checkBoxPageFormat.TabIndex = 1;
            this.checkBoxPageFormat.Text = "SCSI Standard Parameter Format";
            this.checkBoxPageFormat.UseVisualStyleBackColor = true;
            // 
            // groupBoxSelectPage
            // 
            this.groupBoxSelectPage.Controls.Add(this.comboBoxPages);
            this.groupBoxSelectPage.Location = new System.Drawing.Point(12, 12);
            this.groupBoxSelectPage.Name = "groupBoxSelectPage";
            this.groupBoxSelectPage.Size = new System.Drawing.Size(411, 64);
            this.groupBoxSelectPage.TabIndex = 10;
            this.groupBoxSelectPage.TabStop = false;
            this.groupBoxSelectPage.Text = "Select Page";
            // 
            // comboBoxPages
            // 
            this.comboBoxPages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPages.FormattingEnabled = true;
            this.comboBoxPages.Location = new System.Drawing.Point(70, 24);
            this.comboBoxPages.Name = "comboBoxPages";
            this.comboBoxPages.Size = new System.Drawing.Size(270, 21);
            this.comboBoxPages.TabIndex = 10;
            this.comboBoxPages.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPages_SelectionChangeCommitted);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(348, 419);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(267, 419);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 8;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // FormModeSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(435, 454);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormModeSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Mode Select";
            this.Load += new System.EventHandler(this.FormModeSelect_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.groupBoxEdit.ResumeLayout(false);
            this.groupBoxEdit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParameters)).EndInit();
            this.groupBoxSelectPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.GroupBox groupBoxSelectPage;
        private System.Windows.Forms.ComboBox comboBoxPages;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.GroupBox groupBoxEdit;
        private System.Windows.Forms.CheckBox checkBoxSavePages;
        private System.Windows.Forms.CheckBox checkBoxPageFormat;
        private System.Windows.Forms.DataGridView dataGridViewParameters;
        private System.Windows.Forms.Label labelError;
    }
}
