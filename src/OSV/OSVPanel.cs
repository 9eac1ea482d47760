/*
 * Hosts the OSV workspace as a docking panel. The constructor keeps the main form, switches to
 * single-document docking and a custom theme, and then builds the three docked views. A drive list
 * goes on the left, the test sequence view goes on the right, and a report captioned "OSV Log"
 * fills the document area. The views are created and shown once, during construction, and no
 * references to them are kept.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ObsaTec.OSV
{
    public class OSVPanel : DockPanel
    {
        FormMain _formMain;
        private System.ComponentModel.IContainer components;

        public OSVPanel(FormMain formMain)
        {
            InitializeComponent();
            _formMain = formMain;
            DocumentStyle = DocumentStyle.DockingSdi;
            // The theme must be set before anything is shown in the panel.
            Theme = new CustomControls.DockTheme();
            // Runs after the theme is assigned, so every docked view is shown with that theme
            // already in place.
            InitializeControls();
        }

        private void InitializeControls()
        {
            OSVDrivesList osvDriveList = new OSVDrivesList();
            // Passing this panel as the host is what docks the view here instead of floating it.
            osvDriveList.Show(this, DockState.DockLeft);

            OSVTestSequenceDockContent osvTestSequence = new OSVTestSequenceDockContent();
            osvTestSequence.Show(this, DockState.DockRight);

            FormRtfReport rpt = new FormRtfReport { Text = "OSV Log" };
            rpt.Show(this, DockState.Document);
        }

        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container; the base class still runs in
            // both cases.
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
            this.SuspendLayout();
            // 
            // OSVPanel
            // 
            this.Name = "OSVPanel";
            this.Size = new System.Drawing.Size(989, 609);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
