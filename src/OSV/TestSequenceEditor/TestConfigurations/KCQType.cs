/*
 * Defines three enum values, K, C and Q, for test configurations.
 */
namespace ObsaTec.OSV.TestSequenceEditor.TestConfigurations {
    public enum KCQType {
        K,
        C,
        Q
    }
}
