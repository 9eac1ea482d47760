namespace ObsaTec.CommandDialogs
{
    partial class FormSequentialAccess
    {
        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> Required method for Designer support. </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBoxDataPattern = new System.Windows.Forms.TextBox();
            this.buttonDataPattern = new System.Windows.Forms.Button();
            this.checkBoxDataCompare = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.labelledTextBoxSkipCount = new ObsaTec.CustomControls.LabelledTextBox();
            this.checkBoxReverse = new System.Windows.Forms.CheckBox();
            this.labelOperation = new System.Windows.Forms.Label();
            this.comboBoxOperation = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelledTextBoxMinXfer = new ObsaTec.CustomControls.LabelledTextBox();
            this.labelledTextBoxMaxXfer = new ObsaTec.CustomControls.LabelledTextBox();
            this.groupBoxBoundaries = new System.Windows.Forms.GroupBox();
            this.labelMinLba = new System.Windows.Forms.Label();
            this.comboBoxMinLba = new System.Windows.Forms.ComboBox();
            this.labelMaxLba = new System.Windows.Forms.Label();
            this.comboBoxMaxLba = new System.Windows.Forms.ComboBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.gradientPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxBoundaries.SuspendLayout();
            this.SuspendLayout();
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.groupBox2);
            this.gradientPanel1.Controls.Add(this.groupBoxOptions);
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.Controls.Add(this.groupBoxBoundaries);
            this.gradientPanel1.Controls.Add(this.buttonOk);
            this.gradientPanel1.Controls.Add(this.buttonCancel);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.EndColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(478, 314);
            this.gradientPanel1.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textBoxDataPattern);
            this.groupBox2.Controls.Add(this.buttonDataPattern);
            this.groupBox2.Controls.Add(this.checkBoxDataCompare);
            this.groupBox2.Location = new System.Drawing.Point(247, 151);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(220, 120);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Set Data Compare Options";
            // 
            // textBoxDataPattern
            // 
            this.textBoxDataPattern.Location = new System.Drawing.Point(16, 77);
            this.textBoxDataPattern.Name = "textBoxDataPattern";
            this.textBoxDataPattern.Size = new System.Drawing.Size(191, 20);
            this.textBoxDataPattern.TabIndex = 7;
            this.textBoxDataPattern.TextChanged += new System.EventHandler(this.textBoxDataPattern_TextChanged);
            // 
            // buttonDataPattern
            // 
            this.buttonDataPattern.Location = new System.Drawing.Point(16, 51);
            this.buttonDataPattern.Name = "buttonDataPattern";
            this.buttonDataPattern.Size = new System.Drawing.Size(191, 23);
            this.buttonDataPattern.TabIndex = 6;
            this.buttonDataPattern.Text = "Load Pattern";
            this.buttonDataPattern.UseVisualStyleBackColor = true;
            this.buttonDataPattern.Click += new System.EventHandler(this.buttonDataPattern_Click);
            // 
            // checkBoxDataCompare
            // 
            this.checkBoxDataCompare.AutoSize = true;
            this.checkBoxDataCompare.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxDataCompare.Location = new System.Drawing.Point(16, 27);
            this.checkBoxDataCompare.Name = "checkBoxDataCompare";
            this.checkBoxDataCompare.Size = new System.Drawing.Size(94, 17);
            this.checkBoxDataCompare.TabIndex = 5;
            this.checkBoxDataCompare.Text = "Data Compare";
            this.checkBoxDataCompare.UseVisualStyleBackColor = true;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.labelledTextBoxSkipCount);
            this.groupBoxOptions.Controls.Add(this.checkBoxReverse);
            this.groupBoxOptions.Controls.Add(this.labelOperation);
            this.groupBoxOptions.Controls.Add(this.comboBoxOperation);
            this.groupBoxOptions.Location = new System.Drawing.Point(12, 151);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(220, 120);
            this.groupBoxOptions.TabIndex = 15;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Set Options";
            // 
            // labelledTextBoxSkipCount
            // 
            this.labelledTextBoxSkipCount.LabelText = "Skip Count";
            this.labelledTextBoxSkipCount.Location = new System.Drawing.Point(79, 58);
            this.labelledTextBoxSkipCount.Name = "labelledTextBoxSkipCount";
            this.labelledTextBoxSkipCount.Size = new System.Drawing.Size(121, 20);
            this.labelledTextBoxSkipCount.TabIndex = 8;
            // 
            // checkBoxReverse
            // 
            this.checkBoxReverse.AutoSize = true;
            this.checkBoxReverse.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxReverse.Location = new System.Drawing.Point(14, 91);
            this.checkBoxReverse.Name = "checkBoxReverse";
            this.checkBoxReverse.Size = new System.Drawing.Size(121, 17);
            this.checkBoxReverse.TabIndex = 4;
            this.checkBoxReverse.Text = "Reverse (Max->Min)";
            this.checkBoxReverse.UseVisualStyleBackColor = true;
            // 
            // labelOperation
            // 
            this.labelOperation.AutoSize = true;
            this.labelOperation.Location = new System.Drawing.Point(20, 27);
            this.labelOperation.Name = "labelOperation";
            this.labelOperation.Size = new System.Drawing.Size(53, 13);
            this.labelOperation.TabIndex = 3;
            this.labelOperation.Text = "Operation";
            // 
            // comboBoxOperation
            // 
            this.comboBoxOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOperation.FormattingEnabled = true;
            this.comboBoxOperation.Location = new System.Drawing.Point(79, 24);
            this.comboBoxOperation.Name = "comboBoxOperation";
            this.comboBoxOperation.Size = new System.Drawing.Size(121, 21);
            this.comboBoxOperation.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelledTextBoxMinXfer);
            this.groupBox1.Controls.Add(this.labelledTextBoxMaxXfer);
            this.groupBox1.Location = new System.Drawing.Point(247, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(220, 120);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Set Transfer Length (sectors)";
            // 
            // labelledTextBoxMinXfer
            // 
            this.labelledTextBoxMinXfer.LabelText = "Min Transfer";
            this.labelledTextBoxMinXfer.Location = new System.Drawing.Point(107, 72);
            this.labelledTextBoxMinXfer.Name = "labelledTextBoxMinXfer";
            this.labelledTextBoxMinXfer.Size = new System.Drawing.Size(71, 20);
            this.labelledTextBoxMinXfer.TabIndex = 8;
            // 
            // labelledTextBoxMaxXfer
            // 
            this.labelledTextBoxMaxXfer.LabelText = "Max Transfer";
            this.labelledTextBoxMaxXfer.Location = new System.Drawing.Point(107, 36);
            this.labelledTextBoxMaxXfer.Name = "labelledTextBoxMaxXfer";
            this.labelledTextBoxMaxXfer.Size = new System.Drawing.Size(71, 20);
            this.labelledTextBoxMaxXfer.TabIndex = 6;
            // 
            // groupBoxBoundaries
            // 
            this.groupBoxBoundaries.Controls.Add(this.labelMinLba);
            this.groupBoxBoundaries.Controls.Add(this.comboBoxMinLba);
            this.groupBoxBoundaries.Controls.Add(this.labelMaxLba);
            this.groupBoxBoundaries.Controls.Add(this.comboBoxMaxLba);
            this.groupBoxBoundaries.Location = new System.Drawing.Point(12, 12);
            this.groupBoxBoundaries.Name = "groupBoxBoundaries";
            this.groupBoxBoundaries.Size = new System.Drawing.Size(220, 120);
            this.groupBoxBoundaries.TabIndex = 13;
            this.groupBoxBoundaries.TabStop = false;
            this.groupBoxBoundaries.Text = "Set Logical Boundaries";
            // 
            // labelMinLba
            // 
            this.labelMinLba.AutoSize = true;
            this.labelMinLba.Location = new System.Drawing.Point(23, 75);
            this.labelMinLba.Name = "labelMinLba";
            this.labelMinLba.Size = new System.Drawing.Size(47, 13);
            this.labelMinLba.TabIndex = 3;
            this.labelMinLba.Text = "Min LBA";
            // 
            // comboBoxMinLba
            // 
            this.comboBoxMinLba.FormattingEnabled = true;
            this.comboBoxMinLba.Location = new System.Drawing.Point(79, 72);
            this.comboBoxMinLba.Name = "comboBoxMinLba";
            this.comboBoxMinLba.Size = new System.Drawing.Size(121, 21);
            this.comboBoxMinLba.TabIndex = 2;
            // 
            // labelMaxLba
            // 
            this.labelMaxLba.AutoSize = true;
            this.labelMaxLba.Location = new System.Drawing.Point(23, 39);
            this.labelMaxLba.Name = "labelMaxLba";
            this.labelMaxLba.Size = new System.Drawing.Size(50, 13);
            this.labelMaxLba.TabIndex = 1;
            this.labelMaxLba.Text = "Max LBA";
            // 
            // comboBoxMaxLba
            // 
            this.comboBoxMaxLba.FormattingEnabled = true;
            this.comboBoxMaxLba.Location = new System.Drawing.Point(79, 36);
            this.comboBoxMaxLba.Name = "comboBoxMaxLba";
            this.comboBoxMaxLba.Size = new System.Drawing.Size(121, 21);
            this.comboBoxMaxLba.TabIndex = 0;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Location = new System.Drawing.Point(312, 282);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 12;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(393, 282);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormSequentialAccess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(478, 314);
            this.Controls.Add(this.gradientPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSequentialAccess";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sequential Access";
            this.Load += new System.EventHandler(this.FormSequentialAccess_Load);
            this.gradientPanel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxBoundaries.ResumeLayout(false);
            this.groupBoxBoundaries.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxBoundaries;
        private System.Windows.Forms.Label labelMaxLba;
        private System.Windows.Forms.ComboBox comboBoxMaxLba;
        private System.Windows.Forms.Label labelMinLba;
        private System.Windows.Forms.ComboBox comboBoxMinLba;
        private System.Windows.Forms.GroupBox groupBox1;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxMaxXfer;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxMinXfer;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.Label labelOperation;
        private System.Windows.Forms.ComboBox comboBoxOperation;
        private System.Windows.Forms.CheckBox checkBoxReverse;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox checkBoxDataCompare;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxSkipCount;
        private System.Windows.Forms.TextBox textBoxDataPattern;
        private System.Windows.Forms.Button buttonDataPattern;
    }
}
