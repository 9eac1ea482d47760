namespace ObsaTec.OSV
{
    partial class DriveDetails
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.gpBackground = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.pbDriveTestHistoryIcon = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pnlDriveDetails = new System.Windows.Forms.Panel();
            this.pbShowProgress = new System.Windows.Forms.PictureBox();
            this.lblTestConfiguration = new System.Windows.Forms.Label();
            this.lblPartNumber = new System.Windows.Forms.Label();
            this.pnlTestDetails = new System.Windows.Forms.Panel();
            this.pbShowDetails = new System.Windows.Forms.PictureBox();
            this.lblCurrentTask = new System.Windows.Forms.Label();
            this.progressCurrentTask = new System.Windows.Forms.ProgressBar();
            this.lblSerialNumber = new System.Windows.Forms.Label();
            this.pbDriveIcon = new System.Windows.Forms.PictureBox();
            this.lblProdName = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.gpBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveTestHistoryIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pnlDriveDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbShowProgress)).BeginInit();
            this.pnlTestDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbShowDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.gpBackground, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 50);
            this.tableLayoutPanel1.TabIndex = 27;
            // 
            // gpBackground
            // 
            this.gpBackground.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this.gpBackground.Controls.Add(this.pbDriveTestHistoryIcon);
            this.gpBackground.Controls.Add(this.splitContainer1);
            this.gpBackground.Controls.Add(this.lblSerialNumber);
            this.gpBackground.Controls.Add(this.pbDriveIcon);
            this.gpBackground.Controls.Add(this.lblProdName);
            this.gpBackground.EnableMouseEvents = false;
            this.gpBackground.EndColor = System.Drawing.Color.LightGray;
            this.gpBackground.IsSelected = false;
            this.gpBackground.Location = new System.Drawing.Point(0, 0);
            this.gpBackground.Margin = new System.Windows.Forms.Padding(0);
            this.gpBackground.Name = "gpBackground";
            this.gpBackground.Size = new System.Drawing.Size(540, 50);
            this.gpBackground.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gpBackground.TabIndex = 0;
            // 
            // pbDriveTestHistoryIcon
            // 
            this.pbDriveTestHistoryIcon.BackgroundImage = global::ObsaTec.Properties.Resources.InformationIcon;
            this.pbDriveTestHistoryIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbDriveTestHistoryIcon.Location = new System.Drawing.Point(100, 7);
            this.pbDriveTestHistoryIcon.Name = "pbDriveTestHistoryIcon";
            this.pbDriveTestHistoryIcon.Size = new System.Drawing.Size(12, 12);
            this.pbDriveTestHistoryIcon.TabIndex = 27;
            this.pbDriveTestHistoryIcon.TabStop = false;
            this.toolTip2.SetToolTip(this.pbDriveTestHistoryIcon, "Click here to get the drive test history");
            this.pbDriveTestHistoryIcon.Visible = false;
            this.pbDriveTestHistoryIcon.Click += new System.EventHandler(this.pbDriveTestHistoryIcon_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(123, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pnlDriveDetails);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pnlTestDetails);
            this.splitContainer1.Size = new System.Drawing.Size(417, 46);
            this.splitContainer1.SplitterDistance = 207;
            this.splitContainer1.TabIndex = 26;
            // 
            // pnlDriveDetails
            // 
            this.pnlDriveDetails.Controls.Add(this.pbShowProgress);
            this.pnlDriveDetails.Controls.Add(this.lblTestConfiguration);
            this.pnlDriveDetails.Controls.Add(this.lblPartNumber);
            this.pnlDriveDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDriveDetails.Location = new System.Drawing.Point(0, 0);
            this.pnlDriveDetails.Name = "pnlDriveDetails";
            this.pnlDriveDetails.Size = new System.Drawing.Size(207, 46);
            this.pnlDriveDetails.TabIndex = 23;
            // 
            // pbShowProgress
            // 
            this.pbShowProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbShowProgress.Image = global::ObsaTec.Properties.Resources.Expand_large;
            this.pbShowProgress.Location = new System.Drawing.Point(190, 15);
            this.pbShowProgress.Name = "pbShowProgress";
            this.pbShowProgress.Size = new System.Drawing.Size(14, 16);
            this.pbShowProgress.TabIndex = 24;
            this.pbShowProgress.TabStop = false;
            this.toolTip1.SetToolTip(this.pbShowProgress, "Show Progress Details");
            this.pbShowProgress.Click += new System.EventHandler(this.pbShowProgress_Click);
            // 
            // lblTestConfiguration
            // 
            this.lblTestConfiguration.AutoSize = true;
            this.lblTestConfiguration.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestConfiguration.Location = new System.Drawing.Point(4, 23);
            this.lblTestConfiguration.Name = "lblTestConfiguration";
            this.lblTestConfiguration.Size = new System.Drawing.Size(96, 13);
            this.lblTestConfiguration.TabIndex = 23;
            this.lblTestConfiguration.Text = "test name,test mode";
            this.toolTip1.SetToolTip(this.lblTestConfiguration, "Selected Test Sequence and test mode");
            // 
            // lblPartNumber
            // 
            this.lblPartNumber.AutoSize = true;
            this.lblPartNumber.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblPartNumber.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPartNumber.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPartNumber.Location = new System.Drawing.Point(4, 5);
            this.lblPartNumber.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblPartNumber.Name = "lblPartNumber";
            this.lblPartNumber.Size = new System.Drawing.Size(72, 13);
            this.lblPartNumber.TabIndex = 20;
            this.lblPartNumber.Text = "Part number";
            this.toolTip1.SetToolTip(this.lblPartNumber, "Part Number");
            // 
            // pnlTestDetails
            // 
            this.pnlTestDetails.Controls.Add(this.pbShowDetails);
            this.pnlTestDetails.Controls.Add(this.lblCurrentTask);
            this.pnlTestDetails.Controls.Add(this.progressCurrentTask);
            this.pnlTestDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTestDetails.Location = new System.Drawing.Point(0, 0);
            this.pnlTestDetails.Name = "pnlTestDetails";
            this.pnlTestDetails.Size = new System.Drawing.Size(206, 46);
            this.pnlTestDetails.TabIndex = 24;
            // 
            // pbShowDetails
            // 
            this.pbShowDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbShowDetails.Image = global::ObsaTec.Properties.Resources.Expand_large;
            this.pbShowDetails.Location = new System.Drawing.Point(189, 15);
            this.pbShowDetails.Name = "pbShowDetails";
            this.pbShowDetails.Size = new System.Drawing.Size(14, 16);
            this.pbShowDetails.TabIndex = 23;
            this.pbShowDetails.TabStop = false;
            this.toolTip1.SetToolTip(this.pbShowDetails, "Show Test Details");
            this.pbShowDetails.Click += new System.EventHandler(this.pbShowDetails_Click);
            // 
            // lblCurrentTask
            // 
            this.lblCurrentTask.BackColor = System.Drawing.Color.Transparent;
            this.lblCurrentTask.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblCurrentTask.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentTask.Location = new System.Drawing.Point(5, 6);
            this.lblCurrentTask.Name = "lblCurrentTask";
            this.lblCurrentTask.Size = new System.Drawing.Size(160, 13);
            this.lblCurrentTask.TabIndex = 22;
            this.lblCurrentTask.Text = "Test not started";
            this.toolTip1.SetToolTip(this.lblCurrentTask, "Current Task");
            // 
            // progressCurrentTask
            // 
            this.progressCurrentTask.Location = new System.Drawing.Point(8, 22);
            this.progressCurrentTask.MaximumSize = new System.Drawing.Size(250, 20);
            this.progressCurrentTask.Name = "progressCurrentTask";
            this.progressCurrentTask.Size = new System.Drawing.Size(157, 19);
            this.progressCurrentTask.TabIndex = 0;
            this.toolTip1.SetToolTip(this.progressCurrentTask, "Current Task Progress");
            this.progressCurrentTask.Value = 100;
            // 
            // lblSerialNumber
            // 
            this.lblSerialNumber.AutoSize = true;
            this.lblSerialNumber.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblSerialNumber.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSerialNumber.Location = new System.Drawing.Point(41, 8);
            this.lblSerialNumber.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblSerialNumber.Name = "lblSerialNumber";
            this.lblSerialNumber.Size = new System.Drawing.Size(52, 13);
            this.lblSerialNumber.TabIndex = 19;
            this.lblSerialNumber.Text = "Serial no";
            this.toolTip1.SetToolTip(this.lblSerialNumber, "Serial Number");
            // 
            // pbDriveIcon
            // 
            this.pbDriveIcon.Image = global::ObsaTec.Properties.Resources.Solid_State_Drive_icon;
            this.pbDriveIcon.Location = new System.Drawing.Point(3, 3);
            this.pbDriveIcon.Name = "pbDriveIcon";
            this.pbDriveIcon.Size = new System.Drawing.Size(37, 41);
            this.pbDriveIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbDriveIcon.TabIndex = 22;
            this.pbDriveIcon.TabStop = false;
            // 
            // lblProdName
            // 
            this.lblProdName.AutoSize = true;
            this.lblProdName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProdName.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.lblProdName.Location = new System.Drawing.Point(43, 28);
            this.lblProdName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lblProdName.Name = "lblProdName";
            this.lblProdName.Size = new System.Drawing.Size(68, 13);
            this.lblProdName.TabIndex = 21;
            this.lblProdName.Text = "Optimus/CS";
            this.toolTip1.SetToolTip(this.lblProdName, "Product Family");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // DriveDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.MinimumSize = new System.Drawing.Size(200, 30);
            this.Name = "DriveDetails";
            this.Size = new System.Drawing.Size(540, 49);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.gpBackground.ResumeLayout(false);
            this.gpBackground.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveTestHistoryIcon)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.pnlDriveDetails.ResumeLayout(false);
            this.pnlDriveDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbShowProgress)).EndInit();
            this.pnlTestDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbShowDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbDriveIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private CustomControls.GradientPanel gpBackground;
        private System.Windows.Forms.Panel pnlDriveDetails;
        private System.Windows.Forms.Label lblTestConfiguration;
        private System.Windows.Forms.Label lblPartNumber;
        private System.Windows.Forms.Label lblSerialNumber;
        private System.Windows.Forms.PictureBox pbDriveIcon;
        private System.Windows.Forms.Label lblProdName;
        private System.Windows.Forms.Panel pnlTestDetails;
        private System.Windows.Forms.Label lblCurrentTask;
        private System.Windows.Forms.ProgressBar progressCurrentTask;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pbShowDetails;
        private System.Windows.Forms.PictureBox pbShowProgress;
        private System.Windows.Forms.PictureBox pbDriveTestHistoryIcon;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
