/*
 * Builds report lines whose label is left-aligned in a 40-character field, followed by "= value
 * unit".
 */
namespace ObsaTec.CustomClasses
{
  public static class Outputs
  {

    /// <summary>
    /// Declared as an extension, so it can be called as duration.CommandDurationMessage(); F3
    /// rounds 1.2345 to 1.235.
    /// </summary>
    public static string CommandDurationMessage(this double duration)
    {
      return string.Format("{0,-40} = {1} sec", 
                           "Duration", 
                           duration.ToString("F3"));
    }

    public static string TransferRateMessage(double xferRate)
    {
      return string.Format("{0,-40} = {1} MB/s",
                           "Average Transfer Rate",
                           xferRate.ToString("F2"));
    }
  }
}
