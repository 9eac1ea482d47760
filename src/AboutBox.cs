using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ObsaTec.Properties;

namespace ObsaTec
{
    /// <summary>
    /// Help → About: the program's title, version, description and the licence attributions.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "About " + AssemblyTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // Hides the maximise and minimise boxes and the taskbar button, so the window behaves
            // as a child dialog.
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(460, 320);

            PictureBox logo = new PictureBox { Image = Resources.ObsaTec_Logo_112x32, SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(12, 12) };
            // Derives the bold font from the form's own font, so it keeps the same family and
            // size.
            Label labelProduct = new Label { Text = AssemblyTitle + "  " + AssemblyVersion, AutoSize = true, Location = new Point(140, 12), Font = new Font(Font, FontStyle.Bold) };
            Label labelDescription = new Label { Text = AssemblyDescription + "\n" + AssemblyCopyright, AutoSize = true, Location = new Point(140, 34) };
            TextBox textBoxAttributions = new TextBox { Multiline = true, ReadOnly = true, TabStop = false, ScrollBars = ScrollBars.Vertical, Location = new Point(12, 80), Size = new Size(436, 190), Text = Resources.GaldaBex_License_Attributions };
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(373, 282) };
            // With AcceptButton set, Enter presses OK, and its DialogResult closes a dialog opened
            // with ShowDialog.
            AcceptButton = buttonOk;
            Controls.AddRange(new Control[] { logo, labelProduct, labelDescription, textBoxAttributions, buttonOk });
        }

        /// <summary>
        /// Returns the first attribute of type T declared on the executing assembly itself (inherit
        /// is false), or null when there is none.
        /// </summary>
        private static T _Attribute<T>() where T : System.Attribute
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);
            return attributes.Length == 0 ? null : (T)attributes[0];
        }

        public string AssemblyTitle
        {
            get
            {
                AssemblyTitleAttribute title = _Attribute<AssemblyTitleAttribute>();
                // Falls back to Globals._APP_NAME when the title attribute is missing or its title
                // is empty.
                return title != null && title.Title != string.Empty ? title.Title : Globals._APP_NAME;
            }
        }

        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string AssemblyDescription
        {
            // Gives an empty string when the attribute is absent.
            get { AssemblyDescriptionAttribute a = _Attribute<AssemblyDescriptionAttribute>(); return a == null ? string.Empty : a.Description; }
        }

        public string AssemblyCopyright
        {
            get { AssemblyCopyrightAttribute a = _Attribute<AssemblyCopyrightAttribute>(); return a == null ? string.Empty : a.Copyright; }
        }
    }
}
