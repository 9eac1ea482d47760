/*
 * Plain record of one drive's test outcome, serialized into the JSON history.
 */
namespace ObsaTec.OSV.Custom
{
    public class DriveTestResults
    {
        public string serialNumber;
        public string testsResult;
        public string timeStamp;
        public string driveDataPath;
    }
}
