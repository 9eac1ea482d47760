/*
 * Tree view with checkboxes that keeps check states consistent. Checking or unchecking a node
 * pushes that state down to every descendant, then re-evaluates its ancestors, checking a parent
 * only when all its children are checked. The work is driven entirely by AfterCheck, which fires
 * again for each programmatic change, so three shared flags record which phase is running and
 * which call started it. Separate methods collect checked nodes, either across the whole tree or
 * below a given node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ObsaTec.OSV.Custom
{
    public class CheckableTreeView : TreeView
    {
        /// <summary>
        /// Phase flags shared across nested AfterCheck calls. userInputLock is set by the outermost
        /// call and cleared only when that call finishes, so nested calls never start a new
        /// cascade.
        /// </summary>
        bool downInprogress = false;
        bool upInprogress = false;
        bool userInputLock = false;

        public CheckableTreeView()
            : base()
        {
            this.CheckBoxes = true;
            this.AfterCheck += new TreeViewEventHandler(CheckableTreeView_AfterCheck);
        }

        private void CheckableTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            CheckNodes(e.Node, e.Node.Checked);
        }

        /// <summary>
        /// Recursion happens through events: each Checked assignment here raises AfterCheck, which
        /// re-enters this method for the changed node. Example: parent P has children A (checked)
        /// and B. Checking B first sets B's children, then checks P because all of P's children are
        /// now checked, and P's own call then evaluates P's parent.
        /// </summary>
        private void CheckNodes(TreeNode node, bool check)
        {
            //To decide whether this node resets the lock
            bool clearLockOnLevel = false;
            bool clearLockOnFurtherLevel = false;

            //To decide that the lock has just been placed.
            if (!userInputLock)
            {
                userInputLock = true;
                downInprogress = true;
                clearLockOnLevel = true;
            }

            if (node.Checked != check)
            {
                node.Checked = check;
            }

            if (downInprogress)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    if (childNode.Checked != check)
                    {
                        childNode.Checked = check;
                    }
                }
                // Only the outermost call switches to the upward phase, after every nested
                // downward call has returned, so ancestor updates never push state back down to
                // siblings.
                if (clearLockOnLevel)
                {
                    downInprogress = false;
                    upInprogress = true;
                    //This will make sure that we will now go back and check the ones that also need checking 
                    clearLockOnFurtherLevel = true;
                }
            }

            bool allSiblingsAreChecked;
            
            if (upInprogress)
            {
                if (node.Parent != null)
                {
                    allSiblingsAreChecked = true;
                    foreach (TreeNode siblingNode in node.Parent.Nodes)
                    {
                        if (!siblingNode.Checked)
                        {
                            allSiblingsAreChecked = false;
                            break;
                        }
                    }
                    // A parent whose state is already right is left alone, which raises no event
                    // and stops the upward cascade there.
                    if (allSiblingsAreChecked && !node.Parent.Checked)
                    {
                        node.Parent.Checked = true;
                    }
                    else if (!allSiblingsAreChecked && node.Parent.Checked)
                    {
                        node.Parent.Checked = false;
                    }
                }
                if (clearLockOnFurtherLevel)
                {
                    upInprogress = false;
                    userInputLock = false;
                }
            }
        }

        public TreeNode[] CheckedNodes
        {
            get
            {
                List<TreeNode> list = GetCheckedNodes();
                return list.ToArray();
            }
        }

        public List<TreeNode> GetCheckedNodes()
        {
            List<TreeNode> checkedNodes = new List<TreeNode>();
            foreach (TreeNode node in Nodes)
            {
                PopulateCheckedNodes(node, checkedNodes);
            }
            return checkedNodes;
        }


        /// <summary>
        /// Walks below startNode without adding startNode itself. When includeCheckedSubNodes is
        /// false, a checked node's descendants are skipped and that node is not expanded; other
        /// nodes are expanded before their children are visited.
        /// </summary>
        internal void GetCheckedNodes(TreeNode startNode, bool includeCheckedSubNodes, bool expand, List<TreeNode> checkedNodes)
        {
            foreach (TreeNode node in startNode.Nodes)
            {
                if (node.Checked)
                {
                    checkedNodes.Add(node);
                    if (!includeCheckedSubNodes)
                    {
                        continue;
                    }
                }
                if (expand)
                {
                    node.Expand();
                }
                GetCheckedNodes(node, includeCheckedSubNodes, expand, checkedNodes);
            }
        }
        /// <summary>
        /// Pre-order depth-first walk, so parents come before their descendants in the list.
        /// </summary>
        private void PopulateCheckedNodes(TreeNode node, List<TreeNode> checkedNodes)
        {
            if (node.Checked)
            {
                checkedNodes.Add(node);
            }
            foreach (TreeNode childNode in node.Nodes)
            {
                PopulateCheckedNodes(childNode, checkedNodes);
            }
        }

      
    }
}
