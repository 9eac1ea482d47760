/*
 * Result holder for the snapshot command, with nothing beyond the base return data.
 */
namespace ObsaTec.Controllers.LSI2500.Diagnostics
{
    public class GetSnapshotResults : LsiDiagnosticReturnData
    {
        public GetSnapshotResults()
            : base()
        {

        }
    }
}
