namespace ObsaTec.Eyescope
{
    /// <summary>
    /// History item class. This class represent the items added to the histiry control.
    /// </summary>
    public partial class HistoryItem
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Inherited method to dispose the close the control.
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

        /// <summary>
        /// Designer generated method to initialize the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbEyeDiagram = new System.Windows.Forms.PictureBox();
            this.pbChecked = new System.Windows.Forms.PictureBox();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.btnLinkrate = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.portLabel = new System.Windows.Forms.Label();
            this.linkRateLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblGenerationTime = new System.Windows.Forms.Label();
            this.generationTimeLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbEyeDiagram)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbChecked)).BeginInit();
            this.gradientPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbEyeDiagram
            // 
            this.pbEyeDiagram.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pbEyeDiagram.Location = new System.Drawing.Point(6, 4);
            this.pbEyeDiagram.Name = "pbEyeDiagram";
            this.pbEyeDiagram.Size = new System.Drawing.Size(151, 75);
            this.pbEyeDiagram.TabIndex = 0;
            this.pbEyeDiagram.TabStop = false;
            this.pbEyeDiagram.Click += new System.EventHandler(this.pbEyeDiagram_Click);
            this.pbEyeDiagram.DoubleClick += new System.EventHandler(this.pbEyeDiagram_DoubleClick);
            this.pbEyeDiagram.MouseEnter += new System.EventHandler(this.pbEyeDiagram_MouseEnter);
            this.pbEyeDiagram.MouseLeave += new System.EventHandler(this.pbEyeDiagram_MouseLeave);
            this.pbEyeDiagram.MouseHover += new System.EventHandler(this.pbEyeDiagram_MouseHover);
            // 
            // pbChecked
            // 
            this.pbChecked.BackgroundImage = global::ObsaTec.Properties.Resources.Checked;
            this.pbChecked.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pbChecked.Location = new System.Drawing.Point(0, 0);
            this.pbChecked.Name = "pbChecked";
            this.pbChecked.Size = new System.Drawing.Size(12, 12);
            this.pbChecked.TabIndex = 26;
            this.pbChecked.TabStop = false;
            this.pbChecked.Visible = false;
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.gradientPanel1.Controls.Add(this.linkRateLabel);
            this.gradientPanel1.Controls.Add(this.portLabel);
            this.gradientPanel1.Controls.Add(this.lblPort);
            this.gradientPanel1.Controls.Add(this.btnLinkrate);
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.EnableMouseEvents = false;
            this.gradientPanel1.EndColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.IsSelected = false;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 85);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(160, 31);
            this.gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.TabIndex = 3;
            // 
            // linkRateLabel
            // 
            this.linkRateLabel.Location = new System.Drawing.Point(110, 1);
            this.linkRateLabel.Name = "linkRateLabel";
            this.linkRateLabel.Size = new System.Drawing.Size(44, 14);
            this.linkRateLabel.TabIndex = 4;
            this.linkRateLabel.Text = "link";
            // 
            // portLabel
            // 
            this.portLabel.AutoSize = true;
            this.portLabel.Location = new System.Drawing.Point(30, 1);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(25, 13);
            this.portLabel.TabIndex = 3;
            this.portLabel.Text = "port";
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(2, 1);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(32, 13);
            this.lblPort.TabIndex = 1;
            this.lblPort.Text = "Port :";
            // 
            // btnLinkrate
            // 
            this.btnLinkrate.AutoSize = true;
            this.btnLinkrate.Location = new System.Drawing.Point(56, 1);
            this.btnLinkrate.Name = "btnLinkrate";
            this.btnLinkrate.Size = new System.Drawing.Size(59, 13);
            this.btnLinkrate.TabIndex = 2;
            this.btnLinkrate.Text = "Link Rate :";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.generationTimeLabel);
            this.groupBox1.Controls.Add(this.lblGenerationTime);
            this.groupBox1.Location = new System.Drawing.Point(0, -85);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(160, 119);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // lblGenerationTime
            // 
            this.lblGenerationTime.AutoSize = true;
            this.lblGenerationTime.Location = new System.Drawing.Point(1, 100);
            this.lblGenerationTime.Name = "lblGenerationTime";
            this.lblGenerationTime.Size = new System.Drawing.Size(36, 13);
            this.lblGenerationTime.TabIndex = 0;
            this.lblGenerationTime.Text = "Time :";
            // 
            // generationTimeLabel
            // 
            this.generationTimeLabel.AutoSize = true;
            this.generationTimeLabel.Location = new System.Drawing.Point(32, 100);
            this.generationTimeLabel.Name = "generationTimeLabel";
            this.generationTimeLabel.Size = new System.Drawing.Size(106, 13);
            this.generationTimeLabel.TabIndex = 1;
            this.generationTimeLabel.Text = "generationTimeLabel";
            // 
            // HistoryItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.pbChecked);
            this.Controls.Add(this.gradientPanel1);
            this.Controls.Add(this.pbEyeDiagram);
            this.Name = "HistoryItem";
            this.Size = new System.Drawing.Size(160, 119);
            ((System.ComponentModel.ISupportInitialize)(this.pbEyeDiagram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbChecked)).EndInit();
            this.gradientPanel1.ResumeLayout(false);
            this.gradientPanel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Picture box which shows the eye diagram image in the history control.
        /// </summary>
        public System.Windows.Forms.PictureBox pbEyeDiagram;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label btnLinkrate;
        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.Label linkRateLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblGenerationTime;
        private System.Windows.Forms.Label generationTimeLabel;
        private System.Windows.Forms.PictureBox pbChecked;
    }
}
