namespace ObsaTec.CommandDialogs
{
	partial class FormModeSense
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
			this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
			this.groupBoxSelectPage = new System.Windows.Forms.GroupBox();
			this.textBoxCustPage = new System.Windows.Forms.TextBox();
			this.comboBoxPages = new System.Windows.Forms.ComboBox();
			this.labelPage = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxParameters = new System.Windows.Forms.GroupBox();
			this.labelValueType = new System.Windows.Forms.Label();
			this.comboBoxValueType = new System.Windows.Forms.ComboBox();
			this.checkBoxDbd = new System.Windows.Forms.CheckBox();
			this.checkBoxLlbaa = new System.Windows.Forms.CheckBox();
			this.gradientPanel1.SuspendLayout();
			this.groupBoxSelectPage.SuspendLayout();
			this.groupBoxParameters.SuspendLayout();
			this.SuspendLayout();
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.Controls.Add(this.groupBoxSelectPage);
			this.gradientPanel1.Controls.Add(this.buttonCancel);
			this.gradientPanel1.Controls.Add(this.buttonOk);
			this.gradientPanel1.Controls.Add(this.groupBoxParameters);
			this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(364, 241);
			this.gradientPanel1.TabIndex = 3;
			// 
			// groupBoxSelectPage
			// 
			this.groupBoxSelectPage.Controls.Add(this.textBoxCustPage);
			this.groupBoxSelectPage.Controls.Add(this.comboBoxPages);
			this.groupBoxSelectPage.Controls.Add(this.labelPage);
			this.groupBoxSelectPage.Location = new System.Drawing.Point(12, 120);
			this.groupBoxSelectPage.Name = "groupBoxSelectPage";
			this.groupBoxSelectPage.Size = new System.Drawing.Size(340, 78);
			this.groupBoxSelectPage.TabIndex = 6;
			this.groupBoxSelectPage.TabStop = false;
			this.groupBoxSelectPage.Text = "Select Page";
			// 
			// textBoxCustPage
			// 
			this.textBoxCustPage.Location = new System.Drawing.Point(54, 50);
			this.textBoxCustPage.Name = "textBoxCustPage";
			this.textBoxCustPage.Size = new System.Drawing.Size(134, 20);
			this.textBoxCustPage.TabIndex = 11;
			// 
			// comboBoxPages
			// 
			this.comboBoxPages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPages.FormattingEnabled = true;
			this.comboBoxPages.Location = new System.Drawing.Point(54, 24);
			this.comboBoxPages.Name = "comboBoxPages";
			this.comboBoxPages.Size = new System.Drawing.Size(270, 21);
			this.comboBoxPages.TabIndex = 10;
			this.comboBoxPages.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPages_SelectionChangeCommitted);
			// 
			// labelPage
			// 
			this.labelPage.AutoSize = true;
			this.labelPage.Location = new System.Drawing.Point(16, 27);
			this.labelPage.Name = "labelPage";
			this.labelPage.Size = new System.Drawing.Size(32, 13);
			this.labelPage.TabIndex = 4;
			this.labelPage.Text = "Page";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.Location = new System.Drawing.Point(277, 208);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.Location = new System.Drawing.Point(196, 208);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 4;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// groupBoxParameters
			// 
			this.groupBoxParameters.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxParameters.Controls.Add(this.labelValueType);
			this.groupBoxParameters.Controls.Add(this.comboBoxValueType);
			this.groupBoxParameters.Controls.Add(this.checkBoxDbd);
			this.groupBoxParameters.Controls.Add(this.checkBoxLlbaa);
			this.groupBoxParameters.Location = new System.Drawing.Point(12, 12);
			this.groupBoxParameters.Name = "groupBoxParameters";
			this.groupBoxParameters.Size = new System.Drawing.Size(340, 102);
			this.groupBoxParameters.TabIndex = 3;
			this.groupBoxParameters.TabStop = false;
			this.groupBoxParameters.Text = "Parameters";
			// 
			// labelValueType
			// 
			this.labelValueType.AutoSize = true;
			this.labelValueType.Location = new System.Drawing.Point(51, 25);
			this.labelValueType.Name = "labelValueType";
			this.labelValueType.Size = new System.Drawing.Size(68, 13);
			this.labelValueType.TabIndex = 3;
			this.labelValueType.Text = "Page Control";
			// 
			// comboBoxValueType
			// 
			this.comboBoxValueType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxValueType.FormattingEnabled = true;
			this.comboBoxValueType.Location = new System.Drawing.Point(125, 22);
			this.comboBoxValueType.Name = "comboBoxValueType";
			this.comboBoxValueType.Size = new System.Drawing.Size(134, 21);
			this.comboBoxValueType.TabIndex = 2;
			this.comboBoxValueType.SelectedIndexChanged += new System.EventHandler(this.comboBoxValueType_SelectionChangeCommitted);
			// 
			// checkBoxDbd
			// 
			this.checkBoxDbd.AutoSize = true;
			this.checkBoxDbd.Location = new System.Drawing.Point(19, 60);
			this.checkBoxDbd.Name = "checkBoxDbd";
			this.checkBoxDbd.Size = new System.Drawing.Size(142, 17);
			this.checkBoxDbd.TabIndex = 1;
			this.checkBoxDbd.Text = "Disable Block Descriptor";
			this.checkBoxDbd.UseVisualStyleBackColor = true;
			// 
			// checkBoxLlbaa
			// 
			this.checkBoxLlbaa.AutoSize = true;
			this.checkBoxLlbaa.Location = new System.Drawing.Point(211, 60);
			this.checkBoxLlbaa.Name = "checkBoxLlbaa";
			this.checkBoxLlbaa.Size = new System.Drawing.Size(113, 17);
			this.checkBoxLlbaa.TabIndex = 0;
			this.checkBoxLlbaa.Text = "Long LBA Allowed";
			this.checkBoxLlbaa.UseVisualStyleBackColor = true;
			// 
			// FormModeSense
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(364, 241);
			this.Controls.Add(this.gradientPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormModeSense";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Mode Sense";
			this.Load += new System.EventHandler(this.FormModeSense_Load);
			this.gradientPanel1.ResumeLayout(false);
			this.groupBoxSelectPage.ResumeLayout(false);
			this.groupBoxSelectPage.PerformLayout();
			this.groupBoxParameters.ResumeLayout(false);
			this.groupBoxParameters.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private ObsaTec.CustomControls.GradientPanel gradientPanel1;
		private System.Windows.Forms.GroupBox groupBoxParameters;
		private System.Windows.Forms.Label labelValueType;
		private System.Windows.Forms.ComboBox comboBoxValueType;
		private System.Windows.Forms.CheckBox checkBoxDbd;
		private System.Windows.Forms.CheckBox checkBoxLlbaa;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.GroupBox groupBoxSelectPage;
		private System.Windows.Forms.TextBox textBoxCustPage;
		private System.Windows.Forms.ComboBox comboBoxPages;
		private System.Windows.Forms.Label labelPage;

	}
}
