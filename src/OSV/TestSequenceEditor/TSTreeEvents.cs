/*
 * Names the open, edit and save events of the test-sequence tree.
 */
namespace ObsaTec.OSV.TestSequenceEditor {
    public enum TSTreeEvents {
        Open,
        Edit,
        Save
    }
}
