/*
 * Maps byte spans of a SMART attribute's raw data to named values. Each span is tagged with the
 * derived item it feeds, such as a temperature or life used. Also holds the page parameters for
 * reading and writing SMART logs.
 */
namespace ObsaTec.SATA.SMART {
    public enum CalculatedItems {
        None,
        CurrentTemperature,
        LowestTemperature,
        MaxTemperature,
        LifeUsed
    }

    public struct SmartRawDataUsage {
        public int AttributeID;
        public int StartByte;
        public int EndByte;
        public string Name;
        public CalculatedItems ItemCode;
    }

    public struct SmartReadLogParameters {
        public int LogAddress;
        public int PageCount;
    }

    public struct SmartWriteLogParameters {
        public int LogAddress;
        public int PageCount;
        public byte[] SmartLogData;
    }
}
