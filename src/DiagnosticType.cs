/*
 * Names the diagnostic family, with explicit values 0 to 2.
 */
namespace ObsaTec {
    public enum DiagnosticType {
        LSI_SandForce = 0,
        TDD = 1,
        Unknown = 2
    }
}
