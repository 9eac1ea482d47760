/*
 * Shows a test sequence as a checkable tree, with a collapsible pane below it for editing the
 * parameters of the selected test case. Loading a sequence adds a TestSequenceNode root. Selecting
 * a case node first saves the pane's pending edits, then loads the case into one lazily created
 * CommonTestConfiguration and sizes the splitter to fit it. The open, edit and save toolbar
 * buttons raise OnTestConfigEvent so the host can act on the current sequence, and edit and save
 * swap places on the toolbar. AllowOpenConfig and AllowConfigChange must be set before Load,
 * because Load decides which buttons are shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ObsaTec.OSV.TestSequenceEditor.TestConfigurations;
using osv_interlib;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;

namespace ObsaTec.OSV.TestSequenceEditor
{
    public partial class TSTreeConfig : UserControl
    {
        
        /// <summary>
        /// Receives the event kind and the sequence. Only the Save button handler reads the result:
        /// OK switches the toolbar back to the edit button.
        /// </summary>
        public delegate DialogResult TestConfigEvent(TSTreeEvents treeEvent, osv_interlib.interlib_test_sequence ts);
        public TestConfigEvent OnTestConfigEvent;
        /// <summary>
        /// Node whose test case is shown in the pane. It is set only in treeTarget_AfterSelect, and
        /// SaveTestConfiguration rewrites its text after saving.
        /// </summary>
        private TreeNode _selectedNode;
        CommonTestConfiguration m_testConfiguration;
        /// <summary>
        /// Last sequence passed to LoadSequence. With OpenMultiple, earlier roots stay in the tree
        /// but only this one is sent with the Save and Edit events.
        /// </summary>
        private interlib_test_sequence _ts;
        public TSTreeConfig()
        {
            InitializeComponent();
            // The pane stays hidden until a selected case needs input.
            splitContainer1.Panel2Collapsed = true;
            this.Load += new EventHandler(TSTreeConfig_Load);
        }

        void TSTreeConfig_Load(object sender, EventArgs e)
        {
            // The designer puts all three buttons on the strip. Load rebuilds it from the flags,
            // so tsbSave appears only after tsbEdit_Click adds it.
            toolStrip3.Items.Clear();
            
            if (AllowOpenConfig)
            {
                toolStrip3.Items.Add(tsbOpen);
            }
            if (AllowConfigChange)
                
            {
                toolStrip3.Items.Add(tsbEdit);
            }
        }

        public TestSequenceTree Tree
        {
            get { return treeTarget; }            
        }

        public string TSName
        {
            get { return tsbSourceTSName.Text; }
            set { tsbSourceTSName.Text = value; }
        }

        public void LoadSequence(interlib_test_sequence ts)
        {            
            _ts = ts;
            // Without OpenMultiple the new sequence replaces the old one; with it, each sequence
            // becomes another root.
            if (!OpenMultiple)
            {
                Tree.Nodes.Clear();
            }
            Tree.Nodes.Add(new TestSequenceNode(ts));
            TSName = ts.name;
        }

        /// <summary>
        /// Returns None when the first root has no test nodes, otherwise the pane's save result if
        /// that is not OK, otherwise OK. For example, an empty sequence whose pane saves fine
        /// returns None. Nodes[0] assumes a sequence has been loaded.
        /// </summary>
        public DialogResult Save()
        {
            DialogResult dr = DialogResult.OK;
            if (treeTarget.Nodes[0].Nodes.Count == 0)
            {
                errorProvider1.SetError(splitContainer1,"Atleast one test should be added");                
                dr = DialogResult.None;
            }

            if (treeTarget.SelectedNode != null)
            {
                // Replays the selection, which saves pending edits and reloads the pane for the
                // same node before the final save below.
                treeTarget_AfterSelect(this, new TreeViewEventArgs(treeTarget.SelectedNode));
            }
            DialogResult dr1 = SaveTestConfiguration();
            if (dr1 != DialogResult.OK)
            {
                dr = dr1;
            }
            return dr;            
        }

        private DialogResult SaveTestConfiguration()
        {
            DialogResult dr = DialogResult.OK;
            // The group box gains a child only through the TestConfiguration getter, which runs
            // after _selectedNode is set. So _selectedNode is non-null whenever this branch runs.
            if (grpTstConfiguration.Controls.Count > 0)
            {
                CommonTestConfiguration testConfig = grpTstConfiguration.Controls[0] as CommonTestConfiguration;
                if (testConfig != null)
                {
                    dr = testConfig.Save();
                    //Important:_selectedNode have to set text because the text is updated after the TestParameteres List is updated
                    _selectedNode.Text = testConfig.Test.Description(); 
                }
            }
            return dr;
        }

        /// <summary>
        /// Does nothing unless ShowTestConfig is set. If the pending save fails while editing is
        /// allowed, the pane keeps the old case even though the tree selection has moved. Read-only
        /// trees ignore the failure.
        /// </summary>
        private void treeTarget_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (ShowTestConfig)
            {
                if (SaveTestConfiguration() != DialogResult.OK && AllowConfigChange)
                {
                    return;
                }
                // IsSelected matters because Save calls this handler directly with arguments for
                // the selected node.
                if (e.Node.IsSelected &&  e.Node.Tag is interlib_test_case)
                {
                    interlib_test_case tc = e.Node.Tag as interlib_test_case;
                    _selectedNode = e.Node;
                    TestConfiguration.Initialize(tc, tc.testParameters);
                    TestConfiguration.Enabled = AllowConfigChange;
                    // This leaves the lower panel exactly as tall as the control. For example, a
                    // height of 480 and a ControlHeight of 40 put the splitter at 440.
                    this.splitContainer1.SplitterDistance = splitContainer1.Height - TestConfiguration.ControlHeight;
                    splitContainer1.Panel2Collapsed = !TestConfiguration.RequiresInput;
                }
                else
                {
                 // Non-case nodes, such as a sequence root, hide the pane.
                 splitContainer1.Panel2Collapsed = true;   
                }
                
               
            }
        }

        private void tsbOpen_Click_1(object sender, EventArgs e)
        {
            // Returns null when the picker is cancelled, and then nothing is loaded and no event
            // is raised.
            interlib_test_sequence ts = OSV.Utils.TestEditorUtils.OpenTestSequence();
            if (ts != null)
            {
                LoadSequence(ts);
                if (OnTestConfigEvent != null)
                {
                    OnTestConfigEvent.Invoke(TSTreeEvents.Open, ts); 
                }
            }
        }


        /// <summary>
        /// The first access clears the group box and docks a new control in it. That same instance
        /// is then reused for every later case.
        /// </summary>
        private CommonTestConfiguration TestConfiguration
        {
            get
            {
                if (m_testConfiguration == null)
                {
                   m_testConfiguration = new CommonTestConfiguration();
                    grpTstConfiguration.Controls.Clear();
                    grpTstConfiguration.Controls.Add(m_testConfiguration);
               m_testConfiguration.Dock = DockStyle.Fill;
                    m_testConfiguration.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                               }
                return m_testConfiguration;
            }
        }

        
        public bool AllowConfigChange { get; set; }
        public bool AllowOpenConfig { get; set; }
        public bool AllowSave { get; set; }
        public bool OpenMultiple { get; set; }
        
        /// <summary>
        /// With no subscriber, or when the subscriber returns OK, the toolbar switches back to the
        /// edit button. Any other result keeps Save visible so the user can retry.
        /// </summary>
        private void tsbSave_Click(object sender, EventArgs e)
        {

            DialogResult dr = DialogResult.OK;
            //Callback to save test sequence
            if (OnTestConfigEvent != null)
            {
                dr = OnTestConfigEvent.Invoke(TSTreeEvents.Save, _ts); 
            }

            if (dr == DialogResult.OK)
            {
                toolStrip3.Items.Add(tsbEdit);
                toolStrip3.Items.Remove(tsbSave);
            }
        }

        /// <summary>
        /// The callback's result is ignored, so the toolbar always switches to the Save button.
        /// </summary>
        private void tsbEdit_Click(object sender, EventArgs e)
        {
            if (OnTestConfigEvent != null)
            {
                OnTestConfigEvent.Invoke(TSTreeEvents.Edit,_ts); 
            }
            toolStrip3.Items.Remove(tsbEdit);
            toolStrip3.Items.Add(tsbSave);
        }

        /// <summary>
        /// Read on every selection, so changing it takes effect at the next AfterSelect.
        /// </summary>
        public bool ShowTestConfig { get; set; }
    }
}
