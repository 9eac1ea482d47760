/*
 * Declares an internal contract whose implementers provide Save, returning a bool.
 */
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace ObsaTec.Options {
    internal interface ISGOptions {
        bool Save();
    }
}
