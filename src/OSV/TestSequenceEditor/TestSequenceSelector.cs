/*
 * Lists every sequence from the provider's AllTestSequences, each shown by its name, and previews
 * the selected one in the tree. OK starts disabled and is enabled only while a sequence is
 * selected; after OK the caller reads SelectedTestSequence.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObsaTec.OSV.Custom;
using osv_interlib;

namespace ObsaTec.OSV.TestSequenceEditor
{
    /// <summary>
    /// Picks one of the known test sequences (built-in templates and OSV\TestConfigs), with a
    /// preview of its groups, test cases and parameters.
    /// </summary>
    public class TestSequenceSelector : Form
    {
        private ListBox lbSequences;
        private TSTreeConfig tsTreeConfig;
        private Button btnOK;
        private Button btnCancel;

        public TestSequenceSelector()
        {
            InitializeComponent();
            lbSequences.DisplayMember = "name";
            lbSequences.Items.AddRange(TestConfigurationProvider.Instance.AllTestSequences.Values.Cast<object>().ToArray());
        }

        /// <summary>
        /// The sequence chosen, or null.
        /// </summary>
        public interlib_test_sequence SelectedTestSequence
        {
            get { return lbSequences.SelectedItem as interlib_test_sequence; }
        }

        private void lbSequences_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The preview is reloaded only for a selection; clearing the selection disables OK but
            // leaves the last preview in the tree.
            btnOK.Enabled = SelectedTestSequence != null;
            if (SelectedTestSequence != null)
            {
                tsTreeConfig.LoadSequence(SelectedTestSequence);
            }
        }

        private void InitializeComponent()
        {
            this.lbSequences = new ListBox();
            this.tsTreeConfig = new TSTreeConfig();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lbSequences
            // 
            this.lbSequences.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lbSequences.Location = new Point(8, 8);
            this.lbSequences.Size = new Size(220, 420);
            this.lbSequences.SelectedIndexChanged += new EventHandler(this.lbSequences_SelectedIndexChanged);
            // 
            // tsTreeConfig
            // 
            this.tsTreeConfig.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tsTreeConfig.Location = new Point(236, 8);
            this.tsTreeConfig.ShowTestConfig = true;
            this.tsTreeConfig.Size = new Size(356, 420);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new Point(436, 436);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(517, 436);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // TestSequenceSelector
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(600, 467);
            this.Controls.AddRange(new Control[] { this.lbSequences, this.tsTreeConfig, this.btnOK, this.btnCancel });
            this.MinimizeBox = false;
            this.Name = "TestSequenceSelector";
            this.ShowInTaskbar = false;
            this.Text = "Open Test Sequence";
            this.ResumeLayout(false);
        }
    }
}
