namespace ObsaTec.SATA.Logs
{
    /// <summary>
    /// Marks a class that decodes one ATA log address; LogDefinitions finds them by their PageID.
    /// </summary>
    public interface IAtaLogAddress
    {
    }
}
