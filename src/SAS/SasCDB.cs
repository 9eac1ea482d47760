/*
 * Decodes SCSI defect list data in the extended physical format into one ExPhysicalDefect per
 * 8-byte descriptor. Each descriptor holds a 4-byte big-endian die number, one byte each for chip
 * select and channel, and a 2-byte big-endian erase block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObsaTec.SAS
{
    public abstract class DefectListFormat
    {
        public enum Formats
        {
            EX_PHYSICAL_DEFECT = 0x6,
        }

        /// <summary>
        /// Implementations split raw list data into descriptor objects of their own format.
        /// </summary>
        public abstract DefectListFormat[] GetDescriptors(byte[] data, int defectListFormat);
    }

    public class ExPhysicalDefect : DefectListFormat
    {
        public const int Length = 8;
        /// <summary>
        /// Mirrors the enum member so callers can compare a list's format code against this class.
        /// </summary>
        public const int Format = (int)DefectListFormat.Formats.EX_PHYSICAL_DEFECT;
        private long _die;
        private int _chipSelect;
        private int _channel;
        private int _eraseBlk;


        public long Die { get { return _die; } }
        public int ChipSelect { get { return _chipSelect; } }
        public int Channel { get { return _channel; } }
        public int EraseBlock { get { return _eraseBlk; } }


        public ExPhysicalDefect() { }

        public ExPhysicalDefect(byte[] defectDescriptor)
        {
            // Reads only the first 8 bytes; with fewer than 6 the parse throws, as BitConverter or
            // data[5] runs out of bytes.
            _Parse(defectDescriptor.Take(8).ToArray());
        }

        private void _Parse(byte[] data)
        {
            // The fields are big-endian, so on a little-endian host the bytes are reversed before
            // BitConverter reads them. Bytes 00 00 00 05 02 03 01 00 give die 5, chip select 2,
            // channel 3, erase block 256.
            if (BitConverter.IsLittleEndian)
            {
                _die = BitConverter.ToUInt32(data.Take(4).Reverse().ToArray(), 0);
                _eraseBlk = BitConverter.ToUInt16(data.Skip(6).Take(2).Reverse().ToArray(), 0);
            }
            else
            {
                _die = BitConverter.ToUInt32(data.Take(4).ToArray(), 0);
                _eraseBlk = BitConverter.ToUInt16(data.Skip(6).Take(2).ToArray(), 0);
            }
            _chipSelect = data[4];
            _channel = data[5];
        }

        public Tuple<KeyValuePair<string, long>, KeyValuePair<string, int>, KeyValuePair<string, int>, KeyValuePair<string, int>> GetDescriptor()
        {
            return Tuple.Create(new KeyValuePair<string, long>("Die", _die), new KeyValuePair<string, int>("ChipSelect", _chipSelect), new KeyValuePair<string, int>("Channel", _channel), new KeyValuePair<string, int>("Erase Block", _eraseBlk));
        }
        public override DefectListFormat[] GetDescriptors(byte[] data, int defectListFormat)
        {
            List<DefectListFormat> defs = new List<DefectListFormat>();
            // Integer division drops any partial descriptor: 20 bytes give 2 defects and the last
            // 4 bytes are ignored.
            int numDefs = data.Length / 8;
            for (int i = 0; i < numDefs; i++)
            {
                defs.Add(new ExPhysicalDefect(data.Skip(i * 8).Take(8).ToArray()));
            }
            return defs.ToArray();
        }
    }
}
