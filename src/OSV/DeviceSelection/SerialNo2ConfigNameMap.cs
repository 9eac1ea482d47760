namespace ObsaTec.OSV.DeviceSelection
{
    /// <summary>
    /// The test configuration last chosen for a drive; the list is kept as JSON in the settings.
    /// </summary>
    public class SerialNo2ConfigNameMap
    {
        public string SerialNumber { get; set; }
        public string ConfigName { get; set; }
    }
}
