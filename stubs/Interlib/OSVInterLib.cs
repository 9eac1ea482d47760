// Stands in for: OSVInterLib, the older name of the test-engine library. The program uses only
// EyeScopeStatus from it (src/Eyescope/MainEyeScopeForm.cs), and the program's own code fixes the
// values: CaptureEyeData returns 1 on success and -3 when stopped, EyeDiagram.DrawImage returns 1
// when it drew the eye.

namespace OSVInterLib
{
    public static class EyeScopeStatus
    {
        public enum Status
        {
            ES_STATUS_SUCCESS = 1,
            ES_STATUS_ABORT = -3
        }

        public enum GenerateEyeStatus
        {
            SUCCESS_DATA_AVAILABLE = 1
        }
    }
}
