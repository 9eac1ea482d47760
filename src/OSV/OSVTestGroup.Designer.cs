namespace ObsaTec.OSV
{
    partial class OSVTestGroup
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
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tblTests = new System.Windows.Forms.TableLayoutPanel();
            this.gradientPanel2 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.pbExpandCollapse = new System.Windows.Forms.PictureBox();
            this.lblGroupName = new System.Windows.Forms.Label();
            this.tblTests.SuspendLayout();
            this.gradientPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbExpandCollapse)).BeginInit();
            this.SuspendLayout();
            // 
            // tblTests
            // 
            this.tblTests.AutoSize = true;
            this.tblTests.ColumnCount = 1;
            this.tblTests.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblTests.Controls.Add(this.gradientPanel2, 0, 0);
            this.tblTests.Location = new System.Drawing.Point(3, 3);
            this.tblTests.Name = "tblTests";
            this.tblTests.RowCount = 2;
            this.tblTests.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tblTests.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tblTests.Size = new System.Drawing.Size(247, 36);
            this.tblTests.TabIndex = 1;
            // 
            // gradientPanel2
            // 
            this.gradientPanel2.Controls.Add(this.pbExpandCollapse);
            this.gradientPanel2.Controls.Add(this.lblGroupName);
            this.gradientPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel2.EndColor = System.Drawing.Color.LightGray;
            this.gradientPanel2.Location = new System.Drawing.Point(3, 3);
            this.gradientPanel2.Name = "gradientPanel2";
            this.gradientPanel2.Size = new System.Drawing.Size(241, 24);
            this.gradientPanel2.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel2.TabIndex = 24;
            // 
            // pbExpandCollapse
            // 
            this.pbExpandCollapse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbExpandCollapse.BackColor = System.Drawing.Color.Transparent;
            this.pbExpandCollapse.Image = global::ObsaTec.Properties.Resources.Expand_large;
            this.pbExpandCollapse.Location = new System.Drawing.Point(223, 6);
            this.pbExpandCollapse.Name = "pbExpandCollapse";
            this.pbExpandCollapse.Size = new System.Drawing.Size(15, 19);
            this.pbExpandCollapse.TabIndex = 0;
            this.pbExpandCollapse.TabStop = false;
            this.pbExpandCollapse.Click += new System.EventHandler(this.pbExpandCollapse_Click);
            // 
            // lblGroupName
            // 
            this.lblGroupName.AutoSize = true;
            this.lblGroupName.BackColor = System.Drawing.Color.Transparent;
            this.lblGroupName.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblGroupName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblGroupName.Location = new System.Drawing.Point(4, 6);
            this.lblGroupName.Name = "lblGroupName";
            this.lblGroupName.Size = new System.Drawing.Size(28, 13);
            this.lblGroupName.TabIndex = 23;
            this.lblGroupName.Text = "NTF";
            // 
            // OSVTestGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tblTests);
            this.Name = "OSVTestGroup";
            this.Size = new System.Drawing.Size(253, 42);
            this.tblTests.ResumeLayout(false);
            this.gradientPanel2.ResumeLayout(false);
            this.gradientPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbExpandCollapse)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox pbExpandCollapse;
        private System.Windows.Forms.Label lblGroupName;
        private CustomControls.GradientPanel gradientPanel2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TableLayoutPanel tblTests;
    }
}
