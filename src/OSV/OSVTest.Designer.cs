namespace ObsaTec.OSV
{
    partial class OSVTest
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
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.pbGoToTestResult = new System.Windows.Forms.PictureBox();
            this.pbTextIcon = new System.Windows.Forms.PictureBox();
            this.lblTestResult = new System.Windows.Forms.Label();
            this.lblTestDescription = new System.Windows.Forms.Label();
            this.gradientPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbGoToTestResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTextIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BorderStyle = System.Windows.Forms.Border3DStyle.Raised;
            this.gradientPanel1.Controls.Add(this.pbGoToTestResult);
            this.gradientPanel1.Controls.Add(this.pbTextIcon);
            this.gradientPanel1.Controls.Add(this.lblTestResult);
            this.gradientPanel1.Controls.Add(this.lblTestDescription);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.EndColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(177, 41);
            this.gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.TabIndex = 0;
            // 
            // pbGoToTestResult
            // 
            this.pbGoToTestResult.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbGoToTestResult.Image = global::ObsaTec.Properties.Resources.Expand_large;
            this.pbGoToTestResult.Location = new System.Drawing.Point(161, 17);
            this.pbGoToTestResult.Name = "pbGoToTestResult";
            this.pbGoToTestResult.Size = new System.Drawing.Size(18, 13);
            this.pbGoToTestResult.TabIndex = 3;
            this.pbGoToTestResult.TabStop = false;
            // 
            // pbTextIcon
            // 
            this.pbTextIcon.Image = global::ObsaTec.Properties.Resources.Inquiry24x24;
            this.pbTextIcon.Location = new System.Drawing.Point(3, 9);
            this.pbTextIcon.Name = "pbTextIcon";
            this.pbTextIcon.Size = new System.Drawing.Size(24, 24);
            this.pbTextIcon.TabIndex = 2;
            this.pbTextIcon.TabStop = false;
            // 
            // lblTestResult
            // 
            this.lblTestResult.AutoSize = true;
            this.lblTestResult.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestResult.Location = new System.Drawing.Point(48, 22);
            this.lblTestResult.Name = "lblTestResult";
            this.lblTestResult.Size = new System.Drawing.Size(76, 13);
            this.lblTestResult.TabIndex = 1;
            this.lblTestResult.Text = "Result details";
            // 
            // lblTestDescription
            // 
            this.lblTestDescription.AutoSize = true;
            this.lblTestDescription.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestDescription.Location = new System.Drawing.Point(48, 5);
            this.lblTestDescription.Name = "lblTestDescription";
            this.lblTestDescription.Size = new System.Drawing.Size(89, 13);
            this.lblTestDescription.TabIndex = 0;
            this.lblTestDescription.Text = "Test Description";
            // 
            // OSVTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.gradientPanel1);
            this.Name = "OSVTest";
            this.Size = new System.Drawing.Size(177, 41);
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbGoToTestResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbTextIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblTestDescription;
        private System.Windows.Forms.Label lblTestResult;
        private System.Windows.Forms.PictureBox pbTextIcon;
        private CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.PictureBox pbGoToTestResult;
    }
}
