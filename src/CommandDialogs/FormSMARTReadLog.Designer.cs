namespace ObsaTec.CommandDialogs
{
    partial class FormSmartReadLog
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
            // FormSmartReadLog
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
            this.Name = "FormSmartReadLog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SMART Read Log";
            this.Load += new System.EventHandler(this.FormSmartReadLog_Load);
            this.gradientPanel1.ResumeLayout(false);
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

    }
}
