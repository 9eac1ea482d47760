namespace ObsaTec.SATA.Logs
{
    /// <summary>
    /// SUMMARY SMART ERROR LOG Page (PAGE 1) (0x01). Mandatory. 512 bytes.
    /// </summary>
    [CustomAttributes.PageID(1, Name = "Summary SMART Error Log")]
    public class SummarySmartErrorLog : IAtaLogAddress
    {
    }
}
