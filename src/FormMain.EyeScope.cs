using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObsaTec.Eyescope;
using ObsaTec.Properties;
using sndk_interlib;

namespace ObsaTec
{
    /// <summary>
    /// The eye scope of the main window: eye diagrams of the selected drives' ports.
    /// </summary>
    public partial class FormMain
    {
        partial void InitializeEyeScopeMenu()
        {
            _AddMenuItem(_GetMenu("Test"), "Eye Diagram...", Resources.GenerateEye, eyeDiagramToolStripMenuItem_Click);
            _AddToolButton("Eye Diagram", Resources.GenerateEye, eyeDiagramToolStripMenuItem_Click);
        }

        /// <summary>
        /// Asks which of the selected NVMe and AHCI drives to open, with which ports, then opens
        /// the eye scope for them.
        /// </summary>
        private void eyeDiagramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Dictionary<TestDevice, EyeConfiguration.config> configurations = EyeScopeConfigurations();
            if (configurations.Count == 0)
            {
                SetErrStatus("Select an NVMe or AHCI drive for the eye diagram");
                return;
            }

            EyescopeConfigurationForm eyescopeConfigurationForm = new EyescopeConfigurationForm();
            eyescopeConfigurationForm.InitilizeControls(configurations, true);
            if (eyescopeConfigurationForm.ShowDialog(this) == DialogResult.OK && eyescopeConfigurationForm.getSelectedConfigurations().Count > 0)
            {
                OpenEyeScope(eyescopeConfigurationForm.getSelectedConfigurations(), eyescopeConfigurationForm.GenerateEyeImmediately);
            }
        }

        /// <summary>
        /// The selected NVMe and AHCI drives, each with the eye scope's own starting configuration
        /// (as its add-device makes it): port 0, once.
        /// </summary>
        public Dictionary<TestDevice, EyeConfiguration.config> EyeScopeConfigurations()
        {
            return _FormDevices.SelectedDevices
                .Where(td => td.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_PCIE_INTERFACE || td.DevInterface == INTERLIB_SNDK_DEVICE_INTERFACE.INTERLIB_SNDK_AHCI_INTERFACE)
                .ToDictionary(td => td, td => new EyeConfiguration.config { channel = new List<int> { 0 }, iterationCount = 1 });
        }

        /// <summary>
        /// Opens an eye scope window with a tab per device; generateNow starts every eye at once.
        /// </summary>
        public MainEyeScopeForm OpenEyeScope(Dictionary<TestDevice, EyeConfiguration.config> configurations, bool generateNow)
        {
            MainEyeScopeForm eyeScope = new MainEyeScopeForm();
            eyeScope.init(configurations, generateNow);
            eyeScope.Show();
            return eyeScope;
        }
    }
}
