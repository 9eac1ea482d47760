namespace ObsaTec.CustomClasses
{
    /// <summary>
    /// What a command leaves for PrintResults. Status is null until the command ran, then 0 (or
    /// a library status code), a SenseData, an AtaError or the Exception it threw.
    /// </summary>
    public class GenericCommandResults
    {
        public TestDevice Device;
        public object Status;
        public double Duration;

        public GenericCommandResults()
        {
        }
    }
}
