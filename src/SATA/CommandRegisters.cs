/*
 * Holds the registers of an ATA command as seven fields, set through properties or the full
 * constructor, and turns them into two outputs: ToString prints them as hex for the console, and
 * GetBytes packs them into a twelve-byte array. Both outputs order the LBA registers high, middle,
 * low, after feature and count and before device and command.
 */
using ObsaTec.Helpers;
using System;
using System.Text;

namespace ObsaTec.SATA
{
    /// <summary>
    /// Represents Command Registers.
    /// </summary>
    public class CommandRegisters : ObsaTec.Types.ACommand
    {
        private ushort _feature;

        private ushort _count;

        private ushort _lbah;

        private ushort _lbam;

        private ushort _lbal;

        private byte _device;

        private byte _command;

        public ushort Feature
        {
            get { return _feature; }
            set { _feature = value; }
        }

        public ushort Count
        {
            get { return _count; }
            set { _count = value; }
        }

        public ushort LbaHigh
        {
            get { return _lbah; }
            set { _lbah = value; }
        }

        public ushort LbaMiddle
        {
            get { return _lbam; }
            set { _lbam = value; }
        }

        public ushort LbaLow
        {
            get { return _lbal; }
            set { _lbal = value; }
        }

        public byte Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public byte Command
        {
            get { return _command; }
            set { _command = value; }
        }

        /// <summary>
        /// Initializes Command Registers to empty values.
        /// </summary>
        public CommandRegisters()
        {
        }

        /// <summary>
        /// Initializes Command Registers to specific values.
        /// </summary>
        public CommandRegisters(ushort feature, ushort count, ushort lbal, ushort lbam, ushort lbah, byte device, byte command)
        {
            // The constructor takes the LBA words in the order low, middle, high, which is the
            // reverse of how ToString and GetBytes emit them, so callers must pass lbal before
            // lbah.
            _feature = feature;
            _count = count;
            _lbah = lbah;
            _lbam = lbam;
            _lbal = lbal;
            _device = device;
            _command = command;
        }

        /// <summary>
        /// Formats the Command Register values for printing to the console.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0}FEAT/ CNT/LBAH/LBAM/LBAL/DVCD{0}", Environment.NewLine);
            // Seven values fill six labeled columns: device and command print side by side with no
            // slash, so a device of 0x40 and a command of 0xEC show as 40EC under DVCD.
            sb.AppendFormat("{0}/{1}/{2}/{3}/{4}/{5}{6}", _feature.ToString("X4"), _count.ToString("X4"), _lbah.ToString("X4"), _lbam.ToString("X4"), _lbal.ToString("X4"), _device.ToString("X2"), _command.ToString("X2"));
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Returns the raw bytes of the Command Registers.
        /// </summary>
        public override byte[] GetBytes()
        {
            var featureBytes = _feature.ToByteArray();
            var countBytes = _count.ToByteArray();
            var lbahBytes = _lbah.ToByteArray();
            var lbamBytes = _lbam.ToByteArray();
            var lbalBytes = _lbal.ToByteArray();

            // Each 16-bit register contributes element 1 of its ToByteArray result before element
            // 0, which gives ten bytes, followed by the device and command bytes for twelve in
            // all.
            return new[] { featureBytes[1], featureBytes[0], countBytes[1], countBytes[0], lbahBytes[1], lbahBytes[0], lbamBytes[1], lbamBytes[0], lbalBytes[1], lbalBytes[0], _device, _command };
        }
    }
}
