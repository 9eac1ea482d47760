namespace ObsaTec.Eyescope
{
    public partial class MainEyeScopeControl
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

        /// <summary>
        /// Designer generated method to initialize the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.eyeScopeControls1 = new EyeConfiguration();
            this.plottingHistory1 = new EyeHistory();
            this.interactive_Plotting1 = new EyeDiagram();
            this.logOuput = new EyeScopeLogs();
            this.gradientPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.eyeScopeControls1);
            this.gradientPanel1.Controls.Add(this.plottingHistory1);
            this.gradientPanel1.Controls.Add(this.logOuput);
            this.gradientPanel1.Controls.Add(this.interactive_Plotting1);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.EnableMouseEvents = false;
            this.gradientPanel1.EndColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.IsSelected = false;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(1001, 572);
            this.gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.TabIndex = 0;
            // 
            // eyeScopeControls1
            // 
            this.eyeScopeControls1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.eyeScopeControls1.ConfigurationValuesSet = false;
            this.eyeScopeControls1.Location = new System.Drawing.Point(10, 4);
            this.eyeScopeControls1.Name = "eyeScopeControls1";
            this.eyeScopeControls1.Size = new System.Drawing.Size(194, 560);
            this.eyeScopeControls1.TabIndex = 5;
            // 
            // plottingHistory1
            // 
            this.plottingHistory1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plottingHistory1.AutoScroll = true;
            this.plottingHistory1.Location = new System.Drawing.Point(792, 4);
            this.plottingHistory1.Name = "plottingHistory1";
            this.plottingHistory1.Size = new System.Drawing.Size(197, 560);
            this.plottingHistory1.TabIndex = 3;
            // 
            // interactive_Plotting1
            // 
            this.interactive_Plotting1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.interactive_Plotting1.AutoScroll = true;
            this.interactive_Plotting1.Location = new System.Drawing.Point(211, 4);
            this.interactive_Plotting1.Name = "interactive_Plotting1";
            this.interactive_Plotting1.Size = new System.Drawing.Size(573, 402);
            this.interactive_Plotting1.TabIndex = 1;
            // 
            // logOuput
            // 
            this.logOuput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logOuput.Location = new System.Drawing.Point(211, 412);
            this.logOuput.Name = "logOuput";
            this.logOuput.Size = new System.Drawing.Size(574, 152);
            this.logOuput.TabIndex = 2;
            // 
            // MainEyeScopeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.Controls.Add(this.gradientPanel1);
            this.Name = "MainEyeScopeControl";
            this.Size = new System.Drawing.Size(1001, 572);
            this.Load += new System.EventHandler(this.Maineyecontrol_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        public ObsaTec.CustomControls.GradientPanel gradientPanel1;
        public EyeHistory plottingHistory1;
        public EyeConfiguration eyeScopeControls1;
        public EyeDiagram interactive_Plotting1;
        public EyeScopeLogs logOuput;
    }
}
