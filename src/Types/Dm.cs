namespace ObsaTec.Types
{
    /// <summary>
    /// The status a diagnostic step leaves when it succeeded; commands set Status = 0 then.
    /// </summary>
    public enum Dm
    {
        NO_ERROR = 0
    }
}
