namespace ObsaTec.CommandDialogs
{
    partial class FormSmartWriteLog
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.groupBoxSelectFile = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.comboBoxSMARTLogDataSelect = new System.Windows.Forms.ComboBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.comboBoxLogAddress = new System.Windows.Forms.ComboBox();
            this.textBoxBlocks = new System.Windows.Forms.TextBox();
            this.labelBlocks = new System.Windows.Forms.Label();
            this.labelLogAddress = new System.Windows.Forms.Label();
            this.gradientPanel1.SuspendLayout();
            this.groupBoxSelectFile.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(307, 169);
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
            this.buttonCancel.Location = new System.Drawing.Point(388, 169);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.groupBoxSelectFile);
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Controls.Add(this.groupBoxOptions);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(474, 206);
            this.gradientPanel1.TabIndex = 0;
            // 
            // groupBoxSelectFile
            // 
            this.groupBoxSelectFile.Controls.Add(this.buttonBrowse);
            this.groupBoxSelectFile.Controls.Add(this.comboBoxSMARTLogDataSelect);
            this.groupBoxSelectFile.Location = new System.Drawing.Point(12, 104);
            this.groupBoxSelectFile.Name = "groupBoxSelectFile";
            this.groupBoxSelectFile.Size = new System.Drawing.Size(451, 59);
            this.groupBoxSelectFile.TabIndex = 17;
            this.groupBoxSelectFile.TabStop = false;
            this.groupBoxSelectFile.Text = "Select Binary SMART Log File to Load...";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(356, 19);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 6;
            this.buttonBrowse.Text = "Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // comboBoxSMARTLogDataSelect
            // 
            this.comboBoxSMARTLogDataSelect.FormattingEnabled = true;
            this.comboBoxSMARTLogDataSelect.Location = new System.Drawing.Point(18, 21);
            this.comboBoxSMARTLogDataSelect.Name = "comboBoxSMARTLogDataSelect";
            this.comboBoxSMARTLogDataSelect.Size = new System.Drawing.Size(332, 21);
            this.comboBoxSMARTLogDataSelect.TabIndex = 5;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.comboBoxLogAddress);
            this.groupBoxOptions.Controls.Add(this.textBoxBlocks);
            this.groupBoxOptions.Controls.Add(this.labelBlocks);
            this.groupBoxOptions.Controls.Add(this.labelLogAddress);
            this.groupBoxOptions.Location = new System.Drawing.Point(12, 12);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(451, 86);
            this.groupBoxOptions.TabIndex = 2;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Options";
            // 
            // comboBoxLogAddress
            // 
            this.comboBoxLogAddress.FormattingEnabled = true;
            this.comboBoxLogAddress.Location = new System.Drawing.Point(87, 19);
            this.comboBoxLogAddress.Name = "comboBoxLogAddress";
            this.comboBoxLogAddress.Size = new System.Drawing.Size(263, 21);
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
            // FormSmartWriteLog
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(474, 206);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSmartWriteLog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SMART Write Log";
            this.Load += new System.EventHandler(this.FormSmartWriteLog_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.groupBoxSelectFile.ResumeLayout(false);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.TextBox textBoxBlocks;
        private System.Windows.Forms.Label labelBlocks;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBoxLogAddress;
        private System.Windows.Forms.Label labelLogAddress;
        private System.Windows.Forms.GroupBox groupBoxSelectFile;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.ComboBox comboBoxSMARTLogDataSelect;
    }
}
