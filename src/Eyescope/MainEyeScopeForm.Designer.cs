namespace ObsaTec.Eyescope
{
    partial class MainEyeScopeForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainEyeScopeForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.historyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iterationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateEyeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateEyeForAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.userGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAddDevice = new System.Windows.Forms.ToolStripButton();
            this.btngenerateeye = new System.Windows.Forms.ToolStripDropDownButton();
            this.generateAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateEyeForOneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.btnsaveimage = new System.Windows.Forms.ToolStripButton();
            this.btnloaddata = new System.Windows.Forms.ToolStripButton();
            this.btnsavedata = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.imgToolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.etoolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.e1toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.dateTimeToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.addDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.helpToolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1002, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.historyToolStripMenuItem,
            this.iterationsToolStripMenuItem});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.openToolStripMenuItem.Text = "Open";
            // 
            // historyToolStripMenuItem
            // 
            this.historyToolStripMenuItem.Name = "historyToolStripMenuItem";
            this.historyToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.historyToolStripMenuItem.Text = "History";
            this.historyToolStripMenuItem.Click += new System.EventHandler(this.historyToolStripMenuItem_Click);
            // 
            // iterationsToolStripMenuItem
            // 
            this.iterationsToolStripMenuItem.Name = "iterationsToolStripMenuItem";
            this.iterationsToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
            this.iterationsToolStripMenuItem.Text = "Iterations";
            this.iterationsToolStripMenuItem.Click += new System.EventHandler(this.iterationsToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDeviceToolStripMenuItem,
            this.generateEyeToolStripMenuItem,
            this.generateEyeForAllToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.saveDataToolStripMenuItem,
            this.saveImageToolStripMenuItem,
            this.loadDataToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(79, 20);
            this.helpToolStripMenuItem.Text = "Eye Diagram";
            // 
            // generateEyeToolStripMenuItem
            // 
            this.generateEyeToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.GenerateEye;
            this.generateEyeToolStripMenuItem.Name = "generateEyeToolStripMenuItem";
            this.generateEyeToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.generateEyeToolStripMenuItem.Text = "Generate Eye for One";
            this.generateEyeToolStripMenuItem.Click += new System.EventHandler(this.generateEyeToolStripMenuItem_Click);
            // 
            // generateEyeForAllToolStripMenuItem
            // 
            this.generateEyeForAllToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.GenerateEye;
            this.generateEyeForAllToolStripMenuItem.Name = "generateEyeForAllToolStripMenuItem";
            this.generateEyeForAllToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.generateEyeForAllToolStripMenuItem.Text = "Generate Eye for All";
            this.generateEyeForAllToolStripMenuItem.Click += new System.EventHandler(this.generateEyeForAllToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Enabled = false;
            this.stopToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.stop;
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // saveDataToolStripMenuItem
            // 
            this.saveDataToolStripMenuItem.Enabled = false;
            this.saveDataToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.Save_6530;
            this.saveDataToolStripMenuItem.Name = "saveDataToolStripMenuItem";
            this.saveDataToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveDataToolStripMenuItem.Text = "Save Data";
            this.saveDataToolStripMenuItem.Click += new System.EventHandler(this.saveDataToolStripMenuItem_Click_1);
            // 
            // saveImageToolStripMenuItem
            // 
            this.saveImageToolStripMenuItem.Enabled = false;
            this.saveImageToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.Save_6530;
            this.saveImageToolStripMenuItem.Name = "saveImageToolStripMenuItem";
            this.saveImageToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveImageToolStripMenuItem.Text = "Save Image";
            this.saveImageToolStripMenuItem.Click += new System.EventHandler(this.saveImageToolStripMenuItem_Click);
            // 
            // loadDataToolStripMenuItem
            // 
            this.loadDataToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.load;
            this.loadDataToolStripMenuItem.Name = "loadDataToolStripMenuItem";
            this.loadDataToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.loadDataToolStripMenuItem.Text = "Load Data";
            this.loadDataToolStripMenuItem.Click += new System.EventHandler(this.loadDataToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userGuideToolStripMenuItem});
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem1.Text = "Help";
            // 
            // userGuideToolStripMenuItem
            // 
            this.userGuideToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.UserGuide_20x20;
            this.userGuideToolStripMenuItem.Name = "userGuideToolStripMenuItem";
            this.userGuideToolStripMenuItem.Size = new System.Drawing.Size(126, 22);
            this.userGuideToolStripMenuItem.Text = "User Guide";
            this.userGuideToolStripMenuItem.Click += new System.EventHandler(this.userGuideToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddDevice,
            this.btngenerateeye,
            this.stopToolStripButton,
            this.btnsaveimage,
            this.btnloaddata,
            this.btnsavedata});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1002, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnAddDevice
            // 
            this.btnAddDevice.Image = global::ObsaTec.Properties.Resources.@add;
            this.btnAddDevice.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddDevice.Name = "btnAddDevice";
            this.btnAddDevice.Size = new System.Drawing.Size(81, 22);
            this.btnAddDevice.Text = "Add Device";
            this.btnAddDevice.Click += new System.EventHandler(this.btnAddDevice_Click);
            // 
            // btngenerateeye
            // 
            this.btngenerateeye.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.generateAllToolStripMenuItem,
            this.generateEyeForOneToolStripMenuItem});
            this.btngenerateeye.Image = global::ObsaTec.Properties.Resources.GenerateEye;
            this.btngenerateeye.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btngenerateeye.Name = "btngenerateeye";
            this.btngenerateeye.Size = new System.Drawing.Size(102, 22);
            this.btngenerateeye.Text = "Generate Eye";
            // 
            // generateAllToolStripMenuItem
            // 
            this.generateAllToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.GenerateEye;
            this.generateAllToolStripMenuItem.Name = "generateAllToolStripMenuItem";
            this.generateAllToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.generateAllToolStripMenuItem.Text = "For All Drives";
            this.generateAllToolStripMenuItem.Click += new System.EventHandler(this.generateAllToolStripMenuItem_Click);
            // 
            // generateEyeForOneToolStripMenuItem
            // 
            this.generateEyeForOneToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.GenerateEye;
            this.generateEyeForOneToolStripMenuItem.Name = "generateEyeForOneToolStripMenuItem";
            this.generateEyeForOneToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.generateEyeForOneToolStripMenuItem.Text = "For Selected Drive";
            this.generateEyeForOneToolStripMenuItem.Click += new System.EventHandler(this.generateEyeForOneToolStripMenuItem_Click);
            // 
            // stopToolStripButton
            // 
            this.stopToolStripButton.Enabled = false;
            this.stopToolStripButton.Image = global::ObsaTec.Properties.Resources.stop;
            this.stopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.stopToolStripButton.Name = "stopToolStripButton";
            this.stopToolStripButton.Size = new System.Drawing.Size(49, 22);
            this.stopToolStripButton.Text = "Stop";
            this.stopToolStripButton.Click += new System.EventHandler(this.stopToolStripButton_Click);
            // 
            // btnsaveimage
            // 
            this.btnsaveimage.Enabled = false;
            this.btnsaveimage.Image = global::ObsaTec.Properties.Resources.Save_6530;
            this.btnsaveimage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnsaveimage.Name = "btnsaveimage";
            this.btnsaveimage.Size = new System.Drawing.Size(82, 22);
            this.btnsaveimage.Text = "Save image";
            this.btnsaveimage.Click += new System.EventHandler(this.btnsaveimage_Click);
            // 
            // btnloaddata
            // 
            this.btnloaddata.Image = global::ObsaTec.Properties.Resources.load;
            this.btnloaddata.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnloaddata.Name = "btnloaddata";
            this.btnloaddata.Size = new System.Drawing.Size(76, 22);
            this.btnloaddata.Text = "Load Data";
            this.btnloaddata.Click += new System.EventHandler(this.btnloaddata_Click);
            // 
            // btnsavedata
            // 
            this.btnsavedata.Enabled = false;
            this.btnsavedata.Image = global::ObsaTec.Properties.Resources.Save_6530;
            this.btnsavedata.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnsavedata.Name = "btnsavedata";
            this.btnsavedata.Size = new System.Drawing.Size(77, 22);
            this.btnsavedata.Text = "Save Data";
            this.btnsavedata.Click += new System.EventHandler(this.btnsavedata_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.imgToolStripStatusLabel1,
            this.etoolStripStatusLabel,
            this.e1toolStripStatusLabel,
            this.dateTimeToolStripStatusLabel,
            this.mainToolStripProgressBar});
            this.statusStrip1.Location = new System.Drawing.Point(0, 627);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1002, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // imgToolStripStatusLabel1
            // 
            this.imgToolStripStatusLabel1.AutoSize = false;
            this.imgToolStripStatusLabel1.BackgroundImage = global::ObsaTec.Properties.Resources.SelleTor_logo;
            this.imgToolStripStatusLabel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.imgToolStripStatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.imgToolStripStatusLabel1.Name = "imgToolStripStatusLabel1";
            this.imgToolStripStatusLabel1.Size = new System.Drawing.Size(109, 17);
            this.imgToolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // etoolStripStatusLabel
            // 
            this.etoolStripStatusLabel.AutoSize = false;
            this.etoolStripStatusLabel.Name = "etoolStripStatusLabel";
            this.etoolStripStatusLabel.Size = new System.Drawing.Size(250, 17);
            // 
            // e1toolStripStatusLabel
            // 
            this.e1toolStripStatusLabel.AutoSize = false;
            this.e1toolStripStatusLabel.Name = "e1toolStripStatusLabel";
            this.e1toolStripStatusLabel.Size = new System.Drawing.Size(250, 17);
            // 
            // dateTimeToolStripStatusLabel
            // 
            this.dateTimeToolStripStatusLabel.AutoSize = false;
            this.dateTimeToolStripStatusLabel.Name = "dateTimeToolStripStatusLabel";
            this.dateTimeToolStripStatusLabel.Size = new System.Drawing.Size(150, 17);
            // 
            // mainToolStripProgressBar
            // 
            this.mainToolStripProgressBar.Name = "mainToolStripProgressBar";
            this.mainToolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            // 
            // addDeviceToolStripMenuItem
            // 
            this.addDeviceToolStripMenuItem.Image = global::ObsaTec.Properties.Resources.@add;
            this.addDeviceToolStripMenuItem.Name = "addDeviceToolStripMenuItem";
            this.addDeviceToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.addDeviceToolStripMenuItem.Text = "Add Device";
            this.addDeviceToolStripMenuItem.Click += new System.EventHandler(this.addDeviceToolStripMenuItem_Click);
            // 
            // MainEyeScopeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1002, 649);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1018, 688);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(955, 648);
            this.Name = "MainEyeScopeForm";
            this.Text = "Eye Diagram";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainEyeScopeForm_FormClosing);
            this.Load += new System.EventHandler(this.MainEyeScopeForm_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generateEyeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripDropDownButton btngenerateeye;
        private System.Windows.Forms.ToolStripMenuItem generateAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generateEyeForOneToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel imgToolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel etoolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel e1toolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel dateTimeToolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar mainToolStripProgressBar;
        public System.Windows.Forms.ToolStripButton btnsaveimage;
        public System.Windows.Forms.ToolStripButton btnloaddata;
        public System.Windows.Forms.ToolStripButton btnsavedata;
        private System.Windows.Forms.ToolStripButton stopToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem generateEyeForAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem historyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iterationsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userGuideToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnAddDevice;
        private System.Windows.Forms.ToolStripMenuItem addDeviceToolStripMenuItem;
    }
}
