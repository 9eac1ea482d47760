using System;
using ObsaTec.BinaryDecode.UI;
using ObsaTec.Properties;
using ObsaTec.PythonHandlers;

namespace ObsaTec
{
    /// <summary>
    /// The tools of the main window: the binary decoder and the HSAS/HSATA python consoles.
    /// </summary>
    public partial class FormMain
    {
        /// <summary>
        /// One console per tool; closing it only hides it, so it is shown again as it was.
        /// </summary>
        private FormHsas _formHsas;
        private FormHsas _formHsata;

        partial void InitializeDecoderMenu()
        {
            _AddMenuItem(_GetMenu("Tools"), "Binary Decoder...", Resources.DecodeBinary_20x20, (s, e) =>
            {
                using (FormBinaryDecoder decoder = new FormBinaryDecoder())
                {
                    decoder.ShowDialog(this);
                }
            });
        }

        partial void InitializeHsasMenu()
        {
            _AddMenuItem(_GetMenu("Tools"), "HSAS", null, (s, e) => ShowHsas(PythonCliTypes.HSAS, ref _formHsas));
            _AddMenuItem(_GetMenu("Tools"), "HSATA", null, (s, e) => ShowHsas(PythonCliTypes.HSATA, ref _formHsata));
        }

        /// <summary>
        /// Shows the console of this tool, opening it (help and scan) the first time. A tool with
        /// no path set says so in the status bar.
        /// </summary>
        private void ShowHsas(PythonCliTypes type, ref FormHsas form)
        {
            try
            {
                if (form == null || form.IsDisposed)
                {
                    form = new FormHsas(type);
                }
                // A console whose scan found no device has closed itself.
                if (!form.IsDisposed)
                {
                    form.Show(dockPanelMain);
                }
            }
            catch (NullReferenceException ex)
            {
                SetErrStatus(ex.Message);
            }
        }
    }
}
