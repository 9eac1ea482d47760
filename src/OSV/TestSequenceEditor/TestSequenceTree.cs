using System.Windows.Forms;
using ObsaTec.OSV.Custom;
using ObsaTec.OSV.Data;
using osv_interlib;

namespace ObsaTec.OSV.TestSequenceEditor
{
    public delegate void ConfigNameChangedHandler(string configurationName);

    /// <summary>
    /// The tree of a test sequence: the sequence, its groups and their test cases, checked when
    /// enabled. The sequence's name can be edited in place when AllowConfigNameChange is set.
    /// </summary>
    public class TestSequenceTree : CheckableTreeView
    {
        public TestSequenceTree()
        {
            BeforeLabelEdit += (sender, e) => e.CancelEdit = !AllowConfigNameChange || e.Node.Parent != null;
            AfterLabelEdit += TestSequenceTree_AfterLabelEdit;
        }

        public bool AllowConfigNameChange
        {
            get { return LabelEdit; }
            set { LabelEdit = value; }
        }

        /// <summary>
        /// Called with the new name after the user renamed the sequence.
        /// </summary>
        public ConfigNameChangedHandler ConfigNameChanged { get; set; }

        public string ConfigurationName { get; set; }

        private void TestSequenceTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Label))
            {
                ConfigurationName = e.Label;
                if (ConfigNameChanged != null)
                {
                    ConfigNameChanged(e.Label);
                }
            }
        }
    }

    /// <summary>
    /// The root node of a test sequence, with a node per group and per test case; each node's Tag
    /// is its interlib object.
    /// </summary>
    public class TestSequenceNode : TreeNode
    {
        public TestSequenceNode(interlib_test_sequence ts)
            : base(ts.name)
        {
            Tag = ts;
            Checked = true;
            foreach (interlib_test_group tg in ts.testGroupsList)
            {
                TreeNode groupNode = new TreeNode(tg.Name) { Tag = tg, Checked = tg.executeFlag != 0 };
                foreach (interlib_test_case tc in tg.testCasesList)
                {
                    groupNode.Nodes.Add(new TreeNode(tc.Description()) { Tag = tc, Checked = tc.executeFlag != 0 });
                }
                Nodes.Add(groupNode);
            }
            Expand();
        }
    }
}
