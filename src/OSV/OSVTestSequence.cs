/*
 * Displays a test sequence as a stack of OSVTestGroup controls below a header strip that shows the
 * sequence name. Opening a sequence goes through TestEditorUtils and then LoadSequence, which
 * clears the old groups and adds one group for each group whose executeFlag is true. Saving
 * serializes the loaded sequence with TestSequenceSerializer into the file chosen in a dialog. A
 * tile selection travels from OSVTest through OSVTestGroup to SelectionChanged, which receives
 * both the previously selected tile and the new one. _testSequence is the state shared by loading
 * and saving.
 */
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using ObsaTec.OSV.Utils;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using osv_interlib;
using OSVInterLib;
using Newtonsoft.Json;

namespace ObsaTec.OSV
{
    public partial class OSVTestSequence : UserControl
    {
        public OSVTestSequence()
        {
            InitializeComponent();
        }

        [Category("Appearance"), DefaultValue(typeof(string), "Test Sequence Name")]
        [Description("Test Sequence Name")]
        public string TestSequenceName
        {
            // The name is stored as the text of the first item on the disabled sequence-name
            // strip.
            get { return this.tsSequenceName.Items[0].Text; }
            set { this.tsSequenceName.Items[0].Text = value; }
        }

        private void tsbOpen_Click(object sender, EventArgs e)
        {
            // The arguments are passed as null because openTestSequence does not read them.
            openTestSequence(null, null);
        }

        public interlib_test_sequence openTestSequence(object sender, EventArgs e)
        {
            _testSequence = TestEditorUtils.OpenTestSequence();
            this.LoadSequence(_testSequence);
            // Returns the same object that was loaded, so callers can work with it directly.
            return _testSequence;
        }

        /// <summary>
        /// Saves loaded test sequence to the chosen file
        /// </summary>
        public void tsbSave_Click(object sender, EventArgs e)
        {
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = "Files|*.json";
                // Nothing is written unless the user confirms the dialog.
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    string data = TestSequenceSerializer.ToXML(_testSequence);
                    string fileName = dlg.FileName;
                    // FileMode.Create makes a new file or truncates an existing one, so the old
                    // contents are replaced.
                    using (var fileStream = File.Open(fileName, FileMode.Create))
                    {
                        using (var sw = new StreamWriter(fileStream))
                        {
                            sw.Write(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads testseqence class structure based on the interlib test sequence object
        /// </summary>
        /// <param name="ts">Test sequence from test file</param>
        public void LoadSequence(interlib_test_sequence ts)
        {
            // A null sequence leaves the current display as it is.
            if (ts != null)
            {
                // Clearing first keeps a reload from stacking new groups under the old ones.
                Reset();
                _testSequence = ts;
                this.TestSequenceName = ts.name;
                foreach (var tg in ts.testGroupsList)
                {
                    if (Convert.ToBoolean(tg.executeFlag))
                    {
                        AddTestGroup(tg);
                    }
                }
            }
        }

        private void Reset()
        {
            if (this.tlpTestGroups.Controls.Count > 0)
            {
                // After a removal the later controls move down one index, so i-- checks the same
                // slot again. With controls [header, g1, g2], i=1 removes g1, g2 moves to 1, and
                // the next pass removes it. Controls that are not groups, such as the header,
                // stay.
                for (int i = 0; i < this.tlpTestGroups.Controls.Count; i++)
                {
                    var ctrl = this.tlpTestGroups.Controls[i];
                    var g = ctrl as OSVTestGroup;
                    if (g != null)
                    {
                        this.tlpTestGroups.Controls.RemoveAt(i);
                        this.tlpTestGroups.RowStyles.RemoveAt(i);
                        // The group is disposed after it leaves the table, which also releases its
                        // tile controls.
                        ctrl.Dispose();
                        i--;
                    }
                }
            }
        }

        private void AddTestGroup(interlib_test_group tg)
        {
            OSVTestGroup ctrl = new OSVTestGroup();
            ctrl.LoadGroup(tg);
            ctrl.Dock = DockStyle.Fill;
            // The group is placed after the existing rows, and its new AutoSize row lets it grow
            // and shrink as it collapses.
            this.tlpTestGroups.Controls.Add(ctrl, 0, this.tlpTestGroups.RowCount);
            this.tlpTestGroups.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            ctrl.Tag = tg;
            ctrl.OnTestCtrlSelected += this.TestSelected;
        }
        public delegate void TestSelectionChanged(OSVTest from, OSVTest to);
        public TestSelectionChanged SelectionChanged { get; set; }

        private OSVTest _selectedTest;

        /// <summary>
        /// On the first selection the previous tile passed is null. The selected tile is recorded
        /// only while a SelectionChanged handler is attached.
        /// </summary>
        private void TestSelected(OSVTest test)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(_selectedTest, test);
                _selectedTest = test;
            }
        }

        private interlib_test_sequence _testSequence;

        public void ExecutionEventHandler(OSVDevice device, interlib_osv_event osv_event)
        {
            this.ExecuteEventSafeInvoke(device, osv_event, (d, e) =>
            {

                return null;
            });
        }
    }
}
