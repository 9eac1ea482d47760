/*
 * Holds the settings for a code download command: Mode pairs a name and number with a flag telling
 * whether offsets are used, and CodeDownloadParameters carries a Mode, a file path and a transfer
 * length as command arguments.
 */
using ObsaTec.AbstractFactory;
using ObsaTec.ExceptionHandlers;

namespace ObsaTec.CodeDownload
{
    /// <summary>
    /// Define Native and SCSI modified mode
    /// 
    /// Name : { Value , UseOffsets }
    /// 
    /// </summary>
    public abstract class Mode 
    {
        public int      Value;
        public string   Name;
        public bool     UseOffsets;

        public Mode(string name, int value, bool useOffsets)
        {
            Name = name;
            Value = value;
            UseOffsets = useOffsets;
        }
    }

    public class CodeDownloadParameters : CommandArgs
    {
        public string               FilePath;
        public Mode                 Mode;
        public int                  TransferLength;
    }
}
