/*
 * A serializable data contract that pairs a firmware string with a path string.
 */
using System;
using System.Runtime.Serialization;

namespace ObsaTec.CustomClasses
{
    [Serializable()]
    [DataContract]
    public class FirmwareFilesHistoryItem
    {
        [DataMember]
        public string Firmware { get; set; }

        [DataMember]
        public string Path { get; set; }
    }
}
