namespace ObsaTec.CommandBuilder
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
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBoxDataIn = new System.Windows.Forms.GroupBox();
            this.labelledTextBoxDataInLength = new ObsaTec.CustomControls.LabelledTextBox();
            this.groupBoxSelectFormat = new System.Windows.Forms.GroupBox();
            this.labelDataDirection = new System.Windows.Forms.Label();
            this.labelCmdFormat = new System.Windows.Forms.Label();
            this.labelCmdSets = new System.Windows.Forms.Label();
            this.listBoxDataDirection = new System.Windows.Forms.ListBox();
            this.listBoxCommandFormat = new System.Windows.Forms.ListBox();
            this.listBoxCmdSets = new System.Windows.Forms.ListBox();
            this.groupBoxDataOut = new System.Windows.Forms.GroupBox();
            this.buttonPayload = new System.Windows.Forms.Button();
            this.textBoxPayload = new System.Windows.Forms.TextBox();
            this.groupBoxCmdDetails = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanelDetails = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelBytes = new System.Windows.Forms.Label();
            this.gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxDataIn.SuspendLayout();
            this.groupBoxSelectFormat.SuspendLayout();
            this.groupBoxDataOut.SuspendLayout();
            this.groupBoxCmdDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.splitContainer1);
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(493, 613);
            this.gradientPanel1.TabIndex = 2;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxDataIn);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxSelectFormat);
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxDataOut);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxCmdDetails);
            this.splitContainer1.Size = new System.Drawing.Size(493, 572);
            this.splitContainer1.SplitterDistance = 255;
            this.splitContainer1.TabIndex = 13;
            // 
            // groupBoxDataIn
            // 
            this.groupBoxDataIn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDataIn.Controls.Add(this.labelBytes);
            this.groupBoxDataIn.Controls.Add(this.labelledTextBoxDataInLength);
            this.groupBoxDataIn.Location = new System.Drawing.Point(12, 464);
            this.groupBoxDataIn.Name = "groupBoxDataIn";
            this.groupBoxDataIn.Size = new System.Drawing.Size(233, 100);
            this.groupBoxDataIn.TabIndex = 12;
            this.groupBoxDataIn.TabStop = false;
            this.groupBoxDataIn.Text = "Data In";
            // 
            // labelledTextBoxDataInLength
            // 
            this.labelledTextBoxDataInLength.LabelPosition = System.Drawing.ContentAlignment.TopCenter;
            this.labelledTextBoxDataInLength.LabelText = "Data In Length";
            this.labelledTextBoxDataInLength.Location = new System.Drawing.Point(17, 40);
            this.labelledTextBoxDataInLength.Name = "labelledTextBoxDataInLength";
            this.labelledTextBoxDataInLength.Size = new System.Drawing.Size(100, 20);
            this.labelledTextBoxDataInLength.TabIndex = 11;
            this.labelledTextBoxDataInLength.TextChanged += new System.EventHandler(this.labelledTextBoxDataInLength_TextChanged);
            // 
            // groupBoxSelectFormat
            // 
            this.groupBoxSelectFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSelectFormat.Controls.Add(this.labelDataDirection);
            this.groupBoxSelectFormat.Controls.Add(this.labelCmdFormat);
            this.groupBoxSelectFormat.Controls.Add(this.labelCmdSets);
            this.groupBoxSelectFormat.Controls.Add(this.listBoxDataDirection);
            this.groupBoxSelectFormat.Controls.Add(this.listBoxCommandFormat);
            this.groupBoxSelectFormat.Controls.Add(this.listBoxCmdSets);
            this.groupBoxSelectFormat.Location = new System.Drawing.Point(12, 12);
            this.groupBoxSelectFormat.Name = "groupBoxSelectFormat";
            this.groupBoxSelectFormat.Size = new System.Drawing.Size(233, 323);
            this.groupBoxSelectFormat.TabIndex = 14;
            this.groupBoxSelectFormat.TabStop = false;
            this.groupBoxSelectFormat.Text = "Select Format";
            // 
            // labelDataDirection
            // 
            this.labelDataDirection.AutoSize = true;
            this.labelDataDirection.Location = new System.Drawing.Point(62, 220);
            this.labelDataDirection.Name = "labelDataDirection";
            this.labelDataDirection.Size = new System.Drawing.Size(117, 13);
            this.labelDataDirection.TabIndex = 5;
            this.labelDataDirection.Text = "Data Transfer Direction";
            // 
            // labelCmdFormat
            // 
            this.labelCmdFormat.AutoSize = true;
            this.labelCmdFormat.Location = new System.Drawing.Point(73, 120);
            this.labelCmdFormat.Name = "labelCmdFormat";
            this.labelCmdFormat.Size = new System.Drawing.Size(94, 13);
            this.labelCmdFormat.TabIndex = 4;
            this.labelCmdFormat.Text = "Command Formats";
            // 
            // labelCmdSets
            // 
            this.labelCmdSets.AutoSize = true;
            this.labelCmdSets.Location = new System.Drawing.Point(81, 20);
            this.labelCmdSets.Name = "labelCmdSets";
            this.labelCmdSets.Size = new System.Drawing.Size(78, 13);
            this.labelCmdSets.TabIndex = 3;
            this.labelCmdSets.Text = "Command Sets";
            // 
            // listBoxDataDirection
            // 
            this.listBoxDataDirection.FormattingEnabled = true;
            this.listBoxDataDirection.Location = new System.Drawing.Point(54, 236);
            this.listBoxDataDirection.Name = "listBoxDataDirection";
            this.listBoxDataDirection.Size = new System.Drawing.Size(132, 69);
            this.listBoxDataDirection.TabIndex = 2;
            this.listBoxDataDirection.SelectedIndexChanged += new System.EventHandler(this.listBoxDataDirection_SelectedIndexChanged);
            // 
            // listBoxCommandFormat
            // 
            this.listBoxCommandFormat.FormattingEnabled = true;
            this.listBoxCommandFormat.Location = new System.Drawing.Point(54, 136);
            this.listBoxCommandFormat.Name = "listBoxCommandFormat";
            this.listBoxCommandFormat.Size = new System.Drawing.Size(132, 69);
            this.listBoxCommandFormat.TabIndex = 1;
            this.listBoxCommandFormat.SelectedIndexChanged += new System.EventHandler(this.listBoxCommandFormat_SelectedIndexChanged);
            // 
            // listBoxCmdSets
            // 
            this.listBoxCmdSets.FormattingEnabled = true;
            this.listBoxCmdSets.Location = new System.Drawing.Point(54, 36);
            this.listBoxCmdSets.Name = "listBoxCmdSets";
            this.listBoxCmdSets.Size = new System.Drawing.Size(132, 69);
            this.listBoxCmdSets.TabIndex = 0;
            this.listBoxCmdSets.SelectedIndexChanged += new System.EventHandler(this.listBoxCmdProtocols_SelectedIndexChanged);
            // 
            // groupBoxDataOut
            // 
            this.groupBoxDataOut.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxDataOut.Controls.Add(this.buttonPayload);
            this.groupBoxDataOut.Controls.Add(this.textBoxPayload);
            this.groupBoxDataOut.Location = new System.Drawing.Point(12, 348);
            this.groupBoxDataOut.Name = "groupBoxDataOut";
            this.groupBoxDataOut.Size = new System.Drawing.Size(233, 100);
            this.groupBoxDataOut.TabIndex = 11;
            this.groupBoxDataOut.TabStop = false;
            this.groupBoxDataOut.Text = "Data Out";
            // 
            // buttonPayload
            // 
            this.buttonPayload.Location = new System.Drawing.Point(115, 52);
            this.buttonPayload.Name = "buttonPayload";
            this.buttonPayload.Size = new System.Drawing.Size(105, 23);
            this.buttonPayload.TabIndex = 9;
            this.buttonPayload.Text = "Attach Data Out";
            this.buttonPayload.UseVisualStyleBackColor = true;
            this.buttonPayload.Click += new System.EventHandler(this.buttonPayload_Click);
            // 
            // textBoxPayload
            // 
            this.textBoxPayload.Location = new System.Drawing.Point(13, 26);
            this.textBoxPayload.Name = "textBoxPayload";
            this.textBoxPayload.Size = new System.Drawing.Size(207, 20);
            this.textBoxPayload.TabIndex = 8;
            // 
            // groupBoxCmdDetails
            // 
            this.groupBoxCmdDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCmdDetails.Controls.Add(this.flowLayoutPanelDetails);
            this.groupBoxCmdDetails.Location = new System.Drawing.Point(3, 12);
            this.groupBoxCmdDetails.Name = "groupBoxCmdDetails";
            this.groupBoxCmdDetails.Size = new System.Drawing.Size(221, 552);
            this.groupBoxCmdDetails.TabIndex = 15;
            this.groupBoxCmdDetails.TabStop = false;
            this.groupBoxCmdDetails.Text = "Command Details";
            // 
            // flowLayoutPanelDetails
            // 
            this.flowLayoutPanelDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelDetails.Location = new System.Drawing.Point(3, 16);
            this.flowLayoutPanelDetails.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanelDetails.Name = "flowLayoutPanelDetails";
            this.flowLayoutPanelDetails.Size = new System.Drawing.Size(215, 533);
            this.flowLayoutPanelDetails.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(327, 581);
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
            this.buttonCancel.Location = new System.Drawing.Point(408, 581);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelBytes
            // 
            this.labelBytes.AutoSize = true;
            this.labelBytes.Location = new System.Drawing.Point(123, 43);
            this.labelBytes.Name = "labelBytes";
            this.labelBytes.Size = new System.Drawing.Size(33, 13);
            this.labelBytes.TabIndex = 15;
            this.labelBytes.Text = "Bytes";
            // 
            // FormCommandBuilder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(493, 613);
            this.Controls.Add(this.gradientPanel1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormCommandBuilder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FormCommandBuilder";
            this.Load += new System.EventHandler(this.FormCommandBuilder_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxDataIn.ResumeLayout(false);
            this.groupBoxDataIn.PerformLayout();
            this.groupBoxSelectFormat.ResumeLayout(false);
            this.groupBoxSelectFormat.PerformLayout();
            this.groupBoxDataOut.ResumeLayout(false);
            this.groupBoxDataOut.PerformLayout();
            this.groupBoxCmdDetails.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxSelectFormat;
        private System.Windows.Forms.Label labelDataDirection;
        private System.Windows.Forms.Label labelCmdFormat;
        private System.Windows.Forms.Label labelCmdSets;
        private System.Windows.Forms.ListBox listBoxDataDirection;
        private System.Windows.Forms.ListBox listBoxCommandFormat;
        private System.Windows.Forms.ListBox listBoxCmdSets;
        private System.Windows.Forms.GroupBox groupBoxDataIn;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxDataInLength;
        private System.Windows.Forms.GroupBox groupBoxDataOut;
        private System.Windows.Forms.Button buttonPayload;
        private System.Windows.Forms.TextBox textBoxPayload;
        private System.Windows.Forms.GroupBox groupBoxCmdDetails;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelDetails;
        private System.Windows.Forms.Label labelBytes;
    }
}
