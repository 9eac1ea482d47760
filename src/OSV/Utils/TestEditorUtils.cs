/*
 * Shows the test sequence picker modally, centred on its parent. It returns the chosen sequence,
 * or null when the dialog closes with any result other than OK.
 */
using System.Windows.Forms;
using osv_interlib;
using ObsaTec.OSV.TestSequenceEditor;

namespace ObsaTec.OSV.Utils
{
    public class TestEditorUtils
    {
        public static interlib_test_sequence OpenTestSequence()
        {
            using (TestSequenceSelector tsSelector = new TestSequenceSelector())
            {
                tsSelector.StartPosition = FormStartPosition.CenterParent;
                if (tsSelector.ShowDialog() == DialogResult.OK)
                {
                    return tsSelector.SelectedTestSequence;
                }
                return null;
            }
        }
    }
}
