using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObsaTec.Properties;

namespace ObsaTec.Options
{
    /// <summary>
    /// Tools → Options: a tab per options page. OK saves every page, then the settings file.
    /// </summary>
    public class FormOptions : Form
    {
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        private readonly List<ISGOptions> _pages = new List<ISGOptions>();

        public FormOptions()
        {
            Text = "Options";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // Chained assignment: all three become false.
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(440, 300);

            _AddPage("General", new GeneralOptions());
            _AddPage("OSV", new OSVOptions());

            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };
            // Runs on click before the dialog closes. The OK result is fixed by the button, so a
            // page's Save result cannot keep the form open.
            buttonOk.Click += (s, e) => Save();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { buttonCancel, buttonOk });
            Controls.Add(_tabs);
            Controls.Add(buttons);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        private void _AddPage(string title, UserControl page)
        {
            TabPage tab = new TabPage(title);
            page.Dock = DockStyle.Fill;
            tab.Controls.Add(page);
            _tabs.TabPages.Add(tab);
            // Every page must implement ISGOptions, or the cast throws while the form is built.
            // Pages are saved in the order they were added.
            _pages.Add((ISGOptions)page);
        }

        public void Save()
        {
            foreach (ISGOptions page in _pages)
            {
                // The returned bool is not used.
                page.Save();
            }
            // Written once, after every page has set its values; Cancel writes nothing.
            Settings.Default.Save();
        }
    }

    /// <summary>
    /// The settings the program reads that have no page of their own: where python and the HSAS
    /// and HSATA scripts are, sounds, and password protection of the archives it writes.
    /// </summary>
    public class GeneralOptions : UserControl, ISGOptions
    {
        private readonly TextBox _pythonPath = new TextBox { Width = 300 };
        private readonly TextBox _hsasPath = new TextBox { Width = 300 };
        private readonly TextBox _hsataPath = new TextBox { Width = 300 };
        private readonly CheckBox _playSounds = new CheckBox { Text = "Play sounds", AutoSize = true };
        private readonly CheckBox _passwordProtectArchives = new CheckBox { Text = "Password protect archives", AutoSize = true };

        public GeneralOptions()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
            panel.Controls.AddRange(new Control[]
            {
                new Label { Text = "Python folder (holds python.exe)", AutoSize = true }, _pythonPath,
                new Label { Text = "HSAS folder (holds hsas.py)", AutoSize = true }, _hsasPath,
                new Label { Text = "HSATA folder (holds hsata.py)", AutoSize = true }, _hsataPath,
                _playSounds, _passwordProtectArchives
            });
            Controls.Add(panel);

            // Fields start from the stored settings and change them only in Save, so Cancel leaves
            // the settings as they were.
            _pythonPath.Text = Settings.Default.PythonPath;
            _hsasPath.Text = Settings.Default.HsasPath;
            _hsataPath.Text = Settings.Default.HsataPath;
            _playSounds.Checked = Settings.Default.PlaySounds;
            _passwordProtectArchives.Checked = Settings.Default.PasswordProtectArchives;
        }

        public bool Save()
        {
            // Paths are stored trimmed; their default is ".".
            Settings.Default.PythonPath = _pythonPath.Text.Trim();
            Settings.Default.HsasPath = _hsasPath.Text.Trim();
            Settings.Default.HsataPath = _hsataPath.Text.Trim();
            Settings.Default.PlaySounds = _playSounds.Checked;
            Settings.Default.PasswordProtectArchives = _passwordProtectArchives.Checked;
            return true;
        }
    }
}
