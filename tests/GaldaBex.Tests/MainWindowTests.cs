/*
 * Starts the application on a copy of the sample drives and checks that the window is registered
 * as FormMain._MainForm, that it shows the Discovered Devices pane and a File menu, and that its
 * status bar counts three devices.
 */
using System.Linq;
using System.Windows.Forms;
using ObsaTec;
using Xunit;

namespace GaldaBex.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartShowsDiscoveredDevicesPaneMenuAndStatusBar()
        {
            FormMain form = TestApp.Start(TestApp.CopySampleDrives());
            try
            {
                Assert.Same(form, FormMain._MainForm);
                Assert.Equal("Discovered Devices", FormMain._FormDevices.Text);
                Assert.True(FormMain._FormDevices.Visible);
                Assert.Contains(form.MainMenuStrip.Items.Cast<ToolStripItem>(), i => i.Text == "&File");
                Assert.Contains("3 device(s) discovered", form.StatusText);
            }
            finally
            {
                form.Close();
            }
        }
    }
}
