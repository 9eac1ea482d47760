/*
 * Options page with a single checkbox for generating the Inspector CSV, tied to the
 * OSVGenerateInspectorOutput setting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObsaTec.Options
{
    public class OSVOptions:UserControl,ISGOptions
    {
        private IContainer components;
        private CheckBox cbInspectorCSV;
        private GroupBox groupBox1;
        private ToolTip toolTip1;

        public OSVOptions()
        {
            this.InitializeComponent();
            this.Load += OSVOptions_Load;
        }

        /// <summary>
        /// Loads the stored setting into the checkbox when the control is loaded.
        /// </summary>
        void OSVOptions_Load(object sender, EventArgs e)
        {
            cbInspectorCSV.Checked = Properties.Settings.Default.OSVGenerateInspectorOutput;
        }


        /// <summary>
        /// Copies the checkbox into the in-memory setting and always reports success; persisting
        /// the settings is left to the caller.
        /// </summary>
        public bool Save()
        {
            Properties.Settings.Default.OSVGenerateInspectorOutput = cbInspectorCSV.Checked;
            return true;
        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (this.components!=null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.cbInspectorCSV = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbInspectorCSV
            // 
            this.cbInspectorCSV.AutoSize = true;
            this.cbInspectorCSV.Location = new System.Drawing.Point(15, 32);
            this.cbInspectorCSV.Name = "cbInspectorCSV";
            this.cbInspectorCSV.Size = new System.Drawing.Size(156, 17);
            this.cbInspectorCSV.TabIndex = 1;
            this.cbInspectorCSV.Text = "Generate CSV for Inspector";
            this.toolTip1.SetToolTip(this.cbInspectorCSV, "Generates CSV file for uploading the result to inspector database");
            this.cbInspectorCSV.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbInspectorCSV);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(386, 232);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "OSV Settings";
            // 
            // OSVOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "OSVOptions";
            this.Size = new System.Drawing.Size(386, 232);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
    }
}
