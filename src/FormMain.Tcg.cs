using System;
using ObsaTec.Properties;
using ObsaTec.TCG.UI;

namespace ObsaTec
{
    /// <summary>
    /// The "Test" menu of the main window: TCG test cases, and the hooks of the other test windows
    /// (OSV sequences, eye scope, panic log), each implemented in its own part.
    /// </summary>
    public partial class FormMain
    {
        partial void InitializeOsvMenu();
        partial void InitializeEyeScopeMenu();
        partial void InitializePanicLogMenu();

        partial void InitializeTestMenu()
        {
            _AddTcgMenu();
            InitializeOsvMenu();
            InitializeEyeScopeMenu();
            InitializePanicLogMenu();
        }

        private void _AddTcgMenu()
        {
            _AddMenuItem(_GetMenu("Test"), "TCG Test Cases...", Resources.tcg_24x24, tcgTestCasesToolStripMenuItem_Click);
        }

        /// <summary>
        /// Opens the TCG test cases window for each selected drive.
        /// </summary>
        private void tcgTestCasesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_FormDevices.SelectedDevices.Count == 0)
            {
                SetErrStatus("No device selected");
                return;
            }
            foreach (TestDevice td in _FormDevices.SelectedDevices)
            {
                new FormTcgTestCasesUI(td).Show(this);
            }
        }
    }
}
