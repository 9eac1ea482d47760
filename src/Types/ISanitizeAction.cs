namespace ObsaTec.Types
{
    /// <summary>
    /// Marks the SAS and SATA sanitize action types that ASanitize takes.
    /// </summary>
    public interface ISanitizeAction
    {
    }
}
