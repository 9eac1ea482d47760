/*
 * Sets the parameter block for the snapshot command: its action code, one sector for the E0h
 * command write and one sector for each E1h data read.
 */
namespace ObsaTec.Controllers.LSI2500.Diagnostics
{
    /// <summary>
    /// GetSnapshot parameter block implementation
    /// </summary>
    public class GetSnapshotParameterBlock : LsiDiagnosticParameterBlock
    {
        public GetSnapshotParameterBlock()
        {
            _actionCode = DiagnosticActionCode.GetSnapshot;
            _cmdSectorCount = 1;
            _xfrSectorCount = 1;
        }
    }
}
