using ObsaTec.CustomControls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObsaTec.CommandDialogs
{
    partial class FormRandomAccess
    {
        #region Controls

        private System.ComponentModel.IContainer components = null;
        private ObsaTec.CustomControls.GradientPanel gradientPanel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxDataPattern;
        private System.Windows.Forms.Button buttonDataPattern;
        private System.Windows.Forms.CheckBox checkBoxDataCompare;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxCommandCount;
        private System.Windows.Forms.Label labelOperation;
        private System.Windows.Forms.ComboBox comboBoxOperation;
        private System.Windows.Forms.GroupBox groupBox1;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxMinXfer;
        private ObsaTec.CustomControls.LabelledTextBox labelledTextBoxMaxXfer;
        private System.Windows.Forms.GroupBox groupBoxBoundaries;
        private System.Windows.Forms.Label labelMinLba;
        private System.Windows.Forms.ComboBox comboBoxMinLba;
        private System.Windows.Forms.Label labelMaxLba;
        private System.Windows.Forms.ComboBox comboBoxMaxLba;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;

        #endregion

        /// <summary>
        /// Cleanup
        /// </summary>
        /// <param name="disposing">True, dispose</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Init
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            gradientPanel1 = new GradientPanel(components);
            groupBox2 = new System.Windows.Forms.GroupBox();
            textBoxDataPattern = new System.Windows.Forms.TextBox();
            buttonDataPattern = new System.Windows.Forms.Button();
            checkBoxDataCompare = new System.Windows.Forms.CheckBox();
            groupBoxOptions = new System.Windows.Forms.GroupBox();
            labelledTextBoxCommandCount = new LabelledTextBox();
            labelOperation = new System.Windows.Forms.Label();
            comboBoxOperation = new System.Windows.Forms.ComboBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            labelledTextBoxMinXfer = new LabelledTextBox();
            labelledTextBoxMaxXfer = new LabelledTextBox();
            groupBoxBoundaries = new System.Windows.Forms.GroupBox();
            labelMinLba = new System.Windows.Forms.Label();
            comboBoxMinLba = new System.Windows.Forms.ComboBox();
            labelMaxLba = new System.Windows.Forms.Label();
            comboBoxMaxLba = new System.Windows.Forms.ComboBox();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            this.gradientPanel1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBoxOptions.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBoxBoundaries.SuspendLayout();
            SuspendLayout();
            // 
            // gradientPanel1
            // 
            gradientPanel1.Controls.Add(groupBox2);
            gradientPanel1.Controls.Add(groupBoxOptions);
            gradientPanel1.Controls.Add(groupBox1);
            gradientPanel1.Controls.Add(groupBoxBoundaries);
            gradientPanel1.Controls.Add(buttonOk);
            gradientPanel1.Controls.Add(buttonCancel);
            gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            gradientPanel1.EndColor = System.Drawing.Color.LightGray;
            gradientPanel1.Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            gradientPanel1.Location = new System.Drawing.Point(0, 0);
            gradientPanel1.Name = "gradientPanel1";
            gradientPanel1.Size = new System.Drawing.Size(478, 314);
            gradientPanel1.TabIndex = 2;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(textBoxDataPattern);
            groupBox2.Controls.Add(buttonDataPattern);
            groupBox2.Controls.Add(checkBoxDataCompare);
            groupBox2.Location = new System.Drawing.Point(247, 151);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(220, 120);
            groupBox2.TabIndex = 16;
            groupBox2.TabStop = false;
            groupBox2.Text = "Set Data Compare Options";
            // 
            // textBoxDataPattern
            // 
            textBoxDataPattern.Location = new System.Drawing.Point(16, 77);
            textBoxDataPattern.Name = "textBoxDataPattern";
            textBoxDataPattern.Size = new System.Drawing.Size(191, 20);
            textBoxDataPattern.TabIndex = 7;
            textBoxDataPattern.TextChanged += textBoxDataPattern_TextChanged;
            // 
            // buttonDataPattern
            // 
            buttonDataPattern.Location = new System.Drawing.Point(16, 51);
            buttonDataPattern.Name = "buttonDataPattern";
            buttonDataPattern.Size = new System.Drawing.Size(191, 23);
            buttonDataPattern.TabIndex = 6;
            buttonDataPattern.Text = "Load Pattern";
            buttonDataPattern.UseVisualStyleBackColor = true;
            buttonDataPattern.Click += buttonDataPattern_Click;
            // 
            // checkBoxDataCompare
            // 
            checkBoxDataCompare.AutoSize = true;
            checkBoxDataCompare.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            checkBoxDataCompare.Location = new System.Drawing.Point(16, 27);
            checkBoxDataCompare.Name = "checkBoxDataCompare";
            checkBoxDataCompare.Size = new System.Drawing.Size(94, 17);
            checkBoxDataCompare.TabIndex = 5;
            checkBoxDataCompare.Text = "Data Compare";
            checkBoxDataCompare.UseVisualStyleBackColor = true;
            // 
            // groupBoxOptions
            // 
            groupBoxOptions.Controls.Add(labelledTextBoxCommandCount);
            groupBoxOptions.Controls.Add(labelOperation);
            groupBoxOptions.Controls.Add(comboBoxOperation);
            groupBoxOptions.Location = new System.Drawing.Point(12, 151);
            groupBoxOptions.Name = "groupBoxOptions";
            groupBoxOptions.Size = new System.Drawing.Size(220, 120);
            groupBoxOptions.TabIndex = 15;
            groupBoxOptions.TabStop = false;
            groupBoxOptions.Text = "Set Options";
            // 
            // labelledTextBoxCommandCount
            // 
            labelledTextBoxCommandCount.LabelText = "Commands";
            labelledTextBoxCommandCount.Location = new System.Drawing.Point(79, 58);
            labelledTextBoxCommandCount.Name = "labelledTextBoxCommandCount";
            labelledTextBoxCommandCount.Size = new System.Drawing.Size(121, 20);
            labelledTextBoxCommandCount.TabIndex = 8;
            // 
            // labelOperation
            // 
            labelOperation.AutoSize = true;
            labelOperation.Location = new System.Drawing.Point(20, 27);
            labelOperation.Name = "labelOperation";
            labelOperation.Size = new System.Drawing.Size(53, 13);
            labelOperation.TabIndex = 3;
            labelOperation.Text = "Operation";
            // 
            // comboBoxOperation
            // 
            comboBoxOperation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxOperation.FormattingEnabled = true;
            comboBoxOperation.Location = new System.Drawing.Point(79, 24);
            comboBoxOperation.Name = "comboBoxOperation";
            comboBoxOperation.Size = new System.Drawing.Size(121, 21);
            comboBoxOperation.TabIndex = 2;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(labelledTextBoxMinXfer);
            groupBox1.Controls.Add(labelledTextBoxMaxXfer);
            groupBox1.Location = new System.Drawing.Point(247, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(220, 120);
            groupBox1.TabIndex = 14;
            groupBox1.TabStop = false;
            groupBox1.Text = "Set Transfer Length (sectors)";
            // 
            // labelledTextBoxMinXfer
            // 
            labelledTextBoxMinXfer.LabelText = "Min Transfer";
            labelledTextBoxMinXfer.Location = new System.Drawing.Point(107, 72);
            labelledTextBoxMinXfer.Name = "labelledTextBoxMinXfer";
            labelledTextBoxMinXfer.Size = new System.Drawing.Size(71, 20);
            labelledTextBoxMinXfer.TabIndex = 8;
            // 
            // labelledTextBoxMaxXfer
            // 
            labelledTextBoxMaxXfer.LabelText = "Max Transfer";
            labelledTextBoxMaxXfer.Location = new System.Drawing.Point(107, 36);
            labelledTextBoxMaxXfer.Name = "labelledTextBoxMaxXfer";
            labelledTextBoxMaxXfer.Size = new System.Drawing.Size(71, 20);
            labelledTextBoxMaxXfer.TabIndex = 6;
            // 
            // groupBoxBoundaries
            // 
            groupBoxBoundaries.Controls.Add(labelMinLba);
            groupBoxBoundaries.Controls.Add(comboBoxMinLba);
            groupBoxBoundaries.Controls.Add(labelMaxLba);
            groupBoxBoundaries.Controls.Add(comboBoxMaxLba);
            groupBoxBoundaries.Location = new System.Drawing.Point(12, 12);
            groupBoxBoundaries.Name = "groupBoxBoundaries";
            groupBoxBoundaries.Size = new System.Drawing.Size(220, 120);
            groupBoxBoundaries.TabIndex = 13;
            groupBoxBoundaries.TabStop = false;
            groupBoxBoundaries.Text = "Set Logical Boundaries";
            // 
            // labelMinLba
            // 
            labelMinLba.AutoSize = true;
            labelMinLba.Location = new System.Drawing.Point(23, 75);
            labelMinLba.Name = "labelMinLba";
            labelMinLba.Size = new System.Drawing.Size(47, 13);
            labelMinLba.TabIndex = 3;
            labelMinLba.Text = "Min LBA";
            // 
            // comboBoxMinLba
            // 
            comboBoxMinLba.FormattingEnabled = true;
            comboBoxMinLba.Location = new System.Drawing.Point(79, 72);
            comboBoxMinLba.Name = "comboBoxMinLba";
            comboBoxMinLba.Size = new System.Drawing.Size(121, 21);
            comboBoxMinLba.TabIndex = 2;
            // 
            // labelMaxLba
            // 
            labelMaxLba.AutoSize = true;
            labelMaxLba.Location = new System.Drawing.Point(23, 39);
            labelMaxLba.Name = "labelMaxLba";
            labelMaxLba.Size = new System.Drawing.Size(50, 13);
            labelMaxLba.TabIndex = 1;
            labelMaxLba.Text = "Max LBA";
            // 
            // comboBoxMaxLba
            // 
            comboBoxMaxLba.FormattingEnabled = true;
            comboBoxMaxLba.Location = new System.Drawing.Point(79, 36);
            comboBoxMaxLba.Name = "comboBoxMaxLba";
            comboBoxMaxLba.Size = new System.Drawing.Size(121, 21);
            comboBoxMaxLba.TabIndex = 0;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            buttonOk.Location = new System.Drawing.Point(312, 282);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 12;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(393, 282);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 11;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // FormRandomAccess
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(478, 314);
            Controls.Add(gradientPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormRandomAccess";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Random Access";
            Load += FormRandomAccess_Load;
            gradientPanel1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBoxOptions.ResumeLayout(false);
            groupBoxOptions.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBoxBoundaries.ResumeLayout(false);
            groupBoxBoundaries.PerformLayout();
            ResumeLayout(false);
        }
    }
}
