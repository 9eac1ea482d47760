namespace ObsaTec.CustomControls
{
    partial class DeviceStatBox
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
            this.panelTitle = new System.Windows.Forms.Panel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelStat = new System.Windows.Forms.Label();
            this.panelStat = new System.Windows.Forms.Panel();
            this.progressBarStat = new System.Windows.Forms.ProgressBar();
            this.panelTitle.SuspendLayout();
            this.panelStat.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitle
            // 
            this.panelTitle.Controls.Add(this.labelTitle);
            this.panelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitle.Location = new System.Drawing.Point(0, 0);
            this.panelTitle.Name = "panelTitle";
            this.panelTitle.Size = new System.Drawing.Size(56, 18);
            this.panelTitle.TabIndex = 2;
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labelTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(56, 18);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Title";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelStat
            // 
            this.labelStat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelStat.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStat.ForeColor = System.Drawing.Color.White;
            this.labelStat.Location = new System.Drawing.Point(0, 0);
            this.labelStat.Name = "labelStat";
            this.labelStat.Size = new System.Drawing.Size(56, 72);
            this.labelStat.TabIndex = 1;
            this.labelStat.Text = "100%";
            this.labelStat.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelStat
            // 
            this.panelStat.BackColor = System.Drawing.Color.DimGray;
            this.panelStat.Controls.Add(this.progressBarStat);
            this.panelStat.Controls.Add(this.labelStat);
            this.panelStat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStat.Location = new System.Drawing.Point(0, 0);
            this.panelStat.Name = "panelStat";
            this.panelStat.Size = new System.Drawing.Size(56, 72);
            this.panelStat.TabIndex = 0;
            // 
            // progressBarStat
            // 
            this.progressBarStat.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBarStat.Location = new System.Drawing.Point(0, 56);
            this.progressBarStat.Name = "progressBarStat";
            this.progressBarStat.Size = new System.Drawing.Size(56, 16);
            this.progressBarStat.TabIndex = 2;
            // 
            // DeviceStatBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.panelTitle);
            this.Controls.Add(this.panelStat);
            this.Name = "DeviceStatBox";
            this.Size = new System.Drawing.Size(56, 72);
            this.Load += new System.EventHandler(this.DeviceStatBox_Load);
            this.panelTitle.ResumeLayout(false);
            this.panelStat.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The label to display above the statistic box.
        /// </summary>

        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The title of the control.")]
        public string Title
        {
            get { return labelTitle.Text; }
            set { labelTitle.Text = value.Trim(); }
        }

        /// <summary>
        /// The statistic text displayed in the box.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The statistic value to be displayed.")]
        public string StatisticText
        {
            get { return labelStat.Text; }
            set { labelStat.Text = value.Trim(); }
        }

        /// <summary>
        /// The statistic value displayed on the progress bar.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The statistic value to be displayed on the progress bar.")]
        public int StatisticValue
        {
            get { return progressBarStat.Value; }
            set 
            {
                try
                {
                    progressBarStat.Value = value;  
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    progressBarStat.Maximum = (value < 0) ? 0 : value;
                    progressBarStat.Value = (value < 0) ? 0 : value;
                    labelStat.BackColor = System.Drawing.Color.DarkRed;
                }
            }
        }

        /// <summary>
        /// The maximum value of the progress bar.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The maximum value of the progress bar.")]
        public int MaximumValue
        {
            get { return _maxVal; }
            set 
            {
                try
                {
                    progressBarStat.Maximum = value;
                    _maxVal = value;
                    if (progressBarStat.Maximum == 0)
                        progressBarStat.Maximum = 65535;
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    progressBarStat.Maximum = (value < 0) ? 0 : value;
                    _maxVal = (value < 0) ? 0 : value;
                    if (progressBarStat.Maximum == 0)
                        progressBarStat.Maximum = 65535;
                }
            }
        }

        /// <summary>
        /// The minimum value of the progress bar.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The minimum value of the progress bar.")]
        public int MinimumValue
        {
            get { return progressBarStat.Minimum; }
            set { progressBarStat.Minimum = value; }
        }
        
        /// <summary>
        /// The first color gradient of the progress bar.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The first color gradient of the progress bar.")]
        public System.Drawing.Color BarColorGradient1
        {
            get { return progressBarStat.ForeColor; }
            set { progressBarStat.ForeColor = value; }
        }
        
        /// <summary>
        /// The second color gradient of the progress bar.
        /// </summary>
        [System.ComponentModel.Category("Custom"),
        System.ComponentModel.Description("The first color gradient of the progress bar.")]
        public System.Drawing.Color BarColorGradient2
        {
            get { return progressBarStat.BackColor; }
            set { progressBarStat.BackColor = value; }
        }

        private  System.Windows.Forms.Panel panelTitle;
        private  System.Windows.Forms.Label labelTitle;
        private  System.Windows.Forms.Label labelStat;
        private  System.Windows.Forms.Panel panelStat;
        public  System.Windows.Forms.ProgressBar progressBarStat;
    }
}
