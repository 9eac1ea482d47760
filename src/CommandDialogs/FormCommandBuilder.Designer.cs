namespace ObsaTec.CommandDialogs
{
    partial class FormCommandBuilder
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
            this.groupBoxCmdDetails = new System.Windows.Forms.GroupBox();
            this.labelledTextBoxDataInLength = new ObsaTec.CustomControls.LabelledTextBox();
            this.textBoxPayload = new System.Windows.Forms.TextBox();
            this.buttonPayload = new System.Windows.Forms.Button();
            this.panelDetails = new System.Windows.Forms.Panel();
            this.flowLayoutPanelDetails = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBoxSelectFormat = new System.Windows.Forms.GroupBox();
            this.labelDataDirection = new System.Windows.Forms.Label();
            this.labelCmdFormat = new System.Windows.Forms.Label();
            this.labelCmdSets = new System.Windows.Forms.Label();
            this.listBoxDataDirection = new System.Windows.Forms.ListBox();
            this.listBoxCommandFormat = new System.Windows.Forms.ListBox();
            this.listBoxCmdSets = new System.Windows.Forms.ListBox();
            this.gradientPanel1.SuspendLayout();
            this.groupBoxCmdDetails.SuspendLayout();
            this.panelDetails.SuspendLayout();
            this.groupBoxSelectFormat.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(558, 279);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 12;
            this.buttonOk.Text = "Run";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(639, 279);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.groupBoxCmdDetails);
            this.gradientPanel1.Controls.Add(this.groupBoxSelectFormat);
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(724, 311);
            this.gradientPanel1.TabIndex = 1;
            // 
            // groupBoxCmdDetails
            // 
            this.groupBoxCmdDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCmdDetails.Controls.Add(this.labelledTextBoxDataInLength);
            this.groupBoxCmdDetails.Controls.Add(this.textBoxPayload);
            this.groupBoxCmdDetails.Controls.Add(this.buttonPayload);
            this.groupBoxCmdDetails.Controls.Add(this.panelDetails);
            this.groupBoxCmdDetails.Location = new System.Drawing.Point(12, 143);
            this.groupBoxCmdDetails.Name = "groupBoxCmdDetails";
            this.groupBoxCmdDetails.Size = new System.Drawing.Size(702, 127);
            this.groupBoxCmdDetails.TabIndex = 14;
            this.groupBoxCmdDetails.TabStop = false;
            this.groupBoxCmdDetails.Text = "Command Details";
            // 
            // labelledTextBoxDataInLength
            // 
            this.labelledTextBoxDataInLength.LabelText = "Data In Length (bytes)";
            this.labelledTextBoxDataInLength.Location = new System.Drawing.Point(596, 26);
            this.labelledTextBoxDataInLength.Name = "labelledTextBoxDataInLength";
            this.labelledTextBoxDataInLength.Size = new System.Drawing.Size(100, 20);
            this.labelledTextBoxDataInLength.TabIndex = 3;
            this.labelledTextBoxDataInLength.TextChanged += new System.EventHandler(this.labelledTextBoxDataInLength_TextChanged);
            // 
            // textBoxPayload
            // 
            this.textBoxPayload.Location = new System.Drawing.Point(6, 25);
            this.textBoxPayload.Name = "textBoxPayload";
            this.textBoxPayload.Size = new System.Drawing.Size(340, 20);
            this.textBoxPayload.TabIndex = 2;
            // 
            // buttonPayload
            // 
            this.buttonPayload.Location = new System.Drawing.Point(352, 23);
            this.buttonPayload.Name = "buttonPayload";
            this.buttonPayload.Size = new System.Drawing.Size(105, 23);
            this.buttonPayload.TabIndex = 1;
            this.buttonPayload.Text = "Attach Data Out";
            this.buttonPayload.UseVisualStyleBackColor = true;
            this.buttonPayload.Click += new System.EventHandler(this.buttonPayload_Click);
            // 
            // panelDetails
            // 
            this.panelDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelDetails.BackColor = System.Drawing.Color.Silver;
            this.panelDetails.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelDetails.Controls.Add(this.flowLayoutPanelDetails);
            this.panelDetails.Location = new System.Drawing.Point(6, 61);
            this.panelDetails.Name = "panelDetails";
            this.panelDetails.Size = new System.Drawing.Size(690, 53);
            this.panelDetails.TabIndex = 0;
            // 
            // flowLayoutPanelDetails
            // 
            this.flowLayoutPanelDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelDetails.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelDetails.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanelDetails.Name = "flowLayoutPanelDetails";
            this.flowLayoutPanelDetails.Size = new System.Drawing.Size(686, 49);
            this.flowLayoutPanelDetails.TabIndex = 0;
            // 
            // groupBoxSelectFormat
            // 
            this.groupBoxSelectFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSelectFormat.Controls.Add(this.labelDataDirection);
            this.groupBoxSelectFormat.Controls.Add(this.labelCmdFormat);
            this.groupBoxSelectFormat.Controls.Add(this.labelCmdSets);
            this.groupBoxSelectFormat.Controls.Add(this.listBoxDataDirection);
            this.groupBoxSelectFormat.Controls.Add(this.listBoxCommandFormat);
            this.groupBoxSelectFormat.Controls.Add(this.listBoxCmdSets);
            this.groupBoxSelectFormat.Location = new System.Drawing.Point(12, 12);
            this.groupBoxSelectFormat.Name = "groupBoxSelectFormat";
            this.groupBoxSelectFormat.Size = new System.Drawing.Size(702, 125);
            this.groupBoxSelectFormat.TabIndex = 13;
            this.groupBoxSelectFormat.TabStop = false;
            this.groupBoxSelectFormat.Text = "Select Format";
            // 
            // labelDataDirection
            // 
            this.labelDataDirection.AutoSize = true;
            this.labelDataDirection.Location = new System.Drawing.Point(474, 20);
            this.labelDataDirection.Name = "labelDataDirection";
            this.labelDataDirection.Size = new System.Drawing.Size(117, 13);
            this.labelDataDirection.TabIndex = 5;
            this.labelDataDirection.Text = "Data Transfer Direction";
            // 
            // labelCmdFormat
            // 
            this.labelCmdFormat.AutoSize = true;
            this.labelCmdFormat.Location = new System.Drawing.Point(303, 20);
            this.labelCmdFormat.Name = "labelCmdFormat";
            this.labelCmdFormat.Size = new System.Drawing.Size(94, 13);
            this.labelCmdFormat.TabIndex = 4;
            this.labelCmdFormat.Text = "Command Formats";
            // 
            // labelCmdSets
            // 
            this.labelCmdSets.AutoSize = true;
            this.labelCmdSets.Location = new System.Drawing.Point(130, 20);
            this.labelCmdSets.Name = "labelCmdSets";
            this.labelCmdSets.Size = new System.Drawing.Size(78, 13);
            this.labelCmdSets.TabIndex = 3;
            this.labelCmdSets.Text = "Command Sets";
            // 
            // listBoxDataDirection
            // 
            this.listBoxDataDirection.FormattingEnabled = true;
            this.listBoxDataDirection.Location = new System.Drawing.Point(473, 36);
            this.listBoxDataDirection.Name = "listBoxDataDirection";
            this.listBoxDataDirection.Size = new System.Drawing.Size(120, 69);
            this.listBoxDataDirection.TabIndex = 2;
            this.listBoxDataDirection.SelectedIndexChanged += new System.EventHandler(this.listBoxDataDirection_SelectedIndexChanged);
            // 
            // listBoxCommandFormat
            // 
            this.listBoxCommandFormat.FormattingEnabled = true;
            this.listBoxCommandFormat.Location = new System.Drawing.Point(286, 36);
            this.listBoxCommandFormat.Name = "listBoxCommandFormat";
            this.listBoxCommandFormat.Size = new System.Drawing.Size(132, 69);
            this.listBoxCommandFormat.TabIndex = 1;
            this.listBoxCommandFormat.SelectedIndexChanged += new System.EventHandler(this.listBoxCommandFormat_SelectedIndexChanged);
            // 
            // listBoxCmdSets
            // 
            this.listBoxCmdSets.FormattingEnabled = true;
            this.listBoxCmdSets.Location = new System.Drawing.Point(109, 36);
            this.listBoxCmdSets.Name = "listBoxCmdSets";
            this.listBoxCmdSets.Size = new System.Drawing.Size(120, 69);
            this.listBoxCmdSets.TabIndex = 0;
            this.listBoxCmdSets.SelectedIndexChanged += new System.EventHandler(this.listBoxCmdProtocols_SelectedIndexChanged);
            // 
            // FormCommandBuilder
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(724, 311);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCommandBuilder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Command Builder";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCommandBuilder_FormClosing);
            this.Load += new System.EventHandler(this.FormCommandBuilder_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.groupBoxCmdDetails.ResumeLayout(false);
            this.groupBoxCmdDetails.PerformLayout();
            this.panelDetails.ResumeLayout(false);
            this.groupBoxSelectFormat.ResumeLayout(false);
            this.groupBoxSelectFormat.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxSelectFormat;
        private System.Windows.Forms.ListBox listBoxCmdSets;
        private System.Windows.Forms.ListBox listBoxCommandFormat;
        private System.Windows.Forms.ListBox listBoxDataDirection;
        private System.Windows.Forms.Label labelCmdSets;
        private System.Windows.Forms.Label labelCmdFormat;
        private System.Windows.Forms.Label labelDataDirection;
        private System.Windows.Forms.GroupBox groupBoxCmdDetails;
        private System.Windows.Forms.Panel panelDetails;
        private System.Windows.Forms.TextBox textBoxPayload;
        private System.Windows.Forms.Button buttonPayload;
        private CustomControls.LabelledTextBox labelledTextBoxDataInLength;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelDetails;
    }
}
