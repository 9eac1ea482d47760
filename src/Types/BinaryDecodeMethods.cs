/*
 * Turns a binary event log file into a readable report, either by parsing it in process or by
 * handing it to an external decoder program that the user picks in a file dialog.
 */
using System.Windows.Forms;
using System.IO;
using ObsaTec.Controllers.LSI2500;
using ObsaTec.EventLogs;
using ObsaTec;

namespace ObsaTec.Types
{
    public sealed class BinaryDecodeMethods
    {
        public static string EventLogDecoder(string fileToDecode)
        {
            string report = string.Empty;
            //read the data from event log
            bool correctFormat = false;

            // The whole file is loaded at once, and an empty file makes the data[0] check below
            // throw.
            byte[] data = File.ReadAllBytes(fileToDecode);
            // Masks the upper four bits of the first byte. A first byte of 0x3C gives 0x30, which
            // is not 0xA0, so the in-process decoder is used. A first byte of 0xA5 gives 0xA0 and
            // takes the external decoder path.
            if ((data[0] & 0xF0) != 0xA0)
            {
                correctFormat = true;
            }            
            
            //if its correct format
            if (correctFormat)
            {
                //decode now
                SsdEventLog  eventLogData = new SsdEventLog(data);
                //get the report string
                report = eventLogData.ToString();
            }
            else
            {
                //attempt to find the decoder
                string decoderPath = string.Empty;
                OpenFileDialog decoderPathWindow = new OpenFileDialog();
                decoderPathWindow.Filter = "Event Log Dump exe (*.exe)|*.exe";
                decoderPathWindow.CheckFileExists = true;
                decoderPathWindow.CheckPathExists = true;
                decoderPathWindow.Multiselect = false;
                decoderPathWindow.ShowReadOnly = false;
                decoderPathWindow.Title = "Select the dump_event_log.exe to decode the event log...";

                // If the dialog is cancelled, decoderPath stays empty and is still passed to the
                // decoder call below.
                DialogResult res = decoderPathWindow.ShowDialog();
                if (res == DialogResult.OK)
                {
                    decoderPath = decoderPathWindow.FileName;
                }

                //invocation of the dump_event_log.exe
                report = DeviceEventLog.Decode(decoderPath, fileToDecode);
            }

            //return the report
            return report;
        }
    }
}
