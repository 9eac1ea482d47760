/*
 * Delegate signatures for reporting the start, progress and completion of a long-running
 * operation, each carrying the OSVDevice it concerns.
 */
namespace ObsaTec.OSV.Custom
{
    public class LongRunningOperationHandles
    {
        public delegate void OperationInProgress(int progress, LongRunningOperationMessage message, OSVDevice osvDevice);
        public delegate void OperationCompleted(bool passed, string message, OSVDevice osvDevice);
        public delegate void OperationStarted(string message, OSVDevice osvDevice);

    }
}
