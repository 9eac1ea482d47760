/*
 * Dialog over the FDF folder tree that runs in one of two modes, which the caller must set in Mode
 * before the form loads. In FirmwareSelection mode only the firmware tree is shown, and the Delete
 * button becomes an OK button. OK stores the selected node's path in SelectedFirmware and closes
 * the dialog. In Manage mode a test configuration tree is added, and checked files and folders are
 * deleted from disk after confirmation, with each result reported through OnFDFMangerEvent. The
 * select and check handlers both set the button's Enabled state, so whichever fired last decides
 * it.
 */
using ObsaTec.CustomControls;
using ObsaTec.OSV.Data;
using ObsaTec.OSV.FDF;
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using ObsaTec.OSV.Custom;
using System.ComponentModel;

namespace ObsaTec.OSV.FDF
{
    public class FormFDFManager : Form
    {
        #region private members

        /// <summary>
        /// Root labels for the two trees, also used as prefixes of the paths listed in the delete
        /// confirmation.
        /// </summary>
        private string fdfRootText = "Firmware Definitions";
        private string testConfigsRootText = "Test Configurations";

        #endregion

        #region delegates
        public delegate void FDFMangerEvent(string message);
        /// <summary>
        /// Gets one message per deleted or failed item; it is checked for null before each call.
        /// </summary>
        public FDFMangerEvent OnFDFMangerEvent;
        #endregion

        #region designer

        private IContainer components;
        private Button btnClose;

        private GradientPanel gradientPanel1;
        private GroupBox groupBox1;
        private FDFTree fdfTree1;
        private ToolTip toolTip1;
        private Button btnRemoveSelected;

        #endregion

        #region constructor
        public FormFDFManager()
        {
            InitializeComponent();
            // Stays disabled until a check or selection handler enables it.
            btnRemoveSelected.Enabled = false;
            Load += new EventHandler(FormFDFManager_Load);
        }

        /// <summary>
        /// Swaps the button's click handler instead of adding a second one, so OK never also
        /// deletes.
        /// </summary>
        void FormFDFManager_Load(object sender, EventArgs e)
        {
            if ((Mode == FDFManagerMode.FirmwareSelection))
            {
                fdfTree1.Mode = FDFTreeMode.Selection;
                btnRemoveSelected.Text = "OK";
                btnRemoveSelected.Click -= new EventHandler(btnRemoveSelected_Click);
                btnRemoveSelected.Click += new EventHandler(btnSelect_Click);
                toolTip1.SetToolTip(btnRemoveSelected, "Select a firmware file");
            }
            else
            {
                fdfTree1.Mode = FDFTreeMode.Manage;
            }
            // Runs after the mode is applied, since InitializeTree reads Mode as well.
            InitializeTree();
        }

        void InitializeTree()
        {
            //Initialize FDF/Configs tree
            FDFRootNode = fdfTree1.AddRootNode(PathUtils.FDFPath, fdfRootText);
            // Outside Manage mode, TestConfigRootNode stays null.
            if (Mode == FDFManagerMode.Manage)
                TestConfigRootNode = fdfTree1.AddRootNode(PathUtils.TestConfigsPath, testConfigsRootText);
        }
        /// <summary>
        /// In management mode the Delete key runs the delete handler directly, whether or not the
        /// button is enabled. The firmware picker deletes nothing.
        /// </summary>
        void fdfTree1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && Mode == FDFManagerMode.Manage)
            {
                btnRemoveSelected_Click(null, null);
            }
        }

        /// <summary>
        /// Set by InitializeTree. The delete handler uses the FilePath of each root to turn node
        /// paths into relative ones.
        /// </summary>
        FDFTreeRootNode FDFRootNode
        {
            get;
            set;
        }

        FDFTreeRootNode TestConfigRootNode
        {
            get;
            set;
        }

        #endregion

        #region  event handlers
       
        void btnSelect_Click(object sender, EventArgs e)
        {
            // With no selection the click does nothing and the dialog stays open.
            if (fdfTree1.SelectedNode != null)
            {
                SelectedFirmware = ((FDFTreeNode)fdfTree1.SelectedNode).FilePath;
                // Setting DialogResult closes the modal dialog.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Lists every checked node of both trees in one confirmation message, then deletes them
        /// with FDF nodes first and config nodes after.
        /// </summary>
        void btnRemoveSelected_Click(object sender, EventArgs e)
        {
            //String builder for confirmation dialog
            StringBuilder items = new StringBuilder("Below listed items & its sub items will be deleted, do you want to continue?");

            //Get all selected FDF nodes
            List<TreeNode> fdfNodes = new List<TreeNode>();
            fdfTree1.GetCheckedNodes(FDFRootNode, false, true, fdfNodes);

            //Append selected FDF items to confirmation dialog
            FDFTreeNode fdfNode;
            string pathFDFLevel;
            foreach (TreeNode node in fdfNodes)
            {
                if (node is FDFTreeNode)
                {
                    fdfNode = node as FDFTreeNode;
                    // Strips the root path so the message shows a relative path. For example, root
                    // R\FDF and node R\FDF\P1\C1 appear as Firmware Definitions\P1\C1.
                    pathFDFLevel = fdfNode.FilePath.Substring(FDFRootNode.FilePath.Length);
                    items.AppendFormat("\t{0}{1}{2}", Environment.NewLine, fdfRootText, pathFDFLevel);
                }
            }

            //Get all selected Test Config nodes
            List<TreeNode> configNodes = new List<TreeNode>();
            fdfTree1.GetCheckedNodes(TestConfigRootNode, false, true, configNodes);

            //Append all selected Test Config nodes to confirmation dialog
            FDFTreeNode configNode;
            string pathConfigLevel;
            foreach (TreeNode node in configNodes)
            {
                if (node is FDFTreeNode)
                {
                    configNode = node as FDFTreeNode;
                    pathConfigLevel = configNode.FilePath.Substring(TestConfigRootNode.FilePath.Length);
                    items.AppendFormat("\t{0}{1}{2}", Environment.NewLine, testConfigsRootText, pathConfigLevel);
                }
            }

            //copy all to list if deletion is needed from 2 tress
            List<TreeNode> allNodes = new List<TreeNode>();
            allNodes.AddRange(fdfNodes);
            allNodes.AddRange(configNodes);

            //show confirmation dialog and take action
            if (DialogResult.Yes == MessageBox.Show(items.ToString(), "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Information))
            {
                // Folders are deleted with their contents. Each node is removed from the tree only
                // after its file or folder is gone, so a delete that throws leaves that node in
                // place, is reported, and the rest are still deleted.
                int failures = 0;
                foreach (TreeNode node in allNodes)
                {
                    try
                    {
                        if (node is FDFTreeFolderNode)
                        {
                            Directory.Delete(((FDFTreeFolderNode)node).FilePath, true);
                            if (OnFDFMangerEvent != null)
                                OnFDFMangerEvent(string.Format("Successfully removed FDF item '{0}'", ((FDFTreeFolderNode)node).FilePath));
                        }
                        else if (node is FDFTreeFileNode)
                        {
                            File.Delete(((FDFTreeFileNode)node).FilePath);
                            if (OnFDFMangerEvent != null)
                                OnFDFMangerEvent(string.Format("Successfully removed FDF item '{0}'", ((FDFTreeFileNode)node).FilePath));
                        }

                        node.Remove();
                    }
                    catch (Exception ex)
                    {
                        failures++;
                        if (OnFDFMangerEvent != null)
                            OnFDFMangerEvent(string.Format("Unable to remove FDF item '{0}': {1}", ((FDFTreeNode)node).FilePath, ex.Message));
                    }
                }

                //new sequence list to be initialized
                if (configNodes.Count > 0)
                {
                    // Runs whenever any config node was checked, whether or not its delete
                    // succeeded.
                    TestConfigurationProvider.Instance.InitializeSequenceList();
                }
                // The summary only counts failures, because each success was already reported per
                // item.
                if (failures == 0)
                    MessageBox.Show("Deleted selected items successfully", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(string.Format("{0} of the selected items could not be deleted", failures), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        void fdfTree1_AfterSelect(object sender, TreeViewEventArgs e)
        {

            // Only a selected .dob file enables the button, and the extension must match exactly,
            // including case.
            if (fdfTree1.SelectedNode != null && (Path.GetExtension(((FDFTreeNode)fdfTree1.SelectedNode).FilePath) == ".dob"))
                btnRemoveSelected.Enabled = true;
            else
                btnRemoveSelected.Enabled = false;

        }
        void fdfTree1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // The two roots are taken out, so a checked root on its own does not enable the
            // button.
            List<TreeNode> checkedNodes = fdfTree1.GetCheckedNodes();
            checkedNodes.Remove(FDFRootNode);
            checkedNodes.Remove(TestConfigRootNode);

            if (checkedNodes.Count > 0)
                btnRemoveSelected.Enabled = true;
            else
                btnRemoveSelected.Enabled = false;
        }
        #endregion

        #region properties
        /// <summary>
        /// Read in Load, so it has to be set before the form is shown.
        /// </summary>
        public FDFManagerMode Mode
        {
            get;set;
        }

        /// <summary>
        /// Path of the node selected when OK was taken, or null when nothing was picked. It is
        /// kept at OK because under Mono the tree has no selected node once the form has closed.
        /// </summary>
        public string SelectedFirmware
        {
            get; private set;
        }
        #endregion

        #region Designer Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnClose has DialogResult Cancel and is the form's CancelButton, so Esc closes the
        /// dialog. The tree starts in Generate mode until Load replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnClose = new System.Windows.Forms.Button();
            this.gradientPanel1 = new ObsaTec.CustomControls.GradientPanel(this.components);
            this.btnRemoveSelected = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fdfTree1 = new FDFTree();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gradientPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(524, 455);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // gradientPanel1
            // 
            this.gradientPanel1.Controls.Add(this.btnRemoveSelected);
            this.gradientPanel1.Controls.Add(this.groupBox1);
            this.gradientPanel1.Controls.Add(this.btnClose);
            this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gradientPanel1.EnableMouseEvents = false;
            this.gradientPanel1.EndColor = System.Drawing.Color.LightGray;
            this.gradientPanel1.IsSelected = false;
            this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.gradientPanel1.Name = "gradientPanel1";
            this.gradientPanel1.Size = new System.Drawing.Size(611, 490);
            this.gradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.gradientPanel1.TabIndex = 3;
            // 
            // btnRemoveSelected
            // 
            this.btnRemoveSelected.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveSelected.Location = new System.Drawing.Point(443, 455);
            this.btnRemoveSelected.Name = "btnRemoveSelected";
            this.btnRemoveSelected.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveSelected.TabIndex = 3;
            this.btnRemoveSelected.Text = "&Delete";
            this.toolTip1.SetToolTip(this.btnRemoveSelected, "Deletes selected items");
            this.btnRemoveSelected.UseVisualStyleBackColor = true;
            this.btnRemoveSelected.Click += new System.EventHandler(this.btnRemoveSelected_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.fdfTree1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(587, 437);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "FDFs";
            // 
            // fdfTree1
            // 
            this.fdfTree1.CheckBoxes = true;
            this.fdfTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fdfTree1.ImageIndex = 0;
            this.fdfTree1.Location = new System.Drawing.Point(3, 16);
            this.fdfTree1.Mode = ObsaTec.OSV.FDF.FDFTreeMode.Generate;
            this.fdfTree1.Name = "fdfTree1";
            this.fdfTree1.SelectedImageIndex = 0;
            this.fdfTree1.Size = new System.Drawing.Size(581, 418);
            this.fdfTree1.TabIndex = 0;
            this.toolTip1.SetToolTip(this.fdfTree1, "Select nodes and press delete to remove items");
            this.fdfTree1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.fdfTree1_AfterCheck);
            this.fdfTree1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.fdfTree1_AfterSelect);
            this.fdfTree1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.fdfTree1_KeyUp);
            // 
            // FormFDFManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(611, 490);
            this.Controls.Add(this.gradientPanel1);
            this.Name = "FormFDFManager";
            this.Text = "FDF Manager";
            this.gradientPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
