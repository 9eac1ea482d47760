/*
 * Reads an event log file into memory and decodes it with one of two decoders, chosen by the first
 * byte, returning the decoded text.
 */
using System;
using ObsaTec.BinaryDecode.UI;
using System.IO;
using ObsaTec.Controllers.LSI2500;
using ObsaTec.EventLogs;

namespace ObsaTec.Types
{
    public sealed class EventlogDecoder : IBinaryDecoder
    {
        public string Decode(string fileToDecode, string[] decodeDefinitionFiles, FormBinaryDecoder.Tools sourceTool, string productName)
        {
            string results = string.Empty;
            bool isLsiLog = false;
            byte[] bytes = File.ReadAllBytes(fileToDecode);
            // If the high four bits of the first byte are anything but 0xA, the bytes go to
            // SsdEventLog. Otherwise, the path and the definition file ending in
            // dump_event_log.exe (null if none matches) go to DeviceEventLog. An empty file throws
            // here.
            if ((bytes[0] & 0xF0) != 0xA0)
                isLsiLog = true;
            if (isLsiLog)
            {
                SsdEventLog sLog     = new SsdEventLog(bytes);
                results              =  sLog.ToString();
            }
            else
            {
                string flashEventMap = Array.Find(decodeDefinitionFiles, n => n.EndsWith("dump_event_log.exe"));
                results  = DeviceEventLog.Decode(flashEventMap, fileToDecode, productName);
            }
            return results;
        }
    }
}
