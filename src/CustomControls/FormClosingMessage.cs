/*
 * A small notice form whose content is built entirely by InitializeComponent.
 */
using System.Windows.Forms;

namespace ObsaTec.CustomControls
{
    public partial class FormClosingMessage : Form
    {
        public FormClosingMessage()
        {
            InitializeComponent();
        }
    }
}
